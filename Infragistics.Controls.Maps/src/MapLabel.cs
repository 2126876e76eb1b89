using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;

namespace Infragistics.Controls.Maps
{
	/// <summary>
	/// MapLabel is a class that should have its properties set and then 
	/// passed into MapLayer.AddLabel(MapLabel) 
	/// in order to tell the Map where it should draw a label.
	/// </summary>
	internal class MapLabel
	{
		#region "MapLabel" Properties 

		/// <summary>
		/// Gets and sets the wrapped Label Text Block.
		/// </summary>
		public LabelTextBlock TextBlock { get; set; }

		/// <summary>
		/// Gets and sets the wrapped shadow Text Block.
		/// </summary>
		public LabelTextBlock ShadowTextBlock { get; set; }

		/// <summary>
		/// Gets and sets the scaled value.
		/// </summary>
		public double ScaledValue { get; set; }

		/// <summary>
		/// Gets the size of the Text Box.
		/// </summary>
		public Size Size
		{
			get
			{
				// Measured with FormattedText, so the result is the text's natural size regardless
				// of layout; TextBlock and its inner TextBlock must be set.
				TextBlock tb = this.TextBlock.TextBlock;
				FormattedText formattedText = new FormattedText(tb.Text, Infragistics.CultureInfoHelper.CultureToUse, tb.FlowDirection, new Typeface(tb.FontFamily.Source),
				  tb.FontSize, tb.Foreground);


				return new Size(formattedText.Width, formattedText.Height);

			} // End get
		}

		/// <summary>
		/// Gets and sets the center x position of the label.
		/// </summary>
		public double Center { get; set; }

		/// <summary>
		/// Gets and sets the current row of the label.
		/// </summary>
		public int Row { get; set; }

		#endregion // "MapLabel" Properties 
	}

	/// <summary>
	/// LabelTextBlock is a wrapper around textblocks that are used in the MapLabel.
	/// </summary>
	internal class LabelTextBlock : ContentControl
	{
		#region Private members

		/// <summary>
		/// Back-reference to the owning label.
		/// </summary>
		private MapLabel _label;

		/// <summary>
		/// The holds the actual TextBlock
		/// </summary>
		private TextBlock _textBlock;
		#endregion // Private members

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="LabelTextBlock"/> class.
		/// </summary>
		/// <param name="label">mapLabel </param>
		/// <param name="textBlock">textBlock </param>
		public LabelTextBlock(MapLabel label, TextBlock textBlock)
		{
			this.Label = label;
			this.TextBlock = textBlock;
			// The wrapped TextBlock becomes this control's content, so this wrapper is what gets
			// placed in the visual tree.
			this.Content = TextBlock;
		}
		#endregion

		#region Properties

		#region Label

		/// <summary>
		/// Gets or sets the Label.
		/// </summary>
		/// <value>
		/// The Label.
		/// </value>
		internal MapLabel Label
		{
			get
			{
				return _label;
			}
			set
			{
				_label = value;
			}
		}

		#endregion Label

		#region TextBlock

		/// <summary>
		/// Gets or sets the TextBlock.
		/// </summary>
		/// <value>
		/// The TextBlock.
		/// </value>
		internal TextBlock TextBlock
		{
			get
			{
				return _textBlock;
			}
			set
			{
				_textBlock = value;
			}
		}

		#endregion TextBlock

		#endregion Properties
	}
}
