/*
 * Describes one metering device type to the framework. The constructor registers the device's
 * settings, six accounting units and ten measuring channels with their current parameters and
 * status-word event groups, and seven archive tables. OnDefineTable builds the columns of
 * whichever of those tables its arguments name, and looks up by name the MeasureParam objects
 * created in the constructor, so the names used in both places must match. Settings responses are
 * written into EquipSettingsInfo by parameter id; OnCheckEquipSettings and OnGetSoftwareVersion
 * then read that data. OnGetEquipEvents expands each event group into bit-numbered events,
 * recognising the group by its name prefix.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
  /// <summary>
  /// ВТД-УВ
  /// </summary>
  public sealed class EquipTypeInfo_VTD_UV : EquipTypeInfoVtd
  {
    //Номера архивов у прибора
    private const int HourArchive = 99796;
    /// <summary>
    /// Archive ids, together with HourArchive above, are passed to DefineTable and compared with
    /// args.Table.ParamId in OnDefineTable to choose a table's columns. The first three ids are
    /// time-keyed tables and the last four are index-keyed.
    /// </summary>
    private const int DailyArchive = 99797;
    private const int MonthlyArchive = 99798;
    private const int PowerInterruptionsArchive = 106906;
    private const int Last510NSArchive = 106907;
    private const int ArchiveNSForLastMonth = 106908;
    private const int ArchiveNSForCurrentMonth = 106909;

    /// <summary>
    /// The index-keyed tables. OnDefineTable skips the per-unit and per-channel value columns for
    /// any table in this set, so only the hourly, daily and monthly archives get those columns.
    /// </summary>
    private readonly int[] _additinalLogs = { PowerInterruptionsArchive, Last510NSArchive, ArchiveNSForLastMonth, ArchiveNSForCurrentMonth };

    /// <summary>
    /// Order matters here. Each status-word MeasureParam is defined before DefineEquipEventGroup
    /// reads it back from MeasureParams by name. Every name OnDefineTable later looks up (ПП,
    /// W1…W6, V1…V10 and so on) is registered here, and a name missing at that point would make the
    /// lookup in OnDefineTable fail.
    /// </summary>
    internal EquipTypeInfo_VTD_UV(EquipTypeInfoSettings settings) : base(settings)
    {
      // The flags are OR-ed, so the device offers both current parameters and archives.
      Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;
      // Settings are registered first, before any measure parameter or table.
      DefineSettings();
      DefaultBusAddress = 0;
      // A device-wide parameter that is not tied to a unit or channel and carries the device clock
      // as CommonParamEnum.DateTime.
      DefineMeasureParam(new MeasureParam("Time", 98829, CommonParamEnum.DateTime));
      SchemeSystemType = SchemeSystemTypeEnum.SO | SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.SV | SchemeSystemTypeEnum.STV;

      //Енергия
      int[] wIds = { 99784, 99786, 99788, 99790, 99792, 99794 };
      //Масса
      int[] mIds = { 99785, 99787, 99789, 99791, 99793, 99795 };
      //Расход теплоносителя, массовый
      int[] gyIds = { 99801, 99804, 99807, 99810, 99813, 99816 };
      //Нагрузка системы
      int[] nIds = { 99802, 99805, 99808, 99811, 99814, 99817 };
      //Разность температур
      int[] dTIds = { 99803, 99806, 99809, 99812, 99815, 99818 };

      //Объем
      int[] vIds = { 99744, 99748, 99752, 99756, 99760, 99764, 99768, 99772, 99776, 99780 };
      //Вес
      int[] madIds = { 99745, 99749, 99753, 99757, 99761, 99765, 99769, 99773, 99777, 99781 };
      //Давление
      int[] pIds = { 99746, 99750, 99754, 99758, 99762, 99766, 99770, 99774, 99778, 99782 };
      //Температура
      int[] tIds = { 99747, 99751, 99755, 99759, 99763, 99767, 99771, 99775, 99779, 99783 };
      //Расход объемный
      int[] qIds = { 99819, 99822, 99825, 99828, 99831, 99834, 99837, 99840, 99843, 99846 };
      //Расход массовый
      int[] gIds = { 99820, 99823, 99826, 99829, 99832, 99835, 99838, 99841, 99844, 99847 };
      //Тепловая мощность обратного трубопровода
      int[] nTrIds = { 99821, 99824, 99827, 99830, 99833, 99836, 99839, 99842, 99845, 99848 };
      //Нештатные ситуации
      int[] nsIds = { 99849, 99850, 99851, 99852, 99853, 99854 };
      // Every id array is indexed by number minus one. The six-element arrays serve accounting
      // units 1–6 and the ten-element arrays serve channels 1–10. For example, unit 3 takes
      // wIds[2] = 99788, and channel 10 takes vIds[9] = 99780.
      int[] nsTkIds = { 99855, 99856, 99857, 99858, 99859, 99860, 99861, 99862, 99863, 99864 };

      //Время простоя из-за нарушения ЭП
      DefineMeasureParam(new MeasureParam("ПП", CommonParamEnum.TimeIdlePowerLack));

      // Builds accounting units 1 to 6. Each unit gets its own MeasureSystem, and every parameter
      // name carries the unit number as a suffix, so unit 2 yields W2, Mу2, НСук2 and so on.
      for (int ns = 1; ns <= 6; ns++)
      {
        MeasureSystem ms = new MeasureSystem(ns, string.Format("Узел учета {0}", ns));
        DefineMeasureSystem(ms);

        // These five parameters have device ids, so they can be read as current values. The
        // Tсч…Tэп parameters below have none.
        DefineMeasureParam(new MeasureParam(ms, "W" + ns, wIds[ns - 1], CommonParamGroupEnum.ThermalEnergyConsumed));
        DefineMeasureParam(new MeasureParam(ms, "Mу" + ns, mIds[ns - 1], CommonParamGroupEnum.WeightConsumed));
        DefineMeasureParam(new MeasureParam(ms, "Gy" + ns, gyIds[ns - 1], CommonParamGroupEnum.ExpenseWeightSystem));
        DefineMeasureParam(new MeasureParam(ms, "N" + ns, nIds[ns - 1], CommonParamGroupEnum.ThermalPowerSystem));
        DefineMeasureParam(new MeasureParam(ms, "dT" + ns, dTIds[ns - 1], CommonParamGroupEnum.DifferenceOfTemperatures));
        // The status-word parameter for the unit. The event group on the next line has the same
        // name, which lets OnGetEquipEvents treat it by its "НСук" prefix.
        DefineMeasureParam(new MeasureParam(ms, "НСук" + ns, nsIds[ns - 1], true, StatusWordFormatEnum.BitNumberStringCommaBitPlusOne, CommonParamEnum.StatusWord));
        DefineEquipEventGroup(MeasureParams["НСук" + ns], new EquipEventGroup("НСук" + ns, BitNumberStyleEnum.BitNumberPlusOne));

        // Time counters with no device id. They exist as targets for the archive columns with
        // ParameterNumber 50–57 in OnDefineTable. Only Tсч is marked with SetIsNoDefault.
        DefineMeasureParam(new MeasureParam(ms, $"Tсч{ns}", CommonParamGroupEnum.TimeWork).SetIsNoDefault());
        DefineMeasureParam(new MeasureParam(ms, $"Tш{ns}", CommonParamGroupEnum.TimeWork));
        DefineMeasureParam(new MeasureParam(ms, $"Tнш{ns}", CommonParamGroupEnum.TimeIdle));
        DefineMeasureParam(new MeasureParam(ms, $"Tmin{ns}", CommonParamGroupEnum.TimeGLessGmin));
        DefineMeasureParam(new MeasureParam(ms, $"Tmax{ns}", CommonParamGroupEnum.TimeGMoreGmax));
        DefineMeasureParam(new MeasureParam(ms, $"Tdt{ns}", CommonParamGroupEnum.TimeDeltaTMoreDifferenceTemperatures));
        DefineMeasureParam(new MeasureParam(ms, $"Tф{ns}", CommonParamGroupEnum.TimeIdleFailure));
        DefineMeasureParam(new MeasureParam(ms, $"Tэп{ns}", CommonParamEnum.TimeIdlePowerLack));
      }

      // A single group holds all ten channels.
      var mcg = new MeasureChannelGroup();
      DefineMeasureChannelGroup(mcg);
      // Builds channels 1 to 10 the same way as the units. Each channel accepts any of the listed
      // SO and GVS scheme channel types.
      for (int ch = 1; ch <= 10; ch++)
      {
        var mc = new MeasureChannel(mcg, ch, $"Канал {ch}", SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.SO_out_rev, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out);
        DefineMeasureChannel(mc);
        DefineMeasureParam(new MeasureParam(mc, $"M{ch}", madIds[ch - 1], CommonParamEnum.Weight));
        DefineMeasureParam(new MeasureParam(mc, $"V{ch}", vIds[ch - 1], CommonParamEnum.Volume));
        DefineMeasureParam(new MeasureParam(mc, $"T{ch}", tIds[ch - 1], CommonParamEnum.Temperature));
        DefineMeasureParam(new MeasureParam(mc, $"P{ch}", pIds[ch - 1], CommonParamEnum.Pressure));
        DefineMeasureParam(new MeasureParam(mc, $"Q{ch}", qIds[ch - 1], CommonParamEnum.ExpenseVolume));
        DefineMeasureParam(new MeasureParam(mc, $"G{ch}", gIds[ch - 1], CommonParamEnum.ExpenseWeight));
        DefineMeasureParam(new MeasureParam(mc, $"Nтр{ch}", nTrIds[ch - 1], CommonParamEnum.ThermalPower));
        // The channel status word is defined the same way as the unit status word. Its group name
        // "НСтк" plus a number is parsed back into a channel number in OnGetEquipEvents.
        DefineMeasureParam(new MeasureParam(mc, "НСтк" + ch, nsTkIds[ch - 1], true, StatusWordFormatEnum.BitNumberStringCommaBitPlusOne, CommonParamEnum.StatusWord));
        DefineEquipEventGroup(MeasureParams["НСтк" + ch], new EquipEventGroup("НСтк" + ch, BitNumberStyleEnum.BitNumberPlusOne));
      }

      // Time-keyed tables tie an archive type to each id and pass a count as the last constructor
      // argument.
      DefineTable(new TableInfo(HourArchive, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1488));
      DefineTable(new TableInfo(DailyArchive, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 365));
      DefineTable(new TableInfo(MonthlyArchive, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 49));
      // Index-keyed tables have no archive type or count. Their columns are defined at the end of
      // OnDefineTable.
      DefineTable(new TableInfo(PowerInterruptionsArchive, TableKeyTypeEnum.Index));
      DefineTable(new TableInfo(Last510NSArchive, TableKeyTypeEnum.Index));
      DefineTable(new TableInfo(ArchiveNSForLastMonth, TableKeyTypeEnum.Index));
      DefineTable(new TableInfo(ArchiveNSForCurrentMonth, TableKeyTypeEnum.Index));
    }

    #region OnGetTableRowTimeType_Impl()
    /// <summary>
    /// Returns EndOfInterval for every table, whatever tableInfo is passed. Hourly, daily and
    /// monthly rows are all handled the same way.
    /// </summary>
    protected override TableRowTimeTypeEnum OnGetTableRowTimeType(TableInfo tableInfo)
    {
      return TableRowTimeTypeEnum.EndOfInterval;
    }
    #endregion

    #region DefineSettings()
    /// <summary>
    /// Registers the settings read from the device. Each setting id here must also appear as a case
    /// in OnProcessEquipSettingResponses, or its response is dropped. Each key ("Version",
    /// "UnitCode1" and so on) must match what OnCheckEquipSettings reads.
    /// </summary>
    private void DefineSettings()
    {
      // ReSharper disable JoinDeclarationAndInitializer

      EquipSettingParam esp;

      // Only this setting is marked read-only.
      DefineSettings(new EquipSettingParam(98826, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;
      DefineSettings(new EquipSettingParam(98828, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора", EquipSettingParamValueTypeEnum.String));
      DefineSettings(new EquipSettingParam(98827, EquipSettingParamPurposeEnum.All, null, "Version1", "Версия ПО", EquipSettingParamValueTypeEnum.String));
      // A list-typed setting. The device value "0" or "1" is shown through the two labels added
      // below.
      esp = DefineSettings(new EquipSettingParam(98833, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Единицы измерения тепловой энергии", EquipSettingParamValueTypeEnum.List));
      esp.values.Add("0", "ГДж");
      esp.values.Add("1", "Гкал");
      DefineSettings(new EquipSettingParam(98835, EquipSettingParamPurposeEnum.All, null, "UnitCode2", "Пуск счета", EquipSettingParamValueTypeEnum.String));
      // UnitCode3 through UnitCode8 cover the six accounting units. OnCheckEquipSettings requires
      // all eight UnitCode entries, including UnitCode1 and UnitCode2 above.
      DefineSettings(new EquipSettingParam(99865, EquipSettingParamPurposeEnum.All, null, "UnitCode3", "Состав узла учета 1", EquipSettingParamValueTypeEnum.String));

      DefineSettings(new EquipSettingParam(99685, EquipSettingParamPurposeEnum.All, null, "UnitCode4", "Состав узла учета 2", EquipSettingParamValueTypeEnum.String));
      DefineSettings(new EquipSettingParam(99697, EquipSettingParamPurposeEnum.All, null, "UnitCode5", "Состав узла учета 3", EquipSettingParamValueTypeEnum.String));
      DefineSettings(new EquipSettingParam(99709, EquipSettingParamPurposeEnum.All, null, "UnitCode6", "Состав узла учета 4", EquipSettingParamValueTypeEnum.String));
      DefineSettings(new EquipSettingParam(99721, EquipSettingParamPurposeEnum.All, null, "UnitCode7", "Состав узла учета 5", EquipSettingParamValueTypeEnum.String));
      DefineSettings(new EquipSettingParam(99733, EquipSettingParamPurposeEnum.All, null, "UnitCode8", "Состав узла учета 6", EquipSettingParamValueTypeEnum.String));
    }
    #endregion DefineSettings()

    #region ProcessEquipSettingResponses_Impl()
    /// <summary>
    /// Parses every response and keeps only its first value, then stores it under the key for that
    /// response's ParamId. Ids without a case are parsed but ignored. The serial number goes into
    /// TempData rather than the main settings dictionary, so OnCheckEquipSettings does not see it.
    /// </summary>
    protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
    {
      foreach (RequestDef rdTmp in responses)
      {
        var rd = ResponseData.Parse(rdTmp);
        switch (rdTmp.ParamId)
        {
          case 98826: esProcessInfo.EquipSettingsInfo["Version"] = rd.Values[0]; break;
          case 98828: esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = rd.Values[0]; break;
          case 98827: esProcessInfo.EquipSettingsInfo["Version1"] = rd.Values[0]; break;
          case 98833: esProcessInfo.EquipSettingsInfo["UnitCode1"] = rd.Values[0]; break;
          case 98835: esProcessInfo.EquipSettingsInfo["UnitCode2"] = rd.Values[0]; break;
          case 99865: esProcessInfo.EquipSettingsInfo["UnitCode3"] = rd.Values[0]; break;
          case 99685: esProcessInfo.EquipSettingsInfo["UnitCode4"] = rd.Values[0]; break;
          case 99697: esProcessInfo.EquipSettingsInfo["UnitCode5"] = rd.Values[0]; break;
          case 99709: esProcessInfo.EquipSettingsInfo["UnitCode6"] = rd.Values[0]; break;
          case 99721: esProcessInfo.EquipSettingsInfo["UnitCode7"] = rd.Values[0]; break;
          case 99733: esProcessInfo.EquipSettingsInfo["UnitCode8"] = rd.Values[0]; break;
        }
      }
    }
    #endregion ProcessEquipSettingResponses_Impl()

    /// <summary>
    /// Returns the setting stored from response id 98827 in OnProcessEquipSettingResponses.
    /// </summary>
    public override string OnGetSoftwareVersion(EquipSettingsInfo equipSettingsInfo)
    {
      return equipSettingsInfo["Version1"];
    }

    #region CheckEquipSettings_Impl()
    /// <summary>
    /// Builds a flag set starting from Ok. A missing Version or Version1 both add the same
    /// NoVersion flag.
    /// </summary>
    protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
    {
      var checkResult = EquipSettingsCheckResultEnum.Ok;

      if (StringHelper.IsNullOrWhiteSpace(equipSettings["Version"]))
        checkResult |= EquipSettingsCheckResultEnum.NoVersion;
      if (StringHelper.IsNullOrWhiteSpace(equipSettings["Version1"]))
        checkResult |= EquipSettingsCheckResultEnum.NoVersion;
      // Checks UnitCode1 through UnitCode8 and stops at the first empty one, so NoSettings is
      // added at most once. These keys use IsNullOrEmpty, so a whitespace-only value passes here,
      // unlike the version checks above.
      for (int i = 1; i <= 8; i++)
      {
        if (string.IsNullOrEmpty(equipSettings["UnitCode" + i]))
        {
          checkResult |= EquipSettingsCheckResultEnum.NoSettings;
          break;
        }
      }

      return checkResult;
    }
    #endregion CheckEquipSettings_Impl()

    #region DefineTable_Impl()
    /// <summary>
    /// Builds the columns of the table named in args. Every table starts with Time. The hourly,
    /// daily and monthly archives then get unit and channel columns. The index-keyed tables get
    /// only their own fields from the last three blocks. As an example, the hourly archive receives
    /// Time, nine totals for each of six units, and V, M, P and T for each of ten channels.
    /// </summary>
    internal override void OnDefineTable(DefineTableEventArgs args)
    {
      args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
      // ПП, the idle time from power loss, is a total that exists only in the daily and monthly
      // archives, as device parameter 20 on channel 0.
      if (args.Table.ParamId == DailyArchive || args.Table.ParamId == MonthlyArchive)
        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["ПП"], "ПП", MeasureUnitTypeEnum.Second, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(int), 4, new FieldSettings { ParameterNumber = 20, ChannelNumber = 0, ParamType = TypeCode.UInt32, VersionsMap = new Dictionary<int, int> { { DailyArchive, 0 }, { MonthlyArchive, 0 } } })));
      // Two daily-only columns read from channel 0. ВРк has no MeasureParam behind it.
      if (args.Table.ParamId == DailyArchive)
      {
        args.Fields.Add(new TableFieldInfo("Tхд", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, new FieldSettings { ParameterNumber = 21, ChannelNumber = 0, ParamType = TypeCode.Single, VersionsMap = new Dictionary<int, int> { { DailyArchive, 0 } } })));
        args.Fields.Add(new TableFieldInfo("ВРк", MeasureUnitTypeEnum.Second, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, new FieldSettings { ParameterNumber = 30, ChannelNumber = 0, ParamType = TypeCode.Single, VersionsMap = new Dictionary<int, int> { { DailyArchive, 10 } } })));
      }
      // The hourly, daily and monthly archives only.
      if (!_additinalLogs.Contains(args.Table.ParamId))
      {
        // Accounting units are addressed with channel bytes offset by 128. Unit ch uses (byte)(128
        // + ch), so units 1–6 map to channel bytes 129–134, which keeps them apart from measuring
        // channels 1–10.
        byte lastByte = 128;
        for (int ch = 1; ch <= 6; ch++)
        {
          // W and Mу have no VersionsMap. The time totals below map all three archives, each to
          // 10.
          args.DefineMakeTotal(new TableFieldInfo(MeasureParams[$"W{ch}"], $"W{ch}", MeasureUnitTypeEnum.GigaJoule, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, new FieldSettings { ParameterNumber = 5, ParamType = TypeCode.Single, ChannelNumber = (byte)(lastByte + ch) })));
          args.DefineMakeTotal(new TableFieldInfo(MeasureParams[$"Mу{ch}"], $"Mу{ch}", MeasureUnitTypeEnum.Ton, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, new FieldSettings { ParameterNumber = 7, ParamType = TypeCode.Single, ChannelNumber = (byte)(lastByte + ch) })));
          args.DefineMakeTotal(new TableFieldInfo(MeasureParams[$"Tсч{ch}"], $"Tсч{ch}", MeasureUnitTypeEnum.Second, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(int), 4, new FieldSettings { ParameterNumber = 50, ChannelNumber = (byte)(lastByte + ch), ParamType = TypeCode.UInt32, VersionsMap = new Dictionary<int, int> { { HourArchive, 10 }, { DailyArchive, 10 }, { MonthlyArchive, 10 } } })));
          args.DefineMakeTotal(new TableFieldInfo(MeasureParams[$"Tш{ch}"], $"Tш{ch}", MeasureUnitTypeEnum.Second, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(int), 4, new FieldSettings { ParameterNumber = 51, ChannelNumber = (byte)(lastByte + ch), ParamType = TypeCode.UInt32, VersionsMap = new Dictionary<int, int> { { HourArchive, 10 }, { DailyArchive, 10 }, { MonthlyArchive, 10 } } })));
          args.DefineMakeTotal(new TableFieldInfo(MeasureParams[$"Tнш{ch}"], $"Tнш{ch}", MeasureUnitTypeEnum.Second, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(int), 4, new FieldSettings { ParameterNumber = 52, ChannelNumber = (byte)(lastByte + ch), ParamType = TypeCode.UInt32, VersionsMap = new Dictionary<int, int> { { HourArchive, 10 }, { DailyArchive, 10 }, { MonthlyArchive, 10 } } })));
          args.DefineMakeTotal(new TableFieldInfo(MeasureParams[$"Tmin{ch}"], $"Tmin{ch}", MeasureUnitTypeEnum.Second, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(int), 4, new FieldSettings { ParameterNumber = 53, ChannelNumber = (byte)(lastByte + ch), ParamType = TypeCode.UInt32, VersionsMap = new Dictionary<int, int> { { HourArchive, 10 }, { DailyArchive, 10 }, { MonthlyArchive, 10 } } })));
          args.DefineMakeTotal(new TableFieldInfo(MeasureParams[$"Tmax{ch}"], $"Tmax{ch}", MeasureUnitTypeEnum.Second, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(int), 4, new FieldSettings { ParameterNumber = 54, ChannelNumber = (byte)(lastByte + ch), ParamType = TypeCode.UInt32, VersionsMap = new Dictionary<int, int> { { HourArchive, 10 }, { DailyArchive, 10 }, { MonthlyArchive, 10 } } })));
          args.DefineMakeTotal(new TableFieldInfo(MeasureParams[$"Tdt{ch}"], $"Tdt{ch}", MeasureUnitTypeEnum.Second, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(int), 4, new FieldSettings { ParameterNumber = 55, ChannelNumber = (byte)(lastByte + ch), ParamType = TypeCode.UInt32, VersionsMap = new Dictionary<int, int> { { HourArchive, 10 }, { DailyArchive, 10 }, { MonthlyArchive, 10 } } })));
          args.DefineMakeTotal(new TableFieldInfo(MeasureParams[$"Tф{ch}"], $"Tф{ch}", MeasureUnitTypeEnum.Second, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(int), 4, new FieldSettings { ParameterNumber = 56, ChannelNumber = (byte)(lastByte + ch), ParamType = TypeCode.UInt32, VersionsMap = new Dictionary<int, int> { { HourArchive, 10 }, { DailyArchive, 10 }, { MonthlyArchive, 10 } } })));
          args.DefineMakeTotal(new TableFieldInfo(MeasureParams[$"Tэп{ch}"], $"Tэп{ch}", MeasureUnitTypeEnum.Second, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(int), 4, new FieldSettings { ParameterNumber = 57, ChannelNumber = (byte)(lastByte + ch), ParamType = TypeCode.UInt32, VersionsMap = new Dictionary<int, int> { { HourArchive, 10 }, { DailyArchive, 10 }, { MonthlyArchive, 10 } } })));
          // The daily archive also gets "к"-suffixed columns for each unit. Two of them feed
          // MeasureParams W and Mу through DefineMakeDelta with ZeroValue_100_000_000, and the
          // unit status word is defined as an event pair.
          if (args.Table.ParamId == DailyArchive)
          {
            args.DefineMakeDelta(new TableFieldInfo(MeasureParams[$"W{ch}"], $"Wк{ch}", MeasureUnitTypeEnum.GigaJoule, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, new FieldSettings { ParameterNumber = 41, ChannelNumber = (byte)(lastByte + ch), ParamType = TypeCode.Single, VersionsMap = new Dictionary<int, int> { { DailyArchive, 10 } } })), ZeroValue_100_000_000);
            args.DefineMakeDelta(new TableFieldInfo(MeasureParams[$"Mу{ch}"], $"Mук{ch}", MeasureUnitTypeEnum.Ton, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, new FieldSettings { ParameterNumber = 42, ChannelNumber = (byte)(lastByte + ch), ParamType = TypeCode.Single, VersionsMap = new Dictionary<int, int> { { DailyArchive, 10 } } })), ZeroValue_100_000_000);
            args.DefineEventPair(new TableFieldInfo(MeasureParams["НСук" + ch], "НСук" + ch, TableFieldDataType.UInt32, new RealDeviceDataType(typeof(float), 4, new FieldSettings { ParameterNumber = 43, ChannelNumber = (byte)(lastByte + ch), ParamType = TypeCode.UInt32, VersionsMap = new Dictionary<int, int> { { DailyArchive, 10 } } })));
          }
        }
        // Measuring channels use their plain number as the channel byte, 1–10.
        lastByte = 0;
        for (int ch = 1; ch <= 10; ch++)
        {
          // V and M are totals in all three archives.
          args.DefineMakeTotal(new TableFieldInfo(MeasureParams[$"V{ch}"], $"V{ch}", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, new FieldSettings { ParameterNumber = 1, ChannelNumber = (byte)(lastByte + ch), ParamType = TypeCode.Single })));
          args.DefineMakeTotal(new TableFieldInfo(MeasureParams[$"M{ch}"], $"M{ch}", MeasureUnitTypeEnum.Ton, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, new FieldSettings { ParameterNumber = 2, ChannelNumber = (byte)(lastByte + ch), ParamType = TypeCode.Single })));
          // Pressure and temperature are left out of the monthly archive. Their VersionsMap lists
          // only the hourly and daily ids.
          if (args.Table.ParamId != MonthlyArchive)
          {
            args.Fields.Add(new TableFieldInfo(MeasureParams[$"P{ch}"], $"P{ch}", MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, new FieldSettings { ParameterNumber = 3, ChannelNumber = (byte)(lastByte + ch), ParamType = TypeCode.Single, VersionsMap = new Dictionary<int, int> { { HourArchive, 0 }, { DailyArchive, 0 } } })));
            args.Fields.Add(new TableFieldInfo(MeasureParams[$"T{ch}"], $"T{ch}", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, new FieldSettings { ParameterNumber = 4, ChannelNumber = (byte)(lastByte + ch), ParamType = TypeCode.Single, VersionsMap = new Dictionary<int, int> { { HourArchive, 0 }, { DailyArchive, 0 } } })));
          }
          // The daily archive adds "к" columns for each channel, device parameters 31–36. Only Qк,
          // Vк, Mк and НСтк are tied to a MeasureParam; Pк and Tк are plain named columns.
          if (args.Table.ParamId == DailyArchive)
          {
            args.Fields.Add(new TableFieldInfo(MeasureParams[$"Q{ch}"], $"Qк{ch}", MeasureUnitTypeEnum.MeterCubicHour, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, new FieldSettings { ParameterNumber = 31, ChannelNumber = (byte)(lastByte + ch), ParamType = TypeCode.Single, VersionsMap = new Dictionary<int, int> { { DailyArchive, 10 } } })));
            args.Fields.Add(new TableFieldInfo($"Pк{ch}", MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, new FieldSettings { ParameterNumber = 32, ChannelNumber = (byte)(lastByte + ch), ParamType = TypeCode.Single, VersionsMap = new Dictionary<int, int> { { DailyArchive, 10 } } })));
            args.Fields.Add(new TableFieldInfo($"Tк{ch}", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, new FieldSettings { ParameterNumber = 33, ChannelNumber = (byte)(lastByte + ch), ParamType = TypeCode.Single, VersionsMap = new Dictionary<int, int> { { DailyArchive, 10 } } })));
            args.DefineMakeDelta(new TableFieldInfo(MeasureParams[$"V{ch}"], $"Vк{ch}", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, new FieldSettings { ParameterNumber = 34, ChannelNumber = (byte)(lastByte + ch), ParamType = TypeCode.Single, VersionsMap = new Dictionary<int, int> { { DailyArchive, 10 } } })), ZeroValue_100_000_000);
            args.DefineMakeDelta(new TableFieldInfo(MeasureParams[$"M{ch}"], $"Mк{ch}", MeasureUnitTypeEnum.Ton, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, new FieldSettings { ParameterNumber = 35, ChannelNumber = (byte)(lastByte + ch), ParamType = TypeCode.Single, VersionsMap = new Dictionary<int, int> { { DailyArchive, 10 } } })), ZeroValue_100_000_000);
            args.DefineEventPair(new TableFieldInfo(MeasureParams["НСтк" + ch], "НСтк" + ch, TableFieldDataType.UInt32, new RealDeviceDataType(typeof(float), 4, new FieldSettings { ParameterNumber = 36, ChannelNumber = (byte)(lastByte + ch), ParamType = TypeCode.UInt32, VersionsMap = new Dictionary<int, int> { { DailyArchive, 10 } } })));
          }
        }
      }
      // Power-interruption table: a start time and an end time per row.
      if (args.Table.ParamId == PowerInterruptionsArchive)
      {
        args.Fields.Add(new TableFieldInfo("ВремяНачала", TableFieldDataType.DateTime));
        args.Fields.Add(new TableFieldInfo("ВремяЗавершения", TableFieldDataType.DateTime));
      }

      // Table of recent status events: a number, an event code, and a start and end date per row.
      if (args.Table.ParamId == Last510NSArchive)
      {
        args.Fields.Add(new TableFieldInfo("Н_к_у", TableFieldDataType.Int32));
        args.Fields.Add(new TableFieldInfo("КодНС", TableFieldDataType.Int32));
        args.Fields.Add(new TableFieldInfo("ДатаНачала", TableFieldDataType.DateTime));
        args.Fields.Add(new TableFieldInfo("ДатаОкончания", TableFieldDataType.DateTime));
      }

      // Both monthly event tables share one layout: an event code followed by one duration column
      // for each unit and each channel, 17 columns in all.
      if (args.Table.ParamId == ArchiveNSForLastMonth || args.Table.ParamId == ArchiveNSForCurrentMonth)
      {
        args.Fields.Add(new TableFieldInfo("КодНС", TableFieldDataType.Int32, new RealDeviceDataType()));
        // Unit columns use the same 128 offset as above. Узел3 is described by the tuple (0, 131,
        // 3).
        byte lastByte = 128;
        for (int ch = 1; ch <= 6; ch++)
        {
          args.Fields.Add(new TableFieldInfo($"Узел{ch}", MeasureUnitTypeEnum.Second, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, new Tuple<int, int, int>(0, lastByte + ch, ch))));
        }
        // Channel columns use the tuple (1, ch, ch), so Канал4 is (1, 4, 4).
        for (int ch = 1; ch <= 10; ch++)
        {
          args.Fields.Add(new TableFieldInfo($"Канал{ch}", MeasureUnitTypeEnum.Second, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, new Tuple<int, int, int>(1, ch, ch))));
        }
      }
    }
    #endregion
    
    #region OnGetEquipEvents_impl()
    /// <summary>
    /// Defines the eight bit events, 0 to 7, of a status-word event group. The group kind is chosen
    /// by the name prefix given in the constructor. Only channel groups attach their events to a
    /// specific MeasureChannel.
    /// </summary>
    internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
    {
      if (args.EquipEventGroup.Name.StartsWith("НСтк"))
      {
        // Strips the four-character "НСтк" prefix and parses the rest. For "НСтк7" this gives 7,
        // and the lookup finds channel 7. If no channel has that number, channel is null.
        var numbere = int.Parse(args.EquipEventGroup.Name.Remove(0, 4));
        var channel = MeasureChannels.FirstOrDefault(it => it.Number == numbere);

        // Bits 0 and 1 report volume flow above or below the measuring range for this channel.
        args.DefineEquipEvent(0, "Q > Qв").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, channel);
        args.DefineEquipEvent(1, "Qc <= Q < Qн").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, channel);
        // Bit 2 is defined without a common event meaning, so it is only reported with its text.
        args.DefineEquipEvent(2, "-0,1*Qв <= Q < Qc");
        // Bits 3–7 map to out-of-range and sensor-failure meanings for temperature, pressure,
        // flow, pressure sensor and temperature sensor.
        args.DefineEquipEvent(3, "Текущая температура выходит за допустимый диапазон").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature, channel);
        args.DefineEquipEvent(4, "Измеренное давление выходит за диапазон 0 - Рв").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Pressure, channel);
        args.DefineEquipEvent(5, "Канал измерения расхода неисправен: Q < -0,1*Qв").DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, channel);
        args.DefineEquipEvent(6, "Канал измерения давления неисправен: Р < -0,1*Рв").DefineMeaning(CommonEventTypeEnum.Failure_PressureSensor, channel);
        args.DefineEquipEvent(7, "Канал измерения температуры неисправен: Т < Тн - 0,1*(Тв - Тн)").DefineMeaning(CommonEventTypeEnum.Failure_TemperatureSensor, channel);
      }
      else if (args.EquipEventGroup.Name.StartsWith("НСук"))
      {
        var number = args.EquipEventGroup.Name.Remove(0, 4);
        
        // Unit events get meanings without a channel argument. Bit 1 is the only one with no
        // meaning, and bit 7 maps to the device shutdown meaning.
        args.DefineEquipEvent(0, "Разность масс за час соответствует условию: (Mm – Mr) < (– НМ)*Mm").DefineMeaning(CommonEventTypeEnum.ReverseMoreDirect_Weight);
        args.DefineEquipEvent(1, "Разность масс за час соответствует условию: (– НМ)*Mm <= (Mm – Mr) < 0");
        args.DefineEquipEvent(2, "Тепловая энергия за час меньше нуля: Wч < 0").DefineMeaning(CommonEventTypeEnum.Minus_ThermalEnergyConsumed);
        args.DefineEquipEvent(3, "Расход больше минимального").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo);
        args.DefineEquipEvent(4, "Расход больше максимального").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi);
        args.DefineEquipEvent(5, "dt < min").DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_DifferenceOfTemperatures_Lo);
        args.DefineEquipEvent(6, "Функциональный отказ оборудования").DefineMeaning(CommonEventTypeEnum.Failure_System);
        args.DefineEquipEvent(7, "Перерыв электропитания вычислителя").DefineMeaning(CommonEventTypeEnum.Shutdown_Equip);
      }
    }
    #endregion

    #region class FieldSettings
    /// <summary>
    /// Per-column device addressing passed to RealDeviceDataType in OnDefineTable: the device
    /// parameter number, the channel byte (1–10 for channels, 129–134 for units, 0 for device-wide
    /// values), the value type code and an optional map keyed by archive id.
    /// </summary>
    public class FieldSettings
    {
      public int ParameterNumber { get; set; }
      public byte ChannelNumber { get; set; }
      public TypeCode ParamType { get; set; }
      /// <summary>
      /// When set, the map is keyed by HourArchive, DailyArchive or MonthlyArchive, with the value
      /// 0 or 10 in the shown definitions. Many columns leave it null.
      /// </summary>
      public Dictionary<int, int> VersionsMap { get; set; }
    }
    #endregion

    /// <summary>
    /// Distinguishes a channel entry from a unit entry.
    /// </summary>
    public enum ElementType
    {
      Channel, Unit
    }

    /// <summary>
    /// One record of an event archive: an event code and a list of entries, each holding a number,
    /// an element kind and an unsigned value.
    /// </summary>
    public class NSArchiveItem
    {
      public int NSCode { get; set; }
      public List<Tuple<int, ElementType, uint>> Data { get; set; }

      /// <summary>
      /// Starts with an empty list rather than null, so entries can be added immediately after
      /// construction.
      /// </summary>
      public NSArchiveItem()
      {
        Data = new List<Tuple<int, ElementType, uint>>();
      }
    }
  }
}
