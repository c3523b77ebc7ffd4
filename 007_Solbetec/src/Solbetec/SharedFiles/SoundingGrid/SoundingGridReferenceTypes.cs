/*
 * Grid reference kinds, from None at 0 to DateTime at 4.
 */
namespace Solbetec.SharedFiles.SoundingGrid
{
public enum SoundingGridReferenceTypes
{
	None = 0x0,
	SoundingGrid = 0x1,
	Value = 0x2,
	DesignModel = 0x3,
	DateTime = 0x4
}
}
