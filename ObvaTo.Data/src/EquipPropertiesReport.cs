/*
 * Reads and writes one optional report id for a piece of equipment as the property
 * ReportProperties.Report.ReportType, inside an equipment properties scope built on that prefix.
 * Instances are made only through FromDb or FromScope, which construct and then load.
 */
using System.Collections.Generic;
using DevExpress.Xpo;

namespace ObvaTo.Data
{
    /// <inheritdoc />
    /// <summary>
    /// Свойства прибора - отчет
    /// </summary>
    public class EquipPropertiesReport : EquipPropertiesScope
    {
        /// <summary>
        /// Also passed to the base class as the scope, so only keys starting with it belong to this
        /// object.
        /// </summary>
        public const string Prefix = "ReportProperties.Report";

        public int? ReportId { get; set; }

        private EquipPropertiesReport(SpDef.DbEquip equip)
            : base(equip, Prefix, true)
        {
        }

        protected override void OnLoad(Dictionary<string, string> properties)
        {
            string s;
            // A missing or blank value leaves ReportId null; a non-numeric value makes int.Parse
            // throw FormatException.
            if (properties.TryGetValue(Prefix + ".ReportType", out s) && !string.IsNullOrWhiteSpace(s))
                ReportId = int.Parse(s);
        }

        protected override bool OnSave(Dictionary<string, string> properties)
        {
            // A null ReportId writes no ReportType key.
            if (ReportId.HasValue)
                properties[Prefix + ".ReportType"] = ReportId.ToString();
            return true;
        }

        public static EquipPropertiesReport FromDb(Session session, SpDef.DbEquip equip)
        {
            var properties = new EquipPropertiesReport(equip);
            properties.Load(session);
            return properties;
        }

        public static EquipPropertiesReport FromScope(EquipPropertiesScope equipPropertiesScope)
        {
            var properties = new EquipPropertiesReport(equipPropertiesScope.Equip);
            properties.Load(equipPropertiesScope);
            return properties;
        }
    }
}
