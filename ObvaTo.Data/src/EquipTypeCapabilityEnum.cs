using System;

namespace ObvaTo.Data
{
    /// <summary>
    /// Возможность работы с типом устройства
    /// </summary>
    [Flags]
    public enum EquipTypeCapabilityEnum
    {
        /// <summary>
        /// Не используется
        /// </summary>
        None = 0,

        /// <summary>
        /// Входящие / Исходящие параметры
        /// </summary>
        Params = 1,

        /// <summary>
        /// Архивы прибора
        /// </summary>
        Archives = 2,

        /// <summary>
        /// Next power of two after Archives, so all three capabilities combined give 7.
        /// </summary>
        SpecifiedTasks = 4,

        #region capabilities used by other parts that no catalogue type declares (flags: next powers of two)
        CanSymbolScheme = 8,
        Gateway = 16,
        PollDataCurrent = 32,
        SpecGallezaControl = 64,
        #endregion
    }
}
