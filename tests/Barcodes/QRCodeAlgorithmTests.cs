using System;
using System.Collections.Generic;
using Infragistics.Controls.Barcodes;
using Xunit;
using ZXing;
using ZXing.Common;
using ZXing.QrCode;
using ZXing.QrCode.Internal;

namespace Tests.Barcodes
{
    public class QRCodeAlgorithmTests
    {
        private static int[][] Encode(string data, EncodingMode mode = EncodingMode.Undefined, QRCodeErrorCorrectionLevel level = QRCodeErrorCorrectionLevel.Medium,
            int eci = -1, SizeVersion version = SizeVersion.Undefined, Fnc1Mode fnc1 = Fnc1Mode.None, string indicator = "")
        {
            return new QRCodeAlgorithm().EncodeData(data, eci, version, level, mode, fnc1, indicator);
        }

        // Draws the [column][row] matrix with a 4-module quiet zone and reads it with ZXing.Net.
        private static Result Read(int[][] matrix)
        {
            // Each module is drawn as 3x3 pixels. The 8 adds a 4-module quiet zone on each side,
            // so a 21-module symbol becomes (21 + 8) * 3 = 87 pixels square.
            const int scale = 3;
            int size = (matrix.Length + 8) * scale;
            byte[] pixels = new byte[size * size];
            for (int y = 0; y < size; y++)
            {
                for (int x = 0; x < size; x++)
                {
                    // Pixel x falls on module column x / 3 - 4. Indexes below 0 or at the matrix
                    // length fall in the quiet zone, which is painted light.
                    int col = x / scale - 4, row = y / scale - 4;
                    bool dark = col >= 0 && row >= 0 && col < matrix.Length && row < matrix.Length && matrix[col][row] == 1;
                    // Gray8 takes one byte per pixel, row by row: 0 is dark and 255 is light.
                    pixels[y * size + x] = dark ? (byte)0 : (byte)255;
                }
            }

            // ZXing.Net also reads a mirrored (transposed) symbol and only its decoder says so; the
            // module grid is decoded as well so that the [column][row] order is checked.
            BitMatrix modules = new BitMatrix(matrix.Length);
            for (int col = 0; col < matrix.Length; col++)
            {
                for (int row = 0; row < matrix.Length; row++)
                {
                    // The BitMatrix indexer is [x, y], so the column goes in as x, just as it does
                    // when the symbol is drawn.
                    modules[col, row] = matrix[col][row] == 1;
                }
            }

            Assert.False(((QRCodeDecoderMetaData)new Decoder().decode(modules, null).Other).IsMirrored);

            var bitmap = new BinaryBitmap(new HybridBinarizer(new RGBLuminanceSource(pixels, size, size, RGBLuminanceSource.BitmapFormat.Gray8)));
            // PURE_BARCODE has the reader take the image as just the unrotated symbol, so it skips
            // finder detection. The whole-module scale and the quiet zone suit that.
            var hints = new Dictionary<DecodeHintType, object> { { DecodeHintType.PURE_BARCODE, true } };
            return new QRCodeReader().decode(bitmap, hints);
        }

        // The runner drops pre-enumerated rows holding enum values of the WPF assembly, so rows
        // with them are read when the theory runs.
        public static TheoryData<string, EncodingMode, QRCodeErrorCorrectionLevel, string> ModesAndLevels => new TheoryData<string, EncodingMode, QRCodeErrorCorrectionLevel, string>
        {
            { "01234567890123", EncodingMode.Numeric, QRCodeErrorCorrectionLevel.Low, "L" },
            { "HELLO WORLD $%*+-./:", EncodingMode.Alphanumeric, QRCodeErrorCorrectionLevel.Medium, "M" },
            { "Grüße, 12 ½", EncodingMode.Byte, QRCodeErrorCorrectionLevel.Quartile, "Q" },
            { "点茗", EncodingMode.Kanji, QRCodeErrorCorrectionLevel.High, "H" },
            { "http://barcode.example", EncodingMode.Undefined, QRCodeErrorCorrectionLevel.Medium, "M" },
        };

        [Theory]
        [MemberData(nameof(ModesAndLevels), DisableDiscoveryEnumeration = true)]
        public void EncodeData_EachModeAndLevel_ReadsBack(string data, EncodingMode mode, QRCodeErrorCorrectionLevel level, string levelName)
        {
            Result result = Read(Encode(data, mode, level));

            Assert.Equal(data, result.Text);
            // ZXing.Net reports the error correction level as its letter, which is why each row
            // carries the expected letter.
            Assert.Equal(levelName, result.ResultMetadata[ResultMetadataType.ERROR_CORRECTION_LEVEL]);
        }

        // ECI 26 (UTF-8) takes a one-byte designator, ECI 170 (US-ASCII) a two-byte one.
        [Theory]
        [InlineData(26, "Ω € 한")]
        [InlineData(170, "ascii: 1+1")]
        public void EncodeData_WithEci_ReadsBackInThatCharacterSet(int eci, string data)
        {
            Assert.Equal(data, Read(Encode(data, EncodingMode.Byte, eci: eci)).Text);
        }

        [Fact]
        public void EncodeData_WithSizeVersion_HasThatSize()
        {
            // Five digits would fit a smaller version, so the size shows that the requested
            // version is kept.
            int[][] matrix = Encode("12345", version: SizeVersion.Version10);

            // Version 10 has 17 + 4 * 10 = 57 modules per side.
            Assert.Equal(57, matrix.Length);
            Assert.Equal("12345", Read(matrix).Text);
        }

        [Fact]
        public void EncodeData_Fnc1FirstPosition_ReadsAsGs1()
        {
            Result result = Read(Encode("01049123451234591597033130128", fnc1: Fnc1Mode.Gs1));

            // ]Q3 is the symbology identifier for FNC1 in the first position.
            Assert.Equal("]Q3", result.ResultMetadata[ResultMetadataType.SYMBOLOGY_IDENTIFIER]);
        }

        [Fact]
        public void EncodeData_Fnc1Industry_PutsTheIndicatorAfterTheModeBits()
        {
            // ZXing.Net reads no indicator byte after the FNC1 second position mode bits. Indicator
            // 64 is 0100 0000, which it takes as byte mode and the start of an 8-bit count: with the
            // real byte mode bits 0100 the count is 4, and the four bytes are the real count 3 and
            // "ABC".
            Result result = Read(Encode("ABC", EncodingMode.Byte, fnc1: Fnc1Mode.Industry, indicator: "64"));

            Assert.Equal("\u0003ABC", result.Text);
            // ]Q5 is the symbology identifier for FNC1 in the second position.
            Assert.Equal("]Q5", result.ResultMetadata[ResultMetadataType.SYMBOLOGY_IDENTIFIER]);
        }

        /// <summary>
        /// Each row breaks one rule: a letter in numeric data, lowercase letters in alphanumeric
        /// mode, a character with no byte in byte mode, Latin letters in Kanji mode, 18 digits
        /// where version 1 at level H holds 17, and a one-digit application indicator.
        /// </summary>
        public static TheoryData<string, EncodingMode, SizeVersion, Fnc1Mode, string> Unencodable => new TheoryData<string, EncodingMode, SizeVersion, Fnc1Mode, string>
        {
            { "12A4", EncodingMode.Numeric, SizeVersion.Undefined, Fnc1Mode.None, "" },
            { "abc", EncodingMode.Alphanumeric, SizeVersion.Undefined, Fnc1Mode.None, "" },
            { "€", EncodingMode.Byte, SizeVersion.Undefined, Fnc1Mode.None, "" },
            { "ABC", EncodingMode.Kanji, SizeVersion.Undefined, Fnc1Mode.None, "" },
            { "123456789012345678", EncodingMode.Numeric, SizeVersion.Version1, Fnc1Mode.None, "" },
            { "123", EncodingMode.Numeric, SizeVersion.Undefined, Fnc1Mode.Industry, "1" },
        };

        [Theory]
        [MemberData(nameof(Unencodable), DisableDiscoveryEnumeration = true)]
        public void EncodeData_DataThatCannotBeEncoded_Throws(string data, EncodingMode mode, SizeVersion version, Fnc1Mode fnc1, string indicator)
        {
            // Any ArgumentException subclass passes, so the test does not depend on which one each
            // check throws.
            Assert.ThrowsAny<ArgumentException>(() => Encode(data, mode, QRCodeErrorCorrectionLevel.High, version: version, fnc1: fnc1, indicator: indicator));
        }

        public static TheoryData<EncodingMode, QRCodeErrorCorrectionLevel, string> Capacities => new TheoryData<EncodingMode, QRCodeErrorCorrectionLevel, string>
        {
            { EncodingMode.Numeric, QRCodeErrorCorrectionLevel.Low, "1" },
            { EncodingMode.Alphanumeric, QRCodeErrorCorrectionLevel.Medium, "A" },
            { EncodingMode.Byte, QRCodeErrorCorrectionLevel.Quartile, "a" },
            { EncodingMode.Kanji, QRCodeErrorCorrectionLevel.High, "点" },
        };

        // The version-40 capacities fit and one character more does not.
        [Theory]
        [MemberData(nameof(Capacities), DisableDiscoveryEnumeration = true)]
        public void MaxDataLength_IsTheVersion40Capacity(EncodingMode mode, QRCodeErrorCorrectionLevel level, string character)
        {
            // The table is indexed by the enum values themselves, so reordering EncodingMode or
            // the error correction levels changes the lookup.
            int length = QRCodeAlgorithm.MaxDataLength[(int)mode][(int)level];

            // 177 = 17 + 4 * 40, so the longest input is only accepted at version 40.
            Assert.Equal(177, Encode(new string(character[0], length), mode, level).Length);
            Assert.ThrowsAny<ArgumentException>(() => Encode(new string(character[0], length + 1), mode, level));
        }

        [Fact]
        public void IsEciInRange_AcceptsNoEciAndZeroTo999999()
        {
            // -1 stands for no ECI and is accepted next to the range 0 to 999999.
            Assert.True(QRCodeAlgorithm.IsEciInRange(-1) && QRCodeAlgorithm.IsEciInRange(0) && QRCodeAlgorithm.IsEciInRange(999999));
            Assert.False(QRCodeAlgorithm.IsEciInRange(-2) || QRCodeAlgorithm.IsEciInRange(1000000));
        }

        [Theory]
        [InlineData("a", true)]
        [InlineData("Z", true)]
        [InlineData("07", true)]
        [InlineData("", false)]
        [InlineData("1", false)]
        [InlineData("ab", false)]
        [InlineData("é", false)]
        [InlineData("123", false)]
        public void IsApplicationIndicatorValid_OneLetterOrTwoDigits(string indicator, bool expected)
        {
            Assert.Equal(expected, QRCodeAlgorithm.IsApplicationIndicatorValid(indicator));
        }

        [Fact]
        public void QRMaskPenalty_CountsDarkModulesAgainstAllModules()
        {
            // All dark 4x4: nine 2x2 blocks (27) and 100 percent dark (100); no run reaches five.
            int[][] dark = { new[] { 1, 1, 1, 1 }, new[] { 1, 1, 1, 1 }, new[] { 1, 1, 1, 1 }, new[] { 1, 1, 1, 1 } };
            // The 100 comes from the dark-ratio rule: 100 percent dark is 50 points from half, and
            // that is 10 points for each step of 5.
            Assert.Equal(127, QRMask.GetPenalty(dark));

            // On a real symbol the four rules add up as in ZXing.Net.
            ByteMatrix symbol = ZXing.QrCode.Internal.Encoder.encode("http://barcode.example/penalty", ErrorCorrectionLevel.M).Matrix;
            // ZXing.Net's ByteMatrix is indexed [x, y] while GetPenalty takes [row][column], so
            // the grid is copied as rows[y][x].
            int[][] rows = new int[symbol.Height][];
            for (int y = 0; y < symbol.Height; y++)
            {
                rows[y] = new int[symbol.Width];
                for (int x = 0; x < symbol.Width; x++)
                {
                    rows[y][x] = symbol[x, y];
                }
            }

            // The encoder has already applied its chosen mask, so both sides score the same
            // finished symbol.
            Assert.Equal(MaskUtil.applyMaskPenaltyRule1(symbol) + MaskUtil.applyMaskPenaltyRule2(symbol) + MaskUtil.applyMaskPenaltyRule3(symbol) + MaskUtil.applyMaskPenaltyRule4(symbol), QRMask.GetPenalty(rows));
        }
    }
}
