using System.Drawing;

public class NamedColorMapper
{
    /// <summary>
    /// Maps each of the sixteen cwd members to a fixed color. Any other value, including an
    /// out-of-range integer cast to cwd, gives Color.Empty.
    /// </summary>
    public static Color ToNamedColor(cwd value)
    {
        switch (value)
        {
            case cwd.a:
                return Color.Black;
            case cwd.b:
                return Color.DarkBlue;
            case cwd.c:
                return Color.Green;
            case cwd.d:
                return Color.LightBlue;
            case cwd.e:
                return Color.DarkRed;
            case cwd.f:
                return Color.Magenta;
            case cwd.g:
                return Color.Brown;
            case cwd.h:
                return Color.LightGray;
            case cwd.i:
                return Color.Gray;
            case cwd.j:
                return Color.Blue;
            case cwd.k:
                return Color.LightGreen;
            case cwd.l:
                return Color.LightCyan;
            case cwd.m:
                return Color.Red;
            case cwd.n:
                return Color.LightPink;
            case cwd.o:
                return Color.Yellow;
            case cwd.p:
                return Color.White;
            default:
                return Color.Empty;
        }
    }
}
