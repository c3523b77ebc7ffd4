/// <summary>
/// Plain holder for a rectangle given by its lower and upper X and Y limits.
/// </summary>
public class Bounds
{
    public double XMin;
    public double XMax;
    public double YMin;
    public double YMax;

    public Bounds()
    {
    }
}
