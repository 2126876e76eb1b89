using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Infragistics.Controls.Barcodes;
using Infragistics.Windows.Licensing;

namespace Infragistics.Controls.Barcodes
{
	/// <summary>
	/// XamCode128Barcode is the control designed to present Code 128 barcodes.
	/// </summary>
	[UltraLicense("XamCode128Barcode", UltraLicenseAttribute.WpfProductType.Professional)]
	[LicenseProvider(typeof(UltraLicenseProvider))]
	public class XamCode128Barcode : XamGridBarcode
	{
		#region Private Properties
		Code128Algorithm Code128Algorithm
		{
			get;
			set;
		}

		#endregion //Private Properties

		#region Constructor
		/// <summary>
		/// Initializes a new instance of the XamCode128Barcode class.
		/// </summary>
		public XamCode128Barcode()
			: base()
		{
			Code128Algorithm = new Code128Algorithm();

			// Ten modules of blank space on each side of the symbol.
			LeftQuietZoneWidth = 10;
			RightQuietZoneWidth = 10;

			// This default is assigned after the base constructor has already adjusted XDimension
			// to at least one pixel, so that adjustment does not apply to it.
			XDimension = 1.016;
			WidthToHeightRatio = 30d;

			Infragistics.Windows.Utilities.ValidateLicense(typeof(XamCode128Barcode), this);
		}
		#endregion  //Constructor

		#region Base Class Overrides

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

			// Additional validation if code is UCC/EAN
			if (CodeType == Code128CodeType.Ucc)
			{
				// An empty result means the UCC/EAN application identifiers were rejected.
				string verifiedData = Code128Algorithm.VerifyUccValue(data, CodeType);
				if (verifiedData.Length == 0)
					return false;
			}

			// Codes cannot contain more than 48 characters.
			if (data.Length > 48)
				return false;

			return true;
		}
		#endregion //ValidateData

		#region DrawBarcode
		/// <summary>
		/// Draws the barcode.
		/// </summary>
		protected override void DrawBarcode()
		{
			// Row 0 holds the bars with a star height set by the ratio; row 1 is auto-sized for
			// the readable text.
			AddRow(WidthToHeightRatio, GridUnitType.Star);
			AddRow(FontSize + 2 * XDimension, GridUnitType.Auto);

			string verifiedData = Code128Algorithm.VerifyUccValue(Data, CodeType);

			if (string.IsNullOrEmpty(verifiedData))
			{
				string exceptionMessage = string.Format(CultureInfoHelper.CultureToUse, SR.GetString("InvalidAI"));
				ErrorMessage(exceptionMessage);

				ClearBarcodeGrid();
				return;
			}

			string humanReadableText = (CodeType == Code128CodeType.Ucc) ?
				Code128Algorithm.GetHumanReadableUccEan(verifiedData) :
				Code128Algorithm.RemoveFnc1(verifiedData);

			// FNC1 markers are converted into the code characters; the readable text is built
			// separately without them.
			string code = Code128Algorithm.ConvertCode(verifiedData, CodeType == Code128CodeType.Ucc);

			if (code.Length == 0)
			{
				IsValid = false;
				return;
			}

			// The check character is appended before drawing, so the loop below draws it as the
			// last character.
			code = code + Code128Algorithm.GenerateCheckDigit(code);

			AddHorizontalQuietZone(LeftQuietZoneWidth);

			char[] codeCharacters = code.ToCharArray();
			int columnCount = BarcodeGrid.ColumnsDefinition.Count;

			// Each character's columns are added before its bars are filled, because FillBars only
			// paints existing columns; columnCount records where that character starts.
			AddBarsColumns(Code128Algorithm.Code128Chars[codeCharacters[0]]);
			FillBars(Code128Algorithm.Code128Chars[codeCharacters[0]], true, 0, 1, columnCount);

			columnCount = BarcodeGrid.ColumnsDefinition.Count;
			AddBarsColumns(Code128Algorithm.Code128Chars[codeCharacters[1]]);
			FillBars(Code128Algorithm.Code128Chars[codeCharacters[1]], true, 0, 1, columnCount);

			for (int index = 2; index < codeCharacters.Length - 1; index++)
			{
				int charValue = codeCharacters[index];
				columnCount = BarcodeGrid.ColumnsDefinition.Count;
				AddBarsColumns(Code128Algorithm.Code128Chars[charValue]);
				FillBars(Code128Algorithm.Code128Chars[charValue], true, 0, 1, columnCount);
			}

			columnCount = BarcodeGrid.ColumnsDefinition.Count;
			AddBarsColumns(Code128Algorithm.Code128Chars[codeCharacters[codeCharacters.Length - 1]]);
			FillBars(Code128Algorithm.Code128Chars[codeCharacters[codeCharacters.Length - 1]], true, 0, 1, columnCount);

			columnCount = BarcodeGrid.ColumnsDefinition.Count;
			// The stop pattern follows the check character and is not part of the encoded string.
			AddBarsColumns(Code128Algorithm.StopChar);
			FillBars(Code128Algorithm.StopChar, true, 0, 1, columnCount);

			AddHorizontalQuietZone(RightQuietZoneWidth);

			// The text spans only the symbol columns, excluding both quiet zones.
			columnCount = BarcodeGrid.ColumnsDefinition.Count - LeftQuietZoneWidth - RightQuietZoneWidth;
			TextBlock = AddText(humanReadableText, LeftQuietZoneWidth, columnCount, 1, 1);
		}
		#endregion  //DrawBarcode

		#region GetDesignTimeFakeData
		/// <summary>
		/// Gets a representative fake text to display in the design-time mode when the Data property is not set.
		/// </summary>
		/// <returns>Representative fake text.</returns>
		protected override string GetDesignTimeFakeData()
		{
			switch (CodeType)
			{
				case Code128CodeType.Ucc:
					return "(01)12345678901234";
				default:
					return "Code 128";
			}
		}
		#endregion //GetDesignTimeFakeData

		#endregion //Base Class Overrides
		#region Dependency Properties

		#region CodeType

		#region CodeType Property

		/// <summary>
		/// Identifies the <see cref="CodeType"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty CodeTypeProperty = DependencyProperty.Register("CodeType", typeof(Code128CodeType), typeof(XamCode128Barcode), new PropertyMetadata(Code128CodeType.Standard, OnCodeTypeChanged));

		/// <summary>
		/// Gets or sets the type of the Code 128 barcode.
		/// </summary>
		public Code128CodeType CodeType
		{
			get { return (Code128CodeType)GetValue(CodeTypeProperty); }
			set { SetValue(CodeTypeProperty, value); }
		}

		/// <summary>
		/// Callback method invoked when the value for <see cref="CodeTypeProperty"/> changes
		/// </summary>
		/// <param name="d">The <see cref="XamCode128Barcode"/> instance containing the property.</param>
		/// <param name="e">The arguments for the callback.</param>
		static void OnCodeTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((XamCode128Barcode)d).OnCodeTypeChanged((Code128CodeType)e.OldValue, (Code128CodeType)e.NewValue);
		}

		/// <summary>
		/// Called when the CodeTypeProperty is changed
		/// </summary>
		/// <param name="oldValue">Old value of CodeType.</param>
		/// <param name="newValue">New value of CodeType.</param>
		void OnCodeTypeChanged(Code128CodeType oldValue, Code128CodeType newValue)
		{
			ArrangeBarcode();
		}
		#endregion //CodeType Property

		#endregion  //CodeType
		#endregion  //Dependency Properties
	}
}
