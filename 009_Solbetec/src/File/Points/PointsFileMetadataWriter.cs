/*
 * Overwrites the file with a metadata block in the format PointsFileMetadataReader parses. An
 * empty dictionary writes nothing and leaves any existing file untouched.
 */
using System.Collections.Generic;
using System.IO;

namespace Solbetec.File.Points
{
	public class PointsFileMetadataWriter
	{
		public static void WriteMetadata(string filename, Dictionary<string, string> metadata)
		{
			if (metadata.Count > 0)
			{
				using (StreamWriter streamWriter = new StreamWriter(filename))
				{
					streamWriter.WriteLine("#[MetadataBegin]");
					foreach (KeyValuePair<string, string> pair in metadata)
					{
						streamWriter.WriteLine(string.Format("#[{0}]{1}", pair.Key, pair.Value));
					}
					streamWriter.WriteLine("#[MetadataEnd]");
				}
			}
		}
	}
}
