/*
 * Describes one metering device type: the channels it can be reached through, the settings read
 * from it, its measured values, its archive tables with their byte layouts, and the status bits
 * that become events. The constructor builds the whole model: settings, one global parameter set,
 * four contours with four channels each, and five time-keyed tables. The base class then calls the
 * overrides. They validate the settings read from the device, store raw setting responses by
 * parameter id, lay out the fields of every table row, and expand each status-word group into
 * per-bit events. Parameters are registered under string names built from the contour and channel
 * numbers, and the overrides find them again only through those names, so a name must stay
 * identical in every place it is built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace ObvaTo.Data
{
    /// <summary>
    /// Тип оборудования "ЭСКО-Терра-М (МАИ)".
    /// </summary>
    public sealed class EquipTypeInfo_Esco_Terra_M : EquipTypeInfo
    {
        /// <summary>
        /// Registers everything in a fixed order. Each status-word parameter must be defined before
        /// the MeasureParams indexer looks it up by name to attach its event group, and every name
        /// built here must match the names built later in OnDefineTable and parsed in
        /// OnGetEquipEvents.
        /// </summary>
        internal EquipTypeInfo_Esco_Terra_M(EquipTypeInfoSettings settings)
            : base(settings, EquipTypeCategoryEnum.Esco_Terra_M)
        {
            // The device type reports both current parameters and archives.
            this.Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;
            this.DefaultBusAddress = 1;

            // Every connection group is enabled with ConnectionTypeCaseEnum.All, so each listed
            // transport is offered for this device in all cases.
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

            // Version is the only setting given an explicit String value type. OnGetVersionGroup
            // and OnCheckEquipSettings both rely on its text.
            this.DefineSettings(new EquipSettingParam(277000, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.String));
            this.DefineSettings(new EquipSettingParam(277002, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));
            this.DefineSettings(new EquipSettingParam(277963, EquipSettingParamPurposeEnum.All, null, "ReportingDay", "День отчёта"));
            // The four checksum settings are marked ReadOnly. OnCheckEquipSettings flags
            // NoSettings when any of them is null.
            this.DefineSettings(new EquipSettingParam(277036, EquipSettingParamPurposeEnum.All, null, "CrcSoftware", "Контрольная сумма метрологии, CRC32")).ReadOnly = true;
            this.DefineSettings(new EquipSettingParam(277037, EquipSettingParamPurposeEnum.All, null, "CrcSoftware2", "Контрольная сумма диспетчера, CRC32")).ReadOnly = true;
            this.DefineSettings(new EquipSettingParam(277038, EquipSettingParamPurposeEnum.All, null, "CrcSoftware3", "Контрольная сумма хоста, CRC32")).ReadOnly = true;
            this.DefineSettings(new EquipSettingParam(278174, EquipSettingParamPurposeEnum.All, null, "CrcSettings", "Контрольная сумма проекта, CRC16")).ReadOnly = true;

            // The scheme system flags listed here (SO, GVS, HVS, Refill, SV, STV) are the system
            // types this device may be attached to.
            this.SchemeSystemType = SchemeSystemTypeEnum.SO | SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS |
                                    SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.SV | SchemeSystemTypeEnum.STV;

            // Device-wide measure parameters. ContractDay and the checksum parameters reuse the
            // same ids as the settings above, so one device value serves both as a setting and as
            // a measured parameter.
            this.DefineMeasureParam(new MeasureParam("Time", 277001, CommonParamEnum.DateTime));
            this.DefineMeasureParam(new MeasureParam("ContractDay", 277963, CommonParamEnum.ContractDay));
            this.DefineMeasureParam(new MeasureParam("КСПО", 277036, CommonParamEnum.CrcSoftware));
            this.DefineMeasureParam(new MeasureParam("КСПО2", 277037, CommonParamEnum.CrcSoftware));
            this.DefineMeasureParam(new MeasureParam("КСПО3", 277038, CommonParamEnum.CrcSoftware));
            this.DefineMeasureParam(new MeasureParam("КС", 278174, CommonParamEnum.CrcSettings));
            // tamb, Twork and Tep are looked up by these exact names when the archive row layout
            // is built in OnDefineTable.
            this.DefineMeasureParam(new MeasureParam("tamb", 277964, CommonParamEnum.TemperatureOutside));
            this.DefineMeasureParam(new MeasureParam("Twork", 277965, CommonParamEnum.TimeWork));
            this.DefineMeasureParam(new MeasureParam("Tep", 277966, CommonParamEnum.TimeExternalPowerLack));

            // Device-level status word stored in binary format. Its event group name must stay
            // "Ошибки", because OnGetEquipEvents matches that exact string to choose the bits it
            // defines.
            this.DefineMeasureParam(new MeasureParam("Ошибки", 277967, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            this.DefineEquipEventGroup(this.MeasureParams["Ошибки"], new EquipEventGroup("Ошибки", BitNumberStyleEnum.BitNumber));


            // Each one-dimensional array holds one id per contour, indexed by contour number minus
            // one. The loop below, not the array name, decides the parameter each array feeds:
            // errors1_id supplies the Qi ids, speed1_id the Qiz ids, and so on down to
            // time_lV_outEntralpogenic_Proc_1_id for the contour status word.
            int[] errors1_id = new[] { 277968, 278018, 278068, 278118 };
            int[] speed1_id = new[] { 277969, 278019, 278069, 278119 };
            int[] energy_spent_1_id = new[] { 277971, 278021, 278071, 278121 };
            int[] energy_work_1_id = new[] { 277972, 278022, 278072, 278122 };
            int[] res_energy_1_id = new[] { 277973, 278023, 278073, 278123 };
            int[] time_WorkInv_1_id = new[] { 277974, 278024, 278074, 278124 };
            int[] time_TinvOutMore_1_id = new[] { 277975, 278025, 278075, 278125 };
            int[] time_lV_1_id = new[] { 277976, 278026, 278076, 278126 };
            int[] time_lV_entracogenicProcess_1_id = new[] { 277977, 278027, 278077, 278127 };
            int[] time_lV_EnergyLack_1_id = new[] { 277978, 278028, 278078, 278128 };
            int[] time_lV_outEntralpogenic_Proc_1_id = new[] { 277979, 278029, 278079, 278129 };
            // Each two-dimensional array is indexed as [contour − 1, channel − 1]. For example,
            // temperature_1_id[2, 1] = 278091 becomes the id of t_Контур3_Тр2.
            int[,] temperature_1_id = new int[,]
            {
                {277982, 277991, 278000, 278009},
                {278032, 278041, 278050, 278059},
                {278082, 278091, 278100, 278109},
                {278132, 278141, 278150, 278159}
            };
            int[,] account_weight_1_id = new int[,]
            {
                {277984, 277993, 278002, 278011},
                {278034, 278043, 278052, 278061},
                {278084, 278093, 278102, 278111},
                {278134, 278143, 278152, 278161}
            };
            int[,] account_Volume_1_id = new int[,]
            {
                {277985, 277994, 278003, 278012},
                {278035, 278044, 278053, 278062},
                {278085, 278094, 278103, 278112},
                {278135, 278144, 278153, 278162}
            };
            int[,] pressure_1_id = new int[,]
            {
                {277986, 277995, 278004, 278013},
                {278036, 278045, 278054, 278063},
                {278086, 278095, 278104, 278113},
                {278136, 278145, 278154, 278163}
            };
            int[,] quantity_1_id = new int[,]
            {
                {277987, 277996, 278005, 278014},
                {278037, 278046, 278055, 278064},
                {278087, 278096, 278105, 278114},
                {278137, 278146, 278155, 278164}
            };
            int[,] mass_1_id = new int[,]
            {
                {277988, 277997, 278006, 278015},
                {278038, 278047, 278056, 278065},
                {278088, 278097, 278106, 278115},
                {278138, 278147, 278156, 278165}
            };
            int[,] volume_1_id = new int[,]
            {
                {277989, 277998, 278007, 278016},
                {278039, 278048, 278057, 278066},
                {278089, 278098, 278107, 278116},
                {278139, 278148, 278157, 278166}
            };
            int[,] errors_1_id = new int[,]
            {
                {277990, 277999, 278008, 278017},
                {278040, 278049, 278058, 278067},
                {278090, 278099, 278108, 278117},
                {278140, 278149, 278158, 278167}
            };

            // One channel group holds all sixteen channels. Channel numbers restart at 1 in every
            // contour, so a channel is identified only by its system number together with its
            // channel number, which is how OnGetEquipEvents finds it.
            var channelGroup = new MeasureChannelGroup();
            this.DefineMeasureChannelGroup(channelGroup);

            // Contours are numbered 1 to 4. The system number i is what OnGetEquipEvents compares
            // with the digit it parses from a group name.
            for (var i = 1; i <= 4; i++)
            {
                var sys = new MeasureSystem(i, $"Контур {i}");
                DefineMeasureSystem(sys);

                // Contour-level parameters are named with the suffix "_Контур{i}", for example
                // "Qi_Контур2". OnDefineTable rebuilds these names by plain concatenation, so both
                // spellings must produce the same string.
                this.DefineMeasureParam(new MeasureParam(sys, $"Qi_Контур{i}", errors1_id[i - 1], CommonParamGroupEnum.ThermalEnergyConsumed));
                this.DefineMeasureParam(new MeasureParam(sys, $"Qiz_Контур{i}", speed1_id[i - 1], CommonParamGroupEnum.ThermalEnergyAtWork));
                this.DefineMeasureParam(new MeasureParam(sys, $"Tn_Контур{i}", energy_spent_1_id[i - 1], CommonParamGroupEnum.TimeWork));
                this.DefineMeasureParam(new MeasureParam(sys, $"TGmin_Контур{i}", energy_work_1_id[i - 1], CommonParamGroupEnum.TimeGLessGmin));
                this.DefineMeasureParam(new MeasureParam(sys, $"TGmax_Контур{i}", res_energy_1_id[i - 1], CommonParamGroupEnum.TimeGMoreGmax));
                this.DefineMeasureParam(new MeasureParam(sys, $"Tdt_Контур{i}", time_WorkInv_1_id[i - 1], CommonParamGroupEnum.TimeDeltaTMoreDifferenceTemperatures));
                // Ttech and Ttube both fall into the TimeIdle group. They differ only by id and
                // name.
                this.DefineMeasureParam(new MeasureParam(sys, $"Ttech_Контур{i}", time_TinvOutMore_1_id[i - 1], CommonParamGroupEnum.TimeIdle));
                this.DefineMeasureParam(new MeasureParam(sys, $"Ttube_Контур{i}", time_lV_1_id[i - 1], CommonParamGroupEnum.TimeIdle));
                this.DefineMeasureParam(new MeasureParam(sys, $"Trev_Контур{i}", time_lV_entracogenicProcess_1_id[i - 1], CommonParamGroupEnum.TimeReverseMoreDirect));
                this.DefineMeasureParam(new MeasureParam(sys, $"W_Контур{i}", time_lV_EnergyLack_1_id[i - 1], CommonParamGroupEnum.ThermalPowerSystem));

                // The contour status word is defined before the indexer lookup on the next line,
                // which would fail if the name had not been registered yet.
                this.DefineMeasureParam(new MeasureParam(sys, $"Ошибки_Контур{i}", time_lV_outEntralpogenic_Proc_1_id[i - 1], true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
                // A group name such as "Ошибки_Контур2" is later matched by the single-character
                // contour pattern in OnGetEquipEvents.
                this.DefineEquipEventGroup(this.MeasureParams[$"Ошибки_Контур{i}"], new EquipEventGroup($"Ошибки_Контур{i}", BitNumberStyleEnum.BitNumber));

                for (var j = 1; j <= 4; j++)
                {
                    // Converts the 1-based channel number j into the 0-based column of the
                    // two-dimensional id arrays.
                    var tubeIndex = j - 1;
                    // Every channel accepts the same set of scheme channel types: inlet and outlet
                    // for SO and GVS, plus Refill, HVS and STV.
                    var chdef = new MeasureChannel(channelGroup, j, $"Тр{j}", sys,
                        SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out,
                        SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out,
                        SchemeChannelTypeEnum.Refill, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV);
                    this.DefineMeasureChannel(chdef);

                    // Channel parameters are named "<prefix>_Контур{i}_Тр{j}". With i = 4 and j =
                    // 4 the temperature id is temperature_1_id[3, 3] = 278159.
                    this.DefineMeasureParam(new MeasureParam(chdef, $"t_Контур{i}_Тр{j}", temperature_1_id[i - 1, tubeIndex], CommonParamEnum.Temperature));
                    this.DefineMeasureParam(new MeasureParam(chdef, $"Gm_Контур{i}_Тр{j}", account_weight_1_id[i - 1, tubeIndex], CommonParamEnum.ExpenseWeight));
                    this.DefineMeasureParam(new MeasureParam(chdef, $"Gv_Контур{i}_Тр{j}", account_Volume_1_id[i - 1, tubeIndex], CommonParamEnum.ExpenseVolume));
                    this.DefineMeasureParam(new MeasureParam(chdef, $"p_Контур{i}_Тр{j}", pressure_1_id[i - 1, tubeIndex], CommonParamEnum.Pressure));
                    this.DefineMeasureParam(new MeasureParam(chdef, $"Q_Контур{i}_Тр{j}", quantity_1_id[i - 1, tubeIndex], CommonParamEnum.ThermalEnergy));
                    this.DefineMeasureParam(new MeasureParam(chdef, $"M_Контур{i}_Тр{j}", mass_1_id[i - 1, tubeIndex], CommonParamEnum.Weight));
                    this.DefineMeasureParam(new MeasureParam(chdef, $"V_Контур{i}_Тр{j}", volume_1_id[i - 1, tubeIndex], CommonParamEnum.Volume));

                    // The channel status-word group name, such as "Ошибки_Контур3_Тр2", keeps the
                    // contour digit at character index 13 and the channel digit at index 17.
                    // OnGetEquipEvents reads both digits from those fixed positions.
                    this.DefineMeasureParam(new MeasureParam(chdef, $"Ошибки_Контур{i}_Тр{j}", errors_1_id[i - 1, tubeIndex], true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
                    this.DefineEquipEventGroup(this.MeasureParams[$"Ошибки_Контур{i}_Тр{j}"], new EquipEventGroup($"Ошибки_Контур{i}_Тр{j}", BitNumberStyleEnum.BitNumber));
                }
            }

            // The five tables have consecutive ids, 278168 to 278172, and OnDefineTable relies on
            // that range. Only 278168 has the boolean argument false and ArchiveTypeEnum.None, and
            // it is also the only table for which OnGetTableSpan returns a non-empty span. The
            // other four are the hourly, daily, monthly and yearly archives.
            this.DefineTable(new TableInfo(278168, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.None, 880));
            this.DefineTable(new TableInfo(278169, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 2048));
            this.DefineTable(new TableInfo(278170, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 1024));
            this.DefineTable(new TableInfo(278171, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 64));
            this.DefineTable(new TableInfo(278172, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Year, 16));
        }

        /// <summary>
        /// Every table, whatever its id, reports the same row time type.
        /// </summary>
        protected override TableRowTimeTypeEnum OnGetTableRowTimeType(TableInfo tableInfo)
        {
            return TableRowTimeTypeEnum.StartNextInterval;
        }

        /// <summary>
        /// Problems are ORed into a flags value, so one call can return NoVersion and NoSettings
        /// together. Ok is returned only when no check fails. checkReason is not used.
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            var result = EquipSettingsCheckResultEnum.Ok;

            // The result is -1 when the stored Version text lacks the device marker; see
            // OnGetVersionGroup.
            var calcGroup = this.OnGetVersionGroup(equipSettings.Version);
            if (calcGroup == -1)
                result |= EquipSettingsCheckResultEnum.NoVersion;

            // SerialNumber is not checked here because OnProcessEquipSettingResponses stores it in
            // TempData rather than among the settings.
            if (equipSettings["CrcSoftware"] == null ||
                equipSettings["CrcSoftware2"] == null ||
                equipSettings["CrcSoftware3"] == null ||
                equipSettings["CrcSettings"] == null)
                result |= EquipSettingsCheckResultEnum.NoSettings;

            // ReportingDay must be present, must not be a default value, and must parse as an
            // integer from 1 to 31. For example, "15" passes, while "0", "32" and "abc" each add
            // NoSettings.
            var sReportingDay = equipSettings["ReportingDay"];
            if (VspCommonHelper.IsNullOrDefaultValue(sReportingDay) ||
                !int.TryParse(sReportingDay, out var reportingDay) ||
                (reportingDay < 1) || (reportingDay > 31))
                result |= EquipSettingsCheckResultEnum.NoSettings;

            return result;
        }

        /// <summary>
        /// Returns group 0 when the text contains "ESCO-Terra M", otherwise -1. string.Contains is
        /// case-sensitive and ordinal, so "ESCO-Terra M v2" gives 0, while "esco-terra m" or
        /// "ESCO-Terra-M" gives -1. Null or whitespace-only text returns -1 before Contains is
        /// reached.
        /// </summary>
        protected override int OnGetVersionGroup(string version)
        {
            return StringHelper.IsNullOrWhiteSpace(version) || !version.Contains("ESCO-Terra M") ? -1 : 0;
        }

        /// <summary>
        /// Each response is parsed and routed by its ParamId, and only the first parsed value is
        /// kept. Ids not listed in the switch are ignored. When two responses carry the same id,
        /// the later one overwrites the earlier.
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<ObvaTo.Data.Transport.RequestDef> responses)
        {
            foreach (var response in responses)
            {
                var data = ResponseData.Parse(response);

                switch (response.ParamId)
                {
                    case 277000: //"Версия прибора" (ESCO-Terra M)
                        esProcessInfo.EquipSettingsInfo["Version"] = data.Values[0];
                        break;
                    // The serial number goes into TempData rather than the settings indexer, so it
                    // takes no part in the checks in OnCheckEquipSettings.
                    case 277002: //"Заводской номер прибора"
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = data.Values[0];
                        break;
                    case 277963: //"День отчёта"
                        esProcessInfo.EquipSettingsInfo["ReportingDay"] = data.Values[0];
                        break;
                    case 277036: //"Контрольная сумма метрологии, CRC32"
                        esProcessInfo.EquipSettingsInfo["CrcSoftware"] = data.Values[0];
                        break;
                    case 277037: //"Контрольная сумма диспетчера, CRC32"
                        esProcessInfo.EquipSettingsInfo["CrcSoftware2"] = data.Values[0];
                        break;
                    case 277038: //"Контрольная сумма хоста, CRC32"
                        esProcessInfo.EquipSettingsInfo["CrcSoftware3"] = data.Values[0];
                        break;
                    case 278174: //"Контрольная сумма проекта, CRC16"
                        esProcessInfo.EquipSettingsInfo["CrcSettings"] = data.Values[0];
                        break;
                }
            }
        }

        /// <summary>
        /// Builds one shared row layout for all five tables (278168 to 278172). Tables outside that
        /// range get no fields here. Each RealDeviceDataType gives the device type, its size in
        /// bytes and its byte offset in the raw record. Fields are added in their own order, not in
        /// byte order: Time sits at offset 4 after CRC at 0 and Length at 2.
        /// </summary>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            var tableId = args.Table.ParamId;

            if (((tableId >= 278168) && (tableId <= 278172)))
            {
                // The timestamp is read as a 4-byte uint at offset 4 and exposed as a DateTime
                // field.
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(uint), 4, 4)));
                args.Fields.Add(new TableFieldInfo("CRC", TableFieldDataType.UInt16, new RealDeviceDataType(typeof(ushort), 2, 0)));
                args.Fields.Add(new TableFieldInfo("Length", TableFieldDataType.UInt16, new RealDeviceDataType(typeof(ushort), 2, 2)));
                args.Fields.Add(new TableFieldInfo(this.MeasureParams["tamb"], "tamb", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 8)));

                // Cumulative 4-byte uint counters are passed to DefineMakeDelta with
                // ZeroValue_UInt32 as the second argument. The 8-byte double counters below pass
                // double.MaxValue in that position instead.
                args.DefineMakeDelta(new TableFieldInfo(
                    this.MeasureParams["Twork"], "Twork", MeasureUnitTypeEnum.Second,
                    TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 12)),
                    ZeroValue_UInt32);
                args.DefineMakeDelta(new TableFieldInfo(
                    this.MeasureParams["Tep"], "Tep", MeasureUnitTypeEnum.Second,
                    TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 16)),
                    ZeroValue_UInt32);

                // The device-level status word occupies 2 bytes at offset 20, and DefineEventPair
                // links it to the "Ошибки" event group.
                args.DefineEventPair(new TableFieldInfo(this.MeasureParams["Ошибки"], "Ошибки", TableFieldDataType.UInt16, new RealDeviceDataType(typeof(ushort), 2, 20)));

                for (var i = 1; i <= 4; i++)
                {
                    var sys = new MeasureSystem(i, $"Контур {i}");
                    this.DefineMeasureSystem(sys);

                    // Each contour occupies a 250-byte block starting at offset 26, and every
                    // field offset adds 250 × (i − 1). For example, Qi of contour 3 is read at 26
                    // + 500 = 526.
                    args.DefineMakeDelta(new TableFieldInfo(
                        this.MeasureParams["Qi_Контур" + i], "Qi_Контур" + i, MeasureUnitTypeEnum.GigaCalorie,
                        TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 26 + (250 * (i - 1)))),
                        double.MaxValue);
                    args.DefineMakeDelta(new TableFieldInfo(
                        this.MeasureParams["Qiz_Контур" + i], "Qiz_Контур" + i, MeasureUnitTypeEnum.GigaCalorie,
                        TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 34 + (250 * (i - 1)))),
                        double.MaxValue);
                    // dMminus has no MeasureParam, so this field is named only and is not linked
                    // to a device parameter.
                    args.DefineMakeDelta(new TableFieldInfo(
                        "dMminus_Контур" + i, MeasureUnitTypeEnum.Ton,
                        TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 42 + (250 * (i - 1)))),
                        double.MaxValue);

                    args.DefineMakeDelta(new TableFieldInfo(
                        this.MeasureParams["Tn_Контур" + i], "Tn_Контур" + i, MeasureUnitTypeEnum.Second,
                        TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 50 + (250 * (i - 1)))),
                        ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(
                        this.MeasureParams["TGmin_Контур" + i], "TGmin_Контур" + i, MeasureUnitTypeEnum.Second,
                        TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 54 + (250 * (i - 1)))),
                        ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(
                        this.MeasureParams["TGmax_Контур" + i], "TGmax_Контур" + i, MeasureUnitTypeEnum.Second,
                        TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 58 + (250 * (i - 1)))),
                        ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(
                        this.MeasureParams["Tdt_Контур" + i], "Tdt_Контур" + i, MeasureUnitTypeEnum.Second,
                        TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 62 + (250 * (i - 1)))),
                        ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(
                        this.MeasureParams["Ttech_Контур" + i], "Ttech_Контур" + i, MeasureUnitTypeEnum.Second,
                        TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 66 + (250 * (i - 1)))),
                        ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(
                        this.MeasureParams["Ttube_Контур" + i], "Ttube_Контур" + i, MeasureUnitTypeEnum.Second,
                        TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 70 + (250 * (i - 1)))),
                        ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(
                        this.MeasureParams["Trev_Контур" + i], "Trev_Контур" + i, MeasureUnitTypeEnum.Second,
                        TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 74 + (250 * (i - 1)))),
                        ZeroValue_UInt32);

                    // W is a float instantaneous value rather than a counter, so it is added as a
                    // plain field without delta processing.
                    args.Fields.Add(new TableFieldInfo(
                        this.MeasureParams["W_Контур" + i], "W_Контур" + i, MeasureUnitTypeEnum.GigaCaloriePerHour,
                        TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 78 + (250 * (i - 1)))));
                    args.DefineEventPair(new TableFieldInfo(
                        this.MeasureParams["Ошибки_Контур" + i], "Ошибки_Контур" + i,
                        TableFieldDataType.UInt16, new RealDeviceDataType(typeof(ushort), 2, 82 + (250 * (i - 1)))));
                    // Contour and Reserve are plain UInt16 fields with no parameter link, at
                    // offsets 84 and 86 within the contour block.
                    args.Fields.Add(new TableFieldInfo("Contour_Контур" + i, TableFieldDataType.UInt16, new RealDeviceDataType(typeof(ushort), 2, 84 + (250 * (i - 1)))));
                    args.Fields.Add(new TableFieldInfo("Reserve_Контур" + i, TableFieldDataType.UInt16, new RealDeviceDataType(typeof(ushort), 2, 86 + (250 * (i - 1)))));

                    // Each channel occupies a 46-byte sub-block starting at contour offset 88, and
                    // every field offset adds 46 × (j − 1). For example, the temperature of
                    // contour 3, channel 2 is at 88 + 500 + 46 = 634.
                    for (var j = 1; j <= 4; j++)
                    {
                        args.Fields.Add(new TableFieldInfo(this.MeasureParams["t_Контур" + i + "_Тр" + j], "t_Контур" + i + "_Тр" + j, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 88 + (250 * (i - 1)) + (46 * (j - 1)))));
                        // The h field has no MeasureParam link, so it is stored under its name
                        // alone.
                        args.Fields.Add(new TableFieldInfo("h_Контур" + i + "_Тр" + j, MeasureUnitTypeEnum.KiloCaloriePerKilogramm, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 92 + (250 * (i - 1)) + (46 * (j - 1)))));
                        args.Fields.Add(new TableFieldInfo(this.MeasureParams["Gm_Контур" + i + "_Тр" + j], "Gm_Контур" + i + "_Тр" + j, MeasureUnitTypeEnum.TonPerHour, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 96 + (250 * (i - 1)) + (46 * (j - 1)))));
                        args.Fields.Add(new TableFieldInfo(this.MeasureParams["Gv_Контур" + i + "_Тр" + j], "Gv_Контур" + i + "_Тр" + j, MeasureUnitTypeEnum.MeterCubicHour, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 100 + (250 * (i - 1)) + (46 * (j - 1)))));
                        args.Fields.Add(new TableFieldInfo(this.MeasureParams["p_Контур" + i + "_Тр" + j], "p_Контур" + i + "_Тр" + j, MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 104 + (250 * (i - 1)) + (46 * (j - 1)))));

                        // The channel counters Q, M and V are 8-byte doubles at sub-block offsets
                        // 108, 116 and 124. Delta processing is defined on them with
                        // double.MaxValue.
                        args.DefineMakeDelta(new TableFieldInfo(
                            this.MeasureParams["Q_Контур" + i + "_Тр" + j], "Q_Контур" + i + "_Тр" + j, MeasureUnitTypeEnum.GigaCalorie,
                            TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 108 + (250 * (i - 1)) + (46 * (j - 1)))),
                            double.MaxValue);
                        args.DefineMakeDelta(new TableFieldInfo(
                             this.MeasureParams["M_Контур" + i + "_Тр" + j], "M_Контур" + i + "_Тр" + j, MeasureUnitTypeEnum.Ton,
                             TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 116 + (250 * (i - 1)) + (46 * (j - 1)))),
                             double.MaxValue);
                        args.DefineMakeDelta(new TableFieldInfo(
                             this.MeasureParams["V_Контур" + i + "_Тр" + j], "V_Контур" + i + "_Тр" + j, MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double,
                             new RealDeviceDataType(typeof(double), 8, 124 + (250 * (i - 1)) + (46 * (j - 1)))),
                             double.MaxValue);
                        // The channel status word ends its sub-block: offset 132 plus 2 bytes
                        // gives 134, which is 88 + 46. For contour 4, channel 4 it sits at 132 +
                        // 750 + 138 = 1020.
                        args.DefineEventPair(new TableFieldInfo(
                             this.MeasureParams["Ошибки_Контур" + i + "_Тр" + j], "Ошибки_Контур" + i + "_Тр" + j,
                             TableFieldDataType.UInt16, new RealDeviceDataType(typeof(ushort), 2, 132 + (250 * (i - 1)) + (46 * (j - 1)))));
                    }
                }
            }
        }

        /// <summary>
        /// Returns a non-empty span, ArchiveTimeSpan.FromTimes(0, 1, 0), only for table 278168 and
        /// only when both the settings and the table are non-null. Every other case, including the
        /// four archive tables, returns ArchiveTimeSpan.Empty. tableParamInfo is not used.
        /// </summary>
        protected override ArchiveTimeSpan OnGetTableSpan(EquipSettingsInfo equipSettingsInfo, TableInfo tableInfo, TableParamInfo? tableParamInfo)
        {
            if ((equipSettingsInfo != null) && (tableInfo != null) && (tableInfo.ParamId == 278168))
                return ArchiveTimeSpan.FromTimes(0, 1, 0);
            return ArchiveTimeSpan.Empty;
        }

        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            // The two patterns are anchored only at the end. "Ошибки_Контур.$" accepts exactly one
            // character after "Ошибки_Контур" and then the end of the name. It therefore matches
            // "Ошибки_Контур2" but not "Ошибки_Контур2_Тр3", which only the second pattern
            // matches.
            var reErrorsEquip = new Regex(@"Ошибки_Контур.$");
            var reErrorsSystem = new Regex(@"Ошибки_Контур._Тр.$");

            // The exact name "Ошибки" is tested first, so the device group never reaches the
            // pattern checks. Any name that matches none of the three branches gets no events.
            if (args.EquipEventGroup.Name.Equals("Ошибки"))
            {
                // Device status bits: bit 0, bit 1 and bit 15 are defined, and only bits 0 and 15
                // carry a common event meaning.
                args.DefineEquipEvent(0, "Отсутствие электропитания").DefineMeaning(CommonEventTypeEnum.ExternalPowerLack_Equip);
                args.DefineEquipEvent(1, "Отказ Tamb");
                args.DefineEquipEvent(15, "Техническая неисправность").DefineMeaning(CommonEventTypeEnum.Failure_Equip);
            }
            else if (reErrorsEquip.IsMatch(args.EquipEventGroup.Name))
            {
                // Contour status bits 0–7, 11, 12 and 15 are defined. Bits 3 and 4 have no meaning
                // attached, and bits 8–10, 13 and 14 are left undefined.
                args.DefineEquipEvent(0, "Gмин").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo);
                args.DefineEquipEvent(1, "Gмакс").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi);
                args.DefineEquipEvent(2, "dT").DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_DifferenceOfTemperatures);
                args.DefineEquipEvent(3, "Реверсы G");
                args.DefineEquipEvent(4, "Сухие G");
                args.DefineEquipEvent(5, "Настройки G").DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor);
                args.DefineEquipEvent(6, "Настройки T").DefineMeaning(CommonEventTypeEnum.Failure_TemperatureSensor);
                args.DefineEquipEvent(7, "Настройки P").DefineMeaning(CommonEventTypeEnum.Failure_PressureSensor);
                args.DefineEquipEvent(11, "dt12").DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_DifferenceOfTemperatures);
                args.DefineEquipEvent(12, "dt23").DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_DifferenceOfTemperatures);
                args.DefineEquipEvent(15, "Техническая неисправность").DefineMeaning(CommonEventTypeEnum.Failure_System);
            }
            else if (reErrorsSystem.IsMatch(args.EquipEventGroup.Name))
            {
                // Reads the contour digit at index 13 and the channel digit at index 17 of the
                // fixed-shape name. For example, "Ошибки_Контур3_Тр2" gives contour 3 and channel
                // 2. Only single-digit numbers fit these positions.
                var sysNumber = int.Parse(args.EquipEventGroup.Name.Substring(13, 1));
                var tubeNumber = int.Parse(args.EquipEventGroup.Name.Substring(17, 1));
                // Finds the system numbered sysNumber, then its channel numbered tubeNumber. First
                // throws when no match exists, so the group name must correspond to a system and
                // channel defined in the constructor.
                var meChannel = this.MeasureSystems.First(it => it.Number == sysNumber).Channels.First(it => it.Number == tubeNumber);

                // Channel-level meanings are bound to meChannel so that each event is tied to this
                // channel. Bits 3, 4 and 9 have no meaning.
                args.DefineEquipEvent(0, "Gмин").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, meChannel);
                args.DefineEquipEvent(1, "Gмакс").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, meChannel);
                args.DefineEquipEvent(2, "Отказ G").DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, meChannel);
                args.DefineEquipEvent(3, "Реверс G");
                args.DefineEquipEvent(4, "Сухая G");
                args.DefineEquipEvent(5, "Настройка G").DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, meChannel);
                args.DefineEquipEvent(6, "Тмин").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature_Lo, meChannel);
                args.DefineEquipEvent(7, "Тмакс").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature_Hi, meChannel);
                args.DefineEquipEvent(8, "Отказ T").DefineMeaning(CommonEventTypeEnum.Failure_TemperatureSensor, meChannel);
                args.DefineEquipEvent(9, "dTхв");
                args.DefineEquipEvent(10, "Настройка T").DefineMeaning(CommonEventTypeEnum.Failure_TemperatureSensor, meChannel);
                args.DefineEquipEvent(11, "Pмин").DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_Pressure_Lo, meChannel);
                args.DefineEquipEvent(12, "Pмакс").DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_Pressure_Hi, meChannel);
                args.DefineEquipEvent(13, "Отказ P").DefineMeaning(CommonEventTypeEnum.Failure_PressureSensor, meChannel);
                args.DefineEquipEvent(14, "Настройка P").DefineMeaning(CommonEventTypeEnum.Failure_PressureSensor, meChannel);
                // Bit 15 gets the Failure_Channel meaning without meChannel, unlike the other
                // channel bits.
                args.DefineEquipEvent(15, "Техническая неисправность").DefineMeaning(CommonEventTypeEnum.Failure_Channel);
            }
        }

        /// <summary>
        /// Attaches code-to-label tables to raw device parameter ids. Each
        /// EquipTypeParamInfoEx.DefineValues call applies one table to every id in its array, and
        /// the trailing comment names the parameter kind. Codes not listed in a table get no label
        /// here.
        /// </summary>
        protected override void OnDefineEquipTypeParamInfos(DefineEquipTypeParamInfosEventArgs args)
        {
            // Four ids, one for each of the four blocks of this parameter. The codes are grouped
            // in tens: 0–3, 10–15, 20, 30 and 40–45.
            EquipTypeParamInfoEx.DefineValues(
                args.Define(new int[] { 277042, 277143, 277244, 277345 }),
                (0, "Закрытый G1,G2"), (1, "Закрытый G2,G1"), (2, "Закрытый G1"), (3, "Закрытый G2"),
                (10, "Открытый СО"), (11, "Открытый+Лето"), (12, "ГВС.Циркуляция"), (13, "ГВС.Тупиковая"), (14, "Открытый Рев.1"), (15, "Открытый Рев.2"),
                (20, "Источник"), (30, "НСО-1"), (40, "Регистр.QMVTP"), (41, "Регистратор VP"), (42, "Регистратор TP"), (43, "Регистратор V"),
                (44, "Регистратор T"), (45, "Регистратор P")
            ); //"Активный проект расчета"

            // Sixteen ids, spaced 10 apart, share one three-value table.
            EquipTypeParamInfoEx.DefineValues(
                args.Define(new int[] { 277450, 277460, 277470, 277480, 277490, 277500, 277510, 277520, 277530, 277540, 277550, 277560, 277570, 277580, 277590, 277600 }),
                (0, "Импульсный"), (1, "Цифровой"), (2, "Токовый")
            ); //"Тип расходомера"

            EquipTypeParamInfoEx.DefineValues(
                args.Define(new int[] { 277610, 277615, 277620, 277625, 277630, 277635, 277640, 277645, 277650, 277655, 277660, 277665, 277670, 277675, 277680, 277685 }),
                (0, "100П"), (1, "500П"), (2, "1000П"), (3, "Pt100"), (4, "Pt500"), (5, "Pt1000")
            ); //"Тип термометра сопротивления"

            EquipTypeParamInfoEx.DefineValues(
                args.Define(new int[] { 277690, 277695, 277700, 277705, 277710, 277715, 277720, 277725, 277730, 277735, 277740, 277745, 277750, 277755, 277760, 277765 }),
                (10, "1.0 МПа"), (16, "1.6 МПа"), (25, "2.5 МПа"), (40, "4.0 МПа"), (63, "6.3 МПа")
            ); //"Единица измерения"

            EquipTypeParamInfoEx.DefineValues(
                args.Define(new int[] { 277766, 277771, 277776, 277781, 277786, 277791, 277796, 277801, 277806, 277811, 277816, 277821, 277826, 277831, 277836, 277841 }),
                (0, "МАИ"), (1, "ЭСКО-Р"), (2, "ЭСКО-Римп"), (10, "Пульсар-1М")
            ); //"Тип преобразователя давления"

            EquipTypeParamInfoEx.DefineValues(
                args.Define(new int[] { 277846, 277851, 277856, 277861, 277866, 277871, 277876, 277881, 277886, 277891, 277896, 277901, 277906, 277911, 277916, 277921 }),
                (0, "Значение"), (1, "Имитатор"), (2, "Значение+Сезон"), (3, "Имитатор+Сезон")
            ); //"Преобразователь давления"

            // Sixty-four ids share the same four replacement modes, from 0 to 3.
            EquipTypeParamInfoEx.DefineValues(
                args.Define(new int[] { 277051, 277055, 277059, 277063, 277074, 277078, 277082, 277086, 277097, 277101, 277105, 277109, 277120, 277124, 277128, 277132, 277152, 277156, 277160, 277164, 277175, 277179, 277183, 277187, 277198, 277202, 277206, 277210, 277221, 277225, 277229, 277233, 277253, 277257, 277261, 277265, 277276, 277280, 277284, 277288, 277299, 277303, 277307, 277311, 277322, 277326, 277330, 277334, 277354, 277358, 277362, 277366, 277377, 277381, 277385, 277389, 277400, 277404, 277408, 277412, 277423, 277427, 277431, 277435 }),
                (0, "Не замещать"), (1, "Договорное"), (2, "Мин/Макс"), (3, "Отказ")
            ); //"Параметр замещения"

            // A single id uses the instance DefineValues on the result of Define rather than the
            // static helper.
            args.Define(277959).DefineValues( //"Номер зависимого параметра"
                (0, "Не выбран"), (1, "Расход"), (2, "Температура"), (3, "Давление")
            );

            // The code 65535 is mapped to "Авто", so this table accepts a code outside the small
            // 0–1 range.
            EquipTypeParamInfoEx.DefineValues(
                args.Define(new int[] { 277043, 277144, 277245, 277346 }),
                (0, "Зима"), (1, "Лето"), (65535, "Авто")
            ); //"Сезон выбираемый параметр"

            EquipTypeParamInfoEx.DefineValues(
                args.Define(new int[] { 277140, 277241, 277342, 277443 }),
                (0, "Вода"), (1, "Другое")
            ); //"Тип теплоносителя"

            // The codes run out of numeric order (0, then 2, 4–11) and have no entry for 1 or 3.
            // Each code maps to the label shown in its pair.
            EquipTypeParamInfoEx.DefineValues(
                args.Define(new int[] { 277927, 277930, 277933, 277936, 277939 }),
                (0, "9600"), (2, "19200"), (4, "38400"), (5, "57600"), (6, "115200"), (7, "300"), (8, "600"),
                (9, "1200"), (10, "2400"), (11, "4800")
            ); //"ASEV_TI"

            // Twelve codes, 0 to 11, cover every combination of data bits, parity and stop bits,
            // in the order N, E, O within each group.
            EquipTypeParamInfoEx.DefineValues(
                args.Define(new int[] { 277928, 277931, 277934, 277937, 277940 }),
                (0, "8N1"), (1, "8E1"), (2, "8O1"),
                (3, "8N2"), (4, "8E2"), (5, "8O2"),
                (6, "7N1"), (7, "7E1"), (8, "7O1"),
                (9, "7N2"), (10, "7E2"), (11, "7O2")
            ); //"ASEV_CI"

            // Four ids share a four-value table that covers both the server and client modes of
            // TCP and UDP.
            EquipTypeParamInfoEx.DefineValues(
                args.Define(new int[] { 277942, 277946, 277950, 277954 }),
                (0, "TcpServer"), (1, "TcpClient"), (2, "UdpServer"), (3, "UdpClient")
            ); //"ASEV_KI"
        }
    }
}
