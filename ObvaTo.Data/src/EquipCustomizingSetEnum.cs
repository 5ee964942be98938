namespace ObvaTo.Data
{
    /// <summary>
    /// Набор настроек для сравнения
    /// </summary>
    public enum EquipCustomizingSetEnum
    {
        /// <summary>
        /// Zero stays Unknown, so an uninitialised field never selects a settings set.
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// Эталонные настройки посчитавшегося прибора
        /// </summary>
        Standart = 1,
        /// <summary>
        /// Проектные настройки прибора
        /// </summary>
        Project = 2,
    }
}
