/// <summary>A grid of values: a() columns wide, b() rows high, a(column, row) the value.</summary>
public class ValueGrid<T>
{
    private readonly T[,] _values;

    /// <summary>The grid of values[row, column].</summary>
    public ValueGrid(T[,] values)
    {
        _values = values;
    }

    public int a()
    {
        return _values.GetLength(1);
    }

    public int b()
    {
        return _values.GetLength(0);
    }

    public T a(int column, int row)
    {
        return _values[row, column];
    }
}
