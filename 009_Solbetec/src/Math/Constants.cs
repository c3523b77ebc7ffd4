/*
 * Numeric constants for angles, circle divisions, lengths and time. Each length is given in
 * meters, so a value times its InMeters factor gives meters, and meters divided by the factor give
 * the value back.
 */
using System;

namespace Solbetec.Math
{
    public static class Constants
    {
        public const double TwoPI     = System.Math.PI * 2d;
        public const double HalfPI    = System.Math.PI / 2d;
        public const double QuarterPI = System.Math.PI / 4d;

        public const double DegreesPerCircle = 360d;
        public const double GradiansPerCircle = 400d;
        /// <summary>
        /// A quarter circle is 90 degrees, 100 gradians or HalfPI radians, so a fraction of a
        /// circle converts the same way in every unit.
        /// </summary>
        public const double RadiansPerCircle = TwoPI;
        /// <summary>
        /// Degrees times this give radians, so 180 degrees gives PI.
        /// </summary>
        public const double RadiansPerDegree = System.Math.PI / 180d;

        public const double MinutesPerCircle = 360d * 60d;
        public const double SecondsPerCircle = 360d * 60d * 60d;
        public const double MinutesPerDegree = 60d;
        public const double SecondsPerMinute = 60d;
        public const double SecondsPerDegree = 60d * 60d;

        /*
         * Length conversions
         */
        public const double NauticalMileInMeters  = 1852d;
        public const double ImperialMileInMeters  = 1609.34721869d;
        public const double LightYearInMeters     = 9460528400000000.0d;
        public const double MileInMeters          = 1609.344d;
        public const double KilometerInMeters     = 1000d;
        public const double US_CableInMeters      = 219.456d;
        public const double CableInMeters         = 185.2d;
        public const double FurlongInMeters       = 201.168d;
        public const double ChainInMeters         = 20.1168d;
        public const double RodInMeters           = 5.0292d;
        public const double FathomInMeters        = 1.8288d;
        public const double MeterInMeters         = 1.0d;
        /// <summary>
        /// Slightly longer than FootInMeters (0.3048), by about two parts per million, so mixing
        /// the two shifts large coordinates.
        /// </summary>
        public const double SurveyFootInMeters    = 0.304800609601219d;
        public const double FootInMeters          = 0.3048d;
        public const double LinkInMeters          = 0.201168d;
        public const double InchInMeters          = 0.0254d;
        public const double MillimeterInMeters    = 0.001d;
        public const double PicaInMeters          = 0.00423333333d;
        public const double PointInMeters         = 0.00035277778d;

        /*
         * Time conversions
         */
        public const double SecondsPerDay = 86400d;
        /// <summary>
        /// A 365-day year with no leap day, so SecondsPerDay * DaysPerYear is 31,536,000.
        /// </summary>
        public const double DaysPerYear   = 365;
    } //EOF Constants
} //EOF namespace
