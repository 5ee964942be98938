/*
 * Holds a day and month with no year and orders such pairs by month, then by day, so dates within
 * a year can be compared. Equality, hashing and the operators all follow that ordering.
 */
using System;

namespace ObvaTo.Data
{
    /// <summary>
    /// Represents day within a year and helpul for checking period
    /// </summary>
    public class PeriodDay : IComparable<PeriodDay>, IComparable
    {
        /// <summary>
        /// Max Day in a month
        /// </summary>
        static int[] maxDays = new int[] { 31, 29, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31 };
        public int Day { get; set; }
        public int Month { get; set; }

        /// <summary>
        /// The constructor stores the values without checking them, so call Validate first to
        /// reject a pair like 31 April.
        /// </summary>
        public PeriodDay(int day, int month)
        {
            Day = day;
            Month = month;
        }

        /// <summary>
        /// The table allows 29 February, so that day passes for any year.
        /// </summary>
        public static bool Validate(int day, int month) =>
            month >= 1 && month <= 12 && day >= 1 && day <= maxDays[month - 1];

        public override bool Equals(object? obj)
        {
            if (obj == null || obj.GetType() != GetType())
                return false;
            return CompareTo((PeriodDay)obj) == 0;
        }

        public override int GetHashCode()
        {
            // A valid Day stays below 32, so each valid pair gets its own code; 15 February gives
            // 2*32+15 = 79.
            return Month * 32 + Day;
        }

        public int CompareTo(PeriodDay other)
        {
            // Month decides first, so 30 January is less than 1 February.
            if (Month == other.Month)
            {
                if (Day == other.Day)
                    return 0;
                else if (Day < other.Day)
                    return -1;
                return 1;
            }
            if (Month < other.Month)
                return -1;
            return 1;
        }

        public int CompareTo(object? obj)
        {
            // An object of any other type throws ArgumentException instead of being ordered.
            if (obj.GetType() != GetType())
                throw new ArgumentException();
            return CompareTo((PeriodDay)obj);
        }

        public static bool operator >(PeriodDay a, PeriodDay b) => a.CompareTo(b) > 0;
        public static bool operator >=(PeriodDay a, PeriodDay b) => a.CompareTo(b) >= 0;
        public static bool operator <(PeriodDay a, PeriodDay b) => a.CompareTo(b) < 0;
        public static bool operator <=(PeriodDay a, PeriodDay b) => a.CompareTo(b) <= 0;
    }
}
