/*
 * Describes one heat-meter device type to the framework: the constructor registers its
 * capabilities, two device settings, one measurement system with five channels and six archive
 * tables, and the overrides are called back later by the base class. Setting responses are parsed
 * by parameter id into a version and a serial number, and the version decides through
 * OnGetVersionGroup whether a settings set passes the check. OnDefineTable looks up measure
 * parameters by the short names registered in the constructor, so the names in both places must
 * stay in step. Event definitions map status-word bit numbers to texts and common event types, and
 * row presentation rescales time-span values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data {
  /// <summary>
  /// Карат-ЛАЙТ v2.1.3
  /// </summary>
  public class EquipTypeInfo_KaratCompact_2_213 : EquipTypeInfo_Karat_Base {
    #region Пространство имен

    /// <summary>
    /// Пространтство имен
    /// <para>02.99 - 02.99.99 (РМ 4 24 5 074-2011)</para>
    /// </summary>
    const int ParamIdBaseNamespace = 245000;

    #endregion

    #region Конструктор

    /// <summary>
    /// Registration order matters where a later call reads an earlier one: the event group for "НС"
    /// indexes MeasureParams, so that parameter must already be defined when the group is
    /// registered.
    /// </summary>
    internal EquipTypeInfo_KaratCompact_2_213(EquipTypeInfoSettings settings) : base(settings) {
      #region Возможности

      // Only the parameter and archive capability flags are set for this type.
      Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;

      #endregion

      #region Настройки

      // Ids 245007 and 245006 are the ones matched in OnProcessEquipSettingResponses. The version
      // setting is typed as string and marked read-only, while the serial number keeps the
      // constructor's default value type.
      DefineSettings(new EquipSettingParam(245007, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;
      DefineSettings(new EquipSettingParam(245006, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));

      #endregion

      SchemeSystemType = SchemeSystemTypeEnum.SO | SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.STV;

      #region Параметры ТС

      // Parameter ids are offsets from the namespace base, so "T1" gets 245000 + 50 = 245050. V1,
      // Tраб and НС are defined without an id.
      const int MonteBaseParamId = ParamIdBaseNamespace;
      var ms1 = new MeasureSystem(1, "ТС");
      DefineMeasureSystem(ms1);
      // Time is the only parameter here registered without a measure system.
      DefineMeasureParam(new MeasureParam("Time", MonteBaseParamId + 35, CommonParamEnum.DateTime));
      DefineMeasureParam(new MeasureParam(ms1, "Q1", MonteBaseParamId + 54, CommonParamEnum.ThermalEnergyConsumedSO));
      DefineMeasureParam(new MeasureParam(ms1, "G1", MonteBaseParamId + 53, CommonParamEnum.WeightConsumedSO));
      DefineMeasureParam(new MeasureParam(ms1, "V1", CommonParamEnum.VolumeConsumedSO));
      DefineMeasureParam(new MeasureParam(ms1, "dT", MonteBaseParamId + 52, CommonParamGroupEnum.DifferenceOfTemperatures));
      DefineMeasureParam(new MeasureParam(ms1, "Tраб", CommonParamGroupEnum.TimeWork));
      DefineMeasureParam(new MeasureParam(ms1, "НС", CommonParamEnum.StatusWord));
      // The group name starts with "НС", which is the test OnGetEquipEvents uses before declaring
      // any bits for it.
      DefineEquipEventGroup(MeasureParams["НС"], new EquipEventGroup("НС", BitNumberStyleEnum.BitNumber));

      // All five channels share one group and measure system; channels 1 and 2 are the heating
      // supply and return with temperatures T1 and T2, and channels 3 to 5 may each be bound to
      // any of the listed hot-water, cold-water or STV channel types.
      var msg = new MeasureChannelGroup();
      DefineMeasureChannelGroup(msg);
      var mc = new MeasureChannel(msg, 1, "Подача", ms1, SchemeChannelTypeEnum.SO_in);
      DefineMeasureChannel(mc);
      DefineMeasureParam(new MeasureParam(mc, "T1", MonteBaseParamId + 50, CommonParamEnum.Temperature));
      mc = new MeasureChannel(msg, 2, "Обратка", ms1, SchemeChannelTypeEnum.SO_out);
      DefineMeasureChannel(mc);
      DefineMeasureParam(new MeasureParam(mc, "T2", MonteBaseParamId + 51, CommonParamEnum.Temperature));
      mc = new MeasureChannel(msg, 3, "Импульсный вход 1", ms1, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out,
          SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV);
      DefineMeasureChannel(mc);
      // The names V1 to V4 are required by the loops in OnDefineTable, which build "V{c}" for c =
      // 1..4; renaming any of them breaks those lookups.
      DefineMeasureParam(new MeasureParam(mc, "V2", CommonParamEnum.Volume));
      mc = new MeasureChannel(msg, 4, "Импульсный вход 2", ms1, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out,
          SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV);
      DefineMeasureChannel(mc);
      DefineMeasureParam(new MeasureParam(mc, "V3", CommonParamEnum.Volume));
      mc = new MeasureChannel(msg, 5, "Импульсный вход 3", ms1, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out,
          SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV);
      DefineMeasureChannel(mc);
      DefineMeasureParam(new MeasureParam(mc, "V4", CommonParamEnum.Volume));
      #endregion

      #region Архивы

      // Each table id must match a case in OnDefineTable, since that switch supplies the fields.
      // Three tables are tagged Month (245002, 245003, 245005) yet have different layouts, and
      // 245004 is keyed by index with archive type None.
      DefineTable(new TableInfo(245000, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 48));
      DefineTable(new TableInfo(245001, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 62));
      DefineTable(new TableInfo(245002, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 144));
      DefineTable(new TableInfo(245003, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 144));
      DefineTable(new TableInfo(245005, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 144));
      DefineTable(new TableInfo(245004, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 100));
      #endregion
    }

    #endregion

    #region Overrides

    /// <summary>
    /// The result is a flag set that starts at Ok; this check can add only NoVersion, when the
    /// version maps to no group.
    /// </summary>
    protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason) {
      var result = EquipSettingsCheckResultEnum.Ok;
      if(OnGetVersionGroup(equipSettings.Version) == -1)
        result |= EquipSettingsCheckResultEnum.NoVersion;
      return result;
    }

    /// <summary>
    /// Only the exact string "213" yields group 0. Null, blank or any other string, such as "2.1.3"
    /// or " 213", yields -1 because the comparison is exact.
    /// </summary>
    protected override int OnGetVersionGroup(string version) {
      if(StringHelper.IsNullOrWhiteSpace(version))
        return -1;
      if(version == "213")
        return 0;
      return -1;
    }

    /// <summary>
    /// Each response is parsed, only its first value is used, and responses with other ids are
    /// skipped. The serial number goes to TempData, while the version is written through the
    /// settings indexer, so the two end up in different stores.
    /// </summary>
    protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses) {
      foreach(RequestDef r in responses) {
        var rd = ResponseData.Parse(r);
        switch(r.ParamId) {
          case 245006:    //ЗАВОДСКОЙ НОМЕР
            esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = rd.Values[0];
            break;
          case 245007:    //Версия
            esProcessInfo.EquipSettingsInfo["Version"] = rd.Values[0];
            break;
        }
      }
    }

    /// <summary>
    /// Hour, day and 245002 tables share one layout with the cumulative quantities defined through
    /// DefineMakeTotal. Table 245003 defines the same quantities through DefineMakeDelta with the
    /// ZeroValue_100_000 limit, and 245005 carries both sets. Temperatures are always plain fields,
    /// and НС is always added through DefineEventPair. Field order follows the order of the calls.
    /// </summary>
    internal override void OnDefineTable(DefineTableEventArgs args) {
      switch(args.Table.ParamId) {
        case 245000:      //ЧАСОВЫЕ
        case 245001:      //СУТОЧНЫЕ
        case 245002:      //МЕСЯЧНЫЕ
          args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
          args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Q1"], "Q1", MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Double));
          args.DefineMakeTotal(new TableFieldInfo(MeasureParams["G1"], "G1", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
          // Adds V1 to V4 in order with the same unit and type.
          for(int c = 1; c <= 4; c++) args.DefineMakeTotal(new TableFieldInfo(MeasureParams[$"V{c}"], $"V{c}", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
          args.Fields.Add(new TableFieldInfo(MeasureParams["T1"], "T1", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
          args.Fields.Add(new TableFieldInfo(MeasureParams["T2"], "T2", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
          args.Fields.Add(new TableFieldInfo(MeasureParams["dT"], "dT", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
          args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tраб"], "Tраб", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
          args.DefineEventPair(new TableFieldInfo(MeasureParams["НС"], "НС", TableFieldDataType.UInt32));
          break;

        case 245003:      //ИНТЕГРАЛЬНЫЙ АРХИВ
          args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
          // Integral archive: the accumulating quantities are registered as deltas with a limit
          // instead of totals, while temperatures stay plain fields.
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Q1"], "Q1", MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Double), TableIntegratorMaxValue.ZeroValue_100_000);
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["G1"], "G1", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double), TableIntegratorMaxValue.ZeroValue_100_000);
          for(int c = 1; c <= 4; c++) args.DefineMakeDelta(new TableFieldInfo(MeasureParams[$"V{c}"], $"V{c}", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double), TableIntegratorMaxValue.ZeroValue_100_000);
          args.Fields.Add(new TableFieldInfo(MeasureParams["T1"], "T1", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
          args.Fields.Add(new TableFieldInfo(MeasureParams["T2"], "T2", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
          args.Fields.Add(new TableFieldInfo(MeasureParams["dT"], "dT", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tраб"], "Tраб", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double), TableIntegratorMaxValue.ZeroValue_100_000);
          args.DefineEventPair(new TableFieldInfo(MeasureParams["НС"], "НС", TableFieldDataType.UInt32));
          break;

        // Table 245005 holds two copies of the full field set. The first copy, under plain names,
        // uses totals; the second, under names ending in "_к" and preceded by its own Time_к
        // column, uses deltas. An unchanged base name such as "Q1" still points at the same
        // measure parameter in both copies.
        case 245005:
          args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
          args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Q1"], "Q1", MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Double));
          args.DefineMakeTotal(new TableFieldInfo(MeasureParams["G1"], "G1", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
          for(int c = 1; c <= 4; c++) args.DefineMakeTotal(new TableFieldInfo(MeasureParams[$"V{c}"], $"V{c}", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
          args.Fields.Add(new TableFieldInfo(MeasureParams["T1"], "T1", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
          args.Fields.Add(new TableFieldInfo(MeasureParams["T2"], "T2", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
          args.Fields.Add(new TableFieldInfo(MeasureParams["dT"], "dT", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
          args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tраб"], "Tраб", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
          args.DefineEventPair(new TableFieldInfo(MeasureParams["НС"], "НС", TableFieldDataType.UInt32));
          args.Fields.Add(new TableFieldInfo("Time_к", TableFieldDataType.DateTime));
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Q1"], "Q1_к", MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Double), TableIntegratorMaxValue.ZeroValue_100_000);
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["G1"], "G1_к", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double), TableIntegratorMaxValue.ZeroValue_100_000);
          for(int c = 1; c <= 4; c++) args.DefineMakeDelta(new TableFieldInfo(MeasureParams[$"V{c}"], $"V{c}_к", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double), TableIntegratorMaxValue.ZeroValue_100_000);
          args.Fields.Add(new TableFieldInfo(MeasureParams["T1"], "T1_к", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
          args.Fields.Add(new TableFieldInfo(MeasureParams["T2"], "T2_к", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
          args.Fields.Add(new TableFieldInfo(MeasureParams["dT"], "dT_к", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tраб"], "Tраб_к", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double), TableIntegratorMaxValue.ZeroValue_100_000);
          args.DefineEventPair(new TableFieldInfo(MeasureParams["НС"], "НС_к", TableFieldDataType.UInt32));
          break;

        case 245004:      //СОБЫТИЯ
          // The event table stores a running index, a timestamp and the raw event code as UInt32.
          args.Fields.Add(new TableFieldInfo("Index", TableFieldDataType.Int32));
          args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
          args.Fields.Add(new TableFieldInfo("Событие", TableFieldDataType.UInt32));
          break;
      }
    }
    /// <summary>
    /// Runs only when a table is attached. Every field value that is non-null and whose unit group
    /// has type TimeSpan is divided by 10 in place, so a stored 125 is shown as 12.5. Such values
    /// must be boxed doubles, since the unboxing cast throws InvalidCastException for any other
    /// type.
    /// </summary>
    internal override void OnMakePresentRowBegin(MakePresentRowEventArgs args) {
      if(args.Table != null) {
        foreach(var v in args.Fields.Select(f => f.Value).Where(f => f.Value != null && f.Settings != null && f.Settings.MeasureUnitGroup != null
         && f.Settings.MeasureUnitGroup.Type != MeasureUnitGroupTypeEnum.None && f.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.TimeSpan)) {
          v.Value = (double)v.Value / 10;
        }
      }
    }

    /// <summary>
    /// Declares definitions only for groups whose name starts with "НС"; the first argument is a
    /// bit number, matching the BitNumber style set when the group was registered. Bits 0, 1, 7, 14
    /// and 19 to 27 get no definition here. Bits 2, 3, 6, 15 and 28 to 31 have text only. The
    /// others also get a common event type, and the alarm and warning bits 8 and 12, and 9 and 13,
    /// share the same low and high temperature types.
    /// </summary>
    internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args) {
      if(args.EquipEventGroup.Name.StartsWith("НС")) {
        //Декларация НС
        args.DefineEquipEvent(2, "Авария Gvtp – невозможно посчитать массу воды");
        args.DefineEquipEvent(3, "Авария V - Отсутствие воды");
        args.DefineEquipEvent(4, "НС Vmin — расход ниже минимального порога").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo);
        args.DefineEquipEvent(5, "НС Vmax — расход выше максимального порога").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi);
        args.DefineEquipEvent(6, "НС Vreverse – расход реверсивный");
        args.DefineEquipEvent(8, "Авария Тmin - температура теплоносителя вышла за min").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature_Lo);
        args.DefineEquipEvent(9, "Авария Тmax - температура теплоносителя вышла за max").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature_Hi);
        args.DefineEquipEvent(10, "Авария Т - обрыв или КЗ в датчике температуры").DefineMeaning(CommonEventTypeEnum.Failure_TemperatureSensor);
        args.DefineEquipEvent(11, "Авария Тdt - разность температур меньше допустимой").DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_DifferenceOfTemperatures_Lo);
        args.DefineEquipEvent(12, "НС Тmin - температура теплоносителя вышла за min").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature_Lo);
        args.DefineEquipEvent(13, "НС Тmax - температура теплоносителя вышла за max").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature_Hi);
        args.DefineEquipEvent(15, "НС Тdt - разность температур меньше допустимой 3гр Цельсия");
        args.DefineEquipEvent(16, "Авария Qgtp – невозможно рассчитать тепловую энергию").DefineMeaning(CommonEventTypeEnum.Failure_System);
        args.DefineEquipEvent(17, "НС Uбат - Пониженное напряжение батареи питания").DefineMeaning(CommonEventTypeEnum.LowBattery_Equip);
        args.DefineEquipEvent(18, "Авария теплосчетчика").DefineMeaning(CommonEventTypeEnum.Failure_Equip);
        args.DefineEquipEvent(28, "Установка времени");
        args.DefineEquipEvent(29, "Коррекция параметров интерфейса связи");
        args.DefineEquipEvent(30, "Очистка архивов");
        args.DefineEquipEvent(31, "Включение прибора");

      }
    }
    #endregion
  }
}
