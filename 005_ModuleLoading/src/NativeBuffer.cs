using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

/// <summary>
/// Managed wrapper around a native data buffer.
/// </summary>
public unsafe class NativeBuffer: IDisposable
{
    #region Members
    /// <summary>Pointer to the unmanaged memory</summary>
    private NativeBufferData* MCppPtr;
    #endregion
    #region Construction and destruction
    /// <summary>Constructor.</summary>
    public NativeBuffer() {
        // 24 bytes must cover every field read through MCppPtr. HasData reads a 4-byte int at
        // offset 20, which ends exactly at byte 24.
        NativeBufferData* memory = (NativeBufferData*)NativeModule.Allocate(24u);
        bool constructed = false;
        NativeBufferData* ptr;
        try
        {
            // A null allocation leaves MCppPtr null, and Destroy skips a null pointer.
            if (memory != null)
                ptr = NativeModule.ConstructBufferData(memory);
            else
                ptr = null;

            constructed = true;
        }
        finally
        {
            // If ConstructBufferData throws, constructed stays false and the raw allocation is
            // deleted here. On success, ownership passes to MCppPtr.
            if (!constructed)
                NativeModule.Delete(memory);
        }
        MCppPtr = ptr;
    }
    #endregion
    #region Native methods
    private void Reset() {
        Destroy();
    }
    private void Destroy() {
        NativeBufferData* ptr = MCppPtr;
        if (ptr != null) {
            // The destructor runs before the memory is deleted, mirroring the
            // allocate-then-construct order of the constructor.
            NativeModule.DestructBufferData(ptr);
            NativeModule.Delete(ptr);
            MCppPtr = null;
        }
    }
    /// <summary>Returns whether the buffer holds data.</summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public bool HasData() {
        return *(int*)((byte*)MCppPtr + 20) != 0;
    }
    #endregion
    #region Memory management
    /// <summary>Dispose the object</summary>
    /// <param name="disposing">Indicate if dispose is called by the developer (true) or by the garbage collector (false)</param>
    [HandleProcessCorruptedStateExceptions]
    protected virtual void Dispose3([MarshalAs(UnmanagedType.U1)] bool disposing) {
        Destroy();
    }

    /// <summary>Implementation of the IDisposable.Dispose interface</summary>
    public void Dispose() {
        Dispose3(true);
        GC.SuppressFinalize(this);
    }
    #endregion
}
