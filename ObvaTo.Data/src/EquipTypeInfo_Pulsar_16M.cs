/*
 * Describes a 16-channel pulse-input meter type for the surrounding equipment framework. The
 * constructor registers device settings, one measurement system, per-channel measurement
 * parameters and three time-keyed archives. At run time, setting responses are copied into
 * EquipSettingsInfo and then validated, and archive tables get one raw value field plus six typed
 * fields per channel. A per-channel unit code stored under UnitCode17..UnitCode32 chooses which
 * typed field is active. GetTableFieldSettings gives that field its unit, and
 * OnMakePresentRowBegin copies the raw channel reading into it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    public class EquipTypeInfo_Pulsar_16M : EquipTypeInfo_Pulsar_Base
    {
        /// <summary>
        /// Registration order matters: MeasureParams["НС"] is looked up right after it is defined,
        /// and every MeasureParam name created here is looked up again by exact string in
        /// OnDefineTable.
        /// </summary>
        internal EquipTypeInfo_Pulsar_16M(EquipTypeInfoSettings settings) : base(settings)
        {
            // p is kept and reassigned inside the unit-code loop below; only the Version setting
            // is marked read-only.
            var p = DefineSettings(new EquipSettingParam(166000, EquipSettingParamPurposeEnum.All,
                    null, "Version", "Идентификатор прибора", EquipSettingParamValueTypeEnum.String));
            p.ReadOnly = true;

            DefineSettings(new EquipSettingParam(166001, EquipSettingParamPurposeEnum.All,
                null, "SerialNumber", "Заводской номер прибора"));

            // Parameter IDs 166008..166023 map one-to-one onto UnitCode1..UnitCode16, and
            // OnProcessEquipSettingResponses uses the same pairs, so a change here must be
            // mirrored in its switch.
            DefineSettings(new EquipSettingParam(166008, EquipSettingParamPurposeEnum.All,
                null, "UnitCode1", "Вес импульса 1", EquipSettingParamValueTypeEnum.String));

            DefineSettings(new EquipSettingParam(166009, EquipSettingParamPurposeEnum.All,
                null, "UnitCode2", "Вес импульса 2", EquipSettingParamValueTypeEnum.String));

            DefineSettings(new EquipSettingParam(166010, EquipSettingParamPurposeEnum.All,
                null, "UnitCode3", "Вес импульса 3", EquipSettingParamValueTypeEnum.String));

            DefineSettings(new EquipSettingParam(166011, EquipSettingParamPurposeEnum.All,
                null, "UnitCode4", "Вес импульса 4", EquipSettingParamValueTypeEnum.String));

            DefineSettings(new EquipSettingParam(166012, EquipSettingParamPurposeEnum.All,
                null, "UnitCode5", "Вес импульса 5", EquipSettingParamValueTypeEnum.String));

            DefineSettings(new EquipSettingParam(166013, EquipSettingParamPurposeEnum.All,
                null, "UnitCode6", "Вес импульса 6", EquipSettingParamValueTypeEnum.String));

            DefineSettings(new EquipSettingParam(166014, EquipSettingParamPurposeEnum.All,
                null, "UnitCode7", "Вес импульса 7", EquipSettingParamValueTypeEnum.String));

            DefineSettings(new EquipSettingParam(166015, EquipSettingParamPurposeEnum.All,
                null, "UnitCode8", "Вес импульса 8", EquipSettingParamValueTypeEnum.String));

            DefineSettings(new EquipSettingParam(166016, EquipSettingParamPurposeEnum.All,
                null, "UnitCode9", "Вес импульса 9", EquipSettingParamValueTypeEnum.String));

            DefineSettings(new EquipSettingParam(166017, EquipSettingParamPurposeEnum.All,
                null, "UnitCode10", "Вес импульса 10", EquipSettingParamValueTypeEnum.String));

            DefineSettings(new EquipSettingParam(166018, EquipSettingParamPurposeEnum.All,
                null, "UnitCode11", "Вес импульса 11", EquipSettingParamValueTypeEnum.String));

            DefineSettings(new EquipSettingParam(166019, EquipSettingParamPurposeEnum.All,
                null, "UnitCode12", "Вес импульса 12", EquipSettingParamValueTypeEnum.String));

            DefineSettings(new EquipSettingParam(166020, EquipSettingParamPurposeEnum.All,
                null, "UnitCode13", "Вес импульса 13", EquipSettingParamValueTypeEnum.String));

            DefineSettings(new EquipSettingParam(166021, EquipSettingParamPurposeEnum.All,
                null, "UnitCode14", "Вес импульса 14", EquipSettingParamValueTypeEnum.String));

            DefineSettings(new EquipSettingParam(166022, EquipSettingParamPurposeEnum.All,
                null, "UnitCode15", "Вес импульса 15", EquipSettingParamValueTypeEnum.String));

            DefineSettings(new EquipSettingParam(166023, EquipSettingParamPurposeEnum.All,
                null, "UnitCode16", "Вес импульса 16", EquipSettingParamValueTypeEnum.String));

            // Both unit lists are fetched once and reused for all 16 list settings built below.
            var intMeasUnits = MeasureUnitHelper.GetIntegralMeasureUnits();
            List<MeasureUnitTypeEnum> cUnitsDublicate = MeasureUnitHelper.GetMeasureUnitsDublicate();
            // c runs from 17 to 32, creating settings UnitCode17..UnitCode32 labelled for channels
            // 1..16 (c - 16). Each is built with parameter ID 0, so no case in the response switch
            // fills it.
            for (int c = 17; c <= 32; c++)
            {
                p = DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.All,
                    null, "UnitCode" + $"{c}", $"Размерность канала {c - 16}", EquipSettingParamValueTypeEnum.List));

                foreach (var mu in intMeasUnits)
                {

                    // Units on the duplicate list get a suffix chosen by group (thermal or active
                    // electric) so that same-named entries differ in the list. Duplicate-list
                    // units of any other group, and all other units, keep their plain name. The
                    // key is the unit's integer enum value as text, which GetTableFieldSettings
                    // and OnMakePresentRowBegin parse back with int.TryParse.
                    if (cUnitsDublicate.Contains(mu.Type) && mu.Group.Type == MeasureUnitGroupTypeEnum.ThermalEnergy)
                        p.values.Add(((int)mu.Type).ToString(), mu.Name + " тепло");
                    else if (cUnitsDublicate.Contains(mu.Type)
                        && mu.Group.Type == MeasureUnitGroupTypeEnum.ElectricEnergyActive)
                        p.values.Add(((int)mu.Type).ToString(), mu.Name + " электр.");
                    else
                        p.values.Add(((int)mu.Type).ToString(), mu.Name);
                }

                // Each channel's unit selection defaults to the integer code of the cubic metre
                // unit.
                p.DefaultValue = ((int)MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.MeterCubic].Type).ToString();
            }

            // The scheme system type is a flag set combining five system kinds.
            SchemeSystemType =
                  SchemeSystemTypeEnum.GVS
                | SchemeSystemTypeEnum.HVS
                | SchemeSystemTypeEnum.ES
                | SchemeSystemTypeEnum.GS
                | SchemeSystemTypeEnum.STV;

            // This single measurement system, ID 1, is shared by the status word parameter and all
            // 16 channels.
            var ms = new MeasureSystem(1, "ИС");
            DefineMeasureSystem(ms);

            // The time parameter is defined without the measurement system, unlike the status word
            // and channel parameters.
            DefineMeasureParam(new MeasureParam("Time", 166002, CommonParamEnum.DateTime));

            DefineMeasureParam(new MeasureParam(ms, "НС", 166007, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));

            // The event group is bound to the status word parameter defined just above;
            // OnGetEquipEvents supplies its bits.
            DefineEquipEventGroup(MeasureParams["НС"], new EquipEventGroup("НС", BitNumberStyleEnum.BitNumber));

            var mcg = new MeasureChannelGroup();
            DefineMeasureChannelGroup(mcg);

            // Holds one device parameter ID per channel, indexed by channel - 1 (channel 1 →
            // 166040, channel 16 → 166055).
            int[] ParamID_numImpuls = new int[]
            {
                166040, 166041, 166042, 166043,
                166044, 166045, 166046, 166047,
                166048, 166049, 166050, 166051,
                166052, 166053, 166054, 166055,
            };

            for (int c = 1; c <= 16; c++)
            {
                // Every channel accepts the same six scheme channel types.
                var mc = new MeasureChannel(mcg, c, $"Канал {c}", ms,
                    SchemeChannelTypeEnum.GVS_in,
                    SchemeChannelTypeEnum.GVS_out,
                    SchemeChannelTypeEnum.HVS,
                    SchemeChannelTypeEnum.STV,
                    SchemeChannelTypeEnum.GS,
                    SchemeChannelTypeEnum.ES_Tarif);

                DefineMeasureChannel(mc);

                // All six parameters of a channel share that channel's single device ID and differ
                // only in their CommonParamEnum kind and name. The names
                // M_/V_/Q_/Qэл_акт_/Qэл_реакт_/Импульс_канал{c} must match the lookups in
                // OnDefineTable.
                DefineMeasureParam(new MeasureParam(mc, $"M_канал{c}", ParamID_numImpuls[c - 1], CommonParamEnum.Weight));
                DefineMeasureParam(new MeasureParam(mc, $"V_канал{c}", ParamID_numImpuls[c - 1], CommonParamEnum.Volume));
                DefineMeasureParam(new MeasureParam(mc, $"Q_канал{c}", ParamID_numImpuls[c - 1], CommonParamEnum.ThermalEnergy));
                DefineMeasureParam(new MeasureParam(mc, $"Qэл_акт_канал{c}", ParamID_numImpuls[c - 1], CommonParamEnum.ElectricEnergyActive));
                DefineMeasureParam(new MeasureParam(mc, $"Qэл_реакт_канал{c}", ParamID_numImpuls[c - 1], CommonParamEnum.ElectricEnergyReactive));
                DefineMeasureParam(new MeasureParam(mc, $"Импульс_канал{c}", ParamID_numImpuls[c - 1]));
            }

            // Hour, day and month archives are keyed by time; the numeric argument after the
            // archive type evaluates to 30*36 = 1080, 30*6 = 180 and 12*2 = 24.
            DefineTable(new TableInfo(166072, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 30 * 36, 0), null, null);
            DefineTable(new TableInfo(166073, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 30 * 6, 0), null, null);
            DefineTable(new TableInfo(166074, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 12 * 2, 0), null, null);
        }

        /// <summary>
        /// Only the exact string "101" maps to group 0. Null, whitespace and every other value,
        /// including "101" with surrounding spaces, give -1, which OnCheckEquipSettings reports as
        /// NoVersion.
        /// </summary>
        protected override int OnGetVersionGroup(string version)
        {
            if (StringHelper.IsNullOrWhiteSpace(version))
                return -1;

            if (version == "101")
                return 0;

            return -1;
        }

        /// <summary>
        /// Each response is parsed on its own and only its first value is used. Parameter IDs with
        /// no case are ignored, so the order of responses does not matter.
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            foreach (var response in responses)
            {
                var rData = ResponseData.Parse(response);

                switch (response.ParamId)
                {
                    case 166000:
                        esProcessInfo.EquipSettingsInfo["Version"] = rData.Values[0];
                        break;

                    case 166001:
                        // The serial number goes into TempData rather than into a named setting
                        // like the other values.
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = rData.Values[0];
                        break;

                    case 166008:
                        esProcessInfo.EquipSettingsInfo["UnitCode1"] = rData.Values[0];
                        break;

                    case 166009:
                        esProcessInfo.EquipSettingsInfo["UnitCode2"] = rData.Values[0];
                        break;

                    case 166010:
                        esProcessInfo.EquipSettingsInfo["UnitCode3"] = rData.Values[0];
                        break;

                    case 166011:
                        esProcessInfo.EquipSettingsInfo["UnitCode4"] = rData.Values[0];
                        break;

                    case 166012:
                        esProcessInfo.EquipSettingsInfo["UnitCode5"] = rData.Values[0];
                        break;

                    case 166013:
                        esProcessInfo.EquipSettingsInfo["UnitCode6"] = rData.Values[0];
                        break;

                    case 166014:
                        esProcessInfo.EquipSettingsInfo["UnitCode7"] = rData.Values[0];
                        break;

                    case 166015:
                        esProcessInfo.EquipSettingsInfo["UnitCode8"] = rData.Values[0];
                        break;

                    case 166016:
                        esProcessInfo.EquipSettingsInfo["UnitCode9"] = rData.Values[0];
                        break;

                    case 166017:
                        esProcessInfo.EquipSettingsInfo["UnitCode10"] = rData.Values[0];
                        break;

                    case 166018:
                        esProcessInfo.EquipSettingsInfo["UnitCode11"] = rData.Values[0];
                        break;

                    case 166019:
                        esProcessInfo.EquipSettingsInfo["UnitCode12"] = rData.Values[0];
                        break;

                    case 166020:
                        esProcessInfo.EquipSettingsInfo["UnitCode13"] = rData.Values[0];
                        break;

                    case 166021:
                        esProcessInfo.EquipSettingsInfo["UnitCode14"] = rData.Values[0];
                        break;

                    case 166022:
                        esProcessInfo.EquipSettingsInfo["UnitCode15"] = rData.Values[0];
                        break;

                    case 166023:
                        esProcessInfo.EquipSettingsInfo["UnitCode16"] = rData.Values[0];
                        break;
                }
            }
        }

        /// <summary>
        /// Problems are OR-ed into a flag result, so NoVersion and NoSettings can both be set at
        /// once. Only UnitCode1..UnitCode16 are checked for null; the per-channel unit selections
        /// UnitCode17..UnitCode32 are not checked here.
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;

            if (OnGetVersionGroup(equipSettings.Version) == -1)
            {
                result |= EquipSettingsCheckResultEnum.NoVersion;
            }

            for (int i = 1; i <= 16; i++)
            {
                if (equipSettings["UnitCode" + i.ToString()] == null)
                {
                    result |= EquipSettingsCheckResultEnum.NoSettings;
                }
            }

            return result;
        }

        /// <summary>
        /// Fields are added only for the three archive table IDs defined in the constructor; any
        /// other table gets none from this method.
        /// </summary>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            int paramId = args.Table.ParamId;

            switch (paramId)
            {
                case int x when x == 166072 ||
                                x == 166073 ||
                                x == 166074:
                    {
                        // Every archive row starts with a DateTime time field whose device
                        // representation is 6 bytes.
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 6, null)));

                        // Each channel adds seven delta fields, 112 in all, after the time field.
                        for (int channel = 1; channel <= 16; channel++)
                        {
                            // The raw field "Канал{n}" is read from the device as a 4-byte Single
                            // located by PulsarArchiveStructure for that channel.
                            // OnMakePresentRowBegin later copies its value into the matching typed
                            // field.
                            args.DefineMakeDelta(new TableFieldInfo("Канал" + channel.ToString(),
                                                                            TableFieldDataType.Double,
                                                                            new RealDeviceDataType(typeof(Single),
                                                                                                    4, 0,
                                                                                                    new PulsarArchiveStructure((byte)channel))),
                                                (TableIntegratorMaxValue)ZeroValue_Int32);

                            // The six typed fields carry no device data type, only a measure unit
                            // group, which is what lets OnMakePresentRowBegin select them. Their
                            // names reuse the measurement parameter names, so the channel number
                            // is the only digit run in each name.
                            args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M_канал" + channel.ToString()],
                                                                            "M_канал" + channel.ToString(),
                                                                              MeasureUnitGroupTypeEnum.Weight,
                                                                            TableFieldDataType.None,
                                                                            TableFieldDataType.Double),
                                                (TableIntegratorMaxValue)ZeroValue_Int32);

                            args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V_канал" + channel.ToString()],
                                                                            "V_канал" + channel.ToString(),
                                                                              MeasureUnitGroupTypeEnum.Volume,
                                                                            TableFieldDataType.None,
                                                                            TableFieldDataType.Double),
                                                (TableIntegratorMaxValue)ZeroValue_Int32);

                            args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Q_канал" + channel.ToString()],
                                                                            "Q_канал" + channel.ToString(),
                                                                              MeasureUnitGroupTypeEnum.ThermalEnergy,
                                                                            TableFieldDataType.None,
                                                                            TableFieldDataType.Double),
                                                (TableIntegratorMaxValue)ZeroValue_Int32);

                            args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qэл_акт_канал" + channel.ToString()],
                                                                            "Qэл_акт_канал" + channel.ToString(),
                                                                            MeasureUnitGroupTypeEnum.ElectricEnergyActive,
                                                                            TableFieldDataType.None,
                                                                            TableFieldDataType.Double),
                                                (TableIntegratorMaxValue)ZeroValue_Int32);

                            args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qэл_реакт_канал" + channel.ToString()],
                                                                            "Qэл_реакт_канал" + channel.ToString(),
                                                                            MeasureUnitGroupTypeEnum.ElectricEnergyReactive,
                                                                            TableFieldDataType.None,
                                                                            TableFieldDataType.Double),
                                                (TableIntegratorMaxValue)ZeroValue_Int32);

                            args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Импульс_канал" + channel.ToString()],
                                                                            "Импульс_канал" + channel.ToString(),
                                                                            MeasureUnitGroupTypeEnum.Impulse,
                                                                            TableFieldDataType.None,
                                                                            TableFieldDataType.Double),
                                                (TableIntegratorMaxValue)ZeroValue_Int32);
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// The channel number is taken as the first run of digits in the field name, and its unit
        /// code is read from UnitCode{n+16}. For example, "V_канал12" gives "12" and so UnitCode28.
        /// A field name without digits makes int.Parse throw, so only channel-numbered fields with
        /// a unit group should reach this code.
        /// </summary>
        public override TableFieldSettings GetTableFieldSettings(TableFieldInfo tableField, EquipSettingsInfo equipSettings)
        {
            if (tableField.Settings != null && tableField.Settings.MeasureUnitGroup != null)
            {
                int cMeasUnitSetting;
                string cPostfix = Regex.Match(tableField.Name, @"\d+").Value;

                // If the setting is missing or not numeric, TryParse leaves the code at 0, and the
                // field only gets settings when some integral unit has enum value 0.
                int.TryParse(equipSettings[$"UnitCode{int.Parse(cPostfix) + 16}"], out cMeasUnitSetting);

                var intUnits = MeasureUnitHelper.GetIntegralMeasureUnits();
                var intMeasureUnit = intUnits.FirstOrDefault(item => (int)item.Type == cMeasUnitSetting);

                // A unit is returned only when its group equals the field's own group. For
                // example, a volume unit chosen for channel 3 gives settings to V_канал3 but
                // leaves M_канал3 and Q_канал3 with null.
                if (intMeasureUnit != null && tableField.Settings.MeasureUnitGroup.Type == intMeasureUnit.Group.Type)
                {
                    return new TableFieldSettings(intUnits.FirstOrDefault(item => (int)item.Type == cMeasUnitSetting));
                }
            }

            return null;
        }

        /// <summary>
        /// Runs before a presentation row is built and fills, per channel, the one typed field
        /// whose unit group matches the configured unit.
        /// </summary>
        internal override void OnMakePresentRowBegin(MakePresentRowEventArgs args)
        {
            if (args.Table != null)
            {
                // Selects the typed per-channel fields: no device data type, no natural storage
                // and no total postfix. This excludes the raw "Канал{n}" fields and the time
                // field, which have device types.
                var qFields = from f in args.Fields
                              where f.Value.Field.DataTypeRealDevice == null
                                    && f.Value.Field.StoreNatural == null
                                    && !f.Value.Field.Name.EndsWith(TotalFieldPostfix)
                              select f.Value;

                var intUnits = MeasureUnitHelper.GetIntegralMeasureUnits();
                foreach (var qField in qFields)
                {
                    int cMeasUnitSetting;
                    string chPostfix = Regex.Match(qField.Field.Name, @"\d+").Value;

                    // Uses the same channel-to-setting mapping as GetTableFieldSettings: digits n
                    // from the name, then setting UnitCode{n+16}, then 0 on a failed parse.
                    int.TryParse(args.EquipSettings[$"UnitCode{int.Parse(chPostfix) + 16}"], out cMeasUnitSetting);

                    var intMeasureUnit = intUnits.FirstOrDefault(item => (int)item.Type == cMeasUnitSetting);
                    // When the group does not match, the typed field is left as it is, so per
                    // channel at most the field of the configured group receives a value.
                    if (intMeasureUnit != null && qField.Field.Settings.MeasureUnitGroup.Type == intMeasureUnit.Group.Type)
                    {
                        // The raw field is found as the first field whose name starts with "Канал"
                        // and ends with the channel digits. Its value is copied only when present,
                        // so a null reading leaves the typed field unchanged.
                        var impulseField = args.Fields.Values.Where(c => c.Field.Name.StartsWith("Канал")).FirstOrDefault(c => c.Field.Name.EndsWith(chPostfix));
                        if (impulseField != null && impulseField.Value != null)
                        {
                            { qField.Value = (double)impulseField.Value; }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only event groups whose name starts with "НС" get events: bit 2 and bit 3 of the status
        /// word.
        /// </summary>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            if (args.EquipEventGroup.Name.StartsWith("НС"))
            {
                args.DefineEquipEvent(2, "Ошибка записи в EEPROM");
                args.DefineEquipEvent(3, "Отрицательное значение в канале");
            }
        }
    }
}
