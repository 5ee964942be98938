using System;

namespace ObvaTo.Data
{
    [Flags]
    /// <summary>
    /// Тип события изменения объекта
    /// </summary>
    public enum DataEventTypeEnum
    {
        /// <summary>
        /// As flags, Update | Remove equals 3; there is no zero member, so an unset value prints as
        /// 0.
        /// </summary>
        Update  = 1,
        Remove  = 2,
    }
}
