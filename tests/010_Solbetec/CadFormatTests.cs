using Solbetec.Cad;
using Xunit;

namespace Tests.SolbetecCad
{
    public class CadFormatTests
    {
        [Fact]
        public void FormatFromExtensionKnowsTheCadExtensionsAndFallsBackToAscii()
        {
            Assert.Equal(CadFileFormats.AutoCadDXF, CadFormatDetector.FormatFromExtension("plan.DXF"));
            Assert.Equal(CadFileFormats.SolbetecGeometryFile, CadFormatDetector.FormatFromExtension("grid.qgf"));
            Assert.Equal(CadFileFormats.ASCII, CadFormatDetector.FormatFromExtension("points.csv"));
            Assert.True(CadFormatDetector.IsBinaryFormat(CadFileFormats.SolbetecGeometryFile));
            Assert.False(CadFormatDetector.IsTextFormat(CadFileFormats.SolbetecGeometryFile));
        }
    }
}
