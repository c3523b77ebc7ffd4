/*
 * Gives read access to a sounding grid. The constructor accepts only a non-null grid that reports
 * itself valid, and throws IOException otherwise.
 */
using global::System;
using global::System.IO;
using global::Solbetec.SharedFiles.SoundingGrid;

public partial class GridReader : IDisposable
{
    private SoundingGridDocument _grid;
    public GridReader(SoundingGridDocument grid)
    {
        _grid = grid;
        if (_grid != null && _grid.IsValid())
            return;
        else
            throw new System.IO.IOException("Cannot access grid. Unable to read / write in grid");
    }

    /// <summary>
    /// Passes the surface, level of detail and bin straight to ReadCell and returns its result
    /// unchanged.
    /// </summary>
    public bool TryReadCells(int surface, SoundingGridLevelOfDetail lod, SoundingGridBin bin)
    {
        return ReadCell(surface, lod, bin);
    }

    #region Dispose
    protected virtual void Dispose8(bool disposing)
    {
    }
    public void Dispose()
    {
        this.Dispose8(true);
        System.GC.SuppressFinalize(this);
    }
    #endregion
}
