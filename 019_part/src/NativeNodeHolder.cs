/*
 * Wraps the native node-data pointer received in the constructor and exposes it through NodeData,
 * which is hidden from designer property grids. Dispose calls DisposeCore(true), which reaches
 * ReleaseManaged; passing false reaches ReleaseUnmanaged.
 */
using System;
using System.ComponentModel;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

public class NativeNodeHolder : IDisposable
{
    private unsafe NativeNodeData* nodeData;

    public unsafe NativeNodeHolder(NativeNodeData* nodeData)
    {
        this.nodeData = nodeData;
    }

    private void ReleaseManaged()
    {
    }

    private void ReleaseUnmanaged()
    {
    }

    /// <summary>
    /// Returns the pointer the constructor stored, not a copy of the node data.
    /// </summary>
    [Browsable(false)]
    public unsafe NativeNodeData* NodeData
    {
        get
        {
            return this.nodeData;
        }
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
