using System;
using System.IO;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

/// <summary>
/// Background task that creates the count layer of one grid file. It can be cancelled.
/// </summary>
public class CountLayerTask : BackgroundTask, IDisposable
{
    private ProgressReporter _progressMonitor;
    private string _path;

    /// <summary>
    /// The constructor.
    /// </summary>
    public CountLayerTask(string fileName) : base()
    {
        _path = fileName;
        IsCancellable = true;
        _progressMonitor = new ProgressReporter();
        // The progress callback is wired before the task runs, so every report reaches the task's
        // progress.
        _progressMonitor.SetProgressChanged(new ProgressReporter.ProgressCallback(OnProgressChange));
        // The base message uses only the file name, e.g. "C:\s\a.grd" shows "Creating count layer
        // in grid: a.grd".
        OnStartTask();
    }

    ~CountLayerTask()
    { Dispose24(false); }
    private void DisposeManagedResources() { DisposeUnmanagedResources(); }
    private void DisposeUnmanagedResources(){}

    [return: MarshalAs(UnmanagedType.U1)]
    public override bool DoTask()
    {
        // The task result is whatever count-layer creation returns.
        return SoundingGridCreator.CreateCountLayer(_path);
    }

    /// <summary>
    /// Completion is announced with this task as sender.
    /// </summary>
    public override void OnCompleted()
    {
        RaiseTaskCompleted(this, EventArgs.Empty);
    }

    public event EventHandler TaskCompleted;

    protected void RaiseTaskCompleted(Object sender, EventArgs e)
    {
        EventHandler handler = TaskCompleted;
        if (null != handler)
        {
            handler(sender, e);
        }
    }

    private void OnProgressChange(Object sender, ProgressEventArgs eventArgs)
    {
        // The fraction becomes a truncated percent, e.g. 0.456 gives 45.
        ProgressPercent = (int)(eventArgs.GetFractionOfCompletion() * 100d);
        SetProgressMessage(eventArgs.GetFormattedProgressInformation());
    }

    private void OnStartTask()
    {
        SetBaseProgressMessage(string.Format("Creating count layer in grid: {0}", Path.GetFileName(_path)));
    }

    /// <summary>
    /// executes in two distinct scenarios:
    /// 
    /// 1. If disposing is true, the method has been called directly or indirectly by user's code via the Dispose method.
    /// Both managed and unmanaged resources can be disposed
    /// 
    /// 2. if disposing is false, the method has been called by the runtime from inside the finalizer(and you should not
    /// reference other objects). Only unmanaged resources can be disposed.
    /// </summary>
    [HandleProcessCorruptedStateExceptions]
    protected virtual void Dispose24([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        if (disposing)
        {
            DisposeManagedResources();
        }
        else
        {
            DisposeUnmanagedResources();
        }
    }

    /// <summary>
    /// Sealed so subclasses cannot skip this disposal path.
    /// </summary>
    public sealed override void Dispose()
    {
        Dispose24(true);
        GC.SuppressFinalize(this); // Inhibits callback to finalizer
    }
}
