/*
 * Holds grid output settings: band count, data attribute, minimum and maximum level of detail, and
 * flags for transparency, compression and offsetting the output grid. The defaults are zero bands,
 * mean attribute, lowest detail for both limits and every flag off, and disposal releases nothing.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

public class GridSettings : IDisposable
{
    int _numBands;
    Solbetec.SharedFiles.SoundingGrid.SoundingGridAttribute _dataMode;
    Solbetec.SharedFiles.SoundingGrid.SoundingGridLevelOfDetail _minLod;
    Solbetec.SharedFiles.SoundingGrid.SoundingGridLevelOfDetail _maxLod;
    bool _useTransparency;
    bool _useCompression;
    bool _offsetOutputGrid;

    public GridSettings()
    {
        _numBands = 0;
        _dataMode = Solbetec.SharedFiles.SoundingGrid.SoundingGridAttribute.Mean;
        _minLod = Solbetec.SharedFiles.SoundingGrid.SoundingGridLevelOfDetail.Lowest;
        _maxLod = Solbetec.SharedFiles.SoundingGrid.SoundingGridLevelOfDetail.Lowest;
        _useTransparency = false;
        _useCompression = false;
        _offsetOutputGrid = false;
    }

    public int NumberOfBands
    {
        get { return _numBands; }
        set { _numBands = value; }
    }

    public Solbetec.SharedFiles.SoundingGrid.SoundingGridAttribute DataMode
    {
        get { return _dataMode; }
        set { _dataMode = value; }
    }

    public Solbetec.SharedFiles.SoundingGrid.SoundingGridLevelOfDetail MinLOD
    {
        get { return _minLod; }
        set { _minLod = value; }
    }

    /// <summary>
    /// Both accessors marshal the flag as a single byte at interop boundaries.
    /// </summary>
    public bool UseTransparency
    {
        [return: MarshalAs(UnmanagedType.U1)]
        get { return _useTransparency; }
        [param: MarshalAs(UnmanagedType.U1)]
        set { _useTransparency = value; }
    }

    /// <summary>
    /// Does nothing, so Dispose only suppresses finalization.
    /// </summary>
    [HandleProcessCorruptedStateExceptions]
    protected virtual void Dispose26([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
    }

    public void Dispose()
    {
        Dispose26(true);
        GC.SuppressFinalize(this); // Inhibits callback to finalizer
    }
}
