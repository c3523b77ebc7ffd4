/*
 * Four ways of choosing grid colour values, numbered 0 to 3.
 */
namespace Solbetec.SharedFiles.SoundingGrid
{
public enum SoundingGridColorValueModes
{
	ProjectSettings = 0x0,
	ColorMap = 0x1,
	UserDefined = 0x2,
	AutoScale = 0x3
}
}
