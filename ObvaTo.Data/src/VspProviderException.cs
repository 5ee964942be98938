using System;

namespace ObvaTo.Data
{
    /// <summary>
    /// Ошибка провайдера базы данных (резервное копирование, восстановление, подключение).
    /// </summary>
    public class VspProviderException : Exception
    {
        /// <summary>
        /// Операцию можно повторить (например, база данных временно занята).
        /// </summary>
        public bool AllowRetry { get; set; }

        public VspProviderException(string message) : base(message) { }

        public VspProviderException(string message, Exception innerException) : base(message, innerException) { }
    }
}
