/*
 * Describes a two-system heat meter type for the data layer. The constructor registers its
 * settings, measure systems, channels, parameters, event groups and three time-keyed archive
 * tables, and the overridden hooks fill in the rest when the base class calls them. Numeric
 * parameter ids link the parts: the same ids appear in the settings definitions and in the switch
 * that copies device responses into EquipSettingsInfo, and the archive ids 168037 to 168039 select
 * the field layout in OnDefineTable. Parameter names such as "Q_1" or "ErrorCode_2" are built in
 * the constructor loop and looked up by exact string in OnDefineTable and when event groups are
 * bound, so both places must stay in step. OnCheckEquipSettings reuses OnGetVersionGroup and the
 * values stored from responses to decide whether the device settings are complete.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ObvaTo.Data
{
    /// <summary>
    /// Информация о типе оборудования ВТЭ-2 П14хМ (исполнение 238).
    /// </summary>
    public sealed class EquipTypeInfo_VTE_2_P14XM_238 : EquipTypeInfo_VTE_Base
    {
        #region Construction

        /// <summary>
        /// Builds the whole device description in a fixed order: settings, then scheme flags, then
        /// parameters that later code finds by name, and only after the loop the event groups,
        /// which need ErrorCode_1, ErrorCode_2 and DeviceErrorCode to exist already.
        /// </summary>
        internal EquipTypeInfo_VTE_2_P14XM_238(EquipTypeInfoSettings settings)
            : base(settings)
        {
            #region Настройки

            // Serial number is a free string setting; its response is stored in TempData rather
            // than through the settings indexer (see the 168000 case below).
            DefineSettings(new EquipSettingParam(168000, EquipSettingParamPurposeEnum.All, null,
                "SerialNumber", "Заводской номер прибора", EquipSettingParamValueTypeEnum.String));

            // DefineSettings returns the registered parameter, so the call is chained to fill its
            // list; "238" is the only choice, and it is also the only string OnGetVersionGroup
            // accepts, so a new variant must be added in both places.
            DefineSettings(new EquipSettingParam(168001, EquipSettingParamPurposeEnum.All, null,
                "Version", "Версия прибора", EquipSettingParamValueTypeEnum.List)).
                values.Add("238", "ВТЭ-2 П14хМ тип 238");

            // Id 168076 is registered here as a setting and again below as the ContractDay measure
            // parameter; OnCheckEquipSettings accepts only whole numbers from 1 to 31 for this
            // value.
            DefineSettings(new EquipSettingParam(168076, EquipSettingParamPurposeEnum.All, null,
                "ReportingDay", "Отчетный день", EquipSettingParamValueTypeEnum.String));

            // Heating scheme of the first system; the list keys "0" to "5" are later parsed with
            // int.Parse into Units1, so they must stay integer strings.
            var units1p = DefineSettings(new EquipSettingParam(168054, EquipSettingParamPurposeEnum.All, null,
                "UnitCode1", "Тип системы отопления (1-я система)", EquipSettingParamValueTypeEnum.List));

            units1p.values.Add("0", "закрытая система расходомер на подаче");
            units1p.values.Add("1", "закрытая система расходомер на обратке");
            units1p.values.Add("2", "открытая обычная система");
            units1p.values.Add("3", "открытая тупиковая");
            units1p.values.Add("4", "закрытая система охлаждения расходомер на подаче");
            units1p.values.Add("5", "закрытая система охлаждения расходомер на обратке");

            // The second system repeats the same six choices under its own id; its response is
            // parsed into Units2.
            var units2p = DefineSettings(new EquipSettingParam(168055, EquipSettingParamPurposeEnum.All, null,
                "UnitCode2", "Тип системы отопления (2-я система)", EquipSettingParamValueTypeEnum.List));

            units2p.values.Add("0", "закрытая система расходомер на подаче");
            units2p.values.Add("1", "закрытая система расходомер на обратке");
            units2p.values.Add("2", "открытая обычная система");
            units2p.values.Add("3", "открытая тупиковая");
            units2p.values.Add("4", "закрытая система охлаждения расходомер на подаче");
            units2p.values.Add("5", "закрытая система охлаждения расходомер на обратке");

            #endregion

            // Supported scheme kinds are combined as bit flags; each channel below lists the
            // matching channel types.
            SchemeSystemType = SchemeSystemTypeEnum.SO | SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS |
                SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.STV;

            // Each array holds the id for system 1 at index 0 and for system 2 at index 1, read in
            // the loop as [r - 1]; for example, when r is 2, q_params[1] gives 168003 as the id of
            // Q_2.
            var q_params = new[] { 168002, 168003 };
            var tpod_params = new[] { 168004, 168007 };
            var tobr_params = new[] { 168005, 168008 };
            var tdop_params = new[] { 168006, 168009 };
            var pod_params = new[] { 168010, 168012 };
            var obr_params = new[] { 168011, 168013 };
            var v1_params = new[] { 168014, 168017 };
            var v2_params = new[] { 168015, 168018 };
            var v3_params = new[] { 168016, 168019 };
            var error_codes = new[] { 168020, 168021 };
            // The flow ids skip 168022, which is the device-wide status word defined below as
            // DeviceErrorCode.
            var g1_params = new[] { 168023, 168026 };
            var g2_params = new[] { 168024, 168027 };
            var g3_params = new[] { 168025, 168028 };
            var m1_params = new[] { 168029, 168032 };
            var m2_params = new[] { 168030, 168033 };
            var m3_params = new[] { 168031, 168034 };
            var gm1_params = new[] { 168040, 168043 };
            var gm2_params = new[] { 168041, 168044 };
            var gm3_params = new[] { 168042, 168045 };
            var n_params = new[] { 168046, 168047 };

            // Device-level parameters belong to no system; Time and ContractDay carry ids, and
            // DeviceErrorCode is a binary status word whose bits are named in OnGetEquipEvents.
            DefineMeasureParam(new MeasureParam("Time", 168035, CommonParamEnum.DateTime));
            DefineMeasureParam(new MeasureParam("ContractDay", 168076, CommonParamEnum.ContractDay));
            DefineMeasureParam(new MeasureParam("DeviceErrorCode", 168022, true, StatusWordFormatEnum.Binary,
                CommonParamEnum.StatusWord));

            // Tnorm and TerrorPwr have no parameter id; their values come only from the archive
            // fields declared in OnDefineTable.
            DefineMeasureParam(new MeasureParam("Tnorm", CommonParamGroupEnum.TimeWork));
            DefineMeasureParam(new MeasureParam("TerrorPwr", CommonParamEnum.TimeIdlePowerLack));

            // A single channel group is shared by both systems, so each system adds channels
            // numbered 1 to 3 into the same group.
            var mcgr = new MeasureChannelGroup();
            DefineMeasureChannelGroup(mcgr);

            // Runs for r = 1 and r = 2; r becomes the system number and the suffix of every
            // parameter name, and r - 1 is the index into the id arrays.
            for (int r = 1; r <= 2; ++r)
            {
                // The system is registered before its parameters and channels because each of them
                // is constructed with ms as its owner.
                var ms = new MeasureSystem(r, "ТC" + r);
                DefineMeasureSystem(ms);

                // Per-system time counters have no id and are filled from archive fields; the
                // names end with the system number, e.g. Terror_2 when r is 2, and OnDefineTable
                // looks them up by that exact string.
                DefineMeasureParam(new MeasureParam(ms, "Terror_" + r, CommonParamGroupEnum.TimeIdle));
                DefineMeasureParam(new MeasureParam(ms, "TerrorMinExp_" + r, CommonParamGroupEnum.TimeGLessGmin));
                DefineMeasureParam(new MeasureParam(ms, "TerrorMaxExp_" + r, CommonParamGroupEnum.TimeGMoreGmax));
                DefineMeasureParam(new MeasureParam(ms, "TerrorDeltaT_" + r, CommonParamGroupEnum.TimeDeltaTMoreDifferenceTemperatures));
                DefineMeasureParam(new MeasureParam(ms, "TerrorRev_" + r, CommonParamGroupEnum.TimeReverseMoreDirect));

                // Q and N take ids from the arrays, while the QMinExp, QMaxExp and QDeltaT heat
                // totals have none and come only from archive fields.
                DefineMeasureParam(new MeasureParam(ms, "Q_" + r, q_params[r - 1], CommonParamGroupEnum.ThermalEnergyConsumed));
                DefineMeasureParam(new MeasureParam(ms, "N_" + r, n_params[r - 1], CommonParamGroupEnum.ThermalPowerSystem));
                DefineMeasureParam(new MeasureParam(ms, "QMinExp_" + r, CommonParamGroupEnum.ThermalEnergyAtGLessGmin));
                DefineMeasureParam(new MeasureParam(ms, "QMaxExp_" + r, CommonParamGroupEnum.ThermalEnergyAtGMoreGmax));
                DefineMeasureParam(new MeasureParam(ms, "QDeltaT_" + r, CommonParamGroupEnum.ThermalEnergyAtDeltaTMoreDifferenceTemperatures));

                // Per-system status word; the event-group lines after the loop fetch ErrorCode_1
                // and ErrorCode_2 by these names, and OnGetEquipEvents matches them by the
                // ErrorCode prefix.
                DefineMeasureParam(new MeasureParam(ms, "ErrorCode_" + r, error_codes[r - 1],
                    true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));

                // Channel 1 of the current system; all three channels accept the same six scheme
                // channel types.
                var mc1 = new MeasureChannel(mcgr, 1, "Канал 1", ms,
                    SchemeChannelTypeEnum.SO_in,
                    SchemeChannelTypeEnum.SO_out,
                    SchemeChannelTypeEnum.GVS_in,
                    SchemeChannelTypeEnum.Refill,
                    SchemeChannelTypeEnum.HVS,
                    SchemeChannelTypeEnum.STV);

                DefineMeasureChannel(mc1);

                // Channel 1 carries volume flow, mass flow, volume, mass, the tпод temperature and
                // the Pпод pressure; OnDefineTable repeats these names, so a rename must be made
                // there too.
                DefineMeasureParam(new MeasureParam(mc1, "Gv1_" + r, g1_params[r - 1], CommonParamEnum.ExpenseVolume));
                DefineMeasureParam(new MeasureParam(mc1, "Gm1_" + r, gm1_params[r - 1], CommonParamEnum.ExpenseWeight));
                DefineMeasureParam(new MeasureParam(mc1, "V1_" + r, v1_params[r - 1], CommonParamEnum.Volume));
                DefineMeasureParam(new MeasureParam(mc1, "M1_" + r, m1_params[r - 1], CommonParamEnum.Weight));
                DefineMeasureParam(new MeasureParam(mc1, "tпод_" + r, tpod_params[r - 1], CommonParamEnum.Temperature));
                DefineMeasureParam(new MeasureParam(mc1, "Pпод_" + r, pod_params[r - 1], CommonParamEnum.Pressure));

                // Channel 2 mirrors channel 1 with the tобр temperature and the Pобр pressure,
                // again taking the id for the current system from each pair.
                var mc2 = new MeasureChannel(mcgr, 2, "Канал 2", ms,
                    SchemeChannelTypeEnum.SO_in,
                    SchemeChannelTypeEnum.SO_out,
                    SchemeChannelTypeEnum.GVS_in,
                    SchemeChannelTypeEnum.Refill,
                    SchemeChannelTypeEnum.HVS,
                    SchemeChannelTypeEnum.STV);

                DefineMeasureChannel(mc2);

                DefineMeasureParam(new MeasureParam(mc2, "Gv2_" + r, g2_params[r - 1], CommonParamEnum.ExpenseVolume));
                DefineMeasureParam(new MeasureParam(mc2, "Gm2_" + r, gm2_params[r - 1], CommonParamEnum.ExpenseWeight));
                DefineMeasureParam(new MeasureParam(mc2, "V2_" + r, v2_params[r - 1], CommonParamEnum.Volume));
                DefineMeasureParam(new MeasureParam(mc2, "M2_" + r, m2_params[r - 1], CommonParamEnum.Weight));
                DefineMeasureParam(new MeasureParam(mc2, "tобр_" + r, tobr_params[r - 1], CommonParamEnum.Temperature));
                DefineMeasureParam(new MeasureParam(mc2, "Pобр_" + r, obr_params[r - 1], CommonParamEnum.Pressure));

                // Channel 3 has no pressure parameter, so the archive layout lists pressures only
                // for channels 1 and 2.
                var mc3 = new MeasureChannel(mcgr, 3, "Канал 3", ms,
                    SchemeChannelTypeEnum.SO_in,
                    SchemeChannelTypeEnum.SO_out,
                    SchemeChannelTypeEnum.GVS_in,
                    SchemeChannelTypeEnum.Refill,
                    SchemeChannelTypeEnum.HVS,
                    SchemeChannelTypeEnum.STV);

                DefineMeasureChannel(mc3);

                DefineMeasureParam(new MeasureParam(mc3, "Gv3_" + r, g3_params[r - 1], CommonParamEnum.ExpenseVolume));
                DefineMeasureParam(new MeasureParam(mc3, "Gm3_" + r, gm3_params[r - 1], CommonParamEnum.ExpenseWeight));
                DefineMeasureParam(new MeasureParam(mc3, "V3_" + r, v3_params[r - 1], CommonParamEnum.Volume));
                DefineMeasureParam(new MeasureParam(mc3, "M3_" + r, m3_params[r - 1], CommonParamEnum.Weight));
                // tдоп exists only on channel 3; OnDefineTable reads tдоп_1 and tдоп_2.
                DefineMeasureParam(new MeasureParam(mc3, "tдоп_" + r, tdop_params[r - 1], CommonParamEnum.Temperature));
            }

            // Binding must follow the loop because the lookup needs ErrorCode_1 to be defined; the
            // BitNumber style pairs with the bit indexes 0 to 7 given in OnGetEquipEvents.
            DefineEquipEventGroup(MeasureParams["ErrorCode_1"], new EquipEventGroup("ErrorCode_1", BitNumberStyleEnum.BitNumber));
            DefineEquipEventGroup(MeasureParams["ErrorCode_2"], new EquipEventGroup("ErrorCode_2", BitNumberStyleEnum.BitNumber));
            DefineEquipEventGroup(MeasureParams["DeviceErrorCode"], new EquipEventGroup("DeviceErrorCode", BitNumberStyleEnum.BitNumber));

            // Hour, day and month archives are keyed by time and share one field layout, which
            // OnDefineTable chooses by the id range 168037 to 168039.
            DefineTable(new TableInfo(168037, TableKeyTypeEnum.Time, true,
                ArchiveTypeEnum.Hour, 3600, 0));

            DefineTable(new TableInfo(168038, TableKeyTypeEnum.Time, true,
                ArchiveTypeEnum.Day, 4400, 0));

            DefineTable(new TableInfo(168039, TableKeyTypeEnum.Time, true,
                ArchiveTypeEnum.Month, 144, 0));
        }

        #endregion

        #region Event handlers

        ///<inheritdoc/>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo,
            List<ObvaTo.Data.Transport.RequestDef> responses)
        {
            // Responses are handled in list order; each one is parsed, and ids not named in the
            // switch are then ignored.
            foreach (var response in responses)
            {
                // Only Values[0] of each parsed response is used below.
                var reponseData = ResponseData.Parse(response);

                switch (response.ParamId)
                {
                    case 168000:
                        // The serial number goes into TempData, not into the settings indexer, so
                        // OnCheckEquipSettings does not see it.
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = reponseData.Values[0];
                        break;

                    case 168001:
                        // Stored as a raw string; OnCheckEquipSettings later passes it to
                        // OnGetVersionGroup.
                        esProcessInfo.EquipSettingsInfo["Version"] = reponseData.Values[0];
                        break;

                    case 168076:
                        // Stored as a raw string; the 1 to 31 range is enforced only later, in
                        // OnCheckEquipSettings.
                        esProcessInfo.EquipSettingsInfo["ReportingDay"] = reponseData.Values[0];
                        break;

                    case 168054:
                        // int.Parse throws on a non-integer value such as an empty string; the
                        // exception leaves the loop, so later responses in the list are not
                        // processed.
                        esProcessInfo.EquipSettingsInfo.Units1 = int.Parse(reponseData.Values[0]);
                        break;

                    case 168055:
                        esProcessInfo.EquipSettingsInfo.Units2 = int.Parse(reponseData.Values[0]);
                        break;
                }
            }
        }

        /// <inheritdoc/>
        protected override int OnGetVersionGroup(string version)
        {
            // A null, empty or blank version gives -1, the same result as an unknown one.
            if (StringHelper.IsNullOrWhiteSpace(version))
                return -1;

            // Exact, case-sensitive match: only "238" maps to group 0, while " 238" with a space
            // or "239" returns -1 and makes OnCheckEquipSettings report NoVersion.
            if (version == "238")
            {
                return 0;
            }

            return -1;
        }

        /// <inheritdoc/>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            // 65534, one below the ushort maximum; it is passed for the ushort delta fields, while
            // the float delta fields use ZeroValue_10_000_000 instead.
            int emptyValue = ushort.MaxValue - 1;
            int id = args.Table.ParamId;

            // Hour, day and month archives get the same fields; no fields are added here for any
            // other table id.
            if (id >= 168037 && id <= 168039)
            {
                // Time field, declared with a uint device type and the arguments 6 and 215.
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(uint), 6, 215)));

                // From here on, the third argument of each RealDeviceDataType equals the previous
                // third plus the previous second, e.g. 5 + 2 = 7 for Terror_1 and 11 + 4 = 15 for
                // Q_2; inserting or resizing a field means shifting every later one, up to 213 for
                // DeviceErrorCode.
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tnorm"], "Tnorm_итог",
                    MeasureUnitTypeEnum.Hour, TableFieldDataType.UInt16, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 5)), emptyValue);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Terror_1"], "Terror_1_итог",
                    MeasureUnitTypeEnum.Hour, TableFieldDataType.UInt16, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 7)), emptyValue);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Terror_2"], "Terror_2_итог",
                    MeasureUnitTypeEnum.Hour, TableFieldDataType.UInt16, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 9)), emptyValue);

                // Heat delta fields are floats in gigacalories and use ZeroValue_10_000_000 rather
                // than emptyValue.
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Q_1"], "Q_1_итог",
                    MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 11)), ZeroValue_10_000_000);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Q_2"], "Q_2_итог",
                    MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 15)), ZeroValue_10_000_000);

                // Volume deltas: system 1 at 19, 23 and 27, then system 2 at 31, 35 and 39; the
                // names must match those built in the constructor loop.
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V1_1"], "V1_1_итог",
                    MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 19)), ZeroValue_10_000_000);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V2_1"], "V2_1_итог",
                    MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 23)), ZeroValue_10_000_000);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V3_1"], "V3_1_итог",
                    MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 27)), ZeroValue_10_000_000);

                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V1_2"], "V1_2_итог",
                    MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 31)), ZeroValue_10_000_000);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V2_2"], "V2_2_итог",
                    MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 35)), ZeroValue_10_000_000);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V3_2"], "V3_2_итог",
                    MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 39)), ZeroValue_10_000_000);

                // Mass deltas in tons follow the same order, system 1 at 43 to 51 and system 2 at
                // 55 to 63.
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M1_1"], "M1_1_итог",
                    MeasureUnitTypeEnum.Ton, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 43)), ZeroValue_10_000_000);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M2_1"], "M2_1_итог",
                    MeasureUnitTypeEnum.Ton, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 47)), ZeroValue_10_000_000);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M3_1"], "M3_1_итог",
                    MeasureUnitTypeEnum.Ton, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 51)), ZeroValue_10_000_000);

                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M1_2"], "M1_2_итог",
                    MeasureUnitTypeEnum.Ton, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 55)), ZeroValue_10_000_000);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M2_2"], "M2_2_итог",
                    MeasureUnitTypeEnum.Ton, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 59)), ZeroValue_10_000_000);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M3_2"], "M3_2_итог",
                    MeasureUnitTypeEnum.Ton, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 63)), ZeroValue_10_000_000);

                // The totals begin at 67; the same MeasureParam can have a delta field named with
                // _итог and a total field with the plain name, e.g. Q_1 at 11 and 69, and Tnorm is
                // in hours as a delta but in minutes as a total.
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tnorm"],
                    "Tnorm", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt16, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 67)));

                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Q_1"],
                    "Q_1", MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 69)));

                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Q_2"],
                    "Q_2", MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 73)));

                // Volume totals run from 77 to 97 in the same order as the deltas: V1 to V3 of
                // system 1, then of system 2.
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V1_1"],
                    "V1_1", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 77)));

                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V2_1"],
                    "V2_1", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 81)));

                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V3_1"],
                    "V3_1", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 85)));

                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V1_2"],
                    "V1_2", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 89)));

                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V2_2"],
                    "V2_2", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 93)));

                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V3_2"],
                    "V3_2", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 97)));

                // Mass totals, in tons, run from 101 to 121 in the same system order.
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M1_1"],
                    "M1_1", MeasureUnitTypeEnum.Ton, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 101)));

                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M2_1"],
                    "M2_1", MeasureUnitTypeEnum.Ton, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 105)));

                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M3_1"],
                    "M3_1", MeasureUnitTypeEnum.Ton, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 109)));

                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M1_2"],
                    "M1_2", MeasureUnitTypeEnum.Ton, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 113)));

                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M2_2"],
                    "M2_2", MeasureUnitTypeEnum.Ton, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 117)));

                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M3_2"],
                    "M3_2", MeasureUnitTypeEnum.Ton, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 121)));

                // Temperatures and pressures are added straight to Fields, with neither delta nor
                // total handling.
                args.Fields.Add(new TableFieldInfo(MeasureParams["tпод_1"],
                    "tпод_1", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 125)));

                args.Fields.Add(new TableFieldInfo(MeasureParams["tобр_1"],
                    "tобр_1", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 129)));

                args.Fields.Add(new TableFieldInfo(MeasureParams["tпод_2"],
                    "tпод_2", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 133)));

                args.Fields.Add(new TableFieldInfo(MeasureParams["tобр_2"],
                    "tобр_2", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 137)));

                args.Fields.Add(new TableFieldInfo(MeasureParams["tдоп_1"],
                    "tдоп_1", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 141)));

                args.Fields.Add(new TableFieldInfo(MeasureParams["tдоп_2"],
                    "tдоп_2", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 145)));

                // Pressures are in megapascals, at 149 to 161, and exist only for channels 1 and
                // 2.
                args.Fields.Add(new TableFieldInfo(MeasureParams["Pпод_1"],
                    "Pпод_1", MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 149)));

                args.Fields.Add(new TableFieldInfo(MeasureParams["Pобр_1"],
                    "Pобр_1", MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 153)));

                args.Fields.Add(new TableFieldInfo(MeasureParams["Pпод_2"],
                    "Pпод_2", MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 157)));

                args.Fields.Add(new TableFieldInfo(MeasureParams["Pобр_2"],
                    "Pобр_2", MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 161)));

                // Error-time totals interleave by system: Terror_1 at 165 and Terror_2 at 167,
                // then the Gmin minutes and heat for both systems, and so on.
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Terror_1"],
                    "Terror_1", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt16, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 165)));

                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Terror_2"],
                    "Terror_2", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt16, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 167)));

                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["TerrorMinExp_1"],
                    "TerrorMinExp_1", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt16, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 169)));

                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["TerrorMinExp_2"],
                    "TerrorMinExp_2", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt16, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 171)));

                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["QMinExp_1"],
                    "QMinExp_1", MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 173)));

                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["QMinExp_2"],
                    "QMinExp_2", MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 177)));

                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["TerrorMaxExp_1"],
                    "TerrorMaxExp_1", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt16, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 181)));

                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["TerrorMaxExp_2"],
                    "TerrorMaxExp_2", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt16, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 183)));

                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["QMaxExp_1"],
                    "QMaxExp_1", MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 185)));

                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["QMaxExp_2"],
                    "QMaxExp_2", MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 189)));

                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["TerrorDeltaT_1"],
                    "TerrorDeltaT_1", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt16, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 193)));

                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["TerrorDeltaT_2"],
                    "TerrorDeltaT_2", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt16, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 195)));

                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["QDeltaT_1"],
                    "QDeltaT_1", MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 197)));

                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["QDeltaT_2"],
                    "QDeltaT_2", MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 201)));

                // TerrorPwr is device-wide, so it has a single field at 205, between the
                // per-system pairs.
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["TerrorPwr"],
                    "TerrorPwr", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt16, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 205)));

                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["TerrorRev_1"],
                    "TerrorRev_1", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt16, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 207)));

                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["TerrorRev_2"],
                    "TerrorRev_2", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt16, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 209)));

                // Status words are single bytes, matching the eight bit numbers 0 to 7 named in
                // OnGetEquipEvents; each field uses the same MeasureParam as an event group bound
                // in the constructor.
                args.DefineEventPair(new TableFieldInfo(MeasureParams["ErrorCode_1"], "ErrorCode_1",
                    TableFieldDataType.Byte, new RealDeviceDataType(typeof(byte), 1, 211)));

                args.DefineEventPair(new TableFieldInfo(MeasureParams["ErrorCode_2"], "ErrorCode_2",
                    TableFieldDataType.Byte, new RealDeviceDataType(typeof(byte), 1, 212)));

                args.DefineEventPair(new TableFieldInfo(MeasureParams["DeviceErrorCode"], "DeviceErrorCode",
                    TableFieldDataType.Byte, new RealDeviceDataType(typeof(byte), 1, 213)));
            }
        }

        /// <inheritdoc/>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings,
            EquipSettingsCheckReasonEnum checkReason)
        {
            // Problems are OR-ed into the result, so several flags can be reported together.
            EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;

            // Any version other than "238", including an empty one, adds NoVersion.
            if (OnGetVersionGroup(equipSettings.Version) == -1)
                result |= EquipSettingsCheckResultEnum.NoVersion;

            var rdstr = equipSettings["ReportingDay"];
            int rd;

            // The short-circuit order matters: TryParse runs only when a value is set, and the
            // range test only after a successful parse; "0", "32" or "abc" each add NoSettings.
            if (VspCommonHelper.IsNullOrDefaultValue(rdstr) || !int.TryParse(rdstr, out rd) || rd < 1 || rd > 31)
                result |= EquipSettingsCheckResultEnum.NoSettings;

            // Only presence is checked for the heating scheme codes, not whether a value is one of
            // "0" to "5".
            if (equipSettings["UnitCode1"] == null || equipSettings["UnitCode2"] == null)
                result |= EquipSettingsCheckResultEnum.NoSettings;

            return result;
        }

        /// <inheritdoc/>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            // StartsWith matches both ErrorCode_1 and ErrorCode_2, so both systems get the same
            // eight bit meanings; DeviceErrorCode begins with "Device", so only the next test
            // applies to it.
            if (args.EquipEventGroup.Name.StartsWith("ErrorCode"))
            {
                args.DefineEquipEvent(0, "Отсутствие расхода по счетчику воды");
                args.DefineEquipEvent(1, "Температура первого или второго термопреобразователя меньше 0 или больше 150 С");
                args.DefineEquipEvent(2, "Температура первого термометра ниже, чем температура второго");
                args.DefineEquipEvent(3, "Некорректное значение тепловой энергии в открытой системе");
                args.DefineEquipEvent(4, "Расход теплоносителя выходит за предел минимального значения");
                args.DefineEquipEvent(5, "Расход теплоносителя выходит за предел максимального значения");
                args.DefineEquipEvent(6, "Разница температур ниже нормированного значения");
                args.DefineEquipEvent(7, "Обратное движение теплоносителя в обратном трубопроводе");
            }

            // Exact name match for the device status word, which defines bits 0 to 4.
            if (args.EquipEventGroup.Name == "DeviceErrorCode")
            {
                args.DefineEquipEvent(0, "Ошибка АЦП");
                args.DefineEquipEvent(1, "Ошибка записи архива");
                args.DefineEquipEvent(2, "Напряжене батареи питания меньше минимально допустимого значения");
                args.DefineEquipEvent(3, "Счетчик часов наработки превысил 4,5 года (необходимо заменить батарейку)");
                args.DefineEquipEvent(4, "Отсутствие напряжения питания внешнего расходомера");
            }
        }

        #endregion
    }
}
