/*
 * Base grid manager for group operations on nodes. It builds a table with a hidden object column
 * and a visible name column. It collects nodes from a selection or a drop, including the nodes
 * that measure schemes point to, and deletes chosen rows after the user confirms. Subclasses add
 * columns and fill DataDict with per-node data.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services;

namespace ObvaTo.Forms.GroupOperations.Managers
{
	public class NodeGroupOperationFormManager<TData> : GroupOperationFormManagerBase<DbNode, TData>
	{
		public override void InitTable()
		{
			base.InitTable();
			GridControl.ColumnObject = VspDataHelper.AddColumn(Table, "Object", typeof(DbNode), false, true);
			GridControl.ColumnName = VspDataHelper.AddColumn(Table, "Node", "Объект учета", typeof(string), false, false);
		}

		public override void InitGrid()
		{
			InitTable();
			GridControl.DataSource = Table;
			// The object column stays in the table so each row can be mapped back to its node, but
			// it is not shown.
			GridView.Columns[GridControl.ColumnObject.ColumnName].Visible = false;
		}

		public override UserRightEnum[] GetRequiredAccessRights()
		{
			return new[] {UserRightEnum.AddEditNode};
		}

		protected HashSet<DbNode> GetNodesFromSelectedData(VspSelectedData selectedData)
		{
			var result = selectedData.TotalNodes(Form.Session);
			// Measure schemes without a node are ignored. The union into a HashSet keeps a node
			// reached by both paths only once.
			var ms = selectedData.TotalMeasureSchemes(Form.Session).Where(scheme => scheme.NodeId != null).Select(scheme => scheme.NodeId).ToHashSet();
			result.UnionWith(ms);
			return result;
		}

		public override void UpdateDataSet(VspSelectedData selectedData, bool allowAdd)
		{
			UpdateDataSetItems(GetNodesFromSelectedData(selectedData), allowAdd);
		}

		public override void OnDelete()
		{
			var selectedNodes = GetSelectedItems();
			// With nothing selected, no prompt is shown.
			if (selectedNodes.Any())
			{
				if (XtraMessageBox.Show(Form.ParentForm, "Удалить выбранные объекты учета?",
					VspFormManager.AppCaptionName, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) ==
				    DialogResult.OK)
				{
					DeleteDataSetItems(selectedNodes);
				}
			}
		}

		public override void OnDragDrop(VspSelectedData selectedData)
		{
			UpdateDataSetItems(GetNodesFromSelectedData(selectedData), true);
		}

		public override bool IsDragDropAllowed(VspSelectedData selectedData)
		{
			// A drop is accepted when it carries at least one node or measure scheme.
			return selectedData.HasAnyNode || selectedData.HasAnyMeasureScheme;
		}

		protected override void FillDataRow(DataRow row, DbNode Node, TData dataItem)
		{
			VspDataHelper.SetValue(row, GridControl.ColumnObject, Node);
			VspDataHelper.SetValue(row, GridControl.ColumnName, Node.FullName);
		}

		protected override void UpdateDataDict()
		{
			var nodes = DataSet.Distinct().ToHashSet();
			foreach (var node in nodes)
			{
				// Each node gets a key holding default data. Subclasses that need real values
				// override this.
				DataDict[node] = default;
			}
		}
	}
}
