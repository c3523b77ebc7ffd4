/*
 * Event data carrying a log message and its TraceEventType; both are fixed in the constructor and
 * exposed read-only.
 */
using System;
using System.Diagnostics;

public class LogEventArgs : EventArgs
{
	private string _message;

	private TraceEventType _eventType;

	public string Message
	{
		get
		{
			return this._message;
		}
	}

	public TraceEventType EventType
	{
		get
		{
			return this._eventType;
		}
	}

	public LogEventArgs(string message, TraceEventType eventType)
	{
		this._message = message;
		this._eventType = eventType;
	}
}
