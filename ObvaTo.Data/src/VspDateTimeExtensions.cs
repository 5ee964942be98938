/*
 * Date helpers: ToEndOfDay keeps the date and sets the time to 23:59:59, and IsInRange includes
 * both ends of the range.
 */
using System;

namespace ObvaTo.Data
{
    public static class VspDateTimeExtensions
    {
        public static DateTime ToEndOfDay(this DateTime dt)
        {
            // Milliseconds become zero, and the result has DateTimeKind.Unspecified whatever the
            // kind of dt.
            return new(dt.Year, dt.Month, dt.Day, 23, 59, 59);
        }

        public static bool IsInRange(this DateTime time, DateTime start, DateTime end)
        {
            return start <= time && end >= time;
        }
    }
}
