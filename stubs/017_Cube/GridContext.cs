// Stand-in for the grid engine's grid context that CUBE processing writes into: a regular grid
// of square cells (origin at the lower left corner of cell 0,0), holding the CUBE depth and
// uncertainty of each cell (NaN until a cell gets one).
using Solbetec.Geometry;

public class GridContext
{
    private readonly double[] depths;
    private readonly double[] uncertainties;

    public GridContext(Vertex origin, double cellSize, int columns, int rows)
    {
        Origin = origin;
        CellSize = cellSize;
        Columns = columns;
        Rows = rows;
        depths = new double[columns * rows];
        uncertainties = new double[columns * rows];
        for (int i = 0; i < depths.Length; i++)
        {
            depths[i] = uncertainties[i] = double.NaN;
        }
    }

    public Vertex Origin { get; }

    public double CellSize { get; }

    public int Columns { get; }

    public int Rows { get; }

    public Vertex CellCenter(int column, int row)
    {
        return new Vertex(Origin.X + (column + 0.5) * CellSize, Origin.Y + (row + 0.5) * CellSize);
    }

    public double GetDepth(int column, int row)
    {
        return depths[row * Columns + column];
    }

    public double GetUncertainty(int column, int row)
    {
        return uncertainties[row * Columns + column];
    }

    internal void SetCell(int column, int row, double depth, double uncertainty)
    {
        depths[row * Columns + column] = depth;
        uncertainties[row * Columns + column] = uncertainty;
    }
}
