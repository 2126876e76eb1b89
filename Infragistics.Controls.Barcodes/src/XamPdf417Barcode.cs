using System;
using System.Linq;
using System.Text;
using System.Windows;
using Infragistics.Windows.Licensing;
using System.ComponentModel;
namespace Infragistics.Controls.Barcodes
{
	///<summary>
	///A Pdf 417 barcode.
	///</summary>
	/// <remarks>
	/// <p>
	/// A Pdf 417 barcode. The Pdf 417 symbology is a 2D stacked barcode.
	/// Consisting of strings of symbols tied together this stacked symbology offers high data capacity.
	/// The Pdf 417 barcode also has the benefit of being a security symbology that throws an error whenever a symbol in a string is scanned incorrectly.
	/// As a fourth optional wide bar dimension, clusters are used to decode symbols. Clusters represent six bars and six spaces, each of which can be
	/// two, three, or four modules wide. Of the 29,155 possible clusters, 2,787 possible symbol characters are defined. Symbols are made from 4 clusters and
	/// therefore contain four or eight bars and four or eight spaces.
	/// </p>
	/// <p>
	/// A Pdf 417 barcode can be one- or two-dimensional.
	/// Three basic components describe the Pdf 417 barcode: The quiet zone, Start, Stop and Left and Right Row Indicators.
	/// The quiet zone defines the outer horizontal and vertical blank space around the barcode.
	/// Surrounding the start and stop symbol characters are row indicator symbol characters. Two row indicator symbol characters precede the Start symbol
	/// character, and two another row indicator symbol character bracket the Stop symbol character.
	/// </p>
	/// </remarks>
	[UltraLicense("XamPdf417Barcode", UltraLicenseAttribute.WpfProductType.DataVisualization)]
	[LicenseProvider(typeof(UltraLicenseProvider))]
	public class XamPdf417Barcode : XamGridBarcode
	{
		public static readonly DependencyProperty RowsProperty =
			DependencyProperty.Register("Rows", typeof(int?), typeof(XamPdf417Barcode), new PropertyMetadata(null, new PropertyChangedCallback(OnRowsChanged)));

		public static readonly DependencyProperty ColumnsProperty =
			DependencyProperty.Register("Columns", typeof(int?), typeof(XamPdf417Barcode), new PropertyMetadata(null, new PropertyChangedCallback(OnColumnsChanged)));

		public static readonly DependencyProperty ErrorCorrectionLevelProperty =
			DependencyProperty.Register("ErrorCorrectionLevel", typeof(Pdf417ErrorCorrectionLevel), typeof(XamPdf417Barcode), new PropertyMetadata(Pdf417ErrorCorrectionLevel.Level0, new PropertyChangedCallback(OnErrorCorrectionLevelChanged)));

		public static readonly DependencyProperty AspectRatioProperty = 
			DependencyProperty.Register("AspectRatio", typeof(double?), typeof(XamPdf417Barcode), new PropertyMetadata(null, new PropertyChangedCallback(OnAspectRatioChanged)));

		public static readonly DependencyProperty UseMinimumErrorCorrectionLevelProperty =
			DependencyProperty.Register("UseMinimumErrorCorrectionLevel", typeof(bool), typeof(XamPdf417Barcode), new PropertyMetadata(true, new PropertyChangedCallback(OnUseMinimumErrorCorrectionLevelChanged)));

		public static readonly DependencyProperty EncodingModeProperty =
			DependencyProperty.Register("EncodingMode", typeof(CompactionMode), typeof(XamPdf417Barcode), new PropertyMetadata(CompactionMode.Unspecified, new PropertyChangedCallback(OnEncodingModeChanged)));

		private bool areColumnsAdded;

		private Pdf417Algorithm Pdf417Algorithm { get; set; }

		#region Custom Command Parameters

		/// <summary>
		/// Gets or sets the number of rows.
		/// </summary>
		/// <value>The rows.</value>
		public int? Rows
		{
			get { return (int?)this.GetValue(XamPdf417Barcode.RowsProperty); }
			set { this.SetValue(XamPdf417Barcode.RowsProperty, value); }
		}

		private static void OnRowsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((XamPdf417Barcode)d).OnRowsChanged((int?)e.OldValue, (int?)e.NewValue);
		}

		private void OnRowsChanged(int? oldValue, int? newValue)
		{
			if (newValue != null)
			{
				// Invalid values are reported through ErrorMessage and the grid is cleared instead
				// of throwing, so a bad binding leaves an empty control rather than an exception.
				if (!Pdf417Algorithm.IsRowInRange(newValue.Value))
				{
					string exceptionMessage = string.Format(
						CultureInfoHelper.CultureToUse,
						SR.GetString("InvalidPropertyValue"),
						"Rows",
						Pdf417Algorithm.MinRows.ToString(CultureInfoHelper.CultureToUse),
						Pdf417Algorithm.MaxRows.ToString(CultureInfoHelper.CultureToUse));

					Exception ae = new ArgumentException(exceptionMessage);
					this.ErrorMessage(ae);
					this.ClearBarcodeGrid();
					return;
				}

				var columns = this.Columns;
				if (columns.HasValue)
				{
					// 928 is the largest number of codewords a symbol can hold, so rows × columns
					// above it is rejected; for example 90 rows × 11 columns = 990 fails.
					int totalNumberOfCodewords = columns.Value * newValue.Value;
					if (totalNumberOfCodewords > 928)
					{
						string exceptionMessage = string.Format(
						CultureInfoHelper.CultureToUse,
						SR.GetString("PDF417InvalidRowsColumnsCombination"),
						newValue.Value.ToString(CultureInfoHelper.CultureToUse),
						Columns.Value.ToString(CultureInfoHelper.CultureToUse));

						Exception ae = new ArgumentException(exceptionMessage);
						this.ErrorMessage(ae);
						this.ClearBarcodeGrid();
						return;
					}
				}
			}

			this.ArrangeBarcode();
		}

		/// <summary>
		/// Gets or sets the number of columns.
		/// </summary>
		/// <value>The columns count.</value>
		public int? Columns
		{
			get { return (int?)this.GetValue(XamPdf417Barcode.ColumnsProperty); }
			set { this.SetValue(XamPdf417Barcode.ColumnsProperty, value); }
		}

		private static void OnColumnsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((XamPdf417Barcode)d).OnColumnsChanged((int?)e.OldValue, (int?)e.NewValue);
		}

		private void OnColumnsChanged(int? oldValue, int? newValue)
		{
			if (newValue != null)
			{
				if (!Pdf417Algorithm.IsColumnInRange(newValue.Value))
				{
					string exceptionMessage = string.Format(
						CultureInfoHelper.CultureToUse,
						SR.GetString("InvalidPropertyValue"),
						"Columns",
						Pdf417Algorithm.MinColumns.ToString(CultureInfoHelper.CultureToUse),
						Pdf417Algorithm.MaxColumns.ToString(CultureInfoHelper.CultureToUse));

					Exception ae = new ArgumentException(exceptionMessage);
					this.ErrorMessage(ae);
					this.ClearBarcodeGrid();
					return;
				}

				var rows = this.Rows;
				if (rows.HasValue)
				{
					// Same 928 limit as in OnRowsChanged, checked from the other side so the order
					// in which Rows and Columns are set does not matter.
					int totalNumberOfCodewords = (int)this.Rows * newValue.Value;
					if (totalNumberOfCodewords > 928)
					{
						string exceptionMessage = string.Format(
						CultureInfoHelper.CultureToUse,
						SR.GetString("PDF417InvalidRowsColumnsCombination"),
						Rows.Value.ToString(CultureInfoHelper.CultureToUse),
						newValue.Value.ToString(CultureInfoHelper.CultureToUse));

						Exception ae = new ArgumentException(exceptionMessage);
						this.ErrorMessage(ae);
						this.ClearBarcodeGrid();
						return;
					}
				}
			}

			this.ArrangeBarcode();
		}

		/// <summary>
		/// Gets or sets the error correction level.
		/// </summary>
		/// <value>The error correction.</value>
		public Pdf417ErrorCorrectionLevel ErrorCorrectionLevel
		{
			get { return (Pdf417ErrorCorrectionLevel)this.GetValue(XamPdf417Barcode.ErrorCorrectionLevelProperty); }
			set { this.SetValue(XamPdf417Barcode.ErrorCorrectionLevelProperty, value); }
		}

		private static void OnErrorCorrectionLevelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((XamPdf417Barcode)d).OnErrorCorrectionLevelChanged((Pdf417ErrorCorrectionLevel)e.OldValue, (Pdf417ErrorCorrectionLevel)e.NewValue);
		}

		private void OnErrorCorrectionLevelChanged(Pdf417ErrorCorrectionLevel oldValue, Pdf417ErrorCorrectionLevel newValue)
		{
			this.ArrangeBarcode();
		}

		/// <summary>
		/// Gets or sets the ratio of the height of the barcode to its width.
		/// The value of this property should be in the following range - 0.001 - 1000.
		/// The aspect ratio is only applied when neither Rows nor Columns is set.
		/// If an exact number of rows are required for the barcode the Rows property can be fixed to an exact number.
		/// </summary>
		/// <value>The aspect ratio.</value>
		public double? AspectRatio
		{
			get { return (double?)this.GetValue(XamPdf417Barcode.AspectRatioProperty); }
			set { this.SetValue(XamPdf417Barcode.AspectRatioProperty, value); }
		}

		private static void OnAspectRatioChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((XamPdf417Barcode)d).OnAspectRatioChanged((double?)e.OldValue, (double?)e.NewValue);
		}

		private void OnAspectRatioChanged(double? oldValue, double? newValue)
		{
			if (newValue != null)
			{
				// Null means the aspect ratio is not used; only a set value is range-checked.
				if (newValue < Pdf417Algorithm.MinAspectRatio || newValue > Pdf417Algorithm.MaxAspectRatio)
				{
					string exceptionMessage = string.Format(
						CultureInfoHelper.CultureToUse,
						SR.GetString("InvalidPropertyValue"),
						"AspectRatio",
						Pdf417Algorithm.MinAspectRatio.ToString(CultureInfoHelper.CultureToUse),
						Pdf417Algorithm.MaxAspectRatio.ToString(CultureInfoHelper.CultureToUse));

					Exception ae = new ArgumentException(exceptionMessage);
					this.ErrorMessage(ae);
					this.ClearBarcodeGrid();

					return;
				}
			}

			this.ArrangeBarcode();
		}
		/// <summary>
		/// Gets or sets a value indicating whether equality of the error correction level parameter (Security in the codewords is an index to the number of codeword added to the data to provide error correction).
		/// and the number of data codewords it not a must.
		/// </summary>
		/// <value><c>true</c> if use the minimum error correction level should be used; otherwise, <c>false</c>.</value>
		public bool UseMinimumErrorCorrectionLevel
		{
			get { return (bool)this.GetValue(XamPdf417Barcode.UseMinimumErrorCorrectionLevelProperty); }
			set { this.SetValue(XamPdf417Barcode.UseMinimumErrorCorrectionLevelProperty, value); }
		}

		private static void OnUseMinimumErrorCorrectionLevelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((XamPdf417Barcode)d).OnUseMinimumErrorCorrectionLevelChanged((bool)e.OldValue, (bool)e.NewValue);
		}

		private void OnUseMinimumErrorCorrectionLevelChanged(bool oldValue, bool newValue)
		{
			this.ArrangeBarcode();
		}

		/// <summary>
		/// Gets or sets the mode of encoding to use for the barcode.
		/// @See <see cref="Infragistics.Controls.Barcodes.CompactionMode"/>
		/// </summary>
		public CompactionMode EncodingMode
		{
			get { return (CompactionMode)this.GetValue(XamPdf417Barcode.EncodingModeProperty); }
			set { this.SetValue(XamPdf417Barcode.EncodingModeProperty, value); }
		}

        private static void OnEncodingModeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((XamPdf417Barcode)d).OnEncodingModeChanged((CompactionMode)e.OldValue, (CompactionMode)e.NewValue);
        }

        private void OnEncodingModeChanged(CompactionMode oldValue, CompactionMode newValue)
        {
            this.ArrangeBarcode();
        }

		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="XamPdf417Barcode"/> class.
		/// </summary>
		public XamPdf417Barcode()
		{
			this.Pdf417Algorithm = new Pdf417Algorithm();
			this.XDimension = 0.33;

			double offset = 1d;

			// The module width must be at least one device pixel. If 0.33 mm is narrower, it grows
			// by 0.01 steps of the converted offset until one module covers a full pixel.
			while (MeasureHelper.GetXPixels(this.XDimension) < 1)
			{
				this.XDimension = Math.Round(MeasureHelper.GetXMilimeters(offset), 3);
				offset += 0.01;
			}

			// Row height follows module width, so both setters below keep YDimension equal to
			// WidthToHeightRatio × XDimension.
			this.Pdf417Algorithm.YDimension = this.WidthToHeightRatio * this.XDimension;
			Infragistics.Windows.Utilities.ValidateLicense(typeof(XamPdf417Barcode), this);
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
			if (!result || !IsDataSupported(data))
			{
				return false;
			}
			// Error correction codewords reduce the room for data out of the 925 usable codewords;
			// for example with 16 of them 909 remain, allowing 1088 bytes, 2663 digits or 1818
			// text characters.
			int errorCorrectionCodewordCount = Pdf417Algorithm.GetErrorCorrectionCodewordCount((int)this.ErrorCorrectionLevel);
			int adjustedMaxCharacters = 925 - errorCorrectionCodewordCount;
			int maxCharacters = 0;

			switch (EncodingMode)
			{
				case CompactionMode.Byte:
					maxCharacters = (int)Math.Floor(adjustedMaxCharacters * 1.2 - 2);
					break;
				case CompactionMode.Numeric:
					maxCharacters = (int)Math.Floor(adjustedMaxCharacters * 2.93);
					break;
				case CompactionMode.Text:
					maxCharacters = adjustedMaxCharacters * 2;
					break;
				case CompactionMode.Unspecified:
				default:
					maxCharacters = 5420; //out of barcode spec, this is our internal assumption for max data length
					break;
			}
			if (data.Length > maxCharacters || !result)
			{
				return false;
			}
			else
			{
				return true;
			}
		}

		private static bool IsDataSupported(string text)
		{
			char[] chars = text.ToCharArray();
			foreach (var ch in chars)
			{
				// Only chars below 256 are accepted, so each char fits in one byte.
				if (ch >= 256) 
				{
					return false;
				}
			}

			return true;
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
			if (this.Columns != null)
			{
				isValid = isValid && Pdf417Algorithm.IsColumnInRange(this.Columns.Value);
			}

			if (this.Rows != null)
			{
				isValid = isValid && Pdf417Algorithm.IsRowInRange(this.Rows.Value);
			}

			if (this.Rows != null && this.Columns != null)
			{
				// Same 928 codeword limit as the property callbacks, so a value that got through
				// unchecked still fails validation.
				var totalNumberOfCodewords = (int)this.Rows * this.Columns;
				if (totalNumberOfCodewords > 928)
				{
					isValid = false;
				}
			}

			if (this.AspectRatio != null)
			{
				isValid = isValid && Pdf417Algorithm.IsAspectRatioValid((double)this.AspectRatio);
			}

			return isValid;
		}

		/// <summary>
		/// Draws the barcode.
		/// </summary>
		protected override void DrawBarcode()
		{
			try
			{
				var errorCorrectionLevel = ErrorCorrectionLevel;
				// The algorithm may raise the error correction level when
				// UseMinimumErrorCorrectionLevel is set, so it is passed by ref and the new level
				// is written back.
				var msg = this.Pdf417Algorithm.GenerateBarcodeMsg(
									this.Data,
									this.EncodingMode,
									ref errorCorrectionLevel,
									this.UseMinimumErrorCorrectionLevel,
									this.Columns,
									this.Rows,
									this.AspectRatio,
									this.XDimension);

				if (!string.IsNullOrEmpty(msg))
				{
					if (errorCorrectionLevel != this.ErrorCorrectionLevel)
					{
						// Setting the property triggers ArrangeBarcode again through its callback;
						// the write is skipped when unchanged so drawing does not recurse.
						this.ErrorCorrectionLevel = errorCorrectionLevel;
					}

					this.DrawBarcodeMatrix(msg);
				}
			}
			catch (ArgumentException ae)
			{
				this.ErrorMessage(ae);
				this.ClearBarcodeGrid();
			}
		}

		/// <summary>
		/// Gets a fake data, showing a baisc usage of the specified symbology.
		/// </summary>
		/// <returns>return a fake data.</returns>
		protected override string GetDesignTimeFakeData()
		{
			return "Pdf 417";
		}

		/// <summary>
		/// Calculates the width-to-height ratio of the current <see cref="XamPdf417Barcode"/> instance.
		/// </summary>
		/// <returns>The calculated width-to-height ratio.</returns>
		protected internal override double CalculateAspectRatio()
		{
			if (!this.IsValid)
			{
				return base.CalculateAspectRatio();
			}

			if (this.BarcodeGrid.RowsDefinition.Count != 0)
			{
				// An aspect ratio applies only when neither Rows nor Columns is set; it is height
				// over width, so its inverse gives width to height.
				if (this.AspectRatio != null && this.Rows == null && this.Columns == null)
				{
					return 1 / (double)this.AspectRatio;
				}
				else
				{
					return (double)this.BarcodeGrid.ColumnsDefinition.Count / (double)this.BarcodeGrid.RowsDefinition.Count;
				}
			}
			else
			{
				// With no rows drawn yet, a width twice the height is assumed.
				return 0.5;
			}
		}

		/// <summary>
		/// Measures the height of the barcode operating under default circumstances.
		/// </summary>
		/// <param name="aspectRatio">The width-to-height aspect ratio of the barcode.</param>
		/// <returns>The calculated barcode height.</returns>
		protected internal override Size CalculateDefaultSize(double aspectRatio)
		{
			if (!this.IsValid)
			{
				return base.CalculateDefaultSize(aspectRatio);
			}

			double barcodeWidth = this.BarcodeGrid.ColumnsDefinition.Count * MeasureHelper.GetXPixels(this.XDimension);
			double barcodeHeight = this.BarcodeGrid.RowsDefinition.Count * MeasureHelper.GetYPixels(this.Pdf417Algorithm.YDimension);

			if (this.AspectRatio != null && this.Rows == null && this.Columns == null)
			{
				// When only an aspect ratio is set, the height is taken from the width rather than
				// from the row count.
				barcodeHeight = barcodeWidth * (double)this.AspectRatio;
			}

			return new Size(barcodeWidth, barcodeHeight);
		}

		internal override void OnWidthToHeightRatioChanged(double oldValue, double newValue)
		{
			// The null check is needed because this can run while the base constructor is setting
			// XDimension, before Pdf417Algorithm is assigned.
			if (newValue > 0 && this.Pdf417Algorithm != null)
			{
				this.Pdf417Algorithm.YDimension = newValue * this.XDimension;
			}
			base.OnWidthToHeightRatioChanged(oldValue, newValue);
		}

		internal override void OnXDimensionChanged(double oldValue, double newValue)
		{
			if (newValue > 0 && this.Pdf417Algorithm != null)
			{
				this.Pdf417Algorithm.YDimension = this.WidthToHeightRatio * newValue;
			}
			base.OnXDimensionChanged(oldValue, newValue);
		}

		#region private methods

		private void DrawBarcodeMatrix(string msg)
		{
			// The quiet zones are added before and after the symbol so it is framed by two modules
			// on every side; the order of these calls sets the cell offset of 2 used when drawing.
			this.AddVerticalQuietZone(2);
			this.AddHorizontalQuietZone(2);

			this.EncodeCodewordsIntoBars(msg);

			this.AddHorizontalQuietZone(2);
			this.AddVerticalQuietZone(2);
		}

		private void EncodeCodewordsIntoBars(string codewords)
		{
			int codewordIndex = 0;
			int errorCorrectionLevel = (int)this.ErrorCorrectionLevel;

			areColumnsAdded = false;

			// Grid rows and columns are all defined before any cell is filled, and the column
			// layout is added only once because it is the same for every row.
			for (int rowIndex = 0; rowIndex < this.Pdf417Algorithm.CodeRowsNumber; rowIndex++)
			{
				this.AddRow(1, GridUnitType.Star);
				if (!areColumnsAdded)
				{
					this.AddColumns(Pdf417Algorithm.STARTPATTERN_LENGTH); // start pattern is 17 pixels
					this.AddColumns(Pdf417Algorithm.LEFTROWINDICATOR_LENGTH); // left row indicator has 17 pixels
					for (int colIndex = 0; colIndex < this.Pdf417Algorithm.CodeColumnsNumber; colIndex++)
					{
						this.AddColumns(17); 
					}
					// The right row indicator and the stop pattern close every row, so the grid
					// width is 17 + 17 + 17 per data column + 17 + 18 modules; for 3 data columns
					// that is 120 columns before the quiet zones.
					this.AddColumns(17); // right row indicator is 17 pixels
					this.AddColumns(18); // stop pattern is 18 pixels
					areColumnsAdded = true;
				}
			}

			for (int rowIndex = 0; rowIndex < this.Pdf417Algorithm.CodeRowsNumber; rowIndex++)
			{//Realize rows
				// Rows cycle through three clusters, so row 4 uses cluster 1 and row 5 cluster 2;
				// the row indicator values below depend on that cluster number.
				int clusterIndex = rowIndex % 3;
				var currentCluster = Pdf417Algorithm.Clusters[clusterIndex];
				int leftCodeWordIndex;
				int rightCodeWordIndex;

				switch (clusterIndex)
				{
					case 0:
						// Each group of three rows advances the indicator value by 30. Cluster 0
						// carries (rows - 1) / 3 on the left and columns - 1 on the right; with 10
						// rows, 4 columns and row 3 that gives 30 + 3 = 33 and 30 + 3 = 33.
						leftCodeWordIndex = 30 * (rowIndex / 3) + (this.Pdf417Algorithm.CodeRowsNumber - 1) / 3;
						rightCodeWordIndex = (30 * (rowIndex / 3)) + this.Pdf417Algorithm.CodeColumnsNumber - 1;
						break;
					case 1:
						// Cluster 1 carries on the left the error correction level times 3 plus
						// (rows - 1) % 3, and on the right the row count term used by cluster 0.
						leftCodeWordIndex = (30 * (rowIndex / 3)) + errorCorrectionLevel * 3 + (this.Pdf417Algorithm.CodeRowsNumber - 1) % 3;
						rightCodeWordIndex = (30 * (rowIndex / 3)) + (this.Pdf417Algorithm.CodeRowsNumber - 1) / 3;
						break;
					case 2:
					default:
						// Cluster 2 swaps the two values of cluster 0 and cluster 1: the column
						// count term goes left and the error correction term goes right.
						leftCodeWordIndex = (30 * (rowIndex / 3)) + this.Pdf417Algorithm.CodeColumnsNumber - 1;
						rightCodeWordIndex = (30 * (rowIndex / 3)) + errorCorrectionLevel * 3 + (this.Pdf417Algorithm.CodeRowsNumber - 1) % 3;
						break;
				}


				// Drawing starts at column 2 and row rowIndex + 2 to skip the two-module quiet
				// zones added before this method.
				int column = 2;
				EncodeChar(Pdf417Algorithm.STARTPATTERN_TOP_BOTTOM, Pdf417Algorithm.STARTPATTERN_LENGTH, rowIndex + 2, column);
				column += Pdf417Algorithm.STARTPATTERN_LENGTH;
				EncodeChar(currentCluster[leftCodeWordIndex], Pdf417Algorithm.LEFTROWINDICATOR_LENGTH, rowIndex + 2, column);
				column += Pdf417Algorithm.LEFTROWINDICATOR_LENGTH;

				for (int colIndex = 0; colIndex < this.Pdf417Algorithm.CodeColumnsNumber; colIndex++)
				{
					// Each char of the message is a codeword index into the row's cluster table,
					// consumed row by row, left to right; the message must hold rows × columns
					// codewords.
					EncodeChar(currentCluster[codewords[codewordIndex++]], 17, rowIndex + 2, column);
					column += 17;
				}
					
				EncodeChar(currentCluster[rightCodeWordIndex], 17, rowIndex + 2, column);
				column += 17;

				EncodeChar(Pdf417Algorithm.STOPPATTERN_TOP_BOTTOM, 18, rowIndex + 2, column);
			}
		}

		private void EncodeChar(int pattern, int len, int startRow, int startColumn)
		{
			// Shift binds tighter than minus, so this is 1 << (len - 1): the mask starts at the
			// leftmost module of the pattern, bit 16 for a 17-module character.
			int bitmask = 1 << len - 1;
			bool black = ((pattern & bitmask) != 0);
			bool isBlack = ((pattern & bitmask) != 0);
			bool toColor;
              
            // Starts true so the first module never counts as a colour change; a run only ends
            // when the next module differs.
            bool previousToColor = !(isBlack ^ black);
			int runLength = 0;
            
			for (int x = 0; x < len;  ++x)
			{
				isBlack = ((pattern & bitmask) != 0);
				toColor = !(isBlack ^ black);
				// A colour change closes the current run: it is filled as one cell spanning runLength
				// modules, ending just before module x, and a new run of length 1 begins at x.
				if (toColor != previousToColor)
				{
					this.FillCell(startColumn + x - runLength, runLength, startRow, 1, previousToColor);
					runLength = 1;
				}
				else
				{
					runLength++;
				}

				bitmask >>= 1;	
				previousToColor = toColor;
			}
			// The last run is never closed inside the loop, so it is filled here; it covers the
			// final runLength modules ending at startColumn + len.
			if (runLength > 0)
			{
				this.FillCell(startColumn + len - runLength, runLength, startRow, 1, previousToColor);
			}
		}
		#endregion
	}
}
