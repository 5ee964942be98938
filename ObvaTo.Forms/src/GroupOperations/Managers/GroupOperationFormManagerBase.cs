/*
 * Holds the shared workflow for a group-operation form: a set of entities (DataSet), per-entity
 * data (DataDict) and a DataTable bound to a banded grid. Init stores the form and grid, sets the
 * caption and builds the table through InitGrid/InitTable, which subclasses override to add
 * columns. Items enter through UpdateDataSetItems, which rebuilds DataDict through the
 * UpdateDataDict hook and then writes rows through FillDataRow. DataEventToCollection keeps the
 * grid in step with data changes by removing deleted items and refreshing updated ones already in
 * the set.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;
using DevExpress.XtraGrid.Views.BandedGrid;
using ObvaTo.Data;
using ObvaTo.Forms.GroupOperations.Shared;
using ObvaTo.Services;

namespace ObvaTo.Forms.GroupOperations.Managers {
  public class GroupOperationFormManagerBase<TItem, TData> : IGroupOperationFormManager {
    protected GroupOperationEnum GroupOperation;

    protected VspGridControl GridControl { get; set; }
    protected BandedGridView GridView { get; set; }
    protected VspDataForm Form { get; set; }

    protected DataTable Table { get; set; }
    protected HashSet<TItem> DataSet = new HashSet<TItem>();
    protected Dictionary<TItem, TData> DataDict = new Dictionary<TItem, TData>();
    public bool InitDone { get; set; }

    public virtual void Init(VspDataForm form, VspGridControl gridControl, BandedGridView gridView, GroupOperationEnum groupOperation) {
      this.GroupOperation = groupOperation;
      this.Form = form;
      this.GridControl = gridControl;
      this.GridView = gridView;
      this.Form.Text = GetFormCaption();
      InitGrid();
      InitDone = true;
    }

    /// <summary>
    /// Returns -1 before Init has finished or while no table exists, so callers can tell "not
    /// ready" apart from an empty grid.
    /// </summary>
    public int GetRowCount() {
      if (!InitDone || Table == null)
        return -1;
      return Table.Rows.Count;
    }

    protected virtual string GetFormCaption() {
      return VspCommonHelper.GetDescription(GroupOperation);
    }

    public virtual Image GetFormIcon() {
      return null;
    }

    public virtual void InitTable() {
      Table = new DataTable();
    }

    public virtual void InitGrid() {
      InitTable();
    }

    public virtual UserRightEnum[] GetRequiredAccessRights() {
      return Array.Empty<UserRightEnum>();
    }

    public virtual void UpdateDataSet(VspSelectedData selectedData, bool allowAdd) { }
    public virtual XPClassInfo GetEntityClassInfo() {
      return VspDataHelper.XpoClasses[typeof(TItem)];
    }
    public virtual GroupOperationManagerFormResult OnOpen() {
      return GroupOperationManagerFormResult.NoResult();
    }
    public virtual void OnDelete() { }
    public virtual void OnRefresh() {
      UpdateDataSetItems(DataSet, false);
    }

    public virtual GroupOperationManagerFormResult OnReset() {
      return GroupOperationManagerFormResult.NoResult();
    }

    /// <summary>
    /// Only reacts to events for this manager's entity class; updated objects are re-read from the
    /// form's session by key and refreshed without being added, so objects outside the set stay out
    /// of the grid.
    /// </summary>
    public virtual void DataEventToCollection(object sender, DataEventToCollectionEventArgs args) {
      if (args.ClassInfo == GetEntityClassInfo()) {
        Form.BeginUpdate();

        var oremove = args.ObjectsToRemove
          .Where(it => it.Value != null && it.Value.Object != null)
          .Select(it => it.Value.Object)
          .OfType<TItem>()
          .ToArray();
        if (oremove.Length > 0)
          DeleteDataSetItems(oremove);

        var oadd = Form.Session.GetObjectsByKeys<TItem>(args.ObjectsToUpdate.Select(it => it.Key).ToArray())
          .ToArray();
        if (oadd.Length > 0)
          UpdateDataSetItems(oadd, false);

        Form.EndUpdate();
      }
    }

    public virtual void OnDragDrop(VspSelectedData selectedData) { }
    public virtual bool IsDragDropAllowed(VspSelectedData selectedData) {
      return false;
    }

    public void OnBeginTableUpdate() {
      Table.BeginLoadData();
    }

    /// <summary>
    /// AcceptChanges runs before EndLoadData so every loaded row ends up marked Unchanged.
    /// </summary>
    public void OnEndTableUpdate() {
      Table.AcceptChanges();
      Table.EndLoadData();
    }

    protected virtual void UpdateDataDict() { }

    /// <summary>
    /// With allowAdd false, only items already in DataSet are refreshed; the filter is lazy and is
    /// evaluated inside UpdateData, after UpdateDataDict has run.
    /// </summary>
    protected void UpdateDataSetItems(IEnumerable<TItem> items, bool allowAdd) {
      IEnumerable<TItem> itemsToUpdate = null;
      if (allowAdd) {
        DataSet.AddRange(items);
        itemsToUpdate = items;
      } else {
        itemsToUpdate = items.Where(it => DataSet.Contains(it));
      }

      UpdateDataDict();

      UpdateData(itemsToUpdate);
    }

    /// <summary>
    /// A null argument refreshes the whole set; an item gets a row only when DataDict has a key for
    /// it, even if its value is default.
    /// </summary>
    protected void UpdateData(IEnumerable<TItem> items = null) {
      if (items == null)
        items = DataSet;

      var d = new Dictionary<TItem, TData>();
      foreach (var item in items)
        if (DataDict.TryGetValue(item, out TData data))
          d[item] = data;

      Form.BeginUpdate();
      foreach (var kv in d) {
        // Rows.Find looks the item up by the table's primary key, so the table must be keyed on
        // the item; a missing row is created new and added only after it has been filled.
        var row = Table.Rows.Find(kv.Key) ?? Table.NewRow();
        FillDataRow(row, kv.Key, kv.Value);
        if (row.RowState == DataRowState.Detached)
          Table.Rows.Add(row);
      }
      Form.EndUpdate();
    }

    protected virtual void FillDataRow(DataRow row, TItem item, TData value) { }

    /// <summary>
    /// Rows are removed from the table as well as from the set, then UpdateDataDict rebuilds the
    /// per-item data for what is left.
    /// </summary>
    protected void DeleteDataSetItems(IEnumerable<TItem> items) {
      Form.BeginUpdate();
      foreach (var it in items) {
        DataSet.Remove(it);
        var row = Table.Rows.Find(it);
        if (row != null)
          Table.Rows.Remove(row);
      }
      Form.EndUpdate();

      UpdateDataDict();
    }

    public virtual GroupOperationManagerProcessingResult OnProcessResult(GroupOperationManagerFormResult result, VspThread worker) {
      return GroupOperationManagerProcessingResult.Ok();
    }

    public virtual bool IsResetEnabled() {
      return false;
    }

    /// <summary>
    /// Reads the item from the object column of each selected row, skipping group rows with no
    /// DataRow and detached rows; the result is materialised so later changes to the selection
    /// don't affect it.
    /// </summary>
    public IEnumerable<TItem> GetSelectedItems() {
      var rows = GridView.GetSelectedRows()
        .Select(c => GridView.GetDataRow(c))
        .Where(c => c != null && c.RowState != DataRowState.Detached);

      return rows.Select(row => row.Field<TItem>(GridControl.ColumnObject))
        .ToArray();
    }

    /// <summary>
    /// The band's columns are added to the view as well, since a banded view only shows columns
    /// that belong to its own column collection.
    /// </summary>
    protected void AddBandToView(GridBand band) {
      GridView.Bands.Add(band);
      GridView.Columns.AddRange(band.Columns.ToArray());
    }

    protected GridBand CreateAndPopulateBand(string caption, string[] columns, bool visible = true) {
      GridBand band = NewBand(caption, visible);
      PopulateBand(band, columns);
      return band;
    }

    protected GridBand NewBand(string caption, bool visible = true) {
      return new GridBand() {
        Caption = caption,
        Visible = visible
      };
    }

    /// <summary>
    /// A column named "Object" is created hidden, matching the object column that holds the entity
    /// itself.
    /// </summary>
    protected void PopulateBand(GridBand band, string[] columns) {
      foreach (var it in columns)
        band.Columns.Add(new BandedGridColumn() {
          FieldName = it,
          Visible = it != "Object"
        });
    }


  }
}
