/*
 * Drives the IOTester program's multi-port features against loopback TCP listeners the tests own:
 * forwarding one port's input to another, exporting and importing port settings with their display
 * options and redirections, highlight filters saved per port, application settings, thread
 * shutdown on close, and help lookup. Ports come from PortTests' helpers, which connect a TCP
 * client port to a started listener. Tests close the ports, listeners and windows they open so
 * sockets and threads don't outlive them; the settings and highlight tests point LocalAppData at a
 * temp folder, and the help test puts a recording viewer first on PATH.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Windows.Forms;
using IOTester;
using Solbetec.Help;
using Xunit;
using static Tests.IOTester.PortTests;

namespace Tests.IOTester
{
    public class PortSetTests
    {
        [Fact]
        public void RedirectFormLinksOnePortsInputToAnothersOutput()
        {
            // Port 0 lets the system pick free ports; ClientOf starts each listener and connects a
            // client port with the given id and name.
            TcpListener first = new TcpListener(IPAddress.Loopback, 0), second = new TcpListener(IPAddress.Loopback, 0);
            Port a = ClientOf(first, 1, "a"), b = ClientOf(second, 2, "b");
            var iotest = new IOTest();
            iotest.ports = new List<Port> { a, b };
            try
            {
                // Each accept returns the server end of one port's connection, so the test can
                // write to port a and read what port b sends.
                using (TcpClient peerA = first.AcceptTcpClient())
                using (TcpClient peerB = second.AcceptTcpClient())
                using (var form = new RedirectForm())
                {
                    form.SetData(iotest.ports, iotest.redirections);
                    var pairs = (CheckedListBox)form.Controls.Find("chkListRedirections", true)[0];
                    // The form lists every ordered pair of ports, labelled by id and name, in both
                    // directions.
                    Assert.Equal(new[] { "1 a -> 2 b", "2 b -> 1 a" }, pairs.Items.Cast<string>());
                    pairs.SetItemChecked(0, true);
                    // Accepting the form calls iotest.SetRedirections through this event; ticking
                    // the first item chooses a to b.
                    form.OnSetRedirect += iotest.SetRedirections;
                    // Button.PerformClick raises Click only on a control that can be selected,
                    // which needs the form shown.
                    form.Show();
                    ((Button)form.AcceptButton).PerformClick();
                    // The chosen pair is recorded at row 1, column 2, indexed by the two port ids.
                    Assert.Equal(2, iotest.redirections[1, 2]);

                    // Bytes the server sends to port a arrive at peer B, so a's input is forwarded
                    // to b's output.
                    peerA.GetStream().Write(Encoding.ASCII.GetBytes("fwd\n"), 0, 4);
                    Assert.Equal("fwd\n", Read(peerB, 4));
                }
            }
            finally
            {
                Close(a);
                Close(b);
                first.Stop();
                second.Stop();
            }
        }

        [Fact]
        public void ExportedPortsImportWithTheirOptionsAndRedirections()
        {
            string file = Path.Combine(Path.GetTempPath(), "iotester-ports.xml");
            TcpListener first = new TcpListener(IPAddress.Loopback, 0), second = new TcpListener(IPAddress.Loopback, 0);
            Port a = ClientOf(first, 1, "alpha"), b = ClientOf(second, 2, "beta");
            var exporting = new IOTest();
            exporting.ports = new List<Port> { a, b };
            // Only the option list and colours change; fonts are passed back as they are, so the
            // import can be checked against the originals.
            a.display.ApplyDisplayOptions(new List<string> { "TimeTag", "Content", "Hex" }, a.display.TimeTagFont, a.display.PortIDFont,
                a.display.LengthFont, a.display.ContentFont, Color.Blue, Color.Black, Color.Black, Color.FromArgb(255, 0, 128, 0));
            var importing = new IOTest();
            try
            {
                // Takes each port's first connection, so the later accept on first can only be
                // satisfied by a new connection from the imported port.
                first.AcceptTcpClient().Close();
                second.AcceptTcpClient().Close();
                // A 3 by 3 array lets ids 1 and 2 index it directly; row 1, column 2 is the a to b
                // pair.
                exporting.redirections = new int[3, 3];
                exporting.redirections[1, 2] = 2;
                exporting.ExportPortSettings(file);
                // Both ports are closed before importing, so the imported ones must connect to the
                // same listeners from their saved settings.
                Close(a);
                Close(b);

                importing.ImportPortSettings(file);
                Assert.Equal(new[] { "alpha", "beta" }, importing.ports.ConvertAll(port => port.name));
                // Returns once imported port 1 has connected to the first listener again.
                Assert.NotNull(first.AcceptTcpClient());
                Port imported = importing.GetPort(1);
                Assert.Equal("TCP Client", imported.connectionType);
                // The option list, colours and content font size must match what was exported.
                Assert.Equal(new[] { "TimeTag", "Content", "Hex" }, imported.display.options);
                Assert.Equal(Color.Blue.ToArgb(), imported.display.TimeTagColor.ToArgb());
                Assert.Equal(Color.FromArgb(255, 0, 128, 0), imported.display.ContentColor);
                Assert.Equal(a.display.ContentFont.Size, imported.display.ContentFont.Size);
                Assert.Equal(2, importing.redirections[1, 2]);
            }
            finally
            {
                // Closing an imported port's window closes the port.
                foreach (Port port in importing.ports.ToArray())
                    port.display.Dispose();
                // Each Dispose takes its port out of importing.ports, which is why the loop walks
                // a copy and the list ends empty.
                Assert.Empty(importing.ports);
                first.Stop();
                second.Stop();
            }
        }

        [Fact]
        public void HighlightDropsMatchingLinesAndIsSavedPerPort()
        {
            // Any file the program places under LocalAppData lands in a temp folder instead of the
            // user's.
            Environment.SetEnvironmentVariable("LocalAppData", Path.Combine(Path.GetTempPath(), "iotester-tests"));
            var display = new Display(3);
            try
            {
                // Format index 0 with the text "drop" removes matching lines regardless of case:
                // "Drop that" is missing from the incoming text while "keep this" remains.
                display.displayHighLight = new DisplayHighLight { SelectedFormatIndex = 0, SelectedFormat = "drop" };
                display.DisplayReceivedMessage(new IOMessage(3, "keep this\n"));
                display.DisplayReceivedMessage(new IOMessage(3, "Drop that\n"));
                Assert.Equal("keep this\n", display.incomingText);

                var serializer = new SerializeDisplayHighLight();
                string file = Path.GetTempFileName();
                // Export and Import go through a named file, while SerializeToXML and
                // DeSerializeXml take no file name and work with a dictionary keyed by port id.
                serializer.Export(file, display.displayHighLight, 3);
                DisplayHighLight imported = serializer.Import(file);
                Assert.Equal(0, imported.SelectedFormatIndex);
                Assert.Equal("drop", imported.SelectedFormat);

                serializer.SerializeToXML(new Dictionary<int, DisplayHighLight> { { 3, display.displayHighLight } });
                Dictionary<int, DisplayHighLight> saved = serializer.DeSerializeXml();
                Assert.Equal("drop", serializer.FindForm(saved, 3).SelectedFormat);
                // FindForm gives null for a port id with no saved entry.
                Assert.Null(serializer.FindForm(saved, 4));
            }
            finally
            {
                display.Dispose();
            }
        }

        [Fact]
        public void SettingsAreKeptAndClosedPortsLeaveNoThreadRunning()
        {
            Environment.SetEnvironmentVariable("LocalAppData", Path.Combine(Path.GetTempPath(), "iotester-tests"));
            var config = new ApplicationConfig();
            config.size = new Size(800, 600);
            config.sRecFilename = "/tmp/records/run.log";
            config.bRecBinary = true;
            // Writes the size, record file name and binary flag, then a fresh object must read
            // them back.
            config.WriteConfiguration();
            ApplicationConfig read = new ApplicationConfig().ReadConfiguration();
            Assert.Equal(new Size(800, 600), read.size);
            Assert.Equal("/tmp/records/run.log", read.sRecFilename);
            Assert.True(read.bRecBinary);

            var listener = new TcpListener(IPAddress.Loopback, 0);
            // Accepting and closing at once lets the port connect and then find its peer gone
            // before it is closed.
            Port port = ClientOf(listener);
            listener.AcceptTcpClient().Close();
            Close(port);
            listener.Stop();
            // Join(2000) is false if a thread still runs after 2 s; all four threads, the port's
            // listen and send threads and the window's sent and received threads, must end after
            // Close.
            Assert.True(port.listenThread.Join(2000) && port.sendThread.Join(2000));
            Assert.True(port.display.sentThread.Join(2000) && port.display.receivedThread.Join(2000));
        }

        [Fact]
        public void HelpOpensThePageOfTheControlsTopic()
        {
            // The viewer stand-in hands pages to xdg-open; this one writes down what it gets.
            string bin = Path.Combine(Path.GetTempPath(), "iotester-viewer");
            Directory.CreateDirectory(bin);
            string opened = Path.Combine(bin, "opened.txt");
            File.Delete(opened);
            // The script writes its arguments to opened.txt and must be executable, hence chmod.
            File.WriteAllText(Path.Combine(bin, "xdg-open"), "#!/bin/sh\necho \"$@\" > " + opened + "\n");
            System.Diagnostics.Process.Start("chmod", "+x " + Path.Combine(bin, "xdg-open")).WaitForExit();
            string path = Environment.GetEnvironmentVariable("PATH");
            string directory = Environment.CurrentDirectory;
            // Putting bin first makes this xdg-open the one found; PATH and the working directory
            // are restored in finally.
            Environment.SetEnvironmentVariable("PATH", bin + ":" + path);
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
            try
            {
                // The program's help object, made as IoTesterHelp's static instance is.
                var help = (HelpManager)Activator.CreateInstance(typeof(Display).Assembly.GetType("IoTesterHelp"));
                using (var display = new Display(1))
                {
                    // The topic is attached to the window, and ShowHelp opens that window's topic
                    // page.
                    help.SetHelpTopic(display, "IOTester~Window");
                    help.ShowHelp(display);
                }
                // The viewer runs as its own process, so the test waits up to 5 s for its file;
                // the page handed over must be the topic's page with the _000002 suffix under
                // Help/EN.
                Assert.True(WaitFor(() => File.Exists(opened), 5000));
                Assert.EndsWith(Path.Combine("Help", "EN", "IOTester~Window_000002.html"), File.ReadAllText(opened).Trim());
            }
            finally
            {
                Environment.SetEnvironmentVariable("PATH", path);
                Environment.CurrentDirectory = directory;
            }
        }
    }
}
