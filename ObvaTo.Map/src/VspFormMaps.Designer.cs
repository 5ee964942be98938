using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ObvaTo.Data;
using ObvaTo.Forms;
using ObvaTo.Services;
using DevExpress.XtraBars;
using DevExpress.Utils;
using DevExpress.Xpo;

namespace ObvaTo.Map
{
    partial class VspFormMaps
    {
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VspFormMaps));
            this.barManager1 = new DevExpress.XtraBars.BarManager(this.components);
            this.bar1 = new DevExpress.XtraBars.Bar();
            this.startEdit = new DevExpress.XtraBars.BarButtonItem();
            this.MenuAddGrid = new DevExpress.XtraBars.BarButtonItem();
            this.MenuRemoveGrid = new DevExpress.XtraBars.BarButtonItem();
            this.MenuMapScale = new DevExpress.XtraBars.BarButtonItem();
            this.MenuFullMap = new DevExpress.XtraBars.BarButtonItem();
            this.MenuMapLevelUp = new DevExpress.XtraBars.BarButtonItem();
            this.MenuMapLevelDown = new DevExpress.XtraBars.BarButtonItem();
            this.MapSize = new DevExpress.XtraBars.BarButtonItem();
            this.MapNodeSize = new DevExpress.XtraBars.BarButtonItem();
            this.barCheckItemCluster = new DevExpress.XtraBars.BarCheckItem();
            this.FindAddress = new DevExpress.XtraBars.BarButtonItem();
            this.GisFieldsSettings = new DevExpress.XtraBars.BarButtonItem();
            this.barReadSelected = new DevExpress.XtraBars.BarButtonItem();
            this.barStop = new DevExpress.XtraBars.BarButtonItem();
            this.barSettings = new DevExpress.XtraBars.BarButtonItem();
            this.barViewReport = new DevExpress.XtraBars.BarSubItem();
            this.barMakeReports = new DevExpress.XtraBars.BarSubItem();
            this.barReportFiles = new DevExpress.XtraBars.BarButtonItem();
            this.barShowPollData = new DevExpress.XtraBars.BarButtonItem();
            this.barAnalysisMenu = new DevExpress.XtraBars.BarSubItem();
            this.barAnalysis = new DevExpress.XtraBars.BarButtonItem();
            this.barAnalysisTemperatureGraph = new DevExpress.XtraBars.BarButtonItem();
            this.barAnalysisRegimeConsumption = new DevExpress.XtraBars.BarButtonItem();
            this.barAnalysisQualityHws = new DevExpress.XtraBars.BarButtonItem();
            this.barAnalysisSettings = new DevExpress.XtraBars.BarButtonItem();
            this.barSystemMessageStatus = new DevExpress.XtraBars.BarButtonItem();
            this.barSystemMessageUser = new DevExpress.XtraBars.BarButtonItem();
            this.barSystemMessage = new DevExpress.XtraBars.BarButtonItem();
            this.barOpen = new DevExpress.XtraBars.BarButtonItem();
            this.barRemove = new DevExpress.XtraBars.BarButtonItem();
            this.barSubFilter = new DevExpress.XtraBars.BarSubItem();
            this.bar3 = new DevExpress.XtraBars.Bar();
            this.StatusLabel = new DevExpress.XtraBars.BarStaticItem();
            this.barStatusProgress = new DevExpress.XtraBars.BarEditItem();
            this.repositoryItemProgressBar1 = new DevExpress.XtraEditors.Repository.RepositoryItemProgressBar();
            this.barStatusSelection = new DevExpress.XtraBars.BarStaticItem();
            this.barCurrentLevel = new DevExpress.XtraBars.BarStaticItem();
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.imageCollection1 = new DevExpress.Utils.ImageCollection(this.components);
            this.ConMenuMove = new DevExpress.XtraBars.BarButtonItem();
            this.ConMenuEdit = new DevExpress.XtraBars.BarButtonItem();
            this.ConMenuDelete = new DevExpress.XtraBars.BarButtonItem();
            this.ConMenuDeleteReference = new DevExpress.XtraBars.BarButtonItem();
            this.barSymbolScheme = new DevExpress.XtraBars.BarButtonItem();
            this.barNewMeasureSchemeList = new DevExpress.XtraBars.BarButtonItem();
            this.barNewEquipList = new DevExpress.XtraBars.BarButtonItem();
            this.barLinkContainerItem1 = new DevExpress.XtraBars.BarLinkContainerItem();
            this.splitContainerControl1 = new ObvaTo.Forms.VspSplitContainerControl();
            this.mapControl1 = new ObvaTo.Map.MapControl();
            this.mapLevelControl1 = new ObvaTo.Map.MapLevelControl();
            this.toolTipController1 = new DevExpress.Utils.ToolTipController(this.components);
            this.popupMenu1 = new DevExpress.XtraBars.PopupMenu(this.components);
            this.dsHelper = new ObvaTo.Services.DsHelper(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemProgressBar1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imageCollection1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl1)).BeginInit();
            this.splitContainerControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenu1)).BeginInit();
            this.SuspendLayout();
            // 
            // barManager1
            // 
            this.barManager1.AllowCustomization = false;
            this.barManager1.AllowItemAnimatedHighlighting = false;
            this.barManager1.AllowMoveBarOnToolbar = false;
            this.barManager1.AllowQuickCustomization = false;
            this.barManager1.AllowShowToolbarsPopup = false;
            this.barManager1.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.bar1,
            this.bar3});
            this.barManager1.DockControls.Add(this.barDockControlTop);
            this.barManager1.DockControls.Add(this.barDockControlBottom);
            this.barManager1.DockControls.Add(this.barDockControlLeft);
            this.barManager1.DockControls.Add(this.barDockControlRight);
            this.barManager1.Form = this;
            this.barManager1.Images = this.imageCollection1;
            this.barManager1.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemProgressBar1});
            this.barManager1.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.MenuAddGrid,
            this.MenuRemoveGrid,
            this.MenuMapScale,
            this.MenuFullMap,
            this.ConMenuMove,
            this.ConMenuEdit,
            this.ConMenuDelete,
            this.ConMenuDeleteReference,
            this.StatusLabel,
            this.MenuMapLevelUp,
            this.MenuMapLevelDown,
            this.startEdit,
            this.barSymbolScheme,
            this.barReadSelected,
            this.barStop,
            this.barSettings,
            this.barViewReport,
            this.barSystemMessageStatus,
            this.barSystemMessage,
            this.barOpen,
            this.barRemove,
            this.barStatusProgress,
            this.barStatusSelection,
            this.barShowPollData,
            this.barNewMeasureSchemeList,
            this.barNewEquipList,
            this.barCurrentLevel,
            this.MapSize,
            this.MapNodeSize,
            this.barLinkContainerItem1,
            this.FindAddress,
            this.GisFieldsSettings,
            this.barSystemMessageUser,
            this.barCheckItemCluster,
            this.barReportFiles,
            this.barAnalysisMenu,
            this.barAnalysisTemperatureGraph,
            this.barMakeReports,
            this.barSubFilter,
            this.barAnalysisRegimeConsumption,
            this.barAnalysisQualityHws,
            this.barAnalysis,
            this.barAnalysisSettings});
            this.barManager1.MaxItemId = 47;
            this.barManager1.StatusBar = this.bar3;
            // 
            // bar1
            // 
            this.bar1.BarName = "Сервис";
            this.bar1.DockCol = 0;
            this.bar1.DockRow = 0;
            this.bar1.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.bar1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.startEdit),
            new DevExpress.XtraBars.LinkPersistInfo(this.MenuAddGrid, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.MenuRemoveGrid),
            new DevExpress.XtraBars.LinkPersistInfo(this.MenuMapScale, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.MenuFullMap),
            new DevExpress.XtraBars.LinkPersistInfo(this.MenuMapLevelUp, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.MenuMapLevelDown),
            new DevExpress.XtraBars.LinkPersistInfo(this.MapSize, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.MapNodeSize),
            new DevExpress.XtraBars.LinkPersistInfo(this.barCheckItemCluster),
            new DevExpress.XtraBars.LinkPersistInfo(this.FindAddress),
            new DevExpress.XtraBars.LinkPersistInfo(this.GisFieldsSettings),
            new DevExpress.XtraBars.LinkPersistInfo(this.barReadSelected, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barStop),
            new DevExpress.XtraBars.LinkPersistInfo(this.barSettings, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barViewReport, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barMakeReports),
            new DevExpress.XtraBars.LinkPersistInfo(this.barReportFiles),
            new DevExpress.XtraBars.LinkPersistInfo(this.barShowPollData, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barAnalysisMenu),
            new DevExpress.XtraBars.LinkPersistInfo(this.barSystemMessageStatus, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barSystemMessageUser),
            new DevExpress.XtraBars.LinkPersistInfo(this.barSystemMessage),
            new DevExpress.XtraBars.LinkPersistInfo(this.barOpen, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barRemove),
            new DevExpress.XtraBars.LinkPersistInfo(this.barSubFilter, true)});
            this.bar1.OptionsBar.AllowQuickCustomization = false;
            this.bar1.OptionsBar.DisableClose = true;
            this.bar1.OptionsBar.DisableCustomization = true;
            this.bar1.OptionsBar.DrawBorder = false;
            this.bar1.Text = "Сервис";
            // 
            // startEdit
            // 
            this.startEdit.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
            this.startEdit.Caption = "Редактировать";
            this.startEdit.Id = 11;
            this.startEdit.ImageOptions.ImageIndex = 0;
            this.startEdit.Name = "startEdit";
            this.startEdit.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.startEdit_ItemClick);
            // 
            // MenuAddGrid
            // 
            this.MenuAddGrid.Caption = "Добавить сетку";
            this.MenuAddGrid.Id = 0;
            this.MenuAddGrid.ImageOptions.ImageIndex = 1;
            this.MenuAddGrid.Name = "MenuAddGrid";
            this.MenuAddGrid.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.MenuAddGrid_ItemClick);
            // 
            // MenuRemoveGrid
            // 
            this.MenuRemoveGrid.Caption = "Удалить сетку";
            this.MenuRemoveGrid.Id = 1;
            this.MenuRemoveGrid.ImageOptions.ImageIndex = 2;
            this.MenuRemoveGrid.Name = "MenuRemoveGrid";
            this.MenuRemoveGrid.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonItem1_ItemClick);
            // 
            // MenuMapScale
            // 
            this.MenuMapScale.Caption = "Масштаб";
            this.MenuMapScale.Id = 2;
            this.MenuMapScale.ImageOptions.ImageIndex = 3;
            this.MenuMapScale.Name = "MenuMapScale";
            this.MenuMapScale.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonItem2_ItemClick);
            // 
            // MenuFullMap
            // 
            this.MenuFullMap.Caption = "Все";
            this.MenuFullMap.Id = 3;
            this.MenuFullMap.ImageOptions.ImageIndex = 4;
            this.MenuFullMap.Name = "MenuFullMap";
            this.MenuFullMap.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonItem3_ItemClick);
            // 
            // MenuMapLevelUp
            // 
            this.MenuMapLevelUp.Caption = "На уровень выше";
            this.MenuMapLevelUp.Id = 9;
            this.MenuMapLevelUp.ImageOptions.ImageIndex = 5;
            this.MenuMapLevelUp.Name = "MenuMapLevelUp";
            this.MenuMapLevelUp.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.MenuMapLevelUp_ItemClick);
            // 
            // MenuMapLevelDown
            // 
            this.MenuMapLevelDown.Caption = "На уровень ниже";
            this.MenuMapLevelDown.Id = 10;
            this.MenuMapLevelDown.ImageOptions.ImageIndex = 6;
            this.MenuMapLevelDown.Name = "MenuMapLevelDown";
            this.MenuMapLevelDown.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.MenuMapLevelDown_ItemClick);
            // 
            // MapSize
            // 
            this.MapSize.Caption = "Задать размер карты";
            this.MapSize.Id = 27;
            this.MapSize.ImageOptions.ImageIndex = 20;
            this.MapSize.Name = "MapSize";
            this.MapSize.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.MapSize_ItemClick);
            // 
            // MapNodeSize
            // 
            this.MapNodeSize.Caption = "Задать размер узлов";
            this.MapNodeSize.Id = 28;
            this.MapNodeSize.ImageOptions.ImageIndex = 21;
            this.MapNodeSize.Name = "MapNodeSize";
            this.MapNodeSize.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.MapNodeSize_ItemClick);
            // 
            // barCheckItemCluster
            // 
            this.barCheckItemCluster.BindableChecked = true;
            this.barCheckItemCluster.Caption = "Отключить группировку";
            this.barCheckItemCluster.Checked = true;
            this.barCheckItemCluster.Id = 34;
            this.barCheckItemCluster.ImageOptions.ImageIndex = 25;
            this.barCheckItemCluster.Name = "barCheckItemCluster";
            this.barCheckItemCluster.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            this.barCheckItemCluster.CheckedChanged += new DevExpress.XtraBars.ItemClickEventHandler(this.barCheckItemCluster_CheckedChanged);
            // 
            // FindAddress
            // 
            this.FindAddress.Caption = "Поиск адреса";
            this.FindAddress.Id = 30;
            this.FindAddress.ImageOptions.ImageIndex = 22;
            this.FindAddress.Name = "FindAddress";
            this.FindAddress.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.FindAddress_ItemClick);
            // 
            // GisFieldsSettings
            // 
            this.GisFieldsSettings.Caption = "Настройка связей с ГИС";
            this.GisFieldsSettings.Id = 31;
            this.GisFieldsSettings.ImageOptions.ImageIndex = 23;
            this.GisFieldsSettings.Name = "GisFieldsSettings";
            this.GisFieldsSettings.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.GisFieldsSettings_ItemClick);
            // 
            // barReadSelected
            // 
            this.barReadSelected.Caption = "Собрать данные с выделенной точки учета";
            this.barReadSelected.Id = 13;
            this.barReadSelected.ImageOptions.ImageIndex = 7;
            this.barReadSelected.Name = "barReadSelected";
            this.barReadSelected.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barReadSelected_ItemClick);
            // 
            // barStop
            // 
            this.barStop.Caption = "Остановить";
            this.barStop.Id = 14;
            this.barStop.ImageOptions.ImageIndex = 8;
            this.barStop.Name = "barStop";
            this.barStop.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barStop_ItemClick);
            // 
            // barSettings
            // 
            this.barSettings.Caption = "Настройки";
            this.barSettings.Id = 15;
            this.barSettings.ImageOptions.ImageIndex = 9;
            this.barSettings.Name = "barSettings";
            this.barSettings.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barSettings_ItemClick);
            // 
            // barViewReport
            // 
            this.barViewReport.Caption = "Сформировать отчет";
            this.barViewReport.Id = 16;
            this.barViewReport.ImageOptions.ImageIndex = 10;
            this.barViewReport.Name = "barViewReport";
            this.barViewReport.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionInMenu;
            // 
            // barMakeReports
            // 
            this.barMakeReports.Caption = "Сформировать отчеты";
            this.barMakeReports.Id = 38;
            this.barMakeReports.ImageOptions.ImageIndex = 30;
            this.barMakeReports.Name = "barMakeReports";
            this.barMakeReports.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionInMenu;
            // 
            // barReportFiles
            // 
            this.barReportFiles.Caption = "Сформированные отчеты";
            this.barReportFiles.Id = 35;
            this.barReportFiles.ImageOptions.ImageIndex = 26;
            this.barReportFiles.Name = "barReportFiles";
            this.barReportFiles.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonItem1_ItemClick_2);
            // 
            // barShowPollData
            // 
            this.barShowPollData.Caption = "Просмотр собранных данных";
            this.barShowPollData.Id = 23;
            this.barShowPollData.ImageOptions.ImageIndex = 17;
            this.barShowPollData.Name = "barShowPollData";
            this.barShowPollData.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barShowPollData_ItemClick);
            // 
            // barAnalysisMenu
            // 
            this.barAnalysisMenu.Caption = "Анализ";
            this.barAnalysisMenu.Id = 36;
            this.barAnalysisMenu.ImageOptions.ImageIndex = 28;
            this.barAnalysisMenu.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barAnalysis),
            new DevExpress.XtraBars.LinkPersistInfo(this.barAnalysisTemperatureGraph),
            new DevExpress.XtraBars.LinkPersistInfo(this.barAnalysisRegimeConsumption),
            new DevExpress.XtraBars.LinkPersistInfo(this.barAnalysisQualityHws),
            new DevExpress.XtraBars.LinkPersistInfo(this.barAnalysisSettings, true)});
            this.barAnalysisMenu.Name = "barAnalysisMenu";
            this.barAnalysisMenu.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionInMenu;
            // 
            // barAnalysis
            // 
            this.barAnalysis.Caption = "Анализ";
            this.barAnalysis.Id = 45;
            this.barAnalysis.ImageOptions.ImageIndex = 28;
            this.barAnalysis.Name = "barAnalysis";
            this.barAnalysis.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barAnalysis_ItemClick);
            // 
            // barAnalysisTemperatureGraph
            // 
            this.barAnalysisTemperatureGraph.Caption = "Анализ температурного графика";
            this.barAnalysisTemperatureGraph.Id = 37;
            this.barAnalysisTemperatureGraph.ImageOptions.ImageIndex = 32;
            this.barAnalysisTemperatureGraph.Name = "barAnalysisTemperatureGraph";
            this.barAnalysisTemperatureGraph.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barAnalysisTemperatureGraph_ItemClick);
            // 
            // barAnalysisRegimeConsumption
            // 
            this.barAnalysisRegimeConsumption.Caption = "Анализ режима теплопотребления";
            this.barAnalysisRegimeConsumption.Id = 41;
            this.barAnalysisRegimeConsumption.ImageOptions.ImageIndex = 33;
            this.barAnalysisRegimeConsumption.Name = "barAnalysisRegimeConsumption";
            this.barAnalysisRegimeConsumption.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barAnalysisRegimeConsumption_ItemClick);
            // 
            // barAnalysisQualityHws
            // 
            this.barAnalysisQualityHws.Caption = "Анализ температуры ГВС";
            this.barAnalysisQualityHws.Id = 43;
            this.barAnalysisQualityHws.ImageOptions.ImageIndex = 34;
            this.barAnalysisQualityHws.Name = "barAnalysisQualityHws";
            this.barAnalysisQualityHws.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barAnalysisQualityHws_ItemClick);
            // 
            // barAnalysisSettings
            // 
            this.barAnalysisSettings.Caption = "Параметры анализа";
            this.barAnalysisSettings.Id = 46;
            this.barAnalysisSettings.ImageOptions.ImageIndex = 35;
            this.barAnalysisSettings.Name = "barAnalysisSettings";
            this.barAnalysisSettings.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barAnalysisSettings_ItemClick);
            // 
            // barSystemMessageStatus
            // 
            this.barSystemMessageStatus.Caption = "Состояние";
            this.barSystemMessageStatus.Id = 17;
            this.barSystemMessageStatus.ImageOptions.ImageIndex = 11;
            this.barSystemMessageStatus.Name = "barSystemMessageStatus";
            this.barSystemMessageStatus.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barSystemMessageStatus_ItemClick);
            // 
            // barSystemMessageUser
            // 
            this.barSystemMessageUser.Caption = "Уведомления";
            this.barSystemMessageUser.Id = 32;
            this.barSystemMessageUser.ImageOptions.ImageIndex = 24;
            this.barSystemMessageUser.Name = "barSystemMessageUser";
            this.barSystemMessageUser.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonItem1_ItemClick_1);
            // 
            // barSystemMessage
            // 
            this.barSystemMessage.Caption = "Журнал сообщений";
            this.barSystemMessage.Id = 18;
            this.barSystemMessage.ImageOptions.ImageIndex = 12;
            this.barSystemMessage.Name = "barSystemMessage";
            this.barSystemMessage.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barSystemMessage_ItemClick);
            // 
            // barOpen
            // 
            this.barOpen.Caption = "Открыть точку учета";
            this.barOpen.Id = 19;
            this.barOpen.ImageOptions.ImageIndex = 13;
            this.barOpen.Name = "barOpen";
            this.barOpen.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barOpen_ItemClick);
            // 
            // barRemove
            // 
            this.barRemove.Caption = "Удалить с карты";
            this.barRemove.Id = 20;
            this.barRemove.ImageOptions.ImageIndex = 14;
            this.barRemove.Name = "barRemove";
            this.barRemove.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.ConMenuDelete_ItemClick);
            // 
            // barSubFilter
            // 
            this.barSubFilter.Caption = "Фильтр";
            this.barSubFilter.Id = 39;
            this.barSubFilter.ImageOptions.ImageIndex = 31;
            this.barSubFilter.Name = "barSubFilter";
            this.barSubFilter.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionInMenu;
            // 
            // bar3
            // 
            this.bar3.BarName = "Строка состояния";
            this.bar3.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Bottom;
            this.bar3.DockCol = 0;
            this.bar3.DockRow = 0;
            this.bar3.DockStyle = DevExpress.XtraBars.BarDockStyle.Bottom;
            this.bar3.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.StatusLabel),
            new DevExpress.XtraBars.LinkPersistInfo(this.barStatusProgress),
            new DevExpress.XtraBars.LinkPersistInfo(this.barStatusSelection),
            new DevExpress.XtraBars.LinkPersistInfo(this.barCurrentLevel)});
            this.bar3.OptionsBar.AllowQuickCustomization = false;
            this.bar3.OptionsBar.DrawDragBorder = false;
            this.bar3.OptionsBar.UseWholeRow = true;
            this.bar3.Text = "Строка состояния";
            // 
            // StatusLabel
            // 
            this.StatusLabel.Caption = "Готово";
            this.StatusLabel.Id = 8;
            this.StatusLabel.Name = "StatusLabel";
            // 
            // barStatusProgress
            // 
            this.barStatusProgress.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Left;
            this.barStatusProgress.Caption = "Прогресс";
            this.barStatusProgress.Edit = this.repositoryItemProgressBar1;
            this.barStatusProgress.EditWidth = 280;
            this.barStatusProgress.Id = 21;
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
            this.barStatusSelection.Id = 22;
            this.barStatusSelection.Name = "barStatusSelection";
            // 
            // barCurrentLevel
            // 
            this.barCurrentLevel.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Left;
            this.barCurrentLevel.Caption = "Текущий уровень:";
            this.barCurrentLevel.Id = 26;
            this.barCurrentLevel.Name = "barCurrentLevel";
            // 
            // barDockControlTop
            // 
            this.barDockControlTop.CausesValidation = false;
            this.barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.barDockControlTop.Location = new System.Drawing.Point(0, 0);
            this.barDockControlTop.Manager = this.barManager1;
            this.barDockControlTop.Size = new System.Drawing.Size(1313, 24);
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.barDockControlBottom.Location = new System.Drawing.Point(0, 692);
            this.barDockControlBottom.Manager = this.barManager1;
            this.barDockControlBottom.Size = new System.Drawing.Size(1313, 22);
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.barDockControlLeft.Location = new System.Drawing.Point(0, 24);
            this.barDockControlLeft.Manager = this.barManager1;
            this.barDockControlLeft.Size = new System.Drawing.Size(0, 668);
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.barDockControlRight.Location = new System.Drawing.Point(1313, 24);
            this.barDockControlRight.Manager = this.barManager1;
            this.barDockControlRight.Size = new System.Drawing.Size(0, 668);
            // 
            // imageCollection1
            // 
            this.imageCollection1.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("imageCollection1.ImageStream")));
            this.imageCollection1.RegisterAssemblies(new string[] {
                        "ObvaTo.Forms"});
            this.imageCollection1.Images.SetKeyName(0, "edit_16x16.png");
            this.imageCollection1.InsertImage(global::ObvaTo.Map.Properties.Resources.ButAddGrid, "ButAddGrid", typeof(global::ObvaTo.Map.Properties.Resources), 1);
            this.imageCollection1.Images.SetKeyName(1, "ButAddGrid");
            this.imageCollection1.InsertImage(global::ObvaTo.Map.Properties.Resources.ButRemoveGrid, "ButRemoveGrid", typeof(global::ObvaTo.Map.Properties.Resources), 2);
            this.imageCollection1.Images.SetKeyName(2, "ButRemoveGrid");
            this.imageCollection1.InsertImage(global::ObvaTo.Map.Properties.Resources.MenuMapScale, "MenuMapScale", typeof(global::ObvaTo.Map.Properties.Resources), 3);
            this.imageCollection1.Images.SetKeyName(3, "MenuMapScale");
            this.imageCollection1.InsertImage(global::ObvaTo.Map.Properties.Resources.MenuFullMap, "MenuFullMap", typeof(global::ObvaTo.Map.Properties.Resources), 4);
            this.imageCollection1.Images.SetKeyName(4, "MenuFullMap");
            this.imageCollection1.InsertImage(global::ObvaTo.Map.Properties.Resources.MapLevelUp, "MapLevelUp", typeof(global::ObvaTo.Map.Properties.Resources), 5);
            this.imageCollection1.Images.SetKeyName(5, "MapLevelUp");
            this.imageCollection1.InsertImage(global::ObvaTo.Map.Properties.Resources.MapLevelDown, "MapLevelDown", typeof(global::ObvaTo.Map.Properties.Resources), 6);
            this.imageCollection1.Images.SetKeyName(6, "MapLevelDown");
            this.imageCollection1.Images.SetKeyName(7, "Action_Read.png");
            this.imageCollection1.Images.SetKeyName(8, "Action_Stop.png");
            this.imageCollection1.Images.SetKeyName(9, "Settings.png");
            this.imageCollection1.Images.SetKeyName(10, "Report.png");
            this.imageCollection1.InsertImage(global::ObvaTo.Map.Properties.Resources.Menu_SystemMessageStatus_16x16, "Menu_SystemMessageStatus_16x16", typeof(global::ObvaTo.Map.Properties.Resources), 11);
            this.imageCollection1.Images.SetKeyName(11, "Menu_SystemMessageStatus_16x16");
            this.imageCollection1.InsertImage("ObvaTo.Forms.Resources.Images.Menu.Menu_SystemMessage.png", "Menu_SystemMessage.png", 12);
            this.imageCollection1.Images.SetKeyName(12, "Menu_SystemMessage.png");
            this.imageCollection1.Images.SetKeyName(13, "Item_Edit_16x16.png");
            this.imageCollection1.Images.SetKeyName(14, "Item_Delete_16x16.png");
            this.imageCollection1.Images.SetKeyName(15, "Set.png");
            this.imageCollection1.InsertImage("ObvaTo.Forms.Resources.Images.SymbolScheme.SymbolSchemaReal_16x16.png", "SymbolSchemaReal_16x16.png", 16);
            this.imageCollection1.Images.SetKeyName(16, "SymbolSchemaReal_16x16.png");
            this.imageCollection1.InsertImage(global::ObvaTo.Map.Properties.Resources.Set_ParamArchive, "Set_ParamArchive", typeof(global::ObvaTo.Map.Properties.Resources), 17);
            this.imageCollection1.Images.SetKeyName(17, "Set_ParamArchive");
            this.imageCollection1.Images.SetKeyName(18, "ListOfEquips.png");
            this.imageCollection1.Images.SetKeyName(19, "ListOfMeasureSchemes.png");
            this.imageCollection1.Images.SetKeyName(20, "defaultmap_16x16.png");
            this.imageCollection1.Images.SetKeyName(21, "geopointmap_16x16.png");
            this.imageCollection1.InsertImage(global::ObvaTo.Map.Properties.Resources.MenuFindAddress, "MenuFindAddress", typeof(global::ObvaTo.Map.Properties.Resources), 22);
            this.imageCollection1.Images.SetKeyName(22, "MenuFindAddress");
            this.imageCollection1.InsertImage(global::ObvaTo.Map.Properties.Resources.Import, "Import", typeof(global::ObvaTo.Map.Properties.Resources), 23);
            this.imageCollection1.Images.SetKeyName(23, "Import");
            this.imageCollection1.InsertImage(global::ObvaTo.Map.Properties.Resources.Menu_SystemMessageUser_16x16, "Menu_SystemMessageUser_16x16", typeof(global::ObvaTo.Map.Properties.Resources), 24);
            this.imageCollection1.Images.SetKeyName(24, "Menu_SystemMessageUser_16x16");
            this.imageCollection1.Images.SetKeyName(25, "MapCluster16х16.png");
            this.imageCollection1.Images.SetKeyName(26, "Menu_ReportTasks.png");
            this.imageCollection1.Images.SetKeyName(27, "selectall2_16x16.png");
            this.imageCollection1.Images.SetKeyName(28, "Menu_Analysis.png");
            this.imageCollection1.Images.SetKeyName(29, "Menu_TemperatureGraph.png");
            this.imageCollection1.InsertImage("ObvaTo.Forms.Resources.Images.EquipType.MakeReports.png", "MakeReports.png", 30);
            this.imageCollection1.Images.SetKeyName(30, "MakeReports.png");
            this.imageCollection1.Images.SetKeyName(31, "Action_Filter.png");
            this.imageCollection1.Images.SetKeyName(32, "Analysis_TemperatureGraph.png");
            this.imageCollection1.Images.SetKeyName(33, "Analysis_SO.png");
            this.imageCollection1.Images.SetKeyName(34, "Analysis_GVS.png");
            this.imageCollection1.InsertImage("ObvaTo.Forms.Resources.Images.Menu.Menu_AnalysisSettings.png", "Menu_AnalysisSettings.png", 35);
            this.imageCollection1.Images.SetKeyName(35, "Menu_AnalysisSettings.png");
            // 
            // ConMenuMove
            // 
            this.ConMenuMove.Caption = "Переместить";
            this.ConMenuMove.Id = 4;
            this.ConMenuMove.ImageOptions.ImageIndex = 27;
            this.ConMenuMove.Name = "ConMenuMove";
            this.ConMenuMove.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.ConMenuMove_ItemClick);
            // 
            // ConMenuEdit
            // 
            this.ConMenuEdit.Caption = "Редактировать";
            this.ConMenuEdit.Id = 5;
            this.ConMenuEdit.ImageOptions.ImageIndex = 0;
            this.ConMenuEdit.Name = "ConMenuEdit";
            this.ConMenuEdit.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.ConMenuEdit_ItemClick);
            // 
            // ConMenuDelete
            // 
            this.ConMenuDelete.Caption = "Удалить с карты";
            this.ConMenuDelete.Id = 6;
            this.ConMenuDelete.ImageOptions.ImageIndex = 14;
            this.ConMenuDelete.Name = "ConMenuDelete";
            this.ConMenuDelete.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.ConMenuDelete_ItemClick);
            // 
            // ConMenuDeleteReference
            // 
            this.ConMenuDeleteReference.Caption = "Удалить привязку";
            this.ConMenuDeleteReference.Id = 7;
            this.ConMenuDeleteReference.Name = "ConMenuDeleteReference";
            this.ConMenuDeleteReference.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.ConMenuDeleteReference_ItemClick);
            // 
            // barSymbolScheme
            // 
            this.barSymbolScheme.Caption = "Мнемосхема";
            this.barSymbolScheme.Id = 12;
            this.barSymbolScheme.ImageOptions.ImageIndex = 16;
            this.barSymbolScheme.Name = "barSymbolScheme";
            this.barSymbolScheme.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barSymbolScheme_ItemClick);
            // 
            // barNewMeasureSchemeList
            // 
            this.barNewMeasureSchemeList.Caption = "Создать список точек учета";
            this.barNewMeasureSchemeList.Id = 24;
            this.barNewMeasureSchemeList.ImageOptions.ImageIndex = 19;
            this.barNewMeasureSchemeList.Name = "barNewMeasureSchemeList";
            this.barNewMeasureSchemeList.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barNewMeasureSchemeList_ItemClick);
            // 
            // barNewEquipList
            // 
            this.barNewEquipList.Caption = "Создать список приборов";
            this.barNewEquipList.Id = 25;
            this.barNewEquipList.ImageOptions.ImageIndex = 18;
            this.barNewEquipList.Name = "barNewEquipList";
            this.barNewEquipList.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barNewEquipList_ItemClick);
            // 
            // barLinkContainerItem1
            // 
            this.barLinkContainerItem1.Caption = "barLinkContainerItem1";
            this.barLinkContainerItem1.Id = 29;
            this.barLinkContainerItem1.ImageOptions.ImageIndex = 28;
            this.barLinkContainerItem1.Name = "barLinkContainerItem1";
            this.barLinkContainerItem1.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionInMenu;
            // 
            // splitContainerControl1
            // 
            this.splitContainerControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainerControl1.Location = new System.Drawing.Point(0, 24);
            this.splitContainerControl1.Name = "splitContainerControl1";
            // 
            // splitContainerControl1.Panel1
            // 
            this.splitContainerControl1.Panel1.Controls.Add(this.mapControl1);
            this.splitContainerControl1.Panel1.Text = "Panel1";
            // 
            // splitContainerControl1.Panel2
            // 
            this.splitContainerControl1.Panel2.Controls.Add(this.mapLevelControl1);
            this.splitContainerControl1.Panel2.Text = "Panel2";
            this.splitContainerControl1.Size = new System.Drawing.Size(1313, 668);
            this.splitContainerControl1.SplitterPosition = 1115;
            this.splitContainerControl1.TabIndex = 6;
            this.splitContainerControl1.Resize += new System.EventHandler(this.splitContainerControl1_Resize);
            // 
            // mapControl1
            // 
            this.mapControl1.AllowDrop = true;
            this.mapControl1.Cursor = System.Windows.Forms.Cursors.Default;
            this.mapControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mapControl1.FMapTextColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.mapControl1.FMapTextSize = 0.5D;
            this.mapControl1.FullXmlConnectParams = null;
            this.mapControl1.IDMap = 0;
            this.mapControl1.Location = new System.Drawing.Point(0, 0);
            this.mapControl1.MapMode = ObvaTo.Map.MapMode.Edit;
            this.mapControl1.MapType = ObvaTo.Data.TypeMapEnum.Scheme;
            this.mapControl1.Name = "mapControl1";
            this.mapControl1.Size = new System.Drawing.Size(1111, 660);
            this.mapControl1.TabIndex = 2;
            this.mapControl1.XmlConnectParams = "";
            this.mapControl1.DragDrop += new System.Windows.Forms.DragEventHandler(this.VspFormMaps_DragDrop);
            this.mapControl1.DragEnter += new System.Windows.Forms.DragEventHandler(this.VspFormMaps_DragEnter);
            // 
            // mapLevelControl1
            // 
            this.mapLevelControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mapLevelControl1.Location = new System.Drawing.Point(0, 0);
            this.mapLevelControl1.MapData = null;
            this.mapLevelControl1.Name = "mapLevelControl1";
            this.mapLevelControl1.Size = new System.Drawing.Size(184, 660);
            this.mapLevelControl1.TabIndex = 2;
            this.mapLevelControl1.SelectedLevelItemChange += new System.EventHandler(this.mapLevelControl1_SelectedLevelItemChange);
            // 
            // popupMenu1
            // 
            this.popupMenu1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.ConMenuMove),
            new DevExpress.XtraBars.LinkPersistInfo(this.ConMenuEdit),
            new DevExpress.XtraBars.LinkPersistInfo(this.ConMenuDelete),
            new DevExpress.XtraBars.LinkPersistInfo(this.ConMenuDeleteReference),
            new DevExpress.XtraBars.LinkPersistInfo(this.barReadSelected, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barStop),
            new DevExpress.XtraBars.LinkPersistInfo(this.barSettings, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barNewMeasureSchemeList, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barNewEquipList),
            new DevExpress.XtraBars.LinkPersistInfo(this.barViewReport, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barMakeReports),
            new DevExpress.XtraBars.LinkPersistInfo(this.barReportFiles),
            new DevExpress.XtraBars.LinkPersistInfo(this.barShowPollData, true),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.barAnalysisMenu, "", true, true, true, 0, null, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph),
            new DevExpress.XtraBars.LinkPersistInfo(this.barSystemMessageStatus, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barSystemMessageUser),
            new DevExpress.XtraBars.LinkPersistInfo(this.barSystemMessage),
            new DevExpress.XtraBars.LinkPersistInfo(this.barOpen, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barSymbolScheme, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barSubFilter, true)});
            this.popupMenu1.Manager = this.barManager1;
            this.popupMenu1.Name = "popupMenu1";
            // 
            // dsHelper
            // 
            this.dsHelper.Request += new ObvaTo.Services.DsHelperStartedEventHandler(this.dsHelper_Started);
            this.dsHelper.Stopped += new ObvaTo.Services.DsHelperStoppedEventHandler(this.dsHelper_Stopped);
            this.dsHelper.Response += new ObvaTo.Services.DsHelperResponseEventHandler(this.dsHelper_Response);
            // 
            // VspFormMaps
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(1313, 714);
            this.Controls.Add(this.splitContainerControl1);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.IconOptions.Icon = ((System.Drawing.Icon)(resources.GetObject("VspFormMaps.IconOptions.Icon")));
            this.IconOptions.Image = global::ObvaTo.Map.Properties.Resources.Menu_Map;
            this.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.LookAndFeel.UseWindowsXPTheme = true;
            this.Name = "VspFormMaps";
            this.Text = "Карта";
            this.Activated += new System.EventHandler(this.VspFormMaps_Activated);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.VspFormMaps_FormClosing);
            this.Load += new System.EventHandler(this.VspFormMaps_Load);
            this.Resize += new System.EventHandler(this.VspFormMaps_Resize);
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemProgressBar1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imageCollection1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl1)).EndInit();
            this.splitContainerControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.popupMenu1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
