/*
 * Describes one kind of heat meter to the rest of the data layer, using the base class's Define*
 * calls and overriding its hooks. The constructor registers, in order, the settings list, the
 * measured parameters with their status words and event groups, two measure systems with four
 * channels, a fifth stand-alone channel, and an hourly and a daily archive table. The other
 * overrides turn settings responses into named values, check that the required names are filled,
 * lay out the fields of each archive record, and map status-word bits to events. The parameter
 * names and channel numbers set up here are the keys those overrides look up later, so both sides
 * must change together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Data.Filtering;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data {
    /// <summary>
    /// The "TMK-N3" equipment type info class.
    /// </summary>
    public class EquipTypeInfo_TMK_N3 : EquipTypeInfo_TMK_N_Base {
        /// <summary>
        /// Initializes a new instance of "TMK-N3" equipment type info class.
        /// </summary>
        /// <param name="settings">Settings which will be useed.</param>
        public EquipTypeInfo_TMK_N3(EquipTypeInfoSettings settings)
            : base(settings) {
            // Only the Params and Archives capability flags are set; no other flags are added
            // anywhere in this class.
            Capability = EquipTypeCapabilityEnum.Params
                       | EquipTypeCapabilityEnum.Archives
                       ;

            // не требуется
            DriverFileName = string.Empty;

            DefaultBusAddress = 1;

            // Defines a single protocol entry, at index 0.
            DefineProtocol(0, "Modbus");

            // общая секция
            DefineEquipSettings();

            // возможные типы систем учета
            SchemeSystemType = SchemeSystemTypeEnum.SO
                             | SchemeSystemTypeEnum.GVS
                             | SchemeSystemTypeEnum.HVS
                             | SchemeSystemTypeEnum.Refill
                             | SchemeSystemTypeEnum.SV
                             | SchemeSystemTypeEnum.STV
                             ;

            #region Определение параметров измерений и групп каналов

            // общая секция
            DefineMeasureParam(new MeasureParam("Time", 114403, CommonParamEnum.DateTime));
            // tхв is not attached to any system or channel. Both archive layouts in OnDefineTable
            // read it by this exact name.
            DefineMeasureParam(new MeasureParam("tхв", 114450, CommonParamEnum.TemperatureColdWater));
            // The four status-word parameters. Their names are looked up verbatim by
            // DefineEquipEventGroup below, by the DefineEventPair fields in OnDefineTable and by
            // the name checks in OnGetEquipEvents, so a rename must be made in all four places.
            DefineMeasureParam(new MeasureParam("Ошибки_1", 114415, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            DefineMeasureParam(new MeasureParam("Ошибки_2", 114416, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            DefineMeasureParam(new MeasureParam("Ошибки_3", 114417, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            DefineMeasureParam(new MeasureParam("Ошибки_4", 114418, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));

            // измерительные системы
            DefineEquipEventGroup(MeasureParams["Ошибки_1"], new EquipEventGroup("Ошибки_1", BitNumberStyleEnum.BitNumber));
            // Each event group takes the name of its status parameter. OnGetEquipEvents chooses
            // the bit list by testing the group name with Contains, so the four names must stay
            // distinct and none may be a substring of another.
            DefineEquipEventGroup(MeasureParams["Ошибки_2"], new EquipEventGroup("Ошибки_2", BitNumberStyleEnum.BitNumber));
            DefineEquipEventGroup(MeasureParams["Ошибки_3"], new EquipEventGroup("Ошибки_3", BitNumberStyleEnum.BitNumber));
            DefineEquipEventGroup(MeasureParams["Ошибки_4"], new EquipEventGroup("Ошибки_4", BitNumberStyleEnum.BitNumber));

            // Определение групп каналов измерений
            var mcg1 = new MeasureChannelGroup();
            // All five channels, including channel 5, are created in this one group.
            DefineMeasureChannelGroup(mcg1);

            // общая секция
            var msp_Q = new[] { 114433, 114434 };
            // The msp_ arrays are indexed by system number minus one (two entries). The ms_cp_
            // arrays are indexed by overall channel number minus one (four entries, channels 1–4).
            // Channel 5 has its own parameter below and is outside these arrays.
            var msp_T = new[] { 114431, 114432 };

            // температура
            var ms_cp_t = new[] { 114444, 114445, 114446, 114447 };
            // масса
            var ms_cp_W = new[] { 114435, 114436, 114437, 114438 };
            // давление
            var ms_cp_p = new[] { 114440, 114441, 114442, 114443 };

            // измерительный каналов: тепло, t, P, G
            for (var sysNum = 1; sysNum <= 2; sysNum++) {
                // Builds systems ТС1 and ТС2, each with one heat parameter, one working-time
                // parameter and two channels.
                var ms = new MeasureSystem(sysNum, $"ТС{sysNum}");
                DefineMeasureSystem(ms);

                // sysNum * 2 - 1 gives odd suffixes: system 1 yields Q1 and Tраб1, and system 2
                // yields Q3 and Tраб3. OnDefineTable looks up exactly Q1, Q3, Tраб1 and Tраб3, so
                // changing this formula breaks those lookups.
                DefineMeasureParam(new MeasureParam(ms, $"Q{sysNum * 2 - 1}", msp_Q[sysNum - 1], CommonParamGroupEnum.ThermalEnergyConsumed));
                DefineMeasureParam(new MeasureParam(ms, $"Tраб{sysNum * 2 - 1}", msp_T[sysNum - 1], CommonParamGroupEnum.TimeWork));

                for (var chNum = 1; chNum <= 2; chNum++) {
                    // Numbers channels consecutively across systems. For example, sysNum 2 with
                    // chNum 1 gives (2 - 1) * 2 + 1 = 3, so ТС1 owns channels 1 and 2 and ТС2 owns
                    // 3 and 4. The same number indexes the ms_cp_ arrays and becomes the
                    // dictionary key used by OnGetEquipEvents.
                    var chNum_Overall = (sysNum - 1) * 2 + chNum;

                    // Every channel from this loop accepts the same eight scheme channel types, so
                    // the loop does not restrict which role a channel can take.
                    var mc = new MeasureChannel(mcg1
                        , chNum_Overall, $"Канал {chNum_Overall}", ms
                        , SchemeChannelTypeEnum.SO_in
                        , SchemeChannelTypeEnum.SO_out
                        , SchemeChannelTypeEnum.SO_out_rev
                        , SchemeChannelTypeEnum.GVS_in
                        , SchemeChannelTypeEnum.GVS_out
                        , SchemeChannelTypeEnum.HVS
                        , SchemeChannelTypeEnum.STV
                        , SchemeChannelTypeEnum.Refill);
                    DefineMeasureChannel(mc);

                    // Each channel gets G, t and P parameters whose suffix is the overall channel
                    // number, giving G1–G4, t1–t4 and P1–P4 as read in OnDefineTable.
                    DefineMeasureParam(new MeasureParam(mc, $"G{chNum_Overall}", ms_cp_W[chNum_Overall - 1], CommonParamEnum.Weight));
                    DefineMeasureParam(new MeasureParam(mc, $"t{chNum_Overall}", ms_cp_t[chNum_Overall - 1], CommonParamEnum.Temperature));
                    DefineMeasureParam(new MeasureParam(mc, $"P{chNum_Overall}", ms_cp_p[chNum_Overall - 1], CommonParamEnum.Pressure));
                }
            }

            // канал 5
            var mc5 = new MeasureChannel(mcg1
                        , 5, $"Канал 5"
                        , SchemeChannelTypeEnum.SO_in
                        , SchemeChannelTypeEnum.SO_out
                        , SchemeChannelTypeEnum.SO_out_rev
                        , SchemeChannelTypeEnum.GVS_in
                        , SchemeChannelTypeEnum.GVS_out
                        , SchemeChannelTypeEnum.HVS
                        , SchemeChannelTypeEnum.STV
                        , SchemeChannelTypeEnum.Refill);
            // Unlike channels 1–4, channel 5 is built without a measure system argument, and its
            // only parameter is V5. Its number 5 is what OnGetEquipEvents uses for mcs[5].
            DefineMeasureChannel(mc5);
            // V5 is the single volume parameter. Both archive layouts total it under the name V5.
            DefineMeasureParam(new MeasureParam(mc5, $"V5", 114439, CommonParamEnum.Volume));

            // часовые архивы
            DefineTable(
                  new TableInfo(114405, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080)
                , null
                , null
                );

            // суточные архивы
            DefineTable(
                  new TableInfo(114406, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 365)
                , null
                , null
                );
            #endregion
        }

        /// <summary>
        /// Create new instance of the helper for "TMK-N" devices.
        /// </summary>
        /// <returns>Instance of the helper.</returns>
        protected override TmkNBaseHelper InitializeHelper() {
            // Called by the base class to get its helper; this override supplies the N3-specific
            // one.
            return new TmkN3Helper();
        }

        /// <summary>
        /// Maps a version string to a group number. Null or whitespace returns -1, the exact string
        /// "9" returns 0, and every other value returns -1. OnCheckEquipSettings treats -1 as a
        /// missing version.
        /// </summary>
        protected override int OnGetVersionGroup(string version) {
            if (StringHelper.IsNullOrWhiteSpace(version)) {
                return -1;
            }

            // The comparison is exact and case-sensitive. A value such as " 9" or "09" falls into
            // the -1 branch.
            if (version == "9") {
                return 0;
            } else {
                return -1;
            }
        }

        /// <summary>
        /// Execute check of equipment settings.
        /// </summary>
        /// <param name="equipSettings">Equipment settings for checking.</param>
        /// <param name="checkReason">Reason of checking.</param>
        /// <returns>Result of checking.</returns>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason) {
            // The result is a flag set that starts at Ok. Each failed check ORs in a flag, so
            // several problems can be reported at once, and repeated failures of the same kind
            // leave only that one flag set.
            var result = EquipSettingsCheckResultEnum.Ok;

            // Версия устройства
            if (OnGetVersionGroup(equipSettings.Version) == -1) {
                result |= EquipSettingsCheckResultEnum.NoVersion;
            }
            // Only checks that ExtendedVersion is present; its content is not examined.
            if (equipSettings["ExtendedVersion"] == null) { // ПО
                result |= EquipSettingsCheckResultEnum.NoVersion;
            }

            // Измерительные системы
            if (equipSettings["MeasurementUnitOfHeat"] == null) { // Единица измерения тепла
                result |= EquipSettingsCheckResultEnum.NoSettings;
            }
            if (equipSettings["MeasuringScheme"] == null) { // Схема измерения
                result |= EquipSettingsCheckResultEnum.NoSettings;
            }
            // Requires all five of UnitCode1 to UnitCode5. These are the same keys that
            // DefineEquipSettings creates and that OnProcessEquipSettingResponses fills. A single
            // missing one sets NoSettings.
            for (var chNum = 1; chNum <= 5; chNum++) { // Группа датчика расхода
                if (equipSettings["UnitCode" + chNum.ToString()] == null) {
                    result |= EquipSettingsCheckResultEnum.NoSettings;
                }
            }

            return result;
        }

        /// <summary>
        /// Define settings for equipment.
        /// </summary>
        private void DefineEquipSettings() {
            // Версия устройства
            var esParam = DefineSettings(new EquipSettingParam(114400, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.List));
            // "9" is the only list entry, which matches the one value OnGetVersionGroup accepts.
            esParam.values.Add("9", "ТМК-Н3");

            // Дополнительная версия устройства
            esParam = DefineSettings(new EquipSettingParam(114402, EquipSettingParamPurposeEnum.All, null, "ExtendedVersion", "Дополнительная версия прибора", EquipSettingParamValueTypeEnum.String));

            // Заводской номер устройства
            esParam = DefineSettings(new EquipSettingParam(114401, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));

            // Единица измерения тепла
            esParam = DefineSettings(new EquipSettingParam(114404, EquipSettingParamPurposeEnum.All, null, "MeasurementUnitOfHeat", "Единица измерения тепла", EquipSettingParamValueTypeEnum.List));
            // The stored value is the raw code string ("0" or "1"), and the text after it is the
            // label.
            esParam.values.Add("0", "ГДж");
            esParam.values.Add("1", "Гкал");

            // Схема измерения
            esParam = DefineSettings(new EquipSettingParam(114430, EquipSettingParamPurposeEnum.All, null, "MeasuringScheme", "Схема измерения", EquipSettingParamValueTypeEnum.List));
            // Offers the values "1" to "27". OnProcessEquipSettingResponses adds one to the number
            // the device returns, so a device reading of 0 is stored as "1" and a reading of 26 as
            // "27".
            for (var schemeNum = 1; schemeNum <= 27; schemeNum++) {
                esParam.values.Add(schemeNum.ToString(), schemeNum.ToString());
            }

            // Группа датчика расхода
            var unitCodes = new[] { 114424, 114425, 114426, 114427, 114428 };
            // Creates five list settings named UnitCode1 to UnitCode5. Each setting's ID comes
            // from unitCodes at position chNum - 1. Every list maps the codes "0", "1" and "2" to
            // the labels "00", "01" and "10".
            for (var chNum = 1; chNum <= 5; chNum++) {
                esParam = DefineSettings(new EquipSettingParam(unitCodes[chNum - 1], EquipSettingParamPurposeEnum.All, null, "UnitCode" + chNum.ToString(), "Группа датчика расхода " + chNum.ToString(), EquipSettingParamValueTypeEnum.List));
                esParam.values.Add("0", "00");
                esParam.values.Add("1", "01");
                esParam.values.Add("2", "10");
            }

            // Вспомогательные
            // Версия ПО модели
            esParam = DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.None, null, "SoftwareVersion", "Версия программного обеспечения", EquipSettingParamValueTypeEnum.List));
            // This setting has ID 0 and purpose None, and OnProcessEquipSettingResponses has no
            // case for it. Its value therefore comes from this default of "1" or from elsewhere,
            // never from a device response handled here.
            esParam.DefaultValue = "1";
            esParam.values.Add("0", "без поддержки 2020 года");
            esParam.values.Add("1", "с поддержкой 2020 года");
        }

        /// <summary>
        /// Process responses of requesting equipment settings.
        /// </summary>
        /// <param name="esProcessInfo">Result of processing.</param>
        /// <param name="responses">Responses for processing.</param>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses) {
            // Each response is handled on its own. Only the first parsed value is used, and a
            // later response with the same ParamId overwrites an earlier one.
            foreach (var request in responses) {
                var response = ResponseData.Parse(request);

                // IDs that match no case, including any not defined in DefineEquipSettings, fall
                // through the switch and are ignored.
                switch (request.ParamId) {
                    // Версия устройства
                    case 114400:
                        esProcessInfo.EquipSettingsInfo["Version"] = response.Values[0];
                        break;
                    // Дополнительная версия устройства
                    case 114402:
                        esProcessInfo.EquipSettingsInfo["ExtendedVersion"] = response.Values[0];
                        break;
                    // Заводской номер уствойства
                    case 114401:
                        // The serial number goes into TempData rather than the settings indexer,
                        // so OnCheckEquipSettings never sees it and does not require it.
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = response.Values[0];
                        break;
                    // Единица измерения тепла
                    case 114404:
                        esProcessInfo.EquipSettingsInfo["MeasurementUnitOfHeat"] = response.Values[0];
                        break;

                    // Схема измерения
                    case 114430: {
                            // Adds one so the stored value lines up with the 1–27 list in
                            // DefineEquipSettings; for example, a raw "4" becomes "5". If the
                            // value does not parse as an integer, MeasuringScheme is left unset,
                            // and the check then reports NoSettings.
                            if (int.TryParse(response.Values[0], out var number)) {
                                esProcessInfo.EquipSettingsInfo["MeasuringScheme"] = (number + 1).ToString();
                            }

                            break;
                        }
                    // Группа датчика расхода
                    case 114424:
                        // Each of the five IDs maps to the UnitCode key with the same index as its
                        // position in unitCodes. Reordering either side breaks that match.
                        esProcessInfo.EquipSettingsInfo["UnitCode1"] = response.Values[0];
                        break;
                    case 114425:
                        esProcessInfo.EquipSettingsInfo["UnitCode2"] = response.Values[0];
                        break;
                    case 114426:
                        esProcessInfo.EquipSettingsInfo["UnitCode3"] = response.Values[0];
                        break;
                    case 114427:
                        esProcessInfo.EquipSettingsInfo["UnitCode4"] = response.Values[0];
                        break;
                    case 114428:
                        esProcessInfo.EquipSettingsInfo["UnitCode5"] = response.Values[0];
                        break;

                    // ДАТА И ВРЕМЯ
                    case 114403:
                        // Matched only so that these IDs are consumed without storing anything.
                        break;

                    // ДАТА И ВРЕМЯ ЗАПРОСА
                    case 114429:
                        break;
                }
            }
        }

        /// <summary>
        /// Define table of the equipments.
        /// </summary>
        /// <param name="args">Event's args.</param>
        internal override void OnDefineTable(DefineTableEventArgs args) {
            // Chooses the field layout by the table IDs passed to DefineTable in the constructor.
            // Any other ID adds no fields.
            switch (args.Table.ParamId) {
                // Часовой
                case 114405: {
                        // Время опроса
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(byte))));

                        // ТС1
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Q1"], "Q1", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 3, 2)));

                        // ТС3
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Q3"], "Q3", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 3, 5)));

                        // Масса
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["G1"], "G1", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 2, 8)));
                        // The two numbers in each RealDeviceDataType chain together: each field's
                        // second number is the previous field's second number plus its first
                        // number. For example, Q1 (3, 2), Q3 (3, 5), G1 (2, 8) and G2 (2, 10) give
                        // 2 + 3 = 5, 5 + 3 = 8 and 8 + 2 = 10. Resizing or inserting a field
                        // shifts every field after it.
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["G2"], "G2", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 2, 10)));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["G3"], "G3", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 2, 12)));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["G4"], "G4", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 2, 14)));

                        // V5 is totaled in cubic meters. Q1 and Q3 use the thermal energy unit
                        // group instead of a fixed unit.
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V5"], "V5", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 2, 16)));

                        // Температура
                        args.Fields.Add(new TableFieldInfo(MeasureParams["t1"], "t1", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType(typeof(Int16), 2, 18)));
                        // Raw Int16 temperatures are divided by 10, so a raw value of 215 becomes
                        // 21.5.
                        args.Fields.Add(new TableFieldInfo(MeasureParams["t2"], "t2", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType(typeof(Int16), 2, 20)));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["t3"], "t3", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType(typeof(Int16), 2, 22)));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["t4"], "t4", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType(typeof(Int16), 2, 24)));

                        // Наработка
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tраб1"], "Tраб1", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(Int16), 1, 26)));
                        // Working time takes the UInt32 and Double data types together and is
                        // totaled like energy and mass.
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tраб3"], "Tраб3", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(Int16), 1, 27)));

                        // Давление
                        args.Fields.Add(new TableFieldInfo(MeasureParams["P1"], "P1", MeasureUnitTypeEnum.KiloGramForceSquareCentimeter, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType(typeof(Int16), 1, 28)));
                        // Pressures use the same divide-by-10 conversion as the temperatures.
                        args.Fields.Add(new TableFieldInfo(MeasureParams["P2"], "P2", MeasureUnitTypeEnum.KiloGramForceSquareCentimeter, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType(typeof(Int16), 1, 29)));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["P3"], "P3", MeasureUnitTypeEnum.KiloGramForceSquareCentimeter, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType(typeof(Int16), 1, 30)));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["P4"], "P4", MeasureUnitTypeEnum.KiloGramForceSquareCentimeter, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType(typeof(Int16), 1, 31)));

                        // Температура холодной воды
                        args.Fields.Add(new TableFieldInfo(MeasureParams["tхв"], "tхв", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType(typeof(Int16), 1, 32)));

                        // Статусы
                        var tfi = new TableFieldInfo(MeasureParams["Ошибки_1"], "Ошибки_1", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(UInt16), 1, 33));
                        // Each status word is registered through DefineEventPair, with the same
                        // parameter name as its event group, so OnGetEquipEvents can decode its
                        // bits.
                        args.DefineEventPair(tfi);

                        tfi = new TableFieldInfo(MeasureParams["Ошибки_2"], "Ошибки_2", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(UInt16), 1, 34));
                        args.DefineEventPair(tfi);

                        tfi = new TableFieldInfo(MeasureParams["Ошибки_3"], "Ошибки_3", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(UInt16), 1, 35));
                        args.DefineEventPair(tfi);

                        tfi = new TableFieldInfo(MeasureParams["Ошибки_4"], "Ошибки_4", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(UInt16), 1, 36));
                        args.DefineEventPair(tfi);

                    }
                    // The hourly layout ends here. The status words fill positions 33 to 36,
                    // following tхв at 32.
                    break;
                // Суточный
                case 114406: {
                        // Время опроса
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(byte))));

                        // ТС1
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Q1"], "Q1", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 3)));
                        // ТС3
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Q3"], "Q3", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 7)));

                        // Масса
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["G1"], "G1", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 3, 11)));
                        // The daily layout uses wider totals (4 for heat, 3 for mass and volume)
                        // and starts at 3 instead of 2. As a result, every parameter sits at a
                        // different position than in the hourly table, and the two layouts must be
                        // kept separately.
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["G2"], "G2", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 3, 14)));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["G3"], "G3", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 3, 17)));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["G4"], "G4", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 3, 20)));

                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V5"], "V5", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 3, 23)));

                        // Температура
                        args.Fields.Add(new TableFieldInfo(MeasureParams["t1"], "t1", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType(typeof(Int16), 2, 26)));
                        // Daily temperatures keep width 2, continuing the chain 26, 28, 30, 32.
                        args.Fields.Add(new TableFieldInfo(MeasureParams["t2"], "t2", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType(typeof(Int16), 2, 28)));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["t3"], "t3", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType(typeof(Int16), 2, 30)));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["t4"], "t4", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType(typeof(Int16), 2, 32)));

                        // Температура холодной воды
                        args.Fields.Add(new TableFieldInfo(MeasureParams["tхв"], "tхв", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType(typeof(Int16), 1, 34)));

                        // Наработка
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tраб1"], "Tраб1", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(Int16), 2, 35)));
                        // In the daily table, tхв (34) comes before working time (35, 37) and
                        // working time has width 2. In the hourly table the order and widths
                        // differ.
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tраб3"], "Tраб3", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(Int16), 2, 37)));

                        // Давление
                        args.Fields.Add(new TableFieldInfo(MeasureParams["P1"], "P1", MeasureUnitTypeEnum.KiloGramForceSquareCentimeter, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType(typeof(Int16), 1, 39)));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["P2"], "P2", MeasureUnitTypeEnum.KiloGramForceSquareCentimeter, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType(typeof(Int16), 1, 40)));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["P3"], "P3", MeasureUnitTypeEnum.KiloGramForceSquareCentimeter, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType(typeof(Int16), 1, 41)));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["P4"], "P4", MeasureUnitTypeEnum.KiloGramForceSquareCentimeter, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType(typeof(Int16), 1, 42)));

                        // Статусы
                        var tfi = new TableFieldInfo(MeasureParams["Ошибки_1"], "Ошибки_1", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(UInt16), 1, 43));
                        // The daily status words take positions 43 to 46, right after P4 at 42.
                        args.DefineEventPair(tfi);

                        tfi = new TableFieldInfo(MeasureParams["Ошибки_2"], "Ошибки_2", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(UInt16), 1, 44));
                        args.DefineEventPair(tfi);

                        tfi = new TableFieldInfo(MeasureParams["Ошибки_3"], "Ошибки_3", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(UInt16), 1, 45));
                        args.DefineEventPair(tfi);

                        tfi = new TableFieldInfo(MeasureParams["Ошибки_4"], "Ошибки_4", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(UInt16), 1, 46));
                        args.DefineEventPair(tfi);

                    }
                    break;
            }
        }

        /// <summary>
        /// Get equipment events.
        /// </summary>
        /// <param name="args">Event's args.</param>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args) {
            // Keys the channels by their Number so the calls below can use mcs[1] to mcs[5].
            // ToDictionary throws if two channels share a number, and mcs[n] throws if channel n
            // was not defined.
            var mcs = MeasureChannels.ToDictionary(it => it.Number);

            // Each block runs only for the group whose name contains its status name. The
            // conditions are separate ifs, so a name matching several blocks would receive several
            // bit lists.
            if (args.EquipEventGroup.Name.Contains("Ошибки_1")) {
                // Ошибки_1 is the only group that defines bit 8. The other groups stop at bit 7.
                args.DefineEquipEvent(8, @"Факт ввода с клав-ры");
                // DefineMeaning links a bit to a common event type and, where given, to the
                // channel it concerns. Here bit 7 marks a failure on channel 1's flow sensor.
                args.DefineEquipEvent(7, @"Ошибка ПР1")
                    .DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, mcs[1]);
                args.DefineEquipEvent(6, @"Ошибка измерения t1")
                    .DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature, mcs[1]);
                args.DefineEquipEvent(5, @"dt12 < 0");
                args.DefineEquipEvent(4, @"t1 - tхв < 0");
                args.DefineEquipEvent(3, @"W1 < 0");
                args.DefineEquipEvent(2, @"g1 < пор")
                    .DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, mcs[1]);
                // Temperature-difference events get a meaning but no channel. Bits without a
                // DefineMeaning call keep only their text.
                args.DefineEquipEvent(1, @"dt12 < 3")
                    .DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_DifferenceOfTemperatures_Lo);
                // Bit 0 of the first word is tied to channel 5, the stand-alone volume channel.
                args.DefineEquipEvent(0, @"Ошибка ПР5")
                    .DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, mcs[5]);
            }

            if (args.EquipEventGroup.Name.Contains("Ошибки_2")) {
                // Ошибки_2 to Ошибки_4 follow the same bit pattern as Ошибки_1 for channels 2, 3
                // and 4, but bit 0 differs in each group.
                args.DefineEquipEvent(7, @"Ошибка ПР2")
                    .DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, mcs[2]);
                args.DefineEquipEvent(6, @"Ошибка измерения t2")
                    .DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature, mcs[2]);
                args.DefineEquipEvent(5, @"dt12 < 0");
                args.DefineEquipEvent(4, @"t2 - tхв < 0");
                args.DefineEquipEvent(3, @"W1 < 0");
                args.DefineEquipEvent(2, @"g2 < пор")
                    .DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, mcs[2]);
                args.DefineEquipEvent(1, @"dt12 < 3")
                    .DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_DifferenceOfTemperatures_Lo);
                // Low battery is tied to the device as a whole rather than to a channel.
                args.DefineEquipEvent(0, @"Низкий уровень напряжения батареи")
                    .DefineMeaning(CommonEventTypeEnum.LowBattery_Equip);
            }

            if (args.EquipEventGroup.Name.Contains("Ошибки_3")) {
                args.DefineEquipEvent(7, @"Ошибка ПР3")
                    .DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, mcs[3]);
                args.DefineEquipEvent(6, @"Ошибка измерения t3")
                    .DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature, mcs[3]);
                args.DefineEquipEvent(5, @"dt34 < 0");
                args.DefineEquipEvent(4, @"t3 - tхв < 0");
                args.DefineEquipEvent(3, @"W3 < 0");
                args.DefineEquipEvent(2, @"g3 < пор")
                    .DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, mcs[3]);
                args.DefineEquipEvent(1, @"dt34 < 3")
                    .DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_DifferenceOfTemperatures_Lo);
                // In the third and fourth words, bit 0 has text but no DefineMeaning, so it maps
                // to no common event type.
                args.DefineEquipEvent(0, @"Сброс вычислителя при пропадании питания");
            }

            if (args.EquipEventGroup.Name.Contains("Ошибки_4")) {
                args.DefineEquipEvent(7, @"Ошибка ПР4")
                    .DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, mcs[4]);
                args.DefineEquipEvent(6, @"Ошибка измерения t4")
                    .DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature, mcs[4]);
                args.DefineEquipEvent(5, @"dt34 < 0");
                args.DefineEquipEvent(4, @"t4 - tхв < 0");
                args.DefineEquipEvent(3, @"W3 < 0");
                args.DefineEquipEvent(2, @"g4 < пор")
                    .DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, mcs[4]);
                args.DefineEquipEvent(1, @"dt34 < 3")
                    .DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_DifferenceOfTemperatures_Lo);
                // The last group. Channel 4 is the highest channel number used from the loop-built
                // channels.
                args.DefineEquipEvent(0, @"Сброс вычислителя");
            }
        }
    }
}
