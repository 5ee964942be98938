/*
 * Bit flags for what a setting parameter applies to, combined by OR.
 */
using System;

namespace ObvaTo.Data
{
    /// <summary>
    /// Назначение параметра настройки
    /// </summary>
    [Flags]
    public enum EquipSettingParamPurposeEnum
    {
        None    = 0,
        Equip   = 1,
        Adapter = 2,
        /// <summary>
        /// Equals 3, so it excludes Modem and Process.
        /// </summary>
        All     = Equip | Adapter,
        Modem   = 4,
        Process = 8,
    }
}
