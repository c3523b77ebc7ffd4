/*
 * Selects the reference time for TimeDifferenceOperation: none, a stored moment, or the clock at
 * execution. Source starts at None, and StoredTime starts at the local time of construction.
 */
#region Using Directives
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

#endregion

public class TimeOperationSettings : IDisposable
{
    public TimeSource Source;
    public DateTime StoredTime;

    public TimeOperationSettings()
    {
        this.Source = TimeSource.None;
        DateTime now = DateTime.Now;
        this.StoredTime = now;
    }

    [HandleProcessCorruptedStateExceptions]
    protected virtual void Dispose2([MarshalAs(UnmanagedType.U1)] bool fDisposing)
    {
    }

    public void Dispose()
    {
        // Dispose2 has an empty body, so this call only suppresses finalization.
        this.Dispose2(true);
        GC.SuppressFinalize(this);
    }

    public enum TimeSource
    {
        None = 0,
        Stored = 1,
        Now = 2,
    }
}
