/*
 * Describes one metering device model to the shared framework: its settings, measured parameters,
 * channels and archive tables, and how raw archive counter values are routed into derived fields.
 * The constructor registers settings, parameters, one measurement system, three channels and three
 * tables through the base class's Define methods. When OnDefineTable fills each table's fields, it
 * looks up those parameters by name, so names used there must match names defined in the
 * constructor. Settings responses are copied into the equipment settings by parameter ID, and the
 * Version string stored there drives the row hooks and the energy unit choice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    /// <summary>
    /// Declares no fields of its own; everything it defines goes into the base class registries
    /// through the constructor, and the overrides below only read those registries and the settings
    /// passed to them.
    /// </summary>
    public class EquipTypeInfo_SA_94_3 : EquipTypeInfo_SA_94_Base
    {
        /// <summary>
        /// Registration order matters where objects refer to each other: the measurement system and
        /// channel group are defined before anything that takes them, and each channel is defined
        /// before its parameters. Settings come first, through DefineEquipSettings.
        /// </summary>
        public EquipTypeInfo_SA_94_3(EquipTypeInfoSettings settings) : base(settings)
        {
            DefineEquipSettings();
            // Device-wide parameters not tied to a system or channel; only Time carries a
            // parameter ID, and the three work-time parameters all map to the TimeWork common
            // parameter.
            DefineMeasureParam(new MeasureParam("Time", 255011, new CommonParamEnum[] { CommonParamEnum.DateTime }));
            DefineMeasureParam(new MeasureParam("Tраб", new CommonParamEnum[] { CommonParamEnum.TimeWork }));
            DefineMeasureParam(new MeasureParam("Tрабч", new CommonParamEnum[] { CommonParamEnum.TimeWork }));
            DefineMeasureParam(new MeasureParam("Tрабс", new CommonParamEnum[] { CommonParamEnum.TimeWork }));
            // Measurement system number 1; the system-level parameters below and all three
            // channels attach to it.
            var measureSystem_TS = new MeasureSystem(1, "ТС");
            DefineMeasureSystem(measureSystem_TS);
            DefineMeasureParam(new MeasureParam(measureSystem_TS, "P", 255007));
            // Tmax and Tmin map to common parameter groups and carry no parameter ID, unlike P,
            // Tdt and E.
            DefineMeasureParam(new MeasureParam(measureSystem_TS, "Tmax", CommonParamGroupEnum.TimeGMoreGmax));
            DefineMeasureParam(new MeasureParam(measureSystem_TS, "Tmin", CommonParamGroupEnum.TimeGLessGmin));
            DefineMeasureParam(new MeasureParam(measureSystem_TS, "Tdt", 255006, CommonParamGroupEnum.DifferenceOfTemperatures));
            DefineMeasureParam(new MeasureParam(measureSystem_TS, "E", 255008, CommonParamGroupEnum.ThermalEnergyConsumed));
            // A single channel group holds all three channels.
            var monitoringChannelGroup = new MeasureChannelGroup();
            DefineMeasureChannelGroup(monitoringChannelGroup);
            // Per-channel parameter IDs, indexed by channel number minus one; for example channel
            // 2 takes Q2 = 255002, V2 = 255010, p2 = 255014 and T2 = 255004. G has no ID array, so
            // G1 and G2 are defined without one.
            int[] q_ParamIdByNumbers = { 255001, 255002 };
            int[] v_ParamIdByNumbers = { 255009, 255010 };
            int[] t_ParamIdByNumbers = { 255003, 255004 };
            int[] p_ParamIdByNumbers = { 255013, 255014 };
            // Channels 1 and 2 get the full set Q, G, V, p and T, each named with the channel
            // number as suffix; these names are the keys OnDefineTable uses in MeasureParams.
            for (int i = 1; i <= 2; i++)
            {
                // The scheme channel types listed after the system are the same for all three
                // channels.
                var monitoringChannel = new MeasureChannel(monitoringChannelGroup, i, String.Format("Канал {0}", i), measureSystem_TS,
                    SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.SO_out_rev, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.Refill, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV);
                DefineMeasureChannel(monitoringChannel);
                DefineMeasureParam(new MeasureParam(monitoringChannel, "Q" + i.ToString(), q_ParamIdByNumbers[i - 1], CommonParamEnum.ExpenseVolume));
                DefineMeasureParam(new MeasureParam(monitoringChannel, "G" + i.ToString(), CommonParamEnum.Weight));
                DefineMeasureParam(new MeasureParam(monitoringChannel, "V" + i.ToString(), v_ParamIdByNumbers[i - 1], CommonParamEnum.Volume));
                DefineMeasureParam(new MeasureParam(monitoringChannel, "p" + i.ToString(), p_ParamIdByNumbers[i - 1], CommonParamEnum.Pressure));
                DefineMeasureParam(new MeasureParam(monitoringChannel, "T" + i.ToString(), t_ParamIdByNumbers[i - 1], CommonParamEnum.Temperature));
            }
            // Channel 3 is built outside the loop because it carries only one parameter, the
            // temperature T3, with its own ID.
            MeasureChannel mc;
            mc = new MeasureChannel(monitoringChannelGroup, 3, String.Format("Канал {0}", 3), measureSystem_TS,
                    SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.SO_out_rev, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.Refill, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV);
            DefineMeasureChannel(mc);
            DefineMeasureParam(new MeasureParam(mc, "T3", 255005, CommonParamEnum.Temperature));
            // Hourly and daily archives are keyed by time and share the remaining arguments; table
            // 255018 is keyed by index with no archive type. OnDefineTable switches on these same
            // three IDs, so a table ID with no case there gets no fields from it.
            DefineTable(new TableInfo(255016, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 2048));
            DefineTable(new TableInfo(255017, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 2048));
            DefineTable(new TableInfo(255018, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None));
        }

        /// <summary>
        /// Registers the three settings read from the device; their parameter IDs are the ones
        /// OnProcessEquipSettingResponses switches on, and the names Version and UnitCode1 are the
        /// keys OnCheckEquipSettings reads back.
        /// </summary>
        private void DefineEquipSettings()
        {
            DefineSettings(new EquipSettingParam(255015, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.String));
            DefineSettings(new EquipSettingParam(255000, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора", EquipSettingParamValueTypeEnum.String));
            // Of the three, only UnitCode1 is marked read-only, set on the object that
            // DefineSettings returns.
            DefineSettings(new EquipSettingParam(255022, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Статус", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;
        }
        /// <summary>
        /// Puts every non-blank version in group 0 and reports -1 for a null, empty or whitespace
        /// version; OnCheckEquipSettings treats -1 as a missing version.
        /// </summary>
        protected override int OnGetVersionGroup(string version)
        {
            if (StringHelper.IsNullOrWhiteSpace(version))
                return -1;
            return 0;
        }
        /// <summary>
        /// Builds the result by OR-ing flags onto Ok, so several problems can be reported at once;
        /// both checks run whatever the other finds. Example: a blank version and a blank UnitCode1
        /// give Ok | NoVersion | NoSettings.
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;
            if (OnGetVersionGroup(equipSettings.Version) == -1)
                result |= EquipSettingsCheckResultEnum.NoVersion;

            if (StringHelper.IsNullOrWhiteSpace(equipSettings["UnitCode1"]))
            {
                result |= EquipSettingsCheckResultEnum.NoSettings;
                return result;
            }

            return result;
        }
        /// <summary>
        /// Copies the first value of each settings response into the settings object, chosen by the
        /// response's parameter ID; responses with any other ID are skipped. Version goes to the
        /// indexed settings, the serial number only to TempData, and the status into Units1 as an
        /// integer.
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            foreach (var res in responses)
            {
                // Each response is parsed before its ID is checked, so responses with unhandled
                // IDs also go through ResponseData.Parse.
                var resData = ResponseData.Parse(res);

                switch (res.ParamId)
                {
                    case 255015:
                        esProcessInfo.EquipSettingsInfo["Version"] = resData.Values[0];
                        break;
                    case 255000:
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = resData.Values[0];
                        break;
                    case 255022:
                        // Int32.Parse throws on a value that is not an integer or lies outside the
                        // Int32 range, and the exception leaves the remaining responses
                        // unprocessed.
                        esProcessInfo.EquipSettingsInfo.Units1 = Int32.Parse(resData.Values[0]);
                        break;
                }
            }
        }
        /// <summary>
        /// Supplies the field list for each table registered in the constructor, keyed by the
        /// table's parameter ID. The hourly and daily tables share one pattern: a Time field,
        /// instantaneous values, then for each counter a raw field plus two derived fields
        /// registered through DefineMakeTotal (_инт) and DefineMakeDelta (_итог), both tied to the
        /// counter's measure parameter.
        /// </summary>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {

            switch (args.Table.ParamId)
            {
                case 255016:
                    // Time uses a default RealDeviceDataType, unlike the value fields, which give
                    // a device type, a byte size and an SA94Field.
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)),
                        new RealDeviceDataType()));
                    // Instantaneous values carry their measure parameter and a single data type
                    // and get no derived fields; temperatures use SA94Field(true), while flows,
                    // power and pressures use SA94Field(false).
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Q1"], "Q1",
                        MeasureUnitTypeEnum.MeterCubicHour, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(Single), 4, new SA94Field(false))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Q2"], "Q2",
                        MeasureUnitTypeEnum.MeterCubicHour, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(Single), 4, new SA94Field(false))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["T1"], "T1",
                        MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(Single), 4, new SA94Field(true))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["T2"], "T2",
                        MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(Single), 4, new SA94Field(true))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["T3"], "T3",
                        MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(Single), 4, new SA94Field(true))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["P"], "P",
                        MeasureUnitTypeEnum.KiloWatt, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(Single), 4, new SA94Field(false))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["p1"], "p1",
                        MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(Single), 4, new SA94Field(false))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["p2"], "p2",
                        MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(Single), 4, new SA94Field(false))));
                    // Raw counter: named without a measure parameter and given data types in the
                    // order Double then None, while its derived fields below reverse them to None
                    // then Double and carry the parameter instead.
                    args.Fields.Add(new TableFieldInfo("V1",
                        MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, TableFieldDataType.None,
                        new RealDeviceDataType(typeof(Single), 4, new SA94Field(false))));
                    // The row hooks find derived fields by appending _инт or _итог to the raw
                    // field's name, so each derived name must stay exactly the raw name plus one
                    // of those suffixes.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V1"], "V1_инт",
                        MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.None, TableFieldDataType.Double));
                    // The last DefineMakeDelta argument follows the raw counter's type:
                    // Single.MaxValue for Single counters, Int16.MaxValue for Int16 counters.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V1"], "V1_итог",
                        MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.None, TableFieldDataType.Double),
                        Single.MaxValue);
                    args.Fields.Add(new TableFieldInfo("V2",
                        MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, TableFieldDataType.None,
                        new RealDeviceDataType(typeof(Single), 4, new SA94Field(false))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V2"], "V2_инт",
                        MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.None, TableFieldDataType.Double));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V2"], "V2_итог",
                        MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.None, TableFieldDataType.Double),
                        Single.MaxValue);
                    args.Fields.Add(new TableFieldInfo("G1",
                        MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, TableFieldDataType.None,
                        new RealDeviceDataType(typeof(Single), 4, new SA94Field(false))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["G1"], "G1_инт",
                        MeasureUnitTypeEnum.Ton, TableFieldDataType.None, TableFieldDataType.Double));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["G1"], "G1_итог",
                        MeasureUnitTypeEnum.Ton, TableFieldDataType.None, TableFieldDataType.Double),
                        Single.MaxValue);
                    args.Fields.Add(new TableFieldInfo("G2",
                        MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, TableFieldDataType.None,
                        new RealDeviceDataType(typeof(Single), 4, new SA94Field(false))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["G2"], "G2_инт",
                        MeasureUnitTypeEnum.Ton, TableFieldDataType.None, TableFieldDataType.Double));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["G2"], "G2_итог",
                        MeasureUnitTypeEnum.Ton, TableFieldDataType.None, TableFieldDataType.Double),
                        Single.MaxValue);
                    args.Fields.Add(new TableFieldInfo("Tраб",
                        MeasureUnitTypeEnum.Hour, TableFieldDataType.Double, TableFieldDataType.None,
                        new RealDeviceDataType(typeof(Single), 4, new SA94Field(false))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tраб"], "Tраб_инт",
                        MeasureUnitTypeEnum.Hour, TableFieldDataType.None, TableFieldDataType.Double));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tраб"], "Tраб_итог",
                        MeasureUnitTypeEnum.Hour, TableFieldDataType.None, TableFieldDataType.Double),
                        Single.MaxValue);
                    // E is the one raw counter with no unit; its derived fields take the
                    // ThermalEnergy unit group, whose concrete unit GetTableFieldSettings picks
                    // from the version.
                    args.Fields.Add(new TableFieldInfo("E",
                        TableFieldDataType.Double, TableFieldDataType.None,
                        new RealDeviceDataType(typeof(Single), 4, new SA94Field(false))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["E"], "E_инт",
                        MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.None, TableFieldDataType.Double));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["E"], "E_итог",
                        MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.None, TableFieldDataType.Double),
                        Single.MaxValue);
                    // From Tрабч on, the counters are 2-byte Int16 values with SA94Field(true),
                    // stored as Int16 rather than Double.
                    args.Fields.Add(new TableFieldInfo("Tрабч",
                        MeasureUnitTypeEnum.Second, TableFieldDataType.Int16, TableFieldDataType.None,
                        new RealDeviceDataType(typeof(Int16), 2, new SA94Field(true))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tрабч"], "Tрабч_инт",
                        MeasureUnitTypeEnum.Second, TableFieldDataType.None, TableFieldDataType.Double));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tрабч"], "Tрабч_итог",
                        MeasureUnitTypeEnum.Second, TableFieldDataType.None, TableFieldDataType.Double),
                        Int16.MaxValue);
                    args.Fields.Add(new TableFieldInfo("Tmax",
                        MeasureUnitTypeEnum.Second, TableFieldDataType.Int16, TableFieldDataType.None,
                        new RealDeviceDataType(typeof(Int16), 2, new SA94Field(true))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tmax"], "Tmax_инт",
                        MeasureUnitTypeEnum.Second, TableFieldDataType.None, TableFieldDataType.Double));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tmax"], "Tmax_итог",
                        MeasureUnitTypeEnum.Second, TableFieldDataType.None, TableFieldDataType.Double),
                        Int16.MaxValue);
                    args.Fields.Add(new TableFieldInfo("Tmin",
                        MeasureUnitTypeEnum.Second, TableFieldDataType.Int16, TableFieldDataType.None,
                        new RealDeviceDataType(typeof(Int16), 2, new SA94Field(true))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tmin"], "Tmin_инт",
                        MeasureUnitTypeEnum.Second, TableFieldDataType.None, TableFieldDataType.Double));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tmin"], "Tmin_итог",
                        MeasureUnitTypeEnum.Second, TableFieldDataType.None, TableFieldDataType.Double),
                        Int16.MaxValue);
                    args.Fields.Add(new TableFieldInfo("Tdt",
                        MeasureUnitTypeEnum.Second, TableFieldDataType.Int16, TableFieldDataType.None,
                        new RealDeviceDataType(typeof(Int16), 2, new SA94Field(true))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tdt"], "Tdt_инт",
                        MeasureUnitTypeEnum.Second, TableFieldDataType.None, TableFieldDataType.Double));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tdt"], "Tdt_итог",
                        MeasureUnitTypeEnum.Second, TableFieldDataType.None, TableFieldDataType.Double),
                        Int16.MaxValue);
                    break;
                // Daily table: the same fields in the same order as the hourly one, except that
                // the 2-byte Tрабч counter is replaced by Tрабс.
                case 255017:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)),
                        new RealDeviceDataType()));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Q1"], "Q1",
                        MeasureUnitTypeEnum.MeterCubicHour, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(Single), 4, new SA94Field(false))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Q2"], "Q2",
                        MeasureUnitTypeEnum.MeterCubicHour, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(Single), 4, new SA94Field(false))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["T1"], "T1",
                        MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(Single), 4, new SA94Field(true))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["T2"], "T2",
                        MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(Single), 4, new SA94Field(true))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["T3"], "T3",
                        MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(Single), 4, new SA94Field(true))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["P"], "P",
                        MeasureUnitTypeEnum.KiloWatt, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(Single), 4, new SA94Field(false))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["p1"], "p1",
                        MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(Single), 4, new SA94Field(false))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["p2"], "p2",
                        MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(Single), 4, new SA94Field(false))));
                    args.Fields.Add(new TableFieldInfo("V1",
                        MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, TableFieldDataType.None,
                        new RealDeviceDataType(typeof(Single), 4, new SA94Field(false))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V1"], "V1_инт",
                        MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.None, TableFieldDataType.Double));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V1"], "V1_итог",
                        MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.None, TableFieldDataType.Double),
                        Single.MaxValue);
                    args.Fields.Add(new TableFieldInfo("V2",
                        MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, TableFieldDataType.None,
                        new RealDeviceDataType(typeof(Single), 4, new SA94Field(false))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V2"], "V2_инт",
                        MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.None, TableFieldDataType.Double));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V2"], "V2_итог",
                        MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.None, TableFieldDataType.Double),
                        Single.MaxValue);
                    args.Fields.Add(new TableFieldInfo("G1",
                        MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, TableFieldDataType.None,
                        new RealDeviceDataType(typeof(Single), 4, new SA94Field(false))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["G1"], "G1_инт",
                        MeasureUnitTypeEnum.Ton, TableFieldDataType.None, TableFieldDataType.Double));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["G1"], "G1_итог",
                        MeasureUnitTypeEnum.Ton, TableFieldDataType.None, TableFieldDataType.Double),
                        Single.MaxValue);
                    args.Fields.Add(new TableFieldInfo("G2",
                        MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, TableFieldDataType.None,
                        new RealDeviceDataType(typeof(Single), 4, new SA94Field(false))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["G2"], "G2_инт",
                        MeasureUnitTypeEnum.Ton, TableFieldDataType.None, TableFieldDataType.Double));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["G2"], "G2_итог",
                        MeasureUnitTypeEnum.Ton, TableFieldDataType.None, TableFieldDataType.Double),
                        Single.MaxValue);
                    args.Fields.Add(new TableFieldInfo("Tраб",
                        MeasureUnitTypeEnum.Hour, TableFieldDataType.Double, TableFieldDataType.None,
                        new RealDeviceDataType(typeof(Single), 4, new SA94Field(false))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tраб"], "Tраб_инт",
                        MeasureUnitTypeEnum.Hour, TableFieldDataType.None, TableFieldDataType.Double));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tраб"], "Tраб_итог",
                        MeasureUnitTypeEnum.Hour, TableFieldDataType.None, TableFieldDataType.Double),
                        Single.MaxValue);
                    args.Fields.Add(new TableFieldInfo("E",
                        TableFieldDataType.Double, TableFieldDataType.None,
                        new RealDeviceDataType(typeof(Single), 4, new SA94Field(false))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["E"], "E_инт",
                        MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.None, TableFieldDataType.Double));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["E"], "E_итог",
                        MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.None, TableFieldDataType.Double),
                        Single.MaxValue);
                    // Tрабс is a 4-byte Int32 counter with SA94Field(true), stored as Int32.
                    args.Fields.Add(new TableFieldInfo("Tрабс",
                        MeasureUnitTypeEnum.Second, TableFieldDataType.Int32, TableFieldDataType.None,
                        new RealDeviceDataType(typeof(Int32), 4, new SA94Field(true))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tрабс"], "Tрабс_инт",
                        MeasureUnitTypeEnum.Second, TableFieldDataType.None, TableFieldDataType.Double));
                    // Unlike every other counter here, its last DefineMakeDelta argument is
                    // ZeroValue_Int32 rather than its type's MaxValue.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tрабс"], "Tрабс_итог",
                        MeasureUnitTypeEnum.Second, TableFieldDataType.None, TableFieldDataType.Double),
                        ZeroValue_Int32);
                    args.Fields.Add(new TableFieldInfo("Tmax",
                        MeasureUnitTypeEnum.Second, TableFieldDataType.Int16, TableFieldDataType.None,
                        new RealDeviceDataType(typeof(Int16), 2, new SA94Field(true))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tmax"], "Tmax_инт",
                        MeasureUnitTypeEnum.Second, TableFieldDataType.None, TableFieldDataType.Double));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tmax"], "Tmax_итог",
                        MeasureUnitTypeEnum.Second, TableFieldDataType.None, TableFieldDataType.Double),
                        Int16.MaxValue);
                    args.Fields.Add(new TableFieldInfo("Tmin",
                        MeasureUnitTypeEnum.Second, TableFieldDataType.Int16, TableFieldDataType.None,
                        new RealDeviceDataType(typeof(Int16), 2, new SA94Field(true))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tmin"], "Tmin_инт",
                        MeasureUnitTypeEnum.Second, TableFieldDataType.None, TableFieldDataType.Double));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tmin"], "Tmin_итог",
                        MeasureUnitTypeEnum.Second, TableFieldDataType.None, TableFieldDataType.Double),
                        Int16.MaxValue);
                    args.Fields.Add(new TableFieldInfo("Tdt",
                        MeasureUnitTypeEnum.Second, TableFieldDataType.Int16, TableFieldDataType.None,
                        new RealDeviceDataType(typeof(Int16), 2, new SA94Field(true))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tdt"], "Tdt_инт",
                        MeasureUnitTypeEnum.Second, TableFieldDataType.None, TableFieldDataType.Double));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tdt"], "Tdt_итог",
                        MeasureUnitTypeEnum.Second, TableFieldDataType.None, TableFieldDataType.Double),
                        Int16.MaxValue);
                    break;
                // Index-keyed table with four fields, each with a default RealDeviceDataType and
                // none with derived fields.
                case 255018:
                    args.Fields.Add(new TableFieldInfo("Index", TableFieldDataType.Int32,
                        new RealDeviceDataType()));
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)),
                        new RealDeviceDataType()));
                    args.Fields.Add(new TableFieldInfo("НС", TableFieldDataType.Int32,
                        new RealDeviceDataType()));
                    args.Fields.Add(new TableFieldInfo("Флаг_устр_НС", TableFieldDataType.Byte,
                        new RealDeviceDataType()));
                    break;
            }
        }
        /// <summary>
        /// For each raw counter with a value in the row, decides which of its two derived fields
        /// receives the raw value, by archive type and Version characters. Example: in an hourly
        /// row, a version with '1' at index 3 and 'M' at index 0 puts the value into _итог and
        /// clears _инт; with '1' at index 3 but another first character it goes into _инт and
        /// clears _итог; any other character at index 3 clears both.
        /// </summary>
        internal override void OnMakePresentRowBegin(MakePresentRowEventArgs args)
        {
            // Rows without a table are left untouched.
            if (args.Table == null)
                return;

            // Selects fields with no StorePresent type, a device data type and a StoreNatural
            // type, excluding names ending with TotalFieldPostfix; Where runs over key/value pairs
            // and Select keeps only the values.
            foreach (var field in args.Fields.Where(f => f.Value.Field.StorePresent == null
                && f.Value.Field.DataTypeRealDevice != null
                && f.Value.Field.StoreNatural != null
                && !f.Value.Field.Name.EndsWith(TotalFieldPostfix))
                .Select(f => f.Value))
            {
                // A counter with no value in this row leaves its derived fields as they are.
                if (field.Value == null)
                    continue;

                // Derived fields are paired by name only, the raw name plus _инт or _итог,
                // matching how OnDefineTable named them.
                var fieldTotal = args.Fields.Values.FirstOrDefault(f => f.Field.Name == field.Field.Name + "_инт");
                var fieldDelta = args.Fields.Values.FirstOrDefault(f => f.Field.Name == field.Field.Name + "_итог");

                // Hourly rows depend on two Version characters, daily rows on one; rows of any
                // other archive type are skipped.
                if (args.Table.GetArchiveType() == ArchiveTypeEnum.Hour)
                {
                    // The character at index 3 of Version decides whether the raw value is kept at
                    // all, so the version needs at least four characters here.
                    if (args.EquipSettings["Version"][3] == '1')
                    {
                        // A version starting with 'M' sends the value to _итог, any other to _инт;
                        // the same first character selects GigaCalorie over MegaWattHour in
                        // GetTableFieldSettings.
                        if (args.EquipSettings["Version"][0] == 'M')
                        {
                            fieldDelta.Value = field.Value;
                            fieldTotal.Value = null;
                        }
                        else
                        {
                            fieldTotal.Value = field.Value;
                            fieldDelta.Value = null;
                        }
                    }
                    else
                    {
                        // Without '1' at index 3, both derived fields end up null for this
                        // counter.
                        fieldTotal.Value = null;
                        fieldDelta.Value = null;
                    }
                }
                else if (args.Table.GetArchiveType() == ArchiveTypeEnum.Day)
                {
                    // Daily rows ignore the first character: with '1' at index 3 the raw value
                    // always goes to _итог.
                    if (args.EquipSettings["Version"][3] == '1')
                    {
                        fieldDelta.Value = field.Value;
                        fieldTotal.Value = null;
                    }
                    else
                    {
                        fieldTotal.Value = null;
                        fieldDelta.Value = null;
                    }
                }
            }
        }
        /// <summary>
        /// Uses the same field selection as OnMakePresentRowBegin and fills _инт from _итог
        /// wherever _итог holds a value and _инт is null. Traced with the begin hook, if nothing
        /// changes the values in between: a daily row with '1' at index 3 and raw V1 = 12.5 leaves
        /// V1_итог = 12.5 and V1_инт = null, then this step sets V1_инт = 12.5. An hourly row with
        /// a non-'M' version already has _инт set and _итог null, so nothing changes.
        /// </summary>
        internal override void OnMakePresentRowEnd(MakePresentRowEventArgs args)
        {
            if (args.Table == null)
                return;

            // The query is lazy and is evaluated only when the loop below enumerates it.
            var fsFull = args.Fields.Where(f => f.Value.Field.StorePresent == null
                && f.Value.Field.DataTypeRealDevice != null
                && f.Value.Field.StoreNatural != null
                && !f.Value.Field.Name.EndsWith(TotalFieldPostfix)).Select(f => f.Value);

            foreach (var field in fsFull)
            {
                if (field.Value == null)
                    continue;

                var fieldDelta = args.Fields.Values.FirstOrDefault(f => f.Field.Name == field.Field.Name + "_итог");
                var fieldTotal = args.Fields.Values.FirstOrDefault(f => f.Field.Name == field.Field.Name + "_инт");

                // Only a missing _инт is filled; an _инт that already holds a value keeps it, and
                // a null _итог leaves both fields as they are.
                if (fieldDelta.Value != null && fieldTotal.Value == null)
                {
                    fieldTotal.Value = fieldDelta.Value;
                }
            }
        }

        /// <summary>
        /// Overrides field settings only for fields whose unit group is ThermalEnergy, which among
        /// the fields defined here are E_инт and E_итог in the hourly and daily tables.
        /// </summary>
        public override TableFieldSettings GetTableFieldSettings(TableFieldInfo tableField, EquipSettingsInfo equipSettings)
        {
            // The null-conditional access lets a field with no Settings fall through to null
            // instead of throwing.
            if (tableField.Settings?.MeasureUnitGroup != null
              && tableField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.ThermalEnergy)
            {
                // Example: a version starting with 'M' gives GigaCalorie, any other first
                // character gives MegaWattHour; as in the row hooks, the Version setting is read
                // by index, so it must be non-empty here.
                if (equipSettings["Version"][0] == 'M')
                    return new TableFieldSettings(MeasureUnitTypeEnum.GigaCalorie);
                else
                    return new TableFieldSettings(MeasureUnitTypeEnum.MegaWattHour);
            }

            // Every other field gets null from this method.
            return null;
        }
    }
}
