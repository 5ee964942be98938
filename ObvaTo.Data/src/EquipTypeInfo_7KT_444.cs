/*
 * Describes one meter type to the data layer: which settings are read from the device, which
 * measure systems, channels and parameters exist, and how the three time-keyed archives (hourly,
 * daily, monthly) are laid out byte by byte. The constructor registers everything by name, and the
 * override hooks then rely on those exact names. Setting responses fill the settings store, and
 * the settings check reports what is still missing or unsupported. While hourly rows are built,
 * per-channel volumes are computed from pulse counts times the UnitCode settings. Status bytes are
 * turned into named events, and heat formula codes are given readable captions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    /// <summary>
    /// Builds on EquipTypeInfo_7KT_Base, whose Define* methods and MeasureParams lookup every
    /// member here uses.
    /// </summary>
    public class EquipTypeInfo_7KT_444 : EquipTypeInfo_7KT_Base
    {
        /// <summary>
        /// Registration order matters: later statements read back, by name, params that earlier
        /// Define calls stored (the Err params in the first loop, and every MeasureParams lookup in
        /// OnDefineTable).
        /// </summary>
        public EquipTypeInfo_7KT_444(EquipTypeInfoSettings settings) : base(settings)
        {
            // Read-only string; after OnProcessEquipSettingResponses stores it, OnGetVersionGroup
            // accepts only the exact value "4".
            DefineSettings(
                new EquipSettingParam(302001, EquipSettingParamPurposeEnum.All, null, "Version", "Версия архива", EquipSettingParamValueTypeEnum.String) { ReadOnly = true }
                );
            DefineSettings(
                new EquipSettingParam(302003, EquipSettingParamPurposeEnum.All, null, "ExtendedVersion", "Версия прибора", EquipSettingParamValueTypeEnum.String) { ReadOnly = true }
                );
            // Declared without a value type, and unlike the other settings its response is written
            // to TempData rather than into the settings store itself.
            DefineSettings(
                new EquipSettingParam(302002, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора")
                );
            // The four UnitCode settings are kept as strings and parsed to double only in
            // OnMakePresentRowBegin, where UnitCodeN multiplies the pulse count of input ВходN.
            // OnCheckEquipSettings flags NoSettings if any of them is null.
            DefineSettings(
                new EquipSettingParam(302011, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Вес импульса 1", EquipSettingParamValueTypeEnum.String)
                );
            DefineSettings(
                new EquipSettingParam(302012, EquipSettingParamPurposeEnum.All, null, "UnitCode2", "Вес импульса 2", EquipSettingParamValueTypeEnum.String)
                );
            DefineSettings(
                new EquipSettingParam(302013, EquipSettingParamPurposeEnum.All, null, "UnitCode3", "Вес импульса 3", EquipSettingParamValueTypeEnum.String)
                );
            DefineSettings(
                new EquipSettingParam(302014, EquipSettingParamPurposeEnum.All, null, "UnitCode4", "Вес импульса 4", EquipSettingParamValueTypeEnum.String)
                );
            DefineMeasureParam(new MeasureParam("Time", 302015, CommonParamEnum.DateTime));
            SchemeSystemType = SchemeSystemTypeEnum.SO_GVS_Refill_HVS;
            // These two params are attached to no system or channel (null owner); both are filled
            // only by the monthly table.
            DefineMeasureParam(new MeasureParam(null, "Tраб", 302016, CommonParamGroupEnum.TimeWork));
            DefineMeasureParam(new MeasureParam(null, "Уст_хв", 302010, CommonParamEnum.TemperatureColdWater));
            // Indexed by i - 1, so system 1 gets 302039/302059 and system 2 gets 302040/302060.
            var pFIDs = new int[] { 302039, 302040 };
            var pEIDs = new int[] { 302059, 302060 };
            for (int i = 1; i <= 2; i++)
            {
                var measureSystem = new MeasureSystem(i, $"ТВ {i}");
                DefineMeasureSystem(measureSystem);
                // The status param must be defined before the next line looks it up under the same
                // string. The group name "Err" + i is also what OnGetEquipEvents tests with
                // StartsWith, so renaming it would leave the group without events.
                DefineMeasureParam(new MeasureParam(measureSystem, "Err" + i, false, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
                DefineEquipEventGroup(MeasureParams[("Err" + i)], new EquipEventGroup("Err" + i, BitNumberStyleEnum.BitNumber));
                // Has no param ID, unlike F and E. It is filled from the daily and monthly tables
                // as a total.
                DefineMeasureParam(new MeasureParam(measureSystem, "T_НС" + i, CommonParamGroupEnum.TimeIdle));
                DefineMeasureParam(new MeasureParam(measureSystem, "F" + i, pFIDs[i - 1], CommonParamGroupEnum.ThermalPowerSystem));
                DefineMeasureParam(new MeasureParam(measureSystem, "E" + i, pEIDs[i - 1], CommonParamGroupEnum.ThermalEnergyConsumed));
            }

            // One group is shared by all four channels.
            var measureChannelGroup = new MeasureChannelGroup();
            DefineMeasureChannelGroup(measureChannelGroup);
            // Each array holds one param ID per channel, indexed by i - 1. pL repeats IDs
            // 302011–302014, the same IDs the UnitCode settings use.
            var pL = new int[] { 302011, 302012, 302013, 302014 };
            var pQ = new int[] { 302027, 302028, 302029, 302030 };
            var pM = new int[] { 302031, 302032, 302033, 302034 };
            var pP = new int[] { 302035, 302036, 302037, 302038 };
            var pT = new int[] { 302055, 302056, 302057, 302058 };
            var pV = new int[] { 302061, 302062, 302063, 302064 };
            for (int i = 1; i <= 4; i++)
            {
                // Each channel may take any of the six listed scheme roles, so the same numbering
                // fits heating, hot water, cold water and refill layouts.
                var channel = new MeasureChannel(measureChannelGroup, i, $"Канал {i}", null, SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.Refill);
                DefineMeasureChannel(channel);
                // The names M, Q, V, T, Уст_L and P plus the channel number are the keys
                // OnDefineTable looks up. A name changed here must be changed there too, or the
                // lookup fails.
                DefineMeasureParam(new MeasureParam(channel, "M" + i, pV[i - 1], CommonParamEnum.Weight));
                DefineMeasureParam(new MeasureParam(channel, "Q" + i, pM[i - 1], CommonParamEnum.ExpenseVolume));
                DefineMeasureParam(new MeasureParam(channel, "V" + i, pT[i - 1], CommonParamEnum.Volume));
                DefineMeasureParam(new MeasureParam(channel, "T" + i, pQ[i - 1], CommonParamEnum.Temperature));
                DefineMeasureParam(new MeasureParam(channel, "Уст_L" + i, pL[i - 1]));
                DefineMeasureParam(new MeasureParam(channel, "P" + i, pP[i - 1], CommonParamEnum.Pressure));
            }

            // The table IDs here are the cases OnDefineTable switches on. The depths are 1488
            // hourly, 186 daily and 36 monthly records.
            DefineTable(new TableInfo(302065, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1488, 0));
            DefineTable(new TableInfo(302066, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 186, 0));
            DefineTable(new TableInfo(302067, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 36, 0));
        }

        /// <summary>
        /// Copies each setting response into the settings store under the name used in the
        /// constructor. Only the first parsed value is kept. Responses with IDs not listed are
        /// parsed and then ignored.
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            foreach (var response in responses)
            {
                // Parsed before the switch, so every response, handled or not, goes through
                // ResponseData.Parse.
                var rd = ResponseData.Parse(response);
                switch (response.ParamId)
                {
                    case 302001:
                        esProcessInfo.EquipSettingsInfo["Version"] = rd.Values[0];
                        break;
                    case 302003:
                        esProcessInfo.EquipSettingsInfo["ExtendedVersion"] = rd.Values[0];
                        break;
                    case 302002:
                        // The serial number goes into TempData and is therefore not among the
                        // values OnCheckEquipSettings inspects.
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = rd.Values[0];
                        break;
                    case 302011:
                        esProcessInfo.EquipSettingsInfo["UnitCode1"] = rd.Values[0];
                        break;
                    case 302012:
                        esProcessInfo.EquipSettingsInfo["UnitCode2"] = rd.Values[0];
                        break;
                    case 302013:
                        esProcessInfo.EquipSettingsInfo["UnitCode3"] = rd.Values[0];
                        break;
                    case 302014:
                        esProcessInfo.EquipSettingsInfo["UnitCode4"] = rd.Values[0];
                        break;
                }
            }
        }

        /// <summary>
        /// Starts from Ok and ORs in every problem found, so one result can carry both NoVersion
        /// and NoSettings. NoVersion may be ORed twice (unknown version and missing
        /// ExtendedVersion), which changes nothing.
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            EquipSettingsCheckResultEnum rc = EquipSettingsCheckResultEnum.Ok;
            // Any version other than exactly "4" yields group -1 and so NoVersion.
            if (OnGetVersionGroup(equipSettings.Version) == -1)
            {
                rc |= EquipSettingsCheckResultEnum.NoVersion;
            }

            // One missing UnitCode is enough for NoSettings. Without all four, hourly volumes
            // cannot be computed.
            for (int i = 1; i <= 4; i++)
            {
                if (equipSettings["UnitCode" + i] == null)
                {
                    rc |= EquipSettingsCheckResultEnum.NoSettings;
                }
            }
            if (equipSettings["ExtendedVersion"] == null)
            {
                rc |= EquipSettingsCheckResultEnum.NoVersion;
            }

            return rc;
        }

        /// <summary>
        /// Maps a version string to a group index. Only the exact string "4" gives group 0. Null,
        /// blank and every other string, such as "4.0" or " 4", give -1.
        /// </summary>
        protected override int OnGetVersionGroup(string version)
        {
            if (StringHelper.IsNullOrWhiteSpace(version))
            {
                return -1;
            }
            if (version == "4")
            {
                return 0;
            }
            return -1;
        }

        /// <summary>
        /// Declares the record layout of each archive table. In every RealDeviceDataType the second
        /// number is a byte length and the third a byte offset: each offset equals the previous
        /// offset plus the previous length, e.g. T1 is 2 bytes at 2 and T2 starts at 4. Field names
        /// must match the names registered in the constructor.
        /// </summary>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            switch (args.Table.ParamId)
            {
                // Hourly record, 30 bytes: 2-byte time at 0, four temperatures, four pressure
                // bytes, four 2-byte input counts, two 3-byte energy values and two status bytes
                // (the last at 29).
                case 302065:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 2, 0)));
                    // Raw signed 16-bit value divided by 100: a raw 2345 becomes 23.45 °C.
                    args.Fields.Add(new TableFieldInfo(MeasureParams["T1"], "T1", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, 2)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["T2"], "T2", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, 4)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["T3"], "T3", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, 6)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["T4"], "T4", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, 8)));
                    // Raw byte divided by 10: a raw 65 becomes 6.5.
                    args.Fields.Add(new TableFieldInfo(MeasureParams["P1"], "P1", MeasureUnitTypeEnum.AtmospherePressure, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType(typeof(byte), 1, 10)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["P2"], "P2", MeasureUnitTypeEnum.AtmospherePressure, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType(typeof(byte), 1, 11)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["P3"], "P3", MeasureUnitTypeEnum.AtmospherePressure, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType(typeof(byte), 1, 12)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["P4"], "P4", MeasureUnitTypeEnum.AtmospherePressure, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType(typeof(byte), 1, 13)));
                    // ВходN holds the raw 2-byte count of input N. The following VN field has no
                    // device type, so nothing is read for it. OnMakePresentRowBegin fills it as
                    // ВходN × UnitCodeN.
                    args.DefineMakeTotal(new TableFieldInfo("Вход1", TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 14)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V1"], "V1", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.None, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo("Вход2", TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 16)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V2"], "V2", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.None, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo("Вход3", TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 18)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V3"], "V3", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.None, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo("Вход4", TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 20)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V4"], "V4", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.None, TableFieldDataType.Double));
                    // Energy occupies 3 bytes here (offsets 22–24 and 25–27), unlike the 4-byte
                    // floats in the daily and monthly records.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["E1"], "E1", MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 3, 22)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["E2"], "E2", MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 3, 25)));
                    // One status byte per measure system. Its bits become the events defined in
                    // OnGetEquipEvents.
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["Err1"], "Err1", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(byte), 1, 28)));
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["Err2"], "Err2", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(byte), 1, 29)));
                    break;
                // Daily record, 58 bytes: same time, temperature and pressure prefix as the hourly
                // record, then ten 4-byte floats from 14 to 53, status bytes at 54 and 55, and one
                // byte per system for T_НС at 56 and 57.
                case 302066:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 2, 0)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["T1"], "T1", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, 2)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["T2"], "T2", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, 4)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["T3"], "T3", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, 6)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["T4"], "T4", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, 8)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["P1"], "P1", MeasureUnitTypeEnum.AtmospherePressure, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType(typeof(byte), 1, 10)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["P2"], "P2", MeasureUnitTypeEnum.AtmospherePressure, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType(typeof(byte), 1, 11)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["P3"], "P3", MeasureUnitTypeEnum.AtmospherePressure, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType(typeof(byte), 1, 12)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["P4"], "P4", MeasureUnitTypeEnum.AtmospherePressure, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType(typeof(byte), 1, 13)));
                    // Daily values are read as whole 4-byte floats and registered for deltas. Each
                    // float field passes float.MaxValue as the second argument.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V1"], "V1", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 14)), float.MaxValue);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V2"], "V2", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 18)), float.MaxValue);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V3"], "V3", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 22)), float.MaxValue);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V4"], "V4", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 26)), float.MaxValue);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["E1"], "E1", MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 30)), float.MaxValue);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["E2"], "E2", MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 34)), float.MaxValue);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M1"], "M1", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 38)), float.MaxValue);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M2"], "M2", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 42)), float.MaxValue);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M3"], "M3", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 46)), float.MaxValue);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M4"], "M4", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 50)), float.MaxValue);
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["Err1"], "Err1", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(byte), 1, 54)));
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["Err2"], "Err2", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(byte), 1, 55)));
                    // One byte per system here. The monthly record stores the same values as
                    // 2-byte unsigned values.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["T_НС1"], "T_НС1", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double, new RealDeviceDataType(typeof(byte), 1, 56)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["T_НС2"], "T_НС2", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double, new RealDeviceDataType(typeof(byte), 1, 57)));
                    break;
                // Monthly record, 70 bytes. Time is not first: bytes 0–15 hold the formula number,
                // Уст_хв and the four Уст_L values, and the 4-byte time sits at 16.
                case 302067:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 4, 16)));
                    // A raw byte with no measure param attached, so it is kept only as a table
                    // field.
                    args.Fields.Add(new TableFieldInfo("Номер_формулы", TableFieldDataType.UInt32, TableFieldDataType.None, new RealDeviceDataType(typeof(byte), 1, 0)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Уст_хв"], "Уст_хв", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 3, 1)));
                    // Four 3-byte values at 4, 7, 10 and 13. They end exactly where Time begins at
                    // 16.
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Уст_L1"], "Уст_L1", MeasureUnitTypeEnum.MeterCubicPerImpulse, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 3, 4)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Уст_L2"], "Уст_L2", MeasureUnitTypeEnum.MeterCubicPerImpulse, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 3, 7)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Уст_L3"], "Уст_L3", MeasureUnitTypeEnum.MeterCubicPerImpulse, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 3, 10)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Уст_L4"], "Уст_L4", MeasureUnitTypeEnum.MeterCubicPerImpulse, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 3, 13)));
                    // The only UInt32 delta field. It passes ZeroValue_UInt32 where the float
                    // fields pass float.MaxValue.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tраб"], "Tраб", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 20)), ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V1"], "V1", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 24)), float.MaxValue);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V2"], "V2", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 28)), float.MaxValue);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V3"], "V3", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 32)), float.MaxValue);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V4"], "V4", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 36)), float.MaxValue);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["E1"], "E1", MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 40)), float.MaxValue);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["E2"], "E2", MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 44)), float.MaxValue);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M1"], "M1", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 48)), float.MaxValue);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M2"], "M2", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 52)), float.MaxValue);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M3"], "M3", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 56)), float.MaxValue);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M4"], "M4", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 60)), float.MaxValue);
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["Err1"], "Err1", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(byte), 1, 64)));
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["Err2"], "Err2", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(byte), 1, 65)));
                    // Two bytes per system, at 66 and 68, closing the 70-byte record.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["T_НС1"], "T_НС1", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 66)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["T_НС2"], "T_НС2", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 68)));
                    break;
                // Any other table ID adds no fields.
                default:
                    return;
            }
        }

        /// <summary>
        /// Runs only for the hourly table. It fills each computed volume field (no device type, no
        /// StoreNatural, name not ending in TotalFieldPostfix) from its input count and pulse
        /// weight.
        /// </summary>
        internal override void OnMakePresentRowBegin(MakePresentRowEventArgs args)
        {
            if (args.Table.ParamId == 302065)
                foreach (var f in from f in args.Fields
                                  where (f.Value.Field.DataTypeRealDevice == null && f.Value.Field.StoreNatural == null && !f.Value.Field.Name.EndsWith(TotalFieldPostfix))
                                  select f.Value)
                {
                    // Takes the first run of digits in the field name as the channel number, e.g.
                    // "V3" gives "3".
                    var chPostfix = Regex.Match(f.Field.Name, @"\d+").Value;
                    // Finds the first field whose name starts with "Вход" and ends with that
                    // number, e.g. "Вход3". Matching by EndsWith relies on the channel numbers
                    // being single digits 1–4.
                    var fInput = (from c in args.Fields.Values where c.Field.Name.StartsWith("Вход") select c).FirstOrDefault(c => c.Field.Name.EndsWith(chPostfix));
                    // If there is no such input or its value is null, the field keeps whatever
                    // value it already had.
                    if (fInput != null && fInput.Value != null)
                    {
                        // Example: Вход3 = 120 and UnitCode3 = "0.01" give V3 = 1.2 m³. The cast
                        // unboxes the input value as a double, which matches the Double store type
                        // declared for the Вход fields.
                        if (StringHelper.TryStringToDouble(args.EquipSettings["UnitCode" + chPostfix], out double unitCode))
                        {
                            f.Value = (double)fInput.Value * unitCode;
                        }
                        else
                        {
                            // An unparsable or missing UnitCode makes the volume null rather than
                            // leaving a stale value.
                            f.Value = null;
                        }
                    }
                }
        }

        /// <summary>
        /// Both status groups, Err1 and Err2, get the same bit meanings. Only bits 0, 1, 2, 3 and 7
        /// are defined, so bits 4–6 produce no named event. For example, a status byte with bits 0
        /// and 7 set reports a temperature sensor failure and a loss of mains power.
        /// </summary>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            if (args.EquipEventGroup.Name.StartsWith("Err"))
            {
                args.DefineEquipEvent(0, "Terr отказ датчика температуры")
                    .DefineMeaning(CommonEventTypeEnum.Failure_TemperatureSensor);
                args.DefineEquipEvent(1, "dT < 3°C")
                    .DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_DifferenceOfTemperatures_Lo);
                args.DefineEquipEvent(2, "W < min (TMIN)")
                    .DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_Volume_Lo);
                args.DefineEquipEvent(3, "W > max (TMAX)")
                    .DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_Volume_Hi);
                args.DefineEquipEvent(7, "Нет сетевого питания")
                    .DefineMeaning(CommonEventTypeEnum.ExternalPowerLack_Equip);
            }
        }
        /// <summary>
        /// Gives captions to the codes of param 302009. Except for 41, the units digit picks the Q1
        /// formula (1, 2, 3, 5 or 6) and the tens digit picks the Q2 formula (0 for none, then 1,
        /// 2, 3, 5 or 6). For example, 23 pairs Q1 of code 3 with Q2 of the 20s row. Codes not
        /// listed, such as 4 or 14, get no caption.
        /// </summary>
        protected override void OnDefineEquipTypeParamInfos(DefineEquipTypeParamInfosEventArgs args)
        {
            args.Define(302009)
                .DefineValues(
                   (1, "Q1=G1(h1-hхв) – G2(h2-hхв)"),
                   (2, "Q1=G1(h1-h2)"),
                   (3, "Q1=G2(h1-h2)"),
                   (5, "Q1=(G1-G2) (h1-hхв)"),
                   (6, "Q1=G1(h1-hхв)"),
                   (11, "Q1=G1(h1-hхв) – G2(h2-hхв); Q2=G3(h3-hхв) – G4(h4-hхв)"),
                   (12, "Q1=G1(h1-h2); Q2=G3(h3-hхв) – G4(h4-hхв)"),
                   (13, "Q1=G2(h1-h2); Q2=G3(h3-hхв) – G4(h4-hхв)"),
                   (15, "Q1=(G1-G2) (h1-hхв); Q2=G3(h3-hхв) – G4(h4-hхв)"),
                   (16, "Q1=G1(h1-hхв); Q2=G3(h3-hхв) – G4(h4-hхв)"),
                   (21, "Q1=G1(h1-hхв) – G2(h2-hхв); Q2=G3(h3-h4)"),
                   (22, "Q1=G1(h1-h2); Q2=G3(h3-h4)"),
                   (23, "Q1=G2(h1-h2); Q2=G3(h3-h4)"),
                   (25, "Q1=(G1-G2) (h1-hхв); Q2=G3(h3-h4)"),
                   (26, "Q1=G1(h1-hхв); Q2=G3(h3-h4)"),
                   (31, "Q1=G1(h1-hхв) – G2(h2-hхв); Q2=G4(h3-h4)"),
                   (32, "Q1=G1(h1-h2); Q2=G4(h3-h4)"),
                   (33, "Q1=G2(h1-h2); Q2=G4(h3-h4)"),
                   (35, "Q1=(G1-G2) (h1-hхв); Q2=G4(h3-h4)"),
                   (36, "Q1=G1(h1-hхв); Q2=G4(h3-h4)"),
                   (51, "Q1=G1(h1-hхв) – G2(h2-hхв); Q2=(G3-G4) (h3-hхв)"),
                   (52, "Q1=G1(h1-h2); Q2=(G3-G4) (h3-hхв)"),
                   (53, "Q1=G2(h1-h2); Q2=(G3-G4) (h3-hхв)"),
                   (55, "Q1=(G1-G2) (h1-hхв); Q2=(G3-G4) (h3-hхв)"),
                   (56, "Q1=G1(h1-hхв); Q2=(G3-G4) (h3-hхв)"),
                   (61, "Q1=G1(h1-hхв) – G2(h2-hхв); Q2=G3(h3-hхв)"),
                   (62, "Q1=G1(h1-h2); Q2=G3(h3-hхв)"),
                   (63, "Q1=G2(h1-h2); Q2=G3(h3-hхв)"),
                   (65, "Q1=(G1-G2) (h1-hхв); Q2=G3(h3-hхв)"),
                   (66, "Q1=G1(h1-hхв); Q2=G3(h3-hхв)"),
                   (41, "Q1=G1*h1-G2*h2-G3*h3"));
        }
    }
}
