// Stand-in for GroupLab.iNetwork, which no package registry serves: a small TCP messaging
// library written from the calls that the Projector Toolkit makes. This file holds the message.
using System;
using System.Collections.Generic;
using System.IO;

namespace GroupLab.iNetwork
{
    /// <summary>
    /// A named message with named string, int, double and byte fields; it goes over the wire
    /// whole.
    /// </summary>
    public class Message
    {
        private readonly Dictionary<string, object> fields = new Dictionary<string, object>();

        public string Name { get; private set; }

        public Message(string name)
        {
            Name = name;
        }

        public void AddField(string name, string value) { fields[name] = value; }
        public void AddField(string name, int value) { fields[name] = value; }
        public void AddField(string name, double value) { fields[name] = value; }
        public void AddField(string name, byte value) { fields[name] = value; }

        public string GetStringField(string name) { return (string)fields[name]; }
        public int GetIntField(string name) { return (int)fields[name]; }
        public double GetDoubleField(string name) { return (double)fields[name]; }
        public byte GetByteField(string name) { return (byte)fields[name]; }

        /// <summary>
        /// Writes the name, the field count, then each field as its name, its type code and its
        /// value.
        /// </summary>
        internal void Write(BinaryWriter writer)
        {
            writer.Write(Name);
            writer.Write(fields.Count);
            foreach (var field in fields)
            {
                writer.Write(field.Key);
                writer.Write((byte)Type.GetTypeCode(field.Value.GetType()));
                if (field.Value is string)
                    writer.Write((string)field.Value);
                else if (field.Value is int)
                    writer.Write((int)field.Value);
                else if (field.Value is double)
                    writer.Write((double)field.Value);
                else
                    writer.Write((byte)field.Value);
            }
        }

        internal static Message Read(BinaryReader reader)
        {
            Message message = new Message(reader.ReadString());
            for (int count = reader.ReadInt32(); count > 0; count--)
            {
                string name = reader.ReadString();
                switch ((TypeCode)reader.ReadByte())
                {
                    case TypeCode.String: message.fields[name] = reader.ReadString(); break;
                    case TypeCode.Int32: message.fields[name] = reader.ReadInt32(); break;
                    case TypeCode.Double: message.fields[name] = reader.ReadDouble(); break;
                    default: message.fields[name] = reader.ReadByte(); break;
                }
            }
            return message;
        }
    }
}
