/*
 * Scrolls the timeline's zoombar horizontally while the mouse is dragged. Start records the press
 * point and shows a hand cursor. Each move compares the pointer with that point and, once the
 * distance reaches 25 pixels, converts it to a scroll offset at unchanged scale. Stop restores the
 * arrow cursor. CanStart always returns false.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace Infragistics.Controls.Timelines
{
    public class PanningTool : Infragistics.Tool
    {
        private const int MinMovingDistance = 25;

        private XamTimeline _timeline;
        private Point _prevPoint;

        /// <summary>
        /// Initializes a new instance of the <see cref="PanningTool"/> class.
        /// </summary>
        /// <param name="timeline">Timeline.</param>
        public PanningTool(XamTimeline timeline)
            : base(timeline)
        {
            this.Timeline = timeline;
        }

        private XamTimeline Timeline
        {
            get { return _timeline; }
            set { _timeline = value; }
        }

        private Point PrevPoint
        {
            get { return _prevPoint; }
            set { _prevPoint = value; }
        }
        #region Tool Members
        public override bool CanStart()
        {
            return false;
        }
        /// <summary>
        /// Starts this instance.
        /// </summary>
        public override void Start()
        {
            base.Start();
            this.PrevPoint = this.LastInput.DocMousePosition;
            this.Timeline.Cursor = Cursors.Hand;
        }

        public override void MouseMove()
        {
            base.MouseMove();

            Point newPoint = this.LastInput.DocMousePosition;
            
            // Dragging left gives a positive value and scrolls forward. PrevPoint advances only
            // when a scroll is applied, so small moves accumulate until they pass the threshold.
            double movementInPixels = this.PrevPoint.X - newPoint.X;
            if (Math.Abs(movementInPixels) < MinMovingDistance)
            {
                return;
            }

            double scrollableSize = this.Timeline.Axis.SizeInPixels - this.Timeline.Axis.Width;

            // Below one pixel of scrollable width there is nothing to pan, and the division below
            // never sees zero.
            if (scrollableSize < 1)
            {
                return;
            }

            // Pixels become a fraction of the scrollable width: dragging 40 pixels over a 1000
            // pixel axis in a 200 pixel view adds 40/800 = 0.05 to Scroll.
            double scrollDelta = movementInPixels / scrollableSize;

            double scroll = this.Timeline.Zoombar.Range.Scroll + scrollDelta;
            double scale = this.Timeline.Zoombar.Range.Scale;

            this.Timeline.Zoombar.Range.FromScaleScroll(scale, scroll);
            
            this.PrevPoint = newPoint;
        }
        
        /// <summary>
        /// Occurs on the mouse left button up.
        /// </summary>
        public override void MouseLeftButtonUp()
        {
            this.StopTool();
        }
        public override void Stop()
        {
            this.Timeline.Cursor = Cursors.Arrow;
            base.Stop();
        }
        #endregion

    }
}
