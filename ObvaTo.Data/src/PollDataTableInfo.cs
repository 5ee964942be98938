/*
 * Describes the tables that hold poll data. Each entry has a display name, a key name, the kind of
 * object it belongs to (equipment or measure scheme) and a poll data type. The subclasses set the
 * object type themselves. Current equipment values always get All_Currents. Archive entries get
 * their type by passing an archive type through PollDataCommonHelper.GetPollDataType.
 * GetAllPollDataTables merges the lists from EquipTypeHelper and SchemeHelper into one dictionary
 * keyed by SafeName.
 */
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using System.Collections.Generic;

namespace ObvaTo.Data
{
	public class PollDataTableInfo
	{
		public string Name { get; private set; }

		public string SafeName { get; private set; }

		public SystemMessageObjectTypeEnum ObjectType { get; private set; }

		public PollDataTypeEnum PollDataType { get; private set; }

		public PollDataTableInfo(string name, string safeName, SystemMessageObjectTypeEnum objectType, PollDataTypeEnum pollDataType)
		{
			Name = name;
			SafeName = safeName;
			ObjectType = objectType;
			PollDataType = pollDataType;
		}

		public override string ToString()
		{
			// For a current equipment entry named "Pump" this gives "Pump: Equip, All_Currents".
			return $"{Name}: {ObjectType}, {PollDataType}";
		}

		/// <summary>
		/// Equipment entries are added first, then scheme entries. Dictionary.Add throws
		/// ArgumentException on a repeated key, so one SafeName appearing twice, within either list
		/// or across both, makes the whole call fail.
		/// </summary>
		public static Dictionary<string, PollDataTableInfo> GetAllPollDataTables(Session session)
		{
			Dictionary<string, PollDataTableInfo> result = new Dictionary<string, PollDataTableInfo>();

			EquipTypeHelper.GetAllPollDataTableInfo(session).ForEach((it) => result.Add(it.SafeName, it));
			SchemeHelper.GetAllPollDataTableInfo(session).ForEach((it) => result.Add(it.SafeName, it));

			return result;
		}
	}

	/// <summary>
	/// Справочник типов оборудования - текущие значения для оперативных данных.
	/// </summary>
	public class EquipTypeCurrentTableInfo : PollDataTableInfo
	{
		public EquipTypeCurrentTableInfo(string name, string safeName) : base(name, safeName, SystemMessageObjectTypeEnum.Equip, PollDataTypeEnum.All_Currents)
		{
		}
	}

	/// <summary>
	/// Справочник типов оборудования - архивные значения.
	/// </summary>
	public class EquipTypeArchiveTableInfo : PollDataTableInfo
	{
		public TableInfo TableInfo { get; set; }

		public ArchiveTableTypeEnum ArchiveTableType { get; set; }

		/// <summary>
		/// tableInfo must not be null, because GetArchiveType is called on it in the base
		/// initializer before the body runs.
		/// </summary>
		public EquipTypeArchiveTableInfo(string name, string safeName, TableInfo tableInfo, ArchiveTableTypeEnum archiveTableType)
			: base(name, safeName, SystemMessageObjectTypeEnum.Equip, PollDataCommonHelper.GetPollDataType(tableInfo.GetArchiveType()))
		{
			this.TableInfo = tableInfo;
			this.ArchiveTableType = archiveTableType;
		}
	}

	/// <summary>
	/// Точка учета - архивные значения.
	/// </summary>
	public class SchemeArchiveTableInfo : PollDataTableInfo
	{
		public System.Guid Guid { get; set; }
		public ArchiveTypeEnum ArchiveType { get; set; }
		public SchemeArchiveTableInfo(string name, string safeName, System.Guid guid, ArchiveTypeEnum archiveType)
			: base(name, safeName, SystemMessageObjectTypeEnum.MeasureScheme, PollDataCommonHelper.GetPollDataType(archiveType))
		{
			Guid = guid;
			this.ArchiveType = archiveType;
		}
	}
}
