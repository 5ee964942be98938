using System;
using System.ComponentModel;

namespace ObvaTo.Data
{
  /// <summary>
  /// Тип системы
  /// </summary>
  [Flags]
  public enum SchemeSystemTypeEnum
  {
    /// <summary>
    /// ни одной системы
    /// </summary>
    [Description("Ни одной системы")]
    None = 0,
    /// <summary>
    /// Система отопления
    /// </summary>
    [Description("СО")]
    SO = 1,
    /// <summary>
    /// Система горячего водоснабжения
    /// </summary>
    [Description("ГВС")]
    GVS = 2,
    /// <summary>
    /// Система холодного водоснабжения
    /// </summary>
    [Description("ХВС")]
    HVS = 4,
    /// <summary>
    /// Система электроснабжения
    /// </summary>
    [Description("Электроэнергия")]
    ES = 8,
    /// <summary>
    /// Система газоснабжения
    /// </summary>
    [Description("Газ")]
    GS = 16,
    /// <summary>
    /// Система парового снабжения
    /// </summary>
    [Description("Пар")]
    PS = 32,
    /// <summary>
    /// Система снабжения мазутом
    /// </summary>
    [Description("Мазут")]
    MS = 64,
    /// <summary>
    /// Подпитка
    /// </summary>
    [Description("Подпитка")]
    Refill = 128,
    /// <summary>
    /// Вентиляция
    /// </summary>
    [Description("Вентиляция")]
    SV = 256,
    /// <summary>
    /// Уровень
    /// </summary>
    [Description("Уровень")]
    Level = 512,
    /// <summary>
    /// Давление
    /// </summary>
    [Description("Давление")]
    Pressure = 1024,
    /// <summary>
    /// Температура
    /// </summary>
    [Description("Температура")]
    Temperature = 2048,

    /// <summary>
    /// 4096 is the highest single-system bit. A new system needs the next power of two (8192) and
    /// has to be added to All.
    /// </summary>
    [Description("Сточные воды")]
    STV = 4096,
    /// <summary>
    /// СО и ГВС
    /// </summary>
    [Description("СО+ГВС")]
    SO_GVS = SO | GVS,

    /// <summary>
    /// Named combinations carry their own descriptions. With [Flags], ToString returns one of these
    /// names only when a value matches a combination exactly. Other combinations print as a
    /// comma-separated list of names.
    /// </summary>
    [Description("СО+Подпитка")]
    SO_Refill = SO | Refill,

    /// <summary>
    /// GVS | Refill = 2 | 128 = 130.
    /// </summary>
    [Description("ГВС+Подпитка")]
    GVS_Refill = GVS | Refill,

    /// <summary>
    /// 1 | 2 | 128 = 131.
    /// </summary>
    [Description("СО+ГВС+Подпитка")]
    SO_GVS_Refill = SO | GVS | Refill,
    /// <summary>
    /// СО и ГВС и ХВС
    /// </summary>
    [Description("СО+ГВС+ХВС")]
    SO_GVS_HVS = SO | GVS | HVS,

    /// <summary>
    /// 1 | 2 | 4 | 128 = 135.
    /// </summary>
    [Description("СО+ГВС+Подпитка+ХВС")]
    SO_GVS_Refill_HVS = SO | GVS | Refill | HVS,

    /// <summary>
    /// 256 | 128 = 384.
    /// </summary>
    [Description("Вентиляция+Подпитка")]
    SV_Refill = SV | Refill,

    /// <summary>
    /// 1 | 4 | 128 = 133.
    /// </summary>
    [Description("СО+Подпитка+ХВС")]
    SO_Refill_HVS = SO | Refill | HVS,

    /// <summary>
    /// 2 | 4 | 128 = 134.
    /// </summary>
    [Description("ГВС+Подпитка+ХВС")]
    GVS_Refill_HVS = GVS | Refill | HVS,

    /// <summary>
    /// Named PS_GVS, but its description lists GVS first. The value is 32 | 2 = 34.
    /// </summary>
    [Description("ГВС+Пар")]
    PS_GVS = PS | GVS,

    /// <summary>
    /// 32 | 4 = 36.
    /// </summary>
    [Description("ХВС+Пар")]
    HVS_PS = PS | HVS,

    /// <summary>
    /// SO_GVS_HVS (7) | 128 | 256 = 391.
    /// </summary>
    [Description("СО+ГВС+ХВС+Подпитка+Вентиляция")]
    SO_GVS_HVS_Refill_SV = SO_GVS_HVS | Refill | SV,
    /// <summary>
    /// Любая
    /// </summary>
    [Description("ТС")]
    TS = 8192,
    [Description("ТС+Подпитка")]
    TS_Refill = TS | Refill,
    [Description("Все системы")]
    All = SO | GVS | HVS | ES | GS | PS | MS | Refill | Level | Pressure | Temperature | STV | SV,
    // Members used by other parts ([Flags]: the next free powers of two, then other multiples of the lowest new bit once the int has no bit left, so no new member carries an existing flag)
    AC = 278528,
    Branch = 2097152,
    CI = 4194304,
    CO = 294912,
    CW = 65536,
    ChilledWater = 311296,
    ColdHotWater = 8388608,
    ColdWater = 16777216,
    Consumer = 245760,
    Counter = 327680,
    CounterForward = 344064,
    CurrentMeasure = 360448,
    DSP = 376832,
    DSP_Child = 393216,
    EE = 409600,
    ELF_EIU = 425984,
    Electr = 33554432,
    Electric = 212992,
    Elf_RM = 442368,
    Empty = 458752,
    FlowGSVMeter = 475136,
    GVS_Child = 491520,
    Gas = 16384,
    GasFlow = 507904,
    GasPressure = 540672,
    GvsVkFt = 557056,
    HVS_Child = 573440,
    HW = 589824,
    HWater_Both = 606208,
    Heating = 131072,
    HeatingSystem = 67108864,
    HotWater = 32768,
    HotWaterSystem = 134217728,
    I = 262144,
    II = 524288,
    InputCircuit = 268435456,
    Manual = 622592,
    Measure = 638976,
    MskHeat = 655360,
    NotDefined = 671744,
    NotSet = 688128,
    Null = 704512,
    OC = 720896,
    One = 737280,
    OneHeatMeter = 753664,
    OpenWater = 536870912,
    PC = 770048,
    PCC = 1073741824,
    PG = 786432,
    PS_2COUNTERS = 802816,
    Podpitka = 49152,
    Raditional = 819200,
    Single = 81920,
    SoGvsVkFt = 835584,
    Source = 851968,
    Steam = 868352,
    System = 98304,
    TV = 884736,
    Three = 1048576,
    ThreeHeatMeter = 901120,
    Transf = 114688,
    Two = 917504,
    TwoHeatMeter = 933888,
    Undefined = 147456,
    Unknown = 229376,
    VO = 950272,
    Water = 163840,
    WaterDisposal = 966656,
    WaterElevatorClosed = 983040,
    WaterEmergency = 180224,
    WaterFountainMixed = 196608,
    WaterIntake = 999424,
    WaterRecirculationMixed = 1015808,
    WaterSprayMixed = 1032192,
    airTemperature = 1064960,
    fake = 1081344,
    generic = 1097728,
    go = 1114112,
    gvsVirtual = 1130496,
    refillGvs = 1146880,
    refillSo = 1163264,
    refillSoGvs = 1179648,
    soNear = 1196032,
    soVirtual = 1212416,
    vis = 1228800,
    voVirtual = 1245184,
    waterSupply1 = 1261568,
    waterSupply2 = 1277952,
    waterSupply3 = 1294336,
    waterSupplyVirtual = 1310720,
    windSpeed = 1327104,
  }
}
