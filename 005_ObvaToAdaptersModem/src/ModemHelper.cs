using System.Collections.Generic;
using ObvaTo.Data;

namespace ObvaTo.Adapters.Modem
{
	public enum ModemTypeEnum
	{
		Unknown = 0,
		Gsm,
		ModemYU3320Fr,
	}

	public class ModemInfo
	{
		public string Name { get; set; }
		public ModemTypeEnum ModemType { get; set; }
		public string IdentRequest { get; set; }
		public string IdentResponse { get; set; }
		public string String1 { get; set; }
		public string String2 { get; set; }
		public string String3 { get; set; }
	}

	/// <summary>
	/// Интерфейс прибора для типа модема: команды настройки и предупреждение.
	/// </summary>
	public class ModemInterface
	{
		/// <summary>
		/// Тип интерфейса прибора, не подключаемого через модем.
		/// </summary>
		public const int Null = 0;

		public int Id { get; set; }
		public int InterfaceType { get; set; }
		public ModemTypeEnum ModemType { get; set; }
		public string Warning { get; set; }
		public string String1 { get; set; }
		public string String2 { get; set; }
		public string String3 { get; set; }
	}

	public class ModemSpeedInfo
	{
		public int InterfaceId { get; set; }
		public int SpeedMask { get; set; }
		public string String1 { get; set; }
		public string String2 { get; set; }
	}

	/// <summary>
	/// Таблицы описания приборов, модемов, интерфейсов и скоростей. Их содержимое нигде не задано,
	/// поэтому списки пусты.
	/// </summary>
	public static class ModemHelper
	{
		public static List<ModemEquipInfo> Equips { get; } = new List<ModemEquipInfo>();
		public static List<ModemInfo> Modems { get; } = new List<ModemInfo>();
		public static List<ModemInterface> Interfaces { get; } = new List<ModemInterface>();
		public static List<ModemSpeedInfo> Speeds { get; } = new List<ModemSpeedInfo>();
	}
}
