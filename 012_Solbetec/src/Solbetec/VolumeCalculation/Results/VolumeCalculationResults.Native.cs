/*
 * Builds the managed results over the block that the calculation filled, and frees that block
 * once.
 */
namespace Solbetec.VolumeCalculation.Results
{
    public partial class VolumeCalculationResults
    {
        /// <summary>Takes the results block that the calculation filled; Dispose frees it.</summary>
        internal unsafe VolumeCalculationResults(NativeResultsHandle* results)
        {
            this._results = results;
            // Each wrapper points into the block's own fields, so they read its values only while
            // the block lives.
            this._Design = new LayerResults(&results->Design);
            this._ReferenceLower = new LayerResults(&results->LowerTolerance);
            this._ReferenceUpper = new LayerResults(&results->UpperTolerance);
            this._ActiveStats = new LayerStatistics(&results->Active);
            this._ReferenceStats = new LayerStatistics(&results->Reference);
            this._DifferenceStats = new LayerStatistics(&results->Difference);
        }

        private unsafe void a()
        {
            if (this._results != null)
                Module1.FreeResults(this._results);
            // Clearing the field makes any later call skip the free.
            this._results = null;
        }
    }
}
