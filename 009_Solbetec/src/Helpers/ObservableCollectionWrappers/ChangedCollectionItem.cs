/*
 * Records one change to a collection item: the item, the property-change arguments that reported
 * it, and whether it was added, removed or changed. Records compare by value rather than by
 * reference.
 */
using System;
using System.ComponentModel;
// ReSharper disable CheckNamespace

namespace Solbetec.Helpers.ObservableCollectionWrappers
{
    public class ChangedCollectionItem<T>
    {
        public T Item { get; private set; }

        public PropertyChangedEventArgs PropertyChangedEventArgs { get; private set; }

        public ChangeType Change { get; private set; }

        /// <summary>
        /// Without a change argument the record counts as Changed.
        /// </summary>
        public ChangedCollectionItem(T item, PropertyChangedEventArgs args, ChangeType change = ChangeType.Changed)
        {
            Item = item;
            PropertyChangedEventArgs = args;
            Change = change;
        }

        /// <summary>
        /// Gives kind, property name and item separated by spaces, for example Changed Name
        /// followed by the item's text; null args leave the middle part empty.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0} {1} {2}",
                Change,
                PropertyChangedEventArgs == null ? "" : PropertyChangedEventArgs.PropertyName,
                Item);
        }

        public override int GetHashCode()
        {
            // Hashes the property name, as Equals compares it, so equal items hash alike.
            return (int)Change * 3 + Item.GetHashCode() * 17 * (PropertyChangedEventArgs.PropertyName ?? string.Empty).GetHashCode() * 37;
        }

        /// <summary>
        /// Two records are equal when the kind, the item (by Object.Equals) and the property name
        /// all match; the args instances themselves need not be the same object.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null || !(obj is ChangedCollectionItem<T>))
                return false;

            var other = obj as ChangedCollectionItem<T>;

            return Change == other.Change &&
                   Object.Equals(Item, other.Item) &&
                   Object.Equals(PropertyChangedEventArgs.PropertyName, other.PropertyChangedEventArgs.PropertyName);
        }
    }
}
