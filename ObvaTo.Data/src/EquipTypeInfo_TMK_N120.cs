/*
 * Describes one Modbus-based metering device type: the constructor registers its current
 * parameters, one measuring system with three channels, its setting parameters and nine archive
 * tables, and the overrides below work from what it registered. Parameters are registered by name
 * and fetched back through MeasureParams by that same name, so the status-word event groups,
 * OnGetEquipEvents and OnDefineTable all depend on the exact names chosen in the constructor.
 * Setting responses are copied into EquipSettingsInfo under keys that mirror the names in
 * DefineEquipSettings, and those stored values drive the settings check, the contract-day
 * calculation and the thermal-energy unit choice. OnDefineTable maps each archive's raw record
 * bytes onto table fields by offset and size, with one layout for event archives, one for hourly
 * records and a shifted one for daily and monthly records.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    /// <summary>
    /// Device type built on EquipTypeInfoModbus; nearly all of its description is assembled in the
    /// constructor, and the overrides read back the parameters, channels and tables registered
    /// there.
    /// </summary>
    public class EquipTypeInfo_TMK_N120 : EquipTypeInfoModbus
    {
        #region ConstField

        /// <summary>
        /// Table identifiers passed to DefineTable and compared with args.Table.ParamId in
        /// OnDefineTable to pick a record layout, so every value must stay unique; the hourly one
        /// also selects the narrower hourly offsets.
        /// </summary>
        const int HourlyArchive = 106991;
        const int DailyArchive = 106992;
        const int MonthlyArchive = 106993;
        /// <summary>
        /// Summary tables go through both field blocks in OnDefineTable: the per-interval fields
        /// and the running-total delta fields.
        /// </summary>
        const int SummaryDailyArchive = 106996;
        const int SummaryMonthlyArchive = 106997;
        /// <summary>
        /// Total tables get only the Time field and the running-total delta fields in
        /// OnDefineTable, not the per-interval values.
        /// </summary>
        const int TotalDailyArchive = 106994;
        const int TotalMonthlyArchive = 106995;
        /// <summary>
        /// Log and Ns archives share the index-keyed event layout in OnDefineTable and differ only
        /// in the types of their last two value fields.
        /// </summary>
        const int LogArchive = 106998;
        const int NsArchive = 107151;
        #endregion Fields

        #region Constructors

        /// <summary>
        /// Order matters here: each status-word parameter is defined before DefineEquipEventGroup
        /// fetches it back through MeasureParams, and the channel group is defined before the
        /// channels that reference it.
        /// </summary>
        public EquipTypeInfo_TMK_N120(EquipTypeInfoSettings settings)
            : base(settings)
        {
            // Declares that this type offers both current parameters and archives.
            Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;
            this.DriverFileName = string.Empty;
            // Enables the ASDV connection group for every connection case.
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.ASDV, ConnectionTypeCaseEnum.All);
            // Flag combination listing every system kind this device type may serve in a scheme.
            this.SchemeSystemType = SchemeSystemTypeEnum.SO | SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.SV | SchemeSystemTypeEnum.STV;

            //============Параметры без системы и канала==========

            //Common params
            this.DefineMeasureParam(new MeasureParam("Time", (int)ParamIdEnum.ParamId_TMK_N120_Date, CommonParamEnum.DateTime));
            // The same name "ContractDay" is passed to GetMeasureParamValueFromEquipSettings in
            // OnGetContractTimeInfo, so renaming it changes what that method reads.
            this.DefineMeasureParam(new MeasureParam("ContractDay", (int)ParamIdEnum.ParamId_TMK_N120_ContractDay, CommonParamEnum.ContractDay));

            //Обработано приборами
            this.DefineMeasureParam(new MeasureParam("tхв", (int)ParamIdEnum.ParamId_TMK_N120_TemperatureCW, CommonParamEnum.TemperatureColdWater));
            // tхв and Pхв are device-wide values; OnDefineTable maps them to fixed record offsets
            // in the hourly, daily and monthly archives.
            this.DefineMeasureParam(new MeasureParam("Pхв", (int)ParamIdEnum.ParamId_TMK_N120_PressureCW, CommonParamEnum.PressureColdWater));
            // Tвкл shares the TimeWork group with Tраб_ТС defined below; SetIsNoDefault is applied
            // only to this one of the two.
            this.DefineMeasureParam(new MeasureParam("Tвкл", (int)ParamIdEnum.ParamId_TMK_N120_ON_Time, CommonParamGroupEnum.TimeWork).SetIsNoDefault());
            // Tвкл and Tвыкл are the minute counters whose byte width in the hourly archive (one
            // byte each) shifts every later hourly offset by two compared with daily records.
            this.DefineMeasureParam(new MeasureParam("Tвыкл", (int)ParamIdEnum.ParamId_TMK_N120_OFF_Time, CommonParamEnum.TimeIdlePowerLack));

            // Status-word parameter read in binary format; its name is reused as the event group
            // name, which OnGetEquipEvents matches by exact string to define the individual bits.
            this.DefineMeasureParam(new MeasureParam("НС_апп", (int)ParamIdEnum.ParamId_TMK_N120_AppNs, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            // The MeasureParams lookup only works because the parameter was defined on the line
            // above; swapping the two lines breaks the lookup.
            this.DefineEquipEventGroup(MeasureParams["НС_апп"], new EquipEventGroup("НС_апп", BitNumberStyleEnum.BitNumber));

            // Second device-wide status word, again paired with an event group of the same name
            // that OnGetEquipEvents fills with six bit definitions.
            this.DefineMeasureParam(new MeasureParam("Флаги_вн_событий", (int)ParamIdEnum.ParamId_TMK_N120_ExternalEventFlags, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            // BitNumber style is used for every event group here, so the numbers passed to
            // DefineEquipEvent are bit positions within the status word.
            this.DefineEquipEventGroup(MeasureParams["Флаги_вн_событий"], new EquipEventGroup("Флаги_вн_событий", BitNumberStyleEnum.BitNumber));


            //============Канальные параметры==========

            var ts = new MeasureSystem(1, string.Format(CultureInfo.CurrentCulture, @"ТС{0}", 1));
            // The single measuring system has number 1; OnGetEquipEvents finds it by that number
            // for the Stop_System event, so changing the number requires changing that lookup.
            this.DefineMeasureSystem(ts);
            //System params
            this.DefineMeasureParam(new MeasureParam(ts, "Кан_НС", (int)ParamIdEnum.ParamId_TMK_N120_MistEventFlags, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            // НС_ТС is stored as a UInt16 in the archives while Кан_НС uses a UInt32, matching
            // their bit ranges of up to 15 and 19 in OnGetEquipEvents.
            this.DefineMeasureParam(new MeasureParam(ts, "НС_ТС", (int)ParamIdEnum.ParamId_TMK_N120_InstantaneousValuesMistFlags, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));

            // Both groups must be defined after their parameters, for the same lookup reason as
            // the device-wide groups above.
            this.DefineEquipEventGroup(MeasureParams["Кан_НС"], new EquipEventGroup("Кан_НС", BitNumberStyleEnum.BitNumber));
            this.DefineEquipEventGroup(MeasureParams["НС_ТС"], new EquipEventGroup("НС_ТС", BitNumberStyleEnum.BitNumber));

            // Tсоб_1 to Tсоб_3 carry no common parameter type; their values appear in the archives
            // as minute counters at the offsets set in OnDefineTable.
            this.DefineMeasureParam(new MeasureParam(ts, "Tсоб_1", (int)ParamIdEnum.ParamId_TMK_N120_ON_Timer_1));
            this.DefineMeasureParam(new MeasureParam(ts, "Tсоб_2", (int)ParamIdEnum.ParamId_TMK_N120_ON_Timer_2));
            this.DefineMeasureParam(new MeasureParam(ts, "Tсоб_3", (int)ParamIdEnum.ParamId_TMK_N120_ON_Timer_3));

            // Tраб_ТС is archived as a per-interval minute counter and, in total and summary
            // tables, as Tраб_ТС_итог.
            this.DefineMeasureParam(new MeasureParam(ts, "Tраб_ТС", (int)ParamIdEnum.ParamId_TMK_N120_Tsystem_work, CommonParamGroupEnum.TimeWork));
            // Q's archive fields are declared with the ThermalEnergy unit group, which is what
            // lets GetTableFieldSettings switch them between gigacalories and gigajoules.
            this.DefineMeasureParam(new MeasureParam(ts, "Q", (int)ParamIdEnum.ParamId_TMK_N120_Q, CommonParamGroupEnum.ThermalEnergyConsumed));
            this.DefineMeasureParam(new MeasureParam(ts, "W", (int)ParamIdEnum.ParamId_TMK_N120_W));
            // Схема is archived as a single byte; the measurement scheme setting with its eleven
            // codes is defined separately in DefineEquipSettings.
            this.DefineMeasureParam(new MeasureParam(ts, "Схема", (int)ParamIdEnum.ParamId_TMK_N120_Scheme, CommonParamEnum.SchemeConsumption));

            // Each array holds the parameter id for channel 1 at index 0 and for channel 2 at
            // index 1; the loop below reads them with i - 1, so each array needs exactly two
            // entries.
            int[] indexParamCV = new[] { (int)ParamIdEnum.ParamId_TMK_N120_CV_1, (int)ParamIdEnum.ParamId_TMK_N120_CV_2 };
            int[] indexParamGV = new[] { (int)ParamIdEnum.ParamId_TMK_N120_GV_1, (int)ParamIdEnum.ParamId_TMK_N120_GV_2 };

            int[] indexParamT = new[] { (int)ParamIdEnum.ParamId_TMK_N120_T_1, (int)ParamIdEnum.ParamId_TMK_N120_T_2 };
            int[] indexParamP = new[] { (int)ParamIdEnum.ParamId_TMK_N120_P_1, (int)ParamIdEnum.ParamId_TMK_N120_P_2 };

            int[] indexParamGm = new[] { (int)ParamIdEnum.ParamId_TMK_N120_Gm_1, (int)ParamIdEnum.ParamId_TMK_N120_Gm_2 };
            int[] indexParamGv = new[] { (int)ParamIdEnum.ParamId_TMK_N120_Gv_1, (int)ParamIdEnum.ParamId_TMK_N120_Gv_2 };

            // One channel group is shared by all three channels defined below.
            var canGroup = new MeasureChannelGroup();
            this.DefineMeasureChannelGroup(canGroup);

            //Measure channels
            MeasureChannel channel = null;
            // Builds channels 1 and 2 with the same parameter set; for i = 2 the names become G2,
            // t2, t2ср_взв, P2, V2, gm2 and gv2, and the ids come from index 1 of each array.
            for (int i = 1; i <= 2; i++)
            {
                // Channels 1 and 2 are attached to the measuring system and can take any of the
                // listed scheme roles.
                channel = new MeasureChannel(canGroup, i, string.Format(CultureInfo.CurrentCulture, @"Канал {0}", i), ts, SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.SO_out_rev, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV, SchemeChannelTypeEnum.Refill);
                this.DefineMeasureChannel(channel);
                // G{i} takes its id from indexParamCV, while V{i} below takes its id from
                // indexParamGV.
                this.DefineMeasureParam(new MeasureParam(channel, string.Format(CultureInfo.CurrentCulture, @"G{0}", i), indexParamCV[i - 1], CommonParamEnum.Weight));
                this.DefineMeasureParam(new MeasureParam(channel, string.Format(CultureInfo.CurrentCulture, @"t{0}", i), indexParamT[i - 1], CommonParamEnum.Temperature));
                // The weighted-average temperature is created without a device parameter id;
                // OnDefineTable maps t1ср_взв and t2ср_взв to archive offsets.
                this.DefineMeasureParam(new MeasureParam(channel, string.Format(CultureInfo.CurrentCulture, @"t{0}ср_взв", i), CommonParamEnum.TemperatureAverage));
                // P1 and P2 are looked up by these generated names in OnDefineTable, as are G, t
                // and V, so the format strings must keep producing exactly those names.
                this.DefineMeasureParam(new MeasureParam(channel, string.Format(CultureInfo.CurrentCulture, @"P{0}", i), indexParamP[i - 1], CommonParamEnum.Pressure));
                this.DefineMeasureParam(new MeasureParam(channel, string.Format(CultureInfo.CurrentCulture, @"V{0}", i), indexParamGV[i - 1], CommonParamEnum.Volume));
                this.DefineMeasureParam(new MeasureParam(channel, string.Format(CultureInfo.CurrentCulture, @"gm{0}", i), indexParamGm[i - 1], CommonParamEnum.ExpenseWeight));
                this.DefineMeasureParam(new MeasureParam(channel, string.Format(CultureInfo.CurrentCulture, @"gv{0}", i), indexParamGv[i - 1], CommonParamEnum.ExpenseVolume));
            }

            //Measure channels
            channel = new MeasureChannel(canGroup, 3, string.Format(CultureInfo.CurrentCulture, @"Канал {0}", 3), null, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV, SchemeChannelTypeEnum.Refill);
            // Channel 3 has no measuring system (null was passed) and a narrower list of scheme
            // roles; OnGetEquipEvents reaches it by number 3 for the ПР3 and V3 events.
            this.DefineMeasureChannel(channel);
            // Channel 3 has only a working time, a volume and a volume flow, so it gets no
            // temperature or pressure events in OnGetEquipEvents.
            this.DefineMeasureParam(new MeasureParam(channel, "Tраб_V3", (int)ParamIdEnum.ParamId_TMK_N120_V3_Time_Work, CommonParamEnum.TimeWorkChannel));
            this.DefineMeasureParam(new MeasureParam(channel, "V3", (int)ParamIdEnum.ParamId_TMK_N120_V3, CommonParamEnum.Volume));
            this.DefineMeasureParam(new MeasureParam(channel, "gv3", (int)ParamIdEnum.ParamId_TMK_N120_Gv_G_V3, CommonParamEnum.ExpenseVolume));

            // Инициализация настроечных параметров
            this.DefineEquipSettings();
            // Описание архивов
            // Архивы часовые (в которых могут быть не целые часовые интервалы)
            this.DefineTable(new TableInfo(HourlyArchive, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1600));
            // Архивы суточные
            this.DefineTable(new TableInfo(DailyArchive, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 730));
            // Архивы месячные
            this.DefineTable(new TableInfo(MonthlyArchive, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 48));
            // Архивы на итоги
            this.DefineTable(new TableInfo(TotalDailyArchive, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 730));
            // Total tables use the same key type and the same last arguments as the plain daily
            // and monthly tables (730 and 48); only the hourly and summary tables pass true as the
            // third argument.
            this.DefineTable(new TableInfo(TotalMonthlyArchive, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 48));

            //Суммарные
            this.DefineTable(new TableInfo(SummaryDailyArchive, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 730));
            // Summary tables combine the per-interval fields with the running totals in
            // OnDefineTable.
            this.DefineTable(new TableInfo(SummaryMonthlyArchive, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 48));

            // Архивы событий
            this.DefineTable(new TableInfo(NsArchive, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 3000));
            // Event archives are keyed by Index rather than by time and have no archive interval
            // type; both pass 3000 as the last argument.
            this.DefineTable(new TableInfo(LogArchive, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 3000));
        }
        #endregion Constructors

        #region Helpers
        /// <summary>
        /// Registers the device settings. The string keys Version, SerialNumber, UnitCode1,
        /// UnitCode2 and UnitCode3 are the same keys OnProcessEquipSettingResponses writes into
        /// EquipSettingsInfo, so renaming a key on one side requires renaming it on the other.
        /// </summary>
        private void DefineEquipSettings()
        {
            // Version is a read-only string; OnGetSoftwareVersion extracts the version text from
            // it.
            this.DefineSettings(new EquipSettingParam((int)EquipSettingParamEnum.Version, EquipSettingParamPurposeEnum.All, null, @"Version", @"Версия прибора", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;
            this.DefineSettings(new EquipSettingParam((int)EquipSettingParamEnum.SerialNumber, EquipSettingParamPurposeEnum.All, null, @"SerialNumber", @"Заводской номер прибора"));

            // List setting whose codes match GetTableFieldSettings: code 0 becomes GigaCalorie and
            // code 1 becomes GigaJoule there, while any other code leaves the unit to the base
            // class.
            var env1 = this.DefineSettings(new EquipSettingParam((int)EquipSettingParamEnum.Units1, EquipSettingParamPurposeEnum.All, null, @"UnitCode1", @"Единицы измерения тепловой энергии", EquipSettingParamValueTypeEnum.List));
            env1.values.Add(@"0", @"Гкал");
            env1.values.Add(@"1", @"ГДж");

            // The contract day is kept under the key UnitCode2 as a string; OnCheckEquipSettings
            // flags values outside 1 to 31 as missing settings.
            this.DefineSettings(new EquipSettingParam((int)EquipSettingParamEnum.ContractDay, EquipSettingParamPurposeEnum.All, null, @"UnitCode2", @"Контрактный день", EquipSettingParamValueTypeEnum.String));

            // Measurement scheme list with eleven codes, 0 to 10, each mapped to its display
            // label.
            var env3 = this.DefineSettings(new EquipSettingParam((int)EquipSettingParamEnum.Units3, EquipSettingParamPurposeEnum.All, null, @"UnitCode3", @"Схема измерения", EquipSettingParamValueTypeEnum.List));
            env3.values.Add(@"0", @"1.1");
            env3.values.Add(@"1", @"1.2");
            env3.values.Add(@"2", @"1.3");
            env3.values.Add(@"3", @"1.4");
            env3.values.Add(@"4", @"2.1");
            env3.values.Add(@"5", @"2.2");
            env3.values.Add(@"6", @"2.3");
            env3.values.Add(@"7", @"3.1");
            env3.values.Add(@"8", @"3.2");
            env3.values.Add(@"9", @"4.1");
            env3.values.Add(@"10", @"4.2");
        }

        /// <summary>
        /// Walks every response, parses it and routes it by ParamId, storing only the first parsed
        /// value. The default branch comes first, but a C# switch does not depend on case order, so
        /// unrecognised ids are still skipped.
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            foreach (RequestDef request in responses)
            {
                // Parsing happens before the switch, so every response is parsed even when its
                // ParamId is then ignored.
                ResponseData responseData = ResponseData.Parse(request);
                switch (request.ParamId)
                {
                    default:
                        break;

                    case (int)EquipSettingParamEnum.Version:
                        // Each case writes Values[0] under the key that DefineEquipSettings gave
                        // the setting, for example "Version".
                        esProcessInfo.EquipSettingsInfo[@"Version"] = responseData.Values[0];
                        break;

                    case (int)EquipSettingParamEnum.SerialNumber:
                        // Unlike the other settings, the serial number goes into TempData rather
                        // than into the EquipSettingsInfo indexer.
                        esProcessInfo.EquipSettingsInfo.TempData[@"SerialNumber"] = responseData.Values[0];
                        break;

                    case (int)EquipSettingParamEnum.Units1:
                        esProcessInfo.EquipSettingsInfo[@"UnitCode1"] = responseData.Values[0];
                        break;

                    case (int)EquipSettingParamEnum.ContractDay:
                        // The contract day response is stored under UnitCode2, which is the key
                        // DefineEquipSettings assigned to it.
                        esProcessInfo.EquipSettingsInfo[@"UnitCode2"] = responseData.Values[0];
                        break;
                    case (int)EquipSettingParamEnum.Units3:
                        // The scheme code is stored as returned; its meaning comes from the list
                        // defined for UnitCode3.
                        esProcessInfo.EquipSettingsInfo[@"UnitCode3"] = responseData.Values[0];
                        break;
                }
            }
        }

        /// <summary>
        /// Extracts the part of the stored Version string that matches "digits.digits Ver
        /// digits.digits", for example text such as "1.0 Ver 2.3" inside a longer string, passing 0
        /// as the third argument to StringHelper.RegexMatch.
        /// </summary>
        public override string OnGetSoftwareVersion(EquipSettingsInfo equipSettingsInfo)
        {
            return StringHelper.RegexMatch(equipSettingsInfo.Version, @"\d+\.\d+ Ver \d+\.\d+", 0);
        }
        /// <summary>
        /// Starts from Ok and can only add NoSettings, so the result is either Ok or Ok combined
        /// with NoSettings; checkReason does not affect the outcome.
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            var result = EquipSettingsCheckResultEnum.Ok;
            // Settings at indices 1 to 3 are checked for negative values; the loop stops at the
            // first one because a second hit would set the same flag again.
            for (int i = 1; i <= 3; i++)
                if (equipSettings[i] < 0)
                {
                    result |= EquipSettingsCheckResultEnum.NoSettings;
                    break;
                }
            // A contract day of 0 or 32 adds NoSettings; only 1 to 31 passes.
            if ((equipSettings[(int)EquipSettingsInfoIndexEnum.ContractDay] < 1) || (equipSettings[(int)EquipSettingsInfoIndexEnum.ContractDay] > 31))
            {
                result |= EquipSettingsCheckResultEnum.NoSettings;
            }

            return result;
        }

        /// <summary>
        /// Every table, whatever its type, reports its row time as the end of the interval.
        /// </summary>
        protected override TableRowTimeTypeEnum OnGetTableRowTimeType(TableInfo tableInfo)
        {
            return TableRowTimeTypeEnum.EndOfInterval;
        }
        /// <summary>
        /// Derives the contract start day from the stored ContractDay value, falling back to day 1
        /// when the value is missing, not an integer or out of range.
        /// </summary>
        protected override ContractTimeInfo OnGetContractTimeInfo(EquipSettingsInfo equipSettingsInfo)
        {
            // The default of 1 covers the null, unparsable and out-of-range cases.
            int date = 1, dateContract;
            string tempValue = GetMeasureParamValueFromEquipSettings(@"ContractDay", equipSettingsInfo);
            if (tempValue != null)
            {
                // Worked cases: a stored "5" gives date 6, "31" wraps to 1, and "0" or "abc"
                // leaves the default 1.
                if ((int.TryParse(tempValue, out dateContract)) && (dateContract >= 1) && (dateContract <= 31))
                    date = (dateContract == 31) ? 1 : dateContract + 1;
            }
            // The first argument is always 1 and the time offset is always zero; only the day
            // varies.
            return new ContractTimeInfo(1, date, TimeSpan.Zero);
        }
        /// <summary>
        /// Defines the individual bits of each event group by matching the group name with the
        /// names given in the constructor; a group whose name matches none of them gets no bit
        /// definitions.
        /// </summary>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            // Both dictionaries are keyed by Number, and ToDictionary throws on duplicate keys, so
            // system and channel numbers must stay unique; the lookups below expect system 1 and
            // channels 1 to 3 to exist.
            Dictionary<int, MeasureSystem> dictMeasureSystem = MeasureSystems.ToDictionary(it => it.Number);
            Dictionary<int, MeasureChannel> dictMeasureChannel = MeasureChannels.ToDictionary(it => it.Number);
            if (args.EquipEventGroup.Name == @"НС_апп")
            {
                // Bit 0 has a text only, with no common meaning; bit 12 is not defined in this
                // group.
                args.DefineEquipEvent(0, @"Сброс питания");
                args.DefineEquipEvent(1, @"Системный сброс")
                    .DefineMeaning(CommonEventTypeEnum.Failure_Equip);
                args.DefineEquipEvent(2, @"Отказ АЦП")
                    .DefineMeaning(CommonEventTypeEnum.Failure_Equip);
                args.DefineEquipEvent(3, @"Отказ RTC")
                    .DefineMeaning(CommonEventTypeEnum.Failure_Equip);
                args.DefineEquipEvent(4, @"Восстановление данных в EEPROM")
                    .DefineMeaning(CommonEventTypeEnum.Failure_Equip);
                args.DefineEquipEvent(5, @"Сбой данных в EEPROM")
                    .DefineMeaning(CommonEventTypeEnum.Failure_Equip);
                args.DefineEquipEvent(6, @"Восстановление данных в DATAFLASH")
                    .DefineMeaning(CommonEventTypeEnum.Failure_Equip);
                args.DefineEquipEvent(7, @"Сбой данных в DATAFLASH")
                    .DefineMeaning(CommonEventTypeEnum.Failure_Equip);
                args.DefineEquipEvent(8, @"Сбой данных во FLASH")
                    .DefineMeaning(CommonEventTypeEnum.Failure_Equip);
                args.DefineEquipEvent(9, @"Режим ""ПОВЕРКА""")
                    .DefineMeaning(CommonEventTypeEnum.OutOfWorkMode_Equip);
                args.DefineEquipEvent(10, @"Режим ""НАСТРОЙКА""")
                    .DefineMeaning(CommonEventTypeEnum.OutOfWorkMode_Equip);
                args.DefineEquipEvent(11, @"Режим ""КАЛИБРОВКА""")
                    .DefineMeaning(CommonEventTypeEnum.OutOfWorkMode_Equip);
                args.DefineEquipEvent(13, @"Отсутствие питания")
                    .DefineMeaning(CommonEventTypeEnum.Shutdown_Equip);
            }
            else
            if (args.EquipEventGroup.Name == @"Кан_НС")
            {
                // Flow sensor bits 0 to 2 map to channels 1 to 3 in order, and the range bits 3 to
                // 8 follow the same channel pattern.
                args.DefineEquipEvent(0, @"Отказ ПР1")
                    .DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, dictMeasureChannel[1]);
                args.DefineEquipEvent(1, @"Отказ ПР2")
                    .DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, dictMeasureChannel[2]);
                args.DefineEquipEvent(2, @"Отказ ПР3")
                    .DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, dictMeasureChannel[3]);
                args.DefineEquipEvent(3, @"g1 > g_вп1")
                    .DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, dictMeasureChannel[1]);
                args.DefineEquipEvent(4, @"g2 > g_вп2")
                    .DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, dictMeasureChannel[2]);
                args.DefineEquipEvent(5, @"g3 > g_вп3")
                    .DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, dictMeasureChannel[3]);
                args.DefineEquipEvent(6, @"g_мин1< g1< g_нп1")
                    .DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, dictMeasureChannel[1]);
                args.DefineEquipEvent(7, @"g_мин2< g2< g_нп2")
                    .DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, dictMeasureChannel[2]);
                args.DefineEquipEvent(8, @"g_мин3< g3< g_нп3")
                    .DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, dictMeasureChannel[3]);
                // Bits 9 to 11 get text only and no common meaning, so nothing is tied to a
                // channel for them.
                args.DefineEquipEvent(9, @"g1< g_мин1");
                args.DefineEquipEvent(10, @"g2< g_мин2");
                args.DefineEquipEvent(11, @"g3< g_мин3");
                // Temperature and pressure bits refer only to channels 1 and 2, because only those
                // channels define temperature and pressure parameters.
                args.DefineEquipEvent(12, @"Отказ ПT1")
                    .DefineMeaning(CommonEventTypeEnum.Failure_TemperatureSensor, dictMeasureChannel[1]);
                args.DefineEquipEvent(13, @"Отказ ПT2")
                    .DefineMeaning(CommonEventTypeEnum.Failure_TemperatureSensor, dictMeasureChannel[2]);
                args.DefineEquipEvent(14, @"t1 > t_вп1, t1 < t_нп1")
                    .DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature, dictMeasureChannel[1]);
                args.DefineEquipEvent(15, @"t2 > t_вп2, t2 < t_нп2")
                    .DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature, dictMeasureChannel[2]);
                args.DefineEquipEvent(16, @"Отказ ПД1")
                    .DefineMeaning(CommonEventTypeEnum.Failure_PressureSensor, dictMeasureChannel[1]);
                args.DefineEquipEvent(17, @"Отказ ПД2")
                    .DefineMeaning(CommonEventTypeEnum.Failure_PressureSensor, dictMeasureChannel[2]);
                args.DefineEquipEvent(18, @"P1 > P_вп1, Р1 < Р_нп1")
                    .DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Pressure, dictMeasureChannel[1]);
                args.DefineEquipEvent(19, @"P2 > P_вп2, Р2 < Р_нп2")
                    .DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Pressure, dictMeasureChannel[2]);
            }
            else
            if (args.EquipEventGroup.Name == @"НС_ТС")
            {
                // In НС_ТС most bits are text only; only bits 4, 6, 13 and 15 get a common
                // meaning.
                args.DefineEquipEvent(0, @"Внешнее событие");
                args.DefineEquipEvent(1, @"t1<tхв");
                args.DefineEquipEvent(2, @"t2<tхв");
                args.DefineEquipEvent(3, @"dt1<0");
                // This meaning is attached without any channel or system, unlike the other mapped
                // bits in this group.
                args.DefineEquipEvent(4, @"dt1<dt_нп")
                    .DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_DifferenceOfTemperatures_Lo);
                args.DefineEquipEvent(5, @"g1*Kпр>g2>g1");
                // This bit is tied to two channels at once, channel 1 and channel 2; the
                // neighbouring flow comparisons (bits 5, 7 and 8) get no meaning.
                args.DefineEquipEvent(6, @"g2>g1*Kпр")
                    .DefineMeaning(CommonEventTypeEnum.ReverseMoreDirect_ExpenseWeight, dictMeasureChannel[1], dictMeasureChannel[2]);
                args.DefineEquipEvent(7, @"g2*Kпр>g1>g2");
                args.DefineEquipEvent(8, @"g1>g2*Kпр");
                args.DefineEquipEvent(9, @"Событие 1");
                args.DefineEquipEvent(10, @"Событие 2");
                args.DefineEquipEvent(11, @"Событие 3");
                // Bit 13 stops channel 3 and bit 15 stops measuring system 1; bit 12 is not
                // defined here either.
                args.DefineEquipEvent(13, @"Останов V3")
                    .DefineMeaning(CommonEventTypeEnum.Stop_Channel, dictMeasureChannel[3]);
                args.DefineEquipEvent(14, @"W= Wдог");
                args.DefineEquipEvent(15, @"Останов ТС")
                    .DefineMeaning(CommonEventTypeEnum.Stop_System, dictMeasureSystem[1]);
            }
            else
            if (args.EquipEventGroup.Name == @"Флаги_вн_событий")
            {
                // External event flags define bits 0 to 5 with text only; this matches the
                // single-byte size that OnDefineTable gives this field.
                args.DefineEquipEvent(0, @"Сигнал на входе DIN1");
                args.DefineEquipEvent(1, @"Сигнал на входе DIN2");
                args.DefineEquipEvent(2, @"Сигнал на входе DIN3");
                args.DefineEquipEvent(3, @"Сигнал на входе DIN4");
                args.DefineEquipEvent(4, @"Летний период");
                args.DefineEquipEvent(5, @"Зимний период");
            }
        }

        /// <summary>
        /// Chooses the unit for thermal-energy fields from the Units1 setting; every other field,
        /// and any other Units1 code, falls back to the base class.
        /// </summary>
        public override TableFieldSettings GetTableFieldSettings(TableFieldInfo tableField, EquipSettingsInfo equipSettings)
        {
            // The null check on Settings comes first so that fields without settings never reach
            // MeasureUnitGroup; Q and Q_итог are the fields here declared with the ThermalEnergy
            // group.
            if ((tableField.Settings != null) && (tableField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.ThermalEnergy))
            {
                switch (equipSettings.Units1)
                {
                    case 0:
                        return new TableFieldSettings(MeasureUnitTypeEnum.GigaCalorie);
                    case 1:
                        return new TableFieldSettings(MeasureUnitTypeEnum.GigaJoule);
                    // Codes other than 0 and 1 leave the switch and reach the base call below.
                    default:
                        break;
                }
            }
            return base.GetTableFieldSettings(tableField, equipSettings);
        }

        /// <summary>
        /// Builds the field layout for one archive table, using its ParamId to pick offsets and
        /// sizes into the raw device record; every offset is paired with a byte size, and fields
        /// are packed back to back.
        /// </summary>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            // Event archives take this branch and return early, so they never get the time-keyed
            // fields below.
            if ((args.Table.ParamId == LogArchive) || (args.Table.ParamId == NsArchive))
            {
                args.Fields.Add(new TableFieldInfo(@"Index", TableFieldDataType.Int32));
                // Index and time come first; the device value fields in event records start at
                // byte 6.
                args.Fields.Add(new TableFieldInfo(@"Время", new TableFieldDataType(typeof(DateTime))));

                if (args.Table.ParamId == NsArchive)
                {
                    // Ns record: UInt16 at bytes 6-7, UInt32 at 8-11, UInt32 at 12-15.
                    args.Fields.Add(new TableFieldInfo(@"Тип_НС", TableFieldDataType.UInt16, new RealDeviceDataType(typeof(UInt16), 2, 6)));
                    args.Fields.Add(new TableFieldInfo(@"Установленные_НС", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(UInt32), 4, 8)));
                    args.Fields.Add(new TableFieldInfo(@"Снятые_НС", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(UInt32), 4, 12)));
                }
                else
                {
                    // Log record uses the same offsets as the Ns record, but with signed Int32 old
                    // and new values.
                    args.Fields.Add(new TableFieldInfo(@"Индекс_и_тип_параметра", TableFieldDataType.UInt16, new RealDeviceDataType(typeof(UInt16), 2, 6)));
                    args.Fields.Add(new TableFieldInfo(@"Старое_значение", TableFieldDataType.Int32, new RealDeviceDataType(typeof(Int32), 4, 8)));
                    args.Fields.Add(new TableFieldInfo(@"Новое_значение", TableFieldDataType.Int32, new RealDeviceDataType(typeof(Int32), 4, 12)));
                }
                // Returning here keeps the event archives from also receiving the Time field and
                // the value fields.
                return;
            }

            // Every time-keyed table gets Time, including the Total tables, which otherwise take
            // only the delta block further down.
            args.Fields.Add(new TableFieldInfo(@"Time", new TableFieldDataType(typeof(DateTime))));

            // Per-interval values for the hourly, daily, monthly and summary tables; each offset
            // is written as hourly ? x : x + 2.
            if
            (
                (args.Table.ParamId == HourlyArchive)
                || (args.Table.ParamId == DailyArchive)
                || (args.Table.ParamId == MonthlyArchive)
                || (args.Table.ParamId == SummaryDailyArchive)
                || (args.Table.ParamId == SummaryMonthlyArchive)
            )
            {
                // Q is a 4-byte float at byte 13 in hourly records and at byte 15 otherwise; the
                // two-byte shift comes from the wider Tвкл and Tвыкл counters in non-hourly
                // records.
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams[@"Q"], @"Q", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, args.Table.ParamId == HourlyArchive ? 13 : 15)));

                // G1, G2, V1, V2 and V3 follow Q as consecutive 4-byte floats: hourly 17, 21, 25,
                // 29 and 33, ending at byte 36.
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams[@"G1"], @"G1", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, args.Table.ParamId == HourlyArchive ? 17 : 19)));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams[@"G2"], @"G2", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, args.Table.ParamId == HourlyArchive ? 21 : 23)));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams[@"V1"], @"V1", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, args.Table.ParamId == HourlyArchive ? 25 : 27)));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams[@"V2"], @"V2", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, args.Table.ParamId == HourlyArchive ? 29 : 31)));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams[@"V3"], @"V3", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, args.Table.ParamId == HourlyArchive ? 33 : 35)));

                // Temperatures are signed Int16 values divided by 100, so a raw 2153 becomes 21.53
                // °C and negative values are possible; t1 to t2ср_взв occupy hourly bytes 37 to
                // 44.
                args.Fields.Add(new TableFieldInfo(MeasureParams[@"t1"], @"t1", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100d), TableFieldDataType.Double, new RealDeviceDataType(typeof(Int16), 2, args.Table.ParamId == HourlyArchive ? 37 : 39)));
                args.Fields.Add(new TableFieldInfo(MeasureParams[@"t2"], @"t2", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100d), TableFieldDataType.Double, new RealDeviceDataType(typeof(Int16), 2, args.Table.ParamId == HourlyArchive ? 39 : 41)));
                args.Fields.Add(new TableFieldInfo(MeasureParams[@"t1ср_взв"], @"t1ср_взв", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100d), TableFieldDataType.Double, new RealDeviceDataType(typeof(Int16), 2, args.Table.ParamId == HourlyArchive ? 41 : 43)));
                args.Fields.Add(new TableFieldInfo(MeasureParams[@"t2ср_взв"], @"t2ср_взв", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100d), TableFieldDataType.Double, new RealDeviceDataType(typeof(Int16), 2, args.Table.ParamId == HourlyArchive ? 43 : 45)));

                // P1 and P2 are unsigned UInt16 values divided by the base constant
                // ZeroValue_1_000, at hourly bytes 45-46 and 47-48.
                args.Fields.Add(new TableFieldInfo(MeasureParams[@"P1"], @"P1", MeasureUnitTypeEnum.KiloGramForceSquareCentimeter, new ConvertInfo(ConvertTypeEnum.Divide, ZeroValue_1_000), TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, args.Table.ParamId == HourlyArchive ? 45 : 47)));
                args.Fields.Add(new TableFieldInfo(MeasureParams[@"P2"], @"P2", MeasureUnitTypeEnum.KiloGramForceSquareCentimeter, new ConvertInfo(ConvertTypeEnum.Divide, ZeroValue_1_000), TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, args.Table.ParamId == HourlyArchive ? 47 : 49)));

                // tхв sits right after the two minute counters: 4 + 1 + 1 = 6 in hourly records
                // and 4 + 2 + 2 = 8 in the others.
                args.Fields.Add(new TableFieldInfo(MeasureParams[@"tхв"], @"tхв", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100d), TableFieldDataType.Double, new RealDeviceDataType(typeof(Int16), 2, args.Table.ParamId == HourlyArchive ? 6 : 8)));

                // Pхв is read as a signed Int16, unlike the unsigned P1 and P2, and uses the same
                // divisor.
                args.Fields.Add(new TableFieldInfo(MeasureParams[@"Pхв"], @"Pхв", MeasureUnitTypeEnum.KiloGramForceSquareCentimeter, new ConvertInfo(ConvertTypeEnum.Divide, ZeroValue_1_000), TableFieldDataType.Double, new RealDeviceDataType(typeof(Int16), 2, args.Table.ParamId == HourlyArchive ? 8 : 10)));

                // Hourly counters are single bytes at 4 and 5; the others are UInt16 at 4 and 6.
                // This width difference is the source of the two-byte shift in every later offset
                // of this block.
                if (args.Table.ParamId == HourlyArchive)
                {
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams[@"Tвкл"], @"Tвкл", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(byte), 1, 4)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams[@"Tвыкл"], @"Tвыкл", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(byte), 1, 5)));
                }
                else
                {
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams[@"Tвкл"], @"Tвкл", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 4)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams[@"Tвыкл"], @"Tвыкл", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 6)));
                }

                // Hourly event and working-time counters are single bytes at 56 to 60, directly
                // after НС_ТС at 54-55.
                if (args.Table.ParamId == HourlyArchive)
                {
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams[@"Tсоб_1"], @"Tсоб_1", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(byte), 1, 56)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams[@"Tсоб_2"], @"Tсоб_2", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(byte), 1, 57)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams[@"Tсоб_3"], @"Tсоб_3", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(byte), 1, 58)));

                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams[@"Tраб_ТС"], @"Tраб_ТС", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(byte), 1, 59)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams[@"Tраб_V3"], @"Tраб_V3", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(byte), 1, 60)));
                }

                // Daily, monthly and summary records store these counters as UInt16 at 58 to 66;
                // the Total tables are left out because they never enter this block.
                if ((args.Table.ParamId == DailyArchive) || (args.Table.ParamId == MonthlyArchive) || (args.Table.ParamId == SummaryDailyArchive) || (args.Table.ParamId == SummaryMonthlyArchive))
                {
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams[@"Tсоб_1"], @"Tсоб_1", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 58)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams[@"Tсоб_2"], @"Tсоб_2", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 60)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams[@"Tсоб_3"], @"Tсоб_3", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 62)));

                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams[@"Tраб_ТС"], @"Tраб_ТС", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 64)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams[@"Tраб_V3"], @"Tраб_V3", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 66)));
                }
                // Схема is one byte at 49 (hourly) or 51, between P2 and Кан_НС.
                args.Fields.Add(new TableFieldInfo(MeasureParams[@"Схема"], @"Схема", TableFieldDataType.Byte, new RealDeviceDataType(typeof(byte), 1, args.Table.ParamId == HourlyArchive ? 49 : 51)));

                // Status words are registered as event pairs, not plain fields; in hourly records
                // НС_апп takes 10-11, the flags byte 12, Кан_НС the UInt32 at 50-53 and НС_ТС
                // 54-55.
                args.DefineEventPair(new TableFieldInfo(MeasureParams[@"НС_апп"], @"НС_апп", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(UInt16), 2, args.Table.ParamId == HourlyArchive ? 10 : 12)));
                args.DefineEventPair(new TableFieldInfo(MeasureParams[@"Флаги_вн_событий"], @"Флаги_вн_событий", TableFieldDataType.Byte, new RealDeviceDataType(typeof(byte), 1, args.Table.ParamId == HourlyArchive ? 12 : 14)));
                args.DefineEventPair(new TableFieldInfo(MeasureParams[@"Кан_НС"], @"Кан_НС", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(UInt32), 4, args.Table.ParamId == HourlyArchive ? 50 : 52)));
                args.DefineEventPair(new TableFieldInfo(MeasureParams[@"НС_ТС"], @"НС_ТС", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(UInt16), 2, args.Table.ParamId == HourlyArchive ? 54 : 56)));
            }

            // Running totals for the Total and Summary tables. The _итог names keep these fields
            // distinct from the interval fields that Summary tables also get for the same
            // parameters; offsets run from 72 to 120 in steps of 4.
            if ((args.Table.ParamId == TotalDailyArchive) || (args.Table.ParamId == TotalMonthlyArchive) || (args.Table.ParamId == SummaryDailyArchive) || (args.Table.ParamId == SummaryMonthlyArchive))
            {
                // Minute totals are UInt32 values passed with ZeroValue_UInt32, while the float
                // totals below pass 200000000.0 as the second DefineMakeDelta argument.
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams[@"Tвкл"], @"Tвкл_итог", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 72)), ZeroValue_UInt32);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams[@"Tвыкл"], @"Tвыкл_итог", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 76)), ZeroValue_UInt32);

                // Q_итог keeps the ThermalEnergy unit group, so GetTableFieldSettings also applies
                // the Units1 choice to it.
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams[@"Q"], @"Q_итог", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 80)), 200000000.0d);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams[@"G1"], @"G1_итог", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 84)), 200000000.0d);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams[@"G2"], @"G2_итог", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 88)), 200000000.0d);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams[@"V1"], @"V1_итог", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 92)), 200000000.0d);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams[@"V2"], @"V2_итог", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 96)), 200000000.0d);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams[@"V3"], @"V3_итог", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 100)), 200000000.0d);

                // Event-time totals take bytes 104 to 115, one UInt32 each, following V3_итог at
                // 100.
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams[@"Tсоб_1"], @"Tсоб_1_итог", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 104)), ZeroValue_UInt32);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams[@"Tсоб_2"], @"Tсоб_2_итог", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 108)), ZeroValue_UInt32);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams[@"Tсоб_3"], @"Tсоб_3_итог", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 112)), ZeroValue_UInt32);

                // The working-time totals close the record layout at bytes 116-119 and 120-123.
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams[@"Tраб_ТС"], @"Tраб_ТС_итог", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 116)), ZeroValue_UInt32);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams[@"Tраб_V3"], @"Tраб_V3_итог", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 120)), ZeroValue_UInt32);
            }
        }
        #endregion Helpers

    }
}
