using System;

namespace Solbetec.IO.TCP
{
    /// <summary>The bytes of one read from a TCP stream, with the time they arrived.</summary>
    public class ReceivedRawDataEventArgs : EventArgs
    {
        public ReceivedRawDataEventArgs(DateTime time, byte[] data)
        {
            Time = time;
            Data = data;
        }

        public DateTime Time { get; private set; }

        public byte[] Data { get; private set; }
    }

    /// <summary>Arguments of ReceivedLineDataEventHandler.</summary>
    public class ReceivedLineDataEventArgs : EventArgs
    {
    }
}
