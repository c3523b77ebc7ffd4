/*
 * Listens for incoming TCP connections on one port and treats all connected clients as a single
 * IOConnection. Open starts the listener. GetData waits 3000 ms, sets m_bListen, starts
 * StartServer on m_listenerThread, then polls every client in m_clients every 100 ms and raises
 * OnMessageReceived for their data. SendData sends each outgoing message to every client, and Send
 * feeds it from the inherited queue. m_clients is shared by these threads and guarded by a lock on
 * the list itself. Disconnect, StopServer and Dispose stop the listener, close every client and
 * empty the list, and Reconnect starts listening again.
 */
namespace IOTester
{
    using System;
    using System.Collections.Generic;
    using System.IO.Ports;
    using System.Net;
    using System.Net.Sockets;
    using System.Runtime.ExceptionServices;
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;
    using System.Threading;
    using System.Windows.Forms;

    public partial class TcpServerIO : IOConnection
    {
        /// <summary>
        /// Shared between the listener thread, the GetData loop and the sending thread; GetData and
        /// SendData lock this list object whenever they touch it.
        /// </summary>
        private List<TcpClient> m_clients;
        private TcpListener m_listener;
        private Thread m_listenerThread;
        private int m_port;
        /// <summary>
        /// Set true when a listener thread is started and false when the server stops; Reconnect
        /// uses it to tell whether a new thread is needed.
        /// </summary>
        private bool m_bListen;

        public TcpServerIO(int portid, string ip, int port)
        {
            bool constructed = false;
            try
            {
                this.portID = portid;
                this.m_port = port;
                this.m_clients = new List<TcpClient>();
                if (string.IsNullOrEmpty(ip))
                {
                    this.m_listener = new TcpListener(IPAddress.Parse("0.0.0.0"), port);
                }
                else
                {
                    this.m_listener = new TcpListener(IPAddress.Parse(ip), port);
                }
                this.m_bListen = false;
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
                    this.ShutdownServer();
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

        /// <summary>
        /// Same steps as Disconnect; any exception is swallowed, so Dispose never sees it.
        /// </summary>
        private void ShutdownServer()
        {
            try
            {
                this.m_bListen = false;
                this.m_listener.Stop();
                foreach (TcpClient client in this.m_clients)
                {
                    client.Client.Close();
                    client.Close();
                }
                this.m_clients.Clear();
                this.m_listenerThread.Abort();
            }
            catch (Exception)
            {
            }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool Open()
        {
            try
            {
                this.m_listener.Start();
                return true;
            }
            catch (SocketException exception)
            {
                MessageBox.Show(exception.Message, "Socket Exception", MessageBoxButtons.OK);
            }
            return false;
        }

        /// <summary>
        /// Stops listening and drops every client but, unlike Disconnect, does not abort the
        /// listener thread.
        /// </summary>
        public void StopServer()
        {
            this.m_bListen = false;
            this.m_listener.Stop();
            foreach (TcpClient client in this.m_clients)
            {
                client.Client.Close();
                client.Close();
            }
            this.m_clients.Clear();
        }

        public override void GetData()
        {
            Thread thread;
            Thread.Sleep(0xbb8);
            this.m_bListen = true;
            this.m_listenerThread = thread = new Thread(new ThreadStart(this.StartServer));
            thread.Start();
            while (true)
            {
                // The lock is held for the whole pass over all clients, including the event raised
                // for each message, so SendData waits until the pass ends.
                Monitor.Enter(this.m_clients);
                try
                {
                    // A copy is walked so clients can be removed from m_clients inside the loop.
                    TcpClient[] array = this.m_clients.ToArray();
                    for (int i = 0; i < array.Length; i++)
                    {
                        TcpClient client = array[i];
                        try
                        {
                            int receiveBufferSize = client.Client.ReceiveBufferSize;
                            // Poll waits up to 0x2710 microseconds (10 ms) per client for readable
                            // data, so a pass over n clients can hold the lock for about n × 10 ms
                            // when none has data.
                            if ((receiveBufferSize > 0) && client.Client.Poll(0x2710, SelectMode.SelectRead))
                            {
                                byte[] buffer2 = new byte[receiveBufferSize];
                                int size = client.Client.Receive(buffer2);
                                // A readable socket that returns 0 bytes produces no message and
                                // means the client closed its side, so the client is dropped.
                                if (size == 0)
                                {
                                    this.m_clients.Remove(client);
                                    client.Close();
                                }
                                else if (size > 0)
                                {
                                    byte[] destinationArray = new byte[size];
                                    Array.Copy(buffer2, destinationArray, size);
                                    if (!this.m_bUseTerminationChar)
                                    {
                                        IOMessage message = new IOMessage(this.portID, destinationArray);
                                        this.raise_OnMessageReceived(message);
                                    }
                                    else
                                    {
                                        // Same byte-by-byte split on the termination character as
                                        // TcpClientIO.GetData, with the terminator kept at the end
                                        // of each message.
                                        for (int j = 0; j < destinationArray.Length; j++)
                                        {
                                            Array.Resize<byte>(ref this.m_FragmentedMessage, this.m_FragmentedMessage.Length + 1);
                                            this.m_FragmentedMessage[this.m_FragmentedMessage.Length - 1] = destinationArray[j];
                                            if (destinationArray[j] == this.m_cTerminationChar)
                                            {
                                                IOMessage message2 = new IOMessage(this.portID, this.m_FragmentedMessage);
                                                this.raise_OnMessageReceived(message2);
                                                Array.Clear(this.m_FragmentedMessage, 0, this.m_FragmentedMessage.Length);
                                                Array.Resize<byte>(ref this.m_FragmentedMessage, 0);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        catch (SocketException)
                        {
                            // A socket error drops the client only if the socket reports it is no
                            // longer connected; otherwise the client is polled again on the next
                            // pass.
                            if (!client.Client.Connected)
                            {
                                this.m_clients.Remove(client);
                                client.Close();
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
                finally
                {
                    Monitor.Exit(this.m_clients);
                }
                // The pause comes after the lock is released, which gives SendData a chance to
                // take the lock between passes.
                Thread.Sleep(100);
            }
        }

        /// <summary>
        /// Copies the list under the lock and sends outside it, so a slow send does not block the
        /// polling loop. A client whose send throws is removed from the list without being closed,
        /// and with no clients the message goes nowhere.
        /// </summary>
        public override void SendData(IOMessage message)
        {
            TcpClient[] clients;
            lock (this.m_clients)
            {
                clients = this.m_clients.ToArray();
            }
            foreach (TcpClient client in clients)
            {
                try
                {
                    client.Client.Send(message.content);
                }
                catch (Exception)
                {
                    lock (this.m_clients)
                    {
                        this.m_clients.Remove(client);
                    }
                }
            }
        }

        /// <summary>
        /// Drains the queue like the client version, but sends after releasing the queue's lock:
        /// SendData takes the lock on m_clients, which GetData holds while it queues received
        /// messages to redirected ports.
        /// </summary>
        public override void Send()
        {
            while (true)
            {
                this.sendEvent.WaitOne();
                IOMessage[] messages;
                // Copying and clearing in one lock sends each queued message once; messages queued
                // afterwards wait for the next signal.
                lock (this.outputmessages)
                {
                    messages = this.outputmessages.ToArray();
                    this.outputmessages.Clear();
                }
                foreach (IOMessage message in messages)
                {
                    this.SendData(message);
                }
            }
        }

        /// <summary>
        /// Example: port 502 gives "TCP Server :502".
        /// </summary>
        public override string GetAddress()
        {
            int port = this.m_port;
            return ("TCP Server :" + port);
        }

        /// <summary>
        /// Closes each client's socket, then the client, then aborts the listener thread.
        /// Exceptions are swallowed, so a failing step silently skips the steps after it.
        /// </summary>
        public override void Disconnect()
        {
            try
            {
                this.m_bListen = false;
                this.m_listener.Stop();
                foreach (TcpClient client in this.m_clients)
                {
                    client.Client.Close();
                    client.Close();
                }
                this.m_clients.Clear();
                this.m_listenerThread.Abort();
            }
            catch (Exception)
            {
            }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool Reconnect()
        {
            // Starts the existing listener again and, after a Disconnect, a new listener thread.
            if (!this.Open())
            {
                return false;
            }
            // m_listenerThread stays null until GetData has run once, so before that no thread is
            // started here and GetData remains the one that starts it.
            if ((this.m_listenerThread != null) && !this.m_bListen)
            {
                this.m_bListen = true;
                this.m_listenerThread = new Thread(new ThreadStart(this.StartServer));
                this.m_listenerThread.Start();
            }
            return true;
        }

        /// <summary>
        /// Does nothing; the listener and clients are released by Disconnect, StopServer or
        /// Dispose.
        /// </summary>
        public override void Close()
        {
        }

        public TcpListener listener
        {
            get
            {
                return this.m_listener;
            }
            set
            {
                this.m_listener = value;
            }
        }

        public Thread listenerThread
        {
            get
            {
                return this.m_listenerThread;
            }
            set
            {
                this.m_listenerThread = value;
            }
        }

        /// <summary>
        /// This is the same list object that GetData and SendData lock on, so other code should
        /// take that lock before touching it.
        /// </summary>
        public List<TcpClient> clients
        {
            get
            {
                return this.m_clients;
            }
            set
            {
                this.m_clients = value;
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
    }
}
