/// <summary>
/// Stateless class that has nothing but a public parameterless constructor.
/// </summary>
public class PlainMarker
{
    public PlainMarker()
    {
    }
}
