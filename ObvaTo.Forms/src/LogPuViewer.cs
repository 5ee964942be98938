/*
 * Shows a device journal as a table inside a scheme control. FillData fills the combo from
 * EquipSchemes with every log whose Array.Format is 64. Choosing an entry finds that log and
 * stores its equipment ids. It also rebuilds the table as one date column plus one value column
 * and puts a single value label on the scheme. Each incoming record is passed to GetLogValue or
 * GetArchValue, which split it on underscores, add a row and call Tbl_UpdateData to rebind and
 * format the grid. The start and count boxes are kept inside the log's StartEl..CountEl range, so
 * a log must be chosen before records arrive or the boxes are edited.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using ObvaTo.Data.SpDef;
using ObvaTo.Data.SymbolSchema;

namespace ObvaTo.Forms
{
    /// <summary>
    /// One instance per window. The selected log, its equipment ids, the table and the open viewer
    /// windows are all held in the fields below.
    /// </summary>
    public class LogPuViewer : Form
    {
        /// <summary>
        /// Read by FillData to build the combo and by the combo handler to find the chosen log.
        /// Both skip it when it is null.
        /// </summary>
        public List<EquipSchemes> EquipSchemes = new List<EquipSchemes>();
        /// <summary>
        /// The log chosen in the combo. It is null until an entry matches, and the start, count and
        /// table handlers read its Array bounds.
        /// </summary>
        private PAMelvizaParamItem ParamArch = null;
        /// <summary>
        /// -1 means the count is unset. The combo handler replaces any value ≤ 0 with the whole log
        /// size.
        /// </summary>
        private int ParamCount = -1;
        /// <summary>
        /// -1 means the start is unset. The combo handler raises it to the log's StartEl.
        /// </summary>
        private int ParamStart = -1;
        /// <summary>
        /// Copied from the scheme that holds the chosen log and passed on to schemaControl.
        /// </summary>
        private int EquipAsoiId = -1;
        /// <summary>
        /// Selects the field layout GetLogValue uses to parse a record.
        /// </summary>
        private int EquipTypeId = -1;
        private int EquipId = -1;
        /// <summary>
        /// The exchange-journal window. It is kept only so its position can be reused when it is
        /// opened again.
        /// </summary>
        private ItemViewerLog Journal = null;
        /// <summary>
        /// The list the journal window's grid binds to.
        /// </summary>
        private BindingList<string> RawLogTable = new BindingList<string>();
        /// <summary>
        /// The last value viewer opened from a grid cell. It is closed before the next one opens.
        /// </summary>
        private IItemValueViewer fiveMinuteViewer = null;
        /// <summary>
        /// The table behind the grid. Column 0 is always the date column named
        /// defGlobal.DateTimeName, because it is added first each time the columns are rebuilt.
        /// </summary>
        private DataTable datasource = null;

        /// <summary>
        /// Null until a log is chosen. Both the record parsers and the cell click handler
        /// dereference it.
        /// </summary>
        private SchemaItemLabelValue ParamCurrent = null;
        private string sHostName;
        private int sPort;
        private bool bUseProxy;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label labelLogPu;
        public System.Windows.Forms.ComboBox ComboLogPu;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabelMessage;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabelInfo;
        private System.Windows.Forms.StatusStrip statusStrip;
        private System.Windows.Forms.ToolStrip toolStrip;
        private System.Windows.Forms.ToolStripButton btMomentNow;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton ButtonGetJournal;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripButton printButtonPreview;
        private System.Windows.Forms.ToolStripLabel labelCountEl;
        private System.Windows.Forms.ToolStripTextBox tbCountEl;
        private System.Windows.Forms.ToolStripLabel labelStart;
        private System.Windows.Forms.ToolStripTextBox start;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripLabel labelCount;
        private System.Windows.Forms.ToolStripTextBox count;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        /// <summary>
        /// Hosts the grid as a child control docked to fill it, so resizing the scheme also resizes
        /// the grid.
        /// </summary>
        internal VspSymbolScheme schemaControl;
        internal DevExpress.XtraGrid.GridControl gridControlTbl;
        internal DevExpress.XtraGrid.Views.Grid.GridView gridViewTbl;
        internal DevExpress.XtraGrid.Views.Grid.GridView gridView2;
        /// <summary>
        /// Prints and exports gridControlTbl, as set in InitializeComponent.
        /// </summary>
        public VspPrintHelper PrintHelper;

        #region ' ----- boilerplate -------------------------------------------
        public string HostName { get { return sHostName; } set { sHostName = value; } }
        public int Port { get { return sPort; } set { sPort = value; } }
        public bool UseProxy { get { return bUseProxy; } set { bUseProxy = value; } }
        #endregion

        /// <summary>
        /// Starts with a table that holds only the date column. The grid stays unbound until
        /// Tbl_UpdateData assigns the table.
        /// </summary>
        public LogPuViewer()
        {
            InitializeComponent();

            ParamCount = -1;
            ParamStart = -1;
            EquipAsoiId = -1;
            EquipTypeId = -1;
            EquipId = -1;

            if (datasource == null)
            {
                datasource = new DataTable();
            }
            else
            {
                gridControlTbl.DataSource = null;
                datasource.Dispose();
                datasource = new DataTable();
                gridViewTbl.Columns.Clear();
            }
            // Added first so it becomes column 0, the column Tbl_UpdateData formats as a date.
            datasource.Columns.Add(defGlobal.DateTimeName, typeof(DateTime));
            gridControlTbl.DataSource = null;
        }

        #region ' -------------- Веб-методы --------------------------------------
        /// <summary>
        /// Заполняем данные на форме
        /// </summary>
        public void FillData()
        {
            // Puts the scheme in journal mode and hides all of its date-range pickers and text
            // boxes.
            schemaControl.TypeParams = TypeParam.Jornal;
            schemaControl.dateTimePickerEnd.Visible = false;
            schemaControl.dateTimePickerHome.Visible = false;
            schemaControl.dateTimeText.Visible = false;
            schemaControl.textBoxDateHome.Visible = false;
            schemaControl.textBoxDateEnd.Visible = false;
            // Stays disabled until a log is chosen in the combo.
            btMomentNow.Enabled = false;

            SchemaControl_Resize();

            // Заполняем список архивов
            if (this.EquipSchemes != null)
            {
                // Each entry is "EquipExtraFullName/ParamName", the same text the combo handler
                // rebuilds to find the log. For example, scheme "A" with log "B" gives "A/B". The
                // combo is Sorted, so the display order can differ from the list order.
                for (int i = 0; i < this.EquipSchemes.Count; i++)
                {
                    if ((this.EquipSchemes[i].ParamsLog != null))
                    {
                        for (int j = 0; j < this.EquipSchemes[i].ParamsLog.Count; j++)
                        {
                            if ((this.EquipSchemes[i].ParamsLog[j].Array.Format == 64))
                            {
                                ComboLogPu.Items.Add(String.Concat(this.EquipSchemes[i].EquipExtraFullName, "/", this.EquipSchemes[i].ParamsLog[j].ParamName));

                            }
                        }
                    }
                }
            }

            if (ParamArch != null)
            {
                count.Enabled = true;
                start.Enabled = true;
            }
            count.Enabled = false;
            start.Enabled = false;
            // Clears the left message label and the right-aligned, spring-sized info label.
            SetStatusMessage1("");
            SetStatusMessage2("");
        }

        private void ComboLogPu_IndexChanged(object sender, EventArgs e)
        {
            // Reset first, so a selection with no match leaves ParamArch null and disables the
            // start and count boxes below.
            ParamArch = null;
            // Определяем лог ПУ
            if (this.EquipSchemes != null)
            {
                for (int i = 0; i < this.EquipSchemes.Count; i++)
                {
                    if ((this.EquipSchemes[i].ParamsLog != null))
                    {

                        // The ids are overwritten for every scheme visited. After the break they
                        // belong to the scheme that holds the match.
                        EquipAsoiId = this.EquipSchemes[i].EquipIdAsoi;
                        EquipId = this.EquipSchemes[i].EquipID;
                        EquipTypeId = this.EquipSchemes[i].EquipTypeID;

                        for (int j = 0; j < this.EquipSchemes[i].ParamsLog.Count; j++)
                        {
                            // The combo holds only strings added by FillData, so the cast of
                            // SelectedItem succeeds.
                            if ((string)ComboLogPu.SelectedItem == String.Concat(this.EquipSchemes[i].EquipExtraFullName, "/", this.EquipSchemes[i].ParamsLog[j].ParamName))
                            {
                                ParamArch = this.EquipSchemes[i].ParamsLog[j];
                            }
                            // The first matching log wins. Both breaks stop the search once it is
                            // found.
                            if (ParamArch != null) break;
                        }
                    }
                    if (ParamArch != null) break;
                }
            }

            // A match clears the scheme, grid and table before the new log is set up. Rows from
            // the previous log never stay in the table.
            if (ParamArch != null)
            {
                // Очищаем схему
                schemaControl.RemoveAll(false);
                // Очищаем сетку
                gridControlTbl.DataSource = null;
                gridViewTbl.Columns.Clear();
                // Очищаем таблицу
                datasource.Rows.Clear();
                // Rebuilds the table with exactly two columns, the date and ParamArch.ParamName.
                // GetLogValue writes its cells by these names.
                datasource.Columns.Clear();
                datasource.Columns.Add(defGlobal.DateTimeName, typeof(DateTime));
                datasource.Columns.Add(ParamArch.ParamName);
                // Задаем схемному контролу необходимые параметры.
                schemaControl.SchemaName = (string)ComboLogPu.SelectedItem;
                schemaControl.EquipId = EquipId;
                schemaControl.EquipIdType = EquipTypeId;
                schemaControl.EquipIdAsoi = EquipAsoiId;
                // This is the single label that GetLogValue writes every incoming record through,
                // and the one the cell viewer copies its settings from.
                ParamCurrent = (SchemaItemLabelValue)schemaControl.AddParamLabel(new Point(0, 0), ParamArch, null, null);

                SchemaControl_Resize();
                count.Enabled = true;
                start.Enabled = true;
                // Shows the log's total record count in the read-only box.
                tbCountEl.Text = ParamArch.Array.CountEl.ToString();
                // A count that is unset (≤ 0) or larger than the log is reset to the whole log
                // size. The start is raised to StartEl and pulled inside the log if it lies past
                // its end.
                if (ParamCount <= 0 || (ParamCount >= ParamArch.Array.CountEl))
                {
                    ParamCount = ParamArch.Array.CountEl;
                    // Setting the text fires count_ValueChanged, which runs its own clamping now
                    // that ParamArch is set.
                    count.Text = ParamCount.ToString();
                }
                if (ParamStart < ParamArch.Array.StartEl)
                {
                    ParamStart = ParamArch.Array.StartEl;
                    start.Text = ParamStart.ToString();
                }
                // For example, CountEl 50 and a start of 60 give a start of 49. A start equal to
                // CountEl fails the ">" test and stays as it is.
                if ((ParamStart > ParamArch.Array.CountEl) && (ParamArch.Array.CountEl > 0))
                {
                    ParamStart = ParamArch.Array.CountEl - 1;
                    start.Text = ParamStart.ToString();
                }

                // Requesting and print preview are enabled only once a log is chosen.
                btMomentNow.Enabled = true;
                printButtonPreview.Enabled = true;
            }
            else
            {
                count.Enabled = false;
                start.Enabled = false;
            }
            SetStatusMessage1("");
            SetStatusMessage2("");
            // Moves focus from the combo to the scheme.
            schemaControl.Focus();
        }

        /// <summary>
        /// 5-ти минутки
        /// </summary>
        private void btMomentNow_Click(object c, EventArgs e)
        {
            // Empties the table and rebuilds its columns as the date plus the chosen log's column.
            // With no log chosen, only the date column is rebuilt.
            schemaControl.TypeParams = TypeParam.Jornal;
            gridControlTbl.DataSource = null;
            gridViewTbl.Columns.Clear();
            datasource.Rows.Clear();
            datasource.Columns.Clear();
            datasource.Columns.Add(defGlobal.DateTimeName, typeof(DateTime));
            if (ParamArch != null) datasource.Columns.Add(ParamArch.ParamName);
            // After this call the button is enabled again only when a log is chosen in the combo.
            DisableMomentButton();
        }

        private void SetStatusMessage1(string Message)
        {
            toolStripStatusLabelMessage.Text = Message;
        }
        private void SetStatusMessage2(string Message)
        {
            toolStripStatusLabelInfo.Text = Message;
        }

        private void DisableMomentButton()
        {
            btMomentNow.Enabled = false;
        }

        /// <summary>
        /// Получить приехавшие данные
        /// </summary>
        public void GetLogValue(string newValue)
        {
            // Needs a chosen log. ParamCurrent and ParamArch are dereferenced below, and if either
            // is null the exception goes to the catch and the record is dropped.
            DataRow row = datasource.NewRow();

            try
            {
                // Fields are separated by "_", so a value containing "_" shifts every field after
                // it.
                string[] spliter = { "_" };
                // Split keeps empty fields (StringSplitOptions.None), so every field stays at a
                // fixed index even when a value is blank. All the indexes below rely on that.
                string[] RecordValue = newValue.Split(spliter, StringSplitOptions.None);
                // Each equipment type sends its record with its own field layout. EquipTypeId is
                // the one stored when a log was chosen in the combo. For a type not listed here,
                // the row is still added, with empty (DBNull) cells.
                switch (EquipTypeId)
                {
                    // For example, "a_b_c_v1_v2" splits into five fields. The value becomes "v1 -
                    // v2" and the date is parsed from "c". The record "a_b_c_v" gives just "v".
                    case (int)EquipType.ПУСП:
                    case (int)EquipType.ПУ:
                        {
                            // A four-field record carries only a value, in field 3. Five or more
                            // fields add a second part from field 4, joined as "a - b". With fewer
                            // than four fields the indexing throws and the catch drops the record.
                            if (RecordValue.Length < 5)
                            {
                                ParamCurrent.SetValue(SchemaItemSetValueType.SetValue, RecordValue[3], "", 1, true);
                            }
                            else
                            {
                                ParamCurrent.SetValue(SchemaItemSetValueType.SetValue, RecordValue[3] + " - " + RecordValue[4], "", 1, true);
                            }
                            // The cell takes the value as ParamCurrent formatted it, not the raw
                            // field, so the grid shows the same text as the label.
                            row[ParamArch.ParamName] = ParamCurrent.Value;
                            // Convert.ToDateTime parses with the current culture. Text it can't
                            // read throws and the record is dropped.
                            row[defGlobal.DateTimeName] = Convert.ToDateTime(RecordValue[2]);
                            break;
                        }
                    case (int)EquipType.М60:
                    case (int)EquipType.Счетчик:
                    case (int)EquipType.Профилиграф:
                        {
                            // Only exactly five fields carry data. Any other count sets a fixed
                            // placeholder text and leaves the date cell as DBNull.
                            if (RecordValue.Length == 5)
                            {
                                // When field 1 reads "Корректирована", the date field (3) becomes
                                // part of the shown value and the row's date cell stays empty.
                                if (RecordValue[1] != "Корректирована")
                                {
                                    // For example, "a_b_c_XXXXd_e" gives the value "c - e" and
                                    // parses the date from "d" after "XXXX" is removed.
                                    ParamCurrent.SetValue(SchemaItemSetValueType.SetValue, RecordValue[2] + " - " + RecordValue[4], "", 1, true);
                                    row[ParamArch.ParamName] = ParamCurrent.Value;
                                    // The first four characters of field 3 are dropped before the
                                    // date is parsed.
                                    row[defGlobal.DateTimeName] = Convert.ToDateTime((RecordValue[3] as string).Remove(0, 4));
                                }
                                else
                                {
                                    // Field 3 is shown whole here, because no date is parsed from
                                    // it.
                                    ParamCurrent.SetValue(SchemaItemSetValueType.SetValue, RecordValue[2] + " - " + RecordValue[3] + " - " + RecordValue[4], "", 1, true);
                                    row[ParamArch.ParamName] = ParamCurrent.Value;
                                }
                            }
                            else
                            {
                                ParamCurrent.SetValue(SchemaItemSetValueType.SetValue, "Нет значения", "", 1, true);
                                row[ParamArch.ParamName] = ParamCurrent.Value;
                            }
                            break;
                        }
                    case (int)EquipType.Регистратор:
                    case (int)EquipType.ПУСПСД:
                        {
                            // With fewer than four fields, both value and date are packed into
                            // field 2. The value starts at character 20. The date is characters 2
                            // to 19 (18 characters). For example, a 30-character field gives a
                            // 10-character value and an 18-character date.
                            if (RecordValue.Length < 4)
                            {
                                // Remove(0, 20) throws when field 2 is shorter than 20 characters,
                                // and the record is dropped.
                                ParamCurrent.SetValue(SchemaItemSetValueType.SetValue, (RecordValue[2] as string).Remove(0, 20), "", 1, true);
                                row[ParamArch.ParamName] = ParamCurrent.Value;
                                string sDate = (RecordValue[2] as string).Remove(0, 2);
                                // Keeps only the first 18 characters. A shorter string makes
                                // Remove throw and the record is dropped.
                                sDate = (sDate as string).Remove(18, sDate.Length - 18);
                                row[defGlobal.DateTimeName] = Convert.ToDateTime(sDate);
                            }
                            else
                            {
                                ParamCurrent.SetValue(SchemaItemSetValueType.SetValue, RecordValue[3], "", 1, true);
                                row[ParamArch.ParamName] = ParamCurrent.Value;
                                // Here the date is field 2 without its first two characters, and
                                // the value is field 3.
                                row[defGlobal.DateTimeName] = Convert.ToDateTime((RecordValue[2] as string).Remove(0, 2));
                            }
                            break;
                        }
                    // The value is field 1 and the date is field 2. Field 0 is not read.
                    case (int)EquipType.Энергомонитор:
                        {
                            ParamCurrent.SetValue(SchemaItemSetValueType.SetValue, RecordValue[1], "", 1, true);
                            row[ParamArch.ParamName] = ParamCurrent.Value;
                            row[defGlobal.DateTimeName] = Convert.ToDateTime(RecordValue[2]);
                            break;
                        }
                }

                // Reached only if every parse above succeeded. Any exception skips both the row
                // and the grid refresh, so a bad record leaves the table unchanged.
                datasource.Rows.Add(row);
                // The grid is rebound and its columns best-fitted after every record, not once per
                // batch.
                Tbl_UpdateData();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Получить приехавшие данные
        /// </summary>
        public DateTime GetArchValue(string newValue)
        {
            // DateTime.MinValue is returned when the record can't be parsed, which lets the caller
            // tell that no date was read.
            var date = DateTime.MinValue;
            // Unlike GetLogValue, this fills every non-date column straight from the record fields
            // and doesn't pass through ParamCurrent. The date is built from separate numeric
            // fields.
            DataRow row = datasource.NewRow();

            try
            {
                string[] spliter = { "_" };

                // Очищаем строку данных от имени SCADA.
                newValue = newValue.Replace("С1-27/PUL_PUL5_WUAR:", "");

                string[] RecordValue = newValue.Split(spliter, StringSplitOptions.None);

                // Дату наполняем позже. !!!
                for (int i = 1; i < row.ItemArray.Length; i++)
                {
                    // Column i takes field i + 6. For example, a table with the date plus two
                    // columns and a 9-field record sets column 1 from field 7 and column 2 from
                    // field 8. A column with no matching field stays DBNull.
                    if ((i + 6) < (RecordValue.Length))
                        row[i] = RecordValue[i + 6];
                }

                // Builds "y-m-d h:m:s" from fields 1 to 6. Field 0 is not used for the date.
                // Missing or non-numeric parts throw, and MinValue is returned without adding the
                // row.
                date = Convert.ToDateTime((RecordValue[1] + "-" + RecordValue[2] + "-" + RecordValue[3]
                                           + " " + RecordValue[4] + ":" + RecordValue[5] + ":" + RecordValue[6]));

                // The loop starts at 1, so it never writes column 0. The date column is set only
                // here.
                row[defGlobal.DateTimeName] = date;

                datasource.Rows.Add(row);
                Tbl_UpdateData();
                return date;
            }
            catch (Exception) { return date; }
        }

        /// <summary>
        /// Обновляем данные в таблице
        /// </summary>
        public void Tbl_UpdateData()
        {
            // Rebinding on every update lets the grid pick up columns added to the table since the
            // last call.
            gridControlTbl.DataSource = datasource;

            // Не выполняем обновлений, если таблица пуста.
            if (gridViewTbl.Columns.Count <= 0) return;
            // Begin/End calls batch all format changes into one repaint. The early return above
            // comes before them, so every Begin here is matched by its End below.
            gridViewTbl.BeginDataUpdate();
            gridViewTbl.BeginUpdate();
            // Формат ячейки с Датой
            gridViewTbl.Columns[0].Fixed = FixedStyle.Left;
            // Column 0 is the date column because the table always adds it first.
            gridViewTbl.Columns[0].DisplayFormat.FormatType = FormatType.DateTime;
            // With no log chosen, column 0 keeps whatever format string it had before.
            if (ParamArch != null)
            {
                // Format 63 chooses the date pattern by Period: 0 gives day and minute, 1 gives
                // month, 2 gives year. Format 64, the only one the combo lists, shows time of day
                // only. Other values leave the format string unchanged.
                switch (ParamArch.Array.Format)
                {
                    case 63:
                        {
                            switch (ParamArch.Array.Period)
                            {
                                case 0:
                                    {
                                        gridViewTbl.Columns[0].DisplayFormat.FormatString = "dd.MM.yy HH:mm";
                                        break;
                                    }
                                case 1:
                                    {
                                        gridViewTbl.Columns[0].DisplayFormat.FormatString = "MM.yy";
                                        break;
                                    }
                                case 2:
                                    {
                                        gridViewTbl.Columns[0].DisplayFormat.FormatString = "yy";
                                        break;
                                    }
                            }
                            break;
                        }
                    case 64:
                        {
                            gridViewTbl.Columns[0].DisplayFormat.FormatString = "HH:mm:ss";
                            break;
                        }
                }
            }
            gridViewTbl.Columns[0].OptionsColumn.AllowMove = false;
            gridViewTbl.Columns[0].OptionsColumn.AllowEdit = false;
            gridViewTbl.Columns[0].OptionsColumn.AllowIncrementalSearch = false;
            gridViewTbl.Columns[0].OptionsFilter.AllowAutoFilter = false;
            gridViewTbl.Columns[0].OptionsFilter.AllowFilter = false;
            // Every column, the date column included, is made read-only, fixed in place and
            // unfilterable, so the grid only shows received records.
            for (int i = 0; i < gridViewTbl.Columns.Count; i++)
            {
                gridViewTbl.Columns[i].OptionsColumn.AllowMove = false;
                gridViewTbl.Columns[i].OptionsColumn.AllowEdit = false;
                gridViewTbl.Columns[i].OptionsColumn.AllowIncrementalSearch = false;
                gridViewTbl.Columns[i].OptionsFilter.AllowAutoFilter = false;
                gridViewTbl.Columns[i].OptionsFilter.AllowFilter = false;
            }
            gridViewTbl.EndDataUpdate();
            // Fitting runs after EndDataUpdate, so the widths are measured on the rows just added.
            gridViewTbl.BestFitColumns();
            // Closes the BeginUpdate opened above. It must stay last so the best-fit widths are
            // painted in one pass.
            gridViewTbl.EndUpdate();
        }
        #endregion

        #region ' -------------- Методы формы ------------------------------------

        /// <summary>
        /// Событие закрытия формы
        /// </summary>
        private void PowerMoni_FormClosing(object c, FormClosingEventArgs e)
        {
        }

        /// <summary>
        /// Событие изменения размеров формы
        /// </summary>
        private void PowerMoni_SizeChanged(object c, EventArgs e)
        {
            // Wired to ResizeEnd, so the layout is recalculated once a resize drag ends, not on
            // every step of it.
            SchemaControl_Resize();
        }

        private void statusStrip_Move(object c, EventArgs e)
        {
            // The StatusStrip docks at the bottom by default, so it moves whenever the form's
            // height changes. This keeps the scheme ending just above it.
            SchemaControl_Resize();
        }

        /// <summary>
        /// Событие ресайза схемного контрола.
        /// </summary>
        private void SchemaControl_Resize()
        {
            // For example, with the status strip at top 601, the scheme at top 55 and a client
            // width of 842, the scheme gets height 545 and width 841.
            schemaControl.Left = 0;
            // Fills the space from the control's top down to one pixel above the status strip.
            // BringToFront keeps the strip visible if the two overlap.
            schemaControl.Height = statusStrip.Top - schemaControl.Top - 1;
            schemaControl.Width = ClientSize.Width - 1;
            statusStrip.BringToFront();
        }

        private void bPrintPreview_Click(object c, EventArgs e)
        {
        }

        /// <summary>
        /// Start
        /// </summary>
        private void start_ValueChanged(object c, EventArgs e)
        {
            try
            {
                // TextChanged fires on every keystroke. Setting start.Text below fires this
                // handler again, but the value is already clamped, so the second pass changes
                // nothing. Non-numeric text falls to the catch and is reset to StartEl.
                ParamStart = int.Parse(start.Text);
                // A start at or above CountEl is set to CountEl. For example, CountEl 100 and a
                // typed 120 give 100.
                if (ParamStart >= ParamArch.Array.CountEl)
                {
                    ParamStart = ParamArch.Array.CountEl;
                    start.Text = ParamStart.ToString();
                }

                if (ParamStart < ParamArch.Array.StartEl)
                {
                    ParamStart = ParamArch.Array.StartEl;
                    start.Text = ParamStart.ToString();
                }

                // Keeps Start + Count within CountEl by shrinking the count. For example, CountEl
                // 100, start 90 and count 20 give a count of 10.
                if ((ParamStart + ParamCount) >= (ParamArch.Array.CountEl))
                {
                    ParamCount = ParamArch.Array.CountEl - ParamStart;
                    // This fires count_ValueChanged. Because start plus count now equals CountEl,
                    // its own check sets the start to the same value, so the two handlers stop
                    // there.
                    count.Text = ParamCount.ToString();
                }
            }
            catch (Exception)
            {
                // Empty or non-numeric text resets the box to StartEl. That fires this handler
                // again, now with a number.
                start.Text = ParamArch.Array.StartEl.ToString();
            }
        }

        /// <summary>
        /// Count
        /// </summary>
        private void count_ValueChanged(object c, EventArgs e)
        {
            try
            {
                ParamCount = int.Parse(count.Text);
                // A count above CountEl is cut to CountEl, unless CountEl is 0 or less. For
                // example, CountEl 100 and a typed 150 give 100.
                if (ParamCount > ParamArch.Array.CountEl && (ParamArch.Array.CountEl > 0))
                {
                    count.Text = ParamArch.Array.CountEl.ToString();
                    ParamCount = ParamArch.Array.CountEl;
                }

                // Here the start is moved back instead of shrinking the count. For example,
                // CountEl 100, count 30 and start 80 give a start of 70. The check that follows
                // then lifts the start to StartEl if it went below it.
                if ((ParamStart + ParamCount) >= (ParamArch.Array.CountEl) && (ParamArch.Array.CountEl > 0))
                {
                    ParamStart = ParamArch.Array.CountEl - ParamCount; ;
                    start.Text = ParamStart.ToString();
                }

                // Continuing the example, with StartEl 1, a count of 100 first moves the start to
                // 0, and this check then lifts it to 1.
                if (ParamStart < ParamArch.Array.StartEl)
                {
                    ParamStart = ParamArch.Array.StartEl;
                    start.Text = ParamStart.ToString();
                }
            }
            catch
            {
                // Empty or non-numeric text resets the count to the whole log size.
                count.Text = ParamArch.Array.CountEl.ToString();
            }
        }

        /// <summary>
        /// Нажатие кнопки журнала
        /// </summary>
        private void ButtonGetJournal_Click(object c, EventArgs e)
        {
            int _top = -1;
            int _left = -1;

            // The previous journal's position is reused, so reopening it doesn't move the window.
            // -1/-1 means a first opening, placed 35 px inside the scheme area.
            if (Journal != null)
            {
                _top = Journal.Top;
                _left = Journal.Left;
                Journal.Dispose();
                Journal.Close();
            }

            // A new window is made on each click. The position read above is the only thing
            // carried over.
            Journal = new ItemViewerLog();
            // The journal binds to the shared RawLogTable list, so it sees entries added while it
            // is open.
            Journal.gridControlView.DataSource = RawLogTable;
            // The journal window takes this form's caption.
            Journal.Text = this.Text;

            if (_top == -1 && _left == -1)
            {
                Journal.Top = this.Top + schemaControl.Top + 35;
                Journal.Left = this.Left + schemaControl.Left + 35;
            }
            else
            {
                Journal.Top = _top;
                Journal.Left = _left;
            }
            // Shown modelessly, owned by the parent, so the log window stays usable while the
            // journal is open.
            Journal.Show(this.Parent);
        }

        private void PrintPowerMoni_BeforeCreatDocument(object c, EventArgs e)
        {

        }

        private void PrintPowerMoni_AfterCreatDocument(object c, EventArgs e)
        {

        }

        private void NzPrint_BeforeCreatDocument(object c, EventArgs e)
        {
            // The export name is the scheme name, which is the selected combo text, passed through
            // FileHelper.GetCorrectFileName.
            PrintHelper.ExportFileName = FileHelper.GetCorrectFileName(schemaControl.SchemaName);
        }

        /// <summary>
        /// Задает вьюверу посмотреть запись в текущем режиме.
        /// </summary>
        private void gridViewTbl_RowCellClick(object c, RowCellClickEventArgs e)
        {
            // Empty cells open no viewer.
            if (e.CellValue == null)
            {
                return;
            }

            // Copies the label's settings so the viewer formats the value the same way. The cell
            // text is turned back into an unformatted value.
            SchemaItemLabelValue item = new SchemaItemLabelValue();
            // The new item copies the base, style, label and value-label settings from
            // ParamCurrent, so it needs a chosen log.
            schemaControl.CopyPropertiesForItem(item, ParamCurrent);
            schemaControl.CopyPropertiesForItem_Style(item, ParamCurrent);
            schemaControl.CopyPropertiesForItemLabel(item, ParamCurrent);
            schemaControl.CopyPropertiesForItemLabelValue(item, ParamCurrent);

            // item.Format was copied just above, so the copies must come before this conversion of
            // the cell text.
            item.Value =
                ParamCurrent.GetUnFormatedValue(SchemaItemStatus.ShowValue, item.Format, e.CellValue.ToString());
            item.ItemStatus = SchemaItemStatus.ShowValue;

            // Only one value viewer is kept open; the earlier one is closed before a new one is
            // shown.
            if (fiveMinuteViewer != null)
                fiveMinuteViewer.Close();

            // The viewer is shown with this form as its owner, and the item is handed to it
            // afterwards.
            fiveMinuteViewer = new ItemViewerBinary();
            fiveMinuteViewer.Show(this);
            fiveMinuteViewer.SchemaItem = item;
        }
        #endregion

        /// <summary>
        /// Disposes the designer container when disposing is true, then lets the base form release
        /// the rest.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls and wires their events. The combo's SelectedIndexChanged goes to
        /// ComboLogPu_IndexChanged and the start and count boxes' TextChanged go to their clamping
        /// handlers. The grid is placed inside the scheme control, and the form's ResizeEnd goes to
        /// PowerMoni_SizeChanged.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LogPuViewer));
            this.labelLogPu = new System.Windows.Forms.Label();
            this.ComboLogPu = new System.Windows.Forms.ComboBox();
            this.toolStripStatusLabelMessage = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabelInfo = new System.Windows.Forms.ToolStripStatusLabel();
            this.statusStrip = new System.Windows.Forms.StatusStrip();
            this.toolStrip = new System.Windows.Forms.ToolStrip();
            this.btMomentNow = new System.Windows.Forms.ToolStripButton();
            this.printButtonPreview = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.ButtonGetJournal = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.labelStart = new System.Windows.Forms.ToolStripLabel();
            this.start = new System.Windows.Forms.ToolStripTextBox();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.labelCount = new System.Windows.Forms.ToolStripLabel();
            this.count = new System.Windows.Forms.ToolStripTextBox();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.labelCountEl = new System.Windows.Forms.ToolStripLabel();
            this.tbCountEl = new System.Windows.Forms.ToolStripTextBox();
            this.schemaControl = new VspSymbolScheme();
            this.gridControlTbl = new DevExpress.XtraGrid.GridControl();
            this.gridViewTbl = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridView2 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.PrintHelper = new VspPrintHelper();
            this.statusStrip.SuspendLayout();
            this.toolStrip.SuspendLayout();
            this.schemaControl.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridControlTbl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewTbl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView2)).BeginInit();
            this.SuspendLayout();
            // 
            // labelLogPu
            // 
            this.labelLogPu.AutoSize = true;
            this.labelLogPu.Location = new System.Drawing.Point(12, 31);
            this.labelLogPu.Name = "labelLogPu";
            this.labelLogPu.Size = new System.Drawing.Size(95, 13);
            this.labelLogPu.TabIndex = 44;
            this.labelLogPu.Text = "Журнал прибора:";
            // 
            // ComboLogPu
            // 
            this.ComboLogPu.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ComboLogPu.FormattingEnabled = true;
            this.ComboLogPu.Location = new System.Drawing.Point(113, 28);
            this.ComboLogPu.Name = "ComboLogPu";
            this.ComboLogPu.Size = new System.Drawing.Size(717, 21);
            this.ComboLogPu.Sorted = true;
            this.ComboLogPu.TabIndex = 1;
            this.ComboLogPu.SelectedIndexChanged += new System.EventHandler(this.ComboLogPu_IndexChanged);
            // 
            // toolStripStatusLabelMessage
            // 
            this.toolStripStatusLabelMessage.Name = "toolStripStatusLabelMessage";
            this.toolStripStatusLabelMessage.Size = new System.Drawing.Size(19, 17);
            this.toolStripStatusLabelMessage.Text = "";
            // 
            // toolStripStatusLabelInfo
            // 
            this.toolStripStatusLabelInfo.Name = "toolStripStatusLabelInfo";
            this.toolStripStatusLabelInfo.Size = new System.Drawing.Size(808, 17);
            this.toolStripStatusLabelInfo.Spring = true;
            this.toolStripStatusLabelInfo.Text = "";
            this.toolStripStatusLabelInfo.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // statusStrip
            // 
            this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabelMessage,
            this.toolStripStatusLabelInfo});
            this.statusStrip.Location = new System.Drawing.Point(0, 601);
            this.statusStrip.Name = "statusStrip";
            this.statusStrip.Size = new System.Drawing.Size(842, 22);
            this.statusStrip.TabIndex = 47;
            this.statusStrip.Text = "statusStrip";
            this.statusStrip.Move += new System.EventHandler(this.statusStrip_Move);
            // 
            // toolStrip
            // 
            this.toolStrip.Dock = System.Windows.Forms.DockStyle.None;
            this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btMomentNow,
            this.printButtonPreview,
            this.toolStripSeparator1,
            this.ButtonGetJournal,
            this.toolStripSeparator2,
            this.labelStart,
            this.start,
            this.toolStripSeparator3,
            this.labelCount,
            this.count,
            this.toolStripSeparator4,
            this.labelCountEl,
            this.tbCountEl});
            this.toolStrip.Location = new System.Drawing.Point(140, 0);
            this.toolStrip.Name = "toolStrip";
            this.toolStrip.Size = new System.Drawing.Size(568, 25);
            this.toolStrip.TabIndex = 0;
            // 
            // btMomentNow
            // 
            this.btMomentNow.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btMomentNow.Image = ((System.Drawing.Image)(resources.GetObject("btMomentNow.Image")));
            this.btMomentNow.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btMomentNow.Name = "btMomentNow";
            this.btMomentNow.Size = new System.Drawing.Size(23, 22);
            this.btMomentNow.Text = "Запросить журнал";
            this.btMomentNow.ToolTipText = "Запросить журнал";
            this.btMomentNow.Click += new System.EventHandler(this.btMomentNow_Click);
            // 
            // printButtonPreview
            // 
            this.printButtonPreview.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.printButtonPreview.Enabled = false;
            this.printButtonPreview.Image = ((System.Drawing.Image)(resources.GetObject("printButtonPreview.Image")));
            this.printButtonPreview.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.printButtonPreview.Name = "printButtonPreview";
            this.printButtonPreview.Size = new System.Drawing.Size(23, 22);
            this.printButtonPreview.Text = "Предварительный просмотр";
            this.printButtonPreview.Click += new System.EventHandler(this.bPrintPreview_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // ButtonGetJournal
            // 
            this.ButtonGetJournal.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.ButtonGetJournal.Image = ((System.Drawing.Image)(resources.GetObject("ButtonGetJournal.Image")));
            this.ButtonGetJournal.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.ButtonGetJournal.Name = "ButtonGetJournal";
            this.ButtonGetJournal.Size = new System.Drawing.Size(23, 22);
            this.ButtonGetJournal.Text = "Журнал обмена";
            this.ButtonGetJournal.Click += new System.EventHandler(this.ButtonGetJournal_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 25);
            // 
            // labelStart
            // 
            this.labelStart.Name = "labelStart";
            this.labelStart.Size = new System.Drawing.Size(104, 22);
            this.labelStart.Text = "Начальная запись:";
            this.labelStart.ToolTipText = "Номер начальной записи";
            // 
            // start
            // 
            this.start.Name = "start";
            this.start.Size = new System.Drawing.Size(50, 25);
            this.start.ToolTipText = "Номер начальной записи";
            this.start.TextChanged += new System.EventHandler(this.start_ValueChanged);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(6, 25);
            // 
            // labelCount
            // 
            this.labelCount.Name = "labelCount";
            this.labelCount.Size = new System.Drawing.Size(117, 22);
            this.labelCount.Text = "Количество записей:";
            // 
            // count
            // 
            this.count.Name = "count";
            this.count.Size = new System.Drawing.Size(50, 25);
            this.count.ToolTipText = "Количество запрашиваемых записей";
            this.count.TextChanged += new System.EventHandler(this.count_ValueChanged);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(6, 25);
            // 
            // labelCountEl
            // 
            this.labelCountEl.Name = "labelCountEl";
            this.labelCountEl.Size = new System.Drawing.Size(88, 22);
            this.labelCountEl.Text = "Всего записей:";
            // 
            // tbCountEl
            // 
            this.tbCountEl.Enabled = false;
            this.tbCountEl.Name = "tbCountEl";
            this.tbCountEl.Size = new System.Drawing.Size(50, 25);
            this.tbCountEl.ToolTipText = "Количество записей в журнале";
            // 
            // schemaControl
            // 
            this.schemaControl.AutoLoadWhile = false;
            this.schemaControl.AutoScrollMargin = new System.Drawing.Size(5, 5);
            this.schemaControl.AutoScrollMinSize = new System.Drawing.Size(5, 5);
            this.schemaControl.AutoUpdateArch = true;
            this.schemaControl.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.schemaControl.Controls.Add(this.gridControlTbl);
            this.schemaControl.CountDay = 31;
            this.schemaControl.CountRetry = 3;
            this.schemaControl.EditMode = false;
            this.schemaControl.EquipId = -1;
            this.schemaControl.EquipIdAsoi = -1;
            this.schemaControl.EquipIdType = -1;
            this.schemaControl.GridSize = 5;
            this.schemaControl.Location = new System.Drawing.Point(12, 55);
            this.schemaControl.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            this.schemaControl.LookAndFeel.UseDefaultLookAndFeel = false;
            this.schemaControl.LookAndFeel.UseWindowsXPTheme = true;
            this.schemaControl.MaxRequestSetStepCount = 3;
            this.schemaControl.Name = "schemaControl";
            this.schemaControl.Remark = "";
            this.schemaControl.SchemaFileName = "";
            this.schemaControl.SchemaInitDirectory = "";
            this.schemaControl.SchemaName = "";
            this.schemaControl.ServerPause = 0;
            this.schemaControl.Size = new System.Drawing.Size(818, 543);
            this.schemaControl.SQLConnectionString = "";
            this.schemaControl.TabIndex = 2;
            this.schemaControl.TypeParams = TypeParam.ArchDay;
            this.schemaControl.UseGrid = false;
            // 
            // gridControlTbl
            // 
            this.gridControlTbl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridControlTbl.EmbeddedNavigator.AccessibleName = "";
            this.gridControlTbl.EmbeddedNavigator.Appearance.BackColor = System.Drawing.Color.White;
            this.gridControlTbl.EmbeddedNavigator.Appearance.BackColor2 = System.Drawing.Color.White;
            this.gridControlTbl.EmbeddedNavigator.Appearance.BorderColor = System.Drawing.Color.White;
            this.gridControlTbl.EmbeddedNavigator.Appearance.ForeColor = System.Drawing.Color.White;
            this.gridControlTbl.EmbeddedNavigator.Appearance.Options.UseBackColor = true;
            this.gridControlTbl.EmbeddedNavigator.Appearance.Options.UseBorderColor = true;
            this.gridControlTbl.EmbeddedNavigator.Appearance.Options.UseForeColor = true;
            this.gridControlTbl.EmbeddedNavigator.Text = " ";
            this.gridControlTbl.Location = new System.Drawing.Point(0, 0);
            this.gridControlTbl.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            this.gridControlTbl.LookAndFeel.UseDefaultLookAndFeel = false;
            this.gridControlTbl.LookAndFeel.UseWindowsXPTheme = true;
            this.gridControlTbl.MainView = this.gridViewTbl;
            this.gridControlTbl.Name = "gridControlTbl";
            this.gridControlTbl.Size = new System.Drawing.Size(818, 543);
            this.gridControlTbl.TabIndex = 44;
            this.gridControlTbl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridViewTbl,
            this.gridView2});
            // 
            // gridViewTbl
            // 
            this.gridViewTbl.Appearance.Empty.BackColor = System.Drawing.Color.Silver;
            this.gridViewTbl.Appearance.Empty.Options.UseBackColor = true;
            this.gridViewTbl.Appearance.FooterPanel.BackColor2 = System.Drawing.Color.FromArgb(224, 224, 224);
            this.gridViewTbl.Appearance.FooterPanel.BorderColor = System.Drawing.Color.Black;
            this.gridViewTbl.Appearance.FooterPanel.Options.UseBackColor = true;
            this.gridViewTbl.Appearance.FooterPanel.Options.UseBorderColor = true;
            this.gridViewTbl.Appearance.FooterPanel.Options.UseFont = true;
            this.gridViewTbl.Appearance.FooterPanel.Options.UseForeColor = true;
            this.gridViewTbl.Appearance.FooterPanel.Options.UseTextOptions = true;
            this.gridViewTbl.Appearance.FooterPanel.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.gridViewTbl.Appearance.FooterPanel.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.gridViewTbl.Appearance.HeaderPanel.BorderColor = System.Drawing.Color.Black;
            this.gridViewTbl.Appearance.HeaderPanel.Options.UseBorderColor = true;
            this.gridViewTbl.Appearance.HeaderPanel.Options.UseTextOptions = true;
            this.gridViewTbl.Appearance.HeaderPanel.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.gridViewTbl.Appearance.HeaderPanel.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.gridViewTbl.Appearance.HeaderPanel.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            this.gridViewTbl.Appearance.Row.BackColor = System.Drawing.Color.Silver;
            this.gridViewTbl.Appearance.Row.Options.UseBackColor = true;
            this.gridViewTbl.Appearance.ViewCaption.Options.UseTextOptions = true;
            this.gridViewTbl.Appearance.ViewCaption.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.gridViewTbl.Appearance.ViewCaption.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            this.gridViewTbl.AppearancePrint.EvenRow.Options.UseBackColor = true;
            this.gridViewTbl.AppearancePrint.EvenRow.Options.UseBorderColor = true;
            this.gridViewTbl.AppearancePrint.EvenRow.Options.UseFont = true;
            this.gridViewTbl.AppearancePrint.OddRow.Options.UseBackColor = true;
            this.gridViewTbl.AppearancePrint.OddRow.Options.UseBorderColor = true;
            this.gridViewTbl.AppearancePrint.OddRow.Options.UseFont = true;
            this.gridViewTbl.FixedLineWidth = 3;
            this.gridViewTbl.GridControl = this.gridControlTbl;
            this.gridViewTbl.GroupFooterShowMode = DevExpress.XtraGrid.Views.Grid.GroupFooterShowMode.Hidden;
            this.gridViewTbl.Name = "gridViewTbl";
            this.gridViewTbl.OptionsBehavior.AllowAddRows = DevExpress.Utils.DefaultBoolean.True;
            this.gridViewTbl.OptionsBehavior.AllowDeleteRows = DevExpress.Utils.DefaultBoolean.True;
            this.gridViewTbl.OptionsCustomization.AllowFilter = false;
            this.gridViewTbl.OptionsCustomization.AllowGroup = false;
            this.gridViewTbl.OptionsCustomization.AllowQuickHideColumns = false;
            this.gridViewTbl.OptionsCustomization.AllowSort = false;
            this.gridViewTbl.OptionsFilter.AllowColumnMRUFilterList = false;
            this.gridViewTbl.OptionsFilter.AllowFilterEditor = false;
            this.gridViewTbl.OptionsFilter.AllowMRUFilterList = false;
            this.gridViewTbl.OptionsFind.AllowFindPanel = false;
            this.gridViewTbl.OptionsFind.HighlightFindResults = false;
            this.gridViewTbl.OptionsFind.ShowCloseButton = false;
            this.gridViewTbl.OptionsMenu.EnableColumnMenu = false;
            this.gridViewTbl.OptionsMenu.EnableFooterMenu = false;
            this.gridViewTbl.OptionsMenu.EnableGroupPanelMenu = false;
            this.gridViewTbl.OptionsMenu.ShowAutoFilterRowItem = false;
            this.gridViewTbl.OptionsMenu.ShowDateTimeGroupIntervalItems = false;
            this.gridViewTbl.OptionsMenu.ShowGroupSortSummaryItems = false;
            this.gridViewTbl.OptionsPrint.AutoWidth = false;
            this.gridViewTbl.OptionsPrint.UsePrintStyles = true;
            this.gridViewTbl.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.gridViewTbl.OptionsSelection.EnableAppearanceFocusedRow = false;
            this.gridViewTbl.OptionsSelection.EnableAppearanceHideSelection = false;
            this.gridViewTbl.OptionsSelection.MultiSelect = true;
            this.gridViewTbl.OptionsSelection.MultiSelectMode = DevExpress.XtraGrid.Views.Grid.GridMultiSelectMode.CellSelect;
            this.gridViewTbl.OptionsSelection.UseIndicatorForSelection = false;
            this.gridViewTbl.OptionsView.ColumnAutoWidth = false;
            this.gridViewTbl.OptionsView.ShowDetailButtons = false;
            this.gridViewTbl.OptionsView.ShowFilterPanelMode = DevExpress.XtraGrid.Views.Base.ShowFilterPanelMode.Never;
            this.gridViewTbl.OptionsView.ShowFooter = true;
            this.gridViewTbl.OptionsView.ShowGroupExpandCollapseButtons = false;
            this.gridViewTbl.OptionsView.ShowGroupPanel = false;
            this.gridViewTbl.OptionsView.ShowIndicator = false;
            this.gridViewTbl.OptionsView.ShowViewCaption = true;
            this.gridViewTbl.ShowButtonMode = DevExpress.XtraGrid.Views.Base.ShowButtonModeEnum.ShowAlways;
            this.gridViewTbl.ViewCaption = " ";
            this.gridViewTbl.RowCellClick += new DevExpress.XtraGrid.Views.Grid.RowCellClickEventHandler(this.gridViewTbl_RowCellClick);
            // 
            // gridView2
            // 
            this.gridView2.GridControl = this.gridControlTbl;
            this.gridView2.Name = "gridView2";
            this.gridView2.OptionsFilter.AllowColumnMRUFilterList = false;
            this.gridView2.OptionsFilter.AllowFilterEditor = false;
            this.gridView2.OptionsFilter.AllowMRUFilterList = false;
            this.gridView2.OptionsFind.AllowFindPanel = false;
            // 
            // PrintHelper
            // 
            this.PrintHelper.AutoFitToPagesWidth = 1;
            this.PrintHelper.Bottom = 9.91;
            this.PrintHelper.Component = this.gridControlTbl;
            this.PrintHelper.ExportFileName = null;
            this.PrintHelper.FontFooter = new System.Drawing.Font("Arial", 10F);
            this.PrintHelper.FontHeader = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold);
            this.PrintHelper.Landscape = true;
            this.PrintHelper.Left = 20.07;
            this.PrintHelper.PaperKind = System.Drawing.Printing.PaperKind.A4;
            this.PrintHelper.ReportFooter = null;
            this.PrintHelper.ReportHeader = null;
            this.PrintHelper.Right = 9.91;
            this.PrintHelper.ScaleFactor = 100F;
            this.PrintHelper.Top = 9.91;
            this.PrintHelper.BeforeCreatDocument += new System.EventHandler(this.PrintPowerMoni_BeforeCreatDocument);
            this.PrintHelper.AfterCreatDocument += new System.EventHandler(this.PrintPowerMoni_AfterCreatDocument);
            // 
            // LogPuViewer
            // 
            this.ClientSize = new System.Drawing.Size(842, 623);
            this.Controls.Add(this.toolStrip);
            this.Controls.Add(this.statusStrip);
            this.Controls.Add(this.schemaControl);
            this.Controls.Add(this.labelLogPu);
            this.Controls.Add(this.ComboLogPu);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(850, 650);
            this.Name = "LogPuViewer";
            this.Text = "Журнал прибора учёта";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.PowerMoni_FormClosing);
            this.ResizeEnd += new System.EventHandler(this.PowerMoni_SizeChanged);
            this.statusStrip.ResumeLayout(false);
            this.statusStrip.PerformLayout();
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            this.schemaControl.ResumeLayout(false);
            this.schemaControl.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridControlTbl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewTbl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView2)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
