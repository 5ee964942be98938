/*
 * Represents one switch-off or switch-on period of a meter, copied from its database record, with
 * a kind and a type. ToString renders kind and type as a pair of letter codes, and GetDescription
 * renders them as a pair of enum descriptions.
 */
using DevExpress.Xpo;
using System;
using ObvaTo.Data.Common;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data
{
    /// <summary>
    /// Время отключения/включения прибора учета
    /// </summary>
    public class MeasureSchemeOnOffRecord : ISimpleTimeInterval
    {
        public DateTime PeriodStart { get; set; }
        public DateTime? PeriodEnd { get; set; }

        public OnOffKindEnum OnOffKind { get; set; }
        public OnOffTypeEnum OnOffType { get; set; }

        public MeasureSchemeOnOffRecord() { }

        /// <summary>
        /// The database stores kind and type as numbers. The casts accept any number, and a value
        /// with no matching case shows as "?" in the letter-code methods.
        /// </summary>
        public MeasureSchemeOnOffRecord(DbMeasureSchemeOnOffRecord dbRecord)
        {
            if (dbRecord == null)
                return;            

            PeriodStart = dbRecord.PeriodStart;
            PeriodEnd = dbRecord.PeriodEnd;
            OnOffKind = (OnOffKindEnum)dbRecord.OnOffKind;
            OnOffType = (OnOffTypeEnum)dbRecord.OnOffType;
        }

        public override string ToString()
        {
            // For example, Full with Requested yields "П/З", and an unknown kind with Planned
            // yields "?/П".
            return GetOnOfKindText() + "/" + GetOnOfTypeText();
        }
        
        public string GetDescription()
        {
            // Uses the GetDescription extension on each enum value and joins the two results with
            // a slash, mirroring ToString.
            return OnOffKind.GetDescription() + "/" + OnOffType.GetDescription();          
        }

        public string GetOnOfKindText()
        {
            switch (OnOffKind)
            {
                case OnOffKindEnum.Partial: return  "Ч";
                case OnOffKindEnum.Full: return "П";                
                default: return  "?";
            }
        }

        public string GetOnOfTypeText()
        {
            switch (OnOffType)
            {
                case OnOffTypeEnum.Emergency: return "А";
                case OnOffTypeEnum.Planned: return "П";
                case OnOffTypeEnum.Requested: return "З";
                default: return "?";
            }
        }
    }
}
