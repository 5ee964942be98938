/*
 * Manages the grid of measure-scheme list items held in `table`, with each row's wrapped item kept
 * in the `cObject` column. Rows are removed together with the per-equipment caches
 * (`EquipTimeSpans`, `EquipPollDataSources`) and statistics, and the list is saved through the XPO
 * `Session`, with a prompt when the form closes with unsaved edits. Reading data groups the
 * selected items' equipment by system node and passes one task per node to `dsHelper`. Its
 * Started, Response and Stopped events then write the state and error columns and the shared
 * `percents` map, which holds progress per equipment id.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Xpo;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms
{
  public partial class VspFormMeasureSchemeList : VspForm ,
    ISubscriberToCollection,
    ISubscriber
  {
    /// <summary>
    /// `table.Rows.Find` looks the row up by primary key; if the scheme has no row, nothing is
    /// refilled.
    /// </summary>
    private void FillRow(int measureSchemeId)
    {
      System.Data.DataRow row = table.Rows.Find(measureSchemeId);
      if (row == null)
        return;
      FillDataRow(row, row.Field<WrapMeasureSchemeListItem>(cObject));
    }

    /// <summary>
    /// The item is taken out of the list before the `Any` check, so it never counts as a remaining
    /// user of its own equipment. The equipment caches are dropped only when no other item that is
    /// not removed shares the same `EquipId`.
    /// </summary>
    private void RemoveItem(WrapMeasureSchemeListItem wrapMeasureSchemeListItem)
    {
      Statistics.Remove(wrapMeasureSchemeListItem.MeasureSchemeId);
      wrapMeasureSchemeList.WrapMeasureSchemeListItems.Remove(wrapMeasureSchemeListItem);
      // The lambda is a lifted nullable equality: 5 and 5 match, but null and 0 do not, because
      // `HasValue` differs even though both defaults are 0.
      if (wrapMeasureSchemeListItem.EquipId.HasValue && !wrapMeasureSchemeList.WrapMeasureSchemeListItems.Any(it =>
      {
        if (!it.IsRemoved)
        {
          int? equipId1 = it.EquipId;
          int? equipId2 = wrapMeasureSchemeListItem.EquipId;
          if (equipId1.GetValueOrDefault() == equipId2.GetValueOrDefault())
            return equipId1.HasValue == equipId2.HasValue;
        }
        return false;
      }))
      {
        EquipTimeSpans.Remove(wrapMeasureSchemeListItem.EquipId.Value);
        EquipPollDataSources.Remove(wrapMeasureSchemeListItem.EquipId.Value);
      }
      // Bookkeeping is done before the row lookup, so an item with no row is still removed from
      // statistics and caches.
      System.Data.DataRow row = table.Rows.Find(wrapMeasureSchemeListItem.MeasureSchemeId);
      if (row == null)
        return;
      table.Rows.Remove(row);
    }

    private void barRemove_ItemClick(object sender, ItemClickEventArgs e)
    {
      // Selected handles are turned into `DataRow` objects and materialised first, because
      // removing rows in the loop changes which row each grid handle refers to.
      List<System.Data.DataRow> rows = gridView.GetSelectedRows().Select(c => gridView.GetDataRow(c)).Where(c => c != null).ToList<System.Data.DataRow>();
      if (rows.Count <= 0 || XtraMessageBox.Show(ParentForm, "Удалить выбранные точки учета?", VspFormManager.AppCaptionName, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != DialogResult.OK)
        return;
      BeginUpdate();
      foreach (System.Data.DataRow row in rows)
      {
        // A row already removed from the table is `Detached` and is skipped, so it is not
        // processed twice.
        if (row.RowState != System.Data.DataRowState.Detached)
        {
          WrapMeasureSchemeListItem item = row.Field<WrapMeasureSchemeListItem>(cObject);
          // Unlike `RemoveItem`, the item stays in `wrapMeasureSchemeList` and is only flagged.
          // The `Any` check below skips flagged items, so this item does not keep its own
          // equipment caches alive.
          item.IsRemoved = true;
          table.Rows.Remove(row);
          Statistics.Remove(item.MeasureSchemeId);
          if (item.EquipId.HasValue && !wrapMeasureSchemeList.WrapMeasureSchemeListItems.Any(it =>
          {
            if (!it.IsRemoved)
            {
              int? equipId1 = it.EquipId;
              int? equipId2 = item.EquipId;
              if (equipId1.GetValueOrDefault() == equipId2.GetValueOrDefault())
                return equipId1.HasValue == equipId2.HasValue;
            }
            return false;
          }))
          {
            EquipTimeSpans.Remove(item.EquipId.Value);
            EquipPollDataSources.Remove(item.EquipId.Value);
          }
        }
      }
      EndUpdate();
      // The change flag is set after the batch even when every selected row was already detached.
      isChanged = true;
      UpdateStatusCounts();
      UpdateEnabledBarItems();
    }

    private void gridView_RowCellClick(object sender, RowCellClickEventArgs e)
    {
      // Only a double click on a data column opens the scheme; clicks with no column are ignored.
      if (e.Clicks != 2 || e.Column == null)
        return;
      barOpenMeasureScheme_ItemClick(sender, new ItemClickEventArgs(barOpenMeasureScheme, null));
    }

    private void gridView_KeyDown(object sender, KeyEventArgs e)
    {
        switch (e.KeyCode)
        {
            case Keys.Delete:
                // Marking the key handled and suppressed stops the grid's own Delete and Enter
                // handling from running alongside the reused bar handlers.
                e.Handled = e.SuppressKeyPress = true;
                barRemove_ItemClick(sender, new ItemClickEventArgs(barRemove, null));
                break;
            case Keys.Return:
                e.Handled = e.SuppressKeyPress = true;
                barOpenMeasureScheme_ItemClick(sender, new ItemClickEventArgs(barOpenMeasureScheme, null));
                break;
        }
    }

    private void gridView_PopupMenuShowing(object sender, PopupMenuShowingEventArgs e)
    {
      // Only the `User` menu type shows the custom popup; other menu types keep the grid's default
      // behaviour.
      if (e.MenuType != GridMenuType.User)
        return;
      popupMenu1.ShowPopup(gridControl.PointToScreen(e.Point));
    }

    private void barSave_ItemClick(object sender, ItemClickEventArgs e)
    {
      this.Save(false);
    }

    private void barSaveAs_ItemClick(object sender, ItemClickEventArgs e)
    {
      Save(true);
    }

    /// <summary>
    /// The rights check is outside the `try`, so a denial propagates to the caller instead of
    /// showing the save-failed message. Any exception inside the `try` shows one generic error and
    /// returns false, without rolling back `Session`.
    /// </summary>
    private bool Save(bool saveAs)
    {
      VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.MeasureSchemeListsSave);
      try
      {
        // Closing the active editor posts a pending cell value into the data before validation and
        // saving.
        if (gridView.ActiveEditor != null)
          gridView.CloseEditor();
        if (!ValidateData(saveAs))
          return false;
        wrapMeasureSchemeList.Name = barName.EditValue as string;
        wrapMeasureSchemeList.SaveData(Session, saveAs);
        // `IsNewObject` must be checked before `CommitChanges`, because after the commit the list
        // is no longer new.
        if (Session.IsNewObject(wrapMeasureSchemeList.Object))
        {
          DbUser dbUser = Session.GetObjectByKey<DbUser>(VspClient.Default.UserId);
          if (dbUser != null)
          {
            UserPropertiesAccess userAccess = UserPropertiesAccess.FromDb(Session, dbUser);
            if (userAccess.LimitMeasureSchemes)
              new DbUserMeasureSchemeList(Session)
              {
                MeasureSchemeListId = wrapMeasureSchemeList.Object,
                UserId = dbUser
              };
          }
        }
        Session.CommitChanges();
        isChanged = false;
        SetFormText();
        UpdateStatusCounts();
        UpdateEnabledBarItems();
        return true;
      }
      catch
      {
        XtraMessageBox.Show(this, ErrorEnum.SaveToDatabaseFailed.GetDescription() + ".", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
        return false;
      }
    }

    /// <summary>
    /// Returns false after showing a message when the name is empty or whitespace, or when the name
    /// is already taken.
    /// </summary>
    private bool ValidateData(bool saveAs)
    {
      string name = barName.EditValue as string;
      if (StringHelper.IsNullOrWhiteSpace(name))
      {
        XtraMessageBox.Show(this, "Наименование не может быть пустым.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        return false;
      }
      // Every list is loaded into memory and compared with `StringHelper.EqualCompareICTrimEnd`,
      // so the check runs on the client rather than in the query.
      DbMeasureSchemeList item = Session.Query<DbMeasureSchemeList>().ToArray().FirstOrDefault(it => StringHelper.EqualCompareICTrimEnd(it.Name, name));
      // A match with the edited list itself passes a plain save but fails Save As, because Save As
      // would produce a second list with the same name. A match with any other list always fails.
      if (item != null && (saveAs || item != wrapMeasureSchemeList.Object))
      {
        XtraMessageBox.Show(this, "Наименование должно быть уникальным.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        return false;
      }
      return true;
    }

    private void SetFormText()
    {
      if (wrapMeasureSchemeList == null)
        return;
      Text = string.Format("Список точек учета - {0}", wrapMeasureSchemeList.Name);
    }

    private void barName_EditValueChanged(object sender, EventArgs e)
    {
      // The gate keeps value changes made during the initial load from marking the form as
      // modified.
      if (!IsDataLoaded)
        return;
      SetFormText();
      isChanged = true;
      UpdateEnabledBarItems();
    }

    /// <summary>
    /// The flag is recorded first. If a `FormClosing` prompt is already open, `Close()` is not
    /// called again; the handler reads the flag once the prompt returns.
    /// </summary>
    private void Close(bool force)
    {
      isFormCloseForce = force;
      if (isFormClosing)
        return;
      Close();
    }

    /// <summary>
    /// The save prompt appears only when the user may save, the close is not forced and there are
    /// unsaved changes.
    /// </summary>
    private void VspFormMeasureSchemeList_FormClosing(object sender, FormClosingEventArgs e)
    {
      isFormClosing = true;
      if (VspClient.Default.UserRights.Allow(UserRightEnum.MeasureSchemeListsSave) && !isFormCloseForce && isChanged)
      {
        DialogResult dialogResult = XtraMessageBox.Show(this, "Список точек учета был изменен. Вы хотите сохранить изменения?", VspFormManager.AppCaptionName, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
        // A forced close that arrived while the prompt was open skips the answer and leaves
        // `e.Cancel` unchanged, so the form closes without saving.
        if (isFormCloseForce)
          return;
        switch (dialogResult)
        {
          case DialogResult.No:
            break;
          case DialogResult.Yes:
            // If saving fails, the close is cancelled so the edits are not lost.
            if (Save(false))
              break;
            e.Cancel = true;
            break;
          case DialogResult.Cancel:
            e.Cancel = true;
            break;
          default:
            break;
        }
      }
      // The closing flag is reset when the close is cancelled, so a later `Close(true)` calls
      // `Close()` again.
      isFormClosing = !e.Cancel;
    }

    private void gridView_FocusedRowChanged(object sender, FocusedRowChangedEventArgs e)
    {
      RaiseSelectionChanged();
    }

    private void gridView_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      RaiseSelectionChanged();
    }

    private void RaiseSelectionChanged()
    {
      // Status and bar updates are skipped while `IsLockUpdate` is set.
      if (IsLockUpdate)
        return;
      UpdateStatusCounts();
      UpdateEnabledBarItems();
    }

    /// <summary>
    /// Both removed and updated `DbMeasureScheme` ids only refresh the status cells through
    /// `FillStatus`; rows are never deleted here. Ids with no row in `table` are ignored.
    /// </summary>
    protected override void OnUserObjectsChanged(StatusInfoEventArgs e)
    {
      HashSet<int> measureSchemeIds;
      if (e.ItemsToRemoved.TryGetValue(VspDataHelper.XpoClasses.DbMeasureScheme, out measureSchemeIds))
      {
        BeginUpdate();
        foreach (int measureSchemeId in measureSchemeIds)
        {
          System.Data.DataRow row = table.Rows.Find(measureSchemeId);
          if (row != null)
            FillStatus(row, measureSchemeId);
        }
        EndUpdate();
      }
      if (!e.ItemsToUpdated.TryGetValue(VspDataHelper.XpoClasses.DbMeasureScheme, out measureSchemeIds))
        return;
      BeginUpdate();
      foreach (int measureSchemeId in measureSchemeIds)
      {
        System.Data.DataRow row = table.Rows.Find(measureSchemeId);
        if (row != null)
          FillStatus(row, measureSchemeId);
      }
      EndUpdate();
    }

    private void VspFormMeasureSchemeList_FormClosed(object sender, FormClosedEventArgs e)
    {
      timerPollDataView.Enabled = false;
      // The poll job is stopped with `Canceled` once the form is closed, after the poll timer is
      // disabled.
      dsHelper.Stop(ErrorEnum.Canceled, null);
    }

    private void dsHelper_Response(object sender, DsHelperResponseEventArgs args)
    {
      // `dsHelper` events can arrive on another thread, so the handler re-posts itself to the UI
      // thread with `BeginInvoke` and returns.
      if (InvokeRequired)
      {
        BeginInvoke(new DsHelperResponseEventHandler(dsHelper_Response), sender, args);
      }
      else
      {
        if (args.Response.Ident.Id != "Response:Ds\\PollData")
          return;
        DsPollDataResponseContent response = (DsPollDataResponseContent) args.Response;
        IDictionary<int, WrapMeasureSchemeListItem[]> itemsEquipIds = wrapMeasureSchemeList.GetItemsEquipIds;
        foreach (DsPollDataResponseEquip equip in response.Equips)
        {
          object errorIcon = DBNull.Value;
          object error = DBNull.Value;
          WrapMeasureSchemeListItem[] listItems = null;
          int percent = 0;
          string stateText = "";
          // An `Ok` result counts as 100 percent with the OK icon. Results above `Ok` are errors:
          // they set `hasAnyError` and also count as 100 percent. Results below `Ok` are progress
          // reports.
          if (equip.Error == ErrorEnum.Ok)
          {
            percent = 100;
            stateText = "Выполнено";
            errorIcon = OkIcon;
          }
          else if (equip.Error > ErrorEnum.Ok)
          {
            hasAnyError = true;
            stateText = ServiceHelper.GetErrorText(equip.Error);
            errorIcon = ErrorIcon;
            error = ServiceHelper.GetErrorText(equip.Error);
            percent = 100;
          }
          else
          {
            // Progress is clamped to 0..100, so 130 becomes 100 and -5 becomes 0. With no
            // `Percent`, progress is 0 and the state text stays empty.
            if (equip.Percent.HasValue)
            {
              if (equip.Percent.Value < 0)
                percent = 0;
              else if (equip.Percent.Value > 100)
                percent = 100;
              else
                percent = equip.Percent.Value;
              stateText = string.Format("{0} {1}%", "Выполняется", percent.ToString());
            }
          }
          // `percents` is written for every reported equipment, even one with no list items;
          // `dsHelper_Stopped` reads it to find equipment that had not finished.
          percents[equip.Id] = percent;
          if (itemsEquipIds.TryGetValue(equip.Id, out listItems))
          {
            foreach (WrapMeasureSchemeListItem measureSchemeListItem in listItems)
            {
              System.Data.DataRow row = table.Rows.Find(measureSchemeListItem.MeasureSchemeId);
              if (row != null)
              {
                VspDataHelper.SetValue(row, cState, stateText);
                VspDataHelper.SetValue(row, cErrorIcon, errorIcon);
                VspDataHelper.SetValue(row, cError, error);
                // Only the focused row is refreshed here, after closing any open cell editor.
                if (gridView.GetFocusedDataRow() == row)
                {
                  if (gridView.ActiveEditor != null)
                    gridView.HideEditor();
                  gridView.RefreshRow(gridView.FocusedRowHandle);
                }
              }
            }
          }
        }
        UpdateProgressBar();
      }
    }

    private void dsHelper_Started(object sender, DsHelperStartedEventArgs args)
    {
      if (InvokeRequired)
      {
        BeginInvoke(new DsHelperStartedEventHandler(dsHelper_Started), sender, args);
      }
      else
      {
        // Every equipment in the starting task is reset to 0 percent and its schemes are marked as
        // running.
        List<int> equipIds = args.Task.Equips.Select(c => c.Id).ToList();
        foreach (int equipId in equipIds)
          percents[equipId] = 0;
        UpdateStates(GetMeasureSchemeIds(equipIds), "Выполняется", false);
        barStatusLabel.Caption = "Сбор данных...";
      }
    }

    private void dsHelper_Stopped(object sender, DsHelperStoppedEventArgs args)
    {
      if (InvokeRequired)
      {
        BeginInvoke(new DsHelperStoppedEventHandler(dsHelper_Stopped), sender, args);
      }
      else
      {
        string errorText = null;
        // On a failed task, the event message is preferred over the generic text for the result
        // code.
        if (args.Task.Result > ErrorEnum.Ok)
        {
          hasAnyError = true;
          errorText = !StringHelper.IsNullOrWhiteSpace(args.Message) ? args.Message : ServiceHelper.GetErrorText(args.Task.Result);
          List<int> equipIds = new List<int>();
          foreach (int equipId in args.Task.Equips.Select(c => c.Id))
          {
            int percent;
            // Only equipment not already at 100 percent gets the error state. For example, with
            // `percents` = {1: 100, 2: 40}, only equipment 2's schemes are marked. All of the
            // task's equipment is then set to 100.
            if (!percents.TryGetValue(equipId, out percent) || percent != 100)
              equipIds.Add(equipId);
            percents[equipId] = 100;
          }
          if (equipIds.Count > 0)
            UpdateStates(GetMeasureSchemeIds(equipIds), errorText, ErrorIcon, errorText);
        }
        UpdateEnabledBarItems();
        UpdateProgressBar();
        // Other node tasks may still be running, so the status label is refreshed only once
        // `dsHelper` has stopped completely.
        if (dsHelper.IsRunning)
          return;
        UpdateStatusLabel();
      }
    }

    private void CleanData()
    {
      // A null id list means every row: the state is cleared and the error columns are set to
      // `DBNull`.
      UpdateStates(null, string.Empty, true);
      lastTask = EquipListTaskEnum.None;
      UpdateStatusLabel();
    }

    private void CleanPercent()
    {
      percents.Clear();
    }

    private void UpdateStates(IEnumerable<int> measureSchemeIds, string stateText, bool clearErrors)
    {
      // `clearErrors` maps to `DBNull.Value`, which blanks the icon and error cells, or to null,
      // which leaves them untouched.
      UpdateStates(measureSchemeIds, stateText, clearErrors ? DBNull.Value : null, clearErrors ? DBNull.Value : null);
    }

    /// <summary>
    /// A null argument leaves that column unchanged, while an empty string or `DBNull` overwrites
    /// it. A null `measureSchemeIds` targets every row, and ids with no row are dropped.
    /// </summary>
    private void UpdateStates(IEnumerable<int> measureSchemeIds, string stateText, object errorIcon = null, object error = null)
    {
      System.Data.DataRow[] dataRows = null;
      if (measureSchemeIds != null)
        dataRows = measureSchemeIds.Select(it => table.Rows.Find(it)).Where(it => it != null).ToArray();
      else
        dataRows = table.Rows.Cast<System.Data.DataRow>().ToArray();
      BeginUpdate();
      foreach (System.Data.DataRow row in dataRows)
      {
        if (stateText != null)
          VspDataHelper.SetValue(row, cState, stateText);
        if (errorIcon != null)
          VspDataHelper.SetValue(row, cErrorIcon, errorIcon);
        if (error != null)
          VspDataHelper.SetValue(row, cError, error);
      }
      EndUpdate();
    }

    private void barRead_ItemClick(object sender, ItemClickEventArgs e)
    {
      // A read is ignored while `isRunning` is set.
      if (isRunning)
        return;
      WrapMeasureSchemeListItem[] listItems = null;
      // "Read all" takes every row in `table`; the other read button takes only the grid's
      // selected rows. Either way the targeted rows' state and errors are reset first.
      if (e.Item == barReadAll)
      {
        listItems = table.Rows.Cast<System.Data.DataRow>().Select(it => it.Field<WrapMeasureSchemeListItem>(cObject)).ToArray();
        UpdateStates(null, string.Empty, true);
      }
      else
      {
        listItems = (gridView.GetSelectedRows().Select(it => gridView.GetDataRow(it)).Where(it => it != null)).Select(it => it.Field<WrapMeasureSchemeListItem>(cObject)).ToArray();
        UpdateStates(listItems.Select(it => it.MeasureSchemeId), string.Empty, true);
      }
      List<int> skippedMeasureSchemeIds = new List<int>();
      List<DbEquip> equipList = new List<DbEquip>();
      // Items are grouped by `EquipId`, so each equipment is added once. Items with no equipment,
      // with equipment missing from `Session`, or with a connection type lacking the `PollData`
      // capability are marked as skipped.
      foreach (IGrouping<int?, WrapMeasureSchemeListItem> grouping in listItems.GroupBy(it => it.EquipId))
      {
        if (grouping.Key.HasValue)
        {
          DbEquip equip = Session.GetObjectByKey<DbEquip>(grouping.Key.Value);
          if (equip != null)
          {
            ConnectionTypeInfo connectionType = ConnectionTypeHelper.FindConnectionType(equip.GroupConnectionId);
            if (connectionType != null && connectionType.Capability.HasFlag(ConnectionTypeCapabilityEnum.PollData))
            {
              equipList.Add(equip);
              continue;
            }
            skippedMeasureSchemeIds.AddRange(grouping.Select(it => it.MeasureSchemeId));
            continue;
          }
        }
        skippedMeasureSchemeIds.AddRange(grouping.Select(it => it.MeasureSchemeId));
      }
      if (skippedMeasureSchemeIds.Count > 0)
        UpdateStates(skippedMeasureSchemeIds, "Пропущено", false);
      if (equipList.Count <= 0)
        return;
      Dictionary<int, List<DsHelperTask>> tasks = new Dictionary<int, List<DsHelperTask>>();
      // One parallel poll task is built per system node of the equipment's connection group; the
      // settings from `barSettings` are attached under the key "task" when present.
      foreach (IGrouping<int, DbEquip> grouping in equipList.GroupBy(c => c.GroupConnectionId.SystemNodeId.Id))
      {
        DsHelperTask dsHelperTask = new DsHelperTask();
        dsHelperTask.SystemNodeId = grouping.Key;
        dsHelperTask.Type = DsHelperTaskTypeEnum.PollData;
        dsHelperTask.ProcessStyle |= RequestProcessStyleEnum.Parallel;
        dsHelperTask.Equips.AddRange(grouping.ToList());
        if (pollDataRequestTask != null)
          dsHelperTask.Objects.Add("task", pollDataRequestTask);
        List<DsHelperTask> nodeTasks = new List<DsHelperTask>();
        nodeTasks.Add(dsHelperTask);
        tasks.Add(grouping.Key, nodeTasks);
      }
      if (tasks.Count <= 0)
        return;
      // Error, cancel and progress state are reset just before `dsHelper.Start`, so leftovers from
      // the previous run do not affect this one.
      hasAnyError = false;
      userCancelTask = false;
      CleanPercent();
      lastTask = EquipListTaskEnum.PollData;
      dsHelper.Start(tasks);
      UpdateEnabledBarItems();
      UpdateProgressBar();
      UpdateStatusLabel();
    }

    private void barStop_ItemClick(object sender, ItemClickEventArgs e)
    {
      // The cancel flag is set even when nothing is running.
      userCancelTask = true;
      if (!dsHelper.IsRunning)
        return;
      dsHelper.Stop(ErrorEnum.Canceled, "Задача остановлена пользователем");
    }

    private void barSettings_ItemClick(object sender, ItemClickEventArgs e)
    {
      // The dialog result must be an array of exactly one element; anything else keeps the current
      // settings. An element of another type sets the settings to null through the `as` cast, so
      // later tasks carry no "task" object.
      if (!(VspFormManager.OpenForm<VspFormPollDataSettings>(this, VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.Default, pollDataRequestTask) is object[] settings) || settings.Length != 1)
        return;
      pollDataRequestTask = settings[0] as DsPollDataRequestTask;
    }

    private void barCleanData_ItemClick(object sender, ItemClickEventArgs e)
    {
      CleanData();
    }

    private void UpdateEquipTimeSpans(IEnumerable<int> equipIds)
    {
      // The equipment properties whose names start with the "LastEquipTimeUtcOffset" prefix are
      // queried for the given ids, and each one is parsed into `EquipTimeSpans`.
      foreach (DbEquipProperty dbEquipProperty in Session.Query<DbEquipProperty>().Where(c => equipIds.Contains(c.EquipId.Id) && c.Name.StartsWith("LastEquipTimeUtcOffset")).ToList())
        UpdateEquipTimeSpan(dbEquipProperty);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private void UpdateEquipTimeSpan(DbEquipProperty dbEquipProperty)
    {
      // The invariant "c" format accepts values such as "03:00:00" or "-05:00:00". An unparsable
      // value still stores the key, with a null value.
      if (TimeSpan.TryParseExact(dbEquipProperty.Value, "c", System.Globalization.CultureInfo.InvariantCulture, out TimeSpan result))
        EquipTimeSpans[dbEquipProperty.EquipId.Id] = result;
      else
        EquipTimeSpans[dbEquipProperty.EquipId.Id] = null;
    }
  }
}
