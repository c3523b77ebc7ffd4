/*
 * Holds the settings of a CAD value operation, a file name and a layer id, which FileName and
 * LayerId read and write through the settings object. SetSettings never leaves the field null, and
 * both dispose paths end in Release.
 */
using Solbetec.Cad.Utility;
using Solbetec.Math.Operations;
using System;

public partial class CadValueOperation : ValueOperation, ICloneable, IDisposable
{
	private CadValueOperationSettings settings;

	private Mesh mesh;

	private unsafe NativeOperation* operation;

	public unsafe CadValueOperation()
	{
		this.settings = new CadValueOperationSettings();
		this.mesh = null;
		this.operation = null;
	}

	private void Destroy()
	{
		this.Release();
	}

	protected override object GetSettings()
	{
		return this.settings;
	}

	protected override void SetSettings(object settings)
	{
		// Any object that is not a CadValueOperationSettings, null included, is replaced by fresh
		// default settings.
		CadValueOperationSettings settings2 = settings as CadValueOperationSettings;
		this.settings = settings2;
		if (settings2 == null)
		{
			this.settings = new CadValueOperationSettings();
		}
	}

	public virtual object Clone()
	{
		// The copy is shallow, so the clone and the original share one settings object, and a
		// FileName set on one shows in the other.
		return base.MemberwiseClone();
	}

	public string FileName
	{
		get
		{
			return this.settings.FileName;
		}
		set
		{
			this.settings.FileName = value;
		}
	}

	public int LayerId
	{
		get
		{
			return this.settings.LayerId;
		}
		set
		{
			this.settings.LayerId = value;
		}
	}

	[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
	protected virtual void Dispose21(bool disposing)
	{
		if (disposing)
		{
			this.Destroy();
		}
		else
		{
			this.Release();
		}
	}

	public void Dispose()
	{
		this.Dispose21(true);
		GC.SuppressFinalize(this);
	}
}
