/*
 * Describes a device model whose constructor sets only its capabilities, driver file and
 * connection type, with no settings, parameters, events or tables declared here.
 */
namespace ObvaTo.Data
{
	/// <summary>
	/// Информация о типе оборудования URSV-010M-143
	/// </summary>
	public sealed class EquipTypeInfo_Galleza_RS_URSV_010M_143 : EquipTypeInfoGallezaModbus
	{
		internal EquipTypeInfo_Galleza_RS_URSV_010M_143(EquipTypeInfoSettings settings) : base(settings)
		{
			Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;
			DriverFileName = "Ursv010m143.dll";

			SetConnectionType(ConnectionTypeEnum.ASDV, ConnectionTypeCaseEnum.All);
		}
	}
}
