/*
 * Stores a tide station's mean level and its coefficient values as plain doubles, and MeanLevel
 * reads and writes its backing field directly. Disposal follows the dispose pattern: Dispose sends
 * true to Dispose7 and then suppresses finalization. TideStation creates one instance per station
 * and exposes it through AdmiraltyParameters.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

/// <summary>
/// Holds a mean level and twelve coefficient fields; the coefficients' accessors are in
/// AdmiraltyCoefficients.Accessors.cs.
/// </summary>
public partial class AdmiraltyCoefficients : IDisposable
{
    /// <summary>
    /// Backing field for MeanLevel; it starts at 0.0 because no constructor assigns it.
    /// </summary>
    private double _meanLevel;
    private double _coefficient1;
    private double _coefficient2;
    private double _coefficient3;
    private double _coefficient4;
    private double _coefficient5;
    private double _coefficient6;
    private double _coefficient7;
    private double _coefficient8;
    private double _coefficient9;
    private double _coefficient10;
    private double _coefficient11;
    private double _coefficient12;

    public AdmiraltyCoefficients()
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

    /// <summary>
    /// A true argument runs ReleaseManaged and a false one runs ReleaseUnmanaged, so each call runs
    /// exactly one of the two.
    /// </summary>
    [HandleProcessCorruptedStateExceptions]
    protected virtual void Dispose7([MarshalAs(UnmanagedType.U1)] bool disposing)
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

    /// <summary>
    /// Passes true, so Dispose reaches only the managed branch; GC.SuppressFinalize then takes this
    /// object off the finalization queue.
    /// </summary>
    public void Dispose()
    {
        this.Dispose7(true);
        GC.SuppressFinalize(this);
    }
}
