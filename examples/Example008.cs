/*
 * A command-line driver that takes a job name from its first argument and uses it to exercise the
 * p008 operation library. Operations given as text are parsed into setting objects. Those objects
 * are either described, copied and compared as a scheme, or run over a sample file through a host
 * that reports progress. The other jobs expand and extend a flag mask, print every sample in a
 * file, fill and compare two native row tables, and release a device handle twice. The jobs share
 * no state, and each one builds its own objects.
 */
extern alias p008;
using System;
using System.Globalization;
using System.Linq;
using p008::Solbetec.Qpd2;
using p008::Solbetec.Qpd2.Operations;
using Solbetec.Geometry;
using AreaFlagSettings = p008::AreaFlagSettings;
using DataFlagsHelper = p008::DataFlagsHelper;
using DeviceHandle = p008::DeviceHandle;
using NativeObject = p008::NativeObject;
using NativeRecordCollection = p008::NativeRecordCollection;
using NativeRow = p008::NativeRow;
using NodeField = p008::NodeField;
using OperationSetting = p008::OperationSetting;
using QpdOperationHost = p008::QpdOperationHost;
using SampleRecordReader = p008::SampleRecordReader;
using SchemeCollection = p008::SchemeCollection;

namespace Examples
{
    /// <summary>008_Qpd2: mono examples/bin/Examples.exe 008 JOB [inputs].</summary>
    public static class Example008
    {
        /// <summary>
        /// The default case prints this usage text. Each operation is made of colon-separated
        /// parts, and the first part names the operation. Coordinates and offsets inside a part are
        /// separated by commas.
        /// </summary>
        private const string Jobs = "jobs: scheme NAME OPERATION... | flags MASK [FLAG...] | apply SAMPLES.txt OPERATION... | samples SAMPLES.txt | table FIELD... | handle\n"
            + "operations: height:LEVEL:above|below area:all|X,Y,X,Y,... flags:MASK range:TARGET:LOW|-:HIGH|-[:SELECTION] spline:PRESET cube:THRESHOLD refraction:DEPTH:VELOCITY shift:DX,DY,DZ raw:SOUNDINGS:POSITIONS";

        public static void Run(string[] args)
        {
            // With no arguments the switch value is "", so the usage text is printed. A job whose
            // required argument is missing fails on args[1] with an IndexOutOfRangeException.
            switch (args.Length > 0 ? args[0] : "")
            {
                case "scheme":
                    Scheme(args[1], args.Skip(2).Select(Parse).ToArray());
                    break;
                case "flags":
                    // Enum.Parse matches each name case-sensitively and also accepts numeric
                    // strings. An unknown name throws ArgumentException before any output appears.
                    Flags(uint.Parse(args[1]), args.Skip(2).Select(f => (DataFlags)Enum.Parse(typeof(DataFlags), f)).ToArray());
                    break;
                case "apply":
                    Apply(args[1], args.Skip(2).Select(Parse).ToArray());
                    break;
                case "samples":
                    Samples(args[1]);
                    break;
                case "table":
                    // Unlike the other jobs, table reads its field names starting at args[1].
                    Table(args.Skip(1).Select(f => (NodeField)Enum.Parse(typeof(NodeField), f)).ToArray());
                    break;
                case "handle":
                    Handle();
                    break;
                default:
                    Console.WriteLine(Jobs);
                    break;
            }
        }

        /// <summary>
        /// The invariant culture makes "1.5" parse the same way under any system locale. Commas can
        /// therefore act as list separators in the area and shift operations.
        /// </summary>
        private static double Number(string text) => double.Parse(text, CultureInfo.InvariantCulture);

        /// <summary>One operation from its command-line form.</summary>
        private static OperationSetting Parse(string text)
        {
            // Splitting on ':' has no escaping, so no value can contain a colon. An operation with
            // too few parts throws IndexOutOfRangeException when a part is read.
            string[] p = text.Split(':');
            switch (p[0])
            {
                case "height":
                    // Any third part other than "above", including "below" or a typo, leaves
                    // FlagAbove false.
                    return new p008::HeightFlagSettings { Level = Number(p[1]), FlagAbove = p[2] == "above" };
                case "area":
                    var area = new AreaFlagSettings { AllArea = p[1] == "all" };
                    if (!area.AllArea)
                    {
                        // Coordinates are read as X,Y pairs. The loop needs both members of a
                        // pair, so a trailing odd value is dropped: "0,0,10,0,10,10,7" yields
                        // three vertices and ignores the 7.
                        double[] xy = p[1].Split(',').Select(Number).ToArray();
                        area.Area = new p008::AreaPolygon();
                        for (int i = 0; i + 1 < xy.Length; i += 2)
                            area.Area.Add(new Vertex(xy[i], xy[i + 1]));
                    }
                    return area;
                case "flags":
                    // The mask is parsed as unsigned and then cast to int, which keeps the bit
                    // pattern in an unchecked context. For example, 4294967295 becomes -1.
                    return new p008::DataFlagSettings { DataFlags = (int)uint.Parse(p[1]) };
                case "range":
                    // This part is traced for "range:TARGET:-:20:S". The dash turns off FlagBelow
                    // and LowerLevel becomes 0. FlagAbove is set with UpperLevel 20. The fifth
                    // part turns on FlagRange and sets Selection to "S". Any parts after the fifth
                    // are ignored.
                    var setting = new RangeSetting((RangeSetting.FlagTargetsEnum)Enum.Parse(typeof(RangeSetting.FlagTargetsEnum), p[1]));
                    setting.FlagBelow = p[2] != "-";
                    setting.LowerLevel = setting.FlagBelow ? Number(p[2]) : 0;
                    setting.FlagAbove = p[3] != "-";
                    setting.UpperLevel = setting.FlagAbove ? Number(p[3]) : 0;
                    setting.FlagRange = p.Length > 4;
                    if (setting.FlagRange)
                        setting.Selection = p[4];
                    var range = new p008::RangeFlagSettings();
                    range.RangeSettings.Add(setting);
                    return range;
                case "spline":
                    return new p008::SplineSurfaceSettings { PredefinedSetting = (p008::SplineSurfaceSettings.SurfaceSplinePredefines)Enum.Parse(typeof(p008::SplineSurfaceSettings.SurfaceSplinePredefines), p[1]) };
                case "cube":
                    return new p008::CubeSurfaceDespiker { Threshold = Number(p[1]) };
                case "refraction":
                    return new p008::RefractionSettings { RefractorDepth = Number(p[1]), RefractionCorrection = Number(p[2]) };
                case "shift":
                    // At least three numbers are required, and any numbers after the third are
                    // ignored.
                    double[] d = p[1].Split(',').Select(Number).ToArray();
                    return new p008::ShiftDataSettings { Translation = new Vertex3D(d[0], d[1], d[2]) };
                case "raw":
                    // bool.Parse accepts "true" or "false" in any letter case and throws on any
                    // other value.
                    return new p008::ApplyRawDataSettings { EnableSoundings = bool.Parse(p[1]), ResetPositions = bool.Parse(p[2]) };
                default:
                    throw new ArgumentException("unknown operation " + text);
            }
        }

        private static void Describe(OperationSetting operation)
        {
            Console.WriteLine("  {0}: {1}", operation.OperationType, operation);
            // Only range settings get extra detail, one line for each contained RangeSetting. When
            // no selection was given, "any" is printed.
            if (operation is p008::RangeFlagSettings range)
                foreach (RangeSetting s in range.RangeSettings)
                    Console.WriteLine("    {0}: below {1} {2}, above {3} {4}, legal values {5}", s.FlagTargetName, s.FlagBelow, s.LowerLevel, s.FlagAbove, s.UpperLevel, s.FlagRange ? s.Selection : "any");
        }

        /// <summary>Builds a scheme, copies it with its collection and compares the copies.</summary>
        private static void Scheme(string name, OperationSetting[] operations)
        {
            var scheme = new OperationsScheme(operations) { Name = name };
            Console.WriteLine("scheme {0}: {1} operations", scheme, scheme.Operations.Count);
            foreach (OperationSetting operation in scheme.Operations)
                Describe(operation);
            var collection = new SchemeCollection();
            collection.Schemes.Add(scheme);
            // The copy is taken through the collection's copy constructor and not from the scheme
            // directly. The lines below print the Equals results instead of assuming them.
            var copy = new SchemeCollection(collection).Schemes[0];
            var cloned = new OperationsSettingsList();
            // Each operation is cloned separately and cast back so that it fits the typed list
            // passed to AddRange.
            cloned.AddRange(scheme.Operations.Select(o => (OperationSetting)o.Clone()));
            Console.WriteLine("collection copy: {0}, same operations: {1}", copy.Name, copy.Operations.Equals(scheme.Operations));
            Console.WriteLine("cloned operations equal: {0}", cloned.Equals(scheme.Operations));
        }

        private static void Flags(uint mask, DataFlags[] add)
        {
            // The mask is shown as given, before any flags are added.
            Console.WriteLine("mask {0}: {1}", mask, string.Join(", ", DataFlagsHelper.ExpandFlags(mask)));
            Console.WriteLine("valid: {0}, accepted: {1}", DataFlagsHelper.IsValidMask(mask), DataFlagsHelper.PassesAcceptedMask(mask, DataFlagsHelper.AcceptedMask));
            foreach (DataFlags flag in add)
            {
                // AddFlag returns the new mask, and reassigning it makes each added flag build on
                // the ones before it.
                mask = DataFlagsHelper.AddFlag(flag, mask);
                Console.WriteLine("add {0}: {1} ({2})", flag, mask, string.Join(", ", DataFlagsHelper.ExpandFlags(mask)));
            }
        }

        /// <summary>Applies a scheme of the operations to the samples of a file.</summary>
        private static void Apply(string file, OperationSetting[] operations)
        {
            // The nested using statements dispose the reader first and then the host when the
            // block ends.
            using (var host = new QpdOperationHost { BatchSize = 2 })
            using (var reader = new SampleRecordReader(file))
            {
                // The handler is attached before Apply, so status changes raised during the run
                // are printed.
                host.StatusChanged += (sender, e) => Console.WriteLine("progress {0}%: {1}{2}", e.Percentage, e.Description, e.Finished ? " (finished)" : "");
                host.Apply(new OperationsScheme(operations) { Name = "scheme" }, reader);
                // The counts are read only after Apply has returned.
                Console.WriteLine("samples {0}, processed {1}, flagged {2}", host.TotalCount, host.ProcessedCount, host.FlaggedCount);
            }
        }

        private static void Samples(string file)
        {
            using (var reader = new SampleRecordReader(file))
                while (reader.HasSample())
                {
                    // CurrentSample is read only after HasSample has returned true for the current
                    // pass of the loop.
                    var s = reader.CurrentSample;
                    Console.WriteLine("position {0} reference {1} TPU {2}/{3} dynamic {4} intensity {5} line {6} satellites {7}",
                        s.Position, s.ReferencePosition, s.TPUHorizontal, s.TPUVertical, s.Dynamic, s.Intensity, s.LineNumber, s.SatelliteNumbers);
                }
        }

        /// <summary>Fills the row tables of two record sets with the fields and compares them.</summary>
        private static void Table(NodeField[] fields)
        {
            using (var first = new NativeRecordCollection())
            using (var second = new NativeRecordCollection())
            {
                // Capacity is set only on the first table, to the number of fields given.
                first.Table.SetCapacity(fields.Length);
                foreach (NodeField field in fields)
                {
                    first.Table.AddRow(field);
                    // Inserting every field at index 0 builds the second table in reverse order.
                    // For fields A B C, the first table holds A B C and the second holds C B A.
                    second.Table.InsertRow(field, 0);
                }
                Console.WriteLine("records {0}, status {1}, rows {2}: {3}", first.RecordCount, first.Status, first.Table.RowCount,
                    string.Join(" ", Enumerable.Range(0, first.Table.RowCount).Select(i => first.Table.GetRow(i).Field)));
                // Distinct prints each repeated field once, showing the index that IndexOfField
                // reports for it.
                foreach (NodeField field in fields.Distinct())
                    Console.WriteLine("first row of {0}: {1}", field, first.Table.IndexOfField(field));
                // The comparison therefore sets the given order against its reverse.
                Console.WriteLine("same as the rows inserted in reverse: {0}", first.Table == second.Table);
                // fields[0] throws when no fields were given. The same object is passed as both of
                // the row's list arguments.
                using (var list = new NativeObject())
                using (var row = new NativeRow(fields[0], list, list))
                    Console.WriteLine("own row: field {0}, {1} bytes", row.Field, row.NativeSize);
                // Only the first table is cleared, after the comparison. The row count is printed
                // again to show the result.
                first.Table.Clear();
                Console.WriteLine("cleared: {0} rows", first.Table.RowCount);
            }
        }

        private static void Handle()
        {
            using (var handle = new DeviceHandle())
            {
                Console.WriteLine("alignment handle {0}", handle.WorldAlignmentHandle);
                // The handle value is printed before the release and again after it. The second
                // TryRelease shows what releasing an already released handle returns, and Dispose
                // still runs at the end of the block.
                Console.WriteLine("released: {0}, handle {1}", handle.TryRelease(), handle.WorldAlignmentHandle);
                Console.WriteLine("released again: {0}", handle.TryRelease());
            }
        }
    }
}
