using System.Windows;

using System.Windows.Media;
namespace Infragistics.Controls.Charts
{
	/// <summary>
	/// Applies a linear color gradient to the target property of the nodes.
	/// </summary>
	public class ColorMapper : RangeMapper
	{
		/// <summary>
		/// Identifies the From dependency property.
		/// </summary>
		public static readonly DependencyProperty FromProperty = DependencyProperty.Register("From", typeof(Color), typeof(ColorMapper), new PropertyMetadata(Colors.Transparent, OnFromChanged));

		private static void OnFromChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((ColorMapper)d).OnFromChanged(e);
		}

		/// <summary>
		/// Called when From has changed.
		/// </summary>
		/// <param name="e">The event data.</param>
		protected virtual void OnFromChanged(DependencyPropertyChangedEventArgs e)
		{
			if (Treemap != null)
				Treemap.UpdateMappings();
		}

		/// <summary>
		/// Identifies the To dependency property.
		/// </summary>
		public static readonly DependencyProperty ToProperty = DependencyProperty.Register("To", typeof(Color), typeof(ColorMapper), new PropertyMetadata(Colors.Transparent, OnToChanged));

		private static void OnToChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((ColorMapper)d).OnToChanged(e);
		}

		/// <summary>
		/// Called when To has changed.
		/// </summary>
		/// <param name="e">The event data.</param>
		protected virtual void OnToChanged(DependencyPropertyChangedEventArgs e)
		{
			if (Treemap != null)
				Treemap.UpdateMappings();
		}

		/// <summary>
		/// Initializes a new instance of the ColorMapper class.
		/// </summary>
		public ColorMapper()
			: base()
		{
		}

		/// <summary>
		/// Gets or sets the starting color of the color gradient.
		/// </summary>
		public Color From
		{
			get
			{
				return (Color)this.GetValue(FromProperty);
			}
			set
			{
				this.SetValue(FromProperty, value);
			}
		}

		/// <summary>
		/// Gets or sets the ending color of the color gradient.
		/// </summary>
		public Color To
		{
			get
			{
				return (Color)this.GetValue(ToProperty);
			}
			set
			{
				this.SetValue(ToProperty, value);
			}
		}

		/// <summary>
		/// For treemap internal use only - Maps the value based on the given node.
		/// </summary>
		/// <param name="node">The Node to be mapped.</param>
		public override void MapValue(TreemapNode node)
		{
			// When ValueTypeName is set, nodes whose data is of another type are left untouched,
			// including any mapping already set on them.
			if (!string.IsNullOrEmpty(ValueTypeName) && node.DataContext != null && node.DataContext.GetType().Name != ValueTypeName)
				return;

			if (ShouldValueMapNode(node.NodeInfo))
			{
				double value = GetDoubleValue(node.DataContext);
				// A node without a numeric value loses this mapper's effect instead of keeping a
				// stale colour.
				if (double.IsNaN(value))
				{
					node.NodeInfo.ResetMappings(false, this);
					return;
				}

				// The range is clamped to 0..1, so each channel stays between its From and To
				// values and the byte cast cannot overflow. For example, From R 0, To R 200 and
				// range 0.5 give R 100.
				double range = GetRelativeValue(value);

				Color result = Color.FromArgb(
						(byte)(this.From.A + range * (this.To.A - this.From.A)),
						(byte)(this.From.R + range * (this.To.R - this.From.R)),
						(byte)(this.From.G + range * (this.To.G - this.From.G)),
						(byte)(this.From.B + range * (this.To.B - this.From.B))
					);

				SetTargetValue(node, new SolidColorBrush(result));
				return;
			}

			// Nodes this mapper should not map have its earlier mapping removed.
			node.NodeInfo.ResetMappings(false, this);
		}
	}
}
