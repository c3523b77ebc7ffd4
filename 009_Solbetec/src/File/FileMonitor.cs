/*
 * Watches folders with one FileSystemWatcher per path and turns their notices into a single
 * Changed event carrying FileMonitorEventArgs. AddFolderToWatch registers a folder and enables it;
 * EnableMonitor can then scan the files already there. Each scanned file raises FileScanned, and a
 * subscriber can set a change type that is re-raised as Changed. A rename becomes a Deleted
 * followed by a Created, and change notices for one path within 500 ms of the last one passed on
 * are dropped. Handler lists are swapped with compare-exchange loops, so subscribing from several
 * threads loses no handler.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace Solbetec.File
{
  public class FileMonitor
  {
    public delegate void FileMonitorEventHandler(object sender, FileMonitorEventArgs e);

    // Called when the file is changed
    public event FileMonitorEventHandler Changed
    {
      add
      {
        // Avoid use of the traditional += operator,
        // since it is not an atomic operation !
        FileMonitorEventHandler prevHandler;
        FileMonitorEventHandler newHandler;

        do
        {
          prevHandler = _fileChanged;
          newHandler = (FileMonitorEventHandler)Delegate.Combine(prevHandler, value);
        }
        // CompareExchange stores newHandler only if _fileChanged still equals prevHandler and
        // returns what it found. If another thread changed the list in between, the loop reads it
        // again and rebuilds.
        while (Interlocked.CompareExchange(ref _fileChanged,
          newHandler, prevHandler) != prevHandler);
      }

      remove
      {
        // Avoid use of the traditional -= operator,
        // since it is not an atomic operation !
        FileMonitorEventHandler prevHandler;
        FileMonitorEventHandler newHandler;

        do
        {
          prevHandler = _fileChanged;
          newHandler = (FileMonitorEventHandler)Delegate.Remove(prevHandler, value);
        }
        while (Interlocked.CompareExchange(ref _fileChanged,
          newHandler, prevHandler) != prevHandler);
      }
    }
    /// <summary>
    /// Invoked from watcher threads and from scans; it is null while nobody subscribes, which every
    /// caller tests before invoking.
    /// </summary>
    private FileMonitorEventHandler _fileChanged;

    /// <summary>
    /// When true, enabling a folder walks its existing files through ScanDirectory; the constructor
    /// sets it to false.
    /// </summary>
    public bool ScanFolderToWatch
    {
      get;
      set;
    }

    // Called when a file is scanned
    public event FileMonitorEventHandler FileScanned
    {
      add
      {
        // Avoid use of the traditional += operator,
        // since it is not an atomic operation !
        FileMonitorEventHandler prevHandler;
        FileMonitorEventHandler newHandler;

        do
        {
          prevHandler = _fileScanned;
          newHandler = (FileMonitorEventHandler)Delegate.Combine(prevHandler, value);
        }
        while (Interlocked.CompareExchange(ref _fileScanned,
          newHandler, prevHandler) != prevHandler);
      }

      remove
      {
        // Avoid use of the traditional -= operator,
        // since it is not an atomic operation !
        FileMonitorEventHandler prevHandler;
        FileMonitorEventHandler newHandler;

        do
        {
          prevHandler = _fileScanned;
          newHandler = (FileMonitorEventHandler)Delegate.Remove(prevHandler, value);
        }
        while (Interlocked.CompareExchange(ref _fileScanned,
          newHandler, prevHandler) != prevHandler);
      }
    }
    /// <summary>
    /// Subscribers may change ChangeType on the args they receive; ScanFile reads it back after the
    /// call.
    /// </summary>
    private FileMonitorEventHandler _fileScanned;

    /// <summary>
    /// Keyed by the exact path string given to AddFolderToWatch, so the same folder spelled
    /// differently gets a second watcher.
    /// </summary>
    public Dictionary<string, FileSystemWatcher> Watchers
    {
      get { return _watchers; }
    }
    private Dictionary<string, FileSystemWatcher> _watchers = new Dictionary<string, FileSystemWatcher>();

    /// <summary>
    /// When true, which is the constructor's default, OnFileSystemWatcher_Changed drops Changed
    /// notices for a path that arrive within 500 ms of the last one passed on.
    /// </summary>
    public bool HandleFileSystemWatcherBug
    {
      get;
      set;
    }

    /// <summary>
    /// Time the last Changed notice was passed on, per full path. Entries are never removed, and
    /// the dictionary itself is the lock object for this check.
    /// </summary>
    private Dictionary<string, DateTime> _lastChangedEventTime = new Dictionary<string, DateTime>();

    public FileMonitor()
    {
      ScanFolderToWatch = false;
      HandleFileSystemWatcherBug = true;
    }

    /// <summary>
    /// Does nothing for a path with no watcher. Enabling a folder that is already enabled scans it
    /// again when scanning is on.
    /// </summary>
    public void EnableMonitor(string path, bool enable)
    {
      FileSystemWatcher filesystemwatcher;
      if (_watchers.TryGetValue(path, out filesystemwatcher))
      {
        filesystemwatcher.EnableRaisingEvents = enable;

        // The scan runs on the calling thread after events are switched on, so Changed can also
        // arrive from the watcher while the scan is still running.
        if (enable && ScanFolderToWatch)
        {
          // Scan Files in the folder
          ScanDirectory(path, filesystemwatcher.Filter, filesystemwatcher.IncludeSubdirectories);
        }
      }
    }

    /// <summary>
    /// Returns false, changing nothing, if the path is already watched. The FileSystemWatcher
    /// constructor throws for a directory that does not exist, before anything is added.
    /// </summary>
    public bool AddFolderToWatch(string path, string filter, NotifyFilters notifyFilter, bool includeSubDirectories)
    {
      if (Watchers.ContainsKey(path))
      {
        return false;
      }

      FileSystemWatcher newFileSystemWatcher = new FileSystemWatcher(path, filter);
      newFileSystemWatcher.NotifyFilter = notifyFilter;
      newFileSystemWatcher.IncludeSubdirectories = includeSubDirectories;
      newFileSystemWatcher.Created += new FileSystemEventHandler(OnFileSystemWatcher_Created);
      newFileSystemWatcher.Changed += new FileSystemEventHandler(OnFileSystemWatcher_Changed);
      newFileSystemWatcher.Deleted += new FileSystemEventHandler(OnFileSystemWatcher_Deleted);
      newFileSystemWatcher.Renamed += new RenamedEventHandler(OnFileSystemWatcher_Renamed);
      newFileSystemWatcher.Error += new ErrorEventHandler(OnFileSystemWatcher_Error);

      Watchers.Add(path, newFileSystemWatcher);
      // This must follow the Add, because EnableMonitor looks the watcher up in Watchers.
      EnableMonitor(path, true);
      return true;
    }

    public bool RemoveFolderToWatch(string path)
    {
      FileSystemWatcher filesystemwatcher;
      if (Watchers.TryGetValue(path, out filesystemwatcher))
      {
        // Removing a newly built delegate works because delegate equality compares the target and
        // the method.
        filesystemwatcher.Created -= new FileSystemEventHandler(OnFileSystemWatcher_Created);
        filesystemwatcher.Changed -= new FileSystemEventHandler(OnFileSystemWatcher_Changed);
        filesystemwatcher.Deleted -= new FileSystemEventHandler(OnFileSystemWatcher_Deleted);
        filesystemwatcher.Renamed -= new RenamedEventHandler(OnFileSystemWatcher_Renamed);
        filesystemwatcher.Error -= new ErrorEventHandler(OnFileSystemWatcher_Error);

        filesystemwatcher.EnableRaisingEvents = false;
        // The watcher is disposed after its events are turned off, and its entry is dropped so the
        // path can be added again.
        filesystemwatcher.Dispose();
        Watchers.Remove(path);
        return true;
      }
      return false;
    }

    private void ScanDirectory(string directory, string filter, bool includeSubDirectories)
    {
      if (!Directory.Exists(directory))
      {
        return;
      }

      // With no Changed subscriber there is no scan at all, so FileScanned is not raised either.
      if (_fileChanged == null)
        return;

      ScanFilesInDirectory(directory, filter);

      // Recursion follows every subfolder; the filter applies only to file names, not to folder
      // names.
      if (includeSubDirectories)
      {
        string[] subDirectories = Directory.GetDirectories(directory);
        foreach (string subdir in subDirectories)
        {
          ScanDirectory(subdir, filter, includeSubDirectories);
        }
      }
    }

    /// <summary>
    /// Any exception, such as access being denied, stops the rest of this folder, is traced and
    /// gives false. ScanDirectory ignores the result and goes on with the subfolders.
    /// </summary>
    private bool ScanFilesInDirectory(string directory, string filter)
    {
      try
      {
        string[] files = Directory.GetFiles(directory, filter);
        foreach (string @file in files)
        {
          ScanFile(@file);
        }
      }
      catch (System.Exception ex)
      {
        System.Diagnostics.Trace.WriteLine(ex.Message);
        System.Diagnostics.Trace.WriteLine(ex.InnerException);
        System.Diagnostics.Trace.WriteLine(ex.StackTrace);
        return false;
      }

      return true;
    }

    /// <summary>
    /// Returns false only when the path no longer exists at scan time.
    /// </summary>
    private bool ScanFile(string file)
    {
      FileInfo fi = new FileInfo(file);

      if (fi.Exists)
      {
        if(_fileScanned != null)
        {
          FileMonitorEventArgs fmea = new FileMonitorEventArgs(file, FileMonitorChangeType.None);
          _fileScanned(this, fmea);
          // Example: a FileScanned handler sets ChangeType to Changed, so Changed is raised once
          // with a fresh args object. If the type stays None, nothing more is raised.
          if(fmea.ChangeType != FileMonitorChangeType.None && _fileChanged != null)
            _fileChanged(this, new FileMonitorEventArgs(file, fmea.ChangeType));
        }

        return true;
      }
      else
      {
        return false;
      }
    }

    private void OnFileSystemWatcher_Created(object sender, FileSystemEventArgs e)
    {
      if(_fileChanged != null)
        _fileChanged(this, new FileMonitorEventArgs(e.FullPath, FileMonitorChangeType.Created));
    }

    private void OnFileSystemWatcher_Changed(object sender, FileSystemEventArgs e)
    {
      // The if governs the whole lock block, so with the flag off every notice goes straight
      // through.
      if (HandleFileSystemWatcherBug)
      lock (_lastChangedEventTime)
      {
        DateTime lastWriteTime;
        // Example: notices at 0, 300 and 700 ms give events at 0 and 700 ms. The 300 ms notice is
        // dropped without updating the stored time, so the window counts from the last notice
        // passed on.
        if (_lastChangedEventTime.TryGetValue(e.FullPath, out lastWriteTime))
        {
          // Check how long ago event was triggered
          if (DateTime.Now.Subtract(lastWriteTime).TotalMilliseconds < 500)
          {
            // Ignore
            return;
          }
          else
          {
            _lastChangedEventTime[e.FullPath] = DateTime.Now;
          }
        }
        else
        {
          _lastChangedEventTime.Add(e.FullPath, DateTime.Now);
        }
      }

      if (_fileChanged != null)
        _fileChanged(this, new FileMonitorEventArgs(e.FullPath, FileMonitorChangeType.Changed));
    }

    private void OnFileSystemWatcher_Deleted(object sender, FileSystemEventArgs e)
    {
      if (_fileChanged != null)
        _fileChanged(this, new FileMonitorEventArgs(e.FullPath, FileMonitorChangeType.Deleted));
    }

    private void OnFileSystemWatcher_Renamed(object sender, RenamedEventArgs e)
    {
      if (_fileChanged != null)
      {
        // The old path is reported as deleted before the new path is reported as created, both on
        // the watcher's thread.
        _fileChanged(this, new FileMonitorEventArgs(e.OldFullPath, FileMonitorChangeType.Deleted));
        _fileChanged(this, new FileMonitorEventArgs(e.FullPath, FileMonitorChangeType.Created));
      }
    }

    private void OnFileSystemWatcher_Error(object sender, ErrorEventArgs e)
    {
      // Watcher errors, such as an internal buffer overflow, are traced.
      Exception ex = e.GetException();
      // Errors only reach the trace output; no Changed event is raised for them.
      System.Diagnostics.Trace.WriteLine(ex != null ? ex.Message : "FileSystemWatcher error");
      if (ex != null)
        System.Diagnostics.Trace.WriteLine(ex.StackTrace);
    }
  }
}
