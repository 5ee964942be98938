/*
 * Describes a device type to the framework: which settings it reads, which measured values it has,
 * how its hour, day and month archives are laid out, and how its status bits are named. The
 * constructor registers settings, parameters, channels and tables under numeric IDs. The later
 * overrides use those same IDs and names. Setting responses are copied by ID, then checked for
 * version and unit codes. OnDefineTable builds the archive columns. While rows are presented, raw
 * impulse-input columns are copied into the derived volume columns. The stored UnitCode6 picks the
 * display unit for thermal-energy columns.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text.RegularExpressions;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    /// <summary>
    /// Прибор "ПУЛЬСАР-V2". Тепловычислитель ультразвуковой. V4.6.
    /// </summary>
    public class EquipTypeInfo_PulsarHeatMeterUltrasonic_V46 : EquipTypeInfo_Pulsar_Base
    {
        #region Constructor

        /// <summary>
        /// Everything is defined by numeric parameter ID, and the same IDs reappear as case labels
        /// in OnProcessEquipSettingResponses and OnDefineTable. Changing an ID here without
        /// changing it there leaves that setting or table unfilled.
        /// </summary>
        internal EquipTypeInfo_PulsarHeatMeterUltrasonic_V46(EquipTypeInfoSettings settings)
            : base(settings)
        {
            #region Settings

            // Read-only string. OnCheckEquipSettings validates the device version by passing
            // equipSettings.Version to OnGetVersionGroup.
            DefineSettings(new EquipSettingParam(200000, EquipSettingParamPurposeEnum.All, null, "Version", "Идентификатор прибора", EquipSettingParamValueTypeEnum.String))
                .ReadOnly = true;
            // Unlike the other settings, the response for this ID is written into TempData rather
            // than the main settings dictionary, and no value type is passed here.
            DefineSettings(new EquipSettingParam(200001, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));
            DefineSettings(new EquipSettingParam(200005, EquipSettingParamPurposeEnum.All, null, "ExtendedVersion", "Версия ПО", EquipSettingParamValueTypeEnum.String))
                .ReadOnly = true;

            // Stored as a string. It is one of the three keys UnitCode5–UnitCode7 whose absence
            // makes OnCheckEquipSettings report NoSettings.
            DefineSettings(new EquipSettingParam(200030, EquipSettingParamPurposeEnum.All, null, "UnitCode5", "Количество импульсных входов", EquipSettingParamValueTypeEnum.String));

            // The keys "0" to "5" must match the switch in GetTableFieldSettings, which turns the
            // stored key into a unit for thermal-energy columns. For example, "2" is shown here as
            // Гкал and mapped there to GigaCalorie. A new key added here without a case there
            // yields no unit.
            EquipSettingParam esp = DefineSettings(new EquipSettingParam(200023, EquipSettingParamPurposeEnum.All, null, "UnitCode6", "Единицы измерения тепловой энергии", EquipSettingParamValueTypeEnum.List));
            esp.values.Add("0", "ккал");
            esp.values.Add("1", "Мкал");
            esp.values.Add("2", "Гкал");
            esp.values.Add("3", "кВт*ч");
            esp.values.Add("4", "МВт*ч");
            esp.values.Add("5", "ГДж");

            // Same key set as UnitCode6, but GetTableFieldSettings reads only UnitCode6, so this
            // value affects only the presence check in OnCheckEquipSettings.
            esp = DefineSettings(new EquipSettingParam(200024, EquipSettingParamPurposeEnum.All, null, "UnitCode7", "Единицы измерения тепловой мощности", EquipSettingParamValueTypeEnum.List));
            esp.values.Add("0", "ккал/ч");
            esp.values.Add("1", "Мкал/ч");
            esp.values.Add("2", "Гкал/ч");
            esp.values.Add("3", "кВт");
            esp.values.Add("4", "МВт");
            esp.values.Add("5", "ГДж/ч");

            #endregion

            #region Measuring system

            // The four scheme kinds are OR-ed together, so the device is offered for any of these
            // systems.
            SchemeSystemType = SchemeSystemTypeEnum.SO | SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.STV;
            // A single measuring system numbered 1. Every parameter and channel below, except
            // Time, is attached to it.
            var ms1 = new MeasureSystem(1, "ТС");
            DefineMeasureSystem(ms1);

            DefineMeasureParam(new MeasureParam("Time", 200002, CommonParamEnum.DateTime));
            DefineMeasureParam(new MeasureParam(ms1, "G", 200054, CommonParamGroupEnum.ExpenseVolumeSystem));
            DefineMeasureParam(new MeasureParam(ms1, "N", 200056, CommonParamGroupEnum.ThermalPowerSystem));
            DefineMeasureParam(new MeasureParam(ms1, "Qтепл", 200062, CommonParamGroupEnum.ThermalEnergyConsumed));
            DefineMeasureParam(new MeasureParam(ms1, "Qхол", 200063, CommonParamGroupEnum.ThermalEnergyConsumed));
            // Has no common group, unlike its neighbours. In the archive tables it becomes a plain
            // millivolt column.
            DefineMeasureParam(new MeasureParam(ms1, "УрУЗсигн", 200068));
            DefineMeasureParam(new MeasureParam(ms1, "Tнорм", 200067, CommonParamGroupEnum.TimeWork));

            // Status word in binary format. Its name "НС" is what OnGetEquipEvents matches by
            // prefix to attach bit descriptions.
            var msp_ns = new MeasureParam(ms1, "НС", 200009, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord);
            DefineMeasureParam(msp_ns);
            // The lookup by name works only because the parameter was registered on the line
            // above, so the order of these two calls matters.
            DefineEquipEventGroup(MeasureParams["НС"], new EquipEventGroup("НС", BitNumberStyleEnum.BitNumber));

            var mcg = new MeasureChannelGroup();
            DefineMeasureChannelGroup(mcg);

            // Канал 1. Объем
            int pidQ1 = 200061;
            // Канал 1, канал 2. Температура
            int[] pidTs = { 200051, 200052 };
            // Канал 1, канал 2. Давление
            int[] pidPs = { 200064, 200065 };
            // Канал 3, канал 4, канал 5, канал 6.Объем импульсного сигнала
            int[] pidVs = { 200070, 200071, 200072, 200073 };

            // Channels 1 and 2 both get a temperature and a pressure by array index i - 1. For
            // example, i = 2 defines t2 with 200052 and P2 with 200065. Both channels also accept
            // the same scheme roles.
            for (int i = 1; i <= 2; i++)
            {
                var mc = new MeasureChannel(mcg, i, $"Канал_{i}", ms1,
                    SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out,
                    SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out,
                    SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV, SchemeChannelTypeEnum.Refill);
                DefineMeasureChannel(mc);

                // Only channel 1 has a volume parameter. This yields V1, and no V2 exists, which
                // OnDefineTable relies on when it looks up only "V1".
                if (i <= 1)
                    DefineMeasureParam(new MeasureParam(mc, $"V{i}", pidQ1, CommonParamEnum.Volume));

                DefineMeasureParam(new MeasureParam(mc, $"t{i}", pidTs[i - 1], CommonParamEnum.Temperature));

                DefineMeasureParam(new MeasureParam(mc, $"P{i}", pidPs[i - 1], CommonParamEnum.Pressure));
            }

            // Channels 3 to 6 are renumbered as impulse inputs 1 to 4. For example, i = 3 gives
            // channel "Имп_вход_1", parameter "Vимп1" and ID pidVs[0] = 200070. These channels
            // allow only HVS, STV and Refill roles.
            for (int i = 3; i <= 6; i++)
            {
                var mc = new MeasureChannel(mcg, i, $"Имп_вход_{i - 2}", ms1,
                    SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV, SchemeChannelTypeEnum.Refill);
                DefineMeasureChannel(mc);

                DefineMeasureParam(new MeasureParam(mc, $"Vимп{i - 2}", pidVs[i - 3], CommonParamEnum.Volume));
            }

            #endregion

            #region Tables

            // Three time-keyed archives: hour, day and month. OnDefineTable handles all three IDs
            // with one shared field layout.
            DefineTable(new TableInfo(200074, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1488));
            DefineTable(new TableInfo(200075, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 184));
            DefineTable(new TableInfo(200076, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 60));

            #endregion
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Получить группу версии прибора по его тексту.
        /// </summary>
        /// <param name="version">Текст версии прибора.</param>
        /// <returns>-1 - версия не определена. Иначе - номер группы.</returns>
        protected override int OnGetVersionGroup(string version)
        {
            // Empty or whitespace-only text counts as an unknown version.
            if (version.IsNullOrWhiteSpace())
                return -1;

            // Only the exact text "409" is recognised, as group 0. Any other text returns -1,
            // which OnCheckEquipSettings reports as NoVersion.
            if (version == "409")
                return 0;

            return -1;
        }

        /// <summary>
        /// Walks every response and copies the first parsed value into settings under the key
        /// defined for that ID in the constructor. Any further values are ignored. Responses with
        /// IDs not listed in the switch are parsed but dropped.
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            foreach (RequestDef r in responses)
            {
                // Parsing happens before the switch, so every response is parsed, including those
                // whose ID has no case.
                var rd = ResponseData.Parse(r);
                switch (r.ParamId)
                {
                    case 200000:
                        esProcessInfo.EquipSettingsInfo["Version"] = rd.Values[0];
                        break;

                    case 200001:
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = rd.Values[0];
                        break;

                    case 200005:
                        esProcessInfo.EquipSettingsInfo["ExtendedVersion"] = rd.Values[0];
                        break;

                    case 200030:
                        esProcessInfo.EquipSettingsInfo["UnitCode5"] = rd.Values[0];
                        break;

                    case 200023:
                        esProcessInfo.EquipSettingsInfo["UnitCode6"] = rd.Values[0];
                        break;

                    case 200024:
                        esProcessInfo.EquipSettingsInfo["UnitCode7"] = rd.Values[0];
                        break;
                }
            }
        }

        /// <summary>
        /// Problems are OR-ed onto the Ok result, so one call can report several flags, such as
        /// NoVersion together with NoSettings.
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            var result = EquipSettingsCheckResultEnum.Ok;

            if (OnGetVersionGroup(equipSettings.Version) == -1)
                result |= EquipSettingsCheckResultEnum.NoVersion;

            // Builds the keys "UnitCode5", "UnitCode6" and "UnitCode7". Any one that is missing
            // sets NoSettings, and setting the flag again for another missing key changes nothing.
            for (int i = 5; i <= 7; i++)
            {
                if (equipSettings["UnitCode" + i.ToString()] == null)
                    result |= EquipSettingsCheckResultEnum.NoSettings;
            }
            // A missing ExtendedVersion is reported with the same NoVersion flag as an
            // unrecognised version, so the result alone cannot tell the two cases apart.
            if (equipSettings["ExtendedVersion"] == null)
                result |= EquipSettingsCheckResultEnum.NoVersion;

            return result;
        }

        /// <summary>
        /// All three archive IDs get identical columns. A table with any other ID gets no fields
        /// from this method.
        /// </summary>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            switch (args.Table.ParamId)
            {
                case 200074:
                case 200075:
                case 200076:
                    {
                        // Time is added first, with a DateTime device type. Every other column
                        // below has a PulsarArchiveStructure index naming its place in the archive
                        // record.
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 6)));

                        // The accumulating values Qтепл, Qхол, V1 and Tнорм go through
                        // DefineMakeDelta with a ZeroValue constant, while t, P and УрУЗсигн are
                        // added as plain fields. The two energy columns carry the ThermalEnergy
                        // unit group, which GetTableFieldSettings relies on.
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qтепл"], "Qтепл", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double,
                            new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(7))), ZeroValue_10_000);

                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qхол"], "Qхол", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double,
                            new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(21))), ZeroValue_10_000);

                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V1"], "V1", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double,
                            new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(8))), ZeroValue_100_000);

                        // Unlike the other numeric columns, this one is read from the device as a
                        // 4-byte uint rather than a float.
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tнорм"], "Tнорм", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double,
                            new RealDeviceDataType(typeof(uint), 4, 0, new PulsarArchiveStructure(20))), ZeroValue_1_000_000);

                        args.Fields.Add(new TableFieldInfo(MeasureParams["t1"], "t1", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double,
                            new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(3))));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["t2"], "t2", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double,
                            new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(4))));

                        args.Fields.Add(new TableFieldInfo(MeasureParams["P1"], "P1", MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Double,
                            new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(22))));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["P2"], "P2", MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Double,
                            new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(23))));

                        args.Fields.Add(new TableFieldInfo(MeasureParams["УрУЗсигн"], "УрУЗсигн", MeasureUnitTypeEnum.MilliVolt, TableFieldDataType.Double,
                            new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(32))));

                        // The status word is registered through DefineEventPair as a UInt32,
                        // connecting the archive value to the "НС" event group whose bits
                        // OnGetEquipEvents names.
                        args.DefineEventPair(new TableFieldInfo(MeasureParams["НС"], "НС", TableFieldDataType.UInt32,
                            new RealDeviceDataType(typeof(uint), 4, 0, new PulsarArchiveStructure(29))));

                        // Each impulse input has two columns. First comes a raw "Имп_вход_N"
                        // column read from the archive with no measure parameter. Then comes
                        // "VимпN" with no device type, which OnMakePresentRowBegin fills from the
                        // raw column whose name ends in the same digits.
                        args.DefineMakeDelta(new TableFieldInfo("Имп_вход_1", TableFieldDataType.Double,
                            new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(10))), ZeroValue_100_000);
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vимп1"], "Vимп1", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.None, TableFieldDataType.Double),
                            ZeroValue_100_000);

                        args.DefineMakeDelta(new TableFieldInfo("Имп_вход_2", TableFieldDataType.Double,
                            new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(11))), ZeroValue_100_000);
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vимп2"], "Vимп2", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.None, TableFieldDataType.Double),
                            ZeroValue_100_000);

                        args.DefineMakeDelta(new TableFieldInfo("Имп_вход_3", TableFieldDataType.Double,
                            new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(12))), ZeroValue_100_000);
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vимп3"], "Vимп3", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.None, TableFieldDataType.Double),
                            ZeroValue_100_000);

                        args.DefineMakeDelta(new TableFieldInfo("Имп_вход_4", TableFieldDataType.Double,
                            new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(13))), ZeroValue_100_000);
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vимп4"], "Vимп4", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.None, TableFieldDataType.Double),
                            ZeroValue_100_000);
                    }
                    break;
            }
        }

        #region UI&Report

        /// <summary>
        /// Gives a unit only to columns in the ThermalEnergy group, chosen by the stored UnitCode6.
        /// For example, "3" becomes KiloWattHour. A missing or unlisted code, or any other column,
        /// returns null.
        /// </summary>
        public override TableFieldSettings GetTableFieldSettings(TableFieldInfo tableField, EquipSettingsInfo equipSettings)
        {
            if (tableField.Settings?.MeasureUnitGroup != null && tableField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.ThermalEnergy)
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
        /// Selects columns that have no device type, no StoreNatural setting and no
        /// TotalFieldPostfix suffix. In the layout defined here, these are Vимп1 to Vимп4.
        /// </summary>
        internal override void OnMakePresentRowBegin(MakePresentRowEventArgs args)
        {
            if (args.Table != null)
            {
                foreach (var field in args.Fields.Where(f => f.Value.Field.DataTypeRealDevice == null && f.Value.Field.StoreNatural == null && !f.Value.Field.Name.EndsWith(TotalFieldPostfix))
                    .Select(f => f.Value))
                {
                    // Takes the trailing digits of the column name. For example, "Vимп2" gives
                    // "2", used to find the raw column with the same number.
                    string chPostfix = Regex.Match(field.Field.Name, @"\d+$").Value;

                    if (field.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.Volume)
                    {
                        // The raw column is the first one whose name starts with "Имп_вход_" and
                        // ends with the same digits. For "2" this is "Имп_вход_2".
                        var field2 = args.Fields.Values
                            .Where(c => c.Field.Name.StartsWith("Имп_вход_")).FirstOrDefault(c => c.Field.Name.EndsWith(chPostfix));
                        // The value is copied only when the raw column has one. Otherwise the
                        // derived column is left as it was.
                        if (field2 != null && field2.Value != null)
                            field.Value = (double)field2.Value;
                    }
                }
            }
        }

        /// <summary>
        /// Names the status-word bits for any event group whose name starts with "НС". Bits 0–10,
        /// 16–18 and 20–27 are described. Bits 11–15 and 19 get no event.
        /// </summary>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            if (args.EquipEventGroup.Name.StartsWith("НС"))
            {
                // Bit 0 is the only one also mapped to a common event type, LowBattery_Equip. The
                // rest carry a description only.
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
                args.DefineEquipEvent(22, "Низкий расход расходомера 2");
                args.DefineEquipEvent(23, "Высокий расход расходомера 2");
                args.DefineEquipEvent(24, "Нет воды");
                args.DefineEquipEvent(25, "Аппаратный сбой");
                args.DefineEquipEvent(26, "Низкий расход расходомера 3");
                args.DefineEquipEvent(27, "Высокий расход расходомера 3");
            }
        }

        #endregion

        #endregion
    }
}
