/*
 * Describes one equipment type, a computing unit read through a Modbus-based base class, and gives
 * the rest of the program its full model. The constructor declares capabilities, driver file,
 * connection types and register maps. It also defines the settings, one measure system with one
 * channel, two status-word event groups and eight archive tables. The overrides then validate the
 * version and settings, copy device responses into the settings, lay out the fields of the
 * time-keyed archives, turn the archive-interval code into a time span and name the status-word
 * bits. They look up MeasureParams and MeasureChannels by the names and numbers the constructor
 * defines, so those keys must stay in step.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace ObvaTo.Data
{
    /// <summary>
    /// Информация о типе оборудования вычислитель ИВК(ТЭР) версия 0 (76.63.00.02 и ниже)
    /// </summary>
    public sealed class EquipTypeInfo_Galleza_IVK_TER : EquipTypeInfoGallezaModbus
    {
        /// <summary>
        /// All definitions happen here, and the order matters: measure params and the channel are
        /// defined before the tables and event groups that refer to them by name.
        /// </summary>
        internal EquipTypeInfo_Galleza_IVK_TER(EquipTypeInfoSettings settings) : base(settings)
        {
            // Flags are combined, so this type offers both current parameter reading and archive
            // reading.
            Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;
            DriverFileName = "Ivkter.dll";
            // ASDV is registered for every connection case, while Ethernet_TFTP below is
            // registered only for the AsAlone case.
            SetConnectionType(ConnectionTypeEnum.ASDV, ConnectionTypeCaseEnum.All);

            SetConnectionType(ConnectionTypeEnum.Ethernet_TFTP, ConnectionTypeCaseEnum.AsAlone);
            AllowProtocolMerge = true;
            DataBufferSize = 240;

            // в группу 4 записать регистры, которые должны быть считаны отдельным запросом из-за их физического расположения в памяти
            // (не вошли в общую группу регистров с мгновенными значениями и отдельно считыватся не могут)
            Group4Registers = new ReadOnlyDictionary<int, int[]>(
                new Dictionary<int, int[]>
                {
                    [4] = new int[] { 32790 , 32794 }
                });
            // регистры, которых нет в приборе, чтобы при запросах не нарваться на исключения и Ошибку 2 на иных типах оборудования
            NotExistRegisters = new ReadOnlyDictionary<int, Range<int>[]>(
                new Dictionary<int, Range<int>[]>
                {
                    [3] = new Range<int>[]
                    {
                        new Range<int>(   6,    6 ),    // 45-я группа
                        new Range<int>(  46,   53 ),    // имя пользователя, 16 * 2 = 32
                        new Range<int>(  70,   70 ),    // пароль, 16 * 2 = 32
                        new Range<int>(  91,  513 ),    // строка 1-й подсистемы, 32 * 16 = 512 регистров;
                        new Range<int>( 522,  538 ),    // строка 1-й, 2-й, 3-й подсистем, 16 * 16 = 256 регистров;
                        new Range<int>( 543,  568 ),    // порт 1-й и 2-й подсистем, 26 регистров;
                        new Range<int>( 571,  574 ),    // сброс/запуск регистрации, 4 регистра;
                        new Range<int>( 653,  16383 ),
                        new Range<int>(16387, 16387 ),
                        new Range<int>(16397, 16660 ),  // мгновенные параметры 1-й и 2-й подсистем
                        new Range<int>(16663, 16895 ),  // часовые архивы 1-й и 2-й подсистем
                        new Range<int>(16905, 16907 ),  // посуточные архивы 1-й и 2-й подсистем
                        new Range<int>(16909, 16955 ),
                        new Range<int>(16968, 16984 ),  // суточные и месячные архивы 1-й и 2-й подсистем
                        new Range<int>(16991, 32767 ),
                        new Range<int>(32774, 33279 ),  // Удаленный доступ. Архивы
                        new Range<int>(33282, 33501 ),  // Удаленный доступ
                        new Range<int>(33516, 49151 ),
                    },
                    [4] = new Range<int>[]
                    {
                        new Range<int>(  22,  37 ),
                        new Range<int>(  39, 255 ),    // 4-я группа регистров уст
                        new Range<int>( 257, 263 ),    // по очереди 3, 4 и 5-я группа
                        new Range<int>( 265, 271 ),
                        new Range<int>( 273, 279 ),
                        new Range<int>( 281, 281 ),
                        new Range<int>( 284, 16383 ),
                        new Range<int>(16390, 16639 ),
                        new Range<int>(16641, 16648 ),  // строки 2-й и 3-й подсистем, 16 * 16 = 256 регистров;
                        new Range<int>(16653, 16656 ),  // порты 1-й и 2-й подсистем, 26 регистров;
                        new Range<int>(16662, 32789 ),
                        new Range<int>(32798, 32861 ),  // регистры сброса, 64 регистра;
                        new Range<int>(32870, 32877 ),  // регистры запуска, 8 регистров;
                        new Range<int>(32884, 49151 ),
                        new Range<int>(49188, 49203 ),  // универсальные входы, выходы и связь 1-й и 2-й подсистем, 16 регистров;
                        new Range<int>(49206, 49221 ),  // частота переключения дисплея 1-й и 2-й подсистем, 16 регистров;
                        new Range<int>(49226, 49253 ),  // алгоритмы усреднения расхода и скорости, 28 регистров;
                        new Range<int>(49256, 49271 ),  // импульсные выходы 1-й и 2-й подсистем, 16 регистров;
                    }
                });

            // The list has a single entry, so only one version can be chosen. Parameter id 82847
            // is the same id whose response OnProcessEquipSettingResponses writes into "Version".
            DefineSettings(new EquipSettingParam(82847, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.List)).values.Add("GALLEZA 76.63.00.02", "76.63.00.02 и ниже");
            // The serial number read under id 82803 goes to TempData, not to a named setting, so
            // OnCheckEquipSettings never checks it.
            DefineSettings(new EquipSettingParam(82803, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));
            {
                // The list keys start at "1". The response handler adds one to the raw device
                // value before storing it, so a raw 0 becomes 1 and shows as "л/мин", and a raw 3
                // becomes 4 and shows as "м3/ч".
                EquipSettingParam it = DefineSettings(new EquipSettingParam(82601, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Единицы измерения расхода", EquipSettingParamValueTypeEnum.List));
                it.values.Add("1", "л/мин");
                it.values.Add("2", "л/с");
                it.values.Add("3", "м3/с");
                it.values.Add("4", "м3/ч");
            }
            {
                // Same +1 shift as the flow units: a raw 1 is stored as 2, shown as "м3".
                EquipSettingParam it = DefineSettings(new EquipSettingParam(82602, EquipSettingParamPurposeEnum.All, null, "UnitCode2", "Единицы измерения объема", EquipSettingParamValueTypeEnum.List));
                it.values.Add("1", "л");
                it.values.Add("2", "м3");
            }
            {
                // Same +1 shift: a raw 0 is stored as 1, shown as "Ом".
                EquipSettingParam it = DefineSettings(new EquipSettingParam(82603, EquipSettingParamPurposeEnum.All, null, "UnitCode3", "Единицы измерения сопротивления", EquipSettingParamValueTypeEnum.List));
                it.values.Add("1", "Ом");
                it.values.Add("2", "кОм");
            }
            {
                // These keys are stored without any shift, and OnGetTableSpan turns the same
                // strings "7" to "19" into the span of the regular archive. A new entry here needs
                // a matching case there, or its span stays Empty.
                EquipSettingParam it = DefineSettings(new EquipSettingParam(82657, EquipSettingParamPurposeEnum.All, null, "UnitCode4", "Интервал архивирования", EquipSettingParamValueTypeEnum.List));
                it.values.Add("7", "5 мин");
                it.values.Add("8", "6 мин");
                it.values.Add("9", "10 мин");
                it.values.Add("10", "15 мин");
                it.values.Add("11", "20 мин");
                it.values.Add("12", "30 мин");
                it.values.Add("13", "1 час");
                it.values.Add("14", "2 часа");
                it.values.Add("15", "3 часа");
                it.values.Add("16", "4 часа");
                it.values.Add("17", "6 часов");
                it.values.Add("18", "8 часов");
                it.values.Add("19", "12 часов");
            }
            // This and the next setting have purpose Equip, not All. Their ids 82615 and 82616 are
            // reused just below as the ContractTime and ContractDay measure params.
            // OnCheckEquipSettings limits them to 0..23 and 1..28.
            DefineSettings(new EquipSettingParam(82615, EquipSettingParamPurposeEnum.Equip, null, "UnitCode5", "Контрактный час"));
            DefineSettings(new EquipSettingParam(82616, EquipSettingParamPurposeEnum.Equip, null, "UnitCode6", "Контрактный день"));
            // подсистема 1
            SchemeSystemType = SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.STV;

                // Defined without a measure system or channel, so the device time belongs to the
                // whole equipment.
                DefineMeasureParam(new MeasureParam("Time", 82669, CommonParamEnum.DateTime));
            // кт время - мгновенный
                DefineMeasureParam(new MeasureParam("ContractTime", 82615, CommonParamEnum.ContractTime));
            // кт дату - мгновенный
                DefineMeasureParam(new MeasureParam("ContractDay", 82616, CommonParamEnum.ContractDay));

            // System number 1 is the only measure system defined for this type.
            MeasureSystem ms1 = new MeasureSystem(1, "ИС");  // Измерительная система
            DefineMeasureSystem(ms1);
                {
                    // The channel group is registered before the channel that is built with it.
                    MeasureChannelGroup mcg = new MeasureChannelGroup();
                    DefineMeasureChannelGroup(mcg);
                    {
                        // Channel number 1 is the key that OnGetEquipEvents uses (chs[1]) to tie
                        // failure and overflow events to this channel. The four scheme channel
                        // types allow it in any of those schemes.
                        MeasureChannel mc = new MeasureChannel(mcg, 1, String.Format("Канал {0}", 1), ms1,
                            SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.Refill);
                        // Its params below are bound to the channel, while Tнер and the status
                        // words after the block are bound to the system.
                        DefineMeasureChannel(mc);
                        // Прямая сумма по модулю - мгновенный  (объём в прямом направлении)
                        DefineMeasureParam(new MeasureParam(mc, "Vплюс",  82804, CommonParamEnum.VolumeDirect, CommonParamEnum.Volume));
                        // Обратная сумма по модулю - мгновенный  (объём в обратном направлении)
                        DefineMeasureParam(new MeasureParam(mc, "Vминус", 82805, CommonParamEnum.VolumeReverse, CommonParamEnum.Volume));
                        // расход Q - мгновенный
                        DefineMeasureParam(new MeasureParam(mc, "Qср", 82830, CommonParamEnum.ExpenseVolume));
                        // Время по СС - мгновенный
                        DefineMeasureParam(new MeasureParam(mc, "Tсс", CommonParamEnum.TimeIdleSensorNotLinkChannel));
                    }
                    // Время по НЕРАСХОДУ - мгновенный
                    DefineMeasureParam(new MeasureParam(ms1, "Tнер", CommonParamGroupEnum.TimeIdle));
                    // Статусное слово – (0xXX XX XX XX) 
                    DefineMeasureParam(new MeasureParam(ms1, "НС", CommonParamEnum.StatusWord));
                    // The group name must start with "НС" and equal it exactly to get bits 8 and 9
                    // as power and link failures in OnGetEquipEvents.
                    DefineEquipEventGroup(MeasureParams["НС"], new EquipEventGroup("НС", BitNumberStyleEnum.BitNumber));
                    // Стековое Статусное слово - (0xXX XX XX XX) мгновенный
                    DefineMeasureParam(new MeasureParam(ms1, "НСтек", 82785, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
                    // "НСтек" also starts with "НС", so it shares bits 0..7 and takes the else
                    // branch in OnGetEquipEvents for bits 8..15.
                    DefineEquipEventGroup(MeasureParams["НСтек"], new EquipEventGroup("НСтек", BitNumberStyleEnum.BitNumber));
                }
            // часовой архив
            DefineTable(new TableInfo(82839, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1560, 0), null, null);
            // посуточный архив
            DefineTable(new TableInfo(82840, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 366, 0), Tables[82839], null);
            // месячный архив
            DefineTable(new TableInfo(82841, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 48, 0), Tables[82839], null);
            // регулярный архив
            DefineTable(new TableInfo(82842, TableKeyTypeEnum.Time, false, ArchiveTimeSpan.Empty, 1000, 0), Tables[82839], null);
            // архив переключений суточной фиксации
            DefineTable(new TableInfo(82843, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 0, 0), null, null);
            // архив переключений месячной фиксации
            DefineTable(new TableInfo(82844, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 0, 0), null, null);
            // архив событий контрольного Ти
            DefineTable(new TableInfo(82845, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 0, 0), null, null);
            // архив событий зашкаливания усиления
            DefineTable(new TableInfo(82846, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 0, 0), null, null);
        }

        /// <summary>
        /// Returns 0 for a supported version and -1 otherwise. Only parts 0, 1 and 3 are compared,
        /// so part 2 may be anything. If the parts come back as 76, 63, 0, 2 the result is 0. If
        /// they come back as 76, 63, 0, 3, or the parse gives null, the result is -1.
        /// </summary>
        protected override int OnGetVersionGroup(string version)
        {
            var v = GetVersionParts(version, 2, 4);
            return v != null && v[0] == 76 && v[1] == 63 && v[3] <= 2 ? 0 : -1; // на момент реализации прибор поддерживает версии 76.63.00.00 - 76.63.00.02
        }

        /// <summary>
        /// Problems are OR-ed into the result, so one call can report NoVersion and NoSettings
        /// together. Ok is returned only if every check passes.
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;
            // Uses the same version rule as OnGetVersionGroup, so any version it rejects marks the
            // settings as lacking a version.
            if (OnGetVersionGroup(equipSettings.Version) == -1)
                result |= EquipSettingsCheckResultEnum.NoVersion;
            // Any one of the six unit codes missing is enough to flag NoSettings.
            if (equipSettings["UnitCode1"] == null || equipSettings["UnitCode2"] == null || equipSettings["UnitCode3"] == null ||
                equipSettings["UnitCode4"] == null || equipSettings["UnitCode5"] == null || equipSettings["UnitCode6"] == null)
                result |= EquipSettingsCheckResultEnum.NoSettings;
            // Index 5 must be an hour from 0 to 23. For example, 24 flags NoSettings.
            if (equipSettings[5] < 0 || equipSettings[5] > 23)
                result |= EquipSettingsCheckResultEnum.NoSettings;
            // Index 6 must be a day from 1 to 28. For example, 29 or 31 flags NoSettings even
            // though such days exist in some months.
            if (equipSettings[6] < 1 || equipSettings[6] > 28)
                result |= EquipSettingsCheckResultEnum.NoSettings;
            return result;
        }

        /// <summary>
        /// Each response is parsed and sent by its ParamId to the matching setting. Ids without a
        /// case are skipped, and only the first parsed value is used.
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<ObvaTo.Data.Transport.RequestDef> responses)
        {
            foreach (var it in responses)
            {
                var data = ResponseData.Parse(it);
                switch (it.ParamId)
                {
                    case 82847:
                        esProcessInfo.EquipSettingsInfo["Version"] = data.Values[0];
                        break;
                    case 82803:
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = data.Values[0];
                        break;
                    case 82601:     // ед. измерения расхода
                        // Shifts the raw value by one so it matches the list keys of UnitCode1. A
                        // non-numeric value makes int.Parse throw, which ends the loop.
                        esProcessInfo.EquipSettingsInfo[1] = int.Parse(data.Values[0]) + 1;
                        break;
                    case 82602:     // ед. измерения Объема
                        esProcessInfo.EquipSettingsInfo[2] = int.Parse(data.Values[0]) + 1;
                        break;
                    case 82603:     // ед. измерения сопротивления
                        esProcessInfo.EquipSettingsInfo[3] = int.Parse(data.Values[0]) + 1;
                        break;
                    case 82657:     // интервал архивации регулярного архива
                        // Stored as the raw string so that OnGetTableSpan can match it directly
                        // against "7" to "19".
                        esProcessInfo.EquipSettingsInfo["UnitCode4"] = data.Values[0];
                        break;
                    case 82615:     // контрактный час
                        // Stored unshifted, so the raw hour is what OnCheckEquipSettings tests
                        // against 0..23.
                        esProcessInfo.EquipSettingsInfo["UnitCode5"] = data.Values[0];
                        break;
                    case 82616:     // контрактный день
                        // Stored unshifted, so the raw day is what OnCheckEquipSettings tests
                        // against 1..28.
                        esProcessInfo.EquipSettingsInfo["UnitCode6"] = data.Values[0];
                        break;
                }
            }
        }

        /// <summary>
        /// The hourly, daily, monthly and regular archives share one field layout. The four
        /// index-keyed event archives get no fields from this method.
        /// </summary>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            int paramId = args.Table.ParamId;
            switch (paramId)
            {
                // почасовая
                case 82839:
                // посуточная
                case 82840:
                // помесячная
                case 82841:
                // регулярная
                case 82842:
                    {
                        // The time field carries no measure param, unlike the fields that follow.
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                        // Volumes and the two time counters go through DefineMakeTotal, while Qср,
                        // Rизм and ПП are added as plain fields. The lookups need the param names
                        // defined in the constructor.
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Vплюс"], "Vплюс", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Vминус"], "Vминус", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["Qср"], "Qср", MeasureUnitTypeEnum.LiterMinute, TableFieldDataType.Double));
                        // Rизм has no measure param behind it, because none with that name is
                        // defined in the constructor.
                        args.Fields.Add(new TableFieldInfo("Rизм", MeasureUnitTypeEnum.Ohm, TableFieldDataType.Double));
                        // The status word is added through DefineEventPair, which links this field
                        // to the НС param and its event group.
                        args.DefineEventPair(new TableFieldInfo(MeasureParams["НС"], "НС", TableFieldDataType.UInt32));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tсс"], "Tсс", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tнер"], "Tнер", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo("ПП", TableFieldDataType.UInt32)); // 0 - не накоплен, 1 - сводился з посуточным, 2 - сводился с помесячным
                            }
                    break;
            }
        }

        /// <summary>
        /// Only the regular archive 82842 gets a span from the settings. Every other table, a null
        /// argument, or a code outside "7".."19" yields Empty.
        /// </summary>
        protected override ArchiveTimeSpan OnGetTableSpan(EquipSettingsInfo equipSettingsInfo, TableInfo tableInfo, TableParamInfo? tableParamInfo)
        {
            if (equipSettingsInfo != null && tableInfo != null && tableInfo.ParamId == 82842)// регулярная
            {
                switch (equipSettingsInfo["UnitCode4"])
                {
                    // Arguments read as hours, minutes and seconds, matching the labels of the
                    // UnitCode4 list. For example, "12" gives 0 h 30 min, labeled "30 мин".
                    case "7":
                        return ArchiveTimeSpan.FromTimes(0, 5, 0);
                    case "8":
                        return ArchiveTimeSpan.FromTimes(0, 6, 0);
                    case "9":
                        return ArchiveTimeSpan.FromTimes(0, 10, 0);
                    case "10":
                        return ArchiveTimeSpan.FromTimes(0, 15, 0);
                    case "11":
                        return ArchiveTimeSpan.FromTimes(0, 20, 0);
                    case "12":
                        return ArchiveTimeSpan.FromTimes(0, 30, 0);
                    case "13":
                        // From this code on the span is counted in whole hours, from 1 h for "13"
                        // up to 12 h for "19".
                        return ArchiveTimeSpan.FromTimes(1, 0, 0);
                    case "14":
                        return ArchiveTimeSpan.FromTimes(2, 0, 0);
                    case "15":
                        return ArchiveTimeSpan.FromTimes(3, 0, 0);
                    case "16":
                        return ArchiveTimeSpan.FromTimes(4, 0, 0);
                    case "17":
                        return ArchiveTimeSpan.FromTimes(6, 0, 0);
                    case "18":
                        return ArchiveTimeSpan.FromTimes(8, 0, 0);
                    case "19":
                        return ArchiveTimeSpan.FromTimes(12, 0, 0);
                }
            }
            return ArchiveTimeSpan.Empty;
        }

        /// <summary>
        /// Handles both status-word groups, since both names start with "НС", and leaves any other
        /// group without events.
        /// </summary>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            if (args.EquipEventGroup.Name.StartsWith("НС"))
            {
                // Channels are keyed by their Number. With the single channel defined in the
                // constructor, chs[1] is that channel.
                var chs = MeasureChannels.ToDictionary(it => it.Number);

                // Bits 0..7 mean the same in both groups. Only bits 4 and 5 are tied to common
                // event types for channel 1: sensor failure and flow above the maximum.
                args.DefineEquipEvent(0, "Ошибки работы токового выхода. Нарушение границ максимальной или минимальной уставки");    // НС
                args.DefineEquipEvent(1, "Некорректный входной сигнал, однократная ошибка");
                args.DefineEquipEvent(2, "Значение КР (Ки) универсального выхода №1 некорректно");
                args.DefineEquipEvent(3, "Значение КР (Ки) универсального выхода №2 некорректно");
                args.DefineEquipEvent(4, "Некорректный входной сигнал, многократная ошибка").DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, chs[1]);  // НС
                args.DefineEquipEvent(5, "Q > Qмакс – превышение наибольшего значения расхода").DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_ExpenseVolume_Hi, chs[1]);

                args.DefineEquipEvent(6, "Аппаратная неисправность прибора – нет промера опоры");
                args.DefineEquipEvent(7, "Рабочий режим без инициализации");

                // The exact name "НС" selects the plain status word. Any other "НС"-prefixed
                // group, here "НСтек", gets the stacked meanings of bits 8..15.
                if (args.EquipEventGroup.Name == "НС")
                {
                    // Bit 8 here, and bit 15 of the stacked word, both count as a flow-sensor
                    // failure on channel 1.
                    args.DefineEquipEvent(8, "Сбой связи").DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, chs[1]);
                    // Power failure is tied to the equipment as a whole, so no channel is passed.
                    args.DefineEquipEvent(9, "Сбой питания").DefineMeaning(CommonEventTypeEnum.Shutdown_Equip);
                }
                else
                {
                    #region Стековое статусное слово
                    // From here on the stacked word names bits 8..15. Only bit 15 is given a
                    // common meaning, and the rest stay plain text events.
                    args.DefineEquipEvent(8, "Пустая труба");           // НС
                    args.DefineEquipEvent(9, "Сопротивление вне диапазона");    // НС
                    args.DefineEquipEvent(10, "Расход вне диапазона");    // НС
                    args.DefineEquipEvent(11, "Q < Qmin");   // НС
                    args.DefineEquipEvent(12, "Q > Qmax");   // НС
                    args.DefineEquipEvent(13, "Зашкал усиления"); // НС
                    args.DefineEquipEvent(14, "Перегрев");        // НС
                    args.DefineEquipEvent(15, "Сбой связи с измерителем").DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, chs[1]);
                }
                    #endregion
            }
        }
    }
}
