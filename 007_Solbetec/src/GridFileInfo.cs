using System;

/// <summary>
/// What GridFileInfoReader reads of a grid file: its name and times, its statistics and its
/// extent.
/// </summary>
public class GridFileInfo
{
    public string Description { get; set; }

    public string SourceName { get; set; }

    public DateTime FileTime { get; set; }

    public DateTime FileCreationTime { get; set; }

    public double MinimumX { get; set; } = double.NaN;

    public double MaximumX { get; set; } = double.NaN;

    public double MinimumY { get; set; } = double.NaN;

    public double MaximumY { get; set; } = double.NaN;

    public double MinimumZ { get; set; } = double.NaN;

    public double MaximumZ { get; set; } = double.NaN;

    public long CellCount { get; set; }
}
