/*
 * Describes the TEM-106 device type to the surrounding framework. The constructor registers its
 * connection groups, configuration settings, six measure systems, seven measure channels, the
 * parameters with their numeric IDs, six status-word event groups and three archive tables. The
 * overrides then use that description: OnProcessEquipSettingResponses copies device replies into
 * named settings by ID, OnCheckEquipSettings flags missing or out-of-range settings, OnDefineTable
 * lays out the archive record field by field, and OnGetEquipEvents turns status bits into events.
 * Parameters are shared through MeasureParams by name, so names built in the constructor must
 * match the names looked up later, and the constructor must define them before the event groups
 * that read them.
 */
using System;
using System.Collections.Generic;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    /// <summary>
    /// Информация для прибора ТЭМ-106
    /// </summary>
    public sealed class EquipTypeInfo_TEM106 : EquipTypeInfo
    {
        /// <summary>
        /// The constructor fills the description in a fixed order: capabilities and default bus
        /// address, then connection groups, settings from DefineEquipSettings, system types,
        /// parameters, systems and channels, event groups and tables. Later steps look up earlier
        /// ones, so the order matters: the event groups read MeasureParams entries made in the
        /// system loop, and the daily and monthly tables read the hourly one from Tables.
        /// </summary>
        internal EquipTypeInfo_TEM106(EquipTypeInfoSettings settings)
            : base(settings, EquipTypeCategoryEnum.Custom)
        {
            // возможности
            this.Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;

            // значение адреса прибора на шине, используемый по умолчанию
            this.DefaultBusAddress = 1;
            

            // способы подключения
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.ComPort);
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.Modem);
            // информационно-справочная служба по телефону
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.ASSV);
            // информационно-справочная служба по интернету
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.ASEV);
            // телеофис WRX
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.TELEOFIS_WRX);
            // ГПРС терминал ESCO
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.Esco_GPRS);
            // ГПРС терминал Eldis210X
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.Eldis210x_GPRS);
            // ГПРС терминал Eldis310X
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.Eldis310x_GPRS);
            // ГПРС с BARS-02
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.GPRS);
            // ГПРС с BARS-02 Multiport
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.Bars02Multiport_GPRS);
            // ГПРС терминал UsrIoT Gprs232-730
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.Usr_Gprs232_730);
            // IRZ ATM1.4
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.iRZ_ATM);
            // BitCord SprutNet
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.BitCordSprutNet);
            // GPRS терминал Пульсар
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.PulsarGPRS);
            // GPRS терминал Robustel
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.Robustel);
            // GPRS терминал Digi Ebyte E60
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.Ebyte);
            // GPRS терминал Lers Lite
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.Lers_Lite);
            // GPRS терминал Lers Plus
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.Lers_Plus);
            // GPRS терминал Karat902
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.Karat902);            

            
            
            // парамерты конфигурации            
            this.DefineEquipSettings();

            // тип контролируемой системы прибора
            this.SchemeSystemType = SchemeSystemTypeEnum.SO | 
                                    SchemeSystemTypeEnum.GVS | 
                                    SchemeSystemTypeEnum.HVS |
                                    SchemeSystemTypeEnum.Refill |
                                    SchemeSystemTypeEnum.STV;

            // Each array holds parameter IDs indexed by system or channel number minus one, so
            // index 0 belongs to number 1. Six-entry arrays cover the six systems or the first six
            // channels, arrMT has seven entries for all seven channels, and single-entry arrays
            // are device-wide. arrContractDay holds 112292, the same ID that DefineEquipSettings
            // gives the ReportingDay setting.
            int[] arrV = { 112226, 112227, 112228, 112229, 112230, 112231 },
                          arrM = { 112232, 112233, 112234, 112235, 112236, 112237 },
                          arrQ = { 112238, 112239, 112240, 112241, 112242, 112243 },
                          arrQall = { 112244 },
                          arrTrab = { 112245 },
                          arrTnarab = { 112246, 112247, 112248, 112249, 112250, 112251 },
                          arrTGmin = { 112252, 112253, 112254, 112255, 112256, 112257 },
                          arrTGmax = { 112258, 112259, 112260, 112261, 112262, 112263 },
                          arrTdt = { 112264, 112265, 112266, 112267, 112268, 112269 },
                          arrTosh = { 112270, 112271, 112272, 112273, 112274, 112275 },
                          arrTime = { 112276 },
                          arrMT = { 112182, 112183, 112184, 112185, 112186, 112187, 112188 },
                          arrMP = { 112189, 112190, 112191, 112192, 112193, 112194, 112195 },
                          arrGV = { 112196, 112197, 112198, 112199, 112200, 112201 },
                          arrGM = { 112202, 112203, 112204, 112205, 112206, 112207 },
                          arrContractDay = { 112292 };

            // Device-wide parameters come first and are tied to no system or channel. Time and
            // ContractDay are mapped to common parameters through the array argument, while Qall
            // and Tраб get no such mapping.
            this.DefineMeasureParam(new MeasureParam("Time", arrTime[0], new[] { CommonParamEnum.DateTime }));
            this.DefineMeasureParam(new MeasureParam("ContractDay", arrContractDay[0], new[] { CommonParamEnum.ContractDay }));
            this.DefineMeasureParam(new MeasureParam("Qall", arrQall[0]));
            // Tраб is the only parameter here marked with SetIsNoDefault. OnDefineTable looks it
            // up again by the string "Tраб", so both spellings must match character for character.
            this.DefineMeasureParam(new MeasureParam("Tраб", arrTrab[0], CommonParamGroupEnum.TimeWork).SetIsNoDefault());            

            // ТС
            for (int i = 1; i <= 6; i++)
            {
                // Systems are numbered 1 to 6 and named ТС1 to ТС6. The loop index is both the
                // system number and, minus one, the index into the ID arrays; for i = 3 the heat
                // parameter is Q3 with ID arrQ[2] = 112240.
                var ms = new MeasureSystem(i, "ТС" + i.ToString());
                this.DefineMeasureSystem(ms);

                // Each system gets a heat parameter and five time counters. These names (Q3,
                // Tнараб3 and so on) are the keys OnDefineTable uses to attach archive fields, so
                // renaming one here breaks the lookup there.
                this.DefineMeasureParam(new MeasureParam(ms, "Q" + i.ToString(), arrQ[i - 1], CommonParamGroupEnum.ThermalEnergyConsumed));
                this.DefineMeasureParam(new MeasureParam(ms, "Tнараб" + i.ToString(), arrTnarab[i - 1], CommonParamGroupEnum.TimeWork));
                this.DefineMeasureParam(new MeasureParam(ms, "TGmin" + i.ToString(), arrTGmin[i - 1], CommonParamGroupEnum.TimeGLessGmin));
                this.DefineMeasureParam(new MeasureParam(ms, "TGmax" + i.ToString(), arrTGmax[i - 1], CommonParamGroupEnum.TimeGMoreGmax));
                this.DefineMeasureParam(new MeasureParam(ms, "Tdt" + i.ToString(), arrTdt[i - 1], CommonParamGroupEnum.TimeDeltaTMoreDifferenceTemperatures));
                this.DefineMeasureParam(new MeasureParam(ms, "Tош" + i.ToString(), arrTosh[i - 1], CommonParamGroupEnum.TimeIdleFailure));

                // The status word parameter takes no ID argument. Its name "error"+i is used by
                // the event loop below to attach an event group and by OnDefineTable for the event
                // field.
                this.DefineMeasureParam(new MeasureParam(ms, "error" + i.ToString(), CommonParamEnum.StatusWord));
            }

            // канал ТВ - 7 каналов
            var mcg = new MeasureChannelGroup(1, MeasureChannelGroupFlagsEnum.AllowDifferentChannels);
            // This is the only channel group, number 1, created with AllowDifferentChannels; all
            // seven channels below are attached to it.
            this.DefineMeasureChannelGroup(mcg);

            for (int i = 1; i <= 7; i++)
            {
                // Every channel is given the same list of eight scheme channel types.
                var mc = new MeasureChannel(mcg, i, string.Format("Канал {0}", i),
                    SchemeChannelTypeEnum.SO_in,
                    SchemeChannelTypeEnum.SO_out,
                    SchemeChannelTypeEnum.SO_out_rev,
                    SchemeChannelTypeEnum.GVS_in,
                    SchemeChannelTypeEnum.GVS_out,
                    SchemeChannelTypeEnum.HVS,
                    SchemeChannelTypeEnum.STV,
                    SchemeChannelTypeEnum.Refill);
                this.DefineMeasureChannel(mc);


                // Only channels 1 to 6 get volume, mass, flow and pressure parameters, because
                // arrV, arrM, arrGV, arrGM and arrMP have six entries each. Without this guard,
                // channel 7 would read arrV[6] and throw IndexOutOfRangeException.
                if (i <= 6)
                {
                    this.DefineMeasureParam(new MeasureParam(mc, "V" + i.ToString(), arrV[i - 1], CommonParamEnum.Volume));
                    this.DefineMeasureParam(new MeasureParam(mc, "M" + i.ToString(), arrM[i - 1], CommonParamEnum.Weight));
                    this.DefineMeasureParam(new MeasureParam(mc, "Gv" + i.ToString(), arrGV[i - 1], CommonParamEnum.ExpenseVolume));
                    this.DefineMeasureParam(new MeasureParam(mc, "Gm" + i.ToString(), arrGM[i - 1], CommonParamEnum.ExpenseWeight));
                    this.DefineMeasureParam(new MeasureParam(mc, "mp" + i.ToString(), arrMP[i - 1], CommonParamEnum.Pressure));
                }

                // Temperature is defined for all seven channels from arrMT, so channel 7 gets only
                // mt7, with ID 112188.
                this.DefineMeasureParam(new MeasureParam(mc, "mt" + i.ToString(), arrMT[i - 1], CommonParamEnum.Temperature));
            }            


            // события
            for (int i = 1; i <= 6; i++)
            {
                // Each event group is keyed by the status word parameter of the same number in
                // MeasureParams, so this loop must run after the system loop that defines error1
                // to error6. The BitNumber style goes with the bit positions 0 to 7 given in
                // OnGetEquipEvents.
                this.DefineEquipEventGroup(this.MeasureParams["error" + i.ToString()],
                    new EquipEventGroup("error" + i.ToString(), BitNumberStyleEnum.BitNumber));
            }

            // Таблицы
            this.DefineTable(new TableInfo(112102, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1728 /*36 hour * 48*/ ));
            // The hourly table 112102, defined just above with 1728 rows, must exist before this
            // line because Tables[112102] is passed as an extra argument. The daily table holds
            // 32*23 = 736 rows and the monthly table 256. All three are keyed by time and share
            // one field layout in OnDefineTable.
            this.DefineTable(new TableInfo(112103, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 32*23), this.Tables[112102]);
            this.DefineTable(new TableInfo(112104, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 256), this.Tables[112102]);
        }

        /// <summary>
        /// Registers the settings that OnCheckEquipSettings requires. Each setting's ID is the
        /// ParamId that OnProcessEquipSettingResponses switches on to store the reply under the
        /// setting's name, so ID, name and switch case must stay in step.
        /// </summary>
        void DefineEquipSettings()
        {
            // Версия прибора
            var p = this.DefineSettings(new EquipSettingParam(112101, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.List));
            // The single list value "TEM-106" is also the substring OnGetVersionGroup looks for,
            // so this choice maps to version group 0.
            p.values.Add("TEM-106", "ТЭМ-106");

            // Заводской номер прибора
            this.DefineSettings(new EquipSettingParam(112179, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));

            // Установленная память
            var inm = this.DefineSettings(new EquipSettingParam(112293, EquipSettingParamPurposeEnum.All, null, "InstalledMemory", "Установленная память", EquipSettingParamValueTypeEnum.List));
            // The keys "512Kb" and "1Mb" are what gets stored. OnCheckEquipSettings only tests
            // that a value is present, not that it is one of these keys.
            inm.values.Add("512Kb", "512 Kb");
            inm.values.Add("1Mb", "1 Mb");


            // Версия программного обеспечения
            var ssv = this.DefineSettings(new EquipSettingParam(112100, EquipSettingParamPurposeEnum.All, null, "SoftwareVersion", "Версия программного обеспечения", EquipSettingParamValueTypeEnum.String));
            // Marked ReadOnly; its value is filled from the reply to 112100 and returned unchanged
            // by OnGetSoftwareVersion.
            ssv.ReadOnly = true;


            // Отчетный день
            var rd = this.DefineSettings(new EquipSettingParam(112292, EquipSettingParamPurposeEnum.All, null, "ReportingDay", "Отчетный день", EquipSettingParamValueTypeEnum.String));
            // The default "0" is also what OnProcessEquipSettingResponses stores when the device
            // reports a day outside 1 to 28.
            rd.DefaultValue = "0";


            // Схема ТС
            var arrMode = new int[] { 112106, 112107, 112108, 112109, 112110, 112111 };
            // The loop runs over the six entries of arrMode, giving Mode1 to Mode6 with IDs 112106
            // to 112111 in order. These match the six Mode cases in
            // OnProcessEquipSettingResponses.
            for (int i = 1; i <= arrMode.Length; i++)
            {
                // These per-system settings use the Equip purpose, while the device-wide settings
                // above use All.
                var sep = this.DefineSettings(new EquipSettingParam(arrMode[i - 1], EquipSettingParamPurposeEnum.Equip, null, "Mode" + i.ToString(), "Схема измерения " + i.ToString(), EquipSettingParamValueTypeEnum.List));
                // The list keys are scheme codes written as strings, and "-1" and "3" share one
                // label. The response handler stores whatever string the device returned without
                // checking it against these keys.
                sep.values.Add("-1", "Неизвестно");
                sep.values.Add("0", "Подача");
                sep.values.Add("1", "Обратка");
                sep.values.Add("2", "Подача + Расходомер");
                sep.values.Add("3", "Неизвестно");
                sep.values.Add("4", "Двухпоточник (Открытая система)");
                sep.values.Add("5", "Расходомер");
                sep.values.Add("6", "Магистраль");
                sep.values.Add("7", "ГВС с циркуляцией");
                sep.values.Add("8", "Тупиковая ГВС");
                sep.values.Add("9", "Температура");
            }


            // Коэффициент приведения
            var arrCoefOfRed = new int[] { 112220, 112221, 112222, 112223, 112224, 112225 };
            // The same pattern gives CoefficientOfReduction1 to 6 with IDs 112220 to 112225. This
            // loop hard-codes 6, while the Mode loop uses the array length.
            for (int i = 1; i <= 6; i++)
            {
                var p1 = this.DefineSettings(new EquipSettingParam(arrCoefOfRed[i - 1], EquipSettingParamPurposeEnum.Equip, null, "CoefficientOfReduction" + i.ToString(), "Коэффициент приведения " + i.ToString(), EquipSettingParamValueTypeEnum.String));
                // Marked ReadOnly like SoftwareVersion; OnProcessEquipSettingResponses fills each
                // one from the reply with its ID.
                p1.ReadOnly = true;
            }   
        }

        /// <summary>
        /// Maps a version string to a group. It returns 0 when the string contains "TEM-106"
        /// anywhere, so "TEM-106 rev2" also gives 0, and -1 for null, blank or other text. Contains
        /// is case-sensitive, so "tem-106" gives -1, which OnCheckEquipSettings treats as no
        /// version.
        /// </summary>
        protected override int OnGetVersionGroup(string version)
        {
            // This check comes first so that Contains is never called on null.
            if (StringHelper.IsNullOrWhiteSpace(version))
                return -1;

            if (version.Contains("TEM-106"))
                return 0;

            return -1;
        }

        /// <summary>
        /// Проверить возможность использования это значения адреса прибора на шине
        /// </summary>
        /// <param name="busAddress">Адрес прибора на шине</param>
        /// <returns>Возможность использования адреса прибора на шине</returns>
        public override bool ValidateBusAddress(int busAddress)
        {
            // Accepts 1 to 99 inclusive, so 0 and 100 are rejected. The default address 1 set in
            // the constructor lies inside the range.
            return 1 <= busAddress && busAddress <= 99;
        }

        /// <summary>
        /// Collects every problem into one flags value instead of stopping at the first. Each
        /// failed check ORs in NoVersion or NoSettings, so a missing version plus a missing mode
        /// gives NoVersion | NoSettings, and several missing settings still give NoSettings once.
        /// checkReason is not consulted.
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;

            // The version goes through OnGetVersionGroup, so any value that lacks "TEM-106" adds
            // NoVersion.
            if (this.OnGetVersionGroup(equipSettings.Version) == -1)
                result |= EquipSettingsCheckResultEnum.NoVersion;

            if (equipSettings["InstalledMemory"] == null)
                result |= EquipSettingsCheckResultEnum.NoSettings;
            if (equipSettings["SoftwareVersion"] == null)
                result |= EquipSettingsCheckResultEnum.NoSettings;

            // ReportingDay must not pass VspCommonHelper.IsNullOrDefaultValue, must parse as an
            // integer and must lie in 0 to 28. For example, "29" or "abc" adds NoSettings.
            string rd = equipSettings["ReportingDay"];
            int day;
            if (VspCommonHelper.IsNullOrDefaultValue(rd) ||
                !int.TryParse(rd, out day) || day < 0 || day > 28)
                result |= EquipSettingsCheckResultEnum.NoSettings;

            // Each of the six Mode settings and six CoefficientOfReduction settings must be
            // present. SerialNumber is not checked, since it is kept in TempData rather than among
            // the settings.
            for (int i = 1; i <= 6; i++)
            {
                if (equipSettings["Mode" + i.ToString()] == null)
                    result |= EquipSettingsCheckResultEnum.NoSettings;
            }

            for (int i = 1; i <= 6; i++)
            {
                if (equipSettings["CoefficientOfReduction" + i.ToString()] == null)
                    result |= EquipSettingsCheckResultEnum.NoSettings;
            }

            return result;
        }

        /// <summary>
        /// Copies device replies into the settings by ParamId. Each response is parsed with
        /// ResponseData.Parse, and its first value is stored under the setting name with the
        /// matching ID. Responses with other IDs match no case and are ignored. Every handled case
        /// reads rd.Values[0].
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            foreach (var response in responses)
            {
                var rd = ResponseData.Parse(response);
                switch (response.ParamId)
                {
                    case 112101:
                        esProcessInfo.EquipSettingsInfo["Version"] = rd.Values[0];
                        break;
                    case 112179:
                        // The serial number goes to TempData rather than the settings indexer, so
                        // OnCheckEquipSettings never sees it.
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = rd.Values[0];
                        break;
                    case 112293:
                        esProcessInfo.EquipSettingsInfo["InstalledMemory"] = rd.Values[0];
                        break;
                    case 112100:
                        esProcessInfo.EquipSettingsInfo["SoftwareVersion"] = rd.Values[0];
                        break;
                    case 112292:
                        int day;
                        // Only a day that parses and lies in 1 to 28 is kept as received. "0",
                        // "29" or a non-number are all stored as "0", so a reply of "15" becomes
                        // "15" and "31" becomes "0".
                        if (int.TryParse(rd.Values[0], out day) && 1 <= day && day <= 28)
                            esProcessInfo.EquipSettingsInfo["ReportingDay"] = rd.Values[0];
                        else
                            esProcessInfo.EquipSettingsInfo["ReportingDay"] = "0";
                        break;
                    // Cases 112106 to 112111 map in order to Mode1 to Mode6, matching arrMode in
                    // DefineEquipSettings; 1.ToString() only builds the suffix of "Mode1".
                    case 112106:
                        esProcessInfo.EquipSettingsInfo["Mode" + 1.ToString()] = rd.Values[0];
                        break;
                    case 112107:
                        esProcessInfo.EquipSettingsInfo["Mode" + 2.ToString()] = rd.Values[0];
                        break;
                    case 112108:
                        esProcessInfo.EquipSettingsInfo["Mode" + 3.ToString()] = rd.Values[0];
                        break;
                    case 112109:
                        esProcessInfo.EquipSettingsInfo["Mode" + 4.ToString()] = rd.Values[0];
                        break;
                    case 112110:
                        esProcessInfo.EquipSettingsInfo["Mode" + 5.ToString()] = rd.Values[0];
                        break;
                    case 112111:
                        esProcessInfo.EquipSettingsInfo["Mode" + 6.ToString()] = rd.Values[0];
                        break;

                    // Cases 112220 to 112225 fill CoefficientOfReduction1 to 6 in the same order
                    // as arrCoefOfRed.
                    case 112220:
                        esProcessInfo.EquipSettingsInfo["CoefficientOfReduction" + 1.ToString()] = rd.Values[0];
                        break;
                    case 112221:
                        esProcessInfo.EquipSettingsInfo["CoefficientOfReduction" + 2.ToString()] = rd.Values[0];
                        break;
                    case 112222:
                        esProcessInfo.EquipSettingsInfo["CoefficientOfReduction" + 3.ToString()] = rd.Values[0];
                        break;
                    case 112223:
                        esProcessInfo.EquipSettingsInfo["CoefficientOfReduction" + 4.ToString()] = rd.Values[0];
                        break;
                    case 112224:
                        esProcessInfo.EquipSettingsInfo["CoefficientOfReduction" + 5.ToString()] = rd.Values[0];
                        break;
                    case 112225:
                        esProcessInfo.EquipSettingsInfo["CoefficientOfReduction" + 6.ToString()] = rd.Values[0];
                        break;
                }
            
            }
        }

        /// <summary>
        /// Получить версию ПО из параметров прибора
        /// </summary>
        /// <param name="equipSettingsInfo">Параметры прибора</param>
        /// <returns>Версия ПО прибора если параметр доступен, null if it is not avaliable</returns>
        public override string OnGetSoftwareVersion(EquipSettingsInfo equipSettingsInfo)
        {
            // Returns the string stored from the 112100 reply, unchanged.
            return equipSettingsInfo["SoftwareVersion"];
        }

        /// <summary>
        /// Builds one shared field layout for the hourly, daily and monthly archives; other table
        /// IDs get no fields. Each field names its parameter, unit and stored type, plus a
        /// RealDeviceDataType giving a raw type, a size and byte offsets. The offsets run back to
        /// back, from 0 for Time to 367 for error6.
        /// </summary>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            switch (args.Table.ParamId)
            {
                // суточный/часовой/месячный архив
                case 112102:
                case 112103:
                case 112104:
                {
                    // Time is the first field: a 4-byte UInt32 at offset 0, stored as DateTime.
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)),
                                                       new RealDeviceDataType(typeof(UInt32), 4, 0)));


                    // V1 to V6 are declared as 8-byte doubles with two offsets 24 apart. V1 uses 4
                    // and 28 and V6 uses 24 and 48, so the second block ends where M begins at 52.
                    // They go through DefineMakeDelta with ZeroValue_Int32.
                    for (int i = 1; i <= 6; i++)
                        args.DefineMakeDelta(
                            new TableFieldInfo(this.MeasureParams["V" + i.ToString()], "V" + i.ToString(), MeasureUnitTypeEnum.MeterCubic,
                            TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, (i - 1) * 4 + 4, (i - 1) * 4 + 4 + 24)), ZeroValue_Int32);

                    // Mass follows the same pattern: M1 at 52 and 76, M6 at 72 and 96.
                    for (int i = 1; i <= 6; i++)
                        args.DefineMakeDelta(
                            new TableFieldInfo(this.MeasureParams["M" + i.ToString()], "M" + i.ToString(), MeasureUnitTypeEnum.Ton,
                            TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, (i - 1) * 4 + 52, (i - 1) * 4 + 52 + 24)), ZeroValue_Int32);

                    // Heat per system follows: Q1 at 100 and 124, Q6 at 120 and 144, in
                    // megawatt-hours.
                    for (int i = 1; i <= 6; i++)
                        args.DefineMakeDelta(
                            new TableFieldInfo(this.MeasureParams["Q" + i.ToString()], "Q" + i.ToString(), MeasureUnitTypeEnum.MegaWattHour,
                            TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, (i - 1) * 4 + 100, (i - 1) * 4 + 100 + 24)), ZeroValue_Int32);

                    // Total heat sits at 148, with its second offset at 152, so the next field
                    // starts at 156.
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Qall"], "Qall",
                        MeasureUnitTypeEnum.MegaWattHour,
                        TableFieldDataType.Double, new RealDeviceDataType(typeof (double), 8, 148, 148 + 4)), ZeroValue_Int32);

                    // Working time is a 4-byte UInt32 at 156, in seconds. It is given both UInt32
                    // and Double types and uses ZeroValue_UInt32 instead of the Int32 zero used
                    // for the double counters.
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tраб"], "Tраб",
                        MeasureUnitTypeEnum.Second, TableFieldDataType.UInt32, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof (UInt32), 4, 156)), ZeroValue_UInt32);

                    // Five blocks of six 4-byte counters follow, 24 bytes each: Tнараб from 160,
                    // TGmin from 184, TGmax from 208, Tdt from 232 and Tош from 256 to 276, ending
                    // at 280.
                    for (int i = 1; i <= 6; i++)
                        args.DefineMakeDelta(
                            new TableFieldInfo(this.MeasureParams["Tнараб" + i.ToString()], "Tнараб" + i.ToString(), MeasureUnitTypeEnum.Second,
                            TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, (i - 1) * 4 + 160)), ZeroValue_UInt32);

                    for (int i = 1; i <= 6; i++)
                        args.DefineMakeDelta(
                            new TableFieldInfo(this.MeasureParams["TGmin" + i.ToString()], "TGmin" + i.ToString(), MeasureUnitTypeEnum.Second,
                            TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, (i - 1) * 4 + 184)), ZeroValue_UInt32);

                    for (int i = 1; i <= 6; i++)
                        args.DefineMakeDelta(
                            new TableFieldInfo(this.MeasureParams["TGmax" + i.ToString()], "TGmax" + i.ToString(), MeasureUnitTypeEnum.Second,
                            TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, (i - 1) * 4 + 208)), ZeroValue_UInt32);

                    for (int i = 1; i <= 6; i++)
                        args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tdt" + i.ToString()], "Tdt" + i.ToString(), MeasureUnitTypeEnum.Second,
                            TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, (i - 1) * 4 + 232)), ZeroValue_UInt32);

                    for (int i = 1; i <= 6; i++)
                        args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tош" + i.ToString()], "Tош" + i.ToString(), MeasureUnitTypeEnum.Second,
                            TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, (i - 1) * 4 + 256)), ZeroValue_UInt32);

                    // Six one-byte Comma fields sit at 280 to 285. They are tied to no measure
                    // parameter and are added without DefineMakeDelta.
                    for (int i = 1; i <= 6; i++)
                        args.Fields.Add(new TableFieldInfo("Comma" + i.ToString(),
                            TableFieldDataType.Byte, new RealDeviceDataType(typeof(Byte), 1, i - 1 + 280)));



                    // Seven 4-byte floats for temperature sit at 286 to 310 and are stored as
                    // Double. They cover mt1 to mt7, including channel 7.
                    for (int i = 1; i <= 7; i++)
                        args.Fields.Add(new TableFieldInfo(this.MeasureParams["mt" + i.ToString()], "mt" + i.ToString(), MeasureUnitTypeEnum.Celsius,
                            TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, (i - 1) * 4 + 286)));

                    // Pressures mp1 to mp6 sit at 314 to 334, followed by flows Gm1 to Gm6 at 338
                    // to 358.
                    for (int i = 1; i <= 6; i++)
                        args.Fields.Add(new TableFieldInfo(this.MeasureParams["mp" + i.ToString()], "mp" + i.ToString(), MeasureUnitTypeEnum.MegaPascal,
                            TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, (i - 1) * 4 + 314)));

                    for (int i = 1; i <= 6; i++)
                        args.Fields.Add(new TableFieldInfo(this.MeasureParams["Gm" + i.ToString()], "Gm" + i.ToString(), MeasureUnitTypeEnum.TonPerHour, 
                            TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, (i - 1) * 4 + 338)));

                    // The six status bytes at 362 to 367 go through DefineEventPair, with the
                    // error parameters whose event groups the constructor set up.
                    for (int i = 1; i <= 6; i++)
                        args.DefineEventPair(new TableFieldInfo(this.MeasureParams["error" + i.ToString()], "error" + i.ToString(), TableFieldDataType.Byte,
                            new RealDeviceDataType(typeof (Byte), 1, i - 1 + 362)));
                }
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
        /// Fills each event group whose name contains "error", which covers error1 to error6;
        /// groups with other names get no events. Each of the eight bits 0 to 7 gets a label and a
        /// common event meaning.
        /// </summary>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            if (args.EquipEventGroup.Name.Contains("error"))
            {
                // Bits 0 and 1 both map to low volume flow, for G1 and G2, and bits 2 and 3 to
                // high flow.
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
