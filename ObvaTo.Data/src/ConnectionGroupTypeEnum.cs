using System.ComponentModel;

namespace ObvaTo.Data
{
    /// <summary>
    /// Тип подключения
    /// </summary>
    public enum ConnectionGroupTypeEnum
    {
        /// <summary>
        /// Неизвестный тип подключения
        /// </summary>
        [Description("Неизвестный тип подключения")]
        Unknown = 0,
        /// <summary>
        /// Без подключения
        /// </summary>
        [Description("Без подключения")]
        None = 10,
        /// <summary>
        /// Подключение через адаптер COM-порта ПК
        /// </summary>
        [Description("COM-порт")]
        ComPort = 1,
        /// <summary>
        /// Подключение через адаптер Опто-порта (МЭК1107)
        /// </summary>
        [Description("Опто-порт (МЭК-1107)")]
        OptoPortIEC1107 = 2,
        /// <summary>
        /// Подключение через адаптер модема
        /// </summary>
        [Description("Модем")]
        Modem = 3,
        /// <summary>
        /// Подключение через адаптер радио-модема
        /// </summary>
        [Description("Радио")]
        Radio = 4,
        /// <summary>
        /// Подключение через адаптер ASSV-030
        /// </summary>
        [Description("Адаптер АССВ-030")]
        ASSV = 5,
        /// <summary>
        /// Подключение через адаптер ASEV-040
        /// </summary>
        [Description("Адаптер АСЕВ-040")]
        ASEV = 6,
        /// <summary>
        /// Подключение через адаптер Этернет
        /// </summary>
        [Description("Интернет (TFTP)")]
        Internet_TFTP = 7,
        /// <summary>
        /// Подключение через адаптер ASDV-020
        /// </summary>
        [Description("Адаптер АСДВ-020")]
        ASDV = 8,
        /// <summary>
        /// Адаптер Взлёт СПД
        /// </summary>
        [Description("Адаптер Взлет СПД")]
        SPD = 9,
        /// <summary>
        /// Адаптер Teleofis WRX
        /// </summary>
        [Description("Адаптер Teleofis WRX")]
        TELEOFIS_WRX = 11,
        /// <summary>
        /// Адаптер ESCO-GPRS
        /// </summary>
        [Description("Адаптер ЭСКО-GPRS")]
        Esco_GPRS = 12,
        /// <summary>
        /// Адаптер LoRa/LoRaWan-серверов Веги
        /// </summary>
        [Description("LoRa-сервер IOT Vega")]
        IOT_Vega_Server = 13,
        /// <summary>
        /// Адаптер EL-210x
        /// </summary>
        [Description("GPRS-модем EL-210X")]
        Eldis210x_GPRS = 14,
        /// <summary>
        /// Адаптер GPRS-модема (без идентификации)
        /// </summary>
        [Description("GPRS-модем без идентификации")]
        GPRS = 15,
        /// <summary>
        /// Адаптер GPRS-модема БАРС-02
        /// </summary>
        [Description("GPRS-модем БАРС-02 (Многопортовый)")]
        Bars02Multiport_GPRS = 16,
        /// <summary>
        /// Адаптер GPRS-модема USR-GPRS232-730
        /// </summary>
        [Description("GPRS-модем USR-GPRS232-730")]
        Usr_Gprs232_730 = 17,
        /// <summary>
        /// Адаптер iRZ ATM
        /// </summary>
        [Description("Адаптер iRZ ATM")]
        iRZ_ATM = 18,
        /// <summary>
        /// Адаптер GPRS-модема SPRUTNET PRO BGS2
        /// </summary>
        [Description("GPRS-модем SPRUTNET PRO BGS2")]
        BitCordSprutNet = 19,
        /// <summary>
        /// Адаптер GPRS-модема PulsarGPRS
        /// </summary>
        [Description("GPRS-модем Пульсар")]
        PulsarGPRS = 20,
        /// <summary>
        /// Адаптер GPRS-модема Robustel
        /// </summary>
        [Description("GPRS-модем Robustel")]
        Robustel = 21,
        /// <summary>
        /// Адаптер GPRS-модема EBYTE
        /// </summary>
        [Description("GPRS-модем EBYTE")]
        Ebyte = 22,
        /// <summary>
        /// Адаптер GSM-модема Lers GSM Lite
        /// </summary>
        [Description("Адаптер ЛЭРС GSM Lite")]
        Lers_Lite = 23,
        /// <summary>
        /// Адаптер GSM-модема Lers GSM Plus
        /// </summary>
        [Description("Адаптер ЛЭРС GSM Plus")]
        Lers_Plus = 24,
        /// <summary>
        /// Подключение через адаптер LoRa
        /// </summary>
        [Description("Адаптер LoRa")]
        LoRa = 25,     
        /// <summary>
        /// Подключение через адаптер Коммуникатора Карат-902
        /// </summary>
        [Description("Коммуникатор GSM/GPRS КАРАТ-902")]
        Karat902= 26,  
        /// <summary>
        /// Адаптер GPRS-модема Eldis 1203
        /// </summary>
        [Description("GPRS-модем EL-1203")]
        Eldis1203_GPRS = 27,
        /// <summary>
        /// Адаптер GPRS-модема Eldis 310x
        /// </summary>
        [Description("GPRS-модем EL-310X")]
        Eldis310x_GPRS = 28,
        /// <summary>
        /// USB
        /// </summary>
        [Description("USB")]
        Usb = 29,
        // Members used by other parts
        ASSVmodem = 30, BBME, CAS, COM, ClimatControl, CoruscantDispatcher, DMKPKou, Dcue, Elvis, Ethernet,
        FreewaveModem, Freya, GPRS_Modem, GalaktikaDispatcher, Headend, IOT, LTE_VoIP, Lan, MKTSA, MercuryTestBench,
        ModbusNewRS485, ModbusPodolsk, ModbusRS232, ModbusRs8e, ModbusRs8n, ModbusSTK, ModbusSip, ModbusSipMleD4000,
        ModbusSipSetifikatorKg, ModbusSipSnr, ModbusTMPod, ModemGsmMegafon, ModemGsmMts, ModemSip, ModemTele2,
        MonitoringVeles, NIIPTdispatcher, Nart, Network, NetworkIEC60870, Nik2307, OptoPort, PPK01, RS232, RS232_485,
        Rand, RetranClient, SITRANS, SPODESmodem, Sip, Sv, Tap80, Telecore, Tlpv, TransInstStand, UNPLmodem,
        USPD, UspdVibro, VKTZ, VZNPZmodem, emulator_pribor,
        // Another name of the COM port group, as the desktop's connection control uses it for a new group
        Serial = ComPort,
    }
}
