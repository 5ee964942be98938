/*
 * Describes a six-channel pulse-counting device to the framework, built the same way as the
 * three-channel type. The constructor registers identity settings, one unit setting per channel, a
 * measuring system with a status word, six measure parameters per channel, and hour, day and month
 * archives. The settings check needs version "427", an ExtendedVersion and all six unit codes.
 * Each archive row carries a raw float per channel and six derived fields. When a row is
 * presented, the raw value is copied into the derived field whose unit group matches that
 * channel's configured unit, and GetTableFieldSettings returns the same unit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using DevExpress.Xpo;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    public class EquipTypeInfo_PulsarRegistar_6K_V1 : EquipTypeInfo_Pulsar_Base
    {
        #region   Scheme Systems & Channels   

        #endregion

        #region   Objects

        #endregion

        #region   Constructor   

        #region   Equip Settings   
        // Для каждого имеющегося в конфигураторе прибора параметра номер и параметров определяется настройка
        public EquipTypeInfo_PulsarRegistar_6K_V1(EquipTypeInfoSettings settings)
            : base(settings)
        {
            EquipSettingParam esp;

            // Version comes from parameter 254000 and is read-only. It is filled by
            // OnProcessEquipSettingResponses and accepted by OnGetVersionGroup only as "427".
            esp = DefineSettings(new EquipSettingParam(254000, EquipSettingParamPurposeEnum.All, null, "Version", "Идентификатор прибора", EquipSettingParamValueTypeEnum.String));
            esp.ReadOnly = true;

            // The serial number response goes into TempData, not the settings indexer, and
            // OnCheckEquipSettings does not look at it.
            esp = DefineSettings(new EquipSettingParam(254001, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));

            // A null ExtendedVersion makes OnCheckEquipSettings add NoVersion.
            esp = DefineSettings(new EquipSettingParam(254005, EquipSettingParamPurposeEnum.All, null, "ExtendedVersion", "Версия ПО", EquipSettingParamValueTypeEnum.String));
            esp.ReadOnly = true;

            List<MeasureUnitInfo> meansureUnitsIntegral = MeasureUnitHelper.GetIntegralMeasureUnits();
            List<MeasureUnitTypeEnum> measureUnitsDublicate = MeasureUnitHelper.GetMeasureUnitsDublicate();

            // UnitCode7..UnitCode12 belong to channels 1..6, so the title shows channelIndex - 6.
            // GetTableFieldSettings and OnMakePresentRowBegin add 6 to the channel digit to find
            // the name again, so the offset must change everywhere at once. Parameter number 0 and
            // no response case mean these settings are not filled from device responses.
            for (int channelIndex = 7; channelIndex <= 12; channelIndex++)
            {
                esp = DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.All, null, "UnitCode" + string.Format("{0}", channelIndex), string.Format("Размерность канала {0}", channelIndex - 6), EquipSettingParamValueTypeEnum.List));
                foreach (MeasureUnitInfo measureUnit in meansureUnitsIntegral)
                {
                    // Units on the duplicate list get a thermal or electric suffix so their
                    // entries can be told apart. Keys are the unit type's integer value, which
                    // later code parses back to find the unit.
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
                // The default is the integer code of cubic metres. A channel left at the default
                // fills V_канал{n} from its raw value.
                esp.DefaultValue = ((Int32)MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.MeterCubic].Type).ToString();
            }

            SchemeSystemType = SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.ES | SchemeSystemTypeEnum.GS | SchemeSystemTypeEnum.STV;

            // One measuring system with id 1 owns the status word and all six channels.
            MeasureSystem fuelSystem = new MeasureSystem(1, "ИС");
            DefineMeasureSystem(fuelSystem);

            // Параметры Измерительной Системы
            DefineMeasureParam(new MeasureParam("Time", 254002, CommonParamEnum.DateTime));
            // The status word is parameter 254044 in binary format. The event group on the next
            // line is named after it, and OnGetEquipEvents relies on that name.
            DefineMeasureParam(new MeasureParam(fuelSystem, "НС", 254044, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            DefineEquipEventGroup(MeasureParams["НС"], new EquipEventGroup("НС", BitNumberStyleEnum.BitNumber));

            // Каналы Измерительной Системы
            MeasureChannelGroup measureChGr = new MeasureChannelGroup();
            DefineMeasureChannelGroup(measureChGr);

            // The six parameters of a channel share one device parameter number from
            // channelGroupIds[ch - 1]. Channel 1 uses 254055 and channel 6 uses 254060, so the
            // array needs one entry per loop step.
            int[] channelGroupIds = { 254055, 254056, 254057, 254058, 254059, 254060 };
            for (byte ch = 1; ch <= 6; ch++)
            {
                MeasureChannel Ch1 = new MeasureChannel(measureChGr, ch, string.Format("Канал {0}", ch), fuelSystem, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV, SchemeChannelTypeEnum.GS, SchemeChannelTypeEnum.ES_Tarif);
                DefineMeasureChannel(Ch1);

                DefineMeasureParam(new MeasureParam(Ch1, string.Format("M_канал{0}", ch), channelGroupIds[ch - 1], CommonParamEnum.Weight));
                DefineMeasureParam(new MeasureParam(Ch1, string.Format("V_канал{0}", ch), channelGroupIds[ch - 1], CommonParamEnum.Volume));
                DefineMeasureParam(new MeasureParam(Ch1, string.Format("Q_канал{0}", ch), channelGroupIds[ch - 1], CommonParamEnum.ThermalEnergy));
                DefineMeasureParam(new MeasureParam(Ch1, string.Format("Qэл_акт_канал{0}", ch), channelGroupIds[ch - 1], CommonParamEnum.ElectricEnergyActive));
                DefineMeasureParam(new MeasureParam(Ch1, string.Format("Qэл_реакт_канал{0}", ch), channelGroupIds[ch - 1], CommonParamEnum.ElectricEnergyReactive));
                // Unlike the other five, the pulse parameter has no CommonParamEnum meaning.
                DefineMeasureParam(new MeasureParam(Ch1, string.Format("Импульс_канал{0}", ch), channelGroupIds[ch - 1]));
            }

            // Ids 254073–254075 must also appear as cases in OnDefineTable, or no fields are added
            // there. The size arguments work out to 30 * 36 = 1080 for hours, 45 * 4 = 180 for
            // days and 12 * 2 = 24 for months.
            DefineTable(new TableInfo(254073, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 30 * 36, 0));
            DefineTable(new TableInfo(254074, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 45 * 4, 0));
            DefineTable(new TableInfo(254075, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 12 * 2, 0));

        }

        #endregion

        #endregion

        #region   Core
        protected override int OnGetVersionGroup(string version)
        {
            // A null or whitespace version returns -1 without reaching the switch.
            if (StringHelper.IsNullOrWhiteSpace(version)) return -1;

            switch (version)
            {
                // Only "427" is group 0. Any other string returns -1, and OnCheckEquipSettings
                // turns that into NoVersion.
                case "427": return 0;
                default: return -1;
            }
        }

        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            foreach (RequestDef req in responses)
            {
                // Each response is parsed and only its first value kept. Parameter numbers other
                // than the three cases are skipped.
                ResponseData Resp = ResponseData.Parse(req);

                switch (req.ParamId)
                {
                    case 254000:
                        {
                            esProcessInfo.EquipSettingsInfo["Version"] = Resp.Values[0];
                            break;
                        }
                    case 254001:
                        {
                            esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = Resp.Values[0];
                            break;
                        }
                    case 254005:
                        {
                            esProcessInfo.EquipSettingsInfo["ExtendedVersion"] = Resp.Values[0];
                            break;
                        }
                }
            }
        }
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            // Problems are OR-ed onto Ok. For example, a good version with UnitCode9 and
            // UnitCode12 both unset gives NoSettings, added once. An unknown version together with
            // a null ExtendedVersion gives NoVersion only once as well.
            EquipSettingsCheckResultEnum Result = EquipSettingsCheckResultEnum.Ok;
            if (OnGetVersionGroup(equipSettings.Version) == -1) Result |= EquipSettingsCheckResultEnum.NoVersion;
            if (equipSettings["ExtendedVersion"] == null) Result |= EquipSettingsCheckResultEnum.NoVersion;
            for (int ch = 7; ch <= 12; ch++)
            {
                if (equipSettings["UnitCode" + ch.ToString()] == null) Result |= EquipSettingsCheckResultEnum.NoSettings;
            }
            return Result;
        }


        internal override void OnDefineTable(DefineTableEventArgs args)
        {

            switch (args.Table.ParamId)
            {
                case 254073:
                case 254074:
                case 254075:
                    {
                        // The time key takes six device bytes.
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 6)));
                        for (int ch = 1; ch <= 6; ch++)
                        {
                            // The raw channel field is a 4-byte Single located through
                            // PulsarArchiveStructure for the channel number and stored as Double.
                            // The six derived fields after it have no device type, which is how
                            // OnMakePresentRowBegin picks them out. All fields pass the inherited
                            // ZeroValue_10_000_000 constant as maxValue instead of a literal.
                            args.DefineMakeDelta(new TableFieldInfo("Канал" + ch.ToString(), TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 0, new PulsarArchiveStructure((Byte)ch))), maxValue: ZeroValue_10_000_000);
                            args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M_канал" + ch.ToString()], "M_канал" + ch.ToString(), MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.None, TableFieldDataType.Double), maxValue: ZeroValue_10_000_000);
                            args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V_канал" + ch.ToString()], "V_канал" + ch.ToString(), MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.None, TableFieldDataType.Double), maxValue: ZeroValue_10_000_000);
                            args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Q_канал" + ch.ToString()], "Q_канал" + ch.ToString(), MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.None, TableFieldDataType.Double), maxValue: ZeroValue_10_000_000);
                            args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qэл_акт_канал" + ch.ToString()], "Qэл_акт_канал" + ch.ToString(), MeasureUnitGroupTypeEnum.ElectricEnergyActive, TableFieldDataType.None, TableFieldDataType.Double), maxValue: ZeroValue_10_000_000);
                            args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qэл_реакт_канал" + ch.ToString()], "Qэл_реакт_канал" + ch.ToString(), MeasureUnitGroupTypeEnum.ElectricEnergyReactive, TableFieldDataType.None, TableFieldDataType.Double), maxValue: ZeroValue_10_000_000);
                            args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Импульс_канал" + ch.ToString()], "Импульс_канал" + ch.ToString(), MeasureUnitGroupTypeEnum.Impulse, TableFieldDataType.None, TableFieldDataType.Double), maxValue: ZeroValue_10_000_000);
                        }
                        break;
                    }
            }
        }

        #region   Chapter 020   
        // Метод для возвращения единиц работы счётчиков и объёмов работы счётчиков
        public override TableFieldSettings GetTableFieldSettings(TableFieldInfo tableField, EquipSettingsInfo equipSettings)
        {
            // Fields without a measure unit group get null.
            if (tableField.Settings?.MeasureUnitGroup != null)
            {
                Int32 measureUnitSetting;
                // The first digit run names the channel. For example, "M_канал4" gives 4, so
                // setting UnitCode10 is read. A failed TryParse leaves measureUnitSetting at 0.
                string Channel = Regex.Match(tableField.Name, @"\d+").Value;
                Int32.TryParse(equipSettings[string.Format("UnitCode{0}", int.Parse(Channel) + 6)], out measureUnitSetting);

                List<MeasureUnitInfo> meansureUnitIntegral = MeasureUnitHelper.GetIntegralMeasureUnits();
                MeasureUnitInfo info = meansureUnitIntegral.FirstOrDefault(item => (Int32)item.Type == measureUnitSetting);
                if (info != null)
                {
                    // A unit is returned only for the derived field whose group matches the
                    // configured unit. For a channel set to cubic metres, only V_канал{n} gets a
                    // unit.
                    if (tableField.Settings.MeasureUnitGroup.Type == info.Group.Type)
                    {
                        // This repeats the lookup already held in info and yields the same unit.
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
                // This picks the derived fields: no device type, no StoreNatural, and no
                // TotalFieldPostfix ending. Raw Канал{n} fields drop out because they have a
                // device type.
                IEnumerable<PresentField> presentFields = args.Fields.Where(f => f.Value.Field.DataTypeRealDevice == null && f.Value.Field.StoreNatural == null && !f.Value.Field.Name.EndsWith(TotalFieldPostfix)).Select(f => f.Value);
                List<MeasureUnitInfo> meansureUnitIntegral = MeasureUnitHelper.GetIntegralMeasureUnits();
                foreach (PresentField presentField in presentFields)
                {
                    int measureUnitSetting;
                    string chPostfix = Regex.Match(presentField.Field.Name, @"\d+").Value;
                    // The +6 offset maps the channel digit back to its UnitCode setting, matching
                    // the constructor.
                    Int32.TryParse(args.EquipSettings[string.Format("UnitCode{0}", int.Parse(chPostfix) + 6)], out measureUnitSetting);

                    MeasureUnitInfo info = meansureUnitIntegral.FirstOrDefault(
                        item => (Int32)item.Type == measureUnitSetting);
                    if (info != null)
                    {
                        // Only the field in the configured unit's group is written. The channel's
                        // remaining derived fields keep their values.
                        if (presentField.Field.Settings.MeasureUnitGroup.Type == info.Group.Type)
                        {
                            // The raw field is matched by the "Канал" prefix and the same digit
                            // suffix. For example, "Импульс_канал5" pairs with Канал5.
                            PresentField PFDouble = args.Fields.Values.Where(c => c.Field.Name.StartsWith("Канал")).FirstOrDefault(c => c.Field.Name.EndsWith(chPostfix));
                            if (PFDouble != null)
                            {
                                // If the raw value is null, nothing is copied. The cast to double
                                // relies on the raw field being declared Double in OnDefineTable.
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
            // Only the group named after the НС status word gets event texts.
            if (args.EquipEventGroup.Name.StartsWith("НС"))
            {
                args.DefineEquipEvent(0, "Произошёл сброс всех значений счетчиков");
                // Bit 1 is also tagged with the common low-battery meaning.
                args.DefineEquipEvent(1, "Разрядилась батарея питания").DefineMeaning(CommonEventTypeEnum.LowBattery_Equip);
                args.DefineEquipEvent(2, "Ошибка чтения/записи EEPROM");
                // Unlike the three-channel type, bit 3 here is the clock crystal and bit 4 is the
                // FLASH error.
                args.DefineEquipEvent(3, "Неисправность часового кварца");
                args.DefineEquipEvent(4, "Ошибка чтения/записи FLASH");
                // Bits 8–13 are interference flags, one per channel 1–6. Bits 5–7 have no event.
                args.DefineEquipEvent(8, "Канал 1. Обнаружено множество помех либо слишком коротких импульсов");
                args.DefineEquipEvent(9, "Канал 2. Обнаружено множество помех либо слишком коротких импульсов");
                args.DefineEquipEvent(10, "Канал 3. Обнаружено множество помех либо слишком коротких импульсов");
                args.DefineEquipEvent(11, "Канал 4. Обнаружено множество помех либо слишком коротких импульсов");
                args.DefineEquipEvent(12, "Канал 5. Обнаружено множество помех либо слишком коротких импульсов");
                args.DefineEquipEvent(13, "Канал 6. Обнаружено множество помех либо слишком коротких импульсов");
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
