extern alias p007;
using System;
using System.Globalization;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Solbetec.Geometry;
using p007::Solbetec.SharedFiles.CadLib;
using p007::Solbetec.SharedFiles.Digipol;
using p007::Solbetec.SharedFiles.Qpd;
using ContourSet = p007::Solbetec.Geometry.ContourSet;
using p007::Solbetec.SharedFiles.SoundingGrid;

namespace Examples
{
    /// <summary>007_Solbetec (Solbetec.SharedFiles): mono examples/bin/Examples.exe 007 JOB [inputs].</summary>
    public static class Example007
    {
        private static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;

        public static void Run(string[] args)
        {
            switch (args.Length > 0 ? args[0] : "")
            {
                case "bin":
                    Bin(D(args[1]), D(args[2]), D(args[3]), D(args[4]), D(args[5]), D(args[6]));
                    break;
                case "digipol":
                    Digipol(args[1], int.Parse(args[2]), int.Parse(args[3]), args[4]);
                    break;
                case "timediff":
                    TimeDifference(DateTime.Parse(args[1], Invariant), DateTime.Parse(args[2], Invariant));
                    break;
                case "systems":
                    Systems(args[1]);
                    break;
                case "audit":
                    Audit(args[1]);
                    break;
                case "soundings":
                    Soundings(args[1], Links(args, 2));
                    break;
                case "points":
                    Points(args[1], Links(args, 3), Ring(args[2]));
                    break;
                case "model":
                    Model(args[1], args.Skip(2).ToList());
                    break;
                case "modelpoints":
                    ModelPoints(args[1], args.Length > 2 ? Ring(args[2]) : null);
                    break;
                case "triangulate":
                    Triangulate(args[1], Points3D(args[2]), args.Length > 3 ? D(args[3]) : 0.0, args.Length > 4 ? D(args[4]) : double.PositiveInfinity);
                    break;
                case "contours":
                    Contours(args[1]);
                    break;
                case "cad":
                    Cad(args[1], args.Skip(2).Select(int.Parse).ToList());
                    break;
                case "importsettings":
                    ImportSettings(args[1], args[2].Split(',').Select(int.Parse), args.Skip(3).Select(f => (DataFlags)Enum.Parse(typeof(DataFlags), f)));
                    break;
                case "tracksettings":
                    TrackSettings(args[1], D(args[2]), args.Skip(3).ToList());
                    break;
                case "run":
                    RunCommand(args[1]);
                    break;
                default:
                    Console.WriteLine("jobs: bin CELLSIZE CENTERX CENTERY MINDEPTH MAXDEPTH JULIANDAY | digipol FILE MINITER MAXITER LEVEL:LINE,LINE... | timediff REFERENCE TIME");
                    Console.WriteLine("      systems QPD | audit QPD | soundings QPD SYSTEM:GROUP,GROUP... | points QPD X,Y;X,Y;...|all SYSTEM:GROUP,GROUP...");
                    Console.WriteLine("      model QTM FILE.qpd|.qtm|.qtg... | modelpoints QTM [X,Y;X,Y;...] | triangulate QTM X,Y,Z;X,Y,Z;... [TOLERANCE MAXEDGE]");
                    Console.WriteLine("      contours FILE (binary contour file) | cad DRAWING [CODE...]");
                    Console.WriteLine("      importsettings FILE SYSTEM,SYSTEM... [FLAG...] | tracksettings FILE TIMEOFFSET QPD... | run COMMAND");
                    break;
            }
        }

        private static double D(string text)
        {
            return double.Parse(text, Invariant);
        }

        /// <summary>SYSTEM:GROUP,GROUP... arguments from index first on, by system number.</summary>
        private static Dictionary<int, List<int>> Links(string[] args, int first)
        {
            var links = new Dictionary<int, List<int>>();
            for (int i = first; i < args.Length; i++)
            {
                string[] parts = args[i].Split(':');
                links.Add(int.Parse(parts[0]), parts[1].Split(',').Select(int.Parse).ToList());
            }
            return links;
        }

        /// <summary>X,Y;X,Y;... as a contour; "all" for none.</summary>
        private static ContourSet Ring(string text)
        {
            if (text == "all")
                return null;
            return new ContourSet(text.Split(';').Select(p => p.Split(',')).Select(p => new Vertex(D(p[0]), D(p[1]))));
        }

        private static Vertex3DList Points3D(string text)
        {
            var points = new Vertex3DList();
            foreach (string[] p in text.Split(';').Select(p => p.Split(',')))
                points.Add(new Vertex3D(D(p[0]), D(p[1]), D(p[2])));
            return points;
        }

        /// <summary>Imports files into a QTM model (made when missing) as a background task, then reads it.</summary>
        private static void Model(string model, List<string> files)
        {
            using (var task = new p007::QtmImportThread { FileName = model })
            {
                task.QpdFileNames.AddRange(files);
                task.Run();
                Console.WriteLine("{0}: {1}%, {2}", task.Caption, task.ProgressPercent, task.GetStatus());
            }
            ModelPoints(model, null);
        }

        /// <summary>Streams the points of a QTM model, inside a contour when one is given.</summary>
        private static void ModelPoints(string model, ContourSet contour)
        {
            using (var reader = new p007::PointSourceReader(model))
            {
                if (contour != null)
                    reader.SetFilter(contour);
                var points = reader.ToList();
                Console.WriteLine(string.Format(Invariant, "model points: {0}, mean height: {1:0.###}", points.Count, points.Count == 0 ? double.NaN : points.Average(p => p.Z)));
            }
        }

        /// <summary>Triangulates points with the model's points around them.</summary>
        private static void Triangulate(string model, Vertex3DList points, double tolerance, double maxEdgeLength)
        {
            using (var source = new p007::GridSource())
            {
                if (!source.Open(model))
                    throw new IOException("cannot open the QTM model " + model);
                var result = p007::TriangulationBuilder.Triangulate(source, points, tolerance, maxEdgeLength);
                foreach (Vertex3D[] triangle in result.Triangles)
                    Console.WriteLine(string.Join("  ", triangle.Select(v => string.Format(Invariant, "{0} {1} {2}", v.X, v.Y, v.Z))));
                Console.WriteLine("triangles: {0}", result.Triangles.Count);
            }
        }

        /// <summary>Loads the contour lines of a binary contour file as 3D polylines at their levels.</summary>
        private static void Contours(string file)
        {
            using (var loader = new p007::GeometryLoader())
            {
                loader.LoadGeometry(file);
                foreach (var line in loader.MapLine.Children)
                {
                    Vertex3D first = line.Points[0];
                    Console.WriteLine(string.Format(Invariant, "level {0}: {1} points from {2} {3}", first.Z, line.Points.Count, first.X, first.Y));
                }
                Console.WriteLine("contour lines: {0}", loader.MapLine.Children.Count);
            }
        }

        /// <summary>
        /// Opens a drawing, prints its layers and the elements of the feature codes (all without
        /// codes) with their resolved style, and adds the text elements to the document by code.
        /// </summary>
        private static unsafe void Cad(string file, List<int> codes)
        {
#pragma warning disable 612
            var document = new p007::CadDocument();
            if (!document.Open(file))
                throw new IOException("cannot open the drawing " + file);
            var list = document.NativeHandle.GetNativeRecord();
            foreach (IntPtr layer in new p007::EntityEnumerable(document))
            {
                var entity = (p007::NativeEntity*)layer;
                Console.WriteLine("layer {0}: colour {1}, pen {2}", p007::AttributeResolver.ReadAttributes(entity)[AttributeNames.NAME],
                    Name(p007::AttributeResolver.ResolveColour(list, entity, entity)), p007::AttributeResolver.ResolvePenWidth(list, entity, entity));
            }
            foreach (int code in codes.Count == 0 ? new List<int> { 0 } : codes)
            {
                var elements = new p007::FilteredEntityEnumerable(document) { FeatureCodes = new List<int> { code }, FilterEnabled = codes.Count > 0 };
                foreach (IntPtr element in elements)
                {
                    var entity = (p007::NativeEntity*)element;
                    var attributes = p007::AttributeResolver.ReadAttributes(entity);
                    Console.WriteLine("element{0}: colour {1}, text colour {2}, text height {3}, shown {4}{5}", codes.Count == 0 ? "" : " " + code,
                        Name(p007::AttributeResolver.ResolveColour(list, entity, entity)), Name(p007::AttributeResolver.ResolveTextColour(list, entity, entity)),
                        p007::AttributeResolver.ResolveTextHeight(list, entity, entity), p007::AttributeResolver.IsShown(entity),
                        attributes.Contains(AttributeNames.TEXT) ? ", text " + attributes[AttributeNames.TEXT] : "");
                    if (attributes.Contains(AttributeNames.TEXT))
                    {
                        var text = new TextEntity();
                        text.GetAttributes()[AttributeNames.TEXT] = attributes[AttributeNames.TEXT];
                        document.AddEntity(code, (p007::CadEntity)text);
                    }
                }
            }
            foreach (var entry in document.Entities)
                Console.WriteLine("texts of code {0}: {1}", entry.Key, entry.Value.Count);
#pragma warning restore 612
        }

        /// <summary>Saves QPD import settings with pre-filter flags, loads them and expands the flags.</summary>
        private static void ImportSettings(string file, IEnumerable<int> systems, IEnumerable<DataFlags> flags)
        {
            var settings = new QpdImportSettings { UsePreFilterFlags = true, PreFilterFlags = p007::DataFlagsHelper.ToMask(flags) };
            foreach (int system in systems)
                settings.AddSystem(system);
            p007::QpdSettingsFile.Save(settings, file);
            var read = p007::QpdSettingsFile.Load(file);
            Console.WriteLine("systems: {0}, pre-filter: {1}", string.Join(",", read.SelectedSystems), read.UsePreFilterFlags);
            Console.WriteLine("flags: 0x{0:X} = {1}", read.PreFilterFlags, string.Join(" ", p007::DataFlagsHelper.ToFlagList(read.PreFilterFlags)));
            Console.WriteLine("valid: {0}, without the Z deselect (accepted again): 0x{1:X}", p007::DataFlagsHelper.IsMaskValid(read.PreFilterFlags),
                p007::DataFlagsHelper.RemoveFlag(DataFlags.statusValDeSelect_Z, read.PreFilterFlags));
        }

        /// <summary>Saves track import settings to a file and reads them back.</summary>
        private static void TrackSettings(string file, double timeOffset, List<string> qpdFiles)
        {
            var settings = new ImportQpdTrackSettings { TimeOffset = timeOffset, StartDate = new DateTime(2024, 1, 1), QpdFiles = qpdFiles };
            using (var writer = new BinaryWriter(File.Create(file)))
                settings.Serialize(writer);
            var read = new ImportQpdTrackSettings();
            using (var reader = new BinaryReader(File.OpenRead(file)))
                Console.WriteLine("read: {0}, {1} bytes", read.Deserialize(reader), new FileInfo(file).Length);
            Console.WriteLine("time offset: {0}, start: {1:yyyy-MM-dd}, backup: {2}, QPD files: {3}", read.TimeOffset, read.StartDate, read.CreateBackup, string.Join(" ", read.QpdFiles));
        }

        /// <summary>Runs a command on its own thread and waits until it has finished.</summary>
        private static void RunCommand(string command)
        {
            var runner = new p007::ProcessRunner(command);
            var done = new System.Threading.ManualResetEvent(false);
            runner.Finished += (s, e) => done.Set();
            runner.Start2();
            done.WaitOne();
            Console.WriteLine("{0}: succeeded {1}", command, runner.succeeded);
        }

        private static string Name(System.Drawing.Color colour)
        {
            return colour.IsEmpty ? "none" : "#" + (colour.ToArgb() & 0xFFFFFF).ToString("X6");
        }

        private static p007::BathymetrySession OpenSession(string file)
        {
            var session = new p007::BathymetrySession();
            if (!session.Open(file))
                throw new IOException("cannot open QPD data " + file);
            return session;
        }

        /// <summary>Opens QPD data, lists its systems and what an import would take of them.</summary>
        private static void Systems(string file)
        {
            using (var session = OpenSession(file))
            {
                Console.WriteLine("empty: {0}", session.IsEmpty);
                foreach (var system in session.GetSystemNames())
                    Console.WriteLine("system {0}: {1} ({2})", system.Key, system.Value, session.GetSystemType(system.Key));
                var metadata = new p007::ImportMetadata();
                Console.WriteLine("bathymetric: {0}", p007::ImportMetadataMapper.MapSystems(session, metadata));
                foreach (var entry in metadata.GetSystems())
                    Console.WriteLine("  import system {0}: {1} ({2})", entry.Number, entry.Name, entry.Type);
            }
        }

        /// <summary>Reads the audit log of QPD data and the times an import keeps of it.</summary>
        private static void Audit(string file)
        {
            using (var session = OpenSession(file))
            {
                foreach (p007::AuditEntry entry in p007::AuditLogReader.ReadEntries(session))
                    Console.WriteLine("{0} {1:yyyy-MM-dd HH:mm:ss}..{2:HH:mm:ss} {3}: {4}", entry.Action, entry.TimeStart, entry.TimeEnd, entry.User, entry.Comment);
                var metadata = new p007::ImportMetadata();
                p007::ImportMetadataMapper.MapAuditHistory(session, metadata);
                Console.WriteLine("last edit: {0:yyyy-MM-dd HH:mm:ss}, import: {1:yyyy-MM-dd HH:mm:ss}, export: {2:yyyy-MM-dd HH:mm:ss} to {3}",
                    metadata.EditTime, metadata.ImportTime, metadata.ExportTime, metadata.ExportFile);
                Console.WriteLine("rename: {0}", metadata.RenameComment);
            }
        }

        /// <summary>The soundings of the linked systems' groups, with their time and flags.</summary>
        private static void Soundings(string file, Dictionary<int, List<int>> links)
        {
            using (var session = OpenSession(file))
            {
                var soundings = new p007::LinkCollection(session);
                soundings.ReplaceLinks(links);
                int count = 0;
                foreach (p007::TrackPoint point in soundings)
                {
                    Console.WriteLine(string.Format(Invariant, "{0:yyyy-MM-dd HH:mm:ss} group {1}: {2} {3} {4} flags {5}", point.DataTime, point.GroupID,
                        point.Position.X, point.Position.Y, point.Position.Z, point.SingleBeamFlags));
                    count++;
                }
                Console.WriteLine("soundings: {0}", count);
            }
        }

        /// <summary>The points of the systems' transducers inside a contour, through the point loader.</summary>
        private static void Points(string file, Dictionary<int, List<int>> groups, ContourSet contour)
        {
            using (var loader = new p007::LinkLoader(file))
            {
                if (contour == null)
                    loader.Load(groups);
                else
                    loader.Load(groups, contour);
                var points = loader.ToList();
                foreach (Vertex3D point in points)
                    Console.WriteLine(string.Format(Invariant, "{0} {1} {2}", point.X, point.Y, point.Z));
                Console.WriteLine(string.Format(Invariant, "points: {0}, mean depth: {1:0.###}", points.Count, points.Count == 0 ? double.NaN : points.Average(p => p.Z)));
            }
        }

        /// <summary>
        /// A grid cell's statistics as the grid engine hands them over: the shallowest and deepest
        /// sounding (placed at a quarter and three quarters of the cell) and the time, then what
        /// the bin makes of them.
        /// </summary>
        private static void Bin(double cellSize, double x, double y, double minimum, double maximum, double julianDay)
        {
            var bin = new p007::SoundingGridBin { CellSize = cellSize, CellCenter = new Vertex(x, y) };
            bin.Data[SoundingGridBinProperty.Minimum] = minimum;
            bin.Data[SoundingGridBinProperty.GridXMin] = (byte)64;
            bin.Data[SoundingGridBinProperty.GridYMin] = (byte)64;
            bin.Data[SoundingGridBinProperty.Maximum] = maximum;
            bin.Data[SoundingGridBinProperty.GridXMax] = (byte)192;
            bin.Data[SoundingGridBinProperty.GridYMax] = (byte)192;
            bin.Data[SoundingGridBinProperty.Time] = julianDay;
            Vertex3D low = bin.CellMinimum, high = bin.CellMaximum;
            Console.WriteLine(string.Format(Invariant, "minimum: {0:0.###} {1:0.###} {2:0.###}", low.X, low.Y, low.Z));
            Console.WriteLine(string.Format(Invariant, "maximum: {0:0.###} {1:0.###} {2:0.###}", high.X, high.Y, high.Z));
            Console.WriteLine("time: " + bin.Time.ToString("yyyy-MM-dd HH:mm:ss", Invariant));
            Console.WriteLine("has mean: {0}, has minimum: {1}, has time: {2}", bin.HasAttribute(SoundingGridAttribute.Mean),
                bin.HasAttribute(SoundingGridAttribute.Minimum), bin.HasAttribute(SoundingGridAttribute.DateTime));
        }

        /// <summary>Saves Digipol settings to a file and reads them back.</summary>
        private static void Digipol(string file, int minimumIterations, int maximumIterations, string contour)
        {
            var options = new DigipolOptions { MinimumIterations = minimumIterations, MaximumIterations = maximumIterations };
            string[] parts = contour.Split(':');
            var lines = new System.Collections.Generic.List<int>();
            foreach (string line in parts[1].Split(','))
                lines.Add(int.Parse(line));
            options.ContourLines.Add(int.Parse(parts[0]), lines);
            using (var writer = new BinaryWriter(File.Create(file)))
                options.Serialize(writer);
            var read = new DigipolOptions();
            bool ok;
            using (var reader = new BinaryReader(File.OpenRead(file)))
                ok = read.Deserialize(reader);
            Console.WriteLine("read: {0}, {1} bytes", ok, new FileInfo(file).Length);
            Console.WriteLine("iterations: {0}..{1}", read.MinimumIterations, read.MaximumIterations);
            foreach (var entry in read.ContourLines)
                Console.WriteLine("contour level {0}: lines {1}", entry.Key, string.Join(",", entry.Value));
        }

        /// <summary>Days from a reference time to a time, as a grid's time difference layer shows them.</summary>
        private static void TimeDifference(DateTime reference, DateTime time)
        {
            var operation = new p007::TimeDifferenceOperation();
            operation.Settings = new p007::TimeOperationSettings { Source = p007::TimeOperationSettings.TimeSource.Stored, StoredTime = reference };
            double seconds = p007::DateTimeUtility.DateToSeconds(time);
            Console.WriteLine(string.Format(Invariant, "days: {0:0.####}", operation.Execute(new Vertex(0, 0), seconds)));
        }
    }
}
