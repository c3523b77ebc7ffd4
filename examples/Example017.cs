/*
 * Dispatches a job word in args[0] to exercises of CUBE parameters and the CUBE processor. The
 * jobs build parameters from a named configuration or from raw values, round-trip them through
 * binary and XML files, clone them, run the processor over a soundings file or into a grid, test a
 * point file against a radius, and write trace messages. Every parameter set and processor lives
 * in a using block, so it is disposed once printed or passed on. Decimal inputs go through Number,
 * so they parse the same on every locale. A missing argument throws IndexOutOfRangeException from
 * args.
 */
extern alias p017;
using System;
using System.Globalization;
using System.IO;
using p017::Solbetec.Grid.Cube;
using Solbetec.Geometry;
using CubeProcessor = p017::CubeProcessor;
using GridContext = p017::GridContext;
using SpatialMatcher = p017::SpatialMatcher;
using SurfaceCell = p017::SurfaceCell;
using TraceTimer = p017::TraceTimer;

namespace Examples
{
    /// <summary>017_Cube: mono examples/bin/Examples.exe 017 JOB [inputs].</summary>
    public static class Example017
    {
        /// <summary>
        /// Printed by the default branch, including when no job word is given. Each segment is a
        /// job word followed by the arguments it reads, in order.
        /// </summary>
        private const string Jobs = "jobs: preset Default|DeepWater|ShallowWater|Custom [FILE.xml] | values ALGORITHM CAPTURE FIXED RADIUS OFFSET SCALE"
            + " | binary FILE PRESET | xml FILE PRESET | clone PRESET CAPTURE | run SOUNDINGS.xyz PRESET"
            + " | cells SOUNDINGS.xyz X0 Y0 CELLSIZE COLUMNS ROWS PRESET | within POINTS.xyz X Y RADIUS | trace MESSAGE";

        public static void Run(string[] args)
        {
            // An empty args array maps to the empty string, which matches no case, so it falls to
            // the usage text instead of throwing.
            switch (args.Length > 0 ? args[0] : "")
            {
                case "preset":
                    // The optional third argument is the XML file passed to FromConfiguration;
                    // with only two arguments, null is passed.
                    using (var p = Preset(args[1], args.Length > 2 ? args[2] : null))
                        Print("preset", p);
                    break;
                case "values":
                    using (var p = new CubeParameters())
                    {
                        // Enum.Parse is case-sensitive here and also accepts a numeric string; a
                        // word that is neither a member name nor a number throws
                        // ArgumentException.
                        p.ResolveAlgorithm = (CubeResolveAlgorithm)Enum.Parse(typeof(CubeResolveAlgorithm), args[1]);
                        p.CapturePercent = Number(args[2]);
                        // bool.Parse accepts only True or False in any letter case, not 1 or 0.
                        p.UsedFixedCaptureRadius = bool.Parse(args[3]);
                        p.FixedCaptureRadius = Number(args[4]);
                        p.EstimateOffset = Number(args[5]);
                        p.HorizontalErrorScale = Number(args[6]);
                        Print("values", p);
                    }
                    break;
                case "binary":
                    Binary(args[1], args[2]);
                    break;
                case "xml":
                    Xml(args[1], args[2]);
                    break;
                case "clone":
                    using (var p = Preset(args[1], null))
                    using (var copy = (CubeParameters)p.Clone())
                    {
                        // Only the clone's capture percent is changed, so the two printed lines
                        // show whether the original kept its own value.
                        copy.CapturePercent = Number(args[2]);
                        Print("original", p);
                        Print("clone", copy);
                    }
                    break;
                case "run":
                    Process(args[1], args[2]);
                    break;
                case "cells":
                    // The one GridContext is passed to Run and later read by SurfaceCell and
                    // GetUncertainty, so the surface is read from the same object the run was
                    // given.
                    Cells(args[1], new GridContext(new Vertex(Number(args[2]), Number(args[3])), Number(args[4]), int.Parse(args[5]), int.Parse(args[6])), args[7]);
                    break;
                case "within":
                    var point = new Vertex(Number(args[2]), Number(args[3]));
                    // The radius is used twice: printed as typed, and parsed through Number for
                    // the test.
                    Console.WriteLine("a point within {0} of {1}: {2}", args[4], point, SpatialMatcher.IsWithinRadius(args[1], point, Number(args[4])));
                    break;
                case "trace":
                    // Join from index 1 with count Length-1 rejoins every word after the job name
                    // with single spaces, so a multi-word message needs no quoting. With no words,
                    // the message is empty.
                    Console.WriteLine(TraceTimer.WriteTrace(string.Join(" ", args, 1, args.Length - 1)));
                    // A second, fixed message is written straight after, so the two outputs can be
                    // compared.
                    Console.WriteLine(TraceTimer.WriteTrace("again"));
                    break;
                default:
                    Console.WriteLine(Jobs);
                    break;
            }
        }

        /// <summary>
        /// The invariant culture makes the period the decimal separator everywhere, e.g. "2.5"
        /// parses as 2.5 even where the local culture uses a comma.
        /// </summary>
        private static double Number(string text) => double.Parse(text, CultureInfo.InvariantCulture);

        private static CubeParameters Preset(string name, string file)
        {
            // The name must match a CubeConfiguration member in exact case; file may be null.
            return CubeParameters.FromConfiguration((CubeConfiguration)Enum.Parse(typeof(CubeConfiguration), name), file);
        }

        private static void Print(string title, CubeParameters p)
        {
            Console.WriteLine("{0}: {1}: {2}, capture {3}%, fixed radius {4} {5}, estimate offset {6}, horizontal error scale {7}", title, p.Description,
                p.ResolveAlgorithm, p.CapturePercent, p.UsedFixedCaptureRadius, p.FixedCaptureRadius, p.EstimateOffset, p.HorizontalErrorScale);
        }

        private static void Binary(string file, string preset)
        {
            // The writer's using block closes the file before FileInfo reads its length and before
            // the reader reopens it. Without that, the length could lag behind the written bytes,
            // and OpenRead would meet the still-open handle.
            using (var p = Preset(preset, null))
            using (var writer = new BinaryWriter(File.Create(file)))
                p.Write(writer);
            Console.WriteLine("{0}: {1} bytes", file, new FileInfo(file).Length);
            // A fresh default CubeParameters is filled by Read, so the printed values come from
            // the file, not from the preset.
            using (var p = new CubeParameters())
            using (var reader = new BinaryReader(File.OpenRead(file)))
            {
                p.Read(reader);
                Print("read back", p);
            }
        }

        private static void Xml(string file, string preset)
        {
            // Written and disposed first, so the file is complete before ReadXml and
            // FromConfiguration read it.
            using (var p = Preset(preset, null))
                p.WriteXml(file);
            using (var p = new CubeParameters())
            {
                p.ReadXml(file);
                Print("read back", p);
            }
            // The same file is loaded a third way, as the file argument of the Custom
            // configuration.
            using (var p = CubeParameters.FromConfiguration(CubeConfiguration.Custom, file))
                Print("custom", p);
        }

        /// <summary>Runs CUBE on the soundings of a file; the surface is written to FILE.cube.</summary>
        private static void Process(string file, string preset)
        {
            using (var p = Preset(preset, null))
            using (var processor = new CubeProcessor(file, p))
            {
                // The handler is attached before Run, so progress raised during the run is
                // printed.
                processor.ProgressChanged += (sender, e) => Console.WriteLine("progress: {0}, {1} cells", e.Description, e.TaskSize);
                Console.WriteLine("run: {0}", processor.Run());
            }
            // The surface file is printed only if it exists, so a run that writes none ends
            // without an error.
            if (File.Exists(file + ".cube"))
                Console.Write(File.ReadAllText(file + ".cube"));
        }

        /// <summary>Runs CUBE into a grid and reads its surface back cell by cell.</summary>
        private static void Cells(string file, GridContext grid, string preset)
        {
            using (var p = Preset(preset, null))
            using (var processor = new CubeProcessor(file, p))
                Console.WriteLine("run: {0}", processor.Run(grid));
            // The surface is read after the processor is disposed. Position2D's X and Y are
            // truncated to int to index the grid, e.g. a cell at (3, 7) reads GetUncertainty(3,
            // 7), printed with at most three decimals.
            using (var cell = new SurfaceCell(grid))
                while (cell.IsValid())
                    Console.WriteLine("cell {0}: depth at {1}, uncertainty {2:0.###}", cell.Position2D, cell.Position3D,
                        grid.GetUncertainty((int)cell.Position2D.X, (int)cell.Position2D.Y));
        }
    }
}
