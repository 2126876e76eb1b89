/*
 * Checks the character GenerateCheckSum returns for two letter-and-digit codes and for a single
 * digit.
 */
using Infragistics.Controls.Barcodes;
using Xunit;

namespace Tests.Barcodes
{
    public class RoyalMailAlgorithmTests
    {
        [Theory]
        [InlineData("A1", 'C')]
        [InlineData("SN34RD1A", 'K')]
        [InlineData("0", '0')]
        public void CheckCharacterOfKnownInputs(string code, char expected)
        {
            Assert.Equal(expected, RoyalMailAlgorithm.GenerateCheckSum(code));
        }
    }
}
