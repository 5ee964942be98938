using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    /// <summary>
    /// Информация о типе оборудования
    /// </summary>
    public sealed class EquipTypeInfo_Galleza_EM_Expert
        : EquipTypeInfoGallezaModbus
    {
        /// <summary>
        /// Describes the EM Expert meter: one measure system with one channel, current readings,
        /// status bits and eight archive tables, all addressed by parameter id.
        /// </summary>
        internal EquipTypeInfo_Galleza_EM_Expert(EquipTypeInfoSettings settings)
            : base(settings)
        {
            Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;

            DriverFileName = "VemEx.dll"; // The driver file name.

            #region EquipSettings //Equip settings.

            SetConnectionType(ConnectionTypeEnum.ASDV, ConnectionTypeCaseEnum.All);
            AllowProtocolMerge = false; // Do not allow the protocol merge.

            // The version string is matched by OnGetVersionGroup; only 76.77.xx.xx maps to a
            // group, so any other reading fails the settings check with NoVersion.
            EquipSettingParam param = DefineSettings(new EquipSettingParam(40541, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.String)); // Equip version.
            param.values.Add("GALLEZA 76.77.00.00", "76.77.xx.xx");

            DefineSettings(new EquipSettingParam(40508, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора")); // Equip serial number.

            // UnitCode1 holds the interval archive period in seconds as text;
            // TryGetTableSpanFromEquipSettings parses it, and without it table 40534 has no span.
            DefineSettings(new EquipSettingParam(40336, EquipSettingParamPurposeEnum.Equip, null, "UnitCode1", "Период интервального архива", EquipSettingParamValueTypeEnum.String));

            #endregion EquipSettings

            #region MeasureParams & MeasureChannels

            SchemeSystemType = SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.STV;

            DefineMeasureParam(new MeasureParam("Time", 40507, CommonParamEnum.DateTime)); // Current time of equip.

            MeasureSystem measureSystem = new MeasureSystem(1, "ИС"); DefineMeasureSystem(measureSystem); // System 1.

            MeasureChannelGroup measureChannelGroup1 = new MeasureChannelGroup(); DefineMeasureChannelGroup(measureChannelGroup1); // Measure channel group.

            MeasureChannel measureChannel1 = new MeasureChannel(measureChannelGroup1, 1, string.Format("Канал {0}", 1), measureSystem, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.Refill); DefineMeasureChannel(measureChannel1); // Channel 1.

            DefineMeasureParam(new MeasureParam(measureChannel1, "Vплюс", 40510, CommonParamEnum.VolumeDirect, CommonParamEnum.Volume)); // Direct volume.
            DefineMeasureParam(new MeasureParam(measureChannel1, "Vминус", 40511, CommonParamEnum.VolumeReverse, CommonParamEnum.Volume)); // Reverse volume.

            DefineMeasureParam(new MeasureParam(measureChannel1, "Q", 40524, CommonParamEnum.ExpenseVolume)); // Current flow-rate.

            // The status word is read as a binary bit field, and bit numbers here match the events
            // defined in OnGetEquipEvents.
            DefineMeasureParam(new MeasureParam(measureSystem, "НС", 40504, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord)); // Failure status word.

            // Idle time has no register of its own; it is defined by group so the Tпр archive
            // column can bind to it.
            DefineMeasureParam(new MeasureParam(measureSystem, "Tпр", CommonParamGroupEnum.TimeIdle)); // Idle time.

            // The group name starts with "НС", which is what OnGetEquipEvents checks before
            // defining the bit meanings.
            DefineEquipEventGroup(MeasureParams["НС"], new EquipEventGroup("НС", BitNumberStyleEnum.BitNumber)); //An event group of НС.

            #endregion MeasureParams & MeasureChannels

            #region Tables

            // Hour, day and month tables get their fixed period from the archive type; their
            // columns are defined in OnDefineTable.
            DefineTable(new TableInfo(40531, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1440, 22)); // Часовые архивы
            DefineTable(new TableInfo(40532, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 60, 26)); // Суточные архивы
            DefineTable(new TableInfo(40533, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 48, 26)); // Месячные архивы
            // The interval table has no fixed span; OnGetTableSpan supplies it from UnitCode1, so
            // this table depends on the settings being complete.
            DefineTable(new TableInfo(40534, TableKeyTypeEnum.Time, false, ArchiveTimeSpan.Empty, 14400, 14), null, "Interval"); // Интервальные архивы
            DefineTable(new TableInfo(40535, TableKeyTypeEnum.Index, false, ArchiveTimeSpan.Empty, 512, 5)); // Архив состояний
            DefineTable(new TableInfo(40536, TableKeyTypeEnum.Index, false, ArchiveTimeSpan.Empty, 60, 9));
            DefineTable(new TableInfo(40537, TableKeyTypeEnum.Index, false, ArchiveTimeSpan.Empty, 512, 20));
            // Each table id must have a matching case in OnDefineTable, or the table is left with
            // no fields.
            DefineTable(new TableInfo(40538, TableKeyTypeEnum.Index, false, ArchiveTimeSpan.Empty, 1000, 0)); // Parametrization archive


            #endregion Tables
        }

        /// <summary>
        /// Тут определять версию оборудования, пользуясь утилитой GetVersionParts.
        /// </summary>
        protected override int OnGetVersionGroup(string version)
        {
            List<int> versionParts = GetVersionParts(version, 2, 2);
            if (versionParts != null)
            {
                if (versionParts[0] == 76 && versionParts[1] == 77)
                    return 0;
            }
            // -1 means no group supports this version, and callers treat it as unsupported.
            return -1;
        }

        /// <summary>
        /// Check equip settings on their full completeness.
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok; // Создаем переменную для возвращающего результата.

            // The three checks are ORed into one flag set, so a single call can report both
            // NoVersion and NoSettings.
            if (OnGetVersionGroup(equipSettings.Version) == -1) // Если версия прибора не поддерживается ни одной из групп версий, то...
                result |= EquipSettingsCheckResultEnum.NoVersion; // ...значит у нас нет полного комплекта настроек

            if (equipSettings["UnitCode1"] == null) // Если период интервального архива пуст, то...
                result |= EquipSettingsCheckResultEnum.NoSettings; // ...значит у нас нет полного комплекта настроек

            // This also fails when UnitCode1 is present but out of range, unparsable or not a
            // divisor of a day, or when the version is unsupported.
            if (TryGetTableSpanFromEquipSettings(equipSettings) == ArchiveTimeSpan.Empty) // Если так и не смогли получить период интегрирования архива, то...
                result |= EquipSettingsCheckResultEnum.NoSettings; // ...значит у нас нет полного комплекта настроек

            return result; // Возвращаем результат.
        }

        /// <summary>
        /// Processing data by responses from equip to update equip settings fields.
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            // Each response is handled only by its parameter id; unknown ids are skipped.
            foreach (RequestDef response in responses)
            {
                ResponseData data = ResponseData.Parse(response);
                switch (response.ParamId)
                {
                    case 40508:
                        // The serial number goes into TempData, not into the stored settings that
                        // the check reads.
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = data.Values[0];
                        continue;
                    case 40336:
                        esProcessInfo.EquipSettingsInfo["UnitCode1"] = data.Values[0];
                        continue;
                    case 40541:
                        esProcessInfo.EquipSettingsInfo["Version"] = data.Values[0];
                        continue;
                }
            }
        }

        /// <summary>
        /// OnDefineTable event handler.
        /// </summary>
        /// <param name="args">Event arguments.</param>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            switch (args.Table.ParamId)
            {
                // Hour, day and month archives share one layout; Tнс1 and Tнс2 are summed per
                // record but have no live reading bound to them.
                case 40531:
                case 40532:
                case 40533:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)))); // Time.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Vплюс"], "Vплюс", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));  // Direct volume.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Vминус"], "Vминус", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double)); // Reverse volume.
                    // The status word is stored as an event pair so changes between records can be
                    // turned into events.
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["НС"], "НС", TableFieldDataType.UInt32)); // Failure status word.
                    args.DefineMakeTotal(new TableFieldInfo("Tнс1", MeasureUnitTypeEnum.Second, TableFieldDataType.Double)); // Time of failure (T НС 1).
                    args.DefineMakeTotal(new TableFieldInfo("Tнс2", MeasureUnitTypeEnum.Second, TableFieldDataType.Double)); // Time of failure (T НС 2).
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tпр"], "Tпр", MeasureUnitTypeEnum.Second, TableFieldDataType.Double)); // Idle time.
                    break;
                // The interval archive keeps only the volumes and status word, without the failure
                // and idle times.
                case 40534:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)))); // Time.

                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Vплюс"], "Vплюс", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));  // Direct volume.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Vминус"], "Vминус", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double)); // Reverse volume.
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["НС"], "НС", TableFieldDataType.UInt32)); // Failure status word.
                    break;
                case 40535:
                    args.Fields.Add(new TableFieldInfo("Index", TableFieldDataType.Int32));
                    args.Fields.Add(new TableFieldInfo("ДатаВремяСменыРежима", new TableFieldDataType(typeof(DateTime?))));
                    args.Fields.Add(new TableFieldInfo("Режим", TableFieldDataType.Int32));
                    break;
                case 40536:
                    args.Fields.Add(new TableFieldInfo("Index", TableFieldDataType.Int32));
                    args.Fields.Add(new TableFieldInfo("ДатаВремяНачала", new TableFieldDataType(typeof(DateTime?))));
                    args.Fields.Add(new TableFieldInfo("ДатаВремяОкончания", new TableFieldDataType(typeof(DateTime?))));
                    args.Fields.Add(new TableFieldInfo("ТипНС", TableFieldDataType.Int32));
                    break;
                case 40537:
                    args.Fields.Add(new TableFieldInfo("Index", TableFieldDataType.Int32));
                    args.Fields.Add(new TableFieldInfo("ДатаВремяНачала", new TableFieldDataType(typeof(DateTime?))));
                    args.Fields.Add(new TableFieldInfo("ДатаВремяОкончания", new TableFieldDataType(typeof(DateTime?))));
                    args.Fields.Add(new TableFieldInfo("ВремяДозирования", TableFieldDataType.Int32));
                    args.Fields.Add(new TableFieldInfo("ЗаданнаяДоза", TableFieldDataType.Double));
                    args.Fields.Add(new TableFieldInfo("ИзмереннаяДоза", TableFieldDataType.Double));
                    break;
                case 40538:
                    args.Fields.Add(new TableFieldInfo("Index", TableFieldDataType.Int32));
                    args.Fields.Add(new TableFieldInfo("Действие", new TableFieldDataType(typeof(string), 100)));
                    break;
            }
        }

        /// <summary>
        /// OnGetTableSpan event handler.
        /// </summary>
        protected override ArchiveTimeSpan OnGetTableSpan(EquipSettingsInfo equipSettingsInfo, TableInfo tableInfo, TableParamInfo? tableParamInfo)
        {
            // Only the interval table takes its span from settings; every other table returns
            // Empty here.
            if (equipSettingsInfo != null && tableInfo != null && tableInfo.ParamId == 40534) // Если это интервальный архив, ...
                return TryGetTableSpanFromEquipSettings(equipSettingsInfo); // ...то и получаем значение его периода ихтегрирования из его настройки.

            return ArchiveTimeSpan.Empty;
        }

        /// <summary>
        /// Попытатьсяс получить значение периода интегрирования из настроек прибора.
        /// </summary>
        public ArchiveTimeSpan TryGetTableSpanFromEquipSettings(EquipSettingsInfo equipSettingsInfo)
        {
            if (equipSettingsInfo != null) // Если есть настройки, то...
            {
                string version = equipSettingsInfo["Version"]; // Определяем версию оборудования.
                if (version != null)
                {
                    int versionGroup = OnGetVersionGroup(version); // Получаем группу версий к которой относится текущая версия.
                    try // Помещаем в блок try, чтобы если настройки не удовлетворяют требованиям, просто вернуть Empty.
                    {
                        if (versionGroup == 0) // Если мы имеем дело с прибором самой первой группы версий, то...
                        {
                            string unitCode = equipSettingsInfo["UnitCode1"]; // Извлекаем информацию о периоде интегрирования в секундах.
                            int unitCodeInt;
                            // Accepts 5 to 7200 seconds, from 5 s up to 2 h; values outside this
                            // range give Empty.
                            if (unitCode != null && int.TryParse(unitCode, out unitCodeInt) && (5 <= unitCodeInt && unitCodeInt <= 7200)) // Если информация о периоде интегрирования получена и она соответствует диапазону, то...
                            {
                                // Splits the seconds into h:m:s, e.g. 5400 gives 1 h, 30 min, 0 s.
                                int h = unitCodeInt / 3600; // Определяем кол-во часов.
                                int m = (unitCodeInt % 3600) / 60; // Определяем кол-во минут.
                                int s = unitCodeInt % 60; // Определяем кол-во секунд.
                                var result = ArchiveTimeSpan.FromTimes(h, m, s); // Получаем TimeSpan.
                                // Only periods that divide a day evenly are accepted, e.g. 900 s
                                // passes (96 per day) and 7000 s fails.
                                if (result.IsPartOf(86400)) // Если время интегрирования интервального архива является делителем суток, ...
                                    return result; // ...то возвращаем результат.
                            }
                        }
                    }
                    catch // Любое исключение трактуется фразой "настроек для определения периода интегрирования нет", значит возвращаем Empty.
                    {
                        return ArchiveTimeSpan.Empty; // Возвращаем Empty.
                    }
                }
            }
            return ArchiveTimeSpan.Empty; // Возвращаем Empty.
        }

        /// <summary>
        /// OnGetEquipEvents event handler.
        /// </summary>
        /// <param name="args">Event arguments.</param>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            if (args.EquipEventGroup.Name.StartsWith("НС"))
            {
                // Channels are keyed by number so bit 5 can be tied to channel 1; this throws if
                // channel 1 is not defined.
                Dictionary<int, MeasureChannel> measureChannelsDict = MeasureChannels.ToDictionary(it => it.Number);

                args.DefineEquipEvent(0,  "Токовый выход - нарушение границ максимальной или минимальной уставки");
                args.DefineEquipEvent(1,  "Некорректный входной сигнал, однократная ошибка");
                args.DefineEquipEvent(2,  "Значение КР универсального выхода №1  некорректно");
                args.DefineEquipEvent(3,  "Значение КР универсального выхода №2  некорректно");
                args.DefineEquipEvent(4,  "Некорректный входной сигнал, многократная ошибка");
                // Only bit 5 has a common meaning (flow-rate above its high set point); the other
                // bits are text only.
                args.DefineEquipEvent(5,  "Q > Qмакс").DefineMeaning(CommonEventTypeEnum.OutOfSetPoint_ExpenseVolume_Hi, measureChannelsDict[1]);
                args.DefineEquipEvent(6,  "Аппаратная неисправность прибора - нет промера опоры");
                args.DefineEquipEvent(7,  "Рабочий режим без инициализации");
                args.DefineEquipEvent(8,  "Ошибки периферии ВВ (токовые выходы)");
                args.DefineEquipEvent(9,  "Ошибки периферии ВВ (универсальные выходы) ");
                args.DefineEquipEvent(10, "Сбой связи с ПИ");
            }
        }
    }
}
