/*
 * Describes one heat-meter device type for the data layer: the constructor registers its settings,
 * its current-value parameters, two heating systems of three channels each, two status words and
 * six archive tables. The overrides then fill that model in. OnDefineTable builds the archive
 * record fields, OnProcessEquipSettingResponses stores the settings read from the device, and
 * OnCheckEquipSettings checks them. GetTableFieldSettings picks display units from the stored unit
 * codes, OnGetEquipEvents names the status-word bits, and the last two methods register value
 * decoders and the database parameter ids. The later methods look up parameters by the names the
 * constructor builds, so the constructor must have run first and the names must stay in step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace ObvaTo.Data
{
    /// <summary>
    /// Sealed, so the parameter ids and names below are used only by this type and by the base
    /// class hooks it overrides.
    /// </summary>
    public sealed class EquipTypeInfo_SPT944 : EquipTypeInfoM4Extended
    {
        /// <summary>
        /// Everything is declared in one pass here: settings first, then plain parameters, then
        /// systems and channels with their parameters, then event groups, tables and the version
        /// and serial-number read rules. The event groups are defined after "НС" and "ДС" exist in
        /// MeasureParams.
        /// </summary>
        internal EquipTypeInfo_SPT944(EquipTypeInfoSettings settings)
            : base(settings)
        {
            // Combines two capability flags with bitwise OR, so the type reports both parameter
            // reading and archive reading.
            this.Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;
            // A single connection type is registered for every connection case.
            this.SetConnectionType(ConnectionTypeEnum.ASDV, ConnectionTypeCaseEnum.All);

            // The version setting is typed as a string and marked read-only right after it is
            // defined, which works because DefineSettings returns the param it was given.
            this.DefineSettings(new EquipSettingParam(78001, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.String)).ReadOnly = true; //05F1
            // No value type is passed for the serial number, so it takes whatever default the
            // EquipSettingParam constructor applies.
            this.DefineSettings(new EquipSettingParam(78000, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора")); //05F0

            // List-typed setting whose keys are the string codes the device returns.
            // GetTableFieldSettings maps the same codes 0, 1 and 2, in the same order, to pressure
            // units.
            EquipSettingParam esp1 = this.DefineSettings(new EquipSettingParam(78015, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Единицы измерения давления", EquipSettingParamValueTypeEnum.List)); //059F
            esp1.values.Add("0", "кгс/см2");
            esp1.values.Add("1", "МПа");
            esp1.values.Add("2", "бар");

            // Heat units as a list. Codes 0, 1 and 2 here match the GigaCalorie, GigaJoule and
            // MegaWattHour branches in GetTableFieldSettings.
            EquipSettingParam esp2 = this.DefineSettings(new EquipSettingParam(78016, EquipSettingParamPurposeEnum.All, null, "UnitCode2", "Единицы измерения тепла", EquipSettingParamValueTypeEnum.List)); //05A0
            esp2.values.Add("0", "Гкал");
            esp2.values.Add("1", "ГДж");
            esp2.values.Add("2", "МВт*ч");

            // The consumption scheme for system 1 allows codes 0 to 10, 11 and 20.
            // OnProcessEquipSettingResponses rewrites any other numeric code of 11 or more to
            // "11", so a stored value always has a list entry. For example, 15 is stored as "11".
            EquipSettingParam esp3 = this.DefineSettings(new EquipSettingParam(78450, EquipSettingParamPurposeEnum.All, null, "Mode1", "Схема потребления ТВ1", EquipSettingParamValueTypeEnum.List)); //0F82
            esp3.values.Add("0", "СП0"); esp3.values.Add("1", "СП1"); esp3.values.Add("2", "СП2"); esp3.values.Add("3", "СП3"); esp3.values.Add("4", "СП4"); esp3.values.Add("5", "СП5"); esp3.values.Add("6", "СП6");
            esp3.values.Add("7", "СП7"); esp3.values.Add("8", "СП8"); esp3.values.Add("9", "СП9"); esp3.values.Add("10", "СП10"); esp3.values.Add("11", "Ввод отключен"); esp3.values.Add("20", "СП20");

            // Same list as Mode1 but for system 2 (id 78451). The two must keep identical keys,
            // because the response handler applies the same rewrite to both.
            EquipSettingParam esp4 = this.DefineSettings(new EquipSettingParam(78451, EquipSettingParamPurposeEnum.All, null, "Mode2", "Схема потребления ТВ2", EquipSettingParamValueTypeEnum.List)); //0F83
            esp4.values.Add("0", "СП0"); esp4.values.Add("1", "СП1"); esp4.values.Add("2", "СП2"); esp4.values.Add("3", "СП3"); esp4.values.Add("4", "СП4"); esp4.values.Add("5", "СП5"); esp4.values.Add("6", "СП6");
            esp4.values.Add("7", "СП7"); esp4.values.Add("8", "СП8"); esp4.values.Add("9", "СП9"); esp4.values.Add("10", "СП10"); esp4.values.Add("11", "Ввод отключен"); esp4.values.Add("20", "СП20");

            // The settings checksum is read-only. The same id 78614 is also registered further
            // down as the "КС" measure parameter.
            this.DefineSettings(new EquipSettingParam(78614, EquipSettingParamPurposeEnum.All, null, "UnitCode3", "Контрольный код настроечной БД")).ReadOnly = true; //0F66

            // Contract hour and day are both settings and measure parameters (78021 and 78020).
            // OnProcessEquipSettingResponses parses them into Units4 and Units5.
            this.DefineSettings(new EquipSettingParam(78021, EquipSettingParamPurposeEnum.All, null, "UnitCode4", "Контрактный час")); //0551
            this.DefineSettings(new EquipSettingParam(78020, EquipSettingParamPurposeEnum.All, null, "UnitCode5", "Контрактный день")); //0550

            // Flags combined by OR list every scheme system type this device can be assigned.
            this.SchemeSystemType = SchemeSystemTypeEnum.SO | SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.SV | SchemeSystemTypeEnum.STV;

            // Each id table is indexed as [system - 1][channel - 1]. Two rows cover systems 1 and
            // 2, and three columns cover channels 1 to 3. For example, the temperature of system
            // 2, channel 3 is idsT[1][2] = 78632.
            int[][] idsM =
            {
                new int[] {78756,78758,78760},
                new int[] {78757,78759,78761},
            };
            int[][] idsV =
            {
                new int[] {78750,78752,78754},
                new int[] {78751,78753,78755},
            };
            int[][] idsT =
            {
                new int[] {78625,78627,78631},
                new int[] {78626,78628,78632},
            };
            int[][] idsP =
            {
                new int[] {78635,78637,78639},
                new int[] {78636,78638,78640},
            };
            int[][] idsG =
            {
                new int[] {78452,78615,78617},
                new int[] {78453,78616,78618},
            };
            int[][] idsGm =
            {
                new int[] {78619,78621,78623},
                new int[] {78620,78622,78624},
            };
            // Heat ids per system, indexed by system - 1: system 1 uses 78762 for Q and 78764 for
            // Qг.
            int[] idsQ = { 78762, 78763 };
            int[] idsQg = { 78764, 78765 };

            // These parameters belong to the device as a whole, not to any system or channel.
            // OnDefineTable and OnGetEquipEvents look them up by these exact names.
            DefineMeasureParam(new MeasureParam("Time", 78400, CommonParamEnum.DateTime));
            DefineMeasureParam(new MeasureParam("ContractTime", 78021, CommonParamEnum.ContractTime));
            DefineMeasureParam(new MeasureParam("ContractDay", 78020, CommonParamEnum.ContractDay));
            DefineMeasureParam(new MeasureParam("КС", 78614, CommonParamEnum.CrcSettings));
            DefineMeasureParam(new MeasureParam("tх", 78403, CommonParamEnum.TemperatureColdWater));
            DefineMeasureParam(new MeasureParam("tв", 78404, CommonParamEnum.TemperatureOutside));
            DefineMeasureParam(new MeasureParam("t4", 78405, CommonParamEnum.Temperature));
            DefineMeasureParam(new MeasureParam("t5", 78406, CommonParamEnum.Temperature));
            DefineMeasureParam(new MeasureParam("t6", 78407, CommonParamEnum.Temperature));
            DefineMeasureParam(new MeasureParam("Pх", 78408, CommonParamEnum.PressureColdWater));
            DefineMeasureParam(new MeasureParam("P4", 78409, CommonParamEnum.Pressure));
            DefineMeasureParam(new MeasureParam("P5", 78410, CommonParamEnum.Pressure));
            DefineMeasureParam(new MeasureParam("P6", 78411, CommonParamEnum.Pressure));
            DefineMeasureParam(new MeasureParam("Qс", 78700, CommonParamGroupEnum.ThermalEnergyConsumed));
            // Ти is the only group parameter here that also gets SetIsNoDefault. Тш shares its
            // TimeWork group without it.
            DefineMeasureParam(new MeasureParam("Ти", 78701, CommonParamGroupEnum.TimeWork).SetIsNoDefault());
            DefineMeasureParam(new MeasureParam("Тн", 78702, CommonParamGroupEnum.TimeIdle));
            DefineMeasureParam(new MeasureParam("Тш", 78703, CommonParamGroupEnum.TimeWork));
            // Both status words are read with the HexStringLowAtLeft format. Their archive fields
            // in OnDefineTable are 16-byte arrays.
            DefineMeasureParam(new MeasureParam("НС", 78412, true, StatusWordFormatEnum.HexStringLowAtLeft, CommonParamEnum.StatusWord));
            DefineMeasureParam(new MeasureParam("ДС", 78413, true, StatusWordFormatEnum.HexStringLowAtLeft, CommonParamEnum.StatusWord));

            // One channel group is shared by both systems, so channels 1 to 3 exist once under
            // system 1 and once under system 2 with the same numbers. That is why OnGetEquipEvents
            // keys channels by system number first.
            MeasureChannelGroup chGroup = new MeasureChannelGroup();
            DefineMeasureChannelGroup(chGroup);

            // Creates systems 1 and 2, named "ТВ1" and "ТВ2". Loop bounds of 2 systems and 3
            // channels must match the row and column counts of the id tables above, or the
            // indexing goes out of range.
            for (int i = 1; i <= 2; i++)
            {
                MeasureSystem system;
                // Assigns the new system in the call so the parameters and channels below can
                // attach to it.
                DefineMeasureSystem(system = new MeasureSystem(i, string.Format("ТВ{0}", i)));

                // Names are built as base + "_Тв" + system number, for example "Q_Тв1".
                // OnDefineTable and the Minus_ThermalEnergyConsumed event look them up by that
                // spelling.
                DefineMeasureParam(new MeasureParam(system, "Q_Тв" + i.ToString(), idsQ[i - 1], CommonParamGroupEnum.ThermalEnergyConsumed));
                DefineMeasureParam(new MeasureParam(system, "Qг_Тв" + i.ToString(), idsQg[i - 1], CommonParamEnum.ThermalEnergyConsumedGVS));

                // Every channel is created with the same allowed channel-type list, so any channel
                // can take any of these scheme roles.
                for (int j = 1; j <= 3; j++)
                {
                    MeasureChannel channel;
                    // Channel number j is local to the system, and the display name "Канал j"
                    // repeats across systems.
                    DefineMeasureChannel(channel = new MeasureChannel(chGroup, j, string.Format("Канал {0}", j.ToString()), system,
                        new SchemeChannelTypeEnum[] { SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.SO_out_rev, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.Refill, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV }));

                    // Each channel gets temperature, pressure, volume flow and mass flow, named
                    // like "t2_Тв1". The id comes from the tables with the same [i - 1][j - 1]
                    // indexing.
                    DefineMeasureParam(new MeasureParam(channel, "t" + j.ToString() + "_Тв" + i.ToString(), idsT[i - 1][j - 1], CommonParamEnum.Temperature));
                    DefineMeasureParam(new MeasureParam(channel, "P" + j.ToString() + "_Тв" + i.ToString(), idsP[i - 1][j - 1], CommonParamEnum.Pressure));
                    DefineMeasureParam(new MeasureParam(channel, "G" + j.ToString() + "_Тв" + i.ToString(), idsG[i - 1][j - 1], CommonParamEnum.ExpenseVolume));
                    DefineMeasureParam(new MeasureParam(channel, "Gm" + j.ToString() + "_Тв" + i.ToString(), idsGm[i - 1][j - 1], CommonParamEnum.ExpenseWeight));

                    // Channels 1 and 2 get plain Weight and Volume parameters. Channel 3 also puts
                    // its M and V into the WeightConsumed and VolumeConsumed groups. For example,
                    // "M3_Тв2" uses idsM[1][2] = 78761 and both the group and the enum.
                    if (j <= 2)
                    {
                        DefineMeasureParam(new MeasureParam(channel, "M" + j.ToString() + "_Тв" + i.ToString(), idsM[i - 1][j - 1], CommonParamEnum.Weight));
                        DefineMeasureParam(new MeasureParam(channel, "V" + j.ToString() + "_Тв" + i.ToString(), idsV[i - 1][j - 1], CommonParamEnum.Volume));
                    }
                    else
                    {
                        // Channel 3 passes a group and a parameter kind together, unlike channels
                        // 1 and 2.
                        DefineMeasureParam(new MeasureParam(channel, "M" + j.ToString() + "_Тв" + i.ToString(), idsM[i - 1][j - 1], CommonParamGroupEnum.WeightConsumed, CommonParamEnum.Weight));
                        DefineMeasureParam(new MeasureParam(channel, "V" + j.ToString() + "_Тв" + i.ToString(), idsV[i - 1][j - 1], CommonParamGroupEnum.VolumeConsumed, CommonParamEnum.Volume));
                    }
                }
            }

            // Each status word gets its own event group with bit-number style. OnGetEquipEvents
            // recognises the groups by names starting with "НС" or "ДС".
            this.DefineEquipEventGroup(this.MeasureParams["НС"], new EquipEventGroup("НС", BitNumberStyleEnum.BitNumber));
            this.DefineEquipEventGroup(this.MeasureParams["ДС"], new EquipEventGroup("ДС", BitNumberStyleEnum.BitNumber));

            // Six time-keyed tables. Only 78002 to 78005 receive fields in OnDefineTable, because
            // 78006 and 78007 have no case in its switch.
            this.DefineTable(new TableInfo(78002, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 2000, 0)); // 07D2 - Часовой архив
            this.DefineTable(new TableInfo(78003, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 400, 0)); // 07D3 - Суточный архив
            this.DefineTable(new TableInfo(78004, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 100, 0)); // 07D4 - Месячный архив
            // 78005 and 78006 pass false as the third argument, while the first three tables pass
            // true.
            this.DefineTable(new TableInfo(78005, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 400, 0)); // 07D5 - Суточный проекционный архив
            this.DefineTable(new TableInfo(78006, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 2000, 0)); // 07D6 - Часовой проекционный архив
            this.DefineTable(new TableInfo(78007, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 4000, 0)); // 07D7

            // Version and serial number are both read with the M4Extended algorithm. Each uses its
            // own position pair, and the two pairs differ only in their second element.
            this.VersionAlgorithm = EquipTypeCategoryEnum.M4Extended;
            this.VersionPositions = new int[] { 0xff, 0 };

            // The serial number value read from the device is placed into TempData by
            // OnProcessEquipSettingResponses, not into the main settings indexer.
            this.SerialNumberAlgorithm = EquipTypeCategoryEnum.M4Extended;
            this.SerialNumberPositions = new int[] { 0xff, 1 };
        }

        /// <summary>
        /// Adds the record fields for a table as it is defined. Tables 78002, 78003 and 78004 get
        /// the current-value block, and tables 78003 and 78005 get the block whose names end in
        /// "_к". So 78003 gets both blocks, 78002 and 78004 get only the first, and 78005 gets only
        /// the second.
        /// </summary>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            // The four case labels fall through to one body, and inner ifs on ParamId choose the
            // blocks. Any other table id adds nothing.
            switch (args.Table.ParamId)
            {
                case 78002: // 07D2 - Часовой архив
                case 78003: // 07D3 - Суточный архив
                case 78004: // 07D4 - Месячный архив
                case 78005: // 07D5 - Суточный проекционный архив

                    // "Time" is added first for all four tables, before either block.
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

                    // In this block, plain values use Fields.Add, counters go through
                    // DefineMakeTotal and status words through DefineEventPair. Each MeasureParams
                    // key must equal a name created in the constructor.
                    if (args.Table.ParamId == 78002 || args.Table.ParamId == 78003 || args.Table.ParamId == 78004)
                    {
                        // "СП" is an Int32 field not linked to any measure parameter.
                        args.Fields.Add(new TableFieldInfo("СП", TableFieldDataType.Int32));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["tх"], "tх", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["tв"], "tв", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["t4"], "t4", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["t5"], "t5", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["t6"], "t6", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["Pх"], "Pх", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["P4"], "P4", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["P5"], "P5", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["P6"], "P6", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));

                        // Qс, the three hour counters and СТ1 to СТ20 are all declared with
                        // DefineMakeTotal, as are the per-system V, M, Q and Qг fields.
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Qс"], "Qс", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));

                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Ти"], "Ти", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Тн"], "Тн", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Тш"], "Тш", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));

                        // Twenty hour-valued fields named "СТ1" to "СТ20" are created by name
                        // only, with no measure parameter behind them.
                        for (int i = 1; i <= 20; i++)
                            args.DefineMakeTotal(new TableFieldInfo(string.Concat("СТ", i.ToString()), MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));

                        // The status words are stored as 16-byte arrays and registered as event
                        // pairs, so the "НС" and "ДС" bits named in OnGetEquipEvents can be tied
                        // to these fields.
                        args.DefineEventPair(new TableFieldInfo(MeasureParams["НС"], "НС", new TableFieldDataType(typeof(Byte[]), 16)));
                        args.DefineEventPair(new TableFieldInfo(MeasureParams["ДС"], "ДС", new TableFieldDataType(typeof(Byte[]), 16)));

                        // For each system, fields follow a fixed sequence: scheme code, t1 and t2,
                        // dt, t3, tог, P1 to P3, V1 to V3, M1 to M3, then Q and Qг.
                        for (int i = 1; i <= 2; i++)
                        {
                            // "ТВ_Тв" plus the system number is an Int32 field with no measure
                            // parameter.
                            args.Fields.Add(new TableFieldInfo("ТВ_Тв" + i.ToString(), TableFieldDataType.Int32));

                            for (int j = 1; j <= 2; j++)
                                args.Fields.Add(new TableFieldInfo(MeasureParams["t" + j.ToString() + "_Тв" + i.ToString()], "t" + j.ToString() + "_Тв" + i.ToString(), MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                            // dt and tог have no measure parameter, so they are added by name with
                            // Celsius units only. t3 sits between them, so it is added separately
                            // from the t1 and t2 loop.
                            args.Fields.Add(new TableFieldInfo("dt_Тв" + i.ToString(), MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                            args.Fields.Add(new TableFieldInfo(MeasureParams["t3_Тв" + i.ToString()], "t3_Тв" + i.ToString(), MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                            args.Fields.Add(new TableFieldInfo("tог_Тв" + i.ToString(), MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));

                            for (int j = 1; j <= 3; j++)
                                args.Fields.Add(new TableFieldInfo(MeasureParams["P" + j.ToString() + "_Тв" + i.ToString()], "P" + j.ToString() + "_Тв" + i.ToString(), MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));

                            // V and M go through DefineMakeTotal for all three channels, including
                            // channel 3 whose parameters also carry a Consumed group.
                            for (int j = 1; j <= 3; j++)
                                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V" + j.ToString() + "_Тв" + i.ToString()], "V" + j.ToString() + "_Тв" + i.ToString(), MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));

                            for (int j = 1; j <= 3; j++)
                                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M" + j.ToString() + "_Тв" + i.ToString()], "M" + j.ToString() + "_Тв" + i.ToString(), MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));

                            args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Q_Тв" + i.ToString()], "Q_Тв" + i.ToString(), MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
                            args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Qг_Тв" + i.ToString()], "Qг_Тв" + i.ToString(), MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
                        }
                    }
                    // This block mirrors the one above for tables 78003 and 78005, with every
                    // field name given a "_к" suffix. Counters use DefineMakeDelta with the same
                    // second argument every time instead of DefineMakeTotal.
                    if (args.Table.ParamId == 78003 || args.Table.ParamId == 78005)
                    {
                        // Each "_к" field reuses the same MeasureParams entry as its counterpart
                        // in the first block, and only the field name differs.
                        args.Fields.Add(new TableFieldInfo("СП_к", TableFieldDataType.Int32));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["tх"], "tх_к", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["tв"], "tв_к", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["t4"], "t4_к", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["t5"], "t5_к", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["t6"], "t6_к", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["Pх"], "Pх_к", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["P4"], "P4_к", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["P5"], "P5_к", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["P6"], "P6_к", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));

                        // Each DefineMakeDelta call in this block passes the same 900000000 as its
                        // second argument.
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qс"], "Qс_к", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double), 900000000);

                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Ти"], "Ти_к", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double), 900000000);
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Тн"], "Тн_к", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double), 900000000);
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Тш"], "Тш_к", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double), 900000000);

                        // Produces "СТ1_к" to "СТ20_к" by concatenating the prefix, the index and
                        // the suffix.
                        for (int i = 1; i <= 20; i++)
                            args.DefineMakeDelta(new TableFieldInfo(string.Concat("СТ", i.ToString(), "_к"), MeasureUnitTypeEnum.Hour, TableFieldDataType.Double), 900000000);

                        args.DefineEventPair(new TableFieldInfo(MeasureParams["НС"], "НС_к", new TableFieldDataType(typeof(Byte[]), 16)));
                        args.DefineEventPair(new TableFieldInfo(MeasureParams["ДС"], "ДС_к", new TableFieldDataType(typeof(Byte[]), 16)));

                        // Unlike the first block, each system here adds volume flow G and mass
                        // flow Gm for all three channels, using cubic metres per hour and tonnes
                        // per hour.
                        for (int i = 1; i <= 2; i++)
                        {
                            // Here the per-system Int32 field is named "СП_Тв" plus the system
                            // number and "_к", which is not the "ТВ_Тв" name used in the first
                            // block.
                            args.Fields.Add(new TableFieldInfo("СП_Тв" + i.ToString() + "_к", TableFieldDataType.Int32));

                            for (int j = 1; j <= 3; j++)
                                args.Fields.Add(new TableFieldInfo(MeasureParams["G" + j.ToString() + "_Тв" + i.ToString()], "G" + j.ToString() + "_Тв" + i.ToString() + "_к", MeasureUnitTypeEnum.MeterCubicHour, TableFieldDataType.Double));
                            for (int j = 1; j <= 3; j++)
                                args.Fields.Add(new TableFieldInfo(MeasureParams["Gm" + j.ToString() + "_Тв" + i.ToString()], "Gm" + j.ToString() + "_Тв" + i.ToString() + "_к", MeasureUnitTypeEnum.TonPerHour, TableFieldDataType.Double));

                            // From this loop on, the order repeats the first block: t1 and t2, dt,
                            // t3, tог, P1 to P3, then V and M deltas, then Q and Qг deltas.
                            for (int j = 1; j <= 2; j++)
                                args.Fields.Add(new TableFieldInfo(MeasureParams["t" + j.ToString() + "_Тв" + i.ToString()], "t" + j.ToString() + "_Тв" + i.ToString() + "_к", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                            args.Fields.Add(new TableFieldInfo("dt_Тв" + i.ToString() + "_к", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                            args.Fields.Add(new TableFieldInfo(MeasureParams["t3_Тв" + i.ToString()], "t3_Тв" + i.ToString() + "_к", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                            args.Fields.Add(new TableFieldInfo("tог_Тв" + i.ToString() + "_к", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));

                            for (int j = 1; j <= 3; j++)
                                args.Fields.Add(new TableFieldInfo(MeasureParams["P" + j.ToString() + "_Тв" + i.ToString()], "P" + j.ToString() + "_Тв" + i.ToString() + "_к", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));

                            for (int j = 1; j <= 3; j++)
                                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V" + j.ToString() + "_Тв" + i.ToString()], "V" + j.ToString() + "_Тв" + i.ToString() + "_к", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double), 900000000);

                            for (int j = 1; j <= 3; j++)
                                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M" + j.ToString() + "_Тв" + i.ToString()], "M" + j.ToString() + "_Тв" + i.ToString() + "_к", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double), 900000000);

                            args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Q_Тв" + i.ToString()], "Q_Тв" + i.ToString() + "_к", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double), 900000000);
                            args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qг_Тв" + i.ToString()], "Qг_Тв" + i.ToString() + "_к", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double), 900000000);
                        }
                    }
                    // A single break ends the shared body for all four table ids.
                    break;
            }
        }

        /// <summary>
        /// Builds the result by OR-ing flags, starting from Ok. Any failed check adds NoSettings,
        /// so several failures still give one NoSettings flag and never an error.
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;

            // All seven named settings must be present. One missing entry is enough to add
            // NoSettings.
            if (equipSettings["Mode1"] == null || equipSettings["Mode2"] == null || equipSettings["UnitCode5"] == null || equipSettings["UnitCode4"] == null || equipSettings["UnitCode3"] == null || equipSettings["UnitCode2"] == null || equipSettings["UnitCode1"] == null) result |= EquipSettingsCheckResultEnum.NoSettings;

            // Integer slot 4 must lie in 0 to 23 and slot 5 in 1 to 28. For example, a value of 29
            // in slot 5 adds NoSettings.
            if (equipSettings[4] < 0 || equipSettings[4] > 23) result |= EquipSettingsCheckResultEnum.NoSettings;
            if (equipSettings[5] < 1 || equipSettings[5] > 28) result |= EquipSettingsCheckResultEnum.NoSettings;

            // Returns Ok only when every check above passed.
            return result;
        }

        /// <summary>
        /// Parses each response and stores its first value under the setting that matches the
        /// response ParamId. Ids not listed in the switch are parsed but ignored.
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<Transport.RequestDef> responses)
        {
            foreach (var response in responses)
            {
                // Parse runs for every response before the switch, including responses whose id is
                // then ignored.
                ResponseData data = ResponseData.Parse(response);

                switch (response.ParamId)
                {
                    case 78001: esProcessInfo.EquipSettingsInfo["Version"] = data.Values[0]; break;   /* Версия */
                    // The serial number goes to TempData, unlike the version, which is stored
                    // through the settings indexer.
                    case 78000: esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = data.Values[0]; break;   /* Заводской номер */

                    case 78015: esProcessInfo.EquipSettingsInfo["UnitCode1"] = data.Values[0]; break;   /* Единицы измерения давления */
                    case 78016: esProcessInfo.EquipSettingsInfo["UnitCode2"] = data.Values[0]; break;   /* Единицы измерения тепла */

                    case 78614: esProcessInfo.EquipSettingsInfo["UnitCode3"] = data.Values[0]; break;   /* Контрольный код настроечной БД */

                    // Contract day and hour go through int.Parse into Units5 and Units4. A value
                    // that is not an integer throws and stops the loop over the remaining
                    // responses.
                    case 78020: esProcessInfo.EquipSettingsInfo.Units5 = int.Parse(data.Values[0]); break;   /* Контрактный день */
                    case 78021: esProcessInfo.EquipSettingsInfo.Units4 = int.Parse(data.Values[0]); break;   /* Контрактный час */

                    // The variable result is declared in this case section. C# scopes it to the
                    // whole switch block, so the 78451 case reuses it without a new declaration.
                    case 78450:
                        int result;
                        if (int.TryParse(data.Values[0], out result))
                        {
                            // Folds numeric codes of 11 and above, except 20, into "11". For
                            // example, "14" becomes "11" and "20" stays. A value that is not an
                            // integer is stored unchanged.
                            if (result >= 11 && result != 20)
                                data.Values[0] = "11";
                        }
                        esProcessInfo.EquipSettingsInfo["Mode1"] = data.Values[0]; break;   /* Mode1 - Схема потребления ТВ1 */
                    // The same folding is applied to system 2, so Mode1 and Mode2 always use the
                    // same code set.
                    case 78451:
                        if (int.TryParse(data.Values[0], out result))
                        {
                            if (result >= 11 && result != 20)
                                data.Values[0] = "11";
                        }
                        esProcessInfo.EquipSettingsInfo["Mode2"] = data.Values[0]; break;   /* Mode2 - Схема потребления ТВ2 */
                }
            }
        }

        /// <summary>
        /// Picks display units for thermal-energy and pressure fields from the stored unit codes
        /// Units2 and Units1. The result is null when the field has no Settings, when its unit
        /// group is neither type, or when the code is outside 0 to 2.
        /// </summary>
        public override TableFieldSettings GetTableFieldSettings(TableFieldInfo tableField, EquipSettingsInfo equipSettings)
        {
            TableFieldSettings result = null;

            // Only fields that carry Settings are considered. Fields added by name only, such as
            // "СТ1", are checked the same way.
            if (tableField.Settings != null)
            {
                if (tableField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.ThermalEnergy)
                {
                    // Code 0, 1 or 2 gives GigaCalorie, GigaJoule or MegaWattHour, in the same
                    // order as the UnitCode2 list in the constructor.
                    switch (equipSettings.Units2)
                    {
                        case 0: result = new TableFieldSettings(MeasureUnitTypeEnum.GigaCalorie); break;
                        case 1: result = new TableFieldSettings(MeasureUnitTypeEnum.GigaJoule); break;
                        case 2: result = new TableFieldSettings(MeasureUnitTypeEnum.MegaWattHour); break;
                    }
                }
                else if (tableField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.Pressure)
                {
                    // Code 0, 1 or 2 gives kgf/cm², MegaPascal or Bar, in the same order as the
                    // UnitCode1 list in the constructor.
                    switch (equipSettings.Units1)
                    {
                        case 0: result = new TableFieldSettings(MeasureUnitTypeEnum.KiloGramForceSquareCentimeter); break;
                        case 1: result = new TableFieldSettings(MeasureUnitTypeEnum.MegaPascal); break;
                        case 2: result = new TableFieldSettings(MeasureUnitTypeEnum.Bar); break;
                    }
                }
            }
            // Null here means this method chose no unit override.
            return result;
        }

        /// <summary>
        /// Names the bits of both status-word groups with one shared table, since any group name
        /// starting with "НС" or "ДС" gets the same definitions. Some bits are also linked to a
        /// common event type and to the channels or parameter they concern.
        /// </summary>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            // A group with any other name gets no events from this method.
            if (args.EquipEventGroup.Name.StartsWith("НС") || args.EquipEventGroup.Name.StartsWith("ДС"))
            {
                // Builds a two-level lookup, system number first and then channel number, because
                // both systems reuse channel numbers 1 to 3. For example, [2][1] is the first
                // channel of system 2.
                var MeasureChannelsByNumber = MeasureSystems.ToDictionary(it => it.Number, it => it.Channels.ToDictionary(ch => ch.Number));

                // Bits 0 and 1 carry a common meaning, while bits 2 to 6 have text only.
                args.DefineEquipEvent(0, "Разряд батареи (Uб < 3,2 В)")
                    .DefineMeaning(CommonEventTypeEnum.LowBattery_Equip);
                args.DefineEquipEvent(1, "Отсутствие напряжения на разъеме X1 тепловычислителя")
                    .DefineMeaning(CommonEventTypeEnum.ExternalPowerLack_Equip);
                args.DefineEquipEvent(2, "Перегрузка по цепям питания датчиков расхода");
                args.DefineEquipEvent(3, "Изменение сигнала на порту D1 (разъем X4)");
                args.DefineEquipEvent(4, "Изменение сигнала на порту D2 (разъем X6)");
                args.DefineEquipEvent(5, "Изменение сигнала на порту D3 (разъем X5)");
                args.DefineEquipEvent(6, "Изменение сигнала на порту D4 (разъем X7)");

                // Sensors 1 to 6 map onto the two systems: 1 to 3 go to system 1, channels 1 to 3,
                // and 4 to 6 go to system 2, channels 1 to 3. For example, i = 5 gives ms = 2 and
                // mc = 2.
                for (int i = 1; i <= 6; i++)
                {
                    int ms, mc;
                    if (i <= 3)
                    {
                        ms = 1;
                        mc = i;
                    }
                    else
                    {
                        ms = 2;
                        mc = i - 3;
                    }
                    // Temperature bits are 7 to 12 and pressure bits 13 to 18, one per sensor. For
                    // sensor i = 4 these are bits 10 and 16, both linked to system 2, channel 1.
                    args.DefineEquipEvent(7 + i - 1, string.Format("Датчик ТС{0} вне диапазона 0…176 °C или -50…176°C (при измерении t4, t5, t6)", i.ToString()))
                        .DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature, MeasureChannelsByNumber[ms][mc]);
                    args.DefineEquipEvent(13 + i - 1, string.Format("Датчик ПД{0} вне диапазона 0…1,03ВП{0}", i.ToString()))
                        .DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Pressure, MeasureChannelsByNumber[ms][mc]);
                    // Flow uses three bits per sensor, starting at 19: high, low and below cutoff.
                    // Sensor 1 uses 19 to 21 and sensor 6 uses 34 to 36. Only the high and low
                    // bits carry a meaning.
                    args.DefineEquipEvent(19 + (i - 1) * 3, string.Format("Расход через ВС{0} выше верхнего предела Gв{0}", i.ToString()))
                        .DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, MeasureChannelsByNumber[ms][mc]);
                    args.DefineEquipEvent(20 + (i - 1) * 3, string.Format("Расход через ВС{0} ниже нижнего предела Gн{0}", i.ToString()))
                        .DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, MeasureChannelsByNumber[ms][mc]);
                    args.DefineEquipEvent(21 + (i - 1) * 3, string.Format("Расход через ВС{0} ниже отсечки самохода Gотс{0}", i.ToString()));
                }

                // Five text-only bits, 37 to 41, one per control index 1 to 5.
                for (int i = 1; i <= 5; i++)
                    args.DefineEquipEvent(37 + i - 1, string.Format("Значение контролируемого параметра, определяемого КУ{0} вне диапазона УН{0}…УВ{0}", i.ToString()));

                args.DefineEquipEvent(42, "Ошибка описания температурного графика");
                args.DefineEquipEvent(43, "Ошибка связи с сервером");
                args.DefineEquipEvent(44, "Используется альтернативная схема учета, назначенная параметром СА1");
                args.DefineEquipEvent(45, "Используется альтернативная схема учета, назначенная параметром СА2");

                // Per-system bits start at 64 for system 1 and 80 for system 2. Six bits follow in
                // the same order, so bit 67 and bit 83 are the two Qч<0 events.
                for (int i = 1; i <= 2; i++)
                {
                    // The mass-difference event is linked to channels 1 and 2 of the same system,
                    // taken from the lookup built above.
                    args.DefineEquipEvent(i == 1 ? 64 : 80, string.Format("ТВ{0}. Диагностика отрицательного значения разности часовых масс теплоносителя (М1ч–М2ч), выходящего за допустимые пределы, т.е. при (М1ч–М2ч)<(–НМ)*М1ч", i.ToString()))
                        .DefineMeaning(CommonEventTypeEnum.ReverseMoreDirect_Weight, MeasureChannelsByNumber[i][1], MeasureChannelsByNumber[i][2]);
                    args.DefineEquipEvent(i == 1 ? 65 : 81, string.Format("ТВ{0}. Значение разности часовых масс (М1ч–М2ч) находится в пределах (-НМ)*М1ч < (М1ч–М2ч) < 0", i.ToString()));
                    args.DefineEquipEvent(i == 1 ? 66 : 82, string.Format("ТВ{0}. Значение разности часовых масс (М1ч–М2ч) находится в пределах 0 < (М1ч–М2ч) < НМ*М1ч", i.ToString()));
                    // The negative-heat event is linked to that system's "Q_Тв" parameter, not to
                    // a channel.
                    args.DefineEquipEvent(i == 1 ? 67 : 83, string.Format("ТВ{0}. Отрицательное значение часового количества тепловой энергии (Qч<0)", i.ToString()))
                        .DefineMeaning(CommonEventTypeEnum.Minus_ThermalEnergyConsumed, MeasureParams["Q_Тв" + i.ToString()]);
                    args.DefineEquipEvent(i == 1 ? 68 : 84, string.Format("ТВ{0}. Разность температур ниже допустимого предела (dt<Уdt)", i.ToString()))
                        .DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_DifferenceOfTemperatures_Lo, MeasureChannelsByNumber[i][1], MeasureChannelsByNumber[i][2]);
                    args.DefineEquipEvent(i == 1 ? 69 : 85, string.Format("ТВ{0}. Температура теплоносителя в обратном трубопроводе выше рассчитанной по температурному графику", i.ToString()));
                }
            }
        }

        /// <summary>
        /// Registers decoders that turn raw device strings into readable text for the listed
        /// parameter ids. DefineValues maps fixed codes to labels, and DefineFunc runs a lambda.
        /// Most lambdas return the input unchanged when its length or content does not fit the
        /// expected format.
        /// </summary>
        protected override void OnDefineEquipTypeParamInfos(DefineEquipTypeParamInfosEventArgs args)
        {
            // Scheme codes 0 to 10 and 20 become "СП" plus the number, and any other code gives
            // the not-metered label. The value goes through byte.Parse, so text that is not a
            // number in 0 to 255 throws.
            args.Define(78450, 78451).DefineFunc(strValue =>
            {
                byte value = byte.Parse(strValue);
                if (value >= 0 && value <= 10 || value == 20)
                    return string.Format("СП{0}", value);
                else
                    return "Учет не ведется";
            });
            // Takes a 4-character value as two 2-digit scheme codes, one per system. For example,
            // "0320" becomes "СП ТВ1: СП3; СП ТВ2: СП20". Any other length is returned unchanged.
            args.Define(78010, 78011, 78013).DefineFunc(strValue =>
            {
                // The length check guards both Substring calls. Each half still goes through
                // byte.Parse.
                if (strValue.Length == 4)
                {
                    byte value;
                    string s1;
                    value = byte.Parse(strValue.Substring(0, 2));
                    if (value >= 0 && value <= 10 || value == 20)
                        s1 = string.Format("СП{0}", value);
                    else
                        s1 = "Учет не ведется";
                    // The second code is decoded with the same rule as the first, which is 0 to 10
                    // or 20.
                    value = byte.Parse(strValue.Substring(2, 2));
                    string s2;
                    if (value >= 0 && value <= 10 || value == 20)
                        s2 = string.Format("СП{0}", value);
                    else
                        s2 = "Учет не ведется";
                    // The input string is overwritten with the formatted pair and then returned.
                    strValue = string.Format("СП ТВ1: {0}; СП ТВ2: {1}", s1, s2);
                }
                return strValue;
            });
            // The same unit labels as the UnitCode1 and UnitCode2 lists, given here as code and
            // label pairs for display.
            args.Define(78015).DefineValues((0, "кгс/см2"), (1, "МПа"), (2, "бар"));

            args.Define(78016).DefineValues((0, "Гкал"), (1, "ГДж"), (2, "МВт*ч"));

            // Given as a plain label list rather than as code and label pairs.
            args.Define(78022).DefineValues("выключено", "включено");
            args.Define(78025).DefineValues((0, "100П"), (1, "Pt100"), (2, "100М (обозначение по ГОСТ 6651 – 2009)"));
            // The six temperature-input ids 78026 to 78031 share codes 0 and 2 to 6. Only code 1
            // differs, naming t1, t2 or t3 of system 1 or 2.
            args.Define(78026).DefineValues((0, "датчик не используется"), (1, "датчик используется для измерения t1 по ТВ1"), (2, "датчик используется для измерения tx"), (3, "датчик используется для измерения tв"), (4, "датчик используется для измерения t4"), (5, "датчик используется для измерения t5"), (6, "датчик используется для измерения t6"));
            args.Define(78027).DefineValues((0, "датчик не используется"), (1, "датчик используется для измерения t2 по ТВ1"), (2, "датчик используется для измерения tx"), (3, "датчик используется для измерения tв"), (4, "датчик используется для измерения t4"), (5, "датчик используется для измерения t5"), (6, "датчик используется для измерения t6"));
            args.Define(78028).DefineValues((0, "датчик не используется"), (1, "датчик используется для измерения t3 по ТВ1"), (2, "датчик используется для измерения tx"), (3, "датчик используется для измерения tв"), (4, "датчик используется для измерения t4"), (5, "датчик используется для измерения t5"), (6, "датчик используется для измерения t6"));
            args.Define(78029).DefineValues((0, "датчик не используется"), (1, "датчик используется для измерения t1 по ТВ2"), (2, "датчик используется для измерения tx"), (3, "датчик используется для измерения tв"), (4, "датчик используется для измерения t4"), (5, "датчик используется для измерения t5"), (6, "датчик используется для измерения t6"));
            args.Define(78030).DefineValues((0, "датчик не используется"), (1, "датчик используется для измерения t2 по ТВ2"), (2, "датчик используется для измерения tx"), (3, "датчик используется для измерения tв"), (4, "датчик используется для измерения t4"), (5, "датчик используется для измерения t5"), (6, "датчик используется для измерения t6"));
            args.Define(78031).DefineValues((0, "датчик не используется"), (1, "датчик используется для измерения t3 по ТВ2"), (2, "датчик используется для измерения tx"), (3, "датчик используется для измерения tв"), (4, "датчик используется для измерения t4"), (5, "датчик используется для измерения t5"), (6, "датчик используется для измерения t6"));
            // The pressure-input ids use even numbers, 78032 to 78042. As with the temperature
            // inputs, only code 1 names the channel and system.
            args.Define(78032).DefineValues((0, "датчик не используется"), (1, "датчик используется для измерения P1 по ТВ1"), (2, "датчик используется для измерения Px"), (3, "датчик используется для измерения P4"), (4, "датчик используется для измерения P5"), (5, "датчик используется для измерения P6"));
            args.Define(78034).DefineValues((0, "датчик не используется"), (1, "датчик используется для измерения P2 по ТВ1"), (2, "датчик используется для измерения Px"), (3, "датчик используется для измерения P4"), (4, "датчик используется для измерения P5"), (5, "датчик используется для измерения P6"));
            args.Define(78036).DefineValues((0, "датчик не используется"), (1, "датчик используется для измерения P3 по ТВ1"), (2, "датчик используется для измерения Px"), (3, "датчик используется для измерения P4"), (4, "датчик используется для измерения P5"), (5, "датчик используется для измерения P6"));
            args.Define(78038).DefineValues((0, "датчик не используется"), (1, "датчик используется для измерения P1 по ТВ2"), (2, "датчик используется для измерения Px"), (3, "датчик используется для измерения P4"), (4, "датчик используется для измерения P5"), (5, "датчик используется для измерения P6"));
            args.Define(78040).DefineValues((0, "датчик не используется"), (1, "датчик используется для измерения P2 по ТВ2"), (2, "датчик используется для измерения Px"), (3, "датчик используется для измерения P4"), (4, "датчик используется для измерения P5"), (5, "датчик используется для измерения P6"));
            args.Define(78042).DefineValues((0, "датчик не используется"), (1, "датчик используется для измерения P3 по ТВ2"), (2, "датчик используется для измерения Px"), (3, "датчик используется для измерения P4"), (4, "датчик используется для измерения P5"), (5, "датчик используется для измерения P6"));

            // A 2-character value is decoded as interface digit then speed digit. For example,
            // "13" gives the AT-modem label and "19200 бит/с". A digit with no case keeps its raw
            // character.
            args.Define(78070).DefineFunc(strValue =>
            {
                // Other lengths are returned unchanged.
                if (strValue.Length == 2)
                {
                    string s2 = strValue.Substring(0, 1);
                    switch (s2)
                    {
                        case "0":
                            s2 = "компьютер, адаптеры АПС45, АДС98, АДС99"; break;
                        case "1":
                            s2 = "АТ-модем (телефонный или GSM-модем в режиме CSD)"; break;
                    }
                    // The speed digit accepts 0 to 5 here, while 78071 also accepts 6.
                    string s3 = strValue.Substring(1, 1);
                    switch (s3)
                    {
                        case "0":
                            s3 = "2400 бит/с"; break;
                        case "1":
                            s3 = "4800 бит/с"; break;
                        case "2":
                            s3 = "9600 бит/с"; break;
                        case "3":
                            s3 = "19200 бит/с"; break;
                        case "4":
                            s3 = "38400 бит/с"; break;
                        case "5":
                            s3 = "57600 бит/с"; break;
                    }
                    // The joined result replaces the input and is returned.
                    strValue = string.Format("{0}; {1}", s2, s3);
                }
                return strValue;
            });
            // A 3-character value adds a third digit for flow control, and the interface digit
            // also accepts 2 and 3. For example, "261" gives the TCP-server mode, "115200 бит/с"
            // and RTS/CTS on.
            args.Define(78071).DefineFunc(strValue =>
            {
                if (strValue.Length == 3)
                {
                    string s2 = strValue.Substring(0, 1);
                    switch (s2)
                    {
                        case "0":
                            s2 = "компьютер, адаптеры АПС45, АДС98, АДС99"; break;
                        case "1":
                            s2 = "АТ-модем (телефонный или GSM-модем в режиме CSD)"; break;
                        case "2":
                            s2 = "АТ-модем (режим ТСP-сервера)"; break;
                        case "3":
                            s2 = "АТ-модем (режим ТСP-клиента)"; break;
                    }
                    string s3 = strValue.Substring(1, 1);
                    switch (s3)
                    {
                        case "0":
                            s3 = "2400 бит/с"; break;
                        case "1":
                            s3 = "4800 бит/с"; break;
                        case "2":
                            s3 = "9600 бит/с"; break;
                        case "3":
                            s3 = "19200 бит/с"; break;
                        case "4":
                            s3 = "38400 бит/с"; break;
                        case "5":
                            s3 = "57600 бит/с"; break;
                        case "6":
                            s3 = "115200 бит/с"; break;
                    }
                    // The third digit chooses between flow control off and RTS/CTS on.
                    string s4 = strValue.Substring(2, 1);
                    switch (s4)
                    {
                        case "0":
                            s4 = "управление потоком выключено"; break;
                        case "1":
                            s4 = "управление потоком (RTS/CTS) включено"; break;
                    }
                    strValue = string.Format("{0}; {1}; {2}", s2, s3, s4);
                }
                return strValue;
            });
            // Same two-digit layout as 78070, but the first digit has a different label set.
            args.Define(78072).DefineFunc(strValue =>
            {
                if (strValue.Length == 2)
                {
                    string s1 = strValue.Substring(0, 1);
                    switch (s1)
                    {
                        case "0":
                            s1 = "адаптер АПС71"; break;
                        case "1":
                            s1 = "зарезервировано"; break;
                    }
                    string s2 = strValue.Substring(1, 1);
                    switch (s2)
                    {
                        case "0":
                            s2 = "2400 бит/с"; break;
                        case "1":
                            s2 = "4800 бит/с"; break;
                        case "2":
                            s2 = "9600 бит/с"; break;
                        case "3":
                            s2 = "19200 бит/с"; break;
                        case "4":
                            s2 = "38400 бит/с"; break;
                        case "5":
                            s2 = "57600 бит/с"; break;
                    }
                    strValue = string.Format("{0}; {1}", s1, s2);
                }
                return strValue;
            });
            // The odd ids 78073 and 78075 accept codes 0 to 2, while 78074 and 78076 also accept
            // output modes 3 and 4.
            args.Define(78073).DefineValues((0, "контроль на входе отключен"), (1, "активизация ДС03 при наличии сигнала"), (2, "активизация ДС03 при отсутствии сигнала"));
            args.Define(78074).DefineValues((0, "контроль на входе отключен"), (1, "активизация ДС04 при наличии сигнала"), (2, "активизация ДС04 при отсутствии сигнала"), (3, "дискретный выход, состояние определяется совокупностью активных событий и параметром АКД1"), (4, "дискретный выход, нормальное состояние - замкнтуо, размыкается при событии из АКД1"));
            args.Define(78075).DefineValues((0, "контроль на входе отключен"), (1, "активизация ДС05 при наличии сигнала"), (2, "активизация ДС05 при отсутствии сигнала"));
            args.Define(78076).DefineValues((0, "контроль на входе отключен"), (1, "активизация ДС06 при наличии сигнала"), (2, "активизация ДС06 при отсутствии сигнала"), (3, "дискретный выход, состояние определяется совокупностью активных событий и параметром АКД2"), (4, "дискретный выход, нормальное состояние - замкнтуо, размыкается при событии из АКД2"));

            // Two characters, one per system, each 0 or 1. For example, "10" gives control of t2
            // against t1 for system 1 and control off for system 2.
            args.Define(78100).DefineFunc(strValue =>
            {
                if (strValue.Length == 2)
                {
                    string[] switches = new string[2];
                    // A character other than 0 or 1 leaves its entry null, so that part of the
                    // output is empty.
                    for (int i = 0; i <= 1; i++)
                    {
                        switch (strValue.Substring(i, 1))
                        {
                            case "0":
                                switches[i] = "контроль отключен"; break;
                            case "1":
                                switches[i] = "контроль t2 в зависимости от t1"; break;
                        }
                    }
                    strValue = "ТВ1: " + switches[0] + "; ТВ2: " + switches[1];
                }
                return strValue;
            });
            // Exact three-character codes are matched. The 0xx codes cover the device-wide values,
            // 1xx system 1 and 2xx system 2. An unmatched code is returned as is.
            args.Define(78111, 78114, 78117, 78120, 78123).DefineFunc(strValue =>
            {
                switch (strValue)
                {
                    case "000": strValue = "контроль выключен"; break;
                    case "001": strValue = "контроль tх"; break;
                    case "002": strValue = "контроль tв"; break;
                    case "003": strValue = "контроль t4"; break;
                    case "004": strValue = "контроль t5"; break;
                    case "005": strValue = "контроль t6"; break;
                    case "006": strValue = "контроль Px"; break;
                    case "007": strValue = "контроль P4"; break;
                    case "008": strValue = "контроль P5"; break;
                    case "009": strValue = "контроль P6"; break;
                    case "100": strValue = "контроль G1 по ТВ1"; break;
                    case "101": strValue = "контроль G2 по ТВ1"; break;
                    case "102": strValue = "контроль G3 по ТВ1"; break;
                    case "103": strValue = "контроль Gм1 по ТВ1"; break;
                    case "104": strValue = "контроль Gм2 по ТВ1"; break;
                    case "105": strValue = "контроль Gм3 по ТВ1"; break;
                    case "106": strValue = "контроль t1 по ТВ1"; break;
                    case "107": strValue = "контроль t2 по ТВ1"; break;
                    case "108": strValue = "контроль dt по ТВ1"; break;
                    case "109": strValue = "контроль t3 по ТВ1"; break;
                    case "110": strValue = "контроль tог по ТВ1"; break;
                    case "111": strValue = "контроль P1 по ТВ1"; break;
                    case "112": strValue = "контроль P2 по ТВ1"; break;
                    case "113": strValue = "контроль P3 по ТВ1"; break;
                    case "200": strValue = "контроль G1 по ТВ2"; break;
                    case "201": strValue = "контроль G2 по ТВ2"; break;
                    case "202": strValue = "контроль G3 по ТВ2"; break;
                    case "203": strValue = "контроль Gм1 по ТВ2"; break;
                    case "204": strValue = "контроль Gм2 по ТВ2"; break;
                    case "205": strValue = "контроль Gм3 по ТВ2"; break;
                    case "206": strValue = "контроль t1 по ТВ2"; break;
                    case "207": strValue = "контроль t2 по ТВ2"; break;
                    case "208": strValue = "контроль dt по ТВ2"; break;
                    case "209": strValue = "контроль t3 по ТВ2"; break;
                    case "210": strValue = "контроль tог по ТВ2"; break;
                    case "211": strValue = "контроль P1 по ТВ2"; break;
                    case "212": strValue = "контроль P2 по ТВ2"; break;
                    case "213": strValue = "контроль P3 по ТВ2"; break;
                }
                return strValue;
            });

            // Each signed integer in the value is decoded as an index into a heat-quantity table
            // and joined with signs. For example, "1 2 -3" gives "QТВ2+QгТВ1-QгТВ2". A value with
            // no digits is returned unchanged.
            args.Define(78126).DefineFunc(strValue =>
            {
                // The pattern matches optionally negative digit runs, so spaces, commas or other
                // characters between numbers act only as separators.
                Regex regex = new Regex(@"-?\d+");
                MatchCollection collection = regex.Matches(strValue);
                if (collection.Count > 0)
                {
                    string number = "";
                    string paramAbrev = "";
                    string sign = "";
                    string result = "";
                    // sign and paramAbrev are declared outside the loop, so each keeps its last
                    // value unless a branch below resets it.
                    for (int i = 0; i < collection.Count; i++)
                    {
                        number = collection[i].Value;
                        // The absolute value picks the abbreviation, so -2 and 2 both name QгТВ1,
                        // and only the sign step below tells them apart.
                        switch (Math.Abs(int.Parse(number)))
                        {
                            case 0: paramAbrev = "QТВ1"; break;
                            case 1: paramAbrev = "QТВ2"; break;
                            case 2: paramAbrev = "QгТВ1"; break;
                            case 3: paramAbrev = "QгТВ2"; break;
                        }
                        // A negative term always gets "-". A positive term gets "+" except in
                        // first position, where sign keeps its starting empty value.
                        if (int.Parse(number) < 0)
                            sign = "-";
                        else if (i != 0)
                            sign = "+";
                        result = result + sign + paramAbrev;
                    }
                    strValue = result;
                }
                return strValue;
            });

            // Three characters, one per pressure P1 to P3, each marking the sensor as used or not
            // used.
            args.Define(78200, 78201).DefineFunc(strValue =>
            {
                if (strValue.Length == 3)
                {
                    string[] switches = new string[3];
                    for (int i = 0; i <= 2; i++)
                    {
                        switch (strValue.Substring(i, 1))
                        {
                            case "0":
                                switches[i] = "не используются"; break;
                            case "1":
                                switches[i] = "используются"; break;
                        }
                    }
                    strValue = string.Format("P1: {0}; P2: {1}; P3: {2}", switches[0], switches[1], switches[2]);
                }
                return strValue;
            });

            // The four ids share one plain label list.
            args.Define(78252, 78253, 78254, 78255).DefineValues("выключено", "включено");

            // The six flow-assignment ids share codes 0 to 6, where code n names input ВС n.
            args.Define(78300, 78301, 78303, 78304, 78305, 78306).DefineValues(
                (0, "расход и объем не измеряются"),
                (1, "расход и объем измеряются преобразователем, подключенным ко входу ВС1"),
                (2, "расход и объем измеряются преобразователем, подключенным ко входу ВС2"),
                (3, "расход и объем измеряются преобразователем, подключенным ко входу ВС3"),
                (4, "расход и объем измеряются преобразователем, подключенным ко входу ВС4"),
                (5, "расход и объем измеряются преобразователем, подключенным ко входу ВС5"),
                (6, "расход и объем измеряются преобразователем, подключенным ко входу ВС6")
            );

            args.Define(78307, 78308, 78309, 78310, 78311, 78312).DefineValues(
                (0, "температура не измеряется"),
                (1, "температура измеряется преобразователем, подключенным ко входу ТС1"),
                (2, "температура измеряется преобразователем, подключенным ко входу ТС2"),
                (3, "температура измеряется преобразователем, подключенным ко входу ТС3"),
                (4, "температура измеряется преобразователем, подключенным ко входу ТС4"),
                (5, "температура измеряется преобразователем, подключенным ко входу ТС5"),
                (6, "температура измеряется преобразователем, подключенным ко входу ТС6")
            );

            args.Define(78313, 78314, 78315, 78316, 78317, 78318).DefineValues(
                (0, "давление не измеряется"),
                (1, "давление измеряется преобразователем, подключенным ко входу ПД1"),
                (2, "давление измеряется преобразователем, подключенным ко входу ПД2"),
                (3, "давление измеряется преобразователем, подключенным ко входу ПД3"),
                (4, "давление измеряется преобразователем, подключенным ко входу ПД4"),
                (5, "давление измеряется преобразователем, подключенным ко входу ПД5"),
                (6, "давление измеряется преобразователем, подключенным ко входу ПД6")
            );

            // Same signed-index parsing as 78126, but indexes 0 to 8 map to the products of M1 to
            // M3 with ρ1 to ρ3. Index = 3 × (mass − 1) + (density − 1), so 5 is "M2/ρ3".
            args.Define(78319, 78320).DefineFunc(strValue =>
            {
                Regex regex = new Regex(@"-?\d+");
                MatchCollection collection = regex.Matches(strValue);
                if (collection.Count > 0)
                {
                    string number = "";
                    string paramAbrev = "";
                    string sign = "";
                    string result = "";
                    for (int i = 0; i < collection.Count; i++)
                    {
                        number = collection[i].Value;
                        switch (Math.Abs(int.Parse(number)))
                        {
                            case 0: paramAbrev = "M1/ρ1"; break;
                            case 1: paramAbrev = "M1/ρ2"; break;
                            case 2: paramAbrev = "M1/ρ3"; break;
                            case 3: paramAbrev = "M2/ρ1"; break;
                            case 4: paramAbrev = "M2/ρ2"; break;
                            case 5: paramAbrev = "M2/ρ3"; break;
                            case 6: paramAbrev = "M3/ρ1"; break;
                            case 7: paramAbrev = "M3/ρ2"; break;
                            case 8: paramAbrev = "M3/ρ3"; break;
                        }
                        if (int.Parse(number) < 0)
                            sign = "-";
                        else if (i != 0)
                            sign = "+";
                        result = result + sign + paramAbrev;
                    }
                    strValue = result;
                }
                return strValue;
            });

            // The same signed-index parsing, with indexes 0 to 3 mapped to t1, t2, t3 and tx. For
            // example, "0 -1" gives "t1-t2".
            args.Define(78321, 78322).DefineFunc(strValue =>
            {
                Regex regex = new Regex(@"-?\d+");
                MatchCollection collection = regex.Matches(strValue);
                if (collection.Count > 0)
                {
                    string number = "";
                    string paramAbrev = "";
                    string sign = "";
                    string result = "";
                    for (int i = 0; i < collection.Count; i++)
                    {
                        number = collection[i].Value;
                        switch (Math.Abs(int.Parse(number)))
                        {
                            case 0: paramAbrev = "t1"; break;
                            case 1: paramAbrev = "t2"; break;
                            case 2: paramAbrev = "t3"; break;
                            case 3: paramAbrev = "tx"; break;
                        }
                        if (int.Parse(number) < 0)
                            sign = "-";
                        else if (i != 0)
                            sign = "+";
                        result = result + sign + paramAbrev;
                    }
                    strValue = result;
                }
                return strValue;
            });

            // The same parsing for six ids, with indexes 0 to 2 mapped to M1 to M3.
            args.Define(78323, 78324, 78325, 78326, 78327, 78328).DefineFunc(strValue =>
            {
                Regex regex = new Regex(@"-?\d+");
                MatchCollection collection = regex.Matches(strValue);
                if (collection.Count > 0)
                {
                    string number = "";
                    string paramAbrev = "";
                    string sign = "";
                    string result = "";
                    for (int i = 0; i < collection.Count; i++)
                    {
                        number = collection[i].Value;
                        switch (Math.Abs(int.Parse(number)))
                        {
                            case 0: paramAbrev = "M1"; break;
                            case 1: paramAbrev = "M2"; break;
                            case 2: paramAbrev = "M3"; break;
                        }
                        if (int.Parse(number) < 0)
                            sign = "-";
                        else if (i != 0)
                            sign = "+";
                        result = result + sign + paramAbrev;
                    }
                    strValue = result;
                }
                return strValue;
            });

            // Indexes 0 to 11 form four densities per volume: index = 4 × (volume − 1) + density
            // slot, where slot 3 is ρx. For example, 6 is "ρ3*V2".
            args.Define(78329, 78330, 78331, 78332).DefineFunc(strValue =>
            {
                Regex regex = new Regex(@"-?\d+");
                MatchCollection collection = regex.Matches(strValue);
                if (collection.Count > 0)
                {
                    string number = "";
                    string paramAbrev = "";
                    string sign = "";
                    string result = "";
                    for (int i = 0; i < collection.Count; i++)
                    {
                        number = collection[i].Value;
                        switch (Math.Abs(int.Parse(number)))
                        {
                            case 0: paramAbrev = "ρ1*V1"; break;
                            case 1: paramAbrev = "ρ2*V1"; break;
                            case 2: paramAbrev = "ρ3*V1"; break;
                            case 3: paramAbrev = "ρx*V1"; break;
                            case 4: paramAbrev = "ρ1*V2"; break;
                            case 5: paramAbrev = "ρ2*V2"; break;
                            case 6: paramAbrev = "ρ3*V2"; break;
                            case 7: paramAbrev = "ρx*V2"; break;
                            case 8: paramAbrev = "ρ1*V3"; break;
                            case 9: paramAbrev = "ρ2*V3"; break;
                            case 10: paramAbrev = "ρ3*V3"; break;
                            case 11: paramAbrev = "ρx*V3"; break;
                        }
                        if (int.Parse(number) < 0)
                            sign = "-";
                        else if (i != 0)
                            sign = "+";
                        result = result + sign + paramAbrev;
                    }
                    strValue = result;
                }
                return strValue;
            });

            // The same table as 78329 to 78332, plus index 12 for "dM".
            args.Define(78333, 78334).DefineFunc(strValue =>
            {
                Regex regex = new Regex(@"-?\d+");
                MatchCollection collection = regex.Matches(strValue);
                if (collection.Count > 0)
                {
                    string number = "";
                    string paramAbrev = "";
                    string sign = "";
                    string result = "";
                    for (int i = 0; i < collection.Count; i++)
                    {
                        number = collection[i].Value;
                        switch (Math.Abs(int.Parse(number)))
                        {
                            case 0: paramAbrev = "ρ1*V1"; break;
                            case 1: paramAbrev = "ρ2*V1"; break;
                            case 2: paramAbrev = "ρ3*V1"; break;
                            case 3: paramAbrev = "ρx*V1"; break;
                            case 4: paramAbrev = "ρ1*V2"; break;
                            case 5: paramAbrev = "ρ2*V2"; break;
                            case 6: paramAbrev = "ρ3*V2"; break;
                            case 7: paramAbrev = "ρx*V2"; break;
                            case 8: paramAbrev = "ρ1*V3"; break;
                            case 9: paramAbrev = "ρ2*V3"; break;
                            case 10: paramAbrev = "ρ3*V3"; break;
                            case 11: paramAbrev = "ρx*V3"; break;
                            // The extra index 12 is the only difference from the previous decoder.
                            case 12: paramAbrev = "dM"; break;
                        }
                        if (int.Parse(number) < 0)
                            sign = "-";
                        else if (i != 0)
                            sign = "+";
                        result = result + sign + paramAbrev;
                    }
                    strValue = result;
                }
                return strValue;
            });

            // Indexes 0 to 15 form four enthalpy terms per mass source: index = 4 × source + slot,
            // with sources M1, M2, M3 and dM and slot 3 as hx. For example, 13 is "dM*h2".
            args.Define(78335, 78336, 78337, 78338).DefineFunc(strValue =>
            {
                Regex regex = new Regex(@"-?\d+");
                MatchCollection collection = regex.Matches(strValue);
                if (collection.Count > 0)
                {
                    string number = "";
                    string paramAbrev = "";
                    string sign = "";
                    string result = "";
                    for (int i = 0; i < collection.Count; i++)
                    {
                        number = collection[i].Value;
                        switch (Math.Abs(int.Parse(number)))
                        {
                            case 0: paramAbrev = "M1*h1"; break;
                            case 1: paramAbrev = "M1*h2"; break;
                            case 2: paramAbrev = "M1*h3"; break;
                            case 3: paramAbrev = "M1*hx"; break;
                            case 4: paramAbrev = "M2*h1"; break;
                            case 5: paramAbrev = "M2*h2"; break;
                            case 6: paramAbrev = "M2*h3"; break;
                            case 7: paramAbrev = "M2*hx"; break;
                            case 8: paramAbrev = "M3*h1"; break;
                            case 9: paramAbrev = "M3*h2"; break;
                            case 10: paramAbrev = "M3*h3"; break;
                            case 11: paramAbrev = "M3*hx"; break;
                            case 12: paramAbrev = "dM*h1"; break;
                            case 13: paramAbrev = "dM*h2"; break;
                            case 14: paramAbrev = "dM*h3"; break;
                            case 15: paramAbrev = "dM*hx"; break;
                        }
                        if (int.Parse(number) < 0)
                            sign = "-";
                        else if (i != 0)
                            sign = "+";
                        result = result + sign + paramAbrev;
                    }
                    strValue = result;
                }
                return strValue;
            });

            // The code goes through byte.Parse, so 0 gives "разомкнуто" and 1 gives "замкнуто".
            // Other numbers stay as the raw string, and text that is not a number in 0 to 255
            // throws.
            args.Define(78601, 78603, 78609).DefineFunc(strValue =>
            {
                switch (byte.Parse(strValue))
                {
                    case 0: strValue = "разомкнуто"; break;
                    case 1: strValue = "замкнуто"; break;
                }
                return strValue;
            });

            // The same 0 or 1 parsing, with no and yes labels.
            args.Define(78602, 78607, 78608, 78610, 78613).DefineFunc(strValue =>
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
        /// Registers the device's database parameter ids, each with the same empty first argument.
        /// </summary>
        protected override void OnDefineEquipDatabaseParams(DefineEquipDatabaseParamsEventArgs args)
        {
            // Covers 78010 to 78018, then 78020 to 78126 in unbroken order.
            args.Define("", 78010);
            args.Define("", 78011);
            args.Define("", 78012);
            args.Define("", 78013);
            args.Define("", 78014);
            args.Define("", 78015);
            args.Define("", 78016);
            args.Define("", 78017);
            args.Define("", 78018);
            args.Define("", 78020);
            args.Define("", 78021);
            args.Define("", 78022);
            args.Define("", 78023);
            args.Define("", 78024);
            args.Define("", 78025);
            args.Define("", 78026);
            args.Define("", 78027);
            args.Define("", 78028);
            args.Define("", 78029);
            args.Define("", 78030);
            args.Define("", 78031);
            args.Define("", 78032);
            args.Define("", 78033);
            args.Define("", 78034);
            args.Define("", 78035);
            args.Define("", 78036);
            args.Define("", 78037);
            args.Define("", 78038);
            args.Define("", 78039);
            args.Define("", 78040);
            args.Define("", 78041);
            args.Define("", 78042);
            args.Define("", 78043);
            args.Define("", 78044);
            args.Define("", 78045);
            args.Define("", 78046);
            args.Define("", 78047);
            args.Define("", 78048);
            args.Define("", 78049);
            args.Define("", 78050);
            args.Define("", 78051);
            args.Define("", 78052);
            args.Define("", 78053);
            args.Define("", 78054);
            args.Define("", 78055);
            args.Define("", 78056);
            args.Define("", 78057);
            args.Define("", 78058);
            args.Define("", 78059);
            args.Define("", 78060);
            args.Define("", 78061);
            args.Define("", 78062);
            args.Define("", 78063);
            args.Define("", 78064);
            args.Define("", 78065);
            args.Define("", 78066);
            args.Define("", 78067);
            args.Define("", 78068);
            args.Define("", 78069);
            args.Define("", 78070);
            args.Define("", 78071);
            args.Define("", 78072);
            args.Define("", 78073);
            args.Define("", 78074);
            args.Define("", 78075);
            args.Define("", 78076);
            args.Define("", 78077);
            args.Define("", 78078);
            args.Define("", 78079);
            args.Define("", 78080);
            args.Define("", 78081);
            args.Define("", 78082);
            args.Define("", 78083);
            args.Define("", 78084);
            args.Define("", 78085);
            args.Define("", 78086);
            args.Define("", 78087);
            args.Define("", 78088);
            args.Define("", 78089);
            args.Define("", 78090);
            args.Define("", 78091);
            args.Define("", 78092);
            args.Define("", 78093);
            args.Define("", 78094);
            args.Define("", 78095);
            args.Define("", 78096);
            args.Define("", 78097);
            args.Define("", 78098);
            args.Define("", 78099);
            args.Define("", 78100);
            args.Define("", 78101);
            args.Define("", 78102);
            args.Define("", 78103);
            args.Define("", 78104);
            args.Define("", 78105);
            args.Define("", 78106);
            args.Define("", 78107);
            args.Define("", 78108);
            args.Define("", 78109);
            args.Define("", 78110);
            args.Define("", 78111);
            args.Define("", 78112);
            args.Define("", 78113);
            args.Define("", 78114);
            args.Define("", 78115);
            args.Define("", 78116);
            args.Define("", 78117);
            args.Define("", 78118);
            args.Define("", 78119);
            args.Define("", 78120);
            args.Define("", 78121);
            args.Define("", 78122);
            args.Define("", 78123);
            args.Define("", 78124);
            args.Define("", 78125);
            args.Define("", 78126);
            // Then 78129 to 78132, and 78143 on its own.
            args.Define("", 78129);
            args.Define("", 78130);
            args.Define("", 78131);
            args.Define("", 78132);
            args.Define("", 78143);
            // The even ids from 78200 to 78254 are registered first.
            args.Define("", 78200);
            args.Define("", 78202);
            args.Define("", 78204);
            args.Define("", 78206);
            args.Define("", 78208);
            args.Define("", 78210);
            args.Define("", 78212);
            args.Define("", 78214);
            args.Define("", 78216);
            args.Define("", 78218);
            args.Define("", 78220);
            args.Define("", 78222);
            args.Define("", 78224);
            args.Define("", 78226);
            args.Define("", 78228);
            args.Define("", 78230);
            args.Define("", 78232);
            args.Define("", 78234);
            args.Define("", 78236);
            args.Define("", 78238);
            args.Define("", 78240);
            args.Define("", 78242);
            args.Define("", 78244);
            args.Define("", 78246);
            args.Define("", 78248);
            args.Define("", 78250);
            args.Define("", 78252);
            args.Define("", 78254);
            // The odd ids from 78201 to 78255 follow, so together the two runs cover 78200 to
            // 78255.
            args.Define("", 78201);
            args.Define("", 78203);
            args.Define("", 78205);
            args.Define("", 78207);
            args.Define("", 78209);
            args.Define("", 78211);
            args.Define("", 78213);
            args.Define("", 78215);
            args.Define("", 78217);
            args.Define("", 78219);
            args.Define("", 78221);
            args.Define("", 78223);
            args.Define("", 78225);
            args.Define("", 78227);
            args.Define("", 78229);
            args.Define("", 78231);
            args.Define("", 78233);
            args.Define("", 78235);
            args.Define("", 78237);
            args.Define("", 78239);
            args.Define("", 78241);
            args.Define("", 78243);
            args.Define("", 78245);
            args.Define("", 78247);
            args.Define("", 78249);
            args.Define("", 78251);
            args.Define("", 78253);
            args.Define("", 78255);
        }
    }
}
