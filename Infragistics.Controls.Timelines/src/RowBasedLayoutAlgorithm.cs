/*
 * Stacks event titles into rows so that titles in one row do not overlap horizontally and all rows
 * fit the window height. Layout sorts titles by time and makes two passes: titles that would run
 * past the right edge are first pushed left to end at it and packed from the right, then the rest
 * are packed rightward from their axis position. Each row keeps a free span between rowLefts and
 * rowRights. A title joins the first row whose span holds it without exceeding the height budget,
 * else opens a new row, else gets row -1. SetRowPositioins then turns rows into Y values, and
 * PlaceElements arranges or hides each title.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Infragistics.Controls.Timelines
{
    internal class RowBasedLayoutAlgorithm
    {
        private List<EventTitle> elements;
        private List<Double> rowHeights;
        /// <summary>
        /// Free horizontal span still open in each row, index-matched with rowHeights.
        /// </summary>
        private List<Double> rowLefts, rowRights;
        /// <summary>
        /// Sum of rowHeights, kept at or below the window height.
        /// </summary>
        private double totalRowHeight;
        private Rect[] elementRect;
        /// <summary>
        /// Row index per sorted title; -1 means it did not fit and is hidden.
        /// </summary>
        private int[] elementRow;

        /// <summary>
        /// Initializes a new instance of the <see cref="RowBasedLayoutAlgorithm"/> class.
        /// </summary>
        /// 
        /// <param name="titlesPanel">Titles panel.</param>
        /// 
        public RowBasedLayoutAlgorithm(EventTitlesPanel titlesPanel)
        {
            this.TitlesPanel = titlesPanel;
        }

        private EventTitlesPanel TitlesPanel
        {
            get;
            set;
        }

        /// <summary>
        /// Lays out the specified titles within the given rectangle.
        /// </summary>
        /// 
        /// <param name="window">Window.</param>
        /// <param name="titles">Titles.</param>
        ///
        public void Layout(Rect window, IEnumerable<EventTitle> titles)
        {
            IOrderedEnumerable<EventTitle> sorted = from el in titles orderby el.EventEntry.TimeValue select el;

            this.elements = new List<EventTitle>(sorted);

            var timeline = this.TitlesPanel.Timeline;
            var axis = timeline.Axis;

            int size = this.elements.Count;
            this.rowHeights = new List<double>();
            this.rowLefts = new List<double>();
            this.rowRights = new List<double>();
            this.totalRowHeight = 0;
            this.elementRow = new int[size];
            this.elementRect = new Rect[size];

            var settings = timeline.EventTitleLayoutSettings;
            var horizontalOffset = settings.HorizontalOffset;
            var verticalOffset = settings.VerticalOffset;

            // Rect is a value, so this widens only the local copy; it offsets the horizontalOffset
            // added to each width so that gap alone does not push a title past the right edge.
            window.Width += horizontalOffset;
            for (int i = 0; i < this.elements.Count; i++)
            {
                EventTitle el = this.elements[i];
                double xi = axis.GetWindowBasedPosition(el.EventEntry.TimeValue);
                double left = window.Left + xi;
                double width = el.DesiredSize.Width + horizontalOffset;
                double height = el.DesiredSize.Height + verticalOffset;

                if (left + width > window.Right)
                {
                    // diff is negative, so the title shifts left to end exactly at window.Right;
                    // e.g. Right 500, left 470, width 60 gives diff -30 and xi 440.
                    double diff = window.Right - (left + width);
                    AssignRowRight(i, left + diff, width, height, window);
                }
            }

            for (int i = 0; i < this.elements.Count; i++)
            {
                EventTitle el = this.elements[i];
                double xi = axis.GetWindowBasedPosition(el.EventEntry.TimeValue);
                double left = window.Left + xi;
                double width = el.DesiredSize.Width + horizontalOffset;
                double height = el.DesiredSize.Height + verticalOffset;

                if (left + width <= window.Right)
                {
                    AssignRowLeft(i, left, width, height, window);
                }
            }

            SetRowPositioins(window);
            this.PlaceElements();
        }

        private void AssignRowRight(int i, double xi, double width, double height, Rect window)
        {
            int index = -1;

            index = 0;
            for (; index < this.rowHeights.Count; index++)
            {
                if (xi >= this.rowLefts[index] && xi + width <= this.rowRights[index])
                {
                    // A row takes the height of its tallest title; the join is refused if that
                    // growth would exceed window.Height, and the search moves to the next row.
                    double newHeight = Math.Max(this.rowHeights[index], height);
                    if ((this.totalRowHeight - this.rowHeights[index] + newHeight) <= window.Height)
                    {
                        this.totalRowHeight = (this.totalRowHeight - this.rowHeights[index] + newHeight);
                        this.rowHeights[index] = newHeight;
                        // The new title occupies the right end of the free span, so the span now
                        // ends at its left edge.
                        this.rowRights[index] = xi;
                        break;
                    }
                }
            }

            if (index == this.rowHeights.Count)
            {
                if (this.totalRowHeight + height <= window.Height)
                {
                    this.totalRowHeight += height;
                    this.rowHeights.Add(height);
                    this.rowLefts.Add(window.Left);
                    this.rowRights.Add(xi);
                }
                else
                {
                    index = -1;
                }
            }

            // Only X and width are known here; Y is filled in by SetRowPositioins.
            this.elementRow[i] = index;
            this.elementRect[i] = new Rect(xi, 0d, width, 0d);
        }

        private void AssignRowLeft(int i, double xi, double width, double height, Rect window)
        {
            int index = -1;

            index = 0;
            for (; index < this.rowHeights.Count; index++)
            {
                if (xi >= this.rowLefts[index] && xi + width <= this.rowRights[index])
                {
                    double newHeight = Math.Max(this.rowHeights[index], height);
                    if ((this.totalRowHeight - this.rowHeights[index] + newHeight) <= window.Height)
                    {
                        this.totalRowHeight = (this.totalRowHeight - this.rowHeights[index] + newHeight);
                        this.rowHeights[index] = newHeight;
                        // Titles arrive in time order, so the free span's start moves past this
                        // title; e.g. A at 10 width 60 sets it to 70, so B at 50 opens a new row
                        // while C at 80 joins row 0.
                        this.rowLefts[index] = xi + width;
                        break;
                    }
                }
            }

            if (index == this.rowHeights.Count)
            {
                if (this.totalRowHeight + height <= window.Height)
                {
                    this.totalRowHeight += height;
                    this.rowHeights.Add(height);
                    this.rowLefts.Add(xi + width);
                    this.rowRights.Add(window.Right);
                }
                else
                {
                    index = -1;
                }
            }
            this.elementRow[i] = index;
            this.elementRect[i] = new Rect(xi, 0d, width, 0d);
        }

        private void SetRowPositioins(Rect window)
        {
            var rowYs = new double[this.rowHeights.Count];
            if (this.TitlesPanel.Position == AxisPosition.Top)
            {
                // Top: row 0 starts at Y 0 and later rows stack downward.
                double y = 0d;
                for (int i = 0; i < this.rowHeights.Count; i++)
                {
                    rowYs[i] = y;
                    y += this.rowHeights[i];
                }
            }
            else
            {
                var timeline = this.TitlesPanel.Timeline;
                var settings = timeline.EventTitleLayoutSettings;
                var verticalOffset = settings.VerticalOffset;

                // Otherwise rows stack upward with row 0 lowest; starting at window.Bottom plus
                // verticalOffset cancels the offset included in row 0's height, so row 0's tallest
                // title ends at window.Bottom.
                double y = window.Bottom + verticalOffset;
                for (int i = 0; i < this.rowHeights.Count; i++)
                {
                    rowYs[i] = y - this.rowHeights[i];
                    y = rowYs[i];
                }
            }

            for (int i = 0; i < this.elements.Count; i++)
            {
                if (this.elementRow[i] != -1)
                {
                    double y = rowYs[this.elementRow[i]];
                    elementRect[i].Y = y;
                }
            }
        }

        private void PlaceElements()
        {
            for (int i = 0; i < elementRect.Length; i++)
            {
                EventTitle element = this.elements[i];
                if (this.elementRow[i] != -1)
                {
                    Rect rect = elementRect[i];
                    Canvas.SetLeft(element, rect.Left);
                    Canvas.SetTop(element, rect.Top);
                    element.LayoutVisible = true;

                    // The final size is the desired size without the offsets added for row
                    // packing.
                    Rect final = new Rect(rect.Left, rect.Top, element.DesiredSize.Width, element.DesiredSize.Height);
                    element.Arrange(final);

                    if (element.EventEntry.AxisEvent != null)
                    {
                        IActualFill afAxisEvent = element.EventEntry.AxisEvent as IActualFill;
                        if (afAxisEvent != null)
                        {
                            // Copies the axis event's computed fill onto its Fill when it exposes
                            // IActualFill.
                            element.EventEntry.AxisEvent.Fill = afAxisEvent.ActualFill;
                        }
                    }
                }
                else
                {
                    // Unplaced titles are arranged off-screen at zero size and flagged invisible.
                    Rect rect = new Rect(-1, -1, 0, 0);
                    element.Arrange(rect);
                    element.LayoutVisible = false;
                }

            }
        }
    }
}
