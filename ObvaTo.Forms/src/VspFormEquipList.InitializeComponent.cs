using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraBars;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraPrinting;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraGrid;
using System.Threading;
using DevExpress.XtraEditors;
using ObvaTo.Services;
using ObvaTo.Data;
using ObvaTo.Api;
using ObvaTo.External;

namespace ObvaTo.Forms
{
    public partial class VspFormEquipList : VspForm, ISubscriberToCollection
    {
        #region Designer

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VspFormEquipList));
            this.barGroupConnectionGroupOpSubItem = new DevExpress.XtraBars.BarSubItem();
            this.barGroupConnectTimeoutItem = new DevExpress.XtraBars.BarButtonItem();
            this.barGroupConnectTimeoutForLoRaItem = new DevExpress.XtraBars.BarButtonItem();
            this.barGroupConnectionDisconnectFlagItem = new DevExpress.XtraBars.BarButtonItem();
            this.barGroupConnectionCallModeModemItem = new DevExpress.XtraBars.BarButtonItem();
            this.barGroupConnectionCallModeVoIPItem = new DevExpress.XtraBars.BarButtonItem();
            this.barGroupConnectionCallModeSMSItem = new DevExpress.XtraBars.BarButtonItem();
            this.barGroupConnectionCallModeNoCallItem = new DevExpress.XtraBars.BarButtonItem();
            this.barManager = new DevExpress.XtraBars.BarManager(this.components);
            this.bar1 = new DevExpress.XtraBars.Bar();
            this.barReadAll = new DevExpress.XtraBars.BarButtonItem();
            this.barReadSelected = new DevExpress.XtraBars.BarButtonItem();
            this.barStop = new DevExpress.XtraBars.BarButtonItem();
            this.barSettings = new DevExpress.XtraBars.BarButtonItem();
            this.barCleanData = new DevExpress.XtraBars.BarButtonItem();
            this.barSave = new DevExpress.XtraBars.BarButtonItem();
            this.barSaveAs = new DevExpress.XtraBars.BarButtonItem();
            this.barViewReport = new DevExpress.XtraBars.BarSubItem();
            this.barMakeReports = new DevExpress.XtraBars.BarSubItem();
            this.barReportFiles = new DevExpress.XtraBars.BarButtonItem();
            this.barShowPollData = new DevExpress.XtraBars.BarButtonItem();
            this.barSetArchive = new DevExpress.XtraBars.BarButtonItem();
            this.barAnalysisMenu = new DevExpress.XtraBars.BarSubItem();
            this.barAnalysisEquipCustomizing = new DevExpress.XtraBars.BarButtonItem();
            this.barAnalysisEquipCustomizings = new DevExpress.XtraBars.BarButtonItem();
            this.barSet = new DevExpress.XtraBars.BarButtonItem();
            this.barNewSetGroup = new DevExpress.XtraBars.BarButtonItem();
            this.barSymbolScheme = new DevExpress.XtraBars.BarButtonItem();
            this.barNewSymbolSchemeGroup = new DevExpress.XtraBars.BarButtonItem();
            this.barSystemMessageStatus = new DevExpress.XtraBars.BarButtonItem();
            this.barSystemMessageUser = new DevExpress.XtraBars.BarButtonItem();
            this.barSystemMessage = new DevExpress.XtraBars.BarButtonItem();
            this.barOpenEquip = new DevExpress.XtraBars.BarButtonItem();
            this.barRemove = new DevExpress.XtraBars.BarButtonItem();
            this.barFilter = new DevExpress.XtraBars.BarButtonItem();
            this.barName = new DevExpress.XtraBars.BarEditItem();
            this.repositoryItemName = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            this.bar2 = new DevExpress.XtraBars.Bar();
            this.barStatusLabel = new DevExpress.XtraBars.BarStaticItem();
            this.barStatusProgress = new DevExpress.XtraBars.BarEditItem();
            this.repositoryItemProgressBar1 = new DevExpress.XtraEditors.Repository.RepositoryItemProgressBar();
            this.barStatusSelection = new DevExpress.XtraBars.BarStaticItem();
            this.barAndDockingController = new DevExpress.XtraBars.BarAndDockingController(this.components);
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.imageCollection = new DevExpress.Utils.ImageCollection(this.components);
            this.barStaticItem1 = new DevExpress.XtraBars.BarStaticItem();
            this.barButtonItem1 = new DevExpress.XtraBars.BarButtonItem();
            this.barServiceMenu = new DevExpress.XtraBars.BarSubItem();
            this.barServiceSetAssvControl = new DevExpress.XtraBars.BarSubItem();
            this.barServiceSetAssvControlOn = new DevExpress.XtraBars.BarButtonItem();
            this.barServiceSetAssvControlOff = new DevExpress.XtraBars.BarButtonItem();
            this.barServiceChangeAssvSettings = new DevExpress.XtraBars.BarButtonItem();
            this.barChangeAdressAssv = new DevExpress.XtraBars.BarButtonItem();
            this.barServiceSetAutoRequest = new DevExpress.XtraBars.BarSubItem();
            this.barServiceSetAutoRequestOn = new DevExpress.XtraBars.BarButtonItem();
            this.barServiceSetAutoRequestOff = new DevExpress.XtraBars.BarButtonItem();
            this.barServiceDeletePresentData = new DevExpress.XtraBars.BarButtonItem();
            this.barServiceDeletePollData = new DevExpress.XtraBars.BarButtonItem();
            this.barNewEquipList = new DevExpress.XtraBars.BarButtonItem();
            this.barGroupOperationsSubItem = new DevExpress.XtraBars.BarSubItem();
            this.barSetColdWaterItem = new DevExpress.XtraBars.BarButtonItem();
            this.barCustomPropertiesItem = new DevExpress.XtraBars.BarButtonItem();
            this.barReportCollectionItem = new DevExpress.XtraBars.BarButtonItem();
            this.barReportTimeItem = new DevExpress.XtraBars.BarButtonItem();
            this.barReportParametersItem = new DevExpress.XtraBars.BarButtonItem();
            this.barPollDataModeSwitcherItem = new DevExpress.XtraBars.BarButtonItem();
            this.barPollDataParametersItem = new DevExpress.XtraBars.BarButtonItem();
            this.comboBoxEquips = new DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox();
            this.gridControl = new VspGridControl();
            this.gridView = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.colErrorIcon = new DevExpress.XtraGrid.Columns.GridColumn();
            this.ErrorIconComboBox = new DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox();
            this.colStatusIcon = new DevExpress.XtraGrid.Columns.GridColumn();
            this.StatusIconComboBox = new DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox();
            this.colIcon = new DevExpress.XtraGrid.Columns.GridColumn();
            this.IconComboBox = new DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox();
            this.colName = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colNode = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colMeasureScheme = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colEndPoint = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colState = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colLastHourArchiveRow = new DevExpress.XtraGrid.Columns.GridColumn();
            this.PollDataInfoEditRepositoryItem = new VspPollDataInfoEditRepositoryItem();
            this.colLastDayArchiveRow = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colLastMonthArchiveRow = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colLastCurrentRowTime = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colEquipTimeSpan = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colEquipLastPollDataSource = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colNote = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colTimeCreate = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colTimeLastEdit = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colSchemeSystemTypes = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colMeasureSchemeTimeCreate = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colMeasureSchemeTimeLastEdit = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colUserNameLastEdit = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colSystemNode = new DevExpress.XtraGrid.Columns.GridColumn();
            this.toolTipController1 = new DevExpress.Utils.ToolTipController(this.components);
            this.popupMenu1 = new DevExpress.XtraBars.PopupMenu(this.components);
            this.dsHelper = new DsHelper(this.components);
            this.tsHelper = new TsHelper(this.components);
            this.vspPrintHelper1 = new VspPrintHelper(this.components);
            this.barAddSymbolScheme = new DevExpress.XtraBars.BarButtonItem();
            this.threadWorker = new ObvaTo.VspThread(this.components);
            this.timerPollDataView = new System.Windows.Forms.Timer(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.barManager)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemName)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemProgressBar1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.barAndDockingController)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imageCollection)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEquips)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ErrorIconComboBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.StatusIconComboBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.IconComboBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.PollDataInfoEditRepositoryItem)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.PollDataInfoEditRepositoryItem.CalendarTimeProperties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenu1)).BeginInit();
            this.SuspendLayout();
            // 
            // barGroupConnectionGroupOpSubItem
            // 
            this.barGroupConnectionGroupOpSubItem.Caption = "Группы подключения";
            this.barGroupConnectionGroupOpSubItem.Id = 81;
            this.barGroupConnectionGroupOpSubItem.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barGroupConnectTimeoutItem),
            new DevExpress.XtraBars.LinkPersistInfo(this.barGroupConnectTimeoutForLoRaItem),
            new DevExpress.XtraBars.LinkPersistInfo(this.barGroupConnectionDisconnectFlagItem),
            new DevExpress.XtraBars.LinkPersistInfo(this.barGroupConnectionCallModeModemItem, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barGroupConnectionCallModeVoIPItem),
            new DevExpress.XtraBars.LinkPersistInfo(this.barGroupConnectionCallModeSMSItem),
            new DevExpress.XtraBars.LinkPersistInfo(this.barGroupConnectionCallModeNoCallItem)});
            this.barGroupConnectionGroupOpSubItem.Name = "barGroupConnectionGroupOpSubItem";
            // 
            // barGroupConnectTimeoutItem
            // 
            this.barGroupConnectTimeoutItem.Caption = "Значение тайм-аута";
            this.barGroupConnectTimeoutItem.Id = 82;
            this.barGroupConnectTimeoutItem.Name = "barGroupConnectTimeoutItem";
            this.barGroupConnectTimeoutItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barGroupConnectTimeoutItem_ItemClick);
            // 
            // barGroupConnectTimeoutForLoRaItem
            // 
            this.barGroupConnectTimeoutForLoRaItem.Caption = "Значение тайм-аута (LoRa)";
            this.barGroupConnectTimeoutForLoRaItem.Id = 84;
            this.barGroupConnectTimeoutForLoRaItem.Name = "barGroupConnectTimeoutForLoRaItem";
            this.barGroupConnectTimeoutForLoRaItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barGroupConnectTimeoutForLoRaItem_ItemClick);
            // 
            // barGroupConnectionDisconnectFlagItem
            // 
            this.barGroupConnectionDisconnectFlagItem.Caption = "Флаг принудительного разрыва соединения при отсутствии задач";
            this.barGroupConnectionDisconnectFlagItem.Id = 83;
            this.barGroupConnectionDisconnectFlagItem.Name = "barGroupConnectionDisconnectFlagItem";
            this.barGroupConnectionDisconnectFlagItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barGroupConnectionDisconnectFlagItem_ItemClick);
            // 
            // barGroupConnectionCallModeModemItem
            // 
            this.barGroupConnectionCallModeModemItem.Caption = "Режим вызова через модем";
            this.barGroupConnectionCallModeModemItem.Id = 85;
            this.barGroupConnectionCallModeModemItem.Name = "barGroupConnectionCallModeModemItem";
            this.barGroupConnectionCallModeModemItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barGroupConnectionCallModeModemItem_ItemClick);
            // 
            // barGroupConnectionCallModeVoIPItem
            // 
            this.barGroupConnectionCallModeVoIPItem.Caption = "Режим вызова через VoIP";
            this.barGroupConnectionCallModeVoIPItem.Id = 86;
            this.barGroupConnectionCallModeVoIPItem.Name = "barGroupConnectionCallModeVoIPItem";
            this.barGroupConnectionCallModeVoIPItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barGroupConnectionCallModeVoIPItem_ItemClick);
            // 
            // barGroupConnectionCallModeSMSItem
            // 
            this.barGroupConnectionCallModeSMSItem.Caption = "Режим вызова через СМС";
            this.barGroupConnectionCallModeSMSItem.Id = 87;
            this.barGroupConnectionCallModeSMSItem.Name = "barGroupConnectionCallModeSMSItem";
            this.barGroupConnectionCallModeSMSItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barGroupConnectionCallModeSMSItem_ItemClick);
            // 
            // barGroupConnectionCallModeNoCallItem
            // 
            this.barGroupConnectionCallModeNoCallItem.Caption = "Режим \"Без вызова\"";
            this.barGroupConnectionCallModeNoCallItem.Id = 88;
            this.barGroupConnectionCallModeNoCallItem.Name = "barGroupConnectionCallModeNoCallItem";
            this.barGroupConnectionCallModeNoCallItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barGroupConnectionCallModeNoCallItem_ItemClick);
            // 
            // barManager
            // 
            this.barManager.AllowCustomization = false;
            this.barManager.AllowItemAnimatedHighlighting = false;
            this.barManager.AllowMoveBarOnToolbar = false;
            this.barManager.AllowQuickCustomization = false;
            this.barManager.AllowShowToolbarsPopup = false;
            this.barManager.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.bar1,
            this.bar2});
            this.barManager.Controller = this.barAndDockingController;
            this.barManager.DockControls.Add(this.barDockControlTop);
            this.barManager.DockControls.Add(this.barDockControlBottom);
            this.barManager.DockControls.Add(this.barDockControlLeft);
            this.barManager.DockControls.Add(this.barDockControlRight);
            this.barManager.Form = this;
            this.barManager.Images = this.imageCollection;
            this.barManager.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.barRemove,
            this.barSave,
            this.barSaveAs,
            this.barStaticItem1,
            this.barName,
            this.barReadAll,
            this.barReadSelected,
            this.barStop,
            this.barSettings,
            this.barCleanData,
            this.barStatusLabel,
            this.barStatusProgress,
            this.barOpenEquip,
            this.barViewReport,
            this.barMakeReports,
            this.barButtonItem1,
            this.barStatusSelection,
            this.barShowPollData,
            this.barSet,
            this.barSetArchive,
            this.barSystemMessageStatus,
            this.barSystemMessage,
            this.barServiceMenu,
            this.barServiceSetAssvControl,
            this.barServiceSetAssvControlOn,
            this.barServiceSetAssvControlOff,
            this.barServiceChangeAssvSettings,
            this.barServiceDeletePresentData,
            this.barServiceSetAutoRequest,
            this.barServiceSetAutoRequestOn,
            this.barServiceSetAutoRequestOff,
            this.barNewEquipList,
            this.barFilter,
            this.barReportFiles,
            this.barNewSymbolSchemeGroup,
            this.barSymbolScheme,
            this.barNewSetGroup,
            this.barServiceDeletePollData,
            this.barSystemMessageUser,
            this.barChangeAdressAssv,
            this.barAnalysisMenu,
            this.barAnalysisEquipCustomizings,
            this.barAnalysisEquipCustomizing,
            this.barGroupOperationsSubItem,
            this.barSetColdWaterItem,
            this.barCustomPropertiesItem,
            this.barReportCollectionItem,
            this.barReportTimeItem,
            this.barReportParametersItem,
            this.barPollDataModeSwitcherItem,
            this.barPollDataParametersItem,
            this.barGroupConnectionGroupOpSubItem,
            this.barGroupConnectTimeoutItem,
            this.barGroupConnectionDisconnectFlagItem,
            this.barGroupConnectTimeoutForLoRaItem,
            this.barGroupConnectionCallModeModemItem,
            this.barGroupConnectionCallModeVoIPItem,
            this.barGroupConnectionCallModeSMSItem,
            this.barGroupConnectionCallModeNoCallItem});
            this.barManager.MaxItemId = 89;
            this.barManager.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.comboBoxEquips,
            this.repositoryItemProgressBar1,
            this.repositoryItemName});
            this.barManager.StatusBar = this.bar2;
            // 
            // bar1
            // 
            this.bar1.BarName = "Сервис";
            this.bar1.DockCol = 0;
            this.bar1.DockRow = 0;
            this.bar1.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.bar1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barReadAll, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barReadSelected),
            new DevExpress.XtraBars.LinkPersistInfo(this.barStop),
            new DevExpress.XtraBars.LinkPersistInfo(this.barSettings, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barCleanData, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barSave, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barSaveAs),
            new DevExpress.XtraBars.LinkPersistInfo(this.barViewReport, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barMakeReports),
            new DevExpress.XtraBars.LinkPersistInfo(this.barReportFiles),
            new DevExpress.XtraBars.LinkPersistInfo(this.barShowPollData, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barSetArchive, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barAnalysisMenu, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barSet, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barNewSetGroup),
            new DevExpress.XtraBars.LinkPersistInfo(this.barSymbolScheme),
            new DevExpress.XtraBars.LinkPersistInfo(this.barNewSymbolSchemeGroup),
            new DevExpress.XtraBars.LinkPersistInfo(this.barSystemMessageStatus, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barSystemMessageUser),
            new DevExpress.XtraBars.LinkPersistInfo(this.barSystemMessage),
            new DevExpress.XtraBars.LinkPersistInfo(this.barOpenEquip, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barRemove),
            new DevExpress.XtraBars.LinkPersistInfo(this.barFilter, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barName, true)});
            this.bar1.OptionsBar.DrawBorder = false;
            this.bar1.OptionsBar.DrawDragBorder = false;
            this.bar1.Text = "Сервис";
            // 
            // barReadAll
            // 
            this.barReadAll.Caption = "Выполнить сбор и рассылку данных для всех приборов";
            this.barReadAll.Id = 33;
            this.barReadAll.ImageOptions.ImageIndex = 13;
            this.barReadAll.Name = "barReadAll";
            this.barReadAll.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barRead_ItemClick);
            // 
            // barReadSelected
            // 
            this.barReadSelected.Caption = "Выполнить сбор и рассылку данных для выделенных приборов";
            this.barReadSelected.Id = 34;
            this.barReadSelected.ImageOptions.ImageIndex = 14;
            this.barReadSelected.Name = "barReadSelected";
            this.barReadSelected.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barRead_ItemClick);
            // 
            // barStop
            // 
            this.barStop.Caption = "Остановить";
            this.barStop.Id = 35;
            this.barStop.ImageOptions.ImageIndex = 15;
            this.barStop.Name = "barStop";
            this.barStop.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barStop_ItemClick);
            // 
            // barSettings
            // 
            this.barSettings.Caption = "Настройки";
            this.barSettings.Id = 36;
            this.barSettings.ImageOptions.ImageIndex = 3;
            this.barSettings.Name = "barSettings";
            this.barSettings.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barSettings_ItemClick);
            // 
            // barCleanData
            // 
            this.barCleanData.Caption = "Очистить";
            this.barCleanData.Id = 37;
            this.barCleanData.ImageOptions.ImageIndex = 12;
            this.barCleanData.Name = "barCleanData";
            this.barCleanData.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barCleanData_ItemClick);
            // 
            // barSave
            // 
            this.barSave.Caption = "Сохранить";
            this.barSave.Id = 29;
            this.barSave.ImageOptions.ImageIndex = 0;
            this.barSave.Name = "barSave";
            this.barSave.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barSave_ItemClick);
            // 
            // barSaveAs
            // 
            this.barSaveAs.Caption = "Сохранить как...";
            this.barSaveAs.Id = 30;
            this.barSaveAs.ImageOptions.ImageIndex = 1;
            this.barSaveAs.Name = "barSaveAs";
            this.barSaveAs.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barSaveAs_ItemClick);
            // 
            // barViewReport
            // 
            this.barViewReport.Caption = "Сформировать отчет";
            this.barViewReport.Id = 41;
            this.barViewReport.ImageOptions.ImageIndex = 17;
            this.barViewReport.Name = "barViewReport";
            this.barViewReport.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionInMenu;
            // 
            // barMakeReports
            // 
            this.barMakeReports.Caption = "Сформировать отчеты";
            this.barMakeReports.Id = 42;
            this.barMakeReports.ImageOptions.ImageIndex = 18;
            this.barMakeReports.Name = "barMakeReports";
            this.barMakeReports.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionInMenu;
            // 
            // barReportFiles
            // 
            this.barReportFiles.Caption = "Сформированные отчеты";
            this.barReportFiles.Id = 63;
            this.barReportFiles.ImageOptions.ImageIndex = 29;
            this.barReportFiles.Name = "barReportFiles";
            this.barReportFiles.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barReportFiles_ItemClick);
            // 
            // barShowPollData
            // 
            this.barShowPollData.Caption = "Просмотр собранных данных";
            this.barShowPollData.Id = 46;
            this.barShowPollData.ImageOptions.ImageIndex = 19;
            this.barShowPollData.Name = "barShowPollData";
            this.barShowPollData.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barShowPollData_ItemClick);
            // 
            // barSetArchive
            // 
            this.barSetArchive.Caption = "Выполнить чтение архивов";
            this.barSetArchive.Id = 48;
            this.barSetArchive.ImageOptions.ImageIndex = 20;
            this.barSetArchive.Name = "barSetArchive";
            this.barSetArchive.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barReadArchive_ItemClick);
            // 
            // barAnalysisMenu
            // 
            this.barAnalysisMenu.Caption = "Анализ";
            this.barAnalysisMenu.Id = 70;
            this.barAnalysisMenu.ImageOptions.ImageIndex = 34;
            this.barAnalysisMenu.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barAnalysisEquipCustomizing),
            new DevExpress.XtraBars.LinkPersistInfo(this.barAnalysisEquipCustomizings)});
            this.barAnalysisMenu.Name = "barAnalysisMenu";
            this.barAnalysisMenu.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionInMenu;
            // 
            // barAnalysisEquipCustomizing
            // 
            this.barAnalysisEquipCustomizing.Caption = "Анализ настроечных параметров прибора";
            this.barAnalysisEquipCustomizing.Id = 72;
            this.barAnalysisEquipCustomizing.ImageOptions.ImageIndex = 35;
            this.barAnalysisEquipCustomizing.Name = "barAnalysisEquipCustomizing";
            this.barAnalysisEquipCustomizing.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barAnalysisEquipCustomizing_ItemClick);
            // 
            // barAnalysisEquipCustomizings
            // 
            this.barAnalysisEquipCustomizings.Caption = "Анализ настроечных параметров приборов";
            this.barAnalysisEquipCustomizings.Id = 71;
            this.barAnalysisEquipCustomizings.ImageOptions.ImageIndex = 35;
            this.barAnalysisEquipCustomizings.Name = "barAnalysisEquipCustomizings";
            this.barAnalysisEquipCustomizings.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barAnalysisEquipCustomizings_ItemClick);
            // 
            // barSet
            // 
            this.barSet.Caption = "Наборы";
            this.barSet.Id = 47;
            this.barSet.ImageOptions.ImageIndex = 23;
            this.barSet.Name = "barSet";
            this.barSet.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barSet_ItemClick);
            // 
            // barNewSetGroup
            // 
            this.barNewSetGroup.Caption = "Добавить набор на группу приборов";
            this.barNewSetGroup.Id = 66;
            this.barNewSetGroup.ImageOptions.ImageIndex = 32;
            this.barNewSetGroup.Name = "barNewSetGroup";
            this.barNewSetGroup.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barNewSetGroup_ItemClick);
            // 
            // barSymbolScheme
            // 
            this.barSymbolScheme.Caption = "Мнемосхемы";
            this.barSymbolScheme.Id = 65;
            this.barSymbolScheme.ImageOptions.ImageIndex = 30;
            this.barSymbolScheme.Name = "barSymbolScheme";
            this.barSymbolScheme.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barSymbolScheme_ItemClick);
            // 
            // barNewSymbolSchemeGroup
            // 
            this.barNewSymbolSchemeGroup.Caption = "Добавить мнемосхему на группу приборов";
            this.barNewSymbolSchemeGroup.Id = 64;
            this.barNewSymbolSchemeGroup.ImageOptions.ImageIndex = 31;
            this.barNewSymbolSchemeGroup.Name = "barNewSymbolSchemeGroup";
            this.barNewSymbolSchemeGroup.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barAddSymbolSchemeForEquipGroup_ItemClick);
            // 
            // barSystemMessageStatus
            // 
            this.barSystemMessageStatus.Caption = "Состояние";
            this.barSystemMessageStatus.Id = 49;
            this.barSystemMessageStatus.ImageOptions.ImageIndex = 21;
            this.barSystemMessageStatus.Name = "barSystemMessageStatus";
            this.barSystemMessageStatus.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barSystemMessageStatus_ItemClick);
            // 
            // barSystemMessageUser
            // 
            this.barSystemMessageUser.Caption = "Уведомления";
            this.barSystemMessageUser.Id = 68;
            this.barSystemMessageUser.ImageOptions.ImageIndex = 33;
            this.barSystemMessageUser.Name = "barSystemMessageUser";
            this.barSystemMessageUser.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barSystemMessageUser_ItemClick);
            // 
            // barSystemMessage
            // 
            this.barSystemMessage.Caption = "Журнал сообщений";
            this.barSystemMessage.Id = 50;
            this.barSystemMessage.ImageOptions.ImageIndex = 22;
            this.barSystemMessage.Name = "barSystemMessage";
            this.barSystemMessage.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barSystemMessage_ItemClick);
            // 
            // barOpenEquip
            // 
            this.barOpenEquip.Caption = "Открыть прибор";
            this.barOpenEquip.Id = 40;
            this.barOpenEquip.ImageOptions.ImageIndex = 16;
            this.barOpenEquip.Name = "barOpenEquip";
            this.barOpenEquip.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barOpenEquip_ItemClick);
            // 
            // barRemove
            // 
            this.barRemove.Caption = "Удалить из списка";
            this.barRemove.Id = 27;
            this.barRemove.ImageOptions.ImageIndex = 2;
            this.barRemove.Name = "barRemove";
            this.barRemove.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barRemove_ItemClick);
            // 
            // barFilter
            // 
            this.barFilter.Caption = "Фильтр";
            this.barFilter.Id = 62;
            this.barFilter.ImageOptions.ImageIndex = 27;
            this.barFilter.Name = "barFilter";
            this.barFilter.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barFilter_ItemClick);
            // 
            // barName
            // 
            this.barName.AutoFillWidth = true;
            this.barName.Caption = "Наименование:";
            this.barName.Edit = this.repositoryItemName;
            this.barName.EditWidth = 340;
            this.barName.Id = 32;
            this.barName.Name = "barName";
            this.barName.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.Caption;
            this.barName.EditValueChanged += new System.EventHandler(this.barName_EditValueChanged);
            // 
            // repositoryItemName
            // 
            this.repositoryItemName.AutoHeight = false;
            this.repositoryItemName.Name = "repositoryItemName";
            // 
            // bar2
            // 
            this.bar2.BarName = "Пользовательская 3";
            this.bar2.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Bottom;
            this.bar2.DockCol = 0;
            this.bar2.DockRow = 0;
            this.bar2.DockStyle = DevExpress.XtraBars.BarDockStyle.Bottom;
            this.bar2.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barStatusLabel),
            new DevExpress.XtraBars.LinkPersistInfo(this.barStatusProgress),
            new DevExpress.XtraBars.LinkPersistInfo(this.barStatusSelection)});
            this.bar2.OptionsBar.AllowQuickCustomization = false;
            this.bar2.OptionsBar.DrawDragBorder = false;
            this.bar2.OptionsBar.UseWholeRow = true;
            this.bar2.Text = "Пользовательская 3";
            // 
            // barStatusLabel
            // 
            this.barStatusLabel.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Left;
            this.barStatusLabel.Caption = "Готово";
            this.barStatusLabel.Id = 38;
            this.barStatusLabel.Name = "barStatusLabel";
            // 
            // barStatusProgress
            // 
            this.barStatusProgress.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Left;
            this.barStatusProgress.Caption = "barEditItem1";
            this.barStatusProgress.Edit = this.repositoryItemProgressBar1;
            this.barStatusProgress.EditWidth = 280;
            this.barStatusProgress.Id = 39;
            this.barStatusProgress.Name = "barStatusProgress";
            // 
            // repositoryItemProgressBar1
            // 
            this.repositoryItemProgressBar1.Name = "repositoryItemProgressBar1";
            // 
            // barStatusSelection
            // 
            this.barStatusSelection.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Right;
            this.barStatusSelection.Caption = "Выделено";
            this.barStatusSelection.Id = 44;
            this.barStatusSelection.Name = "barStatusSelection";
            // 
            // barAndDockingController
            // 
            this.barAndDockingController.PropertiesBar.AllowLinkLighting = false;
            // 
            // barDockControlTop
            // 
            this.barDockControlTop.CausesValidation = false;
            this.barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.barDockControlTop.Location = new System.Drawing.Point(0, 0);
            this.barDockControlTop.Manager = this.barManager;
            this.barDockControlTop.Size = new System.Drawing.Size(937, 24);
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.barDockControlBottom.Location = new System.Drawing.Point(0, 422);
            this.barDockControlBottom.Manager = this.barManager;
            this.barDockControlBottom.Size = new System.Drawing.Size(937, 24);
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.barDockControlLeft.Location = new System.Drawing.Point(0, 24);
            this.barDockControlLeft.Manager = this.barManager;
            this.barDockControlLeft.Size = new System.Drawing.Size(0, 398);
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.barDockControlRight.Location = new System.Drawing.Point(937, 24);
            this.barDockControlRight.Manager = this.barManager;
            this.barDockControlRight.Size = new System.Drawing.Size(0, 398);
            // 
            // imageCollection
            // 
            this.imageCollection.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("imageCollection.ImageStream")));
            this.imageCollection.InsertImage(ObvaTo.Forms.Properties.Resources.Action_Save, "Action_Save", typeof(ObvaTo.Forms.Properties.Resources), 0);
            this.imageCollection.Images.SetKeyName(0, "Action_Save");
            this.imageCollection.InsertImage(ObvaTo.Forms.Properties.Resources.Action_SaveAs, "Action_SaveAs", typeof(ObvaTo.Forms.Properties.Resources), 1);
            this.imageCollection.Images.SetKeyName(1, "Action_SaveAs");
            this.imageCollection.InsertImage(ObvaTo.Forms.Properties.Resources.Item_Delete_16x16, "Item_Delete_16x16", typeof(ObvaTo.Forms.Properties.Resources), 2);
            this.imageCollection.Images.SetKeyName(2, "Item_Delete_16x16");
            this.imageCollection.InsertImage(ObvaTo.Forms.Properties.Resources.Equip_Settings, "Equip_Settings", typeof(ObvaTo.Forms.Properties.Resources), 3);
            this.imageCollection.Images.SetKeyName(3, "Equip_Settings");
            this.imageCollection.InsertImage(ObvaTo.Forms.Properties.Resources.EquipType_Common_16x16, "EquipType_Common_16x16", typeof(ObvaTo.Forms.Properties.Resources), 4);
            this.imageCollection.Images.SetKeyName(4, "EquipType_Common_16x16");
            this.imageCollection.InsertImage(ObvaTo.Forms.Properties.Resources.EquipStatus_Ok, "EquipStatus_Ok", typeof(ObvaTo.Forms.Properties.Resources), 5);
            this.imageCollection.Images.SetKeyName(5, "EquipStatus_Ok");
            this.imageCollection.InsertImage(ObvaTo.Forms.Properties.Resources.EquipStatus_NoControl, "EquipStatus_NoControl", typeof(ObvaTo.Forms.Properties.Resources), 6);
            this.imageCollection.Images.SetKeyName(6, "EquipStatus_NoControl");
            this.imageCollection.InsertImage(ObvaTo.Forms.Properties.Resources.EquipStatus_NoData, "EquipStatus_NoData", typeof(ObvaTo.Forms.Properties.Resources), 7);
            this.imageCollection.Images.SetKeyName(7, "EquipStatus_NoData");
            this.imageCollection.InsertImage(ObvaTo.Forms.Properties.Resources.EquipStatus_Warning, "EquipStatus_Warning", typeof(ObvaTo.Forms.Properties.Resources), 8);
            this.imageCollection.Images.SetKeyName(8, "EquipStatus_Warning");
            this.imageCollection.InsertImage(ObvaTo.Forms.Properties.Resources.EquipStatus_Error, "EquipStatus_Error", typeof(ObvaTo.Forms.Properties.Resources), 9);
            this.imageCollection.Images.SetKeyName(9, "EquipStatus_Error");
            this.imageCollection.InsertImage(ObvaTo.Forms.Properties.Resources.Status_Ok, "Status_Ok", typeof(ObvaTo.Forms.Properties.Resources), OkIcon);
            this.imageCollection.Images.SetKeyName(OkIcon, "Status_Ok");
            this.imageCollection.InsertImage(ObvaTo.Forms.Properties.Resources.Status_Warning, "Status_Warning", typeof(ObvaTo.Forms.Properties.Resources), ErrorIcon);
            this.imageCollection.Images.SetKeyName(ErrorIcon, "Status_Warning");
            this.imageCollection.InsertImage(ObvaTo.Forms.Properties.Resources.Action_Clear, "Action_Clear", typeof(ObvaTo.Forms.Properties.Resources), 12);
            this.imageCollection.Images.SetKeyName(12, "Action_Clear");
            this.imageCollection.InsertImage(ObvaTo.Forms.Properties.Resources.Action_Exchange, "Action_Exchange", typeof(ObvaTo.Forms.Properties.Resources), 13);
            this.imageCollection.Images.SetKeyName(13, "Action_Exchange");
            this.imageCollection.InsertImage(ObvaTo.Forms.Properties.Resources.Action_Read, "Action_Read", typeof(ObvaTo.Forms.Properties.Resources), 14);
            this.imageCollection.Images.SetKeyName(14, "Action_Read");
            this.imageCollection.InsertImage(ObvaTo.Forms.Properties.Resources.Action_Stop, "Action_Stop", typeof(ObvaTo.Forms.Properties.Resources), 15);
            this.imageCollection.Images.SetKeyName(15, "Action_Stop");
            this.imageCollection.InsertImage(ObvaTo.Forms.Properties.Resources.Item_Edit_16x16, "Item_Edit_16x16", typeof(ObvaTo.Forms.Properties.Resources), 16);
            this.imageCollection.Images.SetKeyName(16, "Item_Edit_16x16");
            this.imageCollection.InsertImage(ObvaTo.Forms.Properties.Resources.Report_16x16, "Report_16x16", typeof(ObvaTo.Forms.Properties.Resources), 17);
            this.imageCollection.Images.SetKeyName(17, "Report_16x16");
            this.imageCollection.InsertImage(ObvaTo.Forms.Properties.Resources.EquipType_MakeReports_16x16, "EquipType_MakeReports_16x16", typeof(ObvaTo.Forms.Properties.Resources), 18);
            this.imageCollection.Images.SetKeyName(18, "EquipType_MakeReports_16x16");
            this.imageCollection.InsertImage(ObvaTo.Forms.Properties.Resources.Set_ParamArchive, "Set_ParamArchive", typeof(ObvaTo.Forms.Properties.Resources), 19);
            this.imageCollection.Images.SetKeyName(19, "Set_ParamArchive");
            this.imageCollection.InsertImage(ObvaTo.Forms.Properties.Resources.EquipType_ReadArchive_16x16, "EquipType_ReadArchive_16x16", typeof(ObvaTo.Forms.Properties.Resources), 20);
            this.imageCollection.Images.SetKeyName(20, "EquipType_ReadArchive_16x16");
            this.imageCollection.InsertImage(ObvaTo.Forms.Properties.Resources.Menu_SystemMessageStatus_16x16, "Menu_SystemMessageStatus_16x16", typeof(ObvaTo.Forms.Properties.Resources), 21);
            this.imageCollection.Images.SetKeyName(21, "Menu_SystemMessageStatus_16x16");
            this.imageCollection.InsertImage(ObvaTo.Forms.Properties.Resources.Menu_SystemMessage_16x16, "Menu_SystemMessage_16x16", typeof(ObvaTo.Forms.Properties.Resources), 22);
            this.imageCollection.Images.SetKeyName(22, "Menu_SystemMessage_16x16");
            this.imageCollection.InsertImage(ObvaTo.Forms.Properties.Resources.EquipType_Set_16x16, "EquipType_Set_16x16", typeof(ObvaTo.Forms.Properties.Resources), 23);
            this.imageCollection.Images.SetKeyName(23, "EquipType_Set_16x16");
            this.imageCollection.InsertImage(ObvaTo.Forms.Properties.Resources.Menu_Asev_16x16, "Menu_Asev_16x16", typeof(ObvaTo.Forms.Properties.Resources), 24);
            this.imageCollection.Images.SetKeyName(24, "Menu_Asev_16x16");
            this.imageCollection.InsertImage(ObvaTo.Forms.Properties.Resources.Menu_Assv_16x16, "Menu_Assv_16x16", typeof(ObvaTo.Forms.Properties.Resources), 25);
            this.imageCollection.Images.SetKeyName(25, "Menu_Assv_16x16");
            this.imageCollection.InsertImage(ObvaTo.Forms.Properties.Resources.EquipType_ListOfEquips_16x16, "EquipType_ListOfEquips_16x16", typeof(ObvaTo.Forms.Properties.Resources), 26);
            this.imageCollection.Images.SetKeyName(26, "EquipType_ListOfEquips_16x16");
            this.imageCollection.InsertImage(ObvaTo.Forms.Properties.Resources.Action_Filter_16x16, "Action_Filter_16x16", typeof(ObvaTo.Forms.Properties.Resources), 27);
            this.imageCollection.Images.SetKeyName(27, "Action_Filter_16x16");
            this.imageCollection.InsertImage(ObvaTo.Forms.Properties.Resources.Action_FilterClear_16x16, "Action_FilterClear_16x16", typeof(ObvaTo.Forms.Properties.Resources), 28);
            this.imageCollection.Images.SetKeyName(28, "Action_FilterClear_16x16");
            this.imageCollection.InsertImage(ObvaTo.Forms.Properties.Resources.Menu_ReportTasks_16x16, "Menu_ReportTasks_16x16", typeof(ObvaTo.Forms.Properties.Resources), 29);
            this.imageCollection.Images.SetKeyName(29, "Menu_ReportTasks_16x16");
            this.imageCollection.InsertImage(ObvaTo.Forms.Properties.Resources.SymbolSchemaReal_16x16, "SymbolSchemaReal_16x16", typeof(ObvaTo.Forms.Properties.Resources), 30);
            this.imageCollection.Images.SetKeyName(30, "SymbolSchemaReal_16x16");
            this.imageCollection.InsertImage(ObvaTo.Forms.Properties.Resources.SymbolSchemaGroup_16_16, "SymbolSchemaGroup_16_16", typeof(ObvaTo.Forms.Properties.Resources), 31);
            this.imageCollection.Images.SetKeyName(31, "SymbolSchemaGroup_16_16");
            this.imageCollection.InsertImage(ObvaTo.Forms.Properties.Resources.EquipType_SetGroup_16x16, "EquipType_SetGroup_16x16", typeof(ObvaTo.Forms.Properties.Resources), 32);
            this.imageCollection.Images.SetKeyName(32, "EquipType_SetGroup_16x16");
            this.imageCollection.InsertImage(ObvaTo.Forms.Properties.Resources.Menu_SystemMessageUser_16x16, "Menu_SystemMessageUser_16x16", typeof(ObvaTo.Forms.Properties.Resources), 33);
            this.imageCollection.Images.SetKeyName(33, "Menu_SystemMessageUser_16x16");
            this.imageCollection.InsertImage(ObvaTo.Forms.Properties.Resources.Menu_Analysis_16x16, "Menu_Analysis_16x16", typeof(ObvaTo.Forms.Properties.Resources), 34);
            this.imageCollection.Images.SetKeyName(34, "Menu_Analysis_16x16");
            this.imageCollection.InsertImage(ObvaTo.Forms.Properties.Resources.Menu_Analysis_EquipCustomizing_16x16, "Menu_Analysis_EquipCustomizing_16x16", typeof(ObvaTo.Forms.Properties.Resources), 35);
            this.imageCollection.Images.SetKeyName(35, "Menu_Analysis_EquipCustomizing_16x16");
            this.imageCollection.Images.SetKeyName(36, "ReportParameters_16x16");
            this.imageCollection.Images.SetKeyName(37, "PollData.png");
            // 
            // barStaticItem1
            // 
            this.barStaticItem1.Caption = "barStaticItem1";
            this.barStaticItem1.Id = 31;
            this.barStaticItem1.Name = "barStaticItem1";
            // 
            // barButtonItem1
            // 
            this.barButtonItem1.Caption = "barButtonItem1";
            this.barButtonItem1.Id = 43;
            this.barButtonItem1.Name = "barButtonItem1";
            // 
            // barServiceMenu
            // 
            this.barServiceMenu.Caption = "Дополнительно";
            this.barServiceMenu.Id = 51;
            this.barServiceMenu.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barServiceSetAssvControl),
            new DevExpress.XtraBars.LinkPersistInfo(this.barServiceChangeAssvSettings),
            new DevExpress.XtraBars.LinkPersistInfo(this.barChangeAdressAssv),
            new DevExpress.XtraBars.LinkPersistInfo(this.barServiceSetAutoRequest, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barServiceDeletePresentData, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barServiceDeletePollData)});
            this.barServiceMenu.Name = "barServiceMenu";
            // 
            // barServiceSetAssvControl
            // 
            this.barServiceSetAssvControl.Caption = "Контроль и расписание адаптера";
            this.barServiceSetAssvControl.Id = 53;
            this.barServiceSetAssvControl.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barServiceSetAssvControlOn),
            new DevExpress.XtraBars.LinkPersistInfo(this.barServiceSetAssvControlOff)});
            this.barServiceSetAssvControl.Name = "barServiceSetAssvControl";
            // 
            // barServiceSetAssvControlOn
            // 
            this.barServiceSetAssvControlOn.Caption = "Включить";
            this.barServiceSetAssvControlOn.Id = 54;
            this.barServiceSetAssvControlOn.Name = "barServiceSetAssvControlOn";
            this.barServiceSetAssvControlOn.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barServiceSetAssvControl_ItemClick);
            // 
            // barServiceSetAssvControlOff
            // 
            this.barServiceSetAssvControlOff.Caption = "Выключить";
            this.barServiceSetAssvControlOff.Id = 55;
            this.barServiceSetAssvControlOff.Name = "barServiceSetAssvControlOff";
            this.barServiceSetAssvControlOff.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barServiceSetAssvControl_ItemClick);
            // 
            // barServiceChangeAssvSettings
            // 
            this.barServiceChangeAssvSettings.Caption = "Дистанционная настройка адаптера";
            this.barServiceChangeAssvSettings.Id = 56;
            this.barServiceChangeAssvSettings.ImageOptions.ImageIndex = 25;
            this.barServiceChangeAssvSettings.Name = "barServiceChangeAssvSettings";
            this.barServiceChangeAssvSettings.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barServiceChangeAssvSettings_ItemClick);
            // 
            // barChangeAdressAssv
            // 
            this.barChangeAdressAssv.Caption = "Смена адреса сервера в адаптере";
            this.barChangeAdressAssv.Id = 69;
            this.barChangeAdressAssv.Name = "barChangeAdressAssv";
            this.barChangeAdressAssv.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonItem2_ItemClick);
            // 
            // barServiceSetAutoRequest
            // 
            this.barServiceSetAutoRequest.Caption = "Автовызов";
            this.barServiceSetAutoRequest.Id = 58;
            this.barServiceSetAutoRequest.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barServiceSetAutoRequestOn),
            new DevExpress.XtraBars.LinkPersistInfo(this.barServiceSetAutoRequestOff)});
            this.barServiceSetAutoRequest.Name = "barServiceSetAutoRequest";
            // 
            // barServiceSetAutoRequestOn
            // 
            this.barServiceSetAutoRequestOn.Caption = "Включить";
            this.barServiceSetAutoRequestOn.Id = 59;
            this.barServiceSetAutoRequestOn.Name = "barServiceSetAutoRequestOn";
            this.barServiceSetAutoRequestOn.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barServiceSetAutoRequest_ItemClick);
            // 
            // barServiceSetAutoRequestOff
            // 
            this.barServiceSetAutoRequestOff.Caption = "Выключить";
            this.barServiceSetAutoRequestOff.Id = 60;
            this.barServiceSetAutoRequestOff.Name = "barServiceSetAutoRequestOff";
            this.barServiceSetAutoRequestOff.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barServiceSetAutoRequest_ItemClick);
            // 
            // barServiceDeletePresentData
            // 
            this.barServiceDeletePresentData.Caption = "Выполнить пересчет приведенных данных";
            this.barServiceDeletePresentData.Id = 57;
            this.barServiceDeletePresentData.Name = "barServiceDeletePresentData";
            this.barServiceDeletePresentData.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barServiceDeletePresentData_ItemClick);
            // 
            // barServiceDeletePollData
            // 
            this.barServiceDeletePollData.Caption = "Удалить собранные данные...";
            this.barServiceDeletePollData.Id = 67;
            this.barServiceDeletePollData.Name = "barServiceDeletePollData";
            this.barServiceDeletePollData.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barServiceDeletePollData_ItemClick);
            // 
            // barNewEquipList
            // 
            this.barNewEquipList.Caption = "Создать список приборов";
            this.barNewEquipList.Id = 61;
            this.barNewEquipList.ImageOptions.ImageIndex = 26;
            this.barNewEquipList.Name = "barNewEquipList";
            this.barNewEquipList.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barNewEquipList_ItemClick);
            // 
            // barGroupOperationsSubItem
            // 
            this.barGroupOperationsSubItem.Caption = "Групповые операции";
            this.barGroupOperationsSubItem.Id = 73;
            this.barGroupOperationsSubItem.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barSetColdWaterItem),
            new DevExpress.XtraBars.LinkPersistInfo(this.barCustomPropertiesItem),
            new DevExpress.XtraBars.LinkPersistInfo(this.barReportCollectionItem),
            new DevExpress.XtraBars.LinkPersistInfo(this.barReportTimeItem),
            new DevExpress.XtraBars.LinkPersistInfo(this.barReportParametersItem),
            new DevExpress.XtraBars.LinkPersistInfo(this.barPollDataModeSwitcherItem),
            new DevExpress.XtraBars.LinkPersistInfo(this.barPollDataParametersItem),
            new DevExpress.XtraBars.LinkPersistInfo(this.barGroupConnectionGroupOpSubItem, true)});
            this.barGroupOperationsSubItem.Name = "barGroupOperationsSubItem";
            // 
            // barSetColdWaterItem
            // 
            this.barSetColdWaterItem.Caption = "Рассылка параметров холодной воды";
            this.barSetColdWaterItem.Id = 74;
            this.barSetColdWaterItem.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("barSetColdWaterItem.ImageOptions.Image")));
            this.barSetColdWaterItem.Name = "barSetColdWaterItem";
            this.barSetColdWaterItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barSetColdWaterItem_ItemClick);
            // 
            // barCustomPropertiesItem
            // 
            this.barCustomPropertiesItem.Caption = "Пользовательские параметры";
            this.barCustomPropertiesItem.Id = 75;
            this.barCustomPropertiesItem.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("barCustomPropertiesItem.ImageOptions.Image")));
            this.barCustomPropertiesItem.Name = "barCustomPropertiesItem";
            this.barCustomPropertiesItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barCustomPropertiesItem_ItemClick);
            // 
            // barReportCollectionItem
            // 
            this.barReportCollectionItem.Caption = "Список отчетных форм";
            this.barReportCollectionItem.Id = 76;
            this.barReportCollectionItem.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("barReportCollectionItem.ImageOptions.Image")));
            this.barReportCollectionItem.ImageOptions.LargeImage = ((System.Drawing.Image)(resources.GetObject("barReportCollectionItem.ImageOptions.LargeImage")));
            this.barReportCollectionItem.Name = "barReportCollectionItem";
            this.barReportCollectionItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barReportCollectionItem_ItemClick);
            // 
            // barReportTimeItem
            // 
            this.barReportTimeItem.Caption = "Настройки отчетного времени";
            this.barReportTimeItem.Id = 77;
            this.barReportTimeItem.ImageOptions.ImageIndex = 29;
            this.barReportTimeItem.Name = "barReportTimeItem";
            this.barReportTimeItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barReportTimeItem_ItemClick);
            // 
            // barReportParametersItem
            // 
            this.barReportParametersItem.Caption = "Параметры отчетов";
            this.barReportParametersItem.Id = 78;
            this.barReportParametersItem.ImageOptions.ImageIndex = 36;
            this.barReportParametersItem.Name = "barReportParametersItem";
            this.barReportParametersItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barReportParametersItem_ItemClick);
            // 
            // barPollDataModeSwitcherItem
            // 
            this.barPollDataModeSwitcherItem.Caption = "Вкл./выкл. сбора и рассылки данных, контроля и автовызова";
            this.barPollDataModeSwitcherItem.Id = 79;
            this.barPollDataModeSwitcherItem.ImageOptions.ImageIndex = 37;
            this.barPollDataModeSwitcherItem.Name = "barPollDataModeSwitcherItem";
            this.barPollDataModeSwitcherItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barPollDataModeSwitcherItem_ItemClick);
            // 
            // barPollDataParametersItem
            // 
            this.barPollDataParametersItem.Caption = "Параметры сбора и рассылки данных, контроля и автовызова";
            this.barPollDataParametersItem.Id = 80;
            this.barPollDataParametersItem.ImageOptions.ImageIndex = 3;
            this.barPollDataParametersItem.Name = "barPollDataParametersItem";
            this.barPollDataParametersItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barPollDataParametersItem_ItemClick);
            // 
            // comboBoxEquips
            // 
            this.comboBoxEquips.AutoHeight = false;
            this.comboBoxEquips.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comboBoxEquips.Name = "comboBoxEquips";
            // 
            // gridControl
            // 
            this.gridControl.AllowDrop = true;
            this.gridControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridControl.Location = new System.Drawing.Point(0, 24);
            this.gridControl.MainView = this.gridView;
            this.gridControl.Name = "gridControl";
            this.gridControl.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.StatusIconComboBox,
            this.IconComboBox,
            this.ErrorIconComboBox,
            this.PollDataInfoEditRepositoryItem});
            this.gridControl.Size = new System.Drawing.Size(937, 398);
            this.gridControl.TabIndex = 7;
            this.gridControl.ToolTipController = this.toolTipController1;
            this.gridControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridView});
            this.gridControl.DragDrop += new System.Windows.Forms.DragEventHandler(this.gridControl_DragDrop);
            this.gridControl.DragOver += new System.Windows.Forms.DragEventHandler(this.gridControl_DragOver);
            // 
            // gridView
            // 
            this.gridView.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.colErrorIcon,
            this.colStatusIcon,
            this.colIcon,
            this.colName,
            this.colNode,
            this.colMeasureScheme,
            this.colEndPoint,
            this.colState,
            this.colLastHourArchiveRow,
            this.colLastDayArchiveRow,
            this.colLastMonthArchiveRow,
            this.colLastCurrentRowTime,
            this.colEquipTimeSpan,
            this.colEquipLastPollDataSource,
            this.colNote,
            this.colTimeCreate,
            this.colTimeLastEdit,
            this.colSchemeSystemTypes,
            this.colMeasureSchemeTimeCreate,
            this.colMeasureSchemeTimeLastEdit,
            this.colUserNameLastEdit,
            this.colSystemNode});
            this.gridView.FocusRectStyle = DevExpress.XtraGrid.Views.Grid.DrawFocusRectStyle.None;
            this.gridView.GridControl = this.gridControl;
            this.gridView.Name = "gridView";
            this.gridView.OptionsBehavior.Editable = false;
            this.gridView.OptionsCustomization.AllowGroup = false;
            this.gridView.OptionsMenu.EnableFooterMenu = false;
            this.gridView.OptionsMenu.EnableGroupPanelMenu = false;
            this.gridView.OptionsMenu.ShowGroupSortSummaryItems = false;
            this.gridView.OptionsPrint.AutoWidth = false;
            this.gridView.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.gridView.OptionsSelection.MultiSelect = true;
            this.gridView.OptionsView.ColumnAutoWidth = false;
            this.gridView.OptionsView.ShowGroupPanel = false;
            this.gridView.OptionsView.ShowIndicator = false;
            this.gridView.SortInfo.AddRange(new DevExpress.XtraGrid.Columns.GridColumnSortInfo[] {
            new DevExpress.XtraGrid.Columns.GridColumnSortInfo(this.colName, DevExpress.Data.ColumnSortOrder.Ascending)});
            this.gridView.RowCellClick += new DevExpress.XtraGrid.Views.Grid.RowCellClickEventHandler(this.gridView_RowCellClick);
            this.gridView.RowCellStyle += new DevExpress.XtraGrid.Views.Grid.RowCellStyleEventHandler(this.gridView_RowCellStyle);
            this.gridView.CustomRowCellEdit += new DevExpress.XtraGrid.Views.Grid.CustomRowCellEditEventHandler(this.gridView_CustomRowCellEdit);
            this.gridView.PopupMenuShowing += new DevExpress.XtraGrid.Views.Grid.PopupMenuShowingEventHandler(this.gridView_PopupMenuShowing);
            this.gridView.SelectionChanged += new DevExpress.Data.SelectionChangedEventHandler(this.gridView_SelectionChanged);
            this.gridView.FocusedRowChanged += new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventHandler(this.gridView_FocusedRowChanged);
            this.gridView.ColumnFilterChanged += new System.EventHandler(this.gridView_ColumnFilterChanged);
            this.gridView.CustomRowFilter += new DevExpress.XtraGrid.Views.Base.RowFilterEventHandler(this.gridView_CustomRowFilter);
            this.gridView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.gridView_KeyDown);
            this.gridView.MouseDown += new System.Windows.Forms.MouseEventHandler(this.view_MouseDown);
            this.gridView.MouseMove += new System.Windows.Forms.MouseEventHandler(this.view_MouseMove);
            // 
            // colErrorIcon
            // 
            this.colErrorIcon.Caption = "Результат задачи";
            this.colErrorIcon.ColumnEdit = this.ErrorIconComboBox;
            this.colErrorIcon.FieldName = "ErrorIcon";
            this.colErrorIcon.Fixed = DevExpress.XtraGrid.Columns.FixedStyle.Left;
            this.colErrorIcon.Name = "colErrorIcon";
            this.colErrorIcon.OptionsColumn.AllowEdit = false;
            this.colErrorIcon.OptionsColumn.AllowFocus = false;
            this.colErrorIcon.OptionsColumn.AllowSize = false;
            this.colErrorIcon.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.True;
            this.colErrorIcon.OptionsColumn.ReadOnly = true;
            this.colErrorIcon.OptionsColumn.ShowCaption = false;
            this.colErrorIcon.OptionsFilter.AllowAutoFilter = false;
            this.colErrorIcon.SortMode = DevExpress.XtraGrid.ColumnSortMode.Value;
            this.colErrorIcon.Visible = true;
            this.colErrorIcon.VisibleIndex = 0;
            this.colErrorIcon.Width = 20;
            // 
            // ErrorIconComboBox
            // 
            this.ErrorIconComboBox.AutoHeight = false;
            this.ErrorIconComboBox.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.ErrorIconComboBox.Items.AddRange(new DevExpress.XtraEditors.Controls.ImageComboBoxItem[] {
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("Выполнено", OkIcon, OkIcon),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("Ошибка", ErrorIcon, ErrorIcon)});
            this.ErrorIconComboBox.LargeImages = this.imageCollection;
            this.ErrorIconComboBox.Name = "ErrorIconComboBox";
            this.ErrorIconComboBox.SmallImages = this.imageCollection;
            // 
            // colStatusIcon
            // 
            this.colStatusIcon.Caption = "Состояние прибора";
            this.colStatusIcon.ColumnEdit = this.StatusIconComboBox;
            this.colStatusIcon.FieldName = "StatusIcon";
            this.colStatusIcon.Fixed = DevExpress.XtraGrid.Columns.FixedStyle.Left;
            this.colStatusIcon.Name = "colStatusIcon";
            this.colStatusIcon.OptionsColumn.AllowEdit = false;
            this.colStatusIcon.OptionsColumn.AllowFocus = false;
            this.colStatusIcon.OptionsColumn.AllowSize = false;
            this.colStatusIcon.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.True;
            this.colStatusIcon.OptionsColumn.ReadOnly = true;
            this.colStatusIcon.OptionsColumn.ShowCaption = false;
            this.colStatusIcon.OptionsFilter.AllowAutoFilter = false;
            this.colStatusIcon.SortMode = DevExpress.XtraGrid.ColumnSortMode.Value;
            this.colStatusIcon.Visible = true;
            this.colStatusIcon.VisibleIndex = 1;
            this.colStatusIcon.Width = 20;
            // 
            // StatusIconComboBox
            // 
            this.StatusIconComboBox.AutoHeight = false;
            this.StatusIconComboBox.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.StatusIconComboBox.GlyphAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.StatusIconComboBox.Items.AddRange(new DevExpress.XtraEditors.Controls.ImageComboBoxItem[] {
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("Работает нормально", 5, 5),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("Контроль архивов отключен", 6, 6),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("Нет архива", 7, 7),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("Нештатная ситуация", 8, 8),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("Критическая ошибка", 9, 9)});
            this.StatusIconComboBox.LargeImages = this.imageCollection;
            this.StatusIconComboBox.Name = "StatusIconComboBox";
            this.StatusIconComboBox.SmallImages = this.imageCollection;
            // 
            // colIcon
            // 
            this.colIcon.ColumnEdit = this.IconComboBox;
            this.colIcon.FieldName = "Icon";
            this.colIcon.Fixed = DevExpress.XtraGrid.Columns.FixedStyle.Left;
            this.colIcon.Name = "colIcon";
            this.colIcon.OptionsColumn.AllowEdit = false;
            this.colIcon.OptionsColumn.AllowFocus = false;
            this.colIcon.OptionsColumn.AllowSize = false;
            this.colIcon.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
            this.colIcon.OptionsColumn.ReadOnly = true;
            this.colIcon.OptionsColumn.ShowCaption = false;
            this.colIcon.OptionsFilter.AllowAutoFilter = false;
            this.colIcon.OptionsFilter.AllowFilter = false;
            this.colIcon.Visible = true;
            this.colIcon.VisibleIndex = 2;
            this.colIcon.Width = 20;
            // 
            // IconComboBox
            // 
            this.IconComboBox.AutoHeight = false;
            this.IconComboBox.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.IconComboBox.Items.AddRange(new DevExpress.XtraEditors.Controls.ImageComboBoxItem[] {
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("Прибор", 4, 4)});
            this.IconComboBox.LargeImages = this.imageCollection;
            this.IconComboBox.Name = "IconComboBox";
            this.IconComboBox.SmallImages = this.imageCollection;
            // 
            // colName
            // 
            this.colName.Caption = "Прибор";
            this.colName.FieldName = "Name";
            this.colName.Fixed = DevExpress.XtraGrid.Columns.FixedStyle.Left;
            this.colName.MinWidth = 160;
            this.colName.Name = "colName";
            this.colName.OptionsColumn.AllowEdit = false;
            this.colName.OptionsColumn.ReadOnly = true;
            this.colName.UnboundType = DevExpress.Data.UnboundColumnType.String;
            this.colName.Visible = true;
            this.colName.VisibleIndex = 3;
            this.colName.Width = 370;
            // 
            // colNode
            // 
            this.colNode.Caption = "Объект учета";
            this.colNode.FieldName = "Node";
            this.colNode.Name = "colNode";
            this.colNode.Visible = true;
            this.colNode.VisibleIndex = 4;
            this.colNode.Width = 300;
            // 
            // colMeasureScheme
            // 
            this.colMeasureScheme.Caption = "Точки учета";
            this.colMeasureScheme.FieldName = "MeasureSchemes";
            this.colMeasureScheme.GroupInterval = DevExpress.XtraGrid.ColumnGroupInterval.Alphabetical;
            this.colMeasureScheme.Name = "colMeasureScheme";
            this.colMeasureScheme.Visible = true;
            this.colMeasureScheme.VisibleIndex = 5;
            this.colMeasureScheme.Width = 300;
            // 
            // colEndPoint
            // 
            this.colEndPoint.Caption = "Порт подключения";
            this.colEndPoint.FieldName = "EndPoint";
            this.colEndPoint.Name = "colEndPoint";
            this.colEndPoint.Visible = true;
            this.colEndPoint.VisibleIndex = 6;
            this.colEndPoint.Width = 210;
            // 
            // colState
            // 
            this.colState.Caption = "Состояние задачи";
            this.colState.FieldName = "State";
            this.colState.MinWidth = 160;
            this.colState.Name = "colState";
            this.colState.OptionsColumn.AllowEdit = false;
            this.colState.OptionsColumn.ReadOnly = true;
            this.colState.UnboundType = DevExpress.Data.UnboundColumnType.String;
            this.colState.Visible = true;
            this.colState.VisibleIndex = 7;
            this.colState.Width = 160;
            // 
            // colLastHourArchiveRow
            // 
            this.colLastHourArchiveRow.Caption = "Часовой архив";
            this.colLastHourArchiveRow.ColumnEdit = this.PollDataInfoEditRepositoryItem;
            this.colLastHourArchiveRow.DisplayFormat.FormatString = "d";
            this.colLastHourArchiveRow.DisplayFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
            this.colLastHourArchiveRow.FieldName = "LastHourArchiveRow";
            this.colLastHourArchiveRow.Name = "colLastHourArchiveRow";
            this.colLastHourArchiveRow.Visible = true;
            this.colLastHourArchiveRow.VisibleIndex = 8;
            this.colLastHourArchiveRow.Width = 110;
            // 
            // PollDataInfoEditRepositoryItem
            // 
            this.PollDataInfoEditRepositoryItem.AutoHeight = false;
            this.PollDataInfoEditRepositoryItem.CalendarTimeProperties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.PollDataInfoEditRepositoryItem.Name = "PollDataInfoEditRepositoryItem";
            // 
            // colLastDayArchiveRow
            // 
            this.colLastDayArchiveRow.Caption = "Суточный архив";
            this.colLastDayArchiveRow.ColumnEdit = this.PollDataInfoEditRepositoryItem;
            this.colLastDayArchiveRow.FieldName = "LastDayArchiveRow";
            this.colLastDayArchiveRow.Name = "colLastDayArchiveRow";
            this.colLastDayArchiveRow.Visible = true;
            this.colLastDayArchiveRow.VisibleIndex = 9;
            this.colLastDayArchiveRow.Width = 110;
            // 
            // colLastMonthArchiveRow
            // 
            this.colLastMonthArchiveRow.Caption = "Месячный архив";
            this.colLastMonthArchiveRow.ColumnEdit = this.PollDataInfoEditRepositoryItem;
            this.colLastMonthArchiveRow.FieldName = "LastMonthArchiveRow";
            this.colLastMonthArchiveRow.Name = "colLastMonthArchiveRow";
            this.colLastMonthArchiveRow.Visible = true;
            this.colLastMonthArchiveRow.VisibleIndex = OkIcon;
            this.colLastMonthArchiveRow.Width = 110;
            // 
            // colLastCurrentRowTime
            // 
            this.colLastCurrentRowTime.Caption = "Текущие данные";
            this.colLastCurrentRowTime.DisplayFormat.FormatString = "dd.MM.yyyy HH:mm:ss";
            this.colLastCurrentRowTime.DisplayFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
            this.colLastCurrentRowTime.FieldName = "LastCurrentRowTime";
            this.colLastCurrentRowTime.Name = "colLastCurrentRowTime";
            this.colLastCurrentRowTime.Visible = true;
            this.colLastCurrentRowTime.VisibleIndex = ErrorIcon;
            this.colLastCurrentRowTime.Width = 120;
            // 
            // colEquipTimeSpan
            // 
            this.colEquipTimeSpan.Caption = "Разница времени (ч.)";
            this.colEquipTimeSpan.DisplayFormat.FormatString = "f2";
            this.colEquipTimeSpan.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.colEquipTimeSpan.FieldName = "EquipTimeSpan";
            this.colEquipTimeSpan.Name = "colEquipTimeSpan";
            this.colEquipTimeSpan.Visible = true;
            this.colEquipTimeSpan.VisibleIndex = 12;
            this.colEquipTimeSpan.Width = 120;
            // 
            // colEquipLastPollDataSource
            // 
            this.colEquipLastPollDataSource.Caption = "Ручной сбор";
            this.colEquipLastPollDataSource.FieldName = "EquipLastPollDataSource";
            this.colEquipLastPollDataSource.Name = "colEquipLastPollDataSource";
            this.colEquipLastPollDataSource.Visible = true;
            this.colEquipLastPollDataSource.VisibleIndex = 13;
            this.colEquipLastPollDataSource.Width = 80;
            // 
            // colNote
            // 
            this.colNote.Caption = "Примечание";
            this.colNote.FieldName = "Note";
            this.colNote.MinWidth = 160;
            this.colNote.Name = "colNote";
            this.colNote.OptionsColumn.AllowEdit = false;
            this.colNote.OptionsColumn.ReadOnly = true;
            this.colNote.UnboundType = DevExpress.Data.UnboundColumnType.String;
            this.colNote.Visible = true;
            this.colNote.VisibleIndex = 14;
            this.colNote.Width = 160;
            // 
            // colTimeCreate
            // 
            this.colTimeCreate.Caption = "Прибор создан";
            this.colTimeCreate.FieldName = "TimeCreate";
            this.colTimeCreate.Name = "colTimeCreate";
            this.colTimeCreate.Visible = true;
            this.colTimeCreate.VisibleIndex = 15;
            this.colTimeCreate.Width = 130;
            // 
            // colTimeLastEdit
            // 
            this.colTimeLastEdit.Caption = "Прибор изменен";
            this.colTimeLastEdit.FieldName = "TimeLastEdit";
            this.colTimeLastEdit.Name = "colTimeLastEdit";
            this.colTimeLastEdit.Visible = true;
            this.colTimeLastEdit.VisibleIndex = 16;
            this.colTimeLastEdit.Width = 130;
            // 
            // colSchemeSystemTypes
            // 
            this.colSchemeSystemTypes.Caption = "Системы точек учета";
            this.colSchemeSystemTypes.FieldName = "SchemeSystemTypes";
            this.colSchemeSystemTypes.Name = "colSchemeSystemTypes";
            this.colSchemeSystemTypes.Visible = true;
            this.colSchemeSystemTypes.VisibleIndex = 17;
            this.colSchemeSystemTypes.Width = 130;
            // 
            // colMeasureSchemeTimeCreate
            // 
            this.colMeasureSchemeTimeCreate.Caption = "Точки учета созданы";
            this.colMeasureSchemeTimeCreate.FieldName = "MeasureSchemeTimeCreate";
            this.colMeasureSchemeTimeCreate.Name = "colMeasureSchemeTimeCreate";
            this.colMeasureSchemeTimeCreate.Visible = true;
            this.colMeasureSchemeTimeCreate.VisibleIndex = 18;
            this.colMeasureSchemeTimeCreate.Width = 130;
            // 
            // colMeasureSchemeTimeLastEdit
            // 
            this.colMeasureSchemeTimeLastEdit.Caption = "Точки учета изменены";
            this.colMeasureSchemeTimeLastEdit.FieldName = "MeasureSchemeTimeLastEdit";
            this.colMeasureSchemeTimeLastEdit.Name = "colMeasureSchemeTimeLastEdit";
            this.colMeasureSchemeTimeLastEdit.Visible = true;
            this.colMeasureSchemeTimeLastEdit.VisibleIndex = 19;
            this.colMeasureSchemeTimeLastEdit.Width = 130;
            // 
            // colUserNameLastEdit
            // 
            this.colUserNameLastEdit.Caption = "Пользователи";
            this.colUserNameLastEdit.FieldName = "UserNameLastEdit";
            this.colUserNameLastEdit.Name = "colUserNameLastEdit";
            this.colUserNameLastEdit.Visible = true;
            this.colUserNameLastEdit.VisibleIndex = 20;
            this.colUserNameLastEdit.Width = 130;
            // 
            // colSystemNode
            // 
            this.colSystemNode.Caption = "Экземпляр сервера";
            this.colSystemNode.FieldName = "SystemNode";
            this.colSystemNode.Name = "colSystemNode";
            this.colSystemNode.Visible = true;
            this.colSystemNode.VisibleIndex = 21;
            this.colSystemNode.Width = 130;
            // 
            // toolTipController1
            // 
            this.toolTipController1.ToolTipType = DevExpress.Utils.ToolTipType.SuperTip;
            this.toolTipController1.GetActiveObjectInfo += new DevExpress.Utils.ToolTipControllerGetActiveObjectInfoEventHandler(this.toolTipController1_GetActiveObjectInfo);
            this.toolTipController1.BeforeShow += new DevExpress.Utils.ToolTipControllerBeforeShowEventHandler(this.toolTipController1_BeforeShow);
            // 
            // popupMenu1
            // 
            this.popupMenu1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barReadAll, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barReadSelected),
            new DevExpress.XtraBars.LinkPersistInfo(this.barStop),
            new DevExpress.XtraBars.LinkPersistInfo(this.barSettings, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barCleanData, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barSave, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barSaveAs),
            new DevExpress.XtraBars.LinkPersistInfo(this.barNewEquipList),
            new DevExpress.XtraBars.LinkPersistInfo(this.barViewReport, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barMakeReports),
            new DevExpress.XtraBars.LinkPersistInfo(this.barReportFiles),
            new DevExpress.XtraBars.LinkPersistInfo(this.barShowPollData, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barSetArchive, true),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.barAnalysisMenu, "", true, true, true, 0, null, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph),
            new DevExpress.XtraBars.LinkPersistInfo(this.barSet, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barNewSetGroup),
            new DevExpress.XtraBars.LinkPersistInfo(this.barSymbolScheme),
            new DevExpress.XtraBars.LinkPersistInfo(this.barNewSymbolSchemeGroup),
            new DevExpress.XtraBars.LinkPersistInfo(this.barSystemMessageStatus, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barSystemMessageUser),
            new DevExpress.XtraBars.LinkPersistInfo(this.barSystemMessage),
            new DevExpress.XtraBars.LinkPersistInfo(this.barServiceMenu, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barGroupOperationsSubItem, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barOpenEquip, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barRemove),
            new DevExpress.XtraBars.LinkPersistInfo(this.barFilter, true)});
            this.popupMenu1.Manager = this.barManager;
            this.popupMenu1.Name = "popupMenu1";
            // 
            // dsHelper
            // 
            this.dsHelper.Request += new ObvaTo.Services.DsHelperStartedEventHandler(this.dsHelper_Started);
            this.dsHelper.Stopped += new ObvaTo.Services.DsHelperStoppedEventHandler(this.dsHelper_Stopped);
            this.dsHelper.Response += new ObvaTo.Services.DsHelperResponseEventHandler(this.dsHelper_Response);
            // 
            // tsHelper
            // 
            this.tsHelper.Response += new ObvaTo.Services.TsHelperResponseEventHandler(this.OnAnalysisResponse);
            this.tsHelper.Stopped += new ObvaTo.Services.TsHelperStoppedEventHandler(this.OnStopRequest);
            // 
            // vspPrintHelper1
            // 
            this.vspPrintHelper1.AutoFitToPagesWidth = 1;
            this.vspPrintHelper1.Bottom = 9.91D;
            this.vspPrintHelper1.Component = this.gridControl;
            this.vspPrintHelper1.Enabled = true;
            this.vspPrintHelper1.ExportFileName = "Список приборов";
            this.vspPrintHelper1.FontFooter = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.vspPrintHelper1.FontHeader = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold);
            this.vspPrintHelper1.Landscape = true;
            this.vspPrintHelper1.Left = 20.07D;
            this.vspPrintHelper1.PaperKind = System.Drawing.Printing.PaperKind.A4;
            this.vspPrintHelper1.ReportFooter = null;
            this.vspPrintHelper1.ReportHeader = null;
            this.vspPrintHelper1.Right = 9.91D;
            this.vspPrintHelper1.ScaleFactor = 100F;
            this.vspPrintHelper1.Top = 9.91D;
            this.vspPrintHelper1.BeforeExport += new System.ComponentModel.CancelEventHandler(this.vspPrintHelper1_BeforeExport);
            // 
            // barAddSymbolScheme
            // 
            this.barAddSymbolScheme.Caption = "Добавить мнемосхему текущих параметров";
            this.barAddSymbolScheme.Id = 64;
            this.barAddSymbolScheme.ImageOptions.ImageIndex = 30;
            this.barAddSymbolScheme.Name = "barAddSymbolScheme";
            this.barAddSymbolScheme.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barAddSymbolSchemeForEquipGroup_ItemClick);
            // 
            // threadWorker
            // 
            this.threadWorker.Priority = System.Threading.ThreadPriority.Normal;
            this.threadWorker.ThreadName = "Worker";
            this.threadWorker.Work += new ObvaTo.VspThread.VspThreadWorkHandler(this.threadWorker_Work);
            this.threadWorker.Complete += new ObvaTo.VspThread.VspThreadCompleteHandler(this.threadWorker_Complete);
            this.threadWorker.ProgressChanged += new ObvaTo.VspThread.VspThreadProgressChangedHandler(this.threadWorker_ProgressChanged);
            // 
            // timerPollDataView
            // 
            this.timerPollDataView.Interval = 10000;
            this.timerPollDataView.Tick += new System.EventHandler(this.timerPollDataView_Tick);
            // 
            // VspFormEquipList
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(937, 446);
            this.Controls.Add(this.gridControl);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.IconOptions.Icon = ((System.Drawing.Icon)(resources.GetObject("VspFormEquipList.IconOptions.Icon")));
            this.IconOptions.Image = global::ObvaTo.Forms.Properties.Resources.EquipType_ListOfEquips_16x16;
            this.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.LookAndFeel.UseWindowsXPTheme = true;
            this.Name = "VspFormEquipList";
            this.Text = "Список приборов";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.VspFormEquipList_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.VspFormEquipList_FormClosed);
            ((System.ComponentModel.ISupportInitialize)(this.barManager)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemName)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemProgressBar1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.barAndDockingController)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imageCollection)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEquips)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ErrorIconComboBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.StatusIconComboBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.IconComboBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.PollDataInfoEditRepositoryItem.CalendarTimeProperties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.PollDataInfoEditRepositoryItem)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenu1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
