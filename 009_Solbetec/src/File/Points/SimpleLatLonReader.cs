using System;
using System.Collections.Generic;

using System.Diagnostics;

namespace Solbetec.File.Points
{
	using Solbetec.Geometry;

	/// <summary>
	/// Reads latitude, longitude and elevation lines and yields X = longitude, Y = latitude. The
	/// notation is chosen once, in the constructor, from the first line that starts with a number.
	/// </summary>
	public class SimpleLatLonReader : Solbetec.Geometry.Vertex3DEnumerator
	{
		private static char[] _separators = { ' ', ',', ';', ':', '\t' };
		private static char[] _hemispheres = { 'N', 'n', 'S', 's', 'E', 'e', 'W', 'w' };

		/// <summary>
		/// D degrees, M minutes, S seconds, h a hemisphere letter after its number, Z elevation.
		/// Token counts are 3, 5, 5, 7, 7 and 9.
		/// </summary>
		enum formats
		{
			formatDDZ,
			formatDhDhZ,
			formatDMDMZ,
			formatDMhDMhZ,
			formatDMSDMSZ,
			formatDMShDMShZ
		}

		string _fileName = string.Empty;
		System.IO.StreamReader _reader;
		Solbetec.Geometry.Vertex3D _current;
		
		formats _format;

		System.Diagnostics.TraceSwitch _level = new System.Diagnostics.TraceSwitch("PMTraceLevel", "");

		Dictionary<char, double> _signs = new Dictionary<char, double>();

		public SimpleLatLonReader(string fileName)
		{
			_fileName = fileName;
			// FindFormat throws for an unreadable or unrecognised file, so construction fails
			// before FillSignsMap runs.
			FindFormat();
			FillSignsMap();
		}
		
		private void FillSignsMap()
		{
			_signs.Add('N', 1.0);
			_signs.Add('n', 1.0);
			_signs.Add('E', 1.0);
			_signs.Add('e', 1.0);
			_signs.Add('S', -1.0);
			_signs.Add('s', -1.0);
			_signs.Add('W', -1.0);
			_signs.Add('w', -1.0);
		}

		private void FindFormat()
		{
			try
			{
				using (System.IO.StreamReader sr = new System.IO.StreamReader(_fileName))
				{
					// At most 1000 lines are scanned, and lines not starting with a number are
					// skipped. At end of file line is null, and the exception from Split is
					// rethrown below.
					int linesRead = 0;

					while (linesRead++ < 1000)
					{
						string line = sr.ReadLine();
						string[] strValues = line.Split(_separators, System.StringSplitOptions.RemoveEmptyEntries);
						double num;

						if (0 == strValues.Length)
							continue;

						// No culture is given, so the decimal separator follows the current
						// culture.
						if (double.TryParse(strValues[0], out num))
						{
							// The first token is read as a latitude, so it must lie within ±90.
							if ((num < -90.0) || (num > 90.0))
							{
								Trace.WriteLineIf(_level.TraceError, "Invalid Lat/Lon format, value " + num + " too large in: " + line + " of " + _fileName);
								throw new System.Exception("Invalid Lat/Lon format, value " + num + " too large in: " + line);
							}

							// 1 value for latitude and longitude (in degrees) and 1 for elevation
							if (3 == strValues.Length)
							{
								_format = formats.formatDDZ;
								break;
							}
							// 2 values for latitude and longitude and 1 for elevation
							if (5 == strValues.Length)
							{
								// Five tokens: a hemisphere letter in the second one means "52 N 4
								// E 10", otherwise "52 30 4 15 10" (degrees and minutes).
								if (-1 == strValues[1].LastIndexOfAny(_hemispheres))
								{
									_format = formats.formatDMDMZ;
									break;
								}
								_format = formats.formatDhDhZ;
								break;
							}
							// 2 values for latitude and longitude
							// N, E, S, W punctuation for latitude and longitude
							// and 1 for elevation
							if (7 == strValues.Length)
							{
								// 3 values for latitude and longitude (in degrees, minutes and seconds)
								// and 1 for elevation
								if (-1 == strValues[2].LastIndexOfAny(_hemispheres))
								{
									_format = formats.formatDMSDMSZ;
									break;
								}
								// 2 values for latitude and longitude (in degrees and minutes)
								// and 1 for elevation
								_format = formats.formatDMhDMhZ;
								break;

							}
							// 2 values for latitude and longitude
							// N, E, S, W punctuation for latitude and longitude
							// 3 values for latitude and longitude (in degrees, minutes and seconds)
							// and 1 for elevation
							if (9 == strValues.Length)
							{
								_format = formats.formatDMShDMShZ;
								break;
							}

							Trace.WriteLineIf(_level.TraceError, "Invalid Lat/Lon format (" + strValues.Length + ") in: " + line + " of " + _fileName);
							throw new System.Exception("Invalid Lat/Lon format (" + strValues.Length + ") in: " + line);
						}
					}

					if (linesRead > 999)
					{
						Trace.WriteLineIf(_level.TraceError, "No valid Lat/Lon format found in 1000 lines in: " + _fileName);
						throw new System.Exception("No valid Lat/Lon format found in 1000 lines");
					}
				}
			}
			catch (System.Exception e)
			{
				Trace.WriteLineIf(_level.TraceError, "Unknown exception in format determination: \n" + e.ToString());
				throw new System.Exception("Unknown exception in format determination: \n" + e.ToString());
			}
		}

		#region FileEnumerator Members
		
		public override Vertex3D CurrentVertex()
		{
			return _current;
		}

		public override bool MoveNext()
		{
			// First try to recreate reader if necessary
			if (_reader == null)
			{
				try
				{
					_reader = new System.IO.StreamReader(_fileName);
				}
				catch (System.Exception)
				{
					return false;
				}
			}

			string line;
			// Lines that ParseLine rejects are skipped; false only at end of file.
			while ((line = _reader.ReadLine()) != null)
			{
				if (ParseLine(line))
					return true;
			}

			return false;
		}

		public override void Reset()
		{
			if (_reader != null)
				_reader.Dispose();

			_reader = null;
		}
		
		#endregion

		private bool ParseLine(string line)
		{
			try
			{
				string[] strValues = line.Split(_separators, System.StringSplitOptions.RemoveEmptyEntries);
				// Lines whose first token is not a number, such as headers, are skipped.
				double lat;
				if (0 == strValues.Length || !double.TryParse(strValues[0], out lat))
					return false;

				double lon, temp, z, minutes, minutes1, minutes2, seconds2;
				switch (_format)
				{
					case formats.formatDDZ:	// latitude and longitude in degrees
						if ((double.TryParse(strValues[0], out lat)) &&
								(double.TryParse(strValues[1], out lon)) &&
								(double.TryParse(strValues[2], out z)))
						{
							_current = new Vertex3D(lon, lat, z);
							return true;
						}
						break;
					case formats.formatDhDhZ:			// latitude and longitude in degrees
															// N,E,S,W punctuation in p.e. 13N, not N13
						if ((double.TryParse(strValues[2], out lon)) &&
								(double.TryParse(strValues[4], out z)))
						{
							_current = new Vertex3D(lon, lat, z);
							// The letter sets the sign: S or W negates it. "52 N 4 W 10" gives X =
							// -4, Y = 52. A letter missing from _signs throws and is rethrown
							// below.
							_current.X *= _signs[strValues[3][0]];
							_current.Y *= _signs[strValues[1][0]];
							return true;
						}
						break;
					case formats.formatDMDMZ:			// latitude and longitude in degrees and minutes
						if ((double.TryParse(strValues[1], out temp)) &&
								(double.TryParse(strValues[2], out lon)) &&
								(double.TryParse(strValues[3], out minutes)) &&
								(double.TryParse(strValues[4], out z)))
						{
							// "52 30 4 15 10" gives Y = 52.5 and X = 4.25.
							_current = new Vertex3D(lon + (strValues[2][0] == '-' ? -minutes : minutes) / 60.0, lat + (strValues[0][0] == '-' ? -temp : temp) / 60.0, z);
							return true;
						}
						break;
					case formats.formatDMhDMhZ:		// latitude and longitude in degrees and minutes
															// N,E,S,W punctuation in p.e. 13N, not N13
						if ((double.TryParse(strValues[1], out temp)) &&
								(double.TryParse(strValues[3], out lon)) &&
								(double.TryParse(strValues[4], out minutes)) &&
								(double.TryParse(strValues[6], out z)))
						{
							_current = new Vertex3D(lon + minutes / 60.0, lat + temp / 60.0, z);
							_current.X *= _signs[strValues[5][0]];
							_current.Y *= _signs[strValues[2][0]];
							return true;
						}
						break;
					case formats.formatDMSDMSZ:	// latitude and longitude in degrees, minutes and seconds
						if ((double.TryParse(strValues[1], out temp)) &&
								(double.TryParse(strValues[2], out minutes1)) &&
								(double.TryParse(strValues[3], out lon)) &&
								(double.TryParse(strValues[4], out minutes2)) &&
								(double.TryParse(strValues[5], out seconds2)) &&
								(double.TryParse(strValues[6], out z)))
						{
							// "52 30 36 4 15 0 10" gives Y = 52 + 0.5 + 0.01 = 52.51 and X = 4.25.
							_current = new Vertex3D(lon + (strValues[3][0] == '-' ? -1 : 1) * (minutes2 / 60.0 + seconds2 / 3600.0), lat + (strValues[0][0] == '-' ? -1 : 1) * (temp / 60.0 + minutes1 / 3600.0), z);
							return true;
						}
						break;
					case formats.formatDMShDMShZ:	// latitude and longitude in degrees, minutes and seconds
															// N,E,S,W punctuation in p.e. 13N, not N13
						if ((double.TryParse(strValues[1], out temp)) &&
								(double.TryParse(strValues[2], out minutes1)) &&
								(double.TryParse(strValues[4], out lon)) &&
								(double.TryParse(strValues[5], out minutes2)) &&
								(double.TryParse(strValues[6], out seconds2)) &&
								(double.TryParse(strValues[8], out z)))
						{
							// The sign is applied after summing, so the whole angle flips.
							_current = new Vertex3D(lon + minutes2 / 60.0 + seconds2 / 3600.0, lat + temp / 60.0 + minutes1 / 3600.0, z);
							_current.X *= _signs[strValues[7][0]];
							_current.Y *= _signs[strValues[3][0]];
							return true;
						}
						break;
				}
			}
			catch (System.Exception)
			{
				Trace.WriteLineIf(_level.TraceError, "Error parsing line " + line + " as " + _format);
				throw new System.Exception("Error parsing line " + line + " as " + _format);
			}
			return false;
		}
	}
}
