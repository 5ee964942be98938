/*
 * Assigns fixed integer codes to measured and computed parameters and gives most of them Russian
 * text through DescriptionAttribute. It also defines a three-step level scale. Nothing here runs,
 * so a parameter's meaning lives entirely in its number, and any readable text has to be read back
 * by reflection over the attributes. Most codes are written out explicitly. A tail of members at
 * the end counts upward from 1114 and has no descriptions. The two enums share no state:
 * CommonParamEnum maps zero to None, and CommonLevelEnum has no zero member at all.
 */
using System;
using System.ComponentModel;

namespace ObvaTo.Data;

/// <summary>
/// Every member has an explicit number, and the numbering has gaps (1, 22, 27–35 and others are
/// unused). Renumbering or reusing a value changes what any integer already stored or exchanged
/// means, so a new member must take a number not used here.
/// </summary>
public enum CommonParamEnum
{
    /// <summary>
    /// Unknown and None carry no Description, so a lookup of the DescriptionAttribute finds nothing
    /// for them and callers must handle that case. None is 0, so default(CommonParamEnum) and any
    /// field left unset read as None, not Unknown.
    /// </summary>
    Unknown = -1,

    /// <summary>
    /// Enum.GetValues orders members by their unsigned bit pattern. Unknown (-1, all bits set)
    /// therefore comes last, after hourTSV at 1223, not first. No member has value 1, so a cast
    /// from 1 gives an unnamed value. A filter written as value &lt;= 0 catches both Unknown and
    /// None, while value == 0 misses Unknown.
    /// </summary>
    None = 0,

    /// <summary>
    /// The text is read through the member's field, for example
    /// typeof(CommonParamEnum).GetField(value.ToString()) followed by
    /// GetCustomAttribute&lt;DescriptionAttribute&gt;(). For an unnamed value such as 22, ToString
    /// gives "22" and GetField returns null, so that lookup needs a null check before the attribute
    /// is read.
    /// </summary>
    [Description("Температура")] Temperature = 2,

    [Description("Давление")] Pressure = 3,

    [Description("Масса")] Weight = 4,

    [Description("Объем")] Volume = 5,

    [Description("Тепловая энергия")]
    ThermalEnergy = 6,

    [Description("Активная прямая эл. энергия")]
    ElectricEnergyActiveDirect = 7,

    [Description("Температура средневзвешенная")]
    TemperatureAverage = 8,

    /// <summary>
    /// The TS and GVS forms of a quantity take adjacent numbers with TS first: 9/10, 11/12 and
    /// 13/14. The SO forms sit elsewhere, for example WeightConsumedSO at 94 and
    /// DifferenceOfTemperaturesSO at 108. No arithmetic on a number finds its sibling, so a mapping
    /// between them has to be spelled out member by member.
    /// </summary>
    [Description("Потребленная масса ТС")]
    WeightConsumedTS = 9,

    [Description("Потребленная масса ГВС")]
    WeightConsumedGVS = 10,

    [Description("Потребленная тепловая энергия ТС")]
    ThermalEnergyConsumedTS = 11,

    [Description("Потребленная тепловая энергия ГВС")]
    ThermalEnergyConsumedGVS = 12,

    [Description("Разность температур ТС")]
    DifferenceOfTemperaturesTS = 13,

    [Description("Разность температур ГВС")]
    DifferenceOfTemperaturesGVS = 14,

    /// <summary>
    /// StatusWordSO and StatusWordGVS are 143 and 144, and StatusWordChannel is 501. Code that
    /// checks for a status word by number has to list all four values, not only 15.
    /// </summary>
    [Description("Слово состояния")] StatusWord = 15,

    /// <summary>
    /// Obsolete only raises a compiler warning where the member is used by name. The value 16 stays
    /// valid, and a cast integer still maps to it.
    /// </summary>
    [Obsolete("Необходимо использовать TimeWork")]
    [Description("Время нормальной работы")]
    TimeNormal = 16,

    /// <summary>
    /// The plain consumed forms (WeightConsumed 17, ThermalEnergyConsumed 18) have higher numbers
    /// than their TS and GVS forms (9 to 12). Numeric order does not put the general quantity
    /// before its subsystem variants.
    /// </summary>
    [Description("Потребленная масса")]
    WeightConsumed = 17,

    [Description("Потребленная тепловая энергия")]
    ThermalEnergyConsumed = 18,

    /// <summary>
    /// The four electric energy directions are not one run. ActiveDirect is 7, while ActiveReverse,
    /// ReactiveDirect and ReactiveReverse are 19, 20 and 21. Their Sum forms take 98 to 101 in that
    /// same order, so ReactiveReverse maps to ReactiveReverseSum as 21 to 101.
    /// </summary>
    [Description("Активная обратная эл. энергия")]
    ElectricEnergyActiveReverse = 19,

    [Description("Реактивная прямая эл. энергия")]
    ElectricEnergyReactiveDirect = 20,

    [Description("Реактивная обратная эл. энергия")]
    ElectricEnergyReactiveReverse = 21,

    /// <summary>
    /// Value 22 is skipped between ReactiveReverse (21) and TimeStamp (23), so a cast from 22
    /// yields an unnamed value that Enum.IsDefined rejects.
    /// </summary>
    [Description("Метка времени")]
    TimeStamp = 23,

    [Description("Температура наружная")] TemperatureOutside = 24,

    [Description("Температура холодной воды")]
    TemperatureColdWater = 25,

    [Description("Давление средневзвешенное")]
    PressureAverage = 26,

    /// <summary>
    /// Beyond the 27–35 run already free, 37 is also unused, since PressureColdWater follows at 38.
    /// Likewise 42 (between 41 and 43) and 50 (between 49 and 51) are free. Any of these would be
    /// taken by a new member, but it must not reuse a value stored earlier.
    /// </summary>
    [Description("Перепад давлений")] DifferenceOfPressure = 36,

    [Description("Давление холодной воды")]
    PressureColdWater = 38,

    [Description("Давление барометрическое")]
    PressureBarometric = 39,

    /// <summary>
    /// TimeNormal (16) and TimeWorkNormal (115) point here by name only. Nothing in this enum turns
    /// a stored 16 or 115 into 40, so data holding the old values keeps them.
    /// </summary>
    [Description("Время работы")]
    TimeWork = 40,

    [Description("Время простоя")] TimeIdle = 41,

    [Description("Итоговая масса ТС")]
    WeightTotalTS = 43,

    [Description("Итоговая тепловая энергия ТС")]
    ThermalEnergyTotalTS = 44,

    [Description("Итоговая тепловая энергия ГВС")]
    ThermalEnergyTotalGVS = 45,

    [Description("Масса холодной воды")]
    WeightColdWater = 46,

    [Description("Объем холодной воды")]
    VolumeColdWater = 47,

    [Description("Разность температур")]
    DifferenceOfTemperatures = 48,

    [Description("Схема потребления")]
    SchemeConsumption = 49,

    /// <summary>
    /// Unlike Level at 53–55, the base ExpenseVolume does not sit next to its min and max. It is
    /// 118, while ExpenseVolumeMin and ExpenseVolumeMax are 51 and 52.
    /// </summary>
    [Description("Расход объемный минимальный")]
    ExpenseVolumeMin = 51,

    [Description("Расход объемный максимальный")]
    ExpenseVolumeMax = 52,

    /// <summary>
    /// Level, LevelMin and LevelMax share one numeric run (53–55), kept in min/max order with the
    /// base value first.
    /// </summary>
    [Description("Уровень")] Level = 53,
    [Description("Уровень минимальный")] LevelMin = 54,
    [Description("Уровень максимальный")] LevelMax = 55,

    /// <summary>
    /// Here direct comes before reverse (56, 57), and the same order holds for ExpenseWeight and
    /// ExpenseVolume at 119–122. WeightReverse and WeightDirect at 1010 and 1011 reverse it, so
    /// direction cannot be derived from whether a number is odd or even.
    /// </summary>
    [Description("Объем при прямом направлении")]
    VolumeDirect = 56,

    [Description("Объем при обратном направлении")]
    VolumeReverse = 57,

    [Description("Давление абсолютное")] PressureAbsolute = 58,

    [Description("Время нештатной ситуации")]
    TimeNS = 59,

    [Description("Давление абсолютное холодной воды")]
    PressureAbsoluteColdWater = 60,

    [Description("Потребленная тепловая энергия СО")]
    ThermalEnergyConsumedSO = 61,

    [Description("Объем при рабочих условиях")]
    VolumeWork = 62,

    [Description("Объем при стандартных условиях")]
    VolumeStandart = 63,

    [Description("Объем сверх среднесуточной нормы")]
    VolumeMoreDayNormGas = 64,

    [Description("Объем сверх лимита")]
    VolumeMoreLimitGas = 65,

    [Description("Удельная объемная тепловая энергия")]
    SpecificVolumeThermalEnergy = 66,

    [Description("Время простоя при пропаже питания")]
    TimeIdlePowerLack = 67,

    [Description("Время простоя при отказе датчиков")]
    TimeIdleSensorFailure = 68,

    [Description("Время простоя при действии НС")]
    TimeIdleStatusWord = 69,

    /// <summary>
    /// The escaped quotes put literal double quotes into this description, and several other
    /// descriptions contain &lt;, &gt; and * as plain characters. These strings are stored exactly
    /// as written and reach any output unescaped.
    /// </summary>
    [Description("Время простоя при выходе из режима \"Работа\"")]
    TimeIdleWorkOutRegim = 70,

    [Description("Время Gобр > k * Gпод (СО)")]
    TimeReverseMoreDirectSO = 71,

    [Description("Время tпод-tобр < dt (СО)")]
    TimeDeltaTMoreDifferenceTemperaturesSO = 72,

    [Description("Время Gпод. < Gпод.min (СО)")]
    TimeGLessGminSO = 73,

    [Description("Время Gпод. > Gпод.max (СО)")]
    TimeGMoreGmaxSO = 74,

    [Description("Время Gпод. < Gпод.min (ГВС)")]
    TimeGLessGminGVS = 75,

    [Description("Время Gпод. > Gпод.max (ГВС)")]
    TimeGMoreGmaxGVS = 76,

    [Description("Время работы ГВС")]
    TimeWorkGVS = 77,

    [Description("Тепло накопленное при отсутствии НС и отказов")]
    ThermalEnergyAtWorkTS = 78,

    [Description("Тепло накопленное при Gпод. < Gпод.min (СО)")]
    ThermalEnergyAtGLessGminSO = 79,

    [Description("Тепло накопленное при Gпод. > Gпод.max (СО)")]
    ThermalEnergyAtGMoreGmaxSO = 80,

    [Description("Тепло накопленное при tпод - tобр < dt (СО)")]
    ThermalEnergyAtDeltaTMoreDifferenceTemperaturesSO = 81,

    [Description("Тепло накопленное при НС")]
    ThermalEnergyAtStatusWordTS = 82,

    [Description("Тепло накопленное при Gпод. < Gпод.min (ГВС)")]
    ThermalEnergyAtGLessGminGVS = 83,

    [Description("Тепло накопленное при Gпод. > Gпод.max (ГВС)")]
    ThermalEnergyAtGMoreGmaxGVS = 84,

    [Description("Тепло накопленное при отсутствии питания")]
    ThermalEnergyAtPowerLackTS = 85,

    [Description("Тепло утечек")]
    ThermalEnergyAtLeak = 86,

    [Description("Тепло накопленное при отказах датчиков")]
    ThermalEnergyAtSensorFailureTS = 87,

    [Description("Время tпод - tобр < dt (ГВС)")]
    TimeDeltaTMoreDifferenceTemperaturesGVS = 88,

    [Description("Тепло накопленное при tпод - tобр < dt (ГВС)")]
    ThermalEnergyAtDeltaTMoreDifferenceTemperaturesGVS = 89,

    /// <summary>
    /// TemperatureInside follows the run 78–89 of accumulated-heat and time-condition members. It
    /// is the only temperature between TemperatureColdWater at 25 and TemperatureDirectGrph at 135.
    /// </summary>
    [Description("Температура внутренняя")] TemperatureInside = 90,

    [Description("Потребленный объем ХВС при прямом направлении")]
    VolumeConsumedHVSDirect = 91,

    [Description("Потребленный объем ХВС при обратном направлении")]
    VolumeConsumedHVSReverse = 92,

    [Description("Потребленный суммарный объем")]
    SumVolumeConsumed = 93,

    [Description("Потребленная масса СО")]
    WeightConsumedSO = 94,

    [Description("Потребленный объем по ТС")]
    VolumeConsumedTS = 95,

    [Description("Потребленный объем по СО")]
    VolumeConsumedSO = 96,

    [Description("Потребленный объем по ГВС")]
    VolumeConsumedGVS = 97,

    /// <summary>
    /// The Sum forms 98–101 follow the order of 7, 19, 20 and 21. The combined
    /// ElectricEnergyActiveSum and ElectricEnergyReactiveSum are separate values at 158 and 159,
    /// not aliases of these.
    /// </summary>
    [Description("Активная прямая cуммарная эл. энергия")]
    ElectricEnergyActiveDirectSum = 98,

    [Description("Активная обратная cуммарная эл. энергия")]
    ElectricEnergyActiveReverseSum = 99,

    [Description("Реактивная прямая cуммарная эл. энергия")]
    ElectricEnergyReactiveDirectSum = 100,

    [Description("Реактивная обратная cуммарная эл. энергия")]
    ElectricEnergyReactiveReverseSum = 101,

    /// <summary>
    /// The work-time members are spread across the whole range: TimeWorkGVS 77, TimeWorkSO 102,
    /// TimeWorkChannel 502, TimeWorkHVS 706, TimeWorkSTV 714, TimeWorkGas 806 and TimeWorkPs 900.
    /// The subsystem is encoded only in the name, never in a digit of the number.
    /// </summary>
    [Description("Время работы СО")]
    TimeWorkSO = 102,

    [Description("Время простоя СО при отказе датчиков")]
    TimeIdleSensorFailureSO = 103,

    [Description("Время простоя ГВС при отказе датчиков")]
    TimeIdleSensorFailureGVS = 104,

    [Description("Время работы подпитки")]
    TimeWorkRefill = 105,

    [Description("Тепло накопленное СО при отсутствии НС и отказов")]
    ThermalEnergyAtWorkSO = 106,

    [Description("Тепло накопленное ГВС при отсутствии НС и отказов")]
    ThermalEnergyAtWorkGVS = 107,

    [Description("Разность температур СО")]
    DifferenceOfTemperaturesSO = 108,

    [Description("Разность давлений СО")]
    DifferenceOfPressureSO = 109,

    [Description("Разность давлений ГВС")]
    DifferenceOfPressureGVS = 110,

    [Description("Разность объемов СО")]
    DifferenceOfVolumeSO = 111,

    [Description("Разность объемов ГВС")]
    DifferenceOfVolumeGVS = 112,

    [Description("Разность масс СО")] DifferenceOfWeightSO = 113,
    [Description("Разность масс ГВС")] DifferenceOfWeightGVS = 114,

    /// <summary>
    /// Like TimeNormal, this is marked obsolete in favour of TimeWork, but value 115 stays defined.
    /// </summary>
    [Obsolete("Необходимо использовать TimeWork")]
    [Description("Время работы без перерасчета")]
    TimeWorkNormal = 115,

    /// <summary>
    /// VolumeConsumed follows obsolete TimeWorkNormal at 115. 116 is therefore the first active
    /// value after it, and the numbering continues without a gap up to 133.
    /// </summary>
    [Description("Потребленный объем")]
    VolumeConsumed = 116,

    [Description("Расход массовый")] ExpenseWeight = 117,

    [Description("Расход объемный")]
    ExpenseVolume = 118,

    [Description("Расход массовый при прямом направлении")]
    ExpenseWeightDirect = 119,

    [Description("Расход массовый при обратном направлении")]
    ExpenseWeightReverse = 120,

    [Description("Расход объемный при прямом направлении")]
    ExpenseVolumeDirect = 121,

    [Description("Расход объемный при обратном направлении")]
    ExpenseVolumeReverse = 122,

    /// <summary>
    /// The member named DateTime (123) is unrelated to System.DateTime and must be written as
    /// CommonParamEnum.DateTime outside the enum. Equip_DateTime (1137) and SetDateTime (223) are
    /// distinct values from it.
    /// </summary>
    [Description("Дата и время")] DateTime = 123,

    [Description("Расход объемный холодной воды")]
    ExpenseVolumeColdWater = 124,

    /// <summary>
    /// The instantaneous electric values take 125 through 133 with no gap, and 134 is unused. A
    /// check for "instantaneous electric" over this range would be a simple 125..133 bounds test.
    /// </summary>
    [Description("Ток")] ElectricAmperage = 125,

    [Description("Напряжение")] ElectricVoltage = 126,

    [Description("Частота")] ElectricFrequency = 127,

    [Description("Мощность активная")] ElectricPowerActive = 128,
    [Description("Мощность реактивная")] ElectricPowerReactive = 129,

    [Description("Мощность активная суммарная")]
    ElectricPowerActiveSum = 130,

    [Description("Мощность реактивная суммарная")]
    ElectricPowerReactiveSum = 131,

    [Description("Мощность полная суммарная")]
    ElectricPowerFullSum = 132,

    [Description("Мощность полная")] ElectricPowerFull = 133,

    /// <summary>
    /// TemperatureDirectGrph through TemperatureGVSGrph take 135–138. The difference members at 151
    /// and 152 name 135 and 136 in their identifiers, but that link exists only in the names.
    /// </summary>
    [Description("Температура подачи по графику")]
    TemperatureDirectGrph = 135,

    [Description("Температура обратки по графику")]
    TemperatureReverseGrph = 136,

    [Description("Коэффициент корректировки по температуре")]
    KTemperatureCorr = 137,

    [Description("Температура ГВС по графику")]
    TemperatureGVSGrph = 138,

    [Description("Масса утечек")] WeightAtLeak = 139,

    [Description("Объем утечек")]
    VolumeAtLeak = 140,

    [Description("Время простоя СО")]
    TimeIdleSO = 141,

    [Description("Время простоя ГВС")]
    TimeIdleGVS = 142,

    [Description("Слово состояния СО")] StatusWordSO = 143,
    [Description("Слово состояния ГВС")] StatusWordGVS = 144,

    [Description("Потребленная масса подпитки")]
    WeightConsumedRefill = 145,

    [Description("Потребленный объем подпитки")]
    VolumeConsumedRefill = 146,

    [Description("Потребленная тепловая энергия подпитки")]
    ThermalEnergyConsumedRefill = 147,

    /// <summary>
    /// SerialNumber (148) and Equip_SerialNumber (1138) are two different codes. Only the first
    /// carries a description.
    /// </summary>
    [Description("Заводской номер")]
    SerialNumber = 148,

    [Description("Схема потребления зимняя")]
    SchemeConsumptionWint = 149,

    [Description("Схема потребления летняя")]
    SchemeConsumptionSumm = 150,

    [Description("Разность температуры подачи и температуры подачи по графику")]
    D_TemperatureDirect_TemperatureDirectGrph = 151,

    [Description("Разность температуры обратки и температуры обратки по графику")]
    D_TemperatureReverse_TemperatureReverseGrph = 152,

    [Description("Время работы при G < Gmin (ХВС)")]
    TimeGLessGminHVS = 153,

    [Description("Время работы при G > Gmax (ХВС)")]
    TimeGMoreGmaxHVS = 154,

    [Description("Время работы при P < Pmin (ХВС)")]
    TimePLessPminHVS = 155,

    [Description("Время работы при P > Pmax (ХВС)")]
    TimePMorePmaxHVS = 156,

    [Description("Время простоя при потери связи с датчиками")]
    TimeIdleSensorNotLink = 157,

    [Description("Активная cуммарная эл. энергия")]
    ElectricEnergyActiveSum = 158,

    [Description("Реактивная cуммарная эл. энергия")]
    ElectricEnergyReactiveSum = 159,

    /// <summary>
    /// Pressure lists max before min (160, 161), while Level, ExpenseVolume, VolumeInTank and
    /// Temperature list min first. The pairs cannot be told apart by assuming min is the lower
    /// number.
    /// </summary>
    [Description("Максимальное давление")] PressureMax = 160,
    [Description("Минимальное давление")] PressureMin = 161,

    [Description("Удаленное значение температуры ХВ")]
    SetDataTemperatureColdWater = 162,

    [Description("Удаленное значение давления ХВ")]
    SetDataPressureColdWater = 163,

    /// <summary>
    /// The jump from 163 to 223 leaves 164–222 free, and 224–500 is free as well. SetDateTime at
    /// 223 is also well clear of hourTSV at 1223 at the end of the implicit run.
    /// </summary>
    [Description("Установка даты и времени")]
    SetDateTime = 223,

    /// <summary>
    /// The Description repeats the one on StatusWord (15). Descriptions are not unique in this
    /// enum, so a description string cannot be turned back into one member. The same holds for
    /// VolumeInTank against Volume, ExpenseThermalEnergy against ThermalPower,
    /// SpecificVolumeThermalEnergyGas against SpecificVolumeThermalEnergy, and
    /// TimeIdleSensorFailureChannel against TimeIdleSensorFailure.
    /// </summary>
    [Description("Слово состояния")]
    StatusWordChannel = 501,

    /// <summary>
    /// The channel members fill 501–513, with 505 skipped, then 530–536 and 550–552. 514–529 and
    /// 537–549 are unused.
    /// </summary>
    [Description("Время работы канала")]
    TimeWorkChannel = 502,

    [Description("Время простоя канала")]
    TimeIdleChannel = 503,

    [Description("Время простоя подпитки")]
    TimeIdleRefill = 504,

    [Description("Время Gобр > k * Gпод (ГВС)")]
    TimeReverseMoreDirectGVS = 506,

    [Description("Время простоя при действии НС (СО)")]
    TimeIdleStatusWordSO = 507,

    [Description("Время простоя при действии НС (ГВС)")]
    TimeIdleStatusWordGVS = 508,

    [Description("Время простоя при функциональном отказе оборудования")]
    TimeIdleFailure = 509,

    [Description("Время простоя СО при функциональном отказе оборудования")]
    TimeIdleFailureSO = 510,

    [Description("Время простоя ГВС при функциональном отказе оборудования")]
    TimeIdleFailureGVS = 511,

    [Description("Время простоя подпитки при функциональном отказе оборудования")]
    TimeIdleFailureRefill = 512,

    [Description("Время простоя ХВС при функциональном отказе оборудования")]
    TimeIdleFailureHVS = 513,

    /// <summary>
    /// These four channel conditions (530–533) pair with the HVS forms at 153–156 in the same
    /// G-less, G-more, P-less, P-more order. The offset between them is 377 for each pair, for
    /// example 153 to 530.
    /// </summary>
    [Description("Время работы при G < Gmin")]
    TimeGLessGminChannel = 530,

    [Description("Время работы при G > Gmax")]
    TimeGMoreGmaxChannel = 531,

    [Description("Время работы при P < Pmin")]
    TimePLessPminChannel = 532,

    [Description("Время работы при P > Pmax")]
    TimePMorePmaxChannel = 533,

    [Description("Время работы при потери связи с датчиками")]
    TimeIdleSensorNotLinkChannel = 534,

    /// <summary>
    /// Shares its Description with TimeIdleSensorFailure (68). Only the number tells the two apart.
    /// </summary>
    [Description("Время простоя при отказе датчиков")]
    TimeIdleSensorFailureChannel = 535,

    [Description("Время отсутствия внешнего питания")]
    TimeExternalPowerLack = 536,

    [Description("Время простоя ХВС при потери связи с датчиками")]
    TimeIdleSensorNotLinkHVS = 550,

    [Description("Время простоя ХВС при отказе датчиков")]
    TimeIdleSensorFailureHVS = 551,

    [Description("Время простоя подпитки при отказе датчиков")]
    TimeIdleSensorFailureRefill = 552,

    /// <summary>
    /// The TS forms of the accumulated-heat conditions start the 600 block at 601–603. Their SO
    /// counterparts are at 79–81, and the SO/GVS forms for sensor failure, power lack and status
    /// word fill 604–609.
    /// </summary>
    [Description("Тепло накопленное при Gпод. < Gпод.min")]
    ThermalEnergyAtGLessGminTS = 601,

    [Description("Тепло накопленное при Gпод. > Gпод.max")]
    ThermalEnergyAtGMoreGmaxTS = 602,

    [Description("Тепло накопленное при tпод - tобр < dt")]
    ThermalEnergyAtDeltaTMoreDifferenceTemperaturesTS = 603,

    [Description("Тепло накопленное при отказах датчиков (СО)")]
    ThermalEnergyAtSensorFailureSO = 604,

    [Description("Тепло накопленное при отказах датчиков (ГВС)")]
    ThermalEnergyAtSensorFailureGVS = 605,

    [Description("Тепло накопленное при отсутствии питания (СО)")]
    ThermalEnergyAtPowerLackSO = 606,

    [Description("Тепло накопленное при отсутствии питания (ГВС)")]
    ThermalEnergyAtPowerLackGVS = 607,

    [Description("Тепло накопленное при НС (СО)")]
    ThermalEnergyAtStatusWordSO = 608,

    [Description("Тепло накопленное при НС (ГВС)")]
    ThermalEnergyAtStatusWordGVS = 609,

    [Description("Тепло накопленное при Gобр > k * Gпод")]
    ThermalEnergyAtReverseMoreDirectTS = 610,

    [Description("Тепло накопленное при Gобр > k * Gпод (СО)")]
    ThermalEnergyAtReverseMoreDirectSO = 611,

    [Description("Тепло накопленное при Gобр > k * Gпод (ГВС)")]
    ThermalEnergyAtReverseMoreDirectGVS = 612,

    /// <summary>
    /// Shares its Description with ThermalPower (1100).
    /// </summary>
    [Description("Тепловая мощность")]
    ExpenseThermalEnergy = 613,

    /// <summary>
    /// Shares the Description "Объем" with Volume (5). VolumeInTank, VolumeInTankMin and
    /// VolumeInTankMax take 701–703 in base, min, max order.
    /// </summary>
    [Description("Объем")] VolumeInTank = 701,
    [Description("Объем минимальный")] VolumeInTankMin = 702,
    [Description("Объем максимальный")] VolumeInTankMax = 703,

    /// <summary>
    /// ExpenseVolumeHVS, VolumeConsumedHVS, TimeWorkHVS and TimeIdleHVS take 704–707, directly
    /// after the tank block at 701–703. ExpenseVolumeSystem and ExpenseWeightSystem then take 708
    /// and 709.
    /// </summary>
    [Description("Расход объемный по ХВС")]
    ExpenseVolumeHVS = 704,

    [Description("Потребленный объем по ХВС")]
    VolumeConsumedHVS = 705,

    [Description("Время работы ХВС")]
    TimeWorkHVS = 706,

    [Description("Время простоя ХВС")]
    TimeIdleHVS = 707,

    [Description("Расход объемный суммарный")]
    ExpenseVolumeSystem = 708,

    [Description("Расход массовый суммарный")]
    ExpenseWeightSystem = 709,

    /// <summary>
    /// The STV members run 710–715 and close the 700 block. 716–800 is unused.
    /// </summary>
    [Description("Суммарный объем сточных вод")]
    VolumeSTV = 710,

    [Description("Суммарный объем сточных вод в прямом направлении")]
    VolumeDirectSTV = 711,

    [Description("Суммарный объем сточных вод в обратном направлении")]
    VolumeReverseSTV = 712,

    [Description("Объемный расход сточных вод суммарный")]
    ExpenseVolumeSTV = 713,

    [Description("Время работы СТВ")]
    TimeWorkSTV = 714,

    [Description("Время простоя СТВ")]
    TimeIdleSTV = 715,

    /// <summary>
    /// The gas members use 801–816 without a gap. The "Gas" suffix and the plain forms (for example
    /// VolumeWork 62 against VolumeWorkGas 801) are separate values with separate descriptions.
    /// </summary>
    [Description("Потребленный объем газа при рабочих условиях")]
    VolumeWorkGas = 801,

    [Description("Потребленный объем газа при стандартных условиях")]
    VolumeStandartGas = 802,

    [Description("Потребленная масса газа")]
    WeightConsumedGas = 803,

    [Description("Объемный расход газа при рабочих условиях")]
    ExpenseVolumeWork = 804,

    [Description("Объемный расход газа при стандартных условиях")]
    ExpenseVolumeStandart = 805,

    [Description("Время работы ГС")]
    TimeWorkGas = 806,

    [Description("Время простоя ГС")]
    TimeIdleGas = 807,

    [Description("Объемный расход газа при стандартных условиях ГС")]
    ExpenseVolumeStandartGas = 808,

    [Description("Объем при рабочих условиях и прямом направлении")]
    VolumeWorkDirect = 809,

    [Description("Объем при рабочих условиях и обратном направлении")]
    VolumeWorkReverse = 810,

    [Description("Объем при стандартных условиях и прямом направлении")]
    VolumeStandartDirect = 811,

    [Description("Объем при стандартных условиях и обратном направлении")]
    VolumeStandartReverse = 812,

    [Description("Потребленный объем газа при рабочих условиях и прямом направлении")]
    VolumeWorkDirectGas = 813,

    [Description("Потребленный объем газа при рабочих условиях и обратном направлении")]
    VolumeWorkReverseGas = 814,

    [Description("Потребленный объем газа при стандартных условиях и прямом направлении")]
    VolumeStandartDirectGas = 815,

    [Description("Потребленный объем газа при стандартных условиях и обратном направлении")]
    VolumeStandartReverseGas = 816,

    /// <summary>
    /// Quadrant n of reactive energy is 850 + n, and its Sum form is 854 + n. For example, quadrant
    /// 3 is 853 and its sum is 857. Inserting a member inside 851–858 would break that arithmetic
    /// for anything relying on it.
    /// </summary>
    [Description("Реактивная энергия 1-го квадранта")]
    ElectricEnergyReactive1 = 851,

    [Description("Реактивная энергия 2-го квадранта")]
    ElectricEnergyReactive2 = 852,

    [Description("Реактивная энергия 3-го квадранта")]
    ElectricEnergyReactive3 = 853,

    [Description("Реактивная энергия 4-го квадранта")]
    ElectricEnergyReactive4 = 854,

    [Description("Реактивная суммарная энергия 1-го квадранта")]
    ElectricEnergyReactive1Sum = 855,

    [Description("Реактивная суммарная энергия 2-го квадранта")]
    ElectricEnergyReactive2Sum = 856,

    [Description("Реактивная суммарная энергия 3-го квадранта")]
    ElectricEnergyReactive3Sum = 857,

    [Description("Реактивная суммарная энергия 4-го квадранта")]
    ElectricEnergyReactive4Sum = 858,

    [Description("Активная прямая cуммарная мощность")]
    ElectricPowerActiveDirectSum = 859,

    [Description("Активная обратная cуммарная мощность")]
    ElectricPowerActiveReverseSum = 860,

    [Description("Реактивная прямая cуммарная мощность")]
    ElectricPowerReactiveDirectSum = 861,

    [Description("Реактивная обратная cуммарная мощность")]
    ElectricPowerReactiveReverseSum = 862,

    /// <summary>
    /// The four maximum powers follow the direct/reverse sums at 859–862 in the same active-direct,
    /// active-reverse, reactive-direct, reactive-reverse order. That puts them at 863 to 866.
    /// </summary>
    [Description("Максимальная активная прямая мощность")]
    ElectricMaxPowerActiveDirect = 863,

    [Description("Максимальная активная обратная мощность")]
    ElectricMaxPowerActiveReverse = 864,

    [Description("Максимальная реактивная прямая мощность")]
    ElectricMaxPowerReactiveDirect = 865,

    [Description("Максимальная реактивная обратная мощность")]
    ElectricMaxPowerReactiveReverse = 866,

    [Description("Активная эл. энергия")]
    ElectricEnergyActive = 867,

    [Description("Реактивная эл. энергия")]
    ElectricEnergyReactive = 868,

    /// <summary>
    /// The Ps members sit in the 900s with gaps. Times are at 900–906 and 910, heat is at 920–927,
    /// and mass is at 940.
    /// </summary>
    [Description("Время работы ПС")]
    TimeWorkPs = 900,

    [Description("Время простоя ПС")]
    TimeIdlePs = 901,

    [Description("Время Gпод. < Gпод.min (ПС)")]
    TimeGLessGminPs = 902,

    [Description("Время Gпод. > Gпод.max (ПС)")]
    TimeGMoreGmaxPs = 903,

    [Description("Время простоя ПС при отказе датчиков")]
    TimeIdleSensorFailurePs = 904,

    [Description("Время простоя при действии НС (ПС)")]
    TimeIdleStatusWordPs = 905,

    [Description("Время простоя ПС при функциональном отказе")]
    TimeIdleFailurePs = 906,

    [Description("Время при насыщенном состояниии пара")]
    TimeSaturatedSteamPs = 910,

    [Description("Потребленная тепловая энергия ПС")]
    ThermalEnergyConsumedPs = 920,

    [Description("Тепло накопленное ПС при отсутствии НС и отказов")]
    ThermalEnergyAtWorkPs = 921,

    [Description("Тепло накопленное при Gпод. < Gпод.min (ПС)")]
    ThermalEnergyAtGLessGminPs = 922,

    [Description("Тепло накопленное при Gпод. > Gпод.max (ПС)")]
    ThermalEnergyAtGMoreGmaxPs = 923,

    [Description("Тепло накопленное в насыщенном состоянии (ПС)")]
    ThermalEnergyAtSaturatedPs = 924,

    [Description("Тепло накопленное при отказах датчиков (ПС)")]
    ThermalEnergyAtSensorFailurePs = 925,

    [Description("Тепло накопленное при отсутствии питания (ПС)")]
    ThermalEnergyAtPowerLackPs = 926,

    [Description("Тепло накопленное при НС (ПС)")]
    ThermalEnergyAtStatusWordPs = 927,

    [Description("Потребленная масса ПС")]
    WeightConsumedPs = 940,

    /// <summary>
    /// ContractTime, ContractDay and ContractMonth take 1001–1003 in hour, day, month order.
    /// </summary>
    [Description("Расчетный час")]
    ContractTime = 1001,

    [Description("Расчетный день")]
    ContractDay = 1002,

    [Description("Расчетный месяц")]
    ContractMonth = 1003,

    [Description("Масса при обратном направлении")]
    WeightReverse = 1010,

    [Description("Масса при прямом направлении")]
    WeightDirect = 1011,

    /// <summary>
    /// The three checksum codes take 1020–1022 in the order settings, software, calibration.
    /// </summary>
    [Description("Контрольная сумма базы")]
    CrcSettings = 1020,

    [Description("Контрольная сумма ПО")]
    CrcSoftware = 1021,

    [Description("Контрольная сумма калибровки")]
    CrcCalibration = 1022,

    /// <summary>
    /// Shares its Description with SpecificVolumeThermalEnergy (66).
    /// </summary>
    [Description("Удельная объемная тепловая энергия")]
    SpecificVolumeThermalEnergyGas = 1030,

    /// <summary>
    /// TemperatureMin and TemperatureMax take 1050 and 1051, min first. They are distinct from
    /// PressureMax and PressureMin at 160 and 161.
    /// </summary>
    [Description("Минимальная температура")]
    TemperatureMin = 1050,

    [Description("Максимальная температура")]
    TemperatureMax = 1051,

    /// <summary>
    /// ThermalPower through ThermalPowerPS occupy 1100–1104 in a row. Keep that run intact if new
    /// members go nearby.
    /// </summary>
    [Description("Тепловая мощность")] ThermalPower = 1100,
    [Description("Тепловая мощность ТС")] ThermalPowerTS = 1101,
    [Description("Тепловая мощность СО")] ThermalPowerSO = 1102,
    [Description("Тепловая мощность ГВС")] ThermalPowerGVS = 1103,
    [Description("Тепловая мощность ПС")] ThermalPowerPS = 1104,

    /// <summary>
    /// ThermalEnergyAtGLessGminAndGMoreGmax* occupy 1110–1113 in the order TS, SO, GVS, Ps. That is
    /// the same suffix order used by ThermalPower* at 1101–1104.
    /// </summary>
    [Description("Тепло накопленное при Gпод. < Gпод.min и Gпод. > Gпод.max")]
    ThermalEnergyAtGLessGminAndGMoreGmaxTS = 1110,

    [Description("Тепло накопленное при Gпод. < Gпод.min и Gпод. > Gпод.max (СО)")]
    ThermalEnergyAtGLessGminAndGMoreGmaxSO = 1111,

    [Description("Тепло накопленное при Gпод. < Gпод.min и Gпод. > Gпод.max (ГВС)")]
    ThermalEnergyAtGLessGminAndGMoreGmaxGVS = 1112,

    /// <summary>
    /// The last member has no trailing comma. A member added after it needs one inserted here.
    /// </summary>
    [Description("Тепло накопленное при Gпод. < Gпод.min и Gпод. > Gпод.max (ПС)")]
    ThermalEnergyAtGLessGminAndGMoreGmaxPs = 1113,
    // Members used by other parts
    AverageExpenseVolume = 1114, AverageExpenseVolumeFromAdi, AverageExpenseWeight, BaseIn, ColdWaterTemperature,
    DeltaTemperature, ET_A_p, ET_R_p, Empty, Energy, EnergyDependent, EpEICalculated, EpEICalculatedCalc, EpEIForward,
    EpEIForwardCalc, EpEIReverse, EpEIReverseCalc, EpERCalculated, EpERCalculatedCalc, EpERForward, EpERForwardCalc,
    EpERReverse, EpERReverseCalc, Equip_DateTime, Equip_SerialNumber, Equip_Time, Equip_TimeWork1, ExpenseVolumeAverage,
    ExpenseVolumeCurrent, ExpenseVolumePrimary, ExpenseVolumeSecondary, ExpenseWeightCurrent, FlowTypeIn,
    /// <summary>
    /// Counting on from 1114, HotWaterEnergy is 1147 and Mass is 1154. InstantExpenseVolume and
    /// InstantExpenseWeight (1148, 1149) are separate from ExpenseVolume (118) and ExpenseWeight
    /// (117).
    /// </summary>
    HotWaterEnergy, InstantExpenseVolume, InstantExpenseWeight, M, M1, M2, MPulse, Mass, MassСonditional,
    MassСonditionalOne, MassСonditionalWater, MaxPowerH, MaxReactivePowerH, MeasureTime, MeasureTime2, MeasureTimeOn,
    /// <summary>
    /// Null here is an ordinary member with value 1164, as are Empty (1122) and Undefined (1205).
    /// Only None holds 0 and only Unknown holds -1, so an unset field never reads as Null, Empty or
    /// Undefined.
    /// </summary>
    MeasureTimeOn2, Null, P, PCalc, PCalcForwardMax, PCalcReverseMax, Power, PressureHV, PulseMultiplicity, Q, Q1, Q2,
    QCalc, QCalcForwardMax, QCalcReverseMax, QPulse, Status, T, TElectricEnergyActiveDirect,
    /// <summary>
    /// Temperatura (1185) is a separate value from Temperature (2). The same holds for
    /// ColdWaterTemperature (1118) against TemperatureColdWater (25), so similar names never point
    /// to one code.
    /// </summary>
    TElectricEnergyActiveReverse, TElectricEnergyReactiveDirect, TElectricEnergyReactiveReverse, Temperatura,
    TemperaturaHV, TemperaturaIntake, Time, TimeDuration1, TimeDuration2, TimeExpenseVolumeReverseMoreDirect_s,
    TimeGLessGminHVS_s, TimeGMoreGmaxHVS_s, TimeIdleSensorFailureTS_s, TimeIdleSensorFailure_s, TimeIdleSensorNotLink_s,
    TimeOutLimitMO, TimePLessPminHVS_s, TimePMorePmaxHVS_s, TimeWorkComputer, TimeWorkFlow, TotalEnergy1, TotalRate,
    /// <summary>
    /// Undefined is 1205 and Value is 1210. Adding an explicit member anywhere with a number from
    /// 1114 to 1223 would give two names the same value, and the compiler accepts that without
    /// complaint.
    /// </summary>
    TotalVolume4, Undefined, V, V1, V2, VPulse, Value, VolumeDirectUnclear, VolumeForward, VolumeGasCustomH,
    VolumeGasStandartH, VolumeСonditional, VolumeСonditionalOne, WaterNormativCondition, WaterVolumeOther,
    /// <summary>
    /// The run ends with hourTSV at 1223. Names such as hourEnergi start in lowercase, so
    /// Enum.Parse without ignoreCase matches them only in that exact case.
    /// </summary>
    WorkTimeHoursFeedSign, WorkTimeHoursFlowMeterSign, WorkTimeHoursTotalSign, hourEnergi, hourTSV,
}

/// <summary>
/// Has no member with value 0, so default(CommonLevelEnum) and an unset field hold 0. That value is
/// not a named level and fails Enum.IsDefined. Valid levels run from 1 to 3.
/// </summary>
public enum CommonLevelEnum
{
    /// <summary>
    /// The numbers run 1 to 3 in the order Equip, System, Channel. Comparing by number therefore
    /// follows that order, and renumbering changes the meaning of any stored value.
    /// </summary>
    Equip = 1,

    /// <summary>
    /// Because the values rise with the level, a test such as level &gt;= CommonLevelEnum.System
    /// selects System and Channel (2, 3) and excludes Equip (1).
    /// </summary>
    System = 2,

    /// <summary>
    /// Channel is the highest value, and Enum.GetValues returns Equip, System, Channel in the order
    /// 1, 2, 3. A cast from 4, like a cast from 0, yields an unnamed value that Enum.IsDefined
    /// rejects.
    /// </summary>
    Channel = 3
}
