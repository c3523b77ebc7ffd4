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

        public void ShowHelp(string htmlPath)
        {
            string page = string.IsNullOrEmpty(htmlPath) ? Homepage : htmlPath;
            if (string.IsNullOrEmpty(page))
                return;
            try
            {
                bool unix = Environment.OSVersion.Platform == PlatformID.Unix;
                Process.Start(new ProcessStartInfo(unix ? "xdg-open" : page, unix ? "\"" + page + "\"" : "") { UseShellExecute = !unix });
            }
            catch (Exception ex)
            {
                Trace.WriteLine("No viewer for " + page + ": " + ex.Message);
            }
        }

        public void CloseClient()
        {
        }
    }
}
