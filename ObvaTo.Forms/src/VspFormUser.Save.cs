/*
 * Handles the save path of the user-editing form and keeps the form's controls in line with the
 * current user rights. Pressing OK first commits any pending notification edit. It then captures a
 * snapshot of the user's state and an audit context, runs the checks in ValidateData, and copies
 * the editors into the user object and its link and property objects. Everything goes through the
 * one XPO Session, and a single CommitChanges writes it all. Account fields, group links and
 * access limits are written only when the current user holds RightSetDbUser. Contacts, password,
 * mailing, notification, GIS and view settings are written regardless.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Xpo;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraLayout;
using DevExpress.XtraLayout.Utils;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Guardant;
using ObvaTo.Services;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms {
    public partial class VspFormUser : VspForm, ISubscriberToObject {
        /// <summary>
        /// Re-applies read-only states whenever the rights change. If CheckDeny reports no access,
        /// the form is closed.
        /// </summary>
        protected override void OnUserRightsChanged() {
            if (CheckDeny())
                Close();
            // The login name can be edited only on a new user object that is not "admin", and only
            // with RightSetDbUser, so an existing account cannot be renamed here.
            VspControlExtension.SetReadOnly(VspClient.Default.UserRights.Deny(UserRightEnum.RightSetDbUser) || User.FullName == "admin" || !Session.IsNewObject(User), textName);
            // Unlike the name, the enabled flag and domain stay editable on existing users, except
            // for "admin".
            VspControlExtension.SetReadOnly(VspClient.Default.UserRights.Deny(UserRightEnum.RightSetDbUser) || User.FullName == "admin", checkEnabled, textDomain);
            // Groups and description depend only on the RightSetDbUser right.
            VspControlExtension.SetReadOnly(VspClient.Default.UserRights.Deny(UserRightEnum.RightSetDbUser), userGroupsEdit, UserDescription);
            UpdateEnables();
        }

        /// <summary>
        /// Builds the caption from the domain and name text boxes, so it reflects unsaved edits
        /// rather than the stored user.
        /// </summary>
        private void UpdateFormText() {
            string name;
            string fullName = UserNameInfo.GetUserFullName(textDomain.Text, textName.Text);
            if (fullName != null && !fullName.IsNullOrEmpty()) {
                name = "Пользователь - " + fullName;
            }
            else {
                name = "Пользователь";
            }

            // A new object has no stored Id yet, so the Id suffix appears only for persisted users
            // and only when AllowShowIds is on.
            if (VspGlobal.AllowShowIds && !Session.IsNewObject(User)) {
                name = name + " {Id:" + User.Id + "}";
            }

            Text = name;
        }

        private void butCancel_Click(object sender, EventArgs e) {
            Close();
        }

        /// <summary>
        /// Maps each selected group's Code to UserGroupEnum and lets UserRightHelper pick the
        /// highest one. butOk_Click uses it to decide whether the user is a moderator.
        /// </summary>
        private UserGroupEnum GetSelectedUserGroup() {
            return UserRightHelper.GetMaxGroupCode(GetSelectedUserGroups().Select(it => (UserGroupEnum)it.Code));
        }

        /// <summary>
        /// Normalises the group editor's value to an array. A multi-selection arrives as object[],
        /// a single choice as one DbUserGroup, and anything else (such as nothing selected) as an
        /// empty array.
        /// </summary>
        private DbUserGroup[] GetSelectedUserGroups() {
            var selectedUserGroups = userGroupsEdit.Properties.FromEditValue(Session, userGroupsEdit.EditValue);
            if (selectedUserGroups is object[] selectedUserGroupArray)
                return selectedUserGroupArray.Cast<DbUserGroup>().ToArray();
            if (selectedUserGroups is DbUserGroup selectedUserGroup)
                return new[] {selectedUserGroup};
            return new DbUserGroup[] { };
        }

        /// <summary>
        /// Runs the checks in a fixed order and stops at the first failure. On failure it focuses
        /// the offending control or navigation page and returns false, so nothing is saved.
        /// </summary>
        private bool ValidateData(UserStateSnapshot snapshot, DbUserGroup[] userGroups) {
            // Name and domain checks run only when these fields can be written, matching the
            // guarded block in butOk_Click.
            if (VspClient.Default.UserRights.Allow(UserRightEnum.RightSetDbUser)) {
                if (textName.Text.Trim().IsNullOrWhiteSpace()) {
                    textName.Focus();
                    // ReSharper disable LocalizableElement
                    XtraMessageBox.Show(this, "Наименование не может быть пустым.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    // ReSharper restore LocalizableElement
                    return false;
                }

                // A backslash is rejected in the name and in the domain.
                if (textName.Text.Trim().Contains(@"\")) {
                    textName.Focus();
                    // ReSharper disable LocalizableElement
                    XtraMessageBox.Show(this, "Наименование пользователя не может содержать запрещенные символы: \"\\\".", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    // ReSharper restore LocalizableElement
                    return false;
                }

                if (textDomain.Text.Trim().Contains(@"\")) {
                    textDomain.Focus();
                    // ReSharper disable LocalizableElement
                    XtraMessageBox.Show(this, "Наименование домена не может содержать запрещенные символы: \"\\\".", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    // ReSharper restore LocalizableElement
                    return false;
                }

                // Uniqueness is checked per domain. With a domain, the name and domain are
                // compared through StringHelper.EqualCompareICTrim against users whose domain is
                // set. Without one, only users with a null domain are compared, matching the null
                // stored by butOk_Click for a blank domain. Each query loads its users into memory
                // before filtering. Excluding User lets an unchanged record pass.
                if (!textDomain.Text.Trim().IsNullOrWhiteSpace() && Session.Query<DbUser>().Where(c => c.Domain != null).ToArray().Any(it => it != User && StringHelper.EqualCompareICTrim(it.Name, textName.Text) && StringHelper.EqualCompareICTrim(it.Domain, textDomain.Text))
                    || textDomain.Text.Trim().IsNullOrWhiteSpace() && Session.Query<DbUser>().Where(c => c.Domain == null).ToArray().Any(it => it != User && StringHelper.EqualCompareICTrim(it.Name, textName.Text))) {
                    textName.Focus();
                    // ReSharper disable LocalizableElement
                    XtraMessageBox.Show(this, "Наименование должно быть уникальным.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    // ReSharper restore LocalizableElement
                    return false;
                }
            }

            // The notification priorities are validated as a chain, each against the one below it:
            // normal against lowest, then highest against normal.
            if (!lowestPriority.ValidateData()) {
                navTree.FocusedNode = nodeNotifications;
                return false;
            }

            if (!normalPriority.ValidateData(lowestPriority)) {
                navTree.FocusedNode = nodeNotifications;
                return false;
            }

            if (!highestPriority.ValidateData(normalPriority)) {
                navTree.FocusedNode = nodeNotifications;
                return false;
            }

            // View settings are checked only when their page is shown. Web settings also need
            // RightUserViewWeb, the same conditions under which butOk_Click saves them.
            if (nodeView.Visible) {
                var validateResult = vspViewPollDataInfoSettingsControl.ValidateData();
                if (!validateResult.IsValid) {
                    navTree.FocusedNode = nodeView;
                    ShowMessages(validateResult);
                    return false;
                }

                if (VspClient.Default.UserRights.Allow(UserRightEnum.RightUserViewWeb)) {
                    validateResult = vspViewWebSettingsControl.ValidateData();
                    if (!validateResult.IsValid) {
                        navTree.FocusedNode = nodeView;
                        ShowMessages(validateResult);
                        return false;
                    }
                }
            }

            // A null EditValue means the password was left untouched and is not checked. Account
            // settings come from the user together with the groups selected now, not the stored
            // ones.
            if (textPassword.EditValue is string password) {
                var accountSettings = AccountSettingsHelper.GetAccountSettings(User, userGroups);
                if (!AccountSettingsHelper.ValidatePasswordSettings(Session, User, accountSettings, password, out string message)) {
                    textPassword.Focus();
                    // ReSharper disable LocalizableElement
                    XtraMessageBox.Show(this, message, VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    // ReSharper restore LocalizableElement
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Writes the audit events tied to account state. A new user gets a single created event.
        /// An existing user gets an activated or deactivated event only when the checkbox differs
        /// from the Enabled value in the snapshot taken before editing.
        /// </summary>
        private void LogUserStateEvents(UserStateSnapshot snapshot, UserAccountEventContext userAccountEventContext) {
            if (!Session.IsNewObject(User)) {
                if (snapshot.Enabled != checkEnabled.Checked) {
                    UserAccountEventHelper.CreateEvent(Session, User, checkEnabled.Checked ? UserAccountEventCodeEnum.UserActivatedCode : UserAccountEventCodeEnum.UserDeactivatedCode, checkEnabled.Checked ? UserAccountEventStatusCodeEnum.UserActivatedCode : UserAccountEventStatusCodeEnum.UserDeactivatedCode, userAccountEventContext);
                }
            }
            else {
                UserAccountEventHelper.CreateEvent(Session, User, UserAccountEventCodeEnum.UserCreatedCode, UserAccountEventStatusCodeEnum.UserCreatedCode, userAccountEventContext);
            }
        }

        /// <summary>
        /// Captures the stored values before butOk_Click overwrites them. Both LogUserStateEvents
        /// and UserAccountEventHelper.LogUserPropEvents compare against it, so it must be taken
        /// before any assignment.
        /// </summary>
        private UserStateSnapshot GetUserStateSnapshot() {
            return new UserStateSnapshot(User.Enabled, User.Name, User.Password, User.Domain, User.Email, User.PhoneNumber);
        }

        private void butOk_Click(object sender, EventArgs e) {
            // A modified notification is first pushed into its object. If AcceptEditor fails, the
            // save is abandoned before anything changes.
            if (userNotificationControl.UserNotification != null && userNotificationControl.IsChanged && !AcceptEditor(userNotificationControl))
                return;

            var snapshot = GetUserStateSnapshot();
            var userAccountEventContext = GetUserAccountEventContext();
            // The HashSet removes duplicate groups and makes the membership test for stale links
            // cheap.
            var userGroups = GetSelectedUserGroups().ToHashSet();
            if (!ValidateData(snapshot, userGroups.ToArray()))
                return;

            // Without RightSetDbUser this whole block is skipped. Name, domain, groups, access
            // limits and rights are then left as stored, and no state events are logged.
            if (VspClient.Default.UserRights.Allow(UserRightEnum.RightSetDbUser)) {
                User.Enabled = checkEnabled.Checked;
                User.Name = textName.Text.Trim();
                // A blank domain is stored as null, which is the case the uniqueness check treats
                // as domain-less.
                User.Domain = !textDomain.Text.Trim().IsNullOrWhiteSpace() ? textDomain.Text.Trim() : null;
                User.Note = !UserDescription.Text.IsNullOrWhiteSpace() ? UserDescription.Text : null;
                // Existing group links are keyed by group, so ToDictionary requires each group to
                // be linked to the user at most once.
                var dbUserGroupItems = Session.Query<DbUserGroupItem>().Where(it => it.UserId == User).ToDictionary(it => it.UserGroupId);
                // Group links are reconciled. For example, with stored groups {A,B} and selected
                // {B,C}, a link for C is created here, A's link is deleted below, and B's link is
                // kept.
                foreach (var userGroup in userGroups) {
                    if (!dbUserGroupItems.ContainsKey(userGroup)) {
                        var dbUserGroupItem = new DbUserGroupItem(Session);
                        dbUserGroupItem.UserGroupId = userGroup;
                        dbUserGroupItem.UserId = User;
                    }
                }

                dbUserGroupItems.Where(it => !userGroups.Contains(it.Key)).ForEach(it => it.Value.Delete());
                // Moderators get their equipment limits cleared and their equipment selections
                // left unsaved. The same moderator test gates measure schemes and reports below.
                if (!UserRightHelper.IsModerator(GetSelectedUserGroup())) {
                    userPropertiesAccess.LimitEquips = checkLimitEquips.Checked;
                    userPropertiesAccess.IncludeRelatedEquips = checkIncludeRelatedEquips.Checked;
                    // Selections are written only if the control's data was loaded, so links on an
                    // unopened page stay as stored.
                    if (userEquipsControl.IsDataLoaded) {
                        userEquipsControl.SaveData();
                        // Each wrapper loop follows one pattern. A removed wrapper deletes its
                        // object. Any other wrapper reuses its existing object or creates one in
                        // the Session, then points it at this user and at the referenced object
                        // looked up by key.
                        foreach (var wrapUserEquip in userEquips.Values) {
                            if (wrapUserEquip.IsRemoved) {
                                wrapUserEquip.Delete();
                                continue;
                            }

                            var userEquip = (DbUserEquip)wrapUserEquip.Object ?? new DbUserEquip(Session);
                            userEquip.UserId = User;
                            userEquip.EquipId = Session.GetObjectByKey<DbEquip>(wrapUserEquip.EquipId);
                        }

                        foreach (var wrapUserEquipList in userEquipLists.Values) {
                            if (wrapUserEquipList.IsRemoved) {
                                wrapUserEquipList.Delete();
                                continue;
                            }

                            var userEquipList = (DbUserEquipList)wrapUserEquipList.Object ?? new DbUserEquipList(Session);
                            userEquipList.UserId = User;
                            userEquipList.EquipListId = Session.GetObjectByKey<DbEquipList>(wrapUserEquipList.EquipListId);
                        }

                        foreach (var wrapUserSystemNode in userSystemNodes.Values) {
                            if (wrapUserSystemNode.IsRemoved) {
                                wrapUserSystemNode.Delete();
                                continue;
                            }

                            var userSystemNode = (DbUserSystemNode)wrapUserSystemNode.Object ?? new DbUserSystemNode(Session);
                            userSystemNode.UserId = User;
                            userSystemNode.SystemNodeId = Session.GetObjectByKey<DbSystemNode>(wrapUserSystemNode.SystemNodeId);
                        }
                    }
                }
                else {
                    userPropertiesAccess.LimitEquips = false;
                    userPropertiesAccess.IncludeRelatedEquips = false;
                }

                if (!UserRightHelper.IsModerator(GetSelectedUserGroup())) {
                    userPropertiesAccess.LimitMeasureSchemes = checkLimitMeasureSchemes.Checked;
                    userPropertiesAccess.IncludeRelatedMeasureSchemes = checkIncludeRelatedMeasureSchemes.Checked;
                    // SaveMeasureSchemes pushes the control's selection into the six wrapper
                    // dictionaries read by the loops that follow, so it must run first.
                    if (userMeasureSchemesControl.IsDataLoaded) {
                        SaveMeasureSchemes();
                        foreach (var wrapUserMeasureScheme in userMeasureSchemes.Values) {
                            if (wrapUserMeasureScheme.IsRemoved) {
                                wrapUserMeasureScheme.Delete();
                                continue;
                            }

                            var userMeasureScheme = (DbUserMeasureScheme)wrapUserMeasureScheme.Object ?? new DbUserMeasureScheme(Session);
                            userMeasureScheme.UserId = User;
                            userMeasureScheme.MeasureSchemeId = Session.GetObjectByKey<DbMeasureScheme>(wrapUserMeasureScheme.MeasureSchemeId);
                        }

                        foreach (var wrapUserMeasureSchemeGroup in userMeasureSchemeGroups.Values) {
                            if (wrapUserMeasureSchemeGroup.IsRemoved) {
                                wrapUserMeasureSchemeGroup.Delete();
                                continue;
                            }

                            var userMeasureSchemeGroup = (DbUserMeasureSchemeGroup)wrapUserMeasureSchemeGroup.Object ?? new DbUserMeasureSchemeGroup(Session);
                            userMeasureSchemeGroup.UserId = User;
                            userMeasureSchemeGroup.MeasureSchemeGroupId = Session.GetObjectByKey<DbMeasureSchemeGroup>(wrapUserMeasureSchemeGroup.MeasureSchemeGroupId);
                        }

                        foreach (var wrapUserMeasureSchemeList in userMeasureSchemeLists.Values) {
                            if (wrapUserMeasureSchemeList.IsRemoved) {
                                wrapUserMeasureSchemeList.Delete();
                                continue;
                            }

                            var userMeasureSchemeList = (DbUserMeasureSchemeList)wrapUserMeasureSchemeList.Object ?? new DbUserMeasureSchemeList(Session);
                            userMeasureSchemeList.UserId = User;
                            userMeasureSchemeList.MeasureSchemeListId = Session.GetObjectByKey<DbMeasureSchemeList>(wrapUserMeasureSchemeList.MeasureSchemeListId);
                        }

                        foreach (var wrapUserBalanceGroup in userBalanceGroups.Values) {
                            if (wrapUserBalanceGroup.IsRemoved) {
                                wrapUserBalanceGroup.Delete();
                                continue;
                            }

                            var userBalanceGroup = (DbUserBalanceGroup)wrapUserBalanceGroup.Object ?? new DbUserBalanceGroup(Session);
                            userBalanceGroup.UserId = User;
                            userBalanceGroup.BalanceGroupId = Session.GetObjectByKey<DbBalanceGroup>(wrapUserBalanceGroup.BalanceGroupId);
                            // The balance group and node links also store the wrapper's SubGroup,
                            // cast to int.
                            userBalanceGroup.SubGroup = (int)wrapUserBalanceGroup.SubGroup;
                        }

                        foreach (var wrapUserNode in userNodes.Values) {
                            if (wrapUserNode.IsRemoved) {
                                wrapUserNode.Delete();
                                continue;
                            }

                            var userNode = (DbUserNode)wrapUserNode.Object ?? new DbUserNode(Session);
                            userNode.UserId = User;
                            userNode.NodeId = Session.GetObjectByKey<DbNode>(wrapUserNode.NodeId);
                            userNode.SubGroup = (int)wrapUserNode.SubGroup;
                        }

                        foreach (var wrapUserAddress in userAddresses.Values) {
                            if (wrapUserAddress.IsRemoved) {
                                wrapUserAddress.Delete();
                                continue;
                            }

                            var userAddress = (DbUserAddress)wrapUserAddress.Object ?? new DbUserAddress(Session);
                            userAddress.UserId = User;
                            userAddress.AddressId = Session.GetObjectByKey<DbAddress>(wrapUserAddress.AddressId);
                        }
                    }
                }
                else {
                    userPropertiesAccess.LimitMeasureSchemes = false;
                    userPropertiesAccess.IncludeRelatedMeasureSchemes = false;
                }

                if (!UserRightHelper.IsModerator(GetSelectedUserGroup())) {
                    userPropertiesAccess.LimitReports = checkLimitReports.Checked;
                    // Report links save themselves through their wrappers, with the same
                    // loaded-data guard.
                    if (userReportsControl.IsDataLoaded) {
                        foreach (var wrapUserReport in userReports)
                            wrapUserReport.SaveData(Session, false, User);
                    }
                }
                else {
                    userPropertiesAccess.LimitReports = false;
                }

                // The access and rights property objects are saved into the Session here but not
                // committed. State events are logged only after User.Enabled has been set.
                userPropertiesAccess.Save(Session);
                userRightsControl.SaveData();
                userPropertiesRights.Save(Session);
                LogUserStateEvents(snapshot, userAccountEventContext);
            }

            // Only a hash from CryptHelper is stored. A null value keeps the existing hash.
            if (textPassword.EditValue != null)
                User.Password = CryptHelper.GetHashFromString((string)textPassword.EditValue);

            // Blank email and phone are stored as null.
            User.Email = !textEmail.Text.IsNullOrWhiteSpace() ? textEmail.Text : null;
            User.PhoneNumber = !textPhoneNumber.Text.IsNullOrWhiteSpace() ? textPhoneNumber.Text : null;

            // The assignment inside the condition stores the checkbox first. Custom limits are
            // written only when system properties are not used. The size spin is in megabytes, so
            // 5 becomes 5*1024*1024 = 5242880 bytes.
            if (!(userPropertiesMailing.UseSystemProperties = checkEmailReportsUseSystemProperties.Checked)) {
                userPropertiesMailing.ReportEmailMaxFilesCount = (int)spinEmailReportsMaxFilesCount.Value;
                userPropertiesMailing.ReportEmailMaxFilesSize = (int)spinEmailReportsMaxFilesSize.Value * 1024 * 1024;
            }

            userPropertiesMailing.Save(Session);

            // Zero stands for the system default. It is stored when the default checkbox is ticked
            // or when the combo has no DbSystemNode.
            if (checkUserSystemDefaultSystemNode.Checked)
                userPropertiesOther.DefaultSystemNode = 0;
            else
                userPropertiesOther.DefaultSystemNode = (comboDefaultSystemNode.EditValue as DbSystemNode)?.Id ?? 0;

            userPropertiesOther.Save(Session);

            // Уведомления
            if (nodeNotifications.Visible) {
                // Notification settings are written only when their page is shown. Each priority
                // control supplies its own saved value.
                userPropertiesNotifications.AllowSound = checkAllowSound.Checked;
                userPropertiesNotifications.LowestPriority = lowestPriority.SaveData();
                userPropertiesNotifications.NormalPriority = normalPriority.SaveData();
                userPropertiesNotifications.HighestPriority = highestPriority.SaveData();
                userPropertiesNotifications.Save(Session);
                foreach (var wrapUserNotification in userNotifications)
                    wrapUserNotification.SaveData(Session, false, User, null);
            }

            if (nodeGisMap.Visible) {
                // GIS defaults are copied from the map list's properties rather than from controls
                // on this form.
                userPropertiesDefaultGis.MapId = MapList.userProperties.MapId;
                userPropertiesDefaultGis.ConnectionName = MapList.userProperties.ConnectionName;
                userPropertiesDefaultGis.Save(Session);
            }

            if (nodeView.Visible) {
                // The controls' SaveData calls run before their property objects are saved,
                // mirroring the visibility and web-right checks in ValidateData.
                vspViewPollDataInfoSettingsControl.SaveData();
                userViewPollDataInfoProperties.Save(Session);
                if (VspClient.Default.UserRights.Allow(UserRightEnum.RightUserViewWeb)) {
                    vspViewWebSettingsControl.SaveData();
                    userViewWebProperties.Save(Session);
                }
            }

            // Property-level audit events compare the snapshot with the values just assigned.
            UserAccountEventHelper.LogUserPropEvents(Session, User, snapshot, userAccountEventContext);
            // If any DbUserProperty object is pending, User is saved as well, so the user row
            // joins the commit even when only its properties changed.
            foreach (var changedObject in Session.GetObjectsToSave()) {
                if (changedObject is DbUserProperty) {
                    User.Save();
                    break;
                }
            }

            // Every change made above is committed together. An earlier return leaves the Session
            // uncommitted.
            Session.CommitChanges();
            Close();
        }

        /// <summary>
        /// Builds the audit context from the client machine and connection. The user label gains
        /// the Windows account, and the host name is added when no domain is reported. For example,
        /// connection user "op", Windows user "w" and host "H" with no domain give "op (w\H)".
        /// </summary>
        private UserAccountEventContext GetUserAccountEventContext() {
            var hostname = VspUtils.GetMachineName();
            var user = VspClient.Default.ConnectionInfo.User;
            var osUser = VspClient.Default.ConnectionInfo.OsUser;
            if (osUser != null) {
                if (!string.IsNullOrEmpty(osUser.CurrentDomain))
                    user += " (" + osUser.WindowsUserName + ")";
                else
                    user += " (" + osUser.WindowsUserName + @"\" + hostname + ")";
            }

            // ServerHost is written as address:port, and Logger marks these events as client-side.
            return new UserAccountEventContext {
                User = user,
                ClientHost = hostname,
                ServerHost = VspClient.Default.ConnectionInfo.Address + ":" + VspClient.Default.ConnectionInfo.Port,
                Logger = "Client"
            };
        }

        /// <summary>
        /// Reads the selection from the measure scheme control and lets SyncWrapObjects mark added
        /// and removed entries across the six wrapper dictionaries.
        /// </summary>
        private void SaveMeasureSchemes() {
            var selectedData = userMeasureSchemesControl.SaveData();
            userMeasureSchemesControl.SyncWrapObjects(selectedData, userMeasureSchemes,
                userMeasureSchemeGroups, userMeasureSchemeLists,
                userBalanceGroups, userNodes, userAddresses);
        }

        /// <summary>
        /// Orders the navigation tree nodes by Id rather than by caption.
        /// </summary>
        private void navTree_CompareNodeValues(object sender, CompareNodeValuesEventArgs e) {
            e.Result = e.Node1.Id.CompareTo(e.Node2.Id);
        }
    }
}
