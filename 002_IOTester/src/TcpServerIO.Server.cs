namespace IOTester
{
    using System;
    using System.Net.Sockets;

    public partial class TcpServerIO
    {
        /// <summary>
        /// The accept loop on m_listenerThread: every client that connects joins m_clients, where
        /// GetData reads it and SendData writes to it. It ends when the listener stops.
        /// </summary>
        public void StartServer()
        {
            while (this.m_bListen)
            {
                TcpClient client;
                try
                {
                    client = this.m_listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }
                client.Client.NoDelay = true;
                lock (this.m_clients)
                {
                    this.m_clients.Add(client);
                }
            }
        }
    }
}
