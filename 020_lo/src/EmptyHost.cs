/// <summary>
/// Holds no state and has only a public parameterless constructor.
/// </summary>
internal class EmptyHost
{
    public EmptyHost()
    {
    }
}
