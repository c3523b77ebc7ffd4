/*
 * Runs one of five jobs, chosen by the first argument, against the p003 wrappers. The jobs convert
 * Unix time both ways, raise notifications through a notifier, fill a native collection with
 * notified items and copy a native string. Decimal inputs are parsed with the invariant culture
 * and integer inputs with the current culture. Each job creates its native objects, prints what
 * they report and disposes or releases them before it returns.
 */
extern alias p003;
using System;
using System.Globalization;
using System.Linq;
using NativeCollection = p003::NativeCollection;
using NativeItem = p003::NativeItem;
using NativeNotifier = p003::NativeNotifier;
using NativeRecord = p003::NativeRecord;
using NotificationSource = p003::NotificationSource;
using UnixTimeConverter = p003::UnixTimeConverter;

namespace Examples
{
    /// <summary>003_qi: mono examples/bin/Examples.exe 003 JOB [inputs].</summary>
    public static class Example003
    {
        public static void Run(string[] args)
        {
            // A missing first argument becomes the empty string, so it reaches the usage text
            // instead of throwing; the jobs read args[1] and later without checking the length, so
            // a job given without its inputs throws IndexOutOfRangeException.
            switch (args.Length > 0 ? args[0] : "")
            {
                case "unix":
                    // AdjustToUniversal converts an input that carries a time-zone offset to UTC
                    // before the conversion; an input without an offset keeps its clock time.
                    DateTime time = DateTime.Parse(args[1], CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal);
                    Console.WriteLine(UnixTimeConverter.ToUnixSeconds(time).ToString(CultureInfo.InvariantCulture));
                    break;
                case "date":
                    // The "o" format prints a round-trip ISO 8601 string, including the kind
                    // marker of the DateTime that FromUnixSeconds returns.
                    Console.WriteLine(UnixTimeConverter.FromUnixSeconds(double.Parse(args[1], CultureInfo.InvariantCulture)).ToString("o"));
                    break;
                case "notify":
                    // args[1] is the Unix time and args[2] the state; each argument after them
                    // becomes one value of the notification.
                    Notify(double.Parse(args[1], CultureInfo.InvariantCulture), int.Parse(args[2]), args.Skip(3).ToArray());
                    break;
                case "set":
                    // Each argument after the count is an index into the notified items, naming
                    // one to remove; an index at or past the count throws when it is looked up.
                    Set(int.Parse(args[1]), args.Skip(2).Select(int.Parse).ToArray());
                    break;
                case "string":
                    CopyString(args[1]);
                    break;
                default:
                    Console.WriteLine("jobs: unix DATETIME | date UNIXSECONDS | notify UNIXSECONDS STATE VALUE...");
                    Console.WriteLine("      set COUNT INDEX... (items in, then which to remove) | string TEXT");
                    break;
            }
        }

        /// <summary>Subscribes to notifications, receives one item, then detaches and receives none.</summary>
        private static void Notify(double seconds, int state, string[] values)
        {
            using (var notifier = new NativeNotifier())
            {
                // The handler disposes each item once it has printed it, because this job keeps no
                // other reference to the items.
                notifier.Notified += item =>
                {
                    Console.WriteLine("notified: {0:o} {1} [{2}]", item.Time, item.State, string.Join(", ", item.Values));
                    item.Dispose();
                };
                // Raise is called once while the notifier is attached and once after Detach, with
                // the same inputs, so the two lines show what detaching changes; the number
                // printed each time is whatever Raise returns.
                notifier.Attach();
                Console.WriteLine("attached: {0}, sources notified: {1}", notifier.IsAttached, NotificationSource.Raise(seconds, state, values));
                notifier.Detach();
                Console.WriteLine("attached: {0}, sources notified: {1}", notifier.IsAttached, NotificationSource.Raise(seconds, state, values));
            }
        }

        /// <summary>Puts COUNT notified items in a set, removes the given ones and says which remain.</summary>
        private static void Set(int count, int[] removed)
        {
            // The list outlives the using block, so the items are disposed only after the set and
            // the notifier have been disposed.
            var items = new System.Collections.Generic.List<NativeItem>();
            using (var notifier = new NativeNotifier())
            using (var set = new NativeCollection())
            {
                // Each notified item is appended in the order it was raised, so items[i] is the
                // item raised with time i.
                notifier.Notified += items.Add;
                notifier.Attach();
                // Each raise passes time i, state i % 7 and one value; for example, i = 9 gives
                // state 2 and the value "item 9".
                for (int i = 0; i < count; i++)
                    NotificationSource.Raise(i, i % 7, "item " + i);
                foreach (NativeItem item in items)
                    set.Add(item);
                // The result of each Remove is printed, so an index given twice shows what a
                // second removal of the same item returns.
                foreach (int index in removed)
                    Console.WriteLine("remove {0}: {1}", index, set.Remove(items[index]));
                for (int i = 0; i < count; i++)
                    Console.WriteLine("{0}: {1}", items[i].Values[0], set.Contains(items[i]) ? "in the set" : "not in the set");
            }
            // This runs after the using block, so the set and the notifier are gone before the
            // items they held are disposed.
            items.ForEach(item => item.Dispose());
        }

        /// <summary>Copies a native std::string into another and frees both.</summary>
        private static unsafe void CopyString(string text)
        {
            // New returns an untyped pointer to a native string built from text, and Delete at the
            // end frees it.
            void* source = StdString.New(text);
            var copy = new NativeRecord();
            // copy is a local value, so its address needs no pinning; the source pointer is
            // reinterpreted as a record pointer so that Initialize can fill copy from it.
            NativeRecord.Initialize(&copy, (NativeRecord*)source);
            Console.WriteLine("copy: \"{0}\" ({1} characters)", StdString.Get(&copy), StdString.Length(&copy));
            // The copy is released after its last read and before the source is deleted.
            NativeRecord.Release(&copy);
            StdString.Delete(source);
        }
    }
}
