// Stand-in for DevExpress WinForms (not the vendor's code): texts of the grid's and tree's built-in menus.
using System.Collections.Generic;

namespace DevExpress.XtraGrid.Localization
{
	public enum GridStringId
	{
		MenuColumnSortAscending, MenuColumnSortDescending, MenuColumnClearSorting, MenuColumnGroup, MenuColumnUnGroup, MenuColumnGroupByThisColumn,
		MenuColumnRemoveColumn, MenuColumnColumnCustomization, MenuColumnBestFit, MenuColumnBestFitAllColumns, MenuColumnFilterEditor,
		MenuColumnAutoFilterRow, MenuColumnClearFilter
	}

	/// <summary>Russian texts of the built-in menu items.</summary>
	public class GridLocalizer
	{
		static readonly Dictionary<GridStringId, string> texts = new Dictionary<GridStringId, string>
		{
			[GridStringId.MenuColumnSortAscending] = "Сортировать по возрастанию",
			[GridStringId.MenuColumnSortDescending] = "Сортировать по убыванию",
			[GridStringId.MenuColumnClearSorting] = "Отменить сортировку",
			[GridStringId.MenuColumnRemoveColumn] = "Скрыть столбец",
			[GridStringId.MenuColumnColumnCustomization] = "Выбор столбцов",
			[GridStringId.MenuColumnBestFit] = "Подогнать ширину",
			[GridStringId.MenuColumnBestFitAllColumns] = "Подогнать ширину всех столбцов",
		};
		public static GridLocalizer Active { get; set; } = new GridLocalizer();
		/// <summary>
		/// Ids without an entry give the enum member's name in this stub, whereas the DevExpress
		/// default localizer returns its built-in English text for every id.
		/// </summary>
		public virtual string GetLocalizedString(GridStringId id) => texts.TryGetValue(id, out var t) ? t : id.ToString();
	}
}
