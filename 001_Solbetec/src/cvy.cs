using System.Drawing;

/// <summary>Maps a value to a colour; BitmapRenderer colours each grid value through it.</summary>
public interface cvy
{
    Color GetColor(double value);
}
