/*
 * Checks that CadFormatDetector maps file extensions to CAD formats regardless of case, falls back
 * to ASCII for an unknown extension such as .csv, and classes .qgf as binary rather than text.
 */
extern alias p010;
using p010::Solbetec.Cad;
using Xunit;

namespace Tests.SolbetecCad
{
    public class CadFormatTests
    {
        [Fact]
        public void FormatFromExtensionKnowsTheCadExtensionsAndFallsBackToAscii()
        {
            Assert.Equal(CadFileFormats.AutoCadDXF, p010::CadFormatDetector.FormatFromExtension("plan.DXF"));
            Assert.Equal(CadFileFormats.SolbetecGeometryFile, p010::CadFormatDetector.FormatFromExtension("grid.qgf"));
            Assert.Equal(CadFileFormats.ASCII, p010::CadFormatDetector.FormatFromExtension("points.csv"));
            Assert.True(p010::CadFormatDetector.IsBinaryFormat(CadFileFormats.SolbetecGeometryFile));
            Assert.False(p010::CadFormatDetector.IsTextFormat(CadFileFormats.SolbetecGeometryFile));
        }
    }
}
