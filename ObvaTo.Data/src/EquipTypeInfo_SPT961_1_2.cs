/*
 * Describes one equipment type to the surrounding framework: its readable settings, six measuring
 * systems, twelve measuring channels, status-word event groups and hour/day/month archive tables,
 * all registered in the constructor through the base class's Define calls. The overrides then work
 * from what the constructor registered. OnDefineTable fills field lists by table ID, and
 * GetTableFieldSettings picks heat and pressure units from the UnitCode1 setting.
 * OnProcessEquipSettingResponses copies device replies into the settings object, and
 * OnCheckEquipSettings validates those values. The two event overrides turn status strings and bit
 * numbers into named events. The constructor and the overrides share names and numeric IDs as
 * plain literals, such as "Тт01" or table 60929, so a name or ID changed on one side must be
 * changed on the other.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    /// <summary>
    /// Sealed subclass of EquipTypeInfoSpData3 that declares no fields of its own. Everything it
    /// builds lives in base-class collections such as MeasureParams, Tables, MeasureChannels and
    /// MeasureSystems, which the constructor fills and the overrides below read back by name,
    /// number or ID.
    /// </summary>
    public sealed class EquipTypeInfo_SPT961_1_2 : EquipTypeInfoSpData3
    {
        /// <summary>
        /// The internal constructor performs every registration in a fixed order: settings,
        /// device-wide measure params, systems, channels with their params, event groups, tables,
        /// then version and serial-number read positions. Order matters wherever a later step looks
        /// something up by key. MeasureParams["СосТр"] is read right after that param is defined,
        /// and the НСот event-group loop runs only after all twelve channels exist. Each day or
        /// month table reads Tables[hourId], so its hour table must already be defined when that
        /// lookup runs.
        /// </summary>
        internal EquipTypeInfo_SPT961_1_2(EquipTypeInfoSettings settings) : base(settings)
        {
            // Capability combines the Params and Archives flags with bitwise OR, so this type
            // declares support for both current parameters and archive tables; dropping either
            // flag drops that capability.
            Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;

            // ASDV with ConnectionTypeCaseEnum.All is the only connection type this constructor
            // sets.
            SetConnectionType(ConnectionTypeEnum.ASDV, ConnectionTypeCaseEnum.All);

            #region Настройки

            // Each setting gets a numeric ID, a purpose, a key such as "Version" and a display
            // caption. OnProcessEquipSettingResponses matches response.ParamId against these same
            // IDs. The key is what that method, OnCheckEquipSettings and GetTableFieldSettings use
            // with the settings indexer. DefineSettings returns the setting, so ReadOnly can be
            // set in the same statement.
            DefineSettings(new EquipSettingParam(62103, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.String))
                .ReadOnly = true;

            // param keeps the returned setting so the list-typed UnitCode1 below can have its
            // allowed values filled in.
            EquipSettingParam param;
            // UnitCode1 is a List setting keyed by two-character codes. GetTableFieldSettings
            // switches on exactly these six keys, so a key added here without matching cases there
            // leaves thermal-energy and pressure fields with null settings.
            param = DefineSettings(new EquipSettingParam(62104, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Единицы измерения тепла и давления", EquipSettingParamValueTypeEnum.List));
            // Judging by the captions, the first character picks the pressure unit (0 for МПа, 1
            // for кгс/см2) and the second picks the heat unit (0 ГДж, 1 Гкал, 2 МВт*ч). For
            // example "12" is captioned МВт*ч with кгс/см2, and GetTableFieldSettings decodes the
            // characters the same way.
            param.values.Add("00", "ГДж, МПа");
            param.values.Add("10", "ГДж, кгс/см2");
            param.values.Add("01", "Гкал, МПа");
            param.values.Add("11", "Гкал, кгс/см2");
            param.values.Add("02", "МВт*ч, МПа");
            param.values.Add("12", "МВт*ч, кгс/см2");

            // SerialNumber uses the overload without a value-type argument, unlike Version and
            // UnitCode1. OnProcessEquipSettingResponses stores its reply in TempData rather than
            // through the settings indexer.
            DefineSettings(new EquipSettingParam(60619, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));
            // Both archive-structure settings are hidden with Visible = false. Their replies, IDs
            // 62108 and 62107, are also routed into TempData rather than the settings indexer.
            DefineSettings(new EquipSettingParam(62108, EquipSettingParamPurposeEnum.All, null, "StructDayArray", "Структура суточного архива")).Visible = false;
            DefineSettings(new EquipSettingParam(62107, EquipSettingParamPurposeEnum.All, null, "StructHourArray", "Структура часового архива")).Visible = false;
            // UnitCode2 to UnitCode5 and CrcSettings use EquipSettingParamPurposeEnum.Equip, while
            // the settings above use All. OnCheckEquipSettings reports NoSettings when any of
            // UnitCode1 through UnitCode5 reads as null, so each of these keys has to be filled by
            // a reply.
            DefineSettings(new EquipSettingParam(62105, EquipSettingParamPurposeEnum.Equip, null, "UnitCode2", "Дискретность показаний прибора по массе теплоносителя", EquipSettingParamValueTypeEnum.String));
            DefineSettings(new EquipSettingParam(62106, EquipSettingParamPurposeEnum.Equip, null, "UnitCode3", "Дискретность показаний прибора по тепловой энергии", EquipSettingParamValueTypeEnum.String));
            // UnitCode4 and UnitCode5 share IDs 60635 and 60636 with the ContractTime and
            // ContractDay measure params defined below. OnProcessEquipSettingResponses parses
            // their replies with Int32.Parse into Units4 and Units5 instead of storing the raw
            // string.
            DefineSettings(new EquipSettingParam(60635, EquipSettingParamPurposeEnum.Equip, null, "UnitCode4", "Контрактный час"));
            DefineSettings(new EquipSettingParam(60636, EquipSettingParamPurposeEnum.Equip, null, "UnitCode5", "Контрактный день"));
            // CrcSettings shares ID 62118 with the КС measure param (CommonParamEnum.CrcSettings)
            // and is ReadOnly, like Version.
            DefineSettings(new EquipSettingParam(62118, EquipSettingParamPurposeEnum.Equip, null, "CrcSettings", "Контрольная сумма базы данных")).ReadOnly = true;

            #endregion

            // SchemeSystemType ORs seven system-kind flags together: SO, GVS, HVS, PS, Refill, SV
            // and STV.
            SchemeSystemType = SchemeSystemTypeEnum.SO | SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.PS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.SV | SchemeSystemTypeEnum.STV;

            #region Измерительные параметры

            // dMп and dWп hold one param ID per measure system, indexed by system number minus
            // one. For system 3 the loop below reads dMп[2] = 61355 and dWп[2] = 61356. Both
            // arrays need exactly six entries for the 1..6 loop; a shorter array throws
            // IndexOutOfRangeException there.
            var dMп = new[] { 61100, 61262, 61355, 61448, 61541, 61634 };
            var dWп = new[] { 61103, 61263, 61356, 61449, 61542, 61635 };

            // t, p, m, v, w, g and f each hold twelve param IDs, one per channel, indexed by
            // channel number minus one, so channel 7 reads t[6] = 61831. Entries for channels 7 to
            // 9 run downward (61831, 61755, 61679) while the rest run upward. The position in the
            // array decides which channel an ID belongs to, not its numeric order.
            var t = new[] { 60857, 61214, 61307, 61400, 61493, 61586, 61831, 61755, 61679, 61907, 61983, 62059 };
            var p = new[] { 60845, 61212, 61305, 61398, 61491, 61584, 61829, 61753, 61677, 61905, 61981, 62057 };
            var m = new[] { 60875, 61217, 61310, 61403, 61496, 61589, 61834, 61758, 61682, 61910, 61986, 62062 };
            var v = new[] { 60887, 61219, 61312, 61405, 61498, 61591, 61836, 61760, 61684, 61912, 61988, 62064 };
            var w = new[] { 60881, 61218, 61311, 61404, 61497, 61590, 61835, 61759, 61683, 61911, 61987, 62063 };
            // g supplies the ID for the unpadded "G" + number param and f the ID for "F" + number,
            // both defined at the end of each channel iteration.
            var g = new[] { 60863, 61215, 61308, 61401, 61494, 61587, 61832, 61756, 61680, 61908, 61984, 62060 };
            var f = new[] { 60893, 61220, 61313, 61406, 61499, 61592, 61837, 61761, 61685, 61913, 61989, 62065 };

            // Device-wide params carry an ID and a CommonParamEnum role and belong to no system or
            // channel. The IDs of ContractTime, ContractDay and КС repeat the setting IDs defined
            // above.
            DefineMeasureParam(new MeasureParam("Time", 77514, CommonParamEnum.DateTime));
            DefineMeasureParam(new MeasureParam("ContractTime", 60635, CommonParamEnum.ContractTime));
            DefineMeasureParam(new MeasureParam("ContractDay", 60636, CommonParamEnum.ContractDay));
            DefineMeasureParam(new MeasureParam("КС", 62118, CommonParamEnum.CrcSettings));

            // tи is defined by name and CommonParamGroupEnum.TimeWork only, with no numeric ID.
            // OnDefineTable still resolves it through MeasureParams["tи"] for the main hour table
            // and for tables 60607/60608/60609, so the name must stay exactly as written.
            DefineMeasureParam(new MeasureParam("tи", CommonParamGroupEnum.TimeWork));

            // Тхв, Рхв, Рб and Тнв are read in OnDefineTable both for the main hour record and for
            // their own single-field triples starting at 60592, 60595, 60598 and 60601.
            DefineMeasureParam(new MeasureParam("Тхв", 60587, CommonParamEnum.TemperatureColdWater));
            DefineMeasureParam(new MeasureParam("Рхв", 60588, CommonParamEnum.PressureColdWater));
            DefineMeasureParam(new MeasureParam("tхв.удал", 191552, CommonParamEnum.SetDataTemperatureColdWater));
            DefineMeasureParam(new MeasureParam("Pхв.удал", 191553, CommonParamEnum.SetDataPressureColdWater));

            DefineMeasureParam(new MeasureParam("Рб", 60586, CommonParamEnum.PressureBarometric));
            DefineMeasureParam(new MeasureParam("Тнв", 60585, CommonParamEnum.TemperatureOutside));

            // Each status-word param is followed by an event group of the same name built from it.
            // The lookup MeasureParams["СосТр"] works only because the param was defined on the
            // line above. СосТр and СосПт use StatusWordFormatEnum.Program, and these two group
            // names are the only ones OnGetEquipGroupValues decodes.
            DefineMeasureParam(new MeasureParam("СосТр", 62114, true, StatusWordFormatEnum.Program, CommonParamEnum.StatusWord));
            // The group name given here is what OnGetEquipEvents and OnGetEquipGroupValues compare
            // against. For СосТр that means twelve events numbered 0 to 11, one per channel.
            DefineEquipEventGroup(MeasureParams["СосТр"], new EquipEventGroup("СосТр", BitNumberStyleEnum.BitNumber));

            // СосПт gets seven events in OnGetEquipEvents: bits 0 to 5 for the six systems and bit
            // 6 on its own.
            DefineMeasureParam(new MeasureParam("СосПт", 62115, true, StatusWordFormatEnum.Program, CommonParamEnum.StatusWord));
            DefineEquipEventGroup(MeasureParams["СосПт"], new EquipEventGroup("СосПт", BitNumberStyleEnum.BitNumber));

            // ВыхК and ВхК use StatusWordFormatEnum.BitStringLowAtLeft, so OnGetEquipGroupValues
            // returns null for them, and OnGetEquipEvents names only bit 0 for either group. ВыхК
            // is the only status word here whose boolean argument is false.
            DefineMeasureParam(new MeasureParam("ВыхК", 62116, false, StatusWordFormatEnum.BitStringLowAtLeft, CommonParamEnum.StatusWord));
            DefineEquipEventGroup(MeasureParams["ВыхК"], new EquipEventGroup("ВыхК", BitNumberStyleEnum.BitNumber));

            // ВхК follows the same pattern as ВыхК, but its boolean argument is true like СосТр
            // and СосПт.
            DefineMeasureParam(new MeasureParam("ВхК", 62117, true, StatusWordFormatEnum.BitStringLowAtLeft, CommonParamEnum.StatusWord));
            DefineEquipEventGroup(MeasureParams["ВхК"], new EquipEventGroup("ВхК", BitNumberStyleEnum.BitNumber));

            // Six measure systems numbered 1 to 6. The numbers matter because OnGetEquipEvents
            // finds each one with MeasureSystems.First(c => c.Number == i + 1) for i from 0 to 5.
            for (var number = 1; number <= 6; number++)
            {
                // The display name is built from the number, for example "Теплосистема 4" for
                // number 4.
                var sys = new MeasureSystem(number, $"Теплосистема {number}");
                DefineMeasureSystem(sys);

                // System params use the unpadded number, for example "dMп4" with ID 61448 and
                // "dWп4" with ID 61449. OnDefineTable looks up these exact names both for the main
                // hour record and for the dMп/dWп single-field tables.
                DefineMeasureParam(new MeasureParam(sys, "dMп" + number, dMп[number - 1], CommonParamGroupEnum.WeightConsumed));
                DefineMeasureParam(new MeasureParam(sys, "dWп" + number, dWп[number - 1], CommonParamGroupEnum.ThermalEnergyConsumed));
            }


            // A single channel group holds all twelve channels. It is defined before the loop so
            // each MeasureChannel can be attached to it on construction.
            var mcGroup = new MeasureChannelGroup();
            DefineMeasureChannelGroup(mcGroup);

            // Twelve channels numbered 1 to 12. The number indexes the ID arrays as number - 1
            // and, zero-padded, forms the param names that OnDefineTable and OnGetEquipEvents rely
            // on.
            for (var number = 1; number <= 12; number++)
            {
                // Every channel accepts the same ten scheme channel types, from SO_in to
                // Condensat, so no channel is limited to one role by this constructor.
                var channel = new MeasureChannel(mcGroup, number,
                    $"Канал {number}", null,
                    SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.SO_out_rev,
                    SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out,
                    SchemeChannelTypeEnum.Refill,
                    SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV,
                    SchemeChannelTypeEnum.PS, SchemeChannelTypeEnum.Condensat);
                // The channel is registered before any param is created against it.
                DefineMeasureChannel(channel);

                // Channel param names use number.ToString("00"), so channel 3 gives "Тт03" with ID
                // t[2] = 61307. A name without padding, such as "Тт3", would not be found by the
                // MeasureParams lookups in OnDefineTable.
                DefineMeasureParam(new MeasureParam(channel, "Тт" + number.ToString("00"), t[number - 1], CommonParamEnum.Temperature));
                DefineMeasureParam(new MeasureParam(channel, "Pт" + number.ToString("00"), p[number - 1], CommonParamEnum.Pressure));
                DefineMeasureParam(new MeasureParam(channel, "Mт" + number.ToString("00"), m[number - 1], CommonParamEnum.Weight));
                DefineMeasureParam(new MeasureParam(channel, "Wт" + number.ToString("00"), w[number - 1], CommonParamEnum.ThermalEnergy));
                DefineMeasureParam(new MeasureParam(channel, "Vот" + number.ToString("00"), v[number - 1], CommonParamEnum.Volume));

                // НСот, dPт, Qoт and gт have no numeric ID, only a name and a CommonParamEnum
                // role. All four appear as fields in the main hour record, НСот also has its own
                // table triples, and the loop after this one builds an НСот event group per
                // channel.
                DefineMeasureParam(new MeasureParam(channel, "НСот" + number.ToString("00"), CommonParamEnum.StatusWordChannel));

                // GetTableFieldSettings treats pressure fields whose name starts with "dPт"
                // differently from other pressure fields: it chooses KiloPascal or
                // KiloGramForceSquareMeter for them instead of MegaPascal or
                // KiloGramForceSquareCentimeter.
                DefineMeasureParam(new MeasureParam(channel, "dPт" + number.ToString("00"), CommonParamEnum.DifferenceOfPressure));
                DefineMeasureParam(new MeasureParam(channel, "Qoт" + number.ToString("00"), CommonParamEnum.ExpenseVolume));
                DefineMeasureParam(new MeasureParam(channel, "gт" + number.ToString("00"), CommonParamEnum.ExpenseWeight));
                // G and F take the unpadded number, as in "G3" and "F3", with IDs from g and f. F
                // is given two roles, ExpenseVolume and ExpenseWeight.
                DefineMeasureParam(new MeasureParam(channel, "G" + number, g[number - 1], CommonParamEnum.ExpenseWeight));
                DefineMeasureParam(new MeasureParam(channel, "F" + number, f[number - 1], CommonParamEnum.ExpenseVolume, CommonParamEnum.ExpenseWeight));
            }

            // НСот event groups are built in a second pass over 1..12, after every channel and its
            // params exist. Each group takes its param's name, for example "НСот05".
            // OnGetEquipEvents parses the channel number back out of that name, so the four-letter
            // prefix plus number format has to stay.
            for (var number = 1; number <= 12; number++)
            {
                // The group is created from the param looked up by the same padded name, so param
                // name and group name are always identical here.
                DefineEquipEventGroup(MeasureParams["НСот" + number.ToString("00")], new EquipEventGroup("НСот" + number.ToString("00"), BitNumberStyleEnum.BitNumber));
            }
            #endregion

            #region Таблицы

            // Tables are defined in triples: an hour table holding 1080 records, then a day table
            // holding 366 and a month table holding 24, all keyed by TableKeyTypeEnum.Time. Day
            // and month tables pass Tables[hourId] as a second argument, so the hour table must
            // already be defined when that lookup runs. This first triple, 60653/61164/61165, is
            // the only one built with true as the third argument. OnDefineTable gives it the full
            // multi-channel record.
            DefineTable(new TableInfo(60653, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1080));
            // Day table of the main triple, linked to hour table 60653. OnDefineTable handles
            // 60653, 61164 and 61165 in one case, so all three share one field list.
            DefineTable(new TableInfo(61164, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 366), Tables[60653]);
            DefineTable(new TableInfo(61165, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 24), Tables[60653]);

            // From here most triples hold Time plus one value. OnDefineTable lists the three IDs
            // of a triple together under one case, so the IDs in a DefineTable block and in its
            // case must change together. 60592/60593/60594 carry Тхв in Celsius.
            DefineTable(new TableInfo(60592, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(60593, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[60592]);
            DefineTable(new TableInfo(60594, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[60592]);

            // 60595/60596/60597 carry Рхв, a field in the Pressure unit group whose unit
            // GetTableFieldSettings takes from UnitCode1.
            DefineTable(new TableInfo(60595, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(60596, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[60595]);
            DefineTable(new TableInfo(60597, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[60595]);

            // 60598/60599/60600 carry Рб, also in the Pressure unit group.
            DefineTable(new TableInfo(60598, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(60599, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[60598]);
            DefineTable(new TableInfo(60600, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[60598]);

            // 60601/60602/60603 carry Тнв in Celsius.
            DefineTable(new TableInfo(60601, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(60602, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[60601]);
            DefineTable(new TableInfo(60603, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[60601]);

            // 60607/60608/60609 carry tи, registered through DefineMakeTotal in hours as in the
            // main record.
            DefineTable(new TableInfo(60607, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(60608, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[60607]);
            DefineTable(new TableInfo(60609, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[60607]);

            DefineTable(new TableInfo(60911, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(60917, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[60911]);
            DefineTable(new TableInfo(60923, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[60911]);

            DefineTable(new TableInfo(61223, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(61224, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[61223]);
            DefineTable(new TableInfo(61225, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[61223]);

            DefineTable(new TableInfo(61316, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(61317, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[61316]);
            DefineTable(new TableInfo(61318, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[61316]);

            DefineTable(new TableInfo(61409, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(61410, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[61409]);
            DefineTable(new TableInfo(61411, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[61409]);

            DefineTable(new TableInfo(61502, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(61503, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[61502]);
            DefineTable(new TableInfo(61504, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[61502]);

            DefineTable(new TableInfo(61595, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(61596, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[61595]);
            DefineTable(new TableInfo(61597, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[61595]);

            DefineTable(new TableInfo(61840, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(61841, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[61840]);
            DefineTable(new TableInfo(61842, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[61840]);

            DefineTable(new TableInfo(61764, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(61765, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[61764]);
            DefineTable(new TableInfo(61766, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[61764]);

            DefineTable(new TableInfo(61688, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(61689, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[61688]);
            DefineTable(new TableInfo(61690, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[61688]);

            DefineTable(new TableInfo(61916, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(61917, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[61916]);
            DefineTable(new TableInfo(61918, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[61916]);

            DefineTable(new TableInfo(61992, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(61993, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[61992]);
            DefineTable(new TableInfo(61994, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[61992]);

            DefineTable(new TableInfo(62068, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(62069, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[62068]);
            DefineTable(new TableInfo(62070, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[62068]);

            // The next twelve triples carry Тт01 to Тт12. Channels run in the order 1 to 6, then
            // 07, 08 and 09 with hour IDs 61843, 61767 and 61691, then 10 to 12. OnDefineTable
            // matches each triple to its channel's temperature field.
            DefineTable(new TableInfo(60929, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(60935, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[60929]);
            DefineTable(new TableInfo(60941, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[60929]);

            DefineTable(new TableInfo(61226, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(61227, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[61226]);
            DefineTable(new TableInfo(61228, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[61226]);

            DefineTable(new TableInfo(61319, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(61320, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[61319]);
            DefineTable(new TableInfo(61321, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[61319]);

            DefineTable(new TableInfo(61412, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(61413, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[61412]);
            DefineTable(new TableInfo(61414, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[61412]);

            DefineTable(new TableInfo(61505, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(61506, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[61505]);
            DefineTable(new TableInfo(61507, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[61505]);

            DefineTable(new TableInfo(61598, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(61599, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[61598]);
            DefineTable(new TableInfo(61600, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[61598]);

            DefineTable(new TableInfo(61843, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(61844, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[61843]);
            DefineTable(new TableInfo(61845, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[61843]);

            DefineTable(new TableInfo(61767, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(61768, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[61767]);
            DefineTable(new TableInfo(61769, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[61767]);

            DefineTable(new TableInfo(61691, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(61692, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[61691]);
            DefineTable(new TableInfo(61693, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[61691]);

            DefineTable(new TableInfo(61919, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(61920, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[61919]);
            DefineTable(new TableInfo(61921, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[61919]);

            DefineTable(new TableInfo(61995, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(61996, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[61995]);
            DefineTable(new TableInfo(61997, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[61995]);

            DefineTable(new TableInfo(62071, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(62072, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[62071]);
            DefineTable(new TableInfo(62073, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[62071]);

            // Twelve triples for Pт01 to Pт12, in the same channel order as the temperature run.
            // OnDefineTable puts these fields in the Pressure unit group, so their unit depends on
            // UnitCode1.
            DefineTable(new TableInfo(60947, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(60953, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[60947]);
            DefineTable(new TableInfo(60959, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[60947]);

            DefineTable(new TableInfo(61229, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(61230, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[61229]);
            DefineTable(new TableInfo(61231, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[61229]);

            DefineTable(new TableInfo(61322, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(61323, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[61322]);
            DefineTable(new TableInfo(61324, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[61322]);

            DefineTable(new TableInfo(61415, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(61416, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[61415]);
            DefineTable(new TableInfo(61417, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[61415]);

            DefineTable(new TableInfo(61508, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(61509, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[61508]);
            DefineTable(new TableInfo(61510, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[61508]);

            DefineTable(new TableInfo(61601, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(61602, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[61601]);
            DefineTable(new TableInfo(61603, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[61601]);

            DefineTable(new TableInfo(61846, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(61847, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[61846]);
            DefineTable(new TableInfo(61848, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[61846]);

            DefineTable(new TableInfo(61770, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(61771, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[61770]);
            DefineTable(new TableInfo(61772, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[61770]);

            DefineTable(new TableInfo(61694, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(61695, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[61694]);
            DefineTable(new TableInfo(61696, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[61694]);

            DefineTable(new TableInfo(61922, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(61923, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[61922]);
            DefineTable(new TableInfo(61924, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[61922]);

            DefineTable(new TableInfo(61998, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(61999, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[61998]);
            DefineTable(new TableInfo(62000, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[61998]);

            DefineTable(new TableInfo(62074, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(62075, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[62074]);
            DefineTable(new TableInfo(62076, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[62074]);

            // Twelve triples for Mт01 to Mт12, registered in OnDefineTable as totals in tons.
            DefineTable(new TableInfo(60965, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(60971, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[60965]);
            DefineTable(new TableInfo(60977, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[60965]);

            DefineTable(new TableInfo(61232, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(61233, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[61232]);
            DefineTable(new TableInfo(61234, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[61232]);

            DefineTable(new TableInfo(61325, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(61326, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[61325]);
            DefineTable(new TableInfo(61327, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[61325]);

            DefineTable(new TableInfo(61418, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(61419, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[61418]);
            DefineTable(new TableInfo(61420, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[61418]);

            DefineTable(new TableInfo(61511, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(61512, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[61511]);
            DefineTable(new TableInfo(61513, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[61511]);

            DefineTable(new TableInfo(61604, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(61605, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[61604]);
            DefineTable(new TableInfo(61606, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[61604]);

            DefineTable(new TableInfo(61849, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(61850, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[61849]);
            DefineTable(new TableInfo(61851, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[61849]);

            DefineTable(new TableInfo(61773, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(61774, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[61773]);
            DefineTable(new TableInfo(61775, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[61773]);

            DefineTable(new TableInfo(61697, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(61698, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[61697]);
            DefineTable(new TableInfo(61699, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[61697]);

            DefineTable(new TableInfo(61925, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(61926, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[61925]);
            DefineTable(new TableInfo(61927, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[61925]);

            DefineTable(new TableInfo(62001, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(62002, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[62001]);
            DefineTable(new TableInfo(62003, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[62001]);

            DefineTable(new TableInfo(62077, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(62078, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[62077]);
            DefineTable(new TableInfo(62079, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[62077]);

            // Twelve triples for Wт01 to Wт12, in the ThermalEnergy unit group, so their unit
            // follows the second character of UnitCode1.
            DefineTable(new TableInfo(60983, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(60989, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[60983]);
            DefineTable(new TableInfo(60995, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[60983]);

            DefineTable(new TableInfo(61235, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(61236, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[61235]);
            DefineTable(new TableInfo(61237, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[61235]);

            DefineTable(new TableInfo(61328, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(61329, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[61328]);
            DefineTable(new TableInfo(61330, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[61328]);

            DefineTable(new TableInfo(61421, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(61422, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[61421]);
            DefineTable(new TableInfo(61423, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[61421]);

            DefineTable(new TableInfo(61514, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(61515, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[61514]);
            DefineTable(new TableInfo(61516, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[61514]);

            DefineTable(new TableInfo(61607, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(61608, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[61607]);
            DefineTable(new TableInfo(61609, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[61607]);

            DefineTable(new TableInfo(61852, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(61853, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[61852]);
            DefineTable(new TableInfo(61854, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[61852]);

            DefineTable(new TableInfo(61776, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(61777, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[61776]);
            DefineTable(new TableInfo(61778, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[61776]);

            DefineTable(new TableInfo(61700, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(61701, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[61700]);
            DefineTable(new TableInfo(61702, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[61700]);

            DefineTable(new TableInfo(61928, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(61929, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[61928]);
            DefineTable(new TableInfo(61930, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[61928]);

            DefineTable(new TableInfo(62004, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(62005, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[62004]);
            DefineTable(new TableInfo(62006, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[62004]);

            DefineTable(new TableInfo(62080, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(62081, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[62080]);
            DefineTable(new TableInfo(62082, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[62080]);

            // Twelve triples for Vот01 to Vот12, registered as totals in cubic meters.
            DefineTable(new TableInfo(61001, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(61007, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[61001]);
            DefineTable(new TableInfo(61013, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[61001]);

            DefineTable(new TableInfo(61238, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(61239, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[61238]);
            DefineTable(new TableInfo(61240, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[61238]);

            DefineTable(new TableInfo(61331, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(61332, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[61331]);
            DefineTable(new TableInfo(61333, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[61331]);

            DefineTable(new TableInfo(61424, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(61425, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[61424]);
            DefineTable(new TableInfo(61426, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[61424]);

            DefineTable(new TableInfo(61517, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(61518, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[61517]);
            DefineTable(new TableInfo(61519, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[61517]);

            DefineTable(new TableInfo(61610, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(61611, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[61610]);
            DefineTable(new TableInfo(61612, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[61610]);

            DefineTable(new TableInfo(61855, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(61856, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[61855]);
            DefineTable(new TableInfo(61857, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[61855]);

            DefineTable(new TableInfo(61779, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(61780, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[61779]);
            DefineTable(new TableInfo(61781, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[61779]);

            DefineTable(new TableInfo(61703, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(61704, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[61703]);
            DefineTable(new TableInfo(61705, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[61703]);

            DefineTable(new TableInfo(61931, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(61932, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[61931]);
            DefineTable(new TableInfo(61933, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[61931]);

            DefineTable(new TableInfo(62007, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(62008, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[62007]);
            DefineTable(new TableInfo(62009, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[62007]);

            DefineTable(new TableInfo(62083, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(62084, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[62083]);
            DefineTable(new TableInfo(62085, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[62083]);

            // Twelve triples for toт01 to toт12, name-only total fields in hours with no
            // MeasureParams entry behind them.
            DefineTable(new TableInfo(61019, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(61025, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[61019]);
            DefineTable(new TableInfo(61031, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[61019]);

            DefineTable(new TableInfo(61241, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(61242, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[61241]);
            DefineTable(new TableInfo(61243, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[61241]);

            DefineTable(new TableInfo(61334, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(61335, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[61334]);
            DefineTable(new TableInfo(61336, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[61334]);

            DefineTable(new TableInfo(61427, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(61428, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[61427]);
            DefineTable(new TableInfo(61429, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[61427]);

            DefineTable(new TableInfo(61520, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(61521, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[61520]);
            DefineTable(new TableInfo(61522, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[61520]);

            DefineTable(new TableInfo(61613, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(61614, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[61613]);
            DefineTable(new TableInfo(61615, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[61613]);

            DefineTable(new TableInfo(61858, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(61859, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[61858]);
            DefineTable(new TableInfo(61860, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[61858]);

            DefineTable(new TableInfo(61782, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(61783, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[61782]);
            DefineTable(new TableInfo(61784, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[61782]);

            DefineTable(new TableInfo(61706, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(61707, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[61706]);
            DefineTable(new TableInfo(61708, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[61706]);

            DefineTable(new TableInfo(61934, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(61935, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[61934]);
            DefineTable(new TableInfo(61936, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[61934]);

            DefineTable(new TableInfo(62010, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(62011, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[62010]);
            DefineTable(new TableInfo(62012, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[62010]);

            DefineTable(new TableInfo(62086, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(62087, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[62086]);
            DefineTable(new TableInfo(62088, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[62086]);

            // Twelve triples for Д1т01 to Д1т12, plain Double fields with no param, unit or total
            // handling.
            DefineTable(new TableInfo(61037, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(61043, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[61037]);
            DefineTable(new TableInfo(61049, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[61037]);

            DefineTable(new TableInfo(61244, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(61245, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[61244]);
            DefineTable(new TableInfo(61246, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[61244]);

            DefineTable(new TableInfo(61337, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(61338, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[61337]);
            DefineTable(new TableInfo(61339, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[61337]);

            DefineTable(new TableInfo(61430, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(61431, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[61430]);
            DefineTable(new TableInfo(61432, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[61430]);

            DefineTable(new TableInfo(61523, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(61524, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[61523]);
            DefineTable(new TableInfo(61525, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[61523]);

            DefineTable(new TableInfo(61616, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(61617, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[61616]);
            DefineTable(new TableInfo(61618, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[61616]);

            DefineTable(new TableInfo(61861, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(61862, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[61861]);
            DefineTable(new TableInfo(61863, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[61861]);

            DefineTable(new TableInfo(61785, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(61786, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[61785]);
            DefineTable(new TableInfo(61787, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[61785]);

            DefineTable(new TableInfo(61709, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(61710, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[61709]);
            DefineTable(new TableInfo(61711, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[61709]);

            DefineTable(new TableInfo(61937, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(61938, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[61937]);
            DefineTable(new TableInfo(61939, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[61937]);

            DefineTable(new TableInfo(62013, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(62014, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[62013]);
            DefineTable(new TableInfo(62015, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[62013]);

            DefineTable(new TableInfo(62089, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(62090, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[62089]);
            DefineTable(new TableInfo(62091, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[62089]);

            // Twelve triples for Д2т01 to Д2т12. Here channels 07, 08 and 09 use hour IDs 61712,
            // 61788 and 61864, and OnDefineTable matches them in that same order.
            DefineTable(new TableInfo(61055, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(61061, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[61055]);
            DefineTable(new TableInfo(61067, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[61055]);

            DefineTable(new TableInfo(61247, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(61248, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[61247]);
            DefineTable(new TableInfo(61249, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[61247]);

            DefineTable(new TableInfo(61340, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(61341, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[61340]);
            DefineTable(new TableInfo(61342, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[61340]);

            DefineTable(new TableInfo(61433, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(61434, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[61433]);
            DefineTable(new TableInfo(61435, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[61433]);

            DefineTable(new TableInfo(61526, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(61527, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[61526]);
            DefineTable(new TableInfo(61528, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[61526]);

            DefineTable(new TableInfo(61619, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(61620, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[61619]);
            DefineTable(new TableInfo(61621, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[61619]);

            DefineTable(new TableInfo(61712, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(61713, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[61712]);
            DefineTable(new TableInfo(61714, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[61712]);

            DefineTable(new TableInfo(61788, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(61789, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[61788]);
            DefineTable(new TableInfo(61790, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[61788]);

            DefineTable(new TableInfo(61864, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(61865, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[61864]);
            DefineTable(new TableInfo(61866, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[61864]);

            DefineTable(new TableInfo(61940, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(61941, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[61940]);
            DefineTable(new TableInfo(61942, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[61940]);

            DefineTable(new TableInfo(62016, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(62017, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[62016]);
            DefineTable(new TableInfo(62018, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[62016]);

            DefineTable(new TableInfo(62092, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(62093, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[62092]);
            DefineTable(new TableInfo(62094, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[62092]);

            // Twelve triples for НСот01 to НСот12, each adding the channel status word as an Int32
            // field.
            DefineTable(new TableInfo(61174, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(61175, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[61174]);
            DefineTable(new TableInfo(61176, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[61174]);

            DefineTable(new TableInfo(61250, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(61251, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[61250]);
            DefineTable(new TableInfo(61252, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[61250]);

            DefineTable(new TableInfo(61343, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(61344, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[61343]);
            DefineTable(new TableInfo(61345, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[61343]);

            DefineTable(new TableInfo(61436, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(61437, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[61436]);
            DefineTable(new TableInfo(61438, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[61436]);

            DefineTable(new TableInfo(61529, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(61530, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[61529]);
            DefineTable(new TableInfo(61531, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[61529]);

            DefineTable(new TableInfo(61622, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(61623, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[61622]);
            DefineTable(new TableInfo(61624, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[61622]);

            // Channel 07's НСот triple is 61715/61716/61869, so its month ID is not next to its
            // hour and day IDs. The OnDefineTable case lists the same three IDs.
            DefineTable(new TableInfo(61715, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(61716, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[61715]);
            DefineTable(new TableInfo(61869, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[61715]);

            DefineTable(new TableInfo(61791, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(61792, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[61791]);
            DefineTable(new TableInfo(61793, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[61791]);

            // Channel 09's НСот triple is 61867/61868/61717, again with a month ID away from its
            // hour and day IDs. Its OnDefineTable case lists exactly these three.
            DefineTable(new TableInfo(61867, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(61868, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[61867]);
            DefineTable(new TableInfo(61717, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[61867]);

            DefineTable(new TableInfo(61943, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(61944, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[61943]);
            DefineTable(new TableInfo(61945, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[61943]);

            DefineTable(new TableInfo(62019, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(62020, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[62019]);
            DefineTable(new TableInfo(62021, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[62019]);

            DefineTable(new TableInfo(62095, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(62096, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[62095]);
            DefineTable(new TableInfo(62097, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[62095]);

            // dMп triples exist only for systems 1 to 6, matching the six measure systems. For
            // system 1 the day and month IDs step by three (61106, 61109, 61112); for systems 2 to
            // 6 they are consecutive.
            DefineTable(new TableInfo(61106, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(61109, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[61106]);
            DefineTable(new TableInfo(61112, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[61106]);

            DefineTable(new TableInfo(61264, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(61265, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[61264]);
            DefineTable(new TableInfo(61266, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[61264]);

            DefineTable(new TableInfo(61357, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(61358, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[61357]);
            DefineTable(new TableInfo(61359, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[61357]);

            DefineTable(new TableInfo(61450, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(61451, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[61450]);
            DefineTable(new TableInfo(61452, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[61450]);

            DefineTable(new TableInfo(61543, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(61544, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[61543]);
            DefineTable(new TableInfo(61545, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[61543]);

            DefineTable(new TableInfo(61636, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(61637, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[61636]);
            DefineTable(new TableInfo(61638, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[61636]);

            // dWп triples mirror dMп for systems 1 to 6, using the same ID spacing, with fields in
            // the ThermalEnergy unit group.
            DefineTable(new TableInfo(61115, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(61118, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[61115]);
            DefineTable(new TableInfo(61121, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[61115]);

            DefineTable(new TableInfo(61267, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(61268, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[61267]);
            DefineTable(new TableInfo(61269, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[61267]);

            DefineTable(new TableInfo(61360, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(61361, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[61360]);
            DefineTable(new TableInfo(61362, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[61360]);

            DefineTable(new TableInfo(61453, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(61454, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[61453]);
            DefineTable(new TableInfo(61455, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[61453]);

            DefineTable(new TableInfo(61546, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(61547, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[61546]);
            DefineTable(new TableInfo(61548, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[61546]);

            DefineTable(new TableInfo(61639, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080));
            DefineTable(new TableInfo(61640, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), Tables[61639]);
            DefineTable(new TableInfo(61641, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), Tables[61639]);

            #endregion

            // Version and serial number are both read with the SpData3 category algorithm. Their
            // two-element position arrays differ only in the second element, 0 for version and 2
            // for serial number.
            VersionAlgorithm = EquipTypeCategoryEnum.SpData3;
            VersionPositions = new[] { 255, 0 };

            // Changing these positions changes where the serial number is read from, independently
            // of the SerialNumber reply handled in OnProcessEquipSettingResponses.
            SerialNumberAlgorithm = EquipTypeCategoryEnum.SpData3;
            SerialNumberPositions = new[] { 255, 2 };
        }

        /// <summary>
        /// Fills args.Fields for one table, chosen by args.Table.ParamId. The three IDs of each
        /// hour/day/month triple share one case, so day and month tables get the same fields as
        /// their hour table. Every case begins with a DateTime field named "Time". An ID with no
        /// case leaves the switch without adding anything. Fields are registered in three ways:
        /// Fields.Add for readings, DefineMakeTotal for tи, toт, Mт, Wт, Vот, dMп and dWп, and
        /// DefineEventPair for НСот in the main record only.
        /// </summary>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            // The case labels are the same literal IDs passed to DefineTable in the constructor.
            switch (args.Table.ParamId)
            {
                // Main record for the 60653 triple: six device-level fields, then a twelve-field
                // block per channel. Each system's two totals are appended inside the block of the
                // channel with the same number. That gives 6 + 12 × 12 + 6 × 2 = 162 field
                // definitions. The calls run in this order: Time, tи, Тхв, Рхв, Рб, Тнв, then
                // channel 01's block, dMп1, dWп1, channel 02's block, and so on.
                case 60653:
                case 61164:
                case 61165:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    // tи goes through DefineMakeTotal while the four readings after it use
                    // Fields.Add. Temperatures get a fixed Celsius unit; pressures get
                    // MeasureUnitGroupTypeEnum.Pressure, the group GetTableFieldSettings switches
                    // on.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["tи"], "tи", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Тхв"], "Тхв", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Рхв"], "Рхв", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Рб"], "Рб", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Тнв"], "Тнв", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                    // The loop covers channels 1 to 12 and, through the check below, systems 1 to
                    // 6 in the same pass.
                    for (var number = 1; number <= 12; number++)
                    {
                        // index is the two-digit channel suffix, for example "09" for number 9,
                        // matching the names built in the constructor.
                        var index = number.ToString("00");

                        // toт, Д1т and Д2т are created by name only, because the constructor
                        // defines no params with those names. Every other channel field looks up
                        // its param by the same padded name.
                        args.DefineMakeTotal(new TableFieldInfo("toт" + index, MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                        // dPт is the field whose "dPт" prefix GetTableFieldSettings tests to
                        // choose KiloPascal or KiloGramForceSquareMeter instead of the unit used
                        // for Pт.
                        args.Fields.Add(new TableFieldInfo(MeasureParams["dPт" + index], "dPт" + index, MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["Qoт" + index], "Qoт" + index, MeasureUnitTypeEnum.MeterCubicHour, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["gт" + index], "gт" + index, MeasureUnitTypeEnum.TonPerHour, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["Тт" + index], "Тт" + index, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["Pт" + index], "Pт" + index, MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo("Д1т" + index, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo("Д2т" + index, TableFieldDataType.Double));
                        // Mт, Wт and Vот are registered as totals in tons, the ThermalEnergy group
                        // and cubic meters. Wт's unit is then resolved from UnitCode1, so codes
                        // "01" and "11" both give GigaCalorie.
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mт" + index], "Mт" + index, MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Wт" + index], "Wт" + index, MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Vот" + index], "Vот" + index, MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
                        // НСот is the only field registered with DefineEventPair and has Int32
                        // type. Its per-channel triples, starting at 61174, add it with plain
                        // Fields.Add instead.
                        args.DefineEventPair(new TableFieldInfo(MeasureParams["НСот" + index], "НСот" + index, TableFieldDataType.Int32));

                        // Only channels 1 to 6 share a number with a system, so this block is
                        // skipped from 7 upward. dMп and dWп use the unpadded number, for example
                        // "dMп3", as in the constructor.
                        if (number <= 6)
                        {
                            args.DefineMakeTotal(new TableFieldInfo(MeasureParams["dMп" + number], "dMп" + number, MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
                            args.DefineMakeTotal(new TableFieldInfo(MeasureParams["dWп" + number], "dWп" + number, MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
                        }
                    }
                    break;
                // Single-value triples: each case adds Time and one field. The field keeps the
                // unit or unit group it has in the main record.
                case 60592:
                case 60593:
                case 60594:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Тхв"], "Тхв", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                    break;
                case 60595:
                case 60596:
                case 60597:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Рхв"], "Рхв", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                    break;
                case 60598:
                case 60599:
                case 60600:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Рб"], "Рб", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                    break;
                case 60601:
                case 60602:
                case 60603:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Тнв"], "Тнв", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                    break;
                // tи is the only device-level total and, as in the main record, goes through
                // DefineMakeTotal in hours.
                case 60607:
                case 60608:
                case 60609:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["tи"], "tи", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                    break;
                // Temperature triples for channels 01 to 12. Each Тт field is fixed to Celsius, so
                // GetTableFieldSettings does not change its unit.
                case 60929:
                case 60935:
                case 60941:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Тт01"], "Тт01", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                    break;
                case 61226:
                case 61227:
                case 61228:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Тт02"], "Тт02", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                    break;
                case 61319:
                case 61320:
                case 61321:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Тт03"], "Тт03", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                    break;
                case 61412:
                case 61413:
                case 61414:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Тт04"], "Тт04", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                    break;
                case 61505:
                case 61506:
                case 61507:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Тт05"], "Тт05", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                    break;
                case 61598:
                case 61599:
                case 61600:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Тт06"], "Тт06", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                    break;
                case 61843:
                case 61844:
                case 61845:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Тт07"], "Тт07", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                    break;
                case 61767:
                case 61768:
                case 61769:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Тт08"], "Тт08", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                    break;
                case 61691:
                case 61692:
                case 61693:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Тт09"], "Тт09", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                    break;
                case 61919:
                case 61920:
                case 61921:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Тт10"], "Тт10", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                    break;
                case 61995:
                case 61996:
                case 61997:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Тт11"], "Тт11", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                    break;
                case 62071:
                case 62072:
                case 62073:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Тт12"], "Тт12", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                    break;
                // Pт triples carry a Pressure-group field, so the unit follows UnitCode1. Because
                // these names do not start with "dPт", code "00" gives MegaPascal and code "10"
                // gives KiloGramForceSquareCentimeter.
                case 60947:
                case 60953:
                case 60959:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Pт01"], "Pт01", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                    break;
                case 61229:
                case 61230:
                case 61231:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Pт02"], "Pт02", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                    break;
                case 61322:
                case 61323:
                case 61324:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Pт03"], "Pт03", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                    break;
                case 61415:
                case 61416:
                case 61417:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Pт04"], "Pт04", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                    break;
                case 61508:
                case 61509:
                case 61510:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Pт05"], "Pт05", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                    break;
                case 61601:
                case 61602:
                case 61603:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Pт06"], "Pт06", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                    break;
                case 61846:
                case 61847:
                case 61848:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Pт07"], "Pт07", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                    break;
                case 61770:
                case 61771:
                case 61772:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Pт08"], "Pт08", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                    break;
                case 61694:
                case 61695:
                case 61696:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Pт09"], "Pт09", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                    break;
                case 61922:
                case 61923:
                case 61924:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Pт10"], "Pт10", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                    break;
                case 61998:
                case 61999:
                case 62000:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Pт11"], "Pт11", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                    break;
                case 62074:
                case 62075:
                case 62076:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Pт12"], "Pт12", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                    break;
                // Mт triples register their mass field through DefineMakeTotal in tons, as in the
                // main record.
                case 60965:
                case 60971:
                case 60977:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mт01"], "Mт01", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
                    break;
                case 61232:
                case 61233:
                case 61234:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mт02"], "Mт02", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
                    break;
                case 61325:
                case 61326:
                case 61327:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mт03"], "Mт03", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
                    break;
                case 61418:
                case 61419:
                case 61420:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mт04"], "Mт04", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
                    break;
                case 61511:
                case 61512:
                case 61513:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mт05"], "Mт05", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
                    break;
                case 61604:
                case 61605:
                case 61606:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mт06"], "Mт06", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
                    break;
                case 61849:
                case 61850:
                case 61851:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mт07"], "Mт07", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
                    break;
                case 61773:
                case 61774:
                case 61775:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mт08"], "Mт08", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
                    break;
                case 61697:
                case 61698:
                case 61699:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mт09"], "Mт09", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
                    break;
                case 61925:
                case 61926:
                case 61927:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mт10"], "Mт10", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
                    break;
                case 62001:
                case 62002:
                case 62003:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mт11"], "Mт11", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
                    break;
                case 62077:
                case 62078:
                case 62079:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mт12"], "Mт12", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
                    break;
                // Wт triples use the ThermalEnergy group, which UnitCode1 resolves to GigaJoule,
                // GigaCalorie or MegaWattHour.
                case 60983:
                case 60989:
                case 60995:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Wт01"], "Wт01", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
                    break;
                case 61235:
                case 61236:
                case 61237:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Wт02"], "Wт02", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
                    break;
                case 61328:
                case 61329:
                case 61330:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Wт03"], "Wт03", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
                    break;
                case 61421:
                case 61422:
                case 61423:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Wт04"], "Wт04", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
                    break;
                case 61514:
                case 61515:
                case 61516:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Wт05"], "Wт05", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
                    break;
                case 61607:
                case 61608:
                case 61609:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Wт06"], "Wт06", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
                    break;
                case 61852:
                case 61853:
                case 61854:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Wт07"], "Wт07", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
                    break;
                case 61776:
                case 61777:
                case 61778:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Wт08"], "Wт08", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
                    break;
                case 61700:
                case 61701:
                case 61702:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Wт09"], "Wт09", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
                    break;
                case 61928:
                case 61929:
                case 61930:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Wт10"], "Wт10", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
                    break;
                case 62004:
                case 62005:
                case 62006:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Wт11"], "Wт11", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
                    break;
                case 62080:
                case 62081:
                case 62082:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Wт12"], "Wт12", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
                    break;
                // Vот triples register volume totals in cubic meters.
                case 61001:
                case 61007:
                case 61013:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Vот01"], "Vот01", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
                    break;
                case 61238:
                case 61239:
                case 61240:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Vот02"], "Vот02", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
                    break;
                case 61331:
                case 61332:
                case 61333:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Vот03"], "Vот03", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
                    break;
                case 61424:
                case 61425:
                case 61426:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Vот04"], "Vот04", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
                    break;
                case 61517:
                case 61518:
                case 61519:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Vот05"], "Vот05", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
                    break;
                case 61610:
                case 61611:
                case 61612:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Vот06"], "Vот06", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
                    break;
                case 61855:
                case 61856:
                case 61857:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Vот07"], "Vот07", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
                    break;
                case 61779:
                case 61780:
                case 61781:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Vот08"], "Vот08", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
                    break;
                case 61703:
                case 61704:
                case 61705:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Vот09"], "Vот09", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
                    break;
                case 61931:
                case 61932:
                case 61933:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Vот10"], "Vот10", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
                    break;
                case 62007:
                case 62008:
                case 62009:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Vот11"], "Vот11", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
                    break;
                case 62083:
                case 62084:
                case 62085:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Vот12"], "Vот12", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
                    break;
                // toт triples use a name-only total field in hours; as in the main record, there
                // is no MeasureParams entry behind it.
                case 61019:
                case 61025:
                case 61031:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo("toт01", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                    break;
                case 61241:
                case 61242:
                case 61243:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo("toт02", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                    break;
                case 61334:
                case 61335:
                case 61336:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo("toт03", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                    break;
                case 61427:
                case 61428:
                case 61429:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo("toт04", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                    break;
                case 61520:
                case 61521:
                case 61522:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo("toт05", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                    break;
                case 61613:
                case 61614:
                case 61615:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo("toт06", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                    break;
                case 61858:
                case 61859:
                case 61860:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo("toт07", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                    break;
                case 61782:
                case 61783:
                case 61784:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo("toт08", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                    break;
                case 61706:
                case 61707:
                case 61708:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo("toт09", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                    break;
                case 61934:
                case 61935:
                case 61936:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo("toт10", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                    break;
                case 62010:
                case 62011:
                case 62012:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo("toт11", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                    break;
                case 62086:
                case 62087:
                case 62088:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo("toт12", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                    break;
                // Д1т triples add a plain Double field by name, with no param, unit or total
                // handling.
                case 61037:
                case 61043:
                case 61049:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo("Д1т01", TableFieldDataType.Double));
                    break;
                case 61244:
                case 61245:
                case 61246:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo("Д1т02", TableFieldDataType.Double));
                    break;
                case 61337:
                case 61338:
                case 61339:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo("Д1т03", TableFieldDataType.Double));
                    break;
                case 61430:
                case 61431:
                case 61432:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo("Д1т04", TableFieldDataType.Double));
                    break;
                case 61523:
                case 61524:
                case 61525:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo("Д1т05", TableFieldDataType.Double));
                    break;
                case 61616:
                case 61617:
                case 61618:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo("Д1т06", TableFieldDataType.Double));
                    break;
                case 61861:
                case 61862:
                case 61863:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo("Д1т07", TableFieldDataType.Double));
                    break;
                case 61785:
                case 61786:
                case 61787:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo("Д1т08", TableFieldDataType.Double));
                    break;
                case 61709:
                case 61710:
                case 61711:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo("Д1т09", TableFieldDataType.Double));
                    break;
                case 61937:
                case 61938:
                case 61939:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo("Д1т10", TableFieldDataType.Double));
                    break;
                case 62013:
                case 62014:
                case 62015:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo("Д1т11", TableFieldDataType.Double));
                    break;
                case 62089:
                case 62090:
                case 62091:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo("Д1т12", TableFieldDataType.Double));
                    break;
                // Д2т triples have the same shape. Their channel 07, 08 and 09 cases use hour IDs
                // 61712, 61788 and 61864, the same order as the DefineTable blocks.
                case 61055:
                case 61061:
                case 61067:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo("Д2т01", TableFieldDataType.Double));
                    break;
                case 61247:
                case 61248:
                case 61249:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo("Д2т02", TableFieldDataType.Double));
                    break;
                case 61340:
                case 61341:
                case 61342:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo("Д2т03", TableFieldDataType.Double));
                    break;
                case 61433:
                case 61434:
                case 61435:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo("Д2т04", TableFieldDataType.Double));
                    break;
                case 61526:
                case 61527:
                case 61528:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo("Д2т05", TableFieldDataType.Double));
                    break;
                case 61619:
                case 61620:
                case 61621:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo("Д2т06", TableFieldDataType.Double));
                    break;
                case 61712:
                case 61713:
                case 61714:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo("Д2т07", TableFieldDataType.Double));
                    break;
                case 61788:
                case 61789:
                case 61790:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo("Д2т08", TableFieldDataType.Double));
                    break;
                case 61864:
                case 61865:
                case 61866:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo("Д2т09", TableFieldDataType.Double));
                    break;
                case 61940:
                case 61941:
                case 61942:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo("Д2т10", TableFieldDataType.Double));
                    break;
                case 62016:
                case 62017:
                case 62018:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo("Д2т11", TableFieldDataType.Double));
                    break;
                case 62092:
                case 62093:
                case 62094:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo("Д2т12", TableFieldDataType.Double));
                    break;
                // dMп triples for systems 1 to 6 register mass totals in tons under the unpadded
                // names "dMп1" to "dMп6".
                case 61106:
                case 61109:
                case 61112:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["dMп1"], "dMп1", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
                    break;
                case 61264:
                case 61265:
                case 61266:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["dMп2"], "dMп2", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
                    break;
                case 61357:
                case 61358:
                case 61359:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["dMп3"], "dMп3", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
                    break;
                case 61450:
                case 61451:
                case 61452:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["dMп4"], "dMп4", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
                    break;
                case 61543:
                case 61544:
                case 61545:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["dMп5"], "dMп5", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
                    break;
                case 61636:
                case 61637:
                case 61638:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["dMп6"], "dMп6", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
                    break;
                // dWп triples mirror dMп with the ThermalEnergy group, so their unit also follows
                // UnitCode1.
                case 61115:
                case 61118:
                case 61121:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["dWп1"], "dWп1", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
                    break;
                case 61267:
                case 61268:
                case 61269:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["dWп2"], "dWп2", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
                    break;
                case 61360:
                case 61361:
                case 61362:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["dWп3"], "dWп3", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
                    break;
                case 61453:
                case 61454:
                case 61455:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["dWп4"], "dWп4", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
                    break;
                case 61546:
                case 61547:
                case 61548:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["dWп5"], "dWп5", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
                    break;
                case 61639:
                case 61640:
                case 61641:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["dWп6"], "dWп6", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
                    break;
                // НСот triples add the status word as an Int32 field through Fields.Add, without
                // the DefineEventPair used in the main record.
                case 61174:
                case 61175:
                case 61176:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["НСот01"], "НСот01", TableFieldDataType.Int32));
                    break;
                case 61250:
                case 61251:
                case 61252:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["НСот02"], "НСот02", TableFieldDataType.Int32));
                    break;
                case 61343:
                case 61344:
                case 61345:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["НСот03"], "НСот03", TableFieldDataType.Int32));
                    break;
                case 61436:
                case 61437:
                case 61438:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["НСот04"], "НСот04", TableFieldDataType.Int32));
                    break;
                case 61529:
                case 61530:
                case 61531:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["НСот05"], "НСот05", TableFieldDataType.Int32));
                    break;
                case 61622:
                case 61623:
                case 61624:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["НСот06"], "НСот06", TableFieldDataType.Int32));
                    break;
                // Channel 07's status word uses IDs 61715, 61716 and 61869, and channel 09's below
                // uses 61717, 61867 and 61868. Both match their DefineTable blocks exactly, so an
                // edit to either side needs the same edit on the other.
                case 61715:
                case 61716:
                case 61869:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["НСот07"], "НСот07", TableFieldDataType.Int32));
                    break;
                case 61791: case 61792: case 61793: 
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["НСот08"], "НСот08", TableFieldDataType.Int32));
                    break;
                case 61717:
                case 61867:
                case 61868:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["НСот09"], "НСот09", TableFieldDataType.Int32));
                    break;
                case 61943:
                case 61944:
                case 61945:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["НСот10"], "НСот10", TableFieldDataType.Int32));
                    break;
                case 62019:
                case 62020:
                case 62021:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["НСот11"], "НСот11", TableFieldDataType.Int32));
                    break;
                case 62095:
                case 62096:
                case 62097:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["НСот12"], "НСот12", TableFieldDataType.Int32));
                    break;
            }
        }

        /// <summary>
        /// Returns unit settings for a table field based on the device's UnitCode1, or null when no
        /// override applies. Only fields whose settings carry a ThermalEnergy or Pressure unit
        /// group are considered. Every other field, including one with null Settings, gets null. A
        /// UnitCode1 that is null or not one of the six list codes also falls through every case to
        /// null.
        /// </summary>
        public override TableFieldSettings GetTableFieldSettings(TableFieldInfo tableField, EquipSettingsInfo equipSettings)
        {
            // Both null checks must pass before MeasureUnitGroup.Type is read. Without them, a
            // field lacking settings or a unit group would throw NullReferenceException.
            if (tableField.Settings != null && tableField.Settings.MeasureUnitGroup != null)
            {
                if (tableField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.ThermalEnergy)
                {
                    // For heat only the second character of UnitCode1 matters: "00" and "10" give
                    // GigaJoule, "01" and "11" GigaCalorie, "02" and "12" MegaWattHour.
                    switch (equipSettings["UnitCode1"])
                    {
                        case "00": case "10":
                            return new TableFieldSettings(MeasureUnitTypeEnum.GigaJoule);
                        case "01": case "11":
                            return new TableFieldSettings(MeasureUnitTypeEnum.GigaCalorie);
                        case "02": case "12":
                            return new TableFieldSettings(MeasureUnitTypeEnum.MegaWattHour);
                    }
                }
                else if (tableField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.Pressure)
                {
                    // For pressure the first character picks the family, then the "dPт" name
                    // prefix picks between the two units within it.
                    switch (equipSettings["UnitCode1"])
                    {
                        case "00": case "01": case "02":
                            // Here the prefix test is negated. With code "01", "Pт03" or "Рхв"
                            // gets MegaPascal while "dPт03" gets KiloPascal.
                            return !tableField.Name.StartsWith("dPт") ? new TableFieldSettings(MeasureUnitTypeEnum.MegaPascal) : new TableFieldSettings(MeasureUnitTypeEnum.KiloPascal);
                        case "10": case "11": case "12":
                            // Here the test is not negated, so the order of the two results is
                            // reversed compared with the line above. With code "11", "dPт03" gets
                            // KiloGramForceSquareMeter and "Pт03" gets
                            // KiloGramForceSquareCentimeter.
                            return tableField.Name.StartsWith("dPт") ? new TableFieldSettings(MeasureUnitTypeEnum.KiloGramForceSquareMeter) : new TableFieldSettings(MeasureUnitTypeEnum.KiloGramForceSquareCentimeter);
                    }
                }
            }

            // Reached for other unit groups, absent settings or unrecognised codes; the caller
            // receives null rather than a default unit.
            return null;
        }

        /// <summary>
        /// Validates a settings snapshot and returns flags. The result starts at Ok and the only
        /// flag ever added is NoSettings, so the outcome is either Ok or Ok combined with
        /// NoSettings.
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            var resultEnum = EquipSettingsCheckResultEnum.Ok;

            // A null value for any of the five UnitCode keys marks the settings incomplete. The
            // two range checks below add the same flag, so the result does not say which check
            // failed.
            if (equipSettings["UnitCode1"] == null || equipSettings["UnitCode2"] == null || equipSettings["UnitCode3"] == null || equipSettings["UnitCode4"] == null || equipSettings["UnitCode5"] == null)
                resultEnum |= EquipSettingsCheckResultEnum.NoSettings;

            // The integer-indexed value 4 must lie in 0..23 inclusive, so 24 or -1 sets
            // NoSettings. The flag is combined with OR, so several failures still yield the one
            // flag.
            if (equipSettings[4] < 0 || equipSettings[4] > 23)
                resultEnum |= EquipSettingsCheckResultEnum.NoSettings;

            // The integer-indexed value 5 must lie in 1..28 inclusive, so 0 or 29 sets NoSettings.
            if (equipSettings[5] < 1 || equipSettings[5] > 28)
                resultEnum |= EquipSettingsCheckResultEnum.NoSettings;

            return resultEnum;
        }

        /// <summary>
        /// Returns a non-empty span only for table params with IDs 60612, 60613 and 61173, and only
        /// when a settings object is present and tableParamInfo has a value. Every other
        /// combination returns ArchiveTimeSpan.Empty. The span itself is a constant and does not
        /// depend on the settings values.
        /// </summary>
        protected override ArchiveTimeSpan OnGetTableSpan(EquipSettingsInfo equipSettingsInfo, TableInfo tableInfo, TableParamInfo? tableParamInfo)
        {
            // tableParamInfo is a nullable struct, so HasValue is checked before .Value is read;
            // reading .Value on an empty nullable throws InvalidOperationException.
            if (equipSettingsInfo != null && tableParamInfo.HasValue)
            {
                switch (tableParamInfo.Value.Id)
                {
                    // All three IDs share FromTimes(0, 0, 1); any other ID leaves the switch and
                    // reaches the Empty return.
                    case 60612: case 60613: case 61173: 
                        return ArchiveTimeSpan.FromTimes(0, 0, 1);
                }
            }

            return ArchiveTimeSpan.Empty;
        }

        /// <summary>
        /// Copies device replies into the settings being built. Each response is parsed and
        /// dispatched on its ParamId, which uses the same IDs given to DefineSettings in the
        /// constructor. Only the first parsed value is used. Responses with other IDs are ignored.
        /// If one ID appears twice the later response wins, because each case is a plain
        /// assignment.
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            foreach (var response in responses)
            {
                // Parsing happens for every response, including those whose ID no case handles.
                var responseData = ResponseData.Parse(response);

                switch (response.ParamId)
                {
                    // Version, UnitCode1 to UnitCode3 and CrcSettings are stored as the raw string
                    // through the settings indexer. GetTableFieldSettings later reads UnitCode1
                    // back by that key and compares it to the two-character codes.
                    case 62103:
                        esProcessInfo.EquipSettingsInfo["Version"] = responseData.Values[0];
                        break;
                    // SerialNumber goes into TempData instead of the indexer, as do the two
                    // archive-structure values at the end of the switch.
                    case 60619:
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = responseData.Values[0];
                        break;
                    case 62104:
                        esProcessInfo.EquipSettingsInfo["UnitCode1"] = responseData.Values[0];
                        break;
                    case 62105:
                        esProcessInfo.EquipSettingsInfo["UnitCode2"] = responseData.Values[0];
                        break;
                    case 62106:
                        esProcessInfo.EquipSettingsInfo["UnitCode3"] = responseData.Values[0];
                        break;
                    // Units4 and Units5 receive Int32.Parse of the raw value. A non-numeric reply
                    // throws FormatException, which leaves this loop, so later responses in the
                    // list are not applied.
                    case 60635:
                        esProcessInfo.EquipSettingsInfo.Units4 = Int32.Parse(responseData.Values[0]);
                        break;
                    case 60636:
                        esProcessInfo.EquipSettingsInfo.Units5 = Int32.Parse(responseData.Values[0]);
                        break;
                    // CrcSettings is stored as received, without parsing, so any text the device
                    // returns is kept.
                    case 62118:
                        esProcessInfo.EquipSettingsInfo["CrcSettings"] = responseData.Values[0];
                        break;
                    // The hour-archive structure is stored under ID 62107 and the day-archive
                    // structure under 62108, matching the hidden settings defined in the
                    // constructor.
                    case 62107:
                        esProcessInfo.EquipSettingsInfo.TempData["StructHourArray"] = responseData.Values[0];
                        break;
                    case 62108:
                        esProcessInfo.EquipSettingsInfo.TempData["StructDayArray"] = responseData.Values[0];
                        break;
                }
            }
        }

        /// <summary>
        /// Turns a current status-string value into a bit set, for the СосТр and СосПт groups only.
        /// val must be a non-empty string containing only the characters '0', '1' and '2'. Each
        /// position holding '2' sets the bit with that index, while '0' and '1' leave it clear.
        /// Archive values, non-strings, empty strings, strings with any other character and all
        /// other groups return null.
        /// </summary>
        protected override EquipEventBitNumberGroup OnGetEquipGroupValues(EquipEventGroup equipEventGroup, object val, Boolean isCurrentValue, StatusWordFormatEnum statusWordFormat)
        {
            if (isCurrentValue)
            {
                // The as cast yields null for a value that is not a string, which the length check
                // below then rejects.
                var rawVal = val as String;

                if (rawVal != null && rawVal.Length > 0)
                {
                    if (equipEventGroup.Name == "СосТр")
                    {
                        // Every character is validated before any bit is set, so one unexpected
                        // character such as '3' anywhere rejects the whole value, even beyond
                        // position 11.
                        if (rawVal.All(c => c == '0' || c == '1' || c == '2'))
                        {
                            var bitNumberArray = new BitNumberArray();

                            // Only the first twelve positions are read, matching channel bits
                            // 0..11 defined in OnGetEquipEvents, and a shorter string sets only
                            // the bits it covers. For "0210000000002" only bit 1 is set: the '1'
                            // at position 2 does not count and position 12 lies beyond the cap.
                            for (var i = 0; i < 12 && i < rawVal.Length; i++)
                            {
                                if (rawVal[i] == '2')
                                    bitNumberArray[i] = true;
                            }

                            return new EquipEventBitNumberGroup(equipEventGroup, bitNumberArray);
                        }
                    }
                    else if (equipEventGroup.Name == "СосПт")
                    {
                        // Same rule as СосТр, but capped at seven positions to match events 0..6
                        // defined for СосПт.
                        if (rawVal.All(c => c == '0' || c == '1' || c == '2'))
                        {
                            var bitNumberArray = new BitNumberArray();

                            // For example "2000002" sets bits 0 and 6, the first system's bit and
                            // the extra seventh event.
                            for (var i = 0; i < 7 && i < rawVal.Length; i++)
                            {
                                if (rawVal[i] == '2')
                                    bitNumberArray[i] = true;
                            }

                            return new EquipEventBitNumberGroup(equipEventGroup, bitNumberArray);
                        }
                    }
                }
            }

            // Reached for archive values, any other group, or a string that fails the checks
            // above.
            return null;
        }

        /// <summary>
        /// Defines the named events of one event group, choosing the branch by the group name's
        /// prefix. Event numbers are bit indexes within the status word. Some events also get a
        /// DefineMeaning that ties them to a CommonEventTypeEnum and to the channel or system the
        /// bit refers to; the rest stay as bare names. A group whose name matches none of the five
        /// prefixes gets no events.
        /// </summary>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            if (args.EquipEventGroup.Name.StartsWith("НСот"))
            {
                // The channel number comes from the group name after its four-character prefix:
                // "НСот07".Remove(0, 4) is "07", which parses to 7. FirstOrDefault returns null
                // when no channel has that number, and the meanings below would then receive null.
                var channel = measureChannels.FirstOrDefault(it => it.Number == Int32.Parse(args.EquipEventGroup.Name.Remove(0, 4)));

                // Bit 0 gets a name but no meaning. Bits 1 to 4 map to channel failure and to
                // failures of the pressure, temperature and flow/volume sensors of this channel.
                args.DefineEquipEvent(0, "НС0");
                args.DefineEquipEvent(1, "Ошибка вычислений по трубопроводу").DefineMeaning(CommonEventTypeEnum.Failure_Channel, channel);
                args.DefineEquipEvent(2, "НС по датчику давления по трубопроводу").DefineMeaning(CommonEventTypeEnum.Failure_PressureSensor, channel);
                args.DefineEquipEvent(3, "НС по датчику температуры по трубопроводу").DefineMeaning(CommonEventTypeEnum.Failure_TemperatureSensor, channel);
                args.DefineEquipEvent(4, "НС по датчику расхода или перепада давления по трубопроводу").DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, channel);
                // Bits 5 to 7 name the barometric pressure, cold-water pressure and cold-water
                // temperature sensor situations, with no meaning or channel attached.
                args.DefineEquipEvent(5, "НС по датчику барометрического давления");
                args.DefineEquipEvent(6, "НС по датчику давления холодной воды");
                args.DefineEquipEvent(7, "НС по датчику температуры холодной воды");
            }
            else if (args.EquipEventGroup.Name.StartsWith("СосТр"))
            {
                // Bit i stands for channel i + 1, so bit 0 is channel 1 and bit 11 is channel 12.
                // First throws InvalidOperationException if no channel has that number; the
                // constructor defines channels 1 to 12, so every lookup here matches.
                for (var i = 0; i < 12; i++)
                    args.DefineEquipEvent(i, $"Нештатная ситуация(ии) в трубопроводе {i + 1}").DefineMeaning(CommonEventTypeEnum.Failure_Channel, MeasureChannels.First(c => c.Number == i + 1));
            }
            else if (args.EquipEventGroup.Name.StartsWith("СосПт"))
            {
                // Bits 0 to 5 map to systems 1 to 6 with Failure_System. Bit 6 is the extra
                // system-channel event, with no meaning and no system.
                for (var i = 0; i < 6; i++)
                    args.DefineEquipEvent(i, $"Нештатная ситуация(ии) по потребителю {i + 1}").DefineMeaning(CommonEventTypeEnum.Failure_System, MeasureSystems.First(c => c.Number == i + 1));
                args.DefineEquipEvent(6, $"Нештатная ситуация в системном канале");
            }
            else if (args.EquipEventGroup.Name.StartsWith("ВыхК"))
            {
                // ВыхК and ВхК each name only bit 0; other bits of these status words get no event
                // here.
                args.DefineEquipEvent(0, "Установлен двухпозиционный выходной сигнал");
            }
            else if (args.EquipEventGroup.Name.StartsWith("ВхК"))
            {
                args.DefineEquipEvent(0, "Установлен двухпозиционный входной сигнал");
            }
        }
    }
}
