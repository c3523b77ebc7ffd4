/*
 * Both export entry points pass their arguments on to AutoCadExporter.a with the constant 4.0
 * appended. ExportDrawingDefault fixes the format at AUTOCAD_2010. The Format enum numbers each
 * AutoCAD release it supports.
 */
using Solbetec.Cad;

public static partial class AutoCadExporter
{
    public static void ExportDrawing(string pathname, ChildCollection topEntity, ConversionOptions drawBack, DrawRenderOptions renderOptions, AutoCadExporter.Format format)
    {
        a(pathname, topEntity, drawBack, renderOptions, format, 4.0);
    }

    public static void ExportDrawingDefault(string pathname, ChildCollection topEntity, ConversionOptions drawBack, DrawRenderOptions renderOptions)
    {
        a(pathname, topEntity, drawBack, renderOptions, AutoCadExporter.Format.AUTOCAD_2010, 4.0);
    }

    public enum Format
    {
        AUTOCAD_R13 = 0,
        AUTOCAD_R14 = 1,
        AUTOCAD_2000 = 2,
        AUTOCAD_2004 = 3,
        AUTOCAD_2007 = 4,
        AUTOCAD_2010 = 5,
        /// <summary>
        /// Shares the value 5 with AUTOCAD_2010, so the two compare equal and select the same
        /// format.
        /// </summary>
        AUTOCAD_LATEST = 5
    }
}
