using System;

/// <summary>The two flags of a report result (set through IReportData).</summary>
public interface IReportData
{
    void ey(bool complete);

    void e0(bool valid);
}

/// <summary>A report's result.</summary>
public class ReportData : IReportData
{
    public bool IsComplete { get; private set; }

    public bool IsValid { get; private set; }

    void IReportData.ey(bool complete)
    {
        this.IsComplete = complete;
    }

    void IReportData.e0(bool valid)
    {
        this.IsValid = valid;
    }
}

public class ReportEventArgs : EventArgs
{
    public ReportEventArgs(ReportData data)
    {
        this.Data = data;
    }

    public ReportData Data { get; private set; }
}

/// <summary>
/// Base of a report (NativeWrapper). Run prepares it, allocates its native part and raises its
/// result, in that order; e is its size, which j() returns.
/// </summary>
public abstract class ReportBase : IDisposable
{
    protected int e;

    public void Run()
    {
        this.Prepare();
        this.AllocateNative();
        this.RaiseResult();
    }

    protected int j()
    {
        return this.e;
    }

    protected abstract void Prepare();

    protected abstract void AllocateNative();

    protected abstract void RaiseResult();

    protected abstract string GetLabel();

    public virtual void Dispose()
    {
    }
}
