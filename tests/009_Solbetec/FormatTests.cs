/*
 * Checks the format and unit helpers against exact values: latitude and longitude text in every
 * notation, file size text, integer range lists, decimal separator detection and length unit
 * conversion.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Solbetec.Format.File;
using Solbetec.Format.Geo;
using Solbetec.Format.Number;
using Solbetec.Format.Strings;
using Solbetec.Units;
using Xunit;

namespace Tests.Solbetec
{
    public class FormatTests
    {
        [Fact]
        public void LatLonTextRoundTripsThroughEveryNotationAndMatchesItsPattern()
        {
            // 52;30;45 is 52 + 30/60 + 45/3600 = 52.5125, and a west longitude is negative, so
            // 4;12;30 W gives -4.208333.
            var latitude = Latitude.Parse("52;30;45.000N");
            var longitude = Longitude.FromString("004;12;30.000W", FormatGeoEnumerations.DMS);
            Assert.Equal(52.5125, latitude.Value, 9);
            Assert.Equal(-4.208333, longitude.Value, 6);
            Assert.Equal("4.208333W", string.Format(new GeoFormatter(FormatGeoEnumerations.DDD, true), "{0}", longitude.Value));

            // Every notation must produce text that its own pattern matches and that parses back
            // to the same value within six decimals.
            foreach (FormatGeoEnumerations format in Enum.GetValues(typeof(FormatGeoEnumerations)))
            {
                string lat = latitude.ToString(format), lon = longitude.ToString(format);
                Assert.Matches("^(" + Latitude.RegEx(format) + ")$", lat);
                Assert.Matches("^(" + Longitude.RegEx(format) + ")$", lon);
                Assert.Equal(latitude.Value, Latitude.FromString(lat, format).Value, 6);
                Assert.Equal(longitude.Value, Longitude.FromString(lon, format).Value, 6);
            }
            // A latitude of 91 degrees falls outside the pattern, and a latitude with an east
            // hemisphere letter parses to null.
            Assert.DoesNotMatch("^(" + Latitude.RegularExpression + ")$", "91;00;00.000N");
            Assert.Null(Latitude.FromString("52;30;45.000E", FormatGeoEnumerations.DMS));
        }

        [Fact]
        public void FileSizesUseTheLargestUnitTheyExceed()
        {
            // A unit is used only above its size: 1024 stays in bytes, 1536/1024 = 1.5 KB,
            // 5000000/1048576 ≈ 4.8 MB and 3000000000/1073741824 ≈ 2.8 GB. Commas are swapped for
            // points so the test also passes under cultures with a decimal comma.
            Assert.Equal(new[] { "1024 bytes", "1.5 KB", "4.8 MB", "2.8 GB" },
                new long[] { 1024, 1536, 5000000, 3000000000 }.Select(FormatFileSize.Format).Select(s => s.Replace(',', '.')));
        }

        [Fact]
        public void DecimalRangesExpandAndCollapse()
        {
            // The invalid x is skipped, -2--1 is a range of negative numbers, 8-6 counts down, and
            // the repeated 2 is dropped.
            Assert.Equal(new[] { 1, 2, 3, 5, -2, -1, 8, 7, 6 }, DecimalRange.ToDecimalRange("1-3,5,x,-2--1,8-6,2"));
            // Consecutive values collapse into runs, so 5,6,7,8 becomes 5-8.
            Assert.Equal("-2--1,1-3,5-8", DecimalRange.ToStringRange(new[] { -2, -1, 1, 2, 3, 5, 6, 7, 8 }));
        }

        [Fact]
        public void DecimalSeparatorIsTakenFromTheNumber()
        {
            // For 1.234,5 the reported separator is the point.
            Assert.Equal(new[] { ".", ",", "." }, new[] { "1.5", "1,5", "1.234,5" }.Select(DecimalSeparatorCheck.GetSeparator));
        }

        [Fact]
        public void LengthsConvertBetweenNamedUnits()
        {
            var feet = Unit.FromName("International Feet");
            Assert.Equal("ft", Unit.Abbreviation(feet));
            // Three international feet make one international yard. A nautical mile is 1852 m and
            // a cable is 219.456 m. 3937 US survey feet are 1200 m by definition.
            Assert.Equal(1.0, Unit.InternationalFeetToUnits(3, Unit.FromName("International Yards")), 9);
            Assert.Equal(1852 / 219.456, Unit.NauticalMilesToUnits(1, UnitTypes.Cable), 9);
            Assert.Equal(1200.0, Unit.UnitsToMeters(3937, UnitTypes.USSurveyFoot), 6);
        }
    }
}
