/*
 * Shows the polling sessions of every allowed server in a grid and refreshes them once a second.
 * OnLoadData, rights changes and server data events add or remove servers in
 * activeSystemNodeTasks, and a null entry there asks for a new analysis task. Each timer tick
 * starts those tasks through tsHelper, then merges tsSessions into the DataTable by key. The
 * Response handler replaces one server's sessions in tsSessions, and the Stopped handler clears
 * them and re-arms the server for the next tick. OnBeginUpdate and OnEndUpdate wrap each merge to
 * keep the scroll offset and any open editor.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.Xpo;
using DevExpress.Xpo.DB.Helpers;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Data.Transport;
using ObvaTo.Forms.Properties;
using ObvaTo.Services;
using ObvaTo.Services.Clients;

// ReSharper disable LocalizableElement

namespace ObvaTo.Forms
{
    /// <summary>
    /// Форма сеансов опроса.
    /// </summary>
    public class VspFormTransportSessions : VspDataForm
    {
        /// <summary>
        /// Current sessions per server, keyed by server id, session type and session id. The
        /// tsHelper response handler writes it and the timer reads it, so every access goes through
        /// the lock.
        /// </summary>
        private readonly LockObject<Dictionary<VspFormTransportSession, SessionDef>> tsSessions =
            new LockObject<Dictionary<VspFormTransportSession, SessionDef>>(nameof(VspFormTransportSessions),
                new Dictionary<VspFormTransportSession, SessionDef>());

        /// <summary>
        /// Lists the session types the form shows. Both the response handler and UpdateTable test
        /// membership here, so a session of any other type never gets a row. With the one value
        /// shown, only transport sessions pass.
        /// </summary>
        private List<SessionType> allowedSessionTypes =
            new List<SessionType>(new[] { SessionType.Transport });

        /// <summary>
        /// Servers this form polls. A null value means the server is allowed but has no running
        /// task yet, and the next timer tick starts one. A non-null value is the task in flight.
        /// </summary>
        private readonly LockObject<Dictionary<int, TsHelperTask>> activeSystemNodeTasks =
            new LockObject<Dictionary<int, TsHelperTask>>(nameof(VspFormTransportSessions) + "_activeSystemNodeTasks",
                new Dictionary<int, TsHelperTask>());

        /// <summary>
        /// Конструктор формы.
        /// </summary>
        public VspFormTransportSessions()
        {
            // This runs first because the code below uses gridControl, which InitializeComponent
            // creates.
            InitializeComponent();

            // Each column name matches the FieldName of a grid column, and that is how each grid
            // column finds its data. SessionType has no grid column and only serves as part of the
            // row key.
            table = new DataTable();

            cSystemNodeId = VspDataHelper.AddColumn(table, "SystemNodeId", typeof(int));
            cSessionType = VspDataHelper.AddColumn(table, nameof(SessionDef.SessionType), typeof(int));
            cSessionId = VspDataHelper.AddColumn(table, nameof(SessionDef.SessionId), typeof(int));
            cSystemNodeName = table.Columns.Add("SystemNodeName", typeof(string));
            // The whole SessionDef is kept in the row, so selection handlers read the session back
            // from the row and not from the locked dictionary.
            cObject = VspDataHelper.AddColumn(table, "Object", typeof(SessionDef));
            cEquip = table.Columns.Add("Equip", typeof(string));
            cEndpoint = table.Columns.Add("Endpoint", typeof(string));
            cSerialPort = table.Columns.Add("SerialPort", typeof(string));
            cState = table.Columns.Add("State", typeof(string));

            // The key matches the dictionary key, so one session maps to exactly one row.
            table.PrimaryKey = new[] { cSystemNodeId, cSessionType, cSessionId };

            gridControl.DataSource = table;

            // This runs after DataSource is set, so the grid is bound to the table.
            gridControl.OnAfterLoadData();
        }

        /// <inheritdoc />
        protected override void OnLoadData()
        {
            // Without the list right this throws, so no unit of work is created and no polling
            // starts.
            VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.ListTS);

            // This unit of work serves every later lookup of servers, groups and devices, and the
            // data event subscription below is tied to it.
            Session = VspClient.Default.CreateUnitOfWork();

            // Only servers that pass IsAllowedSystemNode get an entry. Each entry is added with a
            // null task, and no request is sent here.
            foreach (var dbSystemNode in Session.Query<DbSystemNode>())
            {
                if (IsAllowedSystemNode(dbSystemNode))
                {
                    StartSystemNode(dbSystemNode.Id);
                }
            }

            // The timer is enabled before the direct call, because timer_Tick returns at once
            // while the timer is disabled.
            timer.Enabled = true;
            // The first refresh runs at once instead of one timer interval (1000 ms) later.
            timer_Tick(this, EventArgs.Empty);

            // Registering DbSystemNode pairs with OnUpdateObject and OnRemoveObjectEx, which react
            // only to servers.
            VspClient.Default.SubscribeToDataEvents(Session, this, SubscriberTarget.Client);

            SubscriptionClasses.Add(VspDataHelper.XpoClasses.DbSystemNode);
            SubscribeToUserRightsChanged();

            IsDataLoaded = true;
        }

        /// <inheritdoc />
        protected override void OnUserObjectsChanged(StatusInfoEventArgs e)
        {
            // Losing the list right while the form is open closes the form.
            if (VspClient.Default.UserRights.Deny(UserRightEnum.ListTS))
            {
                Close();
            }
        }

        /// <summary>
        /// A server qualifies only when both checks hold: StatusInfo allows its id, and it has the
        /// Server component. Callers use the result to choose between starting and stopping its
        /// polling.
        /// </summary>
        private bool IsAllowedSystemNode(DbSystemNode dbSystemNode)
        {
            return
                StatusInfo.Default.IsAllowedSystemNode(dbSystemNode.Id) &&
                dbSystemNode.HasComponents(SetupComponent.Server);
        }

        /// <summary>
        /// Adds the server with a null task. Calling this again for a server already present does
        /// nothing, so repeated rights or update events do not restart its polling.
        /// </summary>
        private void StartSystemNode(int systemNodeId)
        {
            using (var activeSystemNodeTasksLock = activeSystemNodeTasks.Write())
            {
                if (!activeSystemNodeTasksLock.Object.ContainsKey(systemNodeId))
                {
                    // An existing entry is left alone so a running task is not replaced. The new
                    // null entry is picked up by the next tick.
                    activeSystemNodeTasksLock.Object[systemNodeId] = null;
                }
            }
        }

        /// <summary>
        /// Removes the server from the polling set and stops its running task with a cancel
        /// message. A server that is not in the dictionary is ignored.
        /// </summary>
        private void StopSystemNode(int systemNodeId)
        {
            using (var activeSystemNodeTasksLock = activeSystemNodeTasks.Write())
            {
                if (activeSystemNodeTasksLock.Object.TryGetValue(systemNodeId, out var activeTask))
                {
                    // The entry is removed before the task is stopped. The Stopped handler only
                    // resets entries that still exist, so a removed server is not re-armed and
                    // polled again.
                    activeSystemNodeTasksLock.Object.Remove(systemNodeId);
                    // A null value means no task was started yet, so there is nothing to stop.
                    if (activeTask != null)
                        tsHelper.StopTask(activeTask, true, "Запрос отменен");
                }
            }
        }

        /// <inheritdoc />
        protected override void OnUserRightsChanged()
        {
            // Menus are refreshed first, because button visibility depends on the DeleteTS and
            // ReadEquip rights.
            UpdateMenus();

            // Every server is checked again, so a changed right can add servers and can also
            // remove servers that no longer qualify.
            foreach (var dbSystemNode in Session.Query<DbSystemNode>())
            {
                if (IsAllowedSystemNode(dbSystemNode))
                {
                    StartSystemNode(dbSystemNode.Id);
                }
                else
                {
                    StopSystemNode(dbSystemNode.Id);
                }
            }
        }

        /// <summary>
        /// The timer is a Windows Forms timer, so ticks run on the UI thread every 1000 ms. Each
        /// tick starts an analysis task for each server whose entry is null, then copies the
        /// session dictionary into the grid.
        /// </summary>
        private void timer_Tick(object sender, EventArgs e)
        {
            // This guard covers the direct call from OnLoadData and any tick that arrives after
            // closing has disabled the timer.
            if (!timer.Enabled)
                return;
            // While the client is not open, the whole tick is skipped, including the grid refresh.
            if (!VspClient.Default.IsOpened)
                return;

            // Tasks are collected here and started only after the lock is released.
            var tasks = new List<TsHelperTask>();

            using (var activeSystemNodeTasksLock = activeSystemNodeTasks.Write())
            {
                // This is a snapshot, because entries are reassigned inside the loop.
                foreach (var systemNodeId in activeSystemNodeTasksLock.Object.ToArray())
                {
                    // A non-null entry has a task in flight and is left alone. Only the Stopped
                    // handler resets it to null. For example, with server 3 at null and server 7
                    // running, only server 3 gets a task in this tick.
                    if (systemNodeId.Value == null)
                    {
                        var task = new TsHelperTask
                        {
                            SystemNodeId = systemNodeId.Key,
                            Type = TsHelperTaskTypeEnum.AnalysisTransportSessions,
                            ParamEvents = ResponseEventTypeEnum.Error
                        };
                        // The task is stored under the lock before it starts, so a later tick does
                        // not launch a second task for the same server.
                        activeSystemNodeTasksLock.Object[systemNodeId.Key] = task;
                        tasks.Add(task);
                    }
                }
            }

            // Starting happens outside the lock, so response or stop callbacks that take the same
            // lock are not blocked here.
            if (tasks.Count > 0)
                tsHelper.Start(tasks);

            // The grid is refreshed even when no task was started, because responses may have
            // arrived since the last tick.
            UpdateTable();
        }

        /// <summary>
        /// The timer is disabled first, so no tick starts new tasks while tsHelper shuts down.
        /// </summary>
        private void VspFormTransportSessions_FormClosing(object sender, FormClosingEventArgs e)
        {
            timer.Enabled = false;

            tsHelper.StopAsync(true);
        }

        /// <summary>
        /// Merges tsSessions into the DataTable by key. Existing rows are updated in place, new
        /// sessions get new rows, and rows whose session is gone are removed, so row objects
        /// survive from one tick to the next.
        /// </summary>
        private void UpdateTable()
        {
            // While paused, the session dictionary keeps updating but the grid is not touched.
            // Unpausing shows the latest state on the next tick.
            if (barPause.Checked)
            {
                return;
            }

            // TryRead yields null when the lock is not available. This tick then leaves the grid
            // as it is, and the next tick tries again.
            using (var itTses = tsSessions.TryRead())
            {
                if (itTses != null)
                {
                    // Existing rows are indexed by the same key as the sessions. Any row still
                    // left here after the loop has no session and is removed.
                    var dRows = new Dictionary<VspFormTransportSession, DataRow>();
                    // Every current row is indexed, so rows from earlier ticks can be matched or
                    // removed.
                    foreach (DataRow dRow in table.Rows)
                    {
                        // Session type is stored as int in both the row and the key, so the two
                        // keys compare equal.
                        dRows[new VspFormTransportSession(dRow.Field<int>(cSystemNodeId), dRow.Field<int>(cSessionType), dRow.Field<int>(cSessionId))] = dRow;
                    }

                    // Ids are made distinct, so each record is requested once even when many
                    // sessions share a server, group or device.
                    var systemNodeIds = itTses.Object.Select(it => it.Key.SystemNodeId).Distinct().ToArray();
                    var groupConnectionIds = itTses.Object.Select(it => it.Value.GroupConnectionId).Where(it => it != 0).Distinct().ToArray();
                    var equipIds = itTses.Object.Select(it => it.Value.EquipId).Where(it => it != 0).Distinct().ToArray();

                    // Names are loaded in one batch per class instead of one query per row. Ids of
                    // 0 were filtered out above.
                    var systemNodeDic = Session.GetObjectsByKeys<DbSystemNode>(systemNodeIds, false).ToDictionary(it => it.Id);
                    var groupConnectionDic = Session.GetObjectsByKeys<DbGroupConnection>(groupConnectionIds, false).ToDictionary(it => it.Id);
                    var equipDic = Session.GetObjectsByKeys<DbEquip>(equipIds, false).ToDictionary(it => it.Id);

                    // This pairs with EndUpdate below, and every row change in this pass falls
                    // between the two.
                    BeginUpdate();

                    foreach (var it in itTses.Object)
                    {
                        var tsSession = it.Value;
                        // The response handler already filters by type, so this check only matters
                        // if allowedSessionTypes changes between the two.
                        if (allowedSessionTypes.Contains(tsSession.SessionType))
                        {
                            DataRow dRow;
                            // A key found here means the row already exists. Removing it from
                            // dRows marks it as still alive, so it is not deleted at the end.
                            if (!dRows.TryGetValue(it.Key, out dRow))
                            {
                                // A new row stays detached until the end of this pass, so all its
                                // fields are filled before it joins the table.
                                dRow = table.NewRow();
                                dRow[cSystemNodeId] = it.Key.SystemNodeId;
                                dRow[cSessionType] = it.Key.SessionType;
                                dRow[cSessionId] = it.Key.SessionId;
                            }
                            else
                            {
                                dRows.Remove(it.Key);
                            }

                            // The SessionDef is replaced on every pass, so GetSelectedSessions and
                            // DeleteSession read the copy from the latest response.
                            dRow[cObject] = tsSession;

                            DbSystemNode dbSystemNode = null;
                            // TryGetValue leaves dbSystemNode null when the record was not loaded,
                            // and the next line handles that case.
                            systemNodeDic.TryGetValue(it.Key.SystemNodeId, out dbSystemNode);
                            // If the server record is missing, its numeric id is shown instead of
                            // an empty cell.
                            dRow[cSystemNodeName] = dbSystemNode != null ? dbSystemNode.Name : it.Key.SystemNodeId.ToString();

                            DbGroupConnection dbGroupConnection = null;
                            // Id 0 is skipped because such ids were left out of the batch load, so
                            // the lookup could not succeed.
                            if (tsSession.GroupConnectionId != 0)
                            {
                                groupConnectionDic.TryGetValue(tsSession.GroupConnectionId, out dbGroupConnection);
                            }

                            string equipName = string.Empty;
                            DbEquip dbEquip = null;
                            if (tsSession.EquipId != 0)
                            {
                                equipDic.TryGetValue(tsSession.EquipId, out dbEquip);
                            }

                            // A device name takes priority over a group name. A fixed text is
                            // shown when neither record is found.
                            if (dbEquip != null)
                            {
                                equipName = dbEquip.FullName;
                            }
                            else if (dbGroupConnection != null)
                            {
                                equipName = dbGroupConnection.Name;
                            }
                            else
                            {
                                equipName = "Неизвестная группа или прибор";
                            }


                            dRow[cEquip] = equipName;

                            // A blank port or state shows a fixed text. The serial port is stored
                            // as it comes.
                            dRow[cEndpoint] = StringHelper.IsNullOrWhiteSpace(tsSession.ConnectionPort) ? "Нет данных" : tsSession.ConnectionPort;
                            dRow[cSerialPort] = tsSession.SerialPort;
                            dRow[cState] = StringHelper.IsNullOrWhiteSpace(tsSession.SessionState) ? "Нет данных" : tsSession.SessionState;

                            // Detached means the row was created above in this pass and is not in
                            // the table yet.
                            if (dRow.RowState == DataRowState.Detached)
                            {
                                table.Rows.Add(dRow);
                            }
                        }
                    }

                    // The rows left here belong to sessions that the response or Stopped handler
                    // removed, or to session types that are no longer allowed.
                    if (dRows.Count > 0)
                    {
                        foreach (var dRow in dRows.Values)
                        {
                            table.Rows.Remove(dRow);
                        }
                    }

                    EndUpdate();
                }
            }
        }

        private void gridView1_PopupMenuShowing(object sender, DevExpress.XtraGrid.Views.Grid.PopupMenuShowingEventArgs e)
        {
            if (e.MenuType == GridMenuType.Row)
            {
                // The menu opens only for clicks on data rows, not on headers or empty space.
                popupMenu1.ShowPopup(gridControl.PointToScreen(e.Point));
            }
        }

        /// <summary>
        /// Requires DeleteTS, and throws before any dialog opens if the right is missing. Nothing
        /// is sent unless the user confirms and at least one selected handle maps to a data row.
        /// </summary>
        private void DeleteSession(object sender)
        {
            VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.DeleteTS);

            if (gridView.GetSelectedRows().Length > 0)
            {
                if (XtraMessageBox.Show(this, "Удалить выбранные сеансы опроса?", VspFormManager.AppCaptionName, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) ==
                    DialogResult.OK)
                {
                    // Handles whose GetDataRow result is null are dropped.
                    var dRows = gridView.GetSelectedRows().Select(it => gridView.GetDataRow(it)).Where(it => it != null).ToArray();
                    if (dRows.Length > 0)
                    {
                        // One message task is sent per server, and it carries every group
                        // connection selected on that server. Rows with no known group add nothing
                        // to the task, but the task is still sent.
                        foreach (var group in dRows.GroupBy(it => it.Field<int>(cSystemNodeId)))
                        {
                            // The form does not remove rows itself. A row leaves the grid only
                            // when a later analysis response no longer lists that session.
                            var task = new TsHelperTask
                            {
                                SystemNodeId = group.Key,
                                Type = TsHelperTaskTypeEnum.Message,
                                ParamEvents = ResponseEventTypeEnum.Error
                            };
                            foreach (var dRow in group)
                            {
                                var ses = (SessionDef)dRow[cObject];
                                // Group records are loaded one by one here, unlike the batch load
                                // in UpdateTable. An id of 0 skips the lookup.
                                var groupConnection = ses.GroupConnectionId != 0 ? Session.GetObjectByKey<DbGroupConnection>(ses.GroupConnectionId) : null;
                                if (groupConnection != null)
                                {
                                    TsContentHelper.UpsertGroupConnection(task, groupConnection);
                                }
                            }

                            // Responses to this message task also reach
                            // tsHelper_OnAnalysisResponse, which ignores every command type except
                            // the analysis one.
                            tsHelper.Start(task);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The toolbar button and the Delete key both go through DeleteSession, so both check the
        /// right and ask for confirmation.
        /// </summary>
        private void barDeleteSession_ItemClick(object sender, ItemClickEventArgs e)
        {
            DeleteSession(sender);
        }



        private void barEquipInfo_ItemClick(object sender, ItemClickEventArgs e)
        {
        }


        /// <summary>
        /// Attached to the grid control's KeyDown, so Delete works wherever the grid has focus.
        /// </summary>
        private void gridLog_KeyDown(object sender, KeyEventArgs e)
        {
            // The key is marked handled so the grid does not also process Delete itself.
            if (e.KeyCode == Keys.Delete)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                DeleteSession(sender);
            }
        }




        /// <summary>
        /// Runs for every tsHelper response. Only a TsResponseContent for the analysis command
        /// reaches the merge. Anything else returns without touching the sessions.
        /// </summary>
        private void tsHelper_OnAnalysisResponse(object sender, TsHelperResponseEventArgs args)
        {
            if (args.ResponseContent == null)
            {
                return;
            }

            if (!(args.ResponseContent is TsResponseContent response))
            {
                return;
            }

            if (response.CommandType != TransportServiceCommandEnum.AnalysisTransportSessions)
            {
                return;
            }

            // The write lock is held for the whole merge, so UpdateTable never sees one server's
            // sessions half replaced.
            using (var itTses = tsSessions.Write())
            {
                // Existing keys for this server are collected first. Any key not found again in
                // this response is treated as a session that ended and is removed.
                var foundedKeys = itTses.Object.Keys.Where(c => c.SystemNodeId == args.Task.SystemNodeId).ToHashSet();

                // Example: the stored keys for server 5 are sessions 1, 2 and 3, and the response
                // lists 2 and 4. Sessions 2 and 4 are stored, key 2 leaves foundedKeys, and keys 1
                // and 3 stay there and are deleted below.
                foreach (var ses in response.Sessions)
                {
                    // Sessions of other types, or for group connections the user may not see, are
                    // never stored.
                    if (allowedSessionTypes.Contains(ses.SessionType))
                        if (StatusInfo.Default.IsAllowedGroupConnection(ses.GroupConnectionId))
                        {
                            var key = new VspFormTransportSession(args.Task.SystemNodeId, (int)ses.SessionType, ses.SessionId);
                            foundedKeys.Remove(key);
                            // The indexer adds a new key or overwrites an existing one, so if a
                            // session id repeats within one response, the last entry wins.
                            itTses.Object[key] = ses;
                        }
                }

                // A session whose group is no longer allowed stays in foundedKeys, so it is
                // deleted here too, even though the response still lists it.
                foreach (var foundedKey in foundedKeys)
                {
                    itTses.Object.Remove(foundedKey);
                }
            }
        }

        /// <summary>
        /// Runs when a server's task stops. Its sessions are cleared under the tsSessions lock
        /// first, then its slot is reset under the other lock. The two locks are never held
        /// together here.
        /// </summary>
        private void tsHelper_OnStopRequest(object sender, TsHelperStoppedEventArgs args)
        {
            using (var tsSessionsLock = tsSessions.Write())
            {
                // When a server's task stops, all its rows are dropped. The list is materialized
                // first because the dictionary is changed in the loop.
                foreach (var key in tsSessionsLock.Object.Keys.Where(c => c.SystemNodeId == args.Task.SystemNodeId).ToHashSet())
                {
                    tsSessionsLock.Object.Remove(key);
                }
            }

            using (var activeSystemNodeTasksLock = activeSystemNodeTasks.Write())
            {
                // A task is re-armed only if the server is still wanted. The next tick then starts
                // a fresh analysis task.
                if (activeSystemNodeTasksLock.Object.ContainsKey(args.Task.SystemNodeId))
                {
                    // The slot is set to null instead of being removed, which keeps the server in
                    // the polling set.
                    activeSystemNodeTasksLock.Object[args.Task.SystemNodeId] = null;
                }
            }
        }



        /// <inheritdoc />
        protected override void OnRemoveObjectEx(DataEventObjectInfo objectInfo, DevExpress.Xpo.Metadata.XPClassInfo xpClassInfo, int id)
        {
            // Only deleted servers matter here. Removals of other classes are ignored.
            if (xpClassInfo ==VspDataHelper.XpoClasses.DbSystemNode)
            {
                StopSystemNode(id);
            }
        }

        /// <inheritdoc />
        protected override void OnUpdateObject(DataEventObjectInfo objectInfo)
        {
            // A changed server is checked again. Becoming allowed starts polling, and losing
            // permission or the Server component stops it. A polled server that stays allowed
            // keeps its current task.
            if (objectInfo.Object is DbSystemNode dbSystemNode)
            {
                if (IsAllowedSystemNode(dbSystemNode))
                {
                    StartSystemNode(dbSystemNode.Id);
                }
                else
                {
                    StopSystemNode(dbSystemNode.Id);
                }
            }
        }

        /// <summary>
        /// Collects the group connections behind the selected rows and passes them to the equipment
        /// list form as a new MDI window.
        /// </summary>
        private void barEquipList_ItemClick(object sender, ItemClickEventArgs e)
        {
            var networkOutputPacket = new VspSelectedData(GetSelectedGroupConnections());

            // The equipment list opens only when the selected groups contain at least one device.
            if (networkOutputPacket.HasAnyEquip)
            {
                VspFormManager.OpenForm<VspFormEquipList>(Params.PreviousForm, VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.New, networkOutputPacket);
            }
        }

        private List<SessionDef> GetSelectedSessions()
        {
            // Rows that are null or detached are skipped, so a row removed during a refresh yields
            // no session.
            return gridView.GetSelectedRows().Select(c => gridView.GetDataRow(c)).Where(c => c != null && c.RowState != DataRowState.Detached).Select(it => it.Field<SessionDef>(cObject)).ToList();
        }

        /// <summary>
        /// Passing the sessions lets UpdateMenus reuse the list it already built. A null argument
        /// makes this method read the selection itself.
        /// </summary>
        private List<DbGroupConnection> GetSelectedGroupConnections(List<SessionDef> selectedSessions = null)
        {
            // A group id of 0 means no group and is excluded before loading.
            var groupConnectionsIds = (selectedSessions ?? GetSelectedSessions()).Select(it => it.GroupConnectionId).Where(it => it != 0).ToArray();
            return Session.GetObjectsByKeys<DbGroupConnection>(groupConnectionsIds, false).ToList();
        }

        /// <inheritdoc />
        protected override void OnSelectionChanged(VspDataControlSelectionChangedEventArgs args)
        {
            // Menus and status counts are recomputed whenever the base form reports a selection
            // change.
            UpdateMenus();
            UpdateStatusCounts();
        }

        /// <summary>
        /// Both buttons start hidden and appear only with a non-empty selection and the matching
        /// right. Example: two rows are selected, DeleteTS is allowed and ReadEquip is denied, so
        /// delete appears and the equipment list stays hidden.
        /// </summary>
        private void UpdateMenus()
        {
            bool equipListEnabled = false;
            bool deleteEnabled = false;

            var selectedSessions = GetSelectedSessions();
            if (selectedSessions.Count > 0)
            {
                if (VspClient.Default.UserRights.Allow(UserRightEnum.DeleteTS))
                {
                    deleteEnabled = true;
                }

                // The equipment list needs a separate right from deletion. The two buttons are
                // enabled independently.
                if (VspClient.Default.UserRights.Allow(UserRightEnum.ReadEquip))
                {
                    var selectedData = new VspSelectedData(GetSelectedGroupConnections(selectedSessions));
                    if (selectedData.HasAnyEquip)
                        equipListEnabled = true;
                }
            }

            // The flags set Visibility, not Enabled, so a disallowed button disappears from the
            // toolbar and the popup menu.
            barEquipList.Visibility = BarSetting.SetVisibility(equipListEnabled).Visibility.Value;
            barDeleteSession.Visibility = BarSetting.SetVisibility(deleteEnabled).Visibility.Value;
        }

        /// <summary>
        /// Passes the selected, visible and total counts. The grid's RowCount follows the filter,
        /// while table.Rows.Count counts every row.
        /// </summary>
        private void UpdateStatusCounts()
        {
            // A null or blank result hides the status item instead of showing an empty caption.
            string text = table != null ? VspFormCommonHelper.GetStatusCountText(gridView.SelectedRowsCount, gridView.RowCount, table.Rows.Count) : null;
            if (!StringHelper.IsNullOrWhiteSpace(text))
            {
                // Properties are assigned only on change, so a refresh every second does not
                // redraw the bar needlessly.
                if (barStatusSelection.Caption != text)
                {
                    barStatusSelection.Caption = text;
                }

                if (barStatusSelection.Visibility != BarItemVisibility.Always)
                {
                    barStatusSelection.Visibility = BarItemVisibility.Always;
                }
            }
            else
            {
                if (barStatusSelection.Visibility != BarItemVisibility.Never)
                {
                    barStatusSelection.Visibility = BarItemVisibility.Never;
                }
            }
        }

        /// <summary>
        /// The focused row's offset below the top visible row. OnBeginUpdate writes it and
        /// OnEndUpdate reads it.
        /// </summary>
        private int delta;
        private IContainer components;
        private VspGridControl gridControl;
        /// <summary>
        /// Built in the constructor and bound to gridControl. Only UpdateTable and the update
        /// overrides change it.
        /// </summary>
        private DataTable table;
        /// <summary>
        /// Holds the SessionDef for each row.
        /// </summary>
        private DataColumn cObject;
        private DataColumn cSystemNodeId;
        private DataColumn cSessionType;
        private DataColumn cSessionId;
        private DataColumn cSystemNodeName;
        private DataColumn cEquip;
        private DataColumn cEndpoint;
        private DataColumn cSerialPort;
        private DataColumn cState;
        private GridView gridView;
        private PopupMenu popupMenu1;
        private BarButtonItem barEquipInfo;
        private BarManager barManager1;
        private BarDockControl barDockControlTop;
        private BarDockControl barDockControlBottom;
        private BarDockControl barDockControlLeft;
        private BarDockControl barDockControlRight;
        private BarAndDockingController barAndDockingController1;
        private DevExpress.Utils.ImageCollection imageCollection1;
        private Bar bar1;
        private BarButtonItem barDeleteSession;
        /// <summary>
        /// Runs the tasks on the servers and raises Response and Stopped, which InitializeComponent
        /// wires to the two handlers above.
        /// </summary>
        private TsHelper tsHelper;
        private GridColumn colObject;
        private GridColumn colSessionId;
        private GridColumn colEquip;
        private GridColumn colEndpoint;
        private GridColumn colState;
        private GridColumn colSystemNodeId;
        private GridColumn colSystemNodeName;
        /// <summary>
        /// Ticks every 1000 ms and drives both task starts and grid refreshes.
        /// </summary>
        private Timer timer;
        /// <summary>
        /// Tells OnEndUpdate to reopen the cell editor after the refresh.
        /// </summary>
        private bool needShowEditor;
        /// <summary>
        /// This and the next field hold the text selection of the open editor across one refresh.
        /// </summary>
        private int editorSelectionLength;
        private int editorSelectionStart;
        /// <summary>
        /// While checked, UpdateTable returns without touching the grid.
        /// </summary>
        private BarCheckItem barPause;
        private BarButtonItem barEquipList;
        private Bar bar2;
        private BarStaticItem barStatusSelection;
        /// <summary>
        /// Toggles the auto-filter row. Its image switches between 5 and 6 in
        /// gridView_ColumnFilterChanged.
        /// </summary>
        private BarButtonItem barFilter;
        private GridColumn colSerialPort;
        /// <inheritdoc />
        protected override void OnBeginUpdate()
        {
            // Saves the scroll and editor state before the table changes. OnEndUpdate restores
            // both from the same fields.
            var topRowIndex = gridView.TopRowIndex;
            var focusedRowHandle = gridView.FocusedRowHandle;
            var focusedRowVisibleIndex = gridView.GetVisibleIndex(focusedRowHandle);
            // Worked example: the focused row is at visible index 12 and the top row at 5, so
            // delta is 7. If the focused row moves to index 15 after the refresh, the top row is
            // set to 8, keeping the focus at the same screen offset.
            delta = focusedRowVisibleIndex - topRowIndex;

            if ((gridView.ActiveEditor is TextEdit tb))
            {
                needShowEditor = true;
                editorSelectionStart = tb.SelectionStart;
                editorSelectionLength = tb.SelectionLength;
            }
            else
            {
                needShowEditor = false;
                editorSelectionStart = 0;
                editorSelectionLength = 0;

            }

            needShowEditor = gridView.ActiveEditor != null;

            // The grid update opens before table.BeginLoadData, and OnEndUpdate closes them in the
            // reverse order.
            gridView.BeginUpdate();

            // BeginLoadData suspends constraint and index upkeep while the rows are rewritten in
            // bulk.
            table.BeginLoadData();
        }

        /// <inheritdoc />
        protected override void OnEndUpdate()
        {
            // AcceptChanges leaves every row Unchanged, so the row states the table holds do not
            // build up from refresh to refresh.
            table.AcceptChanges();
            table.EndLoadData();

            // The focused handle is read again because the refresh may have moved that row to
            // another visible index.
            var focusedRowHandle = gridView.FocusedRowHandle;
            var focusedRowVisibleIndex = gridView.GetVisibleIndex(focusedRowHandle);
            var topRowVisibleIndex = focusedRowVisibleIndex - delta;

            gridView.TopRowIndex = topRowVisibleIndex;

            // The top row is set before EndUpdate, so the grid repaints once at the restored
            // scroll position.
            gridView.EndUpdate();

            // Raised after the grid is rebuilt, so menus and status counts match the new rows.
            RaiseSelectionChanged();

            if (needShowEditor)
            {
                // ShowEditor opens the editor on the focused cell, and the saved selection is then
                // applied only to a TextEdit.
                gridView.ShowEditor();
                if (gridView.ActiveEditor is TextEdit tb)
                {
                    if (tb.Text != null)
                    {
                        // The saved selection is restored only if it still fits the editor text,
                        // because the refreshed value may be shorter.
                        if (editorSelectionStart + editorSelectionLength <= tb.Text.Length)
                        {
                            tb.SelectionLength = editorSelectionLength;
                            tb.SelectionStart = editorSelectionStart;
                        }
                    }
                }
            }

        }

        /// <summary>
        /// The selection is raised again because filtering changes the visible row count shown in
        /// the status bar.
        /// </summary>
        private void gridView_ColumnFilterChanged(object sender, EventArgs e)
        {
            RaiseSelectionChanged();

            // Image 6 is the clear-filter icon and image 5 is the plain filter icon, matching the
            // image collection.
            barFilter.ImageIndex = !StringHelper.IsNullOrWhiteSpace(gridView.ActiveFilterString) && gridView.ActiveFilterEnabled ? 6 : 5;
        }

        /// <summary>
        /// Selection changes and focus changes both feed the same notification, so menus follow
        /// keyboard navigation as well as mouse selection.
        /// </summary>
        private void gridView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            RaiseSelectionChanged();
        }

        private void gridView_FocusedRowChanged(object sender, FocusedRowChangedEventArgs e)
        {
            RaiseSelectionChanged();
        }

        private void barFilter_ItemClick(object sender, ItemClickEventArgs e)
        {
            // This toggles the filter. Any active filter or a visible filter row is cleared and
            // hidden; otherwise the filter row is shown and focused so typing goes straight into
            // it.
            if (!StringHelper.IsNullOrWhiteSpace(gridView.ActiveFilterString) || gridView.OptionsView.ShowAutoFilterRow)
            {
                gridView.ClearColumnsFilter();
                gridView.OptionsView.ShowAutoFilterRow = false;
            }
            else
            {
                // The filter row is shown before it is focused, because its handle can take focus
                // only while the row is visible.
                gridView.OptionsView.ShowAutoFilterRow = true;
                // Focusing the auto-filter row handle places the cursor in the filter row.
                gridView.FocusedRowHandle = GridControl.AutoFilterRowHandle;
            }
        }

        /// <summary>
        /// Очистить используемые ресурсы.
        /// </summary>
        /// <param name="disposing">Значение <see langword="true" />, если управляемые ресурсы должны быть удалены; иначе <see langword="false" />.</param>
        protected override void Dispose(bool disposing)
        {
            // components holds the timer, tsHelper, popup menu, bar manager, controller and image
            // collection created in InitializeComponent, so disposing it releases them with the
            // form.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Код построителя ВФ

        /// <summary>
        /// Обязательный метод для поддержки конструктора - не изменяйте 
        /// содержимое данного метода при помощи редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VspFormTransportSessions));
            this.gridControl = new VspGridControl();
            this.gridView = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.colObject = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colSystemNodeId = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colSystemNodeName = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colSessionId = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colEquip = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colEndpoint = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colState = new DevExpress.XtraGrid.Columns.GridColumn();
            this.popupMenu1 = new DevExpress.XtraBars.PopupMenu(this.components);
            this.barEquipList = new DevExpress.XtraBars.BarButtonItem();
            this.barPause = new DevExpress.XtraBars.BarCheckItem();
            this.barFilter = new DevExpress.XtraBars.BarButtonItem();
            this.barDeleteSession = new DevExpress.XtraBars.BarButtonItem();
            this.barManager1 = new DevExpress.XtraBars.BarManager(this.components);
            this.bar1 = new DevExpress.XtraBars.Bar();
            this.bar2 = new DevExpress.XtraBars.Bar();
            this.barStatusSelection = new DevExpress.XtraBars.BarStaticItem();
            this.barAndDockingController1 = new DevExpress.XtraBars.BarAndDockingController(this.components);
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.imageCollection1 = new DevExpress.Utils.ImageCollection(this.components);
            this.barEquipInfo = new DevExpress.XtraBars.BarButtonItem();
            this.tsHelper = new ObvaTo.Services.TsHelper(this.components);
            this.timer = new System.Windows.Forms.Timer(this.components);
            this.colSerialPort = new DevExpress.XtraGrid.Columns.GridColumn();
            ((System.ComponentModel.ISupportInitialize)(this.gridControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenu1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.barAndDockingController1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imageCollection1)).BeginInit();
            this.SuspendLayout();
            // 
            // gridControl
            // 
            this.gridControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridControl.Location = new System.Drawing.Point(0, 24);
            this.gridControl.MainView = this.gridView;
            this.gridControl.Name = "gridControl";
            this.gridControl.Size = new System.Drawing.Size(1038, 309);
            this.gridControl.TabIndex = 2;
            this.gridControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridView});
            this.gridControl.KeyDown += new System.Windows.Forms.KeyEventHandler(this.gridLog_KeyDown);
            // 
            // gridView
            // 
            this.gridView.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.colObject,
            this.colSystemNodeId,
            this.colSystemNodeName,
            this.colSessionId,
            this.colEquip,
            this.colEndpoint,
            this.colSerialPort,
            this.colState});
            this.gridView.GridControl = this.gridControl;
            this.gridView.Name = "gridView";
            this.gridView.OptionsBehavior.EditorShowMode = DevExpress.Utils.EditorShowMode.Click;
            this.gridView.OptionsCustomization.AllowColumnMoving = false;
            this.gridView.OptionsCustomization.AllowGroup = false;
            this.gridView.OptionsCustomization.AllowQuickHideColumns = false;
            this.gridView.OptionsMenu.EnableColumnMenu = false;
            this.gridView.OptionsMenu.EnableFooterMenu = false;
            this.gridView.OptionsMenu.EnableGroupPanelMenu = false;
            this.gridView.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.gridView.OptionsSelection.MultiSelect = true;
            this.gridView.OptionsView.ColumnAutoWidth = false;
            this.gridView.OptionsView.ShowGroupPanel = false;
            this.gridView.OptionsView.ShowIndicator = false;
            this.gridView.SortInfo.AddRange(new DevExpress.XtraGrid.Columns.GridColumnSortInfo[] {
            new DevExpress.XtraGrid.Columns.GridColumnSortInfo(this.colSystemNodeName, DevExpress.Data.ColumnSortOrder.Ascending),
            new DevExpress.XtraGrid.Columns.GridColumnSortInfo(this.colSessionId, DevExpress.Data.ColumnSortOrder.Ascending)});
            this.gridView.PopupMenuShowing += new DevExpress.XtraGrid.Views.Grid.PopupMenuShowingEventHandler(this.gridView1_PopupMenuShowing);
            this.gridView.SelectionChanged += new DevExpress.Data.SelectionChangedEventHandler(this.gridView_SelectionChanged);
            this.gridView.FocusedRowChanged += new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventHandler(this.gridView_FocusedRowChanged);
            this.gridView.ColumnFilterChanged += new System.EventHandler(this.gridView_ColumnFilterChanged);
            // 
            // colObject
            // 
            this.colObject.Caption = "Object";
            this.colObject.FieldName = "Object";
            this.colObject.Name = "colObject";
            this.colObject.OptionsColumn.AllowEdit = false;
            this.colObject.OptionsColumn.AllowShowHide = false;
            this.colObject.OptionsColumn.ReadOnly = true;
            this.colObject.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // colSystemNodeId
            // 
            this.colSystemNodeId.Caption = "SystemNodeId";
            this.colSystemNodeId.FieldName = "SystemNodeId";
            this.colSystemNodeId.Name = "colSystemNodeId";
            this.colSystemNodeId.OptionsColumn.AllowEdit = false;
            this.colSystemNodeId.OptionsColumn.AllowShowHide = false;
            this.colSystemNodeId.OptionsColumn.ReadOnly = true;
            this.colSystemNodeId.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // colSystemNodeName
            // 
            this.colSystemNodeName.Caption = "Сервер";
            this.colSystemNodeName.FieldName = "SystemNodeName";
            this.colSystemNodeName.Fixed = DevExpress.XtraGrid.Columns.FixedStyle.Left;
            this.colSystemNodeName.Name = "colSystemNodeName";
            this.colSystemNodeName.OptionsColumn.AllowEdit = false;
            this.colSystemNodeName.OptionsColumn.AllowMove = false;
            this.colSystemNodeName.OptionsColumn.AllowShowHide = false;
            this.colSystemNodeName.OptionsColumn.ReadOnly = true;
            this.colSystemNodeName.OptionsColumn.ShowInCustomizationForm = false;
            this.colSystemNodeName.UnboundType = DevExpress.Data.UnboundColumnType.String;
            this.colSystemNodeName.Visible = true;
            this.colSystemNodeName.VisibleIndex = 0;
            this.colSystemNodeName.Width = 130;
            // 
            // colSessionId
            // 
            this.colSessionId.Caption = "Сессия";
            this.colSessionId.FieldName = "SessionId";
            this.colSessionId.Fixed = DevExpress.XtraGrid.Columns.FixedStyle.Left;
            this.colSessionId.Name = "colSessionId";
            this.colSessionId.OptionsColumn.AllowEdit = false;
            this.colSessionId.OptionsColumn.AllowMove = false;
            this.colSessionId.OptionsColumn.AllowShowHide = false;
            this.colSessionId.OptionsColumn.ReadOnly = true;
            this.colSessionId.OptionsColumn.ShowInCustomizationForm = false;
            this.colSessionId.Visible = true;
            this.colSessionId.VisibleIndex = 1;
            this.colSessionId.Width = 64;
            // 
            // colEquip
            // 
            this.colEquip.Caption = "Группа / Прибор";
            this.colEquip.FieldName = "Equip";
            this.colEquip.Name = "colEquip";
            this.colEquip.OptionsColumn.AllowEdit = false;
            this.colEquip.OptionsColumn.AllowShowHide = false;
            this.colEquip.OptionsColumn.ReadOnly = true;
            this.colEquip.OptionsColumn.ShowInCustomizationForm = false;
            this.colEquip.UnboundType = DevExpress.Data.UnboundColumnType.String;
            this.colEquip.Visible = true;
            this.colEquip.VisibleIndex = 2;
            this.colEquip.Width = 191;
            // 
            // colEndpoint
            // 
            this.colEndpoint.Caption = "Порт подключения";
            this.colEndpoint.FieldName = "Endpoint";
            this.colEndpoint.Name = "colEndpoint";
            this.colEndpoint.OptionsColumn.AllowEdit = false;
            this.colEndpoint.OptionsColumn.AllowShowHide = false;
            this.colEndpoint.OptionsColumn.ReadOnly = true;
            this.colEndpoint.OptionsColumn.ShowInCustomizationForm = false;
            this.colEndpoint.UnboundType = DevExpress.Data.UnboundColumnType.String;
            this.colEndpoint.Visible = true;
            this.colEndpoint.VisibleIndex = 3;
            this.colEndpoint.Width = 210;
            // 
            // colState
            // 
            this.colState.Caption = "Состояние";
            this.colState.FieldName = "State";
            this.colState.Name = "colState";
            this.colState.OptionsColumn.AllowEdit = false;
            this.colState.OptionsColumn.AllowShowHide = false;
            this.colState.OptionsColumn.ReadOnly = true;
            this.colState.OptionsColumn.ShowInCustomizationForm = false;
            this.colState.UnboundType = DevExpress.Data.UnboundColumnType.String;
            this.colState.Visible = true;
            this.colState.VisibleIndex = 5;
            this.colState.Width = 232;
            // 
            // popupMenu1
            // 
            this.popupMenu1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barEquipList, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barPause, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barFilter),
            new DevExpress.XtraBars.LinkPersistInfo(this.barDeleteSession, true)});
            this.popupMenu1.Manager = this.barManager1;
            this.popupMenu1.Name = "popupMenu1";
            // 
            // barEquipList
            // 
            this.barEquipList.Caption = "Создать список приборов";
            this.barEquipList.Id = 11;
            this.barEquipList.ImageOptions.ImageIndex = 4;
            this.barEquipList.Name = "barEquipList";
            this.barEquipList.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barEquipList_ItemClick);
            // 
            // barPause
            // 
            this.barPause.Caption = "Остановить обновление";
            this.barPause.Id = 8;
            this.barPause.ImageOptions.ImageIndex = 3;
            this.barPause.Name = "barPause";
            // 
            // barFilter
            // 
            this.barFilter.Caption = "Фильтр";
            this.barFilter.Id = 14;
            this.barFilter.ImageOptions.ImageIndex = 5;
            this.barFilter.Name = "barFilter";
            this.barFilter.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barFilter_ItemClick);
            // 
            // barDeleteSession
            // 
            this.barDeleteSession.Caption = "Удалить сеансы опроса";
            this.barDeleteSession.Id = 2;
            this.barDeleteSession.ImageOptions.ImageIndex = 0;
            this.barDeleteSession.Name = "barDeleteSession";
            this.barDeleteSession.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barDeleteSession_ItemClick);
            // 
            // barManager1
            // 
            this.barManager1.AllowCustomization = false;
            this.barManager1.AllowItemAnimatedHighlighting = false;
            this.barManager1.AllowMoveBarOnToolbar = false;
            this.barManager1.AllowQuickCustomization = false;
            this.barManager1.AllowShowToolbarsPopup = false;
            this.barManager1.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.bar1,
            this.bar2});
            this.barManager1.Controller = this.barAndDockingController1;
            this.barManager1.DockControls.Add(this.barDockControlTop);
            this.barManager1.DockControls.Add(this.barDockControlBottom);
            this.barManager1.DockControls.Add(this.barDockControlLeft);
            this.barManager1.DockControls.Add(this.barDockControlRight);
            this.barManager1.Form = this;
            this.barManager1.Images = this.imageCollection1;
            this.barManager1.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.barEquipInfo,
            this.barDeleteSession,
            this.barPause,
            this.barEquipList,
            this.barStatusSelection,
            this.barFilter});
            this.barManager1.MaxItemId = 15;
            this.barManager1.StatusBar = this.bar2;
            // 
            // bar1
            // 
            this.bar1.BarName = "Пользовательская 2";
            this.bar1.DockCol = 0;
            this.bar1.DockRow = 0;
            this.bar1.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.bar1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barEquipList, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barPause, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barFilter),
            new DevExpress.XtraBars.LinkPersistInfo(this.barDeleteSession, true)});
            this.bar1.OptionsBar.AllowQuickCustomization = false;
            this.bar1.OptionsBar.DisableClose = true;
            this.bar1.OptionsBar.DisableCustomization = true;
            this.bar1.OptionsBar.DrawDragBorder = false;
            this.bar1.Text = "Пользовательская 2";
            // 
            // bar2
            // 
            this.bar2.BarName = "Custom 3";
            this.bar2.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Bottom;
            this.bar2.DockCol = 0;
            this.bar2.DockRow = 0;
            this.bar2.DockStyle = DevExpress.XtraBars.BarDockStyle.Bottom;
            this.bar2.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barStatusSelection)});
            this.bar2.OptionsBar.AllowQuickCustomization = false;
            this.bar2.OptionsBar.DrawDragBorder = false;
            this.bar2.OptionsBar.UseWholeRow = true;
            this.bar2.Text = "Custom 3";
            // 
            // barStatusSelection
            // 
            this.barStatusSelection.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Right;
            this.barStatusSelection.Caption = "Выделено";
            this.barStatusSelection.Id = 13;
            this.barStatusSelection.Name = "barStatusSelection";
            // 
            // barDockControlTop
            // 
            this.barDockControlTop.CausesValidation = false;
            this.barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.barDockControlTop.Location = new System.Drawing.Point(0, 0);
            this.barDockControlTop.Manager = this.barManager1;
            this.barDockControlTop.Size = new System.Drawing.Size(1038, 24);
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.barDockControlBottom.Location = new System.Drawing.Point(0, 333);
            this.barDockControlBottom.Manager = this.barManager1;
            this.barDockControlBottom.Size = new System.Drawing.Size(1038, 22);
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.barDockControlLeft.Location = new System.Drawing.Point(0, 24);
            this.barDockControlLeft.Manager = this.barManager1;
            this.barDockControlLeft.Size = new System.Drawing.Size(0, 309);
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.barDockControlRight.Location = new System.Drawing.Point(1038, 24);
            this.barDockControlRight.Manager = this.barManager1;
            this.barDockControlRight.Size = new System.Drawing.Size(0, 309);
            // 
            // imageCollection1
            // 
            this.imageCollection1.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("imageCollection1.ImageStream")));
            this.imageCollection1.InsertGalleryImage("delete_16x16.png", "images/edit/delete_16x16.png", DevExpress.Images.ImageResourceCache.Default.GetImage("images/edit/delete_16x16.png"), 0);
            this.imageCollection1.Images.SetKeyName(0, "delete_16x16.png");
            this.imageCollection1.InsertImage((System.Drawing.Image)global::ObvaTo.Forms.Properties.Resources.EquipType_Common_16x16, "EquipType_Common_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 1);
            this.imageCollection1.Images.SetKeyName(1, "EquipType_Common_16x16");
            this.imageCollection1.InsertGalleryImage("refresh_16x16.png", "images/actions/refresh_16x16.png", DevExpress.Images.ImageResourceCache.Default.GetImage("images/actions/refresh_16x16.png"), 2);
            this.imageCollection1.Images.SetKeyName(2, "refresh_16x16.png");
            this.imageCollection1.Images.SetKeyName(3, "pause_16x16.png");
            this.imageCollection1.InsertImage((System.Drawing.Image)global::ObvaTo.Forms.Properties.Resources.EquipType_ListOfEquips_16x16, "EquipType_ListOfEquips_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 4);
            this.imageCollection1.Images.SetKeyName(4, "EquipType_ListOfEquips_16x16");
            this.imageCollection1.InsertImage((System.Drawing.Image)global::ObvaTo.Forms.Properties.Resources.Action_Filter_16x16, "Action_Filter_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 5);
            this.imageCollection1.Images.SetKeyName(5, "Action_Filter_16x16");
            this.imageCollection1.InsertImage((System.Drawing.Image)global::ObvaTo.Forms.Properties.Resources.Action_FilterClear_16x16, "Action_FilterClear_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 6);
            this.imageCollection1.Images.SetKeyName(6, "Action_FilterClear_16x16");
            // 
            // barEquipInfo
            // 
            this.barEquipInfo.Caption = "Информация о приборе";
            this.barEquipInfo.Id = 0;
            this.barEquipInfo.ImageOptions.ImageIndex = 1;
            this.barEquipInfo.Name = "barEquipInfo";
            this.barEquipInfo.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            this.barEquipInfo.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barEquipInfo_ItemClick);
            // 
            // tsHelper
            // 
            this.tsHelper.Response += new ObvaTo.Services.TsHelperResponseEventHandler(this.tsHelper_OnAnalysisResponse);
            this.tsHelper.Stopped += new ObvaTo.Services.TsHelperStoppedEventHandler(this.tsHelper_OnStopRequest);
            // 
            // timer
            // 
            this.timer.Interval = 1000;
            this.timer.Tick += new System.EventHandler(this.timer_Tick);
            // 
            // colSerialPort
            // 
            this.colSerialPort.Caption = "COM-порт";
            this.colSerialPort.FieldName = "SerialPort";
            this.colSerialPort.Name = "colSerialPort";
            this.colSerialPort.Visible = true;
            this.colSerialPort.VisibleIndex = 4;
            // 
            // VspFormTransportSessions
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(1038, 355);
            this.Controls.Add(this.gridControl);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.IconOptions.Icon = ((System.Drawing.Icon)(resources.GetObject("VspFormTransportSessions.IconOptions.Icon")));
            this.IconOptions.Image = global::ObvaTo.Forms.Properties.Resources.EquipType_TransportSessions_16x16;
            this.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Flat;
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.LookAndFeel.UseWindowsXPTheme = true;
            this.Name = "VspFormTransportSessions";
            this.Text = "Cеансы опроса";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.VspFormTransportSessions_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.gridControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenu1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.barAndDockingController1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imageCollection1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
