/// <summary>
/// Groups a free-text notes string with twelve integer indexes, each starting at -1 until a caller
/// assigns it.
/// </summary>
public class ItemIndexes
{
	public string Notes;
	public int ItemIndex = -1;
	public int SlotIndex = -1;
	public int RowNumber = -1;
	public int ColumnNumber = -1;
	public int PageIndex = -1;
	public int GroupIndex = -1;
	public int LevelIndex = -1;
	public int BranchIndex = -1;
	public int ChannelIndex = -1;
	public int LaneIndex = -1;
	public int TrackIndex = -1;
	public int ShelfIndex = -1;
}
