/*
 * Describes a Modbus device type by registering, at construction, its protocol variants, its
 * settings and its measured parameters, and then fills and checks an EquipSettingsInfo from device
 * responses. OnProcessEquipSettingResponses copies the answers for three parameter ids into the
 * settings. OnGetVersionGroup treats any non-blank version as group 0, and OnCheckEquipSettings
 * combines that group with the UnitCode settings to report what is missing.
 */
#region using

using System;
using System.Collections.Generic;
using ObvaTo.Data;
using ObvaTo.Data.Transport;

#endregion


namespace ObvaTo.Data
{
    /// <summary>
    /// Логика работы с прибором ЭК-270
    /// </summary>
    public sealed class EquipTypeInfo_EK270 : EquipTypeInfoModbus
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        internal EquipTypeInfo_EK270(EquipTypeInfoSettings settings)
            : base(settings)
        {
            this.Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;

            // Three protocol variants are registered under protocol numbers 0, 1 and 2.
            this.DefineProtocol(0, "Modbus 8N1");
            this.DefineProtocol(1, "Modbus 7E1");
            this.DefineProtocol(2, "Modbus 7O1");

            // Version is read-only here; its value comes from the response with id 141000 in
            // OnProcessEquipSettingResponses.
            this.DefineSettings(new EquipSettingParam(141000, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора",
                EquipSettingParamValueTypeEnum.String)).ReadOnly = true;
            this.DefineSettings(new EquipSettingParam(141026, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));

            // UnitCode1 has parameter id 0 and no case in OnProcessEquipSettingResponses, so
            // response processing never sets it; the list offers "0" and "1" and starts at "1".
            EquipSettingParam unitCode1_setting = this.DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.All, null, "UnitCode1",
                "Порядок следования слов", EquipSettingParamValueTypeEnum.List));
            unitCode1_setting.values.Add("0", "Старший");
            unitCode1_setting.values.Add("1", "Младший");
            unitCode1_setting.DefaultValue = "1";

            // UnitCode2 shares id 141028 with the ContractTime measured parameter, and its value
            // is filled from that id's response.
            this.DefineSettings(new EquipSettingParam(141028, EquipSettingParamPurposeEnum.All, null, "UnitCode2", "Контрактный час"));

            #region Измеряемые данные

            this.DefineMeasureParam(new MeasureParam("Time", 141025, CommonParamEnum.DateTime));
            this.DefineMeasureParam(new MeasureParam("ContractTime", 141028, CommonParamEnum.ContractTime));

            #endregion
        }

        /// <summary>
        /// Проверка целостности
        /// </summary>
        /// <param name="equipSettings"></param>
        /// <returns></returns>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            bool prob = true;

            // Result flags are OR-ed into Ok, so one check can return NoVersion and NoSettings
            // together.
            EquipSettingsCheckResultEnum ret = EquipSettingsCheckResultEnum.Ok;
            if (OnGetVersionGroup(equipSettings.Version) == -1)
            {
                ret |= EquipSettingsCheckResultEnum.NoVersion;
            }

            // Both UnitCode1 and UnitCode2 must be present; a missing one marks NoSettings.
            for (int i = 1; i <= 2; i++)
            {
                if (equipSettings["UnitCode" + i.ToString()] == null)
                {
                    prob = false;
                }
            }
            // The value at index 2 must lie in 0 to 23 inclusive; for example, 24 or -1 sets prob
            // to false.
            if (equipSettings[2] < 0 || equipSettings[2] > 23)
            {
                prob = false;
            }
            if (prob == false)
            {
                ret |= EquipSettingsCheckResultEnum.NoSettings;
            }
            return ret;
        }

        /// <summary>
        /// Получить группу версии
        /// </summary>
        /// <param name="version"></param>
        /// <returns></returns>
        protected override int OnGetVersionGroup(string version)
        {
            // A null, empty or whitespace-only version gives -1, which OnCheckEquipSettings turns
            // into NoVersion; any other text gives group 0.
            if (StringHelper.IsNullOrWhiteSpace(version))
            {
                return -1;
            }
            return 0;
        }

        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            foreach (RequestDef request in responses)
            {
                // Only the first parsed value of each response is used; responses with other ids
                // are parsed but ignored.
                ResponseData responseData = ResponseData.Parse(request);
                switch (request.ParamId)
                {
                    case 141000:
                        esProcessInfo.EquipSettingsInfo["Version"] = responseData.Values[0];
                        break;
                    case 141026: //SerialNumber
                        // The serial number goes into TempData rather than into a named setting.
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = responseData.Values[0];
                        break;
                    case 141028:
                        esProcessInfo.EquipSettingsInfo["UnitCode2"] = responseData.Values[0];
                        break;
                }
            }
        }
    }
}
