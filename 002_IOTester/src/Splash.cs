using Solbetec.Windows.Forms;

namespace IOTester
{
    /// <summary>
    /// The start-up splash: 009's SplashScreen with the program's title. Creating it hands it to
    /// SplashScreenThread, whose thread shows it until the main window has loaded.
    /// </summary>
    public class Splash : SplashScreen
    {
        public Splash() : base(null)
        {
            this.Text = "I/O Test Utility";
            this.UpdateStatusText("I/O Test Utility is starting...");
            SplashScreenThread.splash = this;
        }
    }

    public static class SplashScreenThread
    {
        internal static Splash splash;

        /// <summary>
        /// The splash thread's start: runs the splash's message loop until it is closed.
        /// </summary>
        public static void ShowSplashScreen()
        {
            Splash screen = splash;
            if (screen != null)
                screen.ShowSplashScreen();
        }

        /// <summary>
        /// Called on the main window's thread; the splash closes on its own thread.
        /// </summary>
        public static void CloseSplashScreen()
        {
            Splash screen = splash;
            splash = null;
            if (screen == null)
                return;
            if (screen.IsHandleCreated)
                screen.CloseSplashScreen();
            else
                screen.Shown += (sender, e) => screen.CloseSplashScreen();
        }
    }
}
