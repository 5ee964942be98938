/*
 * Describes one heat-metering computer model to the framework. The constructor registers device
 * settings, current parameters, one heat system, three measuring channels, status-word event
 * groups and seven archive tables, each keyed by a numeric device parameter id. The framework then
 * calls the overrides: OnProcessEquipSettingResponses copies read values into EquipSettingsInfo,
 * OnCheckEquipSettings validates them, GetTableFieldSettings picks heat and pressure units from
 * them, OnGetEquipEvents names status-word bits, and OnDefineTable lays out the byte positions of
 * each archive record. These methods find parameters by the names the constructor gave them, so
 * renaming one means changing every place that uses it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ObvaTo.Data
{
  /// <summary>
  /// Device description built on EquipTypeInfo_TVK_Base. Its state is set up once in the
  /// constructor and read by the override methods. Those methods find members by name, such as
  /// MeasureParams["V1"] or an event group name, rather than holding references to them.
  /// </summary>
  public class EquipTypeInfo_TVK_01 : EquipTypeInfo_TVK_Base
  {
    /// <summary>
    /// Row limit passed to the hourly table. At 24 rows a day, 62 days need 1488 rows, so 1504
    /// leaves 16 spare rows. It is public, so code outside this class can read the same limit.
    /// </summary>
    public const int MaxRowCountHour = 1504;    // 62 дня с запасом

    /// <summary>
    /// Parameter ids of the archive tables. Each id is used twice: in the constructor to register
    /// the table with its row limit, and in OnDefineTable as a switch case that supplies its
    /// fields. A new table needs both.
    /// </summary>
    private const int HourArchiveCommon = 232580;
    private const int DailyArchiveCommon = 232581;
    private const int MonthlyArchiveCommon = 232582;
    private const int TotalDailyArchiveCommon = 232583;
    private const int TotalMonthlyArchiveCommon = 232584;
    /// <summary>
    /// The two summary tables share one case in OnDefineTable, which combines the fields of the
    /// common tables with those of the total tables.
    /// </summary>
    private const int SummaryDailyArchive = 232585;
    private const int SummaryMonthlyArchive = 232586;

    /// <summary>
    /// Order matters here. Measure params must be defined before the DefineEquipEventGroup calls
    /// that read them back from MeasureParams, and before any table layout names them. The archive
    /// tables registered at the end each get a row limit: MaxRowCountHour for the hourly one, 730
    /// for each daily one and 48 for each monthly one. The hourly table and the two summary tables
    /// pass true as the third TableInfo argument; the other four pass false.
    /// </summary>
    public EquipTypeInfo_TVK_01(EquipTypeInfoSettings settings)
      : base(settings)
    {
      // Declares that this type offers both current parameters and archives; both kinds are
      // defined below.
      Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;

      // Параметры прибора
      DefineSettings(new EquipSettingParam(0x38A40,                                     // Версия прибора 
        EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.String))
        .ReadOnly = true;
      // Serial number setting. OnProcessEquipSettingResponses stores its value in TempData rather
      // than in the setting indexer, unlike the other settings it handles.
      DefineSettings(new EquipSettingParam(0x38A4A, // Заводской номер прибора
        EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));
      // Id 0x38A99 is defined twice: here as the UnitCode1 setting read as a string, and below as
      // the ContractDay measure param. Both reads go through the same device id.
      DefineSettings(new EquipSettingParam(0x38A99,                              // Дата отчета 
        EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Дата отчета", EquipSettingParamValueTypeEnum.String));

      // List-typed setting whose stored values are the codes "0" and "1". GetTableFieldSettings
      // turns Units2 code 0 into gigacalories and 1 into gigajoules, the same pairing as the list
      // entries added below.
      var es_Ed2 = DefineSettings(new EquipSettingParam(0x38A97,                                // Единицы измерения тепловой энергии Гкал/ГДж
        EquipSettingParamPurposeEnum.All, null, "UnitCode2", "Единицы измерения тепловой энергии", EquipSettingParamValueTypeEnum.List));
      // Keys are raw codes as strings and values are the displayed unit names. A third code here
      // would also need a case in GetTableFieldSettings; without one, heat fields fall back to the
      // base settings.
      es_Ed2.values.Add("0", "Гкал");
      es_Ed2.values.Add("1", "ГДж");

      // Pressure unit setting, paired with the Units3 switch in GetTableFieldSettings: code 0
      // gives megapascals and code 1 gives kgf/cm².
      var es_Ed3 = DefineSettings(new EquipSettingParam(0x38A98,                                // Единицы измерения давления МПа/кгс/см2
        EquipSettingParamPurposeEnum.All, null, "UnitCode3", "Единицы измерения давления", EquipSettingParamValueTypeEnum.List));
      // Any other code makes pressure fields fall back to the base class settings.
      es_Ed3.values.Add("0", "МПа");
      es_Ed3.values.Add("1", "кгс/см2");

      // Stored as a string. OnProcessEquipSettingResponses fills it from the first response value,
      // like the other settings.
      DefineSettings(new EquipSettingParam(0x38A5F,                                     // схема регистрации 1 
        EquipSettingParamPurposeEnum.All, null, "UnitCode4", "Схема измерения 1", EquipSettingParamValueTypeEnum.String));


      // The four checksum settings are read-only. OnCheckEquipSettings reports NoSettings when any
      // of them is null, so each of the four ids needs a case in the response switch that stores
      // it.
      DefineSettings(new EquipSettingParam(0x38BB7,                                    // КС Микропрограммы вычислителя
        EquipSettingParamPurposeEnum.All, null, "CrcSoftware", "КС МЧ"))
        .ReadOnly = true;

      // The name CrcSoftware2 keeps this value apart from CrcSoftware in EquipSettingsInfo; both
      // are checked for null.
      DefineSettings(new EquipSettingParam(0x38BB6,                                    // КС прикладной части ПО
        EquipSettingParamPurposeEnum.All, null, "CrcSoftware2", "КС ПО"))
        .ReadOnly = true;

      // Read-only like the other checksums; OnProcessEquipSettingResponses stores it under
      // CrcSettings, the name OnCheckEquipSettings tests.
      DefineSettings(new EquipSettingParam(0x38BB8,                                    // КС Настроечных параметров
        EquipSettingParamPurposeEnum.All, null, "CrcSettings", "КС Настроечных параметров"))
        .ReadOnly = true;

      // Last of the four checksum settings; the measure params below reuse all four ids.
      DefineSettings(new EquipSettingParam(0x38BB9,                                    // КС Калибровочных параметров
        EquipSettingParamPurposeEnum.All, null, "CrcCalibration", "КС Калибровочных параметров"))
        .ReadOnly = true;


      // Неизменяемые параметры
      DefineMeasureParam(new MeasureParam("Time", 0x38A41,                       // Текущие дата и время
        CommonParamEnum.DateTime));

      // Shares id 0x38A99 with the UnitCode1 setting, so the same device value appears both as a
      // setting and as a current parameter.
      DefineMeasureParam(new MeasureParam("ContractDay", 0x38A99,                       // день контрактного часа
        CommonParamEnum.ContractDay));

      // Each checksum id here is also a setting above. КСПО and КСПО2 both carry
      // CommonParamEnum.CrcSoftware, so the common meaning alone does not tell them apart; only
      // their names do.
      DefineMeasureParam(new MeasureParam("КСПО", 0x38BB7,                       // КСПО
        CommonParamEnum.CrcSoftware));
      DefineMeasureParam(new MeasureParam("КСПО2", 0x38BB6,                      // КСПО2
        CommonParamEnum.CrcSoftware));
      DefineMeasureParam(new MeasureParam("КС", 0x38BB8,                         // КС настроечных параметров
        CommonParamEnum.CrcSettings));
      DefineMeasureParam(new MeasureParam("КСК", 0x38BB9,                        // КСК калибровочных параметров
        CommonParamEnum.CrcCalibration));


      // Flags for the kinds of systems this device supports. SO, GVS, HVS, Refill and STV also
      // appear among the channel types each channel accepts below; SV appears only here.
      SchemeSystemType = SchemeSystemTypeEnum.SO | SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.SV | SchemeSystemTypeEnum.STV;

      // Системно-зависимые параметры
      int[] qTs = { 0x38C0E };
      // Each system-level array holds one parameter id per heat system and is indexed with ts - 1
      // in the loop below. They have one entry because the loop runs only for ts = 1. Raising the
      // loop bound without adding ids would throw IndexOutOfRangeException.
      int[] qoTs = { 0x38C0F };
      int[] qgvsTs = { 0x38C10 };
      int[] qizTs = { 0x38C11 };
      int[] qepTs = { 0x38C12 };
      int[] qfTs = { 0x38C13 };
      int[] qdtTs = { 0x38C14 };
      int[] qmaxTs = { 0x38C15 };
      int[] qminTs = { 0x38C16 };
      int[] dmTs = { 0x38C17 };
      int[] tSumTs = { 0x38C1F };
      int[] tIdleTs = { 0x38C20 };
      int[] tWorkTs = { 0x38C21 };
      int[] tMinTs = { 0x38C26 };
      int[] tMaxTs = { 0x38C25 };
      int[] tDtTs = { 0x38C24 };
      int[] tNoDataTs = { 0x38C23 };
      int[] tEpTs = { 0x38C22 };
      int[] nsTs = { 0x38C1E };

      // Temperature ids for channels 1 and 2 only, read with nChan - 1 inside the nChan <= 2
      // branch; the same holds for vTs and gvTs.
      int[] tTs1 = { 0x38BE7, 0x38BE8 };

      // Per-channel ids with three entries, one for each of channels 1 to 3. vThv feeds V, gvThv
      // feeds Gv, pThv feeds P, and nsChan feeds the channel status word.
      int[] vThv = { 0x38BCF, 0x38BD0, 0x38BD1 };
      int[] gvThv = { 0x38BDB, 0x38BDC, 0x38BDD };
      // As the channel loop shows, vTs feeds the mass param M and gvTs feeds the mass flow Gm, not
      // volume values.
      int[] vTs = { 0x38BD5, 0x38BD6 };
      int[] gvTs = { 0x38BE1, 0x38BE2 };
      int[] pThv = { 0x38BED, 0x38BEE, 0x38BEF };
      int[] nsChan = { 0x38C04, 0x38C05, 0x38C06 };

      // Device-wide cold-water temperature and pressure. Every archive layout reads tхв and Pхв by
      // these names.
      DefineMeasureParam(new MeasureParam("tхв", 0x38BEC, CommonParamEnum.TemperatureColdWater));                                           // температура холодной воды для расчетов
      DefineMeasureParam(new MeasureParam("Pхв", 0x38BF3, CommonParamEnum.PressureColdWater));                                // Pхв расчетное значение давления хол.воды
      DefineMeasureParam(new MeasureParam("tхв.удал", 0x38A9F, CommonParamEnum.SetDataTemperatureColdWater));
      // The two device-wide status words. Each gets an event group at the end of the constructor,
      // and OnGetEquipEvents names the bits of each group.
      DefineMeasureParam(new MeasureParam("НС_апп", 0x38C0A, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));               // слово состояния аппаратуры
      DefineMeasureParam(new MeasureParam("НС_общ", 0x38C0B, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));               // слово состояния общих параметров тс
      // Defined with a param group instead of a single common param, and marked with
      // SetIsNoDefault. Твкл and Твыкл are read by name into every archive layout.
      DefineMeasureParam(new MeasureParam("Твкл", 0x38BF4, CommonParamGroupEnum.TimeWork)                 // Время включения узла
        .SetIsNoDefault());
      DefineMeasureParam(new MeasureParam("Твыкл", 0x38BF5, CommonParamEnum.TimeIdlePowerLack));            // Время выключения узла




      #region Схема

      // Loop over heat systems, running once with ts = 1. The names it builds, such as Q_Тс1 and
      // НС_Тс1, are the exact keys OnDefineTable and OnGetEquipEvents use, so the suffix format
      // must stay as it is.
      for (int ts = 1; ts <= 1; ts++)
      {
        // The system number ts becomes MeasureSystem.Number. OnGetEquipEvents matches this number
        // against the digits after "НС_Тс" when it looks up the system for the stop event.
        var systemTs = new MeasureSystem(ts, $"ТС{ts}");
        DefineMeasureSystem(systemTs);

        // Each system param is bound to systemTs and takes its id from the matching array. Several
        // share a param group; for example, Tсчет_Тс and Tраб_Тс are both TimeWork.
        DefineMeasureParam(new MeasureParam(systemTs, "Q_Тс" + ts, qTs[ts - 1], CommonParamGroupEnum.ThermalEnergyConsumed));                                                                  // суммарное количесто теплоты 
        DefineMeasureParam(new MeasureParam(systemTs, "Qо_Тс" + ts, qoTs[ts - 1], CommonParamEnum.ThermalEnergyConsumedSO));                                           // количество теплоты на отопление
        DefineMeasureParam(new MeasureParam(systemTs, "Qгвс_Тс" + ts, qgvsTs[ts - 1], CommonParamEnum.ThermalEnergyConsumedGVS));                                         // количество теплоты на горячее водоснабжение
        DefineMeasureParam(new MeasureParam(systemTs, "Qиз_Тс" + ts, qizTs[ts - 1], CommonParamGroupEnum.ThermalEnergyAtWork));                                      // количество теплоты, определяемое при исправной работе
        DefineMeasureParam(new MeasureParam(systemTs, "Qэп_Тс" + ts, qepTs[ts - 1], CommonParamGroupEnum.ThermalEnergyAtPowerLack));                                 // "количество теплоты, определяемое при перерыве электропитания
        DefineMeasureParam(new MeasureParam(systemTs, "Qф_Тс" + ts, qfTs[ts - 1], CommonParamGroupEnum.ThermalEnergyAtSensorFailure));                               // количество теплоты, определяемое при отказе части датчиков
        DefineMeasureParam(new MeasureParam(systemTs, "Qdt_Тс" + ts, qdtTs[ts - 1], CommonParamGroupEnum.ThermalEnergyAtDeltaTMoreDifferenceTemperatures));           // количество теплоты, определяемое при [t1-t2] > DeltaTMin
        DefineMeasureParam(new MeasureParam(systemTs, "Qmax_Тс" + ts, qmaxTs[ts - 1], CommonParamGroupEnum.ThermalEnergyAtGMoreGmax));                                         // количество теплоты, определяемое при G1 > Gmax
        DefineMeasureParam(new MeasureParam(systemTs, "Qmin_Тс" + ts, qminTs[ts - 1], CommonParamGroupEnum.ThermalEnergyAtGLessGmin));                               // количество теплоты, определяемое при G1 <= Gmin
        DefineMeasureParam(new MeasureParam(systemTs, "dM_Тс" + ts, dmTs[ts - 1], CommonParamGroupEnum.WeightConsumed));                                                // суммарная масса воды из ТС
        DefineMeasureParam(new MeasureParam(systemTs, "Tсчет_Тс" + ts, tSumTs[ts - 1], CommonParamGroupEnum.TimeWork));                                 // время наработки узла
        DefineMeasureParam(new MeasureParam(systemTs, "Tост_Тс" + ts, tIdleTs[ts - 1], CommonParamGroupEnum.TimeIdle));                                       // время простоя узла
        DefineMeasureParam(new MeasureParam(systemTs, "Tраб_Тс" + ts, tWorkTs[ts - 1], CommonParamGroupEnum.TimeWork));                                        // время работы узла
        DefineMeasureParam(new MeasureParam(systemTs, "Tmin_Тс" + ts, tMinTs[ts - 1], CommonParamGroupEnum.TimeGLessGmin));                                     // время G <= Gmin
        DefineMeasureParam(new MeasureParam(systemTs, "Tmax_Тс" + ts, tMaxTs[ts - 1], CommonParamGroupEnum.TimeGMoreGmax));                                     // время G > Gmax
        DefineMeasureParam(new MeasureParam(systemTs, "Tdt_Тс" + ts, tDtTs[ts - 1], CommonParamGroupEnum.TimeDeltaTMoreDifferenceTemperatures));                 // время t1 - t2 > DeltaTMin
        DefineMeasureParam(new MeasureParam(systemTs, "Tф_Тс" + ts, tNoDataTs[ts - 1], CommonParamGroupEnum.TimeIdleFailure));                                 // время fатказа части датчиков
        DefineMeasureParam(new MeasureParam(systemTs, "Tэп_Тс" + ts, tEpTs[ts - 1], CommonParamEnum.TimeIdlePowerLack));                                 // время отключения питания
        // Within this loop only the status word is flagged true with the binary status format,
        // like the other status words in this file.
        DefineMeasureParam(new MeasureParam(systemTs, "НС_Тс" + ts, nsTs[ts - 1], true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));                      // Слово состояния ТС

        // Reads the param just defined back by name, so this call must stay after the
        // DefineMeasureParam for НС_Тс. The group name equals the param name, and OnGetEquipEvents
        // parses the system number from it.
        DefineEquipEventGroup(MeasureParams[$"НС_Тс{ts}"], new EquipEventGroup($"НС_Тс{ts}", BitNumberStyleEnum.BitNumber));
      }
      #endregion
      #region Каналы

      // A single channel group holds all three channels.
      var channelGroup = new MeasureChannelGroup();
      DefineMeasureChannelGroup(channelGroup);

      // Channels 1 to 3 index the three-entry arrays with nChan - 1. Channel 3 gets only volume,
      // flow, pressure and status params, because the mass, mass-flow and temperature arrays have
      // just two entries.
      for (int nChan = 1; nChan <= 3; nChan++)
      {
        // Every channel accepts the same eight scheme channel types. OnGetEquipEvents later finds
        // the channel by the number set here, through MeasureChannels.First.
        var mcTvk = new MeasureChannel(channelGroup, nChan, $"Канал {nChan}",
          SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.SO_out_rev,
          SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.Refill,
          SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV);
        DefineMeasureChannel(mcTvk);

        // V carries two common meanings, VolumeDirect and Volume; the other channel params carry
        // one each.
        DefineMeasureParam(new MeasureParam(mcTvk, "V" + nChan, vThv[nChan - 1], CommonParamEnum.VolumeDirect, CommonParamEnum.Volume));                    // Объем нарастающим итогом
        DefineMeasureParam(new MeasureParam(mcTvk, "Gv" + nChan, gvThv[nChan - 1], CommonParamEnum.ExpenseVolume));                                         // объемный расход
        DefineMeasureParam(new MeasureParam(mcTvk, "P" + nChan, pThv[nChan - 1], CommonParamEnum.Pressure));                                                 // избыточное давление

        // Status word of the channel. Its event group is defined at the end of this iteration,
        // once the param exists.
        DefineMeasureParam(new MeasureParam(mcTvk, "НС_Кан" + nChan, nsChan[nChan - 1], true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));               // слово состояния Канала 

        // This guard matches the two-entry vTs, gvTs and tTs1 arrays. The archive layouts likewise
        // refer only to M1, M2, t1 and t2.
        if (nChan <= 2)
        {
          DefineMeasureParam(new MeasureParam(mcTvk, "M" + nChan, vTs[nChan - 1], CommonParamEnum.Weight));                                                 // масса воды прямая
          DefineMeasureParam(new MeasureParam(mcTvk, "Gm" + nChan, gvTs[nChan - 1], CommonParamEnum.ExpenseWeight));                                        // массовый расход
          DefineMeasureParam(new MeasureParam(mcTvk, "t" + nChan, tTs1[nChan - 1], CommonParamEnum.Temperature));                                           // температура воды
        }
        // The group name is НС_Кан plus the channel number. OnGetEquipEvents strips the
        // six-character prefix to get the number back, so "НС_Кан3" yields 3.
        DefineEquipEventGroup(MeasureParams["НС_Кан" + nChan], new EquipEventGroup($"НС_Кан{nChan}", BitNumberStyleEnum.BitNumber));
      }
      #endregion

      // The device-wide status groups are defined after all params exist. OnGetEquipEvents matches
      // their names exactly.
      DefineEquipEventGroup(MeasureParams["НС_апп"], new EquipEventGroup("НС_апп", BitNumberStyleEnum.BitNumber));
      DefineEquipEventGroup(MeasureParams["НС_общ"], new EquipEventGroup("НС_общ", BitNumberStyleEnum.BitNumber));


      #region Архивы
      // Часовой архив
      DefineTable(new TableInfo(HourArchiveCommon, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, MaxRowCountHour));

      // Суточный архив
      DefineTable(new TableInfo(DailyArchiveCommon, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 730));

      // Месячный архив
      DefineTable(new TableInfo(MonthlyArchiveCommon, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 48));

      // Итоговый суточный архив
      DefineTable(new TableInfo(TotalDailyArchiveCommon, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 730));

      // Итоговый месячный архив
      DefineTable(new TableInfo(TotalMonthlyArchiveCommon, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 48));


      // Суточный архив суммарных приращений
      DefineTable(new TableInfo(SummaryDailyArchive, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 730));

      // Месячный архив суммарных приращений
      DefineTable(new TableInfo(SummaryMonthlyArchive, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 48));
      #endregion
    }

    /// <summary>
    /// Maps a version string to a version group. Null gives -1. Otherwise the first 15 characters
    /// are skipped and the rest goes to GetVersionParts. Only a parsed first part equal to 1 gives
    /// group 0; a null parts list or any other first part gives -1, which OnCheckEquipSettings
    /// treats as no version.
    /// </summary>
    protected override int OnGetVersionGroup(string version)
    {
      if (version == null)
        return -1;

      var s = version.Substring(15);
      var l = GetVersionParts(s, 2, 2);
      if (l != null)
      {
        // Only l[0] is compared and l[1] is never examined, so any second part is accepted once
        // the first part is 1.
        if (l[0] == 1)  // ВКТ-7 1.02-
          return 0;
      }

      return -1;
    }

    /// <summary>
    /// Checks the settings read from the device and returns a set of flags. Each problem ORs its
    /// flag in, so several can show at once. For example, a null Version and a null CrcSettings
    /// give NoVersion | NoSettings, while two null checksums still set NoSettings only once.
    /// </summary>
    protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings,
      EquipSettingsCheckReasonEnum checkReason)
    {
      var result = EquipSettingsCheckResultEnum.Ok;

      // Проверяем версию прибора
      var versionGroupNo = OnGetVersionGroup(equipSettings.Version);
      // OnGetVersionGroup returns -1 both for a null version and for one it does not recognise, so
      // both cases raise the same flag.
      if (versionGroupNo == -1)
        result |= EquipSettingsCheckResultEnum.NoVersion;

      // Проверяем настройки
      for (int i = 1; i <= 4; i++)
      {
        // Numbered settings 1 to 4 must not be negative. The loop stops at the first negative one,
        // because further hits would only set the same flag again.
        if (equipSettings[i] < 0)
        {
          result |= EquipSettingsCheckResultEnum.NoSettings;
          break;
        }
      }

      // All four checksums must hold a value. A null in any one of them counts as missing
      // settings, the same flag the numbered checks raise.
      if (equipSettings["CrcSoftware"] == null
        || equipSettings["CrcSoftware2"] == null
        || equipSettings["CrcSettings"] == null
        || equipSettings["CrcCalibration"] == null)
      {
        result |= EquipSettingsCheckResultEnum.NoSettings;
      }

      // Setting 1 must also lie in 1..31: 0 or 32 set NoSettings, while 1 and 31 pass. A negative
      // value has already set the flag in the loop, and ORing it again changes nothing.
      if (equipSettings[1] < 1 || equipSettings[1] > 31)
      {
        result |= EquipSettingsCheckResultEnum.NoSettings;
      }

      return result;
    }

    /// <summary>
    /// Copies device responses into EquipSettingsInfo. Each response is parsed with
    /// ResponseData.Parse and dispatched on its ParamId, and only the first parsed value is kept.
    /// The cases cover the settings ids from the constructor; a response with any other id is
    /// parsed and then ignored. If two responses share an id, the later one overwrites the earlier.
    /// </summary>
    protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo,
      List<ObvaTo.Data.Transport.RequestDef> responses)
    {
      foreach (var rs in responses)
      {
        // Parsing happens before the switch, so it runs even for ids that no case handles.
        var rd = ResponseData.Parse(rs);
        switch (rs.ParamId)
        {
          // The version string stored here is what OnCheckEquipSettings passes to
          // OnGetVersionGroup.
          case 0x38A40:
            esProcessInfo.EquipSettingsInfo["Version"] = rd.Values[0];
            break;
          // The serial number goes to TempData rather than to the setting indexer, which keeps it
          // apart from the values the other cases store.
          case 0x38A4A:
            esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = rd.Values[0];
            break;

          // The unit codes are stored under UnitCode1 to UnitCode4, the names the constructor gave
          // these settings.
          case 0x38A99:
            esProcessInfo.EquipSettingsInfo["UnitCode1"] = rd.Values[0];
            break;
          case 0x38A97:
            esProcessInfo.EquipSettingsInfo["UnitCode2"] = rd.Values[0];
            break;
          case 0x38A98:
            esProcessInfo.EquipSettingsInfo["UnitCode3"] = rd.Values[0];
            break;
          case 0x38A5F:
            esProcessInfo.EquipSettingsInfo["UnitCode4"] = rd.Values[0];
            break;


          // The checksum names here must match the names OnCheckEquipSettings tests for null, or a
          // value read correctly would still be reported as missing.
          case 0x38BB7:
            esProcessInfo.EquipSettingsInfo["CrcSoftware"] = rd.Values[0];
            break;
          case 0x38BB6:
            esProcessInfo.EquipSettingsInfo["CrcSoftware2"] = rd.Values[0];
            break;
          case 0x38BB8:
            esProcessInfo.EquipSettingsInfo["CrcSettings"] = rd.Values[0];
            break;
          case 0x38BB9:
            esProcessInfo.EquipSettingsInfo["CrcCalibration"] = rd.Values[0];
            break;
        }
      }
    }

    /// <summary>
    /// Names the bits of each status-word event group, dispatching on the group name: the two
    /// device-wide groups by exact name, and channel and system groups by prefix. A bit gets a
    /// common meaning only where DefineMeaning is called. Channel failures and range breaches are
    /// tied to their channel, and the system stop to its system. A group whose name matches no
    /// branch gets no events.
    /// </summary>
    internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
    {
      if (args.EquipEventGroup.Name == "НС_апп")
      {
        // Bits 0 to 7 of the hardware word are all marked as equipment failures.
        args.DefineEquipEvent(0, "Сбой КС ПО").DefineMeaning(CommonEventTypeEnum.Failure_Equip);
        args.DefineEquipEvent(1, "Отказ внешней памяти DATAFLASH").DefineMeaning(CommonEventTypeEnum.Failure_Equip);
        args.DefineEquipEvent(2, "Отказ внешней памяти SRAM").DefineMeaning(CommonEventTypeEnum.Failure_Equip);
        args.DefineEquipEvent(3, "Отказ АЦП").DefineMeaning(CommonEventTypeEnum.Failure_Equip);
        args.DefineEquipEvent(4, "Отказ RTC").DefineMeaning(CommonEventTypeEnum.Failure_Equip);
        args.DefineEquipEvent(5, "Сбой в хранилище итоговых счетчиков").DefineMeaning(CommonEventTypeEnum.Failure_Equip);
        args.DefineEquipEvent(6, "Сбой в хранилище настроечных параметров").DefineMeaning(CommonEventTypeEnum.Failure_Equip);
        args.DefineEquipEvent(7, "Сбой при создании архивной записи").DefineMeaning(CommonEventTypeEnum.Failure_Equip);
        // Bits 8 to 10 are recovery and skip notices with no common meaning attached.
        args.DefineEquipEvent(8, "Восстановление данных итоговых счетчиков");
        args.DefineEquipEvent(9, "Восстановление настроечных параметров");
        args.DefineEquipEvent(10, "Пропуск архивной записи");
        // Bit 11 counts as a shutdown, bit 12 as another failure and bit 13 as low battery. No
        // bits above 13 are named.
        args.DefineEquipEvent(11, "Сброс вычислителя от пропадания питания").DefineMeaning(CommonEventTypeEnum.Shutdown_Equip);
        args.DefineEquipEvent(12, "Системный сброс").DefineMeaning(CommonEventTypeEnum.Failure_Equip);
        args.DefineEquipEvent(13, "Разряд батареи").DefineMeaning(CommonEventTypeEnum.LowBattery_Equip);
      }

      else if (args.EquipEventGroup.Name == "НС_общ")
      {
        // The common word holds input, output, mode and state flags; none of its 14 bits gets a
        // common meaning.
        args.DefineEquipEvent(0, "Сигнал на входе UV1");
        args.DefineEquipEvent(1, "Сигнал на входе UV2");
        args.DefineEquipEvent(2, "Сигнал на входе UV3");
        args.DefineEquipEvent(3, "Сигнал на входе UV4");
        args.DefineEquipEvent(4, "Сигнал на входе UV5");
        args.DefineEquipEvent(5, "Сигнал на входе UV6");
        args.DefineEquipEvent(6, "Сигнал на входе IN");
        args.DefineEquipEvent(7, "Сигнал на выходе OUT");
        args.DefineEquipEvent(8, "Режим ПОВЕРКА");
        args.DefineEquipEvent(9, "Режим НАСТРОЙКА");
        args.DefineEquipEvent(10, "Режим КАЛИБРОВКА");
        args.DefineEquipEvent(11, "Коррекция времени");
        args.DefineEquipEvent(12, "Летний период");
        args.DefineEquipEvent(13, "Автономный режим");
      }

      else if (args.EquipEventGroup.Name.StartsWith("НС_Кан"))
      {
        // The channel number is the group name after its six-character prefix "НС_Кан"; "НС_Кан2"
        // gives 2 and selects channel 2 from MeasureChannels. The constructor creates groups only
        // for existing channels. A suffix that is not a number would make int.Parse throw, and a
        // number with no channel would make First throw.
        var ch = MeasureChannels.First(it => it.Number == int.Parse(args.EquipEventGroup.Name.Remove(0, 6)));
        // Sensor failures and flow range breaches are tied to the channel found above. Bits 1, 2
        // and 6 get no common meaning.
        args.DefineEquipEvent(0, "Отказ ПР").DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, ch);
        args.DefineEquipEvent(1, "Пустая труба");
        args.DefineEquipEvent(2, "Gv < G_отc");
        args.DefineEquipEvent(3, "G_отc < Gv < G_min").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, ch);
        args.DefineEquipEvent(4, "Gv > G_max").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, ch);
        args.DefineEquipEvent(5, "Отказ ПТ").DefineMeaning(CommonEventTypeEnum.Failure_TemperatureSensor, ch);
        args.DefineEquipEvent(6, "t < t_min t > t_max");
        args.DefineEquipEvent(7, "Отказ ПД").DefineMeaning(CommonEventTypeEnum.Failure_PressureSensor, ch);
      }

      else if (args.EquipEventGroup.Name.StartsWith("НС_Тс"))
      {
        // Same scheme for systems, with the five-character prefix "НС_Тс": "НС_Тс1" gives system
        // 1, the only system the constructor creates.
        var system = MeasureSystems.First(it => it.Number == int.Parse(args.EquipEventGroup.Name.Remove(0, 5)));
        // Bits 1 to 3 and 5 map to common meanings with no system attached. Bits 8 to 11 are not
        // named.
        args.DefineEquipEvent(0, "Q < 0");
        args.DefineEquipEvent(1, "dP < dP_ min").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Pressure_Lo);
        args.DefineEquipEvent(2, "dt < 0").DefineMeaning(CommonEventTypeEnum.ReverseMoreDirect_Temperature);
        args.DefineEquipEvent(3, "dt < dt_min").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature_Lo);
        args.DefineEquipEvent(4, "Gm1(3) * Kпр >= Gm2(4) > Gm1(3)");
        args.DefineEquipEvent(5, "Gm2(4) > Gm1(3) * Kпр").DefineMeaning(CommonEventTypeEnum.ReverseMoreDirect_ExpenseWeight);
        args.DefineEquipEvent(6, "Gm2(4) * Kпр >= Gm1(3) > Gm2(4)");
        args.DefineEquipEvent(7, "Gm1(3) > Gm2(4) * Kпр");
        args.DefineEquipEvent(12, "Отсутствие питания").DefineMeaning(CommonEventTypeEnum.Shutdown_Equip);
        args.DefineEquipEvent(13, "W = Wдог");
        // Of all the system bits, only the stop event is tied to the system found above.
        args.DefineEquipEvent(14, "Останов ТС").DefineMeaning(CommonEventTypeEnum.Stop_System, system);
      }
    }


    /// <summary>
    /// Returns unit settings for archive fields. Heat-energy fields follow the Units2 code and
    /// pressure fields the Units3 code. Everything else comes from the base class, including
    /// unknown codes and fields with null Settings. Pressure units also carry a divisor for the raw
    /// value; heat-energy units are returned without any conversion.
    /// </summary>
    public override TableFieldSettings GetTableFieldSettings(TableFieldInfo tableField, EquipSettingsInfo equipSettings)
    {
      // Специфичные настройки можно вернуть только для определенных полей, для остальных - базовые настройки
      if (tableField.Settings != null && tableField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.ThermalEnergy)
      {
        // Code 0 gives gigacalories and code 1 gives gigajoules. Any other value leaves the switch
        // and reaches the base call at the end.
        switch (equipSettings.Units2)
        {
          case 0:
            return new TableFieldSettings(MeasureUnitTypeEnum.GigaCalorie);
          case 1:
            return new TableFieldSettings(MeasureUnitTypeEnum.GigaJoule);
        }
      }
      else if (tableField.Settings != null && tableField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.Pressure)
      {
        switch (equipSettings.Units3)
        {
          case 0:
            // Megapascals divide by ZeroValue_10_000 and kgf/cm² by ZeroValue_1_000, so the same
            // raw pressure is scaled differently for each unit.
            return new TableFieldSettings(MeasureUnitTypeEnum.MegaPascal, new ConvertInfo(ConvertTypeEnum.Divide, ZeroValue_10_000));
          case 1:
            return new TableFieldSettings(MeasureUnitTypeEnum.KiloGramForceSquareCentimeter, new ConvertInfo(ConvertTypeEnum.Divide, ZeroValue_1_000));
        }
      }
      // Reached for other unit groups, for null Settings, and for codes other than 0 and 1.
      return base.GetTableFieldSettings(tableField, equipSettings);
    }

    /// <summary>
    /// Supplies the fields of each archive table, chosen by the table's ParamId. Each field gives
    /// its byte position in the device record through AddressToPosition, a raw device type with its
    /// size, and the stored data type. Counters go through DefineMakeTotal or DefineMakeDelta,
    /// status words through DefineEventPair, and plain readings through Fields.Add. Every
    /// MeasureParams key used here is defined in the constructor. A table id with no case gets no
    /// fields.
    /// </summary>
    internal override void OnDefineTable(DefineTableEventArgs args)
    {
      switch (args.Table.ParamId)
      {
        // Часовой, суточный и месячный архивный уровни
        case HourArchiveCommon:
        // The hourly, daily and monthly tables share one record layout, so a change here affects
        // all three.
        case DailyArchiveCommon:
        case MonthlyArchiveCommon:

          #region Базовые поля

          // Time comes first in every layout and has no device position.
          args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
          // Volumes V1 to V3 are 4-byte floats at bytes 4, 8 and 12. Bytes 16 to 27 are not mapped
          // before M1 at 28.
          args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V1"], "V1", MeasureUnitTypeEnum.MeterCubic,
            TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)
            { AddressToPosition = new Dictionary<int, int> { { 0, 4 } } }));

          args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V2"], "V2", MeasureUnitTypeEnum.MeterCubic,
            TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)
            { AddressToPosition = new Dictionary<int, int> { { 0, 8 } } }));

          args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V3"], "V3", MeasureUnitTypeEnum.MeterCubic,
            TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)
            { AddressToPosition = new Dictionary<int, int> { { 0, 12 } } }));

          // Masses exist only for channels 1 and 2, the only channels the constructor gave M
          // params.
          args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M1"], "M1", MeasureUnitTypeEnum.Ton,
            TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)
            { AddressToPosition = new Dictionary<int, int> { { 0, 28 } } }));

          args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M2"], "M2", MeasureUnitTypeEnum.Ton,
            TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)
            { AddressToPosition = new Dictionary<int, int> { { 0, 32 } } }));

          // Temperatures are signed 2-byte values divided by 100: a raw 6523 becomes 65.23 °C and
          // a raw -150 becomes -1.5 °C.
          args.Fields.Add(new TableFieldInfo(MeasureParams["t1"], "t1", MeasureUnitTypeEnum.Celsius,
            new ConvertInfo(ConvertTypeEnum.Divide, 100d), // Не умножаем - параметры выдаются в Цельсиях
            TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2)
            { AddressToPosition = new Dictionary<int, int> { { 0, 52 } } }));

          args.Fields.Add(new TableFieldInfo(MeasureParams["t2"], "t2", MeasureUnitTypeEnum.Celsius,
            new ConvertInfo(ConvertTypeEnum.Divide, 100d), // Не умножаем - параметры выдаются в Цельсиях
            TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2)
            { AddressToPosition = new Dictionary<int, int> { { 0, 54 } } }));

          args.Fields.Add(new TableFieldInfo(MeasureParams["tхв"], "tхв", MeasureUnitTypeEnum.Celsius,
            new ConvertInfo(ConvertTypeEnum.Divide, 100d), // Не умножаем - параметры выдаются в Цельсиях
            TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2)
            { AddressToPosition = new Dictionary<int, int> { { 0, 62 } } }));

          // Pressures are unsigned 2-byte values declared with the Pressure unit group rather than
          // a fixed unit. For fields whose settings carry that group, GetTableFieldSettings
          // chooses megapascals or kgf/cm² along with the divisor.
          args.Fields.Add(new TableFieldInfo(MeasureParams["P1"], "P1", MeasureUnitGroupTypeEnum.Pressure,
            TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2)
            { AddressToPosition = new Dictionary<int, int> { { 0, 64 } } }));

          args.Fields.Add(new TableFieldInfo(MeasureParams["P2"], "P2", MeasureUnitGroupTypeEnum.Pressure,
            TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2)
            { AddressToPosition = new Dictionary<int, int> { { 0, 66 } } }));

          args.Fields.Add(new TableFieldInfo(MeasureParams["P3"], "P3", MeasureUnitGroupTypeEnum.Pressure,
            TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2)
            { AddressToPosition = new Dictionary<int, int> { { 0, 68 } } }));

          args.Fields.Add(new TableFieldInfo(MeasureParams["Pхв"], "Pхв", MeasureUnitGroupTypeEnum.Pressure,
            TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2)
            { AddressToPosition = new Dictionary<int, int> { { 0, 76 } } }));

          // In this layout the time counters are 2-byte unsigned values, so one record holds at
          // most 65535 seconds per counter. The total tables hold the same counters as 4-byte
          // values.
          args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Твкл"], "Твкл", MeasureUnitTypeEnum.Second,
            TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2)
            { AddressToPosition = new Dictionary<int, int> { { 0, 78 } } }));

          args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Твыкл"], "Твыкл", MeasureUnitTypeEnum.Second,
            TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2)
            { AddressToPosition = new Dictionary<int, int> { { 0, 80 } } }));

          // Тхвс and Тсоб fields have no measure param and are built from a name only. Тхвс
          // occupies bytes 82 to 87, and bytes 88 to 93 are not mapped before Тсоб1 at 94.
          args.DefineMakeTotal(new TableFieldInfo("Тхвс1", MeasureUnitTypeEnum.Second,
            TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2)
            { AddressToPosition = new Dictionary<int, int> { { 0, 82 } } }));

          args.DefineMakeTotal(new TableFieldInfo("Тхвс2", MeasureUnitTypeEnum.Second,
            TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2)
            { AddressToPosition = new Dictionary<int, int> { { 0, 84 } } }));

          args.DefineMakeTotal(new TableFieldInfo("Тхвс3", MeasureUnitTypeEnum.Second,
            TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2)
            { AddressToPosition = new Dictionary<int, int> { { 0, 86 } } }));

          // The eight Тсоб counters follow in 2-byte steps from 94 to 108, ending at byte 109.
          args.DefineMakeTotal(new TableFieldInfo("Тсоб1", MeasureUnitTypeEnum.Second,
            TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2)
            { AddressToPosition = new Dictionary<int, int> { { 0, 94 } } }));

          args.DefineMakeTotal(new TableFieldInfo("Тсоб2", MeasureUnitTypeEnum.Second,
            TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2)
            { AddressToPosition = new Dictionary<int, int> { { 0, 96 } } }));

          args.DefineMakeTotal(new TableFieldInfo("Тсоб3", MeasureUnitTypeEnum.Second,
            TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2)
            { AddressToPosition = new Dictionary<int, int> { { 0, 98 } } }));

          args.DefineMakeTotal(new TableFieldInfo("Тсоб4", MeasureUnitTypeEnum.Second,
            TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2)
            { AddressToPosition = new Dictionary<int, int> { { 0, 100 } } }));

          args.DefineMakeTotal(new TableFieldInfo("Тсоб5", MeasureUnitTypeEnum.Second,
            TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2)
            { AddressToPosition = new Dictionary<int, int> { { 0, 102 } } }));

          args.DefineMakeTotal(new TableFieldInfo("Тсоб6", MeasureUnitTypeEnum.Second,
            TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2)
            { AddressToPosition = new Dictionary<int, int> { { 0, 104 } } }));

          args.DefineMakeTotal(new TableFieldInfo("Тсоб7", MeasureUnitTypeEnum.Second,
            TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2)
            { AddressToPosition = new Dictionary<int, int> { { 0, 106 } } }));

          args.DefineMakeTotal(new TableFieldInfo("Тсоб8", MeasureUnitTypeEnum.Second,
            TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2)
            { AddressToPosition = new Dictionary<int, int> { { 0, 108 } } }));


          // Channel status words take one byte each at 110, 111 and 112. They are registered as
          // event pairs linked to the params whose event groups OnGetEquipEvents fills.
          args.DefineEventPair(new TableFieldInfo(MeasureParams["НС_Кан1"], "НС_Кан1", TableFieldDataType.Byte,  // слово состояния ПР
            new RealDeviceDataType(typeof(byte), 1)
            {
              AddressToPosition = new Dictionary<int, int> { { 0, 110 } }
            }));

          args.DefineEventPair(new TableFieldInfo(MeasureParams["НС_Кан2"], "НС_Кан2", TableFieldDataType.Byte,  // слово состояния ПР
            new RealDeviceDataType(typeof(byte), 1)
            {
              AddressToPosition = new Dictionary<int, int> { { 0, 111 } }
            }));

          args.DefineEventPair(new TableFieldInfo(MeasureParams["НС_Кан3"], "НС_Кан3", TableFieldDataType.Byte,  // слово состояния ПР
            new RealDeviceDataType(typeof(byte), 1)
            {
              AddressToPosition = new Dictionary<int, int> { { 0, 112 } }
            }));

          // The device-wide status words take two bytes each at 116 and 118; bytes 113 to 115 are
          // not mapped.
          args.DefineEventPair(new TableFieldInfo(MeasureParams["НС_апп"], "НС_апп", TableFieldDataType.UInt16,  // слово состояния аппаратуры
            new RealDeviceDataType(typeof(ushort), 2)
            {
              AddressToPosition = new Dictionary<int, int> { { 0, 116 } }
            }));

          args.DefineEventPair(new TableFieldInfo(MeasureParams["НС_общ"], "НС_общ", TableFieldDataType.UInt16,  // слово состояния общих параметров ТС
            new RealDeviceDataType(typeof(ushort), 2)
            {
              AddressToPosition = new Dictionary<int, int> { { 0, 118 } }
            }));

          // НС_соб is a plain byte field with no measure param and no event group, so its bits
          // produce no events here.
          args.Fields.Add(new TableFieldInfo("НС_соб", TableFieldDataType.Byte,  // слово состояния общих событий частот
            new RealDeviceDataType(typeof(byte), 1)
            {
              AddressToPosition = new Dictionary<int, int> { { 0, 120 } }
            }));

          #endregion

          #region ТС
          // Heat values of system 1 are 4-byte floats from 130 to 162. They are declared with the
          // ThermalEnergy unit group, so GetTableFieldSettings picks gigacalories or gigajoules
          // for them.
          args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Q_Тс1"], "Q_Тс1", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)
          {
            AddressToPosition = new Dictionary<int, int> { { 0, 130 } }
          }));
          args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Qо_Тс1"], "Qо_Тс1", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)
          {
            AddressToPosition = new Dictionary<int, int> { { 0, 134 } }
          }));
          args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Qгвс_Тс1"], "Qгвс_Тс1", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)
          {
            AddressToPosition = new Dictionary<int, int> { { 0, 138 } }
          }));
          args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Qиз_Тс1"], "Qиз_Тс1", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)
          {
            AddressToPosition = new Dictionary<int, int> { { 0, 142 } }
          }));
          args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Qэп_Тс1"], "Qэп_Тс1", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)
          {
            AddressToPosition = new Dictionary<int, int> { { 0, 146 } }
          }));
          args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Qф_Тс1"], "Qф_Тс1", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)
          {
            AddressToPosition = new Dictionary<int, int> { { 0, 150 } }
          }));
          args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Qdt_Тс1"], "Qdt_Тс1", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)
          {
            AddressToPosition = new Dictionary<int, int> { { 0, 154 } }
          }));
          args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Qmax_Тс1"], "Qmax_Тс1", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)
          {
            AddressToPosition = new Dictionary<int, int> { { 0, 158 } }
          }));
          args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Qmin_Тс1"], "Qmin_Тс1", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)
          {
            AddressToPosition = new Dictionary<int, int> { { 0, 162 } }
          }));
          // System time counters are 2-byte values from 166 to 180. In the record, Tэп comes
          // before Tф and Tdt, an order different from the one in which the constructor defines
          // them.
          args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tсчет_Тс1"], "Tсчет_Тс1", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2)
          {
            AddressToPosition = new Dictionary<int, int> { { 0, 166 } }
          }));
          args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tост_Тс1"], "Tост_Тс1", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2)
          {
            AddressToPosition = new Dictionary<int, int> { { 0, 168 } }
          }));
          args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tраб_Тс1"], "Tраб_Тс1", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2)
          {
            AddressToPosition = new Dictionary<int, int> { { 0, 170 } }
          }));
          args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tэп_Тс1"], "Tэп_Тс1", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2)
          {
            AddressToPosition = new Dictionary<int, int> { { 0, 172 } }
          }));
          args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tф_Тс1"], "Tф_Тс1", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2)
          {
            AddressToPosition = new Dictionary<int, int> { { 0, 174 } }
          }));
          args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tdt_Тс1"], "Tdt_Тс1", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2)
          {
            AddressToPosition = new Dictionary<int, int> { { 0, 176 } }
          }));
          args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tmax_Тс1"], "Tmax_Тс1", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2)
          {
            AddressToPosition = new Dictionary<int, int> { { 0, 178 } }
          }));
          args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tmin_Тс1"], "Tmin_Тс1", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2)
          {
            AddressToPosition = new Dictionary<int, int> { { 0, 180 } }
          }));

          // The system status word sits at 182, the last mapped position of this layout.
          args.DefineEventPair(new TableFieldInfo(MeasureParams["НС_Тс1"], "НС_Тс1", TableFieldDataType.UInt16,   // слово состояния ТС1
            new RealDeviceDataType(typeof(ushort), 2)
            {
              AddressToPosition = new Dictionary<int, int> { { 0, 182 } }
            }));
          #endregion
          break;


        // Месячный и суточный итоговые архивные уровни
        case TotalDailyArchiveCommon:
        // The two total tables share a layout whose time counters are 4-byte unsigned values. From
        // byte 52 on, positions therefore differ from the common layout; for example, Твкл is at
        // 52 here and at 78 there.
        case TotalMonthlyArchiveCommon:

          args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));   // Архивное время
          #region Суммарный(итоговый) архив без приращений
          // Each field here goes through DefineMakeDelta with a second argument. Float counters
          // pass ZeroValue_1_000_000_000 and uint counters pass ZeroValue_UInt32, so the argument
          // follows the raw type.
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V1"], "V1", MeasureUnitTypeEnum.MeterCubic,
            TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)
            { AddressToPosition = new Dictionary<int, int> { { 0, 4 } } }), ZeroValue_1_000_000_000);

          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V2"], "V2", MeasureUnitTypeEnum.MeterCubic,
            TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)
            { AddressToPosition = new Dictionary<int, int> { { 0, 8 } } }), ZeroValue_1_000_000_000);
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V3"], "V3", MeasureUnitTypeEnum.MeterCubic,
            TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)
            { AddressToPosition = new Dictionary<int, int> { { 0, 12 } } }), ZeroValue_1_000_000_000);

          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M1"], "M1", MeasureUnitTypeEnum.Ton,
            TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)
            { AddressToPosition = new Dictionary<int, int> { { 0, 28 } } }), ZeroValue_1_000_000_000);
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M2"], "M2", MeasureUnitTypeEnum.Ton,
            TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)
            { AddressToPosition = new Dictionary<int, int> { { 0, 32 } } }), ZeroValue_1_000_000_000);

          // The power-on and power-off counters are uint values at 52 and 56, the space that
          // temperatures take in the common layout.
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Твкл"], "Твкл", MeasureUnitTypeEnum.Second,
            TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4)
            { AddressToPosition = new Dictionary<int, int> { { 0, 52 } } }), ZeroValue_UInt32);

          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Твыкл"], "Твыкл", MeasureUnitTypeEnum.Second,
            TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4)
            { AddressToPosition = new Dictionary<int, int> { { 0, 56 } } }), ZeroValue_UInt32);

          // Тхвс1 to Тхвс3 take bytes 60 to 71, and bytes 72 to 83 are not mapped before Тсоб1 at
          // 84.
          args.DefineMakeDelta(new TableFieldInfo("Тхвс1", MeasureUnitTypeEnum.Second,
            TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4)
            { AddressToPosition = new Dictionary<int, int> { { 0, 60 } } }), ZeroValue_UInt32);

          args.DefineMakeDelta(new TableFieldInfo("Тхвс2", MeasureUnitTypeEnum.Second,
            TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4)
            { AddressToPosition = new Dictionary<int, int> { { 0, 64 } } }), ZeroValue_UInt32);

          args.DefineMakeDelta(new TableFieldInfo("Тхвс3", MeasureUnitTypeEnum.Second,
            TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4)
            { AddressToPosition = new Dictionary<int, int> { { 0, 68 } } }), ZeroValue_UInt32);

          // Тсоб1 to Тсоб8 step by 4 bytes from 84 to 112, ending at byte 115.
          args.DefineMakeDelta(new TableFieldInfo("Тсоб1", MeasureUnitTypeEnum.Second,
            TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4)
            { AddressToPosition = new Dictionary<int, int> { { 0, 84 } } }), ZeroValue_UInt32);

          args.DefineMakeDelta(new TableFieldInfo("Тсоб2", MeasureUnitTypeEnum.Second,
            TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4)
            { AddressToPosition = new Dictionary<int, int> { { 0, 88 } } }), ZeroValue_UInt32);

          args.DefineMakeDelta(new TableFieldInfo("Тсоб3", MeasureUnitTypeEnum.Second,
            TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4)
            { AddressToPosition = new Dictionary<int, int> { { 0, 92 } } }), ZeroValue_UInt32);

          args.DefineMakeDelta(new TableFieldInfo("Тсоб4", MeasureUnitTypeEnum.Second,
            TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4)
            { AddressToPosition = new Dictionary<int, int> { { 0, 96 } } }), ZeroValue_UInt32);

          args.DefineMakeDelta(new TableFieldInfo("Тсоб5", MeasureUnitTypeEnum.Second,
            TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4)
            { AddressToPosition = new Dictionary<int, int> { { 0, 100 } } }), ZeroValue_UInt32);

          args.DefineMakeDelta(new TableFieldInfo("Тсоб6", MeasureUnitTypeEnum.Second,
            TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4)
            { AddressToPosition = new Dictionary<int, int> { { 0, 104 } } }), ZeroValue_UInt32);

          args.DefineMakeDelta(new TableFieldInfo("Тсоб7", MeasureUnitTypeEnum.Second,
            TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4)
            { AddressToPosition = new Dictionary<int, int> { { 0, 108 } } }), ZeroValue_UInt32);

          args.DefineMakeDelta(new TableFieldInfo("Тсоб8", MeasureUnitTypeEnum.Second,
            TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4)
            { AddressToPosition = new Dictionary<int, int> { { 0, 112 } } }), ZeroValue_UInt32);


          #endregion

          #region ТС
          // Heat totals of system 1 run from 118 to 150 in 4-byte steps, twelve bytes earlier than
          // in the common layout.
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Q_Тс1"], "Q_Тс1", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)
          {
            AddressToPosition = new Dictionary<int, int> { { 0, 118 } }
          }), ZeroValue_1_000_000_000);
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qо_Тс1"], "Qо_Тс1", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)
          {
            AddressToPosition = new Dictionary<int, int> { { 0, 122 } }
          }), ZeroValue_1_000_000_000);
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qгвс_Тс1"], "Qгвс_Тс1", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)
          {
            AddressToPosition = new Dictionary<int, int> { { 0, 126 } }
          }), ZeroValue_1_000_000_000);
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qиз_Тс1"], "Qиз_Тс1", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)
          {
            AddressToPosition = new Dictionary<int, int> { { 0, 130 } }
          }), ZeroValue_1_000_000_000);
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qэп_Тс1"], "Qэп_Тс1", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)
          {
            AddressToPosition = new Dictionary<int, int> { { 0, 134 } }
          }), ZeroValue_1_000_000_000);
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qф_Тс1"], "Qф_Тс1", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)
          {
            AddressToPosition = new Dictionary<int, int> { { 0, 138 } }
          }), ZeroValue_1_000_000_000);
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qdt_Тс1"], "Qdt_Тс1", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)
          {
            AddressToPosition = new Dictionary<int, int> { { 0, 142 } }
          }), ZeroValue_1_000_000_000);
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qmax_Тс1"], "Qmax_Тс1", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)
          {
            AddressToPosition = new Dictionary<int, int> { { 0, 146 } }
          }), ZeroValue_1_000_000_000);
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qmin_Тс1"], "Qmin_Тс1", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)
          {
            AddressToPosition = new Dictionary<int, int> { { 0, 150 } }
          }), ZeroValue_1_000_000_000);
          // Time totals run from 154 to 182 as 4-byte uint values, in the same order as the common
          // layout.
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tсчет_Тс1"], "Tсчет_Тс1", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4)
          {
            AddressToPosition = new Dictionary<int, int> { { 0, 154 } }
          }), ZeroValue_UInt32);
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tост_Тс1"], "Tост_Тс1", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4)
          {
            AddressToPosition = new Dictionary<int, int> { { 0, 158 } }
          }), ZeroValue_UInt32);
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tраб_Тс1"], "Tраб_Тс1", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4)
          {
            AddressToPosition = new Dictionary<int, int> { { 0, 162 } }
          }), ZeroValue_UInt32);
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tэп_Тс1"], "Tэп_Тс1", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4)
          {
            AddressToPosition = new Dictionary<int, int> { { 0, 166 } }
          }), ZeroValue_UInt32);
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tф_Тс1"], "Tф_Тс1", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4)
          {
            AddressToPosition = new Dictionary<int, int> { { 0, 170 } }
          }), ZeroValue_UInt32);
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tdt_Тс1"], "Tdt_Тс1", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4)
          {
            AddressToPosition = new Dictionary<int, int> { { 0, 174 } }
          }), ZeroValue_UInt32);
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tmax_Тс1"], "Tmax_Тс1", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4)
          {
            AddressToPosition = new Dictionary<int, int> { { 0, 178 } }
          }), ZeroValue_UInt32);
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tmin_Тс1"], "Tmin_Тс1", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4)
          {
            AddressToPosition = new Dictionary<int, int> { { 0, 182 } }
          }), ZeroValue_UInt32);
          #endregion
          break;


        // Суточный и месячный итоговые с приращениями архивные уровни
        case SummaryDailyArchive:
        // The summary tables get both layouts: first the common-layout fields under their plain
        // names through DefineMakeTotal, then the total-layout fields with an _итог suffix through
        // DefineMakeDelta. The positions repeat those of the other two cases, so a change to
        // either device layout has to be repeated here.
        case SummaryMonthlyArchive:

          args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));   // Архивное время

          #region Поля суточного суммарного(итогового) архива с приращениями

          // From here to НС_Тс1, the field list, positions and types repeat the common-layout case
          // exactly.
          args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V1"], "V1", MeasureUnitTypeEnum.MeterCubic,
            TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)
            { AddressToPosition = new Dictionary<int, int> { { 0, 4 } } }));

          args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V2"], "V2", MeasureUnitTypeEnum.MeterCubic,
            TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)
            { AddressToPosition = new Dictionary<int, int> { { 0, 8 } } }));

          args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V3"], "V3", MeasureUnitTypeEnum.MeterCubic,
            TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)
            { AddressToPosition = new Dictionary<int, int> { { 0, 12 } } }));

          args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M1"], "M1", MeasureUnitTypeEnum.Ton,
            TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)
            { AddressToPosition = new Dictionary<int, int> { { 0, 28 } } }));

          args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M2"], "M2", MeasureUnitTypeEnum.Ton,
            TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)
            { AddressToPosition = new Dictionary<int, int> { { 0, 32 } } }));

          args.Fields.Add(new TableFieldInfo(MeasureParams["t1"], "t1", MeasureUnitTypeEnum.Celsius,
            new ConvertInfo(ConvertTypeEnum.Divide, 100d), // Не умножаем - параметры выдаются в Цельсиях
            TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2)
            { AddressToPosition = new Dictionary<int, int> { { 0, 52 } } }));

          args.Fields.Add(new TableFieldInfo(MeasureParams["t2"], "t2", MeasureUnitTypeEnum.Celsius,
            new ConvertInfo(ConvertTypeEnum.Divide, 100d), // Не умножаем - параметры выдаются в Цельсиях
            TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2)
            { AddressToPosition = new Dictionary<int, int> { { 0, 54 } } }));

          args.Fields.Add(new TableFieldInfo(MeasureParams["tхв"], "tхв", MeasureUnitTypeEnum.Celsius,
            new ConvertInfo(ConvertTypeEnum.Divide, 100d), // Не умножаем - параметры выдаются в Цельсиях
            TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2)
            { AddressToPosition = new Dictionary<int, int> { { 0, 62 } } }));

          args.Fields.Add(new TableFieldInfo(MeasureParams["P1"], "P1", MeasureUnitGroupTypeEnum.Pressure,
            TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2)
            { AddressToPosition = new Dictionary<int, int> { { 0, 64 } } }));

          args.Fields.Add(new TableFieldInfo(MeasureParams["P2"], "P2", MeasureUnitGroupTypeEnum.Pressure,
            TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2)
            { AddressToPosition = new Dictionary<int, int> { { 0, 66 } } }));

          args.Fields.Add(new TableFieldInfo(MeasureParams["P3"], "P3", MeasureUnitGroupTypeEnum.Pressure,
            TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2)
            { AddressToPosition = new Dictionary<int, int> { { 0, 68 } } }));

          args.Fields.Add(new TableFieldInfo(MeasureParams["Pхв"], "Pхв", MeasureUnitGroupTypeEnum.Pressure,
            TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2)
            { AddressToPosition = new Dictionary<int, int> { { 0, 76 } } }));

          args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Твкл"], "Твкл", MeasureUnitTypeEnum.Second,
            TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2)
            { AddressToPosition = new Dictionary<int, int> { { 0, 78 } } }));

          args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Твыкл"], "Твыкл", MeasureUnitTypeEnum.Second,
            TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2)
            { AddressToPosition = new Dictionary<int, int> { { 0, 80 } } }));

          args.DefineMakeTotal(new TableFieldInfo("Тхвс1", MeasureUnitTypeEnum.Second,
            TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2)
            { AddressToPosition = new Dictionary<int, int> { { 0, 82 } } }));

          args.DefineMakeTotal(new TableFieldInfo("Тхвс2", MeasureUnitTypeEnum.Second,
            TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2)
            { AddressToPosition = new Dictionary<int, int> { { 0, 84 } } }));

          args.DefineMakeTotal(new TableFieldInfo("Тхвс3", MeasureUnitTypeEnum.Second,
            TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2)
            { AddressToPosition = new Dictionary<int, int> { { 0, 86 } } }));

          args.DefineMakeTotal(new TableFieldInfo("Тсоб1", MeasureUnitTypeEnum.Second,
            TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2)
            { AddressToPosition = new Dictionary<int, int> { { 0, 94 } } }));

          args.DefineMakeTotal(new TableFieldInfo("Тсоб2", MeasureUnitTypeEnum.Second,
            TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2)
            { AddressToPosition = new Dictionary<int, int> { { 0, 96 } } }));

          args.DefineMakeTotal(new TableFieldInfo("Тсоб3", MeasureUnitTypeEnum.Second,
            TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2)
            { AddressToPosition = new Dictionary<int, int> { { 0, 98 } } }));

          args.DefineMakeTotal(new TableFieldInfo("Тсоб4", MeasureUnitTypeEnum.Second,
            TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2)
            { AddressToPosition = new Dictionary<int, int> { { 0, 100 } } }));

          args.DefineMakeTotal(new TableFieldInfo("Тсоб5", MeasureUnitTypeEnum.Second,
            TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2)
            { AddressToPosition = new Dictionary<int, int> { { 0, 102 } } }));

          args.DefineMakeTotal(new TableFieldInfo("Тсоб6", MeasureUnitTypeEnum.Second,
            TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2)
            { AddressToPosition = new Dictionary<int, int> { { 0, 104 } } }));

          args.DefineMakeTotal(new TableFieldInfo("Тсоб7", MeasureUnitTypeEnum.Second,
            TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2)
            { AddressToPosition = new Dictionary<int, int> { { 0, 106 } } }));

          args.DefineMakeTotal(new TableFieldInfo("Тсоб8", MeasureUnitTypeEnum.Second,
            TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2)
            { AddressToPosition = new Dictionary<int, int> { { 0, 108 } } }));

          args.DefineEventPair(new TableFieldInfo(MeasureParams["НС_Кан1"], "НС_Кан1", TableFieldDataType.Byte,  // слово состояния ПР
            new RealDeviceDataType(typeof(byte), 1)
            {
              AddressToPosition = new Dictionary<int, int> { { 0, 110 } }
            }));

          args.DefineEventPair(new TableFieldInfo(MeasureParams["НС_Кан2"], "НС_Кан2", TableFieldDataType.Byte,  // слово состояния ПР
            new RealDeviceDataType(typeof(byte), 1)
            {
              AddressToPosition = new Dictionary<int, int> { { 0, 111 } }
            }));

          args.DefineEventPair(new TableFieldInfo(MeasureParams["НС_Кан3"], "НС_Кан3", TableFieldDataType.Byte,  // слово состояния ПР
            new RealDeviceDataType(typeof(byte), 1)
            {
              AddressToPosition = new Dictionary<int, int> { { 0, 112 } }
            }));

          args.DefineEventPair(new TableFieldInfo(MeasureParams["НС_апп"], "НС_апп", TableFieldDataType.UInt16,  // слово состояния аппаратуры
            new RealDeviceDataType(typeof(ushort), 2)
            {
              AddressToPosition = new Dictionary<int, int> { { 0, 116 } }
            }));

          args.DefineEventPair(new TableFieldInfo(MeasureParams["НС_общ"], "НС_общ", TableFieldDataType.UInt16,  // слово состояния общих параметров ТС
            new RealDeviceDataType(typeof(ushort), 2)
            {
              AddressToPosition = new Dictionary<int, int> { { 0, 118 } }
            }));

          args.Fields.Add(new TableFieldInfo("НС_соб", TableFieldDataType.Byte,  // слово состояния общих событий частот
            new RealDeviceDataType(typeof(byte), 1)
            {
              AddressToPosition = new Dictionary<int, int> { { 0, 120 } }
            }));

          #endregion

          #region ТС
          // Heat fields keep their common-layout positions, starting at 130.
          args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Q_Тс1"], "Q_Тс1", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)
          {
            AddressToPosition = new Dictionary<int, int> { { 0, 130 } }
          }));
          args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Qо_Тс1"], "Qо_Тс1", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)
          {
            AddressToPosition = new Dictionary<int, int> { { 0, 134 } }
          }));
          args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Qгвс_Тс1"], "Qгвс_Тс1", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)
          {
            AddressToPosition = new Dictionary<int, int> { { 0, 138 } }
          }));
          args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Qиз_Тс1"], "Qиз_Тс1", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)
          {
            AddressToPosition = new Dictionary<int, int> { { 0, 142 } }
          }));
          args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Qэп_Тс1"], "Qэп_Тс1", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)
          {
            AddressToPosition = new Dictionary<int, int> { { 0, 146 } }
          }));
          args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Qф_Тс1"], "Qф_Тс1", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)
          {
            AddressToPosition = new Dictionary<int, int> { { 0, 150 } }
          }));
          args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Qdt_Тс1"], "Qdt_Тс1", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)
          {
            AddressToPosition = new Dictionary<int, int> { { 0, 154 } }
          }));
          args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Qmax_Тс1"], "Qmax_Тс1", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)
          {
            AddressToPosition = new Dictionary<int, int> { { 0, 158 } }
          }));
          args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Qmin_Тс1"], "Qmin_Тс1", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)
          {
            AddressToPosition = new Dictionary<int, int> { { 0, 162 } }
          }));
          args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tсчет_Тс1"], "Tсчет_Тс1", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2)
          {
            AddressToPosition = new Dictionary<int, int> { { 0, 166 } }
          }));
          args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tост_Тс1"], "Tост_Тс1", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2)
          {
            AddressToPosition = new Dictionary<int, int> { { 0, 168 } }
          }));
          args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tраб_Тс1"], "Tраб_Тс1", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2)
          {
            AddressToPosition = new Dictionary<int, int> { { 0, 170 } }
          }));
          args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tэп_Тс1"], "Tэп_Тс1", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2)
          {
            AddressToPosition = new Dictionary<int, int> { { 0, 172 } }
          }));
          args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tф_Тс1"], "Tф_Тс1", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2)
          {
            AddressToPosition = new Dictionary<int, int> { { 0, 174 } }
          }));
          args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tdt_Тс1"], "Tdt_Тс1", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2)
          {
            AddressToPosition = new Dictionary<int, int> { { 0, 176 } }
          }));
          args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tmax_Тс1"], "Tmax_Тс1", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2)
          {
            AddressToPosition = new Dictionary<int, int> { { 0, 178 } }
          }));
          args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tmin_Тс1"], "Tmin_Тс1", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2)
          {
            AddressToPosition = new Dictionary<int, int> { { 0, 180 } }
          }));

          args.DefineEventPair(new TableFieldInfo(MeasureParams["НС_Тс1"], "НС_Тс1", TableFieldDataType.UInt16,   // слово состояния ТС1
            new RealDeviceDataType(typeof(ushort), 2)
            {
              AddressToPosition = new Dictionary<int, int> { { 0, 182 } }
            }));
          #endregion

          #region Суммарный(итоговый) с приращениями архив
          // The _итог suffix keeps these field names apart from the plain fields above, since both
          // sets map to the same params and positions.
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V1"], "V1_итог", MeasureUnitTypeEnum.MeterCubic,
            TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)
            { AddressToPosition = new Dictionary<int, int> { { 0, 4 } } }), ZeroValue_1_000_000_000);

          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V2"], "V2_итог", MeasureUnitTypeEnum.MeterCubic,
            TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)
            { AddressToPosition = new Dictionary<int, int> { { 0, 8 } } }), ZeroValue_1_000_000_000);
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V3"], "V3_итог", MeasureUnitTypeEnum.MeterCubic,
            TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)
            { AddressToPosition = new Dictionary<int, int> { { 0, 12 } } }), ZeroValue_1_000_000_000);

          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M1"], "M1_итог", MeasureUnitTypeEnum.Ton,
            TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)
            { AddressToPosition = new Dictionary<int, int> { { 0, 28 } } }), ZeroValue_1_000_000_000);
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M2"], "M2_итог", MeasureUnitTypeEnum.Ton,
            TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)
            { AddressToPosition = new Dictionary<int, int> { { 0, 32 } } }), ZeroValue_1_000_000_000);

          // As in the total tables, the time counters here are 4-byte uint values from 52 on, each
          // with ZeroValue_UInt32.
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Твкл"], "Твкл_итог", MeasureUnitTypeEnum.Second,
            TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4)
            { AddressToPosition = new Dictionary<int, int> { { 0, 52 } } }), ZeroValue_UInt32);

          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Твыкл"], "Твыкл_итог", MeasureUnitTypeEnum.Second,
            TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4)
            { AddressToPosition = new Dictionary<int, int> { { 0, 56 } } }), ZeroValue_UInt32);

          args.DefineMakeDelta(new TableFieldInfo("Тхвс1_итог", MeasureUnitTypeEnum.Second,
            TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4)
            { AddressToPosition = new Dictionary<int, int> { { 0, 60 } } }), ZeroValue_UInt32);

          args.DefineMakeDelta(new TableFieldInfo("Тхвс2_итог", MeasureUnitTypeEnum.Second,
            TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4)
            { AddressToPosition = new Dictionary<int, int> { { 0, 64 } } }), ZeroValue_UInt32);

          args.DefineMakeDelta(new TableFieldInfo("Тхвс3_итог", MeasureUnitTypeEnum.Second,
            TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4)
            { AddressToPosition = new Dictionary<int, int> { { 0, 68 } } }), ZeroValue_UInt32);

          args.DefineMakeDelta(new TableFieldInfo("Тсоб1_итог", MeasureUnitTypeEnum.Second,
            TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4)
            { AddressToPosition = new Dictionary<int, int> { { 0, 84 } } }), ZeroValue_UInt32);

          args.DefineMakeDelta(new TableFieldInfo("Тсоб2_итог", MeasureUnitTypeEnum.Second,
            TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4)
            { AddressToPosition = new Dictionary<int, int> { { 0, 88 } } }), ZeroValue_UInt32);

          args.DefineMakeDelta(new TableFieldInfo("Тсоб3_итог", MeasureUnitTypeEnum.Second,
            TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4)
            { AddressToPosition = new Dictionary<int, int> { { 0, 92 } } }), ZeroValue_UInt32);

          args.DefineMakeDelta(new TableFieldInfo("Тсоб4_итог", MeasureUnitTypeEnum.Second,
            TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4)
            { AddressToPosition = new Dictionary<int, int> { { 0, 96 } } }), ZeroValue_UInt32);

          args.DefineMakeDelta(new TableFieldInfo("Тсоб5_итог", MeasureUnitTypeEnum.Second,
            TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4)
            { AddressToPosition = new Dictionary<int, int> { { 0, 100 } } }), ZeroValue_UInt32);

          args.DefineMakeDelta(new TableFieldInfo("Тсоб6_итог", MeasureUnitTypeEnum.Second,
            TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4)
            { AddressToPosition = new Dictionary<int, int> { { 0, 104 } } }), ZeroValue_UInt32);

          args.DefineMakeDelta(new TableFieldInfo("Тсоб7_итог", MeasureUnitTypeEnum.Second,
            TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4)
            { AddressToPosition = new Dictionary<int, int> { { 0, 108 } } }), ZeroValue_UInt32);

          args.DefineMakeDelta(new TableFieldInfo("Тсоб8_итог", MeasureUnitTypeEnum.Second,
            TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4)
            { AddressToPosition = new Dictionary<int, int> { { 0, 112 } } }), ZeroValue_UInt32);
          #endregion

          #region ТС
          // Heat totals repeat the total-layout positions, starting at 118.
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Q_Тс1"], "Q_Тс1_итог", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)
          {
            AddressToPosition = new Dictionary<int, int> { { 0, 118 } }
          }), ZeroValue_1_000_000_000);
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qо_Тс1"], "Qо_Тс1_итог", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)
          {
            AddressToPosition = new Dictionary<int, int> { { 0, 122 } }
          }), ZeroValue_1_000_000_000);
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qгвс_Тс1"], "Qгвс_Тс1_итог", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)
          {
            AddressToPosition = new Dictionary<int, int> { { 0, 126 } }
          }), ZeroValue_1_000_000_000);
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qиз_Тс1"], "Qиз_Тс1_итог", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)
          {
            AddressToPosition = new Dictionary<int, int> { { 0, 130 } }
          }), ZeroValue_1_000_000_000);
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qэп_Тс1"], "Qэп_Тс1_итог", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)
          {
            AddressToPosition = new Dictionary<int, int> { { 0, 134 } }
          }), ZeroValue_1_000_000_000);
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qф_Тс1"], "Qф_Тс1_итог", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)
          {
            AddressToPosition = new Dictionary<int, int> { { 0, 138 } }
          }), ZeroValue_1_000_000_000);
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qdt_Тс1"], "Qdt_Тс1_итог", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)
          {
            AddressToPosition = new Dictionary<int, int> { { 0, 142 } }
          }), ZeroValue_1_000_000_000);
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qmax_Тс1"], "Qmax_Тс1_итог", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)
          {
            AddressToPosition = new Dictionary<int, int> { { 0, 146 } }
          }), ZeroValue_1_000_000_000);
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qmin_Тс1"], "Qmin_Тс1_итог", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)
          {
            AddressToPosition = new Dictionary<int, int> { { 0, 150 } }
          }), ZeroValue_1_000_000_000);
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tсчет_Тс1"], "Tсчет_Тс1_итог", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4)
          {
            AddressToPosition = new Dictionary<int, int> { { 0, 154 } }
          }), ZeroValue_UInt32);
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tост_Тс1"], "Tост_Тс1_итог", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4)
          {
            AddressToPosition = new Dictionary<int, int> { { 0, 158 } }
          }), ZeroValue_UInt32);
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tраб_Тс1"], "Tраб_Тс1_итог", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4)
          {
            AddressToPosition = new Dictionary<int, int> { { 0, 162 } }
          }), ZeroValue_UInt32);
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tэп_Тс1"], "Tэп_Тс1_итог", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4)
          {
            AddressToPosition = new Dictionary<int, int> { { 0, 166 } }
          }), ZeroValue_UInt32);
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tф_Тс1"], "Tф_Тс1_итог", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4)
          {
            AddressToPosition = new Dictionary<int, int> { { 0, 170 } }
          }), ZeroValue_UInt32);
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tdt_Тс1"], "Tdt_Тс1_итог", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4)
          {
            AddressToPosition = new Dictionary<int, int> { { 0, 174 } }
          }), ZeroValue_UInt32);
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tmax_Тс1"], "Tmax_Тс1_итог", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4)
          {
            AddressToPosition = new Dictionary<int, int> { { 0, 178 } }
          }), ZeroValue_UInt32);
          // Last field of the summary layout. It sits at 182 like НС_Тс1 above, but is read as a
          // 4-byte counter.
          args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tmin_Тс1"], "Tmin_Тс1_итог", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4)
          {
            AddressToPosition = new Dictionary<int, int> { { 0, 182 } }
          }), ZeroValue_UInt32);
          #endregion
          break;
      }
    }
  }
}
