namespace ObvaTo
{
    /// <summary>
    /// Тип блокировки
    /// </summary>
    public enum LockTypeEnum
    {
        /// <summary>
        /// Нет блокировки (освобожденный билет)
        /// </summary>
        None,
        /// <summary>
        /// Блокировка на чтение
        /// </summary>
        Read,
        /// <summary>
        /// Блокировка на запись
        /// </summary>
        Write
    }
}
