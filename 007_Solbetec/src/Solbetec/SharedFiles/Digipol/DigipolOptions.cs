/*
 * Holds the options for a Digipol run and writes them to and reads them from a binary stream. The
 * options cover the executable path, the area corners, iteration bounds, search and shape
 * parameters, the contour and iso files with their line tables, and a flag for contour Z values.
 * Serialize and Deserialize must keep the same field order, which starts with a marker string and
 * a version number. InitTempFiles fills a separate table of temporary file paths that share one
 * time-based stem; that table is not serialized. UseContours and UseIsos check both the file on
 * disk and the matching line table.
 */
using System;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.IO;
using System.Collections.Generic;
using Solbetec.Collections.Generic;
using Solbetec.Geometry;
using System.Runtime.InteropServices;
using System.Text;

namespace Solbetec.SharedFiles.Digipol
{
	public class DigipolOptions : IDisposable
	{
		#region Props

		/// <summary>
		/// Win32 call that writes the short form of a path into the supplied buffer. InitTempFiles
		/// uses it on older Windows versions.
		/// </summary>
		[DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)] 
		public static extern int GetShortPathName([MarshalAs(UnmanagedType.LPTStr)] string lpszLongPath, [MarshalAs(UnmanagedType.LPTStr)] StringBuilder lpszShortPath, uint cchBuffer); 

		private string _exePath;
		private Vertex _areaMinimum;
		private Vertex _areaMaximum;
		private int _minimumIterations;
		private int _maximumIterations;
		private int _searchDistance;
		private int _directionalDistance;
		private int _angleResolution;
		private int _convergence;
		private int _ellipseRatio;
		private string _contourFile;
		private string _isoFile;
		/// <summary>
		/// Maps an int key to a list of ints. Serialize writes it as the entry count, then for each
		/// entry the key, the list length and the list items.
		/// </summary>
		private SerializeableDictionary<int, List<int>> _contourLines;
		private SerializeableDictionary<int, List<int>> _isoLines;
		private bool _useContourZValues;
		/// <summary>
		/// Filled only by InitTempFiles and keyed by the kind of temporary file.
		/// </summary>
		private SerializeableDictionary<TempFileTypes, string> _tempFileNames;
		#endregion

		public DigipolOptions()
		{
			// The area corners start as Vertex.Empty and all tables start empty. The numeric
			// defaults are stored as given.
			_exePath = string.Empty;
			_areaMinimum = Vertex.Empty;
			_areaMaximum = Vertex.Empty;
			_minimumIterations = 1;
			_maximumIterations = 4;
			_searchDistance = 100;
			_directionalDistance = 50;
			_angleResolution = 32;
			_convergence = 10;
			_ellipseRatio = 5;
			_contourFile = string.Empty;
			_isoFile = string.Empty;
			_contourLines = new SerializeableDictionary<int, List<int>>();
			_isoLines = new SerializeableDictionary<int, List<int>>();
			_useContourZValues = false;
			_tempFileNames = new SerializeableDictionary<TempFileTypes, string>();
		}

		private void DisposeF()
		{ }

		private void DisposingResources()
		{ }

		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				DisposeF();
			}
			else
			{
				DisposingResources();
			}
		}

		/// <summary>
		/// Freies Speicher.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		public void Serialize(BinaryWriter writer)
		{
			// Layout: marker, version 1, exe path, minimum X and Y, maximum X and Y, the seven
			// ints, both file names, the Z flag, then the two line tables. Deserialize reads in
			// exactly this order, so any change must be made in both methods.
			writer.Write("DigipolOptions"); 
			writer.Write(1); // version
			
			writer.Write(_exePath);
			writer.Write(_areaMinimum.X);
			writer.Write(_areaMinimum.Y);
			writer.Write(_areaMaximum.X);
			writer.Write(_areaMaximum.Y);
			writer.Write(_minimumIterations);
			writer.Write(_maximumIterations);
			writer.Write(_searchDistance);
			writer.Write(_directionalDistance);
			writer.Write(_angleResolution);
			writer.Write(_convergence);
			writer.Write(_ellipseRatio);
			writer.Write(_contourFile);
			writer.Write(_isoFile);
			writer.Write(_useContourZValues);
			// For a table {3: [10, 20]} this writes 1, then 3, 2, 10, 20.
			writer.Write(_contourLines.Count);
			foreach (KeyValuePair<int, List<int>> kvp in _contourLines)
			{
				writer.Write(kvp.Key);
				writer.Write(kvp.Value.Count);
				for (int i = 0; i < kvp.Value.Count; i++)
				{
					writer.Write(kvp.Value[i]);
				}
			}
			writer.Write(_isoLines.Count);
			foreach (KeyValuePair<int, List<int>> kvp in _isoLines)
			{
				writer.Write(kvp.Key);
				writer.Write(kvp.Value.Count);
				for (int i = 0; i < kvp.Value.Count; i++)
				{
					writer.Write(kvp.Value[i]);
				}
			}
		}

		public bool Deserialize(BinaryReader reader)
		{
			// The marker is consumed even when it does not match, so after a false result the
			// reader has already moved past one string.
			string marker = reader.ReadString();
			if (marker.Equals("DigipolOptions"))
			{
				// The version is read to keep the stream aligned. The fields below are read the
				// same way whatever its value.
				int version = reader.ReadInt32();
				this._exePath = reader.ReadString();
				double min1 = reader.ReadDouble();
				double min2 = reader.ReadDouble();
				this._areaMinimum = new Vertex(min1, min2);
				double max1 = reader.ReadDouble();
				double max2 = reader.ReadDouble();
				this._areaMaximum = new Vertex(max1, max2);
				this._minimumIterations = reader.ReadInt32();
				this._maximumIterations = reader.ReadInt32();
				this._searchDistance = reader.ReadInt32();
				this._directionalDistance = reader.ReadInt32();
				this._angleResolution = reader.ReadInt32();
				this._convergence = reader.ReadInt32();
				this._ellipseRatio = reader.ReadInt32();
				this._contourFile = reader.ReadString();
				this._isoFile = reader.ReadString();
				this._useContourZValues = reader.ReadBoolean();
				
				// Existing entries are cleared first, so the table holds only what the stream
				// contains.
				this._contourLines.Clear();
				int contourLinesCount = reader.ReadInt32();
				for (int i = 0; i < contourLinesCount; i++)
				{
					int key = reader.ReadInt32();
					int count = reader.ReadInt32();
					List<int> keyList = new List<int>();
					for (int j = 0; j < count; j++)
					{
						keyList.Add(reader.ReadInt32());
					}
					this._contourLines.Add(key, keyList);
				}
				this._isoLines.Clear();
				int isoLinesCount = reader.ReadInt32();
				for (int i = 0; i < isoLinesCount; i++)
				{
					int key = reader.ReadInt32();
					int count = reader.ReadInt32();
					List<int> keyList = new List<int>();
					for (int j = 0; j < count; j++)
					{
						keyList.Add(reader.ReadInt32());
					}
					this._isoLines.Add(key, keyList);
				}
				return true;
			}
			return false;
		}
		
		public void InitTempFiles()
		{
			DateTime now = DateTime.Now;
			// At 14:05:09 the stem is "digipol_140509". Two calls within the same second produce
			// the same names.
			string filePart = string.Format("digipol_{0}", now.ToString("HHmmss"));
			string tempDir = Path.GetTempPath();

			// Digipol cannot handle paths with blanks
			if (Environment.OSVersion.Version.Major < 6)
			{
				// Only on Windows major versions below 6 is the temp directory replaced by its
				// short form, read into a 255-character buffer. Newer versions keep the long path.
				StringBuilder sb = new StringBuilder(255);
				GetShortPathName(tempDir, sb, 255);
				tempDir = sb.ToString();
			}

			// Clearing first lets InitTempFiles run more than once without adding a key that is
			// already present.
			_tempFileNames.Clear();
			// Each name is the stem joined to the temp directory plus an extension, for example
			// "digipol_140509.pts" for the points file.
			_tempFileNames.Add(TempFileTypes.Points, Path.Combine(tempDir, filePart) + ".pts");
			_tempFileNames.Add(TempFileTypes.Settings, Path.Combine(tempDir, filePart) + ".set");			
			_tempFileNames.Add(TempFileTypes.Contour, Path.Combine(tempDir, filePart) + ".cnt");			
			_tempFileNames.Add(TempFileTypes.Iso, Path.Combine(tempDir, filePart) + ".iso");			
			_tempFileNames.Add(TempFileTypes.Ascii, Path.Combine(tempDir, filePart) + ".asc");			
		}

        public enum TempFileTypes
		{
			Points,
			Settings,
			Contour,
			Iso,
			Ascii
		}

		#region Props

		public string ExePath
		{
			get { return _exePath; }
			set { _exePath = value; }
		}

		public Vertex AreaMinimum
		{
			get { return _areaMinimum; }
			set { _areaMinimum = value; }
		}

		public Vertex AreaMaximum
		{
			get { return _areaMaximum; }
			set { _areaMaximum = value; }
		}

		public int MinimumIterations
		{
			get { return _minimumIterations; }
			set { _minimumIterations = value; }
		}

		public int MaximumIterations
		{
			get { return _maximumIterations; }
			set { _maximumIterations = value; }
		}

		public int SearchDistance
		{
			get { return _searchDistance; }
			set { _searchDistance = value; }
		}

		public int DirectionalDistance
		{
			get { return _directionalDistance; }
			set { _directionalDistance = value; }
		}

		public int AngleResolution
		{
			get { return _angleResolution; }
			set { _angleResolution = value; }
		}

		public int Convergence
		{
			get { return _convergence; }
			set { _convergence = value; }
		}

		public int EllipseRatio
		{
			get { return _ellipseRatio; }
			set { _ellipseRatio = value; }
		}

		public string ContourFile
		{
			get { return _contourFile; }
			set { _contourFile = value; }
		}

		public string IsoFile
		{
			get { return _isoFile; }
			set { _isoFile = value; }
		}

		public SerializeableDictionary<int, List<int>> ContourLines
		{
			get { return _contourLines; }
			set { _contourLines = value; }
		}

		public SerializeableDictionary<int, List<int>> IsoLines
		{
			get { return _isoLines; }
			set { _isoLines = value; }
		}

		public bool UseContours
		{
			// True only when the contour file exists on disk and at least one contour line entry
			// is defined. An empty path gives false.
			get { return (System.IO.File.Exists(_contourFile) && _contourLines.Count > 0); }
		}

		public bool UseIsos
		{
			// Applies the same test to the iso file and the iso line table.
			get { return (System.IO.File.Exists(_isoFile) && _isoLines.Count > 0); }
		}

		public bool UseContourZValues
		{
			get { return this._useContourZValues; }
			set { this._useContourZValues = value; }
		}

		/// <summary>
		/// Get-only; callers read the paths after InitTempFiles has filled them.
		/// </summary>
		public SerializeableDictionary<TempFileTypes, string> TempFileNames
		{
			get { return _tempFileNames; }
		}
		#endregion
	}
}
