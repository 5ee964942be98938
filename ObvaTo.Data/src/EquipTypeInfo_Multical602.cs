/*
 * Describes one metering device type to the surrounding framework. The constructor registers the
 * allowed connection groups and scheme systems, device-wide parameters, one thermal measure system
 * with five channels and their parameters, the device settings and five archive tables, and the
 * overrides supply behaviour for that setup. Parameter and setting names are the shared keys:
 * OnDefineTable looks parameters up in MeasureParams by name, so they must already be defined, and
 * OnMakePresentRowBegin reads the Mode1 and Mode3 settings by name to pick units and rollover
 * limits. Settings come in through OnProcessEquipSettingResponses, which validates the reporting
 * day and month, and OnCheckEquipSettings flags values that are absent or out of range. When a row
 * is presented, units are resolved first, the raw VA and VB readings are then routed into their
 * volume or electric fields, and delta integrator limits are set last from those units.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.EquipType.Specified.Multical.Common;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    /// <summary>
    /// УзелУчета BI, Multical 602
    /// </summary>
    public class EquipTypeInfo_Multical602 : EquipTypeInfo
    {
        /// <summary>
        /// Архив за на конец последнего часа
        /// </summary>
        private const int Archive_Hour = 123280;
        /// <summary>
        /// Архив за на конец последних суток
        /// </summary>
        private const int Archive_Day = 123281;
        /// <summary>
        /// Архив за на конец последнего месяца с индикацией максимального и минимального расхода и мощности за каждый месяц
        /// </summary>
        private const int Archive_Month = 123282;
        /// <summary>
        /// Архив за на конец последнего года с индикацией максимального и минимального расхода и мощности за каждый месяц
        /// </summary>
        private const int Archive_Year = 123285;
        /// <summary>
        /// Архив событий
        /// </summary>
        private const int Archive_Infocode = 123286;       

        /// <summary>
        /// Sets up the links, parameters, channels, settings and archive tables for this meter
        /// type. Parameter names defined here are used later as MeasureParams keys in
        /// OnDefineTable, so any rename has to happen in both places.
        /// </summary>
        internal EquipTypeInfo_Multical602(EquipTypeInfoSettings settings)
            : base(settings, EquipTypeCategoryEnum.Custom)
        {
            // Both capability flags are ORed into one value, and the constructor goes on to define
            // live parameters as well as archive tables, so each flag has matching definitions
            // below.
            this.Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;
            // Given as a hex literal and only stored here; nothing else in this class reads
            // DefaultBusAddress.
            this.DefaultBusAddress = 0x3f;

            // Twenty connection groups follow, each registered with the All case, so every listed
            // transport accepts every connection case. Adding a transport means one more call of
            // the same shape with the same second argument.
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.ComPort, ConnectionTypeCaseEnum.All);
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.Modem, ConnectionTypeCaseEnum.All);
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.ASEV, ConnectionTypeCaseEnum.All);
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.ASSV, ConnectionTypeCaseEnum.All);
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.ASDV, ConnectionTypeCaseEnum.All);
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.TELEOFIS_WRX, ConnectionTypeCaseEnum.All);
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.Esco_GPRS, ConnectionTypeCaseEnum.All);
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.Eldis210x_GPRS, ConnectionTypeCaseEnum.All);
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.Eldis310x_GPRS, ConnectionTypeCaseEnum.All);
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.GPRS, ConnectionTypeCaseEnum.All);
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.Bars02Multiport_GPRS, ConnectionTypeCaseEnum.All);
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.Usr_Gprs232_730, ConnectionTypeCaseEnum.All);
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.iRZ_ATM, ConnectionTypeCaseEnum.All);
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.BitCordSprutNet, ConnectionTypeCaseEnum.All);
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.PulsarGPRS, ConnectionTypeCaseEnum.All);
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.Robustel, ConnectionTypeCaseEnum.All);
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.Ebyte, ConnectionTypeCaseEnum.All);
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.Lers_Lite, ConnectionTypeCaseEnum.All);
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.Lers_Plus, ConnectionTypeCaseEnum.All);
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.Karat902, ConnectionTypeCaseEnum.All);

            // Five scheme systems are ORed together, and they match the scheme channel roles that
            // each channel accepts further down: the SO, GVS, Refill, HVS and STV roles.
            this.SchemeSystemType = SchemeSystemTypeEnum.SO | SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.STV;

            #region Параметры           
            // These four parameters take no measure system or channel, so they belong to the
            // device as a whole. Three of their ids are reused elsewhere: 123283 and 123284 are
            // also the ReportingDay and ReportingMonth settings, and 123264 is also the read-only
            // CrcSoftware setting. Changing one of these ids here therefore means changing it in
            // DefineEquipSettings and in the response switch as well.
            this.DefineMeasureParam(new MeasureParam("Time", 123200, CommonParamEnum.DateTime));
            this.DefineMeasureParam(new MeasureParam("ContractDay", 123283, CommonParamEnum.ContractDay));
            this.DefineMeasureParam(new MeasureParam("ContractMonth", 123284, CommonParamEnum.ContractMonth));
            this.DefineMeasureParam(new MeasureParam("КСПО", 123264, CommonParamEnum.CrcSoftware));
            
            


            // Measure system 1 is the only one defined. E1..E9 and HR attach to it directly, while
            // the V, M, T, P and A/B channel parameters attach to channels that point back to it.
            MeasureSystem msThermalCounter = new MeasureSystem(1, "ТС");
            this.DefineMeasureSystem(msThermalCounter);

            // Holds the device ids for E1..E7 in order and is indexed by i - 1 in the loop below,
            // so it must keep exactly seven entries while the loop runs up to 7.
            int[] ENumList = new int[] { 123201, 123202, 123203, 123204, 123205, 123206, 123207, };

            // E1..E7 are counted as consumed thermal energy. E8 and E9 are defined below without a
            // common group.
            for (var i = 1; i <= 7; i++)
            {
                // For i = 3 this defines "E3" with ENumList[2], which is 123203. The same
                // "E1".."E7" names are used as MeasureParams keys in every archive layout.
                this.DefineMeasureParam(new MeasureParam(msThermalCounter, string.Format("E{0}", i), ENumList[i - 1], CommonParamGroupEnum.ThermalEnergyConsumed));
            }

            // E8 and E9 appear in the daily, monthly and yearly archives but not in the hourly or
            // event archives. Every archive that has them fixes their unit to m3·°C rather than
            // giving a unit group.
            this.DefineMeasureParam(new MeasureParam(msThermalCounter, string.Format("E{0}", 8), 123208));
            this.DefineMeasureParam(new MeasureParam(msThermalCounter, string.Format("E{0}", 9), 123209));

            // InfoCode is a binary status word. Its event group gets its bit meanings from
            // OnGetEquipEvents.
            this.DefineMeasureParam(new MeasureParam("InfoCode", 123221, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            {
                // The group is found through MeasureParams by name, so this lookup only works
                // after InfoCode has been defined on the line above. The BitNumber style keys
                // events by bit position, and OnGetEquipEvents uses those positions from 0 to 15.
                this.DefineEquipEventGroup(MeasureParams["InfoCode"], new EquipEventGroup("InfoCode", BitNumberStyleEnum.BitNumber));
            }
            // HR is archived only in the monthly and yearly tables, as a delta with the TimeSpan
            // unit group. The hourly, daily and event tables do not include it.
            this.DefineMeasureParam(new MeasureParam(msThermalCounter, "HR", 123268, CommonParamGroupEnum.TimeWork));

            // One channel group holds all five channels created in the loop below.
            var mcgTC = new MeasureChannelGroup();
            this.DefineMeasureChannelGroup(mcgTC);

            // Each array is indexed by channel number minus one. V, M and P have two entries
            // because only channels 1 and 2 get them, and T has three for channels 1..3. Widening
            // either condition below without growing the matching array would push the index past
            // the end of the array.
            int[] VNumList = new int[] { 123212, 123213 };
            int[] MNumList = new int[] { 123216, 123217 };
            int[] TNumList = new int[] { 123222, 123223, 123224 };
            int[] PNumList = new int[] { 123227, 123228 };

            // These are the display labels for channels 1..5. Channels 4 and 5 are the device's A
            // and B pulse inputs.
            var aInfoCodes = new string[] { "1", "2", "3", "А", "B" };

            // Channels are numbered 1..5, and each label comes from aInfoCodes[i - 1], so i = 4
            // takes the fourth entry and i = 5 the fifth.
            for (var i = 1; i <= 5; i++)
            {
                // Every channel is offered the same eight scheme roles, so which physical channel
                // serves which role is left to the scheme and is not fixed here.
                var mc = new MeasureChannel(mcgTC, i, string.Format("Канал {0}", aInfoCodes[i - 1]),
                    msThermalCounter,
                    new SchemeChannelTypeEnum[]
                    {
                        SchemeChannelTypeEnum.SO_in,
                        SchemeChannelTypeEnum.SO_out,
                        SchemeChannelTypeEnum.SO_out_rev,

                        SchemeChannelTypeEnum.GVS_in,
                        SchemeChannelTypeEnum.GVS_out,

                        SchemeChannelTypeEnum.Refill,
                        SchemeChannelTypeEnum.HVS,
                        SchemeChannelTypeEnum.STV
                    });

                // The channel is registered first, and the parameters below are then created
                // against it.
                this.DefineMeasureChannel(mc);

                // Only channels 1 and 2 have V, M and P. T exists for channels 1..3.
                if (i <= 2)
                {
                    // For i = 2 these three lines create V2 with 123213, M2 with 123217 and P2
                    // with 123228.
                    this.DefineMeasureParam(new MeasureParam(mc, string.Format("V{0}", i), VNumList[i - 1], CommonParamEnum.Volume));
                    this.DefineMeasureParam(new MeasureParam(mc, string.Format("M{0}", i), MNumList[i - 1], CommonParamEnum.Weight));
                    this.DefineMeasureParam(new MeasureParam(mc, string.Format("P{0}", i), PNumList[i - 1], CommonParamEnum.Pressure));
                }
                // The else-if branches below belong to this test, not to the i <= 2 test. Channels
                // 1..3 get a temperature, while channels 4 and 5 go to their own branches. Channel
                // 1 therefore enters both ifs and gets V1, M1, P1 and T1, while channel 3 gets
                // only T3.
                if (i <= 3)
                {
                    // T3 maps to TNumList[2], which is 123224.
                    this.DefineMeasureParam(new MeasureParam(mc, string.Format("T{0}", i), TNumList[i - 1], CommonParamEnum.Temperature));
                }

                else if (i == 4)
                {
                    // volA and elA share one parameter id. Which one gets the value in a given row
                    // depends on the unit chosen while the row is presented.
                    this.DefineMeasureParam(new MeasureParam(mc, "volA", 123214, CommonParamEnum.Volume));
                    // volA and elA differ only in name and in common param kind, Volume against
                    // ElectricEnergyActiveDirect. Neither is read from a device position of its
                    // own, and in the archives both are filled from the raw VA field.
                    this.DefineMeasureParam(new MeasureParam(mc, "elA", 123214, CommonParamEnum.ElectricEnergyActiveDirect));
                }
                else if (i == 5)
                {
                    // Channel B repeats channel A with id 123215, and its volB/elB pair is filled
                    // from the raw VB field.
                    this.DefineMeasureParam(new MeasureParam(mc, "volB", 123215, CommonParamEnum.Volume));
                    this.DefineMeasureParam(new MeasureParam(mc, "elB", 123215, CommonParamEnum.ElectricEnergyActiveDirect));
                }

            }

            // The settings defined here are the ones that OnProcessEquipSettingResponses matches
            // by id and that OnCheckEquipSettings and OnMakePresentRowBegin read by name.
            this.DefineEquipSettings();

            // The hourly capacity is 24 × 58 = 1392 rows, which is 58 days of hours.
            DefineTable(new TableInfo(
                                Archive_Hour, // ID таблицы
                                TableKeyTypeEnum.Time,  // в архиве описан параметр времени, тип - время
                                true,// архив - журнальный
                                ArchiveTypeEnum.Hour,// почасовой архив
                                24 * 58),
                    null, 
                    null
                    );

            // Uses the hourly field layout plus E8 and E9. It reads its Time field from the device
            // position that the monthly, yearly and event archives also use, not the one the
            // hourly archive uses.
            DefineTable(new TableInfo(
                                Archive_Day, // ID таблицы
                                TableKeyTypeEnum.Time,  // в архиве описан параметр времени, тип - время
                                true,// архив - журнальный
                                ArchiveTypeEnum.Day,// посуточный архив
                                460), // не больше 460 записей
                    null,
                    null
                    );

            // The monthly and yearly tables share one case in OnDefineTable and build deltas
            // instead of totals. Only their min/max device positions differ.
            DefineTable(new TableInfo(
                    Archive_Month, // ID таблицы
                    TableKeyTypeEnum.Time,  // в архиве описан параметр времени, тип - время
                    true, // архив - журнальный
                    ArchiveTypeEnum.Month,// помесячный архив
                    36), // не больше 36 записей (т.е. 3 года)
                    null,
                    null
                    );

            // Only 15 entries are kept, and the field layout is the same as the monthly table's.
            DefineTable(new TableInfo(
                    Archive_Year, // ID таблицы
                    TableKeyTypeEnum.Time,  // в архиве описан параметр времени, тип - время
                    true, // архив - журнальный
                    ArchiveTypeEnum.Year,// погодовой архив
                    15), // не больше 15 записей
                    null,
                    null
                    );

            // The event archive is keyed by index, not by time, and it is not a journal.
            DefineTable(new TableInfo(Archive_Infocode, // ID таблицы
                    TableKeyTypeEnum.Index, // в архиве описан параметр события, тип - значение события
                    false, // архив - НЕ журнальный 
                    ArchiveTypeEnum.None, // архив - отсутствует тип
                    50), // не больше 50 записей
                    null,
                    null
                    );
            #endregion
        }

        /// <summary>
        /// Defines eight settings, each matching a case in the response handler by id: a version
        /// list, the serial number, the reporting day and month, three Mode code strings and a
        /// software checksum. All but CrcSoftware use the All purpose. CrcSoftware uses the Equip
        /// purpose and is made read-only once defined.
        /// </summary>
        private void DefineEquipSettings()
        {
            // DefineSettings returns the parameter it defines, and it is kept here so the allowed
            // version values can be added on the following lines.
            EquipSettingParam espType = this.DefineSettings(new EquipSettingParam(
                123277, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.List));
            // The keys added here are the same six codes that OnGetVersionGroup accepts. A code
            // added to one list but not the other either cannot be chosen or fails the settings
            // check with NoVersion.
            espType.values.Add("4881", "MULTICAL 602 (теплосчетчик)");
            espType.values.Add("4882", "MULTICAL 602 (теплосчетчик/счетчик охлаждения)");
            espType.values.Add("4883", "MULTICAL 602 (счетчик охлаждения)");
            espType.values.Add("4884", "MULTICAL 602 (измеритель объема охлаждения)");
            espType.values.Add("4885", "MULTICAL 602 (объемный теплосчетчик)");
            espType.values.Add("4886", "MULTICAL 602 (многоканальный счетчик)");

            // Defined with no explicit value type. The response for 123279 is written to TempData,
            // not under this setting's key.
            this.DefineSettings(new EquipSettingParam(123279, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));

            // ReportingDay and ReportingMonth share their ids with the ContractDay and
            // ContractMonth parameters defined in the constructor. Their values are held to 1..28
            // and 1..12 both when they are read from the device and when the settings are checked.
            this.DefineSettings(new EquipSettingParam(123283, EquipSettingParamPurposeEnum.All, null, "ReportingDay", "Отчетный день"));
            this.DefineSettings(new EquipSettingParam(123284, EquipSettingParamPurposeEnum.All, null, "ReportingMonth", "Отчетный месяц"));

            // The labels show the layout of each code. Row presentation reads Mode1 at index 1 for
            // the thermal energy unit and at indices 2..4 for the three-character code passed to
            // the CCC lookups. It reads Mode3 at indices 0..1 and 2..3 as the two-digit codes for
            // channels A and B. Mode2 is required by the settings check but is not read by any
            // code here.
            this.DefineSettings(new EquipSettingParam(123255, EquipSettingParamPurposeEnum.All, null, "Mode1", "№ программы ABCCCCCC", EquipSettingParamValueTypeEnum.String));
            this.DefineSettings(new EquipSettingParam(123256, EquipSettingParamPurposeEnum.All, null, "Mode2", "Шифр конфигурации DDDEE", EquipSettingParamValueTypeEnum.String));
            this.DefineSettings(new EquipSettingParam(123257, EquipSettingParamPurposeEnum.All, null, "Mode3", "Шифр конфигурации FFGGMNT", EquipSettingParamValueTypeEnum.String));

            // Uses the same id, 123264, as the КСПО parameter. The returned object is marked
            // ReadOnly right after it is defined.
            EquipSettingParam espCrc = this.DefineSettings(new EquipSettingParam(123264, EquipSettingParamPurposeEnum.Equip, null, "CrcSoftware", "Контрольная сумма ПО", EquipSettingParamValueTypeEnum.String));
            espCrc.ReadOnly = true;

        }

        /// <summary>
        /// Responses are matched by parameter id, and only the first value of each is used. The
        /// serial number goes to TempData, not to the settings themselves.
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            // Responses are handled in order, so if two carry the same parameter id the later one
            // overwrites the earlier value. Ids that have no case are parsed and then ignored.
            foreach (RequestDef r in responses)
            {
                // Parsing happens before the id is inspected, so every response goes through
                // ResponseData.Parse, including ones that are then ignored.
                ResponseData rd = ResponseData.Parse(r);
                int id = r.ParamId;

                // Every case ends with continue, which inside the foreach moves straight on to the
                // next response instead of only leaving the switch.
                switch (id)
                {
                    case 123277:
                        // The version code is stored without any check here. OnGetVersionGroup
                        // decides later whether it is one of the six known codes.
                        esProcessInfo.EquipSettingsInfo["Version"] = rd.Values[0];
                        continue;
                    case 123279:
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = rd.Values[0];
                        continue;
                    case 123283:
                        int reportingDay;
                        // Only 1..28 is accepted, so the reporting day exists in every month.
                        // Anything else, including text that cannot be parsed, falls back to "1".
                        if (int.TryParse(rd.Values[0], out reportingDay) && (1 <= reportingDay) && (reportingDay <= 28))
                        {
                            // The received text is stored, not the parsed number, so "015" parses
                            // to 15, passes the range test and is kept as "015".
                            esProcessInfo.EquipSettingsInfo["ReportingDay"] = rd.Values[0];
                        }
                        else
                        {
                            // The fallback keeps the setting inside the range OnCheckEquipSettings
                            // accepts, so a bad day from the device does not by itself raise
                            // NoSettings.
                            esProcessInfo.EquipSettingsInfo["ReportingDay"] = "1";
                        }
                        continue;
                    case 123284:
                        int reportingMonth;
                        // The reporting month must be 1..12, with any other value falling back to
                        // "1".
                        if (int.TryParse(rd.Values[0], out reportingMonth) && (1 <= reportingMonth) && (reportingMonth <= 12))
                        {
                            // As with the day, a valid value keeps its original text, so "07"
                            // stays "07" and is not turned into "7".
                            esProcessInfo.EquipSettingsInfo["ReportingMonth"] = rd.Values[0];
                        }
                        else
                        {
                            esProcessInfo.EquipSettingsInfo["ReportingMonth"] = "1";
                        }
                        continue;
                    case 123255:
                        // Mode strings are stored exactly as received, with no length check. Their
                        // length only matters later, when row presentation slices fixed positions
                        // out of Mode1 and Mode3.
                        esProcessInfo.EquipSettingsInfo["Mode1"] = rd.Values[0];
                        continue;
                    case 123256:
                        esProcessInfo.EquipSettingsInfo["Mode2"] = rd.Values[0];
                        continue;
                    case 123257:
                        esProcessInfo.EquipSettingsInfo["Mode3"] = rd.Values[0];
                        continue;
                    case 123264:
                        // Stored under the key of the read-only setting defined with the same id.
                        esProcessInfo.EquipSettingsInfo["CrcSoftware"] = rd.Values[0];
                        continue;
                    default:
                        // Any other id leaves the settings unchanged.
                        continue;
                }
            }
        }

        /// <summary>
        /// The result flags are ORed together, so a single check can report both a missing version
        /// and missing settings at once.
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            // Starting from Ok and ORing in flags means the result stays Ok only when no test
            // below fires. Setting NoSettings more than once has no further effect.
            EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;

            // A null, blank or unknown version maps to group -1 here.
            if (this.OnGetVersionGroup(equipSettings.Version) == -1)
            {
                result |= EquipSettingsCheckResultEnum.NoVersion;
            }

            int num;
            string s1 = equipSettings["ReportingDay"];
            // The null-or-default test runs first and short-circuits, so TryParse and the range
            // test only see real values. The range is the same 1..28 that the response handler
            // enforces: "0" or "29" raise NoSettings, while "28" passes.
            if (VspCommonHelper.IsNullOrDefaultValue<string>(s1) || !int.TryParse(s1, out num) || ((num < 1) || (num > 28)))
            {
                result |= EquipSettingsCheckResultEnum.NoSettings;
            }
            string s2 = equipSettings["ReportingMonth"];
            // The month follows the same pattern with the range 1..12: "12" passes, while "13" or
            // text that cannot be parsed raises NoSettings.
            if (VspCommonHelper.IsNullOrDefaultValue<string>(s2) || !int.TryParse(s2, out num) || ((num <1) || (num > 12)))
            {
                result |= EquipSettingsCheckResultEnum.NoSettings;
            }


            // All three Mode strings are needed, because row presentation slices fixed positions
            // out of Mode1 and Mode3.
            if (VspCommonHelper.IsNullOrDefaultValue<string>(equipSettings["Mode1"])
                || VspCommonHelper.IsNullOrDefaultValue<string>(equipSettings["Mode2"])
                || VspCommonHelper.IsNullOrDefaultValue<string>(equipSettings["Mode3"]))
            {
                // One NoSettings flag covers all three Mode strings, so the result does not say
                // which one is absent.
                result |= EquipSettingsCheckResultEnum.NoSettings;
            }

            return result;
        }

        /// <summary>
        /// All six supported device versions share group 0. An empty or unknown version returns -1,
        /// which the settings check reports as NoVersion.
        /// </summary>
        protected override int OnGetVersionGroup(string version)
        {
            // Blank input is rejected before any comparison, so null never reaches the equality
            // tests.
            if (StringHelper.IsNullOrWhiteSpace(version))
            {
                return -1;
            }
            else
            {
                // Matching uses exact string equality against the six codes. A value with
                // surrounding spaces, such as " 4881", is not blank and also not equal, so it gets
                // -1.
                if (version == "4881" || version == "4882" || version == "4883" || version == "4884" || version == "4885" || version == "4886")
                {
                    // All six codes share group 0, so nothing in this class varies by device
                    // version.
                    return 0;
                }
                else
                {
                    return -1;
                }
            }
        }

        /// <summary>
        /// Row times in every archive mark the end of the interval they cover.
        /// </summary>
        protected override TableRowTimeTypeEnum OnGetTableRowTimeType(TableInfo tableInfo)
        {
            // The tableInfo argument is not examined, so the event archive gets the same
            // end-of-interval treatment as the four time archives.
            return TableRowTimeTypeEnum.EndOfInterval;
        }

        /// <summary>
        /// Each archive lists "&lt;Name&gt;_unit" byte fields next to the values. The presentation
        /// code looks up these names, so the suffix has to stay exactly the same.
        /// </summary>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            // Each case adds its fields to args and then returns. A table id that is not listed
            // leaves the switch with no fields added. Within a case, each "_unit" byte field is
            // added just before the value field it describes, and every MeasureParams lookup
            // assumes the constructor has already defined that name.
            switch (args.Table.ParamId)
            {
                case Archive_Hour:
                    {
                        {
                            // Time is kept as DateTime but read from the device as a 4-byte
                            // unsigned integer. The hourly archive reads it from its own position,
                            // and the other four archives share a different one.
                            args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(uint), 4, 186)));

                            {
                                // The unit byte is declared with no device read type. During
                                // presentation, a null or default value in it means the row
                                // carried no unit, and the unit is then derived from the Mode
                                // settings.
                                args.Fields.Add(new TableFieldInfo("E1_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                                // The hourly and daily archives hold running totals, while the
                                // monthly and yearly ones build deltas with the rollover limit
                                // below.
                                args.DefineMakeTotal(
                                    new TableFieldInfo(MeasureParams["E1"], "E1", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 60)));
                            }

                            {
                                // The device positions do not follow E-number order, so each
                                // block's position has to be checked on its own. The daily,
                                // monthly, yearly and event tables use the same position for the
                                // same name.
                                args.Fields.Add(new TableFieldInfo("E2_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                                args.DefineMakeTotal(
                                    new TableFieldInfo(MeasureParams["E2"], "E2", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 94)));
                            }

                            {
                                args.Fields.Add(new TableFieldInfo("E3_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                                args.DefineMakeTotal(
                                    new TableFieldInfo(MeasureParams["E3"], "E3", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 63)));
                            }

                            {
                                args.Fields.Add(new TableFieldInfo("E4_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                                args.DefineMakeTotal(
                                    new TableFieldInfo(MeasureParams["E4"], "E4", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 61)));
                            }

                            {
                                args.Fields.Add(new TableFieldInfo("E5_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                                args.DefineMakeTotal(
                                    new TableFieldInfo(MeasureParams["E5"], "E5", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 62)));
                            }

                            {
                                args.Fields.Add(new TableFieldInfo("E6_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                                args.DefineMakeTotal(
                                    new TableFieldInfo(MeasureParams["E6"], "E6", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 95)));
                            }

                            {
                                args.Fields.Add(new TableFieldInfo("E7_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                                args.DefineMakeTotal(
                                    new TableFieldInfo(MeasureParams["E7"], "E7", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 96)));
                            }

                            #region V1
                            {
                                // V1 and V2 are volume totals read as 4-byte floats. When their
                                // unit byte is empty, presentation shows them in m3.
                                args.Fields.Add(new TableFieldInfo("V1_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                                args.DefineMakeTotal(
                                    new TableFieldInfo(MeasureParams["V1"], "V1", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 68)));
                            }
                            #endregion
                            #region V2
                            {
                                args.Fields.Add(new TableFieldInfo("V2_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                                args.DefineMakeTotal(
                                    new TableFieldInfo(MeasureParams["V2"], "V2", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 69)));
                            }
                            #endregion

                            #region КАНАЛ А
                            {
                                // Channel A's unit byte decides, row by row, whether VA counts
                                // volume or electric energy, and so whether its value goes to volA
                                // or elA.
                                args.Fields.Add(new TableFieldInfo("VA_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                                // VA is stored raw without a measure param. volA and elA are
                                // filled in from it when the row is presented.
                                args.Fields.Add(
                                    new TableFieldInfo("VA", TableFieldDataType.Double, TableFieldDataType.None, new RealDeviceDataType(typeof(float), 4, 84)));
                                // volA and elA have no device read of their own. Both totals are
                                // declared, but in any one row only the one chosen by VA's unit
                                // receives a value.
                                args.DefineMakeTotal(
                                    new TableFieldInfo(MeasureParams["volA"], "volA", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.None, TableFieldDataType.Double));
                                args.DefineMakeTotal(
                                    new TableFieldInfo(MeasureParams["elA"], "elA", MeasureUnitGroupTypeEnum.ElectricEnergyActive, TableFieldDataType.None, TableFieldDataType.Double));
                            }
                            #endregion
                            #region КАНАЛ B
                            {
                                // Channel B mirrors channel A, using VB and the volB/elB pair.
                                args.Fields.Add(new TableFieldInfo("VB_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                                args.Fields.Add(
                                    new TableFieldInfo("VB", TableFieldDataType.Double, TableFieldDataType.None, new RealDeviceDataType(typeof(float), 4, 85)));
                                args.DefineMakeTotal(
                                    new TableFieldInfo(MeasureParams["volB"], "volB", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.None, TableFieldDataType.Double));
                                args.DefineMakeTotal(
                                    new TableFieldInfo(MeasureParams["elB"], "elB", MeasureUnitGroupTypeEnum.ElectricEnergyActive, TableFieldDataType.None, TableFieldDataType.Double));
                            }
                            #endregion

                            #region M1
                            {
                                // M1 and M2 are weight totals. When their unit byte is empty,
                                // presentation shows them in tons.
                                args.Fields.Add(new TableFieldInfo("M1_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                                args.DefineMakeTotal(
                                    new TableFieldInfo(MeasureParams["M1"], "M1", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 72)));
                            }
                            #endregion
                            #region M2
                            {
                                args.Fields.Add(new TableFieldInfo("M2_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                                args.DefineMakeTotal(
                                    new TableFieldInfo(MeasureParams["M2"], "M2", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 73)));
                            }
                            #endregion

                            #region InfoCode
                            // InfoCode is stored as a 16-bit unsigned value read from 2 bytes,
                            // which covers the bit positions 0..15 that OnGetEquipEvents
                            // describes. It has no unit byte, so the unit pass leaves it alone.
                            args.DefineEventPair(
                                new TableFieldInfo(MeasureParams["InfoCode"], "InfoCode", TableFieldDataType.UInt16, new RealDeviceDataType(typeof(ushort), 2, 99)));
                            {
                            }
                            #endregion
                            #region T1
                            {
                                // Temperatures and pressures are added as plain fields with no
                                // total or delta integrator, so they take no part in the rollover
                                // limit pass. An empty unit byte gives °C for T and bar for P.
                                args.Fields.Add(new TableFieldInfo("T1_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                                args.Fields.Add(
                                    new TableFieldInfo(MeasureParams["T1"], "T1", MeasureUnitGroupTypeEnum.Temperature, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 86)));
                            }
                            #endregion
                            #region T2
                            {
                                args.Fields.Add(new TableFieldInfo("T2_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                                args.Fields.Add(
                                    new TableFieldInfo(MeasureParams["T2"], "T2", MeasureUnitGroupTypeEnum.Temperature, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 87)));
                            }
                            #endregion
                            #region T3
                            {
                                args.Fields.Add(new TableFieldInfo("T3_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                                args.Fields.Add(
                                    new TableFieldInfo(MeasureParams["T3"], "T3", MeasureUnitGroupTypeEnum.Temperature, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 88)));
                            }
                            #endregion
                            #region P1
                            {
                                args.Fields.Add(new TableFieldInfo("P1_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                                args.Fields.Add(
                                    new TableFieldInfo(MeasureParams["P1"], "P1", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 91)));
                            }
                            #endregion
                            #region P2
                            {
                                args.Fields.Add(new TableFieldInfo("P2_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                                args.Fields.Add(
                                    new TableFieldInfo(MeasureParams["P2"], "P2", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 92)));
                            }
                            #endregion
                        }
                    }
                    // Returns so that the hourly case adds nothing more. No case falls through
                    // into the next.
                    return;



                // Same layout and device positions as the hourly case, apart from the Time
                // position and the added E8 and E9 blocks.
                case Archive_Day:
                    {
                        {
                            args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(uint), 4, 1003)));

                            {
                                args.Fields.Add(new TableFieldInfo("E1_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                                args.DefineMakeTotal(
                                    new TableFieldInfo(MeasureParams["E1"], "E1", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 60)));
                            }

                            {
                                args.Fields.Add(new TableFieldInfo("E2_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                                args.DefineMakeTotal(
                                    new TableFieldInfo(MeasureParams["E2"], "E2", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 94)));
                            }

                            {
                                args.Fields.Add(new TableFieldInfo("E3_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                                args.DefineMakeTotal(
                                    new TableFieldInfo(MeasureParams["E3"], "E3", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 63)));
                            }

                            {
                                args.Fields.Add(new TableFieldInfo("E4_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                                args.DefineMakeTotal(
                                    new TableFieldInfo(MeasureParams["E4"], "E4", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 61)));
                            }

                            {
                                args.Fields.Add(new TableFieldInfo("E5_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                                args.DefineMakeTotal(
                                    new TableFieldInfo(MeasureParams["E5"], "E5", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 62)));
                            }

                            {
                                args.Fields.Add(new TableFieldInfo("E6_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                                args.DefineMakeTotal(
                                    new TableFieldInfo(MeasureParams["E6"], "E6", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 95)));
                            }

                            {
                                args.Fields.Add(new TableFieldInfo("E7_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                                args.DefineMakeTotal(
                                    new TableFieldInfo(MeasureParams["E7"], "E7", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 96)));
                            }

                            {
                                args.Fields.Add(new TableFieldInfo("E8_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                                // E8 is given the fixed MeterCubicCelsius unit type instead of a
                                // unit group. Presentation sets that same unit when the unit byte
                                // is empty, so E8 never goes through the thermal energy lookup.
                                args.DefineMakeTotal(
                                    new TableFieldInfo(MeasureParams["E8"], "E8", MeasureUnitTypeEnum.MeterCubicCelsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 97)));
                            }
                            {
                                args.Fields.Add(new TableFieldInfo("E9_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                                // E9 follows E8 with its own device position and the same fixed
                                // unit.
                                args.DefineMakeTotal(
                                    new TableFieldInfo(MeasureParams["E9"], "E9", MeasureUnitTypeEnum.MeterCubicCelsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 110)));
                            }

                            #region V1
                            {
                                args.Fields.Add(new TableFieldInfo("V1_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                                args.DefineMakeTotal(
                                    new TableFieldInfo(MeasureParams["V1"], "V1", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 68)));
                            }
                            #endregion
                            #region V2
                            {
                                args.Fields.Add(new TableFieldInfo("V2_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                                args.DefineMakeTotal(
                                    new TableFieldInfo(MeasureParams["V2"], "V2", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 69)));
                            }
                            #endregion

                            #region КАНАЛ А
                            {
                                // Channel A is laid out exactly as in the hourly table.
                                args.Fields.Add(new TableFieldInfo("VA_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                                args.Fields.Add(
                                    new TableFieldInfo("VA", TableFieldDataType.Double, TableFieldDataType.None, new RealDeviceDataType(typeof(float), 4, 84)));
                                args.DefineMakeTotal(
                                    new TableFieldInfo(MeasureParams["volA"], "volA", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.None, TableFieldDataType.Double));
                                args.DefineMakeTotal(
                                    new TableFieldInfo(MeasureParams["elA"], "elA", MeasureUnitGroupTypeEnum.ElectricEnergyActive, TableFieldDataType.None, TableFieldDataType.Double));
                            }
                            #endregion
                            #region КАНАЛ B
                            {
                                args.Fields.Add(new TableFieldInfo("VB_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                                args.Fields.Add(
                                    new TableFieldInfo("VB", TableFieldDataType.Double, TableFieldDataType.None, new RealDeviceDataType(typeof(float), 4, 85)));
                                args.DefineMakeTotal(
                                    new TableFieldInfo(MeasureParams["volB"], "volB", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.None, TableFieldDataType.Double));
                                args.DefineMakeTotal(
                                    new TableFieldInfo(MeasureParams["elB"], "elB", MeasureUnitGroupTypeEnum.ElectricEnergyActive, TableFieldDataType.None, TableFieldDataType.Double));
                            }
                            #endregion


                            #region M1
                            {
                                args.Fields.Add(new TableFieldInfo("M1_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                                args.DefineMakeTotal(
                                    new TableFieldInfo(MeasureParams["M1"], "M1", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 72)));
                            }
                            #endregion
                            #region M2
                            {
                                args.Fields.Add(new TableFieldInfo("M2_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                                args.DefineMakeTotal(
                                    new TableFieldInfo(MeasureParams["M2"], "M2", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 73)));
                            }
                            #endregion

                            #region InfoCode
                            args.DefineEventPair(
                                new TableFieldInfo(MeasureParams["InfoCode"], "InfoCode", TableFieldDataType.UInt16, new RealDeviceDataType(typeof(ushort), 2, 99)));
                            {
                            }
                            #endregion

                            #region T1
                            {
                                args.Fields.Add(new TableFieldInfo("T1_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                                args.Fields.Add(
                                    new TableFieldInfo(MeasureParams["T1"], "T1", MeasureUnitGroupTypeEnum.Temperature, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 86)));
                            }
                            #endregion
                            #region T2
                            {
                                args.Fields.Add(new TableFieldInfo("T2_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                                args.Fields.Add(
                                    new TableFieldInfo(MeasureParams["T2"], "T2", MeasureUnitGroupTypeEnum.Temperature, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 87)));
                            }
                            #endregion
                            #region T3
                            {
                                args.Fields.Add(new TableFieldInfo("T3_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                                args.Fields.Add(
                                    new TableFieldInfo(MeasureParams["T3"], "T3", MeasureUnitGroupTypeEnum.Temperature, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 88)));
                            }
                            #endregion
                            #region P1
                            {
                                args.Fields.Add(new TableFieldInfo("P1_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                                args.Fields.Add(
                                    new TableFieldInfo(MeasureParams["P1"], "P1", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 91)));
                            }
                            #endregion
                            #region P2
                            {
                                args.Fields.Add(new TableFieldInfo("P2_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                                args.Fields.Add(
                                    new TableFieldInfo(MeasureParams["P2"], "P2", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 92)));
                            }
                            #endregion


                        }
                    }
                    return;




                // The monthly and yearly tables share this block. The tNumList and eNumList arrays
                // below are the only place where their layouts differ.
                case Archive_Month:
                case Archive_Year:
                    {
                        {
                            args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(uint), 4, 1003)));

                            {
                                args.Fields.Add(new TableFieldInfo("E1_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                                // Deltas are computed against ZeroValue_10_000_000.
                                // OnMakePresentRowBegin later replaces MaxValue with a limit that
                                // depends on the configuration.
                                args.DefineMakeDelta(
                                    new TableFieldInfo(MeasureParams["E1"], "E1", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 60)), ZeroValue_10_000_000);
                            }

                            {
                                args.Fields.Add(new TableFieldInfo("E2_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                                args.DefineMakeDelta(
                                    new TableFieldInfo(MeasureParams["E2"], "E2", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 94)), ZeroValue_10_000_000);
                            }

                            {
                                args.Fields.Add(new TableFieldInfo("E3_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                                args.DefineMakeDelta(
                                    new TableFieldInfo(MeasureParams["E3"], "E3", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 63)), ZeroValue_10_000_000);
                            }

                            {
                                args.Fields.Add(new TableFieldInfo("E4_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                                args.DefineMakeDelta(
                                    new TableFieldInfo(MeasureParams["E4"], "E4", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 61)), ZeroValue_10_000_000);
                            }

                            {
                                args.Fields.Add(new TableFieldInfo("E5_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                                args.DefineMakeDelta(
                                    new TableFieldInfo(MeasureParams["E5"], "E5", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 62)), ZeroValue_10_000_000);
                            }

                            {
                                args.Fields.Add(new TableFieldInfo("E6_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                                args.DefineMakeDelta(
                                    new TableFieldInfo(MeasureParams["E6"], "E6", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 95)), ZeroValue_10_000_000);
                            }

                            {
                                args.Fields.Add(new TableFieldInfo("E7_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                                args.DefineMakeDelta(
                                    new TableFieldInfo(MeasureParams["E7"], "E7", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 96)), ZeroValue_10_000_000);
                            }

                            {
                                args.Fields.Add(new TableFieldInfo("E8_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                                args.DefineMakeDelta(
                                    new TableFieldInfo(MeasureParams["E8"], "E8", MeasureUnitTypeEnum.MeterCubicCelsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 97)), ZeroValue_10_000_000);
                            }

                            {
                                args.Fields.Add(new TableFieldInfo("E9_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                                args.DefineMakeDelta(
                                    new TableFieldInfo(MeasureParams["E9"], "E9", MeasureUnitTypeEnum.MeterCubicCelsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 110)), ZeroValue_10_000_000);
                            }

                            {
                                // TA2 and TA3 exist only in the monthly and yearly tables. They
                                // are built as deltas from fields that have a name but no measure
                                // param and no unit group.
                                args.Fields.Add(new TableFieldInfo("TA2_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                                args.DefineMakeDelta(
                                    new TableFieldInfo(
                                        "TA2",
                                        TableFieldDataType.Double,
                                        new RealDeviceDataType(typeof(float), 4, 64)
                                    ), ZeroValue_10_000_000
                                );
                            }

                            {
                                args.Fields.Add(new TableFieldInfo("TA3_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                                args.DefineMakeDelta(
                                    new TableFieldInfo(
                                        "TA3",
                                        TableFieldDataType.Double,
                                        new RealDeviceDataType(typeof(float), 4, 65)
                                    ), ZeroValue_10_000_000
                                );
                            }

                            #region V1
                            {
                                // In these tables V1 becomes a delta. Its rollover limit comes
                                // from the CCC lookup in the last presentation pass, because its
                                // name does not start with vol or el.
                                args.Fields.Add(new TableFieldInfo("V1_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                                args.DefineMakeDelta(
                                    new TableFieldInfo(MeasureParams["V1"], "V1", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 68)), ZeroValue_10_000_000);
                            }
                            #endregion
                            #region V2
                            {
                                args.Fields.Add(new TableFieldInfo("V2_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                                args.DefineMakeDelta(
                                    new TableFieldInfo(MeasureParams["V2"], "V2", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 69)), ZeroValue_10_000_000);
                            }
                            #endregion

                            #region КАНАЛ А
                            {
                                // VA is still stored raw. Here volA and elA are deltas rather than
                                // totals, and their rollover limits come from channel A's
                                // two-digit code in Mode3.
                                args.Fields.Add(new TableFieldInfo("VA_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                                args.Fields.Add(
                                    new TableFieldInfo("VA", TableFieldDataType.Double, TableFieldDataType.None, new RealDeviceDataType(typeof(float), 4, 84)));
                                args.DefineMakeDelta(
                                    new TableFieldInfo(MeasureParams["volA"], "volA", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_10_000_000);
                                args.DefineMakeDelta(
                                    new TableFieldInfo(MeasureParams["elA"], "elA", MeasureUnitGroupTypeEnum.ElectricEnergyActive, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_10_000_000);
                            }
                            #endregion
                            #region КАНАЛ B
                            {
                                args.Fields.Add(new TableFieldInfo("VB_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                                args.Fields.Add(
                                    new TableFieldInfo("VB", TableFieldDataType.Double, TableFieldDataType.None, new RealDeviceDataType(typeof(float), 4, 85)));
                                args.DefineMakeDelta(
                                    new TableFieldInfo(MeasureParams["volB"], "volB", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_10_000_000);
                                args.DefineMakeDelta(
                                    new TableFieldInfo(MeasureParams["elB"], "elB", MeasureUnitGroupTypeEnum.ElectricEnergyActive, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_10_000_000);
                            }
                            #endregion
                            {
                                // InfoCode keeps the same field definition as in the hourly and
                                // daily tables and is placed after the channel fields.
                                args.DefineEventPair(
                                    new TableFieldInfo(MeasureParams["InfoCode"], "InfoCode", TableFieldDataType.UInt16, new RealDeviceDataType(typeof(ushort), 2, 99)));
                            }

                            // Both arrays are assigned in each branch below, which satisfies
                            // definite assignment before they are indexed.
                            int[] tNumList;
                            int[] eNumList;
                            // The yearly and monthly archives keep the min/max timestamps and
                            // values at different device positions.
                            if (args.Table.ParamId == Archive_Year)
                            {
                                // Each array holds four positions in the order Gmax, Gmin, Pmax,
                                // Pmin, with tNumList[k] for the timestamp and eNumList[k] for the
                                // value. For the yearly table, TGmax reads position 123 and Gmax
                                // reads 124.
                                tNumList = new int[] { 123, 125, 127, 129 };
                                eNumList = new int[] { 124, 126, 128, 130 };
                            }
                            else
                            {
                                // For the monthly table, the same order puts TGmax at 138 and Gmax
                                // at 139, through to TPmin at 144 and Pmin at 145.
                                tNumList = new int[] { 138, 140, 142, 144 };
                                eNumList = new int[] { 139, 141, 143, 145 };
                            }

                            // Each min/max entry is a timestamp, a unit byte and a value, all
                            // added as plain fields without integrators. The timestamps are stored
                            // as DateTime and read as 4-byte integers.
                            args.Fields.Add(new TableFieldInfo("TGmax", TableFieldDataType.DateTime, new RealDeviceDataType(typeof(int), 4, tNumList[0])));
                            args.Fields.Add(new TableFieldInfo("Gmax_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                            // Gmax and Gmin use the VolumeExpense unit group, which none of the
                            // fixed branches in presentation handle, so an empty unit byte sends
                            // them to the CCC lookup.
                            args.Fields.Add(new TableFieldInfo("Gmax", MeasureUnitGroupTypeEnum.VolumeExpense, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, eNumList[0])));

                            args.Fields.Add(new TableFieldInfo("TGmin", TableFieldDataType.DateTime, new RealDeviceDataType(typeof(int), 4, tNumList[1])));
                            args.Fields.Add(new TableFieldInfo("Gmin_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                            args.Fields.Add(new TableFieldInfo("Gmin", MeasureUnitGroupTypeEnum.VolumeExpense, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, eNumList[1])));

                            args.Fields.Add(new TableFieldInfo("TPmax", TableFieldDataType.DateTime, new RealDeviceDataType(typeof(int), 4, tNumList[2])));
                            args.Fields.Add(new TableFieldInfo("Pmax_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                            // Pmax and Pmin use the ThermalPower group, so they also get their
                            // unit from the CCC lookup when the unit byte is empty.
                            args.Fields.Add(new TableFieldInfo("Pmax", MeasureUnitGroupTypeEnum.ThermalPower, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, eNumList[2])));

                            args.Fields.Add(new TableFieldInfo("TPmin", TableFieldDataType.DateTime, new RealDeviceDataType(typeof(int), 4, tNumList[3])));
                            args.Fields.Add(new TableFieldInfo("Pmin_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                            args.Fields.Add(new TableFieldInfo("Pmin", MeasureUnitGroupTypeEnum.ThermalPower, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, eNumList[3])));

                            {
                                // HR is read as a 4-byte integer and built as a delta. If its unit
                                // byte is empty, the TimeSpan group matches none of the fixed
                                // branches, so its unit, like its rollover limit, comes from the
                                // CCC lookup.
                                args.Fields.Add(new TableFieldInfo("HR_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                                args.DefineMakeDelta(
                                    new TableFieldInfo(MeasureParams["HR"], "HR", MeasureUnitGroupTypeEnum.TimeSpan, TableFieldDataType.Double, new RealDeviceDataType(typeof(int), 4, 1004)), ZeroValue_10_000_000);
                            }
                        }
                    }
                    return;




                // The event archive keeps only Time, the InfoCode status word and deltas of E1 and
                // E3. It has no channel fields, so the VA/VB steps in presentation find nothing to
                // route.
                case Archive_Infocode:
                    {
                        {
                            args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(uint), 4, 1003)));

                            {
                                // Here InfoCode is defined before the energy fields. In the time
                                // archives it comes after the channel fields.
                                args.DefineEventPair(
                                    new TableFieldInfo(MeasureParams["InfoCode"], "InfoCode", TableFieldDataType.UInt16, new RealDeviceDataType(typeof(ushort), 2, 99)));
                            }
                            {
                                args.Fields.Add(new TableFieldInfo("E1_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                                // E1 and E3 are deltas even though this table is keyed by index.
                                // Their limits come from the CCC lookup, as for the other deltas
                                // that are not channel deltas.
                                args.DefineMakeDelta(
                                    new TableFieldInfo(MeasureParams["E1"], "E1", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 60)), ZeroValue_10_000_000);
                            }

                            {
                                args.Fields.Add(new TableFieldInfo("E3_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                                args.DefineMakeDelta(
                                    new TableFieldInfo(MeasureParams["E3"], "E3", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 63)), ZeroValue_10_000_000);
                            }
                        }
                    }
                    return;
            }
        }

        /// <summary>
        /// Adjusts a row before it is presented, in three passes that must run in this order. The
        /// unit pass gives each raw field, and its total, display settings taken from the unit byte
        /// or from Mode1/Mode3. The routing pass then copies VA and VB into the volume or electric
        /// field chosen by that unit. The limit pass last sets MaxValue on delta integrators from
        /// the units now in place. Tables other than the five archives listed are left unchanged.
        /// </summary>
        internal override void OnMakePresentRowBegin(MakePresentRowEventArgs args)
        {
            // A row that has no table gets no unit or limit changes.
            if (args.Table != null)
            {
                // Every archive this class defines is listed, so a new archive table also has to
                // be added here to get units and limits.
                if (args.Table.ParamId == Archive_Hour
                    || args.Table.ParamId == Archive_Day
                    || args.Table.ParamId == Archive_Month
                    || args.Table.ParamId == Archive_Year
                    || args.Table.ParamId == Archive_Infocode
                    )
                {
                    // Only fields read straight from the device and stored natively get a unit,
                    // which leaves out the derived volA/elA/volB/elB and total fields. Each such
                    // field is paired below with its "<Name>_unit" companion byte, if it has one.
                    IEnumerable<TableFieldInfo> ieRawFields = args.Fields.Where(f => f.Value.Field.DataTypeRealDevice != null && f.Value.Field.StoreNatural != null).Select(f => f.Value.Field);

                    // Characters 2..4 of Mode1 are the CCC code used for unit and rollover lookups
                    // further down. Mode1 must be set and at least 5 characters long, or Substring
                    // throws before any row is shown.
                    var mode1 = args.EquipSettings["Mode1"].Substring(2, 3);

                    foreach (TableFieldInfo ieRawField in ieRawFields)
                    {
                        // f receives the "_unit" companion field. Its Value is the unit byte this
                        // row carries, if it carries one.
                        PresentField f;
                        // Fields with no "_unit" companion, such as Time and the Gmax/Pmax
                        // timestamps, keep whatever settings they already have.
                        if (args.Fields.TryGetValue(ieRawField.Name + "_unit", out f))
                        {
                            // A unit byte that is missing or default means the row did not carry
                            // its own unit. In that case the unit is worked out from the device
                            // settings and the field's measure group.
                            if (VspCommonHelper.IsNullOrDefaultValue<object>(f.Value))
                            {
                                // E8 and E9 are fixed to m3·°C in every archive that defines them,
                                // so no lookup is needed.
                                if (ieRawField.Name == "E8" || ieRawField.Name == "E9")
                                {
                                    // The fixed unit is set on the raw field, and the shared
                                    // total-copy step below then gives the same unit to the E8 or
                                    // E9 total.
                                    args.Fields[ieRawField.Name].Settings = new TableFieldSettings(MeasureUnitTypeEnum.MeterCubicCelsius);
                                }
                                else if (ieRawField.Name == "VA" || ieRawField.Name == "VB")
                                {
                                    // The second letter of the field name gives the channel
                                    // letter, so "VA" gives "A" and "VB" gives "B".
                                    var aa = ieRawField.Name.Substring(1, 1);
                                    // cc receives the two-digit code for the chosen channel, read
                                    // from Mode3.
                                    int cc;
                                    if (aa == "A")
                                    {
                                        // Channel A's code is the first two characters of Mode3
                                        // and channel B's is the next two. With Mode3 = "0250000",
                                        // A gets 02 and B gets 50. If the code cannot be parsed,
                                        // the field is left without a unit for this row.
                                        if (!int.TryParse(args.EquipSettings["Mode3"].Substring(0, 2), out cc))
                                        {
                                            // continue moves to the next raw field, so in this row
                                            // VA or VB keeps whatever settings it already had.
                                            continue;
                                        }
                                    }
                                    else
                                    {
                                        // Channel B's code is read from characters 2 and 3 of
                                        // Mode3.
                                        if (!int.TryParse(args.EquipSettings["Mode3"].Substring(2, 2), out cc))
                                        {
                                            continue;
                                        }
                                    }

                                    PresentField fv;
                                    // Because ieRawField is VA or VB here, this lookup finds the
                                    // same field the loop is on.
                                    if (args.Fields.TryGetValue("V" + aa, out fv))
                                    {
                                        // A code of 70 gives electric MWh, 50..62 gives electric
                                        // kWh, and anything else gives m3. The loop over "A"/"B"
                                        // below reads this choice to decide whether the channel
                                        // feeds the vol* or the el* field.
                                        if (cc == 70)
                                        {
                                            // For example, a channel code of 70 gives
                                            // MegaWattHour_E, 55 gives KiloWattHour_E, and 02 or
                                            // 84 give MeterCubic.
                                            args.Fields["V" + aa].Settings = new TableFieldSettings(MeasureUnitTypeEnum.MegaWattHour_E);
                                        }
                                        else if(cc >= 50 && cc <= 62)
                                        {
                                            args.Fields["V" + aa].Settings = new TableFieldSettings(MeasureUnitTypeEnum.KiloWattHour_E);
                                        }
                                        else
                                        {
                                            args.Fields["V" + aa].Settings = new TableFieldSettings(MeasureUnitTypeEnum.MeterCubic);
                                        }
                                    }
                                }
                                else if (ieRawField.Settings == null)
                                {
                                    // A raw field whose Settings is null cannot be matched by unit
                                    // group, so it gets the EmptyDash unit. The branches that
                                    // follow rely on Settings being non-null.
                                    args.Fields[ieRawField.Name].Settings = new TableFieldSettings(MeasureUnitTypeEnum.EmptyDash);
                                }
                                else if (ieRawField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.Volume)
                                {
                                    // Volume, weight, temperature and pressure get fixed units
                                    // here (m3, tons, °C and bar), whatever Mode1 or Mode3 hold.
                                    args.Fields[ieRawField.Name].Settings = new TableFieldSettings(MeasureUnitTypeEnum.MeterCubic);
                                }
                                else if (ieRawField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.Weight)
                                {
                                    args.Fields[ieRawField.Name].Settings = new TableFieldSettings(MeasureUnitTypeEnum.Ton);
                                }
                                else if (ieRawField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.Temperature)
                                {
                                    args.Fields[ieRawField.Name].Settings = new TableFieldSettings(MeasureUnitTypeEnum.Celsius);
                                }
                                else if (ieRawField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.Pressure)
                                {
                                    args.Fields[ieRawField.Name].Settings = new TableFieldSettings(MeasureUnitTypeEnum.Bar);
                                }
                                else if (ieRawField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.ThermalEnergy)
                                {
                                    // Thermal energy takes its unit from the single character at
                                    // index 1 of Mode1. With Mode1 = "ABCCCCCC", that is the B
                                    // position.
                                    var mu = MulticalMeasureUnitHelper.GetMeasureUnitByBCode(args.EquipSettings["Mode1"].Substring(1, 1));
                                    // Only this one character of Mode1 is read for thermal energy,
                                    // so in a row where their unit bytes are empty, all of E1..E7
                                    // share one unit.
                                    args.Fields[ieRawField.Name].Settings = new TableFieldSettings(mu);
                                }
                                else
                                {
                                    // Any other group, for example the Gmax/Gmin flows and the
                                    // Pmax/Pmin powers, takes its unit from the CCC code together
                                    // with the group type.
                                    var mu = ObvaTo.Data.EquipType.Specified.Multical.Common.CCCInfo_Multical602.GetMeasureUnitByCCC(
                                        mode1,
                                        ieRawField.Settings.MeasureUnitGroup.Type
                                    );

                                    // For example, with Mode1 = "10221000" the CCC code in mode1
                                    // is "221", and a Gmax field asks for the VolumeExpense unit
                                    // that goes with that code.
                                    args.Fields[ieRawField.Name].Settings = new TableFieldSettings(mu);
                                }

                                // The total field made from this raw field has to show the same
                                // unit, or totals and raw values would disagree.
                                if (args.Fields.ContainsKey(ieRawField.Name + TotalFieldPostfix))
                                {
                                    // TotalFieldPostfix joins a raw name to its total's name. A
                                    // raw field with no total, such as T1, skips this copy.
                                    args.Fields[ieRawField.Name + TotalFieldPostfix].Settings = args.Fields[ieRawField.Name].Settings;
                                }

                            }
                            else if (f.Value is byte)
                            {
                                // The unit byte that was read is translated into display settings.
                                TableFieldSettings setting = MulticalMeasureUnitHelper.GetSettingsByMulticalMeasureUnitId((byte)f.Value);

                                // The VA and VB channels count electric energy, so thermal kWh/MWh
                                // are swapped for their electric versions. The loop below depends
                                // on the _E types when it routes values to el*.
                                if (ieRawField.Name == "VA" || ieRawField.Name == "VB")
                                {
                                    //меняем киловатт-часы на киловатт-часы электрические
                                    if (setting.MeasureUnit.Type == MeasureUnitTypeEnum.KiloWattHour)
                                    {
                                        // The two checks run one after the other. Once kWh has
                                        // been swapped for KiloWattHour_E, the second check no
                                        // longer matches, so a setting is swapped at most once.
                                        setting = new TableFieldSettings(MeasureUnitTypeEnum.KiloWattHour_E);
                                    }
                                    if (setting.MeasureUnit.Type == MeasureUnitTypeEnum.MegaWattHour)
                                    {
                                        setting = new TableFieldSettings(MeasureUnitTypeEnum.MegaWattHour_E);
                                    }
                                }

                                // The translated setting goes on the raw field, and below on its
                                // total, so the raw value and the total show the same unit.
                                args.Fields[ieRawField.Name].Settings = setting;

                                if (args.Fields.ContainsKey(ieRawField.Name + TotalFieldPostfix))
                                {
                                    args.Fields[ieRawField.Name + TotalFieldPostfix].Settings = setting;
                                }
                            }


                        }
                    }

                    // The raw VA/VB value is copied, with its unit, into volA/volB or elA/elB,
                    // depending on the unit chosen above. Any other unit leaves both derived
                    // fields empty. This has to run after the unit pass, because it reads the
                    // Settings that pass assigned.
                    foreach(var lch in new string[] { "A", "B" })
                    {
                        // vf holds the raw VA or VB field. In the event archive neither exists, so
                        // both iterations do nothing.
                        PresentField vf;
                        if (args.Fields.TryGetValue("V" + lch, out vf))
                        {
                            string fieldName;
                            // Settings is assumed non-null here. If VA/VB had no unit companion
                            // value and Mode3 could not be parsed, nothing assigned it above.
                            switch (args.Fields["V" + lch].Settings.MeasureUnit.Type)
                            {
                                // For example, if VA ended the unit pass with MeterCubic, volA
                                // gets VA's settings and value and elA is left as it was. A
                                // thermal unit such as plain KiloWattHour matches no case and
                                // skips the channel.
                                case MeasureUnitTypeEnum.MeterCubic:
                                    fieldName = "vol";
                                    break;
                                case MeasureUnitTypeEnum.KiloWattHour_E:
                                case MeasureUnitTypeEnum.MegaWattHour_E:
                                    fieldName = "el";
                                    break;
                                default:
                                    continue;
                            }

                            // fieldName plus the channel letter gives "volA", "elB" and so on. A
                            // table without that field is skipped.
                            if (args.Fields.ContainsKey(fieldName + lch))
                            {
                                args.Fields[fieldName + lch].Settings = vf.Settings;
                                // Only the derived field receives the value. Its total, below,
                                // gets the settings alone.
                                args.Fields[fieldName + lch].Value = vf.Value;

                                if (args.Fields.ContainsKey(fieldName + lch + TotalFieldPostfix))
                                {
                                    args.Fields[fieldName + lch + TotalFieldPostfix].Settings = vf.Settings;
                                }
                            }
                        }
                    }

                    // Rollover limits are set only for delta integrators whose total field already
                    // has a unit, because the limit depends on that unit.
                    foreach (PresentIntegrator pi in args.Integrators)
                    {
                        // Only MakeDelta integrators qualify, so the hourly and daily tables,
                        // which declare totals, never enter this pass. A delta whose total field
                        // still has null or default settings keeps its MaxValue.
                        if (pi.Integrator.Type == TableIntegratorTypeEnum.MakeDelta && !VspCommonHelper.IsNullOrDefaultValue<TableFieldSettings>(pi.TotalField.Settings))
                        {
                            // Channel deltas are recognised by name prefix and their channel by
                            // the last letter. "volA" and "elA" read Mode3 at 0..1, "volB" and
                            // "elB" read it at 2..3, and any other vol or el name is skipped.
                            if(pi.DeltaField.Field.Name.StartsWith("vol") || pi.DeltaField.Field.Name.StartsWith("el"))
                            {
                                int cc;
                                if (pi.DeltaField.Field.Name.EndsWith("A"))
                                {
                                    if (!int.TryParse(args.EquipSettings["Mode3"].Substring(0, 2), out cc))
                                    {
                                        continue;
                                    }
                                }
                                else if (pi.DeltaField.Field.Name.EndsWith("B"))
                                {
                                    if (!int.TryParse(args.EquipSettings["Mode3"].Substring(2, 2), out cc))
                                    {
                                        continue;
                                    }
                                }
                                else
                                {
                                    continue;
                                }

                                // Each range of codes scales the common limit to the counter's
                                // resolution. For example, 01..07 has three decimals (0 to
                                // 99999.999 m3), so its limit is LIMIT × 0.1. A code outside every
                                // range listed leaves MaxValue unchanged.
                                if(cc >= 1 && cc <= 7)
                                {
                                    // 0 – 99999,999 м3
                                    pi.MaxValue = CCCTableHelper.INTEGRATOR_LIMIT_VALUE * 0.1;
                                }
                                else if(cc >= 24 && cc <= 27)
                                {
                                    //0 – 999999,99 м3
                                    pi.MaxValue = CCCTableHelper.INTEGRATOR_LIMIT_VALUE * 0.01;
                                }
                                else if(cc == 40)
                                {
                                    // Code 40 uses the common limit without scaling, as do 50..62
                                    // and 90.
                                    pi.MaxValue = CCCTableHelper.INTEGRATOR_LIMIT_VALUE;
                                }
                                else if(cc >= 50 && cc <= 62)
                                {
                                    // The electric kWh codes 50..62 keep the full limit, while the
                                    // MWh code 70 below is scaled by 0.01.
                                    pi.MaxValue = CCCTableHelper.INTEGRATOR_LIMIT_VALUE;
                                }
                                else if(cc == 70)
                                {
                                    pi.MaxValue = CCCTableHelper.INTEGRATOR_LIMIT_VALUE * 0.01;
                                }
                                else if(cc >= 71 && cc <= 77)
                                {
                                    // Codes 71..77 use the same 0.1 scale as 01..07, and 84..87
                                    // below use the same 0.01 scale as 24..27.
                                    pi.MaxValue = CCCTableHelper.INTEGRATOR_LIMIT_VALUE * 0.1;
                                }
                                else if(cc >= 84 && cc <= 87)
                                {
                                    pi.MaxValue = CCCTableHelper.INTEGRATOR_LIMIT_VALUE * 0.01;
                                }
                                else if(cc == 90)
                                {
                                    // Code 90 keeps the full limit. Codes such as 10 or 63 match
                                    // no range and leave MaxValue as it was.
                                    pi.MaxValue = CCCTableHelper.INTEGRATOR_LIMIT_VALUE;
                                }

                            }

                            else
                            {
                                // Every other delta, including E1..E9, TA2, TA3, V1, V2, M1, M2
                                // and HR where a table defines them, gets its limit from the CCC
                                // code in mode1 together with its total field's settings.
                                pi.MaxValue = EquipType.Specified.Multical.Common.CCCInfo_Multical602.GetIntegratorLimitValueByCCC(mode1, pi.TotalField.Settings);
                            }
                        }
                    }
                }
            }
            
        }

        /// <summary>
        /// Only the group named "InfoCode", which the constructor defines, gets events, and any
        /// other group is left empty. Fifteen bits are described: bit 0 and bits 2 through 15.
        /// </summary>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            if (args.EquipEventGroup.Name == "InfoCode")
            {
                // The InfoCode bits map to event text. Bit 1 has no event defined.
                args.DefineEquipEvent(0, "Отказ основного питания"); //: Рекомендуется замена батареи, если задержка уведомления об этом отказе установлена на 0 дней.
                // The temperature sensor bits are not in sensor order: bit 2 is T2, bit 3 is T1
                // and bit 5 is T3.
                args.DefineEquipEvent(2, "Датчик температуры T2 вне обл. измерений");
                args.DefineEquipEvent(3, "Датчик температуры T1 вне обл. измерений");
                // Flow meter V1 faults sit on bits 4, 11, 12 and 14, and V2 faults on bits 7, 10,
                // 13 and 15.
                args.DefineEquipEvent(4, "Расходомер V1, Ошибка связи, Слишком слабый сигнал или неправильное направление потока");
                args.DefineEquipEvent(5, "Датчик температуры T3 вне обл. измерений");
                // Bits 6 and 8 report leaks in the ХВС and ГВС systems, and bit 9 reports a burst
                // heating pipe.
                args.DefineEquipEvent(6, "Утечка в системе ХВС");
                args.DefineEquipEvent(7, "Расходомер V2, Неправильный вес импульса");
                args.DefineEquipEvent(8, "Утечка в системе ГВС");
                args.DefineEquipEvent(9, "Разрыв трубопровода отопления");
                args.DefineEquipEvent(10, "Расходомер V2, Ошибка связи, Слишком слабый сигнал или неправильное направление потока");
                args.DefineEquipEvent(11, "Расходомер V1, Неправильный вес импульса");
                args.DefineEquipEvent(12, "Расходомер V1, Слишком слабый сигнал (Воздух)");
                args.DefineEquipEvent(13, "Расходомер V2, Слишком слабый сигнал (Воздух)");
                args.DefineEquipEvent(14, "Расходомер V1, Неправильное направление потока");
                args.DefineEquipEvent(15, "Расходомер V2, Неправильное направление потока");
            }
        }
    }
}
