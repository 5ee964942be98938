namespace ObvaTo
{
    /// <summary>
    /// Уровень доступности обновлений; хранится в настройках числом.
    /// </summary>
    public enum AvailabilityLevelEnum
    {
        /// <summary>
        /// Только выпущенные версии
        /// </summary>
        Release = 0,
        /// <summary>
        /// Также предварительные версии
        /// </summary>
        Beta = 1
    }
}
