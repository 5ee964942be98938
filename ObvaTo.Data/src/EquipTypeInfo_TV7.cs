/*
 * Describes a TV7 heat meter as a Modbus equipment type. The constructor registers the protocols,
 * the device settings, two heat systems of three pipes each with their parameters, the status-word
 * event groups and five time-keyed archive tables. Later overrides build on that registry by name:
 * they read setting responses, check settings, derive contract time, lay out archive columns per
 * table id, move the ДП input into a volume or energy column per row, and give each status-word
 * bit a meaning. Parameter names such as "t4" or "НС_ТВ2" and the pipe-numbering formula are
 * shared between the constructor and these overrides, so both sides must change together.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    #region TV7
    /// <summary>
    /// Sealed Modbus equipment type; all configuration happens in the constructor, and the
    /// protected and internal overrides below answer the base class's callbacks for settings,
    /// contract time, table layout, row processing and events.
    /// </summary>
    public sealed class EquipTypeInfo_TV7 : EquipTypeInfoModbus
    {
        //ПО - 4.ХС.ТУ
        //ЕБ2.781.008 ПС, вер. 1.1	Раздел 12.3.2, Раздел 12.4.1
        //ЕБ2.781.008 РЭ, вер. 3.1.1
        //ЕБ2.781.008-01	Теплосчетчик ТВ7. Руководство программиста прибора. Приложение 1

        private static string[] FieldsDI = new string[] { "ДП", "ДП_V", "ДП_E",   //расход
            "ДП_итог", "ДП_V_итог", "ДП_E_итог" };          //итоги

        /// <summary>
        /// Order matters in this constructor: every MeasureParams lookup by name, in the
        /// event-group calls below and in later overrides, works only after the matching
        /// DefineMeasureParam call has run.
        /// </summary>
        internal EquipTypeInfo_TV7(EquipTypeInfoSettings settings) : base(settings)
        {
            // The flags combine with bitwise OR, so the type declares support for both live
            // parameters and archives.
            Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;

            // The name of the driver library used for this device type.
            DriverFileName = "Tv7.dll";

            // Enables the ASDV connection group with every connection type case.
            SetConnectionGroupType(ConnectionGroupTypeEnum.ASDV, ConnectionTypeCaseEnum.All);

            // Protocol indexes 0, 1 and 2 select RTU, ASCII and PPP framing of Modbus.
            DefineProtocol(0, "Modbus RTU");
            DefineProtocol(1, "Modbus ASCII");
            DefineProtocol(2, "Modbus PPP");

            #region Equip EquipSettings

            // Each setting is keyed by a device parameter id. OnProcessEquipSettingResponses
            // switches on these same ids, so an id changed here must also change there. Version
            // and the four checksum settings are marked ReadOnly.
            DefineSettings(new EquipSettingParam(67571, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;     //версия ПО
            // The serial number response is stored in TempData, not in the named settings, by
            // OnProcessEquipSettingResponses.
            DefineSettings(new EquipSettingParam(67455, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));
            // List settings keep string keys "1" and "2". Responses for list settings are shifted
            // by one when parsed, so a device code of 0 selects key "1".
            EquipSettingParam u1 = DefineSettings(new EquipSettingParam(67457, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Единицы измерения тепловой энергии и давления", EquipSettingParamValueTypeEnum.List));
            u1.values.Add("1", "СИ: ГДж, МПа");
            u1.values.Add("2", "МКС: Гкал, кгс/см2");

            // Four sensor types, keyed "1" to "4".
            EquipSettingParam u2 = DefineSettings(new EquipSettingParam(67580, EquipSettingParamPurposeEnum.Equip, null, "UnitCode2", "Тип термодатчиков", EquipSettingParamValueTypeEnum.List));
            u2.values.Add("1", "100П α=0.00391 (ω=1.391)");
            u2.values.Add("2", "500П α=0.00391 (ω=1.391)");
            u2.values.Add("3", "Pt100 α=0.00385 (ω=1.385)");
            u2.values.Add("4", "Pt500 α=0.00385 (ω=1.385)");

            // Key "1" means ДП counts in м3 and key "2" in кВт*ч; OnMakePresentRowBegin switches
            // on exactly these two strings.
            EquipSettingParam u3 = DefineSettings(new EquipSettingParam(67583, EquipSettingParamPurposeEnum.Equip, null, "UnitCode3", "Единицы измерения ДП", EquipSettingParamValueTypeEnum.List));
            u3.values.Add("1", "м3");
            u3.values.Add("2", "кВт*ч");

            // UnitCode4 and UnitCode5 share ids 67576 and 67577 with the ContractTime and
            // ContractDay measure params defined below. OnCheckEquipSettings checks positions 4
            // and 5 against 0..23 and 1..31.
            DefineSettings(new EquipSettingParam(67576, EquipSettingParamPurposeEnum.Equip, null, "UnitCode4", "Контрактный час"));
            DefineSettings(new EquipSettingParam(67577, EquipSettingParamPurposeEnum.Equip, null, "UnitCode5", "Контрактный день"));

            // The four checksum settings use the same ids as the КСПО, КС, КС2 and КСК measure
            // params defined below.
            DefineSettings(new EquipSettingParam(67593, EquipSettingParamPurposeEnum.Equip, null, "CrcSoftware", "Контрольная сумма ПО")).ReadOnly = true;
            DefineSettings(new EquipSettingParam(81691, EquipSettingParamPurposeEnum.Equip, null, "CrcSettings", "Контрольная сумма защищенных настроек")).ReadOnly = true;
            DefineSettings(new EquipSettingParam(81693, EquipSettingParamPurposeEnum.Equip, null, "CrcSettings2", "Контрольная сумма незащищенных настроек")).ReadOnly = true;
            DefineSettings(new EquipSettingParam(81770, EquipSettingParamPurposeEnum.Equip, null, "CrcCalibration", "Контрольная сумма калибровок")).ReadOnly = true;

            #endregion Definations

            // Scheme system types allowed for this device; each pipe below lists the matching
            // channel types it may take.
            SchemeSystemType = SchemeSystemTypeEnum.SO | SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.SV | SchemeSystemTypeEnum.STV;

            // Every six-element id array is indexed by the global pipe number minus one, 0..5.
            // Every two-element array is indexed by the system number minus one.
            int[] paramIdsTv1 = new int[] { 67460, 67461, 67462, 67463, 67464, 67465 };        //t1-t6
            int[] paramIdsRv1 = new int[] { 67466, 67467, 67468, 67469, 67470, 67471 };        //P1-P6
            int[] paramIdsGov1 = new int[] { 67472, 67473, 67474, 67475, 67476, 67477 };        //Go1-Gо6
            int[] paramIdsGmv1 = new int[] { 67478, 67479, 67480, 67481, 67482, 67483 };        //Gм1-Gм6
            // Volume and mass ids interleave: V uses the even ids 67520..67530 and M the odd ids
            // 67521..67531, so pipe 3 reads V from 67524 and M from 67525.
            int[] paramIdsW1 = new int[] { 67520, 67522, 67524, 67526, 67528, 67530 };        //V1-V6
            int[] paramIdsM1 = new int[] { 67521, 67523, 67525, 67527, 67529, 67531 };        //M1-M6
            int[] paramIdsAlarmsv1 = new int[] { 67501, 67502, 67503, 67504, 67505, 67506 };        //НС_1-НС_6

            // Per-system ids, used once per pass of the system loop through index iSystem - 1.
            int[] paramIdsTin_tv1 = new int[] { 67511, 67512 };        //tх_ТВ1-2
            int[] paramIdsPin_tv1 = new int[] { 67513, 67514 };        //Pх_ТВ1-2
            int[] paramIdsTout_tv1 = new int[] { 67517, 67518 };        //tнв_ТВ1-2

            // The Qтв, dM and Qг ids for system 2 are exactly 11 above those of system 1 (67533 to
            // 67544, 67534 to 67545, 67535 to 67546), and Gm goes from 67532 to 67543.
            int[] paramIdsQtv1 = new int[] { 67533, 67544 };        //Qтв_ТВ1-2
            int[] paramIdsdM_tv1 = new int[] { 67534, 67545 };        //dM_ТВ1-2
            int[] paramIdsQg_tv1 = new int[] { 67535, 67546 };        //Qг_ТВ1-2
            int[] paramIdsGm_tv1 = new int[] { 67532, 67543 };        //dМin_ВТ1-2

            int[] paramIdsdt_tv1 = new int[] { 67515, 67516 };        //dt_ТВ1-2
            int[] paramIdsTwork_tv1 = new int[] { 67536, 67547 };        //ВНР_ТВ1-2
            int[] paramIdsTnowork_tv1 = new int[] { 67537, 67548 };        //ВОС_ТВ1-2
            int[] paramIdsMin_tv1 = new int[] { 67507, 67508 };        //НС_ТВ1-2
            int[] paramIdsTgmin_tv1 = new int[] { 67538, 67549 };        //TVmin_ТВ1-2
            int[] paramIdsTgmax_tv1 = new int[] { 67539, 67550 };        //TVmax_ТВ1-2
            int[] paramIdsTdtmax_tv1 = new int[] { 67540, 67551 };        //Tdt_ТВ1-2


            #region Define params

            // These device-level params belong to no system or pipe. ContractTime and ContractDay
            // are the names that OnGetContractTimeInfo reads back.
            DefineMeasureParam(new MeasureParam("Time", 67459, CommonParamEnum.DateTime));
            // ContractTime and ContractDay are read by name through
            // GetMeasureParamValueFromEquipSettings in OnGetContractTimeInfo.
            DefineMeasureParam(new MeasureParam("ContractTime", 67576, CommonParamEnum.ContractTime));
            DefineMeasureParam(new MeasureParam("ContractDay", 67577, CommonParamEnum.ContractDay));

            DefineMeasureParam(new MeasureParam("КСПО", 67593, CommonParamEnum.CrcSoftware));
            DefineMeasureParam(new MeasureParam("КС", 81691, CommonParamEnum.CrcSettings));
            DefineMeasureParam(new MeasureParam("КС2", 81693, CommonParamEnum.CrcSettings));
            DefineMeasureParam(new MeasureParam("КСК", 81770, CommonParamEnum.CrcCalibration));

            // Status-word params declared in binary format. Each one gets its own event group
            // further down, and OnDefineTable adds an event pair for it.
            DefineMeasureParam(new MeasureParam("НС_ДП", 67509, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));     //StatusWord
            DefineMeasureParam(new MeasureParam("События", 67510, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));     //StatusWord

            // ДП_E and ДП_V have no device id. Their archive values are copied from the raw ДП
            // column in OnMakePresentRowBegin, according to UnitCode3.
            DefineMeasureParam(new MeasureParam("ДП_E", CommonParamEnum.ElectricEnergyActiveDirect));     //Расход эл.энергии
            DefineMeasureParam(new MeasureParam("ДП_V", CommonParamEnum.Volume));     //Расход воды

            // One channel group holds all six pipes of both systems.
            MeasureChannelGroup cgWater = new MeasureChannelGroup();
            DefineMeasureChannelGroup(cgWater);

            //системы
            for (int iSystem = 1; iSystem <= 2; iSystem++)
            {
                // System number iSystem (1 or 2) is what OnGetEquipEvents matches against the
                // digit after "НС_ТВ".
                MeasureSystem channel = new MeasureSystem(iSystem, String.Format("ТВ{0}", iSystem));
                DefineMeasureSystem(channel);

                // Per-system names end in the system number, e.g. "tнв_ТВ2", and OnDefineTable
                // looks them up by these exact strings.
                DefineMeasureParam(new MeasureParam(channel, "tнв_ТВ" + iSystem, paramIdsTout_tv1[iSystem - 1], CommonParamEnum.TemperatureOutside));
                DefineMeasureParam(new MeasureParam(channel, "tх_ТВ" + iSystem, paramIdsTin_tv1[iSystem - 1], CommonParamEnum.TemperatureColdWater));
                DefineMeasureParam(new MeasureParam(channel, "Pх_ТВ" + iSystem, paramIdsPin_tv1[iSystem - 1], CommonParamEnum.PressureColdWater));

                // dM_ТВ takes its id from paramIdsGm_tv1, and Q12_ТВ takes its id from
                // paramIdsdM_tv1.
                DefineMeasureParam(new MeasureParam(channel, "dM_ТВ" + iSystem, paramIdsGm_tv1[iSystem - 1], CommonParamGroupEnum.WeightConsumed));
                DefineMeasureParam(new MeasureParam(channel, "Qтв_ТВ" + iSystem, paramIdsQtv1[iSystem - 1], CommonParamGroupEnum.ThermalEnergyConsumed));
                DefineMeasureParam(new MeasureParam(channel, "Qг_ТВ" + iSystem, paramIdsQg_tv1[iSystem - 1], CommonParamGroupEnum.ThermalEnergyConsumed));
                DefineMeasureParam(new MeasureParam(channel, "Q12_ТВ" + iSystem, paramIdsdM_tv1[iSystem - 1], CommonParamGroupEnum.ThermalEnergyConsumed));

                DefineMeasureParam(new MeasureParam(channel, "dt_ТВ" + iSystem, paramIdsdt_tv1[iSystem - 1], CommonParamGroupEnum.DifferenceOfTemperatures));

                DefineMeasureParam(new MeasureParam(channel, "ВНР_ТВ" + iSystem, paramIdsTwork_tv1[iSystem - 1], CommonParamGroupEnum.TimeWork));
                DefineMeasureParam(new MeasureParam(channel, "ВОС_ТВ" + iSystem, paramIdsTnowork_tv1[iSystem - 1], CommonParamGroupEnum.TimeIdle));
                DefineMeasureParam(new MeasureParam(channel, "TVmin_ТВ" + iSystem, paramIdsTgmin_tv1[iSystem - 1], CommonParamGroupEnum.TimeGLessGmin));
                DefineMeasureParam(new MeasureParam(channel, "TVmax_ТВ" + iSystem, paramIdsTgmax_tv1[iSystem - 1], CommonParamGroupEnum.TimeGMoreGmax));
                DefineMeasureParam(new MeasureParam(channel, "Tdt_ТВ" + iSystem, paramIdsTdtmax_tv1[iSystem - 1], CommonParamGroupEnum.TimeDeltaTMoreDifferenceTemperatures));

                // The per-system status word; it becomes event group "НС_ТВ1" or "НС_ТВ2".
                DefineMeasureParam(new MeasureParam(channel, "НС_ТВ" + iSystem, paramIdsMin_tv1[iSystem - 1], true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));     //StatusWord

                //трубы системы
                for (int iChannel1 = 1; iChannel1 <= 3; iChannel1++)
                {
                    // Converts the pipe number within a system (1..3) into a global pipe number
                    // 1..6. For example, system 2, pipe 3 gives 3 + 1 * 3 = 6, which selects index
                    // 5 of each six-element array. OnGetEquipEvents rebuilds the same number with
                    // the same formula.
                    int iChannel = iChannel1 + (iSystem - 1) * 3;
                    // The channel number is the local pipe number iChannel1, so both systems have
                    // pipes numbered 1 to 3. Any of the listed scheme channel types may be
                    // assigned to a pipe.
                    MeasureChannel pipe = new MeasureChannel(cgWater, iChannel1, String.Format("Труба {0}", iChannel1), channel, SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.SO_out_rev, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.Refill, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV);
                    DefineMeasureChannel(pipe);

                    // Parameter names use the global number, e.g. "t4" for pipe 1 of system 2,
                    // which keeps them unique across both systems. OnDefineTable and the event
                    // code depend on names t1..t6, P1..P6, V1..V6, M1..M6 and НС1..НС6.
                    DefineMeasureParam(new MeasureParam(pipe, "t" + iChannel, paramIdsTv1[iChannel - 1], CommonParamEnum.Temperature));
                    DefineMeasureParam(new MeasureParam(pipe, "P" + iChannel, paramIdsRv1[iChannel - 1], CommonParamEnum.Pressure));
                    DefineMeasureParam(new MeasureParam(pipe, "V" + iChannel, paramIdsW1[iChannel - 1], CommonParamEnum.Volume));
                    DefineMeasureParam(new MeasureParam(pipe, "M" + iChannel, paramIdsM1[iChannel - 1], CommonParamEnum.Weight));
                    DefineMeasureParam(new MeasureParam(pipe, "Gо" + iChannel, paramIdsGov1[iChannel - 1], CommonParamEnum.ExpenseVolume));
                    DefineMeasureParam(new MeasureParam(pipe, "Gм" + iChannel, paramIdsGmv1[iChannel - 1], CommonParamEnum.ExpenseWeight));

                    // The per-pipe status word; its name "НС" + global number becomes event group
                    // names НС1..НС6.
                    DefineMeasureParam(new MeasureParam(pipe, "НС" + iChannel, paramIdsAlarmsv1[iChannel - 1], true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWordChannel));     //StatusWord
                }
            }
            //события
            for (int i = 1; i <= 2; i++)
            {
                // Each status-word param gets an event group of the same name. OnGetEquipEvents
                // tells the groups apart by that name, so the names here must match what it tests
                // for.
                DefineEquipEventGroup(MeasureParams["НС_ТВ" + i], new EquipEventGroup("НС_ТВ" + i, BitNumberStyleEnum.BitNumber));
            }
            // Six pipe groups, НС1..НС6, one for each global pipe number.
            for (int i = 1; i <= 6; i++)
            {
                DefineEquipEventGroup(MeasureParams["НС" + i], new EquipEventGroup("НС" + i, BitNumberStyleEnum.BitNumber));
            }
            // The two device-level status words get their own groups. OnGetEquipEvents handles
            // them by their exact names, before the prefix tests.
            DefineEquipEventGroup(MeasureParams["НС_ДП"], new EquipEventGroup("НС_ДП", BitNumberStyleEnum.BitNumber));
            DefineEquipEventGroup(MeasureParams["События"], new EquipEventGroup("События", BitNumberStyleEnum.BitNumber));


            //архивы
            DefineTable(new TableInfo(67566, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1440, 0));     //архив Sa
            // Depth arguments: 1440 hourly records, 180 daily and 48 monthly. The three S archives
            // pass true as the third argument, and the two J archives pass false.
            DefineTable(new TableInfo(67569, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 180, 0));       //архив Sd
            DefineTable(new TableInfo(67570, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 48, 0));      //архив Sm
            // Both J archives are day-type tables with 180 records. OnDefineTable gives 67567 the
            // same layout as the S tables, and gives 67568 its own delta layout.
            DefineTable(new TableInfo(67567, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 180, 0));      //архив Ja
            DefineTable(new TableInfo(67568, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 180, 0));      //архив Jd

            #endregion Define params

        }

        /// <summary>
        /// Every table of this device timestamps its rows at the end of the interval, whatever
        /// tableInfo is passed.
        /// </summary>
        protected override TableRowTimeTypeEnum OnGetTableRowTimeType(TableInfo tableInfo)
        {
            return TableRowTimeTypeEnum.EndOfInterval;
        }

        /// <summary>
        /// Starts from Ok and ORs in NoSettings for each failed check, so several failures still
        /// give a single NoSettings flag.
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;

            // Fails if any of the five named settings UnitCode1..UnitCode5 is missing.
            if (equipSettings["UnitCode1"] == null || equipSettings["UnitCode2"] == null || equipSettings["UnitCode3"] == null || equipSettings["UnitCode4"] == null || equipSettings["UnitCode5"] == null)
                result |= EquipSettingsCheckResultEnum.NoSettings;


            // Positional settings 4 and 5 must hold an hour 0..23 and a day 1..31.
            // OnGetContractTimeInfo applies the same ranges when it parses ContractTime and
            // ContractDay.
            if (equipSettings[4] < 0 || equipSettings[4] > 23)
                result |= EquipSettingsCheckResultEnum.NoSettings;
            if (equipSettings[5] < 1 || equipSettings[5] > 31)
                result |= EquipSettingsCheckResultEnum.NoSettings;

            return result;
        }

        /// <summary>
        /// Takes the responses to setting requests and stores each value according to its ParamId.
        /// Ids not listed in the switch are ignored. Every case reads only the first parsed value.
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            foreach (RequestDef r in responses)
            {
                // ResponseData.Parse runs for every response before the switch, even for ids the
                // switch then ignores.
                var respData = ResponseData.Parse(r);
                switch (r.ParamId)
                {
                    case 67571:
                        // The version string is stored under "Version"; OnGetSoftwareVersion
                        // returns it through equipSettingsInfo.Version.
                        esProcessInfo.EquipSettingsInfo["Version"] = respData.Values[0];
                        break;

                    case 67455:
                        // The serial number goes to TempData, not to the named settings indexer.
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = respData.Values[0];
                        break;

                    case 67457:
                        // List codes are shifted by one to match the list keys defined in the
                        // constructor: a device value of "0" becomes 1, which is key "1" (СИ: ГДж,
                        // МПа). int.Parse throws if the value is not an integer.
                        esProcessInfo.EquipSettingsInfo.Units1 = (int.Parse(respData.Values[0]) + 1);
                        break;
                    case 67580:
                        esProcessInfo.EquipSettingsInfo.Units2 = (int.Parse(respData.Values[0]) + 1);
                        break;
                    case 67583:
                        esProcessInfo.EquipSettingsInfo.Units3 = (int.Parse(respData.Values[0]) + 1);
                        break;
                    case 67576:
                        // Contract hour and contract day are stored as read, with no shift. A
                        // non-integer value makes int.Parse throw.
                        esProcessInfo.EquipSettingsInfo.Units4 = int.Parse(respData.Values[0]);
                        break;
                    case 67577:
                        esProcessInfo.EquipSettingsInfo.Units5 = int.Parse(respData.Values[0]);
                        break;

                    // Checksums are stored as their raw response strings under the setting names
                    // defined in the constructor.
                    case 67593:
                        esProcessInfo.EquipSettingsInfo["CrcSoftware"] = respData.Values[0];
                        break;
                    case 81691:
                        esProcessInfo.EquipSettingsInfo["CrcSettings"] = respData.Values[0];
                        break;
                    case 81693:
                        esProcessInfo.EquipSettingsInfo["CrcSettings2"] = respData.Values[0];
                        break;
                    case 81770:
                        esProcessInfo.EquipSettingsInfo["CrcCalibration"] = respData.Values[0];
                        break;
                }
            }
        }

        /// <summary>
        /// Returns the version string stored from response 67571.
        /// </summary>
        public override string OnGetSoftwareVersion(EquipSettingsInfo equipSettingsInfo)
        {
            return equipSettingsInfo.Version;
        }

        /// <summary>
        /// Builds the contract time from ContractDay and ContractTime. Each reading is shifted
        /// forward by one step, and defaults are used when a value is missing or invalid.
        /// </summary>
        protected override ContractTimeInfo OnGetContractTimeInfo(EquipSettingsInfo equipSettingsInfo)
        {
            // Defaults: day 1 and midnight. They stay if a setting is missing or fails the checks
            // below.
            int contractDay = 1;
            TimeSpan contractTime = TimeSpan.Zero;

            int i;
            // A valid day d in 1..31 becomes d + 1, for example 15 gives 16. Day 31 wraps to 1.
            // Non-numeric or out-of-range values keep the default 1.
            string s = GetMeasureParamValueFromEquipSettings("ContractDay", equipSettingsInfo);
            if (s != null && Int32.TryParse(s, out i) && i >= 1 && i <= 31)
            {
                if (i == 31)
                    contractDay = 1;
                else
                    contractDay = i + 1;
            }

            // When ContractTime is present, it is read as a whole hour or, failing that, as an
            // invariant-culture TimeSpan. Either way the result is then moved on by one hour.
            s = GetMeasureParamValueFromEquipSettings("ContractTime", equipSettingsInfo);
            if (s != null)
            {
                // An integer hour is used only in 0..23. An integer out of range, such as "30",
                // leaves contractTime at zero, and the line below then makes it 01:00.
                if (int.TryParse(s, out i))
                {
                    if (i >= 0 && i <= 23)
                        contractTime = new TimeSpan(i, 0, 0);
                }
                else
                {
                    // A non-integer string, such as "08:30", is parsed as a TimeSpan; if parsing
                    // fails the value stays zero.
                    TimeSpan ts;
                    if (TimeSpan.TryParse(s, CultureInfo.InvariantCulture, out ts))
                        contractTime = ts;
                }
                // Adds one hour but wraps 23:00 to midnight: 8 gives 09:00, "08:30" gives 09:30,
                // and 23 gives 00:00. The wrap does not change contractDay.
                contractTime = contractTime == new TimeSpan(23, 0, 0) ? TimeSpan.Zero : contractTime + new TimeSpan(1, 0, 0);
            }

            // The first argument is always 1. The day and time are the shifted values computed
            // above.
            return new ContractTimeInfo(1, contractDay, contractTime);
        }

        /// <summary>
        /// Declares the columns of each archive table by its ParamId. Tables 67566, 67567, 67569
        /// and 67570 share one layout; 67569 also gets a set of "_итог" columns; 67568 has its own
        /// layout built with DefineMakeDelta. Ids not listed get no columns here.
        /// </summary>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            // Case labels fall through, so the four ids share the block up to the break.
            switch (args.Table.ParamId)
            {
                case 67566:
                case 67567:
                case 67569:
                case 67570:
                    // Time is the first column, typed DateTime.
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    #region Common
                    //график
                    for (int i = 1; i <= 6; i++)
                    {
                        args.Fields.Add(new TableFieldInfo(MeasureParams["t" + i], "t" + i, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["P" + i], "P" + i, MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Double));
                        // Temperatures and pressures go in as plain columns. Volume and mass go
                        // through DefineMakeTotal. Every MeasureParams lookup here uses the global
                        // pipe names defined in the constructor.
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V" + i], "V" + i, MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M" + i], "M" + i, MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
                    }
                    //ТВ
                    for (int i = 1; i <= 2; i++)
                    {
                        // Per-system columns for systems 1 and 2, named with the same suffixes as
                        // the measure params.
                        args.Fields.Add(new TableFieldInfo(MeasureParams["tнв_ТВ" + i], "tнв_ТВ" + i, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["tх_ТВ" + i], "tх_ТВ" + i, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["Pх_ТВ" + i], "Pх_ТВ" + i, MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["dt_ТВ" + i], "dt_ТВ" + i, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                        // The accumulated quantities (mass, the three energies and the two hour
                        // counters) go through DefineMakeTotal. The hour counters are declared
                        // with data types Int32 then Double.
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["dM_ТВ" + i], "dM_ТВ" + i, MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Qтв_ТВ" + i], "Qтв_ТВ" + i, MeasureUnitTypeEnum.GigaJoule, TableFieldDataType.Double));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Q12_ТВ" + i], "Q12_ТВ" + i, MeasureUnitTypeEnum.GigaJoule, TableFieldDataType.Double));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Qг_ТВ" + i], "Qг_ТВ" + i, MeasureUnitTypeEnum.GigaJoule, TableFieldDataType.Double));
                        // The hour counters ВНР and ВОС are declared Int32 then Double, with unit
                        // Hour.
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["ВНР_ТВ" + i], "ВНР_ТВ" + i, MeasureUnitTypeEnum.Hour, TableFieldDataType.Int32, TableFieldDataType.Double));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["ВОС_ТВ" + i], "ВОС_ТВ" + i, MeasureUnitTypeEnum.Hour, TableFieldDataType.Int32, TableFieldDataType.Double));
                    }
                    #endregion Common
                    #region Input/Output
                    //ДП
                    args.Fields.Add(new TableFieldInfo("ДП", TableFieldDataType.Double, TableFieldDataType.None));
                    // Raw ДП is declared with Double then None, while ДП_V and ДП_E use the
                    // reverse pair None then Double. OnMakePresentRowBegin copies ДП into exactly
                    // one of the two.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["ДП_V"], "ДП_V", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.None, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["ДП_E"], "ДП_E", MeasureUnitTypeEnum.KiloWattHour_E, TableFieldDataType.None, TableFieldDataType.Double));
                    #endregion Input/Output
                    #region Event
                    //события
                    for (int i = 1; i <= 6; i++)
                        args.DefineEventPair(new TableFieldInfo(MeasureParams["НС" + i], "НС" + i, TableFieldDataType.Int32));
                    //ТВ
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["НС_ТВ1"], "НС_ТВ1", TableFieldDataType.Int32));
                    // One event pair per status word: six pipes, two systems, ДП and the device
                    // events, which match the event groups defined in the constructor.
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["НС_ТВ2"], "НС_ТВ2", TableFieldDataType.Int32));
                    //ДП
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["НС_ДП"], "НС_ДП", TableFieldDataType.Int32));
                    //общие
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["События"], "События", TableFieldDataType.Int32));
                    #endregion Event
                    #region Resources
                    // The three minute counters have no measure param and are declared by name
                    // only.
                    args.DefineMakeTotal(new TableFieldInfo("TрабСеть", MeasureUnitTypeEnum.Minute, TableFieldDataType.Int32, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo("TрабДисп", MeasureUnitTypeEnum.Minute, TableFieldDataType.Int32, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo("TбезПит", MeasureUnitTypeEnum.Minute, TableFieldDataType.Int32, TableFieldDataType.Double));
                    #endregion Resources
                    #region Owen
                    // Plain Int32 columns with no measure param and no total, four for each
                    // system.
                    args.Fields.Add(new TableFieldInfo("АктБД_ТВ1", TableFieldDataType.Int32));
                    args.Fields.Add(new TableFieldInfo("СИ_ТВ1", TableFieldDataType.Int32));
                    args.Fields.Add(new TableFieldInfo("КТЗ_ТВ1", TableFieldDataType.Int32));
                    args.Fields.Add(new TableFieldInfo("ФРТ_ТВ1", TableFieldDataType.Int32));
                    args.Fields.Add(new TableFieldInfo("АктБД_ТВ2", TableFieldDataType.Int32));
                    args.Fields.Add(new TableFieldInfo("СИ_ТВ2", TableFieldDataType.Int32));
                    args.Fields.Add(new TableFieldInfo("КТЗ_ТВ2", TableFieldDataType.Int32));
                    args.Fields.Add(new TableFieldInfo("ФРТ_ТВ2", TableFieldDataType.Int32));
                    #endregion

                    // отдельные столбцы для архива Sd
                    if (args.Table.ParamId == 67569)
                    {
                        // From here on, table 67569 alone gets a second timestamp and the "_итог"
                        // columns. OnMakePresentRowBegin writes the "_итог" entries of FieldsDI
                        // only for this table.
                        args.Fields.Add(new TableFieldInfo("Time_2", TableFieldDataType.DateTime));
                        #region Common
                        //трубы
                        for (int i = 1; i <= 6; i++)
                        {
                            // "_итог" columns go through DefineMakeDelta with a limit value.
                            // ZeroValue_100_000_000 is used for volumes and masses,
                            // ZeroValue_10_000_000 for energies, 50000 for hour counters and
                            // ZeroValue_UInt32 for minute counters.
                            args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V" + i], "V" + i + "_итог", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double), ZeroValue_100_000_000);
                            args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M" + i], "M" + i + "_итог", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double), ZeroValue_100_000_000);
                        }
                        //ТВ
                        for (int i = 1; i <= 2; i++)
                        {
                            args.DefineMakeDelta(new TableFieldInfo(MeasureParams["dM_ТВ" + i], "dM_ТВ" + i + "_итог", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double), ZeroValue_100_000_000);
                            // Energy totals use the ZeroValue_10_000_000 limit, while mass uses
                            // ZeroValue_100_000_000.
                            args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qтв_ТВ" + i], "Qтв_ТВ" + i + "_итог", MeasureUnitTypeEnum.GigaJoule, TableFieldDataType.Double), ZeroValue_10_000_000);
                            args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Q12_ТВ" + i], "Q12_ТВ" + i + "_итог", MeasureUnitTypeEnum.GigaJoule, TableFieldDataType.Double), ZeroValue_10_000_000);
                            args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qг_ТВ" + i], "Qг_ТВ" + i + "_итог", MeasureUnitTypeEnum.GigaJoule, TableFieldDataType.Double), ZeroValue_10_000_000);
                            // Every hour counter, including the two with no measure param, gets
                            // the limit 50000.
                            args.DefineMakeDelta(new TableFieldInfo(MeasureParams["ВНР_ТВ" + i], "ВНР_ТВ" + i + "_итог", MeasureUnitTypeEnum.Hour, TableFieldDataType.Int32, TableFieldDataType.Double), 50000d);
                            args.DefineMakeDelta(new TableFieldInfo(MeasureParams["ВОС_ТВ" + i], "ВОС_ТВ" + i + "_итог", MeasureUnitTypeEnum.Hour, TableFieldDataType.Int32, TableFieldDataType.Double), 50000d);
                            args.DefineMakeDelta(new TableFieldInfo(MeasureParams["TVmin_ТВ" + i], "TVmin_ТВ" + i + "_итог", MeasureUnitTypeEnum.Hour, TableFieldDataType.Int32, TableFieldDataType.Double), 50000d);
                            args.DefineMakeDelta(new TableFieldInfo(MeasureParams["TVmax_ТВ" + i], "TVmax_ТВ" + i + "_итог", MeasureUnitTypeEnum.Hour, TableFieldDataType.Int32, TableFieldDataType.Double), 50000d);
                            args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tdt_ТВ" + i], "Tdt_ТВ" + i + "_итог", MeasureUnitTypeEnum.Hour, TableFieldDataType.Int32, TableFieldDataType.Double), 50000d);
                            // These two hour columns are declared by name only, without a measure
                            // param.
                            args.DefineMakeDelta(new TableFieldInfo("TбезПит_ТВг" + i + "_итог", MeasureUnitTypeEnum.Hour, TableFieldDataType.Int32, TableFieldDataType.Double), 50000d);
                            args.DefineMakeDelta(new TableFieldInfo("Ttнеиспр_ТВ" + i + "_итог", MeasureUnitTypeEnum.Hour, TableFieldDataType.Int32, TableFieldDataType.Double), 50000d);

                        }
                        #endregion Common
                        #region Input/Output
                        //ДП
                        args.Fields.Add(new TableFieldInfo("ДП_итог", TableFieldDataType.Double, TableFieldDataType.None));
                        // The same volume and energy split as ДП_V and ДП_E above, filled from
                        // ДП_итог by OnMakePresentRowBegin.
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["ДП_V"], "ДП_V_итог", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_100_000_000);
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["ДП_E"], "ДП_E_итог", MeasureUnitTypeEnum.KiloWattHour_E, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_10_000_000);
                        #endregion Input/Output
                        #region Resources
                        // The minute counters use the ZeroValue_UInt32 limit.
                        args.DefineMakeDelta(new TableFieldInfo("TрабСеть_итог", MeasureUnitTypeEnum.Minute, TableFieldDataType.Int32, TableFieldDataType.Double), ZeroValue_UInt32);
                        args.DefineMakeDelta(new TableFieldInfo("TрабДисп_итог", MeasureUnitTypeEnum.Minute, TableFieldDataType.Int32, TableFieldDataType.Double), ZeroValue_UInt32);
                        args.DefineMakeDelta(new TableFieldInfo("TбезПит_итог", MeasureUnitTypeEnum.Minute, TableFieldDataType.Int32, TableFieldDataType.Double), ZeroValue_UInt32);
                        #endregion Resources
                        #region Owen
                        // The "_итог" copies of the eight plain per-system columns.
                        args.Fields.Add(new TableFieldInfo("АктБД_ТВ1_итог", TableFieldDataType.Int32));
                        args.Fields.Add(new TableFieldInfo("СИ_ТВ1_итог", TableFieldDataType.Int32));
                        args.Fields.Add(new TableFieldInfo("КТЗ_ТВ1_итог", TableFieldDataType.Int32));
                        args.Fields.Add(new TableFieldInfo("ФРТ_ТВ1_итог", TableFieldDataType.Int32));
                        args.Fields.Add(new TableFieldInfo("АктБД_ТВ2_итог", TableFieldDataType.Int32));
                        args.Fields.Add(new TableFieldInfo("СИ_ТВ2_итог", TableFieldDataType.Int32));
                        args.Fields.Add(new TableFieldInfo("КТЗ_ТВ2_итог", TableFieldDataType.Int32));
                        args.Fields.Add(new TableFieldInfo("ФРТ_ТВ2_итог", TableFieldDataType.Int32));
                        #endregion
                    }
                    // Ends the shared block for 67566, 67567, 67569 and 67570.
                    break;

                // This table uses the plain names (V1, Qтв_ТВ1, ...) but declares them all through
                // DefineMakeDelta with the same limits as the "_итог" columns of 67569.
                case 67568: //Ja
                    // Time is declared through TableFieldDataType.DateTime here, while the shared
                    // block passes typeof(DateTime).
                    args.Fields.Add(new TableFieldInfo("Time", TableFieldDataType.DateTime));
                    #region Common
                    //трубы
                    for (int i = 1; i <= 6; i++)
                    {
                        // Limits match the 67569 "_итог" columns: ZeroValue_100_000_000 for volume
                        // and mass.
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V" + i], "V" + i, MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double), ZeroValue_100_000_000);
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M" + i], "M" + i, MeasureUnitTypeEnum.Ton, TableFieldDataType.Double), ZeroValue_100_000_000);
                    }
                    //ТВ
                    for (int i = 1; i <= 2; i++)
                    {
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["dM_ТВ" + i], "dM_ТВ" + i, MeasureUnitTypeEnum.Ton, TableFieldDataType.Double), ZeroValue_100_000_000);
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qтв_ТВ" + i], "Qтв_ТВ" + i, MeasureUnitTypeEnum.GigaJoule, TableFieldDataType.Double), ZeroValue_10_000_000);
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Q12_ТВ" + i], "Q12_ТВ" + i, MeasureUnitTypeEnum.GigaJoule, TableFieldDataType.Double), ZeroValue_10_000_000);
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qг_ТВ" + i], "Qг_ТВ" + i, MeasureUnitTypeEnum.GigaJoule, TableFieldDataType.Double), ZeroValue_10_000_000);
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["ВНР_ТВ" + i], "ВНР_ТВ" + i, MeasureUnitTypeEnum.Hour, TableFieldDataType.Int32, TableFieldDataType.Double), 50000d);
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["ВОС_ТВ" + i], "ВОС_ТВ" + i, MeasureUnitTypeEnum.Hour, TableFieldDataType.Int32, TableFieldDataType.Double), 50000d);
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["TVmin_ТВ" + i], "TVmin_ТВ" + i, MeasureUnitTypeEnum.Hour, TableFieldDataType.Int32, TableFieldDataType.Double), 50000d);
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["TVmax_ТВ" + i], "TVmax_ТВ" + i, MeasureUnitTypeEnum.Hour, TableFieldDataType.Int32, TableFieldDataType.Double), 50000d);
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tdt_ТВ" + i], "Tdt_ТВ" + i, MeasureUnitTypeEnum.Hour, TableFieldDataType.Int32, TableFieldDataType.Double), 50000d);
                        args.DefineMakeDelta(new TableFieldInfo("TбезПит_ТВг" + i, MeasureUnitTypeEnum.Hour, TableFieldDataType.Int32, TableFieldDataType.Double), 50000d);
                        args.DefineMakeDelta(new TableFieldInfo("Ttнеиспр_ТВ" + i, MeasureUnitTypeEnum.Hour, TableFieldDataType.Int32, TableFieldDataType.Double), 50000d);
                    }
                    #endregion Common
                    #region Input/Output
                    //ДП
                    args.Fields.Add(new TableFieldInfo("ДП", TableFieldDataType.Double, TableFieldDataType.None));
                    // ДП_V and ДП_E take the same limits as their "_итог" counterparts. Like every
                    // other table, this one has no "_итог" columns, so OnMakePresentRowBegin
                    // leaves the "_итог" names alone for it.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["ДП_V"], "ДП_V", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_100_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["ДП_E"], "ДП_E", MeasureUnitTypeEnum.KiloWattHour_E, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_10_000_000);
                    #endregion Input/Output
                    #region Resources
                    // The minute counters use ZeroValue_UInt32, the same as TрабСеть_итог and the
                    // other 67569 counters.
                    args.DefineMakeDelta(new TableFieldInfo("TрабСеть", MeasureUnitTypeEnum.Minute, TableFieldDataType.Int32, TableFieldDataType.Double), ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo("TрабДисп", MeasureUnitTypeEnum.Minute, TableFieldDataType.Int32, TableFieldDataType.Double), ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo("TбезПит", MeasureUnitTypeEnum.Minute, TableFieldDataType.Int32, TableFieldDataType.Double), ZeroValue_UInt32);
                    #endregion Resources
                    #region Owen
                    // Plain Int32 columns with the same names as in the shared layout.
                    args.Fields.Add(new TableFieldInfo("АктБД_ТВ1", TableFieldDataType.Int32));
                    args.Fields.Add(new TableFieldInfo("СИ_ТВ1", TableFieldDataType.Int32));
                    args.Fields.Add(new TableFieldInfo("КТЗ_ТВ1", TableFieldDataType.Int32));
                    args.Fields.Add(new TableFieldInfo("ФРТ_ТВ1", TableFieldDataType.Int32));
                    args.Fields.Add(new TableFieldInfo("АктБД_ТВ2", TableFieldDataType.Int32));
                    args.Fields.Add(new TableFieldInfo("СИ_ТВ2", TableFieldDataType.Int32));
                    args.Fields.Add(new TableFieldInfo("КТЗ_ТВ2", TableFieldDataType.Int32));
                    args.Fields.Add(new TableFieldInfo("ФРТ_ТВ2", TableFieldDataType.Int32));
                    #endregion
                    break;
            }
        }

        /// <summary>
        /// Runs in three ordered steps. First it sets every FieldsDI name to null in Objects. Then
        /// it copies ДП into ДП_V or ДП_E according to UnitCode3. Last it writes Objects back to
        /// Fields. The raw ДП value is read in the middle step, before the last step overwrites
        /// Fields["ДП"] with null.
        /// </summary>
        internal override void OnMakePresentRowBegin(MakePresentRowEventArgs args)
        {
            // "_итог" names are touched only for table 67569, the only table that declares those
            // columns. For any other table, Fields["ДП_итог"] is never addressed.
            foreach (string s in FieldsDI)
                if (args.Table.ParamId == 67569 || !s.Contains("_итог"))     //пропуск всех "_итог"
                    args.Objects[s] = null;

            // Switches on the list key of UnitCode3. For any other value, including a missing one,
            // the switch does nothing, so all FieldsDI columns, ДП included, end up null.
            switch (args.EquipSettings["UnitCode3"])
            {
                case "1": //'м3'
                    // "1" (м3): the raw ДП value goes to ДП_V, and ДП_E stays null from the
                    // clearing step.
                    args.Objects["ДП_V"] = args.Fields["ДП"].Value;
                    // Only table 67569 has ДП_итог, so only it gets the total copied.
                    if (args.Table.ParamId == 67569)
                        args.Objects["ДП_V_итог"] = args.Fields["ДП_итог"].Value;
                    break;

                case "2": //'кВт*ч'
                    // "2" (кВт*ч): the raw value goes to ДП_E instead, and ДП_V stays null.
                    args.Objects["ДП_E"] = args.Fields["ДП"].Value;
                    if (args.Table.ParamId == 67569)
                        args.Objects["ДП_E_итог"] = args.Fields["ДП_итог"].Value;
                    break;
            }

            // Writes the prepared values back under the same table condition. Fields["ДП"] itself
            // becomes null in every case, because Objects["ДП"] was cleared and is never set.
            foreach (string s in FieldsDI)
                if (args.Table.ParamId == 67569 || !s.Contains("_итог"))     //пропуск всех "_итог"
                    args.Fields[s].Value = args.Objects[s];
        }

        /// <summary>
        /// Gives the bits of each event group their text and, for some bits, a common event type
        /// linked to a pipe. The group name picks the branch. The exact names "НС_ДП" and "События"
        /// are tested first, then the prefix "НС_ТВ" before "НС", because "НС_ТВ1" also starts with
        /// "НС".
        /// </summary>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            // The two ДП bits have text only, with no common meaning.
            if (args.EquipEventGroup.Name == "НС_ДП")
            {
                args.DefineEquipEvent(0, "НС по ДП<min");
                args.DefineEquipEvent(1, "НС по ДП>max");
            }

            else if (args.EquipEventGroup.Name == "События")
            {
                // The device event bits 0..10. Only bits 0, 1, 2, 4 and 6 are mapped to common
                // event types.
                args.DefineEquipEvent(0, "Нажатие кнопки «Доступ»")
                    .DefineMeaning(CommonEventTypeEnum.OutOfWorkMode_Equip);
                args.DefineEquipEvent(1, "Отсутствие сетевого питания")
                    .DefineMeaning(CommonEventTypeEnum.ExternalPowerLack_Equip);
                args.DefineEquipEvent(2, "Низкое напряжение батареи")
                    .DefineMeaning(CommonEventTypeEnum.LowBattery_Equip);
                args.DefineEquipEvent(3, "Перезапуск процессора");
                // Bits 4 and 6 are both mapped to Failure_Equip.
                args.DefineEquipEvent(4, "Ускоренный режим")
                    .DefineMeaning(CommonEventTypeEnum.Failure_Equip);
                args.DefineEquipEvent(5, "Ресурс батареи близок к окончанию");
                args.DefineEquipEvent(6, "Перевод часов")
                    .DefineMeaning(CommonEventTypeEnum.Failure_Equip);
                args.DefineEquipEvent(7, "Включение подсветки дисплея");
                args.DefineEquipEvent(8, "Нажатие клавиатуры");
                args.DefineEquipEvent(9, "Обращение по сети");
                args.DefineEquipEvent(10, "Сигнализация;");
            }

            else if (args.EquipEventGroup.Name.StartsWith("НС_ТВ"))
            {
                // Remove(0, 5) drops the five characters "НС_ТВ", so "НС_ТВ2" gives system 2. The
                // dictionary keys that system's pipes by their local numbers 1..3. First throws if
                // no system has that number, and int.Parse throws on a non-numeric suffix.
                var dict = MeasureSystems.First(c => c.Number == int.Parse(args.EquipEventGroup.Name.Remove(0, 5))).Channels.ToDictionary(c => c.Number);

                // The dt bit is linked to pipes 1 and 2 of the system. The other system bits have
                // text only.
                args.DefineEquipEvent(0, "НС по dt")
                    .DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_DifferenceOfTemperatures_Lo, dict[1], dict[2]);
                args.DefineEquipEvent(1, "НС по dM");
                args.DefineEquipEvent(2, "НС по Qтв");
                args.DefineEquipEvent(3, "НС tх<min");
                args.DefineEquipEvent(4, "НС tх>max");
                args.DefineEquipEvent(5, "НС неиспр. датчика tх");
                args.DefineEquipEvent(6, "НС tнв<min");
                args.DefineEquipEvent(7, "НС tнв>max");
                args.DefineEquipEvent(8, "НС неиспр. датчика tнв");
                args.DefineEquipEvent(9, "НС по Q12");
                args.DefineEquipEvent(10, "НС по Qг");
                args.DefineEquipEvent(11, "НС по Px<min");
                args.DefineEquipEvent(12, "НС по Px>max");
            }

            else if (args.EquipEventGroup.Name.StartsWith("НС"))
            {
                // Rebuilds the global pipe number from the constructor formula, (system - 1) * 3 +
                // pipe. For example, system 2, pipe 1 gives key 4. ToDictionary would throw on a
                // duplicate key.
                var dict = MeasureChannels.ToDictionary(it => (it.System.Number - 1) * 3 + it.Number);

                // Remove(0, 2) drops "НС", so "НС5" gives 5, and dict[5] is pipe 2 of system 2.
                int i = int.Parse(args.EquipEventGroup.Name.Remove(0, 2));
                // Bits 0..7 of a pipe status word each map to a common event type for that pipe:
                // temperature limits and sensor failure, pressure limits, volume-flow limits and
                // volume sensor failure.
                args.DefineEquipEvent(0, "НС t<min")
                    .DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_Temperature_Lo, dict[i]);
                args.DefineEquipEvent(1, "НС t>max")
                    .DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_Temperature_Hi, dict[i]);
                args.DefineEquipEvent(2, "НС неиспр. датчика t")
                    .DefineMeaning(CommonEventTypeEnum.Failure_TemperatureSensor, dict[i]);
                args.DefineEquipEvent(3, "НС P<min")
                    .DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_Pressure_Lo, dict[i]);
                args.DefineEquipEvent(4, "НС P>max")
                    .DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_Pressure_Hi, dict[i]);
                args.DefineEquipEvent(5, "НС V<min")
                    .DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_ExpenseVolume_Lo, dict[i]);
                args.DefineEquipEvent(6, "НС V>max")
                    .DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_ExpenseVolume_Hi, dict[i]);
                args.DefineEquipEvent(7, "НС неиспр. или отсут. питания ВС")
                    .DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, dict[i]);
            }
        }
    }
    #endregion TV7
}
