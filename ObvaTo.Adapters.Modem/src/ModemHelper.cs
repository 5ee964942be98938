using System.Collections.Generic;
using System.Linq;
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
	/// Таблицы описания приборов, модемов, интерфейсов и скоростей в простейшем виде, из того, что называет форма:
	/// приборы - ModemEquipInfo.Equips; по модему каждого типа, который различает форма (GSM - PIN-код и поиск
	/// скорости, YU3320Fr - свой возврат заводских настроек); для каждой пары интерфейса прибора и типа модема -
	/// интерфейс со всеми скоростями таблицы формы (биты 0-6: 300-19200). Команд идентификации, общих настроек,
	/// интерфейса, скорости и фиксации и предупреждений код не задаёт: их нет, и форма эти шаги пропускает.
	/// </summary>
	public static class ModemHelper
	{
		public static List<ModemEquipInfo> Equips { get; } = new List<ModemEquipInfo>(ModemEquipInfo.Equips);

		public static List<ModemInfo> Modems { get; } = new List<ModemInfo>
		{
			new ModemInfo { Name = "GSM-модем", ModemType = ModemTypeEnum.Gsm },
			new ModemInfo { Name = "YU3320Fr", ModemType = ModemTypeEnum.ModemYU3320Fr },
		};

		public static List<ModemInterface> Interfaces { get; } = Equips.Select(c => c.InterfaceType).Distinct()
			.SelectMany(t => Modems.Select(m => new ModemInterface { InterfaceType = t, ModemType = m.ModemType }))
			.Select((c, i) => { c.Id = i + 1; return c; }).ToList();

		public static List<ModemSpeedInfo> Speeds { get; } = Interfaces.Select(c => new ModemSpeedInfo { InterfaceId = c.Id, SpeedMask = 0x7F }).ToList();
	}
}
