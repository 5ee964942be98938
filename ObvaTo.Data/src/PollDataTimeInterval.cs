/*
 * A FromTime poll-time value, either open-ended (start only) or bounded (start and end). ToString
 * writes the type name and dates joined by '+'. ParseInternal reads that layout back from an
 * already-split array, and equality and hashing compare both dates.
 */
using System;
using System.Globalization;

namespace ObvaTo.Data
{
    public sealed class PollDataTimeInterval : PollDataTimeBase
    {
        public DateTime TimeStart { get; private set; }
        public DateTime? TimeEnd { get; private set; }

        public PollDataTimeInterval(DateTime timeStart)
            : base(PollDataTimeTypeEnum.FromTime)
        {
            this.TimeStart = timeStart;
        }

        public PollDataTimeInterval(DateTime timeStart, DateTime timeEnd)
            : base(PollDataTimeTypeEnum.FromTime)
        {
            this.TimeStart = timeStart;
            this.TimeEnd = timeEnd;
        }

        /// <summary>
        /// Index 0 holds the type token and is not read here. With three or more elements, indexes
        /// 1 and 2 become start and end, and anything further is ignored. With exactly two, the
        /// interval is open-ended. Fewer than two throws IndexOutOfRangeException.
        /// </summary>
        internal static new PollDataTimeInterval ParseInternal(string[] vals)
        {
            if (vals.Length > 2)
                return new PollDataTimeInterval(
                    DateTime.ParseExact(vals[1], "dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture),
                    DateTime.ParseExact(vals[2], "dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture));

            return new PollDataTimeInterval(
                DateTime.ParseExact(vals[1], "dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture));
        }

        public override int GetHashCodeInternalData()
        {
            if (!this.TimeEnd.HasValue)
                return this.TimeStart.GetHashCode();
            // XOR of the two hashes, so an interval whose start equals its end hashes to 0.
            return this.TimeStart.GetHashCode() ^ this.TimeEnd.Value.GetHashCode();
        }

        protected override bool EqualsInternalData(PollDataTimeBase other)
        {
            // The cast throws InvalidCastException if other is a different PollDataTimeBase
            // subclass.
            PollDataTimeInterval typedOther = (PollDataTimeInterval)other;

            if (this.TimeStart != typedOther.TimeStart)
                return false;

            {
                DateTime? timeEnd1 = this.TimeEnd, timeEnd2 = typedOther.TimeEnd;
                // An open-ended interval never equals a bounded one, even when the start times
                // match.
                if (timeEnd1.HasValue != timeEnd2.HasValue)
                    return false;

                if (!timeEnd1.HasValue)
                    return true;

                return timeEnd1.GetValueOrDefault() == timeEnd2.GetValueOrDefault();
            }
        }

        public override string ToString()
        {
            // Uses the same date pattern that ParseInternal expects, so the second and third '+'
            // parts parse back.
            if (this.TimeEnd.HasValue)
                return string.Format("{0}+{1}+{2}", this.Type.ToString(), this.TimeStart.ToString("dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture), this.TimeEnd.Value.ToString("dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture));
            return string.Format("{0}+{1}", this.Type.ToString(), this.TimeStart.ToString("dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture));
        }
    }

}
