/*
 * Gives each device model an integer type code. This is not a flags enum, so values are compared
 * whole. Any, MR400, Galleza_ER_ERSV_0XX and Galleza_ER_ERSV_3XX all hold 0, which is also the
 * default of an unset field. That makes them one value: comparing with == matches all four, and
 * ToString returns only one of their names. .NET does not specify which name it returns.
 * Enum.Parse still accepts each name. Unknown is -1, outside every model code. The members are not
 * listed in numeric order, so find a number by searching for it rather than by its position.
 */
namespace ObvaTo.Data
{
  /// <summary>
  /// Символ RealType
  /// </summary>
  public enum ReprealCodeEnum
  {
    /// <summary>
    /// Любое
    /// </summary>
    Any = 0,
    /// <summary>
    /// Коммуникатор
    /// </summary>
    Communicator = 67,
    /// <summary>
    /// Вычислители СПТ (плата загрузчика)
    /// </summary>
    unused6 = 6,
    /// <summary>
    /// Прибор СПТ 961m (плата загрузчика)
    /// </summary>
    unused43 = 43,
    /// <summary>
    /// Only this name holds 80; the codes on either side are EU20M (79) and GallezaRbp (81).
    /// </summary>
    unused80 = 80,
    /// <summary>
    /// Прибор СПТ 942
    /// </summary>
    SPT942 = 17,
    /// <summary>
    /// Прибор СПТ 943
    /// </summary>
    SPT943 = 29,
    /// <summary>
    /// Виртуальный прибор 961
    /// </summary>
    Virtual_SPT961 = 101,
    /// <summary>
    /// Виртуальный прибор 761
    /// </summary>
    Virtual_SPG761 = 102,
    /// <summary>
    /// Виртуальный прибор 962
    /// </summary>
    Virtual_SPT962 = 192,
    /// <summary>
    /// Виртуальный прибор 961M
    /// </summary>
    Virtual_SPT961M = 195,
    /// <summary>
    /// Прибор ЭР (ЭРСВ) 300-000
    /// </summary>
    Galleza_ER_ERSV_3XX_0XX = 25,
    /// <summary>
    /// Блок расширения МР400
    /// </summary>
    MR400 = 0,
    /// <summary>
    /// Блок ЭР (ЭРСВ) 000
    /// </summary>
    Galleza_ER_ERSV_0XX = 0,
    /// <summary>
    /// Блок ЭР (ЭРСВ) 3хх с буквой в индексе после 000
    /// </summary>
    Galleza_ER_ERSV_3XX = 0,

    /// <summary>
    /// From here every model has an explicit code. The codes run from 1 to 378, and only three
    /// groups have no member: 193–194, 234–255, and none other. Communicator (67), the Virtual_
    /// members (101, 102, 192, 195) and the unused members sit in the first section, not in numeric
    /// order. Every code in this block belongs to a single name except 6. Because the values are
    /// explicit, moving a line does not change any member's number.
    /// </summary>
    SPT941 = 5,
    SPT961 = 1,
    SPG761 = 2,
    SPG763 = 4,
    SPG762 = 3,
    MT200DS = 8,
    TSRV_010 = 7,
    TSRV_020_021 = 9,
    Galleza_RS_URSV_010M = 13,
    Galleza_MR_URSV_02X_2L = 11,
    TSRV_030_031_032 = 10,
    Galleza_MR_URSV_02X = 12,
    Galleza_MR_URSV_04X = 18,
    Galleza_MR_URSV_04X_2L_2L = 19,
    Galleza_MR_URSV_04X_4K = 21,
    GallezaRSL = 15,
    Galleza_MR_URSV_110 = 14,
    GallezaRT = 16,
    TSRV_010M = 20,
    /// <summary>
    /// SPG741 shares 6 with unused6. (ReprealCodeEnum)6 equals both members, and a switch cannot
    /// have case labels for both, because two labels with the same constant do not compile.
    /// </summary>
    SPG741 = 6,
    Galleza_MR_URSV_5XX = 22,
    TSRV_022_023 = 23,
    TSRV_022_023_ASSV030 = 27,
    Galleza_RS_URSV_010M_143 = 24,
    Galleza_KG = 26,
    Galleza_EM_Expert = 30,
    SPT941_11 = 28,
    VKT_7 = 31,
    KM_5 = 32,
    TSRV_024 = 33,
    Galleza_RO_2 = 34,
    Galleza_IVK_102 = 35,
    Galleza_RO_2_Vent = 36,
    GallezaRSL_2XX = 37,
    GallezaUR_2XX = 38,
    Mercury230 = 39,
    ELF = 40,
    TSRV_033_034 = 41,
    SET4TM03 = 42,
    TSRV_026 = 44,
    TSRV_027 = 45,
    GallezaTER = 46,
    SPG761_1_2 = 47,
    IM2300 = 48,
    TSRV_024M = 49,
    TSRV_026M = 50,
    SPT943_Full = 51,
    Galleza_MR_URSV_5XXC = 52,
    Modbus_OLD_8_ADAMOV = 53,
    Galleza_MR_URSV_311 = 54,
    SPT961_1_2 = 55,
    Galleza_MR_URSV_322 = 56,
    Galleza_IVK_101 = 57,
    Galleza_IVK_103 = 58,
    EscoT = 59,
    EscoT_MTR06 = 60,
    TEM104 = 61,
    Galleza_MR_URSV_1XXC = 62,
    TSRV_025 = 63,
    TSRV_024M_Plus = 64,
    TV7 = 65,
    Pch3Art = 66,
    VKT_5 = 68,
    Galleza_IVK_TER = 69,
    Galleza_IVK_TER_PROFI = 70,
    Galleza_EM_Expert_M = 71,
    Galleza_RO_2M = 72,
    Galleza_EM_Profi_M = 73,
    Galleza_ER_Lite_M = 74,
    Multical602 = 75,
    ApzTs11 = 76,
    Galleza_IVK_102P = 77,
    TSRV_042 = 78,
    EU20M = 79,
    GallezaRbp = 81,
    SPT942_Full = 82,
    SPT941_20 = 83,
    SPT943_1 = 84,
    SPG742 = 85,
    APS79 = 86,
    SPT961_1_2M = 87,
    MIRTEK_1_RU = 88,
    KASKAD_1_MT = 89,
    TSRV_043 = 90,
    SPT944 = 91,
    SPT962 = 92,
    GRAN_KST = 93,
    GallezaControl = 94,
    SPT961M = 95,
    VKT_9 = 96,
    VKT_4 = 97,
    VKT_4M = 98,
    GallezaTSRK = 99,
    Galleza_MR_URSV_011 = 100,
    VTD = 103,
    VTD_V = 104,
    VTD_G = 105,
    VTD_L = 106,
    VTD_U = 107,
    VTD_UV = 108,
    KM_9 = 109,
    Karat306 = 110,
    SPG762_1_2 = 111,
    TMK_N30 = 112,
    TMK_N130 = 113,
    TMK_N100 = 114,
    TMK_N20 = 116,
    TMK_N120 = 117,
    Mayak302Art = 118,
    /// <summary>
    /// Galleza_US_01 is listed after 118, but its code 115 falls between TMK_N100 (114) and TMK_N20
    /// (116).
    /// </summary>
    Galleza_US_01 = 115,
    VKT_2M = 119,
    Galleza_ER_Lite = 120,
    Galleza_ER_Lite_Plus = 121,
    Galleza_MR_URSV_5XXN = 122,
    Beluga_Segnetics = 123,
    RT2010 = 124,
    TEM104_TESMART = 125,
    TEM106 = 126,
    TEM106_TESMART = 127,
    TMK_N12 = 128,
    TMK_N13 = 129,
    TMK_N1 = 130,
    TMK_N2 = 131,
    TMK_N3 = 132,
    UNIMEX_KPR = 133,
    Galleza_RO = 134,
    Galleza_SK = 135,
    TSRV_SMART = 136,
    TEM116 = 137,
    SKU_01 = 138,
    SA_94_1 = 139,
    SA_94_2 = 140,
    SA_94_2M = 141,
    SA_94_3 = 142,
    SPT940 = 143,
    TSRV_026M_03_50 = 144,
    SPG763_1_2 = 145,
    Multical601 = 146,
    Virtual_SPG761_1_2 = 147,
    SPT963 = 148,
    GallezaUR = 149,
    VegaTP11 = 150,
    GallezaASDT = 151,
    GallezaASPD_050XP = 152,
    TMK_N5 = 153,
    Multical66CDE = 154,
    Virtual_SPT961_1_2 = 155,
    Karat307 = 156,
    MulticalIII = 157,
    Karat308 = 158,
    Modbus = 159,
    SPE542 = 160,
    MKTS_SB_04 = 161,
    Mercury236 = 162,
    TEM104M = 163,
    TEM104M1 = 164,
    Mercury234 = 165,
    MKTS_SB_05 = 166,
    Irga_2 = 167,
    Galleza_RU = 168,
    EK270 = 169,
    Galleza_MR_URSV_7XX = 170,
    ADI = 171,
    EK270_LIS200 = 172,
    TSV = 173,
    Galleza_ASPD051A = 174,
    VIST = 175,
    SKM_2 = 176,
    Akron_01 = 177,
    KSR_BI_03 = 178,
    KM_5_6_I = 179,
    Magika = 180,
    Galleza_ASVD_010 = 181,
    RM_5 = 182,
    Teross_TM = 183,
    Irvis_RS_4 = 184,
    Echo_R_02 = 185,
    Echo_R_03_1 = 186,
    Virtual_SPT961_1_2M = 187,
    Galleza_ASSV2 = 188,
    Akron_02_2 = 189,
    Galleza_MR_URSV_311_Vega = 190,
    VKT_7M = 191,
    /// <summary>
    /// Codes 192 and 195 belong to Virtual_SPT962 and Virtual_SPT961M in the first section. Codes
    /// 193 and 194 have no member, so Enum.IsDefined returns false for them.
    /// </summary>
    TV7M = 196,
    Mercury233 = 197,
    PulsarWaterMeter_V6 = 198,
    PulsarGPRSRegistar_V2 = 199,
    Pulsar2GSMRegistar = 200,
    PulsarWaterMeter_V1_9 = 201,
    PulsarHeatMeterUltrasonic_V37 = 202,
    VTE_1_K12M_225 = 203,
    PulsarHeatMeterUltrasonic_V31 = 204,
    PulsarRadio_24M = 205,
    Pulsar_16M = 206,
    Pulsar_2M = 207,
    Pulsar_4M = 208,
    Pulsar_6M = 209,
    Pulsar_10M = 210,
    VTE_1_P14XM_236 = 211,
    STU_1_2 = 212,
    VTE_2_P14XM_238 = 213,
    VTE_1_K3_227 = 214,
    VTE_2_P15XM_239 = 215,
    VTE_1_P15XM_237 = 216,
    VTE_1_P14XM_234 = 217,
    VTE_1_P15XM_235 = 218,
    VTE_1_P14X_229 = 219,
    URG2KM_2 = 220,
    URG2KM_3 = 221,
    STU_1_3 = 222,
    PulsarWaterMeter_V1_1 = 223,
    Pulsar2GPRSRegistar = 224,
    WATERFLUX_3070 = 225,
    PulsarWaterMeter_M = 226,
    PulsarGPRSRegistar_V3 = 227,
    OPTIFLUX_2050 = 228,
    OPTISONIC_3400 = 229,
    PulsarHeatMeterUltrasonic_V42 = 230,
    PulsarHeatMeterUltrasonic_V40 = 231,
    PulsarHeatMeterUltrasonic_V29 = 232,
    Echo_R_03_2 = 233,
    /// <summary>
    /// No member holds 234 through 255, so casting any of those ints gives an unnamed value.
    /// Numbering resumes here at 256.
    /// </summary>
    TERM_02 = 256,
    Galleza_ASPD056R = 257,
    Galleza_MR_URSV_311_Lora = 258,
    SITRANS_F_M_MAG_6000 = 259,
    SITRANS_F_C_MASS_6000 = 260,
    TMK_N90 = 261,
    TMK_N60 = 262,
    Echo_As_01 = 263,
    Echo_R_03_3 = 264,
    Akron_02_1 = 265,
    Akron_02_3 = 266,
    LGK410 = 267,
    VKG_2 = 268,
    PulsarHeatMeterUltrasonic_V45 = 269,
    SPG740 = 270,
    PulsarHeatMeterUltrasonic_V44 = 271,
    PulsarHeatMeterUltrasonic_V46_OD = 272,
    PulsarRegistar_3K_V1 = 273,
    VKG_3T = 274,
    PulsarHeatMeterUltrasonic_V46 = 275,
    MasterFlow_MF_Ix = 276,
    UVP_280 = 277,
    TEM104K = 278,
    PRAMER_TS_100 = 279,
    PulsarHeatMeterMechanical_V15 = 280,
    TSSh_1M_02 = 281,
    PulsarWaterMeter_V1_20 = 282,
    TST_1M = 283,
    Galleza_ER_Lite_M_bat = 284,
    Galleza_SK_bat = 285,
    ECL_Comfort_310 = 286,
    OWEN_TRM_1032 = 287,
    OWEN_TRM_232M = 288,
    OWEN_TRM_1033 = 289,
    Galleza_RG = 290,
    Piterflow_RS = 291,
    Piterflow_K = 292,
    Piterflow_T1 = 293,
    Piterflow_T3 = 294,
    Piterflow_SV = 295,
    ELDIS_EL_1203 = 296,
    TSV_1_V2 = 297,
    SKM_2_V2 = 298,
    PLOT_3M = 299,
    APZ_3420 = 300,
    NEO_TERM_EKT_PRO = 301,
    Galleza_ER_Lite_M_D = 302,
    UVR_011 = 303,
    PulsarWaterMeterElectronic_V2 = 304,
    PulsarWaterMeterElectronic_V1 = 305,
    Mercury230_no_profile = 306,
    RT_05 = 307,
    TVK_01 = 308,
    TVK_02 = 309,
    MICONT_186 = 310,
    RusFlow = 311,
    ECL_Comfort_210 = 312,
    TSRV_044_PRO = 313,
    PulsarHeatMeter_V9 = 314,
    PulsarHeatMeterUltrasonic_V2 = 315,
    PulsarHeatMeter_V8 = 316,
    TEM05M = 317,
    KaratCompact_2_223 = 318,
    KaratCompact_2_213 = 319,
    STREAMLUX_SLS_720F = 320,
    OWEN_TRM_1032M_X1 = 321,
    OWEN_TRM_1032M_X2 = 322,
    PulsarIoTReceiver = 323,
    PulsarIoTWaterMeter_V1 = 324,
    PulsarIoTWaterMeterElectronic_V2 = 325,
    OWEN_PR200_5 = 326,
    OWEN_PR100_24_0804_03_1 = 327,
    TSRV_024M_New = 328,
    PulsarRegistar_6K_V1 = 329,
    SA_94_3A = 330,
    PulsarRegistar_3K_V2 = 331,
    PulsarRegistar_10_16K_V1 = 332,
    PulsarIoTWaterMeterElectronic_V1 = 333,
    PulsarIoTRegistar_3K_V1 = 334,
    PulsarIoTHeatMeterCompact_V1 = 335,
    PulsarIoTRegistar_2K_V1 = 336,
    PulsarIoTWaterMeterMini_V1 = 337,
    OWEN_PR200_1 = 338,
    OWEN_PR200_2 = 339,
    OWEN_PR200_3 = 340,
    OWEN_PR200_4 = 341,
    OWEN_PR200_8 = 342,
    PulsarIoTElectricMeter_1F4T_V1 = 343,
    PulsarIoTElectricMeter_3F4T_V1 = 344,
    PulsarIoTHeatDistributor_URT = 345,
    OWEN_PR100_230_0804_01_1 = 346,
    OWEN_PR100_24_1208_03_1 = 347,
    OWEN_PR100_230_1208_01_1 = 348,
    Esco_TM_3E = 349,
    Esco_Terra_M = 350,
    TSRV_043_New = 351,
    Esco_R = 352,
    Pulse_STK = 353,
    VoStok = 354,
    STREAMLUX_SLD_850 = 355,
    VegaSI11 = 356,
    VegaSI12 = 357,
    VegaSI11_rev2 = 358,
    PulsarWaterMeterStandart = 359,
    PulsarWaterMeterStandartUltrasonic = 360,
    PulsarWaterMeterRS485 = 361,
    TSRV_044_LITE = 362,
    PSCH4TM_05MK = 363,
    PulsarWaterMeterMini_V1 = 364,
    PulsarWaterMeterMini_V2 = 365,
    SVTU_10M_Mx = 366,
    SevenKT_442 = 367,
    SevenKT_240 = 368,
    SevenKT_444 = 369,
    SevenKT_442_old = 370,
    Akron_01M = 371,
    PulsarHeatMeterStandart = 372,
    TS220_LIS200 = 373,
    Teplo3 = 374,
    Teplo3V = 375,
    SVTU_10M_5Mx = 376,
    SVTU_10M_Mx_RP = 377,
    /// <summary>
    /// This is the highest explicit model code, and the run of appended names after Unknown begins
    /// at the next number, 379.
    /// </summary>
    Irga_2_OLD_AS485_Master = 378,
    /// <summary>
    /// Код типа драйвера, которого нет среди моделей.
    /// </summary>
    Unknown = -1,
    // Members used by other parts
    ACCORD_RV_01 = 379, Bkgm, BminControlPanelTrk, Bva, CRG600, Commerce, Mkts0, Mkts1, Mkts2, None, Reporting,
    /// <summary>
    /// After ACCORD_RV_01 = 379 the values are implicit, so Bkgm is 380, None is 388, STM_32_A is
    /// 390 and Vtk is 401. None therefore differs from Any (0) and is not the default. Inserting a
    /// name anywhere in this run shifts every later member's value by one.
    /// </summary>
    STM_32_A, Supervisor, TrmR, USPD52, Upsd, Upsv, Uspd, UspdJ, UspdV, Vkg, Vkgm, Vtk,
  }
}
