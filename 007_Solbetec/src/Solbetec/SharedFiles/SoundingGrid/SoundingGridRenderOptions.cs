/*
 * Holds the display settings for one sounding grid view: color map and legend names, per-mode
 * color ranges, underflow and overflow colors, shading values, and a reference source. The
 * reference is described by _referenceType, _referenceSettings, the source-active flag and the
 * operation type. The ValueOperation property turns these into a fresh ValueOperation, and the
 * private binary helpers read and write the settings part. MinimumValue and MaximumValue are views
 * onto the ColorExtents entry of the current color value mode, so changing ColorValueMode switches
 * which range they address. XML persists ColorExtents and the HTML color strings instead of those
 * computed properties.
 */
extern alias p010;
using System;
using System.Drawing;
using System.IO;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using p010::Solbetec.Cad.Utility;
using Solbetec.Collections.Generic;
using Solbetec.Geometry;
using Solbetec.Math.Operations;

namespace Solbetec.SharedFiles.SoundingGrid
{
	[XmlInclude(typeof(SoundingGridValueOperationSettings))]
	[XmlInclude(typeof(CadValueOperationSettings))]
	public partial class SoundingGridRenderOptions : ICloneable, IDisposable
	{
		/// <summary>
		/// Format version numbers assigned in the static constructor; CURRENT_VERSION is 6, one
		/// past VERSION_5.
		/// </summary>
		private static int VERSION_1;

		private static int VERSION_2;

		private static int VERSION_3;

		private static int VERSION_4;

		private static int VERSION_5;

		private static int CURRENT_VERSION;

		private string _description;

		private int _id;

		private SoundingGridColumn _activeAttribute;

		private string _colorMap;

		private string _globalColorMap;

		private string _colorLegend;

		private string _globalColorLegend;

		/// <summary>
		/// One range per color value mode, stored as a Vertex with X as the minimum and Y as the
		/// maximum; MinimumValue and MaximumValue read and write the entry for _colorValueMode.
		/// </summary>
		private SerializeableDictionary<SoundingGridColorValueModes, Vertex> _colorExtents;

		private Color _underflowColor;

		private Color _overflowColor;

		private SoundingGridColorValueModes _colorValueMode;

		/// <summary>
		/// Mode that was in effect when ColorValueMode last changed to AutoScale from another mode.
		/// </summary>
		private SoundingGridColorValueModes _oldColorValueMode;

		private bool _shadowed;

		private bool _blackWhite;

		private bool _showChecked;

		private double _transparency;

		private double _lightAzimuth;

		private double _lightElevation;

		private double _exageration;

		private double _colorIntensity;

		private SoundingGridReferenceTypes _referenceType;

		/// <summary>
		/// The binary helpers expect the runtime type to match _referenceType:
		/// SoundingGridValueOperationSettings for SoundingGrid, a boxed double for Value,
		/// CadValueOperationSettings for DesignModel.
		/// </summary>
		private object _referenceSettings;

		private bool _referenceSourceIsActive;

		private ValueOperationType _referenceOperationType;

		private bool _locked;

		private bool _averageHitCount;

		private bool _improveCoverage;

		private int _improveCoverageNumLevels;

		private TimeOperationSettings.TimeSource _dateTimeMode;

		private DateTime _dateTimeReference;

		private bool _sampleLevelLowest;

		/// <summary>
		/// Builds a new operation on every read, chosen by _referenceType, and passes it the
		/// settings object, the source-active flag and the operation type; a reference type outside
		/// the four cases yields null. XmlIgnore leaves it out of XML, since the underlying fields
		/// are persisted through ReferenceType, ReferenceSettings and the related properties.
		/// </summary>
		[XmlIgnore]
		public ValueOperation ValueOperation
		{
			get
			{
				ValueOperation valueOperation = null;
				switch (_referenceType)
				{
				case SoundingGridReferenceTypes.SoundingGrid:
					valueOperation = new SoundingGridValueOperation();
					break;
				case SoundingGridReferenceTypes.Value:
					valueOperation = new SingleValueOperation();
					break;
				case SoundingGridReferenceTypes.DesignModel:
					valueOperation = new p010::CadValueOperation();
					break;
				case SoundingGridReferenceTypes.DateTime:
					valueOperation = new TimeDifferenceOperation();
					break;
				}
				if (valueOperation != null)
				{
					valueOperation.Settings = _referenceSettings;
					valueOperation.SourceIsActive = _referenceSourceIsActive;
					valueOperation.OperationType = _referenceOperationType;
				}
				return valueOperation;
			}
		}

		public string Description
		{
			get
			{
				// A null or empty description falls back to the active attribute's text, so
				// unnamed options are labelled by their attribute.
				if (string.IsNullOrEmpty(_description))
				{
					return _activeAttribute.ToString();
				}
				return _description;
			}
			set
			{
				_description = value;
			}
		}

		public int Id
		{
			get
			{
				return _id;
			}
			set
			{
				_id = value;
			}
		}

		public SoundingGridColumn ActiveGridAttribute
		{
			get
			{
				return _activeAttribute;
			}
			set
			{
				_activeAttribute = value;
			}
		}

		public string ColorMap
		{
			get
			{
				return _colorMap;
			}
			set
			{
				_colorMap = value;
			}
		}

		public string GlobalColorMap
		{
			get
			{
				return _globalColorMap;
			}
			set
			{
				_globalColorMap = value;
			}
		}

		public string ColorLegend
		{
			get
			{
				return _colorLegend;
			}
			set
			{
				_colorLegend = value;
			}
		}

		public string GlobalColorLegend
		{
			get
			{
				return _globalColorLegend;
			}
			set
			{
				_globalColorLegend = value;
			}
		}

		/// <summary>
		/// Reads X of the current mode's extent. Setting it keeps the other bound: with extents (2,
		/// 10) for the current mode, MinimumValue = 3 stores (3, 10).
		/// </summary>
		[XmlIgnore]
		public double MinimumValue
		{
			get
			{
				Vertex vertex = _colorExtents[_colorValueMode];
				return vertex.X;
			}
			set
			{
				Vertex value2 = new Vertex(value, MaximumValue);
				_colorExtents[_colorValueMode] = value2;
			}
		}

		/// <summary>
		/// Mirror of MinimumValue on Y; setting MaximumValue = 12 on (3, 10) stores (3, 12).
		/// </summary>
		[XmlIgnore]
		public double MaximumValue
		{
			get
			{
				Vertex vertex = _colorExtents[_colorValueMode];
				return vertex.Y;
			}
			set
			{
				Vertex value2 = new Vertex(MinimumValue, value);
				_colorExtents[_colorValueMode] = value2;
			}
		}

		public SerializeableDictionary<SoundingGridColorValueModes, Vertex> ColorExtents
		{
			get
			{
				return _colorExtents;
			}
			set
			{
				_colorExtents = value;
			}
		}

		/// <summary>
		/// The Color properties are excluded from XML; UnderflowColorHtml and OverflowColorHtml
		/// persist the same values as strings.
		/// </summary>
		[XmlIgnore]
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

		public string UnderflowColorHtml
		{
			get
			{
				return ColorTranslator.ToHtml(_underflowColor);
			}
			set
			{
				// The string goes through ColorTranslator in both directions, so XML holds an HTML
				// color string rather than a Color.
				Color underflowColor = ColorTranslator.FromHtml(value);
				_underflowColor = underflowColor;
			}
		}

		[XmlIgnore]
		public Color OverflowColor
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

		public string OverflowColorHtml
		{
			get
			{
				return ColorTranslator.ToHtml(_overflowColor);
			}
			set
			{
				Color overflowColor = ColorTranslator.FromHtml(value);
				_overflowColor = overflowColor;
			}
		}

		public SoundingGridColorValueModes ColorValueMode
		{
			get
			{
				return _colorValueMode;
			}
			set
			{
				// Switching into AutoScale records the mode it came from; setting AutoScale again
				// while already in it leaves the record alone, so after M, then AutoScale, then
				// AutoScale, OldColorValueMode is still M.
				if (value == SoundingGridColorValueModes.AutoScale)
				{
					SoundingGridColorValueModes colorValueMode = _colorValueMode;
					if (colorValueMode != SoundingGridColorValueModes.AutoScale)
					{
						_oldColorValueMode = colorValueMode;
					}
				}
				_colorValueMode = value;
			}
		}

		public SoundingGridColorValueModes OldColorValueMode
		{
			get
			{
				return _oldColorValueMode;
			}
			set
			{
				_oldColorValueMode = value;
			}
		}

		public bool Shadowed
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return _shadowed;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				_shadowed = value;
			}
		}

		public bool BlackWhite
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return _blackWhite;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				_blackWhite = value;
			}
		}

		public bool ShowChecked
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return _showChecked;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				_showChecked = value;
			}
		}

		public double Transparency
		{
			get
			{
				return _transparency;
			}
			set
			{
				_transparency = value;
			}
		}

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

		public double ColorIntensity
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

		public SoundingGridReferenceTypes ReferenceType
		{
			get
			{
				return _referenceType;
			}
			set
			{
				_referenceType = value;
			}
		}

		/// <summary>
		/// Public name for _referenceSourceIsActive; ValueOperation copies it to SourceIsActive.
		/// </summary>
		public bool ReferenceGridIsPrimary
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return _referenceSourceIsActive;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				_referenceSourceIsActive = value;
			}
		}

		public ValueOperationType ReferenceOperationType
		{
			get
			{
				return _referenceOperationType;
			}
			set
			{
				_referenceOperationType = value;
			}
		}

		public object ReferenceSettings
		{
			get
			{
				return _referenceSettings;
			}
			set
			{
				_referenceSettings = value;
			}
		}

		public bool Locked
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return _locked;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				_locked = value;
			}
		}

		public bool AverageHitCount
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return _averageHitCount;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				_averageHitCount = value;
			}
		}

		public bool ImproveCoverage
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return _improveCoverage;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				_improveCoverage = value;
			}
		}

		public int ImproveCoverageNumLevels
		{
			get
			{
				return _improveCoverageNumLevels;
			}
			set
			{
				_improveCoverageNumLevels = value;
			}
		}

		public TimeOperationSettings.TimeSource DateTimeMode
		{
			get
			{
				return _dateTimeMode;
			}
			set
			{
				_dateTimeMode = value;
			}
		}

		public DateTime DateTimeReference
		{
			get
			{
				return _dateTimeReference;
			}
			set
			{
				_dateTimeReference = value;
			}
		}

		public bool SampleLevelLowest
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return _sampleLevelLowest;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				_sampleLevelLowest = value;
			}
		}

		private void DisposeManaged()
		{
		}

		private void DisposeUnmanaged()
		{
		}

		/// <summary>
		/// Copies the color map and the source's current range into this object's entry for its own
		/// current mode, which may differ from the source's mode. Maximum is set first while
		/// Minimum still holds the old value, then Minimum is set with the new Maximum, so the
		/// entry ends as (source minimum, source maximum).
		/// </summary>
		public void Synchronize(SoundingGridRenderOptions source)
		{
			_colorMap = source._colorMap;
			MaximumValue = source.MaximumValue;
			MinimumValue = source.MinimumValue;
		}

		/// <summary>
		/// Writes the settings in a layout chosen by _referenceType: int attribute, string file
		/// name and int layer for SoundingGrid; one double for Value; file name and layer for
		/// DesignModel; nothing for other types. DeserializeReferenceSettings must read the same
		/// layout, with _referenceType already set.
		/// </summary>
		private void SerializeReferenceSettings(BinaryWriter writer)
		{
			switch (_referenceType)
			{
			case SoundingGridReferenceTypes.SoundingGrid:
			{
				// Requires settings of this type, since the as-cast gives null otherwise;
				// BinaryWriter.Write(string) also needs a non-null FileName.
				SoundingGridValueOperationSettings soundingGridValueOperationSettings = _referenceSettings as SoundingGridValueOperationSettings;
				writer.Write((int)soundingGridValueOperationSettings.Attribute);
				writer.Write(soundingGridValueOperationSettings.FileName);
				writer.Write(soundingGridValueOperationSettings.LayerId);
				break;
			}
			case SoundingGridReferenceTypes.Value:
				// Unboxes, so the settings must be a boxed double.
				writer.Write((double)_referenceSettings);
				break;
			case SoundingGridReferenceTypes.DesignModel:
			{
				CadValueOperationSettings cadValueOperationSettings = _referenceSettings as CadValueOperationSettings;
				writer.Write(cadValueOperationSettings.FileName);
				writer.Write(cadValueOperationSettings.LayerId);
				break;
			}
			}
		}

		private void DeserializeReferenceSettings(BinaryReader reader)
		{
			// Mirrors SerializeReferenceSettings field for field; for other reference types
			// nothing is read and the existing settings are kept.
			switch (_referenceType)
			{
			case SoundingGridReferenceTypes.SoundingGrid:
			{
				SoundingGridValueOperationSettings soundingGridValueOperationSettings = new SoundingGridValueOperationSettings();
				soundingGridValueOperationSettings.Attribute = (SoundingGridAttribute)reader.ReadInt32();
				soundingGridValueOperationSettings.FileName = reader.ReadString();
				soundingGridValueOperationSettings.LayerId = reader.ReadInt32();
				_referenceSettings = soundingGridValueOperationSettings;
				break;
			}
			case SoundingGridReferenceTypes.Value:
				_referenceSettings = reader.ReadDouble();
				break;
			case SoundingGridReferenceTypes.DesignModel:
			{
				CadValueOperationSettings cadValueOperationSettings = new CadValueOperationSettings();
				cadValueOperationSettings.FileName = reader.ReadString();
				cadValueOperationSettings.LayerId = reader.ReadInt32();
				_referenceSettings = cadValueOperationSettings;
				break;
			}
			}
		}

		/// <summary>
		/// MemberwiseClone is shallow: the clone shares _colorExtents and _referenceSettings with
		/// the original, so setting MinimumValue on the clone also changes the original's range.
		/// </summary>
		public virtual object Clone()
		{
			return MemberwiseClone();
		}

		public override string ToString()
		{
			return Description;
		}

		/// <summary>
		/// Both helpers are empty, so disposing frees nothing; Dispose() passes true and suppresses
		/// finalization.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				DisposeManaged();
			}
			else
			{
				DisposeUnmanaged();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		static SoundingGridRenderOptions()
		{
			CURRENT_VERSION = 6;
			VERSION_5 = 5;
			VERSION_4 = 4;
			VERSION_3 = 3;
			VERSION_2 = 2;
			VERSION_1 = 1;
		}
	}
}
