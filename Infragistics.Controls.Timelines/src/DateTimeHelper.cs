/*
 * Converts between a DateTime and its tick count held as a double.
 */
using System;

namespace Infragistics.Controls.Timelines
{
    internal static class DateTimeHelper
    {
        public static double ToDouble(DateTime dateTime)
        {
            return dateTime.Ticks;
        }

        public static DateTime FromDouble(double value)
        {
            if (value < 0)
            {
                // Negative values clamp to tick zero.
                value = 0;
            }
            return new DateTime((long)value);
        }
    }
}
