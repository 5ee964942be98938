/*
 * Shows the current user's system messages in a DevExpress grid that is fed by a virtual
 * server-mode source, which loads rows from the server in batches. OnLoadData creates the session,
 * collects the SystemMessageShowObject parameters, builds the columns and binds the source. A
 * refresh raises ConfigurationChanged, which builds a SystemMessageUserRequestHelper from the grid
 * filter and the unconfirmed-only check. MoreRows then reads batches on a worker task, and
 * AcquireInnerList gives the source SystemMessageUserRows to hold the loaded rows. Confirm and
 * delete actions commit through Session and then adjust that list and allCount locally instead of
 * reloading. OnSelectionChanged decides which menu buttons are shown.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Threading.Tasks;
using System.Diagnostics;

using DevExpress.Data;
using DevExpress.Data.Filtering;
using DevExpress.Data.Filtering.Helpers;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.DXErrorProvider;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraBars;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;

using ObvaTo;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services;
using ObvaTo.Services.Clients;

using __Size = System.Drawing.Size;
using __SizeF = System.Drawing.SizeF;

namespace ObvaTo.Forms
{
  //================================================================================================
  public class VspDataControlSystemMessageUserGrid: VspDataControlGrid
  {
    #region Properties
    /// <summary>
    /// Custom menu items built in the constructor. Each button's Tag carries a
    /// VspDataControlAction, and OnAction uses that action to pick the branch that handles the
    /// click.
    /// </summary>
    private BarButtonItem BarItemRefresh { get; set; }
    private BarButtonItem BarItemConfirm { get; set; }
    private BarButtonItem BarItemConfirmAll { get; set; }
    private BarButtonItem BarItemNextLoad { get; set; }
    private BarButtonItem BarItemNewMeasureSchemeList { get; set; }
    private BarButtonItem BarItemNewEquipList { get; set; }
    private BarButtonItem BarItemDeleteAll { get; set; }
    private BarCheckItem BarCheckOnlyNotConfirm { get; set; }
    private BarStaticItem BarItemStatus { get; set; }
    #endregion

    /// <summary>
    /// Row threshold. MoreRows keeps reading batches until it has gathered more than this many
    /// rows, and Confirm and Delete ask for another batch once the loaded list drops below it.
    /// </summary>
    private int MinCountRows = 50;
    /// <summary>
    /// Total matching rows on the server. It is read by GetCount when a new helper makes its first
    /// MoreRows call, and it drops locally when rows leave the list. It is compared with the loaded
    /// count to show NextLoad and to build the status text.
    /// </summary>
    private int allCount = 0;

    /// <summary>
    /// Columns are best-fitted only once, on the first row count change; after that the user's
    /// widths are kept.
    /// </summary>
    private bool needBestFit = true;

    // управление данными --------------
    private List<SystemMessageUserRow> SystemMessageUserRows = new List<SystemMessageUserRow>();
    /// <summary>
    /// Server-mode source bound to the grid. It is owned by components, so Dispose releases it.
    /// </summary>
    private VirtualServerModeSource virtualServerModeSource = null;
    // --------------------------------

    private RepositoryItemDateEdit repositoryDateTime = null;

    /// <summary>
    /// Set in OnLoadData. GetHelper reads it, so no helper can be built before the data is loaded.
    /// An empty list means no object status source is passed to the helper.
    /// </summary>
    private List<SystemMessageShowObject> SystemMessageObjects = null;

    private IContainer components = null;

    /// <summary>
    /// Wires the server-mode events, then replaces the base menu with message-specific buttons.
    /// Each button image is added to ImagesMenu just before the button that uses it.
    /// </summary>
    public VspDataControlSystemMessageUserGrid()
    {
      InitializeComponent();

      // --------------------
      virtualServerModeSource = new VirtualServerModeSource(components);
      // The source creates and describes rows as SystemMessageUserRow, and the grid columns bind
      // to its SystemMessage paths.
      virtualServerModeSource.RowType = typeof(SystemMessageUserRow);
      // подгрузка данных с сервера, если данных на клиенте недостаточно
      virtualServerModeSource.AcquireInnerList += DataSource_AcquireInnerList;
      // создание объекта-помощника благодаря которому мы берем данные партиями
      virtualServerModeSource.ConfigurationChanged += VirtualServerModeSource_ConfigurationChanged;
      // загрузка данных
      virtualServerModeSource.MoreRows += DataSource_MoreRows;

      // Supplies the distinct values shown in column filter drop-downs, taken from the server
      // rather than only from the loaded rows.
      virtualServerModeSource.GetUniqueValues += VirtualServerModeSource_GetUniqueValues;
      // -------------------------
      repositoryDateTime = new RepositoryItemDateEdit();
      // Date cells are exported as their formatted text rather than as raw DateTime values.
      repositoryDateTime.ExportMode = ExportMode.DisplayText;
      VspFormCommonHelper.SetDateTimeFormat(repositoryDateTime, DateTimeAccuracyLevelEnum.Second);

      // если определяется позиция для вставки вручную, то перед этим нужно вызвать метод 
      // для инициализации BarManager (в противном случае - будет исключение)
      BarManager.ForceLinkCreate();

      // запретить дефолтные
      BarItemNew.Visibility = BarItemVisibility.Never;
      // New actions are hidden. BarItemOpen is kept but is given a new caption and image below for
      // the analysis form.
      BarItemNewSub.Visibility = BarItemVisibility.Never;
      BarItemOpen.Visibility = BarItemVisibility.Never;

      // BarItemRefresh
      ImagesMenu.AddImage(ObvaTo.Forms.Properties.Resources.MessageReload_16x16);
      // Count - 1 is the index of the image added on the previous line, so each AddImage call must
      // come right before its button.
      BarItemRefresh = new BarButtonItem(BarManager, "Обновить", ImagesMenu.Images.Count - 1);
      // ActionType Unknown with a string key sends the click to the matching UserObject branch in
      // OnAction.
      BarItemRefresh.Tag = new VspDataControlAction(VspDataControlActionEnum.Unknown, "Refresh");
      BarItemRefresh.ItemClick += BarMenuItemClick;
      BarItemRefresh.ItemShortcut = new BarShortcut(Keys.F5);

      // BarItemNextLoad
      ImagesMenu.AddImage(ObvaTo.Forms.Properties.Resources.MessageLoadNext_16x16);
      // The format string has no placeholder, so the caption stays fixed whatever the batch count
      // is.
      BarItemNextLoad = new BarButtonItem(BarManager, string.Format("Загрузить следующие записи", SystemMessageUserRequestHelper.SelectBatchCount), ImagesMenu.Images.Count - 1);
      BarItemNextLoad.Tag = new VspDataControlAction(VspDataControlActionEnum.Unknown, "NextLoad");
      BarItemNextLoad.ItemClick += BarMenuItemClick;
      // F3 loads the next batch, just as the button does.
      BarItemNextLoad.ItemShortcut = new BarShortcut(Keys.F3);

      // Open is reused to launch the analysis form for a single selected message.
      BarItemOpen.Caption = "Анализ";
      BarItemOpen.ImageOptions.Image = ObvaTo.Forms.Properties.Resources.Menu_Analysis_16x16;

      // BarItemConfirm
      ImagesMenu.AddImage(ObvaTo.Forms.Properties.Resources.MessageAcknowledge_16x16);
      BarItemConfirm = new BarButtonItem(BarManager, "Квитировать", ImagesMenu.Images.Count - 1);
      BarItemConfirm.Tag = new VspDataControlAction(VspDataControlActionEnum.Unknown, "Confirm");
      BarItemConfirm.ItemClick += BarMenuItemClick;

      // BarItemConfirmAll
      ImagesMenu.AddImage(ObvaTo.Forms.Properties.Resources.MessagesAcknowledge_16x16);
      BarItemConfirmAll = new BarButtonItem(BarManager, "Квитировать все записи", ImagesMenu.Images.Count - 1);
      BarItemConfirmAll.Tag = new VspDataControlAction(VspDataControlActionEnum.Unknown, "ConfirmAll");
      BarItemConfirmAll.ItemClick += BarMenuItemClick;

      // BarItemDelete.ImageIndex
      ImagesMenu.AddImage(ObvaTo.Forms.Properties.Resources.MessageReset_16x16);
      // Delete keeps the base ItemDelete action and only gets a new image.
      BarItemDelete.ImageIndex = ImagesMenu.Images.Count - 1;

      // BarItemDeleteAll
      ImagesMenu.AddImage(ObvaTo.Forms.Properties.Resources.MessagesReset_16x16);
      BarItemDeleteAll = new BarButtonItem(BarManager, "Удалить все записи", ImagesMenu.Images.Count - 1);
      BarItemDeleteAll.Tag = new VspDataControlAction(VspDataControlActionEnum.Unknown, "DeleteAll");
      BarItemDeleteAll.ItemClick += BarMenuItemClick;

      // BarItemNewMeasureSchemeList
      ImagesMenu.InsertImage(ObvaTo.Forms.Properties.Resources.EquipType_ListOfMeasureSchemes_16x16, "EquipType_ListOfMeasureSchemes_16x16", typeof(Properties.Resources), ImagesMenu.Images.Count);
      // Inserting at Images.Count appends the image, so Count - 1 again points at it.
      BarItemNewMeasureSchemeList = new BarButtonItem(BarManager, "Создать список точек учета", ImagesMenu.Images.Count - 1);
      // ItemNew actions carry the type to create. OnAction tells the two list buttons apart by
      // comparing e.BarItem.
      BarItemNewMeasureSchemeList.Tag = new VspDataControlAction(VspDataControlActionEnum.ItemNew, typeof(DbMeasureSchemeList));
      BarItemNewMeasureSchemeList.ItemClick += BarMenuItemClick;

      // BarItemNewEquipList
      ImagesMenu.InsertImage(ObvaTo.Forms.Properties.Resources.EquipType_ListOfEquips_16x16, "EquipType_ListOfEquips_16x16", typeof(Properties.Resources), ImagesMenu.Images.Count);
      BarItemNewEquipList = new BarButtonItem(BarManager, "Создать список приборов", ImagesMenu.Images.Count - 1);
      BarItemNewEquipList.Tag = new VspDataControlAction(VspDataControlActionEnum.ItemNew, typeof(DbEquipList));
      BarItemNewEquipList.ItemClick += BarMenuItemClick;

      // BarCheckOnlyNotConfirm
      BarCheckOnlyNotConfirm = new BarCheckItem();
      BarCheckOnlyNotConfirm.Caption = "Не квитированные";
      // Starts checked, so the first load shows only unconfirmed messages.
      BarCheckOnlyNotConfirm.Checked = true;
      BarCheckOnlyNotConfirm.Tag = new VspDataControlAction(VspDataControlActionEnum.Unknown, "OnlyNotConfirm");
      // Toggling the check is routed through the click handler, and the OnlyNotConfirm branch
      // reloads the data with a helper built for the new state.
      BarCheckOnlyNotConfirm.CheckedChanged += BarMenuItemClick;
      BarCheckOnlyNotConfirm.CheckBoxVisibility = CheckBoxVisibility.BeforeText;

      // -- MenuBar ----
      MenuBar.ItemLinks.Clear();
      // The toolbar holds the unconfirmed-only check but not the two list-creation buttons. The
      // popup menu holds those two buttons but not the check.
      MenuBar.ItemLinks.AddRange(new BarItem[]
      {
        BarItemRefresh, BarItemNextLoad,
        BarItemOpen, BarItemConfirm, BarItemConfirmAll, BarItemDelete, BarItemDeleteAll,
        BarItemFilter, BarCheckOnlyNotConfirm
      });

      MenuPopup.ItemLinks.Clear();
      MenuPopup.ItemLinks.AddRange(new BarItem[]
      {
        BarItemRefresh, BarItemNextLoad,
        BarItemOpen, BarItemConfirm, BarItemConfirmAll, BarItemDelete, BarItemDeleteAll, BarItemNewMeasureSchemeList, BarItemNewEquipList,
        BarItemFilter
      });

      RegBarGroupItemLink(BarItemRefresh, BarItemNextLoad);
      RegBarGroupItemLink(BarItemOpen, BarItemConfirm, BarItemConfirmAll, BarItemDelete, BarItemDeleteAll);
      RegBarGroupItemLink(BarItemFilter, BarCheckOnlyNotConfirm);
      RegBarGroupItemLink(BarItemNewMeasureSchemeList, BarItemNewEquipList);

      // -- BarStatusText ----
      BarItemStatus = new BarStaticItem { Alignment = BarItemLinkAlignment.Right, Caption = "Выделено", TextAlignment = StringAlignment.Near };
      // The status bar shows the selection and count text kept up to date by UpdateStatusCounts.
      StatusBar.Visible = true;
      StatusBar.ItemLinks.Add(BarItemStatus);

      // печать
      vspPrintHelper1.CreateMenu(MenuBar);

      // The mobile build uses large SVG icons in place of the 16x16 images.
      if (VspGlobal.ApplicationType == VspApplicationEnum.Mobile)
      {
        BarManager.Controller.PropertiesBar.LargeIcons = true;
        BarItemFilter.ImageOptions.SvgImage = ObvaTo.Forms.Properties.Resources.Common_Filter;
        BarItemRefresh.ImageOptions.SvgImage = ObvaTo.Forms.Properties.Resources.Common_MailClose_Reload;
        BarItemNextLoad.ImageOptions.SvgImage = ObvaTo.Forms.Properties.Resources.Common_MailClose_LoadNext;
        BarItemConfirm.ImageOptions.SvgImage = ObvaTo.Forms.Properties.Resources.Common_MailClose_Acknowledge;
        BarItemConfirmAll.ImageOptions.SvgImage = ObvaTo.Forms.Properties.Resources.Common_MailCloseAll_Acknowledge;
        BarItemDelete.ImageOptions.SvgImage = ObvaTo.Forms.Properties.Resources.Common_MailClose_Reset;
        BarItemDeleteAll.ImageOptions.SvgImage = ObvaTo.Forms.Properties.Resources.Common_MailCloseAll_Reset;
      }
    }

    /// <summary>
    /// Creates the session lazily, once. Confirm, Delete, ConfirmAll, DeleteAll and the analysis
    /// checks all share it.
    /// </summary>
    protected override void OnCreateSession()
    {
      if (Session == null)
      {
        Session = VspClient.Default.CreateUnitOfWork(true);
      }
    }

    /// <summary>
    /// UpdateData refreshes only when IsDataLoaded is already true, so on a first load this call
    /// does nothing; the flag is set after it.
    /// </summary>
    protected override void OnLoadData()
    {
      OnCreateSession();

      // Only SystemMessageShowObject entries are kept from the form parameters; other object types
      // are ignored.
      SystemMessageObjects = Params.Objects.OfType<SystemMessageShowObject>().ToList();

      InitGrid();
      UpdateData();

      IsDataLoaded = true;
    }

    public override void OnFormLoad()
    {
      // nothing
    }

    private void InitGrid()
    {
      // Best fit measures at most 100 rows. User sorting is off, so rows keep the order in which
      // the helper returns them.
      GridView.BestFitMaxRowCount = 100;
      GridView.OptionsCustomization.AllowSort = false;

      // --------------
      var col = GridView.Columns.AddVisible("SystemMessage.TimeRecive", "Получение");
      col.DisplayFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
      col.DisplayFormat.FormatString = VspGlobal.DateTimeFormats[DateTimeAccuracyLevelEnum.Second].ViewFormat;
      col.ColumnEdit = repositoryDateTime;

      GridView.Columns.AddVisible("SystemMessage.ObjectTypeText", "Тип объекта");
      GridView.Columns.AddVisible("SystemMessage.ObjectText", "Объект");
      GridView.Columns.AddVisible("SystemMessage.Message", "Сообщение");
      GridView.Columns.AddVisible("SystemMessage.Status", "Статус");
      col = GridView.Columns.AddVisible("SystemMessage.TimeEvent", "Возникновение");
      col.DisplayFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
      col.DisplayFormat.FormatString = VspGlobal.DateTimeFormats[DateTimeAccuracyLevelEnum.Second].ViewFormat;
      col.ColumnEdit = repositoryDateTime;

      GridView.Columns.AddVisible("SystemMessage.SourceText", "Источник");
      // --------------

      InternalGridControl.DataSource = virtualServerModeSource;
      // colorize
      GridView.RowCellStyle += GridView_RowCellStyle;
      // data count
      GridView.RowCountChanged += GridView_RowCountChanged;
    }

    /// <summary>
    /// Unconfirmed messages are drawn in the not-confirmed text color. Negative row handles, such
    /// as group rows, are skipped because they have no data row.
    /// </summary>
    private void GridView_RowCellStyle(object sender, RowCellStyleEventArgs e)
    {
      var view = sender as GridView;
      if (e.RowHandle >= 0)
      {
        SystemMessageUserRow row = view.GetRow(e.RowHandle) as SystemMessageUserRow;

        if (row != null && !row.IsConfirm)
        {
          e.Appearance.ForeColor = VspFormCommonHelper.ColorTextNotConfirm;
        }
      }
    }

    /// <summary>
    /// Routes menu actions. Base actions are matched by ActionType, and custom buttons are matched
    /// by the string in UserObject.
    /// </summary>
    protected override void OnAction(VspDataControlActionEventArgs e)
    {
      switch (e.Action.ActionType)
      {
        case VspDataControlActionEnum.ItemDelete:
          // Delete shows its own prompt and does nothing when the selection is empty.
          var selRows = GetSelectedRows<SystemMessageUserRow>().ToList();
          Delete(selRows);

          // Forces the shared status info to update after messages change, and the same call
          // follows each confirm and delete.
          StatusInfo.Default.ForseUpdate();
          break;

        case VspDataControlActionEnum.Unknown:
          if (Equals(e.Action.UserObject, "Refresh"))
          {
            UpdateData();
          }
          else if (Equals(e.Action.UserObject, "OnlyNotConfirm"))
          {
            UpdateData();
          }
          else if (Equals(e.Action.UserObject, "NextLoad"))
          {
            // Asks the source for the next batch, which raises DataSource_MoreRows with the
            // current helper.
            GridView.DataController.QueryMoreRows(0);
          }
          else if (Equals(e.Action.UserObject, "Confirm"))
          {
            // Only unconfirmed rows in the selection are passed on. If all of them are already
            // confirmed, Confirm receives an empty list and does nothing.
            var notConfirmedRows = GetSelectedRows<SystemMessageUserRow>().Where(it => !it.IsConfirm).ToList();
            Confirm(notConfirmedRows);

            StatusInfo.Default.ForseUpdate();
          }
          else if (Equals(e.Action.UserObject, "ConfirmAll"))
          {
            if (XtraMessageBox.Show(ParentForm, "Вы действительно хотите квитировать все записи?", VspFormManager.AppCaptionName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
              // forceOnlyNotConfirm makes the helper target unconfirmed messages even when the
              // check is off.
              var helper = GetHelper(null, true);
              helper.ConfirmAll(Session);

              StatusInfo.Default.ForseUpdate();

              // After a bulk operation the whole list is reloaded, because the local rows no
              // longer match the server.
              UpdateData();
            }
          }
          else if (Equals(e.Action.UserObject, "DeleteAll"))
          {
            if (XtraMessageBox.Show(ParentForm, "Вы действительно хотите удалить все записи?", VspFormManager.AppCaptionName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
              // DeleteAll follows the check: with it on, the helper targets unconfirmed messages,
              // and with it off, all of them.
              var helper = GetHelper(null, false);
              helper.DeleteAll(Session);

              StatusInfo.Default.ForseUpdate();

              UpdateData();
            }
          }
          break;

        case VspDataControlActionEnum.ItemNew:
          if (e.BarItem == BarItemNewMeasureSchemeList)
          {
            // The right and the selection are checked again here with the same conditions
            // OnSelectionChanged uses. If either fails, the action stops without a message.
            if (!VspClient.Default.UserRights.Allow(UserRightEnum.EDIT_LIST_PT))
            {
              break;
            }

            var sel = new VspSelectedData(from it in GetSelectedRows<SystemMessageUserRow>() select it.SystemMessage);
            if (!sel.HasAnyMeasureScheme)
            {
              break;
            }

            VspFormManager.OpenForm<VspFormMeasureSchemeList>(VspFormManager.MainForm, VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.New, sel);
          }
          else if (e.BarItem == BarItemNewEquipList)
          {
            if (!VspClient.Default.UserRights.Allow(UserRightEnum.EquipList))
            {
              break;
            }

            var sel = new VspSelectedData(from it in GetSelectedRows<SystemMessageUserRow>() select it.SystemMessage);
            if (!sel.HasAnyEquip)
            {
              break;
            }

            VspFormManager.OpenForm<VspFormEquipList>(VspFormManager.MainForm, VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.New, sel);
          }
          break;

        case VspDataControlActionEnum.ItemOpen:
          {
            var sel = GetSelectedRows<SystemMessageUserRow>();
            // Analysis opens only for exactly one selected row. With zero or several rows, nothing
            // happens.
            if (sel.Length == 1)
            {
              AnalysisFormHelper.OpenAnalysisForm(Session, sel[0].SystemMessage, sel[0].SystemMessage, sel[0].SystemMessage.TimeEvent, null, sel[0].SystemMessage.Source);
            }
          }
          break;
      }
    }

    /// <summary>
    /// After the user agrees, marks the rows confirmed on the server, then updates the local list
    /// so no reload is needed.
    /// </summary>
    private void Confirm(List<SystemMessageUserRow> rows)
    {
      if (rows.Count > 0)
      {
        if (XtraMessageBox.Show(ParentForm, "Вы действительно хотите квитировать записи?", VspFormManager.AppCaptionName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
        {
          Session.GetSystemTimeOffset();

          // Loads the database objects by the rows' Id values, so the change is made on fresh
          // server objects rather than on the grid rows.
          var objects = Session.GetObjectsByKeys<DbSystemMessageUser>((from it in rows select it.Id).ToArray(), false, true).ToList();

          objects.ForEach(it =>
          {
            it.IsConfirm = true;
          });
          Session.CommitChanges();

          // выделение, распоследнее в списке ?
          var selectedIds = GridView.GetSelectedRows();
          // --------------

          BeginUpdate();

          // With the unconfirmed-only filter on, confirmed rows leave the view and the total. For
          // example, with 60 loaded and 200 in total, confirming 15 leaves 45 of 185, and since 45
          // < 50 another batch is requested. With the filter off, the rows stay and only their
          // flag changes, which repaints them.
          if (BarCheckOnlyNotConfirm.Checked)
          {
            allCount -= rows.Count;
            SystemMessageUserRows.RemoveAll(it => rows.Contains(it));
          }
          else
          {
            rows.ForEach(it =>
            {
              it.IsConfirm = true;
            });
          }

          if (SystemMessageUserRows.Count < MinCountRows)
          {
            GridView.DataController.QueryMoreRows(0);
          }

          EndUpdate();

          // Selection is restored only when the rows stayed in place, because after a removal the
          // old handles would point at other rows.
          if (!BarCheckOnlyNotConfirm.Checked)
          {
            SetSelected(selectedIds);
          }
        }
      }
    }

    /// <summary>
    /// Deletes the selected messages on the server, then removes them from the loaded list and the
    /// total in the same way as a filtered confirm.
    /// </summary>
    private void Delete(List<SystemMessageUserRow> rows)
    {
      if (rows.Count > 0)
      {
        if (XtraMessageBox.Show(ParentForm, "Вы действительно хотите удалить записи?", VspFormManager.AppCaptionName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
        {
          var objects = Session.GetObjectsByKeys<DbSystemMessageUser>((from it in rows select it.Id).ToArray(), false, true).ToList();
          objects.ForEach(it => { it.Delete(); });
          Session.CommitChanges();

          BeginUpdate();

          allCount -= rows.Count;
          SystemMessageUserRows.RemoveAll(it => rows.Contains(it));

          if (SystemMessageUserRows.Count < MinCountRows)
          {
            GridView.DataController.QueryMoreRows(0);
          }

          EndUpdate();
        }
      }
    }

    protected override void OnSelectionChanged(VspDataControlSelectionChangedEventArgs e)
    {
      // Refreshes the status text, then works out which buttons to show from the current selection
      // and the loaded rows.
      UpdateStatusCounts();

      // ------------------
      bool barNextLoadVisible = false;

      bool barConfirmVisible = false;
      bool barConfirmAllVisible = false;
      bool barDeleteVisible = false;
      bool barDeleteAllVisible = false;

      bool barNewSchemePointsListVisible = false;
      bool barNewEquipListVisible = false;
      bool barOpenAnalysis = false;

      // all
      barNextLoadVisible = SystemMessageUserRows.Count < allCount;

      // selected
      var rows = GetSelectedRows<SystemMessageUserRow>();

      // BarItemConfirm
      if (rows.Any(it => { return !it.IsConfirm; }))
      {
        barConfirmVisible = true;
      }

      // BarItemConfirmAll
      if (SystemMessageUserRows.Any(it => { return !it.IsConfirm; }))
      {
        barConfirmAllVisible = true;
      }

      // BarItemDelete
      if (rows.Any())
      {
        barDeleteVisible = true;
      }

      // BarItemDeleteAll
      if (SystemMessageUserRows.Any())
      {
        barDeleteAllVisible = true;
      }

      // BarItemNewMeasureSchemeList
      // BarItemNewEquipList
      var sel = new VspSelectedData(rows.Select(it => { return it.SystemMessage; }));
      // The list-creation buttons are shown only outside the mobile build, when the user has the
      // right and the selection refers to at least one measure scheme or equipment item.
      barNewSchemePointsListVisible = VspGlobal.ApplicationType != VspApplicationEnum.Mobile && VspClient.Default.UserRights.Allow(UserRightEnum.EDIT_LIST_PT) && sel.HasAnyMeasureScheme;
      barNewEquipListVisible = VspGlobal.ApplicationType != VspApplicationEnum.Mobile && VspClient.Default.UserRights.Allow(UserRightEnum.EquipList) && sel.HasAnyEquip;

      // BarItemOpen
      if (rows.Length == 1 && AnalysisFormHelper.AllowOpenAnalysisForm(Session, rows[0].SystemMessage, rows[0].SystemMessage))
      {
        barOpenAnalysis = true;
      }

      e.BarSettings[BarItemNextLoad] = BarSetting.SetVisibility(barNextLoadVisible);

      e.BarSettings[BarItemConfirm] = BarSetting.SetVisibility(barConfirmVisible);
      e.BarSettings[BarItemConfirmAll] = BarSetting.SetVisibility(barConfirmAllVisible);
      e.BarSettings[BarItemDelete] = BarSetting.SetVisibility(barDeleteVisible);
      e.BarSettings[BarItemDeleteAll] = BarSetting.SetVisibility(barDeleteAllVisible);

      e.BarSettings[BarItemNewMeasureSchemeList] = BarSetting.SetVisibility(barNewSchemePointsListVisible);
      e.BarSettings[BarItemNewEquipList] = BarSetting.SetVisibility(barNewEquipListVisible);
      e.BarSettings[BarItemOpen] = BarSetting.SetVisibility(barOpenAnalysis);
    }

    private void DataSource_AcquireInnerList(object sender, VirtualServerModeAcquireInnerListEventArgs e)
    {
      // The source keeps its loaded rows in this field's list, so Confirm and Delete can edit it
      // directly and counts read from it.
      e.InnerList = SystemMessageUserRows;
    }

    public void UpdateData()
    {
      // Refresh makes the source start over. It raises ConfigurationChanged, so a new helper is
      // built and its count is read again.
      if (IsDataLoaded)
      {
        virtualServerModeSource.Refresh();
      }
    }

    private void UpdateStatusCounts()
    {
      // Combines selected, loaded and total counts. An empty or whitespace text hides the status
      // item, and properties are set only when they change.
      string txt = VspFormCommonHelper.GetStatusCountText(GridView.SelectedRowsCount, SystemMessageUserRows.Count, allCount);

      if (!StringHelper.IsNullOrWhiteSpace(txt))
      {
        if (BarItemStatus.Caption != txt)
        {
          BarItemStatus.Caption = txt;
        }

        if (BarItemStatus.Visibility != BarItemVisibility.Always)
        {
          BarItemStatus.Visibility = BarItemVisibility.Always;
        }
      }
      else if (BarItemStatus.Visibility != BarItemVisibility.Never)
      {
        BarItemStatus.Visibility = BarItemVisibility.Never;
      }
    }

    private void VirtualServerModeSource_ConfigurationChanged(object sender, VirtualServerModeRowsEventArgs e)
    {
      // The filter goes through StringsTolowerCloningHelper.Process before the helper is built.
      // The helper is kept in UserData and passed to each MoreRows call for this configuration.
      e.UserData = GetHelper(StringsTolowerCloningHelper.Process(e.ConfigurationInfo.Filter));
    }

    private void DataSource_MoreRows(object sender, VirtualServerModeRowsEventArgs e)
    {
      // Runs on a worker task with its own unit of work instead of the shared Session, and cancels
      // through the source's token.
      e.RowsTask = Task.Factory.StartNew(() =>
      {
        Stopwatch stopWatch = new Stopwatch();
        stopWatch.Start();

        try
        {
          e.CancellationToken.ThrowIfCancellationRequested();
          using (var uow = VspClient.Default.CreateUnitOfWork(false))
          {
            var helper = (SystemMessageUserRequestHelper)e.UserData;
            // The total is counted once, on the first call for a new helper; later calls continue
            // paging without a recount.
            if (!helper.IsInited)
            {
              allCount = helper.GetCount(uow);
            }

            List<SystemMessageUserRow> result = new List<SystemMessageUserRow>();

            while (helper.MoreRows)
            {
              e.CancellationToken.ThrowIfCancellationRequested();

              Stopwatch cycle = new Stopwatch();
              cycle.Start();
              result.AddRange(helper.GetNextRows(uow));
              cycle.Stop();

              Console.WriteLine($"Batch Time - {cycle.Elapsed}");

              // Stops once more than MinCountRows rows are gathered. For example, if each batch
              // returned 20 rows, three batches (60 rows) would be read. It also stops when the
              // helper runs out of rows.
              if (result.Count > MinCountRows)
              {
                break;
              }
            }

            // Returns the rows and whether more remain. The helper goes back as UserData so the
            // next call continues from the same position.
            return new VirtualServerModeRowsTaskResult(result, helper.MoreRows, helper);
          }
        }
        catch (Exception)
        {
          throw;
        }
        finally
        {
          stopWatch.Stop();
          // Total time for the call is written to the console, as each batch time is inside the
          // loop.
          Console.WriteLine($"All Time - {stopWatch.Elapsed}");
        }

      }, e.CancellationToken);
    }

    private void VirtualServerModeSource_GetUniqueValues(object sender, VirtualServerModeGetUniqueValuesEventArgs e)
    {
      // A separate helper is built for the filter, so reading values does not move the paging
      // position of the grid's helper.
      SystemMessageUserRequestHelper helper = GetHelper(StringsTolowerCloningHelper.Process(e.FilterExpression));

      e.UniqueValuesTask = Task.Factory.StartNew(() =>
      {
        var expressionEvaluator = new ExpressionEvaluator(TypeDescriptor.GetProperties(typeof(SystemMessageUserRow)), e.ValuesExpression);

        using (var uow = VspClient.Default.CreateUnitOfWork(false))
        {
          HashSet<object> values = new HashSet<object>();
          // Reads whole batches until the helper is exhausted or MaxCount is reached. Because a
          // full batch is added before the check, the set can exceed MaxCount.
          while (helper.MoreRows && values.Count < e.MaxCount)
          {
            e.CancellationToken.ThrowIfCancellationRequested();

            Stopwatch cycle = new Stopwatch();
            cycle.Start();
            var rows = helper.GetNextRows(uow);
            cycle.Stop();

            Console.WriteLine($"Batch Time - {cycle.Elapsed}");

            foreach (var row in rows)
            {
              values.Add(expressionEvaluator.Evaluate(row));
            }
          }

          // Distinct values are returned in sorted order for the filter drop-down.
          return values.OrderBy(it => { return it; }).ToArray();
        }
      }, e.CancellationToken);
    }

    private void GridView_RowCountChanged(object sender, EventArgs e)
    {
      // Loading or removing rows changes which buttons apply and the counts, so both are refreshed
      // here.
      RaiseSelectionChanged();

      UpdateStatusCounts();

      if (needBestFit)
      {
        needBestFit = false;
        GridView.BestFitColumns();
      }
    }

    /// <summary>
    /// Builds a request helper for the current user. It passes the object status source only when
    /// show objects were given, and limits the helper to unconfirmed messages when the check is on
    /// or when forced.
    /// </summary>
    private SystemMessageUserRequestHelper GetHelper(CriteriaOperator rowFilter = null, bool forceOnlyNotConfirm = false)
    {
      SystemMessageObjectSource objectStatusSource = null;
      if (SystemMessageObjects.Count > 0)
      {
        objectStatusSource = StatusInfo.Default.GetObjectStatusSource(SystemMessageObjects);
      }

      return new SystemMessageUserRequestHelper(VspClient.Default.UserId, BarCheckOnlyNotConfirm.Checked || forceOnlyNotConfirm, objectStatusSource, rowFilter);
    }

    protected override void Dispose(bool disposing)
    {
      // Disposing components also disposes the server-mode source created with it.
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Designer layout: DPI scaling, look and feel and the default size.
    /// </summary>
    private void InitializeComponent()
    {
      this.SuspendLayout();
      // 
      // VspDataControlSystemMessageUserGrid
      // 
      this.AutoScaleDimensions = new __SizeF(96F, 96F);
      this.AutoScaleMode = AutoScaleMode.Dpi;
      this.LookAndFeel.UseDefaultLookAndFeel = false;
      this.LookAndFeel.UseWindowsXPTheme = true;
      this.Name = "VspDataControlSystemMessageUserGrid";
      this.Size = new __Size(638, 504);
      this.ResumeLayout(false);
      this.PerformLayout();
    }
  }
}
