/*
 * Native-layout value type with a static Assign hook taking the destination and the source by
 * pointer.
 */
using Solbetec.SharedFiles.Qpd;

[System.Runtime.CompilerServices.NativeCppClass]
internal unsafe struct NativePair {
	[System.Runtime.CompilerServices.SpecialName]
	public static void Assign(NativePair* @this, NativePair* rhs) {
	}
}
