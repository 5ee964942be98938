/*
 * Holds the switches and time values for report calculation and moves them to and from a flat
 * string dictionary under a key prefix. Load and Save use the same "prefix.PropertyName" keys, so
 * a saved dictionary loads back to equal values. LoadFromDb picks the scheme's settings and falls
 * back to system settings, and Clone gives an independent copy.
 */
using System;
using System.Collections.Generic;
using DevExpress.Xpo;
using ObvaTo.Data.SpDef;
using System.Globalization;

namespace ObvaTo.Data
{
    public class ReportCalcInfo
    {
        /// <summary> Разрешить учёт потерь. </summary>
        public bool EnableLosses { get; set; } = true;

        /// <summary> Разрешить коррекцию. </summary>
        public bool EnableCorrection { get; set; } = true;

        /// <summary> Разрешить усреднение до периода. </summary>
        public bool EnableAvgToPeriod { get; set; } = false;

        /// <summary> Разрешить работу по договору. </summary>
        public bool EnableContract { get; set; } = false;

        /// <summary> Время работы. </summary>
        public double TimeWork { get; set; } = 1;

        /// <summary> Время простоя для проведения коррекции. </summary>
        public double TimeIdleForCorrection { get; set; } = 15;

        /// <summary> Время простоя для усреднения до периода. </summary>
        public double TimeIdleForAvgToPeriod { get; set; } = 30;

        /// <summary>
        /// Only keys that are present overwrite properties, and missing ones keep their current
        /// values, so a fresh instance keeps its defaults. With prefix "Calc" the key read here is
        /// "Calc.EnableLosses". A value that does not parse makes bool.Parse or double.Parse throw,
        /// and the properties read before it stay changed.
        /// </summary>
        internal void Load(Dictionary<string, string> properties, string prefix)
        {
            string s;
            if (properties.TryGetValue(prefix + ".EnableLosses", out s))
                EnableLosses = bool.Parse(s);
            if (properties.TryGetValue(prefix + ".EnableCorrection", out s))
                EnableCorrection = bool.Parse(s);
            if (properties.TryGetValue(prefix + ".EnableAvgToPeriod", out s))
                EnableAvgToPeriod = bool.Parse(s);
            if (properties.TryGetValue(prefix + ".EnableContract", out s))
                EnableContract = bool.Parse(s);
            // Numbers are parsed with the invariant culture to match Save, so "0.5" reads the same
            // under any machine locale.
            if (properties.TryGetValue(prefix + ".TimeWork", out s))
                TimeWork = double.Parse(s, CultureInfo.InvariantCulture);
            if (properties.TryGetValue(prefix + ".TimeIdleForCorrection", out s))
                TimeIdleForCorrection = double.Parse(s, CultureInfo.InvariantCulture);
            if (properties.TryGetValue(prefix + ".TimeIdleForAvgToPeriod", out s))
                TimeIdleForAvgToPeriod = double.Parse(s, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Writes all seven keys every time and overwrites any existing entries. bool.ToString
        /// gives "True" or "False", which bool.Parse in Load accepts.
        /// </summary>
        internal void Save(Dictionary<string, string> properties, string prefix)
        {
            properties[prefix + ".EnableLosses"] = EnableLosses.ToString();
            properties[prefix + ".EnableCorrection"] = EnableCorrection.ToString();
            properties[prefix + ".EnableAvgToPeriod"] = EnableAvgToPeriod.ToString();
            properties[prefix + ".EnableContract"] = EnableContract.ToString();
            properties[prefix + ".TimeWork"] = TimeWork.ToString(CultureInfo.InvariantCulture);
            properties[prefix + ".TimeIdleForCorrection"] = TimeIdleForCorrection.ToString(CultureInfo.InvariantCulture);
            properties[prefix + ".TimeIdleForAvgToPeriod"] = TimeIdleForAvgToPeriod.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Settings stored on the scheme win. If they are null, the given systemReportCalc is used,
        /// and only when that is also null are system settings read for the scheme's node type. The
        /// object found is returned without copying.
        /// </summary>
        public static ReportCalcInfo LoadFromDb(DbMeasureScheme dbMeasureScheme, ReportCalcInfo systemReportCalc = null)
        {
            return MeasureSchemePropertiesReportCalc.FromDb(dbMeasureScheme.Session, dbMeasureScheme).ReportCalc ??
                (systemReportCalc ?? SystemPropertiesReportCalc.FromDb(dbMeasureScheme.Session, (NodeTypeEnum)dbMeasureScheme.NodeId.Type).ReportCalc);
        }

        /// <summary>
        /// Copies each of the seven properties, so a property added to the class must also be added
        /// here, in Load and in Save.
        /// </summary>
        public ReportCalcInfo Clone()
        {
            return new ReportCalcInfo()
            {
                 EnableLosses = this.EnableLosses,
                 EnableAvgToPeriod = this.EnableAvgToPeriod,
                 EnableContract = this.EnableContract,
                 EnableCorrection = this.EnableCorrection,
                 TimeIdleForAvgToPeriod = this.TimeIdleForAvgToPeriod,
                 TimeIdleForCorrection = this.TimeIdleForCorrection,
                 TimeWork = this.TimeWork,
            };
        }
    }
}
