public partial class NativeItem : System.IDisposable
{
    /// <summary>
    /// Raw pointer that the properties read at fixed byte offsets; GetHandle returns it unchanged
    /// so NativeCollection can look items up.
    /// </summary>
    private unsafe NativeHandle* handle;

    private void Destroy() => this.a();

    /// <summary>
    /// Reads a double at offset 8 as seconds since the Unix epoch in UTC, so 86400.0 becomes
    /// 1970-01-02 00:00 UTC.
    /// </summary>
    public unsafe System.DateTime Time => UnixTimeConverter.FromUnixSeconds(*(double*) ((long) this.handle + 8L));

    /// <summary>
    /// Casts the int at offset 16 directly, so a value outside 0–6 still yields a NativeState
    /// without error.
    /// </summary>
    public unsafe NativeState State => (NativeState) (*(int*) ((long) this.handle + 16L));

    /// <summary>
    /// Passes the address 20 bytes into the handle, not a value read from there.
    /// </summary>
    public unsafe System.Collections.Generic.List<string> Values => UnixTimeConverter.a((NativeStringList*) ((long) this.handle + 20L));

    public unsafe NativeHandle* GetHandle() => this.handle;

    [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
    protected virtual void DisposeCore(
      [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
    {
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
