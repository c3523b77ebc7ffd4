using System;

/// <summary>A rectangle in map units, given as top, left, bottom, right.</summary>
public class GeoBounds
{
    private readonly double maximumY;
    private readonly double minimumX;
    private readonly double minimumY;
    private readonly double maximumX;

    public GeoBounds(double maximumY, double minimumX, double minimumY, double maximumX)
    {
        this.maximumY = maximumY;
        this.minimumX = minimumX;
        this.minimumY = minimumY;
        this.maximumX = maximumX;
    }

    public double GetMinimumX()
    {
        return this.minimumX;
    }

    public double GetMaximumX()
    {
        return this.maximumX;
    }

    public double GetMinimumY()
    {
        return this.minimumY;
    }

    public double GetMaximumY()
    {
        return this.maximumY;
    }
}

/// <summary>What ImageInfoReader tells of an image file: its name, file times and bounds.</summary>
public class ImageInfo
{
    public string Description { get; set; }

    public string SourceName { get; set; }

    public DateTime FileTime { get; set; }

    public DateTime FileCreationTime { get; set; }

    public double MinimumX { get; set; }

    public double MaximumX { get; set; }

    public double MinimumY { get; set; }

    public double MaximumY { get; set; }
}

/// <summary>The settings a FolderScanner is given.</summary>
internal class SearchOptions
{
}

/// <summary>The kind of an EcwException: only EcwError carries an ECW error number.</summary>
public enum EcwErrorCode
{
    None,
    EcwError
}

/// <summary>An ECW SDK error number, 0 to 110; Module1.GetErrorMessage gives its text.</summary>
public enum EcwErrorInfo
{
}
