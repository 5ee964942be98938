/*
 * Describes one heat-meter model to the shared equipment layer: its settings, measured parameters,
 * one system with three channels, two status-word event groups and two archive tables. The
 * constructor registers all of these through the base class's Define* calls. The overrides are the
 * hooks the base type exposes: OnDefineTable lays out each archive record, OnGetEquipEvents names
 * status bits, and the settings hooks store and validate values read from the device. The
 * overrides find parameters by string keys such as "Q" or "ErrorCode" through MeasureParams, so a
 * renamed parameter in the constructor must be renamed in every override as well.
 */
using System;

namespace ObvaTo.Data {
    /// <summary>
    /// Sealed, so everything specific to this model lives in the constructor and the overridden
    /// hooks below; ZeroValue_10_000_000 and the MeasureParams indexer used here come from
    /// EquipTypeInfo_VTE_Base.
    /// </summary>
    public sealed class EquipTypeInfo_VTE_1_P15XM_235 : EquipTypeInfo_VTE_Base {
        /// <summary>
        /// Registers everything in an order where each object exists before something refers to it:
        /// the system before its parameters, each channel before its parameters, and both
        /// status-word parameters before the event groups that look them up through MeasureParams.
        /// </summary>
        internal EquipTypeInfo_VTE_1_P15XM_235(EquipTypeInfoSettings settings)
            : base(settings) {
            // -- список параметров настроек
            // -- ПРИМЕЧАНИЕ: EquipSettingParam.ValueName отображается пользователю потому должен быть на той же локали что и приложение
            DefineSettings(new EquipSettingParam(172000, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора", EquipSettingParamValueTypeEnum.String));
            // DefineSettings returns the registered parameter, which is why the list entry can be
            // added in the same expression; "235" is the only version offered, and it is also the
            // only string OnGetVersionGroup accepts.
            DefineSettings(new EquipSettingParam(172001, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.List)).values.Add("235", "ВТЭ-1 П15хМ тип 235");
            // Id 172039 is used again below for the ContractDay measure parameter; replies with
            // this id are stored under "ReportingDay", and OnCheckEquipSettings requires that
            // value to parse as a day from 1 to 31.
            DefineSettings(new EquipSettingParam(172039, EquipSettingParamPurposeEnum.All, null, "ReportingDay", "Отчетный день", EquipSettingParamValueTypeEnum.String));
            // The keys are the strings "0" to "3"; a device reply for this id is parsed into the
            // integer Units1, while OnCheckEquipSettings only tests "UnitCode1" for null and never
            // checks it against these keys.
            EquipSettingParam ui = DefineSettings(new EquipSettingParam(172026, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Тип системы отопления",
                EquipSettingParamValueTypeEnum.List));
            ui.values.Add("0", "закрытая система расходомер на подаче");
            ui.values.Add("1", "закрытая система расходомер на обратке");
            ui.values.Add("2", "открытая обычная система");
            ui.values.Add("3", "открытая тупиковая");

            // -- список доступных схем подключения
            this.SchemeSystemType = SchemeSystemTypeEnum.SO | SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.STV;

            // - Прочее
            DefineMeasureParam(new MeasureParam("Time", 172019, CommonParamEnum.DateTime));
            // Shares its id with the ReportingDay setting above.
            DefineMeasureParam(new MeasureParam("ContractDay", 172039, CommonParamEnum.ContractDay));
            // This status word is device-level, with no system or channel; the event group
            // registered near the end of the constructor gives names to its bits.
            DefineMeasureParam(new MeasureParam("DeviceErrorCode", 172012, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            // Tnorm, TerrorPwr and the system parameters built without a numeric id are each bound
            // to archive fields in OnDefineTable.
            DefineMeasureParam(new MeasureParam("Tnorm", CommonParamGroupEnum.TimeWork));
            DefineMeasureParam(new MeasureParam("TerrorPwr", CommonParamEnum.TimeIdlePowerLack));

            // - Каналы - группа измерений
            MeasureChannelGroup measureChannelGroup = new MeasureChannelGroup();
            // All three channels below join this single group.
            DefineMeasureChannelGroup(measureChannelGroup);

            // - Система - по умолчанию группа измерений
            MeasureSystem measureSystem = new MeasureSystem(1, "ТС");
            // System 1 is the only system; every system-level parameter and all three channels
            // refer back to it.
            DefineMeasureSystem(measureSystem);
            DefineMeasureParam(new MeasureParam(measureSystem, "Terror", CommonParamGroupEnum.TimeIdle));
            DefineMeasureParam(new MeasureParam(measureSystem, "TerrorMinExp", CommonParamGroupEnum.TimeGLessGmin));
            DefineMeasureParam(new MeasureParam(measureSystem, "TerrorMaxExp", CommonParamGroupEnum.TimeGMoreGmax));
            DefineMeasureParam(new MeasureParam(measureSystem, "TerrorDeltaT", CommonParamGroupEnum.TimeDeltaTMoreDifferenceTemperatures));
            DefineMeasureParam(new MeasureParam(measureSystem, "TerrorRev", CommonParamGroupEnum.TimeReverseMoreDirect));
            DefineMeasureParam(new MeasureParam(measureSystem, "Q", 172002, CommonParamGroupEnum.ThermalEnergyConsumed));
            DefineMeasureParam(new MeasureParam(measureSystem, "QMinExp", CommonParamGroupEnum.ThermalEnergyAtGLessGmin));
            DefineMeasureParam(new MeasureParam(measureSystem, "QMaxExp", CommonParamGroupEnum.ThermalEnergyAtGMoreGmax));
            DefineMeasureParam(new MeasureParam(measureSystem, "QDeltaT", CommonParamGroupEnum.ThermalEnergyAtDeltaTMoreDifferenceTemperatures));
            // Unlike DeviceErrorCode, this status word belongs to the system; both use the Binary
            // format and take their bit names from OnGetEquipEvents.
            DefineMeasureParam(new MeasureParam(measureSystem, "ErrorCode", 172011, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            // - Каналы
            MeasureChannel ixMeasureChannel1 = new MeasureChannel(measureChannelGroup, 1, "Канал 1", measureSystem, SchemeChannelTypeEnum.SO_in,
                SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.Refill, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV);
            // Each of the three channels lists the same six scheme channel types, so the
            // constructor places no limit on which role a channel is given.
            DefineMeasureChannel(ixMeasureChannel1);
            DefineMeasureParam(new MeasureParam(ixMeasureChannel1, "Gv1", 172013, CommonParamEnum.ExpenseVolume));
            DefineMeasureParam(new MeasureParam(ixMeasureChannel1, "V1", 172008, CommonParamEnum.Volume));
            DefineMeasureParam(new MeasureParam(ixMeasureChannel1, "M1", 172016, CommonParamEnum.Weight));
            DefineMeasureParam(new MeasureParam(ixMeasureChannel1, "tпод", 172003, CommonParamEnum.Temperature));
            DefineMeasureParam(new MeasureParam(ixMeasureChannel1, "Pпод", 172006, CommonParamEnum.Pressure));

            MeasureChannel ixMeasureChannel2 = new MeasureChannel(measureChannelGroup, 2, "Канал 2", measureSystem, SchemeChannelTypeEnum.SO_in,
                SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.Refill, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV);
            DefineMeasureChannel(ixMeasureChannel2);
            DefineMeasureParam(new MeasureParam(ixMeasureChannel2, "Gv2", 172014, CommonParamEnum.ExpenseVolume));
            DefineMeasureParam(new MeasureParam(ixMeasureChannel2, "V2", 172009, CommonParamEnum.Volume));
            DefineMeasureParam(new MeasureParam(ixMeasureChannel2, "M2", 172017, CommonParamEnum.Weight));
            DefineMeasureParam(new MeasureParam(ixMeasureChannel2, "tобр", 172004, CommonParamEnum.Temperature));
            DefineMeasureParam(new MeasureParam(ixMeasureChannel2, "Pобр", 172007, CommonParamEnum.Pressure));

            // Channel 3 gets flow, volume, mass and temperature but no pressure parameter, and
            // OnDefineTable accordingly has no pressure field for it.
            MeasureChannel ixMeasureChannel3 = new MeasureChannel(measureChannelGroup, 3, "Канал 3", measureSystem, SchemeChannelTypeEnum.SO_in,
                SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.Refill, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV);
            DefineMeasureChannel(ixMeasureChannel3);
            DefineMeasureParam(new MeasureParam(ixMeasureChannel3, "Gv3", 172015, CommonParamEnum.ExpenseVolume));
            DefineMeasureParam(new MeasureParam(ixMeasureChannel3, "V3", 172010, CommonParamEnum.Volume));
            DefineMeasureParam(new MeasureParam(ixMeasureChannel3, "M3", 172018, CommonParamEnum.Weight));
            DefineMeasureParam(new MeasureParam(ixMeasureChannel3, "tдоп", 172005, CommonParamEnum.Temperature));

            // These lookups need ErrorCode and DeviceErrorCode to be defined earlier, so the lines
            // must stay after them; the group names must also equal the strings OnGetEquipEvents
            // compares against.
            DefineEquipEventGroup(MeasureParams["ErrorCode"], new EquipEventGroup("ErrorCode", BitNumberStyleEnum.BitNumber));
            DefineEquipEventGroup(MeasureParams["DeviceErrorCode"], new EquipEventGroup("DeviceErrorCode", BitNumberStyleEnum.BitNumber));

            // - определения таблиц
            DefineTable(new TableInfo(172021, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 24 * 45, 0), null, null);
            // The ids 172021 and 172022 form exactly the range OnDefineTable accepts; the hourly
            // table above passes 24 * 45 = 1080 where this daily one passes 366.
            DefineTable(new TableInfo(172022, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 366, 0), null, null);
        }

        /// <summary>
        /// Goes through every response, parses it once and switches on its ParamId; each case uses
        /// only the first parsed value, and responses with any other id fall through the switch and
        /// are ignored.
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, System.Collections.Generic.List<ObvaTo.Data.Transport.RequestDef> responses) {
            foreach (ObvaTo.Data.Transport.RequestDef resp in responses) {
                ResponseData rd = ResponseData.Parse(resp);
                switch (resp.ParamId) {
                case 172000: // заводской номер
                    // The serial number goes into TempData, while the other cases write through
                    // the settings indexer or the Units1 property.
                    esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = rd.Values[0];
                    break;
                case 172001: // версия
                    esProcessInfo.EquipSettingsInfo["Version"] = rd.Values[0];
                    break;
                case 172039: // день суточный
                    esProcessInfo.EquipSettingsInfo["ReportingDay"] = rd.Values[0];
                    break;
                case 172026: // Тип системы отопления
                    // int.Parse throws on a reply that is not an integer, for example "2a", and
                    // the exception ends the loop before any remaining responses are handled.
                    esProcessInfo.EquipSettingsInfo.Units1 = int.Parse(rd.Values[0]);
                    break;
                }
            }
        }

        /// <summary>
        /// Maps a version string to a group number: -1 means unknown, and 0 is the only group this
        /// model has.
        /// </summary>
        protected override int OnGetVersionGroup(string version) {
            // Null, empty and whitespace-only strings return -1 before the comparison is reached.
            if (StringHelper.IsNullOrWhiteSpace(version)) return (-1);

            // The == comparison is exact and ordinal, so "235 " with a trailing space or "0235"
            // also returns -1.
            if (version == "235") {
                return (0);
            }
            else {
                return (-1);
            }
        }

        /// <summary>
        /// Builds the field list for one table. Only ids 172021 to 172022, the two tables the
        /// constructor defines, receive fields, and both receive the same layout, so hourly and
        /// daily records share one structure. Any other id leaves args.Fields unchanged.
        /// </summary>
        internal override void OnDefineTable(DefineTableEventArgs args) {
            // Passed to DefineMakeDelta for the two UInt16 counters, while the float counters pass
            // the base class's ZeroValue_10_000_000.
            int maxCounterValue = 65534;

            int tableId = args.Table.ParamId;
            // --- 1-ая группа
            if (172021 <= args.Table.ParamId && args.Table.ParamId <= 172022) {
                // - время
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)),
                    new RealDeviceDataType(typeof(UInt32), 6, 215)));
                // - параметры теплосчетчика
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tnorm"], "Tnorm_итог", MeasureUnitTypeEnum.Hour, TableFieldDataType.UInt16, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(UInt16), 2, 5)), maxCounterValue);
                // Tnorm and Terror are each bound twice: here as a delta field named "..._итог" in
                // hours, and further down as a total field in minutes, both read as UInt16.
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Terror"], "Terror_итог", MeasureUnitTypeEnum.Hour, TableFieldDataType.UInt16, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(UInt16), 2, 7)), maxCounterValue);
                // Energy, the three volumes and the three masses follow the same pattern: a float
                // delta field here and a float total field of the same parameter in the
                // DefineMakeTotal block.
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Q"], "Q_итог", MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Float, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, 11)), ZeroValue_10_000_000);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V1"], "V1_итог", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Float, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, 19)), ZeroValue_10_000_000);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V2"], "V2_итог", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Float, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, 23)), ZeroValue_10_000_000);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V3"], "V3_итог", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Float, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, 27)), ZeroValue_10_000_000);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M1"], "M1_итог", MeasureUnitTypeEnum.Ton, TableFieldDataType.Float, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, 43)), ZeroValue_10_000_000);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M2"], "M2_итог", MeasureUnitTypeEnum.Ton, TableFieldDataType.Float, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, 47)), ZeroValue_10_000_000);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M3"], "M3_итог", MeasureUnitTypeEnum.Ton, TableFieldDataType.Float, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, 51)), ZeroValue_10_000_000);

                // From here on the fields use DefineMakeTotal, and their names drop the "_итог"
                // suffix, which keeps the two fields bound to one parameter distinct.
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tnorm"], "Tnorm", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt16, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(UInt16), 2, 67)));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Q"], "Q", MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Float, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, 69)));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V1"], "V1", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Float, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, 77)));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V2"], "V2", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Float, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, 81)));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V3"], "V3", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Float, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, 85)));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M1"], "M1", MeasureUnitTypeEnum.Ton, TableFieldDataType.Float, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, 101)));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M2"], "M2", MeasureUnitTypeEnum.Ton, TableFieldDataType.Float, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, 105)));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M3"], "M3", MeasureUnitTypeEnum.Ton, TableFieldDataType.Float, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, 109)));
                // Temperatures and pressures are added straight to args.Fields, without the delta
                // or total handling used for the counters.
                args.Fields.Add(new TableFieldInfo(MeasureParams["tпод"], "tпод", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Float, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, 125)));
                args.Fields.Add(new TableFieldInfo(MeasureParams["tобр"], "tобр", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Float, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, 129)));
                args.Fields.Add(new TableFieldInfo(MeasureParams["tдоп"], "tдоп", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Float, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, 141)));
                args.Fields.Add(new TableFieldInfo(MeasureParams["Pпод"], "Pпод", MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Float, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, 149)));
                args.Fields.Add(new TableFieldInfo(MeasureParams["Pобр"], "Pобр", MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Float, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, 153)));
                // The idle-time and error-time counters, together with the energy counted during
                // min-flow, max-flow and delta-T errors, are bound only as totals; none of them
                // has a delta field.
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Terror"], "Terror", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt16, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(UInt16), 2, 165)));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["TerrorMinExp"], "TerrorMinExp", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt16, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(UInt16), 2, 169)));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["QMinExp"], "QMinExp", MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Float, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, 173)));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["TerrorMaxExp"], "TerrorMaxExp", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt16, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(UInt16), 2, 181)));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["QMaxExp"], "QMaxExp", MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Float, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, 185)));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["TerrorDeltaT"], "TerrorDeltaT", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt16, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(UInt16), 2, 193)));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["QDeltaT"], "QDeltaT", MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Float, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(float), 4, 197)));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["TerrorPwr"], "TerrorPwr", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt16, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(UInt16), 2, 205)));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["TerrorRev"], "TerrorRev", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt16, TableFieldDataType.Double,
                    new RealDeviceDataType(typeof(UInt16), 2, 207)));
                // Each status byte is bound with DefineEventPair to the same MeasureParams entry
                // that owns an EquipEventGroup in the constructor.
                args.DefineEventPair(new TableFieldInfo(MeasureParams["ErrorCode"], "ErrorCode", TableFieldDataType.Byte, new RealDeviceDataType(typeof(byte), 1, 211)));
                args.DefineEventPair(new TableFieldInfo(MeasureParams["DeviceErrorCode"], "DeviceErrorCode", TableFieldDataType.Byte, new RealDeviceDataType(typeof(byte), 1, 213)));
            }
        }

        /// <summary>
        /// Runs every check and ORs its flag into one result instead of stopping at the first
        /// failure; for example, an unknown version together with a null UnitCode1 yields NoVersion
        /// | NoSettings.
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason) {
            // Returned unchanged only when no check below adds a flag.
            EquipSettingsCheckResultEnum res = EquipSettingsCheckResultEnum.Ok;
            // - версия
            if (this.OnGetVersionGroup(equipSettings.Version) == (-1))
                res = res | EquipSettingsCheckResultEnum.NoVersion;
            // - отчетный день
            string val = equipSettings["ReportingDay"];
            int day;
            // A default value, a non-integer or a day outside 1 to 31 all add NoSettings: "15"
            // passes, "0" and "32" fail, and "abc" fails at TryParse; short-circuiting means day
            // is compared only after TryParse succeeds.
            if (VspCommonHelper.IsNullOrDefaultValue(val) || !int.TryParse(val, out day) || day < 1 || day > 31)
                res = res | EquipSettingsCheckResultEnum.NoSettings;
            // - настройки системы отопления
            if (equipSettings["UnitCode1"] == null)
                res = res | EquipSettingsCheckResultEnum.NoSettings;
            // Several NoSettings checks can fire, but OR-ing the same flag twice leaves it set
            // just once.
            return res;
        }

        /// <summary>
        /// Names the bits of each status-word group by matching the group name to the strings given
        /// to EquipEventGroup in the constructor; a group with any other name gets no events.
        /// </summary>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args) {
            // 0-ое слово
            if (args.EquipEventGroup.Name == "ErrorCode") {
                // ErrorCode names all eight bits, 0 to 7, of the one-byte field that OnDefineTable
                // binds to it.
                args.DefineEquipEvent(0, "Отсутствие расхода по счетчику воды");
                args.DefineEquipEvent(1, "Температура первого или второго термопреобразователя меньше 0 или больше 150 С");
                args.DefineEquipEvent(2, "Температура первого термометра ниже, чем температура второго");
                args.DefineEquipEvent(3, "Некорректное значение тепловой энергии в открытой системе");
                args.DefineEquipEvent(4, "Расход теплоносителя выходит за предел минимального значения");
                args.DefineEquipEvent(5, "Расход теплоносителя выходит за предел максимального значения");
                args.DefineEquipEvent(6, "Разница температур ниже нормированного значения");
                args.DefineEquipEvent(7, "Обратное движение теплоносителя в обратном трубопроводе");
            }
            // 1-ое слово
            if (args.EquipEventGroup.Name == "DeviceErrorCode") {
                // DeviceErrorCode names only bits 0 to 4, so the higher bits of its byte field get
                // no event text here.
                args.DefineEquipEvent(0, "Ошибка АЦП");
                args.DefineEquipEvent(1, "Ошибка записи архива");
                args.DefineEquipEvent(2, "Напряжене батареи питания меньше минимально допустимого значения");
                args.DefineEquipEvent(3, "Счетчик часов наработки превысил 4,5 года (необходимо заменить батарейку)");
                args.DefineEquipEvent(4, "Отсутствие напряжения питания внешнего расходомера");
            }
        }
    }
}
