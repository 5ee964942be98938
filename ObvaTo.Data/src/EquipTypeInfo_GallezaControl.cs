/*
 * Declares the Galleza valve-control device type: parameters plus specified tasks, its own driver
 * DLL, and SPD connection groups of every case. Settings checks always pass, and setting responses
 * are ignored.
 */
using System.Collections.Generic;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    public sealed class EquipTypeInfo_GallezaControl : EquipTypeInfoGallezaModbus
    {
        /// <summary>
        /// Public id constant for valve control, exposed for other code to use.
        /// </summary>
        public const int ValveControl = 83002;

        internal EquipTypeInfo_GallezaControl(EquipTypeInfoSettings settings)
            : base(settings)
        {
            Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.SpecifiedTasks;

            DriverFileName = "GallezaControl.dll";

            // Ties this device to the SPD connection group, with ConnectionTypeCaseEnum.All.
            SetConnectionGroupType(ConnectionGroupTypeEnum.SPD, ConnectionTypeCaseEnum.All);
        }

        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            return EquipSettingsCheckResultEnum.Ok;
        }

        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
        }
    }
}
