/*
 * Keeps a grid of equipment rows, backed by a DataTable keyed by equipment id, in step with an
 * equipment-list object and with poll tasks run through dsHelper. Ribbon, key and mouse handlers
 * remove rows, save the list through an XPO session and start or stop group polls. The Started,
 * Response and Stopped callbacks of dsHelper are re-posted to the UI thread and write state text,
 * an error icon and an error into the rows, while the percents map tracks each equipment's
 * progress. The flags isChanged, isFormClosing and isFormCloseForce tie Save, Close and
 * FormClosing together. Custom property columns are kept in cCustomProperties, in the table and in
 * the grid view at once.
 */
using DevExpress.Utils;
using DevExpress.Xpo;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Forms.Properties;
using ObvaTo.Services;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms
{
    public partial class VspFormEquipList : VspForm, ISubscriberToCollection
    {
      #region Методы таблицы

      /// <summary>
      /// Rebuilds one row's cells from the wrapper object stored in that row's object column; an id
      /// with no row in the table is ignored.
      /// </summary>
      private void FillRow(Int32 equipId)
      {
        var row = table.Rows.Find(equipId);
        if (row != null)
          FillDataRow(row, row.Field<WrapEquipListItem>(gridControl.ColumnObject));
      }

      /// <summary>
      /// Drops the custom properties, statistics, time spans and poll data sources held for this
      /// equipment, takes the wrapper out of the list and then removes its row if the table still
      /// has one.
      /// </summary>
      private void RemoveItem(WrapEquipListItem wrapEquipListItem)
      {
        EquipCustomPropertiesData.Remove(wrapEquipListItem.EquipId);
        StatisticBag.EquipStatistics.Remove(wrapEquipListItem.EquipId);
        StatisticBag.EquipTimeSpans.Remove(wrapEquipListItem.EquipId);
        StatisticBag.EquipPollDataSources.Remove(wrapEquipListItem.EquipId);
        wrapEquipList.WrapEquipListItems.Remove(wrapEquipListItem);

        DataRow row = table.Rows.Find(wrapEquipListItem.EquipId);
        if (row != null)
          table.Rows.Remove(row);
      }

      #endregion

      #region События ленты

      private void barRemove_ItemClick(Object sender, ItemClickEventArgs e)
      {
        // Selected handles are turned into DataRows before anything is removed, so removing rows
        // cannot change which rows are meant; handles with no data row give null and are filtered
        // out.
        List<DataRow> rows = gridView.GetSelectedRows().Select(c => gridView.GetDataRow(c)).Where(c => c != null).ToList();
        if (rows.Count > 0)
        {
          if (XtraMessageBox.Show(ParentForm, "Удалить выбранные приборы из списка?", VspFormManager.AppCaptionName,
                MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
          {
            BeginUpdate();
            foreach (DataRow row in rows)
            {
              // A detached row is no longer in the table and is skipped, since
              // DataRowCollection.Remove expects a row of this collection.
              if (row.RowState != DataRowState.Detached)
              {
                StatisticBag.EquipStatistics.Remove(row.Field<Int32>(cKey));
                EquipCustomPropertiesData.Remove(row.Field<Int32>(cKey));
                // Unlike RemoveItem, the wrapper stays in wrapEquipList and is only flagged
                // IsRemoved.
                row.Field<WrapEquipListItem>(gridControl.ColumnObject).IsRemoved = true;
                table.Rows.Remove(row);
              }
            }
            EndUpdate();
            // Marks unsaved changes so that closing the form will ask about saving.
            isChanged = true;
            UpdateStatusCounts();
            UpdateEnabledBarItems();
          }
        }
      }

      private void gridView_RowCellClick(Object sender, RowCellClickEventArgs e)
      {
        // A double click on a cell opens the equipment through the ribbon button's handler; a
        // click where no column is hit (Column null) does nothing.
        if (e.Clicks == 2 && e.Column != null)
          barOpenEquip_ItemClick(sender, new ItemClickEventArgs(barOpenEquip, null));
      }

      private void gridView_KeyDown(Object sender, KeyEventArgs e)
      {
        // Enter opens and Delete removes through the ribbon handlers; Handled and SuppressKeyPress
        // keep the grid from also acting on the key.
        switch (e.KeyCode)
        {
          case Keys.Enter:
            e.Handled = true;
            e.SuppressKeyPress = true;
            barOpenEquip_ItemClick(sender, new ItemClickEventArgs(barOpenEquip, null));
            break;

          case Keys.Delete:
            e.Handled = true;
            e.SuppressKeyPress = true;
            barRemove_ItemClick(sender, new ItemClickEventArgs(barRemove, null));
            break;
        }
      }

      private void gridView_PopupMenuShowing(Object sender, PopupMenuShowingEventArgs e)
      {
        // Only the row context menu is replaced by popupMenu1, shown at the click point converted
        // from grid to screen coordinates; other menu types are left as they are.
        if (e.MenuType == GridMenuType.Row)
        {
          var screenPoint = gridControl.PointToScreen(e.Point);
          popupMenu1.ShowPopup(screenPoint);
        }
      }

      private void barSave_ItemClick(Object sender, ItemClickEventArgs e)
      {
        Save(false);
      }

      private void barSaveAs_ItemClick(Object sender, ItemClickEventArgs e)
      {
        Save(true);
      }

      /// <summary>
      /// Сохранить список приборов
      /// </summary>
      /// <param name="saveAs">Сохранить как</param>
      private Boolean Save(Boolean saveAs)
      {
        // The rights check runs outside the try block, so a denial goes up to the caller instead
        // of showing the save-error box.
        VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.AccessToEquipListForms);
        try
        {
          // Closing the active editor posts its pending value into the row before validation and
          // saving read the data.
          if (gridView.ActiveEditor != null)
            gridView.CloseEditor();

          if (!ValidateData(saveAs))
            return false;

          wrapEquipList.Name = barName.EditValue as String;
          wrapEquipList.SaveData(Session, saveAs);

          // While the list is still a new, uncommitted session object and the current user's
          // access properties set LimitEquips, a DbUserEquipList linking user and list is created
          // in the same session, so the commit below stores both.
          if (Session.IsNewObject(wrapEquipList.Object))
          {
            var dbUser = Session.GetObjectByKey<DbUser>(VspClient.Default.UserId);
            if (dbUser != null && UserPropertiesAccess.FromDb(Session, dbUser).LimitEquips)
            {
              var dbUserEquipList = new DbUserEquipList(Session);
              dbUserEquipList.EquipListId = wrapEquipList.Object;
              dbUserEquipList.UserId = dbUser;
            }
          }

          // isChanged is cleared only after a successful commit; any exception from validation,
          // saving or commit goes to the catch, which shows a generic save error and returns
          // false, so FormClosing cancels the close.
          Session.CommitChanges();
          isChanged = false;
          SetFormText();
          UpdateStatusCounts();
          UpdateEnabledBarItems();
          return true;
        }
        catch
        {
          XtraMessageBox.Show(this, ErrorEnum.SaveError.GetDescription() + ".", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Error);
          return false;
        }
      }

      /// <summary>
      /// A blank name fails, and so does a name that matches an existing list by
      /// StringHelper.EqualCompareICTrimEnd, unless the match is this same list and this is not
      /// Save As. Example: saving list A under its own name passes, but Save As with that name
      /// fails.
      /// </summary>
      private bool ValidateData(bool saveAs)
      {
        var name = barName.EditValue as String;
        if (StringHelper.IsNullOrWhiteSpace(name))
        {
          XtraMessageBox.Show(this, "Наименование не может быть пустым.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
          return false;
        }

        // All lists are loaded and compared in memory, because the name check goes through
        // StringHelper rather than the query.
        var listNames = Session.Query<DbEquipList>().ToArray();
        var foundList = listNames.FirstOrDefault(it => StringHelper.EqualCompareICTrimEnd(it.Name, name));
        if (foundList != null)
        {
          if (saveAs || foundList != wrapEquipList.Object)
          {
            XtraMessageBox.Show(this, "Наименование должно быть уникальным.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return false;
          }
        }

        return true;
      }

      private void SetFormText()
      {
        if (wrapEquipList != null)
          Text = String.Format("Список приборов - {0}", wrapEquipList.Name);
      }

      private void barName_EditValueChanged(Object sender, EventArgs e)
      {
        // Name changes made before the data is loaded are ignored, so setting the name during
        // loading does not mark the list as changed.
        if (IsDataLoaded)
        {
          SetFormText();
          isChanged = true;
          UpdateEnabledBarItems();
        }
      }

      /// <summary>
      /// Records whether the save prompt should be skipped, then closes only if no close is in
      /// progress; during FormClosing only the flag changes, and the handler reads it after its
      /// message box returns.
      /// </summary>
      private void Close(Boolean force)
      {
        isFormCloseForce = force;
        if (!isFormClosing)
          Close();
      }

      private void VspFormEquipList_FormClosing(Object sender, FormClosingEventArgs e)
      {
        // Set first so that a Close(force) call made while the prompt is open does not call Close
        // again.
        isFormClosing = true;
        if (VspClient.Default.UserRights.Allow(UserRightEnum.AccessToEquipListForms) && !isFormCloseForce && isChanged)
        {
          var res = XtraMessageBox.Show(this, "Список приборов был изменен. Вы хотите сохранить изменения?", VspFormManager.AppCaptionName, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
          // A forced close can come in while the modal box is open; then the answer is ignored and
          // closing goes on without saving.
          if (isFormCloseForce)
            return;

          switch (res)
          {
            case DialogResult.No:
              break;

            case DialogResult.Yes:
              if (!Save(false))
                e.Cancel = true;
              break;

            case DialogResult.Cancel:
              e.Cancel = true;
              break;
          }
        }
        // When closing was cancelled the flag is reset, so a later Close(force) can start a new
        // close.
        isFormClosing = !e.Cancel;
      }

      #endregion

      #region События отображения данных

      private void gridView_FocusedRowChanged(Object sender, FocusedRowChangedEventArgs e)
      {
        RaiseSelectionChanged();
      }

      private void gridView_SelectionChanged(Object sender, DevExpress.Data.SelectionChangedEventArgs e)
      {
        RaiseSelectionChanged();
      }

      private void RaiseSelectionChanged()
      {
        // While IsLockUpdate is set, focus and selection changes do not refresh counts and bar
        // items.
        if (IsLockUpdate)
          return;

        UpdateStatusCounts();
        UpdateEnabledBarItems();
      }

      private void gridView_ColumnFilterChanged(Object sender, EventArgs e)
      {
        UpdateStatusCounts();
        // The filter button shows one image only when a non-blank filter string is both present
        // and enabled, and the other image in every other case.
        barFilter.ImageIndex = !StringHelper.IsNullOrWhiteSpace(gridView.ActiveFilterString) && gridView.ActiveFilterEnabled ? 28 : 27;
      }

      protected override void OnUserObjectsChanged(StatusInfoEventArgs e)
      {
        // Removed and updated equipment ids are handled the same way: only the status of rows
        // still in the table is refreshed, each set in its own update batch; rows are not deleted
        // here.
        if (e.ItemsToRemoved.TryGetValue(VspDataHelper.XpoClasses.DbEquip, out var removed))
        {
          BeginUpdate();
          foreach (Int32 equipId in removed)
          {
            var row = table.Rows.Find(equipId);
            if (row != null)
              FillStatus(row, equipId);
          }
          EndUpdate();
        }
        if (e.ItemsToUpdated.TryGetValue(VspDataHelper.XpoClasses.DbEquip, out var updated))
        {
          BeginUpdate();
          foreach (Int32 equipId in updated)
          {
            var row = table.Rows.Find(equipId);
            if (row != null)
              FillStatus(row, equipId);
          }
          EndUpdate();
        }
      }

      #endregion

      #region События опроса

      private void VspFormEquipList_FormClosed(Object sender, FormClosedEventArgs e)
      {
        // Stops the refresh timer and cancels any running poll with CancelError once the form is
        // gone.
        timerPollDataView.Enabled = false;
        dsHelper.Stop(ErrorEnum.CancelError, null);
      }

      private void dsHelper_Response(Object sender, DsHelperResponseEventArgs args)
      {
        // The helper may raise events on another thread; BeginInvoke re-posts this same handler to
        // the UI thread without waiting, and this call returns.
        if (InvokeRequired)
        {
          BeginInvoke(new DsHelperResponseEventHandler(dsHelper_Response), new Object[] { sender, args });
          return;
        }

        if (args.Response.Ident.Id == "Response:Ds\\PollData")
        {
          foreach (DsPollDataResponseEquip responseEquip in ((DsPollDataResponseContent)args.Response).Equips)
          {
            Object errorIcon = DBNull.Value;
            Object error = DBNull.Value;
            Int32 percent = 0;
            String stateText = "";

            // Ok means done at 100% with the OK icon, and a positive error code means done at 100%
            // with the error text and icon. Any other code uses the reported percent clamped to
            // 0..100, e.g. 130 gives 100 and -5 gives 0; with no percent the state stays empty at
            // 0.
            if (responseEquip.Error == ErrorEnum.Ok)
            {
              stateText = "Выполнено";
              errorIcon = OkIcon;
              percent = 100;
            }
            else if (responseEquip.Error > 0)
            {
              hasAnyError = true;
              stateText = ServiceHelper.GetErrorText(responseEquip.Error);
              errorIcon = ErrorIcon;
              error = ServiceHelper.GetErrorText(responseEquip.Error);
              percent = 100;
            }
            else if (responseEquip.Percent != null)
            {
              if (responseEquip.Percent < 0)
              {
                percent = 0;
              }
              else if (responseEquip.Percent > 100)
              {
                percent = 100;
              }
              else
              {
                percent = responseEquip.Percent.Value;
              }
              stateText = String.Format("{0} {1}%", "Выполняется", percent.ToString());
            }
            // Progress is recorded even when the equipment has no row; UpdateProgressBar and
            // dsHelper_Stopped read the percents map, and Stopped treats 100 as already finished.
            percents[responseEquip.Id] = percent;
            DataRow row = table.Rows.Find(responseEquip.Id);
            if (row != null)
            {
              VspDataHelper.SetValue(row, cState, stateText);
              VspDataHelper.SetValue(row, cErrorIcon, errorIcon);
              VspDataHelper.SetValue(row, cError, error);

              // The focused row is redrawn at once, closing any open editor first so the new cell
              // values show.
              if (gridView.GetFocusedDataRow() == row)
              {
                if (gridView.ActiveEditor != null)
                  gridView.HideEditor();
                gridView.RefreshRow(gridView.FocusedRowHandle);
              }
            }
          }
          UpdateProgressBar();
        }
      }

      private void dsHelper_Started(Object sender, DsHelperStartedEventArgs args)
      {
        if (InvokeRequired)
        {
          BeginInvoke(new DsHelperStartedEventHandler(dsHelper_Started), new Object[] { sender, args });
          return;
        }

        // Each equipment in the starting task is reset to 0% and marked in progress; clearErrors
        // false passes null, so the error cells stay as they are.
        List<Int32> equipIds = args.Task.Equips.Select(c => c.Id).ToList();
        foreach (Int32 equipId in equipIds)
          percents[equipId] = 0;

        UpdateEquipStates(equipIds, "Выполняется", false);
      }

      private void dsHelper_Stopped(Object sender, DsHelperStoppedEventArgs args)
      {
        if (InvokeRequired)
        {
          BeginInvoke(new DsHelperStoppedEventHandler(dsHelper_Stopped), new Object[] { sender, args });
          return;
        }

        String message = null;
        // For a failed task (Result above zero), the message is the stopper's text, or else the
        // error text for the code. Only equipment not yet at 100% gets it with the error icon, so
        // equipment that already reported its own result keeps it; all of the task's equipment
        // then counts as 100%.
        if (args.Task.Result > 0)
        {
          hasAnyError = true;
          if (!StringHelper.IsNullOrWhiteSpace(args.Message))
            message = args.Message;
          else
            message = ServiceHelper.GetErrorText(args.Task.Result);

          List<Int32> equipIds = new List<Int32>();
          foreach (Int32 equipId in args.Task.Equips.Select(c => c.Id))
          {
            if (!percents.TryGetValue(equipId, out var percent) || percent != 100)
              equipIds.Add(equipId);
            percents[equipId] = 100;
          }

          if (equipIds.Count > 0)
            UpdateEquipStates(equipIds, message, ErrorIcon, message);
        }

        UpdateEnabledBarItems();
        UpdateProgressBar();
        // dsHelper runs one task per node, so the status label is refreshed only once no task is
        // running.
        if (!dsHelper.IsRunning)
          UpdateStatusLabel();
      }

      private void CleanData()
      {
        // A null id list means every row, so all state text is blanked and all error cells are set
        // to DBNull.
        UpdateEquipStates(null, string.Empty, true);
        lastTask = EquipListTaskEnum.None;
        UpdateStatusLabel();
      }

      private void CleanPercent()
      {
        percents.Clear();
      }

      private void UpdateEquipStates(List<Int32> equipIds, String stateText, Boolean clearErrors)
      {
        // clearErrors picks DBNull.Value, which empties the icon and error cells, or null, which
        // leaves them untouched.
        UpdateEquipStates(equipIds, stateText, clearErrors ? DBNull.Value : null, clearErrors ? DBNull.Value : null);
      }

      private void UpdateEquipStates(List<Int32> equipIds, String stateText, Object errorIcon = null, Object error = null)
      {
        // A null argument leaves that column unchanged, and DBNull.Value empties it. Null equipIds
        // means every row; ids with no row are dropped.
        DataRow[] rows = null;
        if (equipIds != null)
          rows = equipIds.Select(it => table.Rows.Find(it)).Where(it => it != null).ToArray();
        else
          rows = table.Rows.Cast<DataRow>().ToArray();

        BeginUpdate();
        foreach (DataRow row in rows)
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

      #region События ленты

      private void barRead_ItemClick(Object sender, ItemClickEventArgs e)
      {
        // While a task is running, a new read is ignored. Read-all targets every row, other read
        // buttons target the selected rows, and their states and errors are cleared first.
        if (IsRunning)
          return;

        Int32[] equipIds = null;
        if (e.Item == barReadAll)
        {
          equipIds = table.Rows.Cast<DataRow>().Select(it => it.Field<Int32>(cKey)).ToArray();

          UpdateEquipStates(null, string.Empty, true);
        }
        else
        {
          equipIds = gridView.GetSelectedRows().Select(it => gridView.GetDataRow(it)).Where(it => it != null).Select(it => it.Field<Int32>(cKey)).ToArray();

          UpdateEquipStates(equipIds.ToList(), string.Empty, true);
        }

        // Ids that do not resolve to an equipment object give null and are dropped.
        DbEquip[] dbEquips = Session.GetObjectsByKey(VspDataHelper.XpoClasses.DbEquip, equipIds, true).Cast<DbEquip>().Where(it => it != null).ToArray();

        List<DbEquip> nonGroupDbEquips = new List<DbEquip>();
        List<DbEquip> groupDbEquips = new List<DbEquip>();

        // Проверка приборов на групповое соединение
        foreach (DbEquip dbEquip in dbEquips)
        {
          // Only equipment whose group connection type has the GroupConnection capability is
          // polled; the rest is marked as skipped.
          var connectionTypeInfo = ConnectionTypeHelper.FindConnectionType(dbEquip.GroupConnectionId);
          if (connectionTypeInfo != null && connectionTypeInfo.Capability.HasFlag(ConnectionTypeCapabilityEnum.GroupConnection))
            groupDbEquips.Add(dbEquip);
          else
            nonGroupDbEquips.Add(dbEquip);
        }

        UpdateEquipStates(nonGroupDbEquips.Select(c => c.Id).ToList(), "Пропущено", false);

        // и задание на опрос групповым способом
        if (groupDbEquips.Count > 0) 
        {
          Dictionary<Int32, List<DsHelperTask>> tasks = new Dictionary<Int32, List<DsHelperTask>>();

          // Equipment is grouped by the system node of its group connection, and each node gets
          // one PollData task flagged SingleRequest. Example: equipment 1 and 2 on node 5 and
          // equipment 3 on node 7 give two tasks, keyed 5 and 7. Settings chosen through
          // barSettings are attached under "task".
          foreach (IGrouping<Int32, DbEquip> group in groupDbEquips.GroupBy(c => c.GroupConnectionId.SystemNodeId.Id))
          {
            List<DsHelperTask> nodeTasks = new List<DsHelperTask>();
            DsHelperTask task = new DsHelperTask();
            task.SystemNodeId = group.Key;
            task.Type = DsHelperTaskTypeEnum.PollData;
            task.ProcessStyle |= RequestProcessStyleEnum.SingleRequest;
            task.Equips.AddRange(group.ToList());
            if (pollDataRequestTask != null)
              task.Objects.Add("task", pollDataRequestTask);
            nodeTasks.Add(task);
            tasks.Add(group.Key, nodeTasks);
          }

          if(tasks.Count > 0)
          {
            // The error flag, the cancel flag and the percents are reset only when tasks actually
            // start.
            hasAnyError = false;
            userCancelTask = false;
            CleanPercent();
            lastTask = EquipListTaskEnum.PollData;
            dsHelper.Start(tasks);

            UpdateEnabledBarItems();
            UpdateProgressBar();
            UpdateStatusLabel();
          }
        }
      }

      private void barStop_ItemClick(Object sender, ItemClickEventArgs e)
      {
        // userCancelTask is set before stopping any running helper; only the thread-worker case
        // refreshes the UI and sets hasAnyError here, while dsHelper's Stopped handler does this
        // for polls.
        userCancelTask = true;
        if (dsHelper.IsRunning)
          dsHelper.Stop(ErrorEnum.CancelError, "Задача остановлена пользователем");
        if (tsHelper.IsRunning)
          tsHelper.Stop(false, "Задача остановлена пользователем");
        if (threadWorker.IsWork)
        {
          threadWorker.Abort(true);
          hasAnyError = true;

          UpdateEnabledBarItems();
          UpdateProgressBar();
          UpdateStatusLabel();
        }
      }

      private void barSettings_ItemClick(Object sender, ItemClickEventArgs e)
      {
        // Collects the equipment type of each piece of equipment for the settings dialog; a result
        // array with exactly one element replaces pollDataRequestTask, and any other result keeps
        // the current settings.
        EquipTypeInfo[] equipTypes = GetAllEquips().Select(dbEquip => EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)dbEquip.EquipTypeId.Code)).ToArray();
        var res = VspFormManager.OpenForm<VspFormPollDataSettings>(this, VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.Default, pollDataRequestTask, equipTypes) as object[];
        if (res != null && res.Length == 1)
          pollDataRequestTask = res[0] as DsPollDataRequestTask;
      }

      private void barCleanData_ItemClick(Object sender, ItemClickEventArgs e)
      {
        CleanData();
      }

      private void RemoveCustomPropertyColumn(int customPropertyId)
      {
        // The grid column is matched by field name; an unknown property id changes nothing.
        if (cCustomProperties.TryGetValue(customPropertyId, out var col))
        {
          var gridColumn = gridView.Columns.FirstOrDefault(it => it.FieldName == col.ColumnName);
          if (gridColumn != null)
            gridView.Columns.Remove(gridColumn);
          cCustomProperties.Remove(customPropertyId);
          table.Columns.Remove(col);
        }
      }

      /// <summary>
      /// Добавить или обновить колонку пользовательского свойства
      /// </summary>
      /// <returns>true - поле было добавлено; false - поле отредактировано</returns>
      private bool UpdateCustomPropertyColumn(DbCustomProperty customProperty)
      {
        bool add = false;
        // The field name comes from the property id, e.g. id 12 gives "CustomProperty12", and it
        // is also the grid column's FieldName.
        string fieldName = $"CustomProperty{customProperty.Id}";
        Type type = CustomPropertyHelper.GetType(customProperty);

        FormatType formatType = FormatType.None;
        string formatString = string.Empty;
        // Date-time properties are shown with a date and time format; the other types use no display format.
        if(customProperty.DataType == (int)CustomPropertyTypeEnum.DateTime)
        {
          formatType = FormatType.DateTime;
          formatString = "dd.MM.yyyy HH:mm:ss";
        }

        DataColumn col = null;
        GridColumn gridColumn = null;
        // An existing column whose data type no longer matches is taken out of the table and
        // created again below; the grid column found by name is reused and bound to the new one,
        // and add becomes true.
        if (cCustomProperties.TryGetValue(customProperty.Id, out col))
        {
          gridColumn = gridView.Columns.FirstOrDefault(it => it.FieldName == col.ColumnName);
          // Несовпадение типов - удаляем и добавляем ниже с новыми настройками
          if (col.DataType != type)
          {
            table.Columns.Remove(col);
            col = null;
          }
        }

        if (col == null)
        {
          add = true;
          col = table.AddColumn(fieldName, type, true);
          cCustomProperties[customProperty.Id] = col;
        }

        if (gridColumn == null)
          gridColumn = new GridColumn();
        gridColumn.FieldName = fieldName;
        gridColumn.Caption = customProperty.Name;
        gridColumn.Visible = true;
        gridColumn.DisplayFormat.FormatType = formatType;
        gridColumn.DisplayFormat.FormatString = formatString;
        gridColumn.OptionsFilter.AutoFilterCondition = AutoFilterCondition.Contains;
        // A grid column not yet attached to a view is added; a reused one is only updated in
        // place.
        if (gridColumn.View == null)
          gridView.Columns.Add(gridColumn);

        return add;
      }

      private void UpdateCustomPropertiesData(IEnumerable<Int32> equipIds)
      {
        // Reads the custom property values of all given equipment in one query and writes each
        // through SetEquipCustomProperty.
        var equipCustomProperties = Session.Query<DbEquipCustomProperty>().Where(it => equipIds.Contains(it.EquipId.Id)).ToList();
        foreach(var equipCustomProperty in equipCustomProperties)
        {
          SetEquipCustomProperty(equipCustomProperty);
        }
      }
      #endregion
    }
}
#endregion
