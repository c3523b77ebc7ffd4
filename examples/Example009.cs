/*
 * Runs one library example chosen by name from the command line: Run looks the first argument up
 * in the Jobs table and passes the remaining arguments to that job's action, or prints every job
 * name with its usage text when no name matches. The shared helpers D, V, V3 and M turn
 * invariant-culture text into numbers, vertices and matrices, and the F overloads format results
 * back into the same comma-separated shapes. Several jobs write a file and read it back to show
 * the round trip. The network jobs pair a server and a client on loopback and poll with WaitFor.
 * The "process" job starts this same program again with the "child" job, which reports its
 * progress back over Remoting.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using Solbetec;
using Solbetec.Assembly;
using Solbetec.Collections.Generic;
using Solbetec.CrashHandler;
using Solbetec.Diagnostics;
using Solbetec.File;
using Solbetec.File.Generic;
using Solbetec.File.Points;
using Solbetec.Format.File;
using Solbetec.Format.Geo;
using Solbetec.Format.Number;
using Solbetec.Format.Strings;
using Solbetec.GenericPlugin;
using Solbetec.Geometry;
using Solbetec.Geometry.Geometry2D;
using Solbetec.Geometry.Geometry3D;
using Solbetec.Geometry.Route;
using Solbetec.Help;
using Solbetec.Helpers;
using Solbetec.Helpers.ObservableCollectionWrappers;
using Solbetec.Images.Utils;
using Solbetec.IO.Plugin;
using Solbetec.IO.TCP;
using Solbetec.IO.UDP;
using Solbetec.Math;
using Solbetec.Math.Algebra;
using Solbetec.Math.Mercator;
using Solbetec.Math.Navigation;
using Solbetec.Math.Operations;
using Solbetec.Math.Poly;
using Solbetec.Math.Statistics;
using Solbetec.PixMap;
using Solbetec.Progress;
using Solbetec.Remoting;
using Solbetec.Threading;
using Solbetec.Units;
using Solbetec.Windows.Forms;
using Solbetec.Xml;

namespace Examples
{
    /// <summary>009_Solbetec: mono examples/bin/Examples.exe 009 JOB [inputs].</summary>
    public static class Example009
    {
        /// <summary>
        /// Maps each job name to its usage text (Item1) and its action (Item2). Each action gets
        /// the arguments after the job name and indexes them directly, so too few arguments throw
        /// IndexOutOfRangeException and text that is not a number throws FormatException. A key
        /// that appears twice would throw while the static field is initialised.
        /// </summary>
        private static readonly Dictionary<string, Tuple<string, Action<string[]>>> Jobs = new Dictionary<string, Tuple<string, Action<string[]>>>
        {
            { "route", Job("GRAPH.xml FROM TO", a => Route(a[0], int.Parse(a[1]), int.Parse(a[2]))) },
            { "blockfile", Job("FILE VERSION VALUE...", a => BlockFile(a[0], int.Parse(a[1]), a.Skip(2).Select(D).ToArray())) },
            { "xyz", Job("IN.xyz OUT.xyz", a => Xyz(a[0], a[1])) },
            { "latlon", Job("IN.txt", a => LatLon(a[0])) },
            { "metadata", Job("OUT POINTS.xyz KEY=VALUE...", a => Metadata(a[0], a[1], a.Skip(2))) },
            { "arcinfo", Job("IN.asc OUT.asc", a => ArcInfo(a[0], a[1])) },
            { "geo", Job("FORMAT LATITUDE LONGITUDE", a => Geo((FormatGeoEnumerations)Enum.Parse(typeof(FormatGeoEnumerations), a[0]), a[1], a[2])) },
            { "filesize", Job("BYTES...", a => Each(a, s => FormatFileSize.Format(long.Parse(s)))) },
            { "range", Job("RANGES (e.g. 1-3,5)", a => Range(a[0])) },
            { "separator", Job("NUMBER...", a => Each(a, DecimalSeparatorCheck.GetSeparator)) },
            { "unit", Job("VALUE FROM-UNIT TO-UNIT", a => Units(D(a[0]), a[1], a[2])) },
            { "files", Job("SOURCE-DIR COPY-DIR MASKS", a => Files(a[0], a[1], a[2])) },
            { "monitor", Job("DIR NEW-FILE", a => Monitor(a[0], a[1])) },
            { "crashreport", Job("FILE MESSAGE", a => CrashReport(a[0], a[1])) },
            { "resource", Job("NAME OUT", a => Resource(a[0], a[1])) },
            { "vector", Job("X1,Y1 X2,Y2", a => VectorJob(V(a[0]), V(a[1]))) },
            { "line", Job("X1,Y1 X2,Y2 X3,Y3 X4,Y4", a => LineJob(V(a[0]), V(a[1]), V(a[2]), V(a[3]))) },
            { "polygon", Job("PX,PY X,Y X,Y X,Y...", a => PolygonJob(V(a[0]), a.Skip(1).Select(V))) },
            { "locate", Job("PX,PY LEFT,BOTTOM,RIGHT,TOP...", a => Locate(V(a[0]), a.Skip(1))) },
            { "triangle", Job("X,Y,Z X,Y,Z X,Y,Z REFERENCE", a => TriangleJob(V3(a[0]), V3(a[1]), V3(a[2]), D(a[3]))) },
            { "spline", Job("TYPE POINTS-PER-SEGMENT X,Y...", a => SplineJob((Spline.SplineTypes)Enum.Parse(typeof(Spline.SplineTypes), a[0]), int.Parse(a[1]), a.Skip(2).Select(V))) },
            { "bspline", Job("DEGREE X,Y...", a => BSplineJob(int.Parse(a[0]), a.Skip(1).Select(V))) },
            { "circle", Job("CX,CY RADIUS [SEMI-MINOR ANGLE] POINTS", a => CircleJob(V(a[0]), a.Skip(1).Select(D).ToArray())) },
            { "gonio", Job("LAT1 LON1 LAT2 LON2", a => GonioJob(D(a[0]), D(a[1]), D(a[2]), D(a[3]))) },
            { "tiles", Job("LAT LON ZOOM", a => Tiles(D(a[0]), D(a[1]), int.Parse(a[2]))) },
            { "matrix", Job("ROWS-A ROWS-B (rows ';', values ',')", a => MatrixJob(M(a[0]), M(a[1]))) },
            { "polyfit", Job("ORDER PX,PY SX,SY=TX,TY...", a => PolyFit(int.Parse(a[0]), V(a[1]), a.Skip(2))) },
            { "refline", Job("PX,PY X,Y X,Y...", a => RefLine(V(a[0]), a.Skip(1).Select(V))) },
            { "valueops", Job("VALUE OPERATION:OPERAND...", a => ValueOps(D(a[0]), a.Skip(1))) },
            { "stats", Job("WINDOW-SECONDS SECOND:VALUE...", a => Stats(D(a[0]), a.Skip(1))) },
            { "pixmap", Job("WIDTH VALUE... (NaN for no data)", a => PixMapJob(int.Parse(a[0]), a.Skip(1).Select(D).ToArray())) },
            { "tcp", Job("PORT TEXT", a => Tcp(int.Parse(a[0]), a[1])) },
            { "udp", Job("PORT TEXT", a => Udp(int.Parse(a[0]), a[1])) },
            { "socket", Job("PORT TEXT", a => Socket(int.Parse(a[0]), a[1])) },
            { "process", Job("WORD...", a => ProcessJob(a)) },
            { "child", Job("WORD... PORT (started by process)", a => Child(a.Take(a.Length - 1), int.Parse(a[a.Length - 1]))) },
            { "tasks", Job("NUMBER...", a => Tasks(a.Select(int.Parse).ToArray())) },
            { "lock", Job("HOLD-MS TIMEOUT-MS", a => Lock(int.Parse(a[0]), int.Parse(a[1]))) },
            { "progress", Job("FRACTION...", a => ProgressJob(a.Select(D).ToArray())) },
            { "log", Job("LEVEL MESSAGE", a => Log((LogEventType)Enum.Parse(typeof(LogEventType), a[0]), a[1])) },
            { "sequence", Job("USED-ID...", a => SequenceJob(a.Select(uint.Parse).ToArray())) },
            { "settings", Job("FILE KEY=VALUE...", a => Settings(a[0], a.Skip(1))) },
            { "section", Job("CONFIG-FILE SECTION", a => Section(a[0], a[1])) },
            { "xmldiff", Job("OLD.xml NEW.xml DIFF.xml", a => XmlDiff(a[0], a[1], a[2])) },
            { "plugins", Job("DIR", a => Plugins(a[0])) },
            { "collection", Job("NAME... (NAME=NEW renames)", a => Collection(a)) },
            { "placement", Job("X Y WIDTH HEIGHT", a => Placement(new Rectangle(int.Parse(a[0]), int.Parse(a[1]), int.Parse(a[2]), int.Parse(a[3])))) },
            { "splash", Job("STATUS...", a => Splash(a)) },
            { "help", Job("DIR TOPIC", a => HelpJob(a[0], a[1])) },
            { "gif", Job("IN.png OUT.gif THRESHOLD DITHER-LEVEL", a => Gif(a[0], a[1], int.Parse(a[2]), int.Parse(a[3]))) },
        };

        /// <summary>
        /// Entry point for this example; args[0] is the job name and the rest belong to the job.
        /// </summary>
        public static void Run(string[] args)
        {
            // The invariant culture is set before any parsing or printing. int.Parse and the
            // "{0:0.###}" format strings therefore use '.' as the decimal point on this thread,
            // the same as D and F do explicitly.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            Tuple<string, Action<string[]>> job;
            // The lookup is an exact, case-sensitive key match. With no arguments or an unknown
            // name, control falls through to the job listing.
            if (args.Length > 0 && Jobs.TryGetValue(args[0], out job))
            {
                // Skip(1) drops the job name, so each action's a[0] is the job's first argument.
                job.Item2(args.Skip(1).ToArray());
                return;
            }
            // Prints the usage list, one line per table entry as "name usage".
            Console.WriteLine("jobs:");
            foreach (var pair in Jobs)
                Console.WriteLine("  {0} {1}", pair.Key, pair.Value.Item1);
        }

        /// <summary>
        /// Pairs the usage text with the action so the table entries stay on one line.
        /// </summary>
        private static Tuple<string, Action<string[]>> Job(string usage, Action<string[]> run)
        {
            return Tuple.Create(usage, run);
        }

        /// <summary>
        /// Always parses with the invariant culture, so "2.5" is two and a half on any machine. V,
        /// V3 and M split on commas before calling it.
        /// </summary>
        private static double D(string text)
        {
            return double.Parse(text, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Parses "X,Y" into a 2D vertex. For example "3,4" gives (3,4); extra components are
        /// ignored, and fewer than two throw IndexOutOfRangeException.
        /// </summary>
        private static Vertex V(string text)
        {
            var v = text.Split(',').Select(D).ToArray();
            return new Vertex(v[0], v[1]);
        }

        /// <summary>
        /// Same as V but for "X,Y,Z". For example "1,2,3" gives (1,2,3).
        /// </summary>
        private static Vertex3D V3(string text)
        {
            var v = text.Split(',').Select(D).ToArray();
            return new Vertex3D(v[0], v[1], v[2]);
        }

        /// <summary>
        /// Rows are split on ';' and values on ','. "1,2;3,4" gives a 2x2 matrix filled row by row
        /// with 1,2,3,4. The column count is taken from the first row only.
        /// </summary>
        private static MatrixD M(string text)
        {
            var rows = text.Split(';').Select(r => r.Split(',').Select(D).ToArray()).ToArray();
            return new MatrixD(rows.Length, rows[0].Length, rows.SelectMany(r => r).ToArray());
        }

        /// <summary>
        /// Prints at most three decimals with trailing zeros dropped: 2.5 gives "2.5", 1.23456
        /// gives "1.235" and 3.0 gives "3".
        /// </summary>
        private static string F(double value)
        {
            return value.ToString("0.###", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Joins X and Y with a comma, the same shape V parses, so printed points can be pasted
        /// back as input.
        /// </summary>
        private static string F(Vertex v)
        {
            return F(v.X) + "," + F(v.Y);
        }

        /// <summary>
        /// Joins X, Y and Z with commas, the shape V3 parses.
        /// </summary>
        private static string F(Vertex3D v)
        {
            return F(v.X) + "," + F(v.Y) + "," + F(v.Z);
        }

        /// <summary>
        /// Prints one "input: result" line per argument, in argument order.
        /// </summary>
        private static void Each(string[] inputs, Func<string, string> job)
        {
            foreach (var input in inputs)
                Console.WriteLine("{0}: {1}", input, job(input));
        }

        /// <summary>Shortest route between two nodes of a GraphXML file, by node ID.</summary>
        private static void Route(string file, int from, int to)
        {
            // The whole file is deserialized with XmlSerializer before any graph is built.
            GraphXML xml;
            using (var stream = System.IO.File.OpenRead(file))
                xml = (GraphXML)new XmlSerializer(typeof(GraphXML)).Deserialize(stream);
            var graph = new Graph();
            // Fills the empty Graph from the deserialized nodes; the ID lookup below depends on
            // the order in which nodes are added here.
            xml.ToGraph(graph);
            // The A* search runs over the graph built above.
            var routing = new AStar(graph);
            // ToGraph adds the nodes in the file's order: a node's place in the graph is its place in the file.
            Func<int, Node> byId = id => (Node)graph.Nodes[xml.Nodes.FindIndex(n => n.ID == id)];
            // A false result means no path joins the two nodes, and nothing more is printed.
            if (!routing.SearchPath(byId(from), byId(to)))
            {
                Console.WriteLine("no route from node {0} to node {1}", from, to);
                return;
            }
            var path = routing.PathBySegments.ToList();
            // The route lists the first segment's start node, then each segment's end node, so
            // segments A-B and B-C print as A -> B -> C. Each node is turned back into its file ID
            // by its index in the graph.
            Console.WriteLine("route: {0}", string.Join(" -> ", new[] { path[0].StartNode }.Concat(path.Select(s => s.EndNode)).Select(n => xml.Nodes[graph.Nodes.IndexOf(n)].ID)));
            // The route length is the sum of the segment lengths.
            Console.WriteLine("length: {0:0.###}", path.Sum(s => s.Length));
        }

        /// <summary>The caller's block type: 16 bytes each, so longer data runs on in clone blocks.</summary>
        private class ValuesBlock : Block
        {
            /// <summary>
            /// Vertex is the type that BlockFile later filters on and selects for reading.
            /// </summary>
            public override BlockTypes BlockType { get { return BlockTypes.Vertex; } }
            /// <summary>
            /// The data written is a 4-byte count plus 8 bytes per value. Three values take 28
            /// bytes, which runs over into a second 16-byte block.
            /// </summary>
            public override long SizeInBytes { get { return 16; } }
        }

        /// <summary>Writes the values into a block file, saves and closes it, then reopens it and reads them back.</summary>
        private static void BlockFile(string file, int version, double[] values)
        {
            // Creates the file with the given version number, which is printed again after
            // reopening.
            var created = GenericFile.Create(file, version);
            created.AddBlock(new ValuesBlock());
            // The count is written first so that the reader knows how many doubles follow.
            using (var writer = new BinaryWriterEx(created.Stream))
            {
                writer.Write(values.Length);
                foreach (var value in values)
                    writer.Write(value);
            }
            // The file is saved and closed before it is reopened below.
            Console.WriteLine("saved: {0}", created.Save());
            created.Close();

            using (var opened = GenericFile.Open(file))
            {
                // Only blocks of the Vertex type carry the values, so their number is counted
                // apart from the total.
                var chain = opened.Stream.BlockTable.Values.Where(b => b.Type == BlockTypes.Vertex).ToList();
                Console.WriteLine("version: {0}", opened.Version);
                Console.WriteLine("blocks: {0} ({1} of data)", opened.Stream.BlockTable.Count, chain.Count);
                // Selects the Vertex block type on the stream before the reader is created, so
                // reads come from the value data.
                opened.Stream.CurrentBlockType = BlockTypes.Vertex;
                using (var reader = new BinaryReaderEx(opened.Stream))
                {
                    // Reads the data in the same layout it was written in: first the Int32 count,
                    // then exactly that many doubles.
                    int count = reader.ReadInt32();
                    Console.WriteLine("values: {0}", string.Join(" ", Enumerable.Range(0, count).Select(i => F(reader.ReadDouble()))));
                }
            }
        }

        /// <summary>Reads XYZ points, writes them again, and prints what the written file holds.</summary>
        private static void Xyz(string input, string output)
        {
            // Copies the input points into the output file and prints what WriteFile returns.
            Console.WriteLine("written: {0}", SimplePointsFileWriter.WriteFile(output, new SimplePointsFileReader(input)));
            // Reads the written file, not the input, so the listing shows what was actually saved.
            var points = new Point3DVertexEnumerator(new SimplePointsFileReader(output)).Cast<Point3DDouble>().Select(p => p.Position).ToList();
            // The Line3D only holds the vertices for the listing.
            var line = new Line3D();
            line.Vertices.AddRange(points);
            Console.WriteLine("points: {0}", points.Count);
            foreach (var p in line.Vertices)
                Console.WriteLine("  {0}", F(p));
            // The extents are found from the points cast to 2D vertices and printed with the
            // finder's ToString.
            Console.WriteLine("extents: {0}", new BoundaryFinderDouble(points.Select(p => (Vertex)p)));
        }

        private static void LatLon(string input)
        {
            // Each point is printed as longitude, latitude and height, which is the order the
            // label gives.
            foreach (var p in new SimpleLatLonReader(input))
                Console.WriteLine("lon,lat,z: {0}", F(p));
        }

        /// <summary>Writes a metadata header, appends the points under it, and reads both back.</summary>
        private static void Metadata(string output, string points, IEnumerable<string> fields)
        {
            // Each field is split at its first '=' only, so "a=b=c" becomes key "a" with value
            // "b=c". A field without '=' throws, and a repeated key throws in ToDictionary.
            PointsFileMetadataWriter.WriteMetadata(output, fields.Select(f => f.Split(new[] { '=' }, 2)).ToDictionary(f => f[0], f => f[1]));
            // The points are appended after the metadata header that was just written.
            SimplePointsFileWriter.AppendFile(output, new SimplePointsFileReader(points));
            foreach (var pair in PointsFileMetadataReader.FromFile(output))
                Console.WriteLine("{0} = {1}", pair.Key, pair.Value);
            // Lists the field names found across the given files; here that is the single output
            // file.
            Console.WriteLine("fields: {0}", string.Join(", ", PointsFileMetadataReader.FieldsFromFiles(new[] { output })));
            Console.WriteLine("points: {0}", new SimplePointsFileReader(output).Count());
        }

        private static void ArcInfo(string input, string output)
        {
            // The same reader supplies the cells, the header, and later the input for the writer.
            var reader = new ArcInfoPointsReader(input);
            var cells = reader.ToList();
            Console.WriteLine("grid: {0} x {1}, cell {2}, origin {3}", reader.Header.NumberOfColumns, reader.Header.NumberOfRows, F(reader.Header.CellSize), F(reader.Header.Origin));
            Console.WriteLine("cells: {0}", cells.Count);
            foreach (var cell in cells)
                Console.WriteLine("  {0}", F(cell));
            // Writes the cells back out with the header that was read, and prints what WriteFile
            // returns.
            Console.WriteLine("written: {0}", ArcInfoPointsWriter.WriteFile(output, reader.Header, reader));
            // Reads the new file again and prints only the Z of each cell, for comparison with the
            // listing above.
            Console.WriteLine("read back: {0}", string.Join(" ", new ArcInfoPointsReader(output).Select(c => F(c.Z))));
        }

        /// <summary>Parses a latitude and longitude in one notation and prints them in all of them.</summary>
        private static void Geo(FormatGeoEnumerations format, string latitudeText, string longitudeText)
        {
            // Both texts are parsed in the notation given on the command line.
            var latitude = Latitude.FromString(latitudeText, format);
            var longitude = Longitude.FromString(longitudeText, format);
            // A null from either parse means that text is not in the given notation.
            if (latitude == null || longitude == null)
            {
                Console.WriteLine("not {0}: {1} {2}", format, latitudeText, longitudeText);
                return;
            }
            Console.WriteLine("decimal: {0:0.######} {1:0.######} (valid {2} {3})", latitude.Value, longitude.Value, latitude.IsValid(), longitude.IsValid());
            var dms = new DMS(latitude.Value, true);
            Console.WriteLine("latitude DMS: {0} deg {1} min {2} sec {3}", dms.Degrees, dms.Minutes, F(dms.Seconds), dms.Hemisphere);
            // Formats both values in each notation and checks the text against that notation's
            // pattern. The pattern is wrapped in "^(" and ")$" so the whole text must match, and
            // so an alternation inside the pattern stays inside the anchors.
            foreach (FormatGeoEnumerations f in Enum.GetValues(typeof(FormatGeoEnumerations)))
            {
                // The formatter flag is false for latitude and true for longitude, matching the
                // two calls.
                string lat = string.Format(new GeoFormatter(f, false), "{0}", latitude.Value);
                string lon = string.Format(new GeoFormatter(f, true), "{0}", longitude.Value);
                bool matches = System.Text.RegularExpressions.Regex.IsMatch(lat, "^(" + Latitude.RegEx(f) + ")$")
                    && System.Text.RegularExpressions.Regex.IsMatch(lon, "^(" + Longitude.RegEx(f) + ")$");
                Console.WriteLine("{0}: {1} {2} (pattern {3})", f, lat, lon, matches ? "matches" : "does not match");
            }
        }

        private static void Range(string ranges)
        {
            // Expands the range text into single numbers and prints them in the order returned.
            var numbers = DecimalRange.ToDecimalRange(ranges).ToList();
            Console.WriteLine("numbers: {0}", string.Join(" ", numbers));
            // The numbers are sorted ascending before they are packed back into range text.
            Console.WriteLine("ranges: {0}", DecimalRange.ToStringRange(numbers.OrderBy(n => n)));
        }

        private static void Units(double value, string fromName, string toName)
        {
            // Unit names are looked up first, then the value is converted by way of meters.
            UnitTypes from = Unit.FromName(fromName), to = Unit.FromName(toName);
            // Meters serve as the common base: the value goes to meters here and then from meters
            // to the target unit. For example, 1000 in a unit of 1 mm per unit gives 1 m.
            double meters = Unit.UnitsToMeters(value, from);
            Console.WriteLine("{0} {1} = {2} m = {3} {4}", F(value), Unit.Abbreviation(from), F(meters), F(Unit.MetersToUnits(meters, to)), Unit.Abbreviation(to));
        }

        /// <summary>Copies a folder, lists the copies that match the masks by size, then deletes the copy.</summary>
        private static void Files(string source, string copy, string masks)
        {
            // A full path is used so that the copied file paths below share this exact prefix,
            // which RemovePath strips off.
            copy = Path.GetFullPath(copy);
            Console.WriteLine("copied: {0}", FileSystemEx.CopyDirectory(source, copy));
            // The masks become one regex, which is tested against file names only, not
            // directories.
            var mask = FileSystemEx.FileMasksToRegex(masks);
            // Searches all subfolders of the copy.
            var files = Directory.GetFiles(copy, "*", SearchOption.AllDirectories).Where(f => mask.IsMatch(Path.GetFileName(f))).ToList();
            // Sorts the matching files by size before they are listed.
            files.Sort(new FileComparer(FileComparerMethod.Size, false));
            foreach (var file in files)
                Console.WriteLine("  {0} ({1}, shown as {2})", PathEx.RemovePath(copy, file), FormatFileSize.Format(new FileInfo(file).Length), PathEx.LimitPath(file, 16));
            // Deletes the copied tree and prints the result.
            Console.WriteLine("deleted: {0}", FileSystemEx.Delete(new DirectoryInfo(copy)));
        }

        /// <summary>Watches a folder: reports the files already there, then creates, changes and deletes one.</summary>
        private static void Monitor(string folder, string name)
        {
            // Holds event text from the monitor's callbacks; Changed events are added under a
            // lock.
            var events = new List<string>();
            // Scanning the folder reports the files already present as "scanned" events.
            var monitor = new FileMonitor { ScanFolderToWatch = true };
            monitor.FileScanned += (s, e) => events.Add("scanned " + e.FileName);
            monitor.Changed += (s, e) => { lock (events) events.Add(e.ChangeType + " " + e.FileName); };
            // Watches file name and last-write changes in the folder, with every file matched by
            // "*".
            monitor.AddFolderToWatch(folder, "*", NotifyFilters.FileName | NotifyFilters.LastWrite, false);
            string file = Path.Combine(folder, name);
            // The test file is created only after watching has started.
            System.IO.File.WriteAllText(file, "new");
            // Waits up to five seconds for the Created event before deleting, so both events can
            // be reported.
            WaitFor(() => events.Any(e => e.StartsWith("Created")), 5000);
            System.IO.File.Delete(file);
            WaitFor(() => events.Any(e => e.StartsWith("Deleted")), 5000);
            // Watching stops before the list is printed.
            monitor.RemoveFolderToWatch(folder);
            // Distinct keeps one line for each identical event text.
            lock (events)
                foreach (var e in events.Distinct())
                    Console.WriteLine(e);
        }

        /// <summary>
        /// Polls every 20 ms until the condition holds or the time runs out, and returns the last
        /// result: true on success, false on timeout. The condition is always checked at least
        /// once, and a 5000 ms limit means at most about 250 checks.
        /// </summary>
        private static bool WaitFor(Func<bool> done, int milliseconds)
        {
            var watch = Stopwatch.StartNew();
            bool ok;
            while (!(ok = done()) && watch.ElapsedMilliseconds < milliseconds)
                Thread.Sleep(20);
            return ok;
        }

        private static void CrashReport(string file, string message)
        {
            try
            {
                // The exception is thrown rather than only constructed so that it carries a stack
                // trace when written.
                throw new InvalidOperationException(message);
            }
            catch (Exception ex)
            {
                // The report is written to the given file and then read back below.
                ExceptionReportWriter.Write(file, ex);
            }
            var lines = System.IO.File.ReadAllLines(file);
            Console.WriteLine("report: {0} lines", lines.Length);
            // Shows only the ProcessorCount and WorkingSet64 lines and the lines that contain the
            // message.
            foreach (var line in lines.Where(l => l.StartsWith("ProcessorCount") || l.Contains(message) || l.StartsWith("WorkingSet64")))
                Console.WriteLine("  {0}", line);
        }

        /// <summary>Saves one of this program's embedded resources to a file and reads it as text.</summary>
        private static void Resource(string name, string output)
        {
            // AssemblyInfo is pointed at this program's assembly before its title and version are
            // read.
            AssemblyInfo.Assembly = typeof(Example009).Assembly;
            Console.WriteLine("assembly: {0} {1}", AssemblyInfo.AssemblyTitle, AssemblyInfo.AssemblyVersion);
            // SaveToFile gets the bare resource name.
            Console.WriteLine("saved: {0}", EmbeddedResource.SaveToFile(output, name));
            // ReadFileFromResources is given the name with the "Examples." prefix.
            string text = EmbeddedResource.ReadFileFromResources("Examples." + name);
            // Trim removes a trailing '\r' left when CRLF text is split on '\n'.
            Console.WriteLine("read: {0} characters, first line: {1}", text.Length, text.Split('\n')[0].Trim());
        }

        private static void VectorJob(Vertex a, Vertex b)
        {
            Console.WriteLine("distance: {0}", F(Vector.Distance(a, b)));
            // The direction from a to b is returned in radians and printed as a bearing.
            Console.WriteLine("bearing a->b: {0}", F(Conversions.RadiansToBearing(Vector.Direction(a, b))));
            Console.WriteLine("angle between: {0} deg", F(Conversions.RadiansToAngle(Vector.Angle(a, b))));
            Console.WriteLine("unit a: {0}", F(Vector.Normalize(a)));
            // Turns a by a quarter turn (half of pi).
            Console.WriteLine("a turned 90 deg: {0}", F(Vector.Rotate(a, Constants.HalfPI)));
            // The cross product is taken on 3D vertices built from the 2D inputs.
            Console.WriteLine("dot: {0}, cross: {1}", F(Vector.DotProduct(a, b)), F(Vector.CrossProduct(new Vertex3D(a), new Vertex3D(b))));
        }

        private static void LineJob(Vertex a, Vertex b, Vertex c, Vertex d)
        {
            Vertex crossing;
            // LinesIntersect reports through its bool result whether the lines cross, and gives
            // the point in its out parameter.
            Console.WriteLine("lines cross: {0}", Line.LinesIntersect(a, b, c, d, out crossing) ? F(crossing) : "no");
            var segments = Line.SegmentsIntersect(a, b, c, d);
            // SegmentsIntersect returns Vertex.Empty when the segments do not meet, and that value
            // is tested here.
            Console.WriteLine("segments cross: {0}", segments == Vertex.Empty ? "no" : F(segments));
            // The off-track value of c relative to a-b is divided by the length of a-b. Two equal
            // points a and b would divide by zero.
            Console.WriteLine("offtrack of {0}: {1}", F(c), F(Line.OffTrack(a, b, c) / Vector.Distance(a, b)));
            // The projection of c onto a-b is done in 3D.
            Console.WriteLine("nearest on a-b: {0}", F(Line.ProjectOnLine(new Vertex3D(c), new Vertex3D(a), new Vertex3D(b))));
            var line = new LineDouble(new VertexList { a, b });
            // Extend and Widen both work on a LineDouble built from the two points a and b.
            Console.WriteLine("extended by 1: {0}", string.Join(" ", Line.Extend(line, 1).Vertices.Select(F)));
            // Abs is applied so the printed area does not depend on the direction in which the
            // widened outline runs.
            Console.WriteLine("widened by 1: area {0}", F(System.Math.Abs(Polygon.Area(Line.Widen(line, 1).Vertices))));
        }

        private static void PolygonJob(Vertex point, IEnumerable<Vertex> outline)
        {
            var vertices = new VertexList();
            vertices.AddRange(outline);
            // The area is printed as returned, so its sign can be read together with the clockwise
            // test below.
            Console.WriteLine("area: {0}", F(Polygon.Area(vertices)));
            Console.WriteLine("clockwise: {0}", Polygon.IsClockwise(vertices));
            Console.WriteLine("centroid: {0}", F(Polygon.Centroid(vertices)));
            // The true flag is passed through to the point-in-polygon test as given.
            Console.WriteLine("{0} inside: {1}", F(point), Polygon.PointInsidePolygon(point, vertices, true));
        }

        /// <summary>Indexes rectangles in a LocationFinder grid and finds those around a point.</summary>
        private static void Locate(Vertex point, IEnumerable<string> rectangles)
        {
            // The input order is LEFT,BOTTOM,RIGHT,TOP, and the constructor is called as (top,
            // left, bottom, right). For example, "0,0,2,1" becomes new RectangleDouble(1, 0, 0,
            // 2).
            var boxes = rectangles.Select(r => r.Split(',').Select(D).ToArray()).Select(r => new RectangleDouble(r[3], r[0], r[1], r[2])).ToList();
            // The union starts from RectangleDouble.Empty and grows over every box.
            var all = boxes.Aggregate(RectangleDouble.Empty, RectangleDouble.Union);
            Console.WriteLine("union: {0}", all);
            // The finder's grid runs from the union's left and bottom to one past its right and
            // top; a union from 0 to 2 gives a grid from 0 to 3.
            var finder = new LocationFinder<int>(all.Left, all.Right + 1, all.Bottom, all.Top + 1);
            // Each rectangle is inserted with its list index as its key, which is the number shown
            // as "#i".
            for (int i = 0; i < boxes.Count; i++)
                finder.Insert(i, boxes[i]);
            Console.WriteLine("at {0}: {1}", F(point), string.Join(" ", finder.Search(point.X, point.Y).Select(i => "#" + i)));
            // For each box, prints containment, the Cohen-Sutherland outcode of the point, and the
            // other boxes it overlaps; the box itself is left out.
            for (int i = 0; i < boxes.Count; i++)
                Console.WriteLine("#{0}: contains {1}, outcode {2}, overlaps {3}", i, boxes[i].Contains(point), boxes[i].CohenSutherland(point),
                    string.Join(" ", Enumerable.Range(0, boxes.Count).Where(j => j != i && boxes[i].Overlap(boxes[j])).Select(j => "#" + j)));
            // Removes the item with key 0, the first rectangle, and searches again. At least one
            // rectangle must be given.
            finder.Remove(0);
            Console.WriteLine("at {0} without #0: {1}", F(point), string.Join(" ", finder.Search(point.X, point.Y).Select(i => "#" + i)));
        }

        private static void TriangleJob(Vertex3D a, Vertex3D b, Vertex3D c, double reference)
        {
            Console.WriteLine("area: {0}", F(Triangle.EnclosedArea(a, b, c)));
            Console.WriteLine("normal: {0}", F(Triangle.NormalVector(a, b, c)));
            // The centre is checked to lie on the triangle, and then projected onto the triangle's
            // plane to get its z.
            var centre = Triangle.BaryCenter(a, b, c);
            Console.WriteLine("centre {0} on triangle: {1}, z there {2}", F(centre), Triangle.PointOnTriangle(centre, a, b, c), F(Triangle.ProjectVertex(new Vertex3D(centre), a, b, c)));
            Console.WriteLine("volume to z=0: {0}", F(Triangle.Volume(a, b, c)));
            // The four totals start at zero because the call below receives them by reference.
            double volumeAbove = 0, volumeBelow = 0, areaAbove = 0, areaBelow = 0;
            // Splits the triangle's volume and area at the reference height into the parts above
            // and below it.
            Triangle.Volume(a, b, c, reference, ref volumeAbove, ref volumeBelow, ref areaAbove, ref areaBelow);
            Console.WriteLine("above {0}: volume {1}, area {2}", F(reference), F(volumeAbove), F(areaAbove));
            Console.WriteLine("below {0}: volume {1}, area {2}", F(reference), F(volumeBelow), F(areaBelow));
        }

        private static void SplineJob(Spline.SplineTypes type, int pointsPerSegment, IEnumerable<Vertex> points)
        {
            var controlPoints = new VertexList();
            controlPoints.AddRange(points);
            // The spline is built with the chosen type and the given number of points per segment
            // between control points.
            var curve = Spline.GenerateCubicSpline(controlPoints, type, pointsPerSegment);
            Console.WriteLine("{0}: {1} points", type, curve.Count);
            Console.WriteLine(string.Join(" ", curve.Select(F)));
        }

        private static void BSplineJob(int degree, IEnumerable<Vertex> points)
        {
            var controlPoints = new VertexList();
            controlPoints.AddRange(points);
            // Both curves use the same control points and degree, so their first and last points
            // can be compared.
            var uniform = BSpline.UniformBSpline(controlPoints, degree);
            var clamped = BSpline.NonUniformBSpline(controlPoints, degree);
            // Printing uniform[0] throws if the curve comes back empty.
            Console.WriteLine("uniform: {0} points, first {1}, last {2}", uniform.Count, F(uniform[0]), F(uniform[uniform.Count - 1]));
            Console.WriteLine("clamped: {0} points, first {1}, last {2}", clamped.Count, F(clamped[0]), F(clamped[clamped.Count - 1]));
        }

        private static void CircleJob(Vertex centre, double[] values)
        {
            // The last value is always the point count, truncated to an int. [5, 12] is a circle
            // of radius 5 with 12 points; [5, 3, 30, 12] is an ellipse with 5 and 3 as its axes,
            // angle 30 and 12 points.
            int count = (int)values[values.Length - 1];
            var points = values.Length > 2
                ? Ellipse.ToPoints(centre, values[0], values[1], values[2], count)
                : Circle.ToPoints(centre, values[0], count);
            // The same length test chooses the ellipse or circle formula, so the circumference
            // matches the generated points.
            Console.WriteLine("circumference: {0}", F(values.Length > 2 ? Ellipse.Circumference(values[0], values[1]) : Circle.Circumference(values[0])));
            // The polygon area through the generated points can be set against the circumference
            // above.
            Console.WriteLine("polygon area: {0}", F(Polygon.Area(points)));
            Console.WriteLine(string.Join(" ", points.Select(F)));
        }

        private static void GonioJob(double lat1, double lon1, double lat2, double lon2)
        {
            double range, bearing, rhumbRange, rhumbBearing, lat, lon;
            // Range is in nautical miles, as the conversion to meters on the next printed line
            // shows.
            Gonio.CalcRangeBearingGC(lat1, lon1, lat2, lon2, out range, out bearing);
            Gonio.CalcRangeBearingRL(lat1, lon1, lat2, lon2, out rhumbRange, out rhumbBearing);
            Console.WriteLine("great circle: {0} nm ({1} m), bearing {2}", F(range), F(range * Constants.NauticalMileInMeters), F(bearing));
            Console.WriteLine("rhumb line: {0} nm, bearing {1}", F(rhumbRange), F(rhumbBearing));
            // The last argument, 0, is passed to the WGS84 distance as given.
            Console.WriteLine("WGS84 flat: {0} m", F(Gonio.CalcDistanceWGS84(lat1, lon1, lat2, lon2, 0)));
            // Travels from the first point along the great-circle bearing for the range found. The
            // result can be compared with LAT2 LON2 to check the round trip.
            Gonio.PositionFromDistanceBearing(lat1, lon1, bearing, range, out lat, out lon);
            Console.WriteLine("back from range and bearing: {0} {1}", F(lat), F(lon));
        }

        private static void Tiles(double lat, double lon, int zoom)
        {
            var meters = GlobalMercator.LatLonToMeters(lat, lon);
            // The tile is found from the Mercator meters at the given zoom in TMS numbering.
            var tile = GlobalMercator.MetersToTile(meters, zoom);
            // Google tiles count rows from the top, while TMS counts them from the bottom; this
            // converts between the two.
            var google = GlobalMercator.ToGoogleTile(tile, zoom);
            string quadTree = GlobalMercator.QuadTree(tile.X, tile.Y, zoom);
            // The quadkey is turned back into the tile's lat/lon bounds.
            var bounds = GlobalMercator.QuadTreeToLatLon(quadTree);
            Console.WriteLine("meters: {0} {1}", F(meters.X), F(meters.Y));
            Console.WriteLine("TMS tile {0},{1}; Google tile {2},{3}; quadkey {4}", tile.X, tile.Y, google.X, google.Y, quadTree);
            Console.WriteLine("tile lon {0}..{1}, lat {2}..{3}", F(bounds.Left), F(bounds.Right), F(bounds.Top), F(bounds.Bottom));
            // One projection is indexed per zoom level, so the zoom must be a valid index.
            var projection = Mercators.Projections[zoom];
            var pixel = projection.LatLonToPixel(new LonLat(lon, lat));
            // The collection holds only the input point, so the nearest item found is always
            // "input".
            var collection = new GeoCollection<string>();
            collection.Add(new LonLat(lon, lat), "input");
            Console.WriteLine("pixel at zoom {0}: {1},{2}; nearest item: {3}", zoom, pixel.X, pixel.Y, collection.GetNearest(new LonLat(lon, lat), 1, 1).Item);
        }

        private static void MatrixJob(MatrixD a, MatrixD b)
        {
            // The product is defined only when A has as many columns as B has rows.
            Console.WriteLine("a*b: {0}", a * b);
            Console.WriteLine("transpose a: {0}", a.Transpose());
            // The determinant is printed only for a square A.
            if (a.Height == a.Width)
                Console.WriteLine("det a: {0}", F(a.Determinant()));
        }

        /// <summary>Fits a polynomial from control points, transforms a point both ways, and loads the coefficients into a fresh handler.</summary>
        private static void PolyFit(int order, Vertex point, IEnumerable<string> pairs)
        {
            // Each pair "SX,SY=TX,TY" is split at '='. The left side is the source point and the
            // right side is the target point.
            var controlPoints = pairs.Select(p => p.Split('=')).Select(p => new ControlPoint(new PointD(V(p[0]).X, V(p[0]).Y), new PointD(V(p[1]).X, V(p[1]).Y))).ToArray();
            var handler = new PolyApproxHandler();
            // Initialize returns false when no fit of this order can be made from the given
            // points, and the job stops.
            if (!handler.Initialize(controlPoints, order))
            {
                Console.WriteLine("no order {0} fit from {1} control points", order, controlPoints.Length);
                return;
            }
            double x, y, bx, by;
            handler.ApproxToTarget(point.X, point.Y, out x, out y);
            // Maps the target point back to the source, so bx,by can be compared with the input
            // point.
            handler.ApproxToSource(x, y, out bx, out by);
            Console.WriteLine("{0} -> {1},{2} -> {3},{4}", F(point), F(x), F(y), F(bx), F(by));
            // Only the to-target coefficient set is copied.
            var coefficients = handler.GetCoefficients(eCoefficientsSet.coeffssetToTarget);
            Console.WriteLine("E: {0}", string.Join(" ", coefficients.Select(c => F(c.E))));
            Console.WriteLine("N: {0}", string.Join(" ", coefficients.Select(c => F(c.N))));
            var loaded = new PolyApproxHandler();
            // The new handler gets only the to-target coefficients and the order, so only
            // ApproxToTarget is used on it. Its result should equal x,y above.
            loaded.SetCoefficients(eCoefficientsSet.coeffssetToTarget, coefficients, order);
            loaded.ApproxToTarget(point.X, point.Y, out x, out y);
            Console.WriteLine("from loaded coefficients: {0},{1}", F(x), F(y));
        }

        private static void RefLine(Vertex point, IEnumerable<Vertex> positions)
        {
            var vertices = new VertexList();
            vertices.AddRange(positions);
            var line = new ReferenceLine();
            // The reference line is built from the given positions.
            line.FromLine(new LineDouble(vertices));
            Console.WriteLine("length: {0}, mp {1}..{2}, sections {3}", F(line.GetLength()), F(line.GetStartMp()), F(line.GetEndMp()), line.GetLineSectionCount());
            // The mp and offtrack of the point on the line are found first, then used to get the
            // heading and position.
            double mp = line.GetMp(new Vertex3D(point)), offtrack = line.GetOfftrack(new Vertex3D(point));
            Console.WriteLine("{0}: mp {1}, offtrack {2}, heading there {3}", F(point), F(mp), F(offtrack), F(line.GetHeadingAtMp(mp)));
            // Rebuilding the position from mp and offtrack should return the input point.
            Console.WriteLine("position at mp {0} across {1}: {2}", F(mp), F(offtrack), F(line.GetPositionAtMp(mp, offtrack)));
            // Clear empties the line, and the section count printed next shows it.
            line.Clear();
            Console.WriteLine("after clear: {0} sections", line.GetLineSectionCount());
        }

        private static void ValueOps(double value, IEnumerable<string> operations)
        {
            var chain = new ValueOperationChain();
            // Each operation is "TYPE:OPERAND". TYPE must be a ValueOperationType name and OPERAND
            // a number, and the operations are added in argument order.
            foreach (var o in operations.Select(o => o.Split(':')))
                chain.Add(new SingleValueOperation { OperationType = (ValueOperationType)Enum.Parse(typeof(ValueOperationType), o[0]), SingleValue = D(o[1]) });
            // Init is called with no vertices before Execute.
            Console.WriteLine("init: {0}", chain.Init(new Vertex[0]));
            // The value is executed at Vertex.Empty as its position.
            Console.WriteLine("{0} -> {1}", F(value), F(chain.Execute(Vertex.Empty, value)));
        }

        private static void Stats(double window, IEnumerable<string> samples)
        {
            // SD collects every sample, while RunningSD keeps a time window of the given length.
            var all = new SD();
            var running = new RunningSD(TimeSpan.FromSeconds(window));
            // A fixed start date makes the sample times depend only on the SECOND values given.
            var start = new DateTime(2020, 1, 1);
            // Each sample "SECOND:VALUE" is split at ':'. For example, "5:3" is the value 3 at
            // start plus 5 s.
            foreach (var s in samples.Select(s => s.Split(':').Select(D).ToArray()))
            {
                all.Add(s[1]);
                running.Add(start.AddSeconds(s[0]), s[1]);
            }
            Console.WriteLine("all: mean {0}, sd {1}, 95% 1D {2}, 2D {3}", F(all.Mean), F(all.StandardDeviation), F(all.ConfidenceLevel1D), F(all.ConfidenceLevel2D));
            Console.WriteLine("last {0} s: mean {1}, sd {2}", F(window), F(running.SD.Mean), F(running.SD.StandardDeviation));
        }

        private static void PixMapJob(int width, double[] values)
        {
            // The height is values.Length / width with integer division, so 7 values at width 3
            // give 2 rows and the seventh value is ignored. A width of 0 throws
            // DivideByZeroException.
            var map = new PixMap<double>(width, values.Length / width);
            for (int i = 0; i < map.Count; i++)
                map[i] = values[i];
            // Fills the NaN cells, which the usage marks as no data, passing 1 to Interpolate.
            var filled = PixMapOperations.Interpolate(map, 1);
            Console.WriteLine("filled: {0}", string.Join(" ", filled.Cast<double>().Select(F)));
            // Multiply and Add change the filled map in place, so the printed values are 2v+1.
            PixMapOperations.Multiply(filled, 2);
            PixMapOperations.Add(filled, 1);
            double min, max;
            filled.Extents(out min, out max);
            Console.WriteLine("x2+1: {0} (range {1}..{2})", string.Join(" ", filled.Cast<double>().Select(F)), F(min), F(max));
            // Stretch is called twice, once for each printed dimension.
            Console.WriteLine("stretched: {0} x {1}", PixMapOperations.Stretch(filled, 2).Width, PixMapOperations.Stretch(filled, 2).Height);
            // The arguments 270 and 45 are passed in the order the call expects; 270 is the
            // direction the label calls west.
            Console.WriteLine("hillshade from the west: {0}", string.Join(" ", PixMapOperations.ReflectionMap(filled, 270, 45, 1, 1).Cast<double>().Select(F)));
        }

        /// <summary>
        /// A TCPServer hands each client to a TCPReaderServer; a TCPReaderClient connects and sends
        /// the text. Then a TCPBroadcastServer takes the text from a client and sends a reply to all.
        /// </summary>
        private static void Tcp(int port, string text)
        {
            // Shared by callbacks on the network threads, so every add is done under a lock.
            var received = new List<string>();
            // Keeps each per-client reader so it can be stopped after the exchange.
            var readers = new List<TCPReaderServer>();
            var server = new TCPServer(new IPEndPoint(IPAddress.Loopback, port));
            // For each accepted client, a reader is created and its handler attached before Start,
            // so no data arrives before anyone listens for it.
            server.Connected += (s, e) =>
            {
                var reader = new TCPReaderServer(e.Client);
                reader.ReceivedRawData += (r, d) => { lock (received) received.Add("server read: " + Encoding.ASCII.GetString(d.Data)); };
                lock (readers) readers.Add(reader);
                reader.Start();
            };
            server.Start();
            var client = new TCPReaderClient("127.0.0.1", port);
            // The text is sent as soon as the client connects.
            client.ClientConnected += (s, e) => ((TCPReaderClient)s).Send(Encoding.ASCII.GetBytes(text));
            client.ReceivedRawData += (s, e) => { lock (received) received.Add("client read: " + Encoding.ASCII.GetString(e.Data)); };
            client.Start();
            // Waits until at least one line is recorded, normally the server's read of the text.
            WaitFor(() => received.Count > 0, 5000);
            client.Stop();
            // Readers are stopped before the listening server.
            lock (readers) readers.ForEach(r => r.Stop());
            server.Stop();

            // Each text the broadcast server receives is recorded, and an upper-case copy is sent
            // back.
            var broadcast = new TCPBroadcastServer();
            broadcast.ReceivedData += (s, e) => { lock (received) received.Add("broadcast server read: " + e.Message); ((TCPBroadcastServer)s).Send(e.Message.ToUpperInvariant()); };
            // Port 0 lets the system choose a free port; the port in use is read back from
            // LocalEndPoint.
            broadcast.Start(new IPEndPoint(IPAddress.Loopback, 0));
            client = new TCPReaderClient("127.0.0.1", broadcast.LocalEndPoint.Port);
            client.ClientConnected += (s, e) => ((TCPReaderClient)s).Send(Encoding.ASCII.GetBytes(text));
            client.ReceivedRawData += (s, e) => { lock (received) received.Add("client read: " + Encoding.ASCII.GetString(e.Data)); };
            client.Start();
            // More than two lines are needed: the first phase usually recorded one, and this phase
            // adds the broadcast server's read and the client's read of the reply, for 1 + 2 = 3.
            WaitFor(() => received.Count > 2, 5000);
            client.Stop();
            broadcast.Stop();
            // The list is printed under the lock because the network callbacks also add to it.
            lock (received)
                received.ForEach(Console.WriteLine);
        }

        private static void Udp(int port, string text)
        {
            // The control listens on the given port at loopback, and the UdpClient sends to it.
            using (var control = new UDPControl(port, IPAddress.Loopback))
            using (var sender = new UdpClient())
            {
                Console.WriteLine("bound: {0}", control.IsValid());
                string got = null;
                // GetFiFo is called once before anything is sent.
                control.GetFiFo(ref got);
                var bytes = Encoding.ASCII.GetBytes(text);
                sender.Send(bytes, bytes.Length, new IPEndPoint(IPAddress.Loopback, port));
                // Polls GetFiFo until it returns true, which fills got with the received text.
                WaitFor(() => control.GetFiFo(ref got), 5000);
                string from = null;
                // Gets the sender's address as text.
                control.GetAddress(ref from);
                Console.WriteLine("received: {0} from {1}", got, from);
                control.Close();
            }
        }

        /// <summary>The caller's socket client: prints each reply and closes on a socket error.</summary>
        private class EchoClient : SocketClient
        {
            /// <summary>
            /// Filled by ParseResponse on the receive side, under a lock.
            /// </summary>
            public readonly List<string> Replies = new List<string>();
            /// <summary>
            /// Set when the SocketError event fires, and polled by Run to learn that the closed
            /// socket was noticed.
            /// </summary>
            public string Error;

            public void Run(IPEndPoint server, string text)
            {
                using (var socket = new System.Net.Sockets.Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp))
                {
                    // Connect is tried first; if the socket is not connected afterwards, nothing
                    // is sent.
                    Connect(server, socket);
                    if (!socket.Connected)
                    {
                        Console.WriteLine("not connected to {0}", server);
                        return;
                    }
                    // The handler is attached before receiving and the heartbeat start, so errors
                    // after that are caught.
                    SocketError += (s, e) => Error = e.status.ToString();
                    Receive(socket);
                    StartHeartbeat(socket);
                    // Sends after Receive and StartHeartbeat, so the echo can be read back.
                    Send(socket, Encoding.ASCII.GetBytes(text).ToList());
                    WaitFor(() => Replies.Count > 0, 5000);
                    // Shutting down and closing the socket while the heartbeat runs is what makes
                    // SocketError fire.
                    socket.Shutdown(SocketShutdown.Both);
                    socket.Close();
                    WaitFor(() => Error != null, 5000);
                }
            }

            protected override void ParseResponse(List<byte> response)
            {
                // Each response is stored as ASCII text.
                lock (Replies) Replies.Add(Encoding.ASCII.GetString(response.ToArray()));
            }
        }

        /// <summary>An echo server on loopback answers a SocketClient; then the client closes and its heartbeat notices.</summary>
        private static void Socket(int port, string text)
        {
            // The listener uses the given port on loopback, and the client below connects to that
            // same endpoint.
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            // A background thread accepts one client and echoes each read back until Read returns
            // 0, when the peer has shut down. Being a background thread, it does not keep the
            // process alive.
            new Thread(() =>
            {
                using (var peer = listener.AcceptTcpClient())
                {
                    var buffer = new byte[256];
                    var stream = peer.GetStream();
                    int n;
                    while ((n = stream.Read(buffer, 0, buffer.Length)) > 0)
                        stream.Write(buffer, 0, n);
                }
            }) { IsBackground = true }.Start();
            var client = new EchoClient();
            client.Run(new IPEndPoint(IPAddress.Loopback, port), text);
            // The listener is stopped once the client has finished.
            listener.Stop();
            client.Replies.ForEach(r => Console.WriteLine("reply: {0}", r));
            Console.WriteLine("heartbeat: {0}", client.Error);
        }

        /// <summary>
        /// Runs this program as a child through ExternalProcessThread; the child reports its
        /// progress and output over Remoting on the port it is given.
        /// </summary>
        private static void ProcessJob(string[] words)
        {
            // Starts this program's own executable with "009 child" and the words. Each word is
            // quoted so that words with spaces stay single arguments.
            var task = new ExternalProcessThread
            {
                Application = typeof(Example009).Assembly.Location,
                Arguments = "009 child " + string.Join(" ", words.Select(w => "\"" + w + "\"")),
            };
            var progress = new List<string>();
            task.Start();
            // Polls the task every 50 ms and records each distinct "percent info" text once,
            // counting only progress above zero.
            task.Wait(t => { string p = t.Progress + "% " + t.ProgressInformation; if (t.Progress > 0 && !progress.Contains(p)) progress.Add(p); }, 50);
            progress.ForEach(p => Console.WriteLine("progress: {0}", p));
            Console.WriteLine("status: {0}, progress {1}%", task.Status, task.Progress);
            // Results holds the child's output from OutputProgress.
            Console.WriteLine("result: {0}", task.Results);
        }

        private static void Child(IEnumerable<string> words, int port)
        {
            var remote = new RemoteClientProgress();
            // Connects to the parent's progress Remoting on the port given as the last argument.
            remote.InitializeRemoteProgress(port);
            var list = words.ToList();
            for (int i = 0; i < list.Count; i++)
            {
                // Integer percent after each word: with three words the steps are 33, 66 and 100.
                remote.UpdateProgress((i + 1) * 100 / list.Count, list[i]);
                // The pause between steps gives the parent's 50 ms polling a chance to see each
                // step.
                Thread.Sleep(300);
            }
            // The output is the words in upper case and in reverse order: "a b c" gives "C B A".
            remote.OutputProgress(string.Join(" ", list.Select(w => w.ToUpperInvariant()).Reverse()));
        }

        /// <summary>
        /// Squares each number in a task of the ThreadManager queue (two at a time); a task that
        /// starts after the last square waits for all of them and sums them; a process task runs "echo".
        /// </summary>
        private static void Tasks(int[] numbers)
        {
            // The manager is a shared instance, so these settings apply to every user of it.
            var manager = ThreadManager.Instance;
            // At most two tasks run at once, and the queue is polled every 0.05.
            manager.MaximumNumberOfTasks = 2;
            manager.PollingInterval = 0.05;
            int maxRunning = 0, completed = 0;
            // Records the largest number of running tasks seen at any progress event.
            manager.ThreadProgress += (s, e) => maxRunning = System.Math.Max(maxRunning, manager.RunningTasks.Length);
            // Interlocked is used because completion events can come from other threads.
            manager.ThreadCompleted += (s, e) => Interlocked.Increment(ref completed);
            // Each task sleeps 100 ms and then squares its boxed int parameter, returning the
            // result.
            var squares = numbers.Select(n => new SimpleParameterizedThread(p => { Thread.Sleep(100); return (int)p * (int)p; }) { Parameter = n, Description = "square " + n }).ToList();
            var total = 0;
            // The sum task waits for every square to finish before adding them, and StartAfter
            // holds it back until the last square task's ID has run.
            var sum = new SimpleThread(() =>
            {
                squares.Cast<ThreadBase>().ToList().Wait(null, 10);
                total = squares.Sum(t => (int)t.Result);
            }) { Description = "sum", StartAfter = squares.Last().ID };
            var echo = new SimpleProcessThread("echo", "done") { Description = "echo" };
            var all = squares.Cast<ThreadBase>().Concat(new ThreadBase[] { sum, echo }).ToList();
            // Every task is queued, and the manager runs them at most two at a time.
            all.ForEach(manager.AddTask);
            all.Wait(null, 20);
            // Waits up to two seconds more for the completed events to catch up with the tasks.
            WaitFor(() => completed == all.Count, 2000);
            squares.ForEach(t => Console.WriteLine("{0} = {1} ({2})", t.Description, t.Result, t.Status));
            Console.WriteLine("sum of squares = {0} ({1})", total, sum.Status);
            Console.WriteLine("echo: {0}", echo.Status);
            // Counts only this job's tasks among the manager's completed tasks.
            Console.WriteLine("at most {0} running, {1} completed", maxRunning, manager.CompletedTasks.Count(all.Contains));
            manager.StopAllTasks();
        }

        /// <summary>One thread holds a lock for a while; LockMonitor fails to take it in time and runs the recovery.</summary>
        private static void Lock(int holdMs, int timeoutMs)
        {
            var traces = new List<string>();
            // Both the timeout and the warning timeout are set to the same value. Each trace is
            // cut at its first comma.
            var monitor = new LockMonitor { LockTimeout = timeoutMs, LockWarningTimeout = timeoutMs, TraceAction = t => { lock (traces) traces.Add(t.Split(',')[0]); } };
            var gate = new object();
            var holding = new ManualResetEvent(false);
            // The holder thread signals once it is inside the lock, then keeps the lock for
            // holdMs.
            var holder = new Thread(() => monitor.Lock(gate, () => { holding.Set(); Thread.Sleep(holdMs); }));
            holder.Start();
            // Waiting here makes sure the second attempt really contends for the lock.
            holding.WaitOne();
            bool recovered = false;
            // When timeoutMs is shorter than holdMs, this attempt is expected to fail and run the
            // recovery action. Arguments are evaluated left to right, so recovered is read after
            // Lock returns.
            Console.WriteLine("second lock taken: {0}, recovery ran: {1}", monitor.Lock(gate, () => { }, () => recovered = true), recovered);
            holder.Join();
            // After the holder has ended, the lock is free and can be taken again.
            Console.WriteLine("lock after release: {0}", monitor.Lock(gate, () => { }));
            lock (traces)
                traces.ForEach(t => Console.WriteLine("trace: {0}", t));
        }

        /// <summary>The caller's progress producer: reports each fraction as a percentage.</summary>
        private class Steps : ProgressProducer
        {
            public void Run(double[] fractions)
            {
                // Each fraction becomes a truncated percent, so 0.25 gives 25 and 0.999 gives 99.
                // Only the last step is flagged as finished.
                for (int i = 0; i < fractions.Length; i++)
                    UpdateProgress((int)(fractions[i] * 100), "step " + (i + 1), i == fractions.Length - 1);
            }
        }

        private static void ProgressJob(double[] fractions)
        {
            var steps = new Steps();
            steps.Progress += (s, e) => Console.WriteLine("producer: {0}% {1}{2}", e.Percentage, e.Description, e.Finished ? " (finished)" : "");
            steps.Run(fractions);
            var whole = new Solbetec.Progress.Progress { Description = "whole" };
            // The partial progress is tied to the whole and given the range 50 to 100.
            var secondHalf = new PartialProgress(whole, 50, 100);
            // The handler is kept in a variable so it can be removed from the shared container at
            // the end.
            ProgressContainer.ProgressEventHandler changed = (s, e) => Console.WriteLine("container: {0}% {1}{2}", e.Percentage, e.Description, e.Finished ? "finished" : "");
            ProgressContainer.Instance.Changed += changed;
            foreach (var f in fractions)
            {
                // Each fraction is set on the partial progress, and the whole's resulting
                // percentage is then passed on to the container.
                secondHalf.ProgressPercentage = f;
                ProgressContainer.Instance.SetProgress(whole, whole.Description, whole.ProgressPercentage / 100);
            }
            ProgressContainer.Instance.SetFinished(whole, whole.Description);
            // Unsubscribes from the shared instance so this handler does not outlive the job.
            ProgressContainer.Instance.Changed -= changed;
        }

        private static void Log(LogEventType level, string message)
        {
            // The switch is set to the chosen level, so the events written depend on it.
            var log = new TraceSourceLog("Example") { Switch = level };
            var output = new StringWriter();
            log.AddListener(new TextWriterTraceListener(output));
            // Logs one event of every type; the switch decides which ones reach the listener.
            foreach (LogEventType type in Enum.GetValues(typeof(LogEventType)))
                log.LogEvent(type, "{0}: {1}", type, message);
            // In a composite format string, "{{}}" stands for literal braces, while "{0}" is
            // filled with "kept".
            log.LogWarning("{0} braces {{}} in a format", "kept");
            // Flushes before the StringWriter is read, so buffered output is included.
            log.Flush();
            Console.Write(output);
        }

        private static void SequenceJob(uint[] used)
        {
            var sequence = new Sequence();
            // Arguments are evaluated left to right, so the three printed numbers appear in the
            // order New was called.
            Console.WriteLine("sequence: {0} {1} {2}", sequence.New(), sequence.New(), sequence.New());
            var reusable = new ReusableSequence();
            // The given IDs are marked as in use, and New then returns the first ID that is not
            // among them.
            reusable.SetCurrentIds(used);
            Console.WriteLine("first free id: {0}", reusable.New());
        }

        /// <summary>Stores the pairs as a SerializeableDictionary section in a settings file and loads them back.</summary>
        private static void Settings(string file, IEnumerable<string> pairs)
        {
            // Each pair is split at its first '='. A pair without '=' or a repeated key throws.
            var values = new SerializeableDictionary<string, string>(pairs.Select(p => p.Split(new[] { '=' }, 2)).ToDictionary(p => p[0], p => p[1]));
            new XmlSettingsSerializer(file).Store("Values", values);
            // A fresh serializer is used, so the values are loaded from the file and not from
            // memory.
            var loaded = (SerializeableDictionary<string, string>)new XmlSettingsSerializer(file).Load("Values");
            foreach (var pair in loaded)
                Console.WriteLine("{0} = {1}", pair.Key, pair.Value);
            // The same values are also stored through XmlConfigSettings under another key and
            // counted after loading.
            XmlConfigSettings.Store("ExampleValues", values);
            Console.WriteLine("user config holds {0} values", ((SerializeableDictionary<string, string>)XmlConfigSettings.Load("ExampleValues")).Count);
        }

        /// <summary>Reads one section of a .config file through XmlSerializedSectionHandler, as the configuration system does.</summary>
        private static void Section(string file, string name)
        {
            var document = new XmlDocument();
            document.Load(file);
            // The "//" XPath finds the first element with that name anywhere in the document.
            var section = document.DocumentElement.SelectSingleNode("//" + name);
            // Parent and context are passed as null; only the section node is given to the
            // handler.
            var value = new XmlSerializedSectionHandler().Create(null, null, section);
            // Prints every public property of the object that was built.
            Console.WriteLine("{0}: {1}", value.GetType().Name, string.Join(", ", value.GetType().GetProperties().Select(p => p.Name + " = " + p.GetValue(value, null))));
        }

        private static void XmlDiff(string oldFile, string newFile, string diffFile)
        {
            // Writes the difference of the two files to the diff file, then prints that file.
            XmlFormatting.CreateDifferenceXml(oldFile, newFile, diffFile, "Difference");
            Console.WriteLine(System.IO.File.ReadAllText(diffFile).Trim());
            List<string> changes;
            // Compares the file contents as text and returns the changed elements in a list.
            XmlFormatting.CreateDifferenceXmlEx2(System.IO.File.ReadAllText(oldFile), System.IO.File.ReadAllText(newFile), out changes, "Change");
            Console.WriteLine("changed elements: {0}", changes.Count);
        }

        /// <summary>The caller's plugin host: plugins register themselves when they load.</summary>
        private class Host : IPluginHost
        {
            public bool Register(IPlugin plugin)
            {
                Console.WriteLine("registered: {0}", plugin.GetType().FullName);
                // Every plugin that registers is accepted.
                return true;
            }
        }

        private static void Plugins(string folder)
        {
            var plugins = new PluginHost<IPlugin>();
            // Searches the folder, given as a full path, for plugin assemblies.
            plugins.SearchForPlugins(Path.GetFullPath(folder));
            foreach (var plugin in plugins.LoadedPlugins)
            {
                // Each plugin is given a host and the output folder before Load is called.
                plugin.Instance.Host = new Host();
                plugin.Instance.OutputFolder = folder;
                Console.WriteLine("{0} from {1}: data {2}, loaded {3}", plugin.Instance.GetType().Name, Path.GetFileName(plugin.AssemblyPath), plugin.Instance.DataType, plugin.Instance.Load());
            }
            Console.WriteLine("plugins: {0}", plugins.LoadedPlugins.Count());
        }

        /// <summary>The caller's observable item.</summary>
        private class Item : NotifyPropertyChangedAbstract
        {
            private string _name;
            /// <summary>
            /// Every assignment raises a Name change, even when the value stays the same.
            /// </summary>
            public string Name { get { return _name; } set { _name = value; NotifyPropertyChanged("Name"); } }
            /// <summary>
            /// ToString returns the name, so the watcher's printed events show it.
            /// </summary>
            public override string ToString() { return _name; }
        }

        private static void Collection(string[] names)
        {
            var items = new ObservableCollection<Item>();
            // The watcher is disposed when the loop ends.
            using (var watcher = new CollectionWatcher<Item>(items))
            {
                watcher.ItemAdded += (s, e) => Console.WriteLine("added {0}", e.Item);
                watcher.ItemDeleted += (s, e) => Console.WriteLine("deleted {0}", e.Item);
                watcher.ItemsChanged += (s, e) => Console.WriteLine("changes: {0}", string.Join("; ", e.Items.Distinct()));
                foreach (var name in names)
                {
                    // "x" adds x, or removes x if it already exists, and "x=y" renames x to y. For
                    // example, "a b a=c b" adds a and b, renames a to c, and removes b. "x=y" when
                    // x does not exist adds an item named x.
                    var parts = name.Split('=');
                    var item = items.FirstOrDefault(i => i.Name == parts[0]);
                    if (item == null)
                        items.Add(new Item { Name = parts[0] });
                    else if (parts.Length > 1)
                        item.Name = parts[1];
                    else
                        items.Remove(item);
                }
            }
        }

        /// <summary>Saves a window's placement in the settings and restores it into a new window.</summary>
        private static void Placement(Rectangle bounds)
        {
            // A manual start position lets the given bounds take effect.
            using (var form = new Form { Name = "Example Window", StartPosition = FormStartPosition.Manual, Bounds = bounds })
            {
                form.Show();
                // The bounds are set again after Show, then pending messages are handled before
                // the placement is saved.
                form.Bounds = bounds;
                Application.DoEvents();
                FormPlacementSettings.Instance.SaveSettings(form);
            }
            // The second window has the same Name as the one saved, and its placement is loaded
            // before it is shown.
            using (var form = new Form { Name = "Example Window" })
            {
                FormPlacementSettings.Instance.LoadSettings(form);
                form.Show();
                Application.DoEvents();
                Console.WriteLine("restored: {0},{1} {2}x{3} ({4})", form.Left, form.Top, form.Width, form.Height, form.WindowState);
            }
        }

        /// <summary>Shows a splash screen on its own thread and passes it each status text.</summary>
        private static void Splash(string[] statuses)
        {
            using (var bitmap = new Bitmap(320, 200))
            {
                // The splash uses a blank 320x200 bitmap.
                var splash = new SplashScreen(bitmap);
                splash.SetSize(Size.Empty);
                // The splash runs its own message loop on a separate STA thread, as Windows Forms
                // needs.
                var thread = new Thread(splash.ShowSplashScreen);
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start();
                // Waits until the splash has a handle and is visible before calls are made on it.
                WaitFor(() => splash.IsHandleCreated && splash.Visible, 5000);
                splash.SetProgressBarLocation(new PointF(10, -20));
                splash.SetStatusTextColor(Color.Navy);
                for (int i = 0; i < statuses.Length; i++)
                {
                    splash.UpdateStatusText(statuses[i]);
                    // Integer percent after each status: with four statuses the steps are 25, 50,
                    // 75 and 100.
                    splash.SetProgress((i + 1) * 100 / statuses.Length);
                }
                string shown = null;
                int progress = 0;
                WaitFor(() =>
                {
                    // The label and progress bar are read through Invoke, on the splash's own
                    // thread, where its controls must be touched.
                    splash.Invoke(new Action(() =>
                    {
                        shown = splash.Controls.OfType<Label>().First().Text;
                        progress = splash.Controls.OfType<ProgressBar>().First().Value;
                    }));
                    // Polling ends once the last status and 100% are shown, or after five seconds.
                    return shown == statuses.Last() && progress == 100;
                }, 5000);
                Console.WriteLine("splash {0}x{1}: status \"{2}\", progress {3}%", splash.Width, splash.Height, shown, progress);
                splash.CloseSplashScreen();
                // Waits up to five seconds for the splash thread to end before checking
                // IsDisposed.
                thread.Join(5000);
                Console.WriteLine("closed: {0}", splash.IsDisposed);
            }
        }

        /// <summary>The caller's help manager, as the program's own help class is.</summary>
        private class ExampleHelp : HelpManager
        {
            /// <summary>
            /// The base is given the folder and "Home".
            /// </summary>
            public ExampleHelp(string folder) : base(folder, "Home") { }
            /// <summary>
            /// Exposes the protected page lookup so the job can print the page file name.
            /// </summary>
            public string PageOf(Control control) { return GetHelpTopicHtml(control); }
        }

        private static void HelpJob(string folder, string topic)
        {
            using (var help = new ExampleHelp(folder))
            using (var button = new Button())
            {
                // The topic is attached to the button and read back.
                help.SetHelpTopic(button, topic);
                Console.WriteLine("topic: {0}", help.GetHelpTopic(button));
                Console.WriteLine("page: {0}", Path.GetFileName(help.PageOf(button)));
                help.ShowHelp(button);
                help.Close();
            }
        }

        private static void Gif(string input, string output, int threshold, int ditherLevel)
        {
            using (var source = new Bitmap(input))
            using (var argb = new Bitmap(source.Width, source.Height, PixelFormat.Format32bppArgb))
            {
                // The source is redrawn onto a 32-bit ARGB bitmap, the format passed to the GIF
                // conversion.
                using (var g = Graphics.FromImage(argb))
                    g.DrawImage(source, 0, 0, source.Width, source.Height);
                // The threshold and dither level come from the command line, and false is passed
                // through as given.
                using (var gif = GifUtils.MakeSaveableAsGif(argb, threshold, ditherLevel, false))
                {
                    gif.Save(output, ImageFormat.Gif);
                    // Counts the fully transparent pixels (alpha 0) in the converted bitmap.
                    int transparent = 0;
                    for (int y = 0; y < gif.Height; y++)
                        for (int x = 0; x < gif.Width; x++)
                            if (gif.GetPixel(x, y).A == 0)
                                transparent++;
                    // The byte count is read from the file saved above.
                    Console.WriteLine("{0}: {1}x{2} {3}, {4} transparent pixels, {5} bytes", Path.GetFileName(output), gif.Width, gif.Height, gif.PixelFormat, transparent, new FileInfo(output).Length);
                }
            }
        }
    }
}
