/*
 * Owns a native document-core pointer and a root-node pointer, plus a SceneDocument exposed
 * through Scene.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

public partial class NativeDocument : IDisposable
{
    private unsafe NativeDocumentCore* core;
    private unsafe NativeSceneNode* rootNode;
    private SceneDocument scene;

    public SceneDocument Scene { get { return this.scene; } }

    [HandleProcessCorruptedStateExceptions]
    protected virtual void DisposeCore([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        // Both branches call ReleaseNative, so cleanup is the same whether disposing is true or
        // false.
        if (!disposing)
        {
            this.ReleaseNative();
        }
        else
        {
            this.ReleaseNative();
        }
    }

    public void Dispose()
    {
        this.DisposeCore(true);
        GC.SuppressFinalize(this);
    }
}
