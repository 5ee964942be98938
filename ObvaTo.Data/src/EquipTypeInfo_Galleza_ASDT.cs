/*
 * Describes the "АСДТ" device for the Galleza Modbus family: four channels, their parameters,
 * status-word events and archive tables. The constructor registers settings, parameters, channels
 * and tables under fixed names and IDs. The overrides look those names and IDs up again.
 * OnProcessEquipSettingResponses fills Version, UnitCode1 and CrcSoftware from device replies;
 * OnCheckEquipSettings requires Version and UnitCode1. OnGetTableSpan turns UnitCode1 into the
 * interval of the 128106 table, and OnDefineTable lays out each table's record bytes. Renaming a
 * parameter in the constructor breaks the later lookups by name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static ObvaTo.Data.EquipTypeInfo;

namespace ObvaTo.Data {
    /// <summary>
    /// Информация о типе оборудования "АСДТ"
    /// </summary>
    public sealed class EquipTypeInfo_Galleza_ASDT : EquipTypeInfoGallezaModbus {
        #region Construction & Destruction

        internal EquipTypeInfo_Galleza_ASDT(EquipTypeInfoSettings settings) : base(settings, EquipTypeCategoryEnum.GallezaModbus) {
            // Only parameter reading and archive reading are declared for this device type.
            Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;
            // The connection types are reset first, so the COM port and SPD groups below are set
            // up after the reset rather than mixed with whatever the base constructor enabled.
            ResetConnectionTypes();
            SetConnectionGroupType(ConnectionGroupTypeEnum.ComPort, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.SPD, ConnectionTypeCaseEnum.All);

            DefineSettings(new EquipSettingParam(128100, EquipSettingParamPurposeEnum.Equip, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.List))
                .values.Add("Galleza 02.02.00.01", "02.02.00.01");
            DefineSettings(new EquipSettingParam(128101, EquipSettingParamPurposeEnum.Equip, null, "SerialNumber", "Заводской номер прибора"));
            EquipSettingParam paramSettings;
            // The list keys "0".."6" are the stored values; OnGetTableSpan switches on the same
            // keys, so adding a period here also needs a matching case there.
            paramSettings = DefineSettings(new EquipSettingParam(128125, EquipSettingParamPurposeEnum.Equip, null, "UnitCode1", "Период опроса датчиков", EquipSettingParamValueTypeEnum.List));
            paramSettings.values.Add("0", "1 мин");
            paramSettings.values.Add("1", "2 мин");
            paramSettings.values.Add("2", "5 мин");
            paramSettings.values.Add("3", "10 мин");
            paramSettings.values.Add("4", "15 мин");
            paramSettings.values.Add("5", "20 мин");
            paramSettings.values.Add("6", "30 мин");
            // ID 128142 is used twice: as this read-only setting and as the КСПО measure parameter
            // below.
            DefineSettings(new EquipSettingParam(128142, EquipSettingParamPurposeEnum.Equip, null, "CrcSoftware", "Контрольная сумма ПО")).ReadOnly = true;

            SchemeSystemType = SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.Pressure | SchemeSystemTypeEnum.STV;

            DefineMeasureParam(new MeasureParam("Time", 128102, CommonParamEnum.DateTime));
            DefineMeasureParam(new MeasureParam("КСПО", 128142, CommonParamEnum.CrcSoftware));

            MeasureSystem msSystem = new MeasureSystem(1, "ИС");
            DefineMeasureSystem(msSystem);

            MeasureChannelGroup mcGroup = new MeasureChannelGroup();
            DefineMeasureChannelGroup(mcGroup);
            // Channels are numbered 1 to 4, and each gets five parameters whose names end in the
            // channel number; for example, channel 2 gets Pср2, Pмакс2, Pмин2, P2 and Tраб2.
            // OnDefineTable finds these exact names through MeasureParams, and OnGetEquipEvents
            // expects channel numbers 1 to 4.
            for (int i = 1; i <= 4; i++) {
                MeasureChannel mcTemp = new MeasureChannel(mcGroup, i, $"Канал {i}", msSystem, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV, SchemeChannelTypeEnum.Pressure);
                DefineMeasureChannel(mcTemp);
                DefineMeasureParam(new MeasureParam(mcTemp, "Pср" + i.ToString(), CommonParamEnum.Pressure));
                DefineMeasureParam(new MeasureParam(mcTemp, "Pмакс" + i.ToString(), CommonParamEnum.PressureMax));
                DefineMeasureParam(new MeasureParam(mcTemp, "Pмин" + i.ToString(), CommonParamEnum.PressureMin));
                DefineMeasureParam(new MeasureParam(mcTemp, "P" + i.ToString(), CommonParamEnum.Pressure));
                DefineMeasureParam(new MeasureParam(mcTemp, "Tраб" + i.ToString(), CommonParamEnum.TimeWorkChannel));
            }

            DefineMeasureParam(new MeasureParam("НС", CommonParamEnum.StatusWord));
            // The group is named "НС", and OnGetEquipEvents picks it out by that prefix to attach
            // the bit events.
            DefineEquipEventGroup(MeasureParams["НС"], new EquipEventGroup("НС", BitNumberStyleEnum.BitNumber));

            // The last argument of the three periodic tables equals the record length built in
            // OnDefineTable: Time, 4 work times and 12 pressures take 4 bytes each, starting at
            // offset 0, so НС starts at 68, and 68 + 2 = 70.
            DefineTable(new TableInfo(128103, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1080, 70), null, null);
            DefineTable(new TableInfo(128104, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 365, 70), null, null);
            DefineTable(new TableInfo(128105, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 48, 70), null, null);
            // This table carries no fixed interval; OnGetTableSpan derives it from UnitCode1. Its
            // record is Time plus P1..P4 at 4 bytes each, giving 20 bytes, then the 2-byte НС, for
            // 22 in all.
            DefineTable(new TableInfo(128106, TableKeyTypeEnum.Time, false, ArchiveTimeSpan.Empty, 2160, 22), null, null);

            DefaultBusAddress = 250;
        }

        #endregion Construction & Destruction

        #region Methods

        /// <summary>
        /// Проверить сконфигурированность оборудования
        /// </summary>
        /// <param name="equipSettings">Настройки оборудования</param>
        /// <param name="checkReason">Причина проверки конфигурации</param>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason) {
            // The result is a flag set, so further problems could be OR-ed in; Ok stays only if
            // neither required setting is null.
            EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;
            // SerialNumber and CrcSoftware are not checked here, since the table span needs
            // UnitCode1.
            if (equipSettings["Version"] == null || equipSettings["UnitCode1"] == null) {
                result |= EquipSettingsCheckResultEnum.NoSettings;
            }

            return result;

        }

        /// <summary>
        /// Определить группу версий
        /// </summary>
        /// <param name="version">Версия оборудования</param>
        protected override int OnGetVersionGroup(string version) {
            var vp = GetVersionParts(version, 2, 3);
            if (vp != null) {
                if (vp[0] == 2 && vp[1] == 2) {
                    return 0;
                }
            }
            return -1;
        }

        /// <summary>
        /// Обработать ответы запросов конфигурации
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<ObvaTo.Data.Transport.RequestDef> responses) {
            // Each reply is matched by its ParamId, and only its first value is used; replies with
            // other IDs are ignored.
            foreach (var def in responses) {
                var response = ResponseData.Parse(def);
                switch (def.ParamId) {
                    case 128100:
                        esProcessInfo.EquipSettingsInfo["Version"] = response.Values[0];
                        break;
                    case 128101:
                        // The serial number goes to TempData rather than into the settings
                        // themselves, so OnCheckEquipSettings does not see it.
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = response.Values[0];
                        break;
                    case 128125:
                        esProcessInfo.EquipSettingsInfo["UnitCode1"] = response.Values[0];
                        break;
                    case 128142:
                        esProcessInfo.EquipSettingsInfo["CrcSoftware"] = response.Values[0];
                        break;
                }
            }
        }

        /// <summary>
        /// Событие: Определить архивную таблицу
        /// </summary>
        /// <param name="args">Параметры</param>
        internal override void OnDefineTable(DefineTableEventArgs args) {
            // Offsets are byte positions inside one archive record and must stay packed in order,
            // because the record lengths are fixed at 70 and 22 in the constructor.
            switch (args.Table.ParamId) {
                case 128103:
                case 128104:
                case 128105:
                    {
                        // The record time is read as a 4-byte UInt32 at offset 0 and exposed as
                        // DateTime.
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(UInt32), 4, 0)));
                        for (int i = 1; i <= 4; i++) {
                            // The work-time counters go through DefineMakeTotal rather than
                            // Fields.Add; channel i sits at 4 + (i - 1) * 4, so channels 1..4 take
                            // offsets 4, 8, 12 and 16.
                            args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tраб" + i.ToString()], "Tраб" + i.ToString(), MeasureUnitTypeEnum.Minute,
                                TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 4 + ((i - 1) * 4))));
                        }
                        for (int i = 1; i <= 4; i++) {
                            // Minimum pressures are 4-byte floats at 20..32, read as Float and
                            // exposed as Double in megapascals; channel 3 sits at 20 + 2 * 4 = 28.
                            args.Fields.Add(new TableFieldInfo(MeasureParams["Pмин" + i.ToString()], "Pмин" + i.ToString(), MeasureUnitTypeEnum.MegaPascal,
                                TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 20 + ((i - 1) * 4))));
                        }
                        for (int i = 1; i <= 4; i++) {
                            // Maximum pressures follow directly at offsets 36, 40, 44 and 48.
                            args.Fields.Add(new TableFieldInfo(MeasureParams["Pмакс" + i.ToString()], "Pмакс" + i.ToString(), MeasureUnitTypeEnum.MegaPascal,
                                TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 36 + ((i - 1) * 4))));
                        }
                        for (int i = 1; i <= 4; i++) {
                            // Average pressures take offsets 52..64 and end at byte 68, where the
                            // status word starts.
                            args.Fields.Add(new TableFieldInfo(MeasureParams["Pср" + i.ToString()], "Pср" + i.ToString(), MeasureUnitTypeEnum.MegaPascal,
                                TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 52 + ((i - 1) * 4))));
                        }
                        // The 2-byte status word at offset 68 is read as UInt16 and widened to
                        // UInt32; DefineEventPair links it to the НС event bits.
                        args.DefineEventPair(new TableFieldInfo(MeasureParams["НС"], "НС",
                            TableFieldDataType.UInt16, TableFieldDataType.UInt32, new RealDeviceDataType(typeof(UInt16), 2, 68)));
                        break;
                    }
                case 128106:
                    {
                        // The 128106 table holds instant pressures only, with no totals or
                        // min/max, so P1..P4 follow Time at offsets 4..16.
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(UInt32), 4, 0)));
                        for (int i = 1; i <= 4; i++) {
                            args.Fields.Add(new TableFieldInfo(MeasureParams["P" + i.ToString()], "P" + i.ToString(), MeasureUnitTypeEnum.MegaPascal,
                                TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 4 + ((i - 1) * 4))));
                        }
                        // Here the status word sits at offset 20, right after P4 (16 + 4).
                        args.DefineEventPair(new TableFieldInfo(MeasureParams["НС"], "НС",
                            TableFieldDataType.UInt16, TableFieldDataType.UInt32, new RealDeviceDataType(typeof(UInt16), 2, 20)));
                        break;
                    }
            }
        }

        /// <summary>
        /// Вычислить интервал времени архива на основе настроек
        /// </summary>
        protected override ArchiveTimeSpan OnGetTableSpan(EquipSettingsInfo equipSettingsInfo, TableInfo tableInfo, TableParamInfo? tableParamInfo) {
            // Only the 128106 table gets a span from settings; the hour, day and month tables
            // already carry theirs, so they fall through to Empty.
            if (equipSettingsInfo != null && tableParamInfo != null) {
                if (tableParamInfo.Value.Id == 128106) {
                    // Each case mirrors the UnitCode1 list; for example, "3", labelled "10 мин",
                    // returns a span with 10 in the middle argument. A missing or unlisted code
                    // gives Empty.
                    switch (equipSettingsInfo["UnitCode1"]) {
                        case "0":
                            return ArchiveTimeSpan.FromTimes(0, 1, 0);
                        case "1":
                            return ArchiveTimeSpan.FromTimes(0, 2, 0);
                        case "2":
                            return ArchiveTimeSpan.FromTimes(0, 5, 0);
                        case "3":
                            return ArchiveTimeSpan.FromTimes(0, 10, 0);
                        case "4":
                            return ArchiveTimeSpan.FromTimes(0, 15, 0);
                        case "5":
                            return ArchiveTimeSpan.FromTimes(0, 20, 0);
                        case "6":
                            return ArchiveTimeSpan.FromTimes(0, 30, 0);
                    }
                }
            }
            return ArchiveTimeSpan.Empty;
        }

        /// <summary>
        /// Событие: Получить события оборудования
        /// </summary>
        /// <param name="args">Параметры</param>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args) {
            if (args.EquipEventGroup.Name.StartsWith("НС")) {
                EquipEvent ee;
                // The constructor defines a single measure system, so index 0 is "ИС"; the
                // dictionary keys its channels by number for the per-channel events.
                MeasureSystem msSystem = MeasureSystems[0];
                Dictionary<int, MeasureChannel> channels = msSystem.Channels.ToDictionary(c => c.Number, c => c);
                // Bits 0..3 report the link loss of channels 1..4; channels[n] throws if channel n
                // is not defined.
                ee = args.DefineEquipEvent(0, "ДД1 нет связи"); ee.DefineMeaning(CommonEventTypeEnum.Failure_Channel, channels[1]);
                ee = args.DefineEquipEvent(1, "ДД2 нет связи"); ee.DefineMeaning(CommonEventTypeEnum.Failure_Channel, channels[2]);
                ee = args.DefineEquipEvent(2, "ДД3 нет связи"); ee.DefineMeaning(CommonEventTypeEnum.Failure_Channel, channels[3]);
                ee = args.DefineEquipEvent(3, "ДД4 нет связи"); ee.DefineMeaning(CommonEventTypeEnum.Failure_Channel, channels[4]);
                // Bits 4..7 mark pressure above the upper setpoint, and bits 8..11 mark it below
                // the lower one, again for channels 1..4.
                ee = args.DefineEquipEvent(4, "ДД1 P>Pв.уст"); ee.DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_Pressure_Hi, channels[1]);
                ee = args.DefineEquipEvent(5, "ДД2 P>Pв.уст"); ee.DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_Pressure_Hi, channels[2]);
                ee = args.DefineEquipEvent(6, "ДД3 P>Pв.уст"); ee.DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_Pressure_Hi, channels[3]);
                ee = args.DefineEquipEvent(7, "ДД4 P>Pв.уст"); ee.DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_Pressure_Hi, channels[4]);
                ee = args.DefineEquipEvent(8, "ДД1 P<Pн.уст"); ee.DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_Pressure_Lo, channels[1]);
                ee = args.DefineEquipEvent(9, "ДД2 P<Pн.уст"); ee.DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_Pressure_Lo, channels[2]);
                ee = args.DefineEquipEvent(10, "ДД3 P<Pн.уст"); ee.DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_Pressure_Lo, channels[3]);
                ee = args.DefineEquipEvent(11, "ДД4 P<Pн.уст"); ee.DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_Pressure_Lo, channels[4]);
                // Bits 12 and 13 are named but given no meaning, so they are not tied to a channel
                // or the system.
                ee = args.DefineEquipEvent(12, "ДВ1 сигнал");
                ee = args.DefineEquipEvent(13, "ДВ2 сигнал");
                // Bit 14 carries two meanings on the whole system, both shutdown and out of work
                // mode; bit 15 is low battery.
                ee = args.DefineEquipEvent(14, "Без питания/Сервис"); ee.DefineMeaning(CommonEventTypeEnum.Shutdown_Equip, msSystem);
                ee.DefineMeaning(CommonEventTypeEnum.OutOfWorkMode_Equip, msSystem);
                ee = args.DefineEquipEvent(15, "Батарея разряжена"); ee.DefineMeaning(CommonEventTypeEnum.LowBattery_Equip, msSystem);
            }
        }

        #endregion Methods
    }
}
