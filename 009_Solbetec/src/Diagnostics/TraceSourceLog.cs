using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Solbetec.Diagnostics
{
 /// <summary>
 /// Simple trace logger which wraps a <see cref="TraceSource"/> instance.
 /// </summary>
 public class TraceSourceLog : ILog
 {
     /// <summary>
     /// Every event is written with id 0.
     /// </summary>
     private const int eventId = 0;
     private TraceSource traceSource;
     /// <summary>
     /// With the default level Error, Critical and Error events pass, and Warning and lower are
     /// filtered until Switch is changed.
     /// </summary>
     private LogEventType switchValue = LogEventType.Error;

     /// <summary>
     /// Initialises a new instance of the <see cref="TraceSourceLog"/> class.
     /// </summary>
     /// <param name="name">The source name.</param>
     public TraceSourceLog(string name)
     {
         traceSource = new TraceSource(name);
         // A new TraceSource comes with a default listener. Clearing it means nothing is written
         // until AddListener or AddListeners is called.
         traceSource.Listeners.Clear();

         SetSourceSwitchName();
     }

     /// <summary>
     /// Sets the name of switch used by the logger.
     /// </summary>
     private void SetSourceSwitchName()
     {
         if (traceSource != null)
         {
             // For example, a source named "App" gets the switch "AppSourceSwitch".
             string switchName = traceSource.Name + "SourceSwitch";

             // SourceSwitch parses the string as a SourceLevels name, so the names returned by
             // SourceSwitchValue must match that enum.
             traceSource.Switch = new SourceSwitch(switchName, SourceSwitchValue());
         }
     }

     /// <summary>
     /// Gets the source <see cref="SourceSwitch"/>.
     /// </summary>
     /// <returns>Returns the level of the source (<see cref="LogEventType"/>).</returns>
     private string SourceSwitchValue()
     {
         switch (switchValue)
         {
             case LogEventType.Critical:
                 return "Critical";
             case LogEventType.Error:
                 return "Error";
             case LogEventType.Warning:
                 return "Warning";
             case LogEventType.Information:
                 return "Information";
             case LogEventType.Debug:
                 // SourceLevels has no Debug member; Verbose is the level that lets every event
                 // through.
                 return "Verbose";
             default:
                 return "Error";
         }
     }

     /// <summary>
     /// Converts a <see cref="LogEventType"/> to a <see cref="TraceEventType"/>.
     /// </summary>
     /// <param name="eventType">Type of the event.</param>
     /// <returns></returns>
     private TraceEventType TranslateEventType(LogEventType eventType)
     {
         switch (eventType)
         {
             case LogEventType.Critical:
                 return TraceEventType.Critical;
             case LogEventType.Error:
                 return TraceEventType.Error;
             case LogEventType.Warning:
                 return TraceEventType.Warning;
             case LogEventType.Information:
                 return TraceEventType.Information;
             case LogEventType.Debug:
                 return TraceEventType.Verbose;
             default:
                 // Values outside the known set are logged as Error.
                 return TraceEventType.Error;
         }
     }

     public LogEventType Switch
     {
         get
         {
             return switchValue;
         }
         set
         {
             switchValue = value;

             // Each assignment builds a new SourceSwitch, so the new level takes effect on the
             // next event.
             SetSourceSwitchName();
         }
     }

     public TraceSource TraceSource
     {
         get
         {
             return traceSource;
         }
     }

     /// <summary>
     /// Logs an event to the trace source.
     /// </summary>
     /// <param name="eventType">Type of the event.</param>
     /// <param name="format">The format.</param>
     /// <param name="args">The arguments.</param>
     public void LogEvent(LogEventType eventType, string format, params object[] args)
     {
         // The format and args are combined by TraceSource, so literal braces in the format must
         // be doubled.
         TraceSource.TraceEvent(TranslateEventType(eventType), eventId, format, args);
     }

     /// <summary>
     /// Logs an event to the trace source.
     /// </summary>
     /// <param name="eventType">Type of the event.</param>
     /// <param name="message">The message.</param>
     public void LogEvent(LogEventType eventType, string message)
     {
         TraceSource.TraceEvent(TranslateEventType(eventType), eventId, message);
     }

     /// <summary>
     /// Adds a trace listener for the trace source.
     /// </summary>
     /// <param name="traceListener">The trace listener.</param>
     public void AddListener(TraceListener traceListener)
     {
         traceSource.Listeners.Add(traceListener);
     }

     /// <summary>
     /// Adds a collection of trace listeners for the trace source.
     /// </summary>
     /// <param name="traceListeners">The trace listeners.</param>
     public void AddListeners(TraceListener[] traceListeners)
     {
         traceSource.Listeners.AddRange(traceListeners);
     }

     /// <summary>
     /// Removes a trace listener for the trace source.
     /// </summary>
     /// <param name="traceListener">The trace listener.</param>
     public void RemoveListener(TraceListener traceListener)
     {
         traceSource.Listeners.Remove(traceListener);
     }

     /// <summary>
     /// Removes all trace listeners for the trace source.
     /// </summary>
     public void RemoveAllListeners()
     {
         traceSource.Listeners.Clear();
     }

     /// <summary>
     /// Flushes the trace source and calls the <see cref="TraceListener.Flush()"/>
     /// method of the collected <see cref="TraceListener"/> objects.
     /// </summary>
     public void Flush()
     {
         traceSource.Flush();
     }
 }
}
