/*
 * A 24-byte native-layout value whose lifetime hooks go through Module1. Initialize tidies a fresh
 * buffer with true. CopyFrom clears the two ints in the last 8 bytes, tidies with false, then
 * assigns rhs's contents from position 0 with uint.MaxValue as the count.
 */
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using Solbetec.SharedFiles.Qpd;


[StructLayout(LayoutKind.Sequential, Size = 24)]
[System.Runtime.CompilerServices.NativeCppClass]
[System.Runtime.CompilerServices.UnsafeValueType]
public unsafe struct NativeBuffer {
	[System.Runtime.CompilerServices.SpecialName]
	public static void CopyFrom(NativeBuffer* @this, NativeBuffer* rhs) {
		((int*)@this)[4]= 0;
		((int*)@this)[5]= 0;
		Module1.TidyBuffer(@this, false, 0u);
		Module1.AssignFromRange(@this, rhs, 0u, uint.MaxValue);
	}
	[System.Runtime.CompilerServices.SpecialName]
	public static void Initialize(NativeBuffer* @this) {
		Module1.TidyBuffer(@this, true, 0u);
	}
}
