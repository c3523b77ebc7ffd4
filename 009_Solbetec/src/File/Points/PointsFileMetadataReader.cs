/*
 * Reads a metadata block at the top of a points file. The first line must be exactly
 * "#[MetadataBegin]", followed by "#[key]value" lines up to "#[MetadataEnd]". FieldsFromFiles
 * merges the keys of all files without duplicates, in the order they are first seen.
 */
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace Solbetec.File.Points
{
	public class PointsFileMetadataReader
	{
		public static List<string> FieldsFromFiles(IEnumerable<string> files)
		{
			List<string> fields = new List<string>();

			foreach (string file in files)
			{
				Dictionary<string, string> dict = FromFile(file);

				foreach (KeyValuePair<string, string> pair in dict)
				{
					if (!fields.Contains(pair.Key))
						fields.Add(pair.Key);
				}
			}

			return fields;
		}

		public static Dictionary<string, string> FromFile(string fileName)
		{
			Dictionary<string, string> ret = new Dictionary<string, string>();

			try
			{
				using (StreamReader reader = new StreamReader(fileName))
				{
					string line = reader.ReadLine();
					// An empty file makes ReadLine return null, which throws here; the catch then
					// yields an empty dictionary.
					if (line.Equals("#[MetadataBegin]"))
					{
						while ((line = reader.ReadLine()) != null)
						{
							string key = string.Empty, value = string.Empty;
							if (line.Equals("#[MetadataEnd]"))
								break;
							// A repeated key makes Add throw, and the catch returns the pairs
							// collected up to that point.
							if (ParseMetadataLine(line, ref key, ref value))
								ret.Add(key, value);
						}
					}
				}
			}
			catch (System.Exception e)
			{
				System.Console.WriteLine("The file could not be read:");
				System.Console.WriteLine(e.Message);
			}
			return ret;
		}

		private static bool ParseMetadataLine(string line, ref string description, ref string value)
		{
			if (line.StartsWith("#["))
			{
				int num = line.IndexOf("]");
				if (-1 != num)
				{
					// Example: "#[Units]m" gives key "Units" and value "m"; the key ends at the
					// first ']'.
					description = line.Substring(2, num - 2);
					value = line.Substring(num + 1);
					return true;
				}
			}
			return false;
		}
	}
}
