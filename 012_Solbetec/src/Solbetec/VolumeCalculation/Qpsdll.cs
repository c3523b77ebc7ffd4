/*
 * Defines the layer kind and grid attribute enums; the settings classes read both from native
 * memory as raw ints and cast them.
 */
namespace Solbetec.VolumeCalculation
{
    /// <summary>
    /// Every nonzero value is a distinct power of two.
    /// </summary>
    public enum LayerType
    {
        Unknown = 0,
        Survey = 1,
        Grid = 2,
        Gis = 4,
        Reference = 8,
    }

    public enum GridAttribute
    {
        gridattributeMean = 0,
        gridattributeDeep = 1,
        gridattributeShallow = 2,
        gridattributeCount = 3,
        gridattributeSD = 4,
        gridattributeReference = 5,
        gridattributeCombination = 6,
        gridattributeTime = 7,
        gridattributeQuality = 8,
        gridattributeLast = 9,
    }
}
