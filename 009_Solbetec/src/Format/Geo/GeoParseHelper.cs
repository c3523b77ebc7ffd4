/*
 * Helpers for parsing coordinate text: they split a trailing hemisphere letter off a number and
 * tell whether a hemisphere belongs to latitude or longitude.
 */
using System;

namespace Solbetec.Format.Geo
{
    public static class GeoParseHelper
    {
        internal static bool FindAndStripHemisphere(string text, out string valueText, out Hemisphere hemisphere)
        {
            valueText = text;

            hemisphere = Hemisphere.North;
            // The first of these letters anywhere in the text is taken as the start of the
            // hemisphere, and the number is everything before it.
            int hemispherePosition = text.IndexOfAny(new char[] { 'N', 'n', 'S', 's', 'E', 'e', 'W', 'w' });

            if (hemispherePosition != -1)
            {
                string hemisphereText = text.Substring(hemispherePosition).TrimEnd(new char[] { ' ' }).ToUpper();
                // The length expression reduces to hemispherePosition, so for "52.5 n" valueText
                // is "52.5" and hemisphereText is "N", giving North.
                valueText = text.Substring(0, text.Length - (text.Length - hemispherePosition)).TrimEnd(new char[] { ' ' });

                if (hemisphereText.Equals("N"))
                {
                    hemisphere = Hemisphere.North;
                }
                else if (hemisphereText.Equals("S"))
                {
                    hemisphere = Hemisphere.South;
                }
                else if (hemisphereText.Equals("E"))
                {
                    hemisphere = Hemisphere.East;
                }
                else if (hemisphereText.Equals("W"))
                {
                    hemisphere = Hemisphere.West;
                }

                // True whenever a letter was found; text such as "NE" matches no case and leaves
                // hemisphere at North.
                return true;
            }
            return false;
        }

        internal static bool IsLatitude(Hemisphere hemisphere)
        {
            return ((hemisphere == Hemisphere.North) || (hemisphere == Hemisphere.South));
        }

        internal static bool IsLongitude(Hemisphere hemisphere)
        {
            return ((hemisphere == Hemisphere.East) || (hemisphere == Hemisphere.West));
        }

    }
}
