namespace ObvaTo.DataReader
{
  partial class FormMain
  {
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;
    private DevExpress.XtraBars.BarAndDockingController barAndDockingController;
    private DevExpress.XtraBars.Docking.DockManager dockManager;
    private ObvaTo.Forms.VspTabbedMdiManager xtraTabbedMdiManager;
    private DevExpress.XtraBars.Ribbon.RibbonControl ribbonControl2;
    private DevExpress.XtraBars.Ribbon.RibbonPage pageMain;
    private DevExpress.XtraBars.Ribbon.RibbonPageGroup pageMainGroup;
    private DevExpress.XtraBars.Ribbon.RibbonStatusBar ribbonStatusBar1;
    private DevExpress.XtraBars.BarButtonItem barFindEquip;
    private DevExpress.XtraBars.PopupMenu popupFindEquip;
    private DevExpress.Utils.SvgImageCollection imagesMenu;
    private System.Windows.Forms.Timer timerDataEvent;
    private VspThread workerCheckUpdates;
    private System.Windows.Forms.Timer timerAutoCheckUpdate;
    private System.Windows.Forms.Timer timerSound;
    private Services.TsHelper tsHelper;
    private DevExpress.XtraBars.BarButtonItem barDoUpdate;
    private DevExpress.XtraBars.BarButtonItem barNotifications;
    private DevExpress.XtraBars.BarCheckItem barFindEquipCheck;
    private DevExpress.XtraBars.BarCheckItem barFindEquipAndPollCheck;
    private DevExpress.XtraBars.Ribbon.RibbonPageGroup pageMainGroupView;
    private DevExpress.XtraBars.BarButtonItem barEquips;
    private DevExpress.XtraBars.BarButtonItem barExit;
    private DevExpress.XtraBars.Ribbon.RibbonPageGroup ribbonPageGroup1;
    private DevExpress.XtraBars.BarButtonItem barChangeUser;
    private DevExpress.XtraBars.BarButtonItem barReadAsdv;
    private DevExpress.XtraBars.BarButtonItem barDataExport;
    private DevExpress.XtraBars.BarButtonItem barDataImport;
    private DevExpress.XtraBars.Ribbon.RibbonPageGroup pageMainData;
    private DevExpress.XtraBars.BarSubItem barDesign;
    private DevExpress.XtraBars.BarButtonItem barSystemProperty;
    private DevExpress.XtraBars.BarButtonItem barSystemMessageStatus;
    private DevExpress.XtraBars.BarButtonItem barSystemMessageUser;
    private DevExpress.XtraBars.BarButtonItem barSystemMessage;
    private DevExpress.XtraBars.BarButtonItem barServiceAsdv;
    private DevExpress.XtraBars.BarButtonItem barServiceAssv;
    private DevExpress.XtraBars.BarButtonItem barServiceAsev;

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormMain));
      barAndDockingController = new DevExpress.XtraBars.BarAndDockingController(components);
      dockManager = new DevExpress.XtraBars.Docking.DockManager(components);
      xtraTabbedMdiManager = new ObvaTo.Forms.VspTabbedMdiManager(components);
      ribbonControl2 = new DevExpress.XtraBars.Ribbon.RibbonControl();
      barDesign = new DevExpress.XtraBars.BarSubItem();
      imagesMenu = new DevExpress.Utils.SvgImageCollection(components);
      barFindEquip = new DevExpress.XtraBars.BarButtonItem();
      popupFindEquip = new DevExpress.XtraBars.PopupMenu(components);
      barFindEquipCheck = new DevExpress.XtraBars.BarCheckItem();
      barFindEquipAndPollCheck = new DevExpress.XtraBars.BarCheckItem();
      barDoUpdate = new DevExpress.XtraBars.BarButtonItem();
      barNotifications = new DevExpress.XtraBars.BarButtonItem();
      barEquips = new DevExpress.XtraBars.BarButtonItem();
      barExit = new DevExpress.XtraBars.BarButtonItem();
      barChangeUser = new DevExpress.XtraBars.BarButtonItem();
      barReadAsdv = new DevExpress.XtraBars.BarButtonItem();
      barDataExport = new DevExpress.XtraBars.BarButtonItem();
      barDataImport = new DevExpress.XtraBars.BarButtonItem();
      barSystemProperty = new DevExpress.XtraBars.BarButtonItem();
      barSystemMessageStatus = new DevExpress.XtraBars.BarButtonItem();
      barSystemMessageUser = new DevExpress.XtraBars.BarButtonItem();
      barSystemMessage = new DevExpress.XtraBars.BarButtonItem();
      barServiceAsdv = new DevExpress.XtraBars.BarButtonItem();
      barServiceAssv = new DevExpress.XtraBars.BarButtonItem();
      barServiceAsev = new DevExpress.XtraBars.BarButtonItem();
      pageMain = new DevExpress.XtraBars.Ribbon.RibbonPage();
      pageMainGroup = new DevExpress.XtraBars.Ribbon.RibbonPageGroup();
      pageMainGroupView = new DevExpress.XtraBars.Ribbon.RibbonPageGroup();
      ribbonPageGroup1 = new DevExpress.XtraBars.Ribbon.RibbonPageGroup();
      pageMainData = new DevExpress.XtraBars.Ribbon.RibbonPageGroup();
      ribbonStatusBar1 = new DevExpress.XtraBars.Ribbon.RibbonStatusBar();
      timerDataEvent = new System.Windows.Forms.Timer(components);
      workerCheckUpdates = new VspThread(components);
      timerAutoCheckUpdate = new System.Windows.Forms.Timer(components);
      timerSound = new System.Windows.Forms.Timer(components);
      tsHelper = new Services.TsHelper(components);
      ((System.ComponentModel.ISupportInitialize)barAndDockingController).BeginInit();
      ((System.ComponentModel.ISupportInitialize)dockManager).BeginInit();
      ((System.ComponentModel.ISupportInitialize)xtraTabbedMdiManager).BeginInit();
      ((System.ComponentModel.ISupportInitialize)ribbonControl2).BeginInit();
      ((System.ComponentModel.ISupportInitialize)imagesMenu).BeginInit();
      ((System.ComponentModel.ISupportInitialize)popupFindEquip).BeginInit();
      SuspendLayout();
      // 
      // barAndDockingController
      // 
      barAndDockingController.PropertiesBar.AllowLinkLighting = false;
      barAndDockingController.PropertiesBar.LargeIcons = true;
      barAndDockingController.PropertiesBar.LargeIconsInMenu = DevExpress.Utils.DefaultBoolean.True;
      barAndDockingController.PropertiesRibbon.DefaultGlyphSize = 32;
      // 
      // dockManager
      // 
      dockManager.Controller = barAndDockingController;
      dockManager.DockingOptions.FloatOnDblClick = false;
      dockManager.DockingOptions.ShowMaximizeButton = false;
      dockManager.TopZIndexControls.AddRange(new string[] { "DevExpress.XtraBars.BarDockControl", "DevExpress.XtraBars.StandaloneBarDockControl", "System.Windows.Forms.StatusBar", "System.Windows.Forms.MenuStrip", "System.Windows.Forms.StatusStrip", "DevExpress.XtraBars.Ribbon.RibbonStatusBar", "DevExpress.XtraBars.Ribbon.RibbonControl" });
      // 
      // xtraTabbedMdiManager
      // 
      xtraTabbedMdiManager.ClosePageButtonShowMode = DevExpress.XtraTab.ClosePageButtonShowMode.InAllTabPageHeadersOutsideOfTabs;
      xtraTabbedMdiManager.Controller = barAndDockingController;
      xtraTabbedMdiManager.MdiParent = this;
      xtraTabbedMdiManager.UseFormIconAsPageImage = DevExpress.Utils.DefaultBoolean.True;
      // 
      // ribbonControl2
      // 
      ribbonControl2.AllowMinimizeRibbon = false;
      ribbonControl2.CaptionBarItemLinks.Add(barDesign);
      ribbonControl2.ExpandCollapseItem.Id = 0;
      ribbonControl2.Images = imagesMenu;
      ribbonControl2.Items.AddRange(new DevExpress.XtraBars.BarItem[] { barDesign, ribbonControl2.ExpandCollapseItem, ribbonControl2.SearchEditItem, barFindEquip, barDoUpdate, barNotifications, barFindEquipCheck, barFindEquipAndPollCheck, barEquips, barExit, barChangeUser, barReadAsdv, barDataExport, barDataImport, barSystemProperty, barSystemMessageStatus, barSystemMessageUser, barSystemMessage, barServiceAsdv, barServiceAssv, barServiceAsev });
      ribbonControl2.LargeImages = imagesMenu;
      ribbonControl2.Location = new System.Drawing.Point(0, 0);
      ribbonControl2.MaxItemId = 23;
      ribbonControl2.Name = "ribbonControl2";
      ribbonControl2.OptionsTouch.ShowTouchUISelectorInQAT = true;
      ribbonControl2.PageHeaderItemLinks.Add(barDoUpdate);
      ribbonControl2.PageHeaderItemLinks.Add(barNotifications);
      ribbonControl2.Pages.AddRange(new DevExpress.XtraBars.Ribbon.RibbonPage[] { pageMain });
      ribbonControl2.ShowApplicationButton = DevExpress.Utils.DefaultBoolean.False;
      ribbonControl2.ShowDisplayOptionsMenuButton = DevExpress.Utils.DefaultBoolean.False;
      ribbonControl2.ShowExpandCollapseButton = DevExpress.Utils.DefaultBoolean.False;
      ribbonControl2.ShowItemCaptionsInCaptionBar = true;
      ribbonControl2.ShowItemCaptionsInPageHeader = true;
      ribbonControl2.ShowToolbarCustomizeItem = false;
      ribbonControl2.Size = new System.Drawing.Size(898, 158);
      ribbonControl2.StatusBar = ribbonStatusBar1;
      ribbonControl2.Toolbar.ShowCustomizeItem = false;
      ribbonControl2.ShowCustomizationMenu += ribbonControl2_ShowCustomizationMenu;
      // 
      // barDesign
      // 
      barDesign.Caption = "Оформление";
      barDesign.Id = 15;
      barDesign.Name = "barDesign";
      barDesign.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.SmallWithText;
      // 
      // imagesMenu
      // 
      imagesMenu.ImageSize = new System.Drawing.Size(32, 32);
      imagesMenu.Add("Exit", "ObvaTo.Forms.Resources.Common.Exit.svg", "ObvaTo.Forms");
      imagesMenu.Add("SecurityKeyChange", "ObvaTo.Forms.Resources.Common.SecurityKeyChange.svg", "ObvaTo.Forms");
      imagesMenu.Add("Refresh", "ObvaTo.Forms.Resources.Common.Refresh.svg", "ObvaTo.Forms");
      imagesMenu.Add("Notification", "ObvaTo.Forms.Resources.Common.Notification.svg", "ObvaTo.Forms");
      imagesMenu.Add("Export", "ObvaTo.Forms.Resources.Common.Export.svg", "ObvaTo.Forms");
      imagesMenu.Add("Import", "ObvaTo.Forms.Resources.Common.Import.svg", "ObvaTo.Forms");
      imagesMenu.Add("Find", "ObvaTo.Forms.Resources.Common.Find.svg", "ObvaTo.Forms");
      imagesMenu.Add("ReadAsdv", "ObvaTo.Forms.Resources.Common.ReadAsdv.svg", "ObvaTo.Forms");
      imagesMenu.Add("Equip", "ObvaTo.Forms.Resources.Common.Equip.svg", "ObvaTo.Forms");
      imagesMenu.Add("Settings2", "ObvaTo.Forms.Resources.Common.Settings2.svg", "ObvaTo.Forms");
      imagesMenu.Add("MailClose", "ObvaTo.Forms.Resources.Common.MailClose.svg", "ObvaTo.Forms");
      imagesMenu.Add("MailClose_States", "ObvaTo.Forms.Resources.Common.MailClose_States.svg", "ObvaTo.Forms");
      imagesMenu.Add("MailClose_Notifications", "ObvaTo.Forms.Resources.Common.MailClose_Notifications.svg", "ObvaTo.Forms");
      imagesMenu.Add("Asdv", "ObvaTo.Forms.Resources.Application.Asdv.svg", "ObvaTo.Forms");
      imagesMenu.Add("Assv", "ObvaTo.Forms.Resources.Application.Assv.svg", "ObvaTo.Forms");
      imagesMenu.Add("Asev", "ObvaTo.Forms.Resources.Application.Asev.svg", "ObvaTo.Forms");
      // 
      // barFindEquip
      // 
      barFindEquip.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.DropDown;
      barFindEquip.Caption = "Найти прибор";
      barFindEquip.DropDownControl = popupFindEquip;
      barFindEquip.Id = 1;
      barFindEquip.ImageOptions.LargeImageIndex = 6;
      barFindEquip.Name = "barFindEquip";
      barFindEquip.ItemClick += barFindEquip_ItemClick;
      // 
      // popupFindEquip
      // 
      popupFindEquip.ItemLinks.Add(barFindEquipCheck);
      popupFindEquip.ItemLinks.Add(barFindEquipAndPollCheck);
      popupFindEquip.Name = "popupFindEquip";
      popupFindEquip.Ribbon = ribbonControl2;
      // 
      // barFindEquipCheck
      // 
      barFindEquipCheck.Caption = "Найти прибор";
      barFindEquipCheck.GroupIndex = 1;
      barFindEquipCheck.Id = 7;
      barFindEquipCheck.Name = "barFindEquipCheck";
      barFindEquipCheck.CheckedChanged += barFindEquipCheck_CheckedChanged;
      // 
      // barFindEquipAndPollCheck
      // 
      barFindEquipAndPollCheck.Caption = "Найти прибор и собрать данные";
      barFindEquipAndPollCheck.GroupIndex = 1;
      barFindEquipAndPollCheck.Id = 8;
      barFindEquipAndPollCheck.Name = "barFindEquipAndPollCheck";
      barFindEquipAndPollCheck.CheckedChanged += barFindEquipCheck_CheckedChanged;
      // 
      // barDoUpdate
      // 
      barDoUpdate.Caption = "Загрузить обновление...";
      barDoUpdate.Id = 5;
      barDoUpdate.ImageOptions.ImageIndex = 2;
      barDoUpdate.Name = "barDoUpdate";
      barDoUpdate.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.SmallWithText;
      barDoUpdate.ItemClick += barDoUpdate_ItemClick;
      // 
      // barNotifications
      // 
      barNotifications.Caption = "Уведомления";
      barNotifications.Id = 6;
      barNotifications.ImageOptions.ImageIndex = 3;
      barNotifications.Name = "barNotifications";
      barNotifications.ItemClick += barNotifications_ItemClick;
      // 
      // barEquips
      // 
      barEquips.Caption = "Приборы";
      barEquips.Id = 9;
      barEquips.ImageOptions.LargeImageIndex = 8;
      barEquips.Name = "barEquips";
      barEquips.ItemClick += barEquips_ItemClick;
      // 
      // barExit
      // 
      barExit.Caption = "Выход";
      barExit.Id = 10;
      barExit.ImageOptions.LargeImageIndex = 0;
      barExit.Name = "barExit";
      barExit.ItemClick += barExit_ItemClick;
      // 
      // barChangeUser
      // 
      barChangeUser.Caption = "Сменить пользователя";
      barChangeUser.Id = 11;
      barChangeUser.ImageOptions.LargeImageIndex = 1;
      barChangeUser.Name = "barChangeUser";
      barChangeUser.ItemClick += barChangeUser_ItemClick;
      // 
      // barReadAsdv
      // 
      barReadAsdv.Caption = "Принять данные из АСДВ";
      barReadAsdv.Id = 12;
      barReadAsdv.ImageOptions.LargeImageIndex = 7;
      barReadAsdv.Name = "barReadAsdv";
      barReadAsdv.ItemClick += barReadAsdv_ItemClick;
      // 
      // barDataExport
      // 
      barDataExport.Caption = "Экспорт данных";
      barDataExport.Id = 13;
      barDataExport.ImageOptions.LargeImageIndex = 4;
      barDataExport.Name = "barDataExport";
      barDataExport.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.Large;
      barDataExport.ItemClick += barDataExport_ItemClick;
      // 
      // barDataImport
      // 
      barDataImport.Caption = "Импорт данных";
      barDataImport.Id = 14;
      barDataImport.ImageOptions.LargeImageIndex = 5;
      barDataImport.Name = "barDataImport";
      barDataImport.ItemClick += barDataImport_ItemClick;
      // 
      // barSystemProperty
      // 
      barSystemProperty.Caption = "Системные параметры";
      barSystemProperty.Id = 16;
      barSystemProperty.ImageOptions.LargeImageIndex = 9;
      barSystemProperty.Name = "barSystemProperty";
      barSystemProperty.ItemClick += barSystemProperty_ItemClick;
      // 
      // barSystemMessageStatus
      // 
      barSystemMessageStatus.Caption = "Состояние";
      barSystemMessageStatus.Id = 17;
      barSystemMessageStatus.ImageOptions.ImageIndex = 11;
      barSystemMessageStatus.Name = "barSystemMessageStatus";
      barSystemMessageStatus.ItemClick += barSystemMessageStatus_ItemClick;
      // 
      // barSystemMessageUser
      // 
      barSystemMessageUser.Caption = "Уведомления";
      barSystemMessageUser.Id = 18;
      barSystemMessageUser.ImageOptions.ImageIndex = 12;
      barSystemMessageUser.Name = "barSystemMessageUser";
      barSystemMessageUser.ItemClick += barSystemMessageUser_ItemClick;
      // 
      // barSystemMessage
      // 
      barSystemMessage.Caption = "Журнал сообщений";
      barSystemMessage.Id = 19;
      barSystemMessage.ImageOptions.ImageIndex = 10;
      barSystemMessage.Name = "barSystemMessage";
      barSystemMessage.ItemClick += barSystemMessage_ItemClick;
      // 
      // barServiceAsdv
      // 
      barServiceAsdv.Caption = "Настройка АСДВ";
      barServiceAsdv.Description = "Настройка АСДВ";
      barServiceAsdv.Id = 20;
      barServiceAsdv.ImageOptions.ImageIndex = 13;
      barServiceAsdv.ImageOptions.LargeImageIndex = 13;
      barServiceAsdv.Name = "barServiceAsdv";
      barServiceAsdv.ItemClick += onRunApplication_ItemClick;
      // 
      // barServiceAssv
      // 
      barServiceAssv.Caption = "Настройка АССВ, АСЕВ";
      barServiceAssv.Description = "Настройка АССВ, АСЕВ";
      barServiceAssv.Id = 21;
      barServiceAssv.ImageOptions.ImageIndex = 14;
      barServiceAssv.ImageOptions.LargeImageIndex = 14;
      barServiceAssv.Name = "barServiceAssv";
      barServiceAssv.ItemClick += onRunApplication_ItemClick;
      // 
      // barServiceAsev
      // 
      barServiceAsev.Caption = "Настройка АСЕВ";
      barServiceAsev.Description = "Настройка АСЕВ";
      barServiceAsev.Id = 22;
      barServiceAsev.ImageOptions.ImageIndex = 15;
      barServiceAsev.ImageOptions.LargeImageIndex = 15;
      barServiceAsev.Name = "barServiceAsev";
      barServiceAsev.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
      barServiceAsev.ItemClick += onRunApplication_ItemClick;
      // 
      // pageMain
      // 
      pageMain.Groups.AddRange(new DevExpress.XtraBars.Ribbon.RibbonPageGroup[] { pageMainGroup, pageMainGroupView, ribbonPageGroup1, pageMainData });
      pageMain.Name = "pageMain";
      pageMain.Text = "Главная";
      // 
      // pageMainGroup
      // 
      pageMainGroup.ItemLinks.Add(barFindEquip);
      pageMainGroup.ItemLinks.Add(barReadAsdv);
      pageMainGroup.Name = "pageMainGroup";
      pageMainGroup.Text = "Основные";
      // 
      // pageMainGroupView
      // 
      pageMainGroupView.ItemLinks.Add(barEquips);
      pageMainGroupView.ItemLinks.Add(barSystemMessageStatus, true);
      pageMainGroupView.ItemLinks.Add(barSystemMessageUser);
      pageMainGroupView.ItemLinks.Add(barSystemMessage);
      pageMainGroupView.Name = "pageMainGroupView";
      pageMainGroupView.Text = "Вид";
      // 
      // ribbonPageGroup1
      // 
      ribbonPageGroup1.Alignment = DevExpress.XtraBars.Ribbon.RibbonPageGroupAlignment.Far;
      ribbonPageGroup1.ItemLinks.Add(barSystemProperty);
      ribbonPageGroup1.ItemLinks.Add(barChangeUser, true);
      ribbonPageGroup1.ItemLinks.Add(barExit, true);
      ribbonPageGroup1.Name = "ribbonPageGroup1";
      ribbonPageGroup1.Text = "Прочее";
      // 
      // pageMainData
      // 
      pageMainData.ItemLinks.Add(barDataExport);
      pageMainData.ItemLinks.Add(barDataImport);
      pageMainData.ItemLinks.Add(barServiceAsdv, true);
      pageMainData.ItemLinks.Add(barServiceAssv);
      pageMainData.ItemLinks.Add(barServiceAsev);
      pageMainData.Name = "pageMainData";
      pageMainData.Text = "Сервис";
      // 
      // ribbonStatusBar1
      // 
      ribbonStatusBar1.Location = new System.Drawing.Point(0, 475);
      ribbonStatusBar1.Name = "ribbonStatusBar1";
      ribbonStatusBar1.Ribbon = ribbonControl2;
      ribbonStatusBar1.Size = new System.Drawing.Size(898, 24);
      // 
      // timerDataEvent
      // 
      timerDataEvent.Interval = 1000;
      timerDataEvent.Tick += timerDataEvent_Tick;
      // 
      // workerCheckUpdates
      // 
      workerCheckUpdates.Priority = System.Threading.ThreadPriority.Normal;
      workerCheckUpdates.ThreadName = null;
      workerCheckUpdates.Work += workerCheckUpdates_Work;
      workerCheckUpdates.Complete += workerCheckUpdates_Complete;
      // 
      // timerAutoCheckUpdate
      // 
      timerAutoCheckUpdate.Interval = 1000;
      timerAutoCheckUpdate.Tick += timerAutoCheckUpdate_Tick;
      // 
      // timerSound
      // 
      timerSound.Interval = 5000;
      timerSound.Tick += timerSound_Tick;
      // 
      // FormMain
      // 
      AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
      AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      ClientSize = new System.Drawing.Size(898, 499);
      Controls.Add(ribbonStatusBar1);
      Controls.Add(ribbonControl2);
      IconOptions.Icon = (System.Drawing.Icon)resources.GetObject("FormMain.IconOptions.Icon");
      IconOptions.SvgImage = Properties.Resources.Application;
      IsMdiContainer = true;
      Name = "FormMain";
      Ribbon = ribbonControl2;
      StatusBar = ribbonStatusBar1;
      Text = "Меридиан. Архивный считыватель";
      FormClosing += FormMain_FormClosing;
      FormClosed += FormMain_FormClosed;
      Shown += FormMain_Shown;
      ((System.ComponentModel.ISupportInitialize)barAndDockingController).EndInit();
      ((System.ComponentModel.ISupportInitialize)dockManager).EndInit();
      ((System.ComponentModel.ISupportInitialize)xtraTabbedMdiManager).EndInit();
      ((System.ComponentModel.ISupportInitialize)ribbonControl2).EndInit();
      ((System.ComponentModel.ISupportInitialize)imagesMenu).EndInit();
      ((System.ComponentModel.ISupportInitialize)popupFindEquip).EndInit();
      ResumeLayout(false);
      PerformLayout();

    }

    #endregion
  }
}
