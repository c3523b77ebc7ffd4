/*
 * Wraps a loaded sounding grid and a native sampler built over it, and exposes the sampler's size,
 * row preparation and an optional polygon test for sampled points. The constructor loads the file
 * and constructs the sampler. If loading fails, the sampler stays null and _isValid is false; if
 * anything throws, the object disposes itself before the exception escapes. The Sample overloads
 * that take a ContourSet store its vertices as an area filter and forward its filter, so
 * IsInsideArea then rejects points outside that polygon. The overload without a level of detail
 * uses the lowest one.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using Solbetec.Geometry;
using Solbetec.SharedFiles.SoundingGrid;

public partial class GridSampler : GridSamplerBase, IDisposable
{
    Vertex3D _clashVertex;
    Entity _polygonAreaFilter;
    Envelope _envelope; //bounding box
    SoundingGridDocument _grid;

    unsafe NativeSampler* _sampler;
    unsafe NativeRowHandle* _row;
    bool _isValid;
    bool _isClashPost;
    bool _isLayer;
    bool _removeNaNValues;
    bool _ignoreNaNValues;
    bool _removeFilteredData;
    bool _isReadOnly;
    int _rowIndex;
    int _numPartitionsInternal;
    int _numPartitionNodesInternal;
    int _numInternalNodesInternal;
    int _nodePositionID;
    SoundingGridAttribute _gridDataMode;

    /// <summary>
    /// Loads the grid and builds a native sampler over it. If the file fails to load, the sampler
    /// stays null and the object is not marked valid.
    /// </summary>
    public unsafe GridSampler(string fileName)
    {
        _grid = null;
        _sampler = null;
        _row = null;
        _isClashPost = false;
        _isLayer = false;
        _removeNaNValues = false;
        _removeFilteredData = false;
        _isReadOnly = false;
        _gridDataMode = SoundingGridAttribute.Mean;
        // Set only after the try body completes; if anything throws first, the finally block
        // disposes the partly built object and the exception still propagates.
        bool constructed = false;
        try
        {
            _grid = new SoundingGridDocument();
            if (_grid.LoadFileWithFlag(fileName))
            {
                // 128-byte native allocation for the sampler, freed before the exception is
                // rethrown if construction throws.
                NativeSampler* samplerMemory = (NativeSampler*)Module1.AllocateObject(128u);
                try
                {
                    _sampler = null;
                    if (samplerMemory != null)
                    {
                        _sampler = Module1.ConstructSampler(samplerMemory, _grid.GridHandle.GetPointer());
                    }
                }
                catch (Exception)
                {
                    Module1.DeleteObject((void*)samplerMemory);
                    throw;
                }
            }
            _isValid = _sampler != null;
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                Dispose();
            }
        }
    }

    //Finalize
    ~GridSampler()
    {
        Dispose28(false);
    }

    private void DisposeManagedResources()
    {
        DisposeUnmanagedResources();
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public bool Sample(int level, SoundingGridAttribute gridDataMode, ContourSet poly, SoundingGridLevelOfDetail lod)
    {
        // Replaces any earlier area filter, so only the most recent polygon applies to
        // IsInsideArea.
        _polygonAreaFilter = new Entity(poly.GetVertices());
        return Sample(level, gridDataMode, poly.GetFilter(), lod);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public bool Sample(int level, SoundingGridAttribute gridDataMode, ContourSet poly)
    {
        _polygonAreaFilter = new Entity(poly.GetVertices());
        return Sample(level, gridDataMode, poly.GetFilter());
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public bool Sample(int level, SoundingGridAttribute gridDataMode)
    {
        return Sample(level, gridDataMode, SoundingGridLevelOfDetail.Lowest);
    }

    public unsafe void PrepareRow(int row)
    {
        // The row handle from the native grid is stored and then reset, set to mode 1 and
        // processed, in that order, before the index is recorded.
        NativeRowHandle* handle = Module1.GetRow(_grid.GridHandle.GetPointer(), (uint)row);
        _row = handle;
        Module1.ResetRow(handle);
        Module1.SetRowMode(_row, 1);
        Module1.ProcessRow(_row);
        _rowIndex = row;
    }

    public unsafe int Width
    {
        // Width and Height read ints at byte offsets 24 and 28 of the native sampler, and give 0
        // when there is no sampler.
        get { return _sampler == null ? 0 : *(int*)((byte*)_sampler + 24); }
    }

    public unsafe int Height
    {
        get { return _sampler == null ? 0 : *(int*)((byte*)_sampler + 28); }
    }

    public Envelope Extent
    {
        get { return _envelope; }
    }

    public bool RemoveNaNValues
    {
        [return: MarshalAs(UnmanagedType.U1)]
        get { return _removeNaNValues; }
        [param: MarshalAs(UnmanagedType.U1)]
        set { _removeNaNValues = value; }
    }

    [return: MarshalAs(UnmanagedType.U1)]
    private bool IsInsideArea(double x, double y)
    {
        // With no polygon set, every point counts as inside; otherwise the test goes to
        // PolygonTest.Contains with its flag set to true.
        if (_polygonAreaFilter != null)
        {
            Vertex point = new Vertex(x, y);
            if (!PolygonTest.Contains(point, _polygonAreaFilter, true))
            {
                return false;
            }
        }
        return true;
    }

    public override Vertex3D GetCurrentPosition()
    {
        return _clashVertex;
    }

    public override void Restart()
    {
        // Only clears the clash flag; the stored clash vertex keeps its value.
        _isClashPost = false;
    }

    /// <summary>
    /// executes in two distinct scenarios:
    /// 
    /// 1. If disposing is true, the method has been called directly or indirectly by user's code via the Dispose method.
    /// Both managed and unmanaged resources can be disposed
    /// 
    /// 2. if disposing is false, the method has been called by the runtime from inside the finalizer(and you should not
    /// reference other objects). Only unmanaged resources can be disposed.
    /// </summary>
    [HandleProcessCorruptedStateExceptions]
    protected virtual void Dispose28([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        // On explicit disposal, the base class is disposed in a finally block, so it runs even if
        // releasing this object's resources throws.
        if (disposing)
        {
            try
            {
                DisposeManagedResources();
            }
            finally
            {
                base.Dispose();
            }
        }
        else
        {
            DisposeUnmanagedResources();
        }
    }

    /// <summary>
    /// Declared with new, so it hides the base Dispose: a call made through a GridSamplerBase
    /// reference does not reach this method.
    /// </summary>
    public new void Dispose()
    {
        Dispose28(true);
        GC.SuppressFinalize(this); // Inhibits callback to finalizer
    }
}
