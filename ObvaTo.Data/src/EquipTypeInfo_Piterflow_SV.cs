/*
 * Describes the Питерфлоу СВ device type on top of the shared Piterflow base. The constructor
 * registers setting parameters, one measure system with one channel, and four time-keyed archive
 * tables, all under ids in the 2215xx range. The overrides then interpret device data by those
 * same ids. While settings are read, OnProcessEquipSettingResponses copies the first parsed value
 * of each known response into EquipSettingsInfo, and OnCheckEquipSettings later tests those keys
 * and the version string. OnDefineTable gives all four tables one byte layout, OnGetEquipEvents
 * names the bits of the Флаги_событий word, and archive rows are stamped at interval end.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    /// <summary>
    /// Тип оборудования Питерфлоу СВ
    /// </summary>
    public class EquipTypeInfo_Piterflow_SV : EquipTypeInfo_Piterflow_Base
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        internal EquipTypeInfo_Piterflow_SV(EquipTypeInfoSettings settings)
            : base(settings)
        {

            #region Параметры настройки оборудования

            // p is kept only for parameters that need several statements after definition; the
            // single-property ones below set ReadOnly directly on the value DefineSettings
            // returns.
            EquipSettingParam p;

            #region Версии прибора и его ПО

            // The list holds exactly one value, "5896", which is the same string OnGetVersionGroup
            // accepts; adding another model code here also needs a matching branch there, or the
            // check will flag NoVersion.
            p = DefineSettings(new EquipSettingParam(221500, EquipSettingParamPurposeEnum.All, null, "Version", "Тип прибора", EquipSettingParamValueTypeEnum.List));
            p.values.Add("5896", "Питерфлоу СВ");
            p.ReadOnly = true;

            p = DefineSettings(new EquipSettingParam(221501, EquipSettingParamPurposeEnum.All, null, "SoftwareVersion", "Версия программного обеспечения", EquipSettingParamValueTypeEnum.String));
            p.ReadOnly = true;

            // SerialNumber is the one setting here left writable; its response is stored in
            // TempData rather than in the main settings, and OnCheckEquipSettings does not test
            // it.
            DefineSettings(new EquipSettingParam(221511, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));
            DefineSettings(new EquipSettingParam(221503, EquipSettingParamPurposeEnum.All, null, "CrcSoftware", "Контрольная сумма ПО")).ReadOnly = true;
            DefineSettings(new EquipSettingParam(221504, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Регистр состояния прибора", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;

            #endregion Версии прибора

            #endregion Параметры настройки оборудования

            #region Параметры отсчётов

            #region Общие и для главной измерительной системы (ИС)

            // Every system-level parameter below, and channel 1, is attached to this single
            // measure system numbered 1.
            var gameSystem = new MeasureSystem(1, "ИС");
            DefineMeasureSystem(gameSystem);

            // Time and КСПО are defined without a system or channel; КСПО reuses id 221503, the
            // same id as the CrcSoftware setting above.
            DefineMeasureParam(new MeasureParam("Time", 221523, CommonParamEnum.DateTime));

            DefineMeasureParam(new MeasureParam("КСПО", 221503, CommonParamEnum.CrcSoftware));

            // The names given here become keys into MeasureParams, which OnDefineTable looks up by
            // string, so renaming one here means renaming it there too.
            DefineMeasureParam(new MeasureParam(gameSystem, "Tнараб", 221531, CommonParamGroupEnum.TimeWork));

            DefineMeasureParam(new MeasureParam(gameSystem, "Tнараб_ош", 221535, CommonParamEnum.TimeIdle));

            // The event group registered right after this binary status word carries the same
            // name, and OnGetEquipEvents selects it by that string, so both names must stay equal;
            // BitNumber style makes the codes defined there bit positions rather than masks.
            DefineMeasureParam(new MeasureParam(gameSystem, "Флаги_событий", 221534, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
                DefineEquipEventGroup(MeasureParams["Флаги_событий"], new EquipEventGroup("Флаги_событий", BitNumberStyleEnum.BitNumber));

            #endregion Общие и для главной измерительной системы (ИС)

            #region Канал 1

            var mChannelGrp1 = new MeasureChannelGroup();
            DefineMeasureChannelGroup(mChannelGrp1);

            // The channel is offered for every scheme channel type listed, from SO_in to Refill,
            // so one device can be placed in any of those roles.
            var mChannel1 = new MeasureChannel(mChannelGrp1, 1, "Канал 1", gameSystem, SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out,
                SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV, SchemeChannelTypeEnum.Refill);
            DefineMeasureChannel(mChannel1);

            // The volume and flow parameters belong to channel 1 rather than to the system; Vплюс
            // and Vминус are later read back from MeasureParams as table fields.
            DefineMeasureParam(new MeasureParam(mChannel1, "Vплюс", 221532, CommonParamEnum.VolumeDirect));
            DefineMeasureParam(new MeasureParam(mChannel1, "Vминус", 221533, CommonParamEnum.VolumeReverse));
            DefineMeasureParam(new MeasureParam(mChannel1, "G", 221536, CommonParamEnum.ExpenseVolume));

            #endregion Канал 1

            #endregion Параметры отсчётов

            #region Таблицы

            // Each table id here must also appear as a case in OnDefineTable or the table gets no
            // fields; the year table is the only one passing false as the third argument.
            DefineTable(new TableInfo(221551, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 2250));
            DefineTable(new TableInfo(221552, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 760));
            DefineTable(new TableInfo(221553, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 72));
            DefineTable(new TableInfo(221554, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Year, 20));

            #endregion Таблицы
        }





        #region Реализация абстрактных методов

        /// <summary>
        /// Получение строкового идентификатора группы исполнения контроллера по значению параметра "Версия"
        /// </summary>
        /// <param name="version">Версия контроллера</param>
        /// <returns>Строковой идентификатор группы исполнения контроллера, -1 - если версия не распознана</returns>
        protected override int OnGetVersionGroup(string version)
        {
            // Null, empty and whitespace-only versions are rejected before the comparison.
            if (StringHelper.IsNullOrWhiteSpace(version))
                return -1;

            // The comparison is exact, so " 5896" or "05896" still return -1; 0 is the only group
            // this type knows.
            if (version == "5896")
                return 0;

            return -1;
        }

        /// <summary>
        /// Функция переопределяется в наследниках и заполняет информацию об оборудовании данными из ответов по запросам
        /// </summary>
        /// <param name="esProcessInfo">Информация о считывании настроек оборудования</param>
        /// <param name="responses">Ответы от оборудования</param>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            // Responses are handled one at a time and independently; the ParamId of each decides
            // which key receives its value, so the order of responses does not matter.
            foreach (var response in responses)
            {
                // Only the first parsed value of each response is used below.
                var pr = ResponseData.Parse(response);

                switch (response.ParamId)
                {
                    case 221500:
                        esProcessInfo.EquipSettingsInfo[$"Version"] = pr.Values[0];
                        break;
                    case 221501:
                        esProcessInfo.EquipSettingsInfo[$"SoftwareVersion"] = pr.Values[0];
                        break;
                    case 221511:
                        // The serial number goes to TempData, not to the keyed settings that
                        // OnCheckEquipSettings reads.
                        esProcessInfo.EquipSettingsInfo.TempData[$"SerialNumber"] = pr.Values[0];
                        break;
                    case 221503:
                        esProcessInfo.EquipSettingsInfo[$"CrcSoftware"] = pr.Values[0];
                        break;
                    case 221504:
                        esProcessInfo.EquipSettingsInfo["UnitCode1"] = pr.Values[0];
                        break;
                    // Id 221502 is not among the settings the constructor defines; such responses
                    // are dropped exactly like any unknown id in default.
                    case 221502:
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Контроль считанных настроек оборудования. Проверки теста на ошибки и установка соответствующих флагов
        /// </summary>
        /// <param name="equipSettings">Объект с данными для считывания</param>
        /// <param name="checkReason">Причина по которой производится проверка считанных настроек. При None игнорировать param</param>
        /// <returns></returns>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            // The result starts at Ok and each failed test ORs in its own flag, so for example an
            // unknown version together with an empty CrcSoftware returns NoVersion | NoSettings.
            var result = EquipSettingsCheckResultEnum.Ok;

            // The version goes through the same rule as OnGetVersionGroup, so "5902" (another
            // model's code) yields -1 here and sets NoVersion.
            if (OnGetVersionGroup(equipSettings.Version) == -1)
                result |= EquipSettingsCheckResultEnum.NoVersion;  // Версия контролера/оборудования не распознана

            // These keys are the ones OnProcessEquipSettingResponses fills from ids 221501, 221503
            // and 221504; a value that never arrived reads as blank here.
            bool o1 = StringHelper.IsNullOrWhiteSpace(equipSettings[$"SoftwareVersion"]);
            bool o3 = StringHelper.IsNullOrWhiteSpace(equipSettings[$"CrcSoftware"]);
            bool o4 = StringHelper.IsNullOrWhiteSpace(equipSettings["UnitCode1"]);

            // A single blank among SoftwareVersion, CrcSoftware and UnitCode1 is enough to add
            // NoSettings; it is added next to NoVersion, not instead of it.
            if (o1 || o3 || o3 || o4)       // не найдены данные
                result |= EquipSettingsCheckResultEnum.NoSettings;  // не удается создать прибор - данные от оборудования не распознаны

            return result;
        }

        /// <summary>
        /// Функция обработки события DefineTable. Поля для таблиц и спаривание полей событий
        /// </summary>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            // The table's param id picks the layout, so only tables whose ids are listed in the
            // cases below get fields.
            var paramId = args.Table.ParamId;

            switch (paramId)
            {
                case 221551:
                case 221552:
                case 221553:
                case 221554:
                    {
                        // The third argument of each RealDeviceDataType equals the previous
                        // field's third plus its second: Time takes 6 at 2 and ends at 8 where
                        // Tнараб starts, then 8+4=12 for Vплюс and 12+8=20 for Vминус. Resizing or
                        // reordering a field means shifting every later position.
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)),
                            new RealDeviceDataType(typeof(DateTime), 6, 2)));

                        // The running totals go through DefineMakeDelta instead of Fields; UInt32
                        // counters pass ZeroValue_UInt32 as the second argument, while the double
                        // volumes below pass double.MaxValue.
                        args.DefineMakeDelta(new TableFieldInfo(
                            MeasureParams["Tнараб"], "Tнараб",
                            MeasureUnitTypeEnum.Minute, TableFieldDataType.Double,
                            new RealDeviceDataType(typeof(UInt32), 4, 8)), ZeroValue_UInt32);

                        args.DefineMakeDelta(new TableFieldInfo(
                            MeasureParams["Vплюс"], "Vплюс",
                            MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double,
                            new RealDeviceDataType(typeof(double), 8, 12)), double.MaxValue);

                        args.DefineMakeDelta(new TableFieldInfo(
                            MeasureParams["Vминус"], "Vминус",
                            MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double,
                            new RealDeviceDataType(typeof(double), 8, 20)), double.MaxValue);

                        // The status word is registered through DefineEventPair and read as 4
                        // bytes of UInt32 at 28, so all 32 bits can reach the event names in
                        // OnGetEquipEvents.
                        args.DefineEventPair(new TableFieldInfo(MeasureParams["Флаги_событий"], "Флаги_событий",
                            TableFieldDataType.UInt32, new RealDeviceDataType(typeof(UInt32), 4, 28)));

                        args.DefineMakeDelta(new TableFieldInfo(
                            MeasureParams["Tнараб_ош"], "Tнараб_ош",
                            MeasureUnitTypeEnum.Minute, TableFieldDataType.Double,
                            new RealDeviceDataType(typeof(UInt32), 4, 32)), ZeroValue_UInt32);

                        // From here to the end, plain fields follow with no MeasureParam behind
                        // them: floats of 4 bytes at 36 through 64, except Статус_пит, which is a
                        // UInt32 at 60; the last field, Ток_кат, ends at 68.
                        args.Fields.Add(new TableFieldInfo("Gmin",
                            MeasureUnitTypeEnum.MeterCubicHour, TableFieldDataType.Double,
                            new RealDeviceDataType(typeof(float), 4, 36)));

                        args.Fields.Add(new TableFieldInfo("Gmax",
                            MeasureUnitTypeEnum.MeterCubicHour, TableFieldDataType.Double,
                            new RealDeviceDataType(typeof(float), 4, 40)));

                        args.Fields.Add(new TableFieldInfo("Uпит",
                            MeasureUnitTypeEnum.Volt, TableFieldDataType.Double,
                            new RealDeviceDataType(typeof(float), 4, 44)));

                        args.Fields.Add(new TableFieldInfo("t",
                            MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double,
                            new RealDeviceDataType(typeof(float), 4, 48)));

                        args.Fields.Add(new TableFieldInfo("Ресурс_бат",
                            MeasureUnitTypeEnum.AmperHour, TableFieldDataType.Double,
                            new RealDeviceDataType(typeof(float), 4, 52)));

                        args.Fields.Add(new TableFieldInfo("Rводы",
                            MeasureUnitTypeEnum.Ohm, TableFieldDataType.Double,
                            new RealDeviceDataType(typeof(float), 4, 56)));

                        args.Fields.Add(new TableFieldInfo("Статус_пит", TableFieldDataType.UInt32,
                            new RealDeviceDataType(typeof(UInt32), 4, 60)));

                        args.Fields.Add(new TableFieldInfo("Ток_кат",
                            MeasureUnitTypeEnum.MilliAmper, TableFieldDataType.Double,
                            new RealDeviceDataType(typeof(float), 4, 64)));

                    }
                    break;
                // Any other table id adds no fields.
                default:
                    break;
            }
        }

        /// <summary>
        /// Получает список кодов событий по правилам данного типа оборудования
        /// </summary>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            // The group is matched by an exact, case-sensitive name. Codes are bit numbers, not
            // masks: mask 0x4000 is 2^14 and so is defined as code 0x000E. Mask 0x2000 (bit 13)
            // gets no name here.
            if (args.EquipEventGroup.Name.Equals("Флаги_событий"))
            {
                // 0x01	Загрязнение электродов
                args.DefineEquipEvent(0x0000, "Загрязнение электродов");
                // 0x02	Запись в защищенный журнал невозможна по причине заполнения
                args.DefineEquipEvent(0x0001, "Запись в защищенный журнал невозможна по причине заполнения");
                // 0x04	Нет воды, останов счёта
                args.DefineEquipEvent(0x0002, "Нет воды, останов счёта");
                // 0x08	Неисправность аппаратуры
                args.DefineEquipEvent(0x0003, "Неисправность аппаратуры");
                // 0x10	Замкнут геркон
                args.DefineEquipEvent(0x0004, "Магнит");
                // 0x20	Короткое замыкание электродов
                args.DefineEquipEvent(0x0005, "Короткое замыкание электродов");
                // 0x40	Переполнение АЦП
                args.DefineEquipEvent(0x0006, "Переполнение АЦП");
                // 0x80	Расчётная ошибка
                args.DefineEquipEvent(0x0007, "Расчетная ошибка. Программная ошибка");
                // 0x100	Заданы неверные значения калибровки
                args.DefineEquipEvent(0x0008, "Заданы неверные значения калибровки");
                // 0x200	Установлено аппаратное разрешение записи
                args.DefineEquipEvent(0x0009, "Установлено аппаратное разрешение записи");
                // 0x400	Ошибка стабилизатора тока
                args.DefineEquipEvent(0x000A, "Ошибка стабилизатора тока");
                // 0x800	Переполнение частотного выхода
                args.DefineEquipEvent(0x000B, "Переполнение частотного выхода");
                // 0x1000	Расход больше максимума- Q3
                args.DefineEquipEvent(0x000C, "Расход больше максимума- Q3");
                // 0x4000	Утечка
                args.DefineEquipEvent(0x000E, "Утечка");
                // 0x8000	Разрыв
                args.DefineEquipEvent(0x000F, "Разрыв");

                // These bits lie above the 16-bit masks commented above; they can appear because
                // the word is read as UInt32. Bit 0x0017 has no entry, and 0x0018 to 0x001C do.
                args.DefineEquipEvent(0x0010, "Останов протока воды");
                args.DefineEquipEvent(0x0011, "Большой шум электродов");
                args.DefineEquipEvent(0x0012, "Low battery");
                args.DefineEquipEvent(0x0013, "Bad battery");
                args.DefineEquipEvent(0x0014, "Обрыв индуктора");
                args.DefineEquipEvent(0x0015, "КЗ индуктора");
                args.DefineEquipEvent(0x0016, "Ошибка тока");

                args.DefineEquipEvent(0x0018, "Счёт не вёлся, расход обнуляется");
                args.DefineEquipEvent(0x0019, "Изменился защищённый журнал");
                args.DefineEquipEvent(0x001A, "Внешнее питание");
                args.DefineEquipEvent(0x001B, "Перезапуск");
                args.DefineEquipEvent(0x001C, "Часы RTC (при наличии) не идут");
            }
        }

        /// <summary>
        /// Переопределить возврат времени архива
        /// </summary>
        protected override TableRowTimeTypeEnum OnGetTableRowTimeType(TableInfo tableInfo)
        {
            // Every table reports EndOfInterval whatever tableInfo is passed, so a row's time
            // marks the end of the period it covers.
            return TableRowTimeTypeEnum.EndOfInterval;
        }


        #endregion Реализация абстрактных методов

    }
}
