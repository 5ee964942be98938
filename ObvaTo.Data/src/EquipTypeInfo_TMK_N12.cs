/*
 * Describes one device type to the surrounding framework: which measurement parameters, channels,
 * settings, archive tables and event bits it has, and how raw setting responses become stored
 * settings. The constructor registers everything under numeric parameter ids and names. The later
 * overrides look those registrations up by the same names ("Q1", "G1", "Ошибки_A", ...), so a name
 * changed in one place must change in all. Setting responses are written into EquipSettingsInfo
 * under the keys that OnCheckEquipSettings later tests for null. The two archive ids given to
 * DefineTable are the only cases OnDefineTable fills with fields.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using ObvaTo.Data.Transport;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;

namespace ObvaTo.Data
{
    /// <summary>
    /// Класс информации о типе прибора УВП(ТМК)-Н12
    /// </summary>
    public class EquipTypeInfo_TMK_N12 : EquipTypeInfo_TMK_N_Base
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        public EquipTypeInfo_TMK_N12(EquipTypeInfoSettings settings)
            : base(settings)
        {
            // The device declares support for current parameters and archives; DriverFileName is
            // left empty and bus address 1 is the default.
            Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;
            DriverFileName = string.Empty;
            DefaultBusAddress = 1;

            DefineProtocol(0, "Modbus");

            // Registers the setting parameters (version, units, scheme, sensor groups) whose keys
            // OnCheckEquipSettings and OnProcessEquipSettingResponses use.
            DefineEquipSettings();

            SchemeSystemType = SchemeSystemTypeEnum.SO | SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.SV | SchemeSystemTypeEnum.STV;

            // Parameters defined without a measure system or channel belong to the device as a
            // whole. The three status-word parameters must exist before the event-group calls
            // below and OnDefineTable, which fetch them from MeasureParams by name and would fail
            // to find them otherwise.
            DefineMeasureParam(new MeasureParam("Time", 114601, CommonParamEnum.DateTime));
            DefineMeasureParam(new MeasureParam("tхв", 114645, CommonParamEnum.TemperatureColdWater));
            DefineMeasureParam(new MeasureParam("Ошибки_A", 114613, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            DefineMeasureParam(new MeasureParam("Ошибки_B", 114614, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            DefineMeasureParam(new MeasureParam("Ошибки_C", 114615, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));

            // определяем как группировать события прибора
            DefineEquipEventGroup(MeasureParams["Ошибки_A"], new EquipEventGroup("Ошибки_A", BitNumberStyleEnum.BitNumber));
            // Each status word gets its own event group with the same name; OnGetEquipEvents picks
            // the bit list by matching this name.
            DefineEquipEventGroup(MeasureParams["Ошибки_B"], new EquipEventGroup("Ошибки_B", BitNumberStyleEnum.BitNumber));
            DefineEquipEventGroup(MeasureParams["Ошибки_C"], new EquipEventGroup("Ошибки_C", BitNumberStyleEnum.BitNumber));

            // The device has a single thermal system numbered 1, and all three channels below are
            // attached to it.
            MeasureSystem measureSystem1 = new MeasureSystem(1, "ТС1");
            DefineMeasureSystem(measureSystem1);

            // Heat energy and working time of the system; OnDefineTable reads these back as "Q1"
            // and "Tраб1".
            DefineMeasureParam(new MeasureParam(measureSystem1, "Q1", 114628, CommonParamGroupEnum.ThermalEnergyConsumed));
            DefineMeasureParam(new MeasureParam(measureSystem1, "Tраб1", 114626, CommonParamGroupEnum.TimeWork));

            // определение группы каналов
            MeasureChannelGroup measureChannelGroup = new MeasureChannelGroup();
            // One channel group holds all three channels.
            DefineMeasureChannelGroup(measureChannelGroup);

            // Parameter ids for channels 1 and 2, indexed by channel number minus one: for i = 2
            // the loop uses 114630 for G2, 114636 for t2 and 114633 for P2.
            int[] paramIds_G = new int[] { 114629, 114630 };
            int[] paramIds_t = new int[] { 114634, 114636 };
            int[] paramIds_P = new int[] { 114632, 114633 };
            for (int i = 1; i <= 2; i++)
            {
                // Channels 1 and 2 accept the same set of scheme channel types, so either can be
                // placed as supply, return, hot water and so on.
                MeasureChannel measureChannel = new MeasureChannel(measureChannelGroup, i, String.Format("Канал {0}", i), measureSystem1,
                    SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.SO_out_rev,
                    SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.HVS,
                    SchemeChannelTypeEnum.STV, SchemeChannelTypeEnum.Refill);
                DefineMeasureChannel(measureChannel);

                // Names built here ("G1", "t1", "P1", "G2", ...) are the keys OnDefineTable looks
                // up, so the format string must stay in step with it.
                DefineMeasureParam(new MeasureParam(measureChannel, String.Format("G{0}", i), paramIds_G[i - 1], CommonParamEnum.Weight));
                DefineMeasureParam(new MeasureParam(measureChannel, String.Format("t{0}", i), paramIds_t[i - 1], CommonParamEnum.Temperature));
                DefineMeasureParam(new MeasureParam(measureChannel, String.Format("P{0}", i), paramIds_P[i - 1], CommonParamEnum.Pressure));
            }

            // Channel 3 is defined outside the loop because it carries only volume and working
            // time, with no mass flow, temperature or pressure.
            MeasureChannel measureChannel3 = new MeasureChannel(measureChannelGroup, 3, "Канал 3", measureSystem1,
                SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.SO_out_rev,
                SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.HVS,
                SchemeChannelTypeEnum.STV, SchemeChannelTypeEnum.Refill);
            DefineMeasureChannel(measureChannel3);

            DefineMeasureParam(new MeasureParam(measureChannel3, "V3", 114631, CommonParamEnum.Volume));
            DefineMeasureParam(new MeasureParam(measureChannel3, "Tраб3", 114627, CommonParamEnum.TimeWorkChannel));

            // архив часовой
            this.DefineTable(new TableInfo(114603, TableKeyTypeEnum.Time, isArchive: false, ArchiveTypeEnum.Hour, 1080), null, null);

            // архив суточный
            this.DefineTable(new TableInfo(114604, TableKeyTypeEnum.Time, isArchive: true, ArchiveTypeEnum.Day, 365), null, null);
        }

        /// <summary>
        /// Defines the device setting list; each EquipSettingParam returned by DefineSettings is
        /// then filled with its allowed values, keyed by the stored string and paired with a
        /// display text.
        /// </summary>
        private void DefineEquipSettings()
        {
            // ВЕРСИЯ (114600 -> 60)
            EquipSettingParam eqp = DefineSettings(new EquipSettingParam(114600, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.List));
            // "12" is the only version value offered, and it is the only value OnGetVersionGroup
            // accepts.
            eqp.values.Add("12", "ТМК-Н12");

            //ЗАВОДСКОЙ НОМЕР ПРИБОРА (114639)
            eqp = DefineSettings(new EquipSettingParam(114639, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));

            // ЕДИНИЦА ИЗМЕРЕНИЯ ТЕПЛА (114602 -> 176)
            eqp = DefineSettings(new EquipSettingParam(114602, EquipSettingParamPurposeEnum.All, null, "MeasurementUnitOfHeat", "Единица измерения тепла", EquipSettingParamValueTypeEnum.List));
            eqp.values.Add("0", "ГДж");
            eqp.values.Add("1", "Гкал");

            //СХЕМА ИЗМЕРЕНИЙ (114623 -> 308)
            eqp = DefineSettings(new EquipSettingParam(114623, EquipSettingParamPurposeEnum.All, null, "MeasuringScheme", "Схема измерения", EquipSettingParamValueTypeEnum.List));

            // Scheme values run from "1" to "7". OnProcessEquipSettingResponses adds one to the
            // number read from the device, so a device reading of 0 maps to "1" and 6 maps to "7".
            for (int i = 1; i <= 7; i++)
            {
                eqp.values.Add(i.ToString(), i.ToString());
            }

            //ГРУППА РАСХОДОМЕРА (114619 -> 212)
            int[] paramIds = new int[] { 114619, 114620, 114621 };
            // Three sensor-group settings share one shape; i selects the id from paramIds and
            // builds the keys "UnitCode1".."UnitCode3" that OnCheckEquipSettings and the response
            // handler expect.
            for (int i = 1; i <= 3; i++)
            {
                eqp = DefineSettings(new EquipSettingParam(paramIds[i - 1], EquipSettingParamPurposeEnum.All, null, "UnitCode" + i.ToString(), "Группа датчика расхода " + i.ToString(), EquipSettingParamValueTypeEnum.List));
                eqp.values.Add("0", "00");
                eqp.values.Add("1", "01");
                eqp.values.Add("2", "10");
            }

            // ВЕРСИЯ ПО (не используем)
            eqp = DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.None, null, "SoftwareVersion", "Версия программного обеспечения", EquipSettingParamValueTypeEnum.List));
            // The default is "1", so this setting starts at the second list entry unless changed.
            eqp.DefaultValue = "1";
            eqp.values.Add("0", "без поддержки 2020 года");
            eqp.values.Add("1", "с поддержкой 2020 года");
        }

        /// <summary>
        /// Метод вызывается для инициализации помощника (класс, который помогает разбирать бинарные нестандартные данные прибора)
        /// </summary>
        protected override TmkNBaseHelper InitializeHelper()
        {
            // Returns the helper that the base class uses for this device's non-standard binary
            // data.
            return new TmkN12Helper();
        }

        /// <summary>
        /// Вернуть группу версии прибора (или -1, если неизвестна)
        /// </summary>
        protected override int OnGetVersionGroup(string version)
        {
            // Null, empty or whitespace input yields -1, the same answer as an unknown version.
            if (StringHelper.IsNullOrWhiteSpace(version))
                return -1;

            // Only the exact string "12" maps to group 0; for example "12 " or "N12" fall through
            // to -1.
            if (version == "12")
            {
                return 0;
            }

            return -1;
        }

        /// <summary>
        /// Провести проверку настроек прибора
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            // Problems are ORed into the result, so several can be reported at once; repeated
            // NoSettings hits leave the same flag set.
            EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;

            // A missing or unrecognised version, as judged by OnGetVersionGroup, adds NoVersion.
            if (OnGetVersionGroup(equipSettings.Version) == -1)
            {
                result |= EquipSettingsCheckResultEnum.NoVersion;
            }

            if (equipSettings["MeasurementUnitOfHeat"] == null)
            {
                result |= EquipSettingsCheckResultEnum.NoSettings;
            }

            if (equipSettings["MeasuringScheme"] == null)
            {
                result |= EquipSettingsCheckResultEnum.NoSettings;
            }

            // Checks the three sensor-group keys built the same way as in DefineEquipSettings.
            // SerialNumber is not checked, since it is stored in TempData rather than in the
            // settings.
            for (int i = 1; i <= 3; i++)
            {
                if (equipSettings["UnitCode" + i.ToString()] == null)
                {
                    result |= EquipSettingsCheckResultEnum.NoSettings;
                }
            }

            return result;
        }

        /// <summary>
        /// Обработать ответы прибора на запрашиваемые настройки прибора
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            // Each response is parsed and dispatched by its ParamId; ids not listed in the switch
            // are ignored. Every case reads only the first parsed value.
            foreach (var response in responses)
            {
                ResponseData rd = ResponseData.Parse(response);

                int iValue;

                switch (response.ParamId)
                {
                    case 114600:
                        // версия (114600)
                        esProcessInfo.EquipSettingsInfo["Version"] = rd.Values[0];
                        break;

                    // The serial number goes to TempData, not to the settings keys that
                    // OnCheckEquipSettings inspects.
                    case 114639:
                        // Заводской номер (114639)
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = rd.Values[0];
                        break;

                    case 114602:
                        // Единица измерения тепла (114602)
                        esProcessInfo.EquipSettingsInfo["MeasurementUnitOfHeat"] = rd.Values[0];
                        break;

                    case 114623:
                        // Схема измерения (114623)
                        if (Int32.TryParse(rd.Values[0], out iValue))
                        {
                            // The device value is shifted by one to match the "1".."7" list keys:
                            // a reading of "3" is stored as "4". If the reading does not parse as
                            // an integer, nothing is stored, and the check then reports NoSettings
                            // for the scheme.
                            esProcessInfo.EquipSettingsInfo["MeasuringScheme"] = (iValue + 1).ToString();
                        }
                        break;

                    case 114619:
                        // Группа датчика расхода 1 (114619)
                        esProcessInfo.EquipSettingsInfo["UnitCode1"] = rd.Values[0];
                        break;

                    case 114620:
                        // Группа датчика расхода 2 (114620)
                        esProcessInfo.EquipSettingsInfo["UnitCode2"] = rd.Values[0];
                        break;

                    case 114621:
                        // Группа датчика расхода 3 (114621)
                        esProcessInfo.EquipSettingsInfo["UnitCode3"] = rd.Values[0];
                        break;
                }
            }
        }

        /// <summary>
        /// Определить типизированную таблицу архивов
        /// </summary>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            // Only the hourly and daily archive ids registered in the constructor get fields; any
            // other table id leaves args unchanged.
            switch (args.Table.ParamId)
            {
                // АРХИВ ЧАСОВОЙ
                case 114603:
                    // The time field is stored as DateTime while its device-side type is given as
                    // byte.
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(byte))));
                    // Energy, masses, volume and working times go through DefineMakeTotal, while
                    // temperatures and pressures are added straight to Fields.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Q1"], "Q1", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 3, 2)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["G1"], "G1", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["G2"], "G2", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V3"], "V3", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float))));
                    // Temperatures are read as short and divided by 10: a raw value of 215 becomes
                    // 21.5 °C.
                    args.Fields.Add(new TableFieldInfo(MeasureParams["t1"], "t1", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 10.0), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, 11)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["t2"], "t2", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 10.0), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, 13)));
                    // tхв is the only temperature given with a device type alone and no further
                    // RealDeviceDataType arguments.
                    args.Fields.Add(new TableFieldInfo(MeasureParams["tхв"], "tхв", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 10.0), TableFieldDataType.Double, new RealDeviceDataType(typeof(short))));
                    // Working time is given two field types, UInt32 and Double, and is measured in
                    // minutes.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tраб1"], "Tраб1", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 1, 15)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tраб3"], "Tраб3", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 1, 16)));
                    // The status words are defined as event pairs; their bits are described by the
                    // groups filled in OnGetEquipEvents.
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["Ошибки_A"], "Ошибки_A", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(ushort), 1, 17)));
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["Ошибки_B"], "Ошибки_B", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(ushort), 1, 18)));
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["Ошибки_C"], "Ошибки_C", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(ushort), 1, 19)));
                    // Pressures also use the divide-by-10 conversion: a raw 64 becomes 6.4
                    // kgf/cm².
                    args.Fields.Add(new TableFieldInfo(MeasureParams["P1"], "P1", MeasureUnitTypeEnum.KiloGramForceSquareCentimeter, new ConvertInfo(ConvertTypeEnum.Divide, 10.0), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 1, 20)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["P2"], "P2", MeasureUnitTypeEnum.KiloGramForceSquareCentimeter, new ConvertInfo(ConvertTypeEnum.Divide, 10.0), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 1, 21)));
                    break;

                // АРХИВ СУТОЧНЫЙ
                case 114604:
                    // The daily archive has the same fields in the same order as the hourly one;
                    // only the RealDeviceDataType arguments differ.
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(byte))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Q1"], "Q1", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 3)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["G1"], "G1", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 3, 7)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["G2"], "G2", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 3, 10)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V3"], "V3", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 3, 13)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["t1"], "t1", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 10.0), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, 16)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["t2"], "t2", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 10.0), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, 18)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["tхв"], "tхв", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 10.0), TableFieldDataType.Double, new RealDeviceDataType(typeof(short))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tраб1"], "Tраб1", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, 20)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tраб3"], "Tраб3", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, 22)));
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["Ошибки_A"], "Ошибки_A", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(ushort), 1, 23)));
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["Ошибки_B"], "Ошибки_B", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(ushort), 1, 24)));
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["Ошибки_C"], "Ошибки_C", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(ushort), 1, 25)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["P1"], "P1", MeasureUnitTypeEnum.KiloGramForceSquareCentimeter, new ConvertInfo(ConvertTypeEnum.Divide, 10.0), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 1, 26)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["P2"], "P2", MeasureUnitTypeEnum.KiloGramForceSquareCentimeter, new ConvertInfo(ConvertTypeEnum.Divide, 10.0), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 1, 27)));
                    break;
            }
        }

        /// <summary>
        /// Fills each event group with per-bit event texts and, where a bit maps onto a common
        /// event type, the channels it concerns.
        /// </summary>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            // Channels are keyed by Number. The constructor defines numbers 1, 2 and 3, which the
            // lookups below rely on; ToDictionary would throw on a repeated number.
            Dictionary<int, MeasureChannel> measureChannelDictionary = MeasureChannels.ToDictionary((MeasureChannel it) => it.Number);

            // Groups are chosen by substring match on the group name, so a name containing more
            // than one of these strings takes the first branch that matches.
            if (args.EquipEventGroup.Name.Contains("Ошибки_A"))
            {
                // Bits are numbered from 7 down. This group leaves bit 0 undefined, while groups B
                // and C use all eight bits.
                args.DefineEquipEvent(7, "давление 1 не измерено").DefineMeaning(CommonEventTypeEnum.Failure_PressureSensor, measureChannelDictionary[1]);
                args.DefineEquipEvent(6, "давление 2 не измерено").DefineMeaning(CommonEventTypeEnum.Failure_PressureSensor, measureChannelDictionary[2]);
                args.DefineEquipEvent(5, "LB").DefineMeaning(CommonEventTypeEnum.LowBattery_Equip);
                // Events without DefineMeaning keep only their text and are not linked to a common
                // event type or channel.
                args.DefineEquipEvent(4, "RESET");
                args.DefineEquipEvent(3, "POWER-RESET").DefineMeaning(CommonEventTypeEnum.ExternalPowerLack_Equip);
                args.DefineEquipEvent(2, "факт ввода с клав-ры");
                args.DefineEquipEvent(1, "КЗ/обрыв линии 3").DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, measureChannelDictionary[3]);
            }
            else if (args.EquipEventGroup.Name.Contains("Ошибки_B"))
            {
                // Line faults, temperature range and low-flow bits are tied to channel 1 here and
                // to channel 2 in group C, following the channel numbering set in the constructor.
                args.DefineEquipEvent(7, "КЗ/обрыв линии 1").DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, measureChannelDictionary[1]);
                args.DefineEquipEvent(6, "max < t1 < min").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature, measureChannelDictionary[1]);
                args.DefineEquipEvent(5, "t1 – t2 < 0");
                args.DefineEquipEvent(4, "t1 - tхв < 0");
                args.DefineEquipEvent(3, "g1 < min");
                args.DefineEquipEvent(2, "g1 < пор").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, measureChannelDictionary[1]);
                args.DefineEquipEvent(1, "g2 < min");
                args.DefineEquipEvent(0, "g2 < пор").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, measureChannelDictionary[2]);
            }
            else if (args.EquipEventGroup.Name.Contains("Ошибки_C"))
            {
                args.DefineEquipEvent(7, "КЗ/обрыв линии 2").DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, measureChannelDictionary[2]);
                args.DefineEquipEvent(6, "max < t2 < min").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature, measureChannelDictionary[2]);
                // Events comparing two quantities are linked to both channels 1 and 2.
                args.DefineEquipEvent(5, "t1 – t2 < 3").DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_DifferenceOfTemperatures_Lo, measureChannelDictionary[1], measureChannelDictionary[2]);
                args.DefineEquipEvent(4, "t2 - tхв < 0");
                // Of the four flow-ratio bits, only "g2 > 1.04g1" is given a common event type.
                args.DefineEquipEvent(3, "g1 > 1.04g2");
                args.DefineEquipEvent(2, "1.04g2 > g1 > g2");
                args.DefineEquipEvent(1, "g2 > 1.04g1").DefineMeaning(CommonEventTypeEnum.ReverseMoreDirect_ExpenseWeight, measureChannelDictionary[1], measureChannelDictionary[2]);
                args.DefineEquipEvent(0, "1.04g1 > g2 > g1");
            }
        }

    }
}
