/*
 * Supplies the QR mask predicate for mask patterns 0 through 7 and a penalty score for a module
 * matrix, where 1 is dark, 0 is light and -2 marks cells left out of some checks. GetPenalty adds
 * four independent feature scores: runs of one color, 2x2 blocks of one color, finder-like
 * 1:1:3:1:1 patterns, and imbalance between dark and light. The feature scans index rows by the
 * matrix's length and columns by a row's length interchangeably, so the matrix must be square.
 */
using System;

namespace Infragistics.Controls.Barcodes
{
    internal class QRMask
    {
        /// <summary>
        /// Penalty weights: N1 for a run of five, N2 per uniform 2x2 block, N3 per finder-like
        /// pattern and N4 per 5% step away from half dark; N4 also serves in GetFeature3 as the
        /// offset of the last light module checked after a pattern.
        /// </summary>
        private const int N1 = 3;
        private const int N2 = 3;
        private const int N3 = 40;
        private const int N4 = 10;

        /// <summary>
        /// Returns true when the module at (row, col) should be inverted under the given mask. Any
        /// mask value outside 0 to 6 falls to the default case, which serves as mask 7.
        /// </summary>
        public static bool ShouldMaskTheBit(int mask, int row, int col)
        {
            int num;

            switch (mask)
            {
                case 0:
                    // In C#, + binds tighter than &, so this is (row + col) & 1; for example, row
                    // 2 and col 3 gives 5 & 1 = 1, so that module is not masked.
                    num = row + col & 1;
                    break;
                case 1:
                    num = row & 1;
                    break;
                case 2:
                    num = col % 3;
                    break;
                case 3:
                    num = (row + col) % 3;
                    break;
                case 4:
                    num = ((row >> 1) + col / 3 & 1);
                    break;
                case 5:
                    int n = row * col;
                    // The sum is zero only when the product is both even and divisible by 3; for
                    // example, row 2 and col 3 gives n = 6, then 0 + 0 = 0, so the module is
                    // masked.
                    num = (n & 1) + n % 3;
                    break;
                case 6:
                    int m = row * col;
                    num = ((m & 1) + m % 3 & 1);
                    break;
                default:
                    int k = row * col;
                    num = (k % 3 + (row + col & 1) & 1);
                    break;
            }

            return num == 0;
        }

        /// <summary>
        /// Lower totals mean a better mask; the four features are simply added, with no weighting
        /// beyond the constants.
        /// </summary>
        public static int GetPenalty(int[][] matrix)
        {
            return GetFeature1(matrix) + GetFeature2(matrix) + GetFeature3(matrix) + GetFeature4(matrix);
        }

        /// <summary>
        /// Only cells equal to 1 count as dark, while every cell, including -2 cells, counts toward
        /// the total; the matrix must have at least one row, since the total reads matrix[0].
        /// </summary>
        private static int GetFeature4(int[][] matrix)
        {
            int blackCellsNum = 0;
            for (int row = 0; row < matrix.Length; row++)
            {
                for (int col = 0; col < matrix[row].Length; col++)
                {
                    if (matrix[row][col] == 1)
                    {
                        blackCellsNum++;
                    }
                }
            }

            // The share of dark modules among all modules.
            int totalNum = matrix.Length * matrix[0].Length;
            double percentage = (double)blackCellsNum / totalNum;

            // Example: 60% dark gives 60 - 50 = 10, then 10 / 5 = 2, then 2 * 10 = 20; integer
            // division drops partial steps, so 54% scores 0.
            return Math.Abs((int)(percentage * 100 - 50)) / 5 * QRMask.N4;
        }

        /// <summary>
        /// Adds N3 for each dark-light-dark-dark-dark-light-dark sequence, scanned both
        /// horizontally and vertically, that has four light modules directly after it or directly
        /// before it; -2 cells match neither color and so break a sequence.
        /// </summary>
        private static int GetFeature3(int[][] matrix)
        {
            int score = 0;

            for (int row = 0; row < matrix.Length; row++)
            {
                for (int c = 0; c < matrix[row].Length; c++)
                {
                    if (c + 6 < matrix.Length && matrix[row][c] == 1 && matrix[row][c + 1] == 0 && matrix[row][c + 2] == 1 && matrix[row][c + 3] == 1 && matrix[row][c + 4] == 1 && matrix[row][c + 5] == 0 && matrix[row][c + 6] == 1 && ((c + N4 < matrix.Length && matrix[row][c + 7] == 0 && matrix[row][c + 8] == 0 && matrix[row][c + 9] == 0 && matrix[row][c + QRMask.N4] == 0) || (c - 4 >= 0 && matrix[row][c - 1] == 0 && matrix[row][c - 2] == 0 && matrix[row][c - 3] == 0 && matrix[row][c - 4] == 0)))
                    {
                        score += QRMask.N3;
                    }

                    if (row + 6 < matrix[row].Length && matrix[row][c] == 1 && matrix[row + 1][c] == 0 && matrix[row + 2][c] == 1 && matrix[row + 3][c] == 1 && matrix[row + 4][c] == 1 && matrix[row + 5][c] == 0 && matrix[row + 6][c] == 1 && ((row + N4 < matrix[row].Length && matrix[row + 7][c] == 0 && matrix[row + 8][c] == 0 && matrix[row + 9][c] == 0 && matrix[row + QRMask.N4][c] == 0) || (row - 4 >= 0 && matrix[row - 1][c] == 0 && matrix[row - 2][c] == 0 && matrix[row - 3][c] == 0 && matrix[row - 4][c] == 0)))
                    {
                        score += QRMask.N3;
                    }
                }
            }

            return score;
        }

        private static int GetFeature2(int[][] matrix)
        {
            int score = 0;
            // Overlapping blocks are counted separately, so a uniform 3x3 area holds four 2x2
            // blocks and scores 4 * 3 = 12.
            for (int row = 0; row < matrix.Length - 1; row++)
            {
                for (int c = 0; c < matrix[row].Length - 1; c++)
                {
                    int num = matrix[row][c];
                    // Only the top-left cell is tested for -2; since all four cells must equal it,
                    // a block of -2 cells is the only kind this skips.
                    if (num != -2 && num == matrix[row][c + 1] && num == matrix[row + 1][c] && num == matrix[row + 1][c + 1])
                    {
                        score += N2;
                    }
                }
            }

            return score;
        }

        private static int GetFeature1(int[][] matrix)
        {
            return GetAdjacentSameColorModules(matrix, true) + GetAdjacentSameColorModules(matrix, false);
        }

        /// <summary>
        /// Scores runs of one color along rows when isRow is true, and along columns otherwise. A
        /// run reaching five adds N1, and each further module adds 1, so a run of 7 scores 3 + 1 +
        /// 1 = 5.
        /// </summary>
        private static int GetAdjacentSameColorModules(int[][] matrix, bool isRow)
        {
            const int tipNumber = 5;

            int score = 0;
            int sameBitsNumber = 0;
            int curBit = -1;
            for (int i = 0; i < matrix.Length; i++)
            {
                for (int j = 0; j < matrix[i].Length; j++)
                {
                    int bit = isRow ? matrix[i][j] : matrix[j][i];
                    if (bit == -2)
                    {
                        // Skipped -2 cells do not end a run, so matching modules on both sides of
                        // them are counted as one run.
                        continue;
                    }

                    if (bit == curBit)
                    {
                        sameBitsNumber++;
                        if (sameBitsNumber == tipNumber)
                        {
                            score += N1;
                        }
                        else if (sameBitsNumber > tipNumber)
                        {
                            score++;
                        }
                    }
                    else
                    {
                        sameBitsNumber = 1;
                        curBit = bit;
                    }
                }

                // Resetting the count to 0 while keeping curBit still starts the next line at a
                // count of 1, whether its first module matches curBit or not.
                sameBitsNumber = 0;
            }

            return score;
        }
    }
}
