/*
 * Reads X Y Z points from a text file, one per line, with fields separated by space, comma,
 * semicolon, colon or tab. Lines that do not yield three numbers are skipped. The stream opens on
 * the first MoveNext, and Reset closes it so the next pass starts from the top.
 */
using System.IO;

namespace Solbetec.File.Points
{
	using Solbetec.Geometry;

	public class SimplePointsFileReader : Solbetec.Geometry.Vertex3DEnumerator
	{
		private static char [] _separators = {' ', ',', ';', ':', '\t'};

		string _fileName = string.Empty;
		System.IO.StreamReader _reader;
		Solbetec.Geometry.Vertex3D _current;
		/// <summary>
		/// Fixes '.' as the decimal point; a comma is always treated as a field separator, never as
		/// a decimal mark.
		/// </summary>
		System.Globalization.CultureInfo _cultureInfo = System.Globalization.CultureInfo.CreateSpecificCulture("en-US");
		System.Globalization.NumberStyles _numberStyle = System.Globalization.NumberStyles.AllowLeadingSign | System.Globalization.NumberStyles.AllowDecimalPoint;

		public SimplePointsFileReader(string fileName)
		{
			_fileName = fileName;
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
			string[] strValues = line.Split(_separators, System.StringSplitOptions.RemoveEmptyEntries);
			// Lines with fewer than three fields, such as headers or blank lines, are skipped, and
			// fields after the third are ignored. Example: "1.5;2,3" gives (1.5, 2, 3).
			if (strValues.Length < 3)
				return false;
			double x, y, z;
			if ((double.TryParse(strValues[0], _numberStyle, _cultureInfo, out x)) &&
					(double.TryParse(strValues[1], _numberStyle, _cultureInfo, out y)) &&
					(double.TryParse(strValues[2], _numberStyle, _cultureInfo, out z)))
			{
				_current = new Vertex3D(x, y, z);
				return true;
			}
			return false;
		}
	}
}
