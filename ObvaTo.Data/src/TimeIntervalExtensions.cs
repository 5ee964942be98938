using System;

namespace ObvaTo.Data
{
    /// <summary>
    /// Имеет смысл частенько проверять, а входят ли данные в интервал
    /// </summary>
    public static class TimeIntervalExtensions
    {
        /// <summary>
        /// Проверяет, попадает ли момент времени в интервал (границы включаются,
        /// интервал без окончания открыт справа)
        /// </summary>
        public static bool Contains(this ISimpleTimeInterval interval, DateTime time)
        {
            // A null interval contains nothing.
            if (interval == null) return false;

            if (interval.PeriodEnd == null)
            {
                return (interval.PeriodStart <= time);
            }
            if (interval.PeriodStart <= time)
            {
                return (interval.PeriodEnd.Value >= time);
            }
            return false;
        }

        /// <summary>
        /// Проверяет, находится ли полностью второй интервал внутри данного интервала
        /// </summary>
        public static bool Contains(this ISimpleTimeInterval interval, ISimpleTimeInterval anotherInterval)
        {
            if (interval == null || anotherInterval == null) return false;
            if (!Contains(interval, anotherInterval.PeriodStart))
                return false;

            // An open-ended inner interval fits only in an outer interval that is also open-ended.
            if (anotherInterval.PeriodEnd == null)
            {
                return interval.PeriodEnd == null;
            }

            return Contains(interval, anotherInterval.PeriodEnd.Value);
        }

        /// <summary>
        /// Проверяет, имеют ли два интервала общее пересечение
        /// </summary>
        public static bool OverlapsWith(this ISimpleTimeInterval timeInterval, ISimpleTimeInterval anotherInterval)
        {
            if (anotherInterval == null) return false;

            return timeInterval.OverlapsWith(anotherInterval.PeriodStart, anotherInterval.PeriodEnd);
        }

        /// <summary>
        /// Проверяет, имеют ли два интервала общее пересечение
        /// </summary>
        public static bool OverlapsWith(this ISimpleTimeInterval interval, DateTime start, DateTime? end)
        {
            if (interval == null) return false;

            // Two closed intervals overlap if either one holds an endpoint of the other, so
            // touching ends count as overlap.
            if (interval.PeriodEnd != null && end != null)
            {
                return (interval.Contains(start) || interval.Contains(end.Value)||
                        interval.PeriodStart.IsInRange(start, end.Value)||
                        interval.PeriodEnd.Value.IsInRange(start, end.Value));
            }

            // Two open-ended intervals always overlap eventually.
            if (interval.PeriodEnd == null && end == null) return true;

            if (interval.PeriodEnd != null && end == null)
            {
                return start <= interval.PeriodEnd.Value;
            }

            // Only the given range is closed here, so overlap needs this interval to start by that
            // range's end.
            return interval.PeriodStart <= end.Value;
        }
    }
}
