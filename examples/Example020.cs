/*
 * Exercises the tide wrappers from the command line. The jobs build a harmonic or admiralty
 * TideStation from arguments, look up constituent slots and group indexes, fill time-series
 * records and samples, and call the four StationContext factories. Others report native handle
 * holders, a resource tracker, a buffered output processor and a file-list holder. Station is the
 * one helper that builds state from many arguments, and it returns a station the caller disposes.
 * Numbers and dates parse with the current culture.
 */
extern alias p020;
using System;
using System.IO;
using System.Linq;
using p020::Solbetec.Tides;
using AdmiraltyCoefficients = p020::AdmiraltyCoefficients;
using AmplitudePhase = p020::AmplitudePhase;
using BufferProcessor = p020::BufferProcessor;
using ConstituentIndexer = p020::ConstituentIndexer;
using NamedPointerHolder = p020::NamedPointerHolder;
using NamedResourceHolder = p020::NamedResourceHolder;
using OrdinalGroup = p020::OrdinalGroup;
using ResourceTracker = p020::ResourceTracker;
using StationContext = p020::StationContext;
using StringListHolder = p020::StringListHolder;
using TideSource = p020::TideSource;
using TideStation = p020::TideStation;
using TimeSeriesRecord = p020::TimeSeriesRecord;
using ValueSample = p020::ValueSample;

namespace Examples
{
    /// <summary>020_lo: mono examples/bin/Examples.exe 020 JOB [inputs].</summary>
    public static class Example020
    {
        /// <summary>
        /// Harmonic constituents are written NAME:AMPLITUDE:PHASE; the admiralty form needs twelve
        /// coefficients after the mean.
        /// </summary>
        private const string Jobs = "jobs: station NAME LAT LON harmonic MEAN CONSTITUENT:AMPLITUDE:PHASE... | station NAME LAT LON admiralty MEAN C1..C12"
            + " | slot CONSTITUENT|ORDINAL... | record NAME SPEED DATE | sample VALUE TIMESTAMP | context create|empty|blank|locked"
            + " | handles | tracker COMPONENTS | process TEXT | files INPUT OUTPUT...";

        public static void Run(string[] args)
        {
            switch (args.Length > 0 ? args[0] : "")
            {
                case "station":
                    using (TideStation station = Station(args))
                    {
                        Console.WriteLine("{0} ({1}) at {2}, {3}: mean level {4}, {5} seasonal corrections",
                            station.Name, station.Type, station.Latitude, station.Longitude,
                            station.Type == TideStation.MethodKind.Harmonic ? station.FullHarmonicParameters.MeanLevel : station.AdmiraltyParameters.MeanLevel,
                            station.SeasonalCorrections.Length);
                        // Printed for both kinds; on the admiralty path Station adds no
                        // constituents, so only what a new station starts with appears.
                        foreach (var constant in station.FullHarmonicParameters)
                            Console.WriteLine("  {0}: amplitude {1}, phase {2}", constant.Key, constant.Value.Amplitude, constant.Value.Phase);
                        AdmiraltyCoefficients a = station.AdmiraltyParameters;
                        // Coefficients are printed only for admiralty stations, though the
                        // parameters are fetched for both.
                        if (station.Type == TideStation.MethodKind.Admiralty)
                            Console.WriteLine("  coefficients: {0}", string.Join(" ", new[] { a.Coefficient1, a.Coefficient2, a.Coefficient3, a.Coefficient4, a.Coefficient5, a.Coefficient6, a.Coefficient7, a.Coefficient8, a.Coefficient9, a.Coefficient10, a.Coefficient11, a.Coefficient12 }));
                    }
                    break;
                case "slot":
                    var indexer = new ConstituentIndexer();
                    foreach (string name in args.Skip(1))
                    {
                        OrdinalGroup group;
                        // Each word is tried first as an OrdinalGroup and only then as a
                        // Constituent. A name in both enums is treated as a group, and any numeric
                        // word parses as a group.
                        if (Enum.TryParse(name, out group))
                            Console.WriteLine("{0}: index {1}", group, indexer.GetIndex(group));
                        else
                        {
                            var constituent = (Constituent)Enum.Parse(typeof(Constituent), name);
                            Console.WriteLine("{0}: slots {1} and {2}", constituent, indexer.GetSlot(constituent), indexer.GetNextSlot(constituent));
                        }
                    }
                    break;
                case "record":
                    // DateTime.Parse uses the current culture; the format prints to the minute,
                    // dropping seconds.
                    using (var record = new TimeSeriesRecord { Name = args[1], Speed = double.Parse(args[2]), LastCalcDate = DateTime.Parse(args[3]) })
                        Console.WriteLine("{0}: speed {1}, last calculated {2:yyyy-MM-dd HH:mm}", record.Name, record.Speed, record.LastCalcDate);
                    break;
                case "sample":
                    var sample = new ValueSample(double.Parse(args[1]), double.Parse(args[2]));
                    Console.WriteLine("value {0} at {1}", sample.Value, sample.Timestamp);
                    break;
                case "context":
                    // Any word other than create, empty or blank, including a misspelling, gives
                    // CreateLocked; only create is given a station.
                    StationContext context = args[1] == "create" ? StationContext.Create(new TideStation()) : args[1] == "empty" ? StationContext.CreateEmpty()
                        : args[1] == "blank" ? StationContext.CreateBlank() : StationContext.CreateLocked();
                    // Prints only whether a station is present, not the station itself.
                    Console.WriteLine("station {0}, enabled {1}, sealed {2}, locked {3}", context.Station != null, context.IsEnabled, context.IsSealed, context.IsLocked);
                    break;
                case "handles":
                    Handles();
                    break;
                case "tracker":
                    using (var tracker = new ResourceTracker(new TideSource(), int.Parse(args[1])))
                        Console.WriteLine("tracker state: {0}", tracker.State);
                    break;
                case "process":
                    // Console output is redirected to a StreamWriter with AutoFlush off, so the
                    // line and whatever Process writes collect in its buffer instead of going out
                    // line by line.
                    var buffered = new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = false };
                    Console.SetOut(buffered);
                    Console.WriteLine(args[1]);
                    new BufferProcessor().Process();
                    break;
                case "files":
                    using (var files = new StringListHolder { InputFile = args[1] })
                    {
                        // Every argument after the input file becomes an output file; with none,
                        // nothing prints after the arrow.
                        files.OutputFiles.AddRange(args.Skip(2));
                        Console.WriteLine("{0} -> {1}", files.InputFile, string.Join(", ", files.OutputFiles));
                    }
                    break;
                default:
                    Console.WriteLine(Jobs);
                    break;
            }
        }

        private static TideStation Station(string[] args)
        {
            // The third argument makes the method name match ignoring case, so harmonic or
            // ADMIRALTY both work.
            var kind = (TideStation.MethodKind)Enum.Parse(typeof(TideStation.MethodKind), args[4], true);
            var station = new TideStation(kind) { Name = args[1], Latitude = double.Parse(args[2]), Longitude = double.Parse(args[3]) };
            double mean = double.Parse(args[5]);
            if (kind == TideStation.MethodKind.Harmonic)
            {
                station.FullHarmonicParameters.MeanLevel = mean;
                // Each word after the mean is split at colons into constituent, amplitude and
                // phase, e.g. NAME:1.2:45 adds amplitude 1.2 and phase 45. Parts after the third
                // are ignored.
                foreach (string[] c in args.Skip(6).Select(c => c.Split(':')))
                    station.FullHarmonicParameters.Add((Constituent)Enum.Parse(typeof(Constituent), c[0]), new AmplitudePhase(double.Parse(c[1]), double.Parse(c[2])));
                return station;
            }
            // Every kind other than Harmonic lands here. The first twelve numbers after the mean
            // become coefficients 1 to 12 in order; fewer throw IndexOutOfRangeException, and
            // extras are ignored.
            double[] k = args.Skip(6).Select(double.Parse).ToArray();
            station.AdmiraltyParameters = new AdmiraltyCoefficients
            {
                MeanLevel = mean, Coefficient1 = k[0], Coefficient2 = k[1], Coefficient3 = k[2], Coefficient4 = k[3], Coefficient5 = k[4], Coefficient6 = k[5],
                Coefficient7 = k[6], Coefficient8 = k[7], Coefficient9 = k[8], Coefficient10 = k[9], Coefficient11 = k[10], Coefficient12 = k[11]
            };
            return station;
        }

        /// <summary>The native station and cursor handles, held until their holders are disposed.</summary>
        private static unsafe void Handles()
        {
            var station = new NamedResourceHolder();
            var cursor = new NamedPointerHolder();
            // Both handles are checked for non-null before either is disposed.
            Console.WriteLine("station handle: {0}, cursor handle: {1}", station.Handle.GetHandle() != null, cursor.Handle.GetPointer() != null);
            station.Handle.Dispose();
            cursor.Handle.Dispose();
            // After Dispose, GetHandle on the station's handle is expected to throw
            // NullReferenceException, which is caught and reported. If it returns normally,
            // nothing is printed.
            try
            {
                station.Handle.GetHandle();
            }
            catch (NullReferenceException)
            {
                Console.WriteLine("station handle after dispose: deleted");
            }
        }
    }
}
