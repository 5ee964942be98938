/*
 * Describes one heat-meter type: its Modbus protocol, device settings, current parameters,
 * measuring channels, hourly and daily archive tables and status-word events. The constructor
 * builds the whole model through the base class's Define* calls in this order: settings,
 * parameters, two measuring systems with four channels, a fifth stand-alone channel, then the two
 * tables. Later callbacks find those definitions by name or by id. OnDefineTable fills each
 * table's columns, OnGetEquipEvents names the bits of each status word, and
 * OnProcessEquipSettingResponses copies read setting values into EquipSettingsInfo, which
 * OnCheckEquipSettings then validates. Renaming a parameter or channel in the constructor needs
 * the same change in those callbacks.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    /// <summary>
    /// Информация о типе оборудования
    /// </summary>
    public class EquipTypeInfo_TMK_N5 : EquipTypeInfo_TMK_N_Base
    {
        #region Fields

        /// <summary>
        /// Extra measuring-scheme numbers offered besides 1 to 28. DefineEquipSettings stores each
        /// one as a key with bit 0x80 set and labels it with an F prefix, so 15 becomes key "143"
        /// labelled "F15". As an instance field initializer, it is already filled when the
        /// constructor body calls DefineEquipSettings.
        /// </summary>
        int[] fNamesIndexes = new int[]{ 15, 16, 21, 22, 23, 24, 28 };

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Builds the complete model in a fixed order, and later steps look up earlier definitions.
        /// Event groups need their status-word parameters, and channel parameters need their
        /// channel and system.
        /// </summary>
        public EquipTypeInfo_TMK_N5(EquipTypeInfoSettings settings) 
            : base(settings)
        {
            Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;
            DriverFileName = string.Empty;
            DefaultBusAddress = 1;
            // Only one protocol is registered, at index 0.
            DefineProtocol(0, "Modbus");

            // Settings are defined before any measurement parameter; their ids are the ones
            // OnProcessEquipSettingResponses switches on.
            DefineEquipSettings();

            SchemeSystemType = SchemeSystemTypeEnum.SO | SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS |
                SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.SV | SchemeSystemTypeEnum.STV;

            // These parameters belong to no system or channel. Both archive tables look up tхв by
            // name, and the id of Time is also a settings response case that stores nothing.
            DefineMeasureParam(new MeasureParam("Time", 115603, CommonParamEnum.DateTime));
            DefineMeasureParam(new MeasureParam("tхв", 115650, CommonParamEnum.TemperatureColdWater));

            #region События

            // Four status words read in binary format; each gets an event group of the same name
            // just below, whose bits OnGetEquipEvents names.
            DefineMeasureParam(new MeasureParam("Ошибки_1", 115615, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            DefineMeasureParam(new MeasureParam("Ошибки_2", 115616, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            DefineMeasureParam(new MeasureParam("Ошибки_3", 115617, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            DefineMeasureParam(new MeasureParam("Ошибки_4", 115618, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));

            // MeasureParams is indexed by name here, so these lines must come after the matching
            // DefineMeasureParam calls.
            DefineEquipEventGroup(MeasureParams["Ошибки_1"], new EquipEventGroup("Ошибки_1", BitNumberStyleEnum.BitNumber));
            DefineEquipEventGroup(MeasureParams["Ошибки_2"], new EquipEventGroup("Ошибки_2", BitNumberStyleEnum.BitNumber));
            DefineEquipEventGroup(MeasureParams["Ошибки_3"], new EquipEventGroup("Ошибки_3", BitNumberStyleEnum.BitNumber));
            DefineEquipEventGroup(MeasureParams["Ошибки_4"], new EquipEventGroup("Ошибки_4", BitNumberStyleEnum.BitNumber));
            #endregion

            // One channel group shared by all five channels.
            MeasureChannelGroup mcg = new MeasureChannelGroup();
            DefineMeasureChannelGroup(mcg);

            // Parameter ids per system (q, tр) or per channel (g, t, p); system i takes element
            // i-1 and channel n takes element n-1.
            int[] qArr = new int[]{ 115633, 115634 };
            int[] tрArr = new int[]{ 115631, 115632 };
            int[] gArr = new int[]{ 115635, 115636, 115637, 115638 };
            int[] tArr = new int[] { 115644, 115645, 115646, 115647 };
            int[] pArr = new int[] { 115640, 115641, 115642, 115643 };
            

            // Two systems, ТС1 and ТС2, each with two channels. System parameters get odd numbers:
            // i = 1 gives Q1 and Tраб1, i = 2 gives Q3 and Tраб3. These are the names the archive
            // tables look up.
            for (int i = 1; i <= 2; i++)
            {
                MeasureSystem ms = new MeasureSystem(i, string.Format("ТС{0}", i));
                DefineMeasureSystem(ms);

                DefineMeasureParam(new MeasureParam(ms, string.Format("Q{0}", i * 2 - 1), qArr[i - 1], CommonParamGroupEnum.ThermalEnergyConsumed));
                DefineMeasureParam(new MeasureParam(ms, string.Format("Tраб{0}", i * 2 - 1), tрArr[i - 1], CommonParamGroupEnum.TimeWork));

                for (int j = 1; j <= 2; j++)
                {
                    // Channel numbers run 1 to 4 across both systems: i = 2, j = 1 gives index 3,
                    // named Канал 3, with G3 = gArr[2] = 115637, t3 = 115646 and P3 = 115642.
                    int index = ((i - 1) * 2) + j;
                    // Every channel allows the same eight scheme channel types.
                    MeasureChannel mc = new MeasureChannel(mcg, index, string.Format("Канал {0}", index), ms, new SchemeChannelTypeEnum[]{ SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.SO_out_rev, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV, SchemeChannelTypeEnum.Refill });
                    DefineMeasureChannel(mc);

                    DefineMeasureParam(new MeasureParam(mc, string.Format("G{0}", index), gArr[index - 1], CommonParamEnum.Weight));
                    DefineMeasureParam(new MeasureParam(mc, string.Format("t{0}", index), tArr[index - 1], CommonParamEnum.Temperature));
                    DefineMeasureParam(new MeasureParam(mc, string.Format("P{0}", index), pArr[index - 1], CommonParamEnum.Pressure));
                }
            }

            // Channel 5 is created without a measuring system and carries only the volume V5.
            // OnGetEquipEvents looks it up as channel number 5 for the ПР5 error bit.
            MeasureChannel mc5 = new MeasureChannel(mcg, 5, "Канал 5", new SchemeChannelTypeEnum[]{ SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.SO_out_rev, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV, SchemeChannelTypeEnum.Refill });
            DefineMeasureChannel(mc5);
            DefineMeasureParam(new MeasureParam(mc5, "V5", 115639, CommonParamEnum.Volume));

            #region Архив часовой

            // Hourly archive table; its id is the case OnDefineTable uses to add its columns.
            TableInfo tiHour = new TableInfo(115605, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080);
            DefineTable(tiHour);

            #endregion

            #region Архив суточный

            // Daily archive table, handled by the 115606 case of OnDefineTable. Besides the
            // archive type, it differs from the hourly table in its third and fifth arguments.
            TableInfo tiDay = new TableInfo(115606, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 365);
            DefineTable(tiDay);

            #endregion
        }

        #endregion Constructors

        #region Methods

        #region Overrides

        #region Фабричные методы

        /// <summary>
        /// Factory for the helper object the base class works with; this type always supplies a
        /// TmkN5Helper.
        /// </summary>
        protected override TmkNBaseHelper InitializeHelper()
        {
            return new TmkN5Helper();
        }
        #endregion

        /// <summary>
        /// Maps a device version string to a version group. Exactly "9" or "10" give group 0. Null,
        /// blank or any other text, including "9 " or "09", gives -1, which OnCheckEquipSettings
        /// reports as NoVersion.
        /// </summary>
        protected override int OnGetVersionGroup(string version)
        {
            if (StringHelper.IsNullOrWhiteSpace(version)) return -1;

            if (version == "9" || version == "10") return 0;

            return -1;
        }


        /// <summary>
        /// Validates stored settings by OR-ing flags onto Ok. An unknown version or an absent
        /// ExtendedVersion adds NoVersion, and an absent heat unit, measuring scheme or any of
        /// UnitCode1 to UnitCode5 adds NoSettings. Several gaps combine into one result, and a flag
        /// set twice stays set once. checkReason does not change the outcome, and SerialNumber and
        /// SoftwareVersion are not checked.
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;

            if (OnGetVersionGroup(equipSettings.Version) == -1)
            {
                result |= EquipSettingsCheckResultEnum.NoVersion;
            }

            if (equipSettings["ExtendedVersion"] == null)
            {
                result |= EquipSettingsCheckResultEnum.NoVersion;
            }

            if (equipSettings["MeasurementUnitOfHeat"] == null)
            {
                result |= EquipSettingsCheckResultEnum.NoSettings;
            }

            if (equipSettings["MeasuringScheme"] == null)
            {
                result |= EquipSettingsCheckResultEnum.NoSettings;
            }

            // Keys UnitCode1 to UnitCode5 match the names DefineEquipSettings registers.
            for (int i = 1; i <= 5; i++)
            {
                if (equipSettings["UnitCode" + i.ToString()] == null)
                {
                    result |= EquipSettingsCheckResultEnum.NoSettings;
                }
            }

            return result;
        }

        /// <summary>
        /// Registers the settings read from the device, with the allowed values for the list-typed
        /// ones. Each DefineSettings call returns the registered parameter, so its values list can
        /// be filled right after.
        /// </summary>
        private void DefineEquipSettings()
        {
            EquipSettingParam esp;

            esp = DefineSettings(new EquipSettingParam(115600, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.String));
            esp = DefineSettings(new EquipSettingParam(115602, EquipSettingParamPurposeEnum.All, null, "ExtendedVersion", "Дополнительная версия прибора", EquipSettingParamValueTypeEnum.String));
            esp = DefineSettings(new EquipSettingParam(115601, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));
            esp = DefineSettings(new EquipSettingParam(115604, EquipSettingParamPurposeEnum.All, null, "MeasurementUnitOfHeat", "Единица измерения тепла", EquipSettingParamValueTypeEnum.List));
            esp.values.Add("0", "ГДж");
            esp.values.Add("1", "Гкал");

            esp = DefineSettings(new EquipSettingParam(115630, EquipSettingParamPurposeEnum.All, null, "MeasuringScheme", "Схема измерения", EquipSettingParamValueTypeEnum.List));
            // Scheme keys are one-based because OnProcessEquipSettingResponses adds 1 to the
            // device value before storing it. A device value of 0 selects key "1", and a device
            // value of 142 becomes 143, the key labelled "F15" below.
            for (int i = 1; i <= 28; i++)
                esp.values.Add(i.ToString(), i.ToString());

            foreach(var fNameIndex in fNamesIndexes)
                esp.values.Add((fNameIndex | 0x80).ToString(), ("F" + fNameIndex.ToString()).ToString());

            // Five flow-sensor group settings, keyed UnitCode1 to UnitCode5. Each offers the same
            // three codes: "0" shown as "00", "1" as "01" and "2" as "10".
            int[] unitCodeParamIds = new int[]{ 115624, 115625, 115626, 115627, 115628 };
            for (int i = 1; i <= 5; i++)
            {
                esp = DefineSettings(new EquipSettingParam(unitCodeParamIds[i - 1], EquipSettingParamPurposeEnum.All, null,
                    "UnitCode" + i.ToString(), "Группа датчика расхода " + i.ToString(), EquipSettingParamValueTypeEnum.List));
                esp.values.Add("0", "00");
                esp.values.Add("1", "01");
                esp.values.Add("2", "10");
            }

            // SoftwareVersion has id 0, purpose None and no response case, so nothing in this
            // class reads it from the device. Its default "1" selects the variant with support for
            // the year 2020.
            esp = DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.None, null, "SoftwareVersion", "Версия программного обеспечения", EquipSettingParamValueTypeEnum.List));
            esp.DefaultValue = "1";
            esp.values.Add("0", "без поддержки 2020 года");
            esp.values.Add("1", "с поддержкой 2020 года");
        }

        /// <summary>
        /// Copies each read response into the settings by its parameter id, always taking the first
        /// parsed value as a string. Ids not listed, as well as 115603 and 115629, leave the
        /// settings unchanged.
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            foreach (RequestDef rd in responses)
            {
                ResponseData resp = ResponseData.Parse(rd);

                switch (rd.ParamId)
                {
                    case 115600:
                        esProcessInfo.EquipSettingsInfo["Version"] = resp.Values[0];
                        break;

                    case 115602:
                        {
                            esProcessInfo.EquipSettingsInfo["ExtendedVersion"] = resp.Values[0];
                            break;
                        }

                    case 115601:
                        // The serial number goes to TempData rather than to the settings keys, so
                        // OnCheckEquipSettings does not see it.
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = resp.Values[0];
                        break;

                    case 115604:
                        esProcessInfo.EquipSettingsInfo["MeasurementUnitOfHeat"] = resp.Values[0];
                        break;

                    case 115630:
                        // The device value is shifted up by 1 to match the one-based list keys;
                        // for example, 4 is stored as "5". A non-numeric value is skipped and
                        // leaves the previous scheme in place.
                        int ms;
                        if (int.TryParse(resp.Values[0], out ms))
                        {
                            esProcessInfo.EquipSettingsInfo["MeasuringScheme"] = (ms + 1).ToString();
                        }

                        break;

                    case 115624:
                        esProcessInfo.EquipSettingsInfo["UnitCode1"] = resp.Values[0];
                        break;

                    case 115625:
                        esProcessInfo.EquipSettingsInfo["UnitCode2"] = resp.Values[0];
                        break;

                    case 115626:
                        esProcessInfo.EquipSettingsInfo["UnitCode3"] = resp.Values[0];
                        break;

                    case 115627:
                        esProcessInfo.EquipSettingsInfo["UnitCode4"] = resp.Values[0];
                        break;

                    case 115628:
                        esProcessInfo.EquipSettingsInfo["UnitCode5"] = resp.Values[0];
                        break;

                    case 115603:
                        break;

                    case 115629:
                        break;
                }
            }
        }

        /// <summary>
        /// Adds the columns of each archive table by its id; any other id adds nothing. Parameters
        /// are looked up by the names the constructor defined, so renaming one there breaks this
        /// lookup. Heat, masses, volume and working time go through DefineMakeTotal, temperatures
        /// and pressures are plain fields divided by 10, and the four status words are added as
        /// event pairs.
        /// </summary>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            switch (args.Table.ParamId)
            {
                case 115605: //Архив часовой
                    {
                        // Time column: DateTime in the table, byte on the device side.
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(byte))));

                        // For the same parameter, the numeric arguments of RealDeviceDataType
                        // differ from the daily table (3, 2 for Q1 here, 4, 3 there). Each case's
                        // list must therefore be edited separately.
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Q1"], "Q1", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 3, 2, null)));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Q3"], "Q3", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 3, 5, null)));


                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["G1"], "G1", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 2, 8, null)));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["G2"], "G2", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 2, 10, null)));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["G3"], "G3", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 2, 12, null)));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["G4"], "G4", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 2, 14, null)));

                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V5"], "V5", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 2, 16, null)));

                        // Temperatures use a divide-by-10 conversion, so a raw 652 gives 65.2 °C.
                        args.Fields.Add(new TableFieldInfo(MeasureParams["t1"], "t1", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 10d), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, 18, null)));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["t2"], "t2", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 10d), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, 20, null)));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["t3"], "t3", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 10d), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, 22, null)));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["t4"], "t4", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 10d), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, 24, null)));

                        // Working time is declared with two table data types, UInt32 and Double,
                        // unlike the other totals.
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tраб1"], "Tраб1", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 1, 26, null)));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tраб3"], "Tраб3", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 1, 27, null)));

                        // Pressures are divided by 10 as well: a raw 6 becomes 0.6 kgf/cm².
                        args.Fields.Add(new TableFieldInfo(MeasureParams["P1"], "P1", MeasureUnitTypeEnum.KiloGramForceSquareCentimeter, new ConvertInfo(ConvertTypeEnum.Divide, 10d), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 1, 28, null)));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["P2"], "P2", MeasureUnitTypeEnum.KiloGramForceSquareCentimeter, new ConvertInfo(ConvertTypeEnum.Divide, 10d), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 1, 29, null)));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["P3"], "P3", MeasureUnitTypeEnum.KiloGramForceSquareCentimeter, new ConvertInfo(ConvertTypeEnum.Divide, 10d), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 1, 30, null)));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["P4"], "P4", MeasureUnitTypeEnum.KiloGramForceSquareCentimeter, new ConvertInfo(ConvertTypeEnum.Divide, 10d), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 1, 31, null)));
                        // In this table tхв comes after the pressures; in the daily table it
                        // follows t4.
                        args.Fields.Add(new TableFieldInfo(MeasureParams["tхв"], "tхв", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 10d), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 1, 32, null)));

                        // Status words are read as UInt16 and stored as UInt32; OnGetEquipEvents
                        // names their bits for the group of the same name.
                        args.DefineEventPair(new TableFieldInfo(MeasureParams["Ошибки_1"], "Ошибки_1", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(UInt16), 1, 33, null)));
                        args.DefineEventPair(new TableFieldInfo(MeasureParams["Ошибки_2"], "Ошибки_2", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(UInt16), 1, 34, null)));
                        args.DefineEventPair(new TableFieldInfo(MeasureParams["Ошибки_3"], "Ошибки_3", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(UInt16), 1, 35, null)));
                        args.DefineEventPair(new TableFieldInfo(MeasureParams["Ошибки_4"], "Ошибки_4", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(UInt16), 1, 36, null)));

                    }

                    break;

                case 115606: //Архив суточный
                    {
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(byte))));

                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Q1"], "Q1", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 3, null)));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Q3"], "Q3", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 7, null)));

                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["G1"], "G1", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 3, 11, null)));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["G2"], "G2", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 3, 14, null)));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["G3"], "G3", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 3, 17, null)));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["G4"], "G4", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 3, 20, null)));

                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V5"], "V5", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 3, 23, null)));

                        args.Fields.Add(new TableFieldInfo(MeasureParams["t1"], "t1", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 10d), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, 26, null)));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["t2"], "t2", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 10d), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, 28, null)));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["t3"], "t3", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 10d), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, 30, null)));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["t4"], "t4", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 10d), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, 32, null)));
                        // Here tхв sits between t4 and the working times, unlike its place at the
                        // end of the hourly measurements.
                        args.Fields.Add(new TableFieldInfo(MeasureParams["tхв"], "tхв", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 10d), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 1, 34, null)));

                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tраб1"], "Tраб1", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, 35, null)));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tраб3"], "Tраб3", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, 37, null)));

                        args.Fields.Add(new TableFieldInfo(MeasureParams["P1"], "P1", MeasureUnitTypeEnum.KiloGramForceSquareCentimeter, new ConvertInfo(ConvertTypeEnum.Divide, 10d), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 1, 39, null)));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["P2"], "P2", MeasureUnitTypeEnum.KiloGramForceSquareCentimeter, new ConvertInfo(ConvertTypeEnum.Divide, 10d), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 1, 40, null)));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["P3"], "P3", MeasureUnitTypeEnum.KiloGramForceSquareCentimeter, new ConvertInfo(ConvertTypeEnum.Divide, 10d), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 1, 41, null)));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["P4"], "P4", MeasureUnitTypeEnum.KiloGramForceSquareCentimeter, new ConvertInfo(ConvertTypeEnum.Divide, 10d), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 1, 42, null)));

                        // The daily table ends with the same four status words as the hourly one.
                        args.DefineEventPair(new TableFieldInfo(MeasureParams["Ошибки_1"], "Ошибки_1", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(UInt16), 1, 43, null)));
                        args.DefineEventPair(new TableFieldInfo(MeasureParams["Ошибки_2"], "Ошибки_2", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(UInt16), 1, 44, null)));
                        args.DefineEventPair(new TableFieldInfo(MeasureParams["Ошибки_3"], "Ошибки_3", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(UInt16), 1, 45, null)));
                        args.DefineEventPair(new TableFieldInfo(MeasureParams["Ошибки_4"], "Ошибки_4", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(UInt16), 1, 46, null)));
                    }
                    break;
            }
        }

        /// <summary>
        /// Names the bits of one status-word group. Some bits are also tied to a common event type
        /// and, for some of those, to a measuring channel. Group names are matched with Contains;
        /// with the four names from the constructor, each group enters exactly one branch.
        /// </summary>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            // Channels keyed by number 1 to 5. ToDictionary throws if two channels share a number,
            // and each indexer below throws if its number is absent.
            Dictionary<int, MeasureChannel> measureChannels = MeasureChannels.ToDictionary(it => it.Number);

            if (args.EquipEventGroup.Name.Contains("Ошибки_1"))
            {
                // Only the first word defines bit 8; the other words use bits 0 to 7. Bit 0 of
                // this word refers to channel 5, the stand-alone volume channel.
                args.DefineEquipEvent(8, "Факт ввода с клав-ры");
                args.DefineEquipEvent(7, "Ошибка ПР1").DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, measureChannels[1]);
                args.DefineEquipEvent(6, "Ошибка измерения t1").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature, measureChannels[1]);
                args.DefineEquipEvent(5, "dt12 < 0");
                args.DefineEquipEvent(4, "t1 - tхв < 0");
                args.DefineEquipEvent(3, "W1 < 0 / g2 > 1,04g1");
                args.DefineEquipEvent(2, "g1 < пор").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, measureChannels[1]);
                // Temperature-difference events are defined without a channel argument, unlike the
                // sensor and flow events.
                args.DefineEquipEvent(1, "dt12 < 3").DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_DifferenceOfTemperatures_Lo);
                args.DefineEquipEvent(0, "Ошибка ПР5").DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, measureChannels[5]);
            }

            if (args.EquipEventGroup.Name.Contains("Ошибки_2"))
            {
                args.DefineEquipEvent(7, "Ошибка ПР2").DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, measureChannels[2]);
                args.DefineEquipEvent(6, "Ошибка измерения t2").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature, measureChannels[2]);
                args.DefineEquipEvent(5, "dt12 < 0");
                args.DefineEquipEvent(4, "t2 - tхв < 0");
                args.DefineEquipEvent(3, "W1 < 0 / g2 > 1,04g1");
                args.DefineEquipEvent(2, "g2 < пор").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, measureChannels[2]);
                args.DefineEquipEvent(1, "dt12 < 3").DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_DifferenceOfTemperatures_Lo);
                // Bit 0 means something different in each word: channel 5 error in word 1, low
                // battery here, and resets in words 3 and 4.
                args.DefineEquipEvent(0, "Низкий уровень напряжения батареи").DefineMeaning(CommonEventTypeEnum.LowBattery_Equip);
            }

            // Words 3 and 4 cover channels 3 and 4 of the second system, so their texts use dt34,
            // W3 and g3/g4.
            if (args.EquipEventGroup.Name.Contains("Ошибки_3"))
            {
                args.DefineEquipEvent(7, "Ошибка ПР3").DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, measureChannels[3]);
                args.DefineEquipEvent(6, "Ошибка измерения t3").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature, measureChannels[3]);
                args.DefineEquipEvent(5, "dt34 < 0");
                args.DefineEquipEvent(4, "t3 - tхв < 0");
                args.DefineEquipEvent(3, "W3 < 0 / g4 > 1,04g3");
                args.DefineEquipEvent(2, "g3 < пор").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, measureChannels[3]);
                args.DefineEquipEvent(1, "dt34 < 3").DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_DifferenceOfTemperatures_Lo);
                args.DefineEquipEvent(0, "Сброс вычислителя при пропадании питания");
            }

            if (args.EquipEventGroup.Name.Contains("Ошибки_4"))
            {
                args.DefineEquipEvent(7, "Ошибка ПР4").DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, measureChannels[4]);
                args.DefineEquipEvent(6, "Ошибка измерения t4").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature, measureChannels[4]);
                args.DefineEquipEvent(5, "dt34 < 0");
                args.DefineEquipEvent(4, "t4 - tхв < 0");
                args.DefineEquipEvent(3, "W3 < 0 / g4 > 1,04g3");
                args.DefineEquipEvent(2, "g4 < пор").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, measureChannels[4]);
                args.DefineEquipEvent(1, "dt34 < 3").DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_DifferenceOfTemperatures_Lo);
                args.DefineEquipEvent(0, "Сброс вычислителя");
            }
        }
        #endregion
        #endregion Methods
    }
}
