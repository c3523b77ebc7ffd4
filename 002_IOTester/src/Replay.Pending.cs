using System;

namespace IOTester
{
    public partial class ExportPorts
    {
        private void fq()
        {
        }
    }

    public partial class ImportPorts
    {
        public void GetSerialPort() { throw new NotImplementedException(); }
        public void GetTcpClientPort() { throw new NotImplementedException(); }
        public void GetTcpServerPort() { throw new NotImplementedException(); }
        public void GetUdpPort() { throw new NotImplementedException(); }
        public void GetUdpMulticastPort() { throw new NotImplementedException(); }
    }

    public partial class ImportData
    {
        public void ProcessV1File() { }
        public int CalculateSleepTime() { return this.nCycle; }
    }

    public partial class RecordData
    {
        public void SaveIOTMessage(IOMessage m) { }
    }

    public partial class MainForm
    {
        private void tsButtonReplayAll_Click(object sender, EventArgs e) { }
    }

    public partial class Display
    {
        public void Replay(string filename, bool bLoop, bool bTimeTag, bool bChar, bool bBytes, sbyte cChar, int iBytes, int iCycle) { }
    }

    public partial class IOTest
    {
        public void DistributeMessage(IOMessage m) { }
    }
}
