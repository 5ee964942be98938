namespace ObvaTo.Data
{
    /// <summary>
    /// Тип значения параметра настройки
    /// </summary>
    public enum EquipSettingParamValueTypeEnum
    {
        /// <summary>
        /// Zero means no value type is assigned.
        /// </summary>
        None = 0,
        String = 1,
        List = 2,
        // Members used by other parts
        Index = 3, SelectList,
    }
}
