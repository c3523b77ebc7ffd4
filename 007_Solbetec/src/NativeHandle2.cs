/*
 * A 16-byte sequential native-layout value type with a static Release hook that takes the instance
 * by pointer.
 */
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using Solbetec.SharedFiles.Qpd;
using Solbetec.Geometry;


[StructLayout(LayoutKind.Sequential, Size = 16)]
[System.Runtime.CompilerServices.NativeCppClass]
internal unsafe struct NativeHandle2 {
	[System.Runtime.CompilerServices.SpecialName]
	public static void Release(NativeHandle2* @this) {
	}
}
