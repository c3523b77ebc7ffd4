/*
 * Obsolete CAD file format enum; Unknown is zero, formats run 1 to 7.
 */
using System;

namespace Solbetec.SharedFiles.CadLib
{
[Obsolete]
public enum CadLibFileTypes
{
	Unknown = 0x0,
	SolbetecQAD = 0x1,
	SolbetecQXF = 0x2,
	AutoCadDXF = 0x3,
	AutoCadDWG = 0x4,
	TerraModel = 0x5,
	EsriShape = 0x6,
	LandXml = 0x7
}
}
