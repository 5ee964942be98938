/*
 * Describes one heat-meter model that has two heating systems. The constructor registers the
 * device's readable settings, its measured parameters, two systems with three channels each, the
 * status-word event groups and three time-keyed archive tables. The overrides then store setting
 * responses, map the version string to a group, lay out the fields of an archive record, validate
 * the stored settings and name each status bit. Every step after the constructor finds parameters
 * in MeasureParams by the exact names the constructor built, such as "Q_1" or "ErrorCode_2", so
 * renaming a parameter on one side alone breaks the lookup. The string "236" ties together the
 * Version list, OnGetVersionGroup and OnCheckEquipSettings.
 */
using System;

namespace ObvaTo.Data
{
  /// <summary>ВТЭ-1 П14xМ тип 236.</summary>
  public sealed class EquipTypeInfo_VTE_1_P14XM_236 : EquipTypeInfo_VTE_Base
  {
    /// <summary>
    /// Registration runs in a fixed order. Settings come first, then device-wide parameters, the
    /// shared channel group and the per-system loop. After that come the event groups, which look
    /// up parameters made in the loop, and last the tables. Moving the event-group step above the
    /// loop would make its MeasureParams lookups fail.
    /// </summary>
    internal EquipTypeInfo_VTE_1_P14XM_236(EquipTypeInfoSettings settings)
      : base(settings)
    {
      // The serial number is read as a free string. OnProcessEquipSettingResponses stores it in
      // TempData, not through the settings indexer that it uses for Version and ReportingDay.
      DefineSettings(new EquipSettingParam(165400, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора", EquipSettingParamValueTypeEnum.String));
      // DefineSettings returns the registered parameter, so the chained values.Add fills its list.
      // "236" is the only entry here and also the only string that OnGetVersionGroup maps to a
      // valid group.
      DefineSettings(new EquipSettingParam(165401, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.List))
        .values.Add("236", "ВТЭ-1 П14xМ тип 236");
      // The measure parameter ContractDay below reuses id 165465, so this setting and that
      // measured value share one id. OnCheckEquipSettings requires the stored text to parse as a
      // whole number from 1 to 31.
      DefineSettings(new EquipSettingParam(165465, EquipSettingParamPurposeEnum.All, null, "ReportingDay", "Отчетный день", EquipSettingParamValueTypeEnum.String));
      // Both system-type lists offer the same four codes, "0" to "3". The response handler turns
      // the code that was read into an int with Int32.Parse and stores it in Units1 or Units2.
      var unitCode1 = DefineSettings(new EquipSettingParam(165443, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Тип системы отопления (1-я система)", EquipSettingParamValueTypeEnum.List));
      unitCode1.values.Add("0", "закрытая система расходомер на подаче");
      unitCode1.values.Add("1", "закрытая система расходомер на обратке");
      unitCode1.values.Add("2", "открытая обычная система");
      unitCode1.values.Add("3", "открытая тупиковая");
      // This list matches the first one entry for entry, so a change to the codes must be made in
      // both lists.
      var unitCode2 = DefineSettings(new EquipSettingParam(165444, EquipSettingParamPurposeEnum.All, null, "UnitCode2", "Тип системы отопления (2-я система)", EquipSettingParamValueTypeEnum.List));
      unitCode2.values.Add("0", "закрытая система расходомер на подаче");
      unitCode2.values.Add("1", "закрытая система расходомер на обратке");
      unitCode2.values.Add("2", "открытая обычная система");
      unitCode2.values.Add("3", "открытая тупиковая");
      // The flags are combined with bitwise OR, so the scheme accepts every listed system kind at
      // the same time.
      SchemeSystemType = SchemeSystemTypeEnum.SO | SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.STV;

      //Свойства каналов выбираются в зависимости от номера системы
      var ArrQ = new int[] { 165402, 165403 };
      var ArrtPod = new int[] { 165404, 165406 };
      var ArrtOb = new int[] { 165405, 165407 };
      var ArrtD = new int[] { 165408, 165409 };
      var ArrP1 = new int[] { 165410, 165412 };
      var ArrP2 = new int[] { 165411, 165413 };
      var ArrV1 = new int[] { 165414, 165417 };
      var ArrV2 = new int[] { 165415, 165418 };
      var ArrV3 = new int[] { 165416, 165419 };
      // Each array holds the id for system 1 and then the id for system 2, and the loop reads it
      // with systemId - 1. For example, Q_2 takes ArrQ[1], which is 165403. A third system would
      // need a third element in every array, or the index would throw IndexOutOfRangeException.
      var ArrERROR = new int[] { 165420, 165421 };
      var ArrGv1 = new int[] { 165423, 165426 };
      var ArrGv2 = new int[] { 165424, 165427 };
      var ArrGv3 = new int[] { 165425, 165428 };
      var ArrM1 = new int[] { 165429, 165432 };
      var ArrM2 = new int[] { 165430, 165433 };
      var ArrM3 = new int[] { 165431, 165434 };
      //step1
      DefineMeasureParam(new MeasureParam("Time", 165435, CommonParamEnum.DateTime));
      // These parameters are defined before the loop with no system or channel, so each one exists
      // once for the whole device.
      DefineMeasureParam(new MeasureParam("ContractDay", 165465, CommonParamEnum.ContractDay));
      // The device-wide status word is flagged as binary. Its name, "DeviceErrorCode", must match
      // the event group defined later, the exact name test in OnGetEquipEvents and the event-pair
      // field in OnDefineTable.
      DefineMeasureParam(new MeasureParam("DeviceErrorCode", 165422, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
      // Tnorm gets no id here. OnDefineTable gives it a delta field and a total field, and those
      // are the only places it is tied to record data.
      DefineMeasureParam(new MeasureParam("Tnorm", CommonParamGroupEnum.TimeWork));
      //step2
      DefineMeasureParam(new MeasureParam("TerrorPwr", CommonParamEnum.TimeIdlePowerLack));
      //step3
      //группа каналов
      var group = new MeasureChannelGroup();
      // All six channels share this one group, so channel numbers 1 to 3 appear once in each
      // system inside it.
      DefineMeasureChannelGroup(group);
      //2 системы
      for(var systemId = 1; systemId <= 2; systemId++)
      {
        // The loop runs exactly twice. It names the systems "ТC1" and "ТC2" and adds the suffix _1
        // or _2 to every parameter name, and the lookups in OnDefineTable and the event groups
        // depend on those suffixes.
        var system = new MeasureSystem(systemId, $"ТC{systemId}");
        DefineMeasureSystem(system);
        //step4
        DefineMeasureParam(new MeasureParam(system, "Terror_" + systemId, CommonParamGroupEnum.TimeIdle));
        DefineMeasureParam(new MeasureParam(system, "TerrorMinExp_" + systemId, CommonParamGroupEnum.TimeGLessGmin));
        DefineMeasureParam(new MeasureParam(system, "TerrorMaxExp_" + systemId, CommonParamGroupEnum.TimeGMoreGmax));
        DefineMeasureParam(new MeasureParam(system, "TerrorDeltaT_" + systemId, CommonParamGroupEnum.TimeDeltaTMoreDifferenceTemperatures));
        DefineMeasureParam(new MeasureParam(system, "TerrorRev_" + systemId, CommonParamGroupEnum.TimeReverseMoreDirect));
        // Q is the only system-level parameter with an id, taken from ArrQ by system index.
        // OnDefineTable gives it both a delta field and a total field.
        DefineMeasureParam(new MeasureParam(system, "Q_" + systemId, ArrQ[systemId - 1], CommonParamGroupEnum.ThermalEnergyConsumed));
        DefineMeasureParam(new MeasureParam(system, "QMinExp_" + systemId, CommonParamGroupEnum.ThermalEnergyAtGLessGmin));
        DefineMeasureParam(new MeasureParam(system, "QMaxExp_" + systemId, CommonParamGroupEnum.ThermalEnergyAtGMoreGmax));
        DefineMeasureParam(new MeasureParam(system, "QDeltaT_" + systemId, CommonParamGroupEnum.ThermalEnergyAtDeltaTMoreDifferenceTemperatures));
        // Each system's status word is created inside the loop, so both "ErrorCode_1" and
        // "ErrorCode_2" exist only after the second pass. The event-group step below depends on
        // that.
        DefineMeasureParam(new MeasureParam(system, "ErrorCode_" + systemId, ArrERROR[systemId - 1], true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));

        //канал 1
        var channel1 = new MeasureChannel(group, 1, "Канал 1", system, new[] { SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.Refill, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV });
        // Channel 1 holds its system's flow, volume, mass, tпод and Pпод values, each id picked by
        // systemId - 1. Channels 2 and 3 follow the same pattern with their own arrays.
        DefineMeasureChannel(channel1);
        DefineMeasureParam(new MeasureParam(channel1, "Gv1_" + systemId, ArrGv1[systemId - 1], CommonParamEnum.ExpenseVolume));
        DefineMeasureParam(new MeasureParam(channel1, "V1_" + systemId, ArrV1[systemId - 1], CommonParamEnum.Volume));
        DefineMeasureParam(new MeasureParam(channel1, "M1_" + systemId, ArrM1[systemId - 1],CommonParamEnum.Weight));
        DefineMeasureParam(new MeasureParam(channel1, "tпод_" + systemId, ArrtPod[systemId - 1], CommonParamEnum.Temperature));
        DefineMeasureParam(new MeasureParam(channel1, "Pпод_" + systemId, ArrP1[systemId - 1], CommonParamEnum.Pressure));
        //канал 2
        var channel2 = new MeasureChannel(group, 2, "Канал 2", system, new[] { SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.Refill, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV });
        // Channel 2 uses the tобр and Pобр ids for the same system. This gives each system one
        // pressure pair, which OnDefineTable reads as Pпод and Pобр.
        DefineMeasureChannel(channel2);
        DefineMeasureParam(new MeasureParam(channel2, "Gv2_" + systemId, ArrGv2[systemId - 1], CommonParamEnum.ExpenseVolume));
        DefineMeasureParam(new MeasureParam(channel2, "V2_" + systemId, ArrV2[systemId - 1], CommonParamEnum.Volume));
        DefineMeasureParam(new MeasureParam(channel2, "M2_" + systemId, ArrM2[systemId - 1], CommonParamEnum.Weight));
        DefineMeasureParam(new MeasureParam(channel2, "tобр_" + systemId, ArrtOb[systemId - 1], CommonParamEnum.Temperature));
        DefineMeasureParam(new MeasureParam(channel2, "Pобр_" + systemId, ArrP2[systemId - 1], CommonParamEnum.Pressure));
        //канал 3
        var channel3 = new MeasureChannel(group, 3, "Канал 3", system, new[] { SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.Refill, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV });
        // Channel 3 defines no pressure parameter, so OnDefineTable has no P field for channel 3
        // in either system.
        DefineMeasureChannel(channel3);
        DefineMeasureParam(new MeasureParam(channel3, "Gv3_" + systemId, ArrGv3[systemId - 1], CommonParamEnum.ExpenseVolume));
        DefineMeasureParam(new MeasureParam(channel3, "V3_" + systemId, ArrV3[systemId - 1], CommonParamEnum.Volume));
        DefineMeasureParam(new MeasureParam(channel3, "M3_" + systemId, ArrM3[systemId - 1], CommonParamEnum.Weight));
        DefineMeasureParam(new MeasureParam(channel3, "tдоп_" + systemId, ArrtD[systemId - 1], CommonParamEnum.Temperature));
      }

      //step5 (события)
      DefineEquipEventGroup(MeasureParams["ErrorCode_1"],
        new EquipEventGroup("ErrorCode_1", BitNumberStyleEnum.BitNumber));
      // Each event group is attached to a parameter fetched by name, which is why this step must
      // come after the loop. The group name equals the parameter name, and OnGetEquipEvents
      // branches on that name.
      DefineEquipEventGroup(MeasureParams["ErrorCode_2"],
        new EquipEventGroup("ErrorCode_2", BitNumberStyleEnum.BitNumber));
      DefineEquipEventGroup(MeasureParams["DeviceErrorCode"],
        new EquipEventGroup("DeviceErrorCode", BitNumberStyleEnum.BitNumber));
      //step6 архивы
      DefineTable(new TableInfo(165550, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1440, 0));
      // OnDefineTable handles 165550, 165551 and 165552 in a single case, so the hour, day and
      // month archives all get the identical field list.
      DefineTable(new TableInfo(165551, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 366, 0));
      DefineTable(new TableInfo(165552, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 36, 0));
    }

    /// <summary>
    /// Walks the responses once and dispatches on ParamId. Ids not listed in the switch are
    /// ignored. Every case uses only the first parsed value, rd.Values[0].
    /// </summary>
    protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo,
      System.Collections.Generic.List<Transport.RequestDef> responses)
    {
      foreach(var response in responses)
      {
        // Parsing happens before the switch, so a response is parsed even when its id has no case
        // below.
        var rd = ResponseData.Parse(response);
        // The case ids are the same ones given to DefineSettings in the constructor. A new setting
        // needs a matching case here, or its response is silently dropped.
        switch(response.ParamId)
        {
          case 165400:
          {
            //заводской номер
            esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = rd.Values[0];
            break;
          }
          case 165401:
          {
            //версию прибора
            esProcessInfo.EquipSettingsInfo["Version"] = rd.Values[0];
            break;
          }
          case 165465:
          {
            //отчетный день
            esProcessInfo.EquipSettingsInfo["ReportingDay"] = rd.Values[0];
            break;
          }
          // The first system-type code is stored as a number in Units1, not as text in the
          // indexer. OnCheckEquipSettings, however, checks the entry "UnitCode1" through the
          // indexer.
          case 165443:
          {
            // Int32.Parse throws FormatException on non-numeric text and OverflowException outside
            // the int range, and nothing here catches either one. A list code such as "2" gives
            // Units1 = 2.
            esProcessInfo.EquipSettingsInfo.Units1 = Int32.Parse(rd.Values[0]);
            break;
          }
          case 165444:
          {
            // Works the same way as the first system. The second code goes to Units2, and the same
            // parse exceptions apply.
            esProcessInfo.EquipSettingsInfo.Units2 = Int32.Parse(rd.Values[0]);
            break;
          }
        }
      }
    }

    /// <summary>
    /// Returns 0 for the version "236" and -1 for anything else. OnCheckEquipSettings treats -1 as
    /// "no version".
    /// </summary>
    protected override int OnGetVersionGroup(string version)
    {
      // When StringHelper.IsNullOrWhiteSpace reports true, the method returns -1 before the
      // switch, so a missing version counts as unknown.
      if(StringHelper.IsNullOrWhiteSpace(version))
        return -1;

      // The match is exact and case-sensitive. " 236" with a leading space or "236a" both fall to
      // the default arm and yield -1.
      return version switch
      {
        "236" => 0,
        _ => -1,
      };
    }

    /// <summary>
    /// Adds the fields of one archive record. All three table ids get the same list, and any other
    /// id leaves args untouched. Fields are added as deltas, then running totals, then instant
    /// values, then more totals, and finally event pairs.
    /// </summary>
    internal override void OnDefineTable(DefineTableEventArgs args)
    {
      // Passed as the second argument of DefineMakeDelta for the three UInt16 counters only. The
      // Single counters pass ZeroValue_10_000_000 instead.
      const int tenThousand = 65534;
      switch(args.Table.ParamId)
      {
        case 165550:
        case 165551:
        case 165552:
          //время
          args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(UInt32), 6, 215)));
          // In every numeric field after Time, the second argument of RealDeviceDataType equals
          // the byte size of the type: 2 for UInt16, 4 for Single and 1 for Byte. The third
          // argument continues from the previous field by that size. Tnorm at 5 plus 2 gives
          // Terror_1 at 7, then Terror_2 at 9, then Q_1 at 11 and Q_2 at 15. Inserting or resizing
          // a field shifts every later third argument.
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tnorm"], "Tnorm_итог",
            MeasureUnitTypeEnum.Hour, TableFieldDataType.UInt16, TableFieldDataType.Double,
            new RealDeviceDataType(typeof(UInt16), 2, 5)), tenThousand);
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Terror_1"], "Terror_1_итог",
            MeasureUnitTypeEnum.Hour, TableFieldDataType.UInt16, TableFieldDataType.Double,
            new RealDeviceDataType(typeof(UInt16), 2, 7)), tenThousand);
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Terror_2"], "Terror_2_итог",
            MeasureUnitTypeEnum.Hour, TableFieldDataType.UInt16, TableFieldDataType.Double,
            new RealDeviceDataType(typeof(UInt16), 2, 9)), tenThousand);
          // Energy deltas are read as Single and stored as Double, each 4 bytes wide, so the third
          // argument now grows by 4 per field.
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Q_1"], "Q_1_итог",
            MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Float, TableFieldDataType.Double,
            new RealDeviceDataType(typeof(Single), 4, 11)), ZeroValue_10_000_000);
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Q_2"], "Q_2_итог",
            MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Float, TableFieldDataType.Double,
            new RealDeviceDataType(typeof(Single), 4, 15)), ZeroValue_10_000_000);
          // The volume and mass deltas run through system 1 channels 1 to 3 and then system 2
          // channels 1 to 3. Their third arguments go 19, 23, 27, 31, 35, 39 for volume and 43
          // through 63 for mass.
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V1_1"], "V1_1_итог",
            MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Float, TableFieldDataType.Double,
            new RealDeviceDataType(typeof(Single), 4, 19)), ZeroValue_10_000_000);
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V2_1"], "V2_1_итог",
            MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Float, TableFieldDataType.Double,
            new RealDeviceDataType(typeof(Single), 4, 23)), ZeroValue_10_000_000);
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V3_1"], "V3_1_итог",
            MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Float, TableFieldDataType.Double,
            new RealDeviceDataType(typeof(Single), 4, 27)), ZeroValue_10_000_000);
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V1_2"], "V1_2_итог",
            MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Float, TableFieldDataType.Double,
            new RealDeviceDataType(typeof(Single), 4, 31)), ZeroValue_10_000_000);
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V2_2"], "V2_2_итог",
            MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Float, TableFieldDataType.Double,
            new RealDeviceDataType(typeof(Single), 4, 35)), ZeroValue_10_000_000);
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V3_2"], "V3_2_итог",
            MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Float, TableFieldDataType.Double,
            new RealDeviceDataType(typeof(Single), 4, 39)), ZeroValue_10_000_000);
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M1_1"], "M1_1_итог",
            MeasureUnitTypeEnum.Ton, TableFieldDataType.Float, TableFieldDataType.Double,
            new RealDeviceDataType(typeof(Single), 4, 43)), ZeroValue_10_000_000);
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M2_1"], "M2_1_итог",
            MeasureUnitTypeEnum.Ton, TableFieldDataType.Float, TableFieldDataType.Double,
            new RealDeviceDataType(typeof(Single), 4, 47)), ZeroValue_10_000_000);
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M3_1"], "M3_1_итог",
            MeasureUnitTypeEnum.Ton, TableFieldDataType.Float, TableFieldDataType.Double,
            new RealDeviceDataType(typeof(Single), 4, 51)), ZeroValue_10_000_000);
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M1_2"], "M1_2_итог",
            MeasureUnitTypeEnum.Ton, TableFieldDataType.Float, TableFieldDataType.Double,
            new RealDeviceDataType(typeof(Single), 4, 55)), ZeroValue_10_000_000);
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M2_2"], "M2_2_итог",
            MeasureUnitTypeEnum.Ton, TableFieldDataType.Float, TableFieldDataType.Double,
            new RealDeviceDataType(typeof(Single), 4, 59)), ZeroValue_10_000_000);
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M3_2"], "M3_2_итог",
            MeasureUnitTypeEnum.Ton, TableFieldDataType.Float, TableFieldDataType.Double,
            new RealDeviceDataType(typeof(Single), 4, 63)), ZeroValue_10_000_000);
          //накопленные значения
          args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tnorm"], "Tnorm",
            MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt16, TableFieldDataType.Double,
            new RealDeviceDataType(typeof(UInt16), 2, 67)));
          // The totals repeat the parameters of the delta block in the same order, continuing from
          // 67 after the last delta at 63. As a result, Tnorm, Q, V and M each have both a delta
          // field and a total field in one record.
          args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Q_1"], "Q_1",
            MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Float, TableFieldDataType.Double,
            new RealDeviceDataType(typeof(Single), 4, 69)));
          args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Q_2"], "Q_2",
            MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Float, TableFieldDataType.Double,
            new RealDeviceDataType(typeof(Single), 4, 73)));
          args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V1_1"], "V1_1",
            MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Float, TableFieldDataType.Double,
            new RealDeviceDataType(typeof(Single), 4, 77)));
          args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V2_1"], "V2_1",
            MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Float, TableFieldDataType.Double,
            new RealDeviceDataType(typeof(Single), 4, 81)));
          args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V3_1"], "V3_1",
            MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Float, TableFieldDataType.Double,
            new RealDeviceDataType(typeof(Single), 4, 85)));
          args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V1_2"], "V1_2",
            MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Float, TableFieldDataType.Double,
            new RealDeviceDataType(typeof(Single), 4, 89)));
          args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V2_2"], "V2_2",
            MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Float, TableFieldDataType.Double,
            new RealDeviceDataType(typeof(Single), 4, 93)));
          args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V3_2"], "V3_2",
            MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Float, TableFieldDataType.Double,
            new RealDeviceDataType(typeof(Single), 4, 97)));
          args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M1_1"], "M1_1",
            MeasureUnitTypeEnum.Ton, TableFieldDataType.Float, TableFieldDataType.Double,
            new RealDeviceDataType(typeof(Single), 4, 101)));
          args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M2_1"], "M2_1",
             MeasureUnitTypeEnum.Ton, TableFieldDataType.Float, TableFieldDataType.Double,
             new RealDeviceDataType(typeof(Single), 4, 105)));
          args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M3_1"], "M3_1",
            MeasureUnitTypeEnum.Ton, TableFieldDataType.Float, TableFieldDataType.Double,
             new RealDeviceDataType(typeof(Single), 4, 109)));
          args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M1_2"], "M1_2",
            MeasureUnitTypeEnum.Ton, TableFieldDataType.Float, TableFieldDataType.Double,
             new RealDeviceDataType(typeof(Single), 4, 113)));
          args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M2_2"], "M2_2",
            MeasureUnitTypeEnum.Ton, TableFieldDataType.Float, TableFieldDataType.Double,
             new RealDeviceDataType(typeof(Single), 4, 117)));
          args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M3_2"], "M3_2",
            MeasureUnitTypeEnum.Ton, TableFieldDataType.Float, TableFieldDataType.Double,
             new RealDeviceDataType(typeof(Single), 4, 121)));
          //не накапливаются (на последний момент)
          args.Fields.Add(new TableFieldInfo(MeasureParams["tпод_1"], "tпод_1", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 125)));
          // Temperatures and pressures are added straight to Fields, with no delta or total
          // helper. The system 1 and system 2 values alternate, from 125 through 161, in steps of
          // 4.
          args.Fields.Add(new TableFieldInfo(MeasureParams["tобр_1"], "tобр_1", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 129)));
          args.Fields.Add(new TableFieldInfo(MeasureParams["tпод_2"], "tпод_2", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 133)));
          args.Fields.Add(new TableFieldInfo(MeasureParams["tобр_2"], "tобр_2", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 137)));
          args.Fields.Add(new TableFieldInfo(MeasureParams["tдоп_1"], "tдоп_1", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 141)));
          args.Fields.Add(new TableFieldInfo(MeasureParams["tдоп_2"], "tдоп_2", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 145)));
          args.Fields.Add(new TableFieldInfo(MeasureParams["Pпод_1"], "Pпод_1", MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 149)));
          args.Fields.Add(new TableFieldInfo(MeasureParams["Pобр_1"], "Pобр_1", MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 153)));
          args.Fields.Add(new TableFieldInfo(MeasureParams["Pпод_2"], "Pпод_2", MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 157)));
          args.Fields.Add(new TableFieldInfo(MeasureParams["Pобр_2"], "Pобр_2", MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 161)));
          //остальные отложенные
          args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Terror_1"], "Terror_1",
            MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt16, TableFieldDataType.Double,
            new RealDeviceDataType(typeof(UInt16), 2, 165)));
          // The remaining counters come in pairs for systems 1 and 2, alternating 2-byte times and
          // 4-byte energies. TerrorPwr at 205 is the only device-wide counter in this block.
          args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Terror_2"], "Terror_2",
            MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt16, TableFieldDataType.Double,
            new RealDeviceDataType(typeof(UInt16), 2, 167)));
          args.DefineMakeTotal(new TableFieldInfo(MeasureParams["TerrorMinExp_1"], "TerrorMinExp_1",
            MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt16, TableFieldDataType.Double,
            new RealDeviceDataType(typeof(UInt16), 2, 169)));
          args.DefineMakeTotal(new TableFieldInfo(MeasureParams["TerrorMinExp_2"], "TerrorMinExp_2",
            MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt16, TableFieldDataType.Double,
            new RealDeviceDataType(typeof(UInt16), 2, 171)));
          args.DefineMakeTotal(new TableFieldInfo(MeasureParams["QMinExp_1"], "QMinExp_1",
            MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Float, TableFieldDataType.Double,
            new RealDeviceDataType(typeof(Single), 4, 173)));
          args.DefineMakeTotal(new TableFieldInfo(MeasureParams["QMinExp_2"], "QMinExp_2",
            MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Float, TableFieldDataType.Double,
            new RealDeviceDataType(typeof(Single), 4, 177)));
          args.DefineMakeTotal(new TableFieldInfo(MeasureParams["TerrorMaxExp_1"], "TerrorMaxExp_1",
            MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt16, TableFieldDataType.Double,
            new RealDeviceDataType(typeof(UInt16), 2, 181)));
          args.DefineMakeTotal(new TableFieldInfo(MeasureParams["TerrorMaxExp_2"], "TerrorMaxExp_2",
            MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt16, TableFieldDataType.Double,
            new RealDeviceDataType(typeof(UInt16), 2, 183)));
          args.DefineMakeTotal(new TableFieldInfo(MeasureParams["QMaxExp_1"], "QMaxExp_1",
            MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Float, TableFieldDataType.Double,
            new RealDeviceDataType(typeof(Single), 4, 185)));
          args.DefineMakeTotal(new TableFieldInfo(MeasureParams["QMaxExp_2"], "QMaxExp_2",
            MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Float, TableFieldDataType.Double,
            new RealDeviceDataType(typeof(Single), 4, 189)));
          args.DefineMakeTotal(new TableFieldInfo(MeasureParams["TerrorDeltaT_1"], "TerrorDeltaT_1",
            MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt16, TableFieldDataType.Double,
            new RealDeviceDataType(typeof(UInt16), 2, 193)));
          args.DefineMakeTotal(new TableFieldInfo(MeasureParams["TerrorDeltaT_2"], "TerrorDeltaT_2",
            MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt16, TableFieldDataType.Double,
            new RealDeviceDataType(typeof(UInt16), 2, 195)));
          args.DefineMakeTotal(new TableFieldInfo(MeasureParams["QDeltaT_1"], "QDeltaT_1",
            MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Float, TableFieldDataType.Double,
            new RealDeviceDataType(typeof(Single), 4, 197)));
          args.DefineMakeTotal(new TableFieldInfo(MeasureParams["QDeltaT_2"], "QDeltaT_2",
            MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Float, TableFieldDataType.Double,
            new RealDeviceDataType(typeof(Single), 4, 201)));
          // TerrorPwr is the device-level parameter from step 2. It sits between the deviation
          // counters and TerrorRev in the field order.
          args.DefineMakeTotal(new TableFieldInfo(MeasureParams["TerrorPwr"], "TerrorPwr",
            MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt16, TableFieldDataType.Double,
            new RealDeviceDataType(typeof(UInt16), 2, 205)));
          args.DefineMakeTotal(new TableFieldInfo(MeasureParams["TerrorRev_1"], "TerrorRev_1",
            MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt16, TableFieldDataType.Double,
            new RealDeviceDataType(typeof(UInt16), 2, 207)));
          args.DefineMakeTotal(new TableFieldInfo(MeasureParams["TerrorRev_2"], "TerrorRev_2",
            MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt16, TableFieldDataType.Double,
            new RealDeviceDataType(typeof(UInt16), 2, 209)));
          //события
          args.DefineEventPair(new TableFieldInfo(MeasureParams["ErrorCode_1"], "ErrorCode_1",
            TableFieldDataType.Byte, new RealDeviceDataType(typeof(Byte), 1, 211)));
          // Each status word is a single byte, at 211, 212 and 213. Each is defined as an event
          // pair through the same parameter that carries its event group from the constructor.
          args.DefineEventPair(new TableFieldInfo(MeasureParams["ErrorCode_2"], "ErrorCode_2",
            TableFieldDataType.Byte, new RealDeviceDataType(typeof(Byte), 1, 212)));
          args.DefineEventPair(new TableFieldInfo(MeasureParams["DeviceErrorCode"], "DeviceErrorCode",
            TableFieldDataType.Byte, new RealDeviceDataType(typeof(Byte), 1, 213)));
          // All three table ids reach this one break, so none of them gets any further fields
          // after the event pairs.
          break;
      }
    }

    /// <summary>
    /// Builds a flag set. It starts at Ok and ORs in each problem it finds, so one call can report
    /// NoVersion and NoSettings together.
    /// </summary>
    protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings,
      EquipSettingsCheckReasonEnum checkReason)
    {
      var result = EquipSettingsCheckResultEnum.Ok;
      // Reuses OnGetVersionGroup, so any version other than exactly "236" sets NoVersion.
      if(OnGetVersionGroup(equipSettings.Version) == -1)
        result |= EquipSettingsCheckResultEnum.NoVersion;

      var reporting = equipSettings["ReportingDay"];
      // The || chain stops at the first true test, so reportingDay is compared only after TryParse
      // succeeds. For example, "15" passes, while "0", "32" and "abc" each set NoSettings.
      if(VspCommonHelper.IsNullOrDefaultValue(reporting) || !Int32.TryParse(reporting, out var reportingDay) || (reportingDay < 1) ||(reportingDay > 31))
        result |= EquipSettingsCheckResultEnum.NoSettings;

      // Only the presence of the two system-type codes is checked here. A missing code in either
      // system adds NoSettings, whatever the reporting day's result was.
      if(equipSettings["UnitCode1"]== null|| equipSettings["UnitCode2"] == null)
        result |= EquipSettingsCheckResultEnum.NoSettings;
      return result;
    }

    /// <summary>
    /// Runs once for each event group and names the bits of whichever group it is given. The two
    /// tests below are independent, so a group matching neither gets no events.
    /// </summary>
    internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
    {
      // StartsWith matches "ErrorCode_1" and "ErrorCode_2" but not "DeviceErrorCode", so both
      // system groups receive the same bit names 0 to 7.
      if(args.EquipEventGroup.Name.StartsWith("ErrorCode"))
      {
        // Bit numbers 0 to 7 cover all eight bits of the one-byte ErrorCode fields that
        // OnDefineTable reads.
        args.DefineEquipEvent(0, "Отсутствие расхода по счетчику воды");
        args.DefineEquipEvent(1, "Температура первого или второго термопреобразователя меньше 0 или больше 150 С");
        args.DefineEquipEvent(2, "Температура первого термометра ниже, чем температура второго");
        args.DefineEquipEvent(3, "Некорректное значение тепловой энергии в открытой системе");
        args.DefineEquipEvent(4, "Расход теплоносителя выходит за предел минимального значения");
        args.DefineEquipEvent(5, "Расход теплоносителя выходит за предел максимального значения");
        args.DefineEquipEvent(6, "Разница температур ниже нормированного значения");
        args.DefineEquipEvent(7, "Обратное движение теплоносителя в обратном трубопроводе");
      }
      // This is an exact name test, so it catches only the device-wide group created from the
      // "DeviceErrorCode" parameter.
      if(args.EquipEventGroup.Name == "DeviceErrorCode")
      {
        // Only bits 0 to 4 of the device byte are named. Bits 5 to 7 get no event in this group.
        args.DefineEquipEvent(0, "Ошибка АЦП");
        args.DefineEquipEvent(1, "Ошибка записи архива");
        args.DefineEquipEvent(2, "Напряжене батареи питания меньше минимально допустимого значения");
        args.DefineEquipEvent(3, "Счетчик часов наработки превысил 4,5 года (необходимо заменить батарейку)");
        args.DefineEquipEvent(4, "Отсутствие напряжения питания внешнего расходомера");
      }
    }

  }
}
