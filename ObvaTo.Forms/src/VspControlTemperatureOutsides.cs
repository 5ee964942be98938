/*
 * Shows every DbTemperatureOutside record as a grid row and keeps the rows in step with data
 * events from the server. The session is created once, on first load, and is subscribed to events
 * for this entity class. Each row stores the entity itself next to its name, so a row can be found
 * again from the entity. Update events change a matching row or add a new one, and remove events
 * drop it. Toolbar actions open the editing form or delete the selected records after a
 * confirmation.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms {
  public class VspControlTemperatureOutsides : VspDataControlGrid {
    private System.ComponentModel.IContainer components;
    public VspControlTemperatureOutsides() {
      InitializeComponent();
      // The hidden object column keeps the entity on each row, so selection and row lookups work
      // with the entity itself rather than its name.
      ColumnObject = VspDataHelper.AddColumn(Table, VspStrings.Object, typeof(DbTemperatureOutside), false, true);
      ColumnName = VspDataHelper.AddColumn(Table, VspStrings.Name, VspStrings.TemperatureOutsides, typeof(string), false, false);
    }
    protected override void OnCreateSession() {
      // The session is only created when none exists, so repeated loads reuse the same session and
      // its event subscription.
      if(Session == null) {
        Session = VspClient.Default.CreateUnitOfWork(true);
        VspClient.Default.SubscribeToDataEvents(Session, this, SubscriberTarget.Server);
        SubscriptionClasses.Add(VspDataHelper.XpoDictionary.GetClassInfo(typeof(DbTemperatureOutside)));
      }  
    }
    protected override void OnLoadData() {
      // Loading first makes sure the session exists, because the query below runs against it.
      OnCreateSession();
      // BeginUpdate and EndUpdate wrap the fill so all rows are added as one batch.
      BeginUpdate();
      foreach(DbTemperatureOutside dbTemperatureOutside in Session.Query<DbTemperatureOutside>()) {
        DataRow row = Table.NewRow();
        Loc_Fill(row, dbTemperatureOutside);
        Table.Rows.Add(row);
      }
      EndUpdate();
      // The grid is bound only after the table is filled, and the columns are set up only after
      // binding, because GridView.Columns is looked up by name from the bound table.
      InternalGridControl.DataSource = Table;
      GridView.Columns[ColumnObject.ColumnName].Visible = false;
      GridColumn colName = GridView.Columns[ColumnName.ColumnName];
      colName.MinWidth = 150;
      colName.SortOrder = ColumnSortOrder.Ascending;
    }
    public override void OnFormLoad() {
      GridView.BestFitColumns();
    }
    void Loc_Fill(DataRow row, DbTemperatureOutside dbTemperatureOutside) {
      VspDataHelper.SetValue(row, ColumnObject, dbTemperatureOutside);
      VspDataHelper.SetValue(row, ColumnName, dbTemperatureOutside.Name);
    }
    protected override void OnUpdateObject(DataEventObjectInfo objectInfo) {
      // The event may be an update to an existing row or a new record. If a row for the object is
      // found, it is refilled in place; otherwise a new row is added.
      if(objectInfo.Object is DbTemperatureOutside dbTemperatureOutside) {
        // Rows.Find searches on the table's primary key, passing the entity itself as the key
        // value.
        var row = Table.Rows.Find(objectInfo.Object);
        if(row != null) {
          Loc_Fill(row, dbTemperatureOutside);
          return;
        }
        row = Table.NewRow();
        Loc_Fill(row, dbTemperatureOutside);
        Table.Rows.Add(row);
      }
    }
    protected override void OnRemoveObject(DataEventObjectInfo objectInfo) {
      // Only objects whose runtime type is exactly DbTemperatureOutside are handled; other objects
      // are ignored.
      if(objectInfo.Object.GetType() == typeof(DbTemperatureOutside)) {
        var row = Table.Rows.Find(objectInfo.Object);
        if(row != null) {
          Table.Rows.Remove(row);
        }
      }
    }
    protected override void OnAction(VspDataControlActionEventArgs e) {
      DbTemperatureOutside[] dbTemperatureOutsides = null;
      switch(e.Action.ActionType) {
        case VspDataControlActionEnum.New: {
            OpenFormForCreateObject<VspFormTemperatureOutside, DbTemperatureOutside>();
          }
          break;
        case VspDataControlActionEnum.OpenEdit: {
            dbTemperatureOutsides = GetSelectedObjects().Cast<DbTemperatureOutside>().ToArray();
            // Editing opens a form only when exactly one record is selected; with several
            // selected, nothing happens.
            if(dbTemperatureOutsides.Length == 1) {
              VspFormManager.OpenForm<VspFormTemperatureOutside>(ParentForm, VspFormShowTypeEnum.EditOrShow, VspFormReasonTypeEnum.EditExist, dbTemperatureOutsides[0]);
            }
          }
          break;
        case VspDataControlActionEnum.Delete: {
            dbTemperatureOutsides = GetSelectedObjects().Cast<DbTemperatureOutside>().ToArray();
            if(dbTemperatureOutsides.Length > 0) {
              VspFormCommonHelper.DeleteObjectsFromDbWithConfirm(ParentForm, dbTemperatureOutsides, VspFormCommonHelper.MessageTextOnItemDeleteFromDB);
            }
          }
          break;
      }
    }
    protected override void OnSelectionChanged(VspDataControlSelectionChangedEventArgs e) {
      base.OnSelectionChanged(e);
      e.BarSettings[BarItemNew] = BarSetting.SetVisibility(true);
      // Open is shown only for exactly one selection outside getting mode, and Delete for one or
      // more. For example, three selected rows show Delete but hide Open.
      e.BarSettings[BarItemOpen] = BarSetting.SetVisibility(!e.IsGettingMode && e.SelectedObjects.Length == 1);
      e.BarSettings[BarItemDelete] = BarSetting.SetVisibility(!e.IsGettingMode && e.SelectedObjects.Length > 0);
    }
    /// <summary>
    /// A DbTemperatureOutside is shown by its name; any other value is left to the base class.
    /// </summary>
    protected override string GetEditValueItemDisplayText(object obj) {
      if(obj is DbTemperatureOutside temperatureOutside) {
        return temperatureOutside.Name;
      }
      return base.GetEditValueItemDisplayText(obj);
    }
    protected override void Dispose(bool disposing) {
      if(disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }
    void InitializeComponent() {
      this.components = new System.ComponentModel.Container();
      this.AutoScaleMode = AutoScaleMode.Font;
    }    
  }
}
