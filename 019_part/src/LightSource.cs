/*
 * Wraps a pointer to native light data passed in by the constructor, and defines LightTypes.
 * Dispose runs DisposeCore(true), which calls ReleaseManaged, and then suppresses finalization;
 * passing false calls ReleaseUnmanaged instead.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

public class LightSource : IDisposable
{
    private unsafe NativeLightData* lightData;

    public unsafe LightSource(NativeLightData* lightData)
    {
        this.lightData = lightData;
    }

    private void ReleaseManaged()
    {
    }

    private void ReleaseUnmanaged()
    {
    }

    [HandleProcessCorruptedStateExceptions]
    protected virtual void DisposeCore([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        if (!disposing)
        {
            this.ReleaseUnmanaged();
        }
        else
        {
            this.ReleaseManaged();
        }
    }

    public void Dispose()
    {
        this.DisposeCore(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Values follow declaration order: Point is 0, Spot is 1 and Directional is 2.
    /// </summary>
    public enum LightTypes
    {
        LightType_Point,
        LightType_Spot,
        LightType_Directional
    }
}
