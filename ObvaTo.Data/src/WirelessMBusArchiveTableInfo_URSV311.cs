/*
 * Declares the monthly archive layout for Galleza_MR_URSV_311 as five fields, added to Fields in
 * order: a timestamp, an Int64 liter value, two Int32 second values and an Int16 value. Time and
 * НС pass MeasureUnitTypeEnum.None, so the field constructor leaves their Settings null.
 */
namespace ObvaTo.Data
{
	/// <summary>
	/// URSV-311 архив за месяц
	/// </summary>
	public sealed class WirelessMBusArchiveTableInfo_URSV311 : WirelessMBusArchiveTableInfo
	{
		public WirelessMBusArchiveTableInfo_URSV311()
			: base(EquipTypeCodeEnum.Galleza_MR_URSV_311, ArchiveTypeEnum.Month)
		{
			Fields.Add(new WirelessMBusTableFieldInfo("Time", new TableFieldDataType(typeof(System.DateTime)), MeasureUnitTypeEnum.None,
				new RealDeviceDataType(typeof(long), 6, 5)));
			Fields.Add(new WirelessMBusTableFieldInfo("Vплюс", TableFieldDataType.Int64,
				MeasureUnitTypeEnum.Liter, new RealDeviceDataType(typeof(long), 8, 6)));
			Fields.Add(new WirelessMBusTableFieldInfo("Tнар", TableFieldDataType.Int32,
				MeasureUnitTypeEnum.Second, new RealDeviceDataType(typeof(int), 4, 7)));
			// This field has an empty name, so its ToString returns an empty string.
			Fields.Add(new WirelessMBusTableFieldInfo(string.Empty, TableFieldDataType.Int32, MeasureUnitTypeEnum.Second,
				new RealDeviceDataType(typeof(int), 4, 8)));
			Fields.Add(new WirelessMBusTableFieldInfo("НС", TableFieldDataType.Int16,
				MeasureUnitTypeEnum.None, new RealDeviceDataType(typeof(short), 2, 9)));
		}
	}
}
