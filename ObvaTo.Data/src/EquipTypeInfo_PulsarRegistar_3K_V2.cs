/*
 * Describes a three-channel pulse-counting device to the surrounding framework. The constructor
 * registers identity and per-channel unit settings, one measuring system with a status word, six
 * measure parameters per channel, and hour, day and month archive tables. Settings responses are
 * stored by parameter number, and the settings check flags an unknown version or any unset channel
 * unit. Each archive row holds a raw float per channel plus six derived quantity fields. When a
 * row is presented, the raw value is copied into the derived field whose unit group matches that
 * channel's UnitCode setting, and GetTableFieldSettings reports the same unit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using DevExpress.Xpo;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    public class EquipTypeInfo_PulsarRegistar_3K_V2 : EquipTypeInfo_Pulsar_Base
    {
        #region   Scheme Systems & Channels   

        #endregion

        #region   Objects

        #endregion

        #region   Constructor   

        #region   Equip Settings   
        // Для каждого имеющегося в конфигураторе прибора параметра номер и параметров определяется настройка
        internal EquipTypeInfo_PulsarRegistar_3K_V2(EquipTypeInfoSettings settings)
            : base(settings)
        {
            EquipSettingParam esp;

            // Version is read under parameter 257000 and kept read-only.
            // OnProcessEquipSettingResponses fills it, and OnGetVersionGroup accepts only "415".
            esp = DefineSettings(new EquipSettingParam(257000, EquipSettingParamPurposeEnum.All, null, "Version", "Идентификатор прибора", EquipSettingParamValueTypeEnum.String));
            esp.ReadOnly = true;

            // OnProcessEquipSettingResponses puts the serial number into TempData rather than the
            // settings indexer, and OnCheckEquipSettings does not check it.
            esp = DefineSettings(new EquipSettingParam(257001, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));

            // If ExtendedVersion stays null, OnCheckEquipSettings adds NoVersion.
            esp = DefineSettings(new EquipSettingParam(257005, EquipSettingParamPurposeEnum.All, null, "ExtendedVersion", "Версия ПО", EquipSettingParamValueTypeEnum.String));
            esp.ReadOnly = true;

            List<MeasureUnitInfo> meansureUnitsIntegral = MeasureUnitHelper.GetIntegralMeasureUnits();
            List<MeasureUnitTypeEnum> measureUnitsDublicate = MeasureUnitHelper.GetMeasureUnitsDublicate();

            // UnitCode4..UnitCode6 belong to channels 1..3, so the title shows channelIndex - 3.
            // GetTableFieldSettings and OnMakePresentRowBegin rebuild the name by adding 3 to the
            // channel digit, so this offset must stay the same in all three places. These settings
            // use parameter number 0, and no case in OnProcessEquipSettingResponses fills them.
            for (int channelIndex = 4; channelIndex <= 6; channelIndex++)
            {
                esp = DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.All, null, "UnitCode" + string.Format("{0}", channelIndex), string.Format("Размерность канала {0}", channelIndex - 3), EquipSettingParamValueTypeEnum.List));
                foreach (MeasureUnitInfo measureUnit in meansureUnitsIntegral)
                {
                    // A unit that is on the duplicate list gets a group suffix, so its thermal and
                    // electric entries show distinct labels. Each list key is the unit type's
                    // integer value, the same text later parsed with Int32.TryParse to find the
                    // unit again.
                    if(measureUnitsDublicate.Contains(measureUnit.Type) && measureUnit.Group.Type == MeasureUnitGroupTypeEnum.ThermalEnergy)
                    {
                        esp.values.Add(((Int32)measureUnit.Type).ToString(), measureUnit.Name + " тепло");
                    }
                    else if(measureUnitsDublicate.Contains(measureUnit.Type) && measureUnit.Group.Type == MeasureUnitGroupTypeEnum.ElectricEnergyActive)
                    {
                        esp.values.Add(((Int32)measureUnit.Type).ToString(), measureUnit.Name + " электр.");
                    }
                    else
                    {
                        esp.values.Add(((Int32)measureUnit.Type).ToString(), measureUnit.Name);
                    }
                }
                // The default is the integer code of cubic metres. With it, a channel's raw value
                // is copied into V_канал{n}, the field in the volume group.
                esp.DefaultValue = ((Int32)MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.MeterCubic].Type).ToString();
            }

            SchemeSystemType = SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.ES | SchemeSystemTypeEnum.GS | SchemeSystemTypeEnum.STV;

            // One measuring system with id 1 carries the status word and all three channels.
            MeasureSystem fuelSystem = new MeasureSystem(1, "ИС");
            DefineMeasureSystem(fuelSystem);

            // Параметры Измерительной Системы
            DefineMeasureParam(new MeasureParam("Time", 257002, CommonParamEnum.DateTime));
            // The status word comes from parameter 257016 in binary format. The event group
            // registered on the next line takes its name from it, and OnGetEquipEvents matches on
            // that name.
            DefineMeasureParam(new MeasureParam(fuelSystem, "НС", 257016, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            DefineEquipEventGroup(MeasureParams["НС"], new EquipEventGroup("НС", BitNumberStyleEnum.BitNumber));

            // Каналы Измерительной Системы
            MeasureChannelGroup measureChGr = new MeasureChannelGroup();
            DefineMeasureChannelGroup(measureChGr);

            // All six parameters of a channel share one device parameter number, taken as
            // channelGroupIds[ch - 1]. Channel 1 uses 257028 and channel 3 uses 257030.
            int[] channelGroupIds = { 257028, 257029, 257030 };
            for (byte ch = 1; ch <= 3; ch++)
            {
                MeasureChannel Ch1 = new MeasureChannel(measureChGr, ch, string.Format("Канал {0}", ch), fuelSystem, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV, SchemeChannelTypeEnum.GS, SchemeChannelTypeEnum.ES_Tarif);
                DefineMeasureChannel(Ch1);

                DefineMeasureParam(new MeasureParam(Ch1, string.Format("M_канал{0}", ch), channelGroupIds[ch - 1], CommonParamEnum.Weight));
                DefineMeasureParam(new MeasureParam(Ch1, string.Format("V_канал{0}", ch), channelGroupIds[ch - 1], CommonParamEnum.Volume));
                DefineMeasureParam(new MeasureParam(Ch1, string.Format("Q_канал{0}", ch), channelGroupIds[ch - 1], CommonParamEnum.ThermalEnergy));
                DefineMeasureParam(new MeasureParam(Ch1, string.Format("Qэл_акт_канал{0}", ch), channelGroupIds[ch - 1], CommonParamEnum.ElectricEnergyActive));
                DefineMeasureParam(new MeasureParam(Ch1, string.Format("Qэл_реакт_канал{0}", ch), channelGroupIds[ch - 1], CommonParamEnum.ElectricEnergyReactive));
                // The pulse parameter is the only one of the six without a CommonParamEnum
                // meaning.
                DefineMeasureParam(new MeasureParam(Ch1, string.Format("Импульс_канал{0}", ch), channelGroupIds[ch - 1]));
            }

            // Table ids 257031–257033 must match the cases in OnDefineTable, or these tables get
            // no fields there. The size arguments work out to 34 * 24 = 816 for hours, 40 * 4 =
            // 160 for days and 12 * 2 = 24 for months.
            DefineTable(new TableInfo(257031, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 34 * 24, 0));
            DefineTable(new TableInfo(257032, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 40 * 4, 0));
            DefineTable(new TableInfo(257033, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 12 * 2, 0));

        }

        #endregion

        #endregion

        #region   Core
        protected override int OnGetVersionGroup(string version)
        {
            // A null or whitespace version gives -1 before the switch is reached.
            if (StringHelper.IsNullOrWhiteSpace(version)) return -1;

            switch (version)
            {
                // Only the exact string "415" maps to group 0. Any other string returns -1, which
                // OnCheckEquipSettings reports as NoVersion.
                case "415": return 0;
                default: return -1;
            }
        }
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            foreach (RequestDef req in responses)
            {
                // Only the first parsed value of each response is used. Parameter numbers other
                // than the three cases fall through the switch unchanged.
                ResponseData Resp = ResponseData.Parse(req);

                switch (req.ParamId)
                {
                    case 257000:
                        {
                            esProcessInfo.EquipSettingsInfo["Version"] = Resp.Values[0];
                            break;
                        }
                    case 257001:
                        {
                            esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = Resp.Values[0];
                            break;
                        }
                    case 257005:
                        {
                            esProcessInfo.EquipSettingsInfo["ExtendedVersion"] = Resp.Values[0];
                            break;
                        }
                }
            }
        }
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            // Flags are OR-ed onto Ok, so one call can report several problems. For example,
            // version "400" with UnitCode5 unset yields NoVersion | NoSettings. Several unset unit
            // codes still add NoSettings only once.
            EquipSettingsCheckResultEnum Result = EquipSettingsCheckResultEnum.Ok;
            if (OnGetVersionGroup(equipSettings.Version) == -1) Result |= EquipSettingsCheckResultEnum.NoVersion;
            if (equipSettings["ExtendedVersion"] == null) Result |= EquipSettingsCheckResultEnum.NoVersion;
            for (int ch = 4; ch <= 6; ch++)
            {
                if (equipSettings["UnitCode" + ch.ToString()] == null) Result |= EquipSettingsCheckResultEnum.NoSettings;
            }
            return Result;
        }


        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            switch (args.Table.ParamId)
            {
                case 257031:
                case 257032:
                case 257033:
                    {
                        // The time key is read as six device bytes.
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 6)));
                        for (int ch = 1; ch <= 3; ch++)
                        {
                            // The raw channel field is a 4-byte Single located by
                            // PulsarArchiveStructure for channel ch and stored as Double. The six
                            // fields after it have no device data type. OnMakePresentRowBegin
                            // selects them by that absence and fills the one that matches the
                            // configured unit. Every field passes a maxValue of 1e9 to
                            // DefineMakeDelta.
                            args.DefineMakeDelta(new TableFieldInfo("Канал" + ch.ToString(), TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 0, new PulsarArchiveStructure((Byte)ch))), maxValue: 1000000000f);
                            args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M_канал" + ch.ToString()], "M_канал" + ch.ToString(), MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.None, TableFieldDataType.Double), maxValue: 1000000000f);
                            args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V_канал" + ch.ToString()], "V_канал" + ch.ToString(), MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.None, TableFieldDataType.Double), maxValue: 1000000000f);
                            args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Q_канал" + ch.ToString()], "Q_канал" + ch.ToString(), MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.None, TableFieldDataType.Double), maxValue: 1000000000f);
                            args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qэл_акт_канал" + ch.ToString()], "Qэл_акт_канал" + ch.ToString(), MeasureUnitGroupTypeEnum.ElectricEnergyActive, TableFieldDataType.None, TableFieldDataType.Double), maxValue: 1000000000f);
                            args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qэл_реакт_канал" + ch.ToString()], "Qэл_реакт_канал" + ch.ToString(), MeasureUnitGroupTypeEnum.ElectricEnergyReactive, TableFieldDataType.None, TableFieldDataType.Double), maxValue: 1000000000f);
                            args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Импульс_канал" + ch.ToString()], "Импульс_канал" + ch.ToString(), MeasureUnitGroupTypeEnum.Impulse, TableFieldDataType.None, TableFieldDataType.Double), maxValue: 1000000000f);
                        }
                        break;
                    }
            }
        }

        #region   Chapter 020   
        // Метод для возвращения единиц работы счётчиков и объёмов работы счётчиков
        public override TableFieldSettings GetTableFieldSettings(TableFieldInfo tableField, EquipSettingsInfo equipSettings)
        {
            // A field with no measure unit group returns null at once.
            if (tableField.Settings?.MeasureUnitGroup != null)
            {
                Int32 measureUnitSetting;
                // The first run of digits in the name is the channel number. For example,
                // "Qэл_акт_канал2" gives "2", which reads setting UnitCode5. If TryParse fails,
                // measureUnitSetting stays 0.
                string Channel = Regex.Match(tableField.Name, @"\d+").Value;
                Int32.TryParse(equipSettings[string.Format("UnitCode{0}", int.Parse(Channel) + 3)], out measureUnitSetting);

                List<MeasureUnitInfo> meansureUnitIntegral = MeasureUnitHelper.GetIntegralMeasureUnits();
                MeasureUnitInfo info = meansureUnitIntegral.FirstOrDefault(item => (Int32)item.Type == measureUnitSetting);
                if (info != null)
                {
                    // The unit is returned only when its group equals the field's group. With
                    // cubic metres on a channel, V_канал{n} gets the unit, while M_, Q_ and the
                    // other fields get null.
                    if (tableField.Settings.MeasureUnitGroup.Type == info.Group.Type)
                    {
                        return new TableFieldSettings(meansureUnitIntegral.FirstOrDefault(item => (Int32)item.Type == measureUnitSetting));
                    }
                }
            }
            return null;
        }

        internal override void OnMakePresentRowBegin(MakePresentRowEventArgs args)
        {
            if (args.Table != null)
            {
                // This selects the derived fields: no device data type, no StoreNatural, and no
                // TotalFieldPostfix ending. The raw Канал{n} fields are left out because they have
                // a device type.
                IEnumerable<PresentField> presentFields = args.Fields.Where(f => f.Value.Field.DataTypeRealDevice == null && f.Value.Field.StoreNatural == null && !f.Value.Field.Name.EndsWith(TotalFieldPostfix)).Select(f => f.Value);
                List<MeasureUnitInfo> meansureUnitIntegral = MeasureUnitHelper.GetIntegralMeasureUnits();
                foreach (PresentField presentField in presentFields)
                {
                    int measureUnitSetting;
                    string chPostfix = Regex.Match(presentField.Field.Name, @"\d+").Value;
                    // The same +3 offset as in the constructor turns the channel digit back into
                    // its UnitCode setting name.
                    Int32.TryParse(args.EquipSettings[string.Format("UnitCode{0}", int.Parse(chPostfix) + 3)], out measureUnitSetting);

                    MeasureUnitInfo info = meansureUnitIntegral.FirstOrDefault(
                        item => (Int32)item.Type == measureUnitSetting);
                    if (info != null)
                    {
                        // Only the derived field in the configured unit's group receives the raw
                        // reading. The channel's other derived fields are not touched here.
                        if (presentField.Field.Settings.MeasureUnitGroup.Type == info.Group.Type)
                        {
                            // The raw field is found by the "Канал" prefix and the same digit
                            // suffix. For example, chPostfix "3" finds Канал3.
                            PresentField PFDouble = args.Fields.Values.Where(c => c.Field.Name.StartsWith("Канал")).FirstOrDefault(c => c.Field.Name.EndsWith(chPostfix));
                            if (PFDouble != null)
                            {
                                // A null raw value leaves the derived field as it was. The cast
                                // relies on OnDefineTable storing the raw field as Double.
                                if (PFDouble.Value != null)
                                {
                                    presentField.Value = (double)PFDouble.Value;
                                }
                            }
                        }
                    }
                }
            }
        }

        #endregion

        #endregion
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            // Only the group registered for the НС status word is described here.
            if (args.EquipEventGroup.Name.StartsWith("НС"))
            {
                args.DefineEquipEvent(0, "Произошёл сброс всех значений счетчиков");
                // Bit 1 also carries the common low-battery meaning, so it can be recognised
                // without reading the text.
                args.DefineEquipEvent(1, "Разрядилась батарея питания").DefineMeaning(CommonEventTypeEnum.LowBattery_Equip);
                args.DefineEquipEvent(2, "Ошибка чтения/записи EEPROM");
                args.DefineEquipEvent(3, "Неисправность трансивера (радио)");
                args.DefineEquipEvent(4, "Неисправность часового кварца");
                // Bits 8–10 are the per-channel interference flags for channels 1–3. Bits 5–7 are
                // given no event.
                args.DefineEquipEvent(8, "Канал 1. Обнаружено множество помех либо слишком коротких импульсов");
                args.DefineEquipEvent(9, "Канал 2. Обнаружено множество помех либо слишком коротких импульсов");
                args.DefineEquipEvent(10, "Канал 3. Обнаружено множество помех либо слишком коротких импульсов");
            }
        }

        #region   [sub-class: Commands]

        #region   [sub-class: ExportCommands]   

        #endregion

        #region   [sub-class: ImportCommands]   

        #endregion

        #endregion
    }
}
