/// <summary>Where a ColorBandList's bands come from; the list only stores it.</summary>
public class ColorBandSource
{
}
