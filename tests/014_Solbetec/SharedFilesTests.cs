/*
 * Covers a broad set of p014 wrappers. These include batch lists on disk, binning settings
 * validation and a named-pipe command pump. Also covered are views over native PPS, sensor,
 * configuration and time records, entry collections and enumerations over native vectors, and
 * chainage along a chain of vertices. The rest are option decoding, bin-set zones, session and
 * module start and stop, raised events, observation files and byte marshalling. Native blocks are
 * mostly built as locals and passed by address, so each view is checked against values written
 * just before. Time and March5 give the shared day that the time assertions count from, and
 * NativePointer reads private pointer fields that have no public accessor.
 */
extern alias p014;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Threading;
using p014::Solbetec.Geodetic;
using p014::Solbetec.QINSy.SharedFiles.Communication;
using p014::Solbetec.QINSy.SharedFiles.Project;
using Solbetec.Geometry;
using Xunit;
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
using NativeEntry = p014::NativeEntry;
using NativeFloatRecord = p014::NativeFloatRecord;
using NativeIntHolder = p014::NativeIntHolder;
using NativeOptions = p014::NativeOptions;
using NativeOptionsHandle = p014::NativeOptionsHandle;
using NativePulseBlock = p014::NativePulseBlock;
using NativeRecord = p014::NativeRecord;
using NativeReference = p014::NativeReference;
using NativeReferenceHandle = p014::NativeReferenceHandle;
using NativeSensorRecord = p014::NativeSensorRecord;
using NativeSession = p014::NativeSession;
using NativeSessionHandle = p014::NativeSessionHandle;
using NativeStarter = p014::NativeStarter;
using NativeState = p014::NativeState;
using NativeTimeRecord = p014::NativeTimeRecord;
using NativeTimestamp = p014::NativeTimestamp;
using NativeTimetagBlock = p014::NativeTimetagBlock;
using NativeWrapper = p014::NativeWrapper;
using ObservationRecord = p014::ObservationRecord;
using PpsPulse = p014::PpsPulse;
using PpsTimetag = p014::PpsTimetag;
using Quality = p014::Quality;
using RecordCache = p014::RecordCache;
using SensorRecord = p014::SensorRecord;
using SettingsValidator = p014::SettingsValidator;
using TimestampedRecord = p014::TimestampedRecord;

namespace Tests.SharedFiles
{
    public unsafe class SharedFilesTests
    {
        /// <summary>A native time: modified Julian day 60374 is 2024-03-05.</summary>
        private static NativeTimestamp Time(double seconds)
        {
            return new NativeTimestamp { Day = 60374, Seconds = seconds };
        }

        /// <summary>
        /// UTC midnight of the same day as Time's day number, so a value from Time(s) should read
        /// back as March5 plus s seconds.
        /// </summary>
        private static readonly DateTime March5 = new DateTime(2024, 3, 5, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>A wrapper's private native pointer (read through IL: Mono's reflection can't read pointer fields of instances).</summary>
        private static IntPtr NativePointer(object owner, string name)
        {
            // The dynamic method is attached to this module with visibility checks skipped, which
            // lets it load a private field of another assembly's type.
            var read = new DynamicMethod("read", typeof(IntPtr), new[] { typeof(object) }, typeof(SharedFilesTests).Module, true);
            ILGenerator il = read.GetILGenerator();
            il.Emit(OpCodes.Ldarg_0);
            // The argument is cast to the owner's runtime type before the field load, and the
            // field is looked up by name on that exact type.
            il.Emit(OpCodes.Castclass, owner.GetType());
            il.Emit(OpCodes.Ldfld, owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic));
            // Conv_I turns the loaded pointer into a native int so that it can be returned as an
            // IntPtr.
            il.Emit(OpCodes.Conv_I);
            il.Emit(OpCodes.Ret);
            return ((Func<object, IntPtr>)read.CreateDelegate(typeof(Func<object, IntPtr>)))(owner);
        }

        [Fact]
        public void BatchListSavesAndLoadsWithoutBlankItems()
        {
            string folder = Path.Combine(Path.GetTempPath(), "batch014");
            Directory.CreateDirectory(folder);
            var list = new BatchFileList { Header = "survey" };
            // The blank middle item does not survive the save and load.
            list.AddRange(new[] { "a.db", "", "b.db" });
            Assert.True(list.SaveBatch(folder));
            var loaded = new BatchFileList(folder);
            Assert.Equal("survey", loaded.Header);
            Assert.Equal(new[] { "a.db", "b.db" }, loaded);
            // Loading from a folder with no batch returns false and also empties the list,
            // dropping the items loaded before.
            Assert.False(loaded.LoadBatch(Path.Combine(folder, "none")));
            Assert.Empty(loaded);
            var context = new BatchContext();
            // A new context starts with priority 3 and an options object already created.
            Assert.Equal(3, context.Priority);
            Assert.NotNull(context.Options);
        }

        [Fact]
        public void BinningSettingsAreValidatedAndEdited()
        {
            var settings = new BinningSettings { Name = "grid", MaximumX = 100, BinSizeX = 10, MaximumY = 50, BinSizeY = 5 };
            Assert.True(SettingsValidator.Validate(settings));
            settings.BinSizeY = 0;
            // A zero bin size fails validation, and so do null and an empty list.
            Assert.False(SettingsValidator.Validate(settings));
            Assert.False(SettingsValidator.Validate((BinningSettings)null));
            Assert.False(SettingsValidator.Validate(new List<BinningSettings>()));
            using (var editor = new ConfigurationEditor { Settings = settings })
                Assert.Same(settings, editor.Settings);
        }

        [Fact]
        public void CommandPumpReceivesTheParentsCommandsUntilExit()
        {
            var received = new List<ChildProcessCommands>();
            var pump = new CommandPump("pump014test");
            // Commands may arrive while the test thread is sending or waiting, so the list is
            // locked on each add.
            pump.CommandReceived += command => { lock (received) received.Add(command); };
            foreach (var command in new[] { ChildProcessCommands.Play, ChildProcessCommands.Settings, ChildProcessCommands.Exit })
                using (var parent = new NamedPipeClientStream(".", "pump014test", PipeDirection.InOut))
                {
                    parent.Connect(5000);
                    // The command is sent as a 4-byte unsigned value in BitConverter's byte order.
                    parent.Write(BitConverter.GetBytes((uint)command), 0, 4);
                    // The pump answers each command with a single byte of value 1.
                    Assert.Equal(1, parent.ReadByte());
                }
            // The handler can fire after the reply, so the test waits up to 50 × 20 ms = 1 s for
            // all three commands.
            for (int i = 0; i < 50 && received.Count < 3; i++)
                Thread.Sleep(20);
            // Exit is delivered like any other command, after Play and Settings, in the order they
            // were sent.
            Assert.Equal(new[] { ChildProcessCommands.Play, ChildProcessCommands.Settings, ChildProcessCommands.Exit }, received.ToArray());
            pump.Stop();
        }

        [Fact]
        public void PpsViewsConvertTheNativeTimes()
        {
            // The system time is −1 s on day 0, and the test expects it to read as 1970-01-01.
            var block = new NativePulseBlock { Id = 7, UpdateCount = 42, PpsTime = Time(3600.5), SystemTime = new NativeTimestamp { Seconds = -1.0 } };
            using (var pulse = new PpsPulse(&block))
            {
                // Changing the block after construction leaves pulse.Id at 7, so the view keeps
                // the values it read when it was built.
                block.Id = 8;
                Assert.Equal(7, pulse.Id);
                Assert.Equal(March5.AddSeconds(3600.5), pulse.PpsTime);
                Assert.Equal(new DateTime(1970, 1, 1), pulse.SystemTime);
                // ToString starts with the update count, and only that prefix is checked.
                Assert.StartsWith("PPS pulse Update 42 pps Time ", pulse.ToString());
            }
            var tag = new NativeTimetagBlock { UpdateCount = 9, DecodedTime = Time(10), ReceivedTime = Time(11), SystemTime = Time(12) };
            using (var timetag = new PpsTimetag(&tag))
                Assert.Equal(new[] { 10.0, 11.0, 12.0 }, new[] { timetag.DecodedTime, timetag.ReceivedTime, timetag.SystemTime }.Select(t => (t - March5).TotalSeconds));
        }

        [Fact]
        public void RecordViewsReadTheirNativeRecords()
        {
            var sensor = new NativeSensorRecord { Time = Time(60), Status = 1, Latitude = 52.1, Northing = 5770000, Heading = 87.5f };
            using (var record = new SensorRecord(&sensor))
            {
                // Status can be set through the view, and it reads back as 2.
                record.Status = 2;
                // Time(60) is one minute past midnight, and the float heading passes through
                // unchanged as 87.5f.
                Assert.Equal(new object[] { March5.AddMinutes(1), 2, 52.1, 5770000.0, 87.5f }, new object[] { record.Time, record.Status, record.Latitude, record.Northing, record.Heading });
            }
            var settings = new NativeConfigRecord { Mode = 2, Enabled = 5, LowerLimit = -1, Scale = 2 };
            using (var config = new ConfigRecord(&settings))
                Assert.True(config.IsThirdMode && !config.IsFirstMode && config.Enabled && config.LowerLimit == -1 && config.Scale == 2);
            var timed = new NativeTimeRecord { Time = Time(1), Index = 4, X = 1.5, Y = 2.5 };
            using (var record = new TimestampedRecord(&timed))
                Assert.Equal(new object[] { March5.AddSeconds(1), 4, 1.5, 2.5 }, new object[] { record.Time, record.Index, record.X, record.Y });
            var floats = new NativeFloatRecord { Time = Time(2), LowerValue = 0.25f, UpperValue = 0.75f };
            using (var record = new FloatRecord(&floats))
                Assert.Equal(new object[] { March5.AddSeconds(2), 0.25f, 0.75f }, new object[] { record.Time, record.LowerValue, record.UpperValue });
            using (var cache = new RecordCache())
            {
                var native = new NativeRecord();
                // The float is written through the record's native handle before the record goes
                // into the cache under key 3.
                native.GetHandle()->FloatValue2 = 1.5f;
                cache.Add(3, native);
                Assert.Equal(1.5f, cache.GetRecord(3).FloatValue2);
                // A key that was never added gives null.
                Assert.Null(cache.GetRecord(4));
            }
        }

        [Fact]
        public void EntryCollectionKeepsItsOwnCopyOfTheEntries()
        {
            // Space for two entries of 144 bytes each, with the allocation's address stored in the
            // int field Entries.
            var source = new NativeEntryListBlock { Count = 2, Entries = (int)Crt.malloc(2 * 144) };
            ((NativeEntryBlock*)source.Entries)[1] = new NativeEntryBlock { Value1 = 2.5, Index = 11, Flags1 = -1 };
            using (var collection = new NativeEntryCollection(&source))
            {
                // Filling the source with 0xff after construction leaves the collection's entries
                // unchanged, so they were copied when the collection was built.
                Crt.memset((void*)source.Entries, 0xff, 2 * 144);
                List<NativeEntry> entries = collection.Entries;
                Assert.Equal(2, entries.Count);
                // Flags1 holds −1 in the block and reads as 4294967295, the same 32 bits taken as
                // unsigned.
                Assert.Equal(new object[] { 2.5, 11, 4294967295u }, new object[] { entries[1].Value1, entries[1].Index, entries[1].Flags1 });
            }
            Crt.free((void*)source.Entries);
            // A collection built without a block gives an empty list, not null.
            using (var empty = new NativeEntryCollection())
                Assert.Empty(empty.Entries);
        }

        [Fact]
        public void EnumerationWalksTheRangeAndRewindsOnEachPass()
        {
            // This is raw memory the size of a native vector, which StdVector.Insert then fills
            // with the four doubles 10, 20, 30 and 40.
            var list = (NativeReferenceHandle*)Crt.malloc(StdVector.Size);
            for (int i = 0; i < 4; i++)
            {
                double value = 10 * (i + 1);
                StdVector.Insert(list, i, &value, sizeof(double));
            }
            using (var reference = new NativeReference(list, true))
            using (var enumerable = new NativeEnumerable(reference, 1, 9))
            {
                Assert.Equal(new[] { 20.0, 30.0, 40.0 }, enumerable.Cast<double>());
                // A second pass gives the same values, so each enumeration starts again from index
                // 1.
                Assert.Equal(new[] { 20.0, 30.0, 40.0 }, enumerable.Cast<double>());
            }
        }

        private static ProcessSource Chain(params double[][] points)
        {
            var source = new ProcessSource();
            foreach (double[] p in points)
            {
                // A point with three elements carries a value at its vertex, while a point with
                // two has none.
                if (p.Length > 2)
                    source.AddVertexWithValue(new Vertex3D(p[0], p[1], 0), p[2]);
                else
                    source.AddVertex(new Vertex3D(p[0], p[1], 0));
            }
            return source;
        }

        private static double[] Values(ProcessSource source)
        {
            // Walks the native segment vector, taking each segment's start value and then its end
            // value.
            var segments = &source.c()->Segments;
            return Enumerable.Range(0, StdVector.Count(segments, sizeof(ChainSegment)))
                .SelectMany(i => new[] { ((ChainSegment*)StdVector.At(segments, i, sizeof(ChainSegment)))->StartValue, ((ChainSegment*)StdVector.At(segments, i, sizeof(ChainSegment)))->EndValue })
                .Select(v => Math.Round(v, 3)).ToArray();
        }

        [Fact]
        public void ChainageRunsAlongTheSegmentsOncePerReference()
        {
            var target = new ProcessTarget(3, 0.9996, 500000, 0);
            // Three vertices, running 100 m east and then 200 m north. The ends carry the values
            // 100 and 400, and the middle vertex has none.
            var grid = Chain(new[] { 500000, 5770000, 100.0 }, new[] { 500100, 5770000.0 }, new[] { 500100, 5770200, 400.0 });
            Assert.True(ModuleBridge.TryProcess(grid, target, ProjectGlobalReference.Grid, ProjectGlobalReference.Grid));
            // On grid distances the chainage runs 100 + 100 = 200 at the middle vertex and 200 +
            // 200 = 400 at the end. The middle vertex gives both the first segment's end and the
            // second segment's start.
            Assert.Equal(new[] { 100.0, 200, 200, 400 }, Values(grid));
            // Running again with the same reference returns false.
            Assert.False(ModuleBridge.TryProcess(grid, target, ProjectGlobalReference.Grid, ProjectGlobalReference.Grid));
            // The default reference measures on the ellipsoid: 100 m of grid on the central meridian are 100 / 0.9996 m.
            Assert.True(ModuleBridge.TryProcess(grid, target, ProjectGlobalReference.True, ProjectGlobalReference.True));
            // With the True reference the chainage reaches 100 + 100.04 = 200.04 and then 200.04 +
            // 200.08 = 400.12, no longer matching the end vertex's 400.
            Assert.Equal(new[] { 100.0, 200.04, 200.04, 400.12 }, Values(grid));
            // The Magnetic reference is refused.
            Assert.False(ModuleBridge.TryProcess(grid, target, ProjectGlobalReference.Magnetic, ProjectGlobalReference.Magnetic));
            var descending = Chain(new[] { 0, 0, 50.0 }, new[] { 30, 40, 0.0 });
            Assert.True(ModuleBridge.TryProcess(descending, target, ProjectGlobalReference.Grid, ProjectGlobalReference.Grid));
            // Values falling from 50 to 0 make the chainage count down along the 50 m segment from
            // (0, 0) to (30, 40).
            Assert.Equal(new[] { 50.0, 0 }, Values(descending));
            // A single vertex gives no segment and fails.
            Assert.False(ModuleBridge.TryProcess(Chain(new[] { 0, 0.0 }), target, ProjectGlobalReference.Grid, ProjectGlobalReference.Grid));
            // A target built with zeros after its first argument also fails.
            Assert.False(ModuleBridge.TryProcess(grid, new ProcessTarget(3, 0, 0, 0), ProjectGlobalReference.Grid, ProjectGlobalReference.Grid));
        }

        [Fact]
        public void OptionsAreDecoded()
        {
            var block = new NativeOptionsHandle { GeoFormat = 9, Level = 11, Mode = 3, Flags = 3, Active = 1 };
            block.PrimaryReference.Value = 2;
            block.SecondaryReference.Value = 7;
            using (var options = new NativeOptions(&block))
            {
                Assert.Equal(NativeOptions.FormatGeoEnumerations.Format_XML, options.GetGeoFormat());
                Assert.Equal(2, options.GetLevel());
                Assert.Equal(ProjectGlobalReference.Magnetic, options.GetPrimaryReference());
                Assert.Equal(ProjectGlobalReference.Grid, options.GetSecondaryReference());
                Assert.Equal(Quality.Released, options.GetMode());
                Assert.True(options.IsActive());
                // TestFlag is true only when every requested flag is set: this check shares Read
                // with the one above, yet fails.
                Assert.True(options.TestFlag(FileAccessFlags.Read | FileAccessFlags.Write));
                Assert.False(options.TestFlag(FileAccessFlags.Read | FileAccessFlags.Execute));
            }
            using (var defaults = new NativeOptions())
                Assert.Equal(NativeOptions.FormatGeoEnumerations.Format_Tides, defaults.GetGeoFormat());
        }

        [Fact]
        public void BinSetZonesGiveDegrees()
        {
            var state = new NativeState { Valid = 1 };
            // Zone angles go in as radians and read back in degrees, so π/4 gives 45 and −π/2
            // gives −90.
            var primary = new NativeBinSet.Zone("Grid", Math.PI / 4, -Math.PI / 2, 0, 0, 0, 31);
            using (var set = new NativeBinSet(&state, primary, new NativeBinSet.Zone("Local", 0, 0, 0, 0, 0, -999)))
            {
                Assert.True(set.IsValid);
                Assert.Equal(45.0, set.PrimaryZone.Latitude.Value, 9);
                Assert.Equal(-90.0, set.PrimaryZone.Longitude.Value, 9);
                Assert.Equal("Grid Zone 31", set.PrimaryZone.ToString());
                // With −999 as its last argument a zone prints its name alone, while 31 is
                // appended as "Zone 31".
                Assert.Equal("Local", set.SecondaryZone.ToString());
            }
        }

        [Fact]
        public void SessionStartsAndStopsOnce()
        {
            using (var session = new NativeSession())
            {
                // The native session block is read through the private field "session", since the
                // wrapper exposes no pointer.
                var handle = (NativeSessionHandle*)NativePointer(session, "session");
                session.Start();
                // The second Start is ignored, and Starts stays at 1.
                session.Start();
                Assert.Equal(new[] { 1, 1, 0 }, new[] { handle->Running, handle->Starts, handle->Stops });
                session.Stop();
                // Stop clears Running and counts one stop.
                Assert.Equal(new[] { 0, 1, 1 }, new[] { handle->Running, handle->Starts, handle->Stops });
            }
        }

        [Fact]
        public void ModuleStartupSetsTheNativeGlobalsAndStopFreesThem()
        {
            // Module1 is looked up by name in the wrappers' assembly, and its private static
            // fields are read by reflection.
            Type module = typeof(ModuleControl).Assembly.GetType("Module1");
            Func<string, object> global = name => module.GetField(name, BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            // RunStartup runs before StartModule, and the globals are checked after both.
            NativeStarter.RunStartup();
            ModuleControl.StartModule();
            Assert.Equal(Math.Sqrt(3.84146), (double)global("np"));
            Assert.Equal(Math.Sqrt(Math.Sqrt(2.220446049250313E-16)), (double)global("m6"));
            // bhe holds a pointer, so its boxed value is unboxed to an IntPtr. It is non-zero
            // after start and zero again after StopModule.
            Assert.NotEqual(IntPtr.Zero, (IntPtr)Pointer.Unbox(global("bhe")));
            ModuleControl.StopModule();
            Assert.Equal(IntPtr.Zero, (IntPtr)Pointer.Unbox(global("bhe")));
#pragma warning disable 618
            using (var transform = new LegacyTransform())
                transform.Release();
#pragma warning restore 618
        }

        [Fact]
        public void ReportAndComponentRaiseTheirEvents()
        {
            var reports = new List<p014::ReportData>();
            using (var report = new NativeWrapper())
            {
                report.Finished += (sender, e) => reports.Add(e.Data);
                // Finished is raised during Run, once, with data marked complete and valid.
                report.Run();
            }
            Assert.True(reports.Single().IsComplete && reports.Single().IsValid);
            using (var component = new ComponentConfig())
            {
                int changes = 0;
                component.Changed += (sender, e) => changes++;
                // Start raises Changed once and leaves the mode On.
                component.Start();
                Assert.Equal(1, changes);
                Assert.Equal(p014::Toggle.On, component.Mode);
            }
        }

        [Fact]
        public void ObservationFileLoads()
        {
            string file = Path.Combine(Path.GetTempPath(), "observation014.txt");
            // The lines are key=value pairs. The "Comment" line has no equals sign, and the keys
            // after it are still read.
            File.WriteAllLines(file, new[] { "Number=12", "Comment", "Value=3.25", "Time=2024-03-05T00:00:00Z" });
            using (var observation = new ObservationRecord(file))
                Assert.Equal(new object[] { true, 12, 3.25, March5 }, new object[] { observation.IsLoaded, observation.Number, observation.Value, observation.Time.ToUniversalTime() });
            using (var missing = new ObservationRecord(file + ".none"))
                Assert.False(missing.IsLoaded);
        }

        [Fact]
        public void BytesCrossToNativeAndBack()
        {
            byte[] data = { 7, 1, 0, 0 };
            byte* native = ByteMarshaller.CopyToNative(data);
            // Copying 4 bytes back from native memory returns the same bytes.
            Assert.Equal(data, ByteMarshaller.CopyToManaged(native, 4));
            Assert.Equal(263u, (uint)ByteMarshaller.a(data, typeof(uint)));
            // An empty array gives a null pointer, and a null pointer gives an empty array.
            Assert.True(ByteMarshaller.CopyToNative(new byte[0]) == null);
            Assert.Empty(ByteMarshaller.CopyToManaged(null, 4));
        }

        [Fact]
        public void HoldersKeepTheirValuesInNativeMemory()
        {
            using (var holder = new NativeIntHolder { Value = 42 })
            using (var buffer = new NativeBuffer { Length = 128 })
            {
                // The held int sits at the start of the native block.
                Assert.Equal(42, *(int*)holder.GetHandle());
                // The buffer's Length is stored at byte 8 of its native block.
                Assert.Equal(128, *(int*)((byte*)buffer.Handle + 8));
            }
        }
    }
}
