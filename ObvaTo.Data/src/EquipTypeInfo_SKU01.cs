/*
 * Describes the SKU-01 heat meter to the framework. The constructor registers connections,
 * settings, one measure system with three channels, a status-word event group and hour, day and
 * month archive tables. OnProcessEquipSettingResponses reads device registers into the
 * Units1–Units8 fields. GetTableFieldSettings turns those fields into measure units and
 * multipliers through the SKU01Helper tables. OnDefineTable lays out the archive fields, where VM1
 * and VM2 hold one raw quantity per channel that OnMakePresentRowBegin copies into V or M
 * according to UnitCode4. OnCheckEquipSettings requires a known version, UnitCode1–8 and a
 * reporting day from 0 to 28, and OnGetContractTimeInfo takes its day from that same setting.
 */
namespace ObvaTo.Data
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using ObvaTo.Data;
    using ObvaTo.Data.Transport;

    /// <summary>
    /// Прибор: СКУ-01
    /// </summary>
    public sealed class EquipTypeInfo_SKU01 : EquipTypeInfo
    {
        internal EquipTypeInfo_SKU01(EquipTypeInfoSettings settings) :
            base(settings, EquipTypeCategoryEnum.SKU_01)
        {
            this.Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;

            this.SetConnectionGroupType(ConnectionGroupTypeEnum.ComPort, ConnectionTypeCaseEnum.All);
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.Modem, ConnectionTypeCaseEnum.All);
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.ASSV, ConnectionTypeCaseEnum.All);
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.ASEV, ConnectionTypeCaseEnum.All);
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

            // The settings are defined before the parameters. OnCheckEquipSettings later expects
            // the keys created there, UnitCode1 to UnitCode9.
            DefineEquipSettings();

            this.SchemeSystemType = SchemeSystemTypeEnum.SO | SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.SV | SchemeSystemTypeEnum.STV;

            // Each array holds the parameter addresses per channel, indexed by channel number
            // minus one. Only addrT has a third entry, because channel 3 defines only a
            // temperature.
            int[] addrE = new int[] { 118101, 118102 };
            int[] addrV = new int[] { 118103, 118104 };
            int[] addrP = new int[] { 118109, 118110 };
            int[] addrF = new int[] { 118111, 118112 };
            int[] addrT = new int[] { 118115, 118116, 118117 };
            int[] addrPress = new int[] { 118118, 118119 };

            this.DefineMeasureParam(new MeasureParam("Time", 118100, CommonParamEnum.DateTime));

            // The measure system must be defined before the system-level parameters that reference
            // eqpS, and before the channels that attach to it.
            var eqpS = new MeasureSystem(1, "ТС");
            this.DefineMeasureSystem(eqpS);

            this.DefineMeasureParam(new MeasureParam(eqpS, "H", 118105, CommonParamGroupEnum.TimeWork));
            this.DefineMeasureParam(new MeasureParam(eqpS, "E", 118106, CommonParamGroupEnum.ThermalEnergyConsumed));
            this.DefineMeasureParam(new MeasureParam(eqpS, "V", 118107, CommonParamEnum.Volume, CommonParamEnum.Weight));
            this.DefineMeasureParam(new MeasureParam(eqpS, "P", 118108, CommonParamGroupEnum.ThermalPowerSystem));
            this.DefineMeasureParam(new MeasureParam(eqpS, "dT1", 118113, CommonParamGroupEnum.DifferenceOfTemperatures));
            this.DefineMeasureParam(new MeasureParam(eqpS, "dT2", 118114, CommonParamGroupEnum.DifferenceOfTemperatures));
            // Tхв has no address here, yet OnDefineTable maps an archive field onto it, so it must
            // keep this exact name.
            this.DefineMeasureParam(new MeasureParam(eqpS, "Tхв", CommonParamEnum.TemperatureColdWater));

            // The channel group is registered before the loop, because every channel created in
            // the loop belongs to it.
            var eqpCG = new MeasureChannelGroup();
            this.DefineMeasureChannelGroup(eqpCG);

            // Channels 1 and 2 get the full set of energy, volume, mass, power, flow, temperature
            // and pressure parameters. Channel 3 gets only a temperature. OnGetEquipEvents later
            // looks up channels by these numbers 1 to 3.
            for (int i = 1; i <= 3; i++)
            {
                var mesCh = new MeasureChannel(eqpCG, i, "Канал " + i, eqpS, new SchemeChannelTypeEnum[]
                {
                    SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.SO_out_rev,
                    SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.Refill,
                    SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV
                });
                this.DefineMeasureChannel(mesCh);

                if (i <= 2)
                {
                    this.DefineMeasureParam(new MeasureParam(mesCh, "E" + i, addrE[i - 1], CommonParamEnum.ThermalEnergy));
                    this.DefineMeasureParam(new MeasureParam(mesCh, "V" + i, addrV[i - 1], CommonParamEnum.Volume));
                    // M uses the same address as V, because the device reports one quantity per
                    // channel. Whether it is a volume or a mass is decided from UnitCode4 when
                    // rows are built.
                    this.DefineMeasureParam(new MeasureParam(mesCh, "M" + i, addrV[i - 1], CommonParamEnum.Weight));
                    this.DefineMeasureParam(new MeasureParam(mesCh, "P" + i, addrP[i - 1], CommonParamEnum.ThermalPower));
                    this.DefineMeasureParam(new MeasureParam(mesCh, "F" + i, addrF[i - 1], CommonParamEnum.ExpenseVolume, CommonParamEnum.ExpenseWeight));
                    this.DefineMeasureParam(new MeasureParam(mesCh, "T" + i, addrT[i - 1], CommonParamEnum.Temperature));
                    this.DefineMeasureParam(new MeasureParam(mesCh, "p" + i, addrPress[i - 1], CommonParamEnum.Pressure));
                }
                else
                {
                    // The third temperature is tagged as both cold-water and ordinary temperature,
                    // while channels 1 and 2 carry only Temperature.
                    this.DefineMeasureParam(new MeasureParam(mesCh, "T" + i, addrT[i - 1], CommonParamEnum.TemperatureColdWater, CommonParamEnum.Temperature));
                }
            }

            // The status word must be defined before the next line, because the event group takes
            // it from MeasureParams by the same name "Код_НС".
            this.DefineMeasureParam(new MeasureParam(eqpS, "Код_НС", CommonParamEnum.StatusWord));

            this.DefineEquipEventGroup(this.MeasureParams["Код_НС"], new EquipEventGroup("Код_НС", BitNumberStyleEnum.BitNumber));

            // Three time-keyed archives are defined: hour, day and month. Their ids 118123 to
            // 118125 are the exact range OnDefineTable checks when it builds their fields.
            this.DefineTable(new TableInfo(118123, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 8784));
            this.DefineTable(new TableInfo(118124, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 366, 0));
            this.DefineTable(new TableInfo(118125, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 11, 0));
        }

        /// <summary>
        /// Установить параметры в приборе
        /// </summary>
        private void DefineEquipSettings()
        {
            // Version is read from the device and cannot be edited. OnGetVersionGroup accepts only
            // "2".
            this.DefineSettings(new EquipSettingParam(118096, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;
            // SerialNumber is defined as a setting, but responses for it are written into TempData
            // rather than into the settings value.
            this.DefineSettings(new EquipSettingParam(118099, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));
           // UnitCode1 - единицы измерения энергии
            var es1 = this.DefineSettings(new EquipSettingParam(118120, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Единицы измерения тепловой энергии", EquipSettingParamValueTypeEnum.List));
            es1.values.Add("0", "МВт*ч");
            es1.values.Add("1", "Гкал");
            es1.values.Add("2", "ГДж");
           // UnitCode2 - единицы измерения давления
            var es2 = this.DefineSettings(new EquipSettingParam(118121, EquipSettingParamPurposeEnum.All, null, "UnitCode2", "Единицы измерения давления", EquipSettingParamValueTypeEnum.List));
            es2.values.Add("0", "кПа");
            es2.values.Add("1", "МПа");
            es2.values.Add("2", "МПа");
           // UnitCode3 - измерение/неизмерение давления
            var es3 = this.DefineSettings(new EquipSettingParam(118121, EquipSettingParamPurposeEnum.All, null, "UnitCode3", "Измерение давления", EquipSettingParamValueTypeEnum.List));
            es3.values.Add("0", "отключено");
            es3.values.Add("1", "включено");
            // UnitCode4  - единицы измерения количества воды
            var es4 = this.DefineSettings(new EquipSettingParam(118122, EquipSettingParamPurposeEnum.All, null, "UnitCode4", "Единицы измерения количества воды", EquipSettingParamValueTypeEnum.List));
            es4.values.Add("0", "м3");
            es4.values.Add("1", "т");
            es4.values.Add("2", "т");
            // UnitCode5  - единицы измерения расхода
            var es5 = this.DefineSettings(new EquipSettingParam(118122, EquipSettingParamPurposeEnum.All, null, "UnitCode5", "Единицы измерения расхода", EquipSettingParamValueTypeEnum.List));
            es5.values.Add("0", "м3/ч");
            es5.values.Add("1", "т/ч");
            es5.values.Add("2", "т/ч");
            // UnitCode6  - код модификации
            var es6 = this.DefineSettings(new EquipSettingParam(118098, EquipSettingParamPurposeEnum.All, null, "UnitCode6", "Модификация прибора", EquipSettingParamValueTypeEnum.List));
            es6.values.Add("0", "A1");
            es6.values.Add("1", "A2");
            es6.values.Add("2", "U1");
            es6.values.Add("3", "U2");
            es6.values.Add("4", "U3");
            es6.values.Add("5", "U4");
            es6.values.Add("6", "U5");
            es6.values.Add("7", "K1");
            es6.values.Add("8", "K2");
            es6.values.Add("9", "F1");
            es6.values.Add("10", "F2");
            es6.values.Add("11", "A3");
            es6.values.Add("12", "A4");
            es6.values.Add("13", "A5");
            es6.values.Add("14", "U6");
            es6.values.Add("15", "U7");
            es6.values.Add("16", "K3");
            es6.values.Add("17", "K4");
            es6.values.Add("18", "U11");
            es6.values.Add("19", "U21");
            es6.values.Add("20", "U51");
            es6.values.Add("21", "U61");
            es6.values.Add("22", "U71");
            es6.values.Add("23", "F11");

            // The two diameter settings become UnitCode7 (register 118126) and UnitCode8 (register
            // 118127). Their list keys are the codes later stored in Units7 and Units8.
            int[] uDiam = new int[] { 118126, 118127 };
            for (int i = 1; i <= uDiam.Length; i++)
            {
                // код диаметра трубы
                var cDiam = this.DefineSettings(new EquipSettingParam(uDiam[i - 1], EquipSettingParamPurposeEnum.All, null, "UnitCode" + $"{6 + i}", $"Диаметр первичного преобразователя расхода {i} - го канала", EquipSettingParamValueTypeEnum.List));
                cDiam.values.Add("0", "25");
                cDiam.values.Add("1", "32");
                cDiam.values.Add("2", "40");
                cDiam.values.Add("3", "50");
                cDiam.values.Add("4", "65");
                cDiam.values.Add("5", "80");
                cDiam.values.Add("6", "100");
                cDiam.values.Add("7", "150");
                cDiam.values.Add("8", "200");
                cDiam.values.Add("9", "250");
                cDiam.values.Add("10", "300");
                cDiam.values.Add("11", "400");
                cDiam.values.Add("12", "500");
                cDiam.values.Add("13", "600");
                cDiam.values.Add("14", "700");
                cDiam.values.Add("15", "800");
            }
            // UnitCode9 has address 0 and is a free string defaulting to "1". It is not read from
            // the device; it is checked to lie in 0–28 and used as the contract day.
            var es7 = this.DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.All, null, "UnitCode9", "Отчетный день", EquipSettingParamValueTypeEnum.String));
            es7.DefaultValue = "1";
        }

        /// <summary>
        /// Problems are combined as flags into one result, so a single call can report both
        /// NoVersion and NoSettings. Ok means none of the checks failed.
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            var result = EquipSettingsCheckResultEnum.Ok;
            if (this.OnGetVersionGroup(equipSettings.Version) == -1)
            {
                result |= EquipSettingsCheckResultEnum.NoVersion;
            }
            // UnitCode1 through UnitCode8 must all be present; one missing key is enough to set
            // NoSettings.
            for (int i = 1; i <= 8; i++)
            {
                if (equipSettings["UnitCode" + $"{i}"] == null)
                {
                    result |= EquipSettingsCheckResultEnum.NoSettings;
                }
            }
            var date14 = equipSettings["UnitCode9"];
            // The reporting day must parse as an integer from 0 to 28. For example "15" passes,
            // while "29", "-1" or "abc" add NoSettings.
            if(date14 == null || !int.TryParse(date14, out int day14) || day14 < 0 || day14 > 28)
            {
                result |= EquipSettingsCheckResultEnum.NoSettings;
            }
            return result;
        }

        protected override ContractTimeInfo OnGetContractTimeInfo(EquipSettingsInfo equipSettings)
        {
            // With no settings there is no contract time, so null is returned.
            if (equipSettings == null) return null;
            int contractDay = 1;
            // A failed TryParse sets contractDay to 0, so it is put back to 1 explicitly. For
            // example null or "x" gives day 1, and "10" gives day 10.
            if (!int.TryParse(equipSettings["UnitCode9"], out contractDay)) contractDay = 1; ;
            return new ContractTimeInfo(1, contractDay, TimeSpan.Zero);
        }

        /// <summary>
        /// Only the exact text "2" maps to version group 0. Null, blank or any other text gives -1,
        /// which OnCheckEquipSettings reports as NoVersion.
        /// </summary>
        protected override int OnGetVersionGroup(string version)
        {
            if (StringHelper.IsNullOrWhiteSpace(version))
            {
                return -1;
            }
            else if (version == "2")
            {
                return 0;
            }
            return -1;
        }

        /// <summary>
        /// Each response is parsed and dispatched by its register id, and only the first value is
        /// used. Values go through int.Parse, so non-numeric text throws. Register ids with no
        /// case, and the empty cases, change nothing.
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            foreach (var response in responses)
            {
                var rdata = ResponseData.Parse(response);

                switch (response.ParamId)
                {
                    case 118096:
                        esProcessInfo.EquipSettingsInfo["Version"] = rdata.Values[0];
                        break;
                    case 118099:
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = rdata.Values[0];
                        break;
                    case 118120:
                        // Only the low four bits are kept as the energy unit code; for example
                        // 0x21 gives Units1 = 1.
                        esProcessInfo.EquipSettingsInfo.Units1 = int.Parse(rdata.Values[0]) & 0xF;
                        break;
                    case 118121:
                        esProcessInfo.EquipSettingsInfo.Units2 = int.Parse(rdata.Values[0]) & 0xF;
                        // One register supplies two settings. For example 0x81 gives Units2 = 1
                        // from the low nibble and Units3 = 1 because bit 0x80 is set, while 0x01
                        // gives Units3 = 0.
                        esProcessInfo.EquipSettingsInfo.Units3 = Convert.ToInt32((int.Parse(rdata.Values[0]) & 0x80) > 0);
                        break;
                    case 118122:
                        esProcessInfo.EquipSettingsInfo.Units4 = int.Parse(rdata.Values[0]) & 0xF;
                        // Units4 and Units5 are both the low nibble of the same value, so they
                        // always end up equal.
                        esProcessInfo.EquipSettingsInfo.Units5 = int.Parse(rdata.Values[0]) & 0xF;
                        break;
                    case 118098:
                        esProcessInfo.EquipSettingsInfo.Units6 = int.Parse(rdata.Values[0]);
                        break;
                    case 118126:
                        // The diameter code sits in the upper bits; for example 0x35 shifted right
                        // by 4 gives Units7 = 3.
                        esProcessInfo.EquipSettingsInfo.Units7 = int.Parse(rdata.Values[0]) >> 4;
                        break;
                    case 118127:
                        esProcessInfo.EquipSettingsInfo.Units8 = int.Parse(rdata.Values[0]) >> 4;
                        break;
                    case 118097://модиф.прибора
                        break;
                    case 118123:
                        break;
                    case 118124:
                        break;
                    case 118125:
                        break;
                }
            }
        }

        /// <summary>
        /// Only the three archives defined in the constructor (118123 to 118125) get fields; any
        /// other table id is left untouched. Every archive uses the same layout.
        /// </summary>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            var tableId = args.Table.ParamId;
            if (118123 <= tableId && tableId <= 118125)
            {//часовой, суточный, месячный архивы
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

                // Energy fields are built with DefineMakeTotal, the same call used below for the
                // volume, mass and H fields. Their unit and multiplier come from
                // GetTableFieldSettings through the ThermalEnergy unit group.
                args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["E"], "E", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(int), 4, 31)));
                args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["E1"], "E1", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(int), 4, 31)));
                args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["E2"], "E2", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(int), 4, 35)));

                // VM1 and VM2 hold the raw per-channel quantity from the device. The V and M
                // fields below have no device data type and are filled from VM in
                // OnMakePresentRowBegin.
                args.Fields.Add(new TableFieldInfo("VM1", TableFieldDataType.Double, TableFieldDataType.None, new RealDeviceDataType(typeof(int), 4, 39)));
                args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["V1"], "V1", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.None, TableFieldDataType.Double));
                args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["M1"], "M1", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.None, TableFieldDataType.Double));

                args.Fields.Add(new TableFieldInfo("VM2", TableFieldDataType.Double, TableFieldDataType.None, new RealDeviceDataType(typeof(int), 4, 43)));
                args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["V2"], "V2", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.None, TableFieldDataType.Double));
                args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["M2"], "M2", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.None, TableFieldDataType.Double));


                args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["H"], "H", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(int), 4, 47)));

                // Temperatures arrive as 2-byte integers in hundredths and are divided by 100; for
                // example a raw 6512 becomes 65.12 °C.
                args.Fields.Add(new TableFieldInfo(this.MeasureParams["T1"], "T1", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, 51)));
                args.Fields.Add(new TableFieldInfo(this.MeasureParams["T2"], "T2", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, 53)));
                args.Fields.Add(new TableFieldInfo(this.MeasureParams["T3"], "T3", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, 55)));
                args.Fields.Add(new TableFieldInfo(this.MeasureParams["Tхв"], "Tхв", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, 57)));
                // Pressure fields carry no conversion here. Their unit and multiplier come from
                // GetTableFieldSettings through the Pressure unit group and Units2.
                args.Fields.Add(new TableFieldInfo(this.MeasureParams["p1"], "p1", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, 59)));
                args.Fields.Add(new TableFieldInfo(this.MeasureParams["p2"], "p2", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, 61)));
                // The status-word byte is defined as an event pair, so its bits can be matched to
                // the events named in OnGetEquipEvents.
                args.DefineEventPair(new TableFieldInfo(this.MeasureParams["Код_НС"], "Код_НС", TableFieldDataType.Byte, new RealDeviceDataType(typeof(byte), 1, 63)));
            }
        }

        internal override void OnMakePresentRowBegin(MakePresentRowEventArgs args)
        {
            // The UnitCode4 setting text decides whether VM is treated as mass or volume. Any
            // value other than "0", "1" or "2", including null, leaves both V and M unset.
            var unit4 = args.EquipSettings["UnitCode4"];

            for (int i = 1; i <= 2; i++)
            {
                if (unit4 == "1" || unit4 == "2")
                {
                    // Codes "1" and "2" both mean tonnes, so the raw value goes to M. Code "0"
                    // means cubic metres, so it goes to V.
                    args.Fields["M" + i].Value = args.Fields["VM" + i].Value;
                }
                else if (unit4 == "0")
                {
                    args.Fields["V" + i].Value = args.Fields["VM" + i].Value;
                }
            }
        }

        public override TableFieldSettings GetTableFieldSettings(TableFieldInfo tableField, EquipSettingsInfo equipSettings)
        {
            // Every multiplier starts from the diameter coefficient chosen by SKU01Helper.GetСoef.
            // Row 0 of daug is indexed by the energy unit code and row 1 by the pressure unit
            // code. The volume and mass multiplier is the diameter factor times 0.01.
            int coef = SKU01Helper.GetСoef(equipSettings);
            float daug1 = SKU01Helper.daugDiam[coef] * SKU01Helper.daug[0, equipSettings.Units1];
            float daug4 = (float)(SKU01Helper.daugDiam[coef] * 0.01);
            float presM = SKU01Helper.daug[1, equipSettings.Units2];

            ModelCodeEnumSKU modCode = (ModelCodeEnumSKU)equipSettings.Units6;
            // For these modifications each channel has its own diameter code, Units7 for channel 1
            // and Units8 for channel 2. Field names decide which one applies. Matching is by
            // substring, so VM1 and VM2 also fall into the channel 1 and channel 2 branches. Other
            // fields, such as pressure, keep the common coefficient.
            if (modCode == ModelCodeEnumSKU.K1 || modCode == ModelCodeEnumSKU.K2 || modCode == ModelCodeEnumSKU.L2 || modCode == ModelCodeEnumSKU.L4)
            {
                int coef2 = equipSettings.Units7;
                int coef3 = equipSettings.Units8;

                if (tableField.Name == "E" || tableField.Name.Contains("E1") || tableField.Name.Contains("V1") || tableField.Name.Contains("M1"))
                {
                    daug1 = SKU01Helper.daugDiam[coef2] * SKU01Helper.daug[0, equipSettings.Units1];
                    daug4 = (float)(SKU01Helper.daugDiam[coef2] * 0.01);
                }
                else if (tableField.Name.Contains("E2") || tableField.Name.Contains("V2") || tableField.Name.Contains("M2"))
                {
                    daug1 = SKU01Helper.daugDiam[coef3] * SKU01Helper.daug[0, equipSettings.Units1];
                    daug4 = (float)(SKU01Helper.daugDiam[coef3] * 0.01);
                }
            }

            // The unit is chosen by the field's measure unit group. For example, an energy field
            // with Units1 = 1 becomes gigacalories multiplied by daug1. A field without settings,
            // an unhandled group or an unlisted code falls through and returns null.
            if (tableField.Settings != null && tableField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.ThermalEnergy)
            {
                switch (equipSettings.Units1)
                {

                    case 0: //МВт*ч
                        return new TableFieldSettings(MeasureUnitTypeEnum.MegaWattHour, new ConvertInfo(ConvertTypeEnum.Multiply, daug1));
                    case 1: //Гкал
                        return new TableFieldSettings(MeasureUnitTypeEnum.GigaCalorie, new ConvertInfo(ConvertTypeEnum.Multiply, daug1));
                    case 2: //ГДж
                        return new TableFieldSettings(MeasureUnitTypeEnum.GigaJoule, new ConvertInfo(ConvertTypeEnum.Multiply, daug1));
                }
            }
            else if (tableField.Settings != null && tableField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.Pressure)
            {
                // Codes 1 and 2 both give megapascals. In every case the multiplier is presM,
                // taken from the helper table for that code.
                switch (equipSettings.Units2)
                {
                    case 0://кПа
                        return new TableFieldSettings(MeasureUnitTypeEnum.KiloPascal, new ConvertInfo(ConvertTypeEnum.Multiply, presM));
                    case 1://МПа
                    case 2:
                        return new TableFieldSettings(MeasureUnitTypeEnum.MegaPascal, new ConvertInfo(ConvertTypeEnum.Multiply, presM));
                }
            }
            else if (tableField.Settings != null && (tableField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.Volume || tableField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.Weight))
            {
                // Volume and mass share one switch on Units4, so a volume field is reported in
                // tonnes when the code is 1 or 2.
                switch (equipSettings.Units4)
                {
                    case 0://куб.м.
                        return new TableFieldSettings(MeasureUnitTypeEnum.MeterCubic, new ConvertInfo(ConvertTypeEnum.Multiply, daug4));
                    case 1://тонны
                    case 2:
                        return new TableFieldSettings(MeasureUnitTypeEnum.Ton, new ConvertInfo(ConvertTypeEnum.Multiply, daug4));
                }
            }

            return null;
        }

        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            if (args.EquipEventGroup.Name.Contains("Код_НС"))
            {//КОД_НС
                // Channels are keyed by their Number, so the lookups below need channels 1, 2 and
                // 3 from the constructor to exist. Duplicate numbers would make ToDictionary
                // throw.
                var chs = this.MeasureChannels.ToDictionary(it => it.Number);

                // Each event is a bit of the "Код_НС" byte and is tied to a common event type and,
                // where it applies, the channel the fault belongs to. Bit 4 (shutdown) has no
                // channel.
                args.DefineEquipEvent(0, "Превышение расхода по каналу 1").DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_ExpenseVolume_Hi, chs[1]);
                args.DefineEquipEvent(1, "Ошибка измерения t1").DefineMeaning(CommonEventTypeEnum.Failure_TemperatureSensor, chs[1]);
                args.DefineEquipEvent(2, "Ошибка измерения t2").DefineMeaning(CommonEventTypeEnum.Failure_TemperatureSensor, chs[2]);
                args.DefineEquipEvent(3, "Ошибка измерения расхода по каналу 1").DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, chs[1]);
                args.DefineEquipEvent(4, "Выключение прибора").DefineMeaning(CommonEventTypeEnum.Shutdown_Equip);
                args.DefineEquipEvent(5, "Ошибка измерения t3").DefineMeaning(CommonEventTypeEnum.Failure_TemperatureSensor, chs[3]);
                args.DefineEquipEvent(6, "Превышение расхода по каналу 2").DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_ExpenseVolume_Hi, chs[2]);
                args.DefineEquipEvent(7, "Ошибка измерения расхода по каналу 2").DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, chs[2]);
            }
        }

        /// <summary>
        /// Every archive row's time is taken as the end of its interval.
        /// </summary>
        protected override TableRowTimeTypeEnum OnGetTableRowTimeType(TableInfo tableInfo)
        {
            return TableRowTimeTypeEnum.EndOfInterval;
        }
    }
}
