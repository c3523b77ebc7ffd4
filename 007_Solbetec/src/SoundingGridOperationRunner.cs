/*
 * Holds the inputs for running layer operations on one layer of a sounding grid document: the
 * document, the layer index, a write-only operation list, an optional Cross vertex list, and a
 * progress reporter exposed as UpdateStatusArgs. Subscribers can listen on Changed, which
 * OnChanged raises with the sender and arguments it is given.
 */
using System;
using System.Xml.Schema;
using System.Xml.Serialization;
using Solbetec.Collections.Generic;
using Solbetec.Geometry;
using Solbetec.Formats;
using Solbetec.SharedFiles.SoundingGrid;

/// <summary>
///  SoundingGridOperationRunner-Klasse.
/// </summary>
public class SoundingGridOperationRunner : IDisposable
{
	#region Members

	private EventHandler								_Changed;
	private SoundingGridDocument						_DataManager;
	private int											_LayerIndex;
	private SoundingGridLayerOperationDefinitionContainer	_Operations;
	private VertexList									_Cross;
	private ProgressReporter							_ResultHandler;
	#endregion

	#region Constructors

	/// <summary>
	/// Initialisierung von SoundingGridOperationRunner.
	/// </summary>
	public SoundingGridOperationRunner(SoundingGridDocument dataManager, int layerIndex)
	{
		this._DataManager = dataManager;
		this._LayerIndex = layerIndex;
		// Cross and the operations stay null until the caller sets them.
		this._Cross = null;
		this._Operations = null;
		this._ResultHandler = new ProgressReporter();
	}
	#endregion

	#region Operations

	private void DisposeF()
	{ }
	/// <summary>
	/// Freies Speicher.
	/// </summary>
	[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
	protected virtual void ReleaseResources(bool disposing)
	{
		if (disposing)
		{
			DisposeF();
		}
	}

	public void Dispose()
	{
		ReleaseResources(true);
		GC.SuppressFinalize(this);
	}
	#endregion

	#region Properties

	public SoundingGridLayerOperationDefinitionContainer	Operations
	{
		// Write-only: the container can be assigned but not read back through this property.
		set { this._Operations = value; }
	}

	public VertexList						Cross
	{
		get { return this._Cross; }
		set { this._Cross = value; }
	}

	/// <summary>
	/// Eventhandling.
	/// </summary>
	public event EventHandler				Changed
	{
		add { this._Changed += value; }
		remove { this._Changed -= value; }
	}

	/// <summary>
	/// Eventauslösen.
	/// </summary>
	protected void OnChanged(object sender, EventArgs eventArgs)
	{
		// Copying the delegate first means the null check and the call use the same handler list.
		EventHandler handler = this._Changed;
		if (handler != null)
			handler(sender, eventArgs);
	}

	public ProgressReporter					UpdateStatusArgs
	{
		// Every call returns the same reporter instance, which the constructor creates once.
		get { return this._ResultHandler; }
	}
	#endregion
}
