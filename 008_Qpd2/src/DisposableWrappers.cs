/// <summary>
/// Disposable helpers for native interop. DisposableList disposes each IDisposable it holds.
/// NativeBuffer frees a native buffer through Module1.delete. UnmanagedString owns an unmanaged
/// UTF-16 copy of a string and writes its address into a caller's pointer. Each Dispose calls its
/// virtual worker with true and then suppresses finalization. DisposableBase carries a static
/// AllowFree flag, true by default, that all subclasses share.
/// </summary>
internal class DisposableBase{
public DisposableBase()
        {
        }
public static bool AllowFree = true;

}

internal class DisposableList : System.IDisposable {
    internal readonly System.Collections.Generic.LinkedList<object> items = new System.Collections.Generic.LinkedList<object>();

    private void DisposeItems()
            {
                // Items that do not implement IDisposable are skipped. The list itself is not
                // emptied.
                foreach (object item in this.items)
                {
                    System.IDisposable disposable = item as System.IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }
            }
    protected virtual void Dispose2([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                this.DisposeItems();
            }
        }
    public void Dispose()
        {
            this.Dispose2(true);
            System.GC.SuppressFinalize(this);
        }
}

internal class NativeBuffer : DisposableBase, System.IDisposable {
    private unsafe sbyte* __map;

    private unsafe void ReleaseBuffer()
        {
            Module1.delete((void*)this.__map);
            // The pointer is set to null after the delete, so the object no longer holds the freed
            // address.
            this.__map = null;
        }
    protected virtual unsafe void Dispose3([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
    {
        this.ReleaseBuffer();
    }
    public void Dispose()
        {
            this.Dispose3(true);
            System.GC.SuppressFinalize(this);
        }
}

internal class UnmanagedString : DisposableBase, System.IDisposable {
    private nint __name;

    /// <summary>
    /// Copies text into unmanaged memory with StringToHGlobalUni and stores that address in
    /// *target. The pointer stays valid only until this object is disposed.
    /// </summary>
    public unsafe UnmanagedString(char** target, string text) {
        nint intPtr = System.Runtime.InteropServices.Marshal.StringToHGlobalUni(text);
        __name = intPtr;
        *target = (char*)((System.IntPtr)__name).ToPointer();
    }

    private void FreeName()
        {
            // The zero check makes repeated disposal harmless, because only the first call frees
            // the memory.
            if (__name != System.IntPtr.Zero)
            {
                System.Runtime.InteropServices.Marshal.FreeHGlobal(__name);
                __name = System.IntPtr.Zero;
            }
        }
    protected virtual void Dispose4([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
    {
        this.FreeName();
    }
    public void Dispose()
        {
            this.Dispose4(true);
            System.GC.SuppressFinalize(this);
        }
}
