using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

/// <summary>Native render options: image width and height at +12/+16, background ARGB at +44.</summary>
[NativeCppClass]
[StructLayout(LayoutKind.Explicit, Size = 48)]
public struct cue
{
    [FieldOffset(12)] public int Width;
    [FieldOffset(16)] public int Height;
    [FieldOffset(44)] public int Background;
}

/// <summary>
/// A vector of 48-byte bands: 32-bit pointers to the first, past the last and past the storage.
/// </summary>
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 12)]
public struct cux
{
    public int Begin;
    public int End;
    public int Capacity;
}

/// <summary>Native band list: its bands at +8.</summary>
[NativeCppClass]
[StructLayout(LayoutKind.Explicit, Size = 20)]
public struct cun
{
    [FieldOffset(8)] public cux Bands;

    /// <summary>One band as ColorBand reads it: bounds, then the lower and upper RGB.</summary>
    [NativeCppClass]
    [StructLayout(LayoutKind.Explicit, Size = 48)]
    public struct a
    {
        [FieldOffset(0)] public double Lower;
        [FieldOffset(8)] public double Upper;
        [FieldOffset(16)] public byte LowerRed;
        [FieldOffset(17)] public byte LowerGreen;
        [FieldOffset(18)] public byte LowerBlue;
        [FieldOffset(19)] public byte UpperRed;
        [FieldOffset(20)] public byte UpperGreen;
        [FieldOffset(21)] public byte UpperBlue;
    }
}

/// <summary>Native value range of a band list.</summary>
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 16)]
public struct cv3
{
    public double Minimum;
    public double Maximum;
}

/// <summary>Native data type tag of a band list: 0 other, 1 int, 2 DateTime, at +8.</summary>
[NativeCppClass]
[StructLayout(LayoutKind.Explicit, Size = 12)]
public struct cv4
{
    [FieldOffset(8)] public int Type;
}
