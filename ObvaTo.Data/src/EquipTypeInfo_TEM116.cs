/*
 * Describes one kind of metering device to the framework: the constructor registers connection
 * groups, settings, six systems, seven channels, their parameters, status-word event groups and
 * three time-keyed archive tables, all through base-class Define calls. Device replies come back
 * through OnProcessEquipSettingResponses, which copies each value into a named setting slot.
 * OnCheckEquipSettings then flags slots that are missing or out of range. When an archive table is
 * built, OnDefineTable maps each parameter to a byte offset in the device record, and
 * OnGetEquipEvents names the eight bits of each status byte. Parameters, settings and tables are
 * looked up by string or id, so the names built in the constructor and in DefineEquipSettings must
 * match those used later.
 */
using System;
using System.Collections.Generic;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    /// <summary>
    /// ТЭМ-116
    /// </summary>
    public sealed class EquipTypeInfo_TEM116 : EquipTypeInfo
    {
        /// <summary>
        /// Runs every registration step once. Later steps look up earlier ones by key, as with
        /// MeasureParams["error" + i] and Tables[118502], so the order of the blocks below matters.
        /// </summary>
        internal EquipTypeInfo_TEM116(EquipTypeInfoSettings settings)
            : base(settings, EquipTypeCategoryEnum.Custom)
        {
            // Both capability flags are OR-ed together, so the type declares parameter reading and
            // archive reading at once.
            Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;
            // The default of 1 is the lowest address ValidateBusAddress accepts, which allows 1 to
            // 99.
            DefaultBusAddress = 1;
            // Nineteen connection groups are enabled here, each with ConnectionTypeCaseEnum.All,
            // so none is limited to a subset of cases.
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
            // Settings are registered before any measure parameter. DefineEquipSettings also
            // registers id 118715, the same id the ContractDay parameter below uses.
            DefineEquipSettings();
            // The five scheme system types are OR-ed as flags, so any of them may appear in a
            // scheme for this device.
            SchemeSystemType = SchemeSystemTypeEnum.SO | SchemeSystemTypeEnum.GVS
                                                       | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.Refill
                                                       | SchemeSystemTypeEnum.STV;

            // Each array holds device parameter ids indexed by system or channel number minus one,
            // because the loops read entry i - 1 for number i. The six-entry arrays serve numbers
            // 1 to 6, and the seven-entry temperature array also covers channel 7.
            int[] pV = { 118625, 118626, 118627, 118628, 118629, 118630 }; // Объем
            int[] pM = { 118631, 118632, 118633, 118634, 118635, 118636 }; // Масса
            int[] pQ = { 118637, 118638, 118639, 118640, 118641, 118642 }; // Теплопотребление    
            int[] pHour = { 118645, 118646, 118647, 118648, 118649, 118650 }; // Наработка часов, Показывает сколько часов отработали в рабочем состоянии
            int[] pGmin = { 118651, 118652, 118653, 118654, 118655, 118656 }; // Время расхода ниже минимального, Показывает сколько часов расход был ниже минимального
            int[] pGmax = { 118657, 118658, 118659, 118660, 118661, 118662 }; // Время расхода выше максимального, Показывает сколько часов расход был выше максимального
            int[] pDt = { 118663, 118664, 118665, 118666, 118667, 118668 };   // Время отказа по судницам, Показывает сколько часов сохраняется ошибка разницы температур
            int[] pE = { 118669, 118670, 118671, 118672, 118673, 118674 };    // Время отказа, Показывает сколько часов отработали с ошибкой (бит ошибки)
            int[] pmt = { 118581, 118582, 118583, 118584, 118585, 118586, 118587 }; // Температура
            int[] pm = { 118588, 118589, 118590, 118591, 118592, 118593, 118594 }; // Давление в прямом трубопроводе
            int[] pGv = { 118595, 118596, 118597, 118598, 118599, 118600 };        // Расход объемный, объем/час
            int[] pGm = { 118601, 118602, 118603, 118604, 118605, 118606 };        // Расход массовый, масса/час
            int[] pTпр = { 118682, 118683, 118684, 118685, 118686, 118687 };       // Время работы в режиме пустого трубопровода
            int[] pTр = { 118694, 118695, 118696, 118697, 118698, 118699 };        // Время работы в режиме реверса
            int[] pGvM = { 118703, 118704, 118705, 118706, 118707, 118708 };       // Расчетный максимальный расход
            int[] pQ_err = { 118718, 118719, 118720, 118721, 118722, 118723 };     // Количество тепла за время с ошибками   

            // Device-wide parameters, not tied to any system or channel. Time carries the common
            // DateTime meaning.
            DefineMeasureParam(new MeasureParam("Time", 118675/*Дата и время*/, CommonParamEnum.DateTime));

            // Uses 118715, the id under which DefineEquipSettings registers ReportingDay and which
            // OnProcessEquipSettingResponses reads back.
            DefineMeasureParam(new MeasureParam("ContractDay", 118715 /*Отчетный день*/, CommonParamEnum.ContractDay));
            // Общие параметры сумма подач
            DefineMeasureParam(new MeasureParam("Qall", 118643/*Теплопотребление общее, Гкал*/));
            // Tраб gets a group rather than a single common meaning and is flagged with
            // SetIsNoDefault. The per-system Tнараб parameters share the same TimeWork group.
            DefineMeasureParam(new MeasureParam("Tраб", 118644/*Наработка общая*/, CommonParamGroupEnum.TimeWork).SetIsNoDefault());
            DefineMeasureParam(new MeasureParam("Tпростоя", 118717/*Время общего простоя*/, CommonParamEnum.TimeIdle));

            // Defines systems ТС1 to ТС6, each with the same ten parameters named with its number
            // as a suffix. For example, system 3 gets Q3 with id pQ[2] = 118639 and Q_err3 with id
            // pQ_err[2] = 118720.
            for (int i = 1; i <= 6; i++)
            {
                var system = new MeasureSystem(i, "ТС" + i);
                DefineMeasureSystem(system);
                DefineMeasureParam(new MeasureParam(system, "Q" + i, pQ[i - 1], CommonParamGroupEnum.ThermalEnergyConsumed));
                DefineMeasureParam(new MeasureParam(system, "Q_err" + i, pQ_err[i - 1], CommonParamGroupEnum.ThermalEnergyAtGLessGminAndGMoreGmax));
                DefineMeasureParam(new MeasureParam(system, "Tнараб" + i, pHour[i - 1], CommonParamGroupEnum.TimeWork));
                DefineMeasureParam(new MeasureParam(system, "TGmin" + i, pGmin[i - 1], CommonParamGroupEnum.TimeGLessGmin));
                DefineMeasureParam(new MeasureParam(system, "TGmax" + i, pGmax[i - 1], CommonParamGroupEnum.TimeGMoreGmax));
                DefineMeasureParam(new MeasureParam(system, "TошПусТр" + i, pTпр[i - 1]));
                DefineMeasureParam(new MeasureParam(system, "TошРев" + i, pTр[i - 1]));
                DefineMeasureParam(new MeasureParam(system, "Tdt" + i, pDt[i - 1], CommonParamGroupEnum.TimeDeltaTMoreDifferenceTemperatures));
                DefineMeasureParam(new MeasureParam(system, "Tош" + i, pE[i - 1],
                    CommonParamGroupEnum.TimeIdleFailure));
                // The status word has no device id of its own. OnDefineTable binds it to a
                // one-byte record field through DefineEventPair, and the event group created
                // further down names its bits.
                DefineMeasureParam(new MeasureParam(system, "error" + i, CommonParamEnum.StatusWord));
            }

            // Можно объявить группу, которая допускает любые канала.
            MeasureChannelGroup mcg = new MeasureChannelGroup(1, MeasureChannelGroupFlagsEnum.AllowDifferentChannels);

            // All seven channels below are created in this one group, so the group must be defined
            // before the channel loop.
            DefineMeasureChannelGroup(mcg);

            // Channels 1 to 7 may each be assigned any of the eight listed scheme channel types.
            // The display name is built from the number, e.g. "Канал 4".
            for (int i = 1; i <= 7; i++)
            {
                var mc = new MeasureChannel(mcg, i, string.Format("Канал {0}", i), SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, 
                    SchemeChannelTypeEnum.SO_out_rev, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out,
                    SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV, SchemeChannelTypeEnum.Refill);
                DefineMeasureChannel(mc);

                // Only channels 1 to 6 carry volume, mass, flow, maximum flow and pressure.
                // Channel 7 has just a temperature, which matches the archive record: seven
                // temperatures but six of everything else.
                if (i <= 6)
                {
                    DefineMeasureParam(new MeasureParam(mc, "V" + i, pV[i - 1]/*Объем*/, CommonParamEnum.Volume));
                    DefineMeasureParam(new MeasureParam(mc, "M" + i, pM[i - 1]/*Масса*/, CommonParamEnum.Weight));
                    DefineMeasureParam(new MeasureParam(mc, "Gv" + i, pGv[i - 1]/*Расход объемный, объем/час*/,
                        CommonParamEnum.ExpenseVolume));
                    DefineMeasureParam(new MeasureParam(mc, "Gm" + i, pGm[i - 1]/*Расход массовый, масса/час*/,
                        CommonParamEnum.ExpenseWeight));
                    DefineMeasureParam(new MeasureParam(mc, "GvMax" + i, pGvM[i - 1],
                        CommonParamEnum.ExpenseVolumeMax));

                    DefineMeasureParam(new MeasureParam(mc, "mp" + i, pm[i - 1]/*Давление в прямом трубопроводе*/, 
                        CommonParamEnum.Pressure));
                }

                // Defined for all seven channels. For example, channel 7 gets mt7 with id pmt[6] =
                // 118587.
                DefineMeasureParam(new MeasureParam(mc, "mt" + i, pmt[i - 1]/*Температура*/, CommonParamEnum.Temperature));
            }

            // Must follow the system loop, because MeasureParams["error" + i] exists only once
            // error1 to error6 are defined. Each group takes the same name as its parameter, and
            // OnGetEquipEvents matches groups on the substring "error".
            for (int i = 1; i <= 6; i++)
            {
                DefineEquipEventGroup(MeasureParams["error" + i],
                    new EquipEventGroup("error" + i, BitNumberStyleEnum.BitNumber));
            }

            // The hourly table keeps 1440 rows, the day table 366 and the month table 36.
            DefineTable(new TableInfo(118502/*Часы*/, TableKeyTypeEnum.Time, true,
                ArchiveTypeEnum.Hour, 24 /*часа*/*60 /*суток*/));
            // The day and month tables receive the hourly table as a second argument, so the
            // hourly table must be defined first for the Tables[118502] lookup.
            DefineTable(new TableInfo(118503/*Сутки*/, TableKeyTypeEnum.Time, true,
                ArchiveTypeEnum.Day, 366 /*дни*/), Tables[118502]);
            DefineTable(new TableInfo(118504/*Месяцы*/, TableKeyTypeEnum.Time, true,
                ArchiveTypeEnum.Month, 36 /*месяцы*/), Tables[118502]);
        }

        /// <summary>
        /// Registers device settings. Each DefineSettings call returns the new parameter, reused
        /// through p to add list values or set ReadOnly and DefaultValue. The keys given here are
        /// the ones OnProcessEquipSettingResponses writes and OnCheckEquipSettings reads, so
        /// renaming one means changing all three places.
        /// </summary>
        private void DefineEquipSettings()
        {
            EquipSettingParam p;

            p = DefineSettings(new EquipSettingParam(118501, EquipSettingParamPurposeEnum.All, null, "Version",
                "Версия прибора", EquipSettingParamValueTypeEnum.List));
            // The version list has a single entry, and its key is the substring OnGetVersionGroup
            // looks for. A version string without it yields group -1, which OnCheckEquipSettings
            // reports as NoVersion.
            p.values.Add("TEM-116", "ТЭМ-116");

            // No explicit value type is given. When read from the device, the serial number goes
            // to TempData rather than to this setting.
            p = DefineSettings(new EquipSettingParam(118579, EquipSettingParamPurposeEnum.All, null, "SerialNumber",
                "Заводской номер прибора"));

            p = DefineSettings(new EquipSettingParam(118500, EquipSettingParamPurposeEnum.All, null, "SoftwareVersion",
                "Версия программного обеспечения", EquipSettingParamValueTypeEnum.String));
            // Marked read-only, yet OnCheckEquipSettings still adds NoSettings when it is absent.
            p.ReadOnly = true;
            p = DefineSettings(new EquipSettingParam(118715, EquipSettingParamPurposeEnum.All, null, "ReportingDay",
                "Отчетный день", EquipSettingParamValueTypeEnum.String));
            // The default "0" is also what OnProcessEquipSettingResponses stores when the device
            // reports a day outside 1 to 28.
            p.DefaultValue = "0";

            // Ids 118506 to 118511 must match the Mode cases in OnProcessEquipSettingResponses,
            // which map each id back to Mode1 to Mode6.
            int[] pMode = { 118506, 118507, 118508, 118509, 118510, 118511 };

            // Each of the six mode settings gets the same eleven-item list keyed "-1" through "9".
            // Both "-1" and "3" carry the same unknown label.
            for (int i = 1; i <= pMode.Length; i++)
            {
                p = DefineSettings(new EquipSettingParam(pMode[i - 1], EquipSettingParamPurposeEnum.Equip, null,
                    "Mode" + i, "Схема измерения " + i,
                    EquipSettingParamValueTypeEnum.List));
                p.values.Add("-1", "Неизвестно");
                p.values.Add("0", "Подача");
                p.values.Add("1", "Обратка");
                p.values.Add("2", "Подача + Расходомер");
                p.values.Add("3", "Неизвестно");
                p.values.Add("4", "Двухпоточник (Открытая система)");
                p.values.Add("5", "Расходомер");
                p.values.Add("6", "Магистраль");
                p.values.Add("7", "ГВС с циркуляцией");
                p.values.Add("8", "Тупиковая ГВС");
                p.values.Add("9", "Температура");
            }

            // Ids 118619 to 118624 likewise match the CoefficientOfReduction cases in the response
            // handler, in the same order.
            int[] pCor = { 118619, 118620, 118621, 118622, 118623, 118624 };

            for (int i = 1; i <= 6; i++)
            {
                p = DefineSettings(new EquipSettingParam(pCor[i - 1], EquipSettingParamPurposeEnum.Equip, null,
                    "CoefficientOfReduction" + i, "Коэффициент приведения " + i, EquipSettingParamValueTypeEnum.String));
                p.ReadOnly = true;
            }
        }

        /// <summary>
        /// Returns 0 when the version text contains the single key of the "Version" list. It
        /// returns -1 for null, whitespace or any other text, and OnCheckEquipSettings treats -1 as
        /// a missing version.
        /// </summary>
        protected override int OnGetVersionGroup(string version)
        {
            if (StringHelper.IsNullOrWhiteSpace(version))
                return -1;
            if (version.Contains("TEM-116"))
                return 0;
            return -1;
        }

        /// <summary> Проверить сетевой номер прибора (вызывается при создании нового прибора). </summary>
        /// <param name="busAddress">Сетевой номер прибора.</param>
        /// <returns>True если прибор может иметь указанный сетевой номер.</returns>
        public override bool ValidateBusAddress(int busAddress)
        {
            // Inclusive range check: 1 and 99 pass, while 0 and 100 fail.
            return (1 <= busAddress && busAddress <= 99);
        }

        /// <summary>
        /// Collects problems as OR-ed flags starting from Ok, so one call can report NoVersion and
        /// NoSettings together. A missing SoftwareVersion, Mode1 to Mode6 or
        /// CoefficientOfReduction1 to CoefficientOfReduction6 each adds NoSettings, and repeats
        /// change nothing.
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(
            EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            var r = EquipSettingsCheckResultEnum.Ok;
            if (OnGetVersionGroup(equipSettings.Version) == -1)
                r |= EquipSettingsCheckResultEnum.NoVersion;
            if (equipSettings["SoftwareVersion"] == null)
                r |= EquipSettingsCheckResultEnum.NoSettings;
            var s = equipSettings["ReportingDay"];
            int n;
            // ReportingDay adds NoSettings if the helper treats it as null or default, if it does
            // not parse as an integer, or if it lies outside 0 to 28. For example, "29" and "abc"
            // fail, while "15" passes the parse and range tests.
            if (VspCommonHelper.IsNullOrDefaultValue(s) || !int.TryParse(s, out n) || n < 0 || n > 28)
                r |= EquipSettingsCheckResultEnum.NoSettings;
            for (int i = 1; i <= 6; i++)
            {
                if (equipSettings["Mode" + i] == null)
                    r |= EquipSettingsCheckResultEnum.NoSettings;
            }

            for (int i = 1; i <= 6; i++)
            {
                if (equipSettings["CoefficientOfReduction" + i] == null)
                    r |= EquipSettingsCheckResultEnum.NoSettings;
            }

            return r;
        }

        /// <summary>
        /// Copies each device reply into the settings according to its ParamId. Only the first
        /// parsed value is used, and replies with any other id fall through the switch untouched.
        /// Apart from the serial number, every case writes a key registered in DefineEquipSettings.
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            foreach (var response in responses)
            {
                // Parsing happens before the switch, so replies with unlisted ids are parsed too.
                ResponseData rd = ResponseData.Parse(response);
                switch (response.ParamId)
                {
                    case 118501/*Версия*/:
                        esProcessInfo.EquipSettingsInfo["Version"] = rd.Values[0];
                        break;
                    case 118579/*заводской номер*/:
                        // Stored in TempData, not a setting slot, so OnCheckEquipSettings never
                        // sees the serial number.
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = rd.Values[0];
                        break;
                    case 118500/*Версия программного обеспечения*/:
                        esProcessInfo.EquipSettingsInfo["SoftwareVersion"] = rd.Values[0];
                        break;
                    case 118715/*ReportingDay*/:
                        // Only 1 to 28 is kept as reported; anything else becomes "0", including
                        // 0, negatives and unparsable text. For example, "5" is stored as "5", and
                        // "31" is stored as "0".
                        if (int.TryParse(rd.Values[0], out var value) && 1/*Значение корректно*/<= value && value<= 28)
                            esProcessInfo.EquipSettingsInfo["ReportingDay"]
                                = rd.Values[0];
                        else
                            esProcessInfo.EquipSettingsInfo["ReportingDay"] = "0"/* Unknow*/;
                        break;
                    // Ids 118506 to 118511 map to Mode1 to Mode6, since "Mode" + 1 concatenates to
                    // "Mode1".
                    case 118506/*Режим работы ТС1*/:
                        esProcessInfo.EquipSettingsInfo["Mode" + 1] = rd.Values[0];
                        break;
                    case 118507/*Режим работы ТС2*/:
                        esProcessInfo.EquipSettingsInfo["Mode" + 2] = rd.Values[0];
                        break;
                    case 118508/*Режим работы ТС3*/:
                        esProcessInfo.EquipSettingsInfo["Mode" + 3] = rd.Values[0];
                        break;
                    case 118509/*Режим работы ТС4*/:
                        esProcessInfo.EquipSettingsInfo["Mode" + 4] = rd.Values[0];
                        break;
                    case 118510/*Режим работы ТС5*/:
                        esProcessInfo.EquipSettingsInfo["Mode" + 5] = rd.Values[0];
                        break;
                    case 118511/*Режим работы ТС6*/:
                        esProcessInfo.EquipSettingsInfo["Mode" + 6] = rd.Values[0];
                        break;
                    // Ids 118619 to 118624 map in the same way to CoefficientOfReduction1 to
                    // CoefficientOfReduction6.
                    case 118619/*Коэффициент приведения ТС1*/:
                        esProcessInfo.EquipSettingsInfo["CoefficientOfReduction" + 1] = rd.Values[0];
                        break;
                    case 118620/*Коэффициент приведения ТС2*/:
                        esProcessInfo.EquipSettingsInfo["CoefficientOfReduction" + 2] = rd.Values[0];
                        break;
                    case 118621/*Коэффициент приведения ТС3*/:
                        esProcessInfo.EquipSettingsInfo["CoefficientOfReduction" + 3] = rd.Values[0];
                        break;
                    case 118622/*Коэффициент приведения ТС4*/:
                        esProcessInfo.EquipSettingsInfo["CoefficientOfReduction" + 4] = rd.Values[0];
                        break;
                    case 118623/*Коэффициент приведения ТС5*/:
                        esProcessInfo.EquipSettingsInfo["CoefficientOfReduction" + 5] = rd.Values[0];
                        break;
                    case 118624/*Коэффициент приведения ТС6*/:
                        esProcessInfo.EquipSettingsInfo["CoefficientOfReduction" + 6] = rd.Values[0];
                        break;
                }
            }
        }

        /// <summary>
        /// Returns the SoftwareVersion setting exactly as the response handler stored it, with no
        /// parsing.
        /// </summary>
        public override string OnGetSoftwareVersion(EquipSettingsInfo equipSettingsInfo)
        {
            return equipSettingsInfo["SoftwareVersion"];
        }

        /// <summary>
        /// Builds one field layout shared by the hourly, daily and monthly tables; other table ids
        /// get no fields. Each RealDeviceDataType gives the device type, a size argument and a byte
        /// offset, and the double fields also pass a second offset. Volumes, masses, heat and time
        /// counts go through DefineMakeDelta with a zero value, while the remaining fields are
        /// added directly to args.Fields.
        /// </summary>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            switch (args.Table.ParamId)
            {
                case 118502: // Часы
                case 118503: // Сутки
                case 118504: // Месяцы
                    // Time is read as a 4-byte unsigned integer at offset 0 and exposed as
                    // DateTime.
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)),
                        new RealDeviceDataType(typeof(uint), 4, 0, null)));
                    for (int i = 1; i <= 6; i++)
                    {
                        // V1 to V6 use offsets 4, 8, ... 24, each with a second offset 24 further
                        // on. For V2 that gives (2 - 1) * 4 + 4 = 8 and 8 + 24 = 32.
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V" + i], "V" + i,
                                MeasureUnitTypeEnum.MeterCubic,
                                TableFieldDataType.Double,
                                new RealDeviceDataType(typeof(double), 8, (i - 1) * 4 + 4, (i - 1) * 4 + 4 + 24)),
                            ZeroValue_Int32);
                    }

                    for (int i = 1; i <= 6; i++)
                    {
                        // M1 to M6 use offsets 52 to 72, with second offsets 76 to 96.
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M" + i], "M" + i,
                            MeasureUnitTypeEnum.Ton,
                            TableFieldDataType.Double,
                            new RealDeviceDataType(typeof(double), 8, (i - 1) * 4 + 52, (i - 1) * 4 + 52 + 24)),
                            ZeroValue_Int32);
                    }

                    for (int i = 1; i <= 6; i++)
                    {
                        // Q1 to Q6 use offsets 100 to 120, with second offsets 124 to 144.
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Q" + i], "Q" + i, MeasureUnitTypeEnum.GigaCalorie,
                                TableFieldDataType.Double,
                                new RealDeviceDataType(typeof(double), 8, (i - 1) * 4 + 100, (i - 1) * 4 + 100 + 24)),
                            ZeroValue_Int32);
                    }

                    // Qall uses offsets 148 and 152, which are 4 apart rather than 24.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qall"], "Qall", MeasureUnitTypeEnum.GigaCalorie,
                            TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 148, 148 + 4)),
                        ZeroValue_Int32);

                    // Each time count is read as a 4-byte unsigned integer in seconds. It is given
                    // both a UInt32 and a Double field type and paired with the UInt32 zero value
                    // instead of ZeroValue_Int32.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tраб"],
                            "Tраб", MeasureUnitTypeEnum.Second,
                            TableFieldDataType.UInt32, TableFieldDataType.Double,
                            new RealDeviceDataType(typeof(uint), 4, 156, null)),
                        TableIntegratorMaxValue.ZeroValue_UInt32);

                    // Tнараб1 to Tнараб6 sit at 160 to 180, right after Tраб at 156. Each
                    // following block of six starts 24 bytes later: TGmin at 184, TGmax at 208,
                    // Tdt at 232 and Tош at 256.
                    for (int i = 1; i <= 6; i++)
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tнараб" + i],
                                "Tнараб" + i, MeasureUnitTypeEnum.Second,
                                TableFieldDataType.UInt32, TableFieldDataType.Double,
                                new RealDeviceDataType(typeof(uint), 4, (i - 1) * 4 + 160, null)),
                            TableIntegratorMaxValue.ZeroValue_UInt32);

                    for (int i = 1; i <= 6; i++)
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["TGmin" + i],
                                "TGmin" + i, MeasureUnitTypeEnum.Second,
                                TableFieldDataType.UInt32, TableFieldDataType.Double,
                                new RealDeviceDataType(typeof(uint), 4, (i - 1) * 4 + 184, null)),
                            TableIntegratorMaxValue.ZeroValue_UInt32);

                    for (int i = 1; i <= 6; i++)
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["TGmax" + i],
                                "TGmax" + i, MeasureUnitTypeEnum.Second,
                                TableFieldDataType.UInt32, TableFieldDataType.Double,
                                new RealDeviceDataType(typeof(uint), 4, (i - 1) * 4 + 208, null)),
                            TableIntegratorMaxValue.ZeroValue_UInt32);

                    for (int i = 1; i <= 6; i++)
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tdt" + i],
                                "Tdt" + i, MeasureUnitTypeEnum.Second,
                                TableFieldDataType.UInt32, TableFieldDataType.Double,
                                new RealDeviceDataType(typeof(uint), 4, (i - 1) * 4 + 232, null)),
                            TableIntegratorMaxValue.ZeroValue_UInt32);

                    for (int i = 1; i <= 6; i++)
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tош" + i],
                                "Tош" + i, MeasureUnitTypeEnum.Second,
                                TableFieldDataType.UInt32, TableFieldDataType.Double,
                                new RealDeviceDataType(typeof(uint), 4, (i - 1) * 4 + 256, null)),
                            TableIntegratorMaxValue.ZeroValue_UInt32);

                    // Six one-byte Comma fields at 280 to 285 are not tied to any measure
                    // parameter.
                    for (int i = 1; i <= 6; i++)
                        args.Fields.Add(new TableFieldInfo("Comma" + i, TableFieldDataType.Byte,
                            new RealDeviceDataType(typeof(byte), 1, (i - 1) + 280, null)));

                    // Seven float temperatures at 286 to 310 are followed by six pressures at 314
                    // to 334 and six mass flows at 338 to 358.
                    for (int i = 1; i <= 7; i++)
                        args.Fields.Add(new TableFieldInfo(MeasureParams["mt" + i], "mt" + i,
                            MeasureUnitTypeEnum.Celsius,
                            TableFieldDataType.Double,
                            new RealDeviceDataType(typeof(float),
                                4, (i - 1) * 4 + 286, null)));

                    for (int i = 1; i <= 6; i++)
                        args.Fields.Add(new TableFieldInfo(MeasureParams["mp" + i], "mp" + i,
                            MeasureUnitTypeEnum.MegaPascal,
                            TableFieldDataType.Double,
                            new RealDeviceDataType(typeof(float),
                                4, (i - 1) * 4 + 314, null)));

                    for (int i = 1; i <= 6; i++)
                        args.Fields.Add(new TableFieldInfo(MeasureParams["Gm" + i], "Gm" + i,
                            MeasureUnitTypeEnum.TonPerHour,
                            TableFieldDataType.Double,
                            new RealDeviceDataType(typeof(float),
                                4, (i - 1) * 4 + 338, null)));

                    // The status bytes sit at 346 + 16 = 362 through 367. DefineEventPair links
                    // each byte to its error parameter, whose event group gets its bit names from
                    // OnGetEquipEvents.
                    for (int i = 1; i <= 6; i++)
                        args.DefineEventPair(new TableFieldInfo(MeasureParams["error" + i],
                            "error" + i, TableFieldDataType.Byte,
                            new RealDeviceDataType(typeof(byte),
                                1, (i - 1) + (346 + 16), null)));

                    // Q_err1 to Q_err6 use offsets 383 to 403, with second offsets 407 to 427.
                    for (int i = 1; i <= 6; i++)
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Q_err" + i], "Q_err" + i,
                                MeasureUnitTypeEnum.GigaCalorie,
                                TableFieldDataType.Double,
                                new RealDeviceDataType(typeof(double), 8, (i - 1) * 4 + 383, (i - 1) * 4 + 383 + 24)),
                            ZeroValue_Int32);

                    // Tпростоя sits at 431, followed by TошПусТр1 to TошПусТр6 at 435 to 455 and
                    // TошРев1 to TошРев6 at 459 to 479.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tпростоя"], "Tпростоя",
                            MeasureUnitTypeEnum.Second,
                            TableFieldDataType.UInt32, TableFieldDataType.Double,
                            new RealDeviceDataType(typeof(uint), 4, 431, null)),
                        TableIntegratorMaxValue.ZeroValue_UInt32);

                    for (int i = 1; i <= 6; i++)
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["TошПусТр" + i],
                                "TошПусТр" + i, MeasureUnitTypeEnum.Second,
                                TableFieldDataType.UInt32, TableFieldDataType.Double,
                                new RealDeviceDataType(typeof(uint), 4, (i - 1) * 4 + 435, null)),
                            TableIntegratorMaxValue.ZeroValue_UInt32);

                    for (int i = 1; i <= 6; i++)
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["TошРев" + i],
                                "TошРев" + i, MeasureUnitTypeEnum.Second,
                                TableFieldDataType.UInt32, TableFieldDataType.Double,
                                new RealDeviceDataType(typeof(uint), 4, (i - 1) * 4 + 459, null)),
                            TableIntegratorMaxValue.ZeroValue_UInt32);

                    // Maximum flow floats at 483 to 503 end the layout.
                    for (int i = 1; i <= 6; i++)
                        args.Fields.Add(new TableFieldInfo(MeasureParams["GvMax" + i], "GvMax" + i,
                            MeasureUnitTypeEnum.MeterCubicHour,
                            TableFieldDataType.Double,
                            new RealDeviceDataType(typeof(float),
                                4, (i - 1) * 4 + 483, null)));
                    break;
            }
        }


        /// <summary>
        /// Every table gets StartNextInterval, whatever tableInfo is passed.
        /// </summary>
        protected override TableRowTimeTypeEnum OnGetTableRowTimeType(TableInfo tableInfo)
        {
            return TableRowTimeTypeEnum.StartNextInterval;
        }

        /// <summary>
        /// Defines bits 0 to 7 for any group whose name contains "error", which covers error1 to
        /// error6. The eight bits fill the one-byte status field. Groups without that substring get
        /// no events from this method.
        /// </summary>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            if (args.EquipEventGroup.Name.Contains("error"))
            {
                // Bits 0 and 1 both mean low volume flow, and bits 2 and 3 both mean high flow.
                // For example, a status byte of 33 has bits 0 and 5 set, which reports G1 below
                // minimum plus a temperature channel fault.
                args.DefineEquipEvent(0, "G1 < min").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo);
                args.DefineEquipEvent(1, "G2 < min").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo);
                args.DefineEquipEvent(2, "G1 > max").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi);
                args.DefineEquipEvent(3, "G2 > max ").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi);
                args.DefineEquipEvent(4, "dt < min").DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_DifferenceOfTemperatures_Lo);
                args.DefineEquipEvent(5, "тех. неиспр. канала температуры").DefineMeaning(CommonEventTypeEnum.Failure_TemperatureSensor);
                args.DefineEquipEvent(6, "тех. неиспр. канала давления").DefineMeaning(CommonEventTypeEnum.Failure_PressureSensor);
                args.DefineEquipEvent(7, "выключение питания").DefineMeaning(CommonEventTypeEnum.Shutdown_Equip);
            }
        }
    }
}
