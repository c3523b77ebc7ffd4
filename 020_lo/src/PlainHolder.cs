/// <summary>
/// Stateless class with only a public parameterless constructor.
/// </summary>
public class PlainHolder
{
    public PlainHolder()
    {
    }
}
