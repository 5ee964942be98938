/*
 * A grid that lists the LoRa server wrappers in LoRaServers. It is backed by a DataTable whose
 * hidden Object column keeps each row's wrapper. OnLoadData rebuilds the rows from the wrappers
 * that are not removed. OnAction opens VspFormLoRaServer as a dialog to create or modify a server,
 * passing it the whole list. Deleting sets IsRemoved on the wrapper and drops only the grid row,
 * so the wrapper stays in the list. OnSelectionChanged shows the new, open and delete bar items
 * according to the selection and the read-only state.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Xpo;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using ObvaTo.Data;


namespace ObvaTo.Forms
{
    public class VspLoRaServerControl : VspDataControlGrid
    {
        public VspLoRaServerControl()
        {
            InitializeComponent();
            // The Object column holds the wrapper itself, so every action can get back to the
            // wrapper from the selected rows. The other columns hold display strings only.
            ColumnObject = VspDataHelper.AddColumn(Table, "Object", typeof(WrapLoRaServer), false, true);
            ColumnName = VspDataHelper.AddColumn(Table, "Name", "Наименование", typeof(string), false, false);
            colType = VspDataHelper.AddColumn(Table, "Type", "Оператор", typeof(string), false, false);
            colNetworkAddress = VspDataHelper.AddColumn(Table, "NetworkAddress", "Адрес сервера", typeof(string), false, false);
        }


        #region Properties

        /// <summary>
        /// Shared with the code that assigns it. New servers are appended here. Deleted ones stay
        /// in the list, flagged with IsRemoved, so their removal can still be saved later.
        /// </summary>
        internal List<WrapLoRaServer> LoRaServers { get; set; }

        #endregion

        #region Protected methods

        protected override void OnLoadData()
        {
            // Clearing first keeps repeated loads from duplicating rows.
            Table.Rows.Clear();
            // Rows are added in one batch between BeginUpdate and EndUpdate. For an empty list
            // that step is skipped, but the grid is still bound and configured below.
            if (LoRaServers.Count > 0)
            {
                BeginUpdate();
                // Removed wrappers stay in the list but get no row.
                foreach (WrapLoRaServer loRaServer in LoRaServers.Where(c => !c.IsRemoved))
                {
                    DataRow row = Table.NewRow();
                    FillRow(row, loRaServer);
                    Table.Rows.Add(row);
                }
                EndUpdate();
            }
            InternalGridControl.DataSource = Table;
            // Grid columns are looked up by the DataTable column names, which only works after
            // DataSource is bound on the previous line.
            GridColumn column = GridView.Columns[ColumnObject.ColumnName];
            column.Caption = "Объект";
            column.Visible = false;
            column = GridView.Columns[ColumnName.ColumnName];
            column.Caption = "Наименование";
            // The view sorts by name, so the order in which rows enter the table does not matter.
            column.SortOrder = DevExpress.Data.ColumnSortOrder.Ascending;
            column.MinWidth = 200;
            GridView.BestFitColumns();
            IsDataLoaded = true;
        }


        public override void OnFormLoad()
        {
            GridView.BestFitColumns();
        }
        
        /// <summary>
        /// Writes the wrapper and its display values into a row. It fills both new rows and
        /// existing rows after an edit. The operator column shows the description of Data.Type
        /// rather than its raw value.
        /// </summary>
        void FillRow(DataRow row, WrapLoRaServer wrapLoRaServer)
        {
            row[ColumnObject] = wrapLoRaServer;
            row[ColumnName] = wrapLoRaServer.Data.Name;
            row[colType] = VspCommonHelper.GetDescription(wrapLoRaServer.Data.Type);
            row[colNetworkAddress] = wrapLoRaServer.Data.NetworkAddress;
        }


        protected override void OnAction(VspDataControlActionEventArgs e)
        {
            // In read-only mode every action is ignored, matching the bar items that
            // OnSelectionChanged hides.
            if (ReadOnly) return;
            switch (e.Action.ActionType)
            {
                case VspDataControlActionEnum.ItemNew: //Добавить
                    // The dialog gets the whole list. Its result is cast to a wrapper, so a
                    // cancelled dialog or any other result type gives null and nothing is added.
                    var loRaServer = VspFormManager.OpenForm<VspFormLoRaServer>(
                            ParentForm, VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.New,
                            LoRaServers) as WrapLoRaServer;
                    if (loRaServer != null)
                    {
                        BeginUpdate();
                        DataRow row = Table.NewRow();
                        FillRow(row, loRaServer);
                        Table.Rows.Add(row);
                        EndUpdate();
                        // The new wrapper joins the shared list, so later dialogs, which receive
                        // this list, include it.
                        LoRaServers.Add(loRaServer);
                    }
                    break;
                case VspDataControlActionEnum.ItemOpen: //Открыть

                    DataRow[] rows = GetSelectedDataRows();
                    // Open acts only on a single selection.
                    if (rows.Length == 1)
                    {
                        WrapLoRaServer wrapDbLoRaServer = rows[0].Field<WrapLoRaServer>(ColumnObject);
                        // The dialog returns the wrapper to show. FillRow then overwrites the
                        // row's Object column with whatever instance came back.
                        wrapDbLoRaServer = VspFormManager.OpenForm<VspFormLoRaServer>(
                                ParentForm, VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.Modify,
                                LoRaServers, wrapDbLoRaServer) as WrapLoRaServer;
                        if (wrapDbLoRaServer != null)
                        {
                            BeginUpdate();
                            FillRow(rows[0], wrapDbLoRaServer);
                            EndUpdate();
                        }
                    }
                    break;
                case VspDataControlActionEnum.ItemDelete: //Удалить
                    rows = GetSelectedDataRows();
                    if (rows.Length > 0)
                    {
                        // The user must confirm before any row is touched.
                        if (XtraMessageBox.Show(ParentForm, "Удалить выбранные элементы?",
                            VspFormManager.AppCaptionName, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                        {
                            BeginUpdate();
                            foreach (DataRow row in rows)
                            {
                                WrapLoRaServer loRaServer1 = row.Field<WrapLoRaServer>(ColumnObject);
                                // The wrapper is flagged rather than taken out of LoRaServers, so
                                // its SaveData later deletes the database object.
                                loRaServer1.IsRemoved = true;
                                Table.Rows.Remove(row);
                            }
                            EndUpdate();
                        }
                    }
                    break;
            }
        }


        protected override void OnSelectionChanged(VspDataControlSelectionChangedEventArgs e)
        {
            //Call base method
            base.OnSelectionChanged(e);
            // All three items start hidden and stay hidden in getting mode or when read-only.
            bool visibleNew = false, visibleOpen = false, visibleDelete = false;
            //Если нет режима только чтение
            if (!e.IsGettingMode && !ReadOnly)
            {
                visibleNew = true;
                // Open needs exactly one selected object. Delete needs at least one, for example
                // three selected rows show Delete and hide Open.
                visibleOpen = (e.SelectedObjects.Length == 1);
                visibleDelete = e.SelectedObjects.Length > 0;
            }
            e.BarSettings[BarItemNew] = BarSetting.SetVisibility(visibleNew);
            e.BarSettings[BarItemOpen] = BarSetting.SetVisibility(visibleOpen);
            e.BarSettings[BarItemDelete] = BarSetting.SetVisibility(visibleDelete);
        }

        #endregion

        #region Private data

        private DataColumn colType;
        private DataColumn colNetworkAddress;

        #endregion

        #region Designer

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        }
        #endregion
        #endregion
    }
}
