using System.Drawing;
using ObvaTo.Data;
using ObvaTo.Forms.GroupOperations.Shared;
using ObvaTo.Services;
using DevExpress.Xpo.Metadata;
using DevExpress.XtraGrid.Views.BandedGrid;

namespace ObvaTo.Forms.GroupOperations.Managers
{
	/// <summary>
	/// Определяет методы для работы с формой группового редактирования
	/// </summary>
	public interface IGroupOperationFormManager
	{
		/// <summary>
		/// Возвращает или устанавливает, произошла ли инициализация менеджера
		/// </summary>
		bool InitDone { get; }
		
		/// <summary>
		/// Инициализирует менеджера формы групповых операций
		/// </summary>
		/// <param name="form">Форма</param>
		/// <param name="gridControl">Элемент вида (вкладки) таблицы</param>
		/// <param name="gridView">Таблица, предназначенная для отображения наборов данных</param>
		/// <param name="groupOperation">Операция группового редактирования</param>
		void Init(VspDataForm form, VspGridControl gridControl, BandedGridView gridView, GroupOperationEnum groupOperation);

		/// <summary>
		/// Инициализирует таблицу
		/// </summary>
		void InitTable();
		
		/// <summary>
		/// Инициализирует вкладку таблицы
		/// </summary>
		void InitGrid();
		
		/// <summary>
		/// Возвращает требования к объектам групповых операций
		/// </summary>
		UserRightEnum[] GetRequiredAccessRights();

		/// <summary>
		/// Обновляет набор данных согласно выделенному набору данных
		/// </summary>
		/// <param name="selectedData">Набор данных</param>
		/// <param name="allowAdd">Разрешает добавлять объекты</param>
		void UpdateDataSet(VspSelectedData selectedData, bool allowAdd);

		/// <summary>
		/// Возвращает информацию о классе объекта
		/// </summary>
		/// <returns>Информация о классе объекта</returns>
		XPClassInfo GetEntityClassInfo();

		/// <summary>
		/// Обработчик кнопки удаления
		/// </summary>
		void OnDelete();

		/// <summary>
		/// Обработчик кнопки формы группового редактирования
		/// </summary>
		GroupOperationManagerFormResult OnOpen();

		/// <summary>
		/// Обработчик кнопки обновления вкладки таблицы
		/// </summary>
		void OnRefresh();
		
		/// <summary>
		/// Обработчик получения данных об объекте
		/// </summary> 
		void DataEventToCollection(object sender, DataEventToCollectionEventArgs args);
		
		/// <summary>
		/// Обработчик операции перемещения
		/// </summary>
		/// <param name="selectedData">Набор данных</param>
		void OnDragDrop(VspSelectedData selectedData);

		/// <summary>
		/// Определяет, возможна ли операция перемещения
		/// </summary>
		bool IsDragDropAllowed(VspSelectedData selectedData);

		/// <summary>
		/// Инициализирует события перед обновлением таблицы
		/// </summary>
		void OnBeginTableUpdate();

		/// <summary>
		/// Инициализирует события после обновления таблицы
		/// </summary>
		void OnEndTableUpdate();

		/// <summary>
		/// Обновляет объекты по результату формы группового редактирования 
		/// </summary>
		/// <param name="result">Результат формы групповых операций</param>
		GroupOperationManagerProcessingResult OnProcessResult(GroupOperationManagerFormResult result, VspThread worker);
		
		/// <summary>
		/// Возвращает иконку для формы групповых операций
		/// </summary>
		Image GetFormIcon();
		
		/// <summary>
		/// Определяет, разрешена ли кнопка Сброс
		/// </summary>
		bool IsResetEnabled();

		/// <summary>
		/// Обработчик кнопки Сброс
		/// </summary>
		GroupOperationManagerFormResult OnReset();
		
		/// <summary>
		/// Получает количество строк в представлении таблицы групповых операций
		/// </summary>
		int GetRowCount();
	}
}
