namespace IOTester
{
    public partial class IOTest
    {
        /// <summary>
        /// Replay all: a message of a recorded port goes out of, and shows in, the port that the
        /// remap gives it (remap[i] for the log's i-th port); unmapped ports are skipped.
        /// </summary>
        public void DistributeMessage(IOMessage m)
        {
            int index = this.m_importData.portids.IndexOf(m.portID);
            if (index < 0 || index >= this.m_replayRemap.Length)
                return;
            Port port = this.GetPort(this.m_replayRemap[index]);
            if (port == null || port.ioconnection == null)
                return;
            IOMessage message = new IOMessage(port.portID, m.content, m.time);
            port.ioconnection.QueueMessage(message);
            port.display.MessageRead(message);
        }
    }
}
