using System;

namespace ObvaTo.Data
{
    /// <summary>
    /// Тип привязки типов
    /// </summary>
    [Flags]
    public enum ConnectionTypeBoundEnum
    {
        /// <summary>
        /// Out and In are independent bits, so both together give 3.
        /// </summary>
        None    = 0,
        /// <summary>
        /// без недостающих типов
        /// </summary>
        Out     = 1,
        /// <summary>
        /// без избыточных типов
        /// </summary>
        In      = 2,
        // Members used by other parts ([Flags]: the next free powers of two)
        HostGroupOnly = 4,
    }
}
