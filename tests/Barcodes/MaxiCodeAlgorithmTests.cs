/*
 * Encode picks the error-correction level from the mode and returns the codewords from
 * GenerateEncodingData. Place spreads their bits over a 30 by 33 grid through ModulesSequence, and
 * Read hands that grid to ZXing.Net's decoder. The remaining tests call the validators
 * IsPostalCodeValid, IsCountryValid and IsServiceClassValid directly, or check the
 * ArgumentException GenerateEncodingData throws. One MaxiCodeAlgorithm instance keeps state
 * between calls: IsUpsCarrierPrefixUsed stays set until ClearProperties.
 */
using System;
using Infragistics.Controls.Barcodes;
using Xunit;
using ZXing.Common;
using ZXing.Maxicode.Internal;

namespace Tests.Barcodes
{
    /// <summary>
    /// MaxiCode symbols from GenerateEncodingData, placed with ModulesSequence as XamMaxiCodeBarcode places them, read
    /// back by ZXing.Net's MaxiCode decoder (mode 6, which it does not read, against a symbol of another encoder); the primary
    /// message rules and their errors.
    /// </summary>
    public class MaxiCodeAlgorithmTests
    {
        const string GS = "\u001D";
        /// <summary>
        /// A message that starts with this header carries its own primary fields, separated by GS.
        /// </summary>
        const string CarrierPrefix = "[)>\u001E01" + GS;

        static string Read(byte[] codewords)
        {
            return new Decoder().decode(Place(codewords)).Text;
        }

        /// <summary>
        /// Fills the grid row by row, column by column.
        /// </summary>
        static BitMatrix Place(byte[] codewords)
        {
            var matrix = new BitMatrix(30, 33);
            for (int y = 0; y < 33; y++)
                for (int x = 0; x < 30; x++)
                {
                    // Odd rows have one module fewer, so their last column stays empty.
                    if (y % 2 == 1 && x == 29)
                        continue;
                    int bit = MaxiCodeAlgorithm.ModulesSequence[x][y];
                    // A ModulesSequence entry of -1 is always dark, 0 always light, and n above 0
                    // is bit n-1 of the codeword stream, read six bits per codeword from the top
                    // bit. For example, entry 8 gives codeword (8-1)/6 = 1 and mask 0x20 >> 1 =
                    // 0x10.
                    if (bit == -1 || (bit > 0 && (codewords[(bit - 1) / 6] & (0x20 >> ((bit - 1) % 6))) != 0))
                        matrix[x, y] = true;
                }

            return matrix;
        }

        static byte[] Encode(MaxiCodeAlgorithm algorithm, string data, ModeIndicator mode, string postalCode = "", int serviceClass = 0, int country = 0)
        {
            // Mode 5 is encoded with Ecc4Sub and every other mode with Standard.
            var level = mode == ModeIndicator.Mode5 ? MaxiCodeErrorCorrectionLevel.Ecc4Sub : MaxiCodeErrorCorrectionLevel.Standard;
            return algorithm.GenerateEncodingData(data, mode, level, postalCode, serviceClass, country);
        }

        // Theory data holds the mode numbers (the ModeIndicator values), as ints.
        [Theory]
        [InlineData("Hello MaxiCode", 4)]
        // Nine digits in a row as NS, a latch to B and back, shifts to C, D and E.
        [InlineData("THE QUICK BROWN FOX 123456789 jumps over the lazy dog: 42 ÀÉ õ × \t\u0001 ©", 4)]
        // A lock into C and D, and a message that ends locked in D.
        [InlineData("ÀÁÂÃÄ then ééééé", 5)]
        public void ModesFourAndFiveReadBack(string data, int mode)
        {
            // The decoded text must equal the input exactly, through every latch, lock and shift
            // the cases call for.
            Assert.Equal(data, Read(Encode(new MaxiCodeAlgorithm(), data, (ModeIndicator)mode)));
        }

        // ZXing.Net reads no mode 6 symbol, so this one is compared with the symbol made by another encoder, zint 2.11
        // (zint -b 57 --mode=6 -d "MODE SIX READER"), one string a row, '1' for a dark module.
        static readonly string[] ModeSixSymbol =
        {
            "100000000010010101010101010111",
            "001000101000000000000000000010",
            "011010001001101010101010101011",
            "010101010101010101010101010110",
            "000000000000000000000000000010",
            "101010101010101010101010101010",
            "010101010101010101010101010100",
            "000000000000000000000000000010",
            "101010101010101010101010101000",
            "010101011111001000101101010100",
            "000000001111110010001100000010",
            "101010100010000001100010101000",
            "010101000110000000000101010111",
            "000000110000000000011000000000",
            "101010110000000000000110101000",
            "010101011000000000000001010100",
            "000000101000000000001000000011",
            "101010010000000000001010101010",
            "010101101100000000000001010100",
            "000000110100000000010100000010",
            "101010001010000000011110101011",
            "010101010100000000010101010110",
            "000000001110000011101100000011",
            "101010101010110001000110101000",
            "010101010101010101011010001011",
            "000000000000000000001100111100",
            "101010101010101010101100100011",
            "000001100110101110000111011100",
            "101111110000111101111100000100",
            "011010101001000010100101111100",
            "111101100011001001110110011111",
            "100010010010110101100001000110",
            "001101101011011111101000001101"
        };

        [Fact]
        public void ModeSixMatchesAnIndependentEncoder()
        {
            // The symbol is placed exactly as the read-back tests place theirs, then compared
            // module by module. The message names the first position that differs.
            BitMatrix matrix = Place(Encode(new MaxiCodeAlgorithm(), "MODE SIX READER", ModeIndicator.Mode6));

            for (int y = 0; y < 33; y++)
                for (int x = 0; x < 30; x++)
                    Assert.True(matrix[x, y] == (ModeSixSymbol[y][x] == '1'), $"module {x} of row {y}");
        }

        [Fact]
        public void FullCapacityReadsBackAndOneMoreCharacterIsRefused()
        {
            var algorithm = new MaxiCodeAlgorithm();
            // Mode 4 takes 93 characters of A; a 94th, or 78 of them in mode 5, throws
            // ArgumentException.
            string data = new string('A', 93);

            Assert.Equal(data, Read(Encode(algorithm, data, ModeIndicator.Mode4)));
            Assert.Throws<ArgumentException>(() => Encode(algorithm, data + "A", ModeIndicator.Mode4));
            Assert.Throws<ArgumentException>(() => Encode(algorithm, new string('A', 78), ModeIndicator.Mode5));
        }

        [Fact]
        public void ModeTwoCarriesPostalCodeCountryAndServiceClass()
        {
            // The decoder puts the primary fields first, in the order postal code, country and
            // service class, each followed by GS. Service class 1 appears as 001.
            string text = Read(Encode(new MaxiCodeAlgorithm(), "Mode two message", ModeIndicator.Mode2, "012345678", 1, 840));

            Assert.Equal("012345678" + GS + "840" + GS + "001" + GS + "Mode two message", text);
        }

        [Fact]
        public void ModeThreePadsThePostalCodeWithSpaces()
        {
            // The five-character postal code gains a trailing space to make six, and country 56 is
            // padded to 056.
            string text = Read(Encode(new MaxiCodeAlgorithm(), "Mode three", ModeIndicator.Mode3, "B1050", 999, 56));

            Assert.Equal("B1050 " + GS + "056" + GS + "999" + GS + "Mode three", text);
        }

        [Fact]
        public void CarrierMessageGivesThePrimaryFieldsAndIgnoresTheProperties()
        {
            var algorithm = new MaxiCodeAlgorithm();
            // The carrier message holds its own postal code, country and service class, so the
            // arguments "99", 5 and 5 are ignored and the text reads back unchanged.
            string data = CarrierPrefix + "96" + "152382802" + GS + "840" + GS + "001" + GS + "1Z00004951" + GS + "UPSN" + GS + "PITTSBURGH\u001E\u0004";

            Assert.Equal(data, Read(Encode(algorithm, data, ModeIndicator.Mode2, "99", 5, 5)));
            Assert.True(algorithm.IsUpsCarrierPrefixUsed);

            algorithm.ClearProperties();
            Assert.False(algorithm.IsUpsCarrierPrefixUsed);
            // Without its three fields the carrier message has no postal code.
            Assert.Throws<ArgumentException>(() => Encode(algorithm, CarrierPrefix + "96" + "152382802" + GS + "840", ModeIndicator.Mode2, "123"));
        }

        [Theory]
        [InlineData(2, "123456789", true)]
        [InlineData(2, "1234567890", false)]
        [InlineData(2, "12345A", false)]
        [InlineData(2, "", false)]
        [InlineData(3, "B1050A", true)]
        [InlineData(3, "B1050AB", false)]
        [InlineData(3, "b1050", false)]
        [InlineData(3, null, false)]
        [InlineData(4, "anything at all", true)]
        public void PostalCodeRules(int mode, string postalCode, bool isValid)
        {
            // The data shows the rules: mode 2 wants up to nine digits and no empty value; mode 3
            // wants up to six digits or capital letters and rejects null; mode 4 accepts anything.
            Assert.Equal(isValid, new MaxiCodeAlgorithm().IsPostalCodeValid(postalCode, (ModeIndicator)mode));
        }

        [Theory]
        [InlineData(2, 0, true)]
        [InlineData(3, 999, true)]
        [InlineData(2, 1000, false)]
        [InlineData(3, -1, false)]
        [InlineData(4, 1000, true)]
        public void CountryAndServiceClassRules(int mode, int value, bool isValid)
        {
            var algorithm = new MaxiCodeAlgorithm();

            // Both validators allow 0 to 999 in modes 2 and 3. Mode 4 does not check the value, so
            // 1000 passes there.
            Assert.Equal(isValid, algorithm.IsCountryValid(value, (ModeIndicator)mode));
            Assert.Equal(isValid, algorithm.IsServiceClassValid(value, (ModeIndicator)mode));
        }

        [Theory]
        [InlineData("12a", 1, 1, "postal code")]
        [InlineData("123", 1000, 1, "ServiceClass")]
        [InlineData("123", 1, 1000, "Country")]
        public void BadPrimaryFieldsThrowWithTheirMessage(string postalCode, int serviceClass, int country, string named)
        {
            // A bad postal code, service class or country each throws ArgumentException, and its
            // message names the field at fault.
            var exception = Assert.Throws<ArgumentException>(() => Encode(new MaxiCodeAlgorithm(), "x", ModeIndicator.Mode2, postalCode, serviceClass, country));

            Assert.Contains(named, exception.Message);
        }

        [Fact]
        public void CharactersOutsideTheCodeSetsAreRefused()
        {
            Assert.Equal(256, MaxiCodeAlgorithm.ValidMaxiCodeCharSet.Length);
            Assert.Throws<ArgumentException>(() => Encode(new MaxiCodeAlgorithm(), "\u0100", ModeIndicator.Mode4));
        }
    }
}
