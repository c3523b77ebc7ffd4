/*
 * Declares the CAD attribute keys, file formats and primitive kinds as int enums. The numbers are
 * what casts to and from int produce, so changing one changes how existing int values map to
 * names.
 */
namespace Solbetec.Cad
{
	public enum Attr : int
	{
		hide = 1751737445,
		id = 1768189554,
		group_type = 1735686512,
		name = 1851878757,
		infotext = 1768842863,
		url = 1751936619,
		text_label = 1952807028,
		common_depth = 1668246884,
		scamin = 1935892845,
		compilation_scale = 1668117347,
		line_color = 1818455916,
		line_style = 1937013100,
		line_width = 1819765092,
		line_complex_style = 1819505784,
		line_start_cap = 1819505761,
		line_end_cap = 1818586724,
		fill_color = 1717792620,
		fill_complex_style = 1718842488,
		font_family = 1717985645,
		font_slant = 1718840417,
		font_weight = 1719101300,
		font_size = 1718839674,
		font_color = 1718510444,
		label_angle = 1818386791,
		label_angle_rel = 1818386802,
		label_legible = 1818389607,
		label_alignment = 1818386796,
		label_absolute_size = 1818386803,
		label_paper_offs_x = 1819307896,
		label_paper_offs_y = 1819307897,
		label_hidden = 1818388580,
		icon_predefined_id = 1768122724,
		solbetec_radius_1 = 1918985265,
		solbetec_radius_2 = 1918985266,
		icon = 1768124014,
		icon_angle = 1768120679,
		icon_angle_rel = 1768120690,
		icon_paper_offs_x = 1768976248,
		icon_paper_offs_y = 1768976249,
		icon_text_autolayout = 1769234796,
		/// <summary>
		/// A run of small keys, from 1000 to 1054, sits among the large ones; a new key must not
		/// reuse an existing value, or two names would share one key.
		/// </summary>
		footprint_quality = 1000,
		footprint_sv = 1001,
		refnode_heading = 1010,
		refnode_pitch = 1011,
		refnode_roll = 1012,
		refnode_heave = 1013,
		pointcloud_depths = 1020,
		pointcloud_hide_labels = 1021,
		solbetec_generic_attr_1 = 1902600497,
		solbetec_generic_attr_2 = 1902600498,
		soundings_decimals = 1024,
		time = 1953066341,
		color_scale = 1668506476,
		vertex_mp = 1987603824,
		waypt_turn_radius = 1050,
		waypt_planned_speed = 1051,
		waypt_eta = 1052,
		waypt_crosstrack = 1053,
		waypt_wheelover = 1054,
		used_projection = 2003530864,
		used_ellipsoid = 2003530853,
		/// <summary>
		/// internal_next_id is 1500, above every small key listed.
		/// </summary>
		internal_next_id = 1500,
	}

	public enum CadFileFormats : int
	{
		/// <summary>
		/// Unknown is 0, which is the value a default-initialized field of this type holds.
		/// </summary>
		Unknown = 0,
		ASCII = 1,
		AutoCadDXF = 2,
		AutoCadDWG = 3,
		Terramodel = 4,
		EsriShape = 5,
		MicroStationDGN = 6,
		SOLBETECQxf = 7,
		LandXML = 8,
		GoogleKML = 9,
		SolbetecGeometryFile = 10,
		SolbetecQad = 11,
	}

	public enum PrimitiveType : int
	{
		/// <summary>
		/// Unknown is 0 here too, so unset values read as Unknown.
		/// </summary>
		Unknown = 0,
		Point = 1,
		Line = 2,
		Area = 3,
		PointCloud = 4,
		TriangleMesh = 5,
		Group = 6,
	}
}
