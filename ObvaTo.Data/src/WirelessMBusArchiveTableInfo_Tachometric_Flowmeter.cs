namespace ObvaTo.Data
{
	/// <summary>Тахометрический преобразователь расхода</summary>
	public sealed class WirelessMBusArchiveTableInfo_Tachometric_Flowmeter : WirelessMBusArchiveTableInfo
	{
		/// <summary>
		/// ArchiveTypeEnum.None and no Fields. The archive type here differs from the Month that
		/// EquipWirelessTypes maps to Galleza_US_01.
		/// </summary>
		public WirelessMBusArchiveTableInfo_Tachometric_Flowmeter() :
			base(EquipTypeCodeEnum.Galleza_US_01, ArchiveTypeEnum.None)
		{ }
	}
}
