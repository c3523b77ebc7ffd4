using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

public partial class PartitionWriter : IDisposable
{
    private string _originalFilePath;
    private unsafe NativeGridHandle4* _partitionData;

    /// <summary>
    /// Allocates 40 bytes of native memory and constructs the partition in place. If construction
    /// throws, the raw block is freed and the exception rethrown. A null allocation leaves the
    /// handle null.
    /// </summary>
    public unsafe PartitionWriter()
    {
        NativeGridHandle4* ptr = (NativeGridHandle4*)Module1.AllocateObject(40u);
        try
        {
            _partitionData = null;
            if (ptr != null)
            {
                _partitionData = Module1.ConstructPartition(ptr);
            }
        }
        catch (Exception)
        {
            Module1.DeleteObject((void*)ptr);
            throw;
        }
    }

    //Finalize
    ~PartitionWriter()
    { Dispose20(false); }

    /// <summary>
    /// Managed disposal also releases the unmanaged part, so both paths free the native partition.
    /// </summary>
    private void DisposeManagedResources()
    {
        DisposeUnmanagedResources();
    }

    /// <summary>
    /// Returns the native write result. The merger treats false as a grid with no data.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public unsafe bool WriteGrid(SoundingGridDocument grid, int layer)
    {
        return Module1.WritePartition(_partitionData, grid.GridHandle.GetPointer(), layer);
    }

    public unsafe NativeGridHandle4* GetHandle()
    {
        return _partitionData;
    }

    /// <summary>
    /// Only stored here. The merger sets it to the grid's ".partitions" path.
    /// </summary>
    public string FileToDeleteLater
    {
        get { return _originalFilePath; }
        set { _originalFilePath = value; }
    }

    /// <summary>
    /// executes in two distinct scenarios:
    /// 
    /// 1. If disposing is true, the method has been called directly or indirectly by user's code via the Dispose method.
    /// Both managed and unmanaged resources can be disposed
    /// 
    /// 2. if disposing is false, the method has been called by the runtime from inside the finalizer(and you should not
    /// reference other objects). Only unmanaged resources can be disposed.
    /// </summary>
    [HandleProcessCorruptedStateExceptions]
    protected virtual void Dispose20([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        if (disposing)
        {
            DisposeManagedResources();
        }
        else
        {
            DisposeUnmanagedResources();
        }
    }

    public void Dispose()
    {
        Dispose20(true);
        GC.SuppressFinalize(this); // Inhibits callback to finalizer
    }
}
