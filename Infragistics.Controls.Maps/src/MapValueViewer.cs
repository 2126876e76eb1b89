using System.Windows;
using System.Windows.Controls;

namespace Infragistics.Controls.Maps
{
	/// <summary>
    /// Shows a value viewer that manages vertical stacking of values.
    /// </summary>
	internal class MapValueViewer : ContentControl, ISmartPlaceable
    {
        #region Constructor

		internal MapValueViewer(MapElement element)
        {			
			this.element = element;
        }

        #endregion

		#region Smart Panel and Viewport

		/// <summary>
		/// Gets the available smart positions for the panel.
		/// </summary>
		/// <returns></returns>

		public virtual SmartPosition[] GetSmartPositions()
		{
			return MapValueViewer.smartPositions;
		}

		/// <summary>
		/// Gets or sets the anchor for the smart panel.
		/// </summary>

		public Point Origin
		{
			get;
			set;
		}

		/// <summary>
		/// Gets the smart bounds for the corresponding smart position.
		/// </summary>
		/// <param name="position"></param>
		/// <returns></returns>

		public Rect GetSmartBounds(SmartPosition position)
		{
			var content = this.Content as System.Windows.FrameworkElement;

			// Content size is divided by the layer's viewport scale, so the label bounds are in
			// map units and the label keeps a constant on-screen size. At scale 2, a 40-pixel-wide
			// label spans 20 units.
			var scale = 1.0 / element.Layer.ViewportScale;

			var w = content.DesiredSize.Width * scale;
			var h = content.DesiredSize.Height * scale;

			var offset = GetOffset(position, w, h);
			return new Rect(Origin.X + offset.X, Origin.Y + offset.Y, w, h);
		}

		/// <summary>
		/// Sets or gets the smart position of the viewer.
		/// </summary>
		public SmartPosition SmartPosition
		{
			get
			{
				return smartPosition;
			}
			set
			{
				// The stored value is kept even though the Canvas position is recomputed from
				// Origin and the current desired size, so Origin must be set before this.
				smartPosition = value;

				var content = this.Content as System.Windows.FrameworkElement;

				var scale = 1.0 / element.Layer.ViewportScale;

				var w = content.DesiredSize.Width * scale;
				var h = content.DesiredSize.Height * scale;

				var offset = GetOffset(smartPosition, w, h);

				Canvas.SetLeft(this, Origin.X + offset.X);
				Canvas.SetTop(this, Origin.Y + offset.Y);
			}
		}

		#endregion
		#region Offsets for smart placement

		Point GetOffset(SmartPosition position, double w, double h)
		{
			// Offsets move the label's top-left corner relative to Origin. For example, Center
			// with w = 20 and h = 10 gives (-10, -5). Positions that are not listed put the corner
			// at Origin.
			switch (position)
			{
				case SmartPosition.BelowLeft:
					return new Point(-w, -h);

				case SmartPosition.BelowCenter:
					return new Point(-0.5 * w, -h);

				case SmartPosition.BelowRight:
					return new Point(0, -h);

				case SmartPosition.Left:
					return new Point(-w, -0.5 * h);

				case SmartPosition.Center:
					return new Point(-0.5 * w, -0.5 * h);

				case SmartPosition.Right:
					return new Point(0, -0.5 * h);

				case SmartPosition.AboveLeft:
					return new Point(-w, 0);

				case SmartPosition.AboveCenter:
					return new Point(-0.5 * w, 0);

				default:
					return new Point(0, 0);
			}
		}

		#endregion
		#region ISmartPlaceable

		double ISmartPlaceable.Opacity
		{
			get
			{
				return base.Opacity;
			}
			set
			{
				base.Opacity = value;
			}
		}

		#endregion

		private MapElement element;

		private SmartPosition smartPosition;

		/// <summary>
		/// Only Center is offered, so smart placement never tries other sides.
		/// </summary>
		private static SmartPosition[] smartPositions = new SmartPosition[]{
			SmartPosition.Center,
		};
    }
}
