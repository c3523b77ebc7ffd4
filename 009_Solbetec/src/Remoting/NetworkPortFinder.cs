/*
 * Searches ranges of local ports for one that is not in use, and checks that a number lies within
 * the port range. Both searches walk upward from startPort, with endPort excluded.
 */
using System.Net;
using System.Net.Sockets;
using System.Runtime.Remoting;
using Solbetec.Geometry;
using Solbetec.Geometry.Geometry2D;
using System.Net.NetworkInformation;

namespace Solbetec.Remoting
{
	public static class NetworkPortFinder
	{
    	public static bool FindFreeTcpPort(int startPort, int endPort, out int freePort)
    	{
    		freePort = startPort;
    		
    		// On failure the loop leaves freePort equal to endPort and returns false.
    		while (freePort < endPort)
    		{
    			bool isFreeTest = true;
    			
    			// A fresh snapshot is taken for each candidate, and the candidate is compared
    			// against the local ports of active TCP connections.
    			IPGlobalProperties IPGP = IPGlobalProperties.GetIPGlobalProperties();
				TcpConnectionInformation[] conns = IPGP.GetActiveTcpConnections();
				
				foreach (TcpConnectionInformation c in conns)
				{
					if (c.LocalEndPoint.Port == freePort)
					{
						isFreeTest = false;
						break;
					}
				}

				if (isFreeTest)
				{
					return true;
				}

				freePort++;
    		}
    		
    		return false;
    	}
    	
    	public static bool FindFreeUdpPort(int startPort, int endPort, out int freePort)
    	{
    		freePort = startPort;
    		
    		while (freePort < endPort)
    		{
    			bool isFreeTest = true;
    			
    			IPGlobalProperties IPGP = IPGlobalProperties.GetIPGlobalProperties();
				IPEndPoint[] conns = IPGP.GetActiveUdpListeners();
				
				foreach (IPEndPoint c in conns)
				{
					if (c.Port == freePort)
					{
						isFreeTest = false;
						break;
					}
				}

				if (isFreeTest)
				{
					return true;
				}

				freePort++;
    		}
    		
    		return false;
    	}
    	
    	public static bool IsPortValid(int port)
    	{
    		// Accepts 1 through 65534.
    		if (port > 0 && port < 65535)
    			return true;
    		
    		return false;
    	}
	}
}
