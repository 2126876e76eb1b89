using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Infragistics.Controls.Barcodes;
using Infragistics.Windows.Licensing;

namespace Infragistics.Controls.Barcodes
{
	/// <summary>
	/// XamCode39Barcode control represents a Code 39 barcode.
	/// </summary>
	[UltraLicense("XamCode39Barcode", UltraLicenseAttribute.WpfProductType.Professional)]
	[LicenseProvider(typeof(UltraLicenseProvider))]
	public class XamCode39Barcode : XamGridBarcode
    {
        #region Private Properties
        Code39Algorithm Code39Algorithm
        {
            get;
            set;
        }

        #endregion //Private Properties

        #region Constructor
		/// <summary>
		/// Initializes a new instance of the XamCode39Barcode class.
		/// </summary>
		public XamCode39Barcode()
			: base()
		{
			Code39Algorithm = new Code39Algorithm();

			XDimension = 0.33;

			LeftQuietZoneWidth = 10;
			RightQuietZoneWidth = 10;
			WidthToHeightRatio = 30;

			Infragistics.Windows.Utilities.ValidateLicense(typeof(XamCode39Barcode), this);
		}  
        #endregion

        #region Base class overrides

        #region ValidateData

        /// <summary>
        /// Validates the input Data.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <returns>True if all characters are valid, false if any character is not valid.</returns>
        protected override bool ValidateData(string data)
        {
            if (!base.ValidateData(data))
                return false;

            if (Extended)
            {
                foreach (char character in data)
                {
                    // Extended mode accepts any 7-bit ASCII character, which is later mapped to
                    // pairs of standard characters.
                    if (character > 127)
                        return false;
                }
            }
            else
            {
                for (int i = 0; i < data.Length; i++)
                {
                    // Standard mode accepts only these 43 characters; the asterisk is excluded
                    // because it marks start and stop.
                    int charValue = Code39Algorithm.Code39CharSet.IndexOf(data[i]);
                    if (charValue < 0)
                        return false;
                }
            }

            return true;
        }

        #endregion //ValidateData

        #region DrawBarcode

        /// <summary>
        /// Draws the barcode.
        /// </summary>
        protected override void DrawBarcode()
        {
			AddRow(WidthToHeightRatio, GridUnitType.Star);
			AddRow(FontSize + 2 * XDimension, GridUnitType.Auto);

            string code = Data;
            // The readable text keeps the original data, while code may hold the extended
            // pairs that are actually encoded.
            string humanReadableText = code;

            if (Extended)
			{
				code = Code39Algorithm.ConvertCode39ExCode(code);
			}

			// Generate the checksum
			if (ShouldGenerateChecksum)
			{
				string checkDigit = Code39Algorithm.GenerateCheckDigit(code);
				// An empty check digit ends drawing with only the two rows added and no bars.
				if (string.IsNullOrEmpty(checkDigit))
					return;

				code = code + checkDigit;
				humanReadableText = humanReadableText + checkDigit;
			}

			AddHorizontalQuietZone(LeftQuietZoneWidth);

			char[] codeCharacters = code.ToCharArray();

			int columnCount = BarcodeGrid.ColumnsDefinition.Count;

			// The asterisk start pattern is drawn before the data and again after it as the stop
			// pattern.
			AddBarsColumns(Code39Algorithm.Code39Chars['*']);
			FillBars(Code39Algorithm.Code39Chars['*'], true, 0, 1, columnCount);

			// One narrow space column separates every character, including after the last data
			// character before the stop pattern.
			AddColumns(1); // space between chars

			foreach (char codeCharacter in codeCharacters)
			{
				columnCount = BarcodeGrid.ColumnsDefinition.Count;
				AddBarsColumns(Code39Algorithm.Code39Chars[codeCharacter]);
				FillBars(Code39Algorithm.Code39Chars[codeCharacter], true, 0, 1, columnCount);

				AddColumns(1); // space between chars
			}

			columnCount = BarcodeGrid.ColumnsDefinition.Count;

			AddBarsColumns(Code39Algorithm.Code39Chars['*']);
			FillBars(Code39Algorithm.Code39Chars['*'], true, 0, 1, columnCount);

			AddHorizontalQuietZone(RightQuietZoneWidth);

			// The text spans the symbol columns only, leaving both quiet zones blank.
			columnCount = BarcodeGrid.ColumnsDefinition.Count - RightQuietZoneWidth - LeftQuietZoneWidth;

			TextBlock = AddText(humanReadableText, LeftQuietZoneWidth, columnCount, 1, 1);
        }

        #endregion //DrawBarcode

        #region GetDesignTimeFakeData

        /// <summary>
        /// Gets a representative fake text to display in the design-time mode when the Data property is not set.
        /// </summary>
        /// <returns>Representative fake text.</returns>
        protected override string GetDesignTimeFakeData()
        {
            return "CODE39";
        }

        #endregion //GetDesignTimeFakeData
        #endregion

        #region Dependency Properties
        #region Extended

        #region Extended Property

        /// <summary>
        /// Identifies the <see cref="Extended"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty ExtendedProperty = DependencyProperty.Register("Extended", typeof(Boolean), typeof(XamCode39Barcode), new PropertyMetadata(false, OnExtendedChanged));

        /// <summary>
        /// Gets or sets a value indicating whether the extended (full ASCII) Code 39 is used.
        /// </summary>
        public bool Extended
        {
            get { return (bool)GetValue(ExtendedProperty); }
            set { SetValue(ExtendedProperty, value); }
        }

        /// <summary>
        /// Callback method invoked when the value for <see cref="ExtendedProperty"/> changes
        /// </summary>
        /// <param name="d">The <see cref="XamCode39Barcode"/> instance containing the property.</param>
        /// <param name="e">The arguments for the callback.</param>
        static void OnExtendedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((XamCode39Barcode)d).OnExtendedChanged((bool)e.OldValue, (bool)e.NewValue);
        }

        /// <summary>
        /// Called when the ExtendedProperty is changed
        /// </summary>
        /// <param name="oldValue">Old value of Extended.</param>
        /// <param name="newValue">New value of Extended.</param>
        void OnExtendedChanged(bool oldValue, bool newValue)
        {
            ArrangeBarcode();
        }
        #endregion //Extended Property

        #endregion  //Extended

        #region ShouldGenerateChecksum

        #region ShouldGenerateChecksum Property

        /// <summary>
        /// Identifies the <see cref="ShouldGenerateChecksum"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty ShouldGenerateChecksumProperty = DependencyProperty.Register("ShouldGenerateChecksum", typeof(Boolean), typeof(XamCode39Barcode), new PropertyMetadata(false, OnShouldGenerateCheckSumChanged));

        /// <summary>
        /// Gets or sets a value indicating whether a check digit is generated and appended to the data.
        /// </summary>
        public bool ShouldGenerateChecksum
        {
            get { return (bool)GetValue(ShouldGenerateChecksumProperty); }
            set { SetValue(ShouldGenerateChecksumProperty, value); }
        }

        /// <summary>
        /// Callback method invoked when the value for <see cref="ShouldGenerateChecksumProperty"/> changes
        /// </summary>
        /// <param name="d">The <see cref="XamCode39Barcode"/> instance containing the property.</param>
        /// <param name="e">The arguments for the callback.</param>
        static void OnShouldGenerateCheckSumChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((XamCode39Barcode)d).OnShouldGenerateCheckSumChanged((bool)e.OldValue, (bool)e.NewValue);
        }

        /// <summary>
        /// Called when the ShouldGenerateChecksumProperty is changed
        /// </summary>
        /// <param name="oldValue">Old value of ShouldGenerateChecksum.</param>
        /// <param name="newValue">New value of ShouldGenerateChecksum.</param>
        void OnShouldGenerateCheckSumChanged(bool oldValue, bool newValue)
        {
            ArrangeBarcode();
        }
        #endregion //ShouldGenerateChecksum Property

        #endregion  //ShouldGenerateChecksum   

        #endregion //Dependency Properties
    }
}
