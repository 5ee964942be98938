using System;

namespace ObvaTo.Data
{
    [Flags]
    /// <summary>
    /// Результаты проверки настроек
    /// </summary>
    public enum EquipSettingsCheckResultEnum
    {
        /// <summary>
        /// Ok is zero, so any set bit means a problem; for example, NoSettings | NoVersion equals
        /// 3.
        /// </summary>
        Ok          = 0,
        /// <summary>
        /// Устройство работало, но отсутствуют настройки
        /// </summary>
        NoSettings  = 1,
        /// <summary>
        /// Устройство работало, но неизвестна версия настроек
        /// </summary>
        NoVersion   = 2,
        /// <summary>
        /// Takes the next power of two, so it can combine with the other results.
        /// </summary>
        NoExtended  = 4,
    }
}
