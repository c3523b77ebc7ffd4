/*
 * Turns the collection-changed notifications of an observable collection into one ItemAdded or
 * ItemRemoved event per item. A snapshot of the known items is taken at construction and refreshed
 * after each notification, so a reset that carries no old items can still report which items
 * disappeared. Subscribing to the collection starts in the constructor and ends on Dispose.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

namespace Solbetec.Helpers.ObservableCollectionWrappers
{
    public class CollectionAddRemoveEvents<T> : IDisposable
    {
        private bool disposed;
        private INotifyCollectionChanged notifyCollectionChanged;
        /// <summary>
        /// Snapshot of the items as of the last handled notification; it is only read for a reset
        /// without OldItems.
        /// </summary>
        private List<T> knownItems;
        public event EventHandler<ItemEventArgs<T>> ItemAdded;
        public event EventHandler<ItemEventArgs<T>> ItemRemoved;

        /// <summary>
        /// Both constructors keep the collection as the sequence to read and as the notification
        /// source, and take the snapshot before subscribing.
        /// </summary>
        public CollectionAddRemoveEvents(ObservableCollection<T> collection)
        {
            Collection = collection;
            knownItems = collection.ToList();
            notifyCollectionChanged = collection;
            ListenCollectionChanged();
        }

        public CollectionAddRemoveEvents(ReadOnlyObservableCollection<T> collection)
        {
            Collection = collection;
            knownItems = collection.ToList();
            notifyCollectionChanged = collection;
            ListenCollectionChanged();
        }

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Unsubscribes only once; later calls return at once. The collection itself is left
        /// untouched.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposed)
                return;

            if (disposing)
            {
                notifyCollectionChanged.CollectionChanged -= OnCollectionChanged;
            }
            disposed = true;
        }

        public IEnumerable<T> Collection { get; private set; }

        private void ListenCollectionChanged()
        {
            notifyCollectionChanged.CollectionChanged += OnCollectionChanged;
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Move actions match no case, so they raise no events, but the snapshot below is still
            // refreshed.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    if (e.NewItems != null)
                    {
                        AddItems(e.NewItems.Cast<T>());
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    if (e.OldItems != null)
                    {
                        RemoveItems(e.OldItems.Cast<T>());
                    }
                    break;
                // A replace is reported as removals of the old items followed by additions of the
                // new ones.
                case NotifyCollectionChangedAction.Replace:
                    if (e.OldItems != null)
                    {
                        RemoveItems(e.OldItems.Cast<T>());
                    }
                    if (e.NewItems != null)
                    {
                        AddItems(e.NewItems.Cast<T>());
                    }
                    break;
                // A reset raises removals for the args' OldItems; without them, ItemRemoved is
                // raised for each previously known item no longer in the collection.
                case NotifyCollectionChangedAction.Reset:
                    if (e.OldItems != null)
                    {
                        RemoveItems(e.OldItems.Cast<T>());
                    }
                    else
                    {
                        // ToList runs the filter once, before any handler runs, so handlers see a
                        // fixed list. Example: known {a, b, c}, collection now {c}, so ItemRemoved
                        // is raised for a and then b.
                        RemoveItems(knownItems.Where(item => !Collection.Contains(item)).ToList());
                    }
                    break;
            }
            // Refreshing after every action keeps the snapshot in step with the collection for the
            // next reset.
            knownItems = Collection.ToList();
        }

        private void AddItems(IEnumerable<T> items)
        {
            foreach (var item in items)
            {
                OnItemAdded(item);
            }
        }

        private void RemoveItems(IEnumerable<T> items)
        {
            foreach (var item in items)
            {
                OnItemRemoved(item);
            }
        }

        /// <summary>
        /// Handlers receive this wrapper as sender, not the collection.
        /// </summary>
        private void OnItemAdded(T item)
        {
            if (ItemAdded != null)
                ItemAdded(this, new ItemEventArgs<T>(item));
        }

        private void OnItemRemoved(T item)
        {
            if (ItemRemoved != null)
                ItemRemoved(this, new ItemEventArgs<T>(item));
        }
    }
}
