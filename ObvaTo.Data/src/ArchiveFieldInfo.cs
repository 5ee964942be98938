/*
 * Holds one archive field's name, data type and stored flag, taken from a TableFieldStoreInfo when
 * constructed, plus a per-field skip flag.
 */
using System;

namespace ObvaTo.Data
{
	public class ArchiveFieldInfo
	{
		public string Name { get; set; }
		public TableFieldDataType DataType { get; set; }
		public bool IsStored { get; set; }
		public bool IsNoEquipDataSkip { get; set; }
		
		public ArchiveFieldInfo(string name, TableFieldStoreInfo tableFieldStoreInfo, bool isNoEquipDataSkip)
		{
			Name = name;
			DataType = tableFieldStoreInfo.DataType;
			IsStored = tableFieldStoreInfo.IsStored;
			IsNoEquipDataSkip = isNoEquipDataSkip;
		}

		public override string ToString()
		{
			// Renders as "name, type" for display.
			return String.Format("{0}, {1}", Name, DataType.ToString());
		}
	}
}
