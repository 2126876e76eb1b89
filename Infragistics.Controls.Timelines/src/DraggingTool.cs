/*
 * Lets the user drag the axis thumb to change the selected time. CanStart accepts a press only
 * when a thumb exists and the mouse is inside its bounds. Each mouse move then maps the pointer X
 * to a time and snaps it to the nearest visible event entry. If that time is visible, it is
 * written to the axis's SelectedTimeValue. Releasing the left button stops the tool.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Infragistics.Controls.Timelines
{
    public class DraggingTool : Infragistics.Tool
    {
        private XamTimeline _timeline;

        /// <summary>
        /// Initializes a new instance of the <see cref="DraggingTool"/> class.
        /// </summary>
        /// <param name="timeline">Timeline.</param>
        public DraggingTool(XamTimeline timeline)
            : base(timeline)
        {
            this.Timeline = timeline;
        }
        private XamTimeline Timeline
        {
            get { return _timeline; }
            set { _timeline = value; }
        }

        #region Tool Members

        public override bool CanStart()
        {
            if (this.Timeline.Axis.Thumb == null)
            {
                return false;
            }
            if (this.Timeline.Axis.Thumb.Bounds.Contains(this.LastInput.DocMousePosition))
            {
                return true;
            }
            return false;
        }
        
        public override void MouseMove()
        {
            Point mousePoint = this.LastInput.DocMousePosition;
            double mouseTime = this.Timeline.Axis.GetWindowBasedPixelValue(mousePoint.X);
            double time = GetClosestEntryTime(mouseTime);

            // Snapped times outside the visible range leave the selection unchanged.
            if (!this.Timeline.Axis.IsPointVisible(time))
            {
                return;
            }

            if (this.Timeline.Axis.SelectedTimeValue != time)
            {
                this.Timeline.Axis.SelectedTimeValue = time;
            }
        }

        public override void MouseLeftButtonUp()
        {
            this.StopTool();
        }
        #endregion

        /// <summary>
        /// The axis minimum is the starting candidate and wins ties, since only a strictly smaller
        /// distance replaces it; e.g. time 50 with minimum 0 and entries at 40 and 70 returns 40.
        /// </summary>
        private double GetClosestEntryTime(double time)
        {
            double closestValue = this.Timeline.Axis.InternalMinimum;
            double diff = Math.Abs(time - closestValue);
            if (this.Timeline.Axis.VisibleEntries == null)
            {
                // With no visible entries the raw time is returned unsnapped.
                return time;
            }
            foreach (EventEntry entry in this.Timeline.Axis.VisibleEntries)
            {
                double entryDiff = Math.Abs(time - entry.TimeValue);
                if (diff > entryDiff)
                {
                    diff = entryDiff;
                    closestValue = entry.TimeValue;
                }
                
            }
            return closestValue;
        }
    }
}
