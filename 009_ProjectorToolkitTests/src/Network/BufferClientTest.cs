/*
 * Runs a BufferServer and BufferClients over loopback and checks that messages are relayed to the
 * other clients and that a buffering client holds messages in both directions. Each test takes a
 * free port and collects what arrives through MessageReceived handlers into collections. It then
 * waits up to TIMEOUT for each expected message and shuts every endpoint down in finally.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using GroupLab.iNetwork;
using GroupLab.iNetwork.Tcp;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using ProjectorToolkit.Network;
namespace ProjectorToolkitTests.Network
{
    /// <summary>
    ///Messages between a BufferServer and its BufferClients, on loopback
    ///</summary>
    [TestClass()]
    public class BufferClientTest
    {
        /// <summary>
        /// Milliseconds to wait for a message before the test fails.
        /// </summary>
        const int TIMEOUT = 5000;

        /// <summary>
        /// Tells when a client has connected, so that a broadcast reaches it.
        /// </summary>
        private class ConnectingServer : BufferServer
        {
            /// <summary>
            /// OnConnect sets this so a test can wait until its client is connected, since a
            /// broadcast sent before that would not reach it.
            /// </summary>
            public ManualResetEvent Connected = new ManualResetEvent(false);

            public ConnectingServer(int port) : base(IPAddress.Loopback, port) { }

            protected override void OnConnect(Server server, ConnectionEventArgs args)
            {
                Connected.Set();
            }
        }

        /// <summary>
        /// Binding port 0 makes the system pick an unused port, which is then released for the
        /// server to take.
        /// </summary>
        private static int FreePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// The handler is added before Buffering is turned off, because ending buffering raises the
        /// held messages right away, as the second test shows.
        /// </summary>
        private static BlockingCollection<Message> Receive(BufferClient client)
        {
            var received = new BlockingCollection<Message>();
            client.MessageReceived += (sender, msg) => received.Add(msg);
            client.Buffering = false;
            return received;
        }

        /// <summary>
        /// Fails with a message after TIMEOUT instead of blocking forever when nothing arrives.
        /// </summary>
        private static Message Take(BlockingCollection<Message> received)
        {
            Message msg;
            Assert.IsTrue(received.TryTake(out msg, TIMEOUT), "No message arrived.");
            return msg;
        }

        [TestMethod()]
        public void MessageIsRelayedToTheOtherClientsOnly()
        {
            int port = FreePort();
            BufferServer server = new BufferServer(IPAddress.Loopback, port);
            var atServer = new BlockingCollection<Message>();
            server.MessageReceived += (sender, msg) => atServer.Add(msg);
            BufferClient a = new BufferClient(IPAddress.Loopback, port);
            BufferClient b = new BufferClient(IPAddress.Loopback, port);
            try
            {
                var atA = Receive(a);
                var atB = Receive(b);
                // Once a has b's hello, both are connected.
                b.Send(new Message("hello"));
                // This take also waits out the connection of both clients before the ping is sent.
                Assert.AreEqual("hello", Take(atA).Name);

                Message ping = new Message("ping");
                // The ping carries one field of each kind a Message holds (string, int, double and
                // byte), so the asserts check that each kind survives the relay.
                ping.AddField("text", "map");
                ping.AddField("count", -3);
                ping.AddField("width", 860.5);
                ping.AddField("alpha", (byte)200);
                a.Send(ping);

                // b's own hello did not come back to it, so the ping is the first it gets.
                Message relayed = Take(atB);
                Assert.AreEqual("ping", relayed.Name);
                Assert.AreEqual("map", relayed.GetStringField("text"));
                Assert.AreEqual(-3, relayed.GetIntField("count"));
                Assert.AreEqual(860.5, relayed.GetDoubleField("width"));
                Assert.AreEqual((byte)200, relayed.GetByteField("alpha"));
                // The server also gets every client message, here in the order they were sent:
                // hello, then ping.
                Assert.AreEqual("hello", Take(atServer).Name);
                Assert.AreEqual("ping", Take(atServer).Name);
            }
            finally
            {
                a.ShutDown();
                b.ShutDown();
                server.ShutDown();
            }
        }

        [TestMethod()]
        public void BufferingClientHoldsMessagesUntilBufferingEnds()
        {
            int port = FreePort();
            ConnectingServer server = new ConnectingServer(port);
            var atServer = new BlockingCollection<Message>();
            server.MessageReceived += (sender, msg) => atServer.Add(msg);
            BufferClient client = new BufferClient(IPAddress.Loopback, port);
            var atClient = new List<string>();
            client.MessageReceived += (sender, msg) => atClient.Add(msg.Name);
            try
            {
                // Without this wait, the broadcasts could go out before the server has the
                // connection.
                Assert.IsTrue(server.Connected.WaitOne(TIMEOUT));
                server.Broadcast(new Message("one"));
                server.Broadcast(new Message("two"));
                client.Send(new Message("out"));
                // Time for the messages to arrive and be held.
                Thread.Sleep(500);
                // After 500 ms nothing has arrived on either side, so while Buffering is on the
                // client holds both the broadcasts and its own outgoing "out".
                Assert.AreEqual(0, atClient.Count);
                Assert.AreEqual(0, atServer.Count);

                client.Buffering = false;
                // The held messages were raised during the setter and in arrival order, so they
                // are checked without waiting, while "out" still has to travel and is taken with
                // the timeout.
                CollectionAssert.AreEqual(new[] { "one", "two" }, atClient);
                Assert.AreEqual("out", Take(atServer).Name);
            }
            finally
            {
                client.ShutDown();
                server.ShutDown();
            }
        }
    }
}
