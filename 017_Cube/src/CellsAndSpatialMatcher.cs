/*
 * Wraps grid cells and a radius test in the dispose pattern. CellBase holds cached 2D and 3D
 * positions and a grid context. SurfaceCell refreshes those positions from native surface data
 * inside IsValid, so the Position properties show only what the last successful IsValid call
 * stored. Dispose and the finalizers route into one virtual DisposeCore.
 */
using System;
using System.Runtime.ExceptionServices;
using Solbetec.Geometry;
using Solbetec.Grid.Cube;


/// <summary>
/// Base of grid cells with a cached position and a grid context.
/// </summary>
public class CellBase : IDisposable
{
    protected Vertex3D cachedPosition3D;
    protected Vertex cachedPosition2D;
    protected GridContext context;

    public CellBase()
    {
    }

    public virtual void SetContext(GridContext gridContext)
    {
        context = gridContext;
    }

    public virtual bool IsValid()
    {
        return true;
    }

    public Vertex3D Position3D
    {
        get { return cachedPosition3D; }
    }

    public Vertex Position2D
    {
        get { return cachedPosition2D; }
    }

    [HandleProcessCorruptedStateExceptions]
    protected virtual void DisposeCore(bool disposing)
    {
    }

    public void Dispose()
    {
        DisposeCore(true);
        GC.SuppressFinalize(this);
    }

    ~CellBase()
    {
        DisposeCore(false);
    }
}

/// <summary>
/// Grid cell backed by native surface data.
/// </summary>
public unsafe partial class SurfaceCell : CellBase
{
    private SurfaceRecord* record;
    private CellQueue* queue;
    private SurfaceData* data;

    /// <summary>
    /// This returns false when there is no native data. Otherwise it reads the record through the
    /// native call and views it as doubles: elements 0 to 2 become the 3D position and elements 12
    /// and 13 the 2D one. A failed read leaves the cached positions unchanged.
    /// </summary>
    public override bool IsValid()
    {
        SurfaceData* surface = data;
        if (surface == null)
        {
            return false;
        }
        if (Utils.SurfaceData_Read(surface, record))
        {
            double* values = (double*)record;
            cachedPosition3D = new Vertex3D(values[0], values[1], values[2]);
            cachedPosition2D = new Vertex(values[12], values[13]);
            return true;
        }
        return false;
    }

    private void TrimQueue(int limit)
    {
        // A negative limit cast to uint becomes very large, for example -1 gives 4294967295.
        if (Utils.CellQueue_Count(queue) >= (uint)limit)
        {
            Utils.CellQueue_Clear(queue);
        }
    }

    [HandleProcessCorruptedStateExceptions]
    protected override void DisposeCore(bool disposing)
    {
        try
        {
            // The finally still runs the base step if Release throws.
            Release();
        }
        finally
        {
            base.DisposeCore(disposing);
        }
    }
}

public class ReservedType
{
    public ReservedType()
    {
    }
}

/// <summary>
/// Tests positions against a radius.
/// </summary>
public partial class SpatialMatcher : IDisposable
{
    public SpatialMatcher()
    {
    }

    public static bool IsWithinRadius(string source, Vertex point, double radius)
    {
        // This forwards to the four-argument overload, with 1 as the last argument.
        return IsWithinRadius(source, point, radius, 1);
    }

    [HandleProcessCorruptedStateExceptions]
    protected virtual void DisposeCore(bool disposing)
    {
    }

    public void Dispose()
    {
        this.DisposeCore(true);
        GC.SuppressFinalize(this);
    }
}
