/*
 * Declares a device type in the Mirt category that advertises no capabilities and only registers
 * COM-port and modem connection groups, without settings or tables.
 */
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
	public sealed class EquipTypeInfo_Mirtek : EquipTypeInfo
	{
		internal EquipTypeInfo_Mirtek(EquipTypeInfoSettings settings) : base(settings, EquipTypeCategoryEnum.Mirt)
		{
			Capability = EquipTypeCapabilityEnum.None;

			SetConnectionGroupType(ConnectionGroupTypeEnum.ComPort, ConnectionTypeCaseEnum.AsAlone);
			SetConnectionGroupType(ConnectionGroupTypeEnum.Modem, ConnectionTypeCaseEnum.AsAlone);
		}


	}
}
