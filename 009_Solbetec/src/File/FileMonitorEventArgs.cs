/*
 * Carries one file path and its change type for FileMonitor events, splitting the file name and
 * folder out of the path on each read.
 */
using System;
using System.IO;

namespace Solbetec.File
{
  public class FileMonitorEventArgs : EventArgs
  {
    /// <summary>
    /// It is settable so a FileScanned handler can report a change type back to FileMonitor.
    /// </summary>
    public FileMonitorChangeType ChangeType
    {
      get { return _changeType; }
      set { _changeType = value; }
    }
    private FileMonitorChangeType _changeType;

    public string FileName
    {
      get { return System.IO.Path.GetFileName(_filePath); }
    }

    public string FileFolder
    {
      get { return System.IO.Path.GetDirectoryName(_filePath); }
    }

    public string FilePath
    {
      get { return _filePath; }
    }
    private string _filePath = string.Empty;

    public FileMonitorEventArgs()
    {
    }

    public FileMonitorEventArgs(string filePath, FileMonitorChangeType changeType)
    {
      _filePath = filePath;
      _changeType = changeType;
    }
  }
}
