namespace ObvaTo.Data
{
    /// <summary>
    /// Unknown is zero and Default is one, so a zero value is not the same as default parameters.
    /// </summary>
    public enum ConnectionKeepAliveGroupEnum
    {
        /// <summary>
        /// Неизвестная группа соединения.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Параметры по умолчанию.
        /// </summary>
        Default = 1,

        /// <summary>
        /// Внутренние параметры настроек для последовательного интерфейса.
        /// </summary>
        Serial = 2,

        /// <summary>
        /// Внутренние параметры настроек Для интерфейса Ethernet.
        /// </summary>
        Ethernet = 3,

        /// <summary>
        /// Внутренние параметры настроек Для интерфейса CSD.
        /// </summary>
        CSD = 4,

        /// <summary>
        /// Внутренние параметры настроек Для интерфейса GPRS.
        /// </summary>
        GPRS = 5,

        /// <summary>
        /// Внутренние параметры настроек Для интерфейса АССВ GPRS.
        /// </summary>
        ASSV_GPRS = 6,

        /// <summary>
        /// Внутренние параметры настроек Для интерфейса АССВ GPRS в режиме PowerSavingMode.
        /// </summary>
        ASSV_GPRS_PowerSavingMode = 7,

        /// <summary>
        /// Внутренние параметры настроек Для адаптера АСЕВ.
        /// </summary>
        ASEV = 8,

        /// <summary>
        /// SPD has no summary. Like ASSV_GPRS and its PowerSavingMode, each group is a separate
        /// value, so adding one means appending a new number.
        /// </summary>
        SPD = 9,
        // Members used by other parts
        AnalogData = 10, ArchDaysData, ArchHoursData, ArchMinutesData, ArchMonthsData, AsduDefault, DiscreteData,
        ExtEthernet, ExtSerial, FilesData, ModAsev, ModAssvNormal, ModAssvSafe, ModSpd, ModStdcsd, ModStdgprs,
        TransportSession,
    }
}
