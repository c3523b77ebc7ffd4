/*
 * Disposable holder of a foo pointer, which it exposes and passes to a native range call.
 */
using System;
using System.Runtime.ExceptionServices;

public unsafe partial class PointerHolder : IDisposable
{
	private foo* pointer;

	public foo* NativePointer => pointer;

	[HandleProcessCorruptedStateExceptions]
	protected virtual void Dispose6(bool disposing)
	{
		if (disposing)
		{
			Release();
			return;
		}
		Release();
	}

	/// <summary>
	/// Passes the two ints through to the native call in the given order, with no check.
	/// </summary>
	public void SetRange(int first, int second)
	{
		Module1.a(pointer, first, second);
	}

	void Destroy()
	{
		Release();
	}

	public void Dispose()
	{
		Dispose6(disposing: true);
		GC.SuppressFinalize(this);
	}
}
