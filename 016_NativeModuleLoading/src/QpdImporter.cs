/*
 * Builds sounding grids from processing settings and fills them from a QPD bathymetry file, a raw
 * DB side-scan file, or both. Import first reads the cell size and origin from the navigation
 * surface into fields that CreateGrid uses for every grid, so it must run before either import.
 * The QPD path makes one grid per settings item, or one shared grid when systems are stacked; the
 * raw DB path binds each system's channels to their grids. Every export reports through one shared
 * ProgressReporter, which Dispose releases.
 */
#define TRACE

using System;
using System.Collections.Generic;
using Solbetec.Geometry;
using Solbetec.QINSy.ProcessingSettings.QpdProcessor;
using Solbetec.SharedFiles.SoundingGrid;

public class QpdImporter : IDisposable
{
	private string _description;

	private QpdProcessorSettings _settings;

	private int _processedCount;

	private int _totalCount;

	private ProgressReporter _gridSession;

	private double _cellSize;

	private Vertex _origin;

	/// <summary>
	/// Each import path sets this before creating its grids, and CreateGrid passes it on, so QPD
	/// grids become bathymetry layers and raw DB grids side-scan layers.
	/// </summary>
	private SoundingGridLayerType _layerType;

	/// <summary>
	/// An importer for the settings. Progress of the imports goes to the trace, headed by the
	/// description.
	/// </summary>
	public QpdImporter(QpdProcessorSettings settings, string description)
	{
		_settings = settings;
		_description = description;
		_gridSession = new ProgressReporter();
		_gridSession.SetProgressChanged((sender, e) => global::System.Diagnostics.Trace.WriteLine(String.Format("{0}: {1}", _description, e.GetFormattedProgressInformation())));
	}

	/// <summary>
	/// Takes the cell size and origin from the navigation surface, then imports the QPD file and
	/// the raw DB, each when the settings name one. False when the surface gives no cell size or
	/// an import fails.
	/// </summary>
	public bool Import()
	{
		if (!LoadNavigationSurface())
		{
			return false;
		}
		// The raw DB import sits before result in the expression, so it still runs after a failed
		// QPD import; for example, QPD fails and DB succeeds gives false.
		bool result = String.IsNullOrEmpty(_settings.SurveyFile) || ImportQpd();
		return (String.IsNullOrEmpty(_settings.RawDbFile) || ImportRawDb()) && result;
	}

	private void Release()
	{
		ReleaseResources();
	}

	private void ReleaseResources()
	{
		IDisposable disposable = _gridSession;
		if (disposable != null)
		{
			disposable.Dispose();
		}
	}

	private bool ImportQpd()
	{
		BathymetrySession qpdFile = new BathymetrySession();
		String text = _settings.SurveyFile;
		_layerType = SoundingGridLayerType.Bathymetry;
		if (!qpdFile.Open(text))
		{
			global::System.Console.WriteLine(String.Format("QPD {0} could not be opened", new object[1] { text }));
			if (qpdFile != null)
			{
				((IDisposable)qpdFile).Dispose();
			}
			return false;
		}
		// Falls back to the current time when the audit log has no Create entry.
		DateTime date = DateTime.Now;
		// The data's date is when its audit log says it was created.
		AuditEntry header = AuditLogReader.ReadEntries(qpdFile).Find(entry => entry.Action == AuditEntry.AuditAction.Create);
		if (header != null)
		{
			date = header.TimeStart;
		}
		global::System.Diagnostics.Trace.WriteLine(String.Format("QPD {0} opened", new object[1] { text }));
		global::System.Diagnostics.Trace.WriteLine(String.Format("QPD {0} import start", new object[1] { text }));
		bool result = ((!_settings.StackSystems) ? ImportPerSystem(qpdFile, date) : ImportStacked(qpdFile, date));
		// Here the session is closed and then disposed; the failed-open branch above only disposes
		// it.
		qpdFile.Close();
		if (qpdFile != null)
		{
			((IDisposable)qpdFile).Dispose();
		}
		global::System.Diagnostics.Trace.WriteLine(String.Format("QPD {0} import end", new object[1] { text }));
		return result;
	}

	private bool ImportStacked(BathymetrySession qpdFile, DateTime date)
	{
		_totalCount = 1;
		string text = _settings.QtgFile;
		global::System.Collections.Generic.List<int> list = new global::System.Collections.Generic.List<int>();
		global::System.Collections.Generic.List<CallerSettingsItem>.Enumerator enumerator = _settings.Items.GetEnumerator();
		try
		{
			if (enumerator.MoveNext())
			{
				do
				{
					CallerSettingsItem current = enumerator.Current;
					// An empty QtgFile setting takes the path of the first item whose QTGFile is
					// non-empty; a null setting is never replaced.
					if (text == String.Empty)
					{
						text = current.QTGFile;
					}
					// Every item's system id goes into the one list, so a single Export call fills
					// the one grid with all systems.
					list.Add(current.QPDSystemId);
				}
				while (enumerator.MoveNext());
			}
		}
		finally
		{
			((global::System.IDisposable)enumerator).Dispose();
		}
		if (!CreateGrid(text))
		{
			global::System.Console.WriteLine(String.Format("Could not create grid {0}", new object[1] { text }));
			return false;
		}
		if (_settings.UsePreFilterFlags)
		{
			SoundingGridExporter.Export(qpdFile, text, date, list, _settings.PreFilterFlags, _gridSession);
		}
		else
		{
			SoundingGridExporter.Export(qpdFile, text, date, list, _gridSession);
		}
		return true;
	}

	private bool ImportPerSystem(BathymetrySession qpdFile, DateTime date)
	{
		_totalCount = _settings.Items.Count;
		global::System.Collections.Generic.List<CallerSettingsItem>.Enumerator enumerator = _settings.Items.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				CallerSettingsItem current = enumerator.Current;
				// Returns false at the first grid that cannot be created; grids already exported
				// for earlier items stay as they are.
				if (!CreateGrid(current.QTGFile))
				{
					global::System.Console.WriteLine(String.Format("Could not create grid {0}", new object[1] { current.QTGFile }));
					return false;
				}
				// A fresh one-element list per item limits each export to that item's system.
				global::System.Collections.Generic.List<int> list = new global::System.Collections.Generic.List<int>();
				list.Add(current.QPDSystemId);
				if (_settings.UsePreFilterFlags)
				{
					SoundingGridExporter.Export(qpdFile, current.QTGFile, date, list, _settings.PreFilterFlags, _gridSession);
				}
				else
				{
					SoundingGridExporter.Export(qpdFile, current.QTGFile, date, list, _gridSession);
				}
				_processedCount++;
			}
		}
		finally
		{
			((global::System.IDisposable)enumerator).Dispose();
		}
		return true;
	}

	private bool ImportRawDb()
	{
		string rawDbFile = _settings.RawDbFile;
		List<ChannelBinding> list = new List<ChannelBinding>();
		_layerType = SoundingGridLayerType.SideScan;
		// Progress counts one unit per system id, not per channel.
		_totalCount = _settings.QPDSystemIDs.Count;
		global::System.Collections.Generic.List<int>.Enumerator enumerator = _settings.QPDSystemIDs.GetEnumerator();
		try
		{
			CallerSettingsItem current;
			while (enumerator.MoveNext())
			{
				int current2 = enumerator.Current;
				list.Clear();
				using (global::System.Collections.Generic.IEnumerator<CallerSettingsItem> enumerator2 = _settings.GetItemsBySystemID(current2).GetEnumerator())
				{
					while (enumerator2.MoveNext())
					{
						current = enumerator2.Current;
						// Channels whose grid cannot be created are logged and skipped; the system
						// is still imported with the remaining bindings. Each system's import call
						// receives that system's bindings only.
						if (CreateGrid(current.QTGFile))
						{
							ChannelBinding channelBinding = new ChannelBinding();
							channelBinding.a(current.QPDChannelId);
							channelBinding.a(current.QTGFile);
							channelBinding.b(0);
							list.Add(channelBinding);
							continue;
						}
						global::System.Console.WriteLine(String.Format("Could not create grid {0}", new object[1] { current.QTGFile }));
					}
				}
				// The gain file stays empty unless enabled, and each clip range is 0.0 when its
				// flag is off; for example, UseClipRangePort false with ClipRangePort 12 still
				// passes 0.0.
				string gainFile = String.Empty;
				if (_settings.UseSidescanGainFile)
				{
					gainFile = _settings.SidescanGainFile;
				}
				double range = (_settings.UseClipRangeStarboard ? _settings.ClipRangeStarboard : 0.0);
				double range2 = (_settings.UseClipRangePort ? _settings.ClipRangePort : 0.0);
				// The port range is passed before the starboard range. The call is made even when
				// no channel of the system got a grid, in which case the binding list is empty.
				RawDbImporter.a(rawDbFile, gainFile, current2, range2, range, list, _gridSession);
				_processedCount++;
			}
		}
		finally
		{
			((global::System.IDisposable)enumerator).Dispose();
		}
		global::System.Diagnostics.Trace.WriteLine(String.Format("DB {0} import end", new object[1] { _settings.SurveyFile }));
		return true;
	}

	/// <summary>
	/// Uses the values from LoadNavigationSurface; for example, a surface resolution of 0.5 gives
	/// every grid 0.5 cells at that surface's origin, while a zero cell size returns false without
	/// touching the file.
	/// </summary>
	private bool CreateGrid(string gridFile)
	{
		double num = _cellSize;
		if (num == 0.0)
		{
			return false;
		}
		return SoundingGridCreator.CreateGrid(gridFile, num, _origin, false, _layerType);
	}

	private bool LoadNavigationSurface()
	{
		// Reset first so that a surface that fails to load leaves zero and the method returns
		// false.
		_cellSize = 0.0;
		SoundingGridDocument surfaceReader = new SoundingGridDocument();
		if (surfaceReader.LoadFileWithFlag(_settings.NavigationSurface))
		{
			_cellSize = surfaceReader.GetResolution(default(SoundingGridLevelOfDetail));
			SoundingGridInfo info;
			// If no info is available, _origin keeps its earlier value, which is the default on
			// the first call.
			if (surfaceReader.TryGetInfo(out info))
			{
				Vertex vertex = info.Origin;
				_origin = vertex;
			}
			surfaceReader.SetLocked();
			if (surfaceReader != null)
			{
				((IDisposable)surfaceReader).Dispose();
			}
		}
		// A surface that loads but reports zero resolution also counts as a failure.
		return _cellSize != 0.0;
	}

	[global::System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
	protected virtual void DisposeCore(bool disposing)
	{
		ReleaseResources();
	}

	public void Dispose()
	{
		DisposeCore(true);
		GC.SuppressFinalize(this);
	}
}
