/*
 * Serves as the shared base for group operations over equipment. It adds a hidden column that
 * holds the DbEquip object itself and a visible name column, binds the grid, and turns selections
 * or drag-and-drop into the list of equipment. The managers built on it add their own columns and
 * data. InitGrid builds the table before binding, and FillDataRow fills the two base columns for
 * each row.
 */
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using ObvaTo;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Forms.GroupOperations.Shared;
using ObvaTo.Services;

namespace ObvaTo.Forms.GroupOperations.Managers
{
    public class EquipGroupOperationFormManager<TData> : GroupOperationFormManagerBase<DbEquip, TData>
    {
        public override void InitTable()
        {
            base.InitTable();

            // The Object column stores the entity itself, so rows can be mapped back to their
            // equipment.
            GridControl.ColumnObject = Table.AddColumn("Object", typeof(DbEquip), false, true);
            GridControl.ColumnName = Table.AddColumn("Equip", "Оборудование", typeof(String), false);
        }

        public override void InitGrid()
        {
            InitTable();
            GridControl.DataSource = Table;
            // The lookup by column name works only because InitTable has just created the Object
            // column.
            GridView.Columns[GridControl.ColumnObject.ColumnName].Visible = false;
        }

        public override UserRightEnum[] GetRequiredAccessRights()
        {
            // Viewing equipment is the only right required.
            return new[]
            {
                UserRightEnum.EquipsCanView
            };
        }

        public override void UpdateDataSet(VspSelectedData selectedData, Boolean allowAdd)
        {
            // TotalEquips expands the selection into its equipment before the items are added.
            UpdateDataSetItems(selectedData.TotalEquips(Form.Session), allowAdd);
        }

        public override void OnDelete()
        {
            var selected = GetSelectedItems();
            // Nothing is removed unless something is selected and the user confirms with OK.
            if (selected.Any() && XtraMessageBox.Show(Form.ParentForm, "Удалить выбранное оборудование?", VspFormManager.AppCaptionName,
                    MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
            {
                DeleteDataSetItems(selected);
            }
        }

        public override void OnDragDrop(VspSelectedData selectedData)
        {
            // Dropped data is always added, because allowAdd is passed as true.
            UpdateDataSetItems(selectedData.TotalEquips(Form.Session), true);
        }

        public override bool IsDragDropAllowed(VspSelectedData selectedData)
        {
            return selectedData.HasAnyEquip;
        }

        protected override void FillDataRow(DataRow row, DbEquip equip, TData data)
        {
            row.SetValue(GridControl.ColumnObject, equip);
            row.SetValue(GridControl.ColumnName, equip.FullName);
        }

        public void UpdateItemStatus(DbEquip item, DateTime timestamp, DbUser user)
        {
            // Only sets the fields. The caller's session must commit for the change to be saved.
            item.TimeLastEditUtc = timestamp;
            item.UserIdLastEdit = user;
        }
    }
}
