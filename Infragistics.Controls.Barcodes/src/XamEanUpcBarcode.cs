using System;
using System.Linq;
using System.Windows;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Controls;
using Infragistics.Windows.Licensing;
using System.ComponentModel;

namespace Infragistics.Controls.Barcodes
{
	/// <summary>
	/// <b>XamEanUpcBarcode</b> is a control that encapsulates various aspects
	/// of EAN13, EAN8, UPC-A and UPC-E bar codes.
    /// </summary>
	/// <remarks>
	/// <para class="body">XamEanUpcBarcode allows you to specify whether the bar code you wish to display is EAN13, EAN8, UPC-A or UPC-E type. 
    /// Bar codes vary in layout and characteristics depending on their type and the information they encode. The above existing properties can be 
	/// used to specify the various layout information.
	/// </para>
	/// </remarks>
	[LicenseProvider(typeof(UltraLicenseProvider))]
	[UltraLicense("XamEanUpcBarcode", UltraLicenseAttribute.WpfProductType.XamBarcode)]
	public class XamEanUpcBarcode : XamGridBarcode
	{
		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="XamEanUpcBarcode"/> class.
		/// </summary>
		public XamEanUpcBarcode()
		{
            this.EanUpcAlgorithm = new EanUpcAlgorithm();

            XDimension = 0.33;
			
			// The ratio is initialized with a number that is used frequently for UPC and EAN barcodes.
			this.WidthToHeightRatio = this.CodeType == EanUpcCodeType.Ean8? 65 : 79;

			bool isLicenseSuccessful = Infragistics.Windows.Utilities.ValidateLicense(typeof(XamEanUpcBarcode), this);

        }

        #endregion //Constructor

        private EanUpcAlgorithm EanUpcAlgorithm { get; set; }

		#region Methods

		#region Base class overrides

		#region ValidateData

		/// <summary>
		/// Validate the Data length based on the code type.
		/// </summary>
		/// <param name="data">Data to be validated.</param>
		/// <returns>True is data passes validation; false otherwise.</returns>
		protected override bool ValidateData(string data)
		{
			// An empty or null value is left entirely to the base validation.
			if (string.IsNullOrEmpty(data))
				return base.ValidateData(data);

			bool isValid = false;
			switch (this.CodeType)
			{
				case EanUpcCodeType.Ean13:
					// These lengths exclude the check digit, which is appended while drawing. A
					// 12-digit EAN-13 entry, for example, becomes 13 characters.
					isValid = BarcodeAlgorithm.ValidateNumericCodeLength(data, 12);
					break;
				case EanUpcCodeType.Ean8:
					isValid = BarcodeAlgorithm.ValidateNumericCodeLength(data, 7);
					break;
				case EanUpcCodeType.UpcA:
					isValid = BarcodeAlgorithm.ValidateNumericCodeLength(data, 11);
					break;
				case EanUpcCodeType.UpcE:
				default:
					// UPC-E accepts 7 or 11 digits only when they start with '0'. It accepts 6 or
					// 10 digits without that check, because a '0' is prefixed while drawing. Any
					// other length stays invalid.
					if (data.Length == 11 || data.Length == 7)
					{
						if (data.StartsWith("0", StringComparison.CurrentCulture))
						{
							isValid = BarcodeAlgorithm.AreCharsValid(data, "0123456789")
									|| BarcodeAlgorithm.AreCharsValid(data, "0123456789");
						}
						else
						{
							isValid = false;
						}
					}

					if (data.Length == 10 || data.Length == 6)
					{
						isValid = BarcodeAlgorithm.AreCharsValid(data, "0123456789")
							|| BarcodeAlgorithm.AreCharsValid(data, "0123456789");
					}
					break;
			}
			return isValid && base.ValidateData(data);
		}

		#endregion //ValidateData

        #region BeginDrawBarcode

        protected override void BeginDrawBarcode()
        {
            base.BeginDrawBarcode();
            
            // The quiet zone column widths depend on the code type and must be set before the
            // drawing methods that use them.
            this.SetQuietZonesValues();
        }

        #endregion

        #region DrawBarcode

        /// <summary>
        /// Overrides the DrawBarcode to create the grid columns and rows and call PopulateCodeGrid.
        /// </summary>
        protected override void DrawBarcode()
		{
            #region Add rows

            // The main row
            this.AddRow(this.WidthToHeightRatio, GridUnitType.Star);

            // The text area
            double textHeight = this.FontSize + (2.0 * MeasureHelper.GetYPixels(this.XDimension));
            // The text height is split across two auto rows, which the digit text spans together.
            this.AddRow(textHeight/2, GridUnitType.Auto);
            this.AddRow(textHeight/2, GridUnitType.Auto);

            #endregion // Add rows

            // The rows are added before this check, so an invalid value still keeps the bar and
            // text row layout.
            if (this.IsValid == false)
                return;

            string modifiedCodeString = this.Data;

			if(this.CodeType == EanUpcCodeType.UpcE)
			{
				// If check digit isn't attached yet, pass in a string of the length one less than what the actual UpcE scheme length is.
				if (modifiedCodeString.Length == 10 || modifiedCodeString.Length == 6)
					modifiedCodeString = "0" + modifiedCodeString;

				// The check digit is always computed over the 11-digit UPC-A form. A 7-digit UPC-E
				// value is expanded only for that calculation, and the digit is appended to the
				// short form, giving 8 characters.
				string expandedString = modifiedCodeString;
				if (modifiedCodeString.Length == 7)
					expandedString = EanUpcAlgorithm.ConvertUpcEToUpcA(modifiedCodeString);

				modifiedCodeString += Gs1Helper.GenerateCheckDigit(expandedString);

				// An 11-digit input plus its check digit gives a GTIN-12, which is then compressed
				// to the 8-character UPC-E form.
				if(modifiedCodeString.Length == 12)
					modifiedCodeString = EanUpcAlgorithm.EncodeGtin12ToUpcECode(modifiedCodeString);

				// Anything that is not 8 characters, including a GTIN-12 that could not be
				// compressed, marks the control invalid and draws no bars.
				if (modifiedCodeString.Length != 8)
				{
					this.IsValid = false;
					return;
				}
			}
			else
				modifiedCodeString += Gs1Helper.GenerateCheckDigit(this.Data);

            // Add the quiet zone at the begining of the barcode.
            this.AddHorizontalQuietZone(this.LeftQuietZoneWidth);

			switch (this.CodeType)
			{
				case EanUpcCodeType.Ean13:
					this.AddBarsEan13(modifiedCodeString);
					break;
				case EanUpcCodeType.Ean8:
					this.AddBarsEan8(modifiedCodeString);
					break;
				case EanUpcCodeType.UpcA:
					this.AddBarsUpcA(modifiedCodeString);
					break;
				case EanUpcCodeType.UpcE:
				default:
					this.AddBarsUpcE(modifiedCodeString);
					break;
			}
		}
		#endregion //DrawBarcode
		#endregion //Base class overrides

		#region Private Methods

		private void AddBarsUpcA(string code)
		{
			char[] characters = code.ToCharArray();

			int gridColumnCount = this.BarcodeGrid.ColumnsDefinition.Count;
			// The number system digit is placed over every column added so far, which is the left
			// quiet zone, before the finder pattern exists.
			this.TextBlock = this.AddText(characters[0].ToString(), 0, gridColumnCount, 1, 2);

			// Add the finder pattern.
			this.AddBarsColumns(this.EanUpcAlgorithm.FinderPattern);
			// Guard patterns pass 2 while data digits pass 1, so guards and data bars span
			// different extents.
			FillBars(this.EanUpcAlgorithm.FinderPattern, true, 0, 2, gridColumnCount);

			gridColumnCount = this.BarcodeGrid.ColumnsDefinition.Count;
			// The number system digit and the check digit at 246 pass 2 like the guard patterns,
			// not 1 like the other digits, and get no text under their bars.
			byte[] bars = EanUpcAlgorithm.GetUpcBars(characters[0]);
			this.AddBarsColumns(bars);
			FillBars(bars, false, 0, 2, gridColumnCount);

			// Parse the digits from character 1 through 5.
			int columnIndex;
			for (int index = 1; index < 6; index++)
			{
				gridColumnCount = this.BarcodeGrid.ColumnsDefinition.Count;

				char c = characters[index];
				bars = EanUpcAlgorithm.GetUpcBars(c);
				this.AddBarsColumns(bars);
				FillBars(bars, false, 0, 1, gridColumnCount);

				columnIndex = this.BarcodeGrid.ColumnsDefinition.Count;
				this.AddText(c.ToString(), gridColumnCount, columnIndex - gridColumnCount, 1, 2);
			}

			gridColumnCount = this.BarcodeGrid.ColumnsDefinition.Count;

			// Add Middle Pattern
			this.AddBarsColumns(this.EanUpcAlgorithm.MiddlePattern);
			FillBars(this.EanUpcAlgorithm.MiddlePattern, false, 0, 2, gridColumnCount);

			// Parse the digits from character 6 through 10.
			for (int index = 6; index < 11; index++)
			{
				gridColumnCount = this.BarcodeGrid.ColumnsDefinition.Count;

				char c = characters[index];
				bars = EanUpcAlgorithm.GetUpcBars(c);
				this.AddBarsColumns(bars);
				FillBars(bars, true, 0, 1, gridColumnCount);

				columnIndex = this.BarcodeGrid.ColumnsDefinition.Count;
				this.AddText(c.ToString(), gridColumnCount, columnIndex - gridColumnCount, 1, 2);
			}

			gridColumnCount = this.BarcodeGrid.ColumnsDefinition.Count;
			bars = EanUpcAlgorithm.GetUpcBars(characters[11]);
			this.AddBarsColumns(bars);
			FillBars(bars, true, 0, 2, gridColumnCount);

			gridColumnCount = this.BarcodeGrid.ColumnsDefinition.Count;

			// Add the finder pattern
			this.AddBarsColumns(this.EanUpcAlgorithm.FinderPattern);
			FillBars(this.EanUpcAlgorithm.FinderPattern, true, 0, 2, gridColumnCount);
			
			gridColumnCount = this.BarcodeGrid.ColumnsDefinition.Count;
			this.AddHorizontalQuietZone(this.RightQuietZoneWidth);
			// The check digit text goes in the right quiet zone just added, starting at the column
			// count taken before that zone.
			this.TextBlock = this.AddText(characters[11].ToString(), gridColumnCount, this.RightQuietZoneWidth, 1, 2);
        }

		private void AddBarsEan13(string code)
		{
			char[] characters = code.ToCharArray();

			// The EAN-13 leading digit is printed inside the left quiet zone, which is widened to
			// 11 for it.
			this.TextBlock = this.AddText(characters[0].ToString(), 0, this.LeftQuietZoneWidth, 1, 2);

			int gridColumnCount = this.BarcodeGrid.ColumnsDefinition.Count;
			this.AddBarsColumns(this.EanUpcAlgorithm.FinderPattern);
			FillBars(this.EanUpcAlgorithm.FinderPattern, true, 0, 2, gridColumnCount);
			
			int columnIndex;

			// Parse first 6 digits from character 1 through 6.
			byte[] parities = EanUpcAlgorithm.Parity13[characters[0]];

			for (int index = 0; index < parities.Length; index++)
			{
				gridColumnCount = this.BarcodeGrid.ColumnsDefinition.Count;

				char c = characters[index + 1];

				byte[] bars = EanUpcAlgorithm.GetUpcBars(c);
				if (parities[index] == 0)
				{
					this.AddBarsColumns(bars);
					FillBars(bars, false, 0, 1, gridColumnCount);
				}
				else
				{
					// If the parity is Odd, reverse the UPC barcodes used.
					byte[] reverseBars = {bars[3], bars[2], bars[1], bars[0]};
					this.AddBarsColumns(reverseBars);
					FillBars(reverseBars, false, 0, 1, gridColumnCount);
				}

				columnIndex = this.BarcodeGrid.ColumnsDefinition.Count;
				this.AddText(c.ToString(), gridColumnCount, columnIndex - gridColumnCount, 1, 2);
			}

			gridColumnCount = this.BarcodeGrid.ColumnsDefinition.Count;
			this.AddBarsColumns(this.EanUpcAlgorithm.MiddlePattern);
			FillBars(this.EanUpcAlgorithm.MiddlePattern, false, 0, 2, gridColumnCount);

			// Parse the final 6 digits.
			for (int index = 7; index < 13; index++)
			{
				char c = characters[index];

				gridColumnCount = this.BarcodeGrid.ColumnsDefinition.Count;
				byte[] bars = EanUpcAlgorithm.GetUpcBars(c);
				this.AddBarsColumns(bars);
				FillBars(bars, true, 0, 1, gridColumnCount);

				columnIndex = this.BarcodeGrid.ColumnsDefinition.Count;

				this.AddText(c.ToString(), gridColumnCount, columnIndex - gridColumnCount, 1, 2);
			}

			gridColumnCount = this.BarcodeGrid.ColumnsDefinition.Count;

			//Add the endcode 
			this.AddBarsColumns(this.EanUpcAlgorithm.FinderPattern);
			FillBars(this.EanUpcAlgorithm.FinderPattern, true, 0, 2, gridColumnCount);
			this.AddHorizontalQuietZone(this.RightQuietZoneWidth);
        }

		private void AddBarsEan8(string code)
		{
			char[] characters = code.ToCharArray();

			int gridColumnCount = this.BarcodeGrid.ColumnsDefinition.Count;
			this.AddBarsColumns(this.EanUpcAlgorithm.FinderPattern);
			FillBars(this.EanUpcAlgorithm.FinderPattern, true, 0, 2, gridColumnCount);
			
			int columnIndex;

			// Parse the first 4 digits of the 8 digit code
			for (int index = 0; index < 4; index++)
			{
				gridColumnCount = this.BarcodeGrid.ColumnsDefinition.Count;
				char c = characters[index];
				byte[] bars = EanUpcAlgorithm.GetUpcBars(c);
				this.AddBarsColumns(bars);
				FillBars(bars, false, 0, 1, gridColumnCount);

				columnIndex = this.BarcodeGrid.ColumnsDefinition.Count;
				// Only the first digit's text is kept in TextBlock; it is taken anew on every draw,
				// as the grid was cleared of the previous one.
				if (index == 0)
					this.TextBlock = this.AddText(c.ToString(), gridColumnCount, columnIndex - gridColumnCount, 1, 2);
				else
					this.AddText(c.ToString(), gridColumnCount, columnIndex - gridColumnCount, 1, 2);
			}

			gridColumnCount = this.BarcodeGrid.ColumnsDefinition.Count;

			this.AddBarsColumns(this.EanUpcAlgorithm.MiddlePattern);
			FillBars(this.EanUpcAlgorithm.MiddlePattern, false, 0, 2, gridColumnCount);

			// Parse the rest of the four digits in the rest of the code.
			for (int index = 4; index < 8; index++)
			{
				gridColumnCount = this.BarcodeGrid.ColumnsDefinition.Count;

				char c = characters[index];
				byte[] bars = EanUpcAlgorithm.GetUpcBars(c);
				this.AddBarsColumns(bars);
				FillBars(bars, true, 0, 1, gridColumnCount);

				columnIndex = this.BarcodeGrid.ColumnsDefinition.Count;
				this.AddText(c.ToString(), gridColumnCount, columnIndex - gridColumnCount, 1, 2);
			}

			gridColumnCount = this.BarcodeGrid.ColumnsDefinition.Count;
			this.AddBarsColumns(this.EanUpcAlgorithm.FinderPattern);
			FillBars(this.EanUpcAlgorithm.FinderPattern, true, 0, 2, gridColumnCount);
			this.AddHorizontalQuietZone(this.RightQuietZoneWidth);
        }

		private void AddBarsUpcE(string code)
		{
			char[] characters = code.ToCharArray();

			// True whenever the leading digit is anything but '0'. The test below compares against
			// 1 or 0 depending on this flag, so number system 0 and number system 1 produce
			// mirror-image parity patterns from the same table entry.
			bool numberSystemIsNotZero = characters[0] != '0';

			this.TextBlock = this.AddText(characters[0].ToString(), 0, this.LeftQuietZoneWidth, 1, 2);

			int gridColumnCount = this.BarcodeGrid.ColumnsDefinition.Count;
			// Append the finder pattern
			this.AddBarsColumns(this.EanUpcAlgorithm.FinderPattern);
			FillBars(this.EanUpcAlgorithm.FinderPattern, true, 0, 2, gridColumnCount);
			
			int columnIndex;
			// The parity pattern is chosen by the last character, the check digit. The code has 8
			// characters here, so the loop below draws indices 1 to 6: six data digits, each with
			// its own parity entry.
			byte[] parities = EanUpcAlgorithm.ParityE[characters[characters.Length - 1]];

			for (int index = 1; index < characters.Length - 1; index++)
			{
				gridColumnCount = this.BarcodeGrid.ColumnsDefinition.Count;

				char c = characters[index];

				byte[] bars = EanUpcAlgorithm.GetUpcBars(c);
				if (parities[index - 1] == (numberSystemIsNotZero ? 1 : 0))
				{
					this.AddBarsColumns(bars);
					FillBars(bars, false, 0, 1, gridColumnCount);
				}
				else
				{
					// If the parity is odd, reverse the bars.
					byte[] reverseBars = { bars[3], bars[2], bars[1], bars[0] };

					this.AddBarsColumns(reverseBars);
					FillBars(reverseBars, false, 0, 1, gridColumnCount);
				}

				columnIndex = this.BarcodeGrid.ColumnsDefinition.Count;
				this.AddText(c.ToString(), gridColumnCount, columnIndex - gridColumnCount, 1, 2);
			}

			gridColumnCount = this.BarcodeGrid.ColumnsDefinition.Count;
			// UPC-E has no middle pattern. Its end guard is six single-width elements.
			byte[] endBar = {1, 1, 1, 1, 1, 1 };
			this.AddBarsColumns(endBar);
			FillBars(endBar, false, 0, 2, gridColumnCount);
			gridColumnCount = this.BarcodeGrid.ColumnsDefinition.Count;
			this.AddHorizontalQuietZone(this.RightQuietZoneWidth);
			// Index 7 is the check digit. It always exists, because DrawBarcode rejects any code
			// that is not 8 characters before this is called.
			this.AddText(characters[7].ToString(), gridColumnCount, this.RightQuietZoneWidth, 1, 2);
		}

		/// <summary>
		/// Sets the quiet zone widths for the current code type.
		/// </summary>
		private void SetQuietZonesValues()
		{
			switch (this.CodeType)
			{
				case EanUpcCodeType.Ean13:
					// Need more than the min 9x quiet zone because the TextBlock for the stuck out digit in the
					// left quiet zone has its rightmost part overlapping the barcode symbols. 
					this.LeftQuietZoneWidth = 11;
					this.RightQuietZoneWidth = 7;
					break;
				case EanUpcCodeType.Ean8:
					this.LeftQuietZoneWidth = 7;
					this.RightQuietZoneWidth = 7;
					break;
				case EanUpcCodeType.UpcA: 
					// Need a special value here because the digit in the left hand quiet zone extends into the intro/start
					// symbols.
					this.LeftQuietZoneWidth = 9;
					this.RightQuietZoneWidth = 9;
					break;
				case EanUpcCodeType.UpcE:
				default:
					this.LeftQuietZoneWidth = 9;
					this.RightQuietZoneWidth = 7;
					break;
			}
		}

		#endregion //Private Methods
		#endregion //Methods

		#region Properties

		#region CodeType

		/// <summary>
		/// Identifies the <see cref="XamEanUpcBarcode.CodeType"/> dependency property
		/// </summary>
		public static readonly DependencyProperty CodeTypeProperty = DependencyProperty.Register("CodeType",
			typeof(EanUpcCodeType), typeof(XamEanUpcBarcode), new PropertyMetadata(EanUpcCodeType.UpcA, OnCodeTypeChanged));

		/// <summary>
		/// Gets or sets the EAN/UPC type to encode.
		/// </summary>
		/// <seealso cref="CodeTypeProperty"/>
		public EanUpcCodeType CodeType
		{
			get { return (EanUpcCodeType)this.GetValue(CodeTypeProperty); }
			set { this.SetValue(CodeTypeProperty, value); }
		}

		private static void OnCodeTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((XamEanUpcBarcode)d).OnCodeTypeChanged((EanUpcCodeType)e.OldValue, (EanUpcCodeType)e.NewValue);
		}

		private void OnCodeTypeChanged(EanUpcCodeType oldValue, EanUpcCodeType newValue)
		{
            // Validation lengths, quiet zones and the bar layout all depend on the code type, so
            // the whole barcode is rebuilt.
            this.ArrangeBarcode();
		}

		#endregion //CodeType
		
		#endregion // Properties

        #region Base class overrides

        #region GetDesignTimeFakeData

        /// <summary>
        /// Returns a valid data value associated with the current <see cref="CodeTypeProperty"/> setting.
        /// </summary>
        protected override string GetDesignTimeFakeData()
        {
            // These samples omit the check digit and match the lengths ValidateData accepts for
            // each type.
            switch (this.CodeType)
            {
                case EanUpcCodeType.Ean13:
                    return "123456789012";

                case EanUpcCodeType.Ean8:
                    return "1234567";

                case EanUpcCodeType.UpcE:
                    // The UPC-E sample starts with '0' because 7-digit UPC-E values must.
                    return "0123456";

                default:
                    return "12345678901";
            }
        }

        #endregion //GetDesignTimeFakeData

        #endregion //Base class overrides
    }
}
