/*
 * Event arguments carrying the single item added to or removed from a collection.
 */
using System;

namespace Solbetec.Helpers.ObservableCollectionWrappers
{
    public class ItemEventArgs<T> : EventArgs
    {
        public ItemEventArgs(T item)
        {
            Item = item;
        }

        public T Item { get; private set; }
    }
}
