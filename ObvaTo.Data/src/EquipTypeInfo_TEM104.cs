/*
 * Describes the TEM-104 device type to the framework: its capabilities, connection groups, device
 * settings, measured parameters, status-word events and archive tables. The constructor builds the
 * whole model in a fixed order: settings, then four systems with four channels each and their
 * parameters, then a separate group of four volume/mass channels, then event groups, then the
 * hourly, daily and monthly tables. When settings are read from a device,
 * OnProcessEquipSettingResponses copies each response into a settings key chosen by its parameter
 * id, and OnCheckEquipSettings reports which keys are still missing or unusable. OnDefineTable and
 * OnGetEquipEvents are callbacks that look parameters up by the exact names the constructor built,
 * so renaming a parameter here means changing it everywhere.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    /// <summary>
    /// Информация о типе оборудования "ТЭМ-104"
    /// </summary>
    public sealed class EquipTypeInfo_TEM104 : EquipTypeInfo
    {
        /// <summary>
        /// Builds the complete model in one pass; later steps look up objects made by earlier ones
        /// (event groups find status parameters by name, day and month tables find the hourly table
        /// by id), so the order of the calls below matters.
        /// </summary>
        internal EquipTypeInfo_TEM104(EquipTypeInfoSettings settings)
            : base(settings, EquipTypeCategoryEnum.Custom)
        {
            // Combined flags: this type supports both current parameter reads and archive reads.
            Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;
            DriverFileName = "Tem104.dll";
            DefaultBusAddress = 1;
            // Each connection group is enabled with ConnectionTypeCaseEnum.All; removing a line
            // here takes that group off the list for this device type.
            SetConnectionGroupType(ConnectionGroupTypeEnum.ComPort, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.Modem, ConnectionTypeCaseEnum.All);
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
            // Settings are defined before any parameter, and their parameter ids must match the
            // case labels in OnProcessEquipSettingResponses.
            DefineEquipSettings();
            this.SchemeSystemType = SchemeSystemTypeEnum.SO | SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.SV | SchemeSystemTypeEnum.STV;
            
            // описание измеряемых параметров
            const int cn_v1_2 = 63583;
            const int cn_v2_2 = 63584;
            const int cn_v3_2 = 63585;
            const int cn_v4_2 = 63586;

            const int cn_m1_2 = 63587;
            const int cn_m2_2 = 63588;
            const int cn_m3_2 = 63589;
            const int cn_m4_2 = 63590;

            const int cn_q1_2 = 63591;
            const int cn_q2_2 = 63592;
            const int cn_q3_2 = 63593;
            const int cn_q4_2 = 63594;

            const int cn_TRab_2 = 63595;

            const int cn_TNRab1_2 = 63596;
            const int cn_TNRab2_2 = 63597;
            const int cn_TNRab3_2 = 63598;
            const int cn_TNRab4_2 = 63599;

            const int cn_TGmin1_2 = 63600;
            const int cn_TGmin2_2 = 63601;
            const int cn_TGmin3_2 = 63602;
            const int cn_TGmin4_2 = 63603;

            const int cn_TGmax1_2 = 63604;
            const int cn_TGmax2_2 = 63605;
            const int cn_TGmax3_2 = 63606;
            const int cn_TGmax4_2 = 63607;

            const int cn_TDt1_2 = 63608;
            const int cn_TDt2_2 = 63609;
            const int cn_TDt3_2 = 63610;
            const int cn_TDt4_2 = 63611;

            const int cn_TOsh1_2 = 63612;
            const int cn_TOsh2_2 = 63613;
            const int cn_TOsh3_2 = 63614;
            const int cn_TOsh4_2 = 63615;

            const int cn_Counter1_2 = 63616;
            const int cn_Counter2_2 = 63617;
            const int cn_Counter3_2 = 63618;
            const int cn_Counter4_2 = 63619;

            const int cn_Errors1_2 = 63620;
            const int cn_Errors2_2 = 63621;
            const int cn_Errors3_2 = 63622;
            const int cn_Errors4_2 = 63623;

            // Per-system base ids, indexed by system - 1, with the channel number added as an
            // offset; for example t3 of system 2 is cn_t1_2[1] + 2 = 63783 + 2 = 63785.
            int[] cn_t1_2 = { 63780 - 27, 63810 - 27, 63840 - 27, 63870 - 27 };

            int[] cn_P1_2 = { 63784 - 27, 63814 - 27, 63844 - 27, 63874 - 27 };

            // Unlike the arrays above, these bases are written without a subtraction; the lookup
            // is still base + (channel - 1).
            int[] cn_Gv1_2 = { 63769, 63799, 63829, 63859 };

            int[] cn_Gm1_2 = { 63773, 63803, 63833, 63863 };



            // Defined outside any system or channel, so it is looked up by the bare names "Time"
            // and "Tраб".
            DefineMeasureParam(new MeasureParam("Time", 63752, CommonParamEnum.DateTime));
            DefineMeasureParam(new MeasureParam("Tраб", cn_TRab_2, CommonParamGroupEnum.TimeWork).SetIsNoDefault());
            // Default channel group; it receives all sixteen per-system channels built in the loop
            // below.
            var channels = new MeasureChannelGroup();
            DefineMeasureChannelGroup(channels);
            // ---- систесы(4)  и их каналы(4) и парамерты -------
            for (int system = 1; system <= 4; ++system)
            {
                // Systems are numbered 1 to 4 and named "ТС1" to "ТС4"; OnGetEquipEvents finds
                // them again by this number.
                var syst = new MeasureSystem(system, "ТС" + system);
                DefineMeasureSystem(syst);
                // The four ids of each kind are consecutive, so base + (system - 1) picks the
                // right one; for system 3, cn_q1_2 + 2 = 63593, which equals cn_q3_2.
                DefineMeasureParam(new MeasureParam(syst, "Q" + system, cn_q1_2 + (system - 1), CommonParamGroupEnum.ThermalEnergyConsumed));

                DefineMeasureParam(new MeasureParam(syst, "Tнараб" + system, cn_TNRab1_2 + (system - 1), CommonParamGroupEnum.TimeWork));

                DefineMeasureParam(new MeasureParam(syst, "TGmin" + system, cn_TGmin1_2 + (system - 1), CommonParamGroupEnum.TimeGLessGmin));

                DefineMeasureParam(new MeasureParam(syst, "TGmax" + system, cn_TGmax1_2 + (system - 1), CommonParamGroupEnum.TimeGMoreGmax));

                DefineMeasureParam(new MeasureParam(syst, "Tdt" + system, cn_TDt1_2 + (system - 1), CommonParamGroupEnum.TimeDeltaTMoreDifferenceTemperatures));

                DefineMeasureParam(new MeasureParam(syst, "Tош" + system, cn_TOsh1_2 + (system - 1), CommonParamGroupEnum.TimeIdleFailure));

                // The two status words per system are named "Ошибки1_N" and "Ошибки2_N"; the event
                // groups below and OnGetEquipEvents depend on these exact names, including the
                // trailing system number.
                DefineMeasureParam(new MeasureParam(syst, "Ошибки1_" + system, cn_Counter1_2 + (system - 1), true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
                DefineMeasureParam(new MeasureParam(syst, "Ошибки2_" + system, cn_Errors1_2 + (system - 1), true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));

                for (int chennel = 1; chennel <= 4; ++chennel)
                {
                    // Channel numbers restart at 1 in every system, so a channel is identified by
                    // its system plus its number. OnGetEquipEvents relies on this when it looks up
                    // channels 1 to 4 inside one system.
                    var ch = new MeasureChannel(channels, chennel, String.Format("Канал {0}", chennel), syst,
                        SchemeChannelTypeEnum.SO_in,
                        SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.SO_out_rev,
                        SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out,
                        SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV, SchemeChannelTypeEnum.Refill);
                    DefineMeasureChannel(ch);
                    // Names put the channel first and the system second: "t1_2" is channel 1 of
                    // system 2. OnDefineTable builds "t1_" + i from these names, so there i is the
                    // system number.
                    DefineMeasureParam(new MeasureParam(ch, String.Format("t{0}_{1}", chennel, system), cn_t1_2[system - 1] + (chennel - 1), CommonParamEnum.Temperature));
                    DefineMeasureParam(new MeasureParam(ch, String.Format("P{0}_{1}", chennel, system), cn_P1_2[system - 1] + (chennel - 1), CommonParamEnum.Pressure));
                    DefineMeasureParam(new MeasureParam(ch, String.Format("Gv{0}_{1}", chennel, system), cn_Gv1_2[system - 1] + (chennel - 1), CommonParamEnum.ExpenseVolume));
                    DefineMeasureParam(new MeasureParam(ch, String.Format("Gm{0}_{1}", chennel, system), cn_Gm1_2[system - 1] + (chennel - 1), CommonParamEnum.ExpenseWeight));
                }
            }
            //список каналов с расходом и объемом
            var channels2 = new MeasureChannelGroup(2);
            // Second channel group, numbered 2, with four channels attached to no system; it
            // carries the "V", "M" and "Gv" parameters that OnDefineTable reads as "V1".."V4" and
            // the others.
            DefineMeasureChannelGroup(channels2);
            for (int channel = 1; channel <= 4; ++channel)
            {
                var ch = new MeasureChannel(channels2, channel, String.Format("Канал {0}", channel), null,
                        SchemeChannelTypeEnum.SO_in,
                        SchemeChannelTypeEnum.SO_out,SchemeChannelTypeEnum.SO_out_rev,
                        SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out,
                        SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV,SchemeChannelTypeEnum.Refill);
                DefineMeasureChannel(ch);
                // Ids come from consecutive constants: channel 4 gets cn_v1_2 + 3 = 63586.
                DefineMeasureParam(new MeasureParam(ch, "V" + channel, cn_v1_2 + (channel - 1), CommonParamEnum.Volume));
                DefineMeasureParam(new MeasureParam(ch, "M" + channel, cn_m1_2 + (channel - 1), CommonParamEnum.Weight));
                // Defined without a parameter id, unlike the V and M parameters above;
                // OnDefineTable still adds it as a table field by the name "Gv" + channel.
                DefineMeasureParam(new MeasureParam(ch, "Gv" + channel, CommonParamEnum.ExpenseVolume));
           }
            // Runs after all parameters exist, because each group is attached to the status-word
            // parameter found by name in MeasureParams.
            for (int system = 1; system <= 4; ++system)
            {
                // The group takes the same name as its parameter; OnGetEquipEvents parses the
                // system number back out of that name.
                DefineEquipEventGroup
                   (this.MeasureParams["Ошибки1_" + system],
                   new EquipEventGroup("Ошибки1_" + system, BitNumberStyleEnum.BitNumber));

                DefineEquipEventGroup
                  (this.MeasureParams["Ошибки2_" + system],
                  new EquipEventGroup("Ошибки2_" + system, BitNumberStyleEnum.BitNumber));


            }

            // определяем таблицы 
            DefineTable(new TableInfo(63551, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1536, 64));
            // The day and month tables are passed the hourly table, read from Tables by id 63551,
            // so the hourly table has to be defined first.
            DefineTable(new TableInfo(63552, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 368, 64), Tables[63551]);
            DefineTable(new TableInfo(63549, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 128, 64), Tables[63551]);
        }

        /// <summary>
        /// Declares every setting read from the device. Each value list maps the stored code to the
        /// text shown to the user.
        /// </summary>
        void DefineEquipSettings()
        {
            var param = DefineSettings(new EquipSettingParam(63873, EquipSettingParamPurposeEnum.All, null, "Version",
                    "Версия прибора", EquipSettingParamValueTypeEnum.List));

            // The only list entry; OnGetVersionGroup accepts any version string that contains
            // "TEM-104".
            param.values.Add("TEM-104", "TEM-104");
            DefineSettings(new EquipSettingParam(63557, EquipSettingParamPurposeEnum.All, null, "SerialNumber",
                    "Заводской номер прибора"));

            // The codes "0" and "1" are the ones IsParseSoftwareVersion produces from the device's
            // software version string.
            var param1 = DefineSettings(new EquipSettingParam(63874, EquipSettingParamPurposeEnum.All, null, "UnitCode1",
                    "Версия ПО", EquipSettingParamValueTypeEnum.List));
            param1.values.Add("0", "до 3.10 (не включая)");
            param1.values.Add("1", "с 3.10 и выше");

            var param3 = DefineSettings(new EquipSettingParam(63554, EquipSettingParamPurposeEnum.All, null, "UnitCode2",
                    "Единицы измерения тепловой энергии", EquipSettingParamValueTypeEnum.List));
            param3.values.Add("0", "Гкал");
            param3.values.Add("1", "МВт*ч");
            param3.values.Add("2", "ГДж");
            // Setting ids for Mode1..Mode4, indexed by system - 1. They must stay in step with the
            // Mode case labels in OnProcessEquipSettingResponses.
            var param10 = new int[4] { 63652, 63677, 63702, 63727 } ;

            for (int system = 1; system <= 4; ++system)
            {
                // Unlike the settings above, the per-system modes use the Equip purpose instead of
                // All.
                var param20 = DefineSettings(new EquipSettingParam(param10[system - 1], EquipSettingParamPurposeEnum.Equip, null, "Mode" + system,
                    "Схема измерения " + system, EquipSettingParamValueTypeEnum.List));

                param20.values.Add("0", "Расходомер V");
                param20.values.Add("1", "Расходомер M");
                param20.values.Add("2", "Магистраль");
                param20.values.Add("3", "Подача");
                param20.values.Add("4", "Обратка");
                param20.values.Add("5", "Тупиковая ГВС");
                param20.values.Add("6", "Подпитка НСО");
                param20.values.Add("7", "Подпитка источника");
                param20.values.Add("8", "Подача + Р");
                param20.values.Add("9", "Неизвестно");
                param20.values.Add("10", "Открытая");
                param20.values.Add("11", "ГВС с рециркуляцией");
                param20.values.Add("12", "Источник");
            }
        }
        /// <summary>
        /// Maps a version string to a version group: 0 if it contains "TEM-104", -1 if it is null,
        /// blank or anything else. OnCheckEquipSettings treats -1 as "no version".
        /// </summary>
        protected override int OnGetVersionGroup(string version)
        {
            if (StringHelper.IsNullOrWhiteSpace(version))
                return -1;
            if (version.Contains("TEM-104"))
                return 0;
            return -1;
        }

        /// <summary>
        /// Accepts bus addresses 1 to 99 inclusive; 0 and 100 are rejected, and the default of 1 is
        /// inside the range.
        /// </summary>
        public override bool ValidateBusAddress(int busAddress)
        {
            return (busAddress >= 1 && busAddress <= 99);
        }

        /// <summary>
        /// Starts from Ok and ORs in each problem it finds, so one result can report both NoVersion
        /// and NoSettings.
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings
            (EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            // проверка настроек оборудования
            var checkResult = EquipSettingsCheckResultEnum.Ok;

            // Uses the same version test as OnGetVersionGroup, so only strings containing
            // "TEM-104" count as a known version.
            if (this.OnGetVersionGroup(equipSettings.Version) == -1)
                checkResult |= EquipSettingsCheckResultEnum.NoVersion;

            // UnitCode1 stays unset when the software version could not be parsed, and that case
            // lands here as NoSettings.
            if (equipSettings["UnitCode1"] == null || equipSettings["UnitCode2"] == null)
                checkResult |= EquipSettingsCheckResultEnum.NoSettings;

            // All four per-system schemes must be present; a single missing mode is enough to
            // report NoSettings.
            if (equipSettings["Mode" + 1] == null ||
                equipSettings["Mode" + 2] == null ||
                equipSettings["Mode" + 3] == null ||
                equipSettings["Mode" + 4] == null)
                checkResult |= EquipSettingsCheckResultEnum.NoSettings;

            return checkResult;
        }


        /// <summary>
        /// Turns the device's software version text into the UnitCode1 code: "0" below 3.1, "1"
        /// from 3.1 upward. It returns false, leaving outVers empty, when the text has the wrong
        /// length or does not give a number.
        /// </summary>
        bool IsParseSoftwareVersion(string value, out string outVers)
        {
            outVers = "";
            // Only 5- or 6-character strings are considered; any other length is rejected before
            // parsing.
            if (value.Length != 5 && value.Length != 6)
                return false;

            // The regex removes every run of characters other than digits, '.' and '|', and the
            // remainder goes to StringToFloat. For example, "v3.12" becomes "3.12".
            var fValue = Regex.Replace(value, "[^0-9|\\.]+", "").StringToFloat();

            if (fValue.HasValue)
            {
                // The comparison is against 3.1f: a value parsed as 3.12 gives "1", and 3.05 gives
                // "0".
                if (fValue < 3.1f)
                    outVers = "0";
                else
                    outVers = "1";

                return true;
            }

            return false;
        }

        /// <summary>
        /// Fills the settings from the device's replies. The response's parameter id chooses the
        /// key, only the first returned value is used, and ids not listed are ignored.
        /// </summary>
        protected override void OnProcessEquipSettingResponses
            (EquipSettingProcessInfo esProcessInfo, List<ObvaTo.Data.Transport.RequestDef> responses)
        {
            // определяем версию по ответным запросам
            foreach (var response in responses)
            {
                // Every response is parsed before the switch, including those whose id has no
                // case.
                var resData = ResponseData.Parse(response);
                switch (response.ParamId)
                {
                    case 63873:
                        esProcessInfo.EquipSettingsInfo["Version"] = resData.Values[0]; 
                        break;
                    // The serial number goes into TempData rather than into a settings key, so
                    // OnCheckEquipSettings never checks it.
                    case 63557:
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = resData.Values[0];
                        break;
                    // The raw version text is converted to code "0" or "1". If parsing fails,
                    // UnitCode1 keeps whatever it held before.
                    case 63874:
                        string outVal;
                        if (IsParseSoftwareVersion(resData.Values[0], out outVal))
                            esProcessInfo.EquipSettingsInfo["UnitCode1"] = outVal;
                        break;
                    case 63554:

                        esProcessInfo.EquipSettingsInfo["UnitCode2"] = resData.Values[0];
                        break;
                    // Each Mode case id matches one entry of the param10 array in
                    // DefineEquipSettings, in system order 1 to 4.
                    case 63652:

                        esProcessInfo.EquipSettingsInfo["Mode" + 1] = resData.Values[0];
                        break;
                    case 63677:

                        esProcessInfo.EquipSettingsInfo["Mode" + 2] = resData.Values[0];
                        break;
                    case 63702:

                        esProcessInfo.EquipSettingsInfo["Mode" + 3] = resData.Values[0];
                        break;
                    case 63727:

                        esProcessInfo.EquipSettingsInfo["Mode" + 4] = resData.Values[0];
                        break;

                }
            }
        }
        /// <summary>
        /// Gives the hourly (63551), daily (63552) and monthly (63549) archives the same field
        /// layout. Any other table id adds no fields here.
        /// </summary>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            switch (args.Table.ParamId)
            {
                case 63549:
                case 63551:
                case 63552:
                    {
                        // The time field is added first, before any counter or measured value.
                        args.Fields.Add(new TableFieldInfo("Time", typeof(DateTime)));

                        // Cumulative counters (V, M, Q and the time counters) are registered
                        // through DefineMakeDelta, while instantaneous values further down are
                        // added as plain fields. The loops use i as the channel number in the
                        // second channel group.
                        for (int i = 1; i <= 4; i++)
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V" + i], "V" + i,
                            MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double),
                            TableIntegratorMaxValue.ZeroValue_Int32);

                        // массовый расход
                        for (int i = 1; i <= 4; i++)
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M" + i], "M" + i,
                            MeasureUnitTypeEnum.Ton, TableFieldDataType.Double),
                            TableIntegratorMaxValue.ZeroValue_Int32);

                        // теплопотребление
                        for (int i = 1; i <= 4; i++)
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Q" + i], "Q" + i,
                            MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Double),
                            TableIntegratorMaxValue.ZeroValue_Int32);

                        // Time counters carry two data types, UInt32 and Double, and are in
                        // seconds.
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tраб"], "Tраб",
                            MeasureUnitTypeEnum.Second, TableFieldDataType.UInt32, TableFieldDataType.Double),
                            TableIntegratorMaxValue.ZeroValue_Int32);


                        for (int i = 1; i <= 4; i++)
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tнараб" + i], "Tнараб" + i,
                            MeasureUnitTypeEnum.Second, TableFieldDataType.UInt32, TableFieldDataType.Double),
                            TableIntegratorMaxValue.ZeroValue_Int32);

                        for (int i = 1; i <= 4; i++)
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["TGmin" + i], "TGmin" + i,
                            MeasureUnitTypeEnum.Second, TableFieldDataType.UInt32, TableFieldDataType.Double),
                            TableIntegratorMaxValue.ZeroValue_Int32);

                        for (int i = 1; i <= 4; i++)
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["TGmax" + i], "TGmax" + i,
                            MeasureUnitTypeEnum.Second, TableFieldDataType.UInt32, TableFieldDataType.Double),
                            TableIntegratorMaxValue.ZeroValue_Int32);

                        for (int i = 1; i <= 4; i++)
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tdt" + i], "Tdt" + i,
                            MeasureUnitTypeEnum.Second, TableFieldDataType.UInt32, TableFieldDataType.Double),
                            TableIntegratorMaxValue.ZeroValue_Int32);

                        for (int i = 1; i <= 4; i++)
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tош" + i], "Tош" + i,
                            MeasureUnitTypeEnum.Second, TableFieldDataType.UInt32, TableFieldDataType.Double),
                            TableIntegratorMaxValue.ZeroValue_Int32);

                        // Each system's two status words are added through DefineEventPair as
                        // UInt16 fields, so their bits line up with the events defined in
                        // OnGetEquipEvents.
                        for (int i = 1; i <= 4; i++)
                        args.DefineEventPair(new TableFieldInfo(MeasureParams["Ошибки1_" + i], "Ошибки1_" + i, TableFieldDataType.UInt16));
                        for (int i = 1; i <= 4; i++)
                        args.DefineEventPair(new TableFieldInfo(MeasureParams["Ошибки2_" + i], "Ошибки2_" + i, TableFieldDataType.UInt16));

                        // Here i is the system number, so "t1_" + i is channel 1 of system i. Only
                        // channels 1 to 3 of each system get temperature and pressure fields.
                        for (int i = 1; i <= 4; i++)
                        {
                            // Raw values are divided by 100: a raw 6543 becomes 65.43 °C, and the
                            // pressures below convert the same way into MPa.
                            args.Fields.Add(new TableFieldInfo(MeasureParams["t1_" + i], "t1_" + i, MeasureUnitTypeEnum.Celsius,
                                new ConvertInfo(ConvertTypeEnum.Divide, 100.0), TableFieldDataType.Double));
                            args.Fields.Add(new TableFieldInfo(MeasureParams["t2_" + i], "t2_" + i, MeasureUnitTypeEnum.Celsius,
                                new ConvertInfo(ConvertTypeEnum.Divide, 100.0), TableFieldDataType.Double));
                            args.Fields.Add(new TableFieldInfo(MeasureParams["t3_" + i], "t3_" + i, MeasureUnitTypeEnum.Celsius,
                                new ConvertInfo(ConvertTypeEnum.Divide, 100.0), TableFieldDataType.Double));
                        }

                        for (int i = 1; i <= 4; i++)
                        {
                            args.Fields.Add(new TableFieldInfo(MeasureParams["P1_" + i], "P1_" + i, MeasureUnitTypeEnum.MegaPascal,
                                new ConvertInfo(ConvertTypeEnum.Divide, 100.0), TableFieldDataType.Double));
                            args.Fields.Add(new TableFieldInfo(MeasureParams["P2_" + i], "P2_" + i, MeasureUnitTypeEnum.MegaPascal,
                                new ConvertInfo(ConvertTypeEnum.Divide, 100.0), TableFieldDataType.Double));
                            args.Fields.Add(new TableFieldInfo(MeasureParams["P3_" + i], "P3_" + i, MeasureUnitTypeEnum.MegaPascal,
                                new ConvertInfo(ConvertTypeEnum.Divide, 100.0), TableFieldDataType.Double));
                        }

                        // These are the "Gv" parameters of the second channel group, the ones
                        // defined without an id, stored in m³/h.
                        for (int i = 1; i <= 4; i++)
                        {
                            args.Fields.Add(new TableFieldInfo(MeasureParams["Gv" + i], "Gv" + i, MeasureUnitTypeEnum.MeterCubicHour, TableFieldDataType.Double));
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Gives StartNextInterval for every table, whatever its archive type.
        /// </summary>
        protected override TableRowTimeTypeEnum OnGetTableRowTimeType(TableInfo tableInfo)
        {
            return TableRowTimeTypeEnum.StartNextInterval;
        }

        /// <summary>
        /// Fills one status-word event group. Each bit number becomes a named event, and most
        /// events are linked to a common event type and to channels of the system encoded in the
        /// group name.
        /// </summary>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            if (args.EquipEventGroup.Name.Contains("Ошибки1_"))
            {
                // "Ошибки1_" is 8 characters long, so removing the first 8 leaves the system
                // number: "Ошибки1_3" gives 3. This needs the names built in the constructor.
                int sysNumber = Int32.Parse(args.EquipEventGroup.Name.Remove(0, 8));

                // First throws if no system or channel with that number exists, so this depends on
                // the constructor having built systems 1 to 4 with channels 1 to 4 each.
                var system = MeasureSystems.First(it => it.Number == sysNumber);
                var channel1 = system.Channels.First(it => it.Number == 1);
                var channel2 = system.Channels.First(it => it.Number == 2);
                var channel3 = system.Channels.First(it => it.Number == 3);
                var channel4 = system.Channels.First(it => it.Number == 4);

                args.DefineEquipEvent(0, "G1 < min").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, channel1);
                args.DefineEquipEvent(1, "G2 < min").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, channel2);
                args.DefineEquipEvent(2, "G3 < min").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, channel3);

                args.DefineEquipEvent(3, "G1 > max").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, channel1);
                args.DefineEquipEvent(4, "G2 > max ").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, channel2);
                args.DefineEquipEvent(5, "G3 > max").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, channel3);

                // The dt1 bit is linked to two channels at once, channel 1 and channel 2 of the
                // same system.
                args.DefineEquipEvent(6, "dt1 < min").DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_DifferenceOfTemperatures_Lo, channel1,channel2);
                args.DefineEquipEvent(7, "dt2 < min").DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_DifferenceOfTemperatures_Lo);



            }
            else if (args.EquipEventGroup.Name.Contains("Ошибки2_"))
            {
                // Same name parsing as the first group: removing the 8 characters of "Ошибки2_"
                // leaves the system number.
                int sysNumber = Int32.Parse(args.EquipEventGroup.Name.Remove(0, 8));

                var system = MeasureSystems.First(it => it.Number == sysNumber);
                var channel1 = system.Channels.First(it => it.Number == 1);
                var channel2 = system.Channels.First(it => it.Number == 2);
                var channel3 = system.Channels.First(it => it.Number == 3);
                // Bits 0 to 8 are grouped in threes: flow sensor, then temperature sensor, then
                // pressure sensor, each for channels 1, 2 and 3 in that order.
                args.DefineEquipEvent(0, "Тех. неиспр канала расхода 1").DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, channel1);
                args.DefineEquipEvent(1, "Тех. неиспр канала расхода 2").DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, channel2);
                args.DefineEquipEvent(2, "Тех. неиспр канала расхода 3").DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, channel3);

                args.DefineEquipEvent(3, "Тех. неиспр канала температуры 1").DefineMeaning(CommonEventTypeEnum.Failure_TemperatureSensor, channel1);
                args.DefineEquipEvent(4, "Тех. неиспр канала температуры 2").DefineMeaning(CommonEventTypeEnum.Failure_TemperatureSensor, channel2);
                args.DefineEquipEvent(5, "Тех. неиспр канала температуры 3").DefineMeaning(CommonEventTypeEnum.Failure_TemperatureSensor, channel3);

                args.DefineEquipEvent(6, "Тех. неиспр канала давления 1").DefineMeaning(CommonEventTypeEnum.Failure_PressureSensor, channel1);
                args.DefineEquipEvent(7, "Тех. неиспр канала давления 2").DefineMeaning(CommonEventTypeEnum.Failure_PressureSensor, channel2);
                args.DefineEquipEvent(8, "Тех. неиспр канала давления 3").DefineMeaning(CommonEventTypeEnum.Failure_PressureSensor, channel3);

                // The reverse-flow bits only get a name and are not linked to any common event
                // type or channel.
                args.DefineEquipEvent(9, "Реверс в первом канале");
                args.DefineEquipEvent(10, "Реверс во втором канале");

                // Bit 15 is defined after the gap, so bits 11 to 14 have no event in this group.
                args.DefineEquipEvent(15, "Выключение питания ").DefineMeaning(CommonEventTypeEnum.Shutdown_Equip);
            }

            
        }
    }
}
