/*
 * Describes a two-channel heat meter with four pulse inputs to the data layer. The constructor
 * registers its device settings, measure system, channels, measured parameters and hour, day and
 * month archive tables. Setting responses are parsed into EquipSettingsInfo, which
 * OnCheckEquipSettings validates and GetTableFieldSettings reads to pick the energy unit.
 * OnDefineTable lays out the archive row fields, tying each one to a measured parameter and a
 * device data position. It also adds derived pulse-volume fields, which OnMakePresentRowBegin
 * fills from the raw pulse-input fields, and OnGetEquipEvents names the bits of the НС status
 * word.
 */
using System;
using System.Collections.Generic;

using System.Linq;
using System.Text.RegularExpressions;
using ObvaTo.Data.Transport;
using System.ComponentModel;

namespace ObvaTo.Data
{
    /// <summary>
    /// Пульсар.Тепло V29
    /// </summary>
    public class EquipTypeInfo_PulsarHeatMeterUltrasonic_V29 : EquipTypeInfo_Pulsar_Base
    {
        #region Конструкторы

        /// <summary>
        /// Builds the description in a fixed order: settings, the measure system, the parameters
        /// bound to it, the channel group and its channels, and finally the archive tables.
        /// Parameters and channels are defined after the system or group they reference. The
        /// parameter names given here are the keys OnDefineTable later looks up in MeasureParams,
        /// so a rename here must be matched there.
        /// </summary>
        internal EquipTypeInfo_PulsarHeatMeterUltrasonic_V29(EquipTypeInfoSettings settings)
            : base(settings)
        {
            // The string keys given here ("Version", "UnitCode6" and so on) are the keys
            // OnProcessEquipSettingResponses writes and OnCheckEquipSettings reads. The numeric id
            // is the ParamId a response is matched on.
            DefineSettings(new EquipSettingParam(186000, EquipSettingParamPurposeEnum.All, null, "Version", "Идентификатор прибора", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;
            DefineSettings(new EquipSettingParam(186001, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));
            DefineSettings(new EquipSettingParam(186004, EquipSettingParamPurposeEnum.All, null, "ExtendedVersion", "Версия ПО", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;
            DefineSettings(new EquipSettingParam(186008, EquipSettingParamPurposeEnum.All, null, "UnitCode5", "Количество импульсных входов", EquipSettingParamValueTypeEnum.String));

            // The list keys "0" to "5" are the device codes stored for this setting. They must
            // stay in step with the switch in GetTableFieldSettings, which turns the stored code
            // into a unit type.
            var uc6Setting = DefineSettings(new EquipSettingParam(186026, EquipSettingParamPurposeEnum.All, null, "UnitCode6", "Единицы измерения тепловой энергии", EquipSettingParamValueTypeEnum.List));
            uc6Setting.values.Add("0", "ккал");
            uc6Setting.values.Add("1", "Мкал");
            uc6Setting.values.Add("2", "Гкал");
            uc6Setting.values.Add("3", "кВт*ч");
            uc6Setting.values.Add("4", "МВт*ч");
            uc6Setting.values.Add("5", "ГДж");

            // Power units are offered as a list in the same way. GetTableFieldSettings maps only
            // UnitCode6, so UnitCode7 is only checked for presence in OnCheckEquipSettings.
            var uc7Setting = DefineSettings(new EquipSettingParam(186027, EquipSettingParamPurposeEnum.All, null, "UnitCode7", "Единицы измерения тепловой мощности", EquipSettingParamValueTypeEnum.List));
            uc7Setting.values.Add("0", "ккал/ч");
            uc7Setting.values.Add("1", "Мкал/ч");
            uc7Setting.values.Add("2", "Гкал/ч");
            uc7Setting.values.Add("3", "кВт");
            uc7Setting.values.Add("4", "МВт");
            uc7Setting.values.Add("5", "ГДж/ч");

            // CHANNEL_COUNT sizes the per-channel id arrays below. The pulse-input channels are
            // numbered after the last measuring channel, so changing it shifts both their numbers
            // and the index into params_VI.
            const int CHANNEL_COUNT = 2;
            const int PULSE_INPUT_COUNT = 4;

            SchemeSystemType = SchemeSystemTypeEnum.SO | SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.STV;
            var mg_sys = new MeasureSystem(1, "ТС");
            DefineMeasureSystem(mg_sys);

            // Time is the one parameter not bound to the measure system; the ones that follow are
            // all attached to mg_sys.
            DefineMeasureParam(new MeasureParam("Time", 186003, new CommonParamEnum[] { CommonParamEnum.DateTime }));

            DefineMeasureParam(new MeasureParam(mg_sys, "G", 186042, CommonParamGroupEnum.ExpenseVolumeSystem));
            DefineMeasureParam(new MeasureParam(mg_sys, "N", 186043, CommonParamGroupEnum.ThermalPowerSystem));
            DefineMeasureParam(new MeasureParam(mg_sys, "Mпотер", 186052, CommonParamGroupEnum.WeightConsumed));
            DefineMeasureParam(new MeasureParam(mg_sys, "Qобщ", 186053, CommonParamGroupEnum.ThermalEnergyConsumed));
            DefineMeasureParam(new MeasureParam(mg_sys, "Qотопл", 186054, CommonParamGroupEnum.ThermalEnergyConsumed));
            DefineMeasureParam(new MeasureParam(mg_sys, "Qпотер", 186055, CommonParamGroupEnum.ThermalEnergyConsumed));
            DefineMeasureParam(new MeasureParam(mg_sys, "УрУЗсигн", 186063));
            DefineMeasureParam(new MeasureParam(mg_sys, "Tнорм", 186064, CommonParamGroupEnum.TimeWork));
            // НС is the status word, read as binary. The event group defined right after it
            // numbers its events by bit, and OnGetEquipEvents supplies the bit names.
            DefineMeasureParam(new MeasureParam(mg_sys, "НС", 186007, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            DefineEquipEventGroup(this.MeasureParams["НС"], new EquipEventGroup("НС", BitNumberStyleEnum.BitNumber));

            MeasureChannelGroup mg_ch = new MeasureChannelGroup();
            DefineMeasureChannelGroup(mg_ch);

            // Each array holds the ids for channel 1 and channel 2 in that order, and the loop
            // reads element i - 1.
            int[] params_T = new int[CHANNEL_COUNT] { 186039, 186040 };
            int[] params_V = new int[CHANNEL_COUNT] { 186048, 186049 };
            int[] params_P = new int[CHANNEL_COUNT] { 186056, 186057 };
            int[] params_M = new int[CHANNEL_COUNT] { 186050, 186051 };

            int[] params_VI = new int[PULSE_INPUT_COUNT] { 186066, 186067, 186068, 186069 };

            // Channels 1 and 2 each get temperature, volume, pressure and mass parameters named
            // with the channel number. For example, channel 2 gets t2, V2, P2 and M2 with ids
            // 186040, 186049, 186057 and 186051.
            for (int i = 1; i <= CHANNEL_COUNT; i++)
            {
                MeasureChannel ch = new MeasureChannel(mg_ch, i, string.Format("Канал_{0}", i), mg_sys
                    , SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out
                    , SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out
                    , SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV
                    , SchemeChannelTypeEnum.Refill);
                DefineMeasureChannel(ch);

                DefineMeasureParam(new MeasureParam(ch, string.Format("t{0}", i), params_T[i - 1], CommonParamEnum.Temperature));
                DefineMeasureParam(new MeasureParam(ch, string.Format("V{0}", i), params_V[i - 1], CommonParamEnum.Volume));
                DefineMeasureParam(new MeasureParam(ch, string.Format("P{0}", i), params_P[i - 1], CommonParamEnum.Pressure));
                DefineMeasureParam(new MeasureParam(ch, string.Format("M{0}", i), params_M[i - 1], CommonParamEnum.Weight));
            }

            // Pulse inputs continue the channel numbering at 3 to 6 but are named from 1. For i =
            // 5 the channel is Имп_вход_3, its parameter is Vимп3 and its id is params_VI[5 - 2 -
            // 1] = 186068.
            for (int i = CHANNEL_COUNT + 1; i <= CHANNEL_COUNT + PULSE_INPUT_COUNT; i++)
            {
                MeasureChannel ch = new MeasureChannel(mg_ch, i, string.Format("Имп_вход_{0}", i - CHANNEL_COUNT), mg_sys
                    , SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV
                    , SchemeChannelTypeEnum.Refill);

                DefineMeasureChannel(ch);
                DefineMeasureParam(new MeasureParam(ch, string.Format("Vимп{0}", i - CHANNEL_COUNT), params_VI[i - CHANNEL_COUNT - 1], CommonParamEnum.Volume));
            }

            // Each table is keyed by time and bound to an archive type, with the last argument
            // giving its depth. The ParamId here is the value OnDefineTable switches on.
            DefineTable(new TableInfo(186070, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1488 /* РР */));
            DefineTable(new TableInfo(186071, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 184 /* СР */));
            DefineTable(new TableInfo(186072, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 60 /* МР */));
        }

        /// <summary>
        /// Maps the device version string to a version group. Only "341" is recognised, giving
        /// group 0; null, blank or any other string gives -1, which OnCheckEquipSettings reports as
        /// NoVersion.
        /// </summary>
        protected override int OnGetVersionGroup(string version)
        {
            if (version.IsNullOrWhiteSpace()) return -1;

            if (version == "341") return 0;
            return -1;
        }

        /// <summary>
        /// Each response is parsed and its first value stored under the setting key for its
        /// ParamId. Ids not listed in the switch are ignored, and a repeated id overwrites the
        /// earlier value.
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            foreach (var res in responses)
            {
                var respData = ResponseData.Parse(res);
                switch (res.ParamId)
                {
                    case 186000:
                        esProcessInfo.EquipSettingsInfo["Version"] = respData.Values[0];
                        break;
                    case 186001:
                        // The serial number goes to TempData rather than the setting values, so it
                        // is not among the keys OnCheckEquipSettings reads.
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = respData.Values[0];
                        break;
                    case 186004:
                        esProcessInfo.EquipSettingsInfo["ExtendedVersion"] = respData.Values[0];
                        break;
                    case 186008:
                        esProcessInfo.EquipSettingsInfo["UnitCode5"] = respData.Values[0];
                        break;
                    case 186026:
                        esProcessInfo.EquipSettingsInfo["UnitCode6"] = respData.Values[0];
                        break;
                    case 186027:
                        esProcessInfo.EquipSettingsInfo["UnitCode7"] = respData.Values[0];
                        break;
                }
            }
        }

        /// <summary>
        /// Starts from Ok and ORs in flags, so one result can carry both NoVersion and NoSettings.
        /// ORing NoSettings again for a second missing code changes nothing.
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            var crRes = EquipSettingsCheckResultEnum.Ok;

            if (OnGetVersionGroup(equipSettings.Version) == -1) crRes |= EquipSettingsCheckResultEnum.NoVersion;

            // Covers UnitCode5, UnitCode6 and UnitCode7; a missing value for any one of them sets
            // NoSettings.
            for (int i = 5; i <= 7; i++)
            {
                if (equipSettings["UnitCode" + i] == null)
                {
                    crRes |= EquipSettingsCheckResultEnum.NoSettings;
                }
            }

            return crRes;
        }

        /// <summary>
        /// All three archive tables share one layout, and a table id not listed adds no fields.
        /// Accumulated values go through DefineMakeDelta with an integrator maximum: energy uses
        /// ZeroValue_10_000, volume and mass use ZeroValue_100_000, and operating hours use
        /// ZeroValue_1_000_000.
        /// </summary>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            switch (args.Table.ParamId)
            {
                case 186070: //РР
                case 186071: //СР
                case 186072: //МР
                    {
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 6, null)));

                        // Each field links a measured parameter to a 4-byte value on the device at
                        // the position given to PulsarArchiveStructure. The energy fields carry
                        // the ThermalEnergy unit group instead of a fixed unit, so
                        // GetTableFieldSettings decides their unit from UnitCode6.
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qобщ"], "Qобщ", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 0, new PulsarArchiveStructure(7))), TableIntegratorMaxValue.ZeroValue_10_000);
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qотопл"], "Qотопл", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 0, new PulsarArchiveStructure(21))), TableIntegratorMaxValue.ZeroValue_10_000);
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qпотер"], "Qпотер", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 0, new PulsarArchiveStructure(28))), TableIntegratorMaxValue.ZeroValue_10_000);
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V1"], "V1", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 0, new PulsarArchiveStructure(8))), TableIntegratorMaxValue.ZeroValue_100_000);
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V2"], "V2", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 0, new PulsarArchiveStructure(27))), TableIntegratorMaxValue.ZeroValue_100_000);
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M1"], "M1", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 0, new PulsarArchiveStructure(24))), TableIntegratorMaxValue.ZeroValue_100_000);
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M2"], "M2", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 0, new PulsarArchiveStructure(25))), TableIntegratorMaxValue.ZeroValue_100_000);
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Mпотер"], "Mпотер", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 0, new PulsarArchiveStructure(26))), TableIntegratorMaxValue.ZeroValue_100_000);
                        // Operating time is read from the device as UInt32, unlike the Single
                        // values around it.
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tнорм"], "Tнорм", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 0, new PulsarArchiveStructure(20))), TableIntegratorMaxValue.ZeroValue_1_000_000);

                        // Temperatures, pressures and the signal level are plain fields, stored as
                        // read with no delta or integrator limit.
                        args.Fields.Add(new TableFieldInfo(MeasureParams["t1"], "t1", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 0, new PulsarArchiveStructure(3))));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["t2"], "t2", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 0, new PulsarArchiveStructure(4))));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["P1"], "P1", MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 0, new PulsarArchiveStructure(22))));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["P2"], "P2", MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 0, new PulsarArchiveStructure(23))));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["УрУЗсигн"], "УрУЗсигн", MeasureUnitTypeEnum.MilliVolt, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 0, new PulsarArchiveStructure(32))));

                        // НС goes through DefineEventPair rather than into Fields directly; its
                        // bit names come from OnGetEquipEvents.
                        args.DefineEventPair(new TableFieldInfo(MeasureParams["НС"], "НС", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(UInt32), 4, 0, new PulsarArchiveStructure(29))));
                    }
                    // These pulse-input fields sit after the inner block but still inside the same
                    // case, so all three tables get them. Each raw field has a device type and
                    // position but no measured parameter.
                    args.DefineMakeDelta(new TableFieldInfo("Имп_вход_1", TableFieldDataType.Double
                        , new RealDeviceDataType(typeof(Single), 4, 0, new PulsarArchiveStructure(10))), TableIntegratorMaxValue.ZeroValue_100_000);
                    // Each derived Vимп field has no device type (TableFieldDataType.None).
                    // OnMakePresentRowBegin fills it from the raw Имп_вход_ field that ends with
                    // the same digit.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vимп1"], "Vимп1", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.None, TableFieldDataType.Double), TableIntegratorMaxValue.ZeroValue_100_000);

                    args.DefineMakeDelta(new TableFieldInfo("Имп_вход_2", TableFieldDataType.Double
                        , new RealDeviceDataType(typeof(Single), 4, 0, new PulsarArchiveStructure(11))), TableIntegratorMaxValue.ZeroValue_100_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vимп2"], "Vимп2", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.None, TableFieldDataType.Double), TableIntegratorMaxValue.ZeroValue_100_000);

                    args.DefineMakeDelta(new TableFieldInfo("Имп_вход_3", TableFieldDataType.Double
                        , new RealDeviceDataType(typeof(Single), 4, 0, new PulsarArchiveStructure(12))), TableIntegratorMaxValue.ZeroValue_100_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vимп3"], "Vимп3", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.None, TableFieldDataType.Double), TableIntegratorMaxValue.ZeroValue_100_000);

                    args.DefineMakeDelta(new TableFieldInfo("Имп_вход_4", TableFieldDataType.Double
                        , new RealDeviceDataType(typeof(Single), 4, 0, new PulsarArchiveStructure(13))), TableIntegratorMaxValue.ZeroValue_100_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vимп4"], "Vимп4", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.None, TableFieldDataType.Double), TableIntegratorMaxValue.ZeroValue_100_000);

                    break;
            }
        }

        /// <summary>
        /// Only fields whose unit group is ThermalEnergy get settings, with the UnitCode6 code
        /// picking the unit; for example, "2" gives GigaCalorie. Other groups, a missing group, or
        /// a code outside "0" to "5" return null.
        /// </summary>
        public override TableFieldSettings GetTableFieldSettings(TableFieldInfo tableField, EquipSettingsInfo equipSettings)
        {
            if (tableField.Settings != null && tableField.Settings.MeasureUnitGroup != null)
            {
                switch (tableField.Settings.MeasureUnitGroup.Type)
                {
                    case MeasureUnitGroupTypeEnum.ThermalEnergy:
                        switch (equipSettings["UnitCode6"])
                        {
                            case "0": return new TableFieldSettings(MeasureUnitTypeEnum.KiloCalorie);
                            case "1": return new TableFieldSettings(MeasureUnitTypeEnum.MegaCalorie);
                            case "2": return new TableFieldSettings(MeasureUnitTypeEnum.GigaCalorie);
                            case "3": return new TableFieldSettings(MeasureUnitTypeEnum.KiloWattHour);
                            case "4": return new TableFieldSettings(MeasureUnitTypeEnum.MegaWattHour);
                            case "5": return new TableFieldSettings(MeasureUnitTypeEnum.GigaJoule);
                        }
                        break;
                }
            }
            return null;
        }

        internal override void OnMakePresentRowBegin(MakePresentRowEventArgs args)
        {
            if (args.Table != null)
            {
                // Selects fields with no device data type, no StoreNatural and a name not ending
                // in TotalFieldPostfix. In the layout from OnDefineTable, the Vимп fields are the
                // ones defined without a device type.
                var prams = args.Fields
                    .Where(f => f.Value.Field.DataTypeRealDevice == null && f.Value.Field.StoreNatural == null && !f.Value.Field.Name.EndsWith(TotalFieldPostfix))
                    .Select(f => f.Value);

                foreach (var p in prams)
                {
                    // Takes the trailing digits of the field name: "Vимп3" gives "3", which picks
                    // the field starting with Имп_вход_ and ending in 3. A name with no trailing
                    // digits gives an empty string, which every name ends with, so the first
                    // pulse-input field would be taken.
                    string chPostfix = Regex.Match(p.Field.Name, @"\d+$").Value;
                    // Only the Volume unit group is handled; fields in any other group keep their
                    // value.
                    switch (p.Settings.MeasureUnitGroup.Type)
                    {
                        case MeasureUnitGroupTypeEnum.Volume:
                            {
                                var ParHcsVchInput = args.Fields.Values
                                    .Where(c => c.Field.Name.StartsWith("Имп_вход_"))
                                    .FirstOrDefault(c => c.Field.Name.EndsWith(chPostfix));

                                // If no matching raw field exists or its value is null, the
                                // derived value is left as it was.
                                if ((ParHcsVchInput != null) && ParHcsVchInput.Value != null)
                                    p.Value = (double)ParHcsVchInput.Value;
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Only groups whose name starts with НС get events, and each call names one bit of the
        /// status word. Bit 0 is also mapped to the common low-battery event type. Bits not listed,
        /// such as 4, 11 to 15, 19 and 25, get no definition.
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
