using System;
using System.Collections.Generic;

namespace ObvaTo.Data
{
	/// <summary>
	/// Информация о типе оборудования URSV-04X. Shares the driver and the 12.11 version family with
	/// URSV-02X (EquipTypeHelper tells them apart only by the stored type); its register map is not
	/// in the sources, so it declares no parameters or tables of its own.
	/// </summary>
	public class EquipTypeInfo_Galleza_MR_URSV_04X : EquipTypeInfoGallezaModbus
	{
		internal EquipTypeInfo_Galleza_MR_URSV_04X(EquipTypeInfoSettings settings) : base(settings)
		{
			Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;
			DriverFileName = "Ursv020.dll";
			SetConnectionType(ConnectionTypeEnum.ASDV, ConnectionTypeCaseEnum.All);
		}

		protected override int OnGetVersionGroup(string version)
		{
			List<int> parts = GetVersionParts(version, 2, 4);
			if (parts != null && parts[0] == 12 && parts[1] == 11)
				return 0; // Galleza 12.11.xx.xx
			return -1;
		}
	}

	/// <summary>
	/// URSV-04X, 2 beams + 2 beams.
	/// </summary>
	public sealed class EquipTypeInfo_Galleza_MR_URSV_04X_2L_2L : EquipTypeInfo_Galleza_MR_URSV_04X
	{
		internal EquipTypeInfo_Galleza_MR_URSV_04X_2L_2L(EquipTypeInfoSettings settings) : base(settings) { }
	}

	/// <summary>
	/// URSV-04X, 4 channels.
	/// </summary>
	public sealed class EquipTypeInfo_Galleza_MR_URSV_04X_4K : EquipTypeInfo_Galleza_MR_URSV_04X
	{
		internal EquipTypeInfo_Galleza_MR_URSV_04X_4K(EquipTypeInfoSettings settings) : base(settings) { }
	}
}
