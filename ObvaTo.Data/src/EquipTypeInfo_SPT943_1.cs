/*
 * Describes to the framework a metering device with two heating circuits (ТВ1, ТВ2) of three
 * measuring channels each, and defines how its settings, archive columns, events and configuration
 * values are named and shown. The constructor registers everything the rest depends on: setting
 * ids, device-wide and per-circuit measured parameters built from paired id arrays, one shared
 * channel group, status-word event groups and six time-keyed tables. The overrides then look those
 * registrations up by name, so OnDefineTable and OnGetEquipEvents work only while the names built
 * in the constructor, such as "Q_Тв1" or "НС_Тв2", stay in step. OnProcessEquipSettingResponses
 * turns setting responses into named settings, which OnCheckEquipSettings validates and
 * GetTableFieldSettings reads through Units1 to choose energy and pressure units. The two
 * remaining overrides only attach value text and short labels to configuration ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    /// <summary>
    /// Sealed, with an internal constructor, so instances can only be created from inside this
    /// assembly; everything type-specific is set up in that constructor and in the overrides below
    /// it.
    /// </summary>
    public sealed class EquipTypeInfo_SPT943_1 : EquipTypeInfoM4Extended
    {
        /// <summary>
        /// Registration order matters here: a measured parameter must be defined before
        /// MeasureParams is indexed by its name, and both circuits must exist before the
        /// per-circuit event groups are looked up. The base constructor runs first, with the same
        /// settings object.
        /// </summary>
        internal EquipTypeInfo_SPT943_1(EquipTypeInfoSettings settings)
            : base(settings)
        {
            // The two capability flags are combined with |, so the property holds both at once;
            // another capability is added by OR-ing one more flag.
            Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;

            SetConnectionType(ConnectionTypeEnum.ASDV, ConnectionTypeCaseEnum.All);

            DataBufferSize = 720;

            // DefineSettings returns the registered EquipSettingParam, which is why ReadOnly can
            // be set on the result in the same statement, and why the list settings below can be
            // filled through the returned object's values.
            DefineSettings(new EquipSettingParam(73001, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;
            // No value type argument is passed here, unlike Version, so the constructor overload's
            // default applies. The response handler stores id 73000 under
            // TempData["SerialNumber"], so this key is never written there.
            DefineSettings(new EquipSettingParam(73000, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));
            // The list keys are the strings "0" to "2". OnProcessEquipSettingResponses stores the
            // raw response text for 73012, so a stored value matches an entry only when the device
            // returns exactly one of these strings. The same three texts are given again for id
            // 73012 in OnDefineEquipTypeParamInfos, so a change in one place needs the other.
            var enumUnitCode1 = DefineSettings(new EquipSettingParam(73012, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Единицы измерения тепла и давления", EquipSettingParamValueTypeEnum.List));
            enumUnitCode1.values.Add("0", "Гкал, кгс/см2");
            enumUnitCode1.values.Add("1", "ГДж, МПа");
            enumUnitCode1.values.Add("2", "МВт*ч, бар");
            // Keys "0" to "10" become "СП0" to "СП10", and "11" is the disconnected entry. These
            // texts are the same ones the DefineFunc for 73010 and 73011 produces, so the list and
            // the formatter must be changed together.
            var enumMode1 = DefineSettings(new EquipSettingParam(73010, EquipSettingParamPurposeEnum.All, null, "Mode1", "Схема потребления ТВ1", EquipSettingParamValueTypeEnum.List));
            enumMode1.values.Add("0", "СП0");
            enumMode1.values.Add("1", "СП1");
            enumMode1.values.Add("2", "СП2");
            enumMode1.values.Add("3", "СП3");
            enumMode1.values.Add("4", "СП4");
            enumMode1.values.Add("5", "СП5");
            enumMode1.values.Add("6", "СП6");
            enumMode1.values.Add("7", "СП7");
            enumMode1.values.Add("8", "СП8");
            enumMode1.values.Add("9", "СП9");
            enumMode1.values.Add("10", "СП10");
            enumMode1.values.Add("11", "Ввод отключен");
            // Mode2 is an exact copy of the Mode1 list for the second circuit, filled from
            // response 73011 with the same clamp to "11".
            var enumMode2 = DefineSettings(new EquipSettingParam(73011, EquipSettingParamPurposeEnum.All, null, "Mode2", "Схема потребления ТВ2", EquipSettingParamValueTypeEnum.List));
            enumMode2.values.Add("0", "СП0");
            enumMode2.values.Add("1", "СП1");
            enumMode2.values.Add("2", "СП2");
            enumMode2.values.Add("3", "СП3");
            enumMode2.values.Add("4", "СП4");
            enumMode2.values.Add("5", "СП5");
            enumMode2.values.Add("6", "СП6");
            enumMode2.values.Add("7", "СП7");
            enumMode2.values.Add("8", "СП8");
            enumMode2.values.Add("9", "СП9");
            enumMode2.values.Add("10", "СП10");
            enumMode2.values.Add("11", "Ввод отключен");
            // UnitCode2 and UnitCode3 use purpose Equip instead of All. Their ids 73023 and 73022
            // carry the labels ЧР and СР in OnDefineEquipDatabaseParams, and OnCheckEquipSettings
            // requires both to be present.
            DefineSettings(new EquipSettingParam(73023, EquipSettingParamPurposeEnum.Equip, null, "UnitCode2", "Контрактный час"));
            DefineSettings(new EquipSettingParam(73022, EquipSettingParamPurposeEnum.Equip, null, "UnitCode3", "Контрактный день"));
            // Read-only like Version. Response 73230 fills it, and the same id is also the
            // measured parameter "КС" below.
            DefineSettings(new EquipSettingParam(73230, EquipSettingParamPurposeEnum.Equip, null, "CrcSettings", "Контрольный код настроечной БД")).ReadOnly = true;

            // Six system-type flags are OR-ed together into one value.
            SchemeSystemType = SchemeSystemTypeEnum.SO | SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.SV | SchemeSystemTypeEnum.STV;
            // Each of these arrays holds one id per circuit: element 0 for ТВ1 and element 1 for
            // ТВ2, read as [iTV - 1] in the loop below. For example Params_Q gives 73173 for Q_Тв1
            // and 73174 for Q_Тв2. A third circuit would need a third element in every array as
            // well as a larger loop bound.
            var Params_Time = new int[] { 73177, 73178 };
            var Params_ContractTime = new int[] { 73189, 73190 };
            var Params_ContractDate = new int[] { 73191, 73192 };
            var Params_TimeGLessGmin = new int[] { 73179, 73180 };
            var Params_TimeGMoreGmax = new int[] { 73181, 73182 };
            var Params_TimeDeltaTMoreDifferenceTemperatures = new int[] { 73183, 73184 };
            var Params_TimeExternalPowerLack = new int[] { 73185, 73186 };
            var Params_TimeIdleFailure = new int[] { 73187, 73188 };
            var Params_StatusWord1 = new int[] { 73154, 73155 };
            var Params_StatusWord2 = new int[] { 73156, 73157 };
            var Params_tx = new int[] { 73150, 73151 };
            var Params_tв = new int[] { 73152, 73153 };
            var Params_Q = new int[] { 73173, 73174 };
            var Params_Qg = new int[] { 73175, 73176 };
            // Jagged arrays: the outer index is the circuit and the inner index the channel. For
            // example Params_M[1][2] is 73172, the id that becomes M3_Тв2 when iTV is 2 and
            // iChannel is 3.
            var Params_M = new int[][] { new int[] { 73167, 73169, 73171 }, new int[] { 73168, 73170, 73172 } };
            var Params_V = new int[][] { new int[] { 73161, 73163, 73165 }, new int[] { 73162, 73164, 73166 } };
            // For example t3_Тв1 reads Params_t[0][2], which is 73148.
            var Params_t = new int[][] { new int[] { 73142, 73144, 73148 }, new int[] { 73143, 73145, 73149 } };
            var Params_P = new int[][] { new int[] { 73138, 73140 }, new int[] { 73139, 73141 } };
            var Params_G = new int[][] { new int[] { 73132, 73134, 73136 }, new int[] { 73133, 73135, 73137 } };

            // Device-wide parameters are registered with no MeasureSystem argument; the
            // per-circuit ones below get the system ms, and the per-channel ones the channel mc.
            DefineMeasureParam(new MeasureParam("Time", 77501, CommonParamEnum.DateTime));
            // 73023 and 73022 are also the setting ids behind UnitCode2 and UnitCode3 above, and
            // 73230 is the id behind CrcSettings. The same device values are exposed both as
            // settings and as measured parameters.
            DefineMeasureParam(new MeasureParam("ContractTime", 73023, CommonParamEnum.ContractTime));
            DefineMeasureParam(new MeasureParam("ContractDay", 73022, CommonParamEnum.ContractDay));
            DefineMeasureParam(new MeasureParam("КС", 73230, CommonParamEnum.CrcSettings));
            // tх and tв also exist per circuit as tх_ТвN and tв_ТвN, with ids 73150 to 73153; the
            // archive tables only use the per-circuit ones.
            DefineMeasureParam(new MeasureParam("tх", 73015, CommonParamEnum.TemperatureColdWater));
            DefineMeasureParam(new MeasureParam("tв", 73016, CommonParamEnum.TemperatureOutside));
            // The true argument and the Binary format are the same for all six status words. The
            // interpolated key $"НС" is just "НС", and the lookup on the next line works only
            // because this parameter has already been defined.
            DefineMeasureParam(new MeasureParam("НС", 73017, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            // The device-wide status words get event groups named exactly "НС" and "ДС".
            // OnGetEquipEvents treats these names as having no circuit.
            DefineEquipEventGroup(MeasureParams[$"НС"], new EquipEventGroup("НС", BitNumberStyleEnum.BitNumber));
            // Same pattern as НС: define the parameter first, then register an event group under
            // the same name that refers to it.
            DefineMeasureParam(new MeasureParam("ДС", 73018, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            DefineEquipEventGroup(MeasureParams[$"ДС"], new EquipEventGroup("ДС", BitNumberStyleEnum.BitNumber));

            // One group is created and registered before the loops, because every MeasureChannel
            // below is built with it.
            MeasureChannelGroup cg = new MeasureChannelGroup();
            DefineMeasureChannelGroup(cg);

            // Circuits are numbered 1 and 2, and channels 1 to 3. Each Params_* array is indexed
            // with [iTV - 1][iChannel - 1], so every row must keep one id per channel, in channel
            // order.
            for (int iTV = 1; iTV <= 2; iTV++)
            {
                // ms is declared outside the call so that the assignment inside
                // DefineMeasureSystem(...) keeps a reference for the parameters and channels that
                // follow. The number iTV given here is the value OnGetEquipEvents matches after
                // parsing "_ТвN" from a group name.
                MeasureSystem ms;
                DefineMeasureSystem(ms = new MeasureSystem(iTV, $"ТВ{iTV}"));
                // The parameter names built here ("X_ТвN") are the keys that OnDefineTable and
                // OnGetEquipEvents look up later. Renaming one means changing them all.
                DefineMeasureParam(new MeasureParam(ms, $"Ти_Тв{iTV}", Params_Time[iTV - 1], CommonParamGroupEnum.TimeWork).SetIsNoDefault());
                // Тн takes its id from Params_ContractTime and Тш from Params_ContractDate, and
                // both are archived later as hour counters next to the other time parameters.
                DefineMeasureParam(new MeasureParam(ms, $"Тн_Тв{iTV}", Params_ContractTime[iTV - 1], CommonParamGroupEnum.TimeIdle));
                DefineMeasureParam(new MeasureParam(ms, $"Тш_Тв{iTV}", Params_ContractDate[iTV - 1], CommonParamGroupEnum.TimeWork));
                DefineMeasureParam(new MeasureParam(ms, $"Тmin_Тв{iTV}", Params_TimeGLessGmin[iTV - 1], CommonParamGroupEnum.TimeGLessGmin));
                DefineMeasureParam(new MeasureParam(ms, $"Тmax_Тв{iTV}", Params_TimeGMoreGmax[iTV - 1], CommonParamGroupEnum.TimeGMoreGmax));
                DefineMeasureParam(new MeasureParam(ms, $"Тdt_Тв{iTV}", Params_TimeDeltaTMoreDifferenceTemperatures[iTV - 1], CommonParamGroupEnum.TimeDeltaTMoreDifferenceTemperatures));
                // Тэп is tagged with a CommonParamEnum value while its neighbours use
                // CommonParamGroupEnum; the MeasureParam constructor accepts either here.
                DefineMeasureParam(new MeasureParam(ms, $"Тэп_Тв{iTV}", Params_TimeExternalPowerLack[iTV - 1], CommonParamEnum.TimeExternalPowerLack));
                DefineMeasureParam(new MeasureParam(ms, $"Тф_Тв{iTV}", Params_TimeIdleFailure[iTV - 1], CommonParamGroupEnum.TimeIdleFailure));
                // Per-circuit status words use the same flag and format as the device-wide НС and
                // ДС. Their event groups are only added after both circuits exist, in the loop
                // after this one.
                DefineMeasureParam(new MeasureParam(ms, $"НС_Тв{iTV}", Params_StatusWord1[iTV - 1], true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
                DefineMeasureParam(new MeasureParam(ms, $"ДС_Тв{iTV}", Params_StatusWord2[iTV - 1], true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
                DefineMeasureParam(new MeasureParam(ms, $"tх_Тв{iTV}", Params_tx[iTV - 1], CommonParamEnum.TemperatureColdWater));
                DefineMeasureParam(new MeasureParam(ms, $"tв_Тв{iTV}", Params_tв[iTV - 1], CommonParamEnum.TemperatureOutside));
                DefineMeasureParam(new MeasureParam(ms, $"Q_Тв{iTV}", Params_Q[iTV - 1], CommonParamGroupEnum.ThermalEnergyConsumed));
                // Qг carries two CommonParamEnum tags, where the other parameters in this block
                // carry one.
                DefineMeasureParam(new MeasureParam(ms, $"Qг_Тв{iTV}", Params_Qg[iTV - 1], CommonParamEnum.ThermalEnergyConsumedGVS, CommonParamEnum.ThermalEnergyAtLeak));

                // The same channel group cg is shared by both circuits, so the channel numbers 1–3
                // repeat across the two circuits.
                for (int iChannel = 1; iChannel <= 3; iChannel++)
                {
                    MeasureChannel mc;
                    // Each channel gets number iChannel inside cg and belongs to ms. All three
                    // channels receive the same eight SchemeChannelTypeEnum values.
                    // OnGetEquipEvents keys a circuit's channels by Number, so the numbers 1 to 3
                    // given here are what channels?[1] to channels?[3] resolve to.
                    DefineMeasureChannel(mc = new MeasureChannel(cg, iChannel, $"Канал {iChannel}", ms,
                        SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.SO_out_rev,
                        SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.Refill,
                        SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV));
                    // t and G are defined for all three channels, so t3_ТвN exists for the table
                    // lookups and channel 3 exists for events 12, 17 and 18.
                    DefineMeasureParam(new MeasureParam(mc, $"t{iChannel}_Тв{iTV}", Params_t[iTV - 1][iChannel - 1], CommonParamEnum.Temperature));
                    DefineMeasureParam(new MeasureParam(mc, $"G{iChannel}_Тв{iTV}", Params_G[iTV - 1][iChannel - 1], CommonParamEnum.ExpenseVolume));
                    // Channels 1 and 2 carry pressure. Channel 3 has no P parameter, and its M and
                    // V are also tagged as consumed quantities. That is why the Params_P rows hold
                    // only two ids, while the rows of the other arrays hold three.
                    if (iChannel <= 2)
                    {
                        // Example for iTV 2 and iChannel 1: M1_Тв2 gets 73168, P1_Тв2 gets 73139
                        // and V1_Тв2 gets 73162.
                        DefineMeasureParam(new MeasureParam(mc, $"M{iChannel}_Тв{iTV}", Params_M[iTV - 1][iChannel - 1], CommonParamEnum.Weight));
                        DefineMeasureParam(new MeasureParam(mc, $"P{iChannel}_Тв{iTV}", Params_P[iTV - 1][iChannel - 1], CommonParamEnum.Pressure));
                        DefineMeasureParam(new MeasureParam(mc, $"V{iChannel}_Тв{iTV}", Params_V[iTV - 1][iChannel - 1], CommonParamEnum.Volume));
                    }
                    else
                    {
                        // Example for iTV 1: M3_Тв1 gets 73171 and V3_Тв1 gets 73165, each tagged
                        // with a consumed group ahead of Weight or Volume.
                        DefineMeasureParam(new MeasureParam(mc, $"M{iChannel}_Тв{iTV}", Params_M[iTV - 1][iChannel - 1], CommonParamGroupEnum.WeightConsumed, CommonParamEnum.Weight));
                        DefineMeasureParam(new MeasureParam(mc, $"V{iChannel}_Тв{iTV}", Params_V[iTV - 1][iChannel - 1], CommonParamGroupEnum.VolumeConsumed, CommonParamEnum.Volume));
                    }
                }
            }

            // The per-circuit event groups are registered only after both circuits exist, because
            // MeasureParams must already contain НС_ТвN and ДС_ТвN.
            for (int itv = 1; itv <= 2; itv++)
            {
                // Each group name equals the name of its parameter. OnGetEquipEvents depends on
                // exactly this spelling, because it takes the circuit number from everything after
                // the first five characters.
                DefineEquipEventGroup(MeasureParams[$"НС_Тв{itv}"], new EquipEventGroup($"НС_Тв{itv}", BitNumberStyleEnum.BitNumber));
                DefineEquipEventGroup(MeasureParams[$"ДС_Тв{itv}"], new EquipEventGroup($"ДС_Тв{itv}", BitNumberStyleEnum.BitNumber));
            }

            // Arguments: table id, time key, a flag, archive type, capacity and 0. Tables
            // 73002–73004 set the flag to true, and tables 73005–73007 set it to false.
            DefineTable(new TableInfo(73002, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 2000, 0));
            DefineTable(new TableInfo(73003, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 400, 0));
            DefineTable(new TableInfo(73004, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 100, 0));
            DefineTable(new TableInfo(73005, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 400, 0));
            DefineTable(new TableInfo(73006, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 1024, 0));
            DefineTable(new TableInfo(73007, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 1024, 0));

            // Both algorithms are set to the same category as the base class name,
            // EquipTypeInfoM4Extended.
            VersionAlgorithm = EquipTypeCategoryEnum.M4Extended;
            // The version and the serial number are read with the same M4Extended algorithm, at
            // positions {255, 0} and {255, 1}.
            VersionPositions = new int[] { 255, 0 };

            SerialNumberAlgorithm = EquipTypeCategoryEnum.M4Extended;
            SerialNumberPositions = new int[] { 255, 1 };
        }

        /// <summary>
        /// Builds the field list of one table, chosen by args.Table.ParamId. There are three kinds
        /// of addition: unbound or instantaneous values through args.Fields.Add, counters through
        /// DefineMakeTotal or DefineMakeDelta, and status words through DefineEventPair. Time
        /// always comes first, then the whole ТВ1 block and then the whole ТВ2 block.
        /// </summary>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            // A table id with no case label leaves args.Fields untouched.
            switch (args.Table.ParamId)
            {
                // The hourly table (73002) and the monthly table (73004) share one layout. The
                // daily table (73003) has the same fields plus the "_к" set. Table 73005 has only
                // the "_к" set. Tables 73006 and 73007 get no fields here.
                case 73002:
                case 73004:
                    // "Time" is added once, before the circuit loop, so it stays ahead of every
                    // circuit field.
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

                    // Each pass makes 27 field definitions: СП, two P, two t, dt, t3, tх, tв,
                    // three V, three M, Q, Qг, eight hour counters and two status words. With Time
                    // that gives 1 + 2 × 27 = 55 definitions for tables 73002 and 73004.
                    for (int iTV = 1; iTV <= 2; iTV++)
                    {
                        // СП_ТвN, dt_ТвN and Time are not bound to a measure parameter. Every
                        // other field resolves its parameter through MeasureParams by its name, so
                        // each of those names must match one registered in the constructor, or the
                        // lookup fails.
                        args.Fields.Add(new TableFieldInfo($"СП_Тв{iTV}", TableFieldDataType.Int32));

                        // P fields get the Pressure unit group instead of a fixed unit;
                        // GetTableFieldSettings tests fields for this group.
                        foreach (var name in new string[] { "P1", "P2" })
                            args.Fields.Add(new TableFieldInfo(MeasureParams[$"{name}_Тв{iTV}"],
                                $"{name}_Тв{iTV}", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                        foreach (var name in new string[] { "t1", "t2" })
                            args.Fields.Add(new TableFieldInfo(MeasureParams[$"{name}_Тв{iTV}"],
                                $"{name}_Тв{iTV}", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                        // dt is added between t2 and t3. Field order here defines the column
                        // order.
                        args.Fields.Add(new TableFieldInfo($"dt_Тв{iTV}", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo(MeasureParams[$"t3_Тв{iTV}"],
                            $"t3_Тв{iTV}", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo(MeasureParams[$"tх_Тв{iTV}"],
                            $"tх_Тв{iTV}", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo(MeasureParams[$"tв_Тв{iTV}"],
                            $"tв_Тв{iTV}", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                        // Volume and mass counters go through DefineMakeTotal instead of
                        // Fields.Add, as do Q, Qг and all the hour counters that follow, while the
                        // instantaneous P, t, tх and tв values above use Fields.Add.
                        foreach (var name in new string[] { "V1", "V2", "V3" })
                            args.DefineMakeTotal(new TableFieldInfo(MeasureParams[$"{name}_Тв{iTV}"],
                                $"{name}_Тв{iTV}", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
                        foreach (var name in new string[] { "M1", "M2", "M3" })
                            args.DefineMakeTotal(new TableFieldInfo(MeasureParams[$"{name}_Тв{iTV}"],
                                $"{name}_Тв{iTV}", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
                        // Q and Qг get the ThermalEnergy group, the other group
                        // GetTableFieldSettings tests for.
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams[$"Q_Тв{iTV}"], $"Q_Тв{iTV}",
                            MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams[$"Qг_Тв{iTV}"], $"Qг_Тв{iTV}",
                            MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
                        // The eight hour counters come in the same order in every table: Ти, Тmin,
                        // Тmax, Тdt, Тэп, Тф, Тн, Тш.
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams[$"Ти_Тв{iTV}"], $"Ти_Тв{iTV}",
                            MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams[$"Тmin_Тв{iTV}"], $"Тmin_Тв{iTV}",
                            MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams[$"Тmax_Тв{iTV}"], $"Тmax_Тв{iTV}",
                            MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams[$"Тdt_Тв{iTV}"], $"Тdt_Тв{iTV}",
                            MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams[$"Тэп_Тв{iTV}"], $"Тэп_Тв{iTV}",
                            MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams[$"Тф_Тв{iTV}"], $"Тф_Тв{iTV}",
                            MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams[$"Тн_Тв{iTV}"], $"Тн_Тв{iTV}",
                            MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams[$"Тш_Тв{iTV}"], $"Тш_Тв{iTV}",
                            MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));

                        // The status words are stored as Int64 and bound to НС_ТвN and ДС_ТвN,
                        // whose event groups the constructor has registered under the same names.
                        args.DefineEventPair(new TableFieldInfo(MeasureParams[$"НС_Тв{iTV}"], $"НС_Тв{iTV}", TableFieldDataType.Int64));
                        args.DefineEventPair(new TableFieldInfo(MeasureParams[$"ДС_Тв{iTV}"], $"ДС_Тв{iTV}", TableFieldDataType.Int64));
                    }
                    break;

                // Table 73003 repeats the 73002/73004 block and then adds the "_к" block inside
                // the same loop pass, so the order is ТВ1 plain, ТВ1 "_к", ТВ2 plain, ТВ2 "_к".
                // That makes 54 definitions per circuit and 109 with Time.
                case 73003:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

                    for (int iTV = 1; iTV <= 2; iTV++)
                    {
                        args.Fields.Add(new TableFieldInfo($"СП_Тв{iTV}", TableFieldDataType.Int32));

                        foreach (var name in new string[] { "P1", "P2" })
                            args.Fields.Add(new TableFieldInfo(MeasureParams[$"{name}_Тв{iTV}"],
                                $"{name}_Тв{iTV}", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                        foreach (var name in new string[] { "t1", "t2" })
                            args.Fields.Add(new TableFieldInfo(MeasureParams[$"{name}_Тв{iTV}"],
                                $"{name}_Тв{iTV}", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo($"dt_Тв{iTV}",
                            MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo(MeasureParams[$"t3_Тв{iTV}"],
                            $"t3_Тв{iTV}", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo(MeasureParams[$"tх_Тв{iTV}"],
                            $"tх_Тв{iTV}", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo(MeasureParams[$"tв_Тв{iTV}"],
                            $"tв_Тв{iTV}", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                        foreach (var name in new string[] { "V1", "V2", "V3" })
                            args.DefineMakeTotal(new TableFieldInfo(MeasureParams[$"{name}_Тв{iTV}"],
                                $"{name}_Тв{iTV}", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
                        foreach (var name in new string[] { "M1", "M2", "M3" })
                            args.DefineMakeTotal(new TableFieldInfo(MeasureParams[$"{name}_Тв{iTV}"],
                                $"{name}_Тв{iTV}", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams[$"Q_Тв{iTV}"], $"Q_Тв{iTV}",
                            MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams[$"Qг_Тв{iTV}"], $"Qг_Тв{iTV}",
                            MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams[$"Ти_Тв{iTV}"], $"Ти_Тв{iTV}",
                            MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams[$"Тmin_Тв{iTV}"], $"Тmin_Тв{iTV}",
                            MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams[$"Тmax_Тв{iTV}"], $"Тmax_Тв{iTV}",
                            MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams[$"Тdt_Тв{iTV}"], $"Тdt_Тв{iTV}",
                            MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams[$"Тэп_Тв{iTV}"], $"Тэп_Тв{iTV}",
                            MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams[$"Тф_Тв{iTV}"], $"Тф_Тв{iTV}",
                            MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams[$"Тн_Тв{iTV}"], $"Тн_Тв{iTV}",
                            MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams[$"Тш_Тв{iTV}"], $"Тш_Тв{iTV}",
                            MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));

                        // The plain status-word pair comes before the "_к" block, just as in
                        // tables 73002 and 73004.
                        args.DefineEventPair(new TableFieldInfo(MeasureParams[$"НС_Тв{iTV}"], $"НС_Тв{iTV}", TableFieldDataType.Int64));
                        args.DefineEventPair(new TableFieldInfo(MeasureParams[$"ДС_Тв{iTV}"], $"ДС_Тв{iTV}", TableFieldDataType.Int64));

                        // k
                        args.Fields.Add(new TableFieldInfo($"СП_Тв{iTV}_к", TableFieldDataType.Int32));

                        // The "_к" fields bind to the same MeasureParams as the plain ones, and
                        // only the field name gets the "_к" suffix, so two columns of this table
                        // share each parameter.
                        foreach (var name in new string[] { "P1", "P2" })
                            args.Fields.Add(new TableFieldInfo(MeasureParams[$"{name}_Тв{iTV}"],
                                $"{name}_Тв{iTV}_к", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                        foreach (var name in new string[] { "t1", "t2" })
                            args.Fields.Add(new TableFieldInfo(MeasureParams[$"{name}_Тв{iTV}"],
                                $"{name}_Тв{iTV}_к", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo($"dt_Тв{iTV}_к",
                            MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo(MeasureParams[$"t3_Тв{iTV}"],
                            $"t3_Тв{iTV}_к", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo(MeasureParams[$"tх_Тв{iTV}"],
                            $"tх_Тв{iTV}_к", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo(MeasureParams[$"tв_Тв{iTV}"],
                            $"tв_Тв{iTV}_к", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                        // The daily table's "_к" columns are made into deltas. Values from the
                        // counter-type parameters are passed together with ZeroValue_100_000_000,
                        // which the DefineMakeDelta helper receives as its zero value.
                        foreach (var name in new string[] { "V1", "V2", "V3" })
                            args.DefineMakeDelta(new TableFieldInfo(MeasureParams[$"{name}_Тв{iTV}"],
                                $"{name}_Тв{iTV}_к", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double), ZeroValue_100_000_000);
                        foreach (var name in new string[] { "M1", "M2", "M3" })
                            args.DefineMakeDelta(new TableFieldInfo(MeasureParams[$"{name}_Тв{iTV}"],
                                $"{name}_Тв{iTV}_к", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double), ZeroValue_100_000_000);
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams[$"Q_Тв{iTV}"], $"Q_Тв{iTV}_к",
                            MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double), ZeroValue_100_000_000);
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams[$"Qг_Тв{iTV}"], $"Qг_Тв{iTV}_к",
                            MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double), ZeroValue_100_000_000);
                        // The hour counters are turned into deltas with the same zero value as the
                        // volume, mass and energy counters above.
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams[$"Ти_Тв{iTV}"], $"Ти_Тв{iTV}_к",
                            MeasureUnitTypeEnum.Hour, TableFieldDataType.Double), ZeroValue_100_000_000);
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams[$"Тmin_Тв{iTV}"], $"Тmin_Тв{iTV}_к",
                            MeasureUnitTypeEnum.Hour, TableFieldDataType.Double), ZeroValue_100_000_000);
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams[$"Тmax_Тв{iTV}"], $"Тmax_Тв{iTV}_к",
                            MeasureUnitTypeEnum.Hour, TableFieldDataType.Double), ZeroValue_100_000_000);
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams[$"Тdt_Тв{iTV}"], $"Тdt_Тв{iTV}_к",
                            MeasureUnitTypeEnum.Hour, TableFieldDataType.Double), ZeroValue_100_000_000);
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams[$"Тэп_Тв{iTV}"], $"Тэп_Тв{iTV}_к",
                            MeasureUnitTypeEnum.Hour, TableFieldDataType.Double), ZeroValue_100_000_000);
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams[$"Тф_Тв{iTV}"], $"Тф_Тв{iTV}_к",
                            MeasureUnitTypeEnum.Hour, TableFieldDataType.Double), ZeroValue_100_000_000);
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams[$"Тн_Тв{iTV}"], $"Тн_Тв{iTV}_к",
                            MeasureUnitTypeEnum.Hour, TableFieldDataType.Double), ZeroValue_100_000_000);
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams[$"Тш_Тв{iTV}"], $"Тш_Тв{iTV}_к",
                            MeasureUnitTypeEnum.Hour, TableFieldDataType.Double), ZeroValue_100_000_000);

                        // The "_к" status words still use DefineEventPair, not DefineMakeDelta, so
                        // only the counters change treatment between the two blocks.
                        args.DefineEventPair(new TableFieldInfo(MeasureParams[$"НС_Тв{iTV}"], $"НС_Тв{iTV}_к", TableFieldDataType.Int64));
                        args.DefineEventPair(new TableFieldInfo(MeasureParams[$"ДС_Тв{iTV}"], $"ДС_Тв{iTV}_к", TableFieldDataType.Int64));
                    }
                    break;

                // Table 73005 is Time followed, for each circuit, by the exact "_к" block of
                // 73003, with the same field names, types and delta setup: 1 + 2 × 27 = 55
                // definitions.
                case 73005:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    for (int iTV = 1; iTV <= 2; iTV++)
                    {
                        // The "_к" scheme field is unbound, just like its plain counterpart, and
                        // is added ahead of the bound fields.
                        args.Fields.Add(new TableFieldInfo($"СП_Тв{iTV}_к", TableFieldDataType.Int32));

                        foreach (var name in new string[] { "P1", "P2" })
                            args.Fields.Add(new TableFieldInfo(MeasureParams[$"{name}_Тв{iTV}"],
                                $"{name}_Тв{iTV}_к", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                        foreach (var name in new string[] { "t1", "t2" })
                            args.Fields.Add(new TableFieldInfo(MeasureParams[$"{name}_Тв{iTV}"],
                                $"{name}_Тв{iTV}_к", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo($"dt_Тв{iTV}_к",
                            MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo(MeasureParams[$"t3_Тв{iTV}"],
                            $"t3_Тв{iTV}_к", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo(MeasureParams[$"tх_Тв{iTV}"],
                            $"tх_Тв{iTV}_к", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo(MeasureParams[$"tв_Тв{iTV}"],
                            $"tв_Тв{iTV}_к", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                        // Same delta setup as the "_к" counters of 73003, with
                        // ZeroValue_100_000_000 passed for every counter.
                        foreach (var name in new string[] { "V1", "V2", "V3" })
                            args.DefineMakeDelta(new TableFieldInfo(MeasureParams[$"{name}_Тв{iTV}"],
                                $"{name}_Тв{iTV}_к", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double), ZeroValue_100_000_000);
                        foreach (var name in new string[] { "M1", "M2", "M3" })
                            args.DefineMakeDelta(new TableFieldInfo(MeasureParams[$"{name}_Тв{iTV}"],
                                $"{name}_Тв{iTV}_к", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double), ZeroValue_100_000_000);
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams[$"Q_Тв{iTV}"], $"Q_Тв{iTV}_к",
                            MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double), ZeroValue_100_000_000);
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams[$"Qг_Тв{iTV}"], $"Qг_Тв{iTV}_к",
                            MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double), ZeroValue_100_000_000);
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams[$"Ти_Тв{iTV}"], $"Ти_Тв{iTV}_к",
                            MeasureUnitTypeEnum.Hour, TableFieldDataType.Double), ZeroValue_100_000_000);
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams[$"Тmin_Тв{iTV}"], $"Тmin_Тв{iTV}_к",
                            MeasureUnitTypeEnum.Hour, TableFieldDataType.Double), ZeroValue_100_000_000);
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams[$"Тmax_Тв{iTV}"], $"Тmax_Тв{iTV}_к",
                            MeasureUnitTypeEnum.Hour, TableFieldDataType.Double), ZeroValue_100_000_000);
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams[$"Тdt_Тв{iTV}"], $"Тdt_Тв{iTV}_к",
                            MeasureUnitTypeEnum.Hour, TableFieldDataType.Double), ZeroValue_100_000_000);
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams[$"Тэп_Тв{iTV}"], $"Тэп_Тв{iTV}_к",
                            MeasureUnitTypeEnum.Hour, TableFieldDataType.Double), ZeroValue_100_000_000);
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams[$"Тф_Тв{iTV}"], $"Тф_Тв{iTV}_к",
                            MeasureUnitTypeEnum.Hour, TableFieldDataType.Double), ZeroValue_100_000_000);
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams[$"Тн_Тв{iTV}"], $"Тн_Тв{iTV}_к",
                            MeasureUnitTypeEnum.Hour, TableFieldDataType.Double), ZeroValue_100_000_000);
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams[$"Тш_Тв{iTV}"], $"Тш_Тв{iTV}_к",
                            MeasureUnitTypeEnum.Hour, TableFieldDataType.Double), ZeroValue_100_000_000);

                        // The status words close each circuit's block here too, so ТВ2 fields
                        // start right after ДС_Тв1_к.
                        args.DefineEventPair(new TableFieldInfo(MeasureParams[$"НС_Тв{iTV}"], $"НС_Тв{iTV}_к", TableFieldDataType.Int64));
                        args.DefineEventPair(new TableFieldInfo(MeasureParams[$"ДС_Тв{iTV}"], $"ДС_Тв{iTV}_к", TableFieldDataType.Int64));
                    }
                    break;
            }
        }

        /// <summary>
        /// Starts at Ok and ORs in NoSettings for each failed check. For example, a missing Mode1
        /// together with a contract day of 30 still gives a single NoSettings flag, because OR-ing
        /// the same flag twice changes nothing.
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            // The result is returned either as Ok or with NoSettings set; no other flag is ever
            // added here.
            EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;

            // Every failed check ORs the same NoSettings flag into the result, so the caller
            // cannot tell which setting was at fault.
            if (equipSettings["Mode1"] == null || equipSettings["Mode2"] == null ||
                equipSettings["UnitCode1"] == null || equipSettings["UnitCode2"] == null || equipSettings["UnitCode3"] == null)
            {
                result |= EquipSettingsCheckResultEnum.NoSettings;
            }

            // Indexes 2 and 3 are read as the contract hour and the contract day. A contract hour
            // must be 0–23, and a contract day must be 1–28, so that it exists in every month.
            // Out-of-range values are flagged as missing settings, just like absent ones.
            if (equipSettings[2] < 0 || equipSettings[2] > 23)
            {
                // Example: an hour of 24 or -1 reaches this line, while 0 and 23 pass.
                result |= EquipSettingsCheckResultEnum.NoSettings;
            }

            // Example: 0 or 29 fails, while 1 and 28 pass.
            if (equipSettings[3] < 1 || equipSettings[3] > 28)
            {
                result |= EquipSettingsCheckResultEnum.NoSettings;
            }

            return result;
        }

        /// <summary>
        /// Responses are handled in list order, so a second response for the same id overwrites the
        /// first. Each case maps an id back to the setting name registered in the constructor, so
        /// the ids here must match the ones given there.
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            foreach (RequestDef request in responses)
            {
                // Every handled case reads only Values[0]. A response whose ParamId is not listed
                // here is parsed and then ignored.
                ResponseData rd = ResponseData.Parse(request);

                // The case is chosen by the request's ParamId, not by anything inside the parsed
                // data.
                switch (request.ParamId)
                {
                    case 73001:
                        // The version text is stored as the device returned it, with no
                        // conversion.
                        esProcessInfo.EquipSettingsInfo["Version"] = rd.Values[0];
                        break;
                    case 73000:
                        // The serial number goes into TempData rather than into the settings
                        // proper, unlike the other responses.
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = rd.Values[0];
                        break;
                    case 73012:
                        // The raw text is stored; it matches an entry of the UnitCode1 list only
                        // when it is exactly "0", "1" or "2".
                        esProcessInfo.EquipSettingsInfo["UnitCode1"] = rd.Values[0];
                        break;
                    // 73023 is stored under UnitCode2 and 73022 under UnitCode3, the reverse of
                    // their numeric order, as in the constructor.
                    case 73023:
                        esProcessInfo.EquipSettingsInfo["UnitCode2"] = rd.Values[0];
                        break;
                    case 73022:
                        esProcessInfo.EquipSettingsInfo["UnitCode3"] = rd.Values[0];
                        break;
                    case 73010:
                        // The device can report scheme codes of 11 and above. They are clamped to
                        // "11" so that the stored value stays a key of the Mode1 list defined in
                        // the constructor, where 11 means the circuit is disconnected. A value
                        // that does not parse is stored unchanged.
                        if (int.TryParse(rd.Values[0], out int v1) && v1 >= 11) { rd.Values[0] = "11"; }
                        esProcessInfo.EquipSettingsInfo["Mode1"] = rd.Values[0];
                        break;
                    // Same rule as Mode1. Example: "14" becomes "11" and "3" stays "3". A parsed
                    // negative such as "-1" is below 11, so it is stored unchanged and matches no
                    // list key.
                    case 73011:
                        if (int.TryParse(rd.Values[0], out int v2) && v2 >= 11) { rd.Values[0] = "11"; }
                        esProcessInfo.EquipSettingsInfo["Mode2"] = rd.Values[0];
                        break;
                    case 73230:
                        // The CRC value is stored as received, like the version.
                        esProcessInfo.EquipSettingsInfo["CrcSettings"] = rd.Values[0];
                        break;
                }
            }
        }

        /// <summary>
        /// Example: with Units1 equal to 2, a Q field gets MegaWattHour and a P field gets Bar.
        /// With Units1 equal to 3, the ThermalEnergy branch finds no case and falls through to the
        /// Pressure test, which fails for that field, so null is returned.
        /// </summary>
        public override TableFieldSettings GetTableFieldSettings(TableFieldInfo tableField, EquipSettingsInfo equipSettings)
        {
            // Energy and pressure units both follow the single UnitCode1 selection. For example, 1
            // gives GJ together with MPa. Any other code, or a field with no unit group, returns
            // null.
            if (tableField.Settings?.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.ThermalEnergy)
            {
                // Units1 is compared with the integers 0 to 2, the same numbering as the string
                // keys of the UnitCode1 list.
                switch (equipSettings.Units1)
                {
                    case 0: return new TableFieldSettings(MeasureUnitTypeEnum.GigaCalorie);
                    case 1: return new TableFieldSettings(MeasureUnitTypeEnum.GigaJoule);
                    case 2: return new TableFieldSettings(MeasureUnitTypeEnum.MegaWattHour);
                }
            }
            if (tableField.Settings?.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.Pressure)
            {
                switch (equipSettings.Units1)
                {
                    case 0: return new TableFieldSettings(MeasureUnitTypeEnum.KiloGramForceSquareCentimeter);
                    case 1: return new TableFieldSettings(MeasureUnitTypeEnum.MegaPascal);
                    case 2: return new TableFieldSettings(MeasureUnitTypeEnum.Bar);
                }
            }
            return null;
        }

        /// <summary>
        /// Defines the event bits for one group, given as args.EquipEventGroup. The only groups
        /// registered in the constructor are НС, ДС, НС_Тв1, ДС_Тв1, НС_Тв2 and ДС_Тв2, all of
        /// which pass the first test; a name with neither prefix would get no events.
        /// </summary>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            // Every group gets the same bits 0–18. Only "ДС" groups also get bits 19–22, and only
            // "НС" groups get bit 23.
            if (args.EquipEventGroup.Name.StartsWith("НС") || args.EquipEventGroup.Name.StartsWith("ДС"))
            {
                // Group names come only from the registrations in the constructor: "НС" and "ДС"
                // give 0, and "НС_Тв1"…"ДС_Тв2" give the circuit number, because the prefix
                // "НС_Тв" or "ДС_Тв" is exactly five characters long. A name with any other suffix
                // would make int.Parse throw.
                int TV = (args.EquipEventGroup.Name.StartsWith("НС_Тв") || args.EquipEventGroup.Name.StartsWith("ДС_Тв")) ? int.Parse(args.EquipEventGroup.Name.Remove(0, 5)) : 0;
                // The dictionary is keyed by channel Number, so each circuit maps 1, 2 and 3 to
                // its own three channels. ToDictionary would throw on a repeated number within a
                // circuit.
                Dictionary<int, MeasureChannel> channels = null;

                // The device-wide groups (TV == 0) leave channels null. The ?. operators below
                // then pass null channels and a null Q parameter to DefineMeaning, so those events
                // are not tied to any channel.
                if (TV != 0)
                {
                    // The lookup parses the name a second time instead of reusing TV.
                    // FirstOrDefault returns null when no system has that number; the constructor
                    // defines only systems 1 and 2, so the numbers parsed here always match one.
                    channels = measureSystems.FirstOrDefault(it => it.Number == int.Parse(args.EquipEventGroup.Name.Remove(0, 5))).channels.ToDictionary(it => it.Number);
                }

                // Bit 0 gets a meaning with no channel, so it is the same for device-wide and
                // per-circuit groups. DefineEquipEvent returns the object on which DefineMeaning
                // is called.
                args.DefineEquipEvent(0, "Разряд батареи (UБ<3,2 В)").DefineMeaning(CommonEventTypeEnum.LowBattery_Equip);

                // Bits 1 to 5 get only a text, with no DefineMeaning call.
                args.DefineEquipEvent(1, "Перегрузка по цепям питания преобразователей расхода");
                args.DefineEquipEvent(2, "Изменение сигнала на дискретном входе");
                args.DefineEquipEvent(3, "Параметр tхв вне диапазона 0-176 °C");
                args.DefineEquipEvent(4, "Выход контролируемого параметра за границы диапазона УН…УВ");
                args.DefineEquipEvent(5, "Выход контролируемого параметра за границы диапазона УН2…УВ2");

                // Bit 6 is never defined for either group.
                args.DefineEquipEvent(7, "Отсутствует внешнее питание").DefineMeaning(CommonEventTypeEnum.ExternalPowerLack_Equip);

                // Example: in group "НС_Тв2", bit 8 points at channel 1 of system 2. In group
                // "НС", channels is null, so channels?[1] yields null.
                args.DefineEquipEvent(8, "Параметр P1 по вводу вне диапазона 0-1,1ВП1").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Pressure, channels?[1]);
                args.DefineEquipEvent(9, "Параметр P2 по вводу вне диапазона 0-1,1ВП2").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Pressure, channels?[2]);
                args.DefineEquipEvent(10, "Параметр t1 по вводу вне диапазона 0-176 °C").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature, channels?[1]);
                args.DefineEquipEvent(11, "Параметр t2 по вводу вне диапазона 0-176 °C").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature, channels?[2]);
                args.DefineEquipEvent(12, "Параметр t3 по вводу вне диапазона 0-176 °C").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature, channels?[3]);
                // The flow bits come in high/low pairs per channel: channel n gets bits 11 + 2n
                // and 12 + 2n, so channel 1 gets 13 and 14 and channel 3 gets 17 and 18.
                args.DefineEquipEvent(13, "Расход через ВС1 выше верхнего предела измерений (G1>Gв1)").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, channels?[1]);
                args.DefineEquipEvent(14, "Ненулевой расход через ВС1 ниже нижнего предела измерений (0<G1<Gн1)").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, channels?[1]);
                args.DefineEquipEvent(15, "Расход через ВС2 выше верхнего предела измерений (G2>Gв2)").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, channels?[2]);
                args.DefineEquipEvent(16, "Ненулевой расход через ВС2 ниже нижнего предела измерений (0<G2<Gн2)").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, channels?[2]);
                args.DefineEquipEvent(17, "Расход через ВС3 выше верхнего предела измерений (G3>Gв3)").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, channels?[3]);
                args.DefineEquipEvent(18, "Ненулевой расход через ВС3 ниже нижнего предела измерений (0<G3<Gн3)").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, channels?[3]);

                // The prefix test is only "ДС", so both "ДС" and the "ДС_ТвN" groups get bits 19
                // to 22.
                if (args.EquipEventGroup.Name.StartsWith("ДС"))
                {
                    // Bit 19 is tied to two channels at once, 1 and 2, because it concerns the
                    // difference between their masses.
                    args.DefineEquipEvent(19, "Отрицательное значение разности часовых масс теплоносителя (М1ч–М2ч) выходит за допустимые пределы").DefineMeaning(CommonEventTypeEnum.ReverseMoreDirect_Weight, channels?[1], channels?[2]);
                    // On a device-wide group there is no Q_ТвN parameter to point at, so null is
                    // passed instead.
                    args.DefineEquipEvent(20, "Отрицательное значение часового количества тепловой энергии (Qч<0)").DefineMeaning(CommonEventTypeEnum.Minus_ThermalEnergyConsumed, TV != 0 ? MeasureParams[$"Q_Тв{TV}"] : null);
                    // Bits 21 and 22 get only a text, with no meaning.
                    args.DefineEquipEvent(21, "Значение разности часовых масс (М1ч–М2ч) меньше нуля");
                    args.DefineEquipEvent(22, "Значение разности часовых масс (М1ч–М2ч) в пределах допустимого расхождения");
                }
                if (args.EquipEventGroup.Name.StartsWith("НС"))
                {
                    // Bit 23 goes to "НС" and both "НС_ТвN" groups, tied to channels 1 and 2 like
                    // bit 19.
                    args.DefineEquipEvent(23, "Значение разности температур (dt) ниже минимального нормированного значения").DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_DifferenceOfTemperatures_Lo, channels?[1], channels?[2]);
                }
            }
        }

        /// <summary>
        /// Attaches display text to configuration ids. Where Define receives two ids, they are the
        /// ТВ1 and ТВ2 ids labelled in OnDefineEquipDatabaseParams; for example 73010 and 73011 are
        /// "ТВ1: СП" and "ТВ2: СП", and 73036 and 73042 are КУ and КУ2.
        /// </summary>
        protected override void OnDefineEquipTypeParamInfos(DefineEquipTypeParamInfosEventArgs args)
        {
            // Schemes 73010 and 73011 use the same text rule as the Mode lists. Ids 73130 and
            // 73131 reuse that rule below.
            EquipTypeParamInfoEx.DefineFunc(args.Define(73010, 73011), strValue =>
            {
                // Example: "7" gives "СП7" and "12" gives "Ввод отключен", the same texts as the
                // Mode1 and Mode2 lists.
                byte scheme = byte.Parse(strValue);
                // A byte is never negative, so only the upper bound matters: 0–10 show as
                // "СП0"…"СП10", and 11 to 255 show as disconnected. Text that is not a number from
                // 0 to 255 makes byte.Parse throw.
                if (scheme >= 0 && scheme < 11)
                    return $"СП{scheme}";
                else
                    return "Ввод отключен";
            });

            // 73012 is the UnitCode1 setting id and the database label ЕИ; these three texts
            // repeat the constructor's list.
            args.Define(73012).DefineValues(new[]
            {
                (0, "Гкал, кгс/см2"),
                (1, "ГДж, МПа"),
                (2, "МВт*ч, бар"),
            });

            // 73024 (label ПЛ) gets a plain two-string array instead of explicit (code, text)
            // pairs.
            args.Define(73024).DefineValues(new[] { "выключено", "включено" });

            // 73027 carries the label КИ in the database list.
            args.Define(73027).DefineValues(new[]
            {
                (0, "АПС45, ПК 2400 бит/с"),
                (1, "внешнее оборудование связи 9600 бит/с"),
                (2, "внешнее оборудование связи 19200 бит/с"),
            });

            // 73032 (label ТС) has five codes, 0 to 4.
            args.Define(73032).DefineValues(new[]
            {
                (0, "100П по ГОСТ 6651-94"),
                (1, "Pt100"),
                (2, "100М по ГОСТ 6651-94"),
                (3, "100П по ГОСТ Р 8.625-2006 или ГОСТ 6651-2009"),
                (4, "100М по ГОСТ Р 8.625-2006 или ГОСТ 6651-2009"),
            });

            // 73033 (label КД) has three codes, 0 to 2.
            args.Define(73033).DefineValues(new[]
            {
                (0, "контроль отключен"),
                (1, "формирование сообщения ДС02 при наличии сигнала"),
                (2, "формирование сообщения ДС02 при отсутствии сигнала"),
            });

            // 73034 (label СН) has three codes, 0 to 2.
            args.Define(73034).DefineValues(new[]
            {
                (0, "не используется"),
                (1, "используется - состояние \"замкнуто\" соответствует наличию любого события НС или ДС по любому из вводов"),
                (2, "используется - состояние \"замкнуто\" соответствует наличию НС04 или ДС04 по любому из вводов"),
            });

            // 73035 carries the label ТС3 in the database list.
            args.Define(73035).DefineFunc(strValue =>
            {
                // The value is expected to be two digits, one for each connector, X19 then X20.
                // For example, "13" shows as "X19: датчик не используется"… no, "X19: измерение
                // t3; X20: измерение tв". A digit outside 0–3 leaves that slot null, so it prints
                // empty, and any other length returns the text unchanged.
                if (strValue.Length == 2)
                {
                    string[] values = new string[2];
                    for (int i = 0; i <= 1; i++)
                    {
                        // Each pass takes one character. Example: "20" gives "X19: измерение tx;
                        // X20: датчик не используется", while a "4" matches no case.
                        switch (strValue.Substring(i, 1))
                        {
                            case "0":
                                values[i] = "датчик не используется";
                                break;
                            case "1":
                                values[i] = "измерение t3";
                                break;
                            case "2":
                                values[i] = "измерение tx";
                                break;
                            case "3":
                                values[i] = "измерение tв";
                                break;
                        }
                    }
                    // An entry left null is written as nothing by string interpolation, so the
                    // text still keeps both "X19:" and "X20:".
                    strValue = $"X19: {values[0]}; X20: {values[1]}";
                }
                return strValue;
            });

            // КУ and КУ2 share one list, and the next call gives НУ and НУ2 another.
            EquipTypeParamInfoEx.DefineValues(args.Define(73036, 73042),
                (0, "контроль отключен"),
                (1, "включен контроль параметра по ТВ1"),
                (2, "включен контроль параметра по ТВ2"));

            // Eleven codes, 0 to 10, one for each measured quantity.
            EquipTypeParamInfoEx.DefineValues(args.Define(73037, 73043),
                (0, "G1"),
                (1, "G2"),
                (2, "G3"),
                (3, "P1"),
                (4, "P2"),
                (5, "t1"),
                (6, "t2"),
                (7, "dt"),
                (8, "t3"),
                (9, "tх"),
                (10, "tв"));

            // One list serves both circuits' ДВ entries, 73060 and 73061.
            EquipTypeParamInfoEx.DefineValues(args.Define(73060, 73061),
                (0, "датчики не используются"),
                (1, "датчики используются"),
                (2, "датчики используются, результаты не используются для определения энтальпии"));

            // One list serves both circuits' КG entries, 73072 and 73073.
            EquipTypeParamInfoEx.DefineValues(args.Define(73072, 73073),
                (0, "формирование сообщения ДС/НС"),
                (1, "формирование ДС/НС и интегрирование объемов с использованием констант"),
                (2, "формирование ДС/НС, а также при наличии ДС02 интегрирование объемов с использованием Gк1, Gк2 и Gк3"),
                (3, "формирование ДС/НС и интегрирование объемов с использованием констант, а также при наличии ДС02 интегрирование объемов с использованием Gк1, Gк2 и Gк3"));

            // One list serves both circuits' АМ entries, 73098 and 73099.
            EquipTypeParamInfoEx.DefineValues(args.Define(73098, 73099),
                (0, "Мк не используется"),
                (1, "(М1ч–М2ч)=Мк при (–НМ)*М1ч<=(М1ч–М2ч)<0"),
                (2, "(М1ч–М2ч)=Мк при (М1ч–М2ч)<0"),
                (3, "(М1ч–М2ч)=Мк при (–НМ)*М1ч<=(М1ч–М2ч)<(+НМ)*М1ч"));

            // The codes are not contiguous: 4 to 9 and 14 to 19 have no entry in this list.
            EquipTypeParamInfoEx.DefineValues(args.Define(73104, 73105),
                (0, "Qк не используется"),
                (1, "Qк используется при Qч < 0, активизируется ДС20"),
                (2, "Qк используется при Qч < 0, и/или при выходе M1ч–M2ч за пределы НМ"),
                (3, "Qк используется при Qч < 0, и/или при выходе M1ч–M2ч за пределы НМ, и/или при ДС08-ДС12 или ДС03"),
                (10, "Qк используется на время, пока активна ДС04"),
                (11, "Qк используется на время, пока активна ДС04 и при Qч < 0"),
                (12, "Qк используется на время, пока активна ДС04 и при Qч < 0, и/или при выходе M1ч–M2ч за пределы НМ"),
                (13, "Qк используется на время, пока активна ДС04 и при Qч < 0, и/или при выходе M1ч–M2ч за пределы НМ, и/или при ДС08-НС12 или ДС03"),
                (20, "Qк используется на время при любом событии, запускающем таймеры Tф, Tэп, Tdt"));

            // One two-state list is shared by four ids, and the four Define calls that follow only
            // register the ids, without any value text.
            EquipTypeParamInfoEx.DefineValues(args.Define(73108, 73109, 73110, 73111), new[] { "выключено", "включено" });
            // These four pairs are the ATmin, ATmax, АТэп and АТф ids of ТВ1 and ТВ2 in the
            // database list.
            args.Define(73112, 73113);
            args.Define(73114, 73115);
            args.Define(73116, 73117);
            args.Define(73118, 73119);

            // This lambda is a copy of the one for 73010 and 73011, so a change to the scheme text
            // has to be made in both.
            EquipTypeParamInfoEx.DefineFunc(args.Define(73130, 73131), strValue =>
            {
                byte scheme = byte.Parse(strValue);
                if (scheme >= 0 && scheme < 11)
                    return $"СП{scheme}";
                else
                    return "Ввод отключен";
            });

            // Example: "0" gives "разомкнуто", "1" gives "замкнуто", and "2" is returned as "2".
            // Text that is not a byte makes byte.Parse throw.
            EquipTypeParamInfoEx.DefineFunc(args.Define(73221, 73223), strValue =>
            {
                // The codes 0 and 1 are translated into text, and any other byte value is returned
                // as it was read.
                switch (byte.Parse(strValue))
                {
                    case 0:
                        strValue = "разомкнуто";
                        break;
                    case 1:
                        strValue = "замкнуто";
                        break;
                }
                return strValue;
            });

            // Same pattern as the one above: 0 gives "нет", 1 gives "есть", and any other byte
            // value is returned unchanged.
            EquipTypeParamInfoEx.DefineFunc(args.Define(73222, 73226), strValue =>
            {
                switch (byte.Parse(strValue))
                {
                    case 0:
                        strValue = "нет";
                        break;
                    case 1:
                        strValue = "есть";
                        break;
                }
                return strValue;
            });
        }

        /// <summary>
        /// These are readable labels for the configuration database. Device-wide entries come
        /// first, followed by the per-circuit entries, where each ТВ1 id is paired with the next id
        /// for ТВ2. Uдt is at 73041, and 73040 is not listed.
        /// </summary>
        protected override void OnDefineEquipDatabaseParams(DefineEquipDatabaseParamsEventArgs args)
        {
            // 73012 is also the UnitCode1 setting id, so ЕИ labels the same value that the
            // settings and GetTableFieldSettings work from.
            args.Define("ЕИ", 73012);
            args.Define("ТО", 73020);
            args.Define("ДО", 73021);
            // СР (73022) and ЧР (73023) are the ids behind UnitCode3 and UnitCode2 and behind the
            // ContractDay and ContractTime parameters.
            args.Define("СР", 73022);
            args.Define("ЧР", 73023);
            args.Define("ПЛ", 73024);
            args.Define("NT", 73025);
            args.Define("ИД", 73026);
            args.Define("КИ", 73027);
            args.Define("ВМН", 73028);
            args.Define("ВМК", 73029);
            args.Define("tхк", 73030);
            args.Define("Рхк", 73031);
            args.Define("ТС", 73032);
            args.Define("КД", 73033);
            args.Define("СН", 73034);
            args.Define("ТС3", 73035);
            // КУ/КУ2 and НУ/НУ2 share their value lists in OnDefineEquipTypeParamInfos, where
            // 73036 is paired with 73042 and 73037 with 73043.
            args.Define("КУ", 73036);
            args.Define("НУ", 73037);
            args.Define("УВ", 73038);
            args.Define("УН", 73039);
            args.Define("Уdt", 73041);
            args.Define("КУ2", 73042);
            args.Define("НУ2", 73043);
            args.Define("УВ2", 73044);
            args.Define("УН2", 73045);

            // ТВ1 СП is 73010, the Mode1 id. After it, the ТВ1 ids run from 73052 up in steps of
            // 2, and each ТВ2 id is the ТВ1 id plus 1. For example, ТВ1: Gк3 is 73096 and ТВ2: Gк3
            // is 73097.
            args.Define("ТВ1: СП", 73010);
            args.Define("ТВ1: КВ", 73052);
            args.Define("ТВ1: tк1", 73054);
            args.Define("ТВ1: tк2", 73056);
            args.Define("ТВ1: tк3", 73058);
            args.Define("ТВ1: ДВ", 73060);
            args.Define("ТВ1: ВП1", 73062);
            args.Define("ТВ1: ВП2", 73064);
            args.Define("ТВ1: Рк1", 73066);
            args.Define("ТВ1: Рк2", 73068);
            args.Define("ТВ1: Рк3", 73070);
            args.Define("ТВ1: КG", 73072);
            args.Define("ТВ1: С1", 73074);
            args.Define("ТВ1: Gв1", 73076);
            args.Define("ТВ1: Gн1", 73078);
            args.Define("ТВ1: Gк1", 73080);
            args.Define("ТВ1: С2", 73082);
            args.Define("ТВ1: Gв2", 73084);
            args.Define("ТВ1: Gн2", 73086);
            args.Define("ТВ1: Gк2", 73088);
            args.Define("ТВ1: С3", 73090);
            args.Define("ТВ1: Gв3", 73092);
            args.Define("ТВ1: Gн3", 73094);
            args.Define("ТВ1: Gк3", 73096);
            args.Define("ТВ1: АМ", 73098);
            args.Define("ТВ1: Мк", 73100);
            args.Define("ТВ1: НМ", 73102);
            args.Define("ТВ1: АQ", 73104);
            args.Define("ТВ1: Qк", 73106);
            // ПС and ПМ of both circuits (73108 to 73111) share the two-state list from
            // OnDefineEquipTypeParamInfos.
            args.Define("ТВ1: ПС", 73108);
            args.Define("ТВ1: ПМ", 73110);
            // 73112 to 73119 are registered there without value text, so only these labels
            // describe them.
            args.Define("ТВ1: ATmin", 73112);
            args.Define("ТВ1: ATmax", 73114);
            args.Define("ТВ1: АТэп", 73116);
            args.Define("ТВ1: АТф", 73118);

            // The ТВ2 list mirrors the ТВ1 list label for label, starting with 73011, the Mode2
            // id.
            args.Define("ТВ2: СП", 73011);
            args.Define("ТВ2: КВ", 73053);
            args.Define("ТВ2: tк1", 73055);
            args.Define("ТВ2: tк2", 73057);
            args.Define("ТВ2: tк3", 73059);
            args.Define("ТВ2: ДВ", 73061);
            args.Define("ТВ2: ВП1", 73063);
            args.Define("ТВ2: ВП2", 73065);
            args.Define("ТВ2: Рк1", 73067);
            args.Define("ТВ2: Рк2", 73069);
            args.Define("ТВ2: Рк3", 73071);
            args.Define("ТВ2: КG", 73073);
            args.Define("ТВ2: С1", 73075);
            args.Define("ТВ2: Gв1", 73077);
            args.Define("ТВ2: Gн1", 73079);
            args.Define("ТВ2: Gк1", 73081);
            args.Define("ТВ2: С2", 73083);
            args.Define("ТВ2: Gв2", 73085);
            args.Define("ТВ2: Gн2", 73087);
            args.Define("ТВ2: Gк2", 73089);
            args.Define("ТВ2: С3", 73091);
            args.Define("ТВ2: Gв3", 73093);
            args.Define("ТВ2: Gн3", 73095);
            args.Define("ТВ2: Gк3", 73097);
            args.Define("ТВ2: АМ", 73099);
            args.Define("ТВ2: Мк", 73101);
            args.Define("ТВ2: НМ", 73103);
            args.Define("ТВ2: АQ", 73105);
            args.Define("ТВ2: Qк", 73107);
            args.Define("ТВ2: ПС", 73109);
            args.Define("ТВ2: ПМ", 73111);
            args.Define("ТВ2: ATmin", 73113);
            args.Define("ТВ2: ATmax", 73115);
            args.Define("ТВ2: АТэп", 73117);
            args.Define("ТВ2: АТф", 73119);
        }
    }
}
