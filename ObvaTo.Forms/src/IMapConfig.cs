using System.Windows.Forms;

namespace ObvaTo.Forms
{
	/// <summary>
	/// Editor for one map provider's settings. The settings are held as a single string.
	/// </summary>
	public interface IMapConfig
	{
		/// <summary>
		/// Компонент представляющий Map
		/// </summary>
		Control Control { get; }

		/// <summary>
		/// Загрузить данные
		/// </summary>
		void LoadData(string str);

		/// <summary>
		/// Сохранить данные
		/// </summary>
		string SaveData();

		/// <summary>
		/// Проверить настройки MAP провайдера
		/// </summary>
		bool ValidateData();
	}
}
