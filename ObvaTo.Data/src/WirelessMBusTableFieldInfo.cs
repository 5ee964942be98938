/*
 * Describes one archive table field: its name, how it is stored, its unit settings and its
 * device-side data type.
 */
namespace ObvaTo.Data
{
	public class WirelessMBusTableFieldInfo
	{
		public string Name { get; internal set; }
		public TableFieldStoreInfo Store { get; internal set; }
		public MeasureParam MeasureParam { get; internal set; }
		// RealDeviceDataType можем вычесть, но только для конфигурации (не архива). Сейчас это не нужно.
		public RealDeviceDataType DataTypeRealDevice { get; internal set; }
		public TableFieldSettings Settings { get; internal set; }

		public WirelessMBusTableFieldInfo(string name, TableFieldDataType dataType, MeasureUnitTypeEnum measureUnitType, RealDeviceDataType dataTypeRealDevice)
		{
			Name = name;
			// A null data type leaves Store null. Otherwise Store is created with true as its
			// second argument, which Clone reads back as IsStored.
			if (dataType != null)
				Store = new TableFieldStoreInfo(dataType, true);
			DataTypeRealDevice = dataTypeRealDevice;
			if (measureUnitType != MeasureUnitTypeEnum.None)
				Settings = new TableFieldSettings(measureUnitType);
			else
				Settings = null;
		}

		public WirelessMBusTableFieldInfo Clone()
		{
			// MemberwiseClone shares Settings, MeasureParam and DataTypeRealDevice with the
			// source; only Store is rebuilt, from its DataType and IsStored.
			WirelessMBusTableFieldInfo fieldCloned = (WirelessMBusTableFieldInfo)MemberwiseClone();
			if (fieldCloned.Store != null)
				fieldCloned.Store = new TableFieldStoreInfo(fieldCloned.Store.DataType, fieldCloned.Store.IsStored);

			return fieldCloned;
		}

		public override string ToString()
		{
			return Name;
		}
	}
}
