using System;

namespace ObvaTo.Data
{
    /// <summary>
    /// Случай использования типа соединения
    /// </summary>
    [Flags]
    public enum ConnectionTypeCaseEnum
    {
        /// <summary>
        /// Не используется
        /// </summary>
        None    = 0,

        /// <summary>
        /// В составе группы
        /// </summary>
        AsGroup = 1,

        /// <summary>
        /// Подключение самостоятельно
        /// </summary>
        AsAlone = 2,

        /// <summary>
        /// All is 3, both cases at once; a check for either case should test bits, not equality
        /// with All.
        /// </summary>
        All     = AsGroup | AsAlone,
        // Other names of the cases above, as the desktop's connection editor and equipment tree use them
        GroupConnection = AsGroup,
        IsAlone = AsAlone,
    }
}
