/*
 * Describes a Pulsar heat meter. The constructor registers its settings, one "ТС" measure system,
 * two temperature channels, four pulse-input channels, a status-word event group and three
 * time-keyed archive tables. When settings are read, each device response is written into the
 * settings info by parameter id. OnCheckEquipSettings then flags a missing version or missing unit
 * codes. OnDefineTable lays out the archive rows, and GetTableFieldSettings chooses the thermal
 * energy unit from UnitCode6. While a row is presented, OnMakePresentRowBegin copies each raw
 * pulse-input value into its volume field, and OnGetEquipEvents names the bits of the "НС" status
 * word.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ObvaTo.Data
{
    public class EquipTypeInfo_PulsarHeatMeter_V9 : EquipTypeInfo_Pulsar_Base
    {
        internal EquipTypeInfo_PulsarHeatMeter_V9(EquipTypeInfoSettings settings)
            : base(settings)
        {
            // Version is a read-only string, and OnGetVersionGroup later matches its value against
            // "320" to decide whether the device is recognised.
            DefineSettings(new EquipSettingParam(239000, EquipSettingParamPurposeEnum.All, null, "Version", "Идентификатор прибора", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;
            DefineSettings(new EquipSettingParam(239001, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));
            DefineSettings(new EquipSettingParam(239005, EquipSettingParamPurposeEnum.All, null, "ExtendedVersion", "Версия ПО", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;
            DefineSettings(new EquipSettingParam(239019, EquipSettingParamPurposeEnum.All, null, "UnitCode5", "Количество импульсных входов", EquipSettingParamValueTypeEnum.String));
            // The keys "0" to "5" here are the same strings that GetTableFieldSettings switches
            // on, so a key added or renamed here needs the same change there.
            EquipSettingParam ep_UnitCode6 = DefineSettings(new EquipSettingParam(239022, EquipSettingParamPurposeEnum.All, null, "UnitCode6", "Единицы измерения тепловой энергии", EquipSettingParamValueTypeEnum.List));
            ep_UnitCode6.values.Add("0", "ккал");
            ep_UnitCode6.values.Add("1", "Мкал");
            ep_UnitCode6.values.Add("2", "Гкал");
            ep_UnitCode6.values.Add("3", "кВт*ч");
            ep_UnitCode6.values.Add("4", "МВт*ч");
            ep_UnitCode6.values.Add("5", "ГДж");
            // In this class UnitCode7 is only required to be present by OnCheckEquipSettings; no
            // method here maps it to a table unit.
            EquipSettingParam ep_UnitCode7 = DefineSettings(new EquipSettingParam(239023, EquipSettingParamPurposeEnum.All, null, "UnitCode7", "Единицы измерения тепловой мощности", EquipSettingParamValueTypeEnum.List));
            ep_UnitCode7.values.Add("0", "ккал/ч");
            ep_UnitCode7.values.Add("1", "Мкал/ч");
            ep_UnitCode7.values.Add("2", "Гкал/ч");
            ep_UnitCode7.values.Add("3", "кВт");
            ep_UnitCode7.values.Add("4", "МВт");
            ep_UnitCode7.values.Add("5", "ГДж/ч");
            // The device can serve heating, hot water, cold water and the STV system, so the flags
            // are combined with bitwise OR.
            this.SchemeSystemType = SchemeSystemTypeEnum.SO | SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.STV;
            MeasureSystem ms_TC = new MeasureSystem(1, "ТС");
            DefineMeasureSystem(ms_TC);
            DefineMeasureParam(new MeasureParam("Time", 239002, CommonParamEnum.DateTime));
            DefineMeasureParam(new MeasureParam(ms_TC, "G", 239048, CommonParamGroupEnum.ExpenseVolumeSystem));
            DefineMeasureParam(new MeasureParam(ms_TC, "N", 239045, CommonParamGroupEnum.ThermalPowerSystem));
            DefineMeasureParam(new MeasureParam(ms_TC, "Qтепл", 239046, CommonParamGroupEnum.ThermalEnergyConsumed));
            DefineMeasureParam(new MeasureParam(ms_TC, "Qхол", 239055, CommonParamGroupEnum.ThermalEnergyConsumed));
            DefineMeasureParam(new MeasureParam(ms_TC, "Tнорм", 239054, CommonParamGroupEnum.TimeWork));
            DefineMeasureParam(new MeasureParam(ms_TC, "Tош", 239012, CommonParamGroupEnum.TimeIdle));
            // The status word sits on the measure system rather than on a channel, and the event
            // group created next is what OnGetEquipEvents recognises by its "НС" prefix.
            DefineMeasureParam(new MeasureParam(ms_TC, "НС", 239007, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            DefineEquipEventGroup(this.MeasureParams["НС"], new EquipEventGroup("НС", BitNumberStyleEnum.BitNumber));
            MeasureChannelGroup mcg = new MeasureChannelGroup();
            DefineMeasureChannelGroup(mcg);
            // These parameter ids are consumed by the channel loops below, so the array lengths
            // must match the loop ranges: two temperatures and four pulse volumes.
            int pi_V = 239047;
            int[] pia_t = { 239042, 239043 };
            int[] pia_Vimp = { 239056, 239057, 239058, 239059 };
            // Both channels get a temperature, with i=2 giving "t2" and id 239043 via pia_t[1].
            // Only channel 1 gets a volume, "V1", because of the i <= 1 check. OnDefineTable looks
            // these parameters up by exactly these names.
            for (int i = 1; i <= 2; i++) //Каналы теплоэнергии
            {
                MeasureChannel mch = new MeasureChannel(mcg, i, string.Format("Канал_{0}", i),
                    ms_TC, SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV);
                DefineMeasureChannel(mch);
                if (i <= 1)
                {
                    DefineMeasureParam(new MeasureParam(mch, string.Format("V{0}", i), pi_V, CommonParamEnum.Volume));
                }
                DefineMeasureParam(new MeasureParam(mch, string.Format("t{0}", i), pia_t[i - 1], CommonParamEnum.Temperature));
            }
            // Channel numbers continue at 3 after the two thermal channels, but names restart at
            // 1. For example, i=3 gives channel 3 named "Имп_вход_1" with parameter "Vимп1" and id
            // pia_Vimp[0] = 239056. The trailing digit is what OnMakePresentRowBegin uses to pair
            // fields.
            for (int i = 3; i <= 6; i++) //Каналы импульсных входов
            {
                MeasureChannel mch = new MeasureChannel(mcg, i, string.Format("Имп_вход_{0}", i - 2),
                    ms_TC, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV);
                DefineMeasureChannel(mch);
                DefineMeasureParam(new MeasureParam(mch, string.Format("Vимп{0}", i - 2), pia_Vimp[i - 3], CommonParamEnum.Volume));
            }
            // The hourly archive holds 31*24*2 = 1488 records, the daily one 183+1 = 184, and the
            // monthly one 60.
            DefineTable(new TableInfo(239060, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 31 * 24 * 2, 0));
            DefineTable(new TableInfo(239061, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 183 + 1, 0));
            DefineTable(new TableInfo(239062, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 60, 0));
        }
        /// <summary>
        /// Returns 0 only for the exact string "320". Null, whitespace or any other text, including
        /// "320" with spaces around it, gives -1, which OnCheckEquipSettings treats as an unknown
        /// version.
        /// </summary>
        protected override int OnGetVersionGroup(string version)
        {
            if (StringHelper.IsNullOrWhiteSpace(version))
                return -1;
            if (version == "320")
                return 0;
            return -1;
        }
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<Transport.RequestDef> responses)
        {
            // Each response is parsed on its own, and only its first value is kept. Parameter ids
            // not listed in the switch are ignored.
            foreach (var resp in responses)
            {
                var data = ResponseData.Parse(resp);
                switch (resp.ParamId)
                {
                    case 239000: esProcessInfo.EquipSettingsInfo["Version"] = data.Values[0]; break;
                    // Unlike the other settings, the serial number goes into TempData instead of
                    // the settings indexer.
                    case 239001: esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = data.Values[0]; break;
                    case 239005: esProcessInfo.EquipSettingsInfo["ExtendedVersion"] = data.Values[0]; break;
                    case 239019: esProcessInfo.EquipSettingsInfo["UnitCode5"] = data.Values[0]; break;
                    case 239022: esProcessInfo.EquipSettingsInfo["UnitCode6"] = data.Values[0]; break;
                    case 239023: esProcessInfo.EquipSettingsInfo["UnitCode7"] = data.Values[0]; break;
                }
            }
        }
        /// <summary>
        /// Problems are OR-ed into one flag value: a bad version adds NoVersion, and any missing
        /// unit code adds NoSettings. One missing code or all three give the same result.
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            var result = EquipSettingsCheckResultEnum.Ok;
            if (OnGetVersionGroup(equipSettings.Version) == -1)
            {
                result |= EquipSettingsCheckResultEnum.NoVersion;
            }
            // i runs from 5 to 7 to check "UnitCode5", "UnitCode6" and "UnitCode7", the three
            // codes stored by OnProcessEquipSettingResponses.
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
        /// Only the three archive tables defined in the constructor get fields; any other table id
        /// leaves args unchanged. Time is added first, then the accumulating values, which are
        /// registered through DefineMakeDelta with a zero-value constant, then the temperatures,
        /// which are added as plain fields without a delta.
        /// </summary>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            int pi_t = args.Table.ParamId;
            if (pi_t == 239060 || pi_t == 239061 || pi_t == 239062)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 6, null)));
                // Qтепл and Qхол use the ThermalEnergy unit group, which is the condition
                // GetTableFieldSettings checks before applying UnitCode6.
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qтепл"], "Qтепл", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(7))), ZeroValue_10_000);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qхол"], "Qхол", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(21))), ZeroValue_10_000);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V1"], "V1", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(8))), ZeroValue_100_000);
                // Unlike the float fields around it, operating time is read from the device as a
                // 4-byte UInt32.
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tнорм"], "Tнорм", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 0, new PulsarArchiveStructure(20))), ZeroValue_1_000_000);

                args.Fields.Add(new TableFieldInfo(MeasureParams["t1"], "t1", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(3))));
                args.Fields.Add(new TableFieldInfo(MeasureParams["t2"], "t2", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(4))));

                // Each pulse input comes as a pair. The "Имп_вход_N" field has a device data type
                // and is read from the archive, while "VимпN" is built without one.
                // OnMakePresentRowBegin fills each VимпN from the matching Имп_вход_N.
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
        /// For a field in the ThermalEnergy unit group, maps UnitCode6 to a unit, so "2" gives
        /// GigaCalorie. A non-thermal field, a null code or a code outside "0" to "5" returns null.
        /// </summary>
        public override TableFieldSettings GetTableFieldSettings(TableFieldInfo tableField, EquipSettingsInfo equipSettings)
        {
            if (tableField.Settings != null && tableField.Settings.MeasureUnitGroup != null &&
                tableField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.ThermalEnergy)
            {
                switch (equipSettings["UnitCode6"])
                {
                    case "0": return new TableFieldSettings(MeasureUnitTypeEnum.KiloCalorie);
                    case "1": return new TableFieldSettings(MeasureUnitTypeEnum.MegaCalorie);
                    case "2": return new TableFieldSettings(MeasureUnitTypeEnum.GigaCalorie);
                    case "3": return new TableFieldSettings(MeasureUnitTypeEnum.KiloWattHour);
                    case "4": return new TableFieldSettings(MeasureUnitTypeEnum.MegaWattHour);
                    case "5": return new TableFieldSettings(MeasureUnitTypeEnum.GigaJoule);
                }
            }
            return null;
        }
        /// <summary>
        /// Picks fields that have no device data type and no StoreNatural, and whose name does not
        /// end with TotalFieldPostfix. For each one in the Volume unit group, it takes the trailing
        /// digits of the name and copies the value of the first "Имп_вход_" field ending in them.
        /// For example, "Vимп3" takes "3" from "Имп_вход_3". A null input value leaves the volume
        /// untouched.
        /// </summary>
        internal override void OnMakePresentRowBegin(MakePresentRowEventArgs args)
        {
            if (args.Table != null)
            { //Объемы каналов
                foreach (var fViCh in args.Fields.Where(f => f.Value.Field.DataTypeRealDevice == null && f.Value.Field.StoreNatural == null && !f.Value.Field.Name.EndsWith(TotalFieldPostfix)).Select(f => f.Value))
                {
                    string chPostfix = System.Text.RegularExpressions.Regex.Match(fViCh.Field.Name, @"\d+$").Value;
                    if (fViCh.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.Volume)
                    {
                        PresentField fInpCh = args.Fields.Values.Where(c => c.Field.Name.StartsWith("Имп_вход_")).FirstOrDefault(c => c.Field.Name.EndsWith(chPostfix));
                        if (fInpCh != null && fInpCh.Value != null)
                            fViCh.Value = (double)fInpCh.Value;
                    }
                }
            }
        }
        /// <summary>
        /// Matches any group whose name starts with "НС". A bit with no DefineEquipEvent call here,
        /// such as 4 or 19, gets no name from this method. Bit 0 also carries the common
        /// low-battery meaning.
        /// </summary>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            if (args.EquipEventGroup.Name.StartsWith("НС"))
            {
                args.DefineEquipEvent(0, "Разрядилась батарея питания").
                    DefineMeaning(CommonEventTypeEnum.LowBattery_Equip);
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
