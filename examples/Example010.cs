/*
 * Runs one command-line job, chosen by the first argument, that exercises the CAD entity model,
 * its file I/O, visitors, rendering and settings serialization. Run strips the job name and hands
 * the remaining strings to a job method, parsing numbers with the invariant culture through Num,
 * Point and Points. BuildTree makes one shared sample group around a point, which the entities,
 * walk, save and export jobs reuse. Print writes any group as an indented tree, and Load reads and
 * prints a saved document. Import and Convert finish by calling Load, so their output is shown the
 * same way.
 */
extern alias p010;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using p010::Solbetec.Cad;
using p010::Solbetec.Cad.Edit;
using p010::Solbetec.Cad.Utility;
using Solbetec.Geometry;
using ArrayRange = p010::ArrayRange;
using CadBlockEntity = p010::CadBlockEntity;
using CadMarkerEntity = p010::CadMarkerEntity;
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
using AutoCadExporter = p010::AutoCadExporter;
using CadContainerHelper = p010::CadContainerHelper;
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
using PathNode = p010::PathNode;
using PolygonSplitter = p010::PolygonSplitter;
using PolylineRenderer = p010::PolylineRenderer;
using RecordAttributes = p010::RecordAttributes;
using RecordBase = p010::RecordBase;
using StyledVertexList = p010::StyledVertexList;
using TextLabel = p010::TextLabel;

namespace Examples
{
    /// <summary>010_Solbetec: mono examples/bin/Examples.exe 010 JOB [inputs].</summary>
    public static class Example010
    {
        /// <summary>
        /// Usage text, printed when the job name is missing or unknown, showing the argument shape
        /// each job expects.
        /// </summary>
        private const string Jobs = "jobs: entities X Y Z | layers FILE.dxf NAME... | attributes NAME WIDTH COLOR | walk X Y Z | save FILE X Y Z | load FILE | export FILE.dxf|.dwg X Y Z | import FILE KEY X,Y,Z;X,Y,Z... | convert SOURCE TARGET | detect FILE... | describe FILE | draw OUT.png X,Y;X,Y... | operation FILE X Y VALUE | split X,Y;X,Y... | settings FILE";

        public static void Run(string[] args)
        {
            // Dropping the job name lets every job read its own inputs from index 0; no job checks
            // the count, so too few inputs throw IndexOutOfRangeException.
            string[] a = args.Skip(1).ToArray();
            // With no arguments the switch sees an empty string and falls to the default branch,
            // which prints Jobs.
            switch (args.Length > 0 ? args[0] : "")
            {
                // Point reads a[0], a[1] and a[2] as X, Y and Z.
                case "entities": Entities(Point(a, 0)); break;
                case "layers": Layers(a[0], a.Skip(1).ToArray()); break;
                // The colour is parsed from HTML notation, such as "#FF0000" or a colour name.
                case "attributes": Attributes(a[0], Num(a[1]), ColorTranslator.FromHtml(a[2])); break;
                case "walk": Walk(Point(a, 0)); break;
                // The file name takes a[0], so the coordinates start at index 1.
                case "save": Save(a[0], Point(a, 1)); break;
                case "load": Load(a[0]); break;
                case "export": Export(a[0], Point(a, 1)); break;
                case "import": Import(a[0], a[1], a[2]); break;
                case "convert": Convert(a[0], a[1]); break;
                // Every remaining argument is a file name, and each is checked on its own.
                case "detect": foreach (string file in a) Detect(file); break;
                case "describe": Describe(a[0]); break;
                case "draw": Draw(a[0], a[1]); break;
                case "operation": Operation(a[0], Num(a[1]), Num(a[2]), Num(a[3])); break;
                case "split": Split(a[0]); break;
                case "settings": Settings(a[0]); break;
                default: Console.WriteLine(Jobs); break;
            }
        }

        /// <summary>
        /// Parsing with the invariant culture makes "1.5" mean one and a half whatever the
        /// machine's locale; text that is not a number throws FormatException.
        /// </summary>
        private static double Num(string text)
        {
            return double.Parse(text, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Reads three consecutive arguments from at; for example, at = 1 reads a[1], a[2] and
        /// a[3].
        /// </summary>
        private static Vertex3D Point(string[] a, int at)
        {
            return new Vertex3D(Num(a[at]), Num(a[at + 1]), Num(a[at + 2]));
        }

        /// <summary>
        /// Points are separated by ';' and coordinates by ','; "1,2;3,4,5" gives (1,2,0) and
        /// (3,4,5), Z defaulting to 0, while a point with one coordinate or an empty segment
        /// throws.
        /// </summary>
        private static List<Vertex3D> Points(string list)
        {
            return list.Split(';').Select(p => p.Split(',').Select(Num).ToArray())
                .Select(c => new Vertex3D(c[0], c[1], c.Length > 2 ? c[2] : 0.0)).ToList();
        }

        /// <summary>A group with one of each kind of entity built around p.</summary>
        private static ChildCollection BuildTree(Vertex3D p)
        {
            // The name "survey" and record id 1 set here are what the Save summary refers to.
            ChildCollection group = new ChildCollection();
            RecordAttributes.SetName(group, "survey");
            RecordAttributes.SetRecordIdAttr(group, 1);
            EntityCollectionUtil.CreateWithCoordinates(group, p, new[] { 1.0, 2.0 });
            EntityCollectionUtil.CreateVertexEntity(group, p, 10.0, 0.0, Math.PI / 2, false);
            // Every position below is offset from p; with p = (0,0,0) this line ends at (5,5,0).
            LineGeometry line = EntityCollectionUtil.CreatePolyline(new[] { p, new Vertex3D(p.X + 5, p.Y + 5, p.Z) });
            // A 2D polyline from p to three units along X, which Print shows as VertexBuffer[2]
            // among the line's geometry.
            VertexBuffer polyline = new VertexBuffer();
            polyline.Add(new Vertex(p.X, p.Y));
            polyline.Add(new Vertex(p.X + 3, p.Y));
            // Children added to the line make up its geometry, which Print lists and Walk's
            // element visitor counts.
            line.AddChild(polyline);
            line.AddChild(new CircleGeometry { Center = new Vertex(p.X, p.Y), Radius = 2.5 });
            line.AddChild(new CadMarkerEntity { Position = new Vertex(p.X + 1, p.Y + 1), Size = 4 });
            line.AddChild(new CadBlockEntity());
            group.Add(line);
            // The area holds one ring whose boundary is a right triangle with 4-unit legs.
            ArrayRange area = new ArrayRange();
            PathNode ring = new PathNode();
            VertexBuffer boundary = new VertexBuffer();
            foreach (Vertex v in new[] { new Vertex(p.X, p.Y), new Vertex(p.X + 4, p.Y), new Vertex(p.X + 4, p.Y + 4) })
                boundary.Add(v);
            ring.Add(boundary);
            area.Add(ring);
            group.Add(area);
            Vertex3DList cloud = new Vertex3DList();
            cloud.Add(p);
            cloud.Add(new Vertex3D(p.X + 1, p.Y + 1, p.Z + 1));
            group.Add(cloud);
            // Triangle indices refer to vertices in the order they were added, so 0, 1 and 2 are
            // the three vertices added here; Z rises 0, 10, 20 across them.
            MeshGeometry mesh = new MeshGeometry();
            mesh.AddVertex(new Vertex3D(p.X, p.Y, p.Z));
            mesh.AddVertex(new Vertex3D(p.X + 10, p.Y, p.Z + 10));
            mesh.AddVertex(new Vertex3D(p.X, p.Y + 10, p.Z + 20));
            mesh.AddTriangle(0, 1, 2);
            group.Add(mesh);
#pragma warning disable 618
            TextLabel label = new TextLabel { Position = p, Angle = 0.5, Size = 12f, Text = "label" };
#pragma warning restore 618
            group.Add(label);
            return group;
        }

        /// <summary>
        /// Writes one line per record, then recurses into nested groups.
        /// </summary>
        private static void Print(ChildCollection group, string indent)
        {
            foreach (RecordBase record in group)
            {
                string detail = "";
                // The type tests run in order and the first match sets the detail; records that
                // match none print with an empty detail.
                if (record is PointGeometry)
                    detail = ((PointGeometry)record).Position.ToString();
                else if (record is LineGeometry)
                    detail = string.Join(", ", ((LineGeometry)record).Geometry.Select(g => g.GetType().Name + (g is VertexBuffer ? "[" + ((VertexBuffer)g).Count + "]" : g is Vertex3DBuffer ? "[" + ((Vertex3DBuffer)g).Count + "]" : "")));
                else if (record is ArrayRange)
                    detail = ((ArrayRange)record).Count + " path(s)";
                else if (record is Vertex3DList)
                    detail = ((Vertex3DList)record).Count + " point(s), first " + ((Vertex3DList)record).First();
                else if (record is MeshGeometry)
                    detail = ((MeshGeometry)record).VertexCount + " vertices, " + ((MeshGeometry)record).FaceCount + " face(s)";
                else if (record is TextLabel)
                    detail = "at " + ((TextLabel)record).Position + " angle " + ((TextLabel)record).Angle;
                // Each line reads indent, display name, type name, then the detail.
                Console.WriteLine("{0}{1}: {2} {3}", indent, RecordAttributes.GetDisplayName(record), record.GetType().Name, detail);
                // Nested groups are printed two spaces deeper per level, so indentation shows
                // depth.
                if (record is ChildCollection)
                    Print((ChildCollection)record, indent + "  ");
            }
        }

        /// <summary>Creates one of each entity kind around a point and prints the tree.</summary>
        private static void Entities(Vertex3D p)
        {
            // The using block disposes the tree once printing is done.
            using (ChildCollection tree = BuildTree(p))
                Print(tree, "");
        }

        /// <summary>Saves a DXF with one layer per name, then loads it into layers and by id.</summary>
        private static void Layers(string file, string[] names)
        {
            // Layer ids start at 1, so names[k] gets id k + 1 and names[0] gets id 1, the id used
            // by the removal and the exclusion list below.
            ChildCollection top = new ChildCollection();
            for (int k = 0; k < names.Length; k++)
            {
                ChildCollection layer = CadContainerHelper.AddLayer(top, (uint)(k + 1), names[k], Color.Red);
                layer.Add(new PointGeometry(new Vertex3D(k, k, 0)));
            }
            // The export runs before the in-memory removal, so the file still holds every layer.
            AutoCadExporter.ExportDrawingDefault(file, top, new ConversionOptions(), new DrawRenderOptions());
            // names[0] is read here, so calling with no layer names throws
            // IndexOutOfRangeException.
            Console.WriteLine("by name {0}: id {1}", names[0], RecordAttributes.GetRecordId(CadContainerHelper.FindByName(top, names[0])));
            // Only the in-memory tree is changed; the file written above keeps all layers.
            Console.WriteLine("removed key 1: {0}, layers left {1}", CadContainerHelper.RemoveByKey(top, 1), top.Count);
            // Reads the file back from disk, not the modified top, passing id 1 in the exclusion
            // list.
            ChildCollection kept = CadFileLoader.LoadExcludingIds(file, CadFileFormats.AutoCadDXF, new uint[] { 1 }, new ConversionOptions());
            Console.WriteLine("kept id 1: {0}", string.Join(", ", kept.Select(r => RecordAttributes.GetDisplayName(r))));
            // The names are reversed and one blue colour is given per name, so the two arrays
            // always have the same length.
            ChildCollection built = CadFileLoader.BuildLayers(file, Enumerable.Reverse(names).ToArray(), names.Select(n => Color.Blue).ToArray());
            // Each returned record is cast to ChildCollection; a record that is not a group would
            // throw InvalidCastException.
            foreach (RecordBase layer in built)
                Console.WriteLine("layer {0} (key {1}): {2} record(s)", RecordAttributes.GetDisplayName(layer), RecordAttributes.GetRecordIdAttr(layer), ((ChildCollection)layer).Count);
        }

        /// <summary>Sets attributes on a point and reads them back.</summary>
        private static void Attributes(string name, double width, Color color)
        {
            // The point lives only for this block and is disposed afterwards.
            using (PointGeometry point = new PointGeometry(new Vertex3D(0, 0, 0)))
            {
                RecordAttributes.SetName(point, name);
                RecordAttributes.SetLineWidth(point, width);
                RecordAttributes.c(point, color);
                // Radius1 is twice the width; a width of 1.5 reads back as 3.
                RecordAttributes.SetRadius1(point, width * 2);
                RecordAttributes.SetLabelLegible(point, true);
                // Visibility is changed here with no argument, and the printed visible value comes
                // from IsVisible.
                RecordAttributes.SetHidden(point);
                RecordAttributes.SetFont(point, new Font(FontFamily.GenericSansSerif, 10f));
                Console.WriteLine("name {0}, width {1}, colour {2}, radius1 {3}, legible {4}, visible {5}",
                    RecordAttributes.GetDisplayName(point), RecordAttributes.GetLineWidth(point),
                    ColorTranslator.ToHtml(RecordAttributes.GetLineColor(point)), RecordAttributes.GetRadius1(point),
                    RecordAttributes.GetLabelLegible(point), RecordAttributes.IsVisible(point));
            }
        }

        /// <summary>
        /// Counts records by kind in Seen, keyed by a short label, as the tree visitor reports
        /// them.
        /// </summary>
        private class Counter : GeometryVisitor
        {
            public readonly Dictionary<string, int> Seen = new Dictionary<string, int>();

            private void Count(string kind)
            {
                // A kind seen for the first time is stored as 1; later sightings add one to the
                // stored count.
                Seen[kind] = Seen.TryGetValue(kind, out int n) ? n + 1 : 1;
            }

            /// <summary>
            /// Returns true for every group entered.
            /// </summary>
            public override bool EnterGroup(ChildCollection c) { Count("group"); return true; }
            public override void VisitPoint(PointGeometry c) { Count("point"); }
            public override void VisitLine(LineGeometry c) { Count("line"); }
            public override void VisitArea(ArrayRange c) { Count("area"); }
            public override void VisitPointCloud(Vertex3DList c) { Count("cloud"); }
            public override void VisitMesh(MeshGeometry c) { Count("mesh"); }
        }

        /// <summary>
        /// Counts child geometry elements; 2D and 3D polylines both add to Polylines.
        /// </summary>
        private class ElementCounter : ElementVisitor
        {
            public int Polylines, Circles, Markers, Blocks;

            public override void VisitPolyline(VertexBuffer element) { Polylines++; }
            public override void VisitPolyline3D(Vertex3DBuffer element) { Polylines++; }
            public override void VisitCircle(CircleGeometry element) { Circles++; }
            public override void VisitRasterReference(CadMarkerEntity element) { Markers++; }
            public override void VisitRecordGroup(CadBlockEntity element) { Blocks++; }
        }

        /// <summary>Walks the tree with visitors and queries each record's kind.</summary>
        private static void Walk(Vertex3D p)
        {
            using (ChildCollection tree = BuildTree(p))
            {
                Counter counter = new Counter();
                // Record counts come from the tree visitor, while the element pass below counts
                // the geometry inside records.
                tree.Accept(counter);
                Console.WriteLine("records: " + string.Join(", ", counter.Seen.Select(s => s.Key + "=" + s.Value)));
                ElementCounter elements = new ElementCounter();
                // GeometryVisitor2 wraps the element visitor so the tree's Accept can drive it.
                tree.Accept(new GeometryVisitor2(elements));
                Console.WriteLine("elements: polylines={0} circles={1} markers={2} blocks={3}", elements.Polylines, elements.Circles, elements.Markers, elements.Blocks);
                // Only the tree's direct records are listed here; no nested group is entered.
                foreach (RecordBase record in tree)
                {
                    // The as cast yields null for records that are not lines, and those print only
                    // their primitive type.
                    LineGeometry line = record as LineGeometry;
                    Console.WriteLine("{0}: {1}{2}", record.GetType().Name, GeometryQueries.GetPrimitiveType(record),
                        line == null ? "" : ", child vertices " + GeometryQueries.CountChildVertices(line) + ", kinds " + string.Join("/", GeometryQueries.GetChildGeometries(line).Select(GeometryQueries.GetGeometryKind)));
                }
            }
        }

        /// <summary>Saves a document whose layer "survey" (id 1) holds one entity of each kind.</summary>
        private static void Save(string file, Vertex3D p)
        {
            // Wrapping the sample group in a new top-level collection makes "survey" a child of
            // the saved document, not its root.
            using (ChildCollection tree = new ChildCollection())
            {
                tree.Add(BuildTree(p));
                // Prints whatever SaveDocument returns for this file.
                Console.WriteLine("saved: {0}", CadFileLoader.SaveDocument(tree, file));
            }
        }

        private static void Load(string file)
        {
            ChildCollection tree = CadFileLoader.LoadDocument(file);
            // A null result is reported and nothing is printed or disposed.
            if (tree == null)
            {
                Console.WriteLine("could not load {0}", file);
                return;
            }
            Print(tree, "");
            tree.Dispose();
        }

        /// <summary>Exports to DXF or DWG and loads the file back by its format.</summary>
        private static void Export(string file, Vertex3D p)
        {
            // The tree is disposed as soon as the export ends; the DXF or DWG output uses the 2004
            // format setting either way.
            using (ChildCollection tree = BuildTree(p))
                AutoCadExporter.ExportDrawing(file, tree, new ConversionOptions(), new DrawRenderOptions(), AutoCadExporter.Format.AUTOCAD_2004);
            // The reading format is chosen from the file's extension, so the name passed in
            // decides whether it is read as DXF or DWG.
            ChildCollection back = CadFileLoader.LoadByFormat(file, CadFormatDetector.FormatFromExtension(file), new ConversionOptions());
            Console.WriteLine("{0} read back:", file);
            Print(back, "  ");
            back.Dispose();
        }

        /// <summary>Imports the points as polyline primitives into the document FILE under KEY.</summary>
        private static void Import(string file, string key, string points)
        {
            // All parsed points go in as a single feature array.
            ImportSource source = new ImportSource();
            source.Features.Add(Points(points).ToArray());
            // Load then prints the document so the import result can be seen.
            CadImporter.ImportFile(file, key, source, new ConversionOptions());
            Load(file);
        }

        private static void Convert(string source, string target)
        {
            // Initialize runs before the converter is built.
            CadFileConverter.Initialize();
            // Path.GetExtension keeps the leading dot, so "a.dxf" passes ".dxf".
            CadFileConverter converter = new CadFileConverter(source, target, Path.GetExtension(source));
            converter.Convert();
            // converter.Target, not the target argument, is both printed and loaded.
            Console.WriteLine("converted {0} to {1}", source, converter.Target);
            Load(converter.Target);
        }

        private static void Detect(string file)
        {
            // The format comes from the extension alone, so the file need not exist.
            CadFileFormats format = CadFormatDetector.FormatFromExtension(file);
            Console.WriteLine("{0}: {1} text={2} binary={3}", file, format, CadFormatDetector.IsTextFormat(format), CadFormatDetector.IsBinaryFormat(format));
        }

        private static void Describe(string file)
        {
            FileDescriptor d = FileDescriptorFactory.Create(file, null, new ConversionOptions());
            // The u format writes universal sortable time with a trailing Z, so the time is
            // converted to UTC first for that suffix to hold.
            Console.WriteLine("{0}: {1} bytes, written {2:u}, source {3}", d.Description, d.FileSize, d.FileTime.ToUniversalTime(), d.SourceName);
        }

        /// <summary>Draws a red polyline through the points (world units = pixels) to a PNG.</summary>
        private static void Draw(string output, string points)
        {
            // Both the line and the 200 by 200 bitmap are disposed at the end; points outside that
            // square fall off the image.
            using (LineGeometry line = EntityCollectionUtil.CreatePolyline(Points(points)))
            using (Bitmap bitmap = new Bitmap(200, 200))
            {
                RecordAttributes.c(line, Color.Red);
                RecordAttributes.SetLineWidth(line, 3.0);
                StyledVertexList styled = new StyledVertexList(line);
                PolylineRenderer.DrawSegments(bitmap, styled, 0, 0, 0, 1, 1, 1, 1, 0, 200, new DrawRenderOptions());
                bitmap.Save(output, System.Drawing.Imaging.ImageFormat.Png);
                // A new Bitmap starts fully transparent, so the alpha test skips untouched pixels
                // and only drawn pixels with a strong red channel are counted.
                int red = 0;
                for (int x = 0; x < bitmap.Width; x++)
                    for (int y = 0; y < bitmap.Height; y++)
                        if (bitmap.GetPixel(x, y).R > 200 && bitmap.GetPixel(x, y).A > 0)
                            red++;
                Console.WriteLine("{0}: {1} red pixels", output, red);
            }
        }

        /// <summary>Subtracts the height of layer 1's mesh in FILE at (X, Y) from VALUE.</summary>
        private static void Operation(string file, double x, double y, double value)
        {
            using (CadValueOperation operation = new CadValueOperation { FileName = file, LayerId = 1 })
            {
                // Init's result is printed, and Execute still runs whatever it returned.
                Console.WriteLine("init: {0}", operation.Init(null));
                Console.WriteLine("{0} - surface at ({1}, {2}) = {3}", value, x, y, operation.Execute(new Vertex(x, y), value));
            }
        }

        /// <summary>Splits the polygon by a two-triangle mesh over the square (0,0)-(10,10).</summary>
        private static void Split(string polygon)
        {
            // A 10 by 10 square at Z 0, split along the diagonal from (0,0) to (10,10) into
            // triangles 0-1-2 and 0-2-3.
            using (MeshGeometry surface = new MeshGeometry())
            {
                foreach (Vertex3D v in new[] { new Vertex3D(0, 0, 0), new Vertex3D(10, 0, 0), new Vertex3D(10, 10, 0), new Vertex3D(0, 10, 0) })
                    surface.AddVertex(v);
                surface.AddTriangle(0, 1, 2);
                surface.AddTriangle(0, 2, 3);
                using (Mesh mesh = new Mesh(surface))
                {
                    // The cast to Vertex turns each parsed 3D point into a 2D one before
                    // splitting.
                    foreach (List<Vertex> piece in PolygonSplitter.Split(Points(polygon).Select(v => (Vertex)v).ToList(), mesh))
                        Console.WriteLine("piece: " + string.Join(" ", piece));
                }
            }
        }

        /// <summary>Saves the CAD-edit tool settings to FILE and loads them back.</summary>
        private static void Settings(string file)
        {
            // The five objects are written in a fixed order, and the reader below must consume
            // them in that same order.
            using (BinaryWriter writer = new BinaryWriter(File.Create(file)))
            {
                new CadEditCrossLineSettings { Name = "X-#S", Interval = 25 }.Serialize(writer);
                new CadEditWingLineSettings { NumberLeft = 3, Distance = 12.5 }.Serialize(writer);
                new CadEditInterpolateLineSettings { NumberOfLines = 4 }.Serialize(writer);
                new CadEditDataFusionSettings { Name = "fusion" }.Serialize(writer);
                new DrawRenderOptions { SoundingNumberOfDecimals = 2 }.Serialize(writer);
            }
            using (BinaryReader reader = new BinaryReader(File.OpenRead(file)))
            {
                CadEditCrossLineSettings cross = new CadEditCrossLineSettings();
                CadEditWingLineSettings wing = new CadEditWingLineSettings();
                CadEditInterpolateLineSettings interpolate = new CadEditInterpolateLineSettings();
                CadEditDataFusionSettings fusion = new CadEditDataFusionSettings();
                DrawRenderOptions render = new DrawRenderOptions();
                // The non-short-circuit & runs every Deserialize even after one fails, so each
                // object is still read in turn; ok is true only if all five return true.
                bool ok = cross.Deserialize(reader) & wing.Deserialize(reader) & interpolate.Deserialize(reader) & fusion.Deserialize(reader) & render.Deserialize(reader);
                Console.WriteLine("loaded {0}: cross interval {1}, wing left {2} at {3}, interpolate {4} lines, fusion {5}, decimals {6}",
                    ok, cross.Interval, wing.NumberLeft, wing.Distance, interpolate.NumberOfLines, fusion.Name, render.SoundingNumberOfDecimals);
            }
        }
    }
}
