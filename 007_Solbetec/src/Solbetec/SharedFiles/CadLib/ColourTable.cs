/*
 * Maps each ColourIndex member to an opaque System.Drawing colour by looking up its packed RGB
 * value in a table ordered like the enum.
 */
using System.Drawing;

namespace Solbetec.SharedFiles.CadLib
{
    /// <summary>The sixteen colours of the VGA palette, by their index.</summary>
    public enum ColourIndex
    {
        Black,
        Blue,
        Green,
        Cyan,
        Red,
        Magenta,
        Brown,
        LightGray,
        DarkGray,
        LightBlue,
        LightGreen,
        LightCyan,
        LightRed,
        LightMagenta,
        Yellow,
        White
    }

    public static class ColourTable
    {
        /// <summary>
        /// Index i holds the colour of the ColourIndex member with value i, so the order must
        /// follow the enum.
        /// </summary>
        private static readonly int[] Palette =
        {
            0x000000, 0x0000AA, 0x00AA00, 0x00AAAA, 0xAA0000, 0xAA00AA, 0xAA5500, 0xAAAAAA,
            0x555555, 0x5555FF, 0x55FF55, 0x55FFFF, 0xFF5555, 0xFF55FF, 0xFFFF55, 0xFFFFFF
        };

        /// <summary>The palette colour; an index outside it gives Color.Empty.</summary>
        public static Color VGAIndexToColor(ColourIndex index)
        {
            int i = (int)index;
            // A ColourIndex cast from an out-of-range integer still reaches here, so the bounds
            // are checked.
            if (i < 0 || i >= Palette.Length)
                return Color.Empty;
            // FromArgb(int) reads the top byte as alpha; the outer call forces alpha to 255.
            return Color.FromArgb(255, Color.FromArgb(Palette[i]));
        }
    }
}
