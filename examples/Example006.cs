/*
 * Runs one of seven jobs against the p006 wrappers for photos and georeferenced images. The jobs
 * parse a date by culture name, read a world file and an image header, render a window of an image
 * into a PNG, watch a photo folder, scan a folder for its bounds and build an error message from a
 * code. Format turns a bounds object into text and prints "none" for null; the georef, scan and
 * render jobs use it. The render and watch jobs dispose the objects they create at the end.
 */
extern alias p006;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.Linq;
using System.Threading;
using DateParser = p006::DateParser;
using EcwErrorCode = p006::EcwErrorCode;
using EcwErrorInfo = p006::EcwErrorInfo;
using EcwException = p006::EcwException;
using FolderScanner = p006::FolderScanner;
using GeoBounds = p006::GeoBounds;
using ImageHandle = p006::ImageHandle;
using ImageInfoReader = p006::ImageInfoReader;
using PhotoFolderWatcher = p006::PhotoFolderWatcher;
using SearchOptions = p006::SearchOptions;
using WorldFileReader = p006::WorldFileReader;
using BitmapRenderer = p006::BitmapRenderer;

namespace Examples
{
    /// <summary>006_part (photos and ECW images): mono examples/bin/Examples.exe 006 JOB [inputs].</summary>
    public static class Example006
    {
        public static void Run(string[] args)
        {
            switch (args.Length > 0 ? args[0] : "")
            {
                case "date":
                    DateTime date;
                    // args[1] is a culture name and args[2] the text; a parsed date prints in one
                    // fixed invariant pattern, and anything else prints "not a date".
                    Console.WriteLine(DateParser.TryParseDate(args[1], args[2], out date) ? date.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) : "not a date");
                    break;
                case "georef":
                    var world = new WorldFileReader(args[1]);
                    Console.WriteLine("valid: {0}", world.IsValid);
                    // Origin and pixel size print through their own ToString, while the image size
                    // is split into width and height.
                    Console.WriteLine("origin: {0}  pixel size: {1}  image size: {2}x{3}", world.Origin, world.PixelSize, world.ImageSize.Width, world.ImageSize.Height);
                    Console.WriteLine("bounds: {0}", Format(world.Bounds));
                    break;
                case "ecwinfo":
                    var info = ImageInfoReader.ReadImageInfo(args[1]);
                    // The date pattern stops at minutes, so any seconds in the file time are not
                    // shown.
                    Console.WriteLine("{0} ({1}), written {2:yyyy-MM-dd HH:mm}", info.Description, info.SourceName, info.FileTime);
                    Console.WriteLine("x {0} .. {1}, y {2} .. {3}", info.MinimumX, info.MaximumX, info.MinimumY, info.MaximumY);
                    break;
                case "render":
                    Render(args);
                    break;
                case "watch":
                    Watch(args[1], int.Parse(args[2]));
                    break;
                case "scan":
                    // The scan uses default search options, and Format prints a null bounds as
                    // "none".
                    var scanner = new FolderScanner(args[1], new SearchOptions());
                    Console.WriteLine("valid: {0}  bounds: {1}", scanner.IsValid, Format(scanner.Bounds));
                    break;
                case "ecwerror":
                    // The code from args[1] is cast unchecked to the error info enum and paired
                    // with the general error code; only the resulting Message is printed.
                    Console.WriteLine(new EcwException(EcwErrorCode.EcwError, (EcwErrorInfo)int.Parse(args[1])).Message);
                    break;
                default:
                    Console.WriteLine("jobs: date CULTURE TEXT | georef IMAGE | ecwinfo FILE | render FILE OUT.png WIDTH HEIGHT [MINX MAXY MAXX MINY]");
                    Console.WriteLine("      watch FOLDER SECONDS | scan FOLDER | ecwerror CODE");
                    break;
            }
        }

        private static string Format(GeoBounds b)
        {
            // Prints x before y, with the minimum before the maximum in each.
            return b == null ? "none" : string.Format("x {0} .. {1}, y {2} .. {3}", b.GetMinimumX(), b.GetMaximumX(), b.GetMinimumY(), b.GetMaximumY());
        }

        /// <summary>Renders a window of an ECW image (the whole image by default) into a new PNG.</summary>
        private static void Render(string[] args)
        {
            var image = new ImageHandle();
            // Open reports failure by returning false, which ends the job with a message before
            // any bitmap is created.
            if (!image.Open(args[1]))
            {
                Console.WriteLine("can't open {0}", args[1]);
                return;
            }
            // The window is used only when all four values are given, that is, with nine or more
            // arguments; the inputs arrive as MINX MAXY MAXX MINY but are passed to GeoBounds in
            // the order MAXY, MINX, MINY, MAXX.
            GeoBounds window = args.Length > 8
                ? new GeoBounds(double.Parse(args[6], CultureInfo.InvariantCulture), double.Parse(args[5], CultureInfo.InvariantCulture), double.Parse(args[8], CultureInfo.InvariantCulture), double.Parse(args[7], CultureInfo.InvariantCulture))
                : image.GetBounds();
            // The bitmap size comes from args[3] and args[4], and the using block disposes the
            // bitmap after it has been saved.
            using (var bitmap = new Bitmap(int.Parse(args[3]), int.Parse(args[4])))
            {
                BitmapRenderer.RenderBitmap(image, bitmap, window);
                bitmap.Save(args[2], ImageFormat.Png);
                // The centre pixel is found by integer division; for example, a 101 by 50 bitmap
                // samples pixel (50, 25).
                Console.WriteLine("window {0} -> {1} ({2}x{3}), centre pixel {4}", Format(window), args[2], bitmap.Width, bitmap.Height, bitmap.GetPixel(bitmap.Width / 2, bitmap.Height / 2));
            }
            // The image is disposed after the bitmap has been saved and disposed.
            image.Dispose();
        }

        /// <summary>Lists the photos of a folder, then reports each change for some seconds.</summary>
        private static void Watch(string folder, int seconds)
        {
            var watcher = new PhotoFolderWatcher();
            // The folder is set before Photos is first read, so the first list comes from that
            // folder.
            watcher.FolderToWatch = folder;
            Console.WriteLine("photos: {0}", string.Join(", ", watcher.Photos.Select(p => p.Name)));
            // On each Changed event, the handler reads the watcher's whole photo list rather than
            // the event arguments.
            watcher.Changed += (s, e) => Console.WriteLine("changed: {0}", string.Join(", ", watcher.Photos.Select(p => p.Name)));
            // The calling thread blocks for the given number of seconds; changes reported in that
            // time are printed by the handler, and then the watcher is disposed.
            Thread.Sleep(seconds * 1000);
            watcher.Dispose();
        }
    }
}
