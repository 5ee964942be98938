namespace ObvaTo.Adapters.Setup
{
    using System.Reflection;

    /// <summary>
    /// Перечисление типом памяти
    /// </summary>
    internal enum MemoryStoreEnum
    {
        /// <summary>
        /// Unknown is 0, so a default-initialised MemoryStoreEnum reads as Unknown.
        /// </summary>
        Unknown = 0,
        Flash   = 1,
        Eeprom  = 2
    }

    /// <summary>
    /// Перечисление режимами работы
    /// </summary>
    internal enum WorkTypeEnum
    {
        #region Тесты станций

        /// <summary>
        /// The test modes use the 300 range. They must not collide with the small command codes or
        /// with Read and Write below.
        /// </summary>
        TestRS232 = 301,
        TestRS485 = 302,
        TestTcp   = 303,

        #endregion

        #region Чтение / запись данных

        /// <summary>
        /// 0x0B = 11 and 0x0C = 12 are small values kept apart from the 300 and 400 ranges.
        /// </summary>
        WriteAsevMac = 0x0B,
        RemoteReset  = 0x0C,

        /// <summary>
        /// Read and Write use the 400 range.
        /// </summary>
        Read        = 401,
        Write       = 402,

        #endregion

        /// <summary>
        /// -1 lies outside every range above and marks an unset mode.
        /// </summary>
        Unknown     = -1,
    }

    /// <summary>
    /// Структура для работы с расписаниями
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    internal struct TIME
    {
        /// <summary>
        /// The minute byte comes before the hour byte. Example: 08:30 is stored as 30 and then 8.
        /// </summary>
        internal sbyte mn;
        /// <summary>
        /// The sbyte range, up to 127, covers hours 0 to 23 and minutes 0 to 59.
        /// </summary>
        internal sbyte hh;
    }
}
