/*
 * Holds an optional report id for a measure scheme group, stored as
 * "ReportProperties.Report.ReportType". FromDb and FromScope construct the object with that prefix
 * and then call the inherited Load, which feeds OnLoad. OnSave writes the id back only when it is
 * set.
 */
using ObvaTo.Data.SpDef;
using DevExpress.Xpo;
using System.Collections.Generic;

namespace ObvaTo.Data
{
    public class MeasureSchemeGroupPropertiesReport : MeasureSchemeGroupPropertiesScope
    {
        public const string Prefix = "ReportProperties.Report";

        public int? ReportId { get; set; }

        private MeasureSchemeGroupPropertiesReport(DbMeasureSchemeGroup dbMeasureSchemeGroup)
            : base(dbMeasureSchemeGroup, Prefix, true)
        {
        }

        protected override void OnLoad(Dictionary<string, string> properties)
        {
            // A non-blank value must be an integer, because int.Parse throws on text such as
            // "abc". A missing or blank value leaves ReportId null.
            if (properties.TryGetValue(Prefix + ".ReportType", out var p1) && !StringHelper.IsNullOrWhiteSpace(p1)) ReportId = int.Parse(p1);
        }

        protected override bool OnSave(Dictionary<string, string> properties)
        {
            // When ReportId is null, no key is written and the dictionary is left as it was passed
            // in.
            if (ReportId != null)
            {
                properties[Prefix + ".ReportType"] = ReportId.ToString();
            }

            return true;
        }

        public static MeasureSchemeGroupPropertiesReport FromDb(Session session, DbMeasureSchemeGroup dbMeasureSchemeGroup)
        {
            var result = new MeasureSchemeGroupPropertiesReport(dbMeasureSchemeGroup);
            result.Load(session);

            return result;
        }


        public static MeasureSchemeGroupPropertiesReport FromScope(MeasureSchemeGroupPropertiesScope typedPropertiesScope)
        {
            var result = new MeasureSchemeGroupPropertiesReport(typedPropertiesScope.MeasureSchemeGroup);
            result.Load(typedPropertiesScope);

            return result;
        }
    }
}
