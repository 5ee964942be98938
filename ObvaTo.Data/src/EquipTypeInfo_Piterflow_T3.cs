/*
 * Describes the Питерфлоу Т3 device type on the shared Piterflow base, with ids in the 2205xx
 * range. The constructor sets the capability to Params and registers settings, one measure system
 * with one channel, and two status words, and it defines no tables. Responses read while fetching
 * settings are copied into EquipSettingsInfo by id, then OnCheckEquipSettings tests the version
 * string and three of those values. OnGetEquipEvents names bits of the НС_призн word only.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    /// <summary>
    /// Тип оборудования Питерфлоу Т3
    /// </summary>
    public class EquipTypeInfo_Piterflow_T3 : EquipTypeInfo_Piterflow_Base
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        internal EquipTypeInfo_Piterflow_T3(EquipTypeInfoSettings settings)
            : base(settings)
        {
            // The capability is set to Params before any definitions.
            Capability = EquipTypeCapabilityEnum.Params;

            #region Параметры настройки оборудования

            EquipSettingParam p;

            #region Версии прибора и его ПО

            // "5901" is the only listed value and must match the string OnGetVersionGroup accepts.
            p = DefineSettings(new EquipSettingParam(220500, EquipSettingParamPurposeEnum.All, null, "Version", "Тип прибора", EquipSettingParamValueTypeEnum.List));
            p.values.Add("5901", "Питерфлоу Т3");
            p.ReadOnly = true;

            p = DefineSettings(new EquipSettingParam(220501, EquipSettingParamPurposeEnum.All, null, "SoftwareVersion", "Версия программного обеспечения", EquipSettingParamValueTypeEnum.String));
            p.ReadOnly = true;


            // SerialNumber is the only writable setting; its response lands in TempData and is not
            // part of the check.
            DefineSettings(new EquipSettingParam(220527, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));
            DefineSettings(new EquipSettingParam(220503, EquipSettingParamPurposeEnum.All, null, "CrcSoftware", "Контрольная сумма ПО")).ReadOnly = true;
            DefineSettings(new EquipSettingParam(220504, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Регистр состояния прибора", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;

            #endregion Версии прибора

            #endregion Параметры настройки оборудования

            #region Параметры отсчётов

            #region Общие и для главной измерительной системы (ИС)

            var gameSystem = new MeasureSystem(1, "ИС");
            DefineMeasureSystem(gameSystem);

            // КСПО reuses id 220503, the same as the CrcSoftware setting; Time is tied to no
            // system or channel.
            DefineMeasureParam(new MeasureParam("Time", 220529, CommonParamEnum.DateTime));

            DefineMeasureParam(new MeasureParam("КСПО", 220503, CommonParamEnum.CrcSoftware));

            DefineMeasureParam(new MeasureParam(gameSystem, "Tнараб", 220511, CommonParamGroupEnum.TimeWork));

            // Tнараб_ош is given no id, unlike Tнараб.
            DefineMeasureParam(new MeasureParam(gameSystem, "Tнараб_ош", CommonParamEnum.TimeIdle));

            // Each status word gets an event group of the same name, and OnGetEquipEvents matches
            // groups by that string.
            DefineMeasureParam(new MeasureParam(gameSystem, "НС_код", 220508, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
                DefineEquipEventGroup(MeasureParams["НС_код"], new EquipEventGroup("НС_код", BitNumberStyleEnum.BitNumber));

            DefineMeasureParam(new MeasureParam(gameSystem, "НС_призн", 220530, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
                DefineEquipEventGroup(MeasureParams["НС_призн"], new EquipEventGroup("НС_призн", BitNumberStyleEnum.BitNumber));

            #endregion Общие и для главной измерительной системы (ИС)

            #region Канал 1

            var mChannelGrp1 = new MeasureChannelGroup();
            DefineMeasureChannelGroup(mChannelGrp1);

            var mChannel1 = new MeasureChannel(mChannelGrp1, 1, "Канал 1", gameSystem, SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out,
                SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV, SchemeChannelTypeEnum.Refill);
            DefineMeasureChannel(mChannel1);

            // The volume and flow parameters hang off channel 1, which itself belongs to the
            // single measure system.
            DefineMeasureParam(new MeasureParam(mChannel1, "Vплюс", 220509, CommonParamEnum.VolumeDirect));
            DefineMeasureParam(new MeasureParam(mChannel1, "Vминус", 220510, CommonParamEnum.VolumeReverse));
            DefineMeasureParam(new MeasureParam(mChannel1, "G", 220507, CommonParamEnum.ExpenseVolume));
            #endregion Канал 1

            #endregion Параметры отсчётов

        }




        #region Реализация абстрактных методов

        /// <summary>
        /// Получение строкового идентификатора группы исполнения контроллера по значению параметра "Версия"
        /// </summary>
        /// <param name="version">Версия контроллера</param>
        /// <returns>Строковой идентификатор группы исполнения контроллера, -1 - если версия не распознана</returns>
        protected override int OnGetVersionGroup(string version)
        {
            // Blank or null versions fail first; after that only an exact "5901" yields group 0.
            if (StringHelper.IsNullOrWhiteSpace(version))
                return -1;

            if (version == "5901")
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
            // Each response is parsed separately and its ParamId chooses the key, so response
            // order has no effect.
            foreach (var response in responses)
            {
                var pr = ResponseData.Parse(response);

                switch (response.ParamId)
                {
                    case 220500:
                        esProcessInfo.EquipSettingsInfo[$"Version"] = pr.Values[0];
                        break;
                    case 220501:
                        esProcessInfo.EquipSettingsInfo[$"SoftwareVersion"] = pr.Values[0];
                        break;
                    case 220527:
                        // The serial number is kept in TempData, apart from the keys checked
                        // later.
                        esProcessInfo.EquipSettingsInfo.TempData[$"SerialNumber"] = pr.Values[0];
                        break;
                    case 220503:
                        esProcessInfo.EquipSettingsInfo[$"CrcSoftware"] = pr.Values[0];
                        break;
                    case 220504:
                        esProcessInfo.EquipSettingsInfo["UnitCode1"] = pr.Values[0];
                        break;
                    // Id 220502 is not defined in the constructor and is discarded like unknown
                    // ids.
                    case 220502:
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
            // Each failed test ORs its flag into the Ok start value, so both flags can be returned
            // together.
            var result = EquipSettingsCheckResultEnum.Ok;

            // A version of "5902" (the Т1 code) gives -1 here and sets NoVersion.
            if (OnGetVersionGroup(equipSettings.Version) == -1)
                result |= EquipSettingsCheckResultEnum.NoVersion;  // Версия контролера/оборудования не распознана

            bool o1 = StringHelper.IsNullOrWhiteSpace(equipSettings[$"SoftwareVersion"]);
            bool o3 = StringHelper.IsNullOrWhiteSpace(equipSettings[$"CrcSoftware"]);
            bool o4 = StringHelper.IsNullOrWhiteSpace(equipSettings["UnitCode1"]);

            // One blank value among SoftwareVersion, CrcSoftware and UnitCode1 adds NoSettings.
            if (o1 || o3 || o3 || o4)       // не найдены данные
                result |= EquipSettingsCheckResultEnum.NoSettings;  // не удается создать прибор - данные от оборудования не распознаны

            return result;
        }


        /// <summary>
        /// Получает список кодов событий по правилам данного типа оборудования
        /// </summary>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            // Only НС_призн gets names, as bit numbers 0–4 and 8–14; НС_код gets none here.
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
