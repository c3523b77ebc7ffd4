using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

/// <summary>
/// Native item: Unix seconds at +8, state at +16 and its strings at +20, as NativeItem reads them.
/// </summary>
[NativeCppClass]
[StructLayout(LayoutKind.Explicit, Size = 32)]
public struct NativeHandle
{
    [FieldOffset(8)] public double Time;
    [FieldOffset(16)] public int State;
    [FieldOffset(20)] internal NativeStringList Values;
}

/// <summary>
/// A vector of 24-byte std::strings (NativeRecord): 32-bit pointers to the first element, past the
/// last and past the storage.
/// </summary>
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 12)]
internal struct NativeStringList
{
    public int Begin;
    public int End;
    public int Capacity;
}

/// <summary>
/// The 108-byte native item set; it keeps the items' addresses in a vector of 32-bit pointers at +0.
/// </summary>
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 108)]
internal struct NativeSetHandle
{
    public int Begin;
    public int End;
    public int Capacity;
}

/// <summary>
/// The native side of a notifier's subscription: the callback it fires and, at +48, whether it is
/// attached to the notification producer.
/// </summary>
[NativeCppClass]
[StructLayout(LayoutKind.Explicit, Size = 56)]
internal struct NativeEventSource
{
    [FieldOffset(0)] public IntPtr Callback;
    [FieldOffset(48)] public byte Attached;
}

/// <summary>
/// Native notifier: its event source at +24 (so the attached byte is at +72, where IsAttached reads it).
/// </summary>
[NativeCppClass]
[StructLayout(LayoutKind.Explicit, Size = 80)]
internal struct NativeNotifierHandle
{
    [FieldOffset(24)] public NativeEventSource Source;
}
