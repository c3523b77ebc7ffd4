/*
 * Two test helpers show fixed message boxes: one with default options, and one with a Yes/No
 * choice, a warning icon and MessageBoxOptions.DefaultDesktopOnly. Showing both lets the way each
 * box sits beside the splash screen be compared.
 */
namespace Solbetec.Windows.Forms
{
    using System.Windows.Forms;

    public static class TestMessageBox
    {
        
        public static void ShowSimple()
        {
                    MessageBox.Show("TestMessageBox.ShowSimple(): This one is not on top if you run the pm standalone. It get's hidden behind the splashscreen.");
        }
        public static void ShowDefautlDesktopOnly()
        {
            // The Yes/No result is not used; only how the box is displayed matters here.
            MessageBox.Show("TestMessageBox.ShowDefautlDesktopOnly(): This one should always be on top.",
                "Title", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
        }
    }
}
