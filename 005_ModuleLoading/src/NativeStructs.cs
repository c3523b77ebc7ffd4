using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

/// <summary>
/// Native time value: the day as a Modified Julian Day at +4 and the seconds of that day at +8
/// (-1 or less: not set).
/// </summary>
[NativeCppClass]
[StructLayout(LayoutKind.Explicit, Size = 16)]
public struct NativeTimeStruct
{
    [FieldOffset(4)] public int Day;
    [FieldOffset(8)] public double Seconds;
}

/// <summary>Native data buffer: the size of the data it holds at +20.</summary>
[NativeCppClass]
[StructLayout(LayoutKind.Explicit, Size = 24)]
internal struct NativeBufferData
{
    [FieldOffset(20)] public int Length;
}

/// <summary>A sensor's header (at +4 of the sensor): whether the device sent a valid one.</summary>
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 16)]
internal struct NativeHeader
{
    public byte Valid;
}

/// <summary>A sensor's settings block (at +216 of the sensor).</summary>
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 40)]
internal struct NativeSettings
{
}

/// <summary>
/// Native sensor: header at +4 and settings at +216 as NativeSensor reads them, with the state the
/// device reports in between.
/// </summary>
[NativeCppClass]
[StructLayout(LayoutKind.Explicit, Size = 256)]
public struct NativeSystemHandle
{
    [FieldOffset(4)] internal NativeHeader Header;
    [FieldOffset(20)] public byte Enabled;
    [FieldOffset(21)] public byte Open;
    [FieldOffset(22)] public byte Running;
    [FieldOffset(24)] public int Count;
    [FieldOffset(28)] public int Channels;
    [FieldOffset(32)] public long Modes;
    [FieldOffset(216)] internal NativeSettings Settings;
}

/// <summary>Native end of a NativeEventSource: the callback that carries its messages.</summary>
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct NativeEventData
{
    public IntPtr Callback;
}

/// <summary>What NativeEventSource.MCppPtr hands out: its native event data, opaque.</summary>
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 8)]
public struct NativeSnapshot
{
}

/// <summary>The native channel and mode numbers; SensorChannel and SensorMode cast straight to them.</summary>
internal static class SensorConstants
{
    internal enum ChannelType
    {
    }

    internal enum ModeType
    {
    }
}
