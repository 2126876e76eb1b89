/*
 * Builds the module matrix of a QR Code symbol. EncodeData validates the arguments, maps the
 * control's level and mode to ZXing.Net types and writes a header of optional ECI and FNC1 bits.
 * GetDataBits packs the data in the chosen mode, and EncodeData scans versions from smallest up
 * for the first that holds everything. BuildMatrix then pads the bits, adds Reed-Solomon codewords
 * per block, interleaves them and keeps the lowest-penalty of eight masks. The static constructor
 * registers code-page encodings before any member runs, and MaxDataLength is a separate static
 * capacity table that EncodeData does not read.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ZXing.Common;
using ZXing.Common.ReedSolomon;
using ZXing.QrCode.Internal;
using Encoder = ZXing.QrCode.Internal.Encoder;
using Version = ZXing.QrCode.Internal.Version;

namespace Infragistics.Controls.Barcodes
{
    /// <summary>
    /// Encodes QR Code symbols (ISO/IEC 18004) on the building blocks of ZXing.Net: mode bits,
    /// versions and their error correction blocks, Reed-Solomon and matrix building. The mask is
    /// the one with the lowest <see cref="QRMask"/> penalty.
    /// </summary>
    internal class QRCodeAlgorithm : BarcodeAlgorithm
    {
        /// <summary>
        /// The index of a char is its 45-value alphanumeric code, so '0' is 0, 'A' is 10, space is
        /// 36 and ':' is 44.
        /// </summary>
        private const string AlphanumericChars = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ $%*+-./:";

        /// <summary>
        /// The character capacities of version 40, indexed by encoding mode and error correction
        /// level (ISO/IEC 18004, table 7).
        /// </summary>
        public static readonly int[][] MaxDataLength = CreateMaxDataLength();

        /// <summary>
        /// Without this registration, Encoding.GetEncoding in GetEncoding can't resolve names such
        /// as shift_jis on .NET Core.
        /// </summary>
        static QRCodeAlgorithm()
        {
            // Kanji mode and some ECI character sets need the code page encodings.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        }

        /// <summary>
        /// Returns true for one letter (a-z, A-Z) or two digits (00-99).
        /// </summary>
        public static bool IsApplicationIndicatorValid(string applicationIndicator)
        {
            // A null or empty indicator fails.
            if (string.IsNullOrEmpty(applicationIndicator))
            {
                return false;
            }

            if (applicationIndicator.Length == 1)
            {
                char c = applicationIndicator[0];
                // Only ASCII letters pass; a single digit fails.
                return (c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z');
            }

            // Any other length, such as three digits, gives false.
            return applicationIndicator.Length == 2 && AreCharsValid(applicationIndicator, "0123456789");
        }

        /// <summary>
        /// Returns true for an ECI assignment number from 0 to 999999 or for -1 (no ECI).
        /// </summary>
        public static bool IsEciInRange(int eci)
        {
            // -1 makes EncodeData write no ECI header at all.
            return eci >= -1 && eci <= 999999;
        }

        /// <summary>
        /// Encodes the data and returns the square module matrix indexed [column][row], 1 for a
        /// dark module; throws ArgumentException when the data can't be encoded.
        /// </summary>
        public int[][] EncodeData(string data, int eci, SizeVersion sizeVersion, QRCodeErrorCorrectionLevel errorLevel, EncodingMode encodingMode, Fnc1Mode fnc1Mode, string applicationIndicator)
        {
            if (string.IsNullOrEmpty(data))
            {
                throw new ArgumentException("There is no data to encode.", "data");
            }

            if (!IsEciInRange(eci))
            {
                throw new ArgumentException("The ECI number must be from 0 to 999999.", "eci");
            }

            // The level, mode and encoding are settled before any bits are written; the encoding
            // only matters for byte and Kanji modes.
            ErrorCorrectionLevel level = ToLevel(errorLevel);
            Mode mode = ToMode(encodingMode, data);
            Encoding encoding = GetEncoding(eci, mode);
            BitArray header = new BitArray();
            // The ECI designator follows the 4-bit ECI mode indicator in 1, 2 or 3 bytes, chosen
            // by size.
            if (eci >= 0)
            {
                header.appendBits(Mode.ECI.Bits, 4);
                if (eci < 128)
                {
                    // Below 128 the leading bit is 0, as the 8-bit form requires.
                    header.appendBits(eci, 8);
                }
                else if (eci < 16384)
                {
                    // The prefix 10 leaves 14 bits, so eci 1000 (0x3E8) becomes 0x83E8.
                    header.appendBits(0x8000 | eci, 16);
                }
                else
                {
                    // The prefix 110 leaves 21 bits, enough for 999999.
                    header.appendBits(0xC00000 | eci, 24);
                }
            }

            // Industry mode writes the second-position indicator plus an application byte; every
            // other value but None writes only the first-position indicator.
            if (fnc1Mode == Fnc1Mode.Industry)
            {
                if (!IsApplicationIndicatorValid(applicationIndicator))
                {
                    throw new ArgumentException("The application indicator must be one letter or two digits.", "applicationIndicator");
                }

                header.appendBits(Mode.FNC1_SECOND_POSITION.Bits, 4);
                // A letter is stored as its code plus 100, so 'a' gives 197; two digits are stored
                // as their number, so "37" gives 37.
                header.appendBits(applicationIndicator.Length == 1 ? applicationIndicator[0] + 100 : int.Parse(applicationIndicator), 8);
            }
            else if (fnc1Mode != Fnc1Mode.None)
            {
                header.appendBits(Mode.FNC1_FIRST_POSITION.Bits, 4);
            }

            int count;
            // count is what the character count field holds: chars for numeric and alphanumeric,
            // bytes for byte mode, byte pairs for Kanji.
            BitArray dataBits = GetDataBits(data, mode, encoding, out count);

            int firstVersion = 1;
            int lastVersion = 40;
            if (sizeVersion != SizeVersion.Undefined)
            {
                // A fixed size becomes its number by its distance from Version1, so Version1 gives
                // 1, and the loop then tries only that version.
                firstVersion = lastVersion = sizeVersion - SizeVersion.Version1 + 1;
            }

            // Versions are tried from smallest up, so the first that fits is the smallest.
            for (int number = firstVersion; number <= lastVersion; number++)
            {
                Version version = Version.getVersionForNumber(number);
                Version.ECBlocks blocks = version.getECBlocksForLevel(level);
                // The data capacity is the version's codewords less its check codewords; version 1
                // at level M has 26 − 10 = 16 bytes, or 128 bits.
                int dataBytes = version.TotalCodewords - blocks.TotalECCodewords;
                int countBits = mode.getCharacterCountBits(version);
                // The size is header, 4-bit mode indicator, count field and data; the terminator
                // isn't counted, since BuildMatrix adds only as much of it as fits.
                int size = header.Size + 4 + countBits + dataBits.Size;
                // The count must also fit its field, which widens at larger versions.
                if (count < (1 << countBits) && size <= dataBytes * 8)
                {
                    BitArray bits = new BitArray();
                    bits.appendBitArray(header);
                    bits.appendBits(mode.Bits, 4);
                    bits.appendBits(count, countBits);
                    bits.appendBitArray(dataBits);
                    return BuildMatrix(bits, dataBytes, version, level);
                }
            }

            throw new ArgumentException("The data does not fit in the QR Code size version.", "data");
        }

        private static BitArray GetDataBits(string data, Mode mode, Encoding encoding, out int count)
        {
            BitArray bits = new BitArray();
            count = data.Length;
            if (mode == Mode.NUMERIC)
            {
                // Digits are packed three at a time into 10 bits, a last pair into 7 and a last
                // single into 4, so "12345" is 123 in 10 bits and 45 in 7.
                for (int i = 0; i < data.Length; i += 3)
                {
                    string group = data.Substring(i, Math.Min(3, data.Length - i));
                    // Each group is checked as it is taken, so any non-digit throws.
                    if (!AreCharsValid(group, "0123456789"))
                    {
                        throw new ArgumentException("Numeric mode encodes digits only.", "data");
                    }

                    bits.appendBits(int.Parse(group), group.Length * 3 + 1);
                }
            }
            else if (mode == Mode.ALPHANUMERIC)
            {
                if (!AreCharsValid(data, AlphanumericChars))
                {
                    throw new ArgumentException("Alphanumeric mode encodes 0-9, A-Z, space and $%*+-./: only.", "data");
                }

                for (int i = 0; i < data.Length; i += 2)
                {
                    int first = AlphanumericChars.IndexOf(data[i]);
                    if (i + 1 < data.Length)
                    {
                        // A pair takes 11 bits as first × 45 + second, so "AC" gives 10 × 45 + 12
                        // = 462; an odd last char takes 6 bits.
                        bits.appendBits(first * 45 + AlphanumericChars.IndexOf(data[i + 1]), 11);
                    }
                    else
                    {
                        bits.appendBits(first, 6);
                    }
                }
            }
            else
            {
                // An unmappable character throws EncoderFallbackException, an ArgumentException.
                byte[] bytes = encoding.GetBytes(data);
                // The count is in encoded bytes, so a char that takes two bytes counts twice.
                count = bytes.Length;
                if (mode == Mode.BYTE)
                {
                    foreach (byte b in bytes)
                    {
                        bits.appendBits(b, 8);
                    }
                }
                else
                {
                    count = bytes.Length / 2;
                    for (int i = 0; i < bytes.Length; i += 2)
                    {
                        // A trailing odd byte gives code 0, which the next step makes negative, so
                        // it throws.
                        int code = i + 1 < bytes.Length ? (bytes[i] << 8) | bytes[i + 1] : 0;
                        // The two Shift JIS ranges move down by 0x8140 or 0xC140; any other code
                        // loses 0x10000 and turns negative.
                        code -= code >= 0x8140 && code <= 0x9FFC ? 0x8140 : code >= 0xE040 && code <= 0xEBBF ? 0xC140 : 0x10000;
                        if (code < 0)
                        {
                            throw new ArgumentException("Kanji mode encodes double-byte Shift JIS characters only.", "data");
                        }

                        // High byte × 0xC0 + low byte fits 13 bits: 0x935F becomes 0x121F, then 18
                        // × 192 + 31 = 3487.
                        bits.appendBits((code >> 8) * 0xC0 + (code & 0xFF), 13);
                    }
                }
            }

            return bits;
        }

        /// <summary>
        /// Adds terminator and padding, splits the data codewords into blocks, appends each block's
        /// Reed-Solomon codewords, interleaves them, and places them with the best-scoring mask.
        /// </summary>
        private static int[][] BuildMatrix(BitArray bits, int dataBytes, Version version, ErrorCorrectionLevel level)
        {
            int capacity = dataBytes * 8;
            // The terminator is up to four zero bits, fewer near capacity, so 126 of 128 bits gets
            // two.
            bits.appendBits(0, Math.Min(4, capacity - bits.Size));
            if (bits.Size % 8 != 0)
            {
                // Zero bits then complete the last byte; capacity is whole bytes, so this never
                // passes it.
                bits.appendBits(0, 8 - bits.Size % 8);
            }

            // XOR with 0xEC ^ 0x11 toggles the pad byte, giving 0xEC, 0x11, 0xEC and so on until
            // capacity.
            for (int pad = 0xEC; bits.Size < capacity; pad ^= 0xEC ^ 0x11)
            {
                bits.appendBits(pad, 8);
            }

            byte[] codewords = new byte[dataBytes];
            bits.toBytes(0, codewords, 0, dataBytes);

            Version.ECBlocks ecBlocks = version.getECBlocksForLevel(level);
            // All blocks share one check length; the groups differ only in data codewords per
            // block.
            int ecLength = ecBlocks.ECCodewordsPerBlock;
            List<int[]> dataBlocks = new List<int[]>();
            List<int[]> ecBlocksData = new List<int[]>();
            int offset = 0;
            ReedSolomonEncoder encoder = new ReedSolomonEncoder(GenericGF.QR_CODE_FIELD_256);
            // Data codewords are dealt to blocks in order, group by group.
            foreach (Version.ECB ecb in ecBlocks.getECBlocks())
            {
                for (int b = 0; b < ecb.Count; b++)
                {
                    int[] block = new int[ecb.DataCodewords + ecLength];
                    for (int i = 0; i < ecb.DataCodewords; i++)
                    {
                        block[i] = codewords[offset++];
                    }

                    // The encoder fills the last ecLength entries of the block with check
                    // codewords.
                    encoder.encode(block, ecLength);
                    // The range slices copy the data part and the check part into separate arrays
                    // for interleaving.
                    dataBlocks.Add(block[..ecb.DataCodewords]);
                    ecBlocksData.Add(block[ecb.DataCodewords..]);
                }
            }

            BitArray final = new BitArray();
            // All data codewords are interleaved before any check codewords.
            Interleave(dataBlocks, final);
            Interleave(ecBlocksData, final);

            // The matrix is taken in the [column][row] order the control reads; the penalty of a
            // square matrix is the same in either order.
            int[][] best = null;
            int bestPenalty = int.MaxValue;
            // The strict comparison keeps the lowest mask number when penalties tie.
            for (int mask = 0; mask < 8; mask++)
            {
                ByteMatrix matrix = new ByteMatrix(version.DimensionForVersion, version.DimensionForVersion);
                MatrixUtil.buildMatrix(final, level, version, mask, matrix);
                int[][] columns = new int[matrix.Width][];
                for (int x = 0; x < matrix.Width; x++)
                {
                    columns[x] = new int[matrix.Height];
                    for (int y = 0; y < matrix.Height; y++)
                    {
                        columns[x][y] = matrix[x, y];
                    }
                }

                int penalty = QRMask.GetPenalty(columns);
                if (penalty < bestPenalty)
                {
                    bestPenalty = penalty;
                    best = columns;
                }
            }

            return best;
        }

        /// <summary>
        /// Takes the i-th codeword of each block in turn, skipping blocks too short, and stops at
        /// the first index no block has; blocks of 2 and 3 give a0 b0 a1 b1 b2.
        /// </summary>
        private static void Interleave(List<int[]> blocks, BitArray bits)
        {
            for (int i = 0; ; i++)
            {
                bool any = false;
                foreach (int[] block in blocks)
                {
                    if (i < block.Length)
                    {
                        bits.appendBits(block[i], 8);
                        any = true;
                    }
                }

                if (!any)
                {
                    return;
                }
            }
        }

        private static Mode ToMode(EncodingMode encodingMode, string data)
        {
            switch (encodingMode)
            {
                case EncodingMode.Numeric:
                    return Mode.NUMERIC;
                case EncodingMode.Alphanumeric:
                    return Mode.ALPHANUMERIC;
                case EncodingMode.Byte:
                    return Mode.BYTE;
                case EncodingMode.Kanji:
                    return Mode.KANJI;
                default:
                    // Any other value leaves the choice to ZXing.Net's chooseMode, based on the
                    // data.
                    return Encoder.chooseMode(data);
            }
        }

        /// <summary>
        /// Kanji mode uses Shift JIS; byte mode uses the character set of the ECI number where
        /// ZXing.Net knows it, else ISO-8859-1.
        /// </summary>
        private static Encoding GetEncoding(int eci, Mode mode)
        {
            // Only numbers below 900 are looked up; higher ones, or ones ZXing.Net doesn't know,
            // fall back to ISO-8859-1.
            CharacterSetECI characterSet = eci >= 0 && eci < 900 ? CharacterSetECI.getCharacterSetECIByValue(eci) : null;
            string name = mode == Mode.KANJI ? "shift_jis" : characterSet != null ? characterSet.Encoding.WebName : "iso-8859-1";
            // The exception fallbacks make unmappable chars throw instead of being replaced.
            return Encoding.GetEncoding(name, EncoderFallback.ExceptionFallback, DecoderFallback.ExceptionFallback);
        }

        private static ErrorCorrectionLevel ToLevel(QRCodeErrorCorrectionLevel errorLevel)
        {
            // Any value other than Low, Quartile and High maps to M.
            switch (errorLevel)
            {
                case QRCodeErrorCorrectionLevel.Low:
                    return ErrorCorrectionLevel.L;
                case QRCodeErrorCorrectionLevel.Quartile:
                    return ErrorCorrectionLevel.Q;
                case QRCodeErrorCorrectionLevel.High:
                    return ErrorCorrectionLevel.H;
                default:
                    return ErrorCorrectionLevel.M;
            }
        }

        private static int[][] CreateMaxDataLength()
        {
            // Rows are indexed by EncodingMode value; only the four modes below get one, and any
            // other index stays null.
            int[][] table = new int[Enum.GetValues(typeof(EncodingMode)).Length][];
            table[(int)EncodingMode.Numeric] = Levels(7089, 5596, 3993, 3057);
            table[(int)EncodingMode.Alphanumeric] = Levels(4296, 3391, 2420, 1852);
            table[(int)EncodingMode.Byte] = Levels(2953, 2331, 1663, 1273);
            table[(int)EncodingMode.Kanji] = Levels(1817, 1435, 1024, 784);
            return table;
        }

        private static int[] Levels(int low, int medium, int quartile, int high)
        {
            // Entries are indexed by level value, so Low's capacity is at the Low index whatever
            // the enum order.
            int[] row = new int[4];
            row[(int)QRCodeErrorCorrectionLevel.Low] = low;
            row[(int)QRCodeErrorCorrectionLevel.Medium] = medium;
            row[(int)QRCodeErrorCorrectionLevel.Quartile] = quartile;
            row[(int)QRCodeErrorCorrectionLevel.High] = high;
            return row;
        }
    }
}
