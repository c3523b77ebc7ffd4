/*
 * Collects any objects in a linked list. When disposed with true, it calls Dispose on each entry
 * that implements IDisposable, going from the first node to the last.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

internal class DisposableList : IDisposable
{
    /// <summary>
    /// Accepts any object; entries that are not IDisposable stay in the list and are skipped on
    /// disposal. The list is never cleared, so a second Dispose disposes the same entries again.
    /// </summary>
    internal readonly LinkedList<object> Disposables = new LinkedList<object>();

    public DisposableList()
    {
    }

    /// <summary>
    /// The MoveNext check before the do loop turns an empty list into a no-op, and the as cast lets
    /// null and non-disposable entries pass without error.
    /// </summary>
    private void DeleteColumns()
    {
        LinkedList<object>.Enumerator enumerator = this.Disposables.GetEnumerator();
        if (enumerator.MoveNext())
        {
            do
            {
                IDisposable disposable = enumerator.Current as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
            while (enumerator.MoveNext());
        }
    }

    /// <summary>
    /// A false argument leaves the entries untouched.
    /// </summary>
    protected virtual void Dispose2([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        if (disposing)
        {
            this.DeleteColumns();
        }
    }

    public void Dispose()
    {
        this.Dispose2(true);
        GC.SuppressFinalize(this);
    }

    public class Marker
    {
        public Marker()
        {
        }
    }

    public class Sentinel
    {
        public Sentinel()
        {
        }
    }

    public class Token
    {
        public Token()
        {
        }
    }
}
