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
        NoSourceData    = 8,
        // Members used by other parts ([Flags]: the next free powers of two)
        DataIsNotNatural = 16,
        IsEqualValues = 32,
        IsMaxErrorValue = 64,
        IsReplacingValues = 128,
        Missing = 256,
        NoData = 512,
        TableIsNotExist = 1024,
        TableNullOrEmpty = 2048,
        Main = 4096,
    }
}
