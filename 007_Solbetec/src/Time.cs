using System;
using System.Diagnostics;
using System.Collections.Generic;

/// <summary>
/// Time scales of the grid files: times in seconds since 1 January 1970 (the scale of the native
/// time records, see Module1.ToUnixSeconds), Julian day numbers, and days counted from 1 January
/// of the year 1000.
/// </summary>
public static class DateTimeUtility
{
    private static readonly DateTime Epoch = new DateTime(1970, 1, 1);

    /// <summary>The Julian day number at the epoch's midnight.</summary>
    private const double EpochJulianDay = 2440587.5;

    public static double DateToSeconds(DateTime date)
    {
        return (date - Epoch).TotalSeconds;
    }

    public static DateTime JulianToDate(double julianDay)
    {
        return Epoch.AddDays(julianDay - EpochJulianDay);
    }
}

public static class Time
{
    private static readonly DateTime Year1000 = new DateTime(1000, 1, 1);

    /// <summary>Days, with the time of day as a fraction, since 1 January 1000.</summary>
    public static double DateTimeToNum1000Days(DateTime date)
    {
        return (date - Year1000).TotalDays;
    }
}

/// <summary>The texts shown to the user, by key; an unknown key is shown as it is.</summary>
public static class Localizer
{
    private static readonly Dictionary<string, string> Texts = new Dictionary<string, string>
    {
        { "Sounding.Grid.BinSize", "Bin size" },
    };

    public static string a(string key)
    {
        string text;
        return Texts.TryGetValue(key, out text) ? text : key;
    }
}

/// <summary>Times a run.</summary>
public class TimingLog
{
    private readonly Stopwatch _watch = new Stopwatch();

    public void CreateProfile()
    {
        _watch.Restart();
    }

    public void DestroyProfile()
    {
        _watch.Stop();
    }

    public TimeSpan Elapsed
    {
        get { return _watch.Elapsed; }
    }
}
