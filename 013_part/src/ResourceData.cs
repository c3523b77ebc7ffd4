/// <summary>
/// The data a ResourceHolder holds; the holder only stores and hands it back.
/// </summary>
public class ResourceData
{
}
