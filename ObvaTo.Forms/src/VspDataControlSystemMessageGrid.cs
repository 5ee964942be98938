/*
 * Shows system messages from the server in a read-only DevExpress grid. Rows are paged through a
 * virtual server mode source and filtered by a date range (or the whole log) and by objects passed
 * in the control's parameters. The constructor wires the source's events and builds the toolbar
 * and popup items; every refresh path ends in OnAction, which either refreshes the source or asks
 * the grid for more rows. On a configuration change the source gets a SystemMessageRequestHelper
 * built from the current settings, and MoreRows pulls batches from it on a background task into
 * the shared SystemMessageRows list. allCount and SystemMessageRows.Count drive the status text
 * and whether the next-load button is shown.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Data.Filtering;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.Xpo;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms
{
    /// <summary>
    /// Grid control for system messages. Most of its commands travel as VspDataControlAction tags
    /// and are handled in OnAction.
    /// </summary>
    public class VspDataControlSystemMessageGrid : VspDataControlGrid
    {
        /// <summary>
        /// Total count of matching messages, set from the MoreRows background task the first time a
        /// helper is used. It is compared with SystemMessageRows.Count to tell whether more rows
        /// remain.
        /// </summary>
        private int allCount;
        /// <summary>
        /// Bound as the grid's DataSource in InitGrid. It asks for rows through MoreRows and uses
        /// SystemMessageRows as its inner list.
        /// </summary>
        private VirtualServerModeSource virtualServerModeSource;
        private RepositoryItemDateEdit repositoryDateTime;

        /// <summary>
        /// Filled only in OnLoadData from Params. When non-empty, GetHelper limits messages to the
        /// status source built from these objects, so OnLoadData must run before any helper is
        /// built.
        /// </summary>
        private List<SystemMessageShowObject> SystemMessageObjects;
        private System.ComponentModel.IContainer components;

        private BarButtonItem BarItemRefresh { get; set; }
        private BarButtonItem BarItemNextLoad { get; set; }
        private BarButtonItem BarItemNewMeasureSchemeList { get; set; }
        private BarButtonItem BarItemNewEquipList { get; set; }
        private BarStaticItem BarItemStatus { get; set; }
        /// <summary>
        /// One MoreRows call keeps fetching batches until it holds more than this many rows. For
        /// example, if each batch returned 20 rows, it would stop after three batches, because 60
        /// &gt; 50.
        /// </summary>
        private readonly int MinCountRows = 50;
        /// <summary>
        /// Lets column best-fit run only on the first row count change. Later loads keep the user's
        /// column widths.
        /// </summary>
        private bool needBestFit = true;
        private BarEditItem barItemDateStart { get; set; }
        private VspDateEditRepositoryItem repositoryDate { get; set; }
        private BarEditItem barItemDateEnd { get; set; }
        private BarCheckItem BarCheckAll { get; set; }
        /// <summary>
        /// Given to the server-mode source as its inner list, so fetched rows are added here. Its
        /// Count is the loaded-row figure used by the status bar and the next-load check.
        /// </summary>
        private List<SystemMessageRow> SystemMessageRows = new List<SystemMessageRow>();
        public VspDataControlSystemMessageGrid()
        {
            InitializeComponent();

            // Passing components makes the source owned by the container that Dispose releases.
            virtualServerModeSource = new VirtualServerModeSource(components);
            virtualServerModeSource.RowType = typeof(SystemMessageUserRow);
            virtualServerModeSource.AcquireInnerList += DataSource_AcquireInnerList;
            virtualServerModeSource.ConfigurationChanged += VirtualServerModeSource_ConfigurationChanged;
            virtualServerModeSource.MoreRows += DataSource_MoreRows;
            // Supplies distinct column values for the grid's filter popups from the server, not
            // only from the loaded rows.
            virtualServerModeSource.GetUniqueValues += VirtualServerModeSource_GetUniqueValues; ;

            repositoryDateTime = new RepositoryItemDateEdit();
            repositoryDateTime.ExportMode = DevExpress.XtraEditors.Repository.ExportMode.Value;
            VspFormCommonHelper.SetDateTimeFormat(repositoryDateTime, DateTimeAccuracyLevelEnum.Second);

            BarManager.ForceLinkCreate();

            // The base create, open and delete buttons are hidden. BarItemOpen is later
            // recaptioned for analysis, and OnSelectionChanged shows it when one analysable row is
            // selected.
            BarItemNew.Visibility = BarItemVisibility.Never;
            BarItemNewSub.Visibility = BarItemVisibility.Never;
            BarItemOpen.Visibility = BarItemVisibility.Never;
            BarItemDelete.Visibility = BarItemVisibility.Never;

            ImagesMenu.AddImage(global::ObvaTo.Forms.Properties.Resources.MessageReload_16x16);
            // The image was just appended, so Count - 1 is its index.
            BarItemRefresh = new BarButtonItem(BarManager, "Обновить", ImagesMenu.Images.Count - 1);
            // OnAction matches the string user object "Refresh" under the Unknown action type.
            BarItemRefresh.Tag = new VspDataControlAction(VspDataControlActionEnum.Unknown, "Refresh");
            BarItemRefresh.ItemClick += BarMenuItemClick;
            BarItemRefresh.ItemShortcut = new BarShortcut(Keys.F5);

            ImagesMenu.AddImage(global::ObvaTo.Forms.Properties.Resources.MessageLoadNext_16x16);
            BarItemNextLoad = new BarButtonItem(BarManager, string.Format("Загрузить следующие записи", SystemMessageUserRequestHelper.SelectBatchCount), ImagesMenu.Images.Count - 1);
            BarItemNextLoad.Tag = new VspDataControlAction(VspDataControlActionEnum.Unknown, "NextLoad");
            // OnAction turns a "NextLoad" action into a request to the grid for more rows.
            BarItemNextLoad.ItemClick += BarMenuItemClick;
            BarItemNextLoad.ItemShortcut = new BarShortcut(Keys.F3);

            BarItemOpen.Caption = "Анализ";
            BarItemOpen.ImageOptions.Image = global::ObvaTo.Forms.Properties.Resources.Menu_Analysis_16x16;

            // Inserting at index Count appends the image, so the button below again uses Count -
            // 1.
            ImagesMenu.InsertImage(global::ObvaTo.Forms.Properties.Resources.EquipType_ListOfMeasureSchemes_16x16, "EquipType_ListOfMeasureSchemes_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), ImagesMenu.Images.Count);
            BarItemNewMeasureSchemeList = new BarButtonItem(BarManager, "Создать список точек учета", ImagesMenu.Images.Count - 1);
            // Both create-list buttons carry ItemNew. OnAction tells them apart by the clicked bar
            // item, not by the type in the tag.
            BarItemNewMeasureSchemeList.Tag = new VspDataControlAction(VspDataControlActionEnum.ItemNew, typeof(DbMeasureSchemeList));
            BarItemNewMeasureSchemeList.ItemClick += BarMenuItemClick;

            ImagesMenu.InsertImage(global::ObvaTo.Forms.Properties.Resources.EquipType_ListOfEquips_16x16, "EquipType_ListOfEquips_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), ImagesMenu.Images.Count);
            BarItemNewEquipList = new BarButtonItem(BarManager, "Создать список приборов", ImagesMenu.Images.Count - 1);
            BarItemNewEquipList.Tag = new VspDataControlAction(VspDataControlActionEnum.ItemNew, typeof(DbEquipList));
            BarItemNewEquipList.ItemClick += BarMenuItemClick;

            // One repository item serves both date editors. Null input is disallowed, so unless
            // the whole-log box is checked, both range ends carry a date.
            repositoryDate = new VspDateEditRepositoryItem();
            repositoryDate.AllowNullInput = DefaultBoolean.False;
            VspFormCommonHelper.SetArchiveTimeStampLimits(repositoryDate);
            VspFormCommonHelper.SetDateTimeFormat(repositoryDate, DateTimeAccuracyLevelEnum.Day);

            // The start defaults to midnight two days before today. The end defaults to today's
            // midnight.
            barItemDateStart = new BarEditItem { Caption = "C:", Edit = repositoryDate, PaintStyle = BarItemPaintStyle.Caption, Width = 100, EditValue = DateTime.Now.Date.AddDays(-2) };
            // Any date change raises the same Refresh action as the refresh button.
            barItemDateStart.EditValueChanged += (sender, e) => RaiseAction(new VspDataControlAction(VspDataControlActionEnum.Unknown, "Refresh"));
            MenuBar.ItemLinks.Add(barItemDateStart);

            barItemDateEnd = new BarEditItem { Caption = "по:", Edit = repositoryDate, PaintStyle = BarItemPaintStyle.Caption, Width = 100, EditValue = DateTime.Now.Date };
            barItemDateEnd.EditValueChanged += (sender, e) => RaiseAction(new VspDataControlAction(VspDataControlActionEnum.Unknown, "Refresh"));
            MenuBar.ItemLinks.Add(barItemDateEnd);

            // When checked, GetHelper passes null for both dates instead of the editor values.
            BarCheckAll = new DevExpress.XtraBars.BarCheckItem { Caption = "Весь журнал", CheckBoxVisibility = DevExpress.XtraBars.CheckBoxVisibility.BeforeText };
            BarCheckAll.CheckedChanged += BarCheckAll_CheckedChanged;
            // Handlers run in the order they were added: first the date editors are enabled or
            // disabled, then the refresh is raised.
            BarCheckAll.CheckedChanged += (sender, e) => RaiseAction(new VspDataControlAction(VspDataControlActionEnum.Unknown, "Refresh"));
            MenuBar.ItemLinks.Add(BarCheckAll);

            // The links added above are replaced by a fixed order. The items stay created in
            // BarManager, and only their placement changes.
            MenuBar.ItemLinks.Clear();
            MenuBar.ItemLinks.AddRange(new DevExpress.XtraBars.BarItem[]
            {
                BarItemRefresh,
                BarItemNextLoad, 
                BarItemOpen,
                BarItemFilter,
                barItemDateStart,
                barItemDateEnd,
                BarCheckAll
            });

            MenuPopup.ItemLinks.Clear();
            MenuPopup.ItemLinks.AddRange(new DevExpress.XtraBars.BarItem[]
            {
                BarItemRefresh,
                BarItemNextLoad,
                BarItemNewMeasureSchemeList,
                BarItemNewEquipList,
                BarItemOpen,
                BarItemFilter
            });

            /// регистрация групп кнопок
            RegBarGroupItemLink(BarItemRefresh, new BarItem[] { BarItemNextLoad });
            RegBarGroupItemLink(BarItemOpen);
            // Groups the filter button with the date editors and the whole-log check box.
            RegBarGroupItemLink(BarItemFilter, new BarItem[] { barItemDateStart, barItemDateEnd, BarCheckAll });
            RegBarGroupItemLink(BarItemNewMeasureSchemeList, new BarItem[] { BarItemNewEquipList });

            // The caption is overwritten by UpdateStatusCounts. The item is hidden whenever that
            // method yields blank text.
            BarItemStatus = new BarStaticItem { Alignment = BarItemLinkAlignment.Right, Caption = "Выделено", TextAlignment = StringAlignment.Near };

            StatusBar.Visible = true;
            StatusBar.ItemLinks.Add(BarItemStatus);

            vspPrintHelper1.CreateMenu(MenuBar);

            // In the VspRnm application, the bar switches to large icons and SVG images replace
            // the bitmaps assigned earlier.
            if (VspGlobal.ApplicationType == VspApplicationEnum.VspRnm)
            {
                BarManager.Controller.PropertiesBar.LargeIcons = true;
                BarItemFilter.ImageOptions.SvgImage = global::ObvaTo.Forms.Properties.Resources.Common_Filter;
                BarItemRefresh.ImageOptions.SvgImage = global::ObvaTo.Forms.Properties.Resources.Common_MailClose_Reload;
                BarItemNextLoad.ImageOptions.SvgImage = global::ObvaTo.Forms.Properties.Resources.Common_MailClose_LoadNext;
            }
        }


        /// <summary>
        /// A session is created only once and reused across later loads.
        /// </summary>
        protected override void OnCreateSession()
        {
            if (Session == null)
            {
                Session = VspClient.Default.CreateUnitOfWork(true);
            }
        }

        /// <summary>
        /// Order matters: session, message objects, columns and binding, then refresh. On the first
        /// call IsDataLoaded is still false when UpdateData runs, so rows come from binding the
        /// source in InitGrid rather than from a refresh.
        /// </summary>
        protected override void OnLoadData()
        {
            OnCreateSession();

            SystemMessageObjects = Params.Objects.OfType<SystemMessageShowObject>().ToList();

            InitGrid();

            UpdateData();
            IsDataLoaded = true;
        }

        /// <summary>
        /// Ignored until loading has finished. After that, it restarts the source's loading cycle
        /// so changed dates or filters take effect.
        /// </summary>
        public void UpdateData()
        {
            if (IsDataLoaded)
            {
                virtualServerModeSource.Refresh();
            }
        }

        private void InitGrid()
        {
            GridView.BestFitMaxRowCount = 100;
            // Sorting is disabled because rows arrive in the helper's server order. Only the
            // filter part of the source configuration reaches GetHelper.
            GridView.OptionsCustomization.AllowSort = false;

            // Column field names bind to row properties by name. Both time columns share the
            // second-accuracy format and editor.
            var timeRecive = GridView.Columns.AddVisible("TimeRecive", "Получение");
            timeRecive.DisplayFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
            timeRecive.DisplayFormat.FormatString = VspGlobal.DateTimeFormats[ObvaTo.DateTimeAccuracyLevelEnum.Second].ViewFormat;
            timeRecive.ColumnEdit = repositoryDateTime;
            GridView.Columns.AddVisible("ObjectTypeText", "Тип объекта");
            GridView.Columns.AddVisible("ObjectText", "Объект");
            GridView.Columns.AddVisible("Message", "Сообщение");
            GridView.Columns.AddVisible("Status", "Статус");
            var timeEvent = GridView.Columns.AddVisible("TimeEvent", "Возникновение");
            timeEvent.DisplayFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
            timeEvent.DisplayFormat.FormatString = VspGlobal.DateTimeFormats[ObvaTo.DateTimeAccuracyLevelEnum.Second].ViewFormat;
            timeEvent.ColumnEdit = repositoryDateTime;
            GridView.Columns.AddVisible("SourceText", "Источник");

            // Bound after the columns exist. RowCountChanged then fires as each batch of rows
            // arrives.
            InternalGridControl.DataSource = virtualServerModeSource;
            GridView.RowCountChanged += GridView_RowCountChanged;
        }
        /// <summary>
        /// Handles actions from the toolbar, the popup menu, the date editors and the check box. An
        /// Unknown action with any other user object falls through to break.
        /// </summary>
        protected override void OnAction(VspDataControlActionEventArgs e)
        {
            switch (e.Action.ActionType)
            {
                case VspDataControlActionEnum.Unknown:
                    if (Equals(e.Action.UserObject, "Refresh"))
                    {
                        UpdateData();
                        return;
                    }
                    else if (Equals(e.Action.UserObject, "NextLoad"))
                    {
                        // Asks the server-mode source for another MoreRows call, which appends the
                        // next chunk to SystemMessageRows.
                        GridView.DataController.QueryMoreRows(0);
                        return;
                    }
                    break;
                case VspDataControlActionEnum.ItemNew:
                    {
                        if (e.BarItem == BarItemNewMeasureSchemeList)
                        {
                            // Returns silently without the right or when the selection holds no
                            // measure scheme. Otherwise it opens a new list form in MDI, seeded
                            // with the selected rows.
                            if (!VspClient.Default.UserRights.Allow(UserRightEnum.EditStatus)) return;
                            VspSelectedData _selectedData = new VspSelectedData(GetSelectedRows<SystemMessageRow>());
                            if (!_selectedData.HasAnyMeasureScheme) return;
                            VspFormManager.OpenForm<VspFormMeasureSchemeList>(VspFormManager.MainForm, VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.New, _selectedData);
                        }
                        else if (e.BarItem == BarItemNewEquipList)
                        {
                            // Same flow as above, but it requires at least one equipment item in
                            // the selection.
                            if (!VspClient.Default.UserRights.Allow(UserRightEnum.EditStatus)) return;
                            VspSelectedData _selectedData = new VspSelectedData(GetSelectedRows<SystemMessageRow>());
                            if (!_selectedData.HasAnyEquip) return;
                            VspFormManager.OpenForm<VspFormEquipList>(VspFormManager.MainForm, VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.New, _selectedData);
                        }
                        else return;
                    }
                    break;
                case VspDataControlActionEnum.ItemOpen:
                    {
                        var selectedRows = GetSelectedRows<SystemMessageRow>();
                        // Analysis opens only for exactly one selected row. That row is passed as
                        // both object arguments, with its event time and source.
                        if (selectedRows.Length == 1)
                        {
                            AnalysisFormHelper.OpenAnalysisForm(Session, selectedRows[0], selectedRows[0], selectedRows[0].TimeEvent, null, selectedRows[0].Source);
                        }
                        return;
                    }
            }
        }
        /// <summary>
        /// Recomputes every button's visibility on each call. The create-list buttons are never
        /// shown in the VspRnm application.
        /// </summary>
        protected override void OnSelectionChanged(VspDataControlSelectionChangedEventArgs e)
        {
            UpdateStatusCounts();

            bool allowNextLoad = false;
            bool allowNewMeasureSchemeList = false;
            bool allowNewEquipList = false;
            bool allowOpen = false;

            var selectedRows = GetSelectedRows<SystemMessageRow>();

            // For example, with 60 of 200 rows loaded the next-load button shows; once 200 are
            // loaded it hides.
            allowNextLoad = SystemMessageRows.Count < allCount;

            VspSelectedData _selectedData = new VspSelectedData(selectedRows); ;
            allowNewMeasureSchemeList = VspGlobal.ApplicationType != VspApplicationEnum.VspRnm && VspClient.Default.UserRights.Allow(UserRightEnum.EditMeasureScheme) && _selectedData.HasAnyMeasureScheme;
            allowNewEquipList = VspGlobal.ApplicationType != VspApplicationEnum.VspRnm && VspClient.Default.UserRights.Allow(UserRightEnum.EditStatus) && _selectedData.HasAnyEquip;

            // The open button needs exactly one row that AnalysisFormHelper accepts for the
            // current session.
            if (selectedRows.Length == 1 && AnalysisFormHelper.AllowOpenAnalysisForm(Session, selectedRows[0], selectedRows[0]))
            {
                allowOpen = true;
            }

            e.BarSettings[BarItemNextLoad] = BarSetting.SetVisibility(allowNextLoad);
            e.BarSettings[BarItemNewMeasureSchemeList] = BarSetting.SetVisibility(allowNewMeasureSchemeList);
            e.BarSettings[BarItemNewEquipList] = BarSetting.SetVisibility(allowNewEquipList);

            e.BarSettings[BarItemOpen] = BarSetting.SetVisibility(allowOpen);

        }


        private void BarCheckAll_CheckedChanged(object sender, ItemClickEventArgs e)
        {
            // With the whole log selected, the date editors are disabled because GetHelper ignores
            // them.
            barItemDateStart.Enabled = barItemDateEnd.Enabled = !BarCheckAll.Checked;
        }

        private void GridView_RowCountChanged(object sender, EventArgs e)
        {
            // Raising selection change makes button visibility follow the growing loaded count,
            // even when the selection itself stays the same.
            RaiseSelectionChanged();
            UpdateStatusCounts();
            if (needBestFit)
            {
                // The flag is cleared before fitting, so best fit runs once for the life of the
                // control.
                needBestFit = false;
                GridView.BestFitColumns();
            }
        }

        private void UpdateStatusCounts()
        {
            // Builds text from the selected, loaded and total counts. Blank text hides the status
            // item.
            var statusCountText = VspFormCommonHelper.GetStatusCountText(GridView.SelectedRowsCount, SystemMessageRows.Count, allCount);

            if (!StringHelper.IsNullOrWhiteSpace(statusCountText))
            {
                // Values are compared before assigning so unchanged captions and visibility are
                // not set again on every row or selection event.
                if (BarItemStatus.Caption != statusCountText)
                {
                    BarItemStatus.Caption = statusCountText;
                }
                if (BarItemStatus.Visibility != BarItemVisibility.Always)
                {
                    BarItemStatus.Visibility = BarItemVisibility.Always;
                }
            }
            else if (BarItemStatus.Visibility != BarItemVisibility.Never)
            {
                BarItemStatus.Visibility = BarItemVisibility.Never;
            }
        }
        private void DataSource_AcquireInnerList(object sender, VirtualServerModeAcquireInnerListEventArgs e)
        {
            // The shared list becomes the source's storage, so counts read elsewhere reflect the
            // rows the source has added.
            e.InnerList = SystemMessageRows;
        }

        private void VirtualServerModeSource_ConfigurationChanged(object sender, VirtualServerModeRowsEventArgs e)
        {
            // The filter goes through StringsTolowerCloningHelper.Process into a new helper. The
            // helper is stored as UserData, which MoreRows casts back and continues from.
            e.UserData = GetHelper(StringsTolowerCloningHelper.Process(e.ConfigurationInfo.Filter));
        }

        private void DataSource_MoreRows(object sender, VirtualServerModeRowsEventArgs e)
        {
            // Runs on a task tied to the source's cancellation token. The token is checked before
            // the unit of work opens and before each batch.
            e.RowsTask = Task.Factory.StartNew(() =>
            {
                Stopwatch sw1 = new Stopwatch();
                sw1.Start();
                try
                {
                    e.CancellationToken.ThrowIfCancellationRequested();
                    // Each request opens and disposes its own unit of work, separate from the
                    // control's Session.
                    using (var uow = VspClient.Default.CreateUnitOfWork())
                    {
                        var helper = (SystemMessageRequestHelper)e.UserData;
                        if (!helper.IsInited)
                        {
                            // The total is counted once per helper, before its first batch.
                            // allCount is written from this background task.
                            allCount = helper.GetCount(uow);
                        }
                        var rows = new List<SystemMessageRow>();
                        // Fetches while the helper reports more rows, stopping early once more
                        // than MinCountRows are gathered.
                        while (helper.MoreRows)
                        {
                            e.CancellationToken.ThrowIfCancellationRequested();

                            Stopwatch sw = new Stopwatch();
                            sw.Start();
                            rows.AddRange(helper.GetNextRows(uow));
                            sw.Stop();
                            Console.WriteLine($"Batch Time - {sw.Elapsed}");
                            if (rows.Count > MinCountRows)
                                break;
                        }

                        // helper.MoreRows tells the source whether to ask again. Returning the
                        // helper as user data lets the next call resume after the last batch.
                        return new VirtualServerModeRowsTaskResult(rows, helper.MoreRows, helper);
                    }
                }
                catch (Exception)
                {
                    throw;
                }
                finally
                {
                    // The total elapsed time is logged in the finally block, so it is written even
                    // when the task is cancelled or fails.
                    sw1.Stop();
                    Console.WriteLine($"All Time - {sw1.Elapsed}");
                }
            }, e.CancellationToken);
        }
        private void VirtualServerModeSource_GetUniqueValues(object sender, VirtualServerModeGetUniqueValuesEventArgs e)
        {
            // Uses a new helper built from the popup's filter expression, so scanning for values
            // does not advance the helper that pages the grid.
            var helper = GetHelper(StringsTolowerCloningHelper.Process(e.FilterExpression));


            e.UniqueValuesTask = Task.Factory.StartNew(() =>
            {
                // Evaluates the requested value expression against each row using
                // SystemMessageRow's properties.
                var expressionEvaluator = new DevExpress.Data.Filtering.Helpers.ExpressionEvaluator(System.ComponentModel.TypeDescriptor.GetProperties(typeof(SystemMessageRow)), e.ValuesExpression);
                using (var uow = VspClient.Default.CreateUnitOfWork())
                {
                    var set = new HashSet<object>();
                    // The loop stops when the helper runs out or the set reaches MaxCount. Whole
                    // batches are added, so the result can exceed MaxCount: with MaxCount 10, a
                    // batch adding 15 distinct values returns 15.
                    while (helper.MoreRows && set.Count < e.MaxCount)
                    {
                        e.CancellationToken.ThrowIfCancellationRequested();

                        Stopwatch sw = new Stopwatch();
                        sw.Start();
                        var batach = helper.GetNextRows(uow);
                        sw.Stop();
                        Console.WriteLine($"Batch Time - {sw.Elapsed}");

                        foreach (var item in batach)
                        {
                            set.Add(expressionEvaluator.Evaluate(item));
                        }
                    }
                    IEnumerable<object> temp = set;
                    // Distinct values are sorted with the default comparer before being returned
                    // as an array.
                    temp = temp.OrderBy(it => it);

                    return temp.ToArray();
                }
            }, e.CancellationToken);
        }

        /// <summary>
        /// With the whole log checked, both dates are null. Otherwise each editor value is used if
        /// it is a DateTime, else null. An object source is added only when objects were passed in.
        /// </summary>
        private SystemMessageRequestHelper GetHelper(CriteriaOperator rowFilter = null)
        {
            var messageObjectSource = (SystemMessageObjectSource)null;

            if (SystemMessageObjects.Count > 0)
                messageObjectSource = StatusInfo.Default.GetObjectStatusSource(SystemMessageObjects);

            return new SystemMessageRequestHelper(
                    BarCheckAll.Checked ? (DateTime?)null : barItemDateStart.EditValue as DateTime?,
                    BarCheckAll.Checked ? (DateTime?)null : barItemDateEnd.EditValue as DateTime?,
                    messageObjectSource, rowFilter);
        }

        protected override void Dispose(bool disposing)
        {
            // Disposing components also disposes the server-mode source created with that
            // container.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets DPI-based scaling, a fixed look-and-feel and the default size. Layout is suspended
        /// while the properties are applied.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // VspDataControlSystemMessageGrid
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.LookAndFeel.UseWindowsXPTheme = true;
            this.Name = "VspDataControlSystemMessageGrid";
            this.Size = new System.Drawing.Size(638, 504);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
