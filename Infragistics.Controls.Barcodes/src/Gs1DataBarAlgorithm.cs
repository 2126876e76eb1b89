using System;
using System.Globalization;
using System.Text;

namespace Infragistics.Controls.Barcodes
{
    /// <summary>
    /// Encodes GS1 DataBar (RSS) symbols into element widths in modules, space first, between the two
    /// guards. The tables below are figures of ISO/IEC 24724.
    /// </summary>
    internal class Gs1DataBarAlgorithm
    {
        #region Tables

        // Character groups, one row of six per group: first value of the group, odd modules, even
        // modules, widest odd element, widest even element, and the number of combinations of the
        // set that varies fastest (even elements, or odd ones for the inside RSS-14 characters).
        private static readonly int[] Rss14Outside =
        {
            0, 12, 4, 8, 1, 1,
            161, 10, 6, 6, 3, 10,
            961, 8, 8, 4, 5, 34,
            2015, 6, 10, 3, 6, 70,
            2715, 4, 12, 1, 8, 126
        };

        private static readonly int[] Rss14Inside =
        {
            0, 5, 10, 2, 7, 4,
            336, 7, 8, 4, 5, 20,
            1036, 9, 6, 6, 3, 48,
            1516, 11, 4, 8, 1, 81
        };

        private static readonly int[] ExpandedGroups =
        {
            0, 12, 5, 7, 2, 4,
            348, 10, 7, 5, 4, 20,
            1388, 8, 9, 4, 5, 52,
            2948, 6, 11, 3, 6, 104,
            3988, 4, 13, 1, 8, 204
        };

        private static readonly int[] LimitedGroups =
        {
            0, 17, 9, 6, 3, 28,
            183064, 13, 13, 5, 4, 728,
            820064, 9, 17, 3, 6, 6454,
            1000776, 15, 11, 5, 4, 203,
            1491021, 11, 15, 4, 5, 2408,
            1979845, 19, 7, 8, 1, 1,
            1996939, 7, 19, 1, 8, 16632
        };

        // RSS-14 checksum weights (mod 79) of the elements of characters 1 to 4.
        private static readonly int[] Rss14Weights =
        {
            1, 3, 9, 27, 2, 6, 18, 54, 4, 12, 36, 29, 8, 24, 72, 58,
            16, 48, 65, 37, 32, 17, 51, 74, 64, 34, 23, 69, 49, 68, 46, 59
        };

        // RSS-14 finder patterns 0-8; the fifth element is always 1.
        private static readonly string Rss14Finders = "382135513371319127412561238115711391";

        // Limited checksum weights (mod 89) of the elements of the left and right characters.
        private static readonly int[] LimitedWeights =
        {
            1, 3, 9, 27, 81, 65, 17, 51, 64, 14, 42, 37, 22, 66,
            20, 60, 2, 6, 18, 54, 73, 41, 34, 13, 39, 28, 84, 74
        };

        // Limited check characters 0-88, 14 widths each.
        private static readonly string LimitedChecks =
            "11111111113311111111111232111111111113311111111112113211111111121231111111111311311111111211113211" +
            "11111211123111111112121131111111131111311111121111113211111211111231111112111211311111121211113111" +
            "11131111113111121111111132111211111112311112111112113111121112111131111212111111311113111111113111" +
            "11111111212311111111112222111111111123211111111112212211111111122221111111111321211111111211212211" +
            "11111211222111111112122121111111131121211111121111212211111211112221111112111221211111121211212111" +
            "11131111212111121111112122111211111122211112111112212111121112112121111212111121211113111111212111" +
            "11111111311311111111113212111111111231121111121111311211121111113112111111112111231111111121122211" +
            "11111121132111111111221122111112112111221111121121122111111211221121111112122111211111131121112111" +
            "12111121112211121111211221111212112111211111112111112311111121111222111111211113211111112112112211" +
            "11112112122111111122111122111211211111221112112111122111121121121121111211221111211112122111112111" +
            "13112111112111112111111123111121111112221111211111132111112111121122111121111212211111211113112111" +
            "11211211112211112112111221111122111111221121111111122211211111111321112111111211221121111112122111" +
            "2111111311211121111211122111211112121121112112111112211121111111221211";

        // Expanded finder patterns A-F; the fifth element is always 1.
        private static readonly string ExpandedFinders = "184136413461328126512291";

        // Expanded finder sequences by number of pairs (2 to 11), 0 = A.
        private static readonly string[] ExpandedSequences =
        {
            "00", "011", "0213", "04132", "041335", "0413455", "00112233", "001122344", "0011223455", "00112334455"
        };

        // Expanded checksum weights (mod 211), one row of 8 per character position (finder, parity, side).
        private static readonly int[] ExpandedWeights =
        {
            1, 3, 9, 27, 81, 32, 96, 77, 20, 60, 180, 118, 143, 7, 21, 63,
            189, 145, 13, 39, 117, 140, 209, 205, 193, 157, 49, 147, 19, 57, 171, 91,
            62, 186, 136, 197, 169, 85, 44, 132, 185, 133, 188, 142, 4, 12, 36, 108,
            113, 128, 173, 97, 80, 29, 87, 50, 150, 28, 84, 41, 123, 158, 52, 156,
            46, 138, 203, 187, 139, 206, 196, 166, 76, 17, 51, 153, 37, 111, 122, 155,
            43, 129, 176, 106, 107, 110, 119, 146, 16, 48, 144, 10, 30, 90, 59, 177,
            109, 116, 137, 200, 178, 112, 125, 164, 70, 210, 208, 202, 184, 130, 179, 115,
            134, 191, 151, 31, 93, 68, 204, 190, 148, 22, 66, 198, 172, 94, 71, 2,
            6, 18, 54, 162, 64, 192, 154, 40, 120, 149, 25, 75, 14, 42, 126, 167,
            79, 26, 78, 23, 69, 207, 199, 175, 103, 98, 83, 38, 114, 131, 182, 124,
            161, 61, 183, 127, 170, 88, 53, 159, 55, 165, 73, 8, 24, 72, 5, 15,
            45, 135, 194, 160, 58, 174, 100, 89
        };

        // Application identifiers (first two digits) of predefined length: no FNC1 follows them.
        private static readonly string[] PredefinedLengthAIs =
            "00 01 02 03 04 11 12 13 14 15 16 17 18 19 20 31 32 33 34 35 36 41".Split(' ');

        private const string AlphanumericSymbols = "*,-./";
        private const string IsoSymbols = "!\"%&'()*+,-./:;<=>?_ ";
        private const char Fnc1 = '\u001d';

        #endregion Tables

        #region Properties

        /// <summary>
        /// Gets the guard pattern that the control draws at both ends of a row.
        /// </summary>
        public byte[] FinderPattern
        {
            get { return new byte[] { 1, 1 }; }
        }

        /// <summary>
        /// Gets the number of symbol characters of the last Expanded encoding, the check character included.
        /// </summary>
        public int Segments { get; private set; }

        /// <summary>
        /// Gets the number of rows of the last Expanded encoding when stacked by four symbol characters.
        /// </summary>
        public int ExpandedStackedRows { get; private set; }

        #endregion Properties

        #region Public Methods

        /// <summary>
        /// Encodes up to 13 digits as a GS1 DataBar Omnidirectional symbol: 42 widths, of which the first
        /// 21 make the upper row and the other 21 the lower row of the stacked types.
        /// </summary>
        public byte[] EncodeRss14(string data)
        {
            long value = long.Parse(data.PadLeft(13, '0'), CultureInfo.InvariantCulture);
            int left = (int)(value / 4537077), right = (int)(value % 4537077);
            int[][] characters =
            {
                Character(left / 1597, Rss14Outside, 8, false, false),
                Character(left % 1597, Rss14Inside, 8, true, true),
                Character(right / 1597, Rss14Outside, 8, false, false),
                Character(right % 1597, Rss14Inside, 8, true, true)
            };

            int checksum = 0;
            for (int i = 0; i < 32; i++)
                checksum += characters[i / 8][i % 8] * Rss14Weights[i];
            checksum %= 79;
            if (checksum >= 8)
                checksum++;
            if (checksum >= 72)
                checksum++;

            StringBuilder widths = new StringBuilder();
            AppendCharacter(widths, characters[0], false);
            widths.Append(Rss14Finders, checksum / 9 * 4, 4).Append('1');
            AppendCharacter(widths, characters[1], true);
            AppendCharacter(widths, characters[3], false);
            widths.Append('1').Append(Reverse(Rss14Finders.Substring(checksum % 9 * 4, 4)));
            AppendCharacter(widths, characters[2], true);
            return ToWidths(widths.ToString());
        }

        /// <summary>
        /// Encodes up to 13 digits, the first of 13 being 0 or 1, as a GS1 DataBar Limited symbol: 42 widths.
        /// </summary>
        public byte[] EncodeRssLimited(string data)
        {
            long value = long.Parse(data.PadLeft(13, '0'), CultureInfo.InvariantCulture);
            int[] left = Character((int)(value / 2013571), LimitedGroups, 14, false, false);
            int[] right = Character((int)(value % 2013571), LimitedGroups, 14, false, false);

            int checksum = 0;
            for (int i = 0; i < 14; i++)
                checksum += left[i] * LimitedWeights[i] + right[i] * LimitedWeights[14 + i];

            StringBuilder widths = new StringBuilder();
            AppendCharacter(widths, left, false);
            widths.Append(LimitedChecks, checksum % 89 * 14, 14);
            AppendCharacter(widths, right, false);
            return ToWidths(widths.ToString());
        }

        /// <summary>
        /// Encodes a GS1 element string, with the AIs in parentheses (or plain), as a GS1 DataBar Expanded
        /// symbol: one row of 21 widths per pair of symbol characters, the last one holding 13 when the
        /// number of symbol characters is odd.
        /// </summary>
        /// <exception cref="ArgumentException">The data has a character the symbol can't encode, a malformed AI,
        /// or does not fit.</exception>
        public byte[][] EncodeRssExtended(string data)
        {
            string elements = ElementString(data);
            StringBuilder bits = new StringBuilder("0");
            int start = 0;
            if (elements.Length >= 16 && elements.StartsWith("01", StringComparison.Ordinal) && IsGtin(elements.Substring(2, 14)))
            {
                // Encodation method 1: (01) with its GTIN compressed, the check digit left out.
                bits.Append("100");
                Append(bits, elements[2] - '0', 4);
                for (int i = 3; i < 15; i += 3)
                    Append(bits, int.Parse(elements.Substring(i, 3), CultureInfo.InvariantCulture), 10);
                start = 16;
            }
            else
                bits.Append("0000");

            int total = EncodeGeneralPurpose(bits, elements, start);
            if (total > 252)
                throw new ArgumentException("The data does not fit in a GS1 DataBar Expanded symbol.");

            int characters = total / 12 + 1;
            int field = start == 0 ? 3 : 2;
            bits[field] = (characters & 1) == 1 ? '1' : '0';
            bits[field + 1] = characters > 14 ? '1' : '0';

            Segments = characters;
            ExpandedStackedRows = (characters + 3) / 4;
            int pairs = (characters + 1) / 2;
            string sequence = ExpandedSequences[pairs - 2];

            int[][] symbolCharacters = new int[characters][];
            int checksum = 0;
            for (int k = 1; k < characters; k++)
            {
                symbolCharacters[k] = Character(Convert.ToInt32(bits.ToString((k - 1) * 12, 12), 2), ExpandedGroups, 8, true, false);
                int row = 4 * (sequence[k / 2] - '0') + (k / 2 % 2) * 2 + k % 2 - 1;
                for (int i = 0; i < 8; i++)
                    checksum += symbolCharacters[k][i] * ExpandedWeights[row * 8 + i];
            }

            symbolCharacters[0] = Character(211 * (characters - 4) + checksum % 211, ExpandedGroups, 8, true, false);

            byte[][] rows = new byte[pairs][];
            for (int p = 0; p < pairs; p++)
            {
                StringBuilder widths = new StringBuilder();
                AppendCharacter(widths, symbolCharacters[2 * p], false);
                string finder = ExpandedFinders.Substring((sequence[p] - '0') * 4, 4) + "1";
                widths.Append(p % 2 == 0 ? finder : Reverse(finder));
                if (2 * p + 1 < characters)
                    AppendCharacter(widths, symbolCharacters[2 * p + 1], true);

                rows[p] = new byte[21];
                ToWidths(widths.ToString()).CopyTo(rows[p], 0);
            }

            return rows;
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Returns the widths of a symbol character: odd and even elements interleaved, the odd ones first.
        /// </summary>
        private static int[] Character(int value, int[] groups, int elements, bool oddNoNarrow, bool oddVariesFastest)
        {
            int g = 0;
            while (g + 6 < groups.Length && value >= groups[g + 6])
                g += 6;

            int subset = groups[g + 5];
            int high = (value - groups[g]) / subset, low = (value - groups[g]) % subset;
            int[] odd = Widths(oddVariesFastest ? low : high, groups[g + 1], elements / 2, groups[g + 3], oddNoNarrow);
            int[] even = Widths(oddVariesFastest ? high : low, groups[g + 2], elements / 2, groups[g + 4], !oddNoNarrow);

            int[] widths = new int[elements];
            for (int i = 0; i < elements / 2; i++)
            {
                widths[2 * i] = odd[i];
                widths[2 * i + 1] = even[i];
            }

            return widths;
        }

        /// <summary>
        /// Returns the widths, in ISO/IEC 24724 order, of the combination with the given value among those of
        /// <paramref name="modules"/> modules in <paramref name="elements"/> elements no wider than
        /// <paramref name="maxWidth"/>; with <paramref name="noNarrow"/> at least one element is 1 wide.
        /// </summary>
        private static int[] Widths(int value, int modules, int elements, int maxWidth, bool noNarrow)
        {
            int[] widths = new int[elements];
            int narrowMask = 0;
            for (int bar = 0; bar < elements - 1; bar++)
            {
                int width = 1;
                narrowMask |= 1 << bar;
                while (true)
                {
                    int count = Combinations(modules - width - 1, elements - bar - 2);
                    if (noNarrow && narrowMask == 0 && modules - width - (elements - bar - 1) >= elements - bar - 1)
                        count -= Combinations(modules - width - (elements - bar), elements - bar - 2);

                    if (elements - bar - 1 > 1)
                    {
                        int tooWide = 0;
                        for (int widest = modules - width - (elements - bar - 2); widest > maxWidth; widest--)
                            tooWide += Combinations(modules - width - widest - 1, elements - bar - 3);
                        count -= tooWide * (elements - 1 - bar);
                    }
                    else if (modules - width > maxWidth)
                        count--;

                    if (value < count)
                        break;

                    value -= count;
                    width++;
                    narrowMask &= ~(1 << bar);
                }

                widths[bar] = width;
                modules -= width;
            }

            widths[elements - 1] = modules;
            return widths;
        }

        private static int Combinations(int n, int r)
        {
            int maxDenominator = Math.Max(n - r, r), minDenominator = Math.Min(n - r, r);
            long value = 1;
            int j = 1;
            for (int i = n; i > maxDenominator; i--)
            {
                value *= i;
                if (j <= minDenominator)
                    value /= j++;
            }

            for (; j <= minDenominator; j++)
                value /= j;

            return (int)value;
        }

        /// <summary>
        /// Appends a character's widths from its outer element, or reversed when it stands right of its finder.
        /// </summary>
        private static void AppendCharacter(StringBuilder widths, int[] character, bool reversed)
        {
            for (int i = 0; i < character.Length; i++)
                widths.Append((char)('0' + character[reversed ? character.Length - 1 - i : i]));
        }

        private static string Reverse(string text)
        {
            char[] chars = text.ToCharArray();
            Array.Reverse(chars);
            return new string(chars);
        }

        private static byte[] ToWidths(string digits)
        {
            byte[] widths = new byte[digits.Length];
            for (int i = 0; i < digits.Length; i++)
                widths[i] = (byte)(digits[i] - '0');
            return widths;
        }

        private static void Append(StringBuilder bits, int value, int length)
        {
            for (int b = length - 1; b >= 0; b--)
                bits.Append((value >> b & 1) == 1 ? '1' : '0');
        }

        private static bool IsGtin(string digits)
        {
            return BarcodeAlgorithm.ValidateNumericCodeLength(digits, 14) && Gs1Helper.GenerateCheckDigit(digits.Substring(0, 13)) == digits[13];
        }

        /// <summary>
        /// Turns "(AI)value(AI)value" into the element string, with FNC1 after each value of variable length
        /// that another follows; data that does not start with "(" is taken as an element string.
        /// </summary>
        private static string ElementString(string data)
        {
            if (!data.StartsWith("(", StringComparison.Ordinal))
                return data;

            StringBuilder elements = new StringBuilder();
            int i = 0;
            while (i < data.Length)
            {
                int close = data.IndexOf(')', i);
                if (data[i] != '(' || close < i + 3 || close > i + 5)
                    throw new ArgumentException("The data has a malformed application identifier: " + data);

                string ai = data.Substring(i + 1, close - i - 1);
                if (!BarcodeAlgorithm.AreCharsValid(ai, "0123456789"))
                    throw new ArgumentException("The data has a malformed application identifier: " + data);

                int next = data.IndexOf('(', close);
                if (next < 0)
                    next = data.Length;
                if (next == close + 1)
                    throw new ArgumentException("The application identifier (" + ai + ") has no value.");

                elements.Append(ai).Append(data, close + 1, next - close - 1);
                if (next < data.Length && Array.IndexOf(PredefinedLengthAIs, ai.Substring(0, 2)) < 0)
                    elements.Append(Fnc1);
                i = next;
            }

            return elements.ToString();
        }

        /// <summary>
        /// Appends the general-purpose data field and its padding; returns the number of data bits.
        /// </summary>
        private static int EncodeGeneralPurpose(StringBuilder bits, string elements, int start)
        {
            // 0 = numeric, 1 = alphanumeric, 2 = ISO/IEC 646
            int mode = 0;
            int i = start;
            while (i < elements.Length)
            {
                char c = elements[i];
                if (mode == 0)
                {
                    if (i + 1 < elements.Length && IsNumeric(c) && IsNumeric(elements[i + 1]) && c + elements[i + 1] != 2 * Fnc1)
                    {
                        Append(bits, 8 + 11 * NumericValue(c) + NumericValue(elements[i + 1]), 7);
                        i += 2;
                    }
                    else if (i + 1 == elements.Length && c >= '0' && c <= '9' && PaddedLength(bits.Length + 4) - bits.Length < 7)
                    {
                        // A last single digit takes 4 bits when fewer than 7 bits are left after it.
                        Append(bits, c - '0' + 1, 4);
                        i++;
                    }
                    else
                    {
                        Append(bits, 0, 4);
                        mode = 1;
                    }
                }
                else if (c == Fnc1)
                {
                    // FNC1 returns to numeric encodation.
                    Append(bits, 15, 5);
                    mode = 0;
                    i++;
                }
                else if (NumericRun(elements, i))
                {
                    Append(bits, 0, 3);
                    mode = 0;
                }
                else if (c >= '0' && c <= '9')
                {
                    Append(bits, c - '0' + 5, 5);
                    i++;
                }
                else if (mode == 1)
                {
                    if (c >= 'A' && c <= 'Z')
                        Append(bits, c - 'A' + 32, 6);
                    else if (AlphanumericSymbols.IndexOf(c) >= 0)
                        Append(bits, AlphanumericSymbols.IndexOf(c) + 58, 6);
                    else
                    {
                        Append(bits, 4, 5);
                        mode = 2;
                        continue;
                    }

                    i++;
                }
                else if (AlphanumericRun(elements, i))
                {
                    Append(bits, 4, 5);
                    mode = 1;
                }
                else
                {
                    if (c >= 'A' && c <= 'Z')
                        Append(bits, c - 'A' + 64, 7);
                    else if (c >= 'a' && c <= 'z')
                        Append(bits, c - 'a' + 90, 7);
                    else if (IsoSymbols.IndexOf(c) >= 0)
                        Append(bits, IsoSymbols.IndexOf(c) + 232, 8);
                    else
                        throw new ArgumentException("GS1 DataBar Expanded can't encode the character '" + c + "'.");
                    i++;
                }
            }

            int length = PaddedLength(bits.Length);
            if (mode == 0)
                bits.Append("0000");
            while (bits.Length < length)
                bits.Append("00100");
            if (bits.Length > length)
                bits.Length = length;
            return length;
        }

        private static int PaddedLength(int length)
        {
            return Math.Max(36, (length + 11) / 12 * 12);
        }

        private static bool IsNumeric(char c)
        {
            return c >= '0' && c <= '9' || c == Fnc1;
        }

        private static int NumericValue(char c)
        {
            return c == Fnc1 ? 10 : c - '0';
        }

        private static bool NumericRun(string elements, int i)
        {
            int k = i;
            while (k < elements.Length && IsNumeric(elements[k]))
                k++;
            return k - i >= 4 || k - i >= 2 && k == elements.Length;
        }

        private static bool AlphanumericRun(string elements, int i)
        {
            int k = i;
            while (k < elements.Length && (IsNumeric(elements[k]) || elements[k] >= 'A' && elements[k] <= 'Z'
                || AlphanumericSymbols.IndexOf(elements[k]) >= 0))
                k++;
            return k - i >= 6 || k > i && k == elements.Length;
        }

        #endregion Private Methods
    }
}
