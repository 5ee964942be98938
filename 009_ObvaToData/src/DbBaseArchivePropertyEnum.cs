using System;

namespace ObvaTo.Data
{
    /// <summary>
    /// Свойства архива
    /// </summary>
    [Flags]
    public enum DbBaseArchivePropertyEnum
    {
        /// <summary>
        /// Each flag marks a kind of data absent from the archive; for example, NoEquipData |
        /// NoPresentData equals 5.
        /// </summary>
        None            = 0,
        NoEquipData     = 1,
        NoNaturalData   = 2,
        NoPresentData   = 4,
    }
}
