/*
 * Builds module rows from the width tables of the Code 128, Code 39 and Interleaved 2 of 5
 * algorithms. Code 128 and Code 39 rows are compared with the arrays ZXing.Net's writers produce,
 * and rows for all three are decoded by ZXing.Net's row readers. Add is the common step, and each
 * per-symbology helper only decides the order of patterns and any gaps between them. Check
 * characters come from each algorithm's own GenerateCheckDigit before layout, so a read back also
 * proves the check value.
 */
using System.Collections.Generic;
using System.Linq;
using Infragistics.Controls.Barcodes;
using Xunit;
using ZXing;
using ZXing.Common;
using ZXing.OneD;

namespace Tests.Barcodes
{
    /// <summary>
    /// The linear encoders against ZXing.Net's readers and writers: the widths and code values are laid out as the controls
    /// draw them (bars first unless noted) and compared module for module, or read back.
    /// </summary>
    public class LinearEncoderTests
    {
        /// <summary>
        /// Appends each width as a run of equal modules and flips the colour after every run, with
        /// isDark setting the first run. For example, widths {2, 1, 1} starting dark give dark,
        /// dark, light, dark.
        /// </summary>
        internal static void Add(List<bool> modules, byte[] widths, bool isDark)
        {
            foreach (byte width in widths)
            {
                modules.AddRange(Enumerable.Repeat(isDark, width));
                isDark = !isDark;
            }
        }

        static string Read(OneDReader reader, List<bool> modules, Dictionary<DecodeHintType, object> hints = null)
        {
            // The row is 40 modules longer than the pattern and the pattern starts at offset 20,
            // leaving 20 light modules on each side as a quiet zone.
            var row = new BitArray(modules.Count + 40);
            for (int i = 0; i < modules.Count; i++)
                row[i + 20] = modules[i];

            return reader.decodeRow(0, row, hints).Text;
        }

        /// <summary>
        /// The characters of codes are Code 128 code values from ConvertCode, not text. Each one,
        /// and then the appended check value, indexes Code128Chars, and the stop pattern closes the
        /// row.
        /// </summary>
        static List<bool> Code128Modules(string codes)
        {
            var modules = new List<bool>();
            foreach (char code in codes + Code128Algorithm.GenerateCheckDigit(codes))
                Add(modules, Code128Algorithm.Code128Chars[code], true);

            Add(modules, Code128Algorithm.StopChar, true);
            return modules;
        }

        [Theory]
        [InlineData("Code 128")]
        [InlineData("1234567890")]
        [InlineData("AB\t12345x9")]
        [InlineData("x123456789012345yz")]
        public void Code128CodeValuesReadBack(string data)
        {
            // Four inputs: plain text, an all-digit string, one with a tab, and digits between
            // letters. Each must come back as the original text.
            Assert.Equal(data, Read(new Code128Reader(), Code128Modules(Code128Algorithm.ConvertCode(data, false))));
        }

        [Fact]
        public void Code128MatchesWriterModules()
        {
            Assert.Equal(new Code128Writer().encode("Code 128"), Code128Modules(Code128Algorithm.ConvertCode("Code 128", false)).ToArray());
        }

        [Theory]
        [InlineData("(01)12345678901231(10)ABC123(3103)000125(17)251231", "0112345678901231" + "10ABC123\u001d" + "3103000125" + "17251231")]
        [InlineData("(402)12345678901234567(8018)123456789012345678(21)AB", "40212345678901234567\u001d" + "8018123456789012345678\u001d" + "21AB")]
        public void Gs1128WithApplicationIdentifiers(string data, string expected)
        {
            // VerifyUccValue turns the bracketed identifiers into the form ConvertCode takes when
            // its flag is true. The reader, told to assume GS1, prefixes ]C1 and puts a group
            // separator after each variable-length field except the last, as the expected strings
            // show.
            string verified = Code128Algorithm.VerifyUccValue(data, Code128CodeType.Ucc);
            var hints = new Dictionary<DecodeHintType, object> { { DecodeHintType.ASSUME_GS1, true } };

            string text = Read(new Code128Reader(), Code128Modules(Code128Algorithm.ConvertCode(verified, true)), hints);

            Assert.Equal("]C1" + expected, text);
            // GetHumanReadableUccEan restores the bracketed text from the verified form, and
            // RemoveFnc1 gives the bare digits.
            Assert.Equal(data, Code128Algorithm.GetHumanReadableUccEan(verified));
            Assert.Equal("0112345678901231", Code128Algorithm.RemoveFnc1(Code128Algorithm.VerifyUccValue("(01)12345678901231", Code128CodeType.Ucc)));
        }

        [Theory]
        [InlineData("(05)1234")]
        [InlineData("(01)1234567890123")]
        [InlineData("(01)1234567890123A")]
        [InlineData("(10)ABCDEFGHIJKLMNOPQRSTU")]
        [InlineData("0112345678901231")]
        [InlineData("(01)12345678901231(")]
        [InlineData("(31nn)123456")]
        public void Gs1128RejectsBadIdentifiersAndValues(string data)
        {
            // Every rejected input gives an empty string, not an exception. The cases cover an
            // identifier, values of the wrong length or kind, missing brackets, a bracket with
            // nothing after it, and a non-digit identifier.
            Assert.Equal(string.Empty, Code128Algorithm.VerifyUccValue(data, Code128CodeType.Ucc));
        }

        [Fact]
        public void Code128RejectsCharactersBeyondAscii()
        {
            // A character above 127 makes ConvertCode return an empty string.
            Assert.Equal(string.Empty, Code128Algorithm.ConvertCode("caf\u00e9", false));
        }

        /// <summary>
        /// Wraps the code in the * start and stop character and puts one light module after each
        /// character as the gap. The gap after the last character is removed, so the row ends on a
        /// bar.
        /// </summary>
        static List<bool> Code39Modules(string code)
        {
            var modules = new List<bool>();
            foreach (char c in "*" + code + "*")
            {
                Add(modules, Code39Algorithm.Code39Chars[c], true);
                modules.Add(false);
            }

            modules.RemoveAt(modules.Count - 1);
            return modules;
        }

        [Theory]
        [InlineData("CODE39")]
        [InlineData("A-1. $/+%")]
        public void Code39MatchesWriterAndCheckCharacterReadsBack(string data)
        {
            Assert.Equal(new Code39Writer().encode(data), Code39Modules(data).ToArray());

            string checkedCode = data + Code39Algorithm.GenerateCheckDigit(data);
            // Code39Reader(true) checks the appended character and strips it, so the text read
            // back is the data without it.
            Assert.Equal(data, Read(new Code39Reader(true), Code39Modules(checkedCode)));
        }

        [Fact]
        public void Code39ExtendedCoversAscii()
        {
            // Covers every code from 1 to 127 and then NUL, encoded through ConvertCode39ExCode
            // and read with the reader's extended mode on.
            string data = new string(Enumerable.Range(1, 127).Select(c => (char)c).ToArray()) + "\0";
            Assert.Equal(data, Read(new Code39Reader(false, true), Code39Modules(Code39Algorithm.ConvertCode39ExCode(data))));
        }

        [Fact]
        public void Code39CheckCharacterNeedsTheCharacterSet()
        {
            // Lowercase letters are outside the plain Code 39 set, so no check character is
            // produced.
            Assert.Equal(string.Empty, Code39Algorithm.GenerateCheckDigit("Code39"));
        }

        [Theory]
        [InlineData("12345", true, "123457")]
        [InlineData("1234567", false, "01234567")]
        [InlineData("9876543210987", true, "98765432109879")]
        public void Interleaved2Of5ReadsBack(string data, bool withCheckDigit, string expected)
        {
            if (withCheckDigit)
                data += Interleaved2Of5Algorithm.GenerateCheckDigit(data);
            // Odd-length input gains a leading zero, as "1234567" reading back as "01234567"
            // shows. "12345" plus its check digit gives six digits.
            string digits = Interleaved2Of5Algorithm.VerifyI25Code(data);

            var modules = new List<bool>();
            // Start pattern: four narrow elements, bar and space in turn.
            Add(modules, new byte[] { 1, 1, 1, 1 }, true);
            // Digits are taken in pairs: the first digit's five widths become bars and the second
            // digit's become the spaces between them.
            for (int i = 0; i < digits.Length; i += 2)
            {
                for (int j = 0; j < 5; j++)
                {
                    modules.AddRange(Enumerable.Repeat(true, Interleaved2Of5Algorithm.I25Chars[digits[i] - '0'][j]));
                    modules.AddRange(Enumerable.Repeat(false, Interleaved2Of5Algorithm.I25Chars[digits[i + 1] - '0'][j]));
                }
            }
            // Stop pattern: a wide bar of two modules, a narrow space and a narrow bar.
            Add(modules, new byte[] { 2, 1, 1 }, true);

            Assert.Equal(expected, Read(new ITFReader(), modules));
        }
    }
}
