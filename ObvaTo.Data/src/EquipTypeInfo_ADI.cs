/*
 * Describes one metering device type to the generic equipment layer. It declares which settings
 * and measured values exist and the parameter ids they are read under. It groups them into one
 * measure system with three channels and gives the byte layout of the hourly, daily and monthly
 * archives and four event journals. The constructor registers all of this, and the overrides work
 * on the registered names: setting responses are copied by parameter id into named entries, which
 * the contract-time, software-version and settings-check hooks read back. Table layouts and event
 * bits are supplied per table id or group name, using measure parameters looked up by the names
 * given in the constructor.
 */
using System;
using System.Collections.Generic;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{

    /// <summary>
    /// Sealed device description on the Modbus-family base; it declares no fields of its own, so
    /// all state lives in the base-class registries that the constructor fills.
    /// </summary>
    public sealed class EquipTypeInfo_ADI : EquipTypeInfoGallezaModbus
    {
        /// <summary>
        /// Registration order matters where a later call looks up an earlier one by name. The
        /// "События" measure parameter must exist before the event group is attached to it, and
        /// every name that OnDefineTable reads from MeasureParams must be registered here.
        /// </summary>
        internal EquipTypeInfo_ADI(EquipTypeInfoSettings settings)
            : base(settings)
        {
            // The device is declared as offering both current parameters and archives; the archive
            // side is backed by the tables defined at the end of this constructor.
            Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;
            DefaultBusAddress = 1;

            // Настройки

            base.DefineSettings(new EquipSettingParam(146000, EquipSettingParamPurposeEnum.All, null, "UnitCode1",
            "Тип устройства", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;

            base.DefineSettings(new EquipSettingParam(146001, EquipSettingParamPurposeEnum.All, null, "UnitCode2",
                        "Аппаратная версия", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;

            base.DefineSettings(new EquipSettingParam(146002, EquipSettingParamPurposeEnum.All, null, "UnitCode3",
                        "Программная версия", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;

            base.DefineSettings(new EquipSettingParam(146003, EquipSettingParamPurposeEnum.All, null, "UnitCode4",
                        "Контрольная сумма ПО", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;

            // This entry and the checksum entries below pass no value-type argument, so they take
            // whatever type the EquipSettingParam constructor defaults to.
            base.DefineSettings(new EquipSettingParam(146005, EquipSettingParamPurposeEnum.All, null, "UnitCode5",
                        "Контрольная сумма настроек")).ReadOnly = true;

            // List-type setting: each key added to values is a raw code as the device returns it,
            // paired with its model label.
            EquipSettingParam eSetting7 = base.DefineSettings(new EquipSettingParam(146007, EquipSettingParamPurposeEnum.All, null, "UnitCode6",
                        "Модель", EquipSettingParamValueTypeEnum.List));
            eSetting7.values.Add("0", "АДИ-0-0");
            eSetting7.values.Add("1", "АДИ-1-0");
            eSetting7.values.Add("2", "АДИ-0-1");
            eSetting7.values.Add("3", "АДИ-1-1");

            base.DefineSettings(new EquipSettingParam(146008, EquipSettingParamPurposeEnum.All, null, "SerialNumber",
                        "Заводской номер прибора", EquipSettingParamValueTypeEnum.String));

            // UnitCode7 and UnitCode8 share ids 146013 and 146014 with the ContractTime and
            // ContractDay measure parameters defined below, and OnCheckEquipSettings requires both
            // to be non-null.
            base.DefineSettings(new EquipSettingParam(146013, EquipSettingParamPurposeEnum.All, null, "UnitCode7",
                        "Отчётный час", EquipSettingParamValueTypeEnum.String));

            base.DefineSettings(new EquipSettingParam(146014, EquipSettingParamPurposeEnum.All, null, "UnitCode8",
                        "Отчетные сутки", EquipSettingParamValueTypeEnum.String));

            EquipSettingParam eSetting9 = base.DefineSettings(new EquipSettingParam(146015, EquipSettingParamPurposeEnum.All, null, "UnitCode9",
                        "Наличие Питерфлоу", EquipSettingParamValueTypeEnum.List));
            // DefaultValue "0" selects the "нет" entry of this list.
            eSetting9.DefaultValue = "0";
            eSetting9.values.Add("0", "нет");
            eSetting9.values.Add("1", "есть");

            // The entries below carry the Equip purpose instead of All;
            // OnProcessEquipSettingResponses still fills them, but they are not part of the
            // UnitCode1–9 null test in OnCheckEquipSettings.
            base.DefineSettings(new EquipSettingParam(146006, EquipSettingParamPurposeEnum.Equip, null, "CrcCalibration",
                                        "Контрольная сумма калибровок")).ReadOnly = true;

            base.DefineSettings(new EquipSettingParam(146004, EquipSettingParamPurposeEnum.Equip, null, "CrcSoftware2",
                                        "Контрольная сумма метрологически незначимой части ПО")).ReadOnly = true;

            // Id 146001 is registered a second time here as Version, and the response handler
            // fills this entry and UnitCode2 from the same reply.
            base.DefineSettings(new EquipSettingParam(146001, EquipSettingParamPurposeEnum.Equip, null, "Version",
                               "Версия прибора", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;

            // The system kinds listed here match the channel type flags given to all three
            // channels below.
            SchemeSystemType = SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.Pressure | SchemeSystemTypeEnum.STV;

            // Измеряемые параметры

            DefineMeasureParam(new MeasureParam("Time", 146035, CommonParamEnum.DateTime));
            // ContractTime and ContractDay are read back by name in OnGetContractTimeInfo through
            // GetMeasureParamValueFromEquipSettings.
            DefineMeasureParam(new MeasureParam("ContractTime", 146013, CommonParamEnum.ContractTime));
            DefineMeasureParam(new MeasureParam("ContractDay", 146014, CommonParamEnum.ContractDay));
            // The checksum measure parameters reuse the ids of settings UnitCode4, UnitCode5 and
            // CrcCalibration.
            DefineMeasureParam(new MeasureParam("КСПО", 146003, CommonParamEnum.CrcSoftware));
            DefineMeasureParam(new MeasureParam("КС", 146005, CommonParamEnum.CrcSettings));
            DefineMeasureParam(new MeasureParam("КСК", 146006, CommonParamEnum.CrcCalibration));

            // Single measure system numbered 1; the status word, the run-time counters and all
            // three channels are attached to it.
            MeasureSystem msIS = new MeasureSystem(1, "ИС");
            DefineMeasureSystem(msIS);
            // V and P hold read ids for channels 1 and 2, indexed by channel number minus one:
            // channel 1 reads 146039 and 146041, and channel 2 reads 146040 and 146042.
            int[] V = new int[] { 146039, 146040 }; // объемы
            int[] P = new int[] { 146041, 146042 }; // давления

            // The name "События" is the key later used for the event group and for the archive
            // event field, so renaming it breaks both lookups.
            DefineMeasureParam(new MeasureParam(msIS, "События", 146046, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            DefineMeasureParam(new MeasureParam(msIS, "Tнараб", 146048, CommonParamGroupEnum.TimeWork));
            DefineMeasureParam(new MeasureParam(msIS, "Tбез_пит", 146049, CommonParamEnum.TimeIdlePowerLack));

            MeasureChannelGroup mcg = new MeasureChannelGroup();
            DefineMeasureChannelGroup(mcg);
            // mc is reused for each channel and ends up pointing at channel 3 when the LIN
            // parameters are defined.
            MeasureChannel mc = null;

            // i runs 1..2, so V[i - 1] and P[i - 1] stay inside the two-element arrays; another
            // pulse channel would need both arrays extended.
            for (int i = 1; i <= 2; i++)
            {
                mc = new MeasureChannel(mcg, i, string.Format("Канал {0}", i), msIS,
                       SchemeChannelTypeEnum.Pressure
                       | SchemeChannelTypeEnum.HVS
                       | SchemeChannelTypeEnum.STV
                       | SchemeChannelTypeEnum.GVS_in
                       | SchemeChannelTypeEnum.GVS_out
                       | SchemeChannelTypeEnum.Refill);
                DefineMeasureChannel(mc);

                DefineMeasureParam(new MeasureParam(mc, "V" + i.ToString(), V[i - 1], CommonParamEnum.Volume));
                DefineMeasureParam(new MeasureParam(mc, "P" + i.ToString(), P[i - 1], CommonParamEnum.Pressure));
                // The min/max pressure parameters get no read id; they are bound to the archive
                // fields P1_min through P2_max in OnDefineTable.
                DefineMeasureParam(new MeasureParam(mc, "P" + i.ToString() + "_min", CommonParamEnum.PressureMin));
                DefineMeasureParam(new MeasureParam(mc, "P" + i.ToString() + "_max", CommonParamEnum.PressureMax));
            }

            // Channel 3 is built outside the loop and carries flow rate and direction volumes
            // instead of a volume and pressure pair; string.Format with no arguments just returns
            // the literal.
            mc = new MeasureChannel(mcg, 3, string.Format("Канал 3 LIN"), msIS,
                       SchemeChannelTypeEnum.Pressure
                       | SchemeChannelTypeEnum.HVS
                       | SchemeChannelTypeEnum.STV
                       | SchemeChannelTypeEnum.GVS_in
                       | SchemeChannelTypeEnum.GVS_out
                       | SchemeChannelTypeEnum.Refill);
            DefineMeasureChannel(mc);

            // Значения мгновенного расхода для таблиц
            DefineMeasureParam(new MeasureParam(mc, "G_LIN_min", CommonParamEnum.ExpenseVolumeMin));
            DefineMeasureParam(new MeasureParam(mc, "G_LIN_max", CommonParamEnum.ExpenseVolumeMax));

            // Instantaneous flow and the forward and reverse volumes are read from ids
            // 146036–146038; the two direction volumes also feed the V_LIN total and delta archive
            // fields.
            DefineMeasureParam(new MeasureParam(mc, "G_LIN", 146036, CommonParamEnum.ExpenseVolume));
            DefineMeasureParam(new MeasureParam(mc, "V_LIN_плюс", 146037, CommonParamEnum.VolumeDirect));
            DefineMeasureParam(new MeasureParam(mc, "V_LIN_минус", 146038, CommonParamEnum.VolumeReverse));

            // Attaches an event group to the status word; OnGetEquipEvents names bits 0–12 by
            // matching this same group name string.
            DefineEquipEventGroup(MeasureParams["События"], new EquipEventGroup("События", BitNumberStyleEnum.BitNumber));

            // The three time-keyed archives (hour, day, month) share one field layout in
            // OnDefineTable.
            DefineTable(new TableInfo(146063, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 2048, 64));
            DefineTable(new TableInfo(146064, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 512, 64));
            DefineTable(new TableInfo(146065, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 60, 64));
            // Four index-keyed tables with ArchiveTypeEnum.None share the event-journal layout;
            // their ids must stay in step with the case labels in OnDefineTable, or that method
            // adds no fields for them.
            DefineTable(new TableInfo(146066, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 48, 64));
            DefineTable(new TableInfo(146067, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 48, 64));
            DefineTable(new TableInfo(146068, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 48, 64));
            DefineTable(new TableInfo(146069, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 48, 64));
        }

        /// <summary>
        /// Every response is parsed, then routed by ParamId. Only the first parsed value is stored,
        /// and ids without a case, such as measure id 146035, are ignored. SerialNumber goes to
        /// TempData rather than to the named settings, so it is not among the entries
        /// OnCheckEquipSettings tests.
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            foreach (RequestDef request in responses)
            {
                ResponseData rd = ResponseData.Parse(request);
                switch (request.ParamId)
                {
                    case 146000: esProcessInfo.EquipSettingsInfo["UnitCode1"] = rd.Values[0]; break;
                    // One reply for 146001 fills both UnitCode2 and the Version entry registered
                    // under the same id.
                    case 146001: esProcessInfo.EquipSettingsInfo["UnitCode2"] = rd.Values[0]; esProcessInfo.EquipSettingsInfo["Version"] = rd.Values[0]; break;
                    case 146002: esProcessInfo.EquipSettingsInfo["UnitCode3"] = rd.Values[0]; break;
                    case 146003: esProcessInfo.EquipSettingsInfo["UnitCode4"] = rd.Values[0]; break;
                    case 146005: esProcessInfo.EquipSettingsInfo["UnitCode5"] = rd.Values[0]; break;
                    case 146007: esProcessInfo.EquipSettingsInfo["UnitCode6"] = rd.Values[0]; break;
                    case 146008: esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = rd.Values[0]; break;
                    case 146013: esProcessInfo.EquipSettingsInfo["UnitCode7"] = rd.Values[0]; break;
                    case 146014: esProcessInfo.EquipSettingsInfo["UnitCode8"] = rd.Values[0]; break;
                    case 146015: esProcessInfo.EquipSettingsInfo["UnitCode9"] = rd.Values[0]; break;
                    case 146006: esProcessInfo.EquipSettingsInfo["CrcCalibration"] = rd.Values[0]; break;
                    case 146004: esProcessInfo.EquipSettingsInfo["CrcSoftware2"] = rd.Values[0]; break;
                }
            }
        }

        /// <summary>
        /// The software version is the value stored for id 146002 under UnitCode3.
        /// </summary>
        public override string OnGetSoftwareVersion(EquipSettingsInfo equipSettingsInfo)
        {
            return equipSettingsInfo["UnitCode3"];
        }

        /// <summary>
        /// Defaults are day 1, UTC start hour 1 and contract time zero; utcHourBeg stays 1 on every
        /// path, and the other two change only when their parameter passes the checks below.
        /// </summary>
        protected override ContractTimeInfo OnGetContractTimeInfo(EquipSettingsInfo equipSettingsInfo)
        {
            int contractDay = 1;
            int utcHourBeg = 1;
            TimeSpan contractTime = TimeSpan.Zero;

            string temp = GetMeasureParamValueFromEquipSettings("ContractDay", equipSettingsInfo);
            // Day values 1–31 are shifted forward by one, with 31 wrapping to 1: 15 gives 16, and
            // 31 gives 1. Anything unparseable or outside that range keeps the default 1.
            if (temp != null && int.TryParse(temp, out int iTemp) && iTemp >= 1 && iTemp <= 31)
            {
                contractDay = iTemp == 31 ? 1 : (iTemp + 1);
            }

            temp = GetMeasureParamValueFromEquipSettings("ContractTime", equipSettingsInfo);
            if (temp != null)
            {
                // An integer is taken as a whole hour from 0 to 23; a non-integer string is tried
                // as an invariant-culture TimeSpan such as "08:30".
                if (int.TryParse(temp, out iTemp))
                {
                    if (iTemp >= 0 && iTemp <= 23)
                    {
                        contractTime = new TimeSpan(iTemp, 0, 0);
                    }
                }
                else
                {
                    if (TimeSpan.TryParse(temp, System.Globalization.CultureInfo.InvariantCulture, out TimeSpan tsCt))
                    {
                        contractTime = tsCt;
                    }
                }

                // Once a value is present, it is shifted forward one hour, with 23:00 wrapping to
                // zero: "5" gives 06:00 and "23" gives 00:00. An integer outside 0–23, or an
                // unparseable string, leaves zero, which this step turns into 01:00.
                contractTime = contractTime == new TimeSpan(23, 0, 0) ? TimeSpan.Zero : contractTime + new TimeSpan(1, 0, 0);
            }

            return new ContractTimeInfo(utcHourBeg, contractDay, contractTime);
        }

        /// <summary>
        /// Every non-blank version maps to group 0; -1 marks a missing version and is the value
        /// OnCheckEquipSettings tests for NoVersion.
        /// </summary>
        protected override int OnGetVersionGroup(string version)
        {
            if (StringHelper.IsNullOrWhiteSpace(version))
                return -1;

            return 0;
        }

        /// <summary>
        /// Adds field layouts by table id, and ids without a case leave args untouched. Each
        /// RealDeviceDataType gives a source type, a byte length and a byte offset into the device
        /// record.
        /// </summary>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            switch (args.Table.ParamId)
            {
                // Почасовой, посуточный, помесячный
                case 146063:
                case 146064:
                case 146065:
                    // The time stamp takes 6 bytes at offset 10, and the fields follow back to
                    // back, each offset being the previous offset plus its length (float 4, double
                    // 8, byte 1, UInt16 2), up to byte 134. Inserting or resizing a field means
                    // shifting every later offset.
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(UInt32), 6, 10)));
                    // Pressure and LIN flow min/max are floats widened to double; every
                    // MeasureParams key here must match a name registered in the constructor.
                    args.Fields.Add(new TableFieldInfo(MeasureParams["P1"], "P1", MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 16)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["P2"], "P2", MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 20)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["P1_min"], "P1_min", MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 24)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["P2_min"], "P2_min", MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 28)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["P1_max"], "P1_max", MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 32)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["P2_max"], "P2_max", MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 36)));

                    args.Fields.Add(new TableFieldInfo(MeasureParams["G_LIN_min"], "G_LIN_min", MeasureUnitTypeEnum.MeterCubicHour, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 40)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["G_LIN_max"], "G_LIN_max", MeasureUnitTypeEnum.MeterCubicHour, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 44)));

                    // Each direction volume appears twice: a 4-byte float through DefineMakeTotal
                    // and an 8-byte double "_итог" field through DefineMakeDelta, both bound to
                    // the same measure parameter.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V_LIN_плюс"], "V_LIN_плюс", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 48)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V_LIN_минус"], "V_LIN_минус", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 52)));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V_LIN_плюс"], "V_LIN_плюс_итог", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 56)), double.MaxValue);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V_LIN_минус"], "V_LIN_минус_итог", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 64)), double.MaxValue);
                    // The pulse weights are plain fields in litres per impulse, not tied to any
                    // measure parameter.
                    args.Fields.Add(new TableFieldInfo("V1_вес_имп", MeasureUnitTypeEnum.LiterPerImpulse, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 72)));
                    args.Fields.Add(new TableFieldInfo("V2_вес_имп", MeasureUnitTypeEnum.LiterPerImpulse, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 76)));
                    // V1 and V2 repeat the LIN pattern, with float totals at 80 and 84 and double
                    // "_итог" deltas at 88 and 96.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V1"], "V1", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 80)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V2"], "V2", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 84)));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V1"], "V1_итог", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 88)), double.MaxValue);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V2"], "V2_итог", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 96)), double.MaxValue);
                    args.Fields.Add(new TableFieldInfo("DI", TableFieldDataType.Byte, TableFieldDataType.Byte, new RealDeviceDataType(typeof(byte), 1, 104)));
                    args.Fields.Add(new TableFieldInfo("DO", TableFieldDataType.Byte, TableFieldDataType.Byte, new RealDeviceDataType(typeof(byte), 1, 105)));
                    // Source type UInt64 with a length of 4 bytes at offset 106; the field is
                    // exposed as Int32 through DefineEventPair for the "События" parameter.
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["События"], "События", TableFieldDataType.Int32, new RealDeviceDataType(typeof(UInt64), 4, 106)));
                    args.Fields.Add(new TableFieldInfo("КСК", TableFieldDataType.UInt16, new RealDeviceDataType(typeof(UInt16), 2, 110)));
                    args.Fields.Add(new TableFieldInfo("КСН", TableFieldDataType.UInt16, new RealDeviceDataType(typeof(UInt16), 2, 112)));

                    // The running-time counters are UInt32 minutes; their delta fields pass
                    // ZeroValue_UInt32 where the volume deltas pass double.MaxValue.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tнараб"], "Tнараб", MeasureUnitTypeEnum.Minute,
                        TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 114)));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tнараб"], "Tнараб_итог", MeasureUnitTypeEnum.Minute,
                        TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 118)), ZeroValue_UInt32);
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tбез_пит"], "Tбез_пит", MeasureUnitTypeEnum.Minute,
                        TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 122)));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tбез_пит"], "Tбез_пит_итог", MeasureUnitTypeEnum.Minute,
                        TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 126)), ZeroValue_UInt32);

                    // The last field occupies bytes 130–133, closing the record at 134.
                    args.Fields.Add(new TableFieldInfo("Расходомер", TableFieldDataType.UInt32, TableFieldDataType.UInt32, new RealDeviceDataType(typeof(UInt32), 4, 130)));
                    break;
                // Журнал событий
                case 146066:
                case 146067:
                case 146068:
                case 146069:
                    // Index carries no device data type, unlike every other field here; the device
                    // fields run back to back from offset 10 to byte 56, following the same offset
                    // rule as the archives.
                    args.Fields.Add(new TableFieldInfo("Index", new TableFieldDataType(typeof(Int32))));
                    args.Fields.Add(new TableFieldInfo("Тип_события", TableFieldDataType.Byte, new RealDeviceDataType(typeof(byte), 1, 10)));
                    args.Fields.Add(new TableFieldInfo("Нараб", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(UInt64), 4, 11)));
                    args.Fields.Add(new TableFieldInfo("Время_внешн", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(UInt64), 4, 15)));
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(UInt32), 6, 19)));
                    args.Fields.Add(new TableFieldInfo("Тип_значения", TableFieldDataType.Byte, new RealDeviceDataType(typeof(byte), 1, 25)));
                    args.Fields.Add(new TableFieldInfo("Тип_переменной", TableFieldDataType.UInt16, new RealDeviceDataType(typeof(UInt16), 2, 26)));
                    args.Fields.Add(new TableFieldInfo("Значение_стар", TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 28)));
                    args.Fields.Add(new TableFieldInfo("Значение_нов", TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 36)));
                    args.Fields.Add(new TableFieldInfo("ID_ключа", TableFieldDataType.SByte, new RealDeviceDataType(typeof(float), 4, 44)));
                    args.Fields.Add(new TableFieldInfo("Ошибки", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(UInt64), 4, 48)));
                    args.Fields.Add(new TableFieldInfo("Номер_события", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(UInt64), 4, 52)));
                    break;
            }
        }

        /// <summary>
        /// result starts at Ok, and each failed test ORs in a flag, so one call can report
        /// NoVersion and NoSettings together.
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;

            if (OnGetVersionGroup(equipSettings.Version) == -1)
            {
                result |= EquipSettingsCheckResultEnum.NoVersion;
            }

            // Any of UnitCode1–UnitCode9 being null flags NoSettings; SerialNumber, CrcCalibration
            // and CrcSoftware2 are not part of this test.
            if (equipSettings["UnitCode1"] == null || equipSettings["UnitCode2"] == null ||
                equipSettings["UnitCode3"] == null || equipSettings["UnitCode4"] == null ||
                equipSettings["UnitCode5"] == null || equipSettings["UnitCode6"] == null ||
                equipSettings["UnitCode7"] == null || equipSettings["UnitCode8"] == null ||
                equipSettings["UnitCode9"] == null
                )
            {
                result |= EquipSettingsCheckResultEnum.NoSettings;
            }

            // Integer-indexed entries 7 and 8 are range-checked against 0–23 and 1–31, the same
            // ranges OnGetContractTimeInfo accepts for contract hour and day; an out-of-range
            // value adds NoSettings.
            if (equipSettings[7] < 0 || equipSettings[7] > 23)
            {
                result |= EquipSettingsCheckResultEnum.NoSettings;
            }

            if (equipSettings[8] < 1 || equipSettings[8] > 31)
            {
                result |= EquipSettingsCheckResultEnum.NoSettings;
            }

            return result;
        }

        /// <summary>
        /// Names the bits of the status-word group only. The name test must match the group
        /// registered in the constructor, and other groups get no events.
        /// </summary>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            if (args.EquipEventGroup.Name == "События")
            {
                // Bits 0–12 are numbered directly, as BitNumberStyleEnum.BitNumber was given for
                // this group.
                args.DefineEquipEvent(0, "Калибровки разрешены");
                args.DefineEquipEvent(1, "Доступ к изменению параметров настройки разрешен");
                args.DefineEquipEvent(2, "Сбой АЦП");
                args.DefineEquipEvent(3, "Сбой flash");
                args.DefineEquipEvent(4, "P1 min");
                args.DefineEquipEvent(5, "P1 max");
                args.DefineEquipEvent(6, "P2 min");
                args.DefineEquipEvent(7, "P2 max");
                args.DefineEquipEvent(8, "Нет связи по LIN");
                args.DefineEquipEvent(9, "Было изменение настроек");
                args.DefineEquipEvent(10, "Отключение питания");
                args.DefineEquipEvent(11, "Авторизация по ключу");
                args.DefineEquipEvent(12, "Факт выполнения калибровок");
            }
        }
    }
}
