/*
 * Describes one Modbus heat-meter equipment type to the surrounding framework. The constructor
 * declares the connection, register layout, settings, parameters (device-level, one system, five
 * channels, loose sensors), two status-word event groups and three time-keyed archive tables. The
 * framework then calls the override hooks, which look parameters up by the names defined in the
 * constructor. These hooks normalise names, check version and settings, fill settings from device
 * responses, lay out and post-process archive rows, list event bits and label enumerated device
 * parameters. Settings indices 1 to 12, filled in OnProcessEquipSettingResponses, are the same
 * ones validated in OnCheckEquipSettings, so the two must change together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.Transport;

#nullable disable
namespace ObvaTo.Data;

/// <summary>
/// Sealed, with an internal constructor, so code outside this assembly cannot subclass it or create
/// it directly. Everything device-specific is fixed by the constructor tables and the overrides
/// below.
/// </summary>
public sealed class EquipTypeInfo_TSRV_026 : EquipTypeInfoGallezaModbus
{
  /// <summary>
  /// The order of definitions matters. The system and channel group exist before the channels that
  /// reference them. Channels exist before their parameters. "ДопФлагиТС" and "НС" exist before the
  /// event groups looked up by those names. The hour table is defined before the day and month
  /// tables that fetch it through this.Tables[47370].
  /// </summary>
  internal EquipTypeInfo_TSRV_026(EquipTypeInfoSettings settings)
    : base(settings)
  {
    // Both flags are set, so the type offers current parameters and archives. The archive side is
    // backed by the three tables defined near the end of the constructor.
    this.Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;
    this.DriverFileName = "Tsrv026.dll";
    // Only the ASDV connection type is allowed, for every connection case.
    this.SetConnectionType(ConnectionTypeEnum.ASDV, ConnectionTypeCaseEnum.All);
    this.AllowProtocolMerge = true;
    this.DataBufferSize = 158;
    // A single key, 4, maps to 22 register addresses. The first six step by 4 (49212 to 49232),
    // then the list jumps to 49256. The same key 4 also appears in NotExistRegisters below.
    this.Group4Registers = new ReadOnlyDictionary<int, int[]>(new Dictionary<int, int[]>()
    {
      {
        4,
        new int[22]
        {
          49212,
          49216,
          49220,
          49224,
          49228,
          49232,
          49256,
          49260,
          49264,
          49268,
          49336,
          49340,
          49344,
          49348,
          49352,
          49356,
          49360,
          49364,
          49368,
          49372,
          49376,
          49380
        }
      }
    });
    // For keys 3 and 4 this lists ascending, non-overlapping address ranges recorded as not
    // existing on the device. For example, key 4 starts with 85 to 16383, so only addresses
    // outside such ranges are treated as present.
    this.NotExistRegisters = new ReadOnlyDictionary<int, Range<int>[]>(new Dictionary<int, Range<int>[]>()
    {
      {
        3,
        new Range<int>[4]
        {
          new Range<int>(387, 16383),
          new Range<int>(16412, 32769),
          new Range<int>(32792, 49151),
          new Range<int>(49488, 49511)
        }
      },
      {
        4,
        new Range<int>[6]
        {
          new Range<int>(85, 16383),
          new Range<int>(16422, 32767),
          new Range<int>(32770, 32771),
          new Range<int>(32812, 49151),
          new Range<int>(49470, 49471),
          new Range<int>(49538, 49553)
        }
      }
    });
    // The one list entry stands for firmware 65.00.00 and is shown as "65.00.00.xx". This matches
    // OnGetVersionGroup, which accepts only 65, 0, 0. The device value for id 47369 is copied into
    // "Version" when responses are processed.
    this.DefineSettings(new EquipSettingParam(47369, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.List)).values.Add("Galleza 65.00.00.00", "65.00.00.xx");
    // The response for 47122 is stored in TempData["SerialNumber"], not in the numbered settings
    // slots.
    this.DefineSettings(new EquipSettingParam(47122, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));
    // The nameless entry for 47368 is read only as a comma-separated code list.
    // OnProcessEquipSettingResponses spreads it over UnitCode1 to UnitCode10 (settings indices 1
    // to 10).
    this.DefineSettings(new EquipSettingParam(47368, EquipSettingParamPurposeEnum.All, null, "", "Единицы измерения"));
    // Id 0 with purpose None means this setting is not read on its own; it is filled from the
    // 47368 list. List keys start at "1" because each device code is stored plus one, so device
    // code 0 becomes key "1" (Гкал).
    EquipSettingParam heatUnits = this.DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.None, null, "UnitCode1", "Единицы измерения тепла", EquipSettingParamValueTypeEnum.List));
    heatUnits.values.Add("1", "Гкал");
    heatUnits.values.Add("2", "ГДж");
    heatUnits.values.Add("3", "МВт*ч");
    EquipSettingParam powerUnits = this.DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.None, null, "UnitCode2", "Единицы измерения тепловой мощности", EquipSettingParamValueTypeEnum.List));
    powerUnits.values.Add("1", "Гкал/ч");
    powerUnits.values.Add("2", "ГДж/ч");
    powerUnits.values.Add("3", "МВт");
    // Same code-plus-one scheme as the other unit lists: device code 1 would be stored as 2 and
    // show "л".
    EquipSettingParam volumeUnits = this.DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.None, null, "UnitCode3", "Единицы измерения объема", EquipSettingParamValueTypeEnum.List));
    volumeUnits.values.Add("1", "м3");
    volumeUnits.values.Add("2", "л");
    EquipSettingParam pressureUnits = this.DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.None, null, "UnitCode4", "Единицы измерения давления", EquipSettingParamValueTypeEnum.List));
    pressureUnits.values.Add("1", "МПа");
    pressureUnits.values.Add("2", "кгс/см2");
    pressureUnits.values.Add("3", "бар");
    EquipSettingParam expenseUnits = this.DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.None, null, "UnitCode5", "Единицы измерения расхода", EquipSettingParamValueTypeEnum.List));
    expenseUnits.values.Add("1", "м3/ч");
    expenseUnits.values.Add("2", "л/мин");
    EquipSettingParam massExpenseUnits = this.DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.None, null, "UnitCode6", "Единицы измерения массового расхода", EquipSettingParamValueTypeEnum.List));
    massExpenseUnits.values.Add("1", "т/ч");
    massExpenseUnits.values.Add("2", "кг/ч");
    EquipSettingParam massUnits = this.DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.None, null, "UnitCode7", "Единицы измерения массы", EquipSettingParamValueTypeEnum.List));
    massUnits.values.Add("1", "т");
    massUnits.values.Add("2", "кг");
    EquipSettingParam pulseUnits = this.DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.None, null, "UnitCode8", "Единицы измерения константы преобразования", EquipSettingParamValueTypeEnum.List));
    pulseUnits.values.Add("1", "имп/м3");
    pulseUnits.values.Add("2", "имп/л");
    // Winter and summer scheme settings (UnitCode9 and UnitCode10) share the same twelve labels.
    // The same labels are used for ids 46227/46228 and 47012/47013 in OnDefineEquipTypeParamInfos.
    EquipSettingParam winterScheme = this.DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.None, null, "UnitCode9", "Схема ТС конфигурационная, зима", EquipSettingParamValueTypeEnum.List));
    winterScheme.values.Add("1", "ТС откл");
    winterScheme.values.Add("2", "А22-22");
    winterScheme.values.Add("3", "А23-10");
    winterScheme.values.Add("4", "А32-00");
    winterScheme.values.Add("5", "А11-12");
    winterScheme.values.Add("6", "А23-11");
    winterScheme.values.Add("7", "А24-22");
    winterScheme.values.Add("8", "А23-12");
    winterScheme.values.Add("9", "А23-00");
    winterScheme.values.Add("10", "А42-00");
    winterScheme.values.Add("11", "А52-00");
    winterScheme.values.Add("12", "Пользов.");
    EquipSettingParam summerScheme = this.DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.None, null, "UnitCode10", "Схема ТС конфигурационная, лето", EquipSettingParamValueTypeEnum.List));
    summerScheme.values.Add("1", "ТС откл");
    summerScheme.values.Add("2", "А22-22");
    summerScheme.values.Add("3", "А23-10");
    summerScheme.values.Add("4", "А32-00");
    summerScheme.values.Add("5", "А11-12");
    summerScheme.values.Add("6", "А23-11");
    summerScheme.values.Add("7", "А24-22");
    summerScheme.values.Add("8", "А23-12");
    summerScheme.values.Add("9", "А23-00");
    summerScheme.values.Add("10", "А42-00");
    summerScheme.values.Add("11", "А52-00");
    summerScheme.values.Add("12", "Пользов.");
    // This entry shares id 47271 with the cold-water temperature parameter "tхв". Its response is
    // deliberately skipped in OnProcessEquipSettingResponses, so it never changes stored settings.
    this.DefineSettings(new EquipSettingParam(47271, EquipSettingParamPurposeEnum.All, null, "", "Текущее значение tхв"));
    // Contract hour and day land at settings indices 11 and 12. OnCheckEquipSettings requires 0 to
    // 23 for the hour and 1 to 28 for the day.
    this.DefineSettings(new EquipSettingParam(46445, EquipSettingParamPurposeEnum.Equip, null, "UnitCode11", "Контрактный час"));
    this.DefineSettings(new EquipSettingParam(46446, EquipSettingParamPurposeEnum.Equip, null, "UnitCode12", "Контрактный день"));
    // The checksum is marked ReadOnly. When read, it is kept as the raw response string under
    // "CrcSettings".
    this.DefineSettings(new EquipSettingParam(47086, EquipSettingParamPurposeEnum.Equip, null, "CrcSettings", "Контрольная сумма базы")).ReadOnly = true;
    this.SchemeSystemType = SchemeSystemTypeEnum.SO | SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.SV | SchemeSystemTypeEnum.STV;
    // Each of the following arrays holds one address per measurement channel and is indexed with
    // number - 1 in the channel loop. Energy, weight and volume addresses step by 2, the rest by
    // 1. For channel 3: W3 = 47239, M3 = 47247, V3 = 47255, t3 = 47383.
    int[] energyRegisters = new int[4];
    energyRegisters[0] = 47235;
    energyRegisters[1] = 47237;
    energyRegisters[2] = 47239;
    energyRegisters[3] = 47241;
    int[] weightRegisters = new int[4];
    weightRegisters[0] = 47243;
    weightRegisters[1] = 47245;
    weightRegisters[2] = 47247;
    weightRegisters[3] = 47249;
    int[] volumeRegisters = new int[4];
    volumeRegisters[0] = 47251;
    volumeRegisters[1] = 47253;
    volumeRegisters[2] = 47255;
    volumeRegisters[3] = 47257;
    int[] expenseWeightRegisters = new int[4];
    expenseWeightRegisters[0] = 47219;
    expenseWeightRegisters[1] = 47220;
    expenseWeightRegisters[2] = 47221;
    expenseWeightRegisters[3] = 47222;
    int[] temperatureRegisters = new int[4];
    temperatureRegisters[0] = 47381;
    temperatureRegisters[1] = 47382;
    temperatureRegisters[2] = 47383;
    temperatureRegisters[3] = 47384;
    int[] pressureRegisters = new int[4];
    pressureRegisters[0] = 47377;
    pressureRegisters[1] = 47378;
    pressureRegisters[2] = 47379;
    pressureRegisters[3] = 47380;
    int[] expenseVolumeRegisters = new int[4];
    expenseVolumeRegisters[0] = 47385;
    expenseVolumeRegisters[1] = 47386;
    expenseVolumeRegisters[2] = 47387;
    expenseVolumeRegisters[3] = 47388;
    // This array has five entries while the pressure and flow arrays have four. The sensor loop
    // further down defines t_5 but stops P_ and F_ at 4 to match.
    int[] sensorTemperatureRegisters = new int[5];
    sensorTemperatureRegisters[0] = 47164;
    sensorTemperatureRegisters[1] = 47165;
    sensorTemperatureRegisters[2] = 47166;
    sensorTemperatureRegisters[3] = 47167;
    sensorTemperatureRegisters[4] = 47168;
    int[] sensorPressureRegisters = new int[4];
    sensorPressureRegisters[0] = 47169;
    sensorPressureRegisters[1] = 47170;
    sensorPressureRegisters[2] = 47171;
    sensorPressureRegisters[3] = 47172;
    int[] sensorExpenseRegisters = new int[4];
    sensorExpenseRegisters[0] = 47158;
    sensorExpenseRegisters[1] = 47159;
    sensorExpenseRegisters[2] = 47160;
    sensorExpenseRegisters[3] = 47161;
    // Device-level parameters, bound to no system or channel. ContractTime, ContractDay and КС
    // reuse the ids of the settings entries 46445, 46446 and 47086.
    this.DefineMeasureParam(new MeasureParam("Time", 46515, new CommonParamEnum[1]
    {
      CommonParamEnum.DateTime
    }));
    this.DefineMeasureParam(new MeasureParam("ContractTime", 46445, new CommonParamEnum[1]
    {
      CommonParamEnum.ContractTime
    }));
    this.DefineMeasureParam(new MeasureParam("ContractDay", 46446, new CommonParamEnum[1]
    {
      CommonParamEnum.ContractDay
    }));
    this.DefineMeasureParam(new MeasureParam("КС", 47086, new CommonParamEnum[1]
    {
      CommonParamEnum.CrcSettings
    }));
    // This is the only measure system, number 1. OnGetEquipEvents reaches channels 1 to 4 through
    // MeasureSystems[0], so it relies on this being the first system defined.
    MeasureSystem measureSystem = new MeasureSystem(1, "ТС");
    this.DefineMeasureSystem(measureSystem);
    this.DefineMeasureParam(new MeasureParam(measureSystem, "Tнар", 47123, new CommonParamGroupEnum[1]
    {
      CommonParamGroupEnum.TimeWork
    }));
    // Tнарт and Tнарг have no register. Their archive values are computed per row in
    // OnMakePresentRowEnd from the row length and the idle times.
    this.DefineMeasureParam(new MeasureParam(measureSystem, "Tнарт", new CommonParamEnum[1]
    {
      CommonParamEnum.TimeWorkSO
    }));
    this.DefineMeasureParam(new MeasureParam(measureSystem, "Tнарг", new CommonParamEnum[1]
    {
      CommonParamEnum.TimeWorkGVS
    }));
    this.DefineMeasureParam(new MeasureParam(measureSystem, "Tпит", 47125, new CommonParamEnum[1]
    {
      CommonParamEnum.TimeIdlePowerLack
    }));
    this.DefineMeasureParam(new MeasureParam(measureSystem, "Tот", 47126, new CommonParamGroupEnum[1]
    {
      CommonParamGroupEnum.TimeIdleSensorFailure
    }));
    this.DefineMeasureParam(new MeasureParam(measureSystem, "Tнс", 47127, new CommonParamGroupEnum[1]
    {
      CommonParamGroupEnum.TimeIdleStatusWord
    }));
    this.DefineMeasureParam(new MeasureParam(measureSystem, "Tреж", 47128, new CommonParamEnum[1]
    {
      CommonParamEnum.TimeIdleWorkOutRegim
    }));
    // Tоткт and Tоткг have neither a register nor a common-parameter mapping. They still feed the
    // Tнарт and Tнарг calculation through the archive fields of the same names.
    this.DefineMeasureParam(new MeasureParam(measureSystem, "Tоткт"));
    this.DefineMeasureParam(new MeasureParam(measureSystem, "Tоткг"));
    // These produce the names "Tкнс26" and "Tкнс29". The suffixes match event bits 26 ("t1 - t2 <
    // dtтс") and 29 ("t3 - t4 < dtтс") of НС. OnDefineTable probes "Tкнс25" to "Tкнс31" and finds
    // only these two.
    this.DefineMeasureParam(new MeasureParam(measureSystem, "Tкнс" + 26.ToString(), new CommonParamGroupEnum[1]
    {
      CommonParamGroupEnum.TimeDeltaTMoreDifferenceTemperatures
    }));
    this.DefineMeasureParam(new MeasureParam(measureSystem, "Tкнс" + 29.ToString(), new CommonParamEnum[1]
    {
      CommonParamEnum.TimeDeltaTMoreDifferenceTemperaturesGVS
    }));
    // ДопФлагиТС has no register, while НС is read from 47132 as a binary status word. Both are
    // later bound to event groups by name and stored as event-pair fields in the archives.
    this.DefineMeasureParam(new MeasureParam(measureSystem, "ДопФлагиТС", new CommonParamEnum[1]
    {
      CommonParamEnum.StatusWord
    }));
    this.DefineMeasureParam(new MeasureParam(measureSystem, "НС", 47132, true, StatusWordFormatEnum.Binary, new CommonParamEnum[1]
    {
      CommonParamEnum.StatusWord
    }));
    this.DefineMeasureParam(new MeasureParam(measureSystem, "tнв", 47300, new CommonParamEnum[1]
    {
      CommonParamEnum.TemperatureOutside
    }));
    // System-level totals: energy and mass for the heating side, plus separate GVS variants.
    this.DefineMeasureParam(new MeasureParam(measureSystem, "Wтс", 47195, new CommonParamGroupEnum[1]
    {
      CommonParamGroupEnum.ThermalEnergyConsumed
    }));
    this.DefineMeasureParam(new MeasureParam(measureSystem, "Wгв", 47197, new CommonParamEnum[1]
    {
      CommonParamEnum.ThermalEnergyConsumedGVS
    }));
    this.DefineMeasureParam(new MeasureParam(measureSystem, "Mтс", 47199, new CommonParamGroupEnum[1]
    {
      CommonParamGroupEnum.WeightConsumed
    }));
    this.DefineMeasureParam(new MeasureParam(measureSystem, "Mгв", 47201, new CommonParamEnum[1]
    {
      CommonParamEnum.WeightConsumedGVS
    }));
    // The two temperature differences have no register. The archive layout gives them a Celsius
    // field with a divide-by-100 conversion, like the other temperatures.
    this.DefineMeasureParam(new MeasureParam(measureSystem, "t1_t2", new CommonParamGroupEnum[1]
    {
      CommonParamGroupEnum.DifferenceOfTemperatures
    }));
    this.DefineMeasureParam(new MeasureParam(measureSystem, "t3_t4", new CommonParamGroupEnum[1]
    {
      CommonParamGroupEnum.DifferenceOfTemperatures
    }));
    MeasureChannelGroup channelGroup = new MeasureChannelGroup(1, MeasureChannelGroupFlagsEnum.None);
    this.DefineMeasureChannelGroup(channelGroup);
    // Defines channels 1 to 4 with identical sets of eight allowed scheme roles. Each channel's
    // parameter names end in its number. For number 2: W2 reads energyRegisters[1] = 47237 and F2
    // reads expenseVolumeRegisters[1] = 47386.
    for (int number = 1; number <= 4; ++number)
    {
      MeasureChannel channel = new MeasureChannel(channelGroup, number, $"Канал {number}", measureSystem, new SchemeChannelTypeEnum[8]
      {
        SchemeChannelTypeEnum.SO_in,
        SchemeChannelTypeEnum.SO_out,
        SchemeChannelTypeEnum.SO_out_rev,
        SchemeChannelTypeEnum.GVS_in,
        SchemeChannelTypeEnum.GVS_out,
        SchemeChannelTypeEnum.Refill,
        SchemeChannelTypeEnum.HVS,
        SchemeChannelTypeEnum.STV
      });
      this.DefineMeasureChannel(channel);
      this.DefineMeasureParam(new MeasureParam(channel, "W" + number.ToString(), energyRegisters[number - 1], new CommonParamEnum[1]
      {
        CommonParamEnum.ThermalEnergy
      }));
      this.DefineMeasureParam(new MeasureParam(channel, "M" + number.ToString(), weightRegisters[number - 1], new CommonParamEnum[1]
      {
        CommonParamEnum.Weight
      }));
      this.DefineMeasureParam(new MeasureParam(channel, "V" + number.ToString(), volumeRegisters[number - 1], new CommonParamEnum[1]
      {
        CommonParamEnum.Volume
      }));
      // tвч has no register of its own.
      this.DefineMeasureParam(new MeasureParam(channel, "tвч" + number.ToString(), new CommonParamEnum[1]
      {
        CommonParamEnum.TemperatureAverage
      }));
      this.DefineMeasureParam(new MeasureParam(channel, "t" + number.ToString(), temperatureRegisters[number - 1], new CommonParamEnum[1]
      {
        CommonParamEnum.Temperature
      }));
      this.DefineMeasureParam(new MeasureParam(channel, "P" + number.ToString(), pressureRegisters[number - 1], new CommonParamEnum[1]
      {
        CommonParamEnum.Pressure
      }));
      this.DefineMeasureParam(new MeasureParam(channel, "Q" + number.ToString(), expenseWeightRegisters[number - 1], new CommonParamEnum[1]
      {
        CommonParamEnum.ExpenseWeight
      }));
      this.DefineMeasureParam(new MeasureParam(channel, "F" + number.ToString(), expenseVolumeRegisters[number - 1], new CommonParamEnum[1]
      {
        CommonParamEnum.ExpenseVolume
      }));
    }
    // Channel 5 is the cold-water channel. It is bound to no measure system and allows only
    // Refill, HVS and STV roles. OnGetEquipEvents never indexes it, since it looks up channels 1
    // to 4 only.
    MeasureChannel coldWaterChannel = new MeasureChannel(channelGroup, 5, "Канал ХВ", null, new SchemeChannelTypeEnum[3]
    {
      SchemeChannelTypeEnum.Refill,
      SchemeChannelTypeEnum.HVS,
      SchemeChannelTypeEnum.STV
    });
    this.DefineMeasureChannel(coldWaterChannel);
    // tхв maps to both a cold-water-specific and a generic common parameter, so it can be found
    // under either. Its register 47271 is the one whose settings response is skipped.
    this.DefineMeasureParam(new MeasureParam(coldWaterChannel, "tхв", 47271, new CommonParamEnum[2]
    {
      CommonParamEnum.TemperatureColdWater,
      CommonParamEnum.Temperature
    }));
    this.DefineMeasureParam(new MeasureParam(coldWaterChannel, "Pхв", 47303, new CommonParamEnum[2]
    {
      CommonParamEnum.PressureColdWater,
      CommonParamEnum.Pressure
    }));
    // The "удал" variants read separate registers, 46707 and 46708, and map to SetData common
    // parameters rather than measured ones.
    this.DefineMeasureParam(new MeasureParam(coldWaterChannel, "tхв.удал", 46707, new CommonParamEnum[1]
    {
      CommonParamEnum.SetDataTemperatureColdWater
    }));
    this.DefineMeasureParam(new MeasureParam(coldWaterChannel, "Pхв.удал", 46708, new CommonParamEnum[1]
    {
      CommonParamEnum.SetDataPressureColdWater
    }));
    // Vхв and Mхв have no register but still receive totalised archive fields.
    this.DefineMeasureParam(new MeasureParam(coldWaterChannel, "Vхв", new CommonParamEnum[2]
    {
      CommonParamEnum.VolumeColdWater,
      CommonParamEnum.Volume
    }));
    this.DefineMeasureParam(new MeasureParam(coldWaterChannel, "Mхв", new CommonParamEnum[2]
    {
      CommonParamEnum.WeightColdWater,
      CommonParamEnum.Weight
    }));
    this.DefineMeasureParam(new MeasureParam(coldWaterChannel, "Qхв", 47323, new CommonParamEnum[2]
    {
      CommonParamEnum.ExpenseVolumeColdWater,
      CommonParamEnum.ExpenseVolume
    }));
    // Loose sensor parameters, attached to no channel: t_1 to t_5, plus P_1 to P_4 and F_1 to F_4
    // only while number is at most 4. Each index follows the corresponding sensor array, so t_5
    // reads 47168.
    for (int number = 1; number <= 5; ++number)
    {
      this.DefineMeasureParam(new MeasureParam("t_" + number.ToString(), sensorTemperatureRegisters[number - 1], new CommonParamEnum[1]
      {
        CommonParamEnum.Temperature
      }));
      if (number <= 4)
      {
        this.DefineMeasureParam(new MeasureParam("P_" + number.ToString(), sensorPressureRegisters[number - 1], new CommonParamEnum[1]
        {
          CommonParamEnum.Pressure
        }));
        this.DefineMeasureParam(new MeasureParam("F_" + number.ToString(), sensorExpenseRegisters[number - 1], new CommonParamEnum[1]
        {
          CommonParamEnum.ExpenseVolume
        }));
      }
    }
    // Both event groups use bit-number style. OnGetEquipEvents chooses which bits to declare by
    // testing the start of the group's name, so renaming either group changes which branch runs.
    this.DefineEquipEventGroup(this.MeasureParams["ДопФлагиТС"], new EquipEventGroup("ДопФлагиТС", BitNumberStyleEnum.BitNumber));
    this.DefineEquipEventGroup(this.MeasureParams["НС"], new EquipEventGroup("НС", BitNumberStyleEnum.BitNumber));
    // Hour, day and month archives with sizes 898, 360 and 48. The day and month tables pass the
    // hour table as a second argument, so the hour table must be defined first. OnDefineTable
    // gives all three the same field layout.
    this.DefineTable(new TableInfo(47370, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 898, 0), null);
    this.DefineTable(new TableInfo(47371, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 360, 0), this.Tables[47370]);
    this.DefineTable(new TableInfo(47372, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 48, 0), this.Tables[47370]);
    this.AlgorithmCalcLengthArchiveRow = 0;
    this.VersionAlgorithm = EquipTypeCategoryEnum.Modbus;
    this.VersionPositions = new int[2]{ 255, 0 };
    this.SerialNumberAlgorithm = EquipTypeCategoryEnum.Modbus;
    this.SerialNumberPositions = new int[2]{ 255, 1 };
  }

  /// <summary>
  /// Maps the underscored cold-water names to the channel parameter names defined in the
  /// constructor; for example "Q_хв" becomes "Qхв". Any other name, including the numbered sensor
  /// names such as "t_1", is returned unchanged.
  /// </summary>
  protected override string OnNormalizeMeasureParamName(string name)
  {
    switch (name)
    {
      case "t_хв":
        return "tхв";
      case "P_хв":
        return "Pхв";
      case "Q_хв":
        return "Qхв";
      default:
        return name;
    }
  }

  /// <summary>
  /// Returns group 0 only when the helper yields parts whose first three values are 65, 0 and 0. A
  /// null result or any other values give -1, which OnCheckEquipSettings turns into NoVersion.
  /// </summary>
  protected override int OnGetVersionGroup(string version)
  {
    List<int> versionParts = EquipTypeInfo.GetVersionParts(version, 2, 3);
    List<int> parts = versionParts;
    return versionParts != null && parts[0] == 65 && parts[1] == 0 && parts[2] == 0 ? 0 : -1;
  }

  /// <summary>
  /// Starts from Ok and ORs in problem flags, so several can be reported together. The version must
  /// fall in group 0. Indices 1 to 10 must be at least 1; they are stored as device code + 1, so
  /// any parsed code of 0 or more passes. Contract hour must be 0 to 23 and contract day 1 to 28.
  /// For example, hour 24 or day 29 adds NoSettings.
  /// </summary>
  protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(
    EquipSettingsInfo equipSettings,
    EquipSettingsCheckReasonEnum checkReason)
  {
    EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;
    if (this.OnGetVersionGroup(equipSettings.Version) == -1)
      result |= EquipSettingsCheckResultEnum.NoVersion;
    for (int index = 1; index <= 10; ++index)
    {
      // The loop stops at the first failing index because NoSettings is already set and more
      // checks could not add anything.
      if (equipSettings[index] < 1)
      {
        result |= EquipSettingsCheckResultEnum.NoSettings;
        break;
      }
    }
    if (equipSettings[11] < 0 || equipSettings[11] > 23)
      result |= EquipSettingsCheckResultEnum.NoSettings;
    if (equipSettings[12] < 1 || equipSettings[12] > 28)
      result |= EquipSettingsCheckResultEnum.NoSettings;
    return result;
  }

  /// <summary>
  /// Parses each response once and routes it by ParamId into the settings being built. Ids not
  /// listed in the switch are ignored. The numbered slots written here (1 to 12) are the ones
  /// OnCheckEquipSettings validates. int.Parse throws on non-numeric text, which stops processing
  /// of the remaining responses.
  /// </summary>
  protected override void OnProcessEquipSettingResponses(
    EquipSettingProcessInfo esProcessInfo,
    List<RequestDef> responses)
  {
    foreach (RequestDef response in responses)
    {
      ResponseData responseData = ResponseData.Parse(response);
      switch (response.ParamId)
      {
        case 46445:
          esProcessInfo.EquipSettingsInfo[11] = int.Parse(responseData.Values[0]);
          break;
        case 46446:
          esProcessInfo.EquipSettingsInfo[12] = int.Parse(responseData.Values[0]);
          break;
        case 47086:
          esProcessInfo.EquipSettingsInfo["CrcSettings"] = responseData.Values[0];
          break;
        case 47122:
          esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = responseData.Values[0];
          break;
        case 47271:
          // continue moves straight to the next response, so the current cold-water temperature
          // never reaches the settings.
          continue;
        case 47368:
          // Unpacks the comma list positionally into slots 1 onward, adding one to each code. For
          // "0,2,,1": slot 1 = 1, slot 2 = 3, slot 3 is left unchanged because the entry is blank,
          // and slot 4 = 2.
          string[] unitCodes = responseData.Values[0].Split(',');
          for (int index = 0; index < unitCodes.Length; ++index)
          {
            if (!StringHelper.IsNullOrWhiteSpace(unitCodes[index]))
              esProcessInfo.EquipSettingsInfo[index + 1] = int.Parse(unitCodes[index]) + 1;
          }
          break;
        case 47369:
          esProcessInfo.EquipSettingsInfo["Version"] = responseData.Values[0];
          break;
      }
    }
  }

  /// <summary>
  /// Gives the hour, day and month archives one shared layout; other table ids get no fields here.
  /// Time counters and accumulated quantities go through DefineMakeTotal, while instantaneous
  /// temperatures and pressures are added directly with a divide conversion. Every MeasureParams
  /// name used here must exist in the constructor.
  /// </summary>
  internal override void OnDefineTable(DefineTableEventArgs args)
  {
    switch (args.Table.ParamId)
    {
      case 47370:
      case 47371:
      case 47372:
        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof (DateTime))));
        args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Tнар"], "Tнар", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
        args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Tпит"], "Tпит", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
        args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Tот"], "Tот", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
        args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Tнс"], "Tнс", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
        args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Tреж"], "Tреж", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
        args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Tоткт"], "Tоткт", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
        args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Tоткг"], "Tоткг", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
        // Tнарт and Tнарг declare TableFieldDataType.None before Double. These two parameters have
        // no register, and their values are written in OnMakePresentRowEnd.
        args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Tнарт"], "Tнарт", MeasureUnitTypeEnum.Minute, TableFieldDataType.None, TableFieldDataType.Double));
        args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Tнарг"], "Tнарг", MeasureUnitTypeEnum.Minute, TableFieldDataType.None, TableFieldDataType.Double));
        // TryGetValue is used because only "Tкнс26" and "Tкнс29" exist. The other five indices
        // pass a null parameter but still get fields, named "Tнс25" to "Tнс31", a different prefix
        // from the parameter names.
        for (int index = 25; index <= 31; ++index)
        {
          MeasureParam measureParam = null;
          this.MeasureParams.TryGetValue("Tкнс" + index.ToString(), out measureParam);
          args.DefineMakeTotal(new TableFieldInfo(measureParam, "Tнс" + index.ToString(), MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
        }
        // СПзима and СПлето are plain UInt32 fields tied to no measure parameter.
        args.Fields.Add(new TableFieldInfo("СПзима", TableFieldDataType.UInt32));
        args.Fields.Add(new TableFieldInfo("СПлето", TableFieldDataType.UInt32));
        // The two status words become event-pair fields. Their bit meanings come from
        // OnGetEquipEvents through the event groups defined in the constructor.
        args.DefineEventPair(new TableFieldInfo(this.MeasureParams["ДопФлагиТС"], "ДопФлагиТС", TableFieldDataType.UInt32));
        args.DefineEventPair(new TableFieldInfo(this.MeasureParams["НС"], "НС", TableFieldDataType.UInt32));
        args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Wтс"], "Wтс", MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Double));
        args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Mтс"], "Mтс", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
        args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Wгв"], "Wгв", MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Double));
        args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Mгв"], "Mгв", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
        // Per-channel columns for channels 1 to 4. Raw temperatures are divided by 100, so a raw
        // 2150 is stored as 21.5 °C. Pressures use the ZeroValue_1_000 divisor.
        for (int index = 1; index <= 4; ++index)
        {
          args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["W" + index.ToString()], "W" + index.ToString(), MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Double));
          args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["M" + index.ToString()], "M" + index.ToString(), MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
          args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["V" + index.ToString()], "V" + index.ToString(), MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
          args.Fields.Add(new TableFieldInfo(this.MeasureParams["tвч" + index.ToString()], "tвч" + index.ToString(), MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100.0), TableFieldDataType.Double));
          args.Fields.Add(new TableFieldInfo(this.MeasureParams["t" + index.ToString()], "t" + index.ToString(), MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100.0), TableFieldDataType.Double));
          args.Fields.Add(new TableFieldInfo(this.MeasureParams["P" + index.ToString()], "P" + index.ToString(), MeasureUnitTypeEnum.MegaPascal, new ConvertInfo(ConvertTypeEnum.Divide, ZeroValue_1_000), TableFieldDataType.Double));
        }
        args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Vхв"], "Vхв", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
        args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Mхв"], "Mхв", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
        args.Fields.Add(new TableFieldInfo(this.MeasureParams["tхв"], "tхв", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100.0), TableFieldDataType.Double));
        args.Fields.Add(new TableFieldInfo(this.MeasureParams["Pхв"], "Pхв", MeasureUnitTypeEnum.MegaPascal, new ConvertInfo(ConvertTypeEnum.Divide, ZeroValue_1_000), TableFieldDataType.Double));
        args.Fields.Add(new TableFieldInfo(this.MeasureParams["tнв"], "tнв", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100.0), TableFieldDataType.Double));
        args.Fields.Add(new TableFieldInfo(this.MeasureParams["t1_t2"], "t1_t2", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100.0), TableFieldDataType.Double));
        args.Fields.Add(new TableFieldInfo(this.MeasureParams["t3_t4"], "t3_t4", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100.0), TableFieldDataType.Double));
        break;
    }
  }

  /// <summary>
  /// Runs when each row of the three archives is completed. It derives Tнарт and Tнарг from fields
  /// that OnDefineTable must have created for every one of these tables. Other tables are left
  /// untouched.
  /// </summary>
  internal override void OnMakePresentRowEnd(MakePresentRowEventArgs args)
  {
    switch (args.Table.ParamId)
    {
      case 47370:
      case 47371:
      case 47372:
        // The hours of heating work are derived from the row length in hours, minus the
        // disconnection, power-loss and out-of-mode times, which reach here already converted
        // from minutes to hours, e.g. 1 − 0.25 − 0 − 0.25 = 0.5. If
        // the row has no length, or any of the three inputs is missing, the field is set to null
        // rather than to a partial figure.
        if (args.RowTimeSpan != TimeSpan.Zero && args.Fields["Tоткт"].Value != null && args.Fields["Tпит"].Value != null && args.Fields["Tреж"].Value != null)
          args.Fields["Tнарт"].Value = args.RowTimeSpan.TotalHours - Convert.ToDouble(args.Fields["Tоткт"].Value) - Convert.ToDouble(args.Fields["Tпит"].Value) - Convert.ToDouble(args.Fields["Tреж"].Value);
        else
          args.Fields["Tнарт"].Value = null;
        // The hot-water figure follows the same rule, but subtracts Tоткг instead of Tоткт. For a
        // 24-hour day row with Tоткг 2, Tпит 1 and Tреж 0, Tнарг becomes 24 − 2 − 1 − 0 = 21.
        if (args.RowTimeSpan != TimeSpan.Zero && args.Fields["Tоткг"].Value != null && args.Fields["Tпит"].Value != null && args.Fields["Tреж"].Value != null)
        {
          args.Fields["Tнарг"].Value = args.RowTimeSpan.TotalHours - Convert.ToDouble(args.Fields["Tоткг"].Value) - Convert.ToDouble(args.Fields["Tпит"].Value) - Convert.ToDouble(args.Fields["Tреж"].Value);
          break;
        }
        args.Fields["Tнарг"].Value = null;
        break;
    }
  }

  /// <summary>
  /// Declares event bits for a group chosen by name prefix; groups matching neither prefix get no
  /// events. ДопФлагиТС declares bits 0, 1, 4, 5, 8 to 12 and 15 only, with text but no common
  /// meaning. НС declares bit 0 for power failure, six bits per channel for 1 to 24, and
  /// paired-channel checks for 25 to 30, most of them with a common event meaning.
  /// </summary>
  internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
  {
    if (args.EquipEventGroup.Name.StartsWith("ДопФлагиТС"))
    {
      args.DefineEquipEvent(0, "Состояние сигнала СИГНАЛИЗАЦИЯ 1");
      args.DefineEquipEvent(1, "Состояние сигнала СИГНАЛИЗАЦИЯ 2");
      args.DefineEquipEvent(4, "Останов счета по теплосистеме");
      args.DefineEquipEvent(5, "Переход на договор по теплосистеме");
      args.DefineEquipEvent(8, "Останов счета тепла");
      args.DefineEquipEvent(9, "Останов счета ГВС");
      args.DefineEquipEvent(10, "Переход на договор по теплу");
      args.DefineEquipEvent(11, "Переход на договор по ГВС");
      args.DefineEquipEvent(12, "Флаг работы от батареи");
      args.DefineEquipEvent(15, "Флаг летнего режима");
    }
    else
    {
      if (!args.EquipEventGroup.Name.StartsWith("НС"))
        return;
      // Indexes system 1's channels by Number so they can be fetched as channels[1] to
      // channels[4]. ToDictionary throws if two channels share a number, and a channel missing
      // from 1 to 4 would make the indexer lookups below throw.
      Dictionary<int, MeasureChannel> channels = MeasureSystems[0].Channels.ToDictionary<MeasureChannel, int>(it => it.Number);
      args.DefineEquipEvent(0, "Сбой по электропитанию").DefineMeaning(CommonEventTypeEnum.Shutdown_Equip, Array.Empty<MeasureChannelBase>());
      for (int index = 1; index <= 4; ++index)
      {
        // Each channel owns a block of six bits starting at (index - 1) * 6 + 1. Channel 3 uses
        // bits 13 to 18, and channel 4 ends at bit 24, just before the pair checks. The "меньше
        // отсечки" bit gets text only, with no common meaning.
        args.DefineEquipEvent((index - 1) * 6 + 1, $"ТР{channels[index].Number}. Значение расхода больше верхнего предела диапазона измерений ПР").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, channels[index]);
        args.DefineEquipEvent((index - 1) * 6 + 2, $"ТР{channels[index].Number}. Значение расхода меньше нижнего предела диапазона измерений ПР").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, channels[index]);
        args.DefineEquipEvent((index - 1) * 6 + 3, $"ТР{channels[index].Number}. Значение расхода меньше отсечки");
        args.DefineEquipEvent((index - 1) * 6 + 4, $"ТР{channels[index].Number}. Отказ преобразователя расхода").DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, channels[index]);
        args.DefineEquipEvent((index - 1) * 6 + 5, $"ТР{channels[index].Number}. Отказ преобразователя температуры").DefineMeaning(CommonEventTypeEnum.Failure_TemperatureSensor, channels[index]);
        args.DefineEquipEvent((index - 1) * 6 + 6, $"ТР{channels[index].Number}. Отказ преобразователя давления").DefineMeaning(CommonEventTypeEnum.Failure_PressureSensor, channels[index]);
      }
      // Bits 25 to 27 relate channel 1 to channel 2, and bits 28 to 30 relate channel 3 to channel
      // 4. Bits 27 and 30 carry text only.
      args.DefineEquipEvent(25, "G2 > Кпр*G1").DefineMeaning(CommonEventTypeEnum.ReverseMoreDirect_ExpenseWeight, channels[1], channels[2]);
      args.DefineEquipEvent(26, "t1 - t2 < dtтс").DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_DifferenceOfTemperatures_Lo, channels[1], channels[2]);
      args.DefineEquipEvent(27, "G1 < G2 < Кпр*G1");
      args.DefineEquipEvent(28, "G4 > Кпр*G3").DefineMeaning(CommonEventTypeEnum.ReverseMoreDirect_ExpenseWeight, channels[3], channels[4]);
      args.DefineEquipEvent(29, "t3 - t4 < dtтс").DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_DifferenceOfTemperatures_Lo, channels[3], channels[4]);
      args.DefineEquipEvent(30, "G3 < G4 < Кпр*G3");
    }
  }

  /// <summary>
  /// Attaches display labels to enumerated device parameters by id. Each list is in value order,
  /// and a Define call with several ids gives them all the same list. The unit lists for 46219 to
  /// 46226 repeat, in order, the labels of UnitCode1 to UnitCode8 from the constructor.
  /// </summary>
  protected override void OnDefineEquipTypeParamInfos(DefineEquipTypeParamInfosEventArgs args)
  {
    args.Define(46102).DefineValues("1200", "2400", "4800");
    args.Define(46103).DefineValues("нет перев", "стандарт", "пользоват");
    args.Define(46104).DefineValues("Вкл.", "Откл.");
    EquipTypeParamInfoEx.DefineValues(args.Define(46107, 46108, 46109, 46110, 46111), "Откл.", "Вкл.");
    EquipTypeParamInfoEx.DefineValues(args.Define(46112, 46113, 46114, 46115), "Откл.", "Вкл.");
    EquipTypeParamInfoEx.DefineValues(args.Define(46116, 46117, 46118, 46119), "Откл.", "Вкл.");
    EquipTypeParamInfoEx.DefineValues(args.Define(46120, 46121), "Откл.", "Вкл.");
    EquipTypeParamInfoEx.DefineValues(args.Define(46122, 46123, 46124, 46125, 46126, 46127), "ИМП", "РЕЛЕ");
    EquipTypeParamInfoEx.DefineValues(args.Define(46128, 46129, 46130, 46131, 46132, 46133), "низкий", "высокий");
    EquipTypeParamInfoEx.DefineValues(args.Define(46134, 46135, 46136, 46137), "Адапт.", "По врем.");
    EquipTypeParamInfoEx.DefineValues(args.Define(46138, 46139), "Адапт.", "По врем.");
    EquipTypeParamInfoEx.DefineValues(args.Define(46140, 46141, 46142, 46143, 46144, 46145), "откл", "вкл");
    EquipTypeParamInfoEx.DefineValues(args.Define(46146, 46147, 46148, 46149, 46150, 46151), "ПО ИМП", "ЛОГ.ВХОД1", "ЛОГ.ВХОД2");
    EquipTypeParamInfoEx.DefineValues(args.Define(46156, 46157, 46158, 46159, 46165, 46166, 46167, 46168, 46169), "Вкл.", "Откл.");
    EquipTypeParamInfoEx.DefineValues(args.Define(46170, 46171, 46172, 46173, 46174), "ТС-ГВ", "ТС-XВ", "ТС-НВ");
    // Twelve sensor-type choices for ids 46175 to 46179. The 46208 to 46212 list below carries six
    // shorter labels.
    EquipTypeParamInfoEx.DefineValues(args.Define(46175, 46176, 46177, 46178, 46179), "Pt100/1.3850", "100П/1.3910", "Pt500/1.3850", "500П/1.3910", "Pt1000/1.3850", "1000П/1.3910", "100П/1.3850", "Pt100/1.3910", "500П/1.3850", "Pt500/1.3910", "1000П/1.3850", "Pt1000/1.3910");
    EquipTypeParamInfoEx.DefineValues(args.Define(46186, 46187, 46188, 46189), "Вкл.", "Откл.");
    EquipTypeParamInfoEx.DefineValues(args.Define(46190, 46191), "Вкл.", "Откл.");
    args.Define(46192).DefineValues("Нет", "Да");
    EquipTypeParamInfoEx.DefineValues(args.Define(46203, 46204, 46205, 46206, 46207), "ТС-ГВ", "ТС-XВ", "ТС-НВ");
    EquipTypeParamInfoEx.DefineValues(args.Define(46208, 46209, 46210, 46211, 46212), "Pt100", "100П", "Pt500", "500П", "Pt1000", "1000П");
    args.Define(46219).DefineValues("Гкал", "ГДж", "МВт*ч");
    args.Define(46220).DefineValues("Гкал/ч", "ГДж/ч", "МВт");
    args.Define(46221).DefineValues("м3", "л");
    args.Define(46222).DefineValues("МПа", "кгс/см2", "бар");
    args.Define(46223).DefineValues("м3/ч", "л/мин");
    args.Define(46224).DefineValues("т/ч", "кг/ч");
    args.Define(46225).DefineValues("т", "кг");
    args.Define(46226).DefineValues("имп/м3", "имп/л");
    EquipTypeParamInfoEx.DefineValues(args.Define(46227, 46228), "ТС откл", "А22-22", "А23-10", "А32-00", "А11-12", "А23-11", "А24-22", "А23-12", "А23-00", "А42-00", "А52-00", "Пользов.");
    EquipTypeParamInfoEx.DefineValues(args.Define(46229, 46230), "Нет", "1", "2", "3", "4");
    EquipTypeParamInfoEx.DefineValues(args.Define(46233, 46234, 46235, 46236), "...", "сброс");
    EquipTypeParamInfoEx.DefineValues(args.Define(46237, 46238), "откл", "вкл");
    EquipTypeParamInfoEx.DefineValues(args.Define(46239, 46240), "Запр", "Разр");
    EquipTypeParamInfoEx.DefineValues(args.Define(46241, 46242), "Ручн", "Авто");
    EquipTypeParamInfoEx.DefineValues(args.Define(46243, 46244), "да", "нет");
    // These two long formula lists are repeated exactly for ids 47033/47034 and 47035/47036
    // further down. A label change in one place has to be copied to the other to keep the ids
    // consistent.
    EquipTypeParamInfoEx.DefineValues(args.Define(46247, 46248), "нет", "M1(h1-h2)", "M2(h1-h2)", "W1", "W1+W2", "W1-W2", "нет", "нет", "нет", "нет", "нет", "W1", "W1+W2", "W1-W2", "W1+W2+W3", "W1-W2+W3", "W1+W2-W3", "W1-W2-W3", "W1+W2+W3+W4", "W1-W2+W3+W4", "W1+W2-W3+W4", "W1-W2-W3+W4", "W1+W2+W3-W4", "W1-W2+W3-W4", "W1+W2-W3-W4", "W1-W2-W3-W4", "M1(h1-h2)", "M2(h1-h2)", "W1-M2h1-W3+M4h3");
    EquipTypeParamInfoEx.DefineValues(args.Define(46249, 46250), "нет", "W3", "W3-W4", "W1-W2", "W1+W2", "нет", "W3", "W3-W4", "W3+W4", "W1-W2", "W1+W2", "W1+W2+W3", "W1-W2+W3", "W1+W2-W3", "W1-W2-W3", "W2+W3+W4", "W2-W3+W4", "W2+W3-W4", "W2-W3-W4", "W1+W2+W3+W4", "W1+W2-W3+W4", "W1+W2+W3-W4", "W1+W2-W3-W4", "W1-W2+W3+W4", "W1-W2-W3+W4", "W1-W2+W3-W4", "W1-W2-W3-W4");
    EquipTypeParamInfoEx.DefineValues(args.Define(46251, 46252, 46253, 46254), "нет", "да");
    EquipTypeParamInfoEx.DefineValues(args.Define(46255, 46256, 46257, 46258, 46259, 46260, 46261, 46262), "откл", "вкл");
    EquipTypeParamInfoEx.DefineValues(args.Define(46263, 46264, 46265, 46266), "tдог", "ПТ1", "ПТ2", "ПТ3", "ПТ4", "tхв");
    EquipTypeParamInfoEx.DefineValues(args.Define(46267, 46268, 46269, 46270), "Pдог", "ПТ1", "ПТ2", "ПТ3", "ПТ4", "Pхв");
    EquipTypeParamInfoEx.DefineValues(args.Define(46271, 46272, 46273, 46274), "Qдог", "ПТ1", "ПТ2", "ПТ3", "ПТ4");
    EquipTypeParamInfoEx.DefineValues(args.Define(46275, 46276, 46277, 46278), "...", "да");
    EquipTypeParamInfoEx.DefineValues(args.Define(46279, 46280), "...", "да");
    EquipTypeParamInfoEx.DefineValues(args.Define(46281, 46282, 46283, 46284), "нет", "да");
    EquipTypeParamInfoEx.DefineValues(args.Define(46285, 46286, 46287, 46288, 46289, 46290, 46291, 46292), "откл", "вкл");
    EquipTypeParamInfoEx.DefineValues(args.Define(46293, 46294, 46295, 46296), "tдог", "ПТ1", "ПТ2", "ПТ3", "ПТ4", "tхв");
    EquipTypeParamInfoEx.DefineValues(args.Define(46297, 46298, 46299, 46300), "Pдог", "ПТ1", "ПТ2", "ПТ3", "ПТ4", "Pхв");
    EquipTypeParamInfoEx.DefineValues(args.Define(46301, 46302, 46303, 46304), "Qдог", "ПТ1", "ПТ2", "ПТ3", "ПТ4");
    EquipTypeParamInfoEx.DefineValues(args.Define(46369, 46370), "откл", "вкл");
    EquipTypeParamInfoEx.DefineValues(args.Define(46371, 46372), "нет", "Напр.пот", "Охрана", "Пож.сигн", "Кон.пит.ПР1", "Кон.пит.ПР2", "Кон.пит.ПР3", "Кон.пит.ПР4");
    args.Define(46373).DefineValues("НЕТ", "СИГНАЛ.1", "СИГНАЛ.2");
    EquipTypeParamInfoEx.DefineValues(args.Define(46374, 46375, 46376, 46377, 46378, 46379), "ПО ИМП", "ЛОГ.ВХОД1", "ЛОГ.ВХОД2");
    EquipTypeParamInfoEx.DefineValues(args.Define(46380, 46381, 46382, 46383), "Вкл.", "Откл.");
    EquipTypeParamInfoEx.DefineValues(args.Define(46384, 46385), "Вкл.", "Откл.");
    EquipTypeParamInfoEx.DefineValues(args.Define(46386, 46387, 46388, 46389), "Вкл.", "Откл.");
    EquipTypeParamInfoEx.DefineValues(args.Define(46390, 46391), "Вкл.", "Откл.");
    EquipTypeParamInfoEx.DefineValues(args.Define(46392, 46393, 46394, 46395), "Вкл.", "Откл.");
    EquipTypeParamInfoEx.DefineValues(args.Define(46396, 46397), "Вкл.", "Откл.");
    EquipTypeParamInfoEx.DefineValues(args.Define(46398, 46399, 46400, 46401), "Вкл.", "Откл.");
    EquipTypeParamInfoEx.DefineValues(args.Define(46402, 46403), "Вкл.", "Откл.");
    EquipTypeParamInfoEx.DefineValues(args.Define(46404, 46405, 46406, 46407), "Вкл.", "Откл.");
    EquipTypeParamInfoEx.DefineValues(args.Define(46408, 46409, 46410, 46411), "Вкл.", "Откл.");
    EquipTypeParamInfoEx.DefineValues(args.Define(46412, 46413, 46414, 46415), "Вкл.", "Откл.");
    EquipTypeParamInfoEx.DefineValues(args.Define(46416, 46417, 46418, 46419), "Вкл.", "Откл.");
    EquipTypeParamInfoEx.DefineValues(args.Define(46420, 46421, 46422, 46423, 46424), "Вкл.", "Откл.");
    EquipTypeParamInfoEx.DefineValues(args.Define(46425, 46426, 46427, 46428, 46429), "Вкл.", "Откл.");
    EquipTypeParamInfoEx.DefineValues(args.Define(46430, 46431, 46432, 46433, 46434), "Вкл.", "Откл.");
    EquipTypeParamInfoEx.DefineValues(args.Define(46435, 46436, 46437, 46438, 46439), "Вкл.", "Откл.");
    args.Define(46442).DefineValues("Сигнал.", "Нет сигн", "Сигн+G2=0", "Нет сигн+G2=0");
    args.Define(46443).DefineValues("откл", "вкл");
    args.Define(46444).DefineValues("откл", "вкл");
    args.Define(46447).DefineValues("прямое", "модем");
    args.Define(46448).DefineValues("RTU", "ASCII");
    args.Define(46449).DefineValues("нет", "да");
    EquipTypeParamInfoEx.DefineValues(args.Define(46450, 46451), "нет", "есть");
    args.Define(46452).DefineValues("Договор", "Удаленное", "ПТ5");
    args.Define(46455).DefineValues("Договор", "Удаленное", "ПД4");
    args.Define(46456).DefineValues("откл", "вкл");
    args.Define(46457).DefineValues("10Гц", "100Гц");
    EquipTypeParamInfoEx.DefineValues(args.Define(46459, 46460, 46461, 46462, 46463, 46464), "пассивн", "активн");
    args.Define(46465).DefineValues("нет", "ПР4");
    EquipTypeParamInfoEx.DefineValues(args.Define(46466, 46467, 46468, 46469), "100Гц", "100Гц 0.5Q");
    EquipTypeParamInfoEx.DefineValues(args.Define(46470, 46471), "100Гц", "100Гц 0.5Q");
    EquipTypeParamInfoEx.DefineValues(args.Define(46472, 46473, 46474, 46475, 46476, 46477), "выбрать", "ЭР420/10", "ЭР420/15", "ЭР420/20", "ЭР420/25", "ЭР420/32", "ЭР420/40", "ЭР420/50", "ЭР420/65", "ЭР420/80", "ЭР420/100", "ЭР420/150", "ЭР420/200", "ЭР420/300", "ЭР430/10", "ЭР430/15", "ЭР430/20", "ЭР430/25", "ЭР430/32", "ЭР430/40", "ЭР430/50", "ЭР430/65", "ЭР430/80", "ЭР430/100", "ЭР430/150", "ЭР430/200", "ЭР430/300");
    args.Define(46478).DefineValues("нет", "да");
    args.Define(46480).DefineValues("выключен", "включен", "");
    args.Define(46481).DefineValues("нет", "перезагрузка");
    args.Define(283564).DefineValues("нет", "да");
    EquipTypeParamInfoEx.DefineValues(args.Define(46509, 46510, 46511, 46512), "Нет", "Да");
    args.Define(46513).DefineValues("5", "10", "15", "и т.д.");
    args.Define(46514).DefineValues("5", "10", "15", "и т.д.");
    args.Define(283573).DefineValues("Нет", "Да");
    // One shared off/on list for the 64 consecutive ids 283500 to 283563.
    EquipTypeParamInfoEx.DefineValues(args.Define(283500, 283501, 283502, 283503, 283504, 283505, 283506, 283507, 283508, 283509, 283510, 283511, 283512, 283513, 283514, 283515, 283516, 283517, 283518, 283519, 283520, 283521, 283522, 283523, 283524, 283525, 283526, 283527, 283528, 283529, 283530, 283531, 283532, 283533, 283534, 283535, 283536, 283537, 283538, 283539, 283540, 283541, 283542, 283543, 283544, 283545, 283546, 283547, 283548, 283549, 283550, 283551, 283552, 283553, 283554, 283555, 283556, 283557, 283558, 283559, 283560, 283561, 283562, 283563), "откл", "вкл");
    args.Define(46994).DefineValues("зимнее", "летнее");
    args.Define(46995).DefineValues("Вс", "Пн", "Вт", "Ср", "Чт", "Пт", "Сб");
    args.Define(46996).DefineValues("РАБОТА", "СЕРВИС", "КАЛИБР", "КАЛИБР");
    // Status labels for ids 46997 to 47011, in three blocks that share a layout: four ids for
    // current or pressure conditions, five for resistance or temperature, and six for frequency or
    // flow.
    EquipTypeParamInfoEx.DefineValues(args.Define(46997, 46998, 46999, 47000), "Норма", "Откл", "Отказ ИМ", "Откл ИК", "Отказ ИК", "I<Iнм", "I>Iвм", "I<Iнн", "I>Iвн", "P<=Pотс", "P<Pнн", "P>Pвн");
    EquipTypeParamInfoEx.DefineValues(args.Define(47001, 47002, 47003, 47004, 47005), "Норма", "Откл", "Отказ ИМ", "Откл ИК", "Отказ ИК", "R<Rнм", "R>Rвм", "R<Rнн", "R>Rвн", "t<=tотс", "t<tнн", "t>tвн");
    EquipTypeParamInfoEx.DefineValues(args.Define(47006, 47007, 47008, 47009, 47010, 47011), "Норма", "Откл", "Отказ ИМ", "Откл ИК", "Отказ ИК", "F<Fнм", "F>Fвм", "F<Fнн", "F>Fвн", "Q<=Qотс", "Q<Qнн", "Q>Qвн");
    EquipTypeParamInfoEx.DefineValues(args.Define(47012, 47013), "ТС откл", "А22-22", "А23-10", "А32-00", "А11-12", "А23-11", "А24-22", "А23-12", "А23-00", "А42-00", "А52-00", "Пользов.");
    EquipTypeParamInfoEx.DefineValues(args.Define(47033, 47034), "нет", "M1(h1-h2)", "M2(h1-h2)", "W1", "W1+W2", "W1-W2", "нет", "нет", "нет", "нет", "нет", "W1", "W1+W2", "W1-W2", "W1+W2+W3", "W1-W2+W3", "W1+W2-W3", "W1-W2-W3", "W1+W2+W3+W4", "W1-W2+W3+W4", "W1+W2-W3+W4", "W1-W2-W3+W4", "W1+W2+W3-W4", "W1-W2+W3-W4", "W1+W2-W3-W4", "W1-W2-W3-W4", "M1(h1-h2)", "M2(h1-h2)", "W1-M2h1-W3+M4h3");
    EquipTypeParamInfoEx.DefineValues(args.Define(47035, 47036), "нет", "W3", "W3-W4", "W1-W2", "W1+W2", "нет", "W3", "W3-W4", "W3+W4", "W1-W2", "W1+W2", "W1+W2+W3", "W1-W2+W3", "W1+W2-W3", "W1-W2-W3", "W2+W3+W4", "W2-W3+W4", "W2+W3-W4", "W2-W3-W4", "W1+W2+W3+W4", "W1+W2-W3+W4", "W1+W2+W3-W4", "W1+W2-W3-W4", "W1-W2+W3+W4", "W1-W2-W3+W4", "W1-W2+W3-W4", "W1-W2-W3-W4");
    EquipTypeParamInfoEx.DefineValues(args.Define(47037, 47038), "Нет", "1", "2", "3", "4");
    args.Define(47077).DefineValues("отключен", "включен");
    args.Define(47078).DefineValues("зима", "лето");
    EquipTypeParamInfoEx.DefineValues(args.Define(47087, 47088, 47089, 47090), "Нет", "Есть");
    EquipTypeParamInfoEx.DefineValues(args.Define(47091, 47092), "Нет", "Есть");
    // The shorter five-entry status lists cover ids 47093 to 47107 in the same grouping: five
    // resistance ids, four current ids, then four and two frequency ids.
    EquipTypeParamInfoEx.DefineValues(args.Define(47093, 47094, 47095, 47096, 47097), "Норма", "R<Rмин", "R>Rмакс", "Откл", "Отказ");
    EquipTypeParamInfoEx.DefineValues(args.Define(47098, 47099, 47100, 47101), "Норма", "I<Iмин", "I>Iмакс", "Откл", "Отказ");
    EquipTypeParamInfoEx.DefineValues(args.Define(47102, 47103, 47104, 47105), "Норма", "Норма", "F>Fвн", "Откл", "Отказ");
    EquipTypeParamInfoEx.DefineValues(args.Define(47106, 47107), "Норма", "Норма", "F>Fвн", "Откл", "Отказ");
  }
}
