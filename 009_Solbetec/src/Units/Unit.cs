/*
 * Converts lengths between a set of linear units by way of meters, and maps units to and from
 * display names and abbreviations. ConversionToMeters holds the one table of factors, each giving
 * the length of one unit in meters. Every conversion multiplies by the source factor and divides
 * by the target factor. FromName turns a display name into a UnitTypes value and Abbreviation
 * gives a short label for one. Unmatched names and enum values without a case fall back to Meter,
 * a factor of 1, or an empty abbreviation rather than throwing.
 */
using System;
using System.Linq;

namespace Solbetec.Units
{
        public static class Unit
        {

            /// <summary>
            /// Returns meters per unit; for example, InternationalFoot gives 0.3048, so 10 ft is
            /// 3.048 m. Every branch returns a nonzero value, so the divisions in the callers
            /// always have a nonzero divisor.
            /// </summary>
            public static double ConversionToMeters(UnitTypes unitType)
            {
                switch (unitType)
                {
                    case UnitTypes.Meter:
                        return 1;
                    case UnitTypes.InternationalFoot:
                        return 0.3048;
                    case UnitTypes.InternationalYard:
                        return 0.9144;
                    case UnitTypes.USSurveyFoot:
                        return 0.304800609601219;
                    case UnitTypes.Link:
                        return 0.201168;
                    case UnitTypes.Fathom:
                        return 1.8288;
                    case UnitTypes.Rod:
                        return 5.0292;
                    case UnitTypes.Chain:
                        return 20.1168;
                    case UnitTypes.Furlong:
                        return 201.168;
                    case UnitTypes.Cable:
                        return 219.456;
                    case UnitTypes.InternationalMile:
                        return 1609.344;
                    case UnitTypes.ImperialMile:
                        return 1609.347218694437;
                    case UnitTypes.NauticalMile:
                        return 1852;
                    // UserDefined and any value without a case both use a factor of 1, so
                    // conversions to or from them leave the number unchanged.
                    case UnitTypes.UserDefined:
                        return 1;
                    default:
                        return 1;
                }
            }


            /// <summary>
            /// Matches the whole name exactly, with case and spaces as written, by ordinal
            /// comparison, and the first match in the order below wins. A name that matches none,
            /// such as "meters" in lower case, falls back to Meter. A null name throws
            /// NullReferenceException at the first Equals call.
            /// </summary>
            public static UnitTypes FromName(string unitName)
            {
                if (unitName.Equals("Meters"))
                    return UnitTypes.Meter;
                if (unitName.Equals("International Feet"))
                    return UnitTypes.InternationalFoot;
                if (unitName.Equals("International Yards"))
                    return UnitTypes.InternationalYard;
                if (unitName.Equals("US Survey Feet"))
                    return UnitTypes.USSurveyFoot;
                if (unitName.Equals("Links"))
                    return UnitTypes.Link;
                if (unitName.Equals("Fathoms"))
                    return UnitTypes.Fathom;
                if (unitName.Equals("Rods"))
                    return UnitTypes.Rod;
                if (unitName.Equals("Chains"))
                    return UnitTypes.Chain;
                if (unitName.Equals("Furlongs"))
                    return UnitTypes.Furlong;
                if (unitName.Equals("Cables"))
                    return UnitTypes.Cable;
                if (unitName.Equals("US Survey Miles"))
                    return UnitTypes.InternationalMile;
                if (unitName.Equals("Imperial Miles"))
                    return UnitTypes.ImperialMile;
                if (unitName.Equals("Nautical Miles"))
                    return UnitTypes.NauticalMile;
                if (unitName.Equals("User Defined"))
                    return UnitTypes.UserDefined;
                return UnitTypes.Meter;
            }
            /******************************************************************************
             * public static String Abbreviation(UnitTypes unitType) Returns              *
             * the abbreviation of the unit.                                              *
             * Parameters:                                                                *
             *  unitType: The unit for which you want the abbreviation. (input)           *
             ******************************************************************************/
            public static String Abbreviation(UnitTypes unitType)
            {
                // Enum values without a case get an empty string rather than an exception.
                switch (unitType)
                {
                    case UnitTypes.Meter:
                        return "m";
                    case UnitTypes.InternationalFoot:
                        return "ft";
                    case UnitTypes.InternationalYard:
                        return "yd";
                    case UnitTypes.USSurveyFoot:
                        return "ftUS";
                    case UnitTypes.Link:
                        return "lk";
                    case UnitTypes.Fathom:
                        return "fm";
                    case UnitTypes.Rod:
                        return "rd";
                    case UnitTypes.Chain:
                        return "ch";
                    case UnitTypes.Furlong:
                        return "fur";
                    case UnitTypes.Cable:
                        return "cbl";
                    case UnitTypes.InternationalMile:
                        return "Mi";
                    case UnitTypes.ImperialMile:
                        return "MiUs";
                    case UnitTypes.NauticalMile:
                        return "NMi";
                    case UnitTypes.UserDefined:
                        return "user";
                    default:
                        return string.Empty;
                }
            }


            /******************************************************************************
             * public static double MetersToUnits(double meters, UnitTypes unitType)      *
             * Description: returns the number of the given unitType from a value         *
             * entered in meters.                                                         *
             * Parameters:                                                                *
             *  meters: The length in meters. (input)                                     *
             *  unitType: The unit to which you want to convert to. (input)               *
             ******************************************************************************/
            public static double MetersToUnits(double meters, UnitTypes unitType)
            {
                // Divides by the target unit's meters-per-unit factor; for example, 1852 meters to
                // NauticalMile gives 1852 / 1852 = 1.
                Double Result = (meters / ConversionToMeters(unitType));
                return Result;
            }
            /******************************************************************************
             * public static double UnitsToMeters(double units, UnitTypes unitType)       *
             * Description: returns the number of meters from a given unitType and        *
             * number.                                                                    *
             * Parameters:                                                                *
             *  units: The number of units. (input)                                       *
             *  unitType: The unit from which you want to convert from. (input)           *
             ******************************************************************************/
            public static double UnitsToMeters(double units, UnitTypes unitType)
            {
                // Multiplies by the factor; for example, 2 Chain gives 2 * 20.1168 = 40.2336
                // meters.
                Double Result = units * ConversionToMeters(unitType);
                return Result;
            }

            public static double InternationalFeetToUnits(double feet, UnitTypes unitType)
            {
                // Converts to meters first and then divides by the target factor; for example, 3
                // ft to InternationalYard gives 3 * 0.3048 = 0.9144 m, then 0.9144 / 0.9144 = 1.
                double Result = UnitsToMeters(feet, UnitTypes.InternationalFoot) / ConversionToMeters(unitType);
                return Result;
            }

            public static double USSurveyFeetToUnits(double feet, UnitTypes unitType)
            {
                // Same path as InternationalFeetToUnits but from the survey foot factor; for
                // example, 1 survey foot to InternationalFoot gives 0.304800609601219 / 0.3048,
                // about 1.000002.
                double Result = UnitsToMeters(feet, UnitTypes.USSurveyFoot) / ConversionToMeters(unitType);
                return Result;
            }

            public static double NauticalMilesToUnits(double miles, UnitTypes unitType)
            {
                // For example, 1 nautical mile to InternationalMile gives 1852 / 1609.344, about
                // 1.1508.
                double Result = UnitsToMeters(miles, UnitTypes.NauticalMile) / ConversionToMeters(unitType);
                return Result;
            }

        }    
}
