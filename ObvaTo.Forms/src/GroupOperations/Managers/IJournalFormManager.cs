using System;
using System.Linq;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using DevExpress.Xpo;

namespace ObvaTo.Forms.GroupOperations.Managers
{
	/// <summary>
	/// Определяет методы работы с журналом для формы групповых операций
	/// </summary>
	/// <typeparam name="DbItemT">Запись БД журнала</typeparam>
	/// <typeparam name="OptionsT">Настройки групповых операций, реализующих интерфейс IJournalRecordGroupUpdateOptions</typeparam>
	/// <typeparam name="DataItemT">Объект, представляющий составной элементов (в диппазоне указанного интервала)</typeparam>
	public interface IJournalFormManager<DbItemT, OptionsT, DataItemT>
	{
		/// <summary>
		/// Обработчик, вызываемый при добавлении записи
		/// </summary>
		/// <param name="tempSession">Сессия записи</param>
		/// <param name="user">Пользователь, записывающий данные</param>
		/// <param name="currentTime">Текущее время</param>
		/// <param name="scheme">Мнемосхема, указанная в настройках</param>
		/// <param name="options">Параметры, указанные в настройках</param>
		/// <returns>Возвращаемое состояние окончания обработки</returns>
		JournalRecordGroupOperationUpdateResult CreateNewRecord(UnitOfWork tempSession, DbUser user, DateTime currentTime,
			DbMeasureScheme scheme, OptionsT options);

		/// <summary>
		/// Обработчик, вызываемый при обновлении записи
		/// </summary>
		/// <param name="user">Пользователь, записывающий данные</param>
		/// <param name="currentTime">Текущее время</param>
		/// <param name="options">Параметры, указанные в настройках</param>
		/// <param name="item">Запись в БД для обновления</param>
		void UpdateRecord(DbUser user, DateTime currentTime, OptionsT options, DbItemT item);

		/// <summary>
		/// Возвращает объект, предтсавляющий состав общего элемента журнала
		/// </summary>
		/// <param name="records">Список записей из журнала для обработки</param>
		DataItemT GetDataItem(IOrderedEnumerable<DbItemT> records);
	}
}
