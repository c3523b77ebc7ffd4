/*
 * Eight sounding grid attributes, Mean through Custom, numbered 0 to 7.
 */
namespace Solbetec.SharedFiles.SoundingGrid
{
public enum SoundingGridAttribute
{
	Mean = 0x0,
	Count = 0x1,
	StandardDeviation = 0x2,
	Minimum = 0x3,
	Maximum = 0x4,
	DateTime = 0x5,
	Quality = 0x6,
	Custom = 0x7
}
}
