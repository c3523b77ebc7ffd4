/*
 * Exercises the CAD record tree: building groups, layers and entities, reading and writing their
 * attributes, walking them with visitors, saving and loading through DXF, .qad and shapefile
 * paths, and geometry operations that use a layer's mesh. Each test instance gets its own
 * temporary folder, created in the constructor and deleted with its contents in Dispose, and File
 * maps a bare name into it. Survey builds the shared fixture. Several tests export or save it and
 * read it back, so their expected counts and positions follow from its contents.
 */
extern alias p010;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using p010::Solbetec.Cad;
using p010::Solbetec.Cad.Edit;
using Solbetec.Geometry;
using Xunit;
using CadBlockEntity = p010::CadBlockEntity;
using ChildCollection = p010::ChildCollection;
using CircleGeometry = p010::CircleGeometry;
using ElementVisitor = p010::ElementVisitor;
using GeometryVisitor = p010::GeometryVisitor;
using LineGeometry = p010::LineGeometry;
using MeshGeometry = p010::MeshGeometry;
using PointGeometry = p010::PointGeometry;
using Vertex3DBuffer = p010::Vertex3DBuffer;
using VertexBuffer = p010::VertexBuffer;
using Vertex3DList = p010::Vertex3DList;
using ArrayRange = p010::ArrayRange;
using AutoCadExporter = p010::AutoCadExporter;
using CadContainerHelper = p010::CadContainerHelper;
using CadDocumentLoader = p010::CadDocumentLoader;
using CadFileConverter = p010::CadFileConverter;
using CadFileLoader = p010::CadFileLoader;
using CadFormatDetector = p010::CadFormatDetector;
using CadImporter = p010::CadImporter;
using CadValueOperation = p010::CadValueOperation;
using ConversionOptions = p010::ConversionOptions;
using EntityCollectionUtil = p010::EntityCollectionUtil;
using FileDescriptor = p010::FileDescriptor;
using FileDescriptorFactory = p010::FileDescriptorFactory;
using GeometryQueries = p010::GeometryQueries;
using GeometryVisitor2 = p010::GeometryVisitor2;
using ImportSource = p010::ImportSource;
using Mesh = p010::Mesh;
using OperationStep = p010::OperationStep;
using PathNode = p010::PathNode;
using PolygonSplitter = p010::PolygonSplitter;
using PolylineRenderer = p010::PolylineRenderer;
using RecordAttributes = p010::RecordAttributes;
using RecordBase = p010::RecordBase;
using StyledVertexList = p010::StyledVertexList;
using TextLabel = p010::TextLabel;

namespace Tests.SolbetecCad
{
    public class CadTreeTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so each test gets its own GUID-named folder.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "cad010-" + Guid.NewGuid().ToString("N"));

        public CadTreeTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            // Deleting recursively removes whatever files a test left, such as exported drawings
            // and saved documents.
            Directory.Delete(_dir, true);
        }

        private string File(string name)
        {
            return Path.Combine(_dir, name);
        }

        /// <summary>A layer (id attribute 1, "survey") with a point, a line and a mesh z = x + 2y.</summary>
        private static ChildCollection Survey()
        {
            ChildCollection top = new ChildCollection();
            ChildCollection layer = CadContainerHelper.AddLayer(top, 1, "survey", Color.Red);
            // Going by the later assertions, the point lands at (3, 4, 1): the two coordinates
            // shift x and y from the base (1, 1, 1), and z is kept.
            EntityCollectionUtil.CreateWithCoordinates(layer, new Vertex3D(1, 1, 1), new[] { 2.0, 3.0 });
            layer.Add(EntityCollectionUtil.CreatePolyline(new[] { new Vertex3D(0, 0, 0), new Vertex3D(4, 0, 0) }));
            // The mesh heights follow z = x + 2y: (10, 0) gives 10 and (0, 10) gives 20, which the
            // value operation test samples.
            MeshGeometry mesh = new MeshGeometry();
            mesh.AddVertex(new Vertex3D(0, 0, 0));
            mesh.AddVertex(new Vertex3D(10, 0, 10));
            mesh.AddVertex(new Vertex3D(0, 10, 20));
            mesh.AddTriangle(0, 1, 2);
            layer.Add(mesh);
            return top;
        }

        [Fact]
        public void CreatorsBuildEntitiesInTheGroup()
        {
            using (ChildCollection group = new ChildCollection())
            {
                // With three coordinates the base (1, 1, 1) is shifted on every axis, giving (3,
                // 4, 5).
                PointGeometry point = EntityCollectionUtil.CreateWithCoordinates(group, new Vertex3D(1, 1, 1), new[] { 2.0, 3.0, 4.0 });
                // For these arguments the second vertex is expected at (0, -10), a segment of
                // length 10 along negative y; the nine-digit comparisons allow for rounding of the
                // angle.
                LineGeometry line = EntityCollectionUtil.CreateVertexEntity(group, new Vertex3D(0, 0, 0), 10, 0, Math.PI / 2, true);
                Assert.Equal(new Vertex3D(3, 4, 5), point.Position);
                Vertex3D end = ((Vertex3DBuffer)line.Geometry[0])[1];
                Assert.Equal(0.0, end.X, 9);
                Assert.Equal(-10.0, end.Y, 9);
                Assert.Equal(new[] { PrimitiveType.Point, PrimitiveType.Line }, group.Select(GeometryQueries.GetPrimitiveType).ToArray());
                // The group holds exactly two records, so index 2 is out of range.
                Assert.Throws<ArgumentOutOfRangeException>(() => group[2]);
            }
        }

        [Fact]
        public void RemovedRecordLeavesTheGroupAndFilteredContainerCopiesTheChosenOnes()
        {
            using (ChildCollection top = Survey())
            {
                ChildCollection layer = (ChildCollection)top[0];
                RecordBase point = layer[0];
                // The filtered container takes the layer's display name and a copy of the chosen
                // record, here only the point at (3, 4, 1).
                using (ChildCollection filtered = EntityCollectionUtil.CreateFilteredContainer(layer, new[] { point }))
                {
                    Assert.Equal("survey", RecordAttributes.GetDisplayName(filtered));
                    Assert.Equal(new Vertex3D(3, 4, 1), ((PointGeometry)filtered.Single()).Position);
                }
                // After removal IsOwner stays true and the layer keeps only the line and the mesh,
                // so the test disposes the point itself.
                Assert.True(EntityCollectionUtil.RemoveEntity(layer, point));
                Assert.True(point.IsOwner);
                Assert.Equal(2, layer.Count);
                Assert.False(layer.Contains(point));
                point.Dispose();
            }
        }

        [Fact]
        public void LayersAddedAreFoundByKeyNameAndIdAndRemoved()
        {
            using (ChildCollection top = new ChildCollection())
            {
                CadContainerHelper.AddLayer(top, 7, "seven", Color.Blue);
                CadContainerHelper.AddLayer(top, 8, "eight", Color.Blue);
                Assert.Null(CadContainerHelper.FindByName(top, "nine"));
                Assert.Equal("eight", RecordAttributes.GetDisplayName(CadContainerHelper.FindByKey(top, 8)));
                Assert.Equal(7u, RecordAttributes.GetRecordId(CadContainerHelper.FindByName(top, "seven")));
                // Removing by key 7 succeeds; the later removal by id 7 finds nothing, leaving
                // only "eight".
                Assert.True(CadContainerHelper.RemoveByKey(top, 7));
                Assert.False(CadContainerHelper.RemoveById(top, 7));
                Assert.Equal(1, top.Count);
            }
        }

        [Fact]
        public void BuildLayersAndLoadExcludingIdsReadAnExportedDrawing()
        {
            string dxf = File("survey.dxf");
            using (ChildCollection top = Survey())
            {
                // A second layer with id 2 and a single point is added before export.
                CadContainerHelper.AddLayer(top, 2, "other", Color.Green).Add(new PointGeometry(new Vertex3D(9, 9, 9)));
                AutoCadExporter.ExportDrawingDefault(dxf, top, new ConversionOptions(), new DrawRenderOptions());
            }
            // The result is expected to hold only the layer whose id is in the list, "other".
            using (ChildCollection kept = CadFileLoader.LoadExcludingIds(dxf, CadFileFormats.AutoCadDXF, new uint[] { 2 }, new ConversionOptions()))
                Assert.Equal(new[] { "other" }, kept.Select(RecordAttributes.GetDisplayName));
            // Two layers sharing a kept key are both kept.
            string twins = File("twins.dxf");
            using (ChildCollection top = new ChildCollection())
            {
                CadContainerHelper.AddLayer(top, 2, "one", Color.Green).Add(new PointGeometry(new Vertex3D(1, 1, 1)));
                CadContainerHelper.AddLayer(top, 2, "two", Color.Green).Add(new PointGeometry(new Vertex3D(2, 2, 2)));
                AutoCadExporter.ExportDrawingDefault(twins, top, new ConversionOptions(), new DrawRenderOptions());
            }
            using (ChildCollection kept = CadFileLoader.LoadExcludingIds(twins, CadFileFormats.AutoCadDXF, new uint[] { 2 }, new ConversionOptions()))
                Assert.Equal(new[] { "one", "two" }, kept.Select(RecordAttributes.GetDisplayName));
            // Layers come back in the order of the given names: "other" with its one point, then
            // "survey" with its point, line and mesh.
            using (ChildCollection layers = CadFileLoader.BuildLayers(dxf, new[] { "other", "survey" }, new[] { Color.Red, Color.Blue }))
            {
                Assert.Equal(new[] { 1, 3 }, layers.Select(l => ((ChildCollection)l).Count));
                Assert.Equal(2u, RecordAttributes.GetRecordIdAttr(layers[1]));
            }
            // A missing file gives null rather than an exception.
            Assert.Null(CadFileLoader.LoadSurveyLines(File("missing.qad")));
        }

        [Fact]
        public void AttributesReadBackWhatIsSetAndDefaultsOtherwise()
        {
            using (PointGeometry point = new PointGeometry(new Vertex3D(0, 0, 0)))
            {
                // Before any setter runs, the defaults are line width 0.001 and a display name
                // built from the record number and kind.
                Assert.Equal(0.001, RecordAttributes.GetLineWidth(point));
                Assert.Equal("Rec 0 (Point)", RecordAttributes.GetDisplayName(point));
                RecordAttributes.SetName(point, "buoy");
                RecordAttributes.SetInfoText(point, "a\nb");
                RecordAttributes.SetLineWidth(point, 0.5);
                RecordAttributes.c(point, Color.FromArgb(128, 10, 200, 255));
                RecordAttributes.SetRadius1(point, 2.0);
                RecordAttributes.SetLabelLegible(point, true);
                RecordAttributes.SetFont(point, new Font(FontFamily.GenericSansSerif, 10f));
                RecordAttributes.SetVisible(point, false);
                Assert.Equal("buoy", RecordAttributes.GetDisplayName(point));
                Assert.Equal("a\nb", RecordAttributes.GetInfoText(point));
                Assert.Equal(0.5, RecordAttributes.GetLineWidth(point));
                Assert.Equal(Color.FromArgb(128, 10, 200, 255).ToArgb(), RecordAttributes.GetLineColor(point).ToArgb());
                Assert.Equal(2.0, RecordAttributes.GetRadius1(point));
                Assert.True(RecordAttributes.GetLabelLegible(point));
                Assert.False(RecordAttributes.IsVisible(point));
                // Resetting radius and legibility and clearing the hidden flag restore their read
                // values, while the line width set earlier stays at 0.5.
                RecordAttributes.SetRadius1(point, 0.0);
                RecordAttributes.SetLabelLegible(point, false);
                RecordAttributes.ClearHidden(point);
                Assert.Equal(0.0, RecordAttributes.GetRadius1(point));
                Assert.False(RecordAttributes.GetLabelLegible(point));
                Assert.True(RecordAttributes.IsVisible(point));
                Assert.Equal(0.5, RecordAttributes.GetLineWidth(point));
            }
        }

        private class Counter : GeometryVisitor
        {
            public readonly List<string> Seen = new List<string>();

            /// <summary>
            /// EnterGroup returns true only for the first group seen, so the top group's children
            /// are visited but the nested empty group is only recorded.
            /// </summary>
            public override bool EnterGroup(ChildCollection c) { Seen.Add("group"); return Seen.Count == 1; }
            public override void VisitPoint(PointGeometry c) { Seen.Add("point"); }
            public override void VisitLine(LineGeometry c) { Seen.Add("line"); }
            public override void VisitMesh(MeshGeometry c) { Seen.Add("mesh"); }
            /// <summary>
            /// A Vertex3DList is visited as a point cloud and is recorded with its vertex count.
            /// </summary>
            public override void VisitPointCloud(Vertex3DList c) { Seen.Add("cloud:" + c.Count()); }
        }

        private class Elements : ElementVisitor
        {
            public readonly List<string> Seen = new List<string>();

            public override void VisitPolyline(VertexBuffer e) { Seen.Add("polyline:" + e.Count); }
            public override void VisitPolyline3D(Vertex3DBuffer e) { Seen.Add("polyline3d:" + e.Count); }
            public override void VisitCircle(CircleGeometry e) { Seen.Add("circle:" + e.Radius); }
            public override void VisitRecordGroup(CadBlockEntity e) { Seen.Add("block"); }
        }

        [Fact]
        public void VisitorsWalkRecordsAndElementsAndQueriesCountVertices()
        {
            using (ChildCollection top = new ChildCollection())
            {
                LineGeometry line = EntityCollectionUtil.CreatePolyline(new[] { new Vertex3D(0, 0, 0), new Vertex3D(1, 0, 0), new Vertex3D(2, 0, 0) });
                line.AddChild(new CircleGeometry { Radius = 3 });
                line.AddChild(new CadBlockEntity());
                top.Add(line);
                Vertex3DList cloud = new Vertex3DList { new Vertex3D(1, 2, 3), new Vertex3D(4, 5, 6) };
                top.Add(cloud);
                top.Add(new ChildCollection());
                Counter counter = new Counter();
                top.Accept(counter);
                // The record walk does not reach the line's child circle and block; the element
                // walk through GeometryVisitor2 reaches them after the line's three-vertex
                // polyline.
                Assert.Equal(new[] { "group", "line", "cloud:2", "group" }, counter.Seen);
                Elements elements = new Elements();
                top.Accept(new GeometryVisitor2(elements));
                Assert.Equal(new[] { "polyline3d:3", "circle:3", "block" }, elements.Seen);
                Assert.Equal(4, GeometryQueries.CountChildVertices(line));
                // The line's three children, polyline, circle and block, map in order to Step2,
                // Step3 and Step5.
                Assert.Equal(new[] { OperationStep.Step2, OperationStep.Step3, OperationStep.Step5 }, GeometryQueries.GetChildGeometries(line).Select(GeometryQueries.GetGeometryKind).ToArray());
                // A null record yields Unknown rather than an exception.
                Assert.Equal(PrimitiveType.Unknown, GeometryQueries.GetPrimitiveType(null));
            }
        }

        [Fact]
        public void DocumentSavesAndLoadsBackEveryKind()
        {
            string path = File("doc.qad");
            using (ChildCollection top = Survey())
            {
                // An area is an ArrayRange of PathNode rings, each holding a VertexBuffer; the
                // single ring here is a triangle.
                ArrayRange area = new ArrayRange();
                PathNode ring = new PathNode();
                ring.Add(new VertexBuffer { new Vertex(0, 0), new Vertex(1, 0), new Vertex(1, 1) });
                area.Add(ring);
                top.Add(area);
#pragma warning disable 618
                // Warning 618 flags use of an obsolete member; the label is still added so the
                // round trip covers it.
                top.Add(new TextLabel { Position = new Vertex3D(1, 2, 3), Angle = 0.25, Size = 9f });
#pragma warning restore 618
                // The name holds backslashes and a carriage return with line feed, to check that
                // saving keeps such characters unchanged.
                RecordAttributes.SetName((ChildCollection)top[0], "C:\\new\\data\r\n");
                Assert.True(CadFileLoader.SaveDocument(top, path));
            }
            using (CadDocumentLoader loader = new CadDocumentLoader(path))
            {
                // Records come back in the order they were added: the survey layer, the area, then
                // the text label.
                ChildCollection back = loader.Document;
                ChildCollection layer = (ChildCollection)back[0];
                Assert.Equal(Color.Red.ToArgb(), RecordAttributes.GetLineColor(layer).ToArgb());
                Assert.Equal("C:\\new\\data\r\n", RecordAttributes.GetDisplayName(layer));
                Assert.Equal(new Vertex3D(3, 4, 1), ((PointGeometry)layer[0]).Position);
                Assert.Equal(1, ((MeshGeometry)layer[2]).FaceCount);
                Assert.Equal(new Vertex(1, 1), ((VertexBuffer)((ArrayRange)back[1]).Single().Single())[2]);
#pragma warning disable 618
                Assert.Equal(0.25, ((TextLabel)back[2]).Angle);
#pragma warning restore 618
                back.Dispose();
            }
            // LoadDocument on a missing file returns null.
            Assert.Null(CadFileLoader.LoadDocument(File("missing.qad")));
        }

        [Fact]
        public void ShapeFileLoadsByFormatIntoRecords()
        {
            string shp = File("lines.shp");
            NetTopologySuite.Geometries.GeometryFactory factory = new NetTopologySuite.Geometries.GeometryFactory();
            NetTopologySuite.Geometries.Geometry line = factory.CreateLineString(new[] { new NetTopologySuite.Geometries.Coordinate(1, 2), new NetTopologySuite.Geometries.Coordinate(3, 4) });
            // The shapefile holds one two-dimensional line feature with a single id attribute.
            NetTopologySuite.IO.Esri.Shapefile.WriteAllFeatures(new[] { new NetTopologySuite.Features.Feature(line, new NetTopologySuite.Features.AttributesTable { { "id", 1 } }) }, shp);
            // The format is picked from the .shp extension; the loaded tree holds one line whose
            // vertices get z = 0.
            using (ChildCollection tree = CadFileLoader.LoadByFormat(shp, CadFormatDetector.FormatFromExtension(shp), new ConversionOptions()))
            {
                Vertex3DBuffer polyline = (Vertex3DBuffer)((LineGeometry)tree.Single()).Geometry.Single();
                Assert.Equal(new[] { new Vertex3D(1, 2, 0), new Vertex3D(3, 4, 0) }, polyline.ToArray());
            }
        }

        [Fact]
        public void ImportAddsALayerOfPrimitivesToTheDocument()
        {
            string path = File("import.qad");
            ImportSource source = new ImportSource();
            source.Features.Add(new[] { new Vertex3D(0, 0, 0), new Vertex3D(1, 1, 0), new Vertex3D(2, 0, 0) });
            // One feature of three vertices is imported into a new layer named SURVEYLINES in the
            // .qad file.
            CadImporter.ImportFile(path, "SURVEYLINES", source, new ConversionOptions());
            using (ChildCollection document = CadFileLoader.LoadDocument(path))
            {
                ChildCollection layer = CadContainerHelper.FindByName(document, "SURVEYLINES");
                Assert.Equal(Color.Blue.ToArgb(), RecordAttributes.GetLineColor(layer).ToArgb());
                // The imported layer is expected to be blue and to hold two LineGeometry records
                // for that one feature.
                Assert.Equal(2, layer.Count(r => r is LineGeometry));
            }
        }

        [Fact]
        public void ConverterWritesAQgfThatLoadsBack()
        {
            string dxf = File("plan.dxf");
            using (ChildCollection top = Survey())
                AutoCadExporter.ExportDrawing(dxf, top, new ConversionOptions(), new DrawRenderOptions(), AutoCadExporter.Format.AUTOCAD_R14);
            // Initialize is called before any converter is built.
            CadFileConverter.Initialize();
            CadFileConverter converter = new CadFileConverter(dxf, File("plan.out"), ".dxf");
            // The converter sets its Target to plan.qgf in place of the requested plan.out, and
            // loading that file gives the survey layer's three records.
            converter.Convert();
            Assert.Equal(File("plan.qgf"), converter.Target);
            using (ChildCollection back = CadFileLoader.LoadDocument(converter.Target))
                Assert.Equal(3, ((ChildCollection)back[0]).Count);
            // A missing source raises FileNotFoundException, and a .txt source raises
            // NotImplementedException.
            Assert.Throws<FileNotFoundException>(() => new CadFileConverter(File("none.dxf"), File("x.qgf"), ".dxf").Convert());
            System.IO.File.WriteAllText(File("notes.txt"), "text");
            Assert.Throws<NotImplementedException>(() => new CadFileConverter(File("notes.txt"), File("y.qgf"), ".txt").Convert());
        }

        [Fact]
        public void DescriptorTellsNameAndSize()
        {
            string path = File("d.dxf");
            System.IO.File.WriteAllText(path, "12345");
            // Description is the bare file name, and FileSize is the byte count, 5 for the ASCII
            // text "12345".
            FileDescriptor descriptor = FileDescriptorFactory.Create(path, null, new ConversionOptions());
            Assert.Equal("d.dxf", descriptor.Description);
            Assert.Equal(5, descriptor.FileSize);
        }

        [Fact]
        public void PolylineIsDrawnInItsLineColour()
        {
            using (LineGeometry line = EntityCollectionUtil.CreatePolyline(new[] { new Vertex3D(10, 50, 0), new Vertex3D(90, 50, 0) }))
            using (Bitmap bitmap = new Bitmap(100, 100))
            {
                RecordAttributes.c(line, Color.Red);
                RecordAttributes.SetLineWidth(line, 2.0);
                // The line runs from (10, 50) to (90, 50) on a 100 by 100 bitmap, so pixel (50,
                // 50) lies on it.
                PolylineRenderer.DrawSegments(bitmap, new StyledVertexList(line), 0, 0, 0, 1, 1, 1, 1, 0, 100, new DrawRenderOptions());
                Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(50, 50).ToArgb());
                // A new Bitmap is 32-bit ARGB and starts fully transparent, so zero alpha at (50,
                // 10) shows that nothing was drawn away from the line.
                Assert.Equal(0, bitmap.GetPixel(50, 10).A);
            }
        }

        [Fact]
        public void ValueOperationSubtractsTheLayersSurface()
        {
            string path = File("surface.qad");
            using (ChildCollection top = Survey())
                CadFileLoader.SaveDocument(top, path);
            using (CadValueOperation operation = new CadValueOperation { FileName = path, LayerId = 1 })
            {
                Assert.True(operation.Init(null));
                // At (2, 3) the surface height is 2 + 2*3 = 8, so the result is 100 - 8 = 92; (20,
                // 3) lies outside the triangle and gives NaN.
                Assert.Equal(100.0 - 8.0, operation.Execute(new Vertex(2, 3), 100.0), 9);
                Assert.True(double.IsNaN(operation.Execute(new Vertex(20, 3), 100.0)));
                // No layer has id 5, so Init fails.
                operation.LayerId = 5;
                Assert.False(operation.Init(null));
            }
        }

        [Fact]
        public void PolygonIsSplitAlongTheMeshTriangles()
        {
            using (MeshGeometry surface = new MeshGeometry())
            {
                // The fifth vertex (50, 50) belongs to no triangle, and triangle (0, 0, 0) repeats
                // one vertex; Compact runs before splitting.
                foreach (Vertex3D v in new[] { new Vertex3D(0, 0, 0), new Vertex3D(10, 0, 0), new Vertex3D(10, 10, 0), new Vertex3D(0, 10, 0), new Vertex3D(50, 50, 0) })
                    surface.AddVertex(v);
                surface.AddTriangle(0, 1, 2);
                surface.AddTriangle(0, 2, 3);
                surface.AddTriangle(0, 0, 0);
                using (Mesh mesh = new Mesh(surface))
                {
                    mesh.Compact();
                    // The polygon overlaps the square only in [0,5] by [0,5]; the mesh diagonal
                    // from (0, 0) to (10, 10) cuts that into two pieces, the first being (0, 0),
                    // (5, 5), (5, 0).
                    List<List<Vertex>> pieces = PolygonSplitter.Split(new List<Vertex> { new Vertex(-5, 5), new Vertex(5, 5), new Vertex(5, -5) }, mesh);
                    Assert.Equal(2, pieces.Count);
                    Assert.Equal(new[] { new Vertex(0, 0), new Vertex(5, 5), new Vertex(5, 0) }, pieces[0]);
                }
            }
        }

        [Fact]
        public void EditSettingsLoadBackWhatWasSaved()
        {
            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream);
            // Wing-line settings and render options are written one after the other into the same
            // stream.
            new CadEditWingLineSettings { NumberLeft = 3, Distance = 12.5, ColorLeft = Color.Lime }.Serialize(writer);
            new DrawRenderOptions { SoundingNumberOfDecimals = 2 }.Serialize(writer);
            stream.Position = 0;
            BinaryReader reader = new BinaryReader(stream);
            CadEditWingLineSettings wing = new CadEditWingLineSettings();
            Assert.True(wing.Deserialize(reader));
            Assert.Equal(12.5, wing.Distance);
            Assert.Equal(Color.Lime.ToArgb(), wing.ColorLeft.ToArgb());
            // The reader now sits on the render-option bytes, which the cross-line settings are
            // expected to reject.
            Assert.False(new CadEditCrossLineSettings().Deserialize(reader));
        }
    }
}
