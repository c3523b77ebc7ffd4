namespace Solbetec.VolumeCalculation.Settings
{
    public partial class VolumeCalculationSettings
    {
        private bool owned;

        /// <summary>New settings: no layers yet, tolerances and link distance and angle 0.</summary>
        public unsafe VolumeCalculationSettings() : this(Module1.NewSettings())
        {
            this.owned = true;
        }

        /// <summary>Frees the block when these settings made it; the layer blocks stay their owners'.</summary>
        private unsafe void a()
        {
            if (this.owned && !this.isDisposed)
                Module1.b(this._init);
            this.isDisposed = true;
        }
    }
}
