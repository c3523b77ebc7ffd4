/*
 * Maps a file name to a CadLibFileTypes value purely from its extension. The file is never opened,
 * so a renamed file is classified by its new name.
 */
using Solbetec.SharedFiles.CadLib;
using System;
using System.IO;

public class FileTypeDetector
{
    /// <summary>
    /// Detects the CAD file type from the file extension.
    /// </summary>
    /// <param name="fileName">File name.</param>
    /// <returns>Returns the detected file type.</returns>
    public static CadLibFileTypes DetectFileType(string fileName)
    {
        // FileInfo throws for an empty or malformed path. Extension keeps the leading dot and only
        // the last extension, so "map.backup.dxf" gives ".dxf".
        FileInfo fi = new System.IO.FileInfo(fileName);
        // Matching ignores case under the current culture, so "SURVEY.DXF" also gives AutoCadDXF;
        // the first matching extension wins.
        if (fi.Extension.Equals(".qad", StringComparison.CurrentCultureIgnoreCase))
        {
            return CadLibFileTypes.SolbetecQAD;
        }
        if (fi.Extension.Equals(".qxf", StringComparison.CurrentCultureIgnoreCase))
        {
            return CadLibFileTypes.SolbetecQXF;
        }
        if (fi.Extension.Equals(".dxf", StringComparison.CurrentCultureIgnoreCase))
        {
            return CadLibFileTypes.AutoCadDXF;
        }
        if (fi.Extension.Equals(".dwg", StringComparison.CurrentCultureIgnoreCase))
        {
            return CadLibFileTypes.AutoCadDWG;
        }
        if (fi.Extension.Equals(".pro", StringComparison.CurrentCultureIgnoreCase))
        {
            return CadLibFileTypes.TerraModel;
        }
        if (fi.Extension.Equals(".shp", StringComparison.CurrentCultureIgnoreCase))
        {
            return CadLibFileTypes.EsriShape;
        }
        if (fi.Extension.Equals(".xml", StringComparison.CurrentCultureIgnoreCase))
        {
            return CadLibFileTypes.LandXml;
        }
        // A name with no extension, or one not listed, yields Unknown rather than an exception.
        return CadLibFileTypes.Unknown;
    }
}
