using System;

namespace ObvaTo.Data
{
    /// <summary>
    /// Возможности типа соединения
    /// </summary>
    [Flags]
    public enum ConnectionTypeCapabilityEnum
    {
        /// <summary>
        /// Не используется
        /// </summary>
        None        = 0,

        /// <summary>
        /// Используется в группе
        /// </summary>
        UseInGroup  = 0x01,

        /// <summary>
        /// Используется при поиске
        /// </summary>
        UseInSearch = 0x02,

        /// <summary>
        /// Используется для чтения и записи
        /// </summary>
        UseInRead   = 0x04,
        // Members used by other parts ([Flags]: the next free powers of two)
        CanPollEvents = 0x8,
        ConnectionGroup = 0x10,
        Data = 0x20,
        DataPoll = 0x40,
        GroupConnection = 0x80,
        HaveSchedule = 0x100,
        Point = 0x200,
        PollByEquip = 0x400,
        PollData = 0x800,
        ReadData = 0x1000,
        Search = 0x2000,
        Separated = 0x4000,
        TsReadData = 0x8000,
        UseJavaServer = 0x10000,
        ZuluLink = 0x20000,
    }
}
