/*
 * Checks GetBarcodeLetters against the specification's example symbols. Each case uses the same
 * twenty-digit tracking code, so only the routing code varies: empty, then five, nine and eleven
 * digits. Each expected symbol is a string over the letters A, D, F and T.
 */
using Infragistics.Controls.Barcodes;
using Xunit;

namespace Tests.Barcodes
{
    public class IntelligentMailAlgorithmTests
    {
        // The example symbols of the specification (USPS-B-3200), one per routing code length.
        [Theory]
        [InlineData("", "ATTFATTDTTADTAATTDTDTATTDAFDDFADFDFTFFFFFTATFAAAATDFFTDAADFTFDTDT")]
        [InlineData("01234", "DTTAFADDTTFTDTFTFDTDDADADAFADFATDDFTAAAFDTTADFAAATDFDTDFADDDTDFFT")]
        [InlineData("012345678", "ADFTTAFDTTTTFATTADTAAATFTFTATDAAAFDDADATATDTDTTDFDTDATADADTDFFTFA")]
        [InlineData("01234567891", "AADTFFDFTDADTAADAATFDTDDAAADDTDTTDAFADADDDTFFFDDTTTADFAAADFTDAADA")]
        public void GetBarcodeLetters_GivesTheSpecificationExamples(string routing, string expected)
        {
            // The tracking code is the second argument and is fixed here, so a failure in one case
            // points at how that routing-code length is handled.
            Assert.Equal(expected, IntelligentMailAlgorithm.GetBarcodeLetters(routing, "01234567094987654321"));
        }
    }
}
