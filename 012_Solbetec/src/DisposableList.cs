/*
 * Keeps objects in a linked list and, on Dispose, walks it from first to last node, disposing each
 * element that implements IDisposable and skipping the rest; the list is not cleared afterwards.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

internal class DisposableList : IDisposable
{
    internal readonly LinkedList<object> items = new LinkedList<object>();

    public DisposableList()
    {
    }

    private void DisposeItems()
    {
        LinkedListNode<object> linkedListNode = this.items.First;
        while (linkedListNode != null)
        {
            IDisposable disposable = linkedListNode.Value as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
            linkedListNode = linkedListNode.Next;
        }
    }

    /// <summary>
    /// Only the true path touches the items; a false call does nothing.
    /// </summary>
    protected virtual void Dispose2([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        if (disposing)
        {
            this.DisposeItems();
        }
    }

    public void Dispose()
    {
        this.Dispose2(true);
        GC.SuppressFinalize(this);
    }
}
