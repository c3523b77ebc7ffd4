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
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "import016-" + Guid.NewGuid().ToString("N"));

        public QpdImporterTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        private string PathOf(string name)
        {
            return Path.Combine(_dir, name);
        }

        /// <summary>The mean of the cell under the point in the grid's first layer; NaN for an empty cell.</summary>
        private static double Mean(string grid, double x, double y)
        {
            var document = new p007::SoundingGridDocument();
            Assert.True(document.LoadFileWithFlag(grid));
            var bin = new p007::SoundingGridBin { CellCenter = new Vertex(x, y) };
            bool read = new p007::GridReader(document).TryReadCells(0, p007::Solbetec.SharedFiles.SoundingGrid.SoundingGridLevelOfDetail.Lowest, bin);
            document.SetLocked();
            document.Dispose();
            return read ? (double)bin.Data[p007::Solbetec.SharedFiles.SoundingGrid.SoundingGridBinProperty.SigmaX] : double.NaN;
        }

        [Fact]
        public void RawDbImportPutsTheClippedChannelsIntoSideScanGridsOfTheSurfaceCells()
        {
            Assert.True(p007::SoundingGridCreator.CreateGrid(PathOf("nav.grid"), 0.5, new Vertex(100, 200), false, p007::Solbetec.SharedFiles.SoundingGrid.SoundingGridLayerType.Bathymetry));
            File.WriteAllLines(PathOf("raw.txt"), new[] { "1 1 100.2 200.2 -3 50", "1 1 100.7 200.7 -40 70", "1 2 101.2 200.2 3 80", "2 1 100.2 200.2 -2 11" });
            File.WriteAllLines(PathOf("gain.txt"), new[] { "1 2" });
            var settings = new QpdProcessorSettings { NavigationSurface = PathOf("nav.grid"), RawDbFile = PathOf("raw.txt"), UseSidescanGainFile = true, SidescanGainFile = PathOf("gain.txt"),
                UseClipRangePort = true, ClipRangePort = 10, QPDSystemIDs = { 1 } };
            settings.Items.Add(new CallerSettingsItem { QPDSystemId = 1, QPDChannelId = 1, QTGFile = PathOf("port.grid") });
            settings.Items.Add(new CallerSettingsItem { QPDSystemId = 1, QPDChannelId = 2, QTGFile = PathOf("starboard.grid") });
            using (var importer = new p016::QpdImporter(settings, "test"))
                Assert.True(importer.Import());
            Assert.Equal(100.0, Mean(PathOf("port.grid"), 100.2, 200.2));
            Assert.True(double.IsNaN(Mean(PathOf("port.grid"), 100.7, 200.7)));
            Assert.Equal(80.0, Mean(PathOf("starboard.grid"), 101.2, 200.2));

            settings.NavigationSurface = PathOf("raw.txt");
            using (var importer = new p016::QpdImporter(settings, "test"))
                Assert.False(importer.Import());
        }
    }
}
