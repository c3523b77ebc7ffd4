using System;

namespace Solbetec.Format.Geo
{
    /// <summary>
    /// An IFormatProvider which will output Latitude or Longitude as text.
    /// </summary>
    public class GeoFormatter : IFormatProvider, ICustomFormatter
    {
        /// <summary>
        /// Creates a new instance of GeoFormatter which will output DMS with no decimals.
        /// </summary>
        public GeoFormatter()
        {
            // Defaults to longitude in DMS.
            GeoFormat = FormatGeoEnumerations.DMS;
            IsLongitude = true;
        }

        /// <summary>
        /// Creates a new instance of GeoFormatter which will output Latitude or Longitude as defined by 
        /// the <paramref name="format"/> and <paramref name="longitude"/> parameters.
        /// </summary>
        /// <param name="format"></param>
        /// <param name="longitude"></param>
        public GeoFormatter(FormatGeoEnumerations format, bool longitude)
        {
            GeoFormat = format;
            IsLongitude = longitude;
        }

        public FormatGeoEnumerations GeoFormat { get; set; }

        public bool IsLongitude { get; set; }

        #region IFormatProvider Members
        /// <summary>
        /// Returns an instance of GeoFormatter containing the same properties as 
        /// this instance.
        /// </summary>
        /// <param name="formatType">This paramater is currently ignored.</param>
        /// <returns></returns>
        public object GetFormat(Type formatType)
        {
            // Returns itself for any requested type, so string.Format receives it as the
            // ICustomFormatter.
            return this;
        }

        #endregion

        #region ICustomFormatter Members
        /// <summary>
        /// Formatter method which will handle the conversion.
        /// </summary>
        /// <param name="format">Not used in this method.</param>
        /// <param name="arg">The Double value to convert.</param>
        /// <param name="formatProvider">GeoFormatter instance which will be used for conversion instructions (DMS or Decimal)</param>
        /// <returns></returns>
        public string Format(string format, object arg, IFormatProvider formatProvider)
        {
            double d = Convert.ToDouble(arg);
            if (IsLongitude)
            {
                Longitude value = new Longitude(d);
                return value.ToString(GeoFormat);
            }
            else
            {
                Latitude value = new Latitude(d);
                return value.ToString(GeoFormat);
            }
        }
        #endregion

    }
}
