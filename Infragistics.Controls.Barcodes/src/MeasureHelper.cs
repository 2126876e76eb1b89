/*
 * Converts lengths at 96 pixels and 25.4 millimetres to the inch, with the same factor on both
 * axes; GetXMilimeters reverses GetXPixels, and ConvertToMilimeters starts from inches.
 */
namespace Infragistics.Controls.Barcodes
{
    /// <summary>
    /// Converts between millimetres and device-independent pixels (96 per inch).
    /// </summary>
    internal static class MeasureHelper
    {
        private const double PixelsPerInch = 96d;

        private const double MillimetersPerInch = 25.4;

        public static double GetXPixels(double millimeters)
        {
            // For example, 25.4 mm gives 25.4 × 96 / 25.4 = 96 pixels.
            return millimeters * PixelsPerInch / MillimetersPerInch;
        }

        public static double GetYPixels(double millimeters)
        {
            return millimeters * PixelsPerInch / MillimetersPerInch;
        }

        public static double GetXMilimeters(double pixels)
        {
            return pixels * MillimetersPerInch / PixelsPerInch;
        }

        /// <summary>
        /// Takes inches, not pixels, so 2 inches give 50.8 mm.
        /// </summary>
        public static double ConvertToMilimeters(double inches)
        {
            return inches * MillimetersPerInch;
        }
    }
}
