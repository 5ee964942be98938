using System.Collections;

namespace ObvaTo.Forms
{
	/// <summary>
	/// Предоставляет доступ к методам и свойствам редактора элемента out/in в настройках оборудования
	/// </summary>
	internal interface IFormEquipEditor
	{
		/// <summary>
		/// Получает/устанавливает значение элемента списка
		/// </summary>
		object Value { get; set; }

		/// <summary>
		/// Получает список элементов
		/// </summary>
		IList Collection { get; }

		/// <summary>
		/// Получает, были изменены данные в списке
		/// </summary>
		bool IsChanged { get; }

		/// <summary>
		/// Поднимает событие изменения
		/// </summary>
		void RaiseChanged();

		/// <summary>
		/// Загружает данные
		/// </summary>
		void LoadData();

		/// <summary>
		/// Проверяет данные
		/// </summary>
		bool ValidateData();

		/// <summary>
		/// Сохраняет данные
		/// </summary>
		bool Save();

		/// <summary>
		/// Отменяет все изменения
		/// </summary>
		void Cancel();
	}
}
