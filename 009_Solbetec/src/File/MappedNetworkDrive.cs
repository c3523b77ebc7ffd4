/*
 * Turns a path on a mapped network drive letter into its UNC form by asking Windows for the
 * drive's remote name; other paths come back unchanged.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace Solbetec.File
{
	public class MappedNetworkDrive
	{
		[DllImport("mpr.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		private static extern int WNetGetConnection(
			[MarshalAs(UnmanagedType.LPTStr)] string localName,
			[MarshalAs(UnmanagedType.LPTStr)] StringBuilder remoteName,
			ref int length);

		public static string GetUncPath(string localPath)
		{
			// Any exception, for instance the UriFormatException that a relative path causes,
			// falls through and returns the path as given.
			try
			{
				Uri localUri = new Uri(localPath);
				if (!localUri.IsUnc)
				{
					System.IO.DriveInfo driveInfo = new System.IO.DriveInfo(localPath);
					if (driveInfo.DriveType == System.IO.DriveType.Network)
					{
						System.IO.DirectoryInfo info = new System.IO.DirectoryInfo(localPath);
						// Example: for Z:\docs\a.txt, rootPath is "Z:" and the rest,
						// "\docs\a.txt", is appended to the remote name the call returns.
						string rootPath = info.Root.Name.Substring(0, 2);
						string localSubFolderPath = localPath.Substring(2, localPath.Length - 2);
						int length = 512;
						StringBuilder builder = new StringBuilder(512);
						MappedNetworkDrive.WNetGetConnection(rootPath, builder, ref length);
						return builder.ToString() + localSubFolderPath;
					}
				}
			}
			catch(System.Exception)
			{
			}

			return localPath;
		}
	}
}
