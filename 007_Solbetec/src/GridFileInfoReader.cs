/*
 * Collects descriptive data for one grid file into a GridFileInfo. Name, path and timestamps come
 * from the file system; statistics and extent are added only when the grid loads and TryGetInfo
 * succeeds.
 */
using System.IO;
using Solbetec.Geometry;

public partial class GridFileInfoReader
{
    public static GridFileInfo ReadFileInfo(string fileName)
    {
        GridFileInfo info = new GridFileInfo();
        info.Description = Path.GetFileName(fileName);
        info.SourceName = fileName;
        info.FileTime = File.GetLastWriteTime(fileName);
        info.FileCreationTime = File.GetCreationTime(fileName);

        SoundingGridDocument grid = new SoundingGridDocument();
        // When loading fails, the returned info carries only the file-system fields.
        if (grid.LoadFileWithFlag(fileName))
        {
            SoundingGridInfo gridInfo = null;
            if (grid.TryGetInfo(out gridInfo))
            {
                ReadStatistics(grid, info);
                ReadExtent(grid, info);
            }
            grid.SetLocked();
            grid.Dispose();
        }
        return info;
    }

    private static void ReadExtent(SoundingGridDocument grid, GridFileInfo info)
    {
        Envelope extent = grid.GetEnvelope();
        info.MinimumX = extent.GetMinX();
        info.MaximumX = extent.GetMaxX();
        info.MinimumY = extent.GetMinY();
        info.MaximumY = extent.GetMaxY();
    }
}
