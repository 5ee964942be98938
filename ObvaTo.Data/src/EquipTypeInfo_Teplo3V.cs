/*
 * Describes one heat-meter device type to the surrounding framework. The constructor registers, in
 * one pass, the connection kinds, device settings, measured parameters (grouped into two heat
 * systems and five channels), status-word event groups and an hourly and a daily archive. The
 * overrides answer the base class's later calls: they fill settings from polled responses, check
 * them, lay out archive fields, name the status bits of each event group, decode the current E1old
 * value and validate bus addresses. Parameter and event-group names registered in the constructor
 * are the string keys that the later overrides look up, so a rename must be made on both sides.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    public class EquipTypeInfo_Teplo3V : EquipTypeInfo
    {
        #region Construction

        /// <summary>
        /// Every later override relies on the parameter names, channels, event groups and table ids
        /// registered here, so this setup must run before they are used. The base receives the
        /// TeploModbus category.
        /// </summary>
        internal EquipTypeInfo_Teplo3V(EquipTypeInfoSettings settings) : base (settings, EquipTypeCategoryEnum.TeploModbus)
        {
            this.Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;
            // Address 1 lies inside the 1 to 32 range accepted by ValidateBusAddress, so a newly
            // created device passes validation without editing.
            this.DefaultBusAddress = 1;

            // Each connection group is enabled for all connection cases. Dropping a line removes
            // that way of reaching the device.
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.ComPort, ConnectionTypeCaseEnum.All);
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.Modem, ConnectionTypeCaseEnum.All);
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.Radio, ConnectionTypeCaseEnum.All);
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

            #region Supported equip-settings

            // Equip Version         
            this.DefineSettings(new EquipSettingParam(309067, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;

            // Equip Serial Number
            this.DefineSettings(new EquipSettingParam(309001, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));

            // The list setting uses the keys "0" and "1". OnProcessEquipSettingResponses stores
            // the raw first value of the 309040 response under the same "UnitCode1" name, so the
            // device's answer must match one of these keys to map to a label.
            EquipSettingParam esParamUnitCode = this.DefineSettings(new EquipSettingParam(309040, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Режим по давлению", EquipSettingParamValueTypeEnum.List));
            esParamUnitCode.values.Add("0", "не измеряется");
            esParamUnitCode.values.Add("1", "измеряется");

            // MeasuringScheme is a free string filled from response 309030. OnCheckEquipSettings
            // reports NoSettings while it is blank.
            this.DefineSettings(new EquipSettingParam(309030, EquipSettingParamPurposeEnum.All, null, "MeasuringScheme", "Схема теплоснабжения", EquipSettingParamValueTypeEnum.String));
            this.SchemeSystemType = SchemeSystemTypeEnum.SO_GVS_Refill_HVS;
            #endregion

            #region Parameters

            this.DefineMeasureParam(new MeasureParam("Time", 309002, /*switchOff*/ new CommonParamEnum[] { CommonParamEnum.DateTime }));

            // E1old is read with the Program status-word format, unlike E1 to E3, which use
            // Binary. Only E1old gets special decoding of its current value in
            // OnGetEquipGroupValues.
            this.DefineMeasureParam(new MeasureParam("E1old", 309017, true, StatusWordFormatEnum.Program, /*switchOff*/ new CommonParamEnum[] { CommonParamEnum.StatusWord }));
            // Each status parameter gets an event group with the same name. OnGetEquipEvents
            // switches on these names to assign bit meanings, so the strings must match exactly.
            this.DefineEquipEventGroup(this.MeasureParams["E1old"], new EquipEventGroup("E1old", BitNumberStyleEnum.BitNumber));

            this.DefineMeasureParam(new MeasureParam("E1", 309018, true, StatusWordFormatEnum.Binary, /*switchOff*/ new CommonParamEnum[] { CommonParamEnum.StatusWord }));
            this.DefineEquipEventGroup(this.MeasureParams["E1"], new EquipEventGroup("E1", BitNumberStyleEnum.BitNumber));

            this.DefineMeasureParam(new MeasureParam("E2", 309019, true, StatusWordFormatEnum.Binary, /*switchOff*/ new CommonParamEnum[] { CommonParamEnum.StatusWord }));
            this.DefineEquipEventGroup(this.MeasureParams["E2"], new EquipEventGroup("E2", BitNumberStyleEnum.BitNumber));

            this.DefineMeasureParam(new MeasureParam("E3", 309022, true, StatusWordFormatEnum.Binary, /*switchOff*/ new CommonParamEnum[] { CommonParamEnum.StatusWord }));
            this.DefineEquipEventGroup(this.MeasureParams["E3"], new EquipEventGroup("E3", BitNumberStyleEnum.BitNumber));

            this.DefineMeasureParam(new MeasureParam("Pх", 309027, /*switchOff*/ new CommonParamEnum[] { CommonParamEnum.PressureColdWater }));
            this.DefineMeasureParam(new MeasureParam("Tх", 309066, /*switchOff*/ new CommonParamEnum[] { CommonParamEnum.TemperatureColdWater }));

            // Switched off through a parameter group rather than a single common parameter. The
            // archive layout later totals this parameter in minutes.
            this.DefineMeasureParam(new MeasureParam("Tотс_пит", 309065, /*switchOff*/ new CommonParamGroupEnum[] { CommonParamGroupEnum.TimeIdle }));

            this.DefineMeasureParam(new MeasureParam("Vгвс", 309062, /*switchOff*/ new CommonParamEnum[] { CommonParamEnum.VolumeConsumedGVS }));

            // Indexed by system number minus one: system 1 gets F1=309007 and Q1=309055, and
            // system 2 gets F2=309012 and Q2=309056.
            int[] n1 = new int[2] { 309007, 309012 },
                  n2 = new int[2] { 309055, 309056 };

            #region Measuring systems params

            for (int s = 1; s <= 2; ++s)
            {
                // Systems are numbered 1 and 2 and titled "ТВ 1" and "ТВ 2". Q1 and Q2 created
                // here are the names the archive layout looks up.
                var msystem = new MeasureSystem(s, string.Format("ТВ {0}", s));
                this.DefineMeasureSystem(msystem);

                this.DefineMeasureParam(new MeasureParam(msystem, "F" + s.ToString(), n1[s - 1], /*switchOff*/ new CommonParamGroupEnum[] { CommonParamGroupEnum.ThermalPowerSystem }));
                this.DefineMeasureParam(new MeasureParam(msystem, "Q" + s.ToString(), n2[s - 1], /*switchOff*/ new CommonParamGroupEnum[] { CommonParamGroupEnum.ThermalEnergyConsumed }));
            }

            #endregion

            #region Measuring channels params

            // Each array is indexed by channel number minus one. The temperature and pressure
            // arrays have four entries and the others five, which is why the loop below guards the
            // T and P parameters.
            int[] paramIndex_T = new int[] { 309003, 309004, 309008, 309009 },
                  paramIndex_P = new int[] { 309023, 309024, 309025, 309026 },
                  paramIndex_Vol = new int[] { 309005, 309006, 309010, 309011, 309020 },
                  paramIndex_W = new int[] { 309013, 309014, 309015, 309016, 309021 },
                  paramIndex_MW = new int[] { 309051, 309052, 309053, 309054, 309061 },
                  paramIndex_MVol = new int[] { 309057, 309058, 309059, 309060, 3090611 };

            // All five channels share this one group and are created with no measure system. Each
            // channel may take any of the listed scheme roles.
            var chGroup = new MeasureChannelGroup();
            this.DefineMeasureChannelGroup(chGroup);
            for (int ch = 1; ch <= 5; ++ch)
            {
                var measChannel = new MeasureChannel(chGroup, ch, string.Format("Канал {0}", ch), /*measSystem*/ null, SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.Refill);
                this.DefineMeasureChannel(measChannel);

                // For channel 2 this gives G2=309006, Gm2=309014, V2=309058 and M2=309052.
                this.DefineMeasureParam(new MeasureParam(measChannel, string.Format("G{0}", ch), paramIndex_Vol[ch - 1], /*switchOff*/ new CommonParamEnum[] { CommonParamEnum.ExpenseVolume }));
                this.DefineMeasureParam(new MeasureParam(measChannel, string.Format("Gm{0}", ch), paramIndex_W[ch - 1], /*switchOff*/ new CommonParamEnum[] { CommonParamEnum.ExpenseWeight }));
                this.DefineMeasureParam(new MeasureParam(measChannel, string.Format("V{0}", ch), paramIndex_MVol[ch - 1], /*switchOff*/ new CommonParamEnum[] { CommonParamEnum.Volume }));
                this.DefineMeasureParam(new MeasureParam(measChannel, string.Format("M{0}", ch), paramIndex_MW[ch - 1], /*switchOff*/ new CommonParamEnum[] { CommonParamEnum.Weight }));

                // Channel 5 would index paramIndex_T[4], past the end of a four-entry array. So
                // channel 5 gets only G5, Gm5, V5 and M5, while T1–T4 and P1–P4 exist for channels
                // 1 to 4.
                if (ch <= 4)
                {
                    this.DefineMeasureParam(new MeasureParam(measChannel, string.Format("T{0}", ch), paramIndex_T[ch - 1], /*switchOff*/ new CommonParamEnum[] { CommonParamEnum.Temperature }));
                    this.DefineMeasureParam(new MeasureParam(measChannel, string.Format("P{0}", ch), paramIndex_P[ch - 1], /*switchOff*/ new CommonParamEnum[] { CommonParamEnum.Pressure }));
                }
            }
            #endregion

            #endregion

            #region Archives

            // The hourly archive keeps up to 1080 rows and the daily one up to 365. The ids 309063
            // and 309064 are the keys matched in OnDefineTable and OnGetTableRowTimeType.
            this.DefineTable(new TableInfo(309063, TableKeyTypeEnum.Time, /*equipPollEnabled*/ true, ArchiveTypeEnum.Hour, /*limit*/ 1080, 0), null, null);
            this.DefineTable(new TableInfo(309064, TableKeyTypeEnum.Time, /*equipPollEnabled*/ true, ArchiveTypeEnum.Day, /*limit*/ 365, 0), null, null);

            #endregion
        }

        #endregion
        #region Public overrides

        /// <summary>
        /// Maps each polled setting response to a setting by its ParamId. A response with any other
        /// id is ignored.
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            foreach (RequestDef response in responses)
            {
                // Every response is parsed before its id is checked, including ignored ones, and
                // only the first parsed value is kept. The serial number goes into TempData, while
                // version, pressure mode and scheme go into the settings themselves.
                var r = ResponseData.Parse(response);
                // Equip version
                if (response.ParamId == 309067)
                    esProcessInfo.EquipSettingsInfo["Version"] = r.Values[0];

                // Serial Number
                else if (response.ParamId == 309001)
                    esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = r.Values[0];

                else if (response.ParamId == 309040)
                    esProcessInfo.EquipSettingsInfo["UnitCode1"] = r.Values[0];

                else if (response.ParamId == 309030)
                    esProcessInfo.EquipSettingsInfo["MeasuringScheme"] = r.Values[0];
            }
        }

        /// <summary>
        /// Returns the Version setting unchanged, which is the string filled from response 309067.
        /// </summary>
        public override string OnGetSoftwareVersion(EquipSettingsInfo equipSettingsInfo)
        {
            return equipSettingsInfo.Version;
        }

        /// <summary>
        /// The flags accumulate: a blank version together with a blank scheme yields NoVersion
        /// combined with NoSettings. Ok is returned only when the version and both settings are
        /// non-blank.
        /// </summary>
        protected override Data.EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            EquipSettingsCheckResultEnum checkResult = EquipSettingsCheckResultEnum.Ok;
            if (this.OnGetVersionGroup(equipSettings.Version) == -1)
                checkResult |= EquipSettingsCheckResultEnum.NoVersion;

            // The key evaluates to "UnitCode1", the name of the pressure-mode list setting defined
            // in the constructor.
            if (StringHelper.IsNullOrWhiteSpace(equipSettings["UnitCode" + (1).ToString()]) ||
                StringHelper.IsNullOrWhiteSpace(equipSettings["MeasuringScheme"]))
                checkResult |= EquipSettingsCheckResultEnum.NoSettings;

            return checkResult;
        }

        /// <summary>
        /// Only distinguishes blank from non-blank: null or whitespace gives -1, and any other
        /// version string, whatever its content, falls into group 0.
        /// </summary>
        protected override int OnGetVersionGroup(string version)
        {
            if (StringHelper.IsNullOrWhiteSpace(version))
                return -1;

            return 0;
        }

        /// <summary>
        /// Both archives share one field layout. A table with any other id gets no fields from
        /// here.
        /// </summary>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            switch (args.Table.ParamId)
            {
                case 309063:
                case 309064:
                    {
                        // The timestamp comes first, followed by the measured fields.
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime))));
                        // Fields are tied to parameters by looking up the names registered in the
                        // constructor, so each name here must exist there.
                        args.Fields.Add(new TableFieldInfo(this.MeasureParams["T1"], "T1", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)));
                        args.Fields.Add(new TableFieldInfo(this.MeasureParams["T2"], "T2", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)));
                        args.Fields.Add(new TableFieldInfo(this.MeasureParams["T3"], "T3", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)));
                        args.Fields.Add(new TableFieldInfo(this.MeasureParams["T4"], "T4", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)));

                        // Only P1 to P3 are archived, although P4 is defined as a parameter.
                        args.Fields.Add(new TableFieldInfo(this.MeasureParams["P1"], "P1", MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)));
                        args.Fields.Add(new TableFieldInfo(this.MeasureParams["P2"], "P2", MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)));
                        args.Fields.Add(new TableFieldInfo(this.MeasureParams["P3"], "P3", MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)));

                        // Masses, energies, idle time and volumes are registered through
                        // DefineMakeTotal, while temperatures and pressures are plain fields. Each
                        // reads a 4-byte float from the device and is stored as a double.
                        args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["M1"], "M1", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)));
                        args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["M2"], "M2", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)));
                        args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["M3"], "M3", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)));
                        args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["M4"], "M4", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)));
                        args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["M5"], "M5", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)));

                        args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Q1"], "Q1", MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)));
                        args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Q2"], "Q2", MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)));

                        // The status bytes are read as single device bytes and stored as UInt32
                        // through DefineEventPair. E1old is not archived.
                        args.DefineEventPair(new TableFieldInfo(this.MeasureParams["E1"], "E1", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(byte), 1)));
                        args.DefineEventPair(new TableFieldInfo(this.MeasureParams["E2"], "E2", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(byte), 1)));
                        args.DefineEventPair(new TableFieldInfo(this.MeasureParams["E3"], "E3", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(byte), 1)));

                        // The device width depends on the table: one byte in the hourly archive
                        // 309063 and a two-byte ushort in the daily archive 309064. Both are
                        // stored as a double in minutes.
                        args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Tотс_пит"], "Tотс_пит", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double, (args.Table.ParamId == 309063) ? new RealDeviceDataType(typeof(byte), 1) : new RealDeviceDataType(typeof(ushort), 2)));

                        // V1 to V5 and Vгвс are totals in cubic metres, using the same
                        // float-to-double mapping as the masses.
                        args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["V1"], "V1", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)));
                        args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["V2"], "V2", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)));
                        args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["V3"], "V3", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)));
                        args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["V4"], "V4", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)));
                        args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["V5"], "V5", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)));
                        args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Vгвс"], "Vгвс", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4)));
                    }
                    break;
            }
        }

        /// <summary>
        /// Handles only a current E1old value delivered as a ushort. In every other case it returns
        /// null.
        /// </summary>
        protected override EquipEventBitNumberGroup OnGetEquipGroupValues(EquipEventGroup equipEventGroup, object val, bool isCurrentValue, StatusWordFormatEnum statusWordFormat)
        {
            if (isCurrentValue && equipEventGroup.Name.StartsWith("E1old") && val is ushort)
            {
                ushort value = (ushort)val;
                // Keeps the high byte: 0x1234 / 0x100 = 0x12, so the low byte is discarded.
                value = (ushort)(((ushort)val) / 0x100);

                // GetBytes of a ushort yields two bytes, giving a 16-bit array. After the division
                // the upper byte is zero. On a little-endian machine bit 0 of the array is the
                // lowest bit of the original high byte, which is how the E1old bit numbers below
                // line up.
                var arEE = new BitNumberArray(new BitArray(BitConverter.GetBytes(value)));
                return new EquipEventBitNumberGroup(equipEventGroup, arEE);
            }

            return null;
        }

        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            // Channels are keyed by their Number, so indices 1 to 5 select the channels built in
            // the constructor loop. ToDictionary throws if two channels share a number.
            var measChDictionary = this.MeasureChannels.ToDictionary(it => it.Number);

            switch (args.EquipEventGroup.Name)
            {
                // E1old and E1 share the same bit meanings. Bit 0 is left undefined. Bits 1 to 3
                // flag pressures P3, P2 and P1, and bits 4 to 7 flag temperatures T4 down to T1,
                // each linked to the channel carrying that sensor.
                case "E1old":
                case "E1":
                    args.DefineEquipEvent(1, "Давление P3 вне диапазона 0.1 МПа - 1.6 МПа").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Pressure, new MeasureChannelBase[] { measChDictionary[3] });
                    args.DefineEquipEvent(2, "Давление P2 вне диапазона 0.1 МПа - 1.6 МПа").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Pressure, new MeasureChannelBase[] { measChDictionary[2] });
                    args.DefineEquipEvent(3, "Давление P1 вне диапазона 0.1 МПа - 1.6 МПа").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Pressure, new MeasureChannelBase[] { measChDictionary[1] });
                    args.DefineEquipEvent(4, "Температура T4 вне диапазона 0°С - 160°С").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature, new MeasureChannelBase[] { measChDictionary[4] });
                    args.DefineEquipEvent(5, "Температура T3 вне диапазона 0°С - 160°С").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature, new MeasureChannelBase[] { measChDictionary[3] });
                    args.DefineEquipEvent(6, "Температура T2 вне диапазона 0°С - 160°С").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature, new MeasureChannelBase[] { measChDictionary[2] });
                    args.DefineEquipEvent(7, "Температура T1 вне диапазона 0°С - 160°С").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature, new MeasureChannelBase[] { measChDictionary[1] });
                    break;
                // Bits 0 to 3 flag a flow above its upper limit for channels 4 down to 1. Bits 4
                // to 7 flag a flow below its lower limit for the same channels in the same order.
                case "E2":
                    args.DefineEquipEvent(0, "G4 > Gв4").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, new MeasureChannelBase[] { measChDictionary[4] });
                    args.DefineEquipEvent(1, "G3 > Gв3").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, new MeasureChannelBase[] { measChDictionary[3] });
                    args.DefineEquipEvent(2, "G2 > Gв2").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, new MeasureChannelBase[] { measChDictionary[2] });
                    args.DefineEquipEvent(3, "G1 > Gв1").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, new MeasureChannelBase[] { measChDictionary[1] });
                    args.DefineEquipEvent(4, "G4 < Gн4").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, new MeasureChannelBase[] { measChDictionary[4] });
                    args.DefineEquipEvent(5, "G3 < Gн3").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, new MeasureChannelBase[] { measChDictionary[3] });
                    args.DefineEquipEvent(6, "G2 < Gн2").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, new MeasureChannelBase[] { measChDictionary[2] });
                    args.DefineEquipEvent(7, "G1 < Gн1").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, new MeasureChannelBase[] { measChDictionary[1] });
                    break;
                // Only bits 6 and 7 carry meanings, upper and lower flow limits of channel 5.
                // Other E3 bits are left undefined.
                case "E3":
                    args.DefineEquipEvent(6, "G5 > Gв5").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, new MeasureChannelBase[] { measChDictionary[5] });
                    args.DefineEquipEvent(7, "G5 < Gн5").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, new MeasureChannelBase[] { measChDictionary[5] });
                    break;
            }
        }

        /// <summary>
        /// Gives display labels to raw values of device parameters, in the order of each array.
        /// Where two ids are passed together, both share one list.
        /// </summary>
        protected override void OnDefineEquipTypeParamInfos(DefineEquipTypeParamInfosEventArgs args)
        {
            EquipTypeParamInfoEx.DefineValues(args.Define(new int[] { 309032, 309033 }), new[] { "500П", "100П " });
            EquipTypeParamInfoEx.DefineValues(args.Define(new int[] { 309034, 309035 }), new[] { "1.391", "1.385" });
            args.Define(309036).DefineValues(new[] { "зима", "лето" });
            args.Define(309037).DefineValues(new[] { "договорное", "измеряется" });
            args.Define(309038).DefineValues(new[] { "0-5 мА", "4-20 мА" });
            args.Define(309039).DefineValues(new[] { "диагностировать НС", "не диагностировать НС" });
            // Uses the same two labels as the "0" and "1" keys of the UnitCode1 setting defined in
            // the constructor for this id.
            args.Define(309040).DefineValues(new[] { "не измеряется", "измеряется" });
        }

        /// <summary>
        /// Accepts 1 to 32 inclusive, so 0 and 33 are rejected.
        /// </summary>
        public override bool ValidateBusAddress(int busAddress)
        {
            return (1 <= busAddress && busAddress <= 32);
        }

        public override bool ValidateBusAddress(string busAddress)
        {
            int value;
            // Text that is non-numeric or too large for int fails TryParse and is rejected. "33"
            // parses but then fails the range check.
            if (int.TryParse(busAddress, out value))
                return this.ValidateBusAddress(value);

            return false;
        }
        /// <summary>
        /// Daily rows (309064) are stamped at the end of their interval. Every other table,
        /// including the hourly 309063, is stamped at the start of the next interval.
        /// </summary>
        protected override TableRowTimeTypeEnum OnGetTableRowTimeType(TableInfo tableInfo)
        {
            //Суточный
            if (tableInfo.ParamId == 309064)
                return TableRowTimeTypeEnum.EndOfInterval;

            //отчетный
            return TableRowTimeTypeEnum.StartNextInterval;
        }
        #endregion
    }
}
