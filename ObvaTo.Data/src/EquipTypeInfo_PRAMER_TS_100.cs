/*
 * Describes one metering device type to the shared equipment framework. The constructor declares
 * its settings, measure parameters, three measure systems, five measure channels, status-word
 * event groups and five time-keyed archive tables. The overrides then turn setting responses,
 * archive rows and status bits into those definitions. The setting ids declared in the constructor
 * are the same ones OnProcessEquipSettingResponses matches and whose keys OnCheckEquipSettings
 * requires, so the three must change together. Names registered in the constructor are looked up
 * again by exact string in OnDefineTable and matched by name or prefix in OnGetEquipEvents, so the
 * constructor must have run before either is used.
 */
using System;
using System.Collections.Generic;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    /// <summary>
    /// Pramer-TC-100
    /// </summary>
    public sealed class EquipTypeInfo_PRAMER_TS_100 : EquipTypeInfoGallezaModbus
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="settings">Настройки создаваемого экземпляра.</param>
        internal EquipTypeInfo_PRAMER_TS_100(EquipTypeInfoSettings settings) : base(settings)
        {
            // The two capability flags are OR-ed into one value, so the type reports both at once:
            // parameters come from the DefineMeasureParam calls below and archives from the
            // DefineTable calls at the end.
            Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;

            DefaultBusAddress = 1;

            #region Настройка
            // The serial number is the only identification setting left writable, and it is not
            // among the keys OnCheckEquipSettings requires. When it is read, its value goes to
            // TempData rather than to the settings indexer.
            DefineSettings(new EquipSettingParam(207000, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора")); // SerialNumber - довольно важный параметр 			
            // The next five settings are marked read-only through the object DefineSettings
            // returns. Each of their ids reappears as a case in OnProcessEquipSettingResponses,
            // which stores the value under the same key string given here.
            DefineSettings(new EquipSettingParam(207001, EquipSettingParamPurposeEnum.All, null, "SoftwareVersion", "Версия программного обеспечения", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;
            DefineSettings(new EquipSettingParam(207002, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;
            DefineSettings(new EquipSettingParam(207004, EquipSettingParamPurposeEnum.All, null, "CrcSoftware", "Контрольная сумма ПО")).ReadOnly = true;
            DefineSettings(new EquipSettingParam(207240, EquipSettingParamPurposeEnum.All, null, "CrcSettings", "CRC16 параметров ИК и ТВ в БД")).ReadOnly = true;
            DefineSettings(new EquipSettingParam(207241, EquipSettingParamPurposeEnum.All, null, "CrcSettings2", "CRC16 всех параметров")).ReadOnly = true;

            // ReportingDay stays writable. OnCheckEquipSettings requires it and accepts only whole
            // values from 1 to 31, and the ContractDay measure param below uses the same id
            // 207003.
            DefineSettings(new EquipSettingParam(207003, EquipSettingParamPurposeEnum.All, null, "ReportingDay", "Отчетный день"));
            #endregion

            // Time carries no register id. The next four params reuse setting ids 207003, 207004,
            // 207240 and 207241, so each of those ids is declared both as a setting and as a
            // measure param.
            DefineMeasureParam(new MeasureParam("Time", CommonParamEnum.DateTime));
            DefineMeasureParam(new MeasureParam("ContractDay", 207003, CommonParamEnum.ContractDay));
            DefineMeasureParam(new MeasureParam("КСПО", 207004, CommonParamEnum.CrcSoftware));
            DefineMeasureParam(new MeasureParam("КС", 207240, CommonParamEnum.CrcSettings));
            // КС2 carries the same common tag, CrcSettings, as КС, so consumers that go by the tag
            // alone cannot tell the two apart; only the name and the id 207241 distinguish them.
            DefineMeasureParam(new MeasureParam("КС2", 207241, CommonParamEnum.CrcSettings));

            // Each status word param is defined before its event group, because
            // DefineEquipEventGroup is handed the param fetched from MeasureParams under the same
            // name. The group name is also what OnGetEquipEvents matches to supply the bit
            // descriptions.
            DefineMeasureParam(new MeasureParam("ТекущиеПроцессы", 207350, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            DefineEquipEventGroup(MeasureParams["ТекущиеПроцессы"], new EquipEventGroup("ТекущиеПроцессы", BitNumberStyleEnum.BitNumber));

            DefineMeasureParam(new MeasureParam("МаскаСистемныхНС", 207348, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            // МаскаСистемныхНС follows the same param-then-group order. OnGetEquipEvents matches
            // this name exactly, not by prefix.
            DefineEquipEventGroup(MeasureParams["МаскаСистемныхНС"], new EquipEventGroup("МаскаСистемныхНС", BitNumberStyleEnum.BitNumber));

            // The four scheme system types are OR-ed into a single flags value, which admits any
            // of them for this device type.
            SchemeSystemType = SchemeSystemTypeEnum.SO | SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.STV;  // возможные типы 

            #region Номера регистров в каринке памяти для системы измерений
            // Each array is indexed by the loop number minus one: three entries per measure system
            // and five per measure channel. For example, with ms = 2, Qи_ТВ2 gets 207298 and
            // Tnr_ТВ2 gets 207258. Raising a loop bound past an array's length makes the indexing
            // throw IndexOutOfRangeException.
            var regs_qin = new[] { 207297, 207298, 207299 };
            var regs_qout = new[] { 207300, 207301, 207302 };
            var regs_evin = new[] { 207333, 207337, 207341 };
            var regs_evout = new[] { 207345, 207346, 207347 };
            var regs_twork = new[] { 207257, 207258, 207259 };
            var regs_tidle_os = new[] { 207275, 207276, 207277 };
            var regs_tidle_ns = new[] { 207278, 207279, 207280 };
            var regs_cch = new[] { 207318, 207319, 207320, 207321, 207322 };
            var regs_cp = new[] { 207323, 207324, 207325, 207326, 207327 };
            var regs_m = new[] { 207287, 207288, 207289, 207290, 207291 };
            var regs_v = new[] { 207292, 207293, 207294, 207295, 207296 };
            var regs_bs = new[] { 207220, 207221, 207222 };
            #endregion
            // Builds three measure systems, ТВ1 to ТВ3, with identical parameter sets. Every name
            // ends in the system number, which lets OnDefineTable fetch the same param by
            // rebuilding the name from its own systemIndex.
            for (var ms = 1; ms <= 3; ms++)
            {
                var criteriaMeasureSystem = new MeasureSystem(ms, $"ТВ{ms}");
                DefineMeasureSystem(criteriaMeasureSystem);
                // Qи reads a system register and is tagged by a param group. Qс reads a register
                // too but is tagged by a single common param.
                DefineMeasureParam(new MeasureParam(criteriaMeasureSystem, $"Qи_ТВ{ms}", regs_qin[ms - 1], CommonParamGroupEnum.ThermalEnergyConsumed));
                DefineMeasureParam(new MeasureParam(criteriaMeasureSystem, $"Qс_ТВ{ms}", regs_qout[ms - 1], CommonParamEnum.ThermalEnergyAtLeak));
                // НСпоИК{ms} is a binary status word read from regs_evin, with an event group of
                // the same name. The НСпоИК prefix branch in OnGetEquipEvents fills in its bits
                // for all three systems.
                DefineMeasureParam(new MeasureParam(criteriaMeasureSystem, $"НСпоИК{ms}", regs_evin[ms - 1], true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
                DefineEquipEventGroup(MeasureParams[$"НСпоИК{ms}"], new EquipEventGroup($"НСпоИК{ms}", BitNumberStyleEnum.BitNumber));
                // НСпоТВ{ms} has no register id. In this class it is bound only as an event-pair
                // field in the archive layouts of tables 207352 to 207354 and 207356.
                DefineMeasureParam(new MeasureParam(criteriaMeasureSystem, $"НСпоТВ{ms}", true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
                DefineEquipEventGroup(MeasureParams[$"НСпоТВ{ms}"], new EquipEventGroup($"НСпоТВ{ms}", BitNumberStyleEnum.BitNumber));
                // Tnr, Tos and Tns read from regs_twork, regs_tidle_os and regs_tidle_ns. The
                // archive layouts in OnDefineTable also bind these three by name, as totals in the
                // hour, day and month layout and as deltas in 207355 and 207356.
                DefineMeasureParam(new MeasureParam(criteriaMeasureSystem, $"Tnr_ТВ{ms}", regs_twork[ms - 1], CommonParamGroupEnum.TimeWork));
                DefineMeasureParam(new MeasureParam(criteriaMeasureSystem, $"Tos_ТВ{ms}", regs_tidle_os[ms - 1], CommonParamGroupEnum.TimeIdle));
                DefineMeasureParam(new MeasureParam(criteriaMeasureSystem, $"Tns_ТВ{ms}", regs_tidle_ns[ms - 1], CommonParamGroupEnum.TimeIdleStatusWord));
                // Like Tmin, Tmax, Tdt, Tpwr, dM and dV, Tfun has no register id. These params
                // appear only as archive fields in OnDefineTable: Tfun to Tpwr in tables 207355
                // and 207356, and dM and dV in 207352 to 207354 and in 207356.
                DefineMeasureParam(new MeasureParam(criteriaMeasureSystem, $"Tfun_ТВ{ms}", CommonParamGroupEnum.TimeIdleFailure));
                DefineMeasureParam(new MeasureParam(criteriaMeasureSystem, $"Tmin_ТВ{ms}", CommonParamGroupEnum.TimeGLessGmin));
                DefineMeasureParam(new MeasureParam(criteriaMeasureSystem, $"Tmax_ТВ{ms}", CommonParamGroupEnum.TimeGMoreGmax));
                DefineMeasureParam(new MeasureParam(criteriaMeasureSystem, $"Tdt_ТВ{ms}", CommonParamGroupEnum.TimeDeltaTMoreDifferenceTemperatures));
                DefineMeasureParam(new MeasureParam(criteriaMeasureSystem, $"Tpwr_ТВ{ms}", CommonParamEnum.TimeIdlePowerLack));
                DefineMeasureParam(new MeasureParam(criteriaMeasureSystem, $"dM_ТВ{ms}", CommonParamEnum.DifferenceOfWeightGVS));
                DefineMeasureParam(new MeasureParam(criteriaMeasureSystem, $"dV_ТВ{ms}", CommonParamEnum.DifferenceOfVolumeGVS));
                // Unlike the other params in this loop, the two masks are created without
                // criteriaMeasureSystem. They are not attached to the system, even though their
                // names and registers follow ms; for ms = 3, БитоваяМаска_ТВ3 reads 207222.
                DefineMeasureParam(new MeasureParam($"БитоваяМаска_ТВ{ms}", regs_bs[ms - 1], true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
                DefineEquipEventGroup(MeasureParams[$"БитоваяМаска_ТВ{ms}"], new EquipEventGroup($"БитоваяМаска_ТВ{ms}", BitNumberStyleEnum.BitNumber));
                DefineMeasureParam(new MeasureParam($"МаскаДискрВыход_ТВ{ms}", regs_evout[ms - 1], true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
                DefineEquipEventGroup(MeasureParams[$"МаскаДискрВыход_ТВ{ms}"], new EquipEventGroup($"МаскаДискрВыход_ТВ{ms}", BitNumberStyleEnum.BitNumber));
            }

            #region Каналы измерений
            // A single group holds all five channels. It is defined before any channel because
            // each MeasureChannel is constructed with it.
            var measureChannelGroup = new MeasureChannelGroup();
            DefineMeasureChannelGroup(measureChannelGroup);
            for (var channelNumber = 1; channelNumber <= 5; channelNumber++)
            {
                // Every channel accepts the same list of eight scheme channel types, so any
                // channel can be placed in any of those roles.
                var measureChannel = new MeasureChannel(measureChannelGroup, channelNumber, $"Канал {channelNumber}", null,
                    SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.SO_out_rev, SchemeChannelTypeEnum.GVS_in,
                    SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV, SchemeChannelTypeEnum.Refill);
                DefineMeasureChannel(measureChannel);
                // Channel params take their registers from the five-entry arrays. With
                // channelNumber = 5, t_ИК5 uses 207322, P_ИК5 uses 207327, M_ИК5 uses 207291 and
                // V_ИК5 uses 207296.
                DefineMeasureParam(new MeasureParam(measureChannel, $"t_ИК{channelNumber}", regs_cch[channelNumber - 1], CommonParamEnum.Temperature));
                DefineMeasureParam(new MeasureParam(measureChannel, $"P_ИК{channelNumber}", regs_cp[channelNumber - 1], CommonParamEnum.Pressure));
                DefineMeasureParam(new MeasureParam(measureChannel, $"M_ИК{channelNumber}", regs_m[channelNumber - 1], CommonParamEnum.Weight));
                // OnDefineTable looks up t_ИК, P_ИК, M_ИК and V_ИК by name for channels 1 to 5, so
                // a rename here must be repeated in every layout there.
                DefineMeasureParam(new MeasureParam(measureChannel, $"V_ИК{channelNumber}", regs_v[channelNumber - 1], CommonParamEnum.Volume));
            }
            #endregion

            #region Настройка таблиц

            // Declares five time-keyed archive tables. Their ids are exactly the cases
            // OnDefineTable handles, so a table added here also needs a case there; otherwise the
            // default branch adds no fields for it. Tables 207353 and 207355 are both Day archives
            // but get different row layouts.
            DefineTable(new TableInfo(207352, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 2016, 64));
            DefineTable(new TableInfo(207353, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 384, 64));
            DefineTable(new TableInfo(207354, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 128, 64));
            DefineTable(new TableInfo(207355, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 384, 64));
            DefineTable(new TableInfo(207356, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 384, 64));
            #endregion
        }

        /// <inheritdoc/>
        protected override int OnGetVersionGroup(string version)
        {
            // A null, empty or whitespace-only version gives -1, and any other string gives 0, so
            // every non-blank version falls into one group. OnCheckEquipSettings turns -1 into the
            // NoVersion flag.
            if (StringHelper.IsNullOrWhiteSpace(version))
                return -1;
            return 0;
        }

        /// <summary>
        /// Copies the first parsed value of each response into the settings info, under the key the
        /// constructor gave that setting id. Responses with any other id fall through the switch
        /// and change nothing.
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            // Responses are handled in list order, so if two responses carry the same id, the
            // later one overwrites the earlier value.
            foreach (var rsp in responses)
            {
                // Parsing runs for every response, including those whose id matches no case below.
                var data = ResponseData.Parse(rsp);
                switch (rsp.ParamId)
                {
                    case 207000: // Серийный номер
                        // Stored in TempData instead of the settings indexer, so the serial number
                        // never takes part in the completeness check of OnCheckEquipSettings.
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = data.Values[0];
                        break;
                    case 207001: // Версия ПО
                        // This value is what OnGetSoftwareVersion returns later.
                        esProcessInfo.EquipSettingsInfo["SoftwareVersion"] = data.Values[0];
                        break;
                    case 207002: // Версия (исполнение)
                        esProcessInfo.EquipSettingsInfo["Version"] = data.Values[0];
                        break;
                    case 207003: // Отчетный день
                        // Stored exactly as received; the 1 to 31 range test happens only in
                        // OnCheckEquipSettings.
                        esProcessInfo.EquipSettingsInfo["ReportingDay"] = data.Values[0];
                        break;
                    case 207004: // Контрольная сумма ПО
                        esProcessInfo.EquipSettingsInfo["CrcSoftware"] = data.Values[0];
                        break;
                    case 207240: // CRC16 параметров ИК и ТВ в БД
                        esProcessInfo.EquipSettingsInfo["CrcSettings"] = data.Values[0];
                        break;
                    case 207241: // CRC всех параметров
                        esProcessInfo.EquipSettingsInfo["CrcSettings2"] = data.Values[0];
                        break;
                }
            }
        }
        /// <inheritdoc/>
        public override string OnGetSoftwareVersion(EquipSettingsInfo equipSettingsInfo) => equipSettingsInfo["SoftwareVersion"];

        /// <inheritdoc/>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            // The result starts at Ok and has flags OR-ed in, so several problems can be reported
            // together. For example, a blank Version plus a missing CrcSoftware yields NoVersion |
            // NoSettings.
            var result = EquipSettingsCheckResultEnum.Ok;

            if (OnGetVersionGroup(equipSettings.Version) == -1) result |= EquipSettingsCheckResultEnum.NoVersion;

            // Every key that OnProcessEquipSettingResponses fills through the indexer must be
            // present. A single null is enough for NoSettings, and the range test in the else
            // branch is then skipped.
            if (equipSettings["CrcSoftware"] == null ||
                equipSettings["SoftwareVersion"] == null ||
                equipSettings["Version"] == null ||
                equipSettings["ReportingDay"] == null ||
                equipSettings["CrcSettings"] == null ||
                equipSettings["CrcSettings2"] == null)
            {
                result |= EquipSettingsCheckResultEnum.NoSettings;
            }
            else
            {

                // The conversion runs only after the null check above. A non-numeric string makes
                // Convert.ToInt32 throw FormatException instead of setting a flag.
                var rd = Convert.ToInt32(equipSettings["ReportingDay"]);
                // Valid reporting days are 1 to 31. For example, "15" leaves the result unchanged,
                // while "0" or "32" adds NoSettings.
                if (rd <= 0 || rd > 31) result |= EquipSettingsCheckResultEnum.NoSettings;
            }

            return result;
        }

        /// <inheritdoc/>
        internal override void OnDefineTable(DefineTableEventArgs args)
                {
                    // The table id picks one of four row layouts, and each call appends that
                    // layout's fields to args in order.
                    var tid = args.Table.ParamId;
                    switch (tid)
                    {
                        // Although default comes first in the switch, it runs only when no case
                        // matches; it returns without adding any field.
                        default:
                            return;
                        // The hour, day and month tables 207352 to 207354 share one layout. In
                        // each RealDeviceDataType, the second argument equals the byte size of the
                        // device type and the third is the byte offset in the row. Each offset is
                        // the previous offset plus its size: Time takes 8 bytes at 0 and БД takes
                        // 4 bytes at 8.
                        case 207352: // Часовые
                        case 207353: // Суточные
                        case 207354: // Месячные
                            args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 8, 0)));
                            args.Fields.Add(new TableFieldInfo("БД", MeasureUnitTypeEnum.None, TableFieldDataType.UInt32, new RealDeviceDataType(typeof(uint), 4, 8)));
                            // СИ_ТВ1 to ТВ3 sit at offsets 12, 14 and 16, and ФР_ТВ1 to ТВ3 at 18,
                            // 20 and 22. Each is read as a 2-byte UInt16 and exposed as UInt32.
                            for (var systemIndex = 1; systemIndex <= 3; systemIndex++)
                                args.Fields.Add(new TableFieldInfo($"СИ_ТВ{systemIndex}", MeasureUnitTypeEnum.None, TableFieldDataType.UInt32, new RealDeviceDataType(typeof(UInt16), 2, (12 + (2 * (systemIndex - 1))))));
                            for (var systemIndex = 1; systemIndex <= 3; systemIndex++)
                                args.Fields.Add(new TableFieldInfo($"ФР_ТВ{systemIndex}", MeasureUnitTypeEnum.None, TableFieldDataType.UInt32, new RealDeviceDataType(typeof(UInt16), 2, (18 + (2 * (systemIndex - 1))))));
                            // 4-byte words start at offset 24: НСпоИК1 to 3 at 24, 28 and 32, and
                            // НСпоТВ1 to 3 at 36, 40 and 44. Each is registered as an event pair
                            // tied to the status-word param of the same name, whose event group
                            // supplies the bit texts.
                            for (var systemIndex = 1; systemIndex <= 3; systemIndex++)
                                args.DefineEventPair(new TableFieldInfo(MeasureParams[$"НСпоИК{systemIndex}"], $"НСпоИК{systemIndex}", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(uint), 4, (24 + (4 * (systemIndex - 1))))));
                            for (var systemIndex = 1; systemIndex <= 3; systemIndex++)
                                args.DefineEventPair(new TableFieldInfo(MeasureParams[$"НСпоТВ{systemIndex}"], $"НСпоТВ{systemIndex}", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(uint), 4, (36 + (4 * (systemIndex - 1))))));
                            // Tnr, Tos and Tns are uint seconds starting at offsets 48, 60 and 72,
                            // plus 4 per system. They are exposed as Double and registered through
                            // DefineMakeTotal rather than Fields.Add.
                            for (var systemIndex = 1; systemIndex <= 3; systemIndex++)
                                args.DefineMakeTotal(new TableFieldInfo(MeasureParams[$"Tnr_ТВ{systemIndex}"], $"Tnr_ТВ{systemIndex}", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, (48 + (4 * (systemIndex - 1))))));
                            for (var systemIndex = 1; systemIndex <= 3; systemIndex++)
                                args.DefineMakeTotal(new TableFieldInfo(MeasureParams[$"Tos_ТВ{systemIndex}"], $"Tos_ТВ{systemIndex}", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, (60 + (4 * (systemIndex - 1))))));
                            for (var systemIndex = 1; systemIndex <= 3; systemIndex++)
                                args.DefineMakeTotal(new TableFieldInfo(MeasureParams[$"Tns_ТВ{systemIndex}"], $"Tns_ТВ{systemIndex}", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, (72 + (4 * (systemIndex - 1))))));

                            // Instant values for the five channels are 4-byte floats added as
                            // plain fields: t_ИК1 to 5 at offsets 84 to 100, and P_ИК1 to 5 at 104
                            // to 120.
                            for (var systemIndex = 1; systemIndex <= 5; systemIndex++)
                                args.Fields.Add(new TableFieldInfo(MeasureParams[$"t_ИК{systemIndex}"], $"t_ИК{systemIndex}", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, (84 + (4 * (systemIndex - 1))))));
                            for (var systemIndex = 1; systemIndex <= 5; systemIndex++)
                                args.Fields.Add(new TableFieldInfo(MeasureParams[$"P_ИК{systemIndex}"], $"P_ИК{systemIndex}", MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, (104 + (4 * (systemIndex - 1))))));
                            // Totals continue as 4-byte floats: Qи at 124, Qс at 136, dM at 148,
                            // dV at 160, M_ИК1 to 5 at 172 to 188 and V_ИК1 to 5 at 192 to 208.
                            // The last field therefore ends at byte 212.
                            for (var systemIndex = 1; systemIndex <= 3; systemIndex++)
                                args.DefineMakeTotal(new TableFieldInfo(MeasureParams[$"Qи_ТВ{systemIndex}"], $"Qи_ТВ{systemIndex}", MeasureUnitTypeEnum.GigaJoule, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, (124 + (4 * (systemIndex - 1))))));
                            for (var systemIndex = 1; systemIndex <= 3; systemIndex++)
                                args.DefineMakeTotal(new TableFieldInfo(MeasureParams[$"Qс_ТВ{systemIndex}"], $"Qс_ТВ{systemIndex}", MeasureUnitTypeEnum.GigaJoule, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, (136 + (4 * (systemIndex - 1))))));
                            for (var systemIndex = 1; systemIndex <= 3; systemIndex++)
                                args.DefineMakeTotal(new TableFieldInfo(MeasureParams[$"dM_ТВ{systemIndex}"], $"dM_ТВ{systemIndex}", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, (148 + (4 * (systemIndex - 1))))));
                            for (var systemIndex = 1; systemIndex <= 3; systemIndex++)
                                args.DefineMakeTotal(new TableFieldInfo(MeasureParams[$"dV_ТВ{systemIndex}"], $"dV_ТВ{systemIndex}", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, (160 + (4 * (systemIndex - 1))))));
                            for (var systemIndex = 1; systemIndex <= 5; systemIndex++)
                                args.DefineMakeTotal(new TableFieldInfo(MeasureParams[$"M_ИК{systemIndex}"], $"M_ИК{systemIndex}", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, (172 + (4 * (systemIndex - 1))))));
                            for (var systemIndex = 1; systemIndex <= 5; systemIndex++)
                                args.DefineMakeTotal(new TableFieldInfo(MeasureParams[$"V_ИК{systemIndex}"], $"V_ИК{systemIndex}", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, (192 + (4 * (systemIndex - 1))))));
                            break;
                            
                        // Table 207355 keeps Time, БД, СИ and ФР at the offsets used above. From
                        // offset 24 it stores uint seconds and then 8-byte doubles, and every
                        // field goes through DefineMakeDelta with ZeroValue_100_000_000.
                        case 207355:
                            args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 8, 0)));
                            args.Fields.Add(new TableFieldInfo("БД", MeasureUnitTypeEnum.None, TableFieldDataType.UInt32, new RealDeviceDataType(typeof(uint), 4, 8)));
                            for (var systemIndex = 1; systemIndex <= 3; systemIndex++)
                                args.Fields.Add(new TableFieldInfo($"СИ_ТВ{systemIndex}", MeasureUnitTypeEnum.None, TableFieldDataType.UInt32, new RealDeviceDataType(typeof(UInt16), 2, (12 + (2 * (systemIndex - 1))))));
                            for (var systemIndex = 1; systemIndex <= 3; systemIndex++)
                                args.Fields.Add(new TableFieldInfo($"ФР_ТВ{systemIndex}", MeasureUnitTypeEnum.None, TableFieldDataType.UInt32, new RealDeviceDataType(typeof(UInt16), 2, (18 + (2 * (systemIndex - 1))))));
                            // The eight time groups take 12 bytes each, for three systems: Tnr at
                            // 24, Tfun at 36, Tmin at 48, Tmax at 60, Tdt at 72, Tpwr at 84, Tos
                            // at 96 and Tns at 108. Tns_ТВ3 ends at 120, where the doubles begin.
                            for (var systemIndex = 1; systemIndex <= 3; systemIndex++)
                                args.DefineMakeDelta(new TableFieldInfo(MeasureParams[$"Tnr_ТВ{systemIndex}"], $"Tnr_ТВ{systemIndex}", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, (24 + (4 * (systemIndex - 1))))), ZeroValue_100_000_000);
                            for (var systemIndex = 1; systemIndex <= 3; systemIndex++)
                                args.DefineMakeDelta(new TableFieldInfo(MeasureParams[$"Tfun_ТВ{systemIndex}"], $"Tfun_ТВ{systemIndex}", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, (36 + (4 * (systemIndex - 1))))), ZeroValue_100_000_000);
                            for (var systemIndex = 1; systemIndex <= 3; systemIndex++)
                                args.DefineMakeDelta(new TableFieldInfo(MeasureParams[$"Tmin_ТВ{systemIndex}"], $"Tmin_ТВ{systemIndex}", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, (48 + (4 * (systemIndex - 1))))), ZeroValue_100_000_000);
                            for (var systemIndex = 1; systemIndex <= 3; systemIndex++)
                                args.DefineMakeDelta(new TableFieldInfo(MeasureParams[$"Tmax_ТВ{systemIndex}"], $"Tmax_ТВ{systemIndex}", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, (60 + (4 * (systemIndex - 1))))), ZeroValue_100_000_000);
                            for (var systemIndex = 1; systemIndex <= 3; systemIndex++)
                                args.DefineMakeDelta(new TableFieldInfo(MeasureParams[$"Tdt_ТВ{systemIndex}"], $"Tdt_ТВ{systemIndex}", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, (72 + (4 * (systemIndex - 1))))), ZeroValue_100_000_000);
                            for (var systemIndex = 1; systemIndex <= 3; systemIndex++)
                                args.DefineMakeDelta(new TableFieldInfo(MeasureParams[$"Tpwr_ТВ{systemIndex}"], $"Tpwr_ТВ{systemIndex}", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, (84 + (4 * (systemIndex - 1))))), ZeroValue_100_000_000);
                            for (var systemIndex = 1; systemIndex <= 3; systemIndex++)
                                args.DefineMakeDelta(new TableFieldInfo(MeasureParams[$"Tos_ТВ{systemIndex}"], $"Tos_ТВ{systemIndex}", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, (96 + (4 * (systemIndex - 1))))), ZeroValue_100_000_000);
                            for (var systemIndex = 1; systemIndex <= 3; systemIndex++)
                                args.DefineMakeDelta(new TableFieldInfo(MeasureParams[$"Tns_ТВ{systemIndex}"], $"Tns_ТВ{systemIndex}", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, (108 + (4 * (systemIndex - 1))))), ZeroValue_100_000_000);
                            // Doubles step by 8 bytes: Qи at 120 to 136, Qс at 144 to 160, M_ИК at
                            // 168 to 200 and V_ИК at 208 to 240. A row of this table therefore
                            // ends at byte 248.
                            for (var systemIndex = 1; systemIndex <= 3; systemIndex++)
                                args.DefineMakeDelta(new TableFieldInfo(MeasureParams[$"Qи_ТВ{systemIndex}"], $"Qи_ТВ{systemIndex}", MeasureUnitTypeEnum.GigaJoule, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, (120 + (8 * (systemIndex - 1))))), ZeroValue_100_000_000);
                            for (var systemIndex = 1; systemIndex <= 3; systemIndex++)
                                args.DefineMakeDelta(new TableFieldInfo(MeasureParams[$"Qс_ТВ{systemIndex}"], $"Qс_ТВ{systemIndex}", MeasureUnitTypeEnum.GigaJoule, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, (144 + (8 * (systemIndex - 1))))), ZeroValue_100_000_000);
                            for (var systemIndex = 1; systemIndex <= 5; systemIndex++)
                                args.DefineMakeDelta(new TableFieldInfo(MeasureParams[$"M_ИК{systemIndex}"], $"M_ИК{systemIndex}", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, (168 + (8 * (systemIndex - 1))))), ZeroValue_100_000_000);
                            for (var systemIndex = 1; systemIndex <= 5; systemIndex++)
                                args.DefineMakeDelta(new TableFieldInfo(MeasureParams[$"V_ИК{systemIndex}"], $"V_ИК{systemIndex}", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, (208 + (8 * (systemIndex - 1))))), ZeroValue_100_000_000);
                            break;

                        // Table 207356 first repeats the 207352 layout field for field, from Time
                        // through V_ИК5 at offset 208.
                        case 207356:
                            args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 8, 0)));
                            args.Fields.Add(new TableFieldInfo("БД", MeasureUnitTypeEnum.None, TableFieldDataType.UInt32, new RealDeviceDataType(typeof(uint), 4, 8)));
                            for (var systemIndex = 1; systemIndex <= 3; systemIndex++)
                                args.Fields.Add(new TableFieldInfo($"СИ_ТВ{systemIndex}", MeasureUnitTypeEnum.None, TableFieldDataType.UInt32, new RealDeviceDataType(typeof(UInt16), 2, (12 + (2 * (systemIndex - 1))))));
                            for (var systemIndex = 1; systemIndex <= 3; systemIndex++)
                                args.Fields.Add(new TableFieldInfo($"ФР_ТВ{systemIndex}", MeasureUnitTypeEnum.None, TableFieldDataType.UInt32, new RealDeviceDataType(typeof(UInt16), 2, (18 + (2 * (systemIndex - 1))))));
                            for (var systemIndex = 1; systemIndex <= 3; systemIndex++)
                                args.DefineEventPair(new TableFieldInfo(MeasureParams[$"НСпоИК{systemIndex}"], $"НСпоИК{systemIndex}", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(uint), 4, (24 + (4 * (systemIndex - 1))))));
                            for (var systemIndex = 1; systemIndex <= 3; systemIndex++)
                                args.DefineEventPair(new TableFieldInfo(MeasureParams[$"НСпоТВ{systemIndex}"], $"НСпоТВ{systemIndex}", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(uint), 4, (36 + (4 * (systemIndex - 1))))));
                            for (var systemIndex = 1; systemIndex <= 3; systemIndex++)
                                args.DefineMakeTotal(new TableFieldInfo(MeasureParams[$"Tnr_ТВ{systemIndex}"], $"Tnr_ТВ{systemIndex}", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, (48 + (4 * (systemIndex - 1))))));
                            for (var systemIndex = 1; systemIndex <= 3; systemIndex++)
                                args.DefineMakeTotal(new TableFieldInfo(MeasureParams[$"Tos_ТВ{systemIndex}"], $"Tos_ТВ{systemIndex}", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, (60 + (4 * (systemIndex - 1))))));
                            for (var systemIndex = 1; systemIndex <= 3; systemIndex++)
                                args.DefineMakeTotal(new TableFieldInfo(MeasureParams[$"Tns_ТВ{systemIndex}"], $"Tns_ТВ{systemIndex}", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, (72 + (4 * (systemIndex - 1))))));

                            for (var systemIndex = 1; systemIndex <= 5; systemIndex++)
                                args.Fields.Add(new TableFieldInfo(MeasureParams[$"t_ИК{systemIndex}"], $"t_ИК{systemIndex}", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, (84 + (4 * (systemIndex - 1))))));
                            for (var systemIndex = 1; systemIndex <= 5; systemIndex++)
                                args.Fields.Add(new TableFieldInfo(MeasureParams[$"P_ИК{systemIndex}"], $"P_ИК{systemIndex}", MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, (104 + (4 * (systemIndex - 1))))));
                            for (var systemIndex = 1; systemIndex <= 3; systemIndex++)
                                args.DefineMakeTotal(new TableFieldInfo(MeasureParams[$"Qи_ТВ{systemIndex}"], $"Qи_ТВ{systemIndex}", MeasureUnitTypeEnum.GigaJoule, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, (124 + (4 * (systemIndex - 1))))));
                            for (var systemIndex = 1; systemIndex <= 3; systemIndex++)
                                args.DefineMakeTotal(new TableFieldInfo(MeasureParams[$"Qс_ТВ{systemIndex}"], $"Qс_ТВ{systemIndex}", MeasureUnitTypeEnum.GigaJoule, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, (136 + (4 * (systemIndex - 1))))));
                            for (var systemIndex = 1; systemIndex <= 3; systemIndex++)
                                args.DefineMakeTotal(new TableFieldInfo(MeasureParams[$"dM_ТВ{systemIndex}"], $"dM_ТВ{systemIndex}", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, (148 + (4 * (systemIndex - 1))))));
                            for (var systemIndex = 1; systemIndex <= 3; systemIndex++)
                                args.DefineMakeTotal(new TableFieldInfo(MeasureParams[$"dV_ТВ{systemIndex}"], $"dV_ТВ{systemIndex}", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, (160 + (4 * (systemIndex - 1))))));
                            for (var systemIndex = 1; systemIndex <= 5; systemIndex++)
                                args.DefineMakeTotal(new TableFieldInfo(MeasureParams[$"M_ИК{systemIndex}"], $"M_ИК{systemIndex}", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, (172 + (4 * (systemIndex - 1))))));
                            for (var systemIndex = 1; systemIndex <= 5; systemIndex++)
                                args.DefineMakeTotal(new TableFieldInfo(MeasureParams[$"V_ИК{systemIndex}"], $"V_ИК{systemIndex}", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, (192 + (4 * (systemIndex - 1))))));

                            // A second set follows, passed through DefineMakeDelta with
                            // ZeroValue_100_000_000 at the 207355 offsets from 24 to 248. Each
                            // field reads the same param as a field above but under a name
                            // containing итог, so the two sets stay distinct. For example, with
                            // systemIndex = 1 this first loop adds Tnr_итог_ТВ1, 4 bytes at offset
                            // 24.
                            for (var systemIndex = 1; systemIndex <= 3; systemIndex++)
                                args.DefineMakeDelta(new TableFieldInfo(MeasureParams[$"Tnr_ТВ{systemIndex}"], $"Tnr_итог_ТВ{systemIndex}", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, (24 + (4 * (systemIndex - 1))))), ZeroValue_100_000_000);
                            for (var systemIndex = 1; systemIndex <= 3; systemIndex++)
                                args.DefineMakeDelta(new TableFieldInfo(MeasureParams[$"Tfun_ТВ{systemIndex}"], $"Tfun_итог_ТВ{systemIndex}", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, (36 + (4 * (systemIndex - 1))))), ZeroValue_100_000_000);
                            for (var systemIndex = 1; systemIndex <= 3; systemIndex++)
                                args.DefineMakeDelta(new TableFieldInfo(MeasureParams[$"Tmin_ТВ{systemIndex}"], $"Tmin_итог_ТВ{systemIndex}", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, (48 + (4 * (systemIndex - 1))))), ZeroValue_100_000_000);
                            for (var systemIndex = 1; systemIndex <= 3; systemIndex++)
                                args.DefineMakeDelta(new TableFieldInfo(MeasureParams[$"Tmax_ТВ{systemIndex}"], $"Tmax_итог_ТВ{systemIndex}", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, (60 + (4 * (systemIndex - 1))))), ZeroValue_100_000_000);
                            for (var systemIndex = 1; systemIndex <= 3; systemIndex++)
                                args.DefineMakeDelta(new TableFieldInfo(MeasureParams[$"Tdt_ТВ{systemIndex}"], $"Tdt_итог_ТВ{systemIndex}", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, (72 + (4 * (systemIndex - 1))))), ZeroValue_100_000_000);
                            for (var systemIndex = 1; systemIndex <= 3; systemIndex++)
                                args.DefineMakeDelta(new TableFieldInfo(MeasureParams[$"Tpwr_ТВ{systemIndex}"], $"Tpwr_итог_ТВ{systemIndex}", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, (84 + (4 * (systemIndex - 1))))), ZeroValue_100_000_000);
                            for (var systemIndex = 1; systemIndex <= 3; systemIndex++)
                                args.DefineMakeDelta(new TableFieldInfo(MeasureParams[$"Tos_ТВ{systemIndex}"], $"Tos_итог_ТВ{systemIndex}", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, (96 + (4 * (systemIndex - 1))))), ZeroValue_100_000_000);
                            for (var systemIndex = 1; systemIndex <= 3; systemIndex++)
                                args.DefineMakeDelta(new TableFieldInfo(MeasureParams[$"Tns_ТВ{systemIndex}"], $"Tns_итог_ТВ{systemIndex}", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, (108 + (4 * (systemIndex - 1))))), ZeroValue_100_000_000);
                            for (var systemIndex = 1; systemIndex <= 3; systemIndex++)
                                args.DefineMakeDelta(new TableFieldInfo(MeasureParams[$"Qи_ТВ{systemIndex}"], $"Qи_итог_ТВ{systemIndex}", MeasureUnitTypeEnum.GigaJoule, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, (120 + (8 * (systemIndex - 1))))), ZeroValue_100_000_000);
                            for (var systemIndex = 1; systemIndex <= 3; systemIndex++)
                                args.DefineMakeDelta(new TableFieldInfo(MeasureParams[$"Qс_ТВ{systemIndex}"], $"Qс_итог_ТВ{systemIndex}", MeasureUnitTypeEnum.GigaJoule, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, (144 + (8 * (systemIndex - 1))))), ZeroValue_100_000_000);
                            for (var systemIndex = 1; systemIndex <= 5; systemIndex++)
                                args.DefineMakeDelta(new TableFieldInfo(MeasureParams[$"M_ИК{systemIndex}"], $"M_итог_ИК{systemIndex}", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, (168 + (8 * (systemIndex - 1))))), ZeroValue_100_000_000);
                            for (var systemIndex = 1; systemIndex <= 5; systemIndex++)
                                args.DefineMakeDelta(new TableFieldInfo(MeasureParams[$"V_ИК{systemIndex}"], $"V_итог_ИК{systemIndex}", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, (208 + (8 * (systemIndex - 1))))), ZeroValue_100_000_000);
                            break;
                    }
                }
        /// <inheritdoc/>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            #region Группа НСпоИК1-ИК3
            // Called once per event group, with the group name set in the constructor choosing the
            // branch. The four prefix tests cover the numbered groups for all three systems, and
            // the two remaining groups are matched exactly, so each of the fourteen groups lands
            // in exactly one branch.
            if (args.EquipEventGroup.Name.StartsWith("НСпоИК"))
            {
                // Most conditions take four consecutive codes, one per channel; codes 0x15 to 0x17
                // are not defined here. Only the volume-flow, temperature and
                // temperature-difference entries are given a common meaning through DefineMeaning.
                args.DefineEquipEvent(0x00, "Сбой измерения избыточного давления, канал 1");
                args.DefineEquipEvent(0x01, "Сбой измерения избыточного давления, канал 2");
                args.DefineEquipEvent(0x02, "Сбой измерения избыточного давления, канал 3");
                args.DefineEquipEvent(0x03, "Сбой измерения избыточного давления, канал 4");
                args.DefineEquipEvent(0x04, "Объёмный расход меньше минимального, канал 1").DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_ExpenseVolume_Lo);
                args.DefineEquipEvent(0x05, "Объёмный расход меньше минимального, канал 2").DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_ExpenseVolume_Lo);
                args.DefineEquipEvent(0x06, "Объёмный расход меньше минимального, канал 3").DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_ExpenseVolume_Lo);
                args.DefineEquipEvent(0x07, "Объёмный расход меньше минимального, канал 4").DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_ExpenseVolume_Lo);
                args.DefineEquipEvent(0x08, "Объёмный расход больше максимального, канал 1").DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_ExpenseVolume_Hi);
                args.DefineEquipEvent(0x09, "Объёмный расход больше максимального, канал 2").DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_ExpenseVolume_Hi);
                args.DefineEquipEvent(0x0A, "Объёмный расход больше максимального, канал 3").DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_ExpenseVolume_Hi);
                args.DefineEquipEvent(0x0B, "Объёмный расход больше максимального, канал 4").DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_ExpenseVolume_Hi);
                args.DefineEquipEvent(0x0C, "Сбой измерения температуры, канал 1").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature);
                args.DefineEquipEvent(0x0D, "Сбой измерения температуры, канал 2").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature);
                args.DefineEquipEvent(0x0E, "Сбой измерения температуры, канал 3").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature);
                args.DefineEquipEvent(0x0F, "Сбой измерения температуры, канал 4").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature);
                args.DefineEquipEvent(0x10, "Сбой (по частоте) канала измерения расхода, канал 1");
                args.DefineEquipEvent(0x11, "Сбой (по частоте) канала измерения расхода, канал 2");
                args.DefineEquipEvent(0x12, "Сбой (по частоте) канала измерения расхода, канал 3");
                args.DefineEquipEvent(0x13, "Сбой (по частоте) канала измерения расхода, канал 4");
                args.DefineEquipEvent(0x14, "Разность температур меньше ∆tmin").DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_DifferenceOfTemperatures_Lo);
                args.DefineEquipEvent(0x18, "Сбой питания ПР, канал 1");
                args.DefineEquipEvent(0x19, "Сбой питания ПР, канал 2");
                args.DefineEquipEvent(0x1A, "Сбой питания ПР, канал 3");
                args.DefineEquipEvent(0x1B, "Сбой питания ПР, канал 4");
                args.DefineEquipEvent(0x1C, "Регистрация сигнала функционального отказа на дискретном входе с ПР, канал 1");
                args.DefineEquipEvent(0x1D, "Регистрация сигнала функционального отказа на дискретном входе с ПР, канал 2");
                args.DefineEquipEvent(0x1E, "Регистрация сигнала функционального отказа на дискретном входе с ПР, канал 3");
                args.DefineEquipEvent(0x1F, "Регистрация сигнала функционального отказа на дискретном входе с ПР, канал 4");
            }
            #endregion
            #region Группа НСпоТВ1-ТВ3
            if (args.EquipEventGroup.Name.StartsWith("НСпоТВ"))
            {
                // Codes 0 to 11 are defined, with 3 left out, and none of them is given a common
                // meaning.
                args.DefineEquipEvent(0, "Отрицательное значение количества тепловой энергии за час");
                args.DefineEquipEvent(1, "Отрицательное справочное значение количества тепловой энергии за час");
                args.DefineEquipEvent(2, "Значение часовых разности масс больше небаланса");
                args.DefineEquipEvent(4, "Значение часового объёма меньше нижней границы, канал 1");
                args.DefineEquipEvent(5, "Значение часового объёма меньше нижней границы, канал 2");
                args.DefineEquipEvent(6, "Значение часового объёма меньше нижней границы, канал 3");
                args.DefineEquipEvent(7, "Значение часового объёма меньше нижней границы, канал 4");
                args.DefineEquipEvent(8, "Значение часового объёма больше верхней границы, канал 1");
                args.DefineEquipEvent(9, "Значение часового объёма больше верхней границы, канал 2");
                args.DefineEquipEvent(10, "Значение часового объёма больше верхней границы, канал 3");
                args.DefineEquipEvent(11, "Значение часового объёма больше верхней границы, канал 4");
            }
            #endregion
            #region Группа БитоваяМаска_ТВ1-ТВ3
            if (args.EquipEventGroup.Name.StartsWith("БитоваяМаска_ТВ"))
            {
                // Defines bits 0 to 9. The МаскаДискрВыход_ТВ branch below uses the same bit
                // numbers for conditions in the same order, but the two branches are defined
                // separately.
                args.DefineEquipEvent(0, "Наличие отказа датчиков температуры");
                args.DefineEquipEvent(1, "Наличие отказа датчиков давления");
                args.DefineEquipEvent(2, "Отказ ПП");
                args.DefineEquipEvent(3, "Нет питания ПП");
                args.DefineEquipEvent(4, "Разность температур меньше минимальной");
                args.DefineEquipEvent(5, "Расход вне диапазона");
                args.DefineEquipEvent(6, "Отрицательное значение теплоты");
                args.DefineEquipEvent(7, "Разность масс вне диапазона");
                args.DefineEquipEvent(8, "Часовой объем вне диапазона");
                args.DefineEquipEvent(9, "Отрицательное значение справочной теплоты");
            }
            #endregion
            #region Группа МаскаДискрВыход_ТВ1-ТВ3
            if (args.EquipEventGroup.Name.StartsWith("МаскаДискрВыход_ТВ"))
            {
                args.DefineEquipEvent(0, "Наличие отказа датчиков температуры");
                args.DefineEquipEvent(1, "Наличие отказа датчиков давления");
                args.DefineEquipEvent(2, "Отказ ПР");
                args.DefineEquipEvent(3, "Нет питания ПР");
                args.DefineEquipEvent(4, "dt < dt_min");
                args.DefineEquipEvent(5, "Расход вне диапазона");
                args.DefineEquipEvent(6, "Отрицательное значение теплоты");
                args.DefineEquipEvent(7, "Разность масс вне диапазона");
                args.DefineEquipEvent(8, "Набранный объем за час вне диапазона");
                args.DefineEquipEvent(9, "Отрицательное значение справочной теплоты");
            }
            #endregion
            #region Группа МаскаСистемныхНС
            // An exact name match; only bits 24, 25, 30 and 31 of this word get a description.
            if (args.EquipEventGroup.Name == "МаскаСистемныхНС")
            {
                args.DefineEquipEvent(24, "Сигнал нет питания ПР");
                args.DefineEquipEvent(25, "Сигнал СФО");
                args.DefineEquipEvent(30, "Низкий уровень заряда батареи");
                args.DefineEquipEvent(31, "Питание от батареи");
            }
            #endregion
            #region Группа ТекущиеПроцессы
            // Each code from 0 to 31 gets a text, so no bit of this group is left without a
            // description.
            if (args.EquipEventGroup.Name == "ТекущиеПроцессы")
            {
                args.DefineEquipEvent(0, "Новый час");
                args.DefineEquipEvent(1, "Пора сохранять архивы");
                args.DefineEquipEvent(2, "Идет процедура сохранения архивов");
                args.DefineEquipEvent(3, "Идет расчет");
                args.DefineEquipEvent(4, "Режим «Поверка»");
                args.DefineEquipEvent(5, "Отсутствует внешнеее питание");
                args.DefineEquipEvent(6, "Отсутствует питание ПП");
                args.DefineEquipEvent(7, "Нормальный заряд батареи");
                args.DefineEquipEvent(8, "Новая команда по последовательному интерфейсу");
                args.DefineEquipEvent(9, "Изменение параметров для отложенного сохранения");
                args.DefineEquipEvent(10, "Смена режима для ЖКИ");
                args.DefineEquipEvent(11, "Смена режима питания");
                args.DefineEquipEvent(12, "Режим питания c засыпанием");
                args.DefineEquipEvent(13, "Отключено питание ЖКИ");
                args.DefineEquipEvent(14, "Режим ЖКИ");
                args.DefineEquipEvent(15, "Отображение меню отображения времени");
                args.DefineEquipEvent(16, "Мерцания признака НС");
                args.DefineEquipEvent(17, "Идет запись на карту памяти");
                args.DefineEquipEvent(18, "Процедура очистки архивов и счетчиков");
                args.DefineEquipEvent(19, "Перезагрузка USART");
                args.DefineEquipEvent(20, "Обновить время");
                args.DefineEquipEvent(21, "Результат после записи на SD карту: ОК");
                args.DefineEquipEvent(22, "Результат после записи на SD карту: нет карты памяти");
                args.DefineEquipEvent(23, "Результат после записи на SD карту: файл не открывается");
                args.DefineEquipEvent(24, "Результат после записи на SD карту: ошибка записи");
                args.DefineEquipEvent(25, "Перевод часов назад");
                args.DefineEquipEvent(26, "Заводской доступ");
                args.DefineEquipEvent(27, "Защелка по низкому питанию батареи");
                args.DefineEquipEvent(28, "Ошибка в работе АЦП");
                args.DefineEquipEvent(29, "Процедура автоматической смены БД");
                args.DefineEquipEvent(30, "Обмен данными по последовательным интерфейсам");
                args.DefineEquipEvent(31, "Переполнение даты");
            }
            #endregion
        }

        /// <inheritdoc/>
        protected override TableRowTimeTypeEnum OnGetTableRowTimeType(TableInfo tableInfo)
        {
            // Every table reports row time as EndOfInterval, whatever its archive type; tableInfo
            // is not consulted.
            return TableRowTimeTypeEnum.EndOfInterval;
        }
    }
}
