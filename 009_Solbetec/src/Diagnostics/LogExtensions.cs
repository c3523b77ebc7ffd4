using System.Diagnostics;

namespace Solbetec.Diagnostics
{
 /// <summary>
 /// Shorthands over ILog.LogEvent. Each method fixes one LogEventType, so callers choose the level
 /// by method name rather than by argument.
 /// </summary>
 public static class LogExtensions
 {
     /// <summary>
     /// Logs a critical error.
     /// </summary>
     /// <param name="message">The message.</param>
     public static void LogCriticalError(this ILog iLog, string message)
     {
         // Uses the two-argument LogEvent overload; with TraceSourceLog, this text is written
         // without format expansion, so braces need no escaping.
         iLog.LogEvent(LogEventType.Critical, message);
     }

     /// <summary>
     /// Logs a critical error.
     /// </summary>
     /// <param name="format">The format.</param>
     /// <param name="args">The arguments.</param>
     public static void LogCriticalError(this ILog iLog, string format, params object[] args)
     {
         // A call with no arguments after the format binds to the message overload instead of this
         // one, so its text is not treated as a format.
         iLog.LogEvent(LogEventType.Critical, format, args);
     }

     /// <summary>
     /// Logs an error.
     /// </summary>
     /// <param name="message">The message.</param>
     public static void LogError(this ILog iLog, string message)
     {
         iLog.LogEvent(LogEventType.Error, message);
     }

     /// <summary>
     /// Logs an error.
     /// </summary>
     /// <param name="format">The format.</param>
     /// <param name="args">The arguments.</param>
     public static void LogError(this ILog iLog, string format, params object[] args)
     {
         iLog.LogEvent(LogEventType.Error, format, args);
     }

     /// <summary>
     /// Logs a warning.
     /// </summary>
     /// <param name="message">The message.</param>
     public static void LogWarning(this ILog iLog, string message)
     {
         iLog.LogEvent(LogEventType.Warning, message);
     }

     /// <summary>
     /// Logs a warning.
     /// </summary>
     /// <param name="format">The format.</param>
     /// <param name="args">The arguments.</param>
     public static void LogWarning(this ILog iLog, string format, params object[] args)
     {
         iLog.LogEvent(LogEventType.Warning, format, args);
     }

     /// <summary>
     /// Logs information.
     /// </summary>
     /// <param name="message">The message.</param>
     public static void LogInformation(this ILog iLog, string message)
     {
         iLog.LogEvent(LogEventType.Information, message);
     }

     /// <summary>
     /// Logs information.
     /// </summary>
     /// <param name="format">The format.</param>
     /// <param name="args">The arguments.</param>
     public static void LogInformation(this ILog iLog, string format, params object[] args)
     {
         iLog.LogEvent(LogEventType.Information, format, args);
     }

     /// <summary>
     /// Logs debug information.
     /// </summary>
     /// <param name="message">The message.</param>
     public static void LogDebugInformation(this ILog iLog, string message)
     {
         // Debug is translated to Verbose by TraceSourceLog, so these entries pass only when its
         // Switch is set to Debug.
         iLog.LogEvent(LogEventType.Debug, message);
     }

     /// <summary>
     /// Logs debug information.
     /// </summary>
     /// <param name="format">The format.</param>
     /// <param name="args">The arguments.</param>
     public static void LogDebugInformation(this ILog iLog, string format, params object[] args)
     {
         iLog.LogEvent(LogEventType.Debug, format, args);
     }
 }
}
