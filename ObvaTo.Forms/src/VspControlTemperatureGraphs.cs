/*
 * Shows temperature graph records from the database in a grid and keeps the rows current from
 * data-change events. The constructor builds a hidden column that holds each graph object and a
 * visible name column. OnLoadData opens the session and fills the rows. OnUpdateObject and
 * OnRemoveObject then add, refresh or drop rows as changes arrive. User rights decide which
 * toolbar actions are visible and whether creation may proceed.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Xpo;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms {
    /// <summary>
    /// Plain holder of numeric settings; T1max and T1min are nullable so they can be left unset,
    /// while the other fields default to zero.
    /// </summary>
    public class TemperatureGraphSettings {
        public double T1;

        public double T2;

        public double T3;

        public double Tv;

        public double Tnv;

        public double N;

        public double? T1max;

        public double? T1min;
    }

    public class VspControlTemperatureGraphs : VspDataControlGrid {
        private System.ComponentModel.IContainer components;

        public VspControlTemperatureGraphs() {
            InitializeComponent();

            // The hidden Object column stores the entity itself, so later lookups and selections
            // can go from a row back to its graph object.
            ColumnObject = VspDataHelper.AddColumn(Table, "Object", typeof(DbTemperatureGraph), false, true);
            ColumnName = VspDataHelper.AddColumn(Table, "Name", "Наименование", typeof(string), false, false);

            InternalGridControl.DataSource = Table;

            GridView.Columns[ColumnObject.ColumnName].Visible = false;

            var columnName = GridView.Columns[ColumnName.ColumnName];
            columnName.MinWidth = 150;
            // Rows are shown sorted by name, ascending, whatever order the query returns them in.
            columnName.SortOrder = DevExpress.Data.ColumnSortOrder.Ascending;
        }

        protected override void OnCreateSession() {
            // The guard makes the method idempotent, so OnLoadData can call it every time without
            // creating a second unit of work or subscribing twice.
            if (Session == null) {
                Session = VspClient.Default.CreateUnitOfWork(true);

                // обработка событий изменения данных в базе данных
                VspClient.Default.SubscribeToDataEvents(Session, this, SubscriberTarget.Collections);

                // отслеживаемые классы
                SubscriptionClasses.Add(VspDataHelper.XpoDictionary.GetClassInfo(typeof(DbTemperatureGraph)));
            }
        }

        protected override void OnLoadData() {
            OnCreateSession();

            // Bulk rows are added between BeginUpdate and EndUpdate so the grid does not redraw
            // after each row.
            BeginUpdate();
            foreach (var item in new XPQuery<DbTemperatureGraph>(Session)) {
                var row = Table.NewRow();
                FillRow(row, item);
                Table.Rows.Add(row);
            }
            EndUpdate();
        }

        public override void OnFormLoad() {
            GridView.BestFitColumns();
        }

        private void FillRow(DataRow row, DbTemperatureGraph dbTemperatureGraph) {
            VspDataHelper.SetValue(row, ColumnObject, dbTemperatureGraph);
            VspDataHelper.SetValue(row, ColumnName, dbTemperatureGraph.Name);
        }

        protected override void OnUpdateObject(DataEventObjectInfo objectInfo) {
            if (objectInfo.Object is DbTemperatureGraph dbTemperatureGraph) {
                // DataRowCollection.Find searches by the table's primary key, with the graph
                // object as the key value, so a matching row exists only if that object was added
                // earlier.
                var row = Table.Rows.Find(objectInfo.Object);
                if (row != null) {
                    FillRow(row, dbTemperatureGraph);
                } else {
                    row = Table.NewRow();
                    FillRow(row, dbTemperatureGraph);
                    Table.Rows.Add(row);
                }
            }
        }

        protected override void OnRemoveObject(DataEventObjectInfo objectInfo) {
            // Only objects whose runtime type is exactly DbTemperatureGraph are matched here;
            // events for objects not in the table are ignored.
            if (objectInfo.Object.GetType() == typeof(DbTemperatureGraph)) {
                var row = Table.Rows.Find(objectInfo.Object);
                if (row != null) {
                    Table.Rows.Remove(row);
                }
            }
        }

        protected override void OnAction(VspDataControlActionEventArgs e) {
            // In getting mode the control only selects values, so no action is performed.
            if (GettingMode == VspDataControlGettingModeEnum.None) {
                DbTemperatureGraph[] dbTemperatureGraph = null;
                switch (e.Action.ActionType) {
                case VspDataControlActionEnum.New:
                    // Creation is refused with an exception when the user lacks the edit right,
                    // even if the button was somehow reachable.
                    VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.LogsEditTemperatureGraph);
                    OpenFormForCreateObject<VspFormTemperatureGraph, DbTemperatureGraph>();
                    break;
                case VspDataControlActionEnum.Open:
                    dbTemperatureGraph = GetSelectedObjects().OfType<DbTemperatureGraph>().ToArray();
                    // Opening needs exactly one selected graph; with zero or several selected,
                    // nothing happens.
                    if (dbTemperatureGraph.Length == 1) {
                        VspFormManager.OpenForm<VspFormTemperatureGraph>(ParentForm, VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.Edit, dbTemperatureGraph[0]);
                    }
                    break;
                case VspDataControlActionEnum.Delete:
                    dbTemperatureGraph = GetSelectedObjects().OfType<DbTemperatureGraph>().ToArray();
                    if (dbTemperatureGraph.Length > 0) {
                        VspFormCommonHelper.DeleteObjectsFromDbWithConfirm(ParentForm, dbTemperatureGraph,
                            "Удалить выбранные элементы?\r\n\r\n" + "ВНИМАНИЕ! Выбранные объекты будут удалены из базы данных безвозвратно!");
                    }
                    break;
                default:
                    return;
                }
            }
        }

        protected override void OnSelectionChanged(VspDataControlSelectionChangedEventArgs e) {
            base.OnSelectionChanged(e);

            var allowEdit = false;
            var selectionCountIsOne = false;
            var selectionCountGreaterZero = false;
            // In getting mode all three flags stay false, so New, Open and Delete are hidden. Open
            // needs only a single selection, while New and Delete also need the edit right.
            if (!e.IsGettingMode) {
                selectionCountIsOne = e.SelectedObjects.Length == 1;
                if (VspClient.Default.UserRights.Allow(UserRightEnum.LogsEditTemperatureGraph)) {
                    allowEdit = true;
                    selectionCountGreaterZero = e.SelectedObjects.Length > 0;
                }
            }

            e.BarSettings[BarItemNew] = BarSetting.SetVisibility(allowEdit);
            e.BarSettings[BarItemOpen] = BarSetting.SetVisibility(selectionCountIsOne);
            e.BarSettings[BarItemDelete] = BarSetting.SetVisibility(selectionCountGreaterZero);
        }

        protected override string GetEditValueItemDisplayText(object obj) {
            // Graphs are displayed by their Name; any other object falls back to the base text.
            if (obj is DbTemperatureGraph dbTemperatureGraph) {
                return dbTemperatureGraph.Name;
            }

            return base.GetEditValueItemDisplayText(obj);
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            components = new System.ComponentModel.Container();
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
        }
    }
}
