/*
 * Serves as the main ribbon window of the reader client. OnLoadData opens the session, restores
 * the find mode and poll settings, subscribes to data events and starts three loops. A worker
 * thread polls the client's data-event snapshot and calls SyncDataEvents, a one-second UI timer
 * handles reconnects and pings, and an update timer starts checks on a second worker. Changes to
 * user rows and to user objects feed UpdateMenus and UpdateNotifications, which set ribbon
 * visibility by rights and drive a repeating alert sound. Ribbon clicks open forms through
 * VspFormManager, with poll settings shared under the object key "Common.PollData.Settings".
 */
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Forms;
using ObvaTo.Services;
using ObvaTo.Services.Clients;
using ObvaTo.Services.Remote.Soft;
using DevExpress.Data.Filtering;
using DevExpress.Data.Filtering.Helpers;
using DevExpress.Utils;
using DevExpress.Xpo;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraEditors;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Media;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using ObvaTo;

namespace ObvaTo.DataReader
{
  public partial class FormMain : VspFormRibbon, ISubscriberToCollection
  {
    /// <summary>
    /// The last data-event snapshot seen. It is set in OnLoadData before the sync worker starts,
    /// because the worker reads its Age on its first pass; after that only the worker replaces it.
    /// </summary>
    DataEventInfo dataEvent;
    VspThread syncDataEventsWorker;
    uint syncDataEventsLast = VspCommonHelper.GetTickCount();
    /// <summary>
    /// Tick count of the last successful ping. Together with the client's LastActiveTime it limits
    /// pings to one per 7000 ms.
    /// </summary>
    uint pingLast = VspCommonHelper.GetTickCount();
    /// <summary>
    /// Set by workerCheckUpdates_Complete. When it is not null, barDoUpdate is shown, and this
    /// value is what that button passes to the update info form.
    /// </summary>
    CheckUpdateResponseModel lastCheckUpdateResponse;
    /// <summary>
    /// Read from the current user's notification properties in OnLoadData and again whenever user
    /// rows change. It decides whether UpdateNotifications starts the sound loop.
    /// </summary>
    bool AllowSound;
    /// <summary>
    /// Unconfirmed count from the previous UpdateNotifications call, so calls with
    /// onlyIfCountUpdate can return early when nothing changed; it starts at 0.
    /// </summary>
    int lastCountNotConfirm;

    public FormMain()
    {
      InitializeComponent();

      xtraTabbedMdiManager.ShowButtonWithDocumentList = true;

      // This worker is built in code rather than in the designer, so Dispose releases it
      // explicitly; OnLoadData starts it.
      syncDataEventsWorker = new VspThread();
      syncDataEventsWorker.ThreadName = "SyncDataEventsWorker";
      syncDataEventsWorker.Work += syncDataEventsWorker_Work;
      syncDataEventsWorker.Complete += syncDataEventsWorker_Complete;

      // Group captions and the touch selector are shown only in debug runs.
      ribbonControl2.DrawGroupCaptions = VspGlobal.IsDebug ? DefaultBoolean.Default : DefaultBoolean.False;
      ribbonControl2.OptionsTouch.ShowTouchUISelectorInQAT = VspGlobal.IsDebug;

      // The client is a shared static instance, so Dispose must remove this handler or the client
      // would keep calling into a disposed form.
      VspClient.Default.Disconnected += OnVspClient_Disconnected;
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        syncDataEventsWorker.Dispose();
        VspClient.Default.Disconnected -= OnVspClient_Disconnected;

        if (components != null)
          components.Dispose();
      }

      base.Dispose(disposing);
    }

    protected override void OnLoadData()
    {
      // The session is created first because the subscriptions and the user lookup below all use
      // it.
      Session = VspClient.Default.CreateUnitOfWork(true);
      StatusInfo.Default.Init(CancellationToken.None, false);

      VspFormManager.InitSkinMenu(barDesign);
      VspFormManager.UpdateSkinMenuIcon(barDesign);

      Program.Log.Write(VspLogMessageType.Debug, "Клиент загружен успешно");
      Text = VspFormManager.AppCaptionName;

      // Any stored value other than "Find", including a missing setting, selects find-and-poll;
      // only "Find" selects plain find.
      string findMode = Engine.FormConfiguration.GetSettingValue("FindMode", "FindAndPool");
      if (findMode == "FindAndPool" || findMode != "Find")
        barFindEquipAndPollCheck.Checked = true;
      else
        barFindEquipCheck.Checked = true;

      string pollDataSettingsXml;
      // The settings are stored as an XML string; an empty or whitespace value leaves the shared
      // key unset, so find-and-poll then starts with null settings.
      if (Engine.FormConfiguration.Settings.TryGetValue("PollDataSettings", out pollDataSettingsXml) && !pollDataSettingsXml.IsNullOrWhiteSpace())
        VspFormManager.Objects["Common.PollData.Settings"] = VspContent.FromXml<DsPollDataRequestTask>(XElement.Parse(pollDataSettingsXml));

      // The snapshot is taken under a read lock before the worker runs, so the worker syncs only
      // changes made after load.
      using (var dataEventLock = VspClient.Default.DataEvent.Read())
        dataEvent = dataEventLock.Object;

      timerDataEvent.Enabled = true;
      // DataEventToCollection receives changes to these two classes.
      VspClient.Default.SubscribeToDataEvents(Session, this, SubscriberTarget.Form, VspDataHelper.XpoClasses.DbUser);
      VspClient.Default.SubscribeToDataEvents(Session, this, SubscriberTarget.Form, VspDataHelper.XpoClasses.DbUserProperty);

      syncDataEventsWorker.Run();

      // AllowSound must be known before UpdateNotifications, which uses it to decide whether to
      // start the sound loop.
      AllowSound = UserPropertiesNotifications.FromDb(Session, Session.GetObjectByKey<DbUser>(VspClient.Default.UserId)).AllowSound;
      UpdateNotifications();
      barDoUpdate.Visibility = BarItemVisibility.Never;
      // The update button stays hidden until a check returns a response; calling the tick directly
      // runs the first check now and switches the timer to its long interval.
      timerAutoCheckUpdate_Tick(this, EventArgs.Empty);

      SubscribeToUserObjectsChanged();
      // Called once directly so the menus match the current rights before any change notification
      // arrives.
      OnUserRightsChanged();
      SubscribeToUserRightsChanged();

      // Set last: OnUpdateSkin ignores calls until this point.
      IsDataLoaded = true;
    }

    protected override void OnUserRightsChanged()
    {
      UpdateMenus();
    }

    protected override void OnFormLoaded()
    {
      VspFormManager.OpenForm<VspFormEquipsV2>(VspFormManager.MainForm, showType: VspFormShowTypeEnum.ModalSingle);
    }

    private void FormMain_Shown(object sender, EventArgs e)
    {
      // Starts StatusInfo, which OnLoadData initialized.
      StatusInfo.Default.Start();
    }

    private void FormMain_FormClosing(object sender, FormClosingEventArgs e)
    {
      // Stops reconnect and ping handling during shutdown and aborts an update check that is still
      // running.
      timerDataEvent.Enabled = false;

      if (workerCheckUpdates.IsWork)
        workerCheckUpdates.Abort(false);
    }

    private void FormMain_FormClosed(object sender, FormClosedEventArgs e)
    {

    }

    void OnVspClient_Disconnected(object sender, EventArgs e)
    {
      // The event may come from a non-UI thread, so the reaction is posted to the form's thread.
      if (InvokeRequired)
      {
        BeginInvoke(new Action(OnVspClientDisconnectedReaction));
        return;
      }

      OnVspClientDisconnectedReaction();
    }

    void OnVspClientDisconnectedReaction()
    {
      Program.Log.Write(VspLogMessageType.Error, "Соединение со службой приложений было разорвано.");
    }


    private void syncDataEventsWorker_Complete(object sender, VspThreadCompleteEventArgs e)
    {
    }

    /// <summary>
    /// Loops until the form is disposed or cancellation is requested. Each pass reads the client
    /// snapshot under a cancellable lock and syncs only if Age or LastTime differ. The wait after a
    /// sync is 50 times the sync time, clamped to 1500–6000 ms: a 20 ms sync gives 1000, raised to
    /// 1500; 60 ms gives 3000; 200 ms gives 10000, cut to 6000. With no change it waits 1500 ms.
    /// </summary>
    private void syncDataEventsWorker_Work(object sender, VspThreadWorkEventArgs e)
    {
      GCHelper gch = new GCHelper();
      while (!this.IsDisposed && !e.Cancel)
      {
        DataEventInfo dataEventNew;
        using (var dataEventLock = VspClient.Default.DataEvent.Read(e.CancellationToken))
          dataEventNew = dataEventLock.Object;

        // Если события изменились, то запрашиваем их.
        if ((dataEvent.Age != dataEventNew.Age) || !dataEvent.LastTime.Equals(dataEventNew.LastTime))
        {
          // The new snapshot is stored before syncing, so the next pass compares against what was
          // synced.
          dataEvent = dataEventNew;

          uint tmrStart = VspCommonHelper.GetTickCount();
          VspClient.Default.SyncDataEvents(dataEventNew);

          // Таймаут для следующего опроса зависит от длительности синхронизации
          uint tmrDiff = VspCommonHelper.GetTickCountDiff(tmrStart);
          uint tmrNext = tmrDiff * 50;
          if (VspGlobal.IsDebug)
            Console.WriteLine("{0} - SyncDataEvents {1} ms", DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss"), tmrDiff);

          if (tmrNext < 1500) tmrNext = 1500;
          else if (tmrNext > 6000) tmrNext = 6000;

          // Once cancelled, the sleep is skipped so the loop ends without delay.
          if (!e.Cancel)
          {
            e.Thread.Sleep((int)tmrNext);
            gch.Collect();
          }
        }
        else
        {
          if (!e.Cancel)
          {
          e.Thread.Sleep(1500);
          gch.Collect();
          }
        }
      }
    }

    private void timerDataEvent_Tick(object sender, EventArgs e)
    {
      // If the connection is lost, the reconnect form is offered. If the reconnected server
      // reports a different product version, the update is offered and the form closes whether or
      // not the update was run.
      if (!VspClient.Default.IsOpened)
      {
        var res = VspFormCommonHelper.TryShowReconnectForm(this);

        if (res != null && VspClient.Default.IsOpened && VspGlobal.ProductVersion != res.AuthorizationResult.ProductVersion)
        {
          if (VspFormCommonHelper.ShowUpdateQuestion(this, res))
            VspFormCommonHelper.RunUpdateClientPackage(this, res);

          Close();
          return;
        }
      }

      // Если давно не было обращения(взаимодействия) с сервером, то вызываем пинг, чтобы прояснить ситуацию с подключением
      if (VspCommonHelper.GetTickCountDiff(VspClient.Default.LastActiveTime) >= 7000 &&
        VspCommonHelper.GetTickCountDiff(pingLast) >= 7000 &&
        VspClient.Default.Ping(CancellationToken.None))
      {
        // pingLast moves only when Ping returns true, so a failed ping is retried on the next
        // one-second tick.
        pingLast = VspCommonHelper.GetTickCount();

        if (VspGlobal.IsDebug)
          Console.WriteLine("{0} - Ping", DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss"));
      }
    }

    protected override void OnUserObjectsChanged(StatusInfoEventArgs e)
    {
      // Passing true means the caption and sound change only when the unconfirmed count changed.
      UpdateNotifications(true);
    }

    private void UpdateMenus()
    {
      // Without the FindEquip right the whole button is hidden. Without the PollDataSettings right
      // the poll option is hidden and plain find is forced; the two check items share GroupIndex
      // 1, so they exclude each other.
      if (VspClient.Default.UserRights.Allow(UserRightEnum.FindEquip))
      {
        barFindEquip.SetVisibility(true);

        if (VspClient.Default.UserRights.Allow(UserRightEnum.PollDataSettings))
        {
          barFindEquipAndPollCheck.SetVisibility(true);
        }
        else
        {
          barFindEquipAndPollCheck.SetVisibility(false);
          barFindEquipCheck.Checked = true;
        }
      }
      else
        barFindEquip.SetVisibility(false);

      // The drop-down button shows the caption of whichever mode is checked.
      if (barFindEquipCheck.Checked)
        barFindEquip.Caption = barFindEquipCheck.Caption;
      else
        barFindEquip.Caption = barFindEquipAndPollCheck.Caption;

      barSystemProperty.SetVisibility(VspClient.Default.UserRights.Allow(UserRightEnum.GroupTask));
      barDataExport.SetVisibility(VspClient.Default.UserRights.Allow(UserRightEnum.ExportData));
      barDataImport.SetVisibility(VspClient.Default.UserRights.Allow(UserRightEnum.ImportData));
      barReadAsdv.SetVisibility(VspClient.Default.UserRights.Allow(UserRightEnum.ImportData));

      // This step runs after item visibility is set above. A sub-item is shown only if any of its
      // children are always visible, and a group only if any of its links are, so empty groups
      // disappear.
      foreach (RibbonPage rp in ribbonControl2.Pages)
        foreach (RibbonPageGroup rpg in rp.Groups)
        {
          foreach (BarItemLink link in rpg.ItemLinks)
            if (link.Item is BarSubItem bsi)
            {
              link.Item.SetVisibility(bsi.LinksPersistInfo.Cast<LinkPersistInfo>().Any(it => it.Item.Visibility == BarItemVisibility.Always));
            }

          rpg.Visible = rpg.ItemLinks.Any(it => it.Item.Visibility == BarItemVisibility.Always);
        }

      // The skin menu is disabled when InitSkinMenu added no entries.
      barDesign.Enabled = barDesign.ItemLinks.Count > 0;
    }

    void PlayLoopSound()
    {
      if (!timerSound.Enabled)
      {
        timerSound_Tick(null, null);
        timerSound.Start();
      }
    }

    void StopSound()
    {
      timerSound.Stop();
    }

    /// <summary>
    /// Fires every 5000 ms while the loop runs; it is also called directly with nulls to play the
    /// first alert at once.
    /// </summary>
    private void timerSound_Tick(object sender, EventArgs e)
    {
      SystemSounds.Exclamation.Play();
    }

    protected override void OnUpdateSkin()
    {
      // Skin changes before loading finishes are ignored, because the notification count needs
      // StatusInfo and the session set up in OnLoadData.
      if (!IsDataLoaded)
        return;

      VspFormManager.UpdateSkinMenuIcon(barDesign);
      UpdateNotifications();
    }

    public void UpdateNotifications(bool onlyIfCountUpdate = false)
    {
      // Counts unconfirmed messages over all equipment. With 3, the caption becomes "3 " plus the
      // noun form StringHelper picks for 3; with 0, the button is hidden and the caption reset.
      int notifCnt = StatusInfo.Default.GetCountNotConfirm(SystemMessageShowObject.AllEquips);

      if (onlyIfCountUpdate && lastCountNotConfirm == notifCnt)
        return;

      lastCountNotConfirm = notifCnt;

      if (notifCnt > 0)
      {
        barNotifications.Visibility = BarItemVisibility.Always;
        barNotifications.Caption = $"{notifCnt} {StringHelper.GetDeclension(notifCnt, "уведомление", "уведомления", "уведомлений")}";
      }
      else
      {
        barNotifications.Visibility = BarItemVisibility.Never;
        barNotifications.Caption = "Уведомления";
      }

      if (AllowSound && notifCnt > 0)
      {
        // The Enabled check keeps repeated calls from restarting the loop; the sound stops once
        // the count is 0 or sound is not allowed.
        if (!timerSound.Enabled)
        {
          timerSound_Tick(null, null);
          timerSound.Start();
        }
      }
      else
      {
        timerSound.Stop();
      }
    }

    public void DataEventToCollection(object sender, DataEventToCollectionEventArgs args)
    {
      // Collection events may arrive on any thread; the call is posted to the UI thread with the
      // same arguments.
      if (InvokeRequired)
      {
        BeginInvoke(new DataEventToCollectionEventHandler(DataEventToCollection), sender, args);
        return;
      }

      // Когда изменяется пользователь, то обновляем видимость меню
      if (args.ClassInfo == VspDataHelper.XpoClasses.DbUser || args.ClassInfo == VspDataHelper.XpoClasses.DbUserProperty)
      {
        UpdateMenus();

        // AllowSound is reloaded for the current user because these changes may include their
        // notification properties.
        AllowSound = UserPropertiesNotifications.FromDb(Session, Session.GetObjectByKey<DbUser>(VspClient.Default.UserId)).AllowSound;
        UpdateNotifications();
      }
    }

    private void barExit_ItemClick(object sender, ItemClickEventArgs e)
    {
      Close();
    }

    protected override void OnSaveConfiguration()
    {
      if (barFindEquipCheck.Checked)
        Engine.FormConfiguration.SetSettingValue("FindMode", "Find");
      else
        Engine.FormConfiguration.SetSettingValue("FindMode", "FindAndPoll");

      // The stored object must be a DsPollDataRequestTask. When none is stored, the saved XML is
      // removed so older settings do not come back on the next load.
      var pollDataSettings = VspFormManager.Objects.TryGetValue("Common.PollData.Settings", out object pollDataSettingsValue) ? (DsPollDataRequestTask)pollDataSettingsValue : null;
      if (pollDataSettings != null)
        Engine.FormConfiguration.Settings["PollDataSettings"] = pollDataSettings.ToXml().ToString();
      else
        Engine.FormConfiguration.Settings.Remove("PollDataSettings");
    }

    private void barEquips_ItemClick(object sender, ItemClickEventArgs e)
    {
      ShowEquips();
    }

    VspFormEquipsV2 ShowEquips()
    {
      // An open equipment form is reused and activated; otherwise a new one is created, and null
      // is returned if creation gave no form.
      var form = VspFormManager.Forms.OfType<VspFormEquipsV2>().FirstOrDefault();

      if (form != null)
      {
        form.Activate();
        return form;
      }

      var createRes = VspFormManager.CreateForm<VspFormEquipsV2>(VspFormManager.MainForm, VspFormShowTypeEnum.ModalSingle);

      if (createRes.Form != null)
      {
        createRes.Form.ShowWithParams();
        return createRes.Form;
      }

      return null;
    }

    void MakeVisibleEquip(int equipId)
    {
      // An unknown id does nothing. The grid is looked up only among the form's direct child
      // controls.
      var equip = Session.GetObjectByKey<DbEquip>(equipId);

      if (equip != null)
      {
        var frm = ShowEquips();

        if (frm != null)
        {
          var grid = frm.Controls.OfType<VspGridControlEquipsV2>().FirstOrDefault();

          if (grid != null)
            grid.MakeVisibleObject(equip);
        }
      }
    }

    private void barFindEquip_ItemClick(object sender, ItemClickEventArgs e)
    {
      // Both find modes need at least one server node record; without one, an error box is shown
      // instead.
      if (Session.Query<DbSystemNode>().FirstOrDefault() == null)
      {
        XtraMessageBox.Show(this, "Невозможно выполнить операцию, т.к. отсутствует описание серверов.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Error);
        return;
      }

      int? res;

      if (barFindEquipCheck.Checked)
      {
        res = VspFormCommonHelper.FindEquip(this, tsHelper);
      }
      else
      {
        var pollDataSettings = VspFormManager.Objects.TryGetValue("Common.PollData.Settings", out object pollDataSettingsValue) ? (DsPollDataRequestTask)pollDataSettingsValue : null;

        res = VspFormCommonHelper.FindAndPoll(Session, tsHelper, ref pollDataSettings);
        // Whatever FindAndPoll leaves in the variable is stored back, null included, and
        // OnSaveConfiguration then saves or drops it.
        VspFormManager.Objects["Common.PollData.Settings"] = pollDataSettings;
      }

      if (res.HasValue)
        MakeVisibleEquip(res.Value);
    }

    private void barReadAsdv_ItemClick(object sender, ItemClickEventArgs e)
    {
      if (Session.Query<DbSystemNode>().FirstOrDefault() == null)
      {
        XtraMessageBox.Show(this, "Невозможно выполнить операцию, т.к. отсутствует описание серверов.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Error);
        return;
      }

      // A returned id selects that equipment in the equipment grid.
      int? id = VspFormCommonHelper.ReadAsdv(this);

      if(id.HasValue) 
        MakeVisibleEquip(id.Value);
    }

    private void barChangeUser_ItemClick(object sender, ItemClickEventArgs e)
    {
      // The flag is set before Close so the manager can tell a user change from an exit.
      VspFormManager.NeedNewSystemEnter = true;
      Close();
    }

    private void onRunApplication_ItemClick(object sender, ItemClickEventArgs e)
    {
      string path;
      // All three service items share this handler, and the last two both launch the same setup
      // program. Any other sender is ignored.
      if (e.Item == barServiceAsdv)
        path = VspUtils.CombinePath(VspGlobal.GetPath(VspPathEnum.Programs, VspPathStoreEnum.Common), "ObvaTo.Adapters.Asdv.exe");
      else if (e.Item == barServiceAssv || e.Item == barServiceAsev)
        path = VspUtils.CombinePath(VspGlobal.GetPath(VspPathEnum.Programs, VspPathStoreEnum.Common), "ObvaTo.Adapters.Setup.exe");
      else
        return;

      if (!VspProcessHelper.Run(path))
        XtraMessageBox.Show(this, "Не удалось запустить приложение:\r\n\"" + path + "\".", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
    }

    private void barDataExport_ItemClick(object sender, ItemClickEventArgs e)
    {
      VspFormManager.OpenForm<VspFormDataExport>(this);
    }

    private void barDataImport_ItemClick(object sender, ItemClickEventArgs e)
    {
      VspFormManager.OpenForm<VspFormDataImport>(this);
    }

    private void barOpenUserPath_ItemClick(object sender, ItemClickEventArgs e)
    {
      VspFormCommonHelper.ShowFileExplorer(this, VspPathStoreEnum.UserData);
    }

    private void barOpenCommonPath_ItemClick(object sender, ItemClickEventArgs e)
    {
      VspFormCommonHelper.ShowFileExplorer(this, VspPathStoreEnum.CommonData);
    }

    private void barCheckUpdates_ItemClick(object sender, ItemClickEventArgs e)
    {
      // The configuration is reloaded on each call, so changed update settings take effect. Unlike
      // the automatic check, this one checks no rights and passes only the form and the request.
      VspGlobal.CommonConfiguration.Load();

      if (VspGlobal.CommonConfiguration.UpdateSettings.Enabled && !workerCheckUpdates.IsWork)
      {
        var request = VspFormCommonHelper.UpdateRequestCreate();
        workerCheckUpdates.Run(new object[] { this, request });
      }
    }

    /// <summary>
    /// The first call comes from OnLoadData while the timer is still disabled: it starts a check,
    /// then sets the interval to 28,800,000 ms (8 hours) and enables the timer. A check is skipped
    /// without the CheckUpdates right, when updates are disabled, or while one is already running.
    /// </summary>
    private void timerAutoCheckUpdate_Tick(object sender, EventArgs e)
    {
      if (VspClient.Default.UserRights.Allow(UserRightEnum.CheckUpdates))
      {
        VspGlobal.CommonConfiguration.Load();

        if (VspGlobal.CommonConfiguration.UpdateSettings.Enabled && !workerCheckUpdates.IsWork)
        {
          var request = VspFormCommonHelper.UpdateRequestCreate();
          workerCheckUpdates.Run(new object[] { this, request, barDoUpdate});
        }
      }

      if (!timerAutoCheckUpdate.Enabled)
      {
        timerAutoCheckUpdate.Interval = 3_600_000 * 8;
        timerAutoCheckUpdate.Enabled = true;
      }
    }

    private void barDoUpdate_ItemClick(object sender, ItemClickEventArgs e)
    {
      if(lastCheckUpdateResponse != null)
        VspFormManager.OpenForm<VspFormUpdateInfo>(this, VspFormShowTypeEnum.Alone, VspFormReasonTypeEnum.Default, lastCheckUpdateResponse);
    }

    private void workerCheckUpdates_Work(object sender, VspThreadWorkEventArgs e)
    {
      // Runs on the worker thread, using the arguments passed to Run.
      VspFormCommonHelper.UpdateRequestProcess(e);
    }

    private void workerCheckUpdates_Complete(object sender, VspThreadCompleteEventArgs e)
    {
      // The response is stored and the button is shown only when it is not null.
      barDoUpdate.Visibility = (lastCheckUpdateResponse = VspFormCommonHelper.UpdateResponseProcess(e)) != null ? BarItemVisibility.Always : BarItemVisibility.Never;
    }

    private void barNotifications_ItemClick(object sender, ItemClickEventArgs e)
    {
      VspFormManager.OpenForm<VspFormSystemMessageUser>(this, VspFormShowTypeEnum.ModalSingle, VspFormReasonTypeEnum.Default, SystemMessageShowObject.AllEquips);
    }

    private void barFindEquipCheck_CheckedChanged(object sender, ItemClickEventArgs e)
    {
      // Both mode items share this handler; it does nothing until Engine.IsDataLoaded is set.
      if (Engine.IsDataLoaded)
        UpdateMenus();
    }

    private void barSystemProperty_ItemClick(object sender, ItemClickEventArgs e)
    {
      VspFormManager.OpenForm<VspFormSystemProperty>(this);
    }

    /// <summary>
    /// Проверяем(для скрытия) пунктов быстрого доступа в меню ленты по правой кнопке мыши
    /// </summary>
    private void ribbonControl2_ShowCustomizationMenu(object sender, RibbonCustomizationMenuEventArgs e)
    {
      // Acts only on a click on empty ribbon space. Only the first menu link is checked (note the
      // break); it is hidden when its caption equals the localized ShowAbove string.
      if (e.HitInfo.HitTest == DevExpress.XtraBars.Ribbon.ViewInfo.RibbonHitTest.None)
        foreach (BarItemLink link in e.CustomizationMenu.ItemLinks)
        {
          link.Visible = link.Caption != DevExpress.XtraBars.Localization.BarLocalizer.Active.GetLocalizedString(DevExpress.XtraBars.Localization.BarString.ShowAbove);
          break;
        }
    }

    private void barSystemMessage_ItemClick(object sender, ItemClickEventArgs e)
    {
      VspFormManager.OpenForm<VspFormSystemMessage>(this, VspFormShowTypeEnum.ModalSingle, VspFormReasonTypeEnum.Default, SystemMessageShowObject.AllEquips);
    }

    private void barSystemMessageStatus_ItemClick(object sender, ItemClickEventArgs e)
    {
      VspFormManager.OpenForm<VspFormSystemMessageStatus>(this, VspFormShowTypeEnum.ModalSingle, VspFormReasonTypeEnum.Default, SystemMessageShowObject.AllEquips);
    }

    private void barSystemMessageUser_ItemClick(object sender, ItemClickEventArgs e)
    {
      // Opens the same form as the notifications button in the page header.
      VspFormManager.OpenForm<VspFormSystemMessageUser>(this, VspFormShowTypeEnum.ModalSingle, VspFormReasonTypeEnum.Default, SystemMessageShowObject.AllEquips);
    }
  }
}
