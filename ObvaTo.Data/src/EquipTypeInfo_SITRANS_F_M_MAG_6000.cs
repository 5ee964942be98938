/*
 * Describes a Modbus device type that supports parameters only: it maps firmware version text to a
 * version group, accepts every settings check, parses each settings response, defines no events,
 * and validates bus addresses against 1 to 247.
 */
using System.Collections.Generic;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    public class EquipTypeInfo_SITRANS_F_M_MAG_6000
        : EquipTypeInfoModbus
    {
        internal EquipTypeInfo_SITRANS_F_M_MAG_6000(EquipTypeInfoSettings settings)
            : base(settings)
        {

            this.Capability = EquipTypeCapabilityEnum.Params;
        }
        protected override int OnGetVersionGroup(string version)
        {
            // Null, empty or whitespace text yields -1, the same result as any unrecognized
            // version.
            if (StringHelper.IsNullOrWhiteSpace(version))
            {
                return -1;
            }
            // The match is exact and case-sensitive, so "ifc050" falls through to -1.
            if (version == "IFC050")
            {
                return 0;
            }
            return -1;
        }
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            // Settings pass for every check reason.
            return EquipSettingsCheckResultEnum.Ok;
        }
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            foreach (var scanInfo in responses)
            {
                ResponseData.Parse(scanInfo);
            }

        }


        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {

        }
        /// <summary>
        /// Проверка адреса РЗ
        /// </summary>
        public override bool ValidateBusAddress(int busAddress)
        {
            // The range is inclusive, so 1 and 247 pass while 0 and 248 fail.
            return 1 <= busAddress && busAddress <= 247;
        }

        public override bool ValidateBusAddress(string busAddress)
        {
            int busAddress1;
            // Default integer parsing allows surrounding whitespace, so " 12" passes, while empty
            // or non-numeric text returns false.
            if (int.TryParse(busAddress, out busAddress1))
            {
                return ValidateBusAddress(busAddress1);
            }
            else
            {
                return false;
            }
        }
    }
}
