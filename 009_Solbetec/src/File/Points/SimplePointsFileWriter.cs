/*
 * Writes one "X,Y,Z" line per vertex using the invariant culture, a form SimplePointsFileReader
 * reads back. WriteFile truncates the file and AppendFile adds to its end. Any exception is
 * reported as false.
 */
using System.IO;

namespace Solbetec.File.Points
{
	public class SimplePointsFileWriter
	{
		public static bool WriteFile(string filename, Solbetec.Geometry.Vertex3DEnumerator enumerator)
		{
			try
			{
				using (StreamWriter writer = new StreamWriter(filename, false))
				{
					foreach (Solbetec.Geometry.Vertex3D vertex in enumerator)
					{
						writer.WriteLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0},{1},{2}", 
																	 vertex.X, vertex.Y, vertex.Z));
					}
				}
			}
			catch (System.Exception)
			{
				return false;
			}
			return true;
		}
		public static bool AppendFile(string filename, Solbetec.Geometry.Vertex3DEnumerator enumerator)
		{
			try
			{
				using (StreamWriter writer = new StreamWriter(filename, true))
				{
					foreach (Solbetec.Geometry.Vertex3D vertex in enumerator)
					{
						writer.WriteLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0},{1},{2}",
																	 vertex.X, vertex.Y, vertex.Z));
					}
				}
			}
			catch (System.Exception)
			{
				return false;
			}
			return true;
		}
	}
}
