using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Infragistics.Controls.Timelines
{
    /// <summary>
    /// Where the axis lies next to an EventTitlesPanel.
    /// </summary>
    public enum AxisPosition
    {
        Top,
        Bottom
    }

    /// <summary>
    /// Spacing the title layout adds right of and away from the axis beside each title.
    /// </summary>
    public class EventTitleLayoutSettings
    {
        public EventTitleLayoutSettings()
        {
            this.HorizontalOffset = 4;
            this.VerticalOffset = 2;
        }

        public double HorizontalOffset { get; set; }

        public double VerticalOffset { get; set; }
    }

    /// <summary>
    /// The title of an event entry; its content is the data item.
    /// </summary>
    public class EventTitle : ContentControl
    {
        static EventTitle()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(EventTitle), new FrameworkPropertyMetadata(typeof(EventTitle)));
        }

        internal EventTitle(EventEntry eventEntry)
        {
            this.EventEntry = eventEntry;
        }

        public EventEntry EventEntry { get; private set; }

        /// <summary>
        /// Set by the title layout: false hides a title that found no row.
        /// </summary>
        public bool LayoutVisible
        {
            get { return this.Visibility == Visibility.Visible; }
            set { this.Visibility = value ? Visibility.Visible : Visibility.Hidden; }
        }
    }

    /// <summary>
    /// Holds the event titles of a timeline and lays them out in rows beside the axis.
    /// </summary>
    public class EventTitlesPanel : Canvas
    {
        public static readonly DependencyProperty PositionProperty =
            DependencyProperty.Register("Position", typeof(AxisPosition), typeof(EventTitlesPanel),
                new FrameworkPropertyMetadata(AxisPosition.Bottom, FrameworkPropertyMetadataOptions.AffectsArrange));

        public XamTimeline Timeline { get; internal set; }

        /// <summary>
        /// The side of the panel the axis lies on; rows start from that side.
        /// </summary>
        public AxisPosition Position
        {
            get { return (AxisPosition)this.GetValue(PositionProperty); }
            set { this.SetValue(PositionProperty, value); }
        }

        protected override Size ArrangeOverride(Size arrangeSize)
        {
            if (this.Timeline != null)
            {
                // Only titles of entries inside the visible part take rows; the others are hidden.
                TimelineAxis axis = this.Timeline.Axis;
                ILookup<bool, EventTitle> titles = this.Children.OfType<EventTitle>().ToLookup(title => axis.IsPointVisible(title.EventEntry.TimeValue));
                foreach (EventTitle title in titles[false])
                {
                    title.LayoutVisible = false;
                }
                new RowBasedLayoutAlgorithm(this).Layout(new Rect(arrangeSize), titles[true]);
            }
            return arrangeSize;
        }
    }
}
