namespace ObvaTo.Forms
{
    public partial class VspFormMeasureSchemeList : VspForm, ObvaTo.Data.ISubscriberToCollection, ObvaTo.Data.ISubscriber, System.IDisposable
    {
        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VspFormMeasureSchemeList));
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
            this.barAnalysisMenu = new DevExpress.XtraBars.BarSubItem();
            this.barAnalysis = new DevExpress.XtraBars.BarButtonItem();
            this.barAnalysisTemperatureGraph = new DevExpress.XtraBars.BarButtonItem();
            this.barAnalysisTemperatureGraphs = new DevExpress.XtraBars.BarButtonItem();
            this.barAnalysisDailyTemperatureGraphs = new DevExpress.XtraBars.BarButtonItem();
            this.barAnalysisRegimeConsumption = new DevExpress.XtraBars.BarButtonItem();
            this.barAnalysisRegimeConsumptions = new DevExpress.XtraBars.BarButtonItem();
            this.barAnalysisQualityHws = new DevExpress.XtraBars.BarButtonItem();
            this.barAnalysisQualitysHws = new DevExpress.XtraBars.BarButtonItem();
            this.barAnalysisSettings = new DevExpress.XtraBars.BarButtonItem();
            this.barSystemMessageStatus = new DevExpress.XtraBars.BarButtonItem();
            this.barSystemMessageUser = new DevExpress.XtraBars.BarButtonItem();
            this.barSystemMessage = new DevExpress.XtraBars.BarButtonItem();
            this.barOpenMeasureScheme = new DevExpress.XtraBars.BarButtonItem();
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
            this.barItbTest = new DevExpress.XtraBars.BarButtonItem();
            this.barNewEquipList = new DevExpress.XtraBars.BarButtonItem();
            this.barNewMeasureSchemeList = new DevExpress.XtraBars.BarButtonItem();
            this.barService = new DevExpress.XtraBars.BarSubItem();
            this.barServiceDeletePresentData = new DevExpress.XtraBars.BarButtonItem();
            this.barMeasureSchemeCountersItem = new DevExpress.XtraBars.BarButtonItem();
            this.barPointToMap = new DevExpress.XtraBars.BarButtonItem();
            this.barGroupOperationsSubItem = new DevExpress.XtraBars.BarSubItem();
            this.barMeasureSchemeSeasonsItem = new DevExpress.XtraBars.BarButtonItem();
            this.barMeasureSchemeOnOffJournalItem = new DevExpress.XtraBars.BarButtonItem();
            this.barMeasureSchemeCAAJournalItem = new DevExpress.XtraBars.BarButtonItem();
            this.barCustomPropertiesItem = new DevExpress.XtraBars.BarButtonItem();
            this.barTemperatureGraphItem = new DevExpress.XtraBars.BarButtonItem();
            this.barContractParametersItem = new DevExpress.XtraBars.BarButtonItem();
            this.barReportCalcPropertiesItem = new DevExpress.XtraBars.BarButtonItem();
            this.barReportCollectionItem = new DevExpress.XtraBars.BarButtonItem();
            this.barReportTimeItem = new DevExpress.XtraBars.BarButtonItem();
            this.barNodeSettingsItem = new DevExpress.XtraBars.BarButtonItem();
            this.comboBoxEquips = new DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox();
            this.gridControl = new VspGridControl();
            this.gridView = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.colErrorIcon = new DevExpress.XtraGrid.Columns.GridColumn();
            this.ErrorIconComboBox = new DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox();
            this.colStatusIcon = new DevExpress.XtraGrid.Columns.GridColumn();
            this.StatusIconComboBox = new DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox();
            this.colIcon = new DevExpress.XtraGrid.Columns.GridColumn();
            this.IconComboBox = new DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox();
            this.colMeasureScheme = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colNode = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colState = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colLastHourArchiveRow = new DevExpress.XtraGrid.Columns.GridColumn();
            this.PollDataInfoEditRepositoryItem = new VspPollDataInfoEditRepositoryItem();
            this.colLastDayArchiveRow = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colLastMonthArchiveRow = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colLastCurrentRowTime = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colEquipTimeSpan = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colEquipLastPollDataSource = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colNote = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colSchemeSystemType = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colConsumer = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colTimeCreate = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colTimeLastEdit = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colUserNameLastEdit = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colCoordinates = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colId = new DevExpress.XtraGrid.Columns.GridColumn();
            this.toolTipController1 = new DevExpress.Utils.ToolTipController(this.components);
            this.popupMenu1 = new DevExpress.XtraBars.PopupMenu(this.components);
            this.dsHelper = new ObvaTo.Services.DsHelper(this.components);
            this.vspPrintHelper = new VspPrintHelper(this.components);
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
            this.barOpenMeasureScheme,
            this.barViewReport,
            this.barMakeReports,
            this.barStatusSelection,
            this.barItbTest,
            this.barNewEquipList,
            this.barNewMeasureSchemeList,
            this.barFilter,
            this.barShowPollData,
            this.barSystemMessageStatus,
            this.barSystemMessage,
            this.barAnalysisTemperatureGraph,
            this.barService,
            this.barServiceDeletePresentData,
            this.barAnalysisRegimeConsumption,
            this.barAnalysisRegimeConsumptions,
            this.barAnalysisQualityHws,
            this.barAnalysisQualitysHws,
            this.barAnalysisTemperatureGraphs,
            this.barAnalysisDailyTemperatureGraphs,
            this.barAnalysisMenu,
            this.barPointToMap,
            this.barReportFiles,
            this.barSystemMessageUser,
            this.barMeasureSchemeCountersItem,
            this.barAnalysis,
            this.barAnalysisSettings,
            this.barGroupOperationsSubItem,
            this.barMeasureSchemeSeasonsItem,
            this.barMeasureSchemeOnOffJournalItem,
            this.barMeasureSchemeCAAJournalItem,
            this.barCustomPropertiesItem,
            this.barTemperatureGraphItem,
            this.barContractParametersItem,
            this.barReportCalcPropertiesItem,
            this.barReportCollectionItem,
            this.barReportTimeItem,
            this.barNodeSettingsItem});
            this.barManager.MaxItemId = 78;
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
            new DevExpress.XtraBars.LinkPersistInfo(this.barAnalysisMenu, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barSystemMessageStatus, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barSystemMessageUser),
            new DevExpress.XtraBars.LinkPersistInfo(this.barSystemMessage),
            new DevExpress.XtraBars.LinkPersistInfo(this.barOpenMeasureScheme, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barRemove),
            new DevExpress.XtraBars.LinkPersistInfo(this.barFilter, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barName, true)});
            this.bar1.OptionsBar.DrawBorder = false;
            this.bar1.OptionsBar.DrawDragBorder = false;
            this.bar1.Text = "Сервис";
            // 
            // barReadAll
            // 
            this.barReadAll.Caption = "Выполнить сбор и рассылку данных для всех точек учета";
            this.barReadAll.Id = 33;
            this.barReadAll.ImageOptions.ImageIndex = 13;
            this.barReadAll.Name = "barReadAll";
            this.barReadAll.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barRead_ItemClick);
            // 
            // barReadSelected
            // 
            this.barReadSelected.Caption = "Выполнить сбор и рассылку данных для выделенных точек учета";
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
            this.barViewReport.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.Caption;
            // 
            // barMakeReports
            // 
            this.barMakeReports.Caption = "Сформировать отчеты";
            this.barMakeReports.Id = 42;
            this.barMakeReports.ImageOptions.ImageIndex = 18;
            this.barMakeReports.Name = "barMakeReports";
            this.barMakeReports.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.Caption;
            // 
            // barReportFiles
            // 
            this.barReportFiles.Caption = "Сформированные отчеты";
            this.barReportFiles.Id = 59;
            this.barReportFiles.ImageOptions.ImageIndex = 37;
            this.barReportFiles.Name = "barReportFiles";
            this.barReportFiles.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barReportFiles_ItemClick);
            // 
            // barShowPollData
            // 
            this.barShowPollData.Caption = "Просмотр собранных данных";
            this.barShowPollData.Id = 48;
            this.barShowPollData.ImageOptions.ImageIndex = 32;
            this.barShowPollData.Name = "barShowPollData";
            this.barShowPollData.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barShowPollData_ItemClick);
            // 
            // barAnalysisMenu
            // 
            this.barAnalysisMenu.Caption = "Анализ";
            this.barAnalysisMenu.Id = 55;
            this.barAnalysisMenu.ImageOptions.ImageIndex = 35;
            this.barAnalysisMenu.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barAnalysis),
            new DevExpress.XtraBars.LinkPersistInfo(this.barAnalysisTemperatureGraph),
            new DevExpress.XtraBars.LinkPersistInfo(this.barAnalysisTemperatureGraphs),
            new DevExpress.XtraBars.LinkPersistInfo(this.barAnalysisDailyTemperatureGraphs),
            new DevExpress.XtraBars.LinkPersistInfo(this.barAnalysisRegimeConsumption),
            new DevExpress.XtraBars.LinkPersistInfo(this.barAnalysisRegimeConsumptions),
            new DevExpress.XtraBars.LinkPersistInfo(this.barAnalysisQualityHws),
            new DevExpress.XtraBars.LinkPersistInfo(this.barAnalysisQualitysHws),
            new DevExpress.XtraBars.LinkPersistInfo(this.barAnalysisSettings, true)});
            this.barAnalysisMenu.Name = "barAnalysisMenu";
            this.barAnalysisMenu.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.Caption;
            // 
            // barAnalysis
            // 
            this.barAnalysis.Caption = "Анализ";
            this.barAnalysis.Id = 64;
            this.barAnalysis.ImageOptions.ImageIndex = 35;
            this.barAnalysis.Name = "barAnalysis";
            this.barAnalysis.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(barAnalysisOutOfSetPoint_ItemClick);
            // 
            // barAnalysisTemperatureGraph
            // 
            this.barAnalysisTemperatureGraph.Caption = "Анализ температурного графика";
            this.barAnalysisTemperatureGraph.Id = 51;
            this.barAnalysisTemperatureGraph.ImageOptions.ImageIndex = 44;
            this.barAnalysisTemperatureGraph.Name = "barAnalysisTemperatureGraph";
            this.barAnalysisTemperatureGraph.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barAnalysisTemperatureGraph_ItemClick);
            // 
            // barAnalysisTemperatureGraphs
            // 
            this.barAnalysisTemperatureGraphs.Caption = "Анализ температурных графиков";
            this.barAnalysisTemperatureGraphs.Id = 54;
            this.barAnalysisTemperatureGraphs.ImageOptions.ImageIndex = 44;
            this.barAnalysisTemperatureGraphs.Name = "barAnalysisTemperatureGraphs";
            this.barAnalysisTemperatureGraphs.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barAnalysisTemperatureGraphs_ItemClick);
            // 
            // barAnalysisDailyTemperatureGraphs
            // 
            this.barAnalysisDailyTemperatureGraphs.Caption = "Анализ температурных графиков (посуточно)";
            this.barAnalysisDailyTemperatureGraphs.Id = 77;
            this.barAnalysisDailyTemperatureGraphs.ImageOptions.ImageIndex = 44;
            this.barAnalysisDailyTemperatureGraphs.Name = "barAnalysisDailyTemperatureGraphs";
            this.barAnalysisDailyTemperatureGraphs.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barAnalysisDailyTemperatureGraphs_ItemClick);
            // 
            // barAnalysisRegimeConsumption
            // 
            this.barAnalysisRegimeConsumption.Caption = "Анализ соблюдения режима теплопотребления";
            this.barAnalysisRegimeConsumption.Id = 55;
            this.barAnalysisRegimeConsumption.ImageOptions.ImageIndex = 42;
            this.barAnalysisRegimeConsumption.Name = "barAnalysisRegimeConsumption";
            this.barAnalysisRegimeConsumption.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barAnalysisRegimeConsumption_ItemClick);
            // 
            // barAnalysisRegimeConsumptions
            // 
            this.barAnalysisRegimeConsumptions.Caption = "Анализ соблюдения режимов теплопотребления";
            this.barAnalysisRegimeConsumptions.Id = 56;
            this.barAnalysisRegimeConsumptions.ImageOptions.ImageIndex = 42;
            this.barAnalysisRegimeConsumptions.Name = "barAnalysisRegimeConsumptions";
            this.barAnalysisRegimeConsumptions.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barAnalysisRegimeConsumptions_ItemClick);
            // 
            // barAnalysisQualityHws
            // 
            this.barAnalysisQualityHws.Caption = "Анализ температуры ГВС";
            this.barAnalysisQualityHws.Id = 57;
            this.barAnalysisQualityHws.ImageOptions.ImageIndex = 40;
            this.barAnalysisQualityHws.Name = "barAnalysisQualityHws";
            this.barAnalysisQualityHws.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barAnalysisQualityHws_ItemClick);
            // 
            // barAnalysisQualitysHws
            // 
            this.barAnalysisQualitysHws.Caption = "Анализ качества поставки ГВС";
            this.barAnalysisQualitysHws.Id = 57;
            this.barAnalysisQualitysHws.ImageOptions.ImageIndex = 40;
            this.barAnalysisQualitysHws.Name = "barAnalysisQualitysHws";
            this.barAnalysisQualitysHws.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barAnalysisQualitysHws_ItemClick);
            // 
            // barAnalysisSettings
            // 
            this.barAnalysisSettings.Caption = "Параметры анализа";
            this.barAnalysisSettings.Id = 65;
            this.barAnalysisSettings.ImageOptions.ImageIndex = 45;
            this.barAnalysisSettings.Name = "barAnalysisSettings";
            this.barAnalysisSettings.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barAnalysisSettings_ItemClick);
            // 
            // barSystemMessageStatus
            // 
            this.barSystemMessageStatus.Caption = "Состояние";
            this.barSystemMessageStatus.Id = 49;
            this.barSystemMessageStatus.ImageOptions.ImageIndex = 34;
            this.barSystemMessageStatus.Name = "barSystemMessageStatus";
            this.barSystemMessageStatus.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barSystemMessageStatus_ItemClick);
            // 
            // barSystemMessageUser
            // 
            this.barSystemMessageUser.Caption = "Уведомления";
            this.barSystemMessageUser.Id = 62;
            this.barSystemMessageUser.ImageOptions.ImageIndex = 38;
            this.barSystemMessageUser.Name = "barSystemMessageUser";
            this.barSystemMessageUser.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barSystemMessageUser_ItemClick);
            // 
            // barSystemMessage
            // 
            this.barSystemMessage.Caption = "Журнал сообщений";
            this.barSystemMessage.Id = 50;
            this.barSystemMessage.ImageOptions.ImageIndex = 33;
            this.barSystemMessage.Name = "barSystemMessage";
            this.barSystemMessage.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barSystemMessage_ItemClick);
            // 
            // barOpenMeasureScheme
            // 
            this.barOpenMeasureScheme.Caption = "Открыть точку учета";
            this.barOpenMeasureScheme.Id = 40;
            this.barOpenMeasureScheme.ImageOptions.ImageIndex = 16;
            this.barOpenMeasureScheme.Name = "barOpenMeasureScheme";
            this.barOpenMeasureScheme.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barOpenMeasureScheme_ItemClick);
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
            this.barFilter.Id = 47;
            this.barFilter.ImageOptions.ImageIndex = 29;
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
            this.barName.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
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
            this.barStatusSelection.Id = 43;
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
            this.barDockControlTop.Size = new System.Drawing.Size(1097, 24);
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.barDockControlBottom.Location = new System.Drawing.Point(0, 466);
            this.barDockControlBottom.Manager = this.barManager;
            this.barDockControlBottom.Size = new System.Drawing.Size(1097, 24);
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.barDockControlLeft.Location = new System.Drawing.Point(0, 24);
            this.barDockControlLeft.Manager = this.barManager;
            this.barDockControlLeft.Size = new System.Drawing.Size(0, 442);
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.barDockControlRight.Location = new System.Drawing.Point(1097, 24);
            this.barDockControlRight.Manager = this.barManager;
            this.barDockControlRight.Size = new System.Drawing.Size(0, 442);
            // 
            // imageCollection
            // 
            this.imageCollection.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("imageCollection.ImageStream")));
            this.imageCollection.InsertImage(global::ObvaTo.Forms.Properties.Resources.Action_Save, "Action_Save", typeof(global::ObvaTo.Forms.Properties.Resources), 0);
            this.imageCollection.Images.SetKeyName(0, "Action_Save");
            this.imageCollection.InsertImage(global::ObvaTo.Forms.Properties.Resources.Action_SaveAs, "Action_SaveAs", typeof(global::ObvaTo.Forms.Properties.Resources), 1);
            this.imageCollection.Images.SetKeyName(1, "Action_SaveAs");
            this.imageCollection.InsertImage(global::ObvaTo.Forms.Properties.Resources.Item_Delete_16x16, "Item_Delete_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 2);
            this.imageCollection.Images.SetKeyName(2, "Item_Delete_16x16");
            this.imageCollection.InsertImage(global::ObvaTo.Forms.Properties.Resources.Equip_Settings, "Equip_Settings", typeof(global::ObvaTo.Forms.Properties.Resources), 3);
            this.imageCollection.Images.SetKeyName(3, "Equip_Settings");
            this.imageCollection.InsertImage(global::ObvaTo.Forms.Properties.Resources.EquipType_Common_16x16, "EquipType_Common_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 4);
            this.imageCollection.Images.SetKeyName(4, "EquipType_Common_16x16");
            this.imageCollection.InsertImage(global::ObvaTo.Forms.Properties.Resources.EquipStatus_Ok, "EquipStatus_Ok", typeof(global::ObvaTo.Forms.Properties.Resources), 5);
            this.imageCollection.Images.SetKeyName(5, "EquipStatus_Ok");
            this.imageCollection.InsertImage(global::ObvaTo.Forms.Properties.Resources.EquipStatus_NoControl, "EquipStatus_NoControl", typeof(global::ObvaTo.Forms.Properties.Resources), 6);
            this.imageCollection.Images.SetKeyName(6, "EquipStatus_NoControl");
            this.imageCollection.InsertImage(global::ObvaTo.Forms.Properties.Resources.EquipStatus_NoData, "EquipStatus_NoData", typeof(global::ObvaTo.Forms.Properties.Resources), 7);
            this.imageCollection.Images.SetKeyName(7, "EquipStatus_NoData");
            this.imageCollection.InsertImage(global::ObvaTo.Forms.Properties.Resources.EquipStatus_Warning, "EquipStatus_Warning", typeof(global::ObvaTo.Forms.Properties.Resources), 8);
            this.imageCollection.Images.SetKeyName(8, "EquipStatus_Warning");
            this.imageCollection.InsertImage(global::ObvaTo.Forms.Properties.Resources.EquipStatus_Error, "EquipStatus_Error", typeof(global::ObvaTo.Forms.Properties.Resources), 9);
            this.imageCollection.Images.SetKeyName(9, "EquipStatus_Error");
            this.imageCollection.InsertImage(global::ObvaTo.Forms.Properties.Resources.Status_Ok, "Status_Ok", typeof(global::ObvaTo.Forms.Properties.Resources), OkIcon);
            this.imageCollection.Images.SetKeyName(OkIcon, "Status_Ok");
            this.imageCollection.InsertImage(global::ObvaTo.Forms.Properties.Resources.Status_Warning, "Status_Warning", typeof(global::ObvaTo.Forms.Properties.Resources), ErrorIcon);
            this.imageCollection.Images.SetKeyName(ErrorIcon, "Status_Warning");
            this.imageCollection.InsertImage(global::ObvaTo.Forms.Properties.Resources.Action_Clear, "Action_Clear", typeof(global::ObvaTo.Forms.Properties.Resources), 12);
            this.imageCollection.Images.SetKeyName(12, "Action_Clear");
            this.imageCollection.InsertImage(global::ObvaTo.Forms.Properties.Resources.Action_Exchange, "Action_Exchange", typeof(global::ObvaTo.Forms.Properties.Resources), 13);
            this.imageCollection.Images.SetKeyName(13, "Action_Exchange");
            this.imageCollection.InsertImage(global::ObvaTo.Forms.Properties.Resources.Action_Read, "Action_Read", typeof(global::ObvaTo.Forms.Properties.Resources), 14);
            this.imageCollection.Images.SetKeyName(14, "Action_Read");
            this.imageCollection.InsertImage(global::ObvaTo.Forms.Properties.Resources.Action_Stop, "Action_Stop", typeof(global::ObvaTo.Forms.Properties.Resources), 15);
            this.imageCollection.Images.SetKeyName(15, "Action_Stop");
            this.imageCollection.InsertImage(global::ObvaTo.Forms.Properties.Resources.Item_Edit_16x16, "Item_Edit_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 16);
            this.imageCollection.Images.SetKeyName(16, "Item_Edit_16x16");
            this.imageCollection.InsertImage(global::ObvaTo.Forms.Properties.Resources.Report_16x16, "Report_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 17);
            this.imageCollection.Images.SetKeyName(17, "Report_16x16");
            this.imageCollection.InsertImage(global::ObvaTo.Forms.Properties.Resources.EquipType_MakeReports_16x16, "EquipType_MakeReports_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 18);
            this.imageCollection.Images.SetKeyName(18, "EquipType_MakeReports_16x16");
            this.imageCollection.InsertImage(global::ObvaTo.Forms.Properties.Resources.MeasureScheme_SO, "MeasureScheme_SO", typeof(global::ObvaTo.Forms.Properties.Resources), 19);
            this.imageCollection.Images.SetKeyName(19, "MeasureScheme_SO");
            this.imageCollection.InsertImage(global::ObvaTo.Forms.Properties.Resources.MeasureScheme_GVS, "MeasureScheme_GVS", typeof(global::ObvaTo.Forms.Properties.Resources), 20);
            this.imageCollection.Images.SetKeyName(20, "MeasureScheme_GVS");
            this.imageCollection.InsertImage(global::ObvaTo.Forms.Properties.Resources.MeasureScheme_SO_GVS, "MeasureScheme_SO_GVS", typeof(global::ObvaTo.Forms.Properties.Resources), 21);
            this.imageCollection.Images.SetKeyName(21, "MeasureScheme_SO_GVS");
            this.imageCollection.InsertImage(global::ObvaTo.Forms.Properties.Resources.MeasureScheme_HVS, "MeasureScheme_HVS", typeof(global::ObvaTo.Forms.Properties.Resources), 22);
            this.imageCollection.Images.SetKeyName(22, "MeasureScheme_HVS");
            this.imageCollection.InsertImage(global::ObvaTo.Forms.Properties.Resources.MeasureScheme_Electric, "MeasureScheme_Electric", typeof(global::ObvaTo.Forms.Properties.Resources), 23);
            this.imageCollection.Images.SetKeyName(23, "MeasureScheme_Electric");
            this.imageCollection.InsertImage(global::ObvaTo.Forms.Properties.Resources.MeasureScheme_GAS, "MeasureScheme_GAS", typeof(global::ObvaTo.Forms.Properties.Resources), 24);
            this.imageCollection.Images.SetKeyName(24, "MeasureScheme_GAS");
            this.imageCollection.InsertImage(global::ObvaTo.Forms.Properties.Resources.MeasureScheme_PS, "MeasureScheme_PS", typeof(global::ObvaTo.Forms.Properties.Resources), 25);
            this.imageCollection.Images.SetKeyName(25, "MeasureScheme_PS");
            this.imageCollection.InsertImage(global::ObvaTo.Forms.Properties.Resources.MeasureScheme_PS_GVS, "MeasureScheme_PS_GVS", typeof(global::ObvaTo.Forms.Properties.Resources), 26);
            this.imageCollection.Images.SetKeyName(26, "MeasureScheme_PS_GVS");
            this.imageCollection.InsertImage(global::ObvaTo.Forms.Properties.Resources.MeasureScheme_Common, "MeasureScheme_Common", typeof(global::ObvaTo.Forms.Properties.Resources), 27);
            this.imageCollection.Images.SetKeyName(27, "MeasureScheme_Common");
            this.imageCollection.InsertImage(global::ObvaTo.Forms.Properties.Resources.EquipType_ListOfEquips_16x16, "EquipType_ListOfEquips_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 28);
            this.imageCollection.Images.SetKeyName(28, "EquipType_ListOfEquips_16x16");
            this.imageCollection.InsertImage(global::ObvaTo.Forms.Properties.Resources.Action_Filter_16x16, "Action_Filter_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 29);
            this.imageCollection.Images.SetKeyName(29, "Action_Filter_16x16");
            this.imageCollection.InsertImage(global::ObvaTo.Forms.Properties.Resources.Action_FilterClear_16x16, "Action_FilterClear_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 30);
            this.imageCollection.Images.SetKeyName(30, "Action_FilterClear_16x16");
            this.imageCollection.InsertImage(global::ObvaTo.Forms.Properties.Resources.EquipType_ListOfMeasureSchemes_16x16, "EquipType_ListOfMeasureSchemes_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 31);
            this.imageCollection.Images.SetKeyName(31, "EquipType_ListOfMeasureSchemes_16x16");
            this.imageCollection.InsertImage(global::ObvaTo.Forms.Properties.Resources.Set_ParamArchive, "Set_ParamArchive", typeof(global::ObvaTo.Forms.Properties.Resources), 32);
            this.imageCollection.Images.SetKeyName(32, "Set_ParamArchive");
            this.imageCollection.InsertImage(global::ObvaTo.Forms.Properties.Resources.Menu_SystemMessage_16x16, "Menu_SystemMessage_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 33);
            this.imageCollection.Images.SetKeyName(33, "Menu_SystemMessage_16x16");
            this.imageCollection.InsertImage(global::ObvaTo.Forms.Properties.Resources.Menu_SystemMessageStatus_16x16, "Menu_SystemMessageStatus_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 34);
            this.imageCollection.Images.SetKeyName(34, "Menu_SystemMessageStatus_16x16");
            this.imageCollection.InsertImage(global::ObvaTo.Forms.Properties.Resources.Menu_Analysis_16x16, "Menu_Analysis_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 35);
            this.imageCollection.Images.SetKeyName(35, "Menu_Analysis_16x16");
            this.imageCollection.InsertImage(global::ObvaTo.Forms.Properties.Resources.Menu_TemperatureGraph_16x16, "Menu_TemperatureGraph_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 36);
            this.imageCollection.Images.SetKeyName(36, "Menu_TemperatureGraph_16x16");
            this.imageCollection.InsertImage(global::ObvaTo.Forms.Properties.Resources.Menu_ReportTasks_16x16, "Menu_ReportTasks_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 37);
            this.imageCollection.Images.SetKeyName(37, "Menu_ReportTasks_16x16");
            this.imageCollection.InsertImage(global::ObvaTo.Forms.Properties.Resources.Menu_SystemMessageUser_16x16, "Menu_SystemMessageUser_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 38);
            this.imageCollection.Images.SetKeyName(38, "Menu_SystemMessageUser_16x16");
            this.imageCollection.Images.SetKeyName(39, "Analysis_Electric.png");
            this.imageCollection.Images.SetKeyName(40, "Analysis_GVS.png");
            this.imageCollection.Images.SetKeyName(41, "Analysis_HVS.png");
            this.imageCollection.Images.SetKeyName(42, "Analysis_SO.png");
            this.imageCollection.Images.SetKeyName(43, "Analysis_SO_GVS.png");
            this.imageCollection.Images.SetKeyName(44, "Analysis_TemperatureGraph.png");
            this.imageCollection.InsertImage(global::ObvaTo.Forms.Properties.Resources.Menu_AnalysisSettings, "Menu_AnalysisSettings", typeof(global::ObvaTo.Forms.Properties.Resources), 45);
            this.imageCollection.Images.SetKeyName(45, "Menu_AnalysisSettings");
            this.imageCollection.Images.SetKeyName(46, "Menu_Contract.png");
            this.imageCollection.Images.SetKeyName(47, "SystemNode");
            this.imageCollection.Images.SetKeyName(48, "boreport2_16x16.png");
            this.imageCollection.InsertImage(global::ObvaTo.Forms.Properties.Resources.MeasureScheme_Pressure, "MeasureScheme_Pressure", typeof(global::ObvaTo.Forms.Properties.Resources), 49);
            this.imageCollection.Images.SetKeyName(49, "MeasureScheme_Pressure");
            this.imageCollection.InsertImage(global::ObvaTo.Forms.Properties.Resources.MeasureScheme_Refill, "MeasureScheme_Refill", typeof(global::ObvaTo.Forms.Properties.Resources), 50);
            this.imageCollection.Images.SetKeyName(50, "MeasureScheme_Refill");
            this.imageCollection.InsertImage(global::ObvaTo.Forms.Properties.Resources.MeasureScheme_SV, "MeasureScheme_SV", typeof(global::ObvaTo.Forms.Properties.Resources), 51);
            this.imageCollection.Images.SetKeyName(51, "MeasureScheme_SV");
            this.imageCollection.InsertImage(global::ObvaTo.Forms.Properties.Resources.MeasureScheme_STV, "MeasureScheme_STV", typeof(global::ObvaTo.Forms.Properties.Resources), 52);
            this.imageCollection.Images.SetKeyName(52, "MeasureScheme_STV");
            this.imageCollection.InsertImage(global::ObvaTo.Forms.Properties.Resources.MeasureScheme_Level, "MeasureScheme_Level", typeof(global::ObvaTo.Forms.Properties.Resources), 53);
            this.imageCollection.Images.SetKeyName(53, "MeasureScheme_Level");
            this.imageCollection.InsertImage(global::ObvaTo.Forms.Properties.Resources.MeasureScheme_SO_Refill_HVS, "MeasureScheme_SO_Refill_HVS", typeof(global::ObvaTo.Forms.Properties.Resources), 54);
            this.imageCollection.Images.SetKeyName(54, "MeasureScheme_SO_Refill_HVS");
            this.imageCollection.InsertImage(global::ObvaTo.Forms.Properties.Resources.MeasureScheme_SO_Refill, "MeasureScheme_SO_Refill", typeof(global::ObvaTo.Forms.Properties.Resources), 55);
            this.imageCollection.Images.SetKeyName(55, "MeasureScheme_SO_Refill");
            this.imageCollection.InsertImage(global::ObvaTo.Forms.Properties.Resources.MeasureScheme_GVS_Refill, "MeasureScheme_GVS_Refill", typeof(global::ObvaTo.Forms.Properties.Resources), 56);
            this.imageCollection.Images.SetKeyName(56, "MeasureScheme_GVS_Refill");
            this.imageCollection.InsertImage(global::ObvaTo.Forms.Properties.Resources.MeasureScheme_SV_Refill, "MeasureScheme_SV_Refill", typeof(global::ObvaTo.Forms.Properties.Resources), 57);
            this.imageCollection.Images.SetKeyName(57, "MeasureScheme_SV_Refill");
            this.imageCollection.InsertImage(global::ObvaTo.Forms.Properties.Resources.MeasureScheme_SO_GVS_Refill, "MeasureScheme_SO_GVS_Refill", typeof(global::ObvaTo.Forms.Properties.Resources), 58);
            this.imageCollection.Images.SetKeyName(58, "MeasureScheme_SO_GVS_Refill");
            this.imageCollection.InsertImage(global::ObvaTo.Forms.Properties.Resources.MeasureScheme_GVS_Refill_HVS, "MeasureScheme_GVS_Refill_HVS", typeof(global::ObvaTo.Forms.Properties.Resources), 59);
            this.imageCollection.Images.SetKeyName(59, "MeasureScheme_GVS_Refill_HVS");
            this.imageCollection.InsertImage(global::ObvaTo.Forms.Properties.Resources.MeasureScheme_SO_GVS_Refill_HVS, "MeasureScheme_SO_GVS_Refill_HVS", typeof(global::ObvaTo.Forms.Properties.Resources), 60);
            this.imageCollection.Images.SetKeyName(60, "MeasureScheme_SO_GVS_Refill_HVS");
            this.imageCollection.InsertImage(global::ObvaTo.Forms.Properties.Resources.MeasureScheme_SO_GVS_HVS, "MeasureScheme_SO_GVS_HVS", typeof(global::ObvaTo.Forms.Properties.Resources), 61);
            this.imageCollection.Images.SetKeyName(61, "MeasureScheme_SO_GVS_HVS");
            // 
            // barStaticItem1
            // 
            this.barStaticItem1.Caption = "barStaticItem1";
            this.barStaticItem1.Id = 31;
            this.barStaticItem1.Name = "barStaticItem1";
            // 
            // barItbTest
            // 
            this.barItbTest.Caption = "ИТБ Тест";
            this.barItbTest.Id = 44;
            this.barItbTest.Name = "barItbTest";
            this.barItbTest.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barItbTest_ItemClick);
            // 
            // barNewEquipList
            // 
            this.barNewEquipList.Caption = "Создать список приборов";
            this.barNewEquipList.Id = 45;
            this.barNewEquipList.ImageOptions.ImageIndex = 28;
            this.barNewEquipList.Name = "barNewEquipList";
            this.barNewEquipList.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barNewEquipList_ItemClick);
            // 
            // barNewMeasureSchemeList
            // 
            this.barNewMeasureSchemeList.Caption = "Создать список точек учета";
            this.barNewMeasureSchemeList.Id = 46;
            this.barNewMeasureSchemeList.ImageOptions.ImageIndex = 31;
            this.barNewMeasureSchemeList.Name = "barNewMeasureSchemeList";
            this.barNewMeasureSchemeList.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barNewMeasureSchemeList_ItemClick);
            // 
            // barService
            // 
            this.barService.Caption = "Дополнительно";
            this.barService.Id = 52;
            this.barService.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barServiceDeletePresentData),
            new DevExpress.XtraBars.LinkPersistInfo(this.barMeasureSchemeCountersItem)});
            this.barService.Name = "barService";
            // 
            // barServiceDeletePresentData
            // 
            this.barServiceDeletePresentData.Caption = "Выполнить пересчет приведенных данных";
            this.barServiceDeletePresentData.Id = 53;
            this.barServiceDeletePresentData.Name = "barServiceDeletePresentData";
            this.barServiceDeletePresentData.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barServiceDeletePresentData_ItemClick);
            // 
            // barMeasureSchemeCountersItem
            // 
            this.barMeasureSchemeCountersItem.Caption = "Показания счетчиков";
            this.barMeasureSchemeCountersItem.Id = 63;
            this.barMeasureSchemeCountersItem.ImageOptions.ImageIndex = 31;
            this.barMeasureSchemeCountersItem.Name = "barMeasureSchemeCountersItem";
            this.barMeasureSchemeCountersItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonItem1_ItemClick);
            // 
            // barPointToMap
            // 
            this.barPointToMap.Caption = "Точки на карту";
            this.barPointToMap.Id = 58;
            this.barPointToMap.Name = "barPointToMap";
            this.barPointToMap.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barPointToMap_ItemClick);
            // 
            // barGroupOperationsSubItem
            // 
            this.barGroupOperationsSubItem.Caption = "Групповые операции";
            this.barGroupOperationsSubItem.Id = 66;
            this.barGroupOperationsSubItem.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barMeasureSchemeSeasonsItem),
            new DevExpress.XtraBars.LinkPersistInfo(this.barMeasureSchemeOnOffJournalItem),
            new DevExpress.XtraBars.LinkPersistInfo(this.barMeasureSchemeCAAJournalItem),
            new DevExpress.XtraBars.LinkPersistInfo(this.barCustomPropertiesItem),
            new DevExpress.XtraBars.LinkPersistInfo(this.barTemperatureGraphItem),
            new DevExpress.XtraBars.LinkPersistInfo(this.barContractParametersItem),
            new DevExpress.XtraBars.LinkPersistInfo(this.barReportCalcPropertiesItem),
            new DevExpress.XtraBars.LinkPersistInfo(this.barReportCollectionItem),
            new DevExpress.XtraBars.LinkPersistInfo(this.barReportTimeItem),
            new DevExpress.XtraBars.LinkPersistInfo(this.barNodeSettingsItem)});
            this.barGroupOperationsSubItem.Name = "barGroupOperationsSubItem";
            // 
            // barMeasureSchemeSeasonsItem
            // 
            this.barMeasureSchemeSeasonsItem.Caption = "Режимы работы";
            this.barMeasureSchemeSeasonsItem.Id = 67;
            this.barMeasureSchemeSeasonsItem.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("barMeasureSchemeSeasonsItem.ImageOptions.Image")));
            this.barMeasureSchemeSeasonsItem.Name = "barMeasureSchemeSeasonsItem";
            this.barMeasureSchemeSeasonsItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barMeasureSchemeSeasonsItem_ItemClick);
            // 
            // barMeasureSchemeOnOffJournalItem
            // 
            this.barMeasureSchemeOnOffJournalItem.Caption = "Журнал отключений";
            this.barMeasureSchemeOnOffJournalItem.Id = 75;
            this.barMeasureSchemeOnOffJournalItem.ImageOptions.ImageIndex = 48;
            this.barMeasureSchemeOnOffJournalItem.Name = "barMeasureSchemeOnOffJournalItem";
            this.barMeasureSchemeOnOffJournalItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barMeasureSchemeOnOffJournalItem_ItemClick);
            // 
            // barMeasureSchemeCAAJournalItem
            // 
            this.barMeasureSchemeCAAJournalItem.Caption = "Журнал отсутствия комм. допуска";
            this.barMeasureSchemeCAAJournalItem.Id = 76;
            this.barMeasureSchemeCAAJournalItem.ImageOptions.ImageIndex = 48;
            this.barMeasureSchemeCAAJournalItem.Name = "barMeasureSchemeCAAJournalItem";
            this.barMeasureSchemeCAAJournalItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barMeasureSchemeCAAJournalItem_ItemClick);
            // 
            // barCustomPropertiesItem
            // 
            this.barCustomPropertiesItem.Caption = "Пользовательские пареметры";
            this.barCustomPropertiesItem.Id = 68;
            this.barCustomPropertiesItem.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("barCustomPropertiesItem.ImageOptions.Image")));
            this.barCustomPropertiesItem.Name = "barCustomPropertiesItem";
            this.barCustomPropertiesItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barCustomPropertiesItem_ItemClick);
            // 
            // barTemperatureGraphItem
            // 
            this.barTemperatureGraphItem.Caption = "Настройки размещения и температурного графика";
            this.barTemperatureGraphItem.Id = 71;
            this.barTemperatureGraphItem.ImageOptions.ImageIndex = 36;
            this.barTemperatureGraphItem.Name = "barTemperatureGraphItem";
            this.barTemperatureGraphItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barTemperatureGraphItem_ItemClick);
            // 
            // barContractParametersItem
            // 
            this.barContractParametersItem.Caption = "Параметры договора";
            this.barContractParametersItem.Id = 74;
            this.barContractParametersItem.ImageOptions.ImageIndex = 46;
            this.barContractParametersItem.Name = "barContractParametersItem";
            this.barContractParametersItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barContractParametersItem_ItemClick);
            // 
            // barReportCalcPropertiesItem
            // 
            this.barReportCalcPropertiesItem.Caption = "Настройки расчета потребления тепла и горячей воды";
            this.barReportCalcPropertiesItem.Id = 69;
            this.barReportCalcPropertiesItem.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("barReportCalcPropertiesItem.ImageOptions.Image")));
            this.barReportCalcPropertiesItem.Name = "barReportCalcPropertiesItem";
            this.barReportCalcPropertiesItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barReportCalcPropertiesItem_ItemClick);
            // 
            // barReportCollectionItem
            // 
            this.barReportCollectionItem.Caption = "Список отчетных форм";
            this.barReportCollectionItem.Id = 70;
            this.barReportCollectionItem.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("barReportCollectionItem.ImageOptions.Image")));
            this.barReportCollectionItem.ImageOptions.LargeImage = ((System.Drawing.Image)(resources.GetObject("barReportCollectionItem.ImageOptions.LargeImage")));
            this.barReportCollectionItem.Name = "barReportCollectionItem";
            this.barReportCollectionItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barReportCollectionItem_ItemClick);
            // 
            // barReportTimeItem
            // 
            this.barReportTimeItem.Caption = "Настройки отчетного времени";
            this.barReportTimeItem.Id = 72;
            this.barReportTimeItem.ImageOptions.ImageIndex = 37;
            this.barReportTimeItem.Name = "barReportTimeItem";
            this.barReportTimeItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barReportTimeItem_ItemClick);
            // 
            // barNodeSettingsItem
            // 
            this.barNodeSettingsItem.Caption = "Параметры объекта учета";
            this.barNodeSettingsItem.Id = 73;
            this.barNodeSettingsItem.ImageOptions.ImageIndex = 47;
            this.barNodeSettingsItem.Name = "barNodeSettingsItem";
            this.barNodeSettingsItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barNodeSettingsItem_ItemClick);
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
            this.ErrorIconComboBox,
            this.IconComboBox,
            this.PollDataInfoEditRepositoryItem});
            this.gridControl.Size = new System.Drawing.Size(1097, 442);
            this.gridControl.TabIndex = 7;
            this.gridControl.ToolTipController = this.toolTipController1;
            this.gridControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {this.gridView});
            this.gridControl.DragDrop += new System.Windows.Forms.DragEventHandler(this.gridControl_DragDrop);
            this.gridControl.DragOver += new System.Windows.Forms.DragEventHandler(this.gridControl_DragOver);
            // 
            // gridView
            // 
            this.gridView.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.colErrorIcon,
            this.colStatusIcon,
            this.colIcon,
            this.colMeasureScheme,
            this.colNode,
            this.colState,
            this.colLastHourArchiveRow,
            this.colLastDayArchiveRow,
            this.colLastMonthArchiveRow,
            this.colLastCurrentRowTime,
            this.colEquipTimeSpan,
            this.colEquipLastPollDataSource,
            this.colNote,
            this.colSchemeSystemType,
            this.colConsumer,
            this.colTimeCreate,
            this.colTimeLastEdit,
            this.colUserNameLastEdit,
            this.colCoordinates,
            this.colId});
            this.gridView.FocusRectStyle = DevExpress.XtraGrid.Views.Grid.DrawFocusRectStyle.None;
            this.gridView.GridControl = this.gridControl;
            this.gridView.Name = "gridView";
            this.gridView.OptionsBehavior.Editable = false;
            this.gridView.OptionsCustomization.AllowColumnMoving = false;
            this.gridView.OptionsCustomization.AllowGroup = false;
            this.gridView.OptionsMenu.EnableColumnMenu = false;
            this.gridView.OptionsMenu.EnableFooterMenu = false;
            this.gridView.OptionsMenu.EnableGroupPanelMenu = false;
            this.gridView.OptionsPrint.AutoWidth = false;
            this.gridView.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.gridView.OptionsSelection.MultiSelect = true;
            this.gridView.OptionsView.ColumnAutoWidth = false;
            this.gridView.OptionsView.ShowGroupPanel = false;
            this.gridView.OptionsView.ShowIndicator = false;
            this.gridView.SortInfo.AddRange(new DevExpress.XtraGrid.Columns.GridColumnSortInfo[] {
            new DevExpress.XtraGrid.Columns.GridColumnSortInfo(this.colMeasureScheme, DevExpress.Data.ColumnSortOrder.Ascending)});
            this.gridView.RowCellClick += new DevExpress.XtraGrid.Views.Grid.RowCellClickEventHandler(this.gridView_RowCellClick);
            this.gridView.RowCellStyle += new DevExpress.XtraGrid.Views.Grid.RowCellStyleEventHandler(this.gridView_RowCellStyle);
            this.gridView.CustomRowCellEdit += new DevExpress.XtraGrid.Views.Grid.CustomRowCellEditEventHandler(this.gridView_CustomRowCellEdit);
            this.gridView.PopupMenuShowing += new DevExpress.XtraGrid.Views.Grid.PopupMenuShowingEventHandler(this.gridView_PopupMenuShowing);
            this.gridView.SelectionChanged += new DevExpress.Data.SelectionChangedEventHandler(this.gridView_SelectionChanged);
            this.gridView.FocusedRowChanged += new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventHandler(this.gridView_FocusedRowChanged);
            this.gridView.ColumnFilterChanged += new System.EventHandler(this.gridView_ColumnFilterChanged);
            this.gridView.CustomRowFilter += new DevExpress.XtraGrid.Views.Base.RowFilterEventHandler(this.gridView_CustomRowFilter);
            this.gridView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.gridView_KeyDown);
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
            this.colStatusIcon.Caption = "Состояние точки учета";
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
            this.colIcon.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.True;
            this.colIcon.OptionsColumn.ReadOnly = true;
            this.colIcon.OptionsColumn.ShowCaption = false;
            this.colIcon.OptionsFilter.AllowAutoFilter = false;
            this.colIcon.SortMode = DevExpress.XtraGrid.ColumnSortMode.Value;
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
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("СО", 19, 19),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("ГВС", 20, 20),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("СО+ГВС", 21, 21),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("ХВС", 22, 22),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("Электоэнергия", 23, 23),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("Газ", 24, 24),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("Пар", 25, 25),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("Пар+ГВС", 26, 26),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("Прочее", 27, 27),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("Давление", 49, 49),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("Подпитка", 50, 50),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("СВ", 51, 51),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("Сточные воды", 52, 52),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("Уровень", 53, 53),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("СО+ХВС+Подпитка", 54, 54),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("СО+Подпитка", 55, 55),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("ГВС+Подпитка", 56, 56),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("СВ+Подпитка", 57, 57),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("СО+ГВС+Подпитка", 58, 58),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("ГВС+Подпитка+ХВС", 59, 59),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("СО+ГВС+Подпитка+ХВС", 60, 60),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("СО+ГВС+ХВС", 61, 61)});
            this.IconComboBox.LargeImages = this.imageCollection;
            this.IconComboBox.Name = "IconComboBox";
            this.IconComboBox.SmallImages = this.imageCollection;
            // 
            // colMeasureScheme
            // 
            this.colMeasureScheme.Caption = "Точка учета";
            this.colMeasureScheme.FieldName = "MeasureScheme";
            this.colMeasureScheme.Fixed = DevExpress.XtraGrid.Columns.FixedStyle.Left;
            this.colMeasureScheme.MinWidth = 160;
            this.colMeasureScheme.Name = "colMeasureScheme";
            this.colMeasureScheme.OptionsColumn.AllowEdit = false;
            this.colMeasureScheme.OptionsColumn.ReadOnly = true;
            this.colMeasureScheme.UnboundType = DevExpress.Data.UnboundColumnType.String;
            this.colMeasureScheme.Visible = true;
            this.colMeasureScheme.VisibleIndex = 3;
            this.colMeasureScheme.Width = 370;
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
            this.colState.VisibleIndex = 5;
            this.colState.Width = 160;
            // 
            // colLastHourArchiveRow
            // 
            this.colLastHourArchiveRow.Caption = "Часовой архив";
            this.colLastHourArchiveRow.ColumnEdit = this.PollDataInfoEditRepositoryItem;
            this.colLastHourArchiveRow.FieldName = "LastHourArchiveRow";
            this.colLastHourArchiveRow.Name = "colLastHourArchiveRow";
            this.colLastHourArchiveRow.Visible = true;
            this.colLastHourArchiveRow.VisibleIndex = 6;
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
            this.colLastDayArchiveRow.VisibleIndex = 8;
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
            this.colLastCurrentRowTime.Name = "colLastCurrentRowTime";
            // 
            // colEquipTimeSpan
            // 
            this.colEquipTimeSpan.Caption = "Разница времени (ч.)";
            this.colEquipTimeSpan.DisplayFormat.FormatString = "f2";
            this.colEquipTimeSpan.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.colEquipTimeSpan.FieldName = "EquipTimeSpan";
            this.colEquipTimeSpan.Name = "colEquipTimeSpan";
            this.colEquipTimeSpan.Visible = true;
            this.colEquipTimeSpan.VisibleIndex = ErrorIcon;
            this.colEquipTimeSpan.Width = 120;
            // 
            // colEquipLastPollDataSource
            // 
            this.colEquipLastPollDataSource.Caption = "Ручной сбор";
            this.colEquipLastPollDataSource.FieldName = "EquipLastPollDataSource";
            this.colEquipLastPollDataSource.Name = "colEquipLastPollDataSource";
            this.colEquipLastPollDataSource.Visible = true;
            this.colEquipLastPollDataSource.VisibleIndex = 12;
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
            this.colNote.VisibleIndex = 7;
            this.colNote.Width = 160;
            // 
            // colSchemeSystemType
            // 
            this.colSchemeSystemType.Caption = "Система";
            this.colSchemeSystemType.FieldName = "SchemeSystemType";
            this.colSchemeSystemType.Name = "colSchemeSystemType";
            this.colSchemeSystemType.Visible = true;
            this.colSchemeSystemType.VisibleIndex = 9;
            this.colSchemeSystemType.Width = 130;
            // 
            // colConsumer
            // 
            this.colConsumer.Caption = "Потребитель";
            this.colConsumer.FieldName = "Consumer";
            this.colConsumer.Name = "colConsumer";
            this.colConsumer.Visible = true;
            this.colConsumer.VisibleIndex = 13;
            // 
            // colTimeCreate
            // 
            this.colTimeCreate.Caption = "Создана";
            this.colTimeCreate.FieldName = "TimeCreate";
            this.colTimeCreate.Name = "colTimeCreate";
            this.colTimeCreate.Visible = true;
            this.colTimeCreate.VisibleIndex = 14;
            this.colTimeCreate.Width = 130;
            // 
            // colTimeLastEdit
            // 
            this.colTimeLastEdit.Caption = "Изменена";
            this.colTimeLastEdit.FieldName = "TimeLastEdit";
            this.colTimeLastEdit.Name = "colTimeLastEdit";
            this.colTimeLastEdit.Visible = true;
            this.colTimeLastEdit.VisibleIndex = 15;
            this.colTimeLastEdit.Width = 130;
            // 
            // colUserNameLastEdit
            // 
            this.colUserNameLastEdit.Caption = "Пользователь";
            this.colUserNameLastEdit.FieldName = "UserNameLastEdit";
            this.colUserNameLastEdit.Name = "colUserNameLastEdit";
            this.colUserNameLastEdit.Visible = true;
            this.colUserNameLastEdit.VisibleIndex = 16;
            this.colUserNameLastEdit.Width = 130;
            // 
            // colCoordinates
            // 
            this.colCoordinates.Caption = "Координаты";
            this.colCoordinates.FieldName = "Coordinates";
            this.colCoordinates.Name = "colCoordinates";
            this.colCoordinates.Visible = true;
            this.colCoordinates.VisibleIndex = 17;
            this.colCoordinates.Width = 50;
            // 
            // colId
            // 
            this.colId.Caption = "Id";
            this.colId.FieldName = "Id";
            this.colId.Name = "colId";
            this.colId.Visible = true;
            this.colId.VisibleIndex = 18;
            // 
            // toolTipController1
            // 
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
            new DevExpress.XtraBars.LinkPersistInfo(this.barNewMeasureSchemeList),
            new DevExpress.XtraBars.LinkPersistInfo(this.barNewEquipList),
            new DevExpress.XtraBars.LinkPersistInfo(this.barViewReport, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barMakeReports),
            new DevExpress.XtraBars.LinkPersistInfo(this.barReportFiles),
            new DevExpress.XtraBars.LinkPersistInfo(this.barShowPollData, true),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.barAnalysisMenu, "", true, true, true, 0, null, DevExpress.XtraBars.BarItemPaintStyle.CaptionInMenu),
            new DevExpress.XtraBars.LinkPersistInfo(this.barSystemMessageStatus, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barSystemMessageUser),
            new DevExpress.XtraBars.LinkPersistInfo(this.barSystemMessage),
            new DevExpress.XtraBars.LinkPersistInfo(this.barService, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barGroupOperationsSubItem, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barOpenMeasureScheme, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barRemove),
            new DevExpress.XtraBars.LinkPersistInfo(this.barFilter, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barItbTest, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barPointToMap)});
            this.popupMenu1.Manager = this.barManager;
            this.popupMenu1.Name = "popupMenu1";
            // 
            // dsHelper
            // 
            this.dsHelper.Request += new ObvaTo.Services.DsHelperStartedEventHandler(this.dsHelper_Started);
            this.dsHelper.Stopped += new ObvaTo.Services.DsHelperStoppedEventHandler(this.dsHelper_Stopped);
            this.dsHelper.Response += new ObvaTo.Services.DsHelperResponseEventHandler(this.dsHelper_Response);
            // 
            // vspPrintHelper
            // 
            this.vspPrintHelper.AutoFitToPagesWidth = 1;
            this.vspPrintHelper.Bottom = 9.91D;
            this.vspPrintHelper.Component = this.gridControl;
            this.vspPrintHelper.Enabled = true;
            this.vspPrintHelper.ExportFileName = "Список точек учета";
            this.vspPrintHelper.FontFooter = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.vspPrintHelper.FontHeader = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.vspPrintHelper.Landscape = true;
            this.vspPrintHelper.Left = 20.07D;
            this.vspPrintHelper.PaperKind = System.Drawing.Printing.PaperKind.A4;
            this.vspPrintHelper.ReportFooter = null;
            this.vspPrintHelper.ReportHeader = null;
            this.vspPrintHelper.Right = 9.91D;
            this.vspPrintHelper.ScaleFactor = 100F;
            this.vspPrintHelper.Top = 9.91D;
            this.vspPrintHelper.BeforeExport += new System.ComponentModel.CancelEventHandler(this.vspPrintHelper_BeforeExport);
            // 
            // timerPollDataView
            // 
            this.timerPollDataView.Interval = 10000;
            this.timerPollDataView.Tick += new System.EventHandler(this.timerPollDataView_Tick);
            // 
            // VspFormMeasureSchemeList
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(1097, 490);
            this.Controls.Add(this.gridControl);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.IconOptions.Icon = ((System.Drawing.Icon)(resources.GetObject("VspFormMeasureSchemeList.IconOptions.Icon")));
            this.IconOptions.Image = global::ObvaTo.Forms.Properties.Resources.EquipType_ListOfMeasureSchemes_16x16;
            this.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.LookAndFeel.UseWindowsXPTheme = true;
            this.Margin = new System.Windows.Forms.Padding(5);
            this.Name = "VspFormMeasureSchemeList";
            this.Text = "Список точек учета";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.VspFormMeasureSchemeList_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.VspFormMeasureSchemeList_FormClosed);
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
