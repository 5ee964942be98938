/*
 * Describes one heat-calculator device type with two heating systems. The constructor registers
 * settings parameters, measure parameters, channels, event groups and two archive tables, naming
 * each parameter with a system suffix such as "_1" or "_2". The later overrides look those
 * parameters up by name, so the constructor must run first and the names must stay in step.
 * OnProcessEquipSettingResponses copies parsed settings responses into EquipSettingsInfo, and
 * OnCheckEquipSettings then validates them. OnDefineTable maps byte positions of an archive record
 * to fields, and OnGetEquipEvents gives each status-word bit a text.
 */
using System;
using System.Collections.Generic;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data;

/// <summary>
/// Тип прибора "ВТЭ-1 П14x тип 229"
/// </summary>
public sealed class EquipTypeInfo_VTE_1_P14X_229 : EquipTypeInfo_VTE_Base
{
    #region Конструкторы
    /// <summary>
    /// Settings, parameters, channels, event groups and tables are all registered here, in that
    /// order. The event groups near the end look up MeasureParams entries that the loop creates, so
    /// they have to come after it.
    /// </summary>
    internal EquipTypeInfo_VTE_1_P14X_229(EquipTypeInfoSettings settings) : base(settings)
    {
        // Each settings parameter id defined here is matched by a case in
        // OnProcessEquipSettingResponses, which stores the value read from the device.
        DefineSettings(new EquipSettingParam(173000, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора", EquipSettingParamValueTypeEnum.String));
        // DefineSettings returns the registered parameter, so its value list can be filled in
        // place. "229" is the only list entry and the only version for which OnGetVersionGroup
        // returns 0.
        DefineSettings(new EquipSettingParam(173001, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.List)).values.Add("229", "ВТЭ-1 П14x тип 229");
        // OnCheckEquipSettings accepts this value only when it parses to a whole number from 1 to
        // 31. The same id 173049 is reused below as the ContractDay measure parameter.
        DefineSettings(new EquipSettingParam(173049, EquipSettingParamPurposeEnum.All, null, "ReportingDay", "Отчетный день", EquipSettingParamValueTypeEnum.String));
        // The codes 0 to 3 are offered as choices. When the device answers, the value is parsed
        // with Int32.Parse into Units1.
        var unitCode1 = DefineSettings(new EquipSettingParam(173039, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Тип системы отопления (1-я система)", EquipSettingParamValueTypeEnum.List));
        unitCode1.values.Add("0", "закрытая система расходомер на подаче");
        unitCode1.values.Add("1", "закрытая система расходомер на обратке");
        unitCode1.values.Add("2", "открытая обычная система");
        unitCode1.values.Add("3", "открытая тупиковая");
        // This list has the same four codes as the first system. It is stored into Units2.
        var unitCode2 = DefineSettings(new EquipSettingParam(173040, EquipSettingParamPurposeEnum.All, null, "UnitCode2", "Тип системы отопления (2-я система)", EquipSettingParamValueTypeEnum.List));
        unitCode2.values.Add("0", "закрытая система расходомер на подаче");
        unitCode2.values.Add("1", "закрытая система расходомер на обратке");
        unitCode2.values.Add("2", "открытая обычная система");
        unitCode2.values.Add("3", "открытая тупиковая");
        // Flags are combined with OR, so this device type advertises every listed scheme system
        // kind at once.
        SchemeSystemType = SchemeSystemTypeEnum.SO | SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.STV;
        // Each of these two-element arrays holds one device parameter id per system and is indexed
        // with sysIdx - 1. For example, sysIdx 2 picks paramQs[1] = 173003.
        var paramQs = new int[] { 173002, 173003 };
        // The supply and return temperature ids interleave across the two arrays: system 1 gets
        // 173004 and 173005, and system 2 gets 173006 and 173007.
        var paramTs = new int[] { 173004, 173006 };
        var paramTm = new int[] { 173005, 173007 };
        var paramTR = new int[] { 173008, 173009 };
        var paramPSubs = new int[] { 173010, 173011 };
        var paramPObs = new int[] { 173012, 173013 };
        // The three volume arrays also interleave. For example, system 1 uses 173014, 173015 and
        // 173016 for channels 1, 2 and 3.
        var paramVSubs = new int[] { 173014, 173017 };
        var paramVObs = new int[] { 173015, 173018 };
        var paramVAds = new int[] { 173016, 173019 };
        var paramErrorCodes = new int[] { 173020, 173021 };
        // The flow ids follow the same pattern: 173023, 173024 and 173025 serve channels 1, 2 and
        // 3 of system 1, and 173026 to 173028 serve system 2.
        var paramG1s = new int[] { 173023, 173026 };
        var paramG2s = new int[] { 173024, 173027 };
        var paramG3s = new int[] { 173025, 173028 };
        //Общие параметры
        //Архив
        DefineMeasureParam(new MeasureParam("Time", CommonParamEnum.DateTime));
        //Параметры настроек
        DefineMeasureParam(new MeasureParam("ContractDay", 173049, CommonParamEnum.ContractDay));
        // This device-wide status word gets id 173022 and the Binary format. It becomes the third
        // event group and the status byte at position 159 in the archive tables.
        DefineMeasureParam(new MeasureParam("DeviceErrorCode", 173022, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
        // Tnorm takes no device id here. Its values come only from the archive fields at positions
        // 5 and 43 mapped in OnDefineTable.
        DefineMeasureParam(new MeasureParam("Tnorm", CommonParamGroupEnum.TimeWork));
        // No archive field is mapped to TerrorPwr in OnDefineTable.
        DefineMeasureParam(new MeasureParam("TerrorPwr", CommonParamEnum.TimeIdlePowerLack));
        //Каналы измерений
        var mesChGrp = new MeasureChannelGroup();
        // Both systems share this single group, so channels numbered 1 to 3 are created twice,
        // once for each MeasureSystem.
        DefineMeasureChannelGroup(mesChGrp);
        //Системы измерений
        for (var sysIdx = 1; sysIdx <= 2; sysIdx++)
        {
            // Systems are numbered 1 and 2. The loop index doubles as the suffix of every
            // parameter name, keeping MeasureParams keys unique, for example "Q_1" and "Q_2".
            var mesSys = new MeasureSystem(sysIdx, string.Format("ТC{0}", sysIdx));
            DefineMeasureSystem(mesSys);
            //Параметры систем измерений
            DefineMeasureParam(new MeasureParam(mesSys, "Terror_" + sysIdx, CommonParamGroupEnum.TimeIdle));
            // The parameters without a device id are filled only from the archive table fields of
            // the same name in OnDefineTable.
            DefineMeasureParam(new MeasureParam(mesSys, "TerrorMinExp_" + sysIdx, CommonParamGroupEnum.TimeGLessGmin));
            DefineMeasureParam(new MeasureParam(mesSys, "TerrorMaxExp_" + sysIdx, CommonParamGroupEnum.TimeGMoreGmax));
            DefineMeasureParam(new MeasureParam(mesSys, "TerrorDeltaT_" + sysIdx, CommonParamGroupEnum.TimeDeltaTMoreDifferenceTemperatures));
            DefineMeasureParam(new MeasureParam(mesSys, "TerrorRev_" + sysIdx, CommonParamGroupEnum.TimeReverseMoreDirect));
            // Only heat Q and the status word get a device id at system level. For sysIdx 1 these
            // ids are 173002 and 173020.
            DefineMeasureParam(new MeasureParam(mesSys, "Q_" + sysIdx, paramQs[sysIdx - 1], CommonParamGroupEnum.ThermalEnergyConsumed));
            DefineMeasureParam(new MeasureParam(mesSys, "QMinExp_" + sysIdx, CommonParamGroupEnum.ThermalEnergyAtGLessGmin));
            DefineMeasureParam(new MeasureParam(mesSys, "QMaxExp_" + sysIdx, CommonParamGroupEnum.ThermalEnergyAtGMoreGmax));
            DefineMeasureParam(new MeasureParam(mesSys, "QDeltaT_" + sysIdx, CommonParamGroupEnum.ThermalEnergyAtDeltaTMoreDifferenceTemperatures));
            // The per-system status word uses the Binary format. Its name "ErrorCode_" plus the
            // index is what the event groups and OnGetEquipEvents look up.
            DefineMeasureParam(new MeasureParam(mesSys, "ErrorCode_" + sysIdx, paramErrorCodes[sysIdx - 1], true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            //Каналы, приписанные системам измерений
            {
                // Channel 1 carries the first flow, volume, supply temperature and supply pressure
                // of the current system.
                var mesCh1 = new MeasureChannel(mesChGrp, 1, "Канал 1", mesSys, SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.Refill, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV);
                DefineMeasureChannel(mesCh1);
                //Параметры каналов, приписанных системам измерений
                DefineMeasureParam(new MeasureParam(mesCh1, "Gv1_" + sysIdx, paramG1s[sysIdx - 1], CommonParamEnum.ExpenseVolume));
                // In the archive tables, V1_1 and V1_2 are mapped at positions 19/53 and 31/65 as
                // delta and total.
                DefineMeasureParam(new MeasureParam(mesCh1, "V1_" + sysIdx, paramVSubs[sysIdx - 1], CommonParamEnum.Volume));
                DefineMeasureParam(new MeasureParam(mesCh1, "tпод_" + sysIdx, paramTs[sysIdx - 1], CommonParamEnum.Temperature));
                DefineMeasureParam(new MeasureParam(mesCh1, "Pпод_" + sysIdx, paramPSubs[sysIdx - 1], CommonParamEnum.Pressure));

                // Channel 2 carries the second flow, volume, return temperature and return
                // pressure.
                var mesCh2 = new MeasureChannel(mesChGrp, 2, "Канал 2", mesSys, SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.Refill, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV);
                DefineMeasureChannel(mesCh2);
                //Параметры каналов, приписанных системам измерений
                DefineMeasureParam(new MeasureParam(mesCh2, "Gv2_" + sysIdx, paramG2s[sysIdx - 1], CommonParamEnum.ExpenseVolume));
                // The return volume ids are 173015 for system 1 and 173018 for system 2.
                DefineMeasureParam(new MeasureParam(mesCh2, "V2_" + sysIdx, paramVObs[sysIdx - 1], CommonParamEnum.Volume));
                DefineMeasureParam(new MeasureParam(mesCh2, "tобр_" + sysIdx, paramTm[sysIdx - 1], CommonParamEnum.Temperature));
                DefineMeasureParam(new MeasureParam(mesCh2, "Pобр_" + sysIdx, paramPObs[sysIdx - 1], CommonParamEnum.Pressure));

                // Channel 3 has flow, volume and the extra temperature tдоп, but no pressure
                // parameter.
                var mesCh3 = new MeasureChannel(mesChGrp, 3, "Канал 3", mesSys, SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.Refill, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV);
                DefineMeasureChannel(mesCh3);
                //Параметры каналов, приписанных системам измерений
                DefineMeasureParam(new MeasureParam(mesCh3, "Gv3_" + sysIdx, paramG3s[sysIdx - 1], CommonParamEnum.ExpenseVolume));
                // The volume ids for the third channel are 173016 and 173019.
                DefineMeasureParam(new MeasureParam(mesCh3, "V3_" + sysIdx, paramVAds[sysIdx - 1], CommonParamEnum.Volume));
                DefineMeasureParam(new MeasureParam(mesCh3, "tдоп_" + sysIdx, paramTR[sysIdx - 1], CommonParamEnum.Temperature));
            }
        }
        //События прибора

        DefineEquipEventGroup(MeasureParams["ErrorCode_1"], new EquipEventGroup("ErrorCode_1", BitNumberStyleEnum.BitNumber));
        // The group names repeat the parameter names they attach to. OnGetEquipEvents and
        // DefineEventPair in OnDefineTable rely on these exact strings.
        DefineEquipEventGroup(MeasureParams["ErrorCode_2"], new EquipEventGroup("ErrorCode_2", BitNumberStyleEnum.BitNumber));
        DefineEquipEventGroup(MeasureParams["DeviceErrorCode"], new EquipEventGroup("DeviceErrorCode", BitNumberStyleEnum.BitNumber));

        //Таблицы
        DefineTable(new TableInfo(173029, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 960, 0));
        // The hourly table 173029 and the daily table 173030 share one field layout, which
        // OnDefineTable selects by these ParamIds.
        DefineTable(new TableInfo(173030, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 62, 0));
    }
    #endregion

    #region Переопределение методов класса для внутреннего использования
    /// <summary>
    /// Each response is parsed with ResponseData.Parse, and only Values[0] is used. Responses whose
    /// ParamId has no case below are skipped.
    /// </summary>
    protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
    {
        foreach (RequestDef request in responses)
        {
            var response = ResponseData.Parse(request);
            switch (request.ParamId)
            {
                // The serial number goes into TempData, while version and reporting day go through
                // the EquipSettingsInfo indexer.
                case 173000: //"Заводской номер прибора"
                    esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = response.Values[0];
                    break;
                case 173001: //"Версия прибора"
                    esProcessInfo.EquipSettingsInfo["Version"] = response.Values[0];
                    break;
                case 173049: //"Отчетный день"
                    esProcessInfo.EquipSettingsInfo["ReportingDay"] = response.Values[0];
                    break;
                case 173039: //"Тип системы отопления (1-я система)"
                    // Int32.Parse throws on a value that is not an integer. It is unlike the
                    // TryParse used for the reporting day in OnCheckEquipSettings.
                    esProcessInfo.EquipSettingsInfo.Units1 = Int32.Parse(response.Values[0]);
                    break;
                case 173040: //"Тип системы отопления (2-я система)"
                    esProcessInfo.EquipSettingsInfo.Units2 = Int32.Parse(response.Values[0]);
                    break;
            }
        }
    }

    /// <summary>
    /// Maps a version string to a group index. Only "229" yields group 0; null, blank and every
    /// other string yield -1, which OnCheckEquipSettings treats as a missing version.
    /// </summary>
    protected override int OnGetVersionGroup(string version)
    {
        if (StringHelper.IsNullOrWhiteSpace(version))
            return -1;
        if (version == "229") // "ВТЭ-1 П14x тип 229"
            return 0;
        return -1;
    }

    /// <summary>
    /// Only the two table ids registered in the constructor get fields. Any other ParamId leaves
    /// args.Fields untouched.
    /// </summary>
    internal override void OnDefineTable(DefineTableEventArgs args)
    {
        #region Поля тепловычислителя
        // This value is passed to DefineMakeDelta for the three UInt16 hour counters, and it fits
        // in UInt16, whose maximum is 65535. The float fields get ZeroValue_10_000_000 instead.
        const int smaxVol = 65534;
        int tableVersion = args.Table.ParamId;
        switch (tableVersion)
        {
            // Hourly and daily records fall through to one identical layout.
            case 173029: //Часовой
            case 173030: //Суточный
                // The record timestamp is read as UInt32 with the arguments 6 and 161, placing it
                // after the three status bytes at 157 to 159.
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(UInt32), 6, 161)));

                // The last two RealDeviceDataType arguments run as width and position, and each
                // position equals the previous one plus the previous width. For example, Tnorm at
                // 5 (width 2), Terror_1 at 7, Terror_2 at 9, Q_1 at 11 (width 4) and Q_2 at 15.
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tnorm"], "Tnorm_итог", MeasureUnitTypeEnum.Hour, TableFieldDataType.UInt16, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 5)), smaxVol);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Terror_1"], "Terror_1_итог", MeasureUnitTypeEnum.Hour, TableFieldDataType.UInt16, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 7)), smaxVol);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Terror_2"], "Terror_2_итог", MeasureUnitTypeEnum.Hour, TableFieldDataType.UInt16, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 9)), smaxVol);

                // Q_1 is bound twice: through DefineMakeDelta as "Q_1_итог" at position 11, and
                // through DefineMakeTotal as "Q_1" at position 45.
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Q_1"], "Q_1_итог", MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 11)), ZeroValue_10_000_000);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Q_2"], "Q_2_итог", MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 15)), ZeroValue_10_000_000);

                // The delta volumes run V1_1, V2_1, V3_1 and then V1_2, V2_2, V3_2, at 4-byte
                // steps from 19 to 39. The totals at 53 to 73 follow the same order.
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V1_1"], "V1_1_итог", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 19)), ZeroValue_10_000_000);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V2_1"], "V2_1_итог", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 23)), ZeroValue_10_000_000);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V3_1"], "V3_1_итог", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 27)), ZeroValue_10_000_000);

                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V1_2"], "V1_2_итог", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 31)), ZeroValue_10_000_000);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V2_2"], "V2_2_итог", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 35)), ZeroValue_10_000_000);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V3_2"], "V3_2_итог", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 39)), ZeroValue_10_000_000);

                // Tnorm is read as a total in minutes from position 43, while its "_итог" delta at
                // position 5 is declared in hours.
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tnorm"], "Tnorm", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt16, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 43)));
                // Position 45 comes right after the 2-byte Tnorm total at 43.
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Q_1"], "Q_1", MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 45)));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Q_2"], "Q_2", MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 49)));

                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V1_1"], "V1_1", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 53)));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V2_1"], "V2_1", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 57)));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V3_1"], "V3_1", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 61)));

                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V1_2"], "V1_2", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 65)));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V2_2"], "V2_2", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 69)));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V3_2"], "V3_2", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 73)));

                // Temperatures and pressures are added as plain fields, with no delta or total
                // handling. They occupy 4-byte floats from 77 to 113, with temperatures before
                // pressures.
                args.Fields.Add(new TableFieldInfo(MeasureParams["tпод_1"], "tпод_1", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 77)));
                args.Fields.Add(new TableFieldInfo(MeasureParams["tобр_1"], "tобр_1", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 81)));
                args.Fields.Add(new TableFieldInfo(MeasureParams["tпод_2"], "tпод_2", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 85)));
                args.Fields.Add(new TableFieldInfo(MeasureParams["tобр_2"], "tобр_2", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 89)));
                // The extra temperatures tдоп_1 and tдоп_2 come after both systems' supply and
                // return pairs, at 93 and 97.
                args.Fields.Add(new TableFieldInfo(MeasureParams["tдоп_1"], "tдоп_1", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 93)));
                args.Fields.Add(new TableFieldInfo(MeasureParams["tдоп_2"], "tдоп_2", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 97)));

                // Pressures exist only for channels 1 and 2, since channel 3 defines none in the
                // constructor.
                args.Fields.Add(new TableFieldInfo(MeasureParams["Pпод_1"], "Pпод_1", MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 101)));
                args.Fields.Add(new TableFieldInfo(MeasureParams["Pобр_1"], "Pобр_1", MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 105)));
                args.Fields.Add(new TableFieldInfo(MeasureParams["Pпод_2"], "Pпод_2", MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 109)));
                args.Fields.Add(new TableFieldInfo(MeasureParams["Pобр_2"], "Pобр_2", MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 113)));

                // From 117 on, per-system error times and heat values alternate by kind, pairing
                // system 1 and system 2. The 2-byte minute counters and 4-byte heat values set the
                // steps, for example 121+2=123 and then 125+4=129.
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Terror_1"], "Terror_1", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt16, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 117)));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Terror_2"], "Terror_2", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt16, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 119)));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["TerrorMinExp_1"], "TerrorMinExp_1", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt16, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 121)));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["TerrorMinExp_2"], "TerrorMinExp_2", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt16, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 123)));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["QMinExp_1"], "QMinExp_1", MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 125)));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["QMinExp_2"], "QMinExp_2", MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 129)));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["TerrorMaxExp_1"], "TerrorMaxExp_1", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt16, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 133)));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["TerrorMaxExp_2"], "TerrorMaxExp_2", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt16, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 135)));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["QMaxExp_1"], "QMaxExp_1", MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 137)));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["QMaxExp_2"], "QMaxExp_2", MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 141)));
                // The TerrorRev parameters defined in the constructor get no archive field here.
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["TerrorDeltaT_1"], "TerrorDeltaT_1", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt16, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 145)));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["TerrorDeltaT_2"], "TerrorDeltaT_2", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt16, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 147)));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["QDeltaT_1"], "QDeltaT_1", MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 149)));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["QDeltaT_2"], "QDeltaT_2", MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 153)));

                // Each status byte is paired with the event group of the same name that the
                // constructor registered. Their bits are named in OnGetEquipEvents.
                args.DefineEventPair(new TableFieldInfo(MeasureParams["ErrorCode_1"], "ErrorCode_1", TableFieldDataType.Byte, new RealDeviceDataType(typeof(Byte), 1, 157)));
                args.DefineEventPair(new TableFieldInfo(MeasureParams["ErrorCode_2"], "ErrorCode_2", TableFieldDataType.Byte, new RealDeviceDataType(typeof(Byte), 1, 158)));
                // Position 159 holds the device-wide status byte. The timestamp starts at 161.
                args.DefineEventPair(new TableFieldInfo(MeasureParams["DeviceErrorCode"], "DeviceErrorCode", TableFieldDataType.Byte, new RealDeviceDataType(typeof(Byte), 1, 159)));
                break;
        }
        #endregion
    }

    /// <summary>
    /// Problems are OR-combined into one flags value, so a reply can carry NoVersion and NoSettings
    /// together. Ok is returned only when all checks pass.
    /// </summary>
    protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
    {
        EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;
        // The check reuses OnGetVersionGroup, so any version other than "229" adds NoVersion.
        if (OnGetVersionGroup(equipSettings.Version) == -1) result |= EquipSettingsCheckResultEnum.NoVersion;
        var reportingDayValue = equipSettings["ReportingDay"];
        int reportingDay;
        // The checks short-circuit: a null or default value never reaches TryParse. "0", "32" and
        // "abc" each add NoSettings, while "15" passes.
        if (reportingDayValue.IsNullOrDefaultValue() || !int.TryParse(reportingDayValue, out reportingDay) || (reportingDay < 1 || reportingDay > 31))
            result |= EquipSettingsCheckResultEnum.NoSettings;
        // Only presence is checked here, so any non-null value for either system code is accepted.
        if (equipSettings["UnitCode1"] == null || equipSettings["UnitCode2"] == null)
            result |= EquipSettingsCheckResultEnum.NoSettings;
        return result;
    }

    /// <summary>
    /// Bit names are chosen by group name. Only the three groups registered in the constructor
    /// reach this method with a known name.
    /// </summary>
    internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
    {
        // StartsWith matches both "ErrorCode_1" and "ErrorCode_2", so both systems share these
        // eight bit texts. "DeviceErrorCode" does not start with "ErrorCode" and so skips this
        // branch.
        if (args.EquipEventGroup.Name.StartsWith("ErrorCode"))
        {
            // Bits 0 to 7 cover a whole status byte, which matches the 1-byte ErrorCode fields
            // read in OnDefineTable.
            args.DefineEquipEvent(0, "Отсутствие расхода по счетчику воды");
            args.DefineEquipEvent(1, "Температура первого или второго термопреобразователя меньше 0 или больше 150 С");
            args.DefineEquipEvent(2, "Температура первого термометра ниже, чем температура второго");
            args.DefineEquipEvent(3, "Некорректное значение тепловой энергии в открытой системе");
            args.DefineEquipEvent(4, "Расход теплоносителя выходит за предел минимального значения");
            args.DefineEquipEvent(5, "Расход теплоносителя выходит за предел максимального значения");
            args.DefineEquipEvent(6, "Разница температур ниже нормированного значения");
            args.DefineEquipEvent(7, "Обратное движение теплоносителя в обратном трубопроводе");
        }
        // An exact match is used, so only the device-wide group gets bits 0 to 4. Bits 5 to 7 of
        // that byte have no defined event.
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
