/*
 * Merges source sounding grids into a writable target grid. The constructor accepts only a
 * non-null, valid, writable target. It caches the target's Lowest-level resolution and defaults
 * OverwriteExisting to true; any other target throws IOException.
 */
using System;
using System.IO;
using Solbetec.SharedFiles.SoundingGrid;
using Solbetec.Geometry;

public partial class GridMerger3 : IDisposable
{
    private SoundingGridDocument m_Target;
    private Entity m_Options;
    private double m_dResolution;
    private double m_dOffset;
    private bool m_bOverwriteExisting;

    public GridMerger3(SoundingGridDocument target)
    {
        m_Target = target;
        SoundingGridDocument grid = m_Target;
        // A null target fails the first test, so the constructor throws IOException rather than
        // NullReferenceException.
        if (grid != null && grid.IsValid() && !m_Target.IsReadOnly())
        {
            m_dResolution = m_Target.GetResolution(SoundingGridLevelOfDetail.Lowest);
            m_Options = null;
            m_bOverwriteExisting = true;
        }
        else
        {
            throw new IOException("Cannot merge grids. Unable to write in target grid");
        }
    }

    public bool MergeWithOptions(SoundingGridDocument source, int layer, SoundingGridLevelOfDetail levelOfDetail, Entity options)
    {
        // The options stay stored in m_Options after this call, so they are still set when Merge
        // is later called directly.
        m_Options = options;
        return Merge(source, layer, levelOfDetail);
    }

    public bool OverwriteExisting
    {
        get
        {
            return m_bOverwriteExisting;
        }
        set
        {
            m_bOverwriteExisting = value;
        }
    }

    protected virtual void Dispose(bool disposing)
    {
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
}
