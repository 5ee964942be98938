/*
 * Edits one user group in a dialog whose left tree picks which right-hand tab page is visible:
 * general settings with account settings, access rights, and notification subscriptions.
 * OnLoadData checks the edit right, opens one unit of work, finds or creates the group and fills
 * every control from it, and butOk_Click writes everything back through that same Session in a
 * single commit. Groups whose Code equals UserGroupEnum.Null have editable name, rights and
 * notifications; any other code makes the form read-only except account settings and the save
 * button. Moving focus in the tree goes through AllowNodeTransfer so an unsaved notification edit
 * is saved, dropped or blocks the move. Data events for this group close the form when it is
 * removed or its row version changes.
 */
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using ObvaTo.Data;
using ObvaTo.Forms.Properties;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms {
    public partial class VspFormUserGroup : VspForm, ISubscriberToObject {
        /// <summary>
        /// Maps each top-level tree node to the page it shows; SelectNodePage reads it, and a node
        /// that is absent or mapped to null hides every page. OnLoadData focuses the first key it
        /// enumerates.
        /// </summary>
        private Dictionary<TreeListNode, DevExpress.XtraTab.XtraTabPage> navTreeLinks = new Dictionary<TreeListNode, DevExpress.XtraTab.XtraTabPage>();
        /// <summary>
        /// The group being edited, always an object of Session; DataEventToObject replaces it with
        /// a reloaded copy.
        /// </summary>
        private ObvaTo.Data.SpDef.DbUserGroup UserGroup;
        private TreeListNode nodeMain;
        private TreeListNode nodeRights;
        private TreeListNode nodeNotifications;

        /// <summary>
        /// Set only for groups with Code equal to UserGroupEnum.Null, and butOk_Click saves it only
        /// in that branch.
        /// </summary>
        private UserGroupPropertiesRights userGroupPropertiesRights;
        private GroupAccountSettingsScope groupAccountSettings;

        /// <summary>
        /// Wrappers for this group's subscriptions, handed to
        /// userNotificationControl.UserNotifications; removed items stay here with IsRemoved set,
        /// which menuAdd_ItemClick skips when picking a name.
        /// </summary>
        private List<WrapUserNotification> userNotifications =
            new List<WrapUserNotification>();

        public VspFormUserGroup() {
            InitializeComponent();

            // Tab headers are hidden, so the tree is the only way to switch pages and SelectPage
            // toggles PageVisible.
            pages.ShowTabHeader = DefaultBoolean.False;

            //Настройка дерева элементов
            navTree.ColumnName.SortMode = ColumnSortMode.Custom;
            // With custom sorting, navTree_CompareNodeValues orders nodes by node Id rather than
            // by caption.
            navTree.ColumnName.SortOrder = System.Windows.Forms.SortOrder.Ascending;

            //Создание пунктов дерева
            navTreeLinks.Add(
                nodeMain = navTree.AddItem("Общие параметры", 0),
                pageMain
            );
            navTreeLinks.Add(
                nodeRights = navTree.AddItem("Права доступа", 0),
                pageRights
            );
            // The notifications root maps to no page, so focusing it hides all pages; its children
            // are notification nodes recognised by their Tag in navTree_AfterFocusNode.
            navTreeLinks.Add(
                nodeNotifications = navTree.AddItem("Уведомления", 6),
                null
            );

            // Limits typing to the mapped column size of DbUserGroup.Name.
            textName.Properties.MaxLength = VspDataHelper.XpoClasses.DbUserGroup.FindMember(nameof(ObvaTo.Data.SpDef.DbUserGroup.Name)).MappingFieldSize;

            // Cleared so that assigning the first node at the end of OnLoadData is a real focus
            // change.
            navTree.FocusedNode = null;
        }

        protected override void OnLoadData() {
            // Throws before any session is opened when the current user lacks the right.
            VspClient.Default.UserRights.ThrowExceptionIfDeny(
                UserRightEnum.SettingEditUserGroups
            );

            // Nothing loaded or edited here is written until butOk_Click commits this unit of
            // work.
            Session = VspClient.Default.CreateUnitOfWork(true);

            // Passed objects are fetched again by Id into Session; if several groups are passed,
            // the last one wins.
            foreach (object it in Params.Objects.Where(it => it != null)) {
                if (it.GetType() == typeof(ObvaTo.Data.SpDef.DbUserGroup)) {
                    UserGroup = Session.GetObjectByKey<ObvaTo.Data.SpDef.DbUserGroup>
                        (((ObvaTo.Data.SpDef.DbUserGroup)it).Id, true);
                }
            }

            // With no group passed, Modify is an error and any other reason creates a new unsaved
            // group with a default name.
            if (UserGroup == null) {
                if (Params.ReasonType == VspFormReasonTypeEnum.Modify)
                    throw new ArgumentNullException("UserGroup");

                UserGroup = new ObvaTo.Data.SpDef.DbUserGroup(Session);
                UserGroup.Name = "Безымянная";
            }

            textName.Text = UserGroup.Name;

            // Code Null marks a user-defined group whose rights come from stored properties; any
            // other code gets fixed rights from UserRightHelper that are only displayed.
            rightsControl.UserGroup = (ObvaTo.Data.UserGroupEnum)UserGroup.Code;
            if (UserGroup.Code == (int)UserGroupEnum.Null) {
                userGroupPropertiesRights = UserGroupPropertiesRights.FromDb(Session, UserGroup);
                rightsControl.Rights = userGroupPropertiesRights.Rights;
            }
            else {
                rightsControl.Rights = UserRightHelper.GetSystemRights((UserGroupEnum)UserGroup.Code);
            }
            rightsControl.LoadData();

            LoadGroupAccountSettings();

            #region Уведомления
            // Each stored subscription of a user-defined group gets a child node with image 6
            // under nodeNotifications; ToArray runs the query before the wrappers are built.
            if (UserGroup.Code == (int)UserGroupEnum.Null) {
                userNotificationControl.UserNotifications = userNotifications;

                userNotifications.AddRange(
                    Session.Query<ObvaTo.Data.SpDef.DbUserNotification>()
                        .Where(it => it.UserGroupId == UserGroup).ToArray()
                        .Select(it => new WrapUserNotification(it))
                );

                foreach (WrapUserNotification it in userNotifications) {
                    navTree.ObjectNodes.Add(it, nodeNotifications, 6, it.Name);
                }
                nodeNotifications.ExpandAll();
            }
            else {
                // A hidden node also tells butOk_Click to skip saving notifications.
                nodeNotifications.Visible = false;
            }
            #endregion

            UpdateFormText();
            // Raises navTree_AfterFocusNode, which shows the page of the first node.
            navTree.FocusedNode = navTreeLinks.Keys.FirstOrDefault();

            //Подписка на события для объектов
            VspClient.Default.SubscribeToDataEvents(Session, this, SubscriberTarget.Object, new DevExpress.Xpo.Metadata.XPClassInfo[] { VspDataHelper.XpoClasses.DbUserGroup, });

            // Applies the read-only state once now; the subscription reapplies it on later right
            // changes.
            OnUserRightsChanged();
            SubscribeToUserRightsChanged();

            // Set last so textName_EditValueChanged does not rebuild the title during loading;
            // UpdateFormText was already called above.
            IsDataLoaded = true;
        }

        private void LoadGroupAccountSettings() {
            groupAccountSettings = GroupAccountSettingsScope.FromDb(Session, UserGroup);
            accountSettingsControl.AccountSettings = groupAccountSettings;
            accountSettingsControl.LoadData();
        }

        /// <summary>
        /// The control first writes its values into groupAccountSettings, then that scope is saved
        /// into Session; both steps are skipped if LoadGroupAccountSettings never ran.
        /// </summary>
        private void SaveGroupAccountSettings() {
            if (groupAccountSettings != null) {
                accountSettingsControl.SaveAccountSettings();
                groupAccountSettings.Save(Session);
            }
        }

        protected override void OnUserRightsChanged() {
            if (VspClient.Default.UserRights.Deny(UserRightEnum.SettingEditUserGroups)) {
                Close();
            }

            // A system group makes the whole form read-only, then account settings and the save
            // button are re-enabled, so only account settings can change for it; Cancel stays
            // enabled in every case.
            VspControlExtension.SetReadOnly(UserGroup.Code != (int)UserGroupEnum.Null, this);
            if (UserGroup.Code != (int)UserGroupEnum.Null) {
                VspControlExtension.SetReadOnly(false, accountSettingsControl);
                VspControlExtension.SetReadOnly(false, butOk);
            }

            butCancel.Enabled = true;
        }

        /// <summary>
        /// Title is the fixed caption, with " - name" when the name is not empty, plus an Id suffix
        /// only for saved groups when AllowShowIds is on; name "Ops" with Id 12 gives "Группа
        /// пользователей - Ops {Id:12}", the doubled braces being literal ones.
        /// </summary>
        private void UpdateFormText() {
            string text;
            string name = textName.Text;
            if (name == null || StringHelper.IsNullOrEmpty(name)) {
                text = $"Группа пользователей";
            }
            else {
                text = $"Группа пользователей - {name}";
            }

            if (VspGlobal.AllowShowIds && !Session.IsNewObject(UserGroup)) {
                text += $" {{Id:{UserGroup.Id.ToString()}}}";
            }
            Text = text;
        }

        private void butCancel_Click(object sender, EventArgs e) {
            Close();
        }

        /// <summary>
        /// Name must be non-blank and must not match any other group's name by
        /// StringHelper.EqualCompareICTrim; the edited group is excluded, so keeping its own name
        /// passes.
        /// </summary>
        private bool ValidateData() {
            //Наименование
            if (StringHelper.IsNullOrWhiteSpace(textName.Text.Trim())) {
                textName.Focus();
                XtraMessageBox.Show(this, "Наименование не может быть пустым.",
                    VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            if (Session.Query<ObvaTo.Data.SpDef.DbUserGroup>().ToArray().Any(
                it => it != UserGroup && StringHelper.EqualCompareICTrim(it.Name, textName.Text))) {

                textName.Focus();
                XtraMessageBox.Show(this, "Наименование должно быть уникальным.",
                    VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            return true;
        }

        private void butOk_Click(object sender, EventArgs e) {
            // A notification still open with unsaved changes is accepted first; if its validation
            // fails, the whole save stops.
            if (userNotificationControl.UserNotification != null && userNotificationControl.IsChanged) {
                if (!AcceptEditor(userNotificationControl)) {
                    return;
                }
            }

            // System groups commit only account settings; name, rights and notifications are not
            // written.
            if (UserGroup.Code != (int)UserGroupEnum.Null) {
                SaveGroupAccountSettings();

                Session.CommitChanges();
                Close();
            }
            else {
                if (!ValidateData()) {
                    return;
                }

                UserGroup.Name = textName.Text.Trim();

                // rightsControl writes its state back, then userGroupPropertiesRights saves the
                // rights into Session.
                rightsControl.SaveData();
                userGroupPropertiesRights.Save(Session);

                SaveGroupAccountSettings();

                // Every wrapper, including removed ones, is passed to SaveData with this group as
                // owner.
                if (nodeNotifications.Visible) {
                    foreach (WrapUserNotification it in userNotifications) {
                        it.SaveData(Session, false, null, UserGroup);
                    }
                }

                // If any DbUserGroupProperty is pending, the group itself is marked for save once,
                // so it is written in the same commit.
                foreach (object it in Session.GetObjectsToSave()) {
                    if (it is ObvaTo.Data.SpDef.DbUserGroupProperty) {
                        UserGroup.Save();
                        break;
                    }
                }

                Session.CommitChanges();

                // The caller receives the Id after the commit, which covers new groups too.
                Params.Result = UserGroup.Id;
                Close();
            }
        }

        private void navTree_CompareNodeValues(object sender, CompareNodeValuesEventArgs e) {
            e.Result = e.Node1.Id.CompareTo(e.Node2.Id);
        }

        /// <summary>
        /// Notification nodes open the shared editor; other nodes, including null, go through
        /// navTreeLinks.
        /// </summary>
        private void navTree_AfterFocusNode(object sender, NodeEventArgs e) {
            if (e.Node?.Tag is WrapUserNotification userNotification) {
                ShowEditor(userNotificationControl, userNotification);
            }
            else {
                SelectNodePage(e.Node);
            }
        }

        /// <summary>
        /// Loads an existing object's data once (a new wrapper has no Object), binds the editor,
        /// and raises Changed for a wrapper not yet in the editor's collection so it counts as
        /// unsaved; any exception resets the cursor and returns false, a result the callers here
        /// ignore.
        /// </summary>
        private bool ShowEditor(IFormEquipEditor editor, WrapObject wrapObject) {
            try {
                if (wrapObject.Object != null && !wrapObject.IsDataLoaded) {
                    VspFormManager.MainForm.Cursor = Cursors.WaitCursor;
                    wrapObject.LoadData(Session);
                }

                editor.Value = wrapObject;
                editor.LoadData();

                if (!editor.Collection.Contains(wrapObject)) {
                    editor.RaiseChanged();
                }

                if (editor == userNotificationControl) {
                    SelectPage(pageNotification);
                }

                VspFormManager.MainForm.Cursor = Cursors.Default;
                return true;
            }
            catch {
                VspFormManager.MainForm.Cursor = Cursors.Default;
                return false;
            }
        }

        /// <summary>
        /// A right click first focuses the hit node; the popup opens only if focus really moved,
        /// which AllowNodeTransfer can refuse.
        /// </summary>
        private void navTree_MouseClick(object sender, MouseEventArgs e) {
            //Всплывающее меню
            if (e.Button == System.Windows.Forms.MouseButtons.Right) {
                TreeListHitInfo hi = navTree.CalcHitInfo(e.Location);
                if (hi.Node != null) {
                    navTree.FocusedNode = hi.Node;

                    if (navTree.FocusedNode == hi.Node) {
                        navTreePopup.ShowPopup(navTree.PointToScreen(e.Location));
                    }
                }
            }
        }

        private void navTree_KeyDown(object sender, KeyEventArgs e) {
            // Any focused wrapper passes here; OnMenuNotificationRemove itself ignores wrappers
            // that are not notifications.
            if (e.KeyCode == Keys.Delete && navTree.GetFocusedObject() is WrapObject) {
                OnMenuNotificationRemove();
                e.Handled = true;
            }
        }

        private void OnMenuNotificationRemove() {
            if (!(navTree.GetFocusedObject() is WrapObjectEx wrapObjectEx))
                return;

            #region Поиск редактора
            IFormEquipEditor editor = null;
            DevExpress.XtraTab.XtraTabPage page;
            TreeListNode node;
            string msgEditNotSave, msgQuestionRemove;

            if (wrapObjectEx is WrapUserNotification) {
                editor = userNotificationControl;
                page = pageNotification;
                node = nodeNotifications;
                msgEditNotSave = "Сначала необходимо закрыть редактируемую подписку на уведомления.";
                msgQuestionRemove = "Вы действительно хотите удалить выбранную подписку на уведомления?";
            }
            else {
                return;
            }
            #endregion

            // Refuses to remove a different item while the one open in the editor has unsaved
            // edits.
            if (pages.SelectedTabPage == page && editor.Value != wrapObjectEx && editor.IsChanged) {
                XtraMessageBox.Show(this, msgEditNotSave,
                    VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            if (XtraMessageBox.Show(this, msgQuestionRemove,
                VspFormManager.AppCaptionName, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK) {

                // Pending edits are dropped before the wrapper is flagged; it stays in
                // userNotifications so butOk_Click still passes it to SaveData, and focus moves to
                // the root first when the editor page is shown.
                editor.Cancel();

                wrapObjectEx.IsRemoved = true;
                if (pages.SelectedTabPage == page) {
                    navTree.FocusedNode = node;
                }
                navTree.ObjectNodes.Remove(wrapObjectEx);
            }
        }

        /// <summary>
        /// Ignored while the editor page is shown; the first free name among non-removed items is
        /// picked, so with "Новая подписка" and "Новая подписка 1" present the loop yields "Новая
        /// подписка 2". The new wrapper joins the collection only when AcceptEditor accepts it.
        /// </summary>
        private void menuAdd_ItemClick(object sender, ItemClickEventArgs e) {
            if (pages.SelectedTabPage == pageNotification) return;

            TreeListNode node = null;

            if (navTree.FocusedNode == nodeNotifications) {
                WrapUserNotification notification = new WrapUserNotification(null);
                string name = "Новая подписка";
                int i = 0;
                while (userNotifications.Any(it => !it.IsRemoved && it.Name == name)) {
                    name = $"Новая подписка {i += 1}";
                }
                notification.Name = name;

                node = navTree.ObjectNodes.Add(notification, nodeNotifications, 6, name);
            }

            if (node != null) {
                navTree.FocusedNode = node;
            }
        }

        private void menuRemove_ItemClick(object sender, ItemClickEventArgs e) {
            OnMenuNotificationRemove();
        }

        /// <summary>
        /// Mirrors the handlers: Add only on the notifications root with the editor page not shown,
        /// Remove only on a notification node, and the popup is cancelled when both are hidden.
        /// </summary>
        private void navTreePopup_BeforePopup(object sender, CancelEventArgs e) {
            //Добавление
            if (navTree.FocusedNode == nodeNotifications && pages.SelectedTabPage != pageNotification) {
                menuAdd.Visibility = BarItemVisibility.Always;
            }
            else {
                menuAdd.Visibility = BarItemVisibility.Never;
            }

            //Удаление
            if (navTree.FocusedNode?.Tag is WrapUserNotification) {
                menuRemove.Visibility = BarItemVisibility.Always;
            }
            else {
                menuRemove.Visibility = BarItemVisibility.Never;
            }

            e.Cancel = menuAdd.Visibility == BarItemVisibility.Never && menuRemove.Visibility == BarItemVisibility.Never;
        }

        private void navTree_BeforeFocusNode(object sender, BeforeFocusNodeEventArgs e) {
            // Leaving the old node may need the user's decision about unsaved edits.
            e.CanFocus = AllowNodeTransfer(e.OldNode);
        }

        private void navTree_BeforeCollapse(object sender, BeforeCollapseEventArgs e) {
            // Collapsing an ancestor of the focused node moves focus, so the same question is
            // asked.
            if (navTree.FocusedNode.HasAsParent(e.Node)) {
                e.CanCollapse = AllowNodeTransfer(e.Node);
            }
        }

        /// <summary>
        /// Asks only when the notification page is shown and its editor changed, otherwise returns
        /// true. Yes saves through AcceptEditor and allows only if valid; No drops the edits and
        /// removes the node of an item never accepted; Cancel blocks the move.
        /// </summary>
        private bool AllowNodeTransfer(TreeListNode node) {
            bool allow = true;

            IFormEquipEditor editor = null;
            string msgEquipEdit = "";

            if (pages.SelectedTabPage == pageNotification && userNotificationControl.IsChanged) {
                editor = userNotificationControl;
                msgEquipEdit = "Подписка на уведомления была изменена. Сохранить изменения?";
            }

            if (editor != null) {
                switch (XtraMessageBox.Show(this, msgEquipEdit,
                    VspFormManager.AppCaptionName, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question)) {

                    case DialogResult.Yes:
                        allow = AcceptEditor(editor);
                        break;

                    case DialogResult.No:
                        editor.Cancel();
                        if (!editor.Collection.Contains(editor.Value)) {
                            navTree.ObjectNodes.Remove(editor.Value);
                        }
                        break;

                    default:
                        allow = false;
                        break;
                }
            }

            return allow;
        }

        /// <summary>
        /// Validates, saves into the wrapper, adds a new wrapper to the collection and refreshes
        /// its node caption from ToString; on failure the editor keeps its edits and false is
        /// returned.
        /// </summary>
        private bool AcceptEditor(IFormEquipEditor editor) {
            if (editor.ValidateData()) {
                editor.Save();

                if (!editor.Collection.Contains(editor.Value)) {
                    editor.Collection.Add(editor.Value);
                }

                navTree.ObjectNodes[editor.Value].SetValue(navTree.ColumnName, editor.Value.ToString());

                return true;
            }
            return false;
        }

        private void SelectNodePage(TreeListNode node) {
            if (node != null && navTreeLinks.TryGetValue(node, out DevExpress.XtraTab.XtraTabPage page)) {
                SelectPage(page);
            }
            else {
                SelectPage(null);
            }
        }

        /// <summary>
        /// Keeps at most one page visible: the current page is hidden before the new one is shown,
        /// and null hides all.
        /// </summary>
        private void SelectPage(DevExpress.XtraTab.XtraTabPage page) {
            if (pages.SelectedTabPage != page) {
                if (pages.SelectedTabPage != null) {
                    pages.SelectedTabPage.PageVisible = false;
                    pages.SelectedTabPage = null;
                }

                if (page != null) {
                    page.PageVisible = true;
                    pages.SelectedTabPage = page;
                }
            }
        }

        /// <summary>
        /// Events from another thread are re-posted to the UI thread. For this group, removal
        /// closes the form; any other event reloads it into Session and closes the form if its row
        /// version differs from the one held before.
        /// </summary>
        public void DataEventToObject(object sender, DataEventToObjectEventArgs args) {
            if (InvokeRequired) {
                BeginInvoke(new DataEventToObjectEventHandler(DataEventToObject),
                    new object[] { sender, args });
                return;
            }

            //Стандартная обработка события
            if (UserGroup.ClassInfo == args.ClassInfo && UserGroup.Id == args.Id) {
                if (args.EventType == DataEventTypeEnum.Remove) {
                    Close();
                    return;
                }
                int rowVersion;

                rowVersion = VspDataHelper.GetRowVersion(UserGroup);
                UserGroup = Session.GetObjectByKey<ObvaTo.Data.SpDef.DbUserGroup>(args.Id, true);

                if (VspDataHelper.GetRowVersion(UserGroup) != rowVersion) {
                    Close();
                }
            }
        }

        /// <summary>
        /// Puts the caret after the name, only when the name editor is enabled.
        /// </summary>
        private void VspFormUser_Shown(object sender, EventArgs e) {
            if (textName.Enabled) {
                textName.Focus();
                textName.Select(textName.Text.Length, 0);
            }
        }

        private void textName_EditValueChanged(object sender, EventArgs e) {
            // Keeps the title in step with typing, but not while OnLoadData fills the controls.
            if (IsDataLoaded)
                UpdateFormText();
        }

        bool ISubscriber.IsDisposed {
            get { return IsDisposed; }
        }
    }
}
