/*
 * Adapts the generic group-operation manager to measure schemes: the table holds a hidden object
 * column plus the scheme and node names, and the set is filled from the user's selection or by
 * drag and drop. Deletion removes schemes from the grid after a confirmation, and UpdateDataDict
 * gives schemes their DataDict entries so that UpdateData creates rows for them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Xpo;
using DevExpress.XtraEditors;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services;

namespace ObvaTo.Forms.GroupOperations.Managers {
  public class MeasureSchemeGroupOperationFormManager<TData> : GroupOperationFormManagerBase<DbMeasureScheme, TData> {
    protected DataColumn cNode;

    /// <summary>
    /// The object and name columns are stored on the grid control so that shared code such as
    /// GetSelectedItems can find them.
    /// </summary>
    public override void InitTable() {
      base.InitTable();
      GridControl.ColumnObject = Table.AddColumn("Object", typeof(DbMeasureScheme), false, true);
      GridControl.ColumnName = Table.AddColumn("MeasureScheme", "Точка учета", typeof(string), false, false);
      cNode = Table.AddColumn("Node", "Объект учета", typeof(string), false, false);
    }

    /// <summary>
    /// Replaces the base version: the table is built and bound before the object column is hidden,
    /// since the grid column only exists once the table is bound.
    /// </summary>
    public override void InitGrid() {
      InitTable();
      GridControl.DataSource = Table;
      GridView.Columns[GridControl.ColumnObject.ColumnName].Visible = false;
    }

    public override UserRightEnum[] GetRequiredAccessRights() {
      return new[] { UserRightEnum.MeasureSchemeEdit };
    }

    /// <summary>
    /// Expands the selection into its measure schemes using the form's session.
    /// </summary>
    public override void UpdateDataSet(VspSelectedData selectedData, bool allowAdd) {
      UpdateDataSetItems(selectedData.TotalMeasureSchemes(Form.Session), allowAdd);
    }

    /// <summary>
    /// Nothing happens when the selection is empty or the user cancels the confirmation.
    /// </summary>
    public override void OnDelete() {
      var items = GetSelectedItems();
      if (items.Any() && XtraMessageBox.Show(Form.ParentForm, "Удалить выбранные точки учета?", VspFormManager.AppCaptionName,
        MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
        DeleteDataSetItems(items);
    }

    /// <summary>
    /// Dropped schemes are always added, unlike UpdateDataSet, which follows its allowAdd argument.
    /// </summary>
    public override void OnDragDrop(VspSelectedData selectedData) {
      UpdateDataSetItems(selectedData.TotalMeasureSchemes(Form.Session), true);
    }

    public override bool IsDragDropAllowed(VspSelectedData selectedData) {
      return selectedData.HasAnyMeasureScheme;
    }

    protected override void FillDataRow(DataRow row, DbMeasureScheme measureScheme, TData dataItem) {
      row.SetValue(GridControl.ColumnObject, measureScheme);
      row.SetValue(cNode, measureScheme.NodeId.FullName);
      row.SetValue(GridControl.ColumnName, measureScheme.FullName);
    }

    /// <summary>
    /// Schemes already in DataDict are collected for reset; a new scheme is collected only when its
    /// scheme info loads from the file store, so one whose info doesn't load gets no entry and thus
    /// no row.
    /// </summary>
    protected override void UpdateDataDict() {
      var schemes = DataSet.Distinct()
        .ToHashSet();

      var toRemove = new List<DbMeasureScheme>();

      foreach (var scheme in schemes) {
        if (!DataDict.ContainsKey(scheme)) {
          var si = SchemeInfo.Load(FileStore.FromDatabase(scheme.SchemeId));
          if (si != null)
            toRemove.Add(scheme);
        } else {
          toRemove.Add(scheme);
        }
      }

      if (toRemove.Count == 0)
        return;

      // Every collected entry is set to the default value, which still counts as a key for
      // UpdateData.
      foreach (var item in toRemove)
        DataDict[item] = default;
    }

    /// <summary>
    /// Only sets the edit timestamp and user on the object; it doesn't commit them.
    /// </summary>
    public void UpdateItemStatus(DbMeasureScheme item, DateTime timestamp, DbUser user) {
      item.TimeLastEditUtc = timestamp;
      item.UserIdLastEdit = user;
    }
  }
}
