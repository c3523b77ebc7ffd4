/*
 * Checks three shared-file types on their own. A sounding grid bin places its extremes from byte
 * grid positions. Digipol options round-trip through a binary stream. A time-difference operation
 * turns seconds into days from a stored time.
 */
extern alias p007;
using System;
using System.Collections.Generic;
using System.IO;
using Solbetec.Geometry;
using p007::Solbetec.SharedFiles.Digipol;
using p007::Solbetec.SharedFiles.SoundingGrid;
using Xunit;

namespace Tests.SolbetecSharedFiles
{
    public class SharedFilesTests
    {
        [Fact]
        public void BinPlacesItsExtremesInsideTheCellAndReadsTheJulianDay()
        {
            // The bin covers a 2 by 2 cell around (100, 200), which runs from 99 to 101 in x and
            // from 199 to 201 in y.
            var bin = new p007::SoundingGridBin { CellSize = 2.0, CellCenter = new Vertex(100, 200) };
            bin.Data[SoundingGridBinProperty.Minimum] = -12.5;
            bin.Data[SoundingGridBinProperty.GridXMin] = (byte)0;
            bin.Data[SoundingGridBinProperty.GridYMin] = (byte)255;
            bin.Data[SoundingGridBinProperty.Time] = 2440588.0;

            // Each byte position picks the centre of one of 256 slices across the cell: x index 0
            // gives 99 + 2*0.5/256, and y index 255 gives 199 + 2*255.5/256.
            Vertex3D low = bin.CellMinimum;
            Assert.Equal(99.0 + 2.0 * 0.5 / 256.0, low.X, 9);
            Assert.Equal(199.0 + 2.0 * 255.5 / 256.0, low.Y, 9);
            Assert.Equal(-12.5, low.Z);
            // The time is a Julian day, and Julian days start at noon, so day 2440588 begins at
            // 12:00 on 1 January 1970.
            Assert.Equal(new DateTime(1970, 1, 1, 12, 0, 0), bin.Time);
            // A maximum without its grid position is not placed.
            bin.Data[SoundingGridBinProperty.Maximum] = -14.0;
            Assert.True(double.IsNaN(bin.CellMaximum.Z));
            Assert.True(bin.HasAttribute(SoundingGridAttribute.Minimum));
            Assert.False(bin.HasAttribute(SoundingGridAttribute.Mean));
        }

        [Fact]
        public void DigipolOptionsReadBackWhatTheyWroteAndRefuseAnotherMarker()
        {
            var options = new DigipolOptions { ExePath = "digipol.exe", MinimumIterations = 3, AreaMinimum = new Vertex(1, 2) };
            options.IsoLines.Add(7, new List<int> { 4, 5 });
            var stream = new MemoryStream();
            options.Serialize(new BinaryWriter(stream));
            stream.Position = 0;

            var read = new DigipolOptions();
            Assert.True(read.Deserialize(new BinaryReader(stream)));
            Assert.Equal("digipol.exe", read.ExePath);
            Assert.Equal(3, read.MinimumIterations);
            Assert.Equal(4, read.MaximumIterations);
            Assert.Equal(new Vertex(1, 2), read.AreaMinimum);
            Assert.Equal(new List<int> { 4, 5 }, read.IsoLines[7]);

            var other = new MemoryStream();
            // A stream that starts with a different marker string is refused with false rather
            // than read.
            new BinaryWriter(other).Write("GridOptions");
            other.Position = 0;
            Assert.False(new DigipolOptions().Deserialize(new BinaryReader(other)));
        }

        [Fact]
        public void TimeDifferenceGivesDaysFromTheStoredTimeAndPassesValuesWithoutASource()
        {
            var operation = new p007::TimeDifferenceOperation();
            // DateToSeconds turns the date into seconds; with default settings, Execute returns
            // the value as given.
            double seconds = p007::DateTimeUtility.DateToSeconds(new DateTime(2024, 1, 3, 12, 0, 0));
            Assert.Equal(seconds, operation.Execute(new Vertex(0, 0), seconds));

            operation.Settings = new p007::TimeOperationSettings { Source = p007::TimeOperationSettings.TimeSource.Stored, StoredTime = new DateTime(2024, 1, 1) };
            // From 00:00 on 1 January to 12:00 on 3 January is 2.5 days.
            Assert.Equal(2.5, operation.Execute(new Vertex(0, 0), seconds), 9);
            // Settings of another type fall back to the defaults, which pass values through.
            operation.Settings = "not settings";
            Assert.Equal(42.0, operation.Execute(new Vertex(0, 0), 42.0));
        }
    }
}
