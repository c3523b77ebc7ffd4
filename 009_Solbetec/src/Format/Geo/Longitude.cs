using System;
using System.Xml.Serialization;

namespace Solbetec.Format.Geo
{
    public class Longitude
    {
        /// <summary>
        /// Signed decimal degrees, positive to the east. The value stays 0 until set, and neither
        /// the constructors nor the setter check it.
        /// </summary>
        private Double _value = 0;

        public Longitude()
            : base()
        {
        }

        public Longitude(Double value)
            : base()
        {
            _value = value;
        }

        public Longitude(DMS dms)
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
        /// The bounds are inclusive, so -180 and 180 both pass. NaN fails.
        /// </summary>
        public Boolean IsValid()
        {
            return ((_value >= -180) && (_value <= 180));
        }

        public static Boolean IsValid(Double value)
        {
            return ((value >= -180) && (value <= 180));
        }

        /// <summary>
        /// Zero counts as east, so the prime meridian is written with E.
        /// </summary>
        public Boolean IsEast()
        {
            return (_value >= 0);
        }

        /// <summary>
        /// Defaults to the DMS notation, unlike the fallback of ToString(format), which writes
        /// nine-decimal signed degrees.
        /// </summary>
        public override String ToString()
        {
            return ToString(FormatGeoEnumerations.DMS);
        }

        public static String RegularExpression
        {
            get
            {
                return RegEx(FormatGeoEnumerations.DMS);
            }
        }

        /// <summary>
        /// The patterns are unanchored. The sexagesimal ones expect degrees written with three
        /// digits, matching the "000" format ToString uses; only the decimal-degree patterns accept
        /// one or two digits.
        /// </summary>
        public static String RegEx(FormatGeoEnumerations format)
        {
            switch (format)
            {
                case FormatGeoEnumerations.DMS:
                case FormatGeoEnumerations.DMS_MM:
                    // Matches for example "012;30;15.250E". The seconds need a fraction, and 180
                    // is allowed only with zero minutes and seconds.
                    return @"((0[0-9][0-9]|1[0-7][0-9]);([0-5][0-9]);([0-5][0-9])\.\d+|180;0{1,2};0{1,2}(\.0+))( ?)(W|E)";
                case FormatGeoEnumerations.DMM:
                case FormatGeoEnumerations.DMM_MM:
                    // Decimal minutes such as "120;30.50000W". The minutes must carry a fraction.
                    return @"((0[0-9][0-9]|1[0-7][0-9]);([0-5][0-9](\.\d+))|(180;0{1,2}\.0+))( ?)(W|E)";
                case FormatGeoEnumerations.DDD:
                case FormatGeoEnumerations.DDD_MM:
                    // Decimal degrees with a letter, such as "7.500000E" or "120.000000W". The
                    // fraction is required.
                    return @"(([0-9]|[0-9][0-9]|1[0-7][0-9])(\.\d+)|180(\.0+))( ?)(W|E)";
                case FormatGeoEnumerations.DDD_NH:
                case FormatGeoEnumerations.DDD_NH_MM:
                    // Optional sign and no letter, such as "-120.5000000".
                    return @"[-+]?(([0-9]|[0-9][0-9]|1[0-7][0-9])(\.\d+)|180(\.0+))";
            }
            // Unknown enum values get the DMS pattern.
            return @"((0[0-9][0-9]|1[0-7][0-9]);([0-5][0-9]);([0-5][0-9])\.\d+|180;0{1,2};0{1,2}(\.0+))( ?)(W|E)";
        }

        public String ToString(FormatGeoEnumerations format)
        {
            switch (format)
            {
                case FormatGeoEnumerations.DMS:
                {
                        // The second DMS argument is false here and true in Latitude. The letter
                        // is E only when DMS reports Hemisphere.East.
                        DMS dms = new DMS(_value, false);
                        // Degrees are padded to three digits, so 7 degrees prints as "007".
                        return String.Format("{0:000};{1:00};{2:00.000}{3}",
                            dms.Degrees, dms.Minutes, dms.Seconds, dms.Hemisphere == Hemisphere.East ? "E" : "W");
                }
                case FormatGeoEnumerations.DMS_MM:
                    {
                        DMS dms = new DMS(_value, false);
                        // Five decimals on the seconds instead of three.
                        return String.Format("{0:000};{1:00};{2:00.00000}{3}",
                            dms.Degrees, dms.Minutes, dms.Seconds, dms.Hemisphere == Hemisphere.East ? "E" : "W");
                    }
                case FormatGeoEnumerations.DMM:
                {
                        DMS dms = new DMS(_value, false);
                        // The seconds go back into fractional minutes: 15 minutes and 45 seconds
                        // give 15.75, printed "15.75000".
                        var decMinutes = dms.Minutes + (dms.Seconds / 60.0);
                        return String.Format("{0:000};{1:00.00000}{2}",
                            dms.Degrees, decMinutes, dms.Hemisphere == Hemisphere.East ? "E" : "W");
                    }
                case FormatGeoEnumerations.DMM_MM:
                    {
                        DMS dms = new DMS(_value, false);
                        var decMinutes = dms.Minutes + (dms.Seconds / 60.0);
                        // Seven decimals on the minutes instead of five.
                        return String.Format("{0:000};{1:00.0000000}{2}",
                            dms.Degrees, decMinutes, dms.Hemisphere == Hemisphere.East ? "E" : "W");
                    }
                case FormatGeoEnumerations.DDD:
                {
                        // The sign becomes the letter: -120.5 prints "120.500000W".
                        return String.Format("{0:F6}{1}", System.Math.Abs(_value), IsEast() ? "E" : "W");
                }
                case FormatGeoEnumerations.DDD_MM:
                {
                        // Eight decimals instead of six.
                        return String.Format("{0:F8}{1}", System.Math.Abs(_value), IsEast() ? "E" : "W");
                    }
                case FormatGeoEnumerations.DDD_NH:
                {
                        // The sign is kept and no letter is added: -120.5 prints "-120.5000000".
                        return String.Format("{0:F7}", _value);
                }
                case FormatGeoEnumerations.DDD_NH_MM:
                default:
                {
                        // Unknown formats also land here, so -120.5 gives "-120.500000000".
                        return String.Format("{0:F9}", _value);
                }
            }
        }

        /// <summary>
        /// Returns null for a missing or non-longitude hemisphere, a wrong component count, or a
        /// FormatException or InvalidCastException during conversion. Other exceptions propagate.
        /// The range is not checked, so use IsValid on the result.
        /// </summary>
        public static Longitude FromString(String longitudeString, FormatGeoEnumerations format)
        {
            Longitude longitude = null;

            try
            {
                switch (format)
                {
                    case FormatGeoEnumerations.DMS:
                    case FormatGeoEnumerations.DMS_MM:
                        {
                            string longitudeSub;
                            Hemisphere hemisphere;
                            if (GeoParseHelper.FindAndStripHemisphere(longitudeString, out longitudeSub, out hemisphere))
                            {
                                // Space, semicolon and colon all split components, and empty
                                // pieces are removed, so "120:30:15.5" gives three parts.
                                String[] longitudeComponents = longitudeSub.Split(new Char[] { ' ', ';', ':' }, StringSplitOptions.RemoveEmptyEntries);
                                if (longitudeComponents.GetLength(0) == 3)
                                {
                                    if (GeoParseHelper.IsLongitude(hemisphere))
                                    {
                                        Int32 degrees = Convert.ToInt32(longitudeComponents[0]);
                                        Int32 minutes = Convert.ToInt32(longitudeComponents[1]);
                                        // Degrees and minutes go through Convert.ToInt32, so
                                        // "120.5" as degrees throws FormatException and yields
                                        // null.
                                        Double seconds = Convert.ToDouble(longitudeComponents[2]);
                                        longitude = new Longitude(new DMS { Degrees = degrees, Minutes = minutes, Seconds = seconds, Hemisphere = hemisphere });
                                    }
                                }
                            }
                            break;
                        }
                    case FormatGeoEnumerations.DMM:
                    case FormatGeoEnumerations.DMM_MM:
                        {
                            string longitudeSub;
                            Hemisphere hemisphere;
                            if (GeoParseHelper.FindAndStripHemisphere(longitudeString, out longitudeSub, out hemisphere))
                            {
                                String[] longitudeComponents = longitudeSub.Split(new Char[] { ' ', ';', ':' }, StringSplitOptions.RemoveEmptyEntries);
                                if (longitudeComponents.GetLength(0) == 2)
                                {
                                    if (GeoParseHelper.IsLongitude(hemisphere))
                                    {
                                        Int32 degrees = Convert.ToInt32(longitudeComponents[0]);
                                        Double decimalMinutes = Convert.ToDouble(longitudeComponents[1]);
                                        // Whole minutes and leftover seconds: 12.25 minutes gives
                                        // 12 minutes and 0.25 * 60 = 15 seconds.
                                        Int32 minutesInt = Convert.ToInt32(System.Math.Floor(decimalMinutes));
                                        Double seconds = (decimalMinutes - minutesInt) * 60.0;
                                        DMS dms = new DMS { Degrees = degrees, Minutes = minutesInt, Seconds = seconds, Hemisphere = hemisphere };
                                        longitude = new Longitude(dms);
                                    }
                                }
                            }
                            break;
                        }
                    case FormatGeoEnumerations.DDD:
                    case FormatGeoEnumerations.DDD_MM:
                        {
                            string longitudeSub;
                            Hemisphere hemisphere;
                            if (GeoParseHelper.FindAndStripHemisphere(longitudeString, out longitudeSub, out hemisphere))
                            {
                                String[] longitudeComponents = longitudeSub.Split(new Char[] { ' ', ';', ':' }, StringSplitOptions.RemoveEmptyEntries);
                                if (longitudeComponents.Length == 1)
                                {
                                    if (GeoParseHelper.IsLongitude(hemisphere))
                                    {
                                        Double valueNH = Convert.ToDouble(longitudeComponents[0]);
                                        // West makes the value negative, so 120.5 with West
                                        // becomes -120.5. Text that already has a minus sign is
                                        // negated again.
                                        if (hemisphere == Hemisphere.West)
                                        {
                                            valueNH *= -1;
                                        }
                                        longitude = new Longitude(valueNH);
                                    }
                                }
                            }
                            break;
                        }
                    case FormatGeoEnumerations.DDD_NH:
                    case FormatGeoEnumerations.DDD_NH_MM:
                    default:
                    {
                        // The plain signed number is converted directly. A null string converts to
                        // 0, giving a longitude of 0 rather than null.
                        Double valueNH = Convert.ToDouble(longitudeString);
                        longitude = new Longitude(valueNH);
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

            return longitude;
        }

        public static Longitude Parse(string longitudeString)
        {
            // Only the DMS notation with E or W is accepted. Bad input gives null rather than an
            // exception, except where FromString lets one through.
            return Longitude.FromString(longitudeString, FormatGeoEnumerations.DMS);
        }
    }
}
