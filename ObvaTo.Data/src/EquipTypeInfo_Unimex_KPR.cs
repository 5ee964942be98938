/*
 * Describes one heat-calculator device type to the data layer. The constructor registers the link
 * kinds, device settings, measure parameters, one measuring system with three channels, and four
 * tables: hourly, daily and monthly archives plus an index-keyed journal. The overrides that
 * follow check settings, map a version string to a group, and copy device responses into settings.
 * They also lay out each table's fields and pick units and divisors for mass and energy fields.
 * The pieces are tied together by numeric ids and by parameter names. Setting ids in the
 * constructor come back as response ids, table ids select a layout in OnDefineTable, and the names
 * given to measure parameters are the keys OnDefineTable later looks up in MeasureParams.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    /// <summary>
    /// Тепловычислитель электронный системы учета "Unimex КПР"
    /// </summary>
    public sealed class EquipTypeInfo_Unimex_KPR: EquipTypeInfo
    {
        /// <summary>
        /// Only the registration order within each group matters here. Measure parameters are
        /// registered under string names, and OnDefineTable later fetches them from MeasureParams
        /// by those exact names. Renaming a parameter here means renaming every matching lookup
        /// below.
        /// </summary>
        internal EquipTypeInfo_Unimex_KPR(EquipTypeInfoSettings settings)
            : base(settings, EquipTypeCategoryEnum.UNIMEX_KPR)
        {
            Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;
            DefaultBusAddress = 1;

            // параметры связи
            SetConnectionGroupType(ConnectionGroupTypeEnum.Modem, ConnectionTypeCaseEnum.All);
            // Each link kind is enabled for every connection case through
            // ConnectionTypeCaseEnum.All. Supporting another link kind, or dropping one, is a
            // matter of adding or removing a single call in this list.
            SetConnectionGroupType(ConnectionGroupTypeEnum.ComPort, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.ASSV, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.ASEV, ConnectionTypeCaseEnum.All);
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

            // параметры прибора
            var p1 = DefineSettings(new EquipSettingParam(118000, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора",
                EquipSettingParamValueTypeEnum.String));
            // Version is read-only. OnProcessEquipSettingResponses fills it from response 118000,
            // and OnGetVersionGroup checks it.
            p1.ReadOnly = true;
            // The response handler puts the serial number into TempData under "SerialNumber", not
            // into a setting value.
            DefineSettings(new EquipSettingParam(118003, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));
            // Stored as a string. When the device answer is zero or cannot be parsed, the response
            // handler turns it into "1".
            DefineSettings(new EquipSettingParam(118058, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Точность измерений Imp",
                EquipSettingParamValueTypeEnum.String));
            // Ids 118040 and 118039 are also registered below as the ContractTime and ContractDay
            // measure parameters, so one device value feeds both a setting and a measure
            // parameter.
            DefineSettings(new EquipSettingParam(118040, EquipSettingParamPurposeEnum.All, null, "UnitCode2", "Контрактный час"));
            DefineSettings(new EquipSettingParam(118039, EquipSettingParamPurposeEnum.All, null, "UnitCode3", "Контрактный день"));
            // Unlike the other settings, this one has id 0 and purpose None, and no case in
            // OnProcessEquipSettingResponses writes it. Its list keys "0" and "1" and their
            // GJ/Gcal labels line up with the 0 → GigaJoule and 1 → GigaCalorie cases in
            // GetTableFieldSettings.
            var p2 = DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.None, null, "UnitCode4", "Единицы измерения тепловой энергии",
                EquipSettingParamValueTypeEnum.List));
            p2.values.Add("0", "KPR-2x1, KPR-2x3 (ГДж)");
            p2.values.Add("1", "KPR-2x2, KPR-2x4 (Гкал)");

            // схема систем
            SchemeSystemType = SchemeSystemTypeEnum.SO | SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS |
                SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.SV | SchemeSystemTypeEnum.STV;

            // Each array holds one id per channel and is indexed by channel number minus one
            // inside the loop below. paramId_p has only two entries, so only channels 1 and 2 get
            // a pressure parameter.
            int[] paramId_V = new int[] { 118059, 118060, 118061 };  // V1, V2, V3
            int[] paramId_M = new int[] { 118062, 118063, 118064 };  // M1, M2, M3
            int[] paramId_W = new int[] { 118066, 118067, 118068 };  // W1, W2, W3
            int[] paramId_Qv = new int[] { 118075, 118076, 118077 };  // Qv1, Qv2, Qv3
            int[] paramId_P = new int[] { 118079, 118080, 118081 };  // P1, P2, P3
            int[] paramId_t = new int[] { 118083, 118084, 118085 };  // t1, t2, t3
            int[] paramId_p = new int[] { 118089, 118090 };  // p1, p2

            // These three parameters belong to the device as a whole, not to a measuring system or
            // a channel.
            DefineMeasureParam(new MeasureParam("Time", 118091, CommonParamEnum.DateTime));
            DefineMeasureParam(new MeasureParam("ContractTime", 118040, CommonParamEnum.ContractTime));
            DefineMeasureParam(new MeasureParam("ContractDay", 118039, CommonParamEnum.ContractDay));

            // System 1 holds the totals and counters that are not tied to a single channel, such
            // as "Mс", "Wс" and the "T…" hour counters.
            var mainMeasureSystem = new MeasureSystem(1, "Тс");
            DefineMeasureSystem(mainMeasureSystem);

            // Several names mix Latin and Cyrillic letters: the "с" in "Mс" and "Wс", the "о" in
            // "Tо", and "нс", "пп", "хв". The MeasureParams keys in OnDefineTable must be typed
            // with the same characters, or the names will not match.
            DefineMeasureParam(new MeasureParam(mainMeasureSystem, "Mс", 118065, CommonParamGroupEnum.WeightConsumed));
            DefineMeasureParam(new MeasureParam(mainMeasureSystem, "Wс", 118069, CommonParamGroupEnum.ThermalEnergyConsumed));
            DefineMeasureParam(new MeasureParam(mainMeasureSystem, "T", 118070, CommonParamGroupEnum.TimeWork));
            DefineMeasureParam(new MeasureParam(mainMeasureSystem, "Tо", 118071, CommonParamEnum.TimeWorkSO));

            DefineMeasureParam(new MeasureParam(mainMeasureSystem, "Tнс", 118072, CommonParamGroupEnum.TimeIdleStatusWord));
            DefineMeasureParam(new MeasureParam(mainMeasureSystem, "Tпп", 118073, CommonParamEnum.TimeIdlePowerLack));
            DefineMeasureParam(new MeasureParam(mainMeasureSystem, "Qмс", 118078, CommonParamGroupEnum.ExpenseWeightSystem));
            DefineMeasureParam(new MeasureParam(mainMeasureSystem, "Рс", 118082));
            // t4 and t5 are both tagged as cold-water temperature with Temperature as a second
            // tag.
            DefineMeasureParam(new MeasureParam(mainMeasureSystem, "t4", 118086, CommonParamEnum.TemperatureColdWater, CommonParamEnum.Temperature));
            DefineMeasureParam(new MeasureParam(mainMeasureSystem, "t5", 118087, CommonParamEnum.TemperatureColdWater, CommonParamEnum.Temperature));
            // "tхв" has no device id of its own. Only the daily and monthly archive layouts give
            // it a field.
            DefineMeasureParam(new MeasureParam(mainMeasureSystem, "tхв", CommonParamEnum.TemperatureColdWater, CommonParamEnum.Temperature));

            // The group allows different channel types, so each of the three channels may take a
            // different scheme role from the list below.
            var mainMeasureChannelGroup = new MeasureChannelGroup(1, MeasureChannelGroupFlagsEnum.AllowDifferentChannels);
            DefineMeasureChannelGroup(mainMeasureChannelGroup);

            // Channels are numbered 1 to 3, and every channel takes the same list of allowed
            // scheme roles.
            for (int i = 1; i <= 3; i++)
            {
                var ch = new MeasureChannel(mainMeasureChannelGroup, i, string.Format("Канал {0}", i), mainMeasureSystem,
                    SchemeChannelTypeEnum.SO_in,
                    SchemeChannelTypeEnum.SO_out,
                    SchemeChannelTypeEnum.SO_out_rev,
                    SchemeChannelTypeEnum.GVS_in,
                    SchemeChannelTypeEnum.GVS_out,
                    SchemeChannelTypeEnum.Refill,
                    SchemeChannelTypeEnum.HVS,
                    SchemeChannelTypeEnum.STV);

                DefineMeasureChannel(ch);

                // Names and ids come from the loop index. For example, i = 2 gives "V2" with
                // paramId_V[1] = 118060 and "M2" with 118063.
                DefineMeasureParam(new MeasureParam(ch, "V" + i.ToString(), paramId_V[i - 1], CommonParamEnum.Volume));
                DefineMeasureParam(new MeasureParam(ch, "M" + i.ToString(), paramId_M[i - 1], CommonParamEnum.Weight));
                DefineMeasureParam(new MeasureParam(ch, "W" + i.ToString(), paramId_W[i - 1], CommonParamEnum.ThermalEnergy));
                DefineMeasureParam(new MeasureParam(ch, "Qv" + i.ToString(), paramId_Qv[i - 1], CommonParamEnum.ExpenseVolume));
                DefineMeasureParam(new MeasureParam(ch, "P" + i.ToString(), paramId_P[i - 1]));
                DefineMeasureParam(new MeasureParam(ch, "t" + i.ToString(), paramId_t[i - 1], CommonParamEnum.Temperature));
                // The guard is needed because paramId_p has two entries. For i = 3 it would be
                // indexed at 2 and throw IndexOutOfRangeException, so channel 3 has no pressure
                // parameter.
                if (i <= 2)
                    DefineMeasureParam(new MeasureParam(ch, "p" + i.ToString(), paramId_p[i - 1], CommonParamEnum.Pressure));
            }

            // описание архива с интервалом 1 час
            var ti = DefineTable(new TableInfo(118092, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1500));

            // описание архива с интервалом 1 сутки
            ti = DefineTable(new TableInfo(118093, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 63));

            // описание архива с интервалом 1 месяц
            ti = DefineTable(new TableInfo(118094, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 14));

            // описание журнала
            ti = DefineTable(new TableInfo(118095, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 250));
        }

        /// <summary>
        /// The check reports flags, not a single verdict: every failed test ORs its flag into the
        /// result, which stays Ok only when all tests pass. For example, version "7" with a value
        /// of 24 at index 2 yields NoVersion | NoSettings.
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;
            // A version counts as known only when OnGetVersionGroup maps it to a group other than
            // -1, which here means only "8".
            if (OnGetVersionGroup(equipSettings.Version) == -1)
                result |= EquipSettingsCheckResultEnum.NoVersion;
            // Only negative values are rejected at index 1; this test has no upper bound.
            if (equipSettings[1] < 0)
                result |= EquipSettingsCheckResultEnum.NoSettings;
            // The accepted range is 0 to 23 inclusive, the range of an hour of the day.
            if (equipSettings[2] < 0 || equipSettings[2] > 23)
                result |= EquipSettingsCheckResultEnum.NoSettings;
            // The accepted range is 1 to 28 inclusive, a day number that exists in every month.
            if (equipSettings[3] < 1 || equipSettings[3] > 28)
                result |= EquipSettingsCheckResultEnum.NoSettings;
            return result;
        }

        /// <summary>
        /// Returns group 0 for the single supported version and -1 for everything else, including
        /// null, empty and whitespace-only strings.
        /// </summary>
        protected override int OnGetVersionGroup(string version)
        {
            if (StringHelper.IsNullOrWhiteSpace(version))
                return -1;
            // The comparison is exact and ordinal, so "8.0" or " 8" falls through to -1.
            if (version == "8")
                return 0;
            return -1;
        }

        /// <summary>
        /// Each response is matched to the setting it answers by its ParamId. Ids with no case here
        /// are ignored. Each handled case takes only the first parsed value.
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            foreach (RequestDef reg in responses)
            {
                // Every response is parsed, including ones whose ParamId is then ignored by the
                // switch.
                ResponseData rdata = ResponseData.Parse(reg);
                switch (reg.ParamId)
                {
                    case 118000:
                        // The raw version string is stored as-is, so OnGetVersionGroup sees
                        // exactly what the device sent.
                        esProcessInfo.EquipSettingsInfo["Version"] = rdata.Values[0];
                        break;
                    case 118003: // Заводской номер прибора
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = rdata.Values[0];
                        break;
                    case 118058: // Точность измерений Imp
                        // The initial 1 does not survive parsing: int.TryParse sets the out value
                        // to 0 when it fails. The zero check below therefore maps both an
                        // unparseable answer and a literal "0" to 1. For example, "3" is kept as
                        // "3", while "" and "0" both become "1".
                        int impPrecision = 1;
                        int.TryParse(rdata.Values[0], out impPrecision);
                        if (impPrecision == 0)
                            impPrecision = 1;
                        esProcessInfo.EquipSettingsInfo["UnitCode1"] = impPrecision.ToString();
                        break;
                    case 118040: // Контрактный час
                        esProcessInfo.EquipSettingsInfo["UnitCode2"] = rdata.Values[0];
                        break;
                    case 118039: // Контрактный день
                        esProcessInfo.EquipSettingsInfo["UnitCode3"] = rdata.Values[0];
                        break;
                }
            }
        }

        /// <summary>
        /// Builds the field list for each table, chosen by the table id set in the constructor.
        /// Cumulative values (masses, energies, hour counters) go through args.DefineMakeTotal.
        /// Instantaneous temperatures and pressures are added straight to args.Fields. Any other
        /// table id adds no fields.
        /// </summary>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            switch (args.Table.ParamId)
            {
                // In the hourly layout, each RealDeviceDataType's third argument advances by its
                // second argument from one field to the next. The 2-wide values run 15, 17, … 37,
                // and the two 1-wide pressures sit at 39 and 40. Inserting a field means shifting
                // the values after it.
                case 118092: // Архив с интервалом 1 час
                    // Time comes first in every archive table.
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    // Mass and energy fields carry a unit group but no fixed unit or divisor.
                    // GetTableFieldSettings supplies those at run time from the device settings.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M1"], "M1", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 2, 15)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M2"], "M2", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 2, 17)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["W1"], "W1", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 2, 19)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["W2"], "W2", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 2, 21)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M3"], "M3", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 2, 23)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["W3"], "W3", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 2, 25)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mс"], "Mс", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 2, 27)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Wс"], "Wс", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 2, 29)));
                    // Temperatures are divided by 10, so a stored 235 reads as 23.5 °C.
                    args.Fields.Add(new TableFieldInfo(MeasureParams["t1"], "t1", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 2, 31)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["t2"], "t2", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 2, 33)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["t3"], "t3", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 2, 35)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["t4"], "t4", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 2, 37)));
                    // Pressures are 1 wide, unlike the 2-wide values before them, and are also
                    // divided by 10 into kgf/cm².
                    args.Fields.Add(new TableFieldInfo(MeasureParams["p1"], "p1", MeasureUnitTypeEnum.KiloGramForceSquareCentimeter, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 1, 39)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["p2"], "p2", MeasureUnitTypeEnum.KiloGramForceSquareCentimeter, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 1, 40)));
                    break;
                // The daily layout adds the hour counters T and Tо. Its totals are 3 wide, so they
                // advance 18, 21, … 39, and the temperatures return to a width of 2 from 42.
                case 118093: // Архив с интервалом 1 сутки
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    // Hour counters are divided by 10 like temperatures, so a stored 245 reads as
                    // 24.5 hours.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["T"], "T", MeasureUnitTypeEnum.Hour, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 2, 14)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tо"], "Tо", MeasureUnitTypeEnum.Hour, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 2, 16)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M1"], "M1", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 3, 18)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M2"], "M2", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 3, 21)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["W1"], "W1", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 3, 24)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["W2"], "W2", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 3, 27)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M3"], "M3", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 3, 30)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["W3"], "W3", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 3, 33)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mс"], "Mс", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 3, 36)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Wс"], "Wс", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 3, 39)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["t1"], "t1", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 2, 42)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["t2"], "t2", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 2, 44)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["t3"], "t3", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 2, 46)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["t4"], "t4", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 2, 48)));
                    // Tнс and Tпп are totals placed among the temperatures and pressures. The
                    // field order here follows the position values, not the grouping of
                    // parameters.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tнс"], "Tнс", MeasureUnitTypeEnum.Hour, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 2, 50)));
                    // This field is "tхв", the system parameter that has no device id.
                    args.Fields.Add(new TableFieldInfo(MeasureParams["tхв"], "tхв", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 2, 52)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["p1"], "p1", MeasureUnitTypeEnum.KiloGramForceSquareCentimeter, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 1, 54)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["p2"], "p2", MeasureUnitTypeEnum.KiloGramForceSquareCentimeter, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 1, 55)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tпп"], "Tпп", MeasureUnitTypeEnum.Hour, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 2, 56)));
                    break;
                // The monthly layout widens values again: T and Tо are 3 wide at 14 and 17, masses
                // and energies are 4 wide at 28, 32, … 56, and temperatures are 2 wide from 60.
                case 118094: // Архив с интервалом 1 месяц
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["T"], "T", MeasureUnitTypeEnum.Hour, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 3, 14)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tо"], "Tо", MeasureUnitTypeEnum.Hour, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 3, 17)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M1"], "M1", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 28)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M2"], "M2", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 32)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["W1"], "W1", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 36)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["W2"], "W2", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 40)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M3"], "M3", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 44)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["W3"], "W3", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 48)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mс"], "Mс", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 52)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Wс"], "Wс", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 56)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["t1"], "t1", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 2, 60)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["t2"], "t2", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 2, 62)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["t3"], "t3", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 2, 64)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["t4"], "t4", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 2, 66)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tнс"], "Tнс", MeasureUnitTypeEnum.Hour, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 3, 68)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["tхв"], "tхв", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 2, 71)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["p1"], "p1", MeasureUnitTypeEnum.KiloGramForceSquareCentimeter, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 1, 73)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["p2"], "p2", MeasureUnitTypeEnum.KiloGramForceSquareCentimeter, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 1, 74)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tпп"], "Tпп", MeasureUnitTypeEnum.Hour, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 3, 75)));
                    break;
                // The journal is keyed by index, not time, so it has no Time field and holds a
                // single unsigned 32-bit code, 4 wide at 16.
                case 118095:
                    args.Fields.Add(new TableFieldInfo("Код_НС", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(uint), 4, 16)));
                    break;
            }
        }

        /// <summary>
        /// Supplies the unit and divisor for fields whose layout gave only a unit group. Energy
        /// fields get GJ or Gcal according to Units4, and weight fields get tonnes. Both use a
        /// divisor from VspCommonHelper.GetTenScale built from the low two bits of Units1. Weight
        /// passes that number minus one, and energy passes it unchanged.
        /// </summary>
        public override TableFieldSettings GetTableFieldSettings(TableFieldInfo tableField, EquipSettingsInfo equipSettings)
        {
            // The mask keeps bits 0 and 1, so ten is 0 to 3. For example, Units1 = 6 gives 6 & 3 =
            // 2: energy then uses GetTenScale(2) and weight uses GetTenScale(1). With ten = 0,
            // weight passes -1.
            int ten = equipSettings.Units1 & 0x3;
            // Fields with no Settings skip both branches and get null.
            if (tableField.Settings != null && tableField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.ThermalEnergy)
            {
                // Only Units4 values 0 and 1 are handled. Any other value leaves the switch
                // without returning and reaches the final null.
                switch (equipSettings.Units4)
                {
                    case 0:
                        return new TableFieldSettings(MeasureUnitTypeEnum.GigaJoule, new ConvertInfo(ConvertTypeEnum.Divide, VspCommonHelper.GetTenScale(ten)));
                    case 1:
                        return new TableFieldSettings(MeasureUnitTypeEnum.GigaCalorie, new ConvertInfo(ConvertTypeEnum.Divide, VspCommonHelper.GetTenScale(ten)));
                }
            }
            else if (tableField.Settings != null && tableField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.Weight)
                return new TableFieldSettings(MeasureUnitTypeEnum.Ton, new ConvertInfo(ConvertTypeEnum.Divide, VspCommonHelper.GetTenScale(ten - 1)));
            // Null is the result for fields without settings, fields of other unit groups, and
            // energy fields when Units4 is neither 0 nor 1.
            return null;
        }
    }
}
