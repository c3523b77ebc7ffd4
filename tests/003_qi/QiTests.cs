/*
 * Checks the p003 wrappers: the Unix time converter, a notifier that turns native notifications
 * into NativeItem objects only while attached, a collection that holds each item once, and copying
 * and releasing a native record. NotificationSource.Raise returns how many notifiers took a
 * notification, so a result of 0 shows nothing was delivered. The test disposes the items
 * collected by the event handler once it has checked them.
 */
extern alias p003;
using System;
using System.Collections.Generic;
using Xunit;
using NativeCollection = p003::NativeCollection;
using NativeItem = p003::NativeItem;
using NativeNotifier = p003::NativeNotifier;
using NativeRecord = p003::NativeRecord;
using NotificationSource = p003::NotificationSource;
using UnixTimeConverter = p003::UnixTimeConverter;

namespace Tests.Qi
{
    public unsafe class QiTests
    {
        [Fact]
        public void UnixSecondsCountFrom1970()
        {
            var time = new DateTime(2024, 1, 2, 3, 4, 5, DateTimeKind.Utc);
            // Worked: 19724 whole days after the epoch give 19724 * 86400 = 1704153600, and 3 h 4
            // min 5 s add 11045 s, giving 1704164645.
            Assert.Equal(1704164645.0, UnixTimeConverter.ToUnixSeconds(time));
            Assert.Equal(time, UnixTimeConverter.FromUnixSeconds(1704164645.0));
            // A DateTime of unspecified kind one day before the epoch gives exactly -86400, so no
            // local offset is applied.
            Assert.Equal(-86400.0, UnixTimeConverter.ToUnixSeconds(new DateTime(1969, 12, 31)));
        }

        [Fact]
        public void AttachedNotifierReceivesItemsUntilDetached()
        {
            var items = new List<NativeItem>();
            using (var notifier = new NativeNotifier())
            {
                notifier.Notified += items.Add;
                Assert.False(notifier.IsAttached);
                Assert.Equal(0, NotificationSource.Raise(1.5, 2, "lost"));
                notifier.Attach();
                Assert.True(notifier.IsAttached);
                // The fractional .5 s becomes the 500 ms of the item's time below, and state code
                // 6 maps to NativeState.Six.
                Assert.Equal(1, NotificationSource.Raise(1704164645.5, 6, "alpha", "a value longer than fifteen"));
                notifier.Detach();
                Assert.Equal(0, NotificationSource.Raise(2, 1, "late"));
            }
            // Only the one notification raised while attached reached the handler.
            NativeItem item = Assert.Single(items);
            Assert.Equal(new DateTime(2024, 1, 2, 3, 4, 5, 500, DateTimeKind.Utc), item.Time);
            Assert.Equal(p003::NativeState.Six, item.State);
            Assert.Equal(new[] { "alpha", "a value longer than fifteen" }, item.Values);
            item.Dispose();
            // Disposing an item clears its handle.
            Assert.True(item.GetHandle() == null);
        }

        [Fact]
        public void SetHoldsEachItemOnce()
        {
            var items = new List<NativeItem>();
            using (var notifier = new NativeNotifier())
            using (var set = new NativeCollection())
            {
                notifier.Notified += items.Add;
                notifier.Attach();
                NotificationSource.Raise(1, 0);
                NotificationSource.Raise(2, 0);
                // Add returns false for an item already held, and Remove returns false for one not
                // held.
                Assert.True(set.Add(items[0]));
                Assert.False(set.Add(items[0]));
                Assert.True(set.Contains(items[0]));
                Assert.False(set.Contains(items[1]));
                Assert.False(set.Remove(items[1]));
                Assert.True(set.Remove(items[0]));
                Assert.False(set.Contains(items[0]));
                // A notification raised with no values gives an empty Values list.
                Assert.Empty(items[1].Values);
                // A null item is not treated as absent; Contains throws instead.
                Assert.Throws<NullReferenceException>(() => set.Contains(null));
            }
            items.ForEach(i => i.Dispose());
        }

        [Fact]
        public void NativeRecordCopiesAndReleases()
        {
            void* source = StdString.New("a record text longer than fifteen");
            var copy = new NativeRecord();
            // Initialize copies the text, so the copy stays readable after the source is deleted.
            NativeRecord.Initialize(&copy, (NativeRecord*)source);
            StdString.Delete(source);
            Assert.Equal("a record text longer than fifteen", StdString.Get(&copy));
            NativeRecord.Release(&copy);
            // Release leaves the record with length zero.
            Assert.Equal(0u, StdString.Length(&copy));
        }
    }
}
