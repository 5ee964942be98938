/*
 * Describes one Modbus metering device type to the shared framework. The constructor registers, in
 * order, the clock and contract-day parameters, the settings, three status words with their event
 * groups, a measurement system, four numbered channels with volume, pressure and working-time
 * parameters, and nine archive tables. Later overrides read that state back by name or number.
 * OnGetEquipEvents uses MeasureParams names and channels 1–4, and OnDefineTable uses parameter
 * names and table ids. Setting responses are copied into EquipSettingsInfo, which the version
 * check, the settings check and the contract-time calculation then read.
 */
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data {
    /// <summary>
    /// Класс, описывающий КСР-БИ-03
    /// </summary>
    public sealed class EquipTypeInfo_KSR_BI_03 : EquipTypeInfoModbus {
        /// <summary>
        /// Parameter ids of the nine archive tables. Each is passed to DefineTable in the
        /// constructor and matched again in OnDefineTable, so a changed value must match in both
        /// places. HourlyArchive through SummaryMonthlyArchive run consecutively from 152254 to
        /// 152260, followed by LogArchive and NsArchive.
        /// </summary>
        const int HourlyArchive = 152254;
        const int DailyArchive = 152255;
        const int MonthlyArchive = 152256;
        const int TotalDailyArchive = 152257;
        const int TotalMonthlyArchive = 152258;
        const int SummaryDailyArchive = 152259;
        const int SummaryMonthlyArchive = 152260;
        const int LogArchive = 152261;
        const int NsArchive = 152262;

        /// <summary>
        /// Parameters are defined before anything looks them up through MeasureParams. For example,
        /// the event group on the line after each status word takes the word just defined, so
        /// moving a DefineMeasureParam below its use breaks the lookup.
        /// </summary>
        internal EquipTypeInfo_KSR_BI_03(EquipTypeInfoSettings settings)
            : base(settings) {

            // Both flags are ORed into one value, so the type offers current parameters and
            // archives together.
            Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;

            // Limits the schemes this device can be placed in to five system kinds. The channels
            // below accept a matching set of channel kinds.
            SchemeSystemType = SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.Pressure |
                               SchemeSystemTypeEnum.STV;
            // время в приборе
            DefineMeasureParam(new MeasureParam("Time", 152090, CommonParamEnum.DateTime));
            // контрактный день
            DefineMeasureParam(new MeasureParam("ContractDay", 152146, CommonParamEnum.ContractDay));
            // настройки отдельно
            DefineEquipSettings();
            // The name given here is the key used three ways: MeasureParams lookup, the event
            // group name tested in OnGetEquipEvents, and the archive event-pair field in
            // OnDefineTable. All three spellings must stay identical.
            DefineMeasureParam(new MeasureParam("НС_апп", 152008, true, StatusWordFormatEnum.Binary, 
                CommonParamEnum.StatusWord));
            // The group is defined with BitNumberStyleEnum.BitNumber, and OnGetEquipEvents fills
            // it with bit numbers 0–12.
            DefineEquipEventGroup(MeasureParams["НС_апп"], new EquipEventGroup("НС_апп", BitNumberStyleEnum.BitNumber));
            DefineMeasureParam(new MeasureParam("Флаги_вн_событий", 152009, true, StatusWordFormatEnum.Binary, 
                CommonParamEnum.StatusWord));
            // Bits 0–5 of this word are filled in by the "Флаги_вн_событий" branch of
            // OnGetEquipEvents.
            DefineEquipEventGroup(MeasureParams["Флаги_вн_событий"], new EquipEventGroup("Флаги_вн_событий", BitNumberStyleEnum.BitNumber));

            // Measurement system number 1. Of the three status words, only "НС" is attached to it.
            // "НС_апп" and "Флаги_вн_событий" are defined without a system.
            var ms = new MeasureSystem(1, "ИС");
            DefineMeasureSystem(ms);
            DefineMeasureParam(new MeasureParam(ms, "НС", 152023, true, StatusWordFormatEnum.Binary, 
                CommonParamEnum.StatusWord));
            // This group receives 32 bit definitions, 0–31, in OnGetEquipEvents, matching the
            // 4-byte uint the archives read for "НС".
            DefineEquipEventGroup(MeasureParams["НС"], new EquipEventGroup("НС", BitNumberStyleEnum.BitNumber));
            // These two counters are defined without a system or channel. The archives read them
            // per interval as Tвкл/Tвыкл and as running totals as Tвкл_итог/Tвыкл_итог.
            DefineMeasureParam(new MeasureParam("Tвкл", 152006, CommonParamGroupEnum.TimeWork));
            DefineMeasureParam(new MeasureParam("Tвыкл", 152007, CommonParamEnum.TimeIdlePowerLack));

            // The four Tсоб counters use consecutive ids 152032–152035. They belong to the system
            // rather than to a channel, even though they are numbered like the channels.
            DefineMeasureParam(new MeasureParam(ms, "Tсоб_1", 152032));
            DefineMeasureParam(new MeasureParam(ms, "Tсоб_2", 152033));
            DefineMeasureParam(new MeasureParam(ms, "Tсоб_3", 152034));
            DefineMeasureParam(new MeasureParam(ms, "Tсоб_4", 152035));
            // Va and Vb belong to the system and share the VolumeConsumed group. The archives
            // carry them next to V1–V4.
            DefineMeasureParam(new MeasureParam(ms, "Va", 152015, CommonParamGroupEnum.VolumeConsumed));
            DefineMeasureParam(new MeasureParam(ms, "Vb", 152016, CommonParamGroupEnum.VolumeConsumed));

            // Id tables indexed by channel number minus one: arr1 holds volumes, arr2 pressures
            // and arr3 channel working times. For channel 3 the loop takes arr1[2]=152013 for V3,
            // arr2[2]=152026 for P3 and arr3[2]=152030 for Tраб_3.
            var arr1 = new[] { 152011, 152012, 152013, 152014 };
            var arr2 = new[] { 152024, 152025, 152026, 152027 };
            var arr3 = new[] { 152028, 152029, 152030, 152031 };

            // All four channels go into one group. Their numbers 1–4 are the keys OnGetEquipEvents
            // uses through MCByNum, so renumbering them breaks those event meanings.
            var mcg = new MeasureChannelGroup();
            DefineMeasureChannelGroup(mcg);
            // The loop bound 4 must stay equal to the length of arr1, arr2 and arr3, since each is
            // indexed with i - 1.
            for (int i = 1; i <= 4; i++) {
                var mc = new MeasureChannel(mcg, i, $"Канал {i}", null, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out,
                                            SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV, SchemeChannelTypeEnum.Refill,
                                            SchemeChannelTypeEnum.Pressure);
                // The channel is defined before its parameters, which take it as their owner.
                DefineMeasureChannel(mc);
                // The names are built as V1–V4, P1–P4 and Tраб_1–Tраб_4. OnDefineTable looks up
                // exactly these strings.
                DefineMeasureParam(new MeasureParam(mc, $"V{i}", arr1[i - 1], CommonParamEnum.Volume));
                DefineMeasureParam(new MeasureParam(mc, $"P{i}", arr2[i - 1], CommonParamEnum.Pressure));
                DefineMeasureParam(new MeasureParam(mc, $"Tраб_{i}", arr3[i - 1], CommonParamEnum.TimeWorkChannel));
            }

            // Hourly, daily and monthly tables use sizes 1488 = 62×24, 730 = 2×365 and 48 = 4×12.
            // The boolean is true only for the hourly and the two summary tables.
            DefineTable(new TableInfo(HourlyArchive, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1488));
            DefineTable(new TableInfo(DailyArchive, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 730));
            DefineTable(new TableInfo(MonthlyArchive, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 48));
            DefineTable(new TableInfo(TotalDailyArchive, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 730));
            DefineTable(new TableInfo(TotalMonthlyArchive, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 48));
            DefineTable(new TableInfo(SummaryDailyArchive, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 730));
            DefineTable(new TableInfo(SummaryMonthlyArchive, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 48));
            // The two event tables are keyed by index instead of time, have no archive period, and
            // use size 3000. NsArchive is registered before LogArchive, although its id is the
            // higher one.
            DefineTable(new TableInfo(NsArchive, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 3000));
            DefineTable(new TableInfo(LogArchive, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 3000));
        }

        /// <summary>
        /// Настройки
        /// </summary>
        void DefineEquipSettings() {
            // ReadOnly is set on the object DefineSettings returns, so only the version setting is
            // marked read-only. The version is read as a string.
            DefineSettings(new EquipSettingParam(152000, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора",
                                                 EquipSettingParamValueTypeEnum.String)).ReadOnly = true;
            // The serial number passes no value type, unlike the other two settings.
            DefineSettings(new EquipSettingParam(152001, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));
            // Uses the same id, 152146, as the ContractDay measure parameter, but stores the value
            // under the key "UnitCode1".
            DefineSettings(new EquipSettingParam(152146, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Контрактный день",
                                                 EquipSettingParamValueTypeEnum.String));
        }

        /// <summary>
        /// Обрабатывает ответы на запросы настроек
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses) {
            // Each response is parsed on its own and routed by ParamId. Ids other than the three
            // settings are skipped silently, and only the first parsed value of each response is
            // kept.
            foreach (var resp in responses) {
                var rd = ResponseData.Parse(resp);
                switch (resp.ParamId) {
                    case 152000: {
                            esProcessInfo.EquipSettingsInfo["Version"] = rd.Values[0];
                            break;
                        }
                    case 152001: {
                            // The serial number goes into TempData, while Version and UnitCode1 go
                            // through the main EquipSettingsInfo indexer.
                            esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = rd.Values[0];
                            break;
                        }
                    case 152146: {
                            esProcessInfo.EquipSettingsInfo["UnitCode1"] = rd.Values[0];
                            break;
                        }
                }
            }
        }

        public override string OnGetSoftwareVersion(EquipSettingsInfo equipSettingsInfo) {
            // Pulls out only the part of the version string shaped like "1.2 Ver 3.4": two
            // dot-separated numbers on each side of " Ver ". Any surrounding text is dropped.
            return StringHelper.RegexMatch(equipSettingsInfo.Version, @"\d+\.\d+ Ver \d+\.\d+");
        }
        
        /// <summary>
        /// Only one version group exists. Null or whitespace gives -1. A string containing "BI03"
        /// gives 0, and anything else gives -1. String.Contains is case-sensitive here, so "bi03"
        /// does not match.
        /// </summary>
        protected override int OnGetVersionGroup(string version) {
            if (StringHelper.IsNullOrWhiteSpace(version)) {
                return -1;
            }
            if (version.Contains("BI03")) {
                return 0;
            }
            return -1;
        }

        /// <summary>
        /// Problems are ORed into one result starting from Ok, so a settings set can carry
        /// NoVersion and NoSettings together.
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason) {
            var result = EquipSettingsCheckResultEnum.Ok;
            // Reuses the group rule above: a version without "BI03", or an empty one, sets
            // NoVersion.
            if (OnGetVersionGroup(equipSettings.Version) == -1) {
                result |= EquipSettingsCheckResultEnum.NoVersion;
            }
            // The value at index 1 must lie in 1–31 inclusive. For example, 0 or 32 adds
            // NoSettings, while 1 and 31 pass.
            if (equipSettings[1] < 1 || equipSettings[1] > 31) {
                result |= EquipSettingsCheckResultEnum.NoSettings;
            }
            return result;

        }

        /// <summary>
        /// Every table, including the two index-keyed event tables, reports row times as the end of
        /// the interval.
        /// </summary>
        protected override TableRowTimeTypeEnum OnGetTableRowTimeType(TableInfo tableInfo) {
            return TableRowTimeTypeEnum.EndOfInterval;
        }

        /// <summary>
        /// Reads the device's contract day and moves it one day forward for the returned
        /// ContractTimeInfo. A missing, non-numeric or out-of-range value keeps the default of 1.
        /// </summary>
        protected override ContractTimeInfo OnGetContractTimeInfo(EquipSettingsInfo equipSettingsInfo) {
            int ModbusContractDay = 1;
            var str = GetMeasureParamValueFromEquipSettings("ContractDay", equipSettingsInfo);
            if (str != null) {
                if (int.TryParse(str, out var day)) {
                    if (day >= 1 && day <= 31) {
                        // Adds one day and wraps 31 round to 1. For example, 5 gives 6, 30 gives
                        // 31 and 31 gives 1.
                        ModbusContractDay = day == 31 ? 1 : (day + 1);  
                    }
                }
            }

            // The day computed above is the second argument, and the time of day is passed as
            // TimeSpan.Zero.
            var cti = new ContractTimeInfo(1, ModbusContractDay, System.TimeSpan.Zero);
            return cti;
        }

        /// <summary>
        /// Определяет события для группы событий
        /// </summary>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args) {
            // Maps channel number to channel for the "НС" branch. ToDictionary throws on duplicate
            // numbers, and MCByNum[k] throws if channel k was never defined, so channels 1–4 must
            // exist exactly once. The dictionary is built on every call, even for groups that do
            // not use it.
            var MCByNum = MeasureChannels.ToDictionary(it => it.Number);
            // Each group branch returns after defining its bits. A group name not matched by any
            // branch gets no events.
            if (args.EquipEventGroup.Name == "НС_апп") {
                // Bit 0 has no meaning attached, so it is listed as an event but not classed. Bits
                // 1–8 are device failures, bits 9–11 are non-working modes and bit 12 is shutdown.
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
                args.DefineEquipEvent(12, "Отсутствие питания").DefineMeaning(CommonEventTypeEnum.Shutdown_Equip);
                return;
            }
            if (args.EquipEventGroup.Name == "Флаги_вн_событий") {
                // Bits 0–5 map to the six discrete inputs DIN1–DIN6. None of them gets a
                // DefineMeaning.
                args.DefineEquipEvent(0, "Сигнал на входе DIN1");
                args.DefineEquipEvent(1, "Сигнал на входе DIN2");
                args.DefineEquipEvent(2, "Сигнал на входе DIN3");
                args.DefineEquipEvent(3, "Сигнал на входе DIN4");
                args.DefineEquipEvent(4, "Сигнал на входе DIN5");
                args.DefineEquipEvent(5, "Сигнал на входе DIN6");
                return;
            }
            if (args.EquipEventGroup.Name == "НС") {
                // Bits come in blocks of four, one per channel, with bit k of a block tied to
                // channel k+1 through MCByNum. Sensor failure, high flow, low flow, the unclassed
                // below-minimum flags, external events, pressure range, plain events and channel
                // stop follow in that order.
                args.DefineEquipEvent(0, "Отказ ПР1").DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, MCByNum[1]);
                args.DefineEquipEvent(1, "Отказ ПР2").DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, MCByNum[2]);
                args.DefineEquipEvent(2, "Отказ ПР3").DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, MCByNum[3]);
                args.DefineEquipEvent(3, "Отказ ПР4").DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, MCByNum[4]);
                args.DefineEquipEvent(4, "g1 > g_вп1").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, MCByNum[1]);
                args.DefineEquipEvent(5, "g2 > g_вп2").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, MCByNum[2]);
                args.DefineEquipEvent(6, "g3 > g_вп3").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, MCByNum[3]);
                args.DefineEquipEvent(7, "g4 > g_вп4").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, MCByNum[4]);
                args.DefineEquipEvent(8, "g_мин1 < g1 < g_нп1").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, MCByNum[1]);
                args.DefineEquipEvent(9, "g_мин2 < g2 < g_нп2").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, MCByNum[2]);
                args.DefineEquipEvent(10, "g_мин3 < g3 < g_нп3").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, MCByNum[3]);
                args.DefineEquipEvent(11, "g_мин4 < g4 < g_нп4").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, MCByNum[4]);
                // Bits 12–19 and 24–27 are named but carry no meaning, so only their names appear.
                args.DefineEquipEvent(12, "g1 < g_мин1");
                args.DefineEquipEvent(13, "g2 < g_мин2");
                args.DefineEquipEvent(14, "g3 < g_мин3");
                args.DefineEquipEvent(15, "g4 < g_мин4");
                args.DefineEquipEvent(16, "Внешнее событие 1");
                args.DefineEquipEvent(17, "Внешнее событие 2");
                args.DefineEquipEvent(18, "Внешнее событие 3");
                args.DefineEquipEvent(19, "Внешнее событие 4");
                args.DefineEquipEvent(20, "P1 > P_вп1, Р1 < Р_нп1").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Pressure, MCByNum[1]);
                args.DefineEquipEvent(21, "P2 > P_вп2, Р2 < Р_нп2").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Pressure, MCByNum[2]);
                args.DefineEquipEvent(22, "P3 > P_вп3, Р3 < Р_нп3").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Pressure, MCByNum[3]);
                args.DefineEquipEvent(23, "P4 > P_вп4, Р4 < Р_нп4").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Pressure, MCByNum[4]);
                args.DefineEquipEvent(24, "Событие 1");
                args.DefineEquipEvent(25, "Событие 2");
                args.DefineEquipEvent(26, "Событие 3");
                args.DefineEquipEvent(27, "Событие 4");
                args.DefineEquipEvent(28, "Останов V1").DefineMeaning(CommonEventTypeEnum.Stop_Channel, MCByNum[1]);
                args.DefineEquipEvent(29, "Останов V2").DefineMeaning(CommonEventTypeEnum.Stop_Channel, MCByNum[2]);
                args.DefineEquipEvent(30, "Останов V3").DefineMeaning(CommonEventTypeEnum.Stop_Channel, MCByNum[3]);
                args.DefineEquipEvent(31, "Останов V4").DefineMeaning(CommonEventTypeEnum.Stop_Channel, MCByNum[4]);
            }
        }
        
        /// <summary>
        /// Builds the field layout for one table. The RealDeviceDataType arguments give a device
        /// type, its byte size (1, 2 or 4), and a position that steps by those sizes within the
        /// record. The log and NS tables are handled first and return early.
        /// </summary>
        internal override void OnDefineTable(DefineTableEventArgs args) {
            if (args.Table.ParamId == LogArchive ||
                args.Table.ParamId == NsArchive) {
                // Both index tables share Index and Время, which have no device position. The
                // three device fields after them sit at 6, 8 and 12, 2 + 4 + 4 bytes.
                args.Fields.Add(new TableFieldInfo("Index", TableFieldDataType.Int32));
                args.Fields.Add(new TableFieldInfo("Время", new TableFieldDataType(typeof(System.DateTime))));
                if (args.Table.ParamId == NsArchive) {
                    // Both NS state words are read as uint, one for flags set and one for flags
                    // cleared.
                    args.Fields.Add(new TableFieldInfo("Тип_НС", TableFieldDataType.UInt16, new RealDeviceDataType(typeof(ushort), 2, 6)));
                    args.Fields.Add(new TableFieldInfo("Установленные_НС", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(uint), 4, 8)));
                    args.Fields.Add(new TableFieldInfo("Снятые_НС", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(uint), 4, 12)));
                } else {
                    // The log table keeps old and new values as signed ints at the same positions
                    // the NS table uses for its state words.
                    args.Fields.Add(new TableFieldInfo("Индекс_и_тип_параметра", TableFieldDataType.UInt16, new RealDeviceDataType(typeof(ushort), 2, 6)));
                    args.Fields.Add(new TableFieldInfo("Старое_значение", TableFieldDataType.Int32, new RealDeviceDataType(typeof(int), 4, 8)));
                    args.Fields.Add(new TableFieldInfo("Новое_значение", TableFieldDataType.Int32, new RealDeviceDataType(typeof(int), 4, 12)));
                }
                return;
            }
            // Every time-keyed table starts with this Time field, including the two total tables
            // that get nothing else from the block below.
            args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(System.DateTime))));
            // The five per-interval tables share one layout. Every hourly position is 2 lower than
            // its other-table counterpart because the hourly Tвкл/Tвыкл counters take 1 byte each
            // instead of 2. For example, V1 sits at 9 hourly and 11 otherwise. Total tables are
            // left out here, and the summary tables get this block as well as the totals block.
            if (args.Table.ParamId == HourlyArchive || args.Table.ParamId == DailyArchive || args.Table.ParamId == MonthlyArchive ||
                args.Table.ParamId == SummaryDailyArchive || args.Table.ParamId == SummaryMonthlyArchive) {
                // Volumes are 4-byte floats, 4 apart (9, 13 … 29 hourly), registered through
                // DefineMakeTotal and stored as Double in cubic metres.
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V1"], "V1", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, args.Table.ParamId == HourlyArchive ? 9 : 11)));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V2"], "V2", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, args.Table.ParamId == HourlyArchive ? 13 : 15)));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V3"], "V3", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, args.Table.ParamId == HourlyArchive ? 17 : 19)));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V4"], "V4", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, args.Table.ParamId == HourlyArchive ? 21 : 23)));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Va"], "Va", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, args.Table.ParamId == HourlyArchive ? 25 : 27)));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Vb"], "Vb", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, args.Table.ParamId == HourlyArchive ? 29 : 31)));
                // Pressures are 2-byte raw values divided by ZeroValue_1_000 through ConvertInfo.
                // They are added straight to args.Fields rather than through DefineMakeTotal.
                args.Fields.Add(new TableFieldInfo(MeasureParams["P1"], "P1", MeasureUnitTypeEnum.KiloGramForceSquareCentimeter,
                    new ConvertInfo(ConvertTypeEnum.Divide, ZeroValue_1_000), TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(ushort), 2, args.Table.ParamId == HourlyArchive ? 33 : 35)));
                args.Fields.Add(new TableFieldInfo(MeasureParams["P2"], "P2", MeasureUnitTypeEnum.KiloGramForceSquareCentimeter,
                    new ConvertInfo(ConvertTypeEnum.Divide, ZeroValue_1_000), TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(ushort), 2, args.Table.ParamId == HourlyArchive ? 35 : 37)));
                args.Fields.Add(new TableFieldInfo(MeasureParams["P3"], "P3", MeasureUnitTypeEnum.KiloGramForceSquareCentimeter,
                    new ConvertInfo(ConvertTypeEnum.Divide, ZeroValue_1_000), TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(ushort), 2, args.Table.ParamId == HourlyArchive ? 37 : 39)));
                args.Fields.Add(new TableFieldInfo(MeasureParams["P4"], "P4", MeasureUnitTypeEnum.KiloGramForceSquareCentimeter,
                    new ConvertInfo(ConvertTypeEnum.Divide, ZeroValue_1_000), TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(ushort), 2, args.Table.ParamId == HourlyArchive ? 39 : 41)));
                // A single byte stored as Byte, with TableFieldDataType.None as its second type.
                args.DefineMakeTotal(new TableFieldInfo("Функция_Va_Vb", TableFieldDataType.Byte, TableFieldDataType.None,
                    new RealDeviceDataType(typeof(byte), 1, args.Table.ParamId == HourlyArchive ? 41 : 43)));
                // An hour holds at most 60 minutes, which fits a byte, while a day holds 1440 and
                // a month up to 44640. Those fit a ushort (65535) but not a byte, hence the two
                // widths at the same start position 4.
                if (args.Table.ParamId == HourlyArchive) {
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tвкл"], "Tвкл", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32,
                        TableFieldDataType.Double, new RealDeviceDataType(typeof(byte), 1, 4)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tвыкл"], "Tвыкл", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32,
                        TableFieldDataType.Double, new RealDeviceDataType(typeof(byte), 1, 5)));
                } else {
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tвкл"], "Tвкл", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32,
                        TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 4)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tвыкл"], "Tвыкл", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32,
                        TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 6)));
                }
                // In the hourly record the four Tсоб and four Tраб counters are consecutive bytes
                // at 46–53, right after the 4-byte НС word at 42.
                if (args.Table.ParamId == HourlyArchive) {
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tсоб_1"], "Tсоб_1", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32,
                        TableFieldDataType.Double, new RealDeviceDataType(typeof(byte), 1, 46)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tсоб_2"], "Tсоб_2", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32,
                        TableFieldDataType.Double, new RealDeviceDataType(typeof(byte), 1, 47)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tсоб_3"], "Tсоб_3", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32,
                        TableFieldDataType.Double, new RealDeviceDataType(typeof(byte), 1, 48)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tсоб_4"], "Tсоб_4", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32,
                        TableFieldDataType.Double, new RealDeviceDataType(typeof(byte), 1, 49)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tраб_1"], "Tраб_1", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32,
                        TableFieldDataType.Double, new RealDeviceDataType(typeof(byte), 1, 50)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tраб_2"], "Tраб_2", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32,
                        TableFieldDataType.Double, new RealDeviceDataType(typeof(byte), 1, 51)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tраб_3"], "Tраб_3", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32,
                        TableFieldDataType.Double, new RealDeviceDataType(typeof(byte), 1, 52)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tраб_4"], "Tраб_4", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32,
                        TableFieldDataType.Double, new RealDeviceDataType(typeof(byte), 1, 53)));
                }
                // In the other per-interval records the same eight counters are ushorts at 48–62,
                // starting after the НС word at 44.
                if (args.Table.ParamId == DailyArchive || args.Table.ParamId == MonthlyArchive || args.Table.ParamId == SummaryDailyArchive ||
                    args.Table.ParamId == SummaryMonthlyArchive) {
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tсоб_1"], "Tсоб_1", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32,
                        TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 48)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tсоб_2"], "Tсоб_2", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32,
                        TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 50)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tсоб_3"], "Tсоб_3", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32,
                        TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 52)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tсоб_4"], "Tсоб_4", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32,
                        TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 54)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tраб_1"], "Tраб_1", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32,
                        TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 56)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tраб_2"], "Tраб_2", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32,
                        TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 58)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tраб_3"], "Tраб_3", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32,
                        TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 60)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tраб_4"], "Tраб_4", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32,
                        TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 62)));
                }
                // The three status words are registered as event pairs. НС_апп is read as a ushort
                // but stored as UInt32. The flags byte sits just after it (8 hourly, 10
                // otherwise), and НС is a uint at 42 or 44.
                args.DefineEventPair(new TableFieldInfo(MeasureParams["НС_апп"], "НС_апп", TableFieldDataType.UInt32, 
                    new RealDeviceDataType(typeof(ushort), 2, args.Table.ParamId == HourlyArchive ? 6 : 8)));
                args.DefineEventPair(new TableFieldInfo(MeasureParams["Флаги_вн_событий"], "Флаги_вн_событий", TableFieldDataType.Byte,
                    new RealDeviceDataType(typeof(byte), 1, args.Table.ParamId == HourlyArchive ? 8 : 10)));
                args.DefineEventPair(new TableFieldInfo(MeasureParams["НС"], "НС", TableFieldDataType.UInt32, 
                    new RealDeviceDataType(typeof(uint), 4, args.Table.ParamId == HourlyArchive ? 42 : 44)));
            }
            // Total and summary tables carry running counters as 4-byte fields from 66 to 126,
            // stepping by 4, so the last one ends at byte 129. Each goes through DefineMakeDelta.
            if (args.Table.ParamId == TotalDailyArchive || args.Table.ParamId == TotalMonthlyArchive ||
                args.Table.ParamId == SummaryDailyArchive || args.Table.ParamId == SummaryMonthlyArchive) {
                // Minute counters pass 6000 * 1000 = 6,000,000 as the second DefineMakeDelta
                // argument.
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tвкл"], "Tвкл_итог", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32,
                    TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 66)), 6000 * 1000);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tвыкл"], "Tвыкл_итог", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32,
                    TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 70)), 6000 * 1000);
                // Volume totals are 4-byte floats and pass 200 * 1000 * 1000 = 200,000,000, which
                // still fits an int below 2,147,483,647.
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V1"], "V1_итог", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, 74)), 200 * 1000 * 1000);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V2"], "V2_итог", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, 78)), 200 * 1000 * 1000);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V3"], "V3_итог", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, 82)), 200 * 1000 * 1000);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V4"], "V4_итог", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, 86)), 200 * 1000 * 1000);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Va"], "Va_итог", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, 90)), 200 * 1000 * 1000);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vb"], "Vb_итог", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, 94)), 200 * 1000 * 1000);
                // The Tсоб and Tраб totals follow the volumes at 98–126 in the same counter order
                // as the per-interval fields, each with the minute-counter value 6,000,000.
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tсоб_1"], "Tсоб_1_итог", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32,
                    TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 98)), 6000 * 1000);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tсоб_2"], "Tсоб_2_итог", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32,
                    TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 102)), 6000 * 1000);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tсоб_3"], "Tсоб_3_итог", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32,
                    TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 106)), 6000 * 1000);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tсоб_4"], "Tсоб_4_итог", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32,
                    TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 110)), 6000 * 1000);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tраб_1"], "Tраб_1_итог", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32,
                    TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 114)), 6000 * 1000);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tраб_2"], "Tраб_2_итог", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32,
                    TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 118)), 6000 * 1000);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tраб_3"], "Tраб_3_итог", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32,
                    TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 122)), 6000 * 1000);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tраб_4"], "Tраб_4_итог", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32,
                    TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 126)), 6000 * 1000);
            }
        }
    }
}
