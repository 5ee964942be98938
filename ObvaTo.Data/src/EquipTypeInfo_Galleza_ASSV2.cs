/*
 * Describes one device type whose version must read 98.00.00 to be accepted. The constructor
 * registers its capability, connection group, the version and serial-number settings, no scheme
 * and a single measurement system. OnProcessEquipSettingResponses copies the device's answers into
 * the settings: the version goes into the settings and the serial number into TempData.
 * OnGetVersionGroup turns a version string into group 0 or -1, and OnCheckEquipSettings uses that
 * result to decide whether to report NoVersion. OnGetSoftwareVersion extracts the dotted number
 * from the stored version text.
 */
using System;
using System.Collections.Generic;

namespace ObvaTo.Data
{
    /// <summary>
    /// Настройки типа прибора "ВЗЛЕТ АСС-В.2 (с коррекцией геометрии)"
    /// </summary>
    public sealed class EquipTypeInfo_Galleza_ASSV2 : EquipTypeInfo
    {
        /// <summary>
        /// Builds the whole type description at creation time; nothing here depends on a connected
        /// device.
        /// </summary>
        internal EquipTypeInfo_Galleza_ASSV2(EquipTypeInfoSettings settings)
            : base(settings, EquipTypeCategoryEnum.SpData3)
        {
            Capability = EquipTypeCapabilityEnum.Params;
            AllowProtocolMerge = true;
            // Protocol merging and working without a bus address are both enabled for this type.
            AllowDontUseBusAddress = true;
            ////
            SetConnectionGroupType(ConnectionGroupTypeEnum.ASSV, ConnectionTypeCaseEnum.All);
            ////
            #region Параметры прибора
            #region Версия
            DefineSettings(new EquipSettingParam(160500, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.List))
                .values.Add("GALLEZA 98.00.00.xx", "98.00.00.00");
            #endregion
            #region Серийный номер
            // This setting's answer is stored in TempData rather than in the settings collection
            // itself; see OnProcessEquipSettingResponses.
            DefineSettings(new EquipSettingParam(160501, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));
            #endregion
            #endregion

            #region Схема
            // With no scheme system, no measurement channels or parameters are defined below.
            SchemeSystemType = SchemeSystemTypeEnum.None;
            #endregion

            #region Измеряемые величины
            #region Пользовательские
            // The only measured entity is system number 1, and nothing is attached to it.
            MeasureSystem system = new MeasureSystem(1, "ИС");
            DefineMeasureSystem(system); 
            #endregion
            #endregion
        }

        #region EquipTypeInfo members
        /// <summary>
        /// Getting version.
        /// </summary>
        /// <param name="version"></param>
        /// <returns></returns>
        protected override int OnGetVersionGroup(string version)
        {
            // A null result means the version could not be split, and it falls through to -1.
            List<int> versionParts = GetVersionParts(version, 2, 4);

            if (versionParts != null && versionParts[0] == 98 && versionParts[1] == 0 && versionParts[2] == 0)
                return 0;

            return -1;
        }
        /// <summary>
        /// Checking the settings of equipment.
        /// <param name="equipSettings">Настройки прибора.</param>
        /// <param name="checkReason">Причина проверки.</param>
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;

            // -1 is the only result treated as an unknown version; the flag is OR-ed onto Ok, so
            // other flags could be combined with it.
            if (OnGetVersionGroup(equipSettings.Version) == -1)
                result |= EquipSettingsCheckResultEnum.NoVersion;

            return result;
        }
        /// <summary>
        /// Обработка ответов запроса на установку параметров прибора.
        /// </summary>
        /// <param name="responses"></param>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<ObvaTo.Data.Transport.RequestDef> responses)
        {
            foreach (var response in responses)
            {
                // Each response is parsed on its own, and only its first value is used below.
                var responseData = ResponseData.Parse(response);

                // Responses with any other ParamId are ignored.
                switch (response.ParamId)
                {
                    //Версия
                    case 160500:
                        esProcessInfo.EquipSettingsInfo["Version"] = responseData.Values[0];
                        break;
                    //Зав. номер
                    case 160501:
                        // The serial number is kept in TempData, not in the persisted setting
                        // values.
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = responseData.Values[0];
                        break;
                }
            }
        }
        public override string OnGetSoftwareVersion(EquipSettingsInfo equipSettingsInfo)
        {
            // Returns the first match of four dot-separated groups where the last two may be "x"
            // placeholders, so "GALLEZA 98.00.00.xx" yields "98.00.00.xx".
            return StringHelper.RegexMatch(equipSettingsInfo.Version, @"\d+\.\d+\.[\dxX]+\.[\dxX]+", 0);
        }
        #endregion
    }
}
