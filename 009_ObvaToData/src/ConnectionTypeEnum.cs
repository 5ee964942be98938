namespace ObvaTo.Data
{
    /// <summary>
    /// Тип подключения с адаптером
    /// </summary>
    public enum ConnectionTypeEnum
    {
        /// <summary>
        /// Неизвестный тип соединения
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Без подключения
        /// </summary>
        None = 17,

        /// <summary>
        /// Прямое подключение к COM-порту RS-232
        /// </summary>
        ComPort_RS232 = 1,

        /// <summary>
        /// Подключение через COM-порт интерфейса RS-485 PC
        /// </summary>
        ComPort_RS485 = 2,

        /// <summary>
        /// Подключение через COM-порт Ethernet-порту USR-TCP232-410s
        /// </summary>
        ComPort_RSEthernet = 3, 

        /// <summary>
        /// Подключение к оптопорту по МЭК1107
        /// </summary>
        OptoPort_IEC1107 = 4,

        /// <summary>
        /// Подключение через модем
        /// </summary>
        Modem = 5,

        /// <summary>
        /// Подключение через адаптер АСЕВ-040
        /// </summary>
        Modem_ASEV = 6,

        /// <summary>
        /// Подключение через адаптер радио-модема
        /// </summary>
        Radio = 7,

        /// <summary>
        /// Подключение через адаптер радио-модема АСЕВ-040
        /// </summary>
        Radio_ASEV = 8,

        /// <summary>
        /// Подключение через адаптер ASSV-030 в режиме CSD
        /// </summary>
        ASSV_CSD = 9,

        /// <summary>
        /// Подключение через адаптер ASSV-030 в режиме GPRS
        /// </summary>
        ASSV_GPRS = 10,

        /// <summary>
        /// Подключение через адаптер ASEV-040
        /// </summary>
        ASEV = 11,

        /// <summary>
        /// Подключение через адаптер Этернет с TFTP-протоколом
        /// </summary>
        Ethernet_TFTP = 12,

        /// <summary>
        /// Подключение через адаптер ASDV-020
        /// </summary>
        ASDV = 13,

        /// <summary>
        /// Подключение через адаптер Взлет СПД
        /// </summary>
        SPD = 14,

        /// <summary>
        /// Подключение через адаптер ASSV-030 в режиме GPRS SIP
        /// </summary>
        ASSV_GPRS_SIP = 15,

        /// <summary>
        /// Подключение через адаптер ASSV-030 в режиме GPRS без вызова
        /// </summary>
        ASSV_GPRS_WithoutCall = 16,

        /// <summary>
        /// Подключение через адаптер TELEOFIS WRX в режиме без вызова
        /// </summary>
        TELEOFIS_WRX_WithoutCall = 18,

        /// <summary>
        /// Подключение через адаптер ЭСКО-GPRS
        /// </summary>
        Esco_GPRS = 19,

        /// <summary>
        /// Подключение через адаптер IOT Vega Server
        /// </summary>
        IOT_Vega_Server = 20,

        /// <summary>
        /// Подключение через адаптер Eldis_GPRS
        /// </summary>
        Eldis210x_GPRS = 21,

        /// <summary>
        /// Подключение через адаптер TELEOFIS_WRX в режиме GPRS SIP
        /// </summary>
        TELEOFIS_WRX_SIP = 22,

        /// <summary>
        /// Подключение через адаптер TELEOFIS WRX
        /// </summary>
        TELEOFIS_WRX = 23,

        /// <summary>
        /// Подключение через адаптер GPRS (без идентификации) в режиме без вызова
        /// </summary>
        GPRS_WithoutIdentifications_WithoutCall = 24,

        /// <summary>
        /// Подключение через адаптер Bars02Multiport_GPRS в режиме без вызова
        /// </summary>
        Bars02Multiport_GPRS_WithoutCall = 25,

        /// <summary>
        /// Подключение через адаптер Bars02Multiport_GPRS в режиме GPRS SIP
        /// </summary>
        Bars02Multiport_GPRS_SIP = 26,

        /// <summary>
        /// Подключение через адаптер Bars02Multiport_GPRS
        /// </summary>
        Bars02Multiport_GPRS = 27,

        /// <summary>
        /// Подключение через адаптер Usr_Gprs232_730
        /// </summary>
        Usr_Gprs232_730 = 28,

        /// <summary>
        /// Подключение через адаптер IRZ_ATM в режиме без вызова
        /// </summary>
        IRZ_ATM_WithoutCall = 29,

        /// <summary>
        /// Подключение через адаптер IRZ_ATM в режиме GPRS SIP
        /// </summary>
        IRZ_ATM_SIP = 30,

        /// <summary>
        /// Подключение через адаптер IRZ_ATM
        /// </summary>
        IRZ_ATM = 31,

        /// <summary>
        /// Подключение через адаптер BitCord SprutNet 
        /// </summary>
        BitCordSprutNet_GPRS_WithoutCall = 32, 

        /// <summary>
        /// Подключение через адаптер GPRS-модема PulsarGPRS
        /// </summary>
        PulsarGPRS = 33,

        /// <summary>
        /// Подключение через адаптер GPRS-модема Robustel в режиме без вызова
        /// </summary>
        Robustel_GPRS_WithoutCall = 34,

        /// <summary>
        /// Подключение через адаптер GPRS-модема Robustel в режиме GPRS SIP
        /// </summary>
        Robustel_GPRS_SIP = 35,

        /// <summary>
        /// Подключение через адаптер GPRS-модема Robustel
        /// </summary>
        Robustel_GPRS = 36,

        /// <summary>
        /// Подключение через адаптер GPRS-модема EBYTE в режиме без вызова
        /// </summary>
        Ebyte_GPRS_WithoutCall = 37,

        /// <summary>
        /// Подключение через адаптер GSM-модема lers_lite в режиме без вызова
        /// </summary>
        LERS_GSM_Lite_WithoutCall = 38,

        /// <summary>
        /// Подключение через адаптер GSM-модема lers_lite в режиме GPRS SIP
        /// </summary>
        LERS_GSM_Lite_SIP = 39,

        /// <summary>
        /// Подключение через адаптер GSM-модема lers_lite
        /// </summary>
        LERS_GSM_Lite = 40,

        /// <summary>
        /// Подключение через адаптер GSM-модема lers_lite в режиме SMS
        /// </summary>
        LERS_GSM_Lite_SMS = 41,

        /// <summary>
        /// Подключение через адаптер GSM-модема lers_plus в режиме без вызова
        /// </summary>
        LERS_GSM_Plus_WithoutCall = 42,

        /// <summary>
        /// Подключение через адаптер GSM-модема lers_plus в режиме GPRS SIP
        /// </summary>
        LERS_GSM_Plus_SIP = 43,

        /// <summary>
        /// Подключение через адаптер GSM-модема lers_plus
        /// </summary>
        LERS_GSM_Plus = 44,

        /// <summary>
        /// Подключение через адаптер GSM-модема lers_plus в режиме SMS
        /// </summary>
        LERS_GSM_Plus_SMS = 45,

        /// <summary>
        /// Подключение через адаптер LoRa
        /// </summary>
        LoRa = 46,

        /// <summary>
        /// Подключение через модем BitCord SprutNet
        /// </summary>
        BitCordSprutNet_Modem = 47,

        /// <summary>
        /// Подключение через коммуникатор КАРАТ-902 в режиме без вызова
        /// </summary>
        Karat902_WithoutCall= 48, 

        /// <summary>
        /// Подключение через коммуникатор КАРАТ-902 в режиме GPRS SIP
        /// </summary>
        Karat902_SIP  = 49,

        /// <summary>
        /// Подключение через коммуникатор КАРАТ-902
        /// </summary>
        Karat902 = 50,

        /// <summary>
        /// Подключение через адаптер GPRS (без идентификации) в режиме GPRS SIP
        /// </summary>
        GPRS_WithoutIdentifications_SIP = 51,

        /// <summary>
        /// Подключение через адаптер GPRS (без идентификации)
        /// </summary>
        GPRS_WithoutIdentifications = 52,

        /// <summary>
        /// Подключение через адаптер GPRS-модема Eldis 1203
        /// </summary>
        Eldis1203_GPRS = 53,

        /// <summary>
        /// Подключение через адаптер GPRS-модема Eldis 310x
        /// </summary>
        Eldis310x_GPRS = 54,

        /// <summary>
        /// Подключение через адаптер USB
        /// </summary>
        Usb = 55,
    }
}
