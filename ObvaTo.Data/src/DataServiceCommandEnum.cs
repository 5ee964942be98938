namespace ObvaTo.Data
{
    /// <summary>
    /// Команда сервису при подключении
    /// </summary>
    public enum DataServiceCommandEnum
    {
        /// <summary>
        /// Получение данных
        /// </summary>
        GetData = 0,
        /// <summary>
        /// Получение статуса
        /// </summary>
        GetStatus = 1
    }
}
