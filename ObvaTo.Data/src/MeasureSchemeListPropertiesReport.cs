/*
 * Holds an optional report id for a measure scheme list, under the key
 * "ReportProperties.Report.ReportType". FromDb and FromScope build the object with that prefix and
 * then call the inherited Load, which reaches OnLoad. OnSave stores the id only when it has a
 * value.
 */
using ObvaTo.Data.SpDef;
using DevExpress.Xpo;
using System.Collections.Generic;

namespace ObvaTo.Data
{
    public class MeasureSchemeListPropertiesReport : MeasureSchemeListPropertiesScope
    {
        public const string Prefix = "ReportProperties.Report";

        public int? ReportId { get; set; }

        private MeasureSchemeListPropertiesReport(DbMeasureSchemeList dbMeasureSchemeList)
            : base(dbMeasureSchemeList, Prefix, true)
        {
        }

        protected override void OnLoad(Dictionary<string, string> properties)
        {
            // int.Parse throws if a non-blank stored value is not an integer. A missing or blank
            // value keeps ReportId null.
            if (properties.TryGetValue(Prefix + ".ReportType", out var p1) && !StringHelper.IsNullOrWhiteSpace(p1)) ReportId = int.Parse(p1);
        }

        protected override bool OnSave(Dictionary<string, string> properties)
        {
            // A null ReportId writes nothing, and the dictionary is not cleared here.
            if (ReportId != null)
            {
                properties[Prefix + ".ReportType"] = ReportId.ToString();
            }

            return true;
        }

        public static MeasureSchemeListPropertiesReport FromDb(Session session, DbMeasureSchemeList dbMeasureSchemeList)
        {
            var result = new MeasureSchemeListPropertiesReport(dbMeasureSchemeList);
            result.Load(session);

            return result;
        }


        public static MeasureSchemeListPropertiesReport FromScope(MeasureSchemeListPropertiesScope typedPropertiesScope)
        {
            var result = new MeasureSchemeListPropertiesReport(typedPropertiesScope.MeasureSchemeList);
            result.Load(typedPropertiesScope);

            return result;
        }
    }
}
