using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

/// <summary>
/// A chart kernel rendering context, as MarinerContext allocates it (20 bytes).
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 20)]
[NativeCppClass]
public struct NativeHandle
{
}

/// <summary>
/// A chart kernel element, as NativeHandleWrapper allocates it (4 bytes).
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
public struct NativeGrid
{
}
