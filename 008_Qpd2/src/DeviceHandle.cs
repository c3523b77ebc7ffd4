public partial class DeviceHandle : System.IDisposable {
    /// <summary>
    /// Native object made by the constructor, or null if the allocation returned null. The native
    /// calls below all receive it.
    /// </summary>
    private unsafe fdt* __impl;

    /// <summary>
    /// Allocates a 52-byte native block and initialises it through the load call with the argument
    /// 450. If that call throws, constructed stays false and the finally block frees the block, so
    /// a failed construction does not keep the memory.
    /// </summary>
    public unsafe DeviceHandle()
        {
            fdt* ptr = (fdt*)Module1.operator_new(52u);
            bool constructed = false;
            fdt* created;
            try
            {
                if (ptr != null)
                {
                    created = Module1.DYNAMIC_QPDF_ALIGNMENT__LOADInternal(ptr, 450);
                }
                else
                {
                    created = null;
                }
                constructed = true;
            }
            finally
            {
                if (!constructed)
                {
                    Module1.operator_delete((void*)ptr);
                }
            }
            this.__impl = created;
        }
    private void ReleaseResources()
        {
            this.Release();
        }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    public unsafe bool TryRelease()
    {
        // With no native object, this returns false and makes no native call.
        if (this.__impl == null)
        {
            return false;
        }
        // The internal unload runs only after Unload reports success; otherwise the method returns
        // false.
        if (Module1.DYNAMIC_QPDF_ALIGNMENT_Unload(this.__impl))
        {
            Module1.DYNAMIC_QPDF_ALIGNMENT__UNLOADInternal(this.__impl);
            return true;
        }
        return false;
    }
    public unsafe uint WorldAlignmentHandle
    {
        get
        {
            return Module1.DYNAMIC_QPDF_ALIGNMENT_WorldAlignmentHandle_get(this.__impl);
        }
    }
    public unsafe fdt* GetHandle()
    {
        return this.__impl;
    }

    /// <summary>
    /// Both branches end in Release, so the disposing flag does not change what gets released.
    /// </summary>
    protected virtual void Dispose5([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                this.ReleaseResources();
            }
            else
            {
                this.Release();
            }
        }
    public void Dispose()
        {
            this.Dispose5(true);
            System.GC.SuppressFinalize(this);
        }
}
