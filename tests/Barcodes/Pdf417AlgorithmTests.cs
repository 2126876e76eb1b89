/*
 * Encode calls GenerateBarcodeMsg, which returns the codewords as characters and leaves
 * CodeRowsNumber and CodeColumnsNumber set on the same instance. Read needs that instance to paint
 * the rows, with row indicators, as a greyscale image and decode it with ZXing.Net's PDF417Reader.
 * The other tests check error-level raising, symbol shape from the aspect ratio, the exceptions
 * for data that does not fit or bad row and column counts, and the cluster tables against the
 * standard's rule.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infragistics.Controls.Barcodes;
using Xunit;
using ZXing;
using ZXing.Common;
using ZXing.PDF417;

namespace Tests.Barcodes
{
    public class Pdf417AlgorithmTests
    {
        /// <summary>
        /// Printable punctuation, brackets, CR, LF and tab, for the text compaction path.
        /// </summary>
        private const string Text = "Hello, World! a-b/c (x) [y] {z} ~@#12 $3.5% &*;<>?\"'|_`^\\\r\n\tEnd";
        /// <summary>
        /// Characters above 127 and a control character, for byte compaction.
        /// </summary>
        private const string Bytes = "Ünïcödé ÿ\u0001\u0080 bytes";

        // Draws the codewords the way XamPdf417Barcode.EncodeCodewordsIntoBars does (start, left
        // row indicator, data columns, right row indicator, stop) and reads them with ZXing.
        private static string Read(Pdf417Algorithm algorithm, string message, int level)
        {
            // These values come from the last GenerateBarcodeMsg call on this instance, so Read
            // must follow Encode on the same object.
            int rows = algorithm.CodeRowsNumber, columns = algorithm.CodeColumnsNumber;
            // Each module is 2 pixels wide and each row 6 pixels high. The 69 covers the start,
            // two row indicators and stop (17 + 17 + 17 + 18), and the 8 extra modules and 8 extra
            // rows give a margin of four on each side.
            int width = (17 * columns + 69 + 8) * 2, height = (rows + 8) * 6;
            byte[] pixels = Enumerable.Repeat((byte)255, width * height).ToArray();
            int next = 0;
            for (int row = 0; row < rows; row++)
            {
                int[] cluster = Pdf417Algorithm.Clusters[row % 3];
                // Row indicator values. For example, with 10 rows, level 2 and 3 columns, row 4
                // uses cluster 1 and group 30. Its left indicator is levelTerm 2 * 3 + 9 % 3 = 6,
                // giving codeword 36, and its right is rowsTerm 9 / 3 = 3, giving 33.
                int group = 30 * (row / 3), rowsTerm = (rows - 1) / 3, levelTerm = level * 3 + (rows - 1) % 3;
                int[] left = { rowsTerm, levelTerm, columns - 1 }, right = { columns - 1, rowsTerm, levelTerm };
                var patterns = new List<(int Pattern, int Length)> { (Pdf417Algorithm.STARTPATTERN_TOP_BOTTOM, 17), (cluster[group + left[row % 3]], 17) };
                for (int column = 0; column < columns; column++)
                {
                    // Each character of message is a codeword value and indexes the row's cluster
                    // directly.
                    patterns.Add((cluster[message[next++]], 17));
                }

                patterns.Add((cluster[group + right[row % 3]], 17));
                patterns.Add((Pdf417Algorithm.STOPPATTERN_TOP_BOTTOM, 18));
                int x = 4;
                foreach (var (pattern, length) in patterns)
                {
                    // Patterns are read from their top bit down; a set bit darkens both pixels of
                    // that module on all six pixel lines of the row, and a clear bit skips the
                    // inner loop.
                    for (int bit = length - 1; bit >= 0; bit--, x++)
                    {
                        for (int y = (row + 4) * 6; ((pattern >> bit) & 1) != 0 && y < (row + 5) * 6; y++)
                        {
                            pixels[y * width + 2 * x] = pixels[y * width + 2 * x + 1] = 0;
                        }
                    }
                }
            }

            // Pixels start at 255 (white). PURE_BARCODE tells the reader the image holds only the
            // symbol, and ?.Text gives null when nothing is decoded.
            var source = new RGBLuminanceSource(pixels, width, height, RGBLuminanceSource.BitmapFormat.Gray8);
            var hints = new Dictionary<DecodeHintType, object> { { DecodeHintType.PURE_BARCODE, true } };
            return new PDF417Reader().decode(new BinaryBitmap(new HybridBinarizer(source)), hints)?.Text;
        }

        private static (Pdf417Algorithm Algorithm, string Message, Pdf417ErrorCorrectionLevel Level) Encode(string data, CompactionMode mode, int level = 0, bool useMinimum = false, int? columns = null, int? rows = null, double? aspectRatio = null)
        {
            var algorithm = new Pdf417Algorithm { YDimension = 0.99 };
            var errorCorrectionLevel = (Pdf417ErrorCorrectionLevel)level;
            // The level goes in by reference because, with useMinimum, GenerateBarcodeMsg may
            // raise it.
            string message = algorithm.GenerateBarcodeMsg(data, mode, ref errorCorrectionLevel, useMinimum, columns, rows, aspectRatio, 0.33);
            // The codewords must fill the grid exactly, rows times columns.
            Assert.Equal(algorithm.CodeRowsNumber * algorithm.CodeColumnsNumber, message.Length);
            return (algorithm, message, errorCorrectionLevel);
        }

        // Theory data holds the CompactionMode values as ints (0 Unspecified, 1 Byte, 2 Numeric, 3 Text):
        // xunit does not discover a theory whose data names an enum of the WPF assembly.
        [Theory]
        [InlineData(Text, 3, 0, null, null)]
        [InlineData(Bytes, 3, 2, 3, null)]
        [InlineData(Bytes, 1, 1, null, 12)]
        [InlineData("abcdefABCDEF", 1, 3, 2, null)]
        [InlineData("123456789012345678901234567890123456789012345678901", 2, 4, 4, null)]
        [InlineData("0042", 2, 0, 3, 3)]
        [InlineData("Pdf 417", 0, 2, null, null)]
        [InlineData("Lot 12345678901234567890 size\u00e9\u00e8\u00ea XL " + Text, 0, 5, 6, null)]
        public void CompactionModesReadBack(string data, int mode, int level, int? columns, int? rows)
        {
            var (algorithm, message, _) = Encode(data, (CompactionMode)mode, level, false, columns, rows);

            Assert.Equal(data, Read(algorithm, message, level));
            // A requested column or row count must be kept exactly; when none is given the check
            // compares the value with itself.
            Assert.Equal(columns ?? algorithm.CodeColumnsNumber, algorithm.CodeColumnsNumber);
            Assert.Equal(rows ?? algorithm.CodeRowsNumber, algorithm.CodeRowsNumber);
        }

        [Fact]
        public void EachLevelReadsBackAndLengthDescriptorExcludesCheckCodewords()
        {
            for (int level = 0; level <= 8; level++)
            {
                var (algorithm, message, _) = Encode("Level " + level, CompactionMode.Unspecified, level);

                Assert.Equal("Level " + level, Read(algorithm, message, level));
                // The first codeword counts every codeword except the error-correction ones.
                Assert.Equal(message.Length - Pdf417Algorithm.GetErrorCorrectionCodewordCount(level), message[0]);
            }
        }

        [Fact]
        public void AspectRatioShapesTheSymbol()
        {
            string data = new string('7', 300);
            // The same 300 digits come out taller and narrower with aspect ratio 4 than with 0.1.
            var (tall, tallMessage, _) = Encode(data, CompactionMode.Numeric, 2, aspectRatio: 4);
            var (wide, _, _) = Encode(data, CompactionMode.Numeric, 2, aspectRatio: 0.1);

            Assert.True(tall.CodeRowsNumber > wide.CodeRowsNumber && tall.CodeColumnsNumber < wide.CodeColumnsNumber);
            Assert.Equal(data, Read(tall, tallMessage, 2));
        }

        [Theory]
        [InlineData(10, 0, 2)]
        [InlineData(100, 0, 3)]
        [InlineData(100, 4, 4)]
        [InlineData(1693, 4, 4, 30)] // level 5 would need 31 rows of 30 columns, above 928 codewords
        public void MinimumLevelRaisesTheLevel(int length, int level, int expected, int? columns = null)
        {
            string data = new string('a', length);
            // With useMinimum the level is raised for longer data: 10 characters gives 2, 100
            // gives 3, and a requested 4 is kept.
            var (algorithm, message, raised) = Encode(data, CompactionMode.Text, level, true, columns);

            Assert.Equal(expected, (int)raised);
            Assert.Equal(data, Read(algorithm, message, expected));
            // Without useMinimum the requested level always comes back unchanged.
            Assert.Equal(level, (int)Encode(data, CompactionMode.Text, level).Level);
        }

        [Theory]
        [InlineData(1200, null, null)]
        [InlineData(100, 3, 3)]
        [InlineData(200, null, 3)]
        [InlineData(20, 1, 200)]
        [InlineData(10, null, 2)]
        [InlineData(10, 31, null)]
        [InlineData(10, 30, 31)]
        public void DataThatDoesNotFitOrBadRowsColumnsThrow(int length, int? columns, int? rows)
        {
            // Cases: 1200 bytes too many for any symbol, 100 or 200 bytes in too few rows or
            // columns, and counts outside the standard's 3 to 90 rows and 1 to 30 columns. The
            // last case fits those ranges, but 31 rows of 30 columns exceed 928 codewords.
            Assert.Throws<ArgumentException>(() => Encode(new string('x', length), CompactionMode.Byte, 2, false, columns, rows));
        }

        [Fact]
        public void NumericCompactionRejectsOtherChars()
        {
            // Numeric compaction throws on a letter instead of switching mode.
            Assert.Throws<ArgumentException>(() => Encode("12a4", CompactionMode.Numeric));
        }

        // ISO/IEC 15438: each pattern has 4 bars and 4 spaces of 1-6 modules over 17 modules, and
        // cluster k holds the patterns whose (b1 - b2 + b3 - b4 + 9) mod 9 is 3k.
        [Fact]
        public void ClustersFollowTheStandardsRule()
        {
            for (int k = 0; k < 3; k++)
            {
                // Each cluster holds 929 distinct patterns.
                Assert.Equal(929, Pdf417Algorithm.Clusters[k].Distinct().Count());
                foreach (int pattern in Pdf417Algorithm.Clusters[k])
                {
                    var widths = new List<int>();
                    for (int bit = 16; bit >= 0; bit--)
                    {
                        bool dark = ((pattern >> bit) & 1) != 0;
                        // A new run begins at the top bit or wherever the colour changes from the
                        // bit above.
                        if (bit == 16 || dark != (((pattern >> (bit + 1)) & 1) != 0))
                        {
                            widths.Add(0);
                        }

                        widths[widths.Count - 1]++;
                    }

                    // The pattern must span 17 bits, start dark, end light, and have eight runs of
                    // at most six modules each.
                    Assert.True(pattern >> 16 == 1 && (pattern & 1) == 0 && widths.Count == 8 && widths.All(w => w <= 6));
                    Assert.Equal(3 * k, (widths[0] - widths[2] + widths[4] - widths[6] + 9) % 9);
                }
            }
        }
    }
}
