/*
 * Describes one heat meter type to the generic equipment layer. The constructor registers its
 * settings, one thermal system, two flow channels (temperature, volume, pressure, mass), four
 * impulse-input channels and three time-keyed archives. The overrides work from that registration.
 * Setting responses fill settings keys, and the version and settings checks validate those keys.
 * OnDefineTable lays out the archive fields, each tied to a device archive channel.
 * GetTableFieldSettings picks the energy unit from the UnitCode6 setting. OnMakePresentRowBegin
 * copies each impulse input's reading into its matching Vимп volume field, and OnGetEquipEvents
 * names the status-word bits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    public class EquipTypeInfo_PulsarHeatMeterUltrasonic_V37 : EquipTypeInfo_Pulsar_Base
    {
        internal EquipTypeInfo_PulsarHeatMeterUltrasonic_V37(EquipTypeInfoSettings settings)
           : base(settings)
        {
            // Version is a read-only string. OnGetVersionGroup accepts only "378", so any other
            // identifier makes the check report NoVersion.
            DefineSettings(new EquipSettingParam(164400, EquipSettingParamPurposeEnum.All, null, "Version", "Идентификатор прибора", EquipSettingParamValueTypeEnum.String) { ReadOnly = true });
            DefineSettings(new EquipSettingParam(164401, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));
            DefineSettings(new EquipSettingParam(164405, EquipSettingParamPurposeEnum.All, null, "ExtendedVersion", "Версия ПО", EquipSettingParamValueTypeEnum.String) { ReadOnly = true });

            // UnitCode1 through UnitCode7 must all be present: OnCheckEquipSettings reports
            // NoSettings if any of them is null.
            DefineSettings(new EquipSettingParam(164429, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Вес импульса 1"));
            DefineSettings(new EquipSettingParam(164432, EquipSettingParamPurposeEnum.All, null, "UnitCode2", "Вес импульса 2"));
            DefineSettings(new EquipSettingParam(164435, EquipSettingParamPurposeEnum.All, null, "UnitCode3", "Вес импульса 3"));
            DefineSettings(new EquipSettingParam(164438, EquipSettingParamPurposeEnum.All, null, "UnitCode4", "Вес импульса 4"));
            DefineSettings(new EquipSettingParam(164419, EquipSettingParamPurposeEnum.All, null, "UnitCode5", "Количество импульсных входов"));
            // The keys "0"–"5" must match the cases in GetTableFieldSettings, which turn the
            // stored key into a unit for the thermal energy fields.
            var unitCode6 = DefineSettings(new EquipSettingParam(164422, EquipSettingParamPurposeEnum.All, null, "UnitCode6", "Единицы измерения тепловой энергии", EquipSettingParamValueTypeEnum.List));
            unitCode6.values.Add("0", "ккал");
            unitCode6.values.Add("1", "Мкал");
            unitCode6.values.Add("2", "Гкал");
            unitCode6.values.Add("3", "кВт*ч");
            unitCode6.values.Add("4", "МВт*ч");
            unitCode6.values.Add("5", "ГДж");
            // The power unit list uses the same key scheme, "0"–"5".
            var unitCode7 = DefineSettings(new EquipSettingParam(164423, EquipSettingParamPurposeEnum.All, null, "UnitCode7", "Единицы измерения тепловой мощности", EquipSettingParamValueTypeEnum.List));
            unitCode7.values.Add("0", "ккал/ч");
            unitCode7.values.Add("1", "Мкал/ч");
            unitCode7.values.Add("2", "Гкал/ч");
            unitCode7.values.Add("3", "кВт");
            unitCode7.values.Add("4", "МВт");
            unitCode7.values.Add("5", "ГДж/ч");

            SchemeSystemType = SchemeSystemTypeEnum.SO | SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.STV;
            MeasureSystem measureSystemTC = new MeasureSystem(1, "ТС"); DefineMeasureSystem(measureSystemTC);
            DefineMeasureParam(new MeasureParam("Time", 164402, CommonParamEnum.DateTime));
            DefineMeasureParam(new MeasureParam(measureSystemTC, "G", 164469, CommonParamGroupEnum.ExpenseVolumeSystem));
            DefineMeasureParam(new MeasureParam(measureSystemTC, "N", 164466, CommonParamGroupEnum.ThermalPowerSystem));
            DefineMeasureParam(new MeasureParam(measureSystemTC, "Qобщ", 164467, CommonParamGroupEnum.ThermalEnergyConsumed));
            DefineMeasureParam(new MeasureParam(measureSystemTC, "Vпотер", 164474, CommonParamGroupEnum.VolumeConsumed));
            DefineMeasureParam(new MeasureParam(measureSystemTC, "Tнорм", 164475, CommonParamGroupEnum.TimeWork));
            DefineMeasureParam(new MeasureParam(measureSystemTC, "Qотопл", 164476, CommonParamGroupEnum.ThermalEnergyConsumed));
            DefineMeasureParam(new MeasureParam(measureSystemTC, "Mпотер", 164481, CommonParamGroupEnum.WeightConsumed));
            DefineMeasureParam(new MeasureParam(measureSystemTC, "Qпотер", 164483, CommonParamGroupEnum.ThermalEnergyConsumed));
            DefineMeasureParam(new MeasureParam(measureSystemTC, "Vреверс", 164485, CommonParamEnum.VolumeReverse));
            DefineMeasureParam(new MeasureParam(measureSystemTC, "Mреверс", 164486, CommonParamEnum.WeightReverse));
            // НС is the status word. Its event group, defined next, is named by OnGetEquipEvents
            // with bit numbers 0–27.
            DefineMeasureParam(new MeasureParam(measureSystemTC, "НС", 164407, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));

            DefineEquipEventGroup(MeasureParams["НС"], new EquipEventGroup("НС", BitNumberStyleEnum.BitNumber));

            #region Channels
            MeasureChannelGroup channelGroup = new MeasureChannelGroup(); DefineMeasureChannelGroup(channelGroup);

            // These are parallel id arrays: channel i takes element i − 1. For example, channel 2
            // gets t2 from 164464, V2 from 164482, P2 from 164478 and M2 from 164480.
            var t = new int[] { 164463, 164464 };
            var V = new int[] { 164468, 164482 };
            var P = new int[] { 164477, 164478 };
            var M = new int[] { 164479, 164480 };
            for (int i = 1; i <= 2; i++)
            {
                // Channels 1 and 2 are the flow channels. OnDefineTable looks up their parameters
                // by the names t1/t2, V1/V2, P1/P2 and M1/M2.
                var ch = new MeasureChannel(channelGroup, i, $"Канал_{i}", measureSystemTC, SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV, SchemeChannelTypeEnum.Refill);
                DefineMeasureChannel(ch);
                DefineMeasureParam(new MeasureParam(ch, $"t{i}", t[i - 1], CommonParamEnum.Temperature));
                DefineMeasureParam(new MeasureParam(ch, $"V{i}", V[i - 1], CommonParamEnum.Volume));
                DefineMeasureParam(new MeasureParam(ch, $"P{i}", P[i - 1], CommonParamEnum.Pressure));
                DefineMeasureParam(new MeasureParam(ch, $"M{i}", M[i - 1], CommonParamEnum.Weight));
            }

            // The impulse inputs are channels 3–6, and their names are shifted by 2. For example,
            // i = 3 gives channel "Имп_вход_1" with parameter "Vимп1" and id iV[0] = 164490. The
            // trailing digit is what OnMakePresentRowBegin uses to pair each volume with its
            // input.
            var iV = new int[] { 164490, 164491, 164492, 164494 };
            for (int i = 3; i <= 6; i++)
            {
                var ch = new MeasureChannel(channelGroup, i, $"Имп_вход_{i - 2}", measureSystemTC, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV, SchemeChannelTypeEnum.Refill);
                DefineMeasureChannel(ch);
                DefineMeasureParam(new MeasureParam(ch, $"Vимп{i - 2}", iV[i - 3], CommonParamEnum.Volume));
            }
            #endregion

            // All three archives share a single layout, produced by the fall-through cases in
            // OnDefineTable.
            DefineTable(new TableInfo(164487, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1488));  // Архив за час
            DefineTable(new TableInfo(164488, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 184));     // Архив за сутки
            DefineTable(new TableInfo(164489, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 60));    // Архив за месяц
        }

        #region EquipSettings
        protected override int OnGetVersionGroup(string version)
        {
            // A null or blank identifier fails the check in the same way as an unknown one.
            if (StringHelper.IsNullOrWhiteSpace(version))
            {
                return -1;
            }

            if (version == "378")
            {
                return 0;
            }
            return -1;
        }

        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            foreach (var paramResponse in responses)
            {
                // Only the first parsed value of each response is used. The serial number goes
                // into TempData instead of a settings key, and ids not listed are ignored.
                var resp = ResponseData.Parse(paramResponse);
                switch (paramResponse.ParamId)
                {
                    case 164400: esProcessInfo.EquipSettingsInfo["Version"] = resp.Values[0]; break;
                    case 164401: esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = resp.Values[0]; break;
                    case 164405: esProcessInfo.EquipSettingsInfo["ExtendedVersion"] = resp.Values[0]; break;
                    case 164429: esProcessInfo.EquipSettingsInfo["UnitCode1"] = resp.Values[0]; break;
                    case 164432: esProcessInfo.EquipSettingsInfo["UnitCode2"] = resp.Values[0]; break;
                    case 164435: esProcessInfo.EquipSettingsInfo["UnitCode3"] = resp.Values[0]; break;
                    case 164438: esProcessInfo.EquipSettingsInfo["UnitCode4"] = resp.Values[0]; break;
                    case 164419: esProcessInfo.EquipSettingsInfo["UnitCode5"] = resp.Values[0]; break;
                    case 164422: esProcessInfo.EquipSettingsInfo["UnitCode6"] = resp.Values[0]; break;
                    case 164423: esProcessInfo.EquipSettingsInfo["UnitCode7"] = resp.Values[0]; break;
                }
            }
        }

        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;

            if (OnGetVersionGroup(equipSettings.Version) == -1)
            {
                result |= EquipSettingsCheckResultEnum.NoVersion;
            }

            // Every one of the seven keys is tested. A missing key sets NoSettings, and OR-ing the
            // flag again for further gaps changes nothing.
            for (int i = 1; i <= 7; i++)
            {
                if (equipSettings[$"UnitCode{i}"] == null)
                {
                    result |= EquipSettingsCheckResultEnum.NoSettings;
                }
            }

            return result;
        }

        #endregion

        #region Read overridens

        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            switch (args.Table.ParamId)
            {
                // $PultVar, №487-489
                case 164487: // Архив за час
                case 164488: // Архив за сутки
                case 164489: // Архив за месяц
                    // The three archive ids fall through to one layout, so a change here affects
                    // the hourly, daily and monthly archives alike.
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 6)));
                    // PulsarArchiveStructure carries the device archive channel number the value
                    // is read from, here 7. The energy fields use the ThermalEnergy unit group, so
                    // GetTableFieldSettings gives them their actual unit from UnitCode6.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qобщ"], "Qобщ", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, new PulsarArchiveStructure(7))), ZeroValue_10_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qотопл"], "Qотопл", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, new PulsarArchiveStructure(21))), ZeroValue_10_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qпотер"], "Qпотер", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, new PulsarArchiveStructure(28))), ZeroValue_10_000);

                    // The volume and mass deltas have fixed units, cubic metres and tons, and use
                    // a different zero constant from the energy fields.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V1"], "V1", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, new PulsarArchiveStructure(8))), ZeroValue_100_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V2"], "V2", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, new PulsarArchiveStructure(27))), ZeroValue_100_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vпотер"], "Vпотер", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, new PulsarArchiveStructure(14))), ZeroValue_100_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vреверс"], "Vреверс", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, new PulsarArchiveStructure(30))), ZeroValue_100_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M1"], "M1", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, new PulsarArchiveStructure(24))), ZeroValue_100_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M2"], "M2", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, new PulsarArchiveStructure(25))), ZeroValue_100_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Mпотер"], "Mпотер", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, new PulsarArchiveStructure(26))), ZeroValue_100_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Mреверс"], "Mреверс", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, new PulsarArchiveStructure(31))), ZeroValue_100_000);
                    // Tнорм is the only delta read as a UInt32 and not a float, and it is kept in
                    // hours.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tнорм"], "Tнорм", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, new PulsarArchiveStructure(20))), ZeroValue_1_000_000);

                    // Temperatures and pressures are plain fields and not deltas, each read from
                    // its own archive channel.
                    args.Fields.Add(new TableFieldInfo(MeasureParams["t1"], "t1", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, new PulsarArchiveStructure(3))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["t2"], "t2", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, new PulsarArchiveStructure(4))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["P1"], "P1", MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, new PulsarArchiveStructure(22))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["P2"], "P2", MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, new PulsarArchiveStructure(23))));

                    // The status word is defined as an event pair, so its bits become the events
                    // named in OnGetEquipEvents.
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["НС"], "НС", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(UInt32), 4, new PulsarArchiveStructure(29))));

                    // Each impulse input comes as a pair. The raw "Имп_вход_k" field is read from
                    // archive channel 10–13. The following "Vимпk" field has no device type and is
                    // filled from it in OnMakePresentRowBegin, so the digits k in the two names
                    // must stay equal.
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

        public override TableFieldSettings GetTableFieldSettings(TableFieldInfo tableField, EquipSettingsInfo equipSettings)
        {
            // Only fields in the ThermalEnergy unit group get a unit here. A missing or unknown
            // UnitCode6 value, like any other field, returns null.
            if (tableField.Settings != null && tableField.Settings.MeasureUnitGroup != null && tableField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.ThermalEnergy)
            {
                switch (equipSettings["UnitCode6"])
                {
                    case "0": return new TableFieldSettings(MeasureUnitTypeEnum.KiloCalorie); // ккал
                    case "1": return new TableFieldSettings(MeasureUnitTypeEnum.MegaCalorie); // Мкал
                    case "2": return new TableFieldSettings(MeasureUnitTypeEnum.GigaCalorie); // Гкал
                    case "3": return new TableFieldSettings(MeasureUnitTypeEnum.KiloWattHour); // кВт*ч
                    case "4": return new TableFieldSettings(MeasureUnitTypeEnum.MegaWattHour); // МВт*ч
                    case "5": return new TableFieldSettings(MeasureUnitTypeEnum.GigaJoule); // ГДж
                    default: return null;
                }
            }
            return null;
        }

        internal override void OnMakePresentRowBegin(MakePresentRowEventArgs args)
        {
            // Each computed volume field takes its value from the impulse input with the same
            // trailing channel number. The row must belong to a table for this to happen.
            if (args.Table != null)
            {
                // Сопоставление значения объема и значения входного канала по номеру канала (Vимп1 -> Имп_вход_1, Vимп2 -> Имп_вход_2)
                var volumeFields = args.Fields.Where(f => f.Value.Field.DataTypeRealDevice == null && f.Value.Field.StoreNatural == null && !f.Value.Field.Name.EndsWith(TotalFieldPostfix)).Select(f => f.Value);
                foreach (var volumeField in volumeFields)
                {
                    // The regex takes the trailing digits of the name, so "Vимп3" gives "3".
                    var chPostfix = System.Text.RegularExpressions.Regex.Match(volumeField.Field.Name, @"\d+$").Value;
                    if (volumeField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.Volume)
                    {
                        // Takes the first "Имп_вход_" field whose name ends with those digits, so
                        // "3" selects "Имп_вход_3". Volume fields with no matching input, or whose
                        // input has no value, are left as they are.
                        var volumeImpulsField = args.Fields.Values.Where(c => c.Field.Name.StartsWith("Имп_вход_")).FirstOrDefault(c => c.Field.Name.EndsWith(chPostfix));
                        if (volumeImpulsField != null && volumeImpulsField.Value != null)
                        {
                            // The cast requires the input value to be a boxed double, which
                            // matches the Double type those input fields are declared with.
                            volumeField.Value = (double)volumeImpulsField.Value;
                        }
                    }
                }
            }
        }

        #endregion

        #region Events

        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            // Matches the group named "НС" that the constructor attaches to the status word.
            if (args.EquipEventGroup.Name.StartsWith("НС"))
            {
                // Bit 0 is the only event here that is also given a common meaning,
                // LowBattery_Equip. Bits 4, 11–15, 19, 25 and 28–31 get no event.
                args.DefineEquipEvent(0, "Разрядилась батарея питания").DefineMeaning(CommonEventTypeEnum.LowBattery_Equip);
                args.DefineEquipEvent(1, "Ошибка чтения/записи EEPROM");
                args.DefineEquipEvent(2, "Сброс ОЗУ");
                args.DefineEquipEvent(3, "Неисправность часового кварца");
                // 4 not use
                args.DefineEquipEvent(5, "Неисправен подающий термометр");
                args.DefineEquipEvent(6, "Неисправен обратный термометр");
                args.DefineEquipEvent(7, "Ошибка перепада температур");
                args.DefineEquipEvent(8, "Обратный поток воды");
                args.DefineEquipEvent(9, "High noise");
                args.DefineEquipEvent(10, "Low level");
                // 11 not use
                // 12 not use
                // 13 not use
                // 14 not use
                // 15 not use
                args.DefineEquipEvent(16, "Низкий расход");
                args.DefineEquipEvent(17, "Высокий расход");
                args.DefineEquipEvent(18, "Ошибка вычисления перепада температур");
                // 19 not use
                args.DefineEquipEvent(20, "Ошибка баланса масс");
                args.DefineEquipEvent(21, "Ошибка баланса энергий");
                args.DefineEquipEvent(22, "Низкий расход расходомера 2");
                args.DefineEquipEvent(23, "Высокий расход расходомера 2");
                args.DefineEquipEvent(24, "Нет воды");
                // 25 not use
                args.DefineEquipEvent(26, "Низкий расход расходомера 3");
                args.DefineEquipEvent(27, "Высокий расход расходомера 3");
                // 28 not use
                // 29 not use
                // 30 not use
                // 31 not use
            }
        }

        #endregion
    }
}
