/*
 * Contract for layer settings: a layer kind and a raw native settings pointer.
 */
namespace Solbetec.VolumeCalculation.Settings
{
    public interface ILayerSettings
    {
        LayerType LayerType { get; }

        unsafe NativeLayerSettings* native { get; }
    }
}
