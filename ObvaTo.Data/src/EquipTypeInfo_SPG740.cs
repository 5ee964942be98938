/*
 * Describes one two-channel gas-metering device type for the ObvaTo data layer. The constructor
 * registers everything in a fixed order: device settings, measurement parameters, event groups,
 * then archive tables. Later hooks look those objects up by name. Settings replies are stored by
 * OnProcessEquipSettingResponses and validated by OnCheckEquipSettings. OnDefineTable builds each
 * archive's field list from the named parameters, and GetTableFieldSettings picks a concrete
 * pressure unit per field. OnGetEquipEvents attaches bit meanings to the two status-word event
 * groups, using the channels created in the constructor. Renaming a parameter here therefore has
 * to be mirrored in every lookup that uses it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.Transport;


namespace ObvaTo.Data
{
    /// <summary>
    /// Sealed device description built on EquipTypeInfoM4Extended; all of its static metadata is
    /// created once, in the constructor, and the overrides below only read it back.
    /// </summary>
    public sealed class EquipTypeInfo_SPG740 : EquipTypeInfoM4Extended
    {
        /// <summary>
        /// Runs the base constructor first, then defines settings, parameters, event groups and
        /// tables. Parameters must exist before the event-group definitions and the later
        /// MeasureParams lookups can find them.
        /// </summary>
        internal EquipTypeInfo_SPG740(EquipTypeInfoSettings settings)
            : base(settings)
        {
            #region Свойства и настройки
            // Capability is a flag combination, so this type declares both current parameter reads
            // and archive reads at once.
            Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;

            // The serial number setting is defined without a value type, unlike most settings
            // below. Its reply is stored in TempData rather than through the settings indexer, so
            // OnCheckEquipSettings never inspects it.
            DefineSettings(new EquipSettingParam(196127, EquipSettingParamPurposeEnum.All,
                null, "SerialNumber", "Заводской номер прибора"));

            // Reused holder for each list-typed setting, so its values dictionary can be filled
            // right after DefineSettings returns it.
            EquipSettingParam param;

            // DefineSettings returns the parameter it registered, which lets ReadOnly be set on
            // the same expression.
            DefineSettings(new EquipSettingParam(196000, EquipSettingParamPurposeEnum.All,
                null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.String))
                .ReadOnly = true;
            // List values are keyed by the raw string code ("0", "1"), matching the strings that
            // OnProcessEquipSettingResponses stores for this setting.
            param = DefineSettings(new EquipSettingParam(196001, EquipSettingParamPurposeEnum.All,
    null, "Mode", "Схема потребления", EquipSettingParamValueTypeEnum.List));

            // Two consumption schemes, codes 0 and 1; OnCheckEquipSettings only checks that some
            // Mode value is present, not that it is one of these keys.
            param.values.Add("0", "СП0");
            param.values.Add("1", "СП1");

            // First of four pressure-unit settings. All four use the same code list 0–3, in the
            // same order as the switch cases in GetTableFieldSettings (0 kPa, 1 MPa, 2 kgf/cm², 3
            // kgf/m²).
            param = DefineSettings(new EquipSettingParam(196061, EquipSettingParamPurposeEnum.All,
null, "UnitCode1", "Единицы измерения давления 1", EquipSettingParamValueTypeEnum.List));

            param.values.Add("0", "кПа");
            param.values.Add("1", "МПа");
            param.values.Add("2", "кгс/см2");
            param.values.Add("3", "кгс/м2");


            // Second pressure-unit list, same codes as UnitCode1; GetTableFieldSettings applies it
            // to the P2 fields through Units2.
            param = DefineSettings(new EquipSettingParam(196078, EquipSettingParamPurposeEnum.All,
null, "UnitCode2", "Единицы измерения давления 2", EquipSettingParamValueTypeEnum.List));

            param.values.Add("0", "кПа");
            param.values.Add("1", "МПа");
            param.values.Add("2", "кгс/см2");
            param.values.Add("3", "кгс/м2");


            // Differential-pressure unit list; GetTableFieldSettings uses Units3 for the dP1
            // fields, which exist only on channel 1.
            param = DefineSettings(new EquipSettingParam(196066, EquipSettingParamPurposeEnum.All,
null, "UnitCode3", "Единицы измерения перепада давления", EquipSettingParamValueTypeEnum.List));

            param.values.Add("0", "кПа");
            param.values.Add("1", "МПа");
            param.values.Add("2", "кгс/см2");
            param.values.Add("3", "кгс/м2");

            // Barometric-pressure unit list; GetTableFieldSettings uses Units4 for the Pб fields.
            param = DefineSettings(new EquipSettingParam(196015, EquipSettingParamPurposeEnum.All,
null, "UnitCode4", "Единицы измерения барометрического давления", EquipSettingParamValueTypeEnum.List));

            param.values.Add("0", "кПа");
            param.values.Add("1", "МПа");
            param.values.Add("2", "кгс/см2");
            param.values.Add("3", "кгс/м2");

            // The ids 196008 and 196007 are also registered below as the ContractTime and
            // ContractDay measurement parameters, so both settings and current values refer to the
            // same device parameter. OnCheckEquipSettings accepts hours 0–23 and days 1–28.
            DefineSettings(new EquipSettingParam(196008, EquipSettingParamPurposeEnum.All,
                null, "ReportingHour", "Отчетный час"));
            DefineSettings(new EquipSettingParam(196007, EquipSettingParamPurposeEnum.All,
                null, "ReportingDay", "Отчетный день"));

            // The two checksum ids 196130 and 196131 are likewise reused as the КС and КСПО
            // measurement parameters further down; here they are read-only settings that must be
            // present for the settings check to pass.
            DefineSettings(new EquipSettingParam(196130, EquipSettingParamPurposeEnum.All,
                null, "CrcSettings", "Контрольный код настроечной БД"))
                .ReadOnly = true;

            DefineSettings(new EquipSettingParam(196131, EquipSettingParamPurposeEnum.All,
                null, "CrcSoftware", "Контрольная сумма ПО"))
                .ReadOnly = true;

            #endregion Свойства и настройки

            #region Параметры измерений

            // Marks the whole measurement scheme as a gas system; the channels created below use
            // the matching GS channel type.
            SchemeSystemType = SchemeSystemTypeEnum.GS;

            // Each array holds the parameter ids for channel 1 at index 0 and channel 2 at index
            // 1; the loop indexes them with i - 1, so i = 2 picks 196098 here.
            int[] ParamIs_Qр = new int[] { 196091, 196098 };
            int[] ParamIs_Q = new int[] { 196092, 196099 };
            int[] ParamIs_P = new int[] { 196093, 196100 };
            int[] ParamIs_t = new int[] { 196094, 196101 };
            int[] ParamIs_Ksg = new int[] { 196095, 196102 };
            int[] ParamIs_Kpr = new int[] { 196096, 196103 };
            int[] ParamIs_Vp = new int[] { 196109, 196111 };
            int[] ParamIs_V = new int[] { 196110, 196112 };

            // Device-wide parameters attached to no measurement system: clock, contract hour/day
            // and the two checksums.
            DefineMeasureParam(new MeasureParam("Time", 196085, CommonParamEnum.DateTime));
            DefineMeasureParam(new MeasureParam("ContractTime", 196008, CommonParamEnum.ContractTime));
            DefineMeasureParam(new MeasureParam("ContractDay", 196007, CommonParamEnum.ContractDay));
            DefineMeasureParam(new MeasureParam("КС", 196130, CommonParamEnum.CrcSettings));
            DefineMeasureParam(new MeasureParam("КСПО", 196131, CommonParamEnum.CrcSoftware));

            // Single measurement system number 1; both channels and the system-level parameters
            // below are attached to it.
            var ms = new MeasureSystem(1, "ИС");
            DefineMeasureSystem(ms);
           

           // system
            DefineMeasureParam(new MeasureParam(ms, "Ти", 196106, CommonParamGroupEnum.TimeWork));
            // НС and ДС are status words in binary format; the event groups defined later hang off
            // these two parameters and decode their bits in OnGetEquipEvents.
            DefineMeasureParam(new MeasureParam(ms, "НС", 196089, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            DefineMeasureParam(new MeasureParam(ms, "ДС", 196090, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            // System-level flow, barometric pressure and volumes; table definitions look these up
            // as "Q", "Pб", "V" and "Vп".
            DefineMeasureParam(new MeasureParam(ms, "Q", 196087, CommonParamEnum.ExpenseVolumeStandartGas));
            DefineMeasureParam(new MeasureParam(ms, "Pб", 196088, CommonParamEnum.PressureBarometric));
            DefineMeasureParam(new MeasureParam(ms, "V", 196104, CommonParamEnum.VolumeWorkGas));
            DefineMeasureParam(new MeasureParam(ms, "Vп", 196105, CommonParamEnum.VolumeMoreLimitGas));



            // channels
            var mc = new MeasureChannelGroup();
            // The channel group is registered before any channel that refers to it.
            DefineMeasureChannelGroup(mc);

            // Creates channels 1 and 2. Every parameter name gets the channel number as a suffix
            // (i = 2 gives "P2" with id 196100), and those exact names are what OnDefineTable
            // passes to MeasureParams.
            for (int i = 1; i <= 2; i++)
            {
                // Channel numbers 1 and 2 set here become the dictionary keys that
                // OnGetEquipEvents uses for mc[1] and mc[2].
                var ch = new MeasureChannel(mc, i, $"Канал {i}", ms, SchemeChannelTypeEnum.GS);
                DefineMeasureChannel(ch);
                DefineMeasureParam(new MeasureParam(ch, "Qр" + i.ToString(), ParamIs_Qр[i - 1], CommonParamEnum.ExpenseVolumeWork));
                DefineMeasureParam(new MeasureParam(ch, "Q" + i.ToString(), ParamIs_Q[i - 1], CommonParamEnum.ExpenseVolumeStandart));
                DefineMeasureParam(new MeasureParam(ch, "P" + i.ToString(), ParamIs_P[i - 1], CommonParamEnum.Pressure));
                DefineMeasureParam(new MeasureParam(ch, "t" + i.ToString(), ParamIs_t[i - 1], CommonParamEnum.Temperature));
                DefineMeasureParam(new MeasureParam(ch, "Vp" + i.ToString(), ParamIs_Vp[i - 1], CommonParamEnum.VolumeWork));
                DefineMeasureParam(new MeasureParam(ch, "V" + i.ToString(), ParamIs_V[i - 1], CommonParamEnum.VolumeStandart));
                // The Ксж and Кпр coefficients are defined without a CommonParamEnum tag, unlike
                // the other channel parameters.
                DefineMeasureParam(new MeasureParam(ch, "Ксж" + i.ToString(), ParamIs_Ksg[i - 1]));
                DefineMeasureParam(new MeasureParam(ch, "Кпр" + i.ToString(), ParamIs_Kpr[i - 1]));

                // Only channel 1 gets a differential-pressure parameter, so "dP1" is the sole dP
                // name available to the table definitions and no "dP2" exists.
                if (i == 1)
                {
                    DefineMeasureParam(new MeasureParam(ch, "dP1", 196097, CommonParamEnum.DifferenceOfPressure));
                }
            }

            #endregion Параметры измерений

            #region Группировка и свойства событий прибора

            // Event groups are bound to the already defined status-word parameters. Their names
            // start with "НС" and "ДС", which is the prefix test OnGetEquipEvents uses to supply
            // bit definitions.
            DefineEquipEventGroup(MeasureParams["НС"], new EquipEventGroup("НС", BitNumberStyleEnum.BitNumber));
            DefineEquipEventGroup(MeasureParams["ДС"], new EquipEventGroup("ДС", BitNumberStyleEnum.BitNumber));
        
            #endregion Группировка и свойства событий прибора

            #region Определение таблиц

            // Six archive tables, all time-keyed. The arguments are the table id, key type, a
            // boolean flag, archive kind, a record count (2016 hourly, 400 daily, 100 monthly,
            // 2000 for the last two) and 0. OnDefineTable supplies fields for 196132–196135; its
            // switch has no case for 196136 or 196137.
            DefineTable(new TableInfo(196132, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 2016, 0));
            DefineTable(new TableInfo(196133, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 400, 0));
            DefineTable(new TableInfo(196134, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 100, 0));
            DefineTable(new TableInfo(196135, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 400, 0));
            DefineTable(new TableInfo(196136, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 2000, 0));
            DefineTable(new TableInfo(196137, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 2000, 0));


            #endregion Определение таблиц
        }

        /// <summary>
        /// Starts from Ok and ORs in NoSettings for each failed check, so several failures still
        /// yield a single NoSettings flag. Version and SerialNumber are not examined.
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            var result = EquipSettingsCheckResultEnum.Ok;

            // Any of the seven list and checksum settings being null is enough to mark the
            // settings as missing; their contents are not range-checked here.
            if (equipSettings["Mode"] == null ||
                equipSettings["UnitCode1"] == null ||
                equipSettings["UnitCode2"] == null ||
                equipSettings["UnitCode3"] == null ||
                equipSettings["UnitCode4"] == null ||
                equipSettings["CrcSettings"] == null ||
                equipSettings["CrcSoftware"] == null)
            {
                result |= EquipSettingsCheckResultEnum.NoSettings;
            }

            {
                // The reporting hour must be a non-default string that parses as an integer from 0
                // to 23. For example "7" passes, while "24" or "abc" add NoSettings.
                string ss = equipSettings["ReportingHour"];
                int tmp;
                // The || chain short-circuits, so tmp is compared only after TryParse has
                // succeeded and assigned it.
                if (
                    VspCommonHelper.IsNullOrDefaultValue(ss) ||
                    !int.TryParse(ss, out tmp) ||
                    tmp < 0 || tmp > 23
                    )
                {
                    result |= EquipSettingsCheckResultEnum.NoSettings;
                }
            }

            {
                // The reporting day must parse to an integer from 1 to 28. "28" passes and "29"
                // fails, so days 29–31 are treated as missing settings.
                string ss = equipSettings["ReportingDay"];
                int tmp;
                if (
                    VspCommonHelper.IsNullOrDefaultValue(ss) ||
                    !int.TryParse(ss, out tmp) ||
                    tmp < 1 || tmp > 28
                    )
                {
                    result |= EquipSettingsCheckResultEnum.NoSettings;
                }
            }

            return result;
        }

        /// <summary>
        /// Fills the settings object from device replies. Each reply is parsed and dispatched on
        /// its parameter id, and only the first parsed value is stored. Ids without a case are
        /// silently skipped, and a later reply with the same id overwrites the earlier value.
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, System.Collections.Generic.List<RequestDef> responses)
        {
            foreach (var request in responses)
            {
                // Parsing happens before the switch, so it also runs for replies whose ids are
                // then ignored.
                var resp = ResponseData.Parse(request);
                switch (request.ParamId)
                {
                    case 196000:
                        // Stored under the same key names used in the constructor's DefineSettings
                        // calls and read back by OnCheckEquipSettings; the trailing comments give
                        // the device-side type of each value.
                        esProcessInfo.EquipSettingsInfo["Version"] = resp.Values[0]; //string
                        break;
                    case 196127:
                        // The serial number goes into TempData instead of the settings indexer, so
                        // it is kept apart from the values that the settings check validates.
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = resp.Values[0];
                        break;
                    case 196001:
                        esProcessInfo.EquipSettingsInfo["Mode"] = resp.Values[0]; // Byte
                        break;
                    case 196061:
                        esProcessInfo.EquipSettingsInfo["UnitCode1"] = resp.Values[0]; // Byte 
                        break;
                    case 196078:
                        esProcessInfo.EquipSettingsInfo["UnitCode2"] = resp.Values[0]; // Byte 
                        break;
                    case 196066:
                        esProcessInfo.EquipSettingsInfo["UnitCode3"] = resp.Values[0]; // Byte 
                        break;
                    case 196015:
                        esProcessInfo.EquipSettingsInfo["UnitCode4"] = resp.Values[0]; // Byte 
                        break;
                    case 196008:
                        // The reporting hour and day are stored unconverted; OnCheckEquipSettings
                        // later parses these same strings and range-checks them.
                        esProcessInfo.EquipSettingsInfo["ReportingHour"] = resp.Values[0]; // Byte 
                        break;
                    case 196007:
                        esProcessInfo.EquipSettingsInfo["ReportingDay"] = resp.Values[0]; // Byte
                        break;
                    case 196130:
                        esProcessInfo.EquipSettingsInfo["CrcSettings"] = resp.Values[0]; // UInt16
                        break;
                    case 196131:
                        esProcessInfo.EquipSettingsInfo["CrcSoftware"] = resp.Values[0]; // UInt16
                        break;
                 
                }

            }
        }

        /// <summary>
        /// Builds the field list of an archive table, chosen by the table's parameter id. Volume
        /// and time counters are registered through DefineMakeTotal in some layouts and through
        /// DefineMakeDelta with a 1 000 000 000 limit in others. Status words are always added as
        /// event pairs.
        /// </summary>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            switch (args.Table.ParamId)
            {
                // Hourly (196132) and monthly (196134) tables fall through to the same layout.
                case 196132: // Почасовой                    
                case 196134: // Ежемесячный
                    #region Накопление дискретных параметров
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    // СП, СТ1 and СТ2 fields are created by name only, without a MeasureParams
                    // entry.
                    args.Fields.Add(new TableFieldInfo("СП", TableFieldDataType.Int32));
                    // Pressure fields carry the Pressure unit group instead of a fixed unit.
                    // GetTableFieldSettings later chooses the concrete unit for fields whose
                    // settings hold that group, matching on names such as "Pб".
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Pб"], "Pб", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                    // Counters in this layout go through DefineMakeTotal, while the 196135 layout
                    // registers the same parameters through DefineMakeDelta.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V"], "V", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Vп"], "Vп", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Ти"], "Ти", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));                       
                    args.DefineMakeTotal(new TableFieldInfo("СТ1", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo("СТ2", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                    // Each status word is added as an Int64 event pair, tied to the НС or ДС
                    // parameter that the event groups hang off.
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["НС"], "НС", TableFieldDataType.Int64));
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["ДС"], "ДС", TableFieldDataType.Int64));
                    #endregion Накопление дискретных параметров

                    #region Расходы
                    // Channel 1 block; every MeasureParams key must match a name built in the
                    // constructor loop, including its channel suffix.
                    args.Fields.Add(new TableFieldInfo(MeasureParams["P1"], "P1", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["t1"], "t1", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));

                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Vp1"], "Vp1", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V1"], "V1", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Ксж1"], "Ксж1", TableFieldDataType.Double));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Кпр1"], "Кпр1", TableFieldDataType.Double));
                    // dP1 appears only in the channel 1 block because no channel 2 differential
                    // pressure is defined.
                    args.Fields.Add(new TableFieldInfo(MeasureParams["dP1"], "dP1", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));


                    // The channel 2 block mirrors channel 1 without a dP field.
                    args.Fields.Add(new TableFieldInfo(MeasureParams["P2"], "P2", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["t2"], "t2", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));

                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Vp2"], "Vp2", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V2"], "V2", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Ксж2"], "Ксж2", TableFieldDataType.Double));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Кпр2"], "Кпр2", TableFieldDataType.Double));

                    #endregion
                    break;

                // Accumulated daily table: it adds instantaneous flows (Q, Qр1, Q1, Qр2, Q2)
                // absent from the hourly layout and turns every counter into a DefineMakeDelta
                // field with a 1 000 000 000 limit.
                case 196135: // Суточный накопленный
                    // Builds the DateTime type with typeof here, whereas the _к section below uses
                    // TableFieldDataType.DateTime for its time field.
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(System.DateTime))));
                    args.Fields.Add(new TableFieldInfo("СП", TableFieldDataType.Int32));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Q"], "Q", MeasureUnitTypeEnum.MeterCubicHour, TableFieldDataType.Double));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Pб"], "Pб", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V"], "V", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double), TableIntegratorMaxValue.ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vп"], "Vп", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double), TableIntegratorMaxValue.ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Ти"], "Ти", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double), TableIntegratorMaxValue.ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo("СТ1", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double), TableIntegratorMaxValue.ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo("СТ2", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double), TableIntegratorMaxValue.ZeroValue_1_000_000_000);
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["НС"], "НС", TableFieldDataType.Int64));
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["ДС"], "ДС", TableFieldDataType.Int64));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Qр1"], "Qр1", MeasureUnitTypeEnum.MeterCubicHour, TableFieldDataType.Double));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Q1"], "Q1", MeasureUnitTypeEnum.MeterCubicHour, TableFieldDataType.Double));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["P1"], "P1", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["t1"], "t1", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vp1"], "Vp1", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double), TableIntegratorMaxValue.ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V1"], "V1", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double), TableIntegratorMaxValue.ZeroValue_1_000_000_000);
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Ксж1"], "Ксж1", TableFieldDataType.Double));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Кпр1"], "Кпр1", TableFieldDataType.Double));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["dP1"], "dP1", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Qр2"], "Qр2", MeasureUnitTypeEnum.MeterCubicHour, TableFieldDataType.Double));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Q2"], "Q2", MeasureUnitTypeEnum.MeterCubicHour, TableFieldDataType.Double));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["P2"], "P2", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["t2"], "t2", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vp2"], "Vp2", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double), TableIntegratorMaxValue.ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V2"], "V2", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double), TableIntegratorMaxValue.ZeroValue_1_000_000_000);
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Ксж2"], "Ксж2", TableFieldDataType.Double));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Кпр2"], "Кпр2", TableFieldDataType.Double));
                    break;

                // The daily table first repeats the hourly/monthly layout, then appends a second
                // copy of the 196135 layout with every field name suffixed "_к".
                case 196133: // Суточный
                    #region Накопление дискретных параметров
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo("СП", TableFieldDataType.Int32));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Pб"], "Pб", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V"], "V", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Vп"], "Vп", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Ти"], "Ти", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo("СТ1", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo("СТ2", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["НС"], "НС", TableFieldDataType.Int64));
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["ДС"], "ДС", TableFieldDataType.Int64));
                    #endregion Накопление дискретных параметров

                    #region Расходы
                    args.Fields.Add(new TableFieldInfo(MeasureParams["P1"], "P1", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["t1"], "t1", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Vp1"], "Vp1", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V1"], "V1", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Ксж1"], "Ксж1", TableFieldDataType.Double));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Кпр1"], "Кпр1", TableFieldDataType.Double));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["dP1"], "dP1", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));


                    args.Fields.Add(new TableFieldInfo(MeasureParams["P2"], "P2", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["t2"], "t2", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Vp2"], "Vp2", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V2"], "V2", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Ксж2"], "Ксж2", TableFieldDataType.Double));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Кпр2"], "Кпр2", TableFieldDataType.Double));
                    #endregion

                    #region Последние часовые
                    // From here each field reuses an existing measurement parameter under a "_к"
                    // name. GetTableFieldSettings matches both plain and suffixed names, so the
                    // suffixed pressure fields resolve their units the same way.
                    args.Fields.Add(new TableFieldInfo("Time_к", TableFieldDataType.DateTime));
                    args.Fields.Add(new TableFieldInfo("СП_к", TableFieldDataType.Int32));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Q"], "Q_к", MeasureUnitTypeEnum.MeterCubicHour, TableFieldDataType.Double));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Pб"], "Pб_к", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                    // Counters in the _к section use delta fields with the 1 000 000 000 limit,
                    // like the 196135 table, while the first part of this table uses totals.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V"], "V_к", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double), TableIntegratorMaxValue.ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vп"], "Vп_к", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double), TableIntegratorMaxValue.ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Ти"], "Ти_к", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double), TableIntegratorMaxValue.ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo("СТ1_к", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double), TableIntegratorMaxValue.ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo("СТ2_к", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double), TableIntegratorMaxValue.ZeroValue_1_000_000_000);
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["НС"], "НС_к", TableFieldDataType.Int64));
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["ДС"], "ДС_к", TableFieldDataType.Int64));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Qр1"], "Qр1_к", MeasureUnitTypeEnum.MeterCubicHour, TableFieldDataType.Double));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Q1"], "Q1_к", MeasureUnitTypeEnum.MeterCubicHour, TableFieldDataType.Double));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["P1"], "P1_к", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["t1"], "t1_к", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vp1"], "Vp1_к", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double), TableIntegratorMaxValue.ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V1"], "V1_к", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double), TableIntegratorMaxValue.ZeroValue_1_000_000_000);
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Ксж1"], "Ксж1_к", TableFieldDataType.Double));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Кпр1"], "Кпр1_к", TableFieldDataType.Double));
                    // The suffixed dP1 field is matched by the "dP1_к" check in
                    // GetTableFieldSettings and gets the Units3 unit.
                    args.Fields.Add(new TableFieldInfo(MeasureParams["dP1"], "dP1_к", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Qр2"], "Qр2_к", MeasureUnitTypeEnum.MeterCubicHour, TableFieldDataType.Double));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Q2"], "Q2_к", MeasureUnitTypeEnum.MeterCubicHour, TableFieldDataType.Double));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["P2"], "P2_к", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["t2"], "t2_к", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vp2"], "Vp2_к", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double), TableIntegratorMaxValue.ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V2"], "V2_к", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double), TableIntegratorMaxValue.ZeroValue_1_000_000_000);
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Ксж2"], "Ксж2_к", TableFieldDataType.Double));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Кпр2"], "Кпр2_к", TableFieldDataType.Double));
                    #endregion
                    break;
            }
        }

        /// <summary>
        /// Returns a concrete unit only for fields whose settings carry the Pressure unit group.
        /// The field name selects which of Units1–Units4 applies, and codes 0–3 map to kPa, MPa,
        /// kgf/cm² and kgf/m². For example, "P2_к" with Units2 = 1 yields MegaPascal.
        /// </summary>
        public override TableFieldSettings GetTableFieldSettings(TableFieldInfo tableField, EquipSettingsInfo equipSettings)
        {
            // Fields without settings or outside the Pressure group skip all branches and get
            // null.
            if (tableField.Settings != null &&
                tableField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.Pressure)
            {
                // A code outside 0–3 leaves the switch without returning. The later name checks
                // cannot match the same field, so control reaches the final null.
                if (tableField.Name == "P1" || tableField.Name == "P1_к")
                {
                    switch (equipSettings.Units1) // Единицы измерения
                    {
                        case 0: return new TableFieldSettings(MeasureUnitTypeEnum.KiloPascal);
                        case 1: return new TableFieldSettings(MeasureUnitTypeEnum.MegaPascal);
                        case 2: return new TableFieldSettings(MeasureUnitTypeEnum.KiloGramForceSquareCentimeter);
                        case 3: return new TableFieldSettings(MeasureUnitTypeEnum.KiloGramForceSquareMeter);
                    }
                }

                // Channel 2 pressure uses the second unit code, independent of channel 1.
                if (tableField.Name == "P2" || tableField.Name == "P2_к")
                {
                    switch (equipSettings.Units2) // Единицы измерения
                    {
                        case 0: return new TableFieldSettings(MeasureUnitTypeEnum.KiloPascal);
                        case 1: return new TableFieldSettings(MeasureUnitTypeEnum.MegaPascal);
                        case 2: return new TableFieldSettings(MeasureUnitTypeEnum.KiloGramForceSquareCentimeter);
                        case 3: return new TableFieldSettings(MeasureUnitTypeEnum.KiloGramForceSquareMeter);
                    }
                }


                // Differential pressure has its own unit code, so dP1 can be shown in a different
                // unit from P1.
                if (tableField.Name == "dP1" || tableField.Name == "dP1_к")
                {
                    switch (equipSettings.Units3) // Единицы измерения
                    {
                        case 0: return new TableFieldSettings(MeasureUnitTypeEnum.KiloPascal);
                        case 1: return new TableFieldSettings(MeasureUnitTypeEnum.MegaPascal);
                        case 2: return new TableFieldSettings(MeasureUnitTypeEnum.KiloGramForceSquareCentimeter);
                        case 3: return new TableFieldSettings(MeasureUnitTypeEnum.KiloGramForceSquareMeter);
                    }
                }

                   // Barometric pressure fields use the fourth unit code.
                   if (tableField.Name == "Pб" || tableField.Name == "Pб_к")
                {
                    switch (equipSettings.Units4) // Единицы измерения
                    {
                        case 0: return new TableFieldSettings(MeasureUnitTypeEnum.KiloPascal);
                        case 1: return new TableFieldSettings(MeasureUnitTypeEnum.MegaPascal);
                        case 2: return new TableFieldSettings(MeasureUnitTypeEnum.KiloGramForceSquareCentimeter);
                        case 3: return new TableFieldSettings(MeasureUnitTypeEnum.KiloGramForceSquareMeter);
                    }
                }


            }


            // Null is returned for non-pressure fields, unrecognised pressure field names and unit
            // codes outside 0–3.
            return null;
        }

        /// <summary>
        /// Supplies the same bit definitions to any event group whose name starts with "НС" or
        /// "ДС", so both status words decode identically. Bits 13, 14, 20, 24 and anything above 27
        /// get no definition.
        /// </summary>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            if (args.EquipEventGroup.Name.StartsWith("НС") ||
                args.EquipEventGroup.Name.StartsWith("ДС"))
            {
                // Maps channel number to channel so meanings can be tied to channel 1 or 2.
                // ToDictionary throws if two channels share a number, and mc[1] and mc[2] rely on
                // the constructor having created exactly those numbers.
                var mc = this.MeasureChannels.ToDictionary(it => it.Number);

                // DefineEquipEvent returns the event, so a common meaning can be attached to it.
                // Bits defined without DefineMeaning carry only their text.
                var ee = args.DefineEquipEvent(0, "Разряд батареи (Uб < 3,2 В)");
                  ee.DefineMeaning(CommonEventTypeEnum.LowBattery_Equip);
               
                args.DefineEquipEvent(1, "Изменение сигнала на дискретном входе");
                args.DefineEquipEvent(2, "Ненулевой рабочий расход Qр1 ниже Qотс1");
                args.DefineEquipEvent(3, "Ненулевой рабочий расход Qр2 ниже Qотс2");
                ee = args.DefineEquipEvent(4, "Рабочий расход Qр1 ниже нижнего предела");
                  // Low and high working-flow limits are linked to the channel whose flow they
                  // describe: bits 4 and 6 to channel 1, bits 5 and 7 to channel 2.
                  ee.DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, mc[1]);
                ee = args.DefineEquipEvent(5, "Рабочий расход Qр2 ниже нижнего предела");
                  ee.DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, mc[2]);
                
                ee = args.DefineEquipEvent(6, "Рабочий расход Qр1 выше верхнего предела");
                  ee.DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, mc[1]);
                ee = args.DefineEquipEvent(7, "Рабочий расход Qр2 выше верхнего предела");
                  ee.DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, mc[2]);
                
                ee = args.DefineEquipEvent(8, "Параметр P1 вне диапазона -0,03...1,03*ВП1");
                  // Out-of-range pressure on bits 8 and 9 is bound to channels 1 and 2
                  // respectively.
                  ee.DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Pressure, mc[1]);
                ee = args.DefineEquipEvent(9, "Параметр P2 вне диапазона -0,03...1,03*ВП2");
                  ee.DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Pressure, mc[2]);
                ee = args.DefineEquipEvent(10, "dP1 вне пределов диапазона измерений датчика более, чем на 3%");
                  // Bits 10 (differential pressure) and 15 (barometric pressure) get the same
                  // meaning with no channel argument, unlike the per-channel pressure bits above.
                  ee.DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_Pressure_Hi);              
                args.DefineEquipEvent(11, "Сигнал 'длительное состояние замкнуто' входа V1");
                args.DefineEquipEvent(12, "Сигнал 'длительное состояние замкнуто' входа V2");
                ee = args.DefineEquipEvent(15, "Pб вне пределов диапазона измерений датчика более, чем на 3%");
                ee.DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_Pressure_Hi);
                ee = args.DefineEquipEvent(16, "t1 вне пределов диапазона -52...107 °C");
                  // Temperature range bits 16 and 17 are tied to channels 1 and 2.
                  ee.DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature, mc[1]);           
                ee = args.DefineEquipEvent(17, "t2 вне пределов диапазона -52...107 °C");
                  ee.DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature, mc[2]);
                
                args.DefineEquipEvent(18, "Значение контролируемого параметра, определяемого КУ1 вне диапазона УН1…УВ1");
                args.DefineEquipEvent(19, "Значение контролируемого параметра, определяемого КУ2 вне диапазона УН2…УВ2");
                args.DefineEquipEvent(21, "Частота входного сигнала на входе V1 превышает 150 Гц");
                args.DefineEquipEvent(22, "Частота входного сигнала на входе V2 превышает 150 Гц");
                ee = args.DefineEquipEvent(23, "Отсутствие напряжения на разъеме X1 тепловычислителя");
                 // Bit 23 is the only bit mapped to the external-power-loss meaning; bit 0 is the
                 // only one mapped to low battery.
                 ee.DefineMeaning(CommonEventTypeEnum.ExternalPowerLack_Equip);
                args.DefineEquipEvent(25, "Объем выше нормы поставки");
                ee = args.DefineEquipEvent(26, "Некорректные вычисления по первому трубопроводу");
                 // Calculation-failure bits 26 and 27 mark channel 1 and channel 2 respectively as
                 // failed.
                 ee.DefineMeaning(CommonEventTypeEnum.Failure_Channel, mc[1]);
                ee = args.DefineEquipEvent(27, "Некорректные вычисления по второму трубопроводу");
                 ee.DefineMeaning(CommonEventTypeEnum.Failure_Channel, mc[2]);
            }

        }
    }
}
