/*
 * Reads an ArcInfo ASCII grid and yields one Vertex3D per cell, row by row, starting from the top
 * row. The constructor opens the file and parses the six header lines into Header. MoveNext then
 * reads values one character at a time, places each at its cell centre, and multiplies its Z by
 * ScaleFactor. Reset disposes the stream and zeroes the counters, so the next MoveNext reopens the
 * file and reads the header again. Open and header failures are traced rather than thrown.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.IO;
using System.Reflection;


namespace Solbetec.File.Points
{
	using Solbetec.Geometry;

	public class ArcInfoPointsReader : Solbetec.Geometry.Vertex3DEnumerator
	{
		string _fileName;
		/// <summary>
		/// Offset from a cell's corner to its centre; ReadHeader recomputes it as half of cellsize.
		/// </summary>
		double _halfCellSize = 0.5;
		Solbetec.Geometry.Vertex3D _current;
		int _currentColumn = 0;
		int _currentRow = 0;
		/// <summary>
		/// Applies to Z only; X and Y come from the header geometry.
		/// </summary>
		double _scaleFactor = 1.0;
		
		StreamReader _reader;

		System.Globalization.CultureInfo _cultureInfo;
		System.Globalization.NumberStyles _numberStyle;
	
		ArcInfoHeader _header;
		
		public double ScaleFactor
		{
			get { return _scaleFactor; }
			set { _scaleFactor = value; }
		}

		public ArcInfoHeader Header
		{
			get { return _header; }
		}

	
		public ArcInfoPointsReader(string fileName)
		{
			_fileName = fileName;
			_header = new ArcInfoHeader();
			// InvariantCulture is read-only, so a clone is taken; its NumberDecimalSeparator is
			// changed later in ReadHeader.
			_cultureInfo = System.Globalization.CultureInfo.InvariantCulture.Clone() as System.Globalization.CultureInfo;
			// Without AllowThousands, AllowExponent or whitespace flags, a token such as "1e5" or
			// "1,000" fails to parse.
			_numberStyle = System.Globalization.NumberStyles.AllowLeadingSign | System.Globalization.NumberStyles.AllowDecimalPoint;
			string dummy = "1.0";
			double testVal;
			if (!double.TryParse(dummy, _numberStyle, _cultureInfo, out testVal))
			{
				_cultureInfo.NumberFormat.NumberDecimalSeparator = ",";
			}

			// If this fails, the error is only traced, and Header keeps any values that were set
			// before the failure.
			try
			{
				_reader = new StreamReader(_fileName);
				ReadHeader();
			}
			catch (System.Exception e)
			{
				Trace.WriteLine(string.Format("{0} threw an exception", MethodBase.GetCurrentMethod().Name));
				Trace.WriteLine(e.Message);
			}
		}


		public override Solbetec.Geometry.Vertex3D CurrentVertex()
		{
			return _current;
		}

		public override bool MoveNext()
		{
			// First try to recreate reader if necessary
			if (_reader == null)
			{
				// Reached after Reset; ReadHeader consumes the header lines, so reading resumes at
				// the first cell value.
				try
				{
					_reader = new StreamReader(_fileName);
					ReadHeader();
				}
				catch (System.Exception e)
				{
					Trace.WriteLine(string.Format("{0} threw an exception", MethodBase.GetCurrentMethod().Name));
					Trace.WriteLine(e.Message);
					return false;
				}
			}

			// Every cell has been read once the row counter has passed the last row.
			if (_currentRow >= _header.NumberOfRows)
				return false;

			string line = string.Empty;
			int character;
			bool bSpaceFound = false;
			double value;
			
			// A value ends at a space, LF or the end of the file, and CR is dropped so CRLF files
			// read the same. Separators in a row, as before a line end, count as one.
			while (!bSpaceFound)
			{
				character = _reader.Read();
				switch (character)
				{
					// At end of file, a token that is still being built is yielded as the last
					// value; only an empty token ends the enumeration.
					case -1:
						if (line.Length == 0)
							return false;
						bSpaceFound = true;
						break;
					case 32:
					case 10:
						bSpaceFound = line.Length > 0;
						break;
					case 13:
						break;
					default:
						line += (char)character;
						break;
				}
			}

			// An empty token, which the loop above no longer gives, would yield Empty with Z set to
			// NoDataValue.
			if (string.IsNullOrEmpty(line))
			{
				_current = Solbetec.Geometry.Vertex3D.Empty;
				_current.Z = _header.NoDataValue;
			}
			else
			{
				if (double.TryParse(line, _numberStyle, _cultureInfo, out value))
				{
					// Example: origin (100, 200), cellsize 10, nrows 3, column 2, row 0 gives X =
					// 100 + 20 + 5 = 125 and Y = 200 + 30 - 5 = 225, the centre of a top-row cell.
					_current = new Solbetec.Geometry.Vertex3D(_header.Origin.X + _currentColumn * _header.CellSize + _halfCellSize,
																								_header.Origin.Y + (_header.NumberOfRows - _currentRow) * _header.CellSize - _halfCellSize,
																								_scaleFactor * value);
				}
				else
				{
					// An unparsable token still uses up a cell, so the positions of later values
					// stay aligned.
					_current = Vertex3D.Empty;
				}

				_currentColumn++;
				if (_currentColumn == _header.NumberOfColumns)
					SetupForNextRow();
			}

			return true;
		}

		/// <summary>
		/// Wraps the column back to 0 and moves down one row; the row check in MoveNext then ends
		/// the enumeration after the last row.
		/// </summary>
		private bool SetupForNextRow()
		{
			_currentColumn = 0;
			_currentRow++;
			return _currentRow < _header.NumberOfRows;
		}

		/// <summary>
		/// Reads exactly six "key value" lines in any order and lowercases the keys. A missing key
		/// throws KeyNotFoundException, and a repeated key makes Dictionary.Add throw.
		/// </summary>
		private void ReadHeader()
		{
			Dictionary<string, string> headerValues = new Dictionary<string, string>();
			int index;
			string line;
			string[] strValues;

			// Read 6 header values
			for (index = 0; index != 6; index++ )
			{
				line = _reader.ReadLine();
				if (null == line)
					throw new System.Exception("Invalid header");

				strValues = line.Split(new char[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
				if (strValues.Count() != 2)
					throw new System.Exception("Invalid header");

				headerValues.Add(strValues[0].ToLower(), strValues[1]);
			}

			_header.NumberOfColumns = System.Convert.ToInt32(headerValues["ncols"]);
			_header.NumberOfRows = System.Convert.ToInt32(headerValues["nrows"]);

			if ((_header.NumberOfColumns <= 0) || (_header.NumberOfRows <= 0))
				throw new System.Exception("Invalid header");

			// Setting this on the shared culture governs the parsing of yllcorner, cellsize and
			// every later cell value.
			_cultureInfo.NumberFormat.NumberDecimalSeparator = Solbetec.Format.Number.DecimalSeparatorCheck.GetSeparator(headerValues["xllcorner"]);

			double xll, yll;
			if (double.TryParse(headerValues["xllcorner"], _numberStyle, _cultureInfo, out xll) &&
					double.TryParse(headerValues["yllcorner"], _numberStyle, _cultureInfo, out yll))
			{
				_header.Origin = new Solbetec.Geometry.Vertex(xll, yll);
			}
			else
				throw new System.Exception("Invalid header");

			double cs;
			if (double.TryParse(headerValues["cellsize"], _numberStyle, _cultureInfo, out cs))
			{
				_header.CellSize = cs;
				_halfCellSize = 0.5 * cs;
			}
			else
				throw new System.Exception("Invalid header");

			// Convert.ToInt32 uses the current culture, and a fractional nodata_value throws.
			_header.NoDataValue = System.Convert.ToInt32(headerValues["nodata_value"]);
		}

		/// <summary>
		/// Does not clear _current, so CurrentVertex returns the last vertex until MoveNext is
		/// called again.
		/// </summary>
		public override void Reset()
		{
			if (_reader != null)
				_reader.Dispose();

			_reader = null;
			_currentColumn = 0;
			_currentRow = 0;
		}
	}
}
