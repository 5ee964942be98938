/*
 * Bundles what one equipment-manager call needs: the library name, four Stuff counts, the table
 * key type, and the equipment type, equipment, task and parameter objects.
 */
using System.Collections.Generic;

namespace ObvaTo.Data.Transport
{
	public class EquipManagerParams
	{
		public string Dll_Name;
		public int StuffBeforeRequest;
		public int StuffAfterRequest;
		public int StuffBeforeResponse;
		public int StuffAfterResponse;
		public TableKeyTypeEnum TableKeyType;

		public EquipTypeInfo EquipTypeInfo;
		public EquipDef Equip;
		public EquipTaskBase EquipTask;
		public ParamDef Param;

		/// <summary>
		/// Created in the constructor and never reassigned, so it is not null.
		/// </summary>
		public Dictionary<string, object> Objects { get; private set; }

		public EquipManagerParams()
		{
			Objects = new Dictionary<string, object>();
		}
	}
}
