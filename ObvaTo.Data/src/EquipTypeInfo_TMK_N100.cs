/*
 * Describes the "ТМК_N100" device type on top of EquipTypeInfoModbus: its capabilities, connection
 * group and supported schemes, the settings read from it, the live measure parameters it exposes
 * and the archive tables it holds. The constructor registers everything by numeric parameter id
 * and by name, building four systems ТС1–ТС4 with three channels each; the overrides later look
 * those names and ids up again. OnDefineTable lays out each archive's fields from raw positions in
 * the device record, using the id arrays to decide which field groups a table gets.
 * OnGetEquipEvents labels each status-word bit and, where it can, ties it to a common event
 * meaning and a system or channel. Settings are parsed from responses and checked, and they choose
 * the thermal energy unit and the contract day.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
  /// <summary>
  /// Информация о приборе типа "ТМК_N100".
  /// </summary>
  public class EquipTypeInfo_TMK_N100 : EquipTypeInfoModbus
  {
    #region Параметры приборов
    /// <summary>
    /// Параметр: Архив часовой по всей системе.
    /// </summary>
    private const int HourArchiveCommon = 100801;

    /// <summary>
    /// Параметр: Архив суточный по всей системе.
    /// </summary>
    private const int DailyArchiveCommon = 100802;

    /// <summary>
    /// Параметр: Архив месячный по всей системе.
    /// </summary>
    private const int MonthlyArchiveCommon = 100803;

    /// <summary>
    /// Параметр: Архив часовой ТС1.
    /// </summary>
    private const int HourlyArchiveTs1 = 100804;

    /// <summary>
    /// Параметр: Архив суточный ТС1.
    /// </summary>
    private const int DailyArchiveTs1 = 100812;

    /// <summary>
    /// Параметр: Архив месячный ТС1.
    /// </summary>
    private const int MonthlyArchiveTs1 = 100808;

    /// <summary>
    /// Параметр: Архив часовой ТС2.
    /// </summary>
    private const int HourlyArchiveTs2 = 100805;

    /// <summary>
    /// Параметр: Архив суточный ТС2.
    /// </summary>
    private const int DailyArchiveTs2 = 100813;

    /// <summary>
    /// Параметр: Архив месячный ТС2.
    /// </summary>
    private const int MonthlyArchiveTs2 = 100809;

    /// <summary>
    /// Параметр: Архив часовой ТС3.
    /// </summary>
    private const int HourlyArchiveTs3 = 100806;

    /// <summary>
    /// Параметр: Архив суточный ТС3.
    /// </summary>
    private const int DailyArchiveTs3 = 100814;

    /// <summary>
    /// Параметр: Архив месячный ТС3.
    /// </summary>
    private const int MonthlyArchiveTs3 = 100810;

    /// <summary>
    /// Параметр: Архив часовой ТС4.
    /// </summary>
    private const int HourlyArchiveTs4 = 100807;

    /// <summary>
    /// Параметр: Архив суточный ТС4.
    /// </summary>
    private const int DailyArchiveTs4 = 100815;

    /// <summary>
    /// Параметр: Архив месячный ТС4.
    /// </summary>
    private const int MonthlyArchiveTs4 = 100811;

    /// <summary>
    /// Параметр: Архив суточный ТС1 общий.
    /// </summary>
    private const int TotalDailyArchiveTs1 = 100820;

    /// <summary>
    /// Параметр: Архив месячный ТС1 общий.
    /// </summary>
    private const int TotalMonthlyArchiveTs1 = 100824;

    /// <summary>
    /// Параметр: Архив суточный ТС2 общий.
    /// </summary>
    private const int TotalDailyArchiveTs2 = 100821;

    /// <summary>
    /// Параметр: Архив месячный ТС2 общий.
    /// </summary>
    private const int TotalMonthlyArchiveTs2 = 100825;

    /// <summary>
    /// Параметр: Архив суточный ТС3 общий.
    /// </summary>
    private const int TotalDailyArchiveTs3 = 100822;

    /// <summary>
    /// Параметр: Архив месячный ТС3 общий.
    /// </summary>
    private const int TotalMonthlyArchiveTs3 = 100826;

    /// <summary>
    /// Параметр: Архив суточный ТС4 общий.
    /// </summary>
    private const int TotalDailyArchiveTs4 = 100823;

    /// <summary>
    /// Параметр: Архив месячный ТС4 общий.
    /// </summary>
    private const int TotalMonthlyArchiveTs4 = 100827;

    /// <summary>
    /// Параметр: Архив итоговых значений часовой.
    /// </summary>
    private const int SummaryHourlyArchive = 100816;

    /// <summary>
    /// Параметр: Архив итоговых значений суточный.
    /// </summary>
    private const int SummaryDailyArchive = 100817;

    /// <summary>
    /// Параметр: Архив итоговых значений месячный.
    /// </summary>
    private const int SummaryMonthlyArchive = 100818;

    /// <summary>
    /// Параметр: Архив событий.
    /// </summary>
    private const int LogArchive = 100819;

    /// <summary>
    /// Параметр: Архив НС.
    /// </summary>
    private const int NsArchive = 101357; 
    #endregion

    #region Параметры
    /// <summary>
    /// Параметры: Общие параметры.
    /// </summary>
    private readonly int[] _commonArchives = { 100801, 100802, 100803 };

    /// <summary>
    /// Параметры ТС1: Без накопления.
    /// </summary>
    private readonly int[] _nonTotalsTs1 = { 100804, 100812, 100808 };

    /// <summary>
    /// Параметры ТС2: Без накопления.
    /// </summary>
    private readonly int[] _nonTotalsTs2 = { 100805, 100813, 100809 };

    /// <summary>
    /// Параметры ТС3: Без накопления.
    /// </summary>
    private readonly int[] _nonTotalsTs3 = { 100806, 100814, 100810 };

    /// <summary>
    /// Параметры ТС4: Без накопления.
    /// </summary>
    private readonly int[] _nonTotalsTs4 = { 100807, 100815, 100811 };

    /// <summary>
    /// Параметры ТС1: Накапливаемые.
    /// </summary>
    private readonly int[] _totalsTs1 = { 100820, 100824 };

    /// <summary>
    /// Параметры ТС2: Накапливаемые.
    /// </summary>
    private readonly int[] _totalsTs2 = { 100821, 100825 };

    /// <summary>
    /// Параметры ТС3: Накапливаемые.
    /// </summary>
    private readonly int[] _totalsTs3 = { 100822, 100826 };

    /// <summary>
    /// Параметры ТС4: Накапливаемые.
    /// </summary>
    private readonly int[] _totalsTs4 = { 100823, 100827 };

    /// <summary>
    /// Параметры сводного архива.
    /// </summary>
    private readonly int[] _summaryArchives = { 100816, 100817, 100818 };

    /// <summary>
    /// Параметры часового архива.
    /// </summary>
    private readonly int[] _hourlyArchives = { 100804, 100805, 100806, 100807 };
    #endregion

    /// <summary>
    /// Инициализация нового экземпляра класса <see cref="EquipTypeInfo_TMK_N100"/>.
    /// </summary>
    /// <param name="settings">Настройки типа прибора.</param>
    public EquipTypeInfo_TMK_N100(EquipTypeInfoSettings settings) : base(settings)
    {
      // Both parameter reading and archives are declared, matching the DefineMeasureParam and
      // DefineTable calls that follow.
      Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;
      DriverFileName = string.Empty;

      // Тип канала связи.
      SetConnectionGroupType(ConnectionGroupTypeEnum.ASDV, ConnectionTypeCaseEnum.All);

      // Settings are defined before the measure parameters. DefineEquipSettings registers id
      // 100886 as the UnitCode2 setting, and the same id is registered below as the ContractDay
      // measure parameter.
      DefineEquipSettings();

      // Поддерживаемые схемы.
      SchemeSystemType =
        SchemeSystemTypeEnum.SO |
        SchemeSystemTypeEnum.GVS |
        SchemeSystemTypeEnum.HVS |
        SchemeSystemTypeEnum.Refill |
        SchemeSystemTypeEnum.SV |
        SchemeSystemTypeEnum.STV;

      // Device-wide parameters come first. Each name given here is a key into MeasureParams that
      // OnDefineTable, OnGetEquipEvents and OnGetContractTimeInfo use with the same strings, so
      // renaming one here breaks those lookups.
      DefineMeasureParam(new MeasureParam("Time", 100828, CommonParamEnum.DateTime));
      DefineMeasureParam(new MeasureParam("ContractDay", 100886, CommonParamEnum.ContractDay));
      DefineMeasureParam(new MeasureParam("tхв", 100558, CommonParamEnum.TemperatureColdWater));
      DefineMeasureParam(new MeasureParam("Pхв", 100559, CommonParamEnum.PressureColdWater));
      // Tвкл is put in the TimeWork group but marked with SetIsNoDefault. Per-system Tраб below
      // uses the same group without that mark.
      DefineMeasureParam(new MeasureParam("Tвкл", 100556, CommonParamGroupEnum.TimeWork).SetIsNoDefault());
      DefineMeasureParam(new MeasureParam("Tвыкл", 100557, CommonParamEnum.TimeIdlePowerLack));
      DefineMeasureParam(new MeasureParam("tвозд", 100560, CommonParamEnum.TemperatureOutside));
      // The four device-wide status words are binary-formatted StatusWord parameters. Each one
      // gets an event group of the same name right after, and OnGetEquipEvents labels the bits of
      // that group.
      DefineMeasureParam(new MeasureParam("НС_апп", 100561, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
      DefineMeasureParam(new MeasureParam("Флаги_вн_событий", 100562, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
      DefineMeasureParam(new MeasureParam("Флаги_событий_ТС", 100563, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
      DefineMeasureParam(new MeasureParam("Флаги_DOUT", 100564, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));

      // MeasureParams is indexed by name here, so each status word must already be defined above.
      // The group name is what OnGetEquipEvents matches with Contains to choose the bit list.
      DefineEquipEventGroup(MeasureParams["НС_апп"], new EquipEventGroup("НС_апп", BitNumberStyleEnum.BitNumber));
      DefineEquipEventGroup(MeasureParams["Флаги_вн_событий"], new EquipEventGroup("Флаги_вн_событий", BitNumberStyleEnum.BitNumber));
      DefineEquipEventGroup(MeasureParams["Флаги_событий_ТС"], new EquipEventGroup("Флаги_событий_ТС", BitNumberStyleEnum.BitNumber));
      DefineEquipEventGroup(MeasureParams["Флаги_DOUT"], new EquipEventGroup("Флаги_DOUT", BitNumberStyleEnum.BitNumber));

      // Параметры температурных систем (ТС1: 100565-; ТС2: 100598-; ТС3: 100631; ТС4: 100664-).
      int[] Qсумм = { 100565, 100598, 100631, 100664 };
      // Each array holds one id per system, index 0 for ТС1 through index 3 for ТС4, and the loop
      // reads them as array[i - 1]. The system blocks are 33 ids apart and every array keeps that
      // spacing: Qотопл is 100566, 100599, 100632, 100665.
      int[] Qотопл = { 100566, 100599, 100632, 100665 };
      int[] Qгвс = { 100567, 100600, 100633, 100666 };
      int[] Wотопл = { 100574, 100607, 100640, 100673 };
      int[] Wгвс = { 100575, 100608, 100641, 100674 };
      int[] Wсумм = { 100576, 100609, 100642, 100675 };
      int[] Tраб = { 100583, 100616, 100649, 100682 };
      int[] Схема = { 100597, 100630, 100663, 100696 };
      int[] Кан_НС = { 100587, 100620, 100653, 100686 };
      int[] НС = { 100588, 100621, 100654, 100687 };
      // These jagged arrays hold one row per system and one id per channel, read as G[i - 1][j -
      // 1]. For ТС2 channel 3 that is G[1][2] = 100603. The dt rows have only two entries because
      // only channels 1 and 2 get a temperature difference.
      int[][] G = { new[] { 100568, 100569, 100570 }, new[] { 100601, 100602, 100603 }, new[] { 100634, 100635, 100636 }, new[] { 100667, 100668, 100669 } };
      int[][] gm = { new[] { 100577, 100578, 100579 }, new[] { 100610, 100611, 100612 }, new[] { 100643, 100644, 100645 }, new[] { 100676, 100677, 100678 } };
      int[][] gv = { new[] { 100580, 100581, 100582 }, new[] { 100613, 100614, 100615 }, new[] { 100646, 100647, 100648 }, new[] { 100679, 100680, 100681 } };
      int[][] V = { new[] { 100571, 100572, 100573 }, new[] { 100604, 100605, 100606 }, new[] { 100637, 100638, 100639 }, new[] { 100670, 100671, 100672 } };
      int[][] t = { new[] { 100589, 100590, 100591 }, new[] { 100622, 100623, 100624 }, new[] { 100655, 100656, 100657 }, new[] { 100688, 100689, 100690 } };
      int[][] P = { new[] { 100592, 100593, 100594 }, new[] { 100625, 100626, 100627 }, new[] { 100658, 100659, 100660 }, new[] { 100691, 100692, 100693 } };
      int[][] Tсоб = { new[] { 100584, 100585, 100586 }, new[] { 100617, 100618, 100619 }, new[] { 100650, 100651, 100652 }, new[] { 100683, 100684, 100685 } };
      int[][] dt = { new[] { 100595, 100596 }, new[] { 100628, 100629 }, new[] { 100661, 100662 }, new[] { 100694, 100695 } };

      // One channel group is shared by all twelve channels created below, because every
      // MeasureChannel receives this same cg.
      var cg = new MeasureChannelGroup();
      DefineMeasureChannelGroup(cg);
      // Systems are numbered 1 to 4. OnGetEquipEvents uses these numbers as dictionary keys and
      // parses them out of event-group names, so the count and numbering must stay in step with
      // that code.
      for (var i = 1; i <= 4; i++) // Цикл по системам.
      {
        // The system is registered before its parameters and channels, which take it as their
        // first argument.
        var sys = new MeasureSystem(i, $"ТС{i}");
        DefineMeasureSystem(sys);

        // Параметры системы.
        DefineMeasureParam(new MeasureParam(sys, "Qсумм_Tc" + i, Qсумм[i - 1]));
        // OnDefineTable builds keys from the postfix "_Тс{0}", for example "Qотопл_Тс1", "G1_Тс1"
        // and "Tраб_Тс1". Any name it looks up must keep exactly the spelling used here.
        DefineMeasureParam(new MeasureParam(sys, "Qотопл_Тс" + i, Qотопл[i - 1], CommonParamGroupEnum.ThermalEnergyConsumed));
        DefineMeasureParam(new MeasureParam(sys, "Qгвс_Тс" + i, Qгвс[i - 1], CommonParamEnum.ThermalEnergyConsumedGVS));
        DefineMeasureParam(new MeasureParam(sys, "Wотопл_Tc" + i, Wотопл[i - 1]));
        DefineMeasureParam(new MeasureParam(sys, "Wгвс_Tc" + i, Wгвс[i - 1]));
        DefineMeasureParam(new MeasureParam(sys, "Wсумм_Tc" + i, Wсумм[i - 1]));
        DefineMeasureParam(new MeasureParam(sys, "Tраб_Тс" + i, Tраб[i - 1], CommonParamGroupEnum.TimeWork));
        DefineMeasureParam(new MeasureParam(sys, "Схема_" + i, Схема[i - 1], CommonParamEnum.SchemeConsumption));
        // Кан_НС and НС are per-system status words. Each is backed by its own event group below,
        // and the group's name carries the system number.
        DefineMeasureParam(new MeasureParam(sys, "Кан_НС_Тс" + i, Кан_НС[i - 1], true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
        DefineMeasureParam(new MeasureParam(sys, "НС_Тc" + i, НС[i - 1], true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));

        // The group names end with the system number, as in "Кан_НС_Тс3". OnGetEquipEvents strips
        // a fixed-length prefix and parses what is left to find the system, so the prefixes must
        // keep their current length.
        DefineEquipEventGroup(MeasureParams["Кан_НС_Тс" + i], new EquipEventGroup("Кан_НС_Тс" + i, BitNumberStyleEnum.BitNumber));
        DefineEquipEventGroup(MeasureParams["НС_Тc" + i], new EquipEventGroup("НС_Тc" + i, BitNumberStyleEnum.BitNumber));

        // Channels are numbered 1 to 3 within each system. OnGetEquipEvents looks them up by these
        // numbers through system.Channels.
        for (var j = 1; j <= 3; j++) // Цикл по каналам.
        {
          // All channels get the same eight scheme channel types, so nothing here distinguishes
          // channel 1, 2 or 3 apart from its number.
          var ch = new MeasureChannel(
            cg,
            j,
            $"Канал {j}",
            sys,
            SchemeChannelTypeEnum.SO_in,
            SchemeChannelTypeEnum.SO_out,
            SchemeChannelTypeEnum.SO_out_rev,
            SchemeChannelTypeEnum.GVS_in,
            SchemeChannelTypeEnum.GVS_out,
            SchemeChannelTypeEnum.HVS,
            SchemeChannelTypeEnum.STV,
            SchemeChannelTypeEnum.Refill);
          DefineMeasureChannel(ch);

          // Параметры канала.
          DefineMeasureParam(new MeasureParam(ch, $"G{j}_Тс{i}", G[i - 1][j - 1], CommonParamEnum.Weight));
          // Each channel parameter name embeds both the channel and the system number. For
          // example, "gm2_Тс4" is channel 2 of ТС4 and takes id gm[3][1] = 100677.
          DefineMeasureParam(new MeasureParam(ch, $"gm{j}_Тс{i}", gm[i - 1][j - 1], CommonParamEnum.ExpenseWeight));
          DefineMeasureParam(new MeasureParam(ch, $"gv{j}_Тс{i}", gv[i - 1][j - 1], CommonParamEnum.ExpenseVolume));
          DefineMeasureParam(new MeasureParam(ch, $"V{j}_Тс{i}", V[i - 1][j - 1], CommonParamEnum.Volume));
          DefineMeasureParam(new MeasureParam(ch, $"t{j}_Тс{i}", t[i - 1][j - 1], CommonParamEnum.Temperature));
          DefineMeasureParam(new MeasureParam(ch, $"P{j}_Тс{i}", P[i - 1][j - 1], CommonParamEnum.Pressure));
          // Tсоб is numbered per channel but is attached to the system, not to ch.
          DefineMeasureParam(new MeasureParam(sys, $"Tсоб{j}_Тс{i}", Tсоб[i - 1][j - 1]));

          // j runs to 3 but the dt rows hold only two ids. The continue keeps channel 3 from
          // reading dt[i - 1][2], which would throw an index-out-of-range exception.
          if (j > 2) // Начиная с канала 3 в списке разности температур идет пропуск.
            continue;

          // Параметры системы.
          DefineMeasureParam(new MeasureParam(sys, $"dt{j}_Тс{i}", dt[i - 1][j - 1], CommonParamGroupEnum.DifferenceOfTemperatures));
        }
      }

      // Архивы.
      DefineTable(new TableInfo(HourArchiveCommon, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1504));
      // Time-keyed archives come in hourly, daily and monthly forms for the common, per-system,
      // per-system total and summary tables. The last argument is 1504 for every hourly table, 730
      // for every daily one and 48 for every monthly one.
      DefineTable(new TableInfo(DailyArchiveCommon, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 730));
      DefineTable(new TableInfo(MonthlyArchiveCommon, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 48));
      DefineTable(new TableInfo(HourlyArchiveTs1, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1504));
      DefineTable(new TableInfo(HourlyArchiveTs2, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1504));
      DefineTable(new TableInfo(HourlyArchiveTs3, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1504));
      DefineTable(new TableInfo(HourlyArchiveTs4, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1504));
      DefineTable(new TableInfo(DailyArchiveTs1, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 730));
      DefineTable(new TableInfo(DailyArchiveTs2, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 730));
      DefineTable(new TableInfo(DailyArchiveTs3, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 730));
      DefineTable(new TableInfo(DailyArchiveTs4, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 730));
      DefineTable(new TableInfo(TotalDailyArchiveTs1, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 730));
      DefineTable(new TableInfo(TotalDailyArchiveTs2, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 730));
      DefineTable(new TableInfo(TotalDailyArchiveTs3, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 730));
      DefineTable(new TableInfo(TotalDailyArchiveTs4, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 730));
      DefineTable(new TableInfo(MonthlyArchiveTs1, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 48));
      DefineTable(new TableInfo(MonthlyArchiveTs2, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 48));
      DefineTable(new TableInfo(MonthlyArchiveTs3, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 48));
      DefineTable(new TableInfo(MonthlyArchiveTs4, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 48));
      DefineTable(new TableInfo(TotalMonthlyArchiveTs1, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 48));
      DefineTable(new TableInfo(TotalMonthlyArchiveTs2, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 48));
      DefineTable(new TableInfo(TotalMonthlyArchiveTs3, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 48));
      DefineTable(new TableInfo(TotalMonthlyArchiveTs4, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 48));
      // The three summary tables are the only ones with true as the third argument. OnDefineTable
      // gives them the common fields plus the fields of all four systems.
      DefineTable(new TableInfo(SummaryHourlyArchive, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1504));
      DefineTable(new TableInfo(SummaryDailyArchive, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 730));
      DefineTable(new TableInfo(SummaryMonthlyArchive, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 48));
      // The event log and the НС archive are keyed by index rather than time, use
      // ArchiveTypeEnum.None and 7000 as the last argument. OnDefineTable gives them a fixed
      // record layout of their own.
      DefineTable(new TableInfo(LogArchive, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 7000));
      DefineTable(new TableInfo(NsArchive, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 7000));
    }

    /// <summary>
    /// Определяет настройки прибора.
    /// </summary>
    private void DefineEquipSettings()
    {
      // Version is a read-only string, and OnGetSoftwareVersion extracts the software version from
      // it.
      DefineSettings(new EquipSettingParam(100550, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;
      // SerialNumber passes no value type, unlike the settings around it.
      // OnProcessEquipSettingResponses stores its value in TempData rather than under a setting
      // key.
      DefineSettings(new EquipSettingParam(100551, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));

      // List settings map raw codes, written as strings, to labels. UnitCode1 codes 0 and 1 are
      // the same numbers that GetTableFieldSettings turns into gigacalories and gigajoules.
      var unitCode1Setting = DefineSettings(new EquipSettingParam(100553, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Единицы измерения тепловой энергии", EquipSettingParamValueTypeEnum.List));
      unitCode1Setting.values.Add("0", "Гкал");
      unitCode1Setting.values.Add("1", "ГДж");

      // UnitCode2 shares id 100886 with the ContractDay measure parameter and is kept as a string.
      // OnGetContractTimeInfo parses the ContractDay value with int.TryParse.
      DefineSettings(new EquipSettingParam(100886, EquipSettingParamPurposeEnum.All, null, "UnitCode2", "Контрактный день", EquipSettingParamValueTypeEnum.String));

      // This is the first of four identical 41-code lists. Code 0 is "Конфигурация", codes 1 to 36
      // run through schemes 1.1 to 6.3, and codes 37 to 40 add schemes 4.5 to 4.8 after them, so
      // code order is not scheme-number order.
      var unitCode3Setting = DefineSettings(new EquipSettingParam(100894, EquipSettingParamPurposeEnum.All, null, "UnitCode3", "Схема измерения 1", EquipSettingParamValueTypeEnum.List));
      unitCode3Setting.values.Add("0", "Конфигурация");
      unitCode3Setting.values.Add("1", "Схема 1.1");
      unitCode3Setting.values.Add("2", "Схема 1.2");
      unitCode3Setting.values.Add("3", "Схема 1.3");
      unitCode3Setting.values.Add("4", "Схема 1.4");
      unitCode3Setting.values.Add("5", "Схема 1.5");
      unitCode3Setting.values.Add("6", "Схема 1.6");
      unitCode3Setting.values.Add("7", "Схема 1.7");
      unitCode3Setting.values.Add("8", "Схема 1.8");
      unitCode3Setting.values.Add("9", "Схема 2.1");
      unitCode3Setting.values.Add("10", "Схема 2.2");
      unitCode3Setting.values.Add("11", "Схема 2.3");
      unitCode3Setting.values.Add("12", "Схема 2.4");
      unitCode3Setting.values.Add("13", "Схема 2.5");
      unitCode3Setting.values.Add("14", "Схема 2.6");
      unitCode3Setting.values.Add("15", "Схема 2.7");
      unitCode3Setting.values.Add("16", "Схема 2.8");
      unitCode3Setting.values.Add("17", "Схема 2.9");
      unitCode3Setting.values.Add("18", "Схема 2.10");
      unitCode3Setting.values.Add("19", "Схема 2.11");
      unitCode3Setting.values.Add("20", "Схема 2.12");
      unitCode3Setting.values.Add("21", "Схема 3.1");
      unitCode3Setting.values.Add("22", "Схема 3.2");
      unitCode3Setting.values.Add("23", "Схема 3.3");
      unitCode3Setting.values.Add("24", "Схема 3.4");
      unitCode3Setting.values.Add("25", "Схема 3.5");
      unitCode3Setting.values.Add("26", "Схема 3.6");
      unitCode3Setting.values.Add("27", "Схема 4.1");
      unitCode3Setting.values.Add("28", "Схема 4.2");
      unitCode3Setting.values.Add("29", "Схема 4.3");
      unitCode3Setting.values.Add("30", "Схема 4.4");
      unitCode3Setting.values.Add("31", "Схема 5.1");
      unitCode3Setting.values.Add("32", "Схема 5.2");
      unitCode3Setting.values.Add("33", "Схема 5.3");
      unitCode3Setting.values.Add("34", "Схема 6.1");
      unitCode3Setting.values.Add("35", "Схема 6.2");
      unitCode3Setting.values.Add("36", "Схема 6.3");
      unitCode3Setting.values.Add("37", "Схема 4.5");
      unitCode3Setting.values.Add("38", "Схема 4.6");
      unitCode3Setting.values.Add("39", "Схема 4.7");
      unitCode3Setting.values.Add("40", "Схема 4.8");

      // This is the same 41-code list as UnitCode3, repeated for id 100995. A change to the scheme
      // list has to be made in all four copies.
      var unitCode4Setting = DefineSettings(new EquipSettingParam(100995, EquipSettingParamPurposeEnum.All, null, "UnitCode4", "Схема измерения 2", EquipSettingParamValueTypeEnum.List));
      unitCode4Setting.values.Add("0", "Конфигурация");
      unitCode4Setting.values.Add("1", "Схема 1.1");
      unitCode4Setting.values.Add("2", "Схема 1.2");
      unitCode4Setting.values.Add("3", "Схема 1.3");
      unitCode4Setting.values.Add("4", "Схема 1.4");
      unitCode4Setting.values.Add("5", "Схема 1.5");
      unitCode4Setting.values.Add("6", "Схема 1.6");
      unitCode4Setting.values.Add("7", "Схема 1.7");
      unitCode4Setting.values.Add("8", "Схема 1.8");
      unitCode4Setting.values.Add("9", "Схема 2.1");
      unitCode4Setting.values.Add("10", "Схема 2.2");
      unitCode4Setting.values.Add("11", "Схема 2.3");
      unitCode4Setting.values.Add("12", "Схема 2.4");
      unitCode4Setting.values.Add("13", "Схема 2.5");
      unitCode4Setting.values.Add("14", "Схема 2.6");
      unitCode4Setting.values.Add("15", "Схема 2.7");
      unitCode4Setting.values.Add("16", "Схема 2.8");
      unitCode4Setting.values.Add("17", "Схема 2.9");
      unitCode4Setting.values.Add("18", "Схема 2.10");
      unitCode4Setting.values.Add("19", "Схема 2.11");
      unitCode4Setting.values.Add("20", "Схема 2.12");
      unitCode4Setting.values.Add("21", "Схема 3.1");
      unitCode4Setting.values.Add("22", "Схема 3.2");
      unitCode4Setting.values.Add("23", "Схема 3.3");
      unitCode4Setting.values.Add("24", "Схема 3.4");
      unitCode4Setting.values.Add("25", "Схема 3.5");
      unitCode4Setting.values.Add("26", "Схема 3.6");
      unitCode4Setting.values.Add("27", "Схема 4.1");
      unitCode4Setting.values.Add("28", "Схема 4.2");
      unitCode4Setting.values.Add("29", "Схема 4.3");
      unitCode4Setting.values.Add("30", "Схема 4.4");
      unitCode4Setting.values.Add("31", "Схема 5.1");
      unitCode4Setting.values.Add("32", "Схема 5.2");
      unitCode4Setting.values.Add("33", "Схема 5.3");
      unitCode4Setting.values.Add("34", "Схема 6.1");
      unitCode4Setting.values.Add("35", "Схема 6.2");
      unitCode4Setting.values.Add("36", "Схема 6.3");
      unitCode4Setting.values.Add("37", "Схема 4.5");
      unitCode4Setting.values.Add("38", "Схема 4.6");
      unitCode4Setting.values.Add("39", "Схема 4.7");
      unitCode4Setting.values.Add("40", "Схема 4.8");

      // Third copy of the scheme list, for id 101095.
      var unitCode5Setting = DefineSettings(new EquipSettingParam(101095, EquipSettingParamPurposeEnum.All, null, "UnitCode5", "Схема измерения 3", EquipSettingParamValueTypeEnum.List));
      unitCode5Setting.values.Add("0", "Конфигурация");
      unitCode5Setting.values.Add("1", "Схема 1.1");
      unitCode5Setting.values.Add("2", "Схема 1.2");
      unitCode5Setting.values.Add("3", "Схема 1.3");
      unitCode5Setting.values.Add("4", "Схема 1.4");
      unitCode5Setting.values.Add("5", "Схема 1.5");
      unitCode5Setting.values.Add("6", "Схема 1.6");
      unitCode5Setting.values.Add("7", "Схема 1.7");
      unitCode5Setting.values.Add("8", "Схема 1.8");
      unitCode5Setting.values.Add("9", "Схема 2.1");
      unitCode5Setting.values.Add("10", "Схема 2.2");
      unitCode5Setting.values.Add("11", "Схема 2.3");
      unitCode5Setting.values.Add("12", "Схема 2.4");
      unitCode5Setting.values.Add("13", "Схема 2.5");
      unitCode5Setting.values.Add("14", "Схема 2.6");
      unitCode5Setting.values.Add("15", "Схема 2.7");
      unitCode5Setting.values.Add("16", "Схема 2.8");
      unitCode5Setting.values.Add("17", "Схема 2.9");
      unitCode5Setting.values.Add("18", "Схема 2.10");
      unitCode5Setting.values.Add("19", "Схема 2.11");
      unitCode5Setting.values.Add("20", "Схема 2.12");
      unitCode5Setting.values.Add("21", "Схема 3.1");
      unitCode5Setting.values.Add("22", "Схема 3.2");
      unitCode5Setting.values.Add("23", "Схема 3.3");
      unitCode5Setting.values.Add("24", "Схема 3.4");
      unitCode5Setting.values.Add("25", "Схема 3.5");
      unitCode5Setting.values.Add("26", "Схема 3.6");
      unitCode5Setting.values.Add("27", "Схема 4.1");
      unitCode5Setting.values.Add("28", "Схема 4.2");
      unitCode5Setting.values.Add("29", "Схема 4.3");
      unitCode5Setting.values.Add("30", "Схема 4.4");
      unitCode5Setting.values.Add("31", "Схема 5.1");
      unitCode5Setting.values.Add("32", "Схема 5.2");
      unitCode5Setting.values.Add("33", "Схема 5.3");
      unitCode5Setting.values.Add("34", "Схема 6.1");
      unitCode5Setting.values.Add("35", "Схема 6.2");
      unitCode5Setting.values.Add("36", "Схема 6.3");
      unitCode5Setting.values.Add("37", "Схема 4.5");
      unitCode5Setting.values.Add("38", "Схема 4.6");
      unitCode5Setting.values.Add("39", "Схема 4.7");
      unitCode5Setting.values.Add("40", "Схема 4.8");

      // Fourth copy of the scheme list, for id 101196. These four ids, together with 100550,
      // 100551, 100553 and 100886, are the ones OnProcessEquipSettingResponses recognises.
      var unitCode6Setting = DefineSettings(new EquipSettingParam(101196, EquipSettingParamPurposeEnum.All, null, "UnitCode6", "Схема измерения 4", EquipSettingParamValueTypeEnum.List));
      unitCode6Setting.values.Add("0", "Конфигурация");
      unitCode6Setting.values.Add("1", "Схема 1.1");
      unitCode6Setting.values.Add("2", "Схема 1.2");
      unitCode6Setting.values.Add("3", "Схема 1.3");
      unitCode6Setting.values.Add("4", "Схема 1.4");
      unitCode6Setting.values.Add("5", "Схема 1.5");
      unitCode6Setting.values.Add("6", "Схема 1.6");
      unitCode6Setting.values.Add("7", "Схема 1.7");
      unitCode6Setting.values.Add("8", "Схема 1.8");
      unitCode6Setting.values.Add("9", "Схема 2.1");
      unitCode6Setting.values.Add("10", "Схема 2.2");
      unitCode6Setting.values.Add("11", "Схема 2.3");
      unitCode6Setting.values.Add("12", "Схема 2.4");
      unitCode6Setting.values.Add("13", "Схема 2.5");
      unitCode6Setting.values.Add("14", "Схема 2.6");
      unitCode6Setting.values.Add("15", "Схема 2.7");
      unitCode6Setting.values.Add("16", "Схема 2.8");
      unitCode6Setting.values.Add("17", "Схема 2.9");
      unitCode6Setting.values.Add("18", "Схема 2.10");
      unitCode6Setting.values.Add("19", "Схема 2.11");
      unitCode6Setting.values.Add("20", "Схема 2.12");
      unitCode6Setting.values.Add("21", "Схема 3.1");
      unitCode6Setting.values.Add("22", "Схема 3.2");
      unitCode6Setting.values.Add("23", "Схема 3.3");
      unitCode6Setting.values.Add("24", "Схема 3.4");
      unitCode6Setting.values.Add("25", "Схема 3.5");
      unitCode6Setting.values.Add("26", "Схема 3.6");
      unitCode6Setting.values.Add("27", "Схема 4.1");
      unitCode6Setting.values.Add("28", "Схема 4.2");
      unitCode6Setting.values.Add("29", "Схема 4.3");
      unitCode6Setting.values.Add("30", "Схема 4.4");
      unitCode6Setting.values.Add("31", "Схема 5.1");
      unitCode6Setting.values.Add("32", "Схема 5.2");
      unitCode6Setting.values.Add("33", "Схема 5.3");
      unitCode6Setting.values.Add("34", "Схема 6.1");
      unitCode6Setting.values.Add("35", "Схема 6.2");
      unitCode6Setting.values.Add("36", "Схема 6.3");
      unitCode6Setting.values.Add("37", "Схема 4.5");
      unitCode6Setting.values.Add("38", "Схема 4.6");
      unitCode6Setting.values.Add("39", "Схема 4.7");
      unitCode6Setting.values.Add("40", "Схема 4.8");
    }

    /// <inheritdoc />
    public override TableFieldSettings GetTableFieldSettings(TableFieldInfo tableField, EquipSettingsInfo equipSettings)
    {
      // The null check keeps fields without settings out of the unit-group test. Only fields in
      // the ThermalEnergy group are handled here.
      if (tableField.Settings != null && tableField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.ThermalEnergy)
        switch (equipSettings.Units1)
        {
          // Units1 code 0 gives gigacalories and code 1 gives gigajoules, mirroring the
          // "Гкал"/"ГДж" list of UnitCode1. Any other code, and every field outside the energy
          // group, falls through to the base result.
          case 0: return new TableFieldSettings(MeasureUnitTypeEnum.GigaCalorie);
          case 1: return new TableFieldSettings(MeasureUnitTypeEnum.GigaJoule);
        }

      return base.GetTableFieldSettings(tableField, equipSettings);
    }
    
    /// <inheritdoc />
    protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
    {
      // Each response is handled on its own. Ids not in the switch are parsed and then ignored,
      // and a later response with the same id overwrites the earlier value.
      foreach (var response in responses)
      {
        // Parsing happens before the id check, so every response, recognised or not, goes through
        // ResponseData.Parse.
        var resp = ResponseData.Parse(response);
        switch (response.ParamId)
        {
          // Only the first parsed value, Values[0], is kept for each setting.
          case 100550: esProcessInfo.EquipSettingsInfo["Version"] = resp.Values[0]; break;
          // The serial number goes into TempData instead of the named setting keys that the other
          // ids use.
          case 100551: esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = resp.Values[0]; break;
          case 100553: esProcessInfo.EquipSettingsInfo["UnitCode1"] = resp.Values[0]; break;
          case 100886: esProcessInfo.EquipSettingsInfo["UnitCode2"] = resp.Values[0]; break;
          case 100894: esProcessInfo.EquipSettingsInfo["UnitCode3"] = resp.Values[0]; break;
          case 100995: esProcessInfo.EquipSettingsInfo["UnitCode4"] = resp.Values[0]; break;
          case 101095: esProcessInfo.EquipSettingsInfo["UnitCode5"] = resp.Values[0]; break;
          case 101196: esProcessInfo.EquipSettingsInfo["UnitCode6"] = resp.Values[0]; break;
        }
      }
    }

    /// <inheritdoc />
    public override string OnGetSoftwareVersion(EquipSettingsInfo equipSettingsInfo)
    {
      // The version text is matched against digits, a dot and digits, then " Ver ", then digits, a
      // dot and digits. For a version text containing "2.1 Ver 3.04", that substring is what is
      // returned.
      return StringHelper.RegexMatch(equipSettingsInfo.Version, @"\d+\.\d+ Ver \d+\.\d+");
    }

    /// <inheritdoc />
    protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
    {
      // The result is a flag set that starts at Ok. Each failed check ORs in NoSettings, so
      // several failures still yield a single NoSettings flag.
      var result = EquipSettingsCheckResultEnum.Ok;

      // Indexes 1 through 6 are checked. One negative value is enough, so the loop stops at the
      // first one.
      for (var i = 1; i <= 6; i++)
        if (equipSettings[i] < 0)
        {
          result |= EquipSettingsCheckResultEnum.NoSettings;
          break;
        }

      // Index 2 is checked again on its own: 0, 32 or any negative value adds NoSettings, while 1
      // and 31 both pass.
      if (equipSettings[2] < 1 || equipSettings[2] > 31) // Контрактный день от 1 до 31.
        result |= EquipSettingsCheckResultEnum.NoSettings;

      return result;
    }

    /// <inheritdoc />
    protected override TableRowTimeTypeEnum OnGetTableRowTimeType(TableInfo tableInfo)
    {
      // Every table, whatever its type, reports its row time as the end of its interval.
      return TableRowTimeTypeEnum.EndOfInterval;
    }

    /// <inheritdoc />
    protected override ContractTimeInfo OnGetContractTimeInfo(EquipSettingsInfo equipSettingsInfo)
    {
      // Day 1 is used whenever the ContractDay value is missing, is not a string, does not parse
      // as an integer, or lies outside 1–31.
      var contractDay = 1;
      // A valid day is moved one forward, and 31 wraps back to 1. For example, 25 gives 26 and 31
      // gives 1.
      if (GetMeasureParamValueFromEquipSettings("ContractDay", equipSettingsInfo) is string contractDayStr && int.TryParse(contractDayStr, out var contractDayNum) && contractDayNum >= 1 && contractDayNum <= 31)
        contractDay = contractDayNum == 31 ? 1 : contractDayNum + 1;

      // The ContractTimeInfo is built with 1 as its first argument, then the computed day, then a
      // zero TimeSpan.
      return new ContractTimeInfo(1, contractDay, TimeSpan.Zero);
    }

    /// <inheritdoc />
    internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
    {
      // Groups are told apart by name with Contains or StartsWith, tested in this order. The
      // per-system names "Кан_НС_Тс1"… and "НС_Тc1"… reach only their own branch, and a group that
      // matches no test gets no events.
      if (args.EquipEventGroup.Name.Contains("Флаги_событий_ТС"))
      {
        // Systems are keyed by Number, so keys 1 to 4 exist only because the constructor created
        // four systems. A missing key makes the dictionary indexer throw.
        var systems = MeasureSystems.ToDictionary(it => it.Number);
        // Each system takes four consecutive bits. Bit 4·(n − 1) marks the stop of system n and
        // the next three are plain labelled events, so bit 8 is "Останов ТС3".
        args.DefineEquipEvent(0, "Останов ТС1").DefineMeaning(CommonEventTypeEnum.Stop_System, systems[1]);
        args.DefineEquipEvent(1, "Событие 1 ТС1");
        args.DefineEquipEvent(2, "Событие 2 ТС1");
        args.DefineEquipEvent(3, "Событие 3 ТС1");
        args.DefineEquipEvent(4, "Останов ТС2").DefineMeaning(CommonEventTypeEnum.Stop_System, systems[2]);
        args.DefineEquipEvent(5, "Событие 1 ТС2");
        args.DefineEquipEvent(6, "Событие 2 ТС2");
        args.DefineEquipEvent(7, "Событие 3 ТС2");
        args.DefineEquipEvent(8, "Останов ТС3").DefineMeaning(CommonEventTypeEnum.Stop_System, systems[3]);
        args.DefineEquipEvent(9, "Событие 1 ТС3");
        args.DefineEquipEvent(10, "Событие 2 ТС3");
        args.DefineEquipEvent(11, "Событие 3 ТС3");
        args.DefineEquipEvent(12, "Останов ТС4").DefineMeaning(CommonEventTypeEnum.Stop_System, systems[4]);
        args.DefineEquipEvent(13, "Событие 1 ТС4");
        args.DefineEquipEvent(14, "Событие 2 ТС4");
        args.DefineEquipEvent(15, "Событие 3 ТС4");
      }
      else if (args.EquipEventGroup.Name.Contains("НС_апп"))
      {
        // These are the bits of the device-wide status word. Bits 1 to 11 and bit 13 carry a
        // common meaning; bits 0 and 12 are labels only.
        args.DefineEquipEvent(0, "Сброс питания");
        args.DefineEquipEvent(1, "Системный сброс").DefineMeaning(CommonEventTypeEnum.Failure_Equip);
        args.DefineEquipEvent(2, "Отказ АЦП").DefineMeaning(CommonEventTypeEnum.Failure_Equip);
        args.DefineEquipEvent(3, "Отказ RTC").DefineMeaning(CommonEventTypeEnum.Failure_Equip);
        args.DefineEquipEvent(4, "Восстановление данных в EEPROM").DefineMeaning(CommonEventTypeEnum.Failure_Equip);
        args.DefineEquipEvent(5, "Сбой данных в EEPROM").DefineMeaning(CommonEventTypeEnum.Failure_Equip);
        args.DefineEquipEvent(6, "Восстановление данных в DATAFLASH").DefineMeaning(CommonEventTypeEnum.Failure_Equip);
        args.DefineEquipEvent(7, "Сбой данных в DATAFLASH").DefineMeaning(CommonEventTypeEnum.Failure_Equip);
        args.DefineEquipEvent(8, "Сбой данных во FLASH").DefineMeaning(CommonEventTypeEnum.Failure_Equip);
        args.DefineEquipEvent(9, "Режим \"ПОВЕРКА\"").DefineMeaning(CommonEventTypeEnum.OutOfWorkMode_Equip);
        args.DefineEquipEvent(10, "Режим \"НАСТРОЙКА\"").DefineMeaning(CommonEventTypeEnum.OutOfWorkMode_Equip);
        args.DefineEquipEvent(11, "Режим \"КАЛИБРОВКА\"").DefineMeaning(CommonEventTypeEnum.OutOfWorkMode_Equip);
        args.DefineEquipEvent(12, "Отказ датчика температуры воздуха");
        args.DefineEquipEvent(13, "Отсутствие питания").DefineMeaning(CommonEventTypeEnum.Shutdown_Equip);
      }
      else if (args.EquipEventGroup.Name.Contains("Кан_НС_Тс"))
      {
        // The prefix "Кан_НС_Тс" is nine characters, so Remove(0, 9) leaves only the system
        // number: "Кан_НС_Тс3" becomes "3" and selects system 3. First throws if no system has
        // that number.
        var system = MeasureSystems.First(it=> it.Number == int.Parse(args.EquipEventGroup.Name.Remove(0, 9)));
        // Channel keys 1 to 3 come from the channel loop in the constructor.
        var channels = system.Channels.ToDictionary(it => it.Number);
        // Bits come in triples, one per channel, so bit b refers to channel b % 3 + 1. For
        // example, bit 16, "t2 > t_вп2", gives 16 % 3 = 1 and so channel 2. Bits 9 to 11 have
        // labels but no common meaning.
        args.DefineEquipEvent(0, "Отказ ПР1").DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, channels[1]);
        args.DefineEquipEvent(1, "Отказ ПР2").DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, channels[2]);
        args.DefineEquipEvent(2, "Отказ ПР3").DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, channels[3]);
        args.DefineEquipEvent(3, "g1 > g_вп1").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, channels[1]);
        args.DefineEquipEvent(4, "g2 > g_вп2").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, channels[2]);
        args.DefineEquipEvent(5, "g3 > g_вп3").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, channels[3]);
        args.DefineEquipEvent(6, "g_мин1 < g1 < g_нп1").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, channels[1]);
        args.DefineEquipEvent(7, "g_мин2 < g2 < g_нп2").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, channels[2]);
        args.DefineEquipEvent(8, "g_мин3 < g3 < g_нп3").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, channels[3]);
        args.DefineEquipEvent(9, "g1 < g_мин1");
        args.DefineEquipEvent(10, "g2 < g_мин2");
        args.DefineEquipEvent(11, "g3 < g_мин3");
        args.DefineEquipEvent(12, "Отказ ПT1").DefineMeaning(CommonEventTypeEnum.Failure_TemperatureSensor, channels[1]);
        args.DefineEquipEvent(13, "Отказ ПT2").DefineMeaning(CommonEventTypeEnum.Failure_TemperatureSensor, channels[2]);
        args.DefineEquipEvent(14, "Отказ ПT3").DefineMeaning(CommonEventTypeEnum.Failure_TemperatureSensor, channels[3]);
        args.DefineEquipEvent(15, "t1 > t_вп1").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature_Hi, channels[1]);
        args.DefineEquipEvent(16, "t2 > t_вп2").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature_Hi, channels[2]);
        args.DefineEquipEvent(17, "t3 > t_вп3").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature_Hi, channels[3]);
        args.DefineEquipEvent(18, "t1 < t_нп1").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature_Lo, channels[1]);
        args.DefineEquipEvent(19, "t2 < t_нп2").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature_Lo, channels[2]);
        args.DefineEquipEvent(20, "t3 < t_нп3").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature_Lo, channels[3]);
        args.DefineEquipEvent(21, "Отказ ПД1").DefineMeaning(CommonEventTypeEnum.Failure_PressureSensor, channels[1]);
        args.DefineEquipEvent(22, "Отказ ПД2").DefineMeaning(CommonEventTypeEnum.Failure_PressureSensor, channels[2]);
        args.DefineEquipEvent(23, "Отказ ПД3").DefineMeaning(CommonEventTypeEnum.Failure_PressureSensor, channels[3]);
        args.DefineEquipEvent(24, "P1 > P_вп1").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Pressure_Hi, channels[1]);
        args.DefineEquipEvent(25, "P2 > P_вп2").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Pressure_Hi, channels[2]);
        args.DefineEquipEvent(26, "P3 > P_вп3").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Pressure_Hi, channels[3]);
        args.DefineEquipEvent(27, "Р1 < Р_нп1").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Pressure_Lo, channels[1]);
        args.DefineEquipEvent(28, "Р2 < Р_нп2").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Pressure_Lo, channels[2]);
        args.DefineEquipEvent(29, "Р3 < Р_нп3").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Pressure_Lo, channels[3]);
      }
      else if (args.EquipEventGroup.Name.StartsWith("НС_Тc"))
      {
        // "НС_Тc" is five characters, so Remove(0, 5) turns "НС_Тc2" into "2".
        var system = MeasureSystems.First(it => it.Number == int.Parse(args.EquipEventGroup.Name.Remove(0, 5)));
        var channels = system.Channels.ToDictionary(it => it.Number);
        args.DefineEquipEvent(0, "Внешнее событие");
        args.DefineEquipEvent(1, "t1 < tхв");
        args.DefineEquipEvent(2, "t2 < tхв");
        args.DefineEquipEvent(3, "t3 < tхв");
        // The temperature-difference bits 4 and 6 carry a meaning without a channel. Bits 0 to 3,
        // 5, 7, 8, 10, 11 and 14 are labels only.
        args.DefineEquipEvent(4, "dt1 < dt_нп1").DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_DifferenceOfTemperatures_Lo);
        args.DefineEquipEvent(5, "dt1 < 0");
        args.DefineEquipEvent(6, "dt2 < dt_нп2").DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_DifferenceOfTemperatures_Lo);
        args.DefineEquipEvent(7, "dt2 < 0");
        args.DefineEquipEvent(8, "g1*K > g2 > g1");
        // Bit 9 is the only flow comparison tied to channels, and it names channel 1 first and
        // then channel 2.
        args.DefineEquipEvent(9, "g2 > g1*K").DefineMeaning(CommonEventTypeEnum.ReverseMoreDirect_ExpenseWeight, channels[1], channels[2]);
        args.DefineEquipEvent(10, "g2*K > g1 > g2");
        args.DefineEquipEvent(11, "g1 > g2*K");
        // Bits 12 and 13 are not defined in this group; after bit 11 the list continues at bit 14.
        args.DefineEquipEvent(14, "W = Wдог");
        // Bit 15 marks the stop of the whole system that was found from the group name.
        args.DefineEquipEvent(15, "Останов ТС").DefineMeaning(CommonEventTypeEnum.Stop_System, system);
      }
      else if (args.EquipEventGroup.Name.Contains("Флаги_вн_событий"))
      {
        // The external-events word has labels only, bits 0 to 15, and none of them has a common
        // meaning.
        args.DefineEquipEvent(0, "Сигнал на входе DIN1");
        args.DefineEquipEvent(1, "Сигнал на входе DIN2");
        args.DefineEquipEvent(2, "Сигнал на входе DIN3");
        args.DefineEquipEvent(3, "Сигнал на входе DIN4");
        args.DefineEquipEvent(4, "Сигнал на входе DIN5");
        args.DefineEquipEvent(5, "Сигнал на входе DIN6");
        args.DefineEquipEvent(6, "Сигнал на входе DIN7");
        args.DefineEquipEvent(7, "Сигнал на входе DIN8");
        args.DefineEquipEvent(8, "Летний период");
        args.DefineEquipEvent(9, "Зимний период");
        args.DefineEquipEvent(10, "Прямое направление 1");
        args.DefineEquipEvent(11, "Обратное направление 1");
        args.DefineEquipEvent(12, "Прямое направление 2");
        args.DefineEquipEvent(13, "Обратное направление 2");
        args.DefineEquipEvent(14, "Отказ ПТхв");
        args.DefineEquipEvent(15, "Отказ ПДхв");
      }
    }

    /// <inheritdoc />
    internal override void OnDefineTable(DefineTableEventArgs args)
    {
      // The event log and the НС archive share the Index and Время fields, then differ in three
      // fields placed at 6, 8 and 12.
      if (args.Table.ParamId == LogArchive || args.Table.ParamId == NsArchive)
      {
        args.Fields.Add(new TableFieldInfo("Index", TableFieldDataType.Int32));
        args.Fields.Add(new TableFieldInfo("Время", new TableFieldDataType(typeof(DateTime))));
        if (args.Table.ParamId == NsArchive)
        {
          // The numbers after each raw type match its size, 2 for ushort and 4 for uint, followed
          // by a position that grows by that size: 6, then 8, then 12.
          args.Fields.Add(new TableFieldInfo("Тип_НС", TableFieldDataType.UInt16, new RealDeviceDataType(typeof(ushort), 2, 6)));
          args.Fields.Add(new TableFieldInfo("Установленные_НС", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(uint), 4, 8)));
          args.Fields.Add(new TableFieldInfo("Снятые_НС", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(uint), 4, 12)));
        }
        else
        {
          // The positions are the same as in the НС archive, but the two 4-byte values here are
          // signed ints.
          args.Fields.Add(new TableFieldInfo("Индекс_и_тип_параметра", TableFieldDataType.UInt16, new RealDeviceDataType(typeof(ushort), 2, 6)));
          args.Fields.Add(new TableFieldInfo("Старое_значение", TableFieldDataType.Int32, new RealDeviceDataType(typeof(int), 4, 8)));
          args.Fields.Add(new TableFieldInfo("Новое_значение", TableFieldDataType.Int32, new RealDeviceDataType(typeof(int), 4, 12)));
        }
      }
      else
      {
        // string.Format fills the postfix with the system number, so 3 gives "_Тс3". The Define*
        // helpers append it to parameter names to find them in MeasureParams.
        var s = "_Тс{0}";

        // Every time-keyed table starts with a Time field, added before any helper runs.
        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

        // Common archives get the device-wide fields. The hourly one stops there, while daily and
        // monthly also get the running totals. No other array holds these three ids, so the later
        // checks leave them alone.
        if (_commonArchives.Contains(args.Table.ParamId))
        {
          DefineCommonFields(args);
          // Hourly common tables get no totals; only the daily and monthly common ids reach
          // DefineCommonTotalFields.
          if (args.Table.ParamId != HourArchiveCommon)
            DefineCommonTotalFields(args);
        }

        if (_summaryArchives.Contains(args.Table.ParamId))
        {
          // numSystems is fixed at 4, matching the four systems the constructor creates.
          var numSystems = 4;
          DefineCommonFields(args);
          // As with the common archives, the hourly summary table gets no totals.
          if (args.Table.ParamId != SummaryHourlyArchive)
            DefineCommonTotalFields(args);

          for (var j = 1; j <= numSystems; j++)
          {
            // Fields are added system by system. A daily summary table's columns therefore run:
            // common fields, common totals, ТС1 fields, ТС1 totals, ТС2 fields, and so on.
            DefineTsFields(args, s, j);
            if (args.Table.ParamId != SummaryHourlyArchive)
              DefineTsTotalFields(args, s, j);
          }

          // The return keeps summary tables out of the per-system checks below.
          return;
        }

        // Per-system tables without totals get only that system's fields. The four arrays share no
        // ids, so at most one of these calls runs.
        if (_nonTotalsTs1.Contains(args.Table.ParamId))
          DefineTsFields(args, s, 1);
        if (_nonTotalsTs2.Contains(args.Table.ParamId))
          DefineTsFields(args, s, 2);
        if (_nonTotalsTs3.Contains(args.Table.ParamId))
          DefineTsFields(args, s, 3);
        if (_nonTotalsTs4.Contains(args.Table.ParamId))
          DefineTsFields(args, s, 4);

        // Per-system total tables get Time, the device-wide totals and that system's totals, but
        // none of the fields from DefineTsFields.
        if (_totalsTs1.Contains(args.Table.ParamId))
        {
          DefineCommonTotalFields(args);
          DefineTsTotalFields(args, s, 1);
        }
        if (_totalsTs2.Contains(args.Table.ParamId))
        {
          DefineCommonTotalFields(args);
          DefineTsTotalFields(args, s, 2);
        }
        if (_totalsTs3.Contains(args.Table.ParamId))
        {
          DefineCommonTotalFields(args);
          DefineTsTotalFields(args, s, 3);
        }
        if (_totalsTs4.Contains(args.Table.ParamId))
        {
          DefineCommonTotalFields(args);
          DefineTsTotalFields(args, s, 4);
        }
      }
    }

    /// <summary>
    /// Adds the Tвкл and Tвыкл totals as 4-byte uint values at 20 and 24, right after the last
    /// common field ends in non-hourly tables. Both go through DefineMakeDelta with
    /// ZeroValue_UInt32, cast to TableIntegratorMaxValue, as the second argument.
    /// </summary>
    private void DefineCommonTotalFields(DefineTableEventArgs args)
    {
      args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tвкл"], "Tвкл_итог", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 20, 1)), (TableIntegratorMaxValue)ZeroValue_UInt32);
      args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tвыкл"], "Tвыкл_итог", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 24, 1)), (TableIntegratorMaxValue)ZeroValue_UInt32);
    }

    /// <summary>
    /// Adds a system's totals. Eight float values (Qотопл, Qгвс, G1–G3, V1–V3) sit at 59 to 87 in
    /// steps of 4, followed by four uint counters (Tсоб1–3 and Tраб) at 91 to 103. The float fields
    /// pass 2e+9 to DefineMakeDelta; the uint ones pass ZeroValue_UInt32.
    /// </summary>
    private void DefineTsTotalFields(DefineTableEventArgs args, string postfix, int sys)
    {
      // The last RealDeviceDataType argument is sys + 1, so ТС1 uses 2 and ТС4 uses 5, while
      // device-wide fields use 1. Position 59 follows Tраб, which sits at 57 and is two bytes wide
      // in non-hourly tables.
      args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qотопл" + string.Format(postfix, sys)], "Qотопл_итог" + string.Format(postfix, sys), MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 59, sys + 1)), 2e+9);
      args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qгвс" + string.Format(postfix, sys)], "Qгвс_итог" + string.Format(postfix, sys), MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 63, sys + 1)), 2e+9);
      args.DefineMakeDelta(new TableFieldInfo(MeasureParams["G1" + string.Format(postfix, sys)], "G1_итог" + string.Format(postfix, sys), MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 67, sys + 1)), 2e+9);
      args.DefineMakeDelta(new TableFieldInfo(MeasureParams["G2" + string.Format(postfix, sys)], "G2_итог" + string.Format(postfix, sys), MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 71, sys + 1)), 2e+9);
      args.DefineMakeDelta(new TableFieldInfo(MeasureParams["G3" + string.Format(postfix, sys)], "G3_итог" + string.Format(postfix, sys), MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 75, sys + 1)), 2e+9);
      args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V1" + string.Format(postfix, sys)], "V1_итог" + string.Format(postfix, sys), MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 79, sys + 1)), 2e+9);
      args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V2" + string.Format(postfix, sys)], "V2_итог" + string.Format(postfix, sys), MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 83, sys + 1)), 2e+9);
      args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V3" + string.Format(postfix, sys)], "V3_итог" + string.Format(postfix, sys), MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 87, sys + 1)), 2e+9);
      // These counters are declared with both the UInt32 and Double field types, unlike the float
      // totals above, which have only Double.
      args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tсоб1" + string.Format(postfix, sys)], "Tсоб1_итог" + string.Format(postfix, sys), MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 91, sys + 1)), (TableIntegratorMaxValue)ZeroValue_UInt32);
      args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tсоб2" + string.Format(postfix, sys)], "Tсоб2_итог" + string.Format(postfix, sys), MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 95, sys + 1)), (TableIntegratorMaxValue)ZeroValue_UInt32);
      args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tсоб3" + string.Format(postfix, sys)], "Tсоб3_итог" + string.Format(postfix, sys), MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 99, sys + 1)), (TableIntegratorMaxValue)ZeroValue_UInt32);
      args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tраб" + string.Format(postfix, sys)], "Tраб_итог" + string.Format(postfix, sys), MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 103, sys + 1)), (TableIntegratorMaxValue)ZeroValue_UInt32);
    }

    /// <summary>
    /// Adds the device-wide fields. The hourly common table stores Tвкл and Tвыкл as single bytes,
    /// so every later position is two lower: tхв sits at 6 instead of 8, and Флаги_событий_ТС at 16
    /// instead of 18. Only HourArchiveCommon takes this one-byte layout; the hourly summary table
    /// also calls this method and gets the two-byte positions.
    /// </summary>
    private void DefineCommonFields(DefineTableEventArgs args)
    {
      // Tвкл and Tвыкл go through DefineMakeTotal, the readings below are added straight to
      // Fields, and the status words go through DefineEventPair.
      args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tвкл"], "Tвкл", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double, args.Table.ParamId == HourArchiveCommon
        ? new RealDeviceDataType(typeof(byte), 1, 4, 1)
        : new RealDeviceDataType(typeof(ushort), 2, 4, 1)));
      args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tвыкл"], "Tвыкл", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double, args.Table.ParamId == HourArchiveCommon
        ? new RealDeviceDataType(typeof(byte), 1, 5, 1)
        : new RealDeviceDataType(typeof(ushort), 2, 6, 1)));
      // Temperatures are signed 16-bit raw values divided by 100. A raw 2150 gives 21.5 °C, and a
      // raw −550 gives −5.5 °C.
      args.Fields.Add(new TableFieldInfo(MeasureParams["tхв"], "tхв", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Double, args.Table.ParamId == HourArchiveCommon
        ? new RealDeviceDataType(typeof(short), 2, 6, 1)
        : new RealDeviceDataType(typeof(short), 2, 8, 1)));
      // Pressure is an unsigned 16-bit raw value divided by ZeroValue_1_000.
      args.Fields.Add(new TableFieldInfo(MeasureParams["Pхв"], "Pхв", MeasureUnitTypeEnum.KiloGramForceSquareCentimeter, new ConvertInfo(ConvertTypeEnum.Divide, ZeroValue_1_000), TableFieldDataType.Double, args.Table.ParamId == HourArchiveCommon
        ? new RealDeviceDataType(typeof(ushort), 2, 8, 1)
        : new RealDeviceDataType(typeof(ushort), 2, 10, 1)));
      args.Fields.Add(new TableFieldInfo(MeasureParams["tвозд"], "tвозд", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Double, args.Table.ParamId == HourArchiveCommon
        ? new RealDeviceDataType(typeof(short), 2, 10, 1)
        : new RealDeviceDataType(typeof(short), 2, 12, 1)));
      // Status words are read as 16-bit ushort values but stored in UInt32 fields.
      args.DefineEventPair(new TableFieldInfo(MeasureParams["НС_апп"], "НС_апп", TableFieldDataType.UInt32, args.Table.ParamId == HourArchiveCommon
        ? new RealDeviceDataType(typeof(ushort), 2, 12, 1)
        : new RealDeviceDataType(typeof(ushort), 2, 14, 1)));
      args.DefineEventPair(new TableFieldInfo(MeasureParams["Флаги_вн_событий"], "Флаги_вн_событий", TableFieldDataType.UInt32, args.Table.ParamId == HourArchiveCommon
        ? new RealDeviceDataType(typeof(ushort), 2, 14, 1)
        : new RealDeviceDataType(typeof(ushort), 2, 16, 1)));
      args.DefineEventPair(new TableFieldInfo(MeasureParams["Флаги_событий_ТС"], "Флаги_событий_ТС", TableFieldDataType.UInt32, args.Table.ParamId == HourArchiveCommon
        ? new RealDeviceDataType(typeof(ushort), 2, 16, 1)
        : new RealDeviceDataType(typeof(ushort), 2, 18, 1)));
    }

    /// <summary>
    /// Adds one system's fields. Eight floats (Qотопл to V3) sit at 0 to 28, then three
    /// temperatures at 32–36, three pressures at 38–42, the scheme byte at 44, Кан_НС as 4 bytes at
    /// 45, НС as 2 bytes at 49, and the Tсоб and Tраб counters from 51. Each field carries sys + 1
    /// as its last argument.
    /// </summary>
    private void DefineTsFields(DefineTableEventArgs args, string postfix, int sys)
    {
      // Parameter keys are built from the postfix, so sys 2 gives "Qотопл_Тс2". Each key must
      // match a name registered in the constructor, or the MeasureParams lookup fails.
      args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Qотопл" + string.Format(postfix, sys)], "Qотопл" + string.Format(postfix, sys), MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 0, sys + 1)));
      args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Qгвс" + string.Format(postfix, sys)], "Qгвс" + string.Format(postfix, sys), MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 4, sys + 1)));
      args.DefineMakeTotal(new TableFieldInfo(MeasureParams["G1" + string.Format(postfix, sys)], "G1" + string.Format(postfix, sys), MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 8, sys + 1)));
      args.DefineMakeTotal(new TableFieldInfo(MeasureParams["G2" + string.Format(postfix, sys)], "G2" + string.Format(postfix, sys), MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 12, sys + 1)));
      args.DefineMakeTotal(new TableFieldInfo(MeasureParams["G3" + string.Format(postfix, sys)], "G3" + string.Format(postfix, sys), MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 16, sys + 1)));
      args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V1" + string.Format(postfix, sys)], "V1" + string.Format(postfix, sys), MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 20, sys + 1)));
      args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V2" + string.Format(postfix, sys)], "V2" + string.Format(postfix, sys), MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 24, sys + 1)));
      args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V3" + string.Format(postfix, sys)], "V3" + string.Format(postfix, sys), MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 28, sys + 1)));
      // The temperatures here and the pressures below use the same raw types and divisors as the
      // common tхв and Pхв fields.
      args.Fields.Add(new TableFieldInfo(MeasureParams["t1" + string.Format(postfix, sys)], "t1" + string.Format(postfix, sys), MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, 32, sys + 1)));
      args.Fields.Add(new TableFieldInfo(MeasureParams["t2" + string.Format(postfix, sys)], "t2" + string.Format(postfix, sys), MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, 34, sys + 1)));
      args.Fields.Add(new TableFieldInfo(MeasureParams["t3" + string.Format(postfix, sys)], "t3" + string.Format(postfix, sys), MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, 36, sys + 1)));
      args.Fields.Add(new TableFieldInfo(MeasureParams["P1" + string.Format(postfix, sys)], "P1" + string.Format(postfix, sys), MeasureUnitTypeEnum.KiloGramForceSquareCentimeter, new ConvertInfo(ConvertTypeEnum.Divide, ZeroValue_1_000), TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 38, sys + 1)));
      args.Fields.Add(new TableFieldInfo(MeasureParams["P2" + string.Format(postfix, sys)], "P2" + string.Format(postfix, sys), MeasureUnitTypeEnum.KiloGramForceSquareCentimeter, new ConvertInfo(ConvertTypeEnum.Divide, ZeroValue_1_000), TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 40, sys + 1)));
      args.Fields.Add(new TableFieldInfo(MeasureParams["P3" + string.Format(postfix, sys)], "P3" + string.Format(postfix, sys), MeasureUnitTypeEnum.KiloGramForceSquareCentimeter, new ConvertInfo(ConvertTypeEnum.Divide, ZeroValue_1_000), TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 42, sys + 1)));
      // Схема uses the key form "Схема_2" rather than the postfix, because that is how the
      // constructor names it.
      args.Fields.Add(new TableFieldInfo(MeasureParams[$"Схема_{sys}"], "Схема" + string.Format(postfix, sys), TableFieldDataType.Byte, new RealDeviceDataType(typeof(byte), 1, 44, sys + 1)));
      args.DefineEventPair(new TableFieldInfo(MeasureParams["Кан_НС" + string.Format(postfix, sys)], "Кан_НС" + string.Format(postfix, sys), TableFieldDataType.UInt32, new RealDeviceDataType(typeof(uint), 4, 45, sys + 1)));
      // НС_Тc uses the plain "НС_Тc" plus number key, also without the postfix. Its 2-byte raw
      // value at 49 ends at 51, where the counters start.
      args.DefineEventPair(new TableFieldInfo(MeasureParams["НС_Тc" + sys], "НС_Тc" + sys, TableFieldDataType.UInt32, new RealDeviceDataType(typeof(ushort), 2, 49, sys + 1)));
      // In the per-system hourly tables listed in _hourlyArchives, the four counters are one byte
      // each at 51–54. Everywhere else they are two bytes each at 51, 53, 55 and 57. The hourly
      // summary table is not in that array, so it gets the two-byte form.
      args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tсоб1" + string.Format(postfix, sys)], "Tсоб1" + string.Format(postfix, sys), MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, _hourlyArchives.Contains(args.Table.ParamId)
        ? new RealDeviceDataType(typeof(byte), 1, 51, sys + 1)
        : new RealDeviceDataType(typeof(ushort), 2, 51, sys + 1)));
      args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tсоб2" + string.Format(postfix, sys)], "Tсоб2" + string.Format(postfix, sys), MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, _hourlyArchives.Contains(args.Table.ParamId)
        ? new RealDeviceDataType(typeof(byte), 1, 52, sys + 1)
        : new RealDeviceDataType(typeof(ushort), 2, 53, sys + 1)));
      args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tсоб3" + string.Format(postfix, sys)], "Tсоб3" + string.Format(postfix, sys), MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, _hourlyArchives.Contains(args.Table.ParamId)
        ? new RealDeviceDataType(typeof(byte), 1, 53, sys + 1)
        : new RealDeviceDataType(typeof(ushort), 2, 55, sys + 1)));
      args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tраб" + string.Format(postfix, sys)], "Tраб" + string.Format(postfix, sys), MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, _hourlyArchives.Contains(args.Table.ParamId)
        ? new RealDeviceDataType(typeof(byte), 1, 54, sys + 1)
        : new RealDeviceDataType(typeof(ushort), 2, 57, sys + 1)));
    }
  }
}
