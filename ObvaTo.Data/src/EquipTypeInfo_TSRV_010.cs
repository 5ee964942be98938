/*
 * Describes a TSRV-010 heat meter to the framework and turns its raw readings into report rows.
 * The constructor registers device settings, measuring systems, channels, status-word event groups
 * and three time-keyed archive tables. OnDefineTable lays out the archive columns, and the
 * settings hooks check and fill in settings read from the device. Two row hooks then adjust each
 * archive row using those settings. OnMakePresentRowBegin uses the unit codes and the version
 * group, and OnMakePresentRowEnd uses the mode code. Most of the work happens in the constructor,
 * because later members look up measure params, channels and tables by the names and ids it
 * registers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
  /// <summary>
  /// Теплосчётчик TCPV-010.
  /// </summary>
  public sealed class EquipTypeInfo_TSRV_010 : EquipTypeInfoGallezaBitbus
  {
    /// <summary>
    /// Order matters here: OnDefineTable, OnMakePresentRowBegin and the event-group lines below
    /// look up params by name, and the month table looks up the day table by id, so each must be
    /// defined before it is referenced.
    /// </summary>
    internal EquipTypeInfo_TSRV_010(EquipTypeInfoSettings settings)
      : base(settings)
    {
      this.Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;
      this.DriverFileName = "Tsrv010.dll";
      this.SetConnectionGroupType(ConnectionGroupTypeEnum.ASDV, ConnectionTypeCaseEnum.All);

      #region EquipSettingParams: Общие для изменения.
      {
        {
          // The keys are full version strings. OnProcessEquipSettingResponses stores the device
          // reply under "Version", and OnGetVersionGroup maps it to groups 0 to 3, which pick how
          // the row hook fills work and alarm times.
          var es = this.DefineSettings(new EquipSettingParam(20225, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.List));
          es.values.Add("ВЗЛЁТ ТСР 24.12.20.06", "с 24.12.20.06 по 24.12.38.06 без 24.12.29.06");

          es.values.Add("ВЗЛЁТ ТСР 24.12.40.08", "с 24.12.40.08 по 24.12.44.08");
          es.values.Add("ВЗЛЁТ ТСР 20.01.00.00", "с 20.01.__.__ по 20.11.01.08, где __-две цифры");
          es.values.Add("ВЗЛЁТ ТСР 20.11.05.09", "с 20.11.05.09 и выше");
        }

        // The serial number is given an explicit ReadOrder of 10. Its reply is kept in TempData
        // rather than in the main settings.
        this.DefineSettings(new EquipSettingParam(20226, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора")).ReadOrder = 10;
        {
          // These five unit settings (ids 20235 to 20239) land at settings indices 1 to 5, one per
          // channel. Key "3" (tonnes) is the only one that keeps a channel's value as mass. Any
          // other key moves it to volume in OnMakePresentRowBegin.
          var es = this.DefineSettings(new EquipSettingParam(20235, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Единицы измерения объема и расхода канал 1", EquipSettingParamValueTypeEnum.List));
          es.values.Add("1", "л, л/мин");
          es.values.Add("2", "м3, м3/час");
          es.values.Add("3", "т, т/час");
        }
        {
          var es = this.DefineSettings(new EquipSettingParam(20236, EquipSettingParamPurposeEnum.All, null, "UnitCode2", "Единицы измерения объема и расхода канал 2", EquipSettingParamValueTypeEnum.List));
          es.values.Add("1", "л, л/мин");
          es.values.Add("2", "м3, м3/час");
          es.values.Add("3", "т, т/час");
        }
        {
          var es = this.DefineSettings(new EquipSettingParam(20237, EquipSettingParamPurposeEnum.All, null, "UnitCode3", "Единицы измерения объема и расхода канал 3", EquipSettingParamValueTypeEnum.List));
          es.values.Add("1", "л, л/мин");
          es.values.Add("2", "м3, м3/час");
          es.values.Add("3", "т, т/час");
        }
        {
          var es = this.DefineSettings(new EquipSettingParam(20238, EquipSettingParamPurposeEnum.All, null, "UnitCode4", "Единицы измерения объема и расхода канал 4", EquipSettingParamValueTypeEnum.List));
          es.values.Add("1", "л, л/мин");
          es.values.Add("2", "м3, м3/час");
          es.values.Add("3", "т, т/час");
        }
        {
          var es = this.DefineSettings(new EquipSettingParam(20239, EquipSettingParamPurposeEnum.All, null, "UnitCode5", "Единицы измерения объема и расхода канал 5", EquipSettingParamValueTypeEnum.List));
          es.values.Add("1", "л, л/мин");
          es.values.Add("2", "м3, м3/час");
          es.values.Add("3", "т, т/час");
        }
        {
          // These heat-unit settings (ids 20245 to 20247) are stored at settings indices 6 to 8.
          // OnCheckEquipSettings treats a negative value at any of indices 1 to 8 as missing
          // settings.
          var es = this.DefineSettings(new EquipSettingParam(20245, EquipSettingParamPurposeEnum.All, null, "UnitCode6", "Единицы измерения тепла и мощности канал 1", EquipSettingParamValueTypeEnum.List));
          es.values.Add("1", "ГДж, ГДж/час");
          es.values.Add("2", "МВт*ч, МВт");
          es.values.Add("3", "Гкал, Гкал/час");
        }
        {
          var es = this.DefineSettings(new EquipSettingParam(20246, EquipSettingParamPurposeEnum.All, null, "UnitCode7", "Единицы измерения тепла и мощности канал 2", EquipSettingParamValueTypeEnum.List));
          es.values.Add("1", "ГДж, ГДж/час");
          es.values.Add("2", "МВт*ч, МВт");
          es.values.Add("3", "Гкал, Гкал/час");
        }
        {
          var es = this.DefineSettings(new EquipSettingParam(20247, EquipSettingParamPurposeEnum.All, null, "UnitCode8", "Единицы измерения тепла и мощности канал 3", EquipSettingParamValueTypeEnum.List));
          es.values.Add("1", "ГДж, ГДж/час");
          es.values.Add("2", "МВт*ч, МВт");
          es.values.Add("3", "Гкал, Гкал/час");
        }
        {
          // Keys are numeric mode codes and values are display names, sorted by value.
          // OnProcessEquipSettingResponses converts a name reply back into its key, and
          // OnMakePresentRowEnd parses the key as an int to choose how W3 is derived.
          var es = this.DefineSettings(new EquipSettingParam(20262, EquipSettingParamPurposeEnum.All, null, nameof(EquipSettingsInfo.Mode), "Режим работы", EquipSettingParamValueTypeEnum.List));
          es.ValuesOrder = EquipSettingValueOrder.ByValue;
          es.values.Add("3", "Реж.A-0");
          es.values.Add("19", "Реж.A-1");
          es.values.Add("35", "Реж.A-2");
          es.values.Add("51", "Реж.A-3");
          es.values.Add("67", "Реж.A-4");
          es.values.Add("83", "Реж.A-5");
          es.values.Add("99", "Реж.A-6");

          es.values.Add("1", "Реж.Б-0");
          es.values.Add("17", "Реж.Б-1");
          es.values.Add("33", "Реж.Б-2");
          es.values.Add("49", "Реж.Б-3");
          es.values.Add("65", "Реж.Б-4");
          es.values.Add("81", "Реж.Б-5");

          es.values.Add("2", "Реж.В-0");
          es.values.Add("18", "Реж.В-1");
          es.values.Add("34", "Реж.В-2");
          es.values.Add("113", "Реж.В-6");
          es.values.Add("114", "Реж.В-7");

          es.values.Add("4", "Расх.1");
          es.values.Add("5", "Расх.2");
          es.values.Add("6", "Расход");
        }
        {
          // This hidden, read-only adapter setting has id 0 and takes the next free read order
          // instead of a fixed one.
          var es = this.DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.Adapter, null, "NotUsed", "Дополнительные единицы измерения (не используется)", EquipSettingParamValueTypeEnum.String));
          es.ReadOrder = EquipSettings.GetNextReadOrder();
          es.ReadOnly = true;
          es.Visible = false;
        }
      }
      #endregion EquipSettingParams

      this.SchemeSystemType = SchemeSystemTypeEnum.SO | SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.SV | SchemeSystemTypeEnum.STV;

      #region static int[] ...
      // Each array is indexed by channel number minus one. The temperature and pressure arrays
      // hold 0 at index 2 because channel 3 gets no t or P params and never reads those slots.
      int[] iaP = new int[] { 20200, 20201, 20202, 20203, 20204 };
      int[] iatb = new int[] { 20210, 20211, 0, 20212, 20213 };
      int[] iaP_i = new int[] { 20253, 20254, 0, 20256, 20257 };
      int[] iaQF = new int[] { 20205, 20206, 20207, 20208, 20209 };
      #endregion

      #region MeasureParams
      this.DefineMeasureParam(new MeasureParam("Time", 20224, CommonParamEnum.DateTime));
      this.DefineMeasureParam(new MeasureParam("Pхв", 20255, CommonParamEnum.PressureColdWater, CommonParamEnum.SetDataPressureColdWater));
      this.DefineMeasureParam(new MeasureParam("tхв", 20214, CommonParamEnum.TemperatureColdWater, CommonParamEnum.SetDataTemperatureColdWater));

      // Both status words are decoded as bit strings with the low bit at the left. The event
      // groups defined later attach to them by these names.
      this.DefineMeasureParam(new MeasureParam("НС", 20220, true, StatusWordFormatEnum.BitStringLowAtLeft, CommonParamEnum.StatusWord));
      this.DefineMeasureParam(new MeasureParam("Ошибки", 20219, true, StatusWordFormatEnum.BitStringLowAtLeft, CommonParamEnum.StatusWord));
      // TНС supplies both alarm times for version group 2.
      this.DefineMeasureParam(new MeasureParam("TНС", 20222)); //время неиспр.изм. т,минут
      // For version groups 0 and 1, Tвр1 and Tвр2 supply both systems' work and alarm times.
      this.DefineMeasureParam(new MeasureParam("Tвр1", 20221)); //Время работы в тек. неделе
      this.DefineMeasureParam(new MeasureParam("Tвр2", 20222)); // Время аварии в тек.неделе

      // W3 has no register id. OnMakePresentRowEnd computes it from W1 and W2 according to the
      // mode.
      this.DefineMeasureParam(new MeasureParam("W3", CommonParamGroupEnum.ThermalEnergyConsumed));

      #region MeasureSystems
      // Two measuring systems, ТС1 and ТС2. Each gets its own W param and its own pair of week
      // timers.
      for (int i = 1; i <= 2; i++)
      {
        var measureSystem = new MeasureSystem(i, $"ТС{i}");
        this.DefineMeasureSystem(measureSystem);

        this.DefineMeasureParam(new MeasureParam(measureSystem, "W" + i, CommonParamGroupEnum.ThermalEnergyConsumed));

        if (i == 1)
        {
          // Version group 3 reads work and alarm time per system: Tвр3/Tвр4 for system 1 and
          // Tвр5/Tвр6 for system 2.
          DefineMeasureParam(new MeasureParam(measureSystem, "Tвр3")); //Время работы трубопровода 1 в тек.неделе
          DefineMeasureParam(new MeasureParam(measureSystem, "Tвр4")); //Время аварии трубопровода 1 в тек.неделе
        }
        else
        {
          DefineMeasureParam(new MeasureParam(measureSystem, "Tвр5"));
          DefineMeasureParam(new MeasureParam(measureSystem, "Tвр6"));
        }

        // These carry no register id and no system. The row hook copies a device timer into them
        // according to the version group.
        DefineMeasureParam(new MeasureParam("ВремяРаботы" + i, CommonParamGroupEnum.TimeWork));
        DefineMeasureParam(new MeasureParam("ВремяАварий" + i, CommonParamGroupEnum.TimeIdle));
      }
      #endregion

      #region MeasureChannels, Flow... having and not having MeasureParamKind.Archive
      // All four real channels share group 1, which is flagged to allow different channels.
      var mcg = new MeasureChannelGroup(1, MeasureChannelGroupFlagsEnum.AllowDifferentChannels);
      this.DefineMeasureChannelGroup(mcg);

      // Only channels 1, 2, 4 and 5 become MeasureChannel objects with scheme roles. Channel 3
      // only gets loose params.
      for (int i = 1; i <= 5; i++)
      {
        if (i != 3)
        {
          var measureChanel = new MeasureChannel(mcg, i, $"Канал {i}", SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.SO_out_rev, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.Refill, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV);
          this.DefineMeasureChannel(measureChanel);

          // m and V read the same register id. The channel's unit setting later decides which of
          // the two keeps the value.
          this.DefineMeasureParam(new MeasureParam(measureChanel, "m" + i, iaP[i - 1], CommonParamEnum.Weight));
          this.DefineMeasureParam(new MeasureParam(measureChanel, "V" + i, iaP[i - 1], CommonParamEnum.Volume));
          this.DefineMeasureParam(new MeasureParam(measureChanel, "t" + i, iatb[i - 1], CommonParamEnum.Temperature));
          this.DefineMeasureParam(new MeasureParam(measureChanel, "P" + i, iaP_i[i - 1], CommonParamEnum.Pressure));
          this.DefineMeasureParam(new MeasureParam(measureChanel, "QF" + i, iaQF[i - 1], CommonParamEnum.ExpenseWeight, CommonParamEnum.ExpenseVolume));
        }
        else
        {
          // Channel 3 params are not bound to any channel and have no temperature or pressure. The
          // archive tables include none of them.
          this.DefineMeasureParam(new MeasureParam("m" + i, iaP[i - 1], CommonParamEnum.Weight));
          this.DefineMeasureParam(new MeasureParam("V" + i, iaP[i - 1], CommonParamEnum.Volume));
          this.DefineMeasureParam(new MeasureParam("QF" + i, iaQF[i - 1], CommonParamEnum.ExpenseWeight, CommonParamEnum.ExpenseVolume));
        }
      }
      #endregion MeasureChannels

      #region Fill EquipEventGroups
      // Bit meanings for these two groups are supplied by OnGetEquipEvents, which tells them apart
      // by name prefix.
      this.DefineEquipEventGroup(this.MeasureParams["НС"], new EquipEventGroup("НС", BitNumberStyleEnum.BitNumber));
      this.DefineEquipEventGroup(this.MeasureParams["Ошибки"], new EquipEventGroup("Ошибки", BitNumberStyleEnum.BitNumber));
      #endregion Fill

      this.DefineTable(new TableInfo(20268, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1428, 42));
      this.DefineTable(new TableInfo(20269, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 60, 40));
      // The month table takes the day table as an extra argument, so 20269 must be defined on the
      // line above or the lookup fails.
      this.DefineTable(new TableInfo(20270, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 24, 40), this.Tables[20269]);
      #endregion EquipParams, EquipSettingParams, MeasureParams, Tables

      this.VersionAlgorithm = EquipTypeCategoryEnum.BitBus;
      this.VersionPositions = new int[] { 255, 0 };
      this.SerialNumberAlgorithm = EquipTypeCategoryEnum.BitBus;
      this.SerialNumberPositions = new int[] { 255, 10 };
    }

    /// <summary>
    /// Примечания для групп по версиям:
    /// ВЗЛЁТ ТСР 24.12.20.06 - ВЗЛЁТ ТСР 24.12.38.06 без 24.12.29.06 (группа 0)
    /// ВЗЛЁТ ТСР 24.12.40.08 - ВЗЛЁТ ТСР 24.12.44.08 (группа 1)
    /// ВЗЛЁТ ТСР 20.01.__.__ - ВЗЛЁТ ТСР 20.11.01.08 (группа 2)
    /// ВЗЛЁТ ТСР 20.11.05.09 - существует по сей день. (группа 3)
    /// </summary>
    /// <returns>Номер группы (0,1,2,3)</returns>
    protected override int OnGetVersionGroup(string version)
    {
      // Matches on the parts returned by GetVersionParts. A first part of 24 splits only on the
      // fourth part: 6 gives group 0, anything else gives group 1. Otherwise the second and third
      // parts are compared with 11.2. For parts 24, 12, 40, 8 the result is group 1. For 20, 11,
      // 1, 8 it is group 2 (11 and 1 < 2). For 20, 11, 5, 9 it is group 3. A null parse gives -1,
      // which is reported as NoVersion.
      var parts = EquipTypeInfo.GetVersionParts(version, 2, 4);
      if (parts != null)
      {
        if (parts[0] == 24)
        {
          if (parts[3] == 6)
            return 0;
          else
            return 1;
        }
        else
        {
          if (parts[1] < 11)
            return 2;
          else if (parts[1] == 11)
          {
            if (parts[2] < 2)
              return 2;
            else
              return 3;
          }
          else
            return 3;
        }
      }
      else
        return -1;
    }

    /// <summary>
    /// This device type reports 2 as its first stage regardless of settings.
    /// </summary>
    public override int GetFirstStage()
    {
      return 2;
    }


    internal override void OnDefineTable(DefineTableEventArgs args)
    {
      // The hourly, daily and monthly tables all get the same columns. The only difference is that
      // the hourly table also records the НС status word. Channel 3 values are left out.
      var paramId = args.Table.ParamId;
      switch (paramId)
      {
        case 20268:
        case 20269:
        case 20270:
          args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
          // Counters such as energy, mass, volume and timers are archived as deltas, each with its
          // own zero value passed to DefineMakeDelta.
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["W1"], "W1", MeasureUnitTypeEnum.MegaJoule, TableFieldDataType.Double), ZeroValue_1_000_000_000);
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["W2"], "W2", MeasureUnitTypeEnum.MegaJoule, TableFieldDataType.Double), ZeroValue_1_000_000_000);
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["m1"], "m1", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double), ZeroValue_1_000_000);
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["m2"], "m2", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double), ZeroValue_1_000_000);
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["m4"], "m4", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double), ZeroValue_1_000_000);
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["m5"], "m5", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double), ZeroValue_1_000_000);
          // Most V, W3 and work/alarm time fields are declared with None before Double. These are
          // the fields the row hooks fill, from m, from W1/W2 or from the Tвр/TНС timers.
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V1"], "V1", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_1_000_000);
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V2"], "V2", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_1_000_000);
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V4"], "V4", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_1_000_000);
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V5"], "V5", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_1_000_000);
          // Temperatures are divided by 100, so a stored 6534 becomes 65.34 °C.
          args.Fields.Add(new TableFieldInfo(MeasureParams["t1"], "t1", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Double));
          args.Fields.Add(new TableFieldInfo(MeasureParams["t2"], "t2", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Double));
          args.Fields.Add(new TableFieldInfo(MeasureParams["t4"], "t4", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Double));
          args.Fields.Add(new TableFieldInfo(MeasureParams["t5"], "t5", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Double));
          // Only the hourly table 20268 gets the status-word event pair.
          if (args.Table.ParamId == 20268)
            args.DefineEventPair(new TableFieldInfo(MeasureParams["НС"], "НС", TableFieldDataType.UInt32));

          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["TНС"], "TНС", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double), ZeroValue_1_000_000_000);
          args.Fields.Add(new TableFieldInfo(MeasureParams["P1"], "P1", MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Double));
          args.Fields.Add(new TableFieldInfo(MeasureParams["P2"], "P2", MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Double));
          args.Fields.Add(new TableFieldInfo(MeasureParams["P4"], "P4", MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Double));
          args.Fields.Add(new TableFieldInfo(MeasureParams["P5"], "P5", MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Double));
          // Covers Tвр1 to Tвр6, so all six names must exist, from the global params and from both
          // measuring systems.
          for (int tb = 1; tb <= 6; tb++)
            args.DefineMakeDelta(new TableFieldInfo(MeasureParams[$"Tвр{tb}"], $"Tвр{tb}", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double), ZeroValue_1_000_000_000);
          // W3 is totalled rather than taken as a delta, because it is derived per row after the
          // deltas of W1 and W2.
          args.DefineMakeTotal(new TableFieldInfo(MeasureParams["W3"], "W3", MeasureUnitTypeEnum.MegaJoule, TableFieldDataType.None, TableFieldDataType.Double));
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["ВремяРаботы1"], "ВремяРаботы1", MeasureUnitTypeEnum.Minute, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_1_000_000_000);
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["ВремяРаботы2"], "ВремяРаботы2", MeasureUnitTypeEnum.Minute, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_1_000_000_000);
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["ВремяАварий1"], "ВремяАварий1", MeasureUnitTypeEnum.Minute, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_1_000_000_000);
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["ВремяАварий2"], "ВремяАварий2", MeasureUnitTypeEnum.Minute, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_1_000_000_000);
          break;
      }
    }

    protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
    {
      // Flags accumulate with OR, so a single call can report both NoVersion and NoSettings.
      EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;
      if (this.OnGetVersionGroup(equipSettings.Version) == -1)
        result |= EquipSettingsCheckResultEnum.NoVersion;

      // Units1 to Units8 are the indices filled by the unit replies in
      // OnProcessEquipSettingResponses. A negative value at any of them means that setting was not
      // obtained.
      if (equipSettings.Units1 < 0 || equipSettings.Units2 < 0 || equipSettings.Units3 < 0 || equipSettings.Units4 < 0 || equipSettings.Units5 < 0
        || equipSettings.Units6 < 0 || equipSettings.Units7 < 0 || equipSettings.Units8 < 0)
        result |= EquipSettingsCheckResultEnum.NoSettings;
      return result;
    }

    protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
    {
      // Each reply is dispatched by the id it was requested with. Ids not listed here, such as the
      // id-0 adapter setting, are ignored.
      foreach (var response in responses)
      {
        var reponseData = ResponseData.Parse(response);
        switch (response.ParamId)
        {
          case 20225: // Текущая версия ПО.
            esProcessInfo.EquipSettingsInfo["Version"] = reponseData.Values[0];
            break;
          case 20226: // Серийный номер.
            // The serial number goes into TempData, not into a named setting.
            esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = reponseData.Values[0];
            break;
          case 20235: // Единицы измерения объема и расхода 1.
          case 20236: // Единицы измерения объема и расхода 2.
          case 20237: // Единицы измерения объема и расхода 3.
          case 20238: // Единицы измерения объема и расхода 4.
          case 20239: // Единицы измерения объема и расхода 5.
            // Id minus 20234 gives indices 1 to 5, and the device code is shifted up by one to
            // match the list keys. For example, a reply of 2 for id 20237 stores 3 at index 3,
            // meaning tonnes. A non-numeric reply makes int.Parse throw.
            esProcessInfo.EquipSettingsInfo[response.ParamId - 20234] = int.Parse(reponseData.Values[0]) + 1; //see "+1" for Units6 & Units7 & Units8
            break;
          case 20245: // Единицы измерения тепла и мощности 1.
          case 20246: // Единицы измерения тепла и мощности 2.
          case 20247: // Единицы измерения тепла и мощности 3.
            // Id minus 20244 plus 5 gives indices 6 to 8. For example, 20246 maps to 7. The code
            // gets the same +1 shift.
            esProcessInfo.EquipSettingsInfo[(response.ParamId - 20244) + 5] = int.Parse(reponseData.Values[0]) + 1;
            break;
          case 20262: //mode
            // The device may answer with a mode name. A name that matches a list value, ignoring
            // case under Russian culture, is replaced by its numeric key. For example, "реж.б-1"
            // becomes "17". An unmatched or blank reply is stored as received.
            string valueToWrite = reponseData.Values[0];
            if (!StringHelper.IsNullOrWhiteSpace(valueToWrite))
            {
              var multyIndexer = EquipSettings.FindByName(nameof(EquipSettingsInfo.Mode)).Values.FirstOrDefault(it => it.Value.ToLower(VspGlobal.CultureRu) == valueToWrite.ToLower(VspGlobal.CultureRu));
              // When no value matches, FirstOrDefault returns a default pair whose Key is null, so
              // the raw text is kept.
              if (multyIndexer.Key != null)
                valueToWrite = multyIndexer.Key;
            }
            esProcessInfo.EquipSettingsInfo.Mode = valueToWrite;
            break;
        }
      }
    }

    internal override void OnMakePresentRowBegin(ObvaTo.Data.MakePresentRowEventArgs args)
    {
      // Settings indices 1 to 5 are the per-channel unit codes. Any code other than 3 (tonnes)
      // means the shared register held a volume. The value is then moved from m to V and m is
      // cleared. With Units1 = 2 (m3), m1's value becomes V1 and m1 becomes null.
      for (int i = 1; i <= 5; i++)
        if (i != 3 && args.EquipSettings[i] != 3)
        {
          args.Fields["V" + i].Value = args.Fields["m" + i].Value;
          args.Fields["m" + i].Value = null;
        }
      // An unparsable version gives -1, which matches no case, so the work and alarm time fields
      // stay as read.
      var ver = OnGetVersionGroup(args.EquipSettings.Version);
      switch (ver)
      {
        case 0:
        case 1:
          // Groups 0 and 1 have only device-wide timers, so both systems get the same work time
          // (Tвр1) and alarm time (Tвр2).
          args.Fields["ВремяРаботы1"].Value = args.Fields["ВремяРаботы2"].Value = args.Fields["Tвр1"].Value;
          args.Fields["ВремяАварий1"].Value = args.Fields["ВремяАварий2"].Value = args.Fields["Tвр2"].Value;
          break;
        case 2:
          // Group 2 supplies only alarm time, taken from TНС, and the work time fields are not set
          // here.
          args.Fields["ВремяАварий1"].Value = args.Fields["ВремяАварий2"].Value = args.Fields["TНС"].Value;
          break;
        case 3:
          // Group 3 has per-system timers, so each system gets its own pair.
          args.Fields["ВремяРаботы1"].Value = args.Fields["Tвр3"].Value;
          args.Fields["ВремяАварий1"].Value = args.Fields["Tвр4"].Value;
          args.Fields["ВремяРаботы2"].Value = args.Fields["Tвр5"].Value;
          args.Fields["ВремяАварий2"].Value = args.Fields["Tвр6"].Value;
          break;
      }
    }

    internal override void OnMakePresentRowEnd(ObvaTo.Data.MakePresentRowEventArgs args)
    {
      // Mode holds the numeric key stored from the mode setting. A non-numeric mode, or a code not
      // listed below, leaves W3 as it came from the table.
      if (int.TryParse(args.EquipSettings.Mode, out int value))
      {
        switch (value)
        {
          // Mode 67 takes W2 minus W1, but only when both are present. For example, W1 = 20.5 and
          // W2 = 120.5 give W3 = 100.
          case 67:
            if (args.Fields["W1"].Value != null && args.Fields["W2"].Value != null)
              args.Fields["W3"].Value = Convert.ToDouble(args.Fields["W2"].Value) - Convert.ToDouble(args.Fields["W1"].Value);
            break;
          // These modes take W1 minus W2, again only when both are present.
          case 65:
          case 1:
          case 17:
            if (args.Fields["W1"].Value != null && args.Fields["W2"].Value != null)
              args.Fields["W3"].Value = Convert.ToDouble(args.Fields["W1"].Value) - Convert.ToDouble(args.Fields["W2"].Value);
            break;
          case 3:
            args.Fields["W3"].Value = Convert.ToDouble(args.Fields["W1"].Value);
            break;
          // These modes copy W2 as is, including null.
          case 83:
          case 99:
          case 81:
          case 35:
          case 51:
          case 19:
          case 34:
          case 2:
            args.Fields["W3"].Value = args.Fields["W2"].Value;
            break;
        }
      }
    }

    internal override void OnGetEquipEvents(ObvaTo.Data.DefineEquipEventGroupEventArgs args)
    {
      // Group names are matched by prefix. НС bits get common event meanings tied to channels,
      // while Ошибки bits get text only.
      if (args.EquipEventGroup.Name.StartsWith("НС"))
      {
        // The dictionary holds only channels 1, 2, 4 and 5, since channel 3 was never defined as a
        // MeasureChannel. Every lookup below uses those four numbers.
        var mcDict = this.MeasureChannels.ToDictionary(it => it.Number);
        var ee = args.DefineEquipEvent(0, "Расход ПР1 выше максимального расхода");
        ee.DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, mcDict[1]);
        ee = args.DefineEquipEvent(1, "Расход ПР1 ниже минимального расхода");
        ee.DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, mcDict[1]);
        ee = args.DefineEquipEvent(2, "Расход ПР4 выше максимального расхода");
        ee.DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, mcDict[4]);
        ee = args.DefineEquipEvent(3, "Расход ПР4 ниже минимального расхода");
        ee.DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, mcDict[4]);
        ee = args.DefineEquipEvent(4, "Расход ПР2 выше максимального расхода");
        ee.DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, mcDict[2]);
        ee = args.DefineEquipEvent(5, "Расход ПР2 ниже минимального расхода");
        ee.DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, mcDict[2]);
        ee = args.DefineEquipEvent(6, "Расход ПР5 выше максимального расхода");
        ee.DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, mcDict[5]);
        ee = args.DefineEquipEvent(7, "Расход ПР5 ниже минимального расхода");
        ee.DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, mcDict[5]);
        ee = args.DefineEquipEvent(8, "Расход ПР1 ниже расхода ПР2");
        // Bits 8 to 11 compare a forward channel with its return: 1 against 2, and 4 against 5.
        ee.DefineMeaning(CommonEventTypeEnum.ReverseMoreDirect_ExpenseWeight, mcDict[1], mcDict[2]);
        ee = args.DefineEquipEvent(9, "Расход ПР4 ниже расхода ПР5");
        ee.DefineMeaning(CommonEventTypeEnum.ReverseMoreDirect_ExpenseWeight, mcDict[4], mcDict[5]);
        ee = args.DefineEquipEvent(10, "Температура ПТ4 ниже температуры ПТ5");
        ee.DefineMeaning(CommonEventTypeEnum.ReverseMoreDirect_Temperature, mcDict[4], mcDict[5]);
        ee = args.DefineEquipEvent(11, "Температура ПТ1 ниже температуры ПТ2");
        ee.DefineMeaning(CommonEventTypeEnum.ReverseMoreDirect_Temperature, mcDict[1], mcDict[2]);
        ee = args.DefineEquipEvent(12, "Напряжение сети отсутствовало");
        ee.DefineMeaning(CommonEventTypeEnum.Shutdown_Equip);
        ee = args.DefineEquipEvent(13, "Отказ EEPROM");
        ee.DefineMeaning(CommonEventTypeEnum.Failure_Equip);
        ee = args.DefineEquipEvent(14, "Отказ канала температуры (любого)");
        // Bits 14 and 15 name no single channel, so the meaning is attached to every defined
        // channel.
        foreach (var it in mcDict.Values)
          ee.DefineMeaning(CommonEventTypeEnum.Failure_TemperatureSensor, it);
        ee = args.DefineEquipEvent(15, "Отказ канала давления (любого)");
        foreach (var it in mcDict.Values)
          ee.DefineMeaning(CommonEventTypeEnum.Failure_PressureSensor, it);
      }
      else if (args.EquipEventGroup.Name.StartsWith("Ошибки"))
      {
        // The 16 error bits, 0 to 15, get descriptions but no DefineMeaning, so they map to no
        // common event type.
        var ee = args.DefineEquipEvent(0, "Отказ EEPROM");
        ee = args.DefineEquipEvent(1, "Ложное значение расхода");
        ee = args.DefineEquipEvent(2, "Отказ датчика температуры ");
        ee = args.DefineEquipEvent(3, "Сбой интерфейса RS-485");
        ee = args.DefineEquipEvent(4, "Ложное значение входной частоты");
        ee = args.DefineEquipEvent(5, "Неправильно подключены ПТ");
        ee = args.DefineEquipEvent(6, "Направление потока обратное ");
        ee = args.DefineEquipEvent(7, "Слишком много ложных измерений");
        ee = args.DefineEquipEvent(8, "Сбой интерфейса RS-232");
        ee = args.DefineEquipEvent(9, "Внутренний сбой программы");
        ee = args.DefineEquipEvent(10, "Прерывание Watch Dog");
        ee = args.DefineEquipEvent(11, "Доступ к часам невозможен");
        ee = args.DefineEquipEvent(12, "Элемент питания разряжен");
        ee = args.DefineEquipEvent(13, "Неправильно подключены ПР");
        ee = args.DefineEquipEvent(14, "Искажены данные ПР в EEPROM ");
        ee = args.DefineEquipEvent(15, "Аппаратура не инициализирована");
      }
    }
  }
}
