using System.Globalization;
using System.Linq;

namespace Solbetec.Format.Number
{
    public class DecimalSeparatorCheck
    {
        public static string GetSeparator(string inputString)
        {
            // Without '.' or ',', the current culture's separator is returned.
            if (!inputString.Any(c => c == '.' || c == ','))
            {
                return CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            }

            // Clone the invariant culture
            var ic = CultureInfo.InvariantCulture.Clone() as CultureInfo;
            double d;

            // Thousands separators are not allowed, so a string parses under only one of the two
            // separators. "1.5" gives "."; "1,5" gives ","; "1.234,5" fails both and falls back to
            // ".".
            NumberStyles style = NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint;

            // Set the decimal to be a point (".")
            if (double.TryParse(inputString, style, ic, out d))
            {
                return ".";
            }

            // now try it as a comma (",")
            ic.NumberFormat.NumberDecimalSeparator = ",";
            if (double.TryParse(inputString, style, ic, out d))
            {
                return ",";
            }

            // can't tell ... possibly an integer value which is ok since we aren't going to use the separator in those cases
            // return the '.' as default
            return ".";
        }
    }
}
