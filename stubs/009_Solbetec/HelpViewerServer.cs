// Stand-in for the external help viewer (Solbetec.Help.HelpViewerServer, outside code that
// can't be had here): it opens each help page with the desktop's own viewer.
using System;
using System.Diagnostics;

namespace Solbetec.Help
{
    public class HelpViewerServer
    {
        /// <summary>The page shown when no topic is asked for.</summary>
        public string Homepage { get; set; }

        /// <summary>The page that was last handed to the desktop's viewer.</summary>
        public string LastShown { get; private set; }

        public void ShowHelp(string htmlPath)
        {
            LastShown = string.IsNullOrEmpty(htmlPath) ? Homepage : htmlPath;
            if (string.IsNullOrEmpty(LastShown))
                return;
            try
            {
                bool unix = Environment.OSVersion.Platform == PlatformID.Unix;
                Process.Start(new ProcessStartInfo(unix ? "xdg-open" : LastShown, unix ? "\"" + LastShown + "\"" : "") { UseShellExecute = !unix });
            }
            catch (Exception ex)
            {
                Trace.WriteLine("No viewer for " + LastShown + ": " + ex.Message);
            }
        }

        public void CloseClient()
        {
        }
    }
}
