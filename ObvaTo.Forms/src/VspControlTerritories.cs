/*
 * Shows DbTemperatureOutside records as a grid of names, backed by a DataTable whose hidden Object
 * column holds each record. Data loads from a unit of work created on first use. Data events from
 * that session then add, refresh or remove single rows. Grid actions open a create form, an edit
 * form or a delete confirmation. Selection changes set which of the New, Open and Delete bar items
 * are visible, from the selection count and the SETTINGS_FULL right.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Xpo;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms
{
  public class VspControlTerritories : VspDataControlGrid
  {


    public VspControlTerritories()
    {
      InitializeComponent();
      // The hidden Object column stores the record itself, so later event handlers can look up
      // rows by object.
      ColumnObject = VspDataHelper.AddColumn(Table, "Object", typeof(DbTemperatureOutside), false, true);
      ColumnName = VspDataHelper.AddColumn(Table, "Name", "Наименование", typeof(string), false, false);

      InternalGridControl.DataSource = Table;
      GridView.Columns[ColumnObject.ColumnName].Visible = false;
      var colName = GridView.Columns[ColumnName.ColumnName];
      colName.MinWidth = 150;
      // Sorting ascending by name keeps the list alphabetical in whatever order the query or data
      // events add rows.
      colName.SortOrder = DevExpress.Data.ColumnSortOrder.Ascending;
    }


    protected override void OnCreateSession()
    {
      // The null check lets OnLoadData call this on every load while the session and its data
      // subscription are created only once.
      if (Session == null)
      {
        Session = VspClient.Default.CreateUnitOfWork(true);
        VspClient.Default.SubscribeToDataEvents(Session, this, SubscriberTarget.Data);
        SubscriptionClasses.Add(VspDataHelper.XpoDictionary.GetClassInfo(typeof(DbTemperatureOutside)));
      }
    }

    protected override void OnLoadData()
    {
      OnCreateSession();
      BeginUpdate();
      // BeginUpdate and EndUpdate wrap the loop so all queried rows are added as one batch.
      foreach (var temp in Session.Query<DbTemperatureOutside>())
      {
        var row = Table.NewRow();
        FillRow(row, temp);
        Table.Rows.Add(row);
      }
      EndUpdate();
      SubscribeToUserRightsChanged();
    }

    public override void OnFormLoad()
    {
      GridView.BestFitColumns();
    }



    /// <summary>
    /// Writes both columns, and serves both new rows and the refresh of existing ones.
    /// </summary>
    private void FillRow(System.Data.DataRow row, DbTemperatureOutside dbTemperatureOutside)
    {
      VspDataHelper.SetValue(row, ColumnObject, dbTemperatureOutside);
      VspDataHelper.SetValue(row, ColumnName, dbTemperatureOutside.Name);
    }

    protected override void OnUpdateObject(DataEventObjectInfo objectInfo)
    {
      // The type test also matches subclasses. A record with no row yet, for example one created
      // in another form, is appended as a new row.
      if (objectInfo.Object is DbTemperatureOutside DbTemperatureOutside)
      {
        System.Data.DataRow row = Table.Rows.Find(objectInfo.Object);
        if (row != null)
        {
          FillRow(row, DbTemperatureOutside);
        }
        else
        {
          row = Table.NewRow();
          FillRow(row, DbTemperatureOutside);
          Table.Rows.Add(row);
        }
      }
    }

    protected override void OnRemoveObject(DataEventObjectInfo objectInfo)
    {
      // Only an exact type match is handled here, and a missing row is silently ignored.
      if (objectInfo.Object.GetType() == typeof(DbTemperatureOutside))
      {
        var row = Table.Rows.Find(objectInfo.Object);
        if (row != null)
        {
          Table.Rows.Remove(row);
        }
      }
    }

    protected override void OnAction(VspDataControlActionEventArgs e)
    {
      // Actions run only when GettingMode is None; in any other mode every action is ignored.
      if (GettingMode == VspDataControlGettingModeEnum.None)
      {
        DbTemperatureOutside[] objects = null;
        switch (e.Action.ActionType)
        {
          case VspDataControlActionEnum.New:
            // Throws when the current user lacks SETTINGS_FULL, so the create form is not opened.
            VspClient.Default.UserRights.ThrowExceptionIfDeny(
              UserRightEnum.SETTINGS_FULL);
            this.OpenFormForCreateObject<VspFormTerritory, DbTemperatureOutside>();
            break;
          case VspDataControlActionEnum.Open:
            objects = GetSelectedObjects().Cast<DbTemperatureOutside>().ToArray();
            // The edit form opens only for exactly one selected record; with none, or two or more,
            // nothing happens.
            if (objects.Length == 1)
              VspFormManager.OpenForm<VspFormTerritory>(ParentForm, VspFormShowTypeEnum.Auto,
                          VspFormReasonTypeEnum.Edit, objects[0]);
            break;
          case VspDataControlActionEnum.Delete:
            objects = GetSelectedObjects().Cast<DbTemperatureOutside>().ToArray();
            if (objects.Length > 0)
              VspFormCommonHelper.DeleteObjectsFromDbWithConfirm(ParentForm, objects,
                "Удалить выбранные элементы?\r\n\r\n" +
                "ВНИМАНИЕ! Выбранные объекты будут удалены из базы данных безвозвратно!");
            break;
          default:
            break;
        }
      }
    }


    protected override void OnSelectionChanged(VspDataControlSelectionChangedEventArgs e)
    {
      base.OnSelectionChanged(e);
      bool showNew = false;
      bool showOpen = false;
      bool showDelete = false;

      if (!e.IsGettingMode)
      {
        // Example: with three rows selected and SETTINGS_FULL allowed, New and Delete are shown
        // and Open is hidden. Without the right, only Open can appear, and only for a single
        // selection.
        showOpen = e.SelectedObjects.Length == 1;
        if (VspClient.Default.UserRights.Allow(
              UserRightEnum.SETTINGS_FULL))
        {
          showNew = true;
          showDelete = (e.SelectedObjects.Length > 0);
        }
      }
      e.BarSettings[BarItemNew] = BarSetting.SetVisibility(showNew);
      e.BarSettings[BarItemOpen] = BarSetting.SetVisibility(showOpen);
      e.BarSettings[BarItemDelete] = BarSetting.SetVisibility(showDelete);
    }


    protected override string GetEditValueItemDisplayText(object obj)
    {
      // Objects of other types fall back to the base display text.
      if (obj is DbTemperatureOutside temp)
        return temp.Name;
      return base.GetEditValueItemDisplayText(obj);
    }


    protected override void Dispose(bool disposing)
    {
      if (disposing && ( components != null ))
        components.Dispose();
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      components = new System.ComponentModel.Container();

      AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
      AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
    }

    private System.ComponentModel.IContainer components;
  }
}
