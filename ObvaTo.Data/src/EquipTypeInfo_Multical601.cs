/*
 * Describes one heat-meter type for the data layer: its capabilities, supported connection groups,
 * measure parameters with their internal numbers, device settings and archive tables. The
 * constructor must run first. It registers every parameter by name, and the later hooks look those
 * parameters up through MeasureParams, so a name missing there makes OnDefineTable fail. Settings
 * read from the device land in EquipSettingsInfo through OnProcessEquipSettingResponses and are
 * validated by OnCheckEquipSettings. OnMakePresentRowBegin then cuts substrings out of Mode1 and
 * Mode3 to choose measurement units and integrator limits for each archive row. OnGetEquipEvents
 * maps the bits of the InfoCode status word to event texts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.EquipType.Specified.Multical.Common;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    /// <summary>
    /// Equipment type description whose behaviour comes from the base EquipTypeInfo hooks it
    /// overrides. Nothing here keeps per-row state; every hook works only on the arguments it
    /// receives and on the parameters and tables registered in the constructor.
    /// </summary>
    public class EquipTypeInfo_Multical601 : EquipTypeInfo
    {
        /// <summary>
        /// Parameter ids of the five archive tables. Each id is used twice: in DefineTable inside
        /// the constructor, and in comparisons against args.Table.ParamId in OnDefineTable and
        /// OnMakePresentRowBegin. Changing one value here therefore changes both the table
        /// registration and the layout chosen for it.
        /// </summary>
        private const int Archive_Hour = 123080;
        private const int Archive_Day = 123081;
        private const int Archive_Month = 123082;
        private const int Archive_Year = 123085;
        private const int Archive_Infocode = 123086;

        /// <summary>
        /// Builds the whole static description in a fixed order: capabilities and connections, then
        /// common parameters, then the measure system, then channels with their parameters, then
        /// settings, then tables. Parameters that take a measure system or a channel need that
        /// object defined first, so the order of the Define calls matters.
        /// </summary>
        internal EquipTypeInfo_Multical601(EquipTypeInfoSettings settings)
            : base(settings, EquipTypeCategoryEnum.Custom)
        {
            // Flags are combined with a bitwise OR, so this type advertises both current
            // parameters and archive reading at once.
            Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;
            DefaultBusAddress = 63;

            // Every connection group below is enabled with ConnectionTypeCaseEnum.All. A transport
            // not listed here is not offered for this type, so supporting a new one means adding
            // another call of the same form.
            SetConnectionGroupType(ConnectionGroupTypeEnum.ComPort, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.Modem, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.ASEV, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.ASSV, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.ASDV, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.TELEOFIS_WRX, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.Esco_GPRS, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.Eldis210x_GPRS, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.Eldis310x_GPRS, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.GPRS, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.Bars02Multiport_GPRS, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.Usr_Gprs232_730, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.iRZ_ATM, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.BitCordSprutNet, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.PulsarGPRS, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.Robustel, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.Ebyte, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.Lers_Lite, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.Lers_Plus, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.Karat902, ConnectionTypeCaseEnum.All);

            // Combined flags for the system kinds a scheme of this type may describe. They match
            // the SO, GVS, HVS, Refill and STV channel kinds offered to every channel in the loop
            // below.
            SchemeSystemType = SchemeSystemTypeEnum.SO | SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.STV;

            // Общие параметры

            DefineMeasureParam(new MeasureParam("Time", 123000,
                CommonParamEnum.DateTime));

            // Internal numbers 123083 and 123084 appear again in DefineEquipSettings and in the
            // switch of OnProcessEquipSettingResponses. The same device value therefore serves
            // both as a measure parameter and as the ReportingDay/ReportingMonth setting.
            DefineMeasureParam(new MeasureParam("ContractDay", 123083, CommonParamEnum.ContractDay));
            DefineMeasureParam(new MeasureParam("ContractMonth", 123084, CommonParamEnum.ContractMonth));
            // Number 123064 is also registered as the read-only CrcSoftware setting in
            // DefineEquipSettings, and responses with that id are stored under "CrcSoftware".
            DefineMeasureParam(new MeasureParam("КСПО", 123064, CommonParamEnum.CrcSoftware)); // Контрольная сумма ПО контроллера

            // Параметры группы измерительная система 1

            var measureSystem1 = new MeasureSystem(1, "ТС");
            // Must be defined before the E1..E9 parameters below, because those take
            // measureSystem1 as their owner.
            DefineMeasureSystem(measureSystem1);

            // The array is indexed with energyNum - 1, so the loop covers indexes 0..6. For
            // example energyNum = 3 reads energyInternalNumbers[2] = 123003 and defines "E3".
            // Extending the loop past 7 without growing the array throws IndexOutOfRangeException.
            var energyInternalNumbers = new int[] { 123001, 123002, 123003, 123004, 123005, 123006, 123007 };
            // Only E1..E7 join the ThermalEnergyConsumed group. E8 and E9 are defined separately
            // without a group and get a fixed unit in the day, month and year tables.
            for (var energyNum = 1; energyNum <= 7; energyNum++)
                DefineMeasureParam(new MeasureParam(measureSystem1, $"E{energyNum}", energyInternalNumbers[energyNum - 1], CommonParamGroupEnum.ThermalEnergyConsumed));
            // E8 and E9 are not created for any channel. They appear only in the day, month and
            // year archives, where OnMakePresentRowBegin always gives them MeterCubicCelsius when
            // their unit byte is empty.
            DefineMeasureParam(new MeasureParam(measureSystem1, "E8", 123008)); // Энергия теплоносителя
            DefineMeasureParam(new MeasureParam(measureSystem1, "E9", 123009)); // Энергия холодоносителя

            // Параметры группы измерительных каналов

            DefineMeasureParam(new MeasureParam("InfoCode", 123021, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            // The lookup MeasureParams["InfoCode"] depends on the parameter defined on the line
            // above. The group name "InfoCode" is the exact string OnGetEquipEvents compares
            // against before it defines the bit events, and numbering is by bit number.
            DefineEquipEventGroup(MeasureParams["InfoCode"], new EquipEventGroup("InfoCode", BitNumberStyleEnum.BitNumber));
            // A single channel group holds all five channels created in the loop below.
            var measureChannelGroup = new MeasureChannelGroup();
            DefineMeasureChannelGroup(measureChannelGroup);
            // The arrays are sized for the channels that use them: volume, mass and pressure
            // numbers for channels 1 and 2 only, temperature numbers for channels 1 to 3. The if
            // branches in the loop keep every index inside these bounds.
            var volNumbers = new int[] { 123012, 123013 };
            var mNumbers = new int[] { 123016, 123017 };
            var tNumbers = new int[] { 123022, 123023, 123024 };
            var pNumbers = new int[] { 123027, 123028 };
            // Display suffixes for the five channels. Channels 4 and 5 are labelled "A" and "B",
            // matching the VA/VB, volA/volB and elA/elB names used later.
            var volNames = new string[] { "1", "2", "3", "A", "B" };

            // Creates channels 1..5. chanNum selects the display name, so chanNum = 4 gives "Канал
            // A", and it decides which parameters each channel gets in the branches below.
            for (var chanNum = 1; chanNum <= 5; chanNum++)
            {
                // Every channel is offered the same eight scheme channel kinds and belongs to
                // measureSystem1. Which parameters a channel carries is decided only by chanNum,
                // not by these kinds.
                var measureChannel = new MeasureChannel(measureChannelGroup, chanNum, $"Канал {volNames[chanNum - 1]}", measureSystem1, SchemeChannelTypeEnum.SO_in,
                    SchemeChannelTypeEnum.SO_out,
                    SchemeChannelTypeEnum.SO_out_rev,
                    SchemeChannelTypeEnum.GVS_in,
                    SchemeChannelTypeEnum.GVS_out,
                    SchemeChannelTypeEnum.Refill,
                    SchemeChannelTypeEnum.HVS,
                    SchemeChannelTypeEnum.STV);
                // The channel must be defined before the MeasureParam calls below reference it.
                DefineMeasureChannel(measureChannel);

                // Only channels 1 and 2 carry volume, mass and pressure. For chanNum = 2 the names
                // become "V2", "M2" and "P2" with numbers 123013, 123017 and 123028.
                if (chanNum <= 2)
                {
                    DefineMeasureParam(new MeasureParam(measureChannel, "V" + chanNum, volNumbers[chanNum - 1], CommonParamEnum.Volume));
                    DefineMeasureParam(new MeasureParam(measureChannel, "M" + chanNum, mNumbers[chanNum - 1], CommonParamEnum.Weight));
                    DefineMeasureParam(new MeasureParam(measureChannel, "P" + chanNum, pNumbers[chanNum - 1], CommonParamEnum.Pressure));
                }

                // Channels 1..3 get a temperature. Channels 4 and 5 instead get their own
                // parameter sets, because the else-if chain runs only when chanNum is above 3.
                if (chanNum <= 3)
                    DefineMeasureParam(new MeasureParam(measureChannel, "T" + chanNum, tNumbers[chanNum - 1], CommonParamEnum.Temperature));
                else if (chanNum == 4)
                {
                    // Channel 4 parameters. volA and elA share internal number 123014 but have
                    // different common parameter types. In OnMakePresentRowBegin the device value
                    // VA is copied into only one of them, chosen by whether its unit is cubic
                    // metres or electric energy.
                    DefineMeasureParam(new MeasureParam(measureChannel, "dE", 123087, CommonParamEnum.ElectricEnergyActiveDirect));
                    DefineMeasureParam(new MeasureParam(measureChannel, "dV", 123088, CommonParamEnum.Volume));
                    DefineMeasureParam(new MeasureParam(measureChannel, "volA", 123014, CommonParamEnum.Volume));
                    DefineMeasureParam(new MeasureParam(measureChannel, "elA", 123014, CommonParamEnum.ElectricEnergyActiveDirect));
                }
                else if (chanNum == 5)
                {
                    // Channel 5 mirrors channel 4 with the B names. volB and elB share 123015 and
                    // are filled from VB in the same way.
                    DefineMeasureParam(new MeasureParam(measureChannel, "cE", 123089, CommonParamEnum.ElectricEnergyActiveDirect));
                    DefineMeasureParam(new MeasureParam(measureChannel, "cV", 123090, CommonParamEnum.Volume));
                    DefineMeasureParam(new MeasureParam(measureChannel, "volB", 123015, CommonParamEnum.Volume));
                    DefineMeasureParam(new MeasureParam(measureChannel, "elB", 123015, CommonParamEnum.ElectricEnergyActiveDirect));
                }
            }

            // Настройки прибора
            DefineEquipSettings();

            // Описание таблиц
            DefineTable(new TableInfo(Archive_Hour, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1392), null, null);
            // The day, month and year tables are keyed by time like the hourly one. The last
            // constructor argument differs per table. Fields are not listed here; OnDefineTable
            // adds them later by matching the table's ParamId.
            DefineTable(new TableInfo(Archive_Day, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 460), null, null);
            DefineTable(new TableInfo(Archive_Month, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 36), null, null);
            DefineTable(new TableInfo(Archive_Year, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Year, 15), null, null);
            // Unlike the other four, the InfoCode log is keyed by index, passes false for the flag
            // that is true for the others, and has no archive type. OnMakePresentRowBegin skips it
            // entirely.
            DefineTable(new TableInfo(Archive_Infocode, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 50), null, null);
        }

        /// <summary>
        /// Registers the settings read from the device. The string keys given here ("Version",
        /// "UnitCode1", "ReportingDay", "Mode1" and so on) are the same keys written by
        /// OnProcessEquipSettingResponses and read by OnCheckEquipSettings and
        /// OnMakePresentRowBegin. Renaming one means changing all of them.
        /// </summary>
        private void DefineEquipSettings()
        {
            // Версия прибора
            var settingsMulticalVersion = DefineSettings(new EquipSettingParam(123077, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.List));
            // List keys are the raw version codes read from the device. They must stay identical
            // to the six strings OnGetVersionGroup accepts; a key added here but not there is
            // reported as NoVersion by OnCheckEquipSettings.
            settingsMulticalVersion.values.Add("1", "MULTICAL 601 (pt500)");
            settingsMulticalVersion.values.Add("4", "MULTICAL 601 (pt100)");
            settingsMulticalVersion.values.Add("5", "MULTICAL 601 (pt500, 4‐провода)");
            settingsMulticalVersion.values.Add("5377", "MULTICAL 601 (pt500, через топ модуль 67‐05)");
            settingsMulticalVersion.values.Add("5380", "MULTICAL 601 (pt100, через топ модуль 67‐05)");
            settingsMulticalVersion.values.Add("5381", "MULTICAL 601 (pt500, 4‐провода, через топ модуль 67‐05)");

            // Заводской номер
            DefineSettings(new EquipSettingParam(123079, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));

            // Наличие топ модуля
            var settingsMulticalTop = DefineSettings(new EquipSettingParam(123066, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Наличие топ модуля", EquipSettingParamValueTypeEnum.List));
            // The keys "True" and "False" are exactly what bool.ToString() produces in the 123066
            // case of OnProcessEquipSettingResponses, so a stored value always matches one of
            // these two list entries.
            settingsMulticalTop.values.Add("True", "Присутствует");
            settingsMulticalTop.values.Add("False", "Отсутствует");

            // День начала контрактного расчетного периода
            DefineSettings(new EquipSettingParam(123083, EquipSettingParamPurposeEnum.All, null, "ReportingDay", "Отчетный день"));

            // Месяц начала контрактного расчетного периода
            DefineSettings(new EquipSettingParam(123084, EquipSettingParamPurposeEnum.All, null, "ReportingMonth", "Отчетный месяц"));

            // № программы
            DefineSettings(new EquipSettingParam(123055, EquipSettingParamPurposeEnum.All, null, "Mode1", "№ программы ABCCCCCC", EquipSettingParamValueTypeEnum.String));

            // Шифр конфигурации
            DefineSettings(new EquipSettingParam(123056, EquipSettingParamPurposeEnum.All, null, "Mode2", "Шифр конфигурации DDDEE", EquipSettingParamValueTypeEnum.String));
            // The letter patterns in these display names describe how the strings are sliced
            // later. OnMakePresentRowBegin reads character 1 and characters 2..4 of Mode1, and
            // characters 0..1 and 2..3 of Mode3.
            DefineSettings(new EquipSettingParam(123057, EquipSettingParamPurposeEnum.All, null, "Mode3", "Шифр конфигурации FFGGMN", EquipSettingParamValueTypeEnum.String));

            // ReadOnly is set on the object returned by DefineSettings, so this entry is
            // registered and marked read-only in one statement. It uses the Equip purpose while
            // all other settings use All.
            DefineSettings(new EquipSettingParam(123064, EquipSettingParamPurposeEnum.Equip, null, "CrcSoftware", "Контрольная сумма ПО", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;
        }

        /// <summary>
        /// Walks the settings responses in order and stores the first parsed value under the
        /// matching settings key. ParamIds without a case are ignored. Keys not present in the
        /// responses keep whatever EquipSettingsInfo held before. If two responses carry the same
        /// ParamId, the later one overwrites the earlier.
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            foreach (var rd in responses)
            {
                // Each RequestDef is parsed on its own. Every case below reads only Values[0] of
                // the result.
                var rdata = ResponseData.Parse(rd);

                switch (rd.ParamId)
                {
                    case 123077: // Версия прибора
                        esProcessInfo.EquipSettingsInfo["Version"] = rdata.Values[0];
                        break;

                    case 123079: // Заводской номер прибора
                        // The serial number goes into TempData rather than the settings dictionary
                        // itself, unlike every other case in this switch.
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = rdata.Values[0];
                        break;

                    case 123066: // Наличие топ модуля
                        // Converts the raw value to a bool string: anything other than "0" becomes
                        // "True". For example "0" gives "False", and "1" or "2" give "True". This
                        // matches the list keys defined for UnitCode1.
                        esProcessInfo.EquipSettingsInfo["UnitCode1"] = (rdata.Values[0] != "0").ToString();
                        break;

                    case 123083: // День на начала контрактного расчетного периода
                        // Accepts only an integer from 1 to 28; any other value is replaced by
                        // "1". For example "15" is stored as "15", while "31", "0" or "abc" are
                        // stored as "1". A valid value keeps its original text, not the parsed
                        // number.
                        if (int.TryParse(rdata.Values[0], out int reportingDay) && 1 <= reportingDay && reportingDay <= 28)
                        {
                            esProcessInfo.EquipSettingsInfo["ReportingDay"] = rdata.Values[0];
                        }
                        else
                        {
                            esProcessInfo.EquipSettingsInfo["ReportingDay"] = "1";
                        }
                        break;

                    case 123084: // Месяц на начала контрактного расчетного периода
                        // Same pattern for the month, with the range 1..12. For example "13"
                        // becomes "1" and "7" stays "7". Stored values therefore always pass the
                        // range checks in OnCheckEquipSettings.
                        if (int.TryParse(rdata.Values[0], out int reportingMonth) && 1 <= reportingMonth && reportingMonth <= 12)
                        {
                            esProcessInfo.EquipSettingsInfo["ReportingMonth"] = rdata.Values[0];
                        }
                        else
                        {
                            esProcessInfo.EquipSettingsInfo["ReportingMonth"] = "1";
                        }
                        break;

                    case 123055: // № программы
                        esProcessInfo.EquipSettingsInfo["Mode1"] = rdata.Values[0];
                        break;

                    case 123056: // Шифр конфигурации
                        esProcessInfo.EquipSettingsInfo["Mode2"] = rdata.Values[0];
                        break;

                    case 123057: // Шифр конфигурации
                        esProcessInfo.EquipSettingsInfo["Mode3"] = rdata.Values[0];
                        break;

                    case 123064: // Контрольная сумма ПО контроллера
                        esProcessInfo.EquipSettingsInfo["CrcSoftware"] = rdata.Values[0];
                        break;
                }
            }
        }

        /// <summary>
        /// Starts from Ok and ORs in one flag per failed check, so the result can carry NoVersion
        /// and NoSettings together. Several failed settings still add only the single NoSettings
        /// flag.
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            var result = EquipSettingsCheckResultEnum.Ok;

            // Uses the same version test as the base hook: any code outside the six accepted
            // strings, or an empty one, yields group -1 and adds NoVersion.
            if (OnGetVersionGroup(equipSettings.Version) == -1)
            {
                result |= EquipSettingsCheckResultEnum.NoVersion;
            }

            if (equipSettings["UnitCode1"].IsNullOrDefaultValue())
            {
                result |= EquipSettingsCheckResultEnum.NoSettings;
            }

            var reportingDay = equipSettings["ReportingDay"];
            // The 1..28 range matches the clamp in OnProcessEquipSettingResponses, so a value read
            // from the device passes, while a value entered by other means, such as "29", adds
            // NoSettings. The short-circuit ORs keep TryParse from running on a null value.
            if (reportingDay.IsNullOrDefaultValue() || !int.TryParse(reportingDay, out int intTemp) || intTemp < 1 || intTemp > 28)
            {
                result |= EquipSettingsCheckResultEnum.NoSettings;
            }

            var reportingMonth = equipSettings["ReportingMonth"];
            // The out variable intTemp declared in the day check is reused here. Month values
            // outside 1..12, such as "0" or "13", add NoSettings.
            if (reportingMonth.IsNullOrDefaultValue() || !int.TryParse(reportingMonth, out intTemp) || intTemp < 1 || intTemp > 12)
            {
                result |= EquipSettingsCheckResultEnum.NoSettings;
            }

            // Mode1, Mode2 and Mode3 must all be present, because OnMakePresentRowBegin takes
            // substrings of Mode1 and Mode3 when building rows. Only emptiness is checked here,
            // not length or format.
            if (equipSettings["Mode1"].IsNullOrDefaultValue() || equipSettings["Mode2"].IsNullOrDefaultValue() || equipSettings["Mode3"].IsNullOrDefaultValue())
            {
                result |= EquipSettingsCheckResultEnum.NoSettings;
            }

            return result;
        }

        /// <summary>
        /// Maps a version code to a version group. Empty or whitespace gives -1. Each of the six
        /// known codes gives group 0, so all supported variants share one group. Any other string,
        /// such as "2", gives -1.
        /// </summary>
        protected override int OnGetVersionGroup(string version)
        {
            if (version.IsNullOrWhiteSpace())
                return -1;

            if (version == "1" || version == "4" || version == "5" || version == "5377" || version == "5380" || version == "5381")
                return 0;

            return -1;
        }

        /// <summary>
        /// Returns the same value for every table, so each archive row's time is read as the end of
        /// its interval whatever the archive type.
        /// </summary>
        protected override TableRowTimeTypeEnum OnGetTableRowTimeType(TableInfo tableInfo)
        {
            return TableRowTimeTypeEnum.EndOfInterval;
        }

        /// <summary>
        /// Adds the fields of the table being defined, choosing the layout by ParamId. Each
        /// measured value is preceded by a Byte field named value + "_unit", which
        /// OnMakePresentRowBegin finds by that naming. Hour and day tables use DefineMakeTotal for
        /// accumulated values. Month and year use DefineMakeDelta with ZeroValue_10_000_000, and
        /// those delta integrators are the ones whose limits OnMakePresentRowBegin sets. Every
        /// MeasureParams lookup here needs the name to have been defined in the constructor.
        /// </summary>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            // Параметры группы НЕИЗМЕНЯЕМЫЕ ЧАСОВЫЕ СУММАРНЫЕ ЗНАЧЕНИЯ
            if (args.Table.ParamId == Archive_Hour)
            {
                // The row time comes from a 4-byte unsigned integer and is stored as DateTime. The
                // hourly table reads it from a different third argument than the other four
                // tables, which share 1003.
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)),
                    new RealDeviceDataType(typeof(uint), 4, 186))); //HDW30 - время 1 записи 

                // The unit byte is a plain Byte field. When it is filled, OnMakePresentRowBegin
                // maps it to E1's settings through GetSettingsByMulticalMeasureUnitId. When it is
                // empty, the unit is derived from Mode1 instead.
                args.Fields.Add(new TableFieldInfo("E1_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["E1"], "E1", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, 60))); //CUM 106 - энергия1

                args.Fields.Add(new TableFieldInfo("E2_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["E2"], "E2", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, 94)));//CUM 1080 - энергия 2

                args.Fields.Add(new TableFieldInfo("E3_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["E3"], "E3", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, 63)));//CUM 56 – энергия3 

                args.Fields.Add(new TableFieldInfo("E4_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["E4"], "E4", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, 61)));//CUM 49 – энергия 13 

                args.Fields.Add(new TableFieldInfo("E5_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["E5"], "E5", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, 62)));//CUM 53 – энергия 11

                args.Fields.Add(new TableFieldInfo("E6_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["E6"], "E6", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, 95)));//CUM 1086 - энергия 7

                args.Fields.Add(new TableFieldInfo("E7_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["E7"], "E7", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, 96)));//CUM 1090 - энергия 8

                args.Fields.Add(new TableFieldInfo("V1_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V1"], "V1", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, 68))); //CUM 88 - объем 1

                args.Fields.Add(new TableFieldInfo("V2_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V2"], "V2", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, 69))); //CUM 92 - объем 2

                // VA is an ordinary field read from the device, not a total. volA and elA below
                // have no device source (None, then Double). They get their values only when
                // OnMakePresentRowBegin copies VA into one of them according to VA's unit.
                args.Fields.Add(new TableFieldInfo("VA_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                args.Fields.Add(new TableFieldInfo("VA", TableFieldDataType.Double, TableFieldDataType.None,
                    new RealDeviceDataType(typeof(float), 4, 84)));//CUM 448 - объем A
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["volA"], "volA", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.None,
                    TableFieldDataType.Double));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["elA"], "elA", MeasureUnitGroupTypeEnum.ElectricEnergyActive,
                    TableFieldDataType.None, TableFieldDataType.Double));

                // Same arrangement for channel B: VB is read from the device, and volB or elB is
                // filled from it at presentation time.
                args.Fields.Add(new TableFieldInfo("VB_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                args.Fields.Add(new TableFieldInfo("VB", TableFieldDataType.Double, TableFieldDataType.None,
                    new RealDeviceDataType(typeof(float), 4, 85)));//CUM 452 - объем B
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["volB"], "volB", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.None,
                    TableFieldDataType.Double));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["elB"], "elB", MeasureUnitGroupTypeEnum.ElectricEnergyActive,
                    TableFieldDataType.None, TableFieldDataType.Double));

                args.Fields.Add(new TableFieldInfo("M1_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M1"], "M1", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, 72))); //CUM 1024 - Масса1

                args.Fields.Add(new TableFieldInfo("M2_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M2"], "M2", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, 73))); //CUM 1028 - Масса2

                // InfoCode is defined as an event pair over a 2-byte unsigned value. Its bits are
                // the ones described in OnGetEquipEvents.
                args.DefineEventPair(new TableFieldInfo(MeasureParams["InfoCode"], "InfoCode", TableFieldDataType.UInt16, new RealDeviceDataType(typeof(ushort), 2, 99)));//HDW21 - инфо-код

                args.Fields.Add(new TableFieldInfo("T1_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                // Temperatures, and the pressures below, are added as plain fields rather than
                // through DefineMakeTotal, so no integrator is created for them. Their _unit
                // companions still let OnMakePresentRowBegin assign Celsius or MegaPascal when the
                // unit byte is empty.
                args.Fields.Add(new TableFieldInfo(MeasureParams["T1"], "T1", MeasureUnitGroupTypeEnum.Temperature, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, 86))); //CUM 472 - температура 1

                args.Fields.Add(new TableFieldInfo("T2_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                args.Fields.Add(new TableFieldInfo(MeasureParams["T2"], "T2", MeasureUnitGroupTypeEnum.Temperature, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, 87))); //CUM 476 - температура 2

                args.Fields.Add(new TableFieldInfo("T3_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                args.Fields.Add(new TableFieldInfo(MeasureParams["T3"], "T3", MeasureUnitGroupTypeEnum.Temperature, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, 88))); //CUM 480 - температура 3

                args.Fields.Add(new TableFieldInfo("P1_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                args.Fields.Add(new TableFieldInfo(MeasureParams["P1"], "P1", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, 91))); //CUM 489 - давление1 (абс)

                args.Fields.Add(new TableFieldInfo("P2_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                args.Fields.Add(new TableFieldInfo(MeasureParams["P2"], "P2", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, 92))); //CUM 493 - давление2 (абс)

                args.Fields.Add(new TableFieldInfo("dE_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                // These four totals pass an extra TableFieldDataType.Double before the device
                // type. dE and cE use the ThermalEnergy unit group, so an empty unit byte sends
                // them to the Mode1-based unit lookup. The hourly table alone has these four
                // fields.
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["dE"], "dE", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, 178))); //CUM 4176 - Расчетная электроэнергия применение - Применения 2

                args.Fields.Add(new TableFieldInfo("dV_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["dV"], "dV", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, 180))); //CUM 4184 - Расчетный обьем воды применения применения 2

                args.Fields.Add(new TableFieldInfo("cE_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["cE"], "cE", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, 179))); //CUM 4180 - Расчетная электроэнергия применение - Применения 3

                args.Fields.Add(new TableFieldInfo("cV_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["cV"], "cV", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, 181)));//CUM 4188 - Расчетный обьем воды применения применения 3
			}

            // Параметры группы НЕИЗМЕНЯЕМЫЕ СУТОЧНЫЕ СУММАРНЫЕ ЗНАЧЕНИЯ
            if (args.Table.ParamId == Archive_Day)
            {
                // The day layout repeats the hourly one with three differences: the time source,
                // the added E8/E9 fields, and no dE, dV, cE or cV.
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)),
                    new RealDeviceDataType(typeof(uint), 4, 1003))); //CUM 1796

                args.Fields.Add(new TableFieldInfo("E1_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["E1"], "E1", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, 60)));//CUM 106 - энергия1

                args.Fields.Add(new TableFieldInfo("E2_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["E2"], "E2", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, 94)));//CUM 1080 - энергия 2

                args.Fields.Add(new TableFieldInfo("E3_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["E3"], "E3", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, 63)));//CUM 56 – энергия3 

                args.Fields.Add(new TableFieldInfo("E4_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["E4"], "E4", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, 61)));//CUM 49 – энергия 13 

                args.Fields.Add(new TableFieldInfo("E5_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["E5"], "E5", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, 62)));//CUM 53 – энергия 11

                args.Fields.Add(new TableFieldInfo("E6_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["E6"], "E6", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, 95)));//CUM 1086 - энергия 7

                args.Fields.Add(new TableFieldInfo("E7_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["E7"], "E7", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, 96)));//CUM 1090 - энергия 8

                args.Fields.Add(new TableFieldInfo("E8_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                // E8 and E9 are given a fixed unit type, MeterCubicCelsius, instead of a unit
                // group. OnMakePresentRowBegin also forces that type when their unit byte is
                // empty.
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["E8"], "E8", MeasureUnitTypeEnum.MeterCubicCelsius, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, 97)));//CUM 97 - передано тепла в систему ГВС

                args.Fields.Add(new TableFieldInfo("E9_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["E9"], "E9", MeasureUnitTypeEnum.MeterCubicCelsius, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, 110)));//CUM 110 - Забрано тепла из системы ХВС

                args.Fields.Add(new TableFieldInfo("V1_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V1"], "V1", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, 68))); //CUM 88 - объем 1

                args.Fields.Add(new TableFieldInfo("V2_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V2"], "V2", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, 69))); //CUM 92 - объем 2

                args.Fields.Add(new TableFieldInfo("VA_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                args.Fields.Add(new TableFieldInfo("VA", TableFieldDataType.Double, TableFieldDataType.None,
                    new RealDeviceDataType(typeof(float), 4, 84)));//CUM 448 - объем A
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["volA"], "volA", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.None,
                    TableFieldDataType.Double));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["elA"], "elA", MeasureUnitGroupTypeEnum.ElectricEnergyActive,
                    TableFieldDataType.None, TableFieldDataType.Double));

                args.Fields.Add(new TableFieldInfo("VB_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                args.Fields.Add(new TableFieldInfo("VB", TableFieldDataType.Double, TableFieldDataType.None,
                    new RealDeviceDataType(typeof(float), 4, 85)));//CUM 452 - объем B
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["volB"], "volB", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.None,
                    TableFieldDataType.Double));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["elB"], "elB", MeasureUnitGroupTypeEnum.ElectricEnergyActive,
                    TableFieldDataType.None, TableFieldDataType.Double));

                args.Fields.Add(new TableFieldInfo("M1_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M1"], "M1", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, 72))); //CUM 1024 - Масса1

                args.Fields.Add(new TableFieldInfo("M2_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M2"], "M2", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, 73))); //CUM 1028 - Масса2

                // Same InfoCode event pair as in the hourly table.
                args.DefineEventPair(new TableFieldInfo(MeasureParams["InfoCode"], "InfoCode", TableFieldDataType.UInt16, new RealDeviceDataType(typeof(ushort), 2, 99)));//HDW21 - инфо-код

                args.Fields.Add(new TableFieldInfo("T1_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                args.Fields.Add(new TableFieldInfo(MeasureParams["T1"], "T1", MeasureUnitGroupTypeEnum.Temperature, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, 86))); //CUM 472 - температура 1

                args.Fields.Add(new TableFieldInfo("T2_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                args.Fields.Add(new TableFieldInfo(MeasureParams["T2"], "T2", MeasureUnitGroupTypeEnum.Temperature, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, 87))); //CUM 476 - температура 2

                args.Fields.Add(new TableFieldInfo("T3_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                args.Fields.Add(new TableFieldInfo(MeasureParams["T3"], "T3", MeasureUnitGroupTypeEnum.Temperature, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, 88))); //CUM 480 - температура 3

                args.Fields.Add(new TableFieldInfo("P1_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                args.Fields.Add(new TableFieldInfo(MeasureParams["P1"], "P1", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, 91))); //CUM 489 - давление1 (абс)

                args.Fields.Add(new TableFieldInfo("P2_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                args.Fields.Add(new TableFieldInfo(MeasureParams["P2"], "P2", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, 92))); //CUM 493 - давление2 (абс)
			}

            // Параметры группы НЕИЗМЕНЯЕМЫЕ МЕСЯЧНЫЕ СУММАРНЫЕ ЗНАЧЕНИЯ
            if (args.Table.ParamId == Archive_Month || args.Table.ParamId == Archive_Year)
            {
                // Month and year share this whole layout. The only difference is the pair of
                // arrays picked at the end of the block.
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)),
                    new RealDeviceDataType(typeof(uint), 4, 1003))); //CUM 1796

                args.Fields.Add(new TableFieldInfo("E1_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                // DefineMakeDelta pairs the value with ZeroValue_10_000_000. The integrators it
                // creates are of type MakeDelta, so they get a MaxValue assigned in
                // OnMakePresentRowBegin.
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["E1"], "E1", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, 60)), ZeroValue_10_000_000);//CUM 106 - энергия1

                args.Fields.Add(new TableFieldInfo("E2_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["E2"], "E2", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, 94)), ZeroValue_10_000_000);//CUM 1080 - энергия 2

                args.Fields.Add(new TableFieldInfo("E3_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["E3"], "E3", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, 63)), ZeroValue_10_000_000);//CUM 56 – энергия3 

                args.Fields.Add(new TableFieldInfo("E4_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["E4"], "E4", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, 61)), ZeroValue_10_000_000);//CUM 49 – энергия 13 

                args.Fields.Add(new TableFieldInfo("E5_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["E5"], "E5", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, 62)), ZeroValue_10_000_000);//CUM 53 – энергия 11

                args.Fields.Add(new TableFieldInfo("E6_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["E6"], "E6", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, 95)), ZeroValue_10_000_000);//CUM 1086 - энергия 7

                args.Fields.Add(new TableFieldInfo("E7_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["E7"], "E7", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, 96)), ZeroValue_10_000_000);//CUM 1090 - энергия 8

                args.Fields.Add(new TableFieldInfo("E8_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["E8"], "E8", MeasureUnitTypeEnum.MeterCubicCelsius, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, 97)), ZeroValue_10_000_000);//CUM 97 - передано тепла в систему ГВС

                args.Fields.Add(new TableFieldInfo("E9_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["E9"], "E9", MeasureUnitTypeEnum.MeterCubicCelsius, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, 110)), ZeroValue_10_000_000);//CUM 110 - Забрано тепла из системы ХВС

                args.Fields.Add(new TableFieldInfo("TA2_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                // TA2 and TA3 are not tied to any measure parameter and have no unit group. Their
                // delta integrators still fall into the final branch of the limit pass, which asks
                // GetIntegratorLimitValueByCCC with the total field's settings.
                args.DefineMakeDelta(new TableFieldInfo("TA2", TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 64)), ZeroValue_10_000_000);//CUM 64 - Тариф2

                args.Fields.Add(new TableFieldInfo("TA3_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                args.DefineMakeDelta(new TableFieldInfo("TA3", TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 65)), ZeroValue_10_000_000);//CUM 65 - Тариф3

                args.Fields.Add(new TableFieldInfo("V1_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V1"], "V1", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, 68)), ZeroValue_10_000_000);//CUM 88 - объем 1

                args.Fields.Add(new TableFieldInfo("V2_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V2"], "V2", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, 69)), ZeroValue_10_000_000);//CUM 92 - объем 2

                args.Fields.Add(new TableFieldInfo("VA_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                args.Fields.Add(new TableFieldInfo("VA", TableFieldDataType.Double, TableFieldDataType.None,
                    new RealDeviceDataType(typeof(float), 4, 84)));//CUM 448 - объем A
                // volA and elA become deltas with no device source. Their limits come from the
                // Mode3 code in OnMakePresentRowBegin, not from the CCC helper.
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["volA"], "volA", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.None,
                    TableFieldDataType.Double), ZeroValue_10_000_000);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["elA"], "elA", MeasureUnitGroupTypeEnum.ElectricEnergyActive,
                    TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_10_000_000);

                args.Fields.Add(new TableFieldInfo("VB_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                args.Fields.Add(new TableFieldInfo("VB", TableFieldDataType.Double, TableFieldDataType.None,
                    new RealDeviceDataType(typeof(float), 4, 85)));//CUM 452 - объем B
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["volB"], "volB", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.None,
                    TableFieldDataType.Double), ZeroValue_10_000_000);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["elB"], "elB", MeasureUnitGroupTypeEnum.ElectricEnergyActive,
                    TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_10_000_000);

                args.DefineEventPair(new TableFieldInfo(MeasureParams["InfoCode"], "InfoCode", TableFieldDataType.UInt16, new RealDeviceDataType(typeof(ushort), 2, 99)));//HDW21 - инфо-код

                // Chooses the source arguments for the max/min fields. necessaryArray feeds the
                // four time fields and offsetArray the four value fields, in the order Gmax, Gmin,
                // Pmax, Pmin. For example, in the month table TGmax reads 138 and Gmax reads 139;
                // in the year table they read 123 and 124.
                var necessaryArray = args.Table.ParamId == Archive_Year ? new int[] { 123, 125, 127, 129 } : new int[] { 138, 140, 142, 144 };
                var offsetArray = args.Table.ParamId == Archive_Year ? new int[] { 124, 126, 128, 130 } : new int[] { 139, 141, 143, 145 };

                // The time of the maximum is read as a 4-byte signed int and stored as DateTime,
                // unlike the row time, which is read from a uint.
                args.Fields.Add(new TableFieldInfo("TGmax", TableFieldDataType.DateTime, new RealDeviceDataType(typeof(int), 4, necessaryArray[0])));
                args.Fields.Add(new TableFieldInfo("Gmax_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                // Gmax and Gmin use the VolumeExpense group and Pmax and Pmin the ThermalPower
                // group. When their unit bytes are empty, OnMakePresentRowBegin resolves those
                // groups through GetMeasureUnitByCCC.
                args.Fields.Add(new TableFieldInfo("Gmax", MeasureUnitGroupTypeEnum.VolumeExpense, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, offsetArray[0])));
                args.Fields.Add(new TableFieldInfo("TGmin", TableFieldDataType.DateTime, new RealDeviceDataType(typeof(int), 4, necessaryArray[1])));
                args.Fields.Add(new TableFieldInfo("Gmin_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                args.Fields.Add(new TableFieldInfo("Gmin", MeasureUnitGroupTypeEnum.VolumeExpense, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, offsetArray[1])));

                args.Fields.Add(new TableFieldInfo("TPmax", TableFieldDataType.DateTime, new RealDeviceDataType(typeof(int), 4, necessaryArray[2])));
                args.Fields.Add(new TableFieldInfo("Pmax_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                args.Fields.Add(new TableFieldInfo("Pmax", MeasureUnitGroupTypeEnum.ThermalPower, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, offsetArray[2])));
                args.Fields.Add(new TableFieldInfo("TPmin", TableFieldDataType.DateTime, new RealDeviceDataType(typeof(int), 4, necessaryArray[3])));
                args.Fields.Add(new TableFieldInfo("Pmin_unit", TableFieldDataType.Byte, TableFieldDataType.None));
                args.Fields.Add(new TableFieldInfo("Pmin", MeasureUnitGroupTypeEnum.ThermalPower, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, offsetArray[3])));
			}

            // Параметры таблицы журнала событий
            if (args.Table.ParamId == Archive_Infocode)
            {
                // The event log table has only a time and the InfoCode event pair, with no unit
                // fields, so the unit pass in OnMakePresentRowBegin would have nothing to resolve
                // for it.
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)),
                    new RealDeviceDataType(typeof(uint), 4, 1003))); //CUM 1796

                args.DefineEventPair(new TableFieldInfo(MeasureParams["InfoCode"], "InfoCode", TableFieldDataType.UInt16, new RealDeviceDataType(typeof(ushort), 2, 99)));//HDW21 - инфо-код
            }
        }

        /// <summary>
        /// Runs before a row of one of the four time-keyed archives is presented, in three passes
        /// over args. First it assigns measurement unit settings to each field that has a _unit
        /// companion. Next it copies VA/VB into volA/elA or volB/elB by unit. Last it sets MaxValue
        /// on delta integrators. The order matters: pass two reads the V field settings from pass
        /// one, and pass three reads the TotalField settings copied in pass one.
        /// </summary>
        internal override void OnMakePresentRowBegin(MakePresentRowEventArgs args)
        {
            // A null table means nothing to do. The InfoCode table passes this check but fails the
            // ParamId test below.
            if (args.Table != null)
            {
                // В относительных единицах
                if (args.Table.ParamId == Archive_Hour || args.Table.ParamId == Archive_Day || 
					args.Table.ParamId == Archive_Month || args.Table.ParamId == Archive_Year)
                {
                    // Keeps only fields that have a device data type and a non-null StoreNatural.
                    // Fields such as volA and elA, which have no device source, are left out of
                    // the unit pass.
                    var tempFields = (from f in args.Fields where f.Value.Field.DataTypeRealDevice != null && f.Value.Field.StoreNatural != null select f.Value.Field).AsEnumerable();

                    // Characters 2..4 of Mode1, the first three C positions of the ABCCCCCC
                    // pattern. For example Mode1 "12345678" gives "345". Mode1 must be at least
                    // five characters long, or Substring throws ArgumentOutOfRangeException.
                    var mmCode = args.EquipSettings["Mode1"].Substring(2, 3);

                    // Определяем значения Settings для полей с Unit
                    foreach (var item in tempFields)
                    {
                        // A field without a companion named Name + "_unit" keeps its settings
                        // unchanged.
                        if (args.Fields.TryGetValue(item.Name + "_unit", out PresentField temp))
                        {
                            // An empty unit byte means the unit must be derived from the field's
                            // own data or from the configuration codes. The branches are tried in
                            // order and the first match wins.
                            if (temp.Value.IsNullOrDefaultValue())
                            {
                                // Для E8 и E9 всегда будет такой Settings
                                if (item.Name == "E8" || item.Name == "E9")
                                {
                                    args.Fields[item.Name].Settings = new TableFieldSettings(MeasureUnitTypeEnum.MeterCubicCelsius);
                                }
                                else if (item.Name == "VA" || item.Name == "VB")
                                {
                                    // keyName is the channel letter: "VA" gives "A". Channel A
                                    // reads Mode3 characters 0..1 and channel B characters 2..3.
                                    // For example Mode3 "705012" gives 70 for A and 50 for B.
                                    var keyName = item.Name.Substring(1, 1);
                                    int modeCode;
                                    if (keyName == "A" ? !int.TryParse(args.EquipSettings["Mode3"].Substring(0, 2), out modeCode) :
                                        !int.TryParse(args.EquipSettings["Mode3"].Substring(2, 2), out modeCode))
                                    {
                                        // An unparsable code skips the rest of this item,
                                        // including the copy to its total field, so the V field
                                        // keeps its earlier settings.
                                        continue;
                                    }

                                    // The looked-up name "V" + keyName is the same field as item.
                                    // Code 70 gives MegaWattHour_E, codes 50..60 give
                                    // KiloWattHour_E, and any other parsed code, such as 24, gives
                                    // MeterCubic. The _E types later route the value to the el
                                    // field instead of the vol field.
                                    if (args.Fields.TryGetValue("V" + keyName, out PresentField p))
                                    {
                                        if (modeCode == 70)
                                            args.Fields["V" + keyName].Settings = new TableFieldSettings(MeasureUnitTypeEnum.MegaWattHour_E);
                                        else if (modeCode >= 50 && modeCode <= 60)
                                            args.Fields["V" + keyName].Settings = new TableFieldSettings(MeasureUnitTypeEnum.KiloWattHour_E);
                                        else
                                            args.Fields["V" + keyName].Settings = new TableFieldSettings(MeasureUnitTypeEnum.MeterCubic);
                                    }
                                }
                                else if (item.Settings == null)
                                {
                                    // A field whose definition carries no settings gets the
                                    // EmptyDash unit. The branches below dereference
                                    // item.Settings, so this check has to come before them.
                                    args.Fields[item.Name].Settings = new TableFieldSettings(MeasureUnitTypeEnum.EmptyDash);
                                }
                                else if (item.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.Volume)
                                {
                                    args.Fields[item.Name].Settings = new TableFieldSettings(MeasureUnitTypeEnum.MeterCubic);
                                }
                                else if (item.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.Weight)
                                {
                                    args.Fields[item.Name].Settings = new TableFieldSettings(MeasureUnitTypeEnum.Ton);
                                }
                                else if (item.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.Temperature)
                                {
                                    args.Fields[item.Name].Settings = new TableFieldSettings(MeasureUnitTypeEnum.Celsius);
                                }
                                else if (item.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.Pressure)
                                {
                                    args.Fields[item.Name].Settings = new TableFieldSettings(MeasureUnitTypeEnum.MegaPascal);
                                }
                                else if (item.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.ThermalEnergy)
                                {
                                    // Thermal energy fields take their unit from Mode1 character
                                    // 1, the B position of ABCCCCCC, through
                                    // MulticalMeasureUnitHelper.
                                    var measureUnit = MulticalMeasureUnitHelper.GetMeasureUnitByBCode(args.EquipSettings["Mode1"].Substring(1, 1));
                                    args.Fields[item.Name].Settings = new TableFieldSettings(measureUnit);
                                }
                                else
                                {
                                    // Every other unit group, such as the VolumeExpense and
                                    // ThermalPower fields of the month and year tables, is
                                    // resolved from the mmCode digits together with the group
                                    // type.
                                    var measureUnit = CCCInfo_Multical601.GetMeasureUnitByCCC(mmCode, item.Settings.MeasureUnitGroup.Type);
                                    args.Fields[item.Name].Settings = new TableFieldSettings(measureUnit);
                                }

                                // The total companion field, if present, gets the same settings,
                                // so the total and the raw value are shown in one unit.
                                if (args.Fields.ContainsKey(item.Name + TotalFieldPostfix))
                                {
                                    args.Fields[item.Name + TotalFieldPostfix].Settings = args.Fields[item.Name].Settings;
                                }
                            }
                            else if (temp.Value is byte)
                            {
                                var measureUnit = MulticalMeasureUnitHelper.GetSettingsByMulticalMeasureUnitId((byte)temp.Value);
                                // For VA and VB, plain kWh and MWh are turned into their _E
                                // electric forms. Without this, the switch in the next pass would
                                // match neither case, and the value would be copied into neither
                                // volX nor elX.
                                if (item.Name == "VA" || item.Name == "VB")
                                {
                                    if (measureUnit.MeasureUnit.Type == MeasureUnitTypeEnum.KiloWattHour)
                                        measureUnit = new TableFieldSettings(MeasureUnitTypeEnum.KiloWattHour_E);
                                    if (measureUnit.MeasureUnit.Type == MeasureUnitTypeEnum.MegaWattHour)
                                        measureUnit = new TableFieldSettings(MeasureUnitTypeEnum.MegaWattHour_E);
                                }
                                args.Fields[item.Name].Settings = measureUnit;
                                if (args.Fields.ContainsKey(item.Name + TotalFieldPostfix))
                                {
                                    args.Fields[item.Name + TotalFieldPostfix].Settings = measureUnit;
                                }
                            }
                        }
                    }

                    // Пользователь должен получить для полей "vol" - цифру, а для полей "el" получить цифру + единицу измерения,
                    // чтобы пользователь мог понять в каких единицах измерения находится данный параметр.
                    // "volA", "elA", "volB", "elB"

                    foreach (var channleLet in new string[] { "A", "B" })
                    {
                        // For A and B, copies the V field's settings and value into volX when the
                        // unit is cubic metres, or into elX when it is an electric kWh or MWh. Any
                        // other unit leaves both untouched. If the target field is missing the
                        // method returns at once, so channel B and the integrator pass are skipped
                        // for that row.
                        if (args.Fields.TryGetValue("V" + channleLet, out PresentField v))
                        {
                            switch (args.Fields["V" + channleLet].Settings.MeasureUnit.Type)
                            {
                                case MeasureUnitTypeEnum.MeterCubic:
                                    if (!args.Fields.ContainsKey("vol" + channleLet))
                                        return;
                                    args.Fields["vol" + channleLet].Settings = v.Settings;
                                    args.Fields["vol" + channleLet].Value = v.Value;
                                    break;

                                case MeasureUnitTypeEnum.KiloWattHour_E:
                                case MeasureUnitTypeEnum.MegaWattHour_E:
                                    if (!args.Fields.ContainsKey("el" + channleLet))
                                        return;
                                    args.Fields["el" + channleLet].Settings = v.Settings;
                                    args.Fields["el" + channleLet].Value = v.Value;
                                    break;
                            }
                        }
                    }

                    // Определяем значения лимитов для интеграторов
                    foreach (var integrator in args.Integrators)
                    {
                        // Only MakeDelta integrators, created in the month and year tables, get a
                        // limit, and only when their total field has settings from the unit pass.
                        // Total integrators of the hour and day tables are left as they are.
                        if (integrator.Integrator.Type == TableIntegratorTypeEnum.MakeDelta && !integrator.TotalField.Settings.IsNullOrDefaultValue())
                        {
                            // Объем
                            if (integrator.DeltaField.Field.Name.StartsWith("vol") || integrator.DeltaField.Field.Name.StartsWith("el"))
                            {
                                int modeCode;
                                if (integrator.DeltaField.Field.Name.EndsWith("A"))
                                {
                                    if (!int.TryParse(args.EquipSettings["Mode3"].Substring(0, 2), out modeCode))
                                        continue;
                                }
                                else if (!integrator.DeltaField.Field.Name.EndsWith("B") || !int.TryParse(args.EquipSettings["Mode3"].Substring(2, 2), out modeCode))
                                    continue;

                                // The code scales CCCTableHelper.INTEGRATOR_LIMIT_VALUE: codes
                                // 1..7 multiply it by 0.1, codes 24..27 and 70 by 0.01, and codes
                                // 40 and 50..62 use it unchanged. A code in none of these ranges,
                                // such as 30, leaves MaxValue as it was.
                                if (modeCode >= 1 && modeCode <= 7) // (Code=1..7)-л
                                {
                                    integrator.MaxValue = CCCTableHelper.INTEGRATOR_LIMIT_VALUE * 0.1;
                                }
                                else if (modeCode >= 24 && modeCode <= 27) // (Code=24..27)-мл
                                {
                                    integrator.MaxValue = CCCTableHelper.INTEGRATOR_LIMIT_VALUE * 0.01;
                                }
                                else if (modeCode == 40) // Code=40-л
                                {
                                    integrator.MaxValue = CCCTableHelper.INTEGRATOR_LIMIT_VALUE;
                                }
                                else if (modeCode >= 50 && modeCode <= 62) // (Code=50..62)- кВтч 
                                {
                                    integrator.MaxValue = CCCTableHelper.INTEGRATOR_LIMIT_VALUE;
                                }
                                else if (modeCode == 70) // Code=70- МВтч
                                {
                                    integrator.MaxValue = CCCTableHelper.INTEGRATOR_LIMIT_VALUE * 0.01;
                                }
                            }
                            // Энергия
                            else
                            {
                                // Every other delta integrator, including energies, V1/V2, masses
                                // and the tariff fields, gets its limit from the mmCode digits and
                                // the total field's resolved settings.
                                integrator.MaxValue = CCCInfo_Multical601.GetIntegratorLimitValueByCCC(mmCode, integrator.TotalField.Settings);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Defines the events for the InfoCode group registered in the constructor; any other group
        /// name gets nothing. Each call binds one bit number of the status word to a text. Bits 0
        /// and 2..15 are covered and bit 1 has no event, so that bit produces no described event.
        /// </summary>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            if (args.EquipEventGroup.Name == "InfoCode")
            {
                // Бит 0: Отказ основного питания
                args.DefineEquipEvent(0, "Отказ основного питания");

                // Бит 2: T2
                args.DefineEquipEvent(2, "Датчик температуры T2 вне обл. измерений");

                // Бит 3: T1
                args.DefineEquipEvent(3, "Датчик температуры T1 вне обл. измерений");

                // Бит 4: V1
                args.DefineEquipEvent(4, "Расходомер V1, Ошибка связи, Слишком слабый сигнал или неправильное направление потока");

                // Бит 5: T3
                args.DefineEquipEvent(5, "Датчик температуры T3 вне обл. измерений");

                // Бит 6: Утечка в системе ХВС
                args.DefineEquipEvent(6, "Утечка в системе ХВС");

                // Бит 7: V2
                args.DefineEquipEvent(7, "Расходомер V2, Неправильный вес импульса");

                // Бит 8: Утечка в системе ГВС
                args.DefineEquipEvent(8, "Утечка в системе ГВС");

                // Бит 9: Разрыв трубопровода отопления
                args.DefineEquipEvent(9, "Разрыв трубопровода отопления");

                // Бит 10: V2
                args.DefineEquipEvent(10, "Расходомер V2, Ошибка связи, Слишком слабый сигнал или неправильное направление потока");

                // Бит 11: V1
                args.DefineEquipEvent(11, "Расходомер V1, Неправильный вес импульса");

                // Бит 12: V1
                args.DefineEquipEvent(12, "Расходомер V1, Слишком слабый сигнал (Воздух)");

                // Бит 13: V2
                args.DefineEquipEvent(13, "Расходомер V2, Слишком слабый сигнал (Воздух)");

                // Бит 14: V1
                args.DefineEquipEvent(14, "Расходомер V1, Неправильное направление потока");

                // Бит 15: V2
                args.DefineEquipEvent(15, "Расходомер V2, Неправильное направление потока");
            }
        }
    }
}
