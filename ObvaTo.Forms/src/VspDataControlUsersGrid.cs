/*
 * Shows the application's users in a grid and marks which of them are currently connected to
 * server system nodes. OnLoadData fills a DataTable with one row per DbUser through UpdateUser and
 * FillRow, binds it to the grid and subscribes to data events, which later arrive in
 * OnUpdateObject and OnRemoveObject to refresh or remove rows. Each allowed system node gets an
 * entry in activeSystemNodeTasks. The five-second timer turns empty entries into AsHelper
 * requests, and each reply updates asUsers under its lock before UpdateTable writes the Connected
 * column. The Stopped event clears an entry so the next tick asks that node again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Xpo;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms
{
    public class VspDataControlUsersGrid : VspDataControlGrid
    {
        /// <summary>
        /// colUserGroupItems and colUserGroups keep each row's DbUserGroupItem and DbUserGroup
        /// arrays, hidden in the grid, so a changed or removed item or group can be matched to the
        /// rows it affects.
        /// </summary>
        private DataColumn colUserGroupItems;
        private DataColumn colUserGroups;
        private DataColumn colUserGroupText;
        private DataColumn colNote;
        private DataColumn colConnected;
        private DataColumn colLoginEnabled;
        /// <summary>
        /// Keyed by system node id. A null value means the node is due for a request on the next
        /// timer tick, and a non-null value is the task currently running for it. Removing the key
        /// ends polling of that node.
        /// </summary>
        private readonly Dictionary<int, AsHelperTask> activeSystemNodeTasks = new Dictionary<int, AsHelperTask>();
        /// <summary>
        /// Maps each (system node, user id) pair reported as connected to that user id.
        /// asHelper_Request writes it and UpdateTable reads it, each through a ticket taken from
        /// the lock.
        /// </summary>
        private readonly LockObject<Dictionary<VspFormConnectedUser, int>> asUsers =
            new LockObject<Dictionary<VspFormConnectedUser, int>>("VspFormApplicationUser", new Dictionary<VspFormConnectedUser, int>());

        private IContainer components;
        private ImageCollection imageCollection;
        private Timer timer;
        private AsHelper asHelper;

        public VspDataControlUsersGrid()
        {
            this.InitializeComponent();

            // Rows.Find(user) in UpdateUser and OnRemoveObject searches by the table's primary
            // key, which the DbUser in this column is expected to be.
            this.ColumnObject = VspDataHelper.AddColumn(this.Table, "Object", typeof(DbUser), false, true);
            this.colUserGroupItems = VspDataHelper.AddColumn(this.Table, "UserGroupItems", typeof(object), false);
            this.colUserGroups = VspDataHelper.AddColumn(this.Table, "UserGroups", typeof(object), false);
            this.colConnected = VspDataHelper.AddColumn(this.Table, "Connected", typeof(int));
            this.ColumnName = VspDataHelper.AddColumn(this.Table, "Name", typeof(string));
            // A user without groups or note has them empty (null).
            this.colUserGroupText = VspDataHelper.AddColumn(this.Table, "Group", typeof(string), true);
            this.colLoginEnabled = VspDataHelper.AddColumn(this.Table, "LoginEnabled", typeof(int));
            this.colNote = VspDataHelper.AddColumn(this.Table, "Note", typeof(string), true);

            // Disables polling when the control goes away, so no later tick starts new requests.
            this.Disposed += this.VspDataControlUsersGrid_Disposed;
        }

        private void VspDataControlUsersGrid_Disposed(object sender, EventArgs e)
        {
            this.timer.Enabled = false;
            if (this.asHelper.IsRunning)
            {
                this.asHelper.Stop(ErrorEnum.ePresentAlready, "Запрос отменен");
            }
        }

        protected override void OnLoadData()
        {
            // A new unit of work per load; the queries in FillRow and the data-event subscription
            // below all use this same session.
            this.Session = VspClient.Default.CreateUnitOfWork(true);

            this.BeginUpdate();
            foreach (var user in this.Session.Query<DbUser>())
            {
                this.UpdateUser(user);
            }
            this.EndUpdate();

            // The grid columns are looked up by the table's columns only after binding, once the
            // grid has created them.
            this.InternalGridControl.DataSource = this.Table;
            this.GridView.Columns[this.ColumnObject.ColumnName].Visible = false;
            this.GridView.Columns.Find(this.colUserGroupItems).Visible = false;
            this.GridView.Columns.Find(this.colUserGroups).Visible = false;

            // Connected cells show an image: value 0 uses image 0 (the error icon) and value 1
            // uses image 1 (the OK icon), both named in InitializeComponent.
            var rpiconComboConnected = new RepositoryItemImageComboBox();
            rpiconComboConnected.LargeImages = this.imageCollection;
            rpiconComboConnected.SmallImages = this.imageCollection;
            rpiconComboConnected.Items.Add("Отключен", 0, 0);
            rpiconComboConnected.Items.Add("Подключен", 1, 1);
            this.InternalGridControl.RepositoryItems.Add(rpiconComboConnected);

            // Image index -1 leaves these cells as text only. Value 1, which FillRow writes for a
            // user whose Enabled is false, shows as "Да" under the "blocked?" caption.
            var rpiconComboLoginEnabled = new RepositoryItemImageComboBox();
            rpiconComboLoginEnabled.Items.Add("Нет", 0, -1);
            rpiconComboLoginEnabled.Items.Add("Да", 1, -1);
            this.InternalGridControl.RepositoryItems.Add(rpiconComboLoginEnabled);

            {
                var column = this.GridView.Columns.Find(this.colConnected);
                column.Caption = "Состояние";
                column.MinWidth = 20;
                column.ColumnEdit = rpiconComboConnected;
                // With SortMode set to Value, ordering uses the stored 0 or 1 rather than the
                // displayed text.
                column.SortMode = ColumnSortMode.Value;
                column.SortOrder = DevExpress.Data.ColumnSortOrder.Ascending;
            }

            {
                var column = this.GridView.Columns.Find(this.ColumnName);
                column.Caption = "Наименование";
                column.MinWidth = 150;
                column.SortOrder = DevExpress.Data.ColumnSortOrder.Ascending;
            }

            {
                var column = this.GridView.Columns.Find(this.colLoginEnabled);
                column.Caption = "Заблокирован?";
                column.MinWidth = 20;
                column.ColumnEdit = rpiconComboLoginEnabled;
                column.SortMode = ColumnSortMode.Value;
                column.SortOrder = DevExpress.Data.ColumnSortOrder.Ascending;
            }

            {
                var column = this.GridView.Columns.Find(this.colUserGroupText);
                column.Caption = "Группа";
                column.MinWidth = 150;
            }

            {
                var column = this.GridView.Columns.Find(this.colNote);
                column.Caption = "Примечание";
                column.MinWidth = 150;
            }

            // StartSystemNode only adds a null entry for each allowed node; the request itself is
            // sent by timer_Tick.
            foreach (var systemNode in this.Session.Query<DbSystemNode>())
            {
                if (this.IsAllowedSystemNode(systemNode))
                {
                    this.StartSystemNode(systemNode.Id);
                }
            }

            this.timer.Enabled = true;
            // Calling the tick handler directly sends the first requests at once instead of after
            // the first 5000 ms interval.
            this.timer_Tick(this, EventArgs.Empty);

            VspClient.Default.SubscribeToDataEvents(this.Session, this, SubscriberTarget.Collections);
            // These four classes are the ones OnUpdateObject and OnRemoveObject handle.
            this.SubscriptionClasses.Add(VspDataHelper.XpoDictionary.GetClassInfo(typeof(DbUser)));
            this.SubscriptionClasses.Add(VspDataHelper.XpoDictionary.GetClassInfo(typeof(DbUserGroupItem)));
            this.SubscriptionClasses.Add(VspDataHelper.XpoDictionary.GetClassInfo(typeof(DbUserGroup)));
            this.SubscriptionClasses.Add(VspDataHelper.XpoDictionary.GetClassInfo(typeof(DbSystemNode)));
        }

        public override void OnFormLoad()
        {
            // Widths are fitted to the rows that OnLoadData has already bound.
            this.GridView.BestFitColumns();
        }

        private bool IsAllowedSystemNode(DbSystemNode dbSystemNode)
        {
            // A node qualifies only if StatusInfo allows its id and it has the Server component;
            // both are checked again on every DbSystemNode update.
            return StatusInfo.Default.IsAllowedSystemNode(dbSystemNode.Id) && dbSystemNode.HasComponents(SetupComponent.Server);
        }

        private void StartSystemNode(int systemNodeId)
        {
            // An existing entry is left as it is, so a node whose task is running is not requested
            // twice.
            if (!this.activeSystemNodeTasks.ContainsKey(systemNodeId))
            {
                this.activeSystemNodeTasks[systemNodeId] = null;
            }
        }

        private void StopSystemNode(int systemNodeId)
        {
            // Removing the key first means asHelper_Stopped, which only resets keys that still
            // exist, will not bring the node back. If a task was in flight, Stop is called on the
            // shared helper without naming that task.
            if (this.activeSystemNodeTasks.TryGetValue(systemNodeId, out var task))
            {
                this.activeSystemNodeTasks.Remove(systemNodeId);
                if (task != null)
                {
                    this.asHelper.Stop(ErrorEnum.ePresentAlready, "Запрос отменен");
                }
            }
        }

        private void UpdateUser(DbUser user)
        {
            // The account named exactly "admin" (case-sensitive here) is shown only to users of
            // the Operator group; for others no row is created or refreshed.
            if (user.FullName == "admin" && VspClient.Default.UserRights.UserGroup != UserGroupEnum.Operator)
            {
                return;
            }

            // An existing row is refilled in place. Otherwise a new row is filled completely
            // before it is added to the table.
            var row = this.Table.Rows.Find(user);
            if (row != null)
            {
                this.FillRow(row, user);
            }
            else
            {
                row = this.Table.NewRow();
                this.FillRow(row, user);
                this.Table.Rows.Add(row);
            }
        }

        /// <summary>
        /// Rebuilds all data columns of a row from the user and a fresh query of its group items.
        /// Because connected defaults to false, a refresh shows the user as disconnected until
        /// UpdateTable next marks it. Example: groups named A and B give "A; B", and no groups give
        /// null.
        /// </summary>
        private void FillRow(DataRow row, DbUser user, bool connected = false)
        {
            var userGroupItems = this.Session.Query<DbUserGroupItem>().Where(it => it.UserId == user).ToArray();
            var userGroups = userGroupItems.Select(it => it.UserGroupId).ToArray();

            VspDataHelper.SetValue(row, this.ColumnObject, user);
            VspDataHelper.SetValue(row, this.colUserGroupItems, userGroupItems);
            VspDataHelper.SetValue(row, this.colUserGroups, userGroups);
            VspDataHelper.SetValue(row, this.colConnected, connected);
            VspDataHelper.SetValue(row, this.colLoginEnabled, user.Enabled ? 0 : 1);
            VspDataHelper.SetValue(row, this.ColumnName, user.FullName);
            VspDataHelper.SetValue(row, this.colNote, user.Note);

            var userGroupText = userGroups.Length > 0 ? string.Join("; ", userGroups.Select(it => it.Name)) : null;
            VspDataHelper.SetValue(row, this.colUserGroupText, userGroupText);
        }

        /// <summary>
        /// Touches only the Connected cell, so status updates from UpdateTable leave the user data
        /// alone.
        /// </summary>
        private void FillRow(DataRow row, bool connected)
        {
            row[this.colConnected] = connected;
        }

        /// <summary>
        /// Types are compared exactly, so subclasses of these classes fall through. A changed group
        /// item refreshes the user it points to. A changed group refreshes every row whose stored
        /// group array contains it, which also renews the Group text.
        /// </summary>
        protected override void OnUpdateObject(DataEventObjectInfo objectInfo)
        {
            if (objectInfo.Object.GetType() == typeof(DbUser))
            {
                this.UpdateUser((DbUser)objectInfo.Object);
            }
            else 
            if (objectInfo.Object.GetType() == typeof(DbUserGroupItem))
            {
                this.UpdateUser(((DbUserGroupItem)objectInfo.Object).UserId);
            }
            else 
            if (objectInfo.Object.GetType() == typeof(DbUserGroup))
            {
                foreach (DataRow row in this.Table.Rows)
                {
                    if (row.Field<DbUserGroup[]>(this.colUserGroups).Contains(objectInfo.Object))
                    {
                        this.FillRow(row, row.Field<DbUser>(this.ColumnObject));
                    }
                }
            }

            // A node update can start or stop polling; for example, a node that loses the Server
            // component has its entry removed.
            if (objectInfo.Object.GetType() == typeof(DbSystemNode))
            {
                if (this.IsAllowedSystemNode((DbSystemNode)objectInfo.Object))
                {
                    this.StartSystemNode(((DbSystemNode)objectInfo.Object).Id);
                }
                else
                {
                    this.StopSystemNode(((DbSystemNode)objectInfo.Object).Id);
                }
            }
        }

        /// <summary>
        /// Rows affected by a removed group item are found through the stored item arrays and
        /// refilled; FillRow's new query then no longer returns the removed item.
        /// </summary>
        protected override void OnRemoveObject(DataEventObjectInfo objectInfo)
        {
            if (objectInfo.Object.GetType() == typeof(DbUser))
            {
                var row = this.Table.Rows.Find(objectInfo.Object);
                if (row != null)
                {
                    this.Table.Rows.Remove(row);
                }
            }
            else 
            if (objectInfo.Object.GetType() == typeof(DbUserGroupItem))
            {
                foreach (DataRow row in this.Table.Rows)
                {
                    if (row.Field<DbUserGroupItem[]>(this.colUserGroupItems).Contains(objectInfo.Object))
                    {
                        this.FillRow(row, row.Field<DbUser>(this.ColumnObject));
                    }
                }
            }
            else 
            if (objectInfo.Object.GetType() == typeof(DbUserGroup))
            {
                foreach (DataRow row in this.Table.Rows)
                {
                    if (row.Field<DbUserGroup[]>(this.colUserGroups).Contains(objectInfo.Object))
                    {
                        this.FillRow(row, row.Field<DbUser>(this.ColumnObject));
                    }
                }
            }

            if (objectInfo.Object.GetType() == typeof(DbSystemNode))
            {
                // A removed node is no longer polled, and its running request, if any, is stopped.
                this.StopSystemNode(((DbSystemNode)objectInfo.Object).Id);
            }
        }

        protected override void OnAction(VspDataControlActionEventArgs e)
        {
            switch (e.Action.ActionType)
            {
                case VspDataControlActionEnum.ItemNew:
                    VspFormManager.OpenForm<VspFormUser>(this.ParentForm, VspFormShowTypeEnum.Alone, VspFormReasonTypeEnum.New);
                    break;

                case VspDataControlActionEnum.ItemOpen:
                {
                    var dbUsers = this.GetSelectedObjects().Cast<DbUser>().ToArray();
                    // Open acts only when exactly one user is selected; with none or several
                    // nothing happens, matching the Open button rule in OnSelectionChanged.
                    if (dbUsers.Length == 1)
                    {
                        VspFormManager.OpenForm<VspFormUser>(this.ParentForm, VspFormShowTypeEnum.Alone, VspFormReasonTypeEnum.Modify, dbUsers[0]);
                    }
                    break;
                }

                case VspDataControlActionEnum.ItemDelete:
                {
                    var dbUsers = this.GetSelectedObjects().Cast<DbUser>().ToArray();
                    // The comparison ignores case, so "Admin" also matches, and one such user
                    // blocks the whole deletion.
                    if (dbUsers.Any(it => it.FullName.ToLower() == "admin"))
                    {
                        XtraMessageBox.Show(this, "Пользователя 'admin' удалить нельзя.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return;
                    }

                    VspFormCommonHelper.DeleteObjectsFromDbWithConfirm(this.ParentForm, dbUsers, "Удалить выбранные элементы?\r\n\r\nВНИМАНИЕ! Выбранные объекты будут удалены из базы данных безвозвратно!");
                    break;
                }
            }
        }

        /// <summary>
        /// In getting mode all three buttons are hidden. Delete is hidden if any selected row's
        /// Name reads "admin" in any case, the same rule ItemDelete enforces.
        /// </summary>
        protected override void OnSelectionChanged(VspDataControlSelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);

            e.BarSettings[this.BarItemNew] = BarSetting.SetVisibility(!e.IsGettingMode);
            e.BarSettings[this.BarItemOpen] = BarSetting.SetVisibility(!e.IsGettingMode && e.SelectedObjects.Length == 1);
            e.BarSettings[this.BarItemDelete] = BarSetting.SetVisibility(
                !e.IsGettingMode && e.SelectedObjects.Length > 0 && !e.SelectedObjects.Any(c => this.GetDataRow(c).Field<string>(this.ColumnName).ToLower() == "admin"));
        }

        /// <summary>
        /// Runs every 5000 ms and returns early when the timer has been disabled or the client is
        /// not open. Each node with a null entry gets a new CspUsers task, stored before the start
        /// so the next tick skips it. All new tasks start in one Start call.
        /// </summary>
        private void timer_Tick(object sender, EventArgs e)
        {
            if (!this.timer.Enabled)
            {
                return;
            }

            if (!VspClient.Default.IsOpened)
            {
                return;
            }

            // Run tasks.

            var asHelperTasks = new List<AsHelperTask>();

            // ToArray iterates over a copy because the loop writes back into the dictionary.
            foreach (var keyValue in this.activeSystemNodeTasks.ToArray())
            {
                if (keyValue.Value == null)
                {
                    var asHelperTask = new AsHelperTask
                    {
                        SystemNodeId = keyValue.Key,
                        Type = AsHelperTaskTypeEnum.CspUsers
                    };
                    this.activeSystemNodeTasks[keyValue.Key] = asHelperTask;
                    asHelperTasks.Add(asHelperTask);
                }
            }

            if (asHelperTasks.Count > 0)
            {
                this.asHelper.Start(asHelperTasks);
            }
        }

        private void asHelper_Stopped(object sender, AsHelperStoppedEventArgs args)
        {
            // Handlers re-post themselves to the UI thread with BeginInvoke, so the dictionary and
            // the table are touched only there.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new AsHelperStoppedEventHandler(this.asHelper_Stopped), sender, args);
                return;
            }

            // A node removed in the meantime is not added back. Otherwise null makes the next tick
            // request that node again.
            if (this.activeSystemNodeTasks.ContainsKey(args.Task.SystemNodeId))
            {
                this.activeSystemNodeTasks[args.Task.SystemNodeId] = null;
            }
        }

        private void asHelper_Request(object sender, AsHelperStartedEventArgs args)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new AsHelperStartedEventHandler(this.asHelper_Request), sender, args);
                return;
            }

            // Replaces the set of connected users for this one node and leaves other nodes'
            // entries alone. Example: node 3 had users 5 and 7 and now reports [7, 9]; 7 is kept,
            // 9 is added, and 5, still left in connectedUsers, is removed. This needs
            // VspFormConnectedUser values with the same node and id to match as dictionary keys.
            if (args.Task.Objects.ContainsKey("Users"))
            {
                using (var ticket = this.asUsers.Write())
                {
                    var connectedUsers = ticket.Object.Keys.Where(c => c.SystemNodeId == args.Task.SystemNodeId).ToHashSet();

                    foreach (int id in (List<int>)args.Task.Objects["Users"])
                    {
                        var connectedUser = new VspFormConnectedUser(args.Task.SystemNodeId, id);
                        connectedUsers.Remove(connectedUser);
                        ticket.Object[connectedUser] = id;
                    }

                    foreach (var connectedUser in connectedUsers)
                    {
                        ticket.Object.Remove(connectedUser);
                    }

                    this.UpdateTable();
                }
            }
        }

        /// <summary>
        /// If TryRead returns null, the table is left unchanged this time. Rows are indexed by user
        /// id. Each id in asUsers marks its row connected and leaves the index, so a user reported
        /// by two nodes is handled once, and rows still left are marked disconnected. Example: rows
        /// for users 1, 2 and 3 with entries for user 2 on nodes 3 and 4 give 2 connected, and 1
        /// and 3 disconnected.
        /// </summary>
        private void UpdateTable()
        {
            using (var ticket = this.asUsers.TryRead())
            {
                if (ticket != null)
                {
                    var users = new Dictionary<int, DataRow>();
                    foreach (DataRow row in this.Table.Rows)
                    {
                        users[row.Field<DbUser>(this.ColumnObject).Id] = row;
                    }

                    this.BeginUpdate();
                    foreach (var keyValue in ticket.Object)
                    {
                        var id = keyValue.Value;
                        if (users.TryGetValue(id, out var user))
                        {
                            this.FillRow(user, true);
                            users.Remove(id);
                        }
                    }

                    if (users.Count > 0)
                    {
                        foreach (var row in users.Values)
                        {
                            this.FillRow(row, false);
                        }
                    }
                    this.EndUpdate();
                }
            }
        }

        /// <summary>
        /// The timer, the image collection and asHelper are all created with components, so they
        /// are disposed here before the base.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets up the image collection whose first two images back Connected values 0 and 1, the
        /// 5000 ms timer, the helper's Request and Stopped handlers, and the export file name.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            var resources = new ComponentResourceManager(typeof(VspDataControlUsersGrid));
            this.imageCollection = new ImageCollection(this.components);
            this.timer = new Timer(this.components);
            this.asHelper = new AsHelper(this.components);
            ((ISupportInitialize)this.imageCollection).BeginInit();
            this.SuspendLayout();

            this.vspPrintHelper1.ExportFileName = "Пользователи";

            this.imageCollection.ImageStream = (ImageCollectionStreamer)resources.GetObject("imageCollection.ImageStream");
            this.imageCollection.Images.SetKeyName(0, "EquipStatus_Error.png");
            this.imageCollection.Images.SetKeyName(1, "EquipStatus_Ok.png");

            this.timer.Interval = 5000;
            this.timer.Tick += this.timer_Tick;

            this.asHelper.Request += this.asHelper_Request;
            this.asHelper.Stopped += this.asHelper_Stopped;

            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ExportFileName = "Пользователи";
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.LookAndFeel.UseWindowsXPTheme = true;
            this.Name = "VspDataControlUsersGrid";
            ((ISupportInitialize)this.imageCollection).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
