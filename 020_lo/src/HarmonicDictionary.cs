/*
 * Maps each tidal constituent to its amplitude and phase, and adds a MeanLevel value beside the
 * dictionary entries. TideStation owns one instance and exposes it as FullHarmonicParameters.
 * Dispose calls Dispose6 with true, which runs ReleaseManaged.
 */
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

public class HarmonicDictionary : Dictionary<Solbetec.Tides.Constituent, AmplitudePhase>, IDisposable
{
    /// <summary>
    /// Kept outside the dictionary entries, so Clear and Remove leave it unchanged; it starts at
    /// 0.0.
    /// </summary>
    private double _meanLevel;

    public HarmonicDictionary()
    {
    }

    private void ReleaseManaged()
    {
    }

    private void ReleaseUnmanaged()
    {
    }

    public double MeanLevel
    {
        get
        {
            return this._meanLevel;
        }
        set
        {
            this._meanLevel = value;
        }
    }

    [HandleProcessCorruptedStateExceptions]
    protected virtual void Dispose6([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        if (disposing)
        {
            this.ReleaseManaged();
        }
        else
        {
            this.ReleaseUnmanaged();
        }
    }

    public void Dispose()
    {
        this.Dispose6(true);
        GC.SuppressFinalize(this);
    }
}
