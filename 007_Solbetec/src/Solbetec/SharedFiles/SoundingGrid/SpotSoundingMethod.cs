/*
 * Two spot sounding methods: MinimumDistance 0, FixedGridDistance 1.
 */
namespace Solbetec.SharedFiles.SoundingGrid
{
public enum SpotSoundingMethod
{
	MinimumDistance = 0x0,
	FixedGridDistance = 0x1
}
}
