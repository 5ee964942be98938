/*
 * Reads and writes a measure scheme's contract-time setting, which is stored under
 * "ReportProperties.Period" keys. ReportPeriodPropertiesHelper does the parsing and writing.
 * Instances come only from FromDb or FromScope, which build one and call the matching base Load.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ObvaTo.Data
{
    using DevExpress.Xpo;
    using SpDef;

    public class MeasureSchemePropertiesReportPeriod : MeasureSchemePropertiesScope, IReportPeriodProperties
    {
        public ContractTimeInfo ContractTime { get; set; }

        private MeasureSchemePropertiesReportPeriod(DbMeasureScheme measureScheme)
            : base(measureScheme, "ReportProperties.Period", true)
        {}

        protected override void OnLoad(Dictionary<string, string> properties)
        {
            // When no key carries the prefix, ContractTime becomes null, so null means the scheme
            // has no stored period.
            if (properties.Any(c => c.Key.StartsWith("ReportProperties.Period")))
                ReportPeriodPropertiesHelper.Load(this, ref properties);
            else
                ContractTime = null;
        }

        protected override bool OnSave(Dictionary<string, string> properties)
        {
            // The dictionary is emptied first. With ContractTime null, nothing is written back
            // into it.
            properties.Clear();
            if(ContractTime != null)
                ReportPeriodPropertiesHelper.Save(this, ref properties);
            return true;
        }

        public static MeasureSchemePropertiesReportPeriod FromDb(Session session, DbMeasureScheme measureScheme)
        {
            var props = new MeasureSchemePropertiesReportPeriod(measureScheme);
            props.Load(session);
            return props;
        }

        public static MeasureSchemePropertiesReportPeriod FromScope(MeasureSchemePropertiesScope measureSchemePropertiesScope)
        {
            var props = new MeasureSchemePropertiesReportPeriod(measureSchemePropertiesScope.MeasureScheme);
            props.Load(measureSchemePropertiesScope);
            return props;
        }
    }
}
