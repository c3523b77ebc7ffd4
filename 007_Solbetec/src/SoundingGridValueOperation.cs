/*
 * Value operation whose reference is another sounding grid, described by a settings object holding
 * file name, layer id and attribute. The level of detail is kept outside the settings, so it is
 * not among what SoundingGridRenderOptions writes for a SoundingGrid reference. The document and
 * reader start unset.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using Solbetec.SharedFiles.SoundingGrid;

public partial class SoundingGridValueOperation : Solbetec.Math.Operations.ValueOperation, System.ICloneable, System.IDisposable
{
	private SoundingGridValueOperationSettings _settings;

	private SoundingGridLevelOfDetail _levelOfDetail;

	private SoundingGridDocument _document;

	private GridReader _reader;

	public SoundingGridValueOperation()
	{
		this._settings = new SoundingGridValueOperationSettings();
		this._levelOfDetail = SoundingGridLevelOfDetail.Lowest;
		this._document = null;
		this._reader = null;
	}

	private void DisposeManaged()
	{
	}

	private void DisposeUnmanaged()
	{
	}

	protected override object GetSettings()
	{
		return this._settings;
	}

	protected override void SetSettings(object settings)
	{
		// Null or other-typed settings are replaced by defaults, so the pass-through properties
		// below never meet a null _settings.
		SoundingGridValueOperationSettings soundingGridValueOperationSettings = settings as SoundingGridValueOperationSettings;
		this._settings = soundingGridValueOperationSettings;
		if (soundingGridValueOperationSettings == null)
		{
			this._settings = new SoundingGridValueOperationSettings();
		}
	}

	public virtual object Clone()
	{
		// Shallow copy: the clone shares _settings, so setting FileName on it changes the original
		// too.
		return base.MemberwiseClone();
	}

	public string FileName
	{
		get
		{
			return this._settings.FileName;
		}
		set
		{
			this._settings.FileName = value;
		}
	}

	public int LayerId
	{
		get
		{
			return this._settings.LayerId;
		}
		set
		{
			this._settings.LayerId = value;
		}
	}

	public SoundingGridAttribute Attribute
	{
		get
		{
			return this._settings.Attribute;
		}
		set
		{
			this._settings.Attribute = value;
		}
	}

	public SoundingGridLevelOfDetail LevelOfDetail
	{
		get
		{
			return this._levelOfDetail;
		}
		set
		{
			this._levelOfDetail = value;
		}
	}

	[HandleProcessCorruptedStateExceptions]
	protected virtual void DisposeCore([MarshalAs(UnmanagedType.U1)] bool disposing)
	{
		if (disposing)
		{
			this.DisposeManaged();
		}
		else
		{
			this.DisposeUnmanaged();
		}
	}

	public void Dispose()
	{
		this.DisposeCore(true);
		GC.SuppressFinalize(this);
	}
}
