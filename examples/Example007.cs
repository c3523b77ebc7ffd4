/*
 * Runs one job per verb listed in Jobs against the p007 sounding grid, survey data, drawing and
 * settings wrappers. Run strips the verb off into a, parses the inputs with D and Parse, and calls
 * one method per job. The cases from systems on index args directly, so their first input is also
 * args[1]. Grid jobs open a document through Open, work on layer 0 and end with Close; many then
 * call Info, so the output shows what the grid holds afterwards. The other jobs drive tasks,
 * exporters, settings serializers and data sessions, and print what they report.
 */
extern alias p007;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Solbetec.Geometry;
using Solbetec.Math.Operations;
using p007::Solbetec.SharedFiles.CadLib;
using p007::Solbetec.SharedFiles.Digipol;
using p007::Solbetec.SharedFiles.Qpd;
using p007::Solbetec.SharedFiles.SoundingGrid;
using Entity = p007::Solbetec.Geometry.Entity;
using Envelope = p007::Solbetec.Geometry.Envelope;
using ContourSet = p007::Solbetec.Geometry.ContourSet;

namespace Examples
{
    /// <summary>007_Solbetec (Solbetec.SharedFiles): mono examples/bin/Examples.exe 007 JOB [inputs].</summary>
    public static class Example007
    {
        /// <summary>
        /// One shared invariant culture, so numbers are parsed and printed with a dot whatever the
        /// machine's culture is.
        /// </summary>
        private static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;

        /// <summary>
        /// Usage text printed for an unknown or missing verb; each job's inputs follow its name in
        /// upper case, and | separates alternatives such as ascii|arcinfo.
        /// </summary>
        private const string Jobs = "jobs: create GRID CELLSIZE X0 Y0 | import GRID POINTS.xyz [SKIPLINES] | info GRID | qpdgrid GRID CELLSIZE X0 Y0 QPD [HEXMASK] | countlayer GRID"
            + " | build GRID POINTS.xyz ELEVATION ATTRIBUTE | sample GRID LAYER LOD | contains QTM X,Y... | cell GRID X Y LOD | range GRID BLOCKSIZE"
            + " | evaluate GRID ATTRIBUTE LOD [REFERENCE-GRID OPERATION] | walk GRID MINMEAN MAXMEAN | update TARGET GRID... | merge TARGET GRID..."
            + " | schedule TARGET GRID... | column GRID VALUE X,Y X,Y X,Y... | radial GRID"
            + " | fill GRID quadrant WIDTH|offset TOLERANCE|digipol SEARCH|design MODEL LAYER|accumulate OUT.xyz"
            + " | export GRID ascii|arcinfo OUT [WIDTH] | geotiff GRID OUT.tif 8bpp|rgb|dem | write GRID OUT.txt STRIDE"
            + " | options FILE ATTRIBUTE MIN MAX | bin CELLSIZE CENTERX CENTERY MINDEPTH MAXDEPTH JULIANDAY"
            + " | digipol FILE MINITER MAXITER LEVEL:LINE,LINE... | timediff REFERENCE TIME"
            + " | systems QPD | audit QPD | soundings QPD SYSTEM:GROUP,GROUP... | points QPD X,Y;X,Y;...|all SYSTEM:GROUP,GROUP..."
            + " | model QTM FILE.qpd|.qtm|.qtg... | modelpoints QTM [X,Y;X,Y;...] | triangulate QTM X,Y,Z;X,Y,Z;... [TOLERANCE MAXEDGE]"
            + " | contours FILE (binary contour file) | cad DRAWING [CODE...]"
            + " | importsettings FILE SYSTEM,SYSTEM... [FLAG...] | tracksettings FILE TIMEOFFSET QPD... | run COMMAND";

        public static void Run(string[] args)
        {
            // a holds the job's inputs without the verb, so a[0] is args[1].
            string[] a = args.Skip(1).ToArray();
            switch (args.Length > 0 ? args[0] : "")
            {
                case "create": Create(a[0], D(a[1]), new Vertex(D(a[2]), D(a[3]))); break;
                case "import": Import(a[0], a[1], a.Length > 2 ? int.Parse(a[2]) : 0); break;
                case "info": Info(a[0]); break;
                // The optional pre-filter mask is read as hexadecimal, so "ff" gives 255; when it
                // is left out, null is passed.
                case "qpdgrid": QpdGrid(a[0], D(a[1]), new Vertex(D(a[2]), D(a[3])), a[4], a.Length > 5 ? Convert.ToUInt32(a[5], 16) : (uint?)null); break;
                case "countlayer": CountLayer(a[0]); break;
                case "build": Build(a[0], a[1], D(a[2]), Parse<SoundingGridAttribute>(a[3])); break;
                case "sample": Sample(a[0], int.Parse(a[1]), Parse<SoundingGridLevelOfDetail>(a[2])); break;
                // Each point after the model is written X,Y, and its Z is set to 0.
                case "contains": Contains(a[0], a.Skip(1).Select(t => t.Split(',')).Select(t => new Vertex3D(D(t[0]), D(t[1]), 0))); break;
                case "cell": Cell(a[0], new Vertex3D(D(a[1]), D(a[2]), 0), Parse<SoundingGridLevelOfDetail>(a[3])); break;
                case "range": Range(a[0], uint.Parse(a[1])); break;
                // The reference grid and the operation are taken only as a pair: with fewer than
                // five inputs, both are null.
                case "evaluate": Evaluate(a[0], Parse<SoundingGridAttribute>(a[1]), Parse<SoundingGridLevelOfDetail>(a[2]), a.Length > 4 ? a[3] : null, a.Length > 4 ? a[4] : null); break;
                case "walk": Walk(a[0], D(a[1]), D(a[2])); break;
                // Update and merge share one method, and the flag decides which ConfigureMerge
                // overload it calls.
                case "update": Update(a[0], a.Skip(1).ToList(), false); break;
                case "merge": Update(a[0], a.Skip(1).ToList(), true); break;
                case "schedule": Schedule(a[0], a.Skip(1).ToList()); break;
                case "column": Column(a[0], D(a[1]), a.Skip(2)); break;
                case "radial": Radial(a[0]); break;
                case "fill": Fill(a[0], a[1], a.Skip(2).ToArray()); break;
                case "export": Export(a[0], a[1], a[2], a.Length > 3 ? int.Parse(a[3]) : -1); break;
                case "geotiff": GeoTiff(a[0], a[1], a[2]); break;
                case "write": Write(a[0], a[1], byte.Parse(a[2])); break;
                case "options": Options(a[0], Parse<SoundingGridAttribute>(a[1]), D(a[2]), D(a[3])); break;
                case "bin": Bin(D(a[0]), D(a[1]), D(a[2]), D(a[3]), D(a[4]), D(a[5])); break;
                case "digipol": Digipol(a[0], int.Parse(a[1]), int.Parse(a[2]), a[3]); break;
                case "timediff": TimeDifference(DateTime.Parse(a[0], Invariant), DateTime.Parse(a[1], Invariant)); break;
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
                    // Points takes its contour from args[2] and its system links from args[3] on.
                    Points(args[1], Links(args, 3), Ring(args[2]));
                    break;
                case "model":
                    Model(args[1], args.Skip(2).ToList());
                    break;
                case "modelpoints":
                    ModelPoints(args[1], args.Length > 2 ? Ring(args[2]) : null);
                    break;
                case "triangulate":
                    // When they are left out, the tolerance defaults to 0 and the maximum edge
                    // length to positive infinity.
                    Triangulate(args[1], Points3D(args[2]), args.Length > 3 ? D(args[3]) : 0.0, args.Length > 4 ? D(args[4]) : double.PositiveInfinity);
                    break;
                case "contours":
                    Contours(args[1]);
                    break;
                case "cad":
                    Cad(args[1], args.Skip(2).Select(int.Parse).ToList());
                    break;
                case "importsettings":
                    // The systems are a comma-separated list of integers; each further argument is
                    // a DataFlags member name, matched case-sensitively.
                    ImportSettings(args[1], args[2].Split(',').Select(int.Parse), args.Skip(3).Select(f => (DataFlags)Enum.Parse(typeof(DataFlags), f)));
                    break;
                case "tracksettings":
                    TrackSettings(args[1], D(args[2]), args.Skip(3).ToList());
                    break;
                case "run":
                    RunCommand(args[1]);
                    break;
                default: Console.WriteLine(Jobs); break;
            }
        }

        private static double D(string text)
        {
            return double.Parse(text, Invariant);
        }

        /// <summary>
        /// Ignores case; Enum.Parse also accepts a numeric string, even one that matches no named
        /// member.
        /// </summary>
        private static T Parse<T>(string text)
        {
            return (T)Enum.Parse(typeof(T), text, true);
        }

        private static string F(double value)
        {
            // Keeps up to three decimals and drops trailing zeros; for example, 2.50 prints as 2.5
            // and 1.23456 as 1.235.
            return value.ToString("0.###", Invariant);
        }

        private static p007::SoundingGridDocument Open(string file, bool readOnly)
        {
            var document = new p007::SoundingGridDocument();
            // readOnly chooses LoadFileWithFlag and the other path LoadFile; a false result from
            // either becomes an IOException naming the file.
            if (!(readOnly ? document.LoadFileWithFlag(file) : document.LoadFile(file)))
                throw new IOException(file + " is not a sounding grid");
            return document;
        }

        private static void Close(p007::SoundingGridDocument document)
        {
            // SetLocked is always called before Dispose; the grid jobs close documents through
            // this method rather than disposing them directly.
            document.SetLocked();
            document.Dispose();
        }

        /// <summary>Creates an empty grid with the grid creation task and prints what the grid reports.</summary>
        private static void Create(string file, double cellSize, Vertex origin)
        {
            // The task runs first with only a file name, cell size and origin; the file is then
            // opened read-only to report what it holds.
            var task = new p007::GridCreator { FileName = file, CellSize = cellSize, Origin = origin };
            Console.WriteLine("{0}: {1}", task.Caption, task.Run());
            var grid = Open(file, true);
            Console.WriteLine("valid: {0}, layer 0: {1}, layer 1: {2}, cells: {3}", grid.IsValid(), grid.HasLayer(0), grid.HasLayer(1), grid.GetCount());
            // Lists every value of the level-of-detail enum with the resolution the grid gives for
            // it.
            Console.WriteLine("resolutions: " + string.Join(", ", Enum.GetValues(typeof(SoundingGridLevelOfDetail)).Cast<SoundingGridLevelOfDetail>().Select(l => l + " " + F(grid.GetResolution(l)))));
            Close(grid);
        }

        /// <summary>Imports the points of an XYZ file (an ArcInfo grid .asc, QPD data .qpd) into the grid's first layer.</summary>
        private static void Import(string file, string points, int skipLines)
        {
            var grid = Open(file, false);
            string type = Path.GetExtension(points).ToLowerInvariant();
            // The input type comes from the extension, compared case-insensitively: .qpd and .asc
            // get their own types, and any other extension is read as plain ASCII.
            var import = new p007::GridFileSettings { InputFileType = type == ".qpd" ? p007::GridFileSettings.FileType.QPD : type == ".asc" ? p007::GridFileSettings.FileType.ArcInfo : p007::GridFileSettings.FileType.ASCII };
            import.FileNames.Add(points);
            import.SkipLines.Add(skipLines);
            // Begin receives the grid and layer 0, and its result is printed; Fill runs even when
            // Begin reports failure.
            Console.WriteLine("begin: {0}", import.Begin(grid, 0));
            import.Fill();
            Console.WriteLine("cells: {0}, messages: {1}", grid.GetCount(), import.NumberOfMessagesSent);
            // The grid is closed before Info opens the file again by name.
            Close(grid);
            Info(file);
        }

        /// <summary>What a grid file holds: its file info, then its layers with their attribute ranges.</summary>
        private static void Info(string file)
        {
            // The header summary is read from the file by name, separately from the document
            // opened below.
            p007::GridFileInfo info = p007::GridFileInfoReader.ReadFileInfo(file);
            Console.WriteLine("{0}: {1} cells, x {2}..{3}, y {4}..{5}, z {6}..{7}", info.Description, info.CellCount, F(info.MinimumX), F(info.MaximumX),
                F(info.MinimumY), F(info.MaximumY), F(info.MinimumZ), F(info.MaximumZ));
            var grid = Open(file, true);
            p007::SoundingGridInfo gridInfo;
            grid.TryGetInfo(out gridInfo);
            // Each layer prints its id, name and type, followed by each attribute range as
            // "attribute min..max".
            foreach (p007::SoundingGridLayer layer in gridInfo.Layers)
                Console.WriteLine("layer {0} {1} ({2}): {3}", layer.Id, layer.Name, layer.Type,
                    string.Join(", ", layer.AttributeRanges.Select(r => r.Attribute + " " + F(r.Minimum) + ".." + F(r.Maximum))));
            Close(grid);
        }

        /// <summary>Creates a grid from QPD data with the grid creation task: every system, through the pre-filter mask when one is given.</summary>
        private static void QpdGrid(string file, double cellSize, Vertex origin, string qpd, uint? mask)
        {
            // The session stays open while the task runs and is disposed before Info reads the new
            // grid.
            using (var session = OpenSession(qpd))
            {
                // Without a mask, the pre-filter is off and the flags hold all bits; with a mask,
                // the pre-filter is on and uses exactly those bits.
                var task = new p007::GridCreationTask { Filename = file, SubdivisionMultiplier = cellSize, GridCenterPoint = origin, DataSource = session,
                    UsePreFilterFlag = mask.HasValue, PreFilterFlags = mask ?? uint.MaxValue };
                Console.WriteLine("{0}: {1}", task.Caption, task.Run());
            }
            Info(file);
        }

        private static void CountLayer(string file)
        {
            // The task is built from the path alone, and Info shows the grid afterwards.
            var task = new p007::CountLayerTask(file);
            Console.WriteLine("{0}: {1}", task.ProgressMessage, task.Run());
            Info(file);
        }

        /// <summary>Builds the grid from an area whose boundary runs through the points, at the elevation.</summary>
        private static void Build(string file, string points, double elevation, SoundingGridAttribute attribute)
        {
            // The points read from the file are cast from Vertex3D to Vertex and become the
            // vertices of one entity.
            var source = new Entity(ReadPoints(points).Select(p => (Vertex)p));
            // The elevation is stored as an attribute of the entity, not on its vertices.
            source.GetAttributes()[p007::Solbetec.Geometry.AttributeKey.Elevation] = elevation;
            var builder = new p007::GridBuilder2(file) { Source = source, SoundingGridAttribute = attribute };
            // Prints the histogram as bucket:count pairs and leaves out empty buckets; for
            // example, counts {0, 3, 0, 5} print "1:3 3:5", because Where keeps the same index
            // that Select used.
            builder.Completed += (sender, state) => Console.WriteLine("built: {0} soundings, histogram {1}", state.Count,
                string.Join(" ", state.Histogram.Select((count, bucket) => bucket + ":" + count).Where((text, bucket) => state.Histogram[bucket] > 0)));
            // The Completed handler is attached before Build is called.
            builder.Build();
            Info(file);
        }

        private static IEnumerable<Vertex3D> ReadPoints(string file)
        {
            // ToList reads the whole file at once, so the reader has finished before any point is
            // used.
            return new Solbetec.File.Points.SimplePointsFileReader(file).ToList();
        }

        private static void Sample(string file, int layer, SoundingGridLevelOfDetail lod)
        {
            var sampler = new p007::GridSampler(file);
            // Arguments are evaluated left to right, so Width and Height are read after Sample has
            // run on the Mean attribute.
            Console.WriteLine("sampled: {0}, {1} x {2} cells", sampler.Sample(layer, SoundingGridAttribute.Mean, lod), sampler.Width, sampler.Height);
            // RemoveNaNValues is set after sampling and before enumeration, so it applies to the
            // points listed below.
            sampler.RemoveNaNValues = true;
            foreach (Vertex3D point in sampler)
                Console.WriteLine("{0} {1} {2}", F(point.X), F(point.Y), F(point.Z));
            sampler.Dispose();
        }

        /// <summary>Whether a QTM model's area holds each point.</summary>
        private static void Contains(string model, IEnumerable<Vertex3D> points)
        {
            using (var source = new p007::GridSource())
            {
                // A model that fails to open throws before any point is queried.
                if (!source.Open(model))
                    throw new IOException("cannot open the QTM model " + model);
                var query = new p007::GridVertexQuery(source);
                // ContainsVertex receives each point with 0 as its second argument.
                foreach (Vertex3D point in points)
                    Console.WriteLine("{0} {1}: {2}", F(point.X), F(point.Y), query.ContainsVertex(point, 0));
            }
        }

        /// <summary>The cell under a point as the grid reader reads it, and whether region and index hold the point.</summary>
        private static void Cell(string file, Vertex3D point, SoundingGridLevelOfDetail lod)
        {
            var grid = Open(file, true);
            // Only the cell centre is set here; TryReadCells reads layer 0 at the given level of
            // detail into this bin.
            var bin = new p007::SoundingGridBin { CellCenter = point };
            if (new p007::GridReader(grid).TryReadCells(0, lod, bin))
            {
                Vertex3D low = bin.CellMinimum, high = bin.CellMaximum;
                // The mean is the SigmaX sum divided by the count, so a sum of 30 over 4 soundings
                // prints 7.5; SigmaX must be a boxed double and Count a boxed int, or the casts
                // throw InvalidCastException.
                Console.WriteLine("cell {0} {1} size {2}: {3} soundings, mean {4}", F(bin.CellCenter.X), F(bin.CellCenter.Y), F(bin.CellSize),
                    bin.Data[SoundingGridBinProperty.Count], F((double)bin.Data[SoundingGridBinProperty.SigmaX] / (int)bin.Data[SoundingGridBinProperty.Count]));
                Console.WriteLine("minimum {0} at {1} {2}, maximum {3} at {4} {5}", F(low.Z), F(low.X), F(low.Y), F(high.Z), F(high.X), F(high.Y));
            }
            else
                Console.WriteLine("no cell at {0} {1}", F(point.X), F(point.Y));
            // The region and index checks run whether or not a cell was found.
            Console.WriteLine("region holds it: {0}, index at {1} holds it: {2}", new p007::NativeRegionChecker(grid).ContainsPoint(point), lod,
                new p007::NativeGridIndex(grid, 0, lod).ContainsPoint(point));
            Close(grid);
        }

        /// <summary>The grid's first layer split into blocks, its value range and the cells of the first block.</summary>
        private static void Range(string file, uint blockSize)
        {
            var grid = Open(file, true);
            // BlockSize is set before TryAdd splits the layer into blocks.
            var sampler = new p007::SoundingGridSampler(grid) { BlockSize = blockSize };
            // TryAdd is evaluated first, so CurrentCell and the value range are read after it; the
            // last row prints as MaxY - 1, treating MaxY as one past that row, so MinY 0 and MaxY
            // 16 print 0..15.
            Console.WriteLine("range: {0}, first block rows {1}..{2}, values {3}..{4}", sampler.TryAdd(0, null), sampler.CurrentCell.MinY,
                sampler.CurrentCell.MaxY - 1, F(sampler.MinimumValue), F(sampler.MaximumValue));
            // Enumerating the sampler yields bins, and each prints its centre and sounding count.
            foreach (p007::SoundingGridBin bin in sampler)
                Console.WriteLine("{0} {1}: {2}", F(bin.CellCenter.X), F(bin.CellCenter.Y), bin.Data[SoundingGridBinProperty.Count]);
            Close(grid);
        }

        /// <summary>The attribute over the layer's cells, taken against a reference grid's mean when one is given.</summary>
        private static void Evaluate(string file, SoundingGridAttribute attribute, SoundingGridLevelOfDetail lod, string reference, string operation)
        {
            var grid = Open(file, true);
            // Without a reference grid, no operation is passed; with one, the operation reads
            // layer 0 of the reference file and applies the named operation type.
            ValueOperation valueOperation = reference == null ? null
                : new p007::SoundingGridValueOperation { FileName = reference, LayerId = 0, OperationType = Parse<ValueOperationType>(operation) };
            Envelope extent;
            // null is passed as the fifth argument, and extent receives the area the result
            // covers.
            var result = p007::SoundingGridEvaluator.EvaluateAttribute(grid, 0, attribute, lod, null, valueOperation, out extent);
            Console.WriteLine("{0} x {1} cells of {2}, x {3}..{4}, y {5}..{6}", result.Columns, result.Rows, F(result.CellSize), F(extent.West), F(extent.East), F(extent.South), F(extent.North));
            // Rows print from the highest index down, so row 0 is the last line; NaN cells print
            // as "-".
            for (int row = result.Rows - 1; row >= 0; row--)
                Console.WriteLine(string.Join(" ", Enumerable.Range(0, result.Columns).Select(column => double.IsNaN(result[column, row]) ? "-" : F(result[column, row]))));
            Close(grid);
        }

        /// <summary>Rebuilds the first layer keeping the cells whose mean lies in the range.</summary>
        private static void Walk(string file, double minimum, double maximum)
        {
            var grid = Open(file, false);
            // The walker wraps the writable document opened above, and its filter is set before
            // Rebuild.
            var walker = new p007::SafeGridHandle2(grid);
            // The mean range takes effect only through Enable = true; its bounds are the minimum
            // and maximum from the command line.
            walker.GridFilter.MeanRange = new SoundingGridFilter.Range(minimum, maximum) { Enable = true };
            int before = grid.GetCount();
            // The count before is taken first; arguments are evaluated left to right, so Rebuild
            // runs before the second GetCount.
            Console.WriteLine("rebuilt: {0}, cells {1} -> {2}", walker.Rebuild(0), before, grid.GetCount());
            Close(grid);
        }

        /// <summary>Updates the target's first layer from grid files, as the update task runs it (merge: through partitions).</summary>
        private static void Update(string target, List<string> files, bool partitions)
        {
            // The task is created the same way for both jobs; only the ConfigureMerge overload
            // called below differs.
            var task = new p007::GridUpdateTask(target, true);
            // With partitions, the files are passed with two empty lists; otherwise they are
            // passed with one empty list and true.
            if (partitions)
                task.ConfigureMerge(0, files, new List<string>(), new List<string>());
            else
                task.ConfigureMerge(0, files, new List<string>(), true);
            Console.WriteLine("{0}: {1}", task.Caption, task.Run());
            Info(target);
        }

        private static void Schedule(string target, List<string> files)
        {
            var task = new p007::GridUpdateTask2(target);
            // All files are scheduled in one call, for layer 0 at the lowest level of detail.
            task.ScheduleFiles(0, SoundingGridLevelOfDetail.Lowest, files);
            Console.WriteLine("{0}: {1}", task.Caption, task.Run());
            Info(target);
        }

        private static Entity Area(IEnumerable<string> points)
        {
            // Each X,Y string becomes a vertex, and the entity is built from the vertices in input
            // order.
            return new Entity(points.Select(p => p.Split(',')).Select(p => new Vertex(D(p[0]), D(p[1]))));
        }

        private static void Column(string file, double value, IEnumerable<string> points)
        {
            var grid = Open(file, false);
            // The value is written over the area built from the points, and whatever WriteColumns
            // returns is printed.
            Console.WriteLine("written: {0}", new p007::ColumnWriter(grid).WriteColumns(Area(points), value));
            Close(grid);
            Info(file);
        }

        /// <summary>The empty tiles around the grid's tiles with data.</summary>
        private static void Radial(string file)
        {
            var grid = Open(file, false);
            var candidates = new Entity();
            // SearchAll fills the candidates entity, and its return value is printed as
            // "searched".
            Console.WriteLine("searched: {0}", new p007::RadialCandidateGenerator(grid).SearchAll(candidates));
            foreach (ContourSet tile in candidates.Boundaries())
            {
                VertexList corners = tile.GetVertices();
                // Each tile prints its vertices at indexes 3 and 1 of the outline.
                Console.WriteLine("empty tile {0},{1} - {2},{3}", F(corners[3].X), F(corners[3].Y), F(corners[1].X), F(corners[1].Y));
            }
            Close(grid);
        }

        /// <summary>Runs a fill operation on the grid's first layer through the grid update worker.</summary>
        private static void Fill(string file, string kind, string[] a)
        {
            // Each kind picks one fill operation; any kind not listed, including accumulate, falls
            // to the accumulator, which exports to a[0].
            p007::GridFillOperation operation;
            switch (kind)
            {
                case "quadrant": operation = new p007::QuadrantSplitter { Width = D(a[0]) }; break;
                case "offset": operation = new p007::OffsetSettings { Tolerance = D(a[0]) }; break;
                case "digipol":
                    var digipol = new p007::DigipolRunner();
                    // The external executable is looked up in this program's base directory, not
                    // in the working directory.
                    digipol.Option.ExePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Digipol.exe");
                    digipol.Option.SearchDistance = int.Parse(a[0]);
                    // This fill and the design fill both target cells of type Empty.
                    digipol.CellType = SoundingGridCellType.Empty;
                    operation = digipol;
                    break;
                case "design": operation = new SoundingGridFillDesignModel { DesignModel = a[0], DesignLayer = int.Parse(a[1]), CellType = SoundingGridCellType.Empty }; break;
                default: operation = new p007::GridAccumulator { ExportName = a[0] }; break;
            }
            // The worker opens the grid file with true and runs the chosen operation as its grid
            // select stage.
            var worker = new p007::GridUpdateWorker(file, true) { GridSelectStage = operation };
            Console.WriteLine("{0}: {1}", worker.Caption, worker.Run());
            // Finish is called after Run and before the results are read back.
            worker.Finish();
            // Only the exact kind "accumulate" prints the export file; any other unknown kind also
            // uses the accumulator but prints Info instead.
            if (kind == "accumulate")
                Console.WriteLine(File.ReadAllText(a[0]).TrimEnd());
            else
                Info(file);
        }

        private static void Export(string file, string type, string output, int width)
        {
            var grid = Open(file, true);
            // Any type other than arcinfo is exported as ASCII; Run passes a width of -1 when none
            // was given.
            var options = new p007::ExportOptions(grid) { ExportFileType = type == "arcinfo" ? ExportFileTypes.ArcInfo : ExportFileTypes.ASCII, Path = output, Width = width };
            // The output file is read back straight after Validate and Close, with no other call
            // made on options in between.
            options.Validate();
            Close(grid);
            Console.WriteLine(File.ReadAllText(output).TrimEnd());
        }

        private static void GeoTiff(string file, string output, string format)
        {
            // "rgb" and "dem" select their 32-bit formats; any other word falls back to 8-bit
            // indexed.
            var exporter = new p007::GeoTiffExporter { Name = output, Format = format == "rgb" ? p007::GeoTiffExporter.TiffFormat.Colordepth32bppRGB
                : format == "dem" ? p007::GeoTiffExporter.TiffFormat.Colordepth32bppDEM : p007::GeoTiffExporter.TiffFormat.Colordepth8bppIndexed };
            exporter.StatusChanged += (sender, e) => Console.WriteLine(e.Message);
            // Layer 0 is opened before Run, and the exporter is disposed before the image file is
            // opened for reading.
            exporter.Open(file, 0);
            exporter.Run();
            exporter.Dispose();
            // The world file is found by changing the output's extension to .tfw, and its lines
            // are joined into one line.
            using (var image = new System.Drawing.Bitmap(output))
                Console.WriteLine("{0}: {1} x {2} pixels, world file: {3}", output, image.Width, image.Height, string.Join(" ", File.ReadAllLines(Path.ChangeExtension(output, ".tfw"))));
        }

        private static void Write(string file, string output, byte stride)
        {
            // Stride is a byte, so a value above 255 on the command line makes byte.Parse in Run
            // throw OverflowException.
            var writer = new p007::SoundingGridFileWriter { Name = output, Stride = stride };
            writer.StatusChanged += (sender, e) => Console.WriteLine(e.Message);
            writer.Open(file, 0);
            writer.Run();
            writer.Dispose();
            Console.WriteLine(File.ReadAllText(output).TrimEnd());
        }

        /// <summary>Render options and a layer operation saved to a file and read back.</summary>
        private static void Options(string file, SoundingGridAttribute attribute, double minimum, double maximum)
        {
            var container = new SoundingGridRenderOptionsContainer();
            // The user-defined colour mode also uses the minimum as its reference value.
            var options = new SoundingGridRenderOptions { ActiveGridAttribute = new p007::SoundingGridColumn(attribute), ColorValueMode = SoundingGridColorValueModes.UserDefined,
                ReferenceType = SoundingGridReferenceTypes.Value, ReferenceSettings = minimum };
            options.MinimumValue = minimum;
            options.MaximumValue = maximum;
            // The options are added with true; the active options of the copy read back are what
            // is printed below.
            container.AddRenderOptions(options, true);
            var operations = new SoundingGridLayerOperationDefinitionContainer { new SoundingGridLayerOperationDefinition { OperationType = SoundingGridLayerOperationTypes.Diff, LeftLayer = 0, RightLayer = 1 } };
            // Both containers are written to one stream and read back in the same order below;
            // reading them in the other order would misread the stream.
            using (var writer = new BinaryWriter(File.Create(file)))
            {
                container.Serialize(writer);
                operations.Serialize(writer);
            }
            var readOptions = new SoundingGridRenderOptionsContainer();
            var readOperations = new SoundingGridLayerOperationDefinitionContainer();
            using (var reader = new BinaryReader(File.OpenRead(file)))
            {
                readOptions.Deserialize(reader);
                readOperations.Deserialize(reader);
            }
            SoundingGridRenderOptions read = readOptions.ActiveRenderOptions;
            Console.WriteLine("{0} bytes; active {1}: {2}, {3} {4}..{5}, reference {6} {7}", new FileInfo(file).Length, read.Id, read.Description, read.ColorValueMode,
                F(read.MinimumValue), F(read.MaximumValue), read.ReferenceType, read.ValueOperation.Execute(new Vertex(0, 0), maximum));
            Console.WriteLine("layer operation: {0} {1} {2}", readOperations[0].OperationType, readOperations[0].LeftLayer, readOperations[0].RightLayer);
        }

        /// <summary>SYSTEM:GROUP,GROUP... arguments from index first on, by system number.</summary>
        private static Dictionary<int, List<int>> Links(string[] args, int first)
        {
            // Keys are system numbers, so a system given twice on the command line makes
            // Dictionary.Add throw ArgumentException.
            var links = new Dictionary<int, List<int>>();
            for (int i = first; i < args.Length; i++)
            {
                // For example, "2:1,3" gives system 2 with groups 1 and 3; an argument without a
                // colon throws when parts[1] is read.
                string[] parts = args[i].Split(':');
                links.Add(int.Parse(parts[0]), parts[1].Split(',').Select(int.Parse).ToList());
            }
            return links;
        }

        /// <summary>X,Y;X,Y;... as a contour; "all" for none.</summary>
        private static ContourSet Ring(string text)
        {
            // The word "all" returns null, which the callers read as no contour.
            if (text == "all")
                return null;
            // For example, "0,0;10,0;10,10" gives a contour with three vertices.
            return new ContourSet(text.Split(';').Select(p => p.Split(',')).Select(p => new Vertex(D(p[0]), D(p[1]))));
        }

        private static Vertex3DList Points3D(string text)
        {
            var points = new Vertex3DList();
            // Each semicolon-separated point must give X, Y and Z, separated by commas.
            foreach (string[] p in text.Split(';').Select(p => p.Split(',')))
                points.Add(new Vertex3D(D(p[0]), D(p[1]), D(p[2])));
            return points;
        }

        /// <summary>Imports files into a QTM model (made when missing) as a background task, then reads it.</summary>
        private static void Model(string model, List<string> files)
        {
            // The import task is disposed before ModelPoints opens the model for reading.
            using (var task = new p007::QtmImportThread { FileName = model })
            {
                task.QpdFileNames.AddRange(files);
                task.Run();
                // Progress and status are read after Run has returned.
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
                // All points are loaded into a list, so the count and the mean come from a single
                // pass of the reader.
                var points = reader.ToList();
                // An empty model prints NaN as its mean, since Average throws
                // InvalidOperationException on an empty list.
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
                // The opened model source and the given points go to the builder with the
                // tolerance and edge limit taken from Run.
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
                    // Each line is reported by its first point, whose Z is printed as the line's
                    // level.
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
            // Warning 612, the use of an obsolete member, is silenced for the whole method.
            var document = new p007::CadDocument();
            if (!document.Open(file))
                throw new IOException("cannot open the drawing " + file);
            // The document's native record is fetched once and passed as the first argument to
            // every resolve call below.
            var list = document.NativeHandle.GetNativeRecord();
            // Enumerating the document yields raw pointers, which are cast to native entities for
            // the resolver calls.
            foreach (IntPtr layer in new p007::EntityEnumerable(document))
            {
                var entity = (p007::NativeEntity*)layer;
                Console.WriteLine("layer {0}: colour {1}, pen {2}", p007::AttributeResolver.ReadAttributes(entity)[AttributeNames.NAME],
                    Name(p007::AttributeResolver.ResolveColour(list, entity, entity)), p007::AttributeResolver.ResolvePenWidth(list, entity, entity));
            }
            // With no codes, one pass runs with code 0 and filtering switched off; with codes, one
            // filtered pass runs for each code.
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
                    // Each element that has text gets a new text entity carrying the same text,
                    // added under the current code, which is 0 when no codes were given.
                    if (attributes.Contains(AttributeNames.TEXT))
                    {
                        var text = new TextEntity();
                        text.GetAttributes()[AttributeNames.TEXT] = attributes[AttributeNames.TEXT];
                        document.AddEntity(code, (p007::CadEntity)text);
                    }
                }
            }
            // Prints, for each code, how many entities the document now holds under it.
            foreach (var entry in document.Entities)
                Console.WriteLine("texts of code {0}: {1}", entry.Key, entry.Value.Count);
#pragma warning restore 612
        }

        /// <summary>Saves QPD import settings with pre-filter flags, loads them and expands the flags.</summary>
        private static void ImportSettings(string file, IEnumerable<int> systems, IEnumerable<DataFlags> flags)
        {
            // The named flags are folded into one mask, and pre-filtering is switched on.
            var settings = new QpdImportSettings { UsePreFilterFlags = true, PreFilterFlags = p007::DataFlagsHelper.ToMask(flags) };
            foreach (int system in systems)
                settings.AddSystem(system);
            p007::QpdSettingsFile.Save(settings, file);
            var read = p007::QpdSettingsFile.Load(file);
            Console.WriteLine("systems: {0}, pre-filter: {1}", string.Join(",", read.SelectedSystems), read.UsePreFilterFlags);
            Console.WriteLine("flags: 0x{0:X} = {1}", read.PreFilterFlags, string.Join(" ", p007::DataFlagsHelper.ToFlagList(read.PreFilterFlags)));
            // The mask is checked, then shown with the Z deselect flag removed; the mask is passed
            // by value, so the settings read back keep their flags.
            Console.WriteLine("valid: {0}, without the Z deselect (accepted again): 0x{1:X}", p007::DataFlagsHelper.IsMaskValid(read.PreFilterFlags),
                p007::DataFlagsHelper.RemoveFlag(DataFlags.statusValDeSelect_Z, read.PreFilterFlags));
        }

        /// <summary>Saves track import settings to a file and reads them back.</summary>
        private static void TrackSettings(string file, double timeOffset, List<string> qpdFiles)
        {
            // The start date is fixed in code, while the time offset and the file list come from
            // the command line.
            var settings = new ImportQpdTrackSettings { TimeOffset = timeOffset, StartDate = new DateTime(2024, 1, 1), QpdFiles = qpdFiles };
            using (var writer = new BinaryWriter(File.Create(file)))
                settings.Serialize(writer);
            var read = new ImportQpdTrackSettings();
            // The result of Deserialize is printed next to the file length, and the fields are
            // printed after the reader has been closed.
            using (var reader = new BinaryReader(File.OpenRead(file)))
                Console.WriteLine("read: {0}, {1} bytes", read.Deserialize(reader), new FileInfo(file).Length);
            // CreateBackup is never set before saving, so it shows whatever value the round trip
            // gives it.
            Console.WriteLine("time offset: {0}, start: {1:yyyy-MM-dd}, backup: {2}, QPD files: {3}", read.TimeOffset, read.StartDate, read.CreateBackup, string.Join(" ", read.QpdFiles));
        }

        /// <summary>Runs a command on its own thread and waits until it has finished.</summary>
        private static void RunCommand(string command)
        {
            var runner = new p007::ProcessRunner(command);
            // The event starts unset, so WaitOne blocks until Finished fires; if Finished never
            // fires, the job waits forever.
            var done = new System.Threading.ManualResetEvent(false);
            // The handler is attached before Start2, so a run that finishes at once is still
            // caught.
            runner.Finished += (s, e) => done.Set();
            runner.Start2();
            done.WaitOne();
            // succeeded is read only after the wait has ended.
            Console.WriteLine("{0}: succeeded {1}", command, runner.succeeded);
        }

        private static string Name(System.Drawing.Color colour)
        {
            // Masks off the alpha channel; for example, opaque red has the ARGB value 0xFFFF0000
            // and prints as #FF0000, while an empty colour prints "none".
            return colour.IsEmpty ? "none" : "#" + (colour.ToArgb() & 0xFFFFFF).ToString("X6");
        }

        private static p007::BathymetrySession OpenSession(string file)
        {
            var session = new p007::BathymetrySession();
            // A file that fails to open throws here, so callers only receive opened sessions,
            // which their using blocks dispose.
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
                // MapSystems fills the metadata and returns the value printed as "bathymetric";
                // the import view is then listed from the metadata.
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
                // Each entry prints its start as a full date and time and its end as a time only.
                foreach (p007::AuditEntry entry in p007::AuditLogReader.ReadEntries(session))
                    Console.WriteLine("{0} {1:yyyy-MM-dd HH:mm:ss}..{2:HH:mm:ss} {3}: {4}", entry.Action, entry.TimeStart, entry.TimeEnd, entry.User, entry.Comment);
                var metadata = new p007::ImportMetadata();
                // The audit history is mapped into a new metadata object, whose edit, import and
                // export times and rename comment are printed.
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
                // ReplaceLinks sets the systems and groups from the command line before the
                // collection is enumerated.
                soundings.ReplaceLinks(links);
                // The soundings are counted during the single enumeration rather than by walking
                // the collection a second time.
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
                // A null contour, from the word "all", loads the groups without an area filter.
                if (contour == null)
                    loader.Load(groups);
                else
                    loader.Load(groups, contour);
                var points = loader.ToList();
                foreach (Vertex3D point in points)
                    Console.WriteLine(string.Format(Invariant, "{0} {1} {2}", point.X, point.Y, point.Z));
                // An empty result prints NaN as its mean depth instead of calling Average on an
                // empty list.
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
            // The bin is filled by hand rather than by a grid read, so its derived values can be
            // checked against known inputs.
            var bin = new p007::SoundingGridBin { CellSize = cellSize, CellCenter = new Vertex(x, y) };
            bin.Data[SoundingGridBinProperty.Minimum] = minimum;
            // Each sounding is given a depth and two position bytes; CellMinimum and CellMaximum
            // are read back below from these together with the cell's centre and size.
            bin.Data[SoundingGridBinProperty.GridXMin] = (byte)64;
            bin.Data[SoundingGridBinProperty.GridYMin] = (byte)64;
            bin.Data[SoundingGridBinProperty.Maximum] = maximum;
            bin.Data[SoundingGridBinProperty.GridXMax] = (byte)192;
            bin.Data[SoundingGridBinProperty.GridYMax] = (byte)192;
            // The Julian day from the command line is stored as the time, and bin.Time reads it
            // back as a DateTime.
            bin.Data[SoundingGridBinProperty.Time] = julianDay;
            Vertex3D low = bin.CellMinimum, high = bin.CellMaximum;
            Console.WriteLine(string.Format(Invariant, "minimum: {0:0.###} {1:0.###} {2:0.###}", low.X, low.Y, low.Z));
            Console.WriteLine(string.Format(Invariant, "maximum: {0:0.###} {1:0.###} {2:0.###}", high.X, high.Y, high.Z));
            Console.WriteLine("time: " + bin.Time.ToString("yyyy-MM-dd HH:mm:ss", Invariant));
            // Mean is queried although only the minimum, maximum and time were set, so the line
            // shows how the bin answers for data it was not given.
            Console.WriteLine("has mean: {0}, has minimum: {1}, has time: {2}", bin.HasAttribute(SoundingGridAttribute.Mean),
                bin.HasAttribute(SoundingGridAttribute.Minimum), bin.HasAttribute(SoundingGridAttribute.DateTime));
        }

        /// <summary>Saves Digipol settings to a file and reads them back.</summary>
        private static void Digipol(string file, int minimumIterations, int maximumIterations, string contour)
        {
            var options = new DigipolOptions { MinimumIterations = minimumIterations, MaximumIterations = maximumIterations };
            string[] parts = contour.Split(':');
            var lines = new List<int>();
            foreach (string line in parts[1].Split(','))
                lines.Add(int.Parse(line));
            // Only one LEVEL argument is taken, so each run adds exactly one level.
            options.ContourLines.Add(int.Parse(parts[0]), lines);
            using (var writer = new BinaryWriter(File.Create(file)))
                options.Serialize(writer);
            var read = new DigipolOptions();
            // The result of Deserialize is kept so it can be printed after the reader has closed.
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
            // The operation is set to take its reference time from StoredTime.
            operation.Settings = new p007::TimeOperationSettings { Source = p007::TimeOperationSettings.TimeSource.Stored, StoredTime = reference };
            // The time is converted to seconds first, because Execute takes a number; the result
            // is printed in days to four decimals.
            double seconds = p007::DateTimeUtility.DateToSeconds(time);
            Console.WriteLine(string.Format(Invariant, "days: {0:0.####}", operation.Execute(new Vertex(0, 0), seconds)));
        }
    }
}
