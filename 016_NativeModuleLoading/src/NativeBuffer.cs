/*
 * A 24-byte sequential struct handled only through raw pointers: Initialize zeroes the ints at
 * byte offsets 16 and 20, then makes two Module1 calls, the second with the source; Clear makes
 * one.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 24)]
[UnsafeValueType]
[NativeCppClass]
internal struct NativeBuffer
{
	[global::System.Runtime.CompilerServices.SpecialName]
	public unsafe static void Initialize(NativeBuffer* buffer, NativeBuffer* source)
	{
		*(int*)((byte*)buffer + 16) = 0;
		*(int*)((byte*)buffer + 20) = 0;
		Module1.a(buffer, false, 0u);
		Module1.a(buffer, source, 0u, uint.MaxValue);
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public unsafe static void Clear(NativeBuffer* buffer)
	{
		Module1.a(buffer, true, 0u);
	}
}
