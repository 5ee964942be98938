/*
 * Describes an immutable contract boundary as a month, a day and a time of day within a year.
 */
using System;

namespace ObvaTo.Data
{
    public class ContractTimeInfo : IEquatable<ContractTimeInfo>
    {
        /// <summary>
        /// January 1 at 00:00, which matches the natural start of years, months and days.
        /// </summary>
        public static readonly ContractTimeInfo Default = new ContractTimeInfo(1, 1, TimeSpan.Zero);

        public int Month { get; private set; }
        public int Day { get; private set; }
        public TimeSpan TimeSpan { get; private set; }

        public ContractTimeInfo(int month, int day, TimeSpan hourSpan)
        {
            if (month < 1 || month > 12) throw new ArgumentException(nameof(month));
            // Day is checked only against 31, whatever the month, so month 2 with day 30 is
            // accepted; the time span is not checked at all.
            if (day < 1 || day > 31) throw new ArgumentException(nameof(day));

            this.Month = month;
            this.Day = day;
            this.TimeSpan = hourSpan;
        }

        public ContractTimeInfo Clone()
        {
            return new ContractTimeInfo(Month, Day, TimeSpan);
        }

        public bool Equals(ContractTimeInfo another)
        {
            if (another == null) return false;
            if (Day != another.Day) return false;
            if (Month != another.Month) return false;
            if (TimeSpan != another.TimeSpan) return false;

            return true;
        }
    }
}
