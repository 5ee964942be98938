/*
 * Defines the ТСРВ-020/021 heat calculator on top of the Galleza Modbus base. The constructor
 * declares transport, register maps, settings, three heat systems, channel 0 plus six measuring
 * channels, six flow points and hour, day and month archives, all bound to fixed parameter ids.
 * Reading settings goes through OnProcessEquipSettingResponses, which fills version, serial
 * number, unit codes and operator log values; OnCheckEquipSettings checks them, and
 * GetTableFieldSettings uses the unit codes to pick units. OnDefineTable and OnGetEquipEvents find
 * params and event groups by names they build as strings, so those names must match the ones set
 * in the constructor.
 */
#nullable enable

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text.RegularExpressions;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
  /// <summary>
  /// Тепловычислитель ТСРВ-020/021.
  /// </summary>
  public sealed class EquipTypeInfo_TSRV_020_021 : EquipTypeInfoGallezaModbus
  {
    /// <summary>
    /// Конструктор прибора.
    /// </summary>
    /// <param name="settings">Спецификация прибора. Предоставляет доступ к дополнительным настройкам.</param>
    internal EquipTypeInfo_TSRV_020_021([NotNull] EquipTypeInfoSettings settings) : base(settings)
    {
      // Capability is assigned, not combined, so this replaces whatever value the base constructor
      // left with params and archives only.
      Capability = EquipTypeCapabilityEnum.Params |
                   EquipTypeCapabilityEnum.Archives;
      DriverFileName = "Tsrv020.dll";
      SetConnectionType(ConnectionTypeEnum.ASDV, ConnectionTypeCaseEnum.All);

      AllowProtocolMerge = true;
      DataBufferSize = 171;

      // Seven addresses under key 3, spaced 28 apart from 49226 to 49394, all lying above every
      // range listed for key 3 below.
      Group4Registers = new ReadOnlyDictionary<int, int[]>(new Dictionary<int, int[]>
      {
        [3] = new[] { 49226, 49254, 49282, 49310, 49338, 49366, 49394 }
      });

      // Ranges of addresses the device does not have, under keys 3 and 4; within each key the
      // ranges are listed in ascending order and do not overlap.
      NotExistRegisters = new ReadOnlyDictionary<int, Range<int>[]>(new Dictionary<int, Range<int>[]>
      {
        [3] = new[]
        {
          new Range<int>(3, 10),
          new Range<int>(199, 210),
          new Range<int>(216, 16386),
          new Range<int>(16388, 32767),
          new Range<int>(32802, 49157),
          new Range<int>(49164, 49169),
          new Range<int>(49176, 49181),
        },
        [4] = new[] {
          new Range<int> (1, 16383),
          new Range<int> (16407, 49151)
        }
      }) ;

      // Version is a list param whose three keys are the base versions that OnGetVersionGroup maps
      // to groups 0, 1 and 2; the texts say which firmware numbers each key covers.
      EquipSettingParam parDevVer = DefineSettings(new EquipSettingParam(20861, EquipSettingParamPurposeEnum.All,
        null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.List));
      parDevVer.values.Add("Galleza TSR6 62.10.01.00", "62.10.01.__ , 62.10.02.__ , где __-две цифры");
      parDevVer.values.Add("Galleza TSR6 62.10.03.00", "62.10.03.__ , где __-две цифры");
      parDevVer.values.Add("Galleza TSR6 62.20.00.00", "62.20.00.__ , где __-две цифры");
      DefineSettings(new EquipSettingParam(20762, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));
      // The operator log is read as a table from key 0, always from the device; the first row of
      // its response is what OnProcessEquipSettingResponses parses into the two hidden values
      // defined next.
      DefineSettings(new EquipSettingParam(20860, EquipSettingParamPurposeEnum.All, new TableKey(0), "", "Журнал действий оператора")).AlwaysReadFromEquip = true;
      // Unlike the other settings it has id 0 and purpose None; its value comes from the 20860
      // response in OnProcessEquipSettingResponses, and OnCheckEquipSettings reports NoSettings
      // while it is missing.
      EquipSettingParam par = DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.None,
        null, "UserActionsLastTime", "Журнал действий оператора: время последней записи",
        EquipSettingParamValueTypeEnum.String));
      par.ReadOnly = true;
      par.Visible = false;
      // Same pattern for the log row number, kept as a string: the parsed integer, or "0" when the
      // log gave none.
      par = DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.None,
        null, "UserActionsRowCount", "Журнал действий оператора: номер последней записи",
        EquipSettingParamValueTypeEnum.String));
      par.ReadOnly = true;
      par.Visible = false;

      // Scale 1:1000 switches W fields to TJ (Tcal) and m fields to kilotons in GetTableFieldSettings.
      EquipSettingParam parScale = DefineSettings(new EquipSettingParam(20865, EquipSettingParamPurposeEnum.Equip,
        null, "UnitCode2", "Масштаб измерений", EquipSettingParamValueTypeEnum.List));
      parScale.values.Add("0", "1:1");
      parScale.values.Add("1", "1:1000");
      // Read into Units1; GetTableFieldSettings treats 1 as Гкал and any other value as ГДж,
      // matching these list keys.
      par = DefineSettings(new EquipSettingParam(20862, EquipSettingParamPurposeEnum.Equip,
        null, "UnitCode1", "Размерность теплоты", EquipSettingParamValueTypeEnum.List));
      par.values.Add("0", "ГДж (ТДж)");
      par.values.Add("1", "Гкал (Ткал)");
      // Read into Units3; when the raw 20862 value is above 1 the raw value here is reduced by 2
      // before storing, so a raw 4 becomes key 2, Гкал/ч.
      par = DefineSettings(new EquipSettingParam(20863, EquipSettingParamPurposeEnum.Equip,
        null, "UnitCode3", "Размерность тепловой мощности", EquipSettingParamValueTypeEnum.List));
      par.values.Add("0", "МВт (ГВт)");
      par.values.Add("1", "ГДж/ч (ТДж/ч)");
      par.values.Add("2", "Гкал/ч (Ткал/ч)");
      // Read into Units4 unchanged; GetTableFieldSettings does not use it.
      par = DefineSettings(new EquipSettingParam(20864, EquipSettingParamPurposeEnum.Equip,
        null, "UnitCode4", "Размерность объемного расхода", EquipSettingParamValueTypeEnum.List));
      par.values.Add("0", "л/мин");
      par.values.Add("1", "м3/ч");

      SchemeSystemType = SchemeSystemTypeEnum.SO |
                         SchemeSystemTypeEnum.GVS |
                         SchemeSystemTypeEnum.Refill |
                         SchemeSystemTypeEnum.HVS |
                         SchemeSystemTypeEnum.SV |
                         SchemeSystemTypeEnum.STV;

      DefineMeasureParam(new MeasureParam("Time", 20732, CommonParamEnum.DateTime));

      // Ids indexed by system number minus one, so W1 of system 2 is cTs_Qw1[1], 20781; the three
      // Qw arrays interleave, and each array steps by 3 from one system to the next.
      int[] cTs_ssw = { 20400, 20401, 20402 };
      int[] cTs_Qw1 = { 20778, 20781, 20784 };
      int[] cTs_Qw2 = { 20779, 20782, 20785 };
      int[] cTs_Qw3 = { 20780, 20783, 20786 };

      // Six-entry arrays indexed by channel or point number minus one; their length must match the
      // loop bounds below, otherwise the indexing throws.
      int[] cTs_m = { 20798, 20808, 20818, 20828, 20838, 20848 };
      int[] cTs_t = { 20712, 20715, 20718, 20721, 20724, 20727 };
      int[] cTs_P = { 20713, 20716, 20719, 20722, 20725, 20728 };
      int[] cTs_ssw2 = { 20737, 20741, 20745, 20749, 20753, 20757 };
      int[] cTs_Q = { 20714, 20717, 20720, 20723, 20726, 20729 };
      int[] cPoint_F = { 20437, 20440, 20443, 20446, 20449, 20452 };
      int[] cPoint_ssw2 = { 20590, 20595, 20600, 20605, 20610, 20615 };

      // Each pass defines system ТС{ts} and names its params by appending the number, so W1 of
      // system 2 is "W12"; OnDefineTable rebuilds these names as "W" + k + n, and Tраб and Tотк
      // get no register id.
      for (int ts = 1; ts <= 3; ts++)
      {
        MeasureSystem mrTs = new MeasureSystem(ts, $"ТС{ts}");
        DefineMeasureSystem(mrTs);
        DefineMeasureParam(new MeasureParam(mrTs, "Tраб" + ts, CommonParamGroupEnum.TimeWork));
        DefineMeasureParam(new MeasureParam(mrTs, "Tотк" + ts, CommonParamGroupEnum.TimeIdle));
        DefineMeasureParam(new MeasureParam(mrTs, "W1" + ts, cTs_Qw1[ts - 1], CommonParamGroupEnum.ThermalEnergyConsumed, CommonParamEnum.ThermalEnergy));
        DefineMeasureParam(new MeasureParam(mrTs, "W2" + ts, cTs_Qw2[ts - 1], CommonParamGroupEnum.ThermalEnergyConsumed, CommonParamEnum.ThermalEnergy));
        DefineMeasureParam(new MeasureParam(mrTs, "W3" + ts, cTs_Qw3[ts - 1], CommonParamGroupEnum.ThermalEnergyConsumed, CommonParamEnum.ThermalEnergy));
        DefineMeasureParam(new MeasureParam(mrTs, "СС_ТС" + ts, cTs_ssw[ts - 1], true, StatusWordFormatEnum.BitStringLowAtRight, CommonParamEnum.StatusWord));
        // The event group takes the same name as its status param, because OnGetEquipEvents picks
        // bit meanings by this name's prefix.
        DefineEquipEventGroup(MeasureParams["СС_ТС" + ts], new EquipEventGroup("СС_ТС" + ts, BitNumberStyleEnum.BitNumber));
      }

      // Group numbers 1 and 2 are what OnGetEquipEvents searches: channels for СС names are looked
      // up in group 1, points for ССточка names in group 2.
      MeasureChannelGroup cgMeasure = new MeasureChannelGroup(1, "Каналы", MeasureChannelGroupFlagsEnum.AllowDifferentChannels);
      DefineMeasureChannelGroup(cgMeasure);
      MeasureChannelGroup cgExpense = new MeasureChannelGroup(2, "Точки", MeasureChannelGroupFlagsEnum.AllowDifferentChannels);
      DefineMeasureChannelGroup(cgExpense);
      // Channel 0 holds the cold-water values and belongs to group 1, so its status word СС0 is
      // resolved by the generic СС branch with number 0.
      MeasureChannel mr = new MeasureChannel(cgMeasure, 0, $"Канал {0}", SchemeChannelTypeEnum.Refill, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV);
      DefineMeasureChannel(mr);
      DefineMeasureParam(new MeasureParam(mr, "t0", 20710, CommonParamEnum.TemperatureColdWater, CommonParamEnum.Temperature));
      DefineMeasureParam(new MeasureParam(mr, "P0", 20711, CommonParamEnum.PressureColdWater, CommonParamEnum.Pressure));
      DefineMeasureParam(new MeasureParam(mr, "tхв.удал", 20789, CommonParamEnum.SetDataTemperatureColdWater));
      DefineMeasureParam(new MeasureParam(mr, "Pхв.удал", 20793, CommonParamEnum.SetDataPressureColdWater));
      DefineMeasureParam(new MeasureParam(mr, "m0", 20788, CommonParamEnum.WeightColdWater, CommonParamEnum.Weight));
      DefineMeasureParam(new MeasureParam(mr, "СС0", 20733, true, StatusWordFormatEnum.BitStringLowAtRight, CommonParamEnum.StatusWordChannel));
      DefineEquipEventGroup(MeasureParams["СС0"], new EquipEventGroup("СС0", BitNumberStyleEnum.BitNumber));

      // Channels 1 to 6 take their ids from the six-entry arrays; Q is defined as a param, but
      // OnDefineTable adds no archive field for it.
      for (int n = 1; n <= 6; n++)
      {
        mr = new MeasureChannel(cgMeasure, n, $"Канал {n}", SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.SO_out_rev,
          SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.Refill, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV);
        DefineMeasureChannel(mr);
        DefineMeasureParam(new MeasureParam(mr, "m" + n, cTs_m[n - 1], CommonParamEnum.Weight));
        DefineMeasureParam(new MeasureParam(mr, "t" + n, cTs_t[n - 1], CommonParamEnum.Temperature));
        DefineMeasureParam(new MeasureParam(mr, "P" + n, cTs_P[n - 1], CommonParamEnum.Pressure));
        DefineMeasureParam(new MeasureParam(mr, "СС" + n, cTs_ssw2[n - 1], true, StatusWordFormatEnum.BitStringLowAtRight, CommonParamEnum.StatusWordChannel));
        DefineEquipEventGroup(MeasureParams["СС" + n], new EquipEventGroup("СС" + n, BitNumberStyleEnum.BitNumber));
        DefineMeasureParam(new MeasureParam(mr, "Q" + n, cTs_Q[n - 1], CommonParamEnum.ExpenseWeight));
      }

      // Flow points 1 to 6 go into group 2, each with a volume flow F and a status word; the point
      // status word passes false where the channel status words pass true.
      for (int fp = 1; fp <= 6; fp++)
      {
        mr = new MeasureChannel(cgExpense, fp, $"Точка {fp}", SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.SO_out_rev,
          SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.Refill, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV);
        DefineMeasureChannel(mr);
        DefineMeasureParam(new MeasureParam(mr, "F" + fp, cPoint_F[fp - 1], CommonParamEnum.ExpenseVolume));
        DefineMeasureParam(new MeasureParam(mr, "ССточка" + fp, cPoint_ssw2[fp - 1], false, StatusWordFormatEnum.BitStringLowAtRight, CommonParamEnum.StatusWordChannel));
        DefineEquipEventGroup(MeasureParams["ССточка" + fp], new EquipEventGroup("ССточка" + fp, BitNumberStyleEnum.BitNumber));
      }

      // The day and month tables reference Tables[20857], so the hour table must be defined first
      // for that lookup to find it.
      DefineTable(new TableInfo(20857, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1500, 0));
      DefineTable(new TableInfo(20858, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 366, 0), Tables[20857]);
      DefineTable(new TableInfo(20859, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 48, 0), Tables[20857]);

      AlgorithmCalcLengthArchiveRow = 0;
      VersionAlgorithm = EquipTypeCategoryEnum.Modbus;               //Алгоритм получения версии
      VersionPositions = new[] { 0xFF, 0 };                          //Получение по указанному адресу старшего и младшего байта
      SerialNumberAlgorithm = EquipTypeCategoryEnum.Modbus;         //Алгоритм получения серийного номера
      SerialNumberPositions = new[] { 0xFF, 1 };                     //Получение по указанному адресу старшего и младшего байта
    }

    /// <summary>
    /// Запрос значения группы версии прибора.
    /// </summary>
    /// <param name="version">Версия прибора для анализа.</param>
    /// <returns>Положительное значение группы версии, или -1, если невозможно определить группу по версии.</returns>
    protected override int OnGetVersionGroup(string version)
    {
      // GetVersionParts is asked for three parts; when it returns null, the checks are skipped and
      // the method returns -1.
      List<int>? parts = GetVersionParts(version, 3, 3);
      if (parts != null)
      {
        // Examples: 62.10.02.xx gives 0; 62.10.03.xx fails the inner test, falls to the next check
        // and gives 1; 62.20.00.xx gives 2; 62.30.00.xx gives -1.
        if ((parts[0] == 62) && (parts[1] == 10))                                    //Galleza TSR6 62.10.01.00   62.10.01.__ , 62.10.02.__ , где __-две цифры 
        {                                                                           //Galleza TSR6 62.10.03.00   62.10.03.__ , где __-две цифры
          if ((parts[2] == 1) || (parts[2] == 2)) return 0;                         //Galleza TSR6 62.20.00.00   62.20.00.__ , где __-две цифры
        }
        if ((parts[0] == 62) && (parts[1] == 10) && (parts[2] == 3)) return 1;

        if ((parts[0] == 62) && (parts[1] == 20) && (parts[2] == 0)) return 2;
      }
      return -1;
    }

    /// <summary>
    /// Проверка на достаточность считанных настроек.
    /// </summary>
    /// <param name="equipSettings">Настройки, считанные из прибора</param>
    /// <returns>Флаги достаточности настроек</returns>
    protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
    {
      EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;
      // The flags accumulate, so one result can carry both NoVersion and NoSettings; an
      // unrecognised version adds NoVersion.
      if (OnGetVersionGroup(equipSettings.Version) == -1) result |= EquipSettingsCheckResultEnum.NoVersion;

      // A negative code in any of the four unit fields counts as missing; GetTableFieldSettings
      // would otherwise silently fall back to GJ and tons for such values.
      if ((equipSettings.Units1 < 0) ||
          (equipSettings.Units2 < 0) ||
          (equipSettings.Units3 < 0) ||
          (equipSettings.Units4 < 0)) result |= EquipSettingsCheckResultEnum.NoSettings;
      // OnProcessEquipSettingResponses ends by assigning defaults to both keys when they are null,
      // so this mainly catches settings that did not pass through it.
      if ((equipSettings["UserActionsRowCount"] == null) ||
          (equipSettings["UserActionsLastTime"] == null)) result |= EquipSettingsCheckResultEnum.NoSettings;
      return result;
    }

    /// <summary>
    /// Проверка ответов на запрос настроек и запись считанных значений в <see cref="EquipSettingProcessInfo"/>.
    /// </summary>
    protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
    {
      // A raw 20862 value above 1 sets the flag that later shifts Units1 by 5 and Units3 by 2. The
      // flag is computed before the loop, so both are corrected whatever order the responses come
      // in. It stays null when 20862 is absent, and then no shift is applied.
      bool? isOldVersionProcessing = null;
      RequestDef? destUnitCode = responses.FirstOrDefault(c => c.ParamId == 20862);
      if (destUnitCode != null)
      {
        ResponseData varDest = ResponseData.Parse(destUnitCode);
        isOldVersionProcessing = int.Parse(varDest.Values[0]) > 1;
      }
      // Each response is parsed by itself; ids not in the switch are ignored, and int.Parse throws
      // on a non-numeric unit value.
      foreach (RequestDef i in responses)
      {
        ResponseData values = ResponseData.Parse(i);
        switch (i.ParamId)
        {
          case 20861: esProcessInfo.EquipSettingsInfo["Version"] = values.Values[0]; break;
          case 20762: esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = values.Values[0]; break;
          case 20860:
            // The log row needs more than two cells: cell 2 holds the row number, cell 3 the time.
            // The time cell is read only when a fourth cell exists.
            if (values.Rows[0].Length > 2)
            {
              // The first run of digits in cell 2 becomes the row count, so a cell like "N 0012"
              // stores "12"; with no digits, or a number too large for int, the key stays unset
              // and gets "0" below.
              var m = Regex.Match(values.Rows[0][2], @"\d+");
              if (m.Success && int.TryParse(m.Captures[0].Value, out var val)) esProcessInfo.EquipSettingsInfo["UserActionsRowCount"] = val.ToString();
              if ((values.Rows[0].Length > 3) && (values.Rows[0][3].Length > 3))
              {
                // The first three characters of cell 3 are dropped and trailing blanks trimmed, so
                // a cell "T: 10:15:00  " stores "10:15:00".
                esProcessInfo.EquipSettingsInfo["UserActionsLastTime"] = values.Rows[0][3].Substring(3).TrimEnd();
              }
            }
            break;
          // The scale code is used as read: 1 selects the 1:1000 units in GetTableFieldSettings.
          case 20865: esProcessInfo.EquipSettingsInfo.Units2 = int.Parse(values.Values[0]); break;
          // Example: raw 6 with the flag set stores 1 (Гкал); raw 1 leaves the flag false and also
          // stores 1.
          case 20862: esProcessInfo.EquipSettingsInfo.Units1 = isOldVersionProcessing == true ? int.Parse(values.Values[0]) - 5 : int.Parse(values.Values[0]); break;
          // Uses the flag taken from 20862, not from this response: raw 4 stores 2 when the flag
          // is set, and 4 otherwise.
          case 20863: esProcessInfo.EquipSettingsInfo.Units3 = isOldVersionProcessing == true ? int.Parse(values.Values[0]) - 2 : int.Parse(values.Values[0]); break;
          case 20864: esProcessInfo.EquipSettingsInfo.Units4 = int.Parse(values.Values[0]); break;
        }
      }
      // Defaults make both keys present after processing, even when the log row was short or had
      // no digits.
      if (esProcessInfo.EquipSettingsInfo["UserActionsRowCount"] == null) esProcessInfo.EquipSettingsInfo["UserActionsRowCount"] = "0";
      if (esProcessInfo.EquipSettingsInfo["UserActionsLastTime"] == null) esProcessInfo.EquipSettingsInfo["UserActionsLastTime"] = "";
    }

    /// <summary>
    /// Определение дополнительных полей таблицы архивов.
    /// </summary>
    internal override void OnDefineTable(DefineTableEventArgs args)
    {
      int paramIdTable = args.Table.ParamId;
      // Only the hour, day and month archives defined in the constructor get fields; any other
      // table is left as it is.
      if ((paramIdTable == 20857) || (paramIdTable == 20858) || (paramIdTable == 20859))
      {
        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

        for (int n = 1; n <= 3; n++)
        {
          args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tраб" + n], "Tраб" + n, MeasureUnitTypeEnum.Second));
          args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tотк" + n], "Tотк" + n, MeasureUnitTypeEnum.Second));
          // For k 2 and system 3 this builds "W23", the W2 param of system 3 (id 20785), as a
          // delta field, plus a "TНС23" total that has no measure param behind it.
          for (int k = 1; k <= 3; k++)
          {
            args.DefineMakeDelta(new TableFieldInfo(MeasureParams["W" + k + n], "W" + k + n, MeasureUnitGroupTypeEnum.ThermalEnergy), ZeroValue_1_000_000);
            args.DefineMakeTotal(new TableFieldInfo($"TНС{k}{n}", MeasureUnitTypeEnum.Second));
          }
        }

        // Channel 0 gets its mass delta, temperature, pressure and status pair, but not tхв.удал
        // or Pхв.удал.
        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["m0"], "m0", MeasureUnitGroupTypeEnum.Weight), ZeroValue_1_000_000);
        // Raw values are divided by 100, so a stored 2150 becomes 21.50 °C; pressure uses the same
        // divisor in MPa.
        args.Fields.Add(new TableFieldInfo(MeasureParams["t0"], "t0", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100.0)));
        args.Fields.Add(new TableFieldInfo(MeasureParams["P0"], "P0", MeasureUnitTypeEnum.MegaPascal, new ConvertInfo(ConvertTypeEnum.Divide, 100.0)));
        args.DefineEventPair(new TableFieldInfo(MeasureParams["СС0"], "СС0", TableFieldDataType.UInt32));

        // Channels 1 to 6 repeat the channel 0 layout; neither the Q params nor the point F params
        // get archive fields.
        for (int k = 1; k <= 6; k++)
        {
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["m" + k], "m" + k, MeasureUnitGroupTypeEnum.Weight), ZeroValue_1_000_000);
          args.Fields.Add(new TableFieldInfo(MeasureParams["t" + k], "t" + k, MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100.0)));
          args.Fields.Add(new TableFieldInfo(MeasureParams["P" + k], "P" + k, MeasureUnitTypeEnum.MegaPascal, new ConvertInfo(ConvertTypeEnum.Divide, 100.0)));
          args.DefineEventPair(new TableFieldInfo(MeasureParams["СС" + k], "СС" + k, TableFieldDataType.UInt32));
        }
      }
    }

    /// <summary>
    /// Возвращает спецификацию превращения значений архива в формат, задаваемый определением поля таблицы.
    /// </summary>
    public override TableFieldSettings? GetTableFieldSettings(TableFieldInfo tableField, EquipSettingsInfo equipSettings)
    {
      // The unit is chosen by name prefix: every field starting with "W" or "m" follows the scale
      // setting, "W" fields also the heat unit (UnitCode1: 0 GJ, 1 Gcal), and other fields keep
      // their defined unit.
      if (tableField.Name.StartsWith("W"))
      {
        // Examples: Units1 1 with Units2 1 gives TeraCalorie, Units1 0 with Units2 1 gives
        // TeraJoule, and Units1 0 with Units2 0 gives GigaJoule; any Units1 other than 1 takes the
        // joule branch.
        if (equipSettings.Units1 == 1) return new TableFieldSettings(equipSettings.Units2 == 1 ? MeasureUnitTypeEnum.TeraCalorie : MeasureUnitTypeEnum.GigaCalorie);
        if (equipSettings.Units2 == 1) return new TableFieldSettings(MeasureUnitTypeEnum.TeraJoule);
        return new TableFieldSettings(MeasureUnitTypeEnum.GigaJoule);
      }
      if (tableField.Name.StartsWith("m"))
      {
        // The mass fields m0 to m6 become kilotons at scale code 1 and tons otherwise.
        if (equipSettings.Units2 == 1) return new TableFieldSettings(MeasureUnitTypeEnum.KiloTon);
        return new TableFieldSettings(MeasureUnitTypeEnum.Ton);
      }
      // Time, t, P, status, TНС and the Tраб and Tотк fields all reach this line and get null.
      return null;
    }

    /// <summary>
    /// Запрос использоваемых системой событий оборудования.
    /// </summary>
    internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
    {
      // The branches depend on their order: "СС_ТС" and "ССточка" also start with "СС", so they
      // are tested first; otherwise the generic branch would fail to parse the rest of the name as
      // a number.
      if (args.EquipEventGroup.Name.StartsWith("СС_ТС"))
      {
        // All 16 bits of a system status word are named, but only bit 15 is given a common
        // meaning, Failure_Equip, and it is not tied to any channel.
        args.DefineEquipEvent(0, "Отказ первого преобразователя расхода для W1");
        args.DefineEquipEvent(1, "Отказ второго преобразователя расхода для W1");
        args.DefineEquipEvent(2, "Отказ первого преобразователя расхода для W2");
        args.DefineEquipEvent(3, "Отказ второго преобразователя расхода для W2");
        args.DefineEquipEvent(4, "Отказ преобразователя температуры для первой энтальпии в формуле W1");
        args.DefineEquipEvent(5, "Отказ преобразователя температуры для второй энтальпии в формуле W1");
        args.DefineEquipEvent(6, "Отказ преобразователя температуры для первой энтальпии в формуле W2");
        args.DefineEquipEvent(7, "Отказ преобразователя температуры для второй энтальпии в формуле W2");
        args.DefineEquipEvent(8, "Отказ преобразователя давления для первой энтальпии в формуле W1");
        args.DefineEquipEvent(9, "Отказ преобразователя давления для второй энтальпии в формуле W1");
        args.DefineEquipEvent(10, "Отказ преобразователя давления для первой энтальпии в формуле W2");
        args.DefineEquipEvent(11, "Отказ преобразователя давления для второй энтальпии в формуле W2");
        args.DefineEquipEvent(12, "Нештатная ситуация 1");
        args.DefineEquipEvent(13, "Нештатная ситуация 2");
        args.DefineEquipEvent(14, "Нештатная ситуация 3");
        args.DefineEquipEvent(15, "Отказ EEPROM").DefineMeaning(CommonEventTypeEnum.Failure_Equip);
      }
      else if (args.EquipEventGroup.Name.StartsWith("ССточка"))
      {
        // "ССточка" is seven characters long, so removing them leaves the point number: "ССточка4"
        // gives 4, then point 4 of group 2.
        int n = int.Parse(args.EquipEventGroup.Name.Remove(0, 7));
        MeasureChannel mrExpensePoint = MeasureChannelGroups.First(it => it.Number == 2).Channels.First(it => it.Number == n);
        // Only bits 1, 3 and 5 are defined for a point, each tied to that point's channel.
        args.DefineEquipEvent(1, "Отказ преобразователя давления").DefineMeaning(CommonEventTypeEnum.Failure_PressureSensor, mrExpensePoint);
        args.DefineEquipEvent(3, "Отказ преобразователя температуры").DefineMeaning(CommonEventTypeEnum.Failure_TemperatureSensor, mrExpensePoint);
        args.DefineEquipEvent(5, "Отказ преобразователя расхода").DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, mrExpensePoint);
      }
      else if (args.EquipEventGroup.Name.StartsWith("СС"))
      {
        // Removing the two-character "СС" prefix leaves the channel number, so "СС0" resolves to
        // channel 0 and "СС5" to channel 5 of group 1.
        int n = int.Parse(args.EquipEventGroup.Name.Remove(0, 2));
        MeasureChannel mrCh = MeasureChannelGroups.First(it => it.Number == 1).Channels.First(it => it.Number == n);
        args.DefineEquipEvent(0, "Отказ преобразователя расхода").DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, mrCh);
        args.DefineEquipEvent(1, "Отказ преобразователя температуры").DefineMeaning(CommonEventTypeEnum.Failure_TemperatureSensor, mrCh);
        args.DefineEquipEvent(2, "Отказ преобразователя давления").DefineMeaning(CommonEventTypeEnum.Failure_PressureSensor, mrCh);
        args.DefineEquipEvent(3, "Отсутствие измерения минимума опорного напряжения").DefineMeaning(CommonEventTypeEnum.Failure_Channel, mrCh);
        args.DefineEquipEvent(4, "Отсутствие измерения максимума опорного напряжения").DefineMeaning(CommonEventTypeEnum.Failure_Channel, mrCh);
        args.DefineEquipEvent(5, "Недопустимое значение энтальпии").DefineMeaning(CommonEventTypeEnum.Failure_Channel, mrCh);
        args.DefineEquipEvent(6, "Недопустимое значение плотности").DefineMeaning(CommonEventTypeEnum.Failure_Channel, mrCh);
        // Bit 7 means a failure of the whole system and, unlike bits 0 to 6, is not tied to the
        // channel.
        args.DefineEquipEvent(7, "Отказ теплосистемы, в которую входит данный канал").DefineMeaning(CommonEventTypeEnum.Failure_System);
      }
    }
  }
}
