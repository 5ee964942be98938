using System;

namespace ObvaTo.Data
{
    /// <summary>
    /// The only flag is SkipCheck, so a value of zero means the check runs.
    /// </summary>
    [Flags]
    /// <summary>
    /// Свойства параметра настройки
    /// </summary>
    public enum EquipSettingPropertyEnum
    {
        /// <summary>
        /// Пропускает проверку.
        /// </summary>
        SkipCheck = 1,
    }
}
