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

/// <summary>The values of a grid evaluated over an area.</summary>
public class GridResult<T>
{
}
