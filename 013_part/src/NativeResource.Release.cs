public unsafe partial class NativeResource
{
    /// <summary>Wraps a native resource; the wrapper frees it when disposed.</summary>
    public NativeResource(fn7* handle)
    {
        this.handle = handle;
    }

    private void Release()
    {
        FreeHandle();
        handle = null;
    }
}
