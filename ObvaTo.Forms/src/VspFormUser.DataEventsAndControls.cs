/*
 * Keeps the user-editing form in step with data-change notifications and reacts to its own
 * controls. DataEventToObject runs on the UI thread and closes the form when the edited user is
 * deleted or its row version changes. It also drops wrappers of deleted related objects from the
 * form's lists. UpdateEnables is the one place that recomputes which rights nodes, editors and
 * test buttons are shown or enabled, and most checkbox and edit handlers call it. The navigation
 * tree's popup and Delete key add and remove notification subscriptions through
 * userNotificationControl and pageNotification. The email and SMS test buttons check system
 * settings read from Session before opening a test dialog.
 */
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraTab;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.External;
using ObvaTo.Forms.Forms.User.Report;
using ObvaTo.Services;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms
{
    public partial class VspFormUser : VspForm, ISubscriberToObject
    {
        #region ISubscriberToObject

        /// <summary>
        /// Receives change notifications, which can arrive on a thread other than the one that owns
        /// the form's controls.
        /// </summary>
        public void DataEventToObject(object sender, DataEventToObjectEventArgs args)
        {
            if (InvokeRequired)
            {
                // BeginInvoke queues the same call on the UI thread without waiting, and the
                // return keeps the rest of the method from touching controls on the calling
                // thread. The RemoveAll filters below skip wrappers whose Object is null, so
                // entries not yet saved are never pruned by an Id match.
                BeginInvoke(new DataEventToObjectEventHandler(DataEventToObject), sender, args);
                return;
            }

            // ---------------- DbUser ----------------
            if (User.ClassInfo == args.ClassInfo && User.Id == args.Id)
            {
                if (args.EventType == DataEventTypeEnum.Deleted)
                {
                    Close();
                }
                else
                {
                    // The row version is read before the user is re-fetched, so any save made
                    // elsewhere shows up as a difference. For example, holding version 5 and
                    // reading 6 after the fetch closes the form.
                    var rowVersion = VspDataHelper.GetRowVersion(User);
                    User = Session.GetObjectByKey<ObvaTo.Data.SpDef.DbUser>(args.Id, true);
                    if (VspDataHelper.GetRowVersion(User) != rowVersion)
                        Close();
                }
            }

            // ------------- userEquips -------------
            if (args.ClassInfo == VspDataHelper.XpoClasses.DbUserEquip && args.EventType == DataEventTypeEnum.Deleted)
                userEquips.RemoveAll(c => c.Value.Object != null && c.Value.Object.Id == args.Id);

            // --------- userEquipLists -------------
            if (args.ClassInfo == VspDataHelper.XpoClasses.DbUserEquipList && args.EventType == DataEventTypeEnum.Deleted)
                userEquipLists.RemoveAll(c => c.Value.Object != null && c.Value.Object.Id == args.Id);

            // --------- userMeasureSchemes ---------
            if (args.ClassInfo == VspDataHelper.XpoClasses.DbUserMeasureScheme && args.EventType == DataEventTypeEnum.Deleted)
                userMeasureSchemes.RemoveAll(c => c.Value.Object != null && c.Value.Object.Id == args.Id);

            // -------- userMeasureSchemeGroups -----
            if (args.ClassInfo == VspDataHelper.XpoClasses.DbUserMeasureSchemeGroup && args.EventType == DataEventTypeEnum.Deleted)
                userMeasureSchemeGroups.RemoveAll(c => c.Value.Object != null && c.Value.Object.Id == args.Id);

            // -------- userMeasureSchemeLists ------
            if (args.ClassInfo == VspDataHelper.XpoClasses.DbUserMeasureSchemeList && args.EventType == DataEventTypeEnum.Deleted)
                userMeasureSchemeLists.RemoveAll(c => c.Value.Object != null && c.Value.Object.Id == args.Id);

            // ---------- userBalanceGroups ---------
            if (args.ClassInfo == VspDataHelper.XpoClasses.DbUserBalanceGroup && args.EventType == DataEventTypeEnum.Deleted)
                userBalanceGroups.RemoveAll(c => c.Value.Object != null && c.Value.Object.Id == args.Id);

            // ---------------- userNodes -------------
            if (args.ClassInfo == VspDataHelper.XpoClasses.DbUserNode && args.EventType == DataEventTypeEnum.Deleted)
                userNodes.RemoveAll(c => c.Value.Object != null && c.Value.Object.Id == args.Id);

            // ------------- userReports ----------------
            WrapUserReport reportUser = null;
            // A report link leaves the list in two cases: its own record was deleted (matched by
            // Object Id, with ?. for unsaved links), or the underlying report was deleted (matched
            // by ReportId). In each case only the first match is taken.
            if (args.ClassInfo == VspDataHelper.XpoClasses.DbUserReport && args.EventType == DataEventTypeEnum.Deleted)
                reportUser = userReports.FirstOrDefault(c => c.Object?.Id == args.Id);
            if (args.ClassInfo == VspDataHelper.XpoClasses.DbReport && args.EventType == DataEventTypeEnum.Deleted)
                reportUser = userReports.FirstOrDefault(c => c.ReportId == args.Id);
            if (reportUser != null)
            {
                // Removing it from both the backing list and the control keeps the two consistent.
                userReports.Remove(reportUser);
                userReportsControl.RemoveObject(reportUser);
            }
        }

        #endregion

        #region Конструкторы и прочее

        private void textEditPassword_ButtonClick(object sender, ButtonPressedEventArgs e)
        {
            // The editor's clear button empties the password field.
            textPassword.EditValue = String.Empty;
        }

        private void checkLimitEquips_CheckedChanged(object sender, EventArgs e)
        {
            UpdateEnables();
        }

        private void checkLimitMeasureSchemes_CheckedChanged(object sender, EventArgs e)
        {
            UpdateEnables();
        }

        private void checkLimitReports_CheckedChanged(object sender, EventArgs e)
        {
            UpdateEnables();
        }

        /// <summary>
        /// Rights-related nodes are shown only when the current client has UsersManagement rights
        /// and the selected group is not a moderator group. In the other branch the nodes are only
        /// hidden, and the enabled state of their editors is left as it was.
        /// </summary>
        private void UpdateEnables()
        {
            if (VspClient.Default.UserRights.Allow(UserRightEnum.UsersManagement) && !UserRightHelper.IsModerator(GetSelectedUserGroup()))
            {
                nodeRights.Visible = true;
                nodeEquips.Visible = true;
                nodeMeasureSchemes.Visible = true;
                nodeReports.Visible = true;

                // Each chained assignment enables an editor and its include-related checkbox
                // together, and only while the matching limit checkbox is checked.
                userEquipsControl.Enabled = checkIncludeRelatedEquips.Enabled = checkLimitEquips.Checked;
                userMeasureSchemesControl.Enabled = checkIncludeRelatedMeasureSchemes.Enabled = checkLimitMeasureSchemes.Checked;
                userReportsControl.Enabled = checkLimitReports.Checked;
            }
            else
            {
                nodeRights.Visible = false;
                nodeEquips.Visible = false;
                nodeMeasureSchemes.Visible = false;
                nodeReports.Visible = false;
            }
            
            vspViewWebSettingsControl.Visible = VspClient.Default.UserRights.Allow(UserRightEnum.ViewSettingsManagement);

            // The password can be edited only while the domain is blank after trimming. A domain
            // of spaces alone still leaves it enabled.
            textPassword.Enabled = textDomain.Text.Trim().IsNullOrWhiteSpace();
            
            // Each test button needs a non-blank address or phone number to act on.
            butEmailTest.Enabled = !textEmail.Text.IsNullOrWhiteSpace();
            butSmsTest.Enabled = !textPhoneNumber.Text.IsNullOrWhiteSpace();
        }

        private void VspFormUser_Shown(object sender, EventArgs e)
        {
            // The name field gets focus with the caret after its last character when it is
            // editable; otherwise focus goes to the password.
            if (textName.Enabled)
            {
                textName.Focus();
                textName.Select(textName.Text.Length, 0);
            }
            else textPassword.Focus();
        }

        #endregion

        #region Функции

        /// <summary>
        /// Loads the wrapper's data lazily, at most once and only for a wrapper that has a
        /// persisted Object, showing a wait cursor meanwhile. It then hands the wrapper to the
        /// editor and returns true. Any exception is swallowed and gives false; both paths restore
        /// the cursor.
        /// </summary>
        private bool ShowEditor(IFormEquipEditor editor, WrapObject wrapObject)
        {
            try
            {
                if (wrapObject.Object != null && !wrapObject.IsDataLoaded)
                {
                    VspFormManager.MainForm.Cursor = Cursors.WaitCursor;
                    wrapObject.LoadData(Session);
                }

                editor.Value = wrapObject;
                editor.LoadData();

                // A wrapper not yet in the editor's collection makes the editor raise its change
                // signal.
                if (!editor.Collection.Contains(wrapObject))
                    editor.RaiseChanged();

                // The notification editor lives on its own tab page, so that page is brought
                // forward.
                if (editor == userNotificationControl)
                    SelectPage(pageNotification);

                VspFormManager.MainForm.Cursor = Cursors.Default;
                return true;
            }
            catch
            {
                VspFormManager.MainForm.Cursor = Cursors.Default;
                return false;
            }
        }

        private void navTree_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                // A right click first moves focus to the node under the pointer.
                var hitInfo = navTree.CalcHitInfo(e.Location);
                if (hitInfo.Node != null)
                {
                    navTree.FocusedNode = hitInfo.Node;
                    // The popup opens only if the tree accepted the focus change, so the menu
                    // always refers to the focused node.
                    if (navTree.FocusedNode == hitInfo.Node)
                        navTreePopup.ShowPopup(navTree.PointToScreen(e.Location));
                }
            }
        }
        
        private void navTree_KeyDown(object sender, KeyEventArgs e)
        {
            // Delete on a wrapped object reuses the menu's remove path. Marking the key handled
            // stops the tree from processing it further.
            if (e.KeyCode == Keys.Delete && navTree.GetFocusedObject() is ObvaTo.Data.WrapObject)
            {
                OnMenuNotificationRemove();
                e.Handled = true;
            }
        }

        private void OnMenuNotificationRemove()
        {
            var wrapObject = navTree.GetFocusedObject() as WrapObjectEx;
            if (wrapObject == null) return;

            IFormEquipEditor editor = null;
            XtraTabPage page = null;
            TreeListNode node = null;

            String lockMessage = null;
            String deleteMessage = null;

            // Only notification subscriptions can be removed here; any other wrapper type returns
            // without doing anything.
            if (wrapObject is WrapUserNotification)
            {
                editor = userNotificationControl; page = pageNotification; node = nodeNotifications;
                lockMessage = "Сначала необходимо закрыть редактируемую подписку на уведомления.";
                deleteMessage = "Вы действительно хотите удалить выбранную подписку на уведомления?";
            }
            else return;


            // While the notification page shows a different subscription with unsaved changes,
            // removal is refused so those edits are not lost.
            if (pages.SelectedTabPage == page && editor.Value != wrapObject && editor.IsChanged)
            {
                XtraMessageBox.Show(this, lockMessage, VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            if (XtraMessageBox.Show(this, deleteMessage, VspFormManager.AppCaptionName, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
            {
                // The editor is cancelled before the wrapper is flagged as removed. The wrapper
                // stays in userNotifications, and the naming loop in menuAdd_ItemClick ignores
                // removed entries.
                editor.Cancel();
                wrapObject.IsRemoved = true;

                // When the editor page is open, focus moves to the notifications group node before
                // the object node is taken out of the tree.
                if (pages.SelectedTabPage == page)
                    navTree.FocusedNode = node;
                
                navTree.ObjectNodes.Remove(wrapObject);
            }
        }
            

        #endregion
        
        #region Обработка событий - меню навигатор дерева

        private void menuAdd_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (pages.SelectedTabPage == pageNotification) return; /* редактор еще не закрыт, так что может быть потерян объект доступа */

            TreeListNode node = null;

            // ------------ notifications ------------
            if (navTree.FocusedNode == nodeNotifications)
            {
                var wrapObject = new WrapUserNotification(null);

                // Picks the first free name among non-removed subscriptions. If the base name and
                // the base name with 1 both exist, it tries the base name, then 1, then 2, and
                // settles on the base name with 2.
                String baseName = "Новая подписка"; int baseIndex = 0;
                while (userNotifications.Any(it => !it.IsRemoved && it.Name == baseName))
                    baseName = String.Format("Новая подписка {0}", ++baseIndex);
                wrapObject.Name = baseName;

                // The new subscription exists only as a tree node and wrapper here, and the node
                // is focused at the end.
                node = navTree.ObjectNodes.Add(wrapObject, nodeNotifications, 6, baseName);
            }

            // --------------- final ----------------
            if (node != null)
                navTree.FocusedNode = node;
        }

        private void menuRemove_ItemClick(object sender, ItemClickEventArgs e)
        {
            OnMenuNotificationRemove();
        }

        private void navTreePopup_BeforePopup(object sender, CancelEventArgs e)
        {
            // Adding is offered only on the notifications group node and only while the
            // notification page is not selected, matching the guard in menuAdd_ItemClick.
            if (navTree.FocusedNode == nodeNotifications && pages.SelectedTabPage != pageNotification)
                menuAdd.Visibility = BarItemVisibility.Always;
            else menuAdd.Visibility = BarItemVisibility.Never;

            if (navTree.FocusedNode?.Tag is WrapUserNotification)
                menuRemove.Visibility = BarItemVisibility.Always;
            else menuRemove.Visibility = BarItemVisibility.Never;

            // The popup is cancelled when both items are hidden, so an empty menu is never shown.
            e.Cancel = menuAdd.Visibility == BarItemVisibility.Never && menuRemove.Visibility == BarItemVisibility.Never;
        }

        #endregion

        private void checkRightsPollData_CheckedChanged(object sender, EventArgs e)
        {
            UpdateEnables();
        }

        private void textName_EditValueChanged(object sender, EventArgs e)
        {
            // The IsDataLoaded guard keeps the form title and enables from being recomputed while
            // the form is still being filled.
            if (IsDataLoaded)
            {
                UpdateFormText();
                UpdateEnables();
            }
        }

        private void butEmailTest_Click(object sender, EventArgs e)
        {
            if (textEmail.Text.IsNullOrWhiteSpace()) return;

            var commonProps = CommonProperties.FromDb(Session);
            // A CommonTasksSystemNode of 0 is treated as unset, and the user is told to choose the
            // server instance for common tasks.
            if (commonProps.CommonTasksSystemNode == 0)
            {
                XtraMessageBox.Show(this, "В системных параметрах необходимо задать экземпляр сервера для общих задач.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            var properties = SystemPropertiesMailing.FromDb(Session);
            // Sending needs valid email settings and at least one of notification or report
            // emailing enabled.
            if (!properties.Email.IsGood() || (!properties.NotificationEmailEnable && !properties.ReportEmailEnable))
            {
                XtraMessageBox.Show(this, "В системных параметрах необходимо задать настройки отправки по Email и разрешить рассылку.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // The test dialog receives the email settings, the common-tasks node and the address
            // typed in the form.
            VspFormManager.OpenForm<VspFormEmailTest>(this, VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.Default, properties.Email, commonProps.CommonTasksSystemNode, textEmail.Text);
        }

        private void textEmail_EditValueChanged(object sender, EventArgs e)
        {
            if (IsDataLoaded) UpdateEnables();
        }

        private void checkEmailReportsUseSystemProperties_CheckedChanged(object sender, EventArgs e)
        {
            // Using the system properties disables the per-user file count and size limits
            // together with their labels.
            spinEmailReportsMaxFilesCount.Enabled =
            labelControl13.Enabled = labelControl11.Enabled = !checkEmailReportsUseSystemProperties.Checked;

            spinEmailReportsMaxFilesSize .Enabled =
            labelControl14.Enabled = labelControl12.Enabled = !checkEmailReportsUseSystemProperties.Checked;
        }

        private void butSmsTest_Click(object sender, EventArgs e)
        {
            if (textPhoneNumber.Text.IsNullOrWhiteSpace()) return;

            var commonProps = CommonProperties.FromDb(Session);
            if (commonProps.CommonTasksSystemNode == 0)
            {
                XtraMessageBox.Show(this, "В системных параметрах необходимо задать экземпляр сервера для общих задач.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            var properties = SystemPropertiesSmsSending.FromDb(Session);
            // Unlike the email check, only the notification SMS switch is tested here, not the SMS
            // settings themselves.
            if (!properties.NotificationSmsEnable)
            {
                XtraMessageBox.Show(this, "В системных параметрах необходимо задать настройки отправки SMS и разрешить отправку уведомлений.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // The SMS test dialog receives the SMS settings, the common-tasks node and the phone
            // number typed in the form.
            VspFormManager.OpenForm<VspFormSMSTest>(this, VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.Default, properties.Sms, commonProps.CommonTasksSystemNode, textPhoneNumber.Text);
        }

        private void textPhoneNumber_EditValueChanged(object sender, EventArgs e)
        {
            if (IsDataLoaded) UpdateEnables();
        }

        private void userGroupsEdit_EditValueChanged(object sender, EventArgs e)
        {
            // A change of group can change whether the rights nodes are visible, because moderator
            // groups hide them.
            UpdateEnables();
        }

        private void checkUserSystemDefaultSystemNode_CheckedChanged(object sender, EventArgs e)
        {
            // A specific default server instance can be chosen only when the system default is not
            // used.
            labelDefaultSystemNode.Enabled = comboDefaultSystemNode.Enabled = !checkUserSystemDefaultSystemNode.Checked;
        }

        protected override void Dispose(bool disposing)
        {
            // The designer's components container is disposed only on explicit disposal, before
            // the base form cleans up.
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }
    }
}
