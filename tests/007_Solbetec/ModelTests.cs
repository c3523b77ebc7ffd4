/*
 * Tests a point-model format from the aliased assembly: an import task builds a model file from
 * survey text and other models, a reader streams the model's points through an optional contour
 * filter, and a builder triangulates new points against the model. Temp creates uniquely named
 * scratch paths, written only when text is given, so an unwritten one stands for a missing file.
 * Read opens a reader, applies the filter and collects every point before the reader is disposed.
 */
extern alias p007;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Solbetec.Geometry;
using Xunit;
using ContourSet = p007::Solbetec.Geometry.ContourSet;

namespace Tests.SolbetecSharedFiles
{
    /// <summary>QTM models: imports, streamed points and triangulation.</summary>
    public class ModelTests
    {
        /// <summary>
        /// Survey text with two systems: the first holds three points at z -1, -2 and -3, and the
        /// second holds one point at z -4.
        /// </summary>
        private const string Survey = "QPD\nsystem typeMultiBeam A\nblock 1 2024-03-01T10:00:00\n0 0 -1\n10 0 -2\n0 10 -3\n"
            + "system typeSingleBeam B\nblock 1 2024-03-01T10:00:00\n10 10 -4\n";

        private static string Temp(string extension, string text = null)
        {
            // The GUID in "N" format makes each name unique, so repeated runs and tests never
            // share a file.
            string file = Path.Combine(Path.GetTempPath(), "i17-" + Guid.NewGuid().ToString("N") + extension);
            if (text != null)
                File.WriteAllText(file, text);
            return file;
        }

        private static List<Vertex3D> Read(string model, ContourSet filter = null)
        {
            // ToList must finish inside the using block, because enumerating after disposal would
            // read from a closed reader.
            using (var reader = new p007::PointSourceReader(model))
            {
                if (filter != null)
                    reader.SetFilter(filter);
                return reader.ToList();
            }
        }

        [Fact]
        public void ImportTaskMakesAModelFromQpdDataAndOtherModels()
        {
            // No text is given, so the model does not exist yet and the task has to create it.
            string model = Temp(".qtm");
            using (var task = new p007::QtmImportThread { FileName = model })
            {
                task.QpdFileNames.Add(Temp(".qpd", Survey));
                // A model given as input has its points appended after the survey's, which is why
                // -9 comes last at the assertion below.
                task.QpdFileNames.Add(Temp(".qtm", "QTM\n5 5 -9\n"));
                Assert.True(task.Run());
                Assert.Equal(100, task.ProgressPercent);
            }
            // The points come out in input order, with the survey's four followed by the model's
            // one.
            Assert.Equal(new[] { -1.0, -2, -3, -4, -9 }, Read(model).Select(p => p.Z));
            // A reference import takes the reference systems only.
            using (var task = new p007::QtmImportThread { FileName = model, ReferenceData = new List<int> { 1 } })
            {
                task.QpdFileNames.Add(Temp(".qpd", Survey));
                task.Run();
            }
            // ReferenceData {1} keeps only the second system's single point, so the model grows
            // from 5 points to 6.
            Assert.Equal(6, Read(model).Count);
            Assert.Equal(3, File.ReadAllLines(model).Count(l => l.StartsWith("import ")));
            // A point file's extension in upper case still goes to the point import.
            model = Temp(".qtm");
            using (var task = new p007::QtmImportThread { FileName = model, ReferenceData = new List<int> { 1 } })
            {
                task.QpdFileNames.Add(Temp(".QPD", Survey));
                Assert.True(task.Run());
            }
            Assert.Equal(new[] { -4.0 }, Read(model).Select(p => p.Z));
            // A model that can't be written fails the task.
            using (var task = new p007::QtmImportThread { FileName = Path.Combine(Temp(""), "m.qtm") })
                Assert.False(task.Run());
        }

        [Fact]
        public void ModelPointsAreStreamedInsideTheFilterAndAReadOnlyModelTakesNoImport()
        {
            string model = Temp(".qtm", "QTM\n0 0 -1\n10 0 -2\n0 10 -3\n");
            // This square spans x -1..11 and y -1..1, so it holds (0,0) and (10,0) but not (0,10),
            // which leaves z -1 and -2.
            var square = new ContourSet(new[] { new Vertex(-1, -1), new Vertex(11, -1), new Vertex(11, 1), new Vertex(-1, 1) });
            Assert.Equal(new[] { -1.0, -2 }, Read(model, square).Select(p => p.Z));
            using (var source = new p007::GridSource())
            {
                // An unwritten temp path does not open.
                Assert.False(source.Open(Temp(".qtm")));
                Assert.True(source.Open(model));
                Assert.False(source.IsEmpty());
                source.SetReadOnly(true);
                // The read-only source refuses the import, and the count of 3 below shows the
                // model was left unchanged.
                Assert.False(p007::QtmImporter.Import(source, Temp(".qtm", "QTM\n1 1 1\n")));
            }
            Assert.Equal(3, Read(model).Count);
            // A model that doesn't open gives no points, with a filter as without.
            Assert.Empty(Read(Temp(".qtm"), square));
        }

        [Fact]
        public void PointsAreTriangulatedWithTheModelAroundThemAndLongEdgesDropped()
        {
            // Four corners of a 10 by 10 square plus one far point at (100,100).
            string model = Temp(".qtm", "QTM\n0 0 -1\n10 0 -2\n0 10 -3\n10 10 -4\n100 100 -5\n");
            using (var source = new p007::GridSource())
            {
                Assert.True(source.Open(model));
                var points = new Vertex3DList { new Vertex3D(1, 1, -1), new Vertex3D(9, 9, -4), new Vertex3D(5, 5, -2.5) };
                var all = p007::TriangulationBuilder.Triangulate(source, points);
                // The four corners and three points; the far model point lies outside the outline.
                Assert.Equal(8, all.Triangles.Count);
                Assert.Contains(all.Triangles, t => t.Any(v => v.X == 5 && v.Y == 5 && v.Z == -2.5));
                // With 9.0 as the last argument, fewer triangles remain than with the default
                // call.
                var near = p007::TriangulationBuilder.Triangulate(source, points, 0.0, 9.0);
                Assert.True(near.Triangles.Count < all.Triangles.Count);
                // A single point yields no triangles.
                Assert.Empty(p007::TriangulationBuilder.Triangulate(source, new Vertex3DList { new Vertex3D(1, 1, 1) }).Triangles);
            }
        }
    }
}
