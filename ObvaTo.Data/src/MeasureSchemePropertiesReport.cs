/*
 * Loads and saves the report id of a measure scheme as one string property under the
 * "ReportProperties.Report" prefix, through the Load, OnLoad and OnSave flow of its base scope
 * class. Instances come only from FromDb, which loads from a session, or from FromScope, which
 * loads from an already loaded scope of the same scheme.
 */
using DevExpress.Xpo;

using System.Collections.Generic;

using ObvaTo.Data.SpDef;

namespace ObvaTo.Data
{
    public class MeasureSchemePropertiesReport : MeasureSchemePropertiesScope
    {
        public const string Prefix = "ReportProperties.Report";

        public int? ReportId { get; set; }

        private MeasureSchemePropertiesReport(DbMeasureScheme measureScheme)
            : base(measureScheme, Prefix, true)
        { }

        protected override void OnLoad(Dictionary<string, string> properties)
        {
            if (properties.TryGetValue("ReportProperties.Report.ReportType", out var reportType) && !reportType.IsNullOrWhiteSpace())
            {
                // A non-numeric value makes int.Parse throw, while a missing or blank value leaves
                // ReportId null.
                ReportId = int.Parse(reportType);
            }
        }

        protected override bool OnSave(Dictionary<string, string> properties)
        {
            // A null ReportId writes nothing, so any value already in the dictionary stays.
            if (ReportId != null)
            {
                properties["ReportProperties.Report.ReportType"] = ReportId.ToString();
            }
            return true;
        }

        public static MeasureSchemePropertiesReport FromDb(Session session, DbMeasureScheme measureScheme)
        {
            var instance = new MeasureSchemePropertiesReport(measureScheme);
            instance.Load(session);
            return instance;
        }

        public static MeasureSchemePropertiesReport FromScope(MeasureSchemePropertiesScope equipPropertiesScope)
        {
            var instance = new MeasureSchemePropertiesReport(equipPropertiesScope.MeasureScheme);
            instance.Load(equipPropertiesScope);
            return instance;
        }
    }
}
