using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Infragistics.Controls.Barcodes
{
    /// <summary>
    /// Lays out the modules of a <see cref="XamMaxiCodeBarcode"/> as hexagons and the bull's-eye
    /// in the middle.
    /// </summary>
    public class MaxiCodeModulesPanel : Panel
    {
        /// <summary>
        /// Nominal horizontal module pitch in millimetres (a symbol of about 26.4 mm by 25.4 mm).
        /// </summary>
        private const double NominalModuleWidth = 0.88;

        private Dimensions dimensions;

        internal XamMaxiCodeBarcode Barcode { get; set; }

        internal FinderPatternPanel FinderPatternPanel { get; set; }

        /// <summary>
        /// Sizes the symbol by the barcode's Stretch and measures every module and the bull's-eye.
        /// </summary>
        protected override Size MeasureOverride(Size availableSize)
        {
            Size size = GetSymbolSize(availableSize);
            dimensions = new Dimensions(size.Width, size.Height);
            foreach (UIElement child in InternalChildren)
            {
                if (child == FinderPatternPanel)
                {
                    FinderPatternPanel.Width = 2 * dimensions.RDimensions[5];
                    FinderPatternPanel.Height = FinderPatternPanel.Width;
                    child.Measure(new Size(FinderPatternPanel.Width, FinderPatternPanel.Height));
                }
                else
                {
                    child.Measure(new Size(dimensions.ModuleWidth, dimensions.ModuleHeight));
                }
            }
            return size;
        }

        /// <summary>
        /// Places each module at its row and column, odd rows half a module to the right, and
        /// centres the bull's-eye.
        /// </summary>
        protected override Size ArrangeOverride(Size finalSize)
        {
            if (dimensions == null)
            {
                return finalSize;
            }
            foreach (UIElement child in InternalChildren)
            {
                MaxiCodeModule module = child as MaxiCodeModule;
                if (module != null)
                {
                    double left = (module.Column + (module.Row % 2) * 0.5) * dimensions.ModuleWidth;
                    module.Arrange(new Rect(left, module.Row * dimensions.RowHeight, dimensions.ModuleWidth, dimensions.ModuleHeight));
                }
            }
            if (FinderPatternPanel != null && InternalChildren.Contains(FinderPatternPanel))
            {
                double diameter = FinderPatternPanel.Width;
                FinderPatternPanel.Arrange(new Rect(dimensions.FinderCenterX - diameter / 2, dimensions.FinderCenterY - diameter / 2, diameter, diameter));
                // After the panel's own arrange, which would place the ellipses at their zero size.
                FinderPatternPanel.UpdateEllipses(dimensions);
            }
            return finalSize;
        }

        private Size GetSymbolSize(Size availableSize)
        {
            double width = MeasureHelper.GetXPixels(NominalModuleWidth * Dimensions.WidthInModules);
            double height = width / Dimensions.WidthInModules * Dimensions.HeightInModules;
            Stretch stretch = Barcode != null ? Barcode.Stretch : Stretch.None;
            double scaleX = availableSize.Width / width;
            double scaleY = availableSize.Height / height;
            if (stretch == Stretch.None || (double.IsInfinity(scaleX) && double.IsInfinity(scaleY)))
            {
                return new Size(width, height);
            }
            // An unbounded side follows the bounded one.
            scaleX = double.IsInfinity(scaleX) ? scaleY : scaleX;
            scaleY = double.IsInfinity(scaleY) ? scaleX : scaleY;
            if (stretch == Stretch.Fill)
            {
                return new Size(width * scaleX, height * scaleY);
            }
            double scale = stretch == Stretch.Uniform ? Math.Min(scaleX, scaleY) : Math.Max(scaleX, scaleY);
            return new Size(width * scale, height * scale);
        }
    }
}
