/*
 * Holds one piece of text together with the point, font and colour used to draw it, as
 * SplashScreen does when it paints its background.
 */
using System.Drawing;

namespace Solbetec.Windows.Forms
{
    public class AdditionalText
    {
        public PointF TextLocation { get; set; }
        public string Text { get; set; }
        public Font TextFont { get; set; }
        public Color TextColor { get; set; }
        /// <summary>
        /// Chains to the four-argument constructor with black when no colour is given.
        /// </summary>
        public AdditionalText (string text, PointF location, 
                                                 Font font) : this( text,  location, 
                                                 font,  Color.Black)
        {
        }


        public AdditionalText (string text, PointF location, 
                                                     Font font, Color textColor)
        {
            this.TextLocation = location;
            this.Text = text;
            this.TextFont = font;
            this.TextColor = textColor;
        }
        
    }
}
