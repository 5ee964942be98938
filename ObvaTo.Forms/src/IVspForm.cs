namespace ObvaTo.Forms
{
	/// <summary>
	/// Предоставляет доступ к методам и свойствам окна
	/// </summary>
	public interface IVspForm
	{
		/// <summary>
		/// Движок окна, который создал это окно
		/// </summary>
		VspFormEngine Engine { get; }

		/// <summary>
		/// Конфигурация окон
		/// </summary>
		VspFormConfigurationOptions ConfigurationOptions { get; }

		/// <summary>
		/// Определяет, является ли параметр запуска таким же
		/// </summary>
		bool IsSuch(VspFormParams otherFormParams);

		/// <summary>
		/// Загружает данные
		/// </summary>
		void LoadData();

		/// <summary>
		/// Shows the form with its launch parameters and returns the form's result.
		/// </summary>
		object ShowWithParams();

		/// <summary>
		/// Закрыть форму
		/// </summary>
		void Close();
	}
}
