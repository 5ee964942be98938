/*
 * Describes one device type to the framework: the constructor registers settings, device-level
 * values, one measuring system with three channels, two status-word event groups and six archive
 * tables, each keyed by a numeric id or a name. The overrides then depend on those registrations.
 * Setting responses are copied into the settings by param id, and the settings are checked for
 * presence and for hour and day ranges. Archive layouts are built per table id from params looked
 * up by name. Pressure and heat units come from the stored unit codes, and status-word bits are
 * given meanings that point at channels by number. Because the hooks look up MeasureParams and
 * MeasureChannels, every name and channel they use must already be defined in the constructor.
 */
using System;
using System.Collections.Generic;
using ObvaTo.Data;
using ObvaTo.Data.Transport;
using System.Linq;

namespace ObvaTo.Data
{
  /// <summary>
  /// Sealed device description built on the M4 extended base. All of its layout comes from the
  /// constructor, and the overrides below only read back what the constructor registered.
  /// </summary>
  public sealed class EquipTypeInfo_SPT940 : EquipTypeInfoM4Extended
  {
    /// <summary>
    /// Registration order matters here. Settings are defined first and measure params before the
    /// channels that reuse the per-channel id arrays. Status-word params come before the event
    /// groups that fetch them by name, and tables come last so that OnDefineTable can later find
    /// every param it references.
    /// </summary>
    internal EquipTypeInfo_SPT940(EquipTypeInfoSettings settings) : base(settings)
    {
      // Flags combine with bitwise OR, so the type declares both parameter reading and archive
      // reading.
      Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;
      DataBufferSize = 1024;


      // The string names given to DefineSettings ("SerialNumber", "Mode", "UnitCode1"…) are the
      // keys that OnProcessEquipSettingResponses writes and OnCheckEquipSettings reads. Renaming
      // one here without changing it there breaks the link silently.
      DefineSettings(new EquipSettingParam(120000, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));
      // DefineSettings returns the registered param, which lets ReadOnly be set on the same line.
      // Version is filled from response id 120001 but cannot be edited.
      DefineSettings(new EquipSettingParam(120001, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;

      // One variable is reused for each list-valued setting, so each list's values must be added
      // before the variable is reassigned.
      EquipSettingParam unitsCode;

      // List keys are the strings "0" to "10", eleven entries in all. The value read from the
      // device is stored under "Mode" unchanged, so the keys must match what the device returns.
      unitsCode = DefineSettings(new EquipSettingParam(120008, EquipSettingParamPurposeEnum.All, null, "Mode", "Схема потребления", EquipSettingParamValueTypeEnum.List));
      unitsCode.values.Add("0", "СП0");
      unitsCode.values.Add("1", "СП1");
      unitsCode.values.Add("2", "СП2");
      unitsCode.values.Add("3", "СП3");
      unitsCode.values.Add("4", "СП4");
      unitsCode.values.Add("5", "СП5");
      unitsCode.values.Add("6", "СП6");
      unitsCode.values.Add("7", "СП7");
      unitsCode.values.Add("8", "СП8");
      unitsCode.values.Add("9", "СП9");
      unitsCode.values.Add("10", "СП10");

      // Keys "0", "1" and "2" here match the cases of the Units1 switch in GetTableFieldSettings.
      // For example, "1" (МПа) leads to MegaPascal for pressure fields. Adding a key here without
      // a matching case there makes such fields fall back to null settings.
      unitsCode = DefineSettings(new EquipSettingParam(120009, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Единицы измерения давления", EquipSettingParamValueTypeEnum.List));
      unitsCode.values.Add("0", "кгс/см2");
      unitsCode.values.Add("1", "МПа");
      unitsCode.values.Add("2", "бар");

      // Keys "0", "1" and "2" line up with the Units2 cases in GetTableFieldSettings: 0 leads to
      // GigaCalorie, 1 to GigaJoule and 2 to MegaWattHour for every ThermalEnergy field.
      unitsCode = DefineSettings(new EquipSettingParam(120010, EquipSettingParamPurposeEnum.All, null, "UnitCode2", "Единицы измерения тепла", EquipSettingParamValueTypeEnum.List));
      unitsCode.values.Add("0", "Гкал");
      unitsCode.values.Add("1", "ГДж");
      unitsCode.values.Add("2", "МВт*ч");

      // Settings 120019 and 120018 share their ids with the ContractTime and ContractDay measure
      // params defined below. The response switch maps 120019 to UnitCode3 and 120018 to
      // UnitCode4, so the two ids appear in the opposite order to their names.
      DefineSettings(new EquipSettingParam(120019, EquipSettingParamPurposeEnum.All, null, "UnitCode3", "Контрактный час"));
      DefineSettings(new EquipSettingParam(120018, EquipSettingParamPurposeEnum.All, null, "UnitCode4", "Контрактный день"));
      // Id 120154 is also registered below as the CrcSettings measure param. It is read-only and
      // is only stored from responses.
      DefineSettings(new EquipSettingParam(120154, EquipSettingParamPurposeEnum.All, null, "UnitCode5", "КС базы настроечных параметров")).ReadOnly = true;



      // Scheme system flags are OR-ed together. The channel scheme types allowed in the loop below
      // are drawn from these same systems.
      SchemeSystemType = SchemeSystemTypeEnum.SO | SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.SV | SchemeSystemTypeEnum.STV;

      // Each array is indexed by channel number minus one, so channel 1 takes element 0. tArchs
      // and PArchs hold only two ids, which is why the loop limits their use to channels 1 and 2.
      int[] GArchs = { 120108, 120109, 120110 };
      int[] GmArchs = { 120111, 120112, 120113 };
      int[] tArchs = { 120114, 120115 };
      int[] PArchs = { 120117, 120118 };
      int[] VArchs = { 120119, 120120, 120121 };
      int[] MArchs = { 120122, 120123, 120124 };

      // These four params are given no system or channel, so they belong to the device as a whole.
      // ContractTime, ContractDay and КС reuse ids already taken by settings above.
      DefineMeasureParam(new MeasureParam("Time", 120155, CommonParamEnum.DateTime));
      DefineMeasureParam(new MeasureParam("ContractTime", 120019, CommonParamEnum.ContractTime));
      DefineMeasureParam(new MeasureParam("ContractDay", 120018, CommonParamEnum.ContractDay));
      DefineMeasureParam(new MeasureParam("КС", 120154, CommonParamEnum.CrcSettings));



      // The only measure system, numbered 1. Every system-level param and all three channels
      // attach to it.
      MeasureSystem system1 = new MeasureSystem(1, "ТВ"); DefineMeasureSystem(system1);


      DefineMeasureParam(new MeasureParam(system1, "dt", 120116, CommonParamGroupEnum.DifferenceOfTemperatures));
      // Ти is marked with SetIsNoDefault, while Тш below is registered under the same TimeWork
      // group without that mark.
      DefineMeasureParam(new MeasureParam(system1, "Ти", 120127, CommonParamGroupEnum.TimeWork).SetIsNoDefault());
      DefineMeasureParam(new MeasureParam(system1, "Тн", 120128, CommonParamGroupEnum.TimeIdle));
      DefineMeasureParam(new MeasureParam(system1, "Тш", 120129, CommonParamGroupEnum.TimeWork));
      DefineMeasureParam(new MeasureParam(system1, "Tmin", 120130, CommonParamGroupEnum.TimeGLessGmin));
      DefineMeasureParam(new MeasureParam(system1, "Tmax", 120131, CommonParamGroupEnum.TimeGMoreGmax));
      DefineMeasureParam(new MeasureParam(system1, "Tdt", 120132, CommonParamGroupEnum.TimeDeltaTMoreDifferenceTemperatures));
      DefineMeasureParam(new MeasureParam(system1, "Tэп", 120133, CommonParamEnum.TimeExternalPowerLack));
      // Tф is registered with no common param or group, unlike its neighbours. It is still looked
      // up by name in every table layout.
      DefineMeasureParam(new MeasureParam(system1, "Tф", 120134));

      // Both status words use the binary format and the StatusWord meaning. The event groups below
      // are attached to them by name, and OnGetEquipEvents gives both groups the same bit table.
      DefineMeasureParam(new MeasureParam(system1, "НС", 120014, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
      DefineMeasureParam(new MeasureParam(system1, "ДС", 120013, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
      DefineMeasureParam(new MeasureParam(system1, "Q", 120125, CommonParamGroupEnum.ThermalEnergyConsumed));
      DefineMeasureParam(new MeasureParam(system1, "Qг", 120126, CommonParamEnum.ThermalEnergyConsumedGVS));

      // tх and Pх are given no id, which matches the other params registered without one. The
      // table layouts still reference them by name.
      DefineMeasureParam(new MeasureParam(system1, "tх", CommonParamEnum.TemperatureColdWater));
      DefineMeasureParam(new MeasureParam(system1, "Pх", CommonParamEnum.PressureColdWater));


      // A single channel group holds the three channels created in the loop.
      MeasureChannelGroup channelGroup1 = new MeasureChannelGroup(); DefineMeasureChannelGroup(channelGroup1);


      // The loop runs for i = 1, 2 and 3. The channel number and the param name suffixes come from
      // i, so channel 2 owns "G2", "Gм2", "M2", "V2", "t2" and "P2". OnGetEquipEvents relies on
      // these numbers through ch[1] to ch[3].
      for (int i = 1; i <= 3; ++i)
      {
        // Every channel accepts the same set of scheme channel types, so nothing here ties a
        // channel to supply, return or cold water.
        MeasureChannel channel1 = new MeasureChannel(channelGroup1, i, $"Канал {i}", system1, SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.SO_out_rev, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.Refill, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV);
        DefineMeasureChannel(channel1);
        DefineMeasureParam(new MeasureParam(channel1, "Gм" + i.ToString(), GmArchs[i - 1], CommonParamEnum.ExpenseWeight));
        DefineMeasureParam(new MeasureParam(channel1, "G" + i.ToString(), GArchs[i - 1], CommonParamEnum.ExpenseVolume));
        DefineMeasureParam(new MeasureParam(channel1, "M" + i.ToString(), MArchs[i - 1], CommonParamEnum.Weight));
        DefineMeasureParam(new MeasureParam(channel1, "V" + i.ToString(), VArchs[i - 1], CommonParamEnum.Volume));
        // Only channels 1 and 2 have temperature and pressure ids. For i = 3 the else branch
        // registers "t3" and "P3" without one, and this keeps tArchs[2] and PArchs[2] from being
        // read, since those arrays have only two elements.
        if (i <= 2)
        {
          DefineMeasureParam(new MeasureParam(channel1, "t" + i.ToString(), tArchs[i - 1], CommonParamEnum.Temperature));
          DefineMeasureParam(new MeasureParam(channel1, "P" + i.ToString(), PArchs[i - 1], CommonParamEnum.Pressure));
        }
        else
        {
          DefineMeasureParam(new MeasureParam(channel1, "t" + i.ToString(), CommonParamEnum.Temperature));
          DefineMeasureParam(new MeasureParam(channel1, "P" + i.ToString(), CommonParamEnum.Pressure));
        }
      }


      // MeasureParams is indexed by name here, so this must stay after the НС and ДС params are
      // defined. The group names "НС" and "ДС" are what OnGetEquipEvents matches with StartsWith.
      DefineEquipEventGroup(MeasureParams["НС"], new EquipEventGroup("НС", BitNumberStyleEnum.BitNumber));
      DefineEquipEventGroup(MeasureParams["ДС"], new EquipEventGroup("ДС", BitNumberStyleEnum.BitNumber));

      // Six archive tables, keyed by ids that OnDefineTable switches on: two hourly ones and one
      // daily one in each half, plus one monthly. The third argument is true for 120002 to 120004
      // and false for 120005 to 120007. The last argument is 2000 for hourly, 400 for daily and
      // 100 for monthly.
      DefineTable(new TableInfo(120002, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 2000));
      DefineTable(new TableInfo(120003, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 400));
      DefineTable(new TableInfo(120004, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 100));
      DefineTable(new TableInfo(120005, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 400));
      DefineTable(new TableInfo(120006, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 2000));
      DefineTable(new TableInfo(120007, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 2000));






    }
    /// <summary>
    /// The result starts at Ok, and any failed check ORs in NoSettings. Several failures therefore
    /// yield the same flag as one failure, and the caller cannot tell which check failed.
    /// </summary>
    protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
    {
      EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;
      // Any of the six named settings being null fails the check. The values are only tested for
      // presence here, and their ranges are only tested by the integer-indexed checks that follow.
      if (null == equipSettings["Mode"] || null == equipSettings["UnitCode1"] || null == equipSettings["UnitCode2"] || null == equipSettings["UnitCode3"] || null == equipSettings["UnitCode4"] || null == equipSettings["UnitCode5"])
      {
        result |= EquipSettingsCheckResultEnum.NoSettings;
      }
      // The integer indexer at position 3 must lie in 0…23, which the code's own label marks as
      // hours. For example, 24 or -1 adds NoSettings, while 0 and 23 pass.
      if (equipSettings[3] < 0 || equipSettings[3] > 23)
      {//Hours
        result |= EquipSettingsCheckResultEnum.NoSettings;
      }
      // Position 4 must lie in 1…28, labelled days. 0 and 29 both fail. The upper bound of 28 fits
      // within the length of every month.
      if (equipSettings[4] < 1 || equipSettings[4] > 28)
      {//Days
        result |= EquipSettingsCheckResultEnum.NoSettings;
      }
      return result;
    }

    /// <summary>
    /// Each response is parsed and routed by its ParamId, and only the first parsed value is kept.
    /// Ids not listed are ignored, and a repeated id overwrites the earlier value because later
    /// responses in the list are applied last.
    /// </summary>
    protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<ObvaTo.Data.Transport.RequestDef> responses)
    {
      foreach (RequestDef response in responses)
      {
        ResponseData data = ResponseData.Parse(response);
        switch (response.ParamId)
        {
          case 120001:
            // Version is stored in the settings map under the name defined in the constructor,
            // while the serial number below goes elsewhere.
            esProcessInfo.EquipSettingsInfo["Version"] = data.Values[0];
            break;
          case 120000:
            // The serial number goes into TempData rather than the settings map itself, so it is
            // not among the values that OnCheckEquipSettings tests.
            esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = data.Values[0];
            break;
          case 120008:
            esProcessInfo.EquipSettingsInfo["Mode"] = data.Values[0];
            break;
          case 120009:
            esProcessInfo.EquipSettingsInfo["UnitCode1"] = data.Values[0];
            break;
          case 120010:
            esProcessInfo.EquipSettingsInfo["UnitCode2"] = data.Values[0];
            break;
          // 120019 is stored as UnitCode3, and 120018 just below as UnitCode4. This matches the
          // pairing in the constructor's DefineSettings calls.
          case 120019:
            esProcessInfo.EquipSettingsInfo["UnitCode3"] = data.Values[0];
            break;
          case 120018:
            esProcessInfo.EquipSettingsInfo["UnitCode4"] = data.Values[0];
            break;
          case 120154:
            esProcessInfo.EquipSettingsInfo["UnitCode5"] = data.Values[0];
            break;
        }
      }
    }

    /// <summary>
    /// Builds the field list for each table id registered in the constructor. Fields are looked up
    /// in MeasureParams by name, so every name here must match a registered param character for
    /// character, including the alphabet of each letter. Ids with no case leave args unchanged.
    /// </summary>
    internal override void OnDefineTable(DefineTableEventArgs args)
    {
      switch (args.Table.ParamId)
      {
        // The hourly (120002) and monthly (120004) tables share one layout by falling through to
        // the same case. A change to this block applies to both.
        case 120002: //Часовой
        case 120004: //Месячный
          args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)))); //Поле-индексатор для архива всегда первое в списке
          // The СП field has no linked measure param and carries only a name and an Int32 type.
          args.Fields.Add(new TableFieldInfo("СП", TableFieldDataType.Int32));
          for (int i = 1; i <= 3; ++i)
          {
            // All three temperatures are included here. t3 has no archive id in the constructor,
            // but it is still a registered param, so the lookup succeeds.
            args.Fields.Add(new TableFieldInfo(MeasureParams["t" + i.ToString()], "t" + i.ToString(), MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
          }
          args.Fields.Add(new TableFieldInfo(MeasureParams["dt"], "dt", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
          args.Fields.Add(new TableFieldInfo(MeasureParams["tх"], "tх", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
          for (int i = 1; i <= 3; ++i)
          {
            // Pressure fields carry the Pressure unit group rather than a fixed unit.
            // GetTableFieldSettings picks their unit later from the UnitCode1 setting.
            args.Fields.Add(new TableFieldInfo(MeasureParams["P" + i.ToString()], "P" + i.ToString(), MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
          }
          args.Fields.Add(new TableFieldInfo(MeasureParams["Pх"], "Pх", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
          for (int i = 1; i <= 3; ++i)
          {
            // Volumes, masses, energies and time counters are registered through DefineMakeTotal
            // rather than added as plain fields. This block is a separate kind of field from the
            // instantaneous values above.
            args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V" + i.ToString()], "V" + i.ToString(), MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
          }
          for (int i = 1; i <= 3; ++i)
          {
            args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M" + i.ToString()], "M" + i.ToString(), MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
          }
          // Q and Qг use the ThermalEnergy group, so their unit is chosen later from the UnitCode2
          // setting through GetTableFieldSettings.
          args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Q"], "Q", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
          args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Qг"], "Qг", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
          args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Ти"], "Ти", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
          args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Тн"], "Тн", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
          args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Тш"], "Тш", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
          args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tmin"], "Tmin", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
          args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tmax"], "Tmax", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
          args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tdt"], "Tdt", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
          args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tэп"], "Tэп", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
          args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tф"], "Tф", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
          for (int i = 1; i <= 3; ++i)
          {
            // The СТ1 to СТ3 fields are built from a name only, with no MeasureParams entry behind
            // them.
            args.DefineMakeTotal(new TableFieldInfo("СТ" + i.ToString(), MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
          }
          // Both status words are registered through DefineEventPair as Int64, ДС first and then
          // НС.
          args.DefineEventPair(new TableFieldInfo(MeasureParams["ДС"], "ДС", TableFieldDataType.Int64));
          args.DefineEventPair(new TableFieldInfo(MeasureParams["НС"], "НС", TableFieldDataType.Int64));
          break;
        // The daily table begins with exactly the same fields as the hourly/monthly layout. It
        // then appends a second set of fields whose names end in "_к".
        case 120003:
          //Суточный
          args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)))); //Поле-индексатор для архива всегда первое в списке
          args.Fields.Add(new TableFieldInfo("СП", TableFieldDataType.Int32));
          for (int i = 1; i <= 3; ++i)
          {
            args.Fields.Add(new TableFieldInfo(MeasureParams["t" + i.ToString()], "t" + i.ToString(), MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
          }
          args.Fields.Add(new TableFieldInfo(MeasureParams["dt"], "dt", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
          args.Fields.Add(new TableFieldInfo(MeasureParams["tх"], "tх", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
          for (int i = 1; i <= 3; ++i)
          {
            args.Fields.Add(new TableFieldInfo(MeasureParams["P" + i.ToString()], "P" + i.ToString(), MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
          }
          args.Fields.Add(new TableFieldInfo(MeasureParams["Pх"], "Pх", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
          for (int i = 1; i <= 3; ++i)
          {
            args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V" + i.ToString()], "V" + i.ToString(), MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
          }
          for (int i = 1; i <= 3; ++i)
          {
            args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M" + i.ToString()], "M" + i.ToString(), MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
          }
          args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Q"], "Q", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
          args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Qг"], "Qг", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
          args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Ти"], "Ти", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
          args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Тн"], "Тн", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
          args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Тш"], "Тш", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
          args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tmin"], "Tmin", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
          args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tmax"], "Tmax", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
          args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tdt"], "Tdt", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
          args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tэп"], "Tэп", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
          args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tф"], "Tф", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
          for (int i = 1; i <= 3; ++i)
          {
            args.DefineMakeTotal(new TableFieldInfo("СТ" + i.ToString(), MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
          }
          args.DefineEventPair(new TableFieldInfo(MeasureParams["ДС"], "ДС", TableFieldDataType.Int64));
          args.DefineEventPair(new TableFieldInfo(MeasureParams["НС"], "НС", TableFieldDataType.Int64));

          // The "_к" block is a separate record. It has its own time and СП fields and a narrower
          // set of values: G and Gм for all three channels, but t and P only for channels 1 and 2.
          args.Fields.Add(new TableFieldInfo("Time_к", TableFieldDataType.DateTime));
          args.Fields.Add(new TableFieldInfo("СП_к", TableFieldDataType.Int32));
          for (int i = 1; i <= 3; ++i)
          {
            // G and Gм appear only in the "_к" block of this table and in table 120005, with fixed
            // units of cubic metres per hour and tonnes per hour.
            args.Fields.Add(new TableFieldInfo(MeasureParams["G" + i.ToString()], "G" + i.ToString() + "_к", MeasureUnitTypeEnum.MeterCubicHour, TableFieldDataType.Double));
          }
          for (int i = 1; i <= 3; ++i)
          {
            args.Fields.Add(new TableFieldInfo(MeasureParams["Gм" + i.ToString()], "Gм" + i.ToString() + "_к", MeasureUnitTypeEnum.TonPerHour, TableFieldDataType.Double));
          }
          for (int i = 1; i <= 2; ++i)
          {
            args.Fields.Add(new TableFieldInfo(MeasureParams["t" + i.ToString()], "t" + i.ToString() + "_к", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
          }
          args.Fields.Add(new TableFieldInfo(MeasureParams["dt"], "dt_к", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
          for (int i = 1; i <= 2; ++i)
          {
            args.Fields.Add(new TableFieldInfo(MeasureParams["P" + i.ToString()], "P" + i.ToString() + "_к", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
          }
          for (int i = 1; i <= 3; ++i)
          {
            // In the "_к" block the counters go through DefineMakeDelta with the v900M limit,
            // unlike DefineMakeTotal in the first half of the same table.
            args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V" + i.ToString()], "V" + i.ToString() + "_к", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double), TableIntegratorMaxValue.v900M);
          }
          for (int i = 1; i <= 3; ++i)
          {
            args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M" + i.ToString()], "M" + i.ToString() + "_к", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double), TableIntegratorMaxValue.v900M);
          }
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Q"], "Q_к", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double), TableIntegratorMaxValue.v900M);
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qг"], "Qг_к", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double), TableIntegratorMaxValue.v900M);
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Ти"], "Ти_к", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double), TableIntegratorMaxValue.v900M);
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Тн"], "Тн_к", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double), TableIntegratorMaxValue.v900M);
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Тш"], "Тш_к", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double), TableIntegratorMaxValue.v900M);
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tmin"], "Tmin_к", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double), TableIntegratorMaxValue.v900M);
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tmax"], "Tmax_к", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double), TableIntegratorMaxValue.v900M);
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tdt"], "Tdt_к", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double), TableIntegratorMaxValue.v900M);
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tэп"], "Tэп_к", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double), TableIntegratorMaxValue.v900M);
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tф"], "Tф_к", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double), TableIntegratorMaxValue.v900M);
          for (int i = 1; i <= 3; ++i)
          {
            args.DefineMakeDelta(new TableFieldInfo("СТ" + i.ToString() + "_к", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double), TableIntegratorMaxValue.v900M);
          }
          // The event pairs are repeated under "_к" names, so this table holds two ДС and two НС
          // fields.
          args.DefineEventPair(new TableFieldInfo(MeasureParams["ДС"], "ДС_к", TableFieldDataType.Int64));
          args.DefineEventPair(new TableFieldInfo(MeasureParams["НС"], "НС_к", TableFieldDataType.Int64));
          break;
        // Table 120005 has no "_к" suffixes, and its only plain fields are СП, G, Gм, t1, t2, dt,
        // P1 and P2. Every counter goes through DefineMakeDelta with the v900M limit.
        case 120005:
          args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)))); //Поле-индексатор для архива всегда первое в списке
          args.Fields.Add(new TableFieldInfo("СП", TableFieldDataType.Int32));
          for (int i = 1; i <= 3; ++i)
          {
            args.Fields.Add(new TableFieldInfo(MeasureParams["G" + i.ToString()], "G" + i.ToString(), MeasureUnitTypeEnum.MeterCubicHour, TableFieldDataType.Double));
          }
          for (int i = 1; i <= 3; ++i)
          {
            args.Fields.Add(new TableFieldInfo(MeasureParams["Gм" + i.ToString()], "Gм" + i.ToString(), MeasureUnitTypeEnum.TonPerHour, TableFieldDataType.Double));
          }
          // Only t1, t2, P1 and P2 are listed, the channels whose temperature and pressure have
          // archive ids in the constructor.
          for (int i = 1; i <= 2; ++i)
          {
            args.Fields.Add(new TableFieldInfo(MeasureParams["t" + i.ToString()], "t" + i.ToString(), MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
          }
          args.Fields.Add(new TableFieldInfo(MeasureParams["dt"], "dt", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
          for (int i = 1; i <= 2; ++i)
          {
            args.Fields.Add(new TableFieldInfo(MeasureParams["P" + i.ToString()], "P" + i.ToString(), MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
          }
          for (int i = 1; i <= 3; ++i)
          {
            args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V" + i.ToString()], "V" + i.ToString(), MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double), TableIntegratorMaxValue.v900M);
          }
          for (int i = 1; i <= 3; ++i)
          {
            args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M" + i.ToString()], "M" + i.ToString(), MeasureUnitTypeEnum.Ton, TableFieldDataType.Double), TableIntegratorMaxValue.v900M);
          }
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Q"], "Q", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double), TableIntegratorMaxValue.v900M);
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qг"], "Qг", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double), TableIntegratorMaxValue.v900M);
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Ти"], "Ти", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double), TableIntegratorMaxValue.v900M);
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Тн"], "Тн", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double), TableIntegratorMaxValue.v900M);
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Тш"], "Тш", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double), TableIntegratorMaxValue.v900M);
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tmin"], "Tmin", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double), TableIntegratorMaxValue.v900M);
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tmax"], "Tmax", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double), TableIntegratorMaxValue.v900M);
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tdt"], "Tdt", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double), TableIntegratorMaxValue.v900M);
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tэп"], "Tэп", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double), TableIntegratorMaxValue.v900M);
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tф"], "Tф", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double), TableIntegratorMaxValue.v900M);
          for (int i = 1; i <= 3; ++i)
          {
            args.DefineMakeDelta(new TableFieldInfo("СТ" + i.ToString(), MeasureUnitTypeEnum.Hour, TableFieldDataType.Double), TableIntegratorMaxValue.v900M);
          }
          args.DefineEventPair(new TableFieldInfo(MeasureParams["ДС"], "ДС", TableFieldDataType.Int64));
          args.DefineEventPair(new TableFieldInfo(MeasureParams["НС"], "НС", TableFieldDataType.Int64));
          break;
      }
    }


    /// <summary>
    /// Picks a display unit for a field from the device's unit codes. Fields without Settings,
    /// fields in other unit groups, and codes outside 0 to 2 all fall through to null. For example,
    /// Units2 = 2 on a Q field gives MegaWattHour.
    /// </summary>
    public override TableFieldSettings GetTableFieldSettings(TableFieldInfo tableField, EquipSettingsInfo equipSettings)
    {
      if (null != tableField.Settings && MeasureUnitGroupTypeEnum.ThermalEnergy == tableField.Settings.MeasureUnitGroup.Type)
      {
        // Units2 holds the heat unit code whose list values (0 to 2) were defined on UnitCode2 in
        // the constructor.
        switch (equipSettings.Units2)
        {
          case 0:
            return new TableFieldSettings(MeasureUnitTypeEnum.GigaCalorie);
          case 1:
            return new TableFieldSettings(MeasureUnitTypeEnum.GigaJoule);
          case 2:
            return new TableFieldSettings(MeasureUnitTypeEnum.MegaWattHour);
        }
      }
      else if (null != tableField.Settings && MeasureUnitGroupTypeEnum.Pressure == tableField.Settings.MeasureUnitGroup.Type)
      {
        // Units1 is the pressure code. 0, 1 and 2 follow the UnitCode1 list order of кгс/см2, МПа
        // and бар.
        switch (equipSettings.Units1)
        {
          case 0:
            return new TableFieldSettings(MeasureUnitTypeEnum.KiloGramForceSquareCentimeter);
          case 1:
            return new TableFieldSettings(MeasureUnitTypeEnum.MegaPascal);
          case 2:
            return new TableFieldSettings(MeasureUnitTypeEnum.Bar);
        }
      }
      return null;
    }

    /// <summary>
    /// Both status-word groups match the name test and receive one identical table of 26 bits,
    /// numbered 0 to 25. A group whose name starts with neither prefix gets no events.
    /// </summary>
    internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
    {
      if (args.EquipEventGroup.Name.StartsWith("НС") || args.EquipEventGroup.Name.StartsWith("ДС"))
      {
        // Channels are keyed by their Number, giving 1 to 3 from the constructor loop, and ch[n]
        // below relies on those numbers existing. ToDictionary would throw if two channels shared
        // a number.
        var ch = this.MeasureChannels.ToDictionary(it => it.Number);
        // Only some bits get a DefineMeaning that maps them to a common event type. The bits left
        // without one, such as 3 to 7 and 19 to 25, carry only their text.
        args.DefineEquipEvent(0, "Разряд батареи (Uб < 3,2 В)").DefineMeaning(CommonEventTypeEnum.LowBattery_Equip);
        args.DefineEquipEvent(1, "Отсутствие напряжения на разъеме X1 тепловычислителя").DefineMeaning(CommonEventTypeEnum.ExternalPowerLack_Equip);
        args.DefineEquipEvent(2, "Разность температур между подающим и обратным трубопроводами менее трех градусов (dt < 3°C)").DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_DifferenceOfTemperatures_Lo);
        args.DefineEquipEvent(3, "Значение контролируемого параметра, определяемого КУ1 вне диапазона УН1…УВ1");
        args.DefineEquipEvent(4, "Значение контролируемого параметра, определяемого КУ2 вне диапазона УН2…УВ2");
        args.DefineEquipEvent(5, "Значение контролируемого параметра, определяемого КУ3 вне диапазона УН3…УВ3");
        args.DefineEquipEvent(6, "Значение контролируемого параметра, определяемого КУ4 вне диапазона УН4…УВ4");
        args.DefineEquipEvent(7, "Значение контролируемого параметра, определяемого КУ5 вне диапазона УН5…УВ5");
        // Pressure and temperature range bits point at channels 1 and 2 only, which matches the
        // two channels given pressure and temperature ids in the constructor.
        args.DefineEquipEvent(8, "Параметр P1 вне диапазона 0…1,03*ВП1").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Pressure, ch[1]);
        args.DefineEquipEvent(9, "Параметр P2 вне диапазона 0…1,03*ВП2").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Pressure, ch[2]);
        args.DefineEquipEvent(10, "Параметр t1 вне диапазона 0…176 °C").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature, ch[1]);
        args.DefineEquipEvent(11, "Параметр t2 вне диапазона 0…176 °C").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature, ch[2]);
        // Bits 12 to 17 come in pairs per channel: the even bit is the high-flow case and the odd
        // bit the nonzero low-flow case. For example, bit 16 maps to channel 3 high.
        args.DefineEquipEvent(12, "Расход через ВС1 выше верхнего предела диапазона измерений (G1>Gв1)").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, ch[1]);
        args.DefineEquipEvent(13, "Ненулевой расход через ВС1 ниже нижнего предела диапазона измерений (0<G1<Gн1)").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, ch[1]);
        args.DefineEquipEvent(14, "Расход через ВС2 выше верхнего предела диапазона измерений (G2>Gв2)").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, ch[2]);
        args.DefineEquipEvent(15, "Ненулевой расход через ВС2 ниже нижнего предела диапазона измерений (0<G2<Gн2)").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, ch[2]);
        args.DefineEquipEvent(16, "Расход через ВС3 выше верхнего предела диапазона измерений (G3>Gв3)").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, ch[3]);
        args.DefineEquipEvent(17, "Ненулевой расход через ВС3 ниже нижнего предела диапазона измерений (0<G3<Gн3)").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, ch[3]);
        // Bit 18 is the only event linked to two channels at once, ch[1] and ch[2], under the
        // ReverseMoreDirect_Weight meaning.
        args.DefineEquipEvent(18, "Диагностика отрицательного значения разности часовых масс теплоносителя (М1ч–М2ч)<(–НМ)*М1ч").DefineMeaning(CommonEventTypeEnum.ReverseMoreDirect_Weight, ch[1], ch[2]);
        args.DefineEquipEvent(19, "Значение разности часовых масс (М1ч–М2ч) находится в пределах (-НМ)*М1ч <(М1ч–М2ч)< 0");
        args.DefineEquipEvent(20, "Значение разности часовых масс (М1ч–М2ч) находится в пределах 0<(М1ч–М2ч)< НМ*М1ч");
        args.DefineEquipEvent(21, "Некорректное задание температурного графика");
        args.DefineEquipEvent(22, "Температура по обратному трубопроводу выше чем температура по заданному температурному графику");
        // Bits 23 to 25 match the three inputs in channel order. They are defined with text only.
        args.DefineEquipEvent(23, "Сигнал \"длительное состояние замкнуто\" входа ВС1");
        args.DefineEquipEvent(24, "Сигнал \"длительное состояние замкнуто\" входа ВС2");
        args.DefineEquipEvent(25, "Сигнал \"длительное состояние замкнуто\" входа ВС3");
      }
    }
  }
}
