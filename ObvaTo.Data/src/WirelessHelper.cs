/*
 * Builds three fixed lookup tables once, in the static constructor, before any of them is first
 * read. EquipWirelessTypes maps a key made of an int, a DeviceTypeCode and a byte to the equipment
 * type and archive type to use. EquipWirelessVersions gives a version string for each equipment
 * type, and WirelessMBusEquipTypes gives the archive table layout for each equipment type. The
 * private setters are assigned only here, so the tables stay fixed for the life of the process.
 */
using static Project_WMBus.wMBusModule;
using System.Collections.Generic;
using System.Linq;
using System;

namespace ObvaTo.Data
{
	public static class WirelessHelper
	{
		public static ReadOnlyDictionary<Tuple<int, DeviceTypeCode, byte>, Tuple<EquipTypeCodeEnum, ArchiveTypeEnum>> EquipWirelessTypes
		{
			get { return _equipWirelessTypes; }
			private set { _equipWirelessTypes = value; }
		}
		private static ReadOnlyDictionary<Tuple<int, DeviceTypeCode, byte>, Tuple<EquipTypeCodeEnum, ArchiveTypeEnum>> _equipWirelessTypes;
		/// <summary>
		/// Версии прошивки устройств
		/// </summary>
		public static ReadOnlyDictionary<EquipTypeCodeEnum, string> EquipWirelessVersions
		{
			get { return _equipWirelessVersions; }
			private set { _equipWirelessVersions = value; }
		}
		private static ReadOnlyDictionary<EquipTypeCodeEnum, string> _equipWirelessVersions;
		public static ReadOnlyDictionary<EquipTypeCodeEnum, WirelessMBusArchiveTableInfo> WirelessMBusEquipTypes
		{
			get { return _wirelessMBusEquipTypes; }
			private set { _wirelessMBusEquipTypes = value; }
		}
		private static ReadOnlyDictionary<EquipTypeCodeEnum, WirelessMBusArchiveTableInfo> _wirelessMBusEquipTypes;
		/// <summary>
		/// A duplicate key in the initializers, or among the Type values passed to ToDictionary,
		/// throws while the type initializes. Every later use of WirelessHelper then fails with
		/// TypeInitializationException.
		/// </summary>
		static WirelessHelper()
		{
			#region archive wireless
			// Several keys can lead to the same equipment type. GallezaTSRK is reached from three
			// keys and Galleza_MR_URSV_011 from two, and these keys differ in the int, the byte or
			// both.
			EquipWirelessTypes = new ReadOnlyDictionary<Tuple<int, DeviceTypeCode, byte>, Tuple<EquipTypeCodeEnum, ArchiveTypeEnum>>(
				new Dictionary<Tuple<int, DeviceTypeCode, byte>, Tuple<EquipTypeCodeEnum, ArchiveTypeEnum>>()
				{
					#region TSRK
					{ new Tuple<int,DeviceTypeCode,byte>(52890, DeviceTypeCode.TSRK_Water, 0x23), new Tuple<EquipTypeCodeEnum, ArchiveTypeEnum>(EquipTypeCodeEnum.GallezaTSRK, ArchiveTypeEnum.Month) },
					#endregion TSRK

					#region URSV-011
					{ new Tuple<int,DeviceTypeCode,byte>(52890, DeviceTypeCode.GasMeter, 0x23), new Tuple<EquipTypeCodeEnum, ArchiveTypeEnum>(EquipTypeCodeEnum.Galleza_MR_URSV_011, ArchiveTypeEnum.Month) },
					#endregion URSV-011

					#region URSV-311
					{ new Tuple<int,DeviceTypeCode,byte>(23372, DeviceTypeCode.GasMeter, 0x23), new Tuple<EquipTypeCodeEnum, ArchiveTypeEnum>(EquipTypeCodeEnum.Galleza_MR_URSV_311, ArchiveTypeEnum.Month) },
					{ new Tuple<int,DeviceTypeCode,byte>(23372, DeviceTypeCode.TSRK_Water, 0x23), new Tuple<EquipTypeCodeEnum, ArchiveTypeEnum>(EquipTypeCodeEnum.GallezaTSRK, ArchiveTypeEnum.Month) },
					{ new Tuple<int,DeviceTypeCode,byte>(23372, DeviceTypeCode.GasMeter, 0x24), new Tuple<EquipTypeCodeEnum, ArchiveTypeEnum>(EquipTypeCodeEnum.Galleza_MR_URSV_011, ArchiveTypeEnum.Month) },
					{ new Tuple<int,DeviceTypeCode,byte>(23372, DeviceTypeCode.TSRK_Water, 0x25), new Tuple<EquipTypeCodeEnum, ArchiveTypeEnum>(EquipTypeCodeEnum.GallezaTSRK, ArchiveTypeEnum.Month) },

					#endregion URSV-311

					#region US-01
					{ new Tuple<int,DeviceTypeCode,byte>(23372, DeviceTypeCode.GasMeter, 0x26), new Tuple<EquipTypeCodeEnum, ArchiveTypeEnum>(EquipTypeCodeEnum.Galleza_US_01, ArchiveTypeEnum.Month) },
					#endregion US-01
				});
			#endregion archive wireless

			#region equip versions

			// Keyed by equipment type. The four types here are the same four that
			// EquipWirelessTypes can return.
			EquipWirelessVersions = new ReadOnlyDictionary<EquipTypeCodeEnum, string>(new Dictionary<EquipTypeCodeEnum, string>()
				{
					{ EquipTypeCodeEnum.GallezaTSRK, "GALLEZA 68.00.01." },
					{ EquipTypeCodeEnum.Galleza_MR_URSV_011, "GALLEZA 78.00.30." },
					{ EquipTypeCodeEnum.Galleza_MR_URSV_311, "GALLEZA 78.00.20." },
					{ EquipTypeCodeEnum.Galleza_US_01, "GALLEZA 00.00.00.00" }
				});

			#endregion equip versions

			#region WirelessMBusEquipTypes

			// Each table info supplies its own Type, which becomes its key, so adding a layout
			// means adding one instance to this array.
			WirelessMBusEquipTypes = new ReadOnlyDictionary<EquipTypeCodeEnum, WirelessMBusArchiveTableInfo>(
				new WirelessMBusArchiveTableInfo[]
				{
					new WirelessMBusArchiveTableInfo_TSRK(),
					new WirelessMBusArchiveTableInfo_URSV011(),
					new WirelessMBusArchiveTableInfo_URSV311(),
					new WirelessMBusArchiveTableInfo_Tachometric_Flowmeter()
				}.ToDictionary(c => c.Type));
			#endregion WirelessMBusEquipTypes
		}
	}
}
