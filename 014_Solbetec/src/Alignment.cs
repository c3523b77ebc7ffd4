/// <summary>
/// Four horizontal placements numbered from zero, with Left as the default value.
/// </summary>
public enum Alignment
{
    Left = 0,
    Center = 1,
    Right = 2,
    Justify = 3,
}
