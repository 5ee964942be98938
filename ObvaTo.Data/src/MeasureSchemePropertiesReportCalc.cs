/*
 * Stores an optional ReportCalcInfo for a measure scheme under the "ReportProperties.Calc" prefix.
 * Parsing and writing of the individual keys is handed to ReportCalcInfo, with the scope as key
 * prefix. Instances come only from the two factories.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data
{
    public class MeasureSchemePropertiesReportCalc : MeasureSchemePropertiesScope
    {
        public const string Prefix = "ReportProperties.Calc";

        public ReportCalcInfo ReportCalc { get; set; }

        MeasureSchemePropertiesReportCalc(DbMeasureScheme measureScheme)
            : base(measureScheme, Prefix, true)
        {
        }

        protected override void OnLoad(Dictionary<string, string> properties)
        {
            // The presence of any key under the prefix decides whether calculation settings exist.
            // With none stored, ReportCalc is null rather than an empty object.
            if (properties.Any(c => c.Key.StartsWith(Scope)))
            {
                ReportCalc = new ReportCalcInfo();
                ReportCalc.Load(properties, Scope);
            }
            else
                ReportCalc = null;
        }

        protected override bool OnSave(Dictionary<string, string> properties)
        {
            properties.Clear();
            // A null ReportCalc writes nothing. Since this scope removes keys it no longer writes,
            // saving in that state deletes all stored calculation settings.
            if (ReportCalc != null)
                ReportCalc.Save(properties, Scope);
            return true;
        }

        public static MeasureSchemePropertiesReportCalc FromDb(DevExpress.Xpo.Session session, DbMeasureScheme measureScheme)
        {
            var obj = new MeasureSchemePropertiesReportCalc(measureScheme);
            obj.Load(session);
            return obj;
        }

        public static MeasureSchemePropertiesReportCalc FromScope(MeasureSchemePropertiesScope measureSchemePropertiesScope)
        {
            var obj = new MeasureSchemePropertiesReportCalc(measureSchemePropertiesScope.MeasureScheme);
            obj.Load(measureSchemePropertiesScope);
            return obj;
        }
    }
}
