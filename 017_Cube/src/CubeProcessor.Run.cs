using Solbetec.Grid.Cube;

public unsafe partial class CubeProcessor
{
    /// <summary>
    /// Runs the CUBE estimator on the soundings at the path, into the grid context's cells (without
    /// one, into a grid around the soundings). Progress comes back through ReportProgress.
    /// </summary>
    /// <returns>True on success, false on failure</returns>
    public bool Run(GridContext context)
    {
        context_ = context;
        return Utils.Cube_Run(path_, parameters_.native, context_, ReportProgress);
    }
}
