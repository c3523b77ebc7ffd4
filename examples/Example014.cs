/*
 * Runs one job, named by the first argument, that exercises the p014 wrapper types and prints what
 * they return. Most jobs parse the remaining arguments into a native block with the helpers Number
 * and Time, hand the block's address to a managed wrapper, and print the wrapper's properties.
 * Some jobs allocate native memory with Crt.malloc and free it once the wrapper has been
 * constructed. The commands job instead plays the parent side of a named-pipe command channel
 * against a CommandPump. A missing or unknown job prints the usage text.
 */
extern alias p014;
using System;
using System.Globalization;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Threading;
using p014::Solbetec.Geodetic;
using p014::Solbetec.QINSy.SharedFiles.Communication;
using p014::Solbetec.QINSy.SharedFiles.Project;
using Solbetec.Geometry;
using BatchContext = p014::BatchContext;
using BatchFileList = p014::BatchFileList;
using BinningSettings = p014::BinningSettings;
using ByteMarshaller = p014::ByteMarshaller;
using ChainSegment = p014::ChainSegment;
using CommandPump = p014::CommandPump;
using ComponentConfig = p014::ComponentConfig;
using ConfigRecord = p014::ConfigRecord;
using ConfigurationEditor = p014::ConfigurationEditor;
using FileAccessFlags = p014::FileAccessFlags;
using FloatRecord = p014::FloatRecord;
using LegacyTransform = p014::LegacyTransform;
using ModuleBridge = p014::ModuleBridge;
using ModuleControl = p014::ModuleControl;
using NativeBinSet = p014::NativeBinSet;
using NativeBuffer = p014::NativeBuffer;
using NativeConfigRecord = p014::NativeConfigRecord;
using NativeEntryBlock = p014::NativeEntryBlock;
using NativeEntryCollection = p014::NativeEntryCollection;
using NativeEntryListBlock = p014::NativeEntryListBlock;
using NativeEnumerable = p014::NativeEnumerable;
using NativeFloatRecord = p014::NativeFloatRecord;
using NativeHolder = p014::NativeHolder;
using NativeIntHolder = p014::NativeIntHolder;
using NativeOptions = p014::NativeOptions;
using NativeOptionsHandle = p014::NativeOptionsHandle;
using NativePulseBlock = p014::NativePulseBlock;
using NativeRecord = p014::NativeRecord;
using NativeReference = p014::NativeReference;
using NativeReferenceHandle = p014::NativeReferenceHandle;
using NativeSensorRecord = p014::NativeSensorRecord;
using NativeSession = p014::NativeSession;
using NativeStarter = p014::NativeStarter;
using NativeState = p014::NativeState;
using NativeTimeRecord = p014::NativeTimeRecord;
using NativeTimestamp = p014::NativeTimestamp;
using NativeTimetagBlock = p014::NativeTimetagBlock;
using NativeWrapper = p014::NativeWrapper;
using ObservationRecord = p014::ObservationRecord;
using PpsPulse = p014::PpsPulse;
using PpsTimetag = p014::PpsTimetag;
using RecordCache = p014::RecordCache;
using ResultItem = p014::ResultItem;
using ResultSet = p014::ResultSet;
using SampleRecord = p014::SampleRecord;
using SensorRecord = p014::SensorRecord;
using SettingsValidator = p014::SettingsValidator;
using TimestampedRecord = p014::TimestampedRecord;

namespace Examples
{
    /// <summary>014_Solbetec: mono examples/bin/Examples.exe 014 JOB [inputs].</summary>
    public static unsafe class Example014
    {
        /// <summary>
        /// Usage text for the default case: each entry separated by " | " names a job followed by
        /// its positional arguments, in the order Run and the helpers index them.
        /// </summary>
        private const string Jobs = "jobs: batch FOLDER HEADER ITEM... | context TITLE ITEM... | binning NAME MINX MAXX BINX MINY MAXY BINY"
            + " | commands CHANNEL COMMAND... | pps ID UPDATE PPSTIME SYSTEMTIME | timetag ID UPDATE DECODED RECEIVED SYSTEM"
            + " | sensor TIME STATUS LAT LON EASTING NORTHING HEIGHT HEADING | config MODE ENABLED LOWER UPPER STEP SCALE"
            + " | records KEY TIME INDEX X Y LOWER UPPER | entries VALUE:INDEX:FLAGS... | enumerate FIRST LAST VALUE..."
            + " | chainage CM SCALE FE FN True|Grid E,N[,VALUE]... | options FORMAT LEVEL PRIMARY SECONDARY MODE FLAGS ACTIVE"
            + " | zones VALID NAME LAT LON ZONE NAME LAT LON ZONE | session | module | report | component NAME"
            + " | observation FILE | marshal HEX | containers NAME VALUE... | holders VALUE LENGTH";

        public static void Run(string[] args)
        {
            // With no arguments the switch sees the empty string, which matches no case and falls
            // through to the usage text.
            switch (args.Length > 0 ? args[0] : "")
            {
                case "batch":
                    // args[1] is the batch path, args[2] the header and every later argument an
                    // item; the list is saved, then loaded again from the same path to show what
                    // was written.
                    var list = new BatchFileList { Header = args[2] };
                    list.AddRange(args.Skip(3));
                    Console.WriteLine("saved: {0}", list.SaveBatch(args[1]));
                    var loaded = new BatchFileList(args[1]);
                    Console.WriteLine("header \"{0}\", items: {1}", loaded.Header, string.Join(", ", loaded));
                    break;
                case "context":
                    using (var context = new BatchContext { Title = args[1] })
                    {
                        context.AddRange(args.Skip(2));
                        Console.WriteLine("\"{0}\" priority {1}, {2} items, options {3}, filter {4}", context.Title, context.Priority,
                            context.Count, context.Options != null, context.Filter != null);
                    }
                    break;
                case "binning":
                    Binning(args);
                    break;
                case "commands":
                    // Each command name goes through Enum.Parse, which is case-sensitive and also
                    // accepts a numeric string; an unknown name throws before any pipe is opened.
                    Commands(args[1], args.Skip(2).Select(c => (ChildProcessCommands)Enum.Parse(typeof(ChildProcessCommands), c)).ToArray());
                    break;
                case "pps":
                    // The block is a stack local, so its address can be taken without fixed; it
                    // stays valid until Run returns, and the wrapper is disposed before then.
                    var pulse = new NativePulseBlock { Id = int.Parse(args[1]), UpdateCount = long.Parse(args[2]), PpsTime = Time(args[3]), SystemTime = Time(args[4]) };
                    using (var pps = new PpsPulse(&pulse))
                        Console.WriteLine("{0}\nid {1}, pps {2:o}, system {3:o}", pps, pps.Id, pps.PpsTime, pps.SystemTime);
                    break;
                case "timetag":
                    var tag = new NativeTimetagBlock { Id = int.Parse(args[1]), UpdateCount = long.Parse(args[2]), DecodedTime = Time(args[3]), ReceivedTime = Time(args[4]), SystemTime = Time(args[5]) };
                    using (var timetag = new PpsTimetag(&tag))
                        Console.WriteLine("{0}\nid {1}, decoded {2:o}, received {3:o}, system {4:o}", timetag, timetag.Id, timetag.DecodedTime, timetag.ReceivedTime, timetag.SystemTime);
                    break;
                case "sensor":
                    // Heading is narrowed to float to fit the block's field; the other coordinates
                    // stay double.
                    var block = new NativeSensorRecord { Time = Time(args[1]), Status = int.Parse(args[2]), Latitude = Number(args[3]), Longitude = Number(args[4]),
                        Easting = Number(args[5]), Northing = Number(args[6]), Height = Number(args[7]), Heading = (float)Number(args[8]) };
                    using (var sensor = new SensorRecord(&block))
                        Console.WriteLine("time {0:o}, status {1}, lat {2}, lon {3}, E {4}, N {5}, height {6}, heading {7}", sensor.Time, sensor.Status,
                            sensor.Latitude, sensor.Longitude, sensor.Easting, sensor.Northing, sensor.Height, sensor.Heading);
                    break;
                case "config":
                    // Mode and Enabled are parsed as integers, so Enabled is given as a number
                    // rather than true or false.
                    var settings = new NativeConfigRecord { Mode = int.Parse(args[1]), Enabled = int.Parse(args[2]), LowerLimit = Number(args[3]), UpperLimit = Number(args[4]), StepSize = Number(args[5]), Scale = Number(args[6]) };
                    using (var config = new ConfigRecord(&settings))
                        Console.WriteLine("mode {0} (first {1}, second {2}, third {3}), enabled {4}, limits {5}..{6} step {7}, scale {8}", config.Mode, config.IsFirstMode,
                            config.IsSecondMode, config.IsThirdMode, config.Enabled, config.LowerLimit, config.UpperLimit, config.StepSize, config.Scale);
                    break;
                case "records":
                    Records(args);
                    break;
                case "entries":
                    Entries(args.Skip(1).Select(e => e.Split(':')).ToArray());
                    break;
                case "enumerate":
                    Enumerate(int.Parse(args[1]), int.Parse(args[2]), args.Skip(3).Select(Number).ToArray());
                    break;
                case "chainage":
                    Chainage(args);
                    break;
                case "options":
                    Options(args.Skip(1).Select(int.Parse).ToArray());
                    break;
                case "zones":
                    // args[1] sets the validity flag; the primary zone reads args[2] to args[5]
                    // and the secondary zone reads args[6] to args[9].
                    var state = new NativeState { Valid = int.Parse(args[1]) };
                    using (var set = new NativeBinSet(&state, Zone(args, 2), Zone(args, 6)))
                        foreach (var zone in new[] { set.PrimaryZone, set.SecondaryZone })
                            Console.WriteLine("valid {0}: {1}, latitude {2}, longitude {3}", set.IsValid, zone, zone.Latitude.Value, zone.Longitude.Value);
                    break;
                case "session":
                    using (var session = new NativeSession())
                    {
                        session.Start();
                        Console.WriteLine("session started");
                        session.Stop();
                        Console.WriteLine("session stopped");
                    }
                    break;
                case "module":
                    // Runs the startup routine, then starts and stops the module, printing after
                    // each step.
                    NativeStarter.RunStartup();
                    ModuleControl.StartModule();
                    Console.WriteLine("module started");
                    ModuleControl.StopModule();
                    Console.WriteLine("module stopped");
#pragma warning disable 618
                    using (var transform = new LegacyTransform())
                        transform.Release();
#pragma warning restore 618
                    Console.WriteLine("legacy transform released");
                    break;
                case "report":
                    using (var report = new NativeWrapper())
                    {
                        // The handler is attached before Run, so a Finished event raised while Run
                        // executes is printed.
                        report.Finished += (sender, e) => Console.WriteLine("finished: complete {0}, valid {1}", e.Data.IsComplete, e.Data.IsValid);
                        report.Run();
                    }
                    break;
                case "component":
                    using (var component = new ComponentConfig { Name = args[1] })
                    {
                        // The handler casts sender to get Name but reads Mode and State through
                        // the captured variable; both refer to the same object.
                        component.Changed += (sender, e) => Console.WriteLine("changed: {0} mode {1}, state {2}", ((ComponentConfig)sender).Name, component.Mode, component.State);
                        component.Start();
                    }
                    break;
                case "observation":
                    using (var observation = new ObservationRecord(args[1]))
                        Console.WriteLine("loaded {0}: number {1}, value {2}, time {3:o}", observation.IsLoaded, observation.Number, observation.Value, observation.Time);
                    break;
                case "marshal":
                    // Decodes the hex text two characters per byte in base 16; an odd trailing
                    // character is dropped because Length / 2 truncates, so "0A1" gives the single
                    // byte 0x0A.
                    byte[] data = Enumerable.Range(0, args[1].Length / 2).Select(i => Convert.ToByte(args[1].Substring(2 * i, 2), 16)).ToArray();
                    byte* native = ByteMarshaller.CopyToNative(data);
                    Console.WriteLine("back: {0}", BitConverter.ToString(ByteMarshaller.CopyToManaged(native, data.Length)));
                    Console.WriteLine("as uint: {0}", ByteMarshaller.a(data, typeof(uint)));
                    break;
                case "containers":
                    using (var results = new ResultSet { Name = args[1] })
                    {
                        // Adds one default ResultItem per value after the name, so Items.Count
                        // equals args.Length - 2, the same figure given to SampleCount; args[2]
                        // must exist because it supplies the sample value.
                        results.Items.AddRange(args.Skip(2).Select(v => new ResultItem()));
                        var cache = new RecordCache();
                        using (var sample = new SampleRecord { Value = Number(args[2]), SampleCount = args.Length - 2 })
                            Console.WriteLine("{0}: {1} items; sample {2} of {3}; cached record 1: {4}", results, results.Items.Count, sample.Value, sample.SampleCount, cache.GetRecord(1) != null);
                    }
                    break;
                case "holders":
                    // The three stacked using blocks are disposed in reverse order: the unnamed
                    // NativeHolder first, then the buffer, then the int holder.
                    using (var holder = new NativeIntHolder { Value = int.Parse(args[1]) })
                    using (var buffer = new NativeBuffer { Length = int.Parse(args[2]) })
                    using (new NativeHolder())
                        Console.WriteLine("int holder {0}, buffer length {1}", holder.Value, buffer.Length);
                    break;
                default:
                    Console.WriteLine(Jobs);
                    break;
            }
        }

        /// <summary>
        /// Parses with the invariant culture, so "1.5" reads the same on every machine locale;
        /// malformed text throws FormatException.
        /// </summary>
        private static double Number(string text)
        {
            return double.Parse(text, CultureInfo.InvariantCulture);
        }

        /// <summary>A native time (modified Julian day and seconds of the day) from an ISO 8601 UTC time.</summary>
        private static NativeTimestamp Time(string text)
        {
            // AssumeUniversal treats text without an offset as UTC, and AdjustToUniversal converts
            // text with an offset to UTC, so the day and seconds below are always UTC.
            DateTime time = DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
            // Counts whole days from 1858-11-17 and the seconds since midnight;
            // 2000-01-01T12:00:00Z gives Day 51544 and Seconds 43200.
            return new NativeTimestamp { Day = (int)(time.Date - new DateTime(1858, 11, 17)).TotalDays, Seconds = time.TimeOfDay.TotalSeconds };
        }

        private static NativeBinSet.Zone Zone(string[] args, int at)
        {
            // Reads four consecutive arguments from position at: name, latitude, longitude and
            // zone number; the three middle constructor arguments are fixed at 0.0.
            return new NativeBinSet.Zone(args[at], Number(args[at + 1]), Number(args[at + 2]), 0.0, 0.0, 0.0, int.Parse(args[at + 3]));
        }

        private static void Binning(string[] args)
        {
            // args[1] names the settings and args[2] to args[7] give minimum, maximum and bin size
            // for X, then for Y; the validator result is printed before the editor is opened on
            // the same object.
            var settings = new BinningSettings { Name = args[1], MinimumX = Number(args[2]), MaximumX = Number(args[3]), BinSizeX = Number(args[4]),
                MinimumY = Number(args[5]), MaximumY = Number(args[6]), BinSizeY = Number(args[7]) };
            Console.WriteLine("{0}: valid {1}", settings, SettingsValidator.Validate(settings));
            using (var editor = new ConfigurationEditor { Settings = settings })
                Console.WriteLine("editing {0}, modified {1}", editor.Settings, editor.Modified);
        }

        /// <summary>Starts a command pump on the channel and sends it the commands as its parent process would.</summary>
        private static void Commands(string channel, ChildProcessCommands[] commands)
        {
            // The pump listens on the channel name, and its handler prints every command it
            // reports receiving.
            var pump = new CommandPump(channel);
            pump.CommandReceived += command => Console.WriteLine("received {0}", command);
            try
            {
                // Each command gets its own client connection to the local server "."; Connect
                // throws a TimeoutException if no server accepts within 5000 ms.
                foreach (ChildProcessCommands command in commands)
                    using (var parent = new NamedPipeClientStream(".", channel, PipeDirection.InOut))
                    {
                        parent.Connect(5000);
                        // Sends the command as four bytes of its uint value in the platform's byte
                        // order, as BitConverter produces it.
                        parent.Write(BitConverter.GetBytes((uint)command), 0, 4);
                        // A reply byte of 1 counts as acknowledged; ReadByte returns -1 when the
                        // stream ends, which counts as not acknowledged.
                        Console.WriteLine("sent {0}, acknowledged {1}", command, parent.ReadByte() == 1);
                    }
            }
            finally
            {
                // The finally block stops the pump even when a connection or parse fails, then
                // waits 300 ms before returning.
                pump.Stop();
                Thread.Sleep(300);
            }
        }

        private static void Records(string[] args)
        {
            // Both records share the time in args[2] and the index in args[3]; the timed record
            // takes X and Y from args[4] and args[5].
            var timed = new NativeTimeRecord { Time = Time(args[2]), Index = int.Parse(args[3]), X = Number(args[4]), Y = Number(args[5]) };
            // The float record takes its bounds from args[6] and args[7], narrowed to float.
            var floats = new NativeFloatRecord { Time = Time(args[2]), Index = int.Parse(args[3]), LowerValue = (float)Number(args[6]), UpperValue = (float)Number(args[7]) };
            using (var timedRecord = new TimestampedRecord(&timed))
                Console.WriteLine("timed: {0:o} index {1} at {2}, {3}", timedRecord.Time, timedRecord.Index, timedRecord.X, timedRecord.Y);
            using (var floatRecord = new FloatRecord(&floats))
                Console.WriteLine("float: {0:o} index {1}, {2}..{3}", floatRecord.Time, floatRecord.Index, floatRecord.LowerValue, floatRecord.UpperValue);
            using (var cache = new RecordCache())
            {
                var record = new NativeRecord();
                // The record's fields are written through the pointer from GetHandle rather than
                // through properties.
                record.GetHandle()->IntValue1 = int.Parse(args[3]);
                record.GetHandle()->DoubleValue1 = Number(args[4]);
                // The record is stored under the key in args[1], and the lookup below uses that
                // same key.
                cache.Add(int.Parse(args[1]), record);
                NativeRecord found = cache.GetRecord(int.Parse(args[1]));
                // Key + 1 was never added, so that lookup shows how the cache answers a missing
                // key: "none" when GetRecord returns null.
                Console.WriteLine("cached record {0}: {1}, {2}; record {3}: {4}", args[1], found.IntValue1, found.DoubleValue1, int.Parse(args[1]) + 1, cache.GetRecord(int.Parse(args[1]) + 1) == null ? "none" : "found");
                // The record is disposed explicitly, before the cache's using block ends.
                record.Dispose();
            }
        }

        /// <summary>A native entry list as the acquisition side fills it, read through NativeEntryCollection.</summary>
        private static void Entries(string[][] entries)
        {
            // Each input was split on ':' into value, index and flags; the malloc block holds one
            // NativeEntryBlock per input, and its address is kept in the int field Entries.
            var source = new NativeEntryListBlock { Count = entries.Length, Entries = (int)Crt.malloc((uint)(entries.Length * sizeof(NativeEntryBlock))) };
            // Fills the block by casting Entries back to a NativeEntryBlock pointer and indexing
            // it.
            for (int i = 0; i < entries.Length; i++)
                ((NativeEntryBlock*)source.Entries)[i] = new NativeEntryBlock { Value1 = Number(entries[i][0]), Index = int.Parse(entries[i][1]), Flags1 = int.Parse(entries[i][2]) };
            using (var collection = new NativeEntryCollection(&source))
            {
                // The malloc block is freed once the collection has been constructed and before
                // its entries are read.
                Crt.free((void*)source.Entries);
                // Each entry is disposed right after it is printed.
                foreach (var entry in collection.Entries)
                    using (entry)
                        Console.WriteLine("entry {0}: value {1}, flags {2}", entry.Index, entry.Value1, entry.Flags1);
            }
            // A collection built without a source list shows the count reported for the empty
            // case.
            using (var empty = new NativeEntryCollection())
                Console.WriteLine("empty list: {0} entries", empty.Entries.Count);
        }

        private static void Enumerate(int first, int last, double[] values)
        {
            // Allocates StdVector.Size bytes for the list header, then inserts each value at
            // position i with an element size of sizeof(double), which is 8.
            var list = (NativeReferenceHandle*)Crt.malloc(StdVector.Size);
            for (int i = 0; i < values.Length; i++)
            {
                double value = values[i];
                StdVector.Insert(list, i, &value, sizeof(double));
            }
            // The list and the flag true go to NativeReference, and the enumerable is given the
            // first and last indexes from args[1] and args[2]; its elements are cast to double for
            // printing.
            using (var reference = new NativeReference(list, true))
            using (var enumerable = new NativeEnumerable(reference, first, last))
                Console.WriteLine("values [{0}, {1}): {2}", first, last, string.Join(" ", enumerable.Cast<double>()));
        }

        /// <summary>Chainage along grid points (E,N or E,N,VALUE) in a transverse Mercator grid.</summary>
        private static void Chainage(string[] args)
        {
            // args[1] to args[4] feed the target in the order of the usage text: CM, SCALE, FE,
            // FN.
            var target = new ProcessTarget(Number(args[1]), Number(args[2]), Number(args[3]), Number(args[4]));
            // args[5] must be the exact enum name "True" or "Grid".
            var reference = (ProjectGlobalReference)Enum.Parse(typeof(ProjectGlobalReference), args[5]);
            var source = new ProcessSource();
            // Each point is split on commas: three or more numbers add a vertex carrying the third
            // as its value, two add a plain vertex, and z is always 0.0; a point with one number
            // throws at point[1].
            foreach (double[] point in args.Skip(6).Select(p => p.Split(',').Select(Number).ToArray()))
            {
                if (point.Length > 2)
                    source.AddVertexWithValue(new Vertex3D(point[0], point[1], 0.0), point[2]);
                else
                    source.AddVertex(new Vertex3D(point[0], point[1], 0.0));
            }
            // The same parsed reference is passed for both reference parameters.
            Console.WriteLine("processed: {0}", ModuleBridge.TryProcess(source, target, reference, reference));
            var segments = &source.c()->Segments;
            // Reads the Segments vector as an array of ChainSegment elements; the count is
            // evaluated again on each pass.
            for (int i = 0; i < StdVector.Count(segments, sizeof(ChainSegment)); i++)
            {
                var segment = (ChainSegment*)StdVector.At(segments, i, sizeof(ChainSegment));
                Console.WriteLine("segment {0}: {1:0.###} to {2:0.###} (grid length {3:0.###})", i, segment->StartValue, segment->EndValue, segment->Length);
            }
            // Processes the same source a second time and prints that result as well.
            Console.WriteLine("again: {0}", ModuleBridge.TryProcess(source, target, reference, reference));
        }

        private static void Options(int[] codes)
        {
            // The seven codes fill the block in the order of the usage text: FORMAT, LEVEL,
            // PRIMARY, SECONDARY, MODE, FLAGS, ACTIVE.
            var block = (NativeOptionsHandle*)Crt.malloc((uint)sizeof(NativeOptionsHandle));
            block->GeoFormat = codes[0];
            block->Level = codes[1];
            block->PrimaryReference.Value = codes[2];
            block->SecondaryReference.Value = codes[3];
            block->Mode = codes[4];
            block->Flags = codes[5];
            block->Active = codes[6];
            using (var options = new NativeOptions(block))
            {
                // The malloc block is freed once the wrapper has been constructed and before any
                // getter is called.
                Crt.free(block);
                Console.WriteLine("format {0}, level {1}, references {2}/{3}, mode {4}, active {5}", options.GetGeoFormat(), options.GetLevel(),
                    options.GetPrimaryReference(), options.GetSecondaryReference(), options.GetMode(), options.IsActive());
                // Tests each named FileAccessFlags value except None and All; Enum.GetValues lists
                // aliases that share a value once per name, so Distinct prints each set value only
                // once.
                Console.WriteLine("flags set: {0}", string.Join(" ", Enum.GetValues(typeof(FileAccessFlags)).Cast<FileAccessFlags>()
                    .Where(f => f != FileAccessFlags.None && f != FileAccessFlags.All && options.TestFlag(f)).Distinct()));
            }
            // A default-constructed wrapper shows the format, level and mode it reports without an
            // input block.
            using (var defaults = new NativeOptions())
                Console.WriteLine("defaults: format {0}, level {1}, mode {2}", defaults.GetGeoFormat(), defaults.GetLevel(), defaults.GetMode());
        }
    }
}
