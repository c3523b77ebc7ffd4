/*
 * Drives the volume calculation library from the command line. Layer specs are parsed into layer
 * settings and joined with tolerances into VolumeCalculationSettings. These are run either
 * directly or through a thread object that reports progress. Run maps each job to Calculate with
 * its own print action, to Settings, or to a loop that parses and describes layers. Every layer,
 * settings and results object lives in a using block, so each is released once printing is done,
 * inner objects before the ones around them.
 */
extern alias p012;
using System;
using System.Globalization;
using p012::Solbetec.VolumeCalculation;
using p012::Solbetec.VolumeCalculation.Results;
using p012::Solbetec.VolumeCalculation.Settings;

namespace Examples
{
    /// <summary>012_Solbetec (Solbetec.VolumeCalculation): mono examples/bin/Examples.exe 012 JOB [inputs].</summary>
    public static class Example012
    {
        private const string Jobs = "jobs: volume ACTIVE REFERENCE UPPER LOWER [LINKDISTANCE] | task ACTIVE REFERENCE UPPER LOWER [LINKDISTANCE]"
            + " | results ACTIVE REFERENCE UPPER LOWER [LINKDISTANCE] | settings UPPER LOWER LINKDISTANCE LINKANGLE ACTIVE REFERENCE"
            + " | layer LAYER... ; LAYER is level:HEIGHT, grid:FILE:LAYERID[:ATTRIBUTE[:cells]], cad:FILE:LAYERID"
            + " or survey:FILE[:ATTRIBUTE] (ATTRIBUTE e.g. gridattributeMean)";

        public static void Run(string[] args)
        {
            // Volume, task and results share Calculate and differ only in what they print and
            // whether they run through VolumeCalculationThread. Each needs two layer specs and two
            // tolerances after the job.
            switch (args.Length > 0 ? args[0] : "")
            {
                case "volume":
                    Calculate(args, results =>
                    {
                        Console.WriteLine("design: " + results.Design);
                        Console.WriteLine("upper tolerance: " + results.UpperTolerance);
                        Console.WriteLine("lower tolerance: " + results.LowerTolerance);
                    }, false);
                    break;
                case "task":
                    Calculate(args, results => Console.WriteLine("design: " + results.Design), true);
                    break;
                case "results":
                    Calculate(args, Print, false);
                    break;
                case "settings":
                    Settings(args);
                    break;
                case "layer":
                    // Each layer is disposed right after its line is printed, so a bad spec
                    // further on throws only after the earlier layers are shown.
                    for (int i = 1; i < args.Length; i++)
                        using (LayerSettingsBase layer = Layer(args[i]))
                            Console.WriteLine(Describe(layer));
                    break;
                default:
                    Console.WriteLine(Jobs);
                    break;
            }
        }

        private static double Number(string text)
        {
            // Invariant culture makes the dot the decimal point on every locale, so 0.25 reads as
            // a quarter even where the system uses a comma.
            return double.Parse(text, CultureInfo.InvariantCulture);
        }

        /// <summary>A new layer from its command-line form.</summary>
        private static LayerSettingsBase Layer(string spec)
        {
            // Parts are positional after the kind, so grid:terrain.grd:3:gridattributeMean:cells
            // gives layer id 3, that attribute and grid cells on. A file name containing ':'
            // shifts every later part.
            string[] part = spec.Split(':');
            switch (part[0])
            {
                case "level":
                    return new LayerSettingsReference { ReferenceHeight = Number(part[1]) };
                case "grid":
                    LayerSettingsGrid grid = new LayerSettingsGrid(part[1]) { LayerId = int.Parse(part[2]) };
                    if (part.Length > 3)
                        grid.GridAttribute = (GridAttribute)Enum.Parse(typeof(GridAttribute), part[3]);
                    // Grid cells are on only when a fifth part is exactly "cells"; any other word,
                    // or none, leaves them off.
                    grid.UseGridCells = part.Length > 4 && part[4] == "cells";
                    return grid;
                case "cad":
                    return new LayerSettingsCad(part[1]) { LayerId = int.Parse(part[2]) };
                case "survey":
                    LayerSettingsSurvey survey = new LayerSettingsSurvey(part[1]);
                    if (part.Length > 2)
                        survey.GridAttribute = (GridAttribute)Enum.Parse(typeof(GridAttribute), part[2]);
                    return survey;
            }
            // An unknown kind, such as an empty spec, ends here. A known kind with too few parts
            // throws from the array index instead.
            throw new ArgumentException("unknown layer " + spec);
        }

        private static string Describe(ILayerSettings layer)
        {
            // A null layer fails every is test and reaches the last line as "none". A type matched
            // by no branch prints only its LayerType.
            if (layer is LayerSettingsReference)
                return "level at " + ((LayerSettingsReference)layer).ReferenceHeight;
            if (layer is LayerSettingsGrid)
            {
                LayerSettingsGrid grid = (LayerSettingsGrid)layer;
                return string.Format("{0}: layer {1}, {2}, grid cells {3}", grid.LayerType, grid.LayerId, grid.GridAttribute, grid.UseGridCells);
            }
            if (layer is LayerSettingsCad)
                return string.Format("{0}: layer {1}", layer.LayerType, ((LayerSettingsCad)layer).LayerId);
            if (layer is LayerSettingsSurvey)
                return string.Format("{0}: {1}", layer.LayerType, ((LayerSettingsSurvey)layer).GridAttribute);
            return layer == null ? "none" : layer.LayerType.ToString();
        }

        /// <summary>Sets up the calculation of args[1] against args[2] with tolerances args[3], args[4] (and link distance args[5]) and runs it.</summary>
        private static void Calculate(string[] args, Action<VolumeCalculationResults> print, bool asTask)
        {
            using (LayerSettingsBase active = Layer(args[1]))
            using (LayerSettingsBase reference = Layer(args[2]))
            using (VolumeCalculationSettings settings = new VolumeCalculationSettings())
            {
                // The layer objects are only handed to the settings here. Their own using blocks
                // dispose them after the calculation and printing are finished.
                settings.ActiveLayerSettings = active;
                settings.ReferenceLayerSettings = reference;
                settings.UpperTolerance = Number(args[3]);
                settings.LowerTolerance = Number(args[4]);
                if (args.Length > 5)
                    settings.LinkDistance = Number(args[5]);
                VolumeCalculationResults results;
                if (asTask)
                {
                    using (VolumeCalculationThread task = new VolumeCalculationThread(settings))
                    {
                        // The handler writes the current ProgressPercent at each report, so the
                        // percentages pile up on one line between the Write before Run and the
                        // WriteLine after it.
                        task.ProgressChanged += (sender, e) => Console.Write(task.ProgressPercent + "% ");
                        Console.Write("progress: ");
                        bool succeeded = task.Run();
                        Console.WriteLine();
                        Console.WriteLine("succeeded: {0}, status {1}", succeeded, task.GetStatus());
                        // The results are taken before the thread object is disposed at the end of
                        // its using block.
                        results = task.Results;
                    }
                }
                else
                {
                    using (VolumeCalculator calculator = new VolumeCalculator())
                        results = calculator.Execute(settings);
                }
                // A null result from either path prints nothing and skips the results using block.
                if (results == null)
                    return;
                using (results)
                    print(results);
            }
        }

        private static void Print(VolumeCalculationResults results)
        {
            Console.WriteLine("samples: {0}, used area: {1}", results.TotalSamples, results.UsedArea);
            Console.WriteLine("active: {0}, sigma2 {1}", results.ActiveLayerStatistics, results.ActiveLayerStatistics.Sigma2);
            Console.WriteLine("reference: {0}, sigma2 {1}", results.ReferenceLayerStatistics, results.ReferenceLayerStatistics.Sigma2);
            Console.WriteLine("difference: {0}, sigma2 {1}", results.DifferenceStatistics, results.DifferenceStatistics.Sigma2);
            // The settings returned by the results get their own using, so that wrapper is
            // released right after its line is written.
            using (VolumeCalculationSettings settings = results.Settings)
                Console.WriteLine("calculated with: active {0}, reference {1}, tolerances +{2} -{3}",
                    Describe(settings.ActiveLayerSettings), Describe(settings.ReferenceLayerSettings), settings.UpperTolerance, settings.LowerTolerance);
        }

        /// <summary>Fills new settings, then reads them back through a second wrapper of the same block.</summary>
        private static unsafe void Settings(string[] args)
        {
            using (LayerSettingsBase active = Layer(args[5]))
            using (LayerSettingsBase reference = Layer(args[6]))
            using (VolumeCalculationSettings settings = new VolumeCalculationSettings())
            {
                settings.UpperTolerance = Number(args[1]);
                settings.LowerTolerance = Number(args[2]);
                settings.LinkDistance = Number(args[3]);
                settings.LinkAngle = Number(args[4]);
                settings.ActiveLayerSettings = active;
                settings.ReferenceLayerSettings = reference;
                // The second wrapper is built on the same native block through settings.native, so
                // the values printed are read through it rather than through the first wrapper. It
                // is disposed while the original settings are still alive.
                using (VolumeCalculationSettings read = new VolumeCalculationSettings(settings.native))
                {
                    Console.WriteLine("tolerances: +{0} -{1}, link distance {2}, link angle {3}", read.UpperTolerance, read.LowerTolerance, read.LinkDistance, read.LinkAngle);
                    Console.WriteLine("active: " + Describe(read.ActiveLayerSettings));
                    Console.WriteLine("reference: " + Describe(read.ReferenceLayerSettings));
                }
            }
        }
    }
}
