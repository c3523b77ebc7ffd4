/*
 * Asks the Windows shell association API which executable opens a given document type. It uses the
 * usual two-call pattern: the first call learns the buffer size and the second fills the buffer.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace Solbetec.File
{
  public class FileAssociation
  {
    [Flags]
    public enum AssocF
    {
      Init_NoRemapCLSID = 0x1,
      Init_ByExeName = 0x2,
      Open_ByExeName = 0x2,
      Init_DefaultToStar = 0x4,
      Init_DefaultToFolder = 0x8,
      NoUserSettings = 0x10,
      NoTruncate = 0x20,
      Verify = 0x40,
      RemapRunDll = 0x80,
      NoFixUps = 0x100,
      IgnoreBaseClass = 0x200,
    }

    /// <summary>
    /// Values start at 1 and follow in order, so Executable is 2; the value is passed straight to
    /// the native call as the string to query.
    /// </summary>
    public enum AssocStr
    {
      Command = 1,
      Executable,
      FriendlyDocName,
      FriendlyAppName,
      NoOpen,
      ShellNewValue,
      DDECommand,
      DDEIfExec,
      DDEApplication,
      DDETopic,
    }

    [DllImport("Shlwapi.dll", CharSet = CharSet.Auto, SetLastError = true)]
    private static extern UInt32 AssocQueryString(
          AssocF flags,
          AssocStr str,
          String pszAssoc,
          String pszExtra,
          [Out] System.Text.StringBuilder pszOut,
          [In][Out] ref UInt32 pcchOut
          );


    public static string Get(string doctype)
    {
      UInt32 pcchOut = 0;
      // With a null buffer the call only writes the needed length, in characters, into pcchOut.
      AssocQueryString(AssocF.Verify, AssocStr.Executable, doctype, null, null, ref pcchOut);
      // The builder gets that capacity so the second call can write the whole path into it.
      StringBuilder pszOut = new StringBuilder((int)pcchOut);
      AssocQueryString(AssocF.Verify, AssocStr.Executable, doctype, null, pszOut, ref pcchOut);
      string s = pszOut.ToString();
      return s;
    }
  }
}
