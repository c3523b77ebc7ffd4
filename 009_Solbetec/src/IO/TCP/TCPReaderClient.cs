/*
 * Connects out to a fixed source end point and keeps reconnecting on one background thread. The
 * thread loops: close any old connection, connect, then run Process until the stream ends or
 * fails, and repeats until Stop. ClientConnected is raised after each successful connect. The
 * source can come from an IPEndPoint or from a host name resolved to its first IPv4 address.
 */
namespace Solbetec.IO.TCP
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Net;
    using System.Net.Sockets;
    using System.Threading;

    public class TCPReaderClient : TCPReader
    {
        private Thread _sourceThread;
        private bool _closing;
        private IPEndPoint _source;
        private ClientConnectedEventHandler _clientConnected;

        public event ClientConnectedEventHandler ClientConnected
        {
            add
            {
                ClientConnectedEventHandler previous;
                ClientConnectedEventHandler current = this._clientConnected;
                do
                {
                    previous = current;
                    ClientConnectedEventHandler updated = (ClientConnectedEventHandler)Delegate.Combine(previous, value);
                    current = Interlocked.CompareExchange<ClientConnectedEventHandler>(ref this._clientConnected, updated, previous);
                }
                while (current != previous);
            }
            remove
            {
                ClientConnectedEventHandler previous;
                ClientConnectedEventHandler current = this._clientConnected;
                do
                {
                    previous = current;
                    ClientConnectedEventHandler updated = (ClientConnectedEventHandler)Delegate.Remove(previous, value);
                    current = Interlocked.CompareExchange<ClientConnectedEventHandler>(ref this._clientConnected, updated, previous);
                }
                while (current != previous);
            }
        }

        public TCPReaderClient(IPEndPoint source, Action<TraceLevel, string> logger = null)
            : base(logger)
        {
            this._source = source;
        }

        public TCPReaderClient(string host, int port, Action<TraceLevel, string> logger = null)
            : base(logger)
        {
            this.SetSource(host, port);
        }

        public void SetSource(string host, int port)
        {
            IPAddress[] hostAddresses = Dns.GetHostAddresses(host);
            int index = 0;
            while ((index < hostAddresses.Length) && (hostAddresses[index].AddressFamily != AddressFamily.InterNetwork))
            {
                index++;
            }
            if ((hostAddresses.Length == 0) || (index == hostAddresses.Length))
            {
                throw new ArgumentException("Invalid host name", "host");
            }
            this._source = new IPEndPoint(hostAddresses[index], port);
        }

        /// <summary>
        /// Does nothing if a reader thread already exists; the first connect happens on that
        /// thread, so connection errors are logged rather than thrown.
        /// </summary>
        public void Start()
        {
            if (this._sourceThread == null)
            {
                this._sourceThread = new Thread(new ThreadStart(this.ClientThread));
                this._sourceThread.IsBackground = true;
                this._sourceThread.Name = "TCP Client Reader Thread";
                this._sourceThread.Start();
            }
        }

        /// <summary>
        /// A client that fails to connect, or that the base rejects, is closed here so each failed
        /// attempt releases its socket.
        /// </summary>
        protected bool Connect()
        {
            TcpClient client = null;
            try
            {
                client = new TcpClient();
                client.Connect(this._source);
                if (base.Connect(client))
                {
                    DateTime now = DateTime.UtcNow;
                    ClientConnectedEventHandler handler = this._clientConnected;
                    if (handler != null)
                    {
                        handler(this, new ClientDataEventArgs(now, this._source));
                    }

                    return true;
                }
            }
            catch (Exception ex)
            {
                this.Logger(ex is IOException ? TraceLevel.Warning : TraceLevel.Error, "TCPClientReader Connect failed - " + (ex is SocketException ? ex.Message : ex.ToString()));
            }
            if (client != null)
            {
                client.Close();
            }
            return false;
        }

        /// <summary>
        /// Setting _closing and closing the connection first makes the blocking Read fail, so the
        /// loop can see the flag before the thread is aborted.
        /// </summary>
        public bool Stop()
        {
            if (this._sourceThread != null)
            {
                this._closing = true;
                base.Close();
                this._sourceThread.Abort();
            }

            this._sourceThread = null;
            this._closing = false;
            return true;
        }

        /// <summary>
        /// When Connect fails, the loop retries at once with no delay between attempts.
        /// </summary>
        private void ClientThread()
        {
            while (!this._closing)
            {
                this.Close();
                if (this.Connect())
                {
                    this.Process();
                }
            }
        }

        /// <summary>
        /// True from Start until Stop, including while disconnected and between reconnect attempts.
        /// </summary>
        public bool IsActive
        {
            get
            {
                return this._sourceThread != null;            }
        }
    }
}
