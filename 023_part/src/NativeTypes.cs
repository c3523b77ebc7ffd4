using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

// The native half's objects as the wrappers see them (x86 layouts, 32-bit pointers). A vector is
// three pointers: begin, end and end of storage, each element a 4-byte pointer.

/// <summary>A geometry object: +4 the vector of its element objects.</summary>
[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
public struct NativeObjectHandle
{
}

/// <summary>A list of objects: +4 the vector of the objects.</summary>
[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
public struct NativeListHeader
{
}

/// <summary>A vector's begin and end.</summary>
[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
public struct NativeRange
{
}

/// <summary>A 2x3 matrix of doubles, column by column.</summary>
[StructLayout(LayoutKind.Sequential, Size = 48)]
[NativeCppClass]
public struct NativeBufferData
{
}

/// <summary>A topology: +4 the vector of its layers.</summary>
[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
public struct NativeTopology
{
}

/// <summary>A layer: +0 its primary scene node, +4 its secondary one.</summary>
[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
public struct NativeLayer
{
}

/// <summary>A scene node: +248 its viewport.</summary>
[StructLayout(LayoutKind.Sequential, Size = 296)]
[NativeCppClass]
public struct NativeSceneNode
{
}

/// <summary>A viewport: X, Y and Z at +24, +32 and +40.</summary>
[StructLayout(LayoutKind.Sequential, Size = 48)]
[NativeCppClass]
public struct NativeViewportData
{
}

/// <summary>
/// A shape: +0 its flags, +4 its topology, +20 attached (1) or not (0), +24, +32 and +40 its X, Y
/// and Z scale factors.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 48)]
[NativeCppClass]
public struct NativeShapeData
{
}

[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
public struct NativeShapeRef
{
}

[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
public struct NativeCurveRef
{
}

[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
public struct NativeSurfaceRef
{
}

[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
public struct NativeSolidRef
{
}

[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
public struct NativeSketchRef
{
}

[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
public struct NativeBodyRef
{
}
