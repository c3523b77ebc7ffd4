/*
 * Command-line exercises of the chart kernel's settings, views and contexts. The mariner, usage
 * and viewport jobs each fill a settings object, write it through Save to a binary file, and read
 * it into a fresh object through Load. Each printed value therefore shows what survived the file.
 * The view job prints a new ViewportController's defaults before setting size, center and scale.
 * The kernel job walks the ContextManager instance through initialize, context creation and
 * attachment, flush, release and disposal, printing its status after each step.
 */
extern alias p022;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using Solbetec.Geometry;
using p022::Solbetec.Qernel;
using ContextManager = p022::ContextManager;
using FileConversion = p022::FileConversion;
using IRenderTarget = p022::IRenderTarget;
using MarinerContext = p022::MarinerContext;
using ViewportController = p022::ViewportController;

namespace Examples
{
    /// <summary>022_Solbetec: mono examples/bin/Examples.exe 022 JOB [inputs].</summary>
    public static class Example022
    {
        public static void Run(string[] args)
        {
            switch (args.Length > 0 ? args[0] : "")
            {
                case "mariner":
                    Mariner(args[1], double.Parse(args[2]), double.Parse(args[3]));
                    break;
                case "usage":
                    Usage(args[1], args.Skip(2).Select(int.Parse).ToArray());
                    break;
                case "viewport":
                    Viewport(args[1], bool.Parse(args[2]), double.Parse(args[3]));
                    break;
                case "view":
                    View(int.Parse(args[1]), int.Parse(args[2]), double.Parse(args[3]), double.Parse(args[4]), double.Parse(args[5]));
                    break;
                case "toqnc":
                    // The printed target is computed here with Path.ChangeExtension, e.g. cell.000
                    // becomes cell.qnc; it is not a path returned by the conversion.
                    Console.WriteLine("{0} -> {1}: {2}", args[1], Path.ChangeExtension(args[1], ".qnc"), FileConversion.ConvertToQncFile(args[1]));
                    break;
                case "to000":
                    Console.WriteLine("{0} -> {1}: {2}", args[1], Path.ChangeExtension(args[1], ".000"), FileConversion.ConvertToNumberedFile(args[1]));
                    break;
                case "kernel":
                    Kernel(int.Parse(args[1]));
                    break;
                default:
                    Console.WriteLine("jobs: mariner FILE SAFETY-CONTOUR TIDE | usage FILE U1 U2 U3 U4 U5 | viewport FILE NORTH-ARROW TEXT-SCALE");
                    Console.WriteLine("      view WIDTH HEIGHT LON LAT SCALE | toqnc CELL.000 | to000 CELL.qnc | kernel DISPLAYS");
                    break;
            }
        }

        /// <summary>
        /// The delegate gets the open writer, and the file is closed when serialize returns, so
        /// Load can reopen it.
        /// </summary>
        private static void Save(string file, Action<BinaryWriter> serialize)
        {
            using (var writer = new BinaryWriter(File.Create(file)))
                serialize(writer);
        }

        /// <summary>
        /// Returns the deserializer's own result, which the callers print as loaded; the reader is
        /// closed even if deserialize throws.
        /// </summary>
        private static bool Load(string file, Func<BinaryReader, bool> deserialize)
        {
            using (var reader = new BinaryReader(File.OpenRead(file)))
                return deserialize(reader);
        }

        /// <summary>Mariner settings: set, save, load into new settings, copy.</summary>
        private static void Mariner(string file, double safetyContour, double tide)
        {
            var settings = new QernelMarinerSettings { SafetyContour = safetyContour, Tide = tide, ShowPlaceNamesLabels = false };
            // Called after the initializer and before Save, so the saved hidden groups are the
            // ones this call leaves.
            settings.SetDefaultHiddenGroups();
            Save(file, settings.Serialize);
            var loaded = new QernelMarinerSettings();
            Console.WriteLine("loaded: {0}", Load(file, loaded.Deserialize));
            var copy = new QernelMarinerSettings();
            // Copy reads from the loaded object, so the printed values have passed through both
            // the file and Copy; Changed is printed last to show the flag after copying.
            copy.Copy(loaded);
            Console.WriteLine("safety contour: {0}, tide: {1}", copy.SafetyContour, copy.Tide);
            Console.WriteLine("hidden view groups: {0}", string.Join(", ", copy.HiddenViewGroups));
            Console.WriteLine("place names shown: {0}, data quality shown: {1}", copy.ShowPlaceNamesLabels, copy.ViewGroupVisible(QernelMarinerSettings.ViewGroups.DataQuality));
            Console.WriteLine("copy changed: {0}", copy.Changed);
        }

        /// <summary>User-defined usage scale bands: save, load, show as the settings grid does.</summary>
        private static void Usage(string file, int[] scales)
        {
            // The user-defined configuration is chosen before the five scales are set. The scales
            // come in order from the arguments, and fewer than five throw
            // IndexOutOfRangeException.
            var settings = new QernelUsageSettings { Configuration = QernelUsageSettings.UsageConfigurations.usageUserdefined };
            settings.Scales.Usage1 = scales[0];
            settings.Scales.Usage2 = scales[1];
            settings.Scales.Usage3 = scales[2];
            settings.Scales.Usage4 = scales[3];
            settings.Scales.Usage5 = scales[4];
            Save(file, settings.Serialize);
            var loaded = new QernelUsageSettings();
            Console.WriteLine("loaded: {0}", Load(file, loaded.Deserialize));
            // The enum value is printed through its TypeConverter, the same path a property grid
            // uses to turn it into text.
            Console.WriteLine("configuration: {0}", TypeDescriptor.GetConverter(loaded.Configuration).ConvertToString(loaded.Configuration));
            Console.WriteLine("scales: {0}", string.Join(", ", loaded.Scales.ToList()));
            Console.WriteLine("default scales: {0}", string.Join(", ", loaded.DefaultScales.ToList()));
            // Category and description come from the Usage1 property's metadata through
            // TypeDescriptor, as a PropertyGrid would read them.
            PropertyDescriptor usage1 = TypeDescriptor.GetProperties(loaded.Scales)["Usage1"];
            Console.WriteLine("Usage1: [{0}] {1}", usage1.Category, usage1.Description);
        }

        /// <summary>Grid and north-arrow settings per projection: save and load.</summary>
        private static void Viewport(string file, bool northArrow, double textScale)
        {
            var settings = new QernelViewportFeatureSettings { ShowNorthArrow = northArrow };
            // Only the x/y projection block is changed, so the default and lat/lon rows show what
            // loading gives the untouched blocks.
            settings.ProjectionXYSettings.ShowGrid = true;
            settings.ProjectionXYSettings.TextScale = textScale;
            Save(file, settings.Serialize);
            var loaded = new QernelViewportFeatureSettings();
            Console.WriteLine("loaded: {0}", Load(file, loaded.Deserialize));
            Console.WriteLine("north arrow: {0}", loaded.ShowNorthArrow);
            // The dictionary only pairs a label with each settings block for printing.
            foreach (var entry in new Dictionary<string, QernelViewportFeatureSettingsProperties>
                { { "default", loaded.DefaultSettings }, { "lat/lon", loaded.ProjectionLatLonSettings }, { "x/y", loaded.ProjectionXYSettings } })
                Console.WriteLine("{0}: grid {1}, labels {2}, text scale {3}, {4} {5}", entry.Key, entry.Value.ShowGrid, entry.Value.ShowGridLabels,
                    entry.Value.TextScale, entry.Value.GridStyle, entry.Value.GridFormat);
        }

        /// <summary>The view state of a new context, then set to the inputs.</summary>
        private static void View(int width, int height, double lon, double lat, double scale)
        {
            var view = new ViewportController();
            // Printed before any assignment, to show a new controller's defaults.
            Console.WriteLine("new view: center {0}, scale 1:{1}, size {2}", view.Center, view.Scale, view.ViewSize);
            // Size, center and scale are set in that order; longitude goes to X and latitude to Y.
            view.ViewSize = new Size(width, height);
            view.Center = new Vertex(lon, lat);
            view.Scale = scale;
            Console.WriteLine("view: center {0}, scale 1:{1}, size {2}", view.Center, view.Scale, view.ViewSize);
        }

        /// <summary>Kernel start, contexts attached to displays, flush, release, shutdown.</summary>
        private static void Kernel(int displays)
        {
            // Instance is one shared object, and Initialize runs before any context is created.
            ContextManager kernel = ContextManager.Instance;
            kernel.Initialize();
            Console.WriteLine("initialized: status {0}", kernel.Status);
            var contexts = new List<MarinerContext>();
            // Each display gets its own context and a new Display; a count of zero or less creates
            // none.
            for (int i = 0; i < displays; i++)
            {
                MarinerContext context = kernel.CreateContext();
                context.Attach(new Display());
                contexts.Add(context);
            }
            Console.WriteLine("{0} contexts attached: status {1}", contexts.Count, kernel.Status);
            kernel.Flush();
            Console.WriteLine("flushed: status {0}", kernel.Status);
            // Every context is released before Dispose, in creation order.
            foreach (MarinerContext context in contexts)
                kernel.ReleaseContext(context);
            Console.WriteLine("released: status {0}", kernel.Status);
            kernel.Dispose();
            Console.WriteLine("shut down: status {0}", kernel.Status);
        }

        /// <summary>The caller's display surface, with its native display settings block.</summary>
        private sealed unsafe class Display : IRenderTarget
        {
            /// <summary>
            /// Allocated with Crt.malloc when the Display is created and handed back by n on every
            /// call.
            /// </summary>
            private readonly void* settings = Crt.malloc(4);

            public void* n()
            {
                return settings;
            }
        }
    }
}
