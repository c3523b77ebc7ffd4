/*
 * Twelve bin properties from Flags to Time; 0xa and 0xb are 10 and 11.
 */
namespace Solbetec.SharedFiles.SoundingGrid
{
public enum SoundingGridBinProperty
{
	Flags = 0x0,
	Count = 0x1,
	SigmaX = 0x2,
	SigmaX2 = 0x3,
	Minimum = 0x4,
	Maximum = 0x5,
	GridXMin = 0x6,
	GridXMax = 0x7,
	GridYMin = 0x8,
	GridYMax = 0x9,
	Quality = 0xa,
	Time = 0xb
}
}
