/*
 * Checks the p004 wrappers: a context that processes only while its element is valid, an element
 * whose fields round-trip and can be reset or released, and an entry list that counts added
 * contexts until flushed. A wrapper built on an existing native pointer works on that same native
 * object, so changes made through it show on the owner. All owning wrappers are disposed by using
 * blocks.
 */
extern alias p004;
using System;
using Xunit;
using NativeContext = p004::NativeContext;
using NativeElement = p004::NativeElement;
using NativeEntryList = p004::NativeEntryList;

namespace Tests.Ia
{
    public unsafe class IaTests
    {
        [Fact]
        public void ContextProcessesOnlyWithAValidElement()
        {
            using (var context = new NativeContext())
            {
                Assert.True(context.IsValid());
                Assert.False(context.IsOpen());
                // Processing a fresh context succeeds and opens it.
                Assert.True(context.Process());
                Assert.True(context.IsOpen());

                // Borrows the same native context. Releasing the element through the borrowed
                // wrapper invalidates the owner's context. The test relies on disposing the
                // borrowed wrapper leaving the context to the owner's using block.
                var borrowed = new NativeContext(context.NativePointer);
                borrowed.Element.Release();
                borrowed.Dispose();
                Assert.False(context.IsValid());
                Assert.False(context.Process());
            }
        }

        [Fact]
        public void ElementFieldsResetAndRelease()
        {
            using (var element = new NativeElement())
            {
                var time = new DateTime(2024, 5, 6, 7, 8, 9, DateTimeKind.Utc);
                element.Distance = 12.5;
                element.IsActive = true;
                element.Category = 3;
                element.Weight = 0.75f;
                element.Color = 0xFF00FF00;
                element.Timestamp = time;
                Assert.Equal(12.5, element.Distance);
                Assert.True(element.IsActive);
                Assert.Equal(3, element.Category);
                Assert.Equal(0.75f, element.Weight);
                Assert.Equal(0xFF00FF00, element.Color);
                Assert.Equal(time, element.Timestamp);
                Assert.Equal(0.0, element.Position.X);
                // HasIndex is true for the element's own Id and false for the next value.
                Assert.True(element.HasIndex(element.Id));
                Assert.False(element.HasIndex(element.Id + 1));

                // Reset puts the fields back to their defaults but keeps the element valid; only
                // Release makes it invalid.
                element.Reset();
                Assert.Equal(0, element.Category);
                Assert.False(element.IsActive);
                Assert.True(element.IsValid());
                element.Release();
                Assert.False(element.IsValid());
            }
        }

        [Fact]
        public void EntryListCountsAddedContextsUntilFlushed()
        {
            using (var list = new NativeEntryList())
            using (var context = new NativeContext())
            {
                for (int i = 0; i < 5; i++)
                    list.Add(context);
                Assert.Equal(5, list.GetEntryCount());
                // FlushEntries and Flush both bring the count back to zero.
                list.FlushEntries();
                Assert.Equal(0, list.GetEntryCount());
                list.Add(context);
                list.Flush();
                Assert.Equal(0, list.GetEntryCount());
            }
            // About 570 MB of entries, grown by realloc: the heap below 2 GiB takes back the room of freed large blocks.
            using (var list = new NativeEntryList())
            using (var context = new NativeContext())
            {
                // 570 MB over 1700000 entries is about 335 bytes per entry, and the count must
                // still be exact after the repeated growth.
                for (int i = 0; i < 1700000; i++)
                    list.Add(context);
                Assert.Equal(1700000, list.GetEntryCount());
            }
        }
    }
}
