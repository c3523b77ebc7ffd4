/*
 * Accepts TCP connections on one dedicated thread and hands each new TcpClient to Connected
 * synchronously on that thread. The listener is created and started inside the thread, so Start
 * returns before the port is bound. Stop sets _closing, stops the listener to break the blocking
 * accept, joins the thread, then clears _closing so the server can be started again.
 */
namespace Solbetec.IO.TCP
{
    using System;
    using System.Diagnostics;
    using System.Net;
    using System.Net.Sockets;
    using System.Threading;

    public class TCPServer
    {
        private Thread _serverThread;
        private TcpListener _server;
        private bool _closing;

        public event ConnectedEventHandler Connected;

        public TCPServer(IPEndPoint endPoint, Action<TraceLevel, string> logger = null)
        {
            if (endPoint == null)
            {
                throw new ArgumentNullException("endPoint");
            }
            EndPoint = endPoint;
            Logger = logger ?? new Action<TraceLevel, string>(SolbetecNetLogger.LogMessage);
        }

        /// <summary>
        /// Bind or listen errors are logged here and end the thread; they never reach the caller of
        /// Start.
        /// </summary>
        private void ServerProc()
        {
            try
            {
                try
                {
                    this._server = new TcpListener(EndPoint);
                    this._server.Start();
                    while (!this._closing)
                    {
                        try
                        {
                            // The handler runs on this thread, so no further client is accepted
                            // until it returns.
                            TcpClient client = this._server.AcceptTcpClient();
                            ConnectedEventHandler handler = this.Connected;
                            if ((handler != null))
                            {
                                handler(this, new TcpClientDataEventArgs(client));
                            }

                        }
                        catch (Exception exception)
                        {
                            // A SocketException while closing is the expected result of Stop
                            // interrupting AcceptTcpClient, so it is not logged.
                            if (!this._closing || !(exception is SocketException))
                            {
                                this.Logger(

                                    exception is SocketException ? TraceLevel.Warning : TraceLevel.Error, 
                                    "TCPServer.ServerProc - exception while accepting client - " + exception.ToString());
                            }
                        }
                    }
                }
                catch (Exception exception2)
                {
                    this.Logger(TraceLevel.Error, "TCPServer.ServerProc - failed to run server with exception - " + exception2.ToString());
                }
            }
            finally
            {
                // During a Stop the listener has already been stopped, so it is only stopped here
                // when the loop ended on its own.
                if (!this._closing && (this._server != null))
                {
                    try
                    {
                        this._server.Stop();
                    }
                    catch (Exception exception3)
                    {
                        this.Logger(TraceLevel.Error, "TCPServer.ServerProc - failed to stop server with exception - " + exception3.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Returns false only while a Stop is in progress, and true when the thread was already
        /// running.
        /// </summary>
        public bool Start()
        {
            if (this._closing)
            {
                return false;
            }
            if (this._serverThread == null)
            {
                this.Logger(TraceLevel.Verbose, "TCPServer.Start - Starting the server thread");
                this._serverThread = new Thread(ServerProc);
                this._serverThread.IsBackground = true;
                this._serverThread.Name = "TCP Server Thread";
                this._serverThread.Start();
                this.Logger(TraceLevel.Verbose, "TCPServer.Start - Started the server thread");
            }
            else
            {
                this.Logger(TraceLevel.Warning, "TCPServer.Start - Server already running");
            }
            return true;
        }

        /// <summary>
        /// _server is set on the server thread, so this can read false for a moment right after
        /// Start.
        /// </summary>
        public bool IsStarted
        {
            get
            {
                if (this._closing)
                {
                    return false;
                }
                if ((this._server == null) || (this._serverThread == null))
                {
                    return false;
                }
                return this._serverThread.IsAlive;
            }
        }

        /// <summary>
        /// A second Stop during the first one returns true at once. The join has no timeout, so a
        /// Connected handler that blocks also blocks Stop.
        /// </summary>
        public bool Stop()
        {
            if (this._closing)
            {
                return true;
            }
            this._closing = true;
            if (this._server != null)
            {
                try
                {
                    this.Logger(TraceLevel.Verbose, "TCPServer.Stop - Stopping the server");
                    this._server.Stop();
                }
                catch (Exception exception)
                {
                    this.Logger(TraceLevel.Error, "TCPServer.Stop - Failed to stop TCP Server : " + exception);
                }
                this._server = null;
            }
            if (this._serverThread != null)
            {
                try
                {
                    this.Logger(TraceLevel.Verbose, "TCPServer.Stop - Joining the server thread");
                    this._serverThread.Join();
                }
                catch (Exception exception2)
                {
                    this.Logger(TraceLevel.Error, "TCPServer.Stop - Failed to join TCP Server thread: " + exception2);
                }
                this._serverThread = null;
            }
            this.Logger(TraceLevel.Verbose, "TCPServer.Stop - server has stopped");
            // Clearing the flag after the join lets Start create a new thread and listener.
            this._closing = false;
            return true;
        }

        public IPEndPoint EndPoint { get; private set; }

        protected Action<TraceLevel, string> Logger { get; private set; }
    }
}
