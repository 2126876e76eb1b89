/*
 * Rebuilds each EAN-13, EAN-8, UPC-A and UPC-E symbol module by module from EanUpcAlgorithm's
 * guard, centre and digit patterns, then requires the result to equal, element for element, the
 * module array that ZXing.Net's writer produces for the same code. Check digits come from
 * Gs1Helper.GenerateCheckDigit and are compared with known codes or with ZXing.Net's UPC-E
 * conversion. The pattern helpers Digit and Symbol feed Add, imported from LinearEncoderTests,
 * which each case calls with the colour the pattern starts on.
 */
using System.Collections.Generic;
using System.Linq;
using Infragistics.Controls.Barcodes;
using Xunit;
using ZXing.OneD;
using static Tests.Barcodes.LinearEncoderTests;

namespace Tests.Barcodes
{
    /// <summary>
    /// EAN/UPC patterns and parities laid out as XamEanUpcBarcode draws them, against ZXing.Net's writers; UPC-E expansion
    /// and compression against ZXing.Net's UPC-E reader.
    /// </summary>
    public class EanUpcAlgorithmTests
    {
        static readonly EanUpcAlgorithm Algorithm = new EanUpcAlgorithm();

        /// <summary>
        /// GetUpcBars gives one digit's widths; a left digit of even parity uses the same widths in
        /// reverse order, as EAN's G set mirrors the R set.
        /// </summary>
        static byte[] Digit(char c, bool isEven)
        {
            byte[] bars = EanUpcAlgorithm.GetUpcBars(c);
            return isEven ? bars.Reverse().ToArray() : bars;
        }

        /// <summary>
        /// Guard, left digits from a space with their parities, centre guard, right digits from a bar, guard.
        /// </summary>
        static bool[] Symbol(string left, byte[] parities, string right)
        {
            var modules = new List<bool>();
            Add(modules, Algorithm.FinderPattern, true);
            for (int i = 0; i < left.Length; i++)
                Add(modules, Digit(left[i], parities != null && parities[i] == 1), false);
            Add(modules, Algorithm.MiddlePattern, false);
            foreach (char c in right)
                Add(modules, EanUpcAlgorithm.GetUpcBars(c), true);
            Add(modules, Algorithm.FinderPattern, true);
            return modules.ToArray();
        }

        [Theory]
        [InlineData("590123412345", "5901234123457")]
        [InlineData("400638133393", "4006381333931")]
        public void Ean13(string data, string expected)
        {
            string code = data + Gs1Helper.GenerateCheckDigit(data);

            Assert.Equal(expected, code);
            // The leading digit is not drawn; it only picks the parities of the six left digits,
            // so for 5901234123457 the left half is 901234 and the right half is 123457.
            Assert.Equal(new EAN13Writer().encode(code), Symbol(code.Substring(1, 6), EanUpcAlgorithm.Parity13[code[0]], code.Substring(7)));
        }

        [Theory]
        [InlineData("9638507")]
        [InlineData("5512345")]
        public void Ean8(string data)
        {
            string code = data + Gs1Helper.GenerateCheckDigit(data);

            Assert.Equal(new EAN8Writer().encode(code), Symbol(code.Substring(0, 4), null, code.Substring(4)));
        }

        [Theory]
        [InlineData("03600029145")]
        [InlineData("72527270270")]
        public void UpcA(string data)
        {
            string code = data + Gs1Helper.GenerateCheckDigit(data);

            // UPC-A is EAN-13 with a leading 0, whose parities are all odd, so Symbol gets null
            // parities.
            Assert.Equal(new EAN13Writer().encode("0" + code), Symbol(code.Substring(0, 6), null, code.Substring(6)));
        }

        [Theory]
        [InlineData("04252614")]
        [InlineData("01234565")]
        [InlineData("01234145")]
        [InlineData("01234133")]
        [InlineData("07654228")]
        public void UpcEFromUpcAAndBack(string upcE)
        {
            string upcA = UPCEReader.convertUPCEtoUPCA(upcE);

            Assert.Equal(upcA.Substring(0, 11), EanUpcAlgorithm.ConvertUpcEToUpcA(upcE.Substring(0, 7)));
            Assert.Equal(upcA[11], Gs1Helper.GenerateCheckDigit(upcA.Substring(0, 11)));
            Assert.Equal(upcE, EanUpcAlgorithm.EncodeGtin12ToUpcECode(upcA));

            var modules = new List<bool>();
            Add(modules, Algorithm.FinderPattern, true);
            // UPC-E draws only the six middle digits, takes their parities from the check digit,
            // and ends with a six-module guard that starts on a space, in place of a centre guard
            // and a closing guard.
            byte[] parities = EanUpcAlgorithm.ParityE[upcE[7]];
            for (int i = 1; i < 7; i++)
                Add(modules, Digit(upcE[i], parities[i - 1] == 1), false);
            Add(modules, new byte[] { 1, 1, 1, 1, 1, 1 }, false);

            Assert.Equal(new UPCEWriter().encode(upcE), modules.ToArray());
        }

        [Theory]
        [InlineData("012345678905")]
        [InlineData("212345000006")]
        public void UpcERejectsNumbersItCannotHold(string gtin12)
        {
            // An empty string, not an exception, marks a number that UPC-E cannot compress.
            Assert.Equal(string.Empty, EanUpcAlgorithm.EncodeGtin12ToUpcECode(gtin12));
        }

        [Fact]
        public void DigitsOfTheWrongLengthOrKindAreRejected()
        {
            // Only exactly 12 digits pass; one digit short, or a letter in place of a digit,
            // fails.
            Assert.True(BarcodeAlgorithm.ValidateNumericCodeLength("123456789012", 12));
            Assert.False(BarcodeAlgorithm.ValidateNumericCodeLength("12345678901", 12));
            Assert.False(BarcodeAlgorithm.ValidateNumericCodeLength("12345678901A", 12));
            Assert.False(BarcodeAlgorithm.AreCharsValid("12a", "0123456789"));
        }
    }
}
