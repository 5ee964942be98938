using ObvaTo.Data;

namespace ObvaTo.External
{
	/// <summary>
	/// Базовый класс для всех внешних соединений.
	/// </summary>
	/// <typeparam name="T">Обобщенный тип для хранения настроек подключения.</typeparam>
	public abstract class ExternalConnection<T> : ExternalConnectionBase where T : ExternalConnectionSettings
	{
		#region Public Properties

		/// <summary>
		/// Настройки подключения.
		/// </summary>
		public new T ConnectionSettings
		{
			get
			{
				// The cast cannot fail for settings passed through the constructor, since it only
				// accepts T; the setter also stores T.
				return (T)base.ConnectionSettings;
			}
			set
			{
				base.ConnectionSettings = value;
			}
		}

		#endregion


		/// <summary>
		/// Конструктор объектов данного класса. При вызове будет создан объект класса связанный с указанным файлом или сетевыми параметрами.
		/// </summary>
		/// <param name="connectionSettings">Настройки соединения</param>
		internal ExternalConnection(T connectionSettings)
			: base(connectionSettings)
		{

		}
	}
}
