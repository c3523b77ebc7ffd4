/// <summary>
/// Four quality stages numbered 0 to 3, with Draft as the default value.
/// </summary>
public enum Quality
{
    Draft = 0,
    Review = 1,
    Approved = 2,
    Released = 3,
}
