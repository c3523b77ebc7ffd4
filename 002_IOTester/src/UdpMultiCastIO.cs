/*
 * Multicast variant of UdpIO that joins an IP group, receives datagrams sent to the group port,
 * and sends every message to the group address. SetProperties sets both endpoints from the group
 * address and port, and it must run before Open, which binds the receive endpoint and then joins
 * the group. Receiving and sending reuse the base fields and the same loop shapes as UdpIO. The
 * receive loop instead ends on a disposed socket, because Disconnect here leaves m_socket set.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace IOTester
{
    internal class UdpMultiCastIO : UdpIO
    {
        private int m_nGrpPort;
        private string m_sGrpIp;

        /// <summary>
        /// Chains implicitly to the parameterless UdpIO constructor, which leaves the receive
        /// buffer unallocated, so the buffer is allocated here.
        /// </summary>
        public UdpMultiCastIO(int nPortId)
        {
            bool flag = false;
            try
            {
                this.portID = nPortId;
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

        public string grpIp
        {
            get
            {
                return this.m_sGrpIp;
            }
            set
            {
                this.m_sGrpIp = value;
            }
        }

        public int grpPort
        {
            get
            {
                return this.m_nGrpPort;
            }
            set
            {
                this.m_nGrpPort = value;
            }
        }

        /// <summary>
        /// Also waits 3000 ms before the first receive. Unlike UdpIO.GetData, the loop ends when
        /// ReceiveFrom throws ObjectDisposedException on a closed socket; every other exception is
        /// ignored and the receive retried.
        /// </summary>
        public override void GetData()
        {
            int count = 0;
            EndPoint groupEp = null;
            Thread.Sleep(0xbb8);
            while (true)
            {
                try
                {
                    byte[] buffer;
                    groupEp = this.m_ReceiveEndpoint;
                    byte[] buffer2 = this.m_receiveBuffer;
                    int length = this.m_socket.ReceiveFrom(buffer2, 0, buffer2.Length, SocketFlags.None, ref groupEp);
                    if (!this.m_bUseTerminationChar)
                    {
                        buffer = new byte[length];
                        Array.Copy(this.m_receiveBuffer, buffer, length);
                        this.raise_OnMessageReceived(new IOMessage(this.portID, buffer));
                    }
                    else
                    {
                        // Terminator handling matches UdpIO: bytes carry over between datagrams
                        // until the terminator arrives.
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
                catch (ObjectDisposedException)
                {
                    return;
                }
                catch (Exception)
                {
                }
            }
        }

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

        public override void SendData(IOMessage message)
        {
            try
            {
                // Sends to the group address and port set in SetProperties.
                this.m_socket.SendTo(message.content, this.m_Remoteipendpoint);
            }
            catch (Exception)
            {
            }
        }

        public override string GetAddress()
        {
            return ("UDP Group" + this.m_sGrpIp + ":" + this.m_nGrpPort);
        }

        /// <summary>
        /// Binds the group port on every local address and joins the group, so datagrams sent to
        /// the group, this port's own included, are received.
        /// </summary>
        public override bool Open()
        {
            try
            {
                this.m_socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                this.m_socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
                // Binds to the group port on all interfaces before joining. A null
                // m_ReceiveEndpoint, as happens before SetProperties, makes Bind throw
                // ArgumentNullException, which the SocketException handler below does not catch.
                this.m_socket.Bind(this.m_ReceiveEndpoint);
                // The local interface is given as IPAddress.Any, so the system chooses which
                // interface joins the group.
                this.m_socket.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.AddMembership, new MulticastOption(IPAddress.Parse(this.m_sGrpIp), IPAddress.Any));
                return true;
            }
            catch (SocketException exception)
            {
                System.Windows.Forms.MessageBox.Show(exception.Message, "Socket Error", System.Windows.Forms.MessageBoxButtons.OK);
            }
            return false;
        }

        public override bool Reconnect()
        {
            return this.Open();
        }

        public override void SetProperties(string ip, int port, int bindPort)
        {
            // The socket receives on the group port at any local address. IPAddress.Parse throws
            // FormatException for an invalid address after the group fields are already set.
            this.m_sGrpIp = ip;
            this.m_nGrpPort = port;
            this.m_Remoteipendpoint = new IPEndPoint(IPAddress.Parse(ip), port);
            this.m_ReceiveEndpoint = new IPEndPoint(IPAddress.Any, port);
        }

        public override void Close()
        {
        }

        public override void Disconnect()
        {
            try
            {
                // Closes without setting m_socket to null, so GetData stops through
                // ObjectDisposedException rather than through a null check.
                this.m_socket.Close();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// ReleaseSocket calls Disconnect, and base.Dispose(true) reaches UdpIO.Dispose, whose
        /// ReleaseSocket calls the virtual Disconnect again. This class's Disconnect therefore runs
        /// twice, and its catch-all absorbs any failure from the second Close.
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
