namespace ObvaTo.Data
{
    /// <summary>
    /// Поддерживаемые группы адаптеров подключений (ConnectionAdapterGroupEnum)
    /// </summary>
    public enum ConnectionAdapterGroupEnum
    {
        /// <summary>
        /// Values are fixed integers that may be stored or compared elsewhere, so new adapters take
        /// the next free number and existing ones keep theirs.
        /// </summary>
        None                                    = 0,

        /// <summary>
        /// Numbering here is separate from ConnectionGroupTypeEnum, where the same adapters carry
        /// different values, so never cast one enum to the other.
        /// </summary>
        AssvAsev                                = 1,    // Адаптер АССВ-030 / АСЕВ-040
        Spd                                     = 2,    // Адаптер Взлет СПД
        TeleofisWrx                             = 3,    // Адаптер Teleofis WRX
        EscoGPRS                                = 4,    // Адаптер ЭСКО-GPRS
        LoRaVegaServer                          = 5,    // Адаптер LoRa/LoRaWan-серверов Веги
        EldisGPRS                               = 6,    // Адаптер EL-120X
        Gprs                                    = 7,    // Адаптер GPRS-модема (без идентификации)
        Bars02MultiportGPRS                     = 8,    // Адаптер БАРС-02 (Многоканальный)
        UsrGprs730                              = 9,    // Адаптер GPRS-модема USR-GPRS232-730
        iRZ                                     = 10,   // Адаптер iRZ ATM
        BitCordSprutNet                         = 11,   // Адаптер GPRS-модема SPRUTNET PRO BGS2
        PulsarGPRS                              = 12,   // Адаптер GPRS-модема Пульсар
        Robustel                                = 13,   // Адаптер GPRS-модема Robustel
        Ebyte                                   = 14,   // Адаптер GPRS-модема EBYTE
        Lers_Lite                               = 15,   // Адаптер ЛЭРС GSM Lite
        Lers_Plus                               = 16,   // Адаптер ЛЭРС GSM Plus
        LoRa                                    = 17,   // Адаптер LoRa
        Karat902                                = 18,   // Адаптер Коммуникатор GSM/GPRS КАРАТ-902
        Eldis1203GPRS                           = 19,   // Адаптер GPRS-модема EL-1203
        // Members used by other parts
        Adapter = 20, AspS, Assv, Bars, ELDIS_1203, Eldis210X_GPRS, Eldis310x_GPRS, Ethernet, GPRS_BARS02_MULTIPORT,
        GPRS_BITCORD_SPRUTNET, GPRS_EBYTE, GPRS_Esco, GPRS_IRZ, GPRS_KARAT_9_02, GPRS_Modem, GPRS_PULSAR, GPRS_ROBUSTEL,
        GPRS_USR_730S5, GSMAsyncGALLEZA, GSMAsyncModbusTCP, GSMSyncSP, Grsm, HayesAsyncGALLEZA, HayesAsyncModbusTCP,
        HayesSyncSP, Karat902_GPRS, Pulsar, Serial, SerialAsyncGALLEZA, SerialAsyncModbusRTU, SerialSyncSP, TCP,
        TCPAsyncGALLEZA, TCPAsyncModbusRTU, TCPAsyncModbusTCP, TCPAsyncUNIRPC, TCPSyncSP, Teleofis, UDP,
        USR_GPRS232_730, Universal, Unknown, pIRZ_ATM, tGortIRZ_M4_Multiport,
    }
}
