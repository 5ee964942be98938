namespace ObvaTo.Data
{
    /// <summary>
    /// Поля, используемые для сортировки значений выбора параметра
    /// </summary>
    public enum EquipSettingValueOrder
    {
        /// <summary>
        /// По ключу выбора
        /// </summary>
        ByKey = 0,
        /// <summary>
        /// По значению выбора
        /// </summary>
        ByValue = 1
    }
}
