/*
 * Describes a heat calculator that offers current parameters and hourly and daily archives. The
 * constructor registers everything the device offers: connection groups, device settings with
 * their allowed values, a measure system, two channels, and two archive tables. Those definitions
 * must exist before the later overrides run, because those overrides look up MeasureParams by
 * name. Setting responses are stored by parameter id, and OnCheckEquipSettings then checks that
 * the version and all four UnitCode values are present. When archives are read, UnitCode3 decides
 * whether a shared raw value becomes volume or weight, while UnitCode2 and Units1 choose the unit
 * and the divisor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    /// <summary>
    /// Тепловычислитель
    /// </summary>
    public class EquipTypeInfo_TSSh_1M_02 : EquipTypeInfo
    {
        /// <summary>
        /// The definition order matters here: the НС status parameter must exist before its event
        /// group is attached, and every name that OnDefineTable later looks up in MeasureParams
        /// (t1, Gv1, Q, Tраб and so on) must be defined below.
        /// </summary>
        internal EquipTypeInfo_TSSh_1M_02(EquipTypeInfoSettings settings)
            : base(settings, EquipTypeCategoryEnum.TSSh_1M_02)
        {
            // The two flags are combined, so this device type offers both current parameters and
            // archive tables.
            Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;

            // Each of these calls enables one connection group for all of its cases. Any group not
            // listed here is not registered for this device.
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

            #region Params

            // The version is a read-only string. Id 208000 matches the Version branch in
            // OnProcessEquipSettingResponses, and an empty result there makes OnCheckEquipSettings
            // report NoVersion.
            DefineSettings(new EquipSettingParam(208000, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;
            // Unlike the UnitCode settings, the serial number is stored in TempData when a
            // response arrives, and OnCheckEquipSettings does not require it.
            DefineSettings(new EquipSettingParam(208023, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));

            // This one local is reused for each list setting so that its values dictionary can be
            // filled right after DefineSettings returns it.
            EquipSettingParam item;

            // The keys are the raw strings stored in EquipSettingsInfo, and the values are what is
            // shown to the user.
            item = DefineSettings(new EquipSettingParam(208002, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Масштабный коэффициент", EquipSettingParamValueTypeEnum.List));
            item.values.Add("0", "0");
            item.values.Add("1", "1");
            item.values.Add("2", "2");

            // GetTableFieldSettings reads this value: "0" gives gigajoules, "1" gives
            // gigacalories. Any other value gives no field settings for thermal energy.
            item = DefineSettings(new EquipSettingParam(208003, EquipSettingParamPurposeEnum.All, null, "UnitCode2", "Единицы измерения тепловой энергии", EquipSettingParamValueTypeEnum.List));
            item.values.Add("0", "ГДж");
            item.values.Add("1", "Гкал");

            // OnMakePresentRowBegin reads this value: "0" sends the shared archive value to the
            // weight fields (M, Gm), and "1" sends it to the volume fields (V, Gv).
            item = DefineSettings(new EquipSettingParam(208004, EquipSettingParamPurposeEnum.All, null, "UnitCode3", "Единицы измерения количества воды", EquipSettingParamValueTypeEnum.List));
            item.values.Add("0", "т");
            item.values.Add("1", "м3");

            // Outside this constructor, this setting is only checked for presence in
            // OnCheckEquipSettings.
            item = DefineSettings(new EquipSettingParam(208005, EquipSettingParamPurposeEnum.All, null, "UnitCode4", "Измерение давления", EquipSettingParamValueTypeEnum.List));
            item.values.Add("0", "используются предустановленные значения");
            item.values.Add("1", "включено");

            #endregion

            SchemeSystemType = SchemeSystemTypeEnum.SO | SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.STV;

            // MeasureSystem
            MeasureSystem measureSystem;
            // This is the single measure system, number 1. It is kept in a local so that the НС
            // status word below is attached to it, while N, Q, Tраб and Tнс are defined with a
            // null owner.
            DefineMeasureSystem(measureSystem = new MeasureSystem(1, "ТС"));

            // MS
            DefineMeasureParam(new MeasureParam("Time", 208006, new CommonParamEnum[] { CommonParamEnum.DateTime }));
            DefineMeasureParam(new MeasureParam(null, "N", 208014, new CommonParamGroupEnum[] { CommonParamGroupEnum.ThermalPowerSystem }));
            DefineMeasureParam(new MeasureParam(null, "Q", 208017, new CommonParamGroupEnum[] { CommonParamGroupEnum.ThermalEnergyConsumed }));
            DefineMeasureParam(new MeasureParam(null, "Tраб", 208015, new CommonParamGroupEnum[] { CommonParamGroupEnum.TimeWork }));
            DefineMeasureParam(new MeasureParam(null, "Tнс", 208016, new CommonParamGroupEnum[] { CommonParamGroupEnum.TimeIdleStatusWord }));
            // НС is a binary status word. The next line builds an event group over it with
            // bit-number style, and OnGetEquipEvents fills in the bits when the group is named
            // "НС".
            DefineMeasureParam(new MeasureParam(measureSystem, "НС", 208018, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            DefineEquipEventGroup(MeasureParams["НС"], new EquipEventGroup("НС", BitNumberStyleEnum.BitNumber));

            // These arrays hold per-channel parameter ids, indexed by channel minus one. For
            // example, channel 2 gets temperature id 208011. V and M share one id, and so do Gv
            // and Gm, because the device reports a single quantity that UnitCode3 later assigns to
            // one of the pair.
            int[] params_08 = new int[] { 208010, 208011 };
            int[] params_35 = new int[] { 208019, 208020 };
            int[] params_67 = new int[] { 208012, 208013 };

            /// MeasureChannels
            MeasureChannelGroup measureChannelGroup;
            // There is one channel group holding two channels. Each channel may play any of the
            // listed scheme roles, such as supply, return, hot water or make-up.
            DefineMeasureChannelGroup(measureChannelGroup = new MeasureChannelGroup());
            for (int i = 1; i <= 2; i++)
            {
                MeasureChannel measureChannel;
                DefineMeasureChannel(measureChannel = new MeasureChannel(measureChannelGroup, i, string.Format("Канал {0}", i), null, new SchemeChannelTypeEnum[] { SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.Refill, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV }));

                // MC
                DefineMeasureParam(new MeasureParam(measureChannel, "t" + i.ToString(), params_08[i - 1], CommonParamEnum.Temperature));
                // Pressure is defined without a parameter id, unlike the other channel parameters.
                // The hourly archive still fills P1 and P2 by name.
                DefineMeasureParam(new MeasureParam(measureChannel, "P" + i.ToString(), CommonParamEnum.Pressure));
                DefineMeasureParam(new MeasureParam(measureChannel, "V" + i.ToString(), params_35[i - 1],    CommonParamEnum.Volume));
                DefineMeasureParam(new MeasureParam(measureChannel, "M" + i.ToString(), params_35[i - 1],    CommonParamEnum.Weight));
                DefineMeasureParam(new MeasureParam(measureChannel, "Gv" + i.ToString(), params_67[i - 1], CommonParamEnum.ExpenseVolume));
                DefineMeasureParam(new MeasureParam(measureChannel, "Gm" + i.ToString(), params_67[i - 1], CommonParamEnum.ExpenseWeight));
            }

            // Table ids 208021 and 208022 are the keys that OnDefineTable switches on. The hourly
            // table holds 2048 records and the daily table holds 1024.
            DefineTable(new TableInfo(208021, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 2048));
            DefineTable(new TableInfo(208022, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 1024));
        }

        /// <summary>
        /// Any version text that is not null or whitespace falls into group 0. For example, "" or "
        /// " gives -1, while any non-blank string gives 0.
        /// </summary>
        protected override int OnGetVersionGroup(string version)
        {
            if (StringHelper.IsNullOrWhiteSpace(version))
                return -1;

            return 0;
        }

        /// <summary>
        /// Problems are OR-ed into one flags value, so several can be reported together. For
        /// example, a missing version plus a missing UnitCode3 gives NoVersion and NoSettings. The
        /// loop checks UnitCode1 to UnitCode4 by building each name from the counter.
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;

            if (OnGetVersionGroup(equipSettings.Version) == -1)
                result |= EquipSettingsCheckResultEnum.NoVersion;

            for (int unitCode = 1; unitCode <= 4; unitCode++)
            {
                if (equipSettings["UnitCode" + unitCode.ToString()] == null)
                {
                    result |= EquipSettingsCheckResultEnum.NoSettings;
                    continue;
                }
            }

            return result;
        }

        /// <summary>
        /// Each response is parsed, and only its first value is stored, chosen by the request's
        /// parameter id. Id 208001 is matched but ignored, and ids with no case fall through
        /// silently. SerialNumber goes to TempData rather than to the settings themselves.
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            foreach (RequestDef requestDef in responses)
            {
                ResponseData responseData = ResponseData.Parse(requestDef);

                switch (requestDef.ParamId)
                {
                    case 208000:
                        esProcessInfo.EquipSettingsInfo["Version"] = responseData.Values[0];
                        break;
                    case 208023:
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = responseData.Values[0];
                        break;
                    case 208002:
                        esProcessInfo.EquipSettingsInfo["UnitCode1"] = responseData.Values[0];
                        break;
                    case 208003:
                        esProcessInfo.EquipSettingsInfo["UnitCode2"] = responseData.Values[0];
                        break;
                    case 208004:
                        esProcessInfo.EquipSettingsInfo["UnitCode3"] = responseData.Values[0];
                        break;
                    case 208005:
                        esProcessInfo.EquipSettingsInfo["UnitCode4"] = responseData.Values[0];
                        break;
                    case 208001:
                        break;
                }
            }
        }

        #region Архивы

        /// <summary>
        /// Builds the field layout for each archive record, keyed by table id. In each
        /// RealDeviceDataType the last two numbers step so that each field starts where the
        /// previous one ends. In the hourly record the time takes 4, t1 sits at 4 with width 2, t2
        /// at 6, the Gvm values at 8 and 10, and the pressures at 12 and 13 with width 1.
        /// </summary>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            switch (args.Table.ParamId)
            {
                case 208021:
                    {
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 4)));
                        // Temperatures are raw shorts divided by 100. For example, 6523 becomes
                        // 65.23 °C.
                        args.Fields.Add(new TableFieldInfo(MeasureParams["t1"], "t1", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100.0), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, 4, new TSSh1M02ArchiveStructure(1))));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["t2"], "t2", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100.0), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, 6, new TSSh1M02ArchiveStructure(2))));
                        // Gvm1 is read from the device but has no presentation type of its own.
                        // Gv1 and Gm1 have no device layout, and OnMakePresentRowBegin fills one
                        // of them from Gvm1. Their units come from GetTableFieldSettings through
                        // the VolumeExpense and WeightExpense groups.
                        args.Fields.Add(new TableFieldInfo("Gvm1", TableFieldDataType.Double, TableFieldDataType.None, new RealDeviceDataType(typeof(short), 2, 8, new TSSh1M02ArchiveStructure(3))));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["Gv1"], "Gv1", MeasureUnitGroupTypeEnum.VolumeExpense, TableFieldDataType.None, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["Gm1"], "Gm1", MeasureUnitGroupTypeEnum.WeightExpense, TableFieldDataType.None, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo("Gvm2", TableFieldDataType.Double, TableFieldDataType.None, new RealDeviceDataType(typeof(short), 2, 10, new TSSh1M02ArchiveStructure(4))));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["Gv2"], "Gv2", MeasureUnitGroupTypeEnum.VolumeExpense, TableFieldDataType.None, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["Gm2"], "Gm2", MeasureUnitGroupTypeEnum.WeightExpense, TableFieldDataType.None, TableFieldDataType.Double));
                        // Pressure is one raw byte divided by 10. For example, 6 becomes 0.6 MPa.
                        args.Fields.Add(new TableFieldInfo(MeasureParams["P1"], "P1", MeasureUnitTypeEnum.MegaPascal, new ConvertInfo(ConvertTypeEnum.Divide, 10.0), TableFieldDataType.Double, new RealDeviceDataType(typeof(byte), 1, 12, new TSSh1M02ArchiveStructure(5))));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["P2"], "P2", MeasureUnitTypeEnum.MegaPascal, new ConvertInfo(ConvertTypeEnum.Divide, 10.0), TableFieldDataType.Double, new RealDeviceDataType(typeof(byte), 1, 13, new TSSh1M02ArchiveStructure(6))));
                        break;
                    }
                case 208022:
                    {
                        // In the daily record the time takes 3. Tраб, Q, VM1 and VM2 follow at 3,
                        // 6, 9 and 12, each with width 3.
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 3)));
                        // Operating time is divided by 100 into hours and goes through
                        // DefineMakeDelta with ZeroValue_1_000_000. Q, V and M use 16777215
                        // instead, which equals 2^24 − 1, the largest value three bytes hold.
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tраб"], "Tраб", MeasureUnitTypeEnum.Hour, new ConvertInfo(ConvertTypeEnum.Divide, 100.0), TableFieldDataType.Double, new RealDeviceDataType(typeof(Int32), 3, 3, new TSSh1M02ArchiveStructure(8))), ZeroValue_1_000_000);
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Q"], "Q", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(Int32), 3, 6, new TSSh1M02ArchiveStructure(11))), 16777215);
                        // VM1 and VM2 are the raw daily totals. V1, M1, V2 and M2 have no device
                        // layout and are filled from them in OnMakePresentRowBegin.
                        args.Fields.Add(new TableFieldInfo("VM1", TableFieldDataType.Double, TableFieldDataType.None, new RealDeviceDataType(typeof(Int32), 3, 9, new TSSh1M02ArchiveStructure(13))));
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V1"], "V1", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.None, TableFieldDataType.Double), 16777215);
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M1"], "M1", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.None, TableFieldDataType.Double), 16777215);
                        args.Fields.Add(new TableFieldInfo("VM2", TableFieldDataType.Double, TableFieldDataType.None, new RealDeviceDataType(typeof(Int32), 3, 12, new TSSh1M02ArchiveStructure(15))));
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V2"], "V2", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.None, TableFieldDataType.Double), 16777215);
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M2"], "M2", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.None, TableFieldDataType.Double), 16777215);
                        break;
                    }
            }
        }

        /// <summary>
        /// Rows without a table are left unchanged. For each of the two channels, the raw field
        /// (Gvm for hourly, VM for daily) is copied into the weight field when UnitCode3 is "0", or
        /// into the volume field when it is "1", and the other field is set to null. For example,
        /// with UnitCode3 "1" and Gvm2 = 120, Gv2 becomes 120 and Gm2 becomes null. Any other
        /// UnitCode3 value, or a null raw value, leaves both fields unchanged.
        /// </summary>
        internal override void OnMakePresentRowBegin(MakePresentRowEventArgs args)
        {
            if (args.Table != null)
            {
                string unitCode3 = args.EquipSettings["UnitCode3"];

                if (args.Table.GetArchiveType() == ArchiveTypeEnum.Hour)
                {
                    for (int ch = 1; ch <= 2; ch++)
                    {
                        // The prefix-and-suffix search only confirms that the raw field exists and
                        // has a value. The fields are then reached by name through the indexer.
                        PresentField presentField = args.Fields.Values.Where(c => c.Field.Name.StartsWith("Gvm")).FirstOrDefault(c => c.Field.Name.EndsWith(ch.ToString()));
                        if (presentField != null && presentField.Value != null)
                        {
                            if (unitCode3 == "0")
                            {
                                args.Fields["Gm" + ch.ToString()].Value = args.Fields["Gvm" + ch.ToString()].Value;
                                args.Fields["Gv" + ch.ToString()].Value = null;
                            }
                            else if (unitCode3 == "1")
                            {
                                args.Fields["Gv" + ch.ToString()].Value = args.Fields["Gvm" + ch.ToString()].Value;
                                args.Fields["Gm" + ch.ToString()].Value = null;
                            }
                        }
                    }
                }
                else if (args.Table.GetArchiveType() == ArchiveTypeEnum.Day)
                {
                    for (int ch = 1; ch <= 2; ch++)
                    {
                        // The prefix "VM" does not match V1 or V2, so only the raw daily totals
                        // are found here.
                        PresentField presentField = args.Fields.Values.Where(c => c.Field.Name.StartsWith("VM")).FirstOrDefault(c => c.Field.Name.EndsWith(ch.ToString()));
                        if (presentField != null && presentField.Value != null)
                        {
                            if (unitCode3 == "0")
                            {
                                args.Fields["M" + ch.ToString()].Value = args.Fields["VM" + ch.ToString()].Value;
                                args.Fields["V" + ch.ToString()].Value = null;
                            }
                            else if (unitCode3 == "1")
                            {
                                args.Fields["V" + ch.ToString()].Value = args.Fields["VM" + ch.ToString()].Value;
                                args.Fields["M" + ch.ToString()].Value = null;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Every unit group uses the same divisor, 10 raised to Units1. For example, Units1 = 2
        /// turns a raw 12345 into 123.45. Volume is always given in cubic metres and weight in
        /// tonnes, whatever UnitCode3 says. Fields without a unit group, and thermal energy when
        /// UnitCode2 is neither "0" nor "1", get null.
        /// </summary>
        public override TableFieldSettings GetTableFieldSettings(TableFieldInfo tableField, EquipSettingsInfo equipSettings)
        {
            int unit2 = equipSettings.Units1;

            if (tableField.Settings != null && tableField.Settings.MeasureUnitGroup != null)
            {
                MeasureUnitGroupTypeEnum type = tableField.Settings.MeasureUnitGroup.Type;

                if (type == MeasureUnitGroupTypeEnum.ThermalEnergy)
                {
                    switch (equipSettings["UnitCode2"])
                    {
                        case "0": return new TableFieldSettings(MeasureUnitTypeEnum.GigaJoule, new ConvertInfo(ConvertTypeEnum.Divide, Math.Pow(10.0, unit2)));      // ГДж
                        case "1": return new TableFieldSettings(MeasureUnitTypeEnum.GigaCalorie, new ConvertInfo(ConvertTypeEnum.Divide, Math.Pow(10.0, unit2)));   // Гкал
                    }
                }
                else if (type == MeasureUnitGroupTypeEnum.Volume)
                {
                    return new TableFieldSettings(MeasureUnitTypeEnum.MeterCubic, new ConvertInfo(ConvertTypeEnum.Divide, Math.Pow(10.0, unit2)));                  // м3
                }
                else if (type == MeasureUnitGroupTypeEnum.Weight)
                {
                    return new TableFieldSettings(MeasureUnitTypeEnum.Ton, new ConvertInfo(ConvertTypeEnum.Divide, Math.Pow(10.0, unit2)));                         // т
                }
                else if (type == MeasureUnitGroupTypeEnum.VolumeExpense)
                {
                    return new TableFieldSettings(MeasureUnitTypeEnum.MeterCubicHour, new ConvertInfo(ConvertTypeEnum.Divide, Math.Pow(10.0, unit2)));              // м3/час
                }
                else if (type == MeasureUnitGroupTypeEnum.WeightExpense)
                {
                    return new TableFieldSettings(MeasureUnitTypeEnum.TonPerHour, new ConvertInfo(ConvertTypeEnum.Divide, Math.Pow(10.0, unit2)));                  // т/час
                }
            }

            return null;
        }

        /// <summary>
        /// Both archive tables are treated the same way: each row's time marks the start of the
        /// next interval.
        /// </summary>
        protected override TableRowTimeTypeEnum OnGetTableRowTimeType(TableInfo tableInfo)
        {
            return TableRowTimeTypeEnum.StartNextInterval;
        }

        #endregion

        #region События

        /// <summary>
        /// The lookup by channel number relies on the constructor having defined channels 1 and 2.
        /// ToDictionary would throw on a duplicate number, and the indexer would throw on a missing
        /// one. Events are only defined for the group named "НС".
        /// </summary>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            Dictionary<int, MeasureChannel> measureChannels = this.MeasureChannels.ToDictionary(it => it.Number);

            if (args.EquipEventGroup.Name == "НС")
            {
                // Faults on the return pipeline are tied to channel 2, and faults on the supply
                // pipeline to channel 1. The bits with no DefineMeaning call stay plain text
                // events with no common meaning.
                args.DefineEquipEvent(00, "Ошибка измерения давления обратного трубопровода").DefineMeaning(CommonEventTypeEnum.Failure_PressureSensor, measureChannels[2]);
                args.DefineEquipEvent(01, "Ошибка измерения давления прямого трубопровода").DefineMeaning(CommonEventTypeEnum.Failure_PressureSensor, measureChannels[1]);
                args.DefineEquipEvent(02, "Неисправна микросхема таймера DS1306");
                args.DefineEquipEvent(03, "Неисправна микросхема памяти AT25256");
                args.DefineEquipEvent(04, "Нет входной частоты с преобразователя обратного трубопровода");
                args.DefineEquipEvent(05, "Нет входной частоты с преобразователя прямого трубопровода");
                args.DefineEquipEvent(06, "Ошибка измерения температуры термопреобразователем сопротивления обратного трубопровода").DefineMeaning(CommonEventTypeEnum.Failure_TemperatureSensor, measureChannels[2]);
                args.DefineEquipEvent(07, "Ошибка измерения температуры термопреобразователем сопротивления прямого трубопровода").DefineMeaning(CommonEventTypeEnum.Failure_TemperatureSensor, measureChannels[1]);
                args.DefineEquipEvent(08, "Ошибка внешней памяти (архива данных)");
                // Bit 9 is not defined, so the defined bits run from 0 to 8 and from 10 to 15.
                args.DefineEquipEvent(10, "Измеренный расход превышает программно установленный в ВИБ").DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_ExpenseVolume_Hi);
                args.DefineEquipEvent(11, "Измеренный расход ниже программно установленного в ВИБ").DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_ExpenseVolume_Lo);
                args.DefineEquipEvent(12, "Измеренная разность температур меньше программно установленной в ВИБ").DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_DifferenceOfTemperatures_Lo);
                args.DefineEquipEvent(13, "Ошибка номера системы");
                // Both comparison events pass channel 1 and then channel 2, in the same order as
                // the description's comparison of the second value against the first.
                args.DefineEquipEvent(14, "Превышение расхода Qm2 > Qm1 (более 4 %)").DefineMeaning(CommonEventTypeEnum.ReverseMoreDirect_ExpenseWeight, measureChannels[1], measureChannels[2]);
                args.DefineEquipEvent(15, "Превышение температуры T2 > T1").DefineMeaning(CommonEventTypeEnum.ReverseMoreDirect_Temperature, measureChannels[1], measureChannels[2]);
            }
        }
        #endregion
    }

    /// <summary>
    /// Структура чтения архива тепловычислителей
    /// </summary>
    public class TSSh1M02ArchiveStructure
    {
        /// <summary>
        /// Код чтения
        /// </summary>
        public int ReadCode { get; private set; }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="readCode"></param>
        public TSSh1M02ArchiveStructure(int readCode)
        {
            // ReadCode is only set here. The hourly fields use codes 1 to 6, and the daily fields
            // use codes 8, 11, 13 and 15.
            this.ReadCode = readCode;
        }
    }
}
