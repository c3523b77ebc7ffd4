/*
 * Builds QpdProcessorSettings from the arguments for the qpd or rawdb job, runs a QpdImporter on
 * them once, then prints header information for each distinct grid file named by the settings
 * items. Unknown jobs print the usage text and return before any import.
 */
extern alias p007;
extern alias p016;
using System;
using System.Globalization;
using System.Linq;
using p016::Solbetec.QINSy.ProcessingSettings.QpdProcessor;

namespace Examples
{
    /// <summary>016_NativeModuleLoading (QpdImporter): mono examples/bin/Examples.exe 016 JOB [inputs].</summary>
    public static class Example016
    {
        private const string Jobs = "jobs: qpd SURFACE-GRID QPD-FILE SYSTEM:GRID... [stack] | rawdb SURFACE-GRID RAW-DB SYSTEM:CHANNEL:GRID... [gain=FILE] [port=CLIP] [starboard=CLIP]";

        public static void Run(string[] args)
        {
            // a drops the job name; NavigationSurface is a[0] only when at least two inputs were
            // given, and otherwise the empty string.
            string[] a = args.Skip(1).ToArray();
            var settings = new QpdProcessorSettings { NavigationSurface = a.Length > 1 ? a[0] : string.Empty };
            switch (args.Length > 0 ? args[0] : "")
            {
                case "qpd":
                    settings.SurveyFile = a[1];
                    // "stack" anywhere among the inputs turns on system stacking.
                    settings.StackSystems = a.Contains("stack");
                    // After the surface and survey file, only inputs containing ':' become items,
                    // which keeps "stack" out.
                    foreach (string[] item in a.Skip(2).Where(t => t.Contains(':')).Select(t => t.Split(':')))
                        settings.Items.Add(new CallerSettingsItem { QPDSystemId = int.Parse(item[0]), QTGFile = item[1] });
                    break;
                case "rawdb":
                    settings.RawDbFile = a[1];
                    foreach (string[] item in a.Skip(2).Where(t => t.Contains(':')).Select(t => t.Split(':')))
                    {
                        settings.Items.Add(new CallerSettingsItem { QPDSystemId = int.Parse(item[0]), QPDChannelId = int.Parse(item[1]), QTGFile = item[2] });
                        // A system with several channels gets one item per channel but appears in
                        // QPDSystemIDs only once.
                        if (!settings.QPDSystemIDs.Contains(int.Parse(item[0])))
                            settings.QPDSystemIDs.Add(int.Parse(item[0]));
                    }
                    // Options are KEY=VALUE; any key other than gain or port is treated as
                    // starboard.
                    foreach (string[] option in a.Where(t => t.Contains('=')).Select(t => t.Split('=')))
                    {
                        if (option[0] == "gain")
                            settings.UseSidescanGainFile = (settings.SidescanGainFile = option[1]) != null;
                        else if (option[0] == "port")
                            settings.UseClipRangePort = (settings.ClipRangePort = double.Parse(option[1], CultureInfo.InvariantCulture)) > 0;
                        else
                            settings.UseClipRangeStarboard = (settings.ClipRangeStarboard = double.Parse(option[1], CultureInfo.InvariantCulture)) > 0;
                    }
                    break;
                default:
                    Console.WriteLine(Jobs);
                    return;
            }
            // The importer is disposed as soon as Import returns, before the grid files are read.
            using (var importer = new p016::QpdImporter(settings, "example"))
                Console.WriteLine("imported: {0}", importer.Import());
            // Distinct reads a grid shared by several items only once.
            foreach (string grid in settings.Items.Select(item => item.QTGFile).Distinct())
            {
                p007::GridFileInfo info = p007::GridFileInfoReader.ReadFileInfo(grid);
                // Formats with the invariant culture so ranges print with a period as decimal
                // separator.
                Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0}: {1} cells, x {2:0.###}..{3:0.###}, y {4:0.###}..{5:0.###}, values {6:0.###}..{7:0.###}",
                    info.Description, info.CellCount, info.MinimumX, info.MaximumX, info.MinimumY, info.MaximumY, info.MinimumZ, info.MaximumZ));
            }
        }
    }
}
