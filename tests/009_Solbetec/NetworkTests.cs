/*
 * Runs the library's socket classes on the loopback interface: a TCP server with a reader per
 * connection, a broadcast server that answers clients, a UDP receiver, a SocketClient subclass
 * against a plain echo listener, and a child process that reports back over remoting. Ports come
 * from FreePort or from binding port 0. Results arriving on other threads are gathered in locked
 * lists and polled with Temp.WaitFor.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Solbetec.IO.TCP;
using Solbetec.IO.UDP;
using Solbetec.Remoting;
using Solbetec.Threading;
using Xunit;

namespace Tests.Solbetec
{
    public class NetworkTests
    {
        /// <summary>
        /// Binding to port 0 lets the system pick an unused port; the listener is stopped again so
        /// the caller can bind that number.
        /// </summary>
        private static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        /// <summary>
        /// The client sends its text as soon as it connects and records each chunk it receives as
        /// "client ..." in the shared list, which is locked because the events fire on other
        /// threads.
        /// </summary>
        private static TCPReaderClient Client(int port, string text, List<string> received)
        {
            var client = new TCPReaderClient("localhost", port);
            client.ClientConnected += (s, e) => ((TCPReaderClient)s).Send(Encoding.ASCII.GetBytes(text));
            client.ReceivedRawData += (s, e) => { lock (received) received.Add("client " + Encoding.ASCII.GetString(e.Data)); };
            client.Start();
            return client;
        }

        [Fact]
        public void TcpServerReadsAClientAndBroadcastServerAnswersIt()
        {
            var received = new List<string>();
            var server = new TCPServer(new IPEndPoint(IPAddress.Loopback, FreePort()));
            TCPReaderServer reader = null;
            // Connected fires for each accepted connection; the reader is kept in a captured
            // variable so the test can stop it afterwards.
            server.Connected += (s, e) =>
            {
                reader = new TCPReaderServer(e.Client);
                reader.ReceivedRawData += (r, d) => { lock (received) received.Add("server " + Encoding.ASCII.GetString(d.Data)); };
                reader.Start();
            };
            Assert.True(server.Start());
            var client = Client(server.EndPoint.Port, "depth 12.5", received);
            Assert.True(Temp.WaitFor(() => { lock (received) return received.Contains("server depth 12.5"); }), "server");
            client.Stop();
            reader.Stop();
            server.Stop();

            var broadcast = new TCPBroadcastServer();
            // Each message is answered with its upper-case form, so a client sending "fix ok"
            // should receive "FIX OK".
            broadcast.ReceivedData += (s, e) => ((TCPBroadcastServer)s).Send(e.Message.ToUpperInvariant());
            // After binding port 0, LocalEndPoint gives the real port for the client to use.
            broadcast.Start(new IPEndPoint(IPAddress.Loopback, 0));
            client = Client(broadcast.LocalEndPoint.Port, "fix ok", received);
            Assert.True(Temp.WaitFor(() => { lock (received) return received.Contains("client FIX OK"); }), "broadcast");
            client.Stop();
            broadcast.Stop();
        }

        [Fact]
        public void UdpControlHandsOutTheLastDatagram()
        {
            int port = FreePort();
            using (var control = new UDPControl(port, IPAddress.Loopback))
            {
                string got = null;
                // GetFiFo returns false until a datagram has arrived; once it turns true,
                // LastReceivedString holds that datagram's text.
                Assert.False(control.GetFiFo(ref got));
                new UdpClient().Send(Encoding.ASCII.GetBytes("GGA"), 3, new IPEndPoint(IPAddress.Loopback, port));
                Assert.True(Temp.WaitFor(() => control.GetFiFo(ref got)));
                Assert.Equal("GGA", control.LastReceivedString);
            }
            Assert.False(new UDPControl(-1).IsValid());
        }

        private class EchoClient : SocketClient
        {
            public readonly List<string> Replies = new List<string>();

            public bool Run(int port, string text)
            {
                var socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                Connect(new IPEndPoint(IPAddress.Loopback, port), socket);
                // A refused connect leaves the socket unconnected, so nothing is sent and Run
                // returns false with no replies.
                if (socket.Connected)
                {
                    Receive(socket);
                    Send(socket, Encoding.ASCII.GetBytes(text).ToList());
                    Temp.WaitFor(() => { lock (Replies) return Replies.Count > 0; });
                }
                socket.Close();
                return Replies.Count > 0;
            }

            protected override void ParseResponse(List<byte> response)
            {
                lock (Replies) Replies.Add(Encoding.ASCII.GetString(response.ToArray()));
            }
        }

        [Fact]
        public void SocketClientReturnsFromAFailedConnectAndGetsItsEcho()
        {
            // No listener holds the FreePort port, so this run takes the refused path; the
            // five-second Wait checks that Run returns at all.
            var refused = Task.Run(() => new EchoClient().Run(FreePort(), "ping"));
            Assert.True(refused.Wait(5000));
            Assert.False(refused.Result);

            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Task.Run(() =>
            {
                using (var peer = listener.AcceptTcpClient())
                {
                    var buffer = new byte[256];
                    int n = peer.GetStream().Read(buffer, 0, buffer.Length);
                    peer.GetStream().Write(buffer, 0, n);
                    // The peer stays open half a second after echoing, so the client can read the
                    // reply before the connection closes.
                    Thread.Sleep(500);
                }
            });
            var client = new EchoClient();
            Assert.True(client.Run(((IPEndPoint)listener.LocalEndpoint).Port, "ping"));
            Assert.Equal("ping", client.Replies.Single());
            listener.Stop();
        }

        [Fact]
        public void ExternalProcessReportsProgressAndOutputOverRemoting()
        {
            // Examples.exe is looked up four folders above the test output directory, under
            // examples/bin.
            string examples = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "examples", "bin", "Examples.exe"));
            // For the arguments "north east", the child is expected to report "east" as progress
            // information and "EAST NORTH" as results.
            var task = new ExternalProcessThread { Application = examples, Arguments = "009 child north east" };
            bool completed = false;
            task.Completed += (s, e) => completed = true;
            task.Start();
            task.Wait(null, 50);
            Assert.Equal(StatusState.Completed, task.Status);
            Assert.Equal(100, task.Progress);
            Assert.Equal("east", task.ProgressInformation);
            Assert.Equal("EAST NORTH", task.Results);
            // Completed may fire after Wait returns, so the flag is polled rather than asserted at
            // once.
            Assert.True(Temp.WaitFor(() => completed));
        }
    }
}
