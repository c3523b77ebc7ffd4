/*
 * Fill write mode choices: Overwrite is 0, Merge is 1.
 */
namespace Solbetec.SharedFiles.SoundingGrid
{
public enum SoundingGridFillWriteMode
{
	Overwrite = 0x0,
	Merge = 0x1
}
}
