namespace Solbetec.Colors
{
	using System;
	using System.Xml.Serialization;
	using System.Drawing;

	/// <summary>
	/// Settings for mapping values to colors. The two colors are excluded from XML and saved
	/// through the *Html string properties instead.
	/// </summary>
	public class ColorizeSettings : IDisposable
	{
		private string _colorMapFile = string.Empty;
		private double _minimumValue = 0;
        private double _maximumValue = 100;
        /// <summary>
        /// By default, values above MaximumValue show red and values below MinimumValue show blue.
        /// </summary>
        private Color _overflowColor = Color.Red;
        private Color _underflowColor = Color.Blue;
		private bool _swapColors = false;

		public ColorizeSettings()
		{
		}

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

		/// <summary>
		/// Copies every field one by one. A field added later must also be copied here, or clones
		/// keep its default.
		/// </summary>
		public ColorizeSettings Clone()
		{
			ColorizeSettings newObject;

			newObject = new ColorizeSettings();
			newObject._colorMapFile = _colorMapFile;
			newObject._maximumValue = _maximumValue;
			newObject._minimumValue = _minimumValue;
			newObject._overflowColor = _overflowColor;
			newObject._underflowColor = _underflowColor;
			newObject._swapColors = _swapColors;

			return newObject;
		}

		/// <summary>
		/// Get/Set color map file path.
		/// </summary>
		public string ColorMapFile 
		{ 
			get 
			{
				return _colorMapFile;
			}
			set
			{
				_colorMapFile = value;
			}
		}
	
		/// <summary>
		/// Get/Set minimum value for display.
		/// </summary>
		public double MinimumValue 
		{ 
			get 
			{
				return _minimumValue;
			}
			set
			{
				_minimumValue = value;
			}
		}
	
		/// <summary>
		/// Get/Set maximum value for display.
		/// </summary>
		public double MaximumValue 
		{ 
			get 
			{
				return _maximumValue;
			}
			set
			{
				_maximumValue = value;
			}
		}
	
		/// <summary>
		/// Get/Set Overflow Color.
		/// </summary>   
		[XmlIgnoreAttribute()]
		public System.Drawing.Color OverflowColor 
		{
			get 
			{
				return _overflowColor;
			}
			set
			{
				_overflowColor = value;
			}
		}

		/// <summary>
		/// Get/Set Underflow Color.
		/// </summary>	
		[XmlIgnoreAttribute()]
		public Color UnderflowColor 
		{
			get 
			{
				return _underflowColor;
			}
			set
			{
				_underflowColor = value;
			}
		}

        /// <summary>
        /// Get/Set Overflow Color.
        /// </summary>	
		[XmlElementAttribute]
		public String OverflowColorHtml
		{
			get 
			{
				// ToHtml gives a known color's name (Color.Red becomes "Red") and any other color
				// as "#RRGGBB". Alpha is not written.
				return System.Drawing.ColorTranslator.ToHtml( _overflowColor );
			}
			set
			{
                System.Drawing.Color color;

				// A string FromHtml cannot parse throws, so a bad value in a settings file fails
				// deserialization.
				color = System.Drawing.ColorTranslator.FromHtml( value );
                _overflowColor = color;
            }
        }

        /// <summary>
        /// Get/Set Underflow Color.
        /// </summary>
		[XmlElementAttribute]
		public String UnderflowColorHtml
        {
			get 
			{
				return System.Drawing.ColorTranslator.ToHtml( _underflowColor );
			}
			set
			{
				System.Drawing.Color color;

				color = System.Drawing.ColorTranslator.FromHtml( value );
				_underflowColor = color;
			}
		}
	
		/// <summary>
		/// Get/Set swap colors.
		/// </summary>
		public bool SwapColors 
        { 
			get 
			{
				return _swapColors;
			}
			set
			{
				_swapColors = value;
			}
		}
	}	// public class ColorizeSettings : IDisposable
}	// namespace Solbetec.Colors
