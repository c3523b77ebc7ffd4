using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

/// <summary>
/// Native resource. NativeResource reads Number at +48, Value at +144, the Text std::string at
/// +180 and the flag byte at +208; the state bytes after it are what Module1's queries read.
/// </summary>
[NativeCppClass]
[StructLayout(LayoutKind.Explicit, Size = 216)]
public struct fn7
{
    [FieldOffset(48)] public int Number;
    [FieldOffset(144)] public double Value;
    [FieldOffset(180)] public NativeBuffer Text;
    [FieldOffset(208)] public byte Flag;
    [FieldOffset(209)] public byte Valid;
    [FieldOffset(210)] public byte Open;
    [FieldOffset(211)] public byte Enabled;
    [FieldOffset(212)] public byte Visible;
    [FieldOffset(213)] public byte Ready;
}

/// <summary>Native object behind PointerHolder: the range that SetRange gives it.</summary>
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 8)]
public struct foo
{
    public int First;
    public int Second;
}

/// <summary>Native object behind NativeObject; nothing reads into it.</summary>
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 4)]
public struct fmu
{
}
