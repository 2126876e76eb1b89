/*
 * Draws a finder-pattern bullseye as six concentric circles on a canvas, filled alternately with
 * the dark and light brushes. The constructor adds six borderless ellipses once. UpdateEllipses
 * later binds each ellipse's fill and arranges it centered in the panel, with a diameter taken
 * from the radii in the given Dimensions. Because a canvas draws later children on top, the first
 * child takes the last radius entry and each later child takes the next lower entry.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Infragistics.Controls.Barcodes
{
    /// <summary>
    /// Represents the finder pattern panel.
    /// </summary>
    public class FinderPatternPanel : Canvas
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of <see cref="FinderPatternPanel" />.
        /// </summary>
        public FinderPatternPanel()
        {
            // Exactly six ellipses are created, one per radius that UpdateEllipses reads, and
            // their order here fixes which ellipse is painted over which.
            for (int i = 0; i < 6; i++)
            {
                Ellipse ellipse = new Ellipse()
                {
                    StrokeThickness = 0
                };
                this.Children.Add(ellipse);
            }
        }

        #endregion Constructors

        #region Properties

        #region DependencyProperties

        #region LightRingsFill

        /// <summary>
        /// Identifies the <see cref="LightRingsFill"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty LightRingsFillProperty =
            DependencyProperty.Register("LightRingsFill",
                                        typeof(Brush),
                                        typeof(FinderPatternPanel),
                                        new PropertyMetadata(default(Brush)));

        /// <summary>
        /// A <see cref="System.Windows.Media.Brush"/> that specifies how the light rings are filled.
        /// </summary>
        public Brush LightRingsFill
        {
            get
            {
                return (Brush)this.GetValue(LightRingsFillProperty);
            }
            set
            {
                this.SetValue(LightRingsFillProperty, value);
            }
        }

        #endregion LightRingFillProperty

        #region DarkRingsFill

        /// <summary>
        /// Identifies the <see cref="DarkRingsFill"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty DarkRingsFillProperty =
            DependencyProperty.Register("DarkRingsFill",
                                        typeof(Brush),
                                        typeof(FinderPatternPanel),
                                        new PropertyMetadata(default(Brush)));

        /// <summary>
        /// A <see cref="System.Windows.Media.Brush"/> that specifies how the dark rings are filled.
        /// </summary>
        public Brush DarkRingsFill
        {
            get
            {
                return (Brush)this.GetValue(DarkRingsFillProperty);
            }
            set
            {
                this.SetValue(DarkRingsFillProperty, value);
            }
        }

        #endregion DarkRingsFill

        #endregion DependencyProperties

        #endregion Properties

        #region Methods

        #region Internal

        #region UpdateEllipses

        /// <summary>
        /// The panel's first six children must be ellipses; at the first child that is not one, the
        /// method returns and leaves the remaining ellipses unchanged. Centering uses this.Width,
        /// so Width has to be set explicitly, not left to layout.
        /// </summary>
        internal void UpdateEllipses(Dimensions dimensions)
        {
            for (int i = 0; i < 6; i++)
            {
                Ellipse ellipse = this.Children[i] as Ellipse;
                if (ellipse == null)
                {
                    return;
                }

                // Binding to the panel's own properties means a later change to either brush
                // repaints the rings without calling this method again; even indices, starting
                // with the first ellipse, use the dark brush and odd indices use the light one.
                ellipse.SetBinding(Shape.FillProperty, new Binding(i % 2 == 0 ? "DarkRingsFill" : "LightRingsFill") { Source = this });
                double diameter = 2 * dimensions.RDimensions[5 - i];
                // Example: with Width 100 and a radius of 20, the diameter is 40 and the offset is
                // (100 - 40) / 2 = 30, so the circle spans 30 to 70 on both axes.
                double fromLeftOrTop = (this.Width - diameter) / 2;
                ellipse.Arrange(new Rect(fromLeftOrTop, fromLeftOrTop, diameter, diameter));
            }
        }

        #endregion UpdateEllipses

        #endregion Internal

        #endregion Methods
    }
}
