using System;

namespace Solbetec.IO.TCP
{
    public delegate void ClientConnectedEventHandler( object sender, ClientDataEventArgs e );
    /// <summary>
    /// ClosedEventHandler carries plain EventArgs; the other handlers carry their own specific
    /// argument types.
    /// </summary>
    public delegate void ClosedEventHandler( object sender, System.EventArgs e );
    public delegate void ConnectedEventHandler( object sender, TcpClientDataEventArgs e );
    public delegate void ReceivedDataEventHandler( object sender, ReceivedDataEventArgs e );
    public delegate void ReceivedLineDataEventHandler( object sender, ReceivedLineDataEventArgs e );
    public delegate void ReceivedRawDataEventHandler( object sender, ReceivedRawDataEventArgs e );
} //namespace
