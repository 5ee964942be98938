/*
 * Base grid manager for group operations on group connections. It builds a hidden object column
 * and a name column. It gathers connections from a selection, both directly selected ones and
 * those referenced by selected equipment, and adds them to the data set on update or drag-drop.
 * Deletion asks for confirmation first. UpdateDataDict maps every distinct connection to a default
 * data item, and GetConnectionCountMap counts equipment per connection for subclasses.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Forms.GroupOperations.Shared;
using ObvaTo.Services;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms.GroupOperations.Managers {
	public class GroupConnectionGroupOperationFormManager<TData> : GroupOperationFormManagerBase<DbGroupConnection, TData> {
		public override void InitTable() {
			base.InitTable();

			GridControl.ColumnObject = Table.AddColumn("Object", typeof(DbGroupConnection), false, true);
			GridControl.ColumnName = Table.AddColumn("GroupConnection", "Наименование", typeof(string));
		}

		public override void InitGrid() {
			InitTable();
			GridControl.DataSource = Table;
			// Runs after DataSource is set, because the view's columns come from the bound table;
			// the object column stays in the table but is not shown.
			GridView.Columns[GridControl.ColumnObject.ColumnName].Visible = false;
		}

		public override UserRightEnum[] GetRequiredAccessRights() {
			return new[] { UserRightEnum.GroupConnectionEdit };
		}

		protected HashSet<DbGroupConnection> GetConnectionsFromSelectedData(VspSelectedData selectedData) {
			HashSet<DbGroupConnection> result = selectedData.TotalGroupConnections(Form.Session);
			// Equipment without a group connection is skipped. UnionWith merges the rest into the
			// directly selected set without duplicates.
			HashSet<DbGroupConnection> relatedConnections = selectedData.TotalEquips(Form.Session).Where(equip => equip.GroupConnectionId != null).Select(equip => equip.GroupConnectionId).ToHashSet();
			result.UnionWith(relatedConnections);
			return result;
		}

		public override void UpdateDataSet(VspSelectedData selectedData, bool allowAdd) {
			UpdateDataSetItems(GetConnectionsFromSelectedData(selectedData), allowAdd);
		}

		public override void OnDelete() {
			IEnumerable<DbGroupConnection> items = GetSelectedItems();
			// Any() is checked first, so the confirmation is not shown when nothing is selected.
			if (items.Any() && XtraMessageBox.Show(Form.ParentForm, "Удалить выбранные группы?", VspFormManager.AppCaptionName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes) {
				DeleteDataSetItems(items);
			}
		}

		public override void OnDragDrop(VspSelectedData selectedData) {
			UpdateDataSetItems(GetConnectionsFromSelectedData(selectedData), true);
		}

		public override bool IsDragDropAllowed(VspSelectedData selectedData) {
			return selectedData.HasAnyGroupConnection || selectedData.HasAnyEquip;
		}

		protected override void FillDataRow(DataRow row, DbGroupConnection item, TData dataItem) {
			row.SetValue(GridControl.ColumnObject, item);
			row.SetValue(GridControl.ColumnName, item.Name);
		}

		protected override void UpdateDataDict() {
			foreach (DbGroupConnection group in DataSet.Distinct().ToHashSet()) {
				// Maps each connection to default(TData), which is null for reference types;
				// existing entries are overwritten.
				DataDict[group] = default(TData);
			}
		}

		protected Dictionary<int, int> GetConnectionCountMap(IEnumerable<DbGroupConnection> connections) {
			int[] connectionIds = connections.Select(c => c.Id).ToArray();
			// Yields one id per equipment, so GroupBy counts equipment per connection; e.g. ids
			// [5,5,7] give {5:2, 7:1}. Connections with no equipment are absent from the map.
			int[] resultIds = Form.Session.Query<DbEquip>().Where(e => connectionIds.Contains(e.GroupConnectionId.Id)).Select(g => g.GroupConnectionId.Id).ToArray();
			return resultIds.GroupBy(g => g).ToDictionary(g => g.Key, g => g.Count());
		}

		protected override string GetFormCaption() {
			string baseCaption = base.GetFormCaption();
			return $"Группы подключения - {baseCaption}";
		}
	}
}
