/*
 * Background task that updates a sounding grid, either by merging a list of grid files into it or
 * by rebuilding one layer. A Schedule method sets the mode, files, options, layer and level of
 * detail under a lock on m_Files. DoTask then opens the grid if only a path was given, performs
 * the scheduled work and disposes the grid when the task owns it. ProgressReporter callbacks
 * become ProgressPercent and a progress message.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Solbetec.SharedFiles.SoundingGrid;
using Solbetec.Geometry;

public partial class GridUpdateTask2 : BackgroundTask, IDisposable
{
    private EventHandler m_Completed;
    private ProgressReporter m_ProgressReporter;
    private SoundingGridDocument m_Grid;
    private string m_strGridFile;
    /// <summary>
    /// Files to merge in Option2 mode; the list is also the lock object shared by the Schedule
    /// methods and DoTask.
    /// </summary>
    private List<string> m_Files;
    private Mode m_Mode;
    private Entity m_Options;
    private int m_iLayer;
    private SoundingGridLevelOfDetail m_LevelOfDetail;
    /// <summary>
    /// True only when the task opened the grid from a path, in which case DoTask locks and disposes
    /// it when done.
    /// </summary>
    private bool m_bOwnsGrid;
    private object m_Tag;

    public GridUpdateTask2(SoundingGridDocument grid)
    {
        // A read-only grid is rejected here; GridMerger3 also throws for a read-only target.
        if (grid.IsReadOnly())
        {
            throw new Exception("Cannot open grid for writing");
        }
        m_strGridFile = string.Empty;
        m_Grid = grid;
        m_Files = new List<string>();
        // Option1 is the initial mode, in which DoTask neither merges nor rebuilds until a
        // Schedule method is called.
        m_Mode = Mode.Option1;
        m_Options = null;
        SendEvents = true;
        m_ProgressReporter = new ProgressReporter();
        m_ProgressReporter.SetProgressChanged(new ProgressReporter.ProgressCallback(OnReporterProgress));
        Initialize();
        // A grid passed in stays owned by the caller and is not disposed by DoTask.
        m_bOwnsGrid = false;
    }

    public GridUpdateTask2(string gridFile)
    {
        m_strGridFile = gridFile;
        m_Grid = null;
        m_Files = new List<string>();
        m_Mode = Mode.Option1;
        SendEvents = true;
        m_ProgressReporter = new ProgressReporter();
        m_ProgressReporter.SetProgressChanged(new ProgressReporter.ProgressCallback(OnReporterProgress));
        Initialize();
        m_bOwnsGrid = true;
    }

    public override bool DoTask()
    {
        // For a path-only task the grid is loaded here; if the file does not exist, m_Grid stays
        // null and DoTask returns false.
        if (m_Grid == null && File.Exists(m_strGridFile))
        {
            SoundingGridDocument grid = new SoundingGridDocument();
            m_Grid = grid;
            if (!grid.LoadFile(m_strGridFile))
            {
                return false;
            }
        }

        if (m_Grid != null && m_Grid.IsValid())
        {
            if (m_Mode == Mode.Option2)
            {
                GridMerger3 merger = new GridMerger3(m_Grid);
                merger.OverwriteExisting = false;
                List<string> files = new List<string>();
                // The scheduled list is copied without duplicates while the lock is held, so the
                // merge loop below runs unlocked and a concurrent Schedule call cannot change the
                // list mid-merge. For example, [a, b, a] yields two files and the trace shows (3 /
                // 2).
                using (new MonitorLock(m_Files))
                {
                    foreach (string file in m_Files)
                    {
                        if (!files.Contains(file))
                        {
                            files.Add(file);
                        }
                    }
                    Guid id = GetId();
                    Trace.WriteLine(string.Format("Sounding grid update thread updatefiles ({0} / {1}) - GUID {2}", m_Files.Count, files.Count, id));
                }

                int index = 0;
                int total = files.Count;
                foreach (string file in files)
                {
                    // Percent is computed before the increment, so four files report 0, 25, 50 and
                    // 75. With no files the loop never runs and nothing is divided by zero.
                    ProgressPercent = (int)(index * 100d / total);
                    index++;
                    Trace.WriteLine(string.Format("Sounding grid update thread {0} of {1}", index, total));
                    SoundingGridDocument source = new SoundingGridDocument();
                    // A file that fails to load is skipped silently but still counts toward
                    // progress.
                    if (source.LoadFileWithFlag(file))
                    {
                        if (m_Options == null)
                        {
                            merger.Merge(source, m_iLayer, m_LevelOfDetail);
                        }
                        else
                        {
                            merger.MergeWithOptions(source, m_iLayer, m_LevelOfDetail, m_Options);
                        }
                        source.SetLocked();
                        source.Dispose();
                    }
                }
                // CompleteMerge runs once after the loop, even if no source loaded.
                merger.CompleteMerge(m_iLayer, m_LevelOfDetail);
            }
            else if (m_Mode == Mode.Option3)
            {
                // Rebuild mode passes only the layer; the scheduled level of detail is not used
                // here.
                SafeGridHandle2 gridHandle = new SafeGridHandle2(m_Grid);
                if (m_Options == null)
                {
                    gridHandle.Rebuild(m_iLayer);
                }
                else
                {
                    gridHandle.Rebuild(m_Options, m_iLayer);
                }
            }

            if (m_bOwnsGrid)
            {
                if (m_Grid != null)
                {
                    m_Grid.SetLocked();
                    m_Grid.Dispose();
                }
            }
            // True means the grid was valid and the scheduled work ran; the results of individual
            // merges do not affect it.
            return true;
        }
        return false;
    }

    public override void OnCompleted()
    {
        RaiseCompleted(this, EventArgs.Empty);
    }

    public event EventHandler Completed
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        add
        {
            m_Completed = (EventHandler)Delegate.Combine(m_Completed, value);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        remove
        {
            m_Completed = (EventHandler)Delegate.Remove(m_Completed, value);
        }
    }

    protected void RaiseCompleted(object sender, EventArgs e)
    {
        EventHandler handler = m_Completed;
        if (handler != null)
        {
            handler(sender, e);
        }
    }

    /// <summary>
    /// Each Schedule method replaces the previous schedule entirely, under the same lock DoTask
    /// uses; this one selects merge mode with the given options.
    /// </summary>
    public void ScheduleFilesWithOptions(int layer, SoundingGridLevelOfDetail levelOfDetail, List<string> files, Entity options)
    {
        using (new MonitorLock(m_Files))
        {
            m_Files.Clear();
            m_Files.AddRange(files);
            m_Mode = Mode.Option2;
            m_Options = options;
            m_iLayer = layer;
            m_LevelOfDetail = levelOfDetail;
        }
    }

    public void ScheduleFiles(int layer, SoundingGridLevelOfDetail levelOfDetail, List<string> files)
    {
        using (new MonitorLock(m_Files))
        {
            m_Files.Clear();
            m_Files.AddRange(files);
            m_Mode = Mode.Option2;
            // Options are reset to null so options from an earlier ScheduleFilesWithOptions call
            // do not carry over.
            m_Options = null;
            m_iLayer = layer;
            m_LevelOfDetail = levelOfDetail;
        }
    }

    public void ScheduleRebuildWithOptions(int layer, SoundingGridLevelOfDetail levelOfDetail, Entity options)
    {
        using (new MonitorLock(m_Files))
        {
            // Rebuild mode empties the file list, since DoTask reads it only in merge mode.
            m_Files.Clear();
            m_Mode = Mode.Option3;
            m_Options = options;
            m_iLayer = layer;
            m_LevelOfDetail = levelOfDetail;
        }
    }

    public void ScheduleRebuild(int layer, SoundingGridLevelOfDetail levelOfDetail)
    {
        using (new MonitorLock(m_Files))
        {
            m_Files.Clear();
            m_Mode = Mode.Option3;
            m_Options = null;
            m_iLayer = layer;
            m_LevelOfDetail = levelOfDetail;
        }
    }

    public object Tag
    {
        get
        {
            return m_Tag;
        }
        set
        {
            m_Tag = value;
        }
    }

    private void OnReporterProgress(object sender, ProgressEventArgs e)
    {
        // A fraction of 0.375 becomes 37, since the cast truncates.
        ProgressPercent = (int)(e.GetFractionOfCompletion() * 100d);
        SetProgressMessage(e.GetFormattedProgressInformation());
    }

    protected virtual void Dispose(bool disposing)
    {
    }

    public sealed override void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
}
