/*
 * Runs grid processing for a stored path and then raises TaskCompleted, while carrying a progress
 * reporter and caller-supplied user data. Run skips the processing when the path is empty but
 * still fires the event.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

public partial class TaskNotifier : IDisposable
{
    private ProgressReporter _progressMonitor;
    private string _gridPath;
    private object _userData;

    ///<summary>
    /// The constructor.
    ///</summary>
    public TaskNotifier(string gridPath)
    {
        _progressMonitor = new ProgressReporter();
        _gridPath = gridPath;
    }

    public event EventHandler TaskCompleted;

    protected void RaiseCompleted(Object sender, EventArgs e)
    {
        EventHandler handler = TaskCompleted;
        if (null != handler)
        {
            handler(sender, e);
        }
    }

    public void Run()
    {
        // The path is only compared with string.Empty, and a null path is not equal to it, so a
        // null path is still passed to ProcessGrid.
        if (_gridPath != string.Empty)
        {
            ProcessGrid(_gridPath);
        }
        // Raised with this object as the sender after the processing step, including when the path
        // was empty.
        EventHandler handler = TaskCompleted;
        if (null != handler)
        {
            handler(this, EventArgs.Empty);
        }
    }

    public ProgressReporter ProgressMonitor
    {
        get { return _progressMonitor; }
    }

    public string GridPath
    {
        get { return _gridPath; }
    }

    public object UserData
    {
        get { return _userData; }
        set { _userData = value; }
    }

    [HandleProcessCorruptedStateExceptions]
    protected virtual void Dispose22([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
    }

    public void Dispose()
    {
        Dispose22(true);
        GC.SuppressFinalize(this); // Inhibits callback to finalizer
    }
}
