/*
 * Base for asynchronous TCP clients built on the Begin/End socket pattern. Connect blocks until
 * its callback fires, while Send starts a send without waiting. Receive starts a read loop that
 * gathers bytes in a StateObject, hands each complete message to the subclass's ParseResponse and
 * then listens again. A heartbeat thread checks the socket every 100 ms and raises SocketError on
 * the first failure. The three ManualResetEvents are static, so every SocketClient instance shares
 * them.
 */
using System;
using System.Net.Sockets;
using System.Threading;
using System.Collections.Generic;

namespace Solbetec.Remoting
{
	/// <summary>
	/// One instance lives for a whole receive loop and is passed again to each BeginReceive.
	/// </summary>
	public class StateObject
	{
		// Size of receive buffer.
		public const int BufferSize = 256;
		// Receive buffer.
		public byte[] buffer = new byte[BufferSize];
		// Received data string.
		public List<byte> recievedData = new List<byte>();
		// Client socket.
		public Socket workSocket = null;
	}
	
	public abstract class SocketClient
	{
		
		protected class SocketErrorEventArgs: EventArgs
		{
			public SocketStatus status;
			
			public SocketErrorEventArgs(SocketStatus value)
			{
				status = value;
			}
		}
		
		protected enum SocketStatus
		{
			AllOk = 0,
			NotConnected = 1,
			NotWiteable = 2
		}
		
		protected event EventHandler<SocketErrorEventArgs> SocketError;
		
		// ManualResetEvent instances signal completion.
		private static ManualResetEvent connectDone = new ManualResetEvent(false);
		private static ManualResetEvent sendDone = new ManualResetEvent(false);
		private static ManualResetEvent receiveDone = new ManualResetEvent(false);
		
		private Thread hartbeatThread = null;
		
		/// <summary>
		/// Blocks the caller until ConnectCallback signals connectDone, which it does whether the
		/// connect succeeded or failed; check client.Connected afterwards.
		/// </summary>
		protected static void Connect(System.Net.EndPoint remoteEP, Socket client) 
		{
			// Resetting before BeginConnect keeps a signal left by an earlier connect from
			// releasing the wait too soon.
			connectDone.Reset();
        	client.BeginConnect(remoteEP, new AsyncCallback(ConnectCallback), client);
			
			connectDone.WaitOne();
		}
		
		private static void ConnectCallback(IAsyncResult ar) 
		{
			try 
			{
				Socket client = (Socket) ar.AsyncState;

                client.EndConnect(ar);

				connectDone.Set();
			} 
			catch (Exception e) 
			{
                Console.WriteLine(e.ToString());
				connectDone.Set();
            }
		}
		
		protected static void Send(Socket client, List<byte> msg) 
		{
			// BeginSend takes an array, so the list is copied into one of exactly its length.
			byte[] byteData = new byte[msg.Count];
			msg.CopyTo(byteData);
			
			// Begin sending the data to the remote device.
	        client.BeginSend(byteData, 
	        	0, 
	        	byteData.Length, 
	        	SocketFlags.None,
	        	new AsyncCallback(SendCallback), 
	        	client);
		}
		
		private static void SendCallback(IAsyncResult ar) 
		{
			try 
			{
				Socket client = (Socket) ar.AsyncState;

                int bytesSent = client.EndSend(ar);
                // On failure sendDone stays unset and the error is only written to the console.
                Console.WriteLine("Sent {0} bytes to server.", bytesSent);

                sendDone.Set();
            } 
            catch (Exception e) 
            {
                Console.WriteLine(e.ToString());
            }
        }
		
		protected void Receive(Socket client) 
		{
			try 
			{
				// Create the state object.
                StateObject state = new StateObject();
                state.workSocket = client;

				// Begin receiving the data from the remote device.
				client.BeginReceive(state.buffer, 
					0, 
					StateObject.BufferSize, 
					SocketFlags.None,
					new AsyncCallback(ReceiveCallback), 
					state);
			} 
			catch (Exception e) 
			{
				Console.WriteLine(e.ToString());
			}
		}
		
		private void ReceiveCallback(IAsyncResult ar) 
		{
			try 
			{
				// Retrieve the state object and the client socket 
				// from the asynchronous state object.
				StateObject state = (StateObject) ar.AsyncState;
				Socket client = state.workSocket;

				// A result of 0 means the remote side closed the connection.
				int bytesRead = client.EndReceive(ar);

				if (bytesRead > 0) 
				{
					// A full 256-byte read is taken to mean more bytes follow, so reading
					// continues into the same list, and a shorter read ends the message. For
					// example, a 300-byte reply arriving as 256 then 44 bytes is parsed once as
					// 300 bytes. A reply whose length is an exact multiple of 256 is parsed only
					// after a later read comes up short.
					for (int i = 0; i < bytesRead; i++)
					{
						state.recievedData.Add(state.buffer[i]);
					}

                    // Get the rest of the data.
					if (bytesRead >= state.buffer.Length)
					{
						client.BeginReceive(state.buffer, 
					        0, 
					        StateObject.BufferSize, 
					        SocketFlags.None,
					        new AsyncCallback(ReceiveCallback), 
					        state);
					}
					else
					{
						ParseResponse(state.recievedData);
                        
                        receiveDone.Set();
                        
                        // The list is cleared after ParseResponse returns, so the parser must copy
                        // any bytes it needs to keep.
                        state.recievedData.Clear();
						
						// start receiving again
						client.BeginReceive(state.buffer, 
							0, 
							StateObject.BufferSize, 
							SocketFlags.None,
							new AsyncCallback(ReceiveCallback), 
							state);
					}
				}
				else
				{
					// On close, waiters are released and no new read is started, which ends the
					// loop.
					receiveDone.Set();
					state.recievedData.Clear();
				}
			} 
			catch (Exception e) 
			{
                // Any exception ends the receive loop, because no new BeginReceive is issued.
                Console.WriteLine(e.ToString());
            }
		}
		
		protected abstract void ParseResponse(List<byte> response);
		
		private void HeartBeat (Socket client)
		{
			while (true)
			{
				// Raises SocketError once and stops at the first bad status; StartHeartbeat can
				// later start a new thread.
				SocketStatus status = CheckSocket (client);
				
				if (status != SocketStatus.AllOk)
				{
					if (this.SocketError != null)
					{
						this.SocketError(this, new SocketErrorEventArgs(status));
					}
					
					break;
				}
				
				Thread.Sleep(100);
			}
		}
		
		protected void StartHeartbeat (Socket client)
		{
			// Keeps at most one live heartbeat thread per instance; a call while one is running
			// does nothing.
			if (hartbeatThread == null || !hartbeatThread.IsAlive)
		    {
		    	hartbeatThread = new Thread (() => this.HeartBeat(client));
		    	hartbeatThread.Start();
		    }
		}
		
		protected SocketStatus CheckSocket (Socket client)
		{
			SocketStatus status = SocketStatus.AllOk;
			
			if (client.Connected == false)
		    {
		    	status = SocketStatus.NotConnected;
		    }
		    else if (!client.Poll(100, SelectMode.SelectWrite))
		    {
		    	status = SocketStatus.NotWiteable;
		    }
		    
		    return status;
		}
	}
}
