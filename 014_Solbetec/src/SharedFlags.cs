/// <summary>
/// Holds one public static Enabled flag, true by default, shared by its subclasses.
/// </summary>
internal class SharedFlags
{
	public static bool Enabled = true;
}
