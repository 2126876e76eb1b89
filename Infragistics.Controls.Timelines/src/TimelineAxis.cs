using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Infragistics.Controls.Timelines
{
    /// <summary>
    /// The time axis of a XamTimeline. Axis values run from InternalMinimum to InternalMaximum over
    /// SizeInPixels; the zoombar range picks the part of Width pixels that is shown, starting at x 0 of
    /// the timeline.
    /// </summary>
    public class TimelineAxis
    {
        private readonly ZoombarRange _range;
        private List<EventEntry> _entries = new List<EventEntry>();
        private double _selectedTimeValue;

        internal TimelineAxis(ZoombarRange range)
        {
            _range = range;
            this.InternalMaximum = 1;
        }

        /// <summary>
        /// The thumb that marks SelectedTimeValue; null when the template has none.
        /// </summary>
        public AxisThumb Thumb { get; internal set; }

        public double InternalMinimum { get; private set; }

        public double InternalMaximum { get; private set; }

        /// <summary>
        /// The visible width of the axis in pixels.
        /// </summary>
        public double Width { get; internal set; }

        /// <summary>
        /// The length of the whole axis in pixels at the zoombar's scale.
        /// </summary>
        public double SizeInPixels
        {
            get { return this.Width / _range.Scale; }
        }

        public double SelectedTimeValue
        {
            get { return _selectedTimeValue; }
            set
            {
                _selectedTimeValue = value;
                if (this.SelectedTimeValueChanged != null)
                {
                    this.SelectedTimeValueChanged(this, EventArgs.Empty);
                }
            }
        }

        public event EventHandler SelectedTimeValueChanged;

        /// <summary>
        /// The entries inside the visible part, or null when there are none.
        /// </summary>
        public IEnumerable<EventEntry> VisibleEntries
        {
            get
            {
                List<EventEntry> visible = _entries.Where(entry => this.IsPointVisible(entry.TimeValue)).ToList();
                return visible.Count == 0 ? null : visible;
            }
        }

        internal IList<EventEntry> Entries
        {
            get { return _entries; }
        }

        /// <summary>
        /// The x of a time value relative to the visible part.
        /// </summary>
        public double GetWindowBasedPosition(double time)
        {
            double size = this.SizeInPixels;
            return (time - this.InternalMinimum) / (this.InternalMaximum - this.InternalMinimum) * size
                - _range.Scroll * (size - this.Width);
        }

        /// <summary>
        /// The time value at an x of the visible part (inverse of GetWindowBasedPosition).
        /// </summary>
        public double GetWindowBasedPixelValue(double pixel)
        {
            double size = this.SizeInPixels;
            return this.InternalMinimum
                + (pixel + _range.Scroll * (size - this.Width)) / size * (this.InternalMaximum - this.InternalMinimum);
        }

        public bool IsPointVisible(double time)
        {
            double x = this.GetWindowBasedPosition(time);
            return x >= 0 && x <= this.Width;
        }

        /// <summary>
        /// Takes the entries and spans the axis from the earliest to the latest; entries all at one
        /// instant get a day, as the values are ticks, beside which a double holds no span of 1.
        /// </summary>
        internal void SetEntries(List<EventEntry> entries)
        {
            _entries = entries;
            this.InternalMinimum = entries.Count == 0 ? 0 : entries.Min(entry => entry.TimeValue);
            this.InternalMaximum = entries.Count == 0 ? 1 : entries.Max(entry => entry.TimeValue);
            if (this.InternalMaximum <= this.InternalMinimum)
            {
                this.InternalMaximum = this.InternalMinimum + TimeSpan.TicksPerDay;
            }
        }
    }

    /// <summary>
    /// The thumb element of the axis.
    /// </summary>
    public class AxisThumb
    {
        private readonly FrameworkElement _owner;

        internal AxisThumb(FrameworkElement element, FrameworkElement owner)
        {
            this.Element = element;
            _owner = owner;
        }

        internal FrameworkElement Element { get; private set; }

        /// <summary>
        /// The thumb's bounds relative to the timeline.
        /// </summary>
        public Rect Bounds
        {
            get { return new Rect(this.Element.TranslatePoint(new Point(), _owner), this.Element.RenderSize); }
        }
    }
}
