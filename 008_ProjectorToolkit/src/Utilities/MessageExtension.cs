using System;
using System.Collections.Generic;
using System.Linq;

using GroupLab.iNetwork;
using System.Windows.Media.Media3D;
using System.Windows.Media;
using System.Collections.Concurrent;

namespace ProjectorToolkit.Utilities
{
    /// <summary>
    /// Flattens values into named fields by suffix, so each reader must use the same name as the
    /// writer.
    /// </summary>
    public static class MessageExtension
    {
        /// <summary>
        /// Adds a 3D vector of doubles to this message
        /// </summary>
        /// <param name="name">The name of the vector</param>
        /// <param name="vector">The vector to add</param>
        public static void Add(this Message msg, String name, Vector3D vector)
        {
            // A vector named "pos" becomes fields "pos_x", "pos_y" and "pos_z"; points use the
            // same fields, so a point and a vector cannot share one name.
            msg.AddField(name + "_x", vector.X);
            msg.AddField(name + "_y", vector.Y);
            msg.AddField(name + "_z", vector.Z);
        }

        ///<summary>
        ///Retrieves a Vector3D object from this message. The vector is named <paramref name="name"/>.
        ///</summary>
        public static Vector3D GetVector3D(this Message msg, String name)
        {
            return new Vector3D(
                msg.GetDoubleField(name + "_x"),
                msg.GetDoubleField(name + "_y"),
                msg.GetDoubleField(name + "_z"));
        }

        /// <summary>
        /// Adds a 3D point of doubles to this message
        /// </summary>
        /// <param name="name">The name of the point</param>
        /// <param name="point">The point to add</param>
        public static void Add(this Message msg, String name, Point3D point)
        {
            msg.AddField(name + "_x", point.X);
            msg.AddField(name + "_y", point.Y);
            msg.AddField(name + "_z", point.Z);
        }

        /// <summary>
        /// Retrieves a Point3D object from this message. The point is named <paramref name="name"/>.
        /// </summary>
        public static Point3D GetPoint3D(this Message msg, String name)
        {
            return new Point3D(
                msg.GetDoubleField(name + "_x"),
                msg.GetDoubleField(name + "_y"),
                msg.GetDoubleField(name + "_z"));
        }

        ///<summary>
        ///Adds a Color object to this message. The color is named <paramref name="name"/>.
        ///</summary>
        public static void Add(this Message msg, String name, Color color)
        {
            // Alpha, red, green and blue are each stored as a byte field.
            msg.AddField(name + "_a", color.A);
            msg.AddField(name + "_r", color.R);
            msg.AddField(name + "_g", color.G);
            msg.AddField(name + "_b", color.B);
        }

        /// <summary>
        ///Retrieves a Color object from this message. The color is named <paramref name="name"/>.
        ///</summary>
        public static Color GetColor(this Message msg, String name)
        {
            return Color.FromArgb(
                msg.GetByteField(name + "_a"),
                msg.GetByteField(name + "_r"),
                msg.GetByteField(name + "_g"),
                msg.GetByteField(name + "_b"));
        }

        ///<summary>
        ///Adds a concurrent dictionary collection to this message. The dictionary is named <paramref name="name"/>.
        ///</summary>
        public static void Add(this Message msg, String name, ConcurrentDictionary<String, double> dictionary)
        {
            // Written as a count followed by indexed key/value pairs, e.g. "b_count"=2, "b_key_0",
            // "b_value_0", "b_key_1", "b_value_1". The order is whatever enumeration yields at
            // that moment.
            msg.AddField(name + "_count", dictionary.Count);

            int counter = 0;

            foreach (var kvp in dictionary)
            {
                msg.AddField(name + "_key_" + counter, kvp.Key);
                msg.AddField(name + "_value_" + counter, kvp.Value);
                counter++;
            }
        }

        /// <summary>
        /// Retrieves a Dictionary object from this message. The dictionary is named <paramref name="name"/>. The key will always be String.
        /// </summary>
        public static ConcurrentDictionary<string, double> GetConcurrentDictionaryStringDouble(this Message msg, String name)
        {
            int count = msg.GetIntField(name + "_count");
            var dictionary = new ConcurrentDictionary<string, double>();

            for (int i = 0; i < count; i++)
            {
                // TryAdd keeps the first value if a key appears twice.
                dictionary.TryAdd(
                    msg.GetStringField(name + "_key_" + i),
                    msg.GetDoubleField(name + "_value_" + i));
            }

            return dictionary;
        }

        ///<summary>
        ///Adds a concurrent bag to this message. The bag is named <paramref name="name"/>.
        ///</summary>
        public static void Add(this Message msg, String name, BlockingCollection<String> bag)
        {
            // A count followed by "name_0", "name_1" and so on; enumeration does not remove items
            // from the collection.
            msg.AddField(name + "_count", bag.Count);

            int counter = 0;

            foreach (var str in bag)
            {
                msg.AddField(name + "_" + counter, str);
                counter++;
            }
        }

        /// <summary>
        /// Retrieves a BlockingCollection object from this message. The bag is named <paramref name="name"/>.
        /// </summary>
        public static BlockingCollection<String> GetBlockingCollectionString(this Message msg, String name)
        {
            int count = msg.GetIntField(name + "_count");
            // The result is not marked complete, so more items can still be added.
            var bag = new BlockingCollection<string>();

            for (int i = 0; i < count; i++)
                bag.Add(msg.GetStringField(name + "_" + i));

            return bag;
        }
    }
}
