/*
 * Base shape wrapper over NativeDisposable that holds a native shape-data pointer, exposed through
 * ShapeData. DisposeCore releases its own part and then calls the base with the same flag inside
 * finally.
 */
using System.ComponentModel;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

public partial class RenderShape : NativeDisposable
{
    private unsafe NativeShapeData* shapeData;

    private void ReleaseManaged()
    {
    }

    private void ReleaseUnmanaged()
    {
    }

    [Browsable(false)]
    public unsafe NativeShapeData* ShapeData
    {
        get
        {
            return this.shapeData;
        }
    }

    [HandleProcessCorruptedStateExceptions]
    protected override void DisposeCore([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        if (!disposing)
        {
            try
            {
                this.ReleaseUnmanaged();
            }
            finally
            {
                base.DisposeCore(false);
            }
        }
        else
        {
            try
            {
                this.ReleaseManaged();
            }
            finally
            {
                base.DisposeCore(true);
            }
        }
    }

    /// <summary>
    /// The named values are powers of two, so they combine with OR: Line | Polygon is 5. All is
    /// 0xff, which sets all eight low bits, the four named ones and four more.
    /// </summary>
    public enum ShapeFlags
    {
        Line = 1,
        Profile = 2,
        Polygon = 4,
        Rectangle = 8,
        All = 0xff
    }
}
