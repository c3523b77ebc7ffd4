/*
 * Collects partitions and source grids, tracks their combined extent, and then asks the native
 * library to build the target grid over that extent. The constructor requires a valid, writable
 * grid and allocates a native partition object. MergePartition reads each partition's bounds,
 * grows the envelope and hands the partition to the native object. WriteMergedGrid has to come
 * after at least one extent has been added, because it returns false while the envelope is still
 * null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using Solbetec.Geometry;

public partial class GridBuilder : IDisposable
{
    private SoundingGridDocument _grid;
    private List<SoundingGridDocument> _grids;
    private Envelope _envelope;
    private unsafe NativeGridHandle4* _partitionData;

    public unsafe GridBuilder(SoundingGridDocument grid)
    {
        _grid = grid;
        // A null or invalid grid throws IOException, and so does a read-only one, so a builder
        // that finishes construction targets a writable grid.
        if (_grid != null && _grid.IsValid())
        {
            if (_grid.IsReadOnly())
            {
                throw new IOException("Cannot access grid. It is read only");
            }
            _grids = new List<SoundingGridDocument>();
            _envelope = null;
            // Raw 40-byte native allocation: if construction throws, the memory is freed and the
            // exception rethrown, and a null allocation leaves _partitionData null.
            NativeGridHandle4* ptr = (NativeGridHandle4*)Module1.AllocateObject(40u);
            try
            {
                _partitionData = null;
                if (ptr != null)
                {
                    _partitionData = Module1.ConstructPartition(ptr);
                }
            }
            catch (Exception)
            {
                Module1.DeleteObject((void*)ptr);
                throw;
            }
        }
        else
        {
            throw new IOException("Cannot access grid. Unable to read / write in grid");
        }
    }

    //Finalize
    ~GridBuilder()
    { Dispose21(false); }

    private void DisposeManagedResources()
    {
        DisposeUnmanagedResources();
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public bool AddGrid(SoundingGridDocument grid)
    {
        // A grid whose extent is not accepted stays out of the list, and the call reports false.
        if (!AddGridExtent(grid))
        {
            return false;
        }
        _grids.Add(grid);
        return true;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public unsafe bool MergePartition(PartitionWriter partition)
    {
        byte* data = (byte*)partition.GetHandle();
        // Four doubles are read from the native partition at byte offsets 8, 32, 16 and 24 and
        // passed in that order as minX, maxX, maxY and minY.
        AddEnvelope(*(double*)(data + 8), *(double*)(data + 32), *(double*)(data + 16), *(double*)(data + 24));
        Module1.AddPartition(_partitionData, partition.GetHandle());
        return true;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public unsafe bool WriteMergedGrid()
    {
        if (_envelope == null)
        {
            return false;
        }
        NativeGrid* nativeGrid = _grid.GridHandle.GetPointer();
        if (nativeGrid == null)
        {
            return false;
        }

        // The native builder is constructed over the target grid's native pointer, then destroyed
        // and freed once BuildGrid has returned.
        NativeGridBuilder* builderMemory = (NativeGridBuilder*)Module1.AllocateObject(576u);
        NativeGridBuilder* builder;
        try
        {
            builder = null;
            if (builderMemory != null)
            {
                builder = Module1.ConstructGridBuilder(builderMemory, nativeGrid);
            }
        }
        catch (Exception)
        {
            Module1.DeleteObject((void*)builderMemory);
            throw;
        }

        NativeGrid.GridBounds* bounds = (NativeGrid.GridBounds*)Module1.AllocateObject(32u);
        if (bounds != null)
        {
            double* values = (double*)bounds;
            values[0] = 0d;
            values[1] = 0d;
            values[2] = 0d;
            values[3] = 0d;
        }

        // The slots are filled as max X, min X, max Y and min Y in positions 0 to 3, and BuildGrid
        // receives them in that order.
        double* boundValues = (double*)bounds;
        boundValues[1] = _envelope.GetMinX();
        boundValues[0] = _envelope.GetMaxX();
        boundValues[2] = _envelope.GetMaxY();
        boundValues[3] = _envelope.GetMinY();
        // The result is kept in a local so that the builder and the bounds can be released before
        // it is returned.
        bool result = Module1.BuildGrid(builder, 0, bounds);
        if (builder != null)
        {
            Module1.DestroyGridBuilder(builder);
            Module1.DeleteObject((void*)builder);
        }
        Module1.DeleteObject((void*)bounds);
        return result;
    }

    public Envelope Extent
    {
        get { return _envelope; }
    }

    private void AddEnvelope(double minX, double maxX, double maxY, double minY)
    {
        // The first extent creates the envelope; each later one is combined into it with
        // Envelope.Union.
        if (_envelope == null)
        {
            // The Envelope constructor takes west, north, east, south in that order.
            _envelope = new Envelope(minX, maxY, maxX, minY);
        }
        else
        {
            _envelope = Envelope.Union(_envelope, new Envelope(minX, maxY, maxX, minY));
        }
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
    protected virtual void Dispose21([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        if (disposing)
        {
            DisposeManagedResources();
        }
        else
        {
            DisposeUnmanagedResources();
        }
    }

    public void Dispose()
    {
        Dispose21(true);
        GC.SuppressFinalize(this); // Inhibits callback to finalizer
    }
}
