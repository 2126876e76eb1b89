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
    /// Represents an <see cref="Interleaved 2 of 5 barcode"/> in the <see cref="XamBarcode"/> control.
    /// </summary>
    [LicenseProvider(typeof(UltraLicenseProvider))]
    [UltraLicense("XamInterleaved2Of5Barcode", UltraLicenseAttribute.WpfProductType.DataVisualization)]
    public class XamInterleaved2Of5Barcode : XamGridBarcode
    {
        #region Dependency properties

        /// <summary>
        /// Identifies the <see cref="ShouldGenerateChecksum"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty ShouldGenerateChecksumProperty = DependencyProperty.Register("ShouldGenerateChecksum",
            typeof(bool), typeof(XamInterleaved2Of5Barcode),
            new PropertyMetadata(false, OnShouldGenerateCheckSumChanged));

        #endregion Dependency properties

        #region Properties

        /// <summary>
        /// Returns the Interleaved 2 of 5 algorithm used to generate this barcode type.
        /// </summary>
        private Interleaved2Of5Algorithm Interleaved2Of5Algorithm { get; set; }

        #endregion Properties

        #region Constructor

        /// <summary>
        /// Creates a new instance of the <see cref="XamInterleaved2Of5Barcode"/> class.
        /// </summary>
        public XamInterleaved2Of5Barcode()
        {
            Interleaved2Of5Algorithm = new Interleaved2Of5Algorithm();

            // A ten-unit quiet zone is kept on each side.
            LeftQuietZoneWidth = 10;
            RightQuietZoneWidth = 10;
            this.XDimension = 0.33;
            this.WidthToHeightRatio = 30;

            // This should be the LAST statement in the constructor!!!!!!
            Utilities.ValidateLicense(typeof(XamInterleaved2Of5Barcode), this);
        }

        #endregion

        #region Public Methods

        #region Data

        /// <summary>
        /// Gets and sets if applicable data should generate a checksum
        /// </summary>
        public bool ShouldGenerateChecksum
        {
            get { return (bool)GetValue(ShouldGenerateChecksumProperty); }
            set { SetValue(ShouldGenerateChecksumProperty, value); }
        }

        /// <summary>
        /// Method called when the value of the <see cref="ShouldGenerateChecksum"/> property has been changed.
        /// </summary>
        private static void OnShouldGenerateCheckSumChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((XamInterleaved2Of5Barcode)d).OnShouldGenerateCheckSumChanged((bool)e.OldValue, (bool)e.NewValue);
        }

        /// <summary>
        /// Method called when the value of the <see cref="ShouldGenerateChecksum"/> property has been changed.
        /// </summary>
        private void OnShouldGenerateCheckSumChanged(bool oldValue, bool newValue)
        {
            ArrangeBarcode();
        }

        #endregion Data

        #endregion Public Methods

        #region Protected Methods

        /// <summary>
        /// Validates the input <see cref="string"/>.
        /// The check for not empty and only digits.
        /// </summary>
        /// <returns>Whether the input was valid. For digits check returns <c>true</c> also when the <c>string</c> is <c>null</c> or empty.</returns>
        protected override bool ValidateData(string data)
        {
            return BarcodeAlgorithm.AreCharsValid(data, "0123456789") && base.ValidateData(data);
        }

        /// <summary>
        /// Draws the interleaved 2 of 5 barcode.
        /// Both height and width are calculated by the control's parameters.
        /// </summary>
        protected override void DrawBarcode()
        {
            AddRow(WidthToHeightRatio, GridUnitType.Star);
            AddRow(FontSize + 2 * XDimension, GridUnitType.Auto);

            string data = Data;
            // The check digit is appended before verification, so it is encoded and printed like
            // any other digit.
            if (ShouldGenerateChecksum)
            {
                data += Interleaved2Of5Algorithm.GenerateCheckDigit(data);
            }

            // Digits are drawn in pairs; VerifyI25Code pads an odd length with a
            // leading '0', so no digit is left out.
            string digits = Interleaved2Of5Algorithm.VerifyI25Code(data);
            AddHorizontalQuietZone(LeftQuietZoneWidth);

            int columnCount = BarcodeGrid.ColumnsDefinition.Count;
            // The start pattern is bar, space, bar, space, all one unit wide. FillBars starts with
            // a bar here.
            byte[] startPattern = new byte[] { 1, 1, 1, 1 };
            AddBarsColumns(startPattern);
            FillBars(startPattern, true, 0, 1, columnCount);

            int patternsCount = digits.Length / 2;
            for (int i = 0; i < patternsCount; i++)
            {
                int newColumnCount = BarcodeGrid.ColumnsDefinition.Count;

                int barDigit = digits[i * 2] - '0';
                int spaceDigit = digits[i * 2 + 1] - '0';
                byte[] barWidths = Interleaved2Of5Algorithm.I25Chars[barDigit];
                byte[] spaceWidths = Interleaved2Of5Algorithm.I25Chars[spaceDigit];
                // The five elements interleave: the first digit's widths become bars and the
                // second digit's widths become the spaces that follow.
                for (int j = 0; j < 5; j++)
                {
                    columnCount = BarcodeGrid.ColumnsDefinition.Count;
                    AddColumns(barWidths[j]);
                    FillCell(columnCount, barWidths[j], 0, 1, true);
                    AddColumns(spaceWidths[j]);
                }

                // Each digit's text spans 7 columns, which assumes each digit pattern adds up to 7
                // units. TextBlock keeps the first digit's label of the last pair.
                TextBlock = AddText(barDigit.ToString(CultureInfoHelper.CultureToUse), newColumnCount, 7, 1, 1);
                AddText(spaceDigit.ToString(CultureInfoHelper.CultureToUse), newColumnCount + 7, 7, 1, 1);
            }

            columnCount = BarcodeGrid.ColumnsDefinition.Count;
            // The stop pattern is a 2-unit bar, a 1-unit space and a 1-unit bar.
            byte[] endPattern = new byte[] { 2, 1, 1 };
            AddBarsColumns(endPattern);
            FillBars(endPattern, true, 0, 1, columnCount);

            AddHorizontalQuietZone(RightQuietZoneWidth);
        }

        /// <summary>
        /// Returns a fake data to be used when no data is presented to the design time <see cref="TextBlock"/>.
        /// </summary>
        protected override string GetDesignTimeFakeData()
        {
            return "01234567";
        }

        #endregion
    }
}
