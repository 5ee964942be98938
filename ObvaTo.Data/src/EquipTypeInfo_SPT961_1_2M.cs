/*
 * Describes the SPT961.1.2M heat calculator to the surrounding data layer. The constructor
 * registers the device settings, six heat systems, twelve channels with their measure parameters,
 * four status-word event groups and 145 hour/day/month archive table families. The override
 * methods then depend on the names, numbers and ids the constructor set up. OnDefineTable matches
 * each table's parameter id to a family and builds its fields from the parameter names. Device
 * responses are copied into EquipSettingsInfo, which drives the settings check, the unit choice
 * for grouped fields and the rollover limits of delta integrators. Status strings are decoded into
 * bit arrays whose positions match the events defined per group.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    /// <summary>
    ///     Тепловычислитель SPT961.1.2M
    /// </summary>
    public sealed class EquipTypeInfo_SPT961_1_2M : EquipTypeInfoSpData3
    {
        /// <summary>
        /// Everything is defined in a fixed order: settings, scheme types, id arrays,
        /// calculator-wide parameters with their event groups, systems, channels, then tables and
        /// the version and serial number rules. Later steps look up earlier ones,
        /// MeasureParams[...] for the event groups and Tables[...] for day and month tables, and
        /// the override methods look up parameters, channels and systems by the names and numbers
        /// built here. Moving a block ahead of something it reads would break those lookups.
        /// </summary>
        internal EquipTypeInfo_SPT961_1_2M(EquipTypeInfoSettings settings)
            : base(settings)
        {
            // The two capability flags are OR-ed into a single value, so the type declares both
            // current parameters and archives at once.
            Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;

            // The connection type is set once in the constructor, before any setting or parameter
            // is defined.
            SetConnectionType(ConnectionTypeEnum.ASDV);

            #region === Equip Settings ===
            // Version is filled from the device response handled by case 75103 in
            // OnProcessEquipSettingResponses. ReadOnly is set on the EquipSettingParam that
            // DefineSettings returns, which is why the call can be chained.
            DefineSettings(new EquipSettingParam(I.S75103, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;

            // The first digit selects the pressure unit and the second the energy unit.
            // GetTableFieldSettings maps these same six codes.
            EquipSettingParam es = DefineSettings(new EquipSettingParam(I.S75104, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Единицы измерения тепла и давления", EquipSettingParamValueTypeEnum.List));
            // The list keys are two-character strings, not numbers, and must match the case labels
            // in GetTableFieldSettings exactly. For example, a stored value of "11" gives Gcal for
            // energy fields and kgf/cm2 for pressure fields, while "02" gives MWh and MPa.
            es.values.Add("00", "ГДж, МПа");
            es.values.Add("10", "ГДж, кгс/см2");
            es.values.Add("01", "Гкал, МПа");
            es.values.Add("11", "Гкал, кгс/см2");
            es.values.Add("02", "МВт*ч, МПа");
            es.values.Add("12", "МВт*ч, кгс/см2");

            // Unlike Version and UnitCode1, no value type argument is passed for the serial
            // number, nor for the archive structure, contract and checksum settings that follow.
            DefineSettings(new EquipSettingParam(I.S73619, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));
            // Both archive structure settings are hidden by setting Visible to false on the
            // returned object. They are still defined with purpose All, like the visible settings
            // above them.
            DefineSettings(new EquipSettingParam(I.S75107, EquipSettingParamPurposeEnum.All, null, "StructDayArray", "Структура суточного архива")).Visible = false;
            DefineSettings(new EquipSettingParam(I.S75108, EquipSettingParamPurposeEnum.All, null, "StructHourArray", "Структура часового архива")).Visible = false;

            // UnitCode2 and UnitCode3 are stored as strings and parsed as floating-point
            // resolutions in OnMakePresentEquipSettingsChanged. There UnitCode2 drives the mass
            // rollover limit and UnitCode3 the thermal-energy one. Their purpose is Equip rather
            // than All, unlike the settings defined above.
            DefineSettings(new EquipSettingParam(I.S75105, EquipSettingParamPurposeEnum.Equip, null, "UnitCode2", "Дискретность показаний прибора по массе теплоносителя", EquipSettingParamValueTypeEnum.String));
            DefineSettings(new EquipSettingParam(I.S75106, EquipSettingParamPurposeEnum.Equip, null, "UnitCode3", "Дискретность показаний прибора по тепловой энергии", EquipSettingParamValueTypeEnum.String));
            // Contract hour: the settings check requires a value from 0 to 23.
            DefineSettings(new EquipSettingParam(I.S73635, EquipSettingParamPurposeEnum.Equip, null, "UnitCode4", "Контрактный час"));
            // Contract day: the settings check requires a value from 1 to 28.
            DefineSettings(new EquipSettingParam(I.S73636, EquipSettingParamPurposeEnum.Equip, null, "UnitCode5", "Контрактный день"));

            // The checksum setting is read-only and shares the I.S75185 id with the КС measure
            // parameter defined below, so one device value backs both.
            DefineSettings(new EquipSettingParam(I.S75185, EquipSettingParamPurposeEnum.Equip, null, "CrcSettings", "Контрольная сумма базы данных")).ReadOnly = true;
            #endregion

            #region === Schemes ===
            // Seven scheme system type flags are OR-ed into one value for this device type.
            SchemeSystemType = SchemeSystemTypeEnum.SO | SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.PS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.SV | SchemeSystemTypeEnum.STV; 
            #endregion


            #region === Параметры системы ===
            // The six entries are in heat-system order. Element i-1 is used for system i.
            int[] ValPNC = new[] { I.S74100, I.S74262, I.S74355, I.S74448, I.S74541, I.S74634 };
            // ValPNC feeds the dMп parameters and ValPTOT the dWп parameters in the system loop.
            // For example, system 3 uses ValPNC[2] = I.S74355 and ValPTOT[2] = I.S74356.
            int[] ValPTOT = new[] { I.S74103, I.S74263, I.S74356, I.S74449, I.S74542, I.S74635 };
            #endregion

            #region === Значения параметров каналов ===
            // These twelve-entry arrays are in pipeline order. Element i-1 is the parameter id of
            // channel i, so changing the order would attach values to the wrong pipeline.
            int[] Val05 = new[] { I.S73857, I.S74214, I.S74307, I.S74400, I.S74493, I.S74586, I.S74831, I.S74755, I.S74679, I.S74907, I.S74983, I.S75059 };
            // Val08 supplies the Pт pressure ids, Val09 the Mт ids, Val10 the Vот ids, Val11 the
            // Wт ids, Val12 the Q ids and Val13 the F ids, while Val05 above supplies Тт. In the
            // channel loop Val11 is read before Val10, so the array numbering does not follow the
            // order of the calls.
            int[] Val08 = new[] { I.S73845, I.S74212, I.S74305, I.S74398, I.S74491, I.S74584, I.S74829, I.S74753, I.S74677, I.S74905, I.S74981, I.S75057 };
            int[] Val09 = new[] { I.S73875, I.S74217, I.S74310, I.S74403, I.S74496, I.S74589, I.S74834, I.S74758, I.S74682, I.S74910, I.S74986, I.S75062 };
            int[] Val10 = new[] { I.S73887, I.S74219, I.S74312, I.S74405, I.S74498, I.S74591, I.S74836, I.S74760, I.S74684, I.S74912, I.S74988, I.S75064 };
            int[] Val11 = new[] { I.S73881, I.S74218, I.S74311, I.S74404, I.S74497, I.S74590, I.S74835, I.S74759, I.S74683, I.S74911, I.S74987, I.S75063 };
            int[] Val12 = new[] { I.S73863, I.S74215, I.S74308, I.S74401, I.S74494, I.S74587, I.S74832, I.S74756, I.S74680, I.S74908, I.S74984, I.S75060 };
            int[] Val13 = new[] { I.S73893, I.S74220, I.S74313, I.S74406, I.S74499, I.S74592, I.S74837, I.S74761, I.S74685, I.S74913, I.S74989, I.S75065 };
            #endregion

            #region === Меасуре Парамс ===
            // The calculator-wide parameters come first and are not tied to a system or channel.
            // ContractTime and ContractDay reuse the ids of the UnitCode4 and UnitCode5 settings,
            // I.S73635 and I.S73636, so one device value serves both the setting and the
            // parameter.
            DefineMeasureParam(new MeasureParam("Time", I.P77506, CommonParamEnum.DateTime));
            DefineMeasureParam(new MeasureParam("ContractTime", I.S73635, CommonParamEnum.ContractTime));
            DefineMeasureParam(new MeasureParam("ContractDay", I.S73636, CommonParamEnum.ContractDay));
            DefineMeasureParam(new MeasureParam("КС", I.S75185, CommonParamEnum.CrcSettings)); //контрольная сумма
            // tи and tэп are defined without a parameter id, only with their common group or
            // param. tи is also marked with SetIsNoDefault, and OnDefineTable looks up both by
            // these names.
            DefineMeasureParam(new MeasureParam("tи", CommonParamGroupEnum.TimeWork).SetIsNoDefault());
            DefineMeasureParam(new MeasureParam("tэп", CommonParamEnum.TimeIdlePowerLack));
            // Тхв and Рхв are single calculator-wide cold-water readings. The combined table and
            // two single-value families refer to them by these exact names.
            DefineMeasureParam(new MeasureParam("Тхв", I.S73587, CommonParamEnum.TemperatureColdWater));
            DefineMeasureParam(new MeasureParam("Рхв", I.S73588, CommonParamEnum.PressureColdWater));
            // The remote cold-water values map to SetData common params and have their own ids,
            // separate from the measured Тхв and Рхв above.
            DefineMeasureParam(new MeasureParam("tхв.удал", I.S191554, CommonParamEnum.SetDataTemperatureColdWater));
            DefineMeasureParam(new MeasureParam("Pхв.удал", I.S191555, CommonParamEnum.SetDataPressureColdWater));
            // Рб and Тнв are also single values. Each has its own single-value table family as
            // well as a column in the combined family.
            DefineMeasureParam(new MeasureParam("Рб", I.S73586, CommonParamEnum.PressureBarometric));
            DefineMeasureParam(new MeasureParam("Тнв", I.S73585, CommonParamEnum.TemperatureOutside));
            // СосТр, СосПт and ВхК pass true as the third argument and ВыхК passes false. СосТр
            // and СосПт use the Program format, and their group names are the two that
            // OnGetEquipGroupValues decodes from strings of 0, 1 and 2.
            DefineMeasureParam(new MeasureParam("СосТр", I.S75181, true, StatusWordFormatEnum.Program, CommonParamEnum.StatusWord));
            // Each event group is defined right after its status parameter, because it looks that
            // parameter up by name.
            DefineEquipEventGroup(MeasureParams["СосТр"], new EquipEventGroup("СосТр", BitNumberStyleEnum.BitNumber));
            DefineMeasureParam(new MeasureParam("СосПт", I.S75182, true, StatusWordFormatEnum.Program, CommonParamEnum.StatusWord));
            // The group name given here is the one OnGetEquipEvents tests with StartsWith. That
            // method defines 12 events for СосТр, 7 for СосПт and one each for ВыхК and ВхК.
            DefineEquipEventGroup(MeasureParams["СосПт"], new EquipEventGroup("СосПт", BitNumberStyleEnum.BitNumber));
            // ВыхК and ВхК use the BitStringLowAtLeft format. OnGetEquipEvents gives each of them
            // a single event at bit 0.
            DefineMeasureParam(new MeasureParam("ВыхК", I.S75183, false, StatusWordFormatEnum.BitStringLowAtLeft, CommonParamEnum.StatusWord));
            DefineEquipEventGroup(MeasureParams["ВыхК"], new EquipEventGroup("ВыхК", BitNumberStyleEnum.BitNumber));
            DefineMeasureParam(new MeasureParam("ВхК", I.S75184, true, StatusWordFormatEnum.BitStringLowAtLeft, CommonParamEnum.StatusWord));
            DefineEquipEventGroup(MeasureParams["ВхК"], new EquipEventGroup("ВхК", BitNumberStyleEnum.BitNumber));

            // The system numbers 1 to 6 are used later to find systems by number when binding
            // events, and to build names such as dMп1.
            for (int i = 1; i <= 6; i++)
            {
                // The MeasureSystem object is passed to each of the seven parameters below, which
                // ties them all to system i. The display name reads Теплосистема 4 when i is 4.
                MeasureSystem ms = new MeasureSystem(i, $"Теплосистема {i}");
                DefineMeasureSystem(ms);
                // The system number shifts down by one into the arrays: i = 1 reads ValPNC[0] =
                // I.S74100 and ValPTOT[0] = I.S74103, and i = 6 reads I.S74634 and I.S74635.
                // System names carry no zero padding, so the sixth is dMп6, not dMп06.
                DefineMeasureParam(new MeasureParam(ms, "dMп" + i, ValPNC[i - 1], CommonParamGroupEnum.WeightConsumed));
                DefineMeasureParam(new MeasureParam(ms, "dWп" + i, ValPTOT[i - 1], CommonParamGroupEnum.ThermalEnergyConsumed));
                // The five time parameters have a common group but no id. OnDefineTable refers to
                // tрабп, tmaxп, tminп, tфп and tнип by these same unpadded names. In their own
                // single-value families only tрабп is looked up through MeasureParams; the other
                // four appear there by name alone.
                DefineMeasureParam(new MeasureParam(ms, "tрабп" + i, CommonParamGroupEnum.TimeWork));
                DefineMeasureParam(new MeasureParam(ms, "tmaxп" + i, CommonParamGroupEnum.TimeGMoreGmax));
                DefineMeasureParam(new MeasureParam(ms, "tminп" + i, CommonParamGroupEnum.TimeGLessGmin));
                DefineMeasureParam(new MeasureParam(ms, "tфп" + i, CommonParamGroupEnum.TimeIdleFailure));
                // This time parameter is reported under two common groups.
                DefineMeasureParam(new MeasureParam(ms, "tнип" + i, CommonParamGroupEnum.TimeDeltaTMoreDifferenceTemperatures, CommonParamGroupEnum.TimeSaturatedSteam));
            }

            MeasureChannelGroup mg = new MeasureChannelGroup();
            // The group is registered once, outside the loop, and the same mg object is passed to
            // all twelve channels.
            DefineMeasureChannelGroup(mg);
            // Channel numbers 1 to 12 must match the twelve entries in the Val arrays and the
            // twelve status events.
            for (int i = 1; i <= 12; i++)
            {
                // Every channel gets the same ten scheme channel types and a null fourth argument.
                // Only the number and the name differ, for example Канал 12 for i = 12.
                MeasureChannel mc = new MeasureChannel(mg, i, $"Канал {i}", null,
                    SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.SO_out_rev, SchemeChannelTypeEnum.GVS_in,
                    SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.Refill, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV,
                    SchemeChannelTypeEnum.PS, SchemeChannelTypeEnum.Condensat);

                DefineMeasureChannel(mc);
                // Channel parameter names use a two-digit number, such as Тт01, while the Q and F
                // names use the bare number. Table definitions look these up by the same
                // spellings.
                DefineMeasureParam(new MeasureParam(mc, "Тт" + i.ToString("00"), Val05[i - 1], CommonParamEnum.Temperature));
                // Each channel gets seven parameters. For i = 7 the ids are Val05[6] = I.S74831
                // for Тт07, Val08[6] = I.S74829 for Pт07, Val09[6] = I.S74834 for Mт07, Val11[6] =
                // I.S74835 for Wт07 and Val10[6] = I.S74836 for Vот07.
                DefineMeasureParam(new MeasureParam(mc, "Pт" + i.ToString("00"), Val08[i - 1], CommonParamEnum.Pressure));
                DefineMeasureParam(new MeasureParam(mc, "Mт" + i.ToString("00"), Val09[i - 1], CommonParamEnum.Weight));
                DefineMeasureParam(new MeasureParam(mc, "Wт" + i.ToString("00"), Val11[i - 1], CommonParamEnum.ThermalEnergy));
                DefineMeasureParam(new MeasureParam(mc, "Vот" + i.ToString("00"), Val10[i - 1], CommonParamEnum.Volume));
                // For i = 7, Q7 takes Val12[6] = I.S74832 and F7 takes Val13[6] = I.S74837. F is
                // the only channel parameter registered under two common params.
                DefineMeasureParam(new MeasureParam(mc, "Q" + i, Val12[i - 1], CommonParamEnum.ExpenseWeight));
                DefineMeasureParam(new MeasureParam(mc, "F" + i, Val13[i - 1], CommonParamEnum.ExpenseVolume, CommonParamEnum.ExpenseWeight));
            }
            #endregion

            #region === Таблицы ===
            // Each archive is defined as an hour table followed by day and month tables that
            // reference it, so the hour table must be defined first. The first family is the only
            // one created with the flag set to true.
            DefineTable(new TableInfo(I.H73653, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1488), null, null);
            // The day and month tables pass the hour table object as their second argument.
            // Tables[I.H73653] is indexed by the same id the hour table was created with, so the
            // two ids must agree or the lookup returns a different table.
            DefineTable(new TableInfo(I.D74164, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 366), Tables[I.H73653], null);
            DefineTable(new TableInfo(I.D74165, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 36), Tables[I.H73653], null);
            // From here on each family holds a single value and is created with the flag false.
            // OnDefineTable gives this family Time plus Тхв. The next five families hold Рхв, Рб,
            // Тнв, tэп and tи, in that order.
            DefineTable(new TableInfo(I.H73592, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D73593, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H73592], null);
            DefineTable(new TableInfo(I.D73594, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H73592], null);
            // This is the Рхв family: hour I.H73595 with day I.D73596 and month I.D73597. Its
            // field is in the Pressure unit group, so its unit follows UnitCode1.
            DefineTable(new TableInfo(I.H73595, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D73596, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H73595], null);
            DefineTable(new TableInfo(I.D73597, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H73595], null);
            // This is the Рб family, built the same way as the Рхв family, with a single
            // Pressure-group field.
            DefineTable(new TableInfo(I.H73598, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D73599, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H73598], null);
            DefineTable(new TableInfo(I.D73600, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H73598], null);
            // This is the Тнв family. Its field is fixed in Celsius, so UnitCode1 does not affect
            // it.
            DefineTable(new TableInfo(I.H73601, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D73602, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H73601], null);
            DefineTable(new TableInfo(I.D73603, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H73601], null);
            // This is the tэп family. Its single field is an hour total that OnDefineTable defines
            // by name, without a MeasureParams entry.
            DefineTable(new TableInfo(I.H73604, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D73605, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H73604], null);
            DefineTable(new TableInfo(I.D73606, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H73604], null);
            // This is the tи family. Unlike tэп, its total is linked to the tи measure parameter.
            DefineTable(new TableInfo(I.H73607, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D73608, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H73607], null);
            DefineTable(new TableInfo(I.D73609, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H73607], null);
            // The twelve Тт temperature families follow in channel order. Channel 1 uses I.H73929
            // with day I.D73935 and month I.D73941, six and twelve above the hour id. The later
            // families mostly use the next two consecutive ids.
            DefineTable(new TableInfo(I.H73929, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D73935, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H73929], null);
            DefineTable(new TableInfo(I.D73941, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H73929], null);
            // This is the Тт02 family: I.H74226, I.D74227, I.D74228. The hour ids for channels 2
            // to 6 rise in steps of 93: I.H74226, I.H74319, I.H74412, I.H74505, I.H74598.
            DefineTable(new TableInfo(I.H74226, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D74227, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H74226], null);
            DefineTable(new TableInfo(I.D74228, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H74226], null);
            DefineTable(new TableInfo(I.H74319, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D74320, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H74319], null);
            DefineTable(new TableInfo(I.D74321, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H74319], null);
            DefineTable(new TableInfo(I.H74412, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D74413, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H74412], null);
            DefineTable(new TableInfo(I.D74414, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H74412], null);
            DefineTable(new TableInfo(I.H74505, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D74506, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H74505], null);
            DefineTable(new TableInfo(I.D74507, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H74505], null);
            DefineTable(new TableInfo(I.H74598, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D74599, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H74598], null);
            DefineTable(new TableInfo(I.D74600, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H74598], null);
            // This is the Тт07 family, I.H74843. Channels 8 and 9 use I.H74767 and I.H74691, 76
            // lower each time, the same descending order the Val arrays use for channels 7 to 9.
            DefineTable(new TableInfo(I.H74843, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D74844, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H74843], null);
            DefineTable(new TableInfo(I.D74845, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H74843], null);
            DefineTable(new TableInfo(I.H74767, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D74768, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H74767], null);
            DefineTable(new TableInfo(I.D74769, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H74767], null);
            DefineTable(new TableInfo(I.H74691, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D74692, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H74691], null);
            DefineTable(new TableInfo(I.D74693, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H74691], null);
            // This is the Тт10 family, I.H74919. Channels 11 and 12 continue upward in steps of 76
            // with I.H74995 and I.H75071.
            DefineTable(new TableInfo(I.H74919, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D74920, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H74919], null);
            DefineTable(new TableInfo(I.D74921, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H74919], null);
            DefineTable(new TableInfo(I.H74995, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D74996, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H74995], null);
            DefineTable(new TableInfo(I.D74997, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H74995], null);
            DefineTable(new TableInfo(I.H75071, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D75072, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H75071], null);
            DefineTable(new TableInfo(I.D75073, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H75071], null);
            // The Pт pressure families follow in the same channel order. Pт01 uses I.H73947 with
            // I.D73953 and I.D73959, again six and twelve above the hour id.
            DefineTable(new TableInfo(I.H73947, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D73953, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H73947], null);
            DefineTable(new TableInfo(I.D73959, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H73947], null);
            // This is the Pт02 family: I.H74229, I.D74230, I.D74231. Each Pт hour id from channel
            // 2 on is three above the Тт hour id of the same channel, for example 74229 against
            // 74226.
            DefineTable(new TableInfo(I.H74229, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D74230, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H74229], null);
            DefineTable(new TableInfo(I.D74231, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H74229], null);
            DefineTable(new TableInfo(I.H74322, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D74323, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H74322], null);
            DefineTable(new TableInfo(I.D74324, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H74322], null);
            DefineTable(new TableInfo(I.H74415, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D74416, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H74415], null);
            DefineTable(new TableInfo(I.D74417, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H74415], null);
            DefineTable(new TableInfo(I.H74508, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D74509, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H74508], null);
            DefineTable(new TableInfo(I.D74510, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H74508], null);
            DefineTable(new TableInfo(I.H74601, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D74602, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H74601], null);
            DefineTable(new TableInfo(I.D74603, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H74601], null);
            DefineTable(new TableInfo(I.H74846, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D74847, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H74846], null);
            DefineTable(new TableInfo(I.D74848, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H74846], null);
            DefineTable(new TableInfo(I.H74770, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D74771, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H74770], null);
            DefineTable(new TableInfo(I.D74772, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H74770], null);
            DefineTable(new TableInfo(I.H74694, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D74695, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H74694], null);
            DefineTable(new TableInfo(I.D74696, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H74694], null);
            DefineTable(new TableInfo(I.H74922, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D74923, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H74922], null);
            DefineTable(new TableInfo(I.D74924, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H74922], null);
            DefineTable(new TableInfo(I.H74998, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D74999, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H74998], null);
            DefineTable(new TableInfo(I.D75000, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H74998], null);
            DefineTable(new TableInfo(I.H75074, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D75075, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H75074], null);
            DefineTable(new TableInfo(I.D75076, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H75074], null);
            // The Mт mass families begin here. Mт01 uses I.H73965 with I.D73971 and I.D73977, and
            // OnDefineTable sets these families up as totals rather than plain fields.
            DefineTable(new TableInfo(I.H73965, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D73971, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H73965], null);
            DefineTable(new TableInfo(I.D73977, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H73965], null);
            // This is the Mт02 family: I.H74232, I.D74233, I.D74234. The Mт families follow the
            // same channel order as the Тт and Pт families.
            DefineTable(new TableInfo(I.H74232, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D74233, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H74232], null);
            DefineTable(new TableInfo(I.D74234, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H74232], null);
            DefineTable(new TableInfo(I.H74325, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D74326, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H74325], null);
            DefineTable(new TableInfo(I.D74327, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H74325], null);
            DefineTable(new TableInfo(I.H74418, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D74419, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H74418], null);
            DefineTable(new TableInfo(I.D74420, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H74418], null);
            DefineTable(new TableInfo(I.H74511, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D74512, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H74511], null);
            DefineTable(new TableInfo(I.D74513, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H74511], null);
            DefineTable(new TableInfo(I.H74604, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D74605, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H74604], null);
            DefineTable(new TableInfo(I.D74606, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H74604], null);
            DefineTable(new TableInfo(I.H74849, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D74850, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H74849], null);
            DefineTable(new TableInfo(I.D74851, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H74849], null);
            DefineTable(new TableInfo(I.H74773, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D74774, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H74773], null);
            DefineTable(new TableInfo(I.D74775, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H74773], null);
            DefineTable(new TableInfo(I.H74697, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D74698, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H74697], null);
            DefineTable(new TableInfo(I.D74699, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H74697], null);
            DefineTable(new TableInfo(I.H74925, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D74926, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H74925], null);
            DefineTable(new TableInfo(I.D74927, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H74925], null);
            DefineTable(new TableInfo(I.H75001, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D75002, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H75001], null);
            DefineTable(new TableInfo(I.D75003, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H75001], null);
            DefineTable(new TableInfo(I.H75077, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D75078, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H75077], null);
            DefineTable(new TableInfo(I.D75079, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H75077], null);
            // The Wт thermal-energy families begin here. Wт01 uses I.H73983 with I.D73989 and
            // I.D73995. Their field is in the ThermalEnergy group, so GetTableFieldSettings picks
            // its unit from UnitCode1.
            DefineTable(new TableInfo(I.H73983, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D73989, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H73983], null);
            DefineTable(new TableInfo(I.D73995, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H73983], null);
            // This is the Wт02 family: I.H74235, I.D74236, I.D74237, three above the matching Mт02
            // ids.
            DefineTable(new TableInfo(I.H74235, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D74236, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H74235], null);
            DefineTable(new TableInfo(I.D74237, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H74235], null);
            DefineTable(new TableInfo(I.H74328, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D74329, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H74328], null);
            DefineTable(new TableInfo(I.D74330, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H74328], null);
            DefineTable(new TableInfo(I.H74421, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D74422, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H74421], null);
            DefineTable(new TableInfo(I.D74423, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H74421], null);
            DefineTable(new TableInfo(I.H74514, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D74515, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H74514], null);
            DefineTable(new TableInfo(I.D74516, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H74514], null);
            DefineTable(new TableInfo(I.H74607, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D74608, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H74607], null);
            DefineTable(new TableInfo(I.D74609, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H74607], null);
            DefineTable(new TableInfo(I.H74852, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D74853, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H74852], null);
            DefineTable(new TableInfo(I.D74854, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H74852], null);
            DefineTable(new TableInfo(I.H74776, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D74777, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H74776], null);
            DefineTable(new TableInfo(I.D74778, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H74776], null);
            DefineTable(new TableInfo(I.H74700, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D74701, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H74700], null);
            DefineTable(new TableInfo(I.D74702, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H74700], null);
            DefineTable(new TableInfo(I.H74928, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D74929, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H74928], null);
            DefineTable(new TableInfo(I.D74930, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H74928], null);
            DefineTable(new TableInfo(I.H75004, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D75005, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H75004], null);
            DefineTable(new TableInfo(I.D75006, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H75004], null);
            DefineTable(new TableInfo(I.H75080, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D75081, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H75080], null);
            DefineTable(new TableInfo(I.D75082, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H75080], null);
            // The Vот volume families begin here. Vот01 uses I.H74001 with I.D74007 and I.D74013,
            // and each field is a total fixed in cubic metres.
            DefineTable(new TableInfo(I.H74001, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D74007, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H74001], null);
            DefineTable(new TableInfo(I.D74013, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H74001], null);
            // This is the Vот02 family: I.H74238, I.D74239, I.D74240.
            DefineTable(new TableInfo(I.H74238, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D74239, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H74238], null);
            DefineTable(new TableInfo(I.D74240, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H74238], null);
            DefineTable(new TableInfo(I.H74331, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D74332, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H74331], null);
            DefineTable(new TableInfo(I.D74333, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H74331], null);
            DefineTable(new TableInfo(I.H74424, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D74425, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H74424], null);
            DefineTable(new TableInfo(I.D74426, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H74424], null);
            DefineTable(new TableInfo(I.H74517, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D74518, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H74517], null);
            DefineTable(new TableInfo(I.D74519, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H74517], null);
            DefineTable(new TableInfo(I.H74610, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D74611, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H74610], null);
            DefineTable(new TableInfo(I.D74612, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H74610], null);
            DefineTable(new TableInfo(I.H74855, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D74856, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H74855], null);
            DefineTable(new TableInfo(I.D74857, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H74855], null);
            DefineTable(new TableInfo(I.H74779, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D74780, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H74779], null);
            DefineTable(new TableInfo(I.D74781, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H74779], null);
            DefineTable(new TableInfo(I.H74703, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D74704, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H74703], null);
            DefineTable(new TableInfo(I.D74705, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H74703], null);
            DefineTable(new TableInfo(I.H74931, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D74932, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H74931], null);
            DefineTable(new TableInfo(I.D74933, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H74931], null);
            DefineTable(new TableInfo(I.H75007, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D75008, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H75007], null);
            DefineTable(new TableInfo(I.D75009, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H75007], null);
            DefineTable(new TableInfo(I.H75083, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D75084, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H75083], null);
            DefineTable(new TableInfo(I.D75085, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H75083], null);
            // The Д1 families begin here. Д1т01 uses I.H74037 with I.D74043 and I.D74049. Their
            // fields are added by name only, with no measure parameter and no unit.
            DefineTable(new TableInfo(I.H74037, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D74043, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H74037], null);
            DefineTable(new TableInfo(I.D74049, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H74037], null);
            // This is the Д1т02 family: I.H74244, I.D74245, I.D74246.
            DefineTable(new TableInfo(I.H74244, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D74245, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H74244], null);
            DefineTable(new TableInfo(I.D74246, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H74244], null);
            DefineTable(new TableInfo(I.H74337, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D74338, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H74337], null);
            DefineTable(new TableInfo(I.D74339, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H74337], null);
            DefineTable(new TableInfo(I.H74430, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D74431, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H74430], null);
            DefineTable(new TableInfo(I.D74432, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H74430], null);
            DefineTable(new TableInfo(I.H74523, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D74524, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H74523], null);
            DefineTable(new TableInfo(I.D74525, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H74523], null);
            DefineTable(new TableInfo(I.H74616, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D74617, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H74616], null);
            DefineTable(new TableInfo(I.D74618, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H74616], null);
            DefineTable(new TableInfo(I.H74861, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D74862, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H74861], null);
            DefineTable(new TableInfo(I.D74863, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H74861], null);
            DefineTable(new TableInfo(I.H74785, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D74786, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H74785], null);
            DefineTable(new TableInfo(I.D74787, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H74785], null);
            DefineTable(new TableInfo(I.H74709, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D74710, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H74709], null);
            DefineTable(new TableInfo(I.D74711, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H74709], null);
            DefineTable(new TableInfo(I.H74937, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D74938, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H74937], null);
            DefineTable(new TableInfo(I.D74939, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H74937], null);
            DefineTable(new TableInfo(I.H75013, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D75014, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H75013], null);
            DefineTable(new TableInfo(I.D75015, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H75013], null);
            DefineTable(new TableInfo(I.H75089, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D75090, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H75089], null);
            DefineTable(new TableInfo(I.D75091, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H75089], null);
            // The Д2 families begin here. Д2т01 uses I.H74055 with I.D74061 and I.D74067.
            // OnDefineTable matches each one by its three ids, like every other family.
            DefineTable(new TableInfo(I.H74055, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D74061, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H74055], null);
            DefineTable(new TableInfo(I.D74067, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H74055], null);
            // This is the Д2т02 family: I.H74247, I.D74248, I.D74249.
            DefineTable(new TableInfo(I.H74247, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D74248, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H74247], null);
            DefineTable(new TableInfo(I.D74249, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H74247], null);
            DefineTable(new TableInfo(I.H74340, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D74341, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H74340], null);
            DefineTable(new TableInfo(I.D74342, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H74340], null);
            DefineTable(new TableInfo(I.H74433, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D74434, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H74433], null);
            DefineTable(new TableInfo(I.D74435, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H74433], null);
            DefineTable(new TableInfo(I.H74526, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D74527, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H74526], null);
            DefineTable(new TableInfo(I.D74528, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H74526], null);
            DefineTable(new TableInfo(I.H74619, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D74620, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H74619], null);
            DefineTable(new TableInfo(I.D74621, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H74619], null);
            DefineTable(new TableInfo(I.H74712, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D74713, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H74712], null);
            DefineTable(new TableInfo(I.D74714, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H74712], null);
            DefineTable(new TableInfo(I.H74788, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D74789, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H74788], null);
            DefineTable(new TableInfo(I.D74790, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H74788], null);
            DefineTable(new TableInfo(I.H74864, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D74865, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H74864], null);
            DefineTable(new TableInfo(I.D74866, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H74864], null);
            DefineTable(new TableInfo(I.H74940, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D74941, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H74940], null);
            DefineTable(new TableInfo(I.D74942, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H74940], null);
            DefineTable(new TableInfo(I.H75016, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D75017, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H75016], null);
            DefineTable(new TableInfo(I.D75018, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H75016], null);
            DefineTable(new TableInfo(I.H75092, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D75093, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H75092], null);
            DefineTable(new TableInfo(I.D75094, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H75092], null);
            // The per-system families begin here with the six dMп families. dMп1 uses I.H74106
            // with I.D74109 and I.D74112, three and six above the hour id. Systems 2 to 6 use
            // I.H74264 to I.H74636 with consecutive day and month ids.
            DefineTable(new TableInfo(I.H74106, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D74109, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H74106], null);
            DefineTable(new TableInfo(I.D74112, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H74106], null);
            DefineTable(new TableInfo(I.H74264, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D74265, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H74264], null);
            DefineTable(new TableInfo(I.D74266, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H74264], null);
            DefineTable(new TableInfo(I.H74357, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D74358, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H74357], null);
            DefineTable(new TableInfo(I.D74359, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H74357], null);
            DefineTable(new TableInfo(I.H74450, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D74451, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H74450], null);
            DefineTable(new TableInfo(I.D74452, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H74450], null);
            DefineTable(new TableInfo(I.H74543, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D74544, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H74543], null);
            DefineTable(new TableInfo(I.D74545, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H74543], null);
            DefineTable(new TableInfo(I.H74636, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D74637, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H74636], null);
            DefineTable(new TableInfo(I.D74638, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H74636], null);
            // The six dWп families begin here. dWп1 uses I.H74115 with I.D74118 and I.D74121. Like
            // dMп they are totals, but their unit follows UnitCode1 through the ThermalEnergy
            // group.
            DefineTable(new TableInfo(I.H74115, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D74118, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H74115], null);
            DefineTable(new TableInfo(I.D74121, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H74115], null);
            DefineTable(new TableInfo(I.H74267, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D74268, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H74267], null);
            DefineTable(new TableInfo(I.D74269, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H74267], null);
            DefineTable(new TableInfo(I.H74360, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D74361, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H74360], null);
            DefineTable(new TableInfo(I.D74362, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H74360], null);
            DefineTable(new TableInfo(I.H74453, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D74454, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H74453], null);
            DefineTable(new TableInfo(I.D74455, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H74453], null);
            DefineTable(new TableInfo(I.H74546, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D74547, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H74546], null);
            DefineTable(new TableInfo(I.D74548, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H74546], null);
            DefineTable(new TableInfo(I.H74639, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D74640, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H74639], null);
            DefineTable(new TableInfo(I.D74641, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H74639], null);
            // The six dMип families begin with I.H75156. From dMип2 on, the ids come from the
            // 96400 range, three consecutive ids per family: I.H96400, I.D96401, I.D96402.
            DefineTable(new TableInfo(I.H75156, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D75157, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H75156], null);
            DefineTable(new TableInfo(I.D75158, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H75156], null);
            // This is the dMип2 family. Each further system adds 3 to the hour id: I.H96403 for
            // system 3, then I.H96406, I.H96409 and I.H96412.
            DefineTable(new TableInfo(I.H96400, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D96401, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H96400], null);
            DefineTable(new TableInfo(I.D96402, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H96400], null);
            DefineTable(new TableInfo(I.H96403, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D96404, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H96403], null);
            DefineTable(new TableInfo(I.D96405, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H96403], null);
            DefineTable(new TableInfo(I.H96406, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D96407, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H96406], null);
            DefineTable(new TableInfo(I.D96408, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H96406], null);
            DefineTable(new TableInfo(I.H96409, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D96410, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H96409], null);
            DefineTable(new TableInfo(I.D96411, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H96409], null);
            DefineTable(new TableInfo(I.H96412, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D96413, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H96412], null);
            DefineTable(new TableInfo(I.D96414, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H96412], null);
            // The dWип families begin here: I.H75159 for system 1, then I.H96415, I.H96418,
            // I.H96421, I.H96424 and I.H96427 for systems 2 to 6.
            DefineTable(new TableInfo(I.H75159, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D75160, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H75159], null);
            DefineTable(new TableInfo(I.D75161, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H75159], null);
            DefineTable(new TableInfo(I.H96415, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D96416, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H96415], null);
            DefineTable(new TableInfo(I.D96417, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H96415], null);
            DefineTable(new TableInfo(I.H96418, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D96419, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H96418], null);
            DefineTable(new TableInfo(I.D96420, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H96418], null);
            DefineTable(new TableInfo(I.H96421, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D96422, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H96421], null);
            DefineTable(new TableInfo(I.D96423, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H96421], null);
            DefineTable(new TableInfo(I.H96424, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D96425, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H96424], null);
            DefineTable(new TableInfo(I.D96426, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H96424], null);
            DefineTable(new TableInfo(I.H96427, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D96428, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H96427], null);
            DefineTable(new TableInfo(I.D96429, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H96427], null);
            // The tmaxп families begin here: I.H75162 for system 1, then I.H96430 to I.H96442 in
            // steps of 3.
            DefineTable(new TableInfo(I.H75162, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D75163, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H75162], null);
            DefineTable(new TableInfo(I.D75164, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H75162], null);
            DefineTable(new TableInfo(I.H96430, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D96431, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H96430], null);
            DefineTable(new TableInfo(I.D96432, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H96430], null);
            DefineTable(new TableInfo(I.H96433, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D96434, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H96433], null);
            DefineTable(new TableInfo(I.D96435, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H96433], null);
            DefineTable(new TableInfo(I.H96436, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D96437, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H96436], null);
            DefineTable(new TableInfo(I.D96438, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H96436], null);
            DefineTable(new TableInfo(I.H96439, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D96440, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H96439], null);
            DefineTable(new TableInfo(I.D96441, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H96439], null);
            DefineTable(new TableInfo(I.H96442, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D96443, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H96442], null);
            DefineTable(new TableInfo(I.D96444, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H96442], null);
            // The tminп families begin here: I.H75165 for system 1, then I.H96445 to I.H96457.
            DefineTable(new TableInfo(I.H75165, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D75166, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H75165], null);
            DefineTable(new TableInfo(I.D75167, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H75165], null);
            DefineTable(new TableInfo(I.H96445, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D96446, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H96445], null);
            DefineTable(new TableInfo(I.D96447, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H96445], null);
            DefineTable(new TableInfo(I.H96448, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D96449, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H96448], null);
            DefineTable(new TableInfo(I.D96450, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H96448], null);
            DefineTable(new TableInfo(I.H96451, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D96452, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H96451], null);
            DefineTable(new TableInfo(I.D96453, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H96451], null);
            DefineTable(new TableInfo(I.H96454, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D96455, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H96454], null);
            DefineTable(new TableInfo(I.D96456, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H96454], null);
            DefineTable(new TableInfo(I.H96457, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D96458, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H96457], null);
            DefineTable(new TableInfo(I.D96459, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H96457], null);
            // The tфп families begin here: I.H75168 for system 1, then I.H96460 to I.H96472.
            DefineTable(new TableInfo(I.H75168, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D75169, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H75168], null);
            DefineTable(new TableInfo(I.D75170, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H75168], null);
            DefineTable(new TableInfo(I.H96460, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D96461, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H96460], null);
            DefineTable(new TableInfo(I.D96462, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H96460], null);
            DefineTable(new TableInfo(I.H96463, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D96464, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H96463], null);
            DefineTable(new TableInfo(I.D96465, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H96463], null);
            DefineTable(new TableInfo(I.H96466, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D96467, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H96466], null);
            DefineTable(new TableInfo(I.D96468, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H96466], null);
            DefineTable(new TableInfo(I.H96469, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D96470, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H96469], null);
            DefineTable(new TableInfo(I.D96471, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H96469], null);
            DefineTable(new TableInfo(I.H96472, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D96473, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H96472], null);
            DefineTable(new TableInfo(I.D96474, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H96472], null);
            // The tнип families begin here: I.H75171 for system 1, then I.H96475 to I.H96487.
            DefineTable(new TableInfo(I.H75171, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D75172, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H75171], null);
            DefineTable(new TableInfo(I.D75173, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H75171], null);
            DefineTable(new TableInfo(I.H96475, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D96476, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H96475], null);
            DefineTable(new TableInfo(I.D96477, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H96475], null);
            DefineTable(new TableInfo(I.H96478, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D96479, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H96478], null);
            DefineTable(new TableInfo(I.D96480, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H96478], null);
            DefineTable(new TableInfo(I.H96481, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D96482, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H96481], null);
            DefineTable(new TableInfo(I.D96483, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H96481], null);
            DefineTable(new TableInfo(I.H96484, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D96485, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H96484], null);
            DefineTable(new TableInfo(I.D96486, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H96484], null);
            DefineTable(new TableInfo(I.H96487, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D96488, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H96487], null);
            DefineTable(new TableInfo(I.D96489, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H96487], null);
            // The tрабп families begin here: I.H75174 for system 1, then I.H96490 to I.H96502. The
            // last family, ending with I.D96504, is the final table defined.
            DefineTable(new TableInfo(I.H75174, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D75175, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H75174], null);
            DefineTable(new TableInfo(I.D75176, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H75174], null);
            DefineTable(new TableInfo(I.H96490, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D96491, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H96490], null);
            DefineTable(new TableInfo(I.D96492, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H96490], null);
            DefineTable(new TableInfo(I.H96493, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D96494, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H96493], null);
            DefineTable(new TableInfo(I.D96495, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H96493], null);
            DefineTable(new TableInfo(I.H96496, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D96497, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H96496], null);
            DefineTable(new TableInfo(I.D96498, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H96496], null);
            DefineTable(new TableInfo(I.H96499, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D96500, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H96499], null);
            DefineTable(new TableInfo(I.D96501, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H96499], null);
            DefineTable(new TableInfo(I.H96502, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488), null, null);
            DefineTable(new TableInfo(I.D96503, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[I.H96502], null);
            DefineTable(new TableInfo(I.D96504, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36), Tables[I.H96502], null);
            #endregion

            // Version and serial number both use the SpData3 algorithm, the same category as the
            // EquipTypeInfoSpData3 base class.
            VersionAlgorithm = EquipTypeCategoryEnum.SpData3;
            // The version and serial number are read from the positions given for the SpData3
            // algorithm.
            VersionPositions = new[] { 255, 0 };
            SerialNumberAlgorithm = EquipTypeCategoryEnum.SpData3;
            // The two position arrays share the first element 255 and differ only in the second: 0
            // for the version and 2 for the serial number.
            SerialNumberPositions = new[] { 255, 2 };
        }


        /// <summary>
        /// Each if compares the table's id with the hour, day and month ids of one family, so all
        /// three tables of a family get the same field list. A table whose id matches none of the
        /// 145 blocks leaves the method with no fields added.
        /// </summary>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            // Only the id is read from args.Table. Whether the table is the hour, day or month
            // archive does not change its fields.
            int paramId = args.Table.ParamId;
            // This is the combined archive family, keyed by the same hour table as the day and
            // month tables. It gathers every channel and system value into one row.
            if (paramId == I.H73653 || paramId == I.D74164 || paramId == I.D74165)
            {
                // The combined row starts with Time and the two calculator-wide hour counters,
                // then the four cold-water and ambient readings. tи and tэп go through
                // DefineMakeTotal, while the readings are plain Fields.Add entries.
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["tи"], "tи", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["tэп"], "tэп", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                args.Fields.Add(new TableFieldInfo(MeasureParams["Тхв"], "Тхв", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                // Pressure fields use the Pressure unit group instead of a fixed unit, so
                // GetTableFieldSettings resolves MPa or kgf/cm2 from UnitCode1. Temperatures stay
                // fixed in Celsius.
                args.Fields.Add(new TableFieldInfo(MeasureParams["Рхв"], "Рхв", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                args.Fields.Add(new TableFieldInfo(MeasureParams["Рб"], "Рб", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                args.Fields.Add(new TableFieldInfo(MeasureParams["Тнв"], "Тнв", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                // Channel fields are added for as many channels as are defined (12). System fields
                // are added only while i is within the six defined systems.
                for (int i = 1; i <= MeasureChannels.Count; i++)
                {
                    // Channel names are rebuilt with the same two-digit format as in the
                    // constructor, so i = 3 looks up Тт03 and Pт03 and i = 12 looks up Тт12.
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Тт" + i.ToString("00")], "Тт" + i.ToString("00"), MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Pт" + i.ToString("00")], "Pт" + i.ToString("00"), MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                    // Д1 and Д2 are added as plain fields and are not linked to any measure
                    // parameter.
                    args.Fields.Add(new TableFieldInfo("Д1т" + i.ToString("00"), TableFieldDataType.Double));
                    args.Fields.Add(new TableFieldInfo("Д2т" + i.ToString("00"), TableFieldDataType.Double));
                    // Mass is fixed in tons and volume in cubic metres, while Wт uses the
                    // ThermalEnergy group, whose unit comes from UnitCode1. Each channel adds
                    // seven field definitions here, 84 for the twelve channels.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mт" + i.ToString("00")], "Mт" + i.ToString("00"), MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Wт" + i.ToString("00")], "Wт" + i.ToString("00"), MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Vот" + i.ToString("00")], "Vот" + i.ToString("00"), MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
                    // The test passes only for i from 1 to 6. Each passing round adds nine system
                    // definitions, 54 in all. With the seven leading definitions and the 84
                    // channel ones, the combined family gets 145 field definitions.
                    if (i <= MeasureSystems.Count)
                    {
                        // System names are unpadded, so i = 3 gives dMп3 and dWп3, which match the
                        // names built in the system loop.
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["dMп" + i.ToString()], "dMп" + i.ToString(), MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["dWп" + i.ToString()], "dWп" + i.ToString(), MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
                        // The interval values are derived as differences of the same system
                        // accumulators, using the Int32 zero limit. The real wrap limit is set
                        // later from the resolution settings.
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["dMп" + i.ToString()], "dMип" + i.ToString(), MeasureUnitTypeEnum.Ton, TableFieldDataType.Double), TableIntegratorMaxValue.ZeroValue_Int32);
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["dWп" + i.ToString()], "dWип" + i.ToString(), MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double), TableIntegratorMaxValue.ZeroValue_Int32);
                        // The five time counters close each system's block. Here tрабп comes last,
                        // although it was the third time parameter defined in the constructor.
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["tmaxп" + i.ToString()], "tmaxп" + i.ToString(), MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["tminп" + i.ToString()], "tminп" + i.ToString(), MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["tфп" + i.ToString()], "tфп" + i.ToString(), MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["tнип" + i.ToString()], "tнип" + i.ToString(), MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["tрабп" + i.ToString()], "tрабп" + i.ToString(), MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                    }
                }
                // Each table family is matched by its hour, day and month parameter ids, and the
                // first match returns. Each family must stay paired with the grouping in the
                // constructor.
                return;
            }
            // The single-value families follow. Each block adds the same Time field and then one
            // field for one parameter, and returns so that later blocks are not tested.
            if (paramId == I.H73592 || paramId == I.D73593 || paramId == I.D73594)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // Тхв is added as a plain field with a fixed Celsius unit, as in the combined
                // family.
                args.Fields.Add(new TableFieldInfo(MeasureParams["Тхв"], "Тхв", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                return;
            }
            if (paramId == I.H73595 || paramId == I.D73596 || paramId == I.D73597)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.Fields.Add(new TableFieldInfo(MeasureParams["Рхв"], "Рхв", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                return;
            }
            if (paramId == I.H73598 || paramId == I.D73599 || paramId == I.D73600)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // Рб keeps the Pressure unit group here too, so its unit changes with UnitCode1
                // just as in the combined family.
                args.Fields.Add(new TableFieldInfo(MeasureParams["Рб"], "Рб", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                return;
            }
            if (paramId == I.H73601 || paramId == I.D73602 || paramId == I.D73603)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.Fields.Add(new TableFieldInfo(MeasureParams["Тнв"], "Тнв", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                return;
            }
            if (paramId == I.H73604 || paramId == I.D73605 || paramId == I.D73606)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // This field is defined by name only, without a MeasureParams entry, as are the
                // per-system time fields further down.
                args.DefineMakeTotal(new TableFieldInfo("tэп", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                return;
            }
            if (paramId == I.H73607 || paramId == I.D73608 || paramId == I.D73609)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // Unlike tэп in the block above, tи here is linked to its MeasureParams entry.
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["tи"], "tи", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                return;
            }
            // The channel temperature blocks run from Тт01 to Тт12 in the same order as the table
            // definitions in the constructor.
            if (paramId == I.H73929 || paramId == I.D73935 || paramId == I.D73941)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // Each block names its channel literally, for example Тт01, instead of computing
                // it from a loop variable, so a renamed parameter must also be renamed here.
                args.Fields.Add(new TableFieldInfo(MeasureParams["Тт01"], "Тт01", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                return;
            }
            // This block matches I.H74226, I.D74227 and I.D74228, the ids defined for the Тт02
            // family.
            if (paramId == I.H74226 || paramId == I.D74227 || paramId == I.D74228)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.Fields.Add(new TableFieldInfo(MeasureParams["Тт02"], "Тт02", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                return;
            }
            if (paramId == I.H74319 || paramId == I.D74320 || paramId == I.D74321)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.Fields.Add(new TableFieldInfo(MeasureParams["Тт03"], "Тт03", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                return;
            }
            if (paramId == I.H74412 || paramId == I.D74413 || paramId == I.D74414)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.Fields.Add(new TableFieldInfo(MeasureParams["Тт04"], "Тт04", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                return;
            }
            if (paramId == I.H74505 || paramId == I.D74506 || paramId == I.D74507)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.Fields.Add(new TableFieldInfo(MeasureParams["Тт05"], "Тт05", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                return;
            }
            if (paramId == I.H74598 || paramId == I.D74599 || paramId == I.D74600)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.Fields.Add(new TableFieldInfo(MeasureParams["Тт06"], "Тт06", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                return;
            }
            // This block matches the Тт07 family, I.H74843 with I.D74844 and I.D74845.
            if (paramId == I.H74843 || paramId == I.D74844 || paramId == I.D74845)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.Fields.Add(new TableFieldInfo(MeasureParams["Тт07"], "Тт07", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                return;
            }
            if (paramId == I.H74767 || paramId == I.D74768 || paramId == I.D74769)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.Fields.Add(new TableFieldInfo(MeasureParams["Тт08"], "Тт08", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                return;
            }
            if (paramId == I.H74691 || paramId == I.D74692 || paramId == I.D74693)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.Fields.Add(new TableFieldInfo(MeasureParams["Тт09"], "Тт09", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                return;
            }
            if (paramId == I.H74919 || paramId == I.D74920 || paramId == I.D74921)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.Fields.Add(new TableFieldInfo(MeasureParams["Тт10"], "Тт10", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                return;
            }
            if (paramId == I.H74995 || paramId == I.D74996 || paramId == I.D74997)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.Fields.Add(new TableFieldInfo(MeasureParams["Тт11"], "Тт11", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                return;
            }
            if (paramId == I.H75071 || paramId == I.D75072 || paramId == I.D75073)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.Fields.Add(new TableFieldInfo(MeasureParams["Тт12"], "Тт12", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                return;
            }
            // The pressure blocks Pт01 to Pт12 follow. Each adds a plain field in the Pressure
            // unit group.
            if (paramId == I.H73947 || paramId == I.D73953 || paramId == I.D73959)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.Fields.Add(new TableFieldInfo(MeasureParams["Pт01"], "Pт01", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                return;
            }
            // This block matches the Pт02 family, I.H74229 with I.D74230 and I.D74231.
            if (paramId == I.H74229 || paramId == I.D74230 || paramId == I.D74231)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.Fields.Add(new TableFieldInfo(MeasureParams["Pт02"], "Pт02", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                return;
            }
            if (paramId == I.H74322 || paramId == I.D74323 || paramId == I.D74324)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.Fields.Add(new TableFieldInfo(MeasureParams["Pт03"], "Pт03", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                return;
            }
            if (paramId == I.H74415 || paramId == I.D74416 || paramId == I.D74417)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.Fields.Add(new TableFieldInfo(MeasureParams["Pт04"], "Pт04", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                return;
            }
            if (paramId == I.H74508 || paramId == I.D74509 || paramId == I.D74510)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.Fields.Add(new TableFieldInfo(MeasureParams["Pт05"], "Pт05", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                return;
            }
            if (paramId == I.H74601 || paramId == I.D74602 || paramId == I.D74603)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.Fields.Add(new TableFieldInfo(MeasureParams["Pт06"], "Pт06", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                return;
            }
            if (paramId == I.H74846 || paramId == I.D74847 || paramId == I.D74848)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.Fields.Add(new TableFieldInfo(MeasureParams["Pт07"], "Pт07", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                return;
            }
            if (paramId == I.H74770 || paramId == I.D74771 || paramId == I.D74772)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.Fields.Add(new TableFieldInfo(MeasureParams["Pт08"], "Pт08", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                return;
            }
            if (paramId == I.H74694 || paramId == I.D74695 || paramId == I.D74696)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.Fields.Add(new TableFieldInfo(MeasureParams["Pт09"], "Pт09", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                return;
            }
            if (paramId == I.H74922 || paramId == I.D74923 || paramId == I.D74924)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.Fields.Add(new TableFieldInfo(MeasureParams["Pт10"], "Pт10", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                return;
            }
            if (paramId == I.H74998 || paramId == I.D74999 || paramId == I.D75000)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.Fields.Add(new TableFieldInfo(MeasureParams["Pт11"], "Pт11", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                return;
            }
            if (paramId == I.H75074 || paramId == I.D75075 || paramId == I.D75076)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.Fields.Add(new TableFieldInfo(MeasureParams["Pт12"], "Pт12", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                return;
            }
            // The mass blocks use DefineMakeTotal, as the combined family does, with the unit
            // fixed to tons.
            if (paramId == I.H73965 || paramId == I.D73971 || paramId == I.D73977)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mт01"], "Mт01", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
                return;
            }
            // This block matches the Mт02 family, I.H74232 with I.D74233 and I.D74234.
            if (paramId == I.H74232 || paramId == I.D74233 || paramId == I.D74234)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mт02"], "Mт02", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
                return;
            }
            if (paramId == I.H74325 || paramId == I.D74326 || paramId == I.D74327)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mт03"], "Mт03", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
                return;
            }
            if (paramId == I.H74418 || paramId == I.D74419 || paramId == I.D74420)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mт04"], "Mт04", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
                return;
            }
            if (paramId == I.H74511 || paramId == I.D74512 || paramId == I.D74513)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mт05"], "Mт05", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
                return;
            }
            if (paramId == I.H74604 || paramId == I.D74605 || paramId == I.D74606)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mт06"], "Mт06", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
                return;
            }
            if (paramId == I.H74849 || paramId == I.D74850 || paramId == I.D74851)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mт07"], "Mт07", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
                return;
            }
            if (paramId == I.H74773 || paramId == I.D74774 || paramId == I.D74775)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mт08"], "Mт08", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
                return;
            }
            if (paramId == I.H74697 || paramId == I.D74698 || paramId == I.D74699)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mт09"], "Mт09", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
                return;
            }
            if (paramId == I.H74925 || paramId == I.D74926 || paramId == I.D74927)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mт10"], "Mт10", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
                return;
            }
            if (paramId == I.H75001 || paramId == I.D75002 || paramId == I.D75003)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mт11"], "Mт11", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
                return;
            }
            if (paramId == I.H75077 || paramId == I.D75078 || paramId == I.D75079)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mт12"], "Mт12", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
                return;
            }
            // The thermal-energy blocks are totals in the ThermalEnergy group, so their unit
            // follows UnitCode1 like the Wт columns of the combined family.
            if (paramId == I.H73983 || paramId == I.D73989 || paramId == I.D73995)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Wт01"], "Wт01", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
                return;
            }
            if (paramId == I.H74235 || paramId == I.D74236 || paramId == I.D74237)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Wт02"], "Wт02", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
                return;
            }
            if (paramId == I.H74328 || paramId == I.D74329 || paramId == I.D74330)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Wт03"], "Wт03", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
                return;
            }
            if (paramId == I.H74421 || paramId == I.D74422 || paramId == I.D74423)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Wт04"], "Wт04", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
                return;
            }
            if (paramId == I.H74514 || paramId == I.D74515 || paramId == I.D74516)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Wт05"], "Wт05", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
                return;
            }
            if (paramId == I.H74607 || paramId == I.D74608 || paramId == I.D74609)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Wт06"], "Wт06", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
                return;
            }
            if (paramId == I.H74852 || paramId == I.D74853 || paramId == I.D74854)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Wт07"], "Wт07", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
                return;
            }
            if (paramId == I.H74776 || paramId == I.D74777 || paramId == I.D74778)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Wт08"], "Wт08", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
                return;
            }
            if (paramId == I.H74700 || paramId == I.D74701 || paramId == I.D74702)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Wт09"], "Wт09", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
                return;
            }
            if (paramId == I.H74928 || paramId == I.D74929 || paramId == I.D74930)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Wт10"], "Wт10", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
                return;
            }
            if (paramId == I.H75004 || paramId == I.D75005 || paramId == I.D75006)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Wт11"], "Wт11", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
                return;
            }
            if (paramId == I.H75080 || paramId == I.D75081 || paramId == I.D75082)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Wт12"], "Wт12", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
                return;
            }
            // The volume blocks are totals fixed in cubic metres.
            if (paramId == I.H74001 || paramId == I.D74007 || paramId == I.D74013)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Vот01"], "Vот01", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
                return;
            }
            if (paramId == I.H74238 || paramId == I.D74239 || paramId == I.D74240)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Vот02"], "Vот02", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
                return;
            }
            if (paramId == I.H74331 || paramId == I.D74332 || paramId == I.D74333)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Vот03"], "Vот03", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
                return;
            }
            if (paramId == I.H74424 || paramId == I.D74425 || paramId == I.D74426)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Vот04"], "Vот04", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
                return;
            }
            if (paramId == I.H74517 || paramId == I.D74518 || paramId == I.D74519)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Vот05"], "Vот05", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
                return;
            }
            if (paramId == I.H74610 || paramId == I.D74611 || paramId == I.D74612)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Vот06"], "Vот06", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
                return;
            }
            if (paramId == I.H74855 || paramId == I.D74856 || paramId == I.D74857)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Vот07"], "Vот07", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
                return;
            }
            if (paramId == I.H74779 || paramId == I.D74780 || paramId == I.D74781)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Vот08"], "Vот08", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
                return;
            }
            if (paramId == I.H74703 || paramId == I.D74704 || paramId == I.D74705)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Vот09"], "Vот09", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
                return;
            }
            if (paramId == I.H74931 || paramId == I.D74932 || paramId == I.D74933)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Vот10"], "Vот10", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
                return;
            }
            if (paramId == I.H75007 || paramId == I.D75008 || paramId == I.D75009)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Vот11"], "Vот11", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
                return;
            }
            if (paramId == I.H75083 || paramId == I.D75084 || paramId == I.D75085)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Vот12"], "Vот12", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
                return;
            }
            // The Д1 blocks add the field by name only, with no MeasureParams lookup and no unit.
            // The name matches the Д1 column of the combined family, for example Д1т01.
            if (paramId == I.H74037 || paramId == I.D74043 || paramId == I.D74049)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.Fields.Add(new TableFieldInfo("Д1т01", TableFieldDataType.Double));
                return;
            }
            if (paramId == I.H74244 || paramId == I.D74245 || paramId == I.D74246)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.Fields.Add(new TableFieldInfo("Д1т02", TableFieldDataType.Double));
                return;
            }
            if (paramId == I.H74337 || paramId == I.D74338 || paramId == I.D74339)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.Fields.Add(new TableFieldInfo("Д1т03", TableFieldDataType.Double));
                return;
            }
            if (paramId == I.H74430 || paramId == I.D74431 || paramId == I.D74432)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.Fields.Add(new TableFieldInfo("Д1т04", TableFieldDataType.Double));
                return;
            }
            if (paramId == I.H74523 || paramId == I.D74524 || paramId == I.D74525)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.Fields.Add(new TableFieldInfo("Д1т05", TableFieldDataType.Double));
                return;
            }
            if (paramId == I.H74616 || paramId == I.D74617 || paramId == I.D74618)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.Fields.Add(new TableFieldInfo("Д1т06", TableFieldDataType.Double));
                return;
            }
            if (paramId == I.H74861 || paramId == I.D74862 || paramId == I.D74863)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.Fields.Add(new TableFieldInfo("Д1т07", TableFieldDataType.Double));
                return;
            }
            if (paramId == I.H74785 || paramId == I.D74786 || paramId == I.D74787)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.Fields.Add(new TableFieldInfo("Д1т08", TableFieldDataType.Double));
                return;
            }
            if (paramId == I.H74709 || paramId == I.D74710 || paramId == I.D74711)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.Fields.Add(new TableFieldInfo("Д1т09", TableFieldDataType.Double));
                return;
            }
            if (paramId == I.H74937 || paramId == I.D74938 || paramId == I.D74939)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.Fields.Add(new TableFieldInfo("Д1т10", TableFieldDataType.Double));
                return;
            }
            if (paramId == I.H75013 || paramId == I.D75014 || paramId == I.D75015)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.Fields.Add(new TableFieldInfo("Д1т11", TableFieldDataType.Double));
                return;
            }
            if (paramId == I.H75089 || paramId == I.D75090 || paramId == I.D75091)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.Fields.Add(new TableFieldInfo("Д1т12", TableFieldDataType.Double));
                return;
            }
            // The Д2 blocks follow the same pattern with the names Д2т01 to Д2т12.
            if (paramId == I.H74055 || paramId == I.D74061 || paramId == I.D74067)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.Fields.Add(new TableFieldInfo("Д2т01", TableFieldDataType.Double));
                return;
            }
            if (paramId == I.H74247 || paramId == I.D74248 || paramId == I.D74249)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.Fields.Add(new TableFieldInfo("Д2т02", TableFieldDataType.Double));
                return;
            }
            if (paramId == I.H74340 || paramId == I.D74341 || paramId == I.D74342)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.Fields.Add(new TableFieldInfo("Д2т03", TableFieldDataType.Double));
                return;
            }
            if (paramId == I.H74433 || paramId == I.D74434 || paramId == I.D74435)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.Fields.Add(new TableFieldInfo("Д2т04", TableFieldDataType.Double));
                return;
            }
            if (paramId == I.H74526 || paramId == I.D74527 || paramId == I.D74528)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.Fields.Add(new TableFieldInfo("Д2т05", TableFieldDataType.Double));
                return;
            }
            if (paramId == I.H74619 || paramId == I.D74620 || paramId == I.D74621)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.Fields.Add(new TableFieldInfo("Д2т06", TableFieldDataType.Double));
                return;
            }
            if (paramId == I.H74712 || paramId == I.D74713 || paramId == I.D74714)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.Fields.Add(new TableFieldInfo("Д2т07", TableFieldDataType.Double));
                return;
            }
            if (paramId == I.H74788 || paramId == I.D74789 || paramId == I.D74790)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.Fields.Add(new TableFieldInfo("Д2т08", TableFieldDataType.Double));
                return;
            }
            if (paramId == I.H74864 || paramId == I.D74865 || paramId == I.D74866)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.Fields.Add(new TableFieldInfo("Д2т09", TableFieldDataType.Double));
                return;
            }
            if (paramId == I.H74940 || paramId == I.D74941 || paramId == I.D74942)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.Fields.Add(new TableFieldInfo("Д2т10", TableFieldDataType.Double));
                return;
            }
            if (paramId == I.H75016 || paramId == I.D75017 || paramId == I.D75018)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.Fields.Add(new TableFieldInfo("Д2т11", TableFieldDataType.Double));
                return;
            }
            if (paramId == I.H75092 || paramId == I.D75093 || paramId == I.D75094)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.Fields.Add(new TableFieldInfo("Д2т12", TableFieldDataType.Double));
                return;
            }
            // The system totals start here: dMп1 to dMп6 in tons, each looked up through
            // MeasureParams.
            if (paramId == I.H74106 || paramId == I.D74109 || paramId == I.D74112)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["dMп1"], "dMп1", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
                return;
            }
            if (paramId == I.H74264 || paramId == I.D74265 || paramId == I.D74266)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["dMп2"], "dMп2", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
                return;
            }
            if (paramId == I.H74357 || paramId == I.D74358 || paramId == I.D74359)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["dMп3"], "dMп3", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
                return;
            }
            if (paramId == I.H74450 || paramId == I.D74451 || paramId == I.D74452)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["dMп4"], "dMп4", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
                return;
            }
            if (paramId == I.H74543 || paramId == I.D74544 || paramId == I.D74545)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["dMп5"], "dMп5", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
                return;
            }
            if (paramId == I.H74636 || paramId == I.D74637 || paramId == I.D74638)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["dMп6"], "dMп6", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
                return;
            }
            // dWп1 to dWп6 follow as totals in the ThermalEnergy group.
            if (paramId == I.H74115 || paramId == I.D74118 || paramId == I.D74121)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["dWп1"], "dWп1", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
                return;
            }
            if (paramId == I.H74267 || paramId == I.D74268 || paramId == I.D74269)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["dWп2"], "dWп2", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
                return;
            }
            if (paramId == I.H74360 || paramId == I.D74361 || paramId == I.D74362)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["dWп3"], "dWп3", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
                return;
            }
            if (paramId == I.H74453 || paramId == I.D74454 || paramId == I.D74455)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["dWп4"], "dWп4", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
                return;
            }
            if (paramId == I.H74546 || paramId == I.D74547 || paramId == I.D74548)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["dWп5"], "dWп5", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
                return;
            }
            if (paramId == I.H74639 || paramId == I.D74640 || paramId == I.D74641)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["dWп6"], "dWп6", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
                return;
            }
            // The per-system delta blocks call DefineMakeDelta with the same parameter and the
            // same ZeroValue_Int32 limit as the combined family's dMип and dWип columns.
            if (paramId == I.H75156 || paramId == I.D75157 || paramId == I.D75158)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // The field is named dMип1 while the parameter passed is MeasureParams["dMп1"].
                // The same pairing holds for systems 2 to 6 below.
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["dMп1"], "dMип1", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double), TableIntegratorMaxValue.ZeroValue_Int32);
                return;
            }
            if (paramId == I.H96400 || paramId == I.D96401 || paramId == I.D96402)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["dMп2"], "dMип2", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double), TableIntegratorMaxValue.ZeroValue_Int32);
                return;
            }
            if (paramId == I.H96403 || paramId == I.D96404 || paramId == I.D96405)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["dMп3"], "dMип3", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double), TableIntegratorMaxValue.ZeroValue_Int32);
                return;
            }
            if (paramId == I.H96406 || paramId == I.D96407 || paramId == I.D96408)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["dMп4"], "dMип4", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double), TableIntegratorMaxValue.ZeroValue_Int32);
                return;
            }
            if (paramId == I.H96409 || paramId == I.D96410 || paramId == I.D96411)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["dMп5"], "dMип5", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double), TableIntegratorMaxValue.ZeroValue_Int32);
                return;
            }
            if (paramId == I.H96412 || paramId == I.D96413 || paramId == I.D96414)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["dMп6"], "dMип6", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double), TableIntegratorMaxValue.ZeroValue_Int32);
                return;
            }
            // The energy delta blocks, dWип1 to dWип6, each use the dWп parameter of the same
            // system.
            if (paramId == I.H75159 || paramId == I.D75160 || paramId == I.D75161)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["dWп1"], "dWип1", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double), TableIntegratorMaxValue.ZeroValue_Int32);
                return;
            }
            if (paramId == I.H96415 || paramId == I.D96416 || paramId == I.D96417)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["dWп2"], "dWип2", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double), TableIntegratorMaxValue.ZeroValue_Int32);
                return;
            }
            if (paramId == I.H96418 || paramId == I.D96419 || paramId == I.D96420)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["dWп3"], "dWип3", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double), TableIntegratorMaxValue.ZeroValue_Int32);
                return;
            }
            if (paramId == I.H96421 || paramId == I.D96422 || paramId == I.D96423)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["dWп4"], "dWип4", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double), TableIntegratorMaxValue.ZeroValue_Int32);
                return;
            }
            if (paramId == I.H96424 || paramId == I.D96425 || paramId == I.D96426)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["dWп5"], "dWип5", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double), TableIntegratorMaxValue.ZeroValue_Int32);
                return;
            }
            if (paramId == I.H96427 || paramId == I.D96428 || paramId == I.D96429)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["dWп6"], "dWип6", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double), TableIntegratorMaxValue.ZeroValue_Int32);
                return;
            }
            // The tmaxп totals are defined by name only, like the tminп, tфп and tнип blocks that
            // follow. In the combined family the same names are tied to their parameters.
            if (paramId == I.H75162 || paramId == I.D75163 || paramId == I.D75164)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.DefineMakeTotal(new TableFieldInfo("tmaxп1", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                return;
            }
            if (paramId == I.H96430 || paramId == I.D96431 || paramId == I.D96432)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.DefineMakeTotal(new TableFieldInfo("tmaxп2", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                return;
            }
            if (paramId == I.H96433 || paramId == I.D96434 || paramId == I.D96435)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.DefineMakeTotal(new TableFieldInfo("tmaxп3", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                return;
            }
            if (paramId == I.H96436 || paramId == I.D96437 || paramId == I.D96438)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.DefineMakeTotal(new TableFieldInfo("tmaxп4", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                return;
            }
            if (paramId == I.H96439 || paramId == I.D96440 || paramId == I.D96441)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.DefineMakeTotal(new TableFieldInfo("tmaxп5", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                return;
            }
            if (paramId == I.H96442 || paramId == I.D96443 || paramId == I.D96444)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.DefineMakeTotal(new TableFieldInfo("tmaxп6", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                return;
            }
            // The tminп blocks are hour totals by name, one per system.
            if (paramId == I.H75165 || paramId == I.D75166 || paramId == I.D75167)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.DefineMakeTotal(new TableFieldInfo("tminп1", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                return;
            }
            if (paramId == I.H96445 || paramId == I.D96446 || paramId == I.D96447)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.DefineMakeTotal(new TableFieldInfo("tminп2", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                return;
            }
            if (paramId == I.H96448 || paramId == I.D96449 || paramId == I.D96450)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.DefineMakeTotal(new TableFieldInfo("tminп3", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                return;
            }
            if (paramId == I.H96451 || paramId == I.D96452 || paramId == I.D96453)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.DefineMakeTotal(new TableFieldInfo("tminп4", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                return;
            }
            if (paramId == I.H96454 || paramId == I.D96455 || paramId == I.D96456)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.DefineMakeTotal(new TableFieldInfo("tminп5", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                return;
            }
            if (paramId == I.H96457 || paramId == I.D96458 || paramId == I.D96459)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.DefineMakeTotal(new TableFieldInfo("tminп6", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                return;
            }
            // The tфп blocks are hour totals by name, one per system.
            if (paramId == I.H75168 || paramId == I.D75169 || paramId == I.D75170)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.DefineMakeTotal(new TableFieldInfo("tфп1", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                return;
            }
            if (paramId == I.H96460 || paramId == I.D96461 || paramId == I.D96462)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.DefineMakeTotal(new TableFieldInfo("tфп2", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                return;
            }
            if (paramId == I.H96463 || paramId == I.D96464 || paramId == I.D96465)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.DefineMakeTotal(new TableFieldInfo("tфп3", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                return;
            }
            if (paramId == I.H96466 || paramId == I.D96467 || paramId == I.D96468)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.DefineMakeTotal(new TableFieldInfo("tфп4", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                return;
            }
            if (paramId == I.H96469 || paramId == I.D96470 || paramId == I.D96471)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.DefineMakeTotal(new TableFieldInfo("tфп5", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                return;
            }
            if (paramId == I.H96472 || paramId == I.D96473 || paramId == I.D96474)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.DefineMakeTotal(new TableFieldInfo("tфп6", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                return;
            }
            // tнип was registered under two common groups in the constructor, but here only the
            // name and the hour unit reach the field.
            if (paramId == I.H75171 || paramId == I.D75172 || paramId == I.D75173)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.DefineMakeTotal(new TableFieldInfo("tнип1", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                return;
            }
            if (paramId == I.H96475 || paramId == I.D96476 || paramId == I.D96477)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.DefineMakeTotal(new TableFieldInfo("tнип2", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                return;
            }
            if (paramId == I.H96478 || paramId == I.D96479 || paramId == I.D96480)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.DefineMakeTotal(new TableFieldInfo("tнип3", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                return;
            }
            if (paramId == I.H96481 || paramId == I.D96482 || paramId == I.D96483)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.DefineMakeTotal(new TableFieldInfo("tнип4", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                return;
            }
            if (paramId == I.H96484 || paramId == I.D96485 || paramId == I.D96486)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.DefineMakeTotal(new TableFieldInfo("tнип5", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                return;
            }
            if (paramId == I.H96487 || paramId == I.D96488 || paramId == I.D96489)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.DefineMakeTotal(new TableFieldInfo("tнип6", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                return;
            }
            // Unlike the four time groups above, the tрабп blocks look up MeasureParams, as the
            // combined family does.
            if (paramId == I.H75174 || paramId == I.D75175 || paramId == I.D75176)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["tрабп1"], "tрабп1", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                return;
            }
            if (paramId == I.H96490 || paramId == I.D96491 || paramId == I.D96492)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["tрабп2"], "tрабп2", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                return;
            }
            if (paramId == I.H96493 || paramId == I.D96494 || paramId == I.D96495)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["tрабп3"], "tрабп3", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                return;
            }
            if (paramId == I.H96496 || paramId == I.D96497 || paramId == I.D96498)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["tрабп4"], "tрабп4", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                return;
            }
            if (paramId == I.H96499 || paramId == I.D96500 || paramId == I.D96501)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["tрабп5"], "tрабп5", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                return;
            }
            // This is the last block. Its three ids match the final family defined in the
            // constructor.
            if (paramId == I.H96502 || paramId == I.D96503 || paramId == I.D96504)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["tрабп6"], "tрабп6", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                return;
            }
        }

        /// <summary>
        /// Resolves the display unit for grouped fields from the device's unit code. A null result
        /// means the field keeps its default unit.
        /// </summary>
        public override TableFieldSettings GetTableFieldSettings(TableFieldInfo tableField, EquipSettingsInfo equipSettings)
        {
            // A field with null Settings, or with Settings but no MeasureUnitGroup, skips both
            // switches and gets null.
            if (tableField.Settings != null && tableField.Settings.MeasureUnitGroup != null)
            {
                // The group type decides which digit of UnitCode1 matters. Groups other than
                // ThermalEnergy and Pressure also skip both switches and return null.
                if (tableField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.ThermalEnergy)
                {
                    // The second digit of UnitCode1 selects the energy unit: 0 is GJ, 1 is Gcal
                    // and 2 is MWh. The first digit affects only pressure. An unknown code falls
                    // through and returns null.
                    switch (equipSettings["UnitCode1"])
                    {
                        // The cases come in pairs with the same result: "00" and "10" differ only
                        // in the pressure digit, so both give GJ.
                        case "00": return new TableFieldSettings(MeasureUnitTypeEnum.GigaJoule);
                        case "10": return new TableFieldSettings(MeasureUnitTypeEnum.GigaJoule);
                        case "01": return new TableFieldSettings(MeasureUnitTypeEnum.GigaCalorie);
                        case "11": return new TableFieldSettings(MeasureUnitTypeEnum.GigaCalorie);
                        case "02": return new TableFieldSettings(MeasureUnitTypeEnum.MegaWattHour);
                        case "12": return new TableFieldSettings(MeasureUnitTypeEnum.MegaWattHour);
                    }
                }
                else if (tableField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.Pressure)
                {
                    // The first digit of UnitCode1 selects the pressure unit: 0 is MPa and 1 is
                    // kgf/cm2, whatever the energy digit is.
                    switch (equipSettings["UnitCode1"])
                    {
                        // For example, "12" gives kgf/cm2 here but MWh for an energy field. A null
                        // or unlisted UnitCode1 matches no case and falls through to null.
                        case "00": return new TableFieldSettings(MeasureUnitTypeEnum.MegaPascal);
                        case "10": return new TableFieldSettings(MeasureUnitTypeEnum.KiloGramForceSquareCentimeter);
                        case "01": return new TableFieldSettings(MeasureUnitTypeEnum.MegaPascal);
                        case "11": return new TableFieldSettings(MeasureUnitTypeEnum.KiloGramForceSquareCentimeter);
                        case "02": return new TableFieldSettings(MeasureUnitTypeEnum.MegaPascal);
                        case "12": return new TableFieldSettings(MeasureUnitTypeEnum.KiloGramForceSquareCentimeter);
                    }
                }
            }
            return null;
        }

        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            // The result starts as Ok and only gains flags. For example, hour 6 and day 15 with
            // all five unit codes present returns Ok unchanged.
            EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;
            // A missing unit or contract setting marks the settings as incomplete. The flags are
            // OR-ed together, so several problems give the same single result.
            if (equipSettings["UnitCode1"] == null || equipSettings["UnitCode2"] == null || equipSettings["UnitCode3"] == null || equipSettings["UnitCode4"] == null || equipSettings["UnitCode5"] == null)
                result |= EquipSettingsCheckResultEnum.NoSettings;
            // Index 4 is the contract hour and must be between 0 and 23. Index 5 is the contract
            // day of the month, and is capped at 28 so that it exists in every month.
            if (equipSettings[4] < 0 || equipSettings[4] > 23)
                result |= EquipSettingsCheckResultEnum.NoSettings;
            // A day of 0 or 29 fails and 28 passes. In the test above, hour 24 fails while hour 0
            // passes.
            if (equipSettings[5] < 1 || equipSettings[5] > 28)
                result |= EquipSettingsCheckResultEnum.NoSettings;
            return result;
        }

        /// <summary>
        /// Each response is parsed, and when its ParamId matches one of the ten cases its first
        /// value is copied into the settings object. Unmatched responses are parsed but otherwise
        /// ignored, and a later response with the same id overwrites an earlier one.
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            foreach (RequestDef item in responses)
            {
                // ResponseData.Parse runs for every response before the id is checked, so a
                // response whose id is not listed below is parsed as well.
                ResponseData rd = ResponseData.Parse(item);
                // The cases are matched against raw parameter numbers. These must stay equal to
                // the I.S constants used when the settings were defined in the constructor.
                switch (item.ParamId)
                {
                    // Version is written through the string indexer, the same storage that
                    // GetTableFieldSettings, OnCheckEquipSettings and
                    // OnMakePresentEquipSettingsChanged read the unit codes from.
                    case 75103: esProcessInfo.EquipSettingsInfo["Version"] = rd.Values[0]; break;
                    // The serial number is kept in TempData rather than in the persisted settings,
                    // and so are the archive structure strings below.
                    case 73619: esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = rd.Values[0]; break;
                    // UnitCode1 keeps the raw two-character string. It must be one of the six list
                    // keys for GetTableFieldSettings to return a unit.
                    case 75104: esProcessInfo.EquipSettingsInfo["UnitCode1"] = rd.Values[0]; break;
                    // UnitCode2 and UnitCode3 keep the raw text. OnMakePresentEquipSettingsChanged
                    // later parses it with StringHelper.StringToFloat.
                    case 75105: esProcessInfo.EquipSettingsInfo["UnitCode2"] = rd.Values[0]; break;
                    case 75106: esProcessInfo.EquipSettingsInfo["UnitCode3"] = rd.Values[0]; break;
                    case 73635:
                        // The contract hour and day go into typed fields rather than the string
                        // dictionary. int.Parse throws if the device returns a non-numeric value.
                        esProcessInfo.EquipSettingsInfo.Units4 = int.Parse(rd.Values[0]);
                        break;
                    case 73636:
                        // Units5 receives the contract day the same way. This method does no range
                        // check, so a value outside 1 to 28 is stored as parsed.
                        esProcessInfo.EquipSettingsInfo.Units5 = int.Parse(rd.Values[0]);
                        break;
                    // CrcSettings is stored in the settings dictionary, not in TempData, like the
                    // unit codes.
                    case 75185: esProcessInfo.EquipSettingsInfo["CrcSettings"] = rd.Values[0]; break;
                    // Both structure strings go into TempData under the same names as the hidden
                    // settings defined in the constructor.
                    case 75107: esProcessInfo.EquipSettingsInfo.TempData["StructDayArray"] = rd.Values[0]; break;
                    case 75108: esProcessInfo.EquipSettingsInfo.TempData["StructHourArray"] = rd.Values[0]; break;
                }
            }
        }

        /// <summary>
        /// The choice depends only on the id inside tableParamInfo and on equipSettingsInfo not
        /// being null.
        /// </summary>
        protected override ArchiveTimeSpan OnGetTableSpan(EquipSettingsInfo equipSettingsInfo, TableInfo tableInfo, TableParamInfo? tableParamInfo)
        {
            if (equipSettingsInfo != null && tableParamInfo != null)
            {
                // Value is read only after the enclosing test has excluded a null tableParamInfo.
                int paramId = tableParamInfo.Value.Id;
                // These three tables use a one-unit archive span. Every other table, and any call
                // without settings or parameter info, gets an empty span.
                if (paramId == I.H73612 || paramId == I.D73613 || paramId == I.H74173)
                    return ArchiveTimeSpan.FromTimes(0, 0, 1);
            }
            return ArchiveTimeSpan.Empty;
        }

        /// <summary>
        /// Recomputes each accumulator's wrap limit from the device's resolution settings, so
        /// deltas across a counter rollover are calculated against the right maximum.
        /// </summary>
        internal override void OnMakePresentEquipSettingsChanged(MakePresentRowEventArgs args)
        {
            // Both limits start at 0, which the checks below take as no resolution given, so the
            // existing MaxValue is kept.
            double limW = 0;
            double limTot = 0;
            // This tolerance lets a float-parsed resolution such as 0.9999999 still count as
            // exactly 1.
            double delt = 0.0000001;
            // A blank UnitCode2 leaves limW at 0. If StringToFloat yields no value,
            // GetValueOrDefault turns that into 0 as well.
            if (!StringHelper.IsNullOrWhiteSpace(args.EquipSettings["UnitCode2"]))
                limW = StringHelper.StringToFloat(args.EquipSettings["UnitCode2"]).GetValueOrDefault();
            // UnitCode3 is handled the same way and feeds limTot, which is used only for
            // ThermalEnergy-group fields.
            if (!StringHelper.IsNullOrWhiteSpace(args.EquipSettings["UnitCode3"]))
                limTot = StringHelper.StringToFloat(args.EquipSettings["UnitCode3"]).GetValueOrDefault();
            // Every present integrator is visited, but only MakeDelta integrators can change.
            // Total integrators keep their MaxValue.
            foreach (PresentIntegrator item in args.Integrators)
            {
                // The IsNullOrDefaultValue test comes first, so the Settings of a total field that
                // has none are never read by the group checks that follow.
                if (item.Integrator.Type == TableIntegratorTypeEnum.MakeDelta && !VspCommonHelper.IsNullOrDefaultValue(item.TotalField.Field.Settings))
                {
                    // The rollover limit applies only to delta integrators whose field is in the
                    // weight group, and only when UnitCode2 parsed to a non-zero resolution. A
                    // zero or blank setting leaves the MaxValue set by the table definition
                    // unchanged.
                    if (item.TotalField.Field.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.Weight && limW != 0)
                    {
                        // When the configured mass resolution is exactly 1 (within 1e-7), the
                        // accumulator wraps at 999999999 units. Any other resolution uses the
                        // eight-nine limit scaled by that resolution. For example, 0.001 gives
                        // 99999.999 and 1 gives 999999999.
                        if (Math.Abs(limW - 1) <= delt)
                            item.MaxValue = (TableIntegratorMaxValue)(999999999 * limW);
                        else
                            item.MaxValue = (TableIntegratorMaxValue)(99999999 * limW);
                    }
                    // This is the same rollover rule as for mass, driven by the thermal-energy
                    // resolution in UnitCode3.
                    if (item.TotalField.Field.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.ThermalEnergy && limTot != 0)
                    {
                        // For an energy resolution of 0.01 the limit is 99999999 × 0.01 =
                        // 999999.99. For 1 it is 999999999, because the tolerance test picks the
                        // nine-nines branch.
                        if (Math.Abs(limTot - 1) <= delt)
                            item.MaxValue = (TableIntegratorMaxValue)(999999999 * limTot);
                        else
                            item.MaxValue = (TableIntegratorMaxValue)(99999999 * limTot);
                    }
                }
            }
        }
        /// <summary>
        /// Only current values are decoded here, and only for the two program-format status words.
        /// Every other case returns null and is handled by the base class.
        /// </summary>
        protected override EquipEventBitNumberGroup OnGetEquipGroupValues(EquipEventGroup equipEventGroup, object val, bool isCurrentValue, StatusWordFormatEnum statusWordFormat)
        {
            if (isCurrentValue)
            {
                // The as-cast gives null for a value that is not a string, and the empty check
                // then sends it to the null return, as it does for an empty string.
                string valString = val as string;
                if (!string.IsNullOrEmpty(valString))
                {
                    // The name is compared exactly here, while OnGetEquipEvents uses StartsWith.
                    // The four group names defined in the constructor satisfy both tests.
                    if (equipEventGroup.Name == "СосТр")
                    {
                        // The status string must contain only the characters 0, 1 and 2. Any other
                        // content makes the method return null, so no events are raised from a
                        // malformed value.
                        if (valString.All(c => c == '0' || c == '1' || c == '2'))
                        {
                            // The bit index equals the character index, which is also the event
                            // number OnGetEquipEvents gives to pipeline i + 1. For example, "0120"
                            // sets only bit 2, the event for pipeline 3, while the 1 at index 1
                            // sets nothing.
                            BitNumberArray barr = new BitNumberArray();
                            // Each position is one pipeline. Only the value 2 sets the bit, and at
                            // most 12 positions are read. A shorter string leaves the remaining
                            // bits clear, and extra characters are ignored.
                            for (int i = 0; i < 12 && i < valString.Length; i++)
                            {
                                if (valString[i] == '2')
                                    barr[i] = true;
                            }
                            return new EquipEventBitNumberGroup(equipEventGroup, barr);
                        }
                    }
                    else if (equipEventGroup.Name == "СосПт")
                    {
                        // The same character test applies as for СосТр, so a value such as "0102x"
                        // fails it and returns null.
                        if (valString.All(c => c == '0' || c == '1' || c == '2'))
                        {
                            // For example, "2000002" sets bit 0 for consumer 1 and bit 6 for the
                            // system channel event. A string of length 3 can set at most bits 0 to
                            // 2.
                            BitNumberArray barr = new BitNumberArray();
                            // The first six positions are the heat systems and position 7 is the
                            // system channel, matching the seven events defined for this group.
                            for (int i = 0; i < 7 && i < valString.Length; i++)
                            {
                                if (valString[i] == '2')
                                    barr[i] = true;
                            }
                            return new EquipEventBitNumberGroup(equipEventGroup, barr);
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Defines the named events of a group by bit number. The bit numbers match the positions
        /// OnGetEquipGroupValues sets, so bit k of СосТр is pipeline k + 1 and bit k of СосПт below
        /// 6 is consumer k + 1.
        /// </summary>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            // StartsWith would also accept a name that only begins with СосТр. With the four names
            // defined in the constructor, each branch matches exactly one group.
            if (args.EquipEventGroup.Name.StartsWith("СосТр"))
            {
                // Bits 0 to 11 become twelve channel failure events. Bit 5, for instance, is named
                // for pipeline 6 and bound to the channel with Number 6.
                for (int i = 0; i < 12; i++)
                {
                    int j = i;
                    // The loop variable is copied before it is captured in the lambda. The First
                    // call throws if no channel has the number j + 1, so these 12 events depend on
                    // the 12 channels defined in the constructor.
                    args.DefineEquipEvent(j, $"Нештатная ситуация(ии) в трубопроводе {j + 1}").DefineMeaning(CommonEventTypeEnum.Failure_Channel, MeasureChannels.First(c => c.Number == j + 1));
                }
            }
            else if (args.EquipEventGroup.Name.StartsWith("СосПт"))
            {
                // Bits 0 to 5 become consumer failure events bound to heat systems 1 to 6. Bit 0
                // is bound to the system defined as Теплосистема 1.
                for (int i = 0; i < 6; i++)
                {
                    int j = i;
                    // Each event is bound to heat system j + 1. This throws if fewer than six
                    // systems are defined.
                    args.DefineEquipEvent(j, $"Нештатная ситуация(ии) по потребителю {j + 1}").DefineMeaning(CommonEventTypeEnum.Failure_System, MeasureSystems.First(c => c.Number == j + 1));
                }
                // Bit 6 has no system bound to it, because it refers to the calculator's own
                // system channel rather than a consumer.
                args.DefineEquipEvent(6, "Нештатная ситуация в системном канале");
            }
            else if (args.EquipEventGroup.Name.StartsWith("ВыхК"))
            {
                // ВыхК and ВхК each define only bit 0, with no meaning attached, so only that bit
                // has a named event in these groups.
                args.DefineEquipEvent(0, "Установлен двухпозиционный выходной сигнал");
            }
            else if (args.EquipEventGroup.Name.StartsWith("ВхК"))
            {
                args.DefineEquipEvent(0, "Установлен двухпозиционный входной сигнал");
            }
        }
    }
}
