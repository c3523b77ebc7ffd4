/*
 * A value operation that turns a stored time, in the units returned by
 * DateTimeUtility.DateToSeconds, into a difference in days from a reference time chosen by its
 * settings. Init accepts any area and always succeeds. Execute subtracts either the stored
 * settings time or the current time, both converted to seconds, and divides by 86400. With no
 * reference chosen, the value passes through unchanged.
 */
#region Using Directives
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

using Solbetec.Geometry;
using Solbetec.Math.Operations;

#endregion

public class TimeDifferenceOperation : ValueOperation, ICloneable, IDisposable
{
    private TimeOperationSettings _settings;

    public TimeDifferenceOperation()
    {
        this._settings = new TimeOperationSettings();
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public override bool Init(IEnumerable<Vertex> operationArea)
    {
        return true;
    }

    public override double Execute(Vertex sourceVertex, double sourceValue)
    {
        TimeOperationSettings settings = this._settings;
        TimeOperationSettings.TimeSource source = settings.Source;

        if (source == TimeOperationSettings.TimeSource.Stored)
        {
            // A source value 172800 seconds after the stored time gives 172800 / 86400 = 2.0 days.
            // Values earlier than the reference give negative results.
            return (sourceValue - DateTimeUtility.DateToSeconds(settings.StoredTime)) / 86400.0;
        }

        if (source == TimeOperationSettings.TimeSource.Now)
        {
            // The clock is read on every call, so values in one pass are measured against slightly
            // different moments.
            DateTime now = DateTime.Now;
            return (sourceValue - DateTimeUtility.DateToSeconds(now)) / 86400.0;
        }

        // TimeSource.None, or any other value, returns the input unchanged.
        return sourceValue;
    }

    protected override object GetSettings()
    {
        return this._settings;
    }

    protected override void SetSettings(object settings)
    {
        // A null or wrongly typed settings object falls back to fresh defaults, so this method
        // never leaves _settings null.
        TimeOperationSettings timeSettings = settings as TimeOperationSettings;
        this._settings = timeSettings;

        if (timeSettings == null)
        {
            this._settings = new TimeOperationSettings();
        }
    }

    public virtual object Clone()
    {
        // MemberwiseClone copies the reference, so the clone and the original share one
        // TimeOperationSettings instance.
        return this.MemberwiseClone();
    }

    [SuppressMessage("Microsoft.Maintainability", "CA1502")]
    [SuppressMessage("Microsoft.Maintainability", "CA1506")]
    [HandleProcessCorruptedStateExceptions]
    [SuppressMessage("Microsoft.Reliability", "CA2004")]
    protected virtual void Dispose3([MarshalAs(UnmanagedType.U1)] bool fDisposing)
    {
        // Both cleanup methods are empty, so either branch does nothing.
        if (fDisposing)
        {
            this.DisposeManagedResources();
        }
        else
        {
            // Unmanaged code
            this.DisposeUnmanagedResources();
        }
    }

    public void Dispose()
    {
        this.Dispose3(true);
        GC.SuppressFinalize(this);
    }

    private void DisposeManagedResources()
    {
    }

    private void DisposeUnmanagedResources()
    {
    }
}
