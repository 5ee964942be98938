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
        // Members used by other parts
        ASDU = 56, ASDU_TEL, ASSV, ASSVmodem, ASSVmodem35, ASSVmodem36, ASU, ATGM332D, ATGM332DPpp, ATGM332DSip,
        ATGM334, ATGM334Ppp, ATGM334Sip, ActiveChannel, Ademco685Tcp, Ademco685Udp, Aircell, Ascon_LC_GSM, Ascon_LC_Sat,
        Asev4, AssvAvPorts, AssvCOM, AssvClient, AssvGsm, AssvNative, AssvRadioModem, AssvRs, AssvServer,
        AssvTCP, AssvTcpNoConf, AssvUdp, AssvXvColumns, AssvXvRtu, Asynch485, AvtFlexNetEthernetModemGate,
        AvtFlexNetGsmGate, AvtFlexNetGsmModemGate, AvtFlexNetRadioModemAdapterUsr, AvtFlexNetRadioModemGate, BC_WL,
        BWT_Quantum, BWT_Tide, Bars02GPRS, Bars02Modem, Bars02ModemNative, Bars02_GPRS_Distributor,
        Bars02_GPRS_Distributor_KorrZero, BarsPanelGprs, BarsTechnologAtm232, BarsTechnologAtm232Binary,
        BarsTechnologAtm232Modified, BarsTeleGprs, Bims, BitCord, BitCord2, BitCordSprutNEtGprs, BitCordSprut_Modem,
        BoxDown, BurzaComSip, BurzaGSM, BurzaPPP, BurzaSIP, CAS, COM, CSD_12, CSD_14_4, CSD_19_2, CSD_24, CSD_28_8,
        CSD_38_4, CSD_4_8, CSD_9_6, Cek301P_Server, ClientCMI, ClientTcpSpd, ConnectionAseV, CoruscantModem,
        DCON4PC, DIRSD_GSM, Demo2Ppp, Demo2Sip, Direct, EBYTE_Gprs, ELDIS_GPRS, Ebyte, EbyteProtocol,
        Eif017, Eif020, EkomIntegraAsTCP, Ekomonitor, EldisEl1203, EldisEl210X, EldisEl310X, EldisGprs1203, Eldis_Modem,
        ElrCOM, ElrUSB, Elvis, Emako_Server, EmbeddedLinux, Emerson, EquipmentDirect, EquipmentDirectIec, EquipmentUSB,
        Esm_32_M_GPRS_1_TCP_CENTR, Esm_32_M_GPRS_2_TCP_CENTR, Ethernet, EthernetGsm, EthernetModem, EthernetModemGate,
        Festo, FestoTcp, FirstStringEqualsNumber_SMS_Modem, FirstStringEqualsNumber_SMS_SIP,
        FirstStringEqualsNumber_SP_Mast, FirstStringEqualsNumber_TCP_Client, Foks, FreyaNoModem, FtpClient, GPRS,
        GPRSEbyte, GPRSHuawei, GPRSRobustel, GPRSRobustel_Native, GPRS_SaratovtelecomTOTES, GPRS_Teleofis,
        GSM, GSM_CSD, GSM_CSD_Modem, GSM_CSD_WithRedirect, GSM_GPRS_WithRedirect, GSM_MODEM_ENC, GSM_MODEM_ENC_GPRS,
        GSM_MODEM_ENC_GPRS_GALLEZA, GSM_MODEM_ENC_GPRS_GallezaCns, GSM_MODEM_ENC_GPRS_GallezaCns_Gfk201V2,
        GSM_MODEM_ENC_GPRS_GallezaCns_Gfk201V4, GSM_MODEM_ENC_GPRS_GallezaCom, GSM_MODEM_GPRS, Galleza4AL_Server,
        GallezaGprsClient, GallezaGprsClientV2, GallezaGprsServer, GallezaGprsServerV2, GallezaT_GPRS_View,
        GallezaT_IP_View, GallezaT_UDP_View, Galleza_ECI_View, Galleza_FIR_View, Galleza_FW_View, Galleza_MT_Hub_2019,
        Galleza_MT_Hub_2020, Galleza_View, GprsModem, GroupGsmAssv, GroupGsmAssv1200, GroupGsmAssv9600, GroupGsmIRZ,
        GroupGsmTeleofis, GroupTcpAssv, GroupTcpEldis, GroupTcpEldis2, GroupTcpEsco, GroupTcpGprsNikolaev,
        GroupTcpGprsNikolaev1, GroupTcpGprsNikolaev2, GroupTcpIRZ, GroupTcpTeleofis, Grsm, Gsm2GModem, Gsm4GModem,
        GsmCom, GsmModem, GsmModemGate, GsmModemIp, GuardantGsm, Gurtam_Server, Honeywell_XSeriesG5, IEK,
        IKTS1_SMS_Modem, IKTS1_SMS_SIP, IKTS1_SMS_SIP_Client, IKTS1_SerialPort, IKTS1_SerialPort_Client,
        IKTS1_TCP_Client, IKTS1_TCP_Server, IKTS3_HTTP_Client, IKTS3_SMS_Modem, IKTS3_SMS_SIP, IKTS3_SerialPort,
        IKTS3_SerialPort_Client, IKTS3_TCP_Client, IKTS3_TCP_Server, IP, IPModem, IP_DIRECT, IRZ, IRZ_ATM_GPRS,
        IRZ_ATM_IT, Iec104GSM, Iec104IP, Invalid, IridiumSbd, KARAT_902_GPRS_NSK_TCP_CENTR,
        KARAT_902_GPRS_TCP_CENTR, KARAT_902_GPRS_VDS_TCP_CENTR, Karat902Native, Karat902Native_Gprs,
        Karat902Native_Modem, Karat902_Com, KaratGprs, KaratGprs902, KaratGsm902, KaratSms902, Komandor_SerialPort,
        Komandor_TCP_Client, Lers, LersLite, LersLiteCid, LersLiteCom, LersLiteSimplified, LersLiteSimplified_GPRS,
        LersLite_GPRS, LersLite_Gsm, LersLite_R2110_Gprs, LersLite_Tcp, LersPlus, LersPlusCid, LersPlusCom,
        LersPlusSimplified, LersPlusSimplified_GPRS, LersPlus_GPRS, Lers_Gsm, Lers_Gsm_1, Lers_Gsm_2,
        Lers_Gsm_3, Lers_Gsm_4, Lers_Gsm_5, Lers_Gsm_6, Lers_Gsm_7, Lers_Gsm_All, Lers_Modem, Lers_Sms, Lers_Tcp,
        Lira_SerialPort, Lira_TCP_Client, LoRa2_SerialPort, LoRa2_TCP_Client, LoRaServer, LoRaVeha, LoRaWAN, LoRa_v1,
        Local, M660, MDM, MEK, Maestro510Gsm, Maestro510Sip, MatrixCom, McBus, MelvizaUgoIec, Mercury203,
        Metran400_LoRa, Metran_BRS30, Metran_IIR, Modbus, ModbusDigitalSetifikatorKg, ModbusMleD4000, ModbusPPP,
        ModbusPodolskDevice, ModbusRTU_SerialPort, ModbusSIP, ModbusSTKDevice, ModbusServerGSM, ModbusServerPPP,
        ModbusTMPod, Modbus_RTU_View, Modbus_TCP_View, Modem2303, Modem2407, Modem2407_Server, Modem3G_Server,
        Modem4G_Server, ModemAtUspd, ModemAverCom, ModemCCC, ModemDialUp, ModemEbyte, ModemEldis, ModemEldis1203,
        ModemEldis1701, ModemEldisIpSwitch, ModemEsco, ModemFreya, ModemGSM, ModemIpSwitch, ModemIridiumAt,
        ModemIridiumAtPort, ModemIridiumDirect, ModemIridiumDirectPort, ModemIridiumIcr2110, ModemIridiumMaintenance,
        ModemIridiumMaintenancePort, ModemLersLite, ModemLersLiteMaintenance, ModemLersLiteOld,
        ModemLersLiteOldMaintenance, ModemLersPlus, ModemLersPlusMaintenance, ModemLersPlusOld,
        ModemLersPlusOldMaintenance, ModemModbus, ModemOrGprsAsGalleza, ModemPodolskDevice, ModemRand, ModemRandV3,
        ModemRobustel, ModemRobustelAT, ModemRobustelMaintenance, ModemSTKDevice, ModemTMPod, ModemTap80, ModemTlpv,
        ModemUSR3, Modem_9600_8_N_1, MoxaM2101NportCom, MoxaNportCom, Mqtt, MqttBroker_TS_v1_1, Multical66CDE_MBus,
        Multical66CDE_Radio, Multical66CDE_Radio_MBusSlave, Multical66CDE_Radio_Modem, Multical66CDE_Virtual,
        Multiplexer, Mvk8Ip, Nadis_Server, NativeClientServer, NetSocketTcp, NetSocketTcp485,
        Neva_AM_8x2, Neva_M_SerialPort, NoTransport, NoTransport_SerialPort, NocNoc_UsbDevice, ObvaTod, OptoAny,
        OptoRS232, OptoUSB, OptoUSBOrRS232, P2pKarat902, P2pKarat902AT, P2pKarat902Gsm, PPK01, PRG150,
        PSTN_FTP, Packets_Server, PakBusGsm, PakBusIp, ProEmail, Pulsar, QmodemWithCall,
        RADIO869_MODEM_ENC_GPRS, RADIO869_MODEM_GPRS, RS232ClientAssvGsmSyn, RS232ClientAssvSyn,
        RS232DalrevikMklIec104, RTU325_SMS_Modem, RTU325_SMS_SIP, RTU325_SerialPort_Slave, RTU325_TCP_Client,
        RTU_325_SIP_Client, RTU_8, RadioAssv, RadioIRZ, RadioModem, RadioModemAdapterUsr, RadioModemFreewaveNrz,
        RadioModemGate, RadioModemMxLpp, RadioModemPrologix, RadioModemUhfLpp, RadioModemVhfPpp, RadioSpd,
        RadioTeleofis, RandNoModem, RbLte, RemoteComPort, RemoteObject_SerialPort_Client, RemoteObject_TCP_Client,
        Reserve, Robustel, RobustelR1510Gprs, RobustelR2110Gprs, RobustelR2110LTEGprs, RobustelSpectrRtuModem,
        RobustelSpectrRtuSip, RobustelSpectrRtuWithoutCall, Robustel_Gprs_Modem, Robustel_MR_CS_101, Robustel_MR_CS_102,
        Robustel_MR_CS_104, Rs232Client, SIP, SIP_GSM, SMSFreya, SPODESmodem, SatelliteModem, SatelliteModemG,
        SatelliteModemGGate, SatelliteModemGate, SatelliteModemI, SatelliteModemIGate, SatelliteModemIr,
        SatelliteModemIrGate, SatelliteModemIt, SatelliteModemItGate, SatelliteModemL, SatelliteModemLGate,
        SatelliteModemS, SatelliteModemSGate, SecurityProModem, Serial, SerialPort, SerialPortReversed,
        Server, Sigur_SIP, Sigur_SerialPort, Sigur_TCP_Client, SimSipAccount, SimWithoutCall,
        SipAccount, SipAtUspd, SipFreya, SipMleD4000, SipPodolskDevice, SipRand, SipSTKDevice, SipTMPod, SipTap80,
        SipTlpv, Siur_1_GPRS_TCP_CENTR, SkladUnit3_Server2, Slipstream, SlipstreamTethered, Sms, SmsModem, SmsRS_SIP,
        Socket, SpAnpi, SpAnpiKcsm, SpDataProtocol, SpDefSocketPhoneModem, SpDefSocketPhoneSip, SpDefSocketPhoneVoid,
        Spd_Gprs, Spd_Gsm, Sportived_SerialPort, Sportived_TCP_Client, Ssl, Svtml, TCPServer, TCP_Listener,
        TCP_Server_Intelligent, TCP_Server_Simple, TELEOFIS_WRX_PollingBlock, TELEOFIS_WRX_PollingSerial, TFTP,
        TS_ComPort, TS_Modem, TS_Voip, TS_WithoutCall, TapAlone, Tcp, TcpAccept, TcpAcceptClientAsev24PzaBlock,
        TcpAcceptClientDynamicAdapterIdentification, TcpAcceptClientEisu8465, TcpAcceptClientEisu_102_103,
        TcpAssvIec104, TcpClient, TcpClientAssv, TcpClientAssvAscue, TcpClientAssvFreecalc, TcpClientAssvFreecalcIec,
        TcpClientAssvGsm, TcpClientAssvIe, TcpClientAssvPeriodic, TcpClientAssvSyn, TcpClientDALREVIK,
        TcpClientDALREVIK_ENC, TcpClientDalrevikSyn, TcpClientDalrevikSyn2, TcpClientLoRa, TcpClientWavecom,
        TcpDalrevikKIU, TcpDalrevikMklIec104, TcpDial, TcpIp, TcpSocketCollection, TcpSpd, TcpTts, TcpTtsAT, Telecore,
        Telemeh, Telemetr, Telemetr1, Telemetr1_2, Telemetr1_3, Teleofis, Teleofis64, TeleofisIOServer, Teleofis_RTU,
        TlpvDevice, Ts2004, UGO, UNPLmodem, USRSERVER, USR_GPRS232_730_TCP_CENTR, UTP_2, UTP_311, Udp, UdpClient,
        UdpHover, UdpServer, Undefine, Undefined, Unset, UsbCollection, UsbStream, UsrGprs730, VD_LoRa_SerialPort,
        VD_LoRa_TCP_Client, VEGA2_SMS_SIP, VEGA2_SerialPort_Слэйв, VEGA2_TCP_ServerClient, VEGA2_UDP_Server,
        VEGA2_UDP_ServerClient, VEGA_LoRa_SerialPort, VEGA_LoRa_TCP_Client, VEGA_LoRa_WS_Client, VZNPZmodem, VangaFC,
        Vsm2000p, WaveCom, WeatherStation, WebSocketClient_TP302, WebSocketTts, WebSocketTtsWioter,
        Web_Server_ModBus_TCP, Wialon_Server, WithoutCall, iRZGSM, iRZGSMGate, iRZModem, iRZ_HTTP, iRZ_NativeServer,
        iRZ_UDP, pGortIRZ_M4_Multiport_WiFi, pIRZ_ATM_Ethernet, pIRZ_ATM_UsbStream, tGortIRZ_M4_Multiport, vktzmodem,
        // Other names of the COM port group's members (RS-232, RS-485, the COM port over Ethernet), as ObvaTo.Api uses them
        ComPort = ComPort_RS232, RC = ComPort_RS485, NetworkClient = ComPort_RSEthernet,
        // Other names of the members of groups with one connection type (optical port, TFTP, ASDV, ESCO-GPRS, Pulsar,
        // EBYTE) and of the LERS adapters' SMS mode, as ObvaTo.Api and the desktop's settings panels use them
        OptoPort = OptoPort_IEC1107, Internet_TFTP = Ethernet_TFTP, AsdvRs = ASDV, GPRS_Esco = Esco_GPRS,
        PulsarGPRSUdpClient = PulsarGPRS, EbyteUdpClient = Ebyte_GPRS_WithoutCall, LersLiteSms = LERS_GSM_Lite_SMS,
        LersPlusSms = LERS_GSM_Plus_SMS,
        // Other names of the COM port group's types, as the desktop's connection control and its COM port panel use them
        // (a new group, RS-232, RS-485, the COM port over Ethernet)
        SerialRadioModem = ComPort_RS232, RS232 = ComPort_RS232, RS485 = ComPort_RS485, Network = ComPort_RSEthernet,
    }
}
