namespace ObvaTo.Data
{
    /// <summary>
    /// Причины проверки настроек
    /// </summary>
    public enum EquipSettingsCheckReasonEnum
    {
        /// <summary>
        /// Настройки наличия
        /// </summary>
        Present = 1,
        /// <summary>
        /// Расширенных настроек
        /// </summary>
        Extended = 2,
    }
}
