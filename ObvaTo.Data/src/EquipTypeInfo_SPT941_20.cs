/*
 * Describes one heat-meter device type for the rest of the program by registering its settings,
 * measured parameters, three measuring channels, status-word event groups and six archive tables,
 * all keyed by numeric parameter ids. The constructor builds the named parameters and channels.
 * The overrides then look them up by name through MeasureParams and MeasureChannels, so a name
 * changed in the constructor must also change in those lookups. Device replies are parsed into the
 * settings object, which OnCheckEquipSettings validates. GetTableFieldSettings reads the pressure
 * and energy unit codes to choose display units, and the remaining overrides supply archive field
 * layouts, status-bit texts, value decoders and the database parameter list.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.Linq;

namespace ObvaTo.Data;
using ObvaTo.Data.Transport;

/// <summary>
/// Тепловычислитель СПТ 941.20
/// </summary>
public sealed class EquipTypeInfo_SPT941_20 : EquipTypeInfoM4Extended
{
    /// <summary>
    /// Passes settings to the base type, then declares everything this device exposes. Definitions
    /// happen in a fixed sequence: settings, measure system, channels, event groups, tables. The
    /// event groups and the table layouts refer to parameters by name, so those parameters must be
    /// defined first.
    /// </summary>
    internal EquipTypeInfo_SPT941_20(EquipTypeInfoSettings settings) : base(settings)
    {
        // Only parameter reading and archive reading are declared as capabilities; no other flag
        // is set.
        Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;

        SetConnectionType(ConnectionTypeEnum.ASDV, ConnectionTypeCaseEnum.All);
        DataBufferSize = 1024;

        // Настроечные параметры прибора
        DefineSettings(new(72501, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;
        // Unlike Version, this setting is not marked read-only. Its reply is stored in TempData
        // rather than in the settings slot (see OnProcessEquipSettingResponses).
        DefineSettings(new(72500, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));

        // Codes 0, 1 and 2 here must stay aligned with the Units1 switch in GetTableFieldSettings
        // and with the values defined for 72511 in OnDefineEquipTypeParamInfos.
        var eUnits1 = DefineSettings(new(72511, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Единицы измерения давления", EquipSettingParamValueTypeEnum.List));
        eUnits1.values.Add("0", "кгс/см2");
        eUnits1.values.Add("1", "МПа");
        eUnits1.values.Add("2", "бар");

        // Same 0–2 coding as the pressure list. GetTableFieldSettings reads it through Units2 to
        // map ThermalEnergy fields to Gcal, GJ or MWh.
        var eUnits2 = DefineSettings(new(72512, EquipSettingParamPurposeEnum.All, null, "UnitCode2", "Единицы измерения тепла", EquipSettingParamValueTypeEnum.List));
        eUnits2.values.Add("0", "Гкал");
        eUnits2.values.Add("1", "ГДж");
        eUnits2.values.Add("2", "МВт*ч");

        // Valid scheme codes are 0 through 10 plus 20, with nothing from 11 to 19. The decoder for
        // 72510 in OnDefineEquipTypeParamInfos accepts exactly this set when it adds the "СП"
        // prefix.
        var eMode = DefineSettings(new(72510, EquipSettingParamPurposeEnum.All, null, "Mode", "Схема потребления", EquipSettingParamValueTypeEnum.List));
        eMode.values.Add("0", "СП0");
        eMode.values.Add("1", "СП1");
        eMode.values.Add("2", "СП2");
        eMode.values.Add("3", "СП3");
        eMode.values.Add("4", "СП4");
        eMode.values.Add("5", "СП5");
        eMode.values.Add("6", "СП6");
        eMode.values.Add("7", "СП7");
        eMode.values.Add("8", "СП8");
        eMode.values.Add("9", "СП9");
        eMode.values.Add("10", "СП10");
        eMode.values.Add("20", "СП20");

        // These two ids, 72727 and 72726, are reused below as the ContractTime and ContractDay
        // measure parameters. Their replies land in UnitCode3 and UnitCode4, which
        // OnCheckEquipSettings requires to be present.
        DefineSettings(new(72727, EquipSettingParamPurposeEnum.Equip, null, "UnitCode3", "Контрактный час"));
        DefineSettings(new(72726, EquipSettingParamPurposeEnum.Equip, null, "UnitCode4", "Контрактный день"));

        // Read-only checksum setting; the same id 72942 is also registered as the measure
        // parameter "КС".
        DefineSettings(new(72942, EquipSettingParamPurposeEnum.Equip, null, "CrcSettings", "Контрольный код настроечной БД")).ReadOnly = true;

        SchemeSystemType = SchemeSystemTypeEnum.SO | SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.SV | SchemeSystemTypeEnum.STV;

        // Each array holds the ids for channels 1, 2 and 3 in that order, and the channel loop
        // reads element i-1. For example, the channel 2 temperature t2 gets paramst[1] = 72870.
        var paramsM = new int[] { 72893, 72894, 72895 };
        var paramsV = new int[] { 72890, 72891, 72892 };
        var paramsGm = new int[] { 72866, 72867, 72868 };
        var paramst = new int[] { 72869, 72870, 72872 };
        var paramsP = new int[] { 72875, 72876, 72877 };
        var paramsG = new int[] { 72863, 72864, 72865 };

        // Параметры измерений
        DefineMeasureParam(new("Time", 77500, CommonParamEnum.DateTime));
        DefineMeasureParam(new("ContractTime", 72727, CommonParamEnum.ContractTime));
        DefineMeasureParam(new("ContractDay", 72726, CommonParamEnum.ContractDay));
        DefineMeasureParam(new("КС", 72942, CommonParamEnum.CrcSettings));

        // A single measure system numbered 1 holds the device-wide parameters. Every channel
        // created below is attached to it.
        var paramTV = new MeasureSystem(1, "ТВ");
        DefineMeasureSystem(paramTV);

        // Ти and Тш both go into the TimeWork group, but only Ти is marked with SetIsNoDefault.
        DefineMeasureParam(new MeasureParam(paramTV, "Ти", 72898, CommonParamGroupEnum.TimeWork).SetIsNoDefault());
        DefineMeasureParam(new(paramTV, "Тн", 72899, CommonParamGroupEnum.TimeIdle));
        DefineMeasureParam(new(paramTV, "Тш", 72900, CommonParamGroupEnum.TimeWork));

        // Two status words read in binary format. Their names "НС" and "ДС" are the keys used by
        // the event-group definitions and the table event pairs.
        DefineMeasureParam(new(paramTV, "НС", 72700, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
        DefineMeasureParam(new(paramTV, "ДС", 72699, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));

        DefineMeasureParam(new(paramTV, "Q", 72896, CommonParamGroupEnum.ThermalEnergyConsumed));
        DefineMeasureParam(new(paramTV, "Qг", 72897, CommonParamEnum.ThermalEnergyConsumedGVS));

        DefineMeasureParam(new(paramTV, "tх", 72873, CommonParamEnum.TemperatureColdWater));
        // tв carries two common-parameter tags, outside temperature and the generic Temperature.
        DefineMeasureParam(new(paramTV, "tв", 72874, CommonParamEnum.TemperatureOutside, CommonParamEnum.Temperature));

        DefineMeasureParam(new(paramTV, "P4", 72879, CommonParamEnum.Pressure));
        DefineMeasureParam(new(paramTV, "Pх", 72878, CommonParamEnum.PressureColdWater));

        // One channel group holds all three channels. Each channel allows the same list of scheme
        // channel types, from heating in/out to cold water and the STV type.
        var p941GroupChannels = new MeasureChannelGroup();
        DefineMeasureChannelGroup(p941GroupChannels);

        // Channels are numbered 1 to 3, and their parameters are named with the channel number as
        // a suffix. For example, channel 3 yields t3, P3, Gм3, G3, M3 and V3. OnDefineTable and
        // OnGetEquipEvents rely on these exact names and numbers.
        for (var i = 1; i <= 3; i++)
        {
            var paramChannel = new MeasureChannel(p941GroupChannels, i, $"Канал {i}", paramTV, SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.SO_out_rev, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.Refill, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV);
            DefineMeasureChannel(paramChannel);

            DefineMeasureParam(new(paramChannel, $"t{i}", paramst[i - 1], CommonParamEnum.Temperature));
            DefineMeasureParam(new(paramChannel, $"P{i}", paramsP[i - 1], CommonParamEnum.Pressure));
            DefineMeasureParam(new(paramChannel, $"Gм{i}", paramsGm[i - 1], CommonParamEnum.ExpenseWeight));
            DefineMeasureParam(new(paramChannel, $"G{i}", paramsG[i - 1], CommonParamEnum.ExpenseVolume));
            // Channels 1 and 2 register mass and volume under their common enums only. Channel 3
            // additionally places M3 and V3 in the WeightConsumed and VolumeConsumed groups.
            if (i <= 2)
            {
                DefineMeasureParam(new(paramChannel, $"M{i}", paramsM[i - 1], CommonParamEnum.Weight));
                DefineMeasureParam(new(paramChannel, $"V{i}", paramsV[i - 1], CommonParamEnum.Volume));
            }
            else // i == 3
            {
                DefineMeasureParam(new(paramChannel, $"M{i}", paramsM[i - 1], CommonParamGroupEnum.WeightConsumed, CommonParamEnum.Weight));
                DefineMeasureParam(new(paramChannel, $"V{i}", paramsV[i - 1], CommonParamGroupEnum.VolumeConsumed, CommonParamEnum.Volume));
            }
        }

        // Each event group is bound to its status-word parameter. OnGetEquipEvents recognises the
        // groups by the "НС" or "ДС" name prefix, so renaming a group breaks that match.
        DefineEquipEventGroup(MeasureParams["НС"], new("НС", BitNumberStyleEnum.BitNumber));
        DefineEquipEventGroup(MeasureParams["ДС"], new("ДС", BitNumberStyleEnum.BitNumber));

        // Six tables are declared by id, archive type and capacity: hourly 2000, daily 400 and
        // monthly 100 records. The first three pass true and the last three pass false.
        // OnDefineTable supplies field layouts only for 72502, 72503, 72504 and 72505.
        DefineTable(new(72502, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 2000));
        DefineTable(new(72503, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 400));
        DefineTable(new(72504, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 100));
        DefineTable(new(72505, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 400));
        DefineTable(new(72506, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 2000));
        DefineTable(new(72507, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 2000));

        // Version and serial number both use the M4Extended algorithm. Their two-element position
        // arrays differ only in the second element.
        VersionAlgorithm = EquipTypeCategoryEnum.M4Extended;
        VersionPositions = new int[] { 0xFF, 0x00 };
        SerialNumberAlgorithm = EquipTypeCategoryEnum.M4Extended;
        SerialNumberPositions = new int[] { 0xFF, 0x01 };
    }

    /// <summary>
    /// Builds the column layout of an archive table by switching on its parameter id. Fields.Add
    /// declares plain columns, DefineMakeTotal declares accumulated totals, DefineMakeDelta
    /// declares difference columns, and DefineEventPair declares status-word columns. Each
    /// parameter is found by the name given in the constructor, including the Cyrillic letters in
    /// "tх", "Gм", "Ти", "Тн", "Тш", "Qг", "НС" and "ДС".
    /// </summary>
    internal override void OnDefineTable(DefineTableEventArgs args)
    {
        switch (args.Table.ParamId)
        {
            // The hourly table 72502 and the monthly table 72504 share one layout.
            case 72502:
            case 72504:
                args.Fields.Add(new("Time", new TableFieldDataType(typeof(DateTime))));
                // Integer column for the consumption scheme code, matching the Mode setting's
                // numeric codes.
                args.Fields.Add(new("СП", TableFieldDataType.Int32)); // Схема потребления

                // The loop covers only t1 and t2 because dt sits between t2 and t3 in the column
                // order.
                for (var i = 1; i <= 2; ++i)
                    args.Fields.Add(new(MeasureParams[$"t{i}"], $"t{i}", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                // dt has no measure parameter behind it; it is declared by column name and unit
                // only.
                args.Fields.Add(new("dt", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                args.Fields.Add(new(MeasureParams["t3"], "t3", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                args.Fields.Add(new(MeasureParams["tх"], "tх", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                args.Fields.Add(new(MeasureParams["tв"], "tв", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));

                for (var i = 1; i <= 3; ++i)
                    args.Fields.Add(new(MeasureParams[$"P{i}"], $"P{i}", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                args.Fields.Add(new(MeasureParams["Pх"], "Pх", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                args.Fields.Add(new(MeasureParams["P4"], "P4", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));

                // Volumes for all three channels come first, then masses. Both are accumulated
                // totals in cubic metres and tonnes.
                for (var i = 1; i <= 3; ++i)
                    args.DefineMakeTotal(new(MeasureParams[$"V{i}"], $"V{i}", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
                for (var i = 1; i <= 3; ++i)
                    args.DefineMakeTotal(new(MeasureParams[$"M{i}"], $"M{i}", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));

                // Heat columns use the ThermalEnergy unit group, so their unit follows the
                // device's energy unit code through GetTableFieldSettings.
                args.DefineMakeTotal(new(MeasureParams["Q"], "Q", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
                args.DefineMakeTotal(new(MeasureParams["Qг"], "Qг", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));

                args.DefineMakeTotal(new(MeasureParams["Ти"], "Ти", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                args.DefineMakeTotal(new(MeasureParams["Тн"], "Тн", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                args.DefineMakeTotal(new(MeasureParams["Тш"], "Тш", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                // Sixteen hour totals named СТ1 to СТ16 are declared without a measure parameter.
                for (var i = 1; i <= 16; ++i)
                    args.DefineMakeTotal(new($"СТ{i}", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));

                // ДС is declared before НС here and in every other layout of this method.
                args.DefineEventPair(new(MeasureParams["ДС"], "ДС", TableFieldDataType.Int64));
                args.DefineEventPair(new(MeasureParams["НС"], "НС", TableFieldDataType.Int64));

                break;
            // The daily table has two blocks. The first repeats the hourly/monthly layout. The
            // second adds columns suffixed "_к" with flows, instantaneous values and deltas
            // instead of totals.
            case 72503:
                args.Fields.Add(new("Time", new TableFieldDataType(typeof(DateTime))));
                args.Fields.Add(new("СП", TableFieldDataType.Int32)); // Схема потребления

                for (var i = 1; i <= 2; ++i)
                    args.Fields.Add(new(MeasureParams[$"t{i}"], $"t{i}", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                args.Fields.Add(new("dt", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                args.Fields.Add(new(MeasureParams["t3"], "t3", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                args.Fields.Add(new(MeasureParams["tх"], "tх", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                args.Fields.Add(new(MeasureParams["tв"], "tв", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));

                for (var i = 1; i <= 3; ++i)
                    args.Fields.Add(new(MeasureParams[$"P{i}"], $"P{i}", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                args.Fields.Add(new(MeasureParams["Pх"], "Pх", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                args.Fields.Add(new(MeasureParams["P4"], "P4", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));

                for (var i = 1; i <= 3; ++i)
                    args.DefineMakeTotal(new(MeasureParams[$"V{i}"], $"V{i}", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
                for (var i = 1; i <= 3; ++i)
                    args.DefineMakeTotal(new(MeasureParams[$"M{i}"], $"M{i}", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));

                args.DefineMakeTotal(new(MeasureParams["Q"], "Q", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
                args.DefineMakeTotal(new(MeasureParams["Qг"], "Qг", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));

                args.DefineMakeTotal(new(MeasureParams["Ти"], "Ти", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                args.DefineMakeTotal(new(MeasureParams["Тн"], "Тн", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                args.DefineMakeTotal(new(MeasureParams["Тш"], "Тш", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                for (var i = 1; i <= 16; ++i)
                    args.DefineMakeTotal(new($"СТ{i}", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));

                args.DefineEventPair(new(MeasureParams["ДС"], "ДС", TableFieldDataType.Int64));
                args.DefineEventPair(new(MeasureParams["НС"], "НС", TableFieldDataType.Int64));

                // The second block's time column uses the predefined DateTime field type rather
                // than a type built from typeof(DateTime).
                args.Fields.Add(new("Time_к", TableFieldDataType.DateTime));
                args.Fields.Add(new("СП_к", TableFieldDataType.Int32)); // Схема потребления

                // Volume and mass flow rates appear only in the "_к" block of this table and in
                // table 72505, not in the hourly/monthly layout.
                for (var i = 1; i <= 3; ++i)
                    args.Fields.Add(new(MeasureParams[$"G{i}"], $"G{i}_к", MeasureUnitTypeEnum.MeterCubicHour, TableFieldDataType.Double));
                for (var i = 1; i <= 3; ++i)
                    args.Fields.Add(new(MeasureParams[$"Gм{i}"], $"Gм{i}_к", MeasureUnitTypeEnum.TonPerHour, TableFieldDataType.Double));

                for (var i = 1; i <= 2; ++i)
                    args.Fields.Add(new(MeasureParams[$"t{i}"], $"t{i}_к", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                args.Fields.Add(new("dt_к", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                args.Fields.Add(new(MeasureParams["t3"], "t3_к", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                args.Fields.Add(new(MeasureParams["tх"], "tх_к", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                // In this block the tв parameter is exposed under the column name "t4_к", not
                // "tв_к".
                args.Fields.Add(new(MeasureParams["tв"], "t4_к", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));

                for (var i = 1; i <= 3; ++i)
                    args.Fields.Add(new(MeasureParams[$"P{i}"], $"P{i}_к", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                args.Fields.Add(new(MeasureParams["Pх"], "Pх_к", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                args.Fields.Add(new(MeasureParams["P4"], "P4_к", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));

                // Every delta column in this method passes the same 9e+08 second argument.
                for (var i = 1; i <= 3; ++i)
                    args.DefineMakeDelta(new(MeasureParams[$"V{i}"], $"V{i}_к", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double), 9e+08);
                for (var i = 1; i <= 3; ++i)
                    args.DefineMakeDelta(new(MeasureParams[$"M{i}"], $"M{i}_к", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double), 9e+08);

                args.DefineMakeDelta(new(MeasureParams["Q"], "Q_к", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double), 9e+08);
                args.DefineMakeDelta(new(MeasureParams["Qг"], "Qг_к", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double), 9e+08);

                args.DefineMakeDelta(new(MeasureParams["Ти"], "Ти_к", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double), 9e+08);
                args.DefineMakeDelta(new(MeasureParams["Тн"], "Тн_к", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double), 9e+08);
                args.DefineMakeDelta(new(MeasureParams["Тш"], "Тш_к", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double), 9e+08);
                for (var i = 1; i <= 16; ++i)
                    args.DefineMakeDelta(new($"СТ{i}_к", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double), 9e+08);

                args.DefineEventPair(new(MeasureParams["ДС"], "ДС_к", TableFieldDataType.Int64));
                args.DefineEventPair(new(MeasureParams["НС"], "НС_к", TableFieldDataType.Int64));
                break;
            // Table 72505 uses the "_к" block layout of the daily table without the suffix. As
            // there, the tв parameter appears under the column name "t4".
            case 72505:
                args.Fields.Add(new("Time", new TableFieldDataType(typeof(DateTime))));
                args.Fields.Add(new("СП", TableFieldDataType.Int32)); // Схема потребления

                for (var i = 1; i <= 3; ++i)
                    args.Fields.Add(new(MeasureParams[$"G{i}"], $"G{i}", MeasureUnitTypeEnum.MeterCubicHour, TableFieldDataType.Double));
                for (var i = 1; i <= 3; ++i)
                    args.Fields.Add(new(MeasureParams[$"Gм{i}"], $"Gм{i}", MeasureUnitTypeEnum.TonPerHour, TableFieldDataType.Double));

                for (var i = 1; i <= 2; ++i)
                    args.Fields.Add(new(MeasureParams[$"t{i}"], $"t{i}", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                args.Fields.Add(new("dt", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                args.Fields.Add(new(MeasureParams["t3"], "t3", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                args.Fields.Add(new(MeasureParams["tх"], "tх", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                args.Fields.Add(new(MeasureParams["tв"], "t4", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));

                for (var i = 1; i <= 3; ++i)
                    args.Fields.Add(new(MeasureParams[$"P{i}"], $"P{i}", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                args.Fields.Add(new(MeasureParams["Pх"], "Pх", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                args.Fields.Add(new(MeasureParams["P4"], "P4", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));

                for (var i = 1; i <= 3; ++i)
                    args.DefineMakeDelta(new(MeasureParams[$"V{i}"], $"V{i}", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double), 9e+08);
                for (var i = 1; i <= 3; ++i)
                    args.DefineMakeDelta(new(MeasureParams[$"M{i}"], $"M{i}", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double), 9e+08);

                args.DefineMakeDelta(new(MeasureParams["Q"], "Q", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double), 9e+08);
                args.DefineMakeDelta(new(MeasureParams["Qг"], "Qг", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double), 9e+08);

                args.DefineMakeDelta(new(MeasureParams["Ти"], "Ти", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double), 9e+08);
                args.DefineMakeDelta(new(MeasureParams["Тн"], "Тн", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double), 9e+08);
                args.DefineMakeDelta(new(MeasureParams["Тш"], "Тш", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double), 9e+08);
                for (var i = 1; i <= 16; ++i)
                    args.DefineMakeDelta(new($"СТ{i}", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double), 9e+08);

                args.DefineEventPair(new(MeasureParams["ДС"], "ДС", TableFieldDataType.Int64));
                args.DefineEventPair(new(MeasureParams["НС"], "НС", TableFieldDataType.Int64));
                break;
            // Any other id, including the declared tables 72506 and 72507, returns here with no
            // columns added.
            default:
                return;
        }
    }

    /// <summary>
    /// Starts from Ok and ORs in NoSettings for each failed check, so one failure or several give
    /// the same result. The outcome does not depend on checkReason.
    /// </summary>
    protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
    {
        var result = EquipSettingsCheckResultEnum.Ok;

        // The five list and contract settings filled by OnProcessEquipSettingResponses must all be
        // present. A null in any one marks the settings as incomplete.
        if (equipSettings["Mode"] == null ||
            equipSettings["UnitCode1"] == null ||
            equipSettings["UnitCode2"] == null ||
            equipSettings["UnitCode3"] == null ||
            equipSettings["UnitCode4"] == null)
            result |= EquipSettingsCheckResultEnum.NoSettings;

        // Integer slot 3 must lie in 0..23 inclusive. For example, a value of 24 or -1 adds
        // NoSettings.
        if (equipSettings[3] < 0 ||
            equipSettings[3] > 23)
            result |= EquipSettingsCheckResultEnum.NoSettings;

        // Integer slot 4 must lie in 1..28 inclusive. For example, 0 or 29 adds NoSettings, while
        // 28 passes.
        if (equipSettings[4] < 1 ||
            equipSettings[4] > 28)
            result |= EquipSettingsCheckResultEnum.NoSettings;

        return result;
    }

    /// <summary>
    /// Copies the first parsed value of each reply into the settings object, choosing the target
    /// key by the reply's parameter id. Replies with ids not listed fall through the default case
    /// and are ignored.
    /// </summary>
    protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses) {
        foreach (var response in responses)
        {
            // Every reply is parsed before its id is examined, including replies that the switch
            // then ignores.
            var responseData = ResponseData.Parse(response);

            switch (response.ParamId)
            {
                case 72501:
                    esProcessInfo.EquipSettingsInfo["Version"] = responseData.Values[0];
                    break;
                case 72500:
                    // The serial number goes into TempData rather than into a named settings slot
                    // like the other replies.
                    esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = responseData.Values[0];
                    break;
                case 72510:
                    esProcessInfo.EquipSettingsInfo["Mode"] = responseData.Values[0];
                    break;
                case 72511:
                    esProcessInfo.EquipSettingsInfo["UnitCode1"] = responseData.Values[0];
                    break;
                case 72512:
                    esProcessInfo.EquipSettingsInfo["UnitCode2"] = responseData.Values[0];
                    break;
                case 72727:
                    esProcessInfo.EquipSettingsInfo["UnitCode3"] = responseData.Values[0];
                    break;
                case 72726:
                    esProcessInfo.EquipSettingsInfo["UnitCode4"] = responseData.Values[0];
                    break;
                case 72942:
                    esProcessInfo.EquipSettingsInfo["CrcSettings"] = responseData.Values[0];
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Returns a concrete unit only for fields that have Settings and whose unit group is
    /// ThermalEnergy or Pressure. For example, a Pressure field with Units1 = 1 gets MegaPascal.
    /// Every other case, including unit codes outside 0..2, breaks out of the switch and returns
    /// null.
    /// </summary>
    public override TableFieldSettings? GetTableFieldSettings(TableFieldInfo tableField, EquipSettingsInfo equipSettings)
    {
        if (tableField.Settings != null)
        {
            switch (tableField.Settings.MeasureUnitGroup.Type)
            {
                case MeasureUnitGroupTypeEnum.ThermalEnergy:
                    // Codes 0, 1 and 2 follow the order of the energy unit list defined in the
                    // constructor.
                    switch (equipSettings.Units2)
                    {
                        case 0:
                            return new(MeasureUnitTypeEnum.GigaCalorie);
                        case 1:
                            return new(MeasureUnitTypeEnum.GigaJoule);
                        case 2:
                            return new(MeasureUnitTypeEnum.MegaWattHour);
                    }
                    break;
                case MeasureUnitGroupTypeEnum.Pressure:
                    // Codes 0, 1 and 2 follow the order of the pressure unit list defined in the
                    // constructor.
                    switch (equipSettings.Units1)
                    {
                        case 0:
                            return new(MeasureUnitTypeEnum.KiloGramForceSquareCentimeter);
                        case 1:
                            return new(MeasureUnitTypeEnum.MegaPascal);
                        case 2:
                            return new(MeasureUnitTypeEnum.Bar);
                    }
                    break;
            }
        }

        return null;
    }

    internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
    {
        // Both the НС and the ДС group receive the same bit definitions. Bit numbers are positions
        // in the binary status word.
        if (args.EquipEventGroup.Name.StartsWith("НС") || args.EquipEventGroup.Name.StartsWith("ДС"))
        {
            // Channels are indexed by number for the meaning links below. The lookups with keys 1,
            // 2 and 3 depend on the three channels created in the constructor loop, and
            // ToDictionary throws if two channels share a number.
            var measureChannels = MeasureChannels.ToDictionary(it => it.Number);

            // Bits 0 to 12 describe device-level conditions. Only bits 0 and 1 are linked to a
            // common event type; the rest carry text only.
            args.DefineEquipEvent(0, "Разряд батареи (Uб < 3,2 В)")
                .DefineMeaning(CommonEventTypeEnum.LowBattery_Equip);
            args.DefineEquipEvent(1, "Отсутствие напряжения на разъеме X1 тепловычислителя")
                .DefineMeaning(CommonEventTypeEnum.ExternalPowerLack_Equip);
            args.DefineEquipEvent(2, "Изменение сигнала на дискретном входе X4");
            args.DefineEquipEvent(3, "Изменение сигнала на дискретном входе X11");
            args.DefineEquipEvent(4, "Параметр tх вне диапазона 0…176 °C");
            args.DefineEquipEvent(5, "Параметр t4 вне диапазона -50…176 °C");
            args.DefineEquipEvent(6, "Параметр Pх вне диапазона 0…1,03*ВП3");
            args.DefineEquipEvent(7, "Параметр P4 вне диапазона 0…1,03*ВП3");
            args.DefineEquipEvent(8, "Значение контролируемого параметра, определяемого КУ1 вне диапазона УН1…УВ1");
            args.DefineEquipEvent(9, "Значение контролируемого параметра, определяемого КУ2 вне диапазона УН2…УВ2");
            args.DefineEquipEvent(10, "Значение контролируемого параметра, определяемого КУ3 вне диапазона УН3…УВ3");
            args.DefineEquipEvent(11, "Значение контролируемого параметра, определяемого КУ4 вне диапазона УН4…УВ4");
            args.DefineEquipEvent(12, "Значение контролируемого параметра, определяемого КУ5 вне диапазона УН5…УВ5");

            // Bits 32 to 37 report pressure and temperature out of range. Each one is tied through
            // DefineMeaning to the channel with the matching number, for example bit 35 (t1) to
            // channel 1.
            args.DefineEquipEvent(32, "Параметр P1 вне диапазона 0…1,03*ВП1")
                .DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Pressure, measureChannels[1]);
            args.DefineEquipEvent(33, "Параметр P2 вне диапазона 0…1,03*ВП2")
                .DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Pressure, measureChannels[2]);
            args.DefineEquipEvent(34, "Параметр P3 вне диапазона 0…1,03*ВП3")
                .DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Pressure, measureChannels[3]);
            args.DefineEquipEvent(35, "Параметр t1 вне диапазона 0…176 °C")
                .DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature, measureChannels[1]);
            args.DefineEquipEvent(36, "Параметр t2 вне диапазона 0…176 °C")
                .DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature, measureChannels[2]);
            args.DefineEquipEvent(37, "Параметр t3 вне диапазона 0…176 °C")
                .DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature, measureChannels[3]);

            // Each channel has three flow bits: above the upper limit, below the lower limit, and
            // below the cutoff. Only the first two of each triple get a meaning. The same pattern
            // repeats for channels 2 and 3 at bits 41–43 and 44–46.
            args.DefineEquipEvent(38, "Расход через ВС1 выше верхнего предела диапазона измерений (G1>Gв1)")
                .DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, measureChannels[1]);
            args.DefineEquipEvent(39, "Ненулевой расход через ВС1 ниже нижнего предела диапазона измерений (0<G1<Gн1)")
                .DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, measureChannels[1]);
            args.DefineEquipEvent(40, "Ненулевой расход через ВС1 ниже значения отсечки самохода (0<G1<Gотс1)");

            args.DefineEquipEvent(41, "Расход через ВС2 выше верхнего предела диапазона измерений (G2>Gв2)")
                .DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, measureChannels[2]);
            args.DefineEquipEvent(42, "Ненулевой расход через ВС2 ниже нижнего предела диапазона измерений (0<G2<Gн2)")
                .DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, measureChannels[2]);
            args.DefineEquipEvent(43, "Ненулевой расход через ВС2 ниже значения отсечки самохода (0<G2<Gотс2)");

            args.DefineEquipEvent(44, "Расход через ВС3 выше верхнего предела диапазона измерений (G3>Gв3)")
                .DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, measureChannels[3]);
            args.DefineEquipEvent(45, "Ненулевой расход через ВС3 ниже нижнего предела диапазона измерений (0<G3<Gн3)")
                .DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, measureChannels[3]);
            args.DefineEquipEvent(46, "Ненулевой расход через ВС3 ниже значения отсечки самохода (0<G3<Gотс3)");

            // Bit 47 links channels 1 and 2 together, because it compares their hourly masses.
            // Bits 48 and 49 describe smaller differences and get no meaning.
            args.DefineEquipEvent(47, "Диагностика отрицательного значения разности часовых масс теплоносителя (М1ч–М2ч)<(–НМ)*М1ч")
                .DefineMeaning(CommonEventTypeEnum.ReverseMoreDirect_Weight, measureChannels[1], measureChannels[2]);
            args.DefineEquipEvent(48, "Значение разности часовых масс (М1ч–М2ч) находится в пределах (-НМ)*М1ч <(М1ч–М2ч)< 0");
            args.DefineEquipEvent(49, "Значение разности часовых масс (М1ч–М2ч) находится в пределах 0<(М1ч–М2ч)< НМ*М1ч");
            // Bit 50 is tied to the Q measure parameter instead of a channel.
            args.DefineEquipEvent(50, "Отрицательное значение часового количества тепловой энергии (Qч<0)")
                .DefineMeaning(CommonEventTypeEnum.Minus_ThermalEnergyConsumed, MeasureParams["Q"]);
            // No bit 52 is defined. Bits 51 and 53 are text-only.
            args.DefineEquipEvent(51, "Некорректное задание температурного графика");
            args.DefineEquipEvent(53, "Температура по обратному трубопроводу выше чем температура по заданному температурному графику");
        }
    }

    /// <summary>
    /// Registers how raw parameter values are shown as text. DefineValues maps numeric codes to
    /// labels, and DefineFunc transforms the raw string. Passing several ids to Define applies the
    /// same mapping to each of them.
    /// </summary>
    protected override void OnDefineEquipTypeParamInfos(DefineEquipTypeParamInfosEventArgs args)
    {
        // byte.Parse throws on non-numeric text or on values above 255. Codes 0–10 and 20 get the
        // "СП" prefix, and any other number is returned unchanged. For example, "5" becomes "СП5"
        // and "15" stays "15".
        args.Define(72510).DefineFunc(strValue =>
        {
            var value = byte.Parse(strValue);
            if ((value >= 0 && value <= 10) || value == 20)
                strValue = $"СП{value}";
            return strValue;
        });
        // These labels repeat the unit lists given for the UnitCode1 and UnitCode2 settings in the
        // constructor.
        args.Define(72511).DefineValues((0, "кгс/см2"), (1, "МПа"), (2, "бар"));
        args.Define(72512).DefineValues((0, "Гкал"), (1, "ГДж"), (2, "МВт*ч"));

        args.Define(72728).DefineValues("выключено", "включено");
        args.Define(72731).DefineValues((0, "100П"), (1, "Pt100"), (2, "100М (обозначение по ГОСТ 6651 – 2009)"));

        // Both sensor-use parameters share one two-state mapping.
        args.Define(72732, 72734).DefineValues((0, "датчик не используется"), (1, "датчик используется"));
        args.Define(72736).DefineValues((0, "датчик не используется"), (1, "измерение t3"), (2, "измерение температуры холодной воды tx"), (3, "измерение температуры дополнительным t4"));

        // The P1 and P2 flags use the same 0/1 coding, but each label names its own pressure and
        // limit.
        args.Define(72738).DefineValues((0, "датчик не используется (Р1=Рк1)"), (1, "датчик используется (ситуация 16 при 0>Р1>1,03ВП1)"));
        args.Define(72741).DefineValues((0, "датчик не используется (Р2=Рк2)"), (1, "датчик используется (ситуация 16 при 0>Р2>1,03ВП2)"));
        args.Define(72744).DefineValues((0, "датчик не используется (Р3=Рк3, Px=Pxк)"), (1, "измерение P3"), (2, "измерение давления холодной воды Px"), (3, "измерение сигнала дополнительного датчика P4"));

        // Decodes a two-character value: the first digit selects the device and the second the
        // baud rate. Unknown digits stay as the raw digit, and strings of any other length are
        // returned untouched. For example, "12" becomes the AT-modem text followed by "9600
        // бит/с".
        args.Define(72779).DefineFunc(strValue =>
        {
            if (strValue.Length == 2)
            {
                // Устройство
                var device = strValue.Substring(0, 1);
                switch (device)
                {
                    case "0":
                        device = "компьютер, адаптеры АПС45, АДС98, АДС99";
                        break;
                    case "1":
                        device = "АТ-модем (телефонный или GSM-модем в режиме CSD)";
                        break;
                }

                // Скорость
                var speed = strValue.Substring(1, 1);
                switch (speed)
                {
                    case "0":
                        speed = $"2400 бит/с";
                        break;
                    case "1":
                        speed = $"4800 бит/с";
                        break;
                    case "2":
                        speed = $"9600 бит/с";
                        break;
                    case "3":
                        speed = $"19200 бит/с";
                        break;
                    case "4":
                        speed = $"38400 бит/с";
                        break;
                    case "5":
                        speed = $"57600 бит/с";
                        break;
                }

                strValue = $"{device}; {speed}";
            }

            return strValue;
        });
        // Same scheme as 72779 but with three characters: device (0–3, adding the TCP server and
        // client modes), baud rate (0–6, up to 115200) and flow control (0–1). For example, "261"
        // gives TCP server, 115200 bit/s and RTS/CTS on.
        args.Define(72780).DefineFunc(strValue =>
        {
            if (strValue.Length == 3)
            {
                // Устройство
                var device = strValue.Substring(0, 1);
                switch (device)
                {
                    case "0":
                        device = "компьютер, адаптеры АПС45, АДС98, АДС99";
                        break;
                    case "1":
                        device = "АТ-модем (телефонный или GSM-модем в режиме CSD)";
                        break;
                    case "2":
                        device = "АТ-модем (режим ТСP-сервера)";
                        break;
                    case "3":
                        device = "АТ-модем (режим ТСP-клиента)";
                        break;
                }

                // Скорость
                var speed = strValue.Substring(1, 1);
                switch (speed)
                {
                    case "0":
                        speed = $"2400 бит/с";
                        break;
                    case "1":
                        speed = $"4800 бит/с";
                        break;
                    case "2":
                        speed = $"9600 бит/с";
                        break;
                    case "3":
                        speed = $"19200 бит/с";
                        break;
                    case "4":
                        speed = $"38400 бит/с";
                        break;
                    case "5":
                        speed = $"57600 бит/с";
                        break;
                    case "6":
                        speed = $"115200 бит/с";
                        break;
                }

                // Управление потоком
                var flowControl = strValue.Substring(2, 1);
                switch (flowControl)
                {
                    case "0":
                        flowControl = $"управление потоком выключено";
                        break;
                    case "1":
                        flowControl = $"управление потоком (RTS/CTS) включено";
                        break;
                }

                strValue = $"{device}; {speed}; {flowControl}";
            }

            return strValue;
        });
        // Two characters: an adapter digit (0 or 1) and the same 0–5 baud rate coding as 72779.
        // Other lengths pass through unchanged.
        args.Define(72781).DefineFunc(strValue =>
        {
            if (strValue.Length == 2)
            {
                // Адаптер
                var adapter = strValue.Substring(0, 1);
                switch (adapter)
                {
                    case "0":
                        adapter = "адаптеры АПС70, АПС71";
                        break;
                    case "1":
                        adapter = "зарезервировано";
                        break;
                }

                // Скорость
                var speed = strValue.Substring(1, 1);
                switch (speed)
                {
                    case "0":
                        speed = $"2400 бит/с";
                        break;
                    case "1":
                        speed = $"4800 бит/с";
                        break;
                    case "2":
                        speed = $"9600 бит/с";
                        break;
                    case "3":
                        speed = $"19200 бит/с";
                        break;
                    case "4":
                        speed = $"38400 бит/с";
                        break;
                    case "5":
                        speed = $"57600 бит/с";
                        break;
                }

                strValue = $"{adapter}; {speed}";
            }

            return strValue;
        });

        // The first contact of X4 has five modes, 0–4, including the two discrete-output modes.
        // The second contact, 72784, has only the first three.
        args.Define(72782).DefineValues(
            (0, "контроль на входе отключен"),
            (1, "активизация ДС02 при наличии сигнала"),
            (2, "активизация ДС02 при отсутствии сигнала"),
            (3, "дискретный выход, состояние определяется совокупностью активных событий и параметром АКД1"),
            (4, "дискретный выход, нормальное состояние - замкнтуо, размыкается при событии из АКД1"));
        args.Define(72784).DefineValues(
            (0, "контроль на входе отключен"),
            (1, "активизация ДС03 при наличии сигнала"),
            (2, "активизация ДС03 при отсутствии сигнала"));

        args.Define(72802).DefineValues((0, "контроль отключен"), (1, "контроль t2 в зависимости от t1"));
        // The five parameter ids share one code table of 18 values, 0–17, naming the quantity each
        // control check watches.
        args.Define(72813, 72816, 72819, 72822, 72825).DefineValues(
            (0, "контроль выключен"),
            (1, "контроль G1"),
            (2, "контроль G2"),
            (3, "контроль G3"),
            (4, "контроль Gм1"),
            (5, "контроль Gм2"),
            (6, "контроль Gм3"),
            (7, "контроль t1"),
            (8, "контроль t2"),
            (9, "контроль dt"),
            (10, "контроль t3"),
            (11, "контроль tх"),
            (12, "контроль t4"),
            (13, "контроль P1"),
            (14, "контроль P2"),
            (15, "контроль P3"),
            (16, "контроль Px"),
            (17, "контроль P4"));
        args.Define(72828, 72829).DefineValues("выключено", "включено");

        // Maps 0 to open and 1 to closed for both contact ids. Other numbers are returned as
        // given, and non-numeric text makes byte.Parse throw.
        args.Define(72931, 72933).DefineFunc(strValue =>
        {
            switch (byte.Parse(strValue))
            {
                case 0: strValue = "разомкнуто"; break;
                case 1: strValue = "замкнуто"; break;
            }
            return strValue;
        });
        // Maps 0 and 1 to absent and present for all three ids, with the same pass-through and
        // parse behaviour as above.
        args.Define(72932, 72937, 72941).DefineFunc(strValue =>
        {
            switch (byte.Parse(strValue))
            {
                case 0: strValue = "нет"; break;
                case 1: strValue = "есть"; break;
            }
            return strValue;
        });
    }

    /// <summary>
    /// Lists the device parameters for the equipment database, each registered with an empty first
    /// argument. The scheme, unit and contract ids repeat ids already defined as settings in the
    /// constructor.
    /// </summary>
    protected override void OnDefineEquipDatabaseParams(DefineEquipDatabaseParamsEventArgs args)
    {
        args.Define(string.Empty, 72510); 	// Схема потребления
        args.Define(string.Empty, 72511); 	// Единицы измерений параметров давления
        args.Define(string.Empty, 72512); 	// Единицы измерений параметров энергии
        args.Define(string.Empty, 72723); 	// Заменять часовые архивы новыми при смене на архивы суточные
        args.Define(string.Empty, 72724); 	// Заменять суточные архивы новыми при смене на архивы месячные
        args.Define(string.Empty, 72726); 	// Контрактный день
        args.Define(string.Empty, 72727); 	// Контрактный час
        args.Define(string.Empty, 72728); 	// Поддержание времени 1
        args.Define(string.Empty, 72729); 	// Поддержание времени 2
        args.Define(string.Empty, 72730); 	// Тип датчика температуры t3
        args.Define(string.Empty, 72731); 	// Тип датчика температуры tх
        args.Define(string.Empty, 72732);
        args.Define(string.Empty, 72733); 	// Датчик температуры t3 изменены
        args.Define(string.Empty, 72734);
        args.Define(string.Empty, 72735); 	// Датчик температуры t2 изменены
        args.Define(string.Empty, 72736); 	// Использование дополнительного датчика температуры
        args.Define(string.Empty, 72737); 	// Использование сигнала от дискретного входа
        args.Define(string.Empty, 72738); 	// Сигнал о датчике P1
        args.Define(string.Empty, 72739); 	// Сигнал о датчике P3
        args.Define(string.Empty, 72740); 	// Сигнал о датчике P2
        args.Define(string.Empty, 72741); 	// Сигнал о датчике P2
        args.Define(string.Empty, 72742); 	// Датчика давления P1
        args.Define(string.Empty, 72743); 	// Датчика давления P3
        args.Define(string.Empty, 72744); 	// Датчик давления P3
        args.Define(string.Empty, 72745); 	// Датчик давления Px
        args.Define(string.Empty, 72746); 	// Старший байт кода выставлен
        args.Define(string.Empty, 72747); 	// Младший байт кода P1
        args.Define(string.Empty, 72748); 	// Старший байт кода P1
        args.Define(string.Empty, 72749); 	// Младший байт ВП P1
        args.Define(string.Empty, 72750); 	// Старший байт ВП P1
        args.Define(string.Empty, 72751); 	// Младший байт НП3
        args.Define(string.Empty, 72752); 	// Старший байт НП3
        args.Define(string.Empty, 72753); 	// Младший байт кода P2
        args.Define(string.Empty, 72754); 	// Старший байт кода P2
        args.Define(string.Empty, 72755); 	// Младший байт ВП P2
        args.Define(string.Empty, 72756); 	// Старший байт ВП P2
        args.Define(string.Empty, 72757); 	// Младший байт НП P2
        args.Define(string.Empty, 72758); 	// Старший байт НП P2
        args.Define(string.Empty, 72759); 	// Младший байт кода P3
        args.Define(string.Empty, 72760); 	// Старший байт кода P3
        args.Define(string.Empty, 72761); 	// Младший байт ВП P3
        args.Define(string.Empty, 72762); 	// Старший байт ВП P3
        args.Define(string.Empty, 72763); 	// Младший байт НП P3
        args.Define(string.Empty, 72764); 	// Старший байт НП P3
        args.Define(string.Empty, 72765); 	// Младший байт кода Px
        args.Define(string.Empty, 72766); 	// Старший байт кода Px
        args.Define(string.Empty, 72767); 	// Младший байт ВП Px
        args.Define(string.Empty, 72768); 	// Старший байт ВП Px
        args.Define(string.Empty, 72769); 	// Младший байт НП Px
        args.Define(string.Empty, 72770); 	// Старший байт НП Px
        args.Define(string.Empty, 72771); 	// Младший байт кода P4
        args.Define(string.Empty, 72772); 	// Старший байт кода P4
        args.Define(string.Empty, 72773); 	// Младший байт ВП P4
        args.Define(string.Empty, 72774); 	// Старший байт ВП P4
        args.Define(string.Empty, 72775); 	// Младший байт НП P4
        args.Define(string.Empty, 72776); 	// Старший байт НП P4
        args.Define(string.Empty, 72777); 	// Режим модемных соединений
        args.Define(string.Empty, 72778); 	// Время ожидания ответа через разъем X4, в секундах
        args.Define(string.Empty, 72779); 	// Параметры связи для разъема X5
        args.Define(string.Empty, 72780); 	// Параметры канала связи для разъема X6
        args.Define(string.Empty, 72781); 	// Параметры связи для разъема X9 тепловычислителя
        args.Define(string.Empty, 72782); 	// Режим работы контакта 2 разъема X4
        args.Define(string.Empty, 72783); 	// Регистрация срабатывания контакта 2 разъема X4
        args.Define(string.Empty, 72784); 	// Режим контроля контакта 3 разъема X4
        args.Define(string.Empty, 72785); 	// Регистрация срабатывания контроля контакта 3 разъема X4
        args.Define(string.Empty, 72786); 	// Коэффициент A1
        args.Define(string.Empty, 72787); 	// Коэффициент A2
        args.Define(string.Empty, 72788); 	// Коэффициент A3
        args.Define(string.Empty, 72789); 	// Коэффициент A4
        args.Define(string.Empty, 72790); 	// Коэффициент B4
        args.Define(string.Empty, 72791); 	// Коэффициент C4
        args.Define(string.Empty, 72792); 	// Коэффициент D4
        args.Define(string.Empty, 72793); 	// Коэффициент F4
        args.Define(string.Empty, 72794); 	// Коэффициент M4
        args.Define(string.Empty, 72795); 	// Тип измерительного преобразователя ВС(1)
        args.Define(string.Empty, 72796); 	// Тип измерительного преобразователя ВС(2) трубопровода 2
        args.Define(string.Empty, 72797); 	// Тип измерительного преобразователя ВС(3)
        args.Define(string.Empty, 72798); 	// Сигнал о преобразователе ВС(1)
        args.Define(string.Empty, 72799); 	// Сигнал о преобразователе ВС(2)
        args.Define(string.Empty, 72800); 	// Сигнал о преобразователе ВС(3)
        args.Define(string.Empty, 72801); 	// Условие перехода на резервный датчик температуры t1
        args.Define(string.Empty, 72802); 	// Условие перехода на резервный датчик температуры t2
        args.Define(string.Empty, 72803); 	// Верхняя граница расхода для ВС1
        args.Define(string.Empty, 72804); 	// Нижняя граница расхода для ВС1
        args.Define(string.Empty, 72805); 	// Отсечка при малых расходах через ВС1
        args.Define(string.Empty, 72806); 	// Верхняя граница расхода для ВС2
        args.Define(string.Empty, 72807); 	// Нижняя граница расхода для ВС2
        args.Define(string.Empty, 72808); 	// Отсечка при малых расходах через ВС2
        args.Define(string.Empty, 72809); 	// Верхняя граница расхода для ВС3
        args.Define(string.Empty, 72810); 	// Нижняя граница расхода для ВС3
        args.Define(string.Empty, 72811); 	// Отсечка при малых расходах через ВС3
        args.Define(string.Empty, 72812); 	// Норматив потерь в обратном трубопроводе
        args.Define(string.Empty, 72813); 	// Параметр, при выходе за границы которого срабатывает КУ1
        args.Define(string.Empty, 72814); 	// Верхний предел для КУ1
        args.Define(string.Empty, 72815); 	// Нижний предел для КУ1
        args.Define(string.Empty, 72816); 	// Параметр, при выходе за границы которого срабатывает КУ2
        args.Define(string.Empty, 72817); 	// Верхний предел для КУ2
        args.Define(string.Empty, 72818); 	// Нижний предел для КУ2
        args.Define(string.Empty, 72819); 	// Параметр, при выходе за границы которого срабатывает КУ3
        args.Define(string.Empty, 72820); 	// Верхний предел для КУ3
        args.Define(string.Empty, 72821); 	// Нижний предел для КУ3
        args.Define(string.Empty, 72822); 	// Параметр, при выходе за границы которого срабатывает КУ4
        args.Define(string.Empty, 72823); 	// Верхний предел для КУ4
        args.Define(string.Empty, 72824); 	// Нижний предел для КУ4
        args.Define(string.Empty, 72825); 	// Параметр, при выходе за границы которого срабатывает КУ5
        args.Define(string.Empty, 72826); 	// Верхний предел для КУ5
        args.Define(string.Empty, 72827); 	// Нижний предел для КУ5
        args.Define(string.Empty, 72828); 	// Регистрация включения-отключения
        args.Define(string.Empty, 72829); 	// Регистрация перезапуска
    }
}
