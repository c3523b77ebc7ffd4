/*
 * Maps values to shades of gray by their position within a set range, giving transparent output
 * for NaN and configurable colors outside the range.
 */
using System;
using System.Drawing;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

public class RangeColorizer : IValueColorizer, IDisposable
{
    private double _minimum;

    private double _maximum;

    private double _range;

    private Color _underflowColor;

    private Color _overflowColor;

    public double Minimum => _minimum;

    public double Maximum => _maximum;

    public double Range => _range;

    /// <summary>
    /// With every limit at zero, only a value of exactly 0 falls in range and gives black; anything
    /// else is transparent until SetRange is called.
    /// </summary>
    public RangeColorizer()
    {
        _minimum = 0.0;
        _maximum = 0.0;
        _range = 0.0;
        _underflowColor = (_overflowColor = Color.Transparent);
    }

    public virtual void SetRange(double minimum, double maximum)
    {
        _minimum = minimum;
        _maximum = maximum;
        _range = maximum - minimum;
    }

    public virtual void SetUnderflowColor(Color color)
    {
        _underflowColor = color;
    }

    public virtual void SetOverflowColor(Color color)
    {
        _overflowColor = color;
    }

    public virtual Color GetColor(double value)
    {
        if (double.IsNaN(value))
        {
            return Color.Transparent;
        }

        int level;
        double minimum = _minimum;
        if (value < minimum)
        {
            return _underflowColor;
        }

        if (value > _maximum)
        {
            return _overflowColor;
        }

        // A linear scale to 0..255, truncated: with a range of 10 to 20, a value of 15 gives 127.
        // A zero range yields black, and three-argument FromArgb gives an opaque gray.
        level = (_range == 0.0) ? 0 : (int)((value - minimum) / _range * 255.0);
        return Color.FromArgb(level, level, level);
    }

    [HandleProcessCorruptedStateExceptions]
    protected virtual void DisposeCore([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
    }

    public void Dispose()
    {
        DisposeCore(true);
        GC.SuppressFinalize(this);
    }
}
