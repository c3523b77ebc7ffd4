/*
 * Converts a latitude in signed decimal degrees to and from text in several notations chosen by
 * FormatGeoEnumerations: degrees;minutes;seconds, degrees;decimal minutes, decimal degrees with an
 * N/S letter, and signed decimal degrees with no letter. ToString goes through DMS for the
 * sexagesimal notations and uses String.Format for the decimal ones. FromString strips and checks
 * the hemisphere with GeoParseHelper, splits the rest into components and rebuilds the value
 * through DMS or a signed double. RegEx gives a pattern for each notation, and the overloads that
 * take no format all use the DMS notation. Numbers are written and read with the current culture,
 * so a round trip needs the same culture on both sides.
 */
using System;

namespace Solbetec.Format.Geo
{
    public class Latitude
    {
        /// <summary>
        /// Signed decimal degrees, positive to the north. The value stays 0 until set, and neither
        /// the constructors nor the Value setter check the range.
        /// </summary>
        private Double _value = 0;

        public Latitude()
            : base()
        {
        }

        public Latitude(Double value)
            : base()
        {
            _value = value;
        }

        public Latitude(DMS dms)
            : base()
        {
            _value = dms.ToDouble();
        }

        public Double Value
        {
            get
            {
                return _value;
            }
            set
            {
                _value = value;
            }
        }

        /// <summary>
        /// The bounds are inclusive, so -90 and 90 are valid. NaN fails both comparisons and is
        /// reported invalid.
        /// </summary>
        public Boolean IsValid()
        {
            return ((_value >= -90) && (_value <= 90));
        }

        /// <summary>
        /// The same inclusive -90..90 test, applied to a raw double before any Latitude exists.
        /// </summary>
        public static Boolean IsValid(Double value)
        {
            return ((value >= -90) && (value <= 90));
        }

        /// <summary>
        /// Zero counts as north, so the equator is written with N in the DDD notations.
        /// </summary>
        public Boolean IsNorth()
        {
            return (_value >= 0);
        }

        /// <summary>
        /// Uses the DMS notation. ToString(format) does not fall back to it for unknown formats;
        /// there it writes nine-decimal signed degrees.
        /// </summary>
        public override String ToString()
        {
            return ToString(FormatGeoEnumerations.DMS);
        }

        public static string RegularExpression
        {
            get
            {
                return RegEx(FormatGeoEnumerations.DMS);
            }
        }

        /// <summary>
        /// The patterns are not anchored, so a match can succeed on text that only contains a
        /// latitude. The sexagesimal patterns need two-digit degrees from 00 to 89, or exactly 90
        /// with zero minutes and seconds.
        /// </summary>
        public static String RegEx(FormatGeoEnumerations format)
        {
            switch (format)
            {
                case FormatGeoEnumerations.DMS:
                case FormatGeoEnumerations.DMS_MM:
                    // Matches for example "45;30;15.250N". The seconds must carry a fraction, and
                    // a space may come before the letter.
                    return @"(([0-8][0-9]);([0-5][0-9]);([0-5][0-9])(\.\d+)|90;0{1,2};0{1,2}(\.0+))( ?)(N|S)";
                case FormatGeoEnumerations.DMM:
                case FormatGeoEnumerations.DMM_MM:
                    // Decimal minutes form, such as "45;30.50000S". The minutes part must have a
                    // fraction.
                    return @"(([0-8][0-9]);([0-5][0-9])(\.\d+)|(90;0{1,2}(\.0+)))( ?)(N|S)";
                case FormatGeoEnumerations.DDD:
                case FormatGeoEnumerations.DDD_MM:
                    // Decimal degrees followed by a letter, such as "45.500000N". The fraction is
                    // required.
                    return @"([0-8][0-9](\.\d+)|90\.0+)( ?)(N|S)";
                case FormatGeoEnumerations.DDD_NH:
                case FormatGeoEnumerations.DDD_NH_MM:
                    // Signed form with no letter, such as "-45.5000000". A leading + or - is
                    // optional.
                    return @"[-+]?([0-8][0-9](\.\d+)|90(\.0+))";
            }
            // Any other enum value gets the DMS pattern.
            return @"(([0-8][0-9]);([0-5][0-9]);([0-5][0-9])(\.\d+)|90;0{1,2};0{1,2}(\.0+))( ?)(N|S)";
        }

        public String ToString(FormatGeoEnumerations format)
        {
            switch (format)
            {
                case FormatGeoEnumerations.DMS:
                    {
                        // DMS receives the signed value and supplies degrees, minutes, seconds and
                        // hemisphere. The letter is N only when DMS reports Hemisphere.North.
                        DMS dms = new DMS(_value, true);
                        return String.Format("{0:00};{1:00};{2:00.000}{3}",
                            dms.Degrees, dms.Minutes, dms.Seconds, dms.Hemisphere == Hemisphere.North ? "N" : "S");
                    }
                case FormatGeoEnumerations.DMS_MM:
                    {
                        DMS dms = new DMS(_value, true);
                        // Same layout as DMS, with five decimals on the seconds instead of three.
                        return String.Format("{0:00};{1:00};{2:00.00000}{3}",
                            dms.Degrees, dms.Minutes, dms.Seconds, dms.Hemisphere == Hemisphere.North ? "N" : "S");
                    }
                case FormatGeoEnumerations.DMM:
                    {
                        DMS dms = new DMS(_value, true);
                        // The seconds are folded back into fractional minutes: 30 minutes and 30
                        // seconds give 30.5, written "30.50000".
                        var decMinutes = dms.Minutes + (dms.Seconds / 60.0);
                        return String.Format("{0:00};{1:00.00000}{2}",
                            dms.Degrees, decMinutes, dms.Hemisphere == Hemisphere.North ? "N" : "S");
                    }
                case FormatGeoEnumerations.DMM_MM:
                    {
                        DMS dms = new DMS(_value, true);
                        var decMinutes = dms.Minutes + (dms.Seconds / 60.0);
                        // Seven decimals on the minutes instead of five.
                        return String.Format("{0:00};{1:00.0000000}{2}",
                            dms.Degrees, decMinutes, dms.Hemisphere == Hemisphere.North ? "N" : "S");
                    }
                case FormatGeoEnumerations.DDD:
                    {
                        // The sign moves into the letter: -12.5 is written "12.500000S".
                        return String.Format("{0:F6}{1}", System.Math.Abs(_value), IsNorth() ? "N" : "S");
                    }
                case FormatGeoEnumerations.DDD_MM:
                    {
                        // Eight decimals instead of six.
                        return String.Format("{0:F8}{1}", System.Math.Abs(_value), IsNorth() ? "N" : "S");
                    }
                case FormatGeoEnumerations.DDD_NH:
                    {
                        // Keeps the sign and adds no letter: -12.5 gives "-12.5000000".
                        return String.Format("{0:F7}", _value);
                    }
                case FormatGeoEnumerations.DDD_NH_MM:
                // Unknown formats share this nine-decimal signed output, so -12.5 gives
                // "-12.500000000".
                default:
                    {
                        return String.Format("{0:F9}", _value);
                    }
            }
        }

        /// <summary>
        /// Returns null when the hemisphere is not found, the component count is wrong,
        /// GeoParseHelper.IsLatitude rejects the hemisphere, or a number fails to convert. No range
        /// check is made, so call IsValid on the result. Any exception other than the two caught,
        /// such as OverflowException from Convert.ToInt32, reaches the caller.
        /// </summary>
        public static Latitude FromString(String latitudeString, FormatGeoEnumerations format)
        {
            Latitude latitude = null;

            try
            {
                switch (format)
                {
                    case FormatGeoEnumerations.DMS:
                    case FormatGeoEnumerations.DMS_MM:
                        {
                            string latitudeSub;
                            Hemisphere hemisphere;
                            if (GeoParseHelper.FindAndStripHemisphere(latitudeString, out latitudeSub, out hemisphere))
                            {
                                // Space, semicolon and colon all separate components, and empty
                                // entries are dropped. So "45 30 15.25", "45:30:15.25" and
                                // "45;;30;15.25" each give three parts.
                                String[] latitudeComponents = latitudeSub.Split(new Char[] { ' ', ';', ':' }, StringSplitOptions.RemoveEmptyEntries);
                                if (latitudeComponents.GetLength(0) == 3)
                                {
                                    if (GeoParseHelper.IsLatitude(hemisphere))
                                    {
                                        Int32 degrees = Convert.ToInt32(latitudeComponents[0]);
                                        Int32 minutes = Convert.ToInt32(latitudeComponents[1]);
                                        Double seconds = Convert.ToDouble(latitudeComponents[2]);
                                        // Degrees and minutes must be whole numbers. A fraction
                                        // there makes Convert.ToInt32 throw FormatException, and
                                        // the method then returns null.
                                        latitude = new Latitude(new DMS { Degrees = degrees, Minutes = minutes, Seconds = seconds, Hemisphere = hemisphere });
                                    }
                                }
                            }
                            break;
                        }
                    case FormatGeoEnumerations.DMM:
                    case FormatGeoEnumerations.DMM_MM:
                        {
                            string latitudeSub;
                            Hemisphere hemisphere;
                            if (GeoParseHelper.FindAndStripHemisphere(latitudeString, out latitudeSub, out hemisphere))
                            {
                                String[] latitudeComponents = latitudeSub.Split(new Char[] { ' ', ';', ':' }, StringSplitOptions.RemoveEmptyEntries);
                                if (latitudeComponents.GetLength(0) == 2)
                                {
                                    if (GeoParseHelper.IsLatitude(hemisphere))
                                    {
                                        Int32 degrees = Convert.ToInt32(latitudeComponents[0]);
                                        Double decimalMinutes = Convert.ToDouble(latitudeComponents[1]);
                                        // The decimal minutes are split into whole minutes and
                                        // seconds: 30.75 gives 30 minutes and 0.75 * 60 = 45
                                        // seconds.
                                        Int32 minutesInt = Convert.ToInt32(System.Math.Floor(decimalMinutes));
                                        Double seconds = (decimalMinutes - minutesInt) * 60.0;
                                        DMS dms = new DMS { Degrees = degrees, Minutes = minutesInt, Seconds = seconds, Hemisphere = hemisphere };
                                        latitude = new Latitude(dms);
                                    }
                                }
                            }
                            break;
                        }
                    case FormatGeoEnumerations.DDD:
                    case FormatGeoEnumerations.DDD_MM:
                        {
                            string latitudeSub;
                            Hemisphere hemisphere;
                            if (GeoParseHelper.FindAndStripHemisphere(latitudeString, out latitudeSub, out hemisphere))
                            {
                                String[] latitudeComponents = latitudeSub.Split(new Char[] { ' ', ';', ':' }, StringSplitOptions.RemoveEmptyEntries);
                                if (latitudeComponents.Length == 1)
                                {
                                    if (GeoParseHelper.IsLatitude(hemisphere))
                                    {
                                        Double valueNH = Convert.ToDouble(latitudeComponents[0]);
                                        // The letter sets the sign, so 12.5 with South becomes
                                        // -12.5. If the remaining text carries its own minus sign,
                                        // that value is negated as well.
                                        if (hemisphere == Hemisphere.South)
                                        {
                                            valueNH *= -1;
                                        }
                                        latitude = new Latitude(valueNH);
                                    }
                                }
                            }
                            break;
                        }
                    case FormatGeoEnumerations.DDD_NH:
                    case FormatGeoEnumerations.DDD_NH_MM:
                    default:
                        {
                            Double valueNH = Convert.ToDouble(latitudeString);
                            latitude = new Latitude(valueNH);
                            break;
                        }
                }
            }
            catch (System.InvalidCastException)
            {
                return null;
            }
            catch (System.FormatException)
            {
                return null;
            }

            return latitude;
        }

        public static Latitude Parse(string latitudeString)
        {
            // Accepts only the DMS notation with a hemisphere letter. Like FromString, it returns
            // null instead of throwing for a wrong count or a bad number.
            return Latitude.FromString(latitudeString, FormatGeoEnumerations.DMS);
        }
    }
}
