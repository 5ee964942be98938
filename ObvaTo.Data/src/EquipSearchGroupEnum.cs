namespace ObvaTo.Data
{
    /// <summary>
    /// Группа поиска приборов
    /// </summary>
    public enum EquipSearchGroupEnum
    {
        /// <summary>
        /// Неизвестно
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// Поиск приборов ВЗЛЕТ по Bitbus
        /// </summary>
        GallezaBitbus = 1,
        /// <summary>
        /// Поиск приборов ВЗЛЕТ по Modbus
        /// </summary>
        GallezaModbus = 2,
        /// <summary>
        /// Поиск СПТ-943/960, СТ-943.1
        /// </summary>
        Sp3DataBus = 3,
        /// <summary>
        /// Поиск ВКТ-7 с протоколом М4-Data или на его основе
        /// </summary>
        M4Data = 4,
        /// <summary>
        /// Поиск КМ-5
        /// </summary>
        Km5 = 5,
        /// <summary>
        /// Поиск ВКТ-7
        /// </summary>
        Vkt7 = 6,
        /// <summary>
        /// Поиск ВКТ-7М
        /// </summary>
        Vkt7M = 7,
        /// <summary>
        /// Поиск устройства сбора данных на Modbus
        /// </summary>
        Vkt5Modbus = 8,
        /// <summary>
        /// Поиск АПЗ-Ц11
        /// </summary>
        ApzTs11 = 9,
        /// <summary>
        /// Поиск счетчика Elf-комплект ВС
        /// </summary>
        Elf = 10,
        /// <summary>
        /// Values from here on have no summary, but the numbering must stay stable, because the
        /// value, not the name, identifies the search group.
        /// </summary>
        IM2300 = 11,
        Mercury230 = 12,
        Pch3Art = 13,
        SET4TM03 = 14,
        Kaskad = 15,
        MIRTEK_1_RU = 16,
        EU20M = 17,
        Modbus = 18,
        TV7 = 19,
        Multical60x = 20,
        EscoT = 21,
        TEM = 22,
        Vkt = 23,
        Vkt4 = 24,
        TeplokomModbus = 25,
        TeplokomTMKModbus = 26,
        TeplokomKSRModbus = 27,
        TMK = 28,
        Vtd = 29,
        VtdExtended = 30,
        Mayak = 31,
        RT2010 = 32,
        UNIMEX_KPR = 33,
        SKU_01 = 34,
        SA94 = 35,
        Karat = 36,
        Multical66CDE = 37,
        MulticalIII = 38,
        MKTS = 39,
        /// <summary>
        /// Поиск газоанализаторов Irga-2
        /// </summary>
        Irga_2 = 40,
        /// <summary>
        /// Adding a search group means taking the next free number after the highest value, not
        /// filling a gap or reordering.
        /// </summary>
        ElsterModbus = 41,
        ElsterLIS200 = 42,
        /// <summary>
        /// ВзлётЭП
        /// </summary>
        Adi = 43,
        /// <summary>
        /// TSV
        /// </summary>
        TSV = 44,
        VIST = 45,
        SKM_2 = 46,
        Signur = 47,
        Magika = 48,
        Teross = 49,
        Irvis = 50,
        Pulsar = 51,
        PulsarM = 52,
        TV7M = 53,
        VTE = 54,
        TessModbus = 55,
        KrohneModbusIFC070 = 56,
        KrohneModbusIFC050 = 57,
        KrohneModbusUFC400 = 58,
        TERMModbus = 59,
        SiemensModbus = 60,
        Vkg2 = 61,
        Vkg3 = 62,
        UVP280Modbus = 63,
        MasterFlow = 64,
        /// <summary>
        /// Поиск ПРАМЕР 310
        /// </summary>
        Pramer = 65,
        TSSh_1M_02 = 66,
        TST_1M = 67,
        ECL_Comfort = 68,
        OWEN_TRM_Modbus = 69,
        Piterflow = 70,
        TSV_1_V2 = 71,
        SKM_2_V2 = 72,
        NEO_TERM_EKT_PRO = 73,
        UVR011Modbus = 74,
        TVKModbus = 75,
        MICONT186Modbus = 76,
        RusFlow = 77,
        STREAMLUX_SLS_720 = 78,
        Esco_Terra_M = 79,
        Esco_R = 80,
        PulsarIoT = 81,
        STREAMLUX_SLD_850 = 82,
        PSCH_SET_SEB = 83,
        SevenKT = 84,
        /// <summary>
        /// Поиск СВТУ-10М-х
        /// </summary>
        SVTU_10M = 85,
        Teplo3VModbus = 86,
        /// <summary>
        /// Irga_2_AS485_Master is distinct from Irga_2, value 40.
        /// </summary>
        Irga_2_AS485_Master = 87,
        // Members used by other parts
        EQ_ELF = 88, EQ_EUROPA, EQ_GALLEZA30, EQ_GALLEZA_10, EQ_GALLEZA_10_6, EQ_GALLEZA_ER, EQ_GALLEZA_MR,
        EQ_GALLEZA_SERIES, EQ_GALLEZA_SERIES_NEW, EQ_IVAR_SMART, EQ_KARAT, EQ_MBUS, EQ_MODBUS, EQ_MULTICAL,
        EQ_OBVATO_EKRAN, EQ_PULSAR, EQ_SANEXT, EQ_SENSONIC, EQ_SKS, EQ_SONOMETER, EQ_TEM, EQ_ULTRAHEAT, EQ_VKT7,
        EQ_VZLJOTP, EQ_ZETEK = GallezaBitbus, Esco = EQ_VZLJOTP + 2, Luch1, Luch2,
    }
}
