/// <summary>Unit conversions of the native values.</summary>
public static class UnitConverter
{
    /// <summary>Radians to degrees: the native side keeps angles in radians (its bounds are ±π and ±π/2).</summary>
    public static double f(double radians)
    {
        return radians * 180.0 / System.Math.PI;
    }
}
