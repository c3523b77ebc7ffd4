/*
 * Exercises the library's Windows Forms helpers: saving and restoring a window's bounds, a splash
 * screen running on its own thread, help topics taken from HTML file names, and turning a 32-bit
 * bitmap into an 8-bit indexed one that can be saved as GIF. Waits for other threads go through
 * Temp.WaitFor, which polls a condition for up to five seconds.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Solbetec.Help;
using Solbetec.Images.Utils;
using Solbetec.Windows.Forms;
using Xunit;
using SplashScreen = global::Solbetec.Windows.Forms.SplashScreen;

namespace Tests.Solbetec
{
    public class FormsTests
    {
        [Fact]
        public void FormPlacementIsSavedAndRestored()
        {
            var bounds = new Rectangle(100, 120, 400, 300);
            // The second form is given only the same name, so its bounds can come only from what
            // LoadSettings finds for it.
            using (var form = new Form { Name = "Tests 009", StartPosition = FormStartPosition.Manual, Bounds = bounds })
            {
                form.Show();
                // Bounds are set again after Show, so the saved value is the asserted rectangle
                // even if showing moved the window.
                form.Bounds = bounds;
                FormPlacementSettings.Instance.SaveSettings(form);
            }
            using (var form = new Form { Name = "Tests 009" })
            {
                FormPlacementSettings.Instance.LoadSettings(form);
                form.Show();
                Assert.Equal(bounds, form.Bounds);
            }
        }

        [Fact]
        public void SplashScreenShowsStatusAndProgressAndClosesOnlyWhenAsked()
        {
            var splash = new SplashScreen(new Bitmap(320, 200));
            splash.SetSize(new Size(300, 180));
            // The splash runs its own message loop on a separate thread, so the reads of its
            // controls below go through Invoke to reach that thread.
            var thread = new Thread(splash.ShowSplashScreen);
            thread.Start();
            Assert.True(Temp.WaitFor(() => splash.IsHandleCreated && splash.Visible));
            splash.SetStatusTextColor(Color.Navy);
            splash.UpdateStatusText("Loading charts");
            splash.SetProgress(60);
            // The state joins size, label text, label colour name and progress value, so the
            // setters above should yield "{Width=300, Height=180} Loading charts Navy 60". WaitFor
            // retries it because the setters may take effect later on the splash thread.
            Func<string> state = () => (string)splash.Invoke(new Func<string>(() =>
                string.Join(" ", splash.Size, splash.Controls.OfType<Label>().Single().Text, splash.Controls.OfType<Label>().Single().ForeColor.Name, splash.Controls.OfType<ProgressBar>().Single().Value)));
            Assert.True(Temp.WaitFor(() => state() == "{Width=300, Height=180} Loading charts Navy 60"), state());
            // A plain Close must leave the splash visible; only CloseSplashScreen ends it, after
            // which the thread exits within five seconds and the form is disposed.
            splash.Invoke(new Action(splash.Close));
            Assert.True(splash.Visible);
            splash.CloseSplashScreen();
            Assert.True(thread.Join(5000));
            Assert.True(splash.IsDisposed);
        }

        private class Help : HelpManager
        {
            public Help(string folder) : base(folder, "home") { }
            public string Page(string topic) { return GetHelpTopicHtml(topic); }
        }

        [Fact]
        public void HelpTopicsComeFromTheHtmlFileNames()
        {
            string dir = Temp.Dir();
            foreach (var name in new[] { "Home_100000.html", "Tide-Correction_100200.html", "Notes_12.html" })
                File.WriteAllText(Path.Combine(dir, name), "<html/>");
            using (var help = new Help(dir))
            using (var button = new Button())
            {
                help.SetHelpTopic(button, "Tide Correction");
                Assert.Equal("Tide Correction", help.GetHelpTopic(button));
                // The lookup ignores case, and the space in the topic matches the hyphen in the
                // file name, so "tide correction" finds Tide-Correction_100200.html.
                Assert.Equal(Path.Combine(dir, "Tide-Correction_100200.html"), help.Page("tide correction"));
                Assert.Equal("", help.Page("notes"));
                help.ShowHelp(button);
            }
        }

        [Fact]
        public void GifReadyBitmapHasOneTransparentColour()
        {
            using (var image = new Bitmap(4, 1, PixelFormat.Format32bppArgb))
            {
                image.SetPixel(0, 0, Color.FromArgb(255, 200, 0, 0));
                image.SetPixel(1, 0, Color.FromArgb(100, 0, 0, 200));
                image.SetPixel(2, 0, Color.FromArgb(10, 0, 200, 0));
                image.SetPixel(3, 0, Color.FromArgb(255, 200, 0, 0));
                // With threshold 50, alpha 100 becomes opaque and alpha 10 transparent, giving
                // alphas 255, 255, 0, 255; the opaque red at x 3 keeps its exact colour.
                using (var gif = GifUtils.MakeSaveableAsGif(image, 50, 0, false))
                {
                    Assert.Equal(PixelFormat.Format8bppIndexed, gif.PixelFormat);
                    Assert.Equal(new[] { 255, 255, 0, 255 }, Enumerable.Range(0, 4).Select(x => (int)gif.GetPixel(x, 0).A));
                    Assert.Equal(Color.FromArgb(255, 200, 0, 0), gif.GetPixel(3, 0));
                    gif.Save(new MemoryStream(), ImageFormat.Gif);
                }
            }
            // A 24-bit bitmap, as loaded from a photo, keeps its opaque colours.
            using (var image = new Bitmap(3, 1, PixelFormat.Format24bppRgb))
            {
                for (int x = 0; x < 3; x++)
                    image.SetPixel(x, 0, Color.FromArgb(255, 200, 0, 0));
                using (var gif = GifUtils.MakeSaveableAsGif(image, 50, 0, false))
                    Assert.All(Enumerable.Range(0, 3), x => Assert.Equal(Color.FromArgb(255, 200, 0, 0), gif.GetPixel(x, 0)));
            }
        }
    }
}
