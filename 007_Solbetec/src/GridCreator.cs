/*
 * Runs grid creation as a cancellable background task. It holds the input file name, origin and
 * cell size, and passes progress from its ProgressReporter on to the task's percent, message and
 * Progress event. The constructor wires the reporter's callback first and sets the caption from
 * the file name; setting FileName sets the caption again. When the base task reports completion
 * through OnCompleted, Completed fires with this object as sender.
 */
using System;
using System.IO;

using Solbetec.Geometry;

public partial class GridCreator : BackgroundTask, IDisposable
{
  public delegate void ProgressHandler(object s, ProgressEventArgs e);

  private EventHandler _completed;
  private ProgressHandler _progress;
  private ProgressReporter _progressController;
  private GridSource _gridSource;
  private string _fileName;
  private string _outputFileName;
  private object _tag;
  private Vertex _origin;
  private double _cellSize;

  public event EventHandler Completed
  {
    add { _completed += value; }
    remove { _completed -= value; }
  }

  protected void RaiseCompleted(object s, EventArgs e)
  {
    // Copying the delegate to a local first means a handler removed on another thread between the
    // null check and the call cannot leave a null delegate to invoke.
    EventHandler handler = _completed;
    if (handler != null)
      handler(s, e);
  }

  public event ProgressHandler Progress
  {
    add { _progress += value; }
    remove { _progress -= value; }
  }

  protected void RaiseProgress(object s, ProgressEventArgs e)
  {
    ProgressHandler handler = _progress;
    if (handler != null)
      handler(s, e);
  }

  public GridCreator()
  {
    _fileName = String.Empty;
    _outputFileName = String.Empty;
    // Defaults are an origin at (0, 0) and a cell size of 1.0 until the properties are set.
    _origin = new Vertex(0.0, 0.0);
    _cellSize = 1.0;
    _tag = null;

    IsCancellable = true;

    _progressController = new ProgressReporter();
    _progressController.SetProgressChanged(new ProgressReporter.ProgressCallback(OnReporterProgress));

    Prepare();
  }

  private void ReleaseManaged()
  {
    ReleaseUnmanaged();
  }

  private void ReleaseUnmanaged()
  {
  }

  public override void OnCompleted()
  {
    RaiseCompleted(this, EventArgs.Empty);
  }

  public string FileName
  {
    get { return _fileName; }
    set
    {
      _fileName = value;
      Prepare();
    }
  }

  public Vertex Origin
  {
    get { return _origin; }
    set { _origin = value; }
  }

  public double CellSize
  {
    get { return _cellSize; }
    set { _cellSize = value; }
  }

  public object Tag
  {
    get { return _tag; }
    set { _tag = value; }
  }

  private void OnReporterProgress(object s, ProgressEventArgs a)
  {
    // The fraction is scaled and truncated, so 0.456 becomes 45.
    ProgressPercent = (int)(a.GetFractionOfCompletion() * 100.0);
    SetProgressMessage(a.GetFormattedProgressInformation());
    RaiseProgress(s, a);
  }

  private void Prepare()
  {
    SetCaption(string.Format("Grid Creation: {0}", Path.GetFileNameWithoutExtension(_fileName)));
  }

  protected virtual void Dispose30(bool disposing)
  {
    if (disposing)
    {
      // Both branches end in ReleaseUnmanaged, since ReleaseManaged calls it, and ReleaseUnmanaged
      // is empty.
      ReleaseManaged();
    }
    else
    {
      ReleaseUnmanaged();
    }
  }

  public sealed override void Dispose()
  {
    Dispose30(true);
    GC.SuppressFinalize(this);
  }
}
