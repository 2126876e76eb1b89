using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;
using Infragistics.Controls.Barcodes;
using Int = System.Int32;
using Double = System.Double;
using String = System.String;
using UInt = System.UInt32;
using Bool = System.Boolean;

namespace Infragistics.Controls.Barcodes
{
	/// <summary>
	/// XamGridBarcode is a base class for grid barcodes (Code 128 and Code 39).
	/// </summary>
	public abstract class XamGridBarcode : XamBarcode
	{
		#region Private Members
		internal const string BarcodeGridName = "BarcodeGrid";

		/// <summary>
		/// Starts true so the first ArrangeBarcode call may draw; it is cleared while drawing and
		/// set again afterwards, which keeps a re-entrant ArrangeBarcode from starting a second
		/// draw.
		/// </summary>
		bool _isSymbolGenerated = true;

		int _leftQuietZoneWidth;

		int _rightQuietZoneWidth;
		#endregion //Private Members

		#region Constructor
		/// <summary>
		/// Initializes a new instance of the XamGridBarcode class.
		/// </summary>
		protected XamGridBarcode()
			: base()
		{
			DefaultStyleKey = typeof(XamGridBarcode);
			BarcodeAlgorithm = new BarcodeAlgorithm();

            // The loop starts from one pixel and grows by a hundredth of a pixel until the X
            // dimension maps to at least one device pixel, rounded to three decimals in
            // millimetres, so a narrow bar never renders below a whole pixel.
            Double width = 1d;

            while (MeasureHelper.GetXPixels(XDimension) < 1d)
            {
                XDimension = Math.Round(MeasureHelper.GetXMilimeters(width), 3);
                width += .01;
            }
        }
		#endregion //Constructor

		#region Base class overrides

		#region ValidateParameters

		/// <summary>
		/// Validates the parameters.
		/// </summary>
		/// <returns>True if parameters are valid. Otherwise false.</returns>
		protected override bool ValidateParameters()
		{
			// A width-to-height ratio of zero or less and an X dimension outside 0.01 to 100
			// millimetres are rejected here, matching the ranges the property callbacks report.
			if (!base.ValidateParameters())
				return false;

			if (WidthToHeightRatio <= 0)
				return false;

			if (XDimension < 0.01 || XDimension > 100)
				return false;

			return true;
		}

		#endregion //ValidateParameters

		#region OnApplyTemplate

		/// <summary>
		/// Called when the control template is applied. Locates the barcode grid in the template and arranges the barcode.
		/// </summary>
		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();

			BarcodeGrid = GetTemplateChild(BarcodeGridName) as BarcodeGrid;

			if (null != BarcodeGrid)
			{
				BarcodeGrid.Barcode = this;
				BarcodeGrid.SetBinding(Panel.BackgroundProperty, new Binding("Background") { Source = this });
				BarcodeGrid.VerticalAlignment = VerticalAlignment.Center;
				BarcodeGrid.HorizontalAlignment = HorizontalAlignment.Center;
			}

			ArrangeBarcode();
		} 
		#endregion // OnApplyTemplate

		#region ArrangeOverride

		/// <summary>
		/// Positions child elements and determines a size for a <see cref="T:System.Windows.FrameworkElement"/> derived class.
		/// </summary>
		/// <param name="finalSize">The final area within the parent that this object should use to arrange itself and its children.</param>
		/// <returns>The actual size that is used after the element is arranged in layout.</returns>
		protected override Size ArrangeOverride(Size finalSize)
		{
			Size result = base.ArrangeOverride(finalSize);

			// A zero or negative arrange area, or a template without the grid part, leaves the grid
			// unarranged, so no clip is set for it.
			if (finalSize.Width <= 0 || finalSize.Height <= 0 || null == BarcodeGrid)
				return result;

			// The grid is placed at its own desired size rather than finalSize; the offset only
			// centres or aligns it inside the control.
			Size desiredSize = BarcodeGrid.DesiredSize;

			if (BarsFillMode == BarsFillMode.EnsureEqualSize)
			{
				// When EnsureEqualSize cannot fit whole-pixel bars, arranging stops before the
				// grid is positioned and an error is shown instead.
				if (!AreEnsureEqualSizeValidSettings(finalSize))
					return result;
			}

			Point offset = CalculateOffset(finalSize, desiredSize);

			BarcodeGrid.Arrange(new Rect(offset.X, offset.Y, desiredSize.Width, desiredSize.Height));

			if (IsValid)
			{
				// the clip was required because in case of small dimensions and bars fill mode FillSpace or EnsureEqualSize - barcode could cover other elements from container
				Rect rect = new Rect(0, 0, finalSize.Width, finalSize.Height);
				Clip = new RectangleGeometry() { Rect = rect };
			}
			else
			{
				// the exception should be displayed
				Clip = null;
			}

			return result;
		} 
		#endregion // ArrangeOverride

		#region OnStretchChanged

		/// <summary>
		/// Called when the Stretch property has changed.
		/// </summary>
		/// <param name="oldValue">Old value for Stretch.</param>
		/// <param name="newValue">New value for Stretch.</param>
		protected override void OnStretchChanged(Stretch oldValue, Stretch newValue)
		{
			base.OnStretchChanged(oldValue, newValue);

			if (null != BarcodeGrid)
			{
				BarcodeGrid.InvalidateMeasure();
			}
		} 
		#endregion // OnStretchChanged

		#region ArrangeBarcode

		/// <summary>
		/// Arranges barcode.
		/// </summary>
		protected override void ArrangeBarcode()
		{
			if (null == BarcodeGrid)
				return;

			base.ArrangeBarcode();

			// if there was an error in Data and DesignModeFakeData
			if (!IsValid)
			{
				ClearBarcodeGrid();
			}
			else
			{
				if (!IsDimensionValid())
				{
					string message = string.Format(CultureInfoHelper.CultureToUse, SR.GetString("InvalidDimension"));
					Exception exception = new ArgumentException(message);
					ErrorMessage(exception);

					ClearBarcodeGrid();
				}
			}

			// Drawing is skipped while another draw is in progress, which the IsSymbolGenerated
			// flag marks.
			if (!IsValid || !IsSymbolGenerated)
				return;

			IsSymbolGenerated = false;

			// Order matters: the grid is cleared first, then rows and columns are rebuilt, then
			// measure is invalidated so layout picks up the new column count.
			BeginDrawBarcode();
			DrawBarcode();
			EndDrawBarcode();

			IsSymbolGenerated = true;
		}

		/// <summary>
		/// Initializes BarcodeGrid and draws quiet zones.
		/// </summary>
		protected virtual void BeginDrawBarcode()
		{
			ClearBarcodeGrid();
		}

		/// <summary>
		/// Draws the barcode.
		/// </summary>
		protected virtual void DrawBarcode()
		{
		}
		#endregion // ArrangeBarcode

		#region CalculateDefaultSize

		/// <summary>
		/// Calculates the default size.
		/// </summary>
		/// <param name="aspectRatio">The aspect ratio.</param>
		/// <returns>The calculated size.</returns>
		protected internal virtual Size CalculateDefaultSize(Double aspectRatio)
		{
			Double width = 150;
			Double height = 100;

			if (!IsValid)
			{
				if (!Double.IsNaN(Width)) width = Width;
				if (!Double.IsNaN(Height)) height = Height;

				return new Size(width, height);
			}

			// Width is one X dimension per grid column and height is the ratio times one X
			// dimension; with 100 columns, 2 pixels per X dimension and ratio 30 this gives 200 by
			// 60 pixels before text.
			width = BarcodeGrid.ColumnsDefinition.Count * MeasureHelper.GetXPixels(XDimension);
			height = WidthToHeightRatio * MeasureHelper.GetYPixels(XDimension);

			// If the readable text is wider than the bars, the width follows the text and the
			// height is recomputed from the aspect ratio so the symbol keeps its proportions.
			if (null != TextBlock)
			{
				Size textSize = TextBlock.DesiredSize;
				if (textSize.Width > width)
				{
					width = TextBlock.DesiredSize.Width;
					height = width / aspectRatio;
				}

				height += TextBlock.DesiredSize.Height;
			}

			// round up to whole pixels, the min size required to draw barcode in proper way
			width = Math.Ceiling(width);
			height = Math.Ceiling(height);

			return new Size(width, height);
		} 
		#endregion // CalculateDefaultSize

		#region CalculateAspectRatio

		/// <summary>
		/// Calculates the aspect ratio.
		/// </summary>
		/// <returns>The calculated aspect ratio.</returns>
		protected internal virtual Double CalculateAspectRatio()
		{
			// An invalid barcode has no columns to measure, so a fixed ratio of 2 is used.
			if (!IsValid)
				return 2d;

			// Columns per ratio unit; for example 100 columns at ratio 30 give about 3.33.
			return BarcodeGrid.ColumnsDefinition.Count / WidthToHeightRatio;
		}
		#endregion // CalculateAspectRatio

		#endregion //Base class overrides

		#region Private/Internanl Methods

		#region ClearBarcodeGrid

		/// <summary>
		/// Clears the barcode grid.
		/// </summary>
		protected void ClearBarcodeGrid()
		{
			if (null != BarcodeGrid)
				BarcodeGrid.Clear();
		}
		#endregion // ClearBarcodeGrid

		#region AddText

		/// <summary>
		/// Adds a text to the <typeparam name="BarcodeGrid">BarcodeGrid</typeparam> 
		/// </summary>
		/// <param name="text">Text to be added.</param>
		/// <param name="startColumn">First column of text.</param>
		/// <param name="columnSpan">Number of columns.</param>
		/// <param name="startRow">First row of text.</param>
		/// <param name="rowSpan">Number of rows.</param>
		protected TextBlock AddText(string text, Int startColumn, Int columnSpan, Int startRow, Int rowSpan)
		{
			TextBlock textBlock = new TextBlock()
			{
				Text = text,
				HorizontalAlignment = HorizontalAlignment.Center,
				VerticalAlignment = System.Windows.VerticalAlignment.Center
			};

			Grid.SetRow(textBlock, startRow);
			Grid.SetRowSpan(textBlock, rowSpan);
			Grid.SetColumn(textBlock, startColumn);
			Grid.SetColumnSpan(textBlock, columnSpan);
			BarcodeGrid.Children.Add(textBlock);

			return textBlock;
		}
		#endregion // AddText

		#region AddBarsColumns

		/// <summary>
		/// Adds the bars columns.
		/// </summary>
		/// <param name="bars">The bars.</param>
		protected void AddBarsColumns(byte[] bars)
		{
			if (null == bars)
				return;

			foreach (byte bar in bars)
			{
				// A zero entry ends the bar list, so pattern arrays may be padded with trailing
				// zeros.
				if (bar == 0)
					return;

				AddColumns(bar);
			}

			return;
		} 
		#endregion // AddBarcodeCharacter

		#region AddColumns
		/// <summary>
		/// Adds the columns.
		/// </summary>
		/// <param name="number">The number.</param>
		protected void AddColumns(Double number)
		{
			// A fractional count adds columns up to the next whole number, for example 2.5 adds 3;
			// zero or negative adds none.
			for (Int i = 0; i < number; i++)
			{
				ColumnDefinition column = new ColumnDefinition()
				{
					Width = new GridLength(1, GridUnitType.Star)
				};
				BarcodeGrid.ColumnsDefinition.Add(column);
			}
		}
		#endregion //AddColumns

		#region AddRow
		/// <summary>
		/// Adds the row.
		/// </summary>
		/// <param name="height">The height.</param>
		/// <param name="type">The type.</param>
		protected void AddRow(Double height, GridUnitType type)
		{
			BarcodeGrid.RowsDefinition.Add(new RowDefinition() { Height = new GridLength(height, type) });
		}
		#endregion //AddRow

		#region FillBarcode

		/// <summary>
		/// Fills the bars.
		/// </summary>
		/// <param name="bars">The bars.</param>
		/// <param name="isFirstBarPrinted">if set to <c>true</c> [is bar printed].</param>
		/// <param name="startRow">The start row.</param>
		/// <param name="rowSpan">The row span.</param>
		/// <param name="startColumn">The start column.</param>
		protected void FillBars(byte[] bars, Bool isFirstBarPrinted, Int startRow, Int rowSpan, Int startColumn)
		{
			if (null == bars)
				return;

			// Each entry is a run width in columns; runs alternate between foreground and
			// background starting from isFirstBarPrinted.
			foreach (var bar in bars)
			{
				// Stops when the run would start past the existing columns, which is why columns
				// must be added before filling.
				if (BarcodeGrid.ColumnsDefinition.Count + bar <= startColumn)
					break;
				if (BarcodeGrid.RowsDefinition.Count + bar <= startRow)
					return;

				FillCell(startColumn, bar, startRow, rowSpan, isFirstBarPrinted);

				startColumn += bar;
				isFirstBarPrinted = !isFirstBarPrinted;
			}

			return;
		} 
		#endregion //FillBarcode

		#region FillCell

		/// <summary>
		/// Fills the cell.
		/// </summary>
		/// <param name="columnNumber">The column number.</param>
		/// <param name="colSpan">Span of the col.</param>
		/// <param name="rowNumber">The row number.</param>
		/// <param name="rowSpan">Span of the row.</param>
		/// <param name="isBarPrinted">if set to <c>true</c> [is bar printed].</param>
		protected void FillCell(Int columnNumber, Int colSpan, Int rowNumber, Int rowSpan, Bool isBarPrinted)
		{
			var barcodeChar = new Rectangle
			{
				Fill = isBarPrinted ? this.Foreground : this.Background
			};

			Grid.SetColumn(barcodeChar, columnNumber);
			Grid.SetColumnSpan(barcodeChar, colSpan);
			Grid.SetRow(barcodeChar, rowNumber);
			Grid.SetRowSpan(barcodeChar, rowSpan);

			BarcodeGrid.Children.Add(barcodeChar);
		}
		#endregion //FillCell

		#region AddHorizontalQuietZone
		/// <summary>
		/// Adds the horizontal quiet zone.
		/// </summary>
		/// <param name="modulesNumber">The modules number.</param>
		protected void AddHorizontalQuietZone(Int modulesNumber)
		{
			for (Int i = 0; i < modulesNumber; i++)
			{
				AddColumns(1);
			}
		}

		/// <summary>
		/// Adds the vertical quiet zone.
		/// </summary>
		/// <param name="modulesNumber">The modules number.</param>
		protected void AddVerticalQuietZone(Int modulesNumber)
		{
			for (Int i = 0; i < modulesNumber; i++)
				AddRow(1, GridUnitType.Star);
		}

		#endregion //Add (Horizontal/Vertical) QuietZone

		#region EndDrawBarcode

		/// <summary>
		/// Invalidates the measure of barcode and repaints the barcode grid.
		/// </summary>
		void EndDrawBarcode()
		{
			// it is to handle case of invalid text in design mode
			if (ActualWidth == 0 || ActualHeight == 0)
				return;

			this.InvalidateMeasure();
		}

		#endregion //EndDrawBarcode

		#region AreEnsureEqualSizeValidSettings
		/// <summary>
		/// Determines whether the settings for BarsFillMode = EnsureEqualSize are valid otherwise sets BarsFillModeon FillSpace.
		/// </summary>
		bool AreEnsureEqualSizeValidSettings(Size finalSize)
		{
			// With no stretching the bars keep their natural size, so no fit check is needed.
			if (Stretch == Stretch.None)
				return true;

			double actualWidth = BarcodeGrid.GetSumOfColumnsWidth();
			double actualHeight = BarcodeGrid.GetSumOfRowsHeight();
			Size barcodeGridSize = new Size(actualWidth, actualHeight);

			// A grid with zero total width or height cannot be scaled to whole pixels, so the
			// error names the row or column count and the available size.
			if (barcodeGridSize.Height == 0 || barcodeGridSize.Width == 0)
			{
				string widthHeight;

				// Show the exception only if Data is set. In design-time when user enters a value for DesignModeFakeData and an invalid Data string, first the validation message should be shown.
				if (barcodeGridSize.Height == 0 && IsValid)
					widthHeight = string.Format(CultureInfoHelper.CultureToUse, SR.GetString("InvalidHeight"), BarcodeGrid.RowsDefinition.Count.ToString(CultureInfoHelper.CultureToUse), finalSize.Height.ToString(CultureInfoHelper.CultureToUse));
				else
					widthHeight = string.Format(CultureInfoHelper.CultureToUse, SR.GetString("InvalidWidth"), BarcodeGrid.ColumnsDefinition.Count.ToString(CultureInfoHelper.CultureToUse), finalSize.Width.ToString(CultureInfoHelper.CultureToUse));

				if (IsValid)
				{
					Exception exception = new ArgumentException(widthHeight);
					ErrorMessage(exception);

					// since with the next call "barcodeGrid" may return null arrange should stop execution 
					return false;
				}
			}

			// Fitting requires at least one pixel per column and per auto row in the available
			// size, with UniformToFill checking only the axis that limits scaling.
			bool isArrangeRequired = CheckDoesFit(finalSize, barcodeGridSize);

			#region Validation Tests
			if (!isArrangeRequired
				&& IsValid) // Show the exception only if Data is set. In design-time when user enters a value for DesignModeFakeData and an invalid Data string, first the validation message should be shown.
			{
				// Errors: There is no room for even one bar or no room for even one row (in case where reductions are being made due to stretching).
				string message = string.Format(CultureInfoHelper.CultureToUse, SR.GetString("SmallSize"), finalSize.Width, finalSize.Height);
				Exception exception = new ArgumentException(message);
				ErrorMessage(exception);
				return false;
			}
			#endregion // Validation Tests

			// While Data is invalid the grid is cleared of warnings and re-measured once it has
			// room again, so the validation message is not hidden by a size error.
			if (!IsValid)
			{
				bool shouldClear = CheckShouldClear(finalSize, barcodeGridSize);

				if (shouldClear)
				{
					BarcodeGrid.InvalidateMeasure();
					ClearWarnings();
					return false;
				}
			}

			return true;
		} 

		#region CheckDoesFitSize
		/// <summary>
		/// Checks if the control is large enough to contain and draw all barcode elements.
		/// </summary>
		/// <param name="finalSize">The size of space in which the barcode is arranged.</param>
		/// <param name="controlSize">The size of space which is allocated by the grid to represent the barcode.</param>
		/// <returns>True if grid size fits the control size, false if it doesn't.</returns>
		bool CheckDoesFit(Size finalSize, Size controlSize)
		{
			// An empty grid is treated as fitting so the empty-grid error above is the one
			// reported.
			if (controlSize.Width == 0 || controlSize.Height == 0)
				return true;

			if (Stretch == Stretch.UniformToFill)
			{
				if (finalSize.Width <= controlSize.Width)
				{
					return finalSize.Height >= BarcodeGrid.AutoRowsNumber;
				}

				return !(finalSize.Height <= controlSize.Height) || finalSize.Width >= BarcodeGrid.ColumnsDefinition.Count;
			}
			
			// If neither of the previous options worked or none of them was applicable
			return finalSize.Width >= BarcodeGrid.ColumnsDefinition.Count && finalSize.Height >= BarcodeGrid.AutoRowsNumber;
		} 
		#endregion // CheckDoesFitSize

		#region CheckShouldClear

		/// <summary>
		/// Checks if grid's size is above some proper size.
		/// </summary>
		/// <param name="finalSize">The size of space in which the barcode is arranged.</param>
		/// <param name="controlSize">The size of space which is allocated by the grid to represent the barcode.</param>
		/// <returns>True if grid's layout should be cleared because of problems with size.</returns>
		bool CheckShouldClear(Size finalSize, Size controlSize)
		{
			Double height = controlSize.Height;
			Double width = controlSize.Width;
			Bool haveSizes = height > 0 && width > 0;

			if (Stretch == Stretch.UniformToFill)
			{
				// With UniformToFill one axis fitting is enough, because the other is cropped by
				// the clip.
				return haveSizes && (width <= finalSize.Width || height <= finalSize.Height);
			}
			
			return haveSizes && (width <= finalSize.Width && height <= finalSize.Height);
		}
		#endregion // CheckShouldClear

		#endregion //AreEnsureEqualSizeValidSettings

		#region IsDimensionValid
		bool IsDimensionValid()
		{
			// Whole-pixel bars are only enforced when EnsureEqualSize is drawn without stretching;
			// stretched modes rescale the bars anyway.
			if (BarsFillMode == BarsFillMode.EnsureEqualSize && Stretch == Stretch.None)
			{
				if (MeasureHelper.GetXPixels(XDimension) < 1)
					return false;
			}

			return true;
		}
		#endregion //IsDimensionValid
		#endregion // Private/Internanl Methods

		#region Dependency Properties

		#region BarsFillMode

		/// <summary>
		/// Identifies the <see cref="BarsFillMode"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty BarsFillModeProperty = DependencyProperty.Register("BarsFillMode", typeof(BarsFillMode), typeof(XamGridBarcode), new PropertyMetadata(BarsFillMode.FillSpace, OnBarsFillModeChanged));

		/// <summary>
		/// Gets or sets the mode in which the bars fill the available space.
		/// </summary>
		public BarsFillMode BarsFillMode
		{
			get { return (BarsFillMode)GetValue(BarsFillModeProperty); }
			set { SetValue(BarsFillModeProperty, value); }
		}

		/// <summary>
		/// Callback method invoked when the value for <see cref="BarsFillModeProperty"/> changes
		/// </summary>
		/// <param name="d">The <see cref="XamGridBarcode"/> instance containing the property.</param>
		/// <param name="e">The arguments for the callback.</param>
		static void OnBarsFillModeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((XamGridBarcode)d).OnBarsFillModeChanged((BarsFillMode)e.OldValue, (BarsFillMode)e.NewValue);
		}

		/// <summary>
		/// Called when the BarsFillModeProperty is changed
		/// </summary>
		/// <param name="oldValue">Old value of BarsFillMode.</param>
		/// <param name="newValue">New value of BarsFillMode.</param>
		void OnBarsFillModeChanged(BarsFillMode oldValue, BarsFillMode newValue)
		{
			ArrangeBarcode();
		}
		#endregion   //BarsFillMode

		#region WidthToHeightRatio

		#region WidthToHeightRatio Property

		/// <summary>
		/// Identifies the <see cref="WidthToHeightRatio"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty WidthToHeightRatioProperty = DependencyProperty.Register("WidthToHeightRatio", typeof(Double), typeof(XamGridBarcode), new PropertyMetadata(3d, OnWidthToHeightRatioChanged));

		/// <summary>
		/// Gets or sets the ratio between the height of the bars and the X dimension.
		/// </summary>
		public Double WidthToHeightRatio
		{
			get { return (Double)GetValue(WidthToHeightRatioProperty); }
			set { SetValue(WidthToHeightRatioProperty, value); }
		}

		/// <summary>
		/// Callback method invoked when the value for <see cref="WidthToHeightRatioProperty"/> changes
		/// </summary>
		/// <param name="d">The <see cref="XamGridBarcode"/> instance containing the property.</param>
		/// <param name="e">The arguments for the callback.</param>
		static void OnWidthToHeightRatioChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((XamGridBarcode)d).OnWidthToHeightRatioChanged((Double)e.OldValue, (Double)e.NewValue);
		}

		/// <summary>
		/// Called when the WidthToHeightRatioProperty is changed
		/// </summary>
		/// <param name="oldValue">Old value of WidthToHeightRatio.</param>
		/// <param name="newValue">New value of WidthToHeightRatio.</param>
		internal virtual void OnWidthToHeightRatioChanged(double oldValue, double newValue)
		{
			// The message reports a range of 0.001 to 1000, while only values of zero or less are
			// rejected here.
			if (0 >= newValue)
			{
				string message = string.Format(CultureInfoHelper.CultureToUse, SR.GetString("InvalidPropertyValue"), "WidthToHeightRatio", (0.001).ToString(CultureInfoHelper.CultureToUse), (1000d).ToString(CultureInfoHelper.CultureToUse));
				Exception exception = new ArgumentException(message);
				ErrorMessage(exception);

				ClearBarcodeGrid();

				return;
			}

			ArrangeBarcode();
		}
		#endregion //WidthToHeightRatio Property

		#endregion  //WidthToHeightRatio

		#region XDimension

		#region XDimension Property

		/// <summary>
		/// Identifies the <see cref="XDimension"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty XDimensionProperty = DependencyProperty.Register("XDimension", typeof(Double), typeof(XamGridBarcode), new PropertyMetadata(0.25, OnXDimensionChanged));

		/// <summary>
		/// Gets or sets the width of the narrowest bar in millimeters.
		/// </summary>
		public Double XDimension
		{
			get { return (Double)GetValue(XDimensionProperty); }
			set { SetValue(XDimensionProperty, value); }
		}

		/// <summary>
		/// Callback method invoked when the value for <see cref="XDimensionProperty"/> changes
		/// </summary>
		/// <param name="d">The <see cref="XamGridBarcode"/> instance containing the property.</param>
		/// <param name="e">The arguments for the callback.</param>
		static void OnXDimensionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((XamGridBarcode)d).OnXDimensionChanged((Double)e.OldValue, (Double)e.NewValue);
		}

		/// <summary>
		/// Called when the XDimensionProperty is changed
		/// </summary>
		/// <param name="oldValue">Old value of XDimension.</param>
		/// <param name="newValue">New value of XDimension.</param>
		internal virtual void OnXDimensionChanged(double oldValue, double newValue)
		{
			// Out-of-range values clear the drawn bars and report the error rather than throwing,
			// so the control stays in the visual tree.
			if (newValue < 0.01 || newValue > 100)
			{
				string message = string.Format(CultureInfoHelper.CultureToUse, SR.GetString("InvalidPropertyValue"), "XDimension", (0.01).ToString(CultureInfoHelper.CultureToUse), (100d).ToString(CultureInfoHelper.CultureToUse));
				Exception exception = new ArgumentException(message);
				ErrorMessage(exception);

				ClearBarcodeGrid();

				return;
			}

			ArrangeBarcode();
		}
		#endregion //XDimension Property

		#endregion  //XDimension

		#endregion //Dependency Properties

		#region Properties
		#region Protected Properties

		#region LeftQuietZoneWidth

		/// <summary>
		/// Gets or sets the width of the left quiet zone.
		/// </summary>
		/// <value>The width of the left quiet zone.</value>
		protected Int LeftQuietZoneWidth
		{
			get
			{
				return this._leftQuietZoneWidth;
			}
			set
			{
				this._leftQuietZoneWidth = value;
			}
		}
		#endregion //LeftQuietZoneWidth

		#region RightQuietZoneWidth

		/// <summary>
		/// Gets or sets the width of the right quiet zone.
		/// </summary>
		/// <value>The width of the right quiet zone.</value>
		protected Int RightQuietZoneWidth
		{
			get
			{
				return this._rightQuietZoneWidth;
			}
			set
			{
				this._rightQuietZoneWidth = value;
			}
		}
		#endregion  //RightQuietZoneWidth
		#endregion //Protected Properties
		#region Internal Properties

		#region BarcodeGrid

		/// <summary>
		/// Gets or sets the barcode grid.
		/// </summary>
		/// <value>The barcode grid.</value>
		internal BarcodeGrid BarcodeGrid
		{
			get;
			set;
		}
		#endregion //BarcodeGrid

		#region TextBlock

		/// <summary>
		/// Gets or sets the text block.
		/// </summary>
		/// <value>The text block.</value>
		internal TextBlock TextBlock { get; set; }
		#endregion  //TextBlock
		#endregion  //Internal Properties

		#region Private Properties

		#region IsSymbolGenerated

		/// <summary>
		/// Gets or sets a value indicating whether symbol has been generated.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if symbol is generated; otherwise, <c>false</c>.
		/// </value>
		private Boolean IsSymbolGenerated
		{
			get { return _isSymbolGenerated; }
			set { _isSymbolGenerated = value; }
		}
		#endregion  //IsSymbolGenerated

		#region BarcodeAlgorithm

		/// <summary>
		/// Gets or sets the Barcode Algorithm.
		/// </summary>
		/// <value>The Barcode Algorithm.</value>
		BarcodeAlgorithm BarcodeAlgorithm { get; set; }
		#endregion  //BarcodeAlgorithm

		#endregion  //Private Properties
		#endregion //Properties

	}
}
