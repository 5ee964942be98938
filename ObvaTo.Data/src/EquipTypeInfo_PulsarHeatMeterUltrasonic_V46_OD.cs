/*
 * Describes one heat meter type to the framework. The constructor registers settings, a measure
 * system, measure parameters, six channels and three time-keyed archive tables. The overrides then
 * do the rest: they turn setting responses into EquipSettingsInfo entries, check those entries,
 * lay out archive fields, pick thermal-energy units from the stored UnitCode6 value, copy
 * pulse-input readings into their volume columns, and name the status-word bits. OnDefineTable and
 * the event group look up MeasureParams by name, so every name they use must first be defined in
 * the constructor. The constructor therefore has to run before the tables are defined.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using ObvaTo.Data.Transport;


namespace ObvaTo.Data
{
    /// <summary>
    /// Builds on the Pulsar base type, whose ZeroValue_* constants and TotalFieldPostfix are used
    /// below. The only version this type accepts is "405".
    /// </summary>
    public class EquipTypeInfo_PulsarHeatMeterUltrasonic_V46_OD : EquipTypeInfo_Pulsar_Base
    {
        /// <summary>
        /// The order of steps matters here. The "НС" parameter must be defined before
        /// DefineEquipEventGroup reads MeasureParams["НС"], and each channel must be defined before
        /// the parameters that refer to it.
        /// </summary>
        internal EquipTypeInfo_PulsarHeatMeterUltrasonic_V46_OD(EquipTypeInfoSettings settings)
            : base(settings)
        {
            // Version is read-only and string-typed. OnGetVersionGroup tests it, and
            // OnCheckEquipSettings calls that method to validate it.
            DefineSettings(new EquipSettingParam(198000, EquipSettingParamPurposeEnum.All, null, "Version", "Идентификатор прибора", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;
            // SerialNumber is declared without a value type. OnProcessEquipSettingResponses stores
            // it in TempData rather than in the settings themselves, so OnCheckEquipSettings never
            // checks it.
            DefineSettings(new EquipSettingParam(198001, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));
            DefineSettings(new EquipSettingParam(198005, EquipSettingParamPurposeEnum.All, null, "ExtendedVersion", "Версия ПО", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;
            // UnitCode5, UnitCode6 and UnitCode7 are the three keys that the 5..7 loop in
            // OnCheckEquipSettings requires. Renaming any of them would make every check report
            // NoSettings.
            DefineSettings(new EquipSettingParam(198032, EquipSettingParamPurposeEnum.All, null, "UnitCode5", "Количество импульсных входов", EquipSettingParamValueTypeEnum.String));

            // The list keys "0".."5" must stay in step with the case labels in
            // GetTableFieldSettings. A key added here without a matching case makes that method
            // return null for the new value.
            var set1 = DefineSettings(new EquipSettingParam(198025, EquipSettingParamPurposeEnum.All, null, "UnitCode6", "Единицы измерения тепловой энергии", EquipSettingParamValueTypeEnum.List));
            set1.values.Add("0", "ккал");
            set1.values.Add("1", "Мкал");
            set1.values.Add("2", "Гкал");
            set1.values.Add("3", "кВт*ч");
            set1.values.Add("4", "МВт*ч");
            set1.values.Add("5", "ГДж");

            // Within this type, UnitCode7 is only checked for presence. GetTableFieldSettings
            // reads UnitCode6 alone.
            var set2 = DefineSettings(new EquipSettingParam(198026, EquipSettingParamPurposeEnum.All, null, "UnitCode7", "Единицы измерения тепловой мощности", EquipSettingParamValueTypeEnum.List));
            set2.values.Add("0", "ккал/ч");
            set2.values.Add("1", "Мкал/ч");
            set2.values.Add("2", "Гкал/ч");
            set2.values.Add("3", "кВт");
            set2.values.Add("4", "МВт");
            set2.values.Add("5", "ГДж/ч");

            // The flags are OR-ed together, so the meter accepts any of these four system types.
            SchemeSystemType = SchemeSystemTypeEnum.SO | SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.STV;

            // A single measure system, numbered 1. All the group parameters and all six channels
            // below attach to it.
            MeasureSystem tubeGroup = new MeasureSystem(1, "ТС");
            DefineMeasureSystem(tubeGroup);

            // Time is the only parameter here not tied to tubeGroup.
            DefineMeasureParam(new MeasureParam("Time", 198002, new[] { CommonParamEnum.DateTime }));
            DefineMeasureParam(new MeasureParam(tubeGroup, "G", 198089, CommonParamGroupEnum.ExpenseVolumeSystem));
            DefineMeasureParam(new MeasureParam(tubeGroup, "N", 198086, CommonParamGroupEnum.ThermalPowerSystem));
            DefineMeasureParam(new MeasureParam(tubeGroup, "Qобщ", 198087, CommonParamGroupEnum.ThermalEnergyConsumed));
            DefineMeasureParam(new MeasureParam(tubeGroup, "Vпотер", 198094, CommonParamGroupEnum.VolumeConsumed));
            DefineMeasureParam(new MeasureParam(tubeGroup, "Tнорм", 198099, CommonParamGroupEnum.TimeWork));
            DefineMeasureParam(new MeasureParam(tubeGroup, "Qотопл", 198100, CommonParamGroupEnum.ThermalEnergyConsumed));
            DefineMeasureParam(new MeasureParam(tubeGroup, "Mпотер", 198105, CommonParamGroupEnum.WeightConsumed));
            DefineMeasureParam(new MeasureParam(tubeGroup, "Qпотер", 198107, CommonParamGroupEnum.ThermalEnergyConsumed));
            DefineMeasureParam(new MeasureParam(tubeGroup, "Vреверс", 198109, CommonParamEnum.VolumeReverse));
            DefineMeasureParam(new MeasureParam(tubeGroup, "Mреверс", 198110, CommonParamEnum.WeightReverse));
            DefineMeasureParam(new MeasureParam(tubeGroup, "УрУЗсигн", 198111));
            // The status word is a binary parameter. Its bits become events through the group
            // defined on the next line.
            DefineMeasureParam(new MeasureParam(tubeGroup, "НС", 198010, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            // Bits are addressed by bit number. OnGetEquipEvents fills in this group because its
            // name starts with "НС".
            DefineEquipEventGroup(MeasureParams["НС"],
                new EquipEventGroup("НС", BitNumberStyleEnum.BitNumber));

            var channelGroup = new MeasureChannelGroup();
            DefineMeasureChannelGroup(channelGroup);

            // Each array holds one ID per flow channel and is indexed with i - 1. For example,
            // channel 1 gets t1 = 198083 and channel 2 gets t2 = 198084.
            int[] t = { 198083, 198084 };
            int[] v = { 198088, 198106 };
            int[] p = { 198101, 198102 };
            int[] m = { 198103, 198104 };

            // These four IDs are indexed with i - 3. So channel 3 becomes "Имп_вход_1" with Vимп1
            // = 198112, and channel 6 becomes "Имп_вход_4" with Vимп4 = 198115.
            int[] vImp = { 198112, 198113, 198114, 198115 };

            // These two flow channels, numbered 1 and 2, each carry temperature, volume, pressure
            // and mass. OnDefineTable refers to those parameters by the names t1/t2, V1/V2, P1/P2
            // and M1/M2.
            for (int i = 1; i <= 2; i++)
            {
                var ch = new MeasureChannel(channelGroup, i, $"Канал_{i}", tubeGroup,
                    SchemeChannelTypeEnum.SO_in,
                    SchemeChannelTypeEnum.SO_out,
                    SchemeChannelTypeEnum.GVS_in,
                    SchemeChannelTypeEnum.GVS_out,
                    SchemeChannelTypeEnum.HVS,
                    SchemeChannelTypeEnum.STV,
                    SchemeChannelTypeEnum.Refill);
                DefineMeasureChannel(ch);
                DefineMeasureParam(new MeasureParam(ch, $"t{i}", t[i - 1], CommonParamEnum.Temperature));
                DefineMeasureParam(new MeasureParam(ch, $"V{i}", v[i - 1], CommonParamEnum.Volume));
                DefineMeasureParam(new MeasureParam(ch, $"P{i}", p[i - 1], CommonParamEnum.Pressure));
                DefineMeasureParam(new MeasureParam(ch, $"M{i}", m[i - 1], CommonParamEnum.Weight));
            }

            // Numbering continues at 3 so these channels don't clash with the flow channels, while
            // their names count from 1. The trailing digit of "Имп_вход_N" and "VимпN" is what
            // OnMakePresentRowBegin uses to pair the two.
            for (int i = 3; i <= 6; i++)
            {
                var ch = new MeasureChannel(channelGroup, i, $"Имп_вход_{i - 2}", tubeGroup,
                    SchemeChannelTypeEnum.HVS,
                    SchemeChannelTypeEnum.STV,
                    SchemeChannelTypeEnum.Refill);

                DefineMeasureChannel(ch);
                // Pulse inputs allow fewer scheme types than the flow channels, and each gets only
                // a volume parameter.
                DefineMeasureParam(new MeasureParam(ch, $"Vимп{i - 2}", vImp[i - 3], CommonParamEnum.Volume));
            }

            // Hour, day and month archives. Their ParamIds are the three that OnDefineTable checks
            // for, so all three tables get the same field layout.
            DefineTable(new TableInfo(198116, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1488, 0));
            DefineTable(new TableInfo(198117, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 184, 0));
            DefineTable(new TableInfo(198118, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 60, 0));
        }

        /// <summary>
        /// Returns 0 only for the exact string "405". Null, whitespace and anything else give -1;
        /// for example, "405 " with a trailing space also gives -1.
        /// </summary>
        protected override int OnGetVersionGroup(string version)
        {
            if (StringHelper.IsNullOrWhiteSpace(version)) return -1;
            if (version == "405") return 0;
            return -1;
        }

        /// <summary>
        /// Each response is parsed, and only its first value is kept, stored under the key the
        /// constructor defined for that ParamId. Any ParamId not listed is ignored.
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            foreach (var response in responses)
            {
                // Parsing happens before the switch, so it also runs for responses with ParamIds
                // that are not handled.
                ResponseData data = ResponseData.Parse(response);
                switch (response.ParamId)
                {
                    case 198000:
                        esProcessInfo.EquipSettingsInfo["Version"] = data.Values[0];
                        break;
                    case 198001:
                        // The serial number goes to TempData, not to a checked setting.
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = data.Values[0];
                        break;
                    case 198005:
                        esProcessInfo.EquipSettingsInfo["ExtendedVersion"] = data.Values[0];
                        break;
                    case 198032:
                        esProcessInfo.EquipSettingsInfo["UnitCode5"] = data.Values[0];
                        break;
                    case 198025:
                        esProcessInfo.EquipSettingsInfo["UnitCode6"] = data.Values[0];
                        break;
                    case 198026:
                        esProcessInfo.EquipSettingsInfo["UnitCode7"] = data.Values[0];
                        break;
                }
            }
        }

        /// <summary>
        /// The result starts at Ok, and problems are OR-ed into it, so several can be reported
        /// together. For example, version "404" with UnitCode6 missing gives NoVersion |
        /// NoSettings.
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;
            if (OnGetVersionGroup(equipSettings.Version) == -1) result |= EquipSettingsCheckResultEnum.NoVersion;
            // Checks UnitCode5, UnitCode6 and UnitCode7. If any one is absent, NoSettings is
            // added.
            for (int i = 5; i <= 7; i++) if (equipSettings["UnitCode" + i] == null) result |= EquipSettingsCheckResultEnum.NoSettings;
            // A missing ExtendedVersion also counts as NoVersion, even when Version itself is
            // "405".
            if (equipSettings["ExtendedVersion"] == null) result |= EquipSettingsCheckResultEnum.NoVersion;
            return result;
        }

        /// <summary>
        /// For the three archive ParamIds, adds identical fields. Any other table gets no fields
        /// from here.
        /// </summary>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            int paramId = args.Table.ParamId;
            if (paramId == 198116 || paramId == 198117 || paramId == 198118)
            {
                // The time key comes first and is read as a 6-byte device DateTime.
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 6)));
                // Cumulative counters are defined with DefineMakeDelta, along with a zero-value
                // constant from the base type. Because these three use the ThermalEnergy group,
                // GetTableFieldSettings assigns their unit from UnitCode6.
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qобщ"], "Qобщ", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(7))), ZeroValue_10_000);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qотопл"], "Qотопл", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(21))), ZeroValue_10_000);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qпотер"], "Qпотер", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(28))), ZeroValue_10_000);

                // Volumes and masses are read as 4-byte floats in fixed units (cubic meters and
                // tons). They share ZeroValue_100_000.
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V1"], "V1", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(8))), ZeroValue_100_000);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V2"], "V2", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(27))), ZeroValue_100_000);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vпотер"], "Vпотер", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(14))), ZeroValue_100_000);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vреверс"], "Vреверс", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(30))), ZeroValue_100_000);

                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M1"], "M1", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(24))), ZeroValue_100_000);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M2"], "M2", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(25))), ZeroValue_100_000);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Mпотер"], "Mпотер", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(26))), ZeroValue_100_000);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Mреверс"], "Mреверс", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(31))), ZeroValue_100_000);

                // Operating time is read as a 4-byte uint rather than a float, and it uses a
                // different zero-value constant.
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tнорм"], "Tнорм", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 0, new PulsarArchiveStructure(20))), ZeroValue_1_000_000);

                // Temperatures, pressures and the signal level are instantaneous readings, so they
                // are added as plain fields without deltas.
                args.Fields.Add(new TableFieldInfo(MeasureParams["t1"], "t1", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(3))));
                args.Fields.Add(new TableFieldInfo(MeasureParams["t2"], "t2", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(4))));

                args.Fields.Add(new TableFieldInfo(MeasureParams["P1"], "P1", MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(22))));
                args.Fields.Add(new TableFieldInfo(MeasureParams["P2"], "P2", MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(23))));

                args.Fields.Add(new TableFieldInfo(MeasureParams["УрУЗсигн"], "УрУЗсигн", MeasureUnitTypeEnum.MilliVolt, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(32))));
                // The status word is kept as a raw UInt32 and registered as an event pair, so its
                // bits feed the "НС" event group.
                args.DefineEventPair(new TableFieldInfo(MeasureParams["НС"], "НС", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(uint), 4, 0, new PulsarArchiveStructure(29))));

                // Each raw pulse-input column carries a device data type. The VимпN column that
                // follows has none, so its value is copied in OnMakePresentRowBegin from the
                // Имп_вход_N column with the same number.
                args.DefineMakeDelta(new TableFieldInfo("Имп_вход_1", TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(10))), ZeroValue_100_000);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vимп1"], "Vимп1", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_100_000);
                args.DefineMakeDelta(new TableFieldInfo("Имп_вход_2", TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(11))), ZeroValue_100_000);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vимп2"], "Vимп2", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_100_000);
                args.DefineMakeDelta(new TableFieldInfo("Имп_вход_3", TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(12))), ZeroValue_100_000);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vимп3"], "Vимп3", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_100_000);
                args.DefineMakeDelta(new TableFieldInfo("Имп_вход_4", TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(13))), ZeroValue_100_000);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vимп4"], "Vимп4", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_100_000);
            }
        }

        /// <summary>
        /// Returns unit settings only for fields in the ThermalEnergy group. For example, UnitCode6
        /// = "3" gives KiloWattHour. Other fields, or a missing or unknown UnitCode6, give null.
        /// </summary>
        public override TableFieldSettings GetTableFieldSettings(TableFieldInfo tableField, EquipSettingsInfo equipSettings)
        {
            if ((tableField.Settings != null) && (tableField.Settings.MeasureUnitGroup != null) &&
                (tableField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.ThermalEnergy))
            {
                switch (equipSettings["UnitCode6"])
                {
                    case "0":
                        return new TableFieldSettings(MeasureUnitTypeEnum.KiloCalorie);
                    case "1":
                        return new TableFieldSettings(MeasureUnitTypeEnum.MegaCalorie);
                    case "2":
                        return new TableFieldSettings(MeasureUnitTypeEnum.GigaCalorie);
                    case "3":
                        return new TableFieldSettings(MeasureUnitTypeEnum.KiloWattHour);
                    case "4":
                        return new TableFieldSettings(MeasureUnitTypeEnum.MegaWattHour);
                    case "5":
                        return new TableFieldSettings(MeasureUnitTypeEnum.GigaJoule);
                }
            }
            return null;
        }

        /// <summary>
        /// Selects fields that have no device data type and no StoreNatural, and whose names don't
        /// end with TotalFieldPostfix. In this layout, those are the VимпN columns.
        /// </summary>
        internal override void OnMakePresentRowBegin(MakePresentRowEventArgs args)
        {
            if (args.Table == null) return;
            foreach (var f in from f in args.Fields where f.Value.Field.DataTypeRealDevice == null && f.Value.Field.StoreNatural == null && !f.Value.Field.Name.EndsWith(TotalFieldPostfix) select f.Value)
            {
                // Ищем входные импульсные каналы по номеру столбца
                string chPostfix = Regex.Match(f.Field.Name, @"\d+$").Value;

                // Only volume-group fields are filled. The check reads MeasureUnitGroup from the
                // field's settings.
                if (f.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.Volume)
                {
                    // Ищем расходомер для имп входа с таким же номером
                    var found = args.Fields.Values.Where(c => c.Field.Name.StartsWith("Имп_вход_")).FirstOrDefault(c => c.Field.Name.EndsWith(chPostfix));
                    // If no matching column exists or its value is null, f.Value is left as it
                    // was.
                    if (found != null && found.Value != null) f.Value = (double)found.Value;
                }
            }
        }

        /// <summary>
        /// Defines event meanings for the bits of any group whose name starts with "НС". Bits
        /// 11–15, 19 and any bit above 27 get no event.
        /// </summary>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            if (args.EquipEventGroup.Name.StartsWith("НС"))
            {
                // Bit 0 is the only one also mapped to a common event type, LowBattery_Equip, so
                // other code can recognise it without knowing this meter.
                var ee = args.DefineEquipEvent(0, "Разрядилась батарея питания");
                ee.DefineMeaning(CommonEventTypeEnum.LowBattery_Equip);
                args.DefineEquipEvent(1, "Ошибка чтения/записи EEPROM");
                args.DefineEquipEvent(2, "Сброс ОЗУ");
                args.DefineEquipEvent(3, "Неисправность часового кварца");
                args.DefineEquipEvent(4, "Неисправность RF трансивера");
                args.DefineEquipEvent(5, "Неисправен подающий термометр");
                args.DefineEquipEvent(6, "Неисправен обратный термометр");
                args.DefineEquipEvent(7, "Ошибка перепада температур");
                args.DefineEquipEvent(8, "Обратный поток воды");
                args.DefineEquipEvent(9, "High noise");
                args.DefineEquipEvent(10, "Low level");
                args.DefineEquipEvent(16, "Низкий расход");
                args.DefineEquipEvent(17, "Высокий расход");
                args.DefineEquipEvent(18, "Договорной перепад температур");
                args.DefineEquipEvent(20, "Ошибка баланса масс");
                args.DefineEquipEvent(21, "Ошибка баланса энергий");
                args.DefineEquipEvent(22, "Низкий расход расходомера 2");
                args.DefineEquipEvent(23, "Высокий расход расходомера 2");
                args.DefineEquipEvent(24, "Нет воды");
                args.DefineEquipEvent(25, "Аппаратный сбой");
                args.DefineEquipEvent(26, "Низкий расход расходомера 3");
                args.DefineEquipEvent(27, "Высокий расход расходомера 3");
            }
        }
    }

}
