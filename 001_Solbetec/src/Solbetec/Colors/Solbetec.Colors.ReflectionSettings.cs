namespace Solbetec.Colors
{
	using System;
	using System.Xml.Serialization;

	/// <summary>
	/// Shaded-relief lighting settings. The defaults are azimuth 0, elevation 45, exaggeration 1
	/// and color intensity 100.
	/// </summary>
	public class ReflectionSettings : IDisposable
	{
		private double _lightAzimuth = 0;
		private double _lightElevation = 45;
		private double _exageration = 1;
		private double _colorIntensity = 100;

		public ReflectionSettings()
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
		/// Copies this instance.
		/// </summary>
		public ReflectionSettings Clone()
		{
			// Copies all four fields. A field added later must also be copied here.
			ReflectionSettings newObject;

			newObject = new ReflectionSettings();
			newObject._lightAzimuth = _lightAzimuth;
			newObject._lightElevation = _lightElevation;
			newObject._exageration = _exageration;
			newObject._colorIntensity = _colorIntensity;

			return newObject;
		}

		/// <summary>
		/// Get/Set Azimuth for light source.
		/// </summary>
		public double LightAzimuth 
		{ 
			get 
			{
				return _lightAzimuth;
			}
			set
			{
				_lightAzimuth = value;
			}
		}
	
		/// <summary>
		/// Get/Set Elevation for light source.
		/// </summary>
		public double LightElevation 
		{ 
			get 
			{
				return _lightElevation;
			}
			set
			{
				_lightElevation = value;
			}
		}
	
		/// <summary>
		/// Get/Set value for component of the output associated with
		/// slope.
		/// </summary>
		public double Exageration 
		{ 
			get 
			{
				return _exageration;
			}
			set
			{
				_exageration = value;
			}
		}
	
		/// <summary>
		/// Get/Set weighting assigned to color in output image.
		/// </summary>
		public double ColorItensity 
		{ 
			get 
			{
				return _colorIntensity;
			}
			set
			{
				_colorIntensity = value;
			}
		}
	}	// public class ReflectionSettings : IDisposable
}	// namespace Solbetec.Colors
