/*
 * Describes one model of metering device to the framework. The constructor registers the device's
 * settings, measured values, a measuring system, four measuring channels and three time-keyed
 * archives (hour, day, month). OnProcessEquipSettingResponses copies device answers into the
 * settings by parameter id, and OnCheckEquipSettings flags what is still missing or unrecognized.
 * OnDefineTable maps raw archive record bytes onto named fields. OnMakePresentRowBegin then fills
 * the hourly volumes from raw input counts multiplied by the pulse-weight settings.
 * OnGetEquipEvents gives each bit of the Err1 status byte a meaning, and
 * OnDefineEquipTypeParamInfos lists the meanings of the heat formula codes.
 */
using DevExpress.Data.Filtering;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace ObvaTo.Data
{
  /// <summary>
  /// Builds on EquipTypeInfo_7KT_Base. Everything it declares is keyed by numeric parameter ids,
  /// and the same ids reappear in the response handler and the table definitions, so they must stay
  /// in step.
  /// </summary>
  public class EquipTypeInfo_7KT_240 : EquipTypeInfo_7KT_Base
  {
    /// <summary>
    /// Order matters: a parameter must be defined before MeasureParams is indexed by its name. For
    /// example, Err1 is defined just before it is looked up to attach its event group.
    /// </summary>
    internal EquipTypeInfo_7KT_240(EquipTypeInfoSettings settings)
      : base(settings)
    {
      // Read-only because the value comes from the device; OnGetVersionGroup accepts only "3"
      // here.
      EquipSettingParam equipSettingParam = DefineSettings(new EquipSettingParam(301001, EquipSettingParamPurposeEnum.All, null, "Version", "Версия архива"));
      equipSettingParam.ReadOnly = true;
      // A list-type setting: the device reports a code, and values maps the codes "11" and "12" to
      // display names. Any other code has no entry in this map.
      EquipSettingParam equipSettingParam2 = DefineSettings(new EquipSettingParam(301003, EquipSettingParamPurposeEnum.All, null, "ExtendedVersion", "Версия прибора", EquipSettingParamValueTypeEnum.List));
      equipSettingParam2.values.Add("11", "7КТ-240-16");
      equipSettingParam2.values.Add("12", "7КТ-240-16а");
      equipSettingParam2.ReadOnly = true;
      // Its response is stored in TempData rather than in the main settings indexer, and
      // OnCheckEquipSettings never tests it.
      DefineSettings(new EquipSettingParam(301002, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));
      // UnitCode1..UnitCode4 are the per-channel multipliers that OnMakePresentRowBegin applies to
      // the hourly input counts. Their ids 301011..301014 also serve as the Уст_L1..Уст_L4
      // parameter ids.
      DefineSettings(new EquipSettingParam(301011, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Вес импульса 1"));
      DefineSettings(new EquipSettingParam(301012, EquipSettingParamPurposeEnum.All, null, "UnitCode2", "Вес импульса 2"));
      DefineSettings(new EquipSettingParam(301013, EquipSettingParamPurposeEnum.All, null, "UnitCode3", "Вес импульса 3"));
      DefineSettings(new EquipSettingParam(301014, EquipSettingParamPurposeEnum.All, null, "UnitCode4", "Вес импульса 4"));
      DefineMeasureParam(new MeasureParam("Time", 301015, CommonParamEnum.DateTime));
      SchemeSystemType = SchemeSystemTypeEnum.SO_GVS_Refill_HVS;
      DefineMeasureParam(new MeasureParam(null, "Tраб", 301016, CommonParamGroupEnum.TimeWork));
      DefineMeasureParam(new MeasureParam(null, "Уст_хв", 301010, CommonParamEnum.TemperatureColdWater));
      // Measuring system 1 owns the status word, idle time, power and energy parameters, so they
      // are not tied to any single channel.
      MeasureSystem measureSystem = new MeasureSystem(1, "ТВ 1");
      DefineMeasureSystem(measureSystem);
      // Unlike most parameters, Err1 is given no numeric id. It takes its values from the archive
      // field of the same name, which DefineEventPair declares in every table.
      DefineMeasureParam(new MeasureParam(measureSystem, "Err1", false, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
      // The bit meanings for this group come from OnGetEquipEvents, which matches any group whose
      // name starts with "Err".
      DefineEquipEventGroup(MeasureParams["Err1"], new EquipEventGroup("Err1", BitNumberStyleEnum.BitNumber));
      DefineMeasureParam(new MeasureParam(measureSystem, "T_НС1", CommonParamGroupEnum.TimeIdle));
      DefineMeasureParam(new MeasureParam(measureSystem, "F1", 301030, CommonParamGroupEnum.ThermalPowerSystem));
      DefineMeasureParam(new MeasureParam(measureSystem, "E1", 301046, CommonParamGroupEnum.ThermalEnergyConsumed));
      MeasureChannelGroup measureChannelGroup = new MeasureChannelGroup();
      DefineMeasureChannelGroup(measureChannelGroup);
      // Each array is indexed with i - 1 inside the loop, so position k holds the id for channel k
      // + 1.
      int[] pulseWeightIds = new int[4] { 301011, 301012, 301013, 301014 };
      int[] temperatureIds = new int[2] { 301024, 301025 };
      int[] expenseVolumeIds = new int[4] { 301026, 301027, 301028, 301029 };
      int[] volumeIds = new int[4] { 301042, 301043, 301044, 301045 };
      int[] weightIds = new int[2] { 301047, 301048 };
      // Trace for i = 3: Q3 gets 301028, V3 gets 301044 and Уст_L3 gets 301013, while M3 and T3
      // are not created. Every channel accepts the same six scheme channel types.
      for (int i = 1; i <= 4; i++)
      {
        MeasureChannel measureChannel = new MeasureChannel(measureChannelGroup, i, $"Канал {i}", null, SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.Refill);
        DefineMeasureChannel(measureChannel);
        DefineMeasureParam(new MeasureParam(measureChannel, "Q" + i, expenseVolumeIds[i - 1], CommonParamEnum.ExpenseVolume));
        DefineMeasureParam(new MeasureParam(measureChannel, "V" + i, volumeIds[i - 1], CommonParamEnum.Volume));
        // The pulse-weight parameter reuses the setting ids 301011..301014 from pulseWeightIds.
        DefineMeasureParam(new MeasureParam(measureChannel, "Уст_L" + i, pulseWeightIds[i - 1]));
        // Mass and temperature exist only on channels 1 and 2. temperatureIds and weightIds hold just two
        // ids, so widening this range would index past their end.
        if (i <= 2)
        {
          DefineMeasureParam(new MeasureParam(measureChannel, "M" + i, weightIds[i - 1], CommonParamEnum.Weight));
          DefineMeasureParam(new MeasureParam(measureChannel, "T" + i, temperatureIds[i - 1], CommonParamEnum.Temperature));
        }
      }
      // The three archive ids must match the cases in OnDefineTable; an id with no case there
      // would get no fields. Each table is time-keyed and has its own archive type and its own
      // value in the final argument.
      DefineTable(new TableInfo(301049, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1488));
      DefineTable(new TableInfo(301050, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 186));
      DefineTable(new TableInfo(301051, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 36));
    }

    /// <summary>
    /// Every response is parsed and only its first value is kept. A response whose ParamId has no
    /// case is parsed and then ignored. An empty list changes nothing.
    /// </summary>
    protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<ObvaTo.Data.Transport.RequestDef> responses)
    {
      foreach (ObvaTo.Data.Transport.RequestDef response in responses)
      {
        ResponseData responseData = ResponseData.Parse(response);
        switch (response.ParamId)
        {
          case 301001:
            esProcessInfo.EquipSettingsInfo["Version"] = responseData.Values[0];
            break;
          case 301003:
            esProcessInfo.EquipSettingsInfo["ExtendedVersion"] = responseData.Values[0];
            break;
          case 301002:
            esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = responseData.Values[0];
            break;
          case 301011:
            esProcessInfo.EquipSettingsInfo["UnitCode1"] = responseData.Values[0];
            break;
          case 301012:
            esProcessInfo.EquipSettingsInfo["UnitCode2"] = responseData.Values[0];
            break;
          case 301013:
            esProcessInfo.EquipSettingsInfo["UnitCode3"] = responseData.Values[0];
            break;
          case 301014:
            esProcessInfo.EquipSettingsInfo["UnitCode4"] = responseData.Values[0];
            break;
        }
      }
    }

    /// <summary>
    /// Starts from Ok and ORs in a flag for every problem found, so several reasons can be reported
    /// at once. For example, Version "3" with UnitCode2 unset gives Ok | NoSettings. Repeating the
    /// same flag inside the loop has no further effect.
    /// </summary>
    protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
    {
      EquipSettingsCheckResultEnum equipSettingsCheckResultEnum = EquipSettingsCheckResultEnum.Ok;
      if (OnGetVersionGroup(equipSettings.Version) == -1)
      {
        equipSettingsCheckResultEnum |= EquipSettingsCheckResultEnum.NoVersion;
      }
      for (int i = 1; i <= 4; i++)
      {
        if (equipSettings["UnitCode" + i] == null)
        {
          equipSettingsCheckResultEnum |= EquipSettingsCheckResultEnum.NoSettings;
        }
      }
      // A missing ExtendedVersion raises the same NoVersion flag as an unrecognized Version, so
      // the result alone cannot tell the two cases apart.
      if (equipSettings["ExtendedVersion"] == null)
      {
        equipSettingsCheckResultEnum |= EquipSettingsCheckResultEnum.NoVersion;
      }
      return equipSettingsCheckResultEnum;
    }

    /// <summary>
    /// Maps a version string to a group index. Only the exact string "3" gives group 0; null,
    /// blank, "3.0" or " 3" all give -1, which OnCheckEquipSettings reports as NoVersion.
    /// </summary>
    protected override int OnGetVersionGroup(string version)
    {
      if (StringHelper.IsNullOrWhiteSpace(version))
      {
        return -1;
      }
      if (version == "3")
      {
        return 0;
      }
      return -1;
    }

    /// <summary>
    /// In each RealDeviceDataType the second number is a byte width and the third a byte offset
    /// within the record. For example, daily V1..V4 sit at offsets 12, 16, 20 and 24, four bytes
    /// apart. Every MeasureParams name used here must have been defined in the constructor.
    /// </summary>
    internal override void OnDefineTable(DefineTableEventArgs args)
    {
      switch (args.Table.ParamId)
      {
        case 301049:
          // The temperatures are signed 2-byte values divided by 100, so a raw 6543 becomes 65.43
          // °C.
          args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 2, 0)));
          args.Fields.Add(new TableFieldInfo(MeasureParams["T1"], "T1", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100.0), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, 2)));
          args.Fields.Add(new TableFieldInfo(MeasureParams["T2"], "T2", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100.0), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, 4)));
          // Each raw ushort input Вход1..Вход4 is followed by a V field with
          // TableFieldDataType.None and no device type. That lack of a device type is what makes
          // OnMakePresentRowBegin compute the V value from the input's number, so an input and its
          // volume must keep matching digits.
          args.DefineMakeTotal(new TableFieldInfo("Вход1", TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 12)));
          args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V1"], "V1", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.None, TableFieldDataType.Double));
          args.DefineMakeTotal(new TableFieldInfo("Вход2", TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 14)));
          args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V2"], "V2", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.None, TableFieldDataType.Double));
          args.DefineMakeTotal(new TableFieldInfo("Вход3", TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 16)));
          args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V3"], "V3", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.None, TableFieldDataType.Double));
          args.DefineMakeTotal(new TableFieldInfo("Вход4", TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 18)));
          args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V4"], "V4", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.None, TableFieldDataType.Double));
          // E1 is read as a float from 3 bytes at offset 20, unlike the 4-byte floats in the daily
          // and monthly tables.
          args.DefineMakeTotal(new TableFieldInfo(MeasureParams["E1"], "E1", MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 3, 20)));
          args.DefineEventPair(new TableFieldInfo(MeasureParams["Err1"], "Err1", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(byte), 1, 26)));
          break;
        // In the daily table the volumes, energy and masses are read directly as 4-byte floats and
        // made into deltas, with float.MaxValue passed as the second argument. Nothing here is
        // derived from pulse counts.
        case 301050:
          args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 2, 0)));
          args.Fields.Add(new TableFieldInfo(MeasureParams["T1"], "T1", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100.0), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, 2)));
          args.Fields.Add(new TableFieldInfo(MeasureParams["T2"], "T2", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100.0), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, 4)));
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V1"], "V1", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 12)), float.MaxValue);
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V2"], "V2", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 16)), float.MaxValue);
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V3"], "V3", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 20)), float.MaxValue);
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V4"], "V4", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 24)), float.MaxValue);
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["E1"], "E1", MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 28)), float.MaxValue);
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M1"], "M1", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 36)), float.MaxValue);
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M2"], "M2", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 40)), float.MaxValue);
          args.DefineEventPair(new TableFieldInfo(MeasureParams["Err1"], "Err1", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(byte), 1, 52)));
          // The idle time is a single byte here but a 2-byte ushort in the monthly table.
          args.DefineMakeTotal(new TableFieldInfo(MeasureParams["T_НС1"], "T_НС1", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double, new RealDeviceDataType(typeof(byte), 1, 54)));
          break;
        // The monthly record is laid out differently: its timestamp sits at offset 16, and byte 0
        // holds a formula number.
        case 301051:
          args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 4, 16)));
          args.Fields.Add(new TableFieldInfo("Номер_формулы", TableFieldDataType.UInt32, TableFieldDataType.None, new RealDeviceDataType(typeof(byte), 1, 0)));
          args.Fields.Add(new TableFieldInfo(MeasureParams["Уст_хв"], "Уст_хв", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 3, 1)));
          // The monthly record carries its own copy of the pulse weights, as 3-byte floats at
          // offsets 4, 7, 10 and 13.
          args.Fields.Add(new TableFieldInfo(MeasureParams["Уст_L1"], "Уст_L1", MeasureUnitTypeEnum.MeterCubicPerImpulse, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 3, 4)));
          args.Fields.Add(new TableFieldInfo(MeasureParams["Уст_L2"], "Уст_L2", MeasureUnitTypeEnum.MeterCubicPerImpulse, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 3, 7)));
          args.Fields.Add(new TableFieldInfo(MeasureParams["Уст_L3"], "Уст_L3", MeasureUnitTypeEnum.MeterCubicPerImpulse, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 3, 10)));
          args.Fields.Add(new TableFieldInfo(MeasureParams["Уст_L4"], "Уст_L4", MeasureUnitTypeEnum.MeterCubicPerImpulse, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 3, 13)));
          // Operating time is a 4-byte uint and uses ZeroValue_UInt32 as its second argument where
          // the float fields use float.MaxValue.
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tраб"], "Tраб", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 20)), ZeroValue_UInt32);
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V1"], "V1", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 24)), float.MaxValue);
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V2"], "V2", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 28)), float.MaxValue);
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V3"], "V3", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 32)), float.MaxValue);
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V4"], "V4", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 36)), float.MaxValue);
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["E1"], "E1", MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 40)), float.MaxValue);
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M1"], "M1", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 48)), float.MaxValue);
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M2"], "M2", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 52)), float.MaxValue);
          args.DefineEventPair(new TableFieldInfo(MeasureParams["Err1"], "Err1", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(byte), 1, 64)));
          args.DefineMakeTotal(new TableFieldInfo(MeasureParams["T_НС1"], "T_НС1", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 66)));
          break;
      }
    }

    /// <summary>
    /// Works only on hourly rows. Daily and monthly volumes come straight from the device bytes and
    /// are left alone.
    /// </summary>
    internal override void OnMakePresentRowBegin(MakePresentRowEventArgs args)
    {
      if (args.Table.ParamId != 301049)
      {
        return;
      }
      // Picks fields with no device type, no StoreNatural, and a name not ending in
      // TotalFieldPostfix. In the hourly definition these are V1..V4, while the total fields made
      // by DefineMakeTotal are skipped by their postfix.
      foreach (PresentField item in from f in args.Fields.Where((KeyValuePair<string, PresentField> f) => f.Value.Field.DataTypeRealDevice == null && f.Value.Field.StoreNatural == null && !f.Value.Field.Name.EndsWith(TotalFieldPostfix))
                                    select f.Value)
      {
        // Takes the first run of digits in the name, so "V3" gives "3". That digit selects both
        // the matching input (Вход3) and the setting UnitCode3.
        string chPostfix = Regex.Match(item.Field.Name, "\\d+").Value;
        // The match uses EndsWith on the digit, which finds the right input only while the input
        // numbers stay single-digit.
        PresentField presentField = args.Fields.Values.Where((PresentField c) => c.Field.Name.StartsWith("Вход")).FirstOrDefault((PresentField c) => c.Field.Name.EndsWith(chPostfix));
        if (presentField != null && presentField.Value != null)
        {
          // Example: Вход3 = 120 and UnitCode3 = "0.01" give V3 = 1.2. If the input is missing or
          // has no value, V is left as it was.
          if (StringHelper.TryStringToDouble(args.EquipSettings["UnitCode" + chPostfix], out double num))
          {
            item.Value = (double)presentField.Value * num;
          }
          else
          {
            // An unparsable or unset pulse weight clears the volume instead of keeping an unscaled
            // count.
            item.Value = null;
          }
        }
      }
    }

    /// <summary>
    /// With the group's BitNumber style, each number given is a bit position in the Err1 value.
    /// Bits 0 to 3 and bit 7 get meanings, and bits 4 to 6 get none.
    /// </summary>
    internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
    {
      if (args.EquipEventGroup.Name.StartsWith("Err"))
      {
        args.DefineEquipEvent(0, "Terr отказ датчика температуры").DefineMeaning(CommonEventTypeEnum.Failure_TemperatureSensor);
        args.DefineEquipEvent(1, "dT < 3°C").DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_DifferenceOfTemperatures_Lo);
        args.DefineEquipEvent(2, "W < min (TMIN)").DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_Volume_Lo);
        args.DefineEquipEvent(3, "W > max (TMAX)").DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_Volume_Hi);
        args.DefineEquipEvent(7, "Нет сетевого питания").DefineMeaning(CommonEventTypeEnum.ExternalPowerLack_Equip);
      }
    }

    /// <summary>
    /// Gives display text to the values of parameter 301009, which is not declared in the
    /// constructor. Only the listed codes have text; 41 is the one code given a single three-term
    /// formula, and any other code gets none.
    /// </summary>
    protected override void OnDefineEquipTypeParamInfos(DefineEquipTypeParamInfosEventArgs args)
    {
      args.Define(301009).DefineValues((1, "Q1=G1(h1-hхв) – G2(h2-hхв)"), (2, "Q1=G1(h1-h2)"), (3, "Q1=G2(h1-h2)"), (5, "Q1=(G1-G2) (h1-hхв)"), (6, "Q1=G1(h1-hхв)"), (11, "Q1=G1(h1-hхв) – G2(h2-hхв); Q2=G3(h3-hхв) – G4(h4-hхв)"), (12, "Q1=G1(h1-h2); Q2=G3(h3-hхв) – G4(h4-hхв)"), (13, "Q1=G2(h1-h2); Q2=G3(h3-hхв) – G4(h4-hхв)"), (15, "Q1=(G1-G2) (h1-hхв); Q2=G3(h3-hхв) – G4(h4-hхв)"), (16, "Q1=G1(h1-hхв); Q2=G3(h3-hхв) – G4(h4-hхв)"), (21, "Q1=G1(h1-hхв) – G2(h2-hхв); Q2=G3(h3-h4)"), (22, "Q1=G1(h1-h2); Q2=G3(h3-h4)"), (23, "Q1=G2(h1-h2); Q2=G3(h3-h4)"), (25, "Q1=(G1-G2) (h1-hхв); Q2=G3(h3-h4)"), (26, "Q1=G1(h1-hхв); Q2=G3(h3-h4)"), (31, "Q1=G1(h1-hхв) – G2(h2-hхв); Q2=G4(h3-h4)"), (32, "Q1=G1(h1-h2); Q2=G4(h3-h4)"), (33, "Q1=G2(h1-h2); Q2=G4(h3-h4)"), (35, "Q1=(G1-G2) (h1-hхв); Q2=G4(h3-h4)"), (36, "Q1=G1(h1-hхв); Q2=G4(h3-h4)"), (51, "Q1=G1(h1-hхв) – G2(h2-hхв); Q2=(G3-G4) (h3-hхв)"), (52, "Q1=G1(h1-h2); Q2=(G3-G4) (h3-hхв)"), (53, "Q1=G2(h1-h2); Q2=(G3-G4) (h3-hхв)"), (55, "Q1=(G1-G2) (h1-hхв); Q2=(G3-G4) (h3-hхв)"), (56, "Q1=G1(h1-hхв); Q2=(G3-G4) (h3-hхв)"), (61, "Q1=G1(h1-hхв) – G2(h2-hхв); Q2=G3(h3-hхв)"), (62, "Q1=G1(h1-h2); Q2=G3(h3-hхв)"), (63, "Q1=G2(h1-h2); Q2=G3(h3-hхв)"), (65, "Q1=(G1-G2) (h1-hхв); Q2=G3(h3-hхв)"), (66, "Q1=G1(h1-hхв); Q2=G3(h3-hхв)"), (41, "Q1=G1*h1-G2*h2-G3*h3"));
    }
  }
}
