/*
 * Runs one of three jobs against the p004 wrappers. The context job processes a context, releasing
 * its element first when asked. The element job sets an element's properties from arguments, then
 * prints, resets and releases it. The entries job fills an entry list with contexts and flushes
 * it. Each wrapper is created in a using block, so it is disposed even when parsing a later
 * argument throws.
 */
extern alias p004;
using System;
using System.Globalization;
using NativeContext = p004::NativeContext;
using NativeElement = p004::NativeElement;
using NativeEntryList = p004::NativeEntryList;

namespace Examples
{
    /// <summary>004_ia: mono examples/bin/Examples.exe 004 JOB [inputs].</summary>
    public static class Example004
    {
        public static void Run(string[] args)
        {
            switch (args.Length > 0 ? args[0] : "")
            {
                case "context":
                    // Only the exact word "release" as the second argument turns on the release
                    // step; any other word, or none, runs without it.
                    Context(args.Length > 1 && args[1] == "release");
                    break;
                case "element":
                    // The whole argument array is passed on, so the element job reads its inputs
                    // from args[1] to args[7].
                    Element(args);
                    break;
                case "entries":
                    Entries(int.Parse(args[1]));
                    break;
                default:
                    Console.WriteLine("jobs: context [release] | entries COUNT");
                    Console.WriteLine("      element DISTANCE ACTIVE CATEGORY WEIGHT COLOR(hex) TIMESTAMP INDEX");
                    break;
            }
        }

        /// <summary>Creates a context and processes it, its element released first when asked.</summary>
        private static void Context(bool release)
        {
            using (var context = new NativeContext())
            {
                // Validity and openness are printed both before and after Process, so the two
                // lines show what processing changes.
                Console.WriteLine("valid {0}, open {1}", context.IsValid(), context.IsOpen());
                // The element is released before Process, so the output shows how processing
                // behaves on a context whose element is gone.
                if (release)
                    context.Element.Release();
                Console.WriteLine("processed: {0}", context.Process());
                Console.WriteLine("valid {0}, open {1}", context.IsValid(), context.IsOpen());
            }
        }

        /// <summary>
        /// Reads seven inputs: distance and weight with the invariant culture, the active flag as
        /// true or false, category and index as integers, the colour as hexadecimal and the
        /// timestamp converted to UTC.
        /// </summary>
        private static void Element(string[] args)
        {
            using (var element = new NativeElement())
            {
                element.Distance = double.Parse(args[1], CultureInfo.InvariantCulture);
                element.IsActive = bool.Parse(args[2]);
                element.Category = int.Parse(args[3]);
                element.Weight = float.Parse(args[4], CultureInfo.InvariantCulture);
                // HexNumber accepts no 0x prefix; for example, FF0000 is read as 16711680 and
                // printed back by Print as 00FF0000.
                element.Color = uint.Parse(args[5], NumberStyles.HexNumber);
                element.Timestamp = DateTime.Parse(args[6], CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal);
                Print(element);
                Console.WriteLine("has index {0}: {1}", args[7], element.HasIndex(int.Parse(args[7])));
                // Print runs before and after Reset, and validity is checked once more after
                // Release; all of this happens inside the using block, so Dispose still follows
                // Release.
                element.Reset();
                Console.WriteLine("after reset:");
                Print(element);
                element.Release();
                Console.WriteLine("after release: valid {0}", element.IsValid());
            }
        }

        /// <summary>
        /// Formats the double and the float with the invariant culture so they print with a dot on
        /// any machine; the timestamp uses the round-trip format.
        /// </summary>
        private static void Print(NativeElement element)
        {
            Console.WriteLine("id {0}, position {1}, distance {2}, active {3}, category {4}, weight {5}, color {6:X8}, timestamp {7:o}, valid {8}",
                element.Id, element.Position, element.Distance.ToString(CultureInfo.InvariantCulture), element.IsActive, element.Category,
                element.Weight.ToString(CultureInfo.InvariantCulture), element.Color, element.Timestamp, element.IsValid());
        }

        /// <summary>Adds COUNT contexts to an entry list, then flushes it.</summary>
        private static void Entries(int count)
        {
            using (var list = new NativeEntryList())
            {
                // Each context is disposed right after Add, so the counts printed before and after
                // Flush come from the list alone.
                for (int i = 0; i < count; i++)
                    using (var context = new NativeContext())
                        list.Add(context);
                Console.WriteLine("entries: {0}", list.GetEntryCount());
                list.Flush();
                Console.WriteLine("after flush: {0}", list.GetEntryCount());
            }
        }
    }
}
