/*
 * Describes one metering device type to the surrounding framework: the connections and
 * capabilities it has, and the settings, measured parameters, channels, systems, archive tables
 * and status-word events it exposes. The constructor registers everything by name and numeric ID.
 * OnDefineTable later looks those parameters up by the same names to attach record positions, unit
 * conversions and limits. OnGetEquipEvents looks up the event groups by name to assign bit
 * numbers. Setting responses flow through OnProcessEquipSettingResponses into the settings object,
 * whose version string then drives OnCheckEquipSettings and OnGetVersionGroup.
 * OnMakePresentRowBegin clears unreliable high bits of thermal-energy and weight values in the row
 * fields it receives.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ObvaTo.Data
{
    /// <summary>
    /// Every lookup in the override methods below depends on names, IDs and system or channel
    /// numbers registered in the constructor, so a rename there has to be repeated in OnDefineTable
    /// and OnGetEquipEvents.
    /// </summary>
    public class EquipTypeInfo_SKM_2_V2 : EquipTypeInfo
    {
        /// <summary>
        /// The constructor is internal, so instances are created only inside this assembly; the
        /// base class receives the settings together with the SKM_2_V2 category.
        /// </summary>
        internal EquipTypeInfo_SKM_2_V2(EquipTypeInfoSettings settings)
            : base(settings, EquipTypeCategoryEnum.SKM_2_V2)
        {
            // Capability is assigned, not combined, so only parameter reading and archives are set
            // for this type.
            Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;

            #region Подключение
            // Direct serial and modem links come first, then the gateway and GPRS device groups
            // below; every group is registered with the same All case value.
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

            AllowEqualRequestMerge = true;

            #region Настройки прибора

            // ID 223000 is the one OnProcessEquipSettingResponses matches to fill the Version
            // entry. ReadOnly is set on the object that DefineSettings returns, and the String
            // value type keeps the version as text for OnGetVersionGroup.
            DefineSettings(new EquipSettingParam(223000, EquipSettingParamPurposeEnum.All, null,
                "Version", "Версия прибора", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;

            // ID 223001 is matched in OnProcessEquipSettingResponses, which stores it in TempData
            // rather than as a regular settings entry; unlike the version setting, no value type
            // is passed here.
            DefineSettings(new EquipSettingParam(223001, EquipSettingParamPurposeEnum.All, null,
                "SerialNumber", "Заводской номер прибора"));

            // Status words have no owner (null) and use binary format. Each is paired with an
            // event group of the identical name, and OnGetEquipEvents picks bit definitions by
            // that name, so the parameter name, the MeasureParams key and the group name must
            // change together. This word carries 12 bits (6 reverse-flow, 6 empty-pipe) and is
            // read from the archive as a 2-byte ushort.
            DefineMeasureParam(new MeasureParam(null, "НС_Qrev_Gempty", false, StatusWordFormatEnum.Binary,
                CommonParamEnum.StatusWord));
            DefineEquipEventGroup(MeasureParams["НС_Qrev_Gempty"], new EquipEventGroup(
                "НС_Qrev_Gempty", BitNumberStyleEnum.BitNumber));

            // Bits 0 to 6 of this word are defined in OnGetEquipEvents; the archive reads it as a
            // single byte, at position 181 in the hourly table and 182 in the daily one.
            DefineMeasureParam(new MeasureParam(null, "НС_dtmin_dMmax_Qneg", false, StatusWordFormatEnum.Binary,
               CommonParamEnum.StatusWord));
            DefineEquipEventGroup(MeasureParams["НС_dtmin_dMmax_Qneg"], new EquipEventGroup(
                "НС_dtmin_dMmax_Qneg", BitNumberStyleEnum.BitNumber));

            // OnGetEquipEvents assigns all 32 bits of this word: 7 temperature + 7 pressure + 6 ×
            // 3 flow = 32. The archive reads it as a 4-byte uint.
            DefineMeasureParam(new MeasureParam(null, "НС_G_t_P", false, StatusWordFormatEnum.Binary,
               CommonParamEnum.StatusWord));
            DefineEquipEventGroup(MeasureParams["НС_G_t_P"], new EquipEventGroup(
                "НС_G_t_P", BitNumberStyleEnum.BitNumber));


            #endregion

            #region Архив

            #region Схемы

            // Flags value combining the six system kinds this device type can be configured for in
            // schemes.
            SchemeSystemType = SchemeSystemTypeEnum.SO | SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS |
                               SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.SV | SchemeSystemTypeEnum.STV;
            #endregion

            #region Идентификаторы параметров
            // Base IDs for per-channel parameters; the loop adds channel_i - 1, so channel n gets
            // base + n - 1. The blocks adjoin: temperatures take 223221..223227 for seven channels
            // and pressures start at 223228. The six-wide flow blocks (223242..223247 min,
            // 223248..223253 max) run straight into tErr at 223254. Growing a channel count would
            // therefore collide with the next block.
            var t_type = 223221;
            var p_type = 223228;
            var tErr_type = 223254;
            var pErr_type = 223261;
            var tGmin_type = 223242;
            var tGmax_type = 223248;
            var tGErr_type = 223268;
            var tGRev_type = 223274;
            var tGEmpty_type = 223280;
            // Volume IDs 223193..223198 for channels 1 to 6 end just before v_rev_type 223199,
            // which with its +1 covers 223199..223200; masses repeat the pattern at
            // 223201..223208.
            var v_type = 223193;
            var m_type = 223201;
            var v_rev_type = 223199;
            var m_rev_type = 223207;

            #endregion

            // Time has no owner argument and is registered under the name Time, which
            // OnDefineTable does not look up; the archive field of that name is read from a 4-byte
            // uint.
            DefineMeasureParam(new MeasureParam("Time", 223187,
                CommonParamEnum.DateTime));

            // Working and idle totals belong to no system. SetIsNoDefault is applied only to the
            // working-time parameter, not to idle time. Their IDs 223286 and 223289 enclose the
            // per-system Tнорм1/Tнорм2 IDs 223287 and 223288.
            DefineMeasureParam(new MeasureParam(null, "Tраб_общ", 223286, CommonParamGroupEnum.TimeWork).SetIsNoDefault());
            DefineMeasureParam(new MeasureParam(null, "Tпрст_общ", 223289, CommonParamGroupEnum.TimeIdle));

            // Qреверс belongs to no system either; in the archive it is an 8-byte counter at
            // position 51 in the true structure.
            DefineMeasureParam(new MeasureParam(null, "Qреверс", 223192));

            // A single channel group owns all seven channels created in the loop below; it is
            // defined before any channel references it.
            var channelGroup = new MeasureChannelGroup();
            DefineMeasureChannelGroup(channelGroup);

            // Two systems, numbered 1 and 2, are registered. After the loop, system holds only the
            // last one, so later code finds systems by Number through MeasureSystems instead.
            MeasureSystem system = null;
            for (int sys_i = 1; sys_i <= 2; sys_i++)
            {
                system = new MeasureSystem(sys_i,
                    string.Format("ТС {0}", sys_i));
                DefineMeasureSystem(system);
            }

            // First throws InvalidOperationException when nothing matches, so these lookups rely
            // on the systems registered just above. System 1 takes the dT1-2, dM1-2 and Q1neg
            // timers, and system 2 takes dT3-4, dT5-6, dM3-4 and Q2neg. This matches the system
            // references in the НС_dtmin_dMmax_Qneg events.
            DefineMeasureParam(new MeasureParam(MeasureSystems.First(c => c.Number == 1), "TdT1T2min",
                223235, CommonParamGroupEnum.TimeDeltaTMoreDifferenceTemperatures));
            DefineMeasureParam(new MeasureParam(MeasureSystems.First(c => c.Number == 2), "TdT3T4min",
                223236, CommonParamGroupEnum.TimeDeltaTMoreDifferenceTemperatures));
            DefineMeasureParam(new MeasureParam(MeasureSystems.First(c => c.Number == 2), "TdT5T6min",
                223237, CommonParamGroupEnum.TimeDeltaTMoreDifferenceTemperatures));
            DefineMeasureParam(new MeasureParam(MeasureSystems.First(c => c.Number == 1), "TdM1M2max",
                223238));
            DefineMeasureParam(new MeasureParam(MeasureSystems.First(c => c.Number == 2), "TdM3M4max",
                223239));
            DefineMeasureParam(new MeasureParam(MeasureSystems.First(c => c.Number == 1), "TQ1neg",
                223240));
            DefineMeasureParam(new MeasureParam(MeasureSystems.First(c => c.Number == 2), "TQ2neg",
                223241));

            // Energy counters alternate systems: Q1 and Q3 belong to system 1, and Q2 and Q4 to
            // system 2, with IDs 223188..223191 in name order.
            DefineMeasureParam(new MeasureParam(MeasureSystems.First(c => c.Number == 1), "Q1",
                223188, CommonParamGroupEnum.ThermalEnergyConsumed));
            DefineMeasureParam(new MeasureParam(MeasureSystems.First(c => c.Number == 2), "Q2",
                223189, CommonParamGroupEnum.ThermalEnergyConsumed));
            DefineMeasureParam(new MeasureParam(MeasureSystems.First(c => c.Number == 1), "Q3",
                223190, CommonParamGroupEnum.ThermalEnergyConsumed));
            DefineMeasureParam(new MeasureParam(MeasureSystems.First(c => c.Number == 2), "Q4",
                223191, CommonParamGroupEnum.ThermalEnergyConsumed));
            // One normal-operation timer per system: Tнорм1 belongs to system 1 and Tнорм2 to
            // system 2.
            DefineMeasureParam(new MeasureParam(MeasureSystems.First(c => c.Number == 1), "Tнорм1",
                223287, CommonParamGroupEnum.TimeWork));
            DefineMeasureParam(new MeasureParam(MeasureSystems.First(c => c.Number == 2), "Tнорм2",
                223288, CommonParamGroupEnum.TimeWork));
            
            MeasureSystem measureSystem = null;
            // Seven channels are created. The switch binds channels 1-2 to system 1, channels 3-6
            // to system 2 and channel 7 to no system. Every channel may be assigned any of the
            // same seven scheme roles.
            for (int channel_i = 1; channel_i <= 7; channel_i++)
            {
                switch (channel_i)
                {
                    case 1: case 2: measureSystem = MeasureSystems.First(c => c.Number == 1);
                        break;
                    case 3: case 4: case 5: case 6: measureSystem = MeasureSystems.First(c => c.Number == 2);
                        break;
                    // Channel 7 has no system, yet it still gets temperature, pressure and their
                    // error timers below.
                    default: measureSystem = null;
                        break;
                }
                var channel = new MeasureChannel(channelGroup, channel_i,
                    string.Format("Канал {0}", channel_i),
                    measureSystem,
                    new[]
                    {
                        SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out,
                        SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out,
                        SchemeChannelTypeEnum.Refill, SchemeChannelTypeEnum.HVS,
                        SchemeChannelTypeEnum.STV});
                DefineMeasureChannel(channel);

                // Temperature and pressure parameters and their error timers exist for all seven
                // channels. For channel 3 the IDs are 223223 (t3), 223230 (P3), 223256 (Tt3err)
                // and 223263 (TP3err).
                DefineMeasureParam(new MeasureParam(channel, "t" + channel_i, t_type + channel_i - 1,
                    CommonParamEnum.Temperature));
                DefineMeasureParam(new MeasureParam(channel, "P" + channel_i, p_type + channel_i - 1,
                    CommonParamEnum.Pressure));
                DefineMeasureParam(new MeasureParam(channel,
                    string.Format("Tt{0}err", channel_i), tErr_type + channel_i - 1));
                DefineMeasureParam(new MeasureParam(channel,
                    string.Format("TP{0}err", channel_i), pErr_type + channel_i - 1));
                // Flow timers and volume/mass counters stop at channel 6. Names such as TG7min or
                // V7 are not defined here, and OnDefineTable and OnGetEquipEvents only go up to 6
                // for them.
                if (channel_i <= 6)
                {                   
                    DefineMeasureParam(new MeasureParam(channel,
                        string.Format("TG{0}min", channel_i), tGmin_type + channel_i - 1, CommonParamEnum.TimeGLessGminChannel));
                    DefineMeasureParam(new MeasureParam(channel,
                        string.Format("TG{0}max", channel_i), tGmax_type + channel_i - 1, CommonParamEnum.TimeGMoreGmaxChannel));
                    DefineMeasureParam(new MeasureParam(channel,
                        string.Format("TG{0}err", channel_i), tGErr_type + channel_i - 1));
                    DefineMeasureParam(new MeasureParam(channel,
                        string.Format("TG{0}rev", channel_i), tGRev_type + channel_i - 1));
                    DefineMeasureParam(new MeasureParam(channel,
                        string.Format("TG{0}empty", channel_i), tGEmpty_type + channel_i - 1));

                    // V and M for channel n get v_type + n - 1 and m_type + n - 1, so channel 6
                    // ends at 223198 and 223206.
                    DefineMeasureParam(new MeasureParam(channel,
                        "V" + channel_i, v_type + channel_i - 1, CommonParamEnum.Volume));
                    DefineMeasureParam(new MeasureParam(channel,
                        "M" + channel_i, m_type + channel_i - 1, CommonParamEnum.Weight));
                }

                // Only channels 1 and 2 get reverse volume and mass. Channel 1 uses the base IDs
                // 223199 and 223207; channel 2 uses the next ones, 223200 and 223208.
                if (channel_i == 1)
                {
                    DefineMeasureParam(new MeasureParam(channel, "V1реверс", v_rev_type,
                        CommonParamEnum.VolumeReverse));
                    DefineMeasureParam(new MeasureParam(channel, "M1реверс", m_rev_type,
                        CommonParamEnum.WeightReverse));

                }
                if (channel_i == 2)
                {
                    DefineMeasureParam(new MeasureParam(channel, "V2реверс", v_rev_type + 1,
                        CommonParamEnum.VolumeReverse));
                    DefineMeasureParam(new MeasureParam(channel, "M2реверс", m_rev_type + 1,
                        CommonParamEnum.WeightReverse));
                }
            }

            #region Таблица Часовых

            // Hourly archive table with ID 223290. OnDefineTable adds its fields and compares
            // against this ID to choose hourly positions for the event words.
            DefineTable(new TableInfo(223290, TableKeyTypeEnum.Time, true, 
                ArchiveTypeEnum.Hour, 2048, 0));

            #endregion

            #region Таблица Суточных

            // Daily table 223291 gets the same field list as the hourly one; only the three
            // event-word positions differ.
            DefineTable(new TableInfo(223291, TableKeyTypeEnum.Time, true, 
                ArchiveTypeEnum.Day, 1792, 0));

            #endregion
            #endregion
        }

        #region Настройка

        /// <summary>
        /// Every response is parsed, but only IDs 223000 and 223001 are used; any other ID is
        /// ignored. In both cases only the first parsed value is taken. The version goes into the
        /// EquipSettingsInfo entry Version, while the serial number goes into TempData.
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo,
            List<Transport.RequestDef> responses)
        {
            foreach (var response in responses)
            {
                var responseData = ResponseData.Parse(response);
                switch (response.ParamId)
                {
                    case 223000: esProcessInfo.EquipSettingsInfo["Version"] = responseData.Values[0];
                        break;
                    case 223001: esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = responseData.Values[0];
                        break;
                }
            }
        }

        /// <summary>
        /// Returns the settings' Version property unchanged, with no parsing or grouping.
        /// </summary>
        public override string OnGetSoftwareVersion(EquipSettingsInfo equipSettingsInfo)
        {
            return equipSettingsInfo.Version;
        }

        /// <summary>
        /// Starts from Ok and ORs in NoVersion when OnGetVersionGroup returns -1. checkReason is
        /// never consulted, so the result is the same for every reason.
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings,
            EquipSettingsCheckReasonEnum checkReason)
        {
            EquipSettingsCheckResultEnum res = EquipSettingsCheckResultEnum.Ok;

            if (OnGetVersionGroup(equipSettings.Version) == -1)
            {
                res |= EquipSettingsCheckResultEnum.NoVersion;
            }

            return res;
        }

        /// <summary>
        /// A version counts as missing when StringHelper.IsNullOrWhiteSpace is true for it, giving
        /// -1, which OnCheckEquipSettings turns into NoVersion. Every other version falls into the
        /// single group 0.
        /// </summary>
        protected override int OnGetVersionGroup(string version)
        {
            if (StringHelper.IsNullOrWhiteSpace(version))
                return -1;

            return 0;
        }
        #endregion

        #region Архив

        /// <summary>
        /// Both archive tables share one field list; the few differences are chosen by ternaries on
        /// args.Table.ParamId. Each field ties a parameter, looked up by its constructor name, to a
        /// unit, a stored type and a device data type giving the raw .NET type, its byte size and a
        /// position. Positions step by the field size (19, 23, 27 for 4-byte floats; 75, 77 for
        /// 2-byte values), so inserting a field shifts all later ones. Fields with
        /// TSVArchiveStructure(true) and (false) reuse numbers (t1 and Q1 both use 19), so
        /// positions only need to be unique within one flag value.
        /// </summary>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            switch (args.Table.ParamId)
            {
                case 223290:
                case 223291:
                    // Time is read as a 4-byte uint at 187 in the true structure and exposed as
                    // DateTime.
                    args.Fields.Add(new TableFieldInfo("Time",
                        new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(uint), 4, 187,
                            new TSVArchiveStructure(true))));

                    // Temperatures t1..t7 are 4-byte floats at 19..43 in the false structure,
                    // stored as Double in degrees Celsius.
                    args.Fields.Add(new TableFieldInfo(MeasureParams["t1"], "t1",
                        MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType( typeof(float),  4, 19,  new TSVArchiveStructure(false))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["t2"], "t2",
                        MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType( typeof(float),  4, 23,  new TSVArchiveStructure(false))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["t3"], "t3",
                        MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType( typeof(float),  4, 27,  new TSVArchiveStructure(false))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["t4"], "t4",
                        MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType( typeof(float),  4, 31,  new TSVArchiveStructure(false))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["t5"], "t5",
                        MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType( typeof(float),  4, 35,  new TSVArchiveStructure(false))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["t6"], "t6",
                        MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType( typeof(float),  4, 39,  new TSVArchiveStructure(false))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["t7"], "t7",
                        MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType( typeof(float),  4, 43,  new TSVArchiveStructure(false))));
                    // Pressures P1..P7 follow at 47..71 and pass through a divide-by-10
                    // conversion, so a raw 1000 gives 100 kPa.
                    args.Fields.Add(new TableFieldInfo(MeasureParams["P1"], "P1",
                        MeasureUnitTypeEnum.KiloPascal, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType( typeof(float),  4, 47,  new TSVArchiveStructure(false))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["P2"], "P2",
                        MeasureUnitTypeEnum.KiloPascal, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType( typeof(float),  4, 51,  new TSVArchiveStructure(false))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["P3"], "P3",
                        MeasureUnitTypeEnum.KiloPascal, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType( typeof(float),  4, 55,  new TSVArchiveStructure(false))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["P4"], "P4",
                        MeasureUnitTypeEnum.KiloPascal, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType( typeof(float),  4, 59,  new TSVArchiveStructure(false))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["P5"], "P5",
                        MeasureUnitTypeEnum.KiloPascal, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType( typeof(float),  4, 63,  new TSVArchiveStructure(false))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["P6"], "P6",
                        MeasureUnitTypeEnum.KiloPascal, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType( typeof(float),  4, 67,  new TSVArchiveStructure(false))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["P7"], "P7",
                        MeasureUnitTypeEnum.KiloPascal, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType( typeof(float),  4, 71,  new TSVArchiveStructure(false))));

                    // Timers from here to TG6empty are 2-byte ushorts at 75..175, in hours. Each
                    // is passed 65535 as the second DefineMakeDelta argument, which equals
                    // ushort.MaxValue, the largest value such a field can hold.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["TdT1T2min"], "TdT1T2min",
                        MeasureUnitTypeEnum.Hour, TableFieldDataType.Double, new RealDeviceDataType( typeof(ushort),  2,  75, new TSVArchiveStructure(false))), 65535);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["TdT3T4min"], "TdT3T4min",
                        MeasureUnitTypeEnum.Hour, TableFieldDataType.Double, new RealDeviceDataType( typeof(ushort),  2,  77, new TSVArchiveStructure(false))), 65535);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["TdT5T6min"], "TdT5T6min",
                        MeasureUnitTypeEnum.Hour, TableFieldDataType.Double, new RealDeviceDataType( typeof(ushort),  2,  79, new TSVArchiveStructure(false))), 65535);
                    
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["TdM1M2max"], "TdM1M2max",
                        MeasureUnitTypeEnum.Hour, TableFieldDataType.Double, new RealDeviceDataType( typeof(ushort),  2,  81, new TSVArchiveStructure(false))), 65535);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["TdM3M4max"], "TdM3M4max",
                        MeasureUnitTypeEnum.Hour, TableFieldDataType.Double, new RealDeviceDataType( typeof(ushort),  2,  83, new TSVArchiveStructure(false))), 65535);
                    
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["TQ1neg"], "TQ1neg",
                        MeasureUnitTypeEnum.Hour, TableFieldDataType.Double, new RealDeviceDataType( typeof(ushort),  2,  85, new TSVArchiveStructure(false))), 65535);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["TQ2neg"], "TQ2neg",
                        MeasureUnitTypeEnum.Hour, TableFieldDataType.Double, new RealDeviceDataType( typeof(ushort),  2,  87, new TSVArchiveStructure(false))), 65535);
                    
                    // TG timers cover channels 1..6 only, matching the constructor: min timers at
                    // 89..99 and max timers at 101..111.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["TG1min"], "TG1min",
                        MeasureUnitTypeEnum.Hour, TableFieldDataType.Double, new RealDeviceDataType( typeof(ushort),  2,  89, new TSVArchiveStructure(false))), 65535);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["TG2min"], "TG2min",
                        MeasureUnitTypeEnum.Hour, TableFieldDataType.Double, new RealDeviceDataType( typeof(ushort),  2,  91, new TSVArchiveStructure(false))), 65535);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["TG3min"], "TG3min",
                        MeasureUnitTypeEnum.Hour, TableFieldDataType.Double, new RealDeviceDataType( typeof(ushort),  2,  93, new TSVArchiveStructure(false))), 65535);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["TG4min"], "TG4min",
                        MeasureUnitTypeEnum.Hour, TableFieldDataType.Double, new RealDeviceDataType( typeof(ushort),  2,  95, new TSVArchiveStructure(false))), 65535);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["TG5min"], "TG5min",
                        MeasureUnitTypeEnum.Hour, TableFieldDataType.Double, new RealDeviceDataType( typeof(ushort),  2,  97, new TSVArchiveStructure(false))), 65535);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["TG6min"], "TG6min",
                        MeasureUnitTypeEnum.Hour, TableFieldDataType.Double, new RealDeviceDataType( typeof(ushort),  2,  99, new TSVArchiveStructure(false))), 65535);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["TG1max"], "TG1max",
                        MeasureUnitTypeEnum.Hour, TableFieldDataType.Double, new RealDeviceDataType( typeof(ushort),  2,  101, new TSVArchiveStructure(false))), 65535);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["TG2max"], "TG2max",
                        MeasureUnitTypeEnum.Hour, TableFieldDataType.Double, new RealDeviceDataType( typeof(ushort),  2,  103, new TSVArchiveStructure(false))), 65535);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["TG3max"], "TG3max",
                        MeasureUnitTypeEnum.Hour, TableFieldDataType.Double, new RealDeviceDataType( typeof(ushort),  2,  105, new TSVArchiveStructure(false))), 65535);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["TG4max"], "TG4max",
                        MeasureUnitTypeEnum.Hour, TableFieldDataType.Double, new RealDeviceDataType( typeof(ushort),  2,  107, new TSVArchiveStructure(false))), 65535);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["TG5max"], "TG5max",
                        MeasureUnitTypeEnum.Hour, TableFieldDataType.Double, new RealDeviceDataType( typeof(ushort),  2,  109, new TSVArchiveStructure(false))), 65535);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["TG6max"], "TG6max",
                        MeasureUnitTypeEnum.Hour, TableFieldDataType.Double, new RealDeviceDataType( typeof(ushort),  2,  111, new TSVArchiveStructure(false))), 65535);
                    
                    // Error timers: temperature 1..7 at 113..125, pressure 1..7 at 127..139, then
                    // flow 1..6 at 141..151.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tt1err"], "Tt1err",
                        MeasureUnitTypeEnum.Hour, TableFieldDataType.Double, new RealDeviceDataType( typeof(ushort),  2,  113, new TSVArchiveStructure(false))), 65535);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tt2err"], "Tt2err",
                        MeasureUnitTypeEnum.Hour, TableFieldDataType.Double, new RealDeviceDataType( typeof(ushort),  2,  115, new TSVArchiveStructure(false))), 65535);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tt3err"], "Tt3err",
                        MeasureUnitTypeEnum.Hour, TableFieldDataType.Double, new RealDeviceDataType( typeof(ushort),  2,  117, new TSVArchiveStructure(false))), 65535);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tt4err"], "Tt4err",
                        MeasureUnitTypeEnum.Hour, TableFieldDataType.Double, new RealDeviceDataType( typeof(ushort),  2,  119, new TSVArchiveStructure(false))), 65535);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tt5err"], "Tt5err",
                        MeasureUnitTypeEnum.Hour, TableFieldDataType.Double, new RealDeviceDataType( typeof(ushort),  2,  121, new TSVArchiveStructure(false))), 65535);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tt6err"], "Tt6err",
                        MeasureUnitTypeEnum.Hour, TableFieldDataType.Double, new RealDeviceDataType( typeof(ushort),  2,  123, new TSVArchiveStructure(false))), 65535);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tt7err"], "Tt7err",
                        MeasureUnitTypeEnum.Hour, TableFieldDataType.Double, new RealDeviceDataType( typeof(ushort),  2,  125, new TSVArchiveStructure(false))), 65535);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["TP1err"], "TP1err",
                        MeasureUnitTypeEnum.Hour, TableFieldDataType.Double, new RealDeviceDataType( typeof(ushort),  2,  127, new TSVArchiveStructure(false))), 65535);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["TP2err"], "TP2err",
                        MeasureUnitTypeEnum.Hour, TableFieldDataType.Double, new RealDeviceDataType( typeof(ushort),  2,  129, new TSVArchiveStructure(false))), 65535);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["TP3err"], "TP3err",
                        MeasureUnitTypeEnum.Hour, TableFieldDataType.Double, new RealDeviceDataType( typeof(ushort),  2,  131, new TSVArchiveStructure(false))), 65535);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["TP4err"], "TP4err",
                        MeasureUnitTypeEnum.Hour, TableFieldDataType.Double, new RealDeviceDataType( typeof(ushort),  2,  133, new TSVArchiveStructure(false))), 65535);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["TP5err"], "TP5err",
                        MeasureUnitTypeEnum.Hour, TableFieldDataType.Double, new RealDeviceDataType( typeof(ushort),  2,  135, new TSVArchiveStructure(false))), 65535);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["TP6err"], "TP6err",
                        MeasureUnitTypeEnum.Hour, TableFieldDataType.Double, new RealDeviceDataType( typeof(ushort),  2,  137, new TSVArchiveStructure(false))), 65535);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["TP7err"], "TP7err",
                        MeasureUnitTypeEnum.Hour, TableFieldDataType.Double, new RealDeviceDataType( typeof(ushort),  2,  139, new TSVArchiveStructure(false))), 65535);
                    
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["TG1err"], "TG1err",
                        MeasureUnitTypeEnum.Hour, TableFieldDataType.Double, new RealDeviceDataType( typeof(ushort),  2,  141, new TSVArchiveStructure(false))), 65535);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["TG2err"], "TG2err",
                        MeasureUnitTypeEnum.Hour, TableFieldDataType.Double, new RealDeviceDataType( typeof(ushort),  2,  143, new TSVArchiveStructure(false))), 65535);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["TG3err"], "TG3err",
                        MeasureUnitTypeEnum.Hour, TableFieldDataType.Double, new RealDeviceDataType( typeof(ushort),  2,  145, new TSVArchiveStructure(false))), 65535);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["TG4err"], "TG4err",
                        MeasureUnitTypeEnum.Hour, TableFieldDataType.Double, new RealDeviceDataType( typeof(ushort),  2,  147, new TSVArchiveStructure(false))), 65535);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["TG5err"], "TG5err",
                        MeasureUnitTypeEnum.Hour, TableFieldDataType.Double, new RealDeviceDataType( typeof(ushort),  2,  149, new TSVArchiveStructure(false))), 65535);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["TG6err"], "TG6err",
                        MeasureUnitTypeEnum.Hour, TableFieldDataType.Double, new RealDeviceDataType( typeof(ushort),  2,  151, new TSVArchiveStructure(false))), 65535);

                    // Reverse-flow timers take 153..163 and empty-pipe timers 165..175, again for
                    // channels 1..6 only.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["TG1rev"], "TG1rev",
                        MeasureUnitTypeEnum.Hour, TableFieldDataType.Double, new RealDeviceDataType( typeof(ushort),  2,  153, new TSVArchiveStructure(false))), 65535);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["TG2rev"], "TG2rev",
                        MeasureUnitTypeEnum.Hour, TableFieldDataType.Double, new RealDeviceDataType( typeof(ushort),  2,  155, new TSVArchiveStructure(false))), 65535);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["TG3rev"], "TG3rev",
                        MeasureUnitTypeEnum.Hour, TableFieldDataType.Double, new RealDeviceDataType( typeof(ushort),  2,  157, new TSVArchiveStructure(false))), 65535);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["TG4rev"], "TG4rev",
                        MeasureUnitTypeEnum.Hour, TableFieldDataType.Double, new RealDeviceDataType( typeof(ushort),  2,  159, new TSVArchiveStructure(false))), 65535);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["TG5rev"], "TG5rev",
                        MeasureUnitTypeEnum.Hour, TableFieldDataType.Double, new RealDeviceDataType( typeof(ushort),  2,  161, new TSVArchiveStructure(false))), 65535);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["TG6rev"], "TG6rev",
                        MeasureUnitTypeEnum.Hour, TableFieldDataType.Double, new RealDeviceDataType( typeof(ushort),  2,  163, new TSVArchiveStructure(false))), 65535);

                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["TG1empty"], "TG1empty",
                         MeasureUnitTypeEnum.Hour, TableFieldDataType.Double, new RealDeviceDataType( typeof(ushort),  2,  165, new TSVArchiveStructure(false))), 65535);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["TG2empty"], "TG2empty",
                        MeasureUnitTypeEnum.Hour, TableFieldDataType.Double, new RealDeviceDataType( typeof(ushort),  2,  167, new TSVArchiveStructure(false))), 65535);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["TG3empty"], "TG3empty",
                        MeasureUnitTypeEnum.Hour, TableFieldDataType.Double, new RealDeviceDataType( typeof(ushort),  2,  169, new TSVArchiveStructure(false))), 65535);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["TG4empty"], "TG4empty",
                        MeasureUnitTypeEnum.Hour, TableFieldDataType.Double, new RealDeviceDataType( typeof(ushort),  2,  171, new TSVArchiveStructure(false))), 65535);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["TG5empty"], "TG5empty",
                        MeasureUnitTypeEnum.Hour, TableFieldDataType.Double, new RealDeviceDataType( typeof(ushort),  2,  173, new TSVArchiveStructure(false))), 65535);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["TG6empty"], "TG6empty",
                        MeasureUnitTypeEnum.Hour, TableFieldDataType.Double, new RealDeviceDataType( typeof(ushort),  2,  175, new TSVArchiveStructure(false))), 65535);

                    // The hourly table (223290) reads this 2-byte word at 177 and the daily table
                    // at 179. The ternary gives 179 for any ID other than 223290, but only 223290
                    // and 223291 reach this case.
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["НС_Qrev_Gempty"],
                        "НС_Qrev_Gempty", TableFieldDataType.UInt32, new RealDeviceDataType(
                            typeof(ushort), 2,
                            args.Table.ParamId == 223290 ? 177 : 179, new TSVArchiveStructure(false))));
                    // This word is a single byte, at 181 hourly and 182 daily; the 7 bits defined
                    // in OnGetEquipEvents fit into it.
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["НС_dtmin_dMmax_Qneg"], "НС_dtmin_dMmax_Qneg", TableFieldDataType.UInt32, new RealDeviceDataType(
                            typeof(byte), 1,
                            args.Table.ParamId == 223290 ? 181:182, new TSVArchiveStructure(false))));

                    // Energy counters are 8-byte ulongs at 19..51 in the true structure (Q1..Q4,
                    // then Qреверс), kept as UInt64 and exposed as Double in kilojoules. Their
                    // value 499999999999999 is below 2^49 - 1 = 562949953421311, the largest value
                    // left after the thermal-energy mask in OnMakePresentRowBegin.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Q1"], "Q1",
                        MeasureUnitTypeEnum.KiloJoule, TableFieldDataType.UInt64, TableFieldDataType.Double, new RealDeviceDataType( typeof(ulong),  8,  19, new TSVArchiveStructure(true))), 499999999999999);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Q2"], "Q2",
                        MeasureUnitTypeEnum.KiloJoule, TableFieldDataType.UInt64, TableFieldDataType.Double, new RealDeviceDataType( typeof(ulong),  8,  27, new TSVArchiveStructure(true))), 499999999999999);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Q3"], "Q3",
                        MeasureUnitTypeEnum.KiloJoule, TableFieldDataType.UInt64, TableFieldDataType.Double, new RealDeviceDataType( typeof(ulong),  8,  35, new TSVArchiveStructure(true))), 499999999999999);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Q4"], "Q4",
                        MeasureUnitTypeEnum.KiloJoule, TableFieldDataType.UInt64, TableFieldDataType.Double, new RealDeviceDataType( typeof(ulong),  8,  43, new TSVArchiveStructure(true))), 499999999999999);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qреверс"], "Qреверс",
                        MeasureUnitTypeEnum.KiloJoule, TableFieldDataType.UInt64, TableFieldDataType.Double, new RealDeviceDataType( typeof(ulong),  8,  51, new TSVArchiveStructure(true))), 499999999999999);
                    
                    // Volumes V1..V6 and the two reverse volumes are 8-byte counters at 59..115,
                    // divided by 100 into liters, so a raw 12345 gives 123.45 L. Their value
                    // 69999999999999 stays under 2^46 - 1 = 70368744177663.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V1"], "V1",
                        MeasureUnitTypeEnum.Liter, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.UInt64, TableFieldDataType.Double, new RealDeviceDataType( typeof(ulong),  8,  59, new TSVArchiveStructure(true))), 69999999999999);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V2"], "V2",
                        MeasureUnitTypeEnum.Liter, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.UInt64, TableFieldDataType.Double, new RealDeviceDataType( typeof(ulong),  8,  67, new TSVArchiveStructure(true))), 69999999999999);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V3"], "V3",
                        MeasureUnitTypeEnum.Liter, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.UInt64, TableFieldDataType.Double, new RealDeviceDataType( typeof(ulong),  8,  75, new TSVArchiveStructure(true))), 69999999999999);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V4"], "V4",
                        MeasureUnitTypeEnum.Liter, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.UInt64, TableFieldDataType.Double, new RealDeviceDataType( typeof(ulong),  8,  83, new TSVArchiveStructure(true))), 69999999999999);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V5"], "V5",
                        MeasureUnitTypeEnum.Liter, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.UInt64, TableFieldDataType.Double, new RealDeviceDataType( typeof(ulong),  8,  91, new TSVArchiveStructure(true))), 69999999999999);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V6"], "V6",
                        MeasureUnitTypeEnum.Liter, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.UInt64, TableFieldDataType.Double, new RealDeviceDataType( typeof(ulong),  8,  99, new TSVArchiveStructure(true))), 69999999999999);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V1реверс"], "V1реверс",
                        MeasureUnitTypeEnum.Liter, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.UInt64, TableFieldDataType.Double, new RealDeviceDataType( typeof(ulong),  8,  107, new TSVArchiveStructure(true))), 69999999999999);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V2реверс"], "V2реверс",
                        MeasureUnitTypeEnum.Liter, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.UInt64, TableFieldDataType.Double, new RealDeviceDataType( typeof(ulong),  8,  115, new TSVArchiveStructure(true))), 69999999999999);
                    
                    // Masses M1..M6 and the reverse masses take 123..179, with the same
                    // divide-by-100 and 69999999999999 value, in kilograms. That value fits the 46
                    // bits the weight mask in OnMakePresentRowBegin keeps.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M1"], "M1",
                        MeasureUnitTypeEnum.KiloGram, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.UInt64, TableFieldDataType.Double, new RealDeviceDataType( typeof(ulong),  8,  123, new TSVArchiveStructure(true))), 69999999999999);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M2"], "M2",
                        MeasureUnitTypeEnum.KiloGram, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.UInt64, TableFieldDataType.Double, new RealDeviceDataType( typeof(ulong),  8,  131, new TSVArchiveStructure(true))), 69999999999999);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M3"], "M3",
                        MeasureUnitTypeEnum.KiloGram, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.UInt64, TableFieldDataType.Double, new RealDeviceDataType( typeof(ulong),  8,  139, new TSVArchiveStructure(true))), 69999999999999);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M4"], "M4",
                        MeasureUnitTypeEnum.KiloGram, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.UInt64, TableFieldDataType.Double, new RealDeviceDataType( typeof(ulong),  8,  147, new TSVArchiveStructure(true))), 69999999999999);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M5"], "M5",
                        MeasureUnitTypeEnum.KiloGram, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.UInt64, TableFieldDataType.Double, new RealDeviceDataType( typeof(ulong),  8,  155, new TSVArchiveStructure(true))), 69999999999999);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M6"], "M6",
                        MeasureUnitTypeEnum.KiloGram, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.UInt64, TableFieldDataType.Double, new RealDeviceDataType( typeof(ulong),  8,  163, new TSVArchiveStructure(true))), 69999999999999);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M1реверс"], "M1реверс",
                        MeasureUnitTypeEnum.KiloGram, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.UInt64, TableFieldDataType.Double, new RealDeviceDataType( typeof(ulong),  8,  171, new TSVArchiveStructure(true))), 69999999999999);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M2реверс"], "M2реверс",
                        MeasureUnitTypeEnum.KiloGram, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.UInt64, TableFieldDataType.Double, new RealDeviceDataType( typeof(ulong),  8,  179, new TSVArchiveStructure(true))), 69999999999999);
                    // Time counters are 4-byte uints at 191..203, in seconds; 3599999999 fits
                    // below uint.MaxValue 4294967295.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tраб_общ"], "Tраб_общ",
                        MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType( typeof(uint),  4,  191, new TSVArchiveStructure(true))), 3599999999);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tнорм1"], "Tнорм1",
                        MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType( typeof(uint),  4,  195, new TSVArchiveStructure(true))), 3599999999);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tнорм2"], "Tнорм2",
                        MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType( typeof(uint),  4,  199, new TSVArchiveStructure(true))), 3599999999);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tпрст_общ"], "Tпрст_общ",
                        MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType( typeof(uint),  4,  203, new TSVArchiveStructure(true))), 3599999999);

                    // The 32-bit status word is the last field, at 207 hourly and 211 daily; all
                    // 32 bit numbers defined in OnGetEquipEvents fit in it.
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["НС_G_t_P"],
                        "НС_G_t_P", TableFieldDataType.UInt32, new RealDeviceDataType(
                            typeof(uint), 4,
                            args.Table.ParamId == 223290 ? 207 : 211, new TSVArchiveStructure(true))));

                    break;
                // Table IDs other than 223290 and 223291 get no fields here.
                default:
                    break;
            }
        }

        /// <summary>
        /// Masks counters whose high bits are not reliable. Thermal-energy values keep their low 49
        /// bits and weight values their low 46 bits; every other unit group is left untouched. For
        /// example, 0x0002000000000005 as energy becomes 0x5, because bit 49 is cleared.
        /// </summary>
        internal override void OnMakePresentRowBegin(MakePresentRowEventArgs args)
        {
            // Calls without a table are skipped entirely.
            if (args.Table != null)
            {                
                // Only fields with both a device data type and StoreNatural set are visited. Among
                // those, only fields with a non-null value, settings and a unit group other than
                // None are changed.
                foreach (var fieldVal in args.Fields.Where(f => f.Value.Field.DataTypeRealDevice != null &&
                                                                f.Value.Field.StoreNatural != null)
                                                                .Select(f => f.Value))
                {
                    // Старшие биты учета тепловой энергии не достоверны
                    if (fieldVal.Value != null && fieldVal.Settings != null && fieldVal.Settings.MeasureUnitGroup != null &&
                        fieldVal.Settings.MeasureUnitGroup.Type != MeasureUnitGroupTypeEnum.None)
                    {
                        if (fieldVal.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.ThermalEnergy)
                        {
                            // The cast unboxes Value, so it must hold a boxed ulong; any other
                            // boxed type, such as long, would throw InvalidCastException. The
                            // masked result is stored back as a ulong, keeping bits 0..48.
                            fieldVal.Value = (ulong)fieldVal.Value & 0x1ffffffffffff;
                        }
                        else if (fieldVal.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.Weight)
                        {
                            // Weight values keep bits 0..45 (mask 2^46 - 1); the same unboxing
                            // rule applies.
                            fieldVal.Value = (ulong)fieldVal.Value & 0x3fffffffffff;
                        }
                    }
                }
            }
        }
        #endregion

        #region События

        /// <summary>
        /// Builds the bit-to-event table for one group per call, chosen by the group name; a name
        /// that matches none of the three branches gets no events. The channel and system
        /// dictionaries are keyed by Number, and ToDictionary throws on duplicate keys, so
        /// channels[num] and systems[n] depend on the unique numbering set in the constructor.
        /// </summary>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            var channels = MeasureChannels.ToDictionary(it => it.Number);
            var systems = MeasureSystems.ToDictionary(it => it.Number);

            if (args.EquipEventGroup.Name == "НС_G_t_P")
            {
                // Bits 0..6 are temperature failures for channels 1..7.
                for (int num = 1; num <= 7; num++)
                {
                    args.DefineEquipEvent(num - 1, string.Format("Неисправность канала температуры преобразователя {0}",
                        num.ToString())).DefineMeaning(CommonEventTypeEnum.Failure_Channel, channels[num]);
                }

                // Bits 7..13 are pressure failures. index is fixed at 7, so channel 1 maps to bit
                // 7 and channel 7 to bit 13.
                for (int num = 1; num <= 7; num++)
                {
                    var index = 7;
                    args.DefineEquipEvent(index + (num - 1), string.Format("Неисправность канала давления преобразователя {0}",
                        num.ToString())).DefineMeaning(CommonEventTypeEnum.Failure_Channel, channels[num]);
                }

                // From bit 14, each flow channel takes three consecutive bits: failure, above
                // Qmax, below Qmin. Channel 2 gets bits 17, 18 and 19, and channel 6 ends at bit
                // 31, which fills the 32-bit word.
                for (int num = 1; num <= 6; num++)
                {
                    var index = 14;
                    args.DefineEquipEvent(index + (num - 1) * 3, string.Format("Неисправность канала расхода преобразователя {0}",
                        num.ToString())).DefineMeaning(CommonEventTypeEnum.Failure_Channel, channels[num]);
                    args.DefineEquipEvent(index + (num - 1) * 3 + 1, string.Format("Q > Qmax  преобразователя {0}",
                        num.ToString())).DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, channels[num]);
                    args.DefineEquipEvent(index + (num - 1) * 3 + 2, string.Format("Q < Qmin  преобразователя {0}",
                        num.ToString())).DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, channels[num]);
                }
            }
            else if (args.EquipEventGroup.Name.StartsWith("НС_Qrev_Gempty"))
            {
                // Bits 0..5 are reverse flow on channels 1..6 and bits 6..11 empty pipe, so
                // channel 4 gives bits 3 and 9. No DefineMeaning call is made for these events.
                for (int num = 1; num <= 6; num++)
                {
                    args.DefineEquipEvent(num - 1, string.Format(
                        "Реверсивный поток преобразователя {0}", num.ToString()));
                    args.DefineEquipEvent(6 + (num - 1), string.Format(
                        "Пустая труба преобразователя {0}", num.ToString()));
                }
            }
            else if (args.EquipEventGroup.Name.StartsWith("НС_dtmin_dMmax_Qneg"))
            {
                // Seven fixed bits: 0..2 are low temperature difference (bit 0 for system 1, bits
                // 1 and 2 for system 2); 3..4 are mass difference, with no meaning attached; 5..6
                // are negative energy for systems 1 and 2.
                args.DefineEquipEvent(0, "dT12 < dTmin системы 1")
                    .DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_DifferenceOfTemperatures_Lo, systems[1]);
                args.DefineEquipEvent(1, "dT34 < Tmin системы 2")
                    .DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_DifferenceOfTemperatures_Lo, systems[2]);
                args.DefineEquipEvent(2, "dT56 < Tmin системы 2")
                    .DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_DifferenceOfTemperatures_Lo, systems[2]);
                args.DefineEquipEvent(3, "dM12 > dMmax системы 1");
                args.DefineEquipEvent(4, "dM34 > dMmax системы 2");
                args.DefineEquipEvent(5, "-Q системы 1")
                    .DefineMeaning(CommonEventTypeEnum.Minus_ThermalEnergyConsumed, systems[1]);
                args.DefineEquipEvent(6, "-Q системы 2")
                    .DefineMeaning(CommonEventTypeEnum.Minus_ThermalEnergyConsumed, systems[2]);
            }
        }
        #endregion

        /// <summary>
        /// Every table of this type reports StartNextInterval, whatever tableInfo is passed.
        /// </summary>
        protected override TableRowTimeTypeEnum OnGetTableRowTimeType(TableInfo tableInfo)
        {
            return TableRowTimeTypeEnum.StartNextInterval;
        }
    }
}
