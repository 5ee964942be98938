namespace ObvaTo.Data
{
    /// <summary>
    /// Источник параметров настройки
    /// </summary>
    public enum EquipSettingsResponseSourceEnum
    {
        /// <summary>
        /// Чтение настроек выполнялось напрямую из прибора.
        /// </summary>
        Equip = 0,

        /// <summary>
        /// Адаптер параметров загружает параметры настройки из сессии или из прибора.
        /// </summary>
        Adapter = 1,
    }
}
