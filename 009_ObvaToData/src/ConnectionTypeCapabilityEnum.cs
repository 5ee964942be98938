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
    }
}
