using System;
using System.Linq;

namespace Infragistics.Controls.Barcodes
{
    /// <summary>
    /// Geometry of a MaxiCode symbol of a given size: hexagon modules in 33 rows, odd rows shifted
    /// half a module to the right, and the radii of the bull's-eye.
    /// </summary>
    internal class Dimensions
    {
        /// <summary>
        /// Symbol width in module pitches (30 modules in the even rows).
        /// </summary>
        internal const double WidthInModules = 30;

        /// <summary>
        /// Symbol height in module pitches: 32 row pitches of sqrt(3)/2 and one hexagon height of 2/sqrt(3).
        /// </summary>
        internal static readonly double HeightInModules = 25 * 2 / Math.Sqrt(3);

        /// <summary>
        /// Ascending bull's-eye radii in module pitches: a light centre, then dark and light rings 0.78 of a
        /// pitch wide, as the finder of the standard is drawn by zint 2.11 (measured from its SVG output).
        /// </summary>
        private static readonly double[] Radii = { 0.577, 1.362, 2.146, 2.931, 3.715, 4.5 };

        internal Dimensions(double width, double height)
        {
            ModuleWidth = width / WidthInModules;
            // Rows overlap by a quarter hexagon, so the symbol is 25 hexagon heights high.
            ModuleHeight = height / 25;
            RowHeight = ModuleHeight * 0.75;
            double pitch = Math.Min(ModuleWidth, height / HeightInModules);
            RDimensions = Radii.Select(radius => radius * pitch).ToArray();
            // The bull's-eye is centred on module 14 of row 16.
            FinderCenterX = 14.5 * ModuleWidth;
            FinderCenterY = 16 * RowHeight + ModuleHeight / 2;
        }

        internal double ModuleWidth { get; private set; }

        internal double ModuleHeight { get; private set; }

        internal double RowHeight { get; private set; }

        internal double[] RDimensions { get; private set; }

        internal double FinderCenterX { get; private set; }

        internal double FinderCenterY { get; private set; }
    }
}
