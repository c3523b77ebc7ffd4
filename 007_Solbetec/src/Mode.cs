/// <summary>
/// Three-value mode enum numbered explicitly from 0 to 2.
/// </summary>
public enum Mode
{
	Option1 = 0,
	Option2 = 1,
	Option3 = 2
}
