/*
 * Holds a native transform handle that Release passes to Module1.a. Both disposal paths end in
 * OnFinalize.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

[Obsolete("Deprecated class 'ChartDatumTransform', use Solbetec.Geodetic.CoordinateSystemTransform from now on")]
public partial class LegacyTransform : IDisposable
{
    // Fields
    unsafe
    private NativeTransformHandle* transform;

    // Methods
    unsafe
    public void Release()
    {
        Module1.a(this.transform);
    }

    [HandleProcessCorruptedStateExceptions]
    protected virtual void ReleaseResources([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        // Both branches call OnFinalize, so explicit disposal and finalization take the same
        // cleanup path.
        if (disposing)
        {
            this.OnFinalize();
        }
        else
        {
            this.OnFinalize();
        }
    }

    public void Dispose()
    {
        this.ReleaseResources(true);
        GC.SuppressFinalize(this);
    }
}
