using System.ComponentModel;

namespace ObvaTo.Data.Transport
{
    /// <summary>
    /// Состояне сессии связи
    /// </summary>
    public enum TsSessionStateEnum
    {
        /// <summary>
        /// Values 0 to 20 are fixed; the order is not the order of a session's life.
        /// </summary>
        [Description("Соединение не выполняется")]
        Clear = 0,
        [Description("Ожидание ответа прибора")]
        Request = 1,
        [Description("Ошибка обмена")]
        Error = 2,
        [Description("Обмен завершен")]
        Answer = 3,
        [Description("Инициализация модема (запрос)")]
        ModemInit = 4,
        [Description("Инициализация модема (ожидание ответа)")]
        ModemWait = 5,
        [Description("Устанавливается TCP/IP соединение")]
        TCP_Conn = 6,
        [Description("Пауза перед отсылкой запроса инициализации")]
        GPRS_Init = 7,
        [Description("Ожидание ответа инициализации")]
        GPRS_Wait = 8,
        [Description("Пауза перед отсылкой запроса журнала событий")]
        GPRS_Init_SwLogRows = 9,
        [Description("Ожидание журнала событий")]
        GPRS_Wait_SwLogRows = 10,
        [Description("Передача требования на разрыв соединения")]
        ASSV_ASEV_Reset = 11,
        [Description("Инициализация соединения")]
        ConnectionInProcess = 12,
        [Description("Соединение установлено")]
        ConnectionPresent = 13,
        [Description("Обработка входящего соединения")]
        IncomingConnectionPresent = 14,
        /// <summary>
        /// Deleting (15) comes before ReadyForDelete (18), which marks the session as fully ready
        /// to be destroyed.
        /// </summary>
        [Description("Уничтожение сеанса связи")]
        Deleting = 15,
        [Description("Ожидание входящего соединения GPRS")]
        GPRS_WaitInputConnection = 16,
        [Description("Выполнение разрыва модемного соединения")]
        ModemBreaking = 17,
        [Description("Сессия полностью готова к уничтожению")]
        ReadyForDelete = 18,
        [Description("Инициализация соединения с сервером СП")]
        ProxyIncomingConnectionInProcess = 19,
        [Description("Соединение с сервером СП установлено")]
        ProxyIncomingConnectionPresent = 20,
        // Members used by other parts (appended after the existing values; no existing value changed). The transport
        // service's names of a session not connected yet or closed, of a TCP connection being set up, of an established
        // connection ready for the next request, of a request waiting for the device's answer and of a session ended by an
        // error (whose tasks take that error; the old-session pass ends it once no tasks are left) and of a session whose
        // connection was broken with no tasks left (which that pass then deletes) stand for those members.
        AfterSocketClose = 21,
        AutoCallWaitingSipConnect,
        Break,
        BreakConnection,
        BreakNext,
        BreakStop,
        BreakStopError,
        CONNECTION,
        Calling,
        Closed = Error,
        Closing_ConfirmSuccess = Calling + 2,
        Closing_ConfirmSuccess_Failed,
        Closing_Failed,
        Closing_Failed_SubTask_Closed,
        Closing_ModemReseting,
        Closing_ModemReseting_Failed,
        Closing_WaitingReply,
        CommandSent,
        Complete,
        ComplexCommand,
        Connect,
        ConnectCompleteWaitEquipComplete,
        ConnectSendRequest,
        Connected,
        Connecting,
        ConnectionEstablished = ConnectionPresent,
        Created = Clear,
        DetectSettings = Connecting + 3,
        Disabled,
        Disconnect,
        Disconnecting,
        Done,
        Execute,
        Finish = WaitingForDelete,
        Free = Execute + 2,
        HeartBeatRequest = ConnectionPresent,
        IdentRequestComplete = Free + 2,
        Idle,
        Inactive,
        Keepalive,
        LetsKeepAliveStart,
        LineBroken,
        Listen,
        ModemAT,
        ModemBreakConnection,
        ModemBusy,
        ModemIdle,
        ModemNoCarrier,
        ModemPortInitialization,
        ModemRequest,
        ModemResponse,
        NewData = Clear,
        NewRedirectCommChannel = ModemResponse + 2,
        NewSync,
        None,
        Open_SubTask_Closed,
        OutgoingConnect = Request,
        PauseError = Open_SubTask_Closed + 2,
        PhoneSearchWaiting,
        PhoneSearching,
        Prepared2,
        Process,
        ProxyConnecting,
        Proxy_Disconnect,
        Proxy_Execute_ATM,
        Proxy_Execute_FineClockTelephone,
        Proxying,
        ReadyForModemBreak,
        Reboot,
        SendInitRequest,
        SendLogRequest,
        SendRequest,
        Session = ConnectionPresent,
        SessionError = SendRequest + 2,
        SessionOpen,
        SettingSessionAbort,
        SettingsSession,
        Socket_Close,
        Socket_Connected,
        SomeTasksComplete = Error,
        TcpConnecting = TCP_Conn,
        TcpError = Socket_Connected + 3,
        Timer,
        Unused,
        VariantTest1Do1,
        VariantTest1Do2,
        WAIT_CONNECTION,
        Wait,
        WaitAnswer = Request,
        WaitForOpenGSM = Wait + 2,
        WaitForOpenInnerPort,
        WaitForOpenLAN,
        WaitInitResponse,
        WaitLogResponse,
        WaitRequest = ConnectionPresent,
        WaitResponse = Request,
        WaitSync = WaitLogResponse + 3,
        WaitingForDelete,
        WaitingNetworkConnect = TCP_Conn,
        WaitingRedirectSocketLogin = WaitingForDelete + 2,
        WaitingRedirectSocketOpen,
    }

    /// <summary>
    /// Типы канала связи
    /// </summary>
    public enum TransportCommunicationSessionTypeEnum
    {
        /// <summary>
        /// Numbers 0 to 2 are explicit.
        /// </summary>
        Regular = 0,
        Assv = 1,
        Asdv = 2,
        // Members used by other parts (appended after the existing values; no existing value changed)
        Incoming = 3,
    }
}
