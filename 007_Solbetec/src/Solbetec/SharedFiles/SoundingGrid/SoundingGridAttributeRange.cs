/*
 * Holds a minimum and a maximum as plain doubles that can be read and set. The parameterless
 * constructor gives a range of 0 to 0, and no order between the two bounds is enforced.
 */
namespace Solbetec.SharedFiles.SoundingGrid
{
    public class SoundingGridAttributeRange : System.IDisposable
    {
        private double _minimum;
        private double _maximum;
        public SoundingGridAttributeRange(double minimum, double maximum)
        {
            this._minimum = minimum;
            this._maximum = maximum;
        }
        public SoundingGridAttributeRange()
        {
            this._minimum = 0;
            this._maximum = 0;
        }
        public double Minimum
        {
            get { return this._minimum; }
            set { this._minimum = value; }
        }

        public double Maximum
        {
            get { return this._maximum; }
            set { this._maximum = value; }
        }

        #region Dispose
        /// <summary>
        /// There is nothing to release; Dispose calls this with true and then suppresses
        /// finalization.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
        }
        public void Dispose()
        {
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
        }
        #endregion
    }
}
