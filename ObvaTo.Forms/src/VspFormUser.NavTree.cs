/*
 * Shows the page or editor that belongs to the focused node of the user form's navigation tree,
 * and guards every move away from the current page. Focusing a node fills its control from the
 * form's current state: the rights page gets merged group rights and limit-driven restrictions,
 * and notification nodes get object IDs built from the limit checkboxes and selected objects.
 * Before focus moves, or before a collapse hides the focused node, the visible page is saved or
 * the user is asked about unsaved subscription changes. Pages are shown one at a time through the
 * node-to-page map.
 */
#nullable enable

using DevExpress.XtraEditors;
using DevExpress.XtraTab;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ObvaTo;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Forms.Forms.User.Report;
using ObvaTo.Services;

namespace ObvaTo.Forms {
    public partial class VspFormUser : VspForm, ISubscriberToObject {
        #region Event handlers

        /// <summary>
        /// Every handled branch ends with return, so each focus change runs exactly one branch.
        /// Notification nodes are matched by their Tag type rather than by identity, so any number
        /// of subscription nodes share that branch.
        /// </summary>
        private void navTree_AfterFocusNode(object sender, DevExpress.XtraTreeList.NodeEventArgs e) {
            if (e.Node == nodeRights) {
                // The parent rights are the combination of the rights of every selected group,
                // gathered into one dictionary through UserRightHelper.AddRights.
                userRightsControl.UserGroup = GetSelectedUserGroup();
                Dictionary<UserRightEnum, bool> parentRights = new Dictionary<UserRightEnum, bool>();
                GetSelectedUserGroups().ForEach(userGroup => {
                    UserRightHelper.AddRights(parentRights, UserRightHelper.GetRights(userGroup));
                });
                userRightsControl.ParentRights = parentRights;
                // A limit counts only when its checkbox is both enabled and checked, so a checked
                // but disabled box adds nothing. Every added entry is false, meaning the right is
                // switched off.
                var limits = new Dictionary<UserRightEnum, bool>();
                // The rights the limits switch off, as UserRightsInfo.GetUserRightsInfo switches them
                // off: DataImportDefines by both the equipment limit and the measure scheme limit.
                // Clearing only one of the two limits leaves it off.
                if (checkLimitEquips.Enabled && checkLimitEquips.Checked) {
                    UserRightHelper.AddRight(limits, UserRightEnum.EquipEditFull, false);
                    UserRightHelper.AddRight(limits, UserRightEnum.DataImportDefines, false);
                }
                if (checkLimitMeasureSchemes.Enabled && checkLimitMeasureSchemes.Checked) {
                    UserRightHelper.AddRight(limits, UserRightEnum.MeasureSchemeEditFull, false);
                    UserRightHelper.AddRight(limits, UserRightEnum.DataImportDefines, false);
                }
                if (checkLimitReports.Enabled && checkLimitReports.Checked) {
                    UserRightHelper.AddRight(limits, UserRightEnum.ReportEdit, false);
                }
                // All three inputs are assigned before LoadData, so the control loads with the
                // group, parent rights and limits all set.
                userRightsControl.ObjectRights = limits;
                userRightsControl.LoadData();
                SelectNodePage(e.Node);
                return;
            }
            // This branch shows the subscription through ShowEditor instead of SelectNodePage.
            if (e.Node?.Tag is WrapUserNotification userNotification) {
                var accessObjectsSettings = new AccessObjectsSettings();
                if (checkLimitEquips.Enabled && checkLimitEquips.Checked) {
                    accessObjectsSettings.UseLimitEquips = true;
                    accessObjectsSettings.IncludeRelatedEquips = checkIncludeRelatedEquips.Checked;
                    // Only entries whose IsRemoved flag is false are passed on. Their dictionary
                    // keys are used as IDs for loading the objects from Session; for example, keys
                    // 5 and 9, with 9 removed, load only object 5.
                    accessObjectsSettings.Equips =
                        Session.GetObjectsByKeys<DbEquip>(userEquips.Where(it => !it.Value.IsRemoved)
                            .Select(it => it.Key).ToArray()).ToArray();
                    accessObjectsSettings.EquipLists =
                        Session.GetObjectsByKeys<DbEquipList>(userEquipLists.Where(it => !it.Value.IsRemoved)
                            .Select(it => it.Key).ToArray()).ToArray();
                    accessObjectsSettings.SystemNodes = Session.GetObjectsByKeys<DbSystemNode>(
                        userSystemNodes.Where(it => !it.Value.IsRemoved).Select(it => it.Key).ToArray()).ToArray();
                }
                if (checkLimitMeasureSchemes.Enabled && checkLimitMeasureSchemes.Checked) {
                    accessObjectsSettings.UseLimitMeasureSchemes = true;
                    accessObjectsSettings.IncludeRelatedMeasureSchemes = checkIncludeRelatedMeasureSchemes.Checked;
                    accessObjectsSettings.MeasureSchemes =
                        Session.GetObjectsByKeys<DbMeasureScheme>(userMeasureSchemes.Where(it => !it.Value.IsRemoved)
                            .Select(it => it.Key).ToArray()).ToArray();
                    accessObjectsSettings.MeasureSchemeGroups =
                        Session.GetObjectsByKeys<DbMeasureSchemeGroup>(userMeasureSchemeGroups
                            .Where(it => !it.Value.IsRemoved).Select(it => it.Key).ToArray()).ToArray();
                    accessObjectsSettings.MeasureSchemeLists =
                        Session.GetObjectsByKeys<DbMeasureSchemeList>(userMeasureSchemeLists
                            .Where(it => !it.Value.IsRemoved).Select(it => it.Key).ToArray()).ToArray();
                    // Each loaded group is paired with the SubGroup stored under its Id in
                    // userBalanceGroups. This lookup depends on every returned Id being one of the
                    // keys that were requested.
                    accessObjectsSettings.BalanceGroups = Session
                        .GetObjectsByKeys<DbBalanceGroup>(
                            userBalanceGroups.Where(it => !it.Value.IsRemoved).Select(it => it.Key).ToArray())
                        .Select(it => new Tuple<DbBalanceGroup,BalanceSubGroupEnum>(it, userBalanceGroups[it.Id].SubGroup)).ToArray();
                    accessObjectsSettings.Nodes =
                        Session.GetObjectsByKeys<DbNode>(
                            userNodes.Where(it => !it.Value.IsRemoved).Select(it => it.Key).ToArray()).ToArray();
                    accessObjectsSettings.Addresses =
                        Session.GetObjectsByKeys<DbAddress>(
                            userAddresses.Where(it => !it.Value.IsRemoved).Select(it => it.Key).ToArray()).ToArray();
                }

                // The objects are loaded from the database for these settings, then combined with
                // the settings to produce the ID sets the notification control uses.
                AccessObjectsData accessObjectsData = AccessObjectsData.FromDb(Session, accessObjectsSettings);
                AccessObjects accessObjects = new AccessObjects(accessObjectsSettings, accessObjectsData);

                userNotificationControl.EquipIds = accessObjects.EquipIds;
                userNotificationControl.EquipListIds = accessObjects.EquipListIds;
                userNotificationControl.SystemNodeIds = accessObjects.SystemNodeIds;
                // If any of these four ID sets is null, FilterData is cleared rather than built
                // from a partial set.
                if (accessObjects.MeasureSchemeIds == null || accessObjects.MeasureSchemeGroupIds == null || accessObjects.MeasureSchemeListIds == null || accessObjects.BalanceGroupIds == null) {
                    userNotificationControl.FilterData = null; 
                }
                else {
                    // Cast<object> lets objects of different types join one sequence for
                    // VspSelectedData.
                    userNotificationControl.FilterData = new VspSelectedData(
                        Session.GetObjectsByKeys<DbMeasureScheme>(
                            accessObjects.MeasureSchemeIds.ToArray()).Cast<object>()
                            .Concat(Session.GetObjectsByKeys<DbMeasureSchemeGroup>(
                                accessObjects.MeasureSchemeGroupIds.ToArray()))
                            .Concat(Session.GetObjectsByKeys<DbMeasureSchemeList>(
                                accessObjects.MeasureSchemeListIds.ToArray()))
                            .Concat(Session.GetObjectsByKeys<DbBalanceGroup>(
                                accessObjects.BalanceGroupIds.ToArray()))
                            .Concat(Session.GetObjectsByKeys<DbAddress>(
                                accessObjects.AddressIds.ToArray()))
                    );
                }
                ShowEditor(userNotificationControl, userNotification);
                return;
            }

            if (e.Node == nodeEquips) {
                userEquipsControl.LoadData();
                SelectNodePage(e.Node);
                return;
            }
            if (e.Node == nodeMeasureSchemes) {
                // Unlike the notification branch, this passes the dictionaries' own values, not
                // objects loaded from Session. Entries marked removed are left out.
                userMeasureSchemesControl.SelectedData = new VspSelectedData(
                    userMeasureSchemes.Values
                        .Where(c => !c.IsRemoved).Cast<object>()
                        .Concat(userMeasureSchemeGroups.Values
                            .Where(c => !c.IsRemoved))
                        .Concat(userMeasureSchemeLists.Values
                            .Where(c => !c.IsRemoved))
                        .Concat(userBalanceGroups.Values
                            .Where(c => !c.IsRemoved))
                        .Concat(userNodes.Values
                            .Where(c => !c.IsRemoved))
                        .Concat(userAddresses.Values
                            .Where(c => !c.IsRemoved))
                );
                userMeasureSchemesControl.LoadData();
                SelectNodePage(e.Node);
                return;
            }
            if (e.Node == nodeReports) {
                userReportsControl.LoadData();
                // UpdateEnables runs after LoadData so that enable states reflect the freshly
                // loaded reports.
                UpdateEnables();
                SelectNodePage(e.Node);
                return;
            }
            if (e.Node == nodeView) {
                SelectNodePage(e.Node);
                return;
            }
            // Any other node, nodeView included, shows its linked page, or no page at all if it
            // has none.
            SelectNodePage(e.Node);
        }

        private void navTree_BeforeFocusNode(object sender, DevExpress.XtraTreeList.BeforeFocusNodeEventArgs e) {
            // The result depends only on the page being left. A false result keeps focus on the
            // old node.
            e.CanFocus = AllowNodeTransfer(e.OldNode);
        }

        private void navTree_BeforeCollapse(object sender, DevExpress.XtraTreeList.BeforeCollapseEventArgs e) {
            // Only a collapse that would hide the focused node, because it lies under e.Node,
            // needs the same check as a focus move.
            if (navTree.FocusedNode.HasAsParent(e.Node)) {
                e.CanCollapse = AllowNodeTransfer(e.Node);
            }
        }
        private bool AllowNodeTransfer(DevExpress.XtraTreeList.Nodes.TreeListNode? node) {
            var allow = true;
            IFormEquipEditor? editor = null;
            string message = "";
            // The equipment and measure scheme pages save without asking, and only once their data
            // has been loaded. Only the notification page prompts the user.
            if (pages.SelectedTabPage == pageEquips) {
                if (userEquipsControl.IsDataLoaded) {
                    userEquipsControl.SaveData();
                }
            }
            else if (pages.SelectedTabPage == pageMeasureSchemes) {
                if (userMeasureSchemesControl.IsDataLoaded) {
                    SaveMeasureSchemes();
                }
            }
            else if (pages.SelectedTabPage == pageNotification) {
                if (userNotificationControl.IsChanged) {
                    editor = userNotificationControl;
                    message = "Подписка на уведомления была изменена. Сохранить изменения?";
                }
            }
            if (editor != null) {
                // Yes saves, and a failed validation keeps the user on the current node. No
                // discards the changes. Cancel, or any other result, blocks the move.
                switch (XtraMessageBox.Show(this, message, VspFormManager.AppCaptionName, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question)) {
                    case DialogResult.Yes:
                        allow = AcceptEditor(editor);
                        break;
                    case DialogResult.No:
                        editor.Cancel();
                        // A value missing from the collection is a new subscription that was never
                        // added, so its tree node is removed after discarding.
                        if (editor.Collection.Contains(editor.Value) == false) {
                            navTree.ObjectNodes.Remove(editor.Value);
                        }
                        break;
                    case DialogResult.Cancel:
                    default:
                        allow = false;
                        break;
                }
            }
            return allow;
        }
        /// <summary>
        /// Returns false without saving when validation fails. A new value is added to the
        /// collection once, after a successful Save.
        /// </summary>
        private bool AcceptEditor(IFormEquipEditor editor) {
            if (editor.ValidateData() == false) {
                return false;
            }
            editor.Save();
            if (editor.Collection.Contains(editor.Value) == false) {
                editor.Collection.Add(editor.Value);
            }
            // Refreshes the node's caption from the saved value's ToString. This depends on
            // ObjectNodes holding a node for editor.Value.
            navTree.ObjectNodes[editor.Value].SetValue(navTree.ColumnName, editor.Value.ToString());
            return true;
        }

        #endregion // Event handlers

        #region Pages

        /// <summary>
        /// navTreeLinks maps tree nodes to their tab pages. A null node or a node with no link
        /// hides the current page.
        /// </summary>
        private void SelectNodePage(DevExpress.XtraTreeList.Nodes.TreeListNode? node) {
            if (node != null && navTreeLinks.TryGetValue(node, out XtraTabPage? page)) {
                SelectPage(page);
            }
            else {
                SelectPage(null);
            }
        }
        /// <summary>
        /// Nothing changes when the requested page is already selected. Otherwise the previous page
        /// is hidden and deselected before the new page is made visible and selected, so at most
        /// one page shows at a time.
        /// </summary>
        private void SelectPage(XtraTabPage? page) {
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

        #endregion
    }
}
