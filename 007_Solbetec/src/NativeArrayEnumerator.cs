/*
 * Steps an index over a native list, using the int at byte offset 48 as the exclusive upper bound;
 * Reset returns to -1.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;

internal partial class NativeArrayEnumerator : IEnumerator
{
	private unsafe NativeList* list;

	private int position;

	public unsafe NativeArrayEnumerator(NativeList* nativeList)
	{
		list = nativeList;
		position = -1;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public virtual unsafe bool MoveNext()
	{
		int next = position + 1;
		position = next;
		return next < *(int*)((nint)list + 48);
	}

	public virtual void Reset()
	{
		position = -1;
	}
}
