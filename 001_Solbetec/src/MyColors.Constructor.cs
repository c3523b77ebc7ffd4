/// <summary>
/// Holds no state, and its constructor does nothing.
/// </summary>
internal class DefaultHost
{
    public DefaultHost()
    {
    }
}
