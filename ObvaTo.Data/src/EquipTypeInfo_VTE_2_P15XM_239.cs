/*
 * Describes one heat-computer model to the ObvaTo.Data framework. The constructor registers device
 * settings, one measuring system with three channels, two status-word event groups and three
 * time-keyed archive tables, all through base-class Define* calls. The later overrides refer back
 * to these registrations by parameter id or by name. OnProcessEquipSettingResponses copies
 * read-back responses into the settings object by id, and OnCheckEquipSettings validates that
 * object using OnGetVersionGroup. OnDefineTable builds archive fields from MeasureParams looked up
 * by name, and OnGetEquipEvents names the bits of the two event groups. Renaming a parameter in
 * the constructor therefore needs the same change in every string key below.
 */
using System;
using System.Collections.Generic;

namespace ObvaTo.Data {

    /// <summary>
    /// Информация о типе прибора "ВТЭ-2 П15хМ тип 239"
    /// </summary>
    public sealed class EquipTypeInfo_VTE_2_P15XM_239 : EquipTypeInfo_VTE_Base {

        /// <summary>
        /// Order of registration matters. MeasureParams["ErrorCode"] and ["DeviceErrorCode"] are
        /// indexed near the end of this constructor, and OnDefineTable indexes params by name, so
        /// every name used there has to be registered here first. The system and channels are
        /// created before the params that reference them.
        /// </summary>
        internal EquipTypeInfo_VTE_2_P15XM_239(EquipTypeInfoSettings settings)
            : base(settings) {
            // Параметры прибора
            DefineSettings(new EquipSettingParam(169000, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора", EquipSettingParamValueTypeEnum.String));
            // The version list offers a single entry, "239", which is also the only string
            // OnGetVersionGroup accepts. Adding a version here therefore also needs a new branch
            // there.
            DefineSettings(new EquipSettingParam(169001, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.List)).values.Add("239", "ВТЭ-2 П15хМ тип 239");
            // Id 169044 is reused below as the ContractDay measure parameter. OnCheckEquipSettings
            // requires this setting to parse as an integer from 1 to 31.
            DefineSettings(new EquipSettingParam(169044, EquipSettingParamPurposeEnum.All, null, "ReportingDay", "Отчетный день", EquipSettingParamValueTypeEnum.String));
            EquipSettingParam setting;
            // The list keys "0" to "5" are strings. The device's reply for id 169031 is turned
            // into a number by int.Parse in OnProcessEquipSettingResponses and stored in Units1.
            setting = DefineSettings(new EquipSettingParam(169031, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Тип системы отопления", EquipSettingParamValueTypeEnum.List));
            setting.values.Add("0", "закрытая система расходомер на подаче");
            setting.values.Add("1", "закрытая система расходомер на обратке");
            setting.values.Add("2", "открытая обычная система");
            setting.values.Add("3", "открытая тупиковая");
            setting.values.Add("4", "закрытая система охлаждения расходомер на подаче");
            setting.values.Add("5", "закрытая система охлаждения расходомер на обратке");

            // Flag set of system types for the scheme. Each of the three channels below accepts
            // the matching channel kinds SO_in, SO_out, GVS_in, Refill, HVS and STV.
            this.SchemeSystemType = SchemeSystemTypeEnum.SO | SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.STV;

            DefineMeasureParam(new MeasureParam("Time", 169019, CommonParamEnum.DateTime));
            DefineMeasureParam(new MeasureParam("ContractDay", 169044, CommonParamEnum.ContractDay));
            // Defined as a binary status word with the true flag. The system-level ErrorCode below
            // is defined the same way, and both are later attached to event groups by name.
            DefineMeasureParam(new MeasureParam("DeviceErrorCode", 169012, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));

            // Defined without a system, a channel or a parameter id, unlike Time or Q.
            // OnDefineTable still binds archive fields to both of them by name.
            DefineMeasureParam(new MeasureParam("Tnorm", CommonParamGroupEnum.TimeWork));
            DefineMeasureParam(new MeasureParam("TerrorPwr", CommonParamEnum.TimeIdlePowerLack));

            // This single channel group holds all three channels.
            var channelGroup = new MeasureChannelGroup();
            DefineMeasureChannelGroup(channelGroup);

            var systemItem = new MeasureSystem(1, "ТС");
            DefineMeasureSystem(systemItem);

            // System-level time counters without parameter ids. In this file they are used only as
            // archive fields in OnDefineTable.
            DefineMeasureParam(new MeasureParam(systemItem, "Terror", CommonParamGroupEnum.TimeIdle));
            DefineMeasureParam(new MeasureParam(systemItem, "TerrorMinExp", CommonParamGroupEnum.TimeGLessGmin));
            DefineMeasureParam(new MeasureParam(systemItem, "TerrorMaxExp", CommonParamGroupEnum.TimeGMoreGmax));
            DefineMeasureParam(new MeasureParam(systemItem, "TerrorDeltaT", CommonParamGroupEnum.TimeDeltaTMoreDifferenceTemperatures));
            DefineMeasureParam(new MeasureParam(systemItem, "TerrorRev", CommonParamGroupEnum.TimeReverseMoreDirect));

            // Only Q, N and ErrorCode at system level carry parameter ids. N has no archive field
            // in OnDefineTable.
            DefineMeasureParam(new MeasureParam(systemItem, "Q", 169002, CommonParamGroupEnum.ThermalEnergyConsumed));
            DefineMeasureParam(new MeasureParam(systemItem, "N", 169027, CommonParamGroupEnum.ThermalPowerSystem));
            DefineMeasureParam(new MeasureParam(systemItem, "QMinExp", CommonParamGroupEnum.ThermalEnergyAtGLessGmin));
            DefineMeasureParam(new MeasureParam(systemItem, "QMaxExp", CommonParamGroupEnum.ThermalEnergyAtGMoreGmax));
            DefineMeasureParam(new MeasureParam(systemItem, "QDeltaT", CommonParamGroupEnum.ThermalEnergyAtDeltaTMoreDifferenceTemperatures));
            DefineMeasureParam(new MeasureParam(systemItem, "ErrorCode", 169011, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));


            // Channels 1 and 2 each get flow, volume, mass, temperature and pressure. Channel 3
            // gets no pressure parameter, so OnDefineTable adds no pressure field for it.
            var ch1 = new MeasureChannel(channelGroup, 1, "Канал 1", systemItem, SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.Refill, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV);
            DefineMeasureChannel(ch1);
            DefineMeasureParam(new MeasureParam(ch1, "Gv1", 169013, CommonParamEnum.ExpenseVolume));
            DefineMeasureParam(new MeasureParam(ch1, "Gm1", 169024, CommonParamEnum.ExpenseWeight));
            DefineMeasureParam(new MeasureParam(ch1, "V1", 169008, CommonParamEnum.Volume));
            DefineMeasureParam(new MeasureParam(ch1, "M1", 169016, CommonParamEnum.Weight));
            DefineMeasureParam(new MeasureParam(ch1, "tпод", 169003, CommonParamEnum.Temperature));
            DefineMeasureParam(new MeasureParam(ch1, "Pпод", 169006, CommonParamEnum.Pressure));

            var ch2 = new MeasureChannel(channelGroup, 2, "Канал 2", systemItem, SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.Refill, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV);
            DefineMeasureChannel(ch2);
            DefineMeasureParam(new MeasureParam(ch2, "Gv2", 169014, CommonParamEnum.ExpenseVolume));
            DefineMeasureParam(new MeasureParam(ch2, "Gm2", 169025, CommonParamEnum.ExpenseWeight));
            DefineMeasureParam(new MeasureParam(ch2, "V2", 169009, CommonParamEnum.Volume));
            DefineMeasureParam(new MeasureParam(ch2, "M2", 169017, CommonParamEnum.Weight));
            DefineMeasureParam(new MeasureParam(ch2, "tобр", 169004, CommonParamEnum.Temperature));
            DefineMeasureParam(new MeasureParam(ch2, "Pобр", 169007, CommonParamEnum.Pressure));

            var ch3 = new MeasureChannel(channelGroup, 3, "Канал 3", systemItem, SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.Refill, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV);
            DefineMeasureChannel(ch3);
            DefineMeasureParam(new MeasureParam(ch3, "Gv3", 169015, CommonParamEnum.ExpenseVolume));
            DefineMeasureParam(new MeasureParam(ch3, "Gm3", 169026, CommonParamEnum.ExpenseWeight));
            DefineMeasureParam(new MeasureParam(ch3, "V3", 169010, CommonParamEnum.Volume));
            DefineMeasureParam(new MeasureParam(ch3, "M3", 169018, CommonParamEnum.Weight));
            DefineMeasureParam(new MeasureParam(ch3, "tдоп", 169005, CommonParamEnum.Temperature));

            // Indexing MeasureParams here depends on both status-word params having been defined
            // above. The group names given here are the exact strings OnGetEquipEvents compares
            // against.
            DefineEquipEventGroup(MeasureParams["ErrorCode"], new EquipEventGroup("ErrorCode", BitNumberStyleEnum.BitNumber));
            DefineEquipEventGroup(MeasureParams["DeviceErrorCode"], new EquipEventGroup("DeviceErrorCode", BitNumberStyleEnum.BitNumber));

            // All three archives are keyed by time and take null for both trailing arguments. They
            // differ only in id, ArchiveTypeEnum and the final number (3600, 4400, 144), and
            // OnDefineTable gives all three the same field layout.
            this.DefineTable(new TableInfo(169021, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 3600), null, null);
            this.DefineTable(new TableInfo(169022, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 4400), null, null);
            this.DefineTable(new TableInfo(169023, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 144), null, null);
        }



        /// <summary>
        /// Each response is parsed by ResponseData.Parse, and only its first value is used. Ids not
        /// listed in the switch are ignored. The serial number goes to TempData rather than to a
        /// named setting, while Version and ReportingDay are stored under the names declared in the
        /// constructor.
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<Transport.RequestDef> responses) {
            foreach (var response in responses) {
                var data = ResponseData.Parse(response);
                switch (response.ParamId) {
                    case 169000:
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = data.Values[0];
                        break;
                    case 169001:
                        esProcessInfo.EquipSettingsInfo["Version"] = data.Values[0];
                        break;
                    case 169044:
                        esProcessInfo.EquipSettingsInfo["ReportingDay"] = data.Values[0];
                        break;
                    case 169031:
                        // int.Parse throws FormatException on text such as "" or "abc", which ends
                        // the loop and leaves later responses unprocessed. A reply of "3" stores
                        // 3.
                        esProcessInfo.EquipSettingsInfo.Units1 = int.Parse(data.Values[0]);
                        break;
                }
            }
        }


        /// <summary>
        /// Получить порядковый номер группы заполнения архива прибора.
        /// </summary>
        /// <param name="version">Версия прибора.</param>
        /// <returns>Порядковый номер группы заполнения архива прибора.</returns>
        protected override int OnGetVersionGroup(string version) {
            // Null, empty and whitespace-only versions give -1, the no-group result, which
            // OnCheckEquipSettings turns into NoVersion.
            if (StringHelper.IsNullOrWhiteSpace(version))
                return -1;
            // The comparison is exact and case-sensitive: "239" yields group 0, while " 239" or
            // "239a" yield -1.
            if (version == "239")
                return 0;
            return -1;
        }



        /// <summary>
        /// Определить поля таблицы архива прибора.
        /// </summary>
        /// <param name="args">Аргументы обработчика.</param>
        internal override void OnDefineTable(DefineTableEventArgs args) {
            // 0xFFFE is 65534. It is passed only with the two UInt16 hour counters; the float
            // counters pass the inherited ZeroValue_10_000_000 instead.
            const int errorArchiveValue = 0xFFFE;
            // The three archive ids share one layout. Any other table id gets no fields from this
            // method.
            switch (args.Table.ParamId) {
                case 169021:
                case 169022:
                case 169023:
                    // Time is the only field added without a MeasureParam. The last argument of
                    // each RealDeviceDataType rises through this method (V1 19, V2 23, V3 27 for
                    // 4-byte floats), but Time, although added first, has the largest value, 215.
                    // Adding fields in a different order therefore does not by itself shift that
                    // argument.
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(uint), 6, 215)));

                    // Tnorm and Terror are each registered twice. The _итог field uses
                    // DefineMakeDelta in hours, and the plain-named field further down uses
                    // DefineMakeTotal in minutes. Both are read as UInt16 and exposed as Double.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tnorm"], "Tnorm_итог", MeasureUnitTypeEnum.Hour, TableFieldDataType.UInt16, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 5)), errorArchiveValue);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Terror"], "Terror_итог", MeasureUnitTypeEnum.Hour, TableFieldDataType.UInt16, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 7)), errorArchiveValue);

                    // Q, V1 to V3 and M1 to M3 get the same double registration as floats: the
                    // _итог field through DefineMakeDelta with ZeroValue_10_000_000, and the plain
                    // name through DefineMakeTotal.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Q"], "Q_итог", MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 11)), ZeroValue_10_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V1"], "V1_итог", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 19)), ZeroValue_10_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V2"], "V2_итог", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 23)), ZeroValue_10_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V3"], "V3_итог", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 27)), ZeroValue_10_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M1"], "M1_итог", MeasureUnitTypeEnum.Ton, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 43)), ZeroValue_10_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M2"], "M2_итог", MeasureUnitTypeEnum.Ton, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 47)), ZeroValue_10_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M3"], "M3_итог", MeasureUnitTypeEnum.Ton, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 51)), ZeroValue_10_000_000);

                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tnorm"], "Tnorm", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt16, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 67)));

                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Q"], "Q", MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 69)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V1"], "V1", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 77)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V2"], "V2", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 81)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V3"], "V3", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 85)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M1"], "M1", MeasureUnitTypeEnum.Ton, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 101)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M2"], "M2", MeasureUnitTypeEnum.Ton, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 105)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M3"], "M3", MeasureUnitTypeEnum.Ton, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 109)));

                    // Temperatures and pressures go straight into Fields, so they pass through
                    // neither DefineMakeDelta nor DefineMakeTotal. Channel 3 contributes only
                    // tдоп.
                    args.Fields.Add(new TableFieldInfo(MeasureParams["tпод"], "tпод", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 125)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["tобр"], "tобр", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 129)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["tдоп"], "tдоп", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 141)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Pпод"], "Pпод", MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 149)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Pобр"], "Pобр", MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 153)));

                    // Terror appears again here in minutes, pairing with its Terror_итог hour
                    // field above.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Terror"], "Terror", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt16, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 165)));

                    // TerrorMinExp through TerrorRev and QMinExp through QDeltaT have only the
                    // DefineMakeTotal form, with no _итог counterpart. The times are UInt16
                    // minutes and the energies are floats in gigacalories.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["TerrorMinExp"], "TerrorMinExp", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt16, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 169)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["QMinExp"], "QMinExp", MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 173)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["TerrorMaxExp"], "TerrorMaxExp", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt16, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 181)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["QMaxExp"], "QMaxExp", MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 185)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["TerrorDeltaT"], "TerrorDeltaT", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt16, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 193)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["QDeltaT"], "QDeltaT", MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 197)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["TerrorPwr"], "TerrorPwr", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt16, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 205)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["TerrorRev"], "TerrorRev", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt16, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 207)));

                    // The two status bytes are the archive counterparts of the event groups
                    // defined in the constructor. ErrorCode has eight named bits (0 to 7), exactly
                    // one byte's worth.
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["ErrorCode"], "ErrorCode", TableFieldDataType.Byte, new RealDeviceDataType(typeof(byte), 1, 211)));
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["DeviceErrorCode"], "DeviceErrorCode", TableFieldDataType.Byte, new RealDeviceDataType(typeof(byte), 1, 213)));

                    break;
            }
        }



        /// <summary>
        /// Problems accumulate as flags, so a single call can report both NoVersion and NoSettings.
        /// A fully valid set leaves the result at Ok.
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason) {
            var result = EquipSettingsCheckResultEnum.Ok;
            if (OnGetVersionGroup(equipSettings.Version) == -1)
                result |= EquipSettingsCheckResultEnum.NoVersion;

            var rd = equipSettings["ReportingDay"];
            int rdi;
            // The checks short-circuit in order, so TryParse runs only when the value passes
            // IsNullOrDefaultValue. "15" passes, while "0", "32" or "abc" add NoSettings.
            if (rd.IsNullOrDefaultValue() || !int.TryParse(rd, out rdi) || rdi < 1 || rdi > 31)
                result |= EquipSettingsCheckResultEnum.NoSettings;
            // Only the presence of the value is checked, not whether it is one of the list keys
            // "0" to "5" declared in the constructor.
            if (equipSettings["UnitCode1"] == null)
                result |= EquipSettingsCheckResultEnum.NoSettings;
            return result;
        }



        /// <summary>
        /// Both name tests run independently, and a group with any other name gets no events. The
        /// groups were created with BitNumberStyleEnum.BitNumber, and the numbers here start at 0:
        /// ErrorCode uses 0 to 7, DeviceErrorCode 0 to 4.
        /// </summary>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args) {
            if (args.EquipEventGroup.Name == "ErrorCode") {
                args.DefineEquipEvent(0, "Отсутствие расхода по счетчику воды");
                args.DefineEquipEvent(1, "Температура первого или второго термопреобразователя меньше 0 или больше 150 С");
                args.DefineEquipEvent(2, "Температура первого термометра ниже, чем температура второго");
                args.DefineEquipEvent(3, "Некорректное значение тепловой энергии в открытой системе");
                args.DefineEquipEvent(4, "Расход теплоносителя выходит за предел минимального значения");
                args.DefineEquipEvent(5, "Расход теплоносителя выходит за предел максимального значения");
                args.DefineEquipEvent(6, "Разница температур ниже нормированного значения");
                args.DefineEquipEvent(7, "Обратное движение теплоносителя в обратном трубопроводе");
            }
            if (args.EquipEventGroup.Name == "DeviceErrorCode") {
                args.DefineEquipEvent(0, "Ошибка АЦП");
                args.DefineEquipEvent(1, "Ошибка записи архива");
                args.DefineEquipEvent(2, "Напряжене батареи питания меньше минимально допустимого значения");
                args.DefineEquipEvent(3, "Счетчик часов наработки превысил 4,5 года (необходимо заменить батарейку)");
                args.DefineEquipEvent(4, "Отсутствие напряжения питания внешнего расходомера");
            }
        }


    }
}
