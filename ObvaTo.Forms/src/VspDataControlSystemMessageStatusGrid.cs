/*
 * Shows the current status of system messages for the objects passed to the control in a grid, and
 * lets the user refresh the list, open an analysis form, reset messages, or start new
 * measure-scheme or equipment lists from the selection. OnLoadData opens a unit of work, keeps the
 * SystemMessageShowObject parameters and fills the table through UpdateData and FillRow.
 * OnSelectionChanged works out which menu items apply, and OnAction carries them out. A reset
 * groups the selected keys by system node into tasks for the designer-created dsHelper. When the
 * helper stops, dsHelper_Stopped removes the reset rows on the UI thread or reports an error.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.Drawing;
using DevExpress.Xpo;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraEditors;
using DevExpress.XtraBars;
using DevExpress.XtraReports.UI;

using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms {
    /// <summary>
    /// Table 
    /// </summary>
    public partial class VspDataControlSystemMessageStatusGrid : VspDataControlGrid, ISubscriberToCollection {
        private DataColumn colTimeRecive;
        private DataColumn colObjectType;
        private DataColumn colObjectText;
        private DataColumn colMessage;
        private DataColumn colTimeEvent;
        private DataColumn colTimeEventLast;
        private DataColumn colSource;
        private DataColumn colSourceText;

        /// <summary>
        /// One editor is shared by all three date columns; ExportMode.Value makes exports use the
        /// stored DateTime rather than the formatted text.
        /// </summary>
        private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit repositoryDateTime;

        /// <summary>
        /// Set in OnLoadData from Params; every UpdateData call, including a refresh, queries
        /// statuses for this same list.
        /// </summary>
        private List<SystemMessageShowObject> SystemMessageObjects;

        private BarButtonItem BarItemRefresh {
            get;
            set;
        }
        private BarButtonItem BarItemNewMeasureSchemeList {
            get;
            set;
        }
        private BarButtonItem BarItemNewEquipList {
            get;
            set;
        }

        /// <summary>
        /// The table columns are built here, before any data exists. InitGrid later finds the grid
        /// columns by these DataColumn names, so the two must stay in step.
        /// </summary>
        public VspDataControlSystemMessageStatusGrid() {
            InitializeComponent();
            this.repositoryDateTime = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit() {
                ExportMode = DevExpress.XtraEditors.Repository.ExportMode.Value
            };

            // Holds each row's SystemMessageKey; OnAction reads the key from this column, and
            // dsHelper_Stopped finds rows by it.
            ColumnObject = VspDataHelper.AddColumn(Table, "Object", typeof(SystemMessageKey), false, true);
            this.colTimeRecive = VspDataHelper.AddColumn(Table, "Получение", typeof(DateTime), false, false);
            this.colObjectType = VspDataHelper.AddColumn(Table, "Тип объекта", typeof(string), true, false);
            this.colObjectText = VspDataHelper.AddColumn(Table, "Объект", typeof(string), true, false);
            // The message column also serves as the base class's ColumnName.
            ColumnName = this.colMessage = VspDataHelper.AddColumn(Table, "Сообщение", typeof(string), false, false);
            this.colTimeEvent = VspDataHelper.AddColumn(Table, "Возникновение", typeof(DateTime), true, false);
            this.colTimeEventLast = VspDataHelper.AddColumn(Table, "Обновление", typeof(DateTime), true, false);
            // The raw source enum is kept hidden, so that ItemOpen can pass it to the analysis
            // form; colSourceText holds the shown text.
            this.colSource = VspDataHelper.AddColumn(Table, "Source", typeof(SystemMessageSourceTypeEnum), false, false);
            this.colSourceText = VspDataHelper.AddColumn(Table, "Источник", typeof(string), true, false);
            BarManager.ForceLinkCreate();
            ImagesMenu.AddImage(Properties.Resources.MessageReload_16x16);
            // AddImage appends the image, so Images.Count - 1 is its index: with 5 images already
            // present, the new one gets index 5.
            this.BarItemRefresh = new BarButtonItem(BarManager, "Обновить", ImagesMenu.Images.Count - 1);
            // OnAction recognises refresh by comparing the bar item itself; the action type is
            // Unknown, and the "Refresh" text plays no part in that check.
            this.BarItemRefresh.Tag = new VspDataControlAction(VspDataControlActionEnum.Unknown, "Refresh");
            this.BarItemRefresh.ItemClick += BarMenuItemClick;
            this.BarItemRefresh.ItemShortcut = new BarShortcut(Keys.F5);

            BarItemOpen.Caption = "Анализ";
            BarItemOpen.ImageOptions.Image = Properties.Resources.Menu_Analysis_16x16;
            BarItemDelete.Caption = "Сбросить";
            BarItemDelete.ImageOptions.Image = Properties.Resources.MessageReset_16x16;

            // Inserting at index Images.Count also appends, so the following Count - 1 again
            // points at the image just added.
            ImagesMenu.InsertImage(Properties.Resources.EquipType_ListOfMeasureSchemes_16x16, "EquipType_ListOfMeasureSchemes_16x16",
                typeof(Properties.Resources), ImagesMenu.Images.Count);
            this.BarItemNewMeasureSchemeList = new BarButtonItem(BarManager, "Создать список точек учета", ImagesMenu.Images.Count - 1);
            this.BarItemNewMeasureSchemeList.Tag = new VspDataControlAction(VspDataControlActionEnum.ItemNew,
                typeof(DbMeasureSchemeList));
            this.BarItemNewMeasureSchemeList.ItemClick += BarMenuItemClick;
            ImagesMenu.InsertImage(Properties.Resources.EquipType_ListOfEquips_16x16, "EquipType_ListOfEquips_16x16",
                typeof(Properties.Resources), ImagesMenu.Images.Count);
            this.BarItemNewEquipList = new BarButtonItem(BarManager, "Создать список приборов", ImagesMenu.Images.Count - 1);
            this.BarItemNewEquipList.Tag = new VspDataControlAction(VspDataControlActionEnum.ItemNew, typeof(DbEquipList));
            this.BarItemNewEquipList.ItemClick += BarMenuItemClick;

            // Both menus are rebuilt from scratch. The two "create list" items go only into the
            // popup menu, not into the toolbar.
            MenuBar.ItemLinks.Clear();
            MenuBar.ItemLinks.AddRange( new BarItem[] { this.BarItemRefresh, BarItemOpen, BarItemDelete, BarItemFilter } );
            MenuPopup.ItemLinks.Clear();
            MenuPopup.ItemLinks.AddRange( new BarItem[] { this.BarItemRefresh, BarItemOpen, BarItemDelete,
                this.BarItemNewMeasureSchemeList, this.BarItemNewEquipList, BarItemFilter } );

            RegBarGroupItemLink(this.BarItemRefresh);
            RegBarGroupItemLink(BarItemOpen, BarItemDelete);
            RegBarGroupItemLink(BarItemFilter);
            RegBarGroupItemLink(this.BarItemNewMeasureSchemeList, this.BarItemNewEquipList);

            this.vspPrintHelper1.CreateMenu(MenuBar, null);

            GridView.CustomColumnSort += GridView_CustomColumnSort;

            // Standalone mode switches the bar to large icons and replaces some images with SVG
            // versions.
            if(VspGlobal.ApplicationType == VspApplicationEnum.VSP_Standalone) {
                BarManager.Controller.PropertiesBar.LargeIcons = true;
                BarItemFilter.ImageOptions.SvgImage = Properties.Resources.Common_Filter;
                this.BarItemRefresh.ImageOptions.SvgImage = Properties.Resources.Common_MailClose_Reload;
                BarItemDelete.ImageOptions.SvgImage = Properties.Resources.Common_MailClose_Reset;
            }
        }

        /// <summary>
        /// Only string columns get SortMode.Custom in InitGrid, so only they reach this handler.
        /// Setting Handled makes the grid use SmartComparer's result instead of its default
        /// comparison.
        /// </summary>
        private void GridView_CustomColumnSort(object sender, CustomColumnSortEventArgs e) {
            e.Result = SmartComparer.StaticCompare(e.Value1, e.Value2);
            e.Handled = true;
        }

        /// <summary>
        /// Rebuilds the whole table on each call, so a refresh throws away current rows, including
        /// any already removed after a reset. Statuses come from StatusInfo for the stored objects.
        /// The database objects those statuses refer to are loaded in one FromDb call and shared by
        /// every FillRow call.
        /// </summary>
        void UpdateData() {
            BeginUpdate();
            this.Table.Rows.Clear();

            var statusDatas = StatusInfo.Default.GetMessageStatus(SystemMessageObjects);
            SystemMessageObjectData dbObjectsData = SystemMessageObjectData.FromDb(statusDatas, Session);

            foreach(SystemMessageStatusDef status in statusDatas) {
                DataRow row = this.Table.NewRow();
                FillRow(row, status, dbObjectsData);
                Table.Rows.Add(row);
            }
            EndUpdate();
        }

        /// <summary>
        /// Session must be created first, because UpdateData and the later actions read through it.
        /// If Params holds no SystemMessageShowObject, loading stops with ArgumentException before
        /// the grid is bound. IsDataLoaded is set only after the data and menu state are ready.
        /// </summary>
        protected override void OnLoadData() {
            Session = VspClient.Default.CreateUnitOfWork(true);
            SystemMessageObjects = Params.Objects.OfType<SystemMessageShowObject>().ToList();
            if(SystemMessageObjects.Count == 0) {
                throw new ArgumentException("SystemMessageObjects");
            }

            InitGrid();
            UpdateData();
            RaiseSelectionChanged();
            IsDataLoaded = true;
        }

        public override void OnFormLoad() {
            GridView.BestFitColumns();
        }

        /// <summary>
        /// The data source is bound first, so that GridView.Columns exists and can be indexed by
        /// the DataColumn names. Receive time is sorted newest first and object text A to Z.
        /// </summary>
        private void InitGrid() {
            InternalGridControl.DataSource = Table;

            GridView.Columns[colTimeRecive.ColumnName].DisplayFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
            GridView.Columns[colTimeRecive.ColumnName].DisplayFormat.FormatString = "dd.MM.yyyy HH:mm:ss";
            GridView.Columns[colTimeRecive.ColumnName].ColumnEdit = this.repositoryDateTime;
            GridView.Columns[colTimeRecive.ColumnName].SortOrder = DevExpress.Data.ColumnSortOrder.Descending;

            GridView.Columns[colTimeEvent.ColumnName].DisplayFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
            GridView.Columns[colTimeEvent.ColumnName].DisplayFormat.FormatString = "dd.MM.yyyy HH:mm:ss";
            GridView.Columns[colTimeEvent.ColumnName].ColumnEdit = this.repositoryDateTime;
            GridView.Columns[colTimeEventLast.ColumnName].DisplayFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
            GridView.Columns[colTimeEventLast.ColumnName].DisplayFormat.FormatString = "dd.MM.yyyy HH:mm:ss";
            GridView.Columns[colTimeEventLast.ColumnName].ColumnEdit = this.repositoryDateTime;

            GridView.Columns[ColumnObject.ColumnName].Visible = false;
            GridView.Columns[colObjectType.ColumnName].Visible = true;
            GridView.Columns[colObjectText.ColumnName].Visible = true;
            GridView.Columns[colObjectText.ColumnName].SortOrder = DevExpress.Data.ColumnSortOrder.Ascending;
            GridView.Columns[colSource.ColumnName].Visible = false;

            // Every column filters with "contains" in the auto-filter row. String columns switch
            // to custom sorting, which sends them to GridView_CustomColumnSort.
            foreach(DevExpress.XtraGrid.Columns.GridColumn gridColumn in GridView.Columns) {
                gridColumn.OptionsFilter.AutoFilterCondition = DevExpress.XtraGrid.Columns.AutoFilterCondition.Contains;
                if(Table.Columns[gridColumn.FieldName].DataType == typeof(string)) {
                    gridColumn.SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom;
                }
            }
        }

        /// <summary>
        /// Texts for object type, object and message are resolved from the preloaded data, so
        /// FillRow issues no queries of its own.
        /// </summary>
        void FillRow(DataRow row, SystemMessageStatusDef status, SystemMessageObjectData data) {
            VspDataHelper.SetValue(row, ColumnObject, status.Key);
            // SpecifyKind forces the stored value to be read as UTC before conversion. For
            // example, 10:00 UTC is shown as 13:00 in a UTC+3 time zone.
            VspDataHelper.SetValue(row, this.colTimeRecive, DateTime.SpecifyKind(status.TimeReceivedUtc, DateTimeKind.Utc).ToLocalTime());
            VspDataHelper.SetValue(row, this.colObjectType, SystemMessageHelper.GetObjectTypeText(status.MessageObject, data));
            VspDataHelper.SetValue(row, this.colObjectText, SystemMessageHelper.GetObjectText(status.MessageObject, data));
            VspDataHelper.SetValue(row, this.colMessage, SystemMessageHelper.GetMessageText(status.MessageObject, data, status.Code));
            VspDataHelper.SetValue(row, this.colTimeEvent, status.TimeEvent);
            VspDataHelper.SetValue(row, this.colTimeEventLast, status.TimeEventLast);
            VspDataHelper.SetValue(row, this.colSource, status.SourceType);
            VspDataHelper.SetValue(row, this.colSourceText, SystemMessageHelper.GetSourceText(status.SourceType));
        }

        /// <summary>
        /// Every flag starts false, so with nothing selected all optional items are hidden and
        /// reset is off.
        /// </summary>
        protected override void OnSelectionChanged(VspDataControlSelectionChangedEventArgs e) {
            bool allowNewMeasureSchemeList = false;
            bool allowNewEquipList = false;
            bool allowOpenAnalysisForm = false;
            bool allowUserReset = false;

            SystemMessageKey[] selObjs = this.GetSelectedData();
            if(selObjs.Length > 0) {
                // Reset needs the admin right and at least one selected message whose code type
                // allows a user reset; one such message in the selection is enough.
                if(VspClient.Default.UserRights.Allow(
                    UserRightEnum.IsSystemMessageShowAdmin
                )) {
                    if(selObjs.Any(it => SystemMessageHelper.AllowUserReset(it.Code.Type))) {
                        allowUserReset = true;
                    }
                }

                var selObject = new VspSelectedData(selObjs);
                // The list-creation items stay hidden in standalone mode and need both the
                // matching right and at least one selected object of that kind.
                allowNewMeasureSchemeList = VspGlobal.ApplicationType != VspApplicationEnum.VSP_Standalone
                    && VspClient.Default.UserRights.Allow(UserRightEnum.IsMeasureSchemeList) && selObject.HasAnyMeasureScheme;
                allowNewEquipList = VspGlobal.ApplicationType != VspApplicationEnum.VSP_Standalone
                    && VspClient.Default.UserRights.Allow(UserRightEnum.IsEquip) && selObject.HasAnyEquip;
            }

            // The analysis form is offered only for exactly one selected row, and only if
            // AnalysisFormHelper accepts its object and code.
            if(selObjs.Length == 1 && AnalysisFormHelper.AllowOpenAnalysisForm(Session, selObjs[0].MessageObject, selObjs[0].Code)) {
                allowOpenAnalysisForm = true;
            }

            e.BarSettings[this.BarItemNewMeasureSchemeList] = BarSetting.SetVisibility(allowNewMeasureSchemeList);
            e.BarSettings[this.BarItemNewEquipList] = BarSetting.SetVisibility(allowNewEquipList);
            e.BarSettings[this.BarItemOpen] = BarSetting.SetVisibility(allowOpenAnalysisForm);

            // Reset visibility goes together with whether the helper is idle.
            // RaiseSelectionChanged is called when a reset starts and when it stops, so this
            // setting is recomputed at both points.
            e.BarSettings[this.BarItemDelete] = BarSetting.Set(allowUserReset, !dsHelper.IsRunning);
        }

        protected override void OnAction(VspDataControlActionEventArgs e) {
            switch(e.Action.ActionType) {
                case VspDataControlActionEnum.Unknown:
                    // Other Unknown-type items fall through to the break and do nothing.
                    if(e.BarItem.Equals(this.BarItemRefresh)) {
                        this.UpdateData();
                        return;
                    }
                    break;
                case VspDataControlActionEnum.ItemDelete:
                    // Rights are checked again here, because the action can be invoked apart from
                    // the menu state computed in OnSelectionChanged.
                    VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.IsSystemMessageShowAdmin);
                    var delInfos = this.GetSelectedData().Where(it => SystemMessageHelper.AllowUserReset(it.Code.Type)).ToArray();
                    // Keys whose type does not allow a user reset are dropped silently. If none
                    // remain, no dialog is shown and nothing is sent.
                    if(delInfos.Length > 0 && XtraMessageBox.Show(ParentForm,
                        "Сбросить выбранные события?", VspFormManager.AppCaptionName,
                        MessageBoxButtons.OKCancel, MessageBoxIcon.Question
                    ) == DialogResult.OK) {
                        SystemMessageObjectData dbObjectsData = SystemMessageObjectData.FromDb(delInfos, Session);
                        // Keys are grouped by system node id, and each node's list holds a single
                        // update task. For example, two keys on node 7 and one on node 9 give two
                        // tasks: one for node 7 carrying two entries and one for node 9 carrying
                        // one.
                        Dictionary<int, List<DsHelperTask>> tasks = new Dictionary<int, List<DsHelperTask>>();
                        foreach(SystemMessageKey i in delInfos) {
                            int? systemNodeId = SystemMessageHelper.GetSystemNodeId(i, dbObjectsData);
                            // Keys whose node id cannot be resolved are skipped and are not sent.
                            if(systemNodeId != null) {
                                List<DsHelperTask> sndTasks = null;
                                if(!tasks.TryGetValue(systemNodeId.Value, out sndTasks)) {
                                    sndTasks = new List<DsHelperTask>();
                                    tasks[systemNodeId.Value] = sndTasks;
                                }

                                DsHelperTaskUpdateMessage task = null;
                                if(sndTasks.Count == 0) {
                                    task = new DsHelperTaskUpdateMessage() {
                                        SystemNodeId = systemNodeId.Value,
                                        UpdateMessageDatas = new List<UpdateMessageData>()
                                    };
                                    sndTasks.Add(task);
                                } else {
                                    task = (DsHelperTaskUpdateMessage)sndTasks[0];
                                }
                                task.UpdateMessageDatas.Add(new UpdateMessageData(i, SystemMessageStatusEnum.Unknown));
                            }
                        }
                        // The helper starts only if at least one key mapped to a node.
                        // RaiseSelectionChanged then re-evaluates the reset item now that the
                        // helper is running.
                        if(tasks.Count > 0) {
                            this.dsHelper.Start(tasks);
                            RaiseSelectionChanged();
                        }
                    }
                    return;
                case VspDataControlActionEnum.ItemOpen: {
                        DataRow[] selRows = GetSelectedDataRows();
                        if(selRows.Length != 1) {
                            return;
                        }
                        // Field<DateTime?> turns an empty cell into null, so missing event times
                        // reach the analysis form as null.
                        SystemMessageKey key = selRows[0].Field<SystemMessageKey>(ColumnObject);
                        DateTime? tmEvent = selRows[0].Field<DateTime?>(this.colTimeEvent);
                        DateTime? tmEventLast = selRows[0].Field<DateTime?>(this.colTimeEventLast);
                        SystemMessageSourceTypeEnum source = selRows[0].Field<SystemMessageSourceTypeEnum>(this.colSource);
                        AnalysisFormHelper.OpenAnalysisForm(Session, key.MessageObject, key.Code, tmEvent, tmEventLast, source);
                        return;
                    }
                case VspDataControlActionEnum.ItemNew:
                    // The right and the selection content are checked again before opening,
                    // because the menu state may be older than the current selection.
                    if(e.BarItem.Equals(this.BarItemNewMeasureSchemeList)) {
                        if(!VspClient.Default.UserRights.Allow(UserRightEnum.IsMeasureSchemeList)) {
                            return;
                        }
                        var newObject = new VspSelectedData(GetSelectedData());
                        if(!newObject.HasAnyMeasureScheme) {
                            return;
                        }
                        VspFormManager.OpenForm<VspFormMeasureSchemeList>(VspFormManager.MainForm, VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.New, newObject);
                        return;
                    } else if(e.BarItem.Equals(this.BarItemNewEquipList)) {
                        if(!VspClient.Default.UserRights.Allow(UserRightEnum.IsEquip)) {
                            return;
                        }
                        var newObject = new VspSelectedData(GetSelectedData());
                        if(!newObject.HasAnyEquip) {
                            return;
                        }
                        VspFormManager.OpenForm<VspFormEquipList>(VspFormManager.MainForm, VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.New, newObject);
                        return;
                    }
                    break;
            }
        }

        /// <summary>
        /// Each selected object must be a SystemMessageKey, because Cast throws on anything else.
        /// </summary>
        SystemMessageKey[] GetSelectedData() {
            return GetSelectedObjects().Cast<SystemMessageKey>().ToArray();
        }

        #region ISubscriberToCollection
        /// <summary>
        /// Calls from other threads are re-posted to the UI thread with BeginInvoke and then
        /// return.
        /// </summary>
        public void DataEventToCollection(object sender, DataEventToCollectionEventArgs args) {
            if(InvokeRequired) {
                BeginInvoke(new DataEventToCollectionEventHandler(this.DataEventToCollection), new Object[] { sender, args });
                return;
            }
        }
        #endregion // ISubscriberToCollection

        #region DsHelper
        /// <summary>
        /// Wired to the helper's Request event in the designer. It only moves the call onto the UI
        /// thread.
        /// </summary>
        private void dsHelper_Started(object sender, DsHelperStartedEventArgs args) {
            if(InvokeRequired) {
                BeginInvoke(new DsHelperStartedEventHandler(dsHelper_Started), new Object[] { sender, args });
                return;
            }

        }

        /// <summary>
        /// Re-posts itself to the UI thread first, because the handler touches the grid and shows
        /// message boxes. It does anything only once the helper reports it is no longer running.
        /// </summary>
        private void dsHelper_Stopped(object sender, DsHelperStoppedEventArgs args) {
            if(InvokeRequired) {
                BeginInvoke(new DsHelperStoppedEventHandler(dsHelper_Stopped), new Object[] { sender, args });
                return;
            }
            if(!this.dsHelper.IsRunning) {
                RaiseSelectionChanged();
                string errText = null;
                // A non-empty message takes precedence over the result code. A positive result is
                // turned into text by ServiceHelper. On any error the rows stay in place and the
                // handler stops.
                if(!args.Message.IsNullOrWhiteSpace()) {
                    errText = args.Message;
                } else if(args.Task.Result > 0) {
                    errText = ServiceHelper.GetErrorText(args.Task.Result);
                }
                if(errText != null) {
                    XtraMessageBox.Show(this, errText, VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                // On success, only the keys carried by the finished task are removed. Keys whose
                // rows are gone, for example after a refresh, are skipped. Rows.Find looks them up
                // through the table's primary key.
                if(args.Task is DsHelperTaskUpdateMessage task) {
                    BeginUpdate();
                    foreach(var it in task.UpdateMessageDatas) {
                        DataRow row = this.Table.Rows.Find(it.Key);
                        if(row != null) {
                            this.Table.Rows.Remove(row);
                        }
                    }
                    EndUpdate();
                }
            }
        }
        #endregion // DsHelper
    }
}
