/*
 * Runs inside the external program and reports back to the host that launched it.
 * InitializeRemoteProgress builds the host's URL from the port passed in. The update methods write
 * their values and then raise the changed flag that the host's polling clears.
 */
using System;
using System.Net.Sockets;
using System.Runtime.Remoting;
using Solbetec.Geometry;
using Solbetec.Geometry.Geometry2D;

namespace Solbetec.Remoting
{
	public class RemoteClientProgress
	{
		private ProcessInfoBase _remoteProgress;
		
		public RemoteClientProgress()
		{
		}

		public void InitializeRemoteProgress(int tcpPort)
		{
			// With an invalid port the proxy stays null and both update methods return false.
			if (NetworkPortFinder.IsPortValid(tcpPort))
			{
				string tcpChId = string.Format("Process{0}", tcpPort);
				string tcpUrlServer = string.Format("tcp://localhost:{0}/{1}",tcpPort, tcpChId);

				// GetObject only creates a proxy; a wrong port shows up later as a caught
				// exception and a false return.
				_remoteProgress = 
					(ProcessInfoBase)Activator.GetObject(typeof(ProcessInfoBase), tcpUrlServer);
			}
		}
		
		public bool OutputProgress(string output)
		{
			bool rv = false;
			
			if (_remoteProgress != null)
			{
				try
				{
					_remoteProgress.setProcessOutput(output);
					// The flag is raised after the value is written, so a host that sees the flag
					// reads the new value.
					_remoteProgress.setChanged(true);
					
					rv = true;
				}
				catch
				{				}
			}
			
			return rv;
		}
		
		public bool UpdateProgress(int percentage, string info)
		{
			bool rv = false;
			
			if (_remoteProgress != null)
			{
				try
				{
					_remoteProgress.setPercentage (percentage);
					_remoteProgress.setProcessInfo (info);
					_remoteProgress.setChanged(true);
					
					rv = true;
				}
				catch
				{
				}
			}

			return rv;
		}
	}
}
