/*
 * Kinds of file change, with None as the default zero value.
 */
using System.IO;

namespace Solbetec.File
{
	public enum FileMonitorChangeType
	{
		None,
		Created,
		Changed,
		Deleted
	}
}
