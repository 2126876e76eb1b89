using System;
using System.Numerics;
using System.Text;

namespace Infragistics.Controls.Barcodes
{
    /// <summary>
    /// Encodes the USPS Intelligent Mail (4-state) barcode: routing and tracking digits become
    /// 65 bar letters, A (ascender), D (descender), F (full) and T (tracker).
    /// </summary>
    internal class IntelligentMailAlgorithm : BarcodeAlgorithm
    {
        /// <summary>
        /// Bar-to-character mapping of the specification (USPS-B-3200): for each of the 65 bars,
        /// from left to right, the character and bit of its descender, then of its ascender.
        /// </summary>
        private const string BarTable =
            "H2/E3 B10/A0 J12/C8 F5/G11 I9/D1 A1/F12 C5/B8 E4/J11 G3/I10 D9/H6 F11/B4 I5/C12 J10/A2 " +
            "H1/G7 D6/E9 A3/I6 G4/C7 B1/J9 H10/F2 E0/D8 G2/A4 I11/B0 J8/D12 C6/H7 F1/E10 B12/G9 " +
            "H3/I0 F8/J7 E6/C10 D4/A5 I4/F7 H11/B9 G0/J6 A6/E8 C1/D2 F9/I12 E11/G1 J5/H4 D3/B2 " +
            "A7/C0 B3/E1 G10/D5 I7/J4 C11/F6 A8/H12 E2/I1 F10/D0 J3/A9 G5/C4 H8/B7 F0/E5 C3/A10 " +
            "G12/J2 D11/B6 I8/H9 F4/A11 B5/C2 J1/E12 I3/G6 H0/D7 E7/H5 A12/B11 C9/J0 G8/F3 D10/I2";

        private static readonly int[] FiveOfThirteen = CreateNOfThirteenTable(5, 1287);

        private static readonly int[] TwoOfThirteen = CreateNOfThirteenTable(2, 78);

        /// <summary>
        /// Returns the 65 bar letters for a routing code of 0, 5, 9 or 11 digits and a tracking
        /// code of 20 digits whose second digit is 0 to 4.
        /// </summary>
        public static string GetBarcodeLetters(string routing, string tracking)
        {
            BigInteger value;
            switch (routing.Length)
            {
                case 0:
                    value = 0;
                    break;
                case 5:
                    value = BigInteger.Parse(routing) + 1;
                    break;
                case 9:
                    value = BigInteger.Parse(routing) + 100001;
                    break;
                case 11:
                    value = BigInteger.Parse(routing) + 1000100001;
                    break;
                default:
                    throw new ArgumentException("The routing code must have 0, 5, 9 or 11 digits.", "routing");
            }

            // The second tracking digit (the barcode identifier's second digit) is 0 to 4.
            value = (value * 10 + (tracking[0] - '0')) * 5 + (tracking[1] - '0');
            for (int i = 2; i < 20; i++)
            {
                value = value * 10 + (tracking[i] - '0');
            }

            int frameCheck = GetFrameCheckSequence(value);

            int[] codewords = new int[10];
            BigInteger remainder;
            value = BigInteger.DivRem(value, 636, out remainder);
            codewords[9] = (int)remainder * 2;
            for (int i = 8; i > 0; i--)
            {
                value = BigInteger.DivRem(value, 1365, out remainder);
                codewords[i] = (int)remainder;
            }

            codewords[0] = (int)value + ((frameCheck & 0x400) != 0 ? 659 : 0);

            int[] characters = new int[10];
            for (int i = 0; i < 10; i++)
            {
                characters[i] = codewords[i] < 1287 ? FiveOfThirteen[codewords[i]] : TwoOfThirteen[codewords[i] - 1287];
                if ((frameCheck & (1 << i)) != 0)
                {
                    characters[i] ^= 0x1FFF;
                }
            }

            StringBuilder letters = new StringBuilder(65);
            foreach (string bar in BarTable.Split(' '))
            {
                string[] parts = bar.Split('/');
                bool descender = IsBitSet(characters, parts[0]);
                bool ascender = IsBitSet(characters, parts[1]);
                letters.Append(descender ? (ascender ? 'F' : 'D') : (ascender ? 'A' : 'T'));
            }

            return letters.ToString();
        }

        private static bool IsBitSet(int[] characters, string characterAndBit)
        {
            int bit = int.Parse(characterAndBit.Substring(1));
            return (characters[characterAndBit[0] - 'A'] & (1 << bit)) != 0;
        }

        /// <summary>
        /// CRC-11 (generator 0xF35) over the 102-bit value written as 13 bytes, skipping the two
        /// leading bits of the first byte.
        /// </summary>
        private static int GetFrameCheckSequence(BigInteger value)
        {
            byte[] bytes = new byte[13];
            byte[] valueBytes = value.ToByteArray(true, true);
            Array.Copy(valueBytes, 0, bytes, 13 - valueBytes.Length, valueBytes.Length);

            int frameCheck = 0x7FF;
            for (int i = 0; i < 13; i++)
            {
                int data = bytes[i] << 3;
                for (int bit = i == 0 ? 2 : 0; bit < 8; bit++)
                {
                    frameCheck = ((frameCheck ^ (data << bit)) & 0x400) != 0 ? (frameCheck << 1) ^ 0xF35 : frameCheck << 1;
                    frameCheck &= 0x7FF;
                }
            }

            return frameCheck;
        }

        /// <summary>
        /// Lists the 13-bit characters with n bits set: each character and its bit reverse side by
        /// side from the start, the characters equal to their reverse from the end.
        /// </summary>
        private static int[] CreateNOfThirteenTable(int n, int size)
        {
            int[] table = new int[size];
            int lower = 0;
            int upper = size - 1;
            for (int character = 0; character < 8192; character++)
            {
                if (BitOperations.PopCount((uint)character) != n)
                {
                    continue;
                }

                int reverse = (int)(ReverseBits((uint)character) >> 19);
                if (reverse == character)
                {
                    table[upper--] = character;
                }
                else if (reverse > character)
                {
                    table[lower++] = character;
                    table[lower++] = reverse;
                }
            }

            return table;
        }

        private static uint ReverseBits(uint value)
        {
            uint result = 0;
            for (int i = 0; i < 32; i++, value >>= 1)
            {
                result = (result << 1) | (value & 1);
            }

            return result;
        }
    }
}
