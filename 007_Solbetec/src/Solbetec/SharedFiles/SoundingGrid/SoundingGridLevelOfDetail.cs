/*
 * Each LevelN value is log2 of N, e.g. Level8 is 3.
 */
namespace Solbetec.SharedFiles.SoundingGrid
{
public enum SoundingGridLevelOfDetail
{
	Lowest = 0x0,
	Level2 = 0x1,
	Level4 = 0x2,
	Level8 = 0x3,
	Level16 = 0x4,
	Overview = 0x5
}
}
