/*
 * UDP connection that receives on a bound local port and sends every message to one fixed remote
 * endpoint. SetProperties stores the destination and bind port and builds the send endpoint, then
 * Open creates and binds the socket. GetData and Send are endless loops meant for their own
 * threads: one reads datagrams and the other drains the base class's outgoing queue. Disconnect
 * closes the socket and sets it to null, which is the signal that ends the receive loop.
 * UdpMultiCastIO reuses the protected fields.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace IOTester
{
    public class UdpIO : IOConnection
    {
        private string m_ip;
        private int m_port;
        private int m_bindPort;
        /// <summary>
        /// Null before Open and after Disconnect; GetData treats null as its stop signal.
        /// </summary>
        protected Socket m_socket;
        /// <summary>
        /// The local address the socket binds to: any interface on m_bindPort. It also seeds the
        /// sender endpoint for each receive.
        /// </summary>
        protected IPEndPoint m_ReceiveEndpoint;
        protected IPEndPoint m_Remoteipendpoint;
        /// <summary>
        /// Allocated by the int constructor. The parameterless constructor leaves it null, so a
        /// subclass using that constructor must allocate it itself.
        /// </summary>
        protected byte[] m_receiveBuffer;

        /// <summary>
        /// UdpMultiCastIO chains to this constructor implicitly.
        /// </summary>
        public UdpIO()
        {
        }

        public UdpIO(int portid)
        {
            bool flag = false;
            try
            {
                this.portID = portid;
                // A buffer of 0x10000 bytes can hold any UDP datagram, so no payload is cut short
                // by the buffer size.
                this.m_receiveBuffer = new byte[0x10000];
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

        private void ReleaseSocket()
        {
            this.Disconnect();
        }

        public override void GetData()
        {
            int count = 0;
            EndPoint groupEp = null;
            // Waits 0xbb8 ms (3000 ms) before the first receive.
            Thread.Sleep(0xbb8);
            while (true)
            {
                try
                {
                    byte[] buffer;
                    // ReceiveFrom overwrites the endpoint with the sender's address, so the
                    // endpoint is reset before each call.
                    groupEp = this.m_ReceiveEndpoint;
                    byte[] buffer2 = this.m_receiveBuffer;
                    int length = this.m_socket.ReceiveFrom(buffer2, 0, buffer2.Length, SocketFlags.None, ref groupEp);
                    // Without termination, each datagram becomes one message, copied out of the
                    // shared receive buffer so the next receive cannot overwrite it.
                    if (!this.m_bUseTerminationChar)
                    {
                        buffer = new byte[length];
                        Array.Copy(this.m_receiveBuffer, buffer, length);
                        this.raise_OnMessageReceived(new IOMessage(this.portID, buffer));
                    }
                    else
                    {
                        // With termination, bytes accumulate across datagrams until the terminator
                        // arrives. For example, with terminator 10, the datagrams A B and C 10
                        // give one message A B C 10.
                        for (count = 0; count < length; count++)
                        {
                            Array.Resize<byte>(ref this.m_FragmentedMessage, this.m_FragmentedMessage.Length + 1);
                            byte[] fragment = this.m_FragmentedMessage;
                            fragment[fragment.Length - 1] = this.m_receiveBuffer[count];
                            if (this.m_receiveBuffer[count] == this.m_cTerminationChar)
                            {
                                this.raise_OnMessageReceived(new IOMessage(this.portID, this.m_FragmentedMessage));
                                Array.Resize<byte>(ref this.m_FragmentedMessage, 0);
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    // Only a null socket, as left by Disconnect, ends the loop; any other
                    // exception is ignored and the receive is retried at once.
                    if (this.m_socket == null)
                    {
                        return;
                    }
                }
            }
        }

        public override void Send()
        {
            while (true)
            {
                // Same drain loop as SerialIO.Send: it waits on sendEvent, empties the queue under
                // its lock, and never returns.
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

        public override void SendData(IOMessage message)
        {
            try
            {
                // Every message goes to the endpoint built in SetProperties; send errors,
                // including those from a null socket, are swallowed.
                this.m_socket.SendTo(message.content, this.m_Remoteipendpoint);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Binds the socket to the bind port on every local address, with broadcast allowed and
        /// the address shareable, so several ports can listen on one broadcast port.
        /// </summary>
        public override bool Open()
        {
            try
            {
                this.m_socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                this.m_socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
                this.m_socket.EnableBroadcast = true;
                // A bind port of 0 lets the system pick a free port.
                this.m_ReceiveEndpoint = new IPEndPoint(IPAddress.Any, this.m_bindPort);
                this.m_socket.Bind(this.m_ReceiveEndpoint);
                return true;
            }
            catch (SocketException exception)
            {
                System.Windows.Forms.MessageBox.Show(exception.Message, "Socket Error", System.Windows.Forms.MessageBoxButtons.OK);
            }
            return false;
        }

        public override string GetAddress()
        {
            string m_ip = this.m_ip;
            int m_port = this.m_port;
            return string.Concat(new object[] { "UDP 255.255.255.255:", this.m_bindPort, " -> ", m_ip, ":", m_port });
        }

        public override void Disconnect()
        {
            try
            {
                // Closing the socket makes a blocked ReceiveFrom throw, and the null set
                // afterwards lets GetData's catch end its loop. If the socket is already null,
                // Close throws and the exception is ignored.
                this.m_socket.Close();
                this.m_socket = null;
            }
            catch (Exception)
            {
            }
        }

        public override bool Reconnect()
        {
            // Calls Open again, which creates and binds a new socket in m_socket.
            return this.Open();
        }

        public override void SetProperties(string dstIp, int dstPort, int srcPort)
        {
            // The fields are set before IPAddress.Parse runs. An invalid address therefore throws
            // FormatException after m_ip, m_port and m_bindPort have already changed, and the old
            // send endpoint stays in place.
            this.m_ip = dstIp;
            this.m_port = dstPort;
            this.m_bindPort = srcPort;
            this.m_Remoteipendpoint = new IPEndPoint(IPAddress.Parse(dstIp), dstPort);
        }

        /// <summary>
        /// Does nothing; the socket is closed by Disconnect or Dispose.
        /// </summary>
        public override void Close()
        {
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

        public int bindPort
        {
            get
            {
                return this.m_bindPort;
            }
            set
            {
                this.m_bindPort = value;
            }
        }

        /// <summary>
        /// Releases the socket through Disconnect, then runs base cleanup in finally.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    this.ReleaseSocket();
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
