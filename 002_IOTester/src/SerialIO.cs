/*
 * Wraps a System.IO.Ports.SerialPort as an IOConnection. SetProperties stores the line settings,
 * Open builds and opens a fresh port from them and attaches the receive handler, and Disconnect or
 * Dispose detaches the handler and closes the port. Incoming bytes arrive on the port's event
 * thread in GetData and are passed on either as they come or cut into messages at a termination
 * byte. Send takes outgoing messages from the base class's shared queue and loops forever, so it
 * needs a thread of its own.
 */
using System;
using System.IO.Ports;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace IOTester
{
    public class SerialIO : IOConnection
    {
        /// <summary>
        /// Null until the first Open; each Open replaces it with a new instance.
        /// </summary>
        private SerialPort m_serialPort;
        private string m_comPort;
        private int m_baudRate;
        private int m_dataBits;
        private int m_stopBits;
        private Parity m_parity;

        /// <summary>
        /// The flag pattern calls base.Dispose(true) only if setting portID throws.
        /// </summary>
        public SerialIO(int portid)
        {
            bool flag = false;
            try
            {
                this.portID = portid;
                flag = true;
            }
            finally
            {
                if (!flag)
                {
                    base.Dispose(true);
                }
            }
        }

        /// <summary>
        /// Returns at once if no port was ever opened; otherwise detaches GetData and closes the
        /// port.
        /// </summary>
        private void ReleasePort()
        {
            if (this.m_serialPort == null)
            {
                return;
            }
            this.m_serialPort.DataReceived -= new SerialDataReceivedEventHandler(this.GetData);
            this.m_serialPort.Close();
        }

        /// <summary>
        /// Only stores the values, which take effect at the next Open and do not change a port that
        /// is already open.
        /// </summary>
        public override void SetProperties(string comport, int baudrate, int databits, Parity parity, int stopbits, bool bDtr, bool bRts, bool bXOnXOff)
        {
            this.m_comPort = comport;
            this.m_baudRate = baudrate;
            this.m_dataBits = databits;
            this.m_parity = parity;
            this.m_stopBits = stopbits;
            this.m_bUseDtr = bDtr;
            this.m_bUseRts = bRts;
            this.m_bXOnXOff = bXOnXOff;
        }

        /// <summary>
        /// Returns true or throws: failures from SerialPort.Open, such as a missing or busy COM
        /// port, propagate to the caller.
        /// </summary>
        public override bool Open()
        {
            SerialPort port = new SerialPort();
            this.m_serialPort = port;
            this.m_serialPort.PortName = this.m_comPort;
            this.m_serialPort.BaudRate = this.m_baudRate;
            this.m_serialPort.DataBits = this.m_dataBits;
            this.m_serialPort.Parity = this.m_parity;
            // The int is cast directly to the StopBits enum, where 1 is One, 2 is Two and 3 is
            // OnePointFive. The value 0 means None, which SerialPort rejects.
            this.m_serialPort.StopBits = (StopBits)this.m_stopBits;
            this.m_serialPort.DtrEnable = this.m_bUseDtr;
            this.m_serialPort.RtsEnable = this.m_bUseRts;
            if (!this.m_bXOnXOff)
            {
                this.m_serialPort.Handshake = Handshake.None;
            }
            else
            {
                this.m_serialPort.Handshake = Handshake.XOnXOff;
            }
            this.m_serialPort.Open();
            // Stale bytes in the driver buffers are dropped, so the first message seen is new
            // data.
            this.m_serialPort.DiscardInBuffer();
            this.m_serialPort.DiscardOutBuffer();
            // The handlers are attached only after the buffers are cleared.
            this.m_serialPort.DataReceived += new SerialDataReceivedEventHandler(this.GetData);
            this.m_serialPort.ErrorReceived += new SerialErrorReceivedEventHandler(this.Error);
            return true;
        }

        /// <summary>
        /// Reads every byte available at that moment. All exceptions are swallowed, so a failed
        /// read drops those bytes without notice.
        /// </summary>
        public void GetData(object sender, SerialDataReceivedEventArgs e)
        {
            try
            {
                int count = this.m_serialPort.BytesToRead;
                if (count > 0)
                {
                    byte[] buffer = new byte[count];
                    this.m_serialPort.Read(buffer, 0, count);
                    if (!this.m_bUseTerminationChar)
                    {
                        this.raise_OnMessageReceived(new IOMessage(this.portID, buffer));
                    }
                    else
                    {
                        // Bytes are appended to m_FragmentedMessage one at a time, and a message
                        // is raised when the termination byte arrives, terminator included. For
                        // example, with terminator 10 and input A B 10 C, the message A B 10 is
                        // raised and C stays buffered for a later event.
                        for (int i = 0; i < buffer.Length; i++)
                        {
                            Array.Resize<byte>(ref this.m_FragmentedMessage, this.m_FragmentedMessage.Length + 1);
                            byte[] rgBytes = this.m_FragmentedMessage;
                            rgBytes[rgBytes.Length - 1] = buffer[i];
                            if (buffer[i] == this.m_cTerminationChar)
                            {
                                this.raise_OnMessageReceived(new IOMessage(this.portID, this.m_FragmentedMessage));
                                rgBytes = this.m_FragmentedMessage;
                                Array.Clear(rgBytes, 0, rgBytes.Length);
                                // After the message is raised, the fragment buffer is emptied so
                                // the next message starts fresh.
                                Array.Resize<byte>(ref this.m_FragmentedMessage, 0);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        public override void SendData(IOMessage message)
        {
            try
            {
                // Sends exactly message.length bytes from the start of content; write errors,
                // including those from a closed port, are ignored.
                this.m_serialPort.Write(message.content, 0, message.length);
            }
            catch (Exception)
            {
            }
        }

        public override void Send()
        {
            // Blocks on sendEvent, then drains the whole queue while holding the queue's lock. The
            // loop never ends, so the calling thread is held for as long as the connection exists.
            while (true)
            {
                this.sendEvent.WaitOne();
                Monitor.Enter(this.outputmessages);
                if (this.outputmessages.Count > 0)
                {
                    do
                    {
                        IOMessage message = this.outputmessages.Dequeue();
                        this.SendData(message);
                    }
                    while (this.outputmessages.Count > 0);
                }
                Monitor.Exit(this.outputmessages);
            }
        }

        public override string GetAddress()
        {
            // For a serial connection, the address shown is just the COM port name.
            return this.m_comPort;
        }

        public override void Disconnect()
        {
            // Unlike ReleasePort, this has no null check, so calling it before Open throws
            // NullReferenceException.
            this.m_serialPort.DataReceived -= new SerialDataReceivedEventHandler(this.GetData);
            this.m_serialPort.Close();
        }

        /// <summary>
        /// Serial error events are received and ignored.
        /// </summary>
        public void Error(object sender, SerialErrorReceivedEventArgs e)
        {
        }

        public string comPort
        {
            get
            {
                return this.m_comPort;
            }
            set
            {
                this.m_comPort = value;
            }
        }

        public int baudRate
        {
            get
            {
                return this.m_baudRate;
            }
            set
            {
                this.m_baudRate = value;
            }
        }

        public int dataBits
        {
            get
            {
                return this.m_dataBits;
            }
            set
            {
                this.m_dataBits = value;
            }
        }

        public int stopBits
        {
            get
            {
                return this.m_stopBits;
            }
            set
            {
                this.m_stopBits = value;
            }
        }

        public Parity parity
        {
            get
            {
                return this.m_parity;
            }
            set
            {
                this.m_parity = value;
            }
        }

        public SerialPort serialPort
        {
            get
            {
                return this.m_serialPort;
            }
            set
            {
                this.m_serialPort = value;
            }
        }

        /// <summary>
        /// The port is released first, and base.Dispose(true) sits in finally so base cleanup runs
        /// even if closing the port throws.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    this.ReleasePort();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }
    }
}
