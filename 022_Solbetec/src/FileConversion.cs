/*
 * Builds a destination path by swapping the extension and passes the source and destination to b,
 * returning its result. For example, area.dat gives area.qnc or area.000.
 */
using System.Runtime.InteropServices;
using System.IO;

public partial class FileConversion
{
  [return: MarshalAs(UnmanagedType.U1)]
  public static bool ConvertToQncFile(string fileName)
  {
    string destination = Path.ChangeExtension(fileName, ".qnc");
    return b(fileName, destination);
  }

  [return: MarshalAs(UnmanagedType.U1)]
  public static bool ConvertToNumberedFile(string fileName)
  {
    string destination = Path.ChangeExtension(fileName, ".000");
    return b(fileName, destination);
  }
}
