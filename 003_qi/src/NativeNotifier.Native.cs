public partial class NativeNotifier
{
    /// <summary>
    /// Creates the native notifier and hands it OnNativeNotified as its callback; the GCHandle keeps
    /// the delegate alive while native code holds its function pointer.
    /// </summary>
    public unsafe NativeNotifier()
    {
        NativeHandleCallback callback = this.OnNativeNotified;
        this.callbackHandle = System.Runtime.InteropServices.GCHandle.Alloc(callback);
        NativeNotifierHandle* memory = (NativeNotifierHandle*) Module1.a((uint) sizeof(NativeNotifierHandle));
        this.notifier = Module1.c(memory, System.Runtime.InteropServices.Marshal.GetFunctionPointerForDelegate(callback));
    }

    private unsafe void b()
    {
        if (this.notifier != null)
            Module1.Delete(this.notifier);
        this.notifier = null;
        if (this.callbackHandle.IsAllocated)
            this.callbackHandle.Free();
    }
}
