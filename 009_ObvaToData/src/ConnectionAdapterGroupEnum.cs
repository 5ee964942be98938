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
    }
}
