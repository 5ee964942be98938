/*
 * A DevExpress grid control that shows an ordered list of measure scheme group items held in Items
 * and lets the user add, delete and reorder them. Items is the source of truth: every edit changes
 * the list and then calls SyncData, which rebuilds the DataTable rows so that each row's number
 * follows its position in the list. The constructor adds move up and move down buttons, defines
 * the columns with a unique number column, and sorts the grid by that number. OnSelectionChanged
 * shows only the commands that apply, and OnAction sends them to Add, Delete, MoveUp and MoveDown.
 * Items must be assigned before data loads, because SyncData enumerates it.
 */
using DevExpress.XtraGrid.Views.Grid;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ObvaTo.Data;
using ObvaTo.Services;
using DevExpress.XtraBars;
using ObvaTo.Forms.Properties;
using DevExpress.XtraEditors;

namespace ObvaTo.Forms
{
	public class VspDataControlMeasureSchemeGroupItems : VspDataControlGrid
	{
		System.ComponentModel.IContainer components;

		/// <summary>
		/// The ordered list the grid mirrors; a row's Number is its index here plus one.
		/// </summary>
		internal List<WrapMeasureSchemeGroupItem> Items { get; set; }

		private DataColumn colNumber;
		private DataColumn colNode;

		BarButtonItem BarItemMoveUp { get; set; }
		BarButtonItem BarItemMoveDown { get; set; }

		public VspDataControlMeasureSchemeGroupItems()
		{
			InitializeComponent();

			BarManager.ForceLinkCreate();

			#region Команды меню

			ImagesMenu.AddImage(Resources.MoveUp_16x16);
			// The image index is the last position in ImagesMenu, where the image was just added.
			BarItemMoveUp = new BarButtonItem(BarManager, "Переместить вверх", ImagesMenu.Images.Count - 1);
			// OnAction recognizes this button by the Unknown action type plus the "MoveUp" user
			// object, so the two strings must match.
			BarItemMoveUp.Tag = new VspDataControlAction(VspDataControlActionEnum.Unknown, "MoveUp");
			BarItemMoveUp.ItemClick += BarMenuItemClick;
			MenuBar.ItemLinks.Add(BarItemMoveUp);
			MenuPopup.ItemLinks.Add(BarItemMoveUp);

			ImagesMenu.AddImage(Resources.MoveDown_16x16);
			BarItemMoveDown = new BarButtonItem(BarManager, "Переместить вниз", ImagesMenu.Images.Count - 1);
			BarItemMoveDown.Tag = new VspDataControlAction(VspDataControlActionEnum.Unknown, "MoveDown");
			BarItemMoveDown.ItemClick += BarMenuItemClick;
			MenuBar.ItemLinks.Add(BarItemMoveDown);
			MenuPopup.ItemLinks.Add(BarItemMoveDown);

			RegBarGroupItemLink(BarItemMoveUp, BarItemMoveDown);

			#endregion

			#region Описание данных

			// The Object column holds the wrapper itself, and UpdateRow passes the item to
			// Table.Rows.Find to locate its row.
			ColumnObject = Table.AddColumn("Object", typeof(WrapMeasureSchemeGroupItem), false, true);
			colNumber = Table.AddColumn("Number", "№", typeof(int), false, false);
			// Two rows with the same number make the table throw, which is why SyncData first
			// moves all existing numbers to negative values.
			Table.Constraints.Add(new UniqueConstraint(colNumber));
			ColumnName = Table.AddColumn("Name", "Точка учета", typeof(string), false, false);
			colNode = Table.AddColumn("Node", "Объект учета", typeof(string), false, false);

			InternalGridControl.DataSource = Table;

			#endregion

			#region Описание вьюшки

			GridView.Columns[ColumnObject.ColumnName].Visible = false;

			var col = GridView.Columns[colNumber.ColumnName];
			// Sorting ascending by Number makes the grid show rows in Items order.
			col.SortOrder = DevExpress.Data.ColumnSortOrder.Ascending;
			col.MinWidth = 10;
			col.Width = 40;
			col.Fixed = DevExpress.XtraGrid.Columns.FixedStyle.Left;

			col = GridView.Columns[ColumnName.ColumnName];
			col.MinWidth = 50;
			col.Width = 400;

			col = GridView.Columns[colNode.ColumnName];
			col.MinWidth = 50;
			col.Width = 400;

			#endregion
		}

		protected override void OnLoadData()
		{
			SyncData();
		}

		public void SyncData()
		{
			BeginUpdate();
			// A snapshot of the current rows; any row that no item claims is still in this set at
			// the end and gets removed.
			var rows = Table.Rows.Cast<DataRow>().ToHashSet();
			// Existing rows first get distinct negative numbers so renumbering cannot collide.
			int tempNumber = 0;
			foreach (var row in rows)
			{
				VspDataHelper.SetValue(row, colNumber, --tempNumber);
			}
			// Example: rows numbered 1 and 2 first become -1 and -2; after a swap, FillRow writes
			// 1 and then 2, and at no point do two rows share a number.
			foreach (var item in Items)
			{
				var row = UpdateRow(item);
				rows.Remove(row);
			}
			// The rows left here belong to items no longer in Items, such as deleted ones.
			foreach (var row in rows)
			{
				Table.Rows.Remove(row);
			}
			EndUpdate();
		}

		public DataRow UpdateRow(WrapMeasureSchemeGroupItem item)
		{
			// A found row is updated in place, so it keeps its identity in the grid. A new row is
			// filled before it is added, so the constraint checks its final number.
			DataRow row = Table.Rows.Find(item);
			if (row != null)
			{
				FillRow(row, item);
			}
			else
			{
				row = Table.NewRow();
				FillRow(row, item);
				Table.Rows.Add(row);
			}
			return row;
		}

		private void FillRow(DataRow row, WrapMeasureSchemeGroupItem item)
		{
			VspDataHelper.SetValue(row, ColumnObject, item);
			// IndexOf scans the list, so a full SyncData takes time quadratic in the number of
			// items.
			VspDataHelper.SetValue(row, colNumber, Items.IndexOf(item) + 1);
			VspDataHelper.SetValue(row, ColumnName, item.MeasureSchemeFullName);
			VspDataHelper.SetValue(row, colNode, item.NodeFullName);
		}

		protected override void OnSelectionChanged(VspDataControlSelectionChangedEventArgs e)
		{
			base.OnSelectionChanged(e);

			bool canNew = false;
			bool canOpen = false;
			bool canDelete = false;
			bool canMoveUp = false;
			bool canMoveDown = false;

			// In getting mode or read-only mode every command stays hidden; Open is never shown by
			// this control.
			if (!e.IsGettingMode && !ReadOnly)
			{
				canNew = true;
				canDelete = e.SelectedObjects.Length > 0;
				if (e.SelectedObjects.Length == 1)
				{
					// An item not found in Items gives -1, which disables both moves. Example:
					// with 3 items and index 2, up is enabled and down is not, because 2 < 2 is
					// false.
					int index = Items.IndexOf((WrapMeasureSchemeGroupItem)e.SelectedObjects[0]);
					canMoveUp = index > 0;
					canMoveDown = index != -1 && index < Items.Count - 1;
				}
			}

			e.BarSettings[BarItemNew] = BarSetting.SetVisibility(canNew);
			e.BarSettings[BarItemOpen] = BarSetting.SetVisibility(canOpen);
			e.BarSettings[BarItemDelete] = BarSetting.SetVisibility(canDelete);
			e.BarSettings[BarItemMoveUp] = BarSetting.SetVisibility(canMoveUp);
			e.BarSettings[BarItemMoveDown] = BarSetting.SetVisibility(canMoveDown);
		}

		/// <summary>
		/// Passes every current item to the selection form as data to skip.
		/// </summary>
		VspSelectedData GetSkipData()
		{
			var data = new List<object>();
			data.AddRange(Items);
			return new VspSelectedData(data);
		}

		protected override void OnAction(VspDataControlActionEventArgs e)
		{
			// A read-only control ignores every action, including ones whose buttons are hidden.
			if (ReadOnly)
			{
				return;
			}

			if (e.Action.ActionType == VspDataControlActionEnum.ItemNew)
			{
				// открыть форму с выбором объекта
				Add();
			}
			else if (e.Action.ActionType == VspDataControlActionEnum.ItemDelete)
			{
				Delete();
			}
			else if (e.Action.ActionType == VspDataControlActionEnum.Unknown)
			{
				if (object.Equals(e.Action.UserObject, "MoveUp"))
				{
					MoveUp();
				}
				else if (object.Equals(e.Action.UserObject, "MoveDown"))
				{
					MoveDown();
				}
			}
		}

		/// <summary>
		/// The candidate objects offered for selection: schemes, groups, lists and addresses for
		/// the current Session.
		/// </summary>
		VspSelectedData GetFilterData()
		{
			return new VspSelectedData(
				StatusInfo.Default.GetDbMeasureSchemes(Session).Cast<object>()
				.Concat(StatusInfo.Default.GetDbMeasureSchemeGroups(Session))
				.Concat(StatusInfo.Default.GetDbMeasureSchemeLists(Session))
				.Concat(StatusInfo.Default.GetDbAddresses(Session))
				);
		}

		void Add()
		{
			var prms = new VspFormMeasureSchemes.FormParams();
			prms.SelectedData = new VspSelectedData(null);
			prms.SkipData = GetSkipData();
			prms.FilterData = GetFilterData();
			prms.AllowBalanceGroups = SelectBalanceGroupEnum.None;
			prms.BalanceSubGroupDefault = BalanceSubGroupEnum.None;
			prms.AllowNodeSubGroups = false;
			// Opens a modal multi-select form. The `as` cast yields null when the form returns
			// anything other than a VspSelectedData.
			var result = VspFormManager.OpenForm<VspFormMeasureSchemes>(ParentForm, VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.Default, new object[] { VspDataControlGettingModeEnum.Multi, prms }) as VspSelectedData;
			if (result is not null)
			{
				var measureSchemes = result.TotalMeasureSchemes(Session);
				if (measureSchemes.Count > 0)
				{
					var newItems = new List<WrapMeasureSchemeGroupItem>();
					foreach (var measureScheme in measureSchemes)
					{
						// Schemes whose Id is already in Items are skipped.
						if (!Items.Any(it => it.MeasureSchemeId == measureScheme.Id))
						{
							var item = new WrapMeasureSchemeGroupItem(measureScheme);
							item.MeasureSchemeId = measureScheme.Id;
							newItems.Add(item);
						}
					}
					if (newItems.Count > 0)
					{
						Items.AddRange(newItems);
						SyncData();
						// The new items are selected after the sync so that their rows exist in
						// the table.
						SetSelectedObjects(newItems.ToArray());
					}
				}
			}
		}

		void Delete()
		{
			var items = GetSelectedObjects().Cast<WrapMeasureSchemeGroupItem>().ToArray();
			if (items.Length != 0)
			{
				// Only an OK answer removes the items.
				if (XtraMessageBox.Show(ParentForm, "Удалить выбранные элементы?", VspFormManager.AppCaptionName, System.Windows.Forms.MessageBoxButtons.OKCancel, System.Windows.Forms.MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.OK)
				{
					foreach (var item in items)
					{
						Items.Remove(item);
					}
					SyncData();
				}
			}
		}

		/// <summary>
		/// Example: with A, B, C and C selected (index 2), C is removed and inserted at 1, giving
		/// A, C, B, and SyncData renumbers the rows to match.
		/// </summary>
		void MoveUp()
		{
			var items = GetSelectedObjects().Cast<WrapMeasureSchemeGroupItem>().ToArray();
			if (items.Length == 1)
			{
				var item = items[0];
				var index = Items.IndexOf(item);
				if (index > 0)
				{
					Items.Remove(item);
					Items.Insert(index - 1, item);
				}
				SyncData();
			}
		}

		void MoveDown()
		{
			var items = GetSelectedObjects().Cast<WrapMeasureSchemeGroupItem>().ToArray();
			if (items.Length == 1)
			{
				var item = items[0];
				var index = Items.IndexOf(item);
				// Example: with A, B, C and A selected (index 0), removing A gives B, C, and
				// inserting at 1 gives B, A, C. The last item is left unchanged.
				if (index != -1 && index < Items.Count - 1)
				{
					Items.Remove(item);
					Items.Insert(index + 1, item);
				}
				SyncData();
			}
		}

		/// <summary>
		/// Disposes the components container before the base control.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
				components.Dispose();
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
		}
	}
}
