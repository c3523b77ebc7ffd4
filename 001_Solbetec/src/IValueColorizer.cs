using System.Drawing;

/// <summary>Maps a value to a colour; BitmapRenderer colours each grid value through it.</summary>
public interface IValueColorizer
{
    Color GetColor(double value);
}
