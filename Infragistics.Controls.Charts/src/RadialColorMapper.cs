using System.Windows;

using System.Windows.Media;
namespace Infragistics.Controls.Charts
{
	/// <summary>
	/// Applies a radial color gradient to the target property of the nodes.
	/// </summary>
	public class RadialColorMapper : RangeMapper
	{
		/// <summary>
		/// Identifies the From dependency property.
		/// </summary>
		public static readonly DependencyProperty FromProperty = DependencyProperty.Register("From", typeof(Color), typeof(RadialColorMapper), new PropertyMetadata(Colors.Transparent, OnFromChanged));

		private static void OnFromChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((RadialColorMapper)d).OnFromChanged(e);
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
		public static readonly DependencyProperty ToProperty = DependencyProperty.Register("To", typeof(Color), typeof(RadialColorMapper), new PropertyMetadata(Colors.Transparent, OnToChanged));

		private static void OnToChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((RadialColorMapper)d).OnToChanged(e);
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
		/// Initializes a new instance of the RadialColorMapper class.
		/// </summary>
		public RadialColorMapper()
			: base()
		{
		}

		/// <summary>
		/// Gets or sets the starting color of the gradient.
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
		/// Gets or sets the ending color of the gradient.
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
			// When ValueTypeName is set, nodes whose data is of another type are left untouched.
			if (!string.IsNullOrEmpty(ValueTypeName) && node.DataContext != null && node.DataContext.GetType().Name != ValueTypeName)
				return;

			if (ShouldValueMapNode(node.NodeInfo))
			{
				double value = GetDoubleValue(node.DataContext);
				// A node without a numeric value loses this mapper's effect.
				if (double.IsNaN(value))
				{
					node.NodeInfo.ResetMappings(false, this);
					return;
				}

				// The range is clamped to 0..1, so both colours below stay within From and To and
				// the byte casts cannot overflow.
				double range = GetRelativeValue(value);

				// This is the edge colour, at stop offset 1, placed a fraction "range" of the way
				// from From to To.
				Color edgeColor = Color.FromArgb(
						(byte)(this.From.A + range * (this.To.A - this.From.A)),
						(byte)(this.From.R + range * (this.To.R - this.From.R)),
						(byte)(this.From.G + range * (this.To.G - this.From.G)),
						(byte)(this.From.B + range * (this.To.B - this.From.B))
					);

				// This is the centre colour, at stop offset 0, using the mirrored fraction 1 -
				// range. For example, a range of 0.25 puts the centre 75% of the way toward To and
				// the edge 25%. At a range of 0.5 the brush is a single flat colour.
				Color centerColor = Color.FromArgb(
						(byte)(this.From.A + (1 - range) * (this.To.A - this.From.A)),
						(byte)(this.From.R + (1 - range) * (this.To.R - this.From.R)),
						(byte)(this.From.G + (1 - range) * (this.To.G - this.From.G)),
						(byte)(this.From.B + (1 - range) * (this.To.B - this.From.B))
					);

				RadialGradientBrush brush = new RadialGradientBrush();
				// The origin, centre and radii are relative to the node's bounds, so the gradient
				// fills the node from its middle out to its sides.
				brush.GradientOrigin = new System.Windows.Point(0.5, 0.5);
				brush.Center = new System.Windows.Point(0.5, 0.5);
				brush.RadiusX = 0.5;
				brush.RadiusY = 0.5;
				brush.GradientStops.Add(new GradientStop() { Color = centerColor, Offset = 0 });
				brush.GradientStops.Add(new GradientStop() { Color = edgeColor, Offset = 1 });

				SetTargetValue(node, brush);
				return;
			}

			// Nodes this mapper should not map have its earlier mapping removed.
			node.NodeInfo.ResetMappings(false, this);
		}
	}
}
