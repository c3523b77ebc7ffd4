/// <summary>
/// Kinds of label, with Empty as zero, the default value.
/// </summary>
public enum LabelKind
{
	Empty,
	Short = 1,
	Medium = 2,
	Long = 3,
	Flag = 4,
	Token = 5,
	Pair = 6,
	Group = 7,
	Set = 8,
	List = 9,
	Map = 10,
	Tree = 11
}
