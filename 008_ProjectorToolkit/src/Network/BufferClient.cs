using System;
using System.Net;
using System.Collections.Generic;
using System.Windows.Media.Media3D;
using GroupLab.iNetwork;
using GroupLab.iNetwork.Tcp;
using System.Diagnostics;
using ProjectorToolkit.Elements;
using ProjectorToolkit.Utilities;

namespace ProjectorToolkit.Network {
    
    /// <summary>
    /// Network component for the client side, including a buffer state to pack all the
    /// messages up and send
    /// </summary>
    public class BufferClient {
        /// <summary>
        /// While Buffering is true (the default), outgoing messages are queued and incoming ones
        /// are held. Turning it off delivers the held incoming ones, then sends the queued outgoing
        /// ones.
        /// </summary>
        public delegate void MessageEventHandler(object sender, Message msg);

        // connection has not been established yet
        private Connection connection;

        // buffer mechanism
        private bool buffer = true;
        private List<Message> bufferOutMessages = new List<Message>();
        private List<Message> bufferInMessages = new List<Message>();

        public event MessageEventHandler MessageReceived {
            // this thing has to be there, so that we have a proper hook
            // for receiving messages.
            add { messageReceived += value; }
            remove { messageReceived -= value; }
        }
        // the assignment here is important, because after all, we don't want null pointer
        // exceptions when the connection system goes nuts in the middle
        // of receiving messages and so on.
        private MessageEventHandler messageReceived = delegate { };

        public bool Buffering {
            set {
                // Messages that arrive meanwhile wait, so the held ones are delivered first.
                lock (bufferInMessages) {
                    buffer = value;
                    if (!buffer) {
                        ReceiveAllBufferedMessages();
                        SendAllBufferedMessages();
                    }
                }
            }
            get {
                return this.buffer;
            }
        }

        // the constructor assumes that this is the first instance, so events
        // etc. are bound to the client, too.
        public BufferClient() {
            Connector connector = new Connector();
            connector.SingleConnectionDiscovered += new SingleConnectionDiscoveryEventHandler(OnConnectorDiscovered);
            connector.Discover();
        }

        public BufferClient(IPAddress ip, int port) {
            // Connects to the given endpoint directly instead of waiting for discovery.
            OnConnectorDiscovered(new Connection(ip, port));
        }

        /// <summary>
        /// Stops the connection if the owner never called ShutDown.
        /// </summary>
        ~BufferClient() {
            ShutDown();
        }

        public void ShutDown() {
            // we just stop the connection, non-hostilely.
            if (connection != null)
                connection.Stop();
        }

        /**
         * called when the connection gets set up
         */
        private void OnConnectorDiscovered(Connection connection) {
            this.connection = connection;
            if (connection != null) {
                connection.MessageReceived += new ConnectionMessageEventHandler(OnMessageReceived);
                connection.Start();

                // The queue is flushed here only if buffering is already off. Otherwise it waits
                // for Buffering to be set to false.
                if (!buffer) SendAllBufferedMessages();
            }
        }

        protected virtual void OnMessageReceived(Object sender, Message msg) {
            Debug.Assert(msg != null);
            lock (bufferInMessages) {
                // Handlers run inside the lock, so a slow handler also holds up other receives and
                // the Buffering setter.
                if (buffer) bufferInMessages.Add(msg);
                else messageReceived.Invoke(sender, msg);
            }
        }

        public void Send(Message msg) {
            Debug.Assert(msg != null);
            // if the connection is null or we are buffering,
            // keep this message in a queue for later.
            if ((connection == null) || buffer) bufferOutMessages.Add(msg);
            else connection.SendMessage(msg);
        }

        private void SendAllBufferedMessages() {
            // Sends before removing, so the queue stays in FIFO order. If the connection is null,
            // the remaining messages stay queued.
            while (connection != null && bufferOutMessages.Count > 0) {
                Send(bufferOutMessages[0]);
                bufferOutMessages.RemoveAt(0);
            }
        }

        private void ReceiveAllBufferedMessages() {
            // Invokes before removing, so delivery is in arrival order and an exception from a
            // handler leaves that message at the head.
            while (bufferInMessages.Count > 0) {
                messageReceived.Invoke(this, bufferInMessages[0]);
                bufferInMessages.RemoveAt(0);
            }
        }

    }
}
