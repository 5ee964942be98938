/*
 * Shows a caller-supplied list of on/off records in a grid and lets the user add, edit and delete
 * them. OnLoadData builds the table rows from Records, binds the table to the grid and sets up the
 * columns. Each row keeps its wrapper object in the hidden ColumnObject column, so the action
 * handlers can map a selected row back to its record. New records are appended to the same Records
 * list. Deleting marks a record with IsRemoved and drops its row, so whoever owns the list sees
 * the change. Records must be assigned before data is loaded.
 */
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using ObvaTo.Data;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms
{
    /// <summary>
    /// Набор записей включения/отключения
    /// </summary>
    public class VspMeasureSchemeOnOffRecordsControl : VspDataControlGrid
    {
        #region Public properties
        /// <summary>
        /// Записи
        /// </summary>
        internal List<WrapMeasureSchemeOnOffRecord> Records { get; set; }
        #endregion

        #region Private properties
        /// <summary>
        /// These columns are created once in the constructor. FillRow uses them to write rows, and
        /// OnLoadData uses their names to find the matching grid columns.
        /// </summary>
        private DataColumn cPeriodStart;
        private DataColumn cPeriodEnd;
        private DataColumn cType;
        private DataColumn cKind;
        private System.ComponentModel.IContainer components;
        #endregion

        #region Constructor
        public VspMeasureSchemeOnOffRecordsControl()
        {
            InitializeComponent();

            // Создание и добавление колонок в таблицу
            ColumnObject = Table.AddColumn("Object", typeof(WrapMeasureSchemeOnOffRecord), false, true);
            cPeriodStart = Table.AddColumn("PeriodStart", "Дата начала", typeof(DateTime), false, false);
            cPeriodEnd = Table.AddColumn("PeriodEnd", "Дата окончания", typeof(DateTime), true, false);
            cKind = Table.AddColumn("Kind", "Вид", typeof(OnOffKindEnum), false, false);
            cType = Table.AddColumn("Type", "Тип", typeof(OnOffTypeEnum), false, false);
        } 
        #endregion

        #region Override methods
        /// <summary>
        /// При загрузке данных по выборке
        /// </summary>
        protected override void OnLoadData()
        {
            // Создать unit of work к хранилищу объектов
            Session = VspClient.Default.CreateUnitOfWork(true);                        

            // Добавление записей в таблицу
            if (Records.Count > 0)
            {
                // Records must be assigned before this point, because a null list throws on Count.
                // If the list is empty, this block is skipped and the table is not cleared.
                BeginUpdate();
                Table.Rows.Clear();
                // Records that were deleted earlier stay in the list with IsRemoved set, so this
                // filter keeps them out of the reloaded grid.
                foreach (var r in Records.Where(c => c.IsRemoved == false))
                {
                    var row = Table.NewRow();
                    FillRow(row, r);
                    Table.Rows.Add(row);
                }
                EndUpdate();
            }

            // Привязка грида к источнику
            InternalGridControl.DataSource = Table;

            #region Колонки            
            // Схрыть лишние колонки
            GridView.Columns[ColumnObject.ColumnName].Visible = false;
            // The start date is shown to the second and sorted descending, so the latest periods
            // appear at the top.
            var cl = GridView.Columns[cPeriodStart.ColumnName];            
            cl.DisplayFormat.FormatType = FormatType.DateTime;            
            cl.DisplayFormat.FormatString = VspGlobal.DateTimeFormats[DateTimeAccuracyLevelEnum.Second].ViewFormat;
            cl.SortOrder = ColumnSortOrder.Descending;
            cl.MinWidth = 150;
            cl = GridView.Columns[cPeriodEnd.ColumnName];
            cl.DisplayFormat.FormatType = FormatType.DateTime;            
            cl.DisplayFormat.FormatString = VspGlobal.DateTimeFormats[DateTimeAccuracyLevelEnum.Second].ViewFormat;
            cl.MinWidth = 150;
            cl = GridView.Columns[cKind.ColumnName];
            cl.DisplayFormat.FormatType = FormatType.Custom;
            // The enum columns use EnumFormatter through a custom format rather than the raw enum
            // value.
            cl.DisplayFormat.Format = new EnumFormatter();
            cl.MinWidth = 200;
            cl = GridView.Columns[cType.ColumnName];
            cl.DisplayFormat.FormatType = FormatType.Custom;
            cl.DisplayFormat.Format = new EnumFormatter();
            cl.MinWidth = 200;
            // Запрет выбора колонок
            foreach (GridColumn c in GridView.Columns)
            {
                // Users can neither hide a column nor pick one from the customization form, so the
                // column set stays fixed.
                c.OptionsColumn.AllowShowHide = false;
                c.OptionsColumn.ShowInCustomizationForm = false;
            }
            // По ширине
            GridView.BestFitColumns();
            #endregion

            // Флаг загрузки данных
            IsDataLoaded = true;
        }

        /// <summary>
        /// При загрузке формы
        /// </summary>
        public override void OnFormLoad()
        {
            // Column widths are fitted again once the form loads, in addition to the fit at the
            // end of OnLoadData.
            GridView.BestFitColumns();
        }

        /// <summary>
        /// При действии, выполняемом над записью
        /// </summary>
        /// <param name="e"></param>
        protected override void OnAction(VspDataControlActionEventArgs e)
        {
            // In read-only mode every action is ignored, which matches OnSelectionChanged hiding
            // all the buttons.
            if (ReadOnly)
                return;

            switch (e.Action.ActionType)
            {
                case VspDataControlActionEnum.ItemNew:
                    {
                        // The dialog receives the whole Records list and returns the new wrapper,
                        // or something that is not a wrapper (for example null) when nothing is
                        // created. The row is added to the table and the record to Records, so a
                        // later reload still shows it.
                        var r = VspFormManager.OpenForm<VspFormMeasureSchemeOnOffRecord>(ParentForm,
                            VspFormShowTypeEnum.Dialog,
                            VspFormReasonTypeEnum.New,
                            Records)
                            as WrapMeasureSchemeOnOffRecord;
                        if (r != null)
                        {
                            BeginUpdate();
                            var row = Table.NewRow();
                            FillRow(row, r);
                            Table.Rows.Add(row);
                            EndUpdate();
                            Records.Add(r);
                        }
                        break;
                    }
                case VspDataControlActionEnum.ItemOpen:
                    {
                        var rows = GetSelectedDataRows();
                        // Opening needs exactly one selected row. With zero or several rows,
                        // nothing happens.
                        if (rows.Length == 1)
                        {
                            // The record is read back from the hidden object column rather than
                            // rebuilt from the visible cells.
                            var r = rows[0].Field<WrapMeasureSchemeOnOffRecord>(ColumnObject);
                            r = VspFormManager.OpenForm<VspFormMeasureSchemeOnOffRecord>(ParentForm,
                                VspFormShowTypeEnum.Dialog,
                                VspFormReasonTypeEnum.Modify,
                                Records,
                                r)
                                as WrapMeasureSchemeOnOffRecord;
                            if (r != null)
                            {
                                BeginUpdate();
                                // The existing row is refilled in place from the returned wrapper.
                                // Records is not changed here.
                                FillRow(rows[0], r);                                
                                EndUpdate();
                            }
                        }
                        break;
                    }                    
                case VspDataControlActionEnum.ItemDelete:
                    {
                        var rows = GetSelectedDataRows();
                        // The selected rows are taken before asking for confirmation, and nothing
                        // is removed unless the user presses OK.
                        if (XtraMessageBox.Show(ParentForm, "Удалить выбранные элементы?",
                            VspFormManager.AppCaptionName,
                            MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                        {
                            BeginUpdate();
                            foreach (var row in rows)
                            {
                                var r = row.Field<WrapMeasureSchemeOnOffRecord>(ColumnObject);
                                // Deletion is soft. The record stays in Records with IsRemoved
                                // set, and only its grid row is removed.
                                r.IsRemoved = true;                                
                                Table.Rows.Remove(row);
                            }
                            EndUpdate();
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// При изменении выбора
        /// </summary>
        /// <param name="e"></param>
        protected override void OnSelectionChanged(VspDataControlSelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);

            bool isNew = false;
            bool isOpen = false;
            bool isDel = false;
            // In getting mode or read-only mode, all three buttons stay hidden. Otherwise New is
            // always shown. For example, with two rows selected, Delete is shown and Open is
            // hidden.
            if (e.IsGettingMode == false && ReadOnly == false)
            {
                isNew = true;
                // Открыть только при выборе одного объекта
                isOpen = e.SelectedObjects.Length == 1;
                isDel = e.SelectedObjects.Length > 0;
            }

            e.BarSettings[BarItemNew] = BarSetting.SetVisibility(isNew);
            e.BarSettings[BarItemOpen] = BarSetting.SetVisibility(isOpen);
            e.BarSettings[BarItemDelete] = BarSetting.SetVisibility(isDel);
        }
        #endregion

        #region Private methods
        private void FillRow(DataRow row, WrapMeasureSchemeOnOffRecord wrapRecord)
        {
            // A missing PeriodEnd is written as DBNull.Value, because a DataRow cell holds DBNull
            // rather than a C# null.
            row[ColumnObject] = wrapRecord;
            row[cPeriodStart] = wrapRecord.PeriodStart;
            row[cPeriodEnd] = (wrapRecord.PeriodEnd != null) ? (object)wrapRecord.PeriodEnd.Value : DBNull.Value;
            row[cType] = wrapRecord.OnOffType;
            row[cKind] = wrapRecord.OnOffKind;
        }
        #endregion

        #region Dispose
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The designer container is disposed only on an explicit dispose, and then the base
            // class releases its own resources.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }

        #endregion
    }
}
