/*
 * Describes a two-system heat computer to a Modbus-based equipment framework and converts its raw
 * archive data into table rows. The constructor registers readable device settings, measurement
 * parameters for two heat systems with three channels each plus three standalone channels 7–9,
 * status-word event groups, and archive tables with their row capacities. The overrides then use
 * the settings that were read to work out the version group, the validity check, the heat-energy
 * unit and the contract day. They also name the bits of each status word, lay out archive fields
 * at explicit positions, and adjust each row so channels 7–9 show as volume, electric energy or
 * nothing. Parameters are looked up by string name throughout, so names built in the constructor
 * must match exactly the ones rebuilt later.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    /// <summary>
    /// Класс реализует информацию о приборе/вычислителе типа ТМК-N90.
    /// </summary>
    public class EquipTypeInfo_TMK_N90 : EquipTypeInfoModbus
    {
        #region == Fields ==

        /// <summary>
        /// Максимальное кол-во строк архива на приборе.
        /// </summary>
        public const int MaxRowCountHour = 1504;

        /// <summary>
        /// Общий часовой архив
        /// </summary>
        private const int HourArchiveCommon = 189002;

        /// <summary>
        /// Общий суточный архив
        /// </summary>
        private const int DailyArchiveCommon = 189003;

        /// <summary>
        /// Общий месячный архив
        /// </summary>
        private const int MonthlyArchiveCommon = 189004;

        /// <summary>
        /// Общий суточный архив итогов
        /// </summary>
        private const int TotalDailyArchiveCommon = 189005;

        /// <summary>
        /// Общий месячный архив итогов
        /// </summary>
        private const int TotalMonthlyArchiveCommon = 189008;

        /// <summary>
        /// Часовой архив ТС №1
        /// </summary>
        private const int HourlyArchiveTs1 = 189502;

        /// <summary>
        /// Суточный архив ТС №1
        /// </summary>
        private const int DailyArchiveTs1 = 189504;

        /// <summary>
        /// Месячный архив ТС №1
        /// </summary>
        private const int MonthlyArchiveTs1 = 189506;

        /// <summary>
        /// Часовой архив ТС №2
        /// </summary>
        private const int HourlyArchiveTs2 = 189503;

        /// <summary>
        /// Суточный архив ТС №2
        /// </summary>
        private const int DailyArchiveTs2 = 189505;

        /// <summary>
        /// Месячный архив ТС №2
        /// </summary>
        private const int MonthlyArchiveTs2 = 189507;

        /// <summary>
        /// Суточный архив ТС №1 итогов
        /// </summary>
        private const int TotalDailyArchiveTs1 = 189508;

        /// <summary>
        /// Месячный архив ТС №1 итогов
        /// </summary>
        private const int TotalMonthlyArchiveTs1 = 189510;

        /// <summary>
        /// Суточный архив ТС №2 итогов
        /// </summary>
        private const int TotalDailyArchiveTs2 = 189509;

        /// <summary>
        /// Месячный архив ТС №2 итогов
        /// </summary>
        private const int TotalMonthlyArchiveTs2 = 189511;

        /// <summary>
        /// Сводный часовой архив ТС
        /// </summary>
        private const int SummaryHourlyArchive = 189512;

        /// <summary>
        /// Сводный суточный архив ТС
        /// </summary>
        private const int SummaryDailyArchive = 189513;

        /// <summary>
        /// Сводный месячный архив ТС
        /// </summary>
        private const int SummaryMonthlyArchive = 189514;

        /// <summary>
        /// Архив НС
        /// </summary>
        private const int NSArchive = 189006;

        /// <summary>
        /// Архив всех событий
        /// </summary>
        private const int LogArchive = 189007;

        /// <summary>
        /// Ids of the three common interval archives (hour, day, month). OnDefineTable gives these
        /// the fields from DefineCommonFields. OnMakePresentRowBegin treats membership here as
        /// proof that the row holds V7–V9 and E7–E9, so an id added here must also get those
        /// fields.
        /// </summary>
        private readonly int[] _commonArchives = new[]
        {
            HourArchiveCommon,
            DailyArchiveCommon,
            MonthlyArchiveCommon
        };

        /// <summary>
        /// Common totals archives, daily and monthly only; they get the _итог fields from
        /// DefineCommonTotalsFields. OnMakePresentRowBegin uses membership here to decide that
        /// V7_итог..V9_итог and E7_итог..E9_итог exist in the row.
        /// </summary>
        private readonly int[] _commonTotalArchives = new[]
        {
            TotalDailyArchiveCommon,
            TotalMonthlyArchiveCommon
        };

        /// <summary>
        /// Interval archives of system 1. OnDefineTable builds them with DefineTsFields and system
        /// number 1, so every field name ends in "_Тс1".
        /// </summary>
        private readonly int[] _nonTotalsTs1 = new[]
        {
            HourlyArchiveTs1,
            DailyArchiveTs1,
            MonthlyArchiveTs1
        };

        /// <summary>
        /// Interval archives of system 2, built like the system 1 set but with number 2, giving
        /// field names ending in "_Тс2".
        /// </summary>
        private readonly int[] _nonTotalsTs2 = new[]
        {
            HourlyArchiveTs2,
            DailyArchiveTs2,
            MonthlyArchiveTs2
        };

        /// <summary>
        /// Totals archives of system 1. They hold only the per-system _итог fields from
        /// DefineTsTotalFields and none of the common fields.
        /// </summary>
        private readonly int[] _totalsTs1 = new[]
        {
            TotalDailyArchiveTs1,
            TotalMonthlyArchiveTs1
        };

        /// <summary>
        /// Totals archives of system 2, the counterpart of the system 1 totals set with names
        /// ending in "_Тс2_итог".
        /// </summary>
        private readonly int[] _totalsTs2 = new[]
        {
            TotalDailyArchiveTs2,
            TotalMonthlyArchiveTs2
        };

        /// <summary>
        /// Summary archives. A table in this set takes its own branch in OnDefineTable and skips
        /// the per-system checks. It gets the common fields and the fields of both systems, plus
        /// the totals fields, except for the hourly one.
        /// </summary>
        private readonly int[] _summaryArchives = new[]
        {
            SummaryHourlyArchive,
            SummaryDailyArchive,
            SummaryMonthlyArchive
        };
        #endregion

        #region == Init ==
        /// <summary>
        /// Конструктор класса.
        /// </summary>
        /// <param name="settings">Параметры для инициализации объекта.</param>
        public EquipTypeInfo_TMK_N90(EquipTypeInfoSettings settings)
            : base(settings)
        {
            // Поддерживаемые возможности
            Capability = EquipTypeCapabilityEnum.Params | //параметры
                         EquipTypeCapabilityEnum.Archives; //архивы

            // Параметры, расположенные в памяти прибора

            DefineSettings(new EquipSettingParam(189000, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.String))
                .ReadOnly = true;
            // The serial number is declared as a setting, but the response handler stores it in
            // TempData rather than under the "SerialNumber" key. OnCheckEquipSettings therefore
            // never sees it.
            DefineSettings(new EquipSettingParam(189001, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));
            // Id 189010 is stored under UnitCode1 here and is registered again below as the
            // ContractDay measure parameter. OnGetContractTimeInfo reads it through that parameter
            // and accepts only 1..31.
            DefineSettings(new EquipSettingParam(189010, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Дата отчета", EquipSettingParamValueTypeEnum.String));
            // The list keys are strings. GetTableFieldSettings maps the same two codes, 0 and 1,
            // to gigacalories and gigajoules for thermal-energy fields.
            var p189011 = DefineSettings(new EquipSettingParam(189011, EquipSettingParamPurposeEnum.All, null, "UnitCode2", "Единицы измерения тепловой энергии", EquipSettingParamValueTypeEnum.List));
            p189011.values.Add("0", "Гкал");
            p189011.values.Add("1", "ГДж");

            // The channel-type lists for V7, V8 and V9 are stored as UnitCode3, UnitCode4 and
            // UnitCode5. OnMakePresentRowBegin pairs them with channels 7, 8 and 9. It acts only
            // on "0" (clear the volume) and "2" (move the volume into the energy field), so "1"
            // leaves the row as read.
            var p189283 = DefineSettings(new EquipSettingParam(189283, EquipSettingParamPurposeEnum.All, null, "UnitCode3", "Тип канала V7", EquipSettingParamValueTypeEnum.List));
            p189283.values.Add("0", "Не используется");
            p189283.values.Add("1", "Вода/газ");
            p189283.values.Add("2", "Электроэнергия");
            // Same three choices as the V7 list. This one is stored as UnitCode4, which
            // OnMakePresentRowBegin pairs with channel 8.
            var p189284 = DefineSettings(new EquipSettingParam(189284, EquipSettingParamPurposeEnum.All, null, "UnitCode4", "Тип канала V8", EquipSettingParamValueTypeEnum.List));
            p189284.values.Add("0", "Не используется");
            p189284.values.Add("1", "Вода/газ");
            p189284.values.Add("2", "Электроэнергия");
            // Same three choices again, stored as UnitCode5 and paired with channel 9 in
            // OnMakePresentRowBegin.
            var p189285 = DefineSettings(new EquipSettingParam(189285, EquipSettingParamPurposeEnum.All, null, "UnitCode5", "Тип канала V9", EquipSettingParamValueTypeEnum.List));
            p189285.values.Add("0", "Не используется");
            p189285.values.Add("1", "Вода/газ");
            p189285.values.Add("2", "Электроэнергия");

            // Measuring scheme of system 1, stored as UnitCode6. Key "0" means unused, and keys
            // "1" to "46" map in order to the scheme labels, so the numeric code and its label
            // must stay aligned when editing.
            var p189330 = DefineSettings(new EquipSettingParam(189330, EquipSettingParamPurposeEnum.All, null, "UnitCode6", "Схема измерения 1", EquipSettingParamValueTypeEnum.List));
            p189330.values.Add("0", "Не использ.");
            p189330.values.Add("1", "1.1");
            p189330.values.Add("2", "1.2");
            p189330.values.Add("3", "1.3");
            p189330.values.Add("4", "1.4");
            p189330.values.Add("5", "1.5");
            p189330.values.Add("6", "1.6");
            p189330.values.Add("7", "1.7");
            p189330.values.Add("8", "1.8");
            p189330.values.Add("9", "1.9");
            p189330.values.Add("10", "1.10");
            p189330.values.Add("11", "1.11");
            p189330.values.Add("12", "1.12");
            p189330.values.Add("13", "1.13");
            p189330.values.Add("14", "1.14");
            p189330.values.Add("15", "1.15");
            p189330.values.Add("16", "1.16");
            p189330.values.Add("17", "1.17");
            p189330.values.Add("18", "1.18");
            p189330.values.Add("19", "2.1");
            p189330.values.Add("20", "2.2");
            p189330.values.Add("21", "2.3");
            p189330.values.Add("22", "2.4");
            p189330.values.Add("23", "2.5");
            p189330.values.Add("24", "2.6");
            p189330.values.Add("25", "2.7");
            p189330.values.Add("26", "2.8");
            p189330.values.Add("27", "2.9");
            p189330.values.Add("28", "2.10");
            p189330.values.Add("29", "2.11");
            p189330.values.Add("30", "2.12");
            p189330.values.Add("31", "3.1");
            p189330.values.Add("32", "3.2");
            p189330.values.Add("33", "3.3");
            p189330.values.Add("34", "3.4");
            p189330.values.Add("35", "3.5");
            p189330.values.Add("36", "3.6");
            p189330.values.Add("37", "4.1");
            p189330.values.Add("38", "4.2");
            p189330.values.Add("39", "4.3");
            p189330.values.Add("40", "4.4");
            p189330.values.Add("41", "5.1");
            p189330.values.Add("42", "5.2");
            p189330.values.Add("43", "5.3");
            p189330.values.Add("44", "5.4");
            p189330.values.Add("45", "5.5");
            p189330.values.Add("46", "5.6");

            // Measuring scheme of system 2, stored as UnitCode7. It holds a copy of the system 1
            // list with the same 47 keys, so a change to one list needs repeating in the other.
            var p189375 = DefineSettings(new EquipSettingParam(189375, EquipSettingParamPurposeEnum.All, null, "UnitCode7", "Схема измерения 2", EquipSettingParamValueTypeEnum.List));
            p189375.values.Add("0", "Не использ.");
            p189375.values.Add("1", "1.1");
            p189375.values.Add("2", "1.2");
            p189375.values.Add("3", "1.3");
            p189375.values.Add("4", "1.4");
            p189375.values.Add("5", "1.5");
            p189375.values.Add("6", "1.6");
            p189375.values.Add("7", "1.7");
            p189375.values.Add("8", "1.8");
            p189375.values.Add("9", "1.9");
            p189375.values.Add("10", "1.10");
            p189375.values.Add("11", "1.11");
            p189375.values.Add("12", "1.12");
            p189375.values.Add("13", "1.13");
            p189375.values.Add("14", "1.14");
            p189375.values.Add("15", "1.15");
            p189375.values.Add("16", "1.16");
            p189375.values.Add("17", "1.17");
            p189375.values.Add("18", "1.18");
            p189375.values.Add("19", "2.1");
            p189375.values.Add("20", "2.2");
            p189375.values.Add("21", "2.3");
            p189375.values.Add("22", "2.4");
            p189375.values.Add("23", "2.5");
            p189375.values.Add("24", "2.6");
            p189375.values.Add("25", "2.7");
            p189375.values.Add("26", "2.8");
            p189375.values.Add("27", "2.9");
            p189375.values.Add("28", "2.10");
            p189375.values.Add("29", "2.11");
            p189375.values.Add("30", "2.12");
            p189375.values.Add("31", "3.1");
            p189375.values.Add("32", "3.2");
            p189375.values.Add("33", "3.3");
            p189375.values.Add("34", "3.4");
            p189375.values.Add("35", "3.5");
            p189375.values.Add("36", "3.6");
            p189375.values.Add("37", "4.1");
            p189375.values.Add("38", "4.2");
            p189375.values.Add("39", "4.3");
            p189375.values.Add("40", "4.4");
            p189375.values.Add("41", "5.1");
            p189375.values.Add("42", "5.2");
            p189375.values.Add("43", "5.3");
            p189375.values.Add("44", "5.4");
            p189375.values.Add("45", "5.5");
            p189375.values.Add("46", "5.6");

            // The four checksum settings are read-only. OnCheckEquipSettings reports NoSettings
            // when any of them is still null after the read. The same ids are registered again
            // below as measure parameters.
            DefineSettings(new EquipSettingParam(189483, EquipSettingParamPurposeEnum.All, null, "CrcSoftware", "КС МЧ"))
                .ReadOnly = true;
            DefineSettings(new EquipSettingParam(189482, EquipSettingParamPurposeEnum.All, null, "CrcSoftware2", "КС ПО"))
                .ReadOnly = true;
            DefineSettings(new EquipSettingParam(189484, EquipSettingParamPurposeEnum.All, null, "CrcSettings", "КС Настроечных параметров"))
                .ReadOnly = true;
            DefineSettings(new EquipSettingParam(189485, EquipSettingParamPurposeEnum.All, null, "CrcCalibration", "КС Калибровочных параметров"))
                .ReadOnly = true;

            //-------------------------------------------
            //                 Параметры
            //-------------------------------------------

            // Общие - текущие

            DefineMeasureParam(new MeasureParam("Time", 189009, CommonParamEnum.DateTime));
            // ContractDay shares id 189010 with the UnitCode1 setting. Its value is what
            // OnGetContractTimeInfo turns into the start day of the accounting period.
            DefineMeasureParam(new MeasureParam("ContractDay", 189010, CommonParamEnum.ContractDay));
            // Both software checksums carry the CommonParamEnum.CrcSoftware meaning, so that
            // meaning is held by two parameters with different ids.
            DefineMeasureParam(new MeasureParam("КСПО", 189483, CommonParamEnum.CrcSoftware));
            DefineMeasureParam(new MeasureParam("КСПО2", 189482, CommonParamEnum.CrcSoftware));
            DefineMeasureParam(new MeasureParam("КС", 189484, CommonParamEnum.CrcSettings));
            DefineMeasureParam(new MeasureParam("КСК", 189485, CommonParamEnum.CrcCalibration));

            // Схемы систем
            SchemeSystemType = SchemeSystemTypeEnum.SO |
                               SchemeSystemTypeEnum.GVS |
                               SchemeSystemTypeEnum.HVS |
                               SchemeSystemTypeEnum.ES |
                               SchemeSystemTypeEnum.GS |
                               SchemeSystemTypeEnum.Refill |
                               SchemeSystemTypeEnum.SV |
                               SchemeSystemTypeEnum.STV;

            // Register ids per system. Index 0 belongs to ТС1 and index 1 to ТС2, and the loop
            // below picks them with sysNum - 1. For example, sysNum 2 gives tQo[1] = 189332,
            // registered as "Qо_Тс2".
            var tQo = new[] { 189287, 189332 };
            var tQhs = new[] { 189288, 189333 };
            var tdM = new[] { 189295, 189340 };
            // Time counters per system in the same two-element layout. Each array must keep
            // exactly two entries, one per system, or the loop indexing breaks.
            var tTraboor = new[] { 189311, 189356 };
            var tTostoy = new[] { 189312, 189357 };
            var tTraborsht = new[] { 189313, 189358 };
            var tTdtmin = new[] { 189314, 189359 };
            var tTdtmax = new[] { 189315, 189360 };
            var tTdtdelta = new[] { 189316, 189361 };
            var tTfail = new[] { 189317, 189362 };
            var tTempStop = new[] { 189318, 189363 };
            var tSysKanNS = new[] { 189319, 189364 };
            var tSys_NS = new[] { 189320, 189365 };

            // Per-channel ids in jagged arrays: the first index is the system and the second is
            // the channel. For sysNum 2 and chNum 3 the loop reads tM[1][2] = 189336 and names the
            // parameter "M3_Тс2". Every array must keep two rows of three.
            var tM = new[] {
                new[] { 189289, 189290, 189291 },
                new[] { 189334, 189335, 189336 } };

            var tMR = new[] {
                new[] { 189292, 189293, 189294 },
                new[] { 189337, 189338, 189339 } };

            var tV = new[] {
                new[] { 189296, 189297, 189298 },
                new[] { 189341, 189342, 189343 } };

            var tVR = new[] {
                new[] { 189299, 189300, 189301 },
                new[] { 189344, 189345, 189346 } };

            var tt = new[] {
                new[] { 189321, 189322, 189323 },
                new[] { 189366, 189367, 189368 } };

            var tdt = new[] {
                new[] { 189324, 189325, 189326 },
                new[] { 189369, 189370, 189371 } };

            var tp = new[] {
                new[] { 189327, 189328, 189329 },
                new[] { 189372, 189373, 189374 } };

            // Common parameters that belong to no system or channel. DefineCommonFields looks them
            // up later by these exact names.
            DefineMeasureParam(new MeasureParam("tхв", 189267, CommonParamEnum.TemperatureColdWater));
            DefineMeasureParam(new MeasureParam("Pхв", 189268, CommonParamEnum.PressureColdWater));
            DefineMeasureParam(new MeasureParam("tхв.удал", 189191, CommonParamEnum.SetDataTemperatureColdWater));
            DefineMeasureParam(new MeasureParam("tвозд", 189269, CommonParamEnum.TemperatureOutside));
            // The three common status words are read as binary. Event groups with the same names
            // are attached to them after all channels exist.
            DefineMeasureParam(new MeasureParam("НС_апп", 189270, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            DefineMeasureParam(new MeasureParam("НС_общ", 189271, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            DefineMeasureParam(new MeasureParam("Доп_НС", 189286, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));

            // Total heat energy carries a group meaning rather than a single one, as the
            // per-system Qо parameters do.
            DefineMeasureParam(new MeasureParam("Qобщ", 189263, CommonParamGroupEnum.ThermalEnergyConsumed));
            // Твкл is marked with SetIsNoDefault. Each system's Tраб gets the same mark, but
            // Tраб_шт, which shares the TimeWork group, does not.
            DefineMeasureParam(new MeasureParam("Твкл", 189265, CommonParamGroupEnum.TimeWork).SetIsNoDefault());
            DefineMeasureParam(new MeasureParam("Твыкл", 189266, CommonParamEnum.TimeIdlePowerLack));

            // One channel group holds all nine channels. Channel numbers 1–3 repeat in both
            // systems, so a number is unique only within a system or among the standalone
            // channels.
            var chGroup = new MeasureChannelGroup();
            DefineMeasureChannelGroup(chGroup);

            // Тепловые системы ТС1 и ТС2
            for (var sysNum = 1; sysNum <= 2; sysNum++)
            {
                // Systems are numbered 1 and 2. OnGetEquipEvents parses this number back out of
                // the event group names to find the system.
                var sys = new MeasureSystem(sysNum, $"ТС{sysNum}");
                DefineMeasureSystem(sys);
                // Names are built by concatenation, for example "Qо_Тс1". DefineTsFields and
                // DefineTsTotalFields rebuild the same names with the format "_Тс{0}", so the two
                // spellings must stay in step.
                DefineMeasureParam(new MeasureParam(sys, "Qо_Тс" + sysNum, tQo[sysNum - 1], CommonParamGroupEnum.ThermalEnergyConsumed));
                DefineMeasureParam(new MeasureParam(sys, "Qгвс_Тс" + sysNum, tQhs[sysNum - 1], CommonParamEnum.ThermalEnergyConsumedGVS));
                DefineMeasureParam(new MeasureParam(sys, "dM_Тс" + sysNum, tdM[sysNum - 1], CommonParamGroupEnum.WeightConsumed));
                // Tраб, Tост and the other time counters all take their ids from the system's slot
                // in the matching two-element array.
                DefineMeasureParam(new MeasureParam(sys, "Tраб_Тс" + sysNum, tTraboor[sysNum - 1], CommonParamGroupEnum.TimeWork).SetIsNoDefault());
                DefineMeasureParam(new MeasureParam(sys, "Tост_Тс" + sysNum, tTostoy[sysNum - 1], CommonParamGroupEnum.TimeIdle));
                DefineMeasureParam(new MeasureParam(sys, "Tраб_шт_Тс" + sysNum, tTraborsht[sysNum - 1], CommonParamGroupEnum.TimeWork));
                DefineMeasureParam(new MeasureParam(sys, "Tmin_Тс" + sysNum, tTdtmin[sysNum - 1], CommonParamGroupEnum.TimeGLessGmin));
                DefineMeasureParam(new MeasureParam(sys, "Tmax_Тс" + sysNum, tTdtmax[sysNum - 1], CommonParamGroupEnum.TimeGMoreGmax));
                DefineMeasureParam(new MeasureParam(sys, "Tdt_Тс" + sysNum, tTdtdelta[sysNum - 1], CommonParamGroupEnum.TimeDeltaTMoreDifferenceTemperatures));
                DefineMeasureParam(new MeasureParam(sys, "Tф_Тс" + sysNum, tTfail[sysNum - 1], CommonParamGroupEnum.TimeIdleFailure));
                // Tпуст_тр gets no common meaning, unlike the other counters, but it still appears
                // in both the interval and the totals archive layouts.
                DefineMeasureParam(new MeasureParam(sys, "Tпуст_тр_Тс" + sysNum, tTempStop[sysNum - 1]));
                // Two binary status words per system. Their event groups are created after the
                // channel loop, and OnGetEquipEvents decodes them bit by bit.
                DefineMeasureParam(new MeasureParam(sys, "Кан_НС_Тс" + sysNum, tSysKanNS[sysNum - 1], true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
                DefineMeasureParam(new MeasureParam(sys, "НС_Тс" + sysNum, tSys_NS[sysNum - 1], true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));

                //канал
                for (var chNum = 1; chNum <= 3; chNum++)
                {
                    // Each channel is created inside the current system and the shared group, and
                    // it accepts the scheme channel types listed here.
                    var ch = new MeasureChannel(
                        chGroup,
                        chNum,
                        $"Канал {chNum}",
                        sys,
                        SchemeChannelTypeEnum.SO_in,
                        SchemeChannelTypeEnum.SO_out,
                        SchemeChannelTypeEnum.SO_out_rev,
                        SchemeChannelTypeEnum.GVS_in,
                        SchemeChannelTypeEnum.GVS_out,
                        SchemeChannelTypeEnum.Refill,
                        SchemeChannelTypeEnum.HVS,
                        SchemeChannelTypeEnum.STV);

                    // The channel must be defined before its parameters, because the parameters
                    // are constructed with it as their owner.
                    DefineMeasureChannel(ch);
                    // Each channel gets seven parameters named after the channel and system
                    // numbers. For example, chNum 2 and sysNum 1 give "M2_Тс1" with id tM[0][1] =
                    // 189290.
                    DefineMeasureParam(new MeasureParam(ch, $"M{chNum}_Тс{sysNum}", tM[sysNum - 1][chNum - 1], CommonParamEnum.Weight));
                    DefineMeasureParam(new MeasureParam(ch, $"M{chNum}R_Тс{sysNum}", tMR[sysNum - 1][chNum - 1], CommonParamEnum.WeightReverse));
                    // Direct volume carries two meanings, VolumeDirect and Volume. Reverse volume
                    // carries only VolumeReverse.
                    DefineMeasureParam(new MeasureParam(ch, $"V{chNum}_Тс{sysNum}", tV[sysNum - 1][chNum - 1], CommonParamEnum.VolumeDirect, CommonParamEnum.Volume));
                    DefineMeasureParam(new MeasureParam(ch, $"V{chNum}R_Тс{sysNum}", tVR[sysNum - 1][chNum - 1], CommonParamEnum.VolumeReverse));
                    DefineMeasureParam(new MeasureParam(ch, $"t{chNum}_Тс{sysNum}", tt[sysNum - 1][chNum - 1], CommonParamEnum.Temperature));
                    // The temperature difference is attached to the system rather than to the
                    // channel, even though its name includes the channel number.
                    DefineMeasureParam(new MeasureParam(sys, $"dt{chNum}_Тс{sysNum}", tdt[sysNum - 1][chNum - 1], CommonParamGroupEnum.DifferenceOfTemperatures));
                    DefineMeasureParam(new MeasureParam(ch, $"P{chNum}_Тс{sysNum}", tp[sysNum - 1][chNum - 1], CommonParamEnum.Pressure));
                }

                // The event groups take the exact names of the status-word parameters.
                // OnGetEquipEvents strips the prefix "Кан_НС_Тс" or "НС_Тс" to read the system
                // number, so the names must keep the form prefix plus number.
                DefineEquipEventGroup(MeasureParams["Кан_НС_Тс" + sysNum], new EquipEventGroup("Кан_НС_Тс" + sysNum, BitNumberStyleEnum.BitNumber));
                DefineEquipEventGroup(MeasureParams["НС_Тс" + sysNum], new EquipEventGroup("НС_Тс" + sysNum, BitNumberStyleEnum.BitNumber));
            }
            // ТС1 и ТС2 - End


            // Каналы 7-9, не входящие в ТС
            var tV7889 = new[] { 189274, 189275, 189276 };
            // Working-time ids for channels 7–9. Like tV7889, they are indexed by chNum - 7, so
            // channel 9 reads index 2.
            var ttraborsht7889 = new[] { 189280, 189281, 189282 };
            // Channels 7–9 are created without a system argument. The "System == null" filter in
            // the Доп_НС event group depends on that to select exactly these three channels.
            for (var chNum = 7; chNum <= 9; chNum++)
            {
                MeasureChannel ch;
                switch (chNum)
                {
                    case 7:  // Канал 7
                        // Channel 7 also accepts the GS and ES_Tarif scheme types, which channels
                        // 1–3 do not list.
                        ch = new MeasureChannel(chGroup, chNum, "Канал 7",
                            SchemeChannelTypeEnum.GVS_in,
                            SchemeChannelTypeEnum.GVS_out,
                            SchemeChannelTypeEnum.Refill,
                            SchemeChannelTypeEnum.HVS,
                            SchemeChannelTypeEnum.STV,
                            SchemeChannelTypeEnum.GS,
                            SchemeChannelTypeEnum.ES_Tarif);
                        DefineMeasureChannel(ch);
                        // V7 and E7 use the same id, tV7889[0] = 189274, so one device counter
                        // backs both. OnMakePresentRowBegin decides which field keeps the value
                        // from the channel type in UnitCode3.
                        DefineMeasureParam(new MeasureParam(ch, $"V7", tV7889[chNum - 7], CommonParamEnum.Volume, CommonParamEnum.VolumeWork));
                        DefineMeasureParam(new MeasureParam(ch, $"E7", tV7889[chNum - 7], CommonParamEnum.ElectricEnergyActiveDirect));
                        DefineMeasureParam(new MeasureParam(ch, $"Tраб7", ttraborsht7889[chNum - 7], CommonParamEnum.TimeWorkChannel));
                        break;
                    // Same shape as channel 7. Index chNum - 7 = 1 selects 189275 for both V8 and
                    // E8, and 189281 for Tраб8.
                    case 8:  // Канал 8
                        ch = new MeasureChannel(chGroup, chNum, "Канал 8",
                            SchemeChannelTypeEnum.GVS_in,
                            SchemeChannelTypeEnum.GVS_out,
                            SchemeChannelTypeEnum.Refill,
                            SchemeChannelTypeEnum.HVS,
                            SchemeChannelTypeEnum.STV,
                            SchemeChannelTypeEnum.GS,
                            SchemeChannelTypeEnum.ES_Tarif);
                        DefineMeasureChannel(ch);
                        DefineMeasureParam(new MeasureParam(ch, $"V8", tV7889[chNum - 7], CommonParamEnum.Volume, CommonParamEnum.VolumeWork));
                        DefineMeasureParam(new MeasureParam(ch, $"E8", tV7889[chNum - 7], CommonParamEnum.ElectricEnergyActiveDirect));
                        DefineMeasureParam(new MeasureParam(ch, $"Tраб8", ttraborsht7889[chNum - 7], CommonParamEnum.TimeWorkChannel));
                        break;
                    // Same shape again. Index 2 selects 189276 for both V9 and E9, and 189282 for
                    // Tраб9.
                    case 9:  // Канал 9
                        ch = new MeasureChannel(chGroup, chNum, "Канал 9",
                            SchemeChannelTypeEnum.GVS_in,
                            SchemeChannelTypeEnum.GVS_out,
                            SchemeChannelTypeEnum.Refill,
                            SchemeChannelTypeEnum.HVS,
                            SchemeChannelTypeEnum.STV,
                            SchemeChannelTypeEnum.GS,
                            SchemeChannelTypeEnum.ES_Tarif);
                        DefineMeasureChannel(ch);
                        DefineMeasureParam(new MeasureParam(ch, $"V9", tV7889[chNum - 7], CommonParamEnum.Volume, CommonParamEnum.VolumeWork));
                        DefineMeasureParam(new MeasureParam(ch, $"E9", tV7889[chNum - 7], CommonParamEnum.ElectricEnergyActiveDirect));
                        DefineMeasureParam(new MeasureParam(ch, $"Tраб9", ttraborsht7889[chNum - 7], CommonParamEnum.TimeWorkChannel));
                        break;
                }
            }

            // The common status-word groups are attached after the loop, when channels 7–9 exist.
            // OnGetEquipEvents resolves those channels for the Доп_НС events. The group names must
            // match the case labels there.
            DefineEquipEventGroup(MeasureParams["НС_апп"], new EquipEventGroup("НС_апп", BitNumberStyleEnum.BitNumber));
            DefineEquipEventGroup(MeasureParams["НС_общ"], new EquipEventGroup("НС_общ", BitNumberStyleEnum.BitNumber));
            DefineEquipEventGroup(MeasureParams["Доп_НС"], new EquipEventGroup("Доп_НС", BitNumberStyleEnum.BitNumber));

            //-------------------------------------------
            //                 Архивы
            //-------------------------------------------

            //Общие Архивы
            DefineTable(new TableInfo(HourArchiveCommon, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, MaxRowCountHour));
            // Row capacities: hour tables use MaxRowCountHour (1504), day tables 730 and month
            // tables 48. Every per-system and summary table keeps the capacity of the common table
            // with the same period.
            DefineTable(new TableInfo(DailyArchiveCommon, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 730));
            DefineTable(new TableInfo(MonthlyArchiveCommon, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 48));

            //Архивы ТС1 и ТС2
            DefineTable(new TableInfo(HourlyArchiveTs1, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, MaxRowCountHour));
            DefineTable(new TableInfo(HourlyArchiveTs2, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, MaxRowCountHour));
            DefineTable(new TableInfo(DailyArchiveTs1, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 730));
            DefineTable(new TableInfo(DailyArchiveTs2, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 730));
            DefineTable(new TableInfo(MonthlyArchiveTs1, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 48));
            DefineTable(new TableInfo(MonthlyArchiveTs2, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 48));

            //Общие Архивы итогов
            DefineTable(new TableInfo(TotalDailyArchiveCommon, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 730));
            DefineTable(new TableInfo(TotalMonthlyArchiveCommon, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 48));

            //Архивы итогов ТС1 и ТС2
            DefineTable(new TableInfo(TotalDailyArchiveTs1, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 730));
            DefineTable(new TableInfo(TotalDailyArchiveTs2, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 730));
            DefineTable(new TableInfo(TotalMonthlyArchiveTs1, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 48));
            DefineTable(new TableInfo(TotalMonthlyArchiveTs2, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 48));

            //Сводные архивы ТС
            DefineTable(new TableInfo(SummaryHourlyArchive, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, MaxRowCountHour));
            DefineTable(new TableInfo(SummaryDailyArchive, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 730));
            DefineTable(new TableInfo(SummaryMonthlyArchive, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 48));

            //Вспомогательные архивы
            DefineTable(new TableInfo(NSArchive, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 5000));
            DefineTable(new TableInfo(LogArchive, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 3000));
        }
        #endregion

        #region == Conform Device ==
        /// <summary>
        /// Получить группу версии прибора.
        /// </summary>
        /// <param name="version">Версия.</param>
        /// <returns>Группа версии прибора.</returns>
        /// <remarks>
        /// Версии от одного производителя, из одной группы работают прозрачно друг с другом.
        /// </remarks>
        protected override int OnGetVersionGroup(string version)
        {
            if (version == null)
            {
                // -1 means no usable version. OnCheckEquipSettings turns it into the NoVersion
                // flag.
                return -1;
            }

            List<int> rVersionParts;
            // Версия вычислителя: х.хх Ver х.хх
            // 1. Версия прошивки: х.хх
            rVersionParts = GetVersionParts(version.Substring(15), 2, 2);

            // A null result, meaning unparsed text, falls through to -1. A first part of 1 gives
            // group 0, so every firmware with that leading number is treated as one compatible
            // group.
            if (rVersionParts != null && rVersionParts[0] == 1)
            {
                // 01-ХХ.ХХ
                return 0;
            }

            return -1;
        }

        /// <summary>
        /// Проверить считанные настройки на корректность.
        /// </summary>
        /// <param name="equipSettings">Настройки.</param>
        /// <param name="checkReason">Причина проверки.</param>
        /// <returns>Результат проверки.</returns>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(
            EquipSettingsInfo equipSettings,
            EquipSettingsCheckReasonEnum checkReason)
        {
            // Starts from Ok and ORs in each problem, so several can be reported at once. For
            // example, an unusable version plus a missing checksum yields NoVersion | NoSettings.
            var result = EquipSettingsCheckResultEnum.Ok;

            // Код версии прибора - если нет
            if (OnGetVersionGroup(equipSettings.Version) == -1)
            {
                result |= EquipSettingsCheckResultEnum.NoVersion;
            }

            // Integer slots 1 to 7 are checked, and the first negative one sets NoSettings. The
            // loop then stops, because more hits would not change the flag.
            for (var unitNum = 1; unitNum <= 7; unitNum++)
            {
                if (equipSettings[unitNum] < 0)
                {
                    result |= EquipSettingsCheckResultEnum.NoSettings;
                    break;
                }
            }

            // The four checksum keys are the names under which OnProcessEquipSettingResponses
            // stores the checksum responses. Any of them still null means that read did not come
            // back.
            if (equipSettings["CrcSoftware"] == null || equipSettings["CrcSoftware2"] == null ||
                equipSettings["CrcSettings"] == null || equipSettings["CrcCalibration"] == null)
            {
                result |= EquipSettingsCheckResultEnum.NoSettings;
            }

            // Slot 1 must lie within 1..31, the same range OnGetContractTimeInfo accepts for the
            // contract day. A value of 0 or 32 adds NoSettings even though the negative check
            // above passed.
            if (equipSettings[1] < 1 || equipSettings[1] > 31)
            {
                result |= EquipSettingsCheckResultEnum.NoSettings;
            }

            return result;
        }

        /// <summary>
        /// Обработать ответы получения настроек прибора.
        /// </summary>
        /// <param name="esProcessInfo">Сведения о процессе получения настроек прибора.</param>
        /// <param name="responses">Полученные ответы.</param>
        protected override void OnProcessEquipSettingResponses(
            EquipSettingProcessInfo esProcessInfo,
            List<RequestDef> responses)
        {
            // Responses are handled in the order given. Each one is parsed, and only its first
            // value is kept. If an id appears twice, the later response overwrites the earlier
            // one.
            foreach (var reqDef in responses)
            {
                var respData = ResponseData.Parse(reqDef);

                // The case ids mirror those passed to DefineSettings, and each stores under that
                // setting's name. A new setting needs its own case here, or its value is never
                // filled in; unknown ids are skipped.
                switch (reqDef.ParamId)
                {
                    case 189000: //  Версия прибора 
                        esProcessInfo.EquipSettingsInfo["Version"] = respData.Values[0];
                        break;
                    case 189001: //  Заводской номер прибора 
                        // The serial number goes to TempData, not to the setting slot, so the
                        // setting checks never see it.
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = respData.Values[0];
                        break;
                    case 189010: //  Дата отчета 
                        esProcessInfo.EquipSettingsInfo["UnitCode1"] = respData.Values[0];
                        break;
                    case 189011: //  Единицы измерения тепловой энергии 
                        esProcessInfo.EquipSettingsInfo["UnitCode2"] = respData.Values[0];
                        break;
                    case 189283: //  Тип канала V7 
                        esProcessInfo.EquipSettingsInfo["UnitCode3"] = respData.Values[0];
                        break;
                    case 189284: //  Тип канала V8 
                        esProcessInfo.EquipSettingsInfo["UnitCode4"] = respData.Values[0];
                        break;
                    case 189285: //  Тип канала V9 
                        esProcessInfo.EquipSettingsInfo["UnitCode5"] = respData.Values[0];
                        break;
                    case 189330: //  Схема измерения 1 
                        esProcessInfo.EquipSettingsInfo["UnitCode6"] = respData.Values[0];
                        break;
                    case 189375: //  Схема измерения 2 
                        esProcessInfo.EquipSettingsInfo["UnitCode7"] = respData.Values[0];
                        break;
                    case 189483: //  КС МЧ
                        esProcessInfo.EquipSettingsInfo["CrcSoftware"] = respData.Values[0];
                        break;
                    case 189482: //  КС ПО 
                        esProcessInfo.EquipSettingsInfo["CrcSoftware2"] = respData.Values[0];
                        break;
                    case 189484: //  КС Настроечных параметров
                        esProcessInfo.EquipSettingsInfo["CrcSettings"] = respData.Values[0];
                        break;
                    case 189485: //  КС Калибровочных параметров 
                        esProcessInfo.EquipSettingsInfo["CrcCalibration"] = respData.Values[0];
                        break;
                }
            }

        }

        /// <summary>
        /// Получить информацию о ПО прибора.
        /// </summary>
        /// <param name="equipSettingsInfo">Настройки, полученные из прибора.</param>
        /// <returns>Информация о ПО прибора.</returns>
        public override string OnGetSoftwareVersion(EquipSettingsInfo equipSettingsInfo)
        {
            // Keeps the part of the version text that matches "digits.digits Ver digits.digits".
            // For a version containing "2.10 Ver 1.03", that substring is what the pattern
            // matches.
            return StringHelper.RegexMatch(equipSettingsInfo.Version, @"\d+\.\d+ Ver \d+\.\d+", 0);
        }
        #endregion

        #region == Conform Param and Archive ==

        /// <summary>
        /// Получить состав событий группы событий.
        /// </summary>
        /// <param name="args">Аргументы события.</param>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            // The three common groups are matched by exact name. Per-system group names match none
            // of these cases and are handled by the prefix checks below.
            switch (args.EquipEventGroup.Name)
            {
                case "НС_апп":
                    args.DefineEquipEvent(0, "Включение питания вычислителя");
                    args.DefineEquipEvent(1, "Перезагрузка по Watchdog таймеру")
                        .DefineMeaning(CommonEventTypeEnum.Failure_Equip);
                    args.DefineEquipEvent(2, "Аппаратная ошибка при измерении по всем каналам (некорректные ответы при обмене с АЦП)")
                        .DefineMeaning(CommonEventTypeEnum.Failure_Equip);
                    args.DefineEquipEvent(3, "Отказ асинхронного таймера или генератора (кварца)")
                        .DefineMeaning(CommonEventTypeEnum.Failure_Equip);
                    args.DefineEquipEvent(4, "Сбой CRC данных в FRAM, данные восстановлены из резервной копии")
                        .DefineMeaning(CommonEventTypeEnum.Failure_Equip);
                    args.DefineEquipEvent(5, "Сбой CRC данных в FRAM в основной и резервной копиях")
                        .DefineMeaning(CommonEventTypeEnum.Failure_Equip);
                    args.DefineEquipEvent(6, "Сбой CRC данных в DATAFLASH памяти, данные восстановлены из резервной копии")
                        .DefineMeaning(CommonEventTypeEnum.Failure_Equip);
                    args.DefineEquipEvent(7, "Сбой CRC данных в DATAFLASH памяти в основной и резервной копиях")
                        .DefineMeaning(CommonEventTypeEnum.Failure_Equip);
                    args.DefineEquipEvent(8, "Сбой CRC данных во FLASH памяти, сбой ПО")
                        .DefineMeaning(CommonEventTypeEnum.Failure_Equip);
                    args.DefineEquipEvent(9, "Наличие перемычек J1 и J2 (ПРОВЕРКА)")
                        .DefineMeaning(CommonEventTypeEnum.OutOfWorkMode_Equip);
                    args.DefineEquipEvent(10, "Наличие перемычки J1 (НАСТРОЙКА)")
                        .DefineMeaning(CommonEventTypeEnum.OutOfWorkMode_Equip);
                    args.DefineEquipEvent(11, "Наличие перемычки J2 (КАЛИБРОВКА)")
                        .DefineMeaning(CommonEventTypeEnum.OutOfWorkMode_Equip);
                    args.DefineEquipEvent(12, "Отсутствие питания")
                        .DefineMeaning(CommonEventTypeEnum.Shutdown_Equip);
                    args.DefineEquipEvent(13, "Напряжение менее 3,1 В, разряд элемента питания")
                        .DefineMeaning(CommonEventTypeEnum.LowBattery_Equip);
                    args.DefineEquipEvent(14, "Внешнее питание");
                    break;
                case "НС_общ":
                    args.DefineEquipEvent(0, "Сигнал на входе DIN1");
                    args.DefineEquipEvent(1, "Сигнал на входе DIN2");
                    args.DefineEquipEvent(2, "Сигнал на входе DINA");
                    args.DefineEquipEvent(3, "Сигнал на входе DINB");
                    args.DefineEquipEvent(4, "Сигнал на входе DINC");
                    args.DefineEquipEvent(5, "Сигнал на входе DIND");
                    args.DefineEquipEvent(6, "Летний период");
                    args.DefineEquipEvent(7, "Зимний период");
                    args.DefineEquipEvent(8, "Отказ tхв");
                    args.DefineEquipEvent(9, "Отказ Pхв");
                    args.DefineEquipEvent(10, "Отказ tвозд");
                    args.DefineEquipEvent(11, "tхв>tвп или tхв<tнп");
                    args.DefineEquipEvent(12, "Pхв>Pвп или Pхв<Pнп");
                    args.DefineEquipEvent(13, "tвозд>tвп или tвозд<tнп");
                    args.DefineEquipEvent(14, "Qобщ<0");
                    break;
                case "Доп_НС":
                    // Only channels with no system, that is 7–9, are kept. Numbers 1–3 occur in
                    // both systems, so without the filter ToDictionary would hit duplicate keys
                    // and throw.
                    Dictionary<int, MeasureChannel> channels = MeasureChannels
                        .Where(it => it.System == null)
                        .ToDictionary(it => it.Number);

                    // Bit layout of Доп_НС: bits 0–2 are V7–V9 sensor failures, 3–5 flow above the
                    // upper limit, 6–8 flow below the lower limit, 9–11 below the cutoff, and
                    // 12–14 channel stops.
                    args.DefineEquipEvent(0, "Отказ V7")
                        .DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, channels[7]);
                    args.DefineEquipEvent(1, "Отказ V8")
                        .DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, channels[8]);
                    args.DefineEquipEvent(2, "Отказ V9")
                        .DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, channels[9]);

                    args.DefineEquipEvent(3, "G7>Gвп7")
                        .DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, channels[7]);
                    args.DefineEquipEvent(4, "G8>Gвп8")
                        .DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, channels[8]);
                    args.DefineEquipEvent(5, "G9>Gвп9")
                        .DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, channels[9]);

                    args.DefineEquipEvent(6, "Gотс7<G7<Gнп7")
                        .DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, channels[7]);
                    args.DefineEquipEvent(7, "Gотс8<G8<Gнп8")
                        .DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, channels[8]);
                    args.DefineEquipEvent(8, "Gотс9<G9<Gнп9")
                        .DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, channels[9]);

                    // The cutoff bits get no DefineMeaning. They remain text-only events with no
                    // common event type or channel attached.
                    args.DefineEquipEvent(9, "G7<Gотс7");
                    args.DefineEquipEvent(10, "G8<Gотс8");
                    args.DefineEquipEvent(11, "G9<Gотс9");

                    // The stop bits bind Stop_Channel to each standalone channel, so a stop on V8
                    // is attributed to channel 8.
                    args.DefineEquipEvent(12, "Останов V7")
                        .DefineMeaning(CommonEventTypeEnum.Stop_Channel, channels[7]);
                    args.DefineEquipEvent(13, "Останов V8")
                        .DefineMeaning(CommonEventTypeEnum.Stop_Channel, channels[8]);
                    args.DefineEquipEvent(14, "Останов V9")
                        .DefineMeaning(CommonEventTypeEnum.Stop_Channel, channels[9]);
                    break;
            }

            // "Кан_НС_Тс" is nine characters long, so Remove(0, 9) leaves the number: "Кан_НС_Тс2"
            // gives "2" and then system 2. First throws if no system has that number.
            if (args.EquipEventGroup.Name.StartsWith("Кан_НС_Тс"))
            {
                var sys = MeasureSystems.First(it => it.Number == int.Parse(args.EquipEventGroup.Name.Remove(0, 9)));
                // Within one system the channel numbers 1–3 are unique, so this dictionary is
                // built without filtering.
                Dictionary<int, MeasureChannel> channels = sys.Channels.ToDictionary(it => it.Number);

                // Bit layout of the 32-bit channel word: bits 0–2 volume sensor failure, 3–5 high
                // flow, 6–8 low flow, 9–11 below cutoff, 12–14 temperature sensor failure, 15–17
                // temperature range, 18–20 pressure sensor failure, 21–23 pressure range, 24–26
                // empty pipe, 27–29 reverse.
                args.DefineEquipEvent(0, "Отказ V1")
                    .DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, channels[1]);
                args.DefineEquipEvent(1, "Отказ V2")
                    .DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, channels[2]);
                args.DefineEquipEvent(2, "Отказ V3")
                    .DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, channels[3]);


                args.DefineEquipEvent(3, "G1>Gвп1")
                    .DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, channels[1]);
                args.DefineEquipEvent(4, "G2>Gвп2")
                    .DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, channels[2]);
                args.DefineEquipEvent(5, "G3>Gвп3")
                    .DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, channels[3]);

                args.DefineEquipEvent(6, "Gотс1<G1<Gнп1")
                    .DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, channels[1]);
                args.DefineEquipEvent(7, "Gотс2<G2<Gнп2")
                    .DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, channels[2]);
                args.DefineEquipEvent(8, "Gотс3<G3<Gнп3")
                    .DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, channels[3]);

                // Below-cutoff bits 9–11 stay text-only, matching the same bits in Доп_НС.
                args.DefineEquipEvent(9, "G1<Gотс1");
                args.DefineEquipEvent(10, "G2<Gотс2");
                args.DefineEquipEvent(11, "G3<Gотс3");

                args.DefineEquipEvent(12, "Отказ t1")
                    .DefineMeaning(CommonEventTypeEnum.Failure_TemperatureSensor, channels[1]);
                args.DefineEquipEvent(13, "Отказ t2")
                    .DefineMeaning(CommonEventTypeEnum.Failure_TemperatureSensor, channels[2]);
                args.DefineEquipEvent(14, "Отказ t3")
                    .DefineMeaning(CommonEventTypeEnum.Failure_TemperatureSensor, channels[3]);

                // The temperature range bits bind OutOfMeasuerRange_Temperature to channels 1–3 of
                // the resolved system.
                args.DefineEquipEvent(15, "t1>tвп1 или t1<tнп1")
                    .DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature, channels[1]);
                args.DefineEquipEvent(16, "t2>tвп2 или t2<tнп2")
                    .DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature, channels[2]);
                args.DefineEquipEvent(17, "t3>tвп3 или t3<tнп3")
                    .DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature, channels[3]);

                args.DefineEquipEvent(18, "Отказ P1")
                    .DefineMeaning(CommonEventTypeEnum.Failure_PressureSensor, channels[1]);
                args.DefineEquipEvent(19, "Отказ P2")
                    .DefineMeaning(CommonEventTypeEnum.Failure_PressureSensor, channels[2]);
                args.DefineEquipEvent(20, "Отказ P3")
                    .DefineMeaning(CommonEventTypeEnum.Failure_PressureSensor, channels[3]);

                args.DefineEquipEvent(21, "P1>Pвп1 или P1<Pнп1")
                    .DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Pressure, channels[1]);
                args.DefineEquipEvent(22, "P2>Pвп2 или P2<Pнп2")
                    .DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Pressure, channels[2]);
                args.DefineEquipEvent(23, "P3>Pвп3 или P3<Pнп3")
                    .DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Pressure, channels[3]);

                // The empty-pipe and reverse bits, 24–29, get no meaning or channel.
                args.DefineEquipEvent(24, "Пустая труба V1");
                args.DefineEquipEvent(25, "Пустая труба V2");
                args.DefineEquipEvent(26, "Пустая труба V3");

                args.DefineEquipEvent(27, "Реверс V1");
                args.DefineEquipEvent(28, "Реверс V2");
                args.DefineEquipEvent(29, "Реверс V3");
            }

            // "НС_Тс" is five characters long, so "НС_Тс1" leaves "1". The check tests the start
            // of the name, so "Кан_НС_Тс1" does not match here.
            if (args.EquipEventGroup.Name.StartsWith("НС_Тс"))
            {
                MeasureSystem sys = MeasureSystems.First(it => it.Number == int.Parse(args.EquipEventGroup.Name.Remove(0, 5)));
                Dictionary<int, MeasureChannel> channels = sys.Channels.ToDictionary(it => it.Number);

                // Bit 0 is an external event, and it gets no meaning.
                args.DefineEquipEvent(0, "Внешнее событие");

                // Bits 1–3 carry the low-difference setpoint meaning without a channel. Bits 4–6,
                // for negative differences, stay text-only.
                args.DefineEquipEvent(1, "dt1<dtнп")
                    .DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_DifferenceOfTemperatures_Lo);
                args.DefineEquipEvent(2, "dt2<dtнп")
                    .DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_DifferenceOfTemperatures_Lo);
                args.DefineEquipEvent(3, "dt3<dtнп")
                    .DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_DifferenceOfTemperatures_Lo);

                args.DefineEquipEvent(4, "dt1<0");
                args.DefineEquipEvent(5, "dt2<0");
                args.DefineEquipEvent(6, "dt3<0");

                // Bit 7 links channels 1 and 2 of the same system as a reverse-over-direct mass
                // flow. Bit 8, the opposite relation, gets no meaning.
                args.DefineEquipEvent(7, "Gm2>Gm1·K")
                    .DefineMeaning(CommonEventTypeEnum.ReverseMoreDirect_ExpenseWeight, channels[1], channels[2]);
                args.DefineEquipEvent(8, "Gm1>Gm2·K");

                // Negative heat values for the system, bits 9 and 10, are text-only.
                args.DefineEquipEvent(9, "Qо<0");
                args.DefineEquipEvent(10, "Qгвс<0");

                // Bit 15 is the highest bit this group defines, and it binds Stop_System to the
                // resolved system. The field in DefineTsFields reads this word as a 16-bit value.
                args.DefineEquipEvent(15, "Останов ТС")
                    .DefineMeaning(CommonEventTypeEnum.Stop_System, sys);
            }
        }

        /// <summary>
        /// Получить настройки поля таблицы.
        /// </summary>
        /// <param name="tableField">Поле таблицы.</param>
        /// <param name="equipSettings">Настройки устройства.</param>
        /// <returns>Настройки поля таблицы.</returns>
        public override TableFieldSettings GetTableFieldSettings(TableFieldInfo tableField, EquipSettingsInfo equipSettings)
        {
            // Settings is checked for null before MeasureUnitGroup is read. Only thermal-energy
            // fields get a device-specific unit.
            if (tableField.Settings != null &&
                tableField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.ThermalEnergy)
            {
                // Code 0 gives GigaCalorie and code 1 gives GigaJoule. Any other code, like any
                // non-thermal field, falls through to the base implementation.
                switch (equipSettings.Units2)
                {
                    case 0: // Гкал
                        return new TableFieldSettings(MeasureUnitTypeEnum.GigaCalorie);
                    case 1: // ГДж
                        return new TableFieldSettings(MeasureUnitTypeEnum.GigaJoule);
                }
            }

            return base.GetTableFieldSettings(tableField, equipSettings);
        }

        /// <summary>
        /// Получить способ вычисления даты/времени строки архива.
        /// </summary>
        /// <param name="tableInfo">Сведения об архиве.</param>
        /// <returns>Способ вычисления даты/времени строки архива.</returns>
        protected override TableRowTimeTypeEnum OnGetTableRowTimeType(TableInfo tableInfo)
        {
            // Every table, including the two index-keyed event archives, is given EndOfInterval.
            return TableRowTimeTypeEnum.EndOfInterval;
        }

        /// <summary>
        /// Получить параметры договорного времени.
        /// </summary>
        /// <param name="equipSettingsInfo">Настройки, полученные с прибора.</param>
        /// <returns>Параметры договорного времени.</returns>
        protected override ContractTimeInfo OnGetContractTimeInfo(EquipSettingsInfo equipSettingsInfo)
        {
            // The month is fixed at 1 and the time of day is zero, so only the day varies.
            var beginMonth = 1;

            var beginDay = 1;
            // The value must be a string that parses to 1..31. Anything else, including null,
            // leaves beginDay at 1.
            if (GetMeasureParamValueFromEquipSettings("ContractDay", equipSettingsInfo) is string sval &&
                int.TryParse(sval, out var d) && d >= 1 && d <= 31)
            {
                // The period starts on the day after the configured one: 15 gives 16 and 30 gives
                // 31. A configured 31 wraps to 1 instead of 32.
                beginDay = d == 31 ? 1 : d + 1;
            }

            return new ContractTimeInfo(beginMonth, beginDay, TimeSpan.Zero);
        }

        /// <summary>
        /// Добавить поля таблицы.
        /// </summary>
        /// <param name="args">Аргументы события.</param>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            // The two index-keyed archives share the Index and Время columns and then diverge.
            // Every other table falls into the Time branch below.
            if (args.Table.ParamId == LogArchive || args.Table.ParamId == NSArchive)
            {
                args.Fields.Add(new TableFieldInfo("Index", TableFieldDataType.Int32));
                args.Fields.Add(new TableFieldInfo("Время", new TableFieldDataType(typeof(DateTime))));

                if (args.Table.ParamId == NSArchive)
                {
                    // The three event-archive columns are Int32, with no device data type given.
                    args.Fields.Add(new TableFieldInfo("Тип_НС", TableFieldDataType.Int32));
                    args.Fields.Add(new TableFieldInfo("Установленные_НС", TableFieldDataType.Int32));
                    args.Fields.Add(new TableFieldInfo("Снятые_НС", TableFieldDataType.Int32));
                }

                if (args.Table.ParamId == LogArchive)
                {
                    // The parameter name is a plain string column with no device type. The old and
                    // new values are 4-size strings at positions 8 and 12.
                    args.Fields.Add(new TableFieldInfo("НазвПарам", MeasureUnitTypeEnum.None, new TableFieldDataType(typeof(string))));
                    args.Fields.Add
                    (
                        new TableFieldInfo("Старое_значение", MeasureUnitTypeEnum.None, new TableFieldDataType(typeof(string)), TableFieldDataType.None, new RealDeviceDataType(typeof(string), 4, new Dictionary<int, int>
                        {
                            {0, 8}
                        }))
                    );
                    args.Fields.Add
                    (
                        new TableFieldInfo("Новое_значение", MeasureUnitTypeEnum.None, new TableFieldDataType(typeof(string)), TableFieldDataType.None, new RealDeviceDataType(typeof(string), 4, new Dictionary<int, int>
                        {
                            {0, 12}
                        }))
                    );
                }
            }
            else
            {
                // string.Format(postfix, 2) gives "_Тс2". This must equal the "_Тс" + sysNum
                // suffix used in the constructor, or the MeasureParams lookups fail.
                string postfix = "_Тс{0}";

                // Every interval, totals and summary table starts with Time before any other
                // field.
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // The common and common-totals checks are independent. The id sets do not overlap,
                // so a common table gets only one of the two layouts.
                if (_commonArchives.Contains(args.Table.ParamId))
                {
                    DefineCommonFields(args);
                }

                if (_commonTotalArchives.Contains(args.Table.ParamId))
                {
                    DefineCommonTotalsFields(args);
                }

                if (_summaryArchives.Contains(args.Table.ParamId))
                {
                    // Two systems, matching the constructor loop. Raising this requires parameters
                    // named with "_Тс3".
                    int tsCount = 2;
                    DefineCommonFields(args);

                    for (int i = 1; i <= tsCount; i++)
                        DefineTsFields(args, postfix, i);

                    // The hourly summary gets no totals fields. That is why OnMakePresentRowBegin
                    // leaves SummaryHourlyArchive out of its totals flag.
                    if (args.Table.ParamId != SummaryHourlyArchive)
                    {
                        DefineCommonTotalsFields(args);

                        for (int i = 1; i <= tsCount; i++)
                            DefineTsTotalFields(args, postfix, i);
                    }
                }
                else
                {
                    // Each per-system id belongs to exactly one of these four sets, so such a
                    // table gets one group of fields. Common tables reach here too but match none,
                    // keeping only Time and their common fields.
                    if (_nonTotalsTs1.Contains(args.Table.ParamId))
                    {
                        DefineTsFields(args, postfix, 1);
                    }
                    if (_nonTotalsTs2.Contains(args.Table.ParamId))
                    {
                        DefineTsFields(args, postfix, 2);
                    }
                    if (_totalsTs1.Contains(args.Table.ParamId))
                    {
                        DefineTsTotalFields(args, postfix, 1);
                    }
                    if (_totalsTs2.Contains(args.Table.ParamId))
                    {
                        DefineTsTotalFields(args, postfix, 2);
                    }
                }
            }
        }

        /// <summary>
        /// Builds the common interval fields. Positions are given explicitly rather than by add
        /// order: НС_апп at 18 is added after Доп_НС at 40.
        /// </summary>
        private void DefineCommonFields(DefineTableEventArgs args)
        {
            //Общие 
            args.DefineMakeTotal(new TableFieldInfo
                (MeasureParams["Qобщ"], "Qобщ", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>
                    {
                        {0, 4},
                        {-1, 0}
                    })));
            // The raw Int16 is divided by 100, so -525 becomes -5.25 °C. The signed type allows
            // below-zero readings.
            args.Fields.Add(new TableFieldInfo
                (MeasureParams["tхв"], "tхв", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100),
                    TableFieldDataType.Double, new RealDeviceDataType(typeof(Int16), 2, new Dictionary<int, int> { { 0, 8 }, { -1, 0 } })));
            // Pressure is read as UInt16 and divided by ZeroValue_10_000.
            args.Fields.Add(new TableFieldInfo
                (MeasureParams["Pхв"], "Pхв", MeasureUnitTypeEnum.MegaPascal, new ConvertInfo(ConvertTypeEnum.Divide, ZeroValue_10_000),
                    TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int>
                    {
                        {0, 10},
                        {-1, 0}
                    })));
            args.Fields.Add(new TableFieldInfo
            (MeasureParams["tвозд"], "tвозд", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100),
                TableFieldDataType.Double, new RealDeviceDataType(typeof(Int16), 2, new Dictionary<int, int>
                {
                    {0, 12},
                    {-1, 0}
                })));
            args.DefineMakeTotal(new TableFieldInfo
                (MeasureParams["Твкл"], "Твкл", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int>
                    {
                        {0, 14},
                        {-1, 0}
                    })));
            args.DefineMakeTotal(new TableFieldInfo
                (MeasureParams["Твыкл"], "Твыкл", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int>
                    {
                        {0, 16},
                        {-1, 0}
                    })));

            // V7–V9 are floats at 22, 26 and 30; each position advances by the size of 4. Their
            // value may be cleared or moved to E7–E9 by OnMakePresentRowBegin.
            args.DefineMakeTotal(new TableFieldInfo
                (MeasureParams["V7"], "V7", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>
                    {
                        {0, 22},
                        {-1, 0}
                    })));
            args.DefineMakeTotal(new TableFieldInfo
                (MeasureParams["V8"], "V8", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>
                    {
                        {0, 26},
                        {-1, 0}
                    })));
            args.DefineMakeTotal(new TableFieldInfo
                (MeasureParams["V9"], "V9", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>
                    {
                        {0, 30},
                        {-1, 0}
                    })));

            // E7–E9 have no device data type. Their value is filled only by OnMakePresentRowBegin,
            // copied from V7–V9 when the channel type is "2".
            args.DefineMakeTotal(new TableFieldInfo
                (MeasureParams["E7"], "E7", MeasureUnitTypeEnum.KiloWattHour_E, TableFieldDataType.None, TableFieldDataType.Double));
            args.DefineMakeTotal(new TableFieldInfo
                (MeasureParams["E8"], "E8", MeasureUnitTypeEnum.KiloWattHour_E, TableFieldDataType.None, TableFieldDataType.Double));
            args.DefineMakeTotal(new TableFieldInfo
                (MeasureParams["E9"], "E9", MeasureUnitTypeEnum.KiloWattHour_E, TableFieldDataType.None, TableFieldDataType.Double));

            // Channel working times are UInt16 minutes at 34, 36 and 38, each advancing by the
            // size of 2.
            args.DefineMakeTotal(new TableFieldInfo
                (MeasureParams["Tраб7"], "Tраб7", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int>
                    {
                        {0, 34},
                        {-1, 0}
                    })));
            args.DefineMakeTotal(new TableFieldInfo
                (MeasureParams["Tраб8"], "Tраб8", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int>
                    {
                        {0, 36},
                        {-1, 0}
                    })));
            args.DefineMakeTotal(new TableFieldInfo
                (MeasureParams["Tраб9"], "Tраб9", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int>
                    {
                        {0, 38},
                        {-1, 0}
                    })));

            //События
            args.DefineEventPair(new TableFieldInfo
                (MeasureParams["Доп_НС"], "Доп_НС", TableFieldDataType.UInt16, new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int>
                {
                    {0, 40},
                    {-1, 0}
                })));
            // The two common status words are UInt16 values at 18 and 20, placed between Твыкл at
            // 16 and V7 at 22.
            args.DefineEventPair(new TableFieldInfo
                (MeasureParams["НС_апп"], "НС_апп", TableFieldDataType.UInt16, new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int>
                {
                    {0, 18},
                    {-1, 0}
                })));
            args.DefineEventPair(new TableFieldInfo
                (MeasureParams["НС_общ"], "НС_общ", TableFieldDataType.UInt16, new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int>
                {
                    {0, 20},
                    {-1, 0}
                })));
        }
        /// <summary>
        /// Builds the common totals fields. The positions start over for this layout: Qобщ float at
        /// 4, minutes as UInt32 at 8 and 12, volumes at 16, 20 and 24, and working times at 28, 32
        /// and 36. Each name gets the "_итог" suffix that OnMakePresentRowBegin rebuilds.
        /// </summary>
        private void DefineCommonTotalsFields(DefineTableEventArgs args)
        {
            //Общие итоги
            args.DefineMakeDelta(new TableFieldInfo
                (MeasureParams["Qобщ"], "Qобщ_итог", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>
                {
                    {0, 4},
                    {-1, 0}
                })), (TableIntegratorMaxValue)ZeroValue_1_000_000_000);

            // UInt32 minute counters pass ZeroValue_UInt32 as their maximum. Float counters pass
            // ZeroValue_1_000_000_000.
            args.DefineMakeDelta(new TableFieldInfo
                (MeasureParams["Твкл"], "Твкл_итог", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(UInt32), 4, new Dictionary<int, int>
                    {
                        {0, 8},
                        {-1, 0}
                    })), (TableIntegratorMaxValue)ZeroValue_UInt32);
            args.DefineMakeDelta(new TableFieldInfo
                (MeasureParams["Твыкл"], "Твыкл_итог", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(UInt32), 4, new Dictionary<int, int>
                    {
                        {0, 12},
                        {-1, 0}
                    })), (TableIntegratorMaxValue)ZeroValue_UInt32);

            args.DefineMakeDelta(new TableFieldInfo
                (MeasureParams["V7"], "V7_итог", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>
                    {
                        {0, 16},
                        {-1, 0}
                    })), (TableIntegratorMaxValue)ZeroValue_1_000_000_000);
            args.DefineMakeDelta(new TableFieldInfo
                (MeasureParams["V8"], "V8_итог", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>
                    {
                        {0, 20},
                        {-1, 0}
                    })), (TableIntegratorMaxValue)ZeroValue_1_000_000_000);
            args.DefineMakeDelta(new TableFieldInfo
                (MeasureParams["V9"], "V9_итог", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>
                    {
                        {0, 24},
                        {-1, 0}
                    })), (TableIntegratorMaxValue)ZeroValue_1_000_000_000);

            // The energy totals have no device type either. OnMakePresentRowBegin fills them from
            // the matching V_итог field.
            args.DefineMakeDelta(new TableFieldInfo
                (MeasureParams["E7"], "E7_итог", MeasureUnitTypeEnum.KiloWattHour_E, TableFieldDataType.None, TableFieldDataType.Double),
                (TableIntegratorMaxValue)ZeroValue_1_000_000_000);
            args.DefineMakeDelta(new TableFieldInfo
                (MeasureParams["E8"], "E8_итог", MeasureUnitTypeEnum.KiloWattHour_E, TableFieldDataType.None, TableFieldDataType.Double),
                (TableIntegratorMaxValue)ZeroValue_1_000_000_000);
            args.DefineMakeDelta(new TableFieldInfo
                (MeasureParams["E9"], "E9_итог", MeasureUnitTypeEnum.KiloWattHour_E, TableFieldDataType.None, TableFieldDataType.Double),
                (TableIntegratorMaxValue)ZeroValue_1_000_000_000);

            args.DefineMakeDelta(new TableFieldInfo
                (MeasureParams["Tраб7"], "Tраб7_итог", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(UInt32), 4, new Dictionary<int, int>
                    {
                        {0, 28},
                        {-1, 0}
                    })), (TableIntegratorMaxValue)ZeroValue_UInt32);
            args.DefineMakeDelta(new TableFieldInfo
                (MeasureParams["Tраб8"], "Tраб8_итог", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(UInt32), 4, new Dictionary<int, int>
                     {
                         {0, 32},
                         {-1, 0}
                     })), (TableIntegratorMaxValue)ZeroValue_UInt32);
            args.DefineMakeDelta(new TableFieldInfo
                (MeasureParams["Tраб9"], "Tраб9_итог", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(UInt32), 4, new Dictionary<int, int>
                     {
                         {0, 36},
                         {-1, 0}
                     })), (TableIntegratorMaxValue)ZeroValue_UInt32);
        }
        /// <summary>
        /// Builds one system's interval fields. Floats sit at 0..56 advancing by 4, 2-size values
        /// at 60..92 advancing by 2, the UInt32 word at 94, the UInt16 word at 98, and bytes at 100
        /// and 101. Every parameter name is rebuilt with postfix, which must match the
        /// constructor's names.
        /// </summary>
        private void DefineTsFields(DefineTableEventArgs args, string postfix, int sysNumber)
        {
            //ТС
            args.DefineMakeTotal(new TableFieldInfo
                (MeasureParams["Qо" + string.Format(postfix, sysNumber)], "Qо" + string.Format(postfix, sysNumber), MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>
                    {
                        {0, 0}
                    })));
            args.DefineMakeTotal(new TableFieldInfo
                (MeasureParams["Qгвс" + string.Format(postfix, sysNumber)], "Qгвс" + string.Format(postfix, sysNumber), MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>
                    {
                        {0, 4}
                    })));

            // Masses are in tons, using floats like the heat and volume counters.
            args.DefineMakeTotal(new TableFieldInfo
                (MeasureParams["M1" + string.Format(postfix, sysNumber)], "M1" + string.Format(postfix, sysNumber), MeasureUnitTypeEnum.Ton, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>
                    {
                        {0, 8}
                    })));
            args.DefineMakeTotal(new TableFieldInfo
                (MeasureParams["M2" + string.Format(postfix, sysNumber)], "M2" + string.Format(postfix, sysNumber), MeasureUnitTypeEnum.Ton, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>
                    {
                        {0, 12}
                    })));
            args.DefineMakeTotal(new TableFieldInfo
                (MeasureParams["M3" + string.Format(postfix, sysNumber)], "M3" + string.Format(postfix, sysNumber), MeasureUnitTypeEnum.Ton, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>
                    {
                        {0, 16}
                    })));
            args.DefineMakeTotal(new TableFieldInfo
                (MeasureParams["M1R" + string.Format(postfix, sysNumber)], "М1R" + string.Format(postfix, sysNumber), MeasureUnitTypeEnum.Ton, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>
                    {
                        {0, 20}
                    })));
            args.DefineMakeTotal(new TableFieldInfo
                (MeasureParams["M2R" + string.Format(postfix, sysNumber)], "М2R" + string.Format(postfix, sysNumber), MeasureUnitTypeEnum.Ton, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>
                    {
                        {0, 24}
                    })));
            args.DefineMakeTotal(new TableFieldInfo
                (MeasureParams["M3R" + string.Format(postfix, sysNumber)], "М3R" + string.Format(postfix, sysNumber), MeasureUnitTypeEnum.Ton, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>
                    {
                        {0, 28}
                    })));
            args.DefineMakeTotal(new TableFieldInfo
                (MeasureParams["dM" + string.Format(postfix, sysNumber)], "dM" + string.Format(postfix, sysNumber), MeasureUnitTypeEnum.Ton, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>
                    {
                        {0, 32}
                    })));

            args.DefineMakeTotal(new TableFieldInfo
                (MeasureParams["V1" + string.Format(postfix, sysNumber)], "V1" + string.Format(postfix, sysNumber), MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>
                    {
                        {0, 36}
                    })));
            args.DefineMakeTotal(new TableFieldInfo
                (MeasureParams["V2" + string.Format(postfix, sysNumber)], "V2" + string.Format(postfix, sysNumber), MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>
                    {
                        {0, 40}
                    })));
            args.DefineMakeTotal(new TableFieldInfo
                (MeasureParams["V3" + string.Format(postfix, sysNumber)], "V3" + string.Format(postfix, sysNumber), MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>
                    {
                        {0, 44}
                    })));
            args.DefineMakeTotal(new TableFieldInfo
                (MeasureParams["V1R" + string.Format(postfix, sysNumber)], "V1R" + string.Format(postfix, sysNumber), MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>
                    {
                        {0, 48}
                    })));
            args.DefineMakeTotal(new TableFieldInfo
                (MeasureParams["V2R" + string.Format(postfix, sysNumber)], "V2R" + string.Format(postfix, sysNumber), MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>
                    {
                        {0, 52}
                    })));
            args.DefineMakeTotal(new TableFieldInfo
                (MeasureParams["V3R" + string.Format(postfix, sysNumber)], "V3R" + string.Format(postfix, sysNumber), MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>
                    {
                        {0, 56}
                    })));

            // Temperatures and differences are Int16 divided by 100, so a raw -150 becomes -1.5.
            // That keeps the negative differences that event bits 4–6 report.
            args.Fields.Add(new TableFieldInfo
                (MeasureParams["t1" + string.Format(postfix, sysNumber)], "t1" + string.Format(postfix, sysNumber), MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100),
                    TableFieldDataType.Double, new RealDeviceDataType(typeof(Int16), 2, new Dictionary<int, int> { { 0, 60 } })));
            args.Fields.Add(new TableFieldInfo
                (MeasureParams["t2" + string.Format(postfix, sysNumber)], "t2" + string.Format(postfix, sysNumber), MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100),
                    TableFieldDataType.Double, new RealDeviceDataType(typeof(Int16), 2, new Dictionary<int, int> { { 0, 62 } })));
            args.Fields.Add(new TableFieldInfo
                (MeasureParams["t3" + string.Format(postfix, sysNumber)], "t3" + string.Format(postfix, sysNumber), MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100),
                    TableFieldDataType.Double, new RealDeviceDataType(typeof(Int16), 2, new Dictionary<int, int> { { 0, 64 } })));

            args.Fields.Add(new TableFieldInfo
                (MeasureParams["dt1" + string.Format(postfix, sysNumber)], "dt1" + string.Format(postfix, sysNumber), MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100),
                    TableFieldDataType.Double, new RealDeviceDataType(typeof(Int16), 2, new Dictionary<int, int> { { 0, 66 } })));
            args.Fields.Add(new TableFieldInfo
                (MeasureParams["dt2" + string.Format(postfix, sysNumber)], "dt2" + string.Format(postfix, sysNumber), MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100),
                    TableFieldDataType.Double, new RealDeviceDataType(typeof(Int16), 2, new Dictionary<int, int> { { 0, 68 } })));
            args.Fields.Add(new TableFieldInfo
                (MeasureParams["dt3" + string.Format(postfix, sysNumber)], "dt3" + string.Format(postfix, sysNumber), MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100),
                    TableFieldDataType.Double, new RealDeviceDataType(typeof(Int16), 2, new Dictionary<int, int> { { 0, 70 } })));

            // Pressures are UInt16 divided by ZeroValue_10_000, like the common Pхв field.
            args.Fields.Add(new TableFieldInfo
                (MeasureParams["P1" + string.Format(postfix, sysNumber)], "P1" + string.Format(postfix, sysNumber), MeasureUnitTypeEnum.MegaPascal, new ConvertInfo(ConvertTypeEnum.Divide, ZeroValue_10_000),
                    TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int> { { 0, 72 } })));
            args.Fields.Add(new TableFieldInfo
                (MeasureParams["P2" + string.Format(postfix, sysNumber)], "P2" + string.Format(postfix, sysNumber), MeasureUnitTypeEnum.MegaPascal, new ConvertInfo(ConvertTypeEnum.Divide, ZeroValue_10_000),
                    TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int> { { 0, 74 } })));
            args.Fields.Add(new TableFieldInfo
                (MeasureParams["P3" + string.Format(postfix, sysNumber)], "P3" + string.Format(postfix, sysNumber), MeasureUnitTypeEnum.MegaPascal, new ConvertInfo(ConvertTypeEnum.Divide, ZeroValue_10_000),
                    TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int> { { 0, 76 } })));

            // The time counters here are UInt16 minutes. The matching totals in
            // DefineTsTotalFields use UInt32.
            args.DefineMakeTotal(new TableFieldInfo
                (MeasureParams["Tраб" + string.Format(postfix, sysNumber)], "Tраб" + string.Format(postfix, sysNumber), MeasureUnitTypeEnum.Minute, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int>
                    {
                        {0, 78}
                    })));
            args.DefineMakeTotal(new TableFieldInfo
                (MeasureParams["Tост" + string.Format(postfix, sysNumber)], "Tост" + string.Format(postfix, sysNumber), MeasureUnitTypeEnum.Minute, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int>
                    {
                        {0, 80}
                    })));
            args.DefineMakeTotal(new TableFieldInfo
                (MeasureParams["Tраб_шт" + string.Format(postfix, sysNumber)], "Tраб_шт" + string.Format(postfix, sysNumber), MeasureUnitTypeEnum.Minute, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int>
                    {
                        {0, 82}
                    })));
            args.DefineMakeTotal(new TableFieldInfo
                (MeasureParams["Tmin" + string.Format(postfix, sysNumber)], "Tmin" + string.Format(postfix, sysNumber), MeasureUnitTypeEnum.Minute, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int>
                    {
                        {0, 84}
                    })));
            args.DefineMakeTotal(new TableFieldInfo
                (MeasureParams["Tmax" + string.Format(postfix, sysNumber)], "Tmax" + string.Format(postfix, sysNumber), MeasureUnitTypeEnum.Minute, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int>
                    {
                        {0, 86}
                    })));
            args.DefineMakeTotal(new TableFieldInfo
                (MeasureParams["Tdt" + string.Format(postfix, sysNumber)], "Tdt" + string.Format(postfix, sysNumber), MeasureUnitTypeEnum.Minute, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int>
                    {
                        {0, 88}
                    })));
            args.DefineMakeTotal(new TableFieldInfo
                (MeasureParams["Tф" + string.Format(postfix, sysNumber)], "Tф" + string.Format(postfix, sysNumber), MeasureUnitTypeEnum.Minute, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int>
                    {
                        {0, 90}
                    })));
            args.DefineMakeTotal(new TableFieldInfo
                (MeasureParams["Tпуст_тр" + string.Format(postfix, sysNumber)], "Tпуст_тр" + string.Format(postfix, sysNumber), MeasureUnitTypeEnum.Minute, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int>
                    {
                        {0, 92}
                    })));

            //События
            args.DefineEventPair(new TableFieldInfo
                (MeasureParams["Кан_НС" + string.Format(postfix, sysNumber)], "Кан_НС" + string.Format(postfix, sysNumber), TableFieldDataType.UInt32, new RealDeviceDataType(typeof(UInt32), 4, new Dictionary<int, int>
                {
                    {0, 94}
                })));
            // Кан_НС is UInt32 at 94, wide enough for its 30 event bits. НС is UInt16 at 98 and
            // ends at 100, where Схема begins.
            args.DefineEventPair(new TableFieldInfo
                (MeasureParams["НС" + string.Format(postfix, sysNumber)], "НС" + string.Format(postfix, sysNumber), TableFieldDataType.UInt16, new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int>
                {
                    {0, 98}
                })));

            // Scheme and heat-unit bytes are added with no measure parameter, as plain named
            // fields.
            args.Fields.Add(new TableFieldInfo
                ("Схема" + string.Format(postfix, sysNumber), TableFieldDataType.Byte, new RealDeviceDataType(typeof(byte), 1, new Dictionary<int, int>
                {
                    {0, 100}
                })));
            args.Fields.Add(new TableFieldInfo
                ("Ед_изм_тепловой_энергии" + string.Format(postfix, sysNumber), TableFieldDataType.Byte, new RealDeviceDataType(typeof(byte), 1, new Dictionary<int, int>
                {
                    {0, 101}
                })));
        }
        /// <summary>
        /// Builds one system's totals fields, all through DefineMakeDelta with a maximum. Floats
        /// sit at 0..56, UInt32 minutes at 60..88 advancing by 4, and the two bytes at 92 and 93.
        /// There are no temperature, pressure or status fields.
        /// </summary>
        private void DefineTsTotalFields(DefineTableEventArgs args, string postfix, int sysNumber)
        {
            //Итоги по ТС
            args.DefineMakeDelta(new TableFieldInfo
                (MeasureParams[$"Qо{string.Format(postfix, sysNumber)}"], $"Qо{string.Format(postfix, sysNumber)}_итог", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>
                    {
                        {0, 0}
                    })),
                (TableIntegratorMaxValue)ZeroValue_1_000_000_000);
            args.DefineMakeDelta(new TableFieldInfo
                (MeasureParams[$"Qгвс{string.Format(postfix, sysNumber)}"], $"Qгвс{string.Format(postfix, sysNumber)}_итог", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>
                    {
                        {0, 4}
                    })),
                (TableIntegratorMaxValue)ZeroValue_1_000_000_000);
            args.DefineMakeDelta(new TableFieldInfo
                (MeasureParams[$"M1{string.Format(postfix, sysNumber)}"], $"M1{string.Format(postfix, sysNumber)}_итог", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>
                    {
                        {0, 8}
                    })),
                (TableIntegratorMaxValue)ZeroValue_1_000_000_000);
            args.DefineMakeDelta(new TableFieldInfo
                (MeasureParams[$"M2{string.Format(postfix, sysNumber)}"], $"M2{string.Format(postfix, sysNumber)}_итог", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>
                    {
                        {0, 12}
                    })),
                (TableIntegratorMaxValue)ZeroValue_1_000_000_000);
            args.DefineMakeDelta(new TableFieldInfo
                (MeasureParams[$"M3{string.Format(postfix, sysNumber)}"], $"M3{string.Format(postfix, sysNumber)}_итог", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>
                    {
                        {0, 16}
                    })),
                (TableIntegratorMaxValue)ZeroValue_1_000_000_000);
            args.DefineMakeDelta(new TableFieldInfo
                (MeasureParams[$"M1R{string.Format(postfix, sysNumber)}"], $"M1R{string.Format(postfix, sysNumber)}_итог", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>
                    {
                        {0, 20}
                    })),
                (TableIntegratorMaxValue)ZeroValue_1_000_000_000);
            args.DefineMakeDelta(new TableFieldInfo
                (MeasureParams[$"M2R{string.Format(postfix, sysNumber)}"], $"M2R{string.Format(postfix, sysNumber)}_итог", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>
                    {
                        {0, 24}
                    })),
                (TableIntegratorMaxValue)ZeroValue_1_000_000_000);
            args.DefineMakeDelta(new TableFieldInfo
                (MeasureParams[$"M3R{string.Format(postfix, sysNumber)}"], $"M3R{string.Format(postfix, sysNumber)}_итог", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>
                    {
                        {0, 28}
                    })),
                (TableIntegratorMaxValue)ZeroValue_1_000_000_000);
            args.DefineMakeDelta(new TableFieldInfo
                (MeasureParams[$"dM{string.Format(postfix, sysNumber)}"], $"dM{string.Format(postfix, sysNumber)}_итог", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>
                    {
                        {0, 32}
                    })),
                (TableIntegratorMaxValue)ZeroValue_1_000_000_000);
            args.DefineMakeDelta(new TableFieldInfo
                (MeasureParams[$"V1{string.Format(postfix, sysNumber)}"], $"V1{string.Format(postfix, sysNumber)}_итог", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>
                    {
                        {0, 36}
                    })),
                (TableIntegratorMaxValue)ZeroValue_1_000_000_000);
            args.DefineMakeDelta(new TableFieldInfo
                (MeasureParams[$"V2{string.Format(postfix, sysNumber)}"], $"V2{string.Format(postfix, sysNumber)}_итог", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>
                    {
                        {0, 40}
                    })),
                (TableIntegratorMaxValue)ZeroValue_1_000_000_000);
            args.DefineMakeDelta(new TableFieldInfo
                (MeasureParams[$"V3{string.Format(postfix, sysNumber)}"], $"V3{string.Format(postfix, sysNumber)}_итог", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>
                    {
                        {0, 44}
                    })),
                (TableIntegratorMaxValue)ZeroValue_1_000_000_000);
            args.DefineMakeDelta(new TableFieldInfo
                (MeasureParams[$"V1R{string.Format(postfix, sysNumber)}"], $"V1R{string.Format(postfix, sysNumber)}_итог", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>
                    {
                        {0, 48}
                    })),
                (TableIntegratorMaxValue)ZeroValue_1_000_000_000);
            args.DefineMakeDelta(new TableFieldInfo
                (MeasureParams[$"V2R{string.Format(postfix, sysNumber)}"], $"V2R{string.Format(postfix, sysNumber)}_итог", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>
                    {
                        {0, 52}
                    })),
                (TableIntegratorMaxValue)ZeroValue_1_000_000_000);
            args.DefineMakeDelta(new TableFieldInfo
                (MeasureParams[$"V3R{string.Format(postfix, sysNumber)}"], $"V3R{string.Format(postfix, sysNumber)}_итог", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>
                    {
                        {0, 56}
                    })),
                (TableIntegratorMaxValue)ZeroValue_1_000_000_000);
            // The time totals switch to UInt32 and ZeroValue_UInt32, unlike the UInt16 interval
            // counters.
            args.DefineMakeDelta(new TableFieldInfo
                (MeasureParams[$"Tраб{string.Format(postfix, sysNumber)}"], $"Tраб{string.Format(postfix, sysNumber)}_итог", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(UInt32), 4, new Dictionary<int, int>
                    {
                        {0, 60}
                    })),
                (TableIntegratorMaxValue)ZeroValue_UInt32);
            args.DefineMakeDelta(new TableFieldInfo
                (MeasureParams[$"Tост{string.Format(postfix, sysNumber)}"], $"Tост{string.Format(postfix, sysNumber)}_итог", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(UInt32), 4, new Dictionary<int, int>
                    {
                        {0, 64}
                    })),
                (TableIntegratorMaxValue)ZeroValue_UInt32);
            args.DefineMakeDelta(new TableFieldInfo
                (MeasureParams[$"Tраб_шт{string.Format(postfix, sysNumber)}"], $"Tраб_шт{string.Format(postfix, sysNumber)}_итог", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(UInt32), 4, new Dictionary<int, int>
                    {
                        {0, 68}
                    })),
                (TableIntegratorMaxValue)ZeroValue_UInt32);
            args.DefineMakeDelta(new TableFieldInfo
                (MeasureParams[$"Tmin{string.Format(postfix, sysNumber)}"], $"Tmin{string.Format(postfix, sysNumber)}_итог", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(UInt32), 4, new Dictionary<int, int>
                    {
                        {0, 72}
                    })),
                (TableIntegratorMaxValue)ZeroValue_UInt32);
            args.DefineMakeDelta(new TableFieldInfo
                (MeasureParams[$"Tmax{string.Format(postfix, sysNumber)}"], $"TMax{string.Format(postfix, sysNumber)}_итог", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(UInt32), 4, new Dictionary<int, int>
                    {
                        {0, 76}
                    })),
                (TableIntegratorMaxValue)ZeroValue_UInt32);
            args.DefineMakeDelta(new TableFieldInfo
                (MeasureParams[$"Tdt{string.Format(postfix, sysNumber)}"], $"Tdt{string.Format(postfix, sysNumber)}_итог", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(UInt32), 4, new Dictionary<int, int>
                    {
                        {0, 80}
                    })),
                (TableIntegratorMaxValue)ZeroValue_UInt32);
            args.DefineMakeDelta(new TableFieldInfo
                (MeasureParams[$"Tф{string.Format(postfix, sysNumber)}"], $"Tф{string.Format(postfix, sysNumber)}_итог", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(UInt32), 4, new Dictionary<int, int>
                    {
                        {0, 84}
                    })),
                (TableIntegratorMaxValue)ZeroValue_UInt32);
            args.DefineMakeDelta(new TableFieldInfo
                (MeasureParams[$"Tпуст_тр{string.Format(postfix, sysNumber)}"], $"Tпуст_тр{string.Format(postfix, sysNumber)}_итог", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(UInt32), 4, new Dictionary<int, int>
                    {
                        {0, 88}
                    })),
                (TableIntegratorMaxValue)ZeroValue_UInt32);

            // Scheme and heat-unit bytes close the totals layout, named with the "_итог" suffix.
            args.Fields.Add(new TableFieldInfo
                ($"Схема{string.Format(postfix, sysNumber)}_итог", TableFieldDataType.Byte, new RealDeviceDataType(typeof(byte), 1, new Dictionary<int, int>
                {
                    {0, 92}
                })));
            args.Fields.Add(new TableFieldInfo
                ($"Ед_изм_тепловой_энергии{string.Format(postfix, sysNumber)}_итог", TableFieldDataType.Byte, new RealDeviceDataType(typeof(byte), 1, new Dictionary<int, int>
                {
                    {0, 93}
                })));
        }

        /// <summary>
        /// Обработка начала подготовки строки текущего значения таблицы.
        /// </summary>
        /// <param name="args">Аргументы события.</param>
        internal override void OnMakePresentRowBegin(MakePresentRowEventArgs args)
        {
            // True for tables whose rows hold V7–V9 and E7–E9: the common interval archives and
            // all three summary archives.
            bool commomOrSOGArchive = _commonArchives.Contains(args.Table.ParamId) ||
                                    _summaryArchives.Contains(args.Table.ParamId);

            // True for tables whose rows hold the _итог fields. SummaryHourlyArchive is left out
            // because OnDefineTable gives it no totals.
            bool isCommonTotalArchive = _commonTotalArchives.Contains(args.Table.ParamId) ||
                                    args.Table.ParamId == SummaryDailyArchive ||
                                    args.Table.ParamId == SummaryMonthlyArchive;

            // Per-system tables hold none of these fields and are left unchanged.
            if (commomOrSOGArchive || isCommonTotalArchive)
            {
                // Pairs the UnitCode index with its channel number: UnitCode3 with 7, UnitCode4
                // with 8, UnitCode5 with 9.
                var channels = new[]
                {
                    new []{"3", "7"},
                    new []{"4", "8"},
                    new []{"5", "9"}
                };

                foreach (var channel in channels)
                {
                    // The stored channel-type code decides the action. Each continue moves on to
                    // the next channel pair.
                    switch (args.EquipSettings["UnitCode" + channel[0]])
                    {
                        // Type "1" and any other value, including none, leave the row as read.
                        default:
                            continue; // пропуск, т.к., выбранный тип не предполагает манипуляций

                        // Type "0" clears the channel. For example, SummaryDailyArchive clears
                        // both V7 and V7_итог, while HourArchiveCommon clears only V7.
                        case "0": // не используется
                            if (commomOrSOGArchive)
                                args.Fields["V" + channel[1]].Value = null;

                            // Skips the totals step where the _итог fields do not exist.
                            if (!isCommonTotalArchive)
                                continue;

                            args.Fields["V" + channel[1] + "_итог"].Value = null;
                            continue;

                        // Type "2" treats the counter as energy. The value is copied before V is
                        // cleared, since the reverse order would copy null.
                        case "2": // Электроэнергия
                            if (commomOrSOGArchive)
                            {
                                args.Fields["E" + channel[1]].Value = args.Fields["V" + channel[1]].Value;
                                args.Fields["V" + channel[1]].Value = null;
                            }

                            if (!isCommonTotalArchive)
                                continue;

                            // Same copy-then-clear for the totals: E8_итог takes V8_итог, and
                            // V8_итог becomes null.
                            args.Fields["E" + channel[1] + "_итог"].Value = args.Fields["V" + channel[1] + "_итог"].Value;
                            args.Fields["V" + channel[1] + "_итог"].Value = null;
                            continue;
                    }
                }
            }

        }
        #endregion

    }
}
