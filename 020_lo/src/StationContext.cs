/*
 * Bundles a TideStation with three flags. The private constructor makes the four factory methods
 * the only way to build one. Create sets the station and marks it enabled and sealed; CreateEmpty
 * has no station and is only sealed; CreateBlank has no station and no flags; CreateLocked has no
 * station and all three flags. All fields are public and can change after creation.
 */
using System.Runtime.InteropServices;

public class StationContext
{
    public TideStation Station;
    public bool IsEnabled;
    public bool IsSealed;
    public bool IsLocked;

    public static StationContext Create(TideStation station)
    {
        return new StationContext(station, true, true, false);
    }

    public static StationContext CreateEmpty()
    {
        return new StationContext(null, false, true, false);
    }

    public static StationContext CreateBlank()
    {
        return new StationContext(null, false, false, false);
    }

    public static StationContext CreateLocked()
    {
        return new StationContext(null, true, true, true);
    }

    /// <summary>
    /// MarshalAs U1 marshals each bool as a single byte.
    /// </summary>
    private StationContext(TideStation station, [MarshalAs(UnmanagedType.U1)] bool isEnabled, [MarshalAs(UnmanagedType.U1)] bool isSealed, [MarshalAs(UnmanagedType.U1)] bool isLocked)
    {
        this.Station = station;
        this.IsSealed = isSealed;
        this.IsEnabled = isEnabled;
        this.IsLocked = isLocked;
    }
}
