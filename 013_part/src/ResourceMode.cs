/// <summary>
/// Resource states; Unset is zero and is what ResourceHolder starts with.
/// </summary>
public enum ResourceMode
{
	Unset,
	Open = 1,
	Closed = 2,
	Reading = 3,
	Writing = 4,
	Error = 5
}
