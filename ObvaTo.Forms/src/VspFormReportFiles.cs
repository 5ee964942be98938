/*
 * Lists stored report files in a grid backed by a DataTable and lets the user open, delete, print
 * or export them as a background batch. The list is narrowed by data type, period, the user's
 * reports and an optional set of schemes and equips. OnLoadData creates the form's Session, sets
 * the defaults, fills the table once through FillData and then subscribes to data events. FillData
 * and drag-drop both query through LoadReportFiles and merge the results with UpdateDataRows and
 * FillDataRow, inside BeginUpdate/EndUpdate. A run is started by barRead_ItemClick, which stores a
 * work object in the work field; worker_Work processes it on the worker's thread, and
 * worker_ProgressChanged and worker_Complete write item states back into the rows through
 * UpdateState. The reportObjects, selected types and period, and workReportParameters fields
 * persist between refreshes and runs.
 */
using DevExpress.Data;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraReports.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Guardant;
using ObvaTo.Services;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms
{
    /// <summary>
    /// Members used here but not declared here, such as Session, Params, IsDataLoaded, BeginUpdate,
    /// EndUpdate and RaiseSelectionChanged, come from VspDataForm or its helpers; this class
    /// overrides the On* hooks that those members call.
    /// </summary>
    public class VspFormReportFiles : VspDataForm
    {
        #region Fields

        /// <summary>
        /// Holds the batch built by the last run, and stays null until the first run. It is kept
        /// after the run ends, so UpdateWorkItems can write final states back after a stop or on
        /// completion.
        /// </summary>
        private VspFormReportFilesWork work;

        /// <summary>
        /// These are indexes into imageCollection: 3 is Status_Ok and 4 is Status_Warning, in the
        /// order built in InitializeComponent.
        /// </summary>
        private int imageOk = 3;
        private int imageWarning = 4;

        /// <summary>
        /// Maps a scheme system type to an image index. The HeatMeter variants share the images of
        /// One, Two and Three, and types missing from this map fall back to 18 in GetIconIndex.
        /// </summary>
        private Dictionary<SchemeSystemTypeEnum, int> schemeIcons = new Dictionary<SchemeSystemTypeEnum, int>();

        /// <summary>
        /// Holds the object restriction for queries. A null value means no restriction, and a set
        /// limits results to its schemes and equips. Drag-drop adds to this set, removal events
        /// shrink it, and a non-null set that becomes empty closes the form.
        /// </summary>
        private HashSet<ReportObject> reportObjects;
        /// <summary>
        /// These values are captured by FillData from the toolbar editors. LoadReportFiles reads
        /// these fields rather than the live editors, so the editor values and the queried values
        /// can differ until the next Refresh.
        /// </summary>
        private List<ReportDataSourceEnum> selectedDataSources;
        private DateTime selectedTimeStart;
        private DateTime selectedTimeEnd;

        /// <summary>
        /// This table backs the grid. Most of its columns hold display values. The Object column
        /// holds the DbReportFile itself, and rows are found by passing that file to
        /// table.Rows.Find.
        /// </summary>
        private DataTable table;
        private DataColumn cErrorIcon;
        private DataColumn cError;
        private DataColumn cReportIcon;
        private DataColumn cObjectIcon;
        private DataColumn cReportName;
        private DataColumn cReportTaskName;
        private DataColumn cState;
        private DataColumn cDataSource;
        private DataColumn cTimeStart;
        private DataColumn cTimeEnd;
        private DataColumn cSignName;

        /// <summary>
        /// Holds the print or export settings from the parameters dialog, and stays null until a
        /// run or Settings confirms the dialog. Each run passes it to a new work object, and
        /// worker_Work clones it for each item.
        /// </summary>
        private ReportParameters workReportParameters;

        /// <summary>
        /// Loaded once in OnLoadData and read on the UI thread. It decides whether the signer
        /// column is visible and whether FillDataRow writes signer names.
        /// </summary>
        private VspLicense vspLicense;

        #endregion

        #region Designer Fields

        private System.ComponentModel.IContainer components;
        private DevExpress.XtraBars.BarManager barManager;
        private DevExpress.XtraBars.Bar bar1;
        private DevExpress.XtraBars.BarButtonItem barReadSelected;
        private DevExpress.XtraBars.BarButtonItem barStop;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.Utils.ImageCollection imageCollection;
        /// <summary>
        /// The constructor points ColumnObject and ColumnName at table columns. GetObject and the
        /// grid's object lookups read the file through ColumnObject.
        /// </summary>
        private VspGridControl gridControl;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView;
        private DevExpress.XtraGrid.Columns.GridColumn colErrorIcon;
        private DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox ErrorImageComboBox;
        private DevExpress.XtraGrid.Columns.GridColumn colObjectName;
        private DevExpress.XtraGrid.Columns.GridColumn colState;
        private DevExpress.XtraBars.BarAndDockingController barAndDockingController;
        private DevExpress.XtraBars.Bar bar2;
        private DevExpress.XtraBars.BarStaticItem BarItemStatus;
        private DevExpress.XtraBars.BarEditItem barStatusProgress;
        private DevExpress.XtraEditors.Repository.RepositoryItemProgressBar repositoryItemProgressBar1;
        private DevExpress.XtraBars.BarButtonItem barCleanData;
        private DevExpress.Utils.ToolTipController toolTipController1;
        private DevExpress.XtraBars.BarButtonItem barRemove;
        private DevExpress.XtraBars.BarButtonItem barReadAll;
        private DevExpress.XtraBars.PopupMenu popupMenu1;
        private DevExpress.XtraGrid.Columns.GridColumn colReportName;
        private DevExpress.XtraBars.BarButtonItem barButtonItem1;
        private DevExpress.XtraBars.BarButtonItem barButtonItem2;
        /// <summary>
        /// Runs batches in the background. Its Work event is handled by worker_Work, its progress
        /// and completion by worker_ProgressChanged and worker_Complete, and its IsWork flag gates
        /// most toolbar actions of the form.
        /// </summary>
        private ObvaTo.VspThread worker;
        private DevExpress.XtraBars.BarButtonItem barShowReport;
        private DevExpress.XtraGrid.Columns.GridColumn colTimeStart;
        private DevExpress.XtraGrid.Columns.GridColumn colTimeEnd;
        private DevExpress.XtraBars.BarEditItem barTimeStart;
        private VspDateEditRepositoryItem editTimeStart;
        private DevExpress.XtraBars.BarEditItem barTimeEnd;
        private VspDateEditRepositoryItem editTimeEnd;
        private DevExpress.XtraBars.BarEditItem barDataSource;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckedComboBoxEdit editDataSource;
        private DevExpress.XtraBars.BarButtonItem barRefresh;
        private DevExpress.XtraGrid.Columns.GridColumn colDataSource;
        private DevExpress.XtraGrid.Columns.GridColumn colReportIcon;
        private DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox ReportImageComboBox;
        private DevExpress.XtraGrid.Columns.GridColumn colObjectIcon;
        private DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox ObjectImageComboBox;
        private DevExpress.XtraBars.BarButtonItem barSettings;
        private DevExpress.XtraBars.BarButtonItem barFilter;
        private DevExpress.XtraGrid.Columns.GridColumn colSignName;
        private DevExpress.XtraGrid.Columns.GridColumn colReportTaskName;

        #endregion

        #region Constructors

        /// <summary>
        /// Builds only the table schema, the icon map and the editor items. Nothing is read from
        /// the database until OnLoadData.
        /// </summary>
        public VspFormReportFiles()
        {
            InitializeComponent();

            barFilter.Caption = "Показать/скрыть строку авто-фильтра";

            LookAndFeelComponents.Add(barManager);

            // Images 10 to 17 are the MeasureScheme_* images of imageCollection, and they match
            // the entries of ObjectImageComboBox.
            schemeIcons[SchemeSystemTypeEnum.One] = 10;
            schemeIcons[SchemeSystemTypeEnum.Two] = 11;
            schemeIcons[SchemeSystemTypeEnum.Three] = 12;
            schemeIcons[SchemeSystemTypeEnum.OneHeatMeter] = 10;
            schemeIcons[SchemeSystemTypeEnum.TwoHeatMeter] = 11;
            schemeIcons[SchemeSystemTypeEnum.ThreeHeatMeter] = 12;
            schemeIcons[SchemeSystemTypeEnum.Electric] = 13;
            schemeIcons[SchemeSystemTypeEnum.Gas] = 14;
            schemeIcons[SchemeSystemTypeEnum.Steam] = 15;
            schemeIcons[SchemeSystemTypeEnum.GasPressure] = 16;
            schemeIcons[SchemeSystemTypeEnum.GasFlow] = 17;

            // The grid binds by FieldName, so every column name added below must match a designer
            // column, such as ErrorIcon, ObjectName, State or SignName.
            table = new DataTable();

            // The grid has no column with this FieldName, so the file object is stored in the row
            // but is never displayed.
            gridControl.ColumnObject = table.AddColumn("Object", typeof(object), allowNull: false, isReadOnly: true);

            // ErrorIcon and Error allow null, so a row can carry no status. UpdateState and the
            // clear actions write DBNull.Value into them.
            cErrorIcon = table.AddColumn("ErrorIcon", typeof(int), allowNull: true, isReadOnly: false);
            cError = table.AddColumn("Error", typeof(string), allowNull: true, isReadOnly: false);
            // ReportIcon is not nullable. FillDataRow writes 7 into it for every row, before the
            // row is added to the table.
            cReportIcon = table.AddColumn("ReportIcon", typeof(int), allowNull: false, isReadOnly: false);
            cObjectIcon = table.AddColumn("ObjectIcon", typeof(int), allowNull: true, isReadOnly: false);
            gridControl.ColumnName = table.AddColumn("ObjectName", typeof(string), allowNull: false, isReadOnly: false);
            cReportName = table.AddColumn("ReportName", typeof(string), allowNull: false, isReadOnly: false);
            cReportTaskName = table.AddColumn("ReportTaskName", typeof(string), allowNull: true, isReadOnly: false);
            cDataSource = table.AddColumn("DataSource", typeof(string), allowNull: false, isReadOnly: false);
            // TimeStart and TimeEnd are not nullable, and they are copied from the file's own
            // period.
            cTimeStart = table.AddColumn("TimeStart", typeof(DateTime), allowNull: false, isReadOnly: false);
            cTimeEnd = table.AddColumn("TimeEnd", typeof(DateTime), allowNull: false, isReadOnly: false);
            cState = table.AddColumn("State", typeof(string), allowNull: true, isReadOnly: false);
            // SignName allows null, because FillDataRow writes it only for signed files when
            // signing is licensed.
            cSignName = table.AddColumn("SignName", typeof(string), allowNull: true, isReadOnly: false);

            // The item values are ReportDataSourceEnum members, and the editor is set to return a
            // list. EditValue therefore becomes a List<object> of boxed enum values, which
            // FillData casts back.
            editDataSource.Items.Add(ReportDataSourceEnum.HourArchive, "часовые", CheckState.Unchecked, true);
            editDataSource.Items.Add(ReportDataSourceEnum.DayArchive, "суточные", CheckState.Unchecked, true);
            editDataSource.Items.Add(ReportDataSourceEnum.MonthArchive, "месячные", CheckState.Unchecked, true);

            // The toolbar editors work to the minute. The grid columns show seconds, because their
            // format is set in OnLoadData.
            barTimeStart.Edit.SetArchiveTimeStampLimits();
            barTimeStart.Edit.SetDateTimeFormat(DateTimeAccuracyLevelEnum.Minute);
            barTimeEnd.Edit.SetArchiveTimeStampLimits();
            barTimeEnd.Edit.SetDateTimeFormat(DateTimeAccuracyLevelEnum.Minute);
        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// Loads the form. It fails with an exception if the user lacks ReportRead or has nothing
        /// to show, so the form does not open.
        /// </summary>
        protected override void OnLoadData()
        {
            // The right is checked before the license, the session or any query is touched.
            VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.ReportRead);

            // The SignName column is hidden when signing is not licensed. FillDataRow checks the
            // same license before it writes a signer name.
            vspLicense = VspLicense.LoadFromAppService(VspClient.Default);
            gridView.Columns["SignName"].Visible = vspLicense.IsAllowedCryptSign();

            // This unit of work is owned by the form. Every DbReportFile stored in the Object
            // column belongs to it.
            Session = VspClient.Default.CreateUnitOfWork(true);

            // If several enumerables of ReportObject are passed, the last one wins. If none is
            // passed, reportObjects stays null, which means no object restriction.
            foreach (object obj in Params.Objects.Where(c => c != null))
            {
                // Elements of Params.Objects that are not a ReportObject sequence are ignored.
                if (obj is IEnumerable<ReportObject>)
                {
                    // Objects are cloned into this form's Session so that comparisons and lookups
                    // use the form's own instances.
                    reportObjects = ((IEnumerable<ReportObject>)obj).Select(c => c.CloneToSession(Session)).ToHashSet();
                }
            }

            // All three data types are checked by default.
            barDataSource.EditValue = new List<object>(new object[] { ReportDataSourceEnum.HourArchive, ReportDataSourceEnum.DayArchive, ReportDataSourceEnum.MonthArchive });

            // The default period is the whole previous month. Today being 15 March gives 1 Feb
            // 00:00:00 to 28 or 29 Feb 23:59:59.
            DateTime dt = DateTime.Today.AddMonths(-1);
            barTimeStart.EditValue = new DateTime(dt.Year, dt.Month, 1, 0, 0, 0);
            barTimeEnd.EditValue = new DateTime(dt.Year, dt.Month, DateTime.DaysInMonth(dt.Year, dt.Month), 23, 59, 59);
            colTimeStart.DisplayFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
            // The grid shows times to the second, although the toolbar editors accept minutes.
            colTimeStart.DisplayFormat.FormatString = VspGlobal.DateTimeFormats[DateTimeAccuracyLevelEnum.Second].ViewFormat;
            colTimeEnd.DisplayFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
            colTimeEnd.DisplayFormat.FormatString = VspGlobal.DateTimeFormats[DateTimeAccuracyLevelEnum.Second].ViewFormat;

            // allowThrow is true only here, so a missing object list or missing reports aborts the
            // opening instead of showing a warning.
            FillData(allowThrow: true);

            // The table is bound to the grid only after FillData has filled it.
            gridControl.DataSource = table;
            gridControl.OnAfterLoadData();

            // In the auto-filter row, every column matches by substring.
            foreach (GridColumn col in gridView.Columns)
            {
                col.OptionsFilter.AutoFilterCondition = AutoFilterCondition.Contains;
            }

            // These calls set the starting bar state: while the worker is idle, Stop is disabled
            // and the progress bar is hidden.
            UpdateEnabledBarItems();
            UpdateProgressBar(0);

            // Subscription happens after the first fill, so events about these classes update rows
            // that already exist.
            VspClient.Default.SubscribeToDataEvents(Session, this, SubscriberTarget.ServiceAndSession);
            SubscriptionClasses.Add(VspDataHelper.XpoClasses.DbReportFile);
            SubscriptionClasses.Add(VspDataHelper.XpoClasses.DbMeasureScheme);
            SubscriptionClasses.Add(VspDataHelper.XpoClasses.DbEquip);
            SubscriptionClasses.Add(VspDataHelper.XpoClasses.DbReport);

            SubscribeToUserRightsChanged();
            // Calling this once here applies the current rights right away and raises a first
            // selection change.
            OnUserRightsChanged();

            SubscribeToUserObjectsChanged();

            // Set last, so barDataSource_EditValueChanged ignores the values assigned during
            // loading.
            IsDataLoaded = true;
        }

        protected override void OnUserRightsChanged()
        {
            if (VspClient.Default.UserRights.Deny(UserRightEnum.ReportRead))
            {
                // No return follows Close, so RaiseSelectionChanged also runs after the form has
                // been asked to close.
                Close();
            }

            // A selection change leads to OnSelectionChanged, which re-evaluates the bar items,
            // including the delete button that depends on ReportFileDelete.
            RaiseSelectionChanged();
        }

        /// <summary>
        /// Rows are gathered in a set first, so a row matched by both its scheme and its report is
        /// removed only once.
        /// </summary>
        protected override void OnUserObjectsChanged(StatusInfoEventArgs e)
        {
            // Removals of other classes are ignored here, and so is an empty event.
            if (e.ItemsToRemoved.Any())
            {
                if (e.ItemsToRemoved.ContainsKey(VspDataHelper.XpoClasses.DbMeasureScheme) || e.ItemsToRemoved.ContainsKey(VspDataHelper.XpoClasses.DbEquip) || e.ItemsToRemoved.ContainsKey(VspDataHelper.XpoClasses.DbReport))
                {
                    HashSet<DataRow> hs = new HashSet<DataRow>();

                    if (e.ItemsToRemoved.TryGetValue(VspDataHelper.XpoClasses.DbMeasureScheme, out HashSet<int> dbMeasureSchemes))
                    {
                        // Rows whose file has no scheme are skipped by the null check. Scheme ids
                        // are compared by value, while OnRemoveObject compares objects by
                        // reference.
                        hs.AddRange(table.Rows.Cast<DataRow>().Where(c => c.Field<DbReportFile>(gridControl.ColumnObject).MeasureSchemeId != null && dbMeasureSchemes.Contains(c.Field<DbReportFile>(gridControl.ColumnObject).MeasureSchemeId.Id)));
                        // Removed objects are also dropped from the object list, so a later
                        // refresh does not query them. When the list empties, CheckAndCloseIfNeed
                        // closes the form.
                        reportObjects?.RemoveWhere(c => c.Type == ReportObjectTypeEnum.MeasureScheme && dbMeasureSchemes.Contains(c.Id));
                    }

                    // This branch works the same way for equips. It prunes both the table and
                    // reportObjects by equip id.
                    if (e.ItemsToRemoved.TryGetValue(VspDataHelper.XpoClasses.DbEquip, out HashSet<int> dbEquips))
                    {
                        hs.AddRange(table.Rows.Cast<DataRow>().Where(c => c.Field<DbReportFile>(gridControl.ColumnObject).EquipId != null && dbEquips.Contains(c.Field<DbReportFile>(gridControl.ColumnObject).EquipId.Id)));
                        reportObjects?.RemoveWhere(c => c.Type == ReportObjectTypeEnum.Equip && dbEquips.Contains(c.Id));
                    }

                    if (e.ItemsToRemoved.TryGetValue(VspDataHelper.XpoClasses.DbReport, out HashSet<int> dbReports))
                    {
                        // A removed report drops its rows, but reportObjects is not changed for
                        // reports.
                        hs.AddRange(table.Rows.Cast<DataRow>().Where(c => c.Field<DbReportFile>(gridControl.ColumnObject).ReportId != null && dbReports.Contains(c.Field<DbReportFile>(gridControl.ColumnObject).ReportId.Id)));
                    }

                    if (hs.Count > 0)
                    {
                        // The removal is wrapped in BeginUpdate and EndUpdate, so the grid
                        // refreshes once and the table changes are accepted.
                        BeginUpdate();
                        foreach (DataRow it in hs)
                        {
                            table.Rows.Remove(it);
                        }
                        EndUpdate();
                    }

                    // This runs even when no row was removed, because reportObjects may have
                    // emptied or access to reports may have ended.
                    CheckAndCloseIfNeed();
                }
            }
        }

        /// <summary>
        /// A null reportObjects means the view is unrestricted, so only a non-null empty list
        /// closes the form. Losing access to all reports closes it in every case.
        /// </summary>
        private void CheckAndCloseIfNeed()
        {
            // The two checks are independent, and each of them may call Close.
            if (reportObjects != null && reportObjects.Count == 0)
            {
                Close();
            }

            if (!StatusInfo.Default.IsExistAllowedReports())
            {
                Close();
            }
        }

        /// <summary>
        /// Column widths are fitted after OnLoadData has filled the grid.
        /// </summary>
        protected override void OnFormLoad()
        {
            gridView.BestFitColumns();
        }

        /// <summary>
        /// Passing null for dbReportFiles means every row in the table. A null state, errorIcon or
        /// error leaves that column untouched, while DBNull.Value clears it. Files that have no row
        /// are ignored.
        /// </summary>
        private void UpdateStates(List<DbReportFile> dbReportFiles, string state, object errorIcon, object error)
        {
            // The list form is used for a run on selected rows. The null form, which takes every
            // row including rows hidden by the grid filter, is used by Clear and by the run on all
            // rows.
            DataRow[] events = null;
            if (dbReportFiles != null)
            {
                events = dbReportFiles.Select(it => table.Rows.Find(it)).Where(it => it != null).ToArray();
            }
            else
            {
                events = table.Rows.Cast<DataRow>().ToArray();
            }

            // The writes are batched, so the grid redraws once and EndUpdate accepts the changes.
            BeginUpdate();

            foreach (DataRow dr in events)
            {
                if (state != null) dr[cState] = state;
                if (errorIcon != null) dr[cErrorIcon] = errorIcon;
                if (error != null) dr[cError] = error;
            }

            EndUpdate();
        }

        /// <summary>
        /// Precedence is Ok first, then a positive error code, then an error message, then a
        /// progress message. If none applies, the state is emptied and the icon and error text are
        /// cleared.
        /// </summary>
        private void UpdateState(VspFormReportFilesWorkItem workItem)
        {
            // Called for each reported item from worker_ProgressChanged and for each item from
            // UpdateWorkItems. If the file's row was removed while the run was going, nothing is
            // written.
            DataRow dr = table.Rows.Find(workItem.ReportFile);
            if (dr != null)
            {
                object errorIcon = DBNull.Value;
                object error = DBNull.Value;
                string state = string.Empty;

                // The error code is tested before the message text, so an item whose code is above
                // Ok shows the GetErrorText text even when ErrorMessage is also set.
                if (workItem.Error == ErrorEnum.Ok)
                {
                    state = "Выполнено";
                    // 3 and 4 match the "ОК" and "Warning" entries of ErrorImageComboBox. The
                    // error text stored next to the icon is what the mouse-move tooltip shows.
                    errorIcon = imageOk;
                }
                else if (workItem.Error > ErrorEnum.Ok) //if error code > 0
                {
                    state = "Остановлено";
                    errorIcon = imageWarning;
                    error = ServiceHelper.GetErrorText(workItem.Error);
                }
                else if (workItem.ErrorMessage != null)
                {
                    state = "Остановлено";
                    errorIcon = imageWarning;
                    error = workItem.ErrorMessage;
                }
                else if (workItem.ProcessMessage != null)
                {
                    state = workItem.ProcessMessage;
                }

                dr[cState] = state;
                dr[cErrorIcon] = errorIcon;
                dr[cError] = error;
            }
        }

        /// <summary>
        /// After a stop or completion, every item's final state is written back, because progress
        /// events may not have delivered the last change.
        /// </summary>
        private void UpdateWorkItems()
        {
            // Does nothing before the first run.
            if (work != null)
            {
                foreach (VspFormReportFilesWorkItem it in work.Items)
                {
                    UpdateState(it);
                }
            }
        }

        /// <summary>
        /// OnBeginUpdate and OnEndUpdate must be called as a pair around bulk table changes. The
        /// grid and the table are suspended together, so the grid does not resort on every row.
        /// </summary>
        protected override void OnBeginUpdate()
        {
            // Suspension starts with the grid and then the table, and OnEndUpdate resumes them in
            // the reverse order.
            gridView.BeginDataUpdate();
            table.BeginLoadData();
        }

        protected override void OnEndUpdate()
        {
            // Changes are accepted before loading resumes, so rows never keep an Added or Modified
            // state. Detached rows are treated as gone by GetObject.
            table.AcceptChanges();
            table.EndLoadData();
            gridView.EndDataUpdate();
        }

        /// <summary>
        /// The checks run in this order: objects, available reports, data types, period. The chosen
        /// types and period are stored only when all checks pass, and drag-drop queries reuse them.
        /// </summary>
        private void FillData(bool allowThrow)
        {
            // An empty, non-null object set fails before the other checks run, and the table keeps
            // its previous rows.
            if (reportObjects != null && reportObjects.Count == 0)
            {
                if (allowThrow)
                {
                    throw new UserException("Нет объектов для просмотра.");
                }
                else
                {
                    DevExpress.XtraEditors.XtraMessageBox.Show(this, "Нет объектов для просмотра.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }

                return;
            }

            if (!StatusInfo.Default.IsExistAllowedReports())
            {
                if (allowThrow)
                {
                    throw new UserException("Нет доступных отчетных форм.");
                }
                else
                {
                    DevExpress.XtraEditors.XtraMessageBox.Show(this, "Нет доступных отчетных форм.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }

                return;
            }

            // Any EditValue that is not a List<object> turns into null here and is treated as no
            // selection.
            List<object> sources = barDataSource.EditValue as List<object>;
            if (sources != null && sources.Count > 0)
            {
                // This field is assigned before the period check below. A rejected period
                // therefore still leaves the new data types stored, while the stored period stays
                // unchanged.
                selectedDataSources = sources.Select(c => (ReportDataSourceEnum)c).ToList();
            }
            else
            {
                DevExpress.XtraEditors.XtraMessageBox.Show(this, "Необходимо выбрать данные.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // Equal start and end times are allowed; only a start later than the end is rejected.
            if ((DateTime)barTimeStart.EditValue > (DateTime)barTimeEnd.EditValue)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show(this, "Время начала периода позже окончания периода.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // Both editors disallow null input, so the DateTime casts here and in the check above
            // expect a value to be present.
            selectedTimeStart = (DateTime)barTimeStart.EditValue;
            selectedTimeEnd = (DateTime)barTimeEnd.EditValue;

            BeginUpdate();

            // The field itself is passed, so LoadReportFiles sees null for an unrestricted view
            // and applies its own user-based object filter.
            HashSet<DbReportFile> items = LoadReportFiles(reportObjects);
            // A full refresh removes rows no longer returned by the query. Existing rows keep
            // their state columns, because clearStates is false.
            UpdateDataRows(items, removeOtherItems: true, clearStates: false);

            EndUpdate();
        }

        /// <summary>
        /// Builds one criteria: data type in the chosen set, and the file period lying wholly
        /// inside the selected range (start on or after, end on or before).
        /// </summary>
        private HashSet<DbReportFile> LoadReportFiles(HashSet<ReportObject> reportObjects)
        {
            // When no data types are chosen, no query runs and the result is empty.
            if (selectedDataSources == null || selectedDataSources.Count == 0)
            {
                return new HashSet<DbReportFile>();
            }

            // Each chosen type becomes an int constant. Choosing hourly and monthly, for example,
            // gives DataSource IN with the two enum values.
            CriteriaOperator op = new InOperator(DbReportFile.Fields.DataSource, selectedDataSources.Select(c => new ConstantValue((int)c)));
            // Take the default period, 1 Feb 00:00:00 to 28 Feb 23:59:59. A file from 1 Feb 00:00
            // to 1 Mar 00:00 is excluded, because its end is after the end of the range.
            op = CriteriaOperator.And(op, new BinaryOperator(DbReportFile.Fields.TimeStart, new ConstantValue(selectedTimeStart), BinaryOperatorType.GreaterOrEqual));
            op = CriteriaOperator.And(op, new BinaryOperator(DbReportFile.Fields.TimeEnd, new ConstantValue(selectedTimeEnd), BinaryOperatorType.LessOrEqual));

            // A null report set applies no report restriction.
            HashSet<int> reports = StatusInfo.Default.GetUserReports();
            if (reports != null)
            {
                // The report ids are ANDed with the type and period conditions built above.
                op = CriteriaOperator.And(op, new InOperator(DbReportFile.Fields.ReportId, reports.Select(c => new ConstantValue(c))));
            }

            CriteriaOperator op2 = null;
            CriteriaOperator op3 = null;
            // Explicit objects filter by scheme id or equip id, joined with OR when both kinds are
            // present. Without explicit objects, moderators get no object filter at all.
            if (reportObjects != null)
            {
                op2 = reportObjects.Any(c => c.Type == ReportObjectTypeEnum.MeasureScheme) ? new InOperator(DbReportFile.Fields.MeasureSchemeId, reportObjects.Where(c => c.Type == ReportObjectTypeEnum.MeasureScheme).Select(c => new ConstantValue(c.Id))) : null;
                op3 = reportObjects.Any(c => c.Type == ReportObjectTypeEnum.Equip) ? new InOperator(DbReportFile.Fields.EquipId, reportObjects.Where(c => c.Type == ReportObjectTypeEnum.Equip).Select(c => new ConstantValue(c.Id))) : null;
            }
            else if (!VspClient.Default.UserRights.IsModerator())
            {
                // A non-moderator without explicit objects is limited to the schemes and equips
                // that StatusInfo returns. If both lists are null or empty, no object filter is
                // added.
                int[] measureSchemes = StatusInfo.Default.GetAllMeasureSchemes();
                int[] equips = StatusInfo.Default.GetAllEquips(false);
                op2 = (measureSchemes != null && measureSchemes.Length > 0) ? new InOperator(DbReportFile.Fields.MeasureSchemeId, measureSchemes.Select(c => new ConstantValue(c))) : null;
                op3 = (equips != null && equips.Length > 0) ? new InOperator(DbReportFile.Fields.EquipId, equips.Select(c => new ConstantValue(c))) : null;
            }

            // For example, schemes {5} and equips {8} give MeasureSchemeId IN (5) OR EquipId IN
            // (8), and that is ANDed with the rest.
            if (op2 != null && op3 != null)
            {
                op = CriteriaOperator.And(op, CriteriaOperator.Or(op2, op3));
            }
            else if (op2 != null)
            {
                op = CriteriaOperator.And(op, op2);
            }
            else if (op3 != null)
            {
                op = CriteriaOperator.And(op, op3);
            }

            // The files are read into a set, so a file matching both the scheme and the equip
            // branch appears once.
            return Session.GetObjects(VspDataHelper.XpoClasses.DbReportFile, op, null, 0, false, true).Cast<DbReportFile>().ToHashSet();
        }

        /// <summary>
        /// Rows are matched by the DbReportFile in the Object column. Existing rows are updated in
        /// place, so their selection and state survive.
        /// </summary>
        private void UpdateDataRows(HashSet<DbReportFile> items, bool removeOtherItems, bool clearStates)
        {
            // When removeOtherItems is true, every current row starts as a removal candidate and
            // is struck off when a returned file matches it.
            HashSet<DataRow> removingRows = null;
            if (removeOtherItems)
            {
                removingRows = table.Rows.Cast<DataRow>().ToHashSet();
            }

            foreach (DbReportFile reportFile in items)
            {
                // A found row is refilled in place. Its state columns therefore survive when
                // clearStates is false.
                DataRow row = table.Rows.Find(reportFile);
                if (row != null)
                {
                    FillDataRow(row, reportFile, clearStates);
                    if (removingRows != null) removingRows.Remove(row);
                }
                else
                {
                    // A new row is filled before Add, so its non-null columns, such as ReportIcon,
                    // ObjectName and TimeStart, are set when it joins the table.
                    row = table.NewRow();
                    FillDataRow(row, reportFile, clearStates);
                    table.Rows.Add(row);
                }
            }

            // Take rows A, B and C and a query that returns B and D. B is updated, D is added, and
            // A and C are removed.
            if (removingRows != null && removingRows.Count > 0)
            {
                foreach (DataRow row in removingRows)
                {
                    table.Rows.Remove(row);
                }
            }
        }

        /// <summary>
        /// Fills one row from a file. The row must be inside BeginUpdate/EndUpdate, or a data
        /// event, to avoid grid churn.
        /// </summary>
        private void FillDataRow(DataRow row, DbReportFile item, bool clearStates)
        {
            row[gridControl.ColumnObject] = item;
            // 7 is the "Отчет" image, the only item in ReportImageComboBox.
            row[cReportIcon] = 7;

            if (item.MeasureSchemeId != null)
            {
                // The scheme's system type picks the image through GetIconIndex. A file that has
                // both a scheme and an equip is shown as its scheme.
                row[cObjectIcon] = GetIconIndex((SchemeSystemTypeEnum)item.MeasureSchemeId.SchemeId.SystemType);
                row[gridControl.ColumnName] = item.MeasureSchemeId.FullName;
            }
            else if (item.EquipId != null)
            {
                // 9 is the "Прибор" image in ObjectImageComboBox.
                row[cObjectIcon] = 9;
                row[gridControl.ColumnName] = item.EquipId.FullName;
            }
            else
            {
                // A file with neither a scheme nor an equip shows no object icon and an empty
                // name.
                row[cObjectIcon] = DBNull.Value;
                row[gridControl.ColumnName] = string.Empty;
            }

            // ReportId is read without a null check, so every listed file is expected to carry a
            // report.
            string reportName = item.ReportId.Name;
            // For base reports the template name is appended, e.g. "Name, Template", so rows that
            // share a base report can be told apart.
            if (ReportHelper.ReportIsBase(item.ReportId) && !StringHelper.IsNullOrWhiteSpace(item.ReportTemplateName))
            {
                reportName += ", " + item.ReportTemplateName;
            }
            row[cReportName] = reportName;

            // This is null when the file has no report task, and the column allows null.
            row[cReportTaskName] = item.ReportTaskId?.Name;

            // A numeric value outside the three archive types shows an empty string.
            if (item.DataSource == (int)ReportDataSourceEnum.HourArchive)
            {
                row[cDataSource] = "часовые";
            }
            else if (item.DataSource == (int)ReportDataSourceEnum.DayArchive)
            {
                row[cDataSource] = "суточные";
            }
            else if (item.DataSource == (int)ReportDataSourceEnum.MonthArchive)
            {
                row[cDataSource] = "месячные";
            }
            else
            {
                row[cDataSource] = string.Empty;
            }

            row[cTimeStart] = item.TimeStart;
            row[cTimeEnd] = item.TimeEnd;

            // Every caller in this class passes false. Row states are therefore cleared only by
            // UpdateStates and UpdateState, and a refresh keeps the states of the last run.
            if (clearStates)
            {
                row[cState] = string.Empty;
                row[cErrorIcon] = DBNull.Value;
                row[cError] = DBNull.Value;
            }

            // The signer name is written only when the file is signed and the license allows
            // signing. Otherwise the column keeps its previous value.
            if (item.SignFile != null && vspLicense.IsAllowedCryptSign())
            {
                row[cSignName] = CryptSignHelper.GetSignerName(item.SignFile); 
            }
        }

        /// <summary>
        /// Unknown system types fall back to 18, the "Прочее" image.
        /// </summary>
        private int GetIconIndex(SchemeSystemTypeEnum systemType)
        {
            // For example, SchemeSystemTypeEnum.Gas gives 14, and a type that is not in
            // schemeIcons gives 18.
            return schemeIcons.TryGetValue(systemType, out int value) ? value : 18;
        }

        /// <summary>
        /// While work runs, everything except Stop is disabled. Delete is hidden rather than
        /// disabled when it is not allowed.
        /// </summary>
        private void UpdateEnabledBarItems()
        {
            // Show, Remove and the Read buttons depend on this selection. Handles that yield no
            // DataRow are dropped before the file is read.
            DbReportFile[] reportFiles = gridView.GetSelectedRows().Select(c => gridView.GetDataRow(c)).Where(c => c != null).Select(c => c.Field<DbReportFile>(gridControl.ColumnObject)).ToArray();


            barRefresh.Enabled = !worker.IsWork;
            barDataSource.Enabled = !worker.IsWork;
            barTimeStart.Enabled = !worker.IsWork;
            barTimeEnd.Enabled = !worker.IsWork;
            barShowReport.Enabled = !worker.IsWork && reportFiles.Length > 0;
            barRemove.Visibility = !worker.IsWork && reportFiles.Length > 0 && VspClient.Default.UserRights.Allow(UserRightEnum.ReportFileDelete) ? BarItemVisibility.Always : BarItemVisibility.Never;
            barCleanData.Enabled = !worker.IsWork;
            barReadSelected.Enabled = !worker.IsWork && reportFiles.Length > 0;
            barReadAll.Enabled = !worker.IsWork && reportFiles.Length > 0;
            barStop.Enabled = worker.IsWork;

            // The status caption follows IsWork, and UpdateProgressBar handles the progress item
            // separately.
            if (worker.IsWork)
            {
                BarItemStatus.Caption = "Выполняется...";
            }
            else
            {
                BarItemStatus.Caption = "Готово";
            }
        }

        /// <summary>
        /// Shared by both read buttons. "All" takes the visible rows, so the grid filter narrows
        /// the batch; "selected" takes the selection. The states of the affected rows are cleared
        /// first.
        /// </summary>
        private void barRead_ItemClick(object sender, ItemClickEventArgs e)
        {
            // A click during a run is ignored, so work is not replaced while the worker is reading
            // it.
            if (worker.IsWork) return;

            List<DbReportFile> reportFiles;
            if (e.Item == barReadAll)
            {
                List<int> rowHandles = new List<int>();
                // Visible indexes follow the grid's current sort and filter, so the batch runs in
                // the order the rows are displayed.
                for (int index = 0; index < gridView.RowCount; index++)
                {
                    int rowHandle = gridView.GetVisibleRowHandle(index);
                    if (gridView.IsValidRowHandle(rowHandle))
                    {
                        rowHandles.Add(rowHandle);
                    }
                }

                reportFiles = rowHandles.Select(it => gridView.GetDataRow(it).Field<DbReportFile>(gridControl.ColumnObject)).ToList();

                // Every row is cleared here, not only the visible ones, because UpdateStates is
                // given null.
                UpdateStates(null, string.Empty, DBNull.Value, DBNull.Value);
            }
            else
            {
                reportFiles = gridView.GetSelectedRows().Select(it => gridView.GetDataRow(it).Field<DbReportFile>(gridControl.ColumnObject)).ToList();

                UpdateStates(reportFiles, string.Empty, DBNull.Value, DBNull.Value);
            }

            if (reportFiles.Count > 0)
            {
                // The parameters dialog is shown only on the first run; later runs reuse it.
                // Cancelling the dialog aborts the run, but the cleared states stay cleared.
                if (workReportParameters == null)
                {
                    // The dialog result is stored before the null check. A cancelled dialog
                    // therefore leaves workReportParameters null, and the next run opens the
                    // dialog again.
                    if ((workReportParameters = VspFormManager.OpenForm<VspFormReportParameters>(this, VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.Default, VspFormReportParametersMode.ExportMode) as ReportParameters) == null)
                    {
                        return;
                    }
                }

                // A new work object is made for each run, and it becomes the one UpdateWorkItems
                // reads.
                work = new VspFormReportFilesWork(workReportParameters);
                foreach (DbReportFile reportFile in reportFiles)
                {
                    VspFormReportFilesWorkItem workItem = new VspFormReportFilesWorkItem(reportFile);
                    // One work item is made per file, in the order collected above. worker_Work
                    // processes them in that order.
                    work.Items.Add(workItem);
                }

                if (work.Items.Count > 0)
                {
                    // The bar items and the progress bar are refreshed after Run, so they reflect
                    // the run that has just started.
                    worker.Run(work);
                    UpdateEnabledBarItems();
                    UpdateProgressBar(0);
                }
            }
        }

        /// <summary>
        /// Also called on FormClosing, so closing the form stops the background run first.
        /// </summary>
        private void Stop()
        {
            // Abort is requested only while a run is active.
            if (worker.IsWork)
            {
                worker.Abort(true);
            }

            // The bar items, the progress bar and the row states are refreshed even when no run
            // was active. Closing an idle form therefore also writes back the states of the last
            // run.
            UpdateEnabledBarItems();
            UpdateProgressBar(0);
            UpdateWorkItems();
        }

        private void barStop_ItemClick(object sender, ItemClickEventArgs e)
        {
            Stop();
        }

        private void VspFormReportFiles_FormClosing(object sender, FormClosingEventArgs e)
        {
            Stop();
        }

        private void UpdateProgressBar(int percent)
        {
            // While a run is going, the percent goes into both the bar value and its caption; 50,
            // for example, shows "Выполняется... 50%".
            if (worker.IsWork)
            {
                barStatusProgress.EditValue = percent;
                barStatusProgress.Caption = string.Format("Выполняется... {0}%", barStatusProgress.EditValue);
                barStatusProgress.Visibility = BarItemVisibility.Always;
            }
            else
            {
                // When idle, the bar is reset to 0 and hidden, and the percent argument is
                // ignored.
                barStatusProgress.EditValue = 0;
                barStatusProgress.Visibility = BarItemVisibility.Never;
                barStatusProgress.Caption = string.Empty;
            }
        }

        /// <summary>
        /// Clears the state, icon and error text of every row, including rows hidden by the filter.
        /// The files themselves are not touched.
        /// </summary>
        private void barCleanData_ItemClick(object sender, ItemClickEventArgs e)
        {
            UpdateStates(null, string.Empty, DBNull.Value, DBNull.Value);
        }

        /// <summary>
        /// Only selected data carrying schemes or equips is accepted, and never while work runs.
        /// </summary>
        private void gridControl_DragOver(object sender, DragEventArgs e)
        {
            VspDragObject dragObject;
            // This only decides the cursor effect. The dropped data is read again in
            // gridControl_DragDrop.
            if (!worker.IsWork && (dragObject = VspDragObject.GetData(e.Data)) != null && dragObject.DragObject is VspSelectedData)
            {
                VspSelectedData sd = (VspSelectedData)dragObject.DragObject;
                if (sd.TotalMeasureSchemeIds.Count > 0 || sd.TotalEquipIds.Count > 0)
                {
                    e.Effect = DragDropEffects.Copy;
                    return;
                }
            }

            e.Effect = DragDropEffects.None;
        }

        private void gridControl_DragDrop(object sender, DragEventArgs e)
        {
            // A drop during a run is ignored, which matches the None effect that DragOver gives
            // while work runs.
            if (worker.IsWork)
            {
                return;
            }

            VspDragObject dragObject;
            if ((dragObject = VspDragObject.GetData(e.Data)) != null && dragObject.DragObject is VspSelectedData)
            {
                VspSelectedData sd = (VspSelectedData)dragObject.DragObject;
                HashSet<ReportObject> dragObjects = new HashSet<ReportObject>();
                // When the dropped data holds both kinds, only measure schemes are taken.
                if (sd.TotalMeasureSchemeIds.Count > 0)
                {
                    // The dropped ids are resolved through the form's Session and turned into
                    // ReportObject values.
                    dragObjects.AddRange(sd.TotalMeasureSchemes(Session).Select(c => ReportObject.FromDb(c)));
                }
                else if (sd.TotalEquipIds.Count > 0)
                {
                    dragObjects.AddRange(sd.TotalEquips(Session).Select(c => ReportObject.FromDb(c)));
                }

                // If the view is unrestricted (reportObjects is null), dropped objects are only
                // queried, not added to the list.
                if (reportObjects != null)
                {
                    // The added objects then take part in later refreshes and in the removal
                    // checks that can close the form.
                    reportObjects.AddRange(dragObjects);
                }

                // Only the dropped objects are queried, with the data types and period from the
                // last FillData.
                HashSet<DbReportFile> items = LoadReportFiles(dragObjects);

                BeginUpdate();
                // Drop results are merged without removing the rows already shown.
                UpdateDataRows(items, removeOtherItems: false, clearStates: false);
                EndUpdate();
            }
        }

        /// <summary>
        /// Rows are matched by reference to the changed object. After any removal the form may
        /// close through CheckAndCloseIfNeed.
        /// </summary>
        protected override void OnRemoveObject(DataEventObjectInfo objectInfo)
        {
            // A removed file is found by reference in the table. For the other classes, each row's
            // related object is compared with the removed object by ==.
            if (objectInfo.Object is DbReportFile)
            {
                DataRow dr = table.Rows.Find(objectInfo.Object);
                if (dr != null)
                {
                    table.Rows.Remove(dr);
                }
            }
            else if (objectInfo.Object is DbMeasureScheme)
            {
                DbMeasureScheme dbMeasureScheme = (DbMeasureScheme)objectInfo.Object;
                // Matching rows are collected first and removed afterwards, so the table is not
                // changed while its rows are being enumerated.
                DataRow[] events = table.Rows.Cast<DataRow>().Where(c => dbMeasureScheme == c.Field<DbReportFile>(gridControl.ColumnObject).MeasureSchemeId).ToArray();
                if (events.Length > 0)
                {
                    Array.ForEach(events, c => table.Rows.Remove(c));
                }

                // The object set is pruned by id, so a later refresh does not query the removed
                // scheme, and an emptied set closes the form below.
                reportObjects?.RemoveWhere(c => c.Type == ReportObjectTypeEnum.MeasureScheme && c.Id == dbMeasureScheme.Id);
            }
            else if (objectInfo.Object is DbEquip)
            {
                DbEquip dbEquip = (DbEquip)objectInfo.Object;
                DataRow[] events = table.Rows.Cast<DataRow>().Where(c => dbEquip == c.Field<DbReportFile>(gridControl.ColumnObject).EquipId).ToArray();
                if (events.Length > 0)
                {
                    Array.ForEach(events, c => table.Rows.Remove(c));
                }

                reportObjects?.RemoveWhere(c => c.Type == ReportObjectTypeEnum.Equip && c.Id == dbEquip.Id);
            }
            else if (objectInfo.Object is DbReport)
            {
                DbReport dbReport = (DbReport)objectInfo.Object;
                // A removed report drops its rows but does not change reportObjects.
                DataRow[] events = table.Rows.Cast<DataRow>().Where(c => dbReport == c.Field<DbReportFile>(gridControl.ColumnObject).ReportId).ToArray();
                if (events.Length > 0)
                {
                    Array.ForEach(events, c => table.Rows.Remove(c));
                }
            }

            // This runs after every branch, even when the removed object matched none of the
            // classes above.
            CheckAndCloseIfNeed();
        }

        /// <summary>
        /// Row text is rebuilt from the stored file object. State columns are kept, because
        /// clearStates is false.
        /// </summary>
        protected override void OnUpdateObject(DataEventObjectInfo objectInfo)
        {
            if (objectInfo.Object is DbReportFile)
            {
                DbReportFile dbReportFile = (DbReportFile)objectInfo.Object;
                DataRow dr = table.Rows.Find(objectInfo.Object);
                if (dr != null)
                {
                    // clearStates is false, so the status of a running or finished item stays on
                    // the row while its text is rebuilt.
                    FillDataRow(dr, dbReportFile, false);
                }
            }
            else if (objectInfo.Object is DbMeasureScheme)
            {
                DbMeasureScheme dbMeasureScheme = (DbMeasureScheme)objectInfo.Object;
                // When a scheme changes, every row that refers to it is refilled, so FillDataRow
                // reads the scheme's FullName and system type again.
                DataRow[] events = table.Rows.Cast<DataRow>().Where(c => dbMeasureScheme == c.Field<DbReportFile>(gridControl.ColumnObject).MeasureSchemeId).ToArray();
                if (events.Length > 0)
                {
                    Array.ForEach(events, c => FillDataRow(c, c.Field<DbReportFile>(gridControl.ColumnObject), false));
                }
            }
            else if (objectInfo.Object is DbEquip)
            {
                DbEquip dbEquip = (DbEquip)objectInfo.Object;
                DataRow[] events = table.Rows.Cast<DataRow>().Where(c => dbEquip == c.Field<DbReportFile>(gridControl.ColumnObject).EquipId).ToArray();
                if (events.Length > 0)
                {
                    Array.ForEach(events, c => FillDataRow(c, c.Field<DbReportFile>(gridControl.ColumnObject), false));
                }
            }
            else if (objectInfo.Object is DbReport)
            {
                DbReport dbReport = (DbReport)objectInfo.Object;
                DataRow[] events = table.Rows.Cast<DataRow>().Where(c => dbReport == c.Field<DbReportFile>(gridControl.ColumnObject).ReportId).ToArray();
                if (events.Length > 0)
                {
                    Array.ForEach(events, c => FillDataRow(c, c.Field<DbReportFile>(gridControl.ColumnObject), false));
                }
            }
        }

        private void gridControl_MouseMove(object sender, MouseEventArgs e)
        {
            // Hit testing uses the client coordinates from the event, while the hint is placed at
            // the screen position of the cursor.
            GridHitInfo hi = gridView.CalcHitInfo(e.Location);

            // The auto-filter row and group rows (negative handles) are excluded. A hint appears
            // only over the error icon column when error text exists.
            if (hi.InRow && hi.RowHandle != DevExpress.XtraGrid.GridControl.AutoFilterRowHandle && hi.RowHandle >= 0 && hi.Column != null && hi.Column.FieldName == "ErrorIcon")
            {
                // Field<string> returns null for DBNull, so rows without error text fall through
                // to HideHint.
                string error = (gridView.GetRow(hi.RowHandle) as DataRowView).Row.Field<string>("Error");
                if (error != null)
                {
                    toolTipController1.ShowHint(error, new Point(Control.MousePosition.X, Control.MousePosition.Y));
                    return;
                }
            }

            toolTipController1.HideHint();
        }

        private void barRemove_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (worker.IsWork)
            {
                return;
            }

            // The right is checked again here because Delete key presses reach this method even
            // when the button is hidden.
            VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.ReportFileDelete);

            // GetObject filters out detached rows, so only files still in the table are passed on
            // for deletion.
            DbReportFile[] objects = GetSelectedObjects().Cast<DbReportFile>().ToArray();
            if (objects.Length > 0)
            {
                // Confirmation and deletion are both handled by DeleteObjectsFromDbWithConfirm.
                VspFormCommonHelper.DeleteObjectsFromDbWithConfirm(this, objects);
            }
        }

        private void gridView_RowCellClick(object sender, DevExpress.XtraGrid.Views.Grid.RowCellClickEventArgs e)
        {
            // A double click opens the report only when exactly one file is selected.
            if (((MouseEventArgs)e).Clicks == 2 && e.Column != null && GetSelectedObjects().Cast<DbReportFile>().ToArray().Length == 1)
            {
                barShowReport_ItemClick(sender, new ItemClickEventArgs(barShowReport, null));
            }
        }

        private void gridView_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter opens the selected files and Delete removes them. Both keys are swallowed so
            // that the grid does not act on them as well.
            switch (e.KeyCode)
            {
                case Keys.Enter:
                    e.Handled = true;
                    e.SuppressKeyPress = true;
                    barShowReport_ItemClick(sender, new ItemClickEventArgs(barShowReport, null));
                    break;

                case Keys.Delete:
                    e.Handled = true;
                    e.SuppressKeyPress = true;
                    barRemove_ItemClick(sender, new ItemClickEventArgs(barRemove, null));
                    break;
            }
        }

        private void gridView_PopupMenuShowing(object sender, DevExpress.XtraGrid.Views.Grid.PopupMenuShowingEventArgs e)
        {
            // The menu appears only for clicks on rows. e.Point is in grid coordinates, so it is
            // converted to screen coordinates.
            if (e.MenuType == DevExpress.XtraGrid.Views.Grid.GridMenuType.Row)
            {
                popupMenu1.ShowPopup(gridControl.PointToScreen(e.Point));
            }
        }

        private void barFilter_ItemClick(object sender, ItemClickEventArgs e)
        {
            // The button toggles: any active filter or visible filter row is cleared and hidden
            // together, otherwise the filter row is shown and focused.
            if (!gridView.ActiveFilterString.IsNullOrWhiteSpace() || gridView.OptionsView.ShowAutoFilterRow)
            {
                gridView.ClearColumnsFilter();
                gridView.OptionsView.ShowAutoFilterRow = false;
            }
            else
            {
                gridView.OptionsView.ShowAutoFilterRow = true;
                gridView.FocusedRowHandle = DevExpress.XtraGrid.GridControl.AutoFilterRowHandle;
            }
        }

        private void gridView_ColumnFilterChanged(object sender, EventArgs e)
        {
            // 21 is the filter-clear image, shown while a filter is active; 20 is the plain filter
            // image.
            barFilter.ImageIndex = (!gridView.ActiveFilterString.IsNullOrWhiteSpace() && gridView.ActiveFilterEnabled) ? 21 : 20;
        }

        /// <summary>
        /// Runs on the worker thread, not the UI thread. Items are printed or saved in passes: the
        /// outer loop repeats the whole batch for collated printer copies, and the inner printer
        /// loop repeats each document for uncollated copies. Status reaches the grid only through
        /// thread.SetProgress.
        /// </summary>
        private void worker_Work(object sender, VspThreadWorkEventArgs e)
        {
            // The argument is the work object passed to worker.Run. Its items are changed here,
            // and the UI thread reads them through SetProgress and UpdateWorkItems.
            VspFormReportFilesWork arg = (VspFormReportFilesWork)e.Argument;
            VspThread thread = (VspThread)sender;
            // dir is set only for file export and stays null when printing.
            string dir = null;
            try
            {
                // With Copies = 3, Collate = true gives copies = 3 and pcopies = 1, so the batch
                // A,B,C is printed as ABC ABC ABC. Collate = false gives copies = 1 and pcopies =
                // 3, so it prints AAA BBB CCC. File export always uses 1 and 1.
                int copies = 1;
                int pcopies = 1;
                if (arg.ReportParameters.ExportDest == ExportDestEnum.ToFile) //export to file(s)
                {
                    // The path is normalised first, so both the existence check and the built file
                    // names use the full path.
                    dir = VspUtils.GetNormalisedFullPath(arg.ReportParameters.ExportFilePath);
                }
                else if (arg.ReportParameters.ExportDest == ExportDestEnum.ToPrinter) //export to printer
                {
                    // When Copies is 1 or less, both counters stay at 1 and each item is printed
                    // once.
                    if (arg.ReportParameters.PrinterSettingsInfo.Copies > 1)
                    {
                        int copiesCount = arg.ReportParameters.PrinterSettingsInfo.Copies;
                        bool collate = arg.ReportParameters.PrinterSettingsInfo.Collate;

                        if (collate)
                        {
                            copies = copiesCount;
                        }
                        else
                        {
                            pcopies = copiesCount;
                        }
                    }
                }

                // The target folder is created before any item is processed. If it cannot be
                // created, the whole run fails through e.Error, not per item.
                if (!StringHelper.IsNullOrWhiteSpace(dir) && !Directory.Exists(dir))
                {
                    if (!DirectoryHelper.TryCreate(dir))
                        throw new System.Exception(string.Format("Не удалось создать путь - \"{0}\".", dir));
                }

                // The session bag is disposed when the loops end, return on a stop, or throw.
                using (VspDataSessionBase sessionBag = VspClient.Default.CreateSessionBag(true))
                {
                    // The license is loaded again here with the cancellation token, so a stop
                    // request can interrupt it. The form's own vspLicense field is not used on
                    // this thread.
                    VspLicense vspLicense = VspLicense.LoadFromAppService(VspClient.Default, e.CancellationToken);

                    for (int copyIndex = 1; copyIndex <= copies; copyIndex++)
                    {
                        // Items run in the order they were added, which is the grid or selection
                        // order collected in barRead_ItemClick.
                        for (int reportFileIndex = 0; reportFileIndex < arg.Items.Count; reportFileIndex++)
                        {
                            // Cancellation is checked before each item, so a stop takes effect
                            // between documents. It does not interrupt a document that is already
                            // printing or exporting.
                            if (e.Cancel)
                            {
                                return;
                            }

                            VspFormReportFilesWorkItem workItem = arg.Items[reportFileIndex];
                            // Only items still in Unknown state are processed. An item becomes Ok
                            // only on the last copy pass, so it stays eligible through all passes.
                            // An item that failed on the first pass is skipped in every later
                            // pass.
                            if (workItem.Error == ErrorEnum.Unknown)
                            {
                                try
                                {
                                    try
                                    {
                                        // The file is cloned into this thread's own session, so
                                        // the form's Session is never touched off the UI thread.
                                        DbReportFile reportFile = VspDataHelper.CloneObject(sessionBag.SessionSpDef, arg.Items[reportFileIndex].ReportFile);

                                        // UpdateState shows ProcessMessage when no error or Ok is
                                        // set, so the row displays this step.
                                        workItem.ProcessMessage = "Подготовка отчета...";
                                        thread.SetProgress(workItem);

                                        // The archive type check, license check, document name and
                                        // file name are computed only on the first pass. Later
                                        // copy passes reuse workItem.DocumentName and
                                        // workItem.FileName.
                                        if (copyIndex == 1) //if 1st copy
                                        {
                                            // The data source must map to exactly one archive
                                            // type. Anything else marks the item
                                            // IncorrectReportDataSource and skips it without
                                            // throwing.
                                            if (ReportHelper.GetArchiveTypes((ReportDataSourceEnum)reportFile.DataSource).Count != 1)
                                            {
                                                workItem.Error = ErrorEnum.IncorrectReportDataSource;
                                                thread.SetProgress(workItem);
                                                continue;
                                            }

                                            // The bag supplies the report id, the report table and
                                            // the object. The license check and the parameters
                                            // below use all of them.
                                            ReportObjectBag reportObjectBag = ReportHelper.GetReportObjectBag(reportFile);
                                            // An object not covered by the license is marked
                                            // LimitReportObjects. The rest of the batch still
                                            // runs.
                                            if (!vspLicense.IsAllowedReportObject(reportObjectBag.ReportObject))
                                            {
                                                workItem.Error = ErrorEnum.LimitReportObjects;
                                                thread.SetProgress(workItem);
                                                continue;
                                            }

                                            // The check above ensures exactly one archive type, so
                                            // index 0 is its only element.
                                            ArchiveTypeEnum archiveType = ReportHelper.GetArchiveTypes((ReportDataSourceEnum)reportFile.DataSource)[0];

                                            // The shared parameters are cloned per item, so
                                            // per-file fields such as the period and report id
                                            // never leak into the next item.
                                            ReportParameters reportParameters = (ReportParameters)arg.ReportParameters.Clone();
                                            reportParameters.DbReportId = reportObjectBag.ReportBag.ReportId;
                                            reportParameters.ReportTableInfo = reportObjectBag.ReportBag.ReportTable;
                                            reportParameters.ReportObject = reportObjectBag.ReportObject;
                                            reportParameters.ArchiveType = archiveType;
                                            reportParameters.PeriodTimeStart = reportFile.TimeStart;
                                            reportParameters.PeriodTimeEnd = reportFile.TimeEnd;

                                            ReportTypeEnum reportType = default(ReportTypeEnum);
                                            if (reportObjectBag.ReportBag.Object != null)
                                            {
                                                // For a base report, the type comes from its report
                                                // table, or 0 if there is none. Otherwise it comes
                                                // from the report record itself.
                                                reportType = ReportHelper.ReportIsBase(reportObjectBag.ReportBag.Object) ? (reportObjectBag.ReportBag.ReportTable != null ? reportObjectBag.ReportBag.ReportTable.ReportType : 0) : (ReportTypeEnum)reportObjectBag.ReportBag.Object.ReportType;
                                            }
                                            reportParameters.ReportType = reportType;

                                            // DocumentName is built in the worker's own session.
                                            // It is reused on every later pass for the printed
                                            // document name and the export file name.
                                            workItem.DocumentName = ReportHelper.GetDocumentName(sessionBag.SessionSpDef, reportObjectBag, reportParameters);
                                            workItem.FileName = FileHelper.GetCorrectFilePath(dir, workItem.DocumentName + "." + VspGlobal.FileExtentions.ReportDocument, true);
                                        }

                                        // The stored document bytes are loaded into a new
                                        // XtraReport on every pass. The report is disposed in the
                                        // finally block below, so each copy starts from a fresh
                                        // instance.
                                        using (MemoryStream ms = new MemoryStream(reportFile.Data))
                                        {
                                            workItem.DevReport = new XtraReport();
                                            workItem.DevReport.PrintingSystem.LoadDocument(ms);
                                        }
                                        // Every pass names the loaded document with the name built
                                        // on the first pass.
                                        workItem.DevReport.PrintingSystem.Document.Name = workItem.DocumentName;
                                        // These flags stop the report from showing parameter,
                                        // margin or status dialogs, which must not appear from a
                                        // background thread.
                                        workItem.DevReport.RequestParameters = false;
                                        workItem.DevReport.ShowPrintMarginsWarning = false;
                                        workItem.DevReport.ShowPrintStatusDialog = false;

                                        switch (arg.ReportParameters.ExportDest)
                                        {
                                            case ExportDestEnum.ToFile: //export to file(s)
                                                {
                                                    workItem.ProcessMessage = "Сохранение...";
                                                    thread.SetProgress(workItem);

                                                    // The export extension comes from the chosen format,
                                                    // so one run writes every document in the same
                                                    // format into dir.
                                                    string file = FileHelper.GetCorrectFilePath(dir, workItem.DocumentName + "." + arg.ReportParameters.ExportFormatInfo.DefaultFileExtention, true);
                                                    // A failed export raises into the catch below, which
                                                    // marks only this item. The remaining items still
                                                    // run.
                                                    FileFormatInfo.ExportReport(workItem.DevReport, arg.ReportParameters.ExportFormatInfo.Format, file);
                                                }
                                                break;

                                            case ExportDestEnum.ToPrinter: //export to printer
                                                {
                                                    // For example, with Collate off and 3 copies, this
                                                    // loop prints the same document three times before
                                                    // the next item starts.
                                                    for (int pcopyIndex = 1; pcopyIndex <= pcopies; pcopyIndex++)
                                                    {
                                                        string message = "Печать...";
                                                        // A copy number is shown only when more than one
                                                        // copy is requested. It comes from whichever counter
                                                        // is actually repeating.
                                                        if (copies > 1 || pcopies > 1)
                                                        {
                                                            // A collated run shows the outer counter and an
                                                            // uncollated run shows the inner one. Collated pass
                                                            // 2 shows "Печать... (копия 2)", and uncollated copy
                                                            // 3 shows "(копия 3)".
                                                            int c = copies > 1 ? copyIndex : pcopyIndex;
                                                            message += string.Format(" (копия {0})", c.ToString());
                                                        }
                                                        workItem.ProcessMessage = message;
                                                        thread.SetProgress(workItem);

                                                        workItem.DevReport.Print(arg.ReportParameters.PrinterInfo.Name);

                                                        if (copies > 1 || pcopies > 1)
                                                        {
                                                            // Between copies the row shows a waiting message
                                                            // until the next copy or item updates it.
                                                            workItem.ProcessMessage = "Ожидание...";
                                                            thread.SetProgress(workItem);
                                                        }
                                                    }
                                                }
                                                break;
                                        }

                                        // Success is recorded only after the final collated pass.
                                        // An item that fails in pass 2 of 3 ends with Exception,
                                        // not Ok.
                                        if (copyIndex == copies) //if last copy
                                        {
                                            workItem.Error = ErrorEnum.Ok;
                                        }
                                    }
                                    catch (Exception exc)
                                    {
                                        // After a stop, an exception raised by the abort is not
                                        // recorded as an item error, so the item keeps its last
                                        // progress state.
                                        if (!e.Cancel)
                                        {
                                            workItem.Error = ErrorEnum.Exception;
                                            workItem.ErrorMessage = exc.Message;
                                        }
                                    }
                                }
                                finally
                                {
                                    // The report is disposed and cleared after each pass unless a
                                    // stop was requested.
                                    if (!e.Cancel && workItem.DevReport != null)
                                    {
                                        workItem.DevReport.Dispose();
                                        workItem.DevReport = null;
                                    }
                                }

                                // The percent restarts on every copy pass. With 4 items, finishing
                                // the third gives (2 + 1) * 100 / 4 = 75, using integer division.
                                if (!e.Cancel)
                                {
                                    thread.SetProgress((reportFileIndex + 1) * 100 / arg.Items.Count, workItem);
                                }

                                // The counter runs across passes. With 4 items, pass 2 and index 1
                                // give (1 * 4) + 1 + 1 = 6. On every tenth processed item the
                                // clone session is cleared and a collection is forced, to limit
                                // memory on long batches.
                                if ((((copyIndex - 1) * arg.Items.Count) + reportFileIndex + 1) % 10 == 0)
                                {
                                    sessionBag.SessionSpDef.Clear();
                                    GC.Collect();
                                }
                            }
                        }
                    }
                }

                // Reaching here means the loops finished without a stop. Per-item failures live in
                // the items, not in e.Result.
                e.Result = ErrorEnum.Ok;
            }
            catch
            {
                throw;
            }
            finally
            {
                if (arg.ReportParameters.ExportDest == ExportDestEnum.ToPrinter && !StringHelper.IsNullOrWhiteSpace(dir)) //export to printer
                {
                    DirectoryHelper.TryDelete(dir, true);
                }
            }
        }

        private void worker_ProgressChanged(object sender, VspThreadProgressChangedEventArgs e)
        {
            // A report without a percent only updates the row, and the progress bar keeps its
            // value.
            if (e.Percent != null)
            {
                UpdateProgressBar(e.Percent.Value);
            }

            // The exact type is checked, so progress states of other types are ignored.
            if (e.UserState != null && (e.UserState.GetType() == typeof(VspFormReportFilesWorkItem)))
            {
                UpdateState((VspFormReportFilesWorkItem)e.UserState);
            }
        }

        private void worker_Complete(object sender, VspThreadCompleteEventArgs e)
        {
            // A cancelled run shows no message, but the buttons, progress bar and row states are
            // still refreshed.
            if (!e.IsCanceled)
            {
                // e.Error is a failure of the whole run, such as a folder that could not be
                // created. Failures of single items appear only in their rows.
                if (e.Error != null)
                {
                    DevExpress.XtraEditors.XtraMessageBox.Show(this, e.Error.Message, VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else if (e.Result != null)
                {
                    // A result that is not an ErrorEnum is reported as InternalError.
                    ErrorEnum err = e.Result is ErrorEnum ? (ErrorEnum)e.Result : ErrorEnum.InternalError;
                    if (err != ErrorEnum.Ok)
                    {
                        // InternalError and NotSupported show only their description, as
                        // information. Other codes show "Ошибка <number>: <description>" as an
                        // error.
                        if (err == ErrorEnum.InternalError || err == ErrorEnum.NotSupported)
                        {
                            DevExpress.XtraEditors.XtraMessageBox.Show(this, err.GetDescription(), VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }
                        else
                        {
                            DevExpress.XtraEditors.XtraMessageBox.Show(this, string.Format("Ошибка {0}: {1}", (int)err, err.GetDescription()), VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }
                }
            }

            // This runs for every completion, cancelled runs included, so the final item states
            // reach the rows.
            UpdateEnabledBarItems();
            UpdateProgressBar(0);
            UpdateWorkItems();
        }

        private void barShowReport_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (worker.IsWork) return;

            // GetSelectedObjects skips detached rows, so files removed in the meantime are not
            // opened.
            DbReportFile[] dbReportFiles = GetSelectedObjects().Cast<DbReportFile>().ToArray();
            if (dbReportFiles.Length > 0)
            {
                // Opening five or more documents at once needs confirmation, and Cancel is the
                // default button.
                if (dbReportFiles.Length >= 5)
                {
                    if (DevExpress.XtraEditors.XtraMessageBox.Show(this.ParentForm, string.Format("Одновременное открытие {0} документов может привести к большим тратам ресурсов компьютера.\r\nВы действительно хотите продолжить текущую операцию?", dbReportFiles.Length.ToString()), VspFormManager.AppCaptionName, MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.OK)
                    {
                        return;
                    }
                }

                try
                {
                    foreach (DbReportFile reportFile in dbReportFiles)
                    {
                        // A report that is already open is activated instead of being opened
                        // again. Matching is by file id.
                        VspFormReport f = VspFormManager.Forms.OfType<VspFormReport>().FirstOrDefault(c => c.ReportFile != null && c.ReportFile.Id == reportFile.Id);
                        if (f != null)
                        {
                            f.Activate();
                        }
                        else
                        {
                            // New report windows open as MDI children of the main form, not of
                            // this form.
                            VspFormManager.OpenForm<VspFormReport>(VspFormManager.MainForm, VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.Default, reportFile);
                        }
                    }
                }
                catch
                {
                    // An exception ends the loop, so the files after the failing one are not
                    // opened, and a general error text is shown.
                    DevExpress.XtraEditors.XtraMessageBox.Show(this, ErrorEnum.Exception.GetDescription(), VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        private void barDataSource_EditValueChanged(object sender, EventArgs e)
        {
            if (!IsDataLoaded)
            {
                return;
            }

            // An emptied selection falls back to daily data only, so FillData never sees an empty
            // list after loading.
            if (barDataSource.EditValue == null || (barDataSource.EditValue as List<object>)?.Count == 0)
            {
                // Setting EditValue here raises this handler again, which then finds a non-empty
                // list and stops.
                barDataSource.EditValue = new List<object>(new object[] { ReportDataSourceEnum.DayArchive });
            }
        }

        private void barRefresh_ItemClick(object sender, ItemClickEventArgs e)
        {
            // A refresh reports problems in a message box instead of throwing, because the form is
            // already open.
            FillData(allowThrow: false);
        }

        private void gridView_FocusedRowChanged(object sender, DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventArgs e)
        {
            RaiseSelectionChanged();
        }

        private void gridView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            RaiseSelectionChanged();
        }

        /// <summary>
        /// Every focus or selection change comes here and refreshes the bar items.
        /// </summary>
        protected override void OnSelectionChanged(VspDataControlSelectionChangedEventArgs args)
        {
            UpdateEnabledBarItems();
        }
        #endregion

        #region Helpers

        /// <summary>
        /// Returns the DbReportFile behind a grid row. Detached rows give null, so callers filter
        /// out rows already removed from the table.
        /// </summary>
        protected object GetObject(object row)
        {
            if (row == null)
            {
                return null;
            }
            else
            {
                if (gridControl.ColumnObject != null)
                {
                    return ((DataRowView)row).Row.RowState == DataRowState.Detached ? null : ((DataRowView)row).Row[gridControl.ColumnObject];
                }
                else if (row is ViewRecord)
                {
                    return ((ViewRecord)row).GetObject();
                }
                else
                {
                    return null;
                }
            }
        }

        internal override object GetFocusedObject()
        {
            // Returns null when no row is focused or when the focused row is detached.
            return GetObject(gridView.GetFocusedRow());
        }

        protected DataRow[] GetSelectedDataRows()
        {
            // Unlike GetSelectedObjects, this returns DataRows and does not check the row state.
            return gridView.GetSelectedRows().Select(c => gridView.GetDataRow(c)).Where(c => c != null).ToArray();
        }

        internal override object[] GetSelectedObjects()
        {
            // Each selected handle goes through GetObject, so the result holds DbReportFile
            // objects of rows that are still attached.
            return gridView.GetSelectedRows().Select(c => GetObject(gridView.GetRow(c))).Where(c => c != null).ToArray();
        }

        private void barSettings_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (worker.IsWork)
            {
                return;
            }

            // Cancelling the settings dialog keeps the previous parameters.
            if ((VspFormManager.OpenForm<VspFormReportParameters>(this, VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.Default, VspFormReportParametersMode.ExportMode, workReportParameters) as ReportParameters) is ReportParameters reportSettings)
            {
                // The confirmed settings replace workReportParameters for later runs. Settings
                // cannot be opened while a run is active.
                workReportParameters = reportSettings;
            }
        }
        #endregion

        #region Designer

        /// <summary>
        /// Disposing the components container also disposes what was created with it: barManager,
        /// the docking controller, imageCollection, the tooltip controller, the popup menu and
        /// worker.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout. The top toolbar holds the run, stop, settings, clear, refresh,
        /// period, data type, show, delete and filter items, the bottom status bar holds the
        /// caption and the progress bar, and the grid fills the rest. The image indexes used in
        /// code follow imageCollection's order here, for example 3 Status_Ok, 7 Report_16x16, 9
        /// EquipType_Common_16x16, 18 MeasureScheme_Common, and 20 and 21 for the filter images. F5
        /// triggers Refresh, and the grid sorts by object, report and task name with multi-select
        /// on.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VspFormReportFiles));
            barManager = new DevExpress.XtraBars.BarManager(components);
            bar1 = new DevExpress.XtraBars.Bar();
            barReadAll = new DevExpress.XtraBars.BarButtonItem();
            barReadSelected = new DevExpress.XtraBars.BarButtonItem();
            barStop = new DevExpress.XtraBars.BarButtonItem();
            barSettings = new DevExpress.XtraBars.BarButtonItem();
            barCleanData = new DevExpress.XtraBars.BarButtonItem();
            barRefresh = new DevExpress.XtraBars.BarButtonItem();
            barTimeStart = new DevExpress.XtraBars.BarEditItem();
            editTimeStart = new VspDateEditRepositoryItem();
            barTimeEnd = new DevExpress.XtraBars.BarEditItem();
            editTimeEnd = new VspDateEditRepositoryItem();
            barDataSource = new DevExpress.XtraBars.BarEditItem();
            editDataSource = new DevExpress.XtraEditors.Repository.RepositoryItemCheckedComboBoxEdit();
            barShowReport = new DevExpress.XtraBars.BarButtonItem();
            barRemove = new DevExpress.XtraBars.BarButtonItem();
            barFilter = new DevExpress.XtraBars.BarButtonItem();
            bar2 = new DevExpress.XtraBars.Bar();
            BarItemStatus = new DevExpress.XtraBars.BarStaticItem();
            barStatusProgress = new DevExpress.XtraBars.BarEditItem();
            repositoryItemProgressBar1 = new DevExpress.XtraEditors.Repository.RepositoryItemProgressBar();
            barAndDockingController = new DevExpress.XtraBars.BarAndDockingController(components);
            barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            imageCollection = new DevExpress.Utils.ImageCollection(components);
            barButtonItem1 = new DevExpress.XtraBars.BarButtonItem();
            barButtonItem2 = new DevExpress.XtraBars.BarButtonItem();
            gridControl = new VspGridControl();
            gridView = new DevExpress.XtraGrid.Views.Grid.GridView();
            colErrorIcon = new DevExpress.XtraGrid.Columns.GridColumn();
            ErrorImageComboBox = new DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox();
            colReportIcon = new DevExpress.XtraGrid.Columns.GridColumn();
            ReportImageComboBox = new DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox();
            colObjectIcon = new DevExpress.XtraGrid.Columns.GridColumn();
            ObjectImageComboBox = new DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox();
            colObjectName = new DevExpress.XtraGrid.Columns.GridColumn();
            colSignName = new DevExpress.XtraGrid.Columns.GridColumn();
            colReportName = new DevExpress.XtraGrid.Columns.GridColumn();
            colReportTaskName = new DevExpress.XtraGrid.Columns.GridColumn();
            colDataSource = new DevExpress.XtraGrid.Columns.GridColumn();
            colTimeStart = new DevExpress.XtraGrid.Columns.GridColumn();
            colTimeEnd = new DevExpress.XtraGrid.Columns.GridColumn();
            colState = new DevExpress.XtraGrid.Columns.GridColumn();
            toolTipController1 = new DevExpress.Utils.ToolTipController(components);
            popupMenu1 = new DevExpress.XtraBars.PopupMenu(components);
            worker = new ObvaTo.VspThread(components);
            ((System.ComponentModel.ISupportInitialize)barManager).BeginInit();
            ((System.ComponentModel.ISupportInitialize)editTimeStart).BeginInit();
            ((System.ComponentModel.ISupportInitialize)editTimeStart.CalendarTimeProperties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)editTimeEnd).BeginInit();
            ((System.ComponentModel.ISupportInitialize)editTimeEnd.CalendarTimeProperties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)editDataSource).BeginInit();
            ((System.ComponentModel.ISupportInitialize)repositoryItemProgressBar1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)barAndDockingController).BeginInit();
            ((System.ComponentModel.ISupportInitialize)imageCollection).BeginInit();
            ((System.ComponentModel.ISupportInitialize)gridControl).BeginInit();
            ((System.ComponentModel.ISupportInitialize)gridView).BeginInit();
            ((System.ComponentModel.ISupportInitialize)ErrorImageComboBox).BeginInit();
            ((System.ComponentModel.ISupportInitialize)ReportImageComboBox).BeginInit();
            ((System.ComponentModel.ISupportInitialize)ObjectImageComboBox).BeginInit();
            ((System.ComponentModel.ISupportInitialize)popupMenu1).BeginInit();
            SuspendLayout();
            // 
            // barManager
            // 
            barManager.AllowCustomization = false;
            barManager.AllowItemAnimatedHighlighting = false;
            barManager.AllowMoveBarOnToolbar = false;
            barManager.AllowQuickCustomization = false;
            barManager.AllowShowToolbarsPopup = false;
            barManager.Bars.AddRange(new DevExpress.XtraBars.Bar[] { bar1, bar2 });
            barManager.Controller = barAndDockingController;
            barManager.DockControls.Add(barDockControlTop);
            barManager.DockControls.Add(barDockControlBottom);
            barManager.DockControls.Add(barDockControlLeft);
            barManager.DockControls.Add(barDockControlRight);
            barManager.Form = this;
            barManager.Images = imageCollection;
            barManager.Items.AddRange(new DevExpress.XtraBars.BarItem[] { barReadSelected, barStop, BarItemStatus, barStatusProgress, barCleanData, barRemove, barReadAll, barButtonItem1, barButtonItem2, barShowReport, barTimeStart, barTimeEnd, barDataSource, barRefresh, barSettings, barFilter });
            barManager.MaxItemId = 38;
            barManager.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] { repositoryItemProgressBar1, editTimeStart, editTimeEnd, editDataSource });
            barManager.StatusBar = bar2;
            // 
            // bar1
            // 
            bar1.BarName = "Сервис";
            bar1.DockCol = 0;
            bar1.DockRow = 0;
            bar1.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            bar1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
                new DevExpress.XtraBars.LinkPersistInfo(barReadAll, true),
                new DevExpress.XtraBars.LinkPersistInfo(barReadSelected),
                new DevExpress.XtraBars.LinkPersistInfo(barStop),
                new DevExpress.XtraBars.LinkPersistInfo(barSettings, true),
                new DevExpress.XtraBars.LinkPersistInfo(barCleanData, true),
                new DevExpress.XtraBars.LinkPersistInfo(barRefresh, true),
                new DevExpress.XtraBars.LinkPersistInfo(barTimeStart),
                new DevExpress.XtraBars.LinkPersistInfo(barTimeEnd),
                new DevExpress.XtraBars.LinkPersistInfo(barDataSource),
                new DevExpress.XtraBars.LinkPersistInfo(barShowReport, true),
                new DevExpress.XtraBars.LinkPersistInfo(barRemove, true),
                new DevExpress.XtraBars.LinkPersistInfo(barFilter, true) });
            bar1.OptionsBar.DrawBorder = false;
            bar1.OptionsBar.DrawDragBorder = false;
            bar1.Text = "Сервис";
            // 
            // barReadAll
            // 
            barReadAll.Caption = "Выполнить вывод для всех";
            barReadAll.Id = 28;
            barReadAll.ImageOptions.ImageIndex = 6;
            barReadAll.Name = "barReadAll";
            barReadAll.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(barRead_ItemClick);
            // 
            // barReadSelected
            // 
            barReadSelected.Caption = "Выполнить вывод для выделенных";
            barReadSelected.Id = 5;
            barReadSelected.ImageOptions.ImageIndex = 0;
            barReadSelected.Name = "barReadSelected";
            barReadSelected.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(barRead_ItemClick);
            // 
            // barStop
            // 
            barStop.Caption = "Остановить";
            barStop.Id = 7;
            barStop.ImageOptions.ImageIndex = 1;
            barStop.Name = "barStop";
            barStop.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(barStop_ItemClick);
            // 
            // barSettings
            // 
            barSettings.Caption = "Настройки";
            barSettings.Id = 36;
            barSettings.ImageOptions.ImageIndex = 19;
            barSettings.Name = "barSettings";
            barSettings.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(barSettings_ItemClick);
            // 
            // barCleanData
            // 
            barCleanData.Caption = "Очистить";
            barCleanData.Id = 26;
            barCleanData.ImageOptions.ImageIndex = 2;
            barCleanData.Name = "barCleanData";
            barCleanData.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(barCleanData_ItemClick);
            // 
            // barRefresh
            // 
            barRefresh.Caption = "Обновить";
            barRefresh.Id = 35;
            barRefresh.ImageOptions.ImageIndex = 8;
            barRefresh.ItemShortcut = new DevExpress.XtraBars.BarShortcut(System.Windows.Forms.Keys.F5);
            barRefresh.Name = "barRefresh";
            barRefresh.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(barRefresh_ItemClick);
            // 
            // barTimeStart
            // 
            barTimeStart.Caption = "C:";
            barTimeStart.Edit = editTimeStart;
            barTimeStart.EditWidth = 140;
            barTimeStart.Id = 32;
            barTimeStart.Name = "barTimeStart";
            barTimeStart.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.Caption;
            // 
            // editTimeStart
            // 
            editTimeStart.AllowNullInput = DevExpress.Utils.DefaultBoolean.False;
            editTimeStart.AutoHeight = false;
            editTimeStart.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
            editTimeStart.CalendarTimeProperties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
            editTimeStart.Name = "editTimeStart";
            // 
            // barTimeEnd
            // 
            barTimeEnd.Caption = "по:";
            barTimeEnd.Edit = editTimeEnd;
            barTimeEnd.EditWidth = 140;
            barTimeEnd.Id = 33;
            barTimeEnd.Name = "barTimeEnd";
            barTimeEnd.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.Caption;
            // 
            // editTimeEnd
            // 
            editTimeEnd.AllowNullInput = DevExpress.Utils.DefaultBoolean.False;
            editTimeEnd.AutoHeight = false;
            editTimeEnd.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
            editTimeEnd.CalendarTimeProperties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
            editTimeEnd.Name = "editTimeEnd";
            // 
            // barDataSource
            // 
            barDataSource.Caption = "данные:";
            barDataSource.Edit = editDataSource;
            barDataSource.EditWidth = 200;
            barDataSource.Id = 34;
            barDataSource.Name = "barDataSource";
            barDataSource.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.Caption;
            barDataSource.EditValueChanged += new System.EventHandler(barDataSource_EditValueChanged);
            // 
            // editDataSource
            // 
            editDataSource.AllowNullInput = DevExpress.Utils.DefaultBoolean.False;
            editDataSource.AutoHeight = false;
            editDataSource.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
            editDataSource.EditValueType = DevExpress.XtraEditors.Repository.EditValueTypeCollection.List;
            editDataSource.Name = "editDataSource";
            // 
            // barShowReport
            // 
            barShowReport.Caption = "Просмотреть в новом окне";
            barShowReport.Id = 31;
            barShowReport.ImageOptions.ImageIndex = 7;
            barShowReport.Name = "barShowReport";
            barShowReport.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(barShowReport_ItemClick);
            // 
            // barRemove
            // 
            barRemove.Caption = "Удалить";
            barRemove.Id = 27;
            barRemove.ImageOptions.ImageIndex = 5;
            barRemove.Name = "barRemove";
            barRemove.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(barRemove_ItemClick);
            // 
            // barFilter
            // 
            barFilter.Caption = "Фильтр";
            barFilter.Id = 37;
            barFilter.ImageOptions.ImageIndex = 20;
            barFilter.Name = "barFilter";
            barFilter.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(barFilter_ItemClick);
            // 
            // bar2
            // 
            bar2.BarName = "Пользовательская 3";
            bar2.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Bottom;
            bar2.DockCol = 0;
            bar2.DockRow = 0;
            bar2.DockStyle = DevExpress.XtraBars.BarDockStyle.Bottom;
            bar2.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
                new DevExpress.XtraBars.LinkPersistInfo(BarItemStatus),
                new DevExpress.XtraBars.LinkPersistInfo(barStatusProgress) });
            bar2.OptionsBar.AllowQuickCustomization = false;
            bar2.OptionsBar.DrawDragBorder = false;
            bar2.OptionsBar.UseWholeRow = true;
            bar2.Text = "Пользовательская 3";
            // 
            // BarItemStatus
            // 
            BarItemStatus.Caption = "Формирование отчетов не выполняется";
            BarItemStatus.Id = 23;
            BarItemStatus.Name = "BarItemStatus";
            // 
            // barStatusProgress
            // 
            barStatusProgress.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Right;
            barStatusProgress.Caption = "barEditItem1";
            barStatusProgress.Edit = repositoryItemProgressBar1;
            barStatusProgress.EditWidth = 291;
            barStatusProgress.Id = 24;
            barStatusProgress.Name = "barStatusProgress";
            // 
            // repositoryItemProgressBar1
            // 
            repositoryItemProgressBar1.Name = "repositoryItemProgressBar1";
            // 
            // barAndDockingController
            // 
            barAndDockingController.PropertiesBar.AllowLinkLighting = false;
            // 
            // barDockControlTop
            // 
            barDockControlTop.CausesValidation = false;
            barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
            barDockControlTop.Location = new System.Drawing.Point(0, 0);
            barDockControlTop.Manager = barManager;
            barDockControlTop.Size = new System.Drawing.Size(971, 24);
            // 
            // barDockControlBottom
            // 
            barDockControlBottom.CausesValidation = false;
            barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            barDockControlBottom.Location = new System.Drawing.Point(0, 322);
            barDockControlBottom.Manager = barManager;
            barDockControlBottom.Size = new System.Drawing.Size(971, 22);
            // 
            // barDockControlLeft
            // 
            barDockControlLeft.CausesValidation = false;
            barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            barDockControlLeft.Location = new System.Drawing.Point(0, 24);
            barDockControlLeft.Manager = barManager;
            barDockControlLeft.Size = new System.Drawing.Size(0, 298);
            // 
            // barDockControlRight
            // 
            barDockControlRight.CausesValidation = false;
            barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
            barDockControlRight.Location = new System.Drawing.Point(971, 24);
            barDockControlRight.Manager = barManager;
            barDockControlRight.Size = new System.Drawing.Size(0, 298);
            // 
            // imageCollection
            // 
            imageCollection.ImageStream = (DevExpress.Utils.ImageCollectionStreamer)resources.GetObject("imageCollection.ImageStream");
            imageCollection.InsertImage(Properties.Resources.Action_Read, "Action_Read", typeof(Properties.Resources), 0);
            imageCollection.Images.SetKeyName(0, "Action_Read");
            imageCollection.InsertImage(Properties.Resources.Action_Stop, "Action_Stop", typeof(Properties.Resources), 1);
            imageCollection.Images.SetKeyName(1, "Action_Stop");
            imageCollection.InsertImage(Properties.Resources.Action_Clear, "Action_Clear", typeof(Properties.Resources), 2);
            imageCollection.Images.SetKeyName(2, "Action_Clear");
            imageCollection.InsertImage(Properties.Resources.Status_Ok, "Status_Ok", typeof(Properties.Resources), 3);
            imageCollection.Images.SetKeyName(3, "Status_Ok");
            imageCollection.InsertImage(Properties.Resources.Status_Warning, "Status_Warning", typeof(Properties.Resources), 4);
            imageCollection.Images.SetKeyName(4, "Status_Warning");
            imageCollection.InsertImage(Properties.Resources.Item_Delete_16x16, "Item_Delete_16x16", typeof(Properties.Resources), 5);
            imageCollection.Images.SetKeyName(5, "Item_Delete_16x16");
            imageCollection.InsertImage(Properties.Resources.Action_Exchange, "Action_Exchange", typeof(Properties.Resources), 6);
            imageCollection.Images.SetKeyName(6, "Action_Exchange");
            imageCollection.InsertImage(Properties.Resources.Report_16x16, "Report_16x16", typeof(Properties.Resources), 7);
            imageCollection.Images.SetKeyName(7, "Report_16x16");
            imageCollection.InsertImage(Properties.Resources.Action_Refresh_16x16, "Action_Refresh_16x16", typeof(Properties.Resources), 8);
            imageCollection.Images.SetKeyName(8, "Action_Refresh_16x16");
            imageCollection.InsertImage(Properties.Resources.EquipType_Common_16x16, "EquipType_Common_16x16", typeof(Properties.Resources), 9);
            imageCollection.Images.SetKeyName(9, "EquipType_Common_16x16");
            imageCollection.InsertImage(Properties.Resources.MeasureScheme_SO, "MeasureScheme_SO", typeof(Properties.Resources), 10);
            imageCollection.Images.SetKeyName(10, "MeasureScheme_SO");
            imageCollection.InsertImage(Properties.Resources.MeasureScheme_GVS, "MeasureScheme_GVS", typeof(Properties.Resources), 11);
            imageCollection.Images.SetKeyName(11, "MeasureScheme_GVS");
            imageCollection.InsertImage(Properties.Resources.MeasureScheme_SO_GVS, "MeasureScheme_SO_GVS", typeof(Properties.Resources), 12);
            imageCollection.Images.SetKeyName(12, "MeasureScheme_SO_GVS");
            imageCollection.InsertImage(Properties.Resources.MeasureScheme_HVS, "MeasureScheme_HVS", typeof(Properties.Resources), 13);
            imageCollection.Images.SetKeyName(13, "MeasureScheme_HVS");
            imageCollection.InsertImage(Properties.Resources.MeasureScheme_Electric, "MeasureScheme_Electric", typeof(Properties.Resources), 14);
            imageCollection.Images.SetKeyName(14, "MeasureScheme_Electric");
            imageCollection.InsertImage(Properties.Resources.MeasureScheme_GAS, "MeasureScheme_GAS", typeof(Properties.Resources), 15);
            imageCollection.Images.SetKeyName(15, "MeasureScheme_GAS");
            imageCollection.InsertImage(Properties.Resources.MeasureScheme_PS, "MeasureScheme_PS", typeof(Properties.Resources), 16);
            imageCollection.Images.SetKeyName(16, "MeasureScheme_PS");
            imageCollection.InsertImage(Properties.Resources.MeasureScheme_PS_GVS, "MeasureScheme_PS_GVS", typeof(Properties.Resources), 17);
            imageCollection.Images.SetKeyName(17, "MeasureScheme_PS_GVS");
            imageCollection.InsertImage(Properties.Resources.MeasureScheme_Common, "MeasureScheme_Common", typeof(Properties.Resources), 18);
            imageCollection.Images.SetKeyName(18, "MeasureScheme_Common");
            imageCollection.InsertImage(Properties.Resources.Equip_Settings, "Equip_Settings", typeof(Properties.Resources), 19);
            imageCollection.Images.SetKeyName(19, "Equip_Settings");
            imageCollection.InsertImage(Properties.Resources.Action_Filter_16x16, "Action_Filter_16x16", typeof(Properties.Resources), 20);
            imageCollection.Images.SetKeyName(20, "Action_Filter_16x16");
            imageCollection.InsertImage(Properties.Resources.Action_FilterClear_16x16, "Action_FilterClear_16x16", typeof(Properties.Resources), 21);
            imageCollection.Images.SetKeyName(21, "Action_FilterClear_16x16");
            // 
            // barButtonItem1
            // 
            barButtonItem1.Caption = "barButtonItem1";
            barButtonItem1.Id = 29;
            barButtonItem1.Name = "barButtonItem1";
            // 
            // barButtonItem2
            // 
            barButtonItem2.Caption = "barButtonItem2";
            barButtonItem2.Id = 30;
            barButtonItem2.Name = "barButtonItem2";
            // 
            // gridControl
            // 
            gridControl.AllowDrop = true;
            gridControl.Dock = System.Windows.Forms.DockStyle.Fill;
            gridControl.Location = new System.Drawing.Point(0, 24);
            gridControl.MainView = gridView;
            gridControl.Name = "gridControl";
            gridControl.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] { ErrorImageComboBox, ReportImageComboBox, ObjectImageComboBox });
            gridControl.Size = new System.Drawing.Size(971, 298);
            gridControl.TabIndex = 7;
            gridControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] { gridView });
            gridControl.DragDrop += new System.Windows.Forms.DragEventHandler(gridControl_DragDrop);
            gridControl.DragOver += new System.Windows.Forms.DragEventHandler(gridControl_DragOver);
            gridControl.MouseMove += new System.Windows.Forms.MouseEventHandler(gridControl_MouseMove);
            // 
            // gridView
            // 
            gridView.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] { colErrorIcon, colReportIcon, colObjectIcon, colObjectName, colReportName, colReportTaskName, colDataSource, colTimeStart, colTimeEnd, colState, colSignName });
            gridView.FocusRectStyle = DevExpress.XtraGrid.Views.Grid.DrawFocusRectStyle.None;
            gridView.GridControl = gridControl;
            gridView.Name = "gridView";
            gridView.OptionsBehavior.Editable = false;
            gridView.OptionsCustomization.AllowColumnMoving = false;
            gridView.OptionsCustomization.AllowGroup = false;
            gridView.OptionsCustomization.AllowQuickHideColumns = false;
            gridView.OptionsMenu.EnableColumnMenu = false;
            gridView.OptionsMenu.EnableFooterMenu = false;
            gridView.OptionsMenu.EnableGroupPanelMenu = false;
            gridView.OptionsSelection.EnableAppearanceFocusedCell = false;
            gridView.OptionsSelection.MultiSelect = true;
            gridView.OptionsView.ColumnAutoWidth = false;
            gridView.OptionsView.ShowGroupPanel = false;
            gridView.OptionsView.ShowIndicator = false;
            gridView.SortInfo.AddRange(new DevExpress.XtraGrid.Columns.GridColumnSortInfo[] {
                new DevExpress.XtraGrid.Columns.GridColumnSortInfo(colObjectName, DevExpress.Data.ColumnSortOrder.Ascending),
                new DevExpress.XtraGrid.Columns.GridColumnSortInfo(colReportName, DevExpress.Data.ColumnSortOrder.Ascending),
                new DevExpress.XtraGrid.Columns.GridColumnSortInfo(colReportTaskName, DevExpress.Data.ColumnSortOrder.Ascending) });
            gridView.RowCellClick += new DevExpress.XtraGrid.Views.Grid.RowCellClickEventHandler(gridView_RowCellClick);
            gridView.PopupMenuShowing += new DevExpress.XtraGrid.Views.Grid.PopupMenuShowingEventHandler(gridView_PopupMenuShowing);
            gridView.SelectionChanged += new DevExpress.Data.SelectionChangedEventHandler(gridView_SelectionChanged);
            gridView.FocusedRowChanged += new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventHandler(gridView_FocusedRowChanged);
            gridView.ColumnFilterChanged += new System.EventHandler(gridView_ColumnFilterChanged);
            gridView.KeyDown += new System.Windows.Forms.KeyEventHandler(gridView_KeyDown);
            // 
            // colErrorIcon
            // 
            colErrorIcon.ColumnEdit = ErrorImageComboBox;
            colErrorIcon.FieldName = "ErrorIcon";
            colErrorIcon.Name = "colErrorIcon";
            colErrorIcon.OptionsColumn.AllowEdit = false;
            colErrorIcon.OptionsColumn.AllowFocus = false;
            colErrorIcon.OptionsColumn.AllowShowHide = false;
            colErrorIcon.OptionsColumn.AllowSize = false;
            colErrorIcon.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
            colErrorIcon.OptionsColumn.ReadOnly = true;
            colErrorIcon.OptionsColumn.ShowCaption = false;
            colErrorIcon.OptionsColumn.ShowInCustomizationForm = false;
            colErrorIcon.OptionsFilter.AllowAutoFilter = false;
            colErrorIcon.Visible = true;
            colErrorIcon.VisibleIndex = 0;
            colErrorIcon.Width = 20;
            // 
            // ErrorImageComboBox
            // 
            ErrorImageComboBox.AutoHeight = false;
            ErrorImageComboBox.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
            ErrorImageComboBox.GlyphAlignment = DevExpress.Utils.HorzAlignment.Center;
            ErrorImageComboBox.Items.AddRange(new DevExpress.XtraEditors.Controls.ImageComboBoxItem[] {
                new DevExpress.XtraEditors.Controls.ImageComboBoxItem("ОК", 3, 3),
                new DevExpress.XtraEditors.Controls.ImageComboBoxItem("Warning", 4, 4) });
            ErrorImageComboBox.LargeImages = imageCollection;
            ErrorImageComboBox.Name = "ErrorImageComboBox";
            ErrorImageComboBox.SmallImages = imageCollection;
            // 
            // colReportIcon
            // 
            colReportIcon.ColumnEdit = ReportImageComboBox;
            colReportIcon.FieldName = "ReportIcon";
            colReportIcon.Name = "colReportIcon";
            colReportIcon.OptionsColumn.AllowEdit = false;
            colReportIcon.OptionsColumn.AllowFocus = false;
            colReportIcon.OptionsColumn.AllowShowHide = false;
            colReportIcon.OptionsColumn.AllowSize = false;
            colReportIcon.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
            colReportIcon.OptionsColumn.ReadOnly = true;
            colReportIcon.OptionsColumn.ShowCaption = false;
            colReportIcon.OptionsColumn.ShowInCustomizationForm = false;
            colReportIcon.OptionsFilter.AllowAutoFilter = false;
            colReportIcon.OptionsFilter.AllowFilter = false;
            colReportIcon.Visible = true;
            colReportIcon.VisibleIndex = 1;
            colReportIcon.Width = 20;
            // 
            // ReportImageComboBox
            // 
            ReportImageComboBox.AutoHeight = false;
            ReportImageComboBox.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
            ReportImageComboBox.GlyphAlignment = DevExpress.Utils.HorzAlignment.Center;
            ReportImageComboBox.Items.AddRange(new DevExpress.XtraEditors.Controls.ImageComboBoxItem[] {
                new DevExpress.XtraEditors.Controls.ImageComboBoxItem("Отчет", 7, 7) });
            ReportImageComboBox.LargeImages = imageCollection;
            ReportImageComboBox.Name = "ReportImageComboBox";
            ReportImageComboBox.SmallImages = imageCollection;
            // 
            // colObjectIcon
            // 
            colObjectIcon.ColumnEdit = ObjectImageComboBox;
            colObjectIcon.FieldName = "ObjectIcon";
            colObjectIcon.Name = "colObjectIcon";
            colObjectIcon.OptionsColumn.AllowEdit = false;
            colObjectIcon.OptionsColumn.AllowFocus = false;
            colObjectIcon.OptionsColumn.AllowShowHide = false;
            colObjectIcon.OptionsColumn.AllowSize = false;
            colObjectIcon.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
            colObjectIcon.OptionsColumn.ReadOnly = true;
            colObjectIcon.OptionsColumn.ShowCaption = false;
            colObjectIcon.OptionsColumn.ShowInCustomizationForm = false;
            colObjectIcon.OptionsFilter.AllowAutoFilter = false;
            colObjectIcon.Visible = true;
            colObjectIcon.VisibleIndex = 2;
            colObjectIcon.Width = 20;
            // 
            // ObjectImageComboBox
            // 
            ObjectImageComboBox.AutoHeight = false;
            ObjectImageComboBox.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
            ObjectImageComboBox.GlyphAlignment = DevExpress.Utils.HorzAlignment.Center;
            ObjectImageComboBox.Items.AddRange(new DevExpress.XtraEditors.Controls.ImageComboBoxItem[] {
                new DevExpress.XtraEditors.Controls.ImageComboBoxItem("Прибор", 9, 9),
                new DevExpress.XtraEditors.Controls.ImageComboBoxItem("СО", 10, 10),
                new DevExpress.XtraEditors.Controls.ImageComboBoxItem("ГВС", 11, 11),
                new DevExpress.XtraEditors.Controls.ImageComboBoxItem("СО+ГВС", 12, 12),
                new DevExpress.XtraEditors.Controls.ImageComboBoxItem("ХВС", 13, 13),
                new DevExpress.XtraEditors.Controls.ImageComboBoxItem("Электроэнергия", 14, 14),
                new DevExpress.XtraEditors.Controls.ImageComboBoxItem("Газ", 15, 15),
                new DevExpress.XtraEditors.Controls.ImageComboBoxItem("Пар", 16, 16),
                new DevExpress.XtraEditors.Controls.ImageComboBoxItem("Пар+ГВС", 17, 17),
                new DevExpress.XtraEditors.Controls.ImageComboBoxItem("Прочее", 18, 18) });
            ObjectImageComboBox.LargeImages = imageCollection;
            ObjectImageComboBox.Name = "ObjectImageComboBox";
            ObjectImageComboBox.SmallImages = imageCollection;
            // 
            // colObjectName
            // 
            colObjectName.Caption = "Точка учета / Прибор";
            colObjectName.FieldName = "ObjectName";
            colObjectName.Name = "colObjectName";
            colObjectName.OptionsColumn.AllowEdit = false;
            colObjectName.OptionsColumn.AllowShowHide = false;
            colObjectName.OptionsColumn.ReadOnly = true;
            colObjectName.OptionsColumn.ShowInCustomizationForm = false;
            colObjectName.UnboundType = DevExpress.Data.UnboundColumnType.String;
            colObjectName.Visible = true;
            colObjectName.VisibleIndex = 3;
            colObjectName.Width = 180;
            // 
            // colSignName
            // 
            colSignName.Caption = "Подписано";
            colSignName.FieldName = "SignName";
            colSignName.MinWidth = 150;
            colSignName.Name = "colSignName";
            colSignName.OptionsColumn.AllowEdit = false;
            colSignName.OptionsColumn.ReadOnly = true;
            colSignName.UnboundType = DevExpress.Data.UnboundColumnType.String;
            colSignName.Visible = true;
            colSignName.VisibleIndex = 10;
            colSignName.Width = 150;
            // 
            // colReportName
            // 
            colReportName.Caption = "Отчетная форма";
            colReportName.FieldName = "ReportName";
            colReportName.Name = "colReportName";
            colReportName.OptionsColumn.AllowEdit = false;
            colReportName.OptionsColumn.AllowShowHide = false;
            colReportName.OptionsColumn.ReadOnly = true;
            colReportName.OptionsColumn.ShowInCustomizationForm = false;
            colReportName.UnboundType = DevExpress.Data.UnboundColumnType.String;
            colReportName.Visible = true;
            colReportName.VisibleIndex = 4;
            colReportName.Width = 220;
            // 
            // colReportTaskName
            // 
            colReportTaskName.Caption = "Задание";
            colReportTaskName.FieldName = "ReportTaskName";
            colReportTaskName.Name = "colReportTaskName";
            colReportTaskName.OptionsColumn.AllowEdit = false;
            colReportTaskName.OptionsColumn.AllowShowHide = false;
            colReportTaskName.OptionsColumn.ReadOnly = true;
            colReportTaskName.OptionsColumn.ShowInCustomizationForm = false;
            colReportTaskName.UnboundType = DevExpress.Data.UnboundColumnType.String;
            colReportTaskName.Visible = true;
            colReportTaskName.VisibleIndex = 5;
            colReportTaskName.Width = 160;
            // 
            // colDataSource
            // 
            colDataSource.Caption = "Данные";
            colDataSource.FieldName = "DataSource";
            colDataSource.Name = "colDataSource";
            colDataSource.OptionsColumn.AllowEdit = false;
            colDataSource.OptionsColumn.ReadOnly = true;
            colDataSource.Visible = true;
            colDataSource.VisibleIndex = 6;
            colDataSource.Width = 90;
            // 
            // colTimeStart
            // 
            colTimeStart.Caption = "Начало";
            colTimeStart.FieldName = "TimeStart";
            colTimeStart.Name = "colTimeStart";
            colTimeStart.OptionsColumn.AllowEdit = false;
            colTimeStart.OptionsColumn.ReadOnly = true;
            colTimeStart.Visible = true;
            colTimeStart.VisibleIndex = 7;
            // 
            // colTimeEnd
            // 
            colTimeEnd.Caption = "Окончание";
            colTimeEnd.FieldName = "TimeEnd";
            colTimeEnd.Name = "colTimeEnd";
            colTimeEnd.OptionsColumn.AllowEdit = false;
            colTimeEnd.OptionsColumn.ReadOnly = true;
            colTimeEnd.Visible = true;
            colTimeEnd.VisibleIndex = 8;
            // 
            // colState
            // 
            colState.Caption = "Состояние";
            colState.FieldName = "State";
            colState.MinWidth = 160;
            colState.Name = "colState";
            colState.OptionsColumn.AllowEdit = false;
            colState.OptionsColumn.ReadOnly = true;
            colState.UnboundType = DevExpress.Data.UnboundColumnType.String;
            colState.Visible = true;
            colState.VisibleIndex = 9;
            colState.Width = 160;
            // 
            // popupMenu1
            // 
            popupMenu1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
                new DevExpress.XtraBars.LinkPersistInfo(barReadAll),
                new DevExpress.XtraBars.LinkPersistInfo(barReadSelected),
                new DevExpress.XtraBars.LinkPersistInfo(barStop),
                new DevExpress.XtraBars.LinkPersistInfo(barCleanData, true),
                new DevExpress.XtraBars.LinkPersistInfo(barShowReport, true),
                new DevExpress.XtraBars.LinkPersistInfo(barRemove, true),
                new DevExpress.XtraBars.LinkPersistInfo(barFilter, true) });
            popupMenu1.Manager = barManager;
            popupMenu1.Name = "popupMenu1";
            // 
            // worker
            // 
            worker.Priority = System.Threading.ThreadPriority.Normal;
            worker.ThreadName = "ReportWorker";
            worker.Work += new ObvaTo.VspThread.VspThreadWorkHandler(worker_Work);
            worker.Complete += new ObvaTo.VspThread.VspThreadCompleteHandler(worker_Complete);
            worker.ProgressChanged += new ObvaTo.VspThread.VspThreadProgressChangedHandler(worker_ProgressChanged);
            // 
            // VspFormReportFiles
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            ClientSize = new System.Drawing.Size(971, 344);
            Controls.Add(gridControl);
            Controls.Add(barDockControlLeft);
            Controls.Add(barDockControlRight);
            Controls.Add(barDockControlBottom);
            Controls.Add(barDockControlTop);
            IconOptions.Icon = (System.Drawing.Icon)resources.GetObject("VspFormReportFiles.IconOptions.Icon");
            LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            LookAndFeel.UseDefaultLookAndFeel = false;
            LookAndFeel.UseWindowsXPTheme = true;
            Name = "VspFormReportFiles";
            Text = "Сформированные отчеты";
            FormClosing += new System.Windows.Forms.FormClosingEventHandler(VspFormReportFiles_FormClosing);
            ((System.ComponentModel.ISupportInitialize)barManager).EndInit();
            ((System.ComponentModel.ISupportInitialize)editTimeStart.CalendarTimeProperties).EndInit();
            ((System.ComponentModel.ISupportInitialize)editTimeStart).EndInit();
            ((System.ComponentModel.ISupportInitialize)editTimeEnd.CalendarTimeProperties).EndInit();
            ((System.ComponentModel.ISupportInitialize)editTimeEnd).EndInit();
            ((System.ComponentModel.ISupportInitialize)editDataSource).EndInit();
            ((System.ComponentModel.ISupportInitialize)repositoryItemProgressBar1).EndInit();
            ((System.ComponentModel.ISupportInitialize)barAndDockingController).EndInit();
            ((System.ComponentModel.ISupportInitialize)imageCollection).EndInit();
            ((System.ComponentModel.ISupportInitialize)gridControl).EndInit();
            ((System.ComponentModel.ISupportInitialize)gridView).EndInit();
            ((System.ComponentModel.ISupportInitialize)ErrorImageComboBox).EndInit();
            ((System.ComponentModel.ISupportInitialize)ReportImageComboBox).EndInit();
            ((System.ComponentModel.ISupportInitialize)ObjectImageComboBox).EndInit();
            ((System.ComponentModel.ISupportInitialize)popupMenu1).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
        #endregion
    }
}
