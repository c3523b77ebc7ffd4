/*
 * Layer content kinds, from Bathymetry at 0 to Other at 3.
 */
namespace Solbetec.SharedFiles.SoundingGrid
{
public enum SoundingGridLayerType
{
	Bathymetry = 0x0,
	SideScan = 0x1,
	MagnetoMeter = 0x2,
	Other = 0x3
}
}
