using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

/// <summary>
/// A 12-byte sequential native struct whose static Initialize has an empty body.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 12), NativeCppClass]
internal struct NativeBlockSecond
{
	[SpecialName]
	public unsafe static void Initialize(NativeBlockSecond* block)
	{
	}
}
