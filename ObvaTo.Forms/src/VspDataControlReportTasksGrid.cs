/*
 * Shows every report-generation task in a grid and keeps it in step with data events. OnLoadData
 * opens a unit of work, reads every DbReportTask into the inherited Table through FillRow, binds
 * the table, sets up columns and then subscribes that session to data events. OnUpdateObject and
 * OnRemoveObject later patch single rows found by their task object. Toolbar actions open the task
 * form or delete the selection, and OnSelectionChanged decides which of those actions are visible.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Xpo;
using DevExpress.XtraBars;
using DevExpress.XtraGrid.Columns;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms
{
  // Список задач автоматического формирования отчетов
  public class VspDataControlReportTasksGrid : VspDataControlGrid
  {
    private DataColumn colActive;
    private IContainer components;

    public VspDataControlReportTasksGrid()
      : base()
    {
      InitializeComponent();
      // The Object column holds the task itself, so rows can be found by object and selected rows
      // mapped back to tasks. It is hidden after binding.
      this.ColumnObject = VspDataHelper.AddColumn(this.Table, "Object", typeof(DbReportTask), false, true);
      this.ColumnName = VspDataHelper.AddColumn(this.Table, "Name", typeof(string), false, false);
      this.colActive = VspDataHelper.AddColumn(this.Table, "Active", typeof(string), false, false);
    }

    protected override void OnLoadData()
    {
      // This same session is queried below and handed to the data-event subscription.
      this.Session = VspClient.Default.CreateUnitOfWork(true);

      this.BeginUpdate();

      DbReportTask[] items = this.Session.Query<DbReportTask>().ToArray();

      foreach (DbReportTask obj in items)
      {
        DataRow row = this.Table.NewRow();
        this.FillRow(row, obj);
        this.Table.Rows.Add(row);
      }

      this.EndUpdate();

      // The column lookups below happen only after the table is bound, and they use the DataTable
      // column names as keys.
      this.InternalGridControl.DataSource = this.Table;

      // Скрываем неотображаемые колонки
      this.GridView.Columns[this.ColumnObject.ColumnName].Visible = false;

      // Наименование задачи
      GridColumn column = this.GridView.Columns[this.ColumnName.ColumnName];
      column.Caption = "Наименование";
      column.MinWidth = 150;
      // Tasks are listed sorted by name, ascending.
      column.SortOrder = DevExpress.Data.ColumnSortOrder.Ascending;

      // Активна ли задача
      column = this.GridView.Columns[this.colActive.ColumnName];
      column.Caption = "Активно";
      column.MinWidth = 100;

      // Подписка на события изменения данных
      VspClient.Default.SubscribeToDataEvents(this.Session, this, SubscriberTarget.PerformForm);

      // Связываем форму с объектами
      this.SubscriptionClasses.Add(VspDataHelper.XpoDictionary.GetClassInfo(typeof(DbReportTask)));
    }

    public override void OnFormLoad()
    {
      this.GridView.BestFitColumns(); // автоподбор всех колонок      
    }

    // Заполняет строку данными об объекте
    private void FillRow(DataRow row, DbReportTask reportTask)
    {
      row[this.ColumnObject] = reportTask;
      row[this.ColumnName] = reportTask.Name;
      // Active is stored as text, so this column sorts and filters as strings rather than as
      // booleans.
      row[this.colActive] = reportTask.Active ? "да" : "нет";
    }

    // Обновляет или добавляет строку с указанным объектом
    protected override void OnUpdateObject(DataEventObjectInfo objectInfo)
    {
      // The type check is an exact comparison, so objects of classes derived from DbReportTask are
      // ignored.
      if (objectInfo.Object.GetType() == typeof(DbReportTask))
      {
        // Rows.Find searches by the table's primary key, so the task object must serve as that
        // key. A miss means the task is new to this grid, and a row is appended instead.
        DataRow row = this.Table.Rows.Find(objectInfo.Object);

        if (row != null)
        {
          this.FillRow(row, (DbReportTask)objectInfo.Object);
        }
        else
        {
          row = this.Table.NewRow();
          this.FillRow(row, (DbReportTask)objectInfo.Object);
          this.Table.Rows.Add(row);
        }
      }
    }

    // Убирает строку с указанным объектом
    protected override void OnRemoveObject(DataEventObjectInfo objectInfo)
    {
      if (objectInfo.Object.GetType() == typeof(DbReportTask))
      {
        DataRow row = this.Table.Rows.Find(objectInfo.Object);
        // Removing an object that has no row does nothing.
        if (row != null) this.Table.Rows.Remove(row);
      }
    }

    protected override void OnAction(VspDataControlActionEventArgs e)
    {
      switch (e.Action.ActionType)
      {
        case VspDataControlActionEnum.ItemNew:

          VspFormManager.OpenForm<VspFormReportTask>(this.ParentForm, VspFormShowTypeEnum.Alone, VspFormReasonTypeEnum.New);

          break;

        case VspDataControlActionEnum.ItemOpen:

          DbReportTask[] selectedReportTasks1 = this.GetSelectedObjects().Cast<DbReportTask>().ToArray();

          // With zero or several tasks selected, Open does nothing. OnSelectionChanged also hides
          // the button in those cases.
          if (selectedReportTasks1.Length == 1)
          {
            VspFormManager.OpenForm<VspFormReportTask>(this.ParentForm, VspFormShowTypeEnum.Alone, VspFormReasonTypeEnum.Modify, selectedReportTasks1[0]);
          }

          break;

        case VspDataControlActionEnum.ItemDelete:
          DbReportTask[] selectedReportTasks2 = this.GetSelectedObjects().Cast<DbReportTask>().ToArray();
          // Confirmation and deletion are left to the helper. The selection is passed as it
          // stands, possibly as an empty array.
          VspFormCommonHelper.DeleteObjectsFromDbWithConfirm(this.ParentForm, selectedReportTasks2, "Удалить выбранные элементы?" + Environment.NewLine + Environment.NewLine + "ВНИМАНИЕ! Выбранные объекты будут удалены из базы данных безвозвратно!");
          break;
      }
    }

    protected override void OnSelectionChanged(VspDataControlSelectionChangedEventArgs e)
    {
      base.OnSelectionChanged(e);

      // In getting mode all three actions are hidden. Otherwise, with two tasks selected for
      // example, New and Delete show and Open stays hidden, because Open needs exactly one.
      e.BarSettings[this.BarItemNew] = BarSetting.SetVisibility(!e.IsGettingMode);
      e.BarSettings[this.BarItemOpen] = BarSetting.SetVisibility(!e.IsGettingMode && e.SelectedObjects.Length == 1);
      e.BarSettings[this.BarItemDelete] = BarSetting.SetVisibility(!e.IsGettingMode && e.SelectedObjects.Length > 0);
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && (this.components != null))
      {
        this.components.Dispose();
      }
      // The base class is disposed after this control's own components.
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this.SuspendLayout();
      this.AutoScaleDimensions = new SizeF(96, 96);
      this.AutoScaleMode = AutoScaleMode.Dpi;
      this.ExportFileName = "Автоматическое формирование отчетов";
      this.Name = "VspDataControlReportTasksGrid";
      this.ResumeLayout(false);
      this.PerformLayout();
    }
  }
}
