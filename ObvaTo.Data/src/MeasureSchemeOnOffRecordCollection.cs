/*
 * Collects a meter's on/off periods from database rows. It exposes them as display text,
 * description text, a JSON value/description pair and the highest kind among them. YesNoToString
 * affects only ToString, and it is assigned after the chained constructor has already filled
 * Items.
 */
using DevExpress.Xpo;
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.Common;
using ObvaTo.Data.SpDef;
using Newtonsoft.Json.Linq;

namespace ObvaTo.Data
{
    /// <summary>
    /// Коллекция времен отключения/включения прибора учета
    /// </summary>
    public class MeasureSchemeOnOffRecordCollection
    {
        public bool YesNoToString { get; set; }

        public MeasureSchemeOnOffRecord[] Items;

        public MeasureSchemeOnOffRecordCollection(IEnumerable<DbMeasureSchemeOnOffRecord> dbItems,
            bool yesNoToString) : this(dbItems)
        {
            YesNoToString = yesNoToString;
        }

        public MeasureSchemeOnOffRecordCollection(IEnumerable<DbMeasureSchemeOnOffRecord> dbItems)
        {
            // Rows are copied field by field with the same unchecked enum casts as the record
            // constructor. A null source leaves Items null.
            if (dbItems != null)
            {
                Items = dbItems.Select((i) => new MeasureSchemeOnOffRecord()
                {
                    PeriodStart = i.PeriodStart,
                    PeriodEnd = i.PeriodEnd,
                    OnOffKind = (OnOffKindEnum)i.OnOffKind,
                    OnOffType = (OnOffTypeEnum)i.OnOffType
                }).ToArray();
            }         
        }

        public override string ToString()
        {
            if (Items == null || !Items.Any())
                return String.Empty;

            // In yes/no mode any non-empty collection shows just "Да" instead of the item codes.
            if (YesNoToString)
                return "Да";

            // Each item's letter code is passed through SelectDistinctArray and the results are
            // joined with "; ".
            return String.Join("; ", Items.SelectDistinctArray((i) => i.ToString()));
        }

        public string GetDescription()
        {
            if (Items == null || !Items.Any())
                return String.Empty;

            return String.Join("; ", Items.SelectDistinctArray((i) => i.GetDescription()));
        }

        /// <summary>
        /// Returns None when there are no items. Otherwise Max compares kinds by their underlying
        /// enum numbers, so the numbering of OnOffKindEnum decides which kind is highest.
        /// </summary>
        public OnOffKindEnum GetMaxOnOffKind()
        {
            if (Items == null || !Items.Any())
                return OnOffKindEnum.None;

            return Items.Max((it) => it.OnOffKind);
        }

        /// <summary>
        /// Both keys come from ToString and GetDescription, so an empty or null collection yields
        /// two empty strings.
        /// </summary>
        public JObject ToJObject()
        {
            var jObj = new JObject();

            jObj["value"] = ToString();
            jObj["description"] = GetDescription();

            return jObj;
        }
    }
}
