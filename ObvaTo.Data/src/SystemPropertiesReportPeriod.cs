/*
 * System-wide contract-time setting stored under "ReportProperties.Period" keys and read and
 * written by ReportPeriodPropertiesHelper. Unlike the measure scheme variant, it falls back to
 * ContractTimeInfo.Default when nothing is stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ObvaTo.Data
{
    using DevExpress.Xpo;
    using SpDef;

    public class SystemPropertiesReportPeriod : SystemPropertiesScope, IReportPeriodProperties
    {
        public ContractTimeInfo ContractTime { get; set; }

        private SystemPropertiesReportPeriod()
            : base("ReportProperties.Period", true)
        {
            ContractTime = ContractTimeInfo.Default;
        }

        protected override void OnLoad(Dictionary<string, string> properties)
        {
            if (properties.Any(c => c.Key.StartsWith("ReportProperties.Period")))
                ReportPeriodPropertiesHelper.Load(this, ref properties);
            else
                ContractTime = ContractTimeInfo.Default;
        }

        protected override bool OnSave(Dictionary<string, string> properties)
        {
            // The dictionary is not cleared here, and the helper is called even when ContractTime
            // is null.
            ReportPeriodPropertiesHelper.Save(this, ref properties);
            return true;
        }

        /// <summary>
        /// Takes only a session, because the base scope is built from the prefix alone, with no
        /// owner record.
        /// </summary>
        public static SystemPropertiesReportPeriod FromDb(Session session)
        {
            var props = new SystemPropertiesReportPeriod();
            props.Load(session);
            return props;
        }

        public static SystemPropertiesReportPeriod FromScope(SystemPropertiesScope systemPropertiesScope)
        {
            var props = new SystemPropertiesReportPeriod();
            props.Load(systemPropertiesScope);
            return props;
        }
    }
}
