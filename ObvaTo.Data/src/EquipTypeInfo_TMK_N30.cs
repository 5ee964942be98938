/*
 * Describes one metering device type to the framework: its settings, its measured values per
 * system and channel, its status-word events and the byte layout of its archive records. The
 * constructor first registers settings, device-wide parameters and status words, then two measure
 * systems with two channels each, a fifth channel without a system, and the archive tables. The
 * other overrides use what the constructor registered. They decode settings responses into named
 * keys, validate those keys by index and derive the contract day. They also pick energy units and
 * assign event bits by group name. OnDefineTable looks parameters up by name in MeasureParams, so
 * each name it uses must match one defined in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    /// <summary>
    /// Информация о типе прибора ТМК-N30
    /// </summary>
    public class EquipTypeInfo_TMK_N30 : EquipTypeInfoModbus
    {
        #region Fields

        /// <summary>
        /// These nine ids are the device parameter ids of the archive tables. The constructor
        /// registers a TableInfo under each one, and OnDefineTable compares args.Table.ParamId
        /// against them to choose which fields a record has and at which byte offsets.
        /// </summary>
        private const int HourlyArchive = 100104;
        private const int DailyArchive = 100105;
        private const int MonthlyArchive = 100106;
        /// <summary>
        /// The two summary tables are matched by both layout branches in OnDefineTable, so their
        /// records carry per-interval fields and running totals.
        /// </summary>
        private const int SummaryDailyArchive = 100111;
        private const int SummaryMonthlyArchive = 100112;
        /// <summary>
        /// The two total tables are matched only by the totals branch in OnDefineTable, so after
        /// Time their records define fields from offset 109 on.
        /// </summary>
        private const int TotalDailyArchive = 100107;
        private const int TotalMonthlyArchive = 100108;
        /// <summary>
        /// LogArchive and NsArchive are the two index-keyed tables. OnDefineTable gives them a
        /// shared Index and Время prefix and then three fields that differ by table.
        /// </summary>
        private const int LogArchive = 100109;
        private const int NsArchive = 106405;

        #endregion

        /// <summary>
        /// Инициализирует экземпляр
        /// </summary>
        public EquipTypeInfo_TMK_N30(EquipTypeInfoSettings settings) : base(settings)
        {
            // The device reports parameters and archives only.
            Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;

            DriverFileName = string.Empty;

            // The connection group applies to every connection case, because
            // ConnectionTypeCaseEnum.All is passed.
            SetConnectionGroupType(ConnectionGroupTypeEnum.ASDV, ConnectionTypeCaseEnum.All);

            // The settings ids registered here are the same ids that
            // OnProcessEquipSettingResponses switches on when responses arrive. A new setting
            // needs an entry in both places.
            DefineEquipSettings();

            // The flags are combined with a bitwise or. The channel definitions below list scheme
            // channel types for these system kinds.
            SchemeSystemType = SchemeSystemTypeEnum.SO | SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS |
                               SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.SV | SchemeSystemTypeEnum.STV;

            // Time and ContractDay are not tied to any system or channel. OnGetContractTimeInfo
            // reads ContractDay back by this exact name through
            // GetMeasureParamValueFromEquipSettings, so renaming it here breaks that lookup.
            DefineMeasureParam(new MeasureParam("Time", 100005, CommonParamEnum.DateTime));
            DefineMeasureParam(new MeasureParam("ContractDay", 100087, CommonParamEnum.ContractDay));

            // OnDefineTable looks up tхв, Pхв, Tвкл and Tвыкл by name for the time-keyed archives,
            // so their names here and there must stay identical.
            DefineMeasureParam(new MeasureParam("tхв", 99889, CommonParamEnum.TemperatureColdWater));
            DefineMeasureParam(new MeasureParam("Pхв", 99890, CommonParamEnum.PressureColdWater));
            // SetIsNoDefault excludes Tвкл from the default parameter set.
            DefineMeasureParam(new MeasureParam("Tвкл", 99887, CommonParamGroupEnum.TimeWork).SetIsNoDefault());
            DefineMeasureParam(new MeasureParam("Tвыкл", 99888, CommonParamEnum.TimeIdlePowerLack));
            // Each of the four status words below is defined with StatusWordFormatEnum.Binary.
            // Each also gets an event group of the same name, and OnGetEquipEvents chooses bit
            // definitions by comparing the group name.
            DefineMeasureParam(new MeasureParam("НС_апп", 99891, true, StatusWordFormatEnum.Binary,
                CommonParamEnum.StatusWord));
            DefineMeasureParam(new MeasureParam("Кан_НС", 99914, true, StatusWordFormatEnum.Binary,
                CommonParamEnum.StatusWord));
            DefineMeasureParam(new MeasureParam("НС_ТС", 99915, true, StatusWordFormatEnum.Binary,
                CommonParamEnum.StatusWord));
            DefineMeasureParam(new MeasureParam("Флаги_вн_событий", 100110, true, StatusWordFormatEnum.Binary,
                CommonParamEnum.StatusWord));

            // Event groups are looked up by parameter name, so the parameters must be defined
            // before these calls.
            DefineEquipEventGroup(MeasureParams["НС_апп"], new EquipEventGroup("НС_апп", BitNumberStyleEnum.BitNumber));
            DefineEquipEventGroup(MeasureParams["Кан_НС"], new EquipEventGroup("Кан_НС", BitNumberStyleEnum.BitNumber));
            DefineEquipEventGroup(MeasureParams["НС_ТС"], new EquipEventGroup("НС_ТС", BitNumberStyleEnum.BitNumber));
            // The group name strings must match the literals tested in OnGetEquipEvents. A group
            // whose name matches none of them gets no events from that method.
            DefineEquipEventGroup(MeasureParams["Флаги_вн_событий"], new EquipEventGroup("Флаги_вн_событий", BitNumberStyleEnum.BitNumber));

            // These two-element arrays hold one id per measure system and are indexed by s-1 in
            // the system loop. Index 0 is system 1 and index 1 is system 2.
            int[] paramIdQs = { 99892, 99893 };
            int[] paramIdWs = { 99903, 99904 };
            int[] paramIdTs = { 99926, 99927 };
            int[] paramIdScheme = { 99933, 99934 };

            // These four-element arrays hold one id per channel 1..4 and are indexed by n-1 in the
            // channel loop. paramIdEventTimes is indexed by e-1 in the Tсоб loop instead.
            int[] paramIdGs = { 99894, 99895, 99896, 99897 };
            int[] paramIdVs = { 99898, 99899, 99900, 99901 };
            int[] paramIdts = { 99916, 99917, 99918, 99919 };
            int[] paramIdPs = { 99920, 99921, 99922, 99923 };
            int[] paramIdEventTimes = { 99929, 99930, 99931, 99932 };
            int[] paramIdgms = { 99905, 99906, 99907, 99908 };
            int[] paramIdgvs = { 99909, 99910, 99911, 99912 };

            // A single channel group holds all five channels. It is defined before any channel is
            // created with it.
            var cg = new MeasureChannelGroup();
            DefineMeasureChannelGroup(cg);

            // ch is declared outside the loops so that the same variable can be reused for channel
            // 5 after them.
            MeasureChannel ch = null;

            for (int s = 1; s <= 2; s++)
            {
                // Systems get numbers 1 and 2 and the names ТС1 and ТС2. OnGetEquipEvents looks
                // them up by number through ssDict[1] and ssDict[2].
                var ms = new MeasureSystem(s, $"ТС{s}");
                DefineMeasureSystem(ms);

                // The arrays indexed by s-1 have two entries and the arrays indexed by n-1 have
                // four. Raising either loop bound means extending those arrays.
                DefineMeasureParam(new MeasureParam(ms, "Q" + s, paramIdQs[s - 1], CommonParamGroupEnum.ThermalEnergyConsumed));
                // W is the only per-system parameter here defined without a common parameter enum
                // or group.
                DefineMeasureParam(new MeasureParam(ms, "W" + s, paramIdWs[s - 1]));
                // OnDefineTable reads Схема_1 and Схема_2 from the time-keyed archives as single
                // bytes. The matching device settings are UnitCode3 and UnitCode4.
                DefineMeasureParam(new MeasureParam(ms, "Схема_" + s, paramIdScheme[s - 1], CommonParamEnum.SchemeConsumption));
                // OnDefineTable reads Tраб_ТС1 and Tраб_ТС2 as minute counters, one byte wide in
                // the hourly table and two bytes wide in the other time tables, with a four-byte
                // total in the summary and total tables.
                DefineMeasureParam(new MeasureParam(ms, "Tраб_ТС" + s, paramIdTs[s - 1], CommonParamGroupEnum.TimeWork));

                for (int c = 1; c <= 2; c++)
                {
                    // Channels are numbered 1..4 across the two systems. System 1 holds channels 1
                    // and 2, and system 2 holds 3 and 4. For example, s=2 and c=1 gives n=3, which
                    // is also the index + 1 into the four-element id arrays.
                    var n = c + (s - 1) * 2;

                    // Channels 1..4 each belong to their system ms and accept eight scheme channel
                    // types. Channel 5, defined after the loops, accepts only four and has no
                    // system.
                    ch = new MeasureChannel(cg, n, $"Канал {n}", ms, 
                        SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.SO_out_rev,
                        SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out,
                        SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV, SchemeChannelTypeEnum.Refill);
                    DefineMeasureChannel(ch);
                    // Names built from n here, such as G3 or t4ср_взв, must match the literal
                    // names OnDefineTable passes to MeasureParams.
                    DefineMeasureParam(new MeasureParam(ch, $"G{n}", paramIdGs[n - 1], CommonParamEnum.Weight));
                    DefineMeasureParam(new MeasureParam(ch, $"V{n}", paramIdVs[n - 1], CommonParamEnum.Volume));
                    DefineMeasureParam(new MeasureParam(ch, $"t{n}", paramIdts[n - 1], CommonParamEnum.Temperature));
                    // This parameter has no device id. It is filled only from the archive field of
                    // the same name.
                    DefineMeasureParam(new MeasureParam(ch, $"t{n}ср_взв", CommonParamEnum.TemperatureAverage));
                    DefineMeasureParam(new MeasureParam(ch, $"P{n}", paramIdPs[n - 1], CommonParamEnum.Pressure));
                    DefineMeasureParam(new MeasureParam(ch, $"gm{n}", paramIdgms[n - 1], CommonParamEnum.ExpenseWeight));
                    DefineMeasureParam(new MeasureParam(ch, $"gv{n}", paramIdgvs[n - 1], CommonParamEnum.ExpenseVolume));
                }
            }

            //Канал 5

            ch = new MeasureChannel(cg, 5, $"Канал {5}", null,
                SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV, SchemeChannelTypeEnum.Refill);
            // Channel 5 is passed null for its system, so it belongs to no measure system.
            // OnGetEquipEvents reaches it only through chDict[5].
            DefineMeasureChannel(ch);
            // Channel 5 gets only volume, volume flow and work time. It has no G, t, P or gm
            // parameter, so the archives store V5, V5_итог and Tраб_V5 for it but no mass,
            // temperature or pressure.
            DefineMeasureParam(new MeasureParam(ch, "V5", 99902, CommonParamEnum.Volume));
            DefineMeasureParam(new MeasureParam(ch, "gv5", 99913, CommonParamEnum.ExpenseVolume));
            DefineMeasureParam(new MeasureParam(ch, "Tраб_V5", 99928, CommonParamEnum.TimeWorkChannel));

            // The four Tсоб_ parameters belong to no system or channel. In OnDefineTable each one
            // gets a per-interval field and a _итог total field.
            for (int e = 1; e <= 4; e++)
            {
                DefineMeasureParam(new MeasureParam($"Tсоб_{e}", paramIdEventTimes[e - 1]));
            }

            // The boolean differs between tables: it is true for the hourly and summary tables and
            // false for the rest. The last argument gives 1536 hourly rows, 730 daily rows, 48
            // monthly rows and 3000 log rows.
            DefineTable(new TableInfo(HourlyArchive, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1536));
            // The daily tables share a depth of 730 and the monthly tables a depth of 48, whether
            // they hold per-interval values, totals or both.
            DefineTable(new TableInfo(DailyArchive, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 730));
            DefineTable(new TableInfo(MonthlyArchive, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 48));
            DefineTable(new TableInfo(TotalDailyArchive, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 730));
            DefineTable(new TableInfo(TotalMonthlyArchive, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 48));
            DefineTable(new TableInfo(SummaryDailyArchive, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 730));
            DefineTable(new TableInfo(SummaryMonthlyArchive, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 48));
            // The NS and log tables are keyed by Index rather than Time and use
            // ArchiveTypeEnum.None. Each has a depth of 3000.
            DefineTable(new TableInfo(NsArchive, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 3000));
            DefineTable(new TableInfo(LogArchive, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 3000));
        }

        /// <summary>
        /// Registers seven device settings under the keys Version, SerialNumber and
        /// UnitCode1..UnitCode5. DefineSettings returns the registered parameter, and that return
        /// value is used to mark Version read-only and to fill the list values.
        /// </summary>
        private void DefineEquipSettings()
        {
            // The version setting is read-only. All other settings here are defined as writable.
            DefineSettings(new EquipSettingParam(99882, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;
            // No value type is passed for SerialNumber, unlike Version, which is marked String
            // explicitly.
            DefineSettings(new EquipSettingParam(99883, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));
            // The values list maps a raw code, as a string, to its display text.
            // OnProcessEquipSettingResponses stores the raw value under UnitCode1, and
            // GetTableFieldSettings reads it back as Units1 to pick Гкал for 0 or ГДж for 1.
            var unitCode1 = DefineSettings(new EquipSettingParam(99885, EquipSettingParamPurposeEnum.All, null, "UnitCode1",
                "Единицы измерения тепловой энергии", EquipSettingParamValueTypeEnum.List));
            unitCode1.values.Add("0", "Гкал");
            unitCode1.values.Add("1", "ГДж");

            // The contract day has setting id 100087, the same as the ContractDay measure
            // parameter. It is kept under the key UnitCode2.
            DefineSettings(new EquipSettingParam(100087, EquipSettingParamPurposeEnum.All, null, "UnitCode2", "Контрактный день", EquipSettingParamValueTypeEnum.String));

            //Схемы
            var schemeFirst = DefineSettings(new EquipSettingParam(100095, EquipSettingParamPurposeEnum.All, null, "UnitCode3", "Схема измерения 1", EquipSettingParamValueTypeEnum.List));
            // In the first scheme list each code is the position in the list, from 0 to 26, so
            // there are 27 entries. For example, code 4 shows as 2.1 and code 23 as 6.1.
            schemeFirst.values.Add("0", "1.1");
            schemeFirst.values.Add("1", "1.2");
            schemeFirst.values.Add("2", "1.3");
            schemeFirst.values.Add("3", "1.4");
            schemeFirst.values.Add("4", "2.1");
            schemeFirst.values.Add("5", "2.2");
            schemeFirst.values.Add("6", "2.3");
            schemeFirst.values.Add("7", "3.1");
            schemeFirst.values.Add("8", "3.2");
            schemeFirst.values.Add("9", "4.1");
            schemeFirst.values.Add("10", "4.2");
            schemeFirst.values.Add("11", "5.1");
            schemeFirst.values.Add("12", "5.2");
            schemeFirst.values.Add("13", "5.3");
            schemeFirst.values.Add("14", "5.4");
            schemeFirst.values.Add("15", "5.5");
            schemeFirst.values.Add("16", "5.6");
            schemeFirst.values.Add("17", "5.7");
            schemeFirst.values.Add("18", "5.8");
            schemeFirst.values.Add("19", "5.9");
            schemeFirst.values.Add("20", "5.10");
            schemeFirst.values.Add("21", "5.11");
            schemeFirst.values.Add("22", "5.12");
            schemeFirst.values.Add("23", "6.1");
            schemeFirst.values.Add("24", "6.2");
            schemeFirst.values.Add("25", "6.3");
            schemeFirst.values.Add("26", "6.4");

            var schemeSecond = DefineSettings(new EquipSettingParam(100096, EquipSettingParamPurposeEnum.All, null, "UnitCode4",
                "Схема измерения 2", EquipSettingParamValueTypeEnum.List));
            // The codes in the second scheme list are shifted by one compared with the first list,
            // because 0 means unused. The second list also stops at 5.12 and has no 6.x schemes.
            schemeSecond.values.Add("0", "Не используется");
            // With the shift, the same display text has different codes in the two lists. For
            // example, 2.1 is code 4 in the first list and code 5 here.
            schemeSecond.values.Add("1", "1.1");
            schemeSecond.values.Add("2", "1.2");
            schemeSecond.values.Add("3", "1.3");
            schemeSecond.values.Add("4", "1.4");
            schemeSecond.values.Add("5", "2.1");
            schemeSecond.values.Add("6", "2.2");
            schemeSecond.values.Add("7", "2.3");
            schemeSecond.values.Add("8", "3.1");
            schemeSecond.values.Add("9", "3.2");
            schemeSecond.values.Add("10", "4.1");
            schemeSecond.values.Add("11", "4.2");
            schemeSecond.values.Add("12", "5.1");
            schemeSecond.values.Add("13", "5.2");
            schemeSecond.values.Add("14", "5.3");
            schemeSecond.values.Add("15", "5.4");
            schemeSecond.values.Add("16", "5.5");
            schemeSecond.values.Add("17", "5.6");
            schemeSecond.values.Add("18", "5.7");
            schemeSecond.values.Add("19", "5.8");
            schemeSecond.values.Add("20", "5.9");
            schemeSecond.values.Add("21", "5.10");
            schemeSecond.values.Add("22", "5.11");
            schemeSecond.values.Add("23", "5.12");

            //НАСТРОЙКА РЕЖИМА ИЗМЕРЕНИЙ V5
            var schemeV5 = DefineSettings(new EquipSettingParam(100097, EquipSettingParamPurposeEnum.All, null, "UnitCode5",
                "Доп. канал V5", EquipSettingParamValueTypeEnum.List));
            // The V5 setting is a two-value list in which 0 means Нет and 1 means Да.
            schemeV5.values.Add("0", "Нет");
            schemeV5.values.Add("1", "Да");
        }

        /// <summary>
        /// Обработчик события после получения ответов на считывания настроек прибора
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            // Each response is handled on its own. If the same id appears twice, the later
            // response overwrites the value stored by the earlier one.
            foreach (var response in responses)
            {
                // Every response is parsed before the switch, including responses whose id is
                // ignored. Every case reads only the first parsed value, data.Values[0].
                var data = ResponseData.Parse(response);

                // Ids not listed in this switch are ignored.
                switch (response.ParamId)
                {
                    case 99882: //Идентификатор/Версия
                        // The key written here is the same name, Version, under which
                        // DefineEquipSettings registered this setting.
                        esProcessInfo.EquipSettingsInfo["Version"] = data.Values[0];
                        break;
                    case 99883://Заводской номер прибора
                        // The serial number goes into TempData, not into the settings keyed by
                        // name like the other values.
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = data.Values[0];
                        break;
                    case 99885://Единицы измерения тепловой энергии
                        esProcessInfo.EquipSettingsInfo["UnitCode1"] = data.Values[0];
                        break;
                    case 100087://Контрактный день
                        // The contract day is stored under UnitCode2. OnCheckEquipSettings then
                        // reads it by index 2 and requires a value from 1 to 31.
                        esProcessInfo.EquipSettingsInfo["UnitCode2"] = data.Values[0];
                        break;
                    case 100095://НАСТРОЙКА РЕЖИМА ИЗМЕРЕНИЙ № 1
                        esProcessInfo.EquipSettingsInfo["UnitCode3"] = data.Values[0];
                        break;
                    case 100096://НАСТРОЙКА РЕЖИМА ИЗМЕРЕНИЙ № 2
                        esProcessInfo.EquipSettingsInfo["UnitCode4"] = data.Values[0];
                        break;
                    case 100097://НАСТРОЙКА РЕЖИМА ИЗМЕРЕНИЙ V5
                        esProcessInfo.EquipSettingsInfo["UnitCode5"] = data.Values[0];
                        break;
                    // Id 99884 is read but its value is dropped on purpose, so that it is not
                    // treated as unknown.
                    case 99884:
                        break;
                }
            }
        }

        /// <summary>
        /// Обработчик события получения версии ПО
        /// </summary>
        public override string OnGetSoftwareVersion(EquipSettingsInfo equipSettingsInfo)
        {
            // This returns the part of the version string that matches "n.n Ver n.n", as found by
            // RegexMatch.
            return StringHelper.RegexMatch(equipSettingsInfo.Version, @"\d+\.\d+ Ver \d+\.\d+");
        }

        /// <summary>
        /// Обработчик события проверки настроек прибора
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            // The result starts at Ok, and NoSettings is added with a bitwise or. Both checks
            // below can add it, and adding it twice leaves the result the same.
            var result = EquipSettingsCheckResultEnum.Ok;

            // Settings 1..5 are read by index, matching the UnitCode1..UnitCode5 keys. Any
            // negative value marks them as absent, and the loop stops at the first one.
            for (int i = 1; i <= 5; i++)
            {
                // For example, if the value at index 3 is -1, the loop adds NoSettings at i = 3
                // and skips indexes 4 and 5.
                if (equipSettings[i] < 0)
                {
                    result |= EquipSettingsCheckResultEnum.NoSettings;
                    // Leaving the loop early changes nothing in the result, because one more or of
                    // the same flag has no effect.
                    break;
                }
            }

            // The contract day (index 2) must be within 1..31, which is the same range
            // OnGetContractTimeInfo accepts.
            if (equipSettings[2] < 1 || equipSettings[2] > 31)
            {
                // For example, a contract day of 0 or 32 gives NoSettings even when all five
                // settings are present. A missing contract day that reads as negative sets the
                // flag in both checks.
                result |= EquipSettingsCheckResultEnum.NoSettings;
            }

            // The result is Ok only when all five indexed settings are non-negative and the
            // contract day is from 1 to 31.
            return result;
        }

        /// <summary>
        /// Возвращает тип времени записей в архиве
        /// </summary>
        /// <param name="tableInfo">Архив</param>
        /// <returns>Тип времени записей в архиве</returns>
        protected override TableRowTimeTypeEnum OnGetTableRowTimeType(TableInfo tableInfo)
        {
            // The tableInfo argument is not inspected, so every table, including the index-keyed
            // ones, is treated as having row times at the end of the interval.
            return TableRowTimeTypeEnum.EndOfInterval;
        }

        /// <summary>
        /// обработчик события получения информации об контрактном времени
        /// </summary>
        protected override ContractTimeInfo OnGetContractTimeInfo(EquipSettingsInfo equipSettingsInfo)
        {
            // The contract day defaults to 1 whenever the value is missing, not numeric or outside
            // 1..31. A setting of d becomes d+1, and 31 wraps to 1. For example, a setting of 15
            // gives 16, and 31 gives 1.
            var cd = 1;
            // int.TryParse returns false for null or non-numeric text, so a missing ContractDay
            // value leaves cd at 1 without throwing.
            if (int.TryParse(GetMeasureParamValueFromEquipSettings("ContractDay", equipSettingsInfo), out int v))
            {
                if (v >= 1 && v <= 31)
                {
                    cd = (v == 31) ? 1 : v + 1;
                }
            }
            // The first argument to ContractTimeInfo is always 1, and the time of day is always
            // midnight.
            return new ContractTimeInfo(1, cd, TimeSpan.Zero);
        }

        /// <summary>
        /// Called once for each event group. Each group name matches at most one of the four blocks
        /// below, and only the matching block defines that group's bits. The lookup dictionaries
        /// are rebuilt on every call.
        /// </summary>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            // Channel and system numbers must be unique, or ToDictionary throws. The keys used
            // below (channels 1..5, systems 1..2) must exist, because the constructor defines
            // exactly those.
            var ssDict = MeasureSystems.ToDictionary(it => it.Number);
            // chDict has keys 1..5 and ssDict has keys 1 and 2, so the lookups below work only
            // while the constructor still defines those numbers.
            var chDict = MeasureChannels.ToDictionary(it => it.Number);

            #region НС_апп
            // НС_апп covers bits 0..15. Bits 0 and 15 are named but given no common meaning.
            if (args.EquipEventGroup.Name == "НС_апп")
            {
                args.DefineEquipEvent(0, "Сброс питания");
                args.DefineEquipEvent(1, "Системный сброс").DefineMeaning(CommonEventTypeEnum.Failure_Equip);
                args.DefineEquipEvent(2, "Отказ АЦП").DefineMeaning(CommonEventTypeEnum.Failure_Equip);
                args.DefineEquipEvent(3, "Отказ RTC").DefineMeaning(CommonEventTypeEnum.Failure_Equip);
                args.DefineEquipEvent(4, "Восстановление данных в EEPROM").DefineMeaning(CommonEventTypeEnum.Failure_Equip);
                args.DefineEquipEvent(5, "Сбой данных в EEPROM").DefineMeaning(CommonEventTypeEnum.Failure_Equip);
                args.DefineEquipEvent(6, "Восстановление данных в DATAFLASH").DefineMeaning(CommonEventTypeEnum.Failure_Equip);
                args.DefineEquipEvent(7, "Сбой данных в DATAFLASH").DefineMeaning(CommonEventTypeEnum.Failure_Equip);
                args.DefineEquipEvent(8, "Сбой данных во FLASH").DefineMeaning(CommonEventTypeEnum.Failure_Equip);
                // Bits 9..11 all map to OutOfWorkMode_Equip, whereas bits 1..8 all map to
                // Failure_Equip.
                args.DefineEquipEvent(9, "Режим \"ПОВЕРКА\"").DefineMeaning(CommonEventTypeEnum.OutOfWorkMode_Equip);
                args.DefineEquipEvent(10, "Режим \"НАСТРОЙКА\"").DefineMeaning(CommonEventTypeEnum.OutOfWorkMode_Equip);
                args.DefineEquipEvent(11, "Режим \"КАЛИБРОВКА\"").DefineMeaning(CommonEventTypeEnum.OutOfWorkMode_Equip);
                // Bit 12 has no definition in this group.
                args.DefineEquipEvent(13, "Отсутствие питания").DefineMeaning(CommonEventTypeEnum.Shutdown_Equip);
                args.DefineEquipEvent(14, "Разряд батареи").DefineMeaning(CommonEventTypeEnum.LowBattery_Equip);
                args.DefineEquipEvent(15, "Внешнее питание");
            }
            #endregion

            #region Кан_НС
            if (args.EquipEventGroup.Name == "Кан_НС")
            {
                // In Кан_НС, each group of four bits maps to channels 1..4 in order. Bits 12..15
                // have no meaning assigned.
                args.DefineEquipEvent(0, "Отказ ПР1").DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, chDict[1]);
                args.DefineEquipEvent(1, "Отказ ПР2").DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, chDict[2]);
                args.DefineEquipEvent(2, "Отказ ПР3").DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, chDict[3]);
                args.DefineEquipEvent(3, "Отказ ПР4").DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, chDict[4]);

                args.DefineEquipEvent(4, "g1 > g_вп1").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, chDict[1]);
                args.DefineEquipEvent(5, "g2 > g_вп2").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, chDict[2]);
                args.DefineEquipEvent(6, "g3 > g_вп3").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, chDict[3]);
                args.DefineEquipEvent(7, "g4 > g_вп4").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, chDict[4]);

                args.DefineEquipEvent(8, "g_мин1 < g1 < g_нп1").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, chDict[1]);
                args.DefineEquipEvent(9, "g_мин2 < g2 < g_нп2").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, chDict[2]);
                args.DefineEquipEvent(10, "g_мин3 < g3 < g_нп3").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, chDict[3]);
                args.DefineEquipEvent(11, "g_мин4 < g4 < g_нп4").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, chDict[4]);

                args.DefineEquipEvent(12, "g1 < g_мин1");
                args.DefineEquipEvent(13, "g2 < g_мин2");
                args.DefineEquipEvent(14, "g3 < g_мин3");
                args.DefineEquipEvent(15, "g4 < g_мин4");

                // Bits 16..31 repeat the four-bit pattern per channel: sensor failure, then out of
                // range, first for temperature and then for pressure. For example, bit 26 is ПД3
                // and points at chDict[3].
                args.DefineEquipEvent(16, "Отказ ПT1").DefineMeaning(CommonEventTypeEnum.Failure_TemperatureSensor, chDict[1]);
                args.DefineEquipEvent(17, "Отказ ПT2").DefineMeaning(CommonEventTypeEnum.Failure_TemperatureSensor, chDict[2]);
                args.DefineEquipEvent(18, "Отказ ПT3").DefineMeaning(CommonEventTypeEnum.Failure_TemperatureSensor, chDict[3]);
                args.DefineEquipEvent(19, "Отказ ПT4").DefineMeaning(CommonEventTypeEnum.Failure_TemperatureSensor, chDict[4]);

                // Each temperature bit covers readings both above the upper limit and below the
                // lower limit under one meaning. The flow bits above split high and low into
                // separate bits and meanings.
                args.DefineEquipEvent(20, "t1 > t_вп1, t1 < t_нп1").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature, chDict[1]);
                args.DefineEquipEvent(21, "t2 > t_вп2, t2 < t_нп2").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature, chDict[2]);
                args.DefineEquipEvent(22, "t3 > t_вп3, t3 < t_нп3").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature, chDict[3]);
                args.DefineEquipEvent(23, "t4 > t_вп4, t4 < t_нп4").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature, chDict[4]);

                args.DefineEquipEvent(24, "Отказ ПД1").DefineMeaning(CommonEventTypeEnum.Failure_PressureSensor, chDict[1]);
                args.DefineEquipEvent(25, "Отказ ПД2").DefineMeaning(CommonEventTypeEnum.Failure_PressureSensor, chDict[2]);
                args.DefineEquipEvent(26, "Отказ ПД3").DefineMeaning(CommonEventTypeEnum.Failure_PressureSensor, chDict[3]);
                args.DefineEquipEvent(27, "Отказ ПД4").DefineMeaning(CommonEventTypeEnum.Failure_PressureSensor, chDict[4]);

                args.DefineEquipEvent(28, "P1 > P_вп1, Р1 < Р_нп1").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Pressure, chDict[1]);
                args.DefineEquipEvent(29, "P2 > P_вп2, Р2 < Р_нп2").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Pressure, chDict[2]);
                args.DefineEquipEvent(30, "P3 > P_вп3, Р3 < Р_нп3").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Pressure, chDict[3]);
                args.DefineEquipEvent(31, "P4 > P_вп4, Р4 < Р_нп4").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Pressure, chDict[4]);
            }
            #endregion

            #region НС_ТС
            if (args.EquipEventGroup.Name == "НС_ТС")
            {
                // НС_ТС mixes flags of three kinds: some bits refer to channel 5 and systems 1 and
                // 2 by number, bits 7 and 9 carry a meaning with no channel, and the rest are
                // named only.
                args.DefineEquipEvent(0, "Внешнее событие 1");
                args.DefineEquipEvent(1, "Внешнее событие 2");
                args.DefineEquipEvent(2, "t1 < tхв");
                args.DefineEquipEvent(3, "t2 < tхв");
                args.DefineEquipEvent(4, "t3 < tхв");
                args.DefineEquipEvent(5, "t4 < tхв");
                // Of the temperature difference bits, only bits 7 and 9 (dt below its lower limit)
                // carry a meaning, and no channel is passed with it. Bits 6 and 8 (dt < 0) are
                // named only.
                args.DefineEquipEvent(6, "dt1 < 0");
                args.DefineEquipEvent(7, "dt1 < dt_нп1").DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_DifferenceOfTemperatures_Lo);
                args.DefineEquipEvent(8, "dt2 < 0");
                args.DefineEquipEvent(9, "dt2 < dt_нп2").DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_DifferenceOfTemperatures_Lo);
                args.DefineEquipEvent(10, "g1*Kпр > g2 > g1");
                // Only the reverse-over-direct cases (g2 > g1*Kпр and g4 > g3*Kпр) carry a
                // meaning. In each, the direct channel is passed first.
                args.DefineEquipEvent(11, "g2 > g1*Kпр").DefineMeaning(CommonEventTypeEnum.ReverseMoreDirect_ExpenseWeight, chDict[1], chDict[2]);
                args.DefineEquipEvent(12, "g2*Kпр > g1 > g2");
                args.DefineEquipEvent(13, "g1 > g2*Kпр");
                args.DefineEquipEvent(14, "g3*Kпр > g4 > g3");
                args.DefineEquipEvent(15, "g4 > g3*Kпр").DefineMeaning(CommonEventTypeEnum.ReverseMoreDirect_ExpenseWeight, chDict[3], chDict[4]);
                args.DefineEquipEvent(16, "g4*Kпр > g3 > g4");
                args.DefineEquipEvent(17, "g3 > g4*Kпр");
                // Bits 18..21 concern channel 5 flow. Bits 18, 19 and 21 carry meanings: sensor
                // failure, above the upper limit and g5 below g_мин5. Bit 20 is named only.
                args.DefineEquipEvent(18, "Отказ ПР5").DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, chDict[5]);
                args.DefineEquipEvent(19, "g5 > g_вп5").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, chDict[5]);
                args.DefineEquipEvent(20, "g_мин5 < g5 < g_нп5");
                args.DefineEquipEvent(21, "g5 < g_мин5").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, chDict[5]);
                args.DefineEquipEvent(22, "Событие 1");
                args.DefineEquipEvent(23, "Событие 2");
                args.DefineEquipEvent(24, "Событие 3");
                args.DefineEquipEvent(25, "Событие 4");
                // Bit 26 has no definition in this group.
                args.DefineEquipEvent(27, "Останов V5").DefineMeaning(CommonEventTypeEnum.Stop_Channel, chDict[5]);
                args.DefineEquipEvent(28, "W1 = W1_дог");
                args.DefineEquipEvent(29, "W2 = W2_дог");
                // Bits 30 and 31 map to Stop_System for systems 1 and 2. Bit 27 maps to
                // Stop_Channel for channel 5.
                args.DefineEquipEvent(30, "Останов ТС1").DefineMeaning(CommonEventTypeEnum.Stop_System, ssDict[1]);
                args.DefineEquipEvent(31, "Останов ТС2").DefineMeaning(CommonEventTypeEnum.Stop_System, ssDict[2]);
            }
            #endregion

            #region Флаги_вн_событий
            // Only bits 0..7 are defined in this group, which matches the single-byte field
            // OnDefineTable reads for Флаги_вн_событий.
            if (args.EquipEventGroup.Name == "Флаги_вн_событий")
            {
                args.DefineEquipEvent(0, "Сигнал на входе DIN1");
                args.DefineEquipEvent(1, "Сигнал на входе DIN2");
                args.DefineEquipEvent(2, "Сигнал на входе DIN3");
                args.DefineEquipEvent(3, "Сигнал на входе DIN4");
                args.DefineEquipEvent(4, "Сигнал на входе DIN5");
                args.DefineEquipEvent(5, "Сигнал на входе DIN6");
                args.DefineEquipEvent(6, "Летний период");
                args.DefineEquipEvent(7, "Зимний период");
            }
            #endregion
        }

        /// <summary>
        /// Возвращает настройки для поля таблицы
        /// </summary>
        /// <param name="tableField">Поле таблицы</param>
        /// <param name="equipSettings">Настройки прибора</param>
        /// <returns>Настройки для поля таблицы</returns>
        public override TableFieldSettings GetTableFieldSettings(TableFieldInfo tableField, EquipSettingsInfo equipSettings)
        {
            // Settings can be null for fields that have no unit group, so they are checked before
            // their group is read.
            if (tableField.Settings != null && tableField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.ThermalEnergy)
            {
                // Only units 0 (Гкал) and 1 (ГДж) are mapped to a unit here. Any other code falls
                // through to the base class.
                switch (equipSettings.Units1)
                {
                    case 0:
                        return new TableFieldSettings(MeasureUnitTypeEnum.GigaCalorie);
                    case 1:
                        return new TableFieldSettings(MeasureUnitTypeEnum.GigaJoule);
                }
            }

            // Fields with no unit group settings, fields of other unit groups and thermal energy
            // fields with a unit code other than 0 or 1 all get the base class result.
            return base.GetTableFieldSettings(tableField, equipSettings);
        }

        /// <summary>
        /// Создаёт поля таблицы для прибора
        /// </summary>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            // The event and parameter-change logs are indexed, not timed. Both use 2-byte, 4-byte
            // and 4-byte fields at offsets 6, 8 and 12, placed after Index and Время.
            if (args.Table.ParamId == LogArchive || args.Table.ParamId == NsArchive)
            {
                // Index and Время are given no device data type. Each field after them states its
                // own type, byte size and byte offset.
                args.Fields.Add(new TableFieldInfo("Index", TableFieldDataType.Int32));
                args.Fields.Add(new TableFieldInfo("Время", new TableFieldDataType(typeof(DateTime))));

                if (args.Table.ParamId == NsArchive)
                {
                    // In an NS record, Тип_НС takes bytes 6..7, Установленные_НС bytes 8..11 and
                    // Снятые_НС bytes 12..15. Each offset is the previous offset plus its size,
                    // for example 8 + 4 = 12.
                    args.Fields.Add(new TableFieldInfo("Тип_НС", TableFieldDataType.UInt16, new RealDeviceDataType(typeof(ushort), 2, 6)));
                    args.Fields.Add(new TableFieldInfo("Установленные_НС", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(uint), 4, 8)));
                    args.Fields.Add(new TableFieldInfo("Снятые_НС", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(uint), 4, 12)));
                }
                else
                {
                    // A log record keeps the old and new values as signed 32-bit integers, while
                    // the parameter index and type share one unsigned 16-bit field.
                    args.Fields.Add(new TableFieldInfo("Индекс_и_тип_параметра", TableFieldDataType.UInt16, new RealDeviceDataType(typeof(ushort), 2, 6)));
                    args.Fields.Add(new TableFieldInfo("Старое_значение", TableFieldDataType.Int32, new RealDeviceDataType(typeof(int), 4, 8)));
                    args.Fields.Add(new TableFieldInfo("Новое_значение", TableFieldDataType.Int32, new RealDeviceDataType(typeof(int), 4, 12)));
                }
            }
            else
            {
                // Every time-keyed table, whether per-interval, total or summary, starts with this
                // Time field, which has no device data type.
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

                // Archive rows begin with the Time field, and the per-record fields that follow
                // use byte offsets that differ by table. In the hourly table, Tвкл and Tвыкл are
                // one byte each at offsets 4 and 5. In the other tables they are two bytes each at
                // offsets 4 and 6, so every later field sits two bytes further on. For example,
                // tхв is at offset 6 in the hourly table and at 8 in the others.
                if (args.Table.ParamId == HourlyArchive || args.Table.ParamId == DailyArchive ||
                    args.Table.ParamId == MonthlyArchive || args.Table.ParamId == SummaryDailyArchive ||
                    args.Table.ParamId == SummaryMonthlyArchive)
                {
                    if (args.Table.ParamId == HourlyArchive)
                    {
                        // The twenty parameters registered here with DefineMakeTotal (times,
                        // energies, masses and volumes) are the same twenty that get a
                        // DefineMakeDelta _итог field in the totals block below.
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tвкл"], "Tвкл", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(byte), 1, 4)));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tвыкл"], "Tвыкл", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(byte), 1, 5)));
                    }
                    else
                    {
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tвкл"], "Tвкл", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 4)));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tвыкл"], "Tвыкл", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 6)));
                    }
                    // Temperatures are signed hundredths of a degree, so a raw value of -125 reads
                    // as -1.25 °C. Pressures are divided by ZeroValue_1_000.
                    args.Fields.Add(new TableFieldInfo(MeasureParams["tхв"], "tхв", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100d), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, args.Table.ParamId == HourlyArchive ? 6 : 8)));
                    // Pхв is read as a signed short and divided by ZeroValue_1_000. In the hourly
                    // table it sits at offset 8 and in the other tables at 10.
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Pхв"], "Pхв", MeasureUnitTypeEnum.KiloGramForceSquareCentimeter, new ConvertInfo(ConvertTypeEnum.Divide, ZeroValue_1_000), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, args.Table.ParamId == HourlyArchive ? 8 : 10)));
                    // НС_апп is read as a two-byte ushort and held as UInt32. It ends just before
                    // Флаги_вн_событий at 12 (hourly) or 14 (others).
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["НС_апп"], "НС_апп", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(ushort), 2, args.Table.ParamId == HourlyArchive ? 10 : 12)));
                    // Флаги_вн_событий takes one byte, which moves every float that follows onto
                    // an odd offset (13 or 15). A change to this field's size shifts the whole
                    // tail of the record.
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["Флаги_вн_событий"], "Флаги_вн_событий", TableFieldDataType.Byte, new RealDeviceDataType(typeof(byte), 1, args.Table.ParamId == HourlyArchive ? 12 : 14)));

                    // The eleven floats are four bytes each and packed back to back. For example,
                    // in the hourly table G1 is at 13 + 4 + 4 = 21, and V5 takes bytes 53..56, so
                    // t1 starts at 57.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Q1"], "Q1", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, args.Table.ParamId == HourlyArchive ? 13 : 15)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Q2"], "Q2", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, args.Table.ParamId == HourlyArchive ? 17 : 19)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["G1"], "G1", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, args.Table.ParamId == HourlyArchive ? 21 : 23)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["G2"], "G2", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, args.Table.ParamId == HourlyArchive ? 25 : 27)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["G3"], "G3", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, args.Table.ParamId == HourlyArchive ? 29 : 31)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["G4"], "G4", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, args.Table.ParamId == HourlyArchive ? 33 : 35)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V1"], "V1", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, args.Table.ParamId == HourlyArchive ? 37 : 39)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V2"], "V2", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, args.Table.ParamId == HourlyArchive ? 41 : 43)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V3"], "V3", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, args.Table.ParamId == HourlyArchive ? 45 : 47)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V4"], "V4", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, args.Table.ParamId == HourlyArchive ? 49 : 51)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V5"], "V5", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, args.Table.ParamId == HourlyArchive ? 53 : 55)));

                    // t1..t4 are two-byte signed values divided by 100 and packed at hourly
                    // offsets 57, 59, 61 and 63, two bytes further on in the other tables.
                    args.Fields.Add(new TableFieldInfo(MeasureParams["t1"], "t1", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100d), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, args.Table.ParamId == HourlyArchive ? 57 : 59)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["t2"], "t2", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100d), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, args.Table.ParamId == HourlyArchive ? 59 : 61)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["t3"], "t3", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100d), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, args.Table.ParamId == HourlyArchive ? 61 : 63)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["t4"], "t4", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100d), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, args.Table.ParamId == HourlyArchive ? 63 : 65)));

                    // The weighted averages are the only source for the t{n}ср_взв parameters,
                    // which the constructor defines without a device id. They follow t4 directly,
                    // at hourly offsets 65..71.
                    args.Fields.Add(new TableFieldInfo(MeasureParams["t1ср_взв"], "t1ср_взв", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100d), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, args.Table.ParamId == HourlyArchive ? 65 : 67)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["t2ср_взв"], "t2ср_взв", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100d), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, args.Table.ParamId == HourlyArchive ? 67 : 69)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["t3ср_взв"], "t3ср_взв", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100d), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, args.Table.ParamId == HourlyArchive ? 69 : 71)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["t4ср_взв"], "t4ср_взв", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100d), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, args.Table.ParamId == HourlyArchive ? 71 : 73)));

                    // P1..P4 are read as ushort, whereas Pхв is read as short. Changing either
                    // type changes how raw values above 32767 are read.
                    args.Fields.Add(new TableFieldInfo(MeasureParams["P1"], "P1", MeasureUnitTypeEnum.KiloGramForceSquareCentimeter, new ConvertInfo(ConvertTypeEnum.Divide, ZeroValue_1_000), TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, args.Table.ParamId == HourlyArchive ? 73 : 75)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["P2"], "P2", MeasureUnitTypeEnum.KiloGramForceSquareCentimeter, new ConvertInfo(ConvertTypeEnum.Divide, ZeroValue_1_000), TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, args.Table.ParamId == HourlyArchive ? 75 : 77)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["P3"], "P3", MeasureUnitTypeEnum.KiloGramForceSquareCentimeter, new ConvertInfo(ConvertTypeEnum.Divide, ZeroValue_1_000), TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, args.Table.ParamId == HourlyArchive ? 77 : 79)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["P4"], "P4", MeasureUnitTypeEnum.KiloGramForceSquareCentimeter, new ConvertInfo(ConvertTypeEnum.Divide, ZeroValue_1_000), TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, args.Table.ParamId == HourlyArchive ? 79 : 81)));
                    // Схема_1 and Схема_2 are one byte each and adjacent, at 81 and 82 in the
                    // hourly table, which puts Кан_НС at 83.
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Схема_1"], "Схема_1", TableFieldDataType.Byte, new RealDeviceDataType(typeof(byte), 1, args.Table.ParamId == HourlyArchive ? 81 : 83)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Схема_2"], "Схема_2", TableFieldDataType.Byte, new RealDeviceDataType(typeof(byte), 1, args.Table.ParamId == HourlyArchive ? 82 : 84)));
                    // Кан_НС and НС_ТС are read as four-byte uints, which gives the 32 bits that
                    // OnGetEquipEvents defines for each group. In the hourly table they take bytes
                    // 83..86 and 87..90, so the time fields start at 91.
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["Кан_НС"], "Кан_НС", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(uint), 4, args.Table.ParamId == HourlyArchive ? 83 : 85)));
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["НС_ТС"], "НС_ТС", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(uint), 4, args.Table.ParamId == HourlyArchive ? 87 : 89)));
                    if (args.Table.ParamId == HourlyArchive)
                    {
                        // The hourly table stores event and work times as single bytes at offsets
                        // 91..97. Each value is widened to UInt32 and then to Double on the way
                        // in, so no value here can exceed 255 minutes.
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tсоб_1"], "Tсоб_1", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(byte), 1, 91)));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tсоб_2"], "Tсоб_2", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(byte), 1, 92)));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tсоб_3"], "Tсоб_3", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(byte), 1, 93)));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tсоб_4"], "Tсоб_4", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(byte), 1, 94)));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tраб_ТС1"], "Tраб_ТС1", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(byte), 1, 95)));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tраб_ТС2"], "Tраб_ТС2", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(byte), 1, 96)));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tраб_V5"], "Tраб_V5", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(byte), 1, 97)));
                    }
                    else
                    {
                        // The non-hourly tables store these times as ushort values at odd offsets
                        // 93..105, two bytes apart. The last one ends at byte 106.
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tсоб_1"], "Tсоб_1", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 93)));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tсоб_2"], "Tсоб_2", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 95)));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tсоб_3"], "Tсоб_3", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 97)));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tсоб_4"], "Tсоб_4", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 99)));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tраб_ТС1"], "Tраб_ТС1", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 101)));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tраб_ТС2"], "Tраб_ТС2", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 103)));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tраб_V5"], "Tраб_V5", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 105)));
                    }
                }

                // The summary tables pass both this check and the one above. Their rows carry the
                // per-interval fields, which end by offset 107, and the running totals, which
                // start at offset 109. The total-only tables get just this block, so their layout
                // reads the same offsets 109..188 with nothing defined before them.
                if (args.Table.ParamId == TotalDailyArchive || args.Table.ParamId == TotalMonthlyArchive ||
                    args.Table.ParamId == SummaryDailyArchive || args.Table.ParamId == SummaryMonthlyArchive)
                {
                    // The total fields use the parameter name plus _итог, so in the summary tables
                    // they do not clash with the per-interval field of the same parameter. The
                    // time counters are four-byte uints here, unlike the one- or two-byte
                    // per-interval copies.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tвкл"], "Tвкл_итог", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 109)), ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tвыкл"], "Tвыкл_итог", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 113)), ZeroValue_UInt32);

                    // A delta field that crosses the 200000000 value passed here is handled by
                    // DefineMakeDelta rather than taken as a raw difference. The time counters
                    // pass ZeroValue_UInt32 instead. The 4-byte totals are packed back to back, so
                    // Q1 at 117 is followed by Q2 at 121, and so on up to Tраб_V5 at 185.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Q1"], "Q1_итог", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 117)), 200000000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Q2"], "Q2_итог", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 121)), 200000000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["G1"], "G1_итог", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 125)), 200000000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["G2"], "G2_итог", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 129)), 200000000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["G3"], "G3_итог", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 133)), 200000000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["G4"], "G4_итог", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 137)), 200000000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V1"], "V1_итог", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 141)), 200000000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V2"], "V2_итог", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 145)), 200000000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V3"], "V3_итог", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 149)), 200000000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V4"], "V4_итог", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 153)), 200000000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V5"], "V5_итог", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 157)), 200000000);

                    // The seven time totals take offsets 161..185 in steps of four. Each passes
                    // ZeroValue_UInt32 to DefineMakeDelta in place of the 200000000 used for the
                    // floats.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tсоб_1"], "Tсоб_1_итог", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 161)), ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tсоб_2"], "Tсоб_2_итог", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 165)), ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tсоб_3"], "Tсоб_3_итог", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 169)), ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tсоб_4"], "Tсоб_4_итог", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 173)), ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tраб_ТС1"], "Tраб_ТС1_итог", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 177)), ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tраб_ТС2"], "Tраб_ТС2_итог", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 181)), ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tраб_V5"], "Tраб_V5_итог", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 185)), ZeroValue_UInt32);
                }
            }
        }
    }
}
