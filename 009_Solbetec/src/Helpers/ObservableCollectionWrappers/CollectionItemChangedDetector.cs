/*
 * Gathers property changes, additions and removals of an observable collection's items into
 * batches raised as one ItemsChanged event. It subscribes to PropertyChanged on each item present
 * at construction and on each item later reported added, and unsubscribes from items reported
 * removed. Between BeginUpdate and EndUpdate records only pile up in a pending list, and EndUpdate
 * or NotifyItemsChanged raises them together; outside an update each record is raised as soon as
 * it arrives.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace Solbetec.Helpers.ObservableCollectionWrappers
{
    public class CollectionItemChangedDetector<T> : IDisposable
        where T : INotifyPropertyChanged
    {
        private bool disposed;
        public event EventHandler<CollectionItemChangedEventArgs<T>> ItemsChanged;

        public IEnumerable<T> Collection { get; private set; }
        public CollectionAddRemoveEvents<T> IndividualAddRemoveEvents { get; private set; }

        /// <summary>
        /// Not read by this class; free for callers to use.
        /// </summary>
        public object Tag { get; set; }

        public CollectionItemChangedDetector(ObservableCollection<T> collection)
            : this(new CollectionAddRemoveEvents<T>(collection))
        {
        }

        public CollectionItemChangedDetector(ReadOnlyObservableCollection<T> collection)
            : this(new CollectionAddRemoveEvents<T>(collection))
        {
        }

        /// <summary>
        /// Pending records not yet raised, in arrival order and with duplicates kept; emptied on
        /// each flush.
        /// </summary>
        private List<ChangedCollectionItem<T>> changedCollectionItems = new List<ChangedCollectionItem<T>>();

        /// <summary>
        /// The given add/remove source is taken over here: this detector disposes it in Dispose,
        /// and reads its collection.
        /// </summary>
        public CollectionItemChangedDetector(CollectionAddRemoveEvents<T> individualAddRemoveEvents)
        {
            Collection = individualAddRemoveEvents.Collection;
            IndividualAddRemoveEvents = individualAddRemoveEvents;

            ListenToItems(Collection);
            IndividualAddRemoveEvents.ItemAdded += OnItemAdded;
            IndividualAddRemoveEvents.ItemRemoved += OnItemRemoved;
        }

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposed)
                return;

            if (disposing)
            {
                // Only items still in the collection are unsubscribed here; removed items were
                // unsubscribed in OnItemRemoved.
                foreach (var item in Collection)
                {
                    item.PropertyChanged -= OnPropertyChanged;
                }

                IndividualAddRemoveEvents.Dispose();
                IndividualAddRemoveEvents = null;
            }
            disposed = true;
        }

        /// <summary>
        /// Added and removed records carry args whose property name is the literal Added or
        /// Removed.
        /// </summary>
        private void OnItemAdded(object sender, ItemEventArgs<T> e)
        {
            ListenToItem(e.Item);
            changedCollectionItems.Add(new ChangedCollectionItem<T>(e.Item, new PropertyChangedEventArgs("Added"), ChangeType.Added));
            if (!ignoring)
                NotifyItemsChanged();
        }

        private void OnItemRemoved(object sender, ItemEventArgs<T> e)
        {
            e.Item.PropertyChanged -= OnPropertyChanged;
            changedCollectionItems.Add(new ChangedCollectionItem<T>(e.Item, new PropertyChangedEventArgs("Removed"), ChangeType.Removed));
            if (!ignoring)
                NotifyItemsChanged();
        }

        private void ListenToItems(IEnumerable<T> items)
        {
            foreach (var item in items)
            {
                ListenToItem(item);
            }
        }

        private void ListenToItem(T item)
        {
            item.PropertyChanged += OnPropertyChanged;
        }

        /// <summary>
        /// Notifications whose sender is not a T are dropped without a record.
        /// </summary>
        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (sender is T)
            {
                var item = new ChangedCollectionItem<T>((T)sender, e, ChangeType.Changed);
                if (ignoring)
                {
                    changedCollectionItems.Add(item);
                }
                else
                {
                    changedCollectionItems.Add(item);
                    NotifyItemsChanged();
                }
            }
        }

        /// <summary>
        /// The pending list is copied and cleared before raising, so records added by a handler go
        /// into the next batch. With nothing pending, no event is raised.
        /// </summary>
        public void NotifyItemsChanged()
        {
            if (changedCollectionItems.Count > 0)
            {
                var items = changedCollectionItems.ToArray();
                changedCollectionItems.Clear();
                var ate = ItemsChanged;
                if (ate != null)
                    ate(this, new CollectionItemChangedEventArgs<T>(items));
            }
        }

        private bool ignoring;

        public void BeginUpdate()
        {
            ignoring = true;
        }

        /// <summary>
        /// Without a prior BeginUpdate this does nothing; updates do not nest, so one EndUpdate
        /// ends any number of BeginUpdate calls.
        /// </summary>
        public void EndUpdate()
        {
            if (ignoring)
            {
                ignoring = false;
                NotifyItemsChanged();
            }
        }
    }
}
