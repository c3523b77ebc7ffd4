/*
 * Covers Cube parameter handling and processing: named presets, custom XML configurations,
 * single-precision storage, binary and XML serialisation, and cloning. CubeProcessor runs turn a
 * text file of "x y depth" soundings into one resolved depth per cell, written either to a .cube
 * file or into a GridContext. Parameters are disposable and created in using blocks, and a
 * processor reads its parameter object's current values on each Run. The file also checks the
 * radius query of SpatialMatcher and the trace line format of TraceTimer.
 */
extern alias p017;
using System;
using System.Collections.Generic;
using System.IO;
using p017::Solbetec.Grid.Cube;
using Solbetec.Geometry;
using Xunit;
using CubeProcessor = p017::CubeProcessor;
using GridContext = p017::GridContext;

namespace Tests.Cube
{
    public class CubeTests
    {
        private static string Soundings(params string[] lines)
        {
            // GetTempFileName creates the file, the given lines replace its content, and the path
            // is then handed to the processor or matcher.
            string file = Path.GetTempFileName();
            File.WriteAllLines(file, lines);
            return file;
        }

        [Fact]
        public void PresetsHoldTheirValues()
        {
            using (var deep = CubeParameters.FromConfiguration(CubeConfiguration.DeepWater, null))
            using (var custom = CubeParameters.FromConfiguration(CubeConfiguration.Custom, "missing.xml"))
            {
                // The Tolerance comparer is needed because values are stored as singles, so 2.95
                // reads back as the nearest float rather than exactly 2.95.
                Assert.Equal(new[] { 20, 2, 3, 2.95 }, new[] { deep.CapturePercent, deep.FixedCaptureRadius, deep.EstimateOffset, deep.HorizontalErrorScale }, new Tolerance());
                Assert.Equal("Default", custom.Description);
                Assert.Equal(4.0, custom.EstimateOffset);
            }
        }

        [Fact]
        public void ValuesAreStoredAsSingles()
        {
            using (var p = new CubeParameters { CapturePercent = 0.1, UsedFixedCaptureRadius = true, ResolveAlgorithm = CubeResolveAlgorithm.Posterior })
            {
                // 0.1 goes in as a double and comes back as (double)0.1f, about 0.1000000015,
                // which shows the value passed through a float.
                Assert.Equal((double)0.1f, p.CapturePercent);
                Assert.True(p.UsedFixedCaptureRadius);
                Assert.Equal(CubeResolveAlgorithm.Posterior, p.ResolveAlgorithm);
            }
        }

        [Fact]
        public void BinaryRecordsRoundTripAndVersionOneIsSkipped()
        {
            var stream = new MemoryStream();
            using (var p = CubeParameters.ShallowWater)
            {
                p.UsedFixedCaptureRadius = true;
                // Write puts the record into the stream, and Position is reset to 0 before
                // reading; otherwise Read would start at the end.
                p.Write(new BinaryWriter(stream));
            }
            stream.Position = 0;
            using (var p = new CubeParameters())
            {
                p.Read(new BinaryReader(stream));
                // 0.4f in the expected array is the stored single widened to double, so an exact
                // comparison works without Tolerance.
                Assert.Equal(new[] { 4, 0.4f, 2, 0.5 }, new[] { p.CapturePercent, p.FixedCaptureRadius, p.EstimateOffset, p.HorizontalErrorScale });
                Assert.True(p.UsedFixedCaptureRadius);

                var old = new MemoryStream();
                var writer = new BinaryWriter(old);
                // This builds a version-one record by hand: a leading int, then three ints and
                // three doubles. Read must consume all of it (Position equals Length) while
                // CapturePercent stays at the 4 from the earlier read, so the record is skipped
                // rather than applied.
                writer.Write(20130218);
                writer.Write(1); writer.Write(2); writer.Write(3);
                writer.Write(4.0); writer.Write(5.0); writer.Write(6.0);
                old.Position = 0;
                p.Read(new BinaryReader(old));
                Assert.Equal(old.Length, old.Position);
                Assert.Equal(4, p.CapturePercent);
            }
        }

        [Fact]
        public void XmlFilesRoundTripAndServeAsCustomParameters()
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            using (var p = CubeParameters.DeepWater)
            {
                p.ResolveAlgorithm = CubeResolveAlgorithm.Likelyhood;
                // The XML file keeps the description and the changed algorithm, so loading it as
                // Custom gives the Deep Water values instead of the Default fallback.
                p.WriteXml(file);
            }
            using (var p = CubeParameters.FromConfiguration(CubeConfiguration.Custom, file))
            {
                Assert.Equal("Deep Water", p.Description);
                Assert.Equal(CubeResolveAlgorithm.Likelyhood, p.ResolveAlgorithm);
                Assert.Equal(20, p.CapturePercent);
            }
        }

        [Fact]
        public void ClonesHaveTheirOwnBlock()
        {
            using (var p = CubeParameters.Default)
            using (var copy = (CubeParameters)p.Clone())
            {
                // Changing the clone must leave the original's EstimateOffset at 4, which shows
                // the clone owns a separate parameter block.
                copy.EstimateOffset = 1;
                Assert.Equal(4, p.EstimateOffset);
                Assert.Equal(5, copy.CapturePercent);
                Assert.Equal("Default", copy.Description);
            }
        }

        [Fact]
        public void RunResolvesEachCellAndReportsProgress()
        {
            // A spike at 24 m comes first in cell (0, 0); cell (3, 0) has one sounding.
            string file = Soundings("0.4 0.5 24", "0.2 0.3 20", "0.6 0.4 20.2", "0.5 0.8 19.9", "bad line", "3.6 0.5 25");
            var reports = new List<string>();
            using (var p = new CubeParameters { CapturePercent = 4, EstimateOffset = 2, HorizontalErrorScale = 1 })
            using (var processor = new CubeProcessor(file, p))
            {
                // Each report is recorded as its description plus task size, and exactly one
                // report is expected for the whole run.
                processor.ProgressChanged += (sender, e) => reports.Add(e.Description + " " + e.TaskSize);
                // The default algorithm resolves cell (0, 0) to the 24 m spike even though the
                // other three soundings there are near 20. The bad line is skipped, and each cell
                // goes to the input path plus .cube as its centre, its depth and a fourth value.
                Assert.True(processor.Run());
                Assert.Equal(new[] { "Processing Cube 4" }, reports);
                Assert.Equal(new[] { "0.5 0.5 24 1.005", "3.5 0.5 25 1.005" }, File.ReadAllLines(file + ".cube"));

                // The same processor picks up the changed ResolveAlgorithm on its next Run. With
                // Posterior the spike no longer sets the depth, which comes out near 20.04.
                p.ResolveAlgorithm = CubeResolveAlgorithm.Posterior;
                // Results go into the grid instead of a file, and cell (1, 1) receives no
                // soundings and stays NaN.
                var grid = new GridContext(new Vertex(0, 0), 1, 2, 2);
                Assert.True(processor.Run(grid));
                Assert.Equal(20.04, grid.GetDepth(0, 0), 2);
                Assert.True(double.IsNaN(grid.GetDepth(1, 1)));

                using (var cell = new p017::SurfaceCell(grid))
                {
                    // IsValid stays true on a repeated call and is false once the positions have
                    // been read.
                    Assert.True(cell.IsValid());
                    Assert.True(cell.IsValid());
                    Assert.Equal(new Vertex(0, 1), cell.Position2D);
                    Assert.Equal(new Vertex3D(0.5, 1.5, 19.9), cell.Position3D);
                    Assert.False(cell.IsValid());
                }
            }
            using (var p = CubeParameters.Default)
                Assert.False(new CubeProcessor(file + ".missing", p).Run());
        }

        [Fact]
        public void PointsWithinARadiusOfASource()
        {
            string file = Soundings("0 0 1", "3 4 1");
            // The points are (0, 0) and (3, 4) around (0, 1). The first lies exactly at distance
            // 1, and that counts as within radius 1.
            Assert.True(p017::SpatialMatcher.IsWithinRadius(file, new Vertex(0, 1), 1));
            // With the extra argument 2, the second point also decides the result. Its distance is
            // sqrt(9 + 9) ≈ 4.243, so radius 4.2 fails and 4.3 passes.
            Assert.False(p017::SpatialMatcher.IsWithinRadius(file, new Vertex(0, 1), 4.2, 2));
            Assert.True(p017::SpatialMatcher.IsWithinRadius(file, new Vertex(0, 1), 4.3, 2));
        }

        [Fact]
        public void TraceLinesCarryTheTicksAndTheMessage()
        {
            string text = p017::TraceTimer.WriteTrace("grid done");
            // The expected line is "Ticks", two numbers in parentheses split by a slash, a space,
            // two tabs, a space and then the message, with nothing after it.
            Assert.Matches(@"^Ticks \(\d+/\d+\) \t\t grid done$", text);
        }

        private class Tolerance : IEqualityComparer<double>
        {
            /// <summary>
            /// Doubles within 1e-6 count as equal, which is enough for values that passed through
            /// single precision.
            /// </summary>
            public bool Equals(double a, double b) => Math.Abs(a - b) < 1e-6;

            /// <summary>
            /// A constant hash stops values that are equal under the tolerance from getting
            /// different hash codes.
            /// </summary>
            public int GetHashCode(double value) => 0;
        }
    }
}
