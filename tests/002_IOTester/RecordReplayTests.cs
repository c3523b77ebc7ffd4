/*
 * Tests a port's recording to an IOT log and the replay of such logs through ImportData, through a
 * single port's window and through the all-ports remap. Each socket test opens a loopback
 * listener, gets a connected Port from ClientOf, and accepts the peer. It closes the port and the
 * listener in finally, so a failed assertion leaves no socket open. Each test uses its own fixed
 * file name in the temp folder. ImportData is opened on its file before any ports or messages are
 * read from it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using IOTester;
using Xunit;
using static Tests.IOTester.PortTests;

namespace Tests.IOTester
{
    public class RecordReplayTests
    {
        /// <summary>
        /// Log header naming two recorded ports, 1 and 2, and the TimeTag, PortID and IOT options.
        /// Each data line after it holds a time tag, a port ID and the escaped content.
        /// </summary>
        private static readonly string Header = "IOT1\r\n#Recorded ports (port,port...)\r\n1/a/TCP Client,2/b/TCP Client,\r\n"
            + "#Record options (option,option...)\r\nTimeTag,PortID,IOT,\r\n#End of header, begin of data\r\n";

        [Fact]
        public void PortRecordsAnIotLogThatReadsBackByteForByte()
        {
            string file = Path.Combine(Path.GetTempPath(), "iotester-record.log");
            var listener = new TcpListener(IPAddress.Loopback, 0);
            var port = ClientOf(listener);
            try
            {
                using (TcpClient peer = listener.AcceptTcpClient())
                {
                    // Recording starts only after the peer is accepted, so the bytes sent below
                    // are the first ones the log holds.
                    port.Record(file, new List<string> { "TimeTag", "PortID", "IOT" });
                    // The bytes mix printable, zero, percent, high and newline values, so each
                    // escape case shows up in the log.
                    var sent = new byte[] { 65, 0, 37, 200, 32, 10 };
                    peer.GetStream().Write(sent, 0, sent.Length);
                    // Polls the file until the escaped newline, the last byte sent, appears there,
                    // and only then stops recording.
                    Assert.True(WaitFor(() => File.ReadAllText(file).Contains("%010")));
                    port.StopRecording();
                    Assert.Null(port.recordData);

                    // Worked from sent: the printable 65 and 32 stay as A and a space, while 0,
                    // 37, 200 and 10 become %000, %037, %200 and %010. The time tag and port ID 1
                    // come before them on the line.
                    Assert.EndsWith(" 1 A%000%037%200 %010\r\n", File.ReadAllText(file));
                    var data = new ImportData(file, false, true, false, false, 10, 40, 500);
                    data.OpenFile(file);
                    Assert.Equal(new[] { 1 }, data.GetPorts());
                    IOMessage message = data.GetNextV1Message();
                    Assert.Equal(1, message.portID);
                    Assert.Equal(sent, message.content);
                    // The time tag reads back as local time close to the moment the bytes were
                    // sent.
                    Assert.True(Math.Abs(((DateTime)message.time - DateTime.Now).TotalSeconds) < 30);
                    data.Dispose();
                }
            }
            finally
            {
                Close(port);
                listener.Stop();
            }
        }

        [Fact]
        public void ReplayAllSendsEachRecordedPortOnTheRemappedPort()
        {
            string file = Path.Combine(Path.GetTempPath(), "iotester-replayall.log");
            // Two data lines, one for each recorded port, 100 ms apart.
            File.WriteAllText(file, Header + "2026-01-01T10:00:00.000 1 one%010\r\n2026-01-01T10:00:00.100 2 two%010\r\n");
            TcpListener first = new TcpListener(IPAddress.Loopback, 0), second = new TcpListener(IPAddress.Loopback, 0);
            Port a = ClientOf(first, 1, "a"), b = ClientOf(second, 2, "b");
            var iotest = new IOTest();
            iotest.ports = new List<Port> { a, b };
            try
            {
                using (TcpClient peerA = first.AcceptTcpClient())
                using (TcpClient peerB = second.AcceptTcpClient())
                {
                    // As ReplayAllPorts does, with the remap the dialog would give: 1 -> 2, 2 -> 1.
                    iotest.importData = new ImportData(file, false, true, false, false, 10, 40, 500);
                    iotest.importData.OnStopReplay += iotest.StopReplayAllPorts;
                    iotest.importData.OpenFile(file);
                    // With no remap chosen, the dialog maps each recorded port to itself.
                    iotest.remapForm = new ReplayAllForm(iotest.importData.GetPorts(), iotest.importData.GetPortInfo(), iotest.ports);
                    Assert.Equal(new[] { 1, 2 }, iotest.remapForm.remap);
                    // With the remap 2, 1, recorded port 1 is sent on port b and recorded port 2
                    // on port a, which the two reads below check.
                    iotest.StartReplayAllPorts(new[] { 2, 1 });

                    Assert.Equal("one\n", Read(peerB, 4));
                    Assert.Equal("two\n", Read(peerA, 4));
                    // Replayed data also appears in the outgoing text of the port that sent it.
                    Assert.True(WaitFor(() => b.display.outgoingText.Contains("one")));
                    // The replay thread ends by itself after the last message.
                    Assert.True(iotest.replayThread.Join(5000));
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
        public void PortWindowReplaysItsFileAndStops()
        {
            string file = Path.Combine(Path.GetTempPath(), "iotester-replay.txt");
            // A plain text file with no IOT header, replayed as it stands.
            File.WriteAllText(file, "x\ny\n");
            var listener = new TcpListener(IPAddress.Loopback, 0);
            var port = ClientOf(listener);
            try
            {
                using (TcpClient peer = listener.AcceptTcpClient())
                {
                    port.display.Replay(file, false, false, false, false, 13, 40, 10);
                    Assert.Equal("x\ny\n", Read(peer, 4));
                    Assert.True(port.replayThread.Join(5000));
                    // After the last line, the replay thread ends and clears the replay flag.
                    Assert.False(port.importData.replay);
                }
            }
            finally
            {
                Close(port);
                listener.Stop();
            }
        }

        [Fact]
        public void LogWithAccentsReadsAndAJumpIntoItsLastLineRestarts()
        {
            string file = Path.Combine(Path.GetTempPath(), "iotester-accents.log");
            // File.WriteAllText writes UTF-8, so each accented letter takes two bytes, both in the
            // file and in the message content.
            File.WriteAllText(file, Header + "2026-01-01T10:00:00.000 1 \u00e4\u00f6%010\r\n2026-01-01T10:00:00.100 2 two%010\r\n");
            var data = new ImportData(file, false, true, false, false, 10, 40, 500);
            data.OpenFile(file);
            Assert.Equal(Encoding.UTF8.GetBytes("\u00e4\u00f6\n"), data.GetNextV1Message().content);
            // The offset counts bytes from beginOfData. File length minus 4 lands on the last
            // line's final escape, inside the second message. Yet the current message afterwards
            // is port 1's first one, so the jump restarts the replay from the top.
            data.StartReplayFrom((int)(new FileInfo(file).Length - data.beginOfData) - 4);
            Assert.Equal(1, data.currentMessage.portID);
            data.Dispose();
        }

        [Fact]
        public void SleepFollowsTheTimeTagsOrTheCycleAtTheReplaySpeed()
        {
            // The file is never opened here; only the sleep calculation is used.
            var data = new ImportData("unused", false, true, false, false, 10, 40, 300);
            // With no message pair set, the sleep is the last constructor argument, 300 ms.
            Assert.Equal(300, data.CalculateSleepTime());
            DateTime start = new DateTime(2026, 1, 1, 10, 0, 0);
            data.previousMessage = new IOMessage(1, new byte[1], start);
            data.currentMessage = new IOMessage(1, new byte[1], start.AddMilliseconds(1000));
            data.SetReplaySpeed(200);
            // Worked: messages 1000 ms apart at speed 200 give 1000 * 100 / 200 = 500 ms.
            Assert.Equal(500, data.CalculateSleepTime());
        }
    }
}
