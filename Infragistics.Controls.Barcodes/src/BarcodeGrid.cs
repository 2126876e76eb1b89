/*
 * Lays out a barcode as a WPF panel: bar Rectangles are placed by their Grid row and column
 * attached properties, and the caption TextBlock goes below or across them. MeasureOverride
 * measures every child without limits to record the caption size. GetControlSize then applies the
 * barcode's stretch mode and aspect ratio, and splits the result into whole-pixel row heights and
 * column widths, stored in RowPixelHeights and ColumnPixelWidths. Measure also stores barsOffset
 * and isTextLonger, which arrange reads, so ArrangeOverride relies on a preceding measure. Each
 * child's position and size are sums over the stored pixel lists, and both passes read the Barcode
 * property.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Documents;

namespace Infragistics.Controls.Barcodes
{
    /// <summary>
    /// Lays out bar rectangles and one caption TextBlock using row and column definitions converted
    /// to whole-pixel sizes.
    /// </summary>
    public class BarcodeGrid : Panel
    {
        /// <summary>
        /// Sentinel returned by the sum and size helpers when no pixel list exists yet or a span
        /// runs past the definitions; ArrangeTextBlock checks for it.
        /// </summary>
        private const int InvalidValue = -1;

        /// <summary>
        /// Shift added to every bar's position; written by MeasureOverride and read by ArrangeBar
        /// and ArrangeTextBlock.
        /// </summary>
        private Point barsOffset;

        /// <summary>
        /// True when the last measure widened the panel to the caption width; ArrangeTextBlock then
        /// removes the bar shift from the caption.
        /// </summary>
        private bool isTextLonger = false;

        /// <summary>
        /// Desired size of the last TextBlock child measured; it is never reset, so it keeps its
        /// earlier value when no TextBlock is present.
        /// </summary>
        private Size TextSize { get; set; }
        /// <summary>
        /// Rebuilt by every SaveRowHeights call; null until the first measure with a nonzero size,
        /// and empty when no row is a star row.
        /// </summary>
        private List<double> RowPixelHeights { get; set; }
        /// <summary>
        /// Rebuilt by every SaveColumnsWidths call; null until the first nonzero measure, and empty
        /// when no column is a star column.
        /// </summary>
        private List<double> ColumnPixelWidths { get; set; }
        /// <summary>
        /// Count of non-star rows found by the last SaveRowHeights that had star rows; each of them
        /// receives an equal share of the caption height.
        /// </summary>
        internal int AutoRowsNumber { get; set; }
        internal XamGridBarcode Barcode { get; set; }

        /// <summary>
        /// Only star widths take part in the split; a non-star column is given 0 pixels.
        /// </summary>
        public Collection<ColumnDefinition> ColumnsDefinition { get; private set; }
        /// <summary>
        /// Star rows share the space left after the caption, while non-star rows share the caption
        /// height.
        /// </summary>
        public Collection<RowDefinition> RowsDefinition { get; private set; }

        public BarcodeGrid()
        {
            // These are plain collections rather than a Grid's definitions, so adding or removing
            // one raises no layout invalidation by itself.
            RowsDefinition = new Collection<RowDefinition>();
            ColumnsDefinition = new Collection<ColumnDefinition>();
            SnapsToDevicePixels = true;
        }

        #region Panel

        protected override Size MeasureOverride(Size availableSize)
        {
            // Children are measured without limits so the caption's natural size can be read.
            var unboundedSize = new Size(Double.MaxValue, Double.MaxValue);
            foreach (UIElement child in Children)
            {
                child.Measure(unboundedSize);
                var textBlock = child as TextBlock;
                if (textBlock != null)
                {
                    TextSize = textBlock.DesiredSize;
                }
            }
            // Whole-pixel bar area derived from the stretch mode and aspect ratio; it stays zero
            // when the available width or height is zero.
            Size size = GetControlSize(availableSize);
            // Reset on every pass so a caption that no longer overflows stops shifting the
            // arrangement.
            isTextLonger = false;
            // When the caption is wider than the bars, the panel widens to fit the text and the
            // bars are shifted horizontally only.
            if (size.Width < TextSize.Width && size.Width <= availableSize.Width && size.Width != 0)
            {
                // Only the horizontal part of the offset between caption and bars is kept.
                barsOffset = Barcode.CalculateOffset(TextSize, size);
                barsOffset.Y = 0;
                size.Width = TextSize.Width;
                isTextLonger = true;
            }
            else if (size.Width > availableSize.Width || size.Height > availableSize.Height)
            {
                barsOffset = Barcode.CalculateOffset(availableSize, size);
                // Each axis is offset only when it overflows the available space.
                if (size.Width <= availableSize.Width)
                {
                    barsOffset.X = 0;
                }
                if (size.Height <= availableSize.Height)
                {
                    barsOffset.Y = 0;
                }
            }
            else
            {
                barsOffset = new Point();
            }

            // Clamping happens after the offset is chosen. Example: 200x100 available and 250x80
            // bars take the overflow branch, keep the X offset, zero Y, and report a width of 200.
            if (size.Width > availableSize.Width)
            {
                size.Width = availableSize.Width;
            }

            if (size.Height > availableSize.Height)
            {
                size.Height = availableSize.Height;
            }
            return size;
        }

        /// <summary>
        /// Rectangles and the TextBlock are the only child types positioned; any other child is
        /// never arranged. The final size is returned unchanged.
        /// </summary>
        protected override Size ArrangeOverride(Size finalSize)
        {
            foreach (UIElement child in Children)
            {
                var rect = child as Rectangle;
                if (rect != null)
                {
                    ArrangeBar(rect);
                    continue;
                }
                var text = child as TextBlock;
                if (text != null)
                {
                    ArrangeTextBlock(text, finalSize);
                }
            }
            return finalSize;
        }

        #endregion Panel

        /// <summary>
        /// The pixel lists, TextSize and offsets remain until the next measure rebuilds them.
        /// </summary>
        public void Clear()
        {
            RowsDefinition.Clear();
            ColumnsDefinition.Clear();
            Children.Clear();
        }

        /// <summary>
        /// Example: column widths 3, 4, 3 and a bar in column 2 with span 1 give left =
        /// barsOffset.X + 7 and width 3.
        /// </summary>
        private void ArrangeBar(Rectangle bar)
        {
            int row = Grid.GetRow(bar);
            int col = Grid.GetColumn(bar);
            int rowSpan = Grid.GetRowSpan(bar);
            int colSpan = Grid.GetColumnSpan(bar);
            double top = barsOffset.Y + GetTopOffset(row);
            double left = barsOffset.X + GetLeftOffset(col);
            double width = GetWidth(col, colSpan);
            double height = GetHeight(row, rowSpan);
            bar.Arrange(new Rect(left, top, width, height));
        }

        private void ArrangeTextBlock(TextBlock text, Size finalSize)
        {
            // The text is centred against the summed pixel sizes. Those sums are -1 before the
            // first measure.
            var controlSize = new Size(GetSumOfColumnsWidth(), GetSumOfRowsHeight());
            // This offset centres the caption within the final size, using the pixel sums instead
            // of the bars' measured size.
            Point offset = Barcode.CalculateOffset(finalSize, controlSize);

            if (isTextLonger)
            {
                // Undoes the bar shift so the wider caption starts at the panel edge.
                offset.X -= barsOffset.X;
            }

            // The row span is not read, because the caption height always comes from TextSize.
            int row = Grid.GetRow(text);
            int col = Grid.GetColumn(text);
            int colSpan = Grid.GetColumnSpan(text);

            double top = GetTopOffset(row) + offset.Y;
            double left = GetLeftOffset(col) + offset.X;
            double width = GetWidth(col, colSpan);
            double height;

            // Only a caption spanning every column is stretched to the full text width, and only
            // for a valid barcode.
            if (colSpan == ColumnsDefinition.Count)
            {
                if (width < TextSize.Width && Barcode.IsValid)
                {
                    width = TextSize.Width;
                }
            }

            // This happens when the caption's column span runs past the definitions; the caption
            // then uses the summed column width.
            if (width == InvalidValue)
            {
                width = controlSize.Width;
            }

            // The row's pixel height is ignored, so the caption keeps its natural height.
            height = TextSize.Height;
            text.Arrange(new Rect(left, top, width, height));
        }

        /// <summary>
        /// Adds the widths of all columns before columnNumber. Example: widths 3, 4, 3 and column 2
        /// give 7.
        /// </summary>
        private double GetLeftOffset(int columnNumber)
        {
            double leftOffset = 0;
            if (ColumnPixelWidths == null)
            {
                return leftOffset;
            }
            // Offsets are only summed when the other axis has definitions. Indices past the saved
            // list throw.
            if (RowsDefinition.Count > 0)
            {
                for (int i = 0; i < columnNumber; i++)
                {
                    leftOffset += ColumnPixelWidths[i];
                }
            }
            return leftOffset;
        }

        /// <summary>
        /// Mirrors GetLeftOffset: adds the heights of rows before rowNumber, and only when columns
        /// are defined.
        /// </summary>
        private double GetTopOffset(int rowNumber)
        {
            double topOffset = 0;
            if (RowPixelHeights == null)
            {
                return topOffset;
            }
            if (ColumnsDefinition.Count > 0)
            {
                for (int i = 0; i < rowNumber; i++)
                {
                    topOffset += RowPixelHeights[i];
                }
            }
            return topOffset;
        }

        /// <summary>
        /// The aspect ratio is applied first; the pixel split can then shrink the result, for
        /// example trimming width in EnsureEqualSize mode.
        /// </summary>
        private Size GetControlSize(Size availableSize)
        {
            Size size = CorrectAspectRatio(availableSize);
            size = CalculateSize(size);
            return size;
        }

        /// <summary>
        /// The aspect ratio is width divided by height. Example with ratio 2, 300x100 available and
        /// no caption: Uniform gives 200x100, because 100*2 is not more than 300, while
        /// UniformToFill gives 300x150.
        /// </summary>
        private Size CorrectAspectRatio(Size size)
        {
            // A zero dimension passes through without consulting the barcode, and CalculateSize
            // then leaves the pixel lists untouched.
            if (size.Width == 0 || size.Height == 0)
            {
                return size;
            }
            double aspectRatio = Barcode.CalculateAspectRatio();
            double height = size.Height;
            bool isTextBlockPresented = false;
            if (Barcode.TextBlock != null)
            {
                // Text height is reserved out of the finite height before applying the aspect
                // ratio, then added back.
                if (height > TextSize.Height && !Double.IsInfinity(height))
                {
                    height -= TextSize.Height;
                    isTextBlockPresented = true;
                }
            }
            double width;
            switch (Barcode.Stretch)
            {
                case Stretch.Fill:
                    // Infinite space under Fill becomes 0, which the later zero checks pass
                    // through unchanged.
                    if (Double.IsInfinity(size.Width))
                    {
                        size.Width = 0;
                    }
                    if (Double.IsInfinity(size.Height))
                    {
                        size.Height = 0;
                    }
                    return new Size(size.Width, size.Height);
                case Stretch.None:
                    // Returns the default size directly, skipping the caption reservation and the
                    // pixel rounding below.
                    return Barcode.CalculateDefaultSize(aspectRatio);
                case Stretch.UniformToFill:
                    // Fills the space: the dimension that would overflow is allowed to, so the
                    // result covers the whole available area.
                    if ((height * aspectRatio) > size.Width)
                    {
                        if (Double.IsInfinity(height))
                        {
                            height = 0;
                        }
                        width = aspectRatio * height;
                    }
                    else
                    {
                        if (Double.IsInfinity(size.Width))
                        {
                            size.Width = 0;
                        }
                        width = size.Width;
                        height = width / aspectRatio;
                    }
                    break;
                default:
                    // Uniform and any other value fit inside the space: the dimension that would
                    // overflow is capped, and the other follows the ratio.
                    if ((height * aspectRatio) > size.Width)
                    {
                        if (Double.IsInfinity(size.Width))
                        {
                            size.Width = 0;
                        }
                        width = size.Width;
                        height = width / aspectRatio;
                    }
                    else
                    {
                        if (Double.IsInfinity(height))
                        {
                            height = 0;
                        }
                        width = aspectRatio * height;
                    }
                    break;
            }

            if (isTextBlockPresented)
            {
                height += TextSize.Height;
            }

            // Rounds half up to whole pixels so bars snap to device pixels.
            width = Math.Floor(width + 0.5);
            height = Math.Floor(height + 0.5);
            return new Size(width, height);
        }

        /// <summary>
        /// Returns the pixel sums rather than the requested size, so the result can be smaller than
        /// finalSize.
        /// </summary>
        private Size CalculateSize(Size finalSize)
        {
            if (finalSize.Width == 0 || finalSize.Height == 0)
            {
                return finalSize;
            }

            double totalHeight = CalculateHeight(finalSize.Height);
            double totalWidth = CalculateWidth(finalSize.Width);
            return new Size(totalWidth, totalHeight);
        }

        internal double GetSumOfColumnsWidth()
        {
            if (ColumnPixelWidths == null)
                return InvalidValue;
            return ColumnPixelWidths.Sum();
        }

        internal double GetSumOfRowsHeight()
        {
            if (RowPixelHeights == null)
                return InvalidValue;
            return RowPixelHeights.Sum();
        }

        /// <summary>
        /// Rounded row sums can exceed the target, so the target is shrunk by 1, 2, 3... pixels per
        /// attempt until the sum fits or the target reaches zero.
        /// </summary>
        private double CalculateHeight(double totalHeight)
        {
            if (totalHeight == 0)
            {
                return totalHeight;
            }

            double rowStarsNumber = GetRowsStarsNumber(RowsDefinition);
            SaveRowHeights(totalHeight, rowStarsNumber);

            double totalCalculatedHeight;
            int attemptsNumber = 1;
            do
            {
                totalCalculatedHeight = GetSumOfRowsHeight();
                // With no star rows the list is empty, so the sum is 0 and the height computes to
                // 0.
                if (totalCalculatedHeight <= 0)
                {
                    break;
                }

                if (totalCalculatedHeight > totalHeight)
                {
                    // The shrink grows by one pixel per attempt while the check still uses the
                    // original target. Example: target 100 and sum 101 retry with 99, then 98.
                    double newHeight = totalHeight - attemptsNumber;
                    if (newHeight <= 0)
                    {
                        break;
                    }
                    SaveRowHeights(newHeight, rowStarsNumber);
                    attemptsNumber++;
                }
            } while (totalCalculatedHeight > totalHeight);
            // Can exceed totalHeight when shrinking reaches zero before the sum fits.
            return totalCalculatedHeight;
        }

        private void SaveRowHeights(double totalHeight, double rowStarsNumber)
        {
            // A new list is created on each call, so an earlier split never leaks into this one.
            RowPixelHeights = new List<double>();
            if (rowStarsNumber == 0)
            {
                return;
            }
            // Star rows share only the height left after the caption; auto rows share the caption
            // height.
            totalHeight -= TextSize.Height;
            if (totalHeight < 0)
            {
                totalHeight = 0;
            }

            // Reset only when star rows exist, so with no stars the previous count survives.
            AutoRowsNumber = 0;
            // Pixels per star unit. Example: 90 px left over 3 stars gives 30 per unit.
            double height = totalHeight / rowStarsNumber;
            double lastValue = 0;
            double currentValue = 0;
            var autoRowIndices = new List<int>();

            for (int i = 0; i < RowsDefinition.Count; i++)
            {
                var rDef = RowsDefinition[i];
                double calculatedHeight;
                if (rDef.Height.IsStar)
                {
                    switch (Barcode.BarsFillMode)
                    {
                        case BarsFillMode.FillSpace:
                            {
                                currentValue += rDef.Height.Value;
                                // Rounding the running total and taking differences keeps the sum
                                // equal to the rounded total. Example: 10 px over 3 equal stars
                                // gives 3, 4, 3.
                                double calculatedValue = Math.Round(height * currentValue);
                                calculatedHeight = calculatedValue - lastValue;
                                lastValue = calculatedValue;
                            }
                            break;
                        default:
                            {
                                // Floor per row keeps every star row an equal size, but can leave
                                // unused pixels.
                                calculatedHeight = Math.Floor(height * rDef.Height.Value);
                            }
                            break;
                    }

                }
                else
                {
                    calculatedHeight = 0;
                    AutoRowsNumber++;
                    autoRowIndices.Add(i);
                }

                RowPixelHeights.Add(calculatedHeight);
            }

            // Example: a 20 px caption with 2 auto rows gives 10 px each, unrounded, so the row
            // total equals the star rows plus the caption height.
            for (int i = 0; i < AutoRowsNumber; i++)
            {
                RowPixelHeights[autoRowIndices[i]] = TextSize.Height / AutoRowsNumber;
            }
        }

        /// <summary>
        /// In EnsureEqualSize mode the width is trimmed to a multiple of the column count, and that
        /// trimmed width is returned, not the column sum.
        /// </summary>
        private double CalculateWidth(double totalWidth)
        {
            if (totalWidth == 0)
            {
                return totalWidth;
            }

            double colStarsNumber = GetColumnsStarsNumber(ColumnsDefinition);
            double calculatedWidth = totalWidth;
            if (Barcode.BarsFillMode == BarsFillMode.EnsureEqualSize && colStarsNumber > 0)
            {
                calculatedWidth = GetMaxWidthForColumns(totalWidth);
            }
            SaveColumnsWidths(calculatedWidth, colStarsNumber);
            return calculatedWidth;
        }

        private double GetMaxWidthForColumns(double totalWidth)
        {
            // Drops the remainder so every column gets a whole, equal width. Example: 103 px over
            // 10 columns gives 100.
            double rest = totalWidth % ColumnsDefinition.Count;
            return totalWidth - rest;
        }

        /// <summary>
        /// Unlike rows, non-star columns get 0 pixels and no caption share.
        /// </summary>
        private void SaveColumnsWidths(double totalWidth, double columnStarsNumber)
        {
            ColumnPixelWidths = new List<double>();
            if (columnStarsNumber == 0)
            {
                return;
            }
            double lastValue = 0;
            double currentValue = 0;
            // Pixels per star unit, spread by the same running-total rounding as the rows in
            // FillSpace mode.
            double width = totalWidth / columnStarsNumber;

            foreach (ColumnDefinition colDef in ColumnsDefinition)
            {
                double calculatedWidth = 0;
                if (colDef.Width.IsStar)
                {
                    switch (Barcode.BarsFillMode)
                    {
                        case BarsFillMode.FillSpace:
                            {
                                currentValue += colDef.Width.Value;
                                double calculatedValue = Math.Round(width * currentValue);
                                calculatedWidth = calculatedValue - lastValue;
                                lastValue = calculatedValue;
                            }
                            break;
                        default:
                            {
                                // Rounding each column on its own can make the sum differ slightly
                                // from totalWidth.
                                calculatedWidth = Math.Round(width * colDef.Width.Value);
                            }
                            break;
                    }
                }
                ColumnPixelWidths.Add(calculatedWidth);
            }
        }

        /// <summary>
        /// Adds rowSpan heights starting at row; returns 0 before any measure has built the list.
        /// </summary>
        private double GetHeight(int row, int rowSpan)
        {
            if (RowPixelHeights == null)
            {
                return 0;
            }
            // A span that runs past the definitions yields -1 (InvalidValue) instead of a size.
            if (RowsDefinition.Count > 0 && row + rowSpan <= RowsDefinition.Count)
            {
                double height = 0;
                for (int i = 0; i < rowSpan; i++)
                {
                    height += RowPixelHeights[row + i];
                }
                return height;
            }
            return InvalidValue;
        }

        /// <summary>
        /// Adds colSpan widths starting at column; returns 0 before any measure, or -1 when the
        /// span passes the last definition.
        /// </summary>
        private double GetWidth(int column, int colSpan)
        {
            if (ColumnPixelWidths == null)
            {
                return 0;
            }
            if (ColumnsDefinition.Count > 0 && column + colSpan <= ColumnsDefinition.Count)
            {
                double width = 0;
                for (int i = 0; i < colSpan; i++)
                {
                    width += ColumnPixelWidths[column + i];
                }
                return width;
            }
            return InvalidValue;
        }

        /// <summary>
        /// Sums the star weights of star rows only. Example: rows of 2* and 1* plus an auto row
        /// give 3.
        /// </summary>
        private static double GetRowsStarsNumber(Collection<RowDefinition> rowDefinitionCollection)
        {
            return rowDefinitionCollection.Where(
                     rDef => rDef.Height.IsStar
                   ).Sum(rDef => rDef.Height.Value);
        }

        /// <summary>
        /// Same as for rows: sums the star weights of star columns only, so fixed or auto columns
        /// add nothing.
        /// </summary>
        private static double GetColumnsStarsNumber(Collection<ColumnDefinition> columnDefinitionCollection)
        {
            return columnDefinitionCollection.Where(
                     cDef => cDef.Width.IsStar
                   ).Sum(cDef => cDef.Width.Value);
        }
    }
}
