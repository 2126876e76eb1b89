using System;
using System.Windows;
using System.ComponentModel;
using Infragistics.Windows;
using Infragistics.Windows.Licensing;

namespace Infragistics.Controls.Barcodes
{
    /// <summary>
    /// Represents an <see cref="IntelligentMail"/> barcode in the <see cref="XamBarcode"/> control.
    /// </summary>
    [LicenseProvider(typeof(UltraLicenseProvider))]
    [UltraLicense("XamIntelligentMailBarcode", UltraLicenseAttribute.WpfProductType.DataVisualization)]
    public class XamIntelligentMailBarcode : XamGridBarcode
    {
        #region Properties

        /// <summary>
        /// Gets the <see cref="IntelligentMailAlgorithm"/> used for generating the barcode.
        /// </summary>
        private IntelligentMailAlgorithm IntelligentMailAlgorithm { get; set; }

        #endregion Properties

        #region Constructor

        /// <summary>
        /// Creates a new instance of the <see cref="XamIntelligentMailBarcode"/>.
        /// </summary>
        public XamIntelligentMailBarcode()
        {
            IntelligentMailAlgorithm = new IntelligentMailAlgorithm();

            // The X dimension and quiet zones are fixed here; the base reads the ratio as the bar
            // height in X dimensions, a height of 0.165 inch plus four X dimensions.
            XDimension = MeasureHelper.ConvertToMilimeters(.025);
            LeftQuietZoneWidth = 5;
            RightQuietZoneWidth = 5;
            WidthToHeightRatio = (MeasureHelper.ConvertToMilimeters(0.165) + 4 * XDimension) / XDimension;

            // This should be the LAST statement in the constructor!!!!!!
            Utilities.ValidateLicense(typeof(XamIntelligentMailBarcode), this);
        }

        #endregion Constructor

        #region Protected Methods

        /// <summary>
        /// Validates the input <see cref="string"/>.<br/>
        /// Validates that it have a length of 20, 25, 29, or 31 and all of its chars are digits.<br/>
        /// Returns <c>false</c> if the second char is not 0, 1, 2, 3 or 4.
        /// </summary>
        protected override bool ValidateData(string data)
        {
            // Only 20, 25, 29 or 31 digits are accepted, covering the 20-digit tracking part alone
            // or with a 5, 9 or 11 digit routing part.
            if (String.IsNullOrEmpty(data) ||
                (data.Length != 20 && data.Length != 25 &&
                    data.Length != 29 && data.Length != 31))
                return false;

            bool valid = base.ValidateData(data) && BarcodeAlgorithm.AreCharsValid(data, "0123456789");

            // The second digit must be 0 to 4.
            if (data[1] != '4' && data[1] != '3' && data[1] != '2' && data[1] != '1' && data[1] != '0')
                return false;

            return valid;
        }

        /// <summary>
        /// Draws the barcode in the barcode <see cref="Grid"/>.<br/>
        /// </summary>
        protected override void DrawBarcode()
        {
            // The grid gets a vertical quiet zone of 2, then three bar rows weighted 54:57:54,
            // then another quiet zone. The FillCell row indexes below count from the first quiet
            // zone.
            AddVerticalQuietZone(2);
            AddRow(54, GridUnitType.Star);
            AddRow(57, GridUnitType.Star);
            AddRow(54, GridUnitType.Star);
            AddVerticalQuietZone(2);
            string dataRangeA = Data.Substring(0, 2);
            string dataRangeB = Data.Substring(2, 3);
            // A '9' at position 5 gives a 9-digit third range instead of 6. The fourth range is
            // whatever is left up to position 20, so it has 6 or 9 digits.
            int dataRangeCLength = Data[5].Equals('9') ? 9 : 6;
            string dataRangeC = Data.Substring(5, dataRangeCLength);
            string dataRangeD = Data.Substring(5 + dataRangeCLength, 20 - (5 + dataRangeCLength));
            // Everything after the first 20 digits forms the fifth range, the routing code, which
            // is empty for 20-digit data.
            string routingCode = Data.Substring(20);
            string trackingCode = dataRangeA + dataRangeB + dataRangeC + dataRangeD;
            string barcodeLetters = IntelligentMailAlgorithm.GetBarcodeLetters(routingCode, trackingCode);
            AddHorizontalQuietZone(LeftQuietZoneWidth);
            foreach (int letter in barcodeLetters)
            {
                AddColumns(1);
                // Each letter gets a blank spacer column, then a bar column. A fills rows 2-3, D
                // fills 3-4, F and any other letter fill 2-4, and T fills row 3 only.
                FillCell(BarcodeGrid.ColumnsDefinition.Count - 1, 1, 0, 7, false);
                switch (letter)
                {
                    case 'A':
                        AddColumns(1);
                        FillCell(BarcodeGrid.ColumnsDefinition.Count - 1, 1, 2, 2, true);
                        break;
                    case 'D':
                        AddColumns(1);
                        FillCell(BarcodeGrid.ColumnsDefinition.Count - 1, 1, 3, 2, true);
                        break;
                    case 'F':
                        AddColumns(1);
                        FillCell(BarcodeGrid.ColumnsDefinition.Count - 1, 1, 2, 3, true);
                        break;
                    case 'T':
                        AddColumns(1);
                        FillCell(BarcodeGrid.ColumnsDefinition.Count - 1, 1, 3, 1, true);
                        break;
                    default:
                        AddColumns(1);
                        FillCell(BarcodeGrid.ColumnsDefinition.Count - 1, 1, 2, 3, true);
                        break;
                }
            }

            AddHorizontalQuietZone(RightQuietZoneWidth);
        }

        /// <summary>
        /// Returns a fake data to be used when no data is presented to the design time <see cref="TextBlock"/>.
        /// </summary>
        protected override string GetDesignTimeFakeData()
        {
            return "12345678901234567890";
        }

        #endregion Protected Methods
    }
}
