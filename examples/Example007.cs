extern alias p007;
using System;
using System.Globalization;
using System.IO;
using Solbetec.Geometry;
using p007::Solbetec.SharedFiles.Digipol;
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
                default:
                    Console.WriteLine("jobs: bin CELLSIZE CENTERX CENTERY MINDEPTH MAXDEPTH JULIANDAY | digipol FILE MINITER MAXITER LEVEL:LINE,LINE... | timediff REFERENCE TIME");
                    break;
            }
        }

        private static double D(string text)
        {
            return double.Parse(text, Invariant);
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
