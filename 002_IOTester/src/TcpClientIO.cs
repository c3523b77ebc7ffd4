/*
 * Wraps one outgoing TCP connection to a fixed host and port as an IOConnection. Open connects and
 * turns off Nagle's algorithm. GetData then loops receiving bytes and raising OnMessageReceived,
 * either once per received chunk or once per message ended by the termination character, using the
 * inherited fragment buffer. Send loops on sendEvent and drains the inherited outputmessages queue
 * through SendData. A zero-byte receive means the peer closed the link and ends GetData through
 * Disconnect; Reconnect simply opens a new client.
 */
namespace IOTester
{
    using System;
    using System.IO.Ports;
    using System.Net.Sockets;
    using System.Runtime.ExceptionServices;
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;
    using System.Threading;
    using System.Windows.Forms;

    public class TcpClientIO : IOConnection
    {
        private TcpClient m_tcpclient;
        private string m_ip;
        private int m_port;
        private bool m_bConnected;

        /// <summary>
        /// Stores the target only; the socket is created by Open.
        /// </summary>
        public TcpClientIO(int portid, string ip, int port)
        {
            bool constructed = false;
            try
            {
                this.portID = portid;
                this.m_ip = ip;
                this.m_port = port;
                this.m_bConnected = false;
                constructed = true;
            }
            finally
            {
                if (!constructed)
                {
                    base.Dispose(true);
                }
            }
        }

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0)
        {
            if (A_0)
            {
                try
                {
                    this.CloseClient();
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

        private void CloseClient()
        {
            TcpClient tcpclient = this.m_tcpclient;
            if (tcpclient != null)
            {
                tcpclient.Close();
            }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool Open()
        {
            try
            {
                int port = this.m_port;
                this.m_tcpclient = new TcpClient(this.m_ip, port);
                // NoDelay sends small writes at once instead of holding them back to batch them.
                this.m_tcpclient.Client.NoDelay = true;
                this.m_bConnected = true;
                return true;
            }
            catch (SocketException exception)
            {
                MessageBox.Show(exception.Message, "Socket Error", MessageBoxButtons.OK);
            }
            return false;
        }

        /// <summary>
        /// Same steps as Disconnect.
        /// </summary>
        public override void Close()
        {
            this.m_tcpclient.Close();
            this.m_bConnected = false;
        }

        /// <summary>
        /// Runs on its own thread until the peer closes the link. It first waits 3000 ms (0xbb8).
        /// Receive blocks until data arrives, every exception is swallowed, and each pass ends
        /// with a 100 ms pause.
        /// </summary>
        public override void GetData()
        {
            Thread.Sleep(0xbb8);
            while (true)
            {
                try
                {
                    // The buffer is sized to the socket's receive buffer, so one Receive returns
                    // at most that many bytes.
                    byte[] buffer = new byte[this.m_tcpclient.Client.ReceiveBufferSize];
                    int size = this.m_tcpclient.Client.Receive(buffer);
                    if (size == 0)
                    {
                        this.Disconnect();
                        return;
                    }
                    // Trims the chunk to the received count before it becomes a message.
                    byte[] destinationArray = new byte[size];
                    Array.Copy(buffer, destinationArray, size);
                    if (!this.m_bUseTerminationChar)
                    {
                        IOMessage message = new IOMessage(this.portID, destinationArray);
                        this.raise_OnMessageReceived(message);
                    }
                    else
                    {
                        // Appends byte by byte; each termination byte closes a message that
                        // includes it, and bytes after the last one wait in m_FragmentedMessage
                        // for the next chunk. Example with terminator 10: chunks "AB" and "C\nD"
                        // raise one message "ABC\n" and keep "D".
                        for (int i = 0; i < destinationArray.Length; i++)
                        {
                            Array.Resize<byte>(ref this.m_FragmentedMessage, this.m_FragmentedMessage.Length + 1);
                            this.m_FragmentedMessage[this.m_FragmentedMessage.Length - 1] = destinationArray[i];
                            if (destinationArray[i] == this.m_cTerminationChar)
                            {
                                IOMessage message2 = new IOMessage(this.portID, this.m_FragmentedMessage);
                                this.raise_OnMessageReceived(message2);
                                // Empties the fragment buffer so the next message starts from
                                // nothing.
                                Array.Clear(this.m_FragmentedMessage, 0, this.m_FragmentedMessage.Length);
                                Array.Resize<byte>(ref this.m_FragmentedMessage, 0);
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
                // Also runs after a swallowed exception, so a failing receive is tried again every
                // 100 ms.
                Thread.Sleep(100);
            }
        }

        /// <summary>
        /// Sends the message's bytes in one call; any failure is ignored and the message is lost.
        /// </summary>
        public override void SendData(IOMessage message)
        {
            try
            {
                this.m_tcpclient.Client.Send(message.content);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Runs forever on its own thread. After each signal it sends every queued message while
        /// holding the lock on outputmessages, so anything else locking that queue waits until the
        /// batch has gone.
        /// </summary>
        public override void Send()
        {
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

        /// <summary>
        /// Example: host h and port 502 give "TCP Client h:502".
        /// </summary>
        public override string GetAddress()
        {
            int port = this.m_port;
            string ip = this.m_ip;
            return ("TCP Client " + ip + ":" + port);
        }

        public override void Disconnect()
        {
            this.m_tcpclient.Close();
            this.m_bConnected = false;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool Reconnect()
        {
            return this.Open();
        }

        public TcpClient tcpclient
        {
            get
            {
                return this.m_tcpclient;
            }
            set
            {
                this.m_tcpclient = value;
            }
        }

        public string ip
        {
            get
            {
                return this.m_ip;
            }
            set
            {
                this.m_ip = value;
            }
        }

        public int port
        {
            get
            {
                return this.m_port;
            }
            set
            {
                this.m_port = value;
            }
        }

        /// <summary>
        /// True after a successful Open, false after Close or Disconnect.
        /// </summary>
        public bool bConnected
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return this.m_bConnected;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                this.m_bConnected = value;
            }
        }
    }
}
