using System.Globalization;
using System.Text;

/// <summary>
/// Collects the text of an export: values and text pieces, one per line.
/// </summary>
public class Writer
{
    private readonly StringBuilder _text = new StringBuilder();

    public void WriteValue(double value)
    {
        _text.AppendLine(value.ToString("R", CultureInfo.InvariantCulture));
    }

    public void WriteText(string text)
    {
        _text.AppendLine(text);
    }

    public string GetText()
    {
        return _text.ToString();
    }
}

/// <summary>Where an export writes to; the exporters that take one hand their output to it.</summary>
public class ExportWriter : Writer
{
}

/// <summary>The layout of the columns and rows of an ASCII grid file.</summary>
public class ExportFormat
{
}

/// <summary>
/// The values of a grid evaluated over an area: columns by rows, row 0 at the south, with the
/// lower left corner of the cells and their size.
/// </summary>
public class GridResult<T>
{
    private readonly T[] _values;

    public GridResult(int columns, int rows, Solbetec.Geometry.Vertex origin, double cellSize)
    {
        Columns = columns;
        Rows = rows;
        Origin = origin;
        CellSize = cellSize;
        _values = new T[columns * rows];
    }

    public int Columns { get; private set; }

    public int Rows { get; private set; }

    public Solbetec.Geometry.Vertex Origin { get; private set; }

    public double CellSize { get; private set; }

    public T this[int column, int row]
    {
        get { return _values[row * Columns + column]; }
        set { _values[row * Columns + column] = value; }
    }
}
