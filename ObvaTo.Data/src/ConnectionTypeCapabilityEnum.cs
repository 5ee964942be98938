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
        Search = 0x2000,
        UseJavaServer = 0x10000,
        // Other names of the capabilities above: a connection shared by a group (the tree's lone/group switch, the
        // device lists' split of the devices to poll), and one that reads data (polls of the data service, the web service's device and
        // point polls, the selection's and the sets' read checks, and the device menus' sets, archive read and symbol
        // schemes of a device whose connection the data service reads on its schedule)
        GroupConnection = UseInGroup, Separated = UseInGroup, ZuluLink = UseInGroup,
        Data = UseInRead, DataPoll = UseInRead, PollByEquip = UseInRead, PollData = UseInRead, ReadData = UseInRead,
        TsReadData = UseInRead, HaveSchedule = UseInRead, Point = UseInRead,
    }
}
