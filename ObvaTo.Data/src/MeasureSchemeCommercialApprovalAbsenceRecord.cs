/*
 * Holds one period in which a commercial metering point had no readings, copied from its database
 * record. It renders the period as a constant yes flag and as a Russian from/to date text. The
 * collection class builds these records and joins their texts.
 */
using System;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data
{
    /// <summary>
    /// Время отсутствия показаний для коммерческого учета
    /// </summary>
    public class MeasureSchemeCommercialApprovalAbsenceRecord : ISimpleTimeInterval
    {
        protected const string DefaultDateFormat = "dd.MM.yyyy";

        public DateTime PeriodStart { get; set; }
        public DateTime? PeriodEnd { get; set; }

        public MeasureSchemeCommercialApprovalAbsenceRecord() { }

        /// <summary>
        /// A null record leaves PeriodStart at DateTime's default value and PeriodEnd null, the
        /// same state the parameterless constructor gives.
        /// </summary>
        public MeasureSchemeCommercialApprovalAbsenceRecord(DbMeasureSchemeCommercialApprovalAbsenceRecord dbRecord)
        {
            if (dbRecord == null)
                return;

            PeriodStart = dbRecord.PeriodStart;
            PeriodEnd = dbRecord.PeriodEnd;
        }

        /// <summary>
        /// The value text is "Да" for every period; only GetDescription varies between records.
        /// </summary>
        public override string ToString()
        {
            return "Да";
        }

        public string GetDescription()
        {
            var periodStartText = String.Empty;

            var periodEndText = String.Empty;

            // Year 1 is DateTime's default value, so it is treated as an unset start and left out
            // of the text.
            if (PeriodStart.Year != 1)
                periodStartText = PeriodStart.ToString(DefaultDateFormat);

            if (PeriodEnd != null)
                periodEndText = PeriodEnd.Value.ToString(DefaultDateFormat);

            // With both ends set the text is "с" start "по" end. With only a start it is "c"
            // start. With no start it is "до" followed by the end text.
            if (!String.IsNullOrEmpty(periodStartText))
            {

                if (!String.IsNullOrEmpty(periodEndText))
                    return "с " + periodStartText + " по " + periodEndText;
                else
                    return "c " + periodStartText;
            }
            else
            {
                return "до " + periodEndText;
            }
        }
    }
}
