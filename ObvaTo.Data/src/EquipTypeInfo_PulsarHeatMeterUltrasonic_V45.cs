/*
 * Describes a Pulsar ultrasonic heat meter to the rest of the program. The constructor registers
 * the device settings, one measure system, six channels and their parameters, and three time-keyed
 * archive tables. The overrides then run against that model: setting responses are copied into
 * EquipSettingsInfo, and OnCheckEquipSettings and GetTableFieldSettings later read those values
 * back to validate the settings and pick the thermal-energy unit. Table fields are declared with
 * delta handling, and the volumes of pulse-input rows are copied from the raw pulse fields.
 * Status-word bits are mapped to named events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.Transport;
using System.Text.RegularExpressions;

namespace ObvaTo.Data
{
    public class EquipTypeInfo_PulsarHeatMeterUltrasonic_V45 : EquipTypeInfo_Pulsar_Base
    {
        /// <summary>
        /// The order of registration matters. The measure system and channel group are defined
        /// before anything that refers to them, and "НС" must be defined before MeasureParams["НС"]
        /// is looked up for its event group.
        /// </summary>
        internal EquipTypeInfo_PulsarHeatMeterUltrasonic_V45(EquipTypeInfoSettings settings)
            : base(settings)
        {
            // Настройки прибора
            DefineSettings(new EquipSettingParam(195000, EquipSettingParamPurposeEnum.All, null, "Version", "Идентификатор прибора", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;
            // No value type is given here, unlike its neighbours, and it is not marked ReadOnly.
            DefineSettings(new EquipSettingParam(195001, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));
            DefineSettings(new EquipSettingParam(195005, EquipSettingParamPurposeEnum.All, null, "ExtendedVersion", "Версия ПО", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;
            DefineSettings(new EquipSettingParam(195009, EquipSettingParamPurposeEnum.All, null, "UnitCode5", "Количество импульсных входов", EquipSettingParamValueTypeEnum.String));
            // The keys "0" to "5" are the same strings that GetTableFieldSettings switches on, so
            // a new unit code must be added in both places.
            var p1 = DefineSettings(new EquipSettingParam(195029, EquipSettingParamPurposeEnum.All, null, "UnitCode6", "Единицы измерения тепловой энергии", EquipSettingParamValueTypeEnum.List));
            p1.values.Add("0", "ккал");
            p1.values.Add("1", "Мкал");
            p1.values.Add("2", "Гкал");
            p1.values.Add("3", "кВт*ч");
            p1.values.Add("4", "МВт*ч");
            p1.values.Add("5", "ГДж");

            // In the code shown, only the energy unit list drives field units; this power unit
            // list is only stored.
            var p2 = DefineSettings(new EquipSettingParam(195030, EquipSettingParamPurposeEnum.All, null, "UnitCode7", "Единицы измерения тепловой мощности", EquipSettingParamValueTypeEnum.List));
            p2.values.Add("0", "ккал/ч");
            p2.values.Add("1", "Мкал/ч");
            p2.values.Add("2", "Гкал/ч");
            p2.values.Add("3", "кВт");
            p2.values.Add("4", "МВт");
            p2.values.Add("5", "ГДж/ч");


            // Схемы прибора
            SchemeSystemType = SchemeSystemTypeEnum.SO | SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.STV;

            // Системы измерения
            var ms = new MeasureSystem(1, "ТС");
            DefineMeasureSystem(ms);

            // Прибор
            DefineMeasureParam(new MeasureParam("Time", 195002, CommonParamEnum.DateTime));
            DefineMeasureParam(new MeasureParam(ms, "G", 195038, CommonParamGroupEnum.ExpenseVolumeSystem));
            DefineMeasureParam(new MeasureParam(ms, "N", 195039, CommonParamGroupEnum.ThermalPowerSystem));
            DefineMeasureParam(new MeasureParam(ms, "Qтепл", 195045, CommonParamGroupEnum.ThermalEnergyConsumed));
            DefineMeasureParam(new MeasureParam(ms, "Qхол", 195046, CommonParamGroupEnum.ThermalEnergyConsumed));
            // No common parameter group is attached, so this value is identified only by its own
            // name and id.
            DefineMeasureParam(new MeasureParam(ms, "УрУЗсигн", 195052));
            DefineMeasureParam(new MeasureParam(ms, "Tнорм", 195053, CommonParamGroupEnum.TimeWork));
            // The status word is stored in binary format. The event group on the next line numbers
            // events by bit, and OnGetEquipEvents supplies the names of those bits.
            DefineMeasureParam(new MeasureParam(ms, "НС", 195008, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            DefineEquipEventGroup(MeasureParams["НС"], new EquipEventGroup("НС", BitNumberStyleEnum.BitNumber));

            // Каналы измерения
            var mcGroup = new MeasureChannelGroup();
            DefineMeasureChannelGroup(mcGroup);

            // Приборные параметры по каналам
            int pm_V = 195044;
            int[] pm_t = new int[2] { 195035, 195036 };
            int[] pm_Vимп = new int[4] { 195055, 195056, 195057, 195058 };

            // Channels 1 and 2 are the flow/temperature channels. Each gets a temperature, but
            // only channel 1 gets a volume, so "V1" exists and "V2" does not; OnDefineTable relies
            // on exactly that.
            for (int i = 1; i <= 2; i++)
            {
                var ch = new MeasureChannel(mcGroup, i,
                    "Канал_" + i,
                    ms,
                    SchemeChannelTypeEnum.SO_in,
                    SchemeChannelTypeEnum.SO_out,
                    SchemeChannelTypeEnum.GVS_in,
                    SchemeChannelTypeEnum.GVS_out,
                    SchemeChannelTypeEnum.HVS,
                    SchemeChannelTypeEnum.STV,
                    SchemeChannelTypeEnum.Refill
                );
                DefineMeasureChannel(ch);

                if (i <= 1) DefineMeasureParam(new MeasureParam(ch, "V" + i, pm_V, CommonParamEnum.Volume));
                DefineMeasureParam(new MeasureParam(ch, "t" + i, pm_t[i - 1], CommonParamEnum.Temperature));
            }

            // Channels 3 to 6 are pulse inputs, numbered from 1 by subtracting 2. For example, i =
            // 5 gives channel "Имп_вход_3" and parameter "Vимп3" with id pm_Vимп[2] = 195057.
            for (int i = 3; i <= 6; i++)
            {
                var ch = new MeasureChannel(mcGroup, i,
                    "Имп_вход_" + (i - 2),
                    ms,
                    SchemeChannelTypeEnum.HVS,
                    SchemeChannelTypeEnum.STV,
                    SchemeChannelTypeEnum.Refill
                );
                DefineMeasureChannel(ch);

                DefineMeasureParam(new MeasureParam(ch, "Vимп" + (i - 2), pm_Vимп[i - 3], CommonParamEnum.Volume));
            }

            // Таблицы
            DefineTable(new TableInfo(195059, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 24 * 31 * 2));
            // The daily archive holds 184 records and the monthly one 12 * 5 = 60.
            DefineTable(new TableInfo(195060, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 184));
            DefineTable(new TableInfo(195061, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 12 * 5));
        }

        /// <summary>
        /// Only the exact string "351" is a known version, mapped to group 0. Null, blank or any
        /// other string gives -1, which OnCheckEquipSettings reports as NoVersion.
        /// </summary>
        protected override int OnGetVersionGroup(string version)
        {
            if (StringHelper.IsNullOrWhiteSpace(version))
                return -1;

            switch (version)
            {
                case "351": return 0;
            }

            return -1;
        }

        /// <summary>
        /// Each response is parsed and only its first value is kept, routed by parameter id. The
        /// serial number goes into TempData rather than the settings themselves. Ids not listed
        /// here are ignored.
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            foreach (var r in responses)
            {
                var rd = ResponseData.Parse(r);
                switch (r.ParamId)
                {
                    case 195000:
                        esProcessInfo.EquipSettingsInfo["Version"] = rd.Values[0];
                        break;
                    case 195001:
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = rd.Values[0];
                        break;
                    case 195005:
                        esProcessInfo.EquipSettingsInfo["ExtendedVersion"] = rd.Values[0];
                        break;
                    case 195009:
                        esProcessInfo.EquipSettingsInfo["UnitCode5"] = rd.Values[0];
                        break;
                    case 195029:
                        esProcessInfo.EquipSettingsInfo["UnitCode6"] = rd.Values[0];
                        break;
                    case 195030:
                        esProcessInfo.EquipSettingsInfo["UnitCode7"] = rd.Values[0];
                        break;
                }
            }
        }

        /// <summary>
        /// Problems are OR-ed into one flags result, so a single check can report both NoVersion
        /// and NoSettings. The result stays Ok only when the version is known and all four stored
        /// values exist.
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;
            if (OnGetVersionGroup(equipSettings.Version) == -1)
            {
                result |= EquipSettingsCheckResultEnum.NoVersion;
            }

            // The loop checks the keys "UnitCode5", "UnitCode6" and "UnitCode7", all of which are
            // filled by OnProcessEquipSettingResponses.
            for (int unit = 5; unit <= 7; unit++)
            {
                if (equipSettings["UnitCode" + unit] == null)
                {
                    result |= EquipSettingsCheckResultEnum.NoSettings;
                }
            }
            // A missing extended version is reported with the same NoVersion flag as an unknown
            // version.
            if (equipSettings["ExtendedVersion"] == null)
            {
                result |= EquipSettingsCheckResultEnum.NoVersion;
            }

            return result;
        }


        /// <summary>
        /// The hourly, daily and monthly tables share one identical field layout. Counters are
        /// registered through DefineMakeDelta with a base-class ZeroValue constant, while
        /// temperatures and signal level are plain fields. Each PulsarArchiveStructure number
        /// differs per field.
        /// </summary>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            var tableId = args.Table.ParamId;

            if (tableId == 195059 || tableId == 195060 || tableId == 195061)
            {
                // The time stamp is read as a 6-byte device value.
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 6, null)));
                // Qтепл and Qхол use the ThermalEnergy unit group rather than a fixed unit, so
                // their unit is decided later by GetTableFieldSettings.
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qтепл"], "Qтепл", MeasureUnitGroupTypeEnum.ThermalEnergy,
                    TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(7))), ZeroValue_10_000);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qхол"], "Qхол", MeasureUnitGroupTypeEnum.ThermalEnergy,
                    TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(21))), ZeroValue_10_000);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V1"], "V1", MeasureUnitTypeEnum.MeterCubic,
                    TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(8))), ZeroValue_100_000);
                // This value is read from the device as a 4-byte uint but stored as a double.
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tнорм"], "Tнорм", MeasureUnitTypeEnum.Hour,
                    TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 0, new PulsarArchiveStructure(20))), ZeroValue_1_000_000);
                args.Fields.Add(new TableFieldInfo(MeasureParams["t1"], "t1", MeasureUnitTypeEnum.Celsius,
                    TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(3))));
                args.Fields.Add(new TableFieldInfo(MeasureParams["t2"], "t2", MeasureUnitTypeEnum.Celsius,
                    TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(4))));
                args.Fields.Add(new TableFieldInfo(MeasureParams["УрУЗсигн"], "УрУЗсигн", MeasureUnitTypeEnum.MilliVolt,
                    TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(32))));
                // The status word is kept as UInt32 and registered as an event pair, tying it to
                // the "НС" event group defined in the constructor.
                args.DefineEventPair(new TableFieldInfo(MeasureParams["НС"], "НС",
                    TableFieldDataType.UInt32, new RealDeviceDataType(typeof(uint), 4, 0, new PulsarArchiveStructure(29))));

                // Each pulse input is read twice. The raw "Имп_вход_n" field has a device type and
                // no measure parameter, while the paired "Vимп n" field has no device type and is
                // filled in OnMakePresentRowBegin from the raw field.
                args.DefineMakeDelta(new TableFieldInfo("Имп_вход_1", TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(10))), ZeroValue_100_000);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vимп1"], "Vимп1", MeasureUnitTypeEnum.MeterCubic,
                    TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_100_000);

                args.DefineMakeDelta(new TableFieldInfo("Имп_вход_2", TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(11))), ZeroValue_100_000);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vимп2"], "Vимп2", MeasureUnitTypeEnum.MeterCubic,
                    TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_100_000);

                args.DefineMakeDelta(new TableFieldInfo("Имп_вход_3", TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(12))), ZeroValue_100_000);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vимп3"], "Vимп3", MeasureUnitTypeEnum.MeterCubic,
                    TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_100_000);

                args.DefineMakeDelta(new TableFieldInfo("Имп_вход_4", TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(13))), ZeroValue_100_000);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vимп4"], "Vимп4", MeasureUnitTypeEnum.MeterCubic,
                    TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_100_000);
            }
        }

        /// <summary>
        /// Only fields whose unit group is ThermalEnergy are affected, which here are Qтепл and
        /// Qхол. The unit comes from the stored UnitCode6; for example, "2" gives GigaCalorie.
        /// Other fields, a missing code or an unknown code all return null.
        /// </summary>
        public override TableFieldSettings GetTableFieldSettings(TableFieldInfo tableField, EquipSettingsInfo equipSettings)
        {
            if (tableField.Settings != null && tableField.Settings.MeasureUnitGroup != null
                && tableField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.ThermalEnergy)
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
        /// Computed fields are those with no device data type, no StoreNatural and a name not
        /// ending in TotalFieldPostfix. In these tables that leaves Vимп1 to Vимп4.
        /// </summary>
        internal override void OnMakePresentRowBegin(MakePresentRowEventArgs args)
        {
            if (args.Table != null)
            {
                // Вставляем расчетные параметры на место пустых приборных
                foreach (var kv in from f in args.Fields where f.Value.Field.DataTypeRealDevice == null && f.Value.Field.StoreNatural == null && !f.Value.Field.Name.EndsWith(TotalFieldPostfix) select f.Value)
                {
                    // The trailing digits of the field name pair it with its pulse input; for
                    // example, "Vимп2" gives "2".
                    var chPostfix = Regex.Match(kv.Field.Name, @"\d+$").Value;

                    // Only fields in the Volume unit group are filled, and any other computed
                    // field is left as it is.
                    if (kv.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.Volume)
                    {
                        // This takes the first field whose name starts with "Имп_вход_" and ends
                        // with the same digits, so "2" selects "Имп_вход_2".
                        PresentField pf = args.Fields.Values.Where(c => c.Field.Name.StartsWith("Имп_вход_")).FirstOrDefault(c => c.Field.Name.EndsWith(chPostfix));
                        // When there is no matching pulse field, or it has no value, the computed
                        // field keeps its current value.
                        if (pf != null && pf.Value != null)
                        {
                            kv.Value = (double)pf.Value;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This applies to any event group whose name starts with "НС". Each number is a bit of the
        /// status word, and bits not listed, such as 4, 11 to 15, 19 and 25, get no event here.
        /// </summary>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            if (args.EquipEventGroup.Name.StartsWith("НС"))
            {
                // Only this bit is tied to a common event type; the rest carry just a name.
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
