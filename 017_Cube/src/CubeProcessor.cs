using System;
using System.Runtime.ExceptionServices;
using Solbetec.Grid.Cube;
using Solbetec.Progress;

/// <summary>
/// Runs cube processing with a set of cube parameters and reports its progress.
/// </summary>
public unsafe partial class CubeProcessor : IDisposable
{
    #region Construction / Destruction

    /// <summary>
    /// Constructs a cube processor.
    /// </summary>
    /// <param name="params">Surface parameters; use semantically based static constructors for default, shallow and deep water configurations.</param>
    public CubeProcessor(string opath, CubeParameters @params)
    {
        this.path_ = opath;
        context_ = null;
        // The parameters are held by reference, not copied. Disposing this processor does not
        // dispose them, so the caller keeps ownership and must keep them alive while processing
        // runs.
        parameters_ = @params;
    }

    [HandleProcessCorruptedStateExceptions]
    protected virtual void DisposeCore(bool disposing)
    {
    }

    public void Dispose()
    {
        DisposeCore(true);
        GC.SuppressFinalize(this);
    }

    #endregion

    #region Methods

    /// <summary>
    /// Runs the processing without a grid context.
    /// </summary>
    /// <returns>True on success, false on failure</returns>
    public bool Run()
    {
        return Run((GridContext)null);
    }


    /// <summary>
    /// Reports progress of the native processing to the subscribers.
    /// </summary>
    /// <param name="taskSize">The size of the task; nothing is reported unless it is positive.</param>
    public unsafe void ReportProgress(void* param0, int param1, int taskSize, int param3)
    {
        // A zero or negative size reports nothing.
        if (taskSize > 0)
        {
            ProgressEventArgs progressEventArgs_ = new ProgressEventArgs();
            // Each report is a new object carrying a fixed message and the task size.
            progressEventArgs_.AddMessage("Processing Cube"); progressEventArgs_.AddTask(taskSize);
            // Handlers run on the calling thread, which may be unmanaged. The null check is done
            // once, so a handler that unsubscribes at the same moment cannot cause a null call.
            ProgressChanged?.Invoke(this, progressEventArgs_);
        }
    }

    /// <summary>
    /// Event triggered from unmanaged thread, whenever progress information is available.
    /// </summary>
    /// <remarks>Use BeginInvoke inside of event delegate if/to update controls</remarks>
    public event ProgressEventHandler ProgressChanged;

    protected void OnProgress(object sender, ProgressEventArgs e)
    {
        ProgressChanged?.Invoke(sender, e);
    }

    #endregion

    #region Variables

    private string path_;
    private GridContext context_;
    private CubeParameters parameters_;

    #endregion

    public unsafe delegate void ProgressCallback(void* p0, int p1, int p2, int p3);
}
