public partial class NativeNotifier : System.IDisposable
{
    /// <summary>
    /// Backing delegate for Notified; readers copy it to a local before the null check, so a
    /// concurrent remove cannot null it between the check and the call.
    /// </summary>
    private NativeItemHandler notified;

    private unsafe NativeNotifierHandle* notifier;

    private System.Runtime.InteropServices.GCHandle callbackHandle;

    private void Destroy() => this.b();

    /// <summary>
    /// Attach and Detach pass the same embedded NativeEventSource, 24 bytes into the native
    /// notifier, to Module1.b and Module1.a respectively.
    /// </summary>
    public unsafe void Attach() => Module1.b((NativeEventSource*) ((long) this.notifier + 24L));

    public unsafe void Detach() => Module1.a((NativeEventSource*) ((long) this.notifier + 24L));

    public unsafe bool IsAttached
    {
        // A single byte at offset 72 is read, and any nonzero value counts as attached.
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        get => *(byte*) ((long) this.notifier + 72L) != (byte) 0;
    }

    public event NativeItemHandler Notified
    {
        // Synchronized locks on the instance, so concurrent add and remove calls cannot lose a
        // delegate while combining or removing.
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        add => this.notified = (NativeItemHandler) System.Delegate.Combine((System.Delegate) this.notified, (System.Delegate) value);
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        remove => this.notified = (NativeItemHandler) System.Delegate.Remove((System.Delegate) this.notified, (System.Delegate) value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    protected void OnNotified(NativeItem item)
    {
        NativeItemHandler handler = this.notified;
        if (handler == null)
            return;
        handler(item);
    }

    /// <summary>
    /// Matches NativeHandleCallback's signature and builds a new NativeItem for every call, even
    /// when there are no subscribers.
    /// </summary>
    private unsafe void OnNativeNotified(NativeHandle* handle)
    {
        NativeItem item = new NativeItem(handle);
        NativeItemHandler handler = this.notified;
        if (handler != null)
            handler(item);
    }

    [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
    protected virtual void DisposeCore(
      [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
    {
        if (disposing)
        {
            this.b();
        }
        else
        {
            this.b();
        }
    }

    public void Dispose()
    {
        this.DisposeCore(true);
        System.GC.SuppressFinalize((object) this);
    }
}
