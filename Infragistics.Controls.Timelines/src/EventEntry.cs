using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Infragistics.Controls.Timelines
{
    /// <summary>
    /// One data item of the timeline at its place on the axis, kept in the Pool while the item stays.
    /// </summary>
    public class EventEntry
    {
        internal EventEntry()
        {
        }

        /// <summary>
        /// The item's time as an axis value (DateTimeHelper.ToDouble).
        /// </summary>
        public double TimeValue { get; internal set; }

        /// <summary>
        /// The item's marker on the axis.
        /// </summary>
        public AxisEvent AxisEvent { get; internal set; }

        internal EventTitle Title { get; set; }
    }

    /// <summary>
    /// A brush resolved for an element.
    /// </summary>
    public interface IActualFill
    {
        Brush ActualFill { get; }
    }

    /// <summary>
    /// The marker of an event on the axis. It is drawn with Fill, which the title layout sets to
    /// ActualFill (the marker's Foreground) once the event's title is shown.
    /// </summary>
    public class AxisEvent : Control, IActualFill
    {
        public static readonly DependencyProperty FillProperty =
            DependencyProperty.Register("Fill", typeof(Brush), typeof(AxisEvent), new PropertyMetadata(null));

        static AxisEvent()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(AxisEvent), new FrameworkPropertyMetadata(typeof(AxisEvent)));
        }

        public Brush Fill
        {
            get { return (Brush)this.GetValue(FillProperty); }
            set { this.SetValue(FillProperty, value); }
        }

        public Brush ActualFill
        {
            get { return this.Foreground; }
        }
    }
}
