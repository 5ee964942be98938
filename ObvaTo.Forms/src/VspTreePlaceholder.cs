namespace ObvaTo.Forms
{
	/// <summary>
	/// Корневой узел-заглушка дерева прав пользователя на схемы измерения.
	/// </summary>
	public class VspTreePlaceholder
	{
		/// <summary>Корень групп схем.</summary>
		public static VspTreePlaceholder Nothing { get; } = new VspTreePlaceholder("Группы схем измерения");

		/// <summary>Корень адресов верхнего уровня.</summary>
		public static VspTreePlaceholder AllDb { get; } = new VspTreePlaceholder("Вся база");

		public string Name { get; private set; }

		private VspTreePlaceholder(string name)
		{
			Name = name;
		}

		public override string ToString() => Name;
	}

	/// <summary>
	/// Корневая папка дерева прав пользователя на приборы.
	/// </summary>
	public class ObjectTypeEx
	{
		/// <summary>Папка узлов системы.</summary>
		public static ObjectTypeEx AllNodes { get; } = new ObjectTypeEx("Узлы системы");

		/// <summary>Папка групп приборов.</summary>
		public static ObjectTypeEx GroupNode { get; } = new ObjectTypeEx("Группы приборов");

		public string Name { get; private set; }

		private ObjectTypeEx(string name)
		{
			Name = name;
		}

		public override string ToString() => Name;
	}

	/// <summary>
	/// Строка представления таблицы, которая сама знает свой объект.
	/// </summary>
	public abstract class ViewRecord
	{
		public abstract object GetObject();
	}
}
