public unsafe partial class NativeSensor
{
    /// <summary>Wraps a native sensor; the wrapper frees it when disposed.</summary>
    public NativeSensor(NativeSystemHandle* handle)
    {
        MCppPtr = handle;
    }

    private void Destroy()
    {
        if (MCppPtr != null)
            NativeModule.Delete(MCppPtr);
        MCppPtr = null;
    }
}
