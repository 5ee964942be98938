/*
 * Holds the equipment list's update bracketing, a per-device cache of custom properties, the
 * toolbar command handlers, dragging of selected rows and the tsHelper progress handlers. Most
 * commands read the grid selection through GetSelectedEquips, check the user's rights first where
 * required, and open another form through VspFormManager. Commands that change data use the form's
 * Session or a short-lived session bag. BeginUpdate and EndUpdate must be called in pairs and may
 * nest. The tsHelper handlers move themselves onto the UI thread before touching the form.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms
{
    // Update lock, custom property cache, bar commands, drag and drop and the SMS command handlers
    // of the equipment list; the commands work as those of VspFormMeasureSchemeList and of the
    // equipment tree (VspTreeListControlEquips) do.
    public partial class VspFormEquipList
    {
        #region Update lock

        private void BeginUpdate()
        {
            // Only the outermost call captures the editor state and suspends grid and table.
            if (lockUpdate++ == 0)
            {
                if (gridView.ActiveEditor is TextEdit activeEditor)
                {
                    editorSelectionStart = activeEditor.SelectionStart;
                    editorSelectionLength = activeEditor.SelectionLength;
                }
                else
                {
                    editorSelectionStart = 0;
                    editorSelectionLength = 0;
                }
                // Whether an editor was open is recorded so that EndUpdate can reopen it.
                needShowEditor = gridView.ActiveEditor != null;
                gridView.BeginDataUpdate();
                table.BeginLoadData();
            }
        }

        private void EndUpdate()
        {
            // An unmatched EndUpdate with the counter at zero does nothing instead of driving the
            // counter negative.
            if (lockUpdate != 0 && --lockUpdate == 0)
            {
                // Rows changed during the update are marked unchanged before loading ends, so the
                // table keeps no pending changes from the refresh.
                table.AcceptChanges();
                table.EndLoadData();
                gridView.EndDataUpdate();
                RaiseSelectionChanged();
                if (needShowEditor)
                {
                    gridView.ShowEditor();
                    // The selection is restored only if it still fits the reopened editor's text.
                    // Start 3 with length 2 needs at least 5 characters; otherwise the editor
                    // keeps its own selection.
                    if (gridView.ActiveEditor is TextEdit activeEditor && activeEditor.Text != null
                        && editorSelectionStart + editorSelectionLength <= activeEditor.Text.Length)
                    {
                        activeEditor.SelectionLength = editorSelectionLength;
                        activeEditor.SelectionStart = editorSelectionStart;
                    }
                }
            }
        }

        #endregion

        protected void RegBarGroupItemLink(BarItemLink groupHeader, BarItemLink item)
        {
            // Each group header link collects the links registered under it; its list is created
            // on the first registration.
            if (!BarItemLinkGroups.TryGetValue(groupHeader, out var list))
                BarItemLinkGroups.Add(groupHeader, list = new List<BarItemLink>());
            list.Add(item);
        }

        #region Custom properties cache

        private DbEquipCustomProperty GetEquipCustomProperty(int equipId, int customPropertyId)
        {
            // A missing device or a missing property id both give null, and no entry is created.
            return EquipCustomPropertiesData.TryGetValue(equipId, out var properties) && properties.TryGetValue(customPropertyId, out var result) ? result : null;
        }

        private void SetEquipCustomProperty(DbEquipCustomProperty equipCustomProperty)
        {
            // Cached by device id and then by custom property id. Storing another property for the
            // same pair replaces the earlier one.
            if (!EquipCustomPropertiesData.TryGetValue(equipCustomProperty.EquipId.Id, out var properties))
                EquipCustomPropertiesData.Add(equipCustomProperty.EquipId.Id, properties = new Dictionary<int, DbEquipCustomProperty>());
            properties[equipCustomProperty.CustomPropertyId.Id] = equipCustomProperty;
        }

        #endregion

        #region Commands

        private DbEquip GetSingleSelectedEquip()
        {
            var equips = GetSelectedEquips();
            // Returns null when no device or several devices are selected, so the single-device
            // commands then do nothing.
            return equips.Count == 1 ? equips.First() : null;
        }

        private void barFilter_ItemClick(object sender, ItemClickEventArgs e)
        {
            // A toggle: an active filter or a visible filter row is cleared, otherwise the filter
            // row is shown and focused.
            if (!gridView.ActiveFilterString.IsNullOrWhiteSpace() || gridView.OptionsView.ShowAutoFilterRow)
            {
                gridView.ClearColumnsFilter();
                gridView.OptionsView.ShowAutoFilterRow = false;
            }
            else
            {
                gridView.OptionsView.ShowAutoFilterRow = true;
                gridView.FocusedRowHandle = GridControl.AutoFilterRowHandle;
            }
        }

        private void barNewEquipList_ItemClick(object sender, ItemClickEventArgs e)
        {
            var equips = GetSelectedEquips();
            if (equips.Count > 0)
                VspFormManager.OpenForm<VspFormEquipList>(Params.PreviousForm, VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.New, Session, new VspSelectedData(equips));
        }

        private void barNewSetGroup_ItemClick(object sender, ItemClickEventArgs e)
        {
            var equips = GetSelectedEquips();
            if (equips.Count > 0)
                VspFormManager.OpenForm<VspFormSet>(ParentForm, VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.New, new VspSelectedData(equips), SetTypeEnum.EquipGroup);
        }

        private void barOpenEquip_ItemClick(object sender, ItemClickEventArgs e)
        {
            // The rights check throws before anything opens if the user lacks the right. The other
            // guarded commands work the same way.
            VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.Equip);
            var equip = GetSingleSelectedEquip();
            if (equip != null)
                VspFormManager.OpenForm<VspFormEquip>(ParentForm, VspFormShowTypeEnum.Alone, VspFormReasonTypeEnum.Modify, equip);
        }

        private void barReadArchive_ItemClick(object sender, ItemClickEventArgs e)
        {
            var equip = GetSingleSelectedEquip();
            if (equip != null)
                VspFormManager.OpenForm<VspFormSetArchive>(ParentForm, VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.Default, equip);
        }

        private void barReportFiles_ItemClick(object sender, ItemClickEventArgs e)
        {
            var equips = GetSelectedEquips();
            if (equips.Count > 0)
                VspFormCommonHelper.ShowReportFiles(new VspSelectedData(equips));
        }

        private void barServiceChangeAssvSettings_ItemClick(object sender, ItemClickEventArgs e)
        {
            VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.AssvControl);
            // Without a single selection, or for a device with no group connection, the command
            // ends here.
            var groupConnection = GetSingleSelectedEquip()?.GroupConnectionId;
            if (groupConnection == null)
                return;
            // As the equipment tree does: the adapter setup tool is started for modem connections.
            var connectionType = (ConnectionTypeEnum)groupConnection.Type;
            if (connectionType == ConnectionTypeEnum.GsmModem || connectionType == ConnectionTypeEnum.Gsm2GModem
                || connectionType == ConnectionTypeEnum.Gsm4GModem || connectionType == ConnectionTypeEnum.SatelliteModem
                || connectionType == ConnectionTypeEnum.RadioModem)
            {
                // Connection types not listed above do nothing. The tool gets the group connection
                // id and the client's connection info XML passed through CryptHelper.Crypt. If
                // VspProcessHelper.Run returns false, a message shows the path that could not be
                // started.
                var startFileName = VspUtils.CombinePath(VspGlobal.GetPath(VspPathEnum.Assv), "ObvaTo.Adapters.Setup.exe");
                if (!VspProcessHelper.Run(startFileName, $"/G={groupConnection.Id} /Setting={CryptHelper.Crypt(VspClient.Default.ConnectionInfo.ToXml().ToString())}"))
                    XtraMessageBox.Show(ParentForm, $"Не удалось запустить приложение:\r\n\"{startFileName}\".", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        private void barServiceDeletePresentData_ItemClick(object sender, ItemClickEventArgs e)
        {
            VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.EquipModify);
            var equips = GetSelectedEquips();
            // Nothing runs unless devices are selected and the user answers OK.
            if (equips.Count == 0 || XtraMessageBox.Show(ParentForm, "Вы действительно хотите выполнить пересчет приведенных данных для выбранных приборов?",
                    VspFormManager.AppCaptionName, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != DialogResult.OK)
                return;
            // The session bag lives only for this call and is disposed after the result message.
            using (var session = VspClient.Default.CreateSessionBag())
            {
                var ok = VspFormCommonHelper.DeletePresentEquips(session, equips);
                XtraMessageBox.Show(ParentForm, ok ? "Операция выполнена успешно." : "Не удалось выполнить текущую операцию.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        private void barServiceSetAssvControl_ItemClick(object sender, ItemClickEventArgs e)
        {
            VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.AssvControl);
            var equip = GetSingleSelectedEquip();
            if (equip != null)
                VspFormManager.OpenForm<VspFormSetAssvControl>(ParentForm, VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.Default,
                    equip, e.Item == barServiceSetAssvControlOn ? "1" : "0");
        }

        private void barServiceSetAutoRequest_ItemClick(object sender, ItemClickEventArgs e)
        {
            VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.EquipModify);
            // True only when the click came from barServiceSetAutoRequestOn; any other item turns
            // auto request off.
            var allow = e.Item == barServiceSetAutoRequestOn;
            var changed = false;
            foreach (var equip in GetSelectedEquips())
            {
                var equipTypeInfo = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)equip.EquipTypeId.Code);
                // Device types unknown to EquipTypeHelper, or without poll support, are skipped
                // silently.
                if (equipTypeInfo == null || equipTypeInfo.GetAllowPollData() == PollDataTypeEnum.None)
                    continue;
                var pollDataProp = PollDataProperties.FromDb(Session, equip);
                // Only devices whose flag differs are rewritten. One commit follows the loop, and
                // only if something changed, so a click that changes nothing commits nothing.
                if (pollDataProp.AutoRequest.Enabled != allow)
                {
                    pollDataProp.AutoRequest.Enabled = allow;
                    pollDataProp.ToDb(Session, equip);
                    changed = true;
                }
            }
            if (changed)
                Session.CommitChanges();
        }

        private void barSet_ItemClick(object sender, ItemClickEventArgs e)
        {
            var equip = GetSingleSelectedEquip();
            if (equip != null)
                VspFormManager.OpenForm<VspFormEquipSets>(ParentForm, VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.Default, equip);
        }

        private void barShowPollData_ItemClick(object sender, ItemClickEventArgs e)
        {
            var equip = GetSingleSelectedEquip();
            if (equip != null)
                VspFormManager.OpenForm<VspFormPollDataView>(ParentForm, VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.Default, equip);
        }

        private void barSymbolScheme_ItemClick(object sender, ItemClickEventArgs e)
        {
            var equip = GetSingleSelectedEquip();
            if (equip != null)
                VspFormManager.OpenForm<VspFormEquipSymbolSchemes>(ParentForm, VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.Default, equip);
        }

        private void OpenSystemMessages<TForm>() where TForm : VspForm, new()
        {
            var equips = GetSelectedEquips();
            // Each device is wrapped by SystemMessageShowObject.FormDb, so the three message forms
            // share this one path.
            if (equips.Count > 0)
                VspFormManager.OpenForm<TForm>(ParentForm, VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.Default, equips.Select(it => SystemMessageShowObject.FormDb(it)).ToArray());
        }

        private void barSystemMessageStatus_ItemClick(object sender, ItemClickEventArgs e) => OpenSystemMessages<VspFormSystemMessageStatus>();

        private void barSystemMessageUser_ItemClick(object sender, ItemClickEventArgs e) => OpenSystemMessages<VspFormSystemMessageUser>();

        private void barSystemMessage_ItemClick(object sender, ItemClickEventArgs e) => OpenSystemMessages<VspFormSystemMessage>();

        #endregion

        #region Drag-n-Drop

        private void view_MouseDown(object sender, MouseEventArgs e)
        {
            var view = (GridView)sender;
            downHitInfo = null;
            // Only a left press on a data row with a non-negative handle arms a drag. Any other
            // press clears the previous one.
            var hitInfo = view.CalcHitInfo(new Point(e.X, e.Y));
            if (e.Button == MouseButtons.Left && hitInfo.InRow && hitInfo.RowHandle >= 0)
                downHitInfo = hitInfo;
        }

        private void view_MouseMove(object sender, MouseEventArgs e)
        {
            var view = (GridView)sender;
            if (e.Button != MouseButtons.Left || downHitInfo == null)
                return;
            var dragSize = SystemInformation.DragSize;
            // The box is centred on the press point and sized by the system drag size. A move that
            // stays within it, about half that size each way, starts no drag.
            var dragRect = new Rectangle(new Point(downHitInfo.HitPoint.X - dragSize.Width / 2, downHitInfo.HitPoint.Y - dragSize.Height / 2), dragSize);
            if (dragRect.Contains(new Point(e.X, e.Y)))
                return;
            // Only a row that is already selected starts a drag of the selected devices.
            if (view.GetSelectedRows().Contains(downHitInfo.RowHandle))
            {
                var equips = GetSelectedEquips();
                if (equips.Count > 0)
                    view.GridControl.DoDragDrop(new VspDragObject(this, new VspSelectedData(equips)), DragDropEffects.All);
            }
            // Once the pointer leaves the box, the press is forgotten whether or not a drag
            // started, so one press starts at most one drag. The move is marked handled for the
            // grid.
            downHitInfo = null;
            DevExpress.Utils.DXMouseEventArgs.GetMouseArgs(e).Handled = true;
        }

        #endregion

        #region tsHelper (commands sent to adapters by SMS)

        private void OnAnalysisResponse(object sender, TsHelperResponseEventArgs args)
        {
            if (InvokeRequired)
            {
                // When called off the UI thread, BeginInvoke re-enters this handler on the UI
                // thread without waiting for it.
                BeginInvoke(new TsHelperResponseEventHandler(OnAnalysisResponse), sender, args);
                return;
            }
            UpdateProgressBar();
        }

        private void OnStopRequest(object sender, TsHelperStoppedEventArgs args)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new TsHelperStoppedEventHandler(OnStopRequest), sender, args);
                return;
            }
            // The task of a modem is keyed by its group connection; its devices get the result.
            var groupConnectionIds = args.Task.GroupConnections.Select(it => it.Id).ToList();
            foreach (var id in groupConnectionIds)
                percents[id] = 100;
            var equipIds = groupConnectionIds.SelectMany(id => StatusInfo.Default.GetEquipsByGroupConnection(id)).ToList();
            if (args.GoodRequest)
                UpdateEquipStates(equipIds, "Выполнено", OkIcon);
            else
            {
                hasAnyError = true;
                // An empty or whitespace message falls back to "Не выполнено". hasAnyError is set
                // here and never cleared in this handler.
                var message = !StringHelper.IsNullOrWhiteSpace(args.Message) ? args.Message : "Не выполнено";
                UpdateEquipStates(equipIds, message, ErrorIcon, message);
            }
            UpdateEnabledBarItems();
            UpdateProgressBar();
            // The status label changes only once tsHelper reports that it is no longer running.
            if (!tsHelper.IsRunning)
                UpdateStatusLabel();
        }

        #endregion
    }
}
