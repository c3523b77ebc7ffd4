using System;

namespace Solbetec.SharedFiles.CadLib
{
/// <summary>
/// Definitions for known attribute names of a MapInfo drawing.
/// </summary>
[Obsolete()]
public enum AttributeNames
{
    /// <summary>
	/// Offset of first user attribute name index.
	/// </summary>
	CADATTR_OFFSET          = 2000000,

	#region Common attribute names

	/// <summary>
	/// The feature is to be drawn (if system is showing hidden features, all features are drawn regardless).
	/// attribute_name = '2000001'
	/// attribute_value_format = Integer [0,1,2], where:
	/// 0 = CAD_SHOW_LIVE_FEATURE Feature is to be drawn.
	/// 1 = CAD_SHOW_HIDDEN_FEATURE Feature is to be drawn (only if system is showing hidden features).
	/// [When hidding a feature:  the attribute value should be set to 1, and the original value should be saved in Original Colour attribute.]
	/// 2 = CAD_HIDE_FEATURE Feature should NOT be drawn.
	/// </summary>
	SHOW                    = CADATTR_OFFSET + 1,

	/// <summary>
	/// colour - outlines and points.
	/// attribute_name = '2000002'
	/// attribute_value_format = Integer. RGB value where the format is: 255 for Red; 65280 for Green; 16711680 for Blue
	/// </summary>
	COLOUR                  = CADATTR_OFFSET + 2,

	/// <summary>
	/// Persistent name
	/// attribute_name = '2000003'
	/// attribute_value_format = Char [1..255]
	/// </summary>
	NAME                    = CADATTR_OFFSET + 3,

	/// <summary>
	/// Highlight attribute indicating that the feature is to be highlighted.
	/// attribute_name = '2000004'
	/// attribute_value_format = Integer [0 or omitted, 1 or 2], where:
	/// 0 or omitted – feature is not highlighted.
	/// 1 – feature is highlighted on that one frame (this value is used all onto by the system itself to tell MapInfo that it must highlight an object on the next frame)
	/// 2 – feature is highlighted on that and every frame until the attribute is changed.
	/// MapInfo will act on any ‘1’ or ‘2’ value of any attribute without checking the attribute name.  To preserve existing highlight behaviour CAD drawings that
	/// set the highlight attribute must set it to 2.
	/// </summary>
	HIGHLIGHT               = CADATTR_OFFSET + 4,

	/// <summary>
	/// Color as MapInfoPro VGA index.
	/// attribute_name = '2000005'
	/// attribute_value_format = Integer [0..1048575], where:
	/// bits 0-15 = MapInfo VGA index value.
	/// bits 16-19 = additional mm_hatch value.
	/// </summary>
	VGA_INDEX               = CADATTR_OFFSET + 5,

	/// <summary>
	/// colour of hilight feature (not for persistent storage) Attribute name and format.
	/// Name = '2000006'
	/// format = Integer [0..16777215]. RGB value where the format is: 255 for Red; 65280 for Green; 16711680 for Blue
	/// </summary>
	HIGHLIGHT_COLOR         = CADATTR_OFFSET + 6,

	/// <summary>
	/// hatch pattern for highlight (not for persistent save). Attribute name and format
	/// Name = '2000007'
	/// format = Integer [0..] value of the MapInfoPro hatch index.
	/// </summary>
	HIGHLIGHT_HATCH         = CADATTR_OFFSET + 7,

	/// <summary>
	/// Colour to restore when feature is un-highlighted. Attribute name and format
	/// Name = '2000008'
	/// format = Integer [0..16777215]. RGB value where the format is: 255 for Red; 65280 for Green; 16711680 for Blue
	/// </summary>
	ORIGINAL_COLOUR         = CADATTR_OFFSET + 8,

	#endregion // Common attribute names

	#region Text attribute names

	/// <summary>
	/// Text string.
	/// attribute_name = '2000010'
	/// attribute_value_format = Char [1..n] where n = max length of string.
	/// </summary>
	TEXT                    = CADATTR_OFFSET + 10,

	/// <summary>
	/// Horizontal alignment of text.
	/// attribute_name = '2000011'
	/// attribute_value_format = Integer [1, 2 or 3]
	/// LEFT = 1
	/// CENTER = 2
	/// RIGHT = 3
	/// </summary>
	TEXT_HALIGN             = CADATTR_OFFSET + 11,

	/// <summary>
	/// Vertical alignment of text.
	/// attribute_name = '2000012'
	/// attribute_value_format = Integer [1-6]
	/// BASELINE = 1
	/// BOTTOM = 2
	/// CENTER = 3
	/// TOP = 4
	/// FULL_BASELINE = 5
	/// FULL_BOTTOM = 6
	/// </summary>
	TEXT_VALIGN             = CADATTR_OFFSET + 12,

	/// <summary>
	/// Height of text characters.
	/// attribute_name = '2000013'
	/// attribute_value_format = Float A value in Observer Coordinates units, as determined by TEXT_FIXED_HEIGHT. A value of 0.0 indicates that the text should not be
	/// drawn since height is used as proxy for visibility.
	/// </summary>
	TEXT_HEIGHT             = CADATTR_OFFSET + 13,

	/// <summary>
	/// Denote whether TEXT_HEIGHT value is a fixed height in Observer units or whether it should be used as a nominal height on MapInfoPro.
	/// attribute_name = '2000014'
	/// attribute_value_format = Boolean [TRUE, FALSE]
	/// TRUE => TEXT_HEIGHT value is to be used as a fixed height in Observer units.
	/// FALSE => (Default) TEXT_HEIGHT is nominal only as far as MapInfoPro is concerned and does not represent the height that the text is drawn in Observer
	/// coordinates.  Observer will therefore draw text at a fixed height relative to the display rather than relative to the model.
	/// </summary>
	TEXT_FIXED_HEIGHT       = CADATTR_OFFSET + 14,

	/// <summary>
	/// Orientation angle of text (ccw from East in degrees).
	/// attribute_name = '2000015'
	/// attribute_value_format = Float [-360.0, 360.0] - angle in degrees
	/// </summary>
	TEXT_ORIENTATION        = CADATTR_OFFSET + 15,

	/// <summary>
	/// Font style of text characters.
	/// attribute_name = '2000016'
	/// attribute_value_format = Integer [1+]
	/// Name of font style = Value
	/// PLAIN = 1
	/// BOLD = 2
	/// ITALIC=3 (Italic only, or bold + italic)
	/// </summary>
	TEXT_STYLE              = CADATTR_OFFSET + 16,

	/// <summary>
	/// Used to switch between displaying of text and displaying of text symbol. (Not for persistent storage)
	/// attribute_name = '2000017'
	/// attribute_value_format = Boolean [TRUE, FALSE]
	/// </summary>
	TEXT_SHOW               = CADATTR_OFFSET + 17,

	/// <summary>
	/// SHOW value of text attribute. (not for persistent storage)
	/// attribute_name = '2000018'
	/// attribute_value_format = Char[0/1]
	/// </summary>
	TEXT_LEGIBLE            = CADATTR_OFFSET + 18,

	/// <summary>
	/// Colour of text.
	/// attribute_name = '2000019'
	/// attribute_value_format = Integer [0..16777215]. RGB value where the format is: 255 for Red; 65280 for Green; 16711680 for Blue
	/// </summary>
	TEXT_COLOR              = CADATTR_OFFSET + 19,

	/// <summary>
	/// VGA colour index
	/// attribute_name = '2000020'
	/// attribute_value_format = Integer [0..1048575], where:
	/// bits 0-15 = MapInfoPro VGA index value.
	/// bits 16-19 = additional mm_fontstyle value.
	/// </summary>
	TEXT_VGA_INDEX          = CADATTR_OFFSET + 20,
	#endregion // Text attribute names

	#region Point attribute names

	/// <summary>
	/// What kind of symbol to use.
	/// attribute_name = '2000025'
	/// attribute_value_format = Integer [1, 2, 3 or 4], where:
	/// 1 = Vector
	/// 2 = Bitmap
	/// 3 = Font
	/// 4 = TrueTypeFont
	/// </summary>
	ICON_TYPE               = CADATTR_OFFSET + 25,

	/// <summary>
	/// Complete filepath of bitmap symbol.
	/// attribute_name = '2000026'
	/// attribute_value_format = Char [1..]
	/// </summary>
	ICON_FILENAME           = CADATTR_OFFSET + 26,

	/// <summary>
	/// Size of symbol. For Vector, Bitmap and TrueTypes, this is the diameter, for Fonts it is the height of the character.
	/// attribute_name = '2000027'
	/// attribute_value_format = Float [.001 ...] (>0.0)
	///     A value in Observer Coordinates units, as determined by TEXT_FIXED_HEIGHT.  A value of 0.0 indicates that the point should not be drawn since
	///     size is used as proxy for visibility.
	/// </summary>
	ICON_SIZE               = CADATTR_OFFSET + 27,

	/// <summary>
	/// Symbol offset from actual point x-coordinate position.
	/// attribute_name = '2000028'
	/// attribute_value_format = Float [0 ...]
	/// </summary>
	ICON_OFFSET_X           = CADATTR_OFFSET + 28,

	/// <summary>
	/// Symbol offset from actual point y-coordinate position.
	/// attribute_name = '2000029'
	/// attribute_value_format = Float [0 ...]
	/// </summary>
	ICON_OFFSET_Y           = CADATTR_OFFSET + 29,

	/// <summary>
	/// Pen width of symbol outline.
	/// attribute_name = '2000030'
	/// attribute_value_format = Integer [1 ...]
	/// </summary>
	PEN_WIDTH               = CADATTR_OFFSET + 30,

	/// <summary>
	/// Pen style of symbol outline. 0=No Line, 1=Solid.
	/// attribute_name = '2000031'
	/// attribute_value_format = Integer [0 or 1]
	/// </summary>
	PEN_STYLE               = CADATTR_OFFSET + 31,
	#endregion // Point attribute names

	#region Line attribute names

	/// <summary>
	/// Defines the points in the line as Waypoints.
	/// attribute_name = '2000040'
	/// attribute_value_format = Boolean [TRUE, FALSE]
	/// </summary>
	LINE_IS_WAYPOINT        = CADATTR_OFFSET + 40,
	#endregion // Line attribute names

	#region Point attribute names

	/// <summary>
	/// Specifies that the point is a sounding.
	/// attribute_name = '2000041'
	/// attribute_value_format = Boolean [TRUE, FALSE]
	/// </summary>
	POINT_IS_SOUNDING       = CADATTR_OFFSET + 41,
	#endregion // Point attribute names

	#region Region attribute names

	/// <summary>
	/// The 'type' of region. 0=No change, 1=Solid, 2=no fill, 4=Gradient
	/// attribute_name = '2000050'
	/// attribute_value_format = Integer [0, 1, 2 or 4]
	/// </summary>
	FILL                    = CADATTR_OFFSET + 50,

	/// <summary>
	/// Fill colour.
	/// attribute_name = '2000051'
	/// attribute_value_format = Integer [0..16777215]. RGB value where the format is: 255 for Red; 65280 for Green; 16711680 for Blue
	/// </summary>
	FILL_COLOR              = CADATTR_OFFSET + 51,

	/// <summary>
	/// Hatch colour.
	/// attribute_name = '2000052'
	/// attribute_value_format = Integer [0..16777215]. RGB value where the format is: 255 for Red; 65280 for Green; 16711680 for Blue
	/// </summary>
	HATCH                   = CADATTR_OFFSET + 52,

	/// <summary>
	/// Hatch style/pattern.
	/// attribute_name = '2000053'
	/// attribute_value_format = Integer [0...?], where 0=border only. (see MapInfo MiStyleDoc.ini for valid options)
	/// </summary>
	HATCH_STYLE             = CADATTR_OFFSET + 53,
	#endregion // Region attribute names

	#region Common attribute names continued...

	/// <summary>
	/// General comments.
	/// attribute_name = '2000060'
	/// attribute_value_format = Char [1..255]
	/// </summary>
	INFO_COMMENT            = CADATTR_OFFSET + 60,

	/// <summary>
	/// Hyperlink.
	/// attribute_name = '2000061'
	/// attribute_value_format = Char [1..255]
	/// </summary>
	INFO_HYPERLINK          = CADATTR_OFFSET + 61,
	#endregion // Common attribute names continued...

	#region S57 format attribute names

	/// <summary>
	/// S57 feature type
	/// attribute_name = '2000070'
	/// attribute_value_format = Integer
	/// </summary>
	S57_FEAT_TYPE           = CADATTR_OFFSET + 70,

	/// <summary>
	/// Z value
	/// attribute_name = '2000071'
	/// attribute_value_format = Float [...]
	/// Description = "A Double value in Observer Coordinates units, as determined by TEXT_FIXED_HEIGHT.  Used by ArcView software."
	/// </summary>
	Z_VALUE                 = CADATTR_OFFSET + 71,
	#endregion // S57 format attribute names

	/// <summary>
	/// Reserved for future growth in AttributeNames and associated types.
	/// </summary>
	RESERVED                = CADATTR_OFFSET + 99,
} // enum AttributeNames
}
