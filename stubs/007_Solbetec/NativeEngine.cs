// Stand-in for the sample surface of the native half, which the first commit's NativeGridSurface
// wraps and which nothing constructs: its entry points report that they are not done. The other
// engines of the native half that would outgrow their callers have stand-ins of their own, which
// Module1 calls directly: the sounding grid engine (GridEngine.cs), the QPD data access
// (QpdEngine.cs) and the QTM model (QtmEngine.cs).
using System;

internal static unsafe class NativeEngine
{
    internal static NotSupportedException Pending(string what)
    {
        return new NotSupportedException(what + ": the native engine stand-in does not do this yet");
    }

    internal static void AddSurfaceSample(NativeSurface* surface, double x, double y, double z, double value)
    {
        throw Pending("AddSurfaceSample");
    }

    internal static double GetSurfaceTotal(NativeSurface* surface)
    {
        throw Pending("GetSurfaceTotal");
    }

    internal static double GetSurfaceValueAt(NativeSurface* surface, double x, double y)
    {
        throw Pending("GetSurfaceValueAt");
    }

    internal static double GetSurfaceMinimum(NativeSurface* surface, int component)
    {
        throw Pending("GetSurfaceMinimum");
    }

    internal static double GetSurfaceMaximum(NativeSurface* surface, int component)
    {
        throw Pending("GetSurfaceMaximum");
    }

    internal static void FlushSurface(NativeSurface* surface)
    {
        throw Pending("FlushSurface");
    }
}
