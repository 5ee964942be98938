/*
 * Lists measure-scheme season records in a grid and lets the user refresh the list, show only
 * suggested seasons, confirm or reject suggestions, delete records, open the owning measure
 * scheme, or open an analysis window around a season's start. The constructor builds the table
 * columns, formats the grid and creates the menu items, and each item's Tag carries a
 * VspDataControlAction that OnAction switches on. OnLoadData creates the session once and then
 * fills the table through UpdateData. Later data events patch or drop single rows through
 * OnUpdateObjectEx and OnRemoveObjectEx. Writes run in a separate unit of work that is committed
 * and disposed inside the action.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using DevExpress.Utils;
using DevExpress.Xpo;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;

using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services;
using ObvaTo.Services.Clients;
using ObvaTo.Forms.Properties;

namespace ObvaTo.Forms
{
    public class VspMeasureSchemesSeasonsControl : VspDataControlGrid
    {
        /// <summary>
        /// Table columns created in the constructor; FillRow writes one value into each of them,
        /// plus the object column, for every season shown.
        /// </summary>
        private DataColumn colMeasureScheme;
        private DataColumn colTimeStart;
        private DataColumn colSeason;
        private DataColumn colConfirm;
        private System.ComponentModel.IContainer components;

        private BarButtonItem BarItemRefresh { get; set; }
        private BarButtonItem BarItemAnalyse { get; set; }
        private BarButtonItem BarItemConfirm { get; set; }
        private BarButtonItem BarItemReject { get; set; }
        /// <summary>
        /// Its checked state is the OnlySuggest filter that both UpdateData and UpdateObject read.
        /// </summary>
        protected BarCheckItem BarCheckOnlySuggest { get; private set; }
        internal bool OnlySuggest
        {
            get { return BarCheckOnlySuggest.Checked; }
            set { BarCheckOnlySuggest.Checked = value; }
        }

        public VspMeasureSchemesSeasonsControl()
        {
            InitializeComponent();

            // Holds the season object itself and is hidden below; the other four columns hold
            // display text and the start time.
            ColumnObject = VspDataHelper.AddColumn(Table, "Object", typeof(DbMeasureSchemeSeason), false, true);
            colMeasureScheme = VspDataHelper.AddColumn(Table, "MeasureScheme", "Точка учета", typeof(string), false, false);
            colTimeStart = VspDataHelper.AddColumn(Table, "TimeStart", "Дата начала", typeof(DateTime), false, false);
            colSeason = VspDataHelper.AddColumn(Table, "Season", "Режим", typeof(string), false, false);
            colConfirm = VspDataHelper.AddColumn(Table, "Confirm", "Состояние", typeof(string), false, false);

            // Binding comes before the GridView.Columns lookups below, which expect a grid column
            // for each table column.
            InternalGridControl.DataSource = Table;

            // ---
            GridView.Columns.Find(ColumnObject).Visible = false;

            var colDateTime = GridView.Columns.Find(colTimeStart);
            colDateTime.DisplayFormat.FormatType = FormatType.DateTime;
            colDateTime.DisplayFormat.FormatString = VspGlobal.DateTimeFormats[DateTimeAccuracyLevelEnum.Minute].ViewFormat;
            // The ascending sort on start time shows rows in chronological order whatever order
            // the query returned them in.
            colDateTime.SortOrder = DevExpress.Data.ColumnSortOrder.Ascending;
            colDateTime.MinWidth = 150;

            GridView.Columns[colSeason.ColumnName].MinWidth = 200;
            GridView.Columns.Find(colConfirm).MinWidth = 200;

            // Users can neither hide nor restore any column, so the hidden object column stays
            // hidden.
            foreach (GridColumn col in GridView.Columns)
            {
                col.OptionsColumn.AllowShowHide = false;
                col.OptionsColumn.ShowInCustomizationForm = false;
            }

            // ---
            BarManager.ForceLinkCreate();
            // Each image is appended, and the button built right after takes Images.Count - 1 as
            // its index, so every add must stay directly before its button.
            ImagesMenu.AddImage(Resources.Action_Refresh_16x16);
            BarItemRefresh = new BarButtonItem(BarManager, "Обновить", ImagesMenu.Images.Count - 1)
            {
                Tag = new VspDataControlAction(VspDataControlActionEnum.Unknown, "Refresh"),
                ItemShortcut = new BarShortcut(Keys.F5)
            };
            BarItemRefresh.ItemClick += BarMenuItemClick;
            // Inserting at index Images.Count appends, so the same Count - 1 rule picks this image
            // for the next button.
            ImagesMenu.InsertImage(Resources.Action_Ok, "Action_Ok", typeof(Properties.Resources), ImagesMenu.Images.Count);
            BarItemConfirm = new BarButtonItem(BarManager, "Подтвердить", ImagesMenu.Images.Count - 1)
            {
                Tag = new VspDataControlAction(VspDataControlActionEnum.Unknown, SeasonConfirmEnum.Confirm3)
            };
            BarItemConfirm.ItemClick += BarMenuItemClick;
            ImagesMenu.InsertImage(Resources.Action_Cancel, "Action_Cancel", typeof(Properties.Resources), ImagesMenu.Images.Count);
            BarItemReject = new BarButtonItem(BarManager, "Отклонить", ImagesMenu.Images.Count - 1)
            {
                Tag = new VspDataControlAction(VspDataControlActionEnum.Unknown, SeasonConfirmEnum.Reject2)
            };
            BarItemReject.ItemClick += BarMenuItemClick;
            ImagesMenu.InsertImage(Resources.Menu_Analysis_16x16, "Menu_Analysis_16x16", typeof(Properties.Resources), ImagesMenu.Images.Count);
            BarItemAnalyse = new BarButtonItem(BarManager, "Анализ", ImagesMenu.Images.Count - 1)
            {
                Tag = new VspDataControlAction(VspDataControlActionEnum.ItemOpen)
            };
            BarItemAnalyse.ItemClick += BarMenuItemClick;

            // The "MeasureScheme" user object tells the inherited open item apart from Analyse,
            // which shares the ItemOpen action type.
            BarItemOpen.Tag = new VspDataControlAction(VspDataControlActionEnum.ItemOpen, "MeasureScheme");
            BarCheckOnlySuggest = new BarCheckItem(BarManager)
            {
                Caption = "Только предложенные",
                Description = "Только предложенные режимы работы",
                Tag = new VspDataControlAction(VspDataControlActionEnum.Unknown, "Refresh")
            };
            BarCheckOnlySuggest.ItemClick += BarMenuItemClick;

            MenuBar.ItemLinks.Clear();
            MenuBar.ItemLinks.AddRange(new BarItem[]
            {
                BarItemRefresh,
                BarItemAnalyse, BarItemConfirm, BarItemReject,
                BarItemOpen, BarItemDelete, BarItemFilter, BarCheckOnlySuggest
            });
            // The popup menu repeats the toolbar except for the filter check item.
            MenuPopup.ItemLinks.Clear();
            MenuPopup.ItemLinks.AddRange(new BarItem[]
            {
                BarItemRefresh,
                BarItemAnalyse, BarItemConfirm, BarItemReject,
                BarItemOpen, BarItemDelete, BarItemFilter
            });

            RegBarGroupItemLink(BarItemRefresh);
            RegBarGroupItemLink(BarItemAnalyse, BarItemConfirm, BarItemReject);
            RegBarGroupItemLink(BarItemOpen, BarItemDelete);
            RegBarGroupItemLink(BarItemFilter, BarCheckOnlySuggest);

            vspPrintHelper1.CreateMenu(MenuBar);
        }

        protected override void OnCreateSession()
        {
            // The guard creates the session and its data event subscription only once, so repeated
            // loads reuse them.
            if (Session == null)
            {
                Session = VspClient.Default.CreateUnitOfWork(true);
                VspClient.Default.SubscribeToDataEvents(Session, this, SubscriberTarget.XpoAppDataLayer);
                SubscriptionClasses.Add(VspDataHelper.XpoClasses.DbMeasureSchemeSeason);
            }
        }

        protected override void OnLoadData()
        {
            OnCreateSession();
            UpdateData();
        }

        /// <summary>
        /// Rebuilds the table from scratch on each call: clear, query, then add one row per allowed
        /// season, with BeginUpdate and EndUpdate around it.
        /// </summary>
        public void UpdateData()
        {
            BeginUpdate();
            Table.Clear();
            DbMeasureSchemeSeason[] seasons = null;
            // With the filter on, the Suggest1 condition is part of the query; otherwise every
            // season is loaded.
            if (OnlySuggest)
            {
                seasons = Session.Query<DbMeasureSchemeSeason>().
                                  Where(it => it.ConfirmType == (int)SeasonConfirmEnum.Suggest1).ToArray();
            }
            else
            {
                seasons = Session.Query<DbMeasureSchemeSeason>().ToArray();
            }
            foreach (var season in seasons)
            {
                // Seasons whose measure scheme is not allowed are skipped, so the grid can show
                // fewer rows than the query returned.
                if (!StatusInfo.Default.IsAllowedMeasureScheme(season.MeasureSchemeId.Id))
                {
                    continue;
                }
                var dataRow = Table.NewRow();
                FillRow(dataRow, season);
                Table.Rows.Add(dataRow);
            }
            EndUpdate();
        }

        /// <summary>
        /// Only refreshes rows already in the table; a season that is not listed yet, such as a
        /// newly created one, appears only after a refresh.
        /// </summary>
        private void UpdateObject(DbMeasureSchemeSeason season)
        {
            DataRow row = Table.Rows.Find(season);
            if (row != null)
            {
                // With the filter on, a row whose season left Suggest1 is dropped. For example,
                // confirming a suggestion sets ConfirmType to Confirm3, and its update event then
                // removes the row.
                if (OnlySuggest && season.ConfirmType != (int)SeasonConfirmEnum.Suggest1)
                {
                    Table.Rows.Remove(row);
                    return;
                }
                FillRow(row, season);
            }
        }

        private void RemoveObject(DbMeasureSchemeSeason season)
        {
            DataRow row = Table.Rows.Find(season);
            if (row != null)
            {
                Table.Rows.Remove(row);
            }
        }

        private void FillRow(DataRow row, DbMeasureSchemeSeason season)
        {
            VspDataHelper.SetValue(row, ColumnObject, season);
            // The scheme column shows the owning measure scheme's FullName, read through the
            // MeasureSchemeId reference.
            VspDataHelper.SetValue(row, colMeasureScheme, season.MeasureSchemeId.FullName);
            VspDataHelper.SetValue(row, colTimeStart, season.TimeStart);
            // SeasonType and ConfirmType are stored as ints and cast back to their enums to get
            // display descriptions.
            VspDataHelper.SetValue(row, colSeason, VspCommonHelper.GetDescription((SeasonTypeEnum)season.SeasonType));
            VspDataHelper.SetValue(row, colConfirm, VspCommonHelper.GetDescription((SeasonConfirmEnum)season.ConfirmType));
        }

        protected override void OnUpdateObjectEx(DataEventObjectInfo objectInfo, DevExpress.Xpo.Metadata.XPClassInfo xpClassInfo, int id)
        {
            // Events for objects of other classes are ignored.
            if (objectInfo.Object is DbMeasureSchemeSeason season)
            {
                UpdateObject(season);
            }
        }

        protected override void OnRemoveObjectEx(DataEventObjectInfo objectInfo, DevExpress.Xpo.Metadata.XPClassInfo xpClassInfo, int id)
        {
            if (objectInfo.Object is DbMeasureSchemeSeason season)
            {
                RemoveObject(season);
            }
        }

        protected override void OnSelectionChanged(VspDataControlSelectionChangedEventArgs e)
        {
            // Every flag starts false, so in getting mode, or without the needed rights, all five
            // items are hidden.
            bool enableAnalyse = false;
            bool enableConfirm = false;
            bool enableReject = false;
            bool enableOpen = false;
            bool enableDelete = false;
            if (!e.IsGettingMode)
            {
                // Each selected object is cast to DbMeasureSchemeSeason, unlike the delete action,
                // which uses OfType.
                var objects = GetSelectedObjects().Cast<DbMeasureSchemeSeason>().ToArray();
                if (VspClient.Default.UserRights.Allow(UserRightEnum.MeasureScheme_Open))
                {
                    enableOpen = objects.Length == 1;
                }
                if (VspClient.Default.UserRights.Allow(UserRightEnum.MeasureScheme_Modify))
                {
                    // Confirm and Reject show when at least one selected season is still Suggest1,
                    // even in a mixed selection. OnAction then acts only on those.
                    enableConfirm = enableReject = objects.Any(it => it.ConfirmType == (int)SeasonConfirmEnum.Suggest1);
                    enableDelete = objects.Length > 0;
                }
                if (VspClient.Default.UserRights.Allow(UserRightEnum.PlaybackSchemesAnalysis_View))
                {
                    // Analysis needs exactly one selected season, matching the single-season check
                    // in OnAction.
                    enableAnalyse = objects.Length == 1;
                }
            }
            e.BarSettings[BarItemAnalyse] = BarSetting.SetVisibility(enableAnalyse);
            e.BarSettings[BarItemConfirm] = BarSetting.SetVisibility(enableConfirm);
            e.BarSettings[BarItemReject] = BarSetting.SetVisibility(enableReject);
            e.BarSettings[BarItemOpen] = BarSetting.SetVisibility(enableOpen);
            e.BarSettings[BarItemDelete] = BarSetting.SetVisibility(enableDelete);
        }

        protected override void OnAction(VspDataControlActionEventArgs e)
        {
            DbMeasureSchemeSeason[] seasons = null;
            switch (e.Action.ActionType)
            {
                case VspDataControlActionEnum.ItemOpen:
                    if (e.Action.UserObject == null)
                    {
                        // The rights check runs before the selection is read, so a user without
                        // rights gets the exception even with nothing selected.
                        VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.PlaybackSchemesAnalysis_View);
                        if ((seasons = GetSelectedObjects().Cast<DbMeasureSchemeSeason>().ToArray()).Length == 1)
                        {
                            // Uses the season auto-set settings of the season's measure scheme, or
                            // the system-wide settings when the scheme's Value is null.
                            var info = MeasureSchemePropertiesSeasonAutoSet.FromDb(Session, seasons[0].MeasureSchemeId).Value ?? SystemPropertiesSeasonAutoSet.FromDb(Session).Value;
                            // The summer condition is used for summer seasons, and the winter
                            // condition for every other season type.
                            var condType = seasons[0].SeasonType == (int)SeasonTypeEnum.Summer ? info.SummerCondition : info.WinterCondition;
                            // The window runs from one day before the start to condType.Days after
                            // it. With a start of 10 March 00:00 and Days of 5, that is 9 March
                            // 00:00 to 15 March 00:00.
                            var timeBegin = seasons[0].TimeStart.AddDays(-1);
                            var timeEnd = seasons[0].TimeStart.AddDays(condType.Days);
                            var dataType = info.PollDataType;

                            AnalysisFormHelper.OpenAnalysisForm(seasons[0].MeasureSchemeId, new SchemeEventMeaning(CommonEventHelper.Season, new SchemeEventScope()), timeBegin, timeEnd, dataType);
                        }
                    }
                    else if (object.Equals(e.Action.UserObject, "MeasureScheme"))
                    {
                        VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.MeasureScheme_Open);
                        // Opening the scheme also requires exactly one selected season; any other
                        // count does nothing.
                        if ((seasons = GetSelectedObjects().Cast<DbMeasureSchemeSeason>().ToArray()).Length == 1)
                        {
                            VspFormManager.OpenForm<VspFormMeasureScheme>(VspFormManager.MainForm, VspFormShowTypeEnum.Alone, VspFormReasonTypeEnum.Modify, seasons[0].MeasureSchemeId, "Seasons");
                        }
                    }
                    break;
                case VspDataControlActionEnum.Unknown:
                    if (object.Equals(e.Action.UserObject, "Refresh"))
                    {
                        UpdateData();
                    }
                    else if (e.Action.UserObject is SeasonConfirmEnum confirmEnum)
                    {
                        VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.MeasureScheme_Modify);
                        // Non-Suggest1 seasons in the selection are left out. If none remain, no
                        // prompt appears and nothing is written.
                        if ((seasons = GetSelectedObjects().Cast<DbMeasureSchemeSeason>().
                                             Where(it => it.ConfirmType == (int)SeasonConfirmEnum.Suggest1).ToArray()).Length > 0 &&
                            XtraMessageBox.Show(ParentForm, $"{(confirmEnum == SeasonConfirmEnum.Confirm3 ? "Подтвердить" : "Отклонить")} смену режима работы?",
                                                VspFormManager.AppCaptionName, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                        {
                            // Changes are made in a fresh unit of work rather than in the grid's
                            // session and are committed as one batch.
                            using (UnitOfWork tempSession = VspClient.Default.CreateUnitOfWork(true))
                            {
                                // The time comes from the grid's session. The user is loaded in
                                // tempSession so that the reference assigned below belongs to the
                                // session being committed.
                                var currentTime = Session.GetSystemTimeUtc();
                                var user = tempSession.GetObjectByKey<DbUser>(VspClient.Default.UserId);
                                // Each season is reloaded by Id from the database with
                                // alwaysGetFromDb set. Any that no longer exist come back null and
                                // are skipped.
                                seasons.Select(it => tempSession.GetObjectByKey<DbMeasureSchemeSeason>(it.Id, true)).Where(it => it != null).
                                        ForEach(it => { it.ConfirmType = (int)confirmEnum; it.MeasureSchemeId.TimeLastEditUtc = currentTime; it.MeasureSchemeId.UserIdLastEdit = user; });
                                tempSession.CommitChanges();
                            }
                        }
                    }
                    break;
                case VspDataControlActionEnum.ItemDelete:
                    VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.MeasureScheme_Modify);
                    // OfType drops any selected object that is not a season instead of throwing.
                    if ((seasons = GetSelectedObjects().OfType<DbMeasureSchemeSeason>().ToArray()).Length > 0 &&
                        XtraMessageBox.Show(ParentForm, "Удалить выбранные режимы работы?", VspFormManager.AppCaptionName, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                    {
                        using (UnitOfWork tempSession = VspClient.Default.CreateUnitOfWork(true))
                        {
                            var currentTime = Session.GetSystemTimeUtc();
                            var user = tempSession.GetObjectByKey<DbUser>(VspClient.Default.UserId);
                            seasons.Select(it => tempSession.GetObjectByKey<DbMeasureSchemeSeason>(it.Id, true)).Where(it => it != null).
                                    ForEach(it => { it.MeasureSchemeId.TimeLastEditUtc = currentTime; it.MeasureSchemeId.UserIdLastEdit = user; it.Delete(); });
                            tempSession.CommitChanges();
                        }
                    }
                    break;
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Only the designer container is disposed here; the base class handles the rest.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            AutoScaleMode = AutoScaleMode.Font;
        }
    }
}
