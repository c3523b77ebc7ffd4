using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace Solbetec.File.Operations
{
	public class ShellFileOperations
	{
		/// <summary>
		/// Codes SHFileOperation may return instead of zero. Copy and Move only compare the result
		/// with zero, so these names are never used to interpret it.
		/// </summary>
		private enum ErrorCode : uint
		{
			DE_SAMEFILE = 0x71,
			DE_MANYSRC1DEST = 0x72,
			DE_DIFFDIR = 0x73,
			DE_ROOTDIR = 0x74,
			DE_OPCANCELLED = 0x75,
			DE_DESTSUBTREE = 0x76,
			DE_ACCESSDENIEDSRC = 0x78,
			DE_PATHTOODEEP = 0x79,
			DE_MANYDEST = 0x7A,
			DE_INVALIDFILES = 0x7C,
			DE_DESTSAMETREE = 0x7D,
			DE_FLDDESTISFILE = 0x7E,
			DE_FILEDESTISFLD = 0x80,
			DE_FILENAMETOOLONG = 0x81,
			DE_DEST_IS_CDROM = 0x82,
			DE_DEST_IS_DVD = 0x83,
			DE_DEST_IS_CDRECORD = 0x84,
			DE_FILE_TOO_LARGE = 0x85,
			DE_SRC_IS_CDROM = 0x86,
			DE_SRC_IS_DVD = 0x87,
			DE_SRC_IS_CDRECORD = 0x88,
			DE_ERROR_MAX = 0xB7,
			DE_ERROR_UNKNOWN = 0x402,
			ERRORONDEST = 0x10000,
		}

		[Flags]
		private enum FILEOP_Flags
		{
			FOF_MULTIDESTFILES = 0x1,
			FOF_CONFIRMMOUSE = 0x2,
			FOF_SILENT = 0x4,  // don't create progress/report
			FOF_RENAMEONCOLLISION = 0x8,
			FOF_NOCONFIRMATION = 0x10, // Don't prompt the user.
			FOF_WANTMAPPINGHANDLE = 0x20, // Fill in SHFILEOPSTRUCT.hNameMappings
			FOF_ALLOWUNDO = 0x40,
			FOF_FILESONLY = 0x80,  // on *.*, do only files
			FOF_SIMPLEPROGRESS = 0x100,  // means don't show names of files
			FOF_NOCONFIRMMKDIR = 0x200, // don't confirm making any needed dirs
			FOF_NOERRORUI = 0x400,  // don't put up error UI
			FOF_NOCOPYSECURITYATTRIBS = 0x800,  // dont copy NT file Security Attributes
			FOF_NORECURSION = 0x1000,  // don't recurse into directories.
			FOF_NO_CONNECTED_ELEMENTS = 0x2000,  // don't operate on connected file elements.
			FOF_WANTNUKEWARNING = 0x4000,  // during delete operation, warn if nuking instead of recycling (partially overrides FOF_NOCONFIRMATION)
			FOF_NORECURSEREPARSE = 0x8000,  // treat reparse points as objects, not containers
		}

		// Constant values borrowed from Microsoft Desktop Platform SDK
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		private struct SHFILEOPSTRUCT
		{
			/// <summary>
			/// Field order and types must match the native Unicode SHFILEOPSTRUCT. Moving or
			/// retyping a field breaks the marshalled call.
			/// </summary>
			public IntPtr hwnd;
			public FO_Func wFunc;
			[MarshalAs(UnmanagedType.LPWStr)]
			public string pFrom;
			[MarshalAs(UnmanagedType.LPWStr)]
			public string pTo;
			/// <summary>
			/// A 16-bit field, so every FILEOP_Flags value passed here must fit in a ushort. The
			/// largest one, 0x8000, does.
			/// </summary>
			public ushort fFlags;
			[MarshalAs(UnmanagedType.Bool)]
			public bool fAnyOperationsAborted;
			public IntPtr hNameMappings;
			[MarshalAs(UnmanagedType.LPWStr)]
			public string lpszProgressTitle;
		}
		
		private enum FO_Func : uint
		{
			FO_MOVE = 0x0001,
			FO_COPY = 0x0002,
			FO_DELETE = 0x0003,
			FO_RENAME = 0x0004,
		}
		
		/// <summary>
		/// One struct shared by Copy and Move. Each call overwrites only wFunc, fFlags, pFrom and
		/// pTo, so hwnd, hNameMappings and lpszProgressTitle keep their default values.
		/// </summary>
		static SHFILEOPSTRUCT _ShFile;
		
		[DllImport("shell32.dll", CharSet = CharSet.Unicode)]
		static extern int SHFileOperation([In] ref SHFILEOPSTRUCT lpFileOp);
		
		/// <summary>
		/// Perform a shell 'file copy' operation - which will show WindowsOS
		/// progress dialogs etc. Supports overwrite prompts, 'reninme on overwrite'
		/// and full native Shell operation (ie auto-handles directory hierarchy);
		/// plus it has native Undo suppor (can undo in explorer).
		/// </summary>
		/// <param name="sourceFiles">List of full file paths to copy</param>
		/// <param name="sDestinationFolder">Full path of destination folder.</param>
		/// <returns>True on success.</returns>
		public static bool Copy(System.Collections.Generic.IEnumerable<string> sourceFiles, string sDestinationFolder)
		{
			// Stays -1 if building the list or the call throws, so the method then returns false.
			int rslt = -1;
			string sFilesFrom = string.Empty;

			foreach (string file in sourceFiles)
			{
				// Each path ends in a NUL, and the marshaller appends one more. The list therefore
				// ends in the double NUL the shell reads as its end.
				sFilesFrom = sFilesFrom + file + '\0';
			}

			try
			{
				_ShFile.wFunc = FO_Func.FO_COPY;
				// Only FOF_ALLOWUNDO is set, so the shell shows its own progress, confirmation and
				// error dialogs.
				_ShFile.fFlags = (ushort)(FILEOP_Flags.FOF_ALLOWUNDO);
				_ShFile.pFrom = sFilesFrom;
				_ShFile.pTo = sDestinationFolder;

				rslt = SHFileOperation(ref _ShFile);
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
			}

			// Zero means the shell reported success. Any other value, including a cancel, gives
			// false.
			return (rslt == 0);
		}

		/// <summary>
		/// Perform a shell 'file move' operation - which will show WindowsOS
		/// progress dialogs etc. Supports overwrite prompts, 'reninme on overwrite'
		/// and full native Shell operation (ie auto-handles directory hierarchy);
		/// plus it has native Undo suppor (can undo in explorer).
		/// </summary>
		/// <param name="sourceFiles">List of full file paths to move</param>
		/// <param name="sDestinationFolder">Full path of destination folder.</param>
		/// <returns>True on success.</returns>
		public static bool Move(System.Collections.Generic.IEnumerable<string> sourceFiles, string sDestinationFolder)
		{
			int rslt = -1;
			string sFilesFrom = string.Empty;

			foreach (string file in sourceFiles)
			{
				// Same NUL-separated list as in Copy.
				sFilesFrom = sFilesFrom + file + '\0';
			}

			try
			{
				_ShFile.wFunc = FO_Func.FO_MOVE;
				_ShFile.fFlags = (ushort)(FILEOP_Flags.FOF_ALLOWUNDO);
				_ShFile.pFrom = sFilesFrom;
				_ShFile.pTo = sDestinationFolder;

				rslt = SHFileOperation(ref _ShFile);
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
			}

			return (rslt == 0);
		}

	}
}
