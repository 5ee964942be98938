/*
 * Describes one device type to the framework: the settings it reads, its measured parameters, one
 * measuring system with three channels, two status-word event groups and three time-keyed archive
 * tables. The constructor registers everything by name and by numeric id. The overrides use those
 * registrations later: OnProcessEquipSettingResponses copies read values into the settings object,
 * and OnCheckEquipSettings validates them. OnDefineTable lays out the archive record fields, and
 * OnGetEquipEvents names the status bits. OnDefineTable and the event-group calls look parameters
 * up by name in MeasureParams, so those names must be defined first and spelled the same way.
 */
using System;
using System.Collections.Generic;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    /// <summary>
    /// Класс, определяющий работу с прибором ВТЭ-1 П15хМ тип 237
    /// </summary>
    public sealed class EquipTypeInfo_VTE_1_P15XM_237 : EquipTypeInfo_VTE_Base
    {
        /// <summary>
        /// Registration order matters here. Settings and measure params are defined before the
        /// event groups and tables that refer to them by name, and channels are defined before the
        /// params attached to them.
        /// </summary>
        internal EquipTypeInfo_VTE_1_P15XM_237(EquipTypeInfoSettings settings)
            : base(settings)
        {
            DefineSettings(new EquipSettingParam(170000, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора", EquipSettingParamValueTypeEnum.String));
            // The Version list holds one choice, "237", which is also the only string
            // OnGetVersionGroup accepts; a new version must be added in both places.
            DefineSettings(new EquipSettingParam(170001, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.List)).values.Add("237", "ВТЭ-1 П15хМ тип 237");
            DefineSettings(new EquipSettingParam(170040, EquipSettingParamPurposeEnum.All, null, "ReportingDay", "Отчетный день", EquipSettingParamValueTypeEnum.String));

            // The list keys "0" to "3" are the texts the device returns for id 170027.
            // OnProcessEquipSettingResponses parses that text with int.Parse into Units1.
            var equipSettingUnits1 = DefineSettings(new EquipSettingParam(170027, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Тип системы отопления", EquipSettingParamValueTypeEnum.List));
            equipSettingUnits1.values.Add("0", "закрытая система расходомер на подаче");
            equipSettingUnits1.values.Add("1", "закрытая система расходомер на обратке");
            equipSettingUnits1.values.Add("2", "открытая обычная система");
            equipSettingUnits1.values.Add("3", "открытая тупиковая");

            // The flags are OR-combined into one value, so the type reports several scheme system
            // kinds at once.
            SchemeSystemType = SchemeSystemTypeEnum.SO |
                    SchemeSystemTypeEnum.GVS |
                    SchemeSystemTypeEnum.HVS |
                    SchemeSystemTypeEnum.Refill |
                    SchemeSystemTypeEnum.STV;

            DefineMeasureParam(new MeasureParam("Time", 170019, CommonParamEnum.DateTime));
            // ContractDay reuses id 170040, the same id as the ReportingDay setting defined above.
            DefineMeasureParam(new MeasureParam("ContractDay", 170040, CommonParamEnum.ContractDay));

            // This status word is attached to no system, unlike ErrorCode below, which belongs to
            // systemBase. Both are binary-format status words and get their bit names in
            // OnGetEquipEvents.
            DefineMeasureParam(new MeasureParam("DeviceErrorCode", 170012, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));

            // Tnorm and TerrorPwr have no parameter id. They are registered so that OnDefineTable
            // can bind archive fields to them through MeasureParams["Tnorm"] and
            // MeasureParams["TerrorPwr"].
            DefineMeasureParam(new MeasureParam("Tnorm", CommonParamGroupEnum.TimeWork));
            DefineMeasureParam(new MeasureParam("TerrorPwr", CommonParamEnum.TimeIdlePowerLack));

            MeasureChannelGroup group = new MeasureChannelGroup();
            DefineMeasureChannelGroup(group);

            // Only one system, number 1, exists. All three channels and all system-level params
            // below attach to it.
            MeasureSystem systemBase = new MeasureSystem(1, "ТС");
            DefineMeasureSystem(systemBase);

            // These five time counters and the three Q variants after Q have no id either. They
            // are reached only through their names in OnDefineTable.
            DefineMeasureParam(new MeasureParam(systemBase, "Terror", CommonParamGroupEnum.TimeIdle));
            DefineMeasureParam(new MeasureParam(systemBase, "TerrorMinExp", CommonParamGroupEnum.TimeGLessGmin));
            DefineMeasureParam(new MeasureParam(systemBase, "TerrorMaxExp", CommonParamGroupEnum.TimeGMoreGmax));
            DefineMeasureParam(new MeasureParam(systemBase, "TerrorDeltaT", CommonParamGroupEnum.TimeDeltaTMoreDifferenceTemperatures));
            DefineMeasureParam(new MeasureParam(systemBase, "TerrorRev", CommonParamGroupEnum.TimeReverseMoreDirect));

            DefineMeasureParam(new MeasureParam(systemBase, "Q", 170002, CommonParamGroupEnum.ThermalEnergyConsumed));
            DefineMeasureParam(new MeasureParam(systemBase, "QMinExp", CommonParamGroupEnum.ThermalEnergyAtGLessGmin));
            DefineMeasureParam(new MeasureParam(systemBase, "QMaxExp", CommonParamGroupEnum.ThermalEnergyAtGMoreGmax));
            DefineMeasureParam(new MeasureParam(systemBase, "QDeltaT", CommonParamGroupEnum.ThermalEnergyAtDeltaTMoreDifferenceTemperatures));

            DefineMeasureParam(new MeasureParam(systemBase, "ErrorCode", 170011, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));

            // One array is shared by all three channels, so each channel offers the same six
            // scheme channel types.
            SchemeChannelTypeEnum[] scNodeTypes =
                {
                    SchemeChannelTypeEnum.SO_in,
                    SchemeChannelTypeEnum.SO_out,
                    SchemeChannelTypeEnum.GVS_in,
                    SchemeChannelTypeEnum.Refill,
                    SchemeChannelTypeEnum.HVS,
                    SchemeChannelTypeEnum.STV
                };
            // Channel 1 carries flow, volume, mass, temperature and pressure. Its params are
            // suffixed 1 or named "под", and OnDefineTable binds fields to those exact names.
            MeasureChannel channelBase = new MeasureChannel(group, 1, "Канал 1", systemBase, scNodeTypes);
            DefineMeasureChannel(channelBase);
            DefineMeasureParam(new MeasureParam(channelBase, "Gv1", 170013, CommonParamEnum.ExpenseVolume));
            DefineMeasureParam(new MeasureParam(channelBase, "V1", 170008, CommonParamEnum.Volume));
            DefineMeasureParam(new MeasureParam(channelBase, "M1", 170016, CommonParamEnum.Weight));
            DefineMeasureParam(new MeasureParam(channelBase, "tпод", 170003, CommonParamEnum.Temperature));
            DefineMeasureParam(new MeasureParam(channelBase, "Pпод", 170006, CommonParamEnum.Pressure));

            channelBase = new MeasureChannel(group, 2, "Канал 2", systemBase, scNodeTypes);
            DefineMeasureChannel(channelBase);
            DefineMeasureParam(new MeasureParam(channelBase, "Gv2", 170014, CommonParamEnum.ExpenseVolume));
            DefineMeasureParam(new MeasureParam(channelBase, "V2", 170009, CommonParamEnum.Volume));
            DefineMeasureParam(new MeasureParam(channelBase, "M2", 170017, CommonParamEnum.Weight));
            DefineMeasureParam(new MeasureParam(channelBase, "tобр", 170004, CommonParamEnum.Temperature));
            DefineMeasureParam(new MeasureParam(channelBase, "Pобр", 170007, CommonParamEnum.Pressure));

            // Channel 3 defines no pressure param, which is why OnDefineTable maps only two
            // pressure fields.
            channelBase = new MeasureChannel(group, 3, "Канал 3", systemBase, scNodeTypes);
            DefineMeasureChannel(channelBase);
            DefineMeasureParam(new MeasureParam(channelBase, "Gv3", 170015, CommonParamEnum.ExpenseVolume));
            DefineMeasureParam(new MeasureParam(channelBase, "V3", 170010, CommonParamEnum.Volume));
            DefineMeasureParam(new MeasureParam(channelBase, "M3", 170018, CommonParamEnum.Weight));
            DefineMeasureParam(new MeasureParam(channelBase, "tдоп", 170005, CommonParamEnum.Temperature));

            // The group names given here must match the strings tested in OnGetEquipEvents; a
            // mismatch leaves the group with no events. The MeasureParams lookups need ErrorCode
            // and DeviceErrorCode to be defined already.
            DefineEquipEventGroup(MeasureParams["ErrorCode"], new EquipEventGroup("ErrorCode", BitNumberStyleEnum.BitNumber));
            DefineEquipEventGroup(MeasureParams["DeviceErrorCode"], new EquipEventGroup("DeviceErrorCode", BitNumberStyleEnum.BitNumber));

            // All three tables are keyed by time and passed to OnDefineTable by id. Because
            // 170021, 170022 and 170023 share one case there, hour, day and month records get an
            // identical field layout.
            DefineTable(new TableInfo(170021, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1440, 0), null, null);
            DefineTable(new TableInfo(170022, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 366, 0), null, null);
            DefineTable(new TableInfo(170023, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 36, 0), null, null);
        }

        /// <summary>
        /// Each response is parsed, and its first value is stored according to the param id. Ids
        /// other than the four listed are skipped without error. A non-numeric reply for 170027
        /// makes int.Parse throw a FormatException, which aborts the remaining responses.
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            foreach (var item in responses)
            {
                ResponseData resp = ResponseData.Parse(item);
                switch (item.ParamId)
                {
                    case 170000:
                        // The serial number goes into TempData, whereas the other three settings
                        // go through the settings indexer.
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = resp.Values[0];
                        break;
                    case 170001:
                        esProcessInfo.EquipSettingsInfo["Version"] = resp.Values[0];
                        break;
                    case 170040:
                        esProcessInfo.EquipSettingsInfo["ReportingDay"] = resp.Values[0];
                        break;
                    case 170027:
                        // Units1 is set from the parsed reply. OnCheckEquipSettings, however,
                        // tests the "UnitCode1" indexer entry, not this property.
                        esProcessInfo.EquipSettingsInfo.Units1 = int.Parse(resp.Values[0]);
                        break;
                }
            }
        }

        /// <summary>
        /// Maps a version string to a group index. "237" gives 0. Null, whitespace and any other
        /// string give -1, which OnCheckEquipSettings treats as NoVersion.
        /// </summary>
        protected override int OnGetVersionGroup(string version)
        {
            if (StringHelper.IsNullOrWhiteSpace(version))
                return -1;

            switch (version)
            {
                case "237":
                    return 0;

                default:
                    return -1;
            }
        }

        /// <summary>
        /// Field order and the RealDeviceDataType arguments define how one archive record is read.
        /// For the numeric fields, the second argument equals the type's byte width: 2 for UInt16,
        /// 4 for Single and 1 for byte. The third argument rises from field to field, for example
        /// V1 19, V2 23, V3 27, each step of 4 matching the Single width.
        /// </summary>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            // This limit goes only to the two UInt16 delta fields; 65534 is one below
            // UInt16.MaxValue. The Single delta fields use the inherited ZeroValue_10_000_000
            // instead.
            const int deltaMaxValue = 65534;

            // Table ids other than the three defined in the constructor get no fields.
            switch (args.Table.ParamId)
            {
                case 170021:
                case 170022:
                case 170023:

                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(uint), 6, 215)));


                    // Tnorm, Terror, Q, V1–V3 and M1–M3 are each bound twice. They get one
                    // DefineMakeDelta field here, named with the "_итог" suffix, and one
                    // DefineMakeTotal field further down. Tnorm, for example, appears in hours at
                    // position 5 and in minutes at position 67.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tnorm"], "Tnorm_итог", MeasureUnitTypeEnum.Hour, TableFieldDataType.UInt16, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 5)), deltaMaxValue);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Terror"], "Terror_итог", MeasureUnitTypeEnum.Hour, TableFieldDataType.UInt16, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 7)), deltaMaxValue);

                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Q"], "Q_итог", MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 11)), ZeroValue_10_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V1"], "V1_итог", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 19)), ZeroValue_10_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V2"], "V2_итог", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 23)), ZeroValue_10_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V3"], "V3_итог", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 27)), ZeroValue_10_000_000);

                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M1"], "M1_итог", MeasureUnitTypeEnum.Ton, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 43)), ZeroValue_10_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M2"], "M2_итог", MeasureUnitTypeEnum.Ton, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 47)), ZeroValue_10_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M3"], "M3_итог", MeasureUnitTypeEnum.Ton, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 51)), ZeroValue_10_000_000);

                    // Totals start here. Only Tnorm and Terror have both a delta and a total
                    // field; the other time counters below get a total field only.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tnorm"], "Tnorm", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt16, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 67)));

                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Q"], "Q", MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 69)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V1"], "V1", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 77)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V2"], "V2", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 81)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V3"], "V3", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 85)));

                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M1"], "M1", MeasureUnitTypeEnum.Ton, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 101)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M2"], "M2", MeasureUnitTypeEnum.Ton, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 105)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M3"], "M3", MeasureUnitTypeEnum.Ton, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 109)));

                    // Temperatures and pressures are added directly to Fields, with no delta or
                    // total processing. Each is a 4-byte Single converted to Double.
                    args.Fields.Add(new TableFieldInfo(MeasureParams["tпод"], "tпод", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 125)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["tобр"], "tобр", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 129)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["tдоп"], "tдоп", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 141)));

                    args.Fields.Add(new TableFieldInfo(MeasureParams["Pпод"], "Pпод", MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 149)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Pобр"], "Pобр", MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 153)));

                    // The six error-time counters are UInt16 minutes. QMinExp, QMaxExp and QDeltaT
                    // are interleaved with them as Single values, following the rising third
                    // argument.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Terror"], "Terror", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt16, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 165)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["TerrorMinExp"], "TerrorMinExp", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt16, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 169)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["QMinExp"], "QMinExp", MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 173)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["TerrorMaxExp"], "TerrorMaxExp", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt16, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 181)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["QMaxExp"], "QMaxExp", MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 185)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["TerrorDeltaT"], "TerrorDeltaT", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt16, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 193)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["QDeltaT"], "QDeltaT", MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(Single), 4, 197)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["TerrorPwr"], "TerrorPwr", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt16, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 205)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["TerrorRev"], "TerrorRev", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt16, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 207)));

                    // The two status bytes are bound as event pairs. Their bit names come from
                    // OnGetEquipEvents, through the groups registered in the constructor.
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["ErrorCode"], "ErrorCode", TableFieldDataType.Byte, new RealDeviceDataType(typeof(byte), 1, 211)));
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["DeviceErrorCode"], "DeviceErrorCode", TableFieldDataType.Byte, new RealDeviceDataType(typeof(byte), 1, 213)));
                    break;
            }
        }

        /// <summary>
        /// Starts from Ok and ORs in a flag for each failed check, so several problems can be
        /// reported together. For example, version "238" with reporting day "0" yields NoVersion |
        /// NoSettings.
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;

            if (OnGetVersionGroup(equipSettings.Version) == -1)
                result |= EquipSettingsCheckResultEnum.NoVersion;

            var rd = equipSettings["ReportingDay"];
            // The || chain stops at the first failing test, so TryParse runs only on a value that
            // is not null or default. Accepted days are 1 to 31: "31" passes, while "32" and "abc"
            // both add NoSettings.
            if (VspCommonHelper.IsNullOrDefaultValue(rd) || !int.TryParse(rd, out int _val) || _val < 1 || _val > 31)
                result |= EquipSettingsCheckResultEnum.NoSettings;

            // This check only tests that an entry exists; any value for UnitCode1 passes.
            if (equipSettings["UnitCode1"] == null)
                result |= EquipSettingsCheckResultEnum.NoSettings;

            return result;
        }

        /// <summary>
        /// Event bit numbers follow BitNumberStyleEnum.BitNumber, as set on both groups in the
        /// constructor. ErrorCode names bits 0–7, all eight bits of its 1-byte field.
        /// DeviceErrorCode names bits 0–4, and its higher bits get no name here.
        /// </summary>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            if (args.EquipEventGroup.Name == "ErrorCode")
            {
                args.DefineEquipEvent(0, "Отсутствие расхода по счетчику воды");
                args.DefineEquipEvent(1, "Температура первого или второго термопреобразователя меньше 0 или больше 150 С");
                args.DefineEquipEvent(2, "Температура первого термометра ниже, чем температура второго");
                args.DefineEquipEvent(3, "Некорректное значение тепловой энергии в открытой системе");
                args.DefineEquipEvent(4, "Расход теплоносителя выходит за предел минимального значения");
                args.DefineEquipEvent(5, "Расход теплоносителя выходит за предел максимального значения");
                args.DefineEquipEvent(6, "Разница температур ниже нормированного значения");
                args.DefineEquipEvent(7, "Обратное движение теплоносителя в обратном трубопроводе");
            }
            else if (args.EquipEventGroup.Name == "DeviceErrorCode")
            {
                args.DefineEquipEvent(0, "Ошибка АЦП");
                args.DefineEquipEvent(1, "Ошибка записи архива");
                args.DefineEquipEvent(2, "Напряжене батареи питания меньше минимально допустимого значения");
                args.DefineEquipEvent(3, "Счетчик часов наработки превысил 4,5 года (необходимо заменить батарейку)");
                args.DefineEquipEvent(4, "Отсутствие напряжения питания внешнего расходомера");
            }
        }
    }
}
