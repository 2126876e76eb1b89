using System;
using System.Collections.Generic;
using System.Numerics;

namespace Infragistics.Controls.Barcodes
{
    /// <summary>
    /// Turns data into the codewords of a PDF417 symbol (ISO/IEC 15438): text, byte and numeric
    /// compaction, the symbol length descriptor, padding, Reed-Solomon error correction over
    /// GF(929) and the choice of rows and data columns. Each char of the returned message is one
    /// codeword (0-928), row by row; the control draws it through <see cref="Clusters"/>.
    /// </summary>
    internal partial class Pdf417Algorithm : BarcodeAlgorithm
    {
        public const int STARTPATTERN_LENGTH = 17;
        public const int LEFTROWINDICATOR_LENGTH = 17;

        /// <summary>Start pattern 81111113 as 17 modules, dark first.</summary>
        public const int STARTPATTERN_TOP_BOTTOM = 0x1FEA8;

        /// <summary>Stop pattern 711311121 as 18 modules, dark first.</summary>
        public const int STOPPATTERN_TOP_BOTTOM = 0x3FA29;

        public const int MinRows = 3;
        public const int MaxRows = 90;
        public const int MinColumns = 1;
        public const int MaxColumns = 30;
        public const double MinAspectRatio = 0.001;
        public const double MaxAspectRatio = 1000;

        private const int MaxCodewords = 928;
        private const int LatchToText = 900;
        private const int LatchToByte = 901;
        private const int LatchToNumeric = 902;
        private const int ShiftToByte = 913;
        private const int LatchToByteSixes = 924;
        private const int PadCodeword = 900;

        private const int Alpha = 0;
        private const int Lower = 1;
        private const int Mixed = 2;
        private const int Punctuation = 3;

        // Text compaction sub-modes: the value of a char is its index in the string.
        private const string MixedChars = "0123456789&\r\t,:#-.$/+%*=^";
        private const string PunctuationChars = ";<>@[\\]_`~!\r\t,:\n-.$/\"|*()?{}'";

        /// <summary>
        /// Gets or sets the row height in millimetres; with the module width it sets the shape
        /// used when rows and columns come from an aspect ratio.
        /// </summary>
        public double YDimension { get; set; }

        /// <summary>Gets the number of rows of the last generated symbol.</summary>
        public int CodeRowsNumber { get; private set; }

        /// <summary>Gets the number of data columns of the last generated symbol.</summary>
        public int CodeColumnsNumber { get; private set; }

        public static bool IsRowInRange(int rows)
        {
            return rows >= MinRows && rows <= MaxRows;
        }

        public static bool IsColumnInRange(int columns)
        {
            return columns >= MinColumns && columns <= MaxColumns;
        }

        public static bool IsAspectRatioValid(double aspectRatio)
        {
            return aspectRatio >= MinAspectRatio && aspectRatio <= MaxAspectRatio;
        }

        /// <summary>
        /// Returns the number of error correction codewords of a level, 2 to the power of level + 1.
        /// </summary>
        public static int GetErrorCorrectionCodewordCount(int level)
        {
            return 1 << (level + 1);
        }

        /// <summary>
        /// Builds the codewords of a symbol and sets <see cref="CodeRowsNumber"/> and
        /// <see cref="CodeColumnsNumber"/>.
        /// </summary>
        /// <param name="data">The data; each char must be below 256.</param>
        /// <param name="compactionMode">Text, Byte or Numeric forces that compaction; Unspecified mixes them.</param>
        /// <param name="level">The error correction level; raised when <paramref name="useMinimumLevel"/> asks for more.</param>
        /// <param name="useMinimumLevel">Whether the level is raised to the minimum recommended for the data length.</param>
        /// <param name="columns">A fixed number of data columns, or null.</param>
        /// <param name="rows">A fixed number of rows, or null.</param>
        /// <param name="aspectRatio">Height over width of the symbol, used when neither rows nor columns is set.</param>
        /// <param name="xDimension">The module width in millimetres.</param>
        /// <returns>rows × columns codewords, one per char.</returns>
        /// <exception cref="ArgumentException">The data can't be encoded or does not fit.</exception>
        public string GenerateBarcodeMsg(string data, CompactionMode compactionMode, ref Pdf417ErrorCorrectionLevel level, bool useMinimumLevel, int? columns, int? rows, double? aspectRatio, double xDimension)
        {
            List<int> codewords = new List<int>();
            codewords.Add(0); // the length descriptor, set once the size is known

            switch (compactionMode)
            {
                case CompactionMode.Text:
                    EncodeText(data, 0, data.Length, Alpha, codewords);
                    break;
                case CompactionMode.Byte:
                    EncodeBytes(data, 0, data.Length, false, codewords);
                    break;
                case CompactionMode.Numeric:
                    if (CountDigits(data, 0) != data.Length)
                    {
                        throw new ArgumentException("Numeric compaction accepts only digits.");
                    }

                    codewords.Add(LatchToNumeric);
                    EncodeNumeric(data, 0, data.Length, codewords);
                    break;
                default:
                    EncodeMixed(data, codewords);
                    break;
            }

            int capacity = Math.Min(MaxCodewords, (rows ?? MaxRows) * (columns ?? MaxColumns));
            if (rows.HasValue != columns.HasValue && capacity > 0)
            {
                // Only whole rows (or columns) fit: 30 columns take at most 30 rows, 900 codewords.
                capacity -= capacity % (rows ?? columns.Value);
            }

            int dataCount = codewords.Count;
            int levelValue = (int)level;
            if (useMinimumLevel)
            {
                // Minimum levels recommended by the standard for the number of data codewords.
                int minimum = dataCount <= 40 ? 2 : dataCount <= 160 ? 3 : dataCount <= 320 ? 4 : 5;
                while (levelValue < minimum && dataCount + GetErrorCorrectionCodewordCount(levelValue + 1) <= capacity)
                {
                    levelValue++;
                }
            }

            int errorCorrectionCount = GetErrorCorrectionCodewordCount(levelValue);
            int needed = dataCount + errorCorrectionCount;
            if (needed > capacity)
            {
                throw new ArgumentException("The data is too long for a PDF417 symbol with these settings.");
            }

            int columnCount;
            int rowCount;
            if (rows.HasValue && columns.HasValue)
            {
                rowCount = rows.Value;
                columnCount = columns.Value;
            }
            else if (columns.HasValue)
            {
                columnCount = columns.Value;
                rowCount = Math.Max(MinRows, (needed + columnCount - 1) / columnCount);
            }
            else if (rows.HasValue)
            {
                rowCount = rows.Value;
                columnCount = Math.Max(MinColumns, (needed + rowCount - 1) / rowCount);
            }
            else
            {
                // Neither rows nor columns: the aspect ratio picks them, or else twice as wide as high.
                this.ChooseSize(needed, aspectRatio ?? 0.5, xDimension, out rowCount, out columnCount);
            }

            if (!IsRowInRange(rowCount) || !IsColumnInRange(columnCount) || rowCount * columnCount > MaxCodewords)
            {
                throw new ArgumentException("The data does not fit in a PDF417 symbol with these rows and columns.");
            }

            int total = rowCount * columnCount;
            while (codewords.Count < total - errorCorrectionCount)
            {
                codewords.Add(PadCodeword);
            }

            codewords[0] = codewords.Count;
            codewords.AddRange(GetErrorCorrection(codewords, errorCorrectionCount));

            this.CodeRowsNumber = rowCount;
            this.CodeColumnsNumber = columnCount;
            level = (Pdf417ErrorCorrectionLevel)levelValue;

            char[] message = new char[total];
            for (int i = 0; i < total; i++)
            {
                message[i] = (char)codewords[i];
            }

            return new string(message);
        }

        /// <summary>
        /// Picks the columns, and the fewest rows that hold the codewords, whose symbol shape is
        /// nearest to the aspect ratio (height over width, both in millimetres).
        /// </summary>
        private void ChooseSize(int needed, double aspectRatio, double xDimension, out int rowCount, out int columnCount)
        {
            double rowHeight = this.YDimension / xDimension;
            double bestDistance = double.MaxValue;
            rowCount = 0;
            columnCount = 0;
            for (int c = MinColumns; c <= MaxColumns; c++)
            {
                int r = Math.Max(MinRows, (needed + c - 1) / c);
                if (r > MaxRows || r * c > MaxCodewords)
                {
                    continue;
                }

                // A row is start + left indicator + c columns + right indicator + stop modules wide.
                double ratio = r * rowHeight / (17 * c + 69);
                double distance = Math.Abs(Math.Log(ratio / aspectRatio));
                if (distance < bestDistance)
                {
                    bestDistance = distance;
                    rowCount = r;
                    columnCount = c;
                }
            }
        }

        /// <summary>
        /// Mixed compaction: runs of 13 or more digits go numeric, runs of 5 or more text chars
        /// (or all the data) go text, the rest byte.
        /// </summary>
        private static void EncodeMixed(string data, List<int> codewords)
        {
            int mode = LatchToText;
            int subMode = Alpha;
            int position = 0;
            while (position < data.Length)
            {
                int digits = CountDigits(data, position);
                if (digits >= 13)
                {
                    codewords.Add(LatchToNumeric);
                    mode = LatchToNumeric;
                    EncodeNumeric(data, position, digits, codewords);
                    position += digits;
                    continue;
                }

                int text = CountText(data, position);
                if (text >= 5 || text == data.Length)
                {
                    if (mode != LatchToText)
                    {
                        codewords.Add(LatchToText);
                        mode = LatchToText;
                        subMode = Alpha;
                    }

                    subMode = EncodeText(data, position, text, subMode, codewords);
                    position += text;
                    continue;
                }

                int count = 1;
                while (position + count < data.Length && CountDigits(data, position + count) < 13 && CountText(data, position + count) < 5)
                {
                    count++;
                }

                // A lone byte inside text is shifted; text compaction then goes on in its sub-mode.
                EncodeBytes(data, position, count, mode == LatchToText, codewords);
                if (count > 1 || mode != LatchToText)
                {
                    mode = LatchToByte;
                }

                position += count;
            }
        }

        private static int CountDigits(string data, int start)
        {
            int index = start;
            while (index < data.Length && data[index] >= '0' && data[index] <= '9')
            {
                index++;
            }

            return index - start;
        }

        /// <summary>Counts the text chars from start, stopping before a run of 13 digits.</summary>
        private static int CountText(string data, int start)
        {
            int index = start;
            while (index < data.Length && IsText(data[index]))
            {
                int digits = CountDigits(data, index);
                if (digits >= 13)
                {
                    break;
                }

                index += Math.Max(digits, 1);
            }

            return index - start;
        }

        private static bool IsText(char ch)
        {
            return (ch >= ' ' && ch <= '~') || ch == '\r' || ch == '\n' || ch == '\t';
        }

        /// <summary>
        /// Text compaction of count chars from start, beginning in the given sub-mode; chars
        /// outside the text set are shifted to byte (913). Returns the sub-mode at the end.
        /// </summary>
        private static int EncodeText(string data, int start, int count, int subMode, List<int> codewords)
        {
            List<int> values = new List<int>();
            for (int i = start; i < start + count; i++)
            {
                char ch = data[i];
                if (!IsText(ch))
                {
                    subMode = FlushText(values, subMode, codewords);
                    codewords.Add(ShiftToByte);
                    codewords.Add(ch);
                    continue;
                }

                bool isUpper = ch >= 'A' && ch <= 'Z';
                bool isLower = ch >= 'a' && ch <= 'z';
                int mixed = MixedChars.IndexOf(ch);
                int punctuation = PunctuationChars.IndexOf(ch);
                if (ch == ' ' && subMode != Punctuation)
                {
                    values.Add(26);
                }
                else if (subMode == Alpha && isUpper)
                {
                    values.Add(ch - 'A');
                }
                else if (subMode == Lower && isLower)
                {
                    values.Add(ch - 'a');
                }
                else if (subMode == Mixed && mixed >= 0)
                {
                    values.Add(mixed);
                }
                else if (subMode == Punctuation && punctuation >= 0)
                {
                    values.Add(punctuation);
                }
                else if (subMode == Punctuation)
                {
                    // Latch to alpha, then take the char again from there.
                    values.Add(29);
                    subMode = Alpha;
                    i--;
                }
                else if (isLower)
                {
                    values.Add(27); // ll from alpha or mixed
                    values.Add(ch - 'a');
                    subMode = Lower;
                }
                else if (isUpper && subMode == Lower)
                {
                    values.Add(27); // as: shift one char to alpha
                    values.Add(ch - 'A');
                }
                else if (isUpper)
                {
                    values.Add(28); // al from mixed
                    values.Add(ch - 'A');
                    subMode = Alpha;
                }
                else if (mixed >= 0)
                {
                    values.Add(28); // ml from alpha or lower
                    values.Add(mixed);
                    subMode = Mixed;
                }
                else if (subMode == Mixed && i + 1 < start + count && PunctuationChars.IndexOf(data[i + 1]) >= 0 && MixedChars.IndexOf(data[i + 1]) < 0)
                {
                    values.Add(25); // pl: more punctuation follows
                    values.Add(punctuation);
                    subMode = Punctuation;
                }
                else
                {
                    values.Add(29); // ps: shift one char to punctuation
                    values.Add(punctuation);
                }
            }

            return FlushText(values, subMode, codewords);
        }

        /// <summary>
        /// Packs text values two to a codeword (30 × first + second), padding an odd count with 29.
        /// </summary>
        private static int FlushText(List<int> values, int subMode, List<int> codewords)
        {
            if (values.Count % 2 != 0)
            {
                values.Add(29);

                // In punctuation 29 latches to alpha; elsewhere it is a shift that changes nothing.
                if (subMode == Punctuation)
                {
                    subMode = Alpha;
                }
            }

            for (int i = 0; i < values.Count; i += 2)
            {
                codewords.Add(30 * values[i] + values[i + 1]);
            }

            values.Clear();
            return subMode;
        }

        /// <summary>
        /// Byte compaction: 924 when the count is a multiple of 6, else 901 (913 for a single byte
        /// shifted from text); every 6 bytes make 5 base-900 codewords, the rest one each.
        /// </summary>
        private static void EncodeBytes(string data, int start, int count, bool fromText, List<int> codewords)
        {
            if (count == 1 && fromText)
            {
                codewords.Add(ShiftToByte);
            }
            else
            {
                codewords.Add(count % 6 == 0 ? LatchToByteSixes : LatchToByte);
            }

            int index = start;
            for (; index + 6 <= start + count; index += 6)
            {
                long value = 0;
                for (int i = 0; i < 6; i++)
                {
                    value = (value << 8) + data[index + i];
                }

                int[] group = new int[5];
                for (int i = 4; i >= 0; i--)
                {
                    group[i] = (int)(value % 900);
                    value /= 900;
                }

                codewords.AddRange(group);
            }

            for (; index < start + count; index++)
            {
                codewords.Add(data[index]);
            }
        }

        /// <summary>
        /// Numeric compaction: groups of up to 44 digits, each read with a leading 1 and written in base 900.
        /// </summary>
        private static void EncodeNumeric(string data, int start, int count, List<int> codewords)
        {
            for (int index = start; index < start + count; index += 44)
            {
                BigInteger value = BigInteger.Parse("1" + data.Substring(index, Math.Min(44, start + count - index)));
                List<int> group = new List<int>();
                while (value > 0)
                {
                    group.Insert(0, (int)(value % 900));
                    value /= 900;
                }

                codewords.AddRange(group);
            }
        }

        /// <summary>
        /// Reed-Solomon check codewords over GF(929) with generator (x - 3)(x - 3²)…(x - 3^count):
        /// the negated remainder of data × x^count divided by the generator, highest term first.
        /// </summary>
        private static int[] GetErrorCorrection(List<int> data, int count)
        {
            // generator[j] is the coefficient of x^j; the leading x^count is implied.
            int[] generator = new int[count + 1];
            generator[0] = 1;
            int root = 1;
            for (int i = 1; i <= count; i++)
            {
                root = root * 3 % 929;
                for (int j = i; j >= 0; j--)
                {
                    int shifted = j > 0 ? generator[j - 1] : 0;
                    generator[j] = (shifted + 929 - generator[j] * root % 929) % 929;
                }
            }

            int[] remainder = new int[count];
            foreach (int codeword in data)
            {
                int factor = (codeword + remainder[count - 1]) % 929;
                for (int j = count - 1; j > 0; j--)
                {
                    remainder[j] = (remainder[j - 1] + 929 - factor * generator[j] % 929) % 929;
                }

                remainder[0] = (929 - factor * generator[0] % 929) % 929;
            }

            int[] result = new int[count];
            for (int j = 0; j < count; j++)
            {
                result[j] = (929 - remainder[count - 1 - j]) % 929;
            }

            return result;
        }
    }
}
