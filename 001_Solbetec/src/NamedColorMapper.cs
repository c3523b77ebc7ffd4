/*
 * Translates a ColorCode into a System.Drawing known color with a single static switch and no
 * stored state.
 */
using System.Drawing;

public class NamedColorMapper
{
    /// <summary>
    /// Maps each of the sixteen ColorCode members to a fixed color. Any other value, including an
    /// out-of-range integer cast to ColorCode, gives Color.Empty.
    /// </summary>
    public static Color ToNamedColor(ColorCode value)
    {
        // Color.Empty has alpha 0 and IsEmpty true, which sets an unmapped code apart from the
        // opaque Color.Black that code a gives.
        switch (value)
        {
            case ColorCode.a:
                return Color.Black;
            case ColorCode.b:
                return Color.DarkBlue;
            case ColorCode.c:
                return Color.Green;
            case ColorCode.d:
                return Color.LightBlue;
            case ColorCode.e:
                return Color.DarkRed;
            case ColorCode.f:
                return Color.Magenta;
            case ColorCode.g:
                return Color.Brown;
            case ColorCode.h:
                return Color.LightGray;
            case ColorCode.i:
                return Color.Gray;
            case ColorCode.j:
                return Color.Blue;
            case ColorCode.k:
                return Color.LightGreen;
            case ColorCode.l:
                return Color.LightCyan;
            case ColorCode.m:
                return Color.Red;
            case ColorCode.n:
                return Color.LightPink;
            case ColorCode.o:
                return Color.Yellow;
            case ColorCode.p:
                return Color.White;
            default:
                return Color.Empty;
        }
    }
}
