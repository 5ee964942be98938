/*
 * Describes a Pulsar mechanical heat meter for the shared equipment framework. The constructor
 * registers its readable settings, one measure system with its channels and parameters, and
 * hourly, daily and monthly archive tables. OnProcessEquipSettingResponses writes setting
 * responses into EquipSettingsInfo, and OnCheckEquipSettings later checks those stored keys, so
 * the two must use the same key names. OnDefineTable lays out the archive columns, and
 * GetTableFieldSettings picks the heat-energy unit from the stored UnitCode6 code.
 * OnMakePresentRowBegin fills the computed impulse-volume columns from the raw impulse-input
 * columns of the same row, and OnGetEquipEvents names the bits of the НС status word.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    public class EquipTypeInfo_PulsarHeatMeterMechanical_V15 : EquipTypeInfo_Pulsar_Base
    {
        /// <summary>
        /// Everything is registered once per instance. The parameter names given here, such as
        /// "V1", "t1", "Qтепл", "Vимп1" and "НС", are looked up again through MeasureParams in
        /// OnDefineTable and in the event group below, so a renamed parameter must be renamed in
        /// both places.
        /// </summary>
        internal EquipTypeInfo_PulsarHeatMeterMechanical_V15(EquipTypeInfoSettings settings)
            : base(settings)
        {
            //Определение параметров настроек ПО
            //Версия ПО
            DefineSettings(new EquipSettingParam(206000, EquipSettingParamPurposeEnum.All, null, "Version", "Идентификатор прибора", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;
            // SerialNumber is the only setting here defined without a value type argument, and it
            // is not marked read-only; its response is stored in TempData rather than among the
            // checked settings.
            DefineSettings(new EquipSettingParam(206001, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));
            DefineSettings(new EquipSettingParam(206005, EquipSettingParamPurposeEnum.All, null, "ExtendedVersion", "Версия ПО", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;

            //Количество импульсных входов
            DefineSettings(new EquipSettingParam(206037, EquipSettingParamPurposeEnum.All, null, "UnitCode5", "Количество импульсных входов", EquipSettingParamValueTypeEnum.String));

            //Единицы измерения тепловой энергии
            var esUnitCode6 = DefineSettings(new EquipSettingParam(206040, EquipSettingParamPurposeEnum.All, null, "UnitCode6", "Единицы измерения тепловой энергии", EquipSettingParamValueTypeEnum.List));
            // The list keys are the codes stored under UnitCode6 from response 206040.
            // GetTableFieldSettings maps the same six keys, "0" to "5", to unit types, so a key
            // added here also needs a case there.
            esUnitCode6.values.Add("0", "ккал");
            esUnitCode6.values.Add("1", "Мкал");
            esUnitCode6.values.Add("2", "Гкал");
            esUnitCode6.values.Add("3", "кВт*ч");
            esUnitCode6.values.Add("4", "МВт*ч");
            esUnitCode6.values.Add("5", "ГДж");

            //Единицы измерения тепловой мощности
            var esUnitCode7 = DefineSettings(new EquipSettingParam(206041, EquipSettingParamPurposeEnum.All, null, "UnitCode7", "Единицы измерения тепловой мощности", EquipSettingParamValueTypeEnum.List));
            // Same code range as UnitCode6, but for power units; no method in this class converts
            // these codes to unit types.
            esUnitCode7.values.Add("0", "ккал/ч");
            esUnitCode7.values.Add("1", "Мкал/ч");
            esUnitCode7.values.Add("2", "Гкал/ч");
            esUnitCode7.values.Add("3", "кВт");
            esUnitCode7.values.Add("4", "МВт");
            esUnitCode7.values.Add("5", "ГДж/ч");

            // The flags are combined with |, so the device is offered for all four system types at
            // once.
            SchemeSystemType = SchemeSystemTypeEnum.SO | SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.STV;

            //Измерительные системы
            var tcGen = new MeasureSystem(1, "ТС");
            // Every channel defined below belongs to this single measure system, number 1.
            DefineMeasureSystem(tcGen);

            //Общее для общей системы на параметры
            DefineMeasureParam(new MeasureParam("Time", 206002, CommonParamEnum.DateTime));
            //ТС
            DefineMeasureParam(new MeasureParam(tcGen, "G", 206053, CommonParamGroupEnum.ExpenseVolumeSystem));
            DefineMeasureParam(new MeasureParam(tcGen, "N", 206050, CommonParamGroupEnum.ThermalPowerSystem));
            DefineMeasureParam(new MeasureParam(tcGen, "Qтепл", 206051, CommonParamGroupEnum.ThermalEnergyConsumed));
            DefineMeasureParam(new MeasureParam(tcGen, "Qхол", 206060, CommonParamGroupEnum.ThermalEnergyConsumed));
            DefineMeasureParam(new MeasureParam(tcGen, "Tнорм", 206059, CommonParamGroupEnum.TimeWork));
            // НС is flagged true and read as a binary status word; its bits become events through
            // the group defined next and the names given in OnGetEquipEvents.
            DefineMeasureParam(new MeasureParam(tcGen, "НС", 206009, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            //Состояния EquipEvents
            DefineEquipEventGroup(MeasureParams["НС"], new EquipEventGroup("НС", BitNumberStyleEnum.BitNumber));

            var channelGroup = new MeasureChannelGroup();
            DefineMeasureChannelGroup(channelGroup);
            // V is the single volume id, used only by channel 1; Tw holds the two temperature ids
            // in channel order, and vimp holds the four impulse-volume ids in input order.
            var V = 206052;
            var Tw = new int[] { 206047, 206048 };
            var vimp = new int[] { 206063, 206064, 206065, 206066 };
            // Channels 1 and 2 are the flow channels and may be placed in any of the listed scheme
            // positions.
            for (int aIndex = 1; aIndex <= 2; aIndex++)
            {
                var ch = new MeasureChannel(channelGroup, aIndex, $"Канал_{aIndex}", tcGen, SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV, SchemeChannelTypeEnum.Refill);
                DefineMeasureChannel(ch);
                // Only channel 1 gets a volume parameter, so V1 exists and V2 does not;
                // OnDefineTable uses V1 alone.
                if (aIndex <= 1)
                    DefineMeasureParam(new MeasureParam(ch, $"V{aIndex}", V, CommonParamEnum.Volume));
                DefineMeasureParam(new MeasureParam(ch, $"t{aIndex}", Tw[aIndex - 1], CommonParamEnum.Temperature));
            }
            // Channel numbers 3 to 6 continue after the flow channels, while names and parameters
            // restart at 1. For aIndex 5 the channel is Имп_вход_3, with parameter Vимп3 read from
            // vimp[2], id 206065.
            for (int aIndex = 3; aIndex <= 6; aIndex++)
            {
                var ch = new MeasureChannel(channelGroup, aIndex, $"Имп_вход_{aIndex - 2}", tcGen, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV, SchemeChannelTypeEnum.Refill);
                DefineMeasureChannel(ch);
                DefineMeasureParam(new MeasureParam(ch, $"Vимп{aIndex - 2}", vimp[aIndex - 3], CommonParamEnum.Volume));
            }
            
            // Определение вертикальных архивов
            // Часовые
            DefineTable(new TableInfo(206067, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1488, 0));
            // Суточные
            DefineTable(new TableInfo(206068, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 184, 0));
            // Месячные
            DefineTable(new TableInfo(206069, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 60, 0));
        }

        /// <summary>
        /// Only the exact string "352" is a known version and gives group 0. Null, blank or any
        /// other string gives -1, which OnCheckEquipSettings treats as a missing version.
        /// </summary>
        protected override int OnGetVersionGroup(string version)
        {
            if (StringHelper.IsNullOrWhiteSpace(version)) return -1;
            if (version == "352") return 0;
            return -1;
        }

        /// <summary>
        /// Each response is parsed on its own and only its first value is kept. Ids not listed are
        /// ignored, and a later response for the same id overwrites the earlier one.
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            foreach (var r in responses)
            {
                var respData = ResponseData.Parse(r);
                switch (r.ParamId)
                {
                    case 206000: //Версия
                        esProcessInfo.EquipSettingsInfo["Version"] = respData.Values[0];
                        break;
                    case 206001: //Заводской номер
                        // The serial number goes into TempData, so it is not one of the keys
                        // OnCheckEquipSettings looks for.
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = respData.Values[0];
                        break;
                    case 206005: //ExtendedVersion - Расширенная версия
                        esProcessInfo.EquipSettingsInfo["ExtendedVersion"] = respData.Values[0];
                        break;
                    case 206037: //Количество импульсных входов
                        esProcessInfo.EquipSettingsInfo["UnitCode5"] = respData.Values[0];
                        break;
                    case 206040: //UnitCode6 - Единицы измерения тепловой энергии
                        esProcessInfo.EquipSettingsInfo["UnitCode6"] = respData.Values[0];
                        break;
                    case 206041: //UnitCode7 - Единицы измерения тепловой мощности
                        esProcessInfo.EquipSettingsInfo["UnitCode7"] = respData.Values[0];
                        break;
                }
            }
        }
        #region ExchangeLib

        /// <summary>
        /// Problems are OR-ed onto Ok as flags. An unknown version and a missing ExtendedVersion
        /// both set NoVersion, while any missing unit code sets NoSettings, so a single result can
        /// carry both flags.
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            var result = EquipSettingsCheckResultEnum.Ok;
            if (OnGetVersionGroup(equipSettings.Version) == -1)
                result |= EquipSettingsCheckResultEnum.NoVersion;
            // Checks UnitCode5, UnitCode6 and UnitCode7, the keys filled from responses 206037,
            // 206040 and 206041; one missing key is enough to set NoSettings.
            for (int index = 5; index <= 7; index++)
            {
                if (equipSettings["UnitCode" + index.ToString()] == null)
                {
                    result |= EquipSettingsCheckResultEnum.NoSettings;
                }
            }
            if (equipSettings["ExtendedVersion"] == null)
                result |= EquipSettingsCheckResultEnum.NoVersion;
            return result;
        }
        #endregion ExchangeLib

        #region ExchangeDb
        /// <summary>
        /// The hourly, daily and monthly archives share one record layout; any other table id gets
        /// no fields here.
        /// </summary>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            switch (args.Table.ParamId)
            {
                case 206067: // Часовые
                case 206068: // Суточные
                case 206069: // Месячные
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 6)));
                    // Cumulative counters are declared through DefineMakeDelta, each with one of
                    // the class's zero-value constants, while t1 and t2 are plain fields and НС is
                    // declared as an event pair.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qтепл"], "Qтепл", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, new PulsarArchiveStructure(7))), ZeroValue_10_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qхол"], "Qхол", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, new PulsarArchiveStructure(21))), ZeroValue_10_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V1"], "V1", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, new PulsarArchiveStructure(8))), ZeroValue_100_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tнорм"], "Tнорм", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, new PulsarArchiveStructure(20))), ZeroValue_1_000_000);
                    args.Fields.Add(new TableFieldInfo(MeasureParams["t1"], "t1", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, new PulsarArchiveStructure(3))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["t2"], "t2", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, new PulsarArchiveStructure(4))));
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["НС"], "НС", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(uint), 4, new PulsarArchiveStructure(29))));
                    // Each raw impulse-input column read from the archive is followed by its Vимп
                    // column. That column has no device data type and is filled from the raw
                    // column in OnMakePresentRowBegin by matching the trailing number.
                    args.DefineMakeDelta(new TableFieldInfo("Имп_вход_1", TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, new PulsarArchiveStructure(10))), ZeroValue_100_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vимп1"], "Vимп1", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_100_000);
                    args.DefineMakeDelta(new TableFieldInfo("Имп_вход_2", TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, new PulsarArchiveStructure(11))), ZeroValue_100_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vимп2"], "Vимп2", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_100_000);
                    args.DefineMakeDelta(new TableFieldInfo("Имп_вход_3", TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, new PulsarArchiveStructure(12))), ZeroValue_100_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vимп3"], "Vимп3", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_100_000);
                    args.DefineMakeDelta(new TableFieldInfo("Имп_вход_4", TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, new PulsarArchiveStructure(13))), ZeroValue_100_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vимп4"], "Vимп4", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_100_000);
                    break;
            }
        }

        /// <summary>
        /// Only fields whose settings belong to the ThermalEnergy unit group get a unit here; Qтепл
        /// and Qхол are declared with that group. The unit comes from the stored UnitCode6 code.
        /// Other fields, a missing code, or a code outside "0" to "5" return null.
        /// </summary>
        public override TableFieldSettings GetTableFieldSettings(TableFieldInfo tableField, EquipSettingsInfo equipSettings)
        {
            if (tableField.Settings != null && tableField.Settings.MeasureUnitGroup != null && tableField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.ThermalEnergy)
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

        internal override void OnMakePresentRowBegin(MakePresentRowEventArgs args)
        {
            if (args.Table != null)
            {
                // Picks computed fields: those with no device data type, no StoreNatural setting
                // and a name not ending in TotalFieldPostfix. Among the columns defined in
                // OnDefineTable, these are the Vимп columns.
                foreach (var f in args.Fields.Where(f => f.Value.Field.DataTypeRealDevice == null && f.Value.Field.StoreNatural == null && !f.Value.Field.Name.EndsWith(TotalFieldPostfix)).Select(f => f.Value))
                {
                    // Takes the trailing digits of the field name, so "Vимп2" yields "2".
                    var chPostfix = Regex.Match(f.Field.Name, @"\d+$").Value;
                    if (f.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.Volume)
                    {
                        // The first Имп_вход_ field whose name ends with those digits supplies the
                        // value, so Vимп2 takes its value from Имп_вход_2. If that field is absent
                        // or has no value, the computed field keeps its current value.
                        var val = args.Fields.Values.Where(c => c.Field.Name.StartsWith("Имп_вход_")).FirstOrDefault(c => c.Field.Name.EndsWith(chPostfix));
                        if (val != null && val.Value != null)
                            f.Value = (double)val.Value;
                    }
                }
            }
        }
        /// <summary>
        /// Applies only to groups whose name starts with НС, as the group defined in the
        /// constructor does. Bit numbers follow the BitNumber style chosen there. Bits 11 to 15 and
        /// bit 19 get no event, and only bit 0 is linked to a common event type.
        /// </summary>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            if (args.EquipEventGroup.Name.StartsWith("НС"))
            {
                args.DefineEquipEvent(0, "Разрядилась батарея питания").DefineMeaning(CommonEventTypeEnum.LowBattery_Equip);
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

                // Bits 22 to 27 cover flowmeters 2 and 3, the no-water state and a hardware fault.
                args.DefineEquipEvent(22, "Низкий расход расходомера 2");
                args.DefineEquipEvent(23, "Высокий расход расходомера 2");
                args.DefineEquipEvent(24, "Нет воды");
                args.DefineEquipEvent(25, "Аппаратный сбой");

                args.DefineEquipEvent(26, "Низкий расход расходомера 3");
                args.DefineEquipEvent(27, "Высокий расход расходомера 3");
            }
        }
        #endregion ExchangeDb

    }
}
