/// <summary>
/// Groups eight descriptive strings, left null by default, with nine integer indexes that each
/// start at -1.
/// </summary>
public class RecordIndexes
{
	public string Name;
	public string Description;
	public string Author;
	public string Category;
	public string Label;
	public string Tag;
	public string Prefix;
	public string Suffix;
	public int SortIndex = -1;
	public int WidthIndex = -1;
	public int HeightIndex = -1;
	public int DepthIndex = -1;
	public int StartIndex = -1;
	public int EndIndex = -1;
	public int LimitIndex = -1;
	public int NumberIndex = -1;
	public int OffsetIndex = -1;
}
