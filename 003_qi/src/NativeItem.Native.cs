public partial class NativeItem
{
    /// <summary>Wraps a native item; the wrapper frees it when disposed.</summary>
    public unsafe NativeItem(NativeHandle* handle)
    {
        this.handle = handle;
    }

    private unsafe void a()
    {
        if (this.handle != null)
            Module1.Delete(this.handle);
        this.handle = null;
    }
}
