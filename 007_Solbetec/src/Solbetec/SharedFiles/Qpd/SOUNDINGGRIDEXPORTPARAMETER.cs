/*
 * Holds the settings and plumbing for filling, exporting and indexing sounding grids.
 * GridFillOperation keeps the fill options and the target document or file; Begin or BeginFromFile
 * stores them and fixes the processing-day value before a subclass runs Fill, and GridAccumulator
 * adds export bounds. SoundingGridConversions maps layer configurations, attributes, detail levels
 * and bin properties to integer codes and indices. The native wrappers allocate objects through
 * Module1 and free them through a Dispose pattern that routes to Cleanup or Finalise.
 * QpdImportSettings tracks edits and is saved or loaded by QpdSettingsFile with binary
 * serialization limited to two types, while GridCreationTask reports progress and a caption.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using Solbetec.Geometry;
using Solbetec.SharedFiles.Qpd;
using Solbetec.SharedFiles.SoundingGrid;

/// <summary>
/// Base for grid fill jobs: callers set the options, call Begin or BeginFromFile, then Fill. Fill
/// reads the protected Document, Option and ProcessingDaysDecimal captured at that point.
/// </summary>
public abstract class GridFillOperation : IDisposable
{
	public enum AccessMode
	{
		Primary = 0,
		Secondary = 1
	}
	
	/// <summary>
	/// Set to Primary by the constructor. Subclasses may change it, and callers can read it only
	/// through Mode.
	/// </summary>
	protected AccessMode accessMode;
	
	private string _Filename;
	
	private SoundingGridDocument _Document;
	
	/// <summary>
	/// -1 until Begin or BeginFromFile stores the caller's option.
	/// </summary>
	private int _Option;
	
	private Entity _Entity;
	
	private SoundingGridFillWriteMode _SoundingGridFillWriteMode;
	
	private SoundingGridCellType _SoundingGridCellType;
	
	private ProgressReporter _Progress;
	
	private ExportWriter _Writer;
	
	private double _DepthScale;
	
	private DateTime _ProcessingDate;
	
	private int _ProcessingDays;
	
	private byte _QualityFlag;
	
	private bool _XYFilter;
	
	/// <summary>
	/// Derived from _ProcessingDate only inside Begin and BeginFromFile, so it keeps the value from
	/// the last Begin call.
	/// </summary>
	private double _ProcessingDaysDecimal;
	
	public abstract void Fill();
	
	public event EventHandler StatusChanged;
	
	/// <summary>
	/// Copies the delegate to a local first, so a handler removed on another thread between the
	/// null test and the call cannot cause a null invocation.
	/// </summary>
	protected void OnStatusChanged(object sender, EventArgs e)
	{
		var handler = this.StatusChanged;
		
		if (handler != null) {
			handler(sender, e);
		}
		
	}
	
	public event EventHandler<LogEventArgs> ProgressChanged;
	
	protected void OnProgressChanged(object sender, LogEventArgs e)
	{
		var handler = this.ProgressChanged;
		
		if (handler != null) {
			handler(sender, e);
		}
		
	}
	
	/// <summary>
	/// Defaults: merge writes over all cell types, no writer, depth scale 1.0, quality flag 1, XY
	/// filter off, and a processing date taken from the local clock at construction time.
	/// </summary>
	public GridFillOperation()
	{
		this._Option = -1;
		this._Entity = null;
		this._SoundingGridFillWriteMode = SoundingGridFillWriteMode.Merge;
		this._SoundingGridCellType = SoundingGridCellType.All;
		this._Progress = new ProgressReporter();
		this._Writer = null;
		this._DepthScale = 1.0;
		DateTime localDateTime = DateTime.Now;
		this._ProcessingDate = localDateTime;
		this._ProcessingDays = 0;
		this._QualityFlag = 1;
		this._XYFilter = false;
		this.accessMode = AccessMode.Primary;
	}
	
	private void Cleanup()
	{
	}
	
	private void Finalise()
	{
	}
	
	/// <summary>
	/// Stores the document before validating it, so Document holds the argument even when false is
	/// returned. It succeeds only for a non-null, valid, writable document, and only then are the
	/// option and processing-day value updated.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	public virtual bool Begin(SoundingGridDocument d, int o)
	{
		this._Document = d;
		if (d != null && d.IsValid() && !this._Document.IsReadOnly()) {
			this._Option = o;
			DateTime processingDate = this._ProcessingDate;
			// ProcessingDate has to be set before this call, because setting it later does not
			// change ProcessingDaysDecimal.
			this._ProcessingDaysDecimal = Time.DateTimeToNum1000Days(processingDate);
			return true;
		} else {
			return false;
		}
	}
	
	/// <summary>
	/// Always returns true. It stores the path and option but does not open or check the file, and
	/// it leaves any earlier Document in place.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	public virtual bool BeginFromFile(string p, int o)
	{
		this._Filename = p;
		this._Option = o;
		DateTime processingDate = this._ProcessingDate;
		this._ProcessingDaysDecimal = Time.DateTimeToNum1000Days(processingDate);
		return true;
	}
	
	public AccessMode Mode
	{
		get
		{
			return this.accessMode;
		}
	}
	
	public Entity Entity
	{
		get
		{
			return this._Entity;
		}
		set
		{
			this._Entity = value;
		}
	}
	
	public SoundingGridFillWriteMode FillWriteMode
	{
		get
		{
			return this._SoundingGridFillWriteMode;
		}
		set
		{
			this._SoundingGridFillWriteMode = value;
		}
	}
	
	public SoundingGridCellType CellType
	{
		get
		{
			return this._SoundingGridCellType;
		}
		set
		{
			this._SoundingGridCellType = value;
		}
	}
	
	/// <summary>
	/// Converts the cell-type filter into the byte codes it matches: All gives [0, 1], Empty gives
	/// [0], Filled gives [1] and Interpolated gives [4]. Any other value gives an empty list.
	/// </summary>
	public List<byte> CellTypeAsList
	{
		get
		{
			List<byte> list = new List<byte>();
			switch (this._SoundingGridCellType) {
				case SoundingGridCellType.All:
					list.Add(0);
					list.Add(1);
					break;
				case SoundingGridCellType.Empty:
					list.Add(0);
					break;
				case SoundingGridCellType.Filled:
					list.Add(1);
					break;
				case SoundingGridCellType.Interpolated:
					list.Add(4);
					break;
			}
			return list;
		}
	}
	
	public ProgressReporter Progress
	{
		get
		{
			return this._Progress;
		}
	}
	
	public ExportWriter Writer
	{
		get
		{
			return this._Writer;
		}
		set
		{
			this._Writer = value;
		}
	}
	
	public double DepthScale
	{
		get
		{
			return this._DepthScale;
		}
		set
		{
			this._DepthScale = value;
		}
	}
	
	public DateTime ProcessingDate
	{
		get
		{
			return this._ProcessingDate;
		}
		set
		{
			this._ProcessingDate = value;
		}
	}
	
	public int ProcessingDays
	{
		get
		{
			return this._ProcessingDays;
		}
		set
		{
			this._ProcessingDays = value;
		}
	}
	
	public byte QualityFlag
	{
		get
		{
			return this._QualityFlag;
		}
		set
		{
			this._QualityFlag = value;
		}
	}
	
	public bool XYFilter
	{
		[return: MarshalAs(UnmanagedType.U1)]
		get
		{
			return this._XYFilter;
		}
		[param: MarshalAs(UnmanagedType.U1)]
		set
		{
			this._XYFilter = value;
		}
	}
	
	public string Filename
	{
		get
		{
			return this._Filename;
		}
	}
	
	protected SoundingGridDocument Document
	{
		get
		{
			return this._Document;
		}
	}
	
	protected int Option
	{
		get
		{
			return this._Option;
		}
	}
	
	protected double ProcessingDaysDecimal
	{
		get
		{
			return this._ProcessingDaysDecimal;
		}
	}
	
	/// <summary>
	/// Disposing calls Cleanup and finalising calls Finalise. Both are empty in this class, so a
	/// derived override must chain to this method for any base teardown added later.
	/// </summary>
	[HandleProcessCorruptedStateExceptions]
	protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
	{
		if (disposing) {
			this.Cleanup();
		} else {
			this.Finalise();
		}
	}
	
	/// <summary>
	/// Suppresses finalisation once the managed teardown has run, so Finalise is not run a second
	/// time for this object.
	/// </summary>
	public void Dispose()
	{
		this.Dispose(true);
		GC.SuppressFinalize(this);
	}
}

public partial class GridAccumulator : GridFillOperation
{
	/// <summary>
	/// Adds export naming and X, Y and Z bounds to a fill operation. The bounds and code list start
	/// at zero or null and are not set by any member here.
	/// </summary>
	private string _ExportName;
	
	private string _HeaderFile;
	
	/// <summary>
	/// Separate from the base class option: Begin writes the base field, while the public Option
	/// below reads and writes only this one.
	/// </summary>
	private int _Option;
	
	private double _XMinPos;
	
	private double _XMaxPos;
	
	private double _YMinPos;
	
	private double _YMaxPos;
	
	private double _ZMinPos;
	
	private double _ZMaxPos;
	
	/// <summary>
	/// Unmanaged pointer that starts null; no member here allocates or frees it.
	/// </summary>
	private unsafe CodeList* _Codes;
	
	public unsafe GridAccumulator()
	{
		// If any initialiser throws, the flag stays false and the finally block disposes the base
		// part before the exception propagates.
		bool constructed = false;
		try {
			this._ExportName = string.Empty;
			this._HeaderFile = string.Empty;
			this._Option = -1;
			this._XMinPos = 0.0;
			this._XMaxPos = 0.0;
			this._YMinPos = 0.0;
			this._YMaxPos = 0.0;
			this._ZMinPos = 0.0;
			this._ZMaxPos = 0.0;
			this._Codes = null;
			constructed = true;
		}
		finally {
			if (!constructed) {
				base.Dispose(true);
			}
		}
	}
	
	private void Cleanup()
	{
	}
	
	private void Finalise()
	{
	}
	
	public string ExportName
	{
		get
		{
			return this._ExportName;
		}
		set
		{
			this._ExportName = value;
		}
	}
	
	/// <summary>
	/// Hides the protected base Option with a public one, so code that reaches this object through
	/// GridFillOperation sees a different value.
	/// </summary>
	public new int Option
	{
		get
		{
			return this._Option;
		}
		set
		{
			this._Option = value;
		}
	}
	
	/// <summary>
	/// Runs this class's teardown first, then the base teardown in a finally block, so the base
	/// still runs if Cleanup or Finalise throws.
	/// </summary>
	[HandleProcessCorruptedStateExceptions]
	protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
	{
		if (disposing) {
			try {
				this.Cleanup();
			}
			finally {
				base.Dispose(true);
			}
		} else {
			try {
				this.Finalise();
			}
			finally {
				base.Dispose(false);
			}
		}
	}
}

/// <summary>
/// Static mappings between grid enums and integer codes. Unlisted inputs fall back to 0 or Mean,
/// except bin properties, which throw.
/// </summary>
public class SoundingGridConversions
{
	/// <summary>
	/// Level16 to Lowest map to 1 through 5. Every other level, including the finest, returns 0.
	/// </summary>
	public static int ToLodIndex(SoundingGridLevelOfDetail lod)
	{
		switch (lod) {
			case SoundingGridLevelOfDetail.Level16:
				return 1;
			case SoundingGridLevelOfDetail.Level8:
				return 2;
			case SoundingGridLevelOfDetail.Level4:
				return 3;
			case SoundingGridLevelOfDetail.Level2:
				return 4;
			case SoundingGridLevelOfDetail.Lowest:
				return 5;
		}
		return 0;
	}
	
	/// <summary>
	/// Codes 1 to 4, 7 and 8 have fixed attributes. Any other code, such as 0, 5, 6 or a negative
	/// number, falls back to Mean.
	/// </summary>
	public static SoundingGridAttribute AttributeFromCode(int a)
	{
		switch (a) {
			case 1:
				return SoundingGridAttribute.Minimum;
			case 2:
				return SoundingGridAttribute.Maximum;
			case 3:
				return SoundingGridAttribute.Count;
			case 4:
				return SoundingGridAttribute.StandardDeviation;
			case 7:
				return SoundingGridAttribute.DateTime;
			case 8:
				return SoundingGridAttribute.Quality;
		}
		return SoundingGridAttribute.Mean;
	}
	
	/// <summary>
	/// Inverse of AttributeFromCode for its listed attributes. Mean and any unlisted value give 0,
	/// which AttributeFromCode turns back into Mean.
	/// </summary>
	public static int ToAttributeCode(SoundingGridAttribute a)
	{
		switch (a) {
			case SoundingGridAttribute.Count:
				return 3;
			case SoundingGridAttribute.StandardDeviation:
				return 4;
			case SoundingGridAttribute.Minimum:
				return 1;
			case SoundingGridAttribute.Maximum:
				return 2;
			case SoundingGridAttribute.DateTime:
				return 7;
			case SoundingGridAttribute.Quality:
				return 8;
		}
		return 0;
	}
	
	/// <summary>
	/// Gives a fixed index from 0 to 11 for each bin property. An unlisted value throws
	/// NotSupportedException and never gets a default.
	/// </summary>
	public static int ToBinPropertyIndex(SoundingGridBinProperty bp)
	{
		switch (bp) {
			case SoundingGridBinProperty.Flags:
				return 0;
			case SoundingGridBinProperty.Count:
				return 1;
			case SoundingGridBinProperty.SigmaX:
				return 2;
			case SoundingGridBinProperty.SigmaX2:
				return 3;
			case SoundingGridBinProperty.Minimum:
				return 4;
			case SoundingGridBinProperty.Maximum:
				return 5;
			case SoundingGridBinProperty.GridXMin:
				return 6;
			case SoundingGridBinProperty.GridXMax:
				return 7;
			case SoundingGridBinProperty.GridYMin:
				return 8;
			case SoundingGridBinProperty.GridYMax:
				return 9;
			case SoundingGridBinProperty.Quality:
				return 10;
			case SoundingGridBinProperty.Time:
				return 11;
		}
		throw new NotSupportedException(string.Format("Invalid BinProperty {0}", bp));
	}
	
	/// <summary>
	/// Each configuration adds attributes on top of the one before: Minimum has only Mean, and
	/// Complete has all seven. An unlisted configuration returns an empty list.
	/// </summary>
	public static List<SoundingGridAttribute> GetAttributes(SoundingGridLayerConfiguration lc)
	{
		List<SoundingGridAttribute> list = new List<SoundingGridAttribute>();
		switch (lc) {
			case SoundingGridLayerConfiguration.Minimum:
				list.Add(SoundingGridAttribute.Mean);
				break;
			case SoundingGridLayerConfiguration.Simple:
				list.Add(SoundingGridAttribute.Mean);
				list.Add(SoundingGridAttribute.Count);
				break;
			case SoundingGridLayerConfiguration.Standard:
				list.Add(SoundingGridAttribute.Mean);
				list.Add(SoundingGridAttribute.Count);
				list.Add(SoundingGridAttribute.StandardDeviation);
				break;
			case SoundingGridLayerConfiguration.Extended:
				list.Add(SoundingGridAttribute.Mean);
				list.Add(SoundingGridAttribute.Count);
				list.Add(SoundingGridAttribute.StandardDeviation);
				list.Add(SoundingGridAttribute.Minimum);
				list.Add(SoundingGridAttribute.Maximum);
				break;
			case SoundingGridLayerConfiguration.Complete:
				list.Add(SoundingGridAttribute.Mean);
				list.Add(SoundingGridAttribute.Count);
				list.Add(SoundingGridAttribute.StandardDeviation);
				list.Add(SoundingGridAttribute.Minimum);
				list.Add(SoundingGridAttribute.Maximum);
				list.Add(SoundingGridAttribute.DateTime);
				list.Add(SoundingGridAttribute.Quality);
				break;
		}
		return list;
	}
	
	/// <summary>
	/// Returns the richest configuration the list qualifies for, checking each pair on its own
	/// rather than as a chain. For example, {Mean, Count, Minimum} gives Simple because Maximum is
	/// missing, while {DateTime, Quality} alone gives Complete.
	/// </summary>
	public static SoundingGridLayerConfiguration GetConfiguration(List<SoundingGridAttribute> l)
	{
		SoundingGridLayerConfiguration lC = SoundingGridLayerConfiguration.Minimum;
		SoundingGridLayerConfiguration withCount;
		if (!l.Contains(SoundingGridAttribute.Count)) {
			withCount = lC;
		} else {
			withCount = SoundingGridLayerConfiguration.Simple;
		}
		lC = withCount;
		SoundingGridLayerConfiguration withDeviation;
		if (!l.Contains(SoundingGridAttribute.StandardDeviation)) {
			withDeviation = lC;
		} else {
			withDeviation = SoundingGridLayerConfiguration.Standard;
		}
		lC = withDeviation;
		// Minimum and Maximum must both be present to reach Extended, and either one alone leaves
		// lC unchanged.
		if (l.Contains(SoundingGridAttribute.Minimum)) {
			SoundingGridLayerConfiguration withExtremes;
			if (!l.Contains(SoundingGridAttribute.Maximum)) {
				withExtremes = lC;
			} else {
				withExtremes = SoundingGridLayerConfiguration.Extended;
			}
			lC = withExtremes;
		}
		// Same pairing rule for DateTime and Quality, and a match overrides any earlier result.
		if (l.Contains(SoundingGridAttribute.DateTime)) {
			SoundingGridLayerConfiguration withQuality;
			if (!l.Contains(SoundingGridAttribute.Quality)) {
				withQuality = lC;
			} else {
				withQuality = SoundingGridLayerConfiguration.Complete;
			}
			lC = withQuality;
		}
		return lC;
	}
	
	public SoundingGridConversions()
	{
	}
}

/// <summary>
/// Keeps a reference to the session. Disposal releases nothing here, because DisposeCore is empty.
/// </summary>
public class SourceTableHolder : IDisposable
{
	private BathymetrySession _Session;
	
	public SourceTableHolder(BathymetrySession session)
	{
		this._Session = session;
	}
	
	[HandleProcessCorruptedStateExceptions]
	protected virtual void DisposeCore([MarshalAs(UnmanagedType.U1)] bool cleanup)
	{
	}
	
	public void Dispose()
	{
		this.DisposeCore(true);
		GC.SuppressFinalize(this);
	}
}

public partial class NativeGridSurface : GridSurfaceBase, IDisposable
{
	/// <summary>
	/// Native surface that every shown method requires. Each one throws NullReferenceException
	/// while this pointer is null.
	/// </summary>
	private unsafe NativeSurface* _Surface;
	
	private void Cleanup()
	{
		this.Finalise();
	}
	
	public override unsafe void AddSample(Vertex3D v, double value)
	{
		if (this._Surface == null) {
			throw new NullReferenceException();
		}
		// Forwards all three coordinates and the value, with the last two arguments fixed at 0.0.
		Module1.AddSurfaceSample(this._Surface, v.X, v.Y, v.Z, value, 0.0, 0.0);
	}
	
	public override unsafe void AddPoint(Vertex3D v)
	{
		if (this._Surface == null) {
			throw new NullReferenceException();
		}
		Module1.AddSurfacePoint(this._Surface, v.X, v.Y, v.Z, 0.0, 0.0);
	}
	
	public override unsafe double GetTotal()
	{
		NativeSurface* surface = this._Surface;
		if (surface == null) {
			throw new NullReferenceException();
		}
		return Module1.GetSurfaceTotal(surface);
	}
	
	/// <summary>
	/// Looks up only by X and Y, and the vertex's Z is ignored.
	/// </summary>
	public override unsafe double GetValueAt(Vertex3D v)
	{
		NativeSurface* surface = this._Surface;
		if (surface == null) {
			throw new NullReferenceException();
		}
		double x = v.X;
		double y = v.Y;
		return Module1.GetSurfaceValueAt(surface, x, y);
	}
	
	public override unsafe double GetMinimum()
	{
		NativeSurface* surface = this._Surface;
		if (surface == null) {
			throw new NullReferenceException();
		}
		// Passes the fixed selector 0 to the native minimum query, while GetMaximum passes 2.
		return Module1.GetSurfaceMinimum(surface, 0);
	}
	
	public override unsafe double GetMaximum()
	{
		NativeSurface* surface = this._Surface;
		if (surface == null) {
			throw new NullReferenceException();
		}
		return Module1.GetSurfaceMaximum(surface, 2);
	}
	
	public override unsafe double GetSurfaceValue(Vertex3D v)
	{
		if (this._Surface == null) {
			throw new NullReferenceException();
		}
		// Also uses only X and Y, with a fixed third argument of 0.0, and goes through
		// EvaluateSurface rather than the value lookup.
		return Module1.EvaluateSurface(this._Surface, v.X, v.Y, 0.0);
	}
	
	public override unsafe int GetCount()
	{
		NativeSurface* surface = this._Surface;
		if (surface == null) {
			throw new NullReferenceException();
		}
		// Reads two ints at byte offsets 68 and 72, subtracts the first from the second and
		// divides by 352 using integer division. For example, values 0 and 7040 give 20, and a
		// remainder is dropped.
		return (*(int*)((byte*)surface + 68 + 4) - *(int*)((byte*)surface + 68)) / 352;
	}
	
	public override unsafe void Flush()
	{
		NativeSurface* surface = this._Surface;
		if (surface == null) {
			throw new NullReferenceException();
		}
		Module1.FlushSurface(surface);
	}
	
	/// <summary>
	/// Exposes the raw pointer so other code can pass it to Module1. The caller must not use it
	/// after disposal.
	/// </summary>
	public unsafe NativeSurface* Surface
	{
		get
		{
			return this._Surface;
		}
	}
	
	[HandleProcessCorruptedStateExceptions]
	protected virtual void DisposeCore([MarshalAs(UnmanagedType.U1)] bool cleanup)
	{
		if (cleanup) {
			this.Cleanup();
		} else {
			this.Finalise();
		}
	}
	
	public sealed override void Dispose()
	{
		this.DisposeCore(true);
		GC.SuppressFinalize(this);
	}
}

namespace Solbetec.SharedFiles.Qpd
{
	/// <summary>
	/// Import options for Qpd data. The [Serializable] attribute lets QpdSettingsFile store every
	/// field except _changed.
	/// </summary>
	[Serializable]
	public class QpdImportSettings : ICloneable, IDisposable
	{
		private List<int> _selectedSystems;
		
		private bool _usePreFilterFlags;
		
		private bool _ignoreFlaggedData;
		
		private uint _preFilterFlags;
		
		private bool _enabled;
		
		private bool _dirty;
		
		/// <summary>
		/// Not serialised, so an instance loaded from a file always starts with Changed false.
		/// </summary>
		[NonSerialized]
		private bool _changed;
		
		public QpdImportSettings()
		{
			this._selectedSystems = new List<int>();
			this._usePreFilterFlags = false;
			this._ignoreFlaggedData = false;
			this._preFilterFlags = 0;
			this._enabled = true;
			this._dirty = false;
			this._changed = false;
		}
		
		/// <summary>
		/// Replacing the list through this setter does not set _changed, unlike ClearSystems and
		/// AddSystem.
		/// </summary>
		public List<int> SelectedSystems
		{
			get
			{
				return this._selectedSystems;
			}
			set
			{
				this._selectedSystems = value;
			}
		}
		
		public bool UsePreFilterFlags
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return this._usePreFilterFlags;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				// Sets _changed only when the value really differs, so writing the same value
				// leaves Changed as it was. The other setters follow the same rule.
				if (this._usePreFilterFlags != value) {
					this._usePreFilterFlags = value;
					this._changed = true;
				}
			}
		}
		
		public bool IgnoreFlaggedData
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return this._ignoreFlaggedData;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				if (this._ignoreFlaggedData != value) {
					this._ignoreFlaggedData = value;
					this._changed = true;
				}
			}
		}
		
		public uint PreFilterFlags
		{
			get
			{
				return this._preFilterFlags;
			}
			set
			{
				if (this._preFilterFlags != value) {
					this._preFilterFlags = value;
					this._changed = true;
				}
			}
		}
		
		public bool Enabled
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return this._enabled;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				if (this._enabled != value) {
					this._enabled = value;
					this._changed = true;
				}
			}
		}
		
		public bool Dirty
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return this._dirty;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				// A change to Dirty also sets Changed, and once set, Changed stays true for the
				// life of the object.
				if (this._dirty != value) {
					this._dirty = value;
					this._changed = true;
				}
			}
		}
		
		public bool Changed
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return this._changed;
			}
		}
		
		/// <summary>
		/// Marks a change only if there was something to remove, so clearing an empty list leaves
		/// Changed false.
		/// </summary>
		public void ClearSystems()
		{
			if (this._selectedSystems.Count > 0) {
				this._selectedSystems.Clear();
				this._changed = true;
			}
		}
		
		/// <summary>
		/// Keeps the list free of duplicates. Adding a system number already present changes
		/// nothing and does not set Changed.
		/// </summary>
		public void AddSystem(int i)
		{
			if (!this._selectedSystems.Contains(i)) {
				this._selectedSystems.Add(i);
				this._changed = true;
			}
		}
		
		[return: MarshalAs(UnmanagedType.U1)]
		public bool ContainsSystem(int i)
		{
			return this._selectedSystems.Contains(i);
		}
		
		/// <summary>
		/// MemberwiseClone makes a shallow copy, so the clone and the original share one
		/// _selectedSystems list, and AddSystem on either one affects both.
		/// </summary>
		public virtual object Clone()
		{
			return this.MemberwiseClone();
		}
		
		[HandleProcessCorruptedStateExceptions]
		protected virtual void DisposeCore([MarshalAs(UnmanagedType.U1)] bool cleanup)
		{
		}
		
		public void Dispose()
		{
			this.DisposeCore(true);
			GC.SuppressFinalize(this);
		}
	}
	
}

public class QpdSettingsFile
{
	/// <summary>
	/// Returns null for any failure: a missing file, unreadable data, a root object that is not
	/// QpdImportSettings, or a type the binder refuses. The exception is caught and dropped.
	/// </summary>
	public static QpdImportSettings Load(string s)
	{
		QpdImportSettings qpdImportSetting = null;
		try {
			// FileShare.ReadWrite lets the file be opened while another handle is writing to it.
			using (Stream stream = File.Open(s, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)) {
				BinaryFormatter formatter = new BinaryFormatter();
				// Without this binder the formatter would resolve any type named in the stream.
				// With it, only the two type names accepted below can be loaded.
				formatter.Binder = new SettingsBinder();
				qpdImportSetting = formatter.Deserialize(stream) as QpdImportSettings;
			}
		}
		catch (Exception) {
		}
		return qpdImportSetting;
	}
	
	/// <summary>
	/// Overwrites or creates the file, and drops any exception silently, so the caller cannot tell
	/// whether the save worked.
	/// </summary>
	public static void Save(QpdImportSettings q, string s)
	{
		try {
			Stream stream = File.Open(s, FileMode.Create);
			new BinaryFormatter().Serialize(stream, q);
			stream.Close();
		}
		catch (Exception) {
		}
	}
	
	public QpdSettingsFile()
	{
	}
	
	private sealed class SettingsBinder : SerializationBinder
	{
		/// <summary>
		/// Matches on the full type name only and ignores the assembly name. Any other type throws
		/// SerializationException, which Load then turns into a null result.
		/// </summary>
		public override Type BindToType(string assemblyName, string typeName)
		{
			if (typeName == typeof(QpdImportSettings).FullName) {
				return typeof(QpdImportSettings);
			}
			if (typeName == typeof(List<int>).FullName) {
				return typeof(List<int>);
			}
			throw new SerializationException(string.Format("Unexpected type {0}", typeName));
		}
	}
}

public partial class GridCreationTask : BackgroundTask, IDisposable
{
	private ProgressReporter _Progress;
	
	private BathymetrySession _Session;
	
	private string _Filename;
	
	private string _Name;
	
	private object _DataSource;
	
	private Vertex _GridCenterPoint;
	
	private double _SubdivisionMultiplier;
	
	private List<int> _TidalStationNumbers;
	
	private uint _PreFilterFlags;
	
	private bool _UsePreFilterFlag;
	
	public GridCreationTask()
	{
		this._Filename = string.Empty;
		this._Name = string.Empty;
		Vertex vertex = new Vertex(0.0, 0.0);
		this._GridCenterPoint = vertex;
		this._SubdivisionMultiplier = 1.0;
		this._TidalStationNumbers = new List<int>();
		// All filter bits set by default. UsePreFilterFlag starts false, so the flags start
		// switched off.
		this._PreFilterFlags = uint.MaxValue;
		this._UsePreFilterFlag = false;
		this._DataSource = null;
		base.IsCancellable = true;
		this._Progress = new ProgressReporter();
		// Routes reporter updates into the task's percent and message through ProgressCreator.
		this._Progress.SetProgressChanged(new ProgressReporter.ProgressCallback(this.ProgressCreator));
		// Sets the caption at once; with the empty default filename it reads "Grid Creation: "
		// with nothing after it.
		this.InitGUIParameter();
	}
	
	private void Cleanup()
	{
		this.Finalise();
	}
	
	private void Finalise()
	{
	}
	
	public override void OnCompleted()
	{
		this.RaiseCompleted(this, EventArgs.Empty);
	}
	
	public string Filename
	{
		get
		{
			return this._Filename;
		}
		// Changing the file also rebuilds the caption, so the displayed name follows the latest
		// path.
		set
		{
			this._Filename = value;
			this.InitGUIParameter();
		}
	}
	
	public Vertex GridCenterPoint
	{
		get
		{
			return this._GridCenterPoint;
		}
		set
		{
			this._GridCenterPoint = value;
		}
	}
	
	public double SubdivisionMultiplier
	{
		get
		{
			return this._SubdivisionMultiplier;
		}
		set
		{
			this._SubdivisionMultiplier = value;
		}
	}
	
	public object DataSource
	{
		get
		{
			return this._DataSource;
		}
		set
		{
			this._DataSource = value;
		}
	}
	
	public uint PreFilterFlags
	{
		get
		{
			return this._PreFilterFlags;
		}
		set
		{
			this._PreFilterFlags = value;
		}
	}
	
	public bool UsePreFilterFlag
	{
		[return: MarshalAs(UnmanagedType.U1)]
		get
		{
			return this._UsePreFilterFlag;
		}
		[param: MarshalAs(UnmanagedType.U1)]
		set
		{
			this._UsePreFilterFlag = value;
		}
	}
	
	public List<int> TidalStationNumbers
	{
		get
		{
			return this._TidalStationNumbers;
		}
		set
		{
			this._TidalStationNumbers = value;
		}
	}
	
	public event EventHandler Completed;
	
	protected void RaiseCompleted(object sender, EventArgs e)
	{
		var handler = this.Completed;
		
		if (handler != null) {
			handler(sender, e);
		}
		
	}
	
	/// <summary>
	/// Casts to int, which drops the fraction, so 0.456 of completion shows as 45 percent and 0.999
	/// as 99.
	/// </summary>
	private void ProgressCreator(object sender, ProgressEventArgs e)
	{
		int percent = (int)(e.GetFractionOfCompletion() * 100.0);
		base.ProgressPercent = percent;
		base.SetProgressMessage(e.GetFormattedProgressInformation());
	}
	
	private void InitGUIParameter()
	{
		// Uses only the file name without folder or extension, so "survey.grd" gives the caption
		// "Grid Creation: survey".
		StringBuilder stringBuilder = new StringBuilder(string.Format("Grid Creation: {0}", Path.GetFileNameWithoutExtension(this._Filename)));
		base.SetCaption(stringBuilder.ToString());
	}
	
	[HandleProcessCorruptedStateExceptions]
	protected virtual void DisposeCore([MarshalAs(UnmanagedType.U1)] bool disposing)
	{
		if (disposing) {
			this.Cleanup();
		} else {
			this.Finalise();
		}
	}
	
	public sealed override void Dispose()
	{
		this.DisposeCore(true);
		GC.SuppressFinalize(this);
	}
}

public partial class SoundingGridExporter
{
	/// <summary>
	/// Convenience overload that exports with every pre-filter bit set and the caller's progress
	/// reporter.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	public static bool Export(BathymetrySession session, string filename, DateTime date, List<int> systems, ProgressReporter progress)
	{
		return Export(session, filename, date, systems, uint.MaxValue, progress);
	}
	
	[return: MarshalAs(UnmanagedType.U1)]
	public static bool Export(BathymetrySession session, string filename, DateTime date, List<int> systems)
	{
		// Passes a new reporter that no caller holds, so progress from this overload cannot be
		// observed.
		return Export(session, filename, date, systems, uint.MaxValue, new ProgressReporter());
	}
	
	[return: MarshalAs(UnmanagedType.U1)]
	public static bool Export(BathymetrySession session, string filename, DateTime date, List<int> systems, uint preFilterFlags)
	{
		return Export(session, filename, date, systems, preFilterFlags, new ProgressReporter());
	}
	
	public SoundingGridExporter()
	{
	}
}

public partial class NativeRegionChecker : IDisposable
{
	private SoundingGridDocument _Document;
	
	private unsafe RegionCheckerNative* _Memory;
	
	public unsafe NativeRegionChecker(SoundingGridDocument document)
	{
		this._Document = document;
		// Allocates 152 bytes and then builds the checker in place on the document's grid handle.
		RegionCheckerNative* memory = (RegionCheckerNative*)Module1.AllocateObject(152u);
		bool constructed = false;
		RegionCheckerNative* created;
		try {
			if (memory != null) {
				created = Module1.ConstructRegionChecker(memory, document.GridHandle.GetPointer());
				constructed = true;
			} else {
				// A failed allocation leaves _Memory null instead of throwing, so later calls must
				// handle a null checker.
				created = null;
				constructed = true;
			}
		}
		finally {
			// Only when ConstructRegionChecker throws does the flag stay false, and the raw block
			// is freed before the exception leaves the constructor.
			if (!constructed) {
				Module1.DeleteObject((void*)memory);
			}
		}
		this._Memory = created;
	}
	
	private void Cleanup()
	{
		this.Finalise();
	}
	
	/// <summary>
	/// Stops at the first vertex outside the region. An empty sampler returns true.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	public bool ContainsAll(GridSamplerBase l)
	{
		foreach (Vertex3D vertex in l) {
			if (!this.ContainsPoint(vertex)) {
				return false;
			}
		}
		return true;
	}
	
	[HandleProcessCorruptedStateExceptions]
	protected virtual void DisposeCore([MarshalAs(UnmanagedType.U1)] bool cleanup)
	{
		if (cleanup) {
			this.Cleanup();
		} else {
			this.Finalise();
		}
	}
	
	public void Dispose()
	{
		this.DisposeCore(true);
		GC.SuppressFinalize(this);
	}
}

public partial class NativeGridIndex : IDisposable
{
	private SoundingGridDocument _Document;
	
	private unsafe GridIndexNative* _Memory;
	
	public unsafe NativeGridIndex(SoundingGridDocument document, int option, SoundingGridLevelOfDetail lod)
	{
		this._Document = document;
		// Allocates 200 bytes and builds the index in place from the document's grid handle, the
		// option and the detail level cast to int.
		GridIndexNative* memory = (GridIndexNative*)Module1.AllocateObject(200u);
		bool constructed = false;
		GridIndexNative* created;
		try {
			if (memory != null) {
				created = Module1.ConstructGridIndex(memory, document.GridHandle.GetPointer(), option, (int)lod);
				constructed = true;
			} else {
				created = null;
				constructed = true;
			}
		}
		finally {
			if (!constructed) {
				Module1.DeleteObject((void*)memory);
			}
		}
		this._Memory = created;
	}
	
	private void Cleanup()
	{
		this.Finalise();
	}
	
	/// <summary>
	/// Runs the native destructor and then frees the block, in that order. A null pointer from a
	/// failed allocation skips both steps.
	/// </summary>
	private unsafe void Finalise()
	{
		GridIndexNative* memory = this._Memory;
		if (memory != null) {
			Module1.DestroyGridIndex(memory);
			Module1.DeleteObject((void*)memory);
		}
	}
	
	[return: MarshalAs(UnmanagedType.U1)]
	public bool ContainsAll(GridSamplerBase l)
	{
		foreach (Vertex3D vertex in l) {
			if (!this.ContainsPoint(vertex)) {
				return false;
			}
		}
		return true;
	}
	
	public unsafe int ColumnCount
	{
		get
		{
			// Reads an int at byte offset 148 of the native index with no null test, so it needs a
			// successfully constructed index. RowCount reads offset 152 the same way.
			return *(int*)((byte*)this._Memory + 148);
		}
	}
	
	public unsafe int RowCount
	{
		get
		{
			return *(int*)((byte*)this._Memory + 152);
		}
	}
	
	[HandleProcessCorruptedStateExceptions]
	protected virtual void DisposeCore([MarshalAs(UnmanagedType.U1)] bool cleanup)
	{
		// Disposing and finalising both end in Finalise, because Cleanup only forwards to it.
		if (cleanup) {
			this.Cleanup();
		} else {
			this.Finalise();
		}
	}
	
	public void Dispose()
	{
		this.DisposeCore(true);
		GC.SuppressFinalize(this);
	}
}
