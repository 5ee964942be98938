/*
 * Describes one device type to the shared equipment framework. The constructor registers measured
 * parameters, one measuring system with three channels, the device settings and nine archive
 * tables; the overridden hooks supply the remaining details later. Status-word parameters are
 * paired with event groups of the same name, and OnGetEquipEvents maps each bit of those words to
 * an event by matching that name. OnDefineTable lays out the record fields of each archive table,
 * choosing the layout by the same id constants the constructor used to register the tables.
 * Setting values read from the device are stored into EquipSettingsInfo by
 * OnProcessEquipSettingResponses, and the unit, check, version and contract-day hooks read from
 * it.
 */
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    public class EquipTypeInfo_TMK_N20 : EquipTypeInfoModbus
    {
        /// <summary>
        /// These nine archive ids act both as the keys passed to DefineTable and as the switch
        /// values in OnDefineTable. A value changed in one place must change in the other; an id
        /// OnDefineTable does not recognise gets a layout holding only the Time field.
        /// </summary>
        private const int HourlyArchive = 106719;
        private const int DailyArchive = 106720;
        private const int MonthlyArchive = 106721;
        private const int SummaryDailyArchive = 106724;
        private const int SummaryMonthlyArchive = 106725;
        private const int TotalDailyArchive = 106722;
        private const int TotalMonthlyArchive = 106723;
        /// <summary>
        /// LogArchive and NsArchive are keyed by index rather than time, and OnDefineTable gives
        /// them a separate fixed layout.
        /// </summary>
        private const int LogArchive = 106742;
        private const int NsArchive = 106823;

        /// <summary>
        /// The order of calls here matters. Each status word is looked up in MeasureParams by name
        /// right after it is defined, so the definition must come first. The system and the
        /// channels must also exist before any parameter that refers to them.
        /// </summary>
        public EquipTypeInfo_TMK_N20(EquipTypeInfoSettings settings) : base(settings)
        {
            Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;
            DriverFileName = string.Empty;

            SetConnectionGroupType(ConnectionGroupTypeEnum.ASDV, ConnectionTypeCaseEnum.All);

            SchemeSystemType = SchemeSystemTypeEnum.SO | SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.SV | SchemeSystemTypeEnum.STV;

            //Basic
            DefineMeasureParam(new MeasureParam("Time", 106607, CommonParamEnum.DateTime));
            // ContractDay uses the same id, 106727, as the UnitCode2 setting in
            // DefineEquipSettings. OnGetContractTimeInfo reads this value by the name
            // "ContractDay".
            DefineMeasureParam(new MeasureParam("ContractDay", 106727, CommonParamEnum.ContractDay));
            DefineMeasureParam(new MeasureParam("tхв", 106611, CommonParamEnum.TemperatureColdWater));
            DefineMeasureParam(new MeasureParam("Pхв", 106612, CommonParamEnum.PressureColdWater));
            DefineMeasureParam(new MeasureParam("Tвкл", 106608, CommonParamGroupEnum.TimeWork).SetIsNoDefault());
            DefineMeasureParam(new MeasureParam("Tвыкл", 106609, CommonParamEnum.TimeIdlePowerLack));

            //00 Слово состояния аппаратуры
            DefineMeasureParam(new MeasureParam("НС_апп", 106613, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            //15 Слово флагов внешних событий
            DefineMeasureParam(new MeasureParam("Флаги_вн_событий", 106614, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));

            //EquipEvents
            DefineEquipEventGroup(MeasureParams["НС_апп"], new EquipEventGroup("НС_апп", BitNumberStyleEnum.BitNumber));
            // OnGetEquipEvents compares against these group names as plain strings. Renaming a
            // group here without renaming it there leaves all of that group's bits without events.
            DefineEquipEventGroup(MeasureParams["Флаги_вн_событий"], new EquipEventGroup("Флаги_вн_событий", BitNumberStyleEnum.BitNumber));

            //System
            var sys = new MeasureSystem(1, $"ТС{1}");
            // The interpolated name resolves to "ТС1". Number 1 is the key that OnGetEquipEvents
            // uses in systems[1] for the system stop event.
            DefineMeasureSystem(sys);

            // The system's two status words follow the same pattern as the device words: each is
            // defined first and then paired with an event group of the same name.
            DefineMeasureParam(new MeasureParam(sys, "Кан_НС", 106628, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            DefineMeasureParam(new MeasureParam(sys, "НС_ТС", 106629, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));

            DefineEquipEventGroup(MeasureParams["Кан_НС"], new EquipEventGroup("Кан_НС", BitNumberStyleEnum.BitNumber));
            DefineEquipEventGroup(MeasureParams["НС_ТС"], new EquipEventGroup("НС_ТС", BitNumberStyleEnum.BitNumber));

            DefineMeasureParam(new MeasureParam(sys, "Tсоб_1", 106637));
            DefineMeasureParam(new MeasureParam(sys, "Tсоб_2", 106638));
            DefineMeasureParam(new MeasureParam(sys, "Tсоб_3", 106639));
            DefineMeasureParam(new MeasureParam(sys, "Tраб_ТС", 106635, CommonParamGroupEnum.TimeWork));
            DefineMeasureParam(new MeasureParam(sys, "Q", 106616, CommonParamGroupEnum.ThermalEnergyConsumed));
            DefineMeasureParam(new MeasureParam(sys, "W", 106622));
            DefineMeasureParam(new MeasureParam(sys, "Схема", 106640, CommonParamEnum.SchemeConsumption));

            //Channels
            var gr_1_2 = new MeasureChannelGroup();
            // All three channels go into this one group.
            DefineMeasureChannelGroup(gr_1_2);

            // Each array is indexed by channel number minus one, so entry 0 belongs to channel 1.
            // For example, i = 2 gives G[1] = 106618 and t[1] = 106631. Every array needs at least
            // as many entries as the loop has passes.
            int[] G = new int[] { 106617, 106618 };
            int[] V = new int[] { 106619, 106620 };
            int[] t = new int[] { 106630, 106631 };
            int[] P = new int[] { 106632, 106633 };
            int[] gm = new int[] { 106623, 106624 };
            int[] gv = new int[] { 106625, 106626 };

            MeasureChannel ch = null;

            for (int i = 1; i <= 2; i++)
            {
                // Channels 1 and 2 are tied to sys and allowed the listed scheme roles. Each
                // parameter name gets the channel number appended, giving G1, G2, t1, t2 and so
                // on. OnDefineTable and OnGetEquipEvents look the parameters up by these names.
                ch = new MeasureChannel(gr_1_2, i, $"Канал {i}", sys, new SchemeChannelTypeEnum[] {
                    SchemeChannelTypeEnum.SO_in,
                    SchemeChannelTypeEnum.SO_out,
                    SchemeChannelTypeEnum.SO_out_rev,
                    SchemeChannelTypeEnum.GVS_in,
                    SchemeChannelTypeEnum.GVS_out
                });
                DefineMeasureChannel(ch);

                DefineMeasureParam(new MeasureParam(ch, $"G{i}", G[i - 1], CommonParamEnum.Weight));
                DefineMeasureParam(new MeasureParam(ch, $"V{i}", V[i - 1], CommonParamEnum.Volume));
                DefineMeasureParam(new MeasureParam(ch, $"t{i}", t[i - 1], CommonParamEnum.Temperature));
                // The weighted-average temperature is created without an id number, unlike its
                // neighbours. OnDefineTable still maps it into interval records as t1ср_взв and
                // t2ср_взв.
                DefineMeasureParam(new MeasureParam(ch, $"t{i}ср_взв", CommonParamEnum.TemperatureAverage));
                DefineMeasureParam(new MeasureParam(ch, $"P{i}", P[i - 1], CommonParamEnum.Pressure));
                DefineMeasureParam(new MeasureParam(ch, $"gm{i}", gm[i - 1], CommonParamEnum.ExpenseWeight));
                DefineMeasureParam(new MeasureParam(ch, $"gv{i}", gv[i - 1], CommonParamEnum.ExpenseVolume));
            }

            // Channel 3 is built outside the loop because it has no system (null is passed) and a
            // different set of scheme roles. Only three parameters are defined for it: operating
            // time, volume and volume flow.
            int channelNumber = 3;
            ch = new MeasureChannel(gr_1_2, channelNumber, $"Канал {channelNumber}", null, new SchemeChannelTypeEnum[] {
                    SchemeChannelTypeEnum.GVS_in,
                    SchemeChannelTypeEnum.HVS,
                    SchemeChannelTypeEnum.STV,
                    SchemeChannelTypeEnum.Refill
                });
            // Channel 3 joins the same group as channels 1 and 2, so MeasureChannels ends up
            // holding numbers 1, 2 and 3, the keys OnGetEquipEvents indexes.
            DefineMeasureChannel(ch);

            DefineMeasureParam(new MeasureParam(ch, "Tраб_V3", 106636, CommonParamEnum.TimeWorkChannel));
            DefineMeasureParam(new MeasureParam(ch, "V3", 106621, CommonParamEnum.Volume));
            DefineMeasureParam(new MeasureParam(ch, "gv3", 106627, CommonParamEnum.ExpenseVolume));

            // The settings are registered before the archive tables. Each setting's id and name
            // must line up with OnProcessEquipSettingResponses.
            DefineEquipSettings();

            // The total tables are registered with ArchiveTypeEnum.Day or Month, just like the
            // interval tables. Only their ids tell OnDefineTable to give them the running-total
            // layout instead.
            DefineTable(new TableInfo(HourlyArchive, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1600));
            DefineTable(new TableInfo(DailyArchive, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 730));
            DefineTable(new TableInfo(MonthlyArchive, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 48));
            DefineTable(new TableInfo(TotalDailyArchive, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 730));
            DefineTable(new TableInfo(TotalMonthlyArchive, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 48));
            DefineTable(new TableInfo(SummaryDailyArchive, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 730));
            DefineTable(new TableInfo(SummaryMonthlyArchive, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 48));
            // The log and status tables use Index keys and ArchiveTypeEnum.None. Their records
            // start with an Index field rather than a period time.
            DefineTable(new TableInfo(LogArchive, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 3000));
            DefineTable(new TableInfo(NsArchive, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 3000));
        }

        /// <summary>
        /// Registers five device settings. Each id must match a case in
        /// OnProcessEquipSettingResponses, and each name must match the key written there;
        /// otherwise the value read from the device is never stored.
        /// </summary>
        private void DefineEquipSettings()
        {
            // Version is marked read-only on the object that DefineSettings returns.
            // OnGetSoftwareVersion later extracts the version part from its text.
            DefineSettings(new EquipSettingParam(106687, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.String))
                .ReadOnly = true;

            // OnProcessEquipSettingResponses writes the serial number into TempData, not into the
            // main settings entries where the other four values go.
            DefineSettings(new EquipSettingParam(106688, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));

            {
                // For list settings, the keys in values are the raw device codes and the values
                // are the display texts. Code "0" shows Гкал and "1" shows ГДж;
                // GetTableFieldSettings maps codes 0 and 1 of Units1 to the same two units.
                var param = DefineSettings(new EquipSettingParam(106726, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Единицы измерения тепловой энергии", EquipSettingParamValueTypeEnum.List));
                param.values.Add("0", "Гкал");
                param.values.Add("1", "ГДж");
            }

            // The contract day is stored as a free string rather than a list, so any text can
            // arrive here. OnGetContractTimeInfo falls back to day 1 for anything that is not a
            // number from 1 to 31.
            DefineSettings(new EquipSettingParam(106727, EquipSettingParamPurposeEnum.All, null, "UnitCode2", "Контрактный день", EquipSettingParamValueTypeEnum.String));

            {
                // Eleven scheme codes, "0" to "10", map to the displayed scheme labels. For
                // example, a device code of 7 is shown as 3.1.
                var param = DefineSettings(new EquipSettingParam(106728, EquipSettingParamPurposeEnum.All, null, "UnitCode3", "Схема измерения", EquipSettingParamValueTypeEnum.List));
                param.values.Add("0", "1.1");
                param.values.Add("1", "1.2");
                param.values.Add("2", "1.3");
                param.values.Add("3", "1.4");
                param.values.Add("4", "2.1");
                param.values.Add("5", "2.2");
                param.values.Add("6", "2.3");
                param.values.Add("7", "3.1");
                param.values.Add("8", "3.2");
                param.values.Add("9", "4.1");
                param.values.Add("10", "4.2");
            }
        }

        /// <summary>
        /// Each response is parsed on its own, and its first value is stored under the setting name
        /// that matches its ParamId. Responses with any other id are skipped. If the same id
        /// arrives twice, the later value overwrites the earlier one.
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            foreach (var response in responses)
            {
                var conv = ResponseData.Parse(response);

                switch (response.ParamId)
                {
                    case 106687:
                        esProcessInfo.EquipSettingsInfo["Version"] = conv.Values[0];
                        break;
                    case 106688:
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = conv.Values[0];
                        break;
                    case 106726:
                        esProcessInfo.EquipSettingsInfo["UnitCode1"] = conv.Values[0];
                        break;
                    case 106727:
                        esProcessInfo.EquipSettingsInfo["UnitCode2"] = conv.Values[0];
                        break;
                    case 106728:
                        esProcessInfo.EquipSettingsInfo["UnitCode3"] = conv.Values[0];
                        break;
                }
            }
        }

        /// <summary>
        /// Extracts the part of the version text shaped like "digits.digits Ver digits.digits". For
        /// example, "XX 2.10 Ver 1.05 build" yields "2.10 Ver 1.05".
        /// </summary>
        public override string OnGetSoftwareVersion(EquipSettingsInfo equipSettingsInfo)
        {
            return StringHelper.RegexMatch(equipSettingsInfo.Version, @"\d+\.\d+ Ver \d+\.\d+");
        }

        /// <summary>
        /// The result starts as Ok, and NoSettings is OR-ed in when a check fails. The loop stops
        /// at the first negative value among entries 1 to 3, because one hit already sets the flag.
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;

            for (int channelNumber = 1; channelNumber <= 3; channelNumber++)
            {
                if (equipSettings[channelNumber] < 0)
                {
                    result |= EquipSettingsCheckResultEnum.NoSettings;
                    break;
                }
            }

            // Entry 2 must also lie between 1 and 31. For example, entry 2 = 0 or 32 gives
            // NoSettings, while entries 5, 15 and 0 give Ok. OR-ing the flag a second time after
            // the loop has set it leaves the result unchanged.
            if (equipSettings[2] < 1 || equipSettings[2] > 31)
                result |= EquipSettingsCheckResultEnum.NoSettings;            

            return result;
        }

        /// <summary>
        /// Defines bit numbers and texts for the group named in args, choosing the branch by that
        /// name. DefineMeaning attaches a common event type and, where given, the channel or system
        /// the event belongs to. Bits that are not listed, such as bit 12 in НС_апп and НС_ТС, get
        /// no event.
        /// </summary>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            // Systems and channels are keyed by Number so events can refer to channels 1 to 3 and
            // system 1 directly. ToDictionary throws if two items share a number. channels[n]
            // throws KeyNotFoundException if no channel n was defined in the constructor.
            var systems = MeasureSystems.ToDictionary(it => it.Number);
            var channels = MeasureChannels.ToDictionary(it => it.Number);

            if (args.EquipEventGroup.Name == "НС_апп")
            {
                // Bits without DefineMeaning, such as bits 0 and 15 here, are only named and get
                // no common event type.
                args.DefineEquipEvent(0, "Сброс питания");
                args.DefineEquipEvent(1, "Системный сброс").DefineMeaning(CommonEventTypeEnum.Failure_Equip);
                args.DefineEquipEvent(2, "Отказ АЦП").DefineMeaning(CommonEventTypeEnum.Failure_Equip);
                args.DefineEquipEvent(3, "Отказ RTC").DefineMeaning(CommonEventTypeEnum.Failure_Equip);
                args.DefineEquipEvent(4, "Восстановление данных в EEPROM").DefineMeaning(CommonEventTypeEnum.Failure_Equip);
                args.DefineEquipEvent(5, "Сбой данных в EEPROM").DefineMeaning(CommonEventTypeEnum.Failure_Equip);
                args.DefineEquipEvent(6, "Восстановление данных в DATAFLASH").DefineMeaning(CommonEventTypeEnum.Failure_Equip);
                args.DefineEquipEvent(7, "Сбой данных в DATAFLASH").DefineMeaning(CommonEventTypeEnum.Failure_Equip);
                args.DefineEquipEvent(8, "Сбой данных во FLASH").DefineMeaning(CommonEventTypeEnum.Failure_Equip);
                args.DefineEquipEvent(9, "Режим \"ПОВЕРКА\"").DefineMeaning(CommonEventTypeEnum.OutOfWorkMode_Equip);
                args.DefineEquipEvent(10, "Режим \"НАСТРОЙКА\"").DefineMeaning(CommonEventTypeEnum.OutOfWorkMode_Equip);
                args.DefineEquipEvent(11, "Режим \"КАЛИБРОВКА\"").DefineMeaning(CommonEventTypeEnum.OutOfWorkMode_Equip);
                args.DefineEquipEvent(13, "Отсутствие питания").DefineMeaning(CommonEventTypeEnum.Shutdown_Equip);
                args.DefineEquipEvent(14, "Разряд батареи").DefineMeaning(CommonEventTypeEnum.LowBattery_Equip);
                args.DefineEquipEvent(15, "Внешнее питание");
            }
            else if (args.EquipEventGroup.Name == "Кан_НС")
            {
                // Bits 0 to 11 come in threes, one per channel, so bit k belongs to channel k mod
                // 3 + 1. For example, bit 7 is the low-range flow event of channel 2. Bits 9 to 11
                // carry names only.
                args.DefineEquipEvent(0, "Отказ ПР1").DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, channels[1]);
                args.DefineEquipEvent(1, "Отказ ПР2").DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, channels[2]);
                args.DefineEquipEvent(2, "Отказ ПР3").DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, channels[3]);
                args.DefineEquipEvent(3, "g1 > g_вп1").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, channels[1]);
                args.DefineEquipEvent(4, "g2 > g_вп2").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, channels[2]);
                args.DefineEquipEvent(5, "g3 > g_вп3").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, channels[3]);
                args.DefineEquipEvent(6, "g_мин1 < g1 < g_нп1").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, channels[1]);
                args.DefineEquipEvent(7, "g_мин2 < g2 < g_нп2").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, channels[2]);
                args.DefineEquipEvent(8, "g_мин3 < g3 < g_нп3").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, channels[3]);
                args.DefineEquipEvent(9, "g1 < g_мин1");
                args.DefineEquipEvent(10, "g2 < g_мин2");
                args.DefineEquipEvent(11, "g3 < g_мин3");
                // From bit 12 on, events come in pairs for channels 1 and 2 only, because channel
                // 3 has no temperature or pressure parameters.
                args.DefineEquipEvent(12, "Отказ ПT1").DefineMeaning(CommonEventTypeEnum.Failure_TemperatureSensor, channels[1]);
                args.DefineEquipEvent(13, "Отказ ПT2").DefineMeaning(CommonEventTypeEnum.Failure_TemperatureSensor, channels[2]);
                args.DefineEquipEvent(14, "t1 > t_вп1, t1 < t_нп1").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature, channels[1]);
                args.DefineEquipEvent(15, "t2 > t_вп2, t2 < t_нп2").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature, channels[2]);
                args.DefineEquipEvent(16, "Отказ ПД1").DefineMeaning(CommonEventTypeEnum.Failure_PressureSensor, channels[1]);
                args.DefineEquipEvent(17, "Отказ ПД2").DefineMeaning(CommonEventTypeEnum.Failure_PressureSensor, channels[2]);
                args.DefineEquipEvent(18, "P1 > P_вп1, Р1 < Р_нп1").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Pressure, channels[1]);
                args.DefineEquipEvent(19, "P2 > P_вп2, Р2 < Р_нп2").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Pressure, channels[2]);
            }
            else if (args.EquipEventGroup.Name == "НС_ТС")
            {
                args.DefineEquipEvent(0, "Внешнее событие 1");
                args.DefineEquipEvent(1, "t1 < tхв");
                args.DefineEquipEvent(2, "t2 < tхв");
                args.DefineEquipEvent(3, "dt1 < 0");
                args.DefineEquipEvent(4, "dt1 < dt_нп1").DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_DifferenceOfTemperatures_Lo);
                args.DefineEquipEvent(5, "g1*Kпр > g2 > g1");
                // Of the four flow-comparison bits, only bit 6 carries a meaning; it receives
                // channel 1 and channel 2 in that order. The mirrored bits 7 and 8 are names only.
                args.DefineEquipEvent(6, "g2 > g1*Kпр").DefineMeaning(CommonEventTypeEnum.ReverseMoreDirect_ExpenseWeight, channels[1], channels[2]);
                args.DefineEquipEvent(7, "g2*Kпр > g1 > g2");
                args.DefineEquipEvent(8, "g1 > g2*Kпр");
                args.DefineEquipEvent(9, "Событие 1");
                args.DefineEquipEvent(10, "Событие 2");
                args.DefineEquipEvent(11, "Событие 3");
                args.DefineEquipEvent(13, "Останов V3").DefineMeaning(CommonEventTypeEnum.Stop_Channel, channels[3]);
                args.DefineEquipEvent(14, "W=Wдог");
                // The system stop event is attached to system 1 rather than to a channel. The stop
                // event for V3 above is attached to channel 3.
                args.DefineEquipEvent(15, "Останов ТС").DefineMeaning(CommonEventTypeEnum.Stop_System, systems[1]);
            }
            else if (args.EquipEventGroup.Name == "Флаги_вн_событий")
            {
                // The external-event flags word gets names only, for bits 0 to 5, with no common
                // event types.
                args.DefineEquipEvent(0, "Сигнал на входе DIN1");
                args.DefineEquipEvent(1, "Сигнал на входе DIN2");
                args.DefineEquipEvent(2, "Сигнал на входе DIN3");
                args.DefineEquipEvent(3, "Сигнал на входе DIN4");
                args.DefineEquipEvent(4, "Летний период");
                args.DefineEquipEvent(5, "Зимний период");
            }
        }

        /// <summary>
        /// Overrides only fields that have settings in the thermal-energy unit group, such as Q and
        /// Q_итог. Units1 = 0 selects GigaCalorie and 1 selects GigaJoule. Any other code, fields
        /// with null Settings, and all other fields fall through to the base class.
        /// </summary>
        public override TableFieldSettings GetTableFieldSettings(TableFieldInfo tableField, EquipSettingsInfo equipSettings)
        {
            if (tableField.Settings != null && tableField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.ThermalEnergy)
            {
                switch (equipSettings.Units1)
                {
                    case 0:
                        return new TableFieldSettings(MeasureUnitTypeEnum.GigaCalorie);
                    case 1:
                        return new TableFieldSettings(MeasureUnitTypeEnum.GigaJoule);
                }
            }

            return base.GetTableFieldSettings(tableField, equipSettings);
        }

        /// <summary>
        /// Builds the field list of one archive record, chosen by table id. Each RealDeviceDataType
        /// gives a raw type, its byte size and a position that steps by that size. The log and
        /// status tables get an index layout and return early. All other tables start with Time;
        /// interval tables add per-period values and events, and total tables add running totals.
        /// The two summary tables appear in both lists and so get both blocks.
        /// </summary>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            // LogArchive and NsArchive share the Index and Время fields. They differ only in the
            // names and types of the three fields at positions 6, 8 and 12.
            if (args.Table.ParamId == LogArchive || args.Table.ParamId == NsArchive)
            {
                args.Fields.Add(new TableFieldInfo("Index", TableFieldDataType.Int32));
                // Время is a DateTime field with no raw device type given, unlike the three fields
                // after it.
                args.Fields.Add(new TableFieldInfo("Время", typeof(System.DateTime)));

                if (args.Table.ParamId == NsArchive)
                {
                    args.Fields.Add(new TableFieldInfo("Тип_НС", TableFieldDataType.UInt16, new RealDeviceDataType(typeof(ushort), 2, 6)));
                    args.Fields.Add(new TableFieldInfo("Установленные_НС", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(uint), 4, 8)));
                    args.Fields.Add(new TableFieldInfo("Снятые_НС", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(uint), 4, 12)));
                }
                else
                {
                    args.Fields.Add(new TableFieldInfo("Индекс_и_тип_параметра", TableFieldDataType.UInt16, new RealDeviceDataType(typeof(ushort), 2, 6)));
                    args.Fields.Add(new TableFieldInfo("Старое_значение", TableFieldDataType.Int32, new RealDeviceDataType(typeof(int), 4, 8)));
                    args.Fields.Add(new TableFieldInfo("Новое_значение", TableFieldDataType.Int32, new RealDeviceDataType(typeof(int), 4, 12)));
                }

                // Returning here keeps these two tables out of the Time field and out of both
                // blocks below.
                return;
            }

            args.Fields.Add(new TableFieldInfo("Time", typeof(System.DateTime)));

            // The five interval tables share one layout, with every ternary position in the hourly
            // table two lower than in the others. The gap comes from Tвкл and Tвыкл: in the hourly
            // table they take one byte each, at 4 and 5, but two bytes each, at 4 and 6,
            // elsewhere. So tхв sits at 6 in hourly records and at 8 in daily ones.
            if (args.Table.ParamId == HourlyArchive ||
                args.Table.ParamId == DailyArchive ||
                args.Table.ParamId == MonthlyArchive ||
                args.Table.ParamId == SummaryDailyArchive ||
                args.Table.ParamId == SummaryMonthlyArchive)
            {
                //Measurments
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Q"], "Q", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, args.Table.ParamId == HourlyArchive ? 13 : 15)));
                // The accumulated quantities are four-byte floats placed four apart and go through
                // DefineMakeTotal. The instantaneous temperatures and pressures below are added as
                // plain fields.
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["G1"], "G1", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, args.Table.ParamId == HourlyArchive ? 17 : 19)));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["G2"], "G2", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, args.Table.ParamId == HourlyArchive ? 21 : 23)));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V1"], "V1", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, args.Table.ParamId == HourlyArchive ? 25 : 27)));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V2"], "V2", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, args.Table.ParamId == HourlyArchive ? 29 : 31)));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V3"], "V3", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, args.Table.ParamId == HourlyArchive ? 33 : 35)));

                // Temperatures are signed 16-bit values divided by 100, so a raw 6543 becomes
                // 65.43 °C and a raw -150 becomes -1.50 °C. Pressures use the ZeroValue_1_000
                // divisor instead.
                args.Fields.Add(new TableFieldInfo(MeasureParams["t1"], "t1", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, args.Table.ParamId == HourlyArchive ? 37 : 39)));
                args.Fields.Add(new TableFieldInfo(MeasureParams["t2"], "t2", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, args.Table.ParamId == HourlyArchive ? 39 : 41)));
                args.Fields.Add(new TableFieldInfo(MeasureParams["t1ср_взв"], "t1ср_взв", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, args.Table.ParamId == HourlyArchive ? 41 : 43)));
                args.Fields.Add(new TableFieldInfo(MeasureParams["t2ср_взв"], "t2ср_взв", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, args.Table.ParamId == HourlyArchive ? 43 : 45)));
                args.Fields.Add(new TableFieldInfo(MeasureParams["P1"], "P1", MeasureUnitTypeEnum.KiloGramForceSquareCentimeter, new ConvertInfo(ConvertTypeEnum.Divide, ZeroValue_1_000), TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, args.Table.ParamId == HourlyArchive ? 45 : 47)));
                args.Fields.Add(new TableFieldInfo(MeasureParams["P2"], "P2", MeasureUnitTypeEnum.KiloGramForceSquareCentimeter, new ConvertInfo(ConvertTypeEnum.Divide, ZeroValue_1_000), TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, args.Table.ParamId == HourlyArchive ? 47 : 49)));
                args.Fields.Add(new TableFieldInfo(MeasureParams["tхв"], "tхв", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, args.Table.ParamId == HourlyArchive ? 6 : 8)));
                args.Fields.Add(new TableFieldInfo(MeasureParams["Pхв"], "Pхв", MeasureUnitTypeEnum.KiloGramForceSquareCentimeter, new ConvertInfo(ConvertTypeEnum.Divide, ZeroValue_1_000), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, args.Table.ParamId == HourlyArchive ? 8 : 10)));

                if (args.Table.ParamId == HourlyArchive)
                {
                    // In hourly records the on and off minutes are one byte each, so a value can
                    // be at most 255. The other tables use two bytes, allowing values up to 65535.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tвкл"], "Tвкл", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(byte), 1, 4)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tвыкл"], "Tвыкл", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(byte), 1, 5)));
                }
                else
                {
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tвкл"], "Tвкл", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 4)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tвыкл"], "Tвыкл", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 6)));
                }

                if (args.Table.ParamId == HourlyArchive)
                {
                    // Event and operating times follow the same split as Tвкл and Tвыкл. They take
                    // one byte each at positions 56 to 60 in hourly records, and two bytes each at
                    // 58 to 66 in daily, monthly and summary records.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tсоб_1"], "Tсоб_1", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(byte), 1, 56)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tсоб_2"], "Tсоб_2", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(byte), 1, 57)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tсоб_3"], "Tсоб_3", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(byte), 1, 58)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tраб_ТС"], "Tраб_ТС", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(byte), 1, 59)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tраб_V3"], "Tраб_V3", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(byte), 1, 60)));
                }

                if (args.Table.ParamId == DailyArchive ||
                    args.Table.ParamId == MonthlyArchive ||
                    args.Table.ParamId == SummaryDailyArchive ||
                    args.Table.ParamId == SummaryMonthlyArchive)
                {
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tсоб_1"], "Tсоб_1", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 58)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tсоб_2"], "Tсоб_2", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 60)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tсоб_3"], "Tсоб_3", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 62)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tраб_ТС"], "Tраб_ТС", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 64)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tраб_V3"], "Tраб_V3", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 66)));
                }

                // Схема is a single byte stored as Byte, with no conversion.
                args.Fields.Add(new TableFieldInfo(MeasureParams["Схема"], "Схема", TableFieldDataType.Byte, new RealDeviceDataType(typeof(byte), 1, args.Table.ParamId == HourlyArchive ? 49 : 51)));

                //Events
                args.DefineEventPair(new TableFieldInfo(MeasureParams["НС_апп"], "НС_апп", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(ushort), 2, args.Table.ParamId == HourlyArchive ? 10 : 12)));
                // The four status words become event pairs, each read with its own width: НС_апп
                // and НС_ТС two bytes, Кан_НС four bytes and the flags word one byte. Each is
                // looked up in MeasureParams by the name used in the constructor.
                args.DefineEventPair(new TableFieldInfo(MeasureParams["Флаги_вн_событий"], "Флаги_вн_событий", TableFieldDataType.Byte, new RealDeviceDataType(typeof(byte), 1, args.Table.ParamId == HourlyArchive ? 12 : 14)));
                args.DefineEventPair(new TableFieldInfo(MeasureParams["Кан_НС"], "Кан_НС", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(uint), 4, args.Table.ParamId == HourlyArchive ? 50 : 52)));
                args.DefineEventPair(new TableFieldInfo(MeasureParams["НС_ТС"], "НС_ТС", TableFieldDataType.UInt32, new RealDeviceDataType(typeof(ushort), 2, args.Table.ParamId == HourlyArchive ? 54 : 56)));
            }

            // Running totals sit at fixed positions 72 to 120, four bytes apart, in all four total
            // and summary tables, so no hourly branch is needed. Each goes to DefineMakeDelta with
            // a second value: ZeroValue_UInt32 for minute counters and 200000000 for float
            // quantities.
            if (args.Table.ParamId == TotalDailyArchive ||
                args.Table.ParamId == TotalMonthlyArchive ||
                args.Table.ParamId == SummaryDailyArchive ||
                args.Table.ParamId == SummaryMonthlyArchive)
            {
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tвкл"], "Tвкл_итог", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 72)), ZeroValue_UInt32);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tвыкл"], "Tвыкл_итог", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 76)), ZeroValue_UInt32);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Q"], "Q_итог", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 80)), 200000000);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["G1"], "G1_итог", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 84)), 200000000);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["G2"], "G2_итог", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 88)), 200000000);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V1"], "V1_итог", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 92)), 200000000);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V2"], "V2_итог", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 96)), 200000000);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V3"], "V3_итог", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, 100)), 200000000);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tсоб_1"], "Tсоб_1_итог", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 104)), ZeroValue_UInt32);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tсоб_2"], "Tсоб_2_итог", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 108)), ZeroValue_UInt32);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tсоб_3"], "Tсоб_3_итог", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 112)), ZeroValue_UInt32);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tраб_ТС"], "Tраб_ТС_итог", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 116)), ZeroValue_UInt32);
                args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tраб_V3"], "Tраб_V3_итог", MeasureUnitTypeEnum.Minute, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 120)), ZeroValue_UInt32);
            }
        }

        /// <summary>
        /// Every table, whatever its id, reports row times as the end of the interval.
        /// </summary>
        protected override TableRowTimeTypeEnum OnGetTableRowTimeType(TableInfo tableInfo)
        {
            return TableRowTimeTypeEnum.EndOfInterval;
        }

        /// <summary>
        /// Starts from day 1 and replaces it only when the ContractDay value parses as an integer
        /// from 1 to 31. A null value, "0", "32" or "abc" all keep day 1.
        /// </summary>
        protected override ContractTimeInfo OnGetContractTimeInfo(EquipSettingsInfo equipSettingsInfo)
        {
            int day = 1;

            string value = GetMeasureParamValueFromEquipSettings("ContractDay", equipSettingsInfo);
            if (value != null)
            {
                int dayValue;

                if (int.TryParse(value, out dayValue) && dayValue >= 1 && dayValue <= 31)
                {
                    // The stored day is moved forward by one, so "15" gives 16 and "30" gives 31.
                    // Day 31 wraps to 1 instead of becoming 32.
                    day = (dayValue == 31) ? 1 : dayValue + 1;
                }
            }

            return new ContractTimeInfo(1, day, System.TimeSpan.Zero);
        }
    }
}
