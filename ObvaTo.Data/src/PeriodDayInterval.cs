using DevExpress.Xpo;
using ObvaTo.Data.Common;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data
{
    /// <summary>
    /// A day-of-year range without a year. It may wrap past the end of December.
    /// </summary>
    public class PeriodDayInterval
    {
        public PeriodDay Start { get; private set; }
        public PeriodDay End { get; private set; }

        /// <summary>
        /// The default range covers the whole year, from 1 Jan to 31 Dec.
        /// </summary>
        public PeriodDayInterval() : this(1, 1, 31, 12) { }

        public PeriodDayInterval(int startDay, int startMonth, int endDay, int endMonth)
        {
            Start = new PeriodDay(startDay, startMonth);
            End = new PeriodDay(endDay, endMonth);
        }

        public bool IsInclude(int day, int month)
        {
            var period = new PeriodDay(day, month);

            // приодический период c 1 по 1 или с 15 по 15
            // - это период распростаняется на все дни (день по году)
            if (Start == End)
            {
                // PeriodDay has no == operator, so these compare references and never match here;
                // equal days reach the last branch, which includes every day.
                if (period == Start)
                    return true;
            }
            // если период не переходит через следующий год
            else if (Start < End)
            {
                if (period >= Start && period <= End)
                    return true;
            }
            else // если период переходит через следующий год
            {
                // A wrapping range such as 15.11 to 15.03 includes 20.12 and 01.02.
                if (period <= End || period >= Start)
                    return true;
            }

            return false;
        }
    }
}
