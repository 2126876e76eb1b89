using System;

namespace Infragistics.Controls.Timelines
{
    /// <summary>
    /// Holds the visible part of the timeline's axis.
    /// </summary>
    public class Zoombar
    {
        public Zoombar()
        {
            this.Range = new ZoombarRange();
        }

        public ZoombarRange Range { get; private set; }
    }

    /// <summary>
    /// The visible part of the axis: Scale is the visible fraction of the whole axis, Scroll the position
    /// (0 to 1) of the visible part within what can be scrolled.
    /// </summary>
    public class ZoombarRange
    {
        public ZoombarRange()
        {
            this.Scale = 1;
        }

        public double Scale { get; private set; }

        public double Scroll { get; private set; }

        /// <summary>
        /// Raised when the scale or scroll is set.
        /// </summary>
        public event EventHandler Changed;

        /// <summary>
        /// Sets scale and scroll; scroll is clamped to 0..1.
        /// </summary>
        public void FromScaleScroll(double scale, double scroll)
        {
            this.Scale = scale;
            this.Scroll = Math.Max(0, Math.Min(1, scroll));
            if (this.Changed != null)
            {
                this.Changed(this, EventArgs.Empty);
            }
        }
    }
}
