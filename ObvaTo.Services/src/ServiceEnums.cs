using System;

namespace ObvaTo.Services
{
    /// <summary>
    /// Prefixes of content idents ("Request:Ts\Connect").
    /// </summary>
    public static class VspConstContentType
    {
        public const string Request = "Request";
        public const string Response = "Response";
    }

    /// <summary>
    /// Команды службы передачи данных.
    /// </summary>
    public enum TransportServiceCommandEnum
    {
        GetData, SetData, Read, Write, Connect, KeepAlive, ControlModem, COMMAND_CONTROL_MODEM = ControlModem, ControlModemRequest,
        GetDevices, CheckTcpPort, GetStatus, ClearTransportData, DeleteSession, FreeSession, GetSessions,
        ClassB, EquipData, setOscDownloadSettings, ClientTaskAdd, ClientTaskDeleteBySenderId, Common, Convert,
        Device_AddParams, Device_Bind, Device_CallSelect, Device_Disconnect, Device_RemoveAllParams, GetComDevices,
        GetLsSessionComDeviceStatuses, GetSessionComDeviceStatuses, GetSessionDescriptions, GetSpgdataList, GetSpgdataList2,
        Ping, Registration, RequestOneResponseLast, RequestWrite, SessionExchange, SubscribeEvent, UnsubscribeEvent, TestLink,
        // The transport service's names of the commands the client sends (its handlers are Command_GetDevices and
        // Command_CheckTcpPort)
        GetExportAdapterConfig = GetDevices, TcpPortFree = CheckTcpPort,
        // The session list: the client asks GetSessionList and the poll sessions screen reads its answer as
        // AnalysisTransportSessions; the transport service fills the sessions of a GetMonitorValue task and sends
        // them in the answer to GetSessionDescriptions. The client's name of the deleting of the sessions of group
        // connections (Command_DeleteSession)
        GetSessionList = GetSessionDescriptions, GetMonitorValue = GetSessionDescriptions,
        AnalysisTransportSessions = GetSessionDescriptions, DeleteSessions = DeleteSession,
    }

    /// <summary>
    /// Какие события и ответы отправляет служба передачи данных по запросу (флаги).
    /// </summary>
    [Flags]
    public enum ResponseEventTypeEnum
    {
        None = 0, Unknown = 0, Default = 0,
        StopOnFirstError = 1 << 0, ImmediateNotify = 1 << 1, ResultError = 1 << 2, SendAnswerFromPartsNotWaitFullAnswer = 1 << 3,
        Error = 1 << 4, Event = 1 << 5, Request = 1 << 6, Response = 1 << 7, RecvFrame = 1 << 8, TaskStages = 1 << 9,
        WaitingInEquip = 1 << 10, AnalisysOnly = 1 << 11, ChangeBaseSettings = 1 << 12, SpIdUdpateSettings = 1 << 13, Common = 1 << 14,
        DisablingParams = 1 << 15, EnablingParams = 1 << 16, ChangedMask = 1 << 17, Connections = 1 << 18, EquipSetting = 1 << 19,
        OnlyServerError = 1 << 20, OnlyStatusWordAndParamValue = 1 << 21, ReadWriteError = 1 << 22, afterFinish = 1 << 23,
    }

    /// <summary>
    /// Когда узел задачи считается завершенным.
    /// </summary>
    public enum TaskCompleteStrategyEnum
    {
        OnCompleteChilds, OnFirstError, VerySlow,
    }

    /// <summary>
    /// Регистрация службы или ее удаление.
    /// </summary>
    public enum RegServiceActionEnum
    {
        Reg, Unreg, UnReg = Unreg,
    }

    /// <summary>
    /// События служб для журнала Windows (значение = код события).
    /// </summary>
    public enum ServiceEventEnum
    {
    }

    /// <summary>
    /// Этап запроса прибора в задаче чтения текущих значений.
    /// </summary>
    public enum EquipRequestStageEnum
    {
        Init, GetSettings, GetParams,
    }

    /// <summary>
    /// Тип задания для чтения текущих значений.
    /// </summary>
    public enum TsHelperTaskTypeEnum
    {
        Read, Write, ReadWithoutDb, GetStatus, ClearTransportData, GetDevices, DeleteSessions, FreeSession, SetAssvControl, GetSessionList,
        ControlModem, ModemControl, DeleteIdent, EquipClose, ManualWriteData, SmsMessage,
        // The poll sessions screen's tasks: the session list, and the deleting of the sessions of the chosen group
        // connections
        AnalysisTransportSessions = GetSessionList, Message = DeleteSessions,
    }

    /// <summary>
    /// Откуда служба приложений берет файлы: пакет обновления или каталог установки.
    /// </summary>
    public enum AsFilePathSourceEnum
    {
        Service, Update,
    }
}

namespace ObvaTo.Data
{
    public enum SystemMessageShowObjectTypeEnum
    {
        All, AllEquips, AllMeasureSchemes, DbObject,
    }
}

namespace ObvaTo.Data.Models
{
    public enum IisStateEnum
    {
        Unknown, Started, Stopped, Starting, Stoping,
    }
}

namespace ObvaTo
{
    /// <summary>
    /// Licence and installation enums sent to the licensing server and kept with the licence.
    /// </summary>
    public enum ActivateRequestTypeEnum
    {
        Demo, Commercial, ByKey, ByFile,
    }

    public enum AppTypeEnum
    {
        Console, Transport,
    }

    public enum LicenseStorageTypeEnum
    {
        Unknown, Dongle, Hasp, File, File2, SystemFile, SystemData, ServicePrivate,
    }

    public enum DongleTypeEnum
    {
        Unknown, Local, Net, Vendor,
    }

    public enum OsTypeEnum
    {
        None, Windows, Linux, LinuxInContainer,
    }
}
