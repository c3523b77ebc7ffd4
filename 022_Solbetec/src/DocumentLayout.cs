/// <summary>
/// Holds a document's title, subtitle, lock flag and four margins, plus three grouped index
/// records.
/// </summary>
public class DocumentLayout
{
	public string Title;
	public string Subtitle;
	public bool IsLocked;
	public double MarginLeft;
	public double MarginRight;
	public double MarginTop;
	public double MarginBottom;
	public RecordIndexes Metadata;
	public PositionIndexes Positions;
	public ItemIndexes Extents;
}
