/*
 * Runs QpdImporter end to end against real files in a per-test temporary directory. Each test
 * builds a navigation grid with SoundingGridCreator, writes a small survey or raw sample text
 * file, lists which grid each system (and channel) feeds, imports, and then probes single cells of
 * the output grids. Cell opens a grid, reads the cell under a point from the first layer and
 * closes the grid again, and Sum reduces that cell to its SigmaX value, so each assertion is one
 * cell lookup. xUnit builds a new instance per test, so the constructor and Dispose give each test
 * its own directory and then remove it.
 */
extern alias p007;
extern alias p016;
using System;
using System.IO;
using Solbetec.Geometry;
using Xunit;
using p016::Solbetec.QINSy.ProcessingSettings.QpdProcessor;

namespace Tests.QpdImporter
{
    public class QpdImporterTests : IDisposable
    {
        /// <summary>
        /// A GUID in the name keeps parallel or repeated runs from sharing files.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "import016-" + Guid.NewGuid().ToString("N"));

        public QpdImporterTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            // The delete is recursive because the grids and text files written by the test are
            // still inside.
            Directory.Delete(_dir, true);
        }

        private string PathOf(string name)
        {
            return Path.Combine(_dir, name);
        }

        /// <summary>The cell under the point in the grid's first layer; null for an empty cell.</summary>
        private static p007::SoundingGridBin Cell(string grid, double x, double y)
        {
            var document = new p007::SoundingGridDocument();
            // A false here means the grid could not be opened. Failing at this point keeps a bad
            // file from showing up as an empty cell.
            Assert.True(document.LoadFileWithFlag(grid));
            var bin = new p007::SoundingGridBin { CellCenter = new Vertex(x, y) };
            // TryReadCells fills bin for the cell that contains CellCenter, at layer 0 and the
            // lowest level of detail. It returns false when the cell holds no data.
            bool read = new p007::GridReader(document).TryReadCells(0, p007::Solbetec.SharedFiles.SoundingGrid.SoundingGridLevelOfDetail.Lowest, bin);
            // The document is locked and disposed before returning, so the bin is all that is kept
            // from the file.
            document.SetLocked();
            document.Dispose();
            return read ? bin : null;
        }

        /// <summary>The sum of the soundings of the cell under the point; NaN for an empty cell.</summary>
        private static double Sum(string grid, double x, double y)
        {
            p007::SoundingGridBin bin = Cell(grid, x, y);
            // An empty cell gives NaN, so tests can assert emptiness with double.IsNaN.
            return bin == null ? double.NaN : (double)bin.Data[p007::Solbetec.SharedFiles.SoundingGrid.SoundingGridBinProperty.SigmaX];
        }

        [Fact]
        public void QpdImportPutsEachSystemIntoItsGridAtTheCreationDate()
        {
            // This is a 2 m grid anchored at (100, 200), so cells span x from 100 to 102, 102 to
            // 104, 104 to 106 and so on. That layout decides which cell each sounding below lands
            // in.
            Assert.True(p007::SoundingGridCreator.CreateGrid(PathOf("nav.grid"), 2.0, new Vertex(100, 200), false, p007::Solbetec.SharedFiles.SoundingGrid.SoundingGridLayerType.Bathymetry));
            File.WriteAllText(PathOf("a.qpd"), "QPD\nsystem typeMultiBeam A\nblock 1 2024-03-01T10:00:00\n100.5 200.5 -10\n101.5 201.5 -12\n"
                + "system typeSingleBeam B\nblock 1 2024-03-01T10:05:00\n104.5 200.5 -7\naudit Create 2024-02-28T09:00:00 2024-02-28T09:00:00 ann new\n");
            var settings = new QpdProcessorSettings { NavigationSurface = PathOf("nav.grid"), SurveyFile = PathOf("a.qpd") };
            // QPDSystemId 0 and 1 match the two system blocks in the order they appear in the
            // file: A goes to a.grid and B to b.grid.
            settings.Items.Add(new CallerSettingsItem { QPDSystemId = 0, QTGFile = PathOf("a.grid") });
            settings.Items.Add(new CallerSettingsItem { QPDSystemId = 1, QTGFile = PathOf("b.grid") });
            using (var importer = new p016::QpdImporter(settings, "test"))
                Assert.True(importer.Import());
            // Cells of 2 m from the surface: both soundings of system 0 fall into one.
            Assert.Equal(-22.0, Sum(PathOf("a.grid"), 101, 201));
            // The system B sounding at (104.5, 200.5) is absent from a.grid, which holds only
            // system 0. In b.grid its depth of -7 is the whole sum.
            Assert.True(double.IsNaN(Sum(PathOf("a.grid"), 104.5, 200.5)));
            Assert.Equal(-7.0, Sum(PathOf("b.grid"), 104.5, 200.5));
            p007::SoundingGridBin cell = Cell(PathOf("b.grid"), 104.5, 200.5);
            Assert.NotNull(cell);
            // The cell's time is the timestamp of the audit Create line, not the later time of the
            // sounding's block.
            Assert.Equal(new DateTime(2024, 2, 28, 9, 0, 0), cell.Time);
        }

        [Fact]
        public void RawDbImportPutsTheClippedChannelsIntoSideScanGridsOfTheSurfaceCells()
        {
            // With 0.5 m cells, (100.2, 200.2), (100.7, 200.7) and (101.2, 200.2) each fall into a
            // different cell.
            Assert.True(p007::SoundingGridCreator.CreateGrid(PathOf("nav.grid"), 0.5, new Vertex(100, 200), false, p007::Solbetec.SharedFiles.SoundingGrid.SoundingGridLayerType.Bathymetry));
            // The first two numbers of each line pick the system and channel, matching the items
            // below, and the last number is the sample value.
            File.WriteAllLines(PathOf("raw.txt"), new[] { "1 1 100.2 200.2 -3 50", "1 1 100.7 200.7 -40 70", "1 2 101.2 200.2 3 80", "2 1 100.2 200.2 -2 11" });
            File.WriteAllLines(PathOf("gain.txt"), new[] { "1 2" });
            // In the expected sums, channel 1 samples are doubled (50 becomes 100 in port.grid and
            // 11 becomes 22 in second.grid), while the channel 2 sample stays 80. The port sample
            // with -40 lies beyond ClipRangePort 10 and is left out, so its cell is empty, while
            // the one with -3 is kept.
            var settings = new QpdProcessorSettings { NavigationSurface = PathOf("nav.grid"), RawDbFile = PathOf("raw.txt"), UseSidescanGainFile = true, SidescanGainFile = PathOf("gain.txt"),
                UseClipRangePort = true, ClipRangePort = 10, QPDSystemIDs = { 1, 2 } };
            settings.Items.Add(new CallerSettingsItem { QPDSystemId = 1, QPDChannelId = 1, QTGFile = PathOf("port.grid") });
            settings.Items.Add(new CallerSettingsItem { QPDSystemId = 1, QPDChannelId = 2, QTGFile = PathOf("starboard.grid") });
            settings.Items.Add(new CallerSettingsItem { QPDSystemId = 2, QPDChannelId = 1, QTGFile = PathOf("second.grid") });
            using (var importer = new p016::QpdImporter(settings, "test"))
                Assert.True(importer.Import());
            Assert.Equal(100.0, Sum(PathOf("port.grid"), 100.2, 200.2));
            Assert.True(double.IsNaN(Sum(PathOf("port.grid"), 100.7, 200.7)));
            Assert.Equal(80.0, Sum(PathOf("starboard.grid"), 101.2, 200.2));
            // Each system's samples go only into its own channels' grids.
            Assert.Equal(22.0, Sum(PathOf("second.grid"), 100.2, 200.2));

            // A text file in place of the navigation grid makes Import return false instead of
            // throwing.
            settings.NavigationSurface = PathOf("raw.txt");
            using (var importer = new p016::QpdImporter(settings, "test"))
                Assert.False(importer.Import());
        }
    }
}
