/*
 * Describes a device type on EquipTypeInfoGallezaModbus with a single measure system "ИС". The
 * constructor registers two readable settings, a status word Авар_общ defined without a system,
 * and two more status words bound to the system. It also adds five channels in one group: two
 * circuits with temperature and pressure, a supply, and two returns. Settings responses are routed
 * by ParamId in OnProcessEquipSettingResponses, using the same ids given to DefineSettings, and
 * OnCheckEquipSettings flags NoVersion when OnGetVersionGroup sees a blank Version.
 * OnGetEquipEvents supplies bit names for the three status words, chosen by the event group names
 * set in the constructor.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using ObvaTo.Data;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    /// <summary>
    ///     Сведения о типе оборудования: ОВЕН ТРМ1032М-Х1
    /// </summary>
    public sealed class EquipTypeInfo_OWEN_TRM_1032M_X1: EquipTypeInfoGallezaModbus
    {
        

        /// <summary>
        ///     Создать экземпляр класса EquipTypeInfo_OWEN_TRM_1032M_X1
        /// </summary>
        /// <param name="settings">Настройки экземпляра EquipTypeInfoGallezaModbus</param>
        internal EquipTypeInfo_OWEN_TRM_1032M_X1(EquipTypeInfoSettings settings) : base(settings)
        {
            // Only the Params capability is declared, with a default bus address of 16.
            Capability = EquipTypeCapabilityEnum.Params;
            DefaultBusAddress = 16;
            #region Настройки
            // Version is a List setting with one entry under key "0". The id 246095 must match the
            // case in OnProcessEquipSettingResponses.
            DefineSettings(new EquipSettingParam(
                                    246095, 
                                                EquipSettingParamPurposeEnum.All, null, 
                                                "Version", 
                                                "Версия прибора", 
                                                EquipSettingParamValueTypeEnum.List) )
                .values.Add("0", "ОВЕН ТРМ1032M-Х1");
            // The serial number uses id 246000, and its response lands in TempData, not in a named
            // setting.
            DefineSettings(new EquipSettingParam(
                                    246000, 
                                                EquipSettingParamPurposeEnum.All, null, 
                                                "SerialNumber", 
                                                "Заводской номер прибора") );
            #endregion Настройки

            #region СО ВС ГВС
            
            // All three scheme system kinds are declared by OR-ing the flags.
            SchemeSystemType = SchemeSystemTypeEnum.SO | SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.SV;
            // The group and the single system are registered before any channel or parameter below
            // refers to them.
            var mcg = new MeasureChannelGroup();
            DefineMeasureChannelGroup(mcg);
            var ms = new MeasureSystem(1, "ИС");
            DefineMeasureSystem(ms);
            #endregion СО ВС ГВС

            #region Измерения
            // Unlike Авар_общ below, the outside temperature is tied to the system ms.
            DefineMeasureParam(new MeasureParam(
                ms, "tнар", 246023, CommonParamEnum.TemperatureOutside ));
            // This status word is defined without a system. The next line fetches it from
            // MeasureParams by name, so the two name strings must agree.
            DefineMeasureParam(new MeasureParam("Авар_общ", 246158, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord ));
            DefineEquipEventGroup(MeasureParams["Авар_общ"], new EquipEventGroup("Авар_общ", BitNumberStyleEnum.BitNumber));
           
            // Транзит 1
            DefineMeasureParam(new MeasureParam(
                ms, "Авар_конт1", 246049, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord ));
            // The event group name must equal the string tested in OnGetEquipEvents; otherwise
            // that method defines no events for it.
            DefineEquipEventGroup(MeasureParams["Авар_конт1"], new EquipEventGroup("Авар_конт1", BitNumberStyleEnum.BitNumber));

            // Транзит 2
            DefineMeasureParam(new MeasureParam(
                ms, "Авар_конт2", 246066, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord ));
            DefineEquipEventGroup(MeasureParams["Авар_конт2"], new EquipEventGroup("Авар_конт2", BitNumberStyleEnum.BitNumber));

            // The two circuit channels carry only inflow scheme types, and each gets a temperature
            // and a pressure parameter.
            var mc = new MeasureChannel(mcg, 1, "Контур 1", ms,
                new []{SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.GVS_in } );
            DefineMeasureChannel(mc);

            // ТРМ1032-Х1
            DefineMeasureParam(new MeasureParam(
                mc, "tк1", 246021, CommonParamEnum.Temperature ));
            DefineMeasureParam(new MeasureParam(
                mc, "Pк1", 246045, CommonParamEnum.Pressure ));

            // mc is reassigned after the first circuit is registered, so the next two parameters
            // belong to circuit 2.
            mc = new MeasureChannel(mcg, 2, "Контур 2", ms,
                new []{SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.GVS_in } );
            DefineMeasureChannel(mc);

            // ТРМ1032-Х1
            DefineMeasureParam(new MeasureParam(
                mc, "tк2", 246022, CommonParamEnum.Temperature ));
            DefineMeasureParam(new MeasureParam(
                mc, "Pк2", 246046, CommonParamEnum.Pressure ));

            // ТРМ1032-Х1
            mc = new MeasureChannel(mcg, 3, "Подача", ms, new[] {SchemeChannelTypeEnum.SO_in});
            // Channel 3 holds only the SO_in scheme type, while channels 4 and 5 hold only SO_out.
            DefineMeasureChannel(mc);
            
            DefineMeasureParam(new MeasureParam(
                mc, "tп", 246047, CommonParamEnum.Temperature ));

            // Channel numbers run from 1 to 5 within the one group mcg.
            mc = new MeasureChannel(mcg, 4, "Обратка 1", ms, new[] { SchemeChannelTypeEnum.SO_out});
            DefineMeasureChannel(mc);

            DefineMeasureParam(new MeasureParam(
                mc, "tобр1", 246024, CommonParamEnum.Temperature ));

            mc = new MeasureChannel(mcg, 5, "Обратка 2", ms, new[] {SchemeChannelTypeEnum.SO_out});
            DefineMeasureChannel(mc);

            DefineMeasureParam(new MeasureParam(
                mc, "tобр2", 246048, CommonParamEnum.Temperature ));
            #endregion Измерения
            }
        
        #region Реализация абстрактных методов класса EquipTypeInfo

        /// <summary>
        ///     Получить группу версии по строке версии ПО оборудования
        /// </summary>
        /// <param name="version">Версия ПО</param>
        /// <returns>
        ///     Группа версии ПО оборудования
        /// </returns>
        protected override int OnGetVersionGroup(string version)
        {
            // Blank or null versions give -1 and anything else gives 0. The check method treats -1
            // as a missing version.
            if (StringHelper.IsNullOrWhiteSpace(version))
                return -1;
            return 0;
        }
        /// <summary>
        ///     Метод обработки ответа при получении настроек EquipSettings
        /// </summary>
        /// <param name="esProcessInfo">Сведения о процессе чтения настроек</param>
        /// <param name="responses">Коллекция ответов</param>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            // Each response is parsed and matched on ParamId. Other ids fall through the switch
            // untouched, and only Values[0] is used.
            foreach (var r in responses)
            {
                var response = ResponseData.Parse(r);
                switch (r.ParamId)
                {
                    case 246000: esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = response.Values[0]; break;
                    case 246095: esProcessInfo.EquipSettingsInfo["Version"] = response.Values[0]; break;
                }
            }
        }

        /// <summary>
        /// The result starts at Ok. For a Version of "" the group is -1, so NoVersion is OR-ed in,
        /// giving Ok | NoVersion.
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            var result = EquipSettingsCheckResultEnum.Ok;

            if (OnGetVersionGroup(equipSettings.Version) == -1)
                result |= EquipSettingsCheckResultEnum.NoVersion;
            return result;
        }
        /// <summary>
        /// The numbers are bit positions within each status word: 0 to 15 for the circuit words and
        /// 0 to 11 for Авар_общ. Bits outside these lists, and any other group name, define no
        /// event. Name tests are exact and case-sensitive.
        /// </summary>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            if (args.EquipEventGroup.Name.Equals("Авар_конт1"))
            {
                args.DefineEquipEvent(0, "Авария контура №1");
                args.DefineEquipEvent(1, "Сигнализация контура №1");
                args.DefineEquipEvent(2, "Датчик температуры контура №1");
                args.DefineEquipEvent(3, "Датчик температуры обратки контура №1");
                args.DefineEquipEvent(4, "Перегрев контура №1");
                args.DefineEquipEvent(5, "Насос №1 контура №1");
                args.DefineEquipEvent(6, "Насос №2 контура №1");
                args.DefineEquipEvent(7, "Датчик PDS контура №1 неисправен");
                args.DefineEquipEvent(8, "Давление контура №1 выше нормы");
                args.DefineEquipEvent(9, "Давление контура №1 ниже нормы");
                args.DefineEquipEvent(10, "Давление контура №1 высокое");
                args.DefineEquipEvent(11, "Давление контура №1 низкое");
                args.DefineEquipEvent(12, "Датчик давления контура №1 неисправен");
                args.DefineEquipEvent(13, "Насос подпитки №1 контура №1");
                args.DefineEquipEvent(14, "Насос подпитки №2 контура №1");
                args.DefineEquipEvent(15, "Утечка в контуре №1");
            }
            else if (args.EquipEventGroup.Name.Equals("Авар_конт2"))
            {
                // The second circuit uses the same sixteen-bit layout as the first, differing only
                // in the circuit number in each text.
                args.DefineEquipEvent(0, "Авария контура №2");
                args.DefineEquipEvent(1, "Сигнализация контура №2");
                args.DefineEquipEvent(2, "Датчик температуры контура №2");
                args.DefineEquipEvent(3, "Датчик температуры обратки контура №2");
                args.DefineEquipEvent(4, "Перегрев контура №2");
                args.DefineEquipEvent(5, "Насос №1 контура №2");
                args.DefineEquipEvent(6, "Насос №2 контура №2");
                args.DefineEquipEvent(7, "Датчик PDS контура №2 неисправен");
                args.DefineEquipEvent(8, "Давление контура №2 выше нормы");
                args.DefineEquipEvent(9, "Давление контура №2 ниже нормы");
                args.DefineEquipEvent(10, "Давление контура №2 высокое");
                args.DefineEquipEvent(11, "Давление контура №2 низкое");
                args.DefineEquipEvent(12, "Датчик давления контура №2 неисправен");
                args.DefineEquipEvent(13, "Насос подпитки №1 контура №2");
                args.DefineEquipEvent(14, "Насос подпитки №2 контура №2");
                args.DefineEquipEvent(15, "Утечка в контуре №2");
            }
            else if (args.EquipEventGroup.Name.Equals("Авар_общ"))
            {
                args.DefineEquipEvent(0, "Датчик температуры наружного воздуха");
                args.DefineEquipEvent(1, "Датчик температуры подачи в общем коллекторе");
                args.DefineEquipEvent(2, "Нет связи с ПРМ-1");
                args.DefineEquipEvent(3, "Нет связи с ПРМ-2");
                args.DefineEquipEvent(4, "Нет доступных насосов циркуляции в контуре №1");
                args.DefineEquipEvent(5, "Нет доступных насосов циркуляции в контуре №2");
                args.DefineEquipEvent(6, "Нет доступных насосов подпитки в контуре №1");
                args.DefineEquipEvent(7, "Нет доступных насосов подпитки в контуре №2");
                args.DefineEquipEvent(8, "Потеряна связь с ведомым устройством №1");
                args.DefineEquipEvent(9, "Потеряна связь с ведомым устройством №2");
                args.DefineEquipEvent(10, "Потеряна связь с ведомым устройством №3");
                args.DefineEquipEvent(11, "Потеряна связь с ведомым устройством №4");
            }
        }
        #endregion Реализация абстрактных методов класса EquipTypeInfo
    }
}
