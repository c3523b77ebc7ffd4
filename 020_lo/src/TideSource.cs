/// <summary>
/// The tide data a ResourceTracker is made for. The tracker only keeps it; no member of it is read.
/// </summary>
public class TideSource
{
}
