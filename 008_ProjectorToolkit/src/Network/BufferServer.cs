/*
 * Wraps a discoverable TCP server that starts as soon as it is constructed and relays messages
 * between connections. Each connection event re-attaches the receive handler, so every message a
 * client sends first goes to MessageReceived subscribers and is then broadcast to every other
 * connection. All Broadcast overloads funnel into the virtual list overload, which subclasses
 * override to add exclusions. OnConnect and OnDisconnect are empty hooks for subclasses.
 */
using System;
using System.Collections.Generic;

using GroupLab.iNetwork.Tcp;
using GroupLab.iNetwork;
using System.Net;
using System.Diagnostics;

namespace ProjectorToolkit.Network
{
    public class BufferServer
    {
        public delegate void MessageEventHandler(object sender, Message msg);
        /// <summary>
        /// It starts as an empty lambda, so invoking it never fails for lack of subscribers.
        /// </summary>
        private MessageEventHandler messageReceived =  (object sender, Message msg) => { };

        public event MessageEventHandler MessageReceived
        {
            add { messageReceived += value; }
            remove { messageReceived -= value; }
        }

        #region Private Members
        private Server server;
        #endregion

        #region Protected Members
        protected virtual void OnConnect(Server server, ConnectionEventArgs args) { }
        protected virtual void OnDisconnect(Server server, ConnectionEventArgs args) { }

        /// <summary>
        /// Subscribers see the message before it is rebroadcast, and the sender is excluded so it
        /// does not receive its own message back.
        /// </summary>
        protected virtual void OnMessageReceived(Connection sender, Message msg)
        {
            Debug.Assert(msg != null);

            // Update this class
            messageReceived(sender, msg);

            // Broadcast message
            Broadcast(msg, sender);
        }
        #endregion

        #region Public Constructors & Deconstructor & Methods
        public BufferServer() { SetupServer(new Server("Server")); }
        public BufferServer(IPAddress ip) { SetupServer(new Server("Server", ip)); }
        public BufferServer(IPAddress ip, int port) { SetupServer(new Server("Server", ip, port)); }

        private void SetupServer(Server server)
        {
            this.server = server;
            this.server.IsDiscoverable = true;

            // Register our special connection event listener
            this.server.Connection += OnServerConnection;

            // Start the server
            this.server.Start();
        }

        /// <summary>
        /// The finalizer stops a server that is still running. ShutDown checks for null and
        /// IsRunning, so calling it again after a manual shutdown does nothing.
        /// </summary>
        ~BufferServer()
        {
            ShutDown();
        }

        public void ShutDown()
        {
            if (this.server != null && this.server.IsRunning)
                this.server.Stop();
        }

        public void Broadcast(Message msg)
        {
            Broadcast(msg, new List<Connection>());
        }

        public void Broadcast(Message msg, Connection excluded)
        {
            Broadcast(msg, new List<Connection>() { excluded });
        }

        public virtual void Broadcast(Message msg, List<Connection> excluded)
        {
            try
            {
                // Any exception from the broadcast is swallowed here, so callers never see a
                // failed send.
                server.BroadcastMessage(msg, excluded);
            }
            catch (Exception) { }
        }
        #endregion

        #region Message Events
        private void OnServerConnection(object sender, ConnectionEventArgs e)
        {
            // The handler is removed before it is conditionally re-added, so repeated Connected
            // events for one connection attach only one handler. A disconnect leaves it detached.
            e.Connection.MessageReceived -= OnMessageReceived;

            if (e.ConnectionEvent == ConnectionEvents.Connected)
            {
                e.Connection.MessageReceived += OnMessageReceived;
                OnConnect((Server)sender, e);
            }
            else
                OnDisconnect((Server)sender, e);
        }

        private void OnMessageReceived(object sender, Message msg)
        {
            OnMessageReceived((Connection)sender, msg);
        }
        #endregion
    }
}
