/*
 * Describes another Modbus-based flow-meter equipment type. Its constructor hands both codes to
 * the base class and sets params-and-archives capability, display name, driver file and purpose.
 */
namespace ObvaTo.Data
{
	public sealed class EquipTypeInfo_Galleza_MR_URSV_04X_2k_2L : EquipTypeInfoGallezaModbus
	{
		internal EquipTypeInfo_Galleza_MR_URSV_04X_2k_2L()
			: base(EquipTypeCodeEnum.Galleza_MR_URSV_04X_2k_2L, ReprealCodeEnum.Galleza_MR_URSV_04X_2k_2L)
		{
			this.Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;
			this.Name = "Взлёт МР УРСВ-04Х-2к-2L";
			this.DriverFileName = "ObvaTo.Drv.Galleza.Modbus";
			this.Purpose = EquipTypePurposeEnum.FlowMeter;
		}
	}
}
