/// <summary>
/// A class with no state and only a parameterless constructor.
/// </summary>
public class EmptyRecord
{
public EmptyRecord()
        {
        }
}
