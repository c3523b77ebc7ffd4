/*
 * Five layer configuration levels, from Minimum at 0 to Complete at 4.
 */
namespace Solbetec.SharedFiles.SoundingGrid
{
public enum SoundingGridLayerConfiguration
{
	Minimum = 0x0,
	Simple = 0x1,
	Standard = 0x2,
	Extended = 0x3,
	Complete = 0x4
}
}
