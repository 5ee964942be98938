using Microsoft.Extensions.Logging;

namespace ObvaTo
{
    /// <summary>
    /// Настройки журнала VspLog
    /// </summary>
    public class VspLogConfiguration
    {
        /// <summary>
        /// Сообщения ниже этого уровня не пишутся.
        /// </summary>
        public LogLevel MinLogLevel { get; set; } = LogLevel.Information;

        /// <summary>
        /// Дублировать строки журнала в консоль.
        /// </summary>
        public bool AllowWriteToConsole { get; set; }

        /// <summary>
        /// Писать идентификатор потока.
        /// </summary>
        public bool AllowWriteThreadId { get; set; }

        /// <summary>
        /// Писать имя потока.
        /// </summary>
        public bool AllowWriteThread { get; set; }
    }
}
