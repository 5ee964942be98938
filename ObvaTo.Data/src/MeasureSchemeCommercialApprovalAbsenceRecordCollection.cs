/*
 * Wraps a metering point's absence periods for a requested time window and reports them as a
 * value/description pair. IsOnDuty is fixed in the constructor from the scheme's operating dates.
 * Result, ToString and GetDescription check IsOnDuty first and then whether Items holds any
 * record. ToJObject packs ToString and GetDescription together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo;
using Newtonsoft.Json.Linq;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data
{
    /// <summary>
    /// Коллекция периодов времени отсутствия показаний для коммерческого учета
    /// </summary>
    public class MeasureSchemeCommercialApprovalAbsenceRecordCollection
    {
        public bool IsOnDuty { get; private set; }

        public MeasureSchemeCommercialApprovalAbsenceRecord[] Items;

        /// <summary>
        /// True when the point was not in operation for the window, or when at least one absence
        /// period exists. It is false only for an in-operation window with no periods.
        /// </summary>
        public bool Result
        {
            get 
            { 
                return !IsOnDuty || (Items != null && Items.Length != 0); 
            }
        }

        public MeasureSchemeCommercialApprovalAbsenceRecordCollection(IEnumerable<DbMeasureSchemeCommercialApprovalAbsenceRecord> dbItems,
            DateTime measureSchemeTimeStart, DateTime? measureSchemeTimeEnd, DateTime timeStart, DateTime timeEnd)
        {
            // Only calendar days are compared. The window must start on or after the scheme's
            // start day and, unless the scheme has no end, finish on or before its end day. For
            // example, a scheme starting on day 10 and a window starting on day 9 give false.
            this.IsOnDuty = timeStart.Date >= measureSchemeTimeStart.Date &&
                (measureSchemeTimeEnd == null || timeEnd.Date <= measureSchemeTimeEnd.Value.Date);

            // A null source leaves Items null, and every member below treats that the same as an
            // empty array.
            if (dbItems != null)
            {
                Items = dbItems.Select((i) => new MeasureSchemeCommercialApprovalAbsenceRecord()
                {
                    PeriodStart = i.PeriodStart,
                    PeriodEnd = i.PeriodEnd
                }).ToArray();
            }         
        }

        public override string ToString()
        {
            if (!IsOnDuty)
                return "Да";

            if (Items == null || !Items.Any())
                return String.Empty;

            return "Да";
        }

        public string GetDescription()
        {
            if (!IsOnDuty)
                return "Точка учета еще не была введена в эксплуатацию, или уже не эксплуатировалась";

            if (Items == null || !Items.Any())
                return String.Empty;

            // Periods are sorted by start and then by end, with a null end sorting before any
            // date, and their texts are joined with "; ".
            return String.Join("; ", Items.OrderBy((i) => i.PeriodStart).ThenBy((i) => i.PeriodEnd).Select((i) => i.GetDescription()));
        }

        public bool Any()
        {
            return Items != null && Items.Any();
        }

        public JObject ToJObject()
        {
            var jObj = new JObject();

            jObj["value"] = ToString();
            jObj["description"] = GetDescription();

            return jObj;
        }
    }
}
