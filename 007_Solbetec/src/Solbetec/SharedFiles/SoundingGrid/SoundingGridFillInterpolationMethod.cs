/*
 * Two fill interpolation choices: TriangleSurface is 0, Digipol is 1.
 */
namespace Solbetec.SharedFiles.SoundingGrid
{
public enum SoundingGridFillInterpolationMethod
{
	TriangleSurface = 0x0,
	Digipol = 0x1
}
}
