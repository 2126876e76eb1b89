namespace Infragistics.Controls.Barcodes
{
    /// <summary>
    /// GS1 check digit.
    /// </summary>
    internal static class Gs1Helper
    {
        /// <summary>
        /// The GS1 mod-10 check digit of <paramref name="digits"/>: weights 3 and 1 alternate from the rightmost digit.
        /// </summary>
        public static char GenerateCheckDigit(string digits)
        {
            int sum = 0;
            for (int i = 0; i < digits.Length; i++)
            {
                int digit = digits[digits.Length - 1 - i] - '0';
                sum += (i % 2 == 0) ? 3 * digit : digit;
            }

            return (char)('0' + (10 - sum % 10) % 10);
        }
    }
}
