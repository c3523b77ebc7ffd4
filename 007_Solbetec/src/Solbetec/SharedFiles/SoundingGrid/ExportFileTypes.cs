/*
 * Export target formats for a sounding grid, numbered 0 to 4.
 */
namespace Solbetec.SharedFiles.SoundingGrid
{
public enum ExportFileTypes
{
	ASCII = 0x0,
	ArcInfo = 0x1,
	SoundingGrid = 0x2,
	Tiff = 0x3,
	GeoidModel = 0x4
}
}
