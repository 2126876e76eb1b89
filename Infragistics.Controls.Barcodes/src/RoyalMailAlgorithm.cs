/*
 * Holds the 36-character alphabet, a table of four-value bar patterns and a check table for a
 * four-state postal barcode, and computes its check character. GenerateCheckSum reads each
 * character's row and column digits from ErrorCheckTable, sums them, reduces each sum modulo 6,
 * then searches the alphabet for the character whose entry matches. RoyalMailChars is not read by
 * the check computation.
 */
using System.Collections.Generic;

namespace Infragistics.Controls.Barcodes
{
    /// <summary>
    /// Builds the check character for four-state postal codes; each character maps to a row and
    /// column digit pair.
    /// </summary>
    internal class RoyalMailAlgorithm : BarcodeAlgorithm
    {
        /// <summary>
        /// Order here sets the search order in GetCheckSum; every character listed has an
        /// ErrorCheckTable entry.
        /// </summary>
        public const string ValidRoyalMailChars = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ";

        public const int TopQuietZone = 1;

        public const int BottomQuietZone = 1;

        /// <summary>
        /// Each value is row * 10 + column with both digits taken modulo 6, so row 1 column 0 is
        /// written as 10.
        /// </summary>
        private static readonly Dictionary<char, int> ErrorCheckTable = new Dictionary<char, int>
        {
            {'0', 11},
            {'1', 12},
            {'2', 13},
            {'3', 14},
            {'4', 15},
            {'5', 10},
            {'6', 21},
            {'7', 22},
            {'8', 23},
            {'9', 24},
            {'A', 25},
            {'B', 20},
            {'C', 31},
            {'D', 32},
            {'E', 33},
            {'F', 34},
            {'G', 35},
            {'H', 30},
            {'I', 41},
            {'J', 42},
            {'K', 43},
            {'L', 44},
            {'M', 45},
            {'N', 40},
            {'O', 51},
            {'P', 52},
            {'Q', 53},
            {'R', 54},
            {'S', 55},
            {'T', 50},
            {'U', 1},
            {'V', 2},
            {'W', 3},
            {'X', 4},
            {'Y', 5},
            {'Z', 0}
        };

        /// <summary>
        /// Each alphanumeric key holds four values and the parentheses one value each. The
        /// parentheses have no ErrorCheckTable entry, so passing them to GenerateCheckSum throws.
        /// </summary>
        public static readonly Dictionary<char, byte[]> RoyalMailChars = new Dictionary<char, byte[]>
        {
            {'0', new byte[]{1, 1, 4, 4}},
            {'1', new byte[]{1, 3, 2, 4}},
            {'2', new byte[]{1, 3, 4, 2}},
            {'3', new byte[]{3, 1, 2, 4}},
            {'4', new byte[]{3, 1, 4, 2}},
            {'5', new byte[]{3, 3, 2, 2}},
            {'6', new byte[]{1, 2, 3, 4}},
            {'7', new byte[]{1, 4, 1, 4}},
            {'8', new byte[]{1, 4, 3, 2}},
            {'9', new byte[]{3, 2, 1, 4}},
            {'A', new byte[]{3, 2, 3, 2}},
            {'B', new byte[]{3, 4, 1, 2}},
            {'C', new byte[]{1, 2, 4, 3}},
            {'D', new byte[]{1, 4, 2, 3}},
            {'E', new byte[]{1, 4, 4, 1}},
            {'F', new byte[]{3, 2, 2, 3}},
            {'G', new byte[]{3, 2, 4, 1}},
            {'H', new byte[]{3, 4, 2, 1}},
            {'I', new byte[]{2, 1, 3, 4}},
            {'J', new byte[]{2, 3, 1, 4}},
            {'K', new byte[]{2, 3, 3, 2}},
            {'L', new byte[]{4, 1, 1, 4}},
            {'M', new byte[]{4, 1, 3, 2}},
            {'N', new byte[]{4, 3, 1, 2}},
            {'O', new byte[]{2, 1, 4, 3}},
            {'P', new byte[]{2, 3, 2, 3}},
            {'Q', new byte[]{2, 3, 4, 1}},
            {'R', new byte[]{4, 1, 2, 3}},
            {'S', new byte[]{4, 1, 4, 1}},
            {'T', new byte[]{4, 3, 2, 1}},
            {'U', new byte[]{2, 2, 3, 3}},
            {'V', new byte[]{2, 4, 1, 3}},
            {'W', new byte[]{2, 4, 3, 1}},
            {'X', new byte[]{4, 2, 1, 3}},
            {'Y', new byte[]{4, 2, 3, 1}},
            {'Z', new byte[]{4, 4, 1, 1}},
            {'(', new byte[]{2}},
            {')', new byte[]{4}}
        };

        /// <summary>
        /// Sums row and column digits of every character modulo 6. Example: "A1" gives rows 2+1=3
        /// and columns 5+2=7, so 7 % 6 = 1, which makes 31 and returns 'C'. A character not in the
        /// table throws KeyNotFoundException.
        /// </summary>
        public static char GenerateCheckSum(string code)
        {
            int row = 0;
            int column = 0;
            // An empty code leaves both sums at 0, giving value 0 and the character 'Z'. Keys are
            // uppercase only, so a lowercase letter throws.
            foreach (char ch in code)
            {
                row += GetRow(ch);
                column += GetCol(ch);
            }
            // Reducing after summing makes the result independent of character order.
            row %= 6;
            column %= 6;
            return GetCheckSum(row * 10 + column);
        }

        /// <summary>
        /// A linear search over the 36 characters; the table values are unique, so at most one
        /// character matches.
        /// </summary>
        private static char GetCheckSum(int value)
        {
            foreach (char ch in ValidRoyalMailChars)
            {
                if (ErrorCheckTable[ch] == value)
                {
                    return ch;
                }
            }
            // Unreachable for values from GenerateCheckSum, because every row 0-5 and column 0-5
            // pair has an entry.
            return ' ';
        }

        /// <summary>
        /// Tens digit of the entry. Example: 'A' maps to 25, giving row 2, and 'U' maps to 1,
        /// giving row 0.
        /// </summary>
        private static int GetRow(char character)
        {
            return ErrorCheckTable[character] / 10;
        }

        /// <summary>
        /// Units digit of the entry. Example: 'A' gives column 5, and 'Z' gives column 0.
        /// </summary>
        private static int GetCol(char character)
        {
            return ErrorCheckTable[character] % 10;
        }
    }
}
