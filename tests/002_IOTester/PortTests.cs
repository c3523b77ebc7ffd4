/*
 * Tests IOTester ports end to end over loopback: TCP client and server, UDP and multicast traffic
 * shown in a port's window, typed commands sent through it, disconnect and reconnect, the serial
 * port scan, the baud rate box, the properties form and the display options example. The shared
 * helpers, also used by PortSetTests, build a port the way File>New does, connect it as a TCP
 * client to a listener the test started, read exact byte counts from a peer, and poll with
 * WaitFor, since ports receive on their own threads. Tests that open ports tear them down in
 * finally blocks.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO.Ports;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using IOTester;
using Xunit;

namespace Tests.IOTester
{
    public class PortTests
    {
        /// <summary>Polls until the condition holds; the connection loops wait 3 s before reading.</summary>
        internal static bool WaitFor(Func<bool> condition, int ms = 10000)
        {
            // Polls every 50 ms; with the default 10000 that is up to 200 checks plus one last one
            // after the time is up, so a condition met right at the end still counts.
            for (int waited = 0; waited < ms; waited += 50)
            {
                if (condition())
                    return true;
                Thread.Sleep(50);
            }
            return condition();
        }

        /// <summary>A port with its window and message threads, as File>New makes it.</summary>
        internal static Port NewPort(int id)
        {
            // The window must exist before its message threads are started on it.
            var port = new Port(id);
            port.CreateDisplay();
            port.display.StartThreads();
            return port;
        }

        internal static void Close(Port port)
        {
            // The settings test in PortSetTests checks that both the port's and the window's
            // threads end after this.
            port.Dispose();
            port.display.Dispose();
        }

        private static int FreePort(SocketType type, ProtocolType protocol)
        {
            using (var socket = new Socket(AddressFamily.InterNetwork, type, protocol))
            {
                // Binding to port 0 makes the system pick a free port; the socket is closed on
                // return, leaving the number for the test to use.
                socket.Bind(new IPEndPoint(IPAddress.Loopback, 0));
                return ((IPEndPoint)socket.LocalEndPoint).Port;
            }
        }

        /// <summary>A TCP client port connected to a listener of the test's own.</summary>
        internal static Port ClientOf(TcpListener listener, int id = 1, string name = "client")
        {
            // The listener must be started before its endpoint reports the number the system chose
            // for port 0.
            listener.Start();
            int tcpPort = ((IPEndPoint)listener.LocalEndpoint).Port;
            var port = NewPort(id);
            // SetProperties must report success for the TCP client type; the listener's number is
            // given for both port arguments.
            Assert.True(port.SetProperties("TCP Client", name, "127.0.0.1", tcpPort, tcpPort, false, 10));
            return port;
        }

        /// <summary>The next count bytes a peer receives, as text.</summary>
        internal static string Read(TcpClient peer, int count)
        {
            var buffer = new byte[count];
            // A 10 s timeout makes a missing reply throw instead of blocking the test.
            peer.ReceiveTimeout = 10000;
            int read = 0;
            // A stream read can return fewer bytes than asked, so reads are added up until count
            // bytes are in.
            while (read < count)
                read += peer.GetStream().Read(buffer, read, count - read);
            return Encoding.ASCII.GetString(buffer);
        }

        [Fact]
        public void TcpClientShowsTrafficBothWaysAndSendsTypedCommands()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            var port = ClientOf(listener);
            int tcpPort = ((IPEndPoint)listener.LocalEndpoint).Port;
            try
            {
                Assert.Equal("1 - client - TCP Client 127.0.0.1:" + tcpPort, port.display.Text);
                using (TcpClient peer = listener.AcceptTcpClient())
                {
                    peer.GetStream().Write(Encoding.ASCII.GetBytes("hello\r\n"), 0, 7);
                    // The port receives on its own thread, so the test polls its incoming text
                    // rather than reading it at once.
                    Assert.True(WaitFor(() => port.display.incomingText.Contains("hello")));

                    var command = (RichTextBox)port.display.Controls.Find("rtbUserCommand", true)[0];
                    command.Text = "ping";
                    // Pressing Enter in the command box sends its text with CR LF: "ping" goes out
                    // as six bytes and also shows in the outgoing text.
                    port.display.rtbUserCommand_KeyPress(command, new KeyPressEventArgs('\r'));
                    Assert.Equal("ping\r\n", Read(peer, 6));
                    Assert.True(WaitFor(() => port.display.outgoingText.Contains("ping")));
                }
                // The server closing its side ends the link.
                Assert.True(WaitFor(() => !((TcpClientIO)port.ioconnection).bConnected));
            }
            finally
            {
                Close(port);
                listener.Stop();
            }
        }

        [Fact]
        public void ServerUdpAndMulticastPortsOpenAndReceive()
        {
            // Three free numbers, one TCP and two UDP, so the three ports don't clash.
            int tcpPort = FreePort(SocketType.Stream, ProtocolType.Tcp);
            int udpPort = FreePort(SocketType.Dgram, ProtocolType.Udp);
            int groupPort = FreePort(SocketType.Dgram, ProtocolType.Udp);
            Port server = NewPort(1), udp = NewPort(2), multicast = NewPort(3);
            try
            {
                Assert.True(server.SetProperties("TCP Server", "server", "127.0.0.1", tcpPort, tcpPort, false, 10));
                Assert.True(udp.SetProperties("UDP", "udp", "127.0.0.1", udpPort, udpPort, false, 10));
                // Joining a group needs an interface with multicast up; Open would report its absence in a message box.
                bool canJoin = NetworkInterface.GetAllNetworkInterfaces().Any(n => n.OperationalStatus == OperationalStatus.Up
                    && n.SupportsMulticast && n.NetworkInterfaceType != NetworkInterfaceType.Loopback);
                if (canJoin)
                    Assert.True(multicast.SetProperties("UDP Multicast", "group", "239.255.77.1", groupPort, groupPort, false, 10));

                // The server's accept loop starts with its read loop, 3 s after connecting.
                TcpClient client = null;
                // TcpClient's constructor throws SocketException until the server accepts
                // connections, so each failed try counts as not ready.
                Assert.True(WaitFor(() =>
                {
                    try { client = new TcpClient("127.0.0.1", tcpPort); return true; }
                    catch (SocketException) { return false; }
                }));
                using (client)
                {
                    // The server keeps its connected clients in a list: one entry appears after
                    // the connect and is gone once the client is disposed.
                    Assert.True(WaitFor(() => ((TcpServerIO)server.ioconnection).clients.Count == 1));
                    client.GetStream().Write(Encoding.ASCII.GetBytes("to server\n"), 0, 10);
                    Assert.True(WaitFor(() => server.display.incomingText.Contains("to server")));
                }
                // A client that closes its side is dropped.
                Assert.True(WaitFor(() => ((TcpServerIO)server.ioconnection).clients.Count == 0));

                // A UDP port sends to its address and listens on its bind port, here both itself.
                udp.ioconnection.QueueMessage(new IOMessage(2, "datagram\n"));
                // The datagram goes out and comes back to the same port and must appear as
                // received text.
                Assert.True(WaitFor(() => udp.display.incomingText.Contains("datagram")));
                // Skipped without a multicast-capable interface, as opening was.
                if (canJoin)
                {
                    multicast.ioconnection.QueueMessage(new IOMessage(3, "to the group\n"));
                    Assert.True(WaitFor(() => multicast.display.incomingText.Contains("to the group")));
                }
            }
            finally
            {
                // Multicast is closed even when it was never opened; Close only disposes the port
                // and its window.
                Close(server);
                Close(udp);
                Close(multicast);
            }
        }

        [Fact]
        public void DisconnectTogglesTheLinkAndReconnects()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            var port = ClientOf(listener);
            try
            {
                using (TcpClient first = listener.AcceptTcpClient())
                {
                    // The first Disconnect drops the link: connected turns false and the peer's
                    // read returns 0, the end of stream.
                    port.Disconnect();
                    Assert.False(port.connected);
                    // 5 s timeout, so a link that stays up makes the read throw instead of
                    // hanging.
                    first.ReceiveTimeout = 5000;
                    Assert.Equal(0, first.GetStream().Read(new byte[1], 0, 1));
                }

                // Calling it again reconnects, shown by connected and by a new connection the
                // listener accepts.
                port.Disconnect();
                Assert.True(port.connected);
                using (TcpClient second = listener.AcceptTcpClient())
                {
                    second.GetStream().Write(Encoding.ASCII.GetBytes("again\n"), 0, 6);
                    Assert.True(WaitFor(() => port.display.incomingText.Contains("again")));
                }
            }
            finally
            {
                Close(port);
                listener.Stop();
            }
        }

        [Fact]
        public void ScanListsTheMachinesSerialPortsAndOffersOnlyFreeOnes()
        {
            var iotest = new IOTest();
            var progress = new List<int>();
            var worker = new BackgroundWorker { WorkerReportsProgress = true };
            worker.ProgressChanged += (sender, e) => progress.Add(e.ProgressPercentage);
            // The scan fills serialPorts keyed by the machine's port names; progress reaching 100
            // is awaited only when some port exists.
            iotest.FillComboboxPort(worker);
            Assert.Equal(SerialPort.GetPortNames().OrderBy(n => n), iotest.serialPorts.Keys.OrderBy(n => n));
            if (iotest.serialPorts.Count > 0)
                Assert.True(WaitFor(() => progress.Contains(100), 2000));

            // Given entries marked true and false, TrimCmbBoxItems replaces the list's content
            // with the names marked true, sorted; the stale item and /dev/ttyC are dropped.
            iotest.serialPorts = new Dictionary<string, bool> { { "/dev/ttyB", true }, { "/dev/ttyA", true }, { "/dev/ttyC", false } };
            var items = new List<string> { "stale" };
            iotest.TrimCmbBoxItems(ref items);
            Assert.Equal(new[] { "/dev/ttyA", "/dev/ttyB" }, items);
        }

        [Fact]
        public void BaudRateBoxRetitlesASerialPort()
        {
            var port = NewPort(4);
            try
            {
                // The serial connection is configured and set on the port by hand, with a device
                // name that need not exist.
                var serial = new SerialIO(4);
                serial.SetProperties("/dev/ttyX", 9600, 8, Parity.None, 1, false, false, false);
                port.ioconnection = serial;
                port.name = "gps";
                // Changing the baud rate updates the connection and rebuilds the title from id,
                // name, device, baud rate, data bits, parity and stop bits.
                port.display.ChangeBaudRate(19200);
                Assert.Equal(19200, serial.baudRate);
                Assert.Equal("4 - gps - /dev/ttyX - 19200 - 8 - None - 1", port.display.Text);
            }
            finally
            {
                port.display.Dispose();
            }
        }

        [Fact]
        public void PropertiesShowTheConnectionsTerminationChar()
        {
            var connection = new TcpClientIO(5, "127.0.0.1", 1001);
            // Termination char enabled with 13, carriage return; the properties form must show it
            // back.
            connection.SetTermChar(true, 13);
            using (var properties = new PropertiesForm())
            {
                properties.SetParameters("TCP Client", "client", connection);
                Assert.Equal(13, properties.GetTerminationChar());
            }
        }

        [Fact]
        public void DisplayOptionsExampleShowsTheChosenParts()
        {
            using (var options = new DisplayOptionsForm())
            {
                // The example box starts with the text "Test 123".
                Assert.Equal("Test 123", options.rtbExample.Text);
                // Fonts and colours are passed back unchanged; only the chosen parts differ.
                options.SetParameters(new List<string> { "PortID", "Length", "Content", "Hex" }, options.TimeTagFont, options.TimeTagColor,
                    options.PortIDFont, options.PortIDColor, options.LengthFont, options.LengthColor, options.ContentFont, options.ContentColor);
                // Port id 1, length 8 for the eight characters of "Test 123", then each content
                // byte as hex followed by a space; with Hex chosen the plain text does not appear.
                Assert.Equal("1 8 54 65 73 74 20 31 32 33 ", options.rtbExample.Text);
            }
        }
    }
}
