/*
 * Wraps a native scene-node pointer. SceneDocument keeps one of these as RootObject and a list of
 * them in Objects.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

public class NativeObjectWrapper : IDisposable
{
    private unsafe NativeSceneNode* node;

    public unsafe NativeObjectWrapper(NativeSceneNode* node)
    {
        this.node = node;
    }

    public unsafe NativeSceneNode* GetNativeHandle()
    {
        return this.node;
    }

    /// <summary>
    /// There is no body, so Dispose leaves the node pointer untouched.
    /// </summary>
    [HandleProcessCorruptedStateExceptions]
    protected virtual void DisposeCore([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
    }

    public void Dispose()
    {
        this.DisposeCore(true);
        GC.SuppressFinalize(this);
    }
}
