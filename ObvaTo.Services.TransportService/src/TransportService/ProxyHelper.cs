using System.Collections.ObjectModel;
using ObvaTo.Data;

namespace ObvaTo.Services.TransportService
{
    /// <summary>
    /// Основные общие функции проксирования запросов. Т.е. включение заголовков на клиенте и прочие действия.
    /// </summary>
    public static class ProxyHelper
    {
        /// <summary>
        /// Типы соединений которые поддерживают проксирование TransportService.
        /// No connection type is listed, so no session proxies.
        /// </summary>
        public static ReadOnlyCollection<ConnectionTypeEnum> ProxingConnectionTypes { get; private set; } = new ReadOnlyCollection<ConnectionTypeEnum>(new ConnectionTypeEnum[0]);
    }
}
