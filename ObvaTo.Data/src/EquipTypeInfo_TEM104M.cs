/*
 * Describes one metering device type to the surrounding framework: four measuring systems with
 * four channels each, plus a second group of four system-less channels, each with named measure
 * parameters. The constructor registers everything in a fixed order: capabilities, connections,
 * settings, systems, channels and parameters, then event groups and archive tables. The later
 * overrides look those definitions up by name or id. DefineEquipSettings and
 * OnProcessEquipSettingResponses share numeric setting ids, and OnCheckEquipSettings validates
 * what the responses stored. OnDefineTable gives the hour, day and month tables their field
 * positions, and OnGetEquipEvents maps status-word bits to events per system.
 */
using System;
using System.Linq;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data;

/// <summary>
/// ТЭМ-104М
/// </summary>
public sealed class EquipTypeInfo_TEM104M : EquipTypeInfo
{
    #region ДЕФИНИЦИИ

    /// <summary>
    /// Registration order inside this constructor matters. Event groups look up status-word
    /// parameters by name, so those parameters must exist first. The day and month tables reference
    /// the hour table 135002, so it must be defined before them.
    /// </summary>
    internal EquipTypeInfo_TEM104M(EquipTypeInfoSettings settings) : base(settings, EquipTypeCategoryEnum.Custom)
    {
        this.Capability = EquipTypeCapabilityEnum.Params
                | EquipTypeCapabilityEnum.Archives
                ;

        // The default of 1 lies inside the 1..240 range accepted by ValidateBusAddress.
        this.DefaultBusAddress = 1;

        // Only protocol number 0 is defined for this type.
        this.DefineProtocol(0, "Проприетарный");

        // Every connection group below is enabled with ConnectionTypeCaseEnum.All, so no group is
        // restricted to particular connection cases.
        this.SetConnectionGroupType(ConnectionGroupTypeEnum.ComPort, ConnectionTypeCaseEnum.All);
        this.SetConnectionGroupType(ConnectionGroupTypeEnum.Modem, ConnectionTypeCaseEnum.All);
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

        // Setting ids declared here must match the case labels in OnProcessEquipSettingResponses,
        // or responses for them are silently skipped.
        this.DefineEquipSettings();

        this.SchemeSystemType = SchemeSystemTypeEnum.SO
                | SchemeSystemTypeEnum.GVS
                | SchemeSystemTypeEnum.HVS
                | SchemeSystemTypeEnum.Refill
                | SchemeSystemTypeEnum.STV
                ;

        // Each flat id array has four entries indexed by number minus one. For example,
        // paramIdsQ[2] = 135344 is Q for system 3, and paramIdsV[2] = 135336 is V for channel 3 of
        // the second channel group.
        int[] paramIdsV = { 135334, 135335, 135336, 135337 };
        int[] paramIdsM = { 135338, 135339, 135340, 135341 };
        int[] paramIdsQ = { 135342, 135343, 135344, 135345 };
        int[] paramIdsQerr = { 135346, 135347, 135348, 135349 };
        int[] paramIdsTработы = { 135352, 135353, 135354, 135355 };
        int[] paramIdsTGmin = { 135356, 135357, 135358, 135359 };
        int[] paramIdsTGmax = { 135360, 135361, 135362, 135363 };
        int[] paramIdsTdt = { 135364, 135365, 135366, 135367 };
        int[] paramIdsTош = { 135368, 135369, 135370, 135371 };
        int[] paramIdsTошРев = { 135372, 135373, 135374, 135375 };
        int[] paramIdsTотсТепл = { 135376, 135377, 135378, 135379 };
        // Jagged id arrays are indexed [system - 1][channel - 1]. For example, temperature of
        // channel 2 in system 3 takes paramIdsT[2][1] = 135270.
        int[][] paramIdsT =
                {
                    new[] { 135209 , 135210 , 135211 , 135212 },
                    new[] { 135239 , 135240 , 135241 , 135242 },
                    new[] { 135269 , 135270 , 135271 , 135272 },
                    new[] { 135299 , 135300 , 135301 , 135302 }
                };
        int[][] paramIdsP =
                {
                    new[] { 135213 , 135214 , 135215 , 135216 },
                    new[] { 135243 , 135244 , 135245 , 135246 },
                    new[] { 135273 , 135274 , 135275 , 135276 },
                    new[] { 135303 , 135304 , 135305 , 135306 }
                };
        int[][] paramIdsGv =
                {
                    new[] { 135225 , 135226 , 135227 , 135228 },
                    new[] { 135255 , 135256 , 135257 , 135258 },
                    new[] { 135285 , 135286 , 135287 , 135288 },
                    new[] { 135315 , 135316 , 135317 , 135318 }
                };
        int[][] paramIdsGm =
                {
                    new[] { 135229 , 135230 , 135231 , 135232 },
                    new[] { 135259 , 135260 , 135261 , 135262 },
                    new[] { 135289 , 135290 , 135291 , 135292 },
                    new[] { 135319 , 135320 , 135321 , 135322 }
                };

        int[] paramIdsGvMax = { 135380, 135381, 135382, 135383 }; //Max расход по каналу


        // These four parameters are attached to the device as a whole, not to a system or channel.
        // Id 135389 is also the ReportingDay setting id.
        this.DefineMeasureParam(new MeasureParam("Time", 135208, CommonParamEnum.DateTime));
        this.DefineMeasureParam(new MeasureParam("ContractDay", 135389, CommonParamEnum.ContractDay));
        this.DefineMeasureParam(new MeasureParam("Tраб", 135350, CommonParamGroupEnum.TimeWork).SetIsNoDefault());
        this.DefineMeasureParam(new MeasureParam("TотсЭл", 135351, CommonParamEnum.TimeExternalPowerLack));

        // Channels in this first group are bound to a measure system. Their numbers 1..4 repeat in
        // every system, so a channel is identified by system plus number.
        var channelGroup = new MeasureChannelGroup();
        this.DefineMeasureChannelGroup(channelGroup);

        // Parameter names are built by concatenation, e.g. "Q3" or "TGmin3" for system 3.
        // OnDefineTable and OnGetEquipEvents look these exact strings up later, so renaming must
        // be done everywhere at once.
        for (int i = 1; i <= 4; i++)
        {
            var s = new MeasureSystem(i, "ТС" + i.ToString());
            this.DefineMeasureSystem(s);
            this.DefineMeasureParam(new MeasureParam(s, "Q" + i.ToString(), paramIdsQ[i - 1], CommonParamGroupEnum.ThermalEnergyConsumed));
            this.DefineMeasureParam(new MeasureParam(s, "Q_err" + i.ToString(), paramIdsQerr[i - 1], CommonParamGroupEnum.ThermalEnergyAtGLessGminAndGMoreGmax));
            this.DefineMeasureParam(new MeasureParam(s, "Tнараб" + i.ToString(), paramIdsTработы[i - 1], CommonParamGroupEnum.TimeWork));
            this.DefineMeasureParam(new MeasureParam(s, "TGmin" + i.ToString(), paramIdsTGmin[i - 1], CommonParamGroupEnum.TimeGLessGmin));
            this.DefineMeasureParam(new MeasureParam(s, "TGmax" + i.ToString(), paramIdsTGmax[i - 1], CommonParamGroupEnum.TimeGMoreGmax));
            this.DefineMeasureParam(new MeasureParam(s, "TотсТепл" + i.ToString(), paramIdsTотсТепл[i - 1]));
            this.DefineMeasureParam(new MeasureParam(s, "TошРев" + i.ToString(), paramIdsTошРев[i - 1]));
            this.DefineMeasureParam(new MeasureParam(s, "Tdt" + i.ToString(), paramIdsTdt[i - 1], CommonParamGroupEnum.TimeDeltaTMoreDifferenceTemperatures));
            this.DefineMeasureParam(new MeasureParam(s, "Tош" + i.ToString(), paramIdsTош[i - 1], CommonParamGroupEnum.TimeIdleFailure));
            // The two status-word parameters get no numeric id. The event groups defined below,
            // and their bit-to-event mapping in OnGetEquipEvents, are attached to them.
            this.DefineMeasureParam(new MeasureParam(s, "Ошибки1_" + i.ToString(), CommonParamEnum.StatusWord));
            this.DefineMeasureParam(new MeasureParam(s, "Ошибки2_" + i.ToString(), CommonParamEnum.StatusWord));

            // Channel names put the channel number before the system number, so "t23" is channel 2
            // of system 3. Gv and Gm add an underscore ("Gv2_3"), which keeps them distinct from
            // the group-two names "Gv2".
            for (int j = 1; j <= 4; j++)
            {
                // Any of the listed scheme channel types may be assigned to each channel.
                var c = new MeasureChannel(channelGroup, number: j, $"Канал {j}", s,
                        SchemeChannelTypeEnum.SO_in
                        , SchemeChannelTypeEnum.SO_out
                        , SchemeChannelTypeEnum.SO_out_rev
                        , SchemeChannelTypeEnum.GVS_in
                        , SchemeChannelTypeEnum.GVS_out
                        , SchemeChannelTypeEnum.HVS
                        , SchemeChannelTypeEnum.STV
                        , SchemeChannelTypeEnum.Refill);
                this.DefineMeasureChannel(c);
                this.DefineMeasureParam(new MeasureParam(c, "t" + j.ToString() + i.ToString(), paramIdsT[i - 1][j - 1], CommonParamEnum.Temperature));
                this.DefineMeasureParam(new MeasureParam(c, "P" + j.ToString() + i.ToString(), paramIdsP[i - 1][j - 1], CommonParamEnum.Pressure));
                this.DefineMeasureParam(new MeasureParam(c, "Gv" + j.ToString() + "_" + i.ToString(), paramIdsGv[i - 1][j - 1], CommonParamEnum.ExpenseVolume));
                this.DefineMeasureParam(new MeasureParam(c, "Gm" + j.ToString() + "_" + i.ToString(), paramIdsGm[i - 1][j - 1], CommonParamEnum.ExpenseWeight));
            }
        }

        // The second group is built with argument 2, and its channels pass null for the system. V,
        // M, Gv and GvMax therefore belong to channels only.
        channelGroup = new(2);
        this.DefineMeasureChannelGroup(channelGroup);
        for (int i = 1; i <= 4; i++)
        {
            var c = new MeasureChannel(channelGroup, number: i, $"Канал {i}", null,
                                                                                SchemeChannelTypeEnum.SO_in
                                                                , SchemeChannelTypeEnum.SO_out
                                                                , SchemeChannelTypeEnum.SO_out_rev
                                                                , SchemeChannelTypeEnum.GVS_in
                                                                , SchemeChannelTypeEnum.GVS_out
                                                                , SchemeChannelTypeEnum.HVS
                                                                , SchemeChannelTypeEnum.STV
                                                                , SchemeChannelTypeEnum.Refill);
            this.DefineMeasureChannel(c);
            this.DefineMeasureParam(new MeasureParam(c, "V" + i.ToString(), paramIdsV[i - 1], CommonParamEnum.Volume));
            this.DefineMeasureParam(new MeasureParam(c, "M" + i.ToString(), paramIdsM[i - 1], CommonParamEnum.Weight));
            // Gv here has no numeric id, unlike V, M and GvMax in the same loop.
            this.DefineMeasureParam(new MeasureParam(c, "Gv" + i.ToString(), CommonParamEnum.ExpenseVolume));
            this.DefineMeasureParam(new MeasureParam(c, "GvMax" + i.ToString(), paramIdsGvMax[i - 1], CommonParamEnum.ExpenseVolumeMax));
        }

        // The MeasureParams indexer finds the status words defined in the system loop. Group names
        // keep the "Ошибки1_N" / "Ошибки2_N" form, because OnGetEquipEvents strips the prefix and
        // parses N as the system number.
        for (int i = 1; i <= 4; i++)
        {
            this.DefineEquipEventGroup(this.MeasureParams["Ошибки1_" + i.ToString()],
                new EquipEventGroup("Ошибки1_" + i.ToString(), BitNumberStyleEnum.BitNumber));
            this.DefineEquipEventGroup(this.MeasureParams["Ошибки2_" + i.ToString()],
                new EquipEventGroup("Ошибки2_" + i.ToString(), BitNumberStyleEnum.BitNumber));
        }

        // The hour table 135002 is defined first, because the day and month tables pass
        // this.Tables[135002] when they are defined.
        this.DefineTable(new TableInfo(135002, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1600));
        this.DefineTable(new TableInfo(135003, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 800), this.Tables[135002]);
        this.DefineTable(new TableInfo(135004, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 60), this.Tables[135002]);
        // Five index-keyed tables, with no archive type. OnDefineTable's second branch gives these
        // ids their three fields.
        this.DefineTable(new TableInfo(135384, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 2500, 16));
        this.DefineTable(new TableInfo(135385, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 2500, 16));
        this.DefineTable(new TableInfo(135386, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 2500, 16));
        this.DefineTable(new TableInfo(135387, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 2500, 16));
        this.DefineTable(new TableInfo(135388, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 1200, 16));
    }

    /// <summary>
    /// Declares the device settings. The ids used here are the ParamId values that
    /// OnProcessEquipSettingResponses switches on.
    /// </summary>
    private void DefineEquipSettings()
    {
        // The single list key is the substring OnGetVersionGroup searches for, so a version stored
        // from this list maps to group 0.
        var verListParam = this.DefineSettings(new(135001, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.List));
        verListParam.values.Add("TEM-104M", "ТЭМ-104М");

        this.DefineSettings(new(135005, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));

        // Marked read-only. OnCheckEquipSettings flags NoSettings while it is null, and
        // OnGetSoftwareVersion returns it.
        this.DefineSettings(new(135000, EquipSettingParamPurposeEnum.All, null, "SoftwareVersion", "Версия программного обеспечения", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;

        // Stored as a string. Both the response handler and the check parse it as an integer.
        this.DefineSettings(new(135389, EquipSettingParamPurposeEnum.All, null, "ReportingDay", "Отчетный день", EquipSettingParamValueTypeEnum.String));

        // One measurement-scheme setting per system, named Mode1..Mode4. Its ids match cases
        // 135012/135049/135086/135123 in the response handler.
        int[] paramIds = { 135012, 135049, 135086, 135123 };
        for (int i = 1; i <= paramIds.Length; i++)
        {
            var p = this.DefineSettings(new(paramIds[i - 1], EquipSettingParamPurposeEnum.All, null, "Mode" + i.ToString(), "Схема измерения " + i.ToString(), EquipSettingParamValueTypeEnum.List));
            // List keys are numeric strings from "-1" to "15". "-1" is the unknown entry.
            p.values.Add("-1", "Неизвестно");
            p.values.Add("0", "Расходомер V");
            p.values.Add("1", "Расходомер M");
            p.values.Add("2", "Магистраль");
            p.values.Add("3", "Подача");
            p.values.Add("4", "Обратка");
            p.values.Add("5", "Холод");
            p.values.Add("6", "Тупиковая ГВС");
            p.values.Add("7", "Подпитка НСО");
            p.values.Add("8", "Подпитка источника");
            p.values.Add("9", "Тепло/Холод");
            p.values.Add("10", "Подача + Р");
            p.values.Add("11", "Открытая");
            p.values.Add("12", "ГВС с рециркуляцией");
            p.values.Add("13", "Источник");
            p.values.Add("14", "Р-подача+Подпитка");
            p.values.Add("15", "НСО");
        }
    }

    #endregion

    #region ПЕРЕОПРЕДЕЛЯЕМЫЕ МЕТОДЫ

    /// <summary>
    /// Returns 0 when the version contains the list key defined in DefineEquipSettings, and -1 for
    /// anything else, including null, empty or whitespace input. The match is a substring test, so
    /// extra text around the key still yields 0.
    /// </summary>
    protected override int OnGetVersionGroup(string? version)
    {
        if (StringHelper.IsNullOrWhiteSpace(version))
        {
            return -1;
        }

        if (version.Contains("TEM-104M"))
        {
            return 0;
        }

        return -1;
    }

    /// <summary>
    /// Accepts addresses 1 through 240 inclusive. For example, 0 and 241 are rejected and 240
    /// passes.
    /// </summary>
    public override bool ValidateBusAddress(int busAddress)
    {
        return 1 <= busAddress
                && busAddress <= 240
                ;
    }

    /// <summary>
    /// Starts from Ok and ORs in a flag for each failed check, so one result can carry both
    /// NoVersion and NoSettings. Each failing check adds its flag again, which is harmless for bit
    /// flags.
    /// </summary>
    protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
    {
        var ret = EquipSettingsCheckResultEnum.Ok;

        if (this.OnGetVersionGroup(equipSettings.Version) == -1)
        {
            ret |= EquipSettingsCheckResultEnum.NoVersion;
        }

        // A missing software version counts as missing settings, not as a version problem.
        if (equipSettings["SoftwareVersion"] == null)
        {
            ret |= EquipSettingsCheckResultEnum.NoSettings;
        }
        // The reporting day must parse as an integer from 0 to 28 inclusive. For example, "29",
        // "abc" or a null value all add NoSettings.
        var rdayStr = equipSettings["ReportingDay"];
        if (VspCommonHelper.IsNullOrDefaultValue(rdayStr)
                || !int.TryParse(rdayStr, out int rday)
                || rday < 0 || rday > 28
                )
        {
            ret |= EquipSettingsCheckResultEnum.NoSettings;
        }

        for (int i = 1; i <= 4; i++)
        {
            //на всякий случай, если нет ни одной схемы измерений
            if (equipSettings["Mode" + i.ToString()] == null)
            {
                ret |= EquipSettingsCheckResultEnum.NoSettings;
            }
        }

        return ret;
    }

    /// <summary>
    /// Each response is parsed, then routed by its ParamId, and only its first value is stored.
    /// Responses with ids not listed fall to default, and continue moves on to the next response.
    /// </summary>
    protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, System.Collections.Generic.List<RequestDef> responses)
    {
        foreach (var resDef in responses)
        {
            var responseData = ResponseData.Parse(resDef);

            switch (resDef.ParamId)
            {
                case 135001: esProcessInfo.EquipSettingsInfo["Version"] = responseData.Values[0]; break;
                // The serial number goes into TempData, not into the settings indexer used for the
                // other values.
                case 135005: esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = responseData.Values[0]; break;
                case 135000: esProcessInfo.EquipSettingsInfo["SoftwareVersion"] = responseData.Values[0]; break;
                case 135012: esProcessInfo.EquipSettingsInfo["Mode" + 1.ToString()] = responseData.Values[0]; break;
                case 135049: esProcessInfo.EquipSettingsInfo["Mode" + 2.ToString()] = responseData.Values[0]; break;
                case 135086: esProcessInfo.EquipSettingsInfo["Mode" + 3.ToString()] = responseData.Values[0]; break;
                case 135123: esProcessInfo.EquipSettingsInfo["Mode" + 4.ToString()] = responseData.Values[0]; break;
                // Only days 1..28 are kept as received; anything else is stored as "0". For
                // example, "15" stays "15", while "31" or "x" becomes "0".
                case 135389:
                    if (int.TryParse(responseData.Values[0], out int reportingDay)
                            && 1 <= reportingDay
                            && reportingDay <= 28)
                    {
                        esProcessInfo.EquipSettingsInfo["ReportingDay"] = responseData.Values[0];
                    }
                    else
                    {
                        esProcessInfo.EquipSettingsInfo["ReportingDay"] = "0";
                    }
                    break;
                default: continue;
            }
        }
    }

    /// <summary>
    /// Returns whatever the response handler stored under SoftwareVersion, which is null until that
    /// response has been processed.
    /// </summary>
    public override string? OnGetSoftwareVersion(EquipSettingsInfo equipSettingsInfo)
    {
        return equipSettingsInfo["SoftwareVersion"];
    }

    /// <summary>
    /// Builds field lists per table id: hour/day/month archives in the first branch, the five index
    /// tables in the second. Any other table id gets no fields. Parameter lookups use the names
    /// built in the constructor.
    /// </summary>
    internal override void OnDefineTable(DefineTableEventArgs args)
    {
        #region args.Table.ParamId: 135002, 135003, 135004

        int iArgsTableParamId = args.Table.ParamId;
        if (iArgsTableParamId == 135002 || iArgsTableParamId == 135003 || iArgsTableParamId == 135004)
        {
            // The record time is a 4-byte unsigned value at position 0, exposed as a DateTime
            // field.
            args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(uint), 4, 0, null)));

            for (int i = 1; i <= 4; i++)
            {
                // V fields are 8-byte doubles. The two position arguments advance by 4 per
                // channel, e.g. V1 uses 72 and 8, and V4 uses 84 and 20.
                args.DefineMakeDelta(new TableFieldInfo(
                        this.MeasureParams["V" + i.ToString()],
                        "V" + i.ToString(), MeasureUnitTypeEnum.MeterCubic,
                        TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8,
                        (i - 1) * 4 + 64 + 8,
                        (i - 1) * 4 + 8))
                        , TableIntegratorMaxValue.ZeroValue_Int32);
            }

            for (int i = 1; i <= 4; i++)
            {
                // Same pattern for M, shifted by 16: M1 uses 88 and 24.
                args.DefineMakeDelta(new TableFieldInfo(
                        this.MeasureParams["M" + i.ToString()],
                        "M" + i.ToString(), MeasureUnitTypeEnum.Ton,
                        TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8,
                        (i - 1) * 4 + 64 + 24,
                        (i - 1) * 4 + 24))
                        , TableIntegratorMaxValue.ZeroValue_Int32);
            }

            for (int i = 1; i <= 4; i++)
            {
                // Q uses base 40: Q1 uses 104 and 40, and Q4 uses 116 and 52.
                args.DefineMakeDelta(new TableFieldInfo(
                        this.MeasureParams["Q" + i.ToString()],
                        "Q" + i.ToString(), MeasureUnitTypeEnum.GigaCalorie,
                        TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8,
                        (i - 1) * 4 + 64 + 40,
                        (i - 1) * 4 + 40))
                        , TableIntegratorMaxValue.ZeroValue_Int32);
            }

            // Q_err uses base 56: Q_err1 uses 120 and 56.
            for (int i = 1; i <= 4; i++)
            {
                args.DefineMakeDelta(new TableFieldInfo(
                        this.MeasureParams["Q_err" + i.ToString()],
                        "Q_err" + i.ToString(), MeasureUnitTypeEnum.GigaCalorie,
                        TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8,
                        (i - 1) * 4 + 64 + 56,
                        (i - 1) * 4 + 56))
                        , TableIntegratorMaxValue.ZeroValue_Int32);
            }

            // From here on, each device value starts where the previous one ends. Tраб occupies
            // 152..155, TотсЭл 156..159, and the per-system counters continue in 16-byte blocks up
            // to 271.
            args.DefineMakeDelta(new TableFieldInfo(
                    this.MeasureParams["Tраб"], "Tраб", MeasureUnitTypeEnum.Second,
                    TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4,
                    152, null))
                    , TableIntegratorMaxValue.ZeroValue_UInt32);
            args.DefineMakeDelta(new TableFieldInfo(
                    this.MeasureParams["TотсЭл"], "TотсЭл", MeasureUnitTypeEnum.Second,
                    TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4,
                    156, null))
                    , TableIntegratorMaxValue.ZeroValue_UInt32);
            // Per-system 4-byte counters: Tнараб for system i starts at 160 + 4(i-1), so system 3
            // starts at 168.
            for (int i = 1; i <= 4; i++)
            {
                args.DefineMakeDelta(new TableFieldInfo(
                        this.MeasureParams["Tнараб" + i.ToString()],
                        "Tнараб" + i.ToString(), MeasureUnitTypeEnum.Second,
                        TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4,
                        (i - 1) * 4 + 160, null))
                        , TableIntegratorMaxValue.ZeroValue_UInt32);
            }

            // TGmin block covers 176..191.
            for (int i = 1; i <= 4; i++)
            {
                args.DefineMakeDelta(new TableFieldInfo(
                        this.MeasureParams["TGmin" + i.ToString()],
                        "TGmin" + i.ToString(), MeasureUnitTypeEnum.Second,
                        TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4,
                        (i - 1) * 4 + 176, null))
                        , TableIntegratorMaxValue.ZeroValue_UInt32);
            }
            // TGmax block covers 192..207.
            for (int i = 1; i <= 4; i++)
            {
                args.DefineMakeDelta(new TableFieldInfo(
                        this.MeasureParams["TGmax" + i.ToString()],
                        "TGmax" + i.ToString(), MeasureUnitTypeEnum.Second,
                        TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4,
                        (i - 1) * 4 + 192, null))
                        , TableIntegratorMaxValue.ZeroValue_UInt32);
            }
            // Tdt block covers 208..223.
            for (int i = 1; i <= 4; i++)
            {
                args.DefineMakeDelta(new TableFieldInfo(
                        this.MeasureParams["Tdt" + i.ToString()],
                        "Tdt" + i.ToString(), MeasureUnitTypeEnum.Second,
                        TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4,
                        (i - 1) * 4 + 208, null))
                        , TableIntegratorMaxValue.ZeroValue_UInt32);
            }
            // Tош block covers 224..239.
            for (int i = 1; i <= 4; i++)
            {
                args.DefineMakeDelta(new TableFieldInfo(
                        this.MeasureParams["Tош" + i.ToString()],
                        "Tош" + i.ToString(), MeasureUnitTypeEnum.Second,
                        TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4,
                        (i - 1) * 4 + 224, null))
                        , TableIntegratorMaxValue.ZeroValue_UInt32);
            }
            // TошРев block covers 240..255.
            for (int i = 1; i <= 4; i++)
            {
                args.DefineMakeDelta(new TableFieldInfo(
                        this.MeasureParams["TошРев" + i.ToString()],
                        "TошРев" + i.ToString(), MeasureUnitTypeEnum.Second,
                        TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4,
                        (i - 1) * 4 + 240, null))
                        , TableIntegratorMaxValue.ZeroValue_UInt32);
            }
            // TотсТепл block covers 256..271.
            for (int i = 1; i <= 4; i++)
            {
                args.DefineMakeDelta(new TableFieldInfo(
                        this.MeasureParams["TотсТепл" + i.ToString()],
                        "TотсТепл" + i.ToString(), MeasureUnitTypeEnum.Second,
                        TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4,
                        (i - 1) * 4 + 256, null))
                        , TableIntegratorMaxValue.ZeroValue_UInt32);
            }
            // First status word, one byte per system at 272..275, e.g. system 3 at 274. It is
            // defined as an event pair and tied to the event group named after this parameter.
            for (int i = 1; i <= 4; i++)
            {
                args.DefineEventPair(new TableFieldInfo(
                        this.MeasureParams["Ошибки1_" + i.ToString()],
                        "Ошибки1_" + i.ToString(), TableFieldDataType.Byte, new RealDeviceDataType(typeof(byte), 1,
                        i - 1 + 272, null)));
            }
            // Second status word, two bytes per system at 276..283, e.g. system 4 at 282.
            for (int i = 1; i <= 4; i++)
            {
                args.DefineEventPair(new TableFieldInfo(
                        this.MeasureParams["Ошибки2_" + i.ToString()],
                        "Ошибки2_" + i.ToString(), TableFieldDataType.UInt16, new RealDeviceDataType(typeof(ushort), 2,
                        (i - 1) * 2 + 276, null)));
            }

            // Only channels 1..3 of each system get a temperature field here. Positions run 284 +
            // 6(i-1) + 2(i2-1), so system 2 channel 3 is at 294. Raw values are divided by 100,
            // e.g. 2150 becomes 21.5 °C.
            for (int i = 1; i <= 4; i++)
            {
                for (int i2 = 1; i2 <= 3; i2++)
                {
                    args.Fields.Add(new TableFieldInfo(
                            this.MeasureParams[$"t{i2}{i}"],
                            $"t{i2}{i}", MeasureUnitTypeEnum.Celsius,
                            new ConvertInfo(ConvertTypeEnum.Divide, 100),
                            TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2,
                            (i - 1) * 3 * 2 + (i2 - 1) * 2 + 284, null)));
                }
            }

            // Pressures are one byte each, starting at 308 (284 plus the 24 temperature bytes).
            // System 2 channel 1 is at 311. Dividing by 100 turns a raw 60 into 0.6 MPa.
            for (int i = 1; i <= 4; i++)
            {
                for (int i2 = 1; i2 <= 3; i2++)
                {
                    args.Fields.Add(new TableFieldInfo(
                            this.MeasureParams[$"P{i2}{i}"],
                            $"P{i2}{i}", MeasureUnitTypeEnum.MegaPascal,
                            new ConvertInfo(ConvertTypeEnum.Divide, 100),
                            TableFieldDataType.Double, new RealDeviceDataType(typeof(byte), 1,
                            (i - 1) * 3 + (i2 - 1) + 284 + 3 * 2 * 4, null)));
                }
            }

            // GvMax values are two bytes each at 320..327, and dividing by 10 turns a raw 125 into
            // 12.5 m³/h.
            for (int i = 1; i <= 4; i++)
            {
                args.Fields.Add(new TableFieldInfo(
                        this.MeasureParams["GvMax" + i.ToString()],
                        "GvMax" + i.ToString(), MeasureUnitTypeEnum.MeterCubicHour,
                        new ConvertInfo(ConvertTypeEnum.Divide, 10),
                        TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2,
                        (i - 1) * 2 + 320, null)));
            }
        }

        #endregion
        #region args.Table.ParamId: 135384, 135385, 135386, 135387, 135388

        else if (iArgsTableParamId == 135384
                || iArgsTableParamId == 135385
                || iArgsTableParamId == 135386
                || iArgsTableParamId == 135387
                || iArgsTableParamId == 135388
                )
        {
            // Index tables hold three 4-byte unsigned values at positions 0, 4 and 8. Only the
            // first is converted to a DateTime, and none is bound to a measure parameter.
            args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(uint), 4, 0, null)));
            args.Fields.Add(new TableFieldInfo("ПредСост", new TableFieldDataType(typeof(uint)), new RealDeviceDataType(typeof(uint), 4, 4, null)));
            args.Fields.Add(new TableFieldInfo("ТекСост", new TableFieldDataType(typeof(uint)), new RealDeviceDataType(typeof(uint), 4, 8, null)));
        }
        #endregion
    }

    /// <summary>
    /// Every table of this type reports the same row-time type, whatever table is passed.
    /// </summary>
    protected override TableRowTimeTypeEnum OnGetTableRowTimeType(TableInfo tableInfo)
    {
        return TableRowTimeTypeEnum.StartNextInterval;
    }

    /// <summary>
    /// The group name selects the bit map, and its numeric suffix selects the system. For example,
    /// "Ошибки1_3" strips to "3", which selects ТС3. Neither prefix contains the other, so the
    /// branch order does not matter.
    /// </summary>
    internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
    {
        #region ТС1,2,3,4

        if (args.EquipEventGroup.Name.Contains("Ошибки1_"))
        {
            // Remove strips from the start of the name, which matches the names built in the
            // constructor. A suffix that is not a number makes int.Parse throw.
            int sysNumber = int.Parse(args.EquipEventGroup.Name.Remove(0, "Ошибки1_".Length));

            // First throws if no system has this number. Systems are numbered 1..4 by the
            // constructor, so valid group names always match.
            var system = this.MeasureSystems.First(it => it.Number == sysNumber);

            var c1 = system.Channels.First(it => it.Number == 1);
            var c2 = system.Channels.First(it => it.Number == 2);
            var c3 = system.Channels.First(it => it.Number == 3);
            var c4 = system.Channels.First(it => it.Number == 4);

            // Bits 0..5 flag flow below minimum or above maximum, for channels 1, 2 and 3 in that
            // order.
            args.DefineEquipEvent(0, "G1 < min").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, c1);
            args.DefineEquipEvent(1, "G2 < min").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, c2);
            args.DefineEquipEvent(2, "G3 < min").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, c3);
            args.DefineEquipEvent(3, "G1 > max").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, c1);
            args.DefineEquipEvent(4, "G2 > max ").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, c2);
            args.DefineEquipEvent(5, "G3 > max").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, c3);

            // Bit 6 is tied to channels 1 and 2. Bit 7 carries the same event type but with no
            // channel.
            args.DefineEquipEvent(6, "dt1 < min").DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_DifferenceOfTemperatures_Lo, c1, c2);
            args.DefineEquipEvent(7, "dt2 < min").DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_DifferenceOfTemperatures_Lo);
        }
        #endregion
        else if (args.EquipEventGroup.Name.Contains("Ошибки2_"))
        {
            int sysNumber = int.Parse(args.EquipEventGroup.Name.Remove(0, "Ошибки2_".Length));

            var system = this.MeasureSystems.First(it => it.Number == sysNumber);

            var c1 = system.Channels.First(it => it.Number == 1);
            var c2 = system.Channels.First(it => it.Number == 2);
            var c3 = system.Channels.First(it => it.Number == 3);


            // Bits 0..8 flag sensor failures in groups of three: flow, then temperature, then
            // pressure, each for channels 1..3.
            args.DefineEquipEvent(0, "Тех. неиспр канала расхода 1").DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, c1);
            args.DefineEquipEvent(1, "Тех. неиспр канала расхода 2").DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, c2);
            args.DefineEquipEvent(2, "Тех. неиспр канала расхода 3").DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, c3);
            args.DefineEquipEvent(3, "Тех. неиспр канала температуры 1").DefineMeaning(CommonEventTypeEnum.Failure_TemperatureSensor, c1);
            args.DefineEquipEvent(4, "Тех. неиспр канала температуры 2").DefineMeaning(CommonEventTypeEnum.Failure_TemperatureSensor, c2);
            args.DefineEquipEvent(5, "Тех. неиспр канала температуры 3").DefineMeaning(CommonEventTypeEnum.Failure_TemperatureSensor, c3);
            args.DefineEquipEvent(6, "Тех. неиспр канала давления 1").DefineMeaning(CommonEventTypeEnum.Failure_PressureSensor, c1);
            args.DefineEquipEvent(7, "Тех. неиспр канала давления 2").DefineMeaning(CommonEventTypeEnum.Failure_PressureSensor, c2);
            args.DefineEquipEvent(8, "Тех. неиспр канала давления 3").DefineMeaning(CommonEventTypeEnum.Failure_PressureSensor, c3);
            // Bits 9..13 are named but get no common meaning, bit 14 is not defined, and bit 15
            // means equipment shutdown with no channel attached.
            args.DefineEquipEvent(9, "Отсутствует теплоноситель в канале расхода 1");
            args.DefineEquipEvent(10, "Отсутствует теплоноситель в канале расхода 2");
            args.DefineEquipEvent(11, "Отсутствует теплоноситель в канале расхода 3");
            args.DefineEquipEvent(12, "Ошибка возбуждения канала 1");
            args.DefineEquipEvent(13, "Ошибка возбуждения канала 2");
            args.DefineEquipEvent(15, "Выключение питания ").DefineMeaning(CommonEventTypeEnum.Shutdown_Equip);
        }
    }

    #endregion
}
