/*
 * Describes the Питерфлоу Т1 device type on the shared Piterflow base. The constructor registers
 * setting parameters, one measure system with one channel, two status words and three time-keyed
 * tables under ids in the 2195xx range. The overrides read device responses and table fields by
 * those ids. Settings flow from OnProcessEquipSettingResponses into EquipSettingsInfo and are then
 * tested by OnCheckEquipSettings. OnDefineTable gives all three tables one byte layout,
 * OnGetTableSpan fixes a one-minute span for the table with no archive type, and OnGetEquipEvents
 * names bits of НС_призн only.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    /// <summary>
    /// Тип оборудования Питерфлоу Т1
    /// </summary>
    public class EquipTypeInfo_Piterflow_T1 : EquipTypeInfo_Piterflow_Base
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        internal EquipTypeInfo_Piterflow_T1(EquipTypeInfoSettings settings)
            : base(settings)
        {

            #region Параметры настройки оборудования

            // p serves only the parameters that need extra statements; the others set ReadOnly
            // directly on what DefineSettings returns.
            EquipSettingParam p;

            #region Версии прибора и его ПО

            // "5902" is the only listed value and must stay in step with the string
            // OnGetVersionGroup accepts.
            p = DefineSettings(new EquipSettingParam(219500, EquipSettingParamPurposeEnum.All, null, "Version", "Тип прибора", EquipSettingParamValueTypeEnum.List));
            p.values.Add("5902", "Питерфлоу Т1");
            p.ReadOnly = true;

            p = DefineSettings(new EquipSettingParam(219501, EquipSettingParamPurposeEnum.All, null, "SoftwareVersion", "Версия программного обеспечения", EquipSettingParamValueTypeEnum.String));
            p.ReadOnly = true;


            // SerialNumber uses id 219527, not the next id after 219504, and is stored in TempData
            // when read, outside the keys OnCheckEquipSettings tests.
            DefineSettings(new EquipSettingParam(219527, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));
            DefineSettings(new EquipSettingParam(219503, EquipSettingParamPurposeEnum.All, null, "CrcSoftware", "Контрольная сумма ПО")).ReadOnly = true;
            DefineSettings(new EquipSettingParam(219504, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Регистр состояния прибора", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;

            #endregion Версии прибора

            #endregion Параметры настройки оборудования

            #region Параметры отсчётов

            #region Общие и для главной измерительной системы (ИС)

            var gameSystem = new MeasureSystem(1, "ИС");
            DefineMeasureSystem(gameSystem);

            // КСПО shares id 219503 with the CrcSoftware setting; Time has no system or channel.
            DefineMeasureParam(new MeasureParam("Time", 219529, CommonParamEnum.DateTime));

            DefineMeasureParam(new MeasureParam("КСПО", 219503, CommonParamEnum.CrcSoftware));

            DefineMeasureParam(new MeasureParam(gameSystem, "Tнараб", 219511, CommonParamGroupEnum.TimeWork));

            // Tнараб_ош is defined without an id, unlike Tнараб above, yet it still gets a table
            // field in OnDefineTable, looked up by name.
            DefineMeasureParam(new MeasureParam(gameSystem, "Tнараб_ош", CommonParamEnum.TimeIdle));

            // Two binary status words each get an event group of the same name; OnGetEquipEvents
            // picks groups by that string, and BitNumber style makes its codes bit positions.
            DefineMeasureParam(new MeasureParam(gameSystem, "НС_код", 219508, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
                DefineEquipEventGroup(MeasureParams["НС_код"], new EquipEventGroup("НС_код", BitNumberStyleEnum.BitNumber));

            DefineMeasureParam(new MeasureParam(gameSystem, "НС_призн", 219530, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
                DefineEquipEventGroup(MeasureParams["НС_призн"], new EquipEventGroup("НС_призн", BitNumberStyleEnum.BitNumber));

            #endregion Общие и для главной измерительной системы (ИС)

            #region Канал 1

            var mChannelGrp1 = new MeasureChannelGroup();
            DefineMeasureChannelGroup(mChannelGrp1);

            var mChannel1 = new MeasureChannel(mChannelGrp1, 1, "Канал 1", gameSystem, SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out,
                SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV, SchemeChannelTypeEnum.Refill);
            DefineMeasureChannel(mChannel1);

            // The channel parameters are bound to channel 1; their names are the MeasureParams
            // keys used in OnDefineTable, where G also becomes a plain field.
            DefineMeasureParam(new MeasureParam(mChannel1, "Vплюс", 219509, CommonParamEnum.VolumeDirect));
            DefineMeasureParam(new MeasureParam(mChannel1, "Vминус", 219510, CommonParamEnum.VolumeReverse));
            DefineMeasureParam(new MeasureParam(mChannel1, "G", 219507, CommonParamEnum.ExpenseVolume));
            #endregion Канал 1

            #endregion Параметры отсчётов

            #region Таблицы

            // All three ids must appear in OnDefineTable's cases to receive fields; 219533 has
            // ArchiveTypeEnum.None and false as its third argument, and it is the table
            // OnGetTableSpan treats specially.
            DefineTable(new TableInfo(219531, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 2048));
            DefineTable(new TableInfo(219532, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 512));
            DefineTable(new TableInfo(219533, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.None, 1024));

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
            // Null or blank versions are rejected before comparison.
            if (StringHelper.IsNullOrWhiteSpace(version))
                return -1;

            // Only an exact "5902" maps to group 0; any other text, including one with spaces or
            // leading zeros, gives -1.
            if (version == "5902")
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
            // Each response is parsed on its own and routed by its ParamId, so order does not
            // matter.
            foreach (var response in responses)
            {
                var pr = ResponseData.Parse(response);

                switch (response.ParamId)
                {
                    case 219500:
                        esProcessInfo.EquipSettingsInfo[$"Version"] = pr.Values[0];
                        break;
                    case 219501:
                        esProcessInfo.EquipSettingsInfo[$"SoftwareVersion"] = pr.Values[0];
                        break;
                    case 219527:
                        // The serial number goes to TempData rather than the keyed settings.
                        esProcessInfo.EquipSettingsInfo.TempData[$"SerialNumber"] = pr.Values[0];
                        break;
                    case 219503:
                        esProcessInfo.EquipSettingsInfo[$"CrcSoftware"] = pr.Values[0];
                        break;
                    case 219504:
                        esProcessInfo.EquipSettingsInfo["UnitCode1"] = pr.Values[0];
                        break;
                    // Id 219502 is not defined in the constructor; its responses are discarded the
                    // same way as unknown ids.
                    case 219502:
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
            // Flags accumulate from Ok by OR, so an unrecognised version and a blank value
            // together return NoVersion | NoSettings.
            var result = EquipSettingsCheckResultEnum.Ok;

            // The same rule as OnGetVersionGroup applies; for example the СВ code "5896" gives -1
            // here and adds NoVersion.
            if (OnGetVersionGroup(equipSettings.Version) == -1)
                result |= EquipSettingsCheckResultEnum.NoVersion;  // Версия контролера/оборудования не распознана

            bool o1 = StringHelper.IsNullOrWhiteSpace(equipSettings[$"SoftwareVersion"]);
            bool o3 = StringHelper.IsNullOrWhiteSpace(equipSettings[$"CrcSoftware"]);
            bool o4 = StringHelper.IsNullOrWhiteSpace(equipSettings["UnitCode1"]);

            // Any one blank among SoftwareVersion, CrcSoftware and UnitCode1 adds NoSettings.
            if (o1 || o3 || o3 || o4)       // не найдены данные
                result |= EquipSettingsCheckResultEnum.NoSettings;  // не удается создать прибор - данные от оборудования не распознаны

            return result;
        }

        /// <summary>
        /// Функция обработки события DefineTable. Поля для таблиц и спаривание полей событий
        /// </summary>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            // The layout below applies only to the three table ids in the cases; other ids get
            // nothing.
            var paramId = args.Table.ParamId;

            switch (paramId)
            {
                case 219531:
                case 219532:
                case 219533:
                    {
                        // Time is not first in the record: Tнараб takes 4 bytes at 8 and ends at
                        // 12, where Time's 6 bytes begin, and Vплюс starts at 12+6=18. Each
                        // position is the previous start plus the previous size, so any change
                        // shifts everything after it.
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)),
                            new RealDeviceDataType(typeof(DateTime), 6, 12)));

                        // Cumulative counters go through DefineMakeDelta; the UInt32 ones pass
                        // ZeroValue_UInt32 and the double volumes below pass double.MaxValue.
                        args.DefineMakeDelta(new TableFieldInfo(
                            MeasureParams["Tнараб"], "Tнараб",
                            MeasureUnitTypeEnum.Minute, TableFieldDataType.Double,
                            new RealDeviceDataType(typeof(UInt32), 4, 8)), ZeroValue_UInt32);

                        args.DefineMakeDelta(new TableFieldInfo(
                            MeasureParams["Vплюс"], "Vплюс",
                            MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double,
                            new RealDeviceDataType(typeof(double), 8, 18)), double.MaxValue);

                        args.DefineMakeDelta(new TableFieldInfo(
                            MeasureParams["Vминус"], "Vминус",
                            MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double,
                            new RealDeviceDataType(typeof(double), 8, 26)), double.MaxValue);

                        // G is tied to its MeasureParam but added as a plain field, a 4-byte float
                        // at 34 ending at 38.
                        args.Fields.Add(new TableFieldInfo(MeasureParams["G"], "G",
                            MeasureUnitTypeEnum.MeterCubicHour, TableFieldDataType.Double,
                            new RealDeviceDataType(typeof(float), 4, 34)));

                        // Both status words are 2-byte UInt16 values registered through
                        // DefineEventPair, at 38 and 40, so each carries at most 16 bits.
                        args.DefineEventPair(new TableFieldInfo(MeasureParams["НС_код"], "НС_код",
                            TableFieldDataType.UInt16, new RealDeviceDataType(typeof(UInt16), 2, 38)));

                        args.DefineEventPair(new TableFieldInfo(MeasureParams["НС_призн"], "НС_призн",
                            TableFieldDataType.UInt16, new RealDeviceDataType(typeof(UInt16), 2, 40)));

                        args.DefineMakeDelta(new TableFieldInfo(
                            MeasureParams["Tнараб_ош"], "Tнараб_ош",
                            MeasureUnitTypeEnum.Minute, TableFieldDataType.Double,
                            new RealDeviceDataType(typeof(UInt32), 4, 42)), ZeroValue_UInt32);

                        // Gmin and Gmax close the record at 46 and 50; the record ends at 54.
                        args.Fields.Add(new TableFieldInfo("Gmin",
                            MeasureUnitTypeEnum.MeterCubicHour, TableFieldDataType.Double,
                            new RealDeviceDataType(typeof(float), 4, 46)));

                        args.Fields.Add(new TableFieldInfo("Gmax",
                            MeasureUnitTypeEnum.MeterCubicHour, TableFieldDataType.Double,
                            new RealDeviceDataType(typeof(float), 4, 50)));
                    }
                    break;
                default:
                    break;
            }
        }


        /// <summary>
        /// Для прибора время архива 1 минута.
        /// </summary>
        /// <param name="equipSettingsInfo"></param>
        /// <param name="tableInfo"></param>
        /// <param name="tableParamInfo"></param>
        /// <returns></returns>
        protected override ArchiveTimeSpan OnGetTableSpan(EquipSettingsInfo equipSettingsInfo, TableInfo tableInfo, TableParamInfo? tableParamInfo)
        {
            //если таблица без архива, то возвращаем 00:01:00 
            if (equipSettingsInfo != null && tableInfo != null
                && tableInfo.ParamId == 219533) 
                return ArchiveTimeSpan.FromTimes(0, 1, 0);
            else
                return ArchiveTimeSpan.Empty;
        }


        /// <summary>
        /// Получает список кодов событий по правилам данного типа оборудования
        /// </summary>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            // Only the НС_призн group gets names; for НС_код, which the constructor also
            // registers, this method defines nothing. Codes are bit numbers: bits 0–4 and 8–14 are
            // named, while bits 5–7 and 15 are not.
            if (args.EquipEventGroup.Name.Equals("НС_призн"))
            {
                args.DefineEquipEvent(0x0000, "K");
                args.DefineEquipEvent(0x0001, "RR");
                args.DefineEquipEvent(0x0002, "FR");
                args.DefineEquipEvent(0x0003, "WC");
                args.DefineEquipEvent(0x0004, "GR");
                args.DefineEquipEvent(0x0008, "OF");
                args.DefineEquipEvent(0x0009, "MX");
                args.DefineEquipEvent(0x000A, "IC");
                args.DefineEquipEvent(0x000B, "IN");
                args.DefineEquipEvent(0x000C, "W");
                args.DefineEquipEvent(0x000D, "MG");
                args.DefineEquipEvent(0x000E, "RTC");
            }
        }



        #endregion Реализация абстрактных методов

    }
}
