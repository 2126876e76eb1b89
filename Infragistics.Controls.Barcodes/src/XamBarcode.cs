using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Infragistics.Controls.Barcodes
{
	/// <summary>
	/// XamBarcode is the base class of the barcode controls: it holds the data, validates it and shows the error text.
	/// </summary>
	public abstract class XamBarcode : Control
	{
		#region Constructor
		/// <summary>
		/// Initializes a new instance of the XamBarcode class.
		/// </summary>
		protected XamBarcode()
		{
			IsValid = true;
		}
		#endregion //Constructor

		#region Data

		/// <summary>
		/// Identifies the <see cref="Data"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty DataProperty = DependencyProperty.Register("Data", typeof(string), typeof(XamBarcode), new PropertyMetadata(null, OnDrawingPropertyChanged));

		/// <summary>
		/// Gets or sets the data to encode. In the designer an empty value reads as the control's design-time sample.
		/// </summary>
		public string Data
		{
			get
			{
				string data = (string)GetValue(DataProperty);
				if (string.IsNullOrEmpty(data) && DesignerProperties.GetIsInDesignMode(this))
					data = GetDesignTimeFakeData();

				return data;
			}
			set { SetValue(DataProperty, value); }
		}

		static void OnDrawingPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((XamBarcode)d).ArrangeBarcode();
		}
		#endregion //Data

		#region Stretch

		/// <summary>
		/// Identifies the <see cref="Stretch"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty StretchProperty = DependencyProperty.Register("Stretch", typeof(Stretch), typeof(XamBarcode), new PropertyMetadata(Stretch.None, OnStretchChanged));

		/// <summary>
		/// Gets or sets how the barcode is sized to the space it is given; None keeps the size set by its X dimension.
		/// </summary>
		public Stretch Stretch
		{
			get { return (Stretch)GetValue(StretchProperty); }
			set { SetValue(StretchProperty, value); }
		}

		static void OnStretchChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((XamBarcode)d).OnStretchChanged((Stretch)e.OldValue, (Stretch)e.NewValue);
		}

		/// <summary>
		/// Called when the Stretch property has changed.
		/// </summary>
		/// <param name="oldValue">Old value for Stretch.</param>
		/// <param name="newValue">New value for Stretch.</param>
		protected virtual void OnStretchChanged(Stretch oldValue, Stretch newValue)
		{
			InvalidateMeasure();
		}
		#endregion //Stretch

		#region ErrorText

		static readonly DependencyPropertyKey ErrorTextPropertyKey = DependencyProperty.RegisterReadOnly("ErrorText", typeof(string), typeof(XamBarcode), new PropertyMetadata(null));

		/// <summary>
		/// Identifies the <see cref="ErrorText"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty ErrorTextProperty = ErrorTextPropertyKey.DependencyProperty;

		/// <summary>
		/// Gets the message shown in place of the barcode when its data or settings are not valid; null when valid.
		/// </summary>
		public string ErrorText
		{
			get { return (string)GetValue(ErrorTextProperty); }
		}
		#endregion //ErrorText

		#region IsValid

		/// <summary>
		/// Gets whether the data and settings could be drawn.
		/// </summary>
		public bool IsValid { get; protected set; }
		#endregion //IsValid

		#region Methods

		/// <summary>
		/// Redraws when a brush or the font size the drawing copies changes.
		/// </summary>
		protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
		{
			base.OnPropertyChanged(e);

			if (e.Property == ForegroundProperty || e.Property == BackgroundProperty || e.Property == FontSizeProperty)
				ArrangeBarcode();
		}

		/// <summary>
		/// Validates the settings and the data and shows a message when either fails; derived controls draw after it.
		/// </summary>
		protected virtual void ArrangeBarcode()
		{
			ClearWarnings();

			if (!ValidateParameters())
				ErrorMessage(SR.GetString("InvalidParameters"));
			else if (!ValidateData(Data))
				ErrorMessage(SR.GetString("InvalidData"));
		}

		/// <summary>
		/// Validates the data; the base rejects null or empty data.
		/// </summary>
		protected virtual bool ValidateData(string data)
		{
			return !string.IsNullOrEmpty(data);
		}

		/// <summary>
		/// Validates the settings; the base has none to check.
		/// </summary>
		protected virtual bool ValidateParameters()
		{
			return true;
		}

		/// <summary>
		/// Gets a representative sample shown in the designer when Data is not set.
		/// </summary>
		protected abstract string GetDesignTimeFakeData();

		/// <summary>
		/// Marks the barcode invalid and shows the message of <paramref name="exception"/>.
		/// </summary>
		protected void ErrorMessage(Exception exception)
		{
			ErrorMessage(exception.Message);
		}

		/// <summary>
		/// Marks the barcode invalid and shows <paramref name="message"/>.
		/// </summary>
		protected void ErrorMessage(string message)
		{
			IsValid = false;
			SetValue(ErrorTextPropertyKey, message);
		}

		/// <summary>
		/// Removes the shown message and marks the barcode valid again.
		/// </summary>
		protected void ClearWarnings()
		{
			IsValid = true;
			ClearValue(ErrorTextPropertyKey);
		}

		/// <summary>
		/// The offset that centres <paramref name="content"/> in <paramref name="container"/>; negative where the content is larger.
		/// </summary>
		protected internal Point CalculateOffset(Size container, Size content)
		{
			return new Point((container.Width - content.Width) / 2, (container.Height - content.Height) / 2);
		}
		#endregion //Methods
	}
}
