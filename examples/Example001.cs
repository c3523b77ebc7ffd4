/*
 * A command-line driver for the colour library that picks a job by its first argument and reads
 * the remaining arguments by position. Jobs print settings clones as XML, map values to colours,
 * render CSV grids to PNG, translate colour codes, and build colour bands and their legend.
 * Numbers parse with the invariant culture. Colours print by name or as ARGB hex through Name. A
 * job given too few arguments throws on the array index.
 */
extern alias p001;
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using p001::Solbetec.Colors;
using BitmapRenderer = p001::BitmapRenderer;
using ColorBand = p001::ColorBand;
using ColorBandList = p001::ColorBandList;
using ColorPalette = p001::ColorPalette;
using ColorRampMap = p001::ColorRampMap;
using NamedColorMapper = p001::NamedColorMapper;
using NativeRenderOptions = p001::NativeRenderOptions;
using RangeColorizer = p001::RangeColorizer;
using Grid = p001::ValueGrid<double>;
using ColorCode = p001::ColorCode;
using NativeBand = p001::cun.a;

namespace Examples
{
    /// <summary>001_Solbetec (Solbetec.Colors): mono examples/bin/Examples.exe 001 JOB [inputs].</summary>
    public static class Example001
    {
        /// <summary>
        /// With no arguments the switch sees the empty string and falls to the usage text in
        /// default.
        /// </summary>
        public static void Run(string[] args)
        {
            switch (args.Length > 0 ? args[0] : "")
            {
                case "palette":
                    // The loop calls GetNextColor once per iteration, so "palette 3" prints three
                    // successive colours.
                    for (int i = 0; i < int.Parse(args[1]); i++)
                        Console.WriteLine(Name(ColorPalette.GetNextColor()));
                    break;
                case "colorize-settings":
                    // The map file is the only optional argument and becomes the empty string when
                    // fewer than six arguments are given.
                    var colorize = new ColorizeSettings { MinimumValue = Number(args[1]), MaximumValue = Number(args[2]),
                        OverflowColorHtml = args[3], UnderflowColorHtml = args[4], ColorMapFile = args.Length > 5 ? args[5] : "" };
                    // The clone is printed rather than the original, so the XML shows only what
                    // Clone carries over.
                    Print(colorize.Clone());
                    break;
                case "light-settings":
                    Print(new ReflectionSettings { LightAzimuth = Number(args[1]), LightElevation = Number(args[2]),
                        Exageration = Number(args[3]), ColorItensity = Number(args[4]) }.Clone());
                    break;
                case "grey":
                    var grey = new RangeColorizer();
                    grey.SetRange(Number(args[1]), Number(args[2]));
                    grey.SetUnderflowColor(Color.Blue);
                    grey.SetOverflowColor(Color.Red);
                    PrintColors(grey.GetColor, args.Skip(3));
                    break;
                case "ramp":
                    // Colours and positions are parallel comma lists, for example "ramp 0 10
                    // #000000,#FFFFFF 0,1 5". The positions are narrowed to float, and the values
                    // to colour start at index 5.
                    var ramp = new ColorRampMap(args[3].Split(',').Select(ColorTranslator.FromHtml).ToArray(),
                        args[4].Split(',').Select(p => (float)Number(p)).ToArray());
                    ramp.SetRange(Number(args[1]), Number(args[2]));
                    PrintColors(ramp.GetColor, args.Skip(5));
                    break;
                case "named":
                    // Each code must be a ColorCode member name, otherwise Enum.Parse throws
                    // ArgumentException.
                    foreach (string code in args.Skip(1))
                        Console.WriteLine("{0}: {1}", code, Name(NamedColorMapper.ToNamedColor((ColorCode)Enum.Parse(typeof(ColorCode), code))));
                    break;
                case "render":
                    // A missing fourth argument passes null, which Render takes as a plain render
                    // without shading.
                    Render(args[1], args[2], args.Length > 3 ? args[3] : null);
                    break;
                case "bands":
                    // The values to colour start at index 4, after the band text and the range.
                    var bands = Bands(args[1]);
                    bands.SetRange(Number(args[2]), Number(args[3]));
                    bands.SetBelowColor(Color.Blue);
                    bands.SetAboveColor(Color.Red);
                    PrintColors(bands.GetColor, args.Skip(4));
                    break;
                case "legend":
                    Legend(Bands(args[1]), args[2], int.Parse(args[3]), int.Parse(args[4]), args[5]);
                    break;
                default:
                    Console.WriteLine("jobs: palette N | colorize-settings MIN MAX OVERFLOW UNDERFLOW [MAPFILE]");
                    Console.WriteLine("      light-settings AZIMUTH ELEVATION EXAGGERATION INTENSITY");
                    Console.WriteLine("      grey MIN MAX VALUE... | ramp MIN MAX COLOR,COLOR,... POS,POS,... VALUE...");
                    Console.WriteLine("      named CODE(a..p)... | render GRID.csv OUT.png [SHADES.csv]");
                    Console.WriteLine("      bands LOWER:UPPER:COLOR:COLOR;... MIN MAX VALUE... | legend BANDS OUT.png WIDTH HEIGHT BACKGROUND");
                    break;
            }
        }

        private static double Number(string text)
        {
            // The invariant culture makes "1.5" parse the same under any locale, so a comma can
            // only ever separate CSV values or list items.
            return double.Parse(text, CultureInfo.InvariantCulture);
        }

        private static string Name(Color color)
        {
            // Named colours print as their name, others as eight hex digits. For example,
            // Color.FromArgb(255, 255, 0, 0) is not a named colour and prints #FFFF0000.
            return color.IsNamedColor ? color.Name : string.Format("#{0:X8}", color.ToArgb());
        }

        private static void Print(object settings)
        {
            // The runtime type is serialized, so every public member of the actual settings class
            // appears. WriteLine then ends the line after the XML.
            new XmlSerializer(settings.GetType()).Serialize(Console.Out, settings);
            Console.WriteLine();
        }

        private static void PrintColors(Func<double, Color> colorOf, System.Collections.Generic.IEnumerable<string> values)
        {
            foreach (string value in values)
                Console.WriteLine("{0}: {1}", value, Name(colorOf(Number(value))));
        }

        /// <summary>A grid from a CSV file: one row a line, values separated by commas.</summary>
        private static double[,] ReadGrid(string file)
        {
            // Blank or whitespace-only lines are dropped. The lines "1,2,3" and "4,5,6" become a
            // 2x3 array.
            var rows = File.ReadAllLines(file).Where(l => l.Trim().Length > 0)
                .Select(l => l.Split(',').Select(Number).ToArray()).ToArray();
            // The width is taken from the first row: a shorter later row throws, and a longer one
            // has its extra values ignored. A file without a non-blank line throws at rows[0].
            var values = new double[rows.Length, rows[0].Length];
            for (int row = 0; row < rows.Length; row++)
                for (int column = 0; column < rows[0].Length; column++)
                    values[row, column] = rows[row][column];
            return values;
        }

        /// <summary>Grey-scales the grid over its own range; shaded by a second grid when given.</summary>
        private static void Render(string gridFile, string output, string shadesFile)
        {
            double[,] values = ReadGrid(gridFile);
            var colorizer = new RangeColorizer();
            // The range is the grid's own minimum and maximum, so the lowest value lands at the
            // range start and the highest at its end.
            colorizer.SetRange(values.Cast<double>().Min(), values.Cast<double>().Max());
            Bitmap bitmap = shadesFile == null
                ? BitmapRenderer.RenderColored(new Grid(values), colorizer, 1.0)
                : BitmapRenderer.RenderShaded(new Grid(values), new Grid(ReadGrid(shadesFile)), colorizer, 1.0, 100.0);
            bitmap.Save(output);
            Console.WriteLine("{0}x{1} -> {2}", bitmap.Width, bitmap.Height, output);
            // Every pixel is printed row by row, so the rendered colours can be checked as text.
            for (int y = 0; y < bitmap.Height; y++)
                Console.WriteLine(string.Join(" ", Enumerable.Range(0, bitmap.Width).Select(x => Name(bitmap.GetPixel(x, y)))));
        }

        /// <summary>Bands written LOWER:UPPER:LOWERCOLOR:UPPERCOLOR, separated by semicolons.</summary>
        private static unsafe ColorBandList Bands(string text)
        {
            var list = new ColorBandList();
            // "0:10:#000000:#FFFFFF" gives a band from 0 to 10 running from black to white. Only
            // R, G and B are copied, so any alpha in the colour text is dropped.
            foreach (string[] band in text.Split(';').Select(b => b.Split(':')))
            {
                Color lower = ColorTranslator.FromHtml(band[2]), upper = ColorTranslator.FromHtml(band[3]);
                var native = new NativeBand { Lower = Number(band[0]), Upper = Number(band[1]),
                    LowerRed = lower.R, LowerGreen = lower.G, LowerBlue = lower.B, UpperRed = upper.R, UpperGreen = upper.G, UpperBlue = upper.B };
                list.Add(new ColorBand(&native));
            }
            return list;
        }

        /// <summary>Draws the band legend into an image of the render options' size and background.</summary>
        private static void Legend(ColorBandList bands, string output, int width, int height, string background)
        {
            var options = new NativeRenderOptions { ImageSize = new Size(width, height), BackgroundColor = ColorTranslator.FromHtml(background) };
            // The options are set on the list before Draw, and the bitmap is then sized from the
            // same options.
            bands.RenderOptions = options;
            using (var bitmap = new Bitmap(options.ImageSize.Width, options.ImageSize.Height))
            {
                using (Graphics graphics = Graphics.FromImage(bitmap))
                    Console.WriteLine("drawn: {0}", bands.Draw(graphics, new Rectangle(Point.Empty, options.ImageSize)));
                bitmap.Save(output);
                Console.WriteLine("{0}x{1} -> {2}, {3} bands", bitmap.Width, bitmap.Height, output, bands.Count);
                for (int index = 0; index < bands.Count; index++)
                {
                    // Each band is sampled at the middle of an even slot, counted from the bottom.
                    // With height 100 and 4 bands, index 0 gives 100 - 0.5*25 = 87.5, so y = 87,
                    // and index 3 gives 12.5, so y = 12.
                    int y = (int)(height - (index + 0.5) * height / bands.Count);
                    Console.WriteLine("{0}..{1}: {2} at y={3}", bands[index].Lower, bands[index].Upper, Name(bitmap.GetPixel(width / 2, y)), y);
                }
            }
        }
    }
}
