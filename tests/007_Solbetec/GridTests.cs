/*
 * Exercises the sounding grid jobs of one program (aliased p007) on small grid files, using
 * another program (p010) only to build a CAD design model. Most tests build a grid with Grid:
 * CreateGrid makes an empty 1 m grid at (100, 200), the soundings go into an XYZ file beside it,
 * and a GridFileSettings fill imports them through a writable document. A test then runs one job
 * and reads the result back through Cell, Mean and Count. Those helpers each open their own
 * read-only document and close it again, so every check sees what the job wrote to disk rather
 * than a document still held open.
 */
extern alias p007;
extern alias p010;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Solbetec.Geometry;
using Solbetec.Math.Operations;
using p007::Solbetec.SharedFiles.SoundingGrid;
using Xunit;
using ContourSet = p007::Solbetec.Geometry.ContourSet;
using Document = p007::SoundingGridDocument;
using Entity = p007::Solbetec.Geometry.Entity;
using Envelope = p007::Solbetec.Geometry.Envelope;

namespace Tests.SolbetecSharedFiles
{
    /// <summary>The sounding grid jobs, on grids of 1 m cells from (100, 200).</summary>
    public class GridTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own directory and no
        /// files are shared between tests; Dispose removes it with everything in it.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "grid007-" + Guid.NewGuid().ToString("N"));

        /// <summary>Cells (column, row): (0, 0) -10.5 and -11.5, (1, 0) -12, (2, 1) -13, (3, 3) -15, (5, 2) -14.</summary>
        private static readonly string[] Soundings = { "100.2 200.3 -10.5", "100.8 200.9 -11.5", "101.5 200.5 -12", "102.5 201.5 -13", "103.5 203.5 -15", "105.1 202.2 -14" };

        public GridTests()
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

        /// <summary>A grid whose first layer holds the soundings, imported as an XYZ file.</summary>
        private string Grid(string name, params string[] soundings)
        {
            string file = PathOf(name);
            // The grid starts empty; CreateGrid returning false would stop the test here rather
            // than during the import.
            Assert.True(p007::SoundingGridCreator.CreateGrid(file, 1.0, new Vertex(100, 200), false, SoundingGridLayerType.Bathymetry));
            // The XYZ file is named after the grid plus ".xyz"; the file info test relies on that
            // name. With no soundings this writes an empty file, so the import leaves the grid
            // empty.
            File.WriteAllLines(file + ".xyz", soundings);
            Fill(file, new p007::GridFileSettings { FileNames = { file + ".xyz" } });
            return file;
        }

        private static void Fill(string file, p007::GridFillOperation operation)
        {
            // Fills write cells, so the document is opened writable through LoadFile.
            Document document = Open(file, false);
            Assert.True(operation.Begin(document, 0));
            operation.Fill();
            Close(document);
        }

        private static Document Open(string file, bool readOnly = true)
        {
            var document = new Document();
            // LoadFileWithFlag gives a read-only document (the file info test checks IsReadOnly on
            // one); LoadFile gives a writable one.
            Assert.True(readOnly ? document.LoadFileWithFlag(file) : document.LoadFile(file));
            return document;
        }

        private static void Close(Document document)
        {
            document.SetLocked();
            document.Dispose();
        }

        /// <summary>The cell under the point as the grid reader reads it; null for an empty cell.</summary>
        private static p007::SoundingGridBin Cell(string file, double x, double y, int layer = 0, SoundingGridLevelOfDetail lod = SoundingGridLevelOfDetail.Lowest)
        {
            Document document = Open(file);
            // The query point goes in as CellCenter, and TryReadCells replaces it with the centre
            // of the cell it finds: 100.3, 200.7 comes back as 100.5, 200.5.
            var bin = new p007::SoundingGridBin { CellCenter = new Vertex(x, y) };
            bool read = new p007::GridReader(document).TryReadCells(layer, lod, bin);
            Close(document);
            // An empty cell reads as false and so as null, which Mean turns into NaN.
            return read ? bin : null;
        }

        private static double Mean(string file, double x, double y, int layer = 0)
        {
            p007::SoundingGridBin bin = Cell(file, x, y, layer);
            // The mean is the sum of the depths over the number of soundings: cell (0, 0) holds
            // -10.5 and -11.5, so -22 / 2 = -11. Tests assert NaN to show that a cell is empty.
            return bin == null ? double.NaN : (double)bin.Data[SoundingGridBinProperty.SigmaX] / (int)bin.Data[SoundingGridBinProperty.Count];
        }

        private static int Count(string file)
        {
            Document document = Open(file);
            // The count is of filled cells: the six soundings fill five cells, because two of them
            // share cell (0, 0).
            int count = document.GetCount();
            Close(document);
            return count;
        }

        private static Entity Triangle(double x, double y, double size)
        {
            // A right triangle with legs of size along +x and +y. For Triangle(100, 200, 3), a
            // cell centre is inside when its offsets from (100, 200) add up to 3 or less, so
            // (102.5, 201.5), at 2.5 + 1.5 = 4, lies outside.
            return new Entity(new[] { new Vertex(x, y), new Vertex(x + size, y), new Vertex(x, y + size) });
        }

        [Fact]
        public void CreatedGridsHaveOneLayerOfTheTypeAndAnOriginFromTheFirstSounding()
        {
            // With 2 m cells the test expects Level4 at 8 m and Overview at 128 m, that is, 4 and
            // 64 times the cell size.
            var task = new p007::GridCreator { FileName = PathOf("a.grid"), CellSize = 2.0, Origin = new Vertex(10, 20) };
            Assert.True(task.Run());
            Document document = Open(PathOf("a.grid"));
            Assert.True(document.IsValid() && document.HasLayer(0) && !document.HasLayer(1));
            Assert.Equal(8.0, document.GetResolution(SoundingGridLevelOfDetail.Level4));
            Assert.Equal(128.0, document.GetResolution(SoundingGridLevelOfDetail.Overview));
            Close(document);

            // No origin is given here, so the single sounding at (7.7, 3.2) sets it, rounded down
            // to the whole 1 m cell (7, 3).
            Assert.True(p007::SoundingGridCreator.CreateGrid(PathOf("b.grid"), 1.0, SoundingGridLayerType.SideScan));
            File.WriteAllLines(PathOf("b.xyz"), new[] { "7.7 3.2 -1" });
            Fill(PathOf("b.grid"), new p007::GridFileSettings { FileNames = { PathOf("b.xyz") } });
            p007::SoundingGridInfo info;
            document = Open(PathOf("b.grid"));
            Assert.True(document.TryGetInfo(out info));
            Assert.Equal(SoundingGridLayerType.SideScan, info.Layers[0].Type);
            Assert.Equal(new Vertex(7, 3), info.Origin);
            Close(document);
            // A cell size of zero makes CreateGrid fail.
            Assert.False(p007::SoundingGridCreator.CreateGrid(PathOf("c.grid"), 0.0));
        }

        [Fact]
        public void GridCreationTaskExportsTheSystemsOfTheSessionThatThePreFilterPasses()
        {
            // The first system gives its soundings a fourth column (0 and 1); the second system's
            // sounding has none.
            File.WriteAllText(PathOf("a.qpd"), "QPD\nsystem typeMultiBeam A\nblock 1 2024-03-01T10:00:00\n100.5 200.5 -10 0\n101.5 200.5 -11 1\n"
                + "system typeSingleBeam B\nblock 7 2024-03-01T10:05:00\n102.5 200.5 -12\n");
            using (var session = new p007::BathymetrySession())
            {
                Assert.True(session.Open(PathOf("a.qpd")));
                // With the pre-filter on and flags 0, the test expects only the sounding marked 1,
                // at 101.5, to be dropped. The single-beam sounding, which has no flag column,
                // still reaches the grid.
                var task = new p007::GridCreationTask { Filename = PathOf("a.grid"), GridCenterPoint = new Vertex(100, 200), DataSource = session, UsePreFilterFlag = true, PreFilterFlags = 0 };
                Assert.True(task.Run());
            }
            Assert.Equal(-10.0, Mean(PathOf("a.grid"), 100.5, 200.5));
            Assert.True(double.IsNaN(Mean(PathOf("a.grid"), 101.5, 200.5)));
            Assert.Equal(-12.0, Mean(PathOf("a.grid"), 102.5, 200.5));
            // A data source that is not a session makes Run fail.
            Assert.False(new p007::GridCreationTask { Filename = PathOf("b.grid"), DataSource = "not a session" }.Run());
        }

        [Fact]
        public void ImportReadsTheXyzFileAfterItsSkippedLinesIntoTheCells()
        {
            string file = Grid("a.grid", Soundings);
            // The first line is skipped through SkipLines {1}; the other two are doubled by
            // DepthScale 2, giving -60 and -80.
            File.WriteAllLines(PathOf("more.xyz"), new[] { "100.5 200.5 1", "100.5 200.5 -30", "104.5 200.5 -40" });
            var import = new p007::GridFileSettings { FileNames = { PathOf("more.xyz") }, SkipLines = { 1 }, DepthScale = 2 };
            Fill(file, import);
            // The run is expected to send one message.
            Assert.Equal(1u, import.NumberOfMessagesSent);
            // Six cells: the five filled before, plus (4, 0) for the -80 sounding.
            Assert.Equal(6, Count(file));
            // Merged into the filled cell: -10.5, -11.5 and -60.
            Assert.Equal(-82.0 / 3, Mean(file, 100.5, 200.5), 9);
            Assert.Equal(-80.0, Mean(file, 104.5, 200.5));
        }

        [Fact]
        public void FillsWriteOnlyIntoTheirCellTypeAndOverwriteACellOnce()
        {
            string file = Grid("a.grid", Soundings);
            // The first two soundings fall in filled cell (0, 0); the third falls in empty cell
            // (4, 0).
            File.WriteAllLines(PathOf("more.xyz"), new[] { "100.5 200.5 -1", "100.6 200.6 -3", "104.5 200.5 -5" });
            Fill(file, new p007::GridFileSettings { FileNames = { PathOf("more.xyz") }, FillWriteMode = SoundingGridFillWriteMode.Overwrite, CellType = SoundingGridCellType.Filled });
            // The first sounding replaces the cell's old -10.5 and -11.5, and the second is merged
            // into it rather than replacing it again: (-1 + -3) / 2 = -2.
            Assert.Equal(-2.0, Mean(file, 100.5, 200.5));
            // With CellType Filled, the empty cell (4, 0) takes nothing.
            Assert.True(double.IsNaN(Mean(file, 104.5, 200.5)));
        }

        [Fact]
        public void FileInfoHoldsTheCellsExtentAndDepthsOfAGridAndOnlyTheNameOfAnotherFile()
        {
            string file = Grid("a.grid", Soundings);
            p007::GridFileInfo info = p007::GridFileInfoReader.ReadFileInfo(file);
            Assert.Equal(5, info.CellCount);
            // The X and Y extents are the edges of the filled columns 0 to 5 and rows 0 to 3. The
            // Z extents are single soundings, not cell means: -10.5 is the shallowest depth, not
            // cell (0, 0)'s mean of -11.
            Assert.Equal(new[] { 100.0, 106.0, 200.0, 204.0, -15.0, -10.5 }, new[] { info.MinimumX, info.MaximumX, info.MinimumY, info.MaximumY, info.MinimumZ, info.MaximumZ });
            // For a file that is not a grid, only the description, the bare file name, is filled
            // in; the extents stay NaN.
            info = p007::GridFileInfoReader.ReadFileInfo(file + ".xyz");
            Assert.Equal("a.grid.xyz", info.Description);
            Assert.True(double.IsNaN(info.MinimumX));
            // A grid opened read-only takes no layer.
            Document document = Open(file);
            Assert.True(document.IsReadOnly());
            Assert.False(document.AddLayer(SoundingGridLayerConfiguration.Simple, "more"));
            Close(document);
        }

        [Fact]
        public void CountLayerTaskAddsALayerOfTheSoundingCounts()
        {
            string file = Grid("a.grid", Soundings);
            Assert.True(new p007::CountLayerTask(file).Run());
            // Layer 1 holds each cell's number of soundings: 2 in cell (0, 0) and 1 in cell (5,
            // 2).
            Assert.Equal(2.0, Mean(file, 100.5, 200.5, 1));
            Assert.Equal(1.0, Mean(file, 105.5, 202.5, 1));
        }

        [Fact]
        public void BuilderAddsTheSourceBoundaryAtItsElevationRoundedToTheAttributeStep()
        {
            // This grid is created empty, so the builder writes the only data.
            string file = Grid("a.grid");
            Entity source = Triangle(110.5, 210.5, 2);
            // The test expects this elevation of 3.4 to land in the grid as 3.0.
            source.GetAttributes()[p007::Solbetec.Geometry.AttributeKey.Elevation] = 3.4;
            var builder = new p007::GridBuilder2(file) { Source = source, SoundingGridAttribute = SoundingGridAttribute.Quality };
            p007::ProgressState built = null;
            builder.Completed += (sender, state) => built = state;
            builder.Build();
            // Both counts are expected to be 3, the number of the triangle's vertices; (112.5,
            // 210.5) is the triangle's corner at (110.5 + 2, 210.5).
            Assert.Equal(3, built.Count);
            Assert.Equal(3, builder.nData);
            Assert.Equal(3.0, Mean(file, 112.5, 210.5));
        }

        [Fact]
        public void GridSamplerJoinsCellsAtACoarserLevelAndKeepsToItsPolygon()
        {
            string file = Grid("a.grid", Soundings);
            var sampler = new p007::GridSampler(file) { RemoveNaNValues = true };
            // At Level2 the 6 by 4 grid of 1 m cells is read as 2 m blocks, 3 across and 2 up.
            Assert.True(sampler.Sample(0, SoundingGridAttribute.Mean, SoundingGridLevelOfDetail.Level2));
            Assert.Equal(new[] { 3, 2 }, new[] { sampler.Width, sampler.Height });
            List<Vertex3D> points = sampler.ToList();
            // Two of the six blocks hold no cell, and RemoveNaNValues drops them. That leaves 4
            // points.
            Assert.Equal(4, points.Count);
            // The first block joins cells (0, 0) and (1, 0). Its value is the mean of all three
            // soundings, (-10.5 - 11.5 - 12) / 3 = -34/3, not the mean of the two cell means; the
            // point sits at the block's centre (101, 201).
            Assert.Equal(new Vertex3D(101, 201, -34.0 / 3), points[0]);
            // The polygon sample has no level argument; the test expects the counts of the two
            // cells whose centres lie in the triangle, (0, 0) with 2 and (1, 0) with 1. Cell (2,
            // 1) lies outside.
            Assert.True(sampler.Sample(0, SoundingGridAttribute.Count, new ContourSet(Triangle(100, 200, 3).Boundaries()[0].GetVertices())));
            Assert.Equal(new[] { 2.0, 1.0 }, sampler.Select(point => point.Z).ToArray());
            sampler.Dispose();
        }

        [Fact]
        public void ReaderReadsTheCellUnderAPointAndRegionAndIndexHoldIt()
        {
            string file = Grid("a.grid", Soundings);
            p007::SoundingGridBin bin = Cell(file, 100.3, 200.7);
            Assert.Equal(new Vertex(100.5, 200.5), bin.CellCenter);
            // CellMinimum is the deepest sounding itself, -11.5, along with where it lies (x
            // 100.8), not a cell-centre point.
            Assert.Equal(-11.5, bin.CellMinimum.Z);
            Assert.Equal(100.8, bin.CellMinimum.X, 2);
            Assert.Null(Cell(file, 104.5, 200.5));
            // At Level2 the point falls in the block joining cells (0, 0) and (1, 0), which
            // together hold 3 soundings.
            Assert.Equal(3, (int)Cell(file, 101.2, 201.2, 0, SoundingGridLevelOfDetail.Level2).Data[SoundingGridBinProperty.Count]);

            Document document = Open(file);
            var region = new p007::NativeRegionChecker(document);
            Assert.True(region.ContainsPoint(new Vertex3D(100.5, 200.5, 0)));
            // At the lowest level the point lies in the empty cell (1, 1), so the region leaves it
            // out, while the Level2 index holds it because its block has data.
            Assert.False(region.ContainsPoint(new Vertex3D(101.2, 201.2, 0)));
            Assert.True(new p007::NativeGridIndex(document, 0, SoundingGridLevelOfDetail.Level2).ContainsPoint(new Vertex3D(101.2, 201.2, 0)));
            Close(document);
        }

        [Fact]
        public void ModelsTakeTheGridCellsAndHoldThePointsInsideTheirArea()
        {
            string file = Grid("a.qtg", Soundings);
            using (var model = new p007::GridSource())
            {
                Assert.True(model.Import(PathOf("m.qtm")));
                Assert.True(p007::QtgReader.DoImport(model, file));
                var query = new p007::GridVertexQuery(model);
                Assert.True(query.ContainsVertex(new Vertex3D(102, 201, 0), 0));
                // Cell (0, 3), under (100.5, 203.5), is empty, so the model does not hold that
                // point, while (102, 201), on the edge of filled cell (1, 0), is held.
                Assert.False(query.ContainsVertex(new Vertex3D(100.5, 203.5, 0), 0));
            }
        }

        [Fact]
        public void RangeSamplerSplitsTheLayerIntoBlocksAndGivesItsValueRange()
        {
            string file = Grid("a.grid", Soundings);
            Document document = Open(file);
            // With six columns, 12 cells make two whole rows.
            var sampler = new p007::SoundingGridSampler(document) { BlockSize = 12 };
            Assert.True(sampler.TryAdd(0, null));
            // Only cells from rows 0 and 1 are enumerated below, so MaxY 2 lies past the block's
            // last row.
            Assert.Equal(new[] { 0, 2 }, new[] { sampler.CurrentCell.MinY, sampler.CurrentCell.MaxY });
            // The range covers the whole layer, not only this block: -15 comes from row 3, and -11
            // is cell (0, 0)'s mean.
            Assert.Equal(new[] { -15.0, -11.0 }, new[] { sampler.MinimumValue, sampler.MaximumValue });
            Assert.Equal(new[] { 100.5, 101.5, 102.5 }, sampler.Cast<p007::SoundingGridBin>().Select(bin => bin.CellCenter.X).ToArray());
            Close(document);
        }

        [Fact]
        public void EvaluatorTakesTheReferenceGridAndCoarsensToTheCellLimit()
        {
            // The reference grid holds one cell, (0, 0), at -10.
            string file = Grid("a.grid", Soundings), reference = Grid("ref.grid", "100.5 200.5 -10");
            Document document = Open(file);
            Envelope extent;
            var operation = new p007::SoundingGridValueOperation { FileName = reference, LayerId = 0 };
            p007::GridResult<double> result = p007::SoundingGridEvaluator.EvaluateAttribute(document, 0, SoundingGridAttribute.Mean, SoundingGridLevelOfDetail.Lowest, null, operation, out extent);
            Assert.Equal(new[] { 6, 4 }, new[] { result.Columns, result.Rows });
            // The operation gives cell (0, 0) as -11 against the reference -10, that is -1. Cell
            // (1, 0) has no reference cell, so it comes out NaN.
            Assert.Equal(-1.0, result[0, 0]);
            Assert.True(double.IsNaN(result[1, 0]));
            // The last argument limits the result to 2 cells. At 2 m the result would be 3 by 2 =
            // 6 cells, so it goes to 4 m: 2 by 1. The maximum of -10.5 is the shallowest sounding,
            // not a mean.
            result = p007::SoundingGridEvaluator.EvaluateAttribute(document, 0, SoundingGridAttribute.Maximum, SoundingGridLevelOfDetail.Lowest, null, null, out extent, 2);
            Assert.Equal(new[] { 2.0, 1.0, 4.0 }, new[] { result.Columns, result.Rows, result.CellSize });
            Assert.Equal(-10.5, result[0, 0]);
            Close(document);
        }

        [Fact]
        public void RebuildKeepsTheCellsTheFilterPassesOnAWritableGrid()
        {
            string file = Grid("a.grid", Soundings);
            Document document = Open(file, false);
            var walker = new p007::SafeGridHandle2(document);
            // The range is inclusive: the means -11, -12 and -13 pass, and -14 and -15 are
            // dropped, leaving 3 cells.
            walker.GridFilter.MeanRange = new SoundingGridFilter.Range(-13, -11) { Enable = true };
            Assert.True(walker.Rebuild(0));
            Close(document);
            Assert.Equal(3, Count(file));
            Assert.True(double.IsNaN(Mean(file, 103.5, 203.5)));
            // On a document opened read-only, Rebuild fails.
            Assert.False(new p007::SafeGridHandle2(Open(file)).Rebuild(0));

            // The filter empties the first row: the rows after it are still walked in place.
            file = Grid("b.grid", Soundings);
            document = Open(file, false);
            walker = new p007::SafeGridHandle2(document);
            // This range keeps only (3, 3) at -15 and (5, 2) at -14, so rows 0 and 1 lose every
            // cell.
            walker.GridFilter.MeanRange = new SoundingGridFilter.Range(-15, -14) { Enable = true };
            Assert.True(walker.Rebuild(0));
            Close(document);
            Assert.Equal(2, Count(file));
            Assert.True(double.IsNaN(Mean(file, 102.5, 201.5)));
        }

        [Fact]
        public void UpdateTaskClearsTheQualifierCellsAndFillsTheEmptyCellsFromTheData()
        {
            // The target holds -20 in cell (0, 0) and -30 in cell (3, 3); the qualifier grid marks
            // only cell (3, 3).
            string target = Grid("target.grid", "100.5 200.5 -20", "103.5 203.5 -30"), data = Grid("data.grid", Soundings), qualifier = Grid("q.grid", "103.5 203.5 0");
            var task = new p007::GridUpdateTask(target, true);
            task.ConfigureMerge(0, new List<string> { data }, new List<string> { qualifier }, false);
            Assert.True(task.Run());
            // The filled target cell keeps its own value; it is not replaced by the data grid's
            // -11.
            Assert.Equal(-20.0, Mean(target, 100.5, 200.5));
            // The qualifier clears cell (3, 3), and the data grid then fills it with -15.
            Assert.Equal(-15.0, Mean(target, 103.5, 203.5));
            // Five cells: the two target cells, plus (1, 0), (2, 1) and (5, 2) filled from the
            // data grid.
            Assert.Equal(5, Count(target));
        }

        [Fact]
        public void MergeTaskJoinsTheGridsThroughPartitionFiles()
        {
            string target = Grid("target.grid"), a = Grid("a.grid", Soundings), b = Grid("b.grid", "100.5 200.5 -14", "110.5 210.5 -1");
            var task = new p007::GridUpdateTask(target, true);
            task.ConfigureMerge(0, new List<string> { a, b }, new List<string>(), new List<string>());
            Assert.True(task.Run());
            // Both inputs' soundings meet in cell (0, 0): (-10.5 - 11.5 - 14) / 3 = -12.
            Assert.Equal(-12.0, Mean(target, 100.5, 200.5));
            // Six cells: a's five, plus b's cell at (110.5, 210.5).
            Assert.Equal(6, Count(target));
            // The partition file written for the merge is gone once the run ends.
            Assert.False(File.Exists(Path.ChangeExtension(a, ".partitions")));
        }

        [Fact]
        public void ScheduledFilesJoinIntoTheTargetInsideTheArea()
        {
            string target = Grid("target.grid", "100.5 200.5 -14"), a = Grid("a.grid", Soundings);
            var task = new p007::GridUpdateTask2(target);
            // The missing file does not make Run fail.
            task.ScheduleFilesWithOptions(0, SoundingGridLevelOfDetail.Lowest, new List<string> { a, PathOf("missing.grid") }, Triangle(100, 200, 3));
            Assert.True(task.Run());
            // -14 from the target, joined with a's -10.5 and -11.5: -36 / 3 = -12.
            Assert.Equal(-12.0, Mean(target, 100.5, 200.5));
            // Only a's cells (0, 0) and (1, 0) lie inside the triangle, and (0, 0) is already
            // filled, so the count is 2.
            Assert.Equal(2, Count(target));
        }

        [Fact]
        public void ColumnWriterSetsEveryLayerInsideTheArea()
        {
            string file = Grid("a.grid", Soundings);
            Assert.True(new p007::CountLayerTask(file).Run());
            Document document = Open(file, false);
            Assert.True(new p007::ColumnWriter(document).WriteColumns(Triangle(100, 200, 3), -7));
            Close(document);
            // The triangle holds six cell centres, those whose offsets add up to 3 or less,
            // centres on the edge included. Two of them were filled already, so 5 + 4 = 9.
            Assert.Equal(9, Count(file));
            Assert.Equal(-7.0, Mean(file, 102.5, 200.5));
            // Layer 1, added by the count task, is set to -7 as well.
            Assert.Equal(-7.0, Mean(file, 100.5, 200.5, 1));
            // Cell (2, 1) is outside the triangle and keeps its -13.
            Assert.Equal(-13.0, Mean(file, 102.5, 201.5));
        }

        [Fact]
        public void RadialSearchAddsTheEmptyTilesAroundATile()
        {
            string file = Grid("a.grid", Soundings);
            Document document = Open(file, false);
            var candidates = new Entity();
            Assert.True(new p007::RadialCandidateGenerator(document).SearchAll(candidates));
            Close(document);
            Assert.Equal(8, candidates.Boundaries().Count);
            // Eight boundaries are the ring of tiles around the tile holding the data. With tiles
            // 64 m across from (100, 200), the tile at (164, 264) is its north-east neighbour.
            Assert.Contains(candidates.Boundaries(), tile => tile.GetVertices()[0] == new Vertex(164, 264));
        }

        [Fact]
        public void QuadrantFillInterpolatesWhereAllFourQuadrantsHoldACell()
        {
            // The four soundings sit at the corners of a 3 by 3 block of cells: (0, 0), (2, 0),
            // (0, 2) and (2, 2).
            string file = Grid("a.grid", "100.5 200.5 -10", "102.5 200.5 -10", "100.5 202.5 -20", "102.5 202.5 -20");
            Fill(file, new p007::QuadrantSplitter { FindAllSets = true });
            // A cell on a quadrant's axis counts to the quadrant on its east or north: the
            // centre, and the cells east and north of it, find all four.
            Assert.Equal(7, Count(file));
            // Cell (1, 0) is not filled.
            Assert.True(double.IsNaN(Mean(file, 101.5, 200.5)));
            // The centre cell takes the mean of the four corners: (-10 - 10 - 20 - 20) / 4 = -15.
            Assert.Equal(-15.0, Mean(file, 101.5, 201.5), 9);
            // The test expects the interpolated cell to carry flags 4.
            Assert.Equal(4, Cell(file, 101.5, 201.5).Flags);
        }

        [Fact]
        public void OffsetFillWidensTheDataByTheTolerance()
        {
            string file = Grid("a.grid", "100.5 200.5 -10", "103.5 200.5 -20");
            Fill(file, new p007::OffsetSettings { Tolerance = 1.0 });
            // Each data cell spreads to the cells whose centres lie within 1 m: the west and east
            // neighbours of (0, 0), and the west and south neighbours of (3, 0).
            Assert.Equal(new[] { -10.0, -10.0, -20.0, -20.0 }, new[] { Mean(file, 99.5, 200.5), Mean(file, 101.5, 200.5), Mean(file, 102.5, 200.5), Mean(file, 103.5, 199.5) });
            // Cell (1, 1) is √2 m from (0, 0), beyond the tolerance, so it stays empty.
            Assert.True(double.IsNaN(Mean(file, 101.5, 201.5)));
        }

        [Fact]
        public void DigipolFillTakesTheGridTheProgramInterpolates()
        {
            string file = Grid("a.grid", "100.5 200.5 -10", "102.5 200.5 -20");
            var digipol = new p007::DigipolRunner { CellType = SoundingGridCellType.Empty };
            // The program is looked for next to the test assembly.
            digipol.Option.ExePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Digipol.exe");
            digipol.Option.SearchDistance = 2;
            var output = new List<string>();
            digipol.ProgressChanged += (sender, e) => output.Add(e.Message);
            Fill(file, digipol);
            // The empty cell between -10 and -20 gets -15.
            Assert.Equal(-15.0, Mean(file, 101.5, 200.5), 9);
            // With CellType Empty, the filled cell (0, 0) keeps its value.
            Assert.Equal(-10.0, Mean(file, 100.5, 200.5));
            // The program's output reaches the test through ProgressChanged.
            Assert.Contains("Digipol output: iteration 1: 3 cells", output);
        }

        [Fact]
        public void DesignModelFillSetsTheModelHeightInTheEmptyCells()
        {
            string file = Grid("a.grid", Soundings), model = PathOf("model.qad");
            using (var top = new p010::ChildCollection())
            {
                p010::ChildCollection layer = p010::CadContainerHelper.AddLayer(top, 1, "design", Color.Red);
                // The three vertices make the plane z = (x - 100) + 2(y - 200).
                var mesh = new p010::MeshGeometry();
                mesh.AddVertex(new Vertex3D(100, 200, 0));
                mesh.AddVertex(new Vertex3D(110, 200, 10));
                mesh.AddVertex(new Vertex3D(100, 210, 20));
                mesh.AddTriangle(0, 1, 2);
                layer.Add(mesh);
                Assert.True(p010::CadFileLoader.SaveDocument(top, model));
            }
            Fill(file, new SoundingGridFillDesignModel { DesignModel = model, DesignLayer = 1, CellType = SoundingGridCellType.Empty });
            // At (101.5, 201.5) the plane gives 1.5 + 2 * 1.5 = 4.5, and that cell was empty.
            Assert.Equal(1.5 + 2 * 1.5, Mean(file, 101.5, 201.5), 9);
            // Filled cell (0, 0) keeps its mean of -11.
            Assert.Equal(-11.0, Mean(file, 100.5, 200.5));
        }

        [Fact]
        public void AccumulatorWritesTheMeasuredCellsToItsExportFile()
        {
            string file = Grid("a.grid", Soundings);
            Fill(file, new p007::OffsetSettings { Tolerance = 1.0 });
            var writer = new p007::ExportWriter();
            Fill(file, new p007::GridAccumulator { ExportName = PathOf("out.xyz"), Writer = writer, DepthScale = -1 });
            string[] lines = File.ReadAllLines(PathOf("out.xyz"));
            // The offset fill added cells, yet only the five cells that hold soundings are
            // written.
            Assert.Equal(5, lines.Length);
            // DepthScale -1 turns cell (0, 0)'s mean of -11 into 11.
            Assert.Contains("100.5 200.5 11", lines);
            // The writer's text holds the same lines as the file.
            Assert.Equal(lines, writer.GetText().TrimEnd().Split(new[] { Environment.NewLine }, StringSplitOptions.None));
        }

        [Fact]
        public void ExportOptionsWriteErMapperAndArcInfoGrids()
        {
            string file = Grid("a.grid", Soundings);
            Document document = Open(file);
            // Width 4 makes each grid row of six values wrap after four values.
            new p007::ExportOptions(document) { Path = PathOf("a.ers"), Width = 4, DataMode = SoundingGridAttribute.Count }.Validate();
            new p007::ExportOptions(document) { Path = PathOf("a.asc"), ExportFileType = ExportFileTypes.ArcInfo, Step = SoundingGridLevelOfDetail.Level2 }.Validate();
            Close(document);
            string[] ers = File.ReadAllLines(PathOf("a.ers"));
            // Northings 204 is the grid's north edge: 200 plus 4 rows.
            Assert.Equal(new[] { "NrOfLines = 4", "NrOfCellsPerLine = 6", "Northings = 204" }, new[] { ers[0], ers[1], ers[5] });
            // The last lines are the south row, 0: counts 2 and 1, then four empty cells, marked
            // -32768 and wrapped at four values.
            Assert.Equal(new[] { "2 1 -32768 -32768", "-32768 -32768" }, ers.Skip(13).ToArray());
            var cells = new global::Solbetec.File.Points.ArcInfoPointsReader(PathOf("a.asc")).Where(cell => cell.Z != -32768).ToList();
            // The ArcInfo file runs from north to south at 2 m: the north row of blocks (-15, -14)
            // first, then the south row (-34/3, -13).
            Assert.Equal(new[] { -15.0, -14.0, -34.0 / 3, -13.0 }, cells.Select(cell => cell.Z).ToArray());
            // The third value belongs to the south-west block, whose centre is (101, 201).
            Assert.Equal(new Vertex(101, 201), (Vertex)cells[2]);
        }

        [Fact]
        public unsafe void GeoTiffHoldsTheValuesOrTheirColoursWithAWorldFile()
        {
            string file = Grid("a.grid", Soundings);
            foreach (var format in new[] { p007::GeoTiffExporter.TiffFormat.Colordepth32bppDEM, p007::GeoTiffExporter.TiffFormat.Colordepth8bppIndexed })
            {
                var exporter = new p007::GeoTiffExporter { Name = PathOf(format + ".tif"), Format = format };
                exporter.Open(file, 0);
                exporter.Run();
                exporter.Dispose();
            }
            using (var image = new Bitmap(PathOf("Colordepth32bppDEM.tif")))
            {
                BitmapData pixels = image.LockBits(new Rectangle(0, 0, 6, 4), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
                // The image's top row is the grid's north row, 3, so the float in pixel (3, 0) is
                // cell (3, 3)'s -15. Each pixel takes 4 bytes.
                Assert.Equal(-15f, *(float*)((byte*)pixels.Scan0 + 3 * 4));
                // The first value of the fourth scan line is cell (0, 0)'s mean of -11.
                Assert.Equal(-11f, *(float*)((byte*)pixels.Scan0 + 3 * pixels.Stride));
                image.UnlockBits(pixels);
            }
            using (var image = new Bitmap(PathOf("Colordepth8bppIndexed.tif")))
            {
                // The test expects the deepest value to show blue and the shallowest red; empty
                // cell (1, 2), at pixel (1, 1), is transparent.
                Assert.Equal(Color.FromArgb(255, 0, 0, 255), image.GetPixel(3, 0));
                Assert.Equal(Color.FromArgb(255, 255, 0, 0), image.GetPixel(0, 3));
                Assert.Equal(0, image.GetPixel(1, 1).A);
            }
            // World file lines: pixel width, two rotation terms, minus the pixel height, then the
            // centre of the top-left pixel, cell (0, 3) at (100.5, 203.5).
            Assert.Equal(new[] { "1", "0", "0", "-1", "100.5", "203.5" }, File.ReadAllLines(PathOf("Colordepth8bppIndexed.tfw")));
        }

        [Fact]
        public void FileWriterWritesEveryStrideThCellAsText()
        {
            string file = Grid("a.grid", Soundings);
            var writer = new p007::SoundingGridFileWriter { Name = PathOf("out.txt"), Stride = 2, Attribute = SoundingGridAttribute.Count };
            writer.Open(file, 0);
            writer.Run();
            writer.Dispose();
            // Stride 2 visits columns 0, 2 and 4 of rows 0 and 2. Of these, only (0, 0) is filled,
            // and empty cells are not written.
            Assert.Equal(new[] { "100.5 200.5 2" }, File.ReadAllLines(PathOf("out.txt")));
        }

        [Fact]
        public void RenderOptionsComeBackFromTheirContainerWithTheirReference()
        {
            var container = new SoundingGridRenderOptionsContainer();
            var options = new SoundingGridRenderOptions { ActiveGridAttribute = new p007::SoundingGridColumn(SoundingGridAttribute.Minimum), ColorValueMode = SoundingGridColorValueModes.UserDefined,
                ReferenceType = SoundingGridReferenceTypes.Value, ReferenceSettings = 4.0, UnderflowColor = Color.Blue };
            options.MinimumValue = -20;
            options.MaximumValue = -5;
            container.AddRenderOptions(new SoundingGridRenderOptions(), false);
            // The second options, set active here, are expected to come back with Id 1.
            container.AddRenderOptions(options, true);
            var stream = new MemoryStream();
            container.Serialize(new BinaryWriter(stream));
            stream.Position = 0;
            var read = new SoundingGridRenderOptionsContainer();
            read.Deserialize(new BinaryReader(stream));
            SoundingGridRenderOptions active = read.ActiveRenderOptions;
            Assert.Equal(1, active.Id);
            // The description is taken from the active attribute's name.
            Assert.Equal("Minimum", active.Description);
            Assert.Equal(new[] { -20.0, -5.0 }, new[] { active.MinimumValue, active.MaximumValue });
            Assert.Equal(Color.Blue.ToArgb(), active.UnderflowColor.ToArgb());
            // With a reference value of 4, the operation maps 10 to 6, that is, 10 - 4.
            Assert.Equal(6.0, active.ValueOperation.Execute(new Vertex(0, 0), 10.0));
            // The first, default options have no set minimum and come back NaN.
            Assert.True(double.IsNaN(read.RenderOptions[0].MinimumValue));
            // Through XmlSerializer the active options come back too.
            var xml = new System.Xml.Serialization.XmlSerializer(typeof(SoundingGridRenderOptionsContainer));
            var text = new StringWriter();
            xml.Serialize(text, container);
            Assert.Equal(1, ((SoundingGridRenderOptionsContainer)xml.Deserialize(new StringReader(text.ToString()))).ActiveRenderOptions.Id);
        }
    }
}
