/*
 * Pairs a CadDocument with a new EntityIndex exposed through Index; Dispose calls the empty
 * virtual DisposeCore with true, then suppresses finalization.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

[Obsolete()]
public class DisposableWrapper : IDisposable
{
	private CadDocument cadDocument;

	private EntityIndex entityIndex;

	public DisposableWrapper(CadDocument document)
	{
		cadDocument = document;
		entityIndex = new EntityIndex();
	}

	public EntityIndex Index
	{
		get
		{
			return entityIndex;
		}
	}

	[HandleProcessCorruptedStateExceptions()]
	protected virtual void DisposeCore([MarshalAs(UnmanagedType.U1)] bool disposing)
	{
	}

	public void Dispose()
	{
		DisposeCore(true);
		GC.SuppressFinalize(this);
	}
}
