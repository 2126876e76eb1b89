/*
 * Tests that a TimelineAxis over a ZoombarRange, 500 units wide and given one entry, maps that
 * entry's time to a finite window position, reports it visible and lists exactly that entry in
 * VisibleEntries.
 */
using System;
using System.Collections.Generic;
using Infragistics.Controls.Timelines;
using Xunit;

namespace Tests.Timelines
{
    public class TimelineAxisTests
    {
        [Fact]
        public void SingleEntryGetsAFiniteVisiblePosition()
        {
            TimelineAxis axis = new TimelineAxis(new ZoombarRange()) { Width = 500 };
            EventEntry entry = new EventEntry { TimeValue = DateTimeHelper.ToDouble(new DateTime(2024, 3, 1)) };
            axis.SetEntries(new List<EventEntry> { entry });

            Assert.True(double.IsFinite(axis.GetWindowBasedPosition(entry.TimeValue)));
            Assert.True(axis.IsPointVisible(entry.TimeValue));
            Assert.Equal(new[] { entry }, axis.VisibleEntries);
        }
    }
}
