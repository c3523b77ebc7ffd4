using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

public partial class ColorBandList
{
    /// <summary>An empty band list with its native bands, range and data type.</summary>
    public unsafe ColorBandList()
    {
        _nativeList = (cun*)Crt.operator_new((uint)sizeof(cun));
        _nativeRange = (cv3*)Crt.operator_new((uint)sizeof(cv3));
        _nativeType = (cv4*)Crt.operator_new((uint)sizeof(cv4));
    }

    private unsafe void a()
    {
        if (_nativeList != null)
        {
            StdVector.Free(&_nativeList->Bands);
            Crt.operator_delete(_nativeList);
            Crt.operator_delete(_nativeRange);
            Crt.operator_delete(_nativeType);
        }

        _nativeList = null;
        _nativeRange = null;
        _nativeType = null;
    }

    /// <summary>
    /// Below Minimum the below colour, above Maximum the above colour; inside, the band that holds
    /// the value, blended from its lower to its upper colour and opaque; Transparent for NaN and
    /// for a value that no band holds.
    /// </summary>
    public virtual Color GetColor(double value)
    {
        if (double.IsNaN(value))
        {
            return Color.Transparent;
        }

        if (value < _minimum)
        {
            return _belowColor;
        }

        if (value > _maximum)
        {
            return _aboveColor;
        }

        foreach (ColorBand band in this)
        {
            if (band.Lower <= value && value <= band.Upper)
            {
                double t = band.Upper > band.Lower ? (value - band.Lower) / (band.Upper - band.Lower) : 0.0;
                return Blend(band.LowerColor, band.UpperColor, t, 255);
            }
        }

        return Color.Transparent;
    }

    /// <summary>
    /// Draws the legend: the background of RenderOptions when set, then one strip a band, lowest at
    /// the bottom, each a gradient from its lower to its upper colour at the given opacity. False
    /// when there is nothing to draw.
    /// </summary>
    private bool a(Graphics graphics, Rectangle bounds, float opacity)
    {
        int count = Count;
        if (count == 0 || bounds.Width <= 0 || bounds.Height <= 0)
        {
            return false;
        }

        if (_renderOptions != null)
        {
            using (var background = new SolidBrush(_renderOptions.BackgroundColor))
                graphics.FillRectangle(background, bounds);
        }

        int alpha = (int)(255 * opacity);
        float height = (float)bounds.Height / count;
        for (int index = 0; index < count; index++)
        {
            ColorBand band = this[index];
            var strip = new RectangleF(bounds.Left, bounds.Bottom - (index + 1) * height, bounds.Width, height);
            using (var brush = new LinearGradientBrush(strip, Color.FromArgb(alpha, band.UpperColor),
                Color.FromArgb(alpha, band.LowerColor), LinearGradientMode.Vertical))
                graphics.FillRectangle(brush, strip);
        }

        return true;
    }

    private static Color Blend(Color from, Color to, double t, int alpha)
    {
        return Color.FromArgb(alpha, (int)(from.R + (to.R - from.R) * t), (int)(from.G + (to.G - from.G) * t),
            (int)(from.B + (to.B - from.B) * t));
    }

    public virtual void CopyTo(ColorBand[] array, int arrayIndex)
    {
        for (int index = 0; index < Count; index++)
        {
            array[arrayIndex + index] = this[index];
        }
    }

    private unsafe cun.a* Band(int index)
    {
        return (cun.a*)_nativeList->Bands.Begin + index;
    }

    private static unsafe void Write(cun.a* band, ColorBand value)
    {
        band->Lower = value.Lower;
        band->Upper = value.Upper;
        band->LowerRed = value.LowerColor.R;
        band->LowerGreen = value.LowerColor.G;
        band->LowerBlue = value.LowerColor.B;
        band->UpperRed = value.UpperColor.R;
        band->UpperGreen = value.UpperColor.G;
        band->UpperBlue = value.UpperColor.B;
    }

    /// <summary>Same bounds and colours; the native band keeps no alpha.</summary>
    private static unsafe bool SameBand(cun.a* band, ColorBand value)
    {
        cun.a other;
        Write(&other, value);
        return band->Lower == other.Lower && band->Upper == other.Upper && band->LowerRed == other.LowerRed
            && band->LowerGreen == other.LowerGreen && band->LowerBlue == other.LowerBlue
            && band->UpperRed == other.UpperRed && band->UpperGreen == other.UpperGreen
            && band->UpperBlue == other.UpperBlue;
    }
}

/// <summary>Walks a ColorBandList's bands in order.</summary>
internal class em : IEnumerator<ColorBand>
{
    private readonly ColorBandList _list;

    private int _index = -1;

    public em(ColorBandList list)
    {
        _list = list;
    }

    public ColorBand Current => _list[_index];

    object IEnumerator.Current => Current;

    public bool MoveNext()
    {
        return ++_index < _list.Count;
    }

    public void Reset()
    {
        _index = -1;
    }

    public void Dispose()
    {
    }
}
