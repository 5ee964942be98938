using System;

namespace ObvaTo.Data
{
    /// <summary>
    /// Common base of the ТМК-Н2, -Н3, -Н5, -Н12 and -Н13 heat meters: the model's helper, archive
    /// rows stamped with the end of their interval and the heat unit taken from the settings.
    /// </summary>
    public abstract class EquipTypeInfo_TMK_N_Base : EquipTypeInfo
    {
        protected EquipTypeInfo_TMK_N_Base(EquipTypeInfoSettings settings)
            : base(settings, EquipTypeCategoryEnum.Custom)
        {
            Helper = InitializeHelper();
        }

        /// <summary>
        /// Helper of the model (flow sensor groups of the measuring schemes).
        /// </summary>
        public TmkNBaseHelper Helper { get; }

        protected abstract TmkNBaseHelper InitializeHelper();

        //тип времени является "Время конца интервала"
        protected override TableRowTimeTypeEnum OnGetTableRowTimeType(TableInfo tableInfo) => TableRowTimeTypeEnum.EndOfInterval;

        /// <summary>
        /// Thermal energy fields take their unit from MeasurementUnitOfHeat: 0 gives GJ, 1 gives Gcal.
        /// </summary>
        public override TableFieldSettings GetTableFieldSettings(TableFieldInfo tableField, EquipSettingsInfo equipSettings)
        {
            if (tableField.Settings != null && tableField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.ThermalEnergy)
            {
                switch (equipSettings.GetValueOrDefault("MeasurementUnitOfHeat", -1))
                {
                    case 0: return new TableFieldSettings(MeasureUnitTypeEnum.GigaJoule);
                    case 1: return new TableFieldSettings(MeasureUnitTypeEnum.GigaCalorie);
                }
            }
            return base.GetTableFieldSettings(tableField, equipSettings);
        }
    }
}
