/*
 * Checks the p006 photo and image code against small PNG files made in a per-test temporary
 * folder. It covers date parsing by culture name, bounds read from world files, ECW-style image
 * info and rendering, a folder watcher that keeps a list of photos, a scanner that joins the
 * bounds of georeferenced images, and ECW error messages. The Image helper draws a 40 by 20
 * picture and can write a world file beside it, so each expected bound follows from the file's six
 * values and that size. Dispose deletes the folder and everything in it after each test.
 */
extern alias p006;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;
using BitmapRenderer = p006::BitmapRenderer;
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

namespace Tests.Part006
{
    public class PhotosAndImagesTests : IDisposable
    {
        /// <summary>
        /// A fresh GUID in the name keeps each test's files apart, since xUnit makes a new instance
        /// for each test.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "part006-" + Guid.NewGuid().ToString("N"));

        public PhotosAndImagesTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        /// <summary>A 40x20 image, red on the left half and blue on the right, with a world file.</summary>
        private string Image(string name, string worldExtension, params double[] world)
        {
            string path = Path.Combine(folder, name);
            using (var bitmap = new Bitmap(40, 20))
            {
                using (var graphics = Graphics.FromImage(bitmap))
                {
                    graphics.Clear(Color.Red);
                    graphics.FillRectangle(Brushes.Blue, 20, 0, 20, 20);
                }
                bitmap.Save(path, ImageFormat.Png);
            }
            // Passing null as the extension writes no world file.
            if (worldExtension != null)
                File.WriteAllLines(Path.ChangeExtension(path, worldExtension), world.Select(v => v.ToString(System.Globalization.CultureInfo.InvariantCulture)));
            return path;
        }

        private static void AssertBounds(GeoBounds bounds, double minX, double maxX, double minY, double maxY)
        {
            // Expected values are given in the order minX, maxX, minY, maxY.
            Assert.Equal(new[] { minX, maxX, minY, maxY }, new[] { bounds.GetMinimumX(), bounds.GetMaximumX(), bounds.GetMinimumY(), bounds.GetMaximumY() });
        }

        [Fact]
        public void DatesParseUnderTheNamedCulture()
        {
            DateTime date;
            // en-US reads the month first and de-DE the day first, so 03 and 04 swap roles between
            // the two cultures.
            Assert.True(DateParser.TryParseDate("en-US", "03/04/2024", out date));
            Assert.Equal(new DateTime(2024, 3, 4), date);
            Assert.True(DateParser.TryParseDate("de-DE", "03.04.2024", out date));
            Assert.Equal(new DateTime(2024, 4, 3), date);
            Assert.False(DateParser.TryParseDate("en-US", "not a date", out date));
            // A failed parse leaves the out value at DateTime.MinValue.
            Assert.Equal(DateTime.MinValue, date);
        }

        [Fact]
        public void WorldFileGeoreferencesAnImage()
        {
            // World file values in their standard order: x pixel size, two rotation terms, y pixel
            // size (negative, as rows go down), then the x and y of the top-left pixel.
            string path = Image("photo.png", "tfw", 0.5, 0, 0, -0.5, 1000, 5000);
            var reader = new WorldFileReader(path);
            Assert.True(reader.IsValid);
            Assert.Equal(new Size(40, 20), reader.ImageSize);
            // Worked: x runs from 1000 to 1000 + 40 * 0.5 = 1020, and y from 5000 down to 5000 -
            // 20 * 0.5 = 4990.
            AssertBounds(reader.Bounds, 1000, 1020, 4990, 5000);

            // A world file with only five of its six lines is not valid.
            File.WriteAllLines(Path.ChangeExtension(path, "tfw"), new[] { "0.5", "0", "0", "-0.5", "1000" });
            Assert.False(new WorldFileReader(path).IsValid);
            // With no image file there are no bounds at all.
            Assert.Null(new WorldFileReader(Path.Combine(folder, "missing.png")).Bounds);
            // A world file beside an image that does not load gives no bounds of zero size.
            File.WriteAllText(path, "not an image");
            File.WriteAllLines(Path.ChangeExtension(path, "tfw"), new[] { "0.5", "0", "0", "-0.5", "1000", "5000" });
            Assert.False(new WorldFileReader(path).IsValid);
        }

        [Fact]
        public void EcwInfoAndRenderCoverTheImageExtent()
        {
            string path = Image("tile.png", "pgw", 10, 0, 0, -10, 1005, 5195);
            var info = ImageInfoReader.ReadImageInfo(path);
            Assert.Equal("tile.png", info.Description);
            // Here the world-file origin is taken as the centre of the top-left pixel. For x, 1005
            // - 10 / 2 = 1000 and 1000 + 40 * 10 = 1400. For y, 5195 + 5 = 5200 and 5200 - 20 * 10
            // = 5000.
            Assert.Equal(new[] { 1000.0, 1400, 5000, 5200 }, new[] { info.MinimumX, info.MaximumX, info.MinimumY, info.MaximumY });

            var image = new ImageHandle();
            Assert.True(image.Open(path));
            using (var bitmap = new Bitmap(40, 10))
            {
                // The right half of the image and as much again beyond it.
                Assert.True(BitmapRenderer.RenderBitmap(image, bitmap, new GeoBounds(5200, 1200, 5000, 1600)));
                // Columns 0 to 19 cover x 1200 to 1400, the blue half of the image.
                Assert.Equal(Color.Blue.ToArgb(), bitmap.GetPixel(5, 5).ToArgb());
                Assert.Equal(Color.Blue.ToArgb(), bitmap.GetPixel(19, 9).ToArgb());
                // Column 20 starts at x 1400, past the image, and is left fully transparent.
                Assert.Equal(0, bitmap.GetPixel(20, 5).A);
            }
            image.Dispose();

            File.WriteAllText(Path.Combine(folder, "broken.ecw"), "not an image");
            info = ImageInfoReader.ReadImageInfo(Path.Combine(folder, "broken.ecw"));
            // A file that does not load gives zero bounds rather than throwing.
            Assert.Equal(0, info.MaximumX);
        }

        [Fact]
        public void WatcherFollowsPhotosInTheFolder()
        {
            Image("a.png", null);
            // A text file that the watcher must leave out of the photo list.
            File.WriteAllText(Path.Combine(folder, "notes.txt"), "");
            var watcher = new PhotoFolderWatcher();
            int changes = 0;
            watcher.Changed += (s, e) => Interlocked.Increment(ref changes);
            // Setting the folder reads its photos at once.
            watcher.FolderToWatch = folder;
            Assert.Equal(new[] { "a.png" }, watcher.Photos.Select(p => p.Name));
            // Mono's watcher starts listening on a thread of its own, a moment after this call.
            Thread.Sleep(500);

            // Polls up to 100 times at 50 ms, five seconds in all, until the sorted, comma-joined
            // names match, then reports whether they do.
            Func<string, bool> waitFor = names =>
            {
                for (int i = 0; i < 100 && string.Join(",", watcher.Photos.Select(p => p.Name).OrderBy(n => n)) != names; i++)
                    Thread.Sleep(50);
                return string.Join(",", watcher.Photos.Select(p => p.Name).OrderBy(n => n)) == names;
            };
            // The upper-case JPG extension still counts as a photo.
            File.Copy(Path.Combine(folder, "a.png"), Path.Combine(folder, "b.JPG"));
            Assert.True(waitFor("a.png,b.JPG"));
            File.Move(Path.Combine(folder, "a.png"), Path.Combine(folder, "c.png"));
            Assert.True(waitFor("b.JPG,c.png"));
            Assert.Equal("c.png", watcher.Photos.Single(p => p.Name == "c.png").Description.Name);
            File.Delete(Path.Combine(folder, "b.JPG"));
            Assert.True(waitFor("c.png"));
            // Renaming to a non-image extension takes the photo off the list.
            File.Move(Path.Combine(folder, "c.png"), Path.Combine(folder, "c.txt"));
            Assert.True(waitFor(""));
            // Each of the four file operations raised at least one Changed event.
            Assert.True(changes >= 4);
            watcher.Dispose();
        }

        [Fact]
        public void LateWatcherEventsListNoPhotoThatIsGone()
        {
            // Events of a folder that is not watched, handed in as Mono hands them on: after the file changed again.
            string other = Path.Combine(folder, "other");
            Directory.CreateDirectory(other);
            var watcher = new PhotoFolderWatcher();
            watcher.FolderToWatch = folder;
            // Calls the watcher's private handler by name with a null sender and the given event
            // arguments.
            Action<string, object> raise = (handler, args) => typeof(PhotoFolderWatcher).GetMethod(handler, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(watcher, new[] { null, args });
            // A created event for a file that does not exist adds nothing.
            raise("OnFileCreated", new FileSystemEventArgs(WatcherChangeTypes.Created, other, "deleted.png"));
            Assert.Empty(watcher.Photos);
            File.WriteAllText(Path.Combine(other, "x.png"), "");
            raise("OnFileCreated", new FileSystemEventArgs(WatcherChangeTypes.Created, other, "x.png"));
            File.Move(Path.Combine(other, "x.png"), Path.Combine(other, "y.png"));
            raise("OnFileChanged", new FileSystemEventArgs(WatcherChangeTypes.Changed, other, "y.png"));
            // The changed event adds y.png, while x.png, which is not looked at again, stays in
            // the list.
            Assert.Equal(new[] { "x.png", "y.png" }, watcher.Photos.Select(p => p.Name));
            // RenamedEventArgs takes the new name before the old one, so this renames x.png to
            // y.png. The old name is dropped and y.png is kept once.
            raise("OnFileRenamed", new RenamedEventArgs(WatcherChangeTypes.Renamed, other, "y.png", "x.png"));
            Assert.Equal(new[] { "y.png" }, watcher.Photos.Select(p => p.Name));
            File.Delete(Path.Combine(other, "y.png"));
            // A rename from the deleted y.png to z.png, which does not exist, removes y.png and
            // adds nothing.
            raise("OnFileRenamed", new RenamedEventArgs(WatcherChangeTypes.Renamed, other, "z.png", "y.png"));
            Assert.Empty(watcher.Photos);
            watcher.Dispose();
        }

        [Fact]
        public void ScannerJoinsTheBoundsOfGeoreferencedImages()
        {
            // An empty folder holds no georeferenced image, so the scanner is not valid.
            Assert.False(new FolderScanner(folder, new SearchOptions()).IsValid);
            Image("west.png", "tfw", 1, 0, 0, -1, 0, 100);
            Image("east.png", "tfw", 1, 0, 0, -1, 500, 50);
            Image("plain.png", null);
            var scanner = new FolderScanner(folder, new SearchOptions());
            Assert.True(scanner.IsValid);
            // Worked: west covers x 0 to 40 and y 80 to 100, and east covers x 500 to 540 and y 30
            // to 50. plain.png has no world file and adds nothing, so the joined bounds are x 0 to
            // 540 and y 30 to 100.
            AssertBounds(scanner.Bounds, 0, 540, 30, 100);
        }

        [Fact]
        public void EcwErrorTextIsAddedOnlyForEcwErrors()
        {
            // With the ECW error code, the error text is added after the message; an exception
            // made from a message alone keeps that text unchanged.
            Assert.EndsWith("ECW Error: File not found", new EcwException(EcwErrorCode.EcwError, (EcwErrorInfo)86).Message);
            Assert.Equal("plain", new EcwException("plain").Message);
        }
    }
}
