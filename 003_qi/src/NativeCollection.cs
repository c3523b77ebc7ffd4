public unsafe partial class NativeCollection : System.IDisposable
{
    /// <summary>
    /// Native set pointer that is set only by the constructor; Contains and Remove pass it to
    /// Module1 together with an item's raw handle.
    /// </summary>
    private NativeSetHandle* nativeSet;

    public NativeCollection()
    {
        NativeSetHandle* memory = (NativeSetHandle*) Module1.a(108U);
        // This stays false if Module1.b throws, so the finally block hands the pointer back to the
        // other Module1.b overload and the exception propagates.
        bool constructed = false;
        NativeSetHandle* created;
        try
        {
            if (memory != null)
            {
                created = Module1.b(memory);
            }
            else
            {
                // A null pointer from Module1.a raises no exception and leaves nativeSet null.
                created = null;
            }
            constructed = true;
        }
        finally
        {
            if (!constructed)
                Module1.b((void*) memory);
        }
        // The field is assigned only after the try block completes without throwing.
        this.nativeSet = created;
    }

    private void Destroy() => this.a();

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    public bool Contains(NativeItem item) => Module1.a(this.nativeSet, item.GetHandle());

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    public bool Remove(NativeItem item) => Module1.ua(this.nativeSet, item.GetHandle());

    [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
    protected virtual void DisposeCore(
      [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
    {
        // Both branches call this.a(), so the disposing flag does not change the outcome.
        if (disposing)
        {
            this.a();
        }
        else
        {
            this.a();
        }
    }

    public void Dispose()
    {
        this.DisposeCore(true);
        System.GC.SuppressFinalize((object) this);
    }
}
