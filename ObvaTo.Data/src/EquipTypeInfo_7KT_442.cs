/*
 * Describes one metering device type to the base framework: its identity and pulse-weight
 * settings, two measurement systems, four measuring channels and three time-keyed archives (hour,
 * day and month). The constructor registers every setting, measure parameter, system, channel and
 * table under numeric ids and string names. The overrides are later called back with those same
 * ids and names. OnProcessEquipSettingResponses stores read values, OnCheckEquipSettings flags
 * what is missing, OnDefineTable lays out each archive record, and OnMakePresentRowBegin derives
 * hourly volumes from pulse counts. The names "T1", "V1", "Err1", "UnitCode1" and the rest are
 * lookup keys shared by the constructor and these methods, so renaming one means renaming it
 * everywhere.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    /// <summary>
    /// Device description layered on EquipTypeInfo_7KT_Base. Only the members shown here are
    /// specific to this device; everything else comes from the base class.
    /// </summary>
    public class EquipTypeInfo_7KT_442 : EquipTypeInfo_7KT_Base
    {
        #region Constructors (1) 

        /// <summary>
        /// Builds the whole static description of the device. The order matters: OnDefineTable and
        /// OnMakePresentRowBegin later look up MeasureParams by name, so each parameter they
        /// reference must be defined here first.
        /// </summary>
        internal EquipTypeInfo_7KT_442(EquipTypeInfoSettings settings)
            : base(settings)
        {
            #region Параметры прибора 

            // The archive version string is read from the device and marked read-only so it cannot
            // be edited. OnGetVersionGroup accepts it only when it is exactly "3".
            DefineSettings(new EquipSettingParam(300001, EquipSettingParamPurposeEnum.All, null, "Version", "Версия архива", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;

            // A read-only list setting whose stored code maps to a display model name; "14" and
            // "15" are the only codes listed. OnCheckEquipSettings reports NoVersion while this
            // setting is null.
            var param = DefineSettings(new EquipSettingParam(300003, EquipSettingParamPurposeEnum.All, null, "ExtendedVersion", "Версия прибора", EquipSettingParamValueTypeEnum.List));
            param.values.Add("14", "7КТ-442-16а");
            param.values.Add("15", "7КТ-442-16");
            param.ReadOnly = true;

            // The serial number is defined as a setting, but OnProcessEquipSettingResponses puts
            // its read value into TempData rather than into the settings dictionary.
            DefineSettings(new EquipSettingParam(300002, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));

            // настройки каналов измерения
            DefineSettings(new EquipSettingParam(300011, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Вес импульса 1", EquipSettingParamValueTypeEnum.String));
            DefineSettings(new EquipSettingParam(300012, EquipSettingParamPurposeEnum.All, null, "UnitCode2", "Вес импульса 2", EquipSettingParamValueTypeEnum.String));
            DefineSettings(new EquipSettingParam(300013, EquipSettingParamPurposeEnum.All, null, "UnitCode3", "Вес импульса 3", EquipSettingParamValueTypeEnum.String));
            DefineSettings(new EquipSettingParam(300014, EquipSettingParamPurposeEnum.All, null, "UnitCode4", "Вес импульса 4", EquipSettingParamValueTypeEnum.String));

            #endregion Параметры прибора

            #region Параметры измерения 

            // Device clock parameter. Operating time (Tраб) and the cold-water setting (Уст_хв)
            // below are attached to no system or channel (null owner); the monthly archive reads
            // both.
            DefineMeasureParam(new MeasureParam("Time", 300015, CommonParamEnum.DateTime));
            // Scheme type that the channels' allowed SchemeChannelTypeEnum roles below must fit.
            SchemeSystemType = SchemeSystemTypeEnum.SO_GVS_Refill_HVS;
            DefineMeasureParam(new MeasureParam(null, "Tраб", 300016, CommonParamGroupEnum.TimeWork));

            DefineMeasureParam(new MeasureParam(null, "Уст_хв", 300010, CommonParamEnum.TemperatureColdWater));

            // система измерения
            int[] paramIdT_НС = new[] { 300037, 300038 };
            // The arrays are indexed by sysCounter - 1, so the two-element arrays cover exactly
            // systems 1 and 2. paramIdT_НС supplies the ids for the F parameters, while T_НС gets
            // no id.
            int[] paramIdE = new[] { 300057, 300058 };
            for (int sysCounter = 1; sysCounter <= 2; sysCounter++)
            {
                // Each system is named "ТВ 1" or "ТВ 2". Its parameters carry the system number as
                // a suffix, e.g. "Err2", "T_НС2", "F2", "E2".
                var ms = new MeasureSystem(sysCounter, $"ТВ {sysCounter}");
                DefineMeasureSystem(ms);

                // Per-system status word in binary format. The event group is keyed by this same
                // parameter, and because the group name starts with "Err", OnGetEquipEvents
                // defines its bits.
                DefineMeasureParam(new MeasureParam(ms, "Err" + sysCounter, false, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
                DefineEquipEventGroup(MeasureParams["Err" + sysCounter], new EquipEventGroup("Err" + sysCounter, BitNumberStyleEnum.BitNumber));

                // Idle time and thermal power are defined for each system. In this file only idle
                // time and energy get archive fields.
                DefineMeasureParam(new MeasureParam(ms, "T_НС" + sysCounter, CommonParamGroupEnum.TimeIdle));
                DefineMeasureParam(new MeasureParam(ms, "F" + sysCounter, paramIdT_НС[sysCounter - 1], CommonParamGroupEnum.ThermalPowerSystem));
                DefineMeasureParam(new MeasureParam(ms, "E" + sysCounter, paramIdE[sysCounter - 1], CommonParamGroupEnum.ThermalEnergyConsumed));
            }

            // One channel group holds all four channels. The id arrays below are indexed by
            // mcCounter - 1, so four-element arrays match channels 1 to 4.
            var mcGroup = new MeasureChannelGroup();
            DefineMeasureChannelGroup(mcGroup);
            // These ids are the same as those of settings UnitCode1..UnitCode4. The Уст_L
            // parameters get their values from the monthly archive.
            int[] paramIdLimp = new[] { 300011, 300012, 300013, 300014 };
            int[] paramIdT = new[] { 300027, 300028, 300029, 300030 };
            int[] paramIdQ = new[] { 300031, 300032, 300033, 300034 };
            int[] paramIdP = new[] { 300035, 300036 };
            int[] paramIdV = new[] { 300053, 300054, 300055, 300056 };
            int[] paramIdM = new[] { 300059, 300060, 300061, 300062 };
            // Each channel gets mass, flow, volume, temperature and the Уст_L parameter, named
            // with the channel digit (e.g. "M3", "Уст_L3").
            for (int mcCounter = 1; mcCounter <= 4; mcCounter++)
            {
                // Any channel may be assigned any of these six scheme roles (supply/return of
                // heating or hot water, cold water, refill).
                var mc = new MeasureChannel(mcGroup, mcCounter, $"Канал {mcCounter}", null, new[] { SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.Refill });
                DefineMeasureChannel(mc);

                DefineMeasureParam(new MeasureParam(mc, $"M{mcCounter}", paramIdM[mcCounter - 1], CommonParamEnum.Weight));
                DefineMeasureParam(new MeasureParam(mc, $"Q{mcCounter}", paramIdQ[mcCounter - 1], CommonParamEnum.ExpenseVolume));
                DefineMeasureParam(new MeasureParam(mc, $"V{mcCounter}", paramIdV[mcCounter - 1], CommonParamEnum.Volume));
                DefineMeasureParam(new MeasureParam(mc, $"T{mcCounter}", paramIdT[mcCounter - 1], CommonParamEnum.Temperature));
                DefineMeasureParam(new MeasureParam(mc, $"Уст_L{mcCounter}", paramIdLimp[mcCounter - 1]));

                // измерения каналов 1-2
                if (mcCounter <= 2)
                {
                    // paramIdP has only two entries, so pressure exists for channels 1 and 2 only.
                    // The archive layouts read just "P1" and "P2" accordingly.
                    DefineMeasureParam(new MeasureParam(mc, $"P{mcCounter}", paramIdP[mcCounter - 1], CommonParamEnum.Pressure));
                }
            }

            #endregion Параметры измерения

            #region Архивы 

            // The three archives are keyed by time. Their ids 300063, 300064 and 300065 are the
            // cases OnDefineTable switches on, and 300063 is also the one OnMakePresentRowBegin
            // post-processes.
            DefineTable(new TableInfo(300063, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1488));
            DefineTable(new TableInfo(300064, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 186));
            DefineTable(new TableInfo(300065, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 36));

            #endregion Архивы
        }

        #endregion Constructors

        #region Methods (7) 

        #region Protected Methods (7) 

        #region EquipSettingProcessInfo

        /// <summary>
        /// Copies each read setting response into the settings info by param id. For every known id
        /// it stores only the first parsed value. Responses with any other id are parsed and then
        /// dropped without error.
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            foreach (var request in responses)
            {
                // The response is parsed before the switch, so every request is parsed even when
                // its id is unknown.
                var response = ResponseData.Parse(request);
                switch (request.ParamId)
                {
                    case 300001:
                        // Values[0] assumes each of these responses parses to at least one value.
                        esProcessInfo.EquipSettingsInfo["Version"] = response.Values[0];
                        break;
                    case 300003:
                        esProcessInfo.EquipSettingsInfo["ExtendedVersion"] = response.Values[0];
                        break;
                    case 300002:
                        // Unlike the other settings, the serial number goes into TempData, so it
                        // is not visible through the EquipSettingsInfo indexer that
                        // OnCheckEquipSettings reads.
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = response.Values[0];
                        break;
                    case 300011:
                        esProcessInfo.EquipSettingsInfo["UnitCode1"] = response.Values[0];
                        break;
                    case 300012:
                        esProcessInfo.EquipSettingsInfo["UnitCode2"] = response.Values[0];
                        break;
                    case 300013:
                        esProcessInfo.EquipSettingsInfo["UnitCode3"] = response.Values[0];
                        break;
                    case 300014:
                        esProcessInfo.EquipSettingsInfo["UnitCode4"] = response.Values[0];
                        break;
                }
            }
        }

        #endregion EquipSettingProcessInfo

        /// <summary>
        /// Collects every problem instead of stopping at the first one: each failed check ORs its
        /// flag into the result. With an unknown version and a missing UnitCode3, for example, the
        /// result carries both NoVersion and NoSettings.
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            var result = EquipSettingsCheckResultEnum.Ok;

            // A version other than "3" (including null or blank) yields -1 and therefore
            // NoVersion.
            if (OnGetVersionGroup(equipSettings.Version) == -1)
                result |= EquipSettingsCheckResultEnum.NoVersion;
            // A null UnitCode on any of the four channels sets NoSettings. Setting it several
            // times leaves the same flag.
            for (int i = 1; i <= 4; i++)
            {
                if (equipSettings["UnitCode" + i] == null)
                    result |= EquipSettingsCheckResultEnum.NoSettings;
            }
            // A missing model code is also reported as NoVersion, the same flag as an unsupported
            // archive version, so callers cannot tell the two apart from the result.
            if (equipSettings["ExtendedVersion"] == null)
                result |= EquipSettingsCheckResultEnum.NoVersion;
            return result;
        }
        /// <summary>
        /// Maps the archive version string to a version group. Exactly "3" gives group 0;
        /// everything else gives -1.
        /// </summary>
        protected override int OnGetVersionGroup(string version)
        {
            // Null, empty and whitespace-only strings return -1 before any comparison.
            if (StringHelper.IsNullOrWhiteSpace(version))
            {
                return -1;
            }
            // The comparison is exact and ordinal, so " 3" or "3.0" still returns -1.
            if (version == "3")
            {
                return 0;
            }
            else
                return -1;
        }

        /// <summary>
        /// Lays out the record of each archive as raw device fields. In each RealDeviceDataType the
        /// second argument is the byte size, and the third argument steps by the previous field's
        /// size. For example, in the hourly table T1 sits at 2, T2 at 4, E1 (3 bytes) at 20 and E2
        /// at 23. Any change to a field's size shifts every later offset.
        /// </summary>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            switch (args.Table.ParamId)
            {
                #region 300063 Часовые 

                // Hourly archive. Temperatures and pressures are plain fields, the four pulse
                // inputs are raw totals, V1..V4 have no device bytes and are computed afterwards,
                // and the energies are read as totals.
                case 300063:
                    // The timestamp takes two bytes and comes ahead of T1, which starts at offset
                    // 2.
                    args.Fields.Add(new TableFieldInfo("Time", new(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 2)));

                    // Temperatures are signed 16-bit values divided by 100: a raw 6523 becomes
                    // 65.23 °C.
                    args.Fields.Add(new TableFieldInfo(MeasureParams["T1"], "T1", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, 2)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["T2"], "T2", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, 4)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["T3"], "T3", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, 6)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["T4"], "T4", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, 8)));
                    // Pressures are single bytes divided by 10: a raw 62 becomes 6.2 atmospheres.
                    // Only channels 1 and 2 have them.
                    args.Fields.Add(new TableFieldInfo(MeasureParams["P1"], "P1", MeasureUnitTypeEnum.AtmospherePressure, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType(typeof(byte), 1, 10)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["P2"], "P2", MeasureUnitTypeEnum.AtmospherePressure, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType(typeof(byte), 1, 11)));

                    // The raw 16-bit pulse count for channel 1 has no measure parameter.
                    // OnMakePresentRowBegin finds it by the "Вход" prefix and its trailing digit.
                    args.DefineMakeTotal(new TableFieldInfo("Вход1", TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 12)));
                    // Has no device type and no stored type (None), which is exactly what the
                    // OnMakePresentRowBegin filter selects. Its value is Вход1 times UnitCode1.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V1"], "V1", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.None, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo("Вход2", TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 14)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V2"], "V2", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.None, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo("Вход3", TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 16)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V3"], "V3", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.None, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo("Вход4", TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 18)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V4"], "V4", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.None, TableFieldDataType.Double));
                    // Energy uses 3-byte float fields at 20 and 23 and, like the inputs, is
                    // treated as a total.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["E1"], "E1", MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 3, 20)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["E2"], "E2", MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 3, 23)));

                    // Each status byte becomes an event pair decoded by the Err event group, with
                    // bits defined in OnGetEquipEvents.
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["Err1"], "Err1", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(byte), 1, 26)));
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["Err2"], "Err2", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(byte), 1, 27)));
                    break;

                #endregion 300063 Часовые 

                #region 300064 Суточные 

                // Daily archive. It has no pulse inputs: the volumes are read directly as 4-byte
                // floats. Volumes, energies and masses are turned into deltas between records, and
                // the deltas wrap at the float integrator maximum.
                case 300064:
                    args.Fields.Add(new TableFieldInfo("Time", new(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 2)));

                    args.Fields.Add(new TableFieldInfo(MeasureParams["T1"], "T1", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, 2)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["T2"], "T2", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, 4)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["T3"], "T3", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, 6)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["T4"], "T4", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, 8)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["P1"], "P1", MeasureUnitTypeEnum.AtmospherePressure, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType(typeof(byte), 1, 10)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["P2"], "P2", MeasureUnitTypeEnum.AtmospherePressure, new ConvertInfo(ConvertTypeEnum.Divide, 10), TableFieldDataType.Double, new RealDeviceDataType(typeof(byte), 1, 11)));

                    // Offsets advance by 4 from 12, so V1..V4 occupy 12–27, E1/E2 28–35 and M1..M4
                    // 36–51, followed by the two status bytes at 52 and 53.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V1"], "V1", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 12)), TableIntegratorMaxValue.FloatValue);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V2"], "V2", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 16)), TableIntegratorMaxValue.FloatValue);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V3"], "V3", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 20)), TableIntegratorMaxValue.FloatValue);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V4"], "V4", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 24)), TableIntegratorMaxValue.FloatValue);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["E1"], "E1", MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 28)), TableIntegratorMaxValue.FloatValue);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["E2"], "E2", MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 32)), TableIntegratorMaxValue.FloatValue);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M1"], "M1", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 36)), TableIntegratorMaxValue.FloatValue);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M2"], "M2", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 40)), TableIntegratorMaxValue.FloatValue);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M3"], "M3", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 44)), TableIntegratorMaxValue.FloatValue);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M4"], "M4", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 48)), TableIntegratorMaxValue.FloatValue);

                    args.DefineEventPair(new TableFieldInfo(MeasureParams["Err1"], "Err1", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(byte), 1, 52)));
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["Err2"], "Err2", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(byte), 1, 53)));
                    // Idle time per system is a single byte treated as a total, at offsets 54 and
                    // 55.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["T_НС1"], "T_НС1", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double, new RealDeviceDataType(typeof(byte), 1, 54)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["T_НС2"], "T_НС2", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double, new RealDeviceDataType(typeof(byte), 1, 55)));
                    break;

                #endregion 300064 Суточные 

                #region 300065 Месячные 

                // Monthly archive. It opens with settings values: the one-byte formula number,
                // then Уст_хв and Уст_L1..L4 as 3-byte floats at 1, 4, 7, 10 and 13, which puts
                // the 4-byte timestamp at 16.
                case 300065:
                    // Unlike the other two archives, the timestamp here is 4 bytes long and sits
                    // in the middle of the record, right after the settings block ends at byte 15.
                    args.Fields.Add(new TableFieldInfo("Time", new(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 4, 16)));
                    // The formula number is kept as UInt32 and has no measure parameter.
                    args.Fields.Add(new TableFieldInfo("Номер_формулы", TableFieldDataType.UInt32, TableFieldDataType.None, new(typeof(byte), 1)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Уст_хв"], "Уст_хв", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 3, 1)));
                    // Each Уст_L value is attached to the channel parameter whose id equals the
                    // matching UnitCode setting id.
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Уст_L1"], "Уст_L1", MeasureUnitTypeEnum.MeterCubicPerImpulse, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 3, 4)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Уст_L2"], "Уст_L2", MeasureUnitTypeEnum.MeterCubicPerImpulse, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 3, 7)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Уст_L3"], "Уст_L3", MeasureUnitTypeEnum.MeterCubicPerImpulse, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 3, 10)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Уст_L4"], "Уст_L4", MeasureUnitTypeEnum.MeterCubicPerImpulse, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 3, 13)));

                    // Operating time is a 32-bit counter at offset 20, turned into a delta with
                    // ZeroValue_UInt32 as its limit instead of the float maximum.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tраб"], "Tраб", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 20)), ZeroValue_UInt32);
                    // Volumes, energies and masses follow from offset 24 in 4-byte steps up to M4
                    // at 60. Status bytes come at 64 and 65, and idle times as 16-bit values at 66
                    // and 68.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V1"], "V1", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 24)), TableIntegratorMaxValue.FloatValue);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V2"], "V2", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 28)), TableIntegratorMaxValue.FloatValue);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V3"], "V3", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 32)), TableIntegratorMaxValue.FloatValue);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V4"], "V4", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 36)), TableIntegratorMaxValue.FloatValue);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["E1"], "E1", MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 40)), TableIntegratorMaxValue.FloatValue);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["E2"], "E2", MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 44)), TableIntegratorMaxValue.FloatValue);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M1"], "M1", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 48)), TableIntegratorMaxValue.FloatValue);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M2"], "M2", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 52)), TableIntegratorMaxValue.FloatValue);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M3"], "M3", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 56)), TableIntegratorMaxValue.FloatValue);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M4"], "M4", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 60)), TableIntegratorMaxValue.FloatValue);

                    args.DefineEventPair(new TableFieldInfo(MeasureParams["Err1"], "Err1", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(byte), 1, 64)));
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["Err2"], "Err2", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(byte), 1, 65)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["T_НС1"], "T_НС1", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 66)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["T_НС2"], "T_НС2", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 68)));
                    break;

                #endregion 300065 Месячные
            }
        }

        /// <summary>
        /// Fills in the computed hourly volumes before a row is presented; the other archives are
        /// left untouched. For each selected field it takes the channel digit from the name, finds
        /// the pulse input with the same digit, and multiplies it by that channel's UnitCode
        /// setting.
        /// </summary>
        internal override void OnMakePresentRowBegin(MakePresentRowEventArgs args)
        {
            if (args.Table.ParamId == 300063)
            {
                // The filter picks fields with neither device bytes nor a StoreNatural setting
                // whose names do not end with TotalFieldPostfix. In the hourly layout these
                // conditions single out the computed V1..V4.
                foreach (var f in args.Fields.Where(f => f.Value.Field.DataTypeRealDevice == null && f.Value.Field.StoreNatural == null && !f.Value.Field.Name.EndsWith(TotalFieldPostfix)).Select(f => f.Value))
                {
                    // Takes the first run of digits in the name: "V3" gives "3". A name without
                    // digits gives an empty string.
                    var chPostfix = Regex.Match(f.Field.Name, @"\d+").Value;
                    // The input must start with "Вход" and end with the same digit. With channels
                    // 1–4, each digit picks exactly one input, so "V3" pairs with "Вход3".
                    var chInput = args.Fields.Values.Where(c => c.Field.Name.StartsWith("Вход")).FirstOrDefault(c => c.Field.Name.EndsWith(chPostfix));

                    // If the input is missing or has no value, the computed field is left as it
                    // was rather than set to null.
                    if (chInput != null && chInput.Value != null)
                    {
                        // The channel's UnitCode string is the pulse weight. For example, Вход2 =
                        // 150 pulses with UnitCode2 "0.01" gives V2 = 1.5.
                        if (StringHelper.TryStringToDouble(args.EquipSettings["UnitCode" + chPostfix], out double d))
                        {
                            // The unboxing cast requires the input's stored value to be a boxed
                            // double, matching the Double type declared for the Вход fields.
                            f.Value = (double)chInput.Value * d;
                        }
                        else
                        {
                            // An unparsable weight makes the volume null instead of a wrong
                            // number.
                            f.Value = null;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Defines the bit meanings for both per-system status groups. Err1 and Err2 share the same
        /// table because only the "Err" prefix is checked.
        /// </summary>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            // Groups whose name does not start with "Err" get no events from this method.
            if (args.EquipEventGroup.Name.StartsWith("Err"))
            {
                // Bits 0–3 map to sensor failure, too small a temperature difference, and volume
                // below minimum or above maximum.
                args.DefineEquipEvent(0, $"Terr отказ датчика температуры").DefineMeaning(CommonEventTypeEnum.Failure_TemperatureSensor);
                args.DefineEquipEvent(1, $"dT < 3°C").DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_DifferenceOfTemperatures_Lo);
                args.DefineEquipEvent(2, $"W < min (TMIN)").DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_Volume_Lo);
                args.DefineEquipEvent(3, $"W > max (TMAX)").DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_Volume_Hi);
                // Bit 7 means no mains power. Bits 4–6 get no event here.
                args.DefineEquipEvent(7, "Нет сетевого питания").DefineMeaning(CommonEventTypeEnum.ExternalPowerLack_Equip);
            }
        }
        /// <summary>
        /// Gives readable formula texts for the value codes of parameter 300009.
        /// </summary>
        protected override void OnDefineEquipTypeParamInfos(DefineEquipTypeParamInfosEventArgs args)
        {
            // Except for 41, each code combines two digits. The units digit picks the Q1 formula
            // (1, 2, 3, 5 or 6), and the tens digit picks the Q2 formula (0 = none, then 1, 2, 3,
            // 5 or 6). Code 23, for example, reads Q1=G2(h1-h2); Q2=G3(h3-h4).
            args.Define(300009).DefineValues(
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

        #endregion Protected Methods
        #endregion Methods

    }
}
