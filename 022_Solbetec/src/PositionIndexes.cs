/// <summary>
/// Groups eleven integer position indexes, each set to -1 when an instance is created.
/// </summary>
public class PositionIndexes
{
	public int LeftIndex = -1;
	public int RightIndex = -1;
	public int TopIndex = -1;
	public int BottomIndex = -1;
	public int FirstIndex = -1;
	public int LastIndex = -1;
	public int MinIndex = -1;
	public int MaxIndex = -1;
	public int MedianIndex = -1;
	public int PivotIndex = -1;
	public int CursorIndex = -1;
}
