/*
 * Describes a Galleza Bitbus equipment type whose only declared parameter is the device version
 * string, parameter 23255, served by the MP400.dll driver. The constructor declares that
 * parameter. Responses for it are parsed and stored under the "Version" key. The settings check
 * accepts the stored version only when OnGetVersionGroup maps it to group 0.
 */
using System;
using System.Collections.Generic;

using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    public sealed class EquipTypeInfo_Galleza_ER_ERSV_0XX : EquipTypeInfoGallezaBitbus
    {
        internal EquipTypeInfo_Galleza_ER_ERSV_0XX(EquipTypeInfoSettings settings)
          : base(settings)
        {
            Capability = EquipTypeCapabilityEnum.Params;

            DriverFileName = "MP400.dll";

            _ = DefineSettings(
              new EquipSettingParam(23255, EquipSettingParamPurposeEnum.Equip, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.String)
            );
        }

        protected override int OnGetVersionGroup(String version)
        {
            List<int> versionParts = GetVersionParts(version, 2, 3);

            // Group 0 needs a non-null parts list whose first part is 41 and whose second is at
            // least 11: parts 41 and 12 give 0, while 41 and 10, or 40 and 20, give -1.
            if (versionParts is not null && versionParts[0] == 41 && versionParts[1] >= 11)
                return 0;

            return -1;
        }

        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            var result = EquipSettingsCheckResultEnum.Ok;

            // Any version outside group 0, including one not parsed into parts, adds the NoVersion
            // flag to the result.
            if (OnGetVersionGroup(equipSettings.Version) == -1)
                result |= EquipSettingsCheckResultEnum.NoVersion;

            return result;
        }

        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            foreach (var response in responses)
            {
                var responseData = ResponseData.Parse(response);

                // Only parameter 23255 is stored, and only its first parsed value; responses for
                // other parameters are parsed but ignored.
                switch (response.ParamId)
                {
                    case 23255:
                        esProcessInfo.EquipSettingsInfo["Version"] = responseData.Values[0];
                        break;
                }
            }
        }
    }
}
