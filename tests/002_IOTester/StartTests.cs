/*
 * Builds the main window with a temporary settings folder and checks its title, icon and menu
 * captions, the New Port shortcut and the toolbar buttons. It also checks the icon of a port
 * display and the caption of the about box. The splash screen shown while the window builds is
 * closed right after the constructor returns, so it does not stay open after the test.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using IOTester;
using Xunit;

namespace Tests.IOTester
{
    public class StartTests
    {
        [Fact]
        public void MainWindowHasItsMenusToolbarAndIcons()
        {
            // The settings folder goes under LocalAppData; here a temporary one.
            Environment.SetEnvironmentVariable("LocalAppData", Path.Combine(Path.GetTempPath(), "iotester-tests"));
            var form = new MainForm(null, null, null, null);
            SplashScreenThread.CloseSplashScreen();

            Assert.Equal("I/O Test Utility", form.Text);
            Assert.NotNull(form.Icon);
            Assert.Equal(new[] { "&File", "&Record", "Re&play", "P&ort", "&View", "&Window", "&Help" },
                form.MainMenuStrip.Items.Cast<ToolStripItem>().Select(item => item.Text));
            var newPort = (ToolStripMenuItem)((ToolStripMenuItem)form.MainMenuStrip.Items[0]).DropDownItems[0];
            Assert.Equal("&New Port...", newPort.Text);
            Assert.Equal(Keys.Control | Keys.N, newPort.ShortcutKeys);

            // MenuStrip and StatusStrip both derive from ToolStrip, so they are excluded to leave
            // the one toolbar.
            ToolStrip toolbar = form.Controls.OfType<ToolStrip>().Single(strip => !(strip is MenuStrip) && !(strip is StatusStrip));
            ToolStripButton[] buttons = toolbar.Items.OfType<ToolStripButton>().ToArray();
            // Every one of the 15 buttons must carry an image.
            Assert.Equal(15, buttons.Length);
            Assert.All(buttons, button => Assert.NotNull(button.Image));
            Assert.Contains(buttons, button => button.Text == "New Port");

            // Each form made here is disposed right after its check.
            using (var display = new Display(1))
                Assert.NotNull(display.Icon);
            using (var about = new AboutForm())
                Assert.Equal("About I/O Test Utility", about.Text);
        }
    }
}
