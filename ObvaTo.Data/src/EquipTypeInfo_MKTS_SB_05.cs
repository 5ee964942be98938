/*
 * Describes one equipment type to the surrounding framework: its capabilities and connection
 * groups, its setting parameters, a tree of two measure systems with three channels each, and its
 * archive tables. The constructor registers everything under numeric ids in the 138xxx range and
 * under names built from a base plus "_" and a system number, such as "Mпрям1_2". OnDefineTable,
 * OnMakePresentRowEnd and OnGetEquipEvents look those names up again, so the names tie the methods
 * together. Setting responses are parsed into EquipSettingsInfo and then judged by
 * OnCheckEquipSettings through OnGetVersionGroup. Archive rows are read with the byte layouts from
 * OnDefineTable, scaled in OnMakePresentRowBegin, and completed with derived values in
 * OnMakePresentRowEnd.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    /// <summary>
    /// MKTS_SB_05_08
    /// </summary>
    public sealed class EquipTypeInfo_MKTS_SB_05
        : EquipTypeInfo
    {
        /// <summary>
        /// Builds the whole description in one pass: capability and connection groups, then
        /// settings, then the measure system tree, then the tables. OnDefineTable indexes
        /// MeasureParams with the exact names registered here, for example "Q_1" or "tвз_пр3_2". A
        /// param that is renamed here must therefore be renamed in every table case as well. The
        /// base class receives the MKTS category together with the caller's settings.
        /// </summary>
        internal EquipTypeInfo_MKTS_SB_05(EquipTypeInfoSettings settings)
            : base(settings, EquipTypeCategoryEnum.MKTS)
        {
            // The two flags are combined with bitwise OR, so this type has both the Params and the
            // Archives capability. No other EquipTypeCapabilityEnum flag is set here.
            Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;
            // Twenty groups follow, each enabled with ConnectionTypeCaseEnum.All. The calls differ
            // only in the group, so adding or removing a line changes which connection groups this
            // type accepts and nothing else.
            SetConnectionGroupType(ConnectionGroupTypeEnum.ASDV, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.ComPort, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.Modem, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.ASSV, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.ASEV, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.TELEOFIS_WRX, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.Esco_GPRS, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.Eldis210x_GPRS, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.Eldis310x_GPRS, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.GPRS, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.Bars02Multiport_GPRS, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.Usr_Gprs232_730, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.iRZ_ATM, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.BitCordSprutNet, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.PulsarGPRS, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.Robustel, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.Ebyte, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.Lers_Lite, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.Lers_Plus, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.Karat902, ConnectionTypeCaseEnum.All);

            //Define settings
            DefineSettings(new EquipSettingParam(138000, EquipSettingParamPurposeEnum.All, null, "SerialNumber",
                "Заводской номер прибора"));
            // DefineSettings returns the parameter it registered, which lets ReadOnly be set in
            // the same statement. OnProcessEquipSettingResponses writes this String setting under
            // the name Version from the 138004 response, and OnCheckEquipSettings then passes it
            // to OnGetVersionGroup.
            DefineSettings(new EquipSettingParam(138004, EquipSettingParamPurposeEnum.All, null, "Version",
                        "Версия прибора", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;

            // iNode takes the values 0 and 1. The id adds iNode directly, while the name and label
            // use iNode + 1, so iNode 1 gives id 138124, name UnitCode2 and a label ending in
            // "узлу 2". Both nodes get the same fourteen list entries.
            for (int iNode = 0; iNode < 2; iNode++)
            {
                // Setting ids 138123 and 138124 hold the accounting schemes for nodes 1 and 2.
                // Their list keys are the raw codes that the device reports.
                var param_UnitCodeX = DefineSettings(new EquipSettingParam(138123 + iNode, EquipSettingParamPurposeEnum.All,
                    null, $"UnitCode{iNode + 1}", $"Схема учета по узлу {iNode + 1}",
                    EquipSettingParamValueTypeEnum.List));
                // Every key in this list already passes unchanged through the 0b1110111 mask that
                // OnProcessEquipSettingResponses applies to 138123 and 138124. Each key is below
                // 128 and has bit 3 clear. For example, 116 is 0b1110100 and 53 is 0b0110101.
                param_UnitCodeX.values.Add("0", "Отсутствует");
                param_UnitCodeX.values.Add("1", "Расходомеры");
                param_UnitCodeX.values.Add("82", "Тупиковая M1(h1-hx)+M3(h3-hx)");
                param_UnitCodeX.values.Add("18", "Тупиковая M1(h1-hx)");
                param_UnitCodeX.values.Add("83", "Закрытая M1(h1-h2)+M3(h3-hx)");
                param_UnitCodeX.values.Add("19", "Закрытая M1(h1-h2)");
                param_UnitCodeX.values.Add("99", "Закрытая M2(h1-h2)+M3(h3-hx)");
                param_UnitCodeX.values.Add("35", "Закрытая M2(h1-h2)");
                param_UnitCodeX.values.Add("116", "Открытая M1(h1-hx)-M2(h2-hx)+M3(h3-hx)");
                param_UnitCodeX.values.Add("52", "Открытая M1(h1-hx)-M2(h2-hx)");
                param_UnitCodeX.values.Add("117", "Источник M1*h1-M2*h2-M3*hx");
                param_UnitCodeX.values.Add("101", "Источник M2(h1-h2)+M3(h1-hx)");
                param_UnitCodeX.values.Add("85", "Источник M1(h1-h2)+M3(h2-hx)");
                param_UnitCodeX.values.Add("53", "Источник M1(h1-hx)-M2(h2-hx)");
            }

            // This read-only String setting is registered under the name UnitCode3.
            // OnProcessEquipSettingResponses fills it from the 138125 response, and
            // OnGetSoftwareVersion returns it unchanged. OnCheckEquipSettings counts it among the
            // UnitCode settings that must be present.
            DefineSettings(new EquipSettingParam(138125, EquipSettingParamPurposeEnum.All, null, "UnitCode3",
                        "Версия программного обеспечения", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;
            // Unlike the other settings, SystemsCount uses purpose Equip instead of All. It is
            // kept as a String and never parsed here. OnCheckEquipSettings adds NoSettings while
            // it is null.
            DefineSettings(new EquipSettingParam(138129, EquipSettingParamPurposeEnum.Equip, null, "SystemsCount",
                "Количество узлов учета", EquipSettingParamValueTypeEnum.String));

            // SchemeSystemType is the OR of five SchemeSystemTypeEnum flags. The channels defined
            // below offer the matching channel types, such as SO_in, GVS_in, Refill, HVS and STV.
            SchemeSystemType = SchemeSystemTypeEnum.SO
                | SchemeSystemTypeEnum.GVS
                | SchemeSystemTypeEnum.HVS
                | SchemeSystemTypeEnum.Refill
                | SchemeSystemTypeEnum.STV
                ;

            //Define params
            int[] paramId_tхв = new int[] { 138027, 138061 };
            // Each pair holds the system 1 id at index 0 and the system 2 id at index 1, and the
            // loop reads them as array[iSys - 1]. In the first five pairs the system 2 id is 34
            // higher, for example 138029 and 138063. From paramId_Q on, the gap is 19, for example
            // 138077 and 138096.
            int[] paramId_Pхв = new int[] { 138029, 138063 };
            int[] paramId_W = new int[] { 138037, 138071 };
            int[] paramId_tатм = new int[] { 138039, 138073 };
            int[] paramId_Pатм = new int[] { 138041, 138075 };
            int[] paramId_Q = new int[] { 138077, 138096 };
            int[] paramId_Tраб_Q = new int[] { 138087, 138106 };
            int[] paramId_Tи1_M_V = new int[] { 138088, 138107 };
            int[] paramId_Tи2_M_V = new int[] { 138089, 138108 };
            int[] paramId_Tи3_M_V = new int[] { 138090, 138109 };
            int[] paramId_Tф = new int[] { 138091, 138110 };
            int[] paramId_Tmin = new int[] { 138092, 138111 };
            int[] paramId_Tmax = new int[] { 138093, 138112 };
            int[] paramId_Tdt = new int[] { 138094, 138113 };

            {   //First define common params
                // One MeasureChannelGroup holds all six channels. Within each system the channels
                // are numbered 1 to 3, and each is created with its own MeasureSystem, so the two
                // channel 1 entries differ only in that system.
                var mcg = new MeasureChannelGroup();

                // The group is registered before any channel refers to it, because every
                // MeasureChannel below is constructed with mcg.
                DefineMeasureChannelGroup(mcg);

                // Time has no owning system or channel. It is the only param defined outside the
                // system loop and is bound to CommonParamEnum.DateTime under id 138007.
                DefineMeasureParam(new MeasureParam("Time", 138007, CommonParamEnum.DateTime));

                //Systems
                for (int iSys = 1; iSys <= 2; iSys++)
                {
                    // Systems are numbered 1 and 2 and labelled "ТС 1" and "ТС 2". The number
                    // becomes the suffix of every system-level param name, for example "W_2".
                    // OnDefineTable and OnMakePresentRowEnd rebuild names with the same "_" +
                    // number pattern.
                    var msys = new MeasureSystem(iSys, $"ТС {iSys}");
                    DefineMeasureSystem(msys);
                    // System-level ids come from the paired arrays above. For iSys 2, tхв_2 gets
                    // paramId_tхв[1] = 138061, and Pхв_2 gets 138063.
                    DefineMeasureParam(new MeasureParam(msys, "tхв_" + iSys.ToString(), paramId_tхв[iSys - 1], CommonParamEnum.TemperatureColdWater));
                    DefineMeasureParam(new MeasureParam(msys, "Pхв_" + iSys.ToString(), paramId_Pхв[iSys - 1], CommonParamEnum.PressureColdWater));
                    DefineMeasureParam(new MeasureParam(msys, "W_" + iSys.ToString(), paramId_W[iSys - 1], CommonParamGroupEnum.ThermalPowerSystem));
                    DefineMeasureParam(new MeasureParam(msys, "tатм_" + iSys.ToString(), paramId_tатм[iSys - 1], CommonParamEnum.TemperatureOutside));
                    DefineMeasureParam(new MeasureParam(msys, "Pатм_" + iSys.ToString(), paramId_Pатм[iSys - 1], CommonParamEnum.PressureBarometric));
                    DefineMeasureParam(new MeasureParam(msys, "Q_" + iSys.ToString(), paramId_Q[iSys - 1], CommonParamGroupEnum.ThermalEnergyConsumed));
                    DefineMeasureParam(new MeasureParam(msys, "Tраб_Q_" + iSys.ToString(), paramId_Tраб_Q[iSys - 1], CommonParamGroupEnum.TimeWork));
                    // The three Tи params get a device id but no common param or group enum,
                    // unlike their neighbours.
                    DefineMeasureParam(new MeasureParam(msys, "Tи1_M_V_" + iSys.ToString(), paramId_Tи1_M_V[iSys - 1]));
                    DefineMeasureParam(new MeasureParam(msys, "Tи2_M_V_" + iSys.ToString(), paramId_Tи2_M_V[iSys - 1]));
                    DefineMeasureParam(new MeasureParam(msys, "Tи3_M_V_" + iSys.ToString(), paramId_Tи3_M_V[iSys - 1]));
                    DefineMeasureParam(new MeasureParam(msys, "Tф_" + iSys.ToString(), paramId_Tф[iSys - 1], CommonParamGroupEnum.TimeIdleFailure));
                    DefineMeasureParam(new MeasureParam(msys, "Tmin_" + iSys.ToString(), paramId_Tmin[iSys - 1], CommonParamGroupEnum.TimeGLessGmin));
                    DefineMeasureParam(new MeasureParam(msys, "Tmax_" + iSys.ToString(), paramId_Tmax[iSys - 1], CommonParamGroupEnum.TimeGMoreGmax));
                    DefineMeasureParam(new MeasureParam(msys, "Tdt_" + iSys.ToString(), paramId_Tdt[iSys - 1], CommonParamGroupEnum.TimeDeltaTMoreDifferenceTemperatures));
                    // From here on the system params have no id, only a common param enum. Tэп_x
                    // still gets a table field that OnMakePresentRowEnd fills. M_утечки_x and
                    // M_подмеса_x get fields at device offsets 126 and 130 in OnDefineTable.
                    DefineMeasureParam(new MeasureParam(msys, "Tэп_" + iSys.ToString(), CommonParamEnum.TimeExternalPowerLack));
                    DefineMeasureParam(new MeasureParam(msys, "M_утечки_" + iSys.ToString(), CommonParamEnum.WeightAtLeak));
                    DefineMeasureParam(new MeasureParam(msys, "M_подмеса_" + iSys.ToString(), CommonParamEnum.WeightConsumedRefill));
                    // НС_x has to be defined before the next statement, which indexes
                    // MeasureParams with the same name to attach its event group.
                    DefineMeasureParam(new MeasureParam(msys, "НС_" + iSys.ToString(), CommonParamEnum.StatusWord));
                    // The status word НС_x is bound to an event group. OnGetEquipEvents maps bits
                    // 0 to 16 of that word to error events.
                    DefineEquipEventGroup(MeasureParams[$"НС_{iSys}"], new EquipEventGroup($"НС_{iSys}", BitNumberStyleEnum.BitNumber));

                    // Each system gets three channels. Each channel offers the same nine
                    // SchemeChannelTypeEnum roles, from SO_in to Air_outside, and is tied to the
                    // current msys.
                    for (int iCh = 1; iCh <= 3; iCh++)
                    {
                        var mchannel = new MeasureChannel(mcg, iCh, $"Канал {iCh}", msys
                            , SchemeChannelTypeEnum.SO_in
                            , SchemeChannelTypeEnum.SO_out
                            , SchemeChannelTypeEnum.SO_out_rev
                            , SchemeChannelTypeEnum.GVS_in
                            , SchemeChannelTypeEnum.GVS_out
                            , SchemeChannelTypeEnum.Refill
                            , SchemeChannelTypeEnum.HVS
                            , SchemeChannelTypeEnum.STV
                            , SchemeChannelTypeEnum.Air_outside
                        );
                        // The channel is registered before its params, because each of them names
                        // mchannel as its owner.
                        DefineMeasureChannel(mchannel);

                        // Row index is the system minus 1, and column index is the channel minus
                        // 1.
                        int[][] paramId_G = new int[][] {
                            new int[3] { 138009, 138011, 138013 }
                            , new int[3] { 138043, 138045, 138047 }
                        };
                        // The name is the base, then the channel, then the system. For iSys 2 and
                        // iCh 3 this gives "G3_2" with id paramId_G[1][2] = 138047. The jagged
                        // arrays are rebuilt on every pass, and only the element for the current
                        // system and channel is read.
                        DefineMeasureParam(new MeasureParam(mchannel, $"G{iCh}_{iSys}", paramId_G[iSys - 1][iCh - 1], CommonParamEnum.ExpenseVolume));

                        int[][] paramId_t = new int[][] {
                            new int[] { 138015, 138017, 138019 }
                            , new int[] { 138049, 138051, 138053 }
                        };
                        // Within a system the G, t, P and Gм ids step by 2 across channels. In
                        // system 1, G uses 138009, 138011 and 138013, then t continues at 138015,
                        // 138017 and 138019.
                        DefineMeasureParam(new MeasureParam(mchannel, $"t{iCh}_{iSys}", paramId_t[iSys - 1][iCh - 1], CommonParamEnum.Temperature));
                        // The tвз_пр and tвз_обр params have no device id. In every table
                        // OnDefineTable binds them to fields named "tпрямN_x" and "tобрN_x", so
                        // the param name and the field name differ.
                        DefineMeasureParam(new MeasureParam(mchannel, $"tвз_пр{iCh}_{iSys}", CommonParamEnum.TemperatureAverage));
                        DefineMeasureParam(new MeasureParam(mchannel, $"tвз_обр{iCh}_{iSys}", CommonParamEnum.TemperatureAverage));

                        int[][] paramId_P = new int[][] {
                            new int[] { 138021, 138023, 138025 }
                            , new int[] { 138055, 138057, 138059 }
                        };
                        DefineMeasureParam(new MeasureParam(mchannel, $"P{iCh}_{iSys}", paramId_P[iSys - 1][iCh - 1], CommonParamEnum.Pressure));

                        int[][] paramId_Gm = new int[][] {
                            new int[] { 138031, 138033, 138035 }
                            , new int[] { 138065, 138067, 138069 }
                        };
                        // The param name uses a Cyrillic "м" in "Gм", while the array variable
                        // uses a Latin "m". Only the string name matters to code that looks the
                        // param up.
                        DefineMeasureParam(new MeasureParam(mchannel, $"Gм{iCh}_{iSys}", paramId_Gm[iSys - 1][iCh - 1], CommonParamEnum.ExpenseWeight));

                        int[][] paramId_Mпрям = new int[][] {
                            new int[] { 138078, 138079, 138080 }
                            , new int[] { 138097, 138098, 138099 }
                        };
                        // Unlike the step-2 ids above, Mпрям, Mобр and V ids run consecutively.
                        // System 1 uses 138078 to 138086 and system 2 uses 138097 to 138105, three
                        // ids per kind.
                        DefineMeasureParam(new MeasureParam(mchannel, $"Mпрям{iCh}_{iSys}", paramId_Mпрям[iSys - 1][iCh - 1], CommonParamEnum.WeightDirect));

                        int[][] paramId_Mобр = new int[][] {
                            new int[] { 138081, 138082, 138083 }
                            , new int[] { 138100, 138101, 138102 }
                        };
                        DefineMeasureParam(new MeasureParam(mchannel, $"Mобр{iCh}_{iSys}", paramId_Mобр[iSys - 1][iCh - 1], CommonParamEnum.WeightReverse));
                        // MN_x is the one per-channel mass param without a device id. In every
                        // archive table it gets a field with no device layout, next to the Mпрям
                        // and Mобр fields of the same channel.
                        DefineMeasureParam(new MeasureParam(mchannel, $"M{iCh}_{iSys}", CommonParamEnum.Weight));

                        int[][] paramId_V = new int[][] {
                            new int[] { 138084, 138085, 138086 }
                            , new int[] { 138103, 138104, 138105 }
                        };
                        // V is the last per-channel param. Channel 2 of system 2 ends with "V2_2"
                        // and id 138104.
                        DefineMeasureParam(new MeasureParam(mchannel, $"V{iCh}_{iSys}", paramId_V[iSys - 1][iCh - 1], CommonParamEnum.Volume));
                    }
                }
            }

            //Hours
            DefineTable(new TableInfo(138114, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 3072, 0));
            // The per-system tables 138117 and 138118 share the same 3072-row depth as the
            // combined hour table.
            DefineTable(new TableInfo(138117, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 3072, 0));
            // System 1 owns 138117 and system 2 owns 138118. OnDefineTable and OnMakePresentRowEnd
            // both use this same id-to-system mapping when they build and finish the rows.
            DefineTable(new TableInfo(138118, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 3072, 0));

            //Days
            DefineTable(new TableInfo(138115, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 512, 0));
            // These are the day tables. 138115 covers both systems and passes true as the third
            // argument, like the other combined tables 138114 and 138116. 138119 and 138120 are
            // per system and pass false. All three hold 512 rows.
            DefineTable(new TableInfo(138119, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 512, 0));
            DefineTable(new TableInfo(138120, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 512, 0));

            //Months
            DefineTable(new TableInfo(138116, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 256, 0));
            // The month tables follow the same pattern with 256 rows: 138116 is combined, 138121
            // is system 1 and 138122 is system 2.
            DefineTable(new TableInfo(138121, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 256, 0));
            DefineTable(new TableInfo(138122, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 256, 0));

            // 138126 and 138127 are keyed by Index instead of Time and have ArchiveTypeEnum.None
            // and 32 rows. OnDefineTable gives both the same five fields, and OnMakePresentRowEnd
            // computes no Tэп for them.
            DefineTable(new TableInfo(138126, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 32, 0));
            DefineTable(new TableInfo(138127, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 32, 0));
        }

        /// <summary>
        /// Checks the settings gathered from setting responses. All checks run and their flags are
        /// combined instead of returning at the first problem. A version without "MKT2" or "MKTA"
        /// and a missing SystemsCount together give NoVersion | NoSettings.
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings,
            EquipSettingsCheckReasonEnum checkReason)
        {
            // The result starts as Ok and can only gain flags through the |= operations below.
            var sres = EquipSettingsCheckResultEnum.Ok;
            // OnGetVersionGroup is reused here, so exactly the version strings that give group 0
            // there pass this test.
            if (OnGetVersionGroup(equipSettings.Version) == -1)
            {
                sres |= EquipSettingsCheckResultEnum.NoVersion;
            }
            // UnitCode3 is also required here, although it is filled from the software-version
            // response (138125).
            for (int iNode = 1; iNode <= 3; iNode++)
            {
                // Each null UnitCode entry ORs in the same flag, so one, two or three missing
                // codes all give a single NoSettings.
                if (equipSettings[$"UnitCode{iNode}"] == null)
                {
                    sres |= EquipSettingsCheckResultEnum.NoSettings;
                }
            }
            // SystemsCount is checked only for null, not for its content. Any string stored by the
            // 138129 response passes.
            if (equipSettings["SystemsCount"] == null)
            {
                sres |= EquipSettingsCheckResultEnum.NoSettings;
            }

            return sres;
        }

        /// <summary>
        /// Handles setting responses in list order. Each response is parsed first and then routed
        /// by its ParamId, and only Values[0] is used. A later response for the same id overwrites
        /// an earlier one. Ids 138126 to 138128 and any other id are parsed but leave no trace.
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo,
            List<RequestDef> responses)
        {
            foreach (var rd in responses)
            {
                // Parse runs before the switch, so even the responses that are then ignored are
                // parsed.
                var resp = ResponseData.Parse(rd);
                switch (rd.ParamId)
                {
                    case 138004:
                        // Version goes into the settings map, where OnCheckEquipSettings reads it
                        // through OnGetVersionGroup.
                        esProcessInfo.EquipSettingsInfo["Version"] = resp.Values[0];
                        break;
                    case 138000:
                        // The serial number goes to TempData instead of the settings map, so
                        // OnCheckEquipSettings never looks at it.
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = resp.Values[0];
                        break;
                    case 138123:
                        // Only the bits in mask 0b1110111 are kept, so bit 3 and bits above 6 are
                        // cleared. For example, raw 90 becomes 82. int.Parse throws on text that
                        // is not an integer.
                        esProcessInfo.EquipSettingsInfo.Units1 = int.Parse(resp.Values[0]) & 0b1110111;
                        break;
                    case 138124:
                        // Node 2 uses the same mask and the same parse as node 1. For example, raw
                        // 127 becomes 127 & 119 = 119, and raw 8 becomes 0.
                        esProcessInfo.EquipSettingsInfo.Units2 = int.Parse(resp.Values[0]) & 0b1110111;
                        break;
                    case 138125:
                        // The software version text is stored under the UnitCode3 key.
                        // OnGetSoftwareVersion reads it back from there, and OnCheckEquipSettings
                        // requires it to be non-null.
                        esProcessInfo.EquipSettingsInfo["UnitCode3"] = resp.Values[0];
                        break;
                    case 138129:
                        // The first value is stored as received, without any conversion to a
                        // number.
                        esProcessInfo.EquipSettingsInfo["SystemsCount"] = resp.Values[0];
                        break;
                    // These ids are read and parsed but nothing is stored, the same as in the
                    // default branch.
                    case 138126:
                        break;
                    case 138127:
                        break;
                    case 138128:
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Returns whatever the settings hold under UnitCode3, which is the 138125 response text.
        /// While no such response has been stored, this is the same value that OnCheckEquipSettings
        /// compares with null.
        /// </summary>
        public override string OnGetSoftwareVersion(EquipSettingsInfo equipSettingsInfo)
        {
            return equipSettingsInfo["UnitCode3"];
        }

        /// <summary>
        /// Maps a version string to a group number: 0 for accepted text and -1 for anything else.
        /// No other group number is ever returned.
        /// </summary>
        protected override int OnGetVersionGroup(string version)
        {
            // Null, empty and whitespace-only text is rejected before Contains runs, so Contains
            // is never called on null.
            if (StringHelper.IsNullOrWhiteSpace(version))
            {
                return -1;
            }
            // Only version strings that contain "MKT2" or "MKTA" form version group 0. Any other
            // string is rejected as NoVersion by OnCheckEquipSettings.
            if (version.Contains("MKT2") || version.Contains("MKTA"))
            {
                // string.Contains compares ordinally and is case-sensitive. "ABC-MKTA-3" therefore
                // gives 0, while "mkt2" gives -1.
                return 0;
            }
            return -1;
        }

        /// <summary>
        /// Supplies the field list for one table, chosen by its ParamId. Every time-keyed table
        /// starts with a 4-byte Time at device offset 18. After it come 4-byte counters at offsets
        /// 54 to 130 in steps of 4, then 2-byte values at 134 to 158 in steps of 2. Names end in
        /// "_x", where x is the system number. The combined tables 138114 to 138116 repeat the
        /// block for systems 1 and 2, and the per-system tables carry it once.
        /// </summary>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
                            // iSys is shared by all cases. The combined cases use it as their loop
                            // counter, and the per-system cases assign it from the table id.
                            int iSys;
            switch (args.Table.ParamId)
            {
                case 138114:
        #region case33162
                    {
                        // Time has no system suffix and appears once per table, before the
                        // per-system blocks.
                        args.Fields.Add(new TableFieldInfo("Time"
                            , new TableFieldDataType(typeof(DateTime))
                            , new RealDeviceDataType(typeof(DateTime), 4, 18)));
                        // Each pass adds the full block for one system. The two passes use the
                        // same device offsets and differ only in the name suffix, for example
                        // "Q_1" and "Q_2" both at offset 54.
                        for (iSys = 1; iSys <= 2; iSys++)
                        {
                            // In hour tables each counter appears twice at the same device offset.
                            // The plain name goes through DefineMakeTotal, and the "_приб_" field
                            // keeps the raw device reading.
                            args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Q_" + iSys.ToString()], "Q_" + iSys.ToString()
                                , MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 54)));
                            // The "_приб_" copy goes straight into args.Fields without a measure
                            // param and without DefineMakeTotal. It is therefore tied to no
                            // MeasureParams entry.
                            args.Fields.Add(new TableFieldInfo("Q_приб_" + iSys.ToString()
                                , MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 54)));
                            // Mпрям1 to Mпрям3 follow Q directly at offsets 58, 62 and 66. Each is
                            // a 4-byte float on the device and Double in the table.
                            args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mпрям1_" + iSys.ToString()], "Mпрям1_" + iSys.ToString()
                                , MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 58)));
                            args.Fields.Add(new TableFieldInfo("Mпрям1_приб_" + iSys.ToString()
                                , MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 58)));
                            args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mпрям2_" + iSys.ToString()], "Mпрям2_" + iSys.ToString()
                                , MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 62)));
                            args.Fields.Add(new TableFieldInfo("Mпрям2_приб_" + iSys.ToString()
                                , MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 62)));
                            args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mпрям3_" + iSys.ToString()], "Mпрям3_" + iSys.ToString()
                                , MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 66)));
                            args.Fields.Add(new TableFieldInfo("Mпрям3_приб_" + iSys.ToString()
                                , MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 66)));

                            // Mобр1 to Mобр3 take the next three 4-byte slots at 70, 74 and 78.
                            // OnMakePresentRowEnd pairs each with the Mпрям of the same channel
                            // number.
                            args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mобр1_" + iSys.ToString()], "Mобр1_" + iSys.ToString()
                                , MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 70)));
                            args.Fields.Add(new TableFieldInfo("Mобр1_приб_" + iSys.ToString()
                                , MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 70)));
                            args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mобр2_" + iSys.ToString()], "Mобр2_" + iSys.ToString()
                                , MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 74)));
                            args.Fields.Add(new TableFieldInfo("Mобр2_приб_" + iSys.ToString()
                                , MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 74)));
                            args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mобр3_" + iSys.ToString()], "Mобр3_" + iSys.ToString()
                                , MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 78)));
                            args.Fields.Add(new TableFieldInfo("Mобр3_приб_" + iSys.ToString()
                                , MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 78)));
                            // M1 to M3 have no device storage. They are declared here so that
                            // OnMakePresentRowEnd can fill them from Mпрям and Mобр.
                            args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M1_" + iSys.ToString()], "M1_" + iSys.ToString()
                                , MeasureUnitTypeEnum.Ton, TableFieldDataType.None, TableFieldDataType.Double));
                            // M2_x and M3_x follow M1_x. OnMakePresentRowEnd finds their sources
                            // only because "Mпрям2_x", "Mобр2_x" and the channel 3 fields sit in
                            // the same table.
                            args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M2_" + iSys.ToString()], "M2_" + iSys.ToString()
                                , MeasureUnitTypeEnum.Ton, TableFieldDataType.None, TableFieldDataType.Double));
                            args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M3_" + iSys.ToString()], "M3_" + iSys.ToString()
                                , MeasureUnitTypeEnum.Ton, TableFieldDataType.None, TableFieldDataType.Double));

                            // V1 to V3 are 4-byte floats at 82, 86 and 90, each again paired with
                            // a "_приб_" copy.
                            args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V1_" + iSys.ToString()], "V1_" + iSys.ToString()
                                , MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 82)));
                            args.Fields.Add(new TableFieldInfo("V1_приб_" + iSys.ToString()
                                , MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 82)));
                            args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V2_" + iSys.ToString()], "V2_" + iSys.ToString()
                                , MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 86)));
                            args.Fields.Add(new TableFieldInfo("V2_приб_" + iSys.ToString()
                                , MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 86)));
                            args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V3_" + iSys.ToString()], "V3_" + iSys.ToString()
                                , MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 90)));
                            args.Fields.Add(new TableFieldInfo("V3_приб_" + iSys.ToString()
                                , MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 90)));

                            // The device type changes from float to uint at offset 94. Tраб_Q, the
                            // three Tи counters, and Tф, Tmin, Tmax and Tdt fill offsets 94 to
                            // 122, in seconds, stored as Double.
                            args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tраб_Q_" + iSys.ToString()], "Tраб_Q_" + iSys.ToString()
                                , MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 94)));
                            args.Fields.Add(new TableFieldInfo("Tраб_Q_приб_" + iSys.ToString()
                                , MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 94)));
                            args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tи1_M_V_" + iSys.ToString()], "Tи1_M_V_" + iSys.ToString()
                                , MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 98)));
                            args.Fields.Add(new TableFieldInfo("Tи1_M_V_приб_" + iSys.ToString()
                                , MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 98)));
                            args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tи2_M_V_" + iSys.ToString()], "Tи2_M_V_" + iSys.ToString()
                                , MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 102)));
                            args.Fields.Add(new TableFieldInfo("Tи2_M_V_приб_" + iSys.ToString()
                                , MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 102)));
                            args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tи3_M_V_" + iSys.ToString()], "Tи3_M_V_" + iSys.ToString()
                                , MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 106)));
                            args.Fields.Add(new TableFieldInfo("Tи3_M_V_приб_" + iSys.ToString()
                                , MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 106)));
                            // Tф, Tmin, Tmax and Tdt, together with Tраб_Q at 94, are the five
                            // counters that OnMakePresentRowEnd subtracts from the row interval.
                            // The Tи counters are not part of that sum.
                            args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tф_" + iSys.ToString()], "Tф_" + iSys.ToString()
                                , MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 110)));
                            args.Fields.Add(new TableFieldInfo("Tф_приб_" + iSys.ToString()
                                , MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 110)));
                            args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tmin_" + iSys.ToString()], "Tmin_" + iSys.ToString()
                                , MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 114)));
                            args.Fields.Add(new TableFieldInfo("Tmin_приб_" + iSys.ToString()
                                , MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 114)));
                            args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tmax_" + iSys.ToString()], "Tmax_" + iSys.ToString()
                                , MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 118)));
                            args.Fields.Add(new TableFieldInfo("Tmax_приб_" + iSys.ToString()
                                , MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 118)));
                            args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tdt_" + iSys.ToString()], "Tdt_" + iSys.ToString()
                                , MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 122)));
                            args.Fields.Add(new TableFieldInfo("Tdt_приб_" + iSys.ToString()
                                , MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 122)));
                            // Tэп_x has no device layout. It is registered through DefineMakeTotal
                            // only so that a field named "Tэп_x" exists for OnMakePresentRowEnd to
                            // write into.
                            args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tэп_" + iSys.ToString()], "Tэп_" + iSys.ToString()
                                , MeasureUnitTypeEnum.Second, TableFieldDataType.None, TableFieldDataType.Double));

                            // M_утечки at 126 and M_подмеса at 130 close the 4-byte run. Both are
                            // float on the device, stored as Double in tons.
                            args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M_утечки_" + iSys.ToString()], "M_утечки_" + iSys.ToString()
                                , MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 126)));
                            args.Fields.Add(new TableFieldInfo("M_утечки_приб_" + iSys.ToString()
                                , MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 126)));
                            args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M_подмеса_" + iSys.ToString()], "M_подмеса_" + iSys.ToString()
                                , MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 130)));
                            args.Fields.Add(new TableFieldInfo("M_подмеса_приб_" + iSys.ToString()
                                , MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 130)));

                            // The field names tпрям and tобр must keep these prefixes because
                            // OnMakePresentRowEnd finds the temperature sources by prefix. Each
                            // name is still bound to its tвз measure param.
                            args.Fields.Add(new TableFieldInfo(MeasureParams["tвз_пр1_" + iSys.ToString()], "tпрям1_" + iSys.ToString()
                                , MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 134)));
                            args.Fields.Add(new TableFieldInfo(MeasureParams["tвз_пр2_" + iSys.ToString()], "tпрям2_" + iSys.ToString()
                                , MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 136)));
                            args.Fields.Add(new TableFieldInfo(MeasureParams["tвз_пр3_" + iSys.ToString()], "tпрям3_" + iSys.ToString()
                                , MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 138)));
                            // tобр1 to tобр3 at 140, 142 and 144 follow tпрям1 to tпрям3 at 134,
                            // 136 and 138. Each is a 2-byte ushort that OnMakePresentRowBegin
                            // converts as a temperature because its unit is Celsius.
                            args.Fields.Add(new TableFieldInfo(MeasureParams["tвз_обр1_" + iSys.ToString()], "tобр1_" + iSys.ToString()
                                , MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 140)));
                            args.Fields.Add(new TableFieldInfo(MeasureParams["tвз_обр2_" + iSys.ToString()], "tобр2_" + iSys.ToString()
                                , MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 142)));
                            args.Fields.Add(new TableFieldInfo(MeasureParams["tвз_обр3_" + iSys.ToString()], "tобр3_" + iSys.ToString()
                                , MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 144)));
                            // t1 to t3 have no device storage and are filled as the mass-weighted
                            // average in OnMakePresentRowEnd.
                            args.Fields.Add(new TableFieldInfo(MeasureParams["t1_" + iSys.ToString()], "t1_" + iSys.ToString()
                                , MeasureUnitTypeEnum.Celsius, TableFieldDataType.None, TableFieldDataType.Double));
                            args.Fields.Add(new TableFieldInfo(MeasureParams["t2_" + iSys.ToString()], "t2_" + iSys.ToString()
                                , MeasureUnitTypeEnum.Celsius, TableFieldDataType.None, TableFieldDataType.Double));
                            args.Fields.Add(new TableFieldInfo(MeasureParams["t3_" + iSys.ToString()], "t3_" + iSys.ToString()
                                , MeasureUnitTypeEnum.Celsius, TableFieldDataType.None, TableFieldDataType.Double));

                            // P1 to P3 are 2-byte ushort values at 146, 148 and 150 with unit
                            // AtmospherePressure. OnMakePresentRowBegin divides them by
                            // ZeroValue_1_000 and nulls raw 65535.
                            args.Fields.Add(new TableFieldInfo(MeasureParams["P1_" + iSys.ToString()], "P1_" + iSys.ToString()
                                , MeasureUnitTypeEnum.AtmospherePressure, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 146)));
                            args.Fields.Add(new TableFieldInfo(MeasureParams["P2_" + iSys.ToString()], "P2_" + iSys.ToString()
                                , MeasureUnitTypeEnum.AtmospherePressure, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 148)));
                            args.Fields.Add(new TableFieldInfo(MeasureParams["P3_" + iSys.ToString()], "P3_" + iSys.ToString()
                                , MeasureUnitTypeEnum.AtmospherePressure, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 150)));

                            // The system-level readings end the record: tхв at 152, Pхв at 154,
                            // tатм at 156 and Pатм at 158, all 2-byte ushort. These fields are
                            // added with plain Fields.Add, without total or delta handling.
                            args.Fields.Add(new TableFieldInfo(MeasureParams["tхв_" + iSys.ToString()], "tхв_" + iSys.ToString()
                                , MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 152)));
                            args.Fields.Add(new TableFieldInfo(MeasureParams["Pхв_" + iSys.ToString()], "Pхв_" + iSys.ToString()
                                , MeasureUnitTypeEnum.AtmospherePressure, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 154)));
                            args.Fields.Add(new TableFieldInfo(MeasureParams["tатм_" + iSys.ToString()], "tатм_" + iSys.ToString()
                                , MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 156)));
                            args.Fields.Add(new TableFieldInfo(MeasureParams["Pатм_" + iSys.ToString()], "Pатм_" + iSys.ToString()
                                , MeasureUnitTypeEnum.AtmospherePressure, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 158)));
                        }
                    }
        #endregion
                    break;
                // The combined day and month tables share one field list. Compared with the hour
                // table, they register the device counters through DefineMakeDelta and add no
                // "_приб_" copies.
                case 138115:
                case 138116:
        #region case95249
                    {
                        args.Fields.Add(new TableFieldInfo("Time"
                            , new TableFieldDataType(typeof(DateTime))
                            , new RealDeviceDataType(typeof(DateTime), 4, 18)));
                        // The loop runs for systems 1 and 2 with the same offsets as the hour
                        // block. Only the registration call and the integrator maximum differ.
                        for (iSys = 1; iSys <= 2; iSys++)
                        {
                            // Day and month tables turn float counters into per-interval deltas,
                            // with float.MaxValue passed as the integrator maximum.
                            args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Q_" + iSys.ToString()], "Q_" + iSys.ToString()
                                , MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 54))
                                , (TableIntegratorMaxValue)(float.MaxValue)
                            );
                            // Every float counter in this case passes float.MaxValue as its
                            // TableIntegratorMaxValue. Q, the Mпрям and Mобр fields, V1 to V3, and
                            // M_утечки and M_подмеса all follow this pattern.
                            args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Mпрям1_" + iSys.ToString()], "Mпрям1_" + iSys.ToString()
                                , MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 58))
                                , (TableIntegratorMaxValue)(float.MaxValue)
                            );
                            args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Mпрям2_" + iSys.ToString()], "Mпрям2_" + iSys.ToString()
                                , MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 62))
                                , (TableIntegratorMaxValue)(float.MaxValue)
                            );
                            args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Mпрям3_" + iSys.ToString()], "Mпрям3_" + iSys.ToString()
                                , MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 66))
                                , (TableIntegratorMaxValue)(float.MaxValue)
                            );

                            args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Mобр1_" + iSys.ToString()], "Mобр1_" + iSys.ToString()
                                , MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 70))
                                , (TableIntegratorMaxValue)(float.MaxValue)
                            );
                            args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Mобр2_" + iSys.ToString()], "Mобр2_" + iSys.ToString()
                                , MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 74))
                                , (TableIntegratorMaxValue)(float.MaxValue)
                            );
                            args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Mобр3_" + iSys.ToString()], "Mобр3_" + iSys.ToString()
                                , MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 78))
                                , (TableIntegratorMaxValue)(float.MaxValue)
                            );
                            // M1_x to M3_x stay on DefineMakeTotal in this case too. They have no
                            // device value of their own, and OnMakePresentRowEnd sums them from
                            // the Mпрям and Mобр fields of the same row.
                            args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M1_" + iSys.ToString()], "M1_" + iSys.ToString()
                                , MeasureUnitTypeEnum.Ton, TableFieldDataType.None, TableFieldDataType.Double));
                            args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M2_" + iSys.ToString()], "M2_" + iSys.ToString()
                                , MeasureUnitTypeEnum.Ton, TableFieldDataType.None, TableFieldDataType.Double));
                            args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M3_" + iSys.ToString()], "M3_" + iSys.ToString()
                                , MeasureUnitTypeEnum.Ton, TableFieldDataType.None, TableFieldDataType.Double));

                            // V1 to V3 use delta registration at 82, 86 and 90 with the float
                            // maximum.
                            args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V1_" + iSys.ToString()], "V1_" + iSys.ToString()
                                , MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 82))
                                , (TableIntegratorMaxValue)(float.MaxValue)
                                );
                            args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V2_" + iSys.ToString()], "V2_" + iSys.ToString()
                                , MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 86))
                                , (TableIntegratorMaxValue)(float.MaxValue)
                                );
                            args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V3_" + iSys.ToString()], "V3_" + iSys.ToString()
                                , MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 90))
                                , (TableIntegratorMaxValue)(float.MaxValue)
                                );

                            // Time counters are uint on the device, so their delta uses
                            // ZeroValue_UInt32 as the integrator maximum instead of
                            // float.MaxValue.
                            args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tраб_Q_" + iSys.ToString()], "Tраб_Q_" + iSys.ToString()
                                , MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 94))
                                , (TableIntegratorMaxValue)(ZeroValue_UInt32)
                            );
                            // Each of the seven uint counters from 94 to 122 passes
                            // ZeroValue_UInt32 as the integrator maximum. None of them uses
                            // float.MaxValue.
                            args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tи1_M_V_" + iSys.ToString()], "Tи1_M_V_" + iSys.ToString()
                                , MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 98))
                                , (TableIntegratorMaxValue)(ZeroValue_UInt32)
                                );
                            args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tи2_M_V_" + iSys.ToString()], "Tи2_M_V_" + iSys.ToString()
                                , MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 102))
                                , (TableIntegratorMaxValue)(ZeroValue_UInt32)
                                );
                            args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tи3_M_V_" + iSys.ToString()], "Tи3_M_V_" + iSys.ToString()
                                , MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 106))
                                , (TableIntegratorMaxValue)(ZeroValue_UInt32)
                                );
                            args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tф_" + iSys.ToString()], "Tф_" + iSys.ToString()
                                , MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 110))
                                , (TableIntegratorMaxValue)(ZeroValue_UInt32)
                                );
                            args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tmin_" + iSys.ToString()], "Tmin_" + iSys.ToString()
                                , MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 114))
                                , (TableIntegratorMaxValue)(ZeroValue_UInt32)
                                );
                            args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tmax_" + iSys.ToString()], "Tmax_" + iSys.ToString()
                                , MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 118))
                                , (TableIntegratorMaxValue)(ZeroValue_UInt32)
                                );
                            args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tdt_" + iSys.ToString()], "Tdt_" + iSys.ToString()
                                , MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 122))
                                , (TableIntegratorMaxValue)(ZeroValue_UInt32)
                                );
                            // Tэп_x stays on DefineMakeTotal without a device layout here as well,
                            // because its value is computed and not read from the device.
                            args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tэп_" + iSys.ToString()], "Tэп_" + iSys.ToString()
                                , MeasureUnitTypeEnum.Second, TableFieldDataType.None, TableFieldDataType.Double));

                            // M_утечки and M_подмеса also become delta fields, with the same float
                            // maximum as the other float counters.
                            args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M_утечки_" + iSys.ToString()], "M_утечки_" + iSys.ToString()
                                , MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 126))
                                , (TableIntegratorMaxValue)(float.MaxValue)
                            );
                            args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M_подмеса_" + iSys.ToString()], "M_подмеса_" + iSys.ToString()
                                , MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 130))
                                , (TableIntegratorMaxValue)(float.MaxValue)
                            );

                            // From here on the temperature, pressure and system-level fields match
                            // the hour table field for field, including the tпрям and tобр names
                            // that are bound to the tвз params.
                            args.Fields.Add(new TableFieldInfo(MeasureParams["tвз_пр1_" + iSys.ToString()], "tпрям1_" + iSys.ToString()
                                , MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 134)));
                            args.Fields.Add(new TableFieldInfo(MeasureParams["tвз_пр2_" + iSys.ToString()], "tпрям2_" + iSys.ToString()
                                , MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 136)));
                            args.Fields.Add(new TableFieldInfo(MeasureParams["tвз_пр3_" + iSys.ToString()], "tпрям3_" + iSys.ToString()
                                , MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 138)));
                            args.Fields.Add(new TableFieldInfo(MeasureParams["tвз_обр1_" + iSys.ToString()], "tобр1_" + iSys.ToString()
                                , MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 140)));
                            args.Fields.Add(new TableFieldInfo(MeasureParams["tвз_обр2_" + iSys.ToString()], "tобр2_" + iSys.ToString()
                                , MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 142)));
                            args.Fields.Add(new TableFieldInfo(MeasureParams["tвз_обр3_" + iSys.ToString()], "tобр3_" + iSys.ToString()
                                , MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 144)));
                            args.Fields.Add(new TableFieldInfo(MeasureParams["t1_" + iSys.ToString()], "t1_" + iSys.ToString()
                                , MeasureUnitTypeEnum.Celsius, TableFieldDataType.None, TableFieldDataType.Double));
                            args.Fields.Add(new TableFieldInfo(MeasureParams["t2_" + iSys.ToString()], "t2_" + iSys.ToString()
                                , MeasureUnitTypeEnum.Celsius, TableFieldDataType.None, TableFieldDataType.Double));
                            args.Fields.Add(new TableFieldInfo(MeasureParams["t3_" + iSys.ToString()], "t3_" + iSys.ToString()
                                , MeasureUnitTypeEnum.Celsius, TableFieldDataType.None, TableFieldDataType.Double));

                            args.Fields.Add(new TableFieldInfo(MeasureParams["P1_" + iSys.ToString()], "P1_" + iSys.ToString()
                                , MeasureUnitTypeEnum.AtmospherePressure, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 146)));
                            args.Fields.Add(new TableFieldInfo(MeasureParams["P2_" + iSys.ToString()], "P2_" + iSys.ToString()
                                , MeasureUnitTypeEnum.AtmospherePressure, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 148)));
                            args.Fields.Add(new TableFieldInfo(MeasureParams["P3_" + iSys.ToString()], "P3_" + iSys.ToString()
                                , MeasureUnitTypeEnum.AtmospherePressure, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 150)));

                            args.Fields.Add(new TableFieldInfo(MeasureParams["tхв_" + iSys.ToString()], "tхв_" + iSys.ToString()
                                , MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 152)));
                            args.Fields.Add(new TableFieldInfo(MeasureParams["Pхв_" + iSys.ToString()], "Pхв_" + iSys.ToString()
                                , MeasureUnitTypeEnum.AtmospherePressure, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 154)));
                            args.Fields.Add(new TableFieldInfo(MeasureParams["tатм_" + iSys.ToString()], "tатм_" + iSys.ToString()
                                , MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 156)));
                            args.Fields.Add(new TableFieldInfo(MeasureParams["Pатм_" + iSys.ToString()], "Pатм_" + iSys.ToString()
                                , MeasureUnitTypeEnum.AtmospherePressure, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 158)));
                        }
                    }
                    break;
        #endregion
                // Per-system hour tables use the hour layout of 138114 for a single system, chosen
                // from the table id below.
                case 138117:
                case 138118:
        #region case133600
                    {
                        // Table 138117 maps to system 1 and 138118 to system 2. Every field name
                        // below ends in that system number.
                        int iSys1 = 0;
                        switch (args.Table.ParamId)
                        {
                            case 138117:
                                iSys1 = 1;
                                break;
                            case 138118:
                                iSys1 = 2;
                                break;
                        }
                        // Only 138117 and 138118 reach this case, so iSys1 is set to 1 or 2 here
                        // and its initial 0 is never used.
                        iSys = iSys1;
                        args.Fields.Add(new TableFieldInfo("Time"
                            , new TableFieldDataType(typeof(DateTime))
                            , new RealDeviceDataType(typeof(DateTime), 4, 18)));
                        // As in 138114, each device counter is registered through DefineMakeTotal,
                        // and a "_приб_" copy sits at the same offset.
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Q_" + iSys.ToString()], "Q_" + iSys.ToString()
                            , MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 54)));
                        args.Fields.Add(new TableFieldInfo("Q_приб_" + iSys.ToString()
                            , MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 54)));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mпрям1_" + iSys.ToString()], "Mпрям1_" + iSys.ToString()
                            , MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 58)));
                        args.Fields.Add(new TableFieldInfo("Mпрям1_приб_" + iSys.ToString()
                            , MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 58)));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mпрям2_" + iSys.ToString()], "Mпрям2_" + iSys.ToString()
                            , MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 62)));
                        args.Fields.Add(new TableFieldInfo("Mпрям2_приб_" + iSys.ToString()
                            , MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 62)));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mпрям3_" + iSys.ToString()], "Mпрям3_" + iSys.ToString()
                            , MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 66)));
                        args.Fields.Add(new TableFieldInfo("Mпрям3_приб_" + iSys.ToString()
                            , MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 66)));

                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mобр1_" + iSys.ToString()], "Mобр1_" + iSys.ToString()
                            , MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 70)));
                        args.Fields.Add(new TableFieldInfo("Mобр1_приб_" + iSys.ToString()
                            , MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 70)));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mобр2_" + iSys.ToString()], "Mобр2_" + iSys.ToString()
                            , MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 74)));
                        args.Fields.Add(new TableFieldInfo("Mобр2_приб_" + iSys.ToString()
                            , MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 74)));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mобр3_" + iSys.ToString()], "Mобр3_" + iSys.ToString()
                            , MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 78)));
                        args.Fields.Add(new TableFieldInfo("Mобр3_приб_" + iSys.ToString()
                            , MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 78)));
                        // The derived mass fields are declared for this system only. Their sources
                        // Mпрям1_x to Mобр3_x are defined just above in this table.
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M1_" + iSys.ToString()], "M1_" + iSys.ToString()
                            , MeasureUnitTypeEnum.Ton, TableFieldDataType.None, TableFieldDataType.Double));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M2_" + iSys.ToString()], "M2_" + iSys.ToString()
                            , MeasureUnitTypeEnum.Ton, TableFieldDataType.None, TableFieldDataType.Double));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M3_" + iSys.ToString()], "M3_" + iSys.ToString()
                            , MeasureUnitTypeEnum.Ton, TableFieldDataType.None, TableFieldDataType.Double));

                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V1_" + iSys.ToString()], "V1_" + iSys.ToString()
                            , MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 82)));
                        args.Fields.Add(new TableFieldInfo("V1_приб_" + iSys.ToString()
                            , MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 82)));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V2_" + iSys.ToString()], "V2_" + iSys.ToString()
                            , MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 86)));
                        args.Fields.Add(new TableFieldInfo("V2_приб_" + iSys.ToString()
                            , MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 86)));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V3_" + iSys.ToString()], "V3_" + iSys.ToString()
                            , MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 90)));
                        args.Fields.Add(new TableFieldInfo("V3_приб_" + iSys.ToString()
                            , MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 90)));

                        // The uint time counters start at 94, the same as in the combined hour
                        // table, each followed by its "_приб_" copy.
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tраб_Q_" + iSys.ToString()], "Tраб_Q_" + iSys.ToString()
                            , MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 94)));
                        args.Fields.Add(new TableFieldInfo("Tраб_Q_приб_" + iSys.ToString()
                            , MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 94)));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tи1_M_V_" + iSys.ToString()], "Tи1_M_V_" + iSys.ToString()
                            , MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 98)));
                        args.Fields.Add(new TableFieldInfo("Tи1_M_V_приб_" + iSys.ToString()
                            , MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 98)));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tи2_M_V_" + iSys.ToString()], "Tи2_M_V_" + iSys.ToString()
                            , MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 102)));
                        args.Fields.Add(new TableFieldInfo("Tи2_M_V_приб_" + iSys.ToString()
                            , MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 102)));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tи3_M_V_" + iSys.ToString()], "Tи3_M_V_" + iSys.ToString()
                            , MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 106)));
                        args.Fields.Add(new TableFieldInfo("Tи3_M_V_приб_" + iSys.ToString()
                            , MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 106)));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tф_" + iSys.ToString()], "Tф_" + iSys.ToString()
                            , MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 110)));
                        args.Fields.Add(new TableFieldInfo("Tф_приб_" + iSys.ToString()
                            , MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 110)));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tmin_" + iSys.ToString()], "Tmin_" + iSys.ToString()
                            , MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 114)));
                        args.Fields.Add(new TableFieldInfo("Tmin_приб_" + iSys.ToString()
                            , MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 114)));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tmax_" + iSys.ToString()], "Tmax_" + iSys.ToString()
                            , MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 118)));
                        args.Fields.Add(new TableFieldInfo("Tmax_приб_" + iSys.ToString()
                            , MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 118)));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tdt_" + iSys.ToString()], "Tdt_" + iSys.ToString()
                            , MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 122)));
                        args.Fields.Add(new TableFieldInfo("Tdt_приб_" + iSys.ToString()
                            , MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 122)));
                        // This is the only system-level field here without a device offset.
                        // OnMakePresentRowEnd computes it from this table's own counters.
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tэп_" + iSys.ToString()], "Tэп_" + iSys.ToString()
                            , MeasureUnitTypeEnum.Second, TableFieldDataType.None, TableFieldDataType.Double));

                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M_утечки_" + iSys.ToString()], "M_утечки_" + iSys.ToString()
                            , MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 126)));
                        args.Fields.Add(new TableFieldInfo("M_утечки_приб_" + iSys.ToString()
                            , MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 126)));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M_подмеса_" + iSys.ToString()], "M_подмеса_" + iSys.ToString()
                            , MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 130)));
                        args.Fields.Add(new TableFieldInfo("M_подмеса_приб_" + iSys.ToString()
                            , MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 130)));

                        // The temperature block is the same as in the combined tables. The "tпрям"
                        // and "tобр" prefixes must stay, because OnMakePresentRowEnd searches for
                        // them by prefix.
                        args.Fields.Add(new TableFieldInfo(MeasureParams["tвз_пр1_" + iSys.ToString()], "tпрям1_" + iSys.ToString()
                            , MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 134)));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["tвз_пр2_" + iSys.ToString()], "tпрям2_" + iSys.ToString()
                            , MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 136)));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["tвз_пр3_" + iSys.ToString()], "tпрям3_" + iSys.ToString()
                            , MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 138)));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["tвз_обр1_" + iSys.ToString()], "tобр1_" + iSys.ToString()
                            , MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 140)));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["tвз_обр2_" + iSys.ToString()], "tобр2_" + iSys.ToString()
                            , MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 142)));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["tвз_обр3_" + iSys.ToString()], "tобр3_" + iSys.ToString()
                            , MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 144)));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["t1_" + iSys.ToString()], "t1_" + iSys.ToString()
                            , MeasureUnitTypeEnum.Celsius, TableFieldDataType.None, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["t2_" + iSys.ToString()], "t2_" + iSys.ToString()
                            , MeasureUnitTypeEnum.Celsius, TableFieldDataType.None, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["t3_" + iSys.ToString()], "t3_" + iSys.ToString()
                            , MeasureUnitTypeEnum.Celsius, TableFieldDataType.None, TableFieldDataType.Double));

                        args.Fields.Add(new TableFieldInfo(MeasureParams["P1_" + iSys.ToString()], "P1_" + iSys.ToString()
                            , MeasureUnitTypeEnum.AtmospherePressure, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 146)));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["P2_" + iSys.ToString()], "P2_" + iSys.ToString()
                            , MeasureUnitTypeEnum.AtmospherePressure, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 148)));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["P3_" + iSys.ToString()], "P3_" + iSys.ToString()
                            , MeasureUnitTypeEnum.AtmospherePressure, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 150)));

                        args.Fields.Add(new TableFieldInfo(MeasureParams["tхв_" + iSys.ToString()], "tхв_" + iSys.ToString()
                            , MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 152)));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["Pхв_" + iSys.ToString()], "Pхв_" + iSys.ToString()
                            , MeasureUnitTypeEnum.AtmospherePressure, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 154)));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["tатм_" + iSys.ToString()], "tатм_" + iSys.ToString()
                            , MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 156)));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["Pатм_" + iSys.ToString()], "Pатм_" + iSys.ToString()
                            , MeasureUnitTypeEnum.AtmospherePressure, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 158)));
                    }
                    break;
                    #endregion case 133600

                // Per-system day tables 138119 and 138120 and month tables 138121 and 138122 share
                // one case. They use the delta registration of 138115 and 138116 for a single
                // system.
                case 138119:
                case 138120:
                case 138121:
                case 138122:
                    {
                        // Tables 138119 and 138121 are system 1; 138120 and 138122 are system 2.
                        int iSys1 = 0;
                        switch (args.Table.ParamId)
                        {
                            case 138119:
                            case 138121:
                                iSys1 = 1;
                                break;
                            case 138120:
                            case 138122:
                                iSys1 = 2;
                                break;
                        }
                        // Only the four ids in this case reach here, so iSys is 1 or 2 and matches
                        // the mapping in OnMakePresentRowEnd.
                        iSys = iSys1;
                        args.Fields.Add(new TableFieldInfo("Time"
                            , new TableFieldDataType(typeof(DateTime))
                            , new RealDeviceDataType(typeof(DateTime), 4, 18)));
                        // The float counters use DefineMakeDelta with float.MaxValue, the same as
                        // in the combined day and month tables.
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Q_" + iSys.ToString()], "Q_" + iSys.ToString()
                            , MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 54))
                            , (TableIntegratorMaxValue)(float.MaxValue)
                        );
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Mпрям1_" + iSys.ToString()], "Mпрям1_" + iSys.ToString()
                            , MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 58))
                            , (TableIntegratorMaxValue)(float.MaxValue)
                        );
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Mпрям2_" + iSys.ToString()], "Mпрям2_" + iSys.ToString()
                            , MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 62))
                            , (TableIntegratorMaxValue)(float.MaxValue)
                        );
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Mпрям3_" + iSys.ToString()], "Mпрям3_" + iSys.ToString()
                            , MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 66))
                            , (TableIntegratorMaxValue)(float.MaxValue)
                        );

                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Mобр1_" + iSys.ToString()], "Mобр1_" + iSys.ToString()
                            , MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 70))
                            , (TableIntegratorMaxValue)(float.MaxValue)
                        );
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Mобр2_" + iSys.ToString()], "Mобр2_" + iSys.ToString()
                            , MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 74))
                            , (TableIntegratorMaxValue)(float.MaxValue)
                        );
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Mобр3_" + iSys.ToString()], "Mобр3_" + iSys.ToString()
                            , MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 78))
                            , (TableIntegratorMaxValue)(float.MaxValue)
                        );
                        // M1_x to M3_x are registered as totals without device layout here too,
                        // next to their delta source fields.
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M1_" + iSys.ToString()], "M1_" + iSys.ToString()
                            , MeasureUnitTypeEnum.Ton, TableFieldDataType.None, TableFieldDataType.Double));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M2_" + iSys.ToString()], "M2_" + iSys.ToString()
                            , MeasureUnitTypeEnum.Ton, TableFieldDataType.None, TableFieldDataType.Double));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M3_" + iSys.ToString()], "M3_" + iSys.ToString()
                            , MeasureUnitTypeEnum.Ton, TableFieldDataType.None, TableFieldDataType.Double));

                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V1_" + iSys.ToString()], "V1_" + iSys.ToString()
                            , MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 82))
                            , (TableIntegratorMaxValue)(float.MaxValue)
                            );
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V2_" + iSys.ToString()], "V2_" + iSys.ToString()
                            , MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 86))
                            , (TableIntegratorMaxValue)(float.MaxValue)
                            );
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V3_" + iSys.ToString()], "V3_" + iSys.ToString()
                            , MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 90))
                            , (TableIntegratorMaxValue)(float.MaxValue)
                            );

                        // The uint counters pass ZeroValue_UInt32, matching the combined day and
                        // month tables offset for offset.
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tраб_Q_" + iSys.ToString()], "Tраб_Q_" + iSys.ToString()
                            , MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 94))
                            , (TableIntegratorMaxValue)(ZeroValue_UInt32)
                        );
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tи1_M_V_" + iSys.ToString()], "Tи1_M_V_" + iSys.ToString()
                            , MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 98))
                            , (TableIntegratorMaxValue)(ZeroValue_UInt32)
                            );
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tи2_M_V_" + iSys.ToString()], "Tи2_M_V_" + iSys.ToString()
                            , MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 102))
                            , (TableIntegratorMaxValue)(ZeroValue_UInt32)
                            );
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tи3_M_V_" + iSys.ToString()], "Tи3_M_V_" + iSys.ToString()
                            , MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 106))
                            , (TableIntegratorMaxValue)(ZeroValue_UInt32)
                            );
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tф_" + iSys.ToString()], "Tф_" + iSys.ToString()
                            , MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 110))
                            , (TableIntegratorMaxValue)(ZeroValue_UInt32)
                            );
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tmin_" + iSys.ToString()], "Tmin_" + iSys.ToString()
                            , MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 114))
                            , (TableIntegratorMaxValue)(ZeroValue_UInt32)
                            );
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tmax_" + iSys.ToString()], "Tmax_" + iSys.ToString()
                            , MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 118))
                            , (TableIntegratorMaxValue)(ZeroValue_UInt32)
                            );
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tdt_" + iSys.ToString()], "Tdt_" + iSys.ToString()
                            , MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 122))
                            , (TableIntegratorMaxValue)(ZeroValue_UInt32)
                            );
                        // Tэп_x keeps its total registration with no device layout, so the value
                        // written in OnMakePresentRowEnd has a field to land in.
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tэп_" + iSys.ToString()], "Tэп_" + iSys.ToString()
                            , MeasureUnitTypeEnum.Second, TableFieldDataType.None, TableFieldDataType.Double));

                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M_утечки_" + iSys.ToString()], "M_утечки_" + iSys.ToString()
                            , MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 126))
                            , (TableIntegratorMaxValue)(float.MaxValue)
                        );
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M_подмеса_" + iSys.ToString()], "M_подмеса_" + iSys.ToString()
                            , MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 130))
                            , (TableIntegratorMaxValue)(float.MaxValue)
                        );

                        // This is the same temperature, pressure and system-level tail as in every
                        // other time-keyed table, at offsets 134 to 158.
                        args.Fields.Add(new TableFieldInfo(MeasureParams["tвз_пр1_" + iSys.ToString()], "tпрям1_" + iSys.ToString()
                            , MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 134)));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["tвз_пр2_" + iSys.ToString()], "tпрям2_" + iSys.ToString()
                            , MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 136)));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["tвз_пр3_" + iSys.ToString()], "tпрям3_" + iSys.ToString()
                            , MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 138)));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["tвз_обр1_" + iSys.ToString()], "tобр1_" + iSys.ToString()
                            , MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 140)));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["tвз_обр2_" + iSys.ToString()], "tобр2_" + iSys.ToString()
                            , MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 142)));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["tвз_обр3_" + iSys.ToString()], "tобр3_" + iSys.ToString()
                            , MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 144)));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["t1_" + iSys.ToString()], "t1_" + iSys.ToString()
                            , MeasureUnitTypeEnum.Celsius, TableFieldDataType.None, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["t2_" + iSys.ToString()], "t2_" + iSys.ToString()
                            , MeasureUnitTypeEnum.Celsius, TableFieldDataType.None, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["t3_" + iSys.ToString()], "t3_" + iSys.ToString()
                            , MeasureUnitTypeEnum.Celsius, TableFieldDataType.None, TableFieldDataType.Double));

                        args.Fields.Add(new TableFieldInfo(MeasureParams["P1_" + iSys.ToString()], "P1_" + iSys.ToString()
                            , MeasureUnitTypeEnum.AtmospherePressure, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 146)));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["P2_" + iSys.ToString()], "P2_" + iSys.ToString()
                            , MeasureUnitTypeEnum.AtmospherePressure, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 148)));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["P3_" + iSys.ToString()], "P3_" + iSys.ToString()
                            , MeasureUnitTypeEnum.AtmospherePressure, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 150)));

                        args.Fields.Add(new TableFieldInfo(MeasureParams["tхв_" + iSys.ToString()], "tхв_" + iSys.ToString()
                            , MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 152)));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["Pхв_" + iSys.ToString()], "Pхв_" + iSys.ToString()
                            , MeasureUnitTypeEnum.AtmospherePressure, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 154)));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["tатм_" + iSys.ToString()], "tатм_" + iSys.ToString()
                            , MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 156)));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["Pатм_" + iSys.ToString()], "Pатм_" + iSys.ToString()
                            , MeasureUnitTypeEnum.AtmospherePressure, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 158)));
                    }
                    break;

                // Both index tables get the same five fields. Each uses the parameterless
                // RealDeviceDataType constructor instead of a type, size and offset.
                case 138126:
                case 138127:
                    args.Fields.Add(new TableFieldInfo("Index", TableFieldDataType.Int32, new RealDeviceDataType()));
                    args.Fields.Add(new TableFieldInfo("Time"
                        , new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType()));
                    // The Russian field names are used as they stand. Each is Int32 and follows
                    // Index and Time.
                    args.Fields.Add(new TableFieldInfo("ИндПарамСост", TableFieldDataType.Int32, new RealDeviceDataType()));
                    args.Fields.Add(new TableFieldInfo("ОшПарамСост", TableFieldDataType.Int32, new RealDeviceDataType()));
                    args.Fields.Add(new TableFieldInfo("Счет", TableFieldDataType.Int32, new RealDeviceDataType()));
                    break;
                // These ids add no fields, the same as the default branch.
                case 138123:
                    break;
                case 138124:
                    break;
                case 138125:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Accepts every non-negative int, for example 0 and 247, and rejects negative values such
        /// as -1.
        /// </summary>
        public override bool ValidateBusAddress(int busAddress)
        {
            return 0 <= busAddress && busAddress <= int.MaxValue;
        }

        /// <summary>
        /// Scales raw device values in place for one row. Fields of other unit groups, such as
        /// mass, volume and time counters, keep their values. When args.Table is null, the row is
        /// left unchanged.
        /// </summary>
        internal override void OnMakePresentRowBegin(MakePresentRowEventArgs args)
        {
            if (args.Table != null)
            {
                // Only fields that have both a device layout and a natural store are scaled here.
                // Derived fields such as t1_x or M1_x are filled later in OnMakePresentRowEnd.
                var q = args.Fields.Where(f => f.Value.Field.DataTypeRealDevice != null && f.Value.Field.StoreNatural != null)
                    .Select(f => f.Value);
                // The unit group in each field's settings decides the conversion. Only the
                // Temperature and Pressure groups are changed.
                foreach (var f in q)
                {
                    if (f.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.Temperature)
                    {
                        // The test is strict, so 65534 is still converted: 65534 / 100 - 100 =
                        // 555.34. Raw 0 gives -100.
                        if (f.Value != null && (double)f.Value < UInt16.MaxValue)
                        {
                            // Raw device temperature is hundredths of a degree offset by 100
                            // degrees: raw 16500 gives 16500/100 - 100 = 65.0. A raw value of
                            // 65535 or more, or no value, becomes null.
                            f.Value = ((double)f.Value / 100) - 100;
                        }
                        else
                        {
                            f.Value = null;
                        }
                    }
                    else if (f.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.Pressure)
                    {
                        // The pressure fields in these tables are 2-byte ushort values. The
                        // cut-off therefore leaves null only for a missing value or the top value
                        // 65535.
                        if (f.Value != null && (double)f.Value < UInt16.MaxValue)
                        {
                            // Raw pressure is divided by ZeroValue_1_000. Values at or above
                            // UInt16.MaxValue, or no value, become null, the same as for
                            // temperature.
                            f.Value = (double)f.Value / ZeroValue_1_000;
                        }
                        else
                        {
                            f.Value = null;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fills the derived fields of a row in two passes. The first pass computes Tэп_x for each
        /// system that the table holds. The second pass fills every field without device layout and
        /// without the total postfix, if its unit group is weight or temperature.
        /// </summary>
        internal override void OnMakePresentRowEnd(MakePresentRowEventArgs args)
        {
            // chSys keeps 0 only for tables that match no case, and in that case it is not read.
            int chSys = 0;
            // The switch has no default. The index tables 138126 and 138127 pass through it
            // unchanged and are handled only by the second pass.
            switch (args.Table.ParamId)
            {
                case 138114:
                case 138115:
                case 138116:
        #region case138114_138115_138116
                    {
                        for (chSys = 1; chSys <= 2; chSys++)
                        {
                            // Hour, day and month tables with ids 138114 to 138116 hold both
                            // systems, so the downtime is computed for each system.
                            if (args.RowTimeSpan == TimeSpan.Zero
                                || args.Fields["Tраб_Q_" + chSys.ToString()].Value == null
                                || args.Fields["Tф_" + chSys.ToString()].Value == null
                                || args.Fields["Tmin_" + chSys.ToString()].Value == null
                                || args.Fields["Tmax_" + chSys.ToString()].Value == null
                                || args.Fields["Tdt_" + chSys.ToString()].Value == null
                            )
                            {
                                args.Fields["Tэп_" + chSys.ToString()].Value = null;
                            }
                            else
                            {
                                // Tэп is the row interval minus the work, failure, Gmin, Gmax and
                                // dt times. For a one-hour row, 3600 - 3000 - 0 - 300 - 0 - 0 =
                                // 300 s. The result can be negative if the counters overlap. It is
                                // null when the interval is zero or any of these counters is
                                // missing.
                                args.Fields["Tэп_" + chSys.ToString()].Value = args.RowTimeSpan.TotalSeconds
                                    - Convert.ToDouble(args.Fields["Tраб_Q_" + chSys.ToString()].Value)
                                    - Convert.ToDouble(args.Fields["Tф_" + chSys.ToString()].Value)
                                    - Convert.ToDouble(args.Fields["Tmin_" + chSys.ToString()].Value)
                                    - Convert.ToDouble(args.Fields["Tmax_" + chSys.ToString()].Value)
                                    - Convert.ToDouble(args.Fields["Tdt_" + chSys.ToString()].Value)
                                    ;
                            }
                        }
                    }
                    break;
        #endregion
                case 138117:
                case 138118:
                case 138119:
                case 138120:
                case 138121:
                case 138122:
                    // These tables hold one system each. The odd ids 138117, 138119 and 138121 are
                    // system 1, and the even ids are system 2.
                    switch (args.Table.ParamId)
                    {
                        case 138117:
                        case 138119:
                        case 138121:
                            chSys = 1;
                            break;
                        case 138118:
                        case 138120:
                        case 138122:
                            chSys = 2;
                            break;
                    }
                    // For table 138120, chSys is 2, so the guard reads Tраб_Q_2, Tф_2, Tmin_2,
                    // Tmax_2 and Tdt_2, which are the counter names that table defines.
                    if (args.RowTimeSpan == TimeSpan.Zero
                        || args.Fields["Tраб_Q_" + chSys.ToString()].Value == null
                        || args.Fields["Tф_" + chSys.ToString()].Value == null
                        || args.Fields["Tmin_" + chSys.ToString()].Value == null
                        || args.Fields["Tmax_" + chSys.ToString()].Value == null
                        || args.Fields["Tdt_" + chSys.ToString()].Value == null
                    )
                    {
                        args.Fields["Tэп_" + chSys.ToString()].Value = null;
                    }
                    else
                    {
                        // This is the same downtime formula as for the two-system tables, applied
                        // to one system.
                        args.Fields["Tэп_" + chSys.ToString()].Value = args.RowTimeSpan.TotalSeconds
                            - Convert.ToDouble(args.Fields["Tраб_Q_" + chSys.ToString()].Value)
                            - Convert.ToDouble(args.Fields["Tф_" + chSys.ToString()].Value)
                            - Convert.ToDouble(args.Fields["Tmin_" + chSys.ToString()].Value)
                            - Convert.ToDouble(args.Fields["Tmax_" + chSys.ToString()].Value)
                            - Convert.ToDouble(args.Fields["Tdt_" + chSys.ToString()].Value)
                            ;
                    }
                    break;
            }

            if (args.Table != null)
            {
                // This picks the derived M and t fields, which have no device layout, and skips
                // total fields. Tэп_x also has no device layout, but its unit group is neither
                // weight nor temperature, so the branches below leave it alone.
                var q = args.Fields.Where(f => f.Value.Field.DataTypeRealDevice == null && f.Value.Field.StoreNatural == null
                    && !f.Value.Field.Name.EndsWith(TotalFieldPostfix))
                    .Select(f => f.Value);
                // Every derived field looks up all four sibling kinds. A mass field reads only the
                // two M siblings, and a temperature field reads all four.
                foreach (var f in q)
                {
                    // The last three characters of the field name select the siblings. For "M1_2"
                    // this gives "1_2", which matches "Mпрям1_2", "Mобр1_2", "tпрям1_2" and
                    // "tобр1_2". The lookup depends on channel and system numbers staying
                    // single-digit.
                    string chSysPostfix = f.Field.Name.Substring(f.Field.Name.Length - 3);
                    // Each archive table has exactly one "tпрям" field and one "tобр" field per
                    // channel and system, so FirstOrDefault never has to choose between matches.
                    var ftв = args.Fields.Values.Where(c => c.Field.Name.StartsWith("tпрям"))
                        .Where(c => c.Field.Name.EndsWith(chSysPostfix)).FirstOrDefault();
                    var ftохл = args.Fields.Values.Where(c => c.Field.Name.StartsWith("tобр"))
                        .Where(c => c.Field.Name.EndsWith(chSysPostfix)).FirstOrDefault();
                    // The "_приб_" copies cannot match. "Mпрям1_приб_1" ends in "б_1", not in a
                    // postfix like "1_1", so the lookup finds "Mпрям1_1".
                    var fMпряма = args.Fields.Values.Where(c => c.Field.Name.StartsWith("Mпрям"))
                        .Where(c => c.Field.Name.EndsWith(chSysPostfix)).FirstOrDefault();
                    var fMохл = args.Fields.Values.Where(c => c.Field.Name.StartsWith("Mобр"))
                        .Where(c => c.Field.Name.EndsWith(chSysPostfix)).FirstOrDefault();

                    // The unit group in the field settings decides the formula. Fields in other
                    // groups, such as Tэп_x, keep their value.
                    if (f.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.Weight)
                    {
                        // Channel mass is Mпрям plus Mобр, and a missing side counts as absent
                        // rather than as zero. For example, 3.5 plus null gives 3.5, and null plus
                        // null gives null.
                        if (fMпряма.Value == null && fMохл.Value == null)
                        {
                            f.Value = null;
                        }
                        else if (fMпряма.Value == null)
                        {
                            f.Value = fMохл.Value;
                        }
                        else if (fMохл.Value == null)
                        {
                            f.Value = fMпряма.Value;
                        }
                        else
                        {
                            f.Value = (double)fMпряма.Value + (double)fMохл.Value;
                        }
                    }
                    else if (f.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.Temperature)
                    {
                        // As with mass, if one temperature is missing, the other is used as it is,
                        // without any weighting.
                        if (ftв.Value == null && ftохл.Value == null)
                        {
                            f.Value = null;
                        }
                        else if (ftв.Value == null)
                        {
                            f.Value = ftохл.Value;
                        }
                        else if (ftохл.Value == null)
                        {
                            f.Value = ftв.Value;
                        }
                        else
                        {
                            // The average temperature is weighted by mass. With M 2 and 1 and t 70
                            // and 40, it is (140 + 40) / 3 = 60. When the masses sum to zero, the
                            // plain mean (tв + tохл) / 2 is used instead, so there is no division
                            // by zero.
                            double Mпряма = fMпряма.Value != null ? (double)fMпряма.Value : 0;
                            // A missing mass counts as 0 in the weighting, unlike in the mass
                            // branch. With Mпрям null, Mобр 4, tв 70 and tохл 40, the result is (0
                            // * 70 + 4 * 40) / 4 = 40.
                            double Mохл = fMохл.Value != null ? (double)fMохл.Value : 0;
                            double tв = (double)ftв.Value;
                            double tохл = (double)ftохл.Value;
                            // The second test also catches masses that cancel out, such as 2 and
                            // -2, which the first test alone would let through to a zero divisor.
                            if ((Mпряма == 0 && Mохл == 0) || (Mпряма + Mохл) == 0)
                            {
                                f.Value = (tв + tохл) / 2;
                            }
                            else
                            {
                                f.Value = ((Mпряма * tв) + (Mохл * tохл)) / (Mпряма + Mохл);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Every event group whose name starts with "НС" gets the same seventeen bit definitions.
        /// Both НС_1 and НС_2 match, and groups with other names get no events here.
        /// </summary>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            if (args.EquipEventGroup.Name.StartsWith("НС"))
            {
                // Bits 0 to 2 name Gv1 to Gv3, bits 3 to 8 name t1 to P3, bits 9 and 10 name tхв
                // and Pхв, bits 11 to 13 name Gm1 to Gm3, and bits 14 to 16 name W, ta and Pa.
                args.DefineEquipEvent(0, "Gv1 Ошибка");
                args.DefineEquipEvent(1, "Gv2 Ошибка");
                args.DefineEquipEvent(2, "Gv3 Ошибка");
                args.DefineEquipEvent(3, "t1 Ошибка");
                args.DefineEquipEvent(4, "t2 Ошибка");
                args.DefineEquipEvent(5, "t3 Ошибка");
                args.DefineEquipEvent(6, "P1 Ошибка");
                args.DefineEquipEvent(7, "P2 Ошибка");
                args.DefineEquipEvent(8, "P3 Ошибка");
                args.DefineEquipEvent(9, "tхв Ошибка");
                args.DefineEquipEvent(10, "Pхв Ошибка");
                args.DefineEquipEvent(11, "Gm1 Ошибка");
                args.DefineEquipEvent(12, "Gm2 Ошибка");
                args.DefineEquipEvent(13, "Gm3 Ошибка");
                args.DefineEquipEvent(14, "W Ошибка");
                args.DefineEquipEvent(15, "ta Ошибка");
                args.DefineEquipEvent(16, "Pa Ошибка");
            }
        }

        /// <summary>
        /// Every table of this type gets the same answer, whatever its id.
        /// </summary>
        protected override TableRowTimeTypeEnum OnGetTableRowTimeType(TableInfo tableInfo)
        {
            // Each row's time marks the end of the interval it covers, so RowTimeSpan ends at that
            // time.
            return TableRowTimeTypeEnum.EndOfInterval;
        }
    }
}
