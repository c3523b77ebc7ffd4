/// <summary>
/// Nests a Severity enum holding None, Warning and Error, valued 0 to 2.
/// </summary>
public class LoaderCodes
{
	public enum Severity
	{
		None,
		Warning,
		Error
	}
}
