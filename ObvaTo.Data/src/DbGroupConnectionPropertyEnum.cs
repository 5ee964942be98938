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
        CloseEmptySocket = 32,
        DirectEquipRequests = 64,
        DirectEquipRequestsOnly = 128,
        ExchangeViaLan = 131072,
        IKTS_DoNotUseUDP = 1048576,
        IsPrivateDedicatedLine = 2097152,
        NonWorking = 4194304,
        // Other names of the members above: the settings panels' "force disconnect when there are no tasks" box and
        // the group operation's forced disconnect are ForcedDisconnect; the LERS panel's empty set is None
        AutoDisconnect = ForcedDisconnect, Disconnect = ForcedDisconnect, DisconnectAfter = ForcedDisconnect,
        DisconnectAfterCompleteTasks = ForcedDisconnect, DisconnectAlways = ForcedDisconnect, DisconnectForced = ForcedDisconnect,
        DisconnectIfNoTasks = ForcedDisconnect, DisconnectModemIfNoTask = ForcedDisconnect, DisconnectOnNoTask = ForcedDisconnect,
        DisconnectWhenNoJobAvailable = ForcedDisconnect, DisconnectWhenNoTasks = ForcedDisconnect, ForceDisconnect = ForcedDisconnect,
        ForceDisconnectWhenNoTasks = ForcedDisconnect, SessionDisconnect = ForcedDisconnect, Unknown = None,
    }
}
