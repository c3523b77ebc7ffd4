namespace Solbetec.VolumeCalculation
{
    using Solbetec.VolumeCalculation.Results;
    using Solbetec.VolumeCalculation.Settings;

    public partial class VolumeCalculator
    {
        /// <summary>
        /// Calculates the volumes between the settings' active and reference layers; progress
        /// comes through ProgressChanged.
        /// </summary>
        public unsafe VolumeCalculationResults Execute(VolumeCalculationSettings settings)
        {
            return new VolumeCalculationResults(this._Engine.Calculate(settings.native));
        }
    }
}
