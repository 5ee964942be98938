using System.IO.Ports;
using System.Net.Sockets;
using ObvaTo.Data;
using ObvaTo.Data.SymbolSchema;
using DevExpress.Xpo;
using ObvaTo.Data.Transport;
using System.ComponentModel;

namespace ObvaTo.Data.Transport
{
    /// <summary>
    /// Типы сессии
    /// </summary>
    public enum SessionType
    {
        [Description("приложение-клиент")]
        Client = 0,
        /// <summary>
        /// Values 0 to 2 are fixed.
        /// </summary>
        [Description("коммункационная сессия транспортного сервиса")]
        TransportSession = 1,
        [Description("сессия архивного сервиса")]
        ArchiveService = 2,
        // The transport service's and the poll sessions screen's names of its communication session
        Communication = TransportSession,
        Transport = TransportSession,
    }
}
