using System;

namespace ObvaTo.Data
{
    [Flags]
    public enum DbGroupConnectionPropertyEnum
    {
        /// <summary>
        /// Zero means no flags set; test each member with a bitwise AND, since values can combine.
        /// </summary>
        None = 0,
        /// <summary>
        /// Не использовать для взаимодействия с ASD
        /// </summary>
        DontUseAsd = 1,
        /// <summary>
        /// Переподключение
        /// </summary>
        ForcedDisconnect = 2,
        /// <summary>
        /// Не прослушивать сокет
        /// </summary>
        DontListenSocket = 4,
        // Members used by other parts ([Flags]: the next free powers of two)
        AutoDisconnect = 16,
        CloseEmptySocket = 32,
        DirectEquipRequests = 64,
        DirectEquipRequestsOnly = 128,
        Disconnect = 8,
        DisconnectAfter = 256,
        DisconnectAfterCompleteTasks = 512,
        DisconnectAlways = 1024,
        DisconnectForced = 2048,
        DisconnectIfNoTasks = 4096,
        DisconnectModemIfNoTask = 8192,
        DisconnectOnNoTask = 16384,
        DisconnectWhenNoJobAvailable = 32768,
        DisconnectWhenNoTasks = 65536,
        ExchangeViaLan = 131072,
        ForceDisconnect = 262144,
        ForceDisconnectWhenNoTasks = 524288,
        IKTS_DoNotUseUDP = 1048576,
        IsPrivateDedicatedLine = 2097152,
        NonWorking = 4194304,
        SessionDisconnect = 8388608,
        Unknown = 16777216,
    }
}
