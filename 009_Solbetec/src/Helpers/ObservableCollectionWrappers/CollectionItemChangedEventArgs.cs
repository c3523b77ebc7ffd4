/*
 * Carries one batch of change records; ToList takes its own copy, so the batch stays fixed
 * afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Solbetec.Helpers.ObservableCollectionWrappers
{
    public class CollectionItemChangedEventArgs<T> : EventArgs
    {
        public List<ChangedCollectionItem<T>> Items { get; private set; }

        public CollectionItemChangedEventArgs(IEnumerable<ChangedCollectionItem<T>> items)
        {
            Items = items.ToList();
        }
    }
}
