/*
 * Reads one already-accepted connection, such as a TcpClient from TCPServer.Connected, on one
 * background thread. The constructor connects the base at once, and Start then runs Process on its
 * own thread. When that loop ends without Stop having been called, Closed handlers are invoked
 * asynchronously.
 */
namespace Solbetec.IO.TCP
{
    using System;
    using System.Diagnostics;
    using System.Net.Sockets;
    using System.Threading;

    public class TCPReaderServer : TCPReader
    {
        private ClosedEventHandler _closed;
        private Thread _sourceThread;
        private bool _closing;

        public event ClosedEventHandler Closed
        {
            add
            {
                ClosedEventHandler previous;
                ClosedEventHandler current = this._closed;
                do
                {
                    previous = current;
                    ClosedEventHandler updated = (ClosedEventHandler)Delegate.Combine(previous, value);
                    current = Interlocked.CompareExchange<ClosedEventHandler>(ref this._closed, updated, previous);
                }
                while (current != previous);
            }
            remove
            {
                ClosedEventHandler previous;
                ClosedEventHandler current = this._closed;
                do
                {
                    previous = current;
                    ClosedEventHandler updated = (ClosedEventHandler)Delegate.Remove(previous, value);
                    current = Interlocked.CompareExchange<ClosedEventHandler>(ref this._closed, updated, previous);
                }
                while (current != previous);
            }
        }

        public TCPReaderServer(TcpClient client, Action<TraceLevel, string> logger = null)
            : base(logger)
        {
            base.Connect(client);
        }

        /// <summary>
        /// Returns false if a thread already exists, a Stop is in progress, or the connection
        /// passed to the constructor is not open, so a dead client never starts a thread.
        /// </summary>
        public bool Start()
        {
            bool needsStart = (this._sourceThread == null) && !this._closing;
            if (!needsStart || !this.IsOpen)
            {
                return false;
            }
            this._sourceThread = new Thread(new ThreadStart(this.ClientThread));
            this._sourceThread.IsBackground = true;
            this._sourceThread.Name = "TCP Server Reader Thread";
            this._sourceThread.Start();
            return true;
        }

        /// <summary>
        /// Closing the connection ends the blocking read; the join waits at most 100 ms, so the
        /// thread can still be finishing when Stop returns.
        /// </summary>
        public bool Stop()
        {
            if (this._sourceThread != null)
            {
                this._closing = true;
                base.Close();
                // A ReceivedRawData handler runs on the reader thread, so calling Stop from it
                // skips the join instead of waiting on itself.
                if (Thread.CurrentThread != this._sourceThread)
                {
                    this._sourceThread.Join(100);
                }
            }
            this._sourceThread = null;
            this._closing = false;
            return true;
        }

        /// <summary>
        /// Each handler is started separately because asynchronous delegate invocation needs a
        /// single target; handlers therefore run off this thread and can call Stop or Dispose.
        /// </summary>
        private void ClientThread()
        {
            this.Process();
            ClosedEventHandler handler = this._closed;
            if ((handler != null) && !this._closing)
            {
                foreach (ClosedEventHandler single in handler.GetInvocationList())
                {
                    single.BeginInvoke(this, EventArgs.Empty, null, null);
                }
            }
        }
    }
}
