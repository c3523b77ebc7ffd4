/*
 * Layer operations numbered 1 to 7, with Unknown at 0.
 */
namespace Solbetec.SharedFiles.SoundingGrid
{
public enum SoundingGridLayerOperationTypes
{
	Unknown = 0x0,
	Add = 0x1,
	Subtract = 0x2,
	Multiply = 0x3,
	Maximum = 0x4,
	Minimum = 0x5,
	Copy = 0x6,
	Diff = 0x7
}
}
