/*
 * Wraps a sounding grid that is to receive merged data. The constructor refuses any grid that is
 * null, invalid or read-only, and stores the grid's resolution at its lowest level of detail.
 */
using global::System;
using global::Solbetec.SharedFiles.SoundingGrid;
using Solbetec.Geometry;

public partial class GridMerger : IDisposable
{
    private SoundingGridDocument _inputGrid;
    private Entity _entity;
    private double _resolution;

    public GridMerger(SoundingGridDocument g)
    {
        _inputGrid = g;
        // The null test comes first, so IsValid and IsReadOnly never run on a null grid; every
        // failed test ends in the same IOException.
        if (_inputGrid != null && _inputGrid.IsValid() && !_inputGrid.IsReadOnly())
        {
            _resolution = _inputGrid.GetResolution(SoundingGridLevelOfDetail.Lowest);
            _entity = null;
        }
        else
        {
            throw new System.IO.IOException("Cannot merge grids. Unable to write in target grid");
        }
    }

    #region Dispose
    protected virtual void Dispose17(bool disposing)
    {
    }

    public void Dispose()
    {
        this.Dispose17(true);
        System.GC.SuppressFinalize(this);
    }
    #endregion
}
