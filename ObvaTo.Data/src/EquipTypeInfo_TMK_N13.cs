/*
 * Describes one metering device type for the shared device framework. The constructor registers,
 * in order, the capability flags, the Modbus protocol, the device settings, the measured
 * parameters, the status-word event groups, two measurement systems with four channels between
 * them plus a fifth channel with no system, and an hour and a day archive table. The overrides
 * then draw on those registrations by name or number. OnCheckEquipSettings and
 * OnProcessEquipSettingResponses use the setting keys created in DefineEquipSettings.
 * OnDefineTable looks up parameters such as "Q1" or "t3" in MeasureParams. OnGetEquipEvents maps
 * status-word bits to events on channels 1 to 5. Renaming a parameter, a setting key or a channel
 * number in one place breaks the lookups in the others.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    /// <summary>
    /// Device type built on the TMK-N base class; the model-specific parts come from the
    /// registrations made in the constructor and from the overrides below.
    /// </summary>
    public class EquipTypeInfo_TMK_N13 : EquipTypeInfo_TMK_N_Base
    {
        public EquipTypeInfo_TMK_N13(EquipTypeInfoSettings settings) : base(settings)
        {
            // The two capability flags are OR-ed together, so this type offers both live parameter
            // reading and archive reading.
            Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;

            DriverFileName = "";
            DefaultBusAddress = 1;

            // Registers the only protocol of this type, under index 0.
            DefineProtocol(0, "Modbus");

            // Settings are registered before any measured parameter, so the setting keys already
            // exist when the parameter definitions follow.
            DefineEquipSettings();

            // Lists every scheme system kind this device may be placed in, combined as flags.
            SchemeSystemType = SchemeSystemTypeEnum.SO | SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.SV | SchemeSystemTypeEnum.STV;
            

            // These device-level parameters take no system or channel argument. They must be
            // defined before the event groups below, because those groups look them up in
            // MeasureParams by name.
            DefineMeasureParam(new MeasureParam("Time", 114801, CommonParamEnum.DateTime));
            DefineMeasureParam(new MeasureParam("tхв", 114865, new[] { CommonParamEnum.TemperatureColdWater }));
            // The true argument together with StatusWordFormatEnum.Binary marks each of the six
            // error words as a status word shown bit by bit. Each word gets its own event group
            // further down.
            DefineMeasureParam(new MeasureParam("Ошибки_1к", 114819, true, StatusWordFormatEnum.Binary, new[] { CommonParamEnum.StatusWord }));
            DefineMeasureParam(new MeasureParam("Ошибки_2к", 114820, true, StatusWordFormatEnum.Binary, new[] { CommonParamEnum.StatusWord }));
            DefineMeasureParam(new MeasureParam("Ошибки_3к", 114821, true, StatusWordFormatEnum.Binary, new[] { CommonParamEnum.StatusWord }));
            DefineMeasureParam(new MeasureParam("Ошибки_4к", 114822, true, StatusWordFormatEnum.Binary, new[] { CommonParamEnum.StatusWord }));
            DefineMeasureParam(new MeasureParam("Ошибки_дополн", 114823, true, StatusWordFormatEnum.Binary, new[] { CommonParamEnum.StatusWord }));
            DefineMeasureParam(new MeasureParam("Ошибки_сравнения", 114824, true, StatusWordFormatEnum.Binary, new[] { CommonParamEnum.StatusWord }));

            // Each event group takes the same name as its status word. OnGetEquipEvents picks the
            // bit layout by checking whether the group name contains one of these six names. None
            // of the six names contains another, so each group matches only one block there.
            DefineEquipEventGroup(MeasureParams["Ошибки_1к"], new EquipEventGroup("Ошибки_1к", BitNumberStyleEnum.BitNumber));
            DefineEquipEventGroup(MeasureParams["Ошибки_2к"], new EquipEventGroup("Ошибки_2к", BitNumberStyleEnum.BitNumber));
            DefineEquipEventGroup(MeasureParams["Ошибки_3к"], new EquipEventGroup("Ошибки_3к", BitNumberStyleEnum.BitNumber));
            DefineEquipEventGroup(MeasureParams["Ошибки_4к"], new EquipEventGroup("Ошибки_4к", BitNumberStyleEnum.BitNumber));
            DefineEquipEventGroup(MeasureParams["Ошибки_дополн"], new EquipEventGroup("Ошибки_дополн", BitNumberStyleEnum.BitNumber));
            DefineEquipEventGroup(MeasureParams["Ошибки_сравнения"], new EquipEventGroup("Ошибки_сравнения", BitNumberStyleEnum.BitNumber));

            // One channel group holds all five channels, the four bound to systems and the
            // separate fifth one.
            var mcg_04 = new MeasureChannelGroup();
            DefineMeasureChannelGroup(mcg_04);

            // The parameter addresses are indexed by position. The tS_addrs and tW_addrs arrays
            // are indexed by system (i - 1); the G, T and P arrays are indexed by channel (k - 1).
            // The array lengths must stay equal to the loop bounds below.
            var tS_addrs      = new int[] { 114842, 114843 };
            var tW_addrs      = new int[] { 114840, 114841 };
            var G_addrs       = new int[] { 114844, 114845, 114846, 114847 };
            var T_addrs       = new int[] { 114853, 114855, 114857, 114859 };
            var P_addrs       = new int[] { 114849, 114850, 114851, 114852 };

            // Creates two systems, ТС1 and ТС2. Their energy and work-time parameters use the odd
            // numbers 2i - 1: i = 1 gives Q1 and Tраб1, and i = 2 gives Q3 and Tраб3.
            // OnDefineTable looks up exactly these names.
            for (int i = 1; i <= 2; i++)
            {
                var MS = new MeasureSystem(i, $@"ТС{i}");
                DefineMeasureSystem(MS);

                // The energy parameter is attached to the system rather than to a channel, so each
                // system has one Q value for its two channels.
                DefineMeasureParam(new MeasureParam(MS, $@"Q{i*2-1}", tS_addrs[i-1], new[] { CommonParamGroupEnum.ThermalEnergyConsumed }));
                DefineMeasureParam(new MeasureParam(MS, $@"Tраб{i*2-1}", tW_addrs[i-1], new[] { CommonParamGroupEnum.TimeWork }));

                for (int j = 1; j <= 2; j++)
                {
                    // Numbers the channels 1 to 4 across both systems. For i = 1, j = 1..2 gives k
                    // = 1, 2; for i = 2 it gives k = 3, 4. So G_addrs[k-1] runs through all four
                    // entries exactly once.
                    int k = (i - 1) * 2 + j;
                    // Each channel is bound to its system MS and may take any of the listed scheme
                    // channel roles.
                    var MC = new MeasureChannel(mcg_04, k, $"Канал {k}", MS,
                        new[] {
                                SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.SO_out_rev,
                                SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV,
                                SchemeChannelTypeEnum.Refill
                            });

                    DefineMeasureChannel(MC);
                    // Flow, temperature and pressure are named by channel number, such as G3, t3
                    // and P3. The table layouts and event texts refer to these names.
                    DefineMeasureParam(new MeasureParam(MC, $@"G{k}", G_addrs[k-1], new[] { CommonParamEnum.Weight }));
                    DefineMeasureParam(new MeasureParam(MC, $@"t{k}", T_addrs[k-1], new[] { CommonParamEnum.Temperature }));
                    DefineMeasureParam(new MeasureParam(MC, $@"P{k}", P_addrs[k-1], new[] { CommonParamEnum.Pressure }));
                }
            }

            // Channel 5 is created without a system, so it belongs to neither ТС1 nor ТС2.
            // OnGetEquipEvents reaches it as dic[5].
            var mc_V5 = new MeasureChannel(mcg_04, 5, $"Канал 5",
                new[] { SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.SO_out_rev, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV, SchemeChannelTypeEnum.Refill });
            DefineMeasureChannel(mc_V5);

            // Channel 5 has only a volume and a work time, with no flow, temperature or pressure
            // parameters.
            DefineMeasureParam(new MeasureParam(mc_V5, $@"V5", 114848, new[] { CommonParamEnum.Volume }));
            DefineMeasureParam(new MeasureParam(mc_V5, $@"Tраб5", 114867, new[] { CommonParamEnum.TimeWorkChannel }));

            // The hour and day archives are keyed by time. Their ParamIds 114803 and 114804 are
            // the cases handled in OnDefineTable.
            DefineTable(new TableInfo(114803, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(114804, TableKeyTypeEnum.Time, true,  ArchiveTypeEnum.Day,    365));
        }

        private void DefineEquipSettings()
        {
            // DefineSettings returns the parameter it registered. esp holds that result so list
            // values can be added to the setting just defined.
            EquipSettingParam esp = null;

            // The Version list offers only "11", the one value that OnGetVersionGroup accepts.
            esp = DefineSettings(new EquipSettingParam(114800, EquipSettingParamPurposeEnum.All, null, @"Version", @"Версия прибора", EquipSettingParamValueTypeEnum.List));
            esp.values.Add("11", @"ТМК-Н13");
            // SerialNumber is not a list, so it gets no values. Its response is stored in TempData
            // and is not checked in OnCheckEquipSettings.
            esp = DefineSettings(new EquipSettingParam(114862, EquipSettingParamPurposeEnum.All, null, @"SerialNumber", @"Заводской номер прибора"));
            esp = DefineSettings(new EquipSettingParam(114802, EquipSettingParamPurposeEnum.All, null, @"MeasurementUnitOfHeat", @"Единица измерения тепла", EquipSettingParamValueTypeEnum.List));
            esp.values.Add("0", @"ГДж");
            esp.values.Add("1", @"Гкал");
            esp = DefineSettings(new EquipSettingParam(114836, EquipSettingParamPurposeEnum.All, null, @"MeasuringScheme", @"Схема измерения", EquipSettingParamValueTypeEnum.List));
            // Offers the schemes "1" through "29". OnProcessEquipSettingResponses adds 1 to the
            // raw device value, so raw values 0 to 28 map onto this list.
            for (int i = 1; i <= 29; i++) esp.values.Add($"{i}", $"{i}");

            var addr_UnitCodes = new[] { 114830, 114831, 114832, 114833, 114834 };
            // Registers UnitCode1 to UnitCode5, each at its own address. The same five keys are
            // checked in OnCheckEquipSettings and filled by the 114830 to 114834 cases of the
            // response switch.
            for (int k = 1; k <= 5; k++)
            {
                esp = DefineSettings(new EquipSettingParam(addr_UnitCodes[k - 1], EquipSettingParamPurposeEnum.All, null, @"UnitCode" + k.ToString(), @"Группа датчика расхода " + k.ToString(), EquipSettingParamValueTypeEnum.List));
                esp.values.Add("0", @"00");
                esp.values.Add("1", @"01");
                esp.values.Add("2", @"10");
            }

            // This setting has address 0 and purpose None, and its DefaultValue is "1". Within
            // this class no response case fills it and no check reads it.
            esp = DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.None, null, @"SoftwareVersion", @"Версия программного обеспечения", EquipSettingParamValueTypeEnum.List) { DefaultValue = "1" });
            esp.values.Add("0", @"без поддержки 2020 года");
            esp.values.Add("1", @"с поддержкой 2020 года");
        }

        /// <summary>
        /// Supplies the model-specific helper object that the base class asks for through this
        /// override.
        /// </summary>
        protected override TmkNBaseHelper InitializeHelper()
        {
            return new TmkN13Helper();
        }

        /// <summary>
        /// Maps a version string to a version group. Only "11" gives group 0. Null, whitespace and
        /// any other string give -1, which callers treat as an unknown version.
        /// </summary>
        protected override int OnGetVersionGroup(string version)
        {
            if (StringHelper.IsNullOrWhiteSpace(version))
                return -1;

            if (version == @"11")
                return 0;
            
            return -1;
        }

        /// <summary>
        /// Collects every problem into one flag set instead of stopping at the first. A version not
        /// accepted by OnGetVersionGroup adds NoVersion. Any missing required setting adds
        /// NoSettings; several missing settings set that same flag only once.
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            var result = EquipSettingsCheckResultEnum.Ok;

            // Reuses OnGetVersionGroup, so the accepted versions are defined in one place.
            if (OnGetVersionGroup(equipSettings.Version) == -1)
                result |= EquipSettingsCheckResultEnum.NoVersion;

            if (equipSettings["MeasurementUnitOfHeat"] == null)
                result |= EquipSettingsCheckResultEnum.NoSettings;

            if(equipSettings["MeasuringScheme"] == null)
                result |= EquipSettingsCheckResultEnum.NoSettings;

            // Each of the five UnitCode keys must be present. A null value for any of them marks
            // the settings as incomplete.
            for (int k = 1; k <= 5; k++)
            {
                if (equipSettings["UnitCode" + k.ToString()] == null)
                    result |= EquipSettingsCheckResultEnum.NoSettings;
            }

            return result;
        }

        /// <summary>
        /// Writes device answers into the settings by ParamId. Every case reads only
        /// resp.Values[0]. Responses whose ParamId has no case are parsed and then ignored.
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            foreach (var r in responses)
            {
                var resp = ResponseData.Parse(r);

                switch (r.ParamId)
                {
                    case 114800: esProcessInfo.EquipSettingsInfo["Version"] = resp.Values[0]; break;
                    // The serial number goes into TempData, not into the settings indexer, so it
                    // takes no part in the settings check.
                    case 114862: esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = resp.Values[0]; break;
                    case 114802: esProcessInfo.EquipSettingsInfo["MeasurementUnitOfHeat"] = resp.Values[0]; break;
                    case 114836:
                        // The device reports the scheme counted from zero. For example, a raw
                        // value of 4 is stored as "5". A value that does not parse leaves
                        // MeasuringScheme as it was, so if it was still null the settings check
                        // reports NoSettings.
                        int v; 
                        if(int.TryParse(resp.Values[0], out v))
                            esProcessInfo.EquipSettingsInfo["MeasuringScheme"] = (v+1).ToString();
                        break;
                    case 114830: esProcessInfo.EquipSettingsInfo["UnitCode1"] = resp.Values[0]; break;
                    case 114831: esProcessInfo.EquipSettingsInfo["UnitCode2"] = resp.Values[0]; break;
                    case 114832: esProcessInfo.EquipSettingsInfo["UnitCode3"] = resp.Values[0]; break;
                    case 114833: esProcessInfo.EquipSettingsInfo["UnitCode4"] = resp.Values[0]; break;
                    case 114834: esProcessInfo.EquipSettingsInfo["UnitCode5"] = resp.Values[0]; break;
                }
            }
        }

        /// <summary>
        /// Describes the field layout for each archive table, keyed by the ParamIds passed to
        /// DefineTable in the constructor. A table with any other id gets no fields here. Both
        /// layouts list the same fields in the same order: Time, the totals, the temperatures, the
        /// work times, the pressures and the six error words.
        /// </summary>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            switch (args.Table.ParamId)
            {
                case 114803:
                    // Time is always the first field. Its device-side type is given as byte.
                    args.Fields.Add(new TableFieldInfo(@"Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(byte))));
                    // In the hour table the energy, mass and volume totals use a
                    // RealDeviceDataType with no arguments, while every other field gives its type
                    // and two numbers. The day table gives float and two numbers for these same
                    // totals.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams[$"Q1"], $"Q1", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType()));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams[$"Q3"], $"Q3", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType()));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams[$"G1"], $"G1", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType()));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams[$"G2"], $"G2", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType()));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams[$"G3"], $"G3", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType()));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams[$"G4"], $"G4", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType()));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams[$"V5"], $"V5", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType()));
                    // Temperatures are stored as short and divided by 10. For example, a raw 655
                    // becomes 65.5 °C.
                    args.Fields.Add(new TableFieldInfo(MeasureParams[$"t1"], $"t1", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, 18)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams[$"t2"], $"t2", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, 20)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams[$"t3"], $"t3", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, 22)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams[$"t4"], $"t4", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, 24)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams[$"tхв"], $"tхв", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 1, 32)));
                    // Work times in minutes have the device type short and the field types UInt32
                    // and Double. Tраб5 is given a position after the error words in both tables.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams[$"Tраб1"], $"Tраб1", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 1, 26)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams[$"Tраб3"], $"Tраб3", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 1, 27)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams[$"Tраб5"], $"Tраб5", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, 39)));
                    // Pressures are also stored as short and divided by 10. For example, a raw 42
                    // becomes 4.2 kgf/cm².
                    args.Fields.Add(new TableFieldInfo(MeasureParams[$"P1"], $"P1", MeasureUnitTypeEnum.KiloGramForceSquareCentimeter, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 1, 28)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams[$"P2"], $"P2", MeasureUnitTypeEnum.KiloGramForceSquareCentimeter, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 1, 29)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams[$"P3"], $"P3", MeasureUnitTypeEnum.KiloGramForceSquareCentimeter, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 1, 30)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams[$"P4"], $"P4", MeasureUnitTypeEnum.KiloGramForceSquareCentimeter, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 1, 31)));
                    // Each error word is a ushort with a count of 1, defined as an event pair, so
                    // it links to the event group of the same name.
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["Ошибки_1к"], "Ошибки_1к", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(ushort), 1, 33)));
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["Ошибки_2к"], "Ошибки_2к", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(ushort), 1, 34)));
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["Ошибки_3к"], "Ошибки_3к", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(ushort), 1, 35)));
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["Ошибки_4к"], "Ошибки_4к", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(ushort), 1, 36)));
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["Ошибки_дополн"], "Ошибки_дополн", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(ushort), 1, 37)));
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["Ошибки_сравнения"], "Ошибки_сравнения", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(ushort), 1, 38)));
                    break;

                // The day archive repeats the hour layout with shifted numeric arguments. For
                // example, t1 is at 26 here and at 18 in the hour table.
                case 114804:
                    args.Fields.Add(new TableFieldInfo(@"Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(byte))));
                    // The day totals are read as float, with 4 for the energy fields and 3 for the
                    // mass and volume fields.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams[$"Q1"], $"Q1", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 3)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams[$"Q3"], $"Q3", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 7)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams[$"G1"], $"G1", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 3, 11)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams[$"G2"], $"G2", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 3, 14)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams[$"G3"], $"G3", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 3, 17)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams[$"G4"], $"G4", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 3, 20)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams[$"V5"], $"V5", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 3, 23)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams[$"t1"], $"t1", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, 26)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams[$"t2"], $"t2", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, 28)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams[$"t3"], $"t3", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, 30)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams[$"t4"], $"t4", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, 32)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams[$"tхв"], $"tхв", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 1, 34)));
                    // Unlike the hour table, Tраб1 and Tраб3 use 2 rather than 1 in the day
                    // layout.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams[$"Tраб1"], $"Tраб1", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, 35)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams[$"Tраб3"], $"Tраб3", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, 37)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams[$"Tраб5"], $"Tраб5", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, 49)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams[$"P1"], $"P1", MeasureUnitTypeEnum.KiloGramForceSquareCentimeter, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 1, 39)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams[$"P2"], $"P2", MeasureUnitTypeEnum.KiloGramForceSquareCentimeter, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 1, 40)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams[$"P3"], $"P3", MeasureUnitTypeEnum.KiloGramForceSquareCentimeter, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 1, 41)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams[$"P4"], $"P4", MeasureUnitTypeEnum.KiloGramForceSquareCentimeter, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 1, 42)));
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["Ошибки_1к"], "Ошибки_1к", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(ushort), 1, 43)));
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["Ошибки_2к"], "Ошибки_2к", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(ushort), 1, 44)));
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["Ошибки_3к"], "Ошибки_3к", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(ushort), 1, 45)));
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["Ошибки_4к"], "Ошибки_4к", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(ushort), 1, 46)));
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["Ошибки_дополн"], "Ошибки_дополн", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(ushort), 1, 47)));
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["Ошибки_сравнения"], "Ошибки_сравнения", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(ushort), 1, 48)));
                    break;
            }
        }

        /// <summary>
        /// Maps the status-word bits of each event group to event texts. DefineMeaning ties a bit
        /// to a common event type and, where given, to channels.
        /// </summary>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            // Builds a lookup of channels keyed by number. ToDictionary throws if two channels
            // share a number. The constructor defines channels 1 to 5, which are the keys used as
            // dic[1] to dic[5] below.
            Dictionary<int, MeasureChannel> dic = MeasureChannels.ToDictionary(it => it.Number);

            if (args.EquipEventGroup.Name.Contains("Ошибки_1к"))
            {
                // Bits 7 to 0 of each per-channel word follow the same pattern. Bit 7 is a sensor
                // failure on that channel, bit 6 a temperature out of range, bit 2 a low flow and
                // bit 1 a small temperature difference. Bits 5, 4 and 3 have text only.
                args.DefineEquipEvent(7, @"КЗ/обрыв линии 1").DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, dic[1]);
                args.DefineEquipEvent(6, @"max < t1 < min").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature, dic[1]);
                args.DefineEquipEvent(5, @"t1 - ti < 0");
                args.DefineEquipEvent(4, @"t1 - tхв < 0");
                args.DefineEquipEvent(3, @"0");
                args.DefineEquipEvent(2, @"g1 < пор").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, dic[1]);
                // This meaning is given without a channel, unlike bits 7, 6 and 2 of the same
                // word.
                args.DefineEquipEvent(1, @"t1 - ti < 3").DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_DifferenceOfTemperatures_Lo);
                // In the first word, bit 0 reports a sensor failure on channel 5, the channel that
                // belongs to no system.
                args.DefineEquipEvent(0, @"линия 5").DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, dic[5]);
            }

            if (args.EquipEventGroup.Name.Contains("Ошибки_2к"))
            {
                args.DefineEquipEvent(7, @"КЗ/обрыв линии 2").DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, dic[2]);
                args.DefineEquipEvent(6, @"max < t2 < min").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature, dic[2]);
                args.DefineEquipEvent(5, @"t2 - ti < 0");
                args.DefineEquipEvent(4, @"t2 - tхв < 0");
                args.DefineEquipEvent(3, @"0");
                args.DefineEquipEvent(2, @"g2 < пор").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, dic[2]);
                args.DefineEquipEvent(1, @"t2 - ti < 3").DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_DifferenceOfTemperatures_Lo);
                // In the second word, bit 0 is a device-level low-battery event with no channel
                // attached.
                args.DefineEquipEvent(0, @"LB").DefineMeaning(CommonEventTypeEnum.LowBattery_Equip);
            }

            if (args.EquipEventGroup.Name.Contains("Ошибки_3к"))
            {
                args.DefineEquipEvent(7, @"КЗ/обрыв линии 3").DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, dic[3]);
                args.DefineEquipEvent(6, @"max < t3 < min").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature, dic[3]);
                args.DefineEquipEvent(5, @"t3 - ti < 0");
                args.DefineEquipEvent(4, @"t3 - tхв < 0");
                args.DefineEquipEvent(3, @"0");
                args.DefineEquipEvent(2, @"g3 < пор").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, dic[3]);
                args.DefineEquipEvent(1, @"t3 - ti < 3").DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_DifferenceOfTemperatures_Lo);
                // In the third word, bit 0 maps to an external power event at device level.
                args.DefineEquipEvent(0, @"POWER-RESET").DefineMeaning(CommonEventTypeEnum.ExternalPowerLack_Equip);
            }

            if (args.EquipEventGroup.Name.Contains("Ошибки_4к"))
            {
                args.DefineEquipEvent(7, @"КЗ/обрыв линии 4").DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, dic[4]);
                args.DefineEquipEvent(6, @"max < t4 < min").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature, dic[4]);
                args.DefineEquipEvent(5, @"t4 - ti < 0");
                args.DefineEquipEvent(4, @"t4 - tхв < 0");
                args.DefineEquipEvent(3, @"0");
                args.DefineEquipEvent(2, @"g4 < пор").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, dic[4]);
                args.DefineEquipEvent(1, @"t4 - ti < 3").DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_DifferenceOfTemperatures_Lo);
                // In the fourth word, bit 0 has text only and no common meaning.
                args.DefineEquipEvent(0, @"RESET");
            }

            if (args.EquipEventGroup.Name.Contains("Ошибки_дополн"))
            {
                // This word uses nine bits, 8 down to 0. Bits 7 to 4 are pressure-sensor failures
                // on channels 4 down to 1, and bits 3 to 0 have text only.
                args.DefineEquipEvent(8, @"факт ввода с клав-ры");
                args.DefineEquipEvent(7, @"давление 4 не измерено").DefineMeaning(CommonEventTypeEnum.Failure_PressureSensor, dic[4]);
                args.DefineEquipEvent(6, @"давление 3 не измерено").DefineMeaning(CommonEventTypeEnum.Failure_PressureSensor, dic[3]);
                args.DefineEquipEvent(5, @"давление 2 не измерено").DefineMeaning(CommonEventTypeEnum.Failure_PressureSensor, dic[2]);
                args.DefineEquipEvent(4, @"давление 1 не измерено").DefineMeaning(CommonEventTypeEnum.Failure_PressureSensor, dic[1]);
                args.DefineEquipEvent(3, @"g4 < мин");
                args.DefineEquipEvent(2, @"g3 < мин");
                args.DefineEquipEvent(1, @"g2 < мин");
                args.DefineEquipEvent(0, @"g1 < мин");
            }

            if (args.EquipEventGroup.Name.Contains("Ошибки_сравнения"))
            {
                // Compares the flows of channel pairs 3 and 4 (bits 7 to 4) and 1 and 2 (bits 3 to
                // 0). Only bits 5 and 1 get a meaning, and each one passes both channels of its
                // pair.
                args.DefineEquipEvent(7, @"g3 > 1.04g4");
                args.DefineEquipEvent(6, @"1.04g4 > g3 > g4");
                args.DefineEquipEvent(5, @"g4 > 1.04g3").DefineMeaning(CommonEventTypeEnum.ReverseMoreDirect_ExpenseWeight, dic[3], dic[4]);
                args.DefineEquipEvent(4, @"1.04g3 > g4 > g3");
                args.DefineEquipEvent(3, @"g1 > 1.04g2");
                args.DefineEquipEvent(2, @"1.04g2 > g1 > g2");
                args.DefineEquipEvent(1, @"g2 > 1.04g1").DefineMeaning(CommonEventTypeEnum.ReverseMoreDirect_ExpenseWeight, dic[1], dic[2]);
                args.DefineEquipEvent(0, @"1.04g1 > g2 > g1");
            }
        }
    }
}
