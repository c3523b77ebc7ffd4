/*
 * Keeps a linked list of arbitrary objects. When disposed, it calls Dispose on each object that
 * implements IDisposable, in list order, and skips the rest.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

internal class DisposableList : IDisposable
{
	internal readonly LinkedList<object> Items = new LinkedList<object>();

	private void DisposeItems()
	{
		LinkedList<object>.Enumerator enumerator = this.Items.GetEnumerator();
		if (enumerator.MoveNext())
		{
			do
			{
				IDisposable item = enumerator.Current as IDisposable;
				if (item != null)
				{
					item.Dispose();
				}
			}
			while (enumerator.MoveNext());
		}
	}

	protected virtual void ReleaseResources([MarshalAs(UnmanagedType.U1)] bool disposing)
	{
		if (disposing)
		{
			// Items are not removed, so a second Dispose disposes the same objects again.
			this.DisposeItems();
		}
	}

	public void Dispose()
	{
		this.ReleaseResources(true);
		GC.SuppressFinalize(this);
	}
}
