/*
 * Logging contract: log a message, plain or formatted with arguments, at a given severity.
 */
namespace Solbetec.Diagnostics
{
	public interface ILog
	{
		void LogEvent( LogEventType eventType, string message );
		void LogEvent( LogEventType eventType, string format, params object[] args );
	}
}
