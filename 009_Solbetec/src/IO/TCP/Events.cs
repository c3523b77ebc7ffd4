/*
 * Declares the delegate types that the TCP classes use for their events, and the argument classes
 * that carry a timestamp, the peer end point or accepted client, and decoded text.
 * ClientDataEventArgs is the base that ReceivedDataEventArgs extends with the message.
 * TcpClientDataEventArgs stands apart and passes a live TcpClient to the handler.
 */
namespace Solbetec.IO.TCP
{
    using System;
    using System.Net;
    using System.Net.Sockets;

    /// <summary>
    /// Every event below is raised on a worker or thread-pool thread, never on the caller of Start.
    /// ClosedEventHandler carries plain EventArgs; the other handlers carry their own specific
    /// argument types.
    /// </summary>
    public delegate void ClientConnectedEventHandler(object sender, ClientDataEventArgs args);
    public delegate void ClosedEventHandler(object sender, EventArgs args);
    public delegate void ConnectedEventHandler(object sender, TcpClientDataEventArgs args);
    public delegate void ReceivedDataEventHandler(object sender, ReceivedDataEventArgs args);
    public delegate void ReceivedRawDataEventHandler(object sender, ReceivedRawDataEventArgs args);

    #region EventArgs

    /// <summary>
    /// Time is the value the raiser passes in: TCPBroadcastServer and TCPReaderClient both pass
    /// DateTime.UtcNow, taken before the event is raised.
    /// </summary>
    public class ClientDataEventArgs : EventArgs
    {
        #region Construction

        public ClientDataEventArgs(DateTime time, EndPoint client)
        {
            Time = time;
            Client = client;
        }

        #endregion Construction

        #region Properties

        public EndPoint Client { get; private set; }

        public DateTime Time { get; private set; }

        #endregion Properties
    }

    public class ReceivedDataEventArgs : ClientDataEventArgs
    {
        #region Construction

        /// <summary>
        /// Message is the text that one read produced after decoding with the server's
        /// TextEncoding, so it can hold a partial message or several messages.
        /// </summary>
        public ReceivedDataEventArgs(DateTime time, EndPoint client, string message)
            : base(time, client)
        {
            Message = message;
        }

        #endregion Construction

        #region Properties

        public string Message { get; private set; }

        #endregion Properties
    }

    /// <summary>
    /// Carries the accepted TcpClient itself; TCPServer neither closes nor keeps it, so the handler
    /// takes over that connection.
    /// </summary>
    public class TcpClientDataEventArgs : EventArgs
    {
        #region Properties

        public TcpClient Client { get; private set; }

        #endregion Properties

        #region Construction

        public TcpClientDataEventArgs(TcpClient client)
        {
            Client = client;
        }

        #endregion Construction
    }

    #endregion EventArgs
}
