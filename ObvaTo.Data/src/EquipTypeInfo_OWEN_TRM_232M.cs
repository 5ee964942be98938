/*
 * Describes a device type on EquipTypeInfoGallezaModbus whose constructor registers version and
 * serial-number settings, a parameter Time and a channel group, and declares the SO, GVS and SV
 * scheme systems. Settings responses are stored by ParamId in OnProcessEquipSettingResponses.
 * OnCheckEquipSettings reports NoVersion when OnGetVersionGroup finds the Version blank.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using ObvaTo.Data;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    /// <summary>
    ///     Сведения о типе оборудования: ОВЕН ТРМ232М
    /// </summary>
    public sealed class EquipTypeInfo_OWEN_TRM_232M: EquipTypeInfoGallezaModbus
    {
        /// <summary>
        ///     Создать экземпляр класса EquipTypeInfo_OWEN_TRM_232M
        /// </summary>
        /// <param name="settings">Настройки экземпляра EquipTypeInfoGallezaModbus</param>
        internal EquipTypeInfo_OWEN_TRM_232M(EquipTypeInfoSettings settings) : base(settings)
        {
            // Only the Params capability is declared, with 16 as the default bus address.
            Capability = EquipTypeCapabilityEnum.Params;
            DefaultBusAddress = 16;
            #region Настройки
            // Version is a List with one entry under key "0", and id 216008 is the one
            // OnProcessEquipSettingResponses maps to Version.
            DefineSettings(new EquipSettingParam(
                                    216008, 
                                                EquipSettingParamPurposeEnum.All, null, 
                                                "Version", 
                                                "Версия прибора", 
                                                EquipSettingParamValueTypeEnum.List) )
                .values.Add("0", "ОВЕН ТРМ232М");
            // The serial number uses id 216112, which the response handler writes into TempData.
            DefineSettings(new EquipSettingParam(
                                    216112, 
                                                EquipSettingParamPurposeEnum.All, null, 
                                                "SerialNumber", 
                                                "Заводской номер прибора") );
            #endregion Настройки

            #region СО ВС ГВС
            // Time is tagged CommonParamEnum.DateTime and defined without a system or channel
            // argument.
            DefineMeasureParam(new MeasureParam("Time", 216111, CommonParamEnum.DateTime));

            SchemeSystemType = SchemeSystemTypeEnum.SO | SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.SV;

            var ms = new MeasureSystem(1, "ИС");

            var mcg = new MeasureChannelGroup();
            DefineMeasureChannelGroup(mcg);
            #endregion СО ВС ГВС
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
            // Null, empty or whitespace yields -1, and every other string yields 0.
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
            // Each response is parsed and routed by ParamId. Unmatched ids are skipped, and only
            // Values[0] is stored.
            foreach (var r in responses)
            {
                var response = ResponseData.Parse(r);
                switch (r.ParamId)
                {
                    case 216008: esProcessInfo.EquipSettingsInfo["Version"] = response.Values[0]; break;
                    case 216112: esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = response.Values[0]; break;
                }
            }
        }

        /// <summary>
        /// The result begins at Ok and NoVersion is OR-ed in when the version group is -1. For
        /// example, a Version of "  " gives Ok | NoVersion.
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            var result = EquipSettingsCheckResultEnum.Ok;

            if (OnGetVersionGroup(equipSettings.Version) == -1)
                result |= EquipSettingsCheckResultEnum.NoVersion;
            return result;
        }
        
        #endregion Реализация абстрактных методов класса EquipTypeInfo
    }
}
