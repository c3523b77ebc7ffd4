using System;

/// <summary>
/// A unit of work that a host runs in the background: Run calls DoTask and then OnCompleted. The
/// task keeps what the host shows while it runs: the percent done, the caption and the progress
/// message, whether it can be cancelled, whether it reports progress, and its memory hints.
/// </summary>
public class BackgroundTask : IDisposable
{
    public enum TaskStatus
    {
        Waiting,
        Running,
        Succeeded,
        Failed
    }

    private readonly Guid _id = Guid.NewGuid();
    private TaskStatus _status = TaskStatus.Waiting;
    private int _progressPercent;
    private string _baseProgressMessage = string.Empty;

    public bool IsCancellable { get; set; }

    /// <summary>True when the task reports its progress to the host.</summary>
    public bool SendEvents { get; set; }

    /// <summary>True when the host shows running progress without a percent.</summary>
    public bool Marquee { get; private set; }

    public string Caption { get; private set; } = string.Empty;

    public string ProgressMessage { get; private set; } = string.Empty;

    public double Value { get; private set; }

    public bool IsMemoryObject { get; private set; }

    public ulong MemorySize { get; private set; }

    /// <summary>Clamped to 0..100; raises ProgressChanged when it changes.</summary>
    public int ProgressPercent
    {
        get { return _progressPercent; }
        set
        {
            int percent = Math.Max(0, Math.Min(100, value));
            if (percent == _progressPercent)
                return;
            _progressPercent = percent;
            ProgressChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    public event EventHandler ProgressChanged;

    public virtual bool DoTask()
    {
        return false;
    }

    public virtual void OnCompleted()
    {
    }

    /// <summary>Runs the task on the calling thread; true when DoTask succeeded.</summary>
    public bool Run()
    {
        _status = TaskStatus.Running;
        bool succeeded = false;
        try
        {
            succeeded = DoTask();
        }
        finally
        {
            _status = succeeded ? TaskStatus.Succeeded : TaskStatus.Failed;
            OnCompleted();
        }
        return succeeded;
    }

    public TaskStatus GetStatus()
    {
        return _status;
    }

    public Guid GetId()
    {
        return _id;
    }

    public void SetCaption(string caption)
    {
        Caption = caption ?? string.Empty;
    }

    /// <summary>The text put before every progress message.</summary>
    public void SetBaseProgressMessage(string message)
    {
        _baseProgressMessage = message ?? string.Empty;
        ProgressMessage = _baseProgressMessage;
    }

    public void SetProgressMessage(string message)
    {
        ProgressMessage = string.IsNullOrEmpty(_baseProgressMessage) ? message ?? string.Empty
            : string.IsNullOrEmpty(message) ? _baseProgressMessage : _baseProgressMessage + " - " + message;
    }

    public void SetMarquee(bool marquee)
    {
        Marquee = marquee;
    }

    public void SetValue(double value)
    {
        Value = value;
    }

    public void setMemoryObject(bool memoryObject)
    {
        IsMemoryObject = memoryObject;
    }

    public void setMemorySize(ulong size)
    {
        MemorySize = size;
    }

    public virtual void Dispose()
    {
    }
}
