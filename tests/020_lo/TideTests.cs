/*
 * Checks the tide model types. TideStation keeps harmonic, admiralty and seasonal data per
 * instance, and ConstituentIndexer maps constituents and ordinal groups to fixed slot numbers.
 * StationContext factories each set a fixed combination of flags, handle holders lose their native
 * object on Dispose, and BufferProcessor flushes pending console output. The only shared state is
 * Console.Out, which one test swaps and then restores.
 */
extern alias p020;
using System;
using System.IO;
using p020::Solbetec.Tides;
using Xunit;
using AmplitudePhase = p020::AmplitudePhase;
using BufferProcessor = p020::BufferProcessor;
using ConstituentIndexer = p020::ConstituentIndexer;
using NamedPointerHolder = p020::NamedPointerHolder;
using NamedResourceHolder = p020::NamedResourceHolder;
using OrdinalGroup = p020::OrdinalGroup;
using ResourceTracker = p020::ResourceTracker;
using StationContext = p020::StationContext;
using TideSource = p020::TideSource;
using TideStation = p020::TideStation;
using TimeSeriesRecord = p020::TimeSeriesRecord;

namespace Tests.Tides
{
    public class TideTests
    {
        [Fact]
        public void StationsKeepTheirOwnParameters()
        {
            // The parameterless constructor gives a Harmonic station.
            var harmonic = new TideStation();
            var admiralty = new TideStation(TideStation.MethodKind.Admiralty);
            harmonic.FullHarmonicParameters.Add(Constituent._M2, new AmplitudePhase(0.9, 120));
            admiralty.AdmiraltyParameters.Coefficient12 = 0.4;
            admiralty.AdmiraltyParameters.MeanLevel = 2;

            Assert.Equal(TideStation.MethodKind.Harmonic, harmonic.Type);
            Assert.Equal(120, harmonic.FullHarmonicParameters[Constituent._M2].Phase);
            // Each station has its own collections. After the other station is filled, the
            // admiralty station's harmonic table stays empty and the harmonic station's admiralty
            // coefficient stays 0.
            Assert.Empty(admiralty.FullHarmonicParameters);
            Assert.Equal(0.4, admiralty.AdmiraltyParameters.Coefficient12);
            Assert.Equal(0.0, harmonic.AdmiraltyParameters.Coefficient12);
            // There is one seasonal correction per month, sized by Months.Total.
            Assert.Equal((int)TideStation.Months.Total, harmonic.SeasonalCorrections.Length);
            // A constituent can be added only once, and adding _M2 again throws ArgumentException.
            Assert.Throws<ArgumentException>(() => harmonic.FullHarmonicParameters.Add(Constituent._M2, new AmplitudePhase()));
        }

        [Fact]
        public void EachConstituentTakesTwoSlotsAfterTwenty()
        {
            var indexer = new ConstituentIndexer();
            Assert.Equal(20, indexer.GetSlot(Constituent._SA));
            Assert.Equal(101, indexer.GetNextSlot(Constituent._M2));
            Assert.Equal(178, indexer.GetSlot(Constituent._M8));
            // Ninth maps to 8, so ordinal groups are indexed from zero.
            Assert.Equal(8, indexer.GetIndex(OrdinalGroup.Ninth));
        }

        [Fact]
        public void NewTimeSeriesRecordIsEmpty()
        {
            var record = new TimeSeriesRecord();
            // A new record has an empty, not null, name and DateTime.MinValue as its last
            // calculation time.
            Assert.Equal(string.Empty, record.Name);
            Assert.Equal(DateTime.MinValue, record.LastCalcDate);
        }

        [Fact]
        public void ContextFactoriesSetTheirFlags()
        {
            var station = new TideStation();
            StationContext create = StationContext.Create(station), empty = StationContext.CreateEmpty(),
                blank = StationContext.CreateBlank(), locked = StationContext.CreateLocked();
            Assert.Same(station, create.Station);
            // Flags read as enabled, sealed, locked. Create sets the first two and keeps the
            // station, CreateEmpty only seals, CreateBlank sets none, and CreateLocked sets all
            // three.
            Assert.Equal(new[] { true, true, false }, new[] { create.IsEnabled, create.IsSealed, create.IsLocked });
            Assert.Equal(new[] { false, true, false }, new[] { empty.IsEnabled, empty.IsSealed, empty.IsLocked });
            Assert.Equal(new[] { false, false, false }, new[] { blank.IsEnabled, blank.IsSealed, blank.IsLocked });
            Assert.Equal(new[] { true, true, true }, new[] { locked.IsEnabled, locked.IsSealed, locked.IsLocked });
        }

        [Fact]
        public unsafe void HandlesHoldANativeObjectUntilDisposed()
        {
            var station = new NamedResourceHolder();
            var cursor = new NamedPointerHolder();
            // Both holders allocate their native object at construction, so the handles are
            // non-null before Dispose.
            Assert.True(station.Handle.GetHandle() != null);
            Assert.True(cursor.Handle.GetPointer() != null);
            station.Handle.Dispose();
            cursor.Handle.Dispose();
            // After Dispose, using either handle throws NullReferenceException.
            Assert.Throws<NullReferenceException>(() => { station.Handle.GetHandle(); });
            Assert.Throws<NullReferenceException>(() => { cursor.Handle.GetPointer(); });
        }

        [Fact]
        public void TrackerStartsAtStateZeroAndReleases()
        {
            var tracker = new ResourceTracker(new TideSource(), 37);
            // A new tracker reports state 0.
            Assert.Equal(0, tracker.State);
            tracker.Dispose();
        }

        [Fact]
        public void ProcessWritesOutTheCurrentOutput()
        {
            TextWriter console = Console.Out;
            var memory = new MemoryStream();
            try
            {
                // With AutoFlush off, the written text stays in the StreamWriter buffer, so the
                // stream is still empty before Process runs.
                Console.SetOut(new StreamWriter(memory) { AutoFlush = false });
                Console.Write("pending");
                Assert.Equal(0, memory.Length);
                new BufferProcessor().Process();
                // 7 bytes is "pending" in UTF-8, which shows that Process flushed Console.Out.
                Assert.Equal(7, memory.Length);
            }
            finally
            {
                // Restores the original writer so that later tests do not write into this memory
                // stream.
                Console.SetOut(console);
            }
        }
    }
}
