/*
 * Writes an ArcInfo ASCII grid: six header lines from the given header, then the enumerator's Z
 * values, NumberOfColumns per line. Writing stops after NumberOfRows rows, even if more vertices
 * remain. Any exception is traced and reported as false, and a partly written file may be left
 * behind.
 */
using System.Diagnostics;
using System.IO;
using System.Reflection;

namespace Solbetec.File.Points
{
	public class ArcInfoPointsWriter
	{
		public static bool WriteFile(string filename, ArcInfoHeader header, Solbetec.Geometry.Vertex3DEnumerator enumerator)
		{
			try
			{
				using (StreamWriter sw = new StreamWriter(filename, false))
				{
					WriteHeader(header, sw);

					int columnCounter = 0;
					int rowCounter = 0;

					foreach (Solbetec.Geometry.Vertex3D vertex in enumerator)
					{
						// Values in a row are separated by one space; empty vertices are written
						// as NoDataValue.
						if (columnCounter > 0)
							sw.Write(' ');
						// Only vertices equal to Vertex3D.Empty become NoDataValue; every other
						// vertex writes its Z.
						if (vertex.Equals(Solbetec.Geometry.Vertex3D.Empty))
						{
							sw.Write(header.NoDataValue.ToString());
						}
						else
						{
							// "#.00" uses the current culture and drops a leading zero: 0.5 is
							// written as ".50" and 0 as ".00".
							sw.Write(vertex.Z.ToString("#.00"));
						}
						columnCounter++;

						if (columnCounter == header.NumberOfColumns)
						{
							columnCounter = 0;
							rowCounter++;
							// Breaking on the last row means the file ends without a trailing
							// newline.
							if (rowCounter == header.NumberOfRows)
								break;
							else
								sw.Write(sw.NewLine);
						}
					}
				}
			}
			catch (System.Exception e)
			{
				Trace.WriteLine(string.Format("{0} threw an exception", MethodBase.GetCurrentMethod().Name));
				Trace.WriteLine(e.Message);
				return false;
			}
			return true;
		}

		private static void WriteHeader(ArcInfoHeader header, StreamWriter streamWriter)
		{
			string line = "";

			line = "ncols        " + header.NumberOfColumns.ToString();
			streamWriter.WriteLine(line);

			line = "nrows        " + header.NumberOfRows.ToString();
			streamWriter.WriteLine(line);

			// Header numbers also use the current culture, so the decimal separator follows the
			// machine's settings.
			line = "xllcorner    " + header.Origin.X.ToString();
			streamWriter.WriteLine(line);

			line = "yllcorner    " + header.Origin.Y.ToString();
			streamWriter.WriteLine(line);

			line = "cellsize     " + header.CellSize.ToString();
			streamWriter.WriteLine(line);

			line = "nodata_value " + header.NoDataValue.ToString();
			streamWriter.WriteLine(line);
		}
	}
}
