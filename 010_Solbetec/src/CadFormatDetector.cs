using Solbetec.Cad;
using System;
using System.IO;

public class CadFormatDetector
{
    /// <summary>
    /// Matching is done on the lower-cased extension. An unknown or missing extension yields
    /// ASCII. A null path makes GetExtension return null, so ToLower throws.
    /// </summary>
    public static CadFileFormats FormatFromExtension(string filePath)
    {
        string str = Path.GetExtension(filePath).ToLower();
        if (str.Equals(".pro"))
        {
            return CadFileFormats.Terramodel;
        }
        if (str.Equals(".dxf"))
        {
            return CadFileFormats.AutoCadDXF;
        }
        if (str.Equals(".dwg"))
        {
            return CadFileFormats.AutoCadDWG;
        }
        if (str.Equals(".qxf"))
        {
            return CadFileFormats.SOLBETECQxf;
        }
        if (str.Equals(".shp"))
        {
            return CadFileFormats.EsriShape;
        }
        // Any ".xml" file is classed as LandXML, whatever its content.
        if (str.Equals(".xml"))
        {
            return CadFileFormats.LandXML;
        }
        if (str.Equals(".kml"))
        {
            return CadFileFormats.GoogleKML;
        }
        if (str.Equals(".qgf"))
        {
            return CadFileFormats.SolbetecGeometryFile;
        }
        return CadFileFormats.ASCII;
    }

    /// <summary>
    /// Returns true only for DXF and DWG. Every other format, including ASCII and SolbetecGeometryFile,
    /// returns false.
    /// </summary>
    public static bool IsTextFormat(CadFileFormats Format)
    {
        switch (Format)
        {
            case CadFileFormats.Terramodel:
            case CadFileFormats.LandXML:
            case CadFileFormats.GoogleKML:
            case CadFileFormats.EsriShape:
            case CadFileFormats.SOLBETECQxf:
                return false;

            case CadFileFormats.AutoCadDXF:
            case CadFileFormats.AutoCadDWG:
                return true;
        }
        return false;
    }

    /// <summary>
    /// DXF and DWG count as both text and binary here, and ASCII counts as neither.
    /// </summary>
    public static bool IsBinaryFormat(CadFileFormats Format)
    {
        switch (Format)
        {
            case CadFileFormats.Terramodel:
            case CadFileFormats.GoogleKML:
            case CadFileFormats.SOLBETECQxf:
                return false;

            case CadFileFormats.AutoCadDXF:
            case CadFileFormats.AutoCadDWG:
            case CadFileFormats.LandXML:
            case CadFileFormats.EsriShape:
            case CadFileFormats.SolbetecGeometryFile:
                return true;
        }
        return false;
    }
}
