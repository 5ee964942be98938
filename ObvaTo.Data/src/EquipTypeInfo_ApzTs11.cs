/*
 * Describes one equipment type to the data layer. The constructor registers the driver file, the
 * allowed connections, the three device settings, the current parameters with their channels and
 * measure systems, and two time-keyed archive tables. The overrides are called later. Settings
 * responses fill Version, the serial number and Units1, which then drive settings checks and the
 * choice of gigajoules or gigacalories for thermal-energy columns. OnDefineTable lays out the
 * archive columns and binds many of them by name to parameters registered in the constructor, so
 * those names must stay in step. OnMakePresentRowBegin cleans each archive row, and
 * OnGetEquipEvents turns status-word bits into events tied to channels or measure systems.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    /// <summary>Информация о типе оборудования ApzTs11.</summary>
    public sealed class EquipTypeInfo_ApzTs11 : EquipTypeInfo
    {
        #region Конструкторы

        /// <summary>
        /// Runs the whole registration once. Later overrides look up parameters, channels and
        /// systems by the names and numbers set here, so renaming any of them here means changing
        /// those lookups too.
        /// </summary>
        internal EquipTypeInfo_ApzTs11(EquipTypeInfoSettings settings)
            : base(settings, EquipTypeCategoryEnum.Custom)
        {
            // Both flags are combined, so this type offers current parameters as well as archives.
            Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;

            DriverFileName = "ApzTs11.dll";

            // Each call adds one allowed serial-port connection kind, so supporting another kind
            // takes another call.
            SetConnectionType(ConnectionTypeEnum.ComPort_RS232);
            SetConnectionType(ConnectionTypeEnum.ComPort_RS485);
            SetConnectionType(ConnectionTypeEnum.ComPort_RSEthernet);

            // Adds the permitted connection groups, one per call.
            SetConnectionGroupType(ConnectionGroupTypeEnum.Modem);
            SetConnectionGroupType(ConnectionGroupTypeEnum.ASSV);
            SetConnectionGroupType(ConnectionGroupTypeEnum.ASEV);
            SetConnectionGroupType(ConnectionGroupTypeEnum.ASDV);
            SetConnectionGroupType(ConnectionGroupTypeEnum.TELEOFIS_WRX);
            SetConnectionGroupType(ConnectionGroupTypeEnum.Esco_GPRS);
            SetConnectionGroupType(ConnectionGroupTypeEnum.Eldis210x_GPRS);
            SetConnectionGroupType(ConnectionGroupTypeEnum.Eldis310x_GPRS);
            SetConnectionGroupType(ConnectionGroupTypeEnum.GPRS);
            SetConnectionGroupType(ConnectionGroupTypeEnum.Bars02Multiport_GPRS);
            SetConnectionGroupType(ConnectionGroupTypeEnum.Usr_Gprs232_730);
            SetConnectionGroupType(ConnectionGroupTypeEnum.iRZ_ATM);
            SetConnectionGroupType(ConnectionGroupTypeEnum.BitCordSprutNet);
            SetConnectionGroupType(ConnectionGroupTypeEnum.PulsarGPRS);
            SetConnectionGroupType(ConnectionGroupTypeEnum.Robustel);
            SetConnectionGroupType(ConnectionGroupTypeEnum.Ebyte);
            SetConnectionGroupType(ConnectionGroupTypeEnum.Lers_Lite);
            SetConnectionGroupType(ConnectionGroupTypeEnum.Lers_Plus);
            SetConnectionGroupType(ConnectionGroupTypeEnum.Karat902);

            // Setting 70100 is a list of device versions whose keys equal their display text.
            // OnProcessEquipSettingResponses stores the value read for this id under "Version". If
            // the strings split into two numbers, each listed version lands in its own group in
            // OnGetVersionGroup: 1.0 gives 0, 1.1 gives 1, 1.2 gives 2 and 2.0 gives 3.
            var p70100 = DefineSettings
            (
                new EquipSettingParam
                (
                    70100,
                    EquipSettingParamPurposeEnum.All,
                    null,
                    "Version",
                    "Версия прибора",
                    EquipSettingParamValueTypeEnum.List
                )
            );
            p70100.values.Add("1.0", "1.0");
            p70100.values.Add("1.1", "1.1");
            p70100.values.Add("1.2", "1.2");
            p70100.values.Add("2.0", "2.0");

            // Unlike the two list settings, setting 70101 is given no value type. The value read
            // for it goes into TempData under "SerialNumber" rather than into a named settings
            // property.
            DefineSettings
            (
                new EquipSettingParam
                (
                    70101,
                    EquipSettingParamPurposeEnum.All,
                    null,
                    "SerialNumber",
                    "Заводской номер прибора"
                )
            );

            // Setting 70110 picks the heat unit. Its keys 0 and 1 are the only Units1 values
            // OnCheckEquipSettings accepts, and GetTableFieldSettings turns 1 into gigacalories
            // and anything else into gigajoules.
            var p70110 = DefineSettings
            (
                new EquipSettingParam
                (
                    70110,
                    EquipSettingParamPurposeEnum.All,
                    null,
                    "UnitCode1",
                    "Флаг тепла",
                    EquipSettingParamValueTypeEnum.List
                )
            );
            p70110.values.Add("0", "ГДж");
            p70110.values.Add("1", "Гкал");

            // All six listed scheme system kinds are allowed together, combined as flags.
            SchemeSystemType =
                SchemeSystemTypeEnum.SO | SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS |
                SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.SV | SchemeSystemTypeEnum.STV;

            #region Последние принятые параметры

            // Current device time, read under id 70102 and tagged as the common date-time
            // parameter.
            DefineMeasureParam(
                new MeasureParam(
                    "Time", 70102,
                    CommonParamEnum.DateTime));

            // Id tables for the per-channel parameters. err_ids, Err_ids and V_ids hold six
            // entries and cover channels 1 to 6 only, while Q_ids and M_ids hold eight, one per
            // channel. The channel loop below guards every index into a six-entry array with i <=
            // 6 so the index stays in range.
            var err_ids = new[] { 70383, 70384, 70385, 70386, 70387, 70388 };
            var Err_ids = new[] { 70329, 70330, 70331, 70332, 70333, 70334 };
            var Q_ids = new[] { 70213, 70216, 70219, 70222, 70225, 70228, 70231, 70234 };
            var M_ids = new[] { 70212, 70215, 70218, 70221, 70224, 70227, 70230, 70233 };
            var V_ids = new[] { 70214, 70217, 70220, 70223, 70226, 70229 };

            // Device-wide operating time. The archive layout binds its "Tвкл" column to this
            // parameter by name.
            DefineMeasureParam(
                new MeasureParam(
                    "Tвкл", new[] { CommonParamGroupEnum.TimeWork },
                    CommonParamEnum.TimeWork));

            // Flags.
            DefineMeasureParam(
                new MeasureParam(
                    "Qфлаги", 0, false, StatusWordFormatEnum.Binary,
                    CommonParamEnum.StatusWord));
            // Attaches an event group of the same name to the flags parameter. The parameter must
            // already be registered, because it is fetched by name here. OnGetEquipEvents later
            // fills this group with bits 0, 1, 4 and 5.
            DefineEquipEventGroup(
                MeasureParams["Qфлаги"],
                new EquipEventGroup(
                    "Qфлаги",
                    BitNumberStyleEnum.BitNumber));

            // ThermalEnergy.
            for (int i = 1; i <= 2; i++)
            {
                // Four energy parameters per index, so the loop yields Qк1, Qо1, Qг1, Qу1 and then
                // the same for 2. The archive layout binds them by these exact names. The Qо ones
                // also carry the SO power tag and the Qг ones the GVS power tag.
                DefineMeasureParam(
                    new MeasureParam(
                        string.Format("Qк{0}", i),
                        new[] { CommonParamGroupEnum.ThermalEnergyConsumed },
                        CommonParamEnum.ThermalEnergy));
                DefineMeasureParam(
                    new MeasureParam(
                        string.Format("Qо{0}", i),
                        new[] { CommonParamGroupEnum.ThermalEnergyConsumed },
                        CommonParamEnum.ThermalEnergy,
                        CommonParamEnum.ThermalPowerTS,
                        CommonParamEnum.ThermalPowerSO));
                DefineMeasureParam(
                    new MeasureParam(
                        string.Format("Qг{0}", i),
                        new[] { CommonParamGroupEnum.ThermalEnergyConsumed },
                        CommonParamEnum.ThermalEnergy,
                        CommonParamEnum.ThermalPowerTS,
                        CommonParamEnum.ThermalPowerGVS));
                DefineMeasureParam(
                    new MeasureParam(
                        string.Format("Qу{0}", i),
                        new[] { CommonParamGroupEnum.ThermalEnergyConsumed },
                        CommonParamEnum.ThermalEnergy,
                        CommonParamEnum.ThermalEnergyAtLeak));
            }

            // Measure systems.
            for (int i = 1; i <= 2; i++)
            {
                // ТС systems take the odd numbers from i * 2 - 1, so ТС1 is system 1 and ТС2 is
                // system 3, and the ГВС loop below takes the even ones. The Qфлаги events in
                // OnGetEquipEvents find systems by these numbers.
                var system = new MeasureSystem(i * 2 - 1,
                    string.Format("ТС{0}", i));
                DefineMeasureSystem(system);

                // These parameters are bound to their system. The table layout rebuilds their
                // names as "Q" + "тс1", "Tраб_" + "тс1" and "T_dt_min_" + "тс1", so the spelling
                // must match exactly.
                DefineMeasureParam(
                    new MeasureParam(
                        system,
                        string.Format("Qтс{0}", i),
                        new[] { CommonParamGroupEnum.ThermalEnergyConsumed },
                        CommonParamEnum.ThermalEnergy,
                        CommonParamEnum.ThermalPowerTS,
                        CommonParamEnum.ThermalPowerSO));
                DefineMeasureParam(
                    new MeasureParam(
                        system,
                        string.Format("Tраб_тс{0}", i),
                        new[] { CommonParamGroupEnum.TimeWork },
                        CommonParamEnum.TimeWork,
                        CommonParamEnum.TimeWorkSO));
                DefineMeasureParam(
                    new MeasureParam(
                        system,
                        string.Format("T_dt_min_тс{0}", i),
                        new[] { CommonParamGroupEnum.TimeDeltaTMoreDifferenceTemperatures },
                        CommonParamEnum.TimeDeltaTMoreDifferenceTemperaturesSO));
            }
            for (int i = 1; i <= 2; i++)
            {
                // ГВС systems take the even numbers from i * 2, so ГВС1 is system 2 and ГВС2 is
                // system 4.
                var system = new MeasureSystem(i * 2,
                    string.Format("ГВС{0}", i));
                DefineMeasureSystem(system);

                DefineMeasureParam(
                    new MeasureParam(
                        system,
                        string.Format("Qгвс{0}", i),
                        new[] { CommonParamGroupEnum.ThermalEnergyConsumed },
                        CommonParamEnum.ThermalEnergy,
                        CommonParamEnum.ThermalPowerTS,
                        CommonParamEnum.ThermalPowerGVS));
                DefineMeasureParam(
                    new MeasureParam(
                        system,
                        string.Format("Tраб_гвс{0}", i),
                        new[] { CommonParamGroupEnum.TimeWork },
                        CommonParamEnum.TimeWork,
                        CommonParamEnum.TimeWorkGVS));
                DefineMeasureParam(
                    new MeasureParam(
                        system,
                        string.Format("T_dt_min_гвс{0}", i),
                        new[] { CommonParamGroupEnum.TimeDeltaTMoreDifferenceTemperatures },
                        CommonParamEnum.TimeDeltaTMoreDifferenceTemperaturesGVS));
            }

            // Holds the single channel group, number 1, that all eight channels join. It is
            // assigned inline in the next call.
            MeasureChannelGroup chGroup;

            // Measure channels.
            DefineMeasureChannelGroup(chGroup = new MeasureChannelGroup(1));
            for (int i = 1; i <= 8; i++)
            {
                // Every one of the eight channels accepts the same eight scheme channel types, so
                // any channel can take any of these roles in a scheme.
                var _ch = new MeasureChannel(chGroup, i,
                    string.Format("Канал {0}", i), null,
                    SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out,
                    SchemeChannelTypeEnum.SO_out_rev,
                    SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out,
                    SchemeChannelTypeEnum.Refill, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV);
                DefineMeasureChannel(_ch);

                // Channels 7 and 8 get 0 in place of an id because Err_ids has six entries. Err{i}
                // still exists for all eight channels, each with its own event group, and
                // OnDefineTable gives every one of them a column.
                DefineMeasureParam(
                    new MeasureParam(
                        _ch, string.Format("Err{0}", i),
                        (i <= 6) ? Err_ids[i - 1] : 0, true, StatusWordFormatEnum.Binary,
                        CommonParamEnum.StatusWord));
                // The group is named exactly like the parameter. OnGetEquipEvents reads the
                // channel number from the text after "Err", so "Err7" maps to channel 7.
                DefineEquipEventGroup(
                    MeasureParams[string.Format("Err{0}", i)],
                    new EquipEventGroup(
                        string.Format("Err{0}", i),
                        BitNumberStyleEnum.BitNumber));

                // Q_ids and M_ids have eight entries, so they are indexed without a guard; channel
                // 8 reads Q_ids[7], which is 70234.
                DefineMeasureParam(
                    new MeasureParam(
                        _ch, string.Format("Q{0}", i),
                        Q_ids[i - 1],
                        CommonParamEnum.ThermalEnergy));

                DefineMeasureParam(
                    new MeasureParam(
                        _ch, string.Format("M{0}", i),
                        M_ids[i - 1],
                        CommonParamEnum.Weight));

                // Same six-entry guard as for Err, so V7 and V8 get 0.
                DefineMeasureParam(
                    new MeasureParam(
                        _ch, string.Format("V{0}", i),
                        (i <= 6) ? V_ids[i - 1] : 0,
                        CommonParamEnum.Volume));

                // Average temperature and pressure get no id. The archive binds t{i}ср to the
                // column of the same name, but binds P{i} to the column named P{i}ср.
                DefineMeasureParam(
                    new MeasureParam(
                        _ch, string.Format("t{0}ср", i),
                        CommonParamEnum.TemperatureAverage));

                DefineMeasureParam(
                    new MeasureParam(
                        _ch, string.Format("P{0}", i),
                        CommonParamEnum.Pressure));

                // ErrCurrent exists only for channels 1 to 6, matching err_ids. OnGetEquipEvents
                // tests for its group name before the plain Err prefix.
                if (i <= 6)
                {
                    DefineMeasureParam(
                        new MeasureParam(
                            _ch, string.Format("ErrCurrent{0}", i),
                            err_ids[i - 1],
                            true, StatusWordFormatEnum.BitStringLowAtRight,
                            CommonParamEnum.StatusWord));
                    // Uses BitStringLowAtRight, where the Err{i} parameters use Binary. Both event
                    // groups number their events by bit.
                    DefineEquipEventGroup(
                        MeasureParams[string.Format("ErrCurrent{0}", i)],
                        new EquipEventGroup(
                            string.Format("ErrCurrent{0}", i),
                            BitNumberStyleEnum.BitNumber));
                }
            }

            #endregion

            #region Таблицы

            // The hourly archive goes under id 70392 and the daily archive under id 70391 in the
            // next call. Both are keyed by time, so OnDefineTable gives them the same column
            // layout.
            DefineTable(
                new TableInfo(70392, TableKeyTypeEnum.Time,
                    true, ArchiveTypeEnum.Hour,
                    5208
                ));

            DefineTable(
                new TableInfo(70391, TableKeyTypeEnum.Time,
                    true, ArchiveTypeEnum.Day,
                    730
                ));
            #endregion
        }

        #endregion Конструкторы

        #region Переопределяемые методы

        /// <summary>
        /// Maps a version string to a group index, or -1 when unknown. GetVersionParts is asked for
        /// exactly two parts. Parts 1 and 0 give 0, 1 and 1 give 1, 1 with a minor of 2 or more
        /// give 2, and 2 with a minor below 4 give 3. Anything else falls through to -1, including
        /// a null parts list; for example, parts 2 and 5 or 3 and 0 return -1.
        /// </summary>
        protected override int OnGetVersionGroup(string version)
        {
            List<int> vs;

            if ((vs = GetVersionParts(version, 2, 2)) != null)
            {
                if (vs[0] == 1)
                {
                    if (vs[1] == 0)
                        return 0;

                    if (vs[1] == 1)
                        return 1;

                    if (vs[1] >= 2)
                        return 2;
                }
                else if (vs[0] == 2 && vs[1] < 4)
                {
                    return 3;
                }
            }

            return -1;
        }

        /// <summary>
        /// Builds a flag set starting from Ok. An unknown version group adds NoVersion, and a
        /// Units1 other than 0 or 1 adds NoSettings, so both problems can be reported at once.
        /// checkReason is not consulted.
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;

            // -1 is the only failure value OnGetVersionGroup returns, so any group from 0 to 3
            // counts as a known version.
            if (OnGetVersionGroup(equipSettings.Version) == -1)
                result |= EquipSettingsCheckResultEnum.NoVersion;

            if (equipSettings.Units1 != 0 && equipSettings.Units1 != 1)
                result |= EquipSettingsCheckResultEnum.NoSettings;

            return result;
        }

        /// <summary>
        /// Reads each response for the three setting ids and takes its first parsed value;
        /// responses with any other ParamId are skipped. Version and the serial number are stored
        /// as read. The unit text is turned back into its code: "Гкал" gives 1, and every other
        /// text, including "ГДж", gives 0, matching the list built for setting 70110.
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            foreach (var response in responses)
            {
                // Parsing happens before the switch, so every response is parsed even when its id
                // is then ignored.
                var responseData = ResponseData.Parse(response);

                switch (response.ParamId)
                {
                    case 70100:
                        // Values[0] is read without a count check, so each of these three
                        // responses must carry at least one value.
                        esProcessInfo.EquipSettingsInfo["Version"] = responseData.Values[0];
                        break;

                    case 70101:
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = responseData.Values[0];
                        break;

                    case 70110:
                        esProcessInfo.EquipSettingsInfo.Units1 = (responseData.Values[0] == "Гкал") ? 1 : 0;
                        break;
                }
            }
        }

        /// <summary>
        /// Returns the version string that OnProcessEquipSettingResponses stored, unchanged.
        /// </summary>
        public override string OnGetSoftwareVersion(EquipSettingsInfo equipSettingsInfo)
        {
            return equipSettingsInfo.Version;
        }

        /// <summary>
        /// Accepts 0 to 65535 inclusive, so -1 and 65536 both fail.
        /// </summary>
        public override bool ValidateBusAddress(int busAddress)
        {
            return (0 <= busAddress && busAddress <= 65535);
        }

        /// <summary>
        /// A string passes only if int.TryParse succeeds and the number is in range, so null, empty
        /// text and "70000" all return false.
        /// </summary>
        public override bool ValidateBusAddress(string busAddress)
        {
            int busAddress_int32;

            return
                int.TryParse(busAddress, out busAddress_int32) &&
                ValidateBusAddress(busAddress_int32);
        }

        /// <summary>
        /// Rows of every table are stamped at the end of their interval, whatever the table.
        /// </summary>
        protected override TableRowTimeTypeEnum OnGetTableRowTimeType(TableInfo tableInfo)
        {
            return TableRowTimeTypeEnum.EndOfInterval;
        }

        /// <summary>
        /// Builds the column layout for time-keyed tables; any other key type gets no fields from
        /// here. Columns bound to a parameter fetch it through the MeasureParams indexer by name,
        /// so every name used here must have been registered in the constructor.
        /// </summary>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            if (args.Table.KeyType == TableKeyTypeEnum.Time)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.Fields.Add(new TableFieldInfo("Вариант", TableFieldDataType.Byte, TableFieldDataType.Byte));
                // Tвкл is a UInt32 seconds counter added through DefineMakeTotal. Qфлаги is added
                // through DefineEventPair, the same call used for the Err{i} columns.
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tвкл"], "Tвкл", MeasureUnitTypeEnum.Second, TableFieldDataType.UInt32, TableFieldDataType.Double));
                args.DefineEventPair(new TableFieldInfo(MeasureParams["Qфлаги"], "Qфлаги", TableFieldDataType.Byte, TableFieldDataType.Byte));
                args.Fields.Add(new TableFieldInfo("КаналыХВ", TableFieldDataType.Byte, TableFieldDataType.Byte));
                args.Fields.Add(new TableFieldInfo("НаличиеДД", TableFieldDataType.Byte, TableFieldDataType.Byte));
                // The two ambient temperatures are Int16 Celsius values with no divide conversion,
                // unlike the per-channel t columns. Because they are Celsius shorts, the
                // sensor-off check in OnMakePresentRowBegin also applies to them.
                args.Fields.Add(new TableFieldInfo("t1_окр_ср", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Int16, TableFieldDataType.Double));
                args.Fields.Add(new TableFieldInfo("t2_окр_ср", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Int16, TableFieldDataType.Double));

                // Eight channel blocks. Q, M and V each get a total column bound to the channel
                // parameter, an _итог column through DefineMakeDelta with float.MaxValue, and a
                // UInt16 _сч column.
                for (int i = 1; i <= 8; i++)
                {
                    // Q columns use the ThermalEnergy unit group rather than a fixed unit, which
                    // is what lets GetTableFieldSettings switch them between GJ and Gcal. M is
                    // fixed to tons and V to cubic meters.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams[string.Format("Q{0}", i)], string.Format("Q{0}", i), MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Float, TableFieldDataType.Double));
                    args.DefineMakeDelta(new TableFieldInfo(string.Format("Q{0}_итог", i), MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Float, TableFieldDataType.Double), float.MaxValue);
                    args.Fields.Add(new TableFieldInfo(string.Format("Q{0}_сч", i), TableFieldDataType.UInt16, TableFieldDataType.UInt16));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams[string.Format("M{0}", i)], string.Format("M{0}", i), MeasureUnitTypeEnum.Ton, TableFieldDataType.Float, TableFieldDataType.Double));
                    args.DefineMakeDelta(new TableFieldInfo(string.Format("M{0}_итог", i), MeasureUnitTypeEnum.Ton, TableFieldDataType.Float, TableFieldDataType.Double), float.MaxValue);
                    args.Fields.Add(new TableFieldInfo(string.Format("M{0}_сч", i), TableFieldDataType.UInt16, TableFieldDataType.UInt16));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams[string.Format("V{0}", i)], string.Format("V{0}", i), MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Float, TableFieldDataType.Double));
                    args.DefineMakeDelta(new TableFieldInfo(string.Format("V{0}_итог", i), MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Float, TableFieldDataType.Double), float.MaxValue);
                    args.Fields.Add(new TableFieldInfo(string.Format("V{0}_сч", i), TableFieldDataType.UInt16, TableFieldDataType.UInt16));
                    // Temperatures are Int16 with a divide-by-100 conversion, so a raw 2150 reads
                    // 21.5 °C. The minimum and maximum columns are not bound to any parameter.
                    args.Fields.Add(new TableFieldInfo(MeasureParams[string.Format("t{0}ср", i)], string.Format("t{0}ср", i), MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Int16, TableFieldDataType.Double));
                    args.Fields.Add(new TableFieldInfo(string.Format("t{0}мин", i), MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Int16, TableFieldDataType.Double));
                    args.Fields.Add(new TableFieldInfo(string.Format("t{0}макс", i), MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Int16, TableFieldDataType.Double));
                    // Pressures are single bytes divided by 100, so a raw 60 reads 0.6 MPa.
                    // Because raw 255 is blanked in OnMakePresentRowBegin, the largest value shown
                    // is 254, which reads 2.54 MPa.
                    args.Fields.Add(new TableFieldInfo(MeasureParams[string.Format("P{0}", i)], string.Format("P{0}ср", i), MeasureUnitTypeEnum.MegaPascal, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Byte, TableFieldDataType.Double));
                    args.Fields.Add(new TableFieldInfo(string.Format("P{0}мин", i), MeasureUnitTypeEnum.MegaPascal, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Byte, TableFieldDataType.Double));
                    args.Fields.Add(new TableFieldInfo(string.Format("P{0}макс", i), MeasureUnitTypeEnum.MegaPascal, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Byte, TableFieldDataType.Double));
                    // UInt16 event column for Err{i}. For channels 1 to 6, OnMakePresentRowBegin
                    // can fill it from Err{i}V1 when it arrives empty.
                    args.DefineEventPair(new TableFieldInfo(MeasureParams[string.Format("Err{0}", i)], string.Format("Err{0}", i), TableFieldDataType.UInt16, TableFieldDataType.UInt16));

                    // Err{i}V1 exists only for channels 1 to 6. Its name must stay Err{i} plus
                    // "V1", because OnMakePresentRowBegin finds the target column by removing
                    // "V1".
                    if (i <= 6)
                        args.Fields.Add(new TableFieldInfo(string.Format("Err{0}V1", i), TableFieldDataType.UInt16, TableFieldDataType.UInt16));

                    // Seven time counters per channel, named like T3_G_min, stored as UInt32 and
                    // multiplied by 10 into seconds, so a raw 6 reads 60 s.
                    foreach (string t in new string[] { "t_min", "t_max", "отказ_ДД", "отказ_ДР", "G_min", "G_max", "отсут_связи" })
                        args.DefineMakeTotal(new TableFieldInfo(string.Format("T{0}_{1}", i, t), MeasureUnitTypeEnum.Second, new ConvertInfo(ConvertTypeEnum.Multiply, 10), TableFieldDataType.UInt32, TableFieldDataType.Double));
                }

                // Qк, Qо and Qг for indexes 1 and 2. The Qу pair is added on its own after the
                // system blocks.
                for (int i = 1; i <= 2; i++)
                {
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams[string.Format("Qк{0}", i)], string.Format("Qк{0}", i), MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Float, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams[string.Format("Qо{0}", i)], string.Format("Qо{0}", i), MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Float, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams[string.Format("Qг{0}", i)], string.Format("Qг{0}", i), MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Float, TableFieldDataType.Double));
                }

                // Six system-level time counters for each of от1, от2, гвс1 and гвс2, giving 24
                // columns such as T_от1_G_max, with the same times-10 seconds conversion.
                foreach (string system_num_name in new string[] { "от1", "от2", "гвс1", "гвс2" })
                    foreach (string parm_name in new string[] { "t_min", "t_max", "отказ_ДД", "отказ_ДР", "G_min", "G_max" })
                        args.DefineMakeTotal(new TableFieldInfo(string.Format("T_{0}_{1}", system_num_name, parm_name), MeasureUnitTypeEnum.Second, new ConvertInfo(ConvertTypeEnum.Multiply, 10), TableFieldDataType.UInt32, TableFieldDataType.Double));

                // These names use "тс" rather than "от" so that they match the system-bound
                // parameters from the constructor, such as Qтс1, Tраб_тс1 and T_dt_min_гвс2. Each
                // system's energy gets total, _итог and _сч columns, as the channels do.
                foreach (string system_num_name in new string[] { "тс1", "тс2", "гвс1", "гвс2" })
                {
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Q" + system_num_name], "Q" + system_num_name, MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Float, TableFieldDataType.Double));
                    args.DefineMakeDelta(new TableFieldInfo("Q" + system_num_name + "_итог", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Float, TableFieldDataType.Double), float.MaxValue);
                    args.Fields.Add(new TableFieldInfo("Q" + system_num_name + "_сч", TableFieldDataType.UInt16, TableFieldDataType.UInt16));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tраб_" + system_num_name], "Tраб_" + system_num_name, MeasureUnitTypeEnum.Second, new ConvertInfo(ConvertTypeEnum.Multiply, 10), TableFieldDataType.UInt32, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["T_dt_min_" + system_num_name], "T_dt_min_" + system_num_name, MeasureUnitTypeEnum.Second, new ConvertInfo(ConvertTypeEnum.Multiply, 10), TableFieldDataType.UInt32, TableFieldDataType.Double));
                }

                // Qу1 and Qу2 were registered without a system or channel, and they get only total
                // columns, with no _итог or _сч companions.
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Qу1"], "Qу1", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Float, TableFieldDataType.Double));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Qу2"], "Qу2", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Float, TableFieldDataType.Double));
                // tзагл is a Celsius byte. The sensor-off check in OnMakePresentRowBegin looks
                // only at short values.
                args.Fields.Add(new TableFieldInfo("tзагл", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Byte, TableFieldDataType.Double));
                // Qразм is stored as a byte but presented as a string; OnMakePresentRowBegin
                // replaces the byte with the unit text.
                args.Fields.Add(new TableFieldInfo("Qразм", TableFieldDataType.Byte, new TableFieldDataType(typeof(string), 5)));
                args.Fields.Add(new TableFieldInfo("ФлагСменыВарианта", TableFieldDataType.Byte, TableFieldDataType.Byte));
            }
        }

        /// <summary>
        /// Overrides the unit only for fields whose settings carry the ThermalEnergy group. Units1
        /// of 1 gives gigacalories, and 0 or any other value falls to the default branch and gives
        /// gigajoules. Fields with no settings, or with another group, keep the base result.
        /// </summary>
        public override TableFieldSettings GetTableFieldSettings(TableFieldInfo tableField, EquipSettingsInfo equipSettings)
        {
            if (tableField.Settings != null && tableField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.ThermalEnergy)
            {
                switch (equipSettings.Units1)
                {
                    default:
                        return new TableFieldSettings(MeasureUnitTypeEnum.GigaJoule);

                    case 1:
                        return new TableFieldSettings(MeasureUnitTypeEnum.GigaCalorie);
                }
            }

            return base.GetTableFieldSettings(tableField, equipSettings);
        }

        /// <summary>
        /// Walks every field of a row before presentation and rewrites raw values in place, leaving
        /// null values alone. Sensor-off markers become null, the Qразм byte becomes unit text, and
        /// an empty Err{i} can be filled from Err{i}V1.
        /// </summary>
        internal override void OnMakePresentRowBegin(MakePresentRowEventArgs args)
        {
            foreach (var fld in args.Fields.Values)
            {
                if (fld.Value != null)
                {
                    short t;

                    // Only Celsius fields holding a short are tested. The short is cast to ushort
                    // so it can be compared with the two unsigned marker values 43690 and 61166,
                    // which do not fit a short's positive range.
                    if (fld.Settings?.MeasureUnit?.Type == MeasureUnitTypeEnum.Celsius &&
                        fld.Value is short && ((ushort)(t = (short)fld.Value) == 43690 || (ushort)t == 61166))
                    {
                        fld.Value = null;  // Датчик отключен.
                        continue;
                    }

                    // Only a byte of 255 is blanked. Any other pressure byte goes on to the
                    // divide-by-100 conversion.
                    if (fld.Settings?.MeasureUnit?.Type == MeasureUnitTypeEnum.MegaPascal &&
                        fld.Value is byte && ((byte)fld.Value) == 255)
                    {
                        fld.Value = null;  // Датчика давления нет.
                        continue;
                    }

                    if (fld.Field.Name == "Qразм")
                    {
                        // A byte of 156 yields "Гкал"; every other value, including one that is
                        // not a byte, yields "ГДж".
                        fld.Value = ((fld.Value is byte) && ((byte)fld.Value) == 156) ? "Гкал" : "ГДж";
                    }
                    else if (fld.Field.Name.StartsWith("Err") && fld.Field.Name.EndsWith("V1"))
                    {
                        PresentField fldErr;

                        // The target is the field named without "V1", so Err3V1 fills Err3. It is
                        // written only when that field exists and is still null, so a value
                        // already present wins.
                        if (args.Fields.TryGetValue(fld.Field.Name.Replace("V1", ""), out fldErr) && (fldErr.Value == null))
                        {
                            ushort val_t = 0;
                            // Convert.ToUInt16 accepts the value whatever its boxed numeric type.
                            // The two bytes give a 16-bit BitArray, but only bits 0 to 4, 6 and 7
                            // are read, so bit 5 and the high byte are dropped.
                            var bits = new BitArray(BitConverter.GetBytes(Convert.ToUInt16(fld.Value)));

                            // By the event names in OnGetEquipEvents, bit 0 sets Err bit 8 (power
                            // off) as 256, bit 1 sets bit 4 (flow sensor failure) as 16, and bit 2
                            // sets bits 0 and 1 (temperature short and break) as 3. Bit 3 or 4
                            // sets bit 9 (no pressure sensor) as 512, bit 6 sets bits 10 and 11 as
                            // 3072, and bit 7 sets bit 7 (no link) as 128. For example, a V1 of 5
                            // has bits 0 and 2 set and gives 256 | 3 = 259.
                            if (bits[0]) val_t |= 256;
                            if (bits[1]) val_t |= 16;
                            if (bits[2]) val_t |= 3;
                            if (bits[3] || bits[4]) val_t |= 512;
                            if (bits[6]) val_t |= 3072;
                            if (bits[7]) val_t |= 128;

                            // Stored as a ushort, matching the UInt16 type of the Err{i} column.
                            fldErr.Value = val_t;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fills an event group with its bit definitions, chosen by group name. The ErrCurrent test
        /// must come before the Err test: "ErrCurrent3" also starts with "Err", and the Err branch
        /// would then call int.Parse on "Current3" and throw.
        /// </summary>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            #region ErrCurrent

            if (args.EquipEventGroup.Name.StartsWith("ErrCurrent"))
            {
                // Removes the 10-character "ErrCurrent" prefix, so "ErrCurrent4" gives 4.
                // int.Parse throws on a non-numeric tail, and First throws when no channel has
                // that number.
                var chNumber = int.Parse(args.EquipEventGroup.Name.Remove(0, 10));
                var ch = MeasureChannels.First(c => c.Number == chNumber);

                // Bits 0 to 3 get meanings tied to the channel, and bit 4 is only named.
                args.DefineEquipEvent(0, "Нет связи с каналом (S)")
                    .DefineMeaning(CommonEventTypeEnum.Failure_Channel, ch);
                args.DefineEquipEvent(1, "Авария датчика расхода (R)")
                    .DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, ch);
                args.DefineEquipEvent(2, "Датчик температуры неисправен (T)")
                    .DefineMeaning(CommonEventTypeEnum.Failure_TemperatureSensor, ch);
                args.DefineEquipEvent(3, "Датчик давления неисправен (D)")
                    .DefineMeaning(CommonEventTypeEnum.Failure_PressureSensor, ch);
                args.DefineEquipEvent(4, @"Q < 0 (""колокольчик"")");
            }

            #endregion

            #region Qфлаги

            else if (args.EquipEventGroup.Name == "Qфлаги")
            {
                // Bits 0 and 1 point to systems 1 and 3 (ТС1, ТС2), and bits 4 and 5 to systems 2
                // and 4 (ГВС1, ГВС2), following the odd/even numbering in the constructor. Bits 2
                // and 3 get no event.
                args.DefineEquipEvent(0, "Qт1 < 0")
                    .DefineMeaning(CommonEventTypeEnum.Minus_ThermalEnergyConsumed, MeasureSystems.First(c => c.Number == 1));
                args.DefineEquipEvent(1, "Qт2 < 0")
                    .DefineMeaning(CommonEventTypeEnum.Minus_ThermalEnergyConsumed, MeasureSystems.First(c => c.Number == 3));
                args.DefineEquipEvent(4, "Qг1 < 0")
                    .DefineMeaning(CommonEventTypeEnum.Minus_ThermalEnergyConsumed, MeasureSystems.First(c => c.Number == 2));
                args.DefineEquipEvent(5, "Qг2 < 0")
                    .DefineMeaning(CommonEventTypeEnum.Minus_ThermalEnergyConsumed, MeasureSystems.First(c => c.Number == 4));
            }

            #endregion

            #region Err

            else if (args.EquipEventGroup.Name.StartsWith("Err"))
            {
                // Removes the 3-character "Err" prefix, so "Err8" gives channel 8.
                var chNumber = int.Parse(args.EquipEventGroup.Name.Remove(0, 3));
                var ch = MeasureChannels.First(c => c.Number == chNumber);

                // Bits 0 to 7 and bit 9 carry meanings tied to the channel, while 8, 10, 11, 14
                // and 15 are only named. OnMakePresentRowBegin writes bits 0, 1, 4, 7, 8, 9, 10
                // and 11 when it builds Err{i} from Err{i}V1.
                args.DefineEquipEvent(0, "Замыкание в t (< min)")
                    .DefineMeaning(CommonEventTypeEnum.Failure_TemperatureSensor, ch);
                args.DefineEquipEvent(1, "Обрыв в t (>= max)")
                    .DefineMeaning(CommonEventTypeEnum.Failure_TemperatureSensor, ch);
                args.DefineEquipEvent(2, "Давление < min")
                    .DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Pressure_Lo, ch);
                args.DefineEquipEvent(3, "Давление > max")
                    .DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Pressure_Hi, ch);
                args.DefineEquipEvent(4, "Отказ датчика расхода")
                    .DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, ch);
                args.DefineEquipEvent(5, "Расход < min")
                    .DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, ch);
                args.DefineEquipEvent(6, "Расход > max")
                    .DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, ch);
                args.DefineEquipEvent(7, "Нет связи с каналом")
                    .DefineMeaning(CommonEventTypeEnum.Failure_Channel, ch);
                args.DefineEquipEvent(8, "Отключение питания");
                args.DefineEquipEvent(9, "Отсутствие датчика давления")
                    .DefineMeaning(CommonEventTypeEnum.Failure_PressureSensor, ch);
                args.DefineEquipEvent(10, "ti < tj");
                args.DefineEquipEvent(11, "Q < 0");
                args.DefineEquipEvent(12, "");
                args.DefineEquipEvent(13, "");
                args.DefineEquipEvent(14, "Пустая труба");
                args.DefineEquipEvent(15, "Обратный поток");
            }

            #endregion
        }

        #endregion Переопределяемые методы
    }
}
