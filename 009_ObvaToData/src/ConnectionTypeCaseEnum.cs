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
        // Members used by other parts ([Flags]: the next free powers of two)
        GroupConnection = 4,
        IsAlone = 8,
    }
}
