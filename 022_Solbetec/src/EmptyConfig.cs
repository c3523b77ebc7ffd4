/// <summary>
/// Declares a public class with no members, fields or behavior.
/// </summary>
public class EmptyConfig
{
}
