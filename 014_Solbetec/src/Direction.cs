/// <summary>
/// Six directions: four compass points numbered clockwise from zero, then Up and Down.
/// </summary>
public enum Direction
{
    North = 0,
    East = 1,
    South = 2,
    West = 3,
    Up = 4,
    Down = 5,
}
