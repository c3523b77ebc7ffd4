/*
 * Hands out colors in round-robin order from a shared palette of 32 fixed colors that is built on
 * first use. Every member locks on the _colors list itself. Monitor is reentrant, so nested calls
 * such as Count calling EnsureColors, or EnsureColors calling RandomizeStartIndex, do not
 * deadlock. Filling the list also picks a random start position, so the first color handed out
 * varies between runs. After that, each request moves one step forward and wraps from the last
 * entry to the first.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;

public class ColorPalette
{
    /// <summary>
    /// Holds -1 until the palette is filled, and afterwards the last index handed out.
    /// </summary>
    private static int _currentIndex = -1;

    private static List<Color> _colors = new List<Color>();

    /// <summary>
    /// An index of -1 advances the rotation. Any other index is used directly and must be 0..31,
    /// since List throws ArgumentOutOfRangeException outside that. Reading Count fills the palette
    /// first.
    /// </summary>
    public static Color GetColor(int index)
    {
        Monitor.Enter(_colors);
        try
        {
            if (Count == 0)
            {
                return Color.Transparent;
            }

            if (index == -1)
            {
                index = NextIndex();
            }
            return _colors[index];
        }
        finally
        {
            Monitor.Exit(_colors);
        }
    }

    public static Color GetNextColor()
    {
        if (_colors.Count <= 0)
        {
            EnsureColors();
        }
        return GetColor(NextIndex());
    }

    public static int Count
    {
        get
        {
            Monitor.Enter(_colors);
            try
            {
                EnsureColors();
                return _colors.Count;
            }
            finally
            {
                Monitor.Exit(_colors);
            }
        }
    }

    private static void EnsureColors()
    {
        Monitor.Enter(_colors);
        try
        {
            if (_colors.Count == 0)
            {
                _colors.Add(Color.FromArgb(255, 0, 0));
                _colors.Add(Color.FromArgb(255, 128, 0));
                _colors.Add(Color.FromArgb(255, 255, 0));
                _colors.Add(Color.FromArgb(0, 255, 0));
                _colors.Add(Color.FromArgb(0, 255, 255));
                _colors.Add(Color.FromArgb(0, 0, 255));
                _colors.Add(Color.FromArgb(255, 0, 255));
                _colors.Add(Color.FromArgb(192, 192, 192));
                _colors.Add(Color.FromArgb(128, 128, 128));
                _colors.Add(Color.FromArgb(192, 0, 0));
                _colors.Add(Color.FromArgb(192, 64, 0));
                _colors.Add(Color.FromArgb(192, 192, 0));
                _colors.Add(Color.FromArgb(0, 192, 0));
                _colors.Add(Color.FromArgb(0, 192, 192));
                _colors.Add(Color.FromArgb(0, 0, 192));
                _colors.Add(Color.FromArgb(192, 0, 192));
                _colors.Add(Color.FromArgb(224, 224, 224));
                _colors.Add(Color.FromArgb(255, 128, 128));
                _colors.Add(Color.FromArgb(255, 192, 128));
                _colors.Add(Color.FromArgb(255, 255, 128));
                _colors.Add(Color.FromArgb(128, 255, 128));
                _colors.Add(Color.FromArgb(128, 255, 255));
                _colors.Add(Color.FromArgb(128, 128, 255));
                _colors.Add(Color.FromArgb(255, 128, 255));
                _colors.Add(Color.FromArgb(255, 255, 255));
                _colors.Add(Color.FromArgb(255, 192, 192));
                _colors.Add(Color.FromArgb(255, 224, 192));
                _colors.Add(Color.FromArgb(255, 255, 192));
                _colors.Add(Color.FromArgb(192, 255, 192));
                _colors.Add(Color.FromArgb(192, 255, 255));
                _colors.Add(Color.FromArgb(192, 192, 255));
                _colors.Add(Color.FromArgb(255, 192, 255));
                RandomizeStartIndex();
            }
        }
        finally
        {
            Monitor.Exit(_colors);
        }
    }

    /// <summary>
    /// Picks a start in 0..31: a fraction of 0.5 gives 16, so the first NextIndex call returns 17.
    /// </summary>
    private static void RandomizeStartIndex()
    {
        Monitor.Enter(_colors);
        try
        {
            double fraction = new Random().NextDouble();
            _currentIndex = (int)(_colors.Count * fraction);
        }
        finally
        {
            Monitor.Exit(_colors);
        }
    }

    private static int NextIndex()
    {
        Monitor.Enter(_colors);
        try
        {
            // Advances, then wraps past the end: from 31 the next index is 0.
            _currentIndex = _currentIndex + 1;
            int lastIndex = _colors.Count - 1;
            if (_currentIndex > lastIndex)
            {
                _currentIndex = 0;
            }
            return _currentIndex;
        }
        finally
        {
            Monitor.Exit(_colors);
        }
    }
}
