/*
 * Offers per-item add and delete events and batched change events for an observable collection
 * through one object, forwarding every subscription to an inner change detector. The watcher owns
 * that detector and disposes it, which also ends the detector's subscription to the collection.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace Solbetec.Helpers.ObservableCollectionWrappers
{
    public class CollectionWatcher<T> : IDisposable where T : INotifyPropertyChanged
    {
        private bool disposed;
        public event EventHandler<ItemEventArgs<T>> ItemAdded
        {
            add { changedDetector.IndividualAddRemoveEvents.ItemAdded += value; }
            remove { changedDetector.IndividualAddRemoveEvents.ItemAdded -= value; }
        }

        /// <summary>
        /// ItemDeleted is the ItemRemoved event of the add/remove source under another name.
        /// </summary>
        public event EventHandler<ItemEventArgs<T>> ItemDeleted
        {
            add { changedDetector.IndividualAddRemoveEvents.ItemRemoved += value; }
            remove { changedDetector.IndividualAddRemoveEvents.ItemRemoved -= value; }
        }

        public event EventHandler<CollectionItemChangedEventArgs<T>> ItemsChanged
        {
            add { changedDetector.ItemsChanged += value; }
            remove { changedDetector.ItemsChanged -= value; }
        }

        /// <summary>
        /// Created in the constructor and never replaced.
        /// </summary>
        private CollectionItemChangedDetector<T> changedDetector;

        public CollectionWatcher(ObservableCollection<T> observableCollection)
        {
            changedDetector = new CollectionItemChangedDetector<T>(observableCollection);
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
                if (changedDetector != null)
                {
                    changedDetector.Dispose();
                }
            }
            disposed = true;
        }
    }
}
