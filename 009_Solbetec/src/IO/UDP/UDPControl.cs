/*
 * Wraps one UDP socket bound to a local address and port, and hands received datagrams to a caller
 * that keeps polling. The constructor builds a nested UdpState that owns the UdpClient, the
 * endpoint and the buffer of the last datagram; if binding fails the state is dropped and IsValid
 * reports false. Both GetFiFo overloads go through Poll, which uses the _receivePending flag so
 * only one BeginReceive is outstanding at a time. ReceiveCallback runs on another thread and
 * stores the bytes under _udpLock, and GetFiFo takes and clears them under the same lock. After
 * Close or Dispose, Poll catches the resulting socket exceptions and returns false.
 */
#region
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
#endregion

namespace Solbetec.IO.UDP
{

    /// <summary>
    /// Binds a UdpClient when constructed. Each GetFiFo call starts a new asynchronous receive, unless one is still outstanding, and
    /// then returns whatever an earlier receive callback stored, so a datagram is normally returned
    /// on the call after it arrived. Only the latest datagram is kept; later ones overwrite earlier
    /// unread ones.
    /// </summary>
    public class UDPControl : IDisposable
    {
        /// <summary>
        /// Holds the socket, the endpoint and the latest datagram, all shared between the polling
        /// caller and the receive callback.
        /// </summary>
        class UdpState : IDisposable
        {
            bool disposed;
            #region

            public UdpClient UdpClient
            {
                get { return _udp; }
            }

            /// <summary>
            /// A field rather than a property because EndReceive takes it by ref; after the first
            /// datagram it holds the sender's endpoint instead of the local binding.
            /// </summary>
            public IPEndPoint IPEndPoint;
            /// <summary>
            /// Starts empty so that a GetFiFo call made before any datagram arrives decodes zero
            /// bytes and returns false instead of failing on null.
            /// </summary>
            byte[] _receivedBytes = new byte[0];
            #endregion
            #region

            public byte[] ReceivedBytes
            {
                get { return _receivedBytes; }
                set
                {
                    _receivedBytes = value;
                }
            }

            public int ErrorCode
            {
                get { return _errorCode; }
            }
            #endregion

            /// <summary>
            /// If binding throws a SocketException, _udp stays null and the error code is kept;
            /// UDPControl checks for the null client rather than catching the exception.
            /// </summary>
            public UdpState(IPAddress ip, int port)
            {
                IPEndPoint = new IPEndPoint(ip, port);
                try
                {
                    _udp = new UdpClient(IPEndPoint);
                }
                catch (SocketException ex)
                {
                    _errorCode = ex.ErrorCode;
                    // The timestamp prints hours, minutes, seconds and tenths, followed by the
                    // socket error code and message.
                    var errorMessage = string.Format("[{0:HH:mm:ss.f}] Error({1}): {2}", DateTime.Now,
                        ex.ErrorCode.ToString(), ex.Message);
                    Console.WriteLine(errorMessage);
                }
            }

            public void Close()
            {
                if (_udp != null)
                    _udp.Close();
            }

            public void Dispose()
            {
                Dispose(true);
            }
            /// <summary>
            /// The disposed flag makes a second Dispose a no-op.
            /// </summary>
            protected virtual void Dispose(bool disposing)
            {
                if (this.disposed)
                {
                    return;
                }
                if (disposing)
                {
                    // Dispose your managed resources here.
                    if (_udp != null)
                        ((IDisposable)_udp).Dispose();
                }
                this.disposed = true;
            }
            UdpClient _udp;
            int _errorCode;
        }
        bool disposed;
        #region

        public int PortNumber
        {
            get { return _portNumber; }
        }

        public IPAddress IpAddress
        {
            get { return _ipAddress; }
        }

        public int ErrorCode
        {
            get { return _errorCode; }
        }

        public string LastReceivedString
        {
            get { return _lastReceivedString; }
        }

        public DateTime LastReceivedTime
        {
            get { return _lastReceivedTime; }
        }
        #endregion

        UdpState _udpState;
        int _portNumber;
        /// <summary>
        /// IPAddress.Any binds every local interface.
        /// </summary>
        IPAddress _ipAddress = IPAddress.Any;
        /// <summary>
        /// Copied from UdpState after construction; it stays 0 when binding succeeded.
        /// </summary>
        int _errorCode;
        string _lastReceivedString = "";
        DateTime _lastReceivedTime = DateTime.MinValue;
        /// <summary>
        /// 0 means no receive is outstanding and 1 means one is; it is changed only through
        /// Interlocked so Poll and ReceiveCallback can run on different threads.
        /// </summary>
        int _receivePending;

        /// <summary>
        /// A null ipAddress falls back to IPAddress.Any.
        /// </summary>
        public UDPControl( int port, IPAddress ipAddress = null)
        {
            _portNumber = port;
            _ipAddress = (ipAddress == null ? IPAddress.Any : ipAddress);

            try
            {
                _udpState = new UdpState(_ipAddress, _portNumber);
                _errorCode = _udpState.ErrorCode;
                // Dropping a state whose bind failed makes IsValid false, so GetFiFo and
                // GetAddress return false from then on.
                if (_udpState.UdpClient == null)
                {
                    _udpState = null;
                }
            }
            catch
            {
                // Any other exception during construction also leaves the control invalid rather
                // than propagating.
                _udpState = null;
            }
        }

        #region

        public void Close()
        {
            if (_udpState != null)
            {
                _udpState.Close();
            }
        }

        public bool IsValid()
        {
            return (_udpState != null && _udpState.UdpClient != null);
        }

        public bool GetAddress(ref string address)
        {
            if (!IsValid())
                return false;

            bool lockTaken = false;
            var o = _udpState.IPEndPoint;
            try
            {
                // The endpoint is read again at entry so the instance that is entered is the one
                // exited in finally.
                Monitor.Enter(o = _udpState.IPEndPoint, ref lockTaken);
                address = _udpState.IPEndPoint.Address.ToString();
            }
            finally
            {
                if (lockTaken)
                    Monitor.Exit(o);
            }

            return true;
        }

        /// <summary>
        /// Returns false without touching receivedString when Poll fails, and with receivedString
        /// set to "" when nothing is buffered.
        /// </summary>
        public bool GetFiFo(ref string receivedString)
        {
            if (!Poll())
                return false;

            bool lockTaken = false;
            var o = _udpLock;

            try
            {
                Monitor.Enter(o = _udpLock, ref lockTaken);

                // ASCII decoding turns bytes above 127 into '?'.
                receivedString = System.Text.Encoding.ASCII.GetString(_udpState.ReceivedBytes);
                // Clearing the buffer under the lock makes each datagram come back only once.
                _udpState.ReceivedBytes = new byte[0];
            }
            finally
            {
                if (lockTaken)
                    Monitor.Exit(_udpLock);
            }

            // LastReceivedString and LastReceivedTime change only on non-empty data, so empty
            // polls don't reset them.
            if (receivedString != null && receivedString.Count() > 0)
            {
                _lastReceivedTime = DateTime.Now;
                _lastReceivedString = receivedString;
            }

            return (receivedString != null && receivedString.Count() > 0);
        }

        /// <summary>
        /// Hands back a fresh copy of the buffer, an empty array when nothing is waiting; unlike
        /// the string overload it leaves LastReceivedString and LastReceivedTime alone.
        /// </summary>
        public bool GetFiFo(ref byte[] receivedBytes)
        {
            if (!Poll())
                return false;

            bool lockTaken = false;
            var o = _udpLock;

            try
            {
                Monitor.Enter(o = _udpLock, ref lockTaken);

                receivedBytes = new byte[_udpState.ReceivedBytes.Count()];
                _udpState.ReceivedBytes.CopyTo(receivedBytes, 0);
                _udpState.ReceivedBytes = new byte[0];
            }
            finally
            {
                if (lockTaken)
                    Monitor.Exit(_udpLock);
            }

            return (receivedBytes != null && receivedBytes.Count() > 0);
        }
        #endregion

        /// <summary>
        /// Returns true once a receive has been started or is outstanding, not when data is present. Socket and
        /// disposal errors are written to the console and reported as false.
        /// </summary>
        bool Poll()
        {
            if (IsValid())
            {
                try
                {
                    // The flag goes from 0 to 1 only for the caller that finds it at 0, so
                    // concurrent polls start at most one receive; true is returned whether this
                    // call started it or one was already pending.
                    if (Interlocked.CompareExchange(ref _receivePending, 1, 0) == 0)
                        _udpState.UdpClient.BeginReceive(ReceiveCallback, _udpState);
                    return true;
                }
                catch (SocketException ex)
                {
                    // Resetting the flag lets the next Poll try to start a receive again.
                    Interlocked.Exchange(ref _receivePending, 0);
                    var errorMessage = string.Format("[{0:HH:mm:ss.f}] Error({1}): {2}", DateTime.Now,
                        ex.ErrorCode.ToString(), ex.Message);
                    Console.WriteLine(errorMessage);
                }
                catch (ObjectDisposedException ex)
                {
                    Interlocked.Exchange(ref _receivePending, 0);
                    var errorMessage = string.Format("[{0:HH:mm:ss.f}] Error: {1}", DateTime.Now, ex.Message);
                    Console.WriteLine(errorMessage);
                }
            }
            return false;
        }

        /// <summary>
        /// Runs on a thread-pool thread when a datagram arrives or the socket is closed.
        /// </summary>
        void ReceiveCallback(IAsyncResult ar)
        {
            byte[] receivedBytes;

            try
            {
                // EndReceive writes the sender's endpoint into the shared IPEndPoint field, which
                // is what GetAddress reports.
                receivedBytes = _udpState.UdpClient.EndReceive(ar, ref _udpState.IPEndPoint);
            }
            catch (SocketException ex)
            {
                var errorMessage = string.Format("[{0:HH:mm:ss.f}] Error({1}): {2}", DateTime.Now,
                    ex.ErrorCode.ToString(), ex.Message);
                Console.WriteLine(errorMessage);
                return;
            }
            catch (ObjectDisposedException ex)
            {
                var errorMessage = string.Format("[{0:HH:mm:ss.f}] Error: {1}", DateTime.Now, ex.Message);
                Console.WriteLine(errorMessage);
                return;
            }
            finally
            {
                // Cleared in finally so that a failed receive doesn't block later polls from
                // starting a new one.
                Interlocked.Exchange(ref _receivePending, 0);
            }


            bool lockTaken = false;
            var o1 = _udpLock;

            try
            {
                Monitor.Enter(o1 = _udpLock, ref lockTaken);
                // Replaces any unread datagram rather than appending to it.
                _udpState.ReceivedBytes = receivedBytes;
            }
            finally
            {
                if (lockTaken)
                    Monitor.Exit(_udpLock);
            }
        }

        /// <summary>
        /// Static, so one lock object is shared by every UDPControl instance in the process.
        /// </summary>
        static object _udpLock = new object();

        public void Dispose()
        {
            Dispose(true);
        }
        /// <summary>
        /// Disposing the UdpState disposes its UdpClient.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (this.disposed)
            {
                return;
            }
            if (disposing)
            {
                // Dispose your managed resources here.
                if (_udpState != null)
                    _udpState.Dispose();
            }
            this.disposed = true;
        }
    }
}
