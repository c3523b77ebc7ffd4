/*
 * Colors values from a 256-entry lookup table built once from a multi-stop gradient, with fixed
 * colors for NaN and for values outside the set range.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

public class ColorRampMap : IValueColorizer, IDisposable
{
    private Color[] _colors;

    private double _minimum;

    private double _maximum;

    private double _range;

    private Color _underflowColor;

    private Color _overflowColor;

    public double Minimum => _minimum;

    public double Maximum => _maximum;

    public double Range => _range;

    /// <summary>
    /// colors and positions must have the same length. The gradient is painted with gamma
    /// correction into a 256 × 1 bitmap and each pixel is read back, so entry 0 holds the start of
    /// the ramp and entry 255 its end.
    /// </summary>
    public ColorRampMap(Color[] colors, float[] positions)
    {
        int index = 0;
        _colors = new Color[256];
        if (colors.Length != positions.Length)
        {
            throw new ArgumentException("Array lengths do not match");
        }

        LinearGradientBrush linearGradientBrush = new LinearGradientBrush(new Rectangle(0, 0, 255, 1), Color.Red, Color.Green, LinearGradientMode.Horizontal);
        ColorBlend colorBlend = new ColorBlend(colors.Length);
        colorBlend.Colors = colors;
        colorBlend.Positions = positions;
        linearGradientBrush.InterpolationColors = colorBlend;
        linearGradientBrush.GammaCorrection = true;
        Bitmap bitmap = new Bitmap(256, 1);
        Graphics.FromImage(bitmap).FillRectangle(linearGradientBrush, new RectangleF(0f, 0f, 256f, 1f));
        do
        {
            _colors[index] = bitmap.GetPixel(index, 0);
            index = index + 1;
        }
        while (index < 256);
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

    /// <summary>
    /// NaN is transparent. Values below Minimum or above Maximum get the underflow or overflow
    /// color, which stay Color.Empty until set. Otherwise the value is scaled linearly: with a
    /// range of 0 to 10, a value of 5 gives 127.5, truncated to entry 127, and 10 gives entry 255.
    /// </summary>
    public virtual Color GetColor(double value)
    {
        if (double.IsNaN(value))
        {
            return Color.Transparent;
        }

        double minimum = _minimum;
        if (value < minimum)
        {
            return _underflowColor;
        }

        if (value > _maximum)
        {
            return _overflowColor;
        }

        // A zero range makes every in-range value use entry 0 and avoids dividing by zero.
        if (_range == 0.0)
        {
            return _colors[0];
        }

        return _colors[(int)((value - minimum) / _range * 255.0)];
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
