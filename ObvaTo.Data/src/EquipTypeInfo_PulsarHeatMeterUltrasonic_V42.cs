/*
 * Describes one heat-meter type: its settings, measured values, channels, archive layout and
 * status-word events. The constructor registers settings and parameters under numeric ids and
 * names, and the other methods must use those same ids and names. Setting responses are read into
 * EquipSettingsInfo by id, checked for a known version and for the three unit codes, and UnitCode6
 * then picks the unit for thermal-energy archive fields. Archive rows copy each raw pulse-input
 * value into its paired volume field. The "НС" status word's bits are mapped to events when its
 * group is polled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    /// <summary>
    /// Ультразвуковой тепломер Пульсар.
    /// Версии v4.2.
    /// </summary>
    public class EquipTypeInfo_PulsarHeatMeterUltrasonic_V42 : EquipTypeInfo_Pulsar_Base
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        internal EquipTypeInfo_PulsarHeatMeterUltrasonic_V42(EquipTypeInfoSettings settings)
            : base(settings)
        {
            // Each setting id here is the id matched in OnProcessEquipSettingResponses. Version
            // and ExtendedVersion are read-only. The Version value is also passed through
            // OnGetVersionGroup when settings are checked.
            DefineSettings(new EquipSettingParam(0x2cec0, EquipSettingParamPurposeEnum.All, null, "Version", "Идентификатор прибора", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;
            // The serial number response is stored in TempData rather than in the main settings,
            // so OnCheckEquipSettings never checks it.
            DefineSettings(new EquipSettingParam(0x2cec1, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));
            DefineSettings(new EquipSettingParam(0x2cec4, EquipSettingParamPurposeEnum.All, null, "ExtendedVersion", "Версия ПО", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;
            // UnitCode5 is only checked for presence in OnCheckEquipSettings and is not used for
            // display.
            DefineSettings(new EquipSettingParam(0x2cec8, EquipSettingParamPurposeEnum.All, null, "UnitCode5", "Количество импульсных входов", EquipSettingParamValueTypeEnum.String));
            // Keys "0" to "5" are the exact strings that GetTableFieldSettings switches on to pick
            // the thermal-energy unit. A key added here without a matching case there makes that
            // method return null.
            var unitCode6 = DefineSettings(new EquipSettingParam(0x2ceda, EquipSettingParamPurposeEnum.All, null, "UnitCode6", "Единицы измерения тепловой энергии", EquipSettingParamValueTypeEnum.List));
            unitCode6.values.Add("0", "ккал");
            unitCode6.values.Add("1", "Мкал");
            unitCode6.values.Add("2", "Гкал");
            unitCode6.values.Add("3", "кВт*ч");
            unitCode6.values.Add("4", "МВт*ч");
            unitCode6.values.Add("5", "ГДж");
            // UnitCode7 is only checked for presence. GetTableFieldSettings does not read it, so
            // it does not change how power fields are shown.
            var unitCode7 = DefineSettings(new EquipSettingParam(0x2cedb, EquipSettingParamPurposeEnum.All, null, "UnitCode7", "Единицы измерения тепловой мощности", EquipSettingParamValueTypeEnum.List));
            unitCode7.values.Add("0", "ккал/ч");
            unitCode7.values.Add("1", "Мкал/ч");
            unitCode7.values.Add("2", "Гкал/ч");
            unitCode7.values.Add("3", "кВт");
            unitCode7.values.Add("4", "МВт");
            unitCode7.values.Add("5", "ГДж/ч");

            SchemeSystemType = SchemeSystemTypeEnum.SO | SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.STV;

            //Парметры
            var systemTS = new MeasureSystem(1, "ТС");
            // The channels and most parameters below are attached to this single system; only Time
            // is registered without it.
            DefineMeasureSystem(systemTS);

            // Time has no system or channel, because it describes the whole device reading rather
            // than one measured value.
            DefineMeasureParam(new MeasureParam("Time", 0x2cec3, CommonParamEnum.DateTime));
            DefineMeasureParam(new MeasureParam(systemTS, "G", 0x2ceea, CommonParamGroupEnum.ExpenseVolumeSystem));

            DefineMeasureParam(new MeasureParam(systemTS, "N", 0x2ceeb, CommonParamGroupEnum.ThermalPowerSystem));

            // Both energy parameters become delta fields in every archive table in OnDefineTable,
            // which looks them up by these exact names.
            DefineMeasureParam(new MeasureParam(systemTS, "Qтепл", 0x2cef1, CommonParamGroupEnum.ThermalEnergyConsumed));
            DefineMeasureParam(new MeasureParam(systemTS, "Qхол", 0x2cef2, CommonParamGroupEnum.ThermalEnergyConsumed));

            // This parameter has no common-parameter mapping. It is archived as a plain millivolt
            // field.
            DefineMeasureParam(new MeasureParam(systemTS, "УрУЗсигн", 0x2cef8));

            DefineMeasureParam(new MeasureParam(systemTS, "Tнорм", 0x2cef9, CommonParamGroupEnum.TimeWork));

            DefineMeasureParam(new MeasureParam(systemTS, "НС", 0x2cec7, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));

            DefineEquipEventGroup(MeasureParams["НС"], new EquipEventGroup("НС", BitNumberStyleEnum.BitNumber));

            // All six channels below belong to this one group.
            var chGroup1 = new MeasureChannelGroup();
            DefineMeasureChannelGroup(chGroup1);

            // Key arrays are indexed from the loop counter: keys_t by i−1 for channels 1–2,
            // keys_pulse_V by i−3 for channels 3–6.
            int key_V = 0x2cef0;
            int[] keys_t = new int[] { 0x2cee7, 0x2cee8 };
            int[] keys_pulse_V = new int[] { 0x2cefb, 0x2cefc, 0x2cefd, 0x2cefe };

            // For example, i = 2 gives channel "Канал_2" with parameter "t2" under key 0x2cee8.
            // Only channel 1 also gets a volume parameter, V1 under key_V.
            for (int i = 1; i <= 2; i++)
            {
                var chType = new MeasureChannel(chGroup1, i, $"Канал_{i}", systemTS, SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV, SchemeChannelTypeEnum.Refill);
                DefineMeasureChannel(chType);
                if (i <= 1)
                {
                    DefineMeasureParam(new MeasureParam(chType, $"V{i}", key_V, CommonParamEnum.Volume));
                }
                DefineMeasureParam(new MeasureParam(chType, $"t{i}", keys_t[i - 1], CommonParamEnum.Temperature));
            }

            // Channels 3 to 6 are numbered as pulse inputs 1 to 4. For example, i = 5 gives
            // "Имп_вход_3" with parameter "Vимп3" under keys_pulse_V[2], which is 0x2cefd.
            for (int i = 3; i <= 6; i++)
            {
                var chType = new MeasureChannel(chGroup1, i, $"Имп_вход_{i - 2}", systemTS, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV, SchemeChannelTypeEnum.Refill);
                DefineMeasureChannel(chType);
                DefineMeasureParam(new MeasureParam(chType, $"Vимп{i - 2}", keys_pulse_V[i - 3], CommonParamEnum.Volume));
            }

            // These three table ids are the cases in OnDefineTable, so the hourly, daily and
            // monthly archives all get the same field layout.
            DefineTable(new TableInfo(0x2ceff, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1488, 0), null, null);
            DefineTable(new TableInfo(0x2cf00, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 184, 0), null, null);
            DefineTable(new TableInfo(0x2cf01, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 60, 0), null, null);
        }

        /// <summary>
        /// Получить "группу версий" прибора из его версии.
        /// </summary>
        /// <param name="version">Версия прибора.</param>
        /// <returns>Группа версий.</returns>
        protected override int OnGetVersionGroup(string version)
        {
            // OnCheckEquipSettings compares the result with the literal −1, so groupWrong must
            // stay −1.
            const int groupSo = 0;
            const int groupWrong = -1;

            // Null or blank versions are rejected here, before the switch.
            if (version.IsNullOrWhiteSpace())
            {
                return groupWrong;
            }

            // Only the exact string "351" is recognised. For example, "351 " or "352" gives −1,
            // and OnCheckEquipSettings then adds NoVersion.
            switch (version)
            {
                case "351":
                    return groupSo;
                default:
                    return groupWrong;
            }
        }

        /// <summary>
        /// Обработать ответы об уставках прибора.
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            // Responses whose ParamId matches no case are parsed but ignored.
            foreach (var res in responses)
            {
                // Only the first parsed value is stored for every setting.
                var data = ResponseData.Parse(res);
                switch (res.ParamId)
                {
                    case 0x2cec0:
                        esProcessInfo.EquipSettingsInfo["Version"] = data.Values[0];
                        break;
                    case 0x2cec1:
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = data.Values[0];
                        break;
                    case 0x2cec4:
                        esProcessInfo.EquipSettingsInfo["ExtendedVersion"] = data.Values[0];
                        break;
                    case 0x2cec8:
                        esProcessInfo.EquipSettingsInfo["UnitCode5"] = data.Values[0];
                        break;
                    case 0x2ceda:
                        esProcessInfo.EquipSettingsInfo["UnitCode6"] = data.Values[0];
                        break;
                    case 0x2cedb:
                        esProcessInfo.EquipSettingsInfo["UnitCode7"] = data.Values[0];
                        break;
                }
            }
        }

        /// <summary>
        /// Событие проверки уставок прибора на корректность.
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            // Problems are OR-ed onto Ok as flags, so several can be reported together.
            var result = EquipSettingsCheckResultEnum.Ok;

            if (OnGetVersionGroup(equipSettings.Version) == -1)
            {
                result |= EquipSettingsCheckResultEnum.NoVersion;
            }

            // Builds the keys UnitCode5, UnitCode6 and UnitCode7. OR-ing makes several missing
            // codes give the same single NoSettings flag.
            for (int i = 5; i <= 7; i++)
            {
                if (equipSettings["UnitCode" + i] == null)
                {
                    result |= EquipSettingsCheckResultEnum.NoSettings;
                }
            }

            return result;
        }

        /// <summary>
        /// Событие определения архива.
        /// </summary>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            // Tables with other ids get no fields from this method.
            switch (args.Table.ParamId)
            {
                case 0x2ceff:
                case 0x2cf00:
                case 0x2cf01:
                    // Time is read as a 6-byte device value and stored as a DateTime.
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 6)));
                    // Qтепл and Qхол carry the ThermalEnergy unit group rather than a fixed unit.
                    // That is the condition GetTableFieldSettings tests before applying UnitCode6.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams[$"Qтепл"], $"Qтепл", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(7))), ZeroValue_10_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams[$"Qхол"], $"Qхол", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(21))), ZeroValue_10_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams[$"V1"], $"V1", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(8))), ZeroValue_100_000);
                    // Tнорм is read from the device as a 4-byte uint but stored as a double, with
                    // deltas like the other counters.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams[$"Tнорм"], $"Tнорм", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 0, new PulsarArchiveStructure(20))), ZeroValue_1_000_000);
                    // Temperatures and signal level are plain fields, not deltas, so each row
                    // keeps the device value itself.
                    args.Fields.Add(new TableFieldInfo(MeasureParams[$"t1"], $"t1", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(3))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams[$"t2"], $"t2", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(4))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams[$"УрУЗсигн"], $"УрУЗсигн", MeasureUnitTypeEnum.MilliVolt, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(32))));
                    // НС is a 32-bit value registered as an event pair, so its bits feed the "НС"
                    // event group.
                    args.DefineEventPair(new TableFieldInfo(MeasureParams[$"НС"], $"НС", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(uint), 4, 0, new PulsarArchiveStructure(29))));

                    // The raw pulse-input field is read from the device but has no measure
                    // parameter. The paired Vимп field on the next line has no device data type,
                    // so OnMakePresentRowBegin fills it by matching the trailing digit.
                    args.DefineMakeDelta(new TableFieldInfo($"Имп_вход_1", TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(10))), ZeroValue_100_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams[$"Vимп1"], $"Vимп1", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_100_000);

                    args.DefineMakeDelta(new TableFieldInfo($"Имп_вход_2", TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(11))), ZeroValue_100_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams[$"Vимп2"], $"Vимп2", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_100_000);

                    args.DefineMakeDelta(new TableFieldInfo($"Имп_вход_3", TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(12))), ZeroValue_100_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams[$"Vимп3"], $"Vимп3", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_100_000);

                    args.DefineMakeDelta(new TableFieldInfo($"Имп_вход_4", TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(13))), ZeroValue_100_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams[$"Vимп4"], $"Vимп4", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_100_000);
                    break;
            }
        }

        /// <summary>
        /// Событие получения настроек отображения поля архива.
        /// </summary>
        public override TableFieldSettings GetTableFieldSettings(TableFieldInfo tableField, EquipSettingsInfo equipSettings)
        {
            // Only fields in the ThermalEnergy unit group get custom settings. Every other field
            // gets null.
            if ((tableField.Settings != null) && (tableField.Settings.MeasureUnitGroup != null) && (tableField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.ThermalEnergy))
            {
                // A missing or unknown UnitCode6 matches no case and falls through to null.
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
        /// Событие начала формирования строки мгновенного опроса.
        /// </summary>
        internal override void OnMakePresentRowBegin(MakePresentRowEventArgs args)
        {
            //Если архивная обработка
            if (args.Table != null)
            {
                //Перевод значений объема импульсных входов (для ТС (подсчет для ГВС может фиксироваться импульсными входами))
                var chFields = (from f in args.Fields where ((f.Value.Field.DataTypeRealDevice == null) && (f.Value.Field.StoreNatural == null) && !f.Value.Field.Name.EndsWith(TotalFieldPostfix)) select f.Value);
                foreach (var chField in chFields)
                {
                    // Takes the trailing digits of the name. For example, "Vимп3" gives "3".
                    var chPostfix = System.Text.RegularExpressions.Regex.Match(chField.Field.Name, @"\d+$").Value;
                    // Only volume-group fields are copied.
                    if (chField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.Volume)
                    {
                        // Finds the pulse input whose name ends with the same digits. For example,
                        // "3" matches "Имп_вход_3". Because this is a suffix test, a two-digit
                        // input number would also match its last digit.
                        var radioField = (from c in args.Fields.Values where c.Field.Name.StartsWith($"Имп_вход_") select c).Where(c => c.Field.Name.EndsWith(chPostfix)).FirstOrDefault();//ищем вход относящийся к этому каналу
                        // If there is no matching input, or its value is null, the channel field
                        // keeps its existing value.
                        if ((radioField != null) && (radioField.Value != null))
                        {
                            chField.Value = (double)radioField.Value;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Событие в процессе опроса журнала событий прибора.
        /// </summary>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            //НС
            if (args.EquipEventGroup.Name.StartsWith("НС"))
            {
                // Bits with no definition (4, 11–15, 19 and 25) produce no named event. Bit 0 is
                // the only one also mapped to a common event type, low battery.
                args.DefineEquipEvent(0, "Разрядилась батарея питания").DefineMeaning(CommonEventTypeEnum.LowBattery_Equip);
                args.DefineEquipEvent(1, "Ошибка чтения/записи EEPROM");
                args.DefineEquipEvent(2, "Сброс ОЗУ");
                args.DefineEquipEvent(3, "Неисправность часового кварца");
                args.DefineEquipEvent(5, "Неисправен подающий термометр");
                args.DefineEquipEvent(6, "Неисправен обратный термометр");
                args.DefineEquipEvent(7, "Ошибка перепада температур");
                args.DefineEquipEvent(8, "Обратный поток воды");
                args.DefineEquipEvent(9, "High noise");
                args.DefineEquipEvent(10, "Low level");
                args.DefineEquipEvent(16, "Низкий расход");
                args.DefineEquipEvent(17, "Высокий расход");
                args.DefineEquipEvent(18, "Ошибка вычисления перепада температур");
                args.DefineEquipEvent(20, "Ошибка баланса масс");
                args.DefineEquipEvent(21, "Ошибка баланса энергий");
                args.DefineEquipEvent(22, "Низкий расход расходомера 2");
                args.DefineEquipEvent(23, "Высокий расход расходомера 2");
                args.DefineEquipEvent(24, "Нет воды");
                args.DefineEquipEvent(26, "Низкий расход расходомера 3");
                args.DefineEquipEvent(27, "Высокий расход расходомера 3");
            }
        }

    }
}
