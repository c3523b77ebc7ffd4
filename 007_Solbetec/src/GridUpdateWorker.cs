/*
 * Runs a grid update for one file as a background task. The constructor loads the file into a new
 * document, turns on the marquee, sets the caption and routes progress reports from its reporter
 * into the task's percent and value. Callers can attach a stage, extend the caption with
 * ReportStatus and lock the document with Finish. They learn about completion through
 * UpdateStatusSurfaceHandling, which OnCompleted raises.
 */
using System;
using System.IO;

public partial class GridUpdateWorker : BackgroundTask, IDisposable
{
	private EventHandler _UpdateStatusSurfaceHandling;
	private ProgressReporter _ResultHandler;
	private SoundingGridDocument _DataManager;
	private GridFillOperation _GridSelectStage;
	private int _StepCount;
	private bool _SaveLastFile;
	private string _FileName;

	public GridUpdateWorker(string fileName, bool saveLastFile)
	{
		this._FileName = fileName;
		this._DataManager = new SoundingGridDocument();
		// The file is loaded inside the constructor, so a load that throws stops construction of
		// the worker.
		this._DataManager.LoadFile(fileName);
		this._SaveLastFile = saveLastFile;
		this._StepCount = 0;
		this._GridSelectStage = null;
		this.SetMarquee(true);
		this._ResultHandler = new ProgressReporter();
		// Each progress report is forwarded to UpdateGridEventHandler.
		this._ResultHandler.SetProgressChanged(new ProgressReporter.ProgressCallback(this.UpdateGridEventHandler));
		this.SetCaption();
	}

	private void DisposeF()
	{
		DisposingResources();
	}
	private void DisposingResources()
	{
	}

	public GridFillOperation GridSelectStage
	{
		get { return this._GridSelectStage; }
		set { this._GridSelectStage = value; }
	}

	public override void OnCompleted()
	{
		RaiseCompleted(this, EventArgs.Empty);
	}

	public event EventHandler UpdateStatusSurfaceHandling
	{
		add { this._UpdateStatusSurfaceHandling += value; }
		remove { this._UpdateStatusSurfaceHandling -= value; }
	}

	protected void RaiseCompleted(object sender, EventArgs eventArgs)
	{
		// The delegate is copied to a local first, so the null check and the call see the same
		// handler list.
		EventHandler handler = this._UpdateStatusSurfaceHandling;
		if (handler != null)
			handler(sender, eventArgs);
	}

	public void Finish()
	{
		this._DataManager.SetLocked();
	}

	private void SetCaption()
	{
		this.SetCaption(string.Format("Update Grid: {0}", Path.GetFileNameWithoutExtension(this._FileName)));
	}
	public void ReportStatus(string paintValue)
	{
		// For a file "survey.grd" and status "50%" the caption reads "Update Grid: survey - 50%".
		this.SetCaption(string.Format("Update Grid: {0} - {1}", Path.GetFileNameWithoutExtension(this._FileName), paintValue));
	}
	private void UpdateGridEventHandler(object sender, ProgressEventArgs progressEventArgs)
	{
		this.ProgressPercent = (int) progressEventArgs.ActProgress;
		this.SetValue(progressEventArgs.ActValue);
	}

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
		else
		{
			DisposingResources();
		}
	}
	/// <summary>
	/// Releases through ReleaseResources(true), then tells the garbage collector that no finalizer
	/// needs to run for this object.
	/// </summary>
	public sealed override void Dispose()
	{
		ReleaseResources(true);
		GC.SuppressFinalize(this);
	}
}
