/*
 * Edits custom property values for a set of measure schemes. It builds on the measure-scheme
 * manager: the table gains one column per custom property, DataDict maps each scheme to its saved
 * property/value pairs, and opening and processing the form are handed to a shared helper together
 * with the grid helper. The remaining public methods create, link and look up the stored property
 * records for that helper.
 */
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using DevExpress.Xpo;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Forms.GroupOperations.Shared;
using ObvaTo.Forms.Properties;
using ObvaTo.Services;

namespace ObvaTo.Forms.GroupOperations.Managers {
  public class MeasureSchemeCustomPropertiesFormManager : MeasureSchemeGroupOperationFormManager<IEnumerable<CustomPropertiesFormManagerData>>, ICustomPropertiesFormManager<DbMeasureScheme, DbMeasureSchemeCustomProperty> {

    protected CustomPropertiesGridHelper gridHelper = new CustomPropertiesGridHelper(CustomPropertyObjectTypeEnum.MeasureScheme);
    protected CustomPropertiesFormManagerHelper<DbMeasureScheme, VspFormMeasureScheme, DbMeasureSchemeCustomProperty> managerHelper = new CustomPropertiesFormManagerHelper<DbMeasureScheme, VspFormMeasureScheme, DbMeasureSchemeCustomProperty>();

    public override Image GetFormIcon() {
      return Resources.Menu_CustomProperty_16x16;
    }

    /// <summary>
    /// Base columns are added first, then the grid helper appends the custom property columns for
    /// the form's session.
    /// </summary>
    public override void InitTable() {
      base.InitTable();
      gridHelper.InitTable(Table, Form.Session);
    }

    /// <summary>
    /// Columns are refreshed before rows so that properties added since the last load have a column
    /// to fill.
    /// </summary>
    public override void OnRefresh() {
      gridHelper.RefreshTableColumns(GridView, Table, Form.Session);
      base.OnRefresh();
    }

    /// <summary>
    /// A single query loads the properties for every scheme in the set, which are then grouped in
    /// memory; each scheme gets an array, possibly empty, so every one of them still gets a row. An
    /// empty set returns before querying.
    /// </summary>
    protected override void UpdateDataDict() {
      var schemes = DataSet.Distinct()
        .ToHashSet();

      if (!schemes.Any())
        return;

      var cpSchemes = Form.Session.Query<DbMeasureSchemeCustomProperty>()
        .Where(cp => schemes.Contains(cp.MeasureSchemeId))
        .ToArray();

      foreach (var scheme in schemes) {
        var cps = cpSchemes.Where(cp => cp.MeasureSchemeId == scheme);

        DataDict[scheme] = cps.Select(cp => new CustomPropertiesFormManagerData {
          Property = cp.CustomPropertyId,
          Value = cp.Value
        }).ToArray();
      }
    }

    /// <summary>
    /// Property columns are filled only when the scheme has saved values; otherwise they keep their
    /// current content.
    /// </summary>
    protected override void FillDataRow(DataRow row, DbMeasureScheme measureScheme, IEnumerable<CustomPropertiesFormManagerData> data) {
      row.SetValue(GridControl.ColumnObject, measureScheme);
      row.SetValue(cNode, measureScheme.NodeId.FullName);
      row.SetValue(GridControl.ColumnName, measureScheme.FullName);
      if (data != null && data.Any())
        gridHelper.FillCustomPropertyColumns(row, data);
    }

    /// <summary>
    /// Passes this manager, the parent form and the grid helper to the shared helper.
    /// </summary>
    public override GroupOperationManagerFormResult OnOpen() {
      return managerHelper.OnOpen(this, Form.ParentForm, gridHelper);
    }

    public DbMeasureSchemeCustomProperty NewDbItem(UnitOfWork session) {
      return new DbMeasureSchemeCustomProperty(session);
    }

    public void Assign(DbMeasureSchemeCustomProperty dbItem, DbMeasureScheme item) {
      dbItem.MeasureSchemeId = item;
    }

    /// <summary>
    /// Matches on both the scheme reference and the property Id; returns null when no saved record
    /// exists.
    /// </summary>
    public DbMeasureSchemeCustomProperty FindSavedProperty(IEnumerable<DbMeasureSchemeCustomProperty> items, DbMeasureScheme item, int id) {
      return items.FirstOrDefault(i => i.MeasureSchemeId == item && i.CustomPropertyId.Id == id);
    }

    /// <summary>
    /// Queries the stored properties of the schemes selected in the grid, not of every scheme in
    /// the set.
    /// </summary>
    public DbMeasureSchemeCustomProperty[] GetSavedPropertiesForSelectedItems() {
      var selectedItems = GetSelectedItems();
      var cpSchemes = Form.Session.Query<DbMeasureSchemeCustomProperty>()
        .Where(cp => selectedItems.Contains(cp.MeasureSchemeId))
        .ToArray();
      return cpSchemes;
    }

    public override GroupOperationManagerProcessingResult OnProcessResult(GroupOperationManagerFormResult result, VspThread worker) {
      return managerHelper.OnProcessResult(this, gridHelper, result, worker);
    }
  }
}
