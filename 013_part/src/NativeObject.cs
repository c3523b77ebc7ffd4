/*
 * Disposable wrapper around an fmu pointer that subclasses read through NativePointer.
 */
using System;
using System.Runtime.ExceptionServices;

public unsafe partial class NativeObject : IDisposable
{
	protected fmu* pointer;

	public NativeObject()
	{
	}

	private void Destroy()
	{
		Release();
	}

	public fmu* NativePointer => pointer;

	[HandleProcessCorruptedStateExceptions]
	protected virtual void Dispose2(bool disposing)
	{
		if (disposing)
		{
			Release();
			return;
		}
		Release();
	}

    /// <summary>
    /// Disposing runs Dispose2(true) first; finalization is then suppressed.
    /// </summary>
    public void Dispose()
	{
		Dispose2(disposing: true);
		GC.SuppressFinalize(this);
	}
}
