using System;
using System.Collections.Generic;

using ProjectorToolkit.World;
using GroupLab.iNetwork;
using GroupLab.iNetwork.Tcp;
using System.Net;
using System.Diagnostics;
using ProjectorToolkit.Elements;

namespace ProjectorToolkit.Network
{
    /// <summary>
    /// Sends a full snapshot of the world, then every focus message sent so far, to each newly
    /// connected client.
    /// </summary>
    public class WorldServer : BufferServer
    {
        // Keep track of sent world focus messages
        protected List<Message> focusMessages = new List<Message>();

        // List of connections that are currently getting all data
        // Will not recieve any new broadcast messages
        protected List<Connection> newConnections = new List<Connection>();

        #region Constructor
        /// <summary>
        /// Default constructor for WorldServer that uses the default address
        /// </summary>
        public WorldServer() : base() { }

        /// <summary>
        /// Constructor for WorldServer that uses <paramref name="ip"/>
        /// </summary>
        public WorldServer(IPAddress ip) : base(ip) { }

        /// <summary>
        /// Constructor for WorldServer that uses <paramref name="ip"/> and <paramref name="port"/>
        /// </summary>
        public WorldServer(IPAddress ip, int port) : base(ip, port) { }
        #endregion

        /// <summary>
        /// While the snapshot is being sent the new connection is excluded from broadcasts, so it
        /// does not get updates ahead of its snapshot. Broadcasts wait for the snapshot under the
        /// same lock, so the client gets them after it and none is lost.
        /// </summary>
        protected override void OnConnect(Server server, ConnectionEventArgs args)
        {
            lock (focusMessages)
            {
                // Ignore future broadcast messages
                newConnections.Add(args.Connection);

                // Update base class
                base.OnConnect(server, args);

                // Send all current elements
                foreach (AbstractElement element in ServerWorld.Instance.Elements)
                {
                    var msg = ServerWorld.Instance.UpdateMessageForElement(element);

                    // Send the message back
                    args.Connection.SendMessage(msg);
                }

                // Send all focus messages
                foreach (var msg in focusMessages)
                {
                    // Send the message back
                    args.Connection.SendMessage(msg);
                }

                // Stop ignore future broadcast messages
                newConnections.Remove(args.Connection);
            }
        }

        /// <summary>
        /// Every broadcast of the world passes here, so focus messages are kept for clients that
        /// connect later.
        /// </summary>
        public override void Broadcast(Message msg, List<Connection> excluded)
        {
            Debug.Assert(msg != null);

            lock (focusMessages)
            {
                // Keep track of sent focus messages
                if (msg.Name.Equals(WorldMessageNames.Focus))
                    focusMessages.Add(msg);

                try
                {
                    var mergedExclusions = new List<Connection>(excluded);
                    // Connections still receiving their snapshot are excluded.
                    mergedExclusions.AddRange(newConnections);

                    base.Broadcast(msg, mergedExclusions);
                }

                catch (Exception) { }
            }
        }
    }
}
