/*
 * Local wall-clock time, and a test of whether two DateTimes share a calendar date.
 */
using System;

namespace Gravity
{
    public static class TimeUtility
    {
        public static DateTime Now()
        {
            return DateTime.Now;
        }

        public static bool IsSameDay(DateTime a, DateTime b)
        {
            return a.Date == b.Date;
        }
    }
}
