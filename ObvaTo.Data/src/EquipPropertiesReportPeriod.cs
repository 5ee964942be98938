/*
 * Holds the report period contract time of a piece of equipment in properties under
 * ReportProperties.Period. The key layout is left to ReportPeriodPropertiesHelper, which both
 * loads and saves it. A null ContractTime stands for no stored period properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo;

namespace ObvaTo.Data
{
    /// <inheritdoc />
    /// <summary>
    /// Свойства прибора - период отчета
    /// </summary>
    public class EquipPropertiesReportPeriod : EquipPropertiesScope, IReportPeriodProperties
    {
        public ContractTimeInfo ContractTime { get; set; }

        private EquipPropertiesReportPeriod(SpDef.DbEquip equip)
            : base(equip, "ReportProperties.Period", true)
        {
        }

        protected override void OnLoad(Dictionary<string, string> properties)
        {
            // Any key with the period prefix means stored settings exist and the helper reads
            // them; with none, ContractTime is reset to null.
            if (properties.Any(c => c.Key.StartsWith("ReportProperties.Period")))
                ReportPeriodPropertiesHelper.Load(this, ref properties);
            else
                ContractTime = null;
        }

        protected override bool OnSave(Dictionary<string, string> properties)
        {
            // Cleared first so that only what the helper writes remains; a null ContractTime
            // therefore saves an empty set.
            properties.Clear();
            if (ContractTime != null)
                ReportPeriodPropertiesHelper.Save(this, ref properties);
            return true;
        }

        public static EquipPropertiesReportPeriod FromDb(Session session, SpDef.DbEquip equip)
        {
            var properties = new EquipPropertiesReportPeriod(equip);
            properties.Load(session);
            return properties;
        }

        public static EquipPropertiesReportPeriod FromScope(EquipPropertiesScope equipPropertiesScope)
        {
            var properties = new EquipPropertiesReportPeriod(equipPropertiesScope.Equip);
            properties.Load(equipPropertiesScope);
            return properties;
        }
    }
}
