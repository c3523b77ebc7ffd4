/*
 * Imports a file into a grid source stamped with the current time, either into a given source or
 * into one first opened from a file.
 */
using System;

public partial class QtmImporter
{
  public static bool Import(GridSource source, string fileName)
  {
    DateTime now = DateTime.Now;
    return Import(source, fileName, now);
  }

  public static bool ImportFile(string sourceFileName, string fileName)
  {
    GridSource source = new GridSource();
    if (source.Open(sourceFileName))
    {
      DateTime now = DateTime.Now;
      return Import(source, fileName, now);
    }
    // False when the source file cannot be opened; no import is attempted then.
    return false;
  }

  public QtmImporter()
  {
  }
}
