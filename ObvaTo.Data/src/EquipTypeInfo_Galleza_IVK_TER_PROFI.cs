/*
 * Describes one device type to the equipment framework. The constructor registers connection
 * modes, register maps, settings, measured parameters, status-word event groups and archive
 * tables, and the overrides answer the questions the base class asks later. Settings read from the
 * device pass through OnProcessEquipSettingResponses into an EquipSettingsInfo.
 * OnCheckEquipSettings then validates that object, and OnGetTableSpan reads it to get the
 * minute-archive interval. The constructor's steps depend on each other: parameters are looked up
 * by name in MeasureParams right after they are defined, and the hour table must exist before
 * other tables reference Tables[68579].
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    /// <summary>
    /// Информация о типе оборудования «ИВК «ТЭР»-ПРОФИ».
    /// </summary>
    public sealed class EquipTypeInfo_Galleza_IVK_TER_PROFI : EquipTypeInfoGallezaModbus
    {
        /// <summary>
        /// Конструктор, определяющий все данные, необходимые для взаимодействия с оборудованием.
        /// </summary>
        internal EquipTypeInfo_Galleza_IVK_TER_PROFI(EquipTypeInfoSettings settings)
            : base(settings)
        {
            // Flags are combined with |, so the type declares both live parameters and archives.
            Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;
            DriverFileName = "Ivkter.dll";       // Имя dll конвертера.

            SetConnectionType(ConnectionTypeEnum.ASDV);
            // The Ethernet_TFTP connection is registered with the AsAlone case, while ASDV is
            // registered with the default case.
            SetConnectionType(ConnectionTypeEnum.Ethernet_TFTP, ConnectionTypeCaseEnum.AsAlone);

            AllowProtocolMerge = true;  // Разрешается объединять пакеты в протоколе ANSI.
            DataBufferSize = 240;

            // Key 4 matches a key of NotExistRegisters below, so both maps are indexed by the same
            // register-table numbers.
            Group4Registers = new ReadOnlyDictionary<int, int[]>(new Dictionary<int, int[]>
            {
                [4] = new int[] { 32790,  32794 }
            });

            // Each Range lists addresses that are absent from the device. A pair with equal ends,
            // such as (6, 6) or (70, 70), marks one address. Keys 3 and 4 select the register
            // table the ranges belong to.
            NotExistRegisters = new ReadOnlyDictionary<int, Range<int>[]>(new Dictionary<int, Range<int>[]>
            {
                [3] = new Range<int>[] { new Range<int>(   6,    6), new Range<int>(  46,   53),   new Range<int>(  70,  70),   new Range<int>(  91,  513),
                                         new Range<int>( 522,  538), new Range<int>( 543,  568),   new Range<int>( 571,  574),   new Range<int>( 653,16383),
                                         new Range<int>(16387,16387),new Range<int>(16397,16660),  new Range<int>(16663,16895), new Range<int>(16905,16907),
                                         new Range<int>(16909,16955),new Range<int>(16968,16984),  new Range<int>(16991,32767), new Range<int>(32774,33279),
                                         new Range<int>(33282,33501),new Range<int>(33516,49151) },
                [4] = new Range<int>[] { new Range<int>(  22,  37), new Range<int>(  39,  255), new Range<int>( 257,  263),   new Range<int>( 265,  271),
                                         new Range<int>( 273, 279), new Range<int>( 281,  281), new Range<int>( 284,16383),   new Range<int>(16390,16639),
                                         new Range<int>(16641,16648),new Range<int>(16653,16656),new Range<int>(16662,32789), new Range<int>(32798,32861),
                                         new Range<int>(32870,32877),new Range<int>(32884,49151),new Range<int>(49188,49203), new Range<int>(49206,49221),
                                         new Range<int>(49226,49253),new Range<int>(49256,49271) }
            });

            // The list has a single entry. Its key is the version text, which
            // OnProcessEquipSettingResponses stores under "Version" when the device answers
            // parameter 68587.
            DefineSettings(new EquipSettingParam(68587, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.List))
                .values.Add("GALLEZA 76.63.00.03", "76.63.00.03 и выше");

            // The serial number is defined as a setting, but responses store it in TempData, so
            // OnCheckEquipSettings never checks it.
            DefineSettings(new EquipSettingParam(68543, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));

            EquipSettingParam eqtParam;
            // List codes start at 1, but OnProcessEquipSettingResponses writes the raw device
            // value plus one through index 1. A raw 0 therefore becomes code 1 (л/мин) and a raw 3
            // becomes code 4 (м3/ч). UnitCode2 and UnitCode3 below use the same shift through
            // indexes 2 and 3.
            eqtParam = DefineSettings(new EquipSettingParam(68341, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Единицы измерения расхода", EquipSettingParamValueTypeEnum.List));
            eqtParam.values.Add("1", "л/мин");
            eqtParam.values.Add("2", "л/с");
            eqtParam.values.Add("3", "м3/с");
            eqtParam.values.Add("4", "м3/ч");

            eqtParam = DefineSettings(new EquipSettingParam(68342, EquipSettingParamPurposeEnum.All, null, "UnitCode2", "Единицы измерения объема", EquipSettingParamValueTypeEnum.List));
            eqtParam.values.Add("1", "л");
            eqtParam.values.Add("2", "м3");

            eqtParam = DefineSettings(new EquipSettingParam(68343, EquipSettingParamPurposeEnum.All, null, "UnitCode3", "Единицы измерения сопротивления", EquipSettingParamValueTypeEnum.List));
            eqtParam.values.Add("1", "Ом");
            eqtParam.values.Add("2", "кОм");

            // Interval codes run from 7 to 19 and are stored exactly as the device returns them,
            // with no +1 shift. OnGetTableSpan matches these same strings to give the minute
            // archive (68582) its record span, so a code added here also needs a case there.
            eqtParam = DefineSettings(new EquipSettingParam(68397, EquipSettingParamPurposeEnum.All, null, "UnitCode4", "Интервал архивирования", EquipSettingParamValueTypeEnum.List));
            eqtParam.values.Add("7", "5 мин");
            eqtParam.values.Add("8", "6 мин");
            eqtParam.values.Add("9", "10 мин");
            eqtParam.values.Add("10", "15 мин");
            eqtParam.values.Add("11", "20 мин");
            eqtParam.values.Add("12", "30 мин");
            eqtParam.values.Add("13", "1 час");
            eqtParam.values.Add("14", "2 часа");
            eqtParam.values.Add("15", "3 часа");
            eqtParam.values.Add("16", "4 часа");
            eqtParam.values.Add("17", "6 часов");
            eqtParam.values.Add("18", "8 часов");
            eqtParam.values.Add("19", "12 часов");

            // Contract hour and day use the Equip purpose rather than All. OnCheckEquipSettings
            // limits them to 0–23 and 1–28 through indexes 5 and 6. Their IDs 68355 and 68356 are
            // reused by the ContractTime and ContractDay measure parameters below.
            DefineSettings(new EquipSettingParam(68355, EquipSettingParamPurposeEnum.Equip, null, "UnitCode5", "Контрактный час"));
            DefineSettings(new EquipSettingParam(68356, EquipSettingParamPurposeEnum.Equip, null, "UnitCode6", "Контрактный день"));

            SchemeSystemType = SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.STV;

            DefineMeasureParam(new MeasureParam("Time", 68409, CommonParamEnum.DateTime));                                                              // Время.

            DefineMeasureParam(new MeasureParam("ContractTime", 68355, CommonParamEnum.ContractTime));                                                  // Контрактное время (переход на зимнее/летнее время).
            DefineMeasureParam(new MeasureParam("ContractDay", 68356, CommonParamEnum.ContractDay));                                                    // Контрактный день (число месяца, когда будет создаваться суточный отчет).

            // Only one measuring system, number 1, exists. The status words and Tнер attach to it
            // rather than to the channel.
            MeasureSystem measureSystem = new MeasureSystem(1, "ИС");
            DefineMeasureSystem(measureSystem);                                                                                                         // ИС - измерительная (тепловычислительная) система

            MeasureChannelGroup measureChannelGroup = new MeasureChannelGroup();
            DefineMeasureChannelGroup(measureChannelGroup);

            // The single channel is number 1 and may serve any of the four listed scheme roles.
            // OnGetEquipEvents looks it up as measureChannelsDic[1], so renumbering it would break
            // event meanings.
            MeasureChannel measureChannel = new MeasureChannel(measureChannelGroup, 1, string.Format("Канал {0}", 1), measureSystem, 
                                                               SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.Refill);
            DefineMeasureChannel(measureChannel);
            DefineMeasureParam(new MeasureParam(measureChannel, "Vплюс", 68544, CommonParamEnum.VolumeDirect, CommonParamEnum.Volume));                // Объем накопленный прямой.
            DefineMeasureParam(new MeasureParam(measureChannel, "Vминус", 68545, CommonParamEnum.VolumeReverse, CommonParamEnum.Volume));               // Объем накопленный обратный.
            DefineMeasureParam(new MeasureParam(measureChannel, "Qср", 68570, CommonParamEnum.ExpenseVolume));                                          // Расход текущий по 1-му каналу.
            // Tсс and Tнер are defined without a parameter ID, unlike the register-backed
            // parameters above. Both appear as archive columns in OnDefineTable.
            DefineMeasureParam(new MeasureParam(measureChannel, "Tсс", CommonParamEnum.TimeIdleSensorNotLinkChannel));                                  // Время отсутствия связи с измерителем.
            DefineMeasureParam(new MeasureParam(measureSystem, "Tнер", CommonParamGroupEnum.TimeIdle));                                                 // Время наработки на отказ.

            DefineMeasureParam(new MeasureParam(measureSystem, "НС", CommonParamEnum.StatusWord));                                                      // Слово состояния.
            // The group is named after its status word. OnGetEquipEvents picks bit definitions by
            // this name, so group names must keep the "НС" prefix.
            DefineEquipEventGroup(MeasureParams["НС"], new EquipEventGroup("НС", BitNumberStyleEnum.BitNumber));
            // Unlike "НС", the extended word has its own parameter ID and the Binary status-word
            // format. It gets a separate event group, and OnGetEquipEvents gives that group
            // different bits from 8 upward.
            DefineMeasureParam(new MeasureParam(measureSystem, "НСтек", 68525, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));        // Слово состояния расширенное (внимание: запрещенны регистры с 33802 по 34327).
            DefineEquipEventGroup(MeasureParams["НСтек"], new EquipEventGroup("НСтек", BitNumberStyleEnum.BitNumber));

            // The hour table is defined first because the day, month and minute tables pass
            // Tables[68579] as their second argument.
            DefineTable(new TableInfo(68579, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1560, 0));                                              // Часовые архивы
            DefineTable(new TableInfo(68580, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 366, 0), Tables[68579]);                                // Суточные архивы
            DefineTable(new TableInfo(68581, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 48, 0), Tables[68579]);                               // Месячные архивы
            // The minute table is declared with an empty span. Its real span depends on the
            // device's archiving interval and comes from OnGetTableSpan at runtime.
            DefineTable(new TableInfo(68582, TableKeyTypeEnum.Time, false, ArchiveTimeSpan.Empty, 1000, 0), Tables[68579]);                            // Минутные архивы
            // The four index-keyed log tables get no columns from OnDefineTable, whose switch
            // handles only 68579–68582.
            DefineTable(new TableInfo(68583, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None));                                                    // Log журнала событий.
            DefineTable(new TableInfo(68584, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None));                                                    // Log архива аварий.
            DefineTable(new TableInfo(68585, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None));                                                    // Log архива состояний сигнальных параметров
            DefineTable(new TableInfo(68666, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None));                                                    // Log журнала учета расчета тепла
        }

        /// <summary>
        /// Событие, возникающее при получении версии устройства.
        /// </summary>
        /// <param name="version">Версии устройства.</param>
        /// <returns>Возвращает номер группы версии или значение -1.</returns>
        protected override int OnGetVersionGroup(string version)
        {
            // The check reads parts 0, 1 and 3, and a null result falls through to -1. For
            // example, if the parts come back as 76, 63, 0, 3, then part 3 is greater than 2 and
            // the version group is 0. Parts 76, 63, 0, 2 give -1. Part 2 is not compared.
            List<int> versionParts = GetVersionParts(version, 2, 4);

            if (versionParts != null && versionParts[0] == 76 && versionParts[1] == 63 && versionParts[3] > 2)
                return 0;

            return -1;
        }

        /// <summary>
        /// Событие, возникающее при проверке настроек оборудования.
        /// </summary>
        /// <param name="equipSettings">Настройки оборудования</param>
        /// <param name="checkReason">Причина, по которой выполняется проверка.</param>
        /// <returns>Возвращает результат проверки.</returns>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            // Problems are OR-ed into the result, so one call can report a missing version and
            // missing settings together. Ok stays only if every test passes.
            EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;

            // The version check reuses OnGetVersionGroup, so any version that maps to no group is
            // flagged as NoVersion.
            if (OnGetVersionGroup(equipSettings.Version) == -1)
                result |= EquipSettingsCheckResultEnum.NoVersion;

            // Any one of the six settings being absent is enough to flag NoSettings.
            if (equipSettings["UnitCode1"] == null || equipSettings["UnitCode2"] == null || equipSettings["UnitCode3"] == null ||
                equipSettings["UnitCode4"] == null || equipSettings["UnitCode5"] == null || equipSettings["UnitCode6"] == null)
                result |= EquipSettingsCheckResultEnum.NoSettings;

            // Index 5 holds the contract hour, which must be from 0 to 23. Index 6 below holds the
            // contract day, which must be from 1 to 28.
            if (equipSettings[5] < 0 || equipSettings[5] > 23)
                result |= EquipSettingsCheckResultEnum.NoSettings;

            if (equipSettings[6] < 1 || equipSettings[6] > 28)
                result |= EquipSettingsCheckResultEnum.NoSettings;

            return result;
        }

        /// <summary>
        /// Обработка ответов на запросы настроек оборудования.
        /// </summary>
        /// <param name="esProcessInfo">Информация, необходимая для обработки настроек оборудования.</param>
        /// <param name="responses">Список с ответами.</param>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            // Each response is parsed on its own and only its first value is used. A ParamId
            // missing from the switch is ignored.
            foreach (RequestDef request in responses)
            {
                ResponseData rData = ResponseData.Parse(request);

                switch (request.ParamId)
                {
                    case 68587:
                        esProcessInfo.EquipSettingsInfo["Version"] = rData.Values[0];
                        break;

                    case 68543:
                        // The serial number goes to TempData instead of the settings themselves,
                        // so it takes no part in OnCheckEquipSettings.
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = rData.Values[0];
                        break;

                    case 68341:
                        // The device value is shifted up by one to match list codes that start at
                        // 1. Int32.Parse throws if the first value is not an integer.
                        esProcessInfo.EquipSettingsInfo[1] = Int32.Parse(rData.Values[0]) + 1;
                        break;

                    case 68342:
                        esProcessInfo.EquipSettingsInfo[2] = Int32.Parse(rData.Values[0]) + 1;
                        break;

                    case 68343:
                        esProcessInfo.EquipSettingsInfo[3] = Int32.Parse(rData.Values[0]) + 1;
                        break;

                    case 68397:
                        // The interval code is stored as raw text under its name, because
                        // OnGetTableSpan compares it against string cases such as "7" and "19".
                        esProcessInfo.EquipSettingsInfo["UnitCode4"] = rData.Values[0];
                        break;

                    case 68355:
                        esProcessInfo.EquipSettingsInfo["UnitCode5"] = rData.Values[0];
                        break;

                    case 68356:
                        esProcessInfo.EquipSettingsInfo["UnitCode6"] = rData.Values[0];
                        break;
                }
            }
        }

        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            // All four time-keyed archives share one column layout, with Time first. Any other
            // table gets no columns from this method.
            switch (args.Table.ParamId)
            {
                case 68579:
                case 68580:
                case 68581:
                case 68582:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    // The accumulated volumes and the two time counters are registered through
                    // DefineMakeTotal, while Qср, Rизм and ПП are plain fields. НС is registered
                    // through DefineEventPair, which links the column to the status-word parameter
                    // that owns the "НС" event group.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Vплюс"], "Vплюс", MeasureUnitTypeEnum.MeterCubic,
                                         TableFieldDataType.Double));  // Объем прямой.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Vминус"], "Vминус", MeasureUnitTypeEnum.MeterCubic,
                                         TableFieldDataType.Double));  // Объем обратный.
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Qср"], "Qср", MeasureUnitTypeEnum.LiterMinute, TableFieldDataType.Double));
                    // Rизм and ПП have no measure parameter behind them, so these columns are
                    // defined by name only.
                    args.Fields.Add(new TableFieldInfo("Rизм", MeasureUnitTypeEnum.Ohm, TableFieldDataType.Double));
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["НС"], "НС", TableFieldDataType.UInt32));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tсс"], "Tсс", MeasureUnitTypeEnum.Minute,
                                         TableFieldDataType.Double));  // Время отсутствия связи с измерителем навсегда.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tнер"], "Tнер", MeasureUnitTypeEnum.Minute, 
                                         TableFieldDataType.Double));  // Время наработки на отказ сбрасываемое.
                    args.Fields.Add(new TableFieldInfo("ПП", TableFieldDataType.UInt32));
                    break;
            }
        }

        protected override ArchiveTimeSpan OnGetTableSpan(EquipSettingsInfo equipSettingsInfo, TableInfo tableInfo, TableParamInfo? tableParamInfo)
        {
            // The interval setting matters only for the minute table 68582. Null arguments, any
            // other table or an unknown code all fall through to Empty.
            if (equipSettingsInfo != null && tableInfo != null && tableInfo.ParamId == 68582)
            {   // Архивы минутные.
                switch (equipSettingsInfo["UnitCode4"])
                {   // 68582 - минутный: 68397 - интервал архивирования, значение - код.
                    // For example, a stored code of "10" returns a span of 0 hours, 15 minutes and
                    // 0 seconds, and "13" returns one hour.
                    case "7":  // 5 минут.
                        return ArchiveTimeSpan.FromTimes(0, 5, 0);
                    case "8":  // 6 минут.
                        return ArchiveTimeSpan.FromTimes(0, 6, 0);
                    case "9":  // 10 минут.
                        return ArchiveTimeSpan.FromTimes(0, 10, 0);
                    case "10":  // 15 минут.
                        return ArchiveTimeSpan.FromTimes(0, 15, 0);
                    case "11":  // 20 минут.
                        return ArchiveTimeSpan.FromTimes(0, 20, 0);
                    case "12":  // 30 минут.
                        return ArchiveTimeSpan.FromTimes(0, 30, 0);
                    case "13":  // 1 час.
                        return ArchiveTimeSpan.FromTimes(1, 0, 0);
                    case "14":  // 2 часа.
                        return ArchiveTimeSpan.FromTimes(2, 0, 0);
                    case "15":  // 3 часа.
                        return ArchiveTimeSpan.FromTimes(3, 0, 0);
                    case "16":  // 4 часа.
                        return ArchiveTimeSpan.FromTimes(4, 0, 0);
                    case "17":  // 6 часов.
                        return ArchiveTimeSpan.FromTimes(6, 0, 0);
                    case "18":  // 8 часов.
                        return ArchiveTimeSpan.FromTimes(8, 0, 0);
                    case "19":  // 12 часов.
                        return ArchiveTimeSpan.FromTimes(12, 0, 0);
                }
            }

            return ArchiveTimeSpan.Empty;
        }

        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            // StartsWith matches both "НС" and "НСтек", so bits 0–7 are defined the same way for
            // both status words.
            if (args.EquipEventGroup.Name.StartsWith("НС"))
            {
                // The channel lookup is keyed by Number. ToDictionary throws if two channels share
                // a number, and measureChannelsDic[1] throws if channel 1 is missing.
                Dictionary<int, MeasureChannel> measureChannelsDic = MeasureChannels.ToDictionary(it => it.Number);

                args.DefineEquipEvent(0, "Ошибки работы токового выхода. Нарушение границ максимальной или минимальной уставки");
                args.DefineEquipEvent(1, "Некорректный входной сигнал, однократная ошибка");
                args.DefineEquipEvent(2, "Значение КР (Ки) универсального выхода №1 некорректно");
                args.DefineEquipEvent(3, "Значение КР (Ки) универсального выхода №2 некорректно");
                args.DefineEquipEvent(4, "Некорректный входной сигнал, многократная ошибка").DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, measureChannelsDic[1]);
                args.DefineEquipEvent(5, "Q > Qмакс – превышение наибольшего значения расхода").DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_ExpenseVolume_Hi, measureChannelsDic[1]);
                args.DefineEquipEvent(6, "Аппаратная неисправность прибора – нет промера опоры");
                args.DefineEquipEvent(7, "Рабочий режим без инициализации");

                // An exact name match separates the basic word, whose bits 8 and 9 carry
                // communication and power faults, from the extended word.
                if (args.EquipEventGroup.Name == "НС")
                {
                    args.DefineEquipEvent(8, "Сбой связи").DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, measureChannelsDic[1]);
                    args.DefineEquipEvent(9, "Сбой питания").DefineMeaning(CommonEventTypeEnum.Shutdown_Equip);
                }
                else
                {   // args.EquipEventGroup.Name == "НСтек"
                    // The extended word continues through bit 15. Only bit 15 carries a meaning
                    // here, linking a lost sensor link to channel 1.
                    args.DefineEquipEvent(8, "Пустая труба");
                    args.DefineEquipEvent(9, "Сопротивление вне диапазона");
                    args.DefineEquipEvent(10, "Расход вне диапазона");
                    args.DefineEquipEvent(11, "Q < Qmin");
                    args.DefineEquipEvent(12, "Q > Qmax");
                    args.DefineEquipEvent(13, "Зашкал усиления");
                    args.DefineEquipEvent(14, "Перегрев");
                    args.DefineEquipEvent(15, "Сбой связи с измерителем").DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, measureChannelsDic[1]);
                }
            }
        }
    }
}
