/*
 * Tests that DateTimeHelper turns a date into a double that grows with time and back without loss,
 * and that FromDouble clamps negative input and truncates fractions.
 */
using System;
using Infragistics.Controls.Timelines;
using Xunit;

namespace Tests.Timelines
{
    public class DateTimeHelperTests
    {
        [Fact]
        public void DateToAxisValueAndBack()
        {
            DateTime date = new DateTime(2024, 1, 5, 13, 30, 15);
            double value = DateTimeHelper.ToDouble(date);
            Assert.True(value < DateTimeHelper.ToDouble(date.AddSeconds(1)));
            Assert.Equal(date, DateTimeHelper.FromDouble(value));
        }

        [Fact]
        public void NegativeValuesClampToZeroTicksAndFractionsAreTruncated()
        {
            Assert.Equal(DateTime.MinValue, DateTimeHelper.FromDouble(-5));
            // A value of 10.9 must give 10 ticks, not 11, so the fraction is cut off rather than
            // rounded.
            Assert.Equal(10, DateTimeHelper.FromDouble(10.9).Ticks);
        }
    }
}
