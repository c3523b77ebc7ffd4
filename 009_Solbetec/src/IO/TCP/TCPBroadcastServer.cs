/*
 * Runs a TCP listener that accepts any number of clients through a chain of asynchronous accepts,
 * one after another. Each client gets its own asynchronous read loop, and the text decoded from
 * each read is raised through ReceivedData. Send writes one string to every connected client. The
 * accept callback, Send and Stop all reach the shared _streams list, so every access to it takes a
 * lock on the list.
 */
namespace Solbetec.IO.TCP
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Net;
    using System.Net.Sockets;
    using System.Text;

    public class TCPBroadcastServer
    {
        /// <summary>
        /// Per-client read state passed as the async state of BeginRead; each client gets its own
        /// 4096-byte buffer, so concurrent reads never share memory.
        /// </summary>
        private class ClientInfo
        {
            public ClientInfo(NetworkStream stream, EndPoint endPoint)
            {
                this.Stream = stream;
                this.EndPoint = endPoint;
                this.Buffer = new byte[4096];
            }

            public NetworkStream Stream { get; private set; }

            public EndPoint EndPoint { get; private set; }

            public byte[] Buffer { get; private set; }
        }

        private TcpListener _listener;
        /// <summary>
        /// Broadcast targets. Entries are removed only by Send, when a write fails to start, and by
        /// Stop; a client whose read loop ended stays listed until then.
        /// </summary>
        private readonly List<NetworkStream> _streams = new List<NetworkStream>();

        public event ReceivedDataEventHandler ReceivedData;

        /// <summary>
        /// A null logger falls back to SolbetecNetLogger, so Logger is never null inside this
        /// class.
        /// </summary>
        public TCPBroadcastServer(Action<TraceLevel, string> logger = null)
        {
            this.TextEncoding = Encoding.ASCII;
            this.Logger = logger ?? new Action<TraceLevel, string>(SolbetecNetLogger.LogMessage);
        }

        /// <summary>
        /// Binds and starts listening at once, so a port in use throws from here; the rest of the
        /// work happens in callbacks on pool threads.
        /// </summary>
        public void Start(IPEndPoint LocalEndPoint)
        {
            _listener = new TcpListener(LocalEndPoint);
            _listener.Start();
            // The bound end point, so port 0 reads back as the port that was given.
            this.LocalEndPoint = (IPEndPoint)_listener.LocalEndpoint;
            Logger(TraceLevel.Verbose, string.Format("Started tcp server on {0}", _listener.LocalEndpoint));

            _listener.BeginAcceptTcpClient(ConnectClients, this);
        }

        private void ConnectClients(IAsyncResult async)
        {
            try
            {
                // After Stop this throws, and the empty outer catch ends the accept chain. A
                // socket failure here is logged and the next accept is still started.
                var client = _listener.EndAcceptTcpClient(async);
                try
                {
                    Logger(TraceLevel.Info, string.Format("Accepted new client from {0}", client.Client.RemoteEndPoint));
                    NetworkStream stream = client.GetStream();
                    var clientInfo = new ClientInfo(stream, client.Client.RemoteEndPoint);
                    // The stream joins the broadcast list before its first read starts, so a reply
                    // sent to the client's first message reaches it too.
                    lock (_streams)
                    {
                        _streams.Add(stream);
                    }
                    stream.BeginRead(clientInfo.Buffer, 0, clientInfo.Buffer.Length, OnRead, clientInfo);
                }
                catch (Exception ex)
                {
                    Logger(TraceLevel.Error, string.Format("Exception while accepting client: {0}", ex));
                }

                // Start listening for other clients again
                _listener.BeginAcceptTcpClient(ConnectClients, this);
            }
            catch (SocketException ex)
            {
                // Stop sets _listener to null, so a local copy is tested and used for the retry.
                var listener = _listener;
                // OperationAborted and Interrupted come from the listener being stopped, so these
                // end the accept chain quietly instead of restarting it.
                if (listener != null && ex.SocketErrorCode != SocketError.OperationAborted && ex.SocketErrorCode != SocketError.Interrupted)
                {
                    Logger(TraceLevel.Warning, string.Format("Exception while accepting client: {0}", ex));
                    try
                    {
                        listener.BeginAcceptTcpClient(ConnectClients, this);
                    }
                    catch
                    {
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Works in a fixed order: finish the read, decode it, start the next read, then raise
        /// ReceivedData. A slow handler therefore does not hold back the next receive.
        /// </summary>
        private void OnRead(IAsyncResult ar)
        {
            ClientInfo clientInfo = null;
            EndPoint endPoint = null;
            DateTime time = DateTime.UtcNow;
            int bytes = 0;
            try
            {
                clientInfo = ar.AsyncState as ClientInfo;
                endPoint = clientInfo.EndPoint;
                // Zero bytes means the peer closed its side; bytes stays 0 after an exception too,
                // so either case ends this client's read loop below.
                bytes = clientInfo.Stream.EndRead(ar);
            }
            catch (Exception ex)
            {
                if (Logger != null)
                {
                    Logger(TraceLevel.Error, string.Format("Exception while reading from client {1}: {0}", ex, endPoint));
                }
            }
            // get a copy of any registered delegate
            string message = null;
            var receivedDataEvent = ReceivedData;
            try
            {
                // Text is decoded only when someone is subscribed; with no handler the bytes are
                // read and discarded.
                if ((bytes > 0) && (receivedDataEvent != null))
                {
                    // Each read is decoded separately; with ASCII, a 5-byte read "hello" gives a
                    // 5-character string, and a longer message can arrive split across two events.
                    message = TextEncoding.GetString(clientInfo.Buffer, 0, bytes);
                }
            }
            catch (Exception ex)
            {
                if (Logger != null)
                {
                    Logger(TraceLevel.Warning, string.Format("Failed to decode message from client {1}, length {2}: {0}", ex, endPoint, bytes));
                }
            }

            // start listening for new messages
            try
            {
                if (bytes > 0)
                {
                    // The same buffer is reused, which is safe because message already holds the
                    // decoded copy.
                    clientInfo.Stream.BeginRead(clientInfo.Buffer, 0, clientInfo.Buffer.Length, OnRead, clientInfo);
                }
            }
            catch (Exception ex)
            {
                if (Logger != null)
                {
                    Logger(TraceLevel.Error, string.Format("Exception while starting to read from client {1}: {0}", ex, endPoint));
                }
            }

            //fire message event no matter what
            try
            {
                // Empty or undecodable reads raise nothing; the event carries the time taken when
                // the callback began.
                if (!string.IsNullOrEmpty(message) && receivedDataEvent != null)
                {
                    receivedDataEvent(this, new ReceivedDataEventArgs(time, endPoint, message));
                }
            }
            catch (Exception ex)
            {
                if (Logger != null)
                {
                    Logger(TraceLevel.Error, string.Format("Exception while reading from client {1}: {0}", ex, endPoint));
                }
            }
        }

        /// <summary>
        /// Encodes once and queues the same bytes to every client with no completion callback, so
        /// only errors thrown while starting a write are seen here.
        /// </summary>
        public void Send(string message)
        {
            byte[] messageBytes = TextEncoding.GetBytes(message);
            lock (_streams)
            {
                // Walks backwards so RemoveAt of a failed stream does not shift the entries still
                // to be visited.
                for (int index = _streams.Count - 1; index >= 0; index--)
                {
                    var stream = _streams[index];
                    try
                    {
                        stream.BeginWrite(messageBytes, 0, messageBytes.Length, null, null);
                    }
                    catch (Exception ex)
                    {
                        _streams[index].Close();
                        _streams.RemoveAt(index);
                        if (Logger != null)
                        {
                            Logger(TraceLevel.Warning, string.Format("Lost a connection: {0}", ex));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Stopping the listener makes the pending accept callback fail, which ends the accept
        /// chain; closing each stream likewise ends its read loop.
        /// </summary>
        public void Stop()
        {
            if (_listener != null)
            {
                EndPoint endpoint = _listener.LocalEndpoint;
                _listener.Stop();
                _listener = null;
                if (Logger != null)
                {
                    Logger(TraceLevel.Verbose, string.Format("Stopped tcp server on {0}", endpoint));
                }
            }

            lock (_streams)
            {
                foreach (var stream in _streams)
                {
                    try { stream.Close(); }
                    catch { }
                }
                _streams.Clear();
            }
        }

        /// <summary>
        /// Used both to decode received bytes and to encode Send text; ASCII by default, so bytes
        /// above 127 do not come through unchanged.
        /// </summary>
        public Encoding TextEncoding { get; set; }

        /// <summary>
        /// Read back from the listener after Start, so it holds the real port when port 0 was
        /// requested.
        /// </summary>
        public IPEndPoint LocalEndPoint { get; private set; }

        protected Action<TraceLevel, string> Logger { get; private set; }
    }
}
