/*
 * Describes one Modbus heat-meter type to the rest of the program. The constructor declares
 * register ranges to skip, settings, one measurement system with three channels, a status word and
 * three time-keyed archives. The overrides then act on that layout: they sort firmware strings
 * into version groups and flag missing settings; they read settings in a staged exchange whose
 * second stage runs only on newer firmware; they set the archive row fields; they move archived
 * flow from mass to volume per channel; and they map status-word bits to events. Parameter ids are
 * shared between the constructor and the response handler, so both must change together.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace ObvaTo.Data
{
  /// <summary>
  /// Тип прибора "ТСРВ-030.00, ТСРВ-030.03, ТСРВ-030.30"
  /// </summary>
  public sealed class EquipTypeInfo_TSRV_030_031_032 : EquipTypeInfoGallezaModbus
  {

    #region Конструкторы

    /// <summary>
    /// Конструктор класса
    /// </summary>
    internal EquipTypeInfo_TSRV_030_031_032(EquipTypeInfoSettings settings) : base(settings)
    {
      Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;
      DriverFileName = "Tsrv030.dll";
      SetConnectionType(ConnectionTypeEnum.ASDV, ConnectionTypeCaseEnum.All);
      AllowProtocolMerge = true;
      DataBufferSize = 52 * 1; // устанавливаем размер буфера для данных, чтобы все данные пакета влезли в один запрос
      // Register gaps are grouped under the keys 3 and 4. Offsets are written from block bases
      // 0x4000, 0x8000 and 0xC000 (0x8000+0x4000), so 0x4000+12 is address 16396 and
      // 0x8000+0x4000+52 is 49204.
      var notExistRegisters = new Dictionary<int, Range<int>[]>();
      notExistRegisters[3] = new[]
      {
        new Range<int>(30, 30+3-1),
        new Range<int>(49, 50),
        new Range<int>(57, 57),
        new Range<int>(64, 64),
        new Range<int>(86, 0x3fff),
        new Range<int>(0x4000+12, 0x7fff),
        new Range<int>(0x8000+22, 0xbfff),
        new Range<int>(0x8000+0x4000+52, 0x8000+0x4000+57),
        new Range<int>(0x8000+0x4000+90, 0x8000+0x4000+91),
      };
      notExistRegisters[4] = new[]
      {
        new Range<int>(5, 0x3fff),
        new Range<int>(0x4000+1, 0x7fff),
        new Range<int>(0x8000+74, 0xbfff),
        new Range<int>(0x8000+0x4000+48, 0x8000+0x4000+69),
        new Range<int>(0x8000+0x4000+82, 0x8000+0x4000+87)
      };


      // The base class only sees a read-only wrapper, so the table cannot be changed after
      // construction.
      NotExistRegisters = new ReadOnlyDictionary<int, Range<int>[]>(notExistRegisters);
      //
      //=============================================================================
      //НАСТРОЙКИ
      //=============================================================================
      //
      {
        // Each list-type setting is returned by DefineSettings, and the same variable is reused to
        // attach its allowed values as key and display text.
        EquipSettingParam sp;

        // The first four settings defined here (23509, 23507, 23510, 23523) are exactly the ids in
        // onlyForOldVersion, so they are the only ones requested in the first exchange stage.
        sp = DefineSettings(new EquipSettingParam(23509, EquipSettingParamPurposeEnum.All, null,
            "Version", "Версия прибора", EquipSettingParamValueTypeEnum.List));
        sp.values.Add("Galleza 63.01.01.00", "63.01.01.__ , где __-две цифры");
        sp.values.Add("Galleza 63.01.03.00", "63.01.03.__ , где __-две цифры");

        // Keys 1 and 2 match Units1 as set by the response handler, which stores the raw device
        // code plus one: raw 0 gives 1, raw 1 gives 2.
        sp = DefineSettings(new EquipSettingParam(23507, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Единицы измерения тепла", EquipSettingParamValueTypeEnum.List));
        sp.values.Add("1", "ГДж");
        sp.values.Add("2", "Гкал");

        DefineSettings(new EquipSettingParam(23510, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));
        DefineSettings(new EquipSettingParam(23523, EquipSettingParamPurposeEnum.All, null, "", "Температура холодной воды"));


        // The three FlowType settings have purpose Equip rather than All and are requested only in
        // the second stage. Their value "1" later makes OnMakePresentRowBegin move the archived
        // figure from m to V for that channel.
        sp = DefineSettings(new EquipSettingParam(23572, EquipSettingParamPurposeEnum.Equip, null, "FlowType1", "Расход 1 в архиве", EquipSettingParamValueTypeEnum.List));
        sp.values.Add("0", "т");
        sp.values.Add("1", "м3");
        sp = DefineSettings(new EquipSettingParam(23573, EquipSettingParamPurposeEnum.Equip, null, "FlowType2", "Расход 2 в архиве", EquipSettingParamValueTypeEnum.List));
        sp.values.Add("0", "т");
        sp.values.Add("1", "м3");
        sp = DefineSettings(new EquipSettingParam(23574, EquipSettingParamPurposeEnum.Equip, null, "FlowType3", "Расход 3 в архиве", EquipSettingParamValueTypeEnum.List));
        sp.values.Add("0", "т");
        sp.values.Add("1", "м3");
      }
      //
      //=============================================================================
      //СХЕМЫ ИЗМЕРЕНИЙ
      //=============================================================================
      //
      SchemeSystemType = SchemeSystemTypeEnum.SO | SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.Refill |
            SchemeSystemTypeEnum.SV | SchemeSystemTypeEnum.STV;
      //
      // Создание измерительных параметров
      //
      var wIds = new int[4] { 23534, 23560, 23561, 23562 };
      // The per-channel id arrays are indexed by channel number minus one, so channel 2 gets m id
      // 23536, V id 23539 and t id 23549.
      var mIds = new int[3] { 23535, 23536, 23537 };
      var vIds = new int[3] { 23538, 23539, 23540 };
      var tIds = new int[3] { 23548, 23549, 23550 };
      var fmIds = new int[3] { 23554, 23555, 23556 };
      var fvIds = new int[3] { 23557, 23558, 23559 };

      //
      // параметры без группы
      //
      DefineMeasureParam(new MeasureParam("Time", 23518, CommonParamEnum.DateTime));
      //
      // системы
      //
      var ms_1 = new MeasureSystem(1, "ТС");
      DefineMeasureSystem(ms_1);
      DefineMeasureParam(new MeasureParam(ms_1, "Tнар", 23541, CommonParamGroupEnum.TimeWork));
      DefineMeasureParam(new MeasureParam(ms_1, "Tпр", 23542, CommonParamGroupEnum.TimeIdle));

      DefineMeasureParam(new MeasureParam(ms_1, "СС", 23531, true, StatusWordFormatEnum.BitStringLowAtRight, CommonParamEnum.StatusWord));
      DefineMeasureParam(new MeasureParam(ms_1, "tхв1", 23523, CommonParamEnum.TemperatureColdWater));
      DefineMeasureParam(new MeasureParam(ms_1, "tхв2", 32729, CommonParamEnum.TemperatureColdWater));
      DefineMeasureParam(new MeasureParam(ms_1, "Pхв", 23522, CommonParamEnum.PressureColdWater));
      // Energy parameters are named W3 to W6 and take wIds[iW - 3], so W3 is 23534 and W6 is
      // 23562.
      for (int iW = 3; iW <= 6; iW++)
        DefineMeasureParam(new MeasureParam(ms_1, "W" + iW.ToString(), wIds[iW - 3], CommonParamGroupEnum.ThermalEnergyConsumed, CommonParamEnum.ThermalEnergy));
      //
      // каналы
      //
      var mcg_1 = new MeasureChannelGroup(1, MeasureChannelGroupFlagsEnum.AllowDifferentChannels);
      DefineMeasureChannelGroup(mcg_1);
      // Each of the three channels allows the same set of scheme channel types and gets five
      // parameters (m, V, t, Fm, Fv). The names built here, for example "m1", are the keys
      // OnDefineTable and OnMakePresentRowBegin look up later.
      for (int ch_num = 1; ch_num <= 3; ch_num++)
      {
        var mc_1 = new MeasureChannel(mcg_1, ch_num, $"Канал {ch_num}", ms_1,
          SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.SO_out_rev,
          SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.Refill,
          SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV);
        DefineMeasureChannel(mc_1);
        DefineMeasureParam(new MeasureParam(mc_1, "m" + ch_num.ToString(), mIds[ch_num - 1], CommonParamEnum.Weight));
        DefineMeasureParam(new MeasureParam(mc_1, "V" + ch_num.ToString(), vIds[ch_num - 1], CommonParamEnum.Volume));
        DefineMeasureParam(new MeasureParam(mc_1, "t" + ch_num.ToString(), tIds[ch_num - 1], CommonParamEnum.Temperature));
        DefineMeasureParam(new MeasureParam(mc_1, "Fm" + ch_num.ToString(), fmIds[ch_num - 1], CommonParamEnum.ExpenseWeight));
        DefineMeasureParam(new MeasureParam(mc_1, "Fv" + ch_num.ToString(), fvIds[ch_num - 1], CommonParamEnum.ExpenseVolume));
      }
      //
      // структура кодов событий прибора
      //
      DefineEquipEventGroup(MeasureParams["СС"], new EquipEventGroup("СС", BitNumberStyleEnum.BitNumber));
      //
      // Архивы
      //
      const int Час = 23500;
      const int Сутки = 23501;
      const int Месяц = 23502;
      //
      // Определение таблиц и их заполнение
      //
      DefineTable(new TableInfo(Час, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1080, 0));
      // The day and month tables are each given the hour table as an extra argument when defined;
      // all three tables share one field layout in OnDefineTable.
      DefineTable(new TableInfo(Сутки, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 60, 0), Tables[Час]);
      DefineTable(new TableInfo(Месяц, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 48, 0), Tables[Час]);
      AlgorithmCalcLengthArchiveRow = 0;
      VersionAlgorithm = EquipTypeCategoryEnum.Modbus;
      VersionPositions = new int[] { 0xFF, 0 };
      SerialNumberAlgorithm = EquipTypeCategoryEnum.Modbus;
      SerialNumberPositions = new int[] { 0xFF, 0x02 };
    }



    #endregion

    #region Определение прибора

    /// <summary>
    /// Возвращает группу версий
    /// </summary>
    protected override int OnGetVersionGroup(string version)
    {
      List<int> vparts;

      // Only a version split into exactly three parts gets a group: 63.01.01 gives 0, 63.01.03
      // gives 1. Anything else gives -1, which OnCheckEquipSettings reports as NoVersion.
      if ((vparts = GetVersionParts(version, 3, 3)) != null)
      {
        if (vparts[0] == 63 && vparts[1] == 01 && vparts[2] == 01) return 0;
        if (vparts[0] == 63 && vparts[1] == 01 && vparts[2] == 03) return 1;
      }
      return -1;
    }
    /// <summary>
    /// Setting ids requested in the first stage. They are removed from the request list when
    /// building the second stage.
    /// </summary>
    private static int[] onlyForOldVersion = new int[] { 23509, 23507, 23510, 23523 };



    #endregion

    #region Параметры прибора

    private bool IsOldVersion(EquipSettingsInfo equipSettings)
    {
      var result = false;
      if (!(string.IsNullOrWhiteSpace(equipSettings.Version)))
      {
        var vparts = GetVersionParts(equipSettings.Version, 2, 4);
        if (vparts != null && vparts.Count >= 4)
        {
          if (vparts[0] == 63 && vparts[1] == 01 && vparts[2] == 01 && vparts[3] <= 12)
            result = true;
        }
      }
      return result;
    }

    /// <summary>
    /// Выполняет проверку конфигурации прибора
    /// </summary>
    protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
    {
      // Problems accumulate as flags, so one call can report both NoVersion and NoSettings.
      var result = EquipSettingsCheckResultEnum.Ok;
      if (OnGetVersionGroup(equipSettings.Version) == -1)
        result |= EquipSettingsCheckResultEnum.NoVersion;
      // Units1 below 1 means the unit code response was never processed, because the handler
      // always stores at least 1.
      if (equipSettings.Units1 < 1)
        result |= EquipSettingsCheckResultEnum.NoSettings;
      // For old firmware these values are defaulted to "0" in the response handler, so this check
      // passes without the device sending them.
      if (equipSettings["FlowType1"] == null || equipSettings["FlowType2"] == null || equipSettings["FlowType3"] == null)
        result |= EquipSettingsCheckResultEnum.NoSettings;
      return result;
    }

    /// <summary>
    /// На этом этапе подготавливается список установочных параметров и запросы к прибору
    /// </summary>
    protected override void OnGetEquipSettingProcessInfo(EquipSettingProcessInfo esProcessInfo)
    {
      // In a direct exchange the first round sends only the four onlyForOldVersion requests; the
      // rest wait until the firmware version is known.
      if (esProcessInfo.Reason == EquipSettingProcessReasonEnum.DirectExchange)
        esProcessInfo.Requests.RemoveAll(c => !onlyForOldVersion.Contains(c.ParamId));
    }


    /// <summary>
    /// Обработка ответов на запросы установочных параметров
    /// </summary>
    protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<Transport.RequestDef> responses)
    {
      foreach (var req in responses)
      {
        // Every handled case reads only the first parsed value of its response.
        var rd = ResponseData.Parse(req);
        switch (req.ParamId)
        {
          case 23509: // "Version", "Версия прибора"
            esProcessInfo.EquipSettingsInfo["Version"] = rd.Values[0];
            break;
          case 23510:
            // The serial number goes into TempData, not the main settings that
            // OnCheckEquipSettings reads.
            esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = rd.Values[0];
            break;
          case 23507: // "UnitCode1", "Единицы измерения тепла"
            // int.Parse throws if the device returns a non-numeric unit code.
            esProcessInfo.EquipSettingsInfo.Units1 = int.Parse(rd.Values[0]) + 1;
            break;
          // Responses for 23508 and 23523 are accepted but store nothing.
          case 23508: // "UnitCode2", "Единицы измерения расхода"
            break;
          case 23523: //Температура холодной воды
            break;
          case 23572: // "FlowType1", "Расход 1 в архиве"
          case 23573: // "FlowType2", "Расход 2 в архиве"
          case 23574: // "FlowType3", "Расход 3 в архиве"
            // The setting name comes from the id offset: 23573 - 23572 + 1 = 2, giving
            // "FlowType2".
            esProcessInfo.EquipSettingsInfo["FlowType" + (req.ParamId - 23572 + 1).ToString()] = rd.Values[0];
            break;
          default:
            break;
        }

      }

      // After the first-round responses, newer firmware gets requests for every remaining setting
      // and the stage is advanced so they are sent. Old firmware is not asked for FlowType; any
      // FlowType left blank is set to "0" (tonnes) instead.
      if (esProcessInfo.Reason == EquipSettingProcessReasonEnum.DirectExchange && esProcessInfo.Stage == 0) // на этапе 0
      {
        if (!IsOldVersion(esProcessInfo.EquipSettingsInfo))
        {
          // выполняем запросы для последующих стадий
          foreach (var sp in GetEquipSettingParams(esProcessInfo.Reason))
          {
            if (!onlyForOldVersion.Contains(sp.ParamId))
              esProcessInfo.Requests.Add(GetEquipSettingRequest(sp, esProcessInfo.EquipId));
          }
          esProcessInfo.Stage++;
        }
        else
        {
          // устанавливаем расход в тоннах для всех каналов, если не установлено
          for (int i = 1; i <= 3; i++)
          {
            // Only blank entries are replaced, so a FlowType already stored in the settings is
            // kept.
            if (string.IsNullOrWhiteSpace(esProcessInfo.EquipSettingsInfo["FlowType" + i.ToString()]))
              esProcessInfo.EquipSettingsInfo["FlowType" + i.ToString()] = "0";
          }
        }

      }
    }
    #endregion

    #region Архивы и месячные итоги прибора

    /// <summary>
    /// Определение параметров запросов и представления записей таблиц прибора. Вызывается до определения формул расчёта промежуточных таблиц (которых может и не быть).
    /// </summary>
    internal override void OnDefineTable(DefineTableEventArgs args)
    {
      // All three archive ids get identical fields; any other table id gets no fields here.
      int tableId = args.Table.ParamId;
      switch (tableId)
      {
        case 23500:
        case 23501:
        case 23502:             //
                                // архивы
                                //
          args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

          // Energy fields W3 to W6 are divided through ConvertInfo and passed to DefineMakeDelta
          // with a second constant argument, like the m and V fields below.
          for (int iW = 3; iW <= 6; iW++)
            args.DefineMakeDelta(new TableFieldInfo(MeasureParams["W" + iW.ToString()],
              "W" + iW.ToString(), MeasureUnitTypeEnum.GigaJoule, new ConvertInfo(ConvertTypeEnum.Divide, ZeroValue_1_000), TableFieldDataType.Double),
              ZeroValue_1_000_000_000);

          for (int ch_num = 1; ch_num <= 3; ch_num++)
          {
            args.DefineMakeDelta(new TableFieldInfo(MeasureParams["m" + ch_num.ToString()],
              "m" + ch_num.ToString(), MeasureUnitTypeEnum.Ton, new ConvertInfo(ConvertTypeEnum.Divide, ZeroValue_1_000), TableFieldDataType.Double),
              ZeroValue_1_000_000_000);
            // The V field is built with TableFieldDataType.None before Double, unlike m.
            // OnMakePresentRowBegin fills it from m when FlowType is "1".
            args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V" + ch_num.ToString()],
              "V" + ch_num.ToString(), MeasureUnitTypeEnum.MeterCubic, new ConvertInfo(ConvertTypeEnum.Divide, ZeroValue_1_000), TableFieldDataType.None, TableFieldDataType.Double),
              ZeroValue_1_000_000_000);
            // Temperatures are stored in hundredths, so a raw 2345 is presented as 23.45 °C.
            args.Fields.Add(new TableFieldInfo(MeasureParams["t" + ch_num.ToString()],
              "t" + ch_num.ToString(), MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100.0D), TableFieldDataType.Double));
          }

          // The status word is kept as a 32-bit unsigned field and passed to DefineEventPair. Its
          // bits are decoded in OnGetEquipEvents.
          args.DefineEventPair(new TableFieldInfo(MeasureParams["СС"], "СС", TableFieldDataType.UInt32));

          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tнар"],
            "Tнар", MeasureUnitTypeEnum.Second, TableFieldDataType.Double), ZeroValue_UInt32);
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tпр"],
            "Tпр", MeasureUnitTypeEnum.Second, TableFieldDataType.Double), ZeroValue_UInt32);
          // Tнс1 to Tнс5 and Tпр1 to Tпр3 are minute fields created by name only, without a
          // measure parameter, and are registered through DefineMakeTotal.
          for (int i = 1; i <= 5; i++)
            args.DefineMakeTotal(new TableFieldInfo("Tнс" + i.ToString(),
              MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
          for (int i = 1; i <= 3; i++)
            args.DefineMakeTotal(new TableFieldInfo("Tпр" + i.ToString(),
              MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
          args.Fields.Add(new TableFieldInfo("Фрпр", TableFieldDataType.UInt32));

          break;
      }

    }








    /// <summary>
    /// Возвращает номер первого этапа для процедуры конфигурации прибора
    /// </summary>
    public override int GetFirstStage()
    {
      // The configuration procedure reported to callers starts at stage 1.
      return 1;
    }

    /// <summary>
    /// Вызывается в начале обработки текущей записи.
    /// </summary>
    internal override void OnMakePresentRowBegin(MakePresentRowEventArgs args)
    {
      for (int i = 1; i <= 3; i++)
      {
        // The match is on the exact string "1". For a blank setting or any other value, the
        // archived figure stays in m.
        if (args.EquipSettings["FlowType" + i.ToString()] == "1") // расход в архиве в м3
        {
          // For example, with FlowType2 set to "1", V2 takes the value read into m2 and m2 is
          // cleared, so each row shows one of the two.
          args.Fields["V" + i.ToString()].Value = args.Fields["m" + i.ToString()].Value;
          args.Fields["m" + i.ToString()].Value = null;
        }
      }
    }
    #endregion

    #region Группы кодов и события

    /// <summary>
    /// Вызывается для получения списка кодов событий и связанных с ними параметров
    /// </summary>
    internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
    {
      //=============================================================================
      // Код события СС
      //=============================================================================
      if (args.EquipEventGroup.Name.StartsWith("СС"))
      {
        // Channels are indexed by number; ToDictionary throws on a duplicate number. Channels 1 to
        // 3 are defined in the constructor, so lookups by i below succeed.
        var m_dm_titles = MeasureChannels.ToDictionary(it => it.Number);
        //bit 0..4 НС1..НС5
        for (int i = 1; i <= 5; i++)
          args.DefineEquipEvent(i - 1, $"НС{i}");

        //bit 5..7 – отказ ПРi
        //bit 8..10 – Частота ПРi >10 Гц
        //bit 12..14 – Отказ ПТi
        for (int i = 1; i <= 3; i++)
        {
          // Bit offsets per channel: i = 1 gives bits 5, 8 and 12, and i = 3 gives bits 7, 10 and
          // 14. That leaves bit 11 for the current loop and bit 15 for the battery below.
          args.DefineEquipEvent(5 + (i - 1), $"Отказ ПР{i}")
            .DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, m_dm_titles[i]);
          args.DefineEquipEvent(5 + 3 + (i - 1), $"Частота ПР{i} выше 10 Гц")
            .DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, m_dm_titles[i]);
          args.DefineEquipEvent(5 + 3 + 3 + 1 + (i - 1), $"Отказ ПТ{i}")
            .DefineMeaning(CommonEventTypeEnum.Failure_TemperatureSensor, m_dm_titles[i]);
        }
        //bit 11 – Разрыв контура тока
        args.DefineEquipEvent(5 + 3 + 3, "Разрыв контура тока")
          .DefineMeaning(CommonEventTypeEnum.Failure_Equip);
        //bit 15 – Батарея разряжена
        args.DefineEquipEvent(15, "Батарея разряжена")
          .DefineMeaning(CommonEventTypeEnum.LowBattery_Equip);
      }
    }


    #endregion

  }

}
