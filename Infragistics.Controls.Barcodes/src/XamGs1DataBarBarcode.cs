/*
 * Renders GS1 DataBar symbols into the barcode grid in one of several layouts chosen by CodeType.
 * ValidateData checks the input for the current type, and DrawBarcode encodes it with
 * Gs1DataBarAlgorithm into a sequence of bar and space widths. DrawBarcodeMatrix then adds the
 * rows for the layout, the quiet zones and the bars, and finally a caption row. Stacked layouts
 * split the widths into two rows and build separator rows from both halves, trimmed to the grid's
 * current column count. Changing CodeType resets the quiet zones and the height ratio before the
 * barcode is rearranged.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Controls;
using System.Windows.Automation.Peers;
using System.ComponentModel;
using Infragistics.Windows;
using System.Windows.Resources;
using Infragistics.Windows.Licensing;

namespace Infragistics.Controls.Barcodes
{
    /// <summary>
    /// Represents a <see cref="GS1 Databar"/> barcode in the <see cref="XamBarcode"/> control.
    /// </summary>
    [LicenseProvider(typeof(UltraLicenseProvider))]
    [UltraLicense("XamGs1DataBarBarcode", UltraLicenseAttribute.WpfProductType.DataVisualization)]
    public class XamGs1DataBarBarcode : XamGridBarcode
    {
        #region Dependency Properties

        /// <summary>
        /// Identifies the <see cref="CodeType"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty CodeTypeProperty = DependencyProperty.Register("CodeType",
            typeof(GS1CodeType), typeof(XamGs1DataBarBarcode),
            new PropertyMetadata(GS1CodeType.Omnidirectional, OnCodeTypeChanged));
        #endregion Dependency Properties

        #region Fields

        /// <summary>
        /// Holds one width array per row produced by EncodeRssExtended during an Expanded draw.
        /// DrawBarcode flattens it into a single pattern, and DrawExtendedStackedPattern reads it
        /// in pairs, so it must be filled before either runs.
        /// </summary>
        private byte[][] expandedRows;

        #endregion Fields

        #region Properties
        /// <summary>
        /// Returns the GS1 <see cref="Gs1DataBarAlgorithm"/>.
        /// </summary>
        private Gs1DataBarAlgorithm Gs1DataBarAlgorithm { get; set; }
        #endregion Properties

        #region Constructor
        /// <summary>
        /// Creates new <see cref="XamGs1DataBarBarcode"/> instance.
        /// </summary>
        public XamGs1DataBarBarcode()
        {
            Gs1DataBarAlgorithm = new Gs1DataBarAlgorithm();
            // The property-changed callback does not run for a dependency property's default
            // value, so the Omnidirectional defaults (quiet zones of 1 and ratio 33) are applied
            // here directly.
            SetQuietZonesAndDimensionsValues();
            // This should be the LAST statement in the constructor!!!!!!
            Utilities.ValidateLicense(typeof(XamGs1DataBarBarcode), this);
        }
        #endregion

        #region Public Methods
        #region CodeType

        /// <summary>
        /// Gets and sets the <see cref="CodeType"/> of the RSS-14 barcode.
        /// </summary>
        public GS1CodeType CodeType
        {
            get { return (GS1CodeType)GetValue(CodeTypeProperty); }
            set { SetValue(CodeTypeProperty, value); }
        }

        /// <summary>
        /// Static dependency-property callback that forwards the old and new values to the instance
        /// handler.
        /// </summary>
        private static void OnCodeTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((XamGs1DataBarBarcode)d).OnCodeTypeChanged((GS1CodeType)e.OldValue, (GS1CodeType)e.NewValue);
        }

        private void OnCodeTypeChanged(GS1CodeType oldValue, GS1CodeType newValue)
        {
            // The ratio is recomputed first so that the rearranged layout uses the row height that
            // belongs to the new type.
            SetQuietZonesAndDimensionsValues();
            ArrangeBarcode();
        }
        #endregion
        #endregion

        #region Protected Methods
        /// <summary>
        /// Validates the input <see cref="string"/>.
        /// Must not be empty, and must satisfy specific length conditions.
        /// Digits only if we have limited omnidircetional, stackedomnidirectional, truncated or stacked codetype.
        /// </summary>
        /// <param name="data">The string to validate.</param>
        /// <returns>Whether the input was valid. For digits check returns <c>true</c> also when the <c>string</c> is <c>null</c> or empty.</returns>
        protected override bool ValidateData(string data)
        {
            bool valid = base.ValidateData(data);

            // The base check runs first; null or empty data stops here, before the length checks
            // below index into it.
            if (!valid)
                return false;

            // The five fixed-length types share the digit and length checks below, and only
            // Limited adds a check of its own. Expanded and any other value fall to the default
            // branch.
            switch (CodeType)
            {
                case GS1CodeType.Omnidirectional:
                case GS1CodeType.StackedOmnidirectional:
                case GS1CodeType.Truncated:
                case GS1CodeType.Stacked:
                case GS1CodeType.Limited:
                    // A non-digit only clears valid here, and the method still runs the length
                    // check. For example, "12a45678901" passes the length test but returns false
                    // at the end.
                    valid = valid && BarcodeAlgorithm.AreCharsValid(data, "0123456789");

                    // Only 11, 12 or 13 digits are accepted. For example, "12345678901" passes and
                    // "1234567890" is rejected.
                    if (data.Length != 11 && data.Length != 12 && data.Length != 13)
                        return false;

                    if (CodeType == GS1CodeType.Limited)
                    {
                        // Limited accepts only data whose first digit, once padded to 13, is 0 or 1.
                        if (data.Length == 13 && !data[0].Equals('0') && !data[0].Equals('1'))
                            return false;
                    }

                    break;
                case GS1CodeType.Expanded:
                default:
                    // Expanded input is limited by content. Up to 70 characters are allowed when
                    // all are digits, and up to 34 otherwise. A 40-digit string passes, but the
                    // same length with a single letter is rejected.
                    bool isDigits = data.All(t => char.IsDigit(t));

                    if (isDigits && data.Length > 70)
                        return false;

                    if (!isDigits && data.Length > 34)
                        return false;

                    break;
            }

            // Carries the result of the digit check from the fixed-length branch, which the length
            // checks did not overwrite.
            return valid;
        }

        /// <summary>
        /// Draws the barcode in the barcode <see cref="Grid"/>.
        /// </summary>
        protected override void DrawBarcode()
        {
            // Data is read once so that the encoded value and the caption come from the same
            // string.
            string data = Data;
            string dataString;

            if (CodeType != GS1CodeType.Expanded)
            {
                // The readable text gets the "(01)" prefix, the data padded to 13 digits and a
                // generated check digit. For example, "123456789012" is shown as
                // "(01)0123456789012" followed by its check digit.
                dataString = "(01)" + data.PadLeft(13, '0') + Gs1Helper.GenerateCheckDigit(Data);
            }
            else
                dataString = data;

            byte[] dataPattern;
            switch (CodeType)
            {
                case GS1CodeType.Omnidirectional:
                case GS1CodeType.StackedOmnidirectional:
                case GS1CodeType.Truncated:
                case GS1CodeType.Stacked:
                    // Omnidirectional, StackedOmnidirectional, Truncated and Stacked share the
                    // same encoding and differ only in how DrawBarcodeMatrix lays the widths out.
                    dataPattern = Gs1DataBarAlgorithm.EncodeRss14(data);
                    break;
                case GS1CodeType.Limited:
                    dataPattern = Gs1DataBarAlgorithm.EncodeRssLimited(data);
                    break;
                case GS1CodeType.Expanded:
                    try
                    {
                        // A null result stops drawing without reporting an error. An
                        // ArgumentException is reported, the grid is cleared and drawing stops.
                        expandedRows = Gs1DataBarAlgorithm.EncodeRssExtended(data);
                        if (expandedRows == null)
                            return;
                    }
                    catch (ArgumentException exception)
                    {
                        ErrorMessage(exception.Message);
                        ClearBarcodeGrid();
                        return;
                    }

                    // The buffer starts zero-filled, and zero marks the end of the used widths,
                    // which CompactData relies on to cut off the unused tail.
                    dataPattern = new byte[508];

                    if (Gs1DataBarAlgorithm.Segments > 0)
                    {
                        int position = 0;
                        int index;
                        // Each full pair of segments contributes 21 widths from one expandedRows
                        // row. With 5 segments, rows 0 and 1 give 42 widths and the loop exits
                        // with index 4.
                        for (index = 0; index < Gs1DataBarAlgorithm.Segments - 1; index = index + 2)
                        {
                            for (int j = 0; j < 21; j++)
                                dataPattern[position++] = expandedRows[index / 2][j];
                        }

                        // An odd segment count leaves one last segment, which takes the first 13
                        // widths of the next row. With 5 segments the loop exits with index 4, so
                        // row 2 adds 13 widths, for 55 in all.
                        if (index == Gs1DataBarAlgorithm.Segments - 1)
                        {
                            for (int j = 0; j < 13; j++)
                                dataPattern[position++] = expandedRows[index / 2][j];
                        }

                        // Drops the zero tail so that only the widths written above reach the
                        // drawing code.
                        dataPattern = CompactData(dataPattern);
                    }
                    break;
                default:
                    // An unrecognised type marks the control invalid and adds nothing to the grid.
                    IsValid = false;
                    return;
            }

            // The column count is captured before and after drawing so that the caption spans
            // exactly the columns the matrix added, quiet zones included.
            int columnsCount = BarcodeGrid.ColumnsDefinition.Count;
            DrawBarcodeMatrix(dataPattern);
            int newColumnsCount = BarcodeGrid.ColumnsDefinition.Count;

            // The caption goes into the last grid row, which is the auto-sized text row that
            // DrawBarcodeMatrix always adds after the bar rows.
            TextBlock = AddText(dataString, columnsCount, newColumnsCount - columnsCount,
                BarcodeGrid.RowsDefinition.Count - 1, 1);
        }

        /// <summary>
        /// Returns a fake data to be used when no data is presented to the design time <see cref="TextBlock"/>.
        /// </summary>
        protected override string GetDesignTimeFakeData()
        {
            // Twelve digits fit the 11 to 13 digit rule of the fixed-length types and the Expanded
            // limits, so the sample is valid for the default type.
            return "123456789012";
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Draws the barcode matrix based on the dataPattern provided.
        /// </summary>
        /// <param name="dataPattern">The matrix pattern to be used for drawing the barcode.</param>
        private void DrawBarcodeMatrix(byte[] dataPattern)
        {
            // Bar rows are added first with star heights. Flat types get one row sized by
            // WidthToHeightRatio. Stacked gets a 5:1:7 split of top row, separator and bottom row.
            // StackedOmnidirectional gets 33:1:1:1:33, with three separator rows between the two
            // halves.
            switch (CodeType)
            {
                case GS1CodeType.Omnidirectional:
                case GS1CodeType.Expanded:
                case GS1CodeType.Truncated:
                case GS1CodeType.Limited:
                    AddRow(WidthToHeightRatio, GridUnitType.Star);
                    break;
                case GS1CodeType.Stacked:
                    AddRow(5, GridUnitType.Star);
                    AddRow(1, GridUnitType.Star);
                    AddRow(7, GridUnitType.Star);
                    break;
                case GS1CodeType.StackedOmnidirectional:
                    AddRow(33, GridUnitType.Star);
                    AddRow(1, GridUnitType.Star);
                    AddRow(1, GridUnitType.Star);
                    AddRow(1, GridUnitType.Star);
                    AddRow(33, GridUnitType.Star);
                    break;
                default:
                    break;
            }

            // The text row is added last on purpose: DrawBarcode reads it as RowsDefinition.Count
            // - 1, and DrawStackedPattern finds the lower bar row as Count - 2.
            AddRow(FontSize + 2 * XDimension, GridUnitType.Auto);

            AddHorizontalQuietZone(LeftQuietZoneWidth);

            // The quiet zones are added around this call, so every drawing routine starts at the
            // column just after the left quiet zone.
            switch (CodeType)
            {
                case GS1CodeType.Omnidirectional:
                case GS1CodeType.Expanded:
                case GS1CodeType.Truncated:
                case GS1CodeType.Limited:
                    DrawPattern(dataPattern);
                    break;
                case GS1CodeType.Stacked:
                    DrawStackedPattern(dataPattern);
                    break;
                case GS1CodeType.StackedOmnidirectional:
                    DrawStackedOmnidirectionalPattern(dataPattern);
                    break;
            }

            AddHorizontalQuietZone(RightQuietZoneWidth);
        }

        /// <summary>
        /// Draws the expanded stacked <see langword="byte"/> data pattern.
        /// </summary>
        /// <param name="dataPattern">The <see langword="byte"/> pattern to be drawn.</param>
        private void DrawExtendedStackedPattern(byte[] dataPattern)
        {
            // The column count on entry is the first column after the left quiet zone. Later rows
            // place their finder patterns relative to it.
            int linkageBarColumnsCount = BarcodeGrid.ColumnsDefinition.Count;
            byte[][] patterns = new byte[Gs1DataBarAlgorithm.ExpandedStackedRows][];
            // Each stacked row joins two consecutive compacted rows of expandedRows, so 2 *
            // ExpandedStackedRows rows must exist there.
            for (int j = 0; j < Gs1DataBarAlgorithm.ExpandedStackedRows; j++)
            {
                byte[] firstPatternRow = CompactData(expandedRows[2 * j]);
                byte[] secondPatternRow = CompactData(expandedRows[2 * j + 1]);
                int length = firstPatternRow.Length + secondPatternRow.Length;
                patterns[j] = new byte[length];
                for (int i = 0; i < firstPatternRow.Length; i++)
                    patterns[j][i] = firstPatternRow[i];
                for (int i = 0; i < secondPatternRow.Length; i++)
                    patterns[j][firstPatternRow.Length + i] = secondPatternRow[i];
            }

            AddColumns(1);
            AddColumns(1);
            FillCell(BarcodeGrid.ColumnsDefinition.Count, 1, 0, 1, true);

            bool isLastPatternBlack = false;
            // The first row is written width by width. Each width adds that many single columns,
            // and the colour alternates per width, starting with a space after the two leading
            // columns.
            foreach (byte patternWeight in patterns[0])
            {
                for (int i = 0; i < patternWeight; i++)
                {
                    if (isLastPatternBlack)
                    {
                        AddColumns(1);
                        FillCell(BarcodeGrid.ColumnsDefinition.Count, 1, 0, 1, true);
                    }
                    else
                    {
                        AddColumns(1);
                    }
                }

                isLastPatternBlack = !isLastPatternBlack;
            }

            int columnsCount = BarcodeGrid.ColumnsDefinition.Count;

            // Two more single columns continue the alternation after the first row's last width.
            for (int i = 0; i < 2; i++)
            {
                if (isLastPatternBlack)
                {
                    AddColumns(1);
                    FillCell(BarcodeGrid.ColumnsDefinition.Count, 1, 0, 1, true);
                }
                else
                {
                    AddColumns(1);
                }

                isLastPatternBlack = !isLastPatternBlack;
            }

            for (int i = 1; i < Gs1DataBarAlgorithm.ExpandedStackedRows; i++)
            {
                // Each later stacked row uses four grid rows. For i = 1, 2, 3 the separator starts
                // at rows 1, 5 and 9, and the bars are drawn three rows lower, at 4, 8 and 12.
                int rowNumber = i + (i - 1) * 3;
                int finderPatternColumn;
                bool isColumnBlack;

                // When the segment count divided by 4 leaves 0, 1 or 2, the finder starts one
                // column to the right with a light start. A remainder of 3 starts it at the first
                // column with a dark start.
                if (Gs1DataBarAlgorithm.Segments % 4 <= 2)
                {
                    finderPatternColumn = linkageBarColumnsCount + 1;
                    isColumnBlack = false;
                }
                else
                {
                    finderPatternColumn = linkageBarColumnsCount;
                    isColumnBlack = true;
                }

                FillSeparatorPattern(dataPattern, patterns[i - 1], patterns[i], linkageBarColumnsCount, finderPatternColumn, rowNumber);
                rowNumber += 3;
                FillBars(Gs1DataBarAlgorithm.FinderPattern, isColumnBlack, rowNumber, 1, finderPatternColumn);
                FillBars(patterns[i], isColumnBlack, rowNumber, 1, finderPatternColumn + 2);
                // Only the last row ends where its own widths end: their sum plus 2 plus the left
                // quiet zone. Earlier rows keep the end column of the first row.
                columnsCount = i == Gs1DataBarAlgorithm.ExpandedStackedRows - 1
                    ? GetColumnsNumber(patterns[i]) + 2 + LeftQuietZoneWidth
                    : columnsCount;
                // The start colour is kept only when the end column is even. Otherwise the closing
                // finder starts light.
                isColumnBlack = columnsCount % 2 == 0 ? isColumnBlack : false;
                FillBars(Gs1DataBarAlgorithm.FinderPattern, isColumnBlack, rowNumber, 1, columnsCount);
            }
        }

        /// <summary>
        /// Returns the total module count of a width pattern. For example, {3, 1, 2} spans 6
        /// columns.
        /// </summary>
        private static int GetColumnsNumber(byte[] patternArray)
        {
            return patternArray.Sum(weight => weight);
        }

        /// <summary>
        /// Draws the stacked omnidirectional <see langword="byte"/> data pattern.
        /// </summary>
        /// <param name="dataPattern">The <see langword="byte"/> pattern to be drawn.</param>
        private void DrawStackedOmnidirectionalPattern(byte[] dataPattern)
        {
            // Same drawing as Stacked. The two layouts differ only through the rows added in
            // DrawBarcodeMatrix and the CodeType switch in FillSeparatorPattern.
            DrawStackedPattern(dataPattern);
        }

        /// <summary>
        /// Draws the stacked <see langword="byte"/> data pattern.
        /// </summary>
        /// <param name="dataPattern">The <see langword="byte"/> pattern to be drawn.</param>
        private void DrawStackedPattern(byte[] dataPattern)
        {
            int startColFirstPattern = BarcodeGrid.ColumnsDefinition.Count;
            
            // The pattern is split into two equal halves for the top and bottom rows. For example,
            // 22 widths give 11 and 11, and with an odd count the last width is dropped.
            int rowLength = dataPattern.Length / 2;
            byte[] firstPattern = new byte[rowLength];
            byte[] secondPattern = new byte[rowLength];
            for (int j = 0; j < rowLength; j++)
            {
                firstPattern[j] = dataPattern[j];
                secondPattern[j] = dataPattern[rowLength + j];
            }

            int startColSecondPattern = BarcodeGrid.ColumnsDefinition.Count;

            AddColumns(2);
            FillBars(Gs1DataBarAlgorithm.FinderPattern, false, 0, 1, startColSecondPattern);

            bool isLastPatternBlack = false;
            // The top row's first half is written into grid row 0, one column per module,
            // alternating colours from a light first width. Only dark runs are filled.
            foreach (byte patternWeight in firstPattern)
            {
                for (int i = 0; i < patternWeight; i++)
                {
                    startColSecondPattern = BarcodeGrid.ColumnsDefinition.Count;
                    if (isLastPatternBlack)
                    {
                        AddColumns(1);
                        FillCell(startColSecondPattern, 1, 0, 1, true);
                    }
                    else
                    {
                        AddColumns(1);
                    }
                }

                isLastPatternBlack = !isLastPatternBlack;
            }

            int startColThirdPattern = BarcodeGrid.ColumnsDefinition.Count;

            startColSecondPattern = BarcodeGrid.ColumnsDefinition.Count;
            AddColumns(2);
            FillBars(Gs1DataBarAlgorithm.FinderPattern, true, 0, 1, startColSecondPattern);

            // The separator is built only after the whole top row exists, because
            // FixGuardBarsOfSeparatorPattern trims to the grid's current column count.
            FillSeparatorPattern(dataPattern, firstPattern, secondPattern, startColFirstPattern, startColFirstPattern, 1);

            // The second-to-last row is the bottom bar row: row 2 for Stacked (rows 0 to 2 plus
            // text) and row 4 for StackedOmnidirectional.
            int lowerRow = BarcodeGrid.RowsDefinition.Count - 2;
            FillBars(Gs1DataBarAlgorithm.FinderPattern, true, lowerRow, 1, startColFirstPattern);
            // The second half sits under the first half, after the two finder columns. Its start
            // flag follows the parity of the half's length, so the colours keep alternating into
            // the closing finder.
            FillBars(secondPattern, rowLength % 2 != 0, lowerRow, 1, startColFirstPattern + 2);
            FillBars(Gs1DataBarAlgorithm.FinderPattern, false, lowerRow, 1, startColThirdPattern);
        }

        /// <summary>
        /// Draws the omnidirectional <see langword="byte"/> data pattern.
        /// </summary>
        /// <param name="dataPattern">The <see langword="byte"/> pattern to be drawn.</param>
        private void DrawPattern(byte[] dataPattern)
        {
            // Draws finder, data and finder in one row. Each part captures the column count before
            // adding its columns so that FillBars paints from that part's first column.
            int columnsCount = BarcodeGrid.ColumnsDefinition.Count;

            AddBarsColumns(Gs1DataBarAlgorithm.FinderPattern);
            FillBars(Gs1DataBarAlgorithm.FinderPattern, false, 0, 1, columnsCount);

            columnsCount = BarcodeGrid.ColumnsDefinition.Count;

            AddBarsColumns(dataPattern);
            FillBars(dataPattern, false, 0, 1, columnsCount);

            columnsCount = BarcodeGrid.ColumnsDefinition.Count;

            AddBarsColumns(Gs1DataBarAlgorithm.FinderPattern);
            // The closing finder's start flag flips when the data has an odd number of widths, so
            // the colours keep alternating across the join.
            FillBars(Gs1DataBarAlgorithm.FinderPattern, dataPattern.Length % 2 != 0, 0, 1, columnsCount);
        }


        /// <summary>
        /// Strips empty <see langword="byte"/>s from data pattern.
        /// </summary>
        private static byte[] CompactData(byte[] dataPattern)
        {
            // Null gives an empty array. Otherwise the widths are copied up to the first zero: {3,
            // 1, 0, 2} becomes {3, 1}, and an array with no zero is copied whole.
            if (dataPattern == null)
                return new byte[0];
            int length = 0;
            while (length < dataPattern.Length && dataPattern[length] != 0)
                length++;

            byte[] compactPattern = new byte[length];
            for (int i = 0; i < length; ++i)
                compactPattern[i] = dataPattern[i];

            return compactPattern;
        }

        /// <summary>
        /// Fills the separator pattern based on the provided codes.
        /// </summary>
        private void FillSeparatorPattern(byte[] dataPattern, byte[] upRowPattern, byte[] lowerRowPattern,
            int startColFirstPattern, int startColSecondPattern, int startRow)
        {
            // Only Stacked and StackedOmnidirectional produce separator rows, and any other type
            // leaves the grid unchanged. Stacked always draws its single separator in grid row 1
            // and ignores startRow.
            switch (CodeType)
            {
                case GS1CodeType.Stacked:
                    FillBars(GetStackedSeparatorPattern(dataPattern), false, 1, 1, startColFirstPattern);
                    break;
                case GS1CodeType.StackedOmnidirectional:
                    // The middle separator row is a 5-unit lead followed by alternating
                    // single-unit widths, the last dark one leaving 4 light units at the row's end.
                    byte[] separatorFixGuard = new byte[this.BarcodeGrid.ColumnsDefinition.Count - 2];
                    separatorFixGuard[0] = 5;
                    for (int i = 1; i < this.BarcodeGrid.ColumnsDefinition.Count - 9; i++)
                    {
                        separatorFixGuard[i] = 1;
                    }

                    // Three consecutive rows hold the complement of the upper half, the fixed
                    // middle row and the complement of the lower half. The lower one starts at its
                    // own column.
                    FillBars(GetStackedOmnidirectionalSeparatorPattern(upRowPattern, true), false, startRow, 1, startColFirstPattern);
                    FillBars(FixGuardBarsOfSeparatorPattern(separatorFixGuard), false, startRow + 1, 1, startColFirstPattern);
                    FillBars(GetStackedOmnidirectionalSeparatorPattern(lowerRowPattern, false), false, startRow + 2, 1, startColSecondPattern);
                    break;
            }
        }

        /// <summary>
        /// Returns the separator pattern for the omnidirectional barcodes based on the provided pattern and flag.
        /// </summary>
        private byte[] GetStackedOmnidirectionalSeparatorPattern(byte[] pattern, bool isFirstBarWhite)
        {
            // Builds separator widths into a 50-entry buffer. The leading widths are merged into a
            // start block, the remaining widths are copied with special handling, and a closing
            // block is merged at the end.
            byte[] fullPattern = new byte[50];
            int i, j, k;

            // Find simbol start
            i = 0;
            // Starting from 2, widths are added until the sum exceeds 4. For a pattern beginning
            // {1, 1, 3}, the sum goes 3, 4, 7 and the loop stops with i = 3 and k = 7.
            k = 2;
            while (k <= 4)
            {
                k += pattern[i];
                i++;
            }

            // The 4 plus remainder split applies when the parity of i and isFirstBarWhite agree:
            // odd with a white first bar, even otherwise.
            if (isFirstBarWhite && (i & 1) == 1 || !isFirstBarWhite && (i & 1) == 0)
            {
                fullPattern[0] = 4;
                fullPattern[1] = (byte)(k - 4);
                j = 2;
            }
            else
            {
                fullPattern[0] = (byte)k;
                j = 1;
            }

            // Widths are copied one to one. Where three consecutive widths sum to 13 and at least
            // one more width follows, the widths that follow are rewritten below as runs of
            // single-module entries.
            for (; i < pattern.Length; i++, j++)
            {
                fullPattern[j] = pattern[i];
                if (i + 3 < pattern.Length && pattern[i] + pattern[i + 1] + pattern[i + 2] == 13)
                {
                    // runs are swapped
                    if ((j & 1) == 1)
                    {
                        // A width is spread into that many 1s. An even count merges the next width
                        // into the last entry, while an odd count writes it as a new entry, so the
                        // colours stay in step.
                        for (k = 0; k < pattern[i]; k++)
                            fullPattern[j + k] = 1;
                        j += k - 1;
                        if ((k & 1) == 0)
                        {
                            i++;
                            fullPattern[j] += pattern[i];
                        }
                        else
                        {
                            i++;
                            j++;
                            fullPattern[j] = pattern[i];
                        }
                        i++;
                        j++;

                        for (k = 0; k < pattern[i]; k++)
                            fullPattern[j + k] = 1;
                        j += k - 1;
                        if ((k & 1) == 0)
                        {
                            i++;
                            fullPattern[j] += pattern[i];
                        }
                        else
                        {
                            i++;
                            j++;
                            fullPattern[j] = pattern[i];
                        }
                    }
                    else
                    {
                        i++;
                        if (pattern[i] > 1)
                        {
                            j++;
                            for (k = 0; k < pattern[i]; k++)
                                fullPattern[j + k] = 1;
                            j += k - 1;
                            if ((k & 1) == 0)
                            {
                                i++;
                                fullPattern[j] += pattern[i];
                            }
                            else
                            {
                                i++;
                                j++;
                                fullPattern[j] = pattern[i];
                            }
                        }
                        else
                        {
                            i++;
                            fullPattern[j] = 10;
                            fullPattern[j + 1] = 1;
                            fullPattern[j + 2] = 2;
                            j += 2;
                        }
                    }
                }
            }

            // Find simbol end
            k = 2;
            // j is moved back onto the last written entry before summing backward.
            j--;
            // Mirrors the start: entries are summed backward until the total exceeds 4. An even j
            // splits the total into the remainder and 4, and an odd j writes it as a single width.
            while (k <= 4)
            {
                k += fullPattern[j];
                j--;
            }

            if ((j & 1) == 0)
            {
                j += 2;
                fullPattern[j - 1] = (byte)(k - 4);
                fullPattern[j] = 4;
            }
            else
            {
                j++;
                fullPattern[j] = (byte)k;
            }

            // The result is trimmed to the grid width minus 2, so the unused zero tail of the
            // buffer is dropped.
            return FixGuardBarsOfSeparatorPattern(fullPattern);
        }

        /// <summary>
        /// Returns the separator pattern for the stacked barcodes based on the provided pattern.
        /// </summary>
        private byte[] GetStackedSeparatorPattern(byte[] pattern)
        {
            // The full buffer may be longer than the grid, so it is trimmed before drawing.
            byte[] fullPattern = GetFullSeparatorPattern(pattern);

            return FixGuardBarsOfSeparatorPattern(fullPattern);
        }

        /// <summary>
        /// Fixes the guard bars of the provided separator pattern.
        /// </summary>
        private byte[] FixGuardBarsOfSeparatorPattern(byte[] originalSeparatorPattern)
        {
            // Keeps leading widths until a zero appears or the running sum passes the column count
            // minus 2. The entry that passes the limit is excluded. With 30 columns, {4, 10, 10,
            // 6} sums to 30 at the fourth entry, so only {4, 10, 10} is kept.
            int length = 0;
            int i = 0;

            for (; originalSeparatorPattern.Length != i; i++)
            {
                length += originalSeparatorPattern[i];
                if (length > BarcodeGrid.ColumnsDefinition.Count - 2 || originalSeparatorPattern[i] == 0)
                    break;
            }

            byte[] separatorPattern = new byte[i];
            for (i = 0; i < separatorPattern.Length; i++)
            {
                separatorPattern[i] = originalSeparatorPattern[i];
            }

            return separatorPattern;
        }

        /// <summary>
        /// Gets the separator pattern.
        /// </summary>
        private static byte[] GetFullSeparatorPattern(byte[] pattern)
        {
            // The first two entries are set to single modules before the merged runs are written
            // from index 2.
            byte[] fullPattern = new byte[50];
            fullPattern[0] = fullPattern[1] = 1;

            // i walks the first half from index 0 and j walks the second half from index 21. e and
            // o count the modules left in each half's current width, and s counts the modules
            // processed, 46 in all.
            int i = 0, j = 21, k = 2, e = 0, o = 0, s = 0;
            byte n = 0;
            byte m;
            while (s < 46)
            {
                if (e == 0)
                    e = pattern[i++];
                if (o == 0)
                    o = pattern[j++];
                // When the two halves are in different colour phases at this module, a
                // single-module entry is written after any pending run. When the phases match, the
                // pending run n grows or is flushed, depending on the parity of i - k.
                if ((i - j & 1) == 1)
                {
                    if (n > 0)
                    {
                        fullPattern[k++] = n;
                        n = 0;
                    }
                    fullPattern[k++] = 1;
                }
                else if (n == 0)
                {
                    if ((i - k & 1) == 0)
                    {
                        n = 1;
                    }
                    else
                    {
                        k--;
                        n = 2;
                    }
                }
                else if ((i - k & 1) == 1)
                {
                    fullPattern[k++] = n;
                    n = 1;
                }
                else
                {
                    n++;
                }

                s++;
                e--;
                o--;
            }

            // Two single-module entries close the separator after the merged runs.
            fullPattern[k] = fullPattern[k + 1] = 1;

            // Find simbol start & end            
            m = 0;
            s = 0;

            // Leading entries are summed until the total exceeds 4. For a start of {1, 1, 3}, m
            // goes 1, 2, 5, leaving s = 3, which is odd, so index 0 becomes 5 and the rest is
            // copied from index 3.
            while (m <= 4)
            {
                m += fullPattern[s];
                s++;
            }

            if ((s & 1) == 0)
            {
                fullPattern[0] = 4;
                fullPattern[1] = (byte)(m - 4);
                j = 2;
            }
            else
            {
                fullPattern[0] = (byte)m;
                j = 1;
            }

            // Entries are shifted left in place to follow the new start block, up to and including
            // the two closing entries.
            for (; s < k + 2; s++, j++)
            {
                fullPattern[j] = fullPattern[s];
            }

            j--;
            // Find simbol end

            m = 0;
            // Same end merge as the start, summing backward. An even j splits the total into the
            // remainder and 4, and an odd j writes it as one width.
            while (m <= 4)
            {
                m += fullPattern[j];
                j--;
            }

            if ((j & 1) == 0)
            {
                j += 2;
                fullPattern[j - 1] = (byte)(m - 4);
                fullPattern[j] = 4;
            }
            else
            {
                j++;
                fullPattern[j] = (byte)m;
            }

            return fullPattern;
        }

        /// <summary>
        /// Sets the quiet zones and dimensions values based on the current <see cref="CodeType"/>.
        /// </summary>
        private void SetQuietZonesAndDimensionsValues()
        {
            // Every type gets a one-module quiet zone on each side. Only the ratio differs by
            // type.
            LeftQuietZoneWidth = 1;
            RightQuietZoneWidth = 1;

            // For the flat types this ratio is the star height of the bar row in
            // DrawBarcodeMatrix. Truncated has no case of its own and gets the default 13.
            switch (CodeType)
            {
                case GS1CodeType.Expanded:
                    WidthToHeightRatio = 34;
                    break;
                case GS1CodeType.Limited:
                    WidthToHeightRatio = 10;
                    break;
                case GS1CodeType.Omnidirectional:
                    WidthToHeightRatio = 33;
                    break;
                case GS1CodeType.Stacked:
                    WidthToHeightRatio = 13;
                    break;
                case GS1CodeType.StackedOmnidirectional:
                    WidthToHeightRatio = 69;
                    break;
                default:
                    WidthToHeightRatio = 13;
                    break;
            }
        }

        #endregion
    }
}
