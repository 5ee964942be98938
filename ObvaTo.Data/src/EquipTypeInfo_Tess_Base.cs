namespace ObvaTo.Data
{
    /// <summary>
    /// Базовый класс для определения схемы прибора "Теси".
    /// </summary>
    public abstract class EquipTypeInfo_Tess_Base : EquipTypeInfoModbus
    {
        /// <summary>
        /// Конструктор класса.
        /// </summary>
        protected EquipTypeInfo_Tess_Base(EquipTypeInfoSettings settings)
            : base(settings)
        {
            this.Capability = EquipTypeCapabilityEnum.Params 
                | EquipTypeCapabilityEnum.Archives;
        }

        /// <summary>
        /// Возвращает значение, определяющее типа времени записи ТНА..
        /// </summary>
        /// <param name="tableInfo"></param>
        /// <returns></returns>
        protected override TableRowTimeTypeEnum OnGetTableRowTimeType(
            TableInfo tableInfo)
        {
            // Every table of this device family stamps its rows with the end of the interval,
            // whatever the table.
            return TableRowTimeTypeEnum.EndOfInterval;
        }

        /// <summary>
        /// Возвращает версию ПО для данного прибора.
        /// </summary>
        /// <param name="equipSettingsInfo"></param>
        /// <returns></returns>
        public override string OnGetSoftwareVersion(EquipSettingsInfo equipSettingsInfo)
        {
            // Keeps only the first "digits.digits" match of the version text, so any surrounding
            // text is dropped.
            return StringHelper.RegexMatch(equipSettingsInfo.Version, @"\d+\.\d+", 0);
        }
    }
}
