/*
 * Writes library log lines to System.Diagnostics.Trace, filtered by the "SolbetecNetTraceLevel"
 * trace switch from configuration.
 */
namespace Solbetec.IO.TCP
{
    using System.Diagnostics;

    internal class SolbetecNetLogger
    {

        private static TraceSwitch _traceLevel = new TraceSwitch("SolbetecNetTraceLevel", "");

        internal static void LogMessage(TraceLevel level, string msg)
        {
            // TraceLevel runs Off=0 up to Verbose=4, so with the switch at Warning (2) Error and
            // Warning lines are written and Info is dropped.
            Trace.WriteLineIf(level <= _traceLevel.Level, msg);
        }
    }
}
