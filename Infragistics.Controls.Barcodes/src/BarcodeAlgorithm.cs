namespace Infragistics.Controls.Barcodes
{
    /// <summary>
    /// Checks shared by the barcode encoders.
    /// </summary>
    internal class BarcodeAlgorithm
    {
        /// <summary>
        /// True when every character of <paramref name="data"/> is in <paramref name="validChars"/>; also true for null or empty data,
        /// which the control's base validation rejects.
        /// </summary>
        public static bool AreCharsValid(string data, string validChars)
        {
            if (string.IsNullOrEmpty(data))
                return true;

            foreach (char character in data)
            {
                if (validChars.IndexOf(character) < 0)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// True when <paramref name="data"/> is exactly <paramref name="length"/> digits.
        /// </summary>
        public static bool ValidateNumericCodeLength(string data, int length)
        {
            return data != null && data.Length == length && AreCharsValid(data, "0123456789");
        }
    }
}
