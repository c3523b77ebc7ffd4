/*
 * Base for a single TCP connection read synchronously on a thread that the subclass owns. A
 * subclass passes a connected TcpClient to Connect and then runs Process, which blocks on reads
 * and raises ReceivedRawData with a copy of each chunk until the stream ends or fails. Send and
 * SendAsync write to the same stream and count bytes, and Close or Dispose release the client and
 * stream. The event field uses lock-free add and remove, so handlers can be attached from any
 * thread while Process reads it.
 */
namespace Solbetec.IO.TCP
{
    using System;
    using System.Diagnostics;
    using System.Globalization;
    using System.IO;
    using System.Net;
    using System.Net.Sockets;
    using System.Threading;

    public class TCPReader : IDisposable
    {
        /// <summary>
        /// Applied as the socket ReceiveTimeout on Connect; when no data arrives within it the read
        /// throws, and Process returns.
        /// </summary>
        private TimeSpan _readTimeout = TimeSpan.FromSeconds(30.0);
        private ReceivedRawDataEventHandler _receivedRawData;
        private TcpClient _client;
        private NetworkStream _stream;
        private byte[] _receiveBuffer;

        /// <summary>
        /// Each accessor builds a new delegate and swaps it in only if the field is unchanged,
        /// retrying when another thread changed it in between, so no subscription is lost.
        /// </summary>
        public event ReceivedRawDataEventHandler ReceivedRawData
        {
            add
            {
                ReceivedRawDataEventHandler previous;
                ReceivedRawDataEventHandler current = this._receivedRawData;
                do
                {
                    previous = current;
                    ReceivedRawDataEventHandler updated = (ReceivedRawDataEventHandler)Delegate.Combine(previous, value);
                    current = Interlocked.CompareExchange<ReceivedRawDataEventHandler>(ref this._receivedRawData, updated, previous);
                }
                while (current != previous);
            }
            remove
            {
                ReceivedRawDataEventHandler previous;
                ReceivedRawDataEventHandler current = this._receivedRawData;
                do
                {
                    previous = current;
                    ReceivedRawDataEventHandler updated = (ReceivedRawDataEventHandler)Delegate.Remove(previous, value);
                    current = Interlocked.CompareExchange<ReceivedRawDataEventHandler>(ref this._receivedRawData, updated, previous);
                }
                while (current != previous);
            }
        }

        protected TCPReader(Action<TraceLevel, string> logger = null)
        {
            this.Logger = logger ?? new Action<TraceLevel, string>(SolbetecNetLogger.LogMessage);
        }

        /// <summary>
        /// Drops any previous connection reference without closing it, then resets the counters.
        /// The receive buffer survives reconnects, so a 64 KiB array is allocated only once per
        /// instance.
        /// </summary>
        protected bool Connect(TcpClient client)
        {
            if ((this.RemoteEndPoint != null) || (this._client != null))
            {
                this.Logger(TraceLevel.Error, string.Format("TCPReader Connect called while connected to {0}, this connection will be lost", this.RemoteEndPoint));
            }

            this.RemoteEndPoint = null;
            this.BytesSend = 0UL;
            this.BytesReceived = 0UL;
            this._client = null;
            this._stream = null;
            try
            {
                if ((client != null) && (client.Client != null))
                {
                    this.RemoteEndPoint = client.Client.RemoteEndPoint;
                    this._stream = client.GetStream();
                    this._client = client;
                    this._receiveBuffer = this._receiveBuffer ?? new byte[0x10000];
                    // TotalMilliseconds is clamped at -1, so 30 s gives 30000, and
                    // Timeout.InfiniteTimeSpan or any negative span gives -1, which means no
                    // timeout.
                    this._client.ReceiveTimeout = Math.Max((int)this._readTimeout.TotalMilliseconds, -1);
                    return true;
                }
            }
            catch (Exception exception)
            {
                this.Logger(TraceLevel.Warning, string.Format("TCPReader Connect Failed {0}", exception));
            }
            return false;
        }

        /// <summary>
        /// Closes the stream before the client and logs failures instead of throwing. Both are set
        /// to null, so IsOpen turns false and a second call does nothing.
        /// </summary>
        protected void Close()
        {
            if (this._client != null)
            {
                try
                {
                    this._stream.Close();
                }
                catch(Exception e)
                {
                    this.Logger(TraceLevel.Warning, "TCPReader.Close stream - " + e);
                }
                this._stream = null;
                try
                {
                    this._client.Close();
                }
                catch (Exception e)
                {
                    this.Logger(TraceLevel.Warning, "TCPReader.Close client - " + e);
                }
                this._client = null;
            }
        }

        /// <summary>
        /// Returns when the peer closes, when the read times out (an IOException) or on any other
        /// error, leaving the connection for the caller to close or retry.
        /// </summary>
        protected void Process()
        {
            // Handlers run on this thread, so they format and parse with the invariant culture.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            int num = 0;
            while (this.IsOpen)
            {
                try
                {
                    num = 0;
                    // timeouts cause IOExceptions on reads
                    num = this._stream.Read(this._receiveBuffer, 0, this._receiveBuffer.Length);
                    if (num == 0)
                    {
                        // end of stream!
                        break;
                    }
                    DateTime now = DateTime.UtcNow;
                    this.BytesReceived += (ulong)num;
                    // The shared receive buffer is overwritten by the next read, so handlers get
                    // their own array of exactly num bytes.
                    byte[] bytes = new byte[num];
                    Array.Copy(this._receiveBuffer, bytes, num);
                    ReceivedRawDataEventHandler handler = this._receivedRawData;
                    if (handler != null)
                    {
                        handler(this, new ReceivedRawDataEventArgs(now, bytes));
                    }
                }
                catch (IOException exception)
                {
                    this.Logger(TraceLevel.Verbose, string.Format("TCPReader Process Failed from {0}: {1}", this.RemoteEndPoint, exception.Message));
                    break;
                }
                catch (ThreadAbortException abortException)
                {
                    this.Logger(TraceLevel.Info, string.Format("TCPReader Process Aborted from {0}: {1}", this.RemoteEndPoint, abortException.Message));
                    break;
                }
                catch (Exception exception3)
                {
                    this.Logger(TraceLevel.Error, string.Format("TCPReader Process Failed from {0} Length: {1} - {2}", this.RemoteEndPoint, num, exception3));
                    break;
                }
            }
        }

        /// <summary>
        /// Blocking write that returns false when not connected, when bytes is null or when the
        /// write fails; BytesSend grows only after a completed write.
        /// </summary>
        public bool Send(byte[] bytes)
        {
            if ((this._client != null) && (this._client.Connected && (bytes != null)))
            {
                try
                {
                    this._stream.Write(bytes, 0, bytes.Length);
                    this.BytesSend += (ulong)bytes.Length;
                    return true;
                }
                catch (ObjectDisposedException ex)
                {
                    var e = ex.Message;
                }
                catch (IOException exception3)
                {
                    this.Logger(TraceLevel.Verbose, string.Format("TCPReader Send Failed To {0} Length: {1} - {2}", this.RemoteEndPoint, bytes.Length, exception3.Message));
                }
                catch (Exception exception4)
                {
                    this.Logger(TraceLevel.Error, string.Format("TCPReader Send Failed To {0} Length: {1} - {2}", this.RemoteEndPoint, bytes.Length, exception4));
                }
            }
            return false;
        }

        /// <summary>
        /// Only starts the write. BytesSend counts the bytes when the write is queued, so they are
        /// counted even if the write later fails in the callback.
        /// </summary>
        public bool SendAsync(byte[] bytes)
        {
            if (this.IsOpen && (bytes != null))
            {
                try
                {
                    this._stream.BeginWrite(bytes, 0, bytes.Length, SendAsyncCallBack, this._stream);
                    this.BytesSend += (ulong)bytes.Length;
                    return true;
                }
                catch (IOException exception)
                {
                    this.Logger(TraceLevel.Verbose, string.Format("TCPReader SendAsync Failed To {0} Length: {1} - {2}", this.RemoteEndPoint, bytes.Length, exception.Message));
                }
                catch (Exception exception3)
                {
                    this.Logger(TraceLevel.Error, string.Format("TCPReader SendAsync Failed To {0} Length: {1} - {2}", this.RemoteEndPoint, bytes.Length, exception3));
                }
            }
            return false;
        }

        /// <summary>
        /// On an IOException the stream is closed, which makes a blocking Read in Process fail and
        /// end the loop.
        /// </summary>
        protected void SendAsyncCallBack(IAsyncResult ar)
        {
            NetworkStream asyncState = (NetworkStream)ar.AsyncState;
            try
            {
                asyncState.EndWrite(ar);
            }
            catch (ObjectDisposedException e)
            {
                e.ToString();
            }
            catch (IOException io)
            {
                asyncState.Close();
                this.Logger(TraceLevel.Warning, "TCPReader.SendAsyncCallBack io- " + io.Message);
            }
            catch (Exception ex)
            {
                this.Logger(TraceLevel.Error, "TCPReader.SendAsyncCallBack ex- " + ex);
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the disposing path releases anything, because there is no finalizer.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.Close();
                this._receiveBuffer = null;
            }
        }

        /// <summary>
        /// TcpClient.Connected reflects the last socket operation, so this can stay true after the
        /// peer is gone until a read or write fails.
        /// </summary>
        public bool IsOpen
        {
            get
            {
                if ((this._client == null) || (this._stream == null))
                {
                    return false;
                }
                return (this._client.Connected && this._stream.CanRead);
            }
        }

        public ulong BytesSend { get; private set; }

        public ulong BytesReceived { get; private set; }
        public EndPoint RemoteEndPoint { get; private set; }

        /// <summary>
        /// Setting it changes the live socket at once when open, and is stored for the next
        /// Connect.
        /// </summary>
        public TimeSpan ReadTimeout
        {
            get { return this._readTimeout; }
            set
            {
                if (this.IsOpen)
                {
                    this._client.ReceiveTimeout = Math.Max((int)value.TotalMilliseconds, -1);
                }
                this._readTimeout = value;
            }
        }

        protected Action<TraceLevel, string> Logger { get; private set; }
    }
}
