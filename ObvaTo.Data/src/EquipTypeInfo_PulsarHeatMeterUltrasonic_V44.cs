/*
 * Describes an ultrasonic Pulsar heat meter to the framework. The constructor registers the device
 * settings, one measure system, two flow/temperature channels plus four pulse-input channels, and
 * three time-keyed archive tables. The overrides then run in a fixed order of dependence:
 * OnProcessEquipSettingResponses stores the read settings, and OnCheckEquipSettings and
 * GetTableFieldSettings rely on those stored values. OnDefineTable lays out the archive record
 * fields by offset. OnMakePresentRowBegin copies the raw pulse-input readings into their Vимп
 * fields, and OnGetEquipEvents names the bits of the status word.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Linq;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    /// <summary>
    /// Everything here is declared in the constructor or overrides; the class holds no fields of
    /// its own.
    /// </summary>
    public class EquipTypeInfo_PulsarHeatMeterUltrasonic_V44 : EquipTypeInfo_Pulsar_Base
    {
        #region Identity

        /// <summary>
        /// Registration order matters: the measure params must exist before OnDefineTable looks
        /// them up through MeasureParams by name, so the names used there have to match the ones
        /// defined here.
        /// </summary>
        internal EquipTypeInfo_PulsarHeatMeterUltrasonic_V44(EquipTypeInfoSettings settings)
            : base(settings)
        {
            #region EquipSettings

            // Read-only string setting whose value OnGetVersionGroup checks against the single
            // supported value.
            DefineSettings(new EquipSettingParam(197000, EquipSettingParamPurposeEnum.All, null, "Version", "Идентификатор прибора", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;

            // Unlike the other settings, OnProcessEquipSettingResponses stores the response for
            // this id in TempData rather than through the settings indexer.
            DefineSettings(new EquipSettingParam(197001, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));

            DefineSettings(new EquipSettingParam(197005, EquipSettingParamPurposeEnum.All, null, "ExtendedVersion", "Версия ПО", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;

            DefineSettings(new EquipSettingParam(197009, EquipSettingParamPurposeEnum.All, null, "UnitCode5", "Количество импульсных входов", EquipSettingParamValueTypeEnum.String));   

            // The list keys "0".."5" are the raw values stored for UnitCode6, and
            // GetTableFieldSettings switches on the same keys, so the two must be kept in step.
            EquipSettingParam param = DefineSettings(new EquipSettingParam(197029, EquipSettingParamPurposeEnum.All, null, "UnitCode6", "Единицы измерения тепловой энергии", EquipSettingParamValueTypeEnum.List));
            param.values.Add("0", "ккал");
            param.values.Add("1", "Мкал");
            param.values.Add("2", "Гкал");
            param.values.Add("3", "кВт*ч");
            param.values.Add("4", "МВт*ч");
            param.values.Add("5", "ГДж");

            // Same key scheme as UnitCode6. OnCheckEquipSettings checks only that this setting is
            // present; GetTableFieldSettings does not map it.
            param = DefineSettings(new EquipSettingParam(197030, EquipSettingParamPurposeEnum.All, null, "UnitCode7", "Единицы измерения тепловой мощности", EquipSettingParamValueTypeEnum.List));
            param.values.Add("0", "ккал/ч");
            param.values.Add("1", "Мкал/ч");
            param.values.Add("2", "Гкал/ч");
            param.values.Add("3", "кВт");
            param.values.Add("4", "МВт");
            param.values.Add("5", "ГДж/ч");


            #endregion

            #region SchemeSystemTypes

            SchemeSystemType = SchemeSystemTypeEnum.SO | SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.STV;

            #endregion

            #region MeasureSystems

            // The single measure system, id 1. All measure params and channels below, except Time,
            // are attached to it.
            MeasureSystem mainMS = new MeasureSystem(1, "ТС");
            DefineMeasureSystem(mainMS);

            #endregion

            #region DefineMeasureParams

            DefineMeasureParam(new MeasureParam("Time", 197002, CommonParamEnum.DateTime));

            DefineMeasureParam(new MeasureParam(mainMS, "G", 197038, CommonParamGroupEnum.ExpenseVolumeSystem));
            DefineMeasureParam(new MeasureParam(mainMS, "N", 197039, CommonParamGroupEnum.ThermalPowerSystem));
            DefineMeasureParam(new MeasureParam(mainMS, "Qтепл", 197045, CommonParamGroupEnum.ThermalEnergyConsumed));
            DefineMeasureParam(new MeasureParam(mainMS, "Qхол", 197046, CommonParamGroupEnum.ThermalEnergyConsumed));
            DefineMeasureParam(new MeasureParam(mainMS, "УрУЗсигн", 197052));
            DefineMeasureParam(new MeasureParam(mainMS, "Tнорм", 197053, CommonParamGroupEnum.TimeWork));


            // Status word read in binary format; the next line ties the event group "НС" to it,
            // and OnGetEquipEvents matches that group by its name prefix.
            DefineMeasureParam(new MeasureParam(mainMS, "НС", 197008, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            DefineEquipEventGroup(MeasureParams["НС"], new EquipEventGroup("НС", BitNumberStyleEnum.BitNumber));

            #endregion

            #region MeasureChannels

            MeasureChannelGroup channelGroup = new MeasureChannelGroup();
            DefineMeasureChannelGroup(channelGroup);

            // Only one volume id is given, so only channel 1 gets a V param, while both channels
            // get a temperature param from the two-element array.
            int[] channel_V_ParamIds = new int[] { 197044 };
            int[] channel_t_ParamIds = new int[] { 197035, 197036 };

            int[] channel_Pulse_V_ParamIds = new int[] { 197055, 197056, 197057, 197058 };

            // i and cn advance together, so channels are numbered 1 and 2 and named Канал_1 and
            // Канал_2.
            for (int i = 1, cn = 1; i <= 2; i++, cn++)
            {
                MeasureChannel ch = new MeasureChannel(channelGroup, cn, $"Канал_{i}", mainMS,
                    SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV, SchemeChannelTypeEnum.Refill);
                DefineMeasureChannel(ch);

                // Guards the one-element array: for i = 2 the length is 1, so no V2 is defined and
                // V1 is the only volume param on these channels.
                if (i <= channel_V_ParamIds.Length)
                {
                    DefineMeasureParam(new MeasureParam(ch, $"V{i}", channel_V_ParamIds[i-1], CommonParamEnum.Volume));
                }
                DefineMeasureParam(new MeasureParam(ch, $"t{i}", channel_t_ParamIds[i-1], CommonParamEnum.Temperature));
            }

            // Channel numbers continue at 3 after the two flow channels. For example, i = 3 gives
            // channel Имп_вход_1 with param Vимп1 and id channel_Pulse_V_ParamIds[0] = 197055, and
            // i = 6 gives Имп_вход_4 with Vимп4 and 197058.
            for (int i = 3; i <= 6; i++)
            {
                MeasureChannel ch = new MeasureChannel(channelGroup, i, $"Имп_вход_{i-2}", mainMS, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV, SchemeChannelTypeEnum.Refill);
                DefineMeasureChannel(ch);
                DefineMeasureParam(new MeasureParam(ch, $"Vимп{i-2}", channel_Pulse_V_ParamIds[i-3], CommonParamEnum.Volume));
            }

            #endregion

            TableInfo tableInfo;
            // Hourly archive; its last argument is 24 * 62 = 1488.
            tableInfo = new TableInfo(197059, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 24 * 62);
            DefineTable(tableInfo);

            // Daily archive, with a last argument of 184.
            tableInfo = new TableInfo(197060, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 184);
            DefineTable(tableInfo);

            // Monthly archive, with a last argument of 12 * 5 = 60.
            tableInfo = new TableInfo(197061, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 12 * 5);
            DefineTable(tableInfo);
        }

        #endregion

        #region Overrides

        #region EquipSettings

        /// <summary>
        /// Returns 0 only for the exact string "351". Null, whitespace or any other text gives -1,
        /// which OnCheckEquipSettings treats as a missing version.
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
        /// Each response is parsed, and only the first parsed value is kept under the setting
        /// matching its ParamId. Ids not listed in the switch are ignored, and a repeated id
        /// overwrites the earlier value.
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            foreach (var response in responses)
            {
                var response_ = ResponseData.Parse(response);
                switch (response.ParamId)
                {
                    case 197000:    esProcessInfo.EquipSettingsInfo["Version"] = response_.Values[0]; break;
                    case 197001:    esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = response_.Values[0]; break;
                    case 197005:    esProcessInfo.EquipSettingsInfo["ExtendedVersion"] = response_.Values[0]; break;
                    case 197009:    esProcessInfo.EquipSettingsInfo["UnitCode5"] = response_.Values[0]; break;
                    case 197029:    esProcessInfo.EquipSettingsInfo["UnitCode6"] = response_.Values[0]; break;
                    case 197030:    esProcessInfo.EquipSettingsInfo["UnitCode7"] = response_.Values[0]; break;
                }
            }
        }

        /// <summary>
        /// Flags accumulate with OR, so one call can report several problems. For example, version
        /// "352" with UnitCode6 unset gives NoVersion | NoSettings. NoVersion is set by either
        /// check below, and setting it twice leaves the result unchanged.
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            var checkResult = EquipSettingsCheckResultEnum.Ok;

            if (OnGetVersionGroup(equipSettings.Version) == -1)
                checkResult |= EquipSettingsCheckResultEnum.NoVersion;

            // Checks UnitCode5, UnitCode6 and UnitCode7; any one missing adds NoSettings.
            for (int i = 5; i <= 7; i++)
            {
                if (equipSettings[$"UnitCode{i}"] == null)
                    checkResult |= EquipSettingsCheckResultEnum.NoSettings;
            }

            if (equipSettings["ExtendedVersion"] == null)
                checkResult |= EquipSettingsCheckResultEnum.NoVersion;

            return checkResult;
        }

        #endregion

        /// <summary>
        /// All three archive tables (hour, day, month) share one record layout, so the three cases
        /// fall through to a single field list.
        /// </summary>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            switch (args.Table.ParamId)
            {
                case 197059:
                case 197060:
                case 197061:
                    // The Time field is read from 6 device bytes as a DateTime.
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 6)));
                    // The PulsarArchiveStructure argument on each field below gives where that
                    // value is taken from in the archive record. Fields added through
                    // DefineMakeDelta take the zero-value constant passed with them, while fields
                    // added straight to Fields carry no such value.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qтепл"], "Qтепл", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(7))), ZeroValue_10_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qхол"], "Qхол", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(21))), ZeroValue_10_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V1"], "V1", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(8))), ZeroValue_100_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tнорм"], "Tнорм", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 0, new PulsarArchiveStructure(20))), ZeroValue_1_000_000);
                    args.Fields.Add(new TableFieldInfo(MeasureParams["t1"], "t1", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(3))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["t2"], "t2", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(4))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["УрУЗсигн"], "УрУЗсигн", MeasureUnitTypeEnum.MilliVolt, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(32))));    
                    // The status word is registered as an event pair rather than a plain field, so
                    // its bits feed the events named in OnGetEquipEvents.
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["НС"], "НС", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(uint), 4, 0, new PulsarArchiveStructure(29))));
                    // Each raw pulse field Имп_вход_N is read from the device, while the Vимп
                    // field after it has no device data type. OnMakePresentRowBegin fills each
                    // Vимп field from the raw field with the same trailing number, so the names
                    // must keep matching suffixes.
                    args.DefineMakeDelta(new TableFieldInfo("Имп_вход_1", TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(10))), ZeroValue_100_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vимп1"], "Vимп1", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_100_000);
                    args.DefineMakeDelta(new TableFieldInfo("Имп_вход_2", TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(11))), ZeroValue_100_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vимп2"], "Vимп2", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_100_000);
                    args.DefineMakeDelta(new TableFieldInfo("Имп_вход_3", TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(12))), ZeroValue_100_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vимп3"], "Vимп3", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_100_000);
                    args.DefineMakeDelta(new TableFieldInfo("Имп_вход_4", TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(13))), ZeroValue_100_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vимп4"], "Vимп4", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_100_000);
                    break;
            }
        }

        /// <summary>
        /// Applies only to fields whose settings name the ThermalEnergy unit group, picking the
        /// unit from the stored UnitCode6 value; for example, "2" gives GigaCalorie. Any other
        /// field, or a UnitCode6 value outside "0".."5" (including null), returns null.
        /// </summary>
        public override TableFieldSettings GetTableFieldSettings(TableFieldInfo tableField, EquipSettingsInfo equipSettings)
        {
            if (tableField.Settings?.MeasureUnitGroup != null && tableField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.ThermalEnergy)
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
        /// Does nothing when the row has no table.
        /// </summary>
        internal override void OnMakePresentRowBegin(MakePresentRowEventArgs args)
        {
            if (args.Table != null)
            {
                // Selects fields with no device data type, no StoreNatural and no
                // TotalFieldPostfix suffix. Among the fields defined in OnDefineTable, that
                // matches the Vимп1..Vимп4 fields.
                foreach (var fl in args.Fields.Where(f => f.Value.Field.DataTypeRealDevice == null && f.Value.Field.StoreNatural == null && !f.Value.Field.Name.EndsWith(TotalFieldPostfix))
                                              .Select(f => f.Value))
                {
                    // Takes the trailing digits of the name; for example, "Vимп3" gives "3".
                    string chPostfix = Regex.Match(fl.Field.Name, @"\d+$").Value;

                    if (fl.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.Volume)
                    {
                        // Finds the first Имп_вход_ field whose name ends with the same digits;
                        // "3" matches Имп_вход_3. If there is no match, or its value is null, the
                        // Vимп field keeps whatever value it already had.
                        var impField = args.Fields.Values.Where(c => c.Field.Name.StartsWith("Имп_вход_")).FirstOrDefault(c => c.Field.Name.EndsWith(chPostfix));
                        if (impField != null && impField.Value != null)
                            fl.Value = (double)impField.Value;
                    }
                }
            }
        }

        /// <summary>
        /// Handles only event groups whose name starts with "НС", defining events by bit number.
        /// Bits 4, 11 to 15, 19 and 25 get no event, and only bit 0 is mapped to a common event
        /// type.
        /// </summary>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            if (args.EquipEventGroup.Name.StartsWith("НС"))
            {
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

        #endregion
    }
}
