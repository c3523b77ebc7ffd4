/*
 * Log severities, from Critical (value 0) down to Debug (value 4).
 */
using System.Reflection;

namespace Solbetec.Diagnostics
{
    [Obfuscation(Exclude=true, ApplyToMembers = true )]
	public enum LogEventType
	{
		Critical,
		Error,
		Warning,
		Information,
		Debug
	}
}
