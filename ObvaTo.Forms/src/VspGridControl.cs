/*
 * Extends the grid control with type-to-search, a trimmed column menu and a column layout that can
 * be restored. Typing printable characters while a read-only column has focus builds a search
 * string, shown in a centred label, and focuses the first row whose display text contains it.
 * Ctrl+Up/Down repeat that search backward or forward, and a timer clears the string after a
 * pause. OnAfterLoadData runs once after data arrives: it locks fixed, object, name and hidden
 * columns against hiding, then takes a layout snapshot that the column menu's reset item can
 * restore.
 */
using DevExpress.Utils.Menu;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Localization;
using DevExpress.XtraGrid.Menu;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using ObvaTo.Data;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace ObvaTo.Forms
{
	public class VspGridControl : GridControl, IDataLoaded
	{
		/// <summary>
		/// Layout snapshot used by the reset menu item; while it is null, the menu offers no reset.
		/// SaveColumnsConfigurationForRestore sets it.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ConfigurationElementWithColumns ColumnsConfigurationForRestore { get; set; }

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool AllowLoadConfiguration { get; set; } = true;

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool AllowSaveConfiguration { get; set; } = true;

		/// <summary>
		/// Becomes true at the end of OnAfterLoadData, so any later call there returns at once.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IsDataLoaded { get; private set; }

		/// <summary>
		/// Null when MainView is some other kind of view.
		/// </summary>
		private GridView GridView
		{
			get { return MainView as GridView; }
		}

		// Отображать колонку "Иконка"
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public DataColumn ColumnImage { get; set; }

		// Отображать колонку "Объект"
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public DataColumn ColumnObject { get; set; }

		/// <summary>
		/// Data column whose grid column cannot be hidden; it also marks the boundary for locking
		/// narrow columns to its left in OnAfterLoadData.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public DataColumn ColumnName { get; set; }

		/// <summary>
		/// Characters typed since the last pause; the timer resets it to empty.
		/// </summary>
		private string searchText = "";
		/// <summary>
		/// Kept after the timer clears searchText, so Ctrl+Up/Down can still repeat the last
		/// search.
		/// </summary>
		private string searchTextLast = "";

		public VspGridControl()
		{
			InitializeComponent();

			// The search label is created only at run time; at design time searchLabel stays null.
			if (!DesignMode)
			{
				searchLabel = new LabelControl();
				searchLabel.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Single;
				// This position is provisional, because every key press recentres the label.
				searchLabel.Location = new Point(63, 83);
				searchLabel.Name = "searchLabel";
				searchLabel.Size = new Size(30, 15);
				searchLabel.TabIndex = 14;
				searchLabel.Text = "";
				searchLabel.Visible = false;
				Controls.Add(searchLabel); 
			}
		}

		/// <summary>
		/// Works only on the first call; a later data reload keeps the settings and snapshot taken
		/// the first time.
		/// </summary>
		public void OnAfterLoadData()
		{
			if (IsDataLoaded)
			{
				return;
			}
			// Forces the view and its columns to be created, so the loops below can see them.
			ForceInitialize();

			foreach (DevExpress.XtraGrid.Columns.GridColumn column in GridView.Columns)
			{
				// Columns left at the default filter condition get substring matching in the auto
				// filter row; for example, typing "ab" matches "cabin".
				if (column.OptionsFilter.AutoFilterCondition == AutoFilterCondition.Default)
				{
					column.OptionsFilter.AutoFilterCondition = AutoFilterCondition.Contains;
				}

				// Fixed (pinned) columns cannot be hidden, listed in the customization form or
				// moved.
				if (column.Fixed != DevExpress.XtraGrid.Columns.FixedStyle.None)
				{
					column.OptionsColumn.AllowShowHide = false;
					column.OptionsColumn.ShowInCustomizationForm = false;
					column.OptionsColumn.AllowMove = false;
				}
			}

			// The object and name columns, when they are assigned and present in the view, cannot
			// be hidden by the user.
			foreach (DataColumn dataColumn in new[] { ColumnObject, ColumnName })
			{
				if (dataColumn == null)
				{
					continue;
				}

				DevExpress.XtraGrid.Columns.GridColumn gridColumn = GridView.Columns.ColumnByFieldName(dataColumn.ColumnName);
				if (gridColumn != null)
				{
					gridColumn.OptionsColumn.AllowShowHide = false;
					gridColumn.OptionsColumn.ShowInCustomizationForm = false;
				}
			}

			if (ColumnName != null)
			{
				DevExpress.XtraGrid.Columns.GridColumn columnName = GridView.Columns.ColumnByFieldName(ColumnName.ColumnName);
				// Applies only while the name column is shown: each visible column to its left
				// that is 32 pixels wide or narrower is locked in place. For example, with a
				// 24-wide column at VisibleIndex 0 and the name column at 1, the column at 0 is
				// locked; a 120-wide column at 0 would not be.
				if (columnName != null && columnName.VisibleIndex >= 0)
				{
					foreach (DevExpress.XtraGrid.Columns.GridColumn column in GridView.Columns.Where(c => 0 <= c.VisibleIndex && c.VisibleIndex < columnName.VisibleIndex).ToArray())
					{
						if (column.Width <= 32)
						{
							column.OptionsColumn.AllowShowHide = false;
							column.OptionsColumn.ShowInCustomizationForm = false;
							column.OptionsColumn.AllowMove = false;
						}
					}
				}
			}

			// Columns that are hidden at this point are also removed from the customization form,
			// so users cannot bring them back.
			foreach (DevExpress.XtraGrid.Columns.GridColumn column in GridView.Columns.Where(c => !c.Visible).ToArray())
			{
				column.OptionsColumn.AllowShowHide = false;
				column.OptionsColumn.ShowInCustomizationForm = false;
			}

			// Turns on menus, moving and resizing for the whole view; the per-column flags set
			// above still restrict the locked columns.
			GridView.OptionsMenu.EnableColumnMenu = true;
			GridView.OptionsCustomization.AllowColumnMoving = true;
			GridView.OptionsCustomization.AllowColumnResizing = true;

			// Takes a snapshot of the layout as it stands now; RestoreColumnsConfiguration and the
			// menu's reset item return to it.
			SaveColumnsConfigurationForRestore();

			IsDataLoaded = true;
		}

		/// <summary>
		/// Hooks the menu handler on every registered grid view; RaiseOnRemoveView unhooks it, so
		/// removed views stop calling into this control.
		/// </summary>
		protected override void RegisterView(DevExpress.XtraGrid.Views.Base.BaseView gv)
		{
			base.RegisterView(gv);
			GridView gridView = gv as GridView;
			if (gridView != null)
			{
				gridView.PopupMenuShowing += GridView_PopupMenuShowing;
			}
		}

		protected override void RaiseOnRemoveView(DevExpress.XtraGrid.Views.Base.BaseView gv)
		{
			base.RaiseOnRemoveView(gv);
			GridView gridView = gv as GridView;
			if (gridView != null)
			{
				gridView.PopupMenuShowing -= GridView_PopupMenuShowing;
			}
		}

		private void GridView_PopupMenuShowing(object sender, PopupMenuShowingEventArgs e)
		{
			// Отображение вида меню
			// Поскольку пофиг насколько будет хорошо соблюден порядок, пусть будет все стандартно
			// Но если понадобятся тонкие настройки это делать вот здесь
			if (e.MenuType == GridMenuType.Column)
			{
				GridViewColumnMenu menu = (GridViewColumnMenu)e.Menu;
				// Items hidden in every case: sort order, column chooser and the two best-fit
				// items.
				List<GridStringId> stringIds = new List<GridStringId>()
				{
					GridStringId.MenuColumnSortDescending,
					GridStringId.MenuColumnSortAscending,
					GridStringId.MenuColumnColumnCustomization,
					GridStringId.MenuColumnBestFit,
					GridStringId.MenuColumnBestFitAllColumns,
				};
				// When sorting is off for the whole view, or every column forbids it, the
				// sort-clearing and filter items are hidden too.
				if (!e.Menu.View.OptionsCustomization.AllowSort || !e.Menu.View.Columns.Any(c => c.OptionsColumn.AllowSort != DevExpress.Utils.DefaultBoolean.False))
				{
					stringIds.Add(GridStringId.MenuColumnClearSorting);
					stringIds.Add(GridStringId.MenuColumnClearFilter);
					stringIds.Add(GridStringId.MenuColumnAutoFilterRow);
					stringIds.Add(GridStringId.MenuColumnFilterEditor);
				}
				// When quick hiding is off, or no column can be hidden or listed in the
				// customization form, the grouping and remove-column items are hidden as well.
				if (!e.Menu.View.OptionsCustomization.AllowQuickHideColumns || !e.Menu.View.Columns.Any(c => c.OptionsColumn.AllowShowHide || c.OptionsColumn.ShowInCustomizationForm))
				{
					stringIds.Add(GridStringId.MenuColumnGroup);
					stringIds.Add(GridStringId.MenuColumnUnGroup);
					stringIds.Add(GridStringId.MenuColumnGroupByThisColumn);
					stringIds.Add(GridStringId.MenuColumnRemoveColumn);
				}
				foreach (GridStringId itemToHide in stringIds)
				{
					// Items are matched by caption against GridLocalizer.Active, so matching
					// follows the active localization; a missing item is skipped.
					DevExpress.Utils.Menu.DXMenuItem item = menu.Items.FirstOrDefault(c => c.Caption == GridLocalizer.Active.GetLocalizedString(itemToHide));
					if (item != null)
					{
						item.Visible = false;
					}
				}
				// Marks the column chooser item as the start of a group; since that item is hidden
				// above, the loop below carries its separator to the next visible item.
				if ((menu.Items.FirstOrDefault(c => c.Caption == GridLocalizer.Active.GetLocalizedString(GridStringId.MenuColumnColumnCustomization)) is DevExpress.Utils.Menu.DXMenuItem item1))
				{
					item1.BeginGroup = true;
				}

				// Icon size follows the size setting of the menu manager.
				bool isLargeIcons = VspFormCommonHelper.IsLargeIcons(MenuManager);
				for (int i = 0; i < menu.Items.Count; ++i)
				{
					if (menu.Items[i].Visible)
					{
						menu.Items[i].ImageOptions.SvgImageSize = isLargeIcons ? VspFormCommonHelper.IconSizeLarge : VspFormCommonHelper.IconSizeSmall;

						// Carries separators across hidden items: the loop walks back through
						// hidden items, and if one of them starts a group before a visible item is
						// reached, this item takes over the separator. For example, with A
						// visible, B hidden with BeginGroup and C visible, C gets BeginGroup, so
						// the divider between A and C stays.
						if (!menu.Items[i].BeginGroup && i > 0)
						{
							for (int j = i - 1; j >= 0; --j)
							{
								if (menu.Items[j].Visible)
								{
									break;
								}
								if (menu.Items[j].BeginGroup)
								{
									menu.Items[i].BeginGroup = true;
									break;
								}
							}
						}
					}
				}

				// Есть настройки для восстановления
				if (ColumnsConfigurationForRestore != null)
				{
					// Reset item, offered only when a snapshot exists; Item_Click recognises it by
					// its tag.
					DXMenuItem item = new DXMenuItem("Сбросить настройки отображения");
					item.Tag = "ClearView";
					item.Click += Item_Click;
					item.BeginGroup = true;
					menu.Items.Add(item);
				}
				// Shows no menu at all when every item ends up hidden.
				e.Allow = menu.Items.Any(c => c.Visible);
			}
		}

		private void Item_Click(object sender, EventArgs e)
		{
			DXMenuItem menuItem = sender as DXMenuItem;
			if (menuItem != null)
			{
				string tag = menuItem.Tag as string;
				if (tag != null)
				{
					switch (tag)
					{
						// Asks for confirmation before restoring the snapshot; Cancel leaves the
						// grid as it is.
						case "ClearView":
							if (ColumnsConfigurationForRestore != null)
							{
								if (XtraMessageBox.Show(this, "Вы действительно хотите выполнить сброс настроек отображения?", VspFormManager.AppCaptionName, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.OK)
								{
									RestoreColumnsConfiguration();
								}
							}
							break;
					}
				}
			}
		}

		/// <summary>
		/// Replaces any earlier snapshot with the current columns of the grid view.
		/// </summary>
		public void SaveColumnsConfigurationForRestore()
		{
			ColumnsConfigurationForRestore = new VspFormConfigurationGridControl();
			VspFormEngine.SaveControlWithColumns(GridView, ColumnsConfigurationForRestore);
		}

		/// <summary>
		/// Does nothing until a snapshot has been taken.
		/// </summary>
		public void RestoreColumnsConfiguration()
		{
			if (ColumnsConfigurationForRestore != null)
			{
				VspFormEngine.LoadGridControlColumns(GridView, ColumnsConfigurationForRestore);
			}
		}

		/// <summary>
		/// The search navigation sees the key first; the base grid gets only the keys it leaves
		/// unhandled.
		/// </summary>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			gridControl_KeyDown(this, e);
			if (!e.Handled)
			{
				base.OnKeyDown(e);
			}
		}

		private void gridControl_KeyDown(object sender, KeyEventArgs e)
		{
			// Навигация по ячейкам 
			switch (e.KeyCode)
			{
				case Keys.Up:
					if (GridView != null && GridView.FocusedColumn != null)
					{
						if (!GridView.FocusedColumn.OptionsColumn.AllowEdit)
						{
							// Ctrl+Up/Down jump to the previous or next match of the last search,
							// only on a read-only column and only after something has been
							// searched. Otherwise the key falls through to normal grid navigation.
							if (e.Control && !StringHelper.IsNullOrWhiteSpace(searchTextLast))
							{
								e.Handled = true;
								e.SuppressKeyPress = true;
								SearchText(-1);
							}
						}
					}
					break;
				case Keys.Down:
					if (GridView != null && GridView.FocusedColumn != null)
					{
						if (!GridView.FocusedColumn.OptionsColumn.AllowEdit)
						{
							if (e.Control && !StringHelper.IsNullOrWhiteSpace(searchTextLast))
							{
								e.Handled = true;
								e.SuppressKeyPress = true;
								SearchText(1);
							}
						}
					}
					break;
			}
		}

		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			// Same pattern as OnKeyDown: a character consumed by the search never reaches the base
			// grid.
			gridControl_KeyPress(this, e);
			if (!e.Handled)
			{
				base.OnKeyPress(e);
			}
		}

		private void gridControl_KeyPress(object sender, KeyPressEventArgs e)
		{
			// Type-to-search works only when the focused column is read-only; editable columns
			// receive the characters as normal input.
			if (this.IsDisposed || GridView == null || GridView.FocusedColumn == null || GridView.FocusedColumn.OptionsColumn.AllowEdit)
			{
				return;
			}

			// Управляющие символы не обрабатываются
			if (Char.IsControl(e.KeyChar))
			{
				return;
			}

			// Если текст больше 100 символов, то ввод не обрабатывается
			if (searchText.Length >= 100)
			{
				return;
			}

			// The timer restarts on every key, so the string is cleared only after 1200 ms without
			// typing.
			timerSearch.Stop();

			searchText += e.KeyChar.ToString();
			searchTextLast = searchText;

			searchLabel.Text = searchText;
			// Centres the label in the client area, using the label's size after its text is set.
			searchLabel.Location = new Point((ClientSize.Width - searchLabel.Width) / 2, (ClientSize.Height - searchLabel.Height) / 2);
			searchLabel.BringToFront();
			searchLabel.Visible = true;

			// Vector 0 scans from the first visible row, so each new character finds the earliest
			// match again, even one above the focused row.
			SearchText(0);

			timerSearch.Start();
		}

		/// <summary>
		/// A negative vector scans upward from the row above the focus, a positive one downward
		/// from the row below, and 0 from the top. There is no wraparound, so when no further match
		/// exists the focus stays where it is.
		/// </summary>
		private void SearchText(int vector)
		{
			if (GridView.DataRowCount == 0)
			{
				return;
			}

			// Список строк на отображении имеет другую нумерацию
			int i = 0;
			int iEnd = GridView.RowCount;
			int step = 1;
			if (vector < 0)
			{
				step = -1;
				// For example, with focus at visible index 5, a backward scan tries 4, 3 and so on
				// down to 0, and stops at -1.
				i = GridView.GetVisibleIndex(GridView.FocusedRowHandle) - 1;
				iEnd = -1;
			}
			else if (vector > 0)
			{
				step = 1;
				i = GridView.GetVisibleIndex(GridView.FocusedRowHandle) + 1;
				iEnd = GridView.RowCount;
			}

			int rowHandle;
			for (; i != iEnd; i += step)
			{
				rowHandle = GridView.GetVisibleRowHandle(i);

				// Перебор строки в указанном столбце по выведенному тексту
				if (GridView.GetRowCellDisplayText(rowHandle, GridView.FocusedColumn).IndexOf(searchTextLast, StringComparison.CurrentCultureIgnoreCase) >= 0)
				{
					// BeginSelection and EndSelection bracket the clear and the select, so the two
					// are applied as a single selection update.
					GridView.BeginSelection();
					GridView.ClearSelection();
					// For a negative handle (a group row), the selection is only cleared; nothing
					// is selected or focused.
					if (rowHandle >= 0)
					{
						GridView.SelectRow(rowHandle);
						if (GridView.FocusedRowHandle != rowHandle)
						{
							GridView.FocusedRowHandle = rowHandle;
						}
					}
					GridView.EndSelection();
					return;
				}
			}
		}

		private void timerSearch_Tick(object sender, EventArgs e)
		{
			if (this.IsDisposed)
			{
				return;
			}

			// After a pause the label hides and typing starts a new string; searchTextLast is kept
			// for Ctrl+Up/Down.
			timerSearch.Stop();
			searchLabel.Visible = false;
			searchText = "";
		}

		/// <summary>
		/// Returns null for a negative handle, for a missing view, or for a row that is not a
		/// DataRowView.
		/// </summary>
		public DataRowView GetDataRowView(int rowHandle)
		{
			if (rowHandle < 0 || MainView == null)
			{
				return null;
			}
			return MainView.GetRow(rowHandle) as DataRowView;
		}

		#region ENV

		private DevExpress.XtraEditors.LabelControl searchLabel;

		#endregion ENV

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		private System.Windows.Forms.Timer timerSearch;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.timerSearch = new System.Windows.Forms.Timer(this.components);
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			this.SuspendLayout();
			// 
			// timerSearch
			// 
			this.timerSearch.Interval = 1200;
			this.timerSearch.Tick += new System.EventHandler(this.timerSearch_Tick);
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();
			this.ResumeLayout(false);
		}

		#endregion
	}
}
