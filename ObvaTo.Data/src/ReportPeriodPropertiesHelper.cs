/*
 * Reads and writes a contract period time as three "ReportProperties.Period" keys for month, day
 * and time of day. It also picks the period settings for a report object, falling back to the
 * system-wide settings.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data
{
    public static class ReportPeriodPropertiesHelper
    {
        public const string Prefix = "ReportProperties.Period";

        internal static void Load(IReportPeriodProperties obj, ref Dictionary<string, string> properties)
        {
            string s;
            // Each field falls back to ContractTimeInfo.Default on its own, so a stored month with
            // no stored day still gets the default day.
            int month = properties.TryGetValue("ReportProperties.Period.Month", out s) ? int.Parse(s) : ContractTimeInfo.Default.Month;
            int day = properties.TryGetValue("ReportProperties.Period.Day", out s) ? int.Parse(s) : ContractTimeInfo.Default.Day;
            // The "c" format is the invariant constant TimeSpan form, matching Save; for example,
            // 1 day 2 h 30 min is stored as "1.02:30:00".
            TimeSpan time = properties.TryGetValue("ReportProperties.Period.TimeSpan", out s) ? TimeSpan.ParseExact(s, "c", CultureInfo.InvariantCulture) : ContractTimeInfo.Default.TimeSpan;
            obj.ContractTime = new ContractTimeInfo(month, day, time);
        }

        internal static void Save(IReportPeriodProperties obj, ref Dictionary<string, string> properties)
        {
            properties["ReportProperties.Period.Month"] = obj.ContractTime.Month.ToString();
            properties["ReportProperties.Period.Day"] = obj.ContractTime.Day.ToString();
            properties["ReportProperties.Period.TimeSpan"] = obj.ContractTime.TimeSpan.ToString("c", CultureInfo.InvariantCulture);
        }

        public static IReportPeriodProperties GetReportPeriodProperties(SystemPropertiesReportPeriod systemPropertiesReportPeriod, ReportObject reportObject)
        {
            IReportPeriodProperties res;
            // Only measure schemes and equipment are handled, and any other type throws. Each one
            // is read through its own object's session.
            if (reportObject.Type == ReportObjectTypeEnum.MeasureScheme)
                res = MeasureSchemePropertiesReportPeriod.FromDb(((DbMeasureScheme)reportObject.Object).Session, (DbMeasureScheme)reportObject.Object);
            else if (reportObject.Type == ReportObjectTypeEnum.Equip)
                res = EquipPropertiesReportPeriod.FromDb(((DbEquip)reportObject.Object).Session, (DbEquip)reportObject.Object);
            else
                throw new InvalidOperationException();

            // A null ContractTime means the object has no period of its own, so the system-wide
            // settings are returned instead.
            if (res.ContractTime == null)
                return systemPropertiesReportPeriod;
            return res;
        }
    }
}
