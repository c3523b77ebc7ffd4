/*
 * Orders file paths by file name, length or last access time, reading each file's details from the
 * file system on every comparison. Descending order is done by swapping the two paths before
 * comparing, not by negating the result.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace Solbetec.File
{
  public class FileComparer : IComparer<string>
  {
    public FileComparerMethod ComparerMethod
    {
      get { return _comparerMethod; }
      set { _comparerMethod = value; }
    }
    private FileComparerMethod _comparerMethod;

    public bool Ascending
    {
      get { return _ascending; }
      set { _ascending = value; }
    }
    private bool _ascending = true;

    public FileComparer()
    {
    }

    public FileComparer(FileComparerMethod method)
    {
      _comparerMethod = method;
    }

    public FileComparer(FileComparerMethod method, bool ascending)
    {
      _comparerMethod = method;
      _ascending = ascending;
    }

    #region IComparer<string> Members
    /// <summary>
    /// Example: with Ascending false, Compare(a, b) returns what an ascending Compare(b, a) would.
    /// Length and LastAccessTime are read from disk when first used, and Length throws
    /// FileNotFoundException for a missing path.
    /// </summary>
    public int Compare(string lhs, string rhs)
    {
      FileInfo lhs_info = Ascending ? new FileInfo(lhs) : new FileInfo(rhs);
      FileInfo rhs_info = Ascending ? new FileInfo(rhs) : new FileInfo(lhs);

      switch (_comparerMethod)
      {
        case FileComparerMethod.Name:
          return CompareFileName(lhs_info, rhs_info);
        case FileComparerMethod.Size:
          return CompareFileSize(lhs_info, rhs_info);
        case FileComparerMethod.Time:
          return CompareFileTime(lhs_info, rhs_info);
        // Any method value other than the three named cases falls back to name order.
        default:
          return CompareFileName(lhs_info, rhs_info);
      }
    }
    #endregion

    private int CompareFileName(FileInfo lhs, FileInfo rhs)
    {
      // Only the name part is compared, culture-sensitively, so the same file name in two folders
      // compares equal.
      return lhs.Name.CompareTo(rhs.Name);
    }

    private int CompareFileSize(FileInfo lhs, FileInfo rhs)
    {
      return lhs.Length.CompareTo(rhs.Length);
    }

    private int CompareFileTime(FileInfo lhs, FileInfo rhs)
    {
      return lhs.LastAccessTime.CompareTo(rhs.LastAccessTime);
    }
  }
}
