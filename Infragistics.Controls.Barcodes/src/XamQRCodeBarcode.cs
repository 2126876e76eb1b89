using System;
using System.Windows;
using Infragistics.Windows.Licensing;
using System.ComponentModel;
namespace Infragistics.Controls.Barcodes
{
	///<summary>
	///A QR code barcode.
	///</summary>
	[UltraLicense("XamQRCodeBarcode", UltraLicenseAttribute.WpfProductType.DataVisualization)]
	[LicenseProvider(typeof(UltraLicenseProvider))]
	public class XamQRCodeBarcode : XamGridBarcode
	{
		public static readonly DependencyProperty ErrorCorrectionLevelProperty =
			DependencyProperty.Register("ErrorCorrectionLevel", typeof(QRCodeErrorCorrectionLevel), typeof(XamQRCodeBarcode), new PropertyMetadata(QRCodeErrorCorrectionLevel.Medium, new PropertyChangedCallback(OnErrorCorrectionLevelChanged)));

		public static readonly DependencyProperty SizeVersionProperty =
			DependencyProperty.Register("SizeVersion", typeof(SizeVersion), typeof(XamQRCodeBarcode), new PropertyMetadata(SizeVersion.Undefined, new PropertyChangedCallback(OnSizeVersionChanged)));

		public static readonly DependencyProperty EncodingModeProperty =
			DependencyProperty.Register("EncodingMode", typeof(EncodingMode), typeof(XamQRCodeBarcode), new PropertyMetadata(EncodingMode.Undefined, new PropertyChangedCallback(OnEncodingModeChanged)));

		public static readonly DependencyProperty EciNumberProperty =
			DependencyProperty.Register("EciNumber", typeof(int), typeof(XamQRCodeBarcode), new PropertyMetadata(-1, new PropertyChangedCallback(OnEciNumberChanged)));

		public static readonly DependencyProperty Fnc1ModeProperty =
			DependencyProperty.Register("Fnc1Mode", typeof(Fnc1Mode), typeof(XamQRCodeBarcode), new PropertyMetadata(Fnc1Mode.None, new PropertyChangedCallback(OnFnc1ModeChanged)));

		public static readonly DependencyProperty ApplicationIndicatorProperty =
			DependencyProperty.Register("ApplicationIndicator", typeof(string), typeof(XamQRCodeBarcode), new PropertyMetadata(string.Empty, new PropertyChangedCallback(OnApplicationIndicatorChanged)));

		private QRCodeAlgorithm QRCodeAlgorithm { get; set; }

		/// <summary>
		/// Initializes a new instance of the <see cref="XamQRCodeBarcode"/> class.
		/// </summary>
		public XamQRCodeBarcode()
		{
			this.QRCodeAlgorithm = new QRCodeAlgorithm();
			this.XDimension = 0.7;
			Infragistics.Windows.Utilities.ValidateLicense(typeof(XamQRCodeBarcode), this);
		}

		/// <summary>
		/// Validates the barcode text.
		/// </summary>
		/// <param name="data">The barcode text.</param>
		/// <returns>
		/// Returns a value indicating the barcode text validity.
		/// </returns>
		protected override bool ValidateData(string data)
		{
			bool result = base.ValidateData(data);
			// The limit table is indexed by encoding mode and error correction level, so both enum
			// values must stay valid indexes; with an undefined mode no length limit is applied
			// here.
			int maxDataLength = this.EncodingMode != EncodingMode.Undefined
				? QRCodeAlgorithm.MaxDataLength[(int)this.EncodingMode][(int)this.ErrorCorrectionLevel]
				: 0;

			if (result && this.EncodingMode != EncodingMode.Undefined && data.Length > maxDataLength)
			{
				result = false;
			}

			return result;
		}

		/// <summary>
		/// Validates the current barcode parameters.
		/// </summary>
		/// <returns>
		/// A value indicating whether the current barcode parameters are valid.
		/// </returns>
		protected override bool ValidateParameters()
		{
			var isValid = base.ValidateParameters();
			// The application indicator is only checked in industry FNC1 mode; in other modes its
			// value is ignored.
			if (this.Fnc1Mode == Fnc1Mode.Industry)
			{
				isValid = isValid && QRCodeAlgorithm.IsApplicationIndicatorValid(this.ApplicationIndicator);
			}

			return isValid && QRCodeAlgorithm.IsEciInRange(this.EciNumber);
		}

		/// <summary>
		/// Draws the barcode.
		/// </summary>
		protected override void DrawBarcode()
		{
			// Four-module quiet zones go around the symbol; the drawing offset of 4 in
			// TransformBitsIntoBars depends on these calls coming first.
			this.AddVerticalQuietZone(4);
			this.AddHorizontalQuietZone(4);

			try
			{
				int[][] matrix = this.QRCodeAlgorithm.EncodeData(
									this.Data,
									this.EciNumber,
									this.SizeVersion,
									this.ErrorCorrectionLevel,
									this.EncodingMode,
									this.Fnc1Mode,
									this.ApplicationIndicator);

				this.TransformBitsIntoBars(matrix);
			}
			catch (ArgumentException ae)
			{
				this.ErrorMessage(ae);
				this.ClearBarcodeGrid();
				return;
			}

			this.AddHorizontalQuietZone(4);
			this.AddVerticalQuietZone(4);
		}

		/// <summary>
		/// Measures the size of the barcode operating under default circumstances.
		/// </summary>
		/// <param name="aspectRatio">The width-to-height aspect ratio of the barcode.</param>
		/// <returns>The calculated barcode size.</returns>
		protected internal override Size CalculateDefaultSize(double aspectRatio)
		{
			if (!this.IsValid)
			{
				return base.CalculateDefaultSize(aspectRatio);
			}

			double barcodeWidth = this.BarcodeGrid.ColumnsDefinition.Count * MeasureHelper.GetXPixels(this.XDimension);
			double barcodeHeight = this.BarcodeGrid.RowsDefinition.Count * MeasureHelper.GetYPixels(this.XDimension);

			// Floored to whole pixels so modules keep an even size.
			return new Size(Math.Floor(barcodeWidth), Math.Floor(barcodeHeight));
		}

		/// <summary>
		/// Calculates the width-to-height ratio of the current <see cref="XamQRCodeBarcode"/> instance.
		/// </summary>
		/// <returns>The width-to-height ratio, which is always 1.</returns>
		protected internal override double CalculateAspectRatio()
		{
			// A QR symbol is square, so the ratio is always 1.
			return 1;
		}

		private void TransformBitsIntoBars(int[][] matrix)
		{
			bool areColumnsAdded = false;

			for (int rowIndex = 0; rowIndex < matrix.Length; rowIndex++)
			{
				this.AddRow(1, GridUnitType.Star);
				if (!areColumnsAdded)
				{
					// The symbol is square, so the column count is taken from the row count.
					for (int colIndex = 0; colIndex < matrix.Length; colIndex++)
					{
						this.AddColumns(1);
					}
					areColumnsAdded = true;
				}
			}

			for (int rowIndex = 0; rowIndex < matrix.Length; rowIndex++)
			{
				for (int colIndex = 0; colIndex < matrix.Length; colIndex++)
				{
					// The matrix is indexed column first, so matrix[colIndex][rowIndex] is the
					// module at that column and row; the offset of 4 skips the quiet zone.
					if (matrix[colIndex][rowIndex] != 0)
					{
						this.FillCell(colIndex + 4, 1, rowIndex + 4, 1, true);
					}
				}
			}
		}

		/// <summary>
		/// Gets a fake data, showing a basic usage of the specified symbology.
		/// </summary>
		/// <returns>return a fake data.</returns>
		protected override string GetDesignTimeFakeData()
		{
			switch (this.EncodingMode)
			{
				case EncodingMode.Numeric:
					return "01234567";
				case EncodingMode.Alphanumeric:
					return "HTTP://BARCODE.EXAMPLE";
				default:
					return "http://barcode.example";
			}
		}

		/// <summary>
		/// Gets or sets the error correction level.
		/// </summary>
		public QRCodeErrorCorrectionLevel ErrorCorrectionLevel
		{
			get { return (QRCodeErrorCorrectionLevel)this.GetValue(XamQRCodeBarcode.ErrorCorrectionLevelProperty); }
			set { this.SetValue(XamQRCodeBarcode.ErrorCorrectionLevelProperty, value); }
		}

		private static void OnErrorCorrectionLevelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((XamQRCodeBarcode)d).OnErrorCorrectionLevelChanged((QRCodeErrorCorrectionLevel)e.OldValue, (QRCodeErrorCorrectionLevel)e.NewValue);
		}

		private void OnErrorCorrectionLevelChanged(QRCodeErrorCorrectionLevel oldValue, QRCodeErrorCorrectionLevel newValue)
		{
			this.ArrangeBarcode();
		}

		/// <summary>
		/// Gets or sets the size version of the symbol.
		/// </summary>
		public SizeVersion SizeVersion
		{
			get { return (SizeVersion)this.GetValue(XamQRCodeBarcode.SizeVersionProperty); }
			set { this.SetValue(XamQRCodeBarcode.SizeVersionProperty, value); }
		}

		private static void OnSizeVersionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((XamQRCodeBarcode)d).OnSizeVersionChanged((SizeVersion)e.OldValue, (SizeVersion)e.NewValue);
		}

		private void OnSizeVersionChanged(SizeVersion oldValue, SizeVersion newValue)
		{
			this.ArrangeBarcode();
		}

		/// <summary>
		/// Gets or sets the mode of encoding to use for the barcode.
		/// </summary>
		public EncodingMode EncodingMode
		{
			get { return (EncodingMode)this.GetValue(XamQRCodeBarcode.EncodingModeProperty); }
			set { this.SetValue(XamQRCodeBarcode.EncodingModeProperty, value); }
		}

		private static void OnEncodingModeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((XamQRCodeBarcode)d).OnEncodingModeChanged((EncodingMode)e.OldValue, (EncodingMode)e.NewValue);
		}

		private void OnEncodingModeChanged(EncodingMode oldValue, EncodingMode newValue)
		{
			this.ArrangeBarcode();
		}

		/// <summary>
		/// Gets or sets the Extended Channel Interpretation number.
		/// </summary>
		public int EciNumber
		{
			get { return (int)this.GetValue(XamQRCodeBarcode.EciNumberProperty); }
			set { this.SetValue(XamQRCodeBarcode.EciNumberProperty, value); }
		}

		private static void OnEciNumberChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((XamQRCodeBarcode)d).OnEciNumberChanged((int)e.OldValue, (int)e.NewValue);
		}

		private void OnEciNumberChanged(int oldValue, int newValue)
		{
			// The callback only acts on a real change. The default of -1 is outside the 0 to
			// 999999 range that the error message shows.
			if (newValue != oldValue)
			{
				if (!QRCodeAlgorithm.IsEciInRange(newValue))
				{
					string exceptionMessage = string.Format(
						CultureInfoHelper.CultureToUse,
						SR.GetString("InvalidPropertyValue"),
						"EciNumber",
						0.ToString(CultureInfoHelper.CultureToUse).PadLeft(6, '0'),
						999999.ToString(CultureInfoHelper.CultureToUse));

					Exception ae = new ArgumentException(exceptionMessage);
					this.ErrorMessage(ae);
					this.ClearBarcodeGrid();
					return;
				}

				this.ArrangeBarcode();
			}
		}

		/// <summary>
		/// Gets or sets the FNC1 mode.
		/// </summary>
		public Fnc1Mode Fnc1Mode
		{
			get { return (Fnc1Mode)this.GetValue(XamQRCodeBarcode.Fnc1ModeProperty); }
			set { this.SetValue(XamQRCodeBarcode.Fnc1ModeProperty, value); }
		}

		private static void OnFnc1ModeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((XamQRCodeBarcode)d).OnFnc1ModeChanged((Fnc1Mode)e.OldValue, (Fnc1Mode)e.NewValue);
		}

		private void OnFnc1ModeChanged(Fnc1Mode oldValue, Fnc1Mode newValue)
		{
			this.ArrangeBarcode();
		}

		/// <summary>
		/// Gets or sets the application indicator used with the industry FNC1 mode.
		/// </summary>
		public string ApplicationIndicator
		{
			get { return (string)this.GetValue(XamQRCodeBarcode.ApplicationIndicatorProperty); }
			set { this.SetValue(XamQRCodeBarcode.ApplicationIndicatorProperty, value); }
		}

		private static void OnApplicationIndicatorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((XamQRCodeBarcode)d).OnApplicationIndicatorChanged((string)e.OldValue, (string)e.NewValue);
		}

		private void OnApplicationIndicatorChanged(string oldValue, string newValue)
		{
			// An empty or null indicator is allowed here; in industry mode it is still checked in
			// ValidateParameters.
			if (!string.IsNullOrEmpty(newValue) && !QRCodeAlgorithm.IsApplicationIndicatorValid(newValue))
			{
				string exceptionMessage = string.Format(
					CultureInfoHelper.CultureToUse,
					SR.GetString("InvalidPropertyValue"),
					"ApplicationIndicator",
					"{a-z, A-Z, 00",
					"99}");

				Exception ae = new ArgumentException(exceptionMessage);
				this.ErrorMessage(ae);
				this.ClearBarcodeGrid();
				return;
			}

			this.ArrangeBarcode();
		}
	}
}
