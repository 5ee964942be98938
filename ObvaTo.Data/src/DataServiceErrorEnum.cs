using System.ComponentModel;

namespace ObvaTo.Data
{
    /// <summary>
    /// Коды ошибок сервиса данных
    /// </summary>
    public enum DataServiceErrorEnum
    {
        /// <summary>
        /// Неизвестно
        /// </summary>
        [Description("Неизвестно")]
        Unknown = -1,
        /// <summary>
        /// Успешно
        /// </summary>
        [Description("Ok")]
        Ok = 0
    }
}
