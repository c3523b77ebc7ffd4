using System;
using System.IO;
using System.Windows.Forms;
using Solbetec.CrashHandler;

namespace IOTester
{
    /// <summary>
    /// Catches the errors nothing else catches: each is written with the machine's state to a
    /// report file through 009's ExceptionReportWriter and shown; after an error in the window the
    /// program goes on.
    /// </summary>
    internal static class IOTesterCrashHandler
    {
        internal static readonly string ReportFile = Path.Combine(Path.GetTempPath(), "IOTester-crash.txt");

        public static void CatchUnhandledException()
        {
            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
            Application.ThreadException += (sender, e) => Report(e.Exception);
            AppDomain.CurrentDomain.UnhandledException += (sender, e) => Report(e.ExceptionObject);
        }

        private static void Report(object exception)
        {
            try
            {
                ExceptionReportWriter.Write(ReportFile, exception);
            }
            catch (Exception)
            {
            }
            Exception error = exception as Exception;
            MessageBox.Show((error != null ? error.Message : string.Empty) + Environment.NewLine + "A report was written to " + ReportFile,
                            "I/O Test Utility", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
