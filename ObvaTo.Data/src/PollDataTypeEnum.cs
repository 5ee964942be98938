using System;

namespace ObvaTo.Data
{
  /// <summary>
  /// Тип задания СБОРА ДАННЫХ ПЕРЕДАЧИ
  /// </summary>
  [Flags]
  public enum PollDataTypeEnum
  {
    /// <summary>
    /// Zero means no job type is selected. Combining it with other flags changes nothing, so test
    /// for it with == None rather than HasFlag.
    /// </summary>
    None = 0,

    /// <summary>
    /// Часовые архивы
    /// </summary>
    [System.ComponentModel.Description("Часовые архивы")]
    ArchiveHour = 1,

    /// <summary>
    /// Суточные архивы
    /// </summary>
    [System.ComponentModel.Description("Суточные архивы")]
    ArchiveDay = 2,

    /// <summary>
    /// Месячные архивы
    /// </summary>
    [System.ComponentModel.Description("Месячные архивы")]
    ArchiveMonth = 4,

    /// <summary>
    /// Данные наборов
    /// </summary>
    [System.ComponentModel.Description("Данные наборов")]
    SetParams = 8,

    /// <summary>
    /// Текущие события
    /// </summary>
    [System.ComponentModel.Description("Текущие события")]
    EquipEvents = 16,

    /// <summary>
    /// Настроечные параметры
    /// </summary>
    [System.ComponentModel.Description("Настроечные параметры")]
    EquipCustomizing = 32,

    /// <summary>
    /// Рассылка параметров ХВ
    /// </summary>
    [System.ComponentModel.Description("Рассылка параметров ХВ")]
    SetDataColdWater = 64,

    /// <summary>
    /// Параметры ХВ
    /// </summary>
    [System.ComponentModel.Description("Параметры ХВ")]
    ColdWater = 128,

    /// <summary>
    /// База параметров
    /// </summary>
    [System.ComponentModel.Description("База параметров")]
    EquipDatabaseParams = 256,

    /// <summary>
    /// Синхронизация времени
    /// </summary>
    [System.ComponentModel.Description("Синхронизация времени")]
    TimeSync = 512,

    /// <summary>
    /// Hour, day and month archives together make 1 | 2 | 4 = 7. Its bits never overlap the
    /// current-data group, so a mask can be split into the two groups.
    /// </summary>
    All_Archives = ArchiveHour | ArchiveDay | ArchiveMonth,
    /// <summary>
    /// Every non-archive job type: 8 + 16 + 32 + 64 + 128 + 256 + 512 = 1016. A new current-data
    /// flag has to be added here, or All will not cover it.
    /// </summary>
    All_Currents = SetParams | EquipEvents | EquipCustomizing | SetDataColdWater | ColdWater | EquipDatabaseParams | TimeSync,
    /// <summary>
    /// All is 7 | 1016 = 1023, every bit from 1 to 512. It is the only combined member with a
    /// description, so lists built from descriptions show it as "(Все)".
    /// </summary>
    [System.ComponentModel.Description("(Все)")]
    All = All_Archives | All_Currents,
    // Members used by other parts ([Flags]: the next free powers of two, then other multiples of the lowest new bit once the int has no bit left, so no new member carries an existing flag)
    Actual = 39936,
    Any = 40960,
    Archive = 4096,
    Archive1D = 41984,
    Archive1H = 43008,
    Archive60 = 44032,
    ArchiveMedianaDay = 524288,
    ArchiveMedianaHour = 1048576,
    ArchiveMedianaMonth = 2097152,
    ByCommand = 45056,
    CURRENT_CHANNEL_MODBUS = 4194304,
    CURRENT_CHANNEL_OWEN = 8388608,
    CURRENT_EQUIP_CUSTOMIZING = 16777216,
    CURRENT_EQUIP_DATABASE = 33554432,
    CURRENT_EQUIP_PROTECT = 67108864,
    CURRENT_EQUIP_SET = 134217728,
    CURRENT_WATER_COUNTER_PROTECT = 268435456,
    ClockSynchronization = 536870912,
    ColdWaterData = 1073741824,
    ControlCurrent = 46080,
    Curr = 3072,
    Current = 8192,
    CurrentAll = 47104,
    CurrentEquipBase = 48128,
    CurrentEvents = 49152,
    CurrentParamsColdWater = 50176,
    CurrentSettings = 51200,
    CurrentValues = 52224,
    CurrentValuesColdWater = 53248,
    Customizing = 2048,
    Cyclic = 54272,
    DatabaseParams = 16384,
    Day = 32768,
    Delta = 5120,
    DeviceCustomParams = 6144,
    DeviceEvents = 7168,
    DeviceSetChCurrent = 9216,
    DeviceSetParamsChCurrent = 10240,
    DeviceSetParamsLogged = 11264,
    EquipClock = 12288,
    EquipColdWater = 13312,
    EquipDbParams = 14336,
    EquipSettings = 15360,
    Event = 262144,
    EventsLog = 55296,
    Gigacal = 56320,
    Hour = 65536,
    HourPeriodArhiv = 17408,
    Integral = 57344,
    JournalEvent = 1024,
    Ki = 18432,
    LastTransmiteDateData = 58368,
    Linear = 59392,
    Log = 60416,
    MTU = 19456,
    MaxValues = 61440,
    MedianaArchive = 62464,
    MinHour = 63488,
    Month = 131072,
    OldArchive = 20480,
    PQF = 21504,
    PWRQ = 22528,
    ParametersSettings = 23552,
    Params = 64512,
    PowerHour = 66560,
    Profile = 24576,
    Regular = 67584,
    SendingColdWaterData = 25600,
    ServerData = 26624,
    ServiceHistory = 68608,
    ServiceInfo = 27648,
    SetColdWater = 69632,
    SetColdWaterParameters = 28672,
    SetDateTime = 70656,
    SetParameter = 29696,
    Settings = 37888,
    SizeSyncHourPeriodArhiv = 30720,
    Stat = 71680,
    StatisticalData = 31744,
    Step = 72704,
    Supply = 73728,
    SyncDayPeriodArhiv = 33792,
    SyncHourPeriodArhiv = 34816,
    SyncTime = 35840,
    Total = 36864,
    Undefined = 74752,
    Unknown = 38912,
    VirtualAllHourFilled = 75776,
    VirtualHourForEtermit = 76800,
    daysCount = 77824,
    mainArchive = 78848,
  }
}
