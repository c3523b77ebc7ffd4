/*
 * Runs a grid update as a background task. The constructor loads the grid file and hooks up
 * progress reporting, and one of the two ConfigureMerge overloads then chooses the merge mode and
 * copies its inputs. DoTask performs the merge on the loaded grid: the uncertainty overload routes
 * the work to GridMerger2.MergeGrids and the other to GridMerger.Update. The grid is flushed
 * afterwards, and also locked if that was asked for at construction. Completion is relayed through
 * Completed, and disposing the task disposes the grid.
 */
using global::System;
using global::System.Collections.Generic;
using global::System.IO;

public class GridUpdateTask : BackgroundTask, IDisposable
{
    private ProgressReporter _progress;
    private SoundingGridDocument _sounding_grid;
    private List<string> _dataCollection;
    private List<string> _qualifierList;
    private List<string> _uncertaintyList;
    private int _priority;
    private bool _updateExisting;
    private bool _closeSoundingFileOnCompletion;
    private bool _updateUncertainty;
    private string _fileName;

    public GridUpdateTask(string fileName, bool closeFileOnCompletion)
    {
        _fileName = fileName;
        _sounding_grid = new SoundingGridDocument();
        // The grid is loaded before any merge is configured; DoTask checks IsValid before using
        // it, so a load that leaves the grid invalid makes DoTask return false.
        _sounding_grid.LoadFile(fileName);
        _closeSoundingFileOnCompletion = closeFileOnCompletion;
        _dataCollection = new List<string>();
        _qualifierList = new List<string>();
        _uncertaintyList = new List<String>();
        _priority = 0;
        _updateExisting = false;
        _updateUncertainty = false;
        SendEvents = true;
        _progress = new ProgressReporter();
        _progress.SetProgressChanged(new ProgressReporter.ProgressCallback(_ProgressMethod));
        UpdatingGridFileName();
    }

    public override bool DoTask()
    {
        if (_sounding_grid.IsValid())
        {
            // ConfigureMerge sets this flag in the uncertainty overload and clears it in the
            // other; with no ConfigureMerge call at all, GridMerger runs with priority 0 and empty
            // lists.
            if (_updateUncertainty)
            {
                using (var q = new GridMerger2(_sounding_grid))
                {
                    // The argument order differs between the two calls: here qualifiers come
                    // before data, while GridMerger.Update takes data before qualifiers.
                    q.MergeGrids(_priority, _qualifierList, _dataCollection, _uncertaintyList);
                }

            }
            else
            {
                using (var q = new GridMerger(_sounding_grid))
                {
                    q.Update(_priority, _dataCollection, _qualifierList, _updateExisting);
                }
            }

            // The flush runs after every merge on a valid grid; the lock through Flush() is added
            // only when closeFileOnCompletion was true.
            _sounding_grid.Flush();
            if (_closeSoundingFileOnCompletion)
            {
                Flush();
            }
            return true;
        }
        return false;
    }

    public override void OnCompleted()
    {
        RaiseCompleted(this, EventArgs.Empty);
    }

    public event EventHandler Completed;

    protected void RaiseCompleted(object sender, EventArgs e)
    {
        EventHandler handler = Completed;
        if (handler != null)
        {
            handler(sender, e);
        }
    }

    /// <summary>
    /// Update the progress
    /// </summary>
    private void _ProgressMethod(object sender, ProgressEventArgs e)
    {
        // The fraction is scaled by 100 and truncated by the int cast, so 0.456 becomes 45.
        ProgressPercent = (int)(e.GetFractionOfCompletion() * 100);
        SetProgressMessage(e.GetFormattedProgressInformation());
    }

    public void ConfigureMerge(int priority, List<string> dataCollection, List<string> qualifierCollection, List<string> uncertaintyCollection)
    {
        // Each list is copied with Clear and AddRange, so later changes to the caller's lists do
        // not reach the task; a null list makes AddRange throw.
        _dataCollection.Clear();
        _dataCollection.AddRange(dataCollection);
        _qualifierList.Clear();
        _qualifierList.AddRange(qualifierCollection);
        _uncertaintyList.Clear();
        _uncertaintyList.AddRange(uncertaintyCollection);
        _priority = priority;
        _updateExisting = false;
        _updateUncertainty = true;
    }

    public void ConfigureMerge(int priority, List<string> dataCollection, List<string> qualifierCollection, bool updateExisting)
    {
        _dataCollection.Clear();
        _dataCollection.AddRange(dataCollection);
        _qualifierList.Clear();
        _qualifierList.AddRange(qualifierCollection);
        // Emptying the uncertainty list drops whatever an earlier call to the uncertainty overload
        // left there.
        _uncertaintyList.Clear();
        _priority = priority;
        _updateExisting = updateExisting;
        _updateUncertainty = false;
    }

    public void Flush()
    {
        _sounding_grid.SetLocked();
    }

    private void UpdatingGridFileName()
    {
        SetCaption(string.Format("Update Grid: {0}", Path.GetFileNameWithoutExtension(_fileName)));
    }

    public void ReportStep(string aFile)
    {
        SetCaption(string.Format("Update Grid: {0} - {1}", Path.GetFileNameWithoutExtension(_fileName), aFile));
    }

    #region Dispose
    protected virtual void Dispose18(bool disposing)
    {
        if (disposing)
        {
            if (_sounding_grid != null)
            {
                _sounding_grid.Dispose();
            }
        }
    }

    public sealed override void Dispose()
    {
        this.Dispose18(true);
        System.GC.SuppressFinalize(this);
    }

    #endregion
}
