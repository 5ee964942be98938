/*
 * Describes the СКМ-2 metering device type to the rest of the program: its connection groups,
 * device settings, measurement systems and channels, archive tables and status-word events. The
 * constructor registers every parameter by name, and OnDefineTable and OnGetEquipEvents later look
 * those names up in MeasureParams, so names such as "Q1", "Vреверс2" or "НСобщ_1" must match in
 * both places. Settings responses fill Version and the six UnitCode entries, which
 * OnCheckEquipSettings then requires. Each archive row carries raw energy, volume and mass
 * counters next to a unit-code byte. OnMakePresentRowBegin scales those raw counters into the
 * computed Q, V and M fields, while OnGetEquipGroupValues and OnGetEquipEvents split shared status
 * words into per-system bit groups.
 */
#pragma warning disable 1591

namespace ObvaTo.Data
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Данные о типе оборудования СКМ-2.
    /// </summary>
    public sealed class EquipTypeInfo_SKM_2 : EquipTypeInfo
    {
        #region Constructors and destructor

        /// <summary>
        /// Builds the whole type description in one pass, and the order inside matters: a
        /// MeasureChannelGroup must be defined before the channels that reference it, and each
        /// status-word parameter must be defined before the DefineEquipEventGroup call that fetches
        /// it back from MeasureParams by name.
        /// </summary>
        internal EquipTypeInfo_SKM_2(EquipTypeInfoSettings settings) : base(settings, EquipTypeCategoryEnum.SKM_2)
        {
            // The type offers current parameters and archives only; both archive tables are
            // defined at the end of this constructor.
            this.Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;
            this.DefaultBusAddress = 1;

            #region Connection groups

            // Every connection group below is enabled with ConnectionTypeCaseEnum.All, so there is
            // no per-case restriction; supporting another channel type means adding one more line
            // of the same form.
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
            #endregion

            #region EquipSettings

            // The device version is read from the device under param id 150000 and cannot be
            // edited; OnProcessEquipSettingResponses stores it as Version, and
            // OnCheckEquipSettings flags NoVersion while it is null or blank.
            this.DefineSettings(new EquipSettingParam(150000, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;

            // The serial number is read under id 150001, but OnProcessEquipSettingResponses keeps
            // it in TempData rather than in the settings themselves, so OnCheckEquipSettings never
            // checks it.
            this.DefineSettings(new EquipSettingParam(150001, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));

            // UnitCode1 to UnitCode5 are list settings with the same two entries, keyed "0" and
            // "1"; their ids 150017 to 150021 are the ones matched in
            // OnProcessEquipSettingResponses, and OnCheckEquipSettings reports NoSettings while
            // any of them is missing.
            EquipSettingParam UnitCode1 = this.DefineSettings(new EquipSettingParam(150017, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Единицы измерения 1-oго преобразователя расхода.", EquipSettingParamValueTypeEnum.List));
            UnitCode1.values.Add("0", "м3");
            UnitCode1.values.Add("1", "т");

            EquipSettingParam UnitCode2 = this.DefineSettings(new EquipSettingParam(150018, EquipSettingParamPurposeEnum.All, null, "UnitCode2", "Единицы измерения 2-oго преобразователя расхода.", EquipSettingParamValueTypeEnum.List));
            UnitCode2.values.Add("0", "м3");
            UnitCode2.values.Add("1", "т");

            EquipSettingParam UnitCode3 = this.DefineSettings(new EquipSettingParam(150019, EquipSettingParamPurposeEnum.All, null, "UnitCode3", "Единицы измерения 3-oго преобразователя расхода.", EquipSettingParamValueTypeEnum.List));
            UnitCode3.values.Add("0", "м3");
            UnitCode3.values.Add("1", "т");

            EquipSettingParam UnitCode4 = this.DefineSettings(new EquipSettingParam(150020, EquipSettingParamPurposeEnum.All, null, "UnitCode4", "Единицы измерения 4-oго преобразователя расхода.", EquipSettingParamValueTypeEnum.List));
            UnitCode4.values.Add("0", "м3");
            UnitCode4.values.Add("1", "т");

            EquipSettingParam UnitCode5 = this.DefineSettings(new EquipSettingParam(150021, EquipSettingParamPurposeEnum.All, null, "UnitCode5", "Единицы измерения 5-oго преобразователя расхода.", EquipSettingParamValueTypeEnum.List));
            UnitCode5.values.Add("0", "м3");
            UnitCode5.values.Add("1", "т");

            // The sixth unit setting covers thermal energy, not a flow converter, has three
            // choices instead of two and uses id 150061, which is not contiguous with the five
            // above; the loop in OnCheckEquipSettings still covers it by name.
            EquipSettingParam UnitCode6 = this.DefineSettings(new EquipSettingParam(150061, EquipSettingParamPurposeEnum.All, null, "UnitCode6", "Единицы измерения тепловой энергии", EquipSettingParamValueTypeEnum.List));
            UnitCode6.values.Add("0", "ГДж");
            UnitCode6.values.Add("1", "МВт*ч");
            UnitCode6.values.Add("2", "Гкал");
            #endregion

            // The scheme system flags are combined with bitwise OR, so each listed system type is
            // offered for this device's schemes.
            this.SchemeSystemType = SchemeSystemTypeEnum.SO | SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.SV | SchemeSystemTypeEnum.STV;

            #region MeasureParams

            // Only the first two ids are used by the per-system loop (Q1 and Q2); the last two are
            // hard-coded again for Q3 and Q4 above the loop.
            var paramsQ = new int[] { 150064, 150065, 150066, 150067 };
            // Five ids for channels 1 to 5, indexed by channel number minus one; 150070 is left
            // out because it belongs to the reverse counter, and each id here is shared by the V
            // and M parameters of the same channel.
            var paramsV_M = new int[] { 150068, 150069, 150071, 150072, 150073 };
            // The single reverse id is used by both Vреверс2 and Mреверс2 on channel 2 only.
            int paramsReversV_M = 150070;
            // Six temperature ids, one per channel 1 to 6; the array length must match the channel
            // loop's upper bound or paramsT[i - 1] goes out of range.
            var paramsT = new int[] { 150081, 150082, 150083, 150084, 150085, 150086 };
            // Pressure ids exist for channels 1 to 5 only; channel 6 gets a P6 parameter without
            // an id further down.
            var paramsP = new int[] { 150087, 150088, 150089, 150090, 150091 };

            // The device-level time parameter uses id 150063 and is not tied to any system or
            // channel.
            this.DefineMeasureParam(new MeasureParam("Time", 150063, CommonParamEnum.DateTime));

            // One channel group holds all six measuring channels created in the second loop.
            var measureChannelGroup1 = new MeasureChannelGroup();
            this.DefineMeasureChannelGroup(measureChannelGroup1);

            // Total running time counters for the whole device; Tнар_общ is marked SetIsNoDefault,
            // Tраб_общ is not, and Tнс_общ has no param id, so its values come only from the
            // archive field defined in OnDefineTable.
            this.DefineMeasureParam(new MeasureParam(null, "Tнар_общ", 150096, CommonParamGroupEnum.TimeWork).SetIsNoDefault());
            this.DefineMeasureParam(new MeasureParam(null, "Tраб_общ", 150097, CommonParamGroupEnum.TimeWork));
            this.DefineMeasureParam(new MeasureParam(null, "Tнс_общ", CommonParamGroupEnum.TimeIdleStatusWord));

            // Q3 and Q4 are defined at device level without a MeasureSystem, unlike Q1 and Q2,
            // which the loop below attaches to systems 1 and 2.
            this.DefineMeasureParam(new MeasureParam(null, "Q3", 150066, CommonParamGroupEnum.ThermalEnergyConsumed));
            this.DefineMeasureParam(new MeasureParam(null, "Q4", 150067, CommonParamGroupEnum.ThermalEnergyConsumed));

            // Each two-element array is indexed by system number minus one, so position 0 serves
            // system 1 and position 1 serves system 2.
            var paramsTOn = new int[] { 150098, 150099 };
            var archParamsStatusCro = new int[] { 150102, 150105 };
            var archParamsStatusFlw = new int[] { 150103, 150106 };
            var archParamsStatusT = new int[] { 150104, 150107 };
            // Two measurement systems, "ТС 1" and "ТС 2", each with three status words, running
            // and idle time, a temperature-difference timer and an energy total.
            for (int i = 1; i <= 2; i++)
            {
                var channelSystem = new MeasureSystem(i, "ТС " + i);
                this.DefineMeasureSystem(channelSystem);

                // The event group created right after each status word is looked up by the same
                // "name_i" string; both OnGetEquipGroupValues and OnGetEquipEvents read the
                // trailing digit of that name as the system number, so the suffix format must stay
                // "_1" or "_2".
                this.DefineMeasureParam(new MeasureParam(channelSystem, "НСобщ" + "_" + i.ToString(), archParamsStatusCro[i - 1], true, StatusWordFormatEnum.Program, CommonParamEnum.StatusWord));
                this.DefineEquipEventGroup(this.MeasureParams["НСобщ" + "_" + i.ToString()], new EquipEventGroup("НСобщ" + "_" + i.ToString(), BitNumberStyleEnum.BitNumber));
                this.DefineMeasureParam(new MeasureParam(channelSystem, "НСрасхода" + "_" + i.ToString(), archParamsStatusFlw[i - 1], true, StatusWordFormatEnum.Program, CommonParamEnum.StatusWord));
                this.DefineEquipEventGroup(this.MeasureParams["НСрасхода" + "_" + i.ToString()], new EquipEventGroup("НСрасхода" + "_" + i.ToString(), BitNumberStyleEnum.BitNumber));
                this.DefineMeasureParam(new MeasureParam(channelSystem, "НСтемпературы" + "_" + i.ToString(), archParamsStatusT[i - 1], true, StatusWordFormatEnum.Program, CommonParamEnum.StatusWord));
                this.DefineEquipEventGroup(this.MeasureParams["НСтемпературы" + "_" + i.ToString()], new EquipEventGroup("НСтемпературы" + "_" + i.ToString(), BitNumberStyleEnum.BitNumber));

                // Tраб gets a device id from paramsTOn, while Tнс has none and is filled only from
                // the archive tables.
                this.DefineMeasureParam(new MeasureParam(channelSystem, "Tраб" + i.ToString(), paramsTOn[i - 1], CommonParamGroupEnum.TimeWork));
                this.DefineMeasureParam(new MeasureParam(channelSystem, "Tнс" + i.ToString(), CommonParamGroupEnum.TimeIdleStatusWord));

                // System 1 gets the T1/T2 difference timer and system 2 the T3/T4 one; both names
                // are referenced again in OnDefineTable.
                if (i == 1)
                {
                    this.DefineMeasureParam(new MeasureParam(channelSystem, "TdT1T2min", CommonParamGroupEnum.TimeDeltaTMoreDifferenceTemperatures));
                }
                else
                {
                    this.DefineMeasureParam(new MeasureParam(channelSystem, "TdT3T4min", CommonParamGroupEnum.TimeDeltaTMoreDifferenceTemperatures));
                }

                // For i = 1 this defines Q1 with id 150064 and for i = 2 Q2 with id 150065, both
                // attached to their system.
                this.DefineMeasureParam(new MeasureParam(channelSystem, "Q" + i.ToString(), paramsQ[i - 1], CommonParamGroupEnum.ThermalEnergyConsumed));
            }

            // Six measuring channels numbered 1 to 6; these numbers become the keys of the
            // qChannels dictionary in OnGetEquipEvents, which addresses channels 1 to 5.
            for (int i = 1; i <= 6; i++)
            {
                // The same list of seven scheme channel types is rebuilt on each iteration, so
                // every channel can be placed in any of these scheme positions.
                var channelSchemeTypes = new[] {
                    SchemeChannelTypeEnum.SO_in,
                    SchemeChannelTypeEnum.SO_out,
                    SchemeChannelTypeEnum.GVS_in,
                    SchemeChannelTypeEnum.GVS_out,
                    SchemeChannelTypeEnum.Refill,
                    SchemeChannelTypeEnum.HVS,
                    SchemeChannelTypeEnum.STV
                };
                var measureChannel = new MeasureChannel(measureChannelGroup1, i, "Канал " + i.ToString(), null, channelSchemeTypes);
                this.DefineMeasureChannel(measureChannel);

                // Every channel has a temperature; for i = 3 this defines T3 with id paramsT[2],
                // which is 150083.
                this.DefineMeasureParam(new MeasureParam(measureChannel, "T" + i.ToString(), paramsT[i - 1], CommonParamEnum.Temperature));

                // Flow-range timers exist for channels 1 to 4 only; OnDefineTable fetches Tq1max
                // to Tq4min by name, so their count must match here.
                if (i <= 4)
                {
                    this.DefineMeasureParam(new MeasureParam(measureChannel, "Tq" + i.ToString() + "max", CommonParamEnum.TimeGMoreGmaxChannel));
                    this.DefineMeasureParam(new MeasureParam(measureChannel, "Tq" + i.ToString() + "min", CommonParamEnum.TimeGLessGminChannel));
                }

                // Channels 1 to 5 get V and M parameters that share one id, e.g. V3 and M3 both
                // use 150071, plus a pressure with its own id.
                if (i <= 5)
                {
                    this.DefineMeasureParam(new MeasureParam(measureChannel, "V" + i.ToString(), paramsV_M[i - 1], CommonParamEnum.Volume));
                    this.DefineMeasureParam(new MeasureParam(measureChannel, "M" + i.ToString(), paramsV_M[i - 1], CommonParamEnum.Weight));

                    this.DefineMeasureParam(new MeasureParam(measureChannel, "P" + i.ToString(), paramsP[i - 1], CommonParamEnum.Pressure));
                }

                // Channel 6 has pressure without a device id, and no volume, mass or flow timers.
                if (i == 6)
                {
                    this.DefineMeasureParam(new MeasureParam(measureChannel, "P" + i.ToString(), CommonParamEnum.Pressure));
                }

                // Only channel 2 has a reverse counter; the "реверс" part of these names is what
                // OnMakePresentRowBegin uses to pick a seven-character postfix.
                if (i == 2)
                {
                    this.DefineMeasureParam(new MeasureParam(measureChannel, "Vреверс" + i.ToString(), paramsReversV_M, CommonParamEnum.VolumeReverse));
                    this.DefineMeasureParam(new MeasureParam(measureChannel, "Mреверс" + i.ToString(), paramsReversV_M, CommonParamEnum.WeightReverse));
                }
            }
            #endregion

            #region Tables
            // Two time-keyed archives, hourly (150100) and daily (150101); OnDefineTable gives
            // both the same field layout through a shared case.
            this.DefineTable(new TableInfo(150100, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 2400, 0));
            this.DefineTable(new TableInfo(150101, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 1054, 0));
            #endregion
        }

        #endregion

        /// <summary>
        /// Starts from Ok and ORs in a flag for each problem found, so several problems combine,
        /// e.g. a blank version and a missing UnitCode3 give NoVersion | NoSettings.
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;
            if (this.OnGetVersionGroup(equipSettings.Version) == -1)
            {
                result |= EquipSettingsCheckResultEnum.NoVersion;
            }

            // ORing NoSettings is idempotent, so one missing unit code or all six give the same
            // result.
            for (var i = 1; i <= 6; i++)
            {
                if (equipSettings["UnitCode" + i.ToString()] == null)
                {
                    result |= EquipSettingsCheckResultEnum.NoSettings;
                }
            }

            return result;
        }

        /// <summary>
        /// Copies the first value of each parsed response into the settings by param id; ids not
        /// listed in the switch are ignored, and a later response with the same id overwrites an
        /// earlier one.
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<Transport.RequestDef> responses)
        {
            foreach (Transport.RequestDef response in responses)
            {
                ResponseData responseData = ResponseData.Parse(response);

                switch (response.ParamId)
                {
                    case 150000:
                        esProcessInfo.EquipSettingsInfo["Version"] = responseData.Values[0];
                        break;
                    case 150001:
                        // The serial number goes to TempData instead of a named setting, unlike
                        // every other case here.
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = responseData.Values[0];
                        break;
                    case 150017:
                        esProcessInfo.EquipSettingsInfo["UnitCode1"] = responseData.Values[0];
                        break;
                    case 150018:
                        esProcessInfo.EquipSettingsInfo["UnitCode2"] = responseData.Values[0];
                        break;
                    case 150019:
                        esProcessInfo.EquipSettingsInfo["UnitCode3"] = responseData.Values[0];
                        break;
                    case 150020:
                        esProcessInfo.EquipSettingsInfo["UnitCode4"] = responseData.Values[0];
                        break;
                    case 150021:
                        esProcessInfo.EquipSettingsInfo["UnitCode5"] = responseData.Values[0];
                        break;
                    case 150061:
                        esProcessInfo.EquipSettingsInfo["UnitCode6"] = responseData.Values[0];
                        break;
                }
            }
        }

        /// <summary>
        /// The software version reported for the device is the stored Version string unchanged,
        /// null included.
        /// </summary>
        public override string OnGetSoftwareVersion(EquipSettingsInfo equipSettingsInfo)
        {
            return equipSettingsInfo.Version;
        }

        /// <summary>
        /// Only two outcomes exist: -1 for a null, empty or whitespace version, which
        /// OnCheckEquipSettings turns into NoVersion, and group 0 for any other string.
        /// </summary>
        protected override int OnGetVersionGroup(string version)
        {
            if (StringHelper.IsNullOrWhiteSpace(version))
            {
                return -1;
            }

            return 0;
        }
        /// <summary>
        /// Turns an archived status word into the bit set of one event group; for current values it
        /// returns null, so these groups only produce events from archive data.
        /// </summary>
        protected override EquipEventBitNumberGroup OnGetEquipGroupValues(EquipEventGroup equipEventGroup, object val,
            bool isCurrentValue, StatusWordFormatEnum statusWordFormat)
        {
            if (isCurrentValue == false)
            {
                // The last character of the group name is the system digit, "1" or "2", set by the
                // "_i" suffix given in the constructor.
                var chPostfix = equipEventGroup.Name.Substring(equipEventGroup.Name.Length - 1);
                // The common status word carries two bits per system, and each branch moves that
                // system's pair down to bits 0 and 1, the two event numbers OnGetEquipEvents
                // defines for НСобщ.
                if (equipEventGroup.Name.StartsWith("НСобщ") && val is int)
                {
                    Int32 _e = 0;
                    if (chPostfix == "1")
                    {
                        // System 1 keeps the low four bits and drops bits 0 and 1; for val =
                        // 0b1100 (12) the result is 3, so events 0 and 1 are both set.
                        _e = (((int)val & 0b00001111) >> 2);
                    }
                    else
                    {
                        // System 2 keeps bits 4 to 7 and shifts by six in total, so only bits 6
                        // and 7 survive; for val = 0b11000000 (192) the result is 3.
                        _e = (((int)val & 0b11110000) >> 2) >> 4;
                    }
                    // BitConverter.GetBytes gives the four bytes of the int and BitArray numbers
                    // bits from the lowest bit of the first byte, so with little-endian byte order
                    // index n matches bit n of _e.
                    return new EquipEventBitNumberGroup(equipEventGroup, new BitNumberArray(new BitArray(BitConverter.GetBytes(_e))));
                }
                else
                {
                    // The flow and temperature words of system 1 occupy the low bits and those of
                    // system 2 start at bit 6; a postfix other than "1" or "2" leaves _e at 0 and
                    // so yields an empty bit set.
                    Int32 _e = 0;
                    if (chPostfix == "1")
                    {
                        if (equipEventGroup.Name.StartsWith("НСтемпературы_"))
                        {
                            // The temperature word of system 1 keeps bits 0 to 5 plus bits 12 to
                            // 14, because OnGetEquipEvents places converter 5 at event numbers 12
                            // and 13 of НСтемпературы_1.
                            _e = (((int)val & 0b0111000000111111));
                        }
                        else
                        {
                            _e = (((int)val & 0b00111111));
                        }
                    }
                    else if (chPostfix == "2")
                    {
                        // For system 2 the shift by six makes original bit 6 event 0; e.g.
                        // original bits 6, 7 and 8 become events 0, 1 and 2 for converter 3 in
                        // НСрасхода_2.
                        _e = ((int)val >> 6);
                    }
                    return new EquipEventBitNumberGroup(equipEventGroup, new BitNumberArray(new BitArray(BitConverter.GetBytes(_e))));
                }
            }

            // Current values are not mapped to event bits by this override.
            return null;
        }

        /// <summary>
        /// Declares the field layout of both archive tables; the raw "прив"-prefixed and "vib"
        /// fields are read from the device, while the Q, V and M delta fields have no device type
        /// and get their values in OnMakePresentRowBegin.
        /// </summary>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            switch (args.Table.ParamId)
            {
                // Hourly and daily archives fall through to one shared layout, so any field added
                // here appears in both.
                case 150100:
                case 150101:
                    // The record time is read as a four-byte DateTime; a second timestamp, Time_2,
                    // is defined further down with a different structure.
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 4, new TSVArchiveStructure(0x04, 0x6D))));
                    // Each energy counter is a pair: the raw Int32 value stored as double in
                    // Qприбn and a one-byte unit code in vibQn, which OnMakePresentRowBegin finds
                    // by these exact prefixes and the trailing channel digit.
                    args.Fields.Add(new TableFieldInfo("Qприб1", TableFieldDataType.Double, TableFieldDataType.None, new RealDeviceDataType(typeof(Int32), 4, new TSVArchiveStructure(0x04, 0x07))));
                    args.Fields.Add(new TableFieldInfo("vibQ1", TableFieldDataType.Int16, TableFieldDataType.None, new RealDeviceDataType(typeof(byte), 1, new TSVArchiveStructure(0x04, null, 0x07, null, false, true))));
                    // Q1 is a computed delta field in MWh with no device type of its own; the
                    // constant passed as the second argument is handed to DefineMakeDelta
                    // unchanged.
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Q1"], "Q1", MeasureUnitTypeEnum.MegaWattHour, TableFieldDataType.None, TableFieldDataType.Double), 2.777778E6);
                    // Later instances of the same quantity keep the same trailing byte (0x07 here)
                    // and differ only in the bytes in front of it, so a new counter must follow
                    // the position of its neighbours.
                    args.Fields.Add(new TableFieldInfo("Qприб2", TableFieldDataType.Double, TableFieldDataType.None, new RealDeviceDataType(typeof(Int32), 4, new TSVArchiveStructure(0x84, 0x40, 0x07))));
                    args.Fields.Add(new TableFieldInfo("vibQ2", TableFieldDataType.Int16, TableFieldDataType.None, new RealDeviceDataType(typeof(byte), 1, new TSVArchiveStructure(0x84, new byte[] { 0x40 }, 0x07, null, false, true))));
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Q2"], "Q2", MeasureUnitTypeEnum.MegaWattHour, TableFieldDataType.None, TableFieldDataType.Double), 2.777778E6);
                    args.Fields.Add(new TableFieldInfo("Qприб3", TableFieldDataType.Double, TableFieldDataType.None, new RealDeviceDataType(typeof(Int32), 4, new TSVArchiveStructure(0x84, 0x80, 0x40, 0x07))));
                    args.Fields.Add(new TableFieldInfo("vibQ3", TableFieldDataType.Int16, TableFieldDataType.None, new RealDeviceDataType(typeof(byte), 1, new TSVArchiveStructure(0x84, new byte[] { 0x80, 0x40 }, 0x07, null, false, true))));
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Q3"], "Q3", MeasureUnitTypeEnum.MegaWattHour, TableFieldDataType.None, TableFieldDataType.Double), 2.777778E6);
                    args.Fields.Add(new TableFieldInfo("Qприб4", TableFieldDataType.Double, TableFieldDataType.None, new RealDeviceDataType(typeof(Int32), 4, new TSVArchiveStructure(0x84, 0xC0, 0x40, 0x07))));
                    args.Fields.Add(new TableFieldInfo("vibQ4", TableFieldDataType.Int16, TableFieldDataType.None, new RealDeviceDataType(typeof(byte), 1, new TSVArchiveStructure(0x84, new byte[] { 0xC0, 0x40 }, 0x07, null, false, true))));
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Q4"], "Q4", MeasureUnitTypeEnum.MegaWattHour, TableFieldDataType.None, TableFieldDataType.Double), 2.777778E6);

                    // Volume and mass of a channel come from one raw counter and one unit code, so
                    // both V1 and M1 below are computed from VMприб1 and vibVM1.
                    args.Fields.Add(new TableFieldInfo("VMприб1", TableFieldDataType.Double, TableFieldDataType.None, new RealDeviceDataType(typeof(Int32), 4, new TSVArchiveStructure(0x04, 0x16))));
                    args.Fields.Add(new TableFieldInfo("vibVM1", TableFieldDataType.Int16, TableFieldDataType.None, new RealDeviceDataType(typeof(byte), 1, 0x04, new TSVArchiveStructure(0x04, null, 0x16, null, false, true))));
                    // V1 and M1 are computed fields whose value is picked by unit group in
                    // OnMakePresentRowBegin: a Volume field accepts only volume codes and a Weight
                    // field only mass codes.
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["V1"], "V1", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["M1"], "M1", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_1_000_000_000);

                    args.Fields.Add(new TableFieldInfo("VMприб2", TableFieldDataType.Double, TableFieldDataType.None, new RealDeviceDataType(typeof(Int32), 4, new TSVArchiveStructure(0x84, 0x40, 0x16))));
                    args.Fields.Add(new TableFieldInfo("vibVM2", TableFieldDataType.Int16, TableFieldDataType.None, new RealDeviceDataType(typeof(byte), 1, new TSVArchiveStructure(0x84, new byte[] { 0x40 }, 0x16, null, false, true))));
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["V2"], "V2", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["M2"], "M2", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_1_000_000_000);

                    // The reverse counter's names end in "реверс2", the seven characters
                    // OnMakePresentRowBegin uses as the postfix when a name contains "реверс".
                    args.Fields.Add(new TableFieldInfo("VMприб_реверс2", TableFieldDataType.Double, TableFieldDataType.None, new RealDeviceDataType(typeof(Int32), 4, new TSVArchiveStructure(0x84, 0x80, 0x40, 0x16))));
                    args.Fields.Add(new TableFieldInfo("vibVMреверс2", TableFieldDataType.Int16, TableFieldDataType.None, new RealDeviceDataType(typeof(byte), 1, new TSVArchiveStructure(0x84, new byte[] { 0x80, 0x40 }, 0x16, null, false, true))));
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Vреверс2"], "Vреверс2", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Mреверс2"], "Mреверс2", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_1_000_000_000);

                    args.Fields.Add(new TableFieldInfo("VMприб3", TableFieldDataType.Double, TableFieldDataType.None, new RealDeviceDataType(typeof(Int32), 4, new TSVArchiveStructure(0x84, 0xC0, 0x40, 0x16))));
                    args.Fields.Add(new TableFieldInfo("vibVM3", TableFieldDataType.Int16, TableFieldDataType.None, new RealDeviceDataType(typeof(byte), 1, new TSVArchiveStructure(0x84, new byte[] { 0xC0, 0x40 }, 0x16, null, false, true))));
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["V3"], "V3", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["M3"], "M3", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_1_000_000_000);

                    args.Fields.Add(new TableFieldInfo("VMприб4", TableFieldDataType.Double, TableFieldDataType.None, new RealDeviceDataType(typeof(Int32), 4, new TSVArchiveStructure(0x84, 0x80, 0x80, 0x40, 0x16))));
                    args.Fields.Add(new TableFieldInfo("vibVM4", TableFieldDataType.Int16, TableFieldDataType.None, new RealDeviceDataType(typeof(byte), 1, new TSVArchiveStructure(0x84, new byte[] { 0x80, 0x80, 0x40 }, 0x16, null, false, true))));
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["V4"], "V4", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["M4"], "M4", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_1_000_000_000);

                    args.Fields.Add(new TableFieldInfo("VMприб5", TableFieldDataType.Double, TableFieldDataType.None, new RealDeviceDataType(typeof(Int32), 4, new TSVArchiveStructure(0x84, 0xC0, 0x80, 0x40, 0x16))));
                    args.Fields.Add(new TableFieldInfo("vibVM5", TableFieldDataType.Int16, TableFieldDataType.None, new RealDeviceDataType(typeof(byte), 1, new TSVArchiveStructure(0x84, new byte[] { 0xC0, 0x80, 0x40 }, 0x16, null, false, true))));
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["V5"], "V5", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["M5"], "M5", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_1_000_000_000);

                    // Temperatures are read as Int16 and divided by 100, so a raw 6543 is stored
                    // as 65.43 °C.
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["T1"], "T1", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Double, new RealDeviceDataType(typeof(Int16), 2, new TSVArchiveStructure(0x02, 0x59))));
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["T2"], "T2", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Double, new RealDeviceDataType(typeof(Int16), 2, new TSVArchiveStructure(0x02, 0x5D))));
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["T3"], "T3", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Double, new RealDeviceDataType(typeof(Int16), 2, new TSVArchiveStructure(0x82, 0x40, 0x59))));
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["T4"], "T4", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Double, new RealDeviceDataType(typeof(Int16), 2, new TSVArchiveStructure(0x82, 0x40, 0x5D))));
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["T5"], "T5", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Double, new RealDeviceDataType(typeof(Int16), 2, new TSVArchiveStructure(0x02, 0x65))));
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["T6"], "T6", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Double, new RealDeviceDataType(typeof(Int16), 2, new TSVArchiveStructure(0x82, 0x40, 0x65))));

                    // Pressures are read from three bytes into an Int32 and divided by 10, so a
                    // raw 6035 is stored as 603.5 kPa; P6 is defined here even though its measure
                    // parameter has no device id.
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["P1"], "P1", MeasureUnitTypeEnum.KiloPascal, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType(typeof(Int32), 3, new TSVArchiveStructure(0x03, 0x68))));
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["P2"], "P2", MeasureUnitTypeEnum.KiloPascal, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType(typeof(Int32), 3, new TSVArchiveStructure(0x83, 0x40, 0x68))));
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["P3"], "P3", MeasureUnitTypeEnum.KiloPascal, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType(typeof(Int32), 3, new TSVArchiveStructure(0x83, 0x80, 0x40, 0x68))));
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["P4"], "P4", MeasureUnitTypeEnum.KiloPascal, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType(typeof(Int32), 3, new TSVArchiveStructure(0x83, 0xC0, 0x40, 0x68))));
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["P5"], "P5", MeasureUnitTypeEnum.KiloPascal, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType(typeof(Int32), 3, new TSVArchiveStructure(0x83, 0x80, 0x80, 0x40, 0x68))));
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["P6"], "P6", MeasureUnitTypeEnum.KiloPascal, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType(typeof(Int32), 3, new TSVArchiveStructure(0x83, 0xC0, 0x80, 0x40, 0x68))));

                    // Both systems' event pairs use the same device structure, so each system
                    // reads the same status word and OnGetEquipGroupValues keeps only that
                    // system's bits using the name's last digit.
                    for (var i = 1; i <= 2; i++)
                    {
                        args.DefineEventPair(new TableFieldInfo(this.MeasureParams["НСобщ" + "_" + i.ToString()], "НСобщ" + "_" + i.ToString(), TableFieldDataType.Int32, new RealDeviceDataType(typeof(Int16), 2, new TSVArchiveStructure(0x02, 0xFD, 0x17))));
                    }
                    for (var i = 1; i <= 2; i++)
                    {
                        args.DefineEventPair(new TableFieldInfo(this.MeasureParams["НСрасхода" + "_" + i.ToString()], "НСрасхода" + "_" + i.ToString(), TableFieldDataType.Int32, new RealDeviceDataType(typeof(Int16), 2, new TSVArchiveStructure(0x82, 0x40, 0xFD, 0x17))));
                    }
                    for (var i = 1; i <= 2; i++)
                    {
                        args.DefineEventPair(new TableFieldInfo(this.MeasureParams["НСтемпературы" + "_" + i.ToString()], "НСтемпературы" + "_" + i.ToString(), TableFieldDataType.Int32, new RealDeviceDataType(typeof(Int16), 2, new TSVArchiveStructure(0x82, 0x80, 0x40, 0xFD, 0x17))));
                    }

                    // Running-time counters are Int32 seconds turned into deltas with the same
                    // constant for each one; Tраб1 and Tраб2 follow the device-wide Tраб_общ.
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tнар_общ"], "Tнар_общ", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(Int32), 4, new TSVArchiveStructure(0x04, 0x20))), 3.6E+09);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tраб_общ"], "Tраб_общ", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(Int32), 4, new TSVArchiveStructure(0x04, 0x24))), 3.6E+09);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tраб1"], "Tраб1", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(Int32), 4, new TSVArchiveStructure(0x84, 0x40, 0x24))), 3.6E+09);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tраб2"], "Tраб2", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(Int32), 4, new TSVArchiveStructure(0x84, 0x80, 0x40, 0x24))), 3.6E+09);

                    // Time_2 and the idle-time counters that follow pass an extra true flag to
                    // TSVArchiveStructure, unlike the fields above.
                    args.Fields.Add(new TableFieldInfo("Time_2", TableFieldDataType.DateTime, new RealDeviceDataType(typeof(DateTime), 4, new TSVArchiveStructure(0x04, null, 0x6D, null, true))));
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tнс_общ"], "Tнс_общ", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(Int32), 4, new TSVArchiveStructure(0x04, null, 0x74, null, true))), 3.6E+09);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tнс1"], "Tнс1", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(Int32), 4, new TSVArchiveStructure(0x84, 0x40, 0x74, true))), 3.6E+09);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tнс2"], "Tнс2", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(Int32), 4, new TSVArchiveStructure(0x84, 0x80, 0x40, 0x74, true))), 3.6E+09);

                    // The flow-range timers Tq1max to Tq4min must exist in MeasureParams, which
                    // the constructor ensures only for channels 1 to 4.
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tq1max"], "Tq1max", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(Int32), 4, new TSVArchiveStructure(0x84, 0xC0, 0x40, 0x74, true))), 3.6E+09);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tq2max"], "Tq2max", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(Int32), 4, new TSVArchiveStructure(0x84, 0x80, 0x80, 0x40, 0x74, true))), 3.6E+09);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tq3max"], "Tq3max", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(Int32), 4, new TSVArchiveStructure(0x84, 0xC0, 0x80, 0x40, 0x74, true))), 3.6E+09);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tq4max"], "Tq4max", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(Int32), 4, new TSVArchiveStructure(0x84, 0x80, 0xC0, 0x40, 0x74, true))), 3.6E+09);

                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tq1min"], "Tq1min", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(Int32), 4, new TSVArchiveStructure(0x84, 0xC0, 0xC0, 0x40, 0x74, true))), 3.6E+09);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tq2min"], "Tq2min", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(Int32), 4, new TSVArchiveStructure(0x84, 0x80, 0x80, 0x80, 0x40, 0x74, true))), 3.6E+09);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tq3min"], "Tq3min", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(Int32), 4, new TSVArchiveStructure(0x84, 0xC0, 0x80, 0x80, 0x40, 0x74, true))), 3.6E+09);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tq4min"], "Tq4min", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(Int32), 4, new TSVArchiveStructure(0x84, 0x80, 0xC0, 0x80, 0x40, 0x74, true))), 3.6E+09);

                    // Both temperature-difference timers are read for every row, although each one
                    // belongs to a single system.
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["TdT1T2min"], "TdT1T2min", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(Int32), 4, new TSVArchiveStructure(0x84, 0xC0, 0xC0, 0x80, 0x40, 0x74, true))), 3.6E+09);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["TdT3T4min"], "TdT3T4min", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(Int32), 4, new TSVArchiveStructure(0x84, 0x80, 0x80, 0xC0, 0x40, 0x74, true))), 3.6E+09);
                    break;
            }
        }

        /// <summary>
        /// Fills the computed Q, V and M fields of a row from their raw counters and unit codes;
        /// rows without a table are left untouched.
        /// </summary>
        internal override void OnMakePresentRowBegin(MakePresentRowEventArgs args)
        {
            if (args.Table != null)
            {
                // Selects only fields with no device data type, no StoreNatural and no total
                // postfix, which in this layout are the Q, V and M delta fields declared in
                // OnDefineTable.
                foreach (var field in from f in args.Fields
                                      where f.Value.Field.DataTypeRealDevice == null
                                          && f.Value.Field.StoreNatural == null
                                          && f.Value.Field.Name.EndsWith(TotalFieldPostfix) == false
                                      select f.Value)
                {
                    // "реверс2" is seven characters, so Vреверс2 and Mреверс2 match the reverse
                    // pair, while ordinary fields such as V3 use the last digit "3".
                    var chPostfixNLen = field.Field.Name.Contains("реверс") ? 7 : 1;
                    var chPostfix = field.Field.Name.Substring(field.Field.Name.Length - chPostfixNLen);

                    // Energy fields use the vibQ/Qприб pair; volume and mass fields fall to the
                    // else branch and use vibVM/VMприб.
                    if (field.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.ThermalEnergy)
                    {
                        // Partners are found by prefix plus postfix, taking the first match; if
                        // either partner is missing or null, the computed field keeps its value.
                        var unitCodeField = args.Fields.Values.Where(c => c.Field.Name.StartsWith("vibQ")).FirstOrDefault(c => c.Field.Name.EndsWith(chPostfix));
                        var valField = args.Fields.Values.Where(c => c.Field.Name.StartsWith("Qприб")).FirstOrDefault(c => c.Field.Name.EndsWith(chPostfix));
                        if (unitCodeField != null && unitCodeField.Value != null && valField != null && valField.Value != null)
                        {
                            // Unboxing requires the unit code to be stored as short and the raw
                            // value as double, matching the Int16 and Double types given to these
                            // fields in OnDefineTable.
                            var unitCode = (short)unitCodeField.Value;
                            // Code 6 scales by 0.001 and code 7 by 0.01, e.g. raw 45678 with code
                            // 7 gives 456.78; any other code leaves the field unchanged.
                            switch (unitCode)
                            {
                                case 6:
                                    field.Value = (double)valField.Value * 0.001;
                                    break;
                                case 7:
                                    field.Value = (double)valField.Value * 0.01;
                                    break;
                            }
                        }
                    }
                    else
                    {
                        // Volume and mass share the same raw counter and unit code, and the
                        // field's unit group decides which list of codes applies.
                        var unitCodeField = args.Fields.Values.Where(c => c.Field.Name.StartsWith("vibVM")).FirstOrDefault(c => c.Field.Name.EndsWith(chPostfix));
                        var valField = args.Fields.Values.Where(c => c.Field.Name.StartsWith("VMприб")).FirstOrDefault(c => c.Field.Name.EndsWith(chPostfix));
                        if (unitCodeField != null && unitCodeField.Value != null && valField != null && valField.Value != null)
                        {
                            if (field.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.Volume)
                            {
                                // Codes 22, 21, 20 and 19 scale by 1, 0.1, 0.01 and 0.001, e.g.
                                // VMприб1 = 123456 with code 20 gives V1 = 1234.56; mass codes
                                // leave a volume field unchanged.
                                var unitCode = (short)unitCodeField.Value;
                                switch (unitCode)
                                {
                                    case 22:
                                        field.Value = valField.Value;
                                        break;
                                    case 21:
                                        field.Value = (double)valField.Value * 0.1;
                                        break;
                                    case 20:
                                        field.Value = (double)valField.Value * 0.01;
                                        break;
                                    case 19:
                                        field.Value = (double)valField.Value * 0.001;
                                        break;
                                }
                            }
                            else if (field.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.Weight)
                            {
                                // Codes 30, 29, 28 and 27 scale by 1, 0.1, 0.01 and 0.001; volume
                                // codes leave a mass field unchanged.
                                var unitCode = (short)unitCodeField.Value;
                                switch (unitCode)
                                {
                                    case 30:
                                        field.Value = valField.Value;
                                        break;
                                    case 29:
                                        field.Value = (double)valField.Value * 0.1;
                                        break;
                                    case 28:
                                        field.Value = (double)valField.Value * 0.01;
                                        break;
                                    case 27:
                                        field.Value = (double)valField.Value * 0.001;
                                        break;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fixes the display unit of mass fields to tons and of volume fields to cubic meters,
        /// whatever the equipment settings say.
        /// </summary>
        public override TableFieldSettings GetTableFieldSettings(TableFieldInfo tableField, EquipSettingsInfo equipSettings)
        {
            if (tableField.Settings != null && tableField.Settings.MeasureUnitGroup != null)
            {
                if (tableField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.Weight)
                {
                    return new TableFieldSettings(MeasureUnitTypeEnum.Ton);
                }
                else if (tableField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.Volume)
                {
                    return new TableFieldSettings(MeasureUnitTypeEnum.MeterCubic);
                }
            }
            // Fields with no settings, no unit group or any other group, including energy and
            // temperature, get no override.
            return null;
        }

        /// <summary>
        /// Lists the events of each status-word group by bit number; bit numbers here must match
        /// the positions produced by OnGetEquipGroupValues after masking and shifting.
        /// </summary>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            var channels = this.MeasureSystems.ToDictionary(it => it.Number);
            // Measuring channels keyed by number 1 to 6, so qChannels[5] in the temperature cases
            // is channel 5.
            var qChannels = this.MeasureChannels.ToDictionary(it => it.Number);
            // The last character of the group name, "1" or "2", is the system number used in the
            // texts and for the system lookup.
            var sysPostfix = args.EquipEventGroup.Name.Substring(args.EquipEventGroup.Name.Length - 1);
            switch (args.EquipEventGroup.Name)
            {
                case "НСобщ" + "_" + "1":
                case "НСобщ" + "_" + "2":
                    // Finds the measurement system whose number equals the name's digit, so the
                    // failure event of НСобщ_2 is tied to system "ТС 2".
                    MeasureSystem measureSystem = this.MeasureSystems.FirstOrDefault(it => it.Number == int.Parse(sysPostfix));
                    // Bit 0 gets a text only, with no DefineMeaning, while bit 1 is tied to
                    // Failure_System.
                    args.DefineEquipEvent(0, string.Format("Q < Qmin или Q > Qmax или dT < Tmin системы {0}", sysPostfix));
                    args.DefineEquipEvent(1, string.Format("Неисправность канала расхода или температуры системы {0}", sysPostfix)).DefineMeaning(
                        CommonEventTypeEnum.Failure_System, measureSystem);
                    break;
                case "НСрасхода" + "_" + "1":
                    // Three bits per converter with a stride of three: converter 1 uses bits 0 to
                    // 2 and converter 2 bits 3 to 5, covered by the 0b00111111 mask of system 1.
                    for (var i = 1; i <= 2; i++)
                    {
                        args.DefineEquipEvent(((i - 1) * 3), string.Format("Q < Qmin  преобразователя {0}", i.ToString())).DefineMeaning(
                            CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, qChannels[i]);
                        args.DefineEquipEvent(1 + ((i - 1) * 3), string.Format("Q > Qmax  преобразователя {0}", i.ToString())).DefineMeaning(
                            CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, qChannels[i]);
                        args.DefineEquipEvent(2 + ((i - 1) * 3), string.Format("Неисправность канала расхода преобразователя {0}", i.ToString())).DefineMeaning(
                            CommonEventTypeEnum.Failure_Channel, qChannels[i]);
                    }
                    break;
                case "НСрасхода" + "_" + "2":
                    // Converters 3, 4 and 5 use bits 0 to 8 of the word after it has been shifted
                    // right by six in OnGetEquipGroupValues.
                    for (var i = 1; i <= 3; i++)
                    {
                        args.DefineEquipEvent(((i - 1) * 3), string.Format("Q < Qmin  преобразователя {0}", (i + 2).ToString())).DefineMeaning(
                            CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, qChannels[i + 2]);
                        args.DefineEquipEvent(1 + ((i - 1) * 3), string.Format("Q > Qmax  преобразователя {0}", (i + 2).ToString())).DefineMeaning(
                            CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, qChannels[i + 2]);
                        args.DefineEquipEvent(2 + ((i - 1) * 3), string.Format("Неисправность канала расхода преобразователя {0}", (i + 2).ToString())).DefineMeaning(
                            CommonEventTypeEnum.Failure_Channel, qChannels[i + 2]);
                    }
                    break;
                case "НСтемпературы" + "_" + "1":
                    // Stride three with two events each, so converter 1 uses bits 0 and 1 and
                    // converter 2 bits 3 and 4; bits 2 and 5 have no event.
                    for (var i = 1; i <= 2; i++)
                    {
                        args.DefineEquipEvent(((i - 1) * 3), string.Format("dT < Tmin преобразователя {0}", i.ToString())).DefineMeaning(
                            CommonEventTypeEnum.OutOfSetPoint_DifferenceOfTemperatures_Lo, qChannels[i]);
                        args.DefineEquipEvent(1 + ((i - 1) * 3), string.Format("Неисправность канала температуры преобразователя {0}", i.ToString())).DefineMeaning(
                            CommonEventTypeEnum.Failure_Channel, qChannels[i]);
                    }
                    // Converter 5 sits at bits 12 and 13, inside the extra mask range kept for
                    // НСтемпературы_1 in OnGetEquipGroupValues.
                    args.DefineEquipEvent(12, string.Format("dT < Tmin преобразователя {0}", 5.ToString())).DefineMeaning(
                                               CommonEventTypeEnum.OutOfSetPoint_DifferenceOfTemperatures_Lo, qChannels[5]);
                    args.DefineEquipEvent(13, string.Format("Неисправность канала температуры преобразователя {0}", 5.ToString())).DefineMeaning(
                        CommonEventTypeEnum.Failure_Channel, qChannels[5]);
                    break;
                case "НСтемпературы" + "_" + "2":
                    // Converters 3, 4 and 5 use bits 0 and 1, 3 and 4, 6 and 7 of the shifted
                    // word.
                    for (var i = 1; i <= 3; i++)
                    {
                        args.DefineEquipEvent(((i - 1) * 3), string.Format("dT < Tmin преобразователя {0}", (i + 2).ToString())).DefineMeaning(
                            CommonEventTypeEnum.OutOfSetPoint_DifferenceOfTemperatures_Lo, qChannels[i + 2]);
                        args.DefineEquipEvent(1 + ((i - 1) * 3), string.Format("Неисправность канала температуры преобразователя {0}", (i + 2).ToString())).DefineMeaning(
                            CommonEventTypeEnum.Failure_Channel, qChannels[i + 2]);
                    }
                    break;

            }
        }

        /// <summary>
        /// Every table of this type reports its row time as StartNextInterval, whichever table is
        /// passed.
        /// </summary>
        protected override TableRowTimeTypeEnum OnGetTableRowTimeType(TableInfo tableInfo)
        {
            return TableRowTimeTypeEnum.StartNextInterval;
        }
    }
}
