/// <summary>
/// States 0 through 6, which NativeItem.State reads from offset 16.
/// </summary>
public enum NativeState
{
    Zero = 0,
    One = 1,
    Two = 2,
    Three = 3,
    Four = 4,
    Five = 5,
    Six = 6,
}
