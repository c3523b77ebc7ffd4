/*
 * Lists Name, Size and Time as ways of comparing files.
 */
using System.IO;

namespace Solbetec.File
{
	public enum FileComparerMethod
	{
		Name,
		Size,
		Time
	}
}
