/*
 * Describes a 16-channel pulse-input meter to the data layer and turns its raw readings into typed
 * values. The constructor registers the device settings, a unit choice for each channel
 * (UnitCode17 to UnitCode32), one measure system, a status word with its event group, sixteen
 * channels and three time-keyed archive tables. The overrides then fill settings from device
 * responses, validate them, lay out the table fields and map status bits to events. Each channel
 * has one raw archive field and six derived fields that share its counter parameter id. When a row
 * is presented, the channel's configured unit decides which derived field receives the raw value
 * and which unit that field is shown in.
 */
using System;
using System.Collections.Generic;
using System.Linq;


namespace ObvaTo.Data
{
    public class EquipTypeInfo_PulsarRegistar_10_16K_V1 : EquipTypeInfo_Pulsar_Base
    {
        internal EquipTypeInfo_PulsarRegistar_10_16K_V1(EquipTypeInfoSettings settings)
            : base(settings)
        {
            EquipSettingParam param;

            #region Параметры настроек прибора
            // These ids are the cases matched in OnProcessEquipSettingResponses, which is how each
            // device response finds its setting. Version and ExtendedVersion are marked read-only
            // because their values only come from the device.
            param = DefineSettings(new EquipSettingParam(258000, EquipSettingParamPurposeEnum.All, null, "Version", "Идентификатор прибора", EquipSettingParamValueTypeEnum.String));
            param.ReadOnly = true;
            param = DefineSettings(new EquipSettingParam(258001, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));
            param = DefineSettings(new EquipSettingParam(258005, EquipSettingParamPurposeEnum.All, null, "ExtendedVersion", "Версия ПО", EquipSettingParamValueTypeEnum.String));
            param.ReadOnly = true;
            // The list offers the keys "0" and "1". OnProcessEquipSettingResponses stores the raw
            // response string without checking it against these keys.
            param = DefineSettings(new EquipSettingParam(258007, EquipSettingParamPurposeEnum.All, null, "Modification", "Модификация", EquipSettingParamValueTypeEnum.List));
            param.values.Add("0", "10 каналов");
            param.values.Add("1", "16 каналов");

            var integralMeasureUnits = MeasureUnitHelper.GetIntegralMeasureUnits();
            var measureUnitsSelectDublicate = MeasureUnitHelper.GetMeasureUnitsDublicate();
            // Names run from UnitCode17 to UnitCode32 while the label shows i - 16, so UnitCode17
            // is channel 1 and UnitCode32 is channel 16. GetTableFieldSettings and
            // OnMakePresentRowBegin rely on this +16 offset. These settings are created with id 0
            // and have no case in OnProcessEquipSettingResponses, so device responses never fill
            // them there.
            for (int i = 17; i <= 32; i++)
            {
                param = DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.All, null,
                    "UnitCode" + $"{i}",
                    string.Format("Размерность канала {0}", i - 16), EquipSettingParamValueTypeEnum.List));

                // Each list key is the unit enum's integer value as a string, which the later
                // lookups parse back with int.TryParse. Units in the duplicate set get a group
                // suffix, so thermal and active-electric entries that would otherwise look alike
                // stay distinguishable in the list.
                foreach (var mu in integralMeasureUnits)
                {
                    if (measureUnitsSelectDublicate.Contains(mu.Type) && mu.Group.Type == MeasureUnitGroupTypeEnum.ThermalEnergy)
                        param.values.Add(((int)mu.Type).ToString(), mu.Name + " тепло");
                    else if (measureUnitsSelectDublicate.Contains(mu.Type) && mu.Group.Type == MeasureUnitGroupTypeEnum.ElectricEnergyActive)
                        param.values.Add(((int)mu.Type).ToString(), mu.Name + " электр.");
                    else
                        param.values.Add(((int)mu.Type).ToString(), mu.Name);
                }
                // Unless the user changes it, the derived field whose unit group matches cubic
                // metres is the one that receives the channel's raw value.
                param.DefaultValue = ((int)MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.MeterCubic].Type).ToString();
            }
            #endregion

            SchemeSystemType = SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.ES |
                                       SchemeSystemTypeEnum.GS | SchemeSystemTypeEnum.STV;
            var measureSystem = new MeasureSystem(1, "ИС");
            DefineMeasureSystem(measureSystem);

            DefineMeasureParam(new MeasureParam("Time", 258002, CommonParamEnum.DateTime));
            // The status word is read in binary form. The event group below numbers its events by
            // bit index, and OnGetEquipEvents supplies their meanings.
            DefineMeasureParam(new MeasureParam(measureSystem, "НС", 258044, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));

            DefineEquipEventGroup(MeasureParams["НС"], new EquipEventGroup("НС", BitNumberStyleEnum.BitNumber));

            var measureChannelGroup = new MeasureChannelGroup();
            DefineMeasureChannelGroup(measureChannelGroup);

            // Holds one counter parameter id per channel and is indexed by channel - 1, so it must
            // keep exactly 16 entries for the loop below.
            int[] impArray = new int[] { 258065, 258066, 258067, 258068, 258069, 258070, 258071, 258072,
                                                  258073,  258074,  258075,  258076,  258077,  258078,  258079,  258080 };
            for (int i = 1; i <= 16; i++)
            {
                MeasureChannel measureChannel = null;

                // A channel may be assigned to any of the listed scheme channel types: hot and
                // cold water, steam, gas or tariff electricity.
                measureChannel = new MeasureChannel(measureChannelGroup, i, $"Канал {i}", measureSystem, SchemeChannelTypeEnum.GVS_in,
                                                    SchemeChannelTypeEnum.GVS_out,
                                                    SchemeChannelTypeEnum.HVS,
                                                    SchemeChannelTypeEnum.STV,
                                                    SchemeChannelTypeEnum.GS,
                                                    SchemeChannelTypeEnum.ES_Tarif);
                DefineMeasureChannel(measureChannel);
                // All six parameters share the channel's counter id and differ only by their
                // common type. This lets one device value be presented as mass, volume, heat,
                // active or reactive energy, or plain pulses. The pulse parameter has no common
                // type.
                DefineMeasureParam(new MeasureParam(measureChannel, $"M_канал{i}", impArray[i - 1], CommonParamEnum.Weight));
                DefineMeasureParam(new MeasureParam(measureChannel, $"V_канал{i}", impArray[i - 1], CommonParamEnum.Volume));
                DefineMeasureParam(new MeasureParam(measureChannel, $"Q_канал{i}", impArray[i - 1], CommonParamEnum.ThermalEnergy));
                DefineMeasureParam(new MeasureParam(measureChannel, $"Qэл_акт_канал{i}", impArray[i - 1], CommonParamEnum.ElectricEnergyActive));
                DefineMeasureParam(new MeasureParam(measureChannel, $"Qэл_реакт_канал{i}", impArray[i - 1], CommonParamEnum.ElectricEnergyReactive));
                DefineMeasureParam(new MeasureParam(measureChannel, $"Импульс_канал{i}", impArray[i - 1]));
            }
            // Hour, day and month archives are keyed by time. Their ids are the cases that
            // OnDefineTable lays out.
            DefineTable(new TableInfo(258081, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 732), null, null);
            DefineTable(new TableInfo(258082, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 160), null, null);
            DefineTable(new TableInfo(258083, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 24), null, null);
        }

        protected override int OnGetVersionGroup(string version)
        {
            // Null or whitespace gives -1, the same result as an unknown version.
            if (StringHelper.IsNullOrWhiteSpace(version))
                return -1;

            // Only the exact string "424" is accepted, as group 0. OnCheckEquipSettings treats -1
            // as a missing version.
            if (version == "424")
                return 0;
            else
                return -1;
        }

        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<Transport.RequestDef> responses)
        {
            foreach (Transport.RequestDef response in responses)
            {
                // Every response is parsed before the switch, including those whose id has no
                // case. Only the first parsed value is kept.
                ResponseData responseData = ResponseData.Parse(response);
                switch (response.ParamId)
                {
                    case 258000:
                        esProcessInfo.EquipSettingsInfo["Version"] = responseData.Values[0];
                        break;
                    case 258001:
                        // The serial number goes into TempData instead of the settings themselves,
                        // so OnCheckEquipSettings never inspects it.
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = responseData.Values[0];
                        break;
                    case 258005:
                        esProcessInfo.EquipSettingsInfo["ExtendedVersion"] = responseData.Values[0];
                        break;
                    case 258007:
                        esProcessInfo.EquipSettingsInfo["Modification"] = responseData.Values[0];
                        break;
                }
            }
        }

        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            // Flags are combined with OR, so one call can report several problems at once. For
            // example, an unsupported Version together with a missing UnitCode20 returns NoVersion
            // | NoSettings, and setting the same flag twice changes nothing.
            EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;

            if (OnGetVersionGroup(equipSettings.Version) == -1)
                result |= EquipSettingsCheckResultEnum.NoVersion;

            if (equipSettings["ExtendedVersion"] == null)
                result |= EquipSettingsCheckResultEnum.NoVersion;

            if (equipSettings["Modification"] == null)
                result |= EquipSettingsCheckResultEnum.NoSettings;

            // If any one of the 16 unit settings is missing, the result gets NoSettings.
            for (int i = 17; i <= 32; i++)
            {
                if (equipSettings["UnitCode" + i.ToString()] == null)
                    result |= EquipSettingsCheckResultEnum.NoSettings;
            }

            return result;
        }

        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            switch (args.Table.ParamId)
            {
                case 258081:
                case 258082:
                case 258083:

                    // The time field is six bytes long on the device.
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 6)));

                    // For each channel, the raw field Канал{i} comes first: a 4-byte float read
                    // through PulsarArchiveStructure for channel byte i. The six fields after it
                    // have no device type. They are derived fields bound to the constructor's
                    // measure params, and OnMakePresentRowBegin finds them by that missing device
                    // type. All seven fields use the same delta constant.
                    for (int i = 1; i <= 16; i++)
                    {
                        args.DefineMakeDelta(new TableFieldInfo("Канал" + i.ToString(), TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 0,
                                                                new PulsarArchiveStructure((byte)i))), 999999999f);

                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M_канал" + i.ToString()],
                                                                "M_канал" + i.ToString(), MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.None, TableFieldDataType.Double), 999999999f);

                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V_канал" + i.ToString()],
                                                                "V_канал" + i.ToString(), MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.None, TableFieldDataType.Double), 999999999f);

                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Q_канал" + i.ToString()],
                                                                "Q_канал" + i.ToString(), MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.None, TableFieldDataType.Double), 999999999f);

                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qэл_акт_канал" + i.ToString()],
                                                                "Qэл_акт_канал" + i.ToString(), MeasureUnitGroupTypeEnum.ElectricEnergyActive, TableFieldDataType.None, TableFieldDataType.Double), 999999999f);
                            
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qэл_реакт_канал" + i.ToString()],
                                                                "Qэл_реакт_канал" + i.ToString(), MeasureUnitGroupTypeEnum.ElectricEnergyReactive, TableFieldDataType.None, TableFieldDataType.Double), 999999999f);

                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Импульс_канал" + i.ToString()],
                                                                "Импульс_канал" + i.ToString(), MeasureUnitGroupTypeEnum.Impulse, TableFieldDataType.None, TableFieldDataType.Double), 999999999f);
                    }
                    break;
            }
        }

        public override TableFieldSettings GetTableFieldSettings(TableFieldInfo tableField, EquipSettingsInfo equipSettings)
        {
            // Fields without settings or without a unit group get null.
            if (tableField.Settings != null && tableField.Settings.MeasureUnitGroup != null)
            {
                int measureUnitSetting;

                // The channel number is the first run of digits in the field name. For example,
                // "Qэл_акт_канал5" gives "5", and 5 + 16 = 21 reads UnitCode21. The name must
                // contain digits, because int.Parse has no fallback. If the setting is missing or
                // not a number, TryParse leaves 0.
                string numbPostfix = System.Text.RegularExpressions.Regex.Match(tableField.Name, "\\d+").Value;
                int.TryParse(equipSettings[$"UnitCode{+int.Parse(numbPostfix) + 16}"], out measureUnitSetting);

                var integralMeasureUnits = MeasureUnitHelper.GetIntegralMeasureUnits();
                MeasureUnitInfo measureUnitInfo = integralMeasureUnits.FirstOrDefault(item => (int)item.Type == measureUnitSetting);
                // A unit is returned only when its group matches the field's group. If UnitCode21
                // holds a unit of the volume group, V_канал5 gets that unit, while M_канал5,
                // Q_канал5 and the other fields of channel 5 get null.
                if (measureUnitInfo != null && tableField.Settings.MeasureUnitGroup.Type == measureUnitInfo.Group.Type)
                {
                    return new TableFieldSettings(integralMeasureUnits.FirstOrDefault(item => (int)item.Type == measureUnitSetting));
                }
            }

            return null;
        }

        internal override void OnMakePresentRowBegin(MakePresentRowEventArgs args)
        {
            if (args.Table != null)
            {
                // для пачек импульсов корректируем единицу измерения
                IEnumerable<PresentField> fieldsk = args.Fields
                                        .Where(f => (f.Value.Field.DataTypeRealDevice == null) && (f.Value.Field.StoreNatural == null) && (!f.Value.Field.Name.EndsWith(TotalFieldPostfix)))
                                        .Select(f => f.Value);

                // The selected fields are the derived ones laid out in OnDefineTable; total fields
                // are excluded. Each one repeats the UnitCode lookup used in
                // GetTableFieldSettings, with the same +16 offset.
                var integralMeasureUnits = MeasureUnitHelper.GetIntegralMeasureUnits();
                foreach (PresentField field in fieldsk)
                {
                    int measureUnitSetting;

                    //trim field name from postfix - get postfix
                    string numbPostfix = System.Text.RegularExpressions.Regex.Match(field.Field.Name, "\\d+").Value;
                    int.TryParse(args.EquipSettings[$"UnitCode{+int.Parse(numbPostfix) + 16}"], out measureUnitSetting);

                    MeasureUnitInfo measureUnitInfo = integralMeasureUnits.FirstOrDefault(item => (int)item.Type == measureUnitSetting);
                    // Only the derived field whose group matches the channel's configured unit is
                    // filled. The channel's other derived fields keep whatever value they already
                    // had.
                    if (measureUnitInfo != null && field.Field.Settings.MeasureUnitGroup.Type == measureUnitInfo.Group.Type)
                    {
                        // The source is the raw Канал field whose name ends with the same number.
                        // If that field is absent or holds null, the derived field is left
                        // unchanged. Otherwise its value is cast to double.
                        var value = args.Fields.Values.Where(c => c.Field.Name.StartsWith("Канал")).FirstOrDefault(c => c.Field.Name.EndsWith(numbPostfix));
                        if (value != null && value.Value != null)
                            field.Value = (double)value.Value;
                    }
                }
            }
        }

        
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            // Any group whose name starts with "НС" matches, including the group the constructor
            // defines for the status word.
            if (args.EquipEventGroup.Name.StartsWith("НС"))
            {
                // Bits 0 to 3 describe the whole device. Bit 1 also maps to the common low-battery
                // event type, so generic handling can react to it. Bits 4 to 7 get no event.
                args.DefineEquipEvent(0, "Произошёл сброс всех значений счетчиков");
                args.DefineEquipEvent(1, "Разрядилась батарея питания").DefineMeaning(CommonEventTypeEnum.LowBattery_Equip);
                args.DefineEquipEvent(2, "Ошибка чтения/записи EEPROM");
                args.DefineEquipEvent(3, "Неисправность часового кварца");
                // Bits 8 to 23 each flag one channel, where the channel equals the bit number
                // minus 7. So bit 8 is channel 1 and bit 23 is channel 16.
                args.DefineEquipEvent(8, "Канал 1. Обнаружено множество помех либо слишком коротких импульсов");
                args.DefineEquipEvent(9, "Канал 2. Обнаружено множество помех либо слишком коротких импульсов");
                args.DefineEquipEvent(10, "Канал 3. Обнаружено множество помех либо слишком коротких импульсов");
                args.DefineEquipEvent(11, "Канал 4. Обнаружено множество помех либо слишком коротких импульсов");
                args.DefineEquipEvent(12, "Канал 5. Обнаружено множество помех либо слишком коротких импульсов");
                args.DefineEquipEvent(13, "Канал 6. Обнаружено множество помех либо слишком коротких импульсов");
                args.DefineEquipEvent(14, "Канал 7. Обнаружено множество помех либо слишком коротких импульсов");
                args.DefineEquipEvent(15, "Канал 8. Обнаружено множество помех либо слишком коротких импульсов");
                args.DefineEquipEvent(16, "Канал 9. Обнаружено множество помех либо слишком коротких импульсов");
                args.DefineEquipEvent(17, "Канал 10. Обнаружено множество помех либо слишком коротких импульсов");
                args.DefineEquipEvent(18, "Канал 11. Обнаружено множество помех либо слишком коротких импульсов");
                args.DefineEquipEvent(19, "Канал 12. Обнаружено множество помех либо слишком коротких импульсов");
                args.DefineEquipEvent(20, "Канал 13. Обнаружено множество помех либо слишком коротких импульсов");
                args.DefineEquipEvent(21, "Канал 14. Обнаружено множество помех либо слишком коротких импульсов");
                args.DefineEquipEvent(22, "Канал 15. Обнаружено множество помех либо слишком коротких импульсов");
                args.DefineEquipEvent(23, "Канал 16. Обнаружено множество помех либо слишком коротких импульсов");
            }
        }
    }
}
