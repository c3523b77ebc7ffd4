/*
 * Copies one native band record into managed fields. The doubles at byte offsets 0 and 8 become
 * Lower and Upper. Bytes 16–18 and 19–21 become the lower and upper colors as red, green and blue,
 * each built with alpha 0.
 */
using System.Drawing;

public class ColorBand
{
    public double Lower;

    public double Upper;

    public Color LowerColor;

    public Color UpperColor;

    public unsafe ColorBand(cun.a* band)
    {
        Lower = *(double*)band;
        Upper = *(double*)((byte*)band + 8);
        Color color = Color.FromArgb(0, *((byte*)band + 16), *((byte*)band + 17), *((byte*)band + 18));
        LowerColor = color;
        color = Color.FromArgb(0, *((byte*)band + 19), *((byte*)band + 20), *((byte*)band + 21));
        UpperColor = color;
    }
}
