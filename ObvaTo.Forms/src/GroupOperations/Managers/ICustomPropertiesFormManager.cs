using System.Collections.Generic;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using DevExpress.Xpo;

namespace ObvaTo.Forms.GroupOperations.Managers
{
	/// <summary>
	/// Определяет методы для работы с формой переопределения пользовательских параметров объектов
	/// </summary>
	/// <typeparam name="TItem">Тип объекта</typeparam>
	/// <typeparam name="TDbItem">Тип переопределяемого пользовательского параметра</typeparam>
	public interface ICustomPropertiesFormManager<TItem, TDbItem> where TItem : IIdProvider
		where TDbItem : IObjectCustomProperty
	{
		/// <summary>
		/// Возвращает выбранные объекты
		/// </summary>
		IEnumerable<TItem> GetSelectedItems();

		/// <summary>
		/// Создает новый экземпляр переопределяемого пользовательского параметра
		/// </summary>
		TDbItem NewDbItem(UnitOfWork session);

		/// <summary>
		/// Присваивает объекту значение переопределения параметра
		/// </summary>
		void Assign(TDbItem dbItem, TItem item);

		/// <summary>
		/// Найдет существующий объект по коллекции сохраненных объектов
		/// </summary>
		TDbItem FindSavedProperty(IEnumerable<TDbItem> items, TItem item, int id);

		/// <summary>
		/// Возвращает массив сохраненных объектов для выбранных объектов
		/// </summary>
		TDbItem[] GetSavedPropertiesForSelectedItems();

		/// <summary>
		/// Обновляет состояние объекта
		/// </summary>
		void UpdateItemStatus(TItem item, System.DateTime dateTime, DbUser user);
	}
}
