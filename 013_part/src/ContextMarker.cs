/// <summary>
/// Marker class with only a public parameterless constructor; it holds no state.
/// </summary>
public class ContextMarker
{
    public ContextMarker()
    {
    }
}
