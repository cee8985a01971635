// Stand-in for GroupLab.iNetwork, which no package registry serves: a small TCP messaging
// library written from the calls that the Projector Toolkit makes. This file holds the
// connection, the server and the discovery of a server on this machine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace GroupLab.iNetwork.Tcp
{
    public delegate void ConnectionMessageEventHandler(object sender, Message msg);
    public delegate void ConnectionEventHandler(object sender, ConnectionEventArgs e);
    public delegate void SingleConnectionDiscoveryEventHandler(Connection connection);

    public enum ConnectionEvents { Connected, Disconnected }

    public class ConnectionEventArgs : EventArgs
    {
        public Connection Connection { get; private set; }
        public ConnectionEvents ConnectionEvent { get; private set; }

        public ConnectionEventArgs(Connection connection, ConnectionEvents connectionEvent)
        {
            Connection = connection;
            ConnectionEvent = connectionEvent;
        }
    }

    /// <summary>
    /// One end of a TCP connection; messages that arrive are raised on a background thread.
    /// </summary>
    public class Connection
    {
        private IPAddress ip;
        private int port;
        private TcpClient client;
        private BinaryWriter writer;

        public event ConnectionMessageEventHandler MessageReceived = delegate { };
        internal event Action<Connection> Stopped = delegate { };

        public Connection(IPAddress ip, int port)
        {
            this.ip = ip;
            this.port = port;
        }

        internal Connection(TcpClient client)
        {
            Open(client);
        }

        /// <summary>
        /// Connects, unless the server made this connection, and starts reading; throws when no
        /// server answers.
        /// </summary>
        public void Start()
        {
            if (client == null)
            {
                TcpClient tcp = new TcpClient(ip.AddressFamily);
                tcp.Connect(ip, port);
                Open(tcp);
            }
            BinaryReader reader = new BinaryReader(new BufferedStream(client.GetStream()));
            new Thread(() => Receive(reader)) { IsBackground = true }.Start();
        }

        private void Open(TcpClient client)
        {
            this.client = client;
            writer = new BinaryWriter(new BufferedStream(client.GetStream()));
        }

        private void Receive(BinaryReader reader)
        {
            try
            {
                while (true)
                    MessageReceived(this, Message.Read(reader));
            }
            // The other end or Stop closed the connection.
            catch (IOException) { }
            catch (ObjectDisposedException) { }
            Stopped(this);
        }

        public void SendMessage(Message msg)
        {
            // Messages sent from several threads must not interleave on the stream.
            lock (writer)
            {
                msg.Write(writer);
                writer.Flush();
            }
        }

        public void Stop()
        {
            if (client != null)
                client.Close();
        }
    }

    /// <summary>
    /// Accepts connections and broadcasts to them. Its listening thread keeps the process alive
    /// until Stop.
    /// </summary>
    public class Server
    {
        /// <summary>
        /// The UDP port on this machine where a discoverable server tells a Connector its port.
        /// </summary>
        internal const int DiscoveryPort = 12344;

        private TcpListener listener;
        private UdpClient discovery;
        private List<Connection> connections = new List<Connection>();

        public event ConnectionEventHandler Connection = delegate { };

        public bool IsDiscoverable { get; set; }
        public bool IsRunning { get; private set; }

        public Server(string name) : this(name, IPAddress.Any) { }
        public Server(string name, IPAddress ip) : this(name, ip, 0) { }
        public Server(string name, IPAddress ip, int port)
        {
            listener = new TcpListener(ip, port);
        }

        public void Start()
        {
            listener.Start();
            IsRunning = true;
            if (IsDiscoverable)
                StartDiscovery();
            new Thread(Accept).Start();
        }

        public void Stop()
        {
            IsRunning = false;
            listener.Stop();
            if (discovery != null)
                discovery.Close();
            lock (connections)
                foreach (Connection connection in connections.ToArray())
                    connection.Stop();
        }

        public void BroadcastMessage(Message msg, List<Connection> excluded)
        {
            Connection[] receivers;
            lock (connections)
                receivers = connections.Except(excluded).ToArray();
            foreach (Connection connection in receivers)
            {
                // A connection that went away is removed by its own reading thread.
                try { connection.SendMessage(msg); }
                catch (IOException) { }
            }
        }

        /// <summary>
        /// Connected is raised before the connection reads, so its handlers see every message.
        /// </summary>
        private void Accept()
        {
            try
            {
                while (true)
                {
                    Connection connection = new Connection(listener.AcceptTcpClient());
                    connection.Stopped += OnStopped;
                    lock (connections)
                        connections.Add(connection);
                    Connection(this, new ConnectionEventArgs(connection, ConnectionEvents.Connected));
                    connection.Start();
                }
            }
            // Stop closed the listener.
            catch (SocketException) { }
            catch (ObjectDisposedException) { }
        }

        private void OnStopped(Connection connection)
        {
            lock (connections)
                connections.Remove(connection);
            Connection(this, new ConnectionEventArgs(connection, ConnectionEvents.Disconnected));
        }

        /// <summary>
        /// Only one server on this machine can hold the discovery port; the others stay unfound.
        /// </summary>
        private void StartDiscovery()
        {
            try
            {
                discovery = new UdpClient(new IPEndPoint(IPAddress.Loopback, DiscoveryPort));
            }
            catch (SocketException)
            {
                return;
            }
            new Thread(AnswerDiscovery) { IsBackground = true }.Start();
        }

        private void AnswerDiscovery()
        {
            byte[] port = BitConverter.GetBytes(((IPEndPoint)listener.LocalEndpoint).Port);
            try
            {
                while (true)
                {
                    IPEndPoint asking = null;
                    discovery.Receive(ref asking);
                    discovery.Send(port, port.Length, asking);
                }
            }
            catch (SocketException) { }
            catch (ObjectDisposedException) { }
        }
    }

    /// <summary>
    /// Finds a discoverable server on this machine.
    /// </summary>
    public class Connector
    {
        public event SingleConnectionDiscoveryEventHandler SingleConnectionDiscovered = delegate { };

        /// <summary>
        /// Waits up to a second for an answer; when none comes, nothing is raised.
        /// </summary>
        public void Discover()
        {
            using (UdpClient udp = new UdpClient())
            {
                udp.Client.ReceiveTimeout = 1000;
                IPEndPoint server = new IPEndPoint(IPAddress.Loopback, Server.DiscoveryPort);
                try
                {
                    udp.Send(new byte[1], 1, server);
                    byte[] port = udp.Receive(ref server);
                    SingleConnectionDiscovered(new Connection(IPAddress.Loopback, BitConverter.ToInt32(port, 0)));
                }
                catch (SocketException) { }
            }
        }
    }
}
