/*
 * Describes one device type to the rest of the data layer: the constructor registers, in order,
 * its capabilities, the driver file, the connection type, the register ranges the device lacks,
 * its setting parameters, its measured values, one measuring system with one channel, two event
 * groups and six archive tables. The overrides are called later by the base class and use what the
 * constructor set up, looking up parameters and tables by their names and numeric ids. Reading
 * settings through direct exchange takes two rounds: first only the ids in alwaysExistParamIds,
 * then the remaining ones, but only if the device reports version 82.01.17 or newer. Parsed
 * responses fill EquipSettingsInfo, which OnCheckEquipSettings then validates by range.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ObvaTo.Data
{
    /// <summary>
    /// Тип оборудования: Вычислитель количества газа КГ
    /// </summary>
    public sealed class EquipTypeInfo_Galleza_KG: EquipTypeInfoGallezaModbus
    {
        /// <summary>
        /// Инициализация
        /// </summary>
        /// <param name="settings">Настройки типа оборудования</param>
        internal EquipTypeInfo_Galleza_KG(EquipTypeInfoSettings settings)
            : base(settings)
        {
            // The capability flags are combined with a bitwise OR, so this type offers both
            // current parameters and archives.
            Capability = (EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives);
            DriverFileName = "Vkg.dll";
            SetConnectionType(ConnectionTypeEnum.ASDV);

            AllowProtocolMerge = true;

            #region ImportantEquipParams (Важные параметры оборудования)
            DataBufferSize = 80;
            #endregion ImportantEquipParams (Важные параметры оборудования)

            #region NotExistRegisters (Не существующие в приборах регистры)
            // The unavailable register ranges are grouped under the integer keys 3 and 4. In each
            // array the ranges run in ascending order and do not overlap, so a new range must go
            // into its sorted place.
            var notExistRegisters = new Dictionary<int, Range<int>[]>();
            notExistRegisters[3] = new Range<int>[]
            {
                new Range<int>(15, 16), new Range<int>(18, 18), new Range<int>(29, 34), new Range<int>(50, 50), new Range<int>(52, 16387), new Range<int>(16397, 16397),
                new Range<int>(16400, 16400), new Range<int>(16417, 32767), new Range<int>(32804, 49151), new Range<int>(49224, 49225), new Range<int>(49234, 49235), new Range<int>(49250, 49265),
                new Range<int>(49284, 49285)
            };
            notExistRegisters[4] = new Range<int>[]
            {
                new Range<int>(1, 1), new Range<int>(7, 11), new Range<int>(14, 19), new Range<int>(30, 30), new Range<int>(34, 16383), new Range<int>(16385, 16387), new Range<int>(16392, 16392),
                new Range<int>(16397, 16397), new Range<int>(16399, 16399), new Range<int>(16404, 16406), new Range<int>(16418, 32767), new Range<int>(32776, 32793), new Range<int>(32846, 32853),
                new Range<int>(32862, 49151)
            };
            // After this point the local dictionary can only be reached through this wrapper,
            // because nothing else keeps a reference to it.
            NotExistRegisters = new ReadOnlyDictionary<int, Range<int>[]>(notExistRegisters);
            #endregion NotExistRegisters (Не существующие в приборах регистры)

            #region EquipSettingParams (Параметры настроек оборудования)
            {
                // The list keys are version strings and the values are display labels. The two
                // labels cover the same spans as the two groups in OnGetVersionGroup: 82.01.04 up
                // to just below 17 is group 0, and 17 and above is group 1. The value read from id
                // 38279 is stored under "Version" in OnProcessEquipSettingResponses.
                var p = DefineSettings(new EquipSettingParam(38279, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.List));
                p.values.Add("GALLEZA 82.01.04.00", "82.01.04-17.xx");
                p.values.Add("GALLEZA 82.01.17.00", "82.01.17.xx и выше");
            }
            // SerialNumber and the hidden UnitCode1 share id 38142. The response handler writes
            // that id only into TempData["SerialNumber"], so UnitCode1 never gets a value here.
            DefineSettings(new EquipSettingParam(38142, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));
            DefineSettings(new EquipSettingParam(38142, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "резерв", EquipSettingParamValueTypeEnum.List)).Visible = false;
            // The contract hour response (id 38129) is parsed as an integer and stored at settings
            // index 2. OnCheckEquipSettings accepts values from 0 to 23 at that index.
            DefineSettings(new EquipSettingParam(38129, EquipSettingParamPurposeEnum.Equip, null, "UnitCode2", "Контрактный час"));
            // The contract day response (id 38130) is stored at settings index 3. The check
            // accepts values from 1 to 28, so a day of 29 or higher is reported as NoSettings.
            DefineSettings(new EquipSettingParam(38130, EquipSettingParamPurposeEnum.Equip, null, "UnitCode3", "Контрактный день"));
            // The module version is read once and cannot be edited. If it is missing after a read,
            // OnCheckEquipSettings adds NoVersion.
            DefineSettings(new EquipSettingParam(38392, EquipSettingParamPurposeEnum.Equip, null, "Version1", "Версия модуля", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;
            // None of the three checksum settings is in alwaysExistParamIds. They are requested
            // only in the second direct-exchange round for versions 82.01.17 and newer. When they
            // were not read, they are set to an empty string at the end of
            // OnProcessEquipSettingResponses.
            DefineSettings(new EquipSettingParam(38373, EquipSettingParamPurposeEnum.Equip, null, "UnitCode4", "Контрольная сумма установочных параметров", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;
            DefineSettings(new EquipSettingParam(38371, EquipSettingParamPurposeEnum.Equip, null, "CrcSoftware", "Контрольная сумма ПО", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;
            DefineSettings(new EquipSettingParam(38372, EquipSettingParamPurposeEnum.Equip, null, "CrcCalibration", "Контрольная сумма калибровочных параметров", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;
            #endregion EquipSettingParams (Параметры настроек оборудования)

            SchemeSystemType = SchemeSystemTypeEnum.GS;

            #region MeasureParams (параметры измерения / системные параметры)
            // These parameters are not tied to any system or channel. Several of them reuse the
            // register ids of the setting parameters defined above (38129, 38130, 38371–38373).
            DefineMeasureParam(new MeasureParam("Time", 38144, CommonParamEnum.DateTime));
            DefineMeasureParam(new MeasureParam("ContractTime", 38129, CommonParamEnum.ContractTime));
            DefineMeasureParam(new MeasureParam("ContractDay", 38130, CommonParamEnum.ContractDay));
            DefineMeasureParam(new MeasureParam("КСПО", 38371, CommonParamEnum.CrcSoftware));
            DefineMeasureParam(new MeasureParam("КСК", 38372, CommonParamEnum.CrcCalibration));
            DefineMeasureParam(new MeasureParam("КС", 38373, CommonParamEnum.CrcSettings));
            // "СИ" has register 38210 and a binary status-word format. "СС" below is declared with
            // only its common meaning and no register id. Both names are used below as keys to
            // attach the event groups.
            DefineMeasureParam(new MeasureParam("СИ", 38210, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            DefineMeasureParam(new MeasureParam("СС", CommonParamEnum.StatusWord));

            // System ////////////////////////
            MeasureSystem s;
            {
                // The system is kept in s, and the channel below passes it in, so the channel is
                // linked to system 1.
                s = new MeasureSystem(1, "ИС1");
                DefineMeasureSystem(s);
                // The parameter names given here are the keys that OnDefineTable later reads from
                // MeasureParams. Renaming one means changing every lookup that uses it.
                DefineMeasureParam(new MeasureParam(s, "Vст", 38242, CommonParamEnum.VolumeStandartGas));
                DefineMeasureParam(new MeasureParam(s, "VрабПр", 38241, CommonParamEnum.VolumeWorkGas));
                DefineMeasureParam(new MeasureParam(s, "VстПревЛим", 38249, CommonParamEnum.VolumeMoreLimitGas));
                DefineMeasureParam(new MeasureParam(s, "Tраб", 38226, CommonParamEnum.TimeWorkGas));
                DefineMeasureParam(new MeasureParam(s, "P2", 38263, CommonParamEnum.Pressure));
                DefineMeasureParam(new MeasureParam(s, "Vпрев", 38243, CommonParamEnum.VolumeMoreDayNormGas));
            }

            // Channel ////////////////////////
            {
                var g = new MeasureChannelGroup();
                DefineMeasureChannelGroup(g);
                // The group has a single channel, number 1, with the label "Канал 1". It uses the
                // same GS scheme type as SchemeSystemType.
                var c = new MeasureChannel(g, 1, string.Format("Канал {0}", 1), s, SchemeChannelTypeEnum.GS);
                DefineMeasureChannel(c);
                DefineMeasureParam(new MeasureParam(c, "t", 38253, CommonParamEnum.Temperature));
                DefineMeasureParam(new MeasureParam(c, "P1", 38262, CommonParamEnum.Pressure));
                DefineMeasureParam(new MeasureParam(c, "m", 38244, CommonParamEnum.Weight));
                DefineMeasureParam(new MeasureParam(c, "E", 38250, CommonParamEnum.ThermalEnergy));
                DefineMeasureParam(new MeasureParam(c, "Gvо", 38266, CommonParamEnum.ExpenseVolumeWork));
            }
            #endregion MeasureParams (параметры измерения / системные параметры)

            #region EquipEvents (события оборудования)
            // Group /////////////////////
            {
                // Each event group is attached to the status-word parameter of the same name. The
                // group names "СИ" and "СС" must match the string tests in OnGetEquipEvents, or
                // those groups get no events.
                DefineEquipEventGroup(MeasureParams["СИ"], new EquipEventGroup("СИ", BitNumberStyleEnum.BitNumber));
                DefineEquipEventGroup(MeasureParams["СС"], new EquipEventGroup("СС", BitNumberStyleEnum.BitNumber));
            }
            #endregion EquipEvents (события оборудования)

            #region Tables (архивы)
            // The first argument of each table is the id that OnDefineTable switches on. Only
            // 38280–38283 have field layouts there. The two index-keyed tables 38284 and 38393 get
            // no fields from that method.
            DefineTable(new TableInfo(38280, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1440, 48));
            DefineTable(new TableInfo(38281, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 186, 61));
            DefineTable(new TableInfo(38283, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 48, 61));
            // Instead of an ArchiveTypeEnum, the decade table uses the typed Decade time span. In
            // OnDefineTable it shares the day and month field layout.
            DefineTable(new TableInfo(38282, TableKeyTypeEnum.Time, false, ArchiveTimeSpan.TypedSpans[ArchiveTimeSpanTypeEnum.Decade], 73, 61));
            DefineTable(new TableInfo(38284, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 2000, 13));
            DefineTable(new TableInfo(38393, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 2000, 12));
            #endregion Tables (архивы)
        }

        #region Events handling (Обработка ивентов)

        #region OnGetVersionGroup (Получить номер группы устройства по его версии)
        /// <summary>
        /// Получить номер группы устройства по его версии
        /// </summary>
        /// <param name="version">Строка версии</param>
        protected override int OnGetVersionGroup(string version)
        {
            // Version example: 82.01.18.06.24.18
            var vp = GetVersionParts(version, 2, 4);
            // GetVersionParts returns null for a string it cannot split, and then the method falls
            // through to -1.
            if (vp != null)
            {
                // Only major version 82 with second part 1 is recognised. Given the example
                // 82.01.18.06.24.18, the parts are 82, 1, 18. The third part 18 is at least 17, so
                // the result is group 1.
                if (vp[0] == 82 && vp[1] == 1)
                {
                    if (vp[2] >= 17) return 1;
                    // Third parts from 4 to 16 give group 0. A third part below 4, such as
                    // 82.01.03, falls through to -1, the same as any other major version.
                    if (vp[2] >= 4) return 0;
                }
            }
            return -1;
        }
        #endregion OnGetVersionGroup (Получить номер группы устройства по его версии)

        #region OnCheckEquipSettings (Проверяет настройки оборудования на корректность)
        /// <summary>
        /// Проверяет настройки оборудования на корректность
        /// </summary>
        /// <param name="equipSettings">Настройки оборудования</param>
        /// <param name="checkReason">Причина проверки</param>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            // Problems are combined with OR into one flag value, so a single check can report both
            // NoVersion and NoSettings.
            var result = EquipSettingsCheckResultEnum.Ok;

            // The version chosen from the list must fall into a known version group. Otherwise the
            // settings count as having no version.
            if (OnGetVersionGroup(equipSettings.Version) == -1) result |= EquipSettingsCheckResultEnum.NoVersion;

            // Version1 is filled from id 38392 during the first read round. Both version checks
            // use the same flag.
            if (equipSettings["Version1"] == null) result |= EquipSettingsCheckResultEnum.NoVersion;
            if (equipSettings[2] < 0 || equipSettings[2] > 23) result |= EquipSettingsCheckResultEnum.NoSettings;
            if (equipSettings[3] < 1 || equipSettings[3] > 28) result |= EquipSettingsCheckResultEnum.NoSettings;
            // OnProcessEquipSettingResponses replaces a missing UnitCode4 with an empty string
            // once reading ends, so this flag is raised only when that final step was not reached.
            if (equipSettings["UnitCode4"] == null) result |= EquipSettingsCheckResultEnum.NoSettings;

            return result;
        }
        #endregion OnCheckEquipSettings (Проверяет настройки оборудования на корректность)

        #region OnGetEquipSettingProcessInfo (Получить данные для процесса чтения настроек оборудования)
        /// <summary>
        /// Получить данные для процесса чтения настроек оборудования
        /// </summary>
        /// <param name="esProcessInfo">Данные процесса считывания / записи настроек оборудования</param>
        protected override void OnGetEquipSettingProcessInfo(EquipSettingProcessInfo esProcessInfo)
        {
            // In direct exchange the first round is cut down to the five ids in
            // alwaysExistParamIds (version, serial number, contract hour, contract day, module
            // version). Checksum requests that older devices may not answer are held back until
            // the version is known.
            if (esProcessInfo.Reason == EquipSettingProcessReasonEnum.DirectExchange)
            {
                esProcessInfo.Requests.RemoveAll(c => !alwaysExistParamIds.Contains(c.ParamId));
            }
        }
        #endregion OnGetEquipSettingProcessInfo (Получить данные для процесса чтения настроек оборудования)

        #region OnProcessEquipSettingResponses (Обработать полученные ответы на запросы настроек оборудования)
        /// <summary>
        /// Обработать полученные ответы на запросы настроек оборудования
        /// </summary>
        /// <param name="esProcessInfo">Данные процесса считывания / записи настроек оборудования</param>
        /// <param name="responses">Пары запросов и ответов</param>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<Transport.RequestDef> responses)
        {
            // Each response is parsed and sorted by its register id. Ids with no case are ignored.
            // Int32.Parse throws FormatException if the contract hour or day text is not an
            // integer.
            foreach (var response in responses)
            {
                var rd = ResponseData.Parse(response);
                switch (response.ParamId)
                {
                    case 38279: esProcessInfo.EquipSettingsInfo["Version"] = rd.Values[0]; break;
                    // The serial number goes into TempData, not into a named setting slot, so
                    // OnCheckEquipSettings does not see it.
                    case 38142: esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = rd.Values[0]; break;
                    case 38129: esProcessInfo.EquipSettingsInfo[2] = Int32.Parse(rd.Values[0]); break;
                    case 38130: esProcessInfo.EquipSettingsInfo[3] = Int32.Parse(rd.Values[0]); break;
                    case 38392: esProcessInfo.EquipSettingsInfo["Version1"] = rd.Values[0]; break;
                    case 38373: esProcessInfo.EquipSettingsInfo["UnitCode4"] = rd.Values[0]; break;
                    case 38371: esProcessInfo.EquipSettingsInfo["CrcSoftware"] = rd.Values[0]; break;
                    case 38372: esProcessInfo.EquipSettingsInfo["CrcCalibration"] = rd.Values[0]; break;
                }
            }

            // The second round is added only while Stage is still 0, so this block runs at most
            // once per reading process.
            if (esProcessInfo.Reason == EquipSettingProcessReasonEnum.DirectExchange)
            {
                if (esProcessInfo.Stage == 0)
                {
                    // Версия 82.01.17.xx и выше
                    var vp = GetVersionParts(esProcessInfo.EquipSettingsInfo.Version, 2, 4);
                    // The same test as group 1 in OnGetVersionGroup: 82.01.17 or newer. For
                    // example, 82.01.10 skips the extra round and goes straight to the
                    // empty-string defaults below.
                    if (vp != null && vp[0] == 82 && vp[1] == 1 && vp[2] >= 17)
                    {
                        // The request list is rebuilt from every setting parameter returned for
                        // this reason. The five ids already read in round one are skipped, so they
                        // are not requested twice.
                        foreach (var p in GetEquipSettingParams(esProcessInfo.Reason))
                        {
                            if (!alwaysExistParamIds.Contains(p.ParamId))
                            {
                                esProcessInfo.Requests.Add(GetEquipSettingRequest(p, esProcessInfo.EquipId));
                            }
                        }
                        // Returning here skips the defaults below, so the checksum fields stay
                        // unset until the next call with Stage 1 processes their responses.
                        esProcessInfo.Stage++; return;
                    }
                }
            }

            // These defaults run on the final round and on any non-direct reason. They give fields
            // the device did not return a non-null empty value, so the UnitCode4 check in
            // OnCheckEquipSettings does not fail for older versions.
            if (esProcessInfo.EquipSettingsInfo["UnitCode4"] == null) esProcessInfo.EquipSettingsInfo["UnitCode4"] = string.Empty;
            if (esProcessInfo.EquipSettingsInfo["CrcSoftware"] == null) esProcessInfo.EquipSettingsInfo["CrcSoftware"] = string.Empty;
            if (esProcessInfo.EquipSettingsInfo["CrcCalibration"] == null) esProcessInfo.EquipSettingsInfo["CrcCalibration"] = string.Empty;
        }
        #endregion OnProcessEquipSettingResponses (Обработать полученные ответы на запросы настроек оборудования)

        #region OnDefineTable (Определить структуру таблицы)
        /// <summary>
        /// Определить структуру таблицы
        /// </summary>
        /// <param name="args">Аргументы</param>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            // Each case adds fields in the order they appear in an archive record. Changing the
            // order shifts every later column. Table ids with no case, the two index tables among
            // them, get no fields.
            switch (args.Table.ParamId)
            {
                case 38280: // Час
                    // Every time-keyed layout starts with the record timestamp.
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    // Temperature is read as Int32 with a divide-by-100 conversion to Double. A
                    // raw value of 2150 becomes 21.5 °C.
                    args.Fields.Add(new TableFieldInfo(MeasureParams["t"], "t", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Int32, TableFieldDataType.Double));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["P1"], "P1", MeasureUnitTypeEnum.KiloPascal, TableFieldDataType.Double));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["P2"], "P2", MeasureUnitTypeEnum.KiloPascal, TableFieldDataType.Double));
                    // The cumulative counters are read as UInt32 and passed to DefineMakeDelta
                    // with the same ZeroValue_1_000_000_000 constant. Every volume and mass
                    // counter in both layouts follows this pattern.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["VрабПр"], "VрабПр", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.UInt32, TableFieldDataType.Double), ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vст"], "Vст", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.UInt32, TableFieldDataType.Double), ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["m"], "m", MeasureUnitTypeEnum.KiloGram, TableFieldDataType.UInt32, TableFieldDataType.Double), ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["VстПревЛим"], "VстПревЛим", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.UInt32, TableFieldDataType.Double), ZeroValue_1_000_000_000);
                    // Energy uses a divide-by-10 conversion. A raw value of 125 becomes 12.5 GJ
                    // before the delta is made.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["E"], "E", MeasureUnitTypeEnum.GigaJoule, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.UInt32, TableFieldDataType.Double), ZeroValue_1_000_000_000);
                    // The measurement status word sits between the counters and the seven minute
                    // totals that follow it. DefineEventPair links the field to the "СИ" parameter
                    // and its event group.
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["СИ"], "СИ", TableFieldDataType.UInt32));
                    args.DefineMakeTotal(new TableFieldInfo("Ttвне", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo("TP1вне", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo("TP2вне", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo("TQвне", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo("TQнуль", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo("TQмин", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo("TотсПит", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["СС"], "СС", TableFieldDataType.UInt32));
                    // VрабИзм, like the minute totals declared by name alone, has no matching
                    // entry in MeasureParams.
                    args.DefineMakeDelta(new TableFieldInfo("VрабИзм", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double), ZeroValue_1_000_000_000);
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tраб"], "Tраб", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo("TотсПР", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo("TошВыч", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo("TснТочнВыч", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
                    break;

                // The day, decade and month archives share one layout. It differs from the hourly
                // one only by the extra Vпрев delta after the event status word.
                case 38281: // Сутки
                case 38282: // Десятидневный
                case 38283: // Месяц
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["t"], "t", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Int32, TableFieldDataType.Double));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["P1"], "P1", MeasureUnitTypeEnum.KiloPascal, TableFieldDataType.Double));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["P2"], "P2", MeasureUnitTypeEnum.KiloPascal, TableFieldDataType.Double));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["VрабПр"], "VрабПр", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.UInt32, TableFieldDataType.Double), ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vст"], "Vст", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.UInt32, TableFieldDataType.Double), ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["m"], "m", MeasureUnitTypeEnum.KiloGram, TableFieldDataType.UInt32, TableFieldDataType.Double), ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["VстПревЛим"], "VстПревЛим", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.UInt32, TableFieldDataType.Double), ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["E"], "E", MeasureUnitTypeEnum.GigaJoule, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.UInt32, TableFieldDataType.Double), ZeroValue_1_000_000_000);
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["СИ"], "СИ", TableFieldDataType.UInt32));
                    args.DefineMakeTotal(new TableFieldInfo("Ttвне", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo("TP1вне", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo("TP2вне", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo("TQвне", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo("TQнуль", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo("TQмин", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo("TотсПит", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["СС"], "СС", TableFieldDataType.UInt32));
                    // Vпрев appears only in these longer-period layouts. The hourly record has no
                    // field for it.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vпрев"], "Vпрев", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.UInt32, TableFieldDataType.Double), ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo("VрабИзм", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double), ZeroValue_1_000_000_000);
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tраб"], "Tраб", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo("TотсПР", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo("TошВыч", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo("TснТочнВыч", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
                    break;
            }
        }
        #endregion OnDefineTable (Определить структуру таблицы)

        #region OnGetEquipEvents (Получить события оборудования)
        /// <summary>
        /// Получить события оборудования
        /// </summary>
        /// <param name="args">Аргументы</param>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            // Events are numbered by bit position in the status word, as the group's BitNumber
            // style says. Of these bits, only 1 and 12 are given a common event meaning that other
            // code can recognise.
            if (args.EquipEventGroup.Name == "СИ") // Слово состояния измерений (СИ)
            {
                // Bit 0 has no common meaning attached, so only its text is shown.
                args.DefineEquipEvent(0, "Разрыв контура тока");
                args.DefineEquipEvent(1, "Температура вне диапазона").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature);
                args.DefineEquipEvent(2, "Давление 1 вне диапазона");
                args.DefineEquipEvent(3, "Давление 1 в диапазоне нуля");
                args.DefineEquipEvent(4, "Давление 2 вне диапазона");
                args.DefineEquipEvent(5, "Давление 2 в диапазоне нуля");
                args.DefineEquipEvent(6, "Рабочий расход вне диапазона");
                args.DefineEquipEvent(7, "Рабочий расход в диапазоне нуля");
                // Bits 6 to 8 all describe the working flow rate. They match the TQвне, TQнуль and
                // TQмин minute totals in the archive layouts.
                args.DefineEquipEvent(8, "Рабочий расход меньше минимального");
                args.DefineEquipEvent(9, "Отсутствие питания / Отсутствие ПР");
                args.DefineEquipEvent(10, "Резерв / Ошибка вычислений для газа");
                args.DefineEquipEvent(11, "Резерв / Возможное снижение точности вычислений");
                // Bit 12 is the only external-power event here that is given a common meaning.
                args.DefineEquipEvent(12, "Резерв / Отсутствие внешнего питания").DefineMeaning(CommonEventTypeEnum.ExternalPowerLack_Equip);
            }

            // This is a separate test rather than an else, but group names are distinct, so only
            // one block runs for a given group.
            if (args.EquipEventGroup.Name == "СС") // Слово состояния событий (СС)
            {
                // The event status word defines bits 0 through 6. Any other bit set in the device
                // value has no event definition here.
                args.DefineEquipEvent(0, "Сброс накопленных значений");
                args.DefineEquipEvent(1, "Сбой времени (и накопленных значений)");
                args.DefineEquipEvent(2, "Режим Сервис, Настройка");
                args.DefineEquipEvent(3, "Перевод времени внутри диапазона");
                // Bits 4 and 5 carry swapped two-part descriptions, so the bit position decides
                // which text applies. Keep that in mind before reordering.
                args.DefineEquipEvent(4, "Пустая архивная запись / Резерв");
                args.DefineEquipEvent(5, "Резерв / Пустая архивная запись");
                args.DefineEquipEvent(6, "Резерв / Сбой записи");
            }
        }
        #endregion OnGetEquipEvents (Получить события оборудования)

        #endregion Events handling (Обработка ивентов)

        #region Nested (Вложенные данные)

        /// <summary>
        /// Параметры для чтения в любом случае
        /// </summary>
        private static int[] alwaysExistParamIds = new int[] {
            38279, 38142, 38129, 38130, 38392,
        };

        #endregion Nested (Вложенные данные)
    }
}
