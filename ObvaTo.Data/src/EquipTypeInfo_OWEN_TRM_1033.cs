/*
 * Describes a device type on EquipTypeInfoGallezaModbus that declares only the SV scheme system.
 * The constructor registers version and serial-number settings, outside and inside temperatures, a
 * status word Аварии with its event group, and a channel group. OnProcessEquipSettingResponses
 * stores each settings response by ParamId, and OnCheckEquipSettings adds NoVersion when
 * OnGetVersionGroup rejects a blank Version. OnGetEquipEvents names the status-word bits only for
 * the group called Аварии.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using ObvaTo.Data;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    /// <summary>
    ///     Сведения о типе оборудования: ОВЕН ТРМ1033
    /// </summary>
    public sealed class EquipTypeInfo_OWEN_TRM_1033: EquipTypeInfoGallezaModbus
    {
        

        /// <summary>
        ///     Создать экземпляр класса EquipTypeInfo_OWEN_TRM_1033
        /// </summary>
        /// <param name="settings">Настройки экземпляра EquipTypeInfoGallezaModbus</param>
        internal EquipTypeInfo_OWEN_TRM_1033(EquipTypeInfoSettings settings) : base(settings)
        {
            // The Params capability is declared, with 16 as the default bus address.
            Capability = EquipTypeCapabilityEnum.Params;
            DefaultBusAddress = 16;
            #region Настройки
            // This is a one-entry List setting under key "0", and the id 216548 is matched in
            // OnProcessEquipSettingResponses to fill Version.
            DefineSettings(new EquipSettingParam(
                                    216548, 
                                                EquipSettingParamPurposeEnum.All, null, 
                                                "Version", 
                                                "Версия прибора", 
                                                EquipSettingParamValueTypeEnum.List) )
                .values.Add("0", "ОВЕН ТРМ1033");
            // The serial number uses id 216581, and its response goes into TempData.
            DefineSettings(new EquipSettingParam(
                                    216581, 
                                                EquipSettingParamPurposeEnum.All, null, 
                                                "SerialNumber", 
                                                "Заводской номер прибора") );
            #endregion Настройки

            #region ВС
            // Only the SV flag is set here, without SO or GVS.
            SchemeSystemType = SchemeSystemTypeEnum.SV;
            // These three parameters are defined without a system or channel argument.
            DefineMeasureParam(new MeasureParam("tнар", 216500, CommonParamEnum.TemperatureOutside ));
            DefineMeasureParam(new MeasureParam("tпом", 216503, CommonParamEnum.TemperatureInside ));
            DefineMeasureParam(new MeasureParam("Аварии", 216548, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord ));
            // The status word is looked up in MeasureParams by name, so this must follow its
            // DefineMeasureParam call and use the same string. That string is also the one
            // OnGetEquipEvents tests.
            DefineEquipEventGroup(MeasureParams["Аварии"], new EquipEventGroup("Аварии", BitNumberStyleEnum.BitNumber));

            var ms = new MeasureSystem(1, "ИС");
            var mcg = new MeasureChannelGroup();
            DefineMeasureChannelGroup(mcg);

            #endregion ВС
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
            // Returns -1 for null, empty or whitespace text and 0 for any other, so every
            // non-blank version falls into group 0.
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
            // Only the first parsed value of each response is kept, and ParamIds other than the
            // two settings are ignored.
            foreach (var r in responses)
            {
                var response = ResponseData.Parse(r);
                switch (r.ParamId)
                {
                    case 216548: esProcessInfo.EquipSettingsInfo["Version"] = response.Values[0]; break;
                    case 216581: esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = response.Values[0]; break;
                }
            }
        }

        /// <summary>
        /// Starting from Ok, a blank Version (group -1) adds NoVersion; otherwise Ok is returned
        /// unchanged.
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            var result = EquipSettingsCheckResultEnum.Ok;

            if (OnGetVersionGroup(equipSettings.Version) == -1)
                result |= EquipSettingsCheckResultEnum.NoVersion;
            return result;
        }
        
        
        /// <summary>
        /// The numbers are bit positions in the Аварии word and go up to 28. Unlisted bits such as
        /// 4, 14 and 20 get no event, and only the exact, case-sensitive name Аварии defines any.
        /// </summary>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            if (args.EquipEventGroup.Name.Equals("Аварии"))
            {
                args.DefineEquipEvent(0, "Сработал дискретный датчик пожара");
                args.DefineEquipEvent(1, "Сигнал от концевого выключателя");
                args.DefineEquipEvent(2, "Авария вытяжного воздушного клапана");
                args.DefineEquipEvent(3, "Сигнал от датчика перепада давления на Авария приточного вентилятора");
                args.DefineEquipEvent(5, "Авария вытяжного вентилятора");
                args.DefineEquipEvent(6, "Сработал термостат или температура приточного воздуха завышена");
                args.DefineEquipEvent(7, "Температура обратной воды ниже аварийного значения");
                args.DefineEquipEvent(8, "Сработал термостат защиты калорифера от замерзания");
                args.DefineEquipEvent(9, "Не удалось прогреть калорифер за допустимое время");
                args.DefineEquipEvent(10, "Случилось три аварии по замерзанию калорифера");
                args.DefineEquipEvent(11, "Сигнал ККБ неисправен");
                args.DefineEquipEvent(12, "Сработал автомат защиты насоса");
                args.DefineEquipEvent(13, "Сработал датчик перепада на фильтре");
                args.DefineEquipEvent(15, "Нет рабочих приточных вентиляторов");
                args.DefineEquipEvent(16, "Температура приточного воздуха вышла за диапазон");
                args.DefineEquipEvent(17, "Температура наружного воздуха вышла за диапазон");
                args.DefineEquipEvent(18, "Температура обратного теплоносителя вышла за диапазон");
                args.DefineEquipEvent(19, "Температура воздуха в помещении вышла за диапазон");
                args.DefineEquipEvent(21, "Воздушный клапан переключения воздушного потока неисправен");
                args.DefineEquipEvent(22, "Воздушный клапан вентилятора № 1 неисправен");
                args.DefineEquipEvent(23, "Воздушный клапан вентилятора № 2 неисправен");
                args.DefineEquipEvent(24, "Сработал автомат защиты увлажнителя");
                args.DefineEquipEvent(25, "Сработал автомат защиты рекуператора");
                args.DefineEquipEvent(26, "Обмерзание рекуператора");
                args.DefineEquipEvent(27, "Сработал термостат защиты ТЭН преднагрева от перегрева");
                args.DefineEquipEvent(28, "Не замкнулся контактор предварительного нагрева");
            }
        }
        
        #endregion Реализация абстрактных методов класса EquipTypeInfo
    }
}
