/*
 * Describes MULTICAL 66-C/D/E heat meters to the framework. The constructor registers protocols,
 * connection groups, one measuring system with five channels, the device settings and five archive
 * tables, all keyed by numeric ParamIds. Settings read from the meter go through
 * OnProcessEquipSettingResponses into EquipSettingsInfo, are validated by OnCheckEquipSettings,
 * and the version string is mapped to a variant group by OnGetVersionGroup. OnDefineTable lays out
 * each archive's fields by table ParamId. OnMakePresentRowBegin then slices the Mode1 (ABCCCCCC)
 * and Mode2 (DDEFFGGMN) strings to choose units, scaling and integrator limits for each row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ObvaTo.Data.EquipType.Specified.Multical.Common;
// The 66-C/D/E reads the same ABCCCCCC code table as MULTICAL III (same lookups, same CCC codes).
using Multical66CDECodes = ObvaTo.Data.EquipType.Specified.Multical.Common.MulticalIIICodes;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    /// <summary>
    /// Поддержка теплосчетчиков MULTICAL 66-C/D/E.
    /// </summary>
    public class EquipTypeInfo_Multical66CDE : EquipTypeInfo
    {
        /// <summary>
        /// Создает экземпляр класса.
        /// </summary>
        /// <param name="settings">Настройки типа.</param>
        internal EquipTypeInfo_Multical66CDE(EquipTypeInfoSettings settings) : base(settings, EquipTypeCategoryEnum.Custom)
        {
            // Only the current-parameter and archive capability flags are set for this type.
            this.Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;

            this.DefaultBusAddress = 0x00;

            // Определение протоколов.
            this.DefineProtocol(0, "300/1200 7E2");
            // Protocol indices 0–2 each carry one line setting. Index 0 is the only 7E2 entry and
            // names two baud rates in one string.
            this.DefineProtocol(1, "9600 8N1");
            this.DefineProtocol(2, "19200 8N1");

            // Установка групп соединений и соответствующих им регламентов.
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.ComPort);
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.Modem);
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.ASSV);
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.ASEV);
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.TELEOFIS_WRX);
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.Esco_GPRS);
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.Eldis210x_GPRS);
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.Eldis310x_GPRS);
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.GPRS);
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.Bars02Multiport_GPRS);
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.Usr_Gprs232_730);
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.iRZ_ATM);
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.BitCordSprutNet);
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.PulsarGPRS);
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.Robustel);
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.Ebyte);
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.Lers_Lite);
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.Lers_Plus);
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.Karat902);

            // Установка возможных типов системы.
            this.SchemeSystemType = SchemeSystemTypeEnum.SO | SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.STV;

            // Определение параметров.

            // DefineMeasureParam: если просто один параметр, то указываем его ParamId и группу(ы) общих параметров.
            // Если параметр относится к измерительному каналу измерительной системы, тогда указываем её ParamId, ParamId параметра и группы общих параметров
            // Если параметр относится к измерительному каналу, тогда указываем его ParamId, ParamId параметра и группы общих параметров.

            // Общие параметры для всех каналов.
            this.DefineMeasureParam(new MeasureParam("Time", 123471, CommonParamEnum.DateTime));

            // ContractDay and ContractMonth reuse ParamIds 123472 and 123473. DefineEquipSettings
            // gives the same ids to ReportingDay and ReportingMonth, and
            // OnProcessEquipSettingResponses switches on them.
            this.DefineMeasureParam(new MeasureParam("ContractDay", 123472, CommonParamEnum.ContractDay));
            this.DefineMeasureParam(new MeasureParam("ContractMonth", 123473, CommonParamEnum.ContractMonth));

            // Единая измерительная система.
            var measureSystem = new MeasureSystem(1, "ТС");
            // This single system, id 1, owns every channel built in the loop below, as well as the
            // system-level params E1_E2, Ppower1, Pflow1 and Ecold.
            this.DefineMeasureSystem(measureSystem);

            // Общие параметры для единой измерительной системы.
            this.DefineMeasureParam(new MeasureParam(measureSystem, "E1_E2", 123438, CommonParamGroupEnum.ThermalEnergyConsumed));
            // InfoCode is defined without the measuring system, as a binary status word. The next
            // line finds it by name in MeasureParams, so it has to be defined before the event
            // group is attached.
            this.DefineMeasureParam(new MeasureParam("InfoCode", 123409, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            this.DefineEquipEventGroup(this.MeasureParams["InfoCode"], new EquipEventGroup("InfoCode", BitNumberStyleEnum.BitNumber));

            // Общие параметры для единой измерительной системы подключения одного канала при схеме СО.
            this.DefineMeasureParam(new MeasureParam(measureSystem, "Ppower1", 123457));
            // Ppower1, Pflow1 and Ecold are referenced only by the monthly and yearly layouts in
            // OnDefineTable, not by the hourly or daily ones.
            this.DefineMeasureParam(new MeasureParam(measureSystem, "Pflow1", 123407));
            this.DefineMeasureParam(new MeasureParam(measureSystem, "Ecold", 123439));

            // Измерительный канал.
            MeasureChannelGroup measureChannelGroup = new MeasureChannelGroup();
            // Every channel created in the loop is built against this one group.
            this.DefineMeasureChannelGroup(measureChannelGroup);

            // The arrays are read with index i - 1. volIndexes, weightIndexes and pIndexes
            // therefore cover channels 1–2, and tIndexes covers channels 1–3. Widening those
            // branches needs matching array entries. tIndexes is ordered so that T2 gets 123452
            // and T3 gets 123451.
            int[] volIndexes = new int[] { 123440, 123441 };
            int[] weightIndexes = new int[] { 123442, 123443 };
            int[] tIndexes = new int[] { 123450, 123452, 123451 };
            int[] pIndexes = new int[] { 123453, 123454 };

            // Five channels are created, each allowing the same eight scheme channel types. The
            // params a channel gets depend on i: channel 1 gets V1, M1, P1 and T1; channel 2 gets
            // V2, M2, P2 and T2; channel 3 gets only T3; channel 4 gets volA and elA; channel 5
            // gets volB and elB.
            for (int i = 1; i <= 5; i++)
            {
                // Создание канала.
                MeasureChannel measureChannel = new MeasureChannel(measureChannelGroup, i, $"Канал {i}", measureSystem,
                    SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.SO_out_rev,
                    SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out,
                    SchemeChannelTypeEnum.Refill, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV);
                // The channel is defined before its params, which are constructed with a reference
                // to it.
                this.DefineMeasureChannel(measureChannel);

                // Общие параметры для канала 1, 2
                if (i <= 2)
                {
                    // The names built here ("V1", "M2", "P1" and so on) are the exact keys that
                    // OnDefineTable later looks up in MeasureParams.
                    this.DefineMeasureParam(new MeasureParam(measureChannel, "V" + i.ToString(), volIndexes[i - 1], CommonParamEnum.Volume));
                    this.DefineMeasureParam(new MeasureParam(measureChannel, "M" + i.ToString(), weightIndexes[i - 1], CommonParamEnum.Weight));
                    this.DefineMeasureParam(new MeasureParam(measureChannel, "P" + i.ToString(), pIndexes[i - 1], CommonParamEnum.Pressure));
                }

                // Общие параметры для канала 1, 2, 3
                if (i <= 3)
                {
                    // For i = 3 this yields T3 with tIndexes[2] = 123451. Because the else-if
                    // chain follows, channels 1–3 never receive volA/elA or volB/elB.
                    this.DefineMeasureParam(new MeasureParam(measureChannel, "T" + i.ToString(), tIndexes[i - 1], CommonParamEnum.Temperature));
                }
                else if (i == 4)
                {
                    // volA and elA share ParamId 123415 and one channel. OnMakePresentRowBegin
                    // copies InputA into only one of them per row, chosen by the unit that the FF
                    // code gives InputA.
                    this.DefineMeasureParam(new MeasureParam(measureChannel, "volA", 123415, CommonParamEnum.Volume));
                    this.DefineMeasureParam(new MeasureParam(measureChannel, "elA", 123415, CommonParamEnum.ElectricEnergyActiveDirect));
                }
                else if (i == 5)
                {
                    // Input B follows the same pairing with ParamId 123416, filled from InputB.
                    this.DefineMeasureParam(new MeasureParam(measureChannel, "volB", 123416, CommonParamEnum.Volume));
                    this.DefineMeasureParam(new MeasureParam(measureChannel, "elB", 123416, CommonParamEnum.ElectricEnergyActiveDirect));
                }
            }

            // Определение настроек прибора
            this.DefineEquipSettings();

            // Определение таблиц
            this.DefineTable(new TableInfo(Archive_Hour, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 960), null, null);
            // Each table is keyed by an Archive_* constant, which OnDefineTable and
            // OnMakePresentRowBegin compare against. The hourly, daily, monthly and yearly tables
            // are time-keyed, with 960, 60, 36 and 15 as their last argument. The InfoCode table
            // is index-keyed, with 10 and false in the flag position.
            this.DefineTable(new TableInfo(Archive_Day, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 60), null, null);
            this.DefineTable(new TableInfo(Archive_Month, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 36), null, null);
            this.DefineTable(new TableInfo(Archive_Year, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Year, 15), null, null);
            this.DefineTable(new TableInfo(Archive_Infocode, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 10), null, null);
        }

        /// <summary>
        /// Описание ParamId архивов оборудования.
        /// </summary>
        private const int Archive_Hour = 123466;
        /// <summary>
        /// These constants are case labels in OnDefineTable's switch. C# rejects repeated case
        /// labels, so two equal values here would not compile.
        /// </summary>
        private const int Archive_Day = 123467;
        private const int Archive_Month = 123468;
        private const int Archive_Year = 123469;
        private const int Archive_Infocode = 123470;

        /// <summary>
        /// Задает настройки прибора.
        /// </summary>
        private void DefineEquipSettings()
        {
            // es holds the setting returned by DefineSettings so its value list can be filled;
            // only Version uses it.
            EquipSettingParam es;

            // Version is a List setting. Its keys "00", "80" and "60" are two-character prefixes
            // that OnGetVersionGroup maps to groups 0, 1 and 2 respectively.
            es = this.DefineSettings(new EquipSettingParam(123418, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.List));
            es.values.Add("00", "MULTICAL 66-C");
            es.values.Add("80", "MULTICAL 66-D");
            es.values.Add("60", "MULTICAL 66-E");

            this.DefineSettings(new EquipSettingParam(123410, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));
            // Mode1 and Mode2 are kept as raw strings. OnMakePresentRowBegin slices them at fixed
            // positions: Mode1 up to index 7 and Mode2 up to index 6. Those Substring calls
            // therefore need at least 8 and 7 characters.
            this.DefineSettings(new EquipSettingParam(123459, EquipSettingParamPurposeEnum.All, null, "Mode1", "№ программы ABCCCCCC", EquipSettingParamValueTypeEnum.String));  // буквенно-цифровое значение, 8 символов
            this.DefineSettings(new EquipSettingParam(123460, EquipSettingParamPurposeEnum.All, null, "Mode2", "Шифр конфигурации DDEFFGGMN", EquipSettingParamValueTypeEnum.String));  // буквенно-цифровое значение, 9 символов
            // ReportingDay and ReportingMonth are forced into range when read; see
            // OnProcessEquipSettingResponses.
            this.DefineSettings(new EquipSettingParam(123472, EquipSettingParamPurposeEnum.All, null, "ReportingDay", "Отчетный день"));
            this.DefineSettings(new EquipSettingParam(123473, EquipSettingParamPurposeEnum.All, null, "ReportingMonth", "Отчетный месяц"));
        }
        
        /// <summary>
        /// Обрабатывает ответы оборудования, полученные при запросе настроек.
        /// </summary>
        /// <param name="esProcessInfo">Сведения о опросе настроек прибора.</param>
        /// <param name="responses">Полученные в результате запроса ответы.</param>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            // Each response is parsed once and routed by its ParamId, and only its first parsed
            // value is used. Ids not listed in the switch are ignored.
            foreach (RequestDef request in responses)
            {
                ResponseData responseData = ResponseData.Parse(request);
                switch (request.ParamId)
                {
                    case 123418:
                        esProcessInfo.EquipSettingsInfo["Version"] = responseData.Values[0];
                        break;
                    case 123460:
                        esProcessInfo.EquipSettingsInfo["Mode2"] = responseData.Values[0];
                        break;
                    case 123410:
                        // The serial number is written to TempData rather than through the
                        // settings indexer used for the other ids, and OnCheckEquipSettings never
                        // looks at it.
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = responseData.Values[0];
                        break;
                    case 123459:
                        esProcessInfo.EquipSettingsInfo["Mode1"] = responseData.Values[0];
                        break;
                    case 123472:
                        // A non-numeric day, or one outside 1–28, is replaced by "1": "31" and
                        // "ab" both store "1", while "15" is stored as read. The 1–28 range is the
                        // same one OnCheckEquipSettings enforces.
                        if (Int32.TryParse(responseData.Values[0], out int day) && day >= 1 && day <= 28)
                            esProcessInfo.EquipSettingsInfo["ReportingDay"] = responseData.Values[0];
                        else
                            esProcessInfo.EquipSettingsInfo["ReportingDay"] = "1";
                        break;
                    case 123473:
                        // The month follows the same rule with range 1–12, so "13" or "" both
                        // become "1".
                        if (Int32.TryParse(responseData.Values[0], out int month) && month >= 1 && month <= 12)
                            esProcessInfo.EquipSettingsInfo["ReportingMonth"] = responseData.Values[0];
                        else
                            esProcessInfo.EquipSettingsInfo["ReportingMonth"] = "1";
                        break;
                }
            }
        }
        /// <summary>
        /// Проверяет корректность настроек прибора.
        /// </summary>
        /// <param name="equipSettings">Считанные с прибора настройки.</param>
        /// <param name="checkReason">Причина проверки.</param>
        /// <returns>Ok - если настройки корректны, иначе сочетание флагов, описывающих проблемы.</returns>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            // Problems are OR-ed into one flag value, so several can be reported together.
            // Repeated NoSettings hits still leave a single NoSettings bit.
            var res = EquipSettingsCheckResultEnum.Ok;

            // The version counts only if OnGetVersionGroup recognises its first two characters;
            // otherwise NoVersion is added.
            if (this.OnGetVersionGroup(equipSettings.Version) == -1)
                res |= EquipSettingsCheckResultEnum.NoVersion;

            // Builds the keys "Mode1" and "Mode2"; either one missing or at its default adds
            // NoSettings.
            for (int i = 1; i <= 2; i++)
            {
                if (equipSettings["Mode" + i.ToString()].IsNullOrDefaultValue())
                    res |= EquipSettingsCheckResultEnum.NoSettings;
            }

            // Repeats the range rule applied when reading. A value stored some other way, such as
            // "0" or "29", still fails here.
            string strDay = equipSettings["ReportingDay"];
            if (strDay.IsNullOrDefaultValue() || !Int32.TryParse(strDay, out int day) || day < 1 || day > 28)
                res |= EquipSettingsCheckResultEnum.NoSettings;

            string strMonth = equipSettings["ReportingMonth"];
            if (strMonth.IsNullOrDefaultValue() || !Int32.TryParse(strMonth, out int month) || month < 1 || month > 12)
                res |= EquipSettingsCheckResultEnum.NoSettings;

            // For example, an unrecognised version together with an empty Mode2 returns NoVersion
            // | NoSettings.
            return res;
        }
        /// <summary>
        /// Определяет группу исполнений по версии ПО оборудования.
        /// </summary>
        /// <param name="version">Версия.</param>
        /// <returns>Номер группы исполнений, либо -1, если версия не распознана.</returns>
        protected override int OnGetVersionGroup(string version)
        {
            // Null, empty or whitespace-only input returns -1 before Substring is reached.
            if (StringHelper.IsNullOrWhiteSpace(version))
                return -1;

            // Only the first two characters are parsed. "80…" gives prefix 80, which lies in
            // 80–99, so the result is group 1; "60…" gives 2 and "00…" gives 0, matching the three
            // Version list entries. Group numbers do not rise with the prefix.
            if (Int32.TryParse(version.Substring(0, 2), out int prefix))
            {
                if (prefix >= 00 && prefix <= 59)
                    return 0;
                else if (prefix >= 60 && prefix <= 79)
                    return 2;
                else if (prefix >= 80 && prefix <= 99)
                    return 1;
            }

            // Reached when the two characters are not an integer, or parse to a value outside 0–99
            // such as "-5".
            return -1;
        }

        /// <summary>
        /// Метод, определяющий тип записей в таблице.
        /// </summary>
        /// <param name="tableInfo">Таблица, для которой требуется определить тип временной отметки.</param>
        /// <returns>Тип записей в таблице.</returns>
        protected override TableRowTimeTypeEnum OnGetTableRowTimeType(TableInfo tableInfo)
        {
            // Every table, whatever its ParamId, is reported as stamping a row at the end of its
            // interval.
            return TableRowTimeTypeEnum.EndOfInterval;
        }

        /// <summary>
        /// Метод определения полей таблицы по ParamId таблицы.
        /// </summary>
        /// <param name="args">Аргументы определения таблицы.</param>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            // Fields are added in order. Each device-side field carries a RealDeviceDataType whose
            // last argument counts up from 0 in that order. Fields built with
            // TableFieldDataType.None and no device type are derived fields; OnMakePresentRowBegin
            // fills them from InputA/InputB or TA2/TA3.
            switch (args.Table.ParamId)
            {
                // Hour and Day share one layout. Their accumulating values go through
                // DefineMakeTotal, whereas Month and Year use DefineMakeDelta.
                case Archive_Hour:
                case Archive_Day:
                    // Общие для всех версий поля.
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(uint), 7, 0, 0)));
                    // E1_E2, M1 and M2 are looked up by the names given in the constructor, so
                    // those names must already be defined there.
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["E1_E2"], "E1_E2", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 5, 8, 1)));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["M1"], "M1", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 5, 14, 2)));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["M2"], "M2", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 5, 20, 3)));

                    // InputA is the raw device value. volA and elA have no device type of their
                    // own; OnMakePresentRowBegin gives one of them InputA's value and settings,
                    // depending on the unit derived from the FF code.
                    args.Fields.Add(new TableFieldInfo("InputA", TableFieldDataType.Double, TableFieldDataType.None, new RealDeviceDataType(typeof(float), 5, 26, 4)));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["volA"], "volA", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.None, TableFieldDataType.Double)); // из InputA
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["elA"], "elA", MeasureUnitGroupTypeEnum.ElectricEnergyActive, TableFieldDataType.None, TableFieldDataType.Double)); // из InputA

                    args.Fields.Add(new TableFieldInfo("InputB", TableFieldDataType.Double, TableFieldDataType.None, new RealDeviceDataType(typeof(float), 5, 32, 5)));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["volB"], "volB", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.None, TableFieldDataType.Double)); // из InputB
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["elB"], "elB", MeasureUnitGroupTypeEnum.ElectricEnergyActive, TableFieldDataType.None, TableFieldDataType.Double)); // из InputB

                    // Pressures and temperatures are plain fields, not integrators.
                    // OnMakePresentRowBegin gives them a divide-by-100 conversion.
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["P1"], "P1", MeasureUnitTypeEnum.Bar, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 5, 38, 6)));
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["P2"], "P2", MeasureUnitTypeEnum.Bar, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 5, 44, 7)));

                    // The device order is T1, T3, T2, which differs from the param numbering.
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["T1"], "T1", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 5, 50, 8)));
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["T3"], "T3", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 5, 56, 9)));
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["T2"], "T2", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 5, 62, 10)));

                    // InfoCode is the last device field of the row and is defined with
                    // DefineEventPair; the events for its group are listed in OnGetEquipEvents.
                    args.DefineEventPair(new TableFieldInfo(this.MeasureParams["InfoCode"], "InfoCode", TableFieldDataType.UInt16, new RealDeviceDataType(typeof(byte), 7, 68, 11)));
                    break;
                // The Month and Year layouts match up to Ppower1. Year then inserts Pkdate, which
                // shifts Pflow1, V2, Ecold and InfoCode one slot later (InfoCode moves from 88/11
                // to 96/12).
                case Archive_Month:
                    // Общие для всех версий поля.
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(uint), 7, 0, 0)));
                    // Counters in this table are turned into per-period deltas, each given
                    // ZeroValue_10_000_000.
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["E1_E2"], "E1_E2", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 7, 8, 1)), ZeroValue_10_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["V1"], "V1", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 7, 16, 2)), ZeroValue_10_000_000);

                    // TA2 is read raw. The Mode2 character at index 2 decides whether it is
                    // treated as thermal energy or temperature, and its value is then copied to
                    // TA2_Ther or TA2_Temp.
                    args.Fields.Add(new TableFieldInfo("TA2", TableFieldDataType.Double, TableFieldDataType.None, new RealDeviceDataType(typeof(float), 7, 24, 3))); 
                    // TA2_Ther and TA2_Temp are named fields with no MeasureParam. Only the _Ther
                    // field is made into a delta; _Temp is a plain field.
                    args.DefineMakeDelta(new TableFieldInfo("TA2_Ther", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_10_000_000); // из TA2
                    args.Fields.Add(new TableFieldInfo("TA2_Temp", MeasureUnitTypeEnum.Celsius, TableFieldDataType.None, TableFieldDataType.Double)); // из TA2

                    args.Fields.Add(new TableFieldInfo("TA3", TableFieldDataType.Double, TableFieldDataType.None, new RealDeviceDataType(typeof(float), 7, 32, 4))); 
                    args.DefineMakeDelta(new TableFieldInfo("TA3_Ther", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_10_000_000); // из TA3
                    args.Fields.Add(new TableFieldInfo("TA3_Temp", MeasureUnitTypeEnum.Celsius, TableFieldDataType.None, TableFieldDataType.Double)); // из TA3

                    // As in the hourly layout, volA/elA and volB/elB are filled from InputA and
                    // InputB rather than read directly.
                    args.Fields.Add(new TableFieldInfo("InputA", TableFieldDataType.Double, TableFieldDataType.None, new RealDeviceDataType(typeof(float), 7, 40, 5)));
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["volA"], "volA", MeasureUnitGroupTypeEnum.Volume,TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_10_000_000); // из InputA
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["elA"], "elA", MeasureUnitGroupTypeEnum.ElectricEnergyActive, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_10_000_000); // из InputA

                    args.Fields.Add(new TableFieldInfo("InputB", TableFieldDataType.Double, TableFieldDataType.None, new RealDeviceDataType(typeof(float), 7, 48, 6)));
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["volB"], "volB", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_10_000_000); // из InputB
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["elB"], "elB", MeasureUnitGroupTypeEnum.ElectricEnergyActive, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_10_000_000); // из InputB

                    // Ppower1 and Pflow1 are plain fields here, not deltas.
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["Ppower1"], "Ppower1", MeasureUnitGroupTypeEnum.ThermalPower, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 7, 56, 7)));
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["Pflow1"], "Pflow1", MeasureUnitGroupTypeEnum.VolumeExpense, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 7, 64, 8)));
                    // V2 comes after Pflow1 in device order, whereas V1 sits right after E1_E2.
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["V2"], "V2", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 7, 72, 9)), ZeroValue_10_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Ecold"], "Ecold", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 7, 80, 10)), ZeroValue_10_000_000);
                    args.DefineEventPair(new TableFieldInfo(this.MeasureParams["InfoCode"], "InfoCode", TableFieldDataType.UInt16, new RealDeviceDataType(typeof(byte), 7, 88, 11)));

                    break;
                // Same as the Month case except for Pkdate; see the note there on how it shifts
                // the later fields.
                case Archive_Year:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(uint), 7, 0, 0)));
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["E1_E2"], "E1_E2", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 7, 8, 1)), ZeroValue_10_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["V1"], "V1", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 7, 16, 2)), ZeroValue_10_000_000);

                    args.Fields.Add(new TableFieldInfo("TA2", TableFieldDataType.Double, TableFieldDataType.None, new RealDeviceDataType(typeof(float), 7, 24, 3))); 
                    args.DefineMakeDelta(new TableFieldInfo("TA2_Ther", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_10_000_000); // из TA2
                    args.Fields.Add(new TableFieldInfo("TA2_Temp", MeasureUnitTypeEnum.Celsius, TableFieldDataType.None, TableFieldDataType.Double)); // из TA2

                    args.Fields.Add(new TableFieldInfo("TA3", TableFieldDataType.Double, TableFieldDataType.None, new RealDeviceDataType(typeof(float), 7, 32, 4))); 
                    args.DefineMakeDelta(new TableFieldInfo("TA3_Ther", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_10_000_000); // из TA3
                    args.Fields.Add(new TableFieldInfo("TA3_Temp", MeasureUnitTypeEnum.Celsius, TableFieldDataType.None, TableFieldDataType.Double)); // из TA3

                    args.Fields.Add(new TableFieldInfo("InputA", TableFieldDataType.Double, TableFieldDataType.None, new RealDeviceDataType(typeof(float), 7, 40, 5)));
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["volA"], "volA", MeasureUnitGroupTypeEnum.Volume,TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_10_000_000); // из InputA
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["elA"], "elA", MeasureUnitGroupTypeEnum.ElectricEnergyActive, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_10_000_000); // из InputA

                    args.Fields.Add(new TableFieldInfo("InputB", TableFieldDataType.Double, TableFieldDataType.None, new RealDeviceDataType(typeof(float), 7, 48, 6)));
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["volB"], "volB", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_10_000_000); // из InputB
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["elB"], "elB", MeasureUnitGroupTypeEnum.ElectricEnergyActive, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_10_000_000); // из InputB

                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["Ppower1"], "Ppower1", MeasureUnitGroupTypeEnum.ThermalPower, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 7, 56, 7)));
                    // Pkdate is a DateTime device field, and the unit-assignment loop in
                    // OnMakePresentRowBegin skips it.
                    args.Fields.Add(new TableFieldInfo("Pkdate", TableFieldDataType.DateTime, new RealDeviceDataType(typeof(DateTime), 7, 64, 8)));
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["Pflow1"], "Pflow1", MeasureUnitGroupTypeEnum.VolumeExpense, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 7, 72, 9)));
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["V2"], "V2", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 7, 80, 10)), ZeroValue_10_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Ecold"], "Ecold", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 7, 88, 11)), ZeroValue_10_000_000);
                    args.DefineEventPair(new TableFieldInfo(this.MeasureParams["InfoCode"], "InfoCode", TableFieldDataType.UInt16, new RealDeviceDataType(typeof(byte), 7, 96, 12)));

                    break;
                // In this table InfoCode comes first and Time second, and Time uses device type
                // arguments 15, 8, 1, unlike the Time field of the other tables.
                case Archive_Infocode:
                    args.DefineEventPair(new TableFieldInfo(this.MeasureParams["InfoCode"], "InfoCode", TableFieldDataType.UInt16, new RealDeviceDataType(typeof(byte), 7, 0, 0)));
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(uint), 15, 8, 1)));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["E1_E2"], "E1_E2", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 7, 24, 3)));
                    break;
            }
        }

        /// <summary>
        /// Метод завершения первого этапа создания текущей строки таблицы. 
        /// Устанавливает настройки полей по кодам конфигурации прибора,
        /// переносит значения полей InputX и TAX в соответствующие поля,
        /// задает предельные значения интеграторов.
        /// </summary>
        /// <param name="args">Аргументы события.</param>
        internal override void OnMakePresentRowBegin(MakePresentRowEventArgs args)
        {
            // A null table is left alone. The ParamId test covers all five tables defined here, so
            // rows of any other table pass through unchanged.
            if (args.Table != null)
            {
                // Установка настроек полей. 
                if (   args.Table.ParamId == Archive_Hour 
                    || args.Table.ParamId == Archive_Day
                    || args.Table.ParamId == Archive_Month
                    || args.Table.ParamId == Archive_Year
                    || args.Table.ParamId == Archive_Infocode)
                {
                    // Устанавливаем настройки полей. В первую очередь определяется единица измерения объемов независимо от того, накопленные это значения, или значения за период.
                    var handledFields = args.Fields.Where(f => f.Value.Field.DataTypeRealDevice != null && f.Value.Field.StoreNatural != null).Select(f => f.Value.Field);
                    // Only device-read fields with a StoreNatural get settings. Each field takes
                    // the first rule that applies: InputA/InputB by the FF/GG code, InfoCode and
                    // Pkdate left as they are, TA2/TA3 by the Mode2 character, and otherwise the
                    // field's unit group.
                    foreach (TableFieldInfo field in handledFields)
                    {
                        if (field.Name == "InputA" || field.Name == "InputB")
                        {
                            // Substring(5, 1) takes the sixth character, "A" or "B", of "InputA"
                            // or "InputB".
                            string postfix = field.Name.Substring(5, 1); // InputA или InputB.
                            // InputA parses Mode2 indexes 3–4 (FF in DDEFFGGMN) and InputB parses
                            // indexes 5–6 (GG). For Mode2 "012345678", A reads 34 and B reads 56.
                            // If parsing fails, the field falls through to the general rules
                            // below.
                            if (   (postfix == "A" && Int32.TryParse(args.EquipSettings["Mode2"].Substring(3, 2), out int code))
                                || (postfix == "B" && Int32.TryParse(args.EquipSettings["Mode2"].Substring(5, 2), out code)))
                            {
                                // "Input" + postfix equals field.Name, so this writes the settings
                                // of the current field. The continue skips every later rule for
                                // it.
                                args.Fields["Input" + postfix].Settings = Multical66CDECodes.GetSettingsByFFGGCode(code);
                                continue;
                            }
                        }

                        // These fields keep whatever settings they already carry.
                        if (field.Name.StartsWith("InfoCode") || field.Name.StartsWith("Pkdate"))
                            continue;

                        if (field.Name == "TA2" || field.Name == "TA3")
                        {
                            // The character at index 2 of Mode2 (E in DDEFFGGMN) decides how TA2
                            // and TA3 are read.
                            string codeOfD = args.EquipSettings["Mode2"].Substring(2, 1);
                            // Codes 1, 2, 3, 5 and 9 treat TA as thermal energy, using the first
                            // CCC of Mode1 (indexes 2–4) and the unit from its B character (index
                            // 1). Codes 6 and 7 treat it as temperature. Any other code falls
                            // through to the general rules.
                            if (codeOfD == "1" || codeOfD == "2" || codeOfD == "3" || codeOfD == "5" || codeOfD == "9")
                            {
                                string ccc = args.EquipSettings["Mode1"].Substring(2, 3);
                                MeasureUnitTypeEnum bCode = MulticalMeasureUnitHelper.GetMeasureUnitByBCode(args.EquipSettings["Mode1"].Substring(1, 1));
                                args.Fields[field.Name].Settings = Multical66CDECodes.GetSettingsByCCC(ccc, MeasureUnitGroupTypeEnum.ThermalEnergy, bCode);
                                continue;
                            }
                            else if (codeOfD == "6" || codeOfD == "7")
                            {
                                // As Celsius divided by 100, a raw 2150 becomes 21.50.
                                args.Fields[field.Name].Settings = new TableFieldSettings(MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100.0d));
                                continue;
                            }
                        }

                        // This is the general rule, based on the field's own unit group. Fields
                        // with no group, or with group None, get the EmptyDash unit in the final
                        // else.
                        if (field.Settings != null && field.Settings.MeasureUnitGroup != null && field.Settings.MeasureUnitGroup.Type != MeasureUnitGroupTypeEnum.None)
                        {
                            // Temperature and pressure keep their existing unit and get a
                            // divide-by-100 conversion, so a raw 450 becomes 4.50.
                            if (field.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.Temperature || field.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.Pressure)
                            {
                                args.Fields[field.Name].Settings = new TableFieldSettings(field.Settings.MeasureUnit.Type, new ConvertInfo(ConvertTypeEnum.Divide, 100.0d));
                            }
                            else if (field.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.ThermalEnergy)
                            {
                                // Thermal energy always uses the first CCC, with the B character
                                // choosing the unit.
                                string ccc = args.EquipSettings["Mode1"].Substring(2, 3);
                                MeasureUnitTypeEnum bCode = MulticalMeasureUnitHelper.GetMeasureUnitByBCode(args.EquipSettings["Mode1"].Substring(1, 1));
                                args.Fields[field.Name].Settings = Multical66CDECodes.GetSettingsByCCC(ccc, field.Settings.MeasureUnitGroup.Type, bCode);
                            }
                            else
                            {
                                string ccc;
                                // For volume, weight, thermal power and volume flow, a name ending
                                // in "2" (V2, M2) takes the second CCC at Mode1 indexes 5–7; any
                                // other name takes the first CCC at indexes 2–4. With Mode1
                                // "01234567", M2 uses "567" and M1 uses "234".
                                if (field.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.Volume || field.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.Weight || field.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.ThermalPower || field.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.VolumeExpense)
                                {
                                    if (field.Name.EndsWith("2"))
                                    {
                                        ccc = args.EquipSettings["Mode1"].Substring(5, 3);
                                    }
                                    else
                                    {
                                        ccc = args.EquipSettings["Mode1"].Substring(2, 3);
                                    }
                                }
                                else
                                {
                                    ccc = args.EquipSettings["Mode1"].Substring(2, 3);
                                }
                                // Unlike the thermal energy branch, this one passes EmptyDash as
                                // the unit instead of a B-code unit.
                                args.Fields[field.Name].Settings = Multical66CDECodes.GetSettingsByCCC(ccc, field.Settings.MeasureUnitGroup.Type, MeasureUnitTypeEnum.EmptyDash);
                            }
                        }
                        else
                        {
                            // Fields without a usable unit group get the EmptyDash unit and no
                            // conversion.
                            args.Fields[field.Name].Settings = new TableFieldSettings(MeasureUnitTypeEnum.EmptyDash);
                        }
                    }

                    // Объемы определенные по данным из InputX.
                    var postfixes = new string[] { "A", "B" };
                    // Routes InputA and InputB into their derived fields. Cubic metres go to
                    // volA/volB and electrical kWh go to elA/elB; both settings and value are
                    // copied. Any other unit leaves the vol and el fields untouched.
                    foreach (string postfix in postfixes)
                    {
                        if (args.Fields.TryGetValue("Input" + postfix, out PresentField inputX))
                        {
                            // The unit tested here is the one assigned by the FF/GG rule in the
                            // loop above.
                            switch (args.Fields["Input" + postfix].Settings.MeasureUnit.Type)
                            {
                                case MeasureUnitTypeEnum.MeterCubic:
                                    if (!args.Fields.ContainsKey("vol" + postfix))
                                        return;
                                    args.Fields["vol" + postfix].Settings = inputX.Settings;
                                    args.Fields["vol" + postfix].Value = inputX.Value;
                                    break;
                                case MeasureUnitTypeEnum.KiloWattHour_E:
                                    if (!args.Fields.ContainsKey("el" + postfix))
                                        return;
                                    args.Fields["el" + postfix].Settings = inputX.Settings;
                                    args.Fields["el" + postfix].Value = inputX.Value;
                                    break;
                            }
                        }
                    }

                    // Температура и энергия определенные по данным из TAX (если вход настроен на измерение температуры или на измерение временных единиц).
                    var indexesOfTA = new string[] { "2", "3" };
                    // TA2 and TA3 are routed the same way by unit group: Temperature goes to
                    // TAn_Temp and ThermalEnergy goes to TAn_Ther. These fields exist only in the
                    // Month and Year layouts.
                    foreach (string index in indexesOfTA)
                    {
                        // A TA field whose settings carry no unit group is skipped.
                        if (args.Fields.TryGetValue("TA" + index, out PresentField ta) && args.Fields["TA" + index].Settings.MeasureUnitGroup != null)
                        {
                            switch (args.Fields["TA" + index].Settings.MeasureUnitGroup.Type)
                            {
                                case MeasureUnitGroupTypeEnum.Temperature:
                                    if (!args.Fields.ContainsKey("TA" + index + "_Temp"))
                                        return;
                                    // Settings and value are both copied, so TA2_Temp carries the
                                    // same scaling as TA2.
                                    args.Fields["TA" + index + "_Temp"].Settings = ta.Settings;
                                    args.Fields["TA" + index + "_Temp"].Value = ta.Value;
                                    break;
                                case MeasureUnitGroupTypeEnum.ThermalEnergy:
                                    if (!args.Fields.ContainsKey("TA" + index + "_Ther"))
                                        return;
                                    args.Fields["TA" + index + "_Ther"].Settings = ta.Settings;
                                    args.Fields["TA" + index + "_Ther"].Value = ta.Value;
                                    break;
                            }
                        }
                    }

                    // Дозаполнение полей поставщика значения totalFields настройками поля добавленного поля storePresent.
                    var essentialFields = args.Fields.Where(f => f.Value.Field.StorePresent != null).Select(f => f.Value.Field);
                    // For each field with StorePresent, the companion field named with
                    // TotalFieldPostfix, if present, receives the same settings as the field
                    // itself.
                    foreach (TableFieldInfo field in essentialFields)
                    {
                        if (args.Fields.ContainsKey(field.Name + TotalFieldPostfix))
                            args.Fields[field.Name + TotalFieldPostfix].Settings = args.Fields[field.Name].Settings;
                    }

                    // Установки настроек и параметров интеграторов.
                    foreach (PresentIntegrator pi in args.Integrators)
                    {
                        // Only MakeDelta integrators whose total field has non-default settings
                        // get a MaxValue. The MakeTotal integrators of the Hour, Day and InfoCode
                        // tables are not touched here.
                        if (pi.Integrator.Type == TableIntegratorTypeEnum.MakeDelta && !pi.TotalField.Settings.IsNullOrDefaultValue())
                        {
                            // vol* and el* deltas take their limit from their input's code: names
                            // ending in "A" use Mode2 indexes 3–4 and names ending in "B" use
                            // indexes 5–6. The limit is CCCTableHelper.INTEGRATOR_LIMIT_VALUE
                            // passed through that code's conversion.
                            if (pi.DeltaField.Field.Name.StartsWith("vol") || pi.DeltaField.Field.Name.StartsWith("el"))
                            {
                                if ((pi.DeltaField.Field.Name.EndsWith("A") && Int32.TryParse(args.EquipSettings["Mode2"].Substring(3, 2), out int xfield)) || (pi.DeltaField.Field.Name.EndsWith("B") && Int32.TryParse(args.EquipSettings["Mode2"].Substring(5, 2), out xfield)))
                                {
                                    TableFieldSettings settings = Multical66CDECodes.GetSettingsByFFGGCode(xfield);
                                    pi.MaxValue = settings.Convert.Convert(CCCTableHelper.INTEGRATOR_LIMIT_VALUE);
                                }
                            }
                            else
                            {
                                string ccc;
                                // Other deltas choose their CCC the same way as the unit rule
                                // above: volume, weight, power and flow names ending in "2" use
                                // the second CCC, and everything else uses the first.
                                // GetIntegratorLimitValueByCCC then derives the limit from that
                                // CCC and the delta field's settings.
                                if (pi.DeltaField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.Volume || pi.DeltaField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.Weight || pi.DeltaField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.ThermalPower || pi.DeltaField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.VolumeExpense)
                                {
                                    if (pi.DeltaField.Field.Name.EndsWith("2"))
                                    {
                                        ccc = args.EquipSettings["Mode1"].Substring(5, 3);
                                    }
                                    else
                                    {
                                        ccc = args.EquipSettings["Mode1"].Substring(2, 3);
                                    }
                                }
                                else
                                {
                                    ccc = args.EquipSettings["Mode1"].Substring(2, 3);
                                }
                                pi.MaxValue = Multical66CDECodes.GetIntegratorLimitValueByCCC(ccc, pi.DeltaField.Settings);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Определяет набор возможных событий для группы событий EquipEventGroup.
        /// </summary>
        /// <param name="args">Аргументы определения событий для группы.</param>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            // Only the InfoCode group defines events. Each id is a bit number, following the
            // BitNumber style set in the constructor, and bits 1, 4 and 7 have no event here.
            if (args.EquipEventGroup.Name == "InfoCode")
            {
                args.DefineEquipEvent(0x00, "Отсутствие основного питания (от батареи или сетевого)");
                args.DefineEquipEvent(0x02, "Температура на датчике T2 вне пределов диапазона измерений");
                args.DefineEquipEvent(0x03, "Температура на датчике T1 вне пределов диапазона измерений");
                args.DefineEquipEvent(0x05, "Температура на датчике T3 вне пределов диапазона измерений");
                args.DefineEquipEvent(0x06, "Утечка в системе холодного водоснабжения(ХВС)");
                args.DefineEquipEvent(0x08, "Утечка в системе горячего водоснабжения(ГВС)");
                args.DefineEquipEvent(0x09, "Разрыв трубопровода ГВС");
            }
        }
    }
}
