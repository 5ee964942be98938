namespace ObvaTo.Forms
{
	/// <summary>
	/// Флаг загрузки данных с открытого окна
	/// </summary>
	public interface IDataLoaded
	{
		/// <summary>
		/// Получить, являются ли данные для формы загруженными
		/// </summary>
		bool IsDataLoaded { get; }

		/// <summary>
		/// Получить, разрешена ли загрузка конфигурации
		/// </summary>
		bool AllowLoadConfiguration { get; }

		/// <summary>
		/// Получить, разрешено ли сохранение конфигурации
		/// </summary>
		bool AllowSaveConfiguration { get; }
	}
}
