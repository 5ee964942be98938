/*
 * Describes one Galleza device type that is read over Modbus. The constructor declares everything
 * the rest of the class depends on: capabilities, driver file, connection types, register gaps,
 * setting parameters, measured values, five status words with matching event groups, and one
 * time-keyed archive table with id 69667. OnProcessEquipSettingResponses copies the device's
 * Version and UnitCode1 replies into the settings. OnGetVersionGroup sorts the version into a
 * group, and TryGetTableSpanFromEquipSettings combines that group with UnitCode1 to get the
 * archive interval, which OnCheckEquipSettings and OnGetTableSpan both use. OnDefineTable,
 * OnGetEquipEvents and OnDefineEquipTypeParamInfos are callbacks that fill in table columns, bit
 * events and value labels for what the constructor declared.
 */
#nullable enable
using System;
using System.Collections.Generic;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    public sealed class EquipTypeInfo_Galleza_RO_2M : EquipTypeInfoGallezaModbus
    {
        /// <summary>
        /// Order matters in this constructor. Each MeasureParams["..."] lookup further down needs
        /// that parameter to be defined earlier. Each channel needs its group and measure system to
        /// be defined before it.
        /// </summary>
        internal EquipTypeInfo_Galleza_RO_2M(EquipTypeInfoSettings settings) : base(settings)
        {
            // The flags are OR-combined, so this device type reports both parameter reading and
            // archive reading.
            Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;

            DriverFileName = "Ro2m.dll";

            // ASDV is allowed in every connection case. Ethernet_TFTP is registered only for the
            // AsAlone case.
            SetConnectionType(ConnectionTypeEnum.ASDV, ConnectionTypeCaseEnum.All);
            SetConnectionType(ConnectionTypeEnum.Ethernet_TFTP, ConnectionTypeCaseEnum.AsAlone);

            AllowProtocolMerge = true;
            DataBufferSize = 116;

            // Maps each key, 3 and 4, to address ranges that the device does not have. Ranges such
            // as (0x6E, 0x6E) repeat the same bound, which covers one address, so both bounds are
            // inclusive. For example, under key 3 address 0x4000 lies between (0xE3, 0x3FFF) and
            // (0x4001, 0x4003) and is not listed, while 0x4001 is listed. The dictionary is
            // wrapped read-only after it is built.
            NotExistRegisters = new ReadOnlyDictionary<int, Range<int>[]>(new Dictionary<int, Range<int>[]>
            {
                [3] = new Range<int>[]
                {
                    new Range<int>(0x3, 0x5),
                    new Range<int>(0x3C, 0x3F),
                    new Range<int>(0x44, 0x45),
                    new Range<int>(0x47, 0x5B),
                    new Range<int>(0x6E, 0x6E),
                    new Range<int>(0x70, 0x7F),
                    new Range<int>(0xC2, 0xC7),
                    new Range<int>(0xE3, 0x3FFF),
                    new Range<int>(0x4001, 0x4003),
                    new Range<int>(0x4011, 0x401F),
                    new Range<int>(0x4027, 0x4027),
                    new Range<int>(0x4042, 0x7FFF),
                    new Range<int>(0x80D2, 0xBFFF),
                    new Range<int>(0xC02C, 0xC03B)
                },
                [4] = new Range<int>[]
                {
                    new Range<int>(0x16, 0x1F),
                    new Range<int>(0x2A, 0x41),
                    new Range<int>(0x44, 0x402E),
                    new Range<int>(0x4031, 0x8003),
                    new Range<int>(0x8010, 0xBFFF),
                    new Range<int>(0xC038, 0xC038)
                }
            });

            #region 1. Регистры с информацией.

            // Version is a list setting. Each Add pairs a displayed device label with a version
            // string. Two of the strings end in "xx", matching the way OnGetVersionGroup treats
            // the last part as a wildcard for the 76.11.02 and 76.11.03 families.
            var esp = DefineSettings(new EquipSettingParam(69671, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.List));
            esp.values.Add("GALLEZA 76.11.02.01", "76.11.02.01");
            esp.values.Add("GALLEZA 76.11.02.00", "76.11.02.xx");
            esp.values.Add("GALLEZA 76.11.03.00", "76.11.03.xx");

            // OnProcessEquipSettingResponses writes the serial number reply into TempData, not
            // into the settings indexer. OnCheckEquipSettings therefore never sees it as a missing
            // setting.
            DefineSettings(new EquipSettingParam(69323, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));

            // UnitCode1 is stored as a raw string. TryGetTableSpanFromEquipSettings parses it as a
            // code for version group 2 and as a number of seconds for version group 1.
            DefineSettings(new EquipSettingParam(69666, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Период интервального архива", EquipSettingParamValueTypeEnum.String));

            #endregion

            // The SO_ and GVS_ channel types given to the channels below belong to this scheme
            // system.
            SchemeSystemType = SchemeSystemTypeEnum.SO_GVS;

            #region 2. Измеряемые параметры.

            // Time is the only parameter defined without a measure system or channel.
            DefineMeasureParam(new MeasureParam("Time", 69320, CommonParamEnum.DateTime));
            // System 1 owns the two air temperatures, every channel below and all five status
            // words.
            var msIS = new MeasureSystem(1, "ИС");
            DefineMeasureSystem(msIS);
            DefineMeasureParam(new MeasureParam(msIS, "tнар", 69644, CommonParamEnum.TemperatureOutside));
            DefineMeasureParam(new MeasureParam(msIS, "tвн", 69645, CommonParamEnum.TemperatureInside));

            // Channel numbers start again at 1 inside each group, so a channel is identified by
            // its group together with its number.
            var mcgTemperature = new MeasureChannelGroup(1, "Каналы температуры");
            DefineMeasureChannelGroup(mcgTemperature);

            var mcTemperature1 = new MeasureChannel(mcgTemperature, 1, string.Format("Канал {0}", 1), msIS, SchemeChannelTypeEnum.SO_in);
            DefineMeasureChannel(mcTemperature1);
            DefineMeasureParam(new MeasureParam(mcTemperature1, "tпр", 69646, CommonParamEnum.Temperature));

            var mcTemperature2 = new MeasureChannel(mcgTemperature, 2, string.Format("Канал {0}", 2), msIS, SchemeChannelTypeEnum.SO_out);
            DefineMeasureChannel(mcTemperature2);
            DefineMeasureParam(new MeasureParam(mcTemperature2, "tобр", 69655, CommonParamEnum.Temperature));

            var mcTemperature3 = new MeasureChannel(mcgTemperature, 3, string.Format("Канал {0}", 3), msIS, SchemeChannelTypeEnum.GVS_in);
            DefineMeasureChannel(mcTemperature3);
            DefineMeasureParam(new MeasureParam(mcTemperature3, "tГВС", 69656, CommonParamEnum.Temperature));

            // Channel 4 is typed SO_out, the same as channel 2, so two temperature channels share
            // that scheme role.
            var mcTemperature4 = new MeasureChannel(mcgTemperature, 4, string.Format("Канал {0}", 4), msIS, SchemeChannelTypeEnum.SO_out);
            DefineMeasureChannel(mcTemperature4);
            DefineMeasureParam(new MeasureParam(mcTemperature4, "tобрТС", 69657, CommonParamEnum.Temperature));

            // The flow group is also given id 1, the same id as the temperature group.
            var mcgFlow = new MeasureChannelGroup(1, "Каналы расхода");
            DefineMeasureChannelGroup(mcgFlow);

            var mcFlow1 = new MeasureChannel(mcgFlow, 1, string.Format("Канал {0}", 1), msIS, SchemeChannelTypeEnum.SO_in);
            DefineMeasureChannel(mcFlow1);
            DefineMeasureParam(new MeasureParam(mcFlow1, "QТС", 69650, CommonParamEnum.ExpenseVolume));

            // This single flow channel is listed under three scheme types at once: GVS_in, GVS_out
            // and HVS. Its one parameter QГВС_ХВ serves all three roles.
            var mcFlow2 = new MeasureChannel(mcgFlow, 2, string.Format("Канал {0}", 2), msIS, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.HVS);
            DefineMeasureChannel(mcFlow2);
            DefineMeasureParam(new MeasureParam(mcFlow2, "QГВС_ХВ", 69651, CommonParamEnum.ExpenseVolume));

            // СТАТУС

            DefineMeasureParam(new MeasureParam(msIS, "НС_предохр", 69616, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            // Each status word is defined with the true flag and binary format under
            // CommonParamEnum.StatusWord. Its name is reused below as the event group name and the
            // table field name.
            DefineMeasureParam(new MeasureParam(msIS, "НС_сбои_изм", 69605, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            DefineMeasureParam(new MeasureParam(msIS, "НС_аварии", 69606, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            DefineMeasureParam(new MeasureParam(msIS, "НС_отклон", 69607, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            DefineMeasureParam(new MeasureParam(msIS, "НС_нешт_реж", 69608, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));

            // Для выдачи в аварии и сводку, требуются события и детали аварий определённые в виде групп.

            DefineEquipEventGroup(MeasureParams["НС_предохр"], new EquipEventGroup("НС_предохр", BitNumberStyleEnum.BitNumber));
            // Each group name must match a case in OnGetEquipEvents, or the group gets no bit
            // events. BitNumberStyleEnum.BitNumber pairs with the plain bit indices that method
            // defines.
            DefineEquipEventGroup(MeasureParams["НС_сбои_изм"], new EquipEventGroup("НС_сбои_изм", BitNumberStyleEnum.BitNumber));
            DefineEquipEventGroup(MeasureParams["НС_аварии"], new EquipEventGroup("НС_аварии", BitNumberStyleEnum.BitNumber));
            DefineEquipEventGroup(MeasureParams["НС_отклон"], new EquipEventGroup("НС_отклон", BitNumberStyleEnum.BitNumber));
            DefineEquipEventGroup(MeasureParams["НС_нешт_реж"], new EquipEventGroup("НС_нешт_реж", BitNumberStyleEnum.BitNumber));

            #endregion

            #region 4. Определение таблиц

            // The only table. It is keyed by time and declared with an empty span, so its real
            // interval comes from OnGetTableSpan at run time. OnDefineTable, OnGetTableSpan and
            // OnFindArchiveTable all find it by id 69667.
            DefineTable(new TableInfo(69667, TableKeyTypeEnum.Time, true,
                ArchiveTimeSpan.Empty, 14400, 48), null, "Interval");

            #endregion
        }

        protected override int OnGetVersionGroup(string version)
        {
            List<int>? verParts;
            if ((verParts = GetVersionParts(version, 2, 4)) != null)
            {
                if (verParts[0] == 76 && verParts[1] == 11 && verParts[2] == 2 && verParts[3] == 1) return 0;
                if (verParts[0] == 76 && verParts[1] == 11 && verParts[2] == 2) return 1;
                if (verParts[0] == 76 && verParts[1] == 11 && verParts[2] == 3) return 2;
            }
            return -1;
        }

        /// <summary>
        /// Вернуть результат проверки настроек оборудования.
        /// </summary>
        /// <param name="equipSettings"></param>
        /// <param name="checkReason"></param>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            // Starts from Ok and ORs in a flag for each failed check, so one result can carry
            // several problems at once.
            var result = EquipSettingsCheckResultEnum.Ok;

            // Reads the Version property here, while TryGetTableSpanFromEquipSettings reads the
            // "Version" entry through the indexer.
            if (OnGetVersionGroup(equipSettings.Version) == -1) result |= EquipSettingsCheckResultEnum.NoVersion;

            if (equipSettings["UnitCode1"] == null) result |= EquipSettingsCheckResultEnum.NoSettings;

            // An empty span covers several cases: a missing Version, a group other than 1 or 2,
            // UnitCode1 that is not an integer, and a code outside the supported table. NoSettings
            // may already be set by the line above, and OR-ing it again leaves the result
            // unchanged.
            if (TryGetTableSpanFromEquipSettings(equipSettings) == ArchiveTimeSpan.Empty) result |= EquipSettingsCheckResultEnum.NoSettings;

            return result;
        }

        /// <summary>
        /// Обработать ответы на запросы настроек оборудования (уществующие в настройках).
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            // Each reply is parsed, and only its first value is kept. Replies with ids not listed
            // in the switch are skipped without error.
            foreach (var response in responses)
            {
                var r = ResponseData.Parse(response);
                switch (response.ParamId)
                {
                    case 69323: // Заводской номер прибора
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = r.Values[0];
                        break;
                    case 69666: // Код 1 ед. измерения
                        // Stored exactly as the device reported it. Conversion to an interval
                        // happens later, in TryGetTableSpanFromEquipSettings.
                        esProcessInfo.EquipSettingsInfo["UnitCode1"] = r.Values[0];
                        break;
                    case 69671: // Номер версии ПО прибора
                        // This value drives both the version group and the choice of interval
                        // decoding. UnitCode1 alone is not enough to compute a span.
                        esProcessInfo.EquipSettingsInfo["Version"] = r.Values[0];
                        break;
                    default: break;
                }
            }
        }

        /// <summary>
        /// Вызывается при определении таблицы.
        /// </summary>
        /// <param name="args">Аргументы определения таблицы.</param>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            // Таблица с ИС.
            if (args.Table.ParamId == 69667)
            {
                // Columns for table 69667 are added in this order: Time, then each temperature
                // followed by the fields that belong to it, then the flows, then one event pair
                // per status word.
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // Every temperature column divides the stored value by 10, so a raw 215 is shown
                // as 21.5 °C.
                args.Fields.Add(new TableFieldInfo(MeasureParams["tнар"], "tнар", MeasureUnitTypeEnum.Celsius,
                    new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double));
                // Fields such as tнар_выч are built without a MeasureParam argument. They exist
                // only as table columns and have no live parameter.
                args.Fields.Add(new TableFieldInfo("tнар_выч", MeasureUnitTypeEnum.Celsius,
                    new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double));
                args.Fields.Add(new TableFieldInfo(MeasureParams["tвн"], "tвн", MeasureUnitTypeEnum.Celsius,
                    new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double));
                args.Fields.Add(new TableFieldInfo("tвн_здн", MeasureUnitTypeEnum.Celsius,
                    new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double));
                args.Fields.Add(new TableFieldInfo(MeasureParams["tпр"], "tпр", MeasureUnitTypeEnum.Celsius,
                    new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double));
                args.Fields.Add(new TableFieldInfo("tпр_огр", MeasureUnitTypeEnum.Celsius,
                    new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double));
                args.Fields.Add(new TableFieldInfo("tпр_граф", MeasureUnitTypeEnum.Celsius,
                    new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double));
                args.Fields.Add(new TableFieldInfo(MeasureParams["tобр"], "tобр", MeasureUnitTypeEnum.Celsius,
                    new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double));
                args.Fields.Add(new TableFieldInfo("tобр_выч", MeasureUnitTypeEnum.Celsius,
                    new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double));
                args.Fields.Add(new TableFieldInfo(MeasureParams["tГВС"], "tГВС", MeasureUnitTypeEnum.Celsius,
                    new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double));
                args.Fields.Add(new TableFieldInfo("tГВС_здн", MeasureUnitTypeEnum.Celsius,
                    new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double));
                args.Fields.Add(new TableFieldInfo(MeasureParams["tобрТС"], "tобрТС", MeasureUnitTypeEnum.Celsius,
                    new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double));
                args.Fields.Add(new TableFieldInfo("tобрТС_гр", MeasureUnitTypeEnum.Celsius,
                    new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double));
                // The flow columns have no ConvertInfo, so values are taken as m³/h without
                // scaling.
                args.Fields.Add(new TableFieldInfo(MeasureParams["QТС"], "QТС", MeasureUnitTypeEnum.MeterCubicHour,
                    TableFieldDataType.Double));
                args.Fields.Add(new TableFieldInfo(MeasureParams["QГВС_ХВ"], "QГВС_ХВ", MeasureUnitTypeEnum.MeterCubicHour,
                    TableFieldDataType.Double));

                // Each status word becomes an event pair instead of a plain column. It is stored
                // as Int16, and its bits are named through the event group defined in the
                // constructor.
                args.DefineEventPair(new TableFieldInfo(MeasureParams["НС_предохр"], "НС_предохр", TableFieldDataType.Int16));
                args.DefineEventPair(new TableFieldInfo(MeasureParams["НС_сбои_изм"], "НС_сбои_изм", TableFieldDataType.Int16));
                args.DefineEventPair(new TableFieldInfo(MeasureParams["НС_аварии"], "НС_аварии", TableFieldDataType.Int16));
                args.DefineEventPair(new TableFieldInfo(MeasureParams["НС_отклон"], "НС_отклон", TableFieldDataType.Int16));
                args.DefineEventPair(new TableFieldInfo(MeasureParams["НС_нешт_реж"], "НС_нешт_реж", TableFieldDataType.Int16));
            }
        }

        /// <summary>
        /// Определить интервал таблицы.
        /// </summary>
        /// <param name="equipSettingsInfo">Информация о настройках оборудования.</param>
        /// <param name="tableInfo">Информация о таблице.</param>
        /// <param name="tableParamInfo">Информация о параметре таблицы.</param>
        protected override ArchiveTimeSpan OnGetTableSpan(EquipSettingsInfo? equipSettingsInfo, TableInfo? tableInfo,
            TableParamInfo? tableParamInfo)
        {
            // Only table 69667 has a span that depends on the settings. With null settings, a null
            // table or any other table id, the result is Empty.
            if (equipSettingsInfo != null && tableInfo != null && tableInfo.ParamId == 69667)
                return TryGetTableSpanFromEquipSettings(equipSettingsInfo);
            return ArchiveTimeSpan.Empty;
        }

        /// <summary>
        /// Needs both Version and UnitCode1. The version group chooses how UnitCode1 is read: group
        /// 2 reads it as a coded index, group 1 reads it as plain seconds. Group 0 and unknown
        /// versions fall through to Empty, as does every failed parse.
        /// </summary>
        public ArchiveTimeSpan TryGetTableSpanFromEquipSettings(EquipSettingsInfo? equipSettingsInfo)
        {
            #region Проверить аргументы.

            if (equipSettingsInfo == null) return ArchiveTimeSpan.Empty;

            var sVersion = equipSettingsInfo["Version"];
            if (sVersion == null) return ArchiveTimeSpan.Empty;

            #endregion

            var verGroup = OnGetVersionGroup(sVersion);

            try
            {
                // Codes 5 to 20 map to fixed intervals, and the trailing comment on each case
                // gives the length in seconds. For example, code 13 gives 1 hour. Codes outside 5
                // to 20 match no case and reach the final Empty.
                if (verGroup == 2)
                {
                    var sTimeSpan = equipSettingsInfo["UnitCode1"];
                    if (sTimeSpan != null && int.TryParse(sTimeSpan, out var timeSpan))
                    {
                        switch (timeSpan)
                        {
                            case 5: // 60
                                return ArchiveTimeSpan.FromTimes(0, 1, 0);
                            case 6: // 120
                                return ArchiveTimeSpan.FromTimes(0, 2, 0);
                            case 7: // 300
                                return ArchiveTimeSpan.FromTimes(0, 5, 0);
                            case 8: // 360
                                return ArchiveTimeSpan.FromTimes(0, 6, 0);
                            case 9: // 600
                                return ArchiveTimeSpan.FromTimes(0, 10, 0);
                            case 10: // 900
                                return ArchiveTimeSpan.FromTimes(0, 15, 0);
                            case 11: // 1200
                                return ArchiveTimeSpan.FromTimes(0, 20, 0);
                            case 12: // 1800
                                return ArchiveTimeSpan.FromTimes(0, 30, 0);
                            case 13: // 3600
                                return ArchiveTimeSpan.FromTimes(1, 0, 0);
                            case 14: // 7200
                                return ArchiveTimeSpan.FromTimes(2, 0, 0);
                            case 15: // 10800
                                return ArchiveTimeSpan.FromTimes(3, 0, 0);
                            case 16: // 14400
                                return ArchiveTimeSpan.FromTimes(4, 0, 0);
                            case 17: // 21600
                                return ArchiveTimeSpan.FromTimes(6, 0, 0);
                            case 18: // 28800
                                return ArchiveTimeSpan.FromTimes(8, 0, 0);
                            case 19: // 43200
                                return ArchiveTimeSpan.FromTimes(12, 0, 0);
                            case 20: // 86400
                                // The longest code is built with FromDays as one day, not with
                                // FromTimes(24, 0, 0).
                                return ArchiveTimeSpan.FromDays(0, 0, 1);
                        }
                    }
                }
                else if (verGroup == 1)
                {
                    var sTimeSpan = equipSettingsInfo["UnitCode1"];
                    if (sTimeSpan != null && int.TryParse(sTimeSpan, out var timeSpan))
                    {
                        // For example, 5400 seconds gives hours 1, minutes 30 and seconds 0, which
                        // is 1:30:00. The result is returned only if IsPartOf(86400) accepts it.
                        // Values above 86400 are dropped before any conversion.
                        if (timeSpan <= 86400) // Не более 24 часов для метода TryGetDatabaseSpan.
                        {
                            ArchiveTimeSpan aTimeSpan;
                            if (timeSpan == 86400)
                            {
                                // This branch runs only when timeSpan equals 86400 exactly, so
                                // days is always 1.
                                var days = timeSpan / 86400;
                                aTimeSpan = ArchiveTimeSpan.FromDays(0, 0, days);
                            }
                            else
                            {
                                var hours = timeSpan / 3600;
                                var minutes = (timeSpan % 3600) / 60;
                                var seconds = timeSpan % 60;
                                aTimeSpan = ArchiveTimeSpan.FromTimes(hours, minutes, seconds);
                            }
                            if (aTimeSpan.IsPartOf(86400)) return aTimeSpan;
                        }
                    }
                }
            }
            catch
            {
                // Any exception while building the span turns into Empty. Callers then see the
                // same result as for missing settings.
                return ArchiveTimeSpan.Empty;
            }
            return ArchiveTimeSpan.Empty;
        }

        /// <summary>
        /// Найти таблицу архива.
        /// </summary>
        /// <param name="archiveTimeSpan">Интервал между записями.</param>
        protected override TableInfo? OnFindArchiveTable(ArchiveTimeSpan archiveTimeSpan)
        {
            // Only the standard hour archive span is matched, and it resolves to table 69667.
            // Every other span, including intervals the device itself may be set to, returns null.
            if (archiveTimeSpan == ArchiveTimeSpan.ArchiveSpans[ArchiveTypeEnum.Hour])
                return Tables[69667];
            return null;
        }

        /// <summary>
        /// Вызывается при определении событий параметра.
        /// </summary>
        /// <param name="args"></param>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            // The cases match by the same string names used for the event groups in the
            // constructor. The numbers are bit positions inside each status word. Keys and
            // accident groups use bits 0 to 5, deviations use 0 to 7, and the regime word uses 0
            // to 3.
            switch (args.EquipEventGroup.Name)
            {
                case "НС_предохр":
                    args.DefineEquipEvent(0, "Предохр. Ключ 1");
                    args.DefineEquipEvent(1, "Предохр. Ключ 2");
                    args.DefineEquipEvent(2, "Предохр. Ключ 3");
                    args.DefineEquipEvent(3, "Предохр. Ключ 4");
                    args.DefineEquipEvent(4, "Предохр. Ключ 5");
                    args.DefineEquipEvent(5, "Предохр. Ключ 6");
                    break;
                case "НС_сбои_изм":
                    args.DefineEquipEvent(0, "Сбой изм. Датчик №1 #tнар");
                    args.DefineEquipEvent(1, "Сбой изм. Датчик №2 #tвн");
                    args.DefineEquipEvent(2, "Сбой изм. Датчик №3 #tпр");
                    args.DefineEquipEvent(3, "Сбой изм. Датчик №4 #tобр");
                    args.DefineEquipEvent(4, "Сбой изм. Датчик №5 #tГВС");
                    args.DefineEquipEvent(5, "Сбой изм. Датчик №6 #tобрТС");
                    break;
                case "НС_аварии":
                    args.DefineEquipEvent(0, "Авария. Насос отопления 1");
                    args.DefineEquipEvent(1, "Авария. Насос отопления 2");
                    args.DefineEquipEvent(2, "Авария. Насос ГВС 1");
                    args.DefineEquipEvent(3, "Авария. Насос ГВС 2");
                    args.DefineEquipEvent(4, "Авария. P отопления");
                    args.DefineEquipEvent(5, "Авария. P ГВС");
                    break;
                case "НС_отклон":
                    args.DefineEquipEvent(0, "Отклонение tпр положительное");
                    args.DefineEquipEvent(1, "Отклонение tпр отрицательное");
                    args.DefineEquipEvent(2, "Отклонение tобр положительное");
                    args.DefineEquipEvent(3, "Отклонение tобр отрицательное");
                    args.DefineEquipEvent(4, "Отклонение tГВС положительное");
                    args.DefineEquipEvent(5, "Отклонение tГВС отрицательное");
                    args.DefineEquipEvent(6, "Отклонение ЦИРК.ГВС положительное");
                    args.DefineEquipEvent(7, "Отклонение ЦИРК.ГВС отрицательное");
                    break;
                case "НС_нешт_реж":
                    args.DefineEquipEvent(0, "Огр. tобр. ТС");
                    args.DefineEquipEvent(1, "Огр. QТСmax");
                    args.DefineEquipEvent(2, "Огр. QТСmin");
                    args.DefineEquipEvent(3, "Рег. по tпр");
                    break;
            }
        }

        /// <summary>
        /// Вызывается при определении значений параметров.
        /// </summary>
        /// <param name="args"></param>
        protected override void OnDefineEquipTypeParamInfos(DefineEquipTypeParamInfosEventArgs args)
        {
            #region Определение значений параметров.

            // Скорость (бод)
            args.Define(69102).DefineValues("1200", "2400", "4800", "9600", "19200", "38400", "57600",
                "115200");

            // Each Define call attaches an ordered label list to one parameter id or to every id
            // in an array. Duplicate labels further down keep their place in the list, so the
            // lists are positional and not sets of distinct names.
            args.Define(69103).DefineValues("Нет", "Да");

            // "не исп." appears at three positions, which keeps "Ethernet" as the sixth entry.
            args.Define(new[] { 69104, 69105 })
                .DefineValues("Пустой", "не исп.", "Токовый", "не исп.", "не исп.", "Ethernet");

            // All nine ids in the array share this five-label list.
            args.Define(new[] { 69106, 69107, 69108, 69109, 69110, 69111, 69112, 69113, 69114 })
                .DefineValues("Отключен", "Логический", "Импульсный", "Частотный", "Отсутствует");

            args.Define(new[] { 69115, 69116, 69117, 69118, 69119, 69120, 69121, 69122, 69123 })
                .DefineValues("Низкий", "Высокий");

            args.Define(new[]
                {
                    69124, 69125, 69126, 69127, 69128, 69129, 69130, 69131, 69132, 69133, 69134, 69135,
                    69136, 69137, 69138, 69139, 69140, 69141
                })
                .DefineValues("Нет", "пусто");

            args.Define(new[] { 69142, 69143, 69144, 69145, 69146, 69147, 69148, 69149, 69150 })
                .DefineValues("Нет", "Сигн. аварии");

            // The labels here are the digit strings "0", "1" and "2", not numbers.
            args.Define(new[] { 69151, 69152 }).DefineValues("0", "1", "2");
            args.Define(new[] { 69153, 69154 }).DefineValues("0-5", "0-20", "4-20");

            // Настройки дисплея:
            args.Define(69157).DefineValues("нет перевода", "стандартный", "пользоват.");
            args.Define(69158).DefineValues("Выкл", "Вкл");

            args.Define(69159).DefineValues("нет", "двунапр.", "однонап.");
            args.Define(69160).DefineValues("прямое", "модем");

            args.Define(new[]
                {
                    69162, 69163, 69164, 69165, 69166, 69167, 69168, 69169, 69170, 69171, 69172,
                    69173, 69174, 69175, 69176, 69177, 69178, 69179
                })
                .DefineValues("...", "Старт");

            args.Define(69180).DefineValues("РАБОТА", "СЕРВИС", "НАСТРОЙКА", "ТЕСТ");

            // Тип регулируемого параметра
            args.Define(new[] { 69181, 69182, 69183, 69184, 69185, 69186, 69187, 69188 })
                .DefineValues("CONST", "ЛЕТНИЙ", "КОМФОРТ", "ЭКОНОМ", "ОПТИМ", "ЖКХ");

            args.Define(new[] { 69189, 69190, 69191, 69192, 69193, 69194 })
                .DefineValues("НО", "НЗ");

            args.Define(new[] { 69195, 69196 }).DefineValues("нет", "tпр", "tобр", "tГВС", "Qцирк");

            args.Define(69197).DefineValues("tпр+", "tобр+", "tГВС+", "Насос1отоп", "Насос1ГВС");

            args.Define(69198).DefineValues("tпр-", "tобр-", "tГВС-", "Насос2отоп", "Насос2ГВС");

            args.Define(69199).DefineValues("tпр+", "tобр+", "tГВС+", "Насос1отоп", "Насос1ГВС");

            args.Define(69200).DefineValues("tпр-", "tобр-", "tГВС-", "Насос2отоп", "Насос2ГВС");

            // "нет" fills the first three positions, so "Насос1отоп" is the fourth entry. 69202
            // below follows the same layout.
            args.Define(69201).DefineValues("нет", "нет", "нет", "Насос1отоп", "Насос1ГВС", "сигн. авар", "таймер");

            args.Define(69202).DefineValues("нет", "нет", "нет", "Насос2отоп", "Насос2ГВС", "сигн. авар", "таймер");

            args.Define(69203).DefineValues("нет", "QТС");

            args.Define(69204).DefineValues("нет", "QГВС", "QХВ");

            args.Define(69205).DefineValues("tпр", "tпр-tобр", "дисп");

            // Коррекция вых. пар. по наружной темп.
            args.Define(new[] { 69206, 69207, 69208 }).DefineValues("нет", "есть");

            // Режим работы насоса:
            args.Define(new[] { 69209, 69210, 69211, 69212, 69213, 69214, 69215, 69216, 69217 })
                .DefineValues("РУЧНОЙ", "АВТОМАТ");

            // The ids in one array do not have to be consecutive. 69218 and 69224 share a list,
            // while the ids between them get other lists or none.
            args.Define(new[] { 69218, 69224 }).DefineValues("НАСОС 1", "НАСОС 2", "ОДНОВРЕМЕННО", "ПООЧЕРЕДНО", "ВЫКЛЮЧЕНЫ");

            // Nine labels: the seven weekdays starting with Sunday, then "ежедн." and "нет".
            args.Define(new[] { 69219, 69221, 69225 })
                .DefineValues("воскр", "понед", "вторн", "среда", "четв.", "пятн.", "субб.", "ежедн.", "нет");

            args.Define(69228).DefineValues("нет", "да");

            // Огр. по расходу:
            args.Define(new[] { 69234, 69235, 69236, 69237, 69238, 69239 })
                .DefineValues("нет", "есть");

            args.Define(new[] { 69240, 69241, 69242, 69243, 69244, 69245 })
                .DefineValues("НО", "НЗ");

            args.Define(new[] { 69248, 69249, 69250, 69251, 69252, 69253 })
                .DefineValues("отключ.", "разреш.", "отложен");

            args.Define(new[] { 69254, 69255, 69256, 69257, 69258, 69259 })
                .DefineValues("отключ.", "сброс", "разреш.", "отложен");

            args.Define(new[]
                {
                    69260, 69261, 69262, 69263, 69264, 69265, 69266, 69267, 69268, 69269, 69270,
                    69271
                })
                .DefineValues("отключ.", "разреш.");

            args.Define(new[] { 69272, 69273 }).DefineValues("нет", "да");

            // Тип датчика:
            args.Define(new[] { 69302, 69305, 69308, 69311, 69314, 69317 })
                .DefineValues("Pt", "Cu");
            // These labels keep a comma as the decimal mark because they are display strings and
            // are never parsed.
            args.Define(new[] { 69303, 69306, 69309, 69312, 69315, 69318 })
                .DefineValues("1,385", "1,391", "1,426", "1,428");
            args.Define(new[] { 69304, 69307, 69310, 69313, 69316, 69319 })
                .DefineValues("10", "50", "100", "500");

            args.Define(69583).DefineValues("зимнее", "летнее");

            // Unlike 69219, this list starts at Sunday and has only the seven day labels.
            args.Define(69584).DefineValues("Вс", "Пн", "Вт", "Ср", "Чт", "Пт", "Сб");
            // Ошибка измерения
            args.Define(new[] { 69585, 69586, 69587, 69588, 69589, 69590, 69591, 69592, 69593 })
                .DefineValues("Без ошибок", "F > Fмакс.", "Имп.>Норма", "Дырка", "Нар. границ");
            // Nine ids, 69594 to 69602, share a two-label good/fault list.
            args.Define(new[]
                {
                    69594, 69595, 69596, 69597, 69598, 69599, 69600, 69601, 69602
                })
                .DefineValues("Исправен", "Не исправен");

            // Область изменения
            args.Define(new[] { 69603, 69604 }).DefineValues("Без ошибок", "Знач. > ВГ",
                "Знач. < НГ");

            // Нас. канала (состояние)
            args.Define(new[] { 69609, 69610, 69611, 69612, 69613, 69614 })
                .DefineValues("откл", "вкл");
            // Состояние преобразователя (Нет ошибки/Авария)
            args.Define(69615).DefineValues("норма", "авария");
            #endregion
        }
    }
}
