/*
 * Describes another Galleza Bitbus equipment type served by the MP400.dll driver, with one
 * read-only device version parameter, 23355. Responses for that parameter fill the "Version"
 * setting. The settings check requires only that a version is present and does not test its value.
 */
using System;
using System.Collections.Generic;

using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    public sealed class EquipTypeInfo_Galleza_ER_ERSV_3XX : EquipTypeInfoGallezaBitbus
    {
        internal EquipTypeInfo_Galleza_ER_ERSV_3XX(EquipTypeInfoSettings settings)
          : base(settings)
        {
            Capability = EquipTypeCapabilityEnum.Params;

            DriverFileName = "MP400.dll";

            // The object DefineSettings returns is marked ReadOnly here.
            _ = DefineSettings(
              new EquipSettingParam(23355, EquipSettingParamPurposeEnum.Equip, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.String)
            ).ReadOnly = true;
        }

        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            var result = EquipSettingsCheckResultEnum.Ok;

            // A missing version sets the NoSettings flag; any non-null value passes.
            if (equipSettings["Version"] is null)
                result |= EquipSettingsCheckResultEnum.NoSettings;

            return result;
        }

        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            foreach (var response in responses)
            {
                var responseData = ResponseData.Parse(response);

                // Only parameter 23355 is handled, storing the first parsed value under the same
                // "Version" key the constructor declares.
                switch (response.ParamId)
                {
                    case 23355:
                        esProcessInfo.EquipSettingsInfo["Version"] = responseData.Values[0];
                        break;
                }
            }
        }
    }
}
