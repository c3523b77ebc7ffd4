/*
 * Cell filter values: All at zero, then Empty, Filled, Interpolated.
 */
namespace Solbetec.SharedFiles.SoundingGrid
{
public enum SoundingGridCellType
{
	All = 0x0,
	Empty = 0x1,
	Filled = 0x2,
	Interpolated = 0x3
}
}
