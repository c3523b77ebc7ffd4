/*
 * Managed view over an fn7 native record, reading its fields at fixed byte offsets.
 */
using System;
using System.Runtime.ExceptionServices;

public unsafe partial class NativeResource : IDisposable
{
    private fn7* handle;

    void Destroy()
    {
        Release();
    }

    /// <summary>
    /// Skips the call when the handle is null; the field is left unchanged.
    /// </summary>
    public void FreeHandle()
    {
        fn7* current = handle;
        if (current != null)
        {
            Module1.f(current);
        }
    }

    public bool IsValid => Module1.a(handle);

    /// <summary>
    /// The byte at offset 208 counts as set when it is non-zero.
    /// </summary>
    public bool IsFlagSet => *((byte*)handle + 208) != 0;

    public bool IsOpen => Module1.b(handle);

    public bool IsReady => Module1.g(handle);

    public bool IsEnabled => Module1.c(handle);

    public bool IsVisible => Module1.d(handle);

    /// <summary>
    /// The bytes from offset 180 are read as a NativeBuffer and turned into a managed string.
    /// </summary>
    public string Text => NativeStringHelper.ToManagedString((NativeBuffer*)((byte*)handle + 180));

    /// <summary>
    /// Offset 144 holds a double, and offset 48 below holds an int.
    /// </summary>
    public double Value => *(double*)((byte*)handle + 144);

    public int Number => *(int*)((byte*)handle + 48);

    public fn7* NativePointer => handle;

    [HandleProcessCorruptedStateExceptions]
    protected virtual void Dispose3(bool disposing)
    {
        if (disposing)
        {
            Release();
            return;
        }

        Release();
    }

    public void Dispose()
    {
        Dispose3(disposing: true);
        GC.SuppressFinalize(this);
    }
}
