/*
 * Defines a thermal-energy metering device type that uses Modbus, covering its driver,
 * connections, register gaps, device settings, measured parameters, channels, archive tables and
 * status-word events. The constructor builds all of this through inherited Define* calls. The
 * later overrides find what it built by name, such as W12, m3, СС_ТС2 or ССточка4, so renaming in
 * one place breaks lookups in another. Device responses flow through
 * OnProcessEquipSettingResponses into EquipSettingsInfo. OnCheckEquipSettings then validates that
 * object, and GetTableFieldSettings reads it to pick archive units. OnGetVersionGroup maps a
 * version string to a group index, and the settings check uses that index.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

#endregion

namespace ObvaTo.Data
{
    public sealed class EquipTypeInfo_TSRV_022_023 : EquipTypeInfoGallezaModbus
    {
        /// <summary>
        /// Order inside the constructor matters. Each DefineMeasureParam must come before the
        /// MeasureParams lookup that feeds DefineEquipEventGroup. The hour table must also be
        /// defined before the day and month tables, which read it back through Tables.
        /// </summary>
        internal EquipTypeInfo_TSRV_022_023(EquipTypeInfoSettings settings)
            : base(settings)
        {
            // Свойства

            Capability = EquipTypeCapabilityEnum.Params |
                         EquipTypeCapabilityEnum.Archives;
            DriverFileName = "Tsrv020.dll";
            SetConnectionType(ConnectionTypeEnum.ASDV, ConnectionTypeCaseEnum.All);
            SetConnectionType(ConnectionTypeEnum.Ethernet_TFTP, ConnectionTypeCaseEnum.AsAlone);
            AllowProtocolMerge = true;
            DataBufferSize = 171;

            // Константы

            Group4Registers = new ReadOnlyDictionary<int, int[]>(
                new Dictionary<int, int[]>
                {
                    {3, new[] {49254, 49282, 49310, 49338, 49366, 49394}} // U6: CRC16, U8: NAN
                });

            // Ranges under key 3 and under key 4 are each listed in ascending order without
            // overlap, so a new range should be inserted at its sorted position.
            NotExistRegisters = new ReadOnlyDictionary<int, Range<int>[]>(
                new Dictionary<int, Range<int>[]>
                {
                    {
                        3,
                        new[]
                        {
                            new Range<int>(3, 10),
                            new Range<int>(169, 170),
                            new Range<int>(174, 175),
                            new Range<int>(179, 180),
                            new Range<int>(184, 185),
                            new Range<int>(189, 190),
                            new Range<int>(194, 195),
                            new Range<int>(205, 210),
                            new Range<int>(215, 215),
                            new Range<int>(220, 221),
                            new Range<int>(223, 0x3FFF),
                            new Range<int>(0x4001, 0x4003),
                            new Range<int>(0x4013, 0x7FFF),
                            new Range<int>(0x802A, 0xC005),
                            new Range<int>(0xC00C, 0xC011),
                            new Range<int>(0xC018, 0xC01D),
                            new Range<int>(0xC042, 0xC045),
                            new Range<int>(0xC1B8, 0xC1BB)
                        } // Внимание: первоначально брался документ "Modbus v_1_04.pdf"
                    },
                    {
                        4,
                        new[]
                        {
                            new Range<int>(1, 7),
                            new Range<int>(9, 0x3FFF),
                            new Range<int>(0x4003, 0x8001),
                            new Range<int>(0x802E, 0xBFFF),
                            new Range<int>(0xC052, 0xC061)
                        } // Внимание: первоначально брался документ "Modbus v_1_07.pdf"
                    }
                });

            // Параметры CONFIGS = Typical для {01.16}, {01.17}, {01.25}; docs = 1
            EquipSettingParam versionParam = this.DefineSettings(new EquipSettingParam(36161, EquipSettingParamPurposeEnum.All, null,
                "Version", "Версия прибора", EquipSettingParamValueTypeEnum.List));
            // The keys are the values stored as Version. The three entries line up with groups 0,
            // 1 and 2 from OnGetVersionGroup, which cover third version parts 0–6, 7, and 8–9.
            versionParam.values.Add("Galleza 76.10.00.00", "76.10.00.__ по 76.10.06.__, где __-две цифры");
            versionParam.values.Add("Galleza 76.10.07.00", "76.10.07.00");
            versionParam.values.Add("Galleza 76.10.08.00", "76.10.08.__по 76.10.09.__, где __-две цифры");
            // The response to 36062 is stored in TempData rather than as a named setting.
            this.DefineSettings(new EquipSettingParam(36062, EquipSettingParamPurposeEnum.All, null,
                "SerialNumber", "Заводской номер прибора"));
            // Id 36160 is also the index table defined below. The first row of its response
            // supplies both hidden UserActions values in OnProcessEquipSettingResponses.
            this.DefineSettings(new EquipSettingParam(36160, EquipSettingParamPurposeEnum.All, new TableKey(0),
                "", "Журнал действий оператора")).AlwaysReadFromEquip = true;

            // This setting has no parameter id and is hidden and read-only. Its value is set in
            // OnProcessEquipSettingResponses, which falls back to an empty string, and
            // OnCheckEquipSettings requires it to be non-null.
            EquipSettingParam userActionsLastTimeParam = this.DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.None, null,
                "UserActionsLastTime", "Журнал действий оператора: время последней записи", EquipSettingParamValueTypeEnum.String));
            userActionsLastTimeParam.ReadOnly = true;
            userActionsLastTimeParam.Visible = false;

            // Filled the same way as the time setting above. When no usable count is parsed,
            // OnProcessEquipSettingResponses falls back to "0".
            EquipSettingParam userActionsRowCountParam = this.DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.None, null,
                "UserActionsRowCount", "Журнал действий оператора: номер последней записи", EquipSettingParamValueTypeEnum.String));
            userActionsRowCountParam.ReadOnly = true;
            userActionsRowCountParam.Visible = false;

            // UnitCode2 selects the scale. In GetTableFieldSettings the value 1 (1:1000) switches
            // W fields to TJ (Tcal) and m fields to kt.
            EquipSettingParam mu2SP = this.DefineSettings(new EquipSettingParam(36168, EquipSettingParamPurposeEnum.Equip, null,
                "UnitCode2", "Масштаб измерений", EquipSettingParamValueTypeEnum.List));
            // List keys are the integer values stored in Units2, which is read unchanged from
            // 36168.
            mu2SP.values.Add("0", "1:1");
            mu2SP.values.Add("1", "1:1000");
            // List keys are the Units1 values. In GetTableFieldSettings the value 1 selects
            // calorie units for every W field.
            EquipSettingParam mu1SP = this.DefineSettings(new EquipSettingParam(36165, EquipSettingParamPurposeEnum.Equip, null,
                "UnitCode1", "Размерность теплоты", EquipSettingParamValueTypeEnum.List));
            mu1SP.values.Add("0", "ГДж (ТДж)");
            mu1SP.values.Add("1", "Гкал (Ткал)");
            // List keys are the Units3 values after OnProcessEquipSettingResponses has adjusted
            // the raw reading from 36166.
            EquipSettingParam mu3SP = this.DefineSettings(new EquipSettingParam(36166, EquipSettingParamPurposeEnum.Equip, null,
                "UnitCode3", "Размерность тепловой мощности", EquipSettingParamValueTypeEnum.List));
            mu3SP.values.Add("0", "МВт (ГВт)");
            mu3SP.values.Add("1", "ГДж/ч (ТДж/ч)");
            mu3SP.values.Add("2", "Гкал/ч (Ткал/ч)");
            // List keys are the Units4 values, read unchanged from 36167.
            EquipSettingParam mu4SP = this.DefineSettings(new EquipSettingParam(36167, EquipSettingParamPurposeEnum.Equip, null,
                "UnitCode4", "Размерность объемного расхода", EquipSettingParamValueTypeEnum.List));
            mu4SP.values.Add("0", "л/мин");
            mu4SP.values.Add("1", "м3/ч");

            // Теплосистемы для всех каналов:
            this.SchemeSystemType = SchemeSystemTypeEnum.SO | SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS |
                                    SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.SV | SchemeSystemTypeEnum.STV;

            // Параметры

            //       Группы параметров:
            this.DefineMeasureParam(new MeasureParam("Time", 36032,
                CommonParamEnum.DateTime));

            // Each array below holds one parameter id per thermal system or channel and is indexed
            // with n - 1 inside the loops.
            var statusWordTsParams = new[]
            {
                // Слово состояния ТС
                36178, 36179, 36180
            };

            var caloriesParams = new[]
            {
                // измеренная в теплосистеме гомерная тепловая энергия
                36078, 36081, 36084
            };

            var calories1Params = new[]
            {
                // рассчитанная в теплосистеме тепловая энергия по первой формуле
                36079, 36082, 36085
            };

            var calories2Params = new[]
            {
                // рассчитанная в теплосистеме тепловая энергия по второй формуле
                36080, 36083, 36086
            };

            // Mass ids fill indexes 0–5 and volume ids fill 6–11. Channel n therefore reads mass
            // at n - 1 and volume at n + 5; for n = 3 that is 36118 and 39002.
            int[] weightParams =
            {
                // масса по каждому каналу измерения
                36098, 36108, 36118, 36128, 36138, 36148,
                // объем
                39000, 39001, 39002, 39003, 39004, 39005
            };

            // Same split as the mass array: temperature sits at n - 1 and pressure at n + 5, so
            // channel 1 uses 36012 and 36013.
            int[] temperatureParams =
            {
                // температура для всех каналов
                36012, 36015, 36018, 36021, 36024, 36027,
                // давление для всех каналов
                36013, 36016, 36019, 36022, 36025, 36028
            };

            // The status word sits at n - 1 and mass flow at n + 5, so channel 6 uses 36057 and
            // 36029.
            int[] statusWordChannelParams =
            {
                // Слово состояния канала
                36037, 36041, 36045, 36049, 36053, 36057,
                // Массовый расход
                36014, 36017, 36020, 36023, 36026, 36029
            };

            int[] volumeExpenseParams =
            {
                // Объемный расход точек учета
                35737, 35740, 35743, 35746, 35749, 35752
            };

            int[] statusWordPointParams =
            {
                // Слово состояния точек учета
                35890, 35895, 35900, 35905, 35910, 35915
            };

            // In each W name, the first digit gives the energy kind (1 measured, 2 and 3 from the
            // two formulas) and the second gives the system. For example, W23 is the first-formula
            // energy of system 3.
            for (int n = 1; n <= 3; n++)
            {
                var channelTS = new MeasureSystem(n, string.Format("ТС{0}", n));
                this.DefineMeasureSystem(channelTS);
                // The timers carry no parameter id. OnDefineTable turns them into running-total
                // archive fields in seconds.
                this.DefineMeasureParam(new MeasureParam(channelTS, "Tраб" + n, CommonParamGroupEnum.TimeWork));
                this.DefineMeasureParam(new MeasureParam(channelTS, "Tотк" + n, CommonParamGroupEnum.TimeIdle));
                this.DefineMeasureParam(new MeasureParam(channelTS, "W1" + n, caloriesParams[n - 1],
                    CommonParamGroupEnum.ThermalEnergyConsumed, CommonParamEnum.ThermalEnergy));
                this.DefineMeasureParam(new MeasureParam(channelTS, "W2" + n, calories1Params[n - 1],
                    CommonParamGroupEnum.ThermalEnergyConsumed, CommonParamEnum.ThermalEnergy));
                this.DefineMeasureParam(new MeasureParam(channelTS, "W3" + n, calories2Params[n - 1],
                    CommonParamGroupEnum.ThermalEnergyConsumed, CommonParamEnum.ThermalEnergy));
                this.DefineMeasureParam(new MeasureParam(channelTS, "СС_ТС" + n, statusWordTsParams[n - 1], true,
                    StatusWordFormatEnum.BitStringLowAtRight, CommonParamEnum.StatusWord));
                // The group name must keep the СС_ТС prefix, because OnGetEquipEvents tests for it
                // before the shorter СС prefix.
                DefineEquipEventGroup(MeasureParams["СС_ТС" + n], new EquipEventGroup("СС_ТС" + n, BitNumberStyleEnum.BitNumber));
            }

            // Group numbers 1 and 2 are what OnGetEquipEvents searches for when it resolves the
            // channel behind a status-word event.
            MeasureChannelGroup groupChannel =
                new MeasureChannelGroup(1, "Каналы", MeasureChannelGroupFlagsEnum.AllowDifferentChannels);
            this.DefineMeasureChannelGroup(groupChannel);
            MeasureChannelGroup groupPoint =
                new MeasureChannelGroup(2, "Точки", MeasureChannelGroupFlagsEnum.AllowDifferentChannels);
            this.DefineMeasureChannelGroup(groupPoint);

            MeasureChannel channel;

            //       Канал 0:
            channel = new MeasureChannel(groupChannel, 0, $"Канал {0}",
                SchemeChannelTypeEnum.Refill, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV);
            // Channel 0 has number 0 in the channel group and allows fewer scheme types than
            // channels 1–6. Its status word СС0 maps back to this channel in OnGetEquipEvents.
            this.DefineMeasureChannel(channel);
            this.DefineMeasureParam(new MeasureParam(channel, "t0", 36010, CommonParamEnum.TemperatureColdWater, CommonParamEnum.Temperature));
            this.DefineMeasureParam(new MeasureParam(channel, "P0", 36011, CommonParamEnum.PressureColdWater, CommonParamEnum.Pressure));
            this.DefineMeasureParam(new MeasureParam(channel, "tхв.удал", 36089, CommonParamEnum.SetDataTemperatureColdWater));
            this.DefineMeasureParam(new MeasureParam(channel, "Pхв.удал", 36093, CommonParamEnum.SetDataPressureColdWater));
            // m0 has no parameter id; its archived value comes from the m0 field defined in
            // OnDefineTable.
            this.DefineMeasureParam(new MeasureParam(channel, "m0", CommonParamEnum.WeightColdWater, CommonParamEnum.Weight));
            this.DefineMeasureParam(new MeasureParam(channel, "СС0", 36033, true,
                StatusWordFormatEnum.BitStringLowAtRight, CommonParamEnum.StatusWordChannel));
            // СС0 reaches the last, bare СС branch of OnGetEquipEvents, which parses channel
            // number 0 from the name.
            DefineEquipEventGroup(MeasureParams["СС0"], new EquipEventGroup("СС0", BitNumberStyleEnum.BitNumber));


            //       Каналы 1-6:
            for (int n = 1; n <= 6; n++)
            {
                channel = new MeasureChannel(groupChannel, n, $"Канал {n}",
                    SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.SO_out_rev,
                    SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.Refill,
                    SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV);
                this.DefineMeasureChannel(channel);
                this.DefineMeasureParam(new MeasureParam(channel, "m" + n, weightParams[n - 1],
                    CommonParamEnum.Weight));
                this.DefineMeasureParam(new MeasureParam(channel, "V" + n, weightParams[n + 5],
                    CommonParamEnum.Volume));
                this.DefineMeasureParam(new MeasureParam(channel, "t" + n, temperatureParams[n - 1],
                    CommonParamEnum.Temperature));
                this.DefineMeasureParam(new MeasureParam(channel, "P" + n, temperatureParams[n + 5],
                    CommonParamEnum.Pressure));
                this.DefineMeasureParam(new MeasureParam(channel, "СС" + n, statusWordChannelParams[n - 1], true,
                    StatusWordFormatEnum.BitStringLowAtRight, CommonParamEnum.StatusWordChannel));
                DefineEquipEventGroup(MeasureParams["СС" + n], new EquipEventGroup("СС" + n, BitNumberStyleEnum.BitNumber));
                this.DefineMeasureParam(new MeasureParam(channel, "Q" + n, statusWordChannelParams[n + 5],
                    CommonParamEnum.ExpenseWeight));
            }

            //       Точки учета 1-6:
            for (int n = 1; n <= 6; n++)
            {
                // Point n shares its number with channel n but belongs to group 2, which keeps the
                // two apart when OnGetEquipEvents looks them up.
                channel = new MeasureChannel(groupPoint, n, $"Точка {n}",
                    SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.SO_out_rev,
                    SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.Refill,
                    SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV);
                this.DefineMeasureChannel(channel);
                this.DefineMeasureParam(new MeasureParam(channel, "F" + n, volumeExpenseParams[n - 1],
                    CommonParamEnum.ExpenseVolume));
                this.DefineMeasureParam(new MeasureParam(channel, "ССточка" + n, statusWordPointParams[n - 1],
                    false, StatusWordFormatEnum.BitStringLowAtRight, CommonParamEnum.StatusWordChannel));
                // OnGetEquipEvents strips this seven-character prefix to recover n.
                DefineEquipEventGroup(MeasureParams["ССточка" + n], new EquipEventGroup("ССточка" + n, BitNumberStyleEnum.BitNumber));
            }

            // Таблицы

            this.DefineTable(new TableInfo(36157, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1440));
            // The day and month tables take the hour table as a second argument, looked up by id
            // 36157, so the hour table must already exist.
            this.DefineTable(new TableInfo(36158, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 366),
                Tables[36157]);
            this.DefineTable(new TableInfo(36159, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 48),
                Tables[36157]);
            // This index-keyed table shares its id with the operator-action setting. OnDefineTable
            // returns early for it and adds no fields.
            this.DefineTable(new TableInfo(36160, TableKeyTypeEnum.Index, 2000, 0));

            AlgorithmCalcLengthArchiveRow = 0;

            // Информация для алгоритма чтения/записи настроек

            VersionAlgorithm = EquipTypeCategoryEnum.Modbus;
            VersionPositions =         new[] {  255,   0};
            SerialNumberAlgorithm = EquipTypeCategoryEnum.Modbus;
            SerialNumberPositions = new[] {  255,   1};
        }

        /// <summary>
        /// Returns a group only when the major and minor parts are 76 and 10. A third part below 7
        /// gives 0, exactly 7 gives 1, and 8 or 9 gives 2. Any other parts, or a null from
        /// GetVersionParts, give -1. For example, parts 76, 10, 9 give 2 and parts 76, 11, 0 give
        /// -1.
        /// </summary>
        protected override int OnGetVersionGroup(string version)
        {
            List<int> versionParts;
            if ((versionParts = GetVersionParts(version, 2, 3)) != null)
            {
                if (versionParts[0] == 76 && versionParts[1] == 10 && versionParts[2] < 7)
                    return 0;
                if (versionParts[0] == 76 && versionParts[1] == 10 && versionParts[2] == 7)
                    return 1;
                if (versionParts[0] == 76 && versionParts[1] == 10 && versionParts[2] == 8)
                    return 2;
                if (versionParts[0] == 76 && versionParts[1] == 10 && versionParts[2] == 9)
                    return 2;
                return -1;
            }
            return -1;
        }

        /// <summary>
        /// Starts from Ok and ORs in NoVersion and NoSettings independently, so a single result can
        /// carry both flags.
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings,
            EquipSettingsCheckReasonEnum checkReason)
        {
            EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;
            if (OnGetVersionGroup(equipSettings.Version) == -1)
                result |= EquipSettingsCheckResultEnum.NoVersion;
            // Any unit code below zero is treated as unread settings.
            if (equipSettings.Units1 < 0 ||
                equipSettings.Units2 < 0 ||
                equipSettings.Units3 < 0 ||
                equipSettings.Units4 < 0)
            {
                result |= EquipSettingsCheckResultEnum.NoSettings;
            }
            // Settings that have passed through OnProcessEquipSettingResponses already hold
            // defaults for both keys, so they clear this condition.
            if (equipSettings["UserActionsRowCount"] == null ||
                equipSettings["UserActionsLastTime"] == null)
            {
                result |= EquipSettingsCheckResultEnum.NoSettings;
            }
            return result;
        }

        /// <summary>
        /// Copies each device response into EquipSettingsInfo by parameter id. Ids without a case,
        /// and 36162–36164, leave nothing behind.
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<Transport.RequestDef> responses)
        {
            // The list is pre-scanned for 36165 so the adjustment flag is known before the loop,
            // whatever order the responses arrive in. Without a 36165 response the flag stays null
            // and Units3 is stored unreduced.
            bool? SP_DG = null;
            Transport.RequestDef resp = responses.FirstOrDefault(c => c.ParamId == 36165);
            if (resp != null)
            {
                ResponseData responseData = ResponseData.Parse(resp);
                // int.Parse throws on text that is not an integer; a value above 1 sets the flag.
                SP_DG = int.Parse(responseData.Values[0]) > 1;
            }
            foreach (Transport.RequestDef resp1 in responses)
            {
                ResponseData responseData = ResponseData.Parse(resp1);
                switch (resp1.ParamId)
                {
                    case 36161:
                        esProcessInfo.EquipSettingsInfo["Version"] = responseData.Values[0];
                        break;
                    case 36062:
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = responseData.Values[0];
                        break;
                    case 36160:
                        // Only the first row is read. Cell 2 supplies the row count and cell 3 the
                        // last time, and a row of two or fewer cells leaves both unset until the
                        // defaults below apply.
                        if (responseData.Rows[0].Length > 2)
                        {
                            // The first run of digits is taken, so a cell such as "N 125" yields
                            // 125. A run too large for int fails TryParse and leaves the count
                            // unset.
                            Match match = Regex.Match(responseData.Rows[0][2], @"\d+");
                            if (match.Success)
                            {
                                int userActionsRowCount;
                                if (int.TryParse(match.Captures[0].Value, out userActionsRowCount))
                                    esProcessInfo.EquipSettingsInfo["UserActionsRowCount"] = userActionsRowCount.ToString();
                            }
                            // The first three characters of the time cell are dropped and trailing
                            // spaces are trimmed. A missing time cell, or one of three characters or
                            // fewer, leaves the value unset.
                            if ((responseData.Rows[0].Length > 3) && (responseData.Rows[0][3].Length > 3))
                                esProcessInfo.EquipSettingsInfo["UserActionsLastTime"] = responseData.Rows[0][3].Substring(3).TrimEnd();
                        }
                        break;
                    case 36168:
                        esProcessInfo.EquipSettingsInfo.Units2 = int.Parse(responseData.Values[0]);
                        break;
                    case 36165:
                        // The flag comes from this same response. Units1 is therefore the raw
                        // value when that value is 1 or less, and raw minus 5 above that; for
                        // example, 6 gives 1.
                        esProcessInfo.EquipSettingsInfo.Units1 = SP_DG == true ? int.Parse(responseData.Values[0]) - 5 : int.Parse(responseData.Values[0]);
                        break;
                    case 36166:
                        // The value is reduced by 2 only when the raw 36165 value exceeded 1 (raw
                        // 4 then gives 2); otherwise it is kept as read.
                        esProcessInfo.EquipSettingsInfo.Units3 = SP_DG == true ? int.Parse(responseData.Values[0]) - 2 : int.Parse(responseData.Values[0]);
                        break;
                    case 36167:
                        esProcessInfo.EquipSettingsInfo.Units4 = int.Parse(responseData.Values[0]);
                        break;
                    // These three ids are accepted and ignored.
                    case 36162:
                        break;
                    case 36163:
                        break;
                    case 36164:
                        break;
                }
            }
            // The defaults make both hidden settings non-null, so OnCheckEquipSettings does not
            // raise NoSettings for them.
            if (esProcessInfo.EquipSettingsInfo["UserActionsRowCount"] == null)
                esProcessInfo.EquipSettingsInfo["UserActionsRowCount"] = "0";
            if (esProcessInfo.EquipSettingsInfo["UserActionsLastTime"] == null)
                esProcessInfo.EquipSettingsInfo["UserActionsLastTime"] = "";
        }

        /// <summary>
        /// Adds archive fields only for the hour, day and month tables, 36157 to 36159. Any other
        /// table, including the 36160 index table, returns with args untouched.
        /// </summary>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {

            int paramId = args.Table.ParamId;
            if (paramId < 36157 || paramId > 36159)
                return;

            // Технологические
            args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

            // Таймеры ТС
            for (int n = 1; n <= 3; n++)
            {
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tраб" + n], "Tраб" + n,
                MeasureUnitTypeEnum.Second, TableFieldDataType.Double));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tотк" + n], "Tотк" + n,
                    MeasureUnitTypeEnum.Second, TableFieldDataType.Double));
                // The inner index supplies the energy-kind digit and the outer one the system. So
                // n = 2 and ts = 1 build W12, matching the constructor's names. Each W field is
                // paired with a TНС total of the same digits, which has no measure parameter.
                for (int ts = 1; ts <= 3; ts++)
                {
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["W" + ts + n], "W" + ts + n,
                        MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double),
                        ZeroValue_1_000_000);
                    args.DefineMakeTotal(new TableFieldInfo("TНС" + ts + n,
                        MeasureUnitTypeEnum.Second, TableFieldDataType.Double));
                }
            }


            // Холодная вода
            args.DefineMakeDelta(new TableFieldInfo(MeasureParams["m0"], "m0",
                MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.Double), ZeroValue_1_000_000);
            // Raw readings are divided by 100, so 6543 becomes 65.43 °C.
            args.Fields.Add(new TableFieldInfo(MeasureParams["t0"], "t0",
                MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Double));
            // Pressure uses the same divide-by-100 conversion, so 150 becomes 1.50 MPa.
            args.Fields.Add(new TableFieldInfo(MeasureParams["P0"], "P0",
                MeasureUnitTypeEnum.MegaPascal, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Double));
            // Status words become event pairs, and OnGetEquipEvents names the bits of each group.
            args.DefineEventPair(new TableFieldInfo(MeasureParams["СС0"], "СС0", TableFieldDataType.UInt32));


            // Каналы
            for (int n = 1; n <= 6; n++)
            {
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["m" + n], "m" + n,
                    MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.Double), ZeroValue_1_000_000);
                args.Fields.Add(new TableFieldInfo(MeasureParams["t" + n], "t" + n,
                    MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Double));
                args.Fields.Add(new TableFieldInfo(MeasureParams["P" + n], "P" + n,
                    MeasureUnitTypeEnum.MegaPascal, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Double));
                args.DefineEventPair(new TableFieldInfo(MeasureParams["СС" + n], "СС" + n, TableFieldDataType.UInt32));
            }

            // Теплосистемы
            for (int n = 1; n <= 3; n++)
            {
                args.DefineEventPair(new TableFieldInfo(MeasureParams["СС_ТС" + n], "СС_ТС" + n, TableFieldDataType.UInt32));
            }


            // Wсум
            args.DefineMakeDelta( new TableFieldInfo("Wсум",
                MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double), ZeroValue_1_000_000);

            // V
            for (int n = 1; n <= 6; n++)
            {
                // Volume fields are in litres and get no scale override, since
                // GetTableFieldSettings returns null for names starting with V.
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V" + n], "V" + n,
                    MeasureUnitTypeEnum.Liter, TableFieldDataType.Double), ZeroValue_1_000_000_000);
            }
        }

        /// <summary>
        /// Scale by name prefix: every field starting with "W" (including Wсум) gets GJ or TJ, or Gcal
        /// or Tcal when the heat unit (UnitCode1) is 1, and every field starting with "m" gets t or kt.
        /// A null return leaves the field's own unit in effect.
        /// </summary>
        public override TableFieldSettings GetTableFieldSettings(TableFieldInfo tableField, EquipSettingsInfo equipSettings)
        {
            // This test runs before the m test and matches on the leading character only. Wсум and
            // W11 alike get energy units, while TНС and Tраб fall through to null.
            if (tableField.Name.StartsWith("W"))
            {
                // Units2 == 1 picks the tera unit. For example, Units1 = 1 with Units2 = 0 gives
                // Gcal, and Units1 = 0 with Units2 = 1 gives TJ.
                if (equipSettings.Units1 == 1)
                    return new TableFieldSettings(equipSettings.Units2 == 1 ? MeasureUnitTypeEnum.TeraCalorie : MeasureUnitTypeEnum.GigaCalorie);
                return equipSettings.Units2 == 1
                    ? new TableFieldSettings(MeasureUnitTypeEnum.TeraJoule)
                    : new TableFieldSettings(MeasureUnitTypeEnum.GigaJoule);
            }
            if (tableField.Name.StartsWith("m"))
            {
                // Covers m0 to m6: Units2 = 1 gives kt and any other value gives t.
                return equipSettings.Units2 == 1
                    ? new TableFieldSettings(MeasureUnitTypeEnum.KiloTon)
                    : new TableFieldSettings(MeasureUnitTypeEnum.Ton);
            }

            return null;
        }


        /// <summary>
        /// Names each bit of a status-word event group. The prefix tests run from longest to
        /// shortest because СС_ТС and ССточка also start with СС. If either reached the last
        /// branch, int.Parse would throw on what remains after the first two characters.
        /// </summary>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            EquipEvent eEvent;
            if (args.EquipEventGroup.Name.StartsWith("СС_ТС"))
            {
                eEvent = args.DefineEquipEvent(0, "Отказ первого преобразователя расхода для W1");
                eEvent = args.DefineEquipEvent(1, "Отказ второго преобразователя расхода для W1");
                eEvent = args.DefineEquipEvent(2, "Отказ первого преобразователя расхода для W2");
                eEvent = args.DefineEquipEvent(3, "Отказ второго преобразователя расхода для W2");
                eEvent = args.DefineEquipEvent(4, "Отказ преобразователя температуры для первой энтальпии в формуле W1");
                eEvent = args.DefineEquipEvent(5, "Отказ преобразователя температуры для второй энтальпии в формуле W1");
                eEvent = args.DefineEquipEvent(6, "Отказ преобразователя температуры для первой энтальпии в формуле W2");
                eEvent = args.DefineEquipEvent(7, "Отказ преобразователя температуры для второй энтальпии в формуле W2");
                eEvent = args.DefineEquipEvent(8, "Отказ преобразователя давления для первой энтальпии в формуле W1");
                eEvent = args.DefineEquipEvent(9, "Отказ преобразователя давления для второй энтальпии в формуле W1");
                eEvent = args.DefineEquipEvent(10, "Отказ преобразователя давления для первой энтальпии в формуле W2");
                eEvent = args.DefineEquipEvent(11, "Отказ преобразователя давления для второй энтальпии в формуле W2");
                eEvent = args.DefineEquipEvent(12, "Нештатная ситуация 1");
                eEvent = args.DefineEquipEvent(13, "Нештатная ситуация 2");
                eEvent = args.DefineEquipEvent(14, "Нештатная ситуация 3");
                eEvent = args.DefineEquipEvent(15, "Отказ EEPROM");
                // eEvent holds the last defined event here, so only bit 15 gets a meaning and the
                // other system bits stay unclassified.
                eEvent.DefineMeaning(CommonEventTypeEnum.Failure_Equip);
                eEvent = args.DefineEquipEvent(16, "Простой теплосистемы");
                eEvent = args.DefineEquipEvent(17, "Нештатная ситуация 0");
                eEvent = args.DefineEquipEvent(18, "Прямой поток");
                eEvent = args.DefineEquipEvent(19, "Обратный поток");
                return;
            }
            if (args.EquipEventGroup.Name.StartsWith("ССточка"))
            {

                // Removing the seven-character prefix leaves the point number, so ССточка4 gives
                // 4, which is then looked up in group 2.
                int equipChannelNumber = int.Parse(args.EquipEventGroup.Name.Remove(0, 7));
                MeasureChannel channel;
                channel = MeasureChannelGroups.First(it => it.Number == 2).Channels.First(it => it.Number == equipChannelNumber);

                // Only bits 1, 3 and 5 of a point status word are named, each tied to a sensor
                // failure on that point.
                eEvent = args.DefineEquipEvent(1, "Отказ преобразователя давления");
                if (channel != null)
                    eEvent.DefineMeaning(CommonEventTypeEnum.Failure_PressureSensor, channel);
                eEvent = args.DefineEquipEvent(3, "Отказ преобразователя температуры");
                if (channel != null)
                    eEvent.DefineMeaning(CommonEventTypeEnum.Failure_TemperatureSensor, channel);
                eEvent = args.DefineEquipEvent(5, "Отказ преобразователя расхода");
                if (channel != null)
                    eEvent.DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, channel);

                return;
            }

            if (args.EquipEventGroup.Name.StartsWith("СС"))
            {
                // Removing СС leaves the channel number 0–6; for example, СС0 gives channel 0 in
                // group 1.
                int equipChannelNumber = int.Parse(args.EquipEventGroup.Name.Remove(0, 2));
                MeasureChannel channel;
                channel = MeasureChannelGroups.First(it => it.Number == 1).Channels.First(it => it.Number == equipChannelNumber);

                eEvent = args.DefineEquipEvent(0, "Отказ преобразователя расхода");
                eEvent.DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, channel);
                eEvent = args.DefineEquipEvent(1, "Отказ преобразователя температуры");
                eEvent.DefineMeaning(CommonEventTypeEnum.Failure_TemperatureSensor, channel);
                eEvent = args.DefineEquipEvent(2, "Отказ преобразователя давления");
                eEvent.DefineMeaning(CommonEventTypeEnum.Failure_PressureSensor, channel);
                eEvent = args.DefineEquipEvent(3, "Отсутствие измерения минимума опорного напряжения");
                eEvent.DefineMeaning(CommonEventTypeEnum.Failure_Channel, channel);
                eEvent = args.DefineEquipEvent(4, "Отсутствие измерения максимума опорного напряжения");
                eEvent.DefineMeaning(CommonEventTypeEnum.Failure_Channel, channel);
                eEvent = args.DefineEquipEvent(5, "Недопустимое значение энтальпии");
                eEvent.DefineMeaning(CommonEventTypeEnum.Failure_Channel, channel);
                eEvent = args.DefineEquipEvent(6, "Недопустимое значение плотности");
                eEvent.DefineMeaning(CommonEventTypeEnum.Failure_Channel, channel);
                // Bit 7 is classified as a system failure and is not bound to the channel.
                eEvent = args.DefineEquipEvent(7, "Отказ теплосистемы, в которую входит данный канал");
                eEvent.DefineMeaning(CommonEventTypeEnum.Failure_System);
            }
        }
    }
}
