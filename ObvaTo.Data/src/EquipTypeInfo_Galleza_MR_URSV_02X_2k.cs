/*
 * Describes one Modbus-based flow-meter equipment type. Its constructor passes both codes to the
 * base class and sets capability, display name, driver file and purpose.
 */
namespace ObvaTo.Data
{
	public sealed class EquipTypeInfo_Galleza_MR_URSV_02X_2k : EquipTypeInfoGallezaModbus
	{
		internal EquipTypeInfo_Galleza_MR_URSV_02X_2k()
			: base(EquipTypeCodeEnum.Galleza_MR_URSV_02X_2k, ReprealCodeEnum.Galleza_MR_URSV_02X_2k)
		{
			this.Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;
			this.Name = "Взлёт МР УРСВ-02Х-2к";
			this.DriverFileName = "ObvaTo.Drv.Galleza.Modbus";
			this.Purpose = EquipTypePurposeEnum.FlowMeter;
		}
	}
}
