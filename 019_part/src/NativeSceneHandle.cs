/*
 * Wraps the native scene-handle pointer given to the constructor; SceneDocument hands one out
 * through GetSceneHandle. Dispose passes true to DisposeCore, which calls ReleaseManaged, and then
 * suppresses finalization; passing false selects ReleaseUnmanaged.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

public class NativeSceneHandle : IDisposable
{
    private unsafe NativeSceneHandleData* handleData;

    public unsafe NativeSceneHandle(NativeSceneHandleData* handleData)
    {
        this.handleData = handleData;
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
}
