/// <summary>
/// Nine int codes, First = 0 through Ninth = 8, which ConstituentIndexer.GetIndex returns
/// unchanged.
/// </summary>
public enum OrdinalGroup : int
{
    First = 0,
    Second = 1,
    Third = 2,
    Fourth = 3,
    Fifth = 4,
    Sixth = 5,
    Seventh = 6,
    Eighth = 7,
    Ninth = 8
}
