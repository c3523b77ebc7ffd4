/*
 * A RenderShape that also holds a native point-data pointer. Its DisposeCore releases its own part
 * and then chains to RenderShape.DisposeCore, which in turn chains to NativeDisposable, so a
 * single Dispose call walks all three levels.
 */
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

public partial class RenderPointShape : RenderShape
{
    private unsafe NativePointData* pointData;

    private void ReleaseManaged()
    {
    }

    private void ReleaseUnmanaged()
    {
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
                // Kept in finally so RenderShape cleanup still runs if this type's release throws.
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
}
