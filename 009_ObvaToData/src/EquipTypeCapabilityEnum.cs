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
    }
}
