/*
 * Background task for an import. It holds a file name, an import path and user data. Progress
 * reports become the task's percent and message and are passed on through ProgressChanged, and
 * completion is relayed through Completed.
 */
using System;
using System.IO;

public class QtmImportTask : BackgroundTask, IDisposable
{
    private ProgressReporter _progress;
    private string _fileName;
    private string _importPath;
    private string _targetPath;
    private object _userData;

    public QtmImportTask()
    {
        _importPath = string.Empty;
        _fileName = string.Empty;
        _targetPath = string.Empty;
        _userData = null;
        SendEvents = true;
        _progress = new ProgressReporter();
        _progress.SetProgressChanged(new ProgressReporter.ProgressCallback(OnProgress));
        // UpdateTitle builds the caption from _importPath; setting FileName runs it again.
        UpdateTitle();
    }

    public override void OnCompleted()
    {
        RaiseCompleted(this, EventArgs.Empty);
    }

    public string FileName
    {
        get { return _fileName; }
        set
        {
            _fileName = value;
            UpdateTitle();
        }
    }

    public object UserData
    {
        get { return _userData; }
        set { _userData = value; }
    }

    public event EventHandler Completed;

    protected void RaiseCompleted(object sender, EventArgs e)
    {
        // The handler is copied to a local first, so a subscriber removed between the null check
        // and the call cannot cause a call on null.
        EventHandler handler = Completed;
        if (handler != null)
        {
            handler(sender, e);
        }
    }

    public event ProgressHandler ProgressChanged;

    protected void RaiseProgressChanged(object sender, ProgressEventArgs e)
    {
        ProgressHandler handler = ProgressChanged;
        if (handler != null)
        {
            handler(sender, e);
        }
    }

    private void OnProgress(object sender, ProgressEventArgs e)
    {
        // The int cast truncates, so 0.999 shows as 99; subscribers then receive the same event
        // arguments unchanged.
        ProgressPercent = (int)(e.GetFractionOfCompletion() * 100);
        SetProgressMessage(e.GetFormattedProgressInformation());
        RaiseProgressChanged(sender, e);
    }

    private void UpdateTitle()
    {
        SetCaption(string.Format("Qtm Import : {0}", Path.GetFileNameWithoutExtension(_importPath)));
    }

    protected virtual void Dispose14(bool disposing)
    {
    }

    public sealed override void Dispose()
    {
        Dispose14(true);
        GC.SuppressFinalize(this);
    }

    public delegate void ProgressHandler(object sender, ProgressEventArgs e);
}
