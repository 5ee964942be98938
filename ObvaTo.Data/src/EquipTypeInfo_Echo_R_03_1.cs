/*
 * Describes the ЭХО-Р-03-1 device on top of the Signur base. The constructor registers settings,
 * one measurement system and channel, error, running-time and volume parameters, an error event
 * group and three tables (hourly, daily, event log), each keyed by a numeric parameter id. The
 * same ids drive the rest: settings responses are routed by ParamId, table fields are added per
 * table id in OnDefineTable, and archived volume is rescaled per row with the UnitCode2 setting
 * read earlier. Error codes are mapped to bit positions whose texts are registered in
 * OnGetEquipEvents, so those two lists must stay aligned.
 */
namespace ObvaTo.Data
{
    using ObvaTo.Data.Transport;
    using System.Collections.Generic;
    using System.Collections;
    using System;

    /// <summary>
    /// Информация о типе оборудования. Оборудование сбора и передачи данных "ЭХО-Р-03-1"
    /// </summary>
    public sealed class EquipTypeInfo_Echo_R_03_1 : EquipTypeInfo_Signur_Base
    {
        /// <summary>
        /// Registration order matters where later calls look up earlier ones: the error event group
        /// is built from MeasureParams["Ошибки"], and the volume parameter needs its channel, which
        /// needs its group and measurement system.
        /// </summary>
        internal EquipTypeInfo_Echo_R_03_1(EquipTypeInfoSettings settings)
            : base(settings)
        {
            #region EquipSettings {Version, UnitCode1, UnitCode2, SerialNumber}

            // The list key "7" is the only version OnGetVersionGroup accepts; ids 160000, 160001,
            // 160006 and 160002 must match the cases in OnProcessEquipSettingResponses.
            this.DefineSettings(new EquipSettingParam(160000, EquipSettingParamPurposeEnum.All, null,
                @"Version", "Тип устройства", EquipSettingParamValueTypeEnum.List)).values.Add("7", "ЭХО-Р-03-1");

            // UnitCode1 is read-only, gets its value from the response to id 160001, and is what
            // OnGetSoftwareVersion returns.
            this.DefineSettings(new EquipSettingParam(160001, EquipSettingParamPurposeEnum.All,
                null, @"UnitCode1", "Программная версия", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;

            // UnitCode2 is the decimal exponent used to rescale archived volume in
            // OnMakePresentRowBegin; OnCheckEquipSettings reports NoSettings while it is null.
            this.DefineSettings(new EquipSettingParam(160006, EquipSettingParamPurposeEnum.All,
                null, @"UnitCode2", "Множитель объема", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;

            this.DefineSettings(new EquipSettingParam(160002, EquipSettingParamPurposeEnum.All,
                null, @"SerialNumber", "Заводской номер прибора", EquipSettingParamValueTypeEnum.String));

            #endregion

            this.SchemeSystemType = (SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.STV);

            //Создаем систему измерений.
            MeasureSystem measSys = new MeasureSystem(1, @"ИС");
            this.DefineMeasureSystem(measSys);

            ////создаем параметры, общие для всей группы каналов
            this.DefineMeasureParam(new MeasureParam(@"Time", 160018, CommonParamEnum.DateTime));
            // The status word and the event group created from it share the name "Ошибки", which
            // OnGetEquipGroupValues and OnGetEquipEvents match on.
            this.DefineMeasureParam(new MeasureParam(measSys, @"Ошибки", 160008, true,
                StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            this.DefineMeasureParam(new MeasureParam(measSys, @"Наработка", 160007, CommonParamGroupEnum.TimeWork));

            ////Создаем группу событий "Ошибки".
            this.DefineEquipEventGroup(this.MeasureParams[@"Ошибки"]
                , new EquipEventGroup(@"Ошибки", BitNumberStyleEnum.BitNumber));

            ////Создаем группу каналов. Для "единичных" устройств рекомендуется создавать 1 группу каналов.
            MeasureChannelGroup measChGroup = new MeasureChannelGroup();
            this.DefineMeasureChannelGroup(measChGroup);

            ////Создаем каналы.
            MeasureChannel measCh = new MeasureChannel(measChGroup, 1, @"Канал 1", measSys
                , SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV, SchemeChannelTypeEnum.Refill);
            this.DefineMeasureChannel(measCh);
            // The name "Объем" is also the key OnDefineTable uses to find this parameter, so
            // renaming it here breaks that lookup.
            this.DefineMeasureParam(new MeasureParam(measCh, @"Объем", 160005, CommonParamEnum.Volume));

            ////Архив часовой.
            this.DefineTable(new TableInfo(160020, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 8748, 0)
                , null, null);
            ////Архив суточный.
            this.DefineTable(new TableInfo(160021, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 2200, 0)
                , null, null);
            ////Журнал событий.
            this.DefineTable(new TableInfo(160022, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 99, 0)
                , null, null);
        }

        /// <summary>
        /// Обработка ответов, полученных при чтении настроек прибора.
        /// </summary>
        /// <param name="esProcessInfo"></param>
        /// <param name="responses"></param>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            // Responses whose ParamId has no case below are ignored, and only the first parsed
            // value of each response is kept.
            foreach (var response in responses)
            {
                var responseData = ResponseData.Parse(response);

                switch (response.ParamId)
                {
                    case 160000:
                        {
                            esProcessInfo.EquipSettingsInfo[@"Version"] = responseData.Values[0];
                            break;
                        }
                    case 160001:
                        {
                            esProcessInfo.EquipSettingsInfo[@"UnitCode1"] = responseData.Values[0];
                            break;
                        }
                    case 160006:
                        {
                            esProcessInfo.EquipSettingsInfo[@"UnitCode2"] = responseData.Values[0];
                            break;
                        }
                    case 160002:
                        {
                            // Unlike the other three ids, the serial number goes into TempData
                            // instead of the settings indexer.
                            esProcessInfo.EquipSettingsInfo.TempData[@"SerialNumber"] = responseData.Values[0];
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Получить версию ПО оборудования.
        /// </summary>
        /// <param name="equipSettingsInfo">Настройки прибора.</param>
        /// <returns>Версия ПО.</returns>
        public override string OnGetSoftwareVersion(EquipSettingsInfo equipSettingsInfo)
        {
            // Returns the UnitCode1 value stored when the 160001 response was processed.
            return equipSettingsInfo[@"UnitCode1"];
        }




        /// <summary>
        /// Maps a version string to a group: "7" gives group 0, while null, blank or any other
        /// string gives -1, which OnCheckEquipSettings reports as NoVersion.
        /// </summary>
        protected override int OnGetVersionGroup(string version)
        {
            if (StringHelper.IsNullOrWhiteSpace(version)) return -1;

            if (version == @"7")
                return 0;

            return -1;
        }

        /// <summary>
        /// Проверка корректности настроек прибора в соответствии с версией протокола.
        /// </summary>
        /// <param name="equipSettings">Информация о настройках оборудования.</param>
        /// <param name="checkReason">Причина проверки.</param>
        /// <returns>Результат проверки.</returns>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            // Flags are OR-ed, so one result can carry NoVersion and NoSettings together; it stays
            // Ok only when neither check adds a flag.
            var result = EquipSettingsCheckResultEnum.Ok;

            //Проверка исполнения и версии ПО.
            if (this.OnGetVersionGroup(equipSettings.Version) == -1)
            {
                result |= EquipSettingsCheckResultEnum.NoVersion;
            }

            //Проверка наличия версии ПО и множителя объема
            if ((equipSettings[@"UnitCode1"] == null)
                || (equipSettings[@"UnitCode2"] == null))
            {
                result |= EquipSettingsCheckResultEnum.NoSettings;
            }

            return result;
        }

        /// <summary>
        /// Обработка определения таблицы.
        /// </summary>
        /// <param name="args">Параметры событий.</param>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            // Table ids match those registered in the constructor: hourly and daily tables get a
            // time field plus a volume field defined as a delta, and the event log gets an index
            // with start and end times.
            if (args.Table.ParamId == 160020)
            {
                args.Fields.Add(new TableFieldInfo(@"Time", new TableFieldDataType(typeof(DateTime)),
                    new RealDeviceDataType(typeof(UInt32), 4, 4, null)));
                // Volume goes through DefineMakeDelta with ZeroValue_UInt32; its field name
                // "Объем" is the key OnMakePresentRowBegin uses to rescale it.
                args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams[@"Объем"], @"Объем", MeasureUnitTypeEnum.MeterCubic
                    , TableFieldDataType.Float, TableFieldDataType.Double
                    , new RealDeviceDataType(typeof(UInt32), 4, 0, null)), ZeroValue_UInt32);
            }
            else if (args.Table.ParamId == 160021)
            {
                args.Fields.Add(new TableFieldInfo(@"Time", new TableFieldDataType(typeof(DateTime)),
                    new RealDeviceDataType(typeof(UInt32), 3, 4, null)));
                args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams[@"Объем"], @"Объем", MeasureUnitTypeEnum.MeterCubic
                    , TableFieldDataType.Float, TableFieldDataType.Double
                    , new RealDeviceDataType(typeof(UInt32), 4, 0, null)), ZeroValue_UInt32);
            }
            else if (args.Table.ParamId == 160022)
            {
                // The event log key is a plain Int32 index, matching its Index-keyed TableInfo in
                // the constructor.
                args.Fields.Add(new TableFieldInfo(@"Index", new TableFieldDataType(typeof(System.Int32))));
                args.Fields.Add(new TableFieldInfo(@"Начало", new TableFieldDataType(typeof(DateTime)),
                    new RealDeviceDataType(typeof(UInt32), 5, 0, null)));
                args.Fields.Add(new TableFieldInfo(@"Окончание", new TableFieldDataType(typeof(DateTime)),
                    new RealDeviceDataType(typeof(UInt32), 5, 0, null)));
            }
        }

        /// <summary>
        /// Обработка создания строки архива (начало).
        /// </summary>
        /// <param name="args">Параметры события.</param>
        internal override void OnMakePresentRowBegin(MakePresentRowEventArgs args)
        {
            //Перерасчет объема.
            if (args.Fields[@"Объем"].Value != null)
            {
                // The exponent falls back to 0 when UnitCode2 is missing or not an integer,
                // because TryParse sets index to 0 on failure.
                int index = 0;
                int.TryParse(args.EquipSettings[@"UnitCode2"], out index);

                // The factor is 10^(UnitCode2 - 3): UnitCode2 "2" gives 10^-1, so a raw 12345
                // becomes 1234.5, while the fallback 0 divides the raw value by 1000.
                double val = Math.Pow(10, index - /*Смещение на прибор в м3*/3);
                // The field is overwritten with its scaled string form, so running this twice on
                // the same row would scale it twice.
                args.Fields[@"Объем"].Value = Convert.ToString(Convert.ToDouble(args.Fields[@"Объем"].Value) * val);
            }
        }

        /// <summary>
        /// Обработка определения групп значений.
        /// </summary>
        /// <param name="equipEventGroup">Группа значений.</param>
        /// <param name="val">Значение.</param>
        /// <param name="isCurrentValue">Текущий или архивный режим.</param>
        /// <param name="statusWordFormat">Делит/Бит.</param>
        /// <returns>Рассчитанное состояние по группе.</returns>
        protected override EquipEventBitNumberGroup OnGetEquipGroupValues(EquipEventGroup equipEventGroup
            , object val, bool isCurrentValue, StatusWordFormatEnum statusWordFormat)
        {
            // Only current values of type UInt16 are decoded; archived values, other types, zero
            // status and groups whose names don't start with "Ошибки" all end at the null return.
            if (isCurrentValue && val is UInt16 status)
            {
                if (status > 0)
                {
                    if (equipEventGroup.Name.StartsWith(@"Ошибки"))
                    {
                        // Device codes become single-bit masks whose positions match the texts in
                        // OnGetEquipEvents: 1 or 2 give bit 0, 3 or 4 bit 1, 5 or 6 bit 2, 7 to 10
                        // bits 3 to 6, and 0x21, 0x22, 0x24, 0x28, 0x30 bits 7 to 11. For example
                        // 0x24 becomes 512, bit 9, "Нет эхо-сигнала". Any other code is kept
                        // unchanged and read as a raw bitmask.
                        status = (ushort)(status == 1 || status == 2 ? 1
                            : status == 3 || status == 4 ? 2
                            : status == 5 || status == 6 ? 4
                            : status == 7 ? 8
                            : status == 8 ? 16
                            : status == 9 ? 32
                            : status == 10 ? 64

                            : status == 0x21 ? 128
                            : status == 0x22 ? 256
                            : status == 0x24 ? 512
                            : status == 0x28 ? 1024
                            : status == 0x30 ? 2048
                            : status);
                        // GetBytes yields two bytes for the ushort, giving a 16-bit BitArray in
                        // which index n is bit n of the value on little-endian hosts.
                        return new EquipEventBitNumberGroup(equipEventGroup, new BitNumberArray(new BitArray(BitConverter.GetBytes(status))));
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Получение описаний битов/делителей групп событий.
        /// </summary>
        /// <param name="args">Параметры событий.</param>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            // Indices 0 to 11 are the bit positions produced by the code mapping in
            // OnGetEquipGroupValues.
            if (args.EquipEventGroup.Name == @"Ошибки")
            {
                args.DefineEquipEvent(0, @"Ошибка памяти S");
                args.DefineEquipEvent(1, @"Ошибка памяти F");
                args.DefineEquipEvent(2, @"Ошибка таймера");
                args.DefineEquipEvent(3, @"Не установлены часы");
                args.DefineEquipEvent(4, @"Дефект питания");
                args.DefineEquipEvent(5, @"К.з. питания АП");
                args.DefineEquipEvent(6, @"Системная ошибка");
                args.DefineEquipEvent(7, @"Температура меньше 100 С");
                args.DefineEquipEvent(8, @"Температура больше 100 С");
                args.DefineEquipEvent(9, @"Нет эхо-сигнала");
                args.DefineEquipEvent(10, @"Переполнение");
                args.DefineEquipEvent(11, @"Засор звуковода");
            }
        }
    }
}
