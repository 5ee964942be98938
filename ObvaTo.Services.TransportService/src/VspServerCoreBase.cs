using Microsoft.AspNetCore.Connections;
using ObvaTo.Data.Transport;

namespace ObvaTo.Services
{
    /// <summary>
    /// Базовый серверный объект для работы с подключениями
    /// </summary>
    internal abstract class VspServerCoreBase
    {
        /// <summary>
        /// Открытие прослушивающего соединения 
        /// </summary>
        /// <param name="connectionContext">Объект контекста</param>
        internal abstract void OpenListenConnection(in ConnectionContext connectionContext);

        /// <summary>
        /// Закрытие прослушивающего соединения 
        /// </summary>
        /// <param name="connectionContext">Объект контекста</param>
        internal abstract void CloseListenConnection(in ConnectionContext connectionContext);

        /// <summary>
        /// Объект записи лога
        /// </summary>
        internal VspLog Logger { get; set; }

        /// <summary>
        /// Описание комплекса
        /// </summary>
        internal SystemNodeDef SystemNode { get; set; }
    }
}
