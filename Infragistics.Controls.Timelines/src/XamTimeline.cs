/*
 * Shows dated items as markers on an axis and their titles beside it; mouse drags move the
 * selection thumb or pan. A change of ItemsSource, DateMemberPath or a notifying collection's
 * contents runs Refresh, which reads each item's date, reuses pooled entries, hands them to Axis
 * and rebuilds the panels through ShowEntries, ending in UpdateAxis. UpdateAxis only repositions,
 * and it also runs on zoombar range changes, axis resizes and selection changes. A left press
 * starts one of two tools, which then receives moves and the release while it is active.
 * SelectedTime mirrors the axis's numeric selection as a DateTime.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]

namespace Infragistics.Controls.Timelines
{
    /// <summary>
    /// A timeline of dated items: a marker per item on the time axis, the items' titles in rows beside
    /// it, a thumb that is dragged from entry to entry, and panning by dragging anywhere else.
    /// </summary>
    [TemplatePart(Name = "PART_Axis", Type = typeof(Canvas))]
    [TemplatePart(Name = "PART_Thumb", Type = typeof(FrameworkElement))]
    [TemplatePart(Name = "PART_TitlesPanel", Type = typeof(EventTitlesPanel))]
    public class XamTimeline : Control
    {
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(XamTimeline),
                new PropertyMetadata(null, OnItemsSourceChanged));

        public static readonly DependencyProperty DateMemberPathProperty =
            DependencyProperty.Register("DateMemberPath", typeof(string), typeof(XamTimeline),
                new PropertyMetadata(null, OnDateMemberPathChanged));

        /// <summary>
        /// The key stays private, so only this control can set SelectedTime; it reads
        /// DateTime.MinValue until the axis first reports a selection change.
        /// </summary>
        private static readonly DependencyPropertyKey SelectedTimePropertyKey =
            DependencyProperty.RegisterReadOnly("SelectedTime", typeof(DateTime), typeof(XamTimeline),
                new PropertyMetadata(DateTime.MinValue));

        public static readonly DependencyProperty SelectedTimeProperty = SelectedTimePropertyKey.DependencyProperty;

        /// <summary>
        /// Keyed by item and kept across Refresh calls, so an item that stays in the source keeps
        /// its marker and title objects.
        /// </summary>
        private readonly Pool _pool = new Pool();
        private readonly DraggingTool _draggingTool;
        private readonly PanningTool _panningTool;
        /// <summary>
        /// Still refers to the last chosen tool after that tool stops, so the handlers below also
        /// check IsActive.
        /// </summary>
        private Infragistics.Tool _activeTool;
        private Canvas _axisPanel;
        private EventTitlesPanel _titlesPanel;

        static XamTimeline()
        {
            // Together with the ThemeInfo attribute, the default template is looked up in this
            // assembly's generic theme under this type's key.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(XamTimeline), new FrameworkPropertyMetadata(typeof(XamTimeline)));
        }

        public XamTimeline()
        {
            this.Zoombar = new Zoombar();
            // The axis is built over the zoombar's range, so the zoombar has to exist first.
            this.Axis = new TimelineAxis(this.Zoombar.Range);
            this.EventTitleLayoutSettings = new EventTitleLayoutSettings();
            _draggingTool = new DraggingTool(this);
            _panningTool = new PanningTool(this);
            // A scale or scroll change only repositions; it never rebuilds entries.
            this.Zoombar.Range.Changed += delegate { this.UpdateAxis(); };
            this.Axis.SelectedTimeValueChanged += delegate
            {
                this.SetValue(SelectedTimePropertyKey, DateTimeHelper.FromDouble(this.Axis.SelectedTimeValue));
                this.UpdateAxis();
            };
        }

        public TimelineAxis Axis { get; private set; }

        public Zoombar Zoombar { get; private set; }

        public EventTitleLayoutSettings EventTitleLayoutSettings { get; set; }

        /// <summary>
        /// The dated items; each gets an entry on the axis and a title.
        /// </summary>
        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)this.GetValue(ItemsSourceProperty); }
            set { this.SetValue(ItemsSourceProperty, value); }
        }

        /// <summary>
        /// The name of the items' DateTime property; when unset the items are DateTime values.
        /// </summary>
        public string DateMemberPath
        {
            get { return (string)this.GetValue(DateMemberPathProperty); }
            set { this.SetValue(DateMemberPathProperty, value); }
        }

        /// <summary>
        /// The time the axis thumb marks.
        /// </summary>
        public DateTime SelectedTime
        {
            get { return (DateTime)this.GetValue(SelectedTimeProperty); }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Takes the markers and titles out of the old template's panels before the fields move
            // to the new parts; an element still inside the old panel would throw when it is added
            // to the new one.
            this.ShowEntries(false);
            if (_axisPanel != null)
            {
                // Unhooks the old canvas so its resizing no longer drives Axis.Width.
                _axisPanel.SizeChanged -= this.OnAxisSizeChanged;
            }
            _axisPanel = this.GetTemplateChild("PART_Axis") as Canvas;
            _titlesPanel = this.GetTemplateChild("PART_TitlesPanel") as EventTitlesPanel;
            FrameworkElement thumb = this.GetTemplateChild("PART_Thumb") as FrameworkElement;
            // Without a thumb part Axis.Thumb is null, and UpdateAxis then skips placing the
            // thumb.
            this.Axis.Thumb = thumb == null ? null : new AxisThumb(thumb, this);
            if (_axisPanel != null)
            {
                _axisPanel.SizeChanged += this.OnAxisSizeChanged;
            }
            if (_titlesPanel != null)
            {
                _titlesPanel.Timeline = this;
            }
            // Puts the current entries into the new panels and places them.
            this.ShowEntries(true);
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            // Both tools get the press position, so whichever one is chosen starts with LastInput
            // at the press point.
            _draggingTool.SetInput(e);
            _panningTool.SetInput(e);
            // The panning tool never starts through CanStart: it takes the drags the dragging tool does not.
            _activeTool = _draggingTool.CanStart() ? (Infragistics.Tool)_draggingTool : _panningTool;
            // Start captures the mouse on this control, so moves and the release arrive here even
            // when the pointer leaves it.
            _activeTool.Start();
            // Marks the press as consumed so it does not bubble to parent elements.
            e.Handled = true;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            // Moves with no running drag are ignored.
            if (_activeTool != null && _activeTool.IsActive)
            {
                _activeTool.SetInput(e);
                _activeTool.MouseMove();
            }
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            if (_activeTool != null && _activeTool.IsActive)
            {
                _activeTool.SetInput(e);
                // Nothing here stops the tool; the release ends the drag only if the tool stops
                // itself, otherwise it keeps running until capture is lost.
                _activeTool.MouseLeftButtonUp();
            }
        }

        protected override void OnLostMouseCapture(MouseEventArgs e)
        {
            base.OnLostMouseCapture(e);
            // Tool.Stop clears IsActive before it releases capture, so the LostMouseCapture that
            // release raises finds the tool inactive and does not call Stop again.
            if (_activeTool != null && _activeTool.IsActive)
            {
                // Capture has moved elsewhere, so the drag cannot go on; the tool is ended.
                _activeTool.Stop();
            }
        }

        private static void OnItemsSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            XamTimeline timeline = (XamTimeline)d;
            // Only collections that raise change notifications are watched; edits to a plain list
            // stay unseen until ItemsSource or DateMemberPath is set again.
            INotifyCollectionChanged oldItems = e.OldValue as INotifyCollectionChanged;
            INotifyCollectionChanged newItems = e.NewValue as INotifyCollectionChanged;
            if (oldItems != null)
            {
                // Detaching from the replaced collection keeps it from refreshing this control
                // afterwards.
                oldItems.CollectionChanged -= timeline.OnItemsChanged;
            }
            if (newItems != null)
            {
                newItems.CollectionChanged += timeline.OnItemsChanged;
            }
            // Runs for any new value; null empties the axis.
            timeline.Refresh();
        }

        private static void OnDateMemberPathChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((XamTimeline)d).Refresh();
        }

        private void OnItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            this.Refresh();
        }

        private void OnAxisSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Keeps the axis width equal to the canvas width before everything is placed again.
            this.Axis.Width = _axisPanel.ActualWidth;
            this.UpdateAxis();
        }

        /// <summary>
        /// Turns the items into entries, reusing the pooled entry (and its marker and title) of an item
        /// that was there before; entries of items that are gone leave the pool.
        /// </summary>
        private void Refresh()
        {
            List<EventEntry> entries = new List<EventEntry>();
            // Starts a pass over the pool; AddSeriesEntry in the loop and RemoveUnused after it
            // finish the pass, so the three calls must keep this order.
            _pool.ClearUsedSeriesItems();
            if (this.ItemsSource != null)
            {
                foreach (object item in this.ItemsSource)
                {
                    object date = this.GetDate(item);
                    // Skips items whose date is missing, null or not a DateTime; a DateTime?
                    // property holding a value boxes as DateTime and passes, while one holding
                    // null is skipped.
                    if (!(date is DateTime))
                    {
                        continue;
                    }
                    EventEntry entry = _pool.GetEntry(item);
                    if (entry == null)
                    {
                        // A new item gets its marker and title once; later refreshes reuse them
                        // through the pool.
                        entry = new EventEntry();
                        entry.AxisEvent = new AxisEvent();
                        // The title shows the item object itself as its content.
                        entry.Title = new EventTitle(entry) { Content = item };
                    }
                    // Set for reused entries too, so a changed date moves the existing marker.
                    entry.TimeValue = DateTimeHelper.ToDouble((DateTime)date);
                    _pool.AddSeriesEntry(item, entry);
                    // When an item occurs twice in the source and GetEntry returns the entry
                    // already taken this pass, the check keeps it in the list once, so it gets no
                    // second marker.
                    if (!entries.Contains(entry))
                    {
                        entries.Add(entry);
                    }
                }
            }
            _pool.RemoveUnused();
            this.ShowEntries(false);
            this.Axis.SetEntries(entries);
            // Adds the markers and titles of the new list and places them.
            this.ShowEntries(true);
            // A selection outside the new range, as can happen after items are removed, moves to
            // the range's minimum.
            if (this.Axis.SelectedTimeValue < this.Axis.InternalMinimum || this.Axis.SelectedTimeValue > this.Axis.InternalMaximum)
            {
                this.Axis.SelectedTimeValue = this.Axis.InternalMinimum;
            }
        }

        /// <summary>
        /// The item's date; items without one (as while DateMemberPath is not set yet) are left out.
        /// </summary>
        private object GetDate(object item)
        {
            // With no path the item itself is taken as the date, so a collection of DateTime
            // values works directly; a null item comes back null and is then skipped.
            if (string.IsNullOrEmpty(this.DateMemberPath) || item == null)
            {
                return item;
            }
            // Looked up on each item's own type, so items of different types can each supply the
            // property; a type without it yields null and the item is skipped.
            PropertyInfo property = item.GetType().GetProperty(this.DateMemberPath);
            return property == null ? null : property.GetValue(item, null);
        }

        /// <summary>
        /// Takes the markers and titles of the entries out of the template's panels, or puts them in.
        /// </summary>
        private void ShowEntries(bool show)
        {
            if (_axisPanel != null)
            {
                // Only AxisEvent children are removed, so the thumb and any other canvas children
                // stay; ToList takes a snapshot because removing while enumerating Children would
                // throw.
                foreach (AxisEvent marker in _axisPanel.Children.OfType<AxisEvent>().ToList())
                {
                    _axisPanel.Children.Remove(marker);
                }
            }
            if (_titlesPanel != null)
            {
                // The titles panel is cleared entirely, unlike the axis canvas.
                _titlesPanel.Children.Clear();
            }
            if (!show)
            {
                return;
            }
            // Children are added in the order of Axis.Entries.
            foreach (EventEntry entry in this.Axis.Entries)
            {
                if (_axisPanel != null)
                {
                    _axisPanel.Children.Add(entry.AxisEvent);
                }
                if (_titlesPanel != null)
                {
                    _titlesPanel.Children.Add(entry.Title);
                }
            }
            // New children need positions right away.
            this.UpdateAxis();
        }

        /// <summary>
        /// Places the markers and the thumb at their times and lays the titles out again.
        /// </summary>
        private void UpdateAxis()
        {
            foreach (EventEntry entry in this.Axis.Entries)
            {
                // Centres the marker on its time: at position 200 with a width of 10 its left edge
                // is set to 195.
                Canvas.SetLeft(entry.AxisEvent, this.Axis.GetWindowBasedPosition(entry.TimeValue) - entry.AxisEvent.Width / 2);
            }
            if (this.Axis.Thumb != null)
            {
                FrameworkElement thumb = this.Axis.Thumb.Element;
                // Centres the thumb on the selected time the same way.
                Canvas.SetLeft(thumb, this.Axis.GetWindowBasedPosition(this.Axis.SelectedTimeValue) - thumb.Width / 2);
            }
            if (_titlesPanel != null)
            {
                // Asks the titles panel for a new arrange pass so the titles follow the moved
                // markers.
                _titlesPanel.InvalidateArrange();
            }
        }
    }
}
