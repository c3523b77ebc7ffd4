using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

#region FeatureFlags
/// <summary>
/// Base class for managed wrappers of unmanaged memory.
/// </summary>
internal class FeatureFlags
{
    /// <summary>
    /// Static and mutable, so one value is shared by every NativeStringBuffer and UnmanagedString
    /// instance.
    /// </summary>
    public static bool Enabled = true;
}
#endregion

#region DisposableList
/// <summary>
/// Helper class for managed resource cleanup.
/// </summary>
internal class DisposableList: IDisposable
{
    internal readonly LinkedList<object> Items = new LinkedList<object>();

    private void CleanupObjects()
    {
        // Items that do not implement IDisposable are skipped. The rest are disposed in list
        // order, first to last.
        foreach (object index in Items) {
            IDisposable disposable = index as IDisposable;
            if (disposable != null)
                disposable.Dispose();
        }
    }

    /// <summary>Dispose the object</summary>
    /// <param name="disposing">Indicate if dispose is called by the developer (true) or by the garbage collector (false)</param>
    protected virtual void Dispose4([MarshalAs(UnmanagedType.U1)] bool disposing) {
        // Listed objects are disposed only on an explicit call, because during finalization they
        // may already have been finalized themselves.
        if (disposing)
            CleanupObjects();
    }

    public void Dispose() {
        Dispose4(true);
        GC.SuppressFinalize(this);
    }
}
#endregion
#region NativeStringBuffer
/// <summary>
/// Wraps a pointer so that we may manage the memory buffer it represents.
/// </summary>
internal class NativeStringBuffer: FeatureFlags, IDisposable
{
    private unsafe sbyte* buffer;

    private unsafe void Release()
    {
        NativeModule.Free(buffer);
    }

    private unsafe void Cleanup()
    {
        NativeModule.Free(buffer);
    }

    [HandleProcessCorruptedStateExceptions]
    protected virtual unsafe void Dispose5([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        if (disposing)
            NativeModule.Free(buffer);
        else
            Cleanup();
    }

    public void Dispose()
    {
        Dispose5(true);
        GC.SuppressFinalize(this);
    }
}
#endregion
#region UnmanagedString
/// <summary>
/// Wraps a buffer pointer for C++ Unicode string arguments so that we may manage the memory buffer.
/// </summary>
internal class UnmanagedString: FeatureFlags, IDisposable
{
    private IntPtr pString;

    public unsafe UnmanagedString(char** pChar, string s)
    {
        // StringToHGlobalUni copies s into unmanaged memory as a null-terminated UTF-16 string.
        // The pointer handed back through pChar stays valid until Cleanup frees it.
        pString = Marshal.StringToHGlobalUni(s);
        *pChar = (char*)pString.ToPointer();
    }

    private void Release()
    {
        Cleanup();
    }

    private void Cleanup()
    {
        // A null s makes StringToHGlobalUni return IntPtr.Zero, so this check also covers a null
        // input string.
        if (pString != IntPtr.Zero) {
            Marshal.FreeHGlobal(pString);
            pString = IntPtr.Zero;
        }
    }

    [HandleProcessCorruptedStateExceptions]
    protected virtual void Dispose6([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        Cleanup();
    }

    public void Dispose()
    {
        Dispose6(true);
        GC.SuppressFinalize(this);
    }
}
#endregion
