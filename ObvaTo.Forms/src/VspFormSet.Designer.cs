using System;
using System.ComponentModel;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using ObvaTo.Data;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;

namespace ObvaTo.Forms
{
	public partial class VspFormSet
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		private DevExpress.XtraBars.BarManager barManager1;
		private DevExpress.XtraBars.Bar bar1;
		private DevExpress.XtraBars.BarDockControl barDockControlTop;
		private DevExpress.XtraBars.BarDockControl barDockControlBottom;
		private DevExpress.XtraBars.BarDockControl barDockControlLeft;
		private DevExpress.XtraBars.BarDockControl barDockControlRight;
		private DevExpress.XtraBars.BarAndDockingController barAndDockingController1;
		private DevExpress.XtraBars.Docking.DockManager dockManager;
		private DevExpress.Utils.ImageCollection imageCollection1;
		private DevExpress.XtraBars.BarButtonItem BarItemCleanData;
		private DevExpress.XtraBars.PopupMenu popupMenu1;
		private DevExpress.XtraBars.Docking.DockPanel dockPanelLog;
		private DevExpress.XtraBars.Docking.ControlContainer controlConteinerLog;
		private VspLogControl vspLogControl1;
		private Services.TsHelper tsHelper;
		private DevExpress.XtraBars.BarButtonItem BarItemSaveAs;
		private DevExpress.XtraBars.BarButtonItem BarItemExchange;
		private DevExpress.XtraBars.BarButtonItem BarItemRead;
		private DevExpress.XtraBars.BarButtonItem BarItemWrite;
		private DevExpress.XtraBars.BarButtonItem BarItemStop;
		private DevExpress.XtraBars.BarButtonItem BarItemSave;
		private DevExpress.XtraBars.BarButtonItem BarItemEnterValue;
		private DevExpress.XtraBars.Docking.DockPanel panelParams;
		private DevExpress.XtraBars.Docking.ControlContainer dockPanel1_Container;
		private Controls.Set.VspEquipTypeParamControl vspEquipTypeParamControl1;
		private VspGridControl gridControl;
		private DevExpress.XtraGrid.Views.Grid.GridView gridView;
		private DevExpress.XtraGrid.Columns.GridColumn colEquip;
		private DevExpress.XtraGrid.Columns.GridColumn colChannel;
		private DevExpress.XtraGrid.Columns.GridColumn colValue;
		private DevExpress.XtraGrid.Columns.GridColumn colUnit;
		private DevExpress.XtraGrid.Columns.GridColumn colName;
		private DevExpress.XtraBars.BarButtonItem BarItemDelete;
		private DevExpress.XtraBars.BarButtonItem BarItemEnterChannel;
		private DevExpress.XtraBars.Docking.DockPanel panelMain;
		private DevExpress.XtraBars.Docking.ControlContainer controlContainer1;
		private DevExpress.XtraEditors.TextEdit textName;
		private DevExpress.XtraEditors.LabelControl labName;
		private System.Windows.Forms.Timer timerExchange;
		private DevExpress.XtraGrid.Columns.GridColumn colErrorIcon;
		private DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox ErrorImageComboBox;
		private DevExpress.Utils.ToolTipController toolTipController1;
		private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit editName;
		private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit editValue;
		private VspPrintHelper vspPrintHelper1;
		private ImageComboBoxEdit comboSetType;
		private DevExpress.XtraBars.Docking.DockPanel panelContainer1;
		private DevExpress.XtraEditors.LabelControl labelControl1;
		private DevExpress.XtraEditors.CheckEdit checkIsOpcAllowed;
		private BarButtonItem BarItemSettings;
		private DevExpress.XtraEditors.CheckEdit checkIsPollAllowed;
		private RepositoryItemComboBox editorMeasureUnitCombo;
		private RepositoryItemTextEdit editorMeasureUnitText;
		private DevExpress.XtraGrid.Columns.GridColumn colDataType;
		private RepositoryItemComboBox editorDataTypeCombo;
		private DevExpress.XtraGrid.Columns.GridColumn colRawValue;
		private DevExpress.XtraGrid.Columns.GridColumn colRawMeasureUnit;
		private DevExpress.XtraEditors.CheckEdit checkAvailableForAll;
		private DevExpress.XtraEditors.Repository.RepositoryItemDateEdit editorDateTime;
		private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit editorNumeric;
		private DevExpress.XtraEditors.TimeEdit timeOpcPollPeriod;
		private DevExpress.XtraEditors.LabelControl labelOpcNodeIdStyle;
		private DevExpress.XtraEditors.ImageComboBoxEdit comboOpcNodeIdStyle;
		private DevExpress.XtraEditors.CheckEdit checkOpcPollPeriod;
		private DevExpress.XtraEditors.LabelControl labelOpcPollPeriod;
		private DevExpress.XtraEditors.ImageComboBoxEdit comboOpcQuality;
		private DevExpress.XtraEditors.LabelControl labelControl3;
		private DevExpress.XtraEditors.LabelControl labelControl2;
		private DevExpress.XtraEditors.CheckEdit checkCustomizing;
		private DevExpress.XtraEditors.Repository.RepositoryItemComboBox editorValueCombo;

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VspFormSet));
			this.barManager1 = new DevExpress.XtraBars.BarManager(this.components);
			this.bar1 = new DevExpress.XtraBars.Bar();
			this.BarItemExchange = new DevExpress.XtraBars.BarButtonItem();
			this.BarItemRead = new DevExpress.XtraBars.BarButtonItem();
			this.BarItemWrite = new DevExpress.XtraBars.BarButtonItem();
			this.BarItemStop = new DevExpress.XtraBars.BarButtonItem();
			this.BarItemSettings = new DevExpress.XtraBars.BarButtonItem();
			this.BarItemSave = new DevExpress.XtraBars.BarButtonItem();
			this.BarItemSaveAs = new DevExpress.XtraBars.BarButtonItem();
			this.BarItemDelete = new DevExpress.XtraBars.BarButtonItem();
			this.BarItemEnterChannel = new DevExpress.XtraBars.BarButtonItem();
			this.BarItemEnterValue = new DevExpress.XtraBars.BarButtonItem();
			this.BarItemCleanData = new DevExpress.XtraBars.BarButtonItem();
			this.barAndDockingController1 = new DevExpress.XtraBars.BarAndDockingController(this.components);
			this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
			this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
			this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
			this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
			this.dockManager = new DevExpress.XtraBars.Docking.DockManager(this.components);
			this.panelContainer1 = new DevExpress.XtraBars.Docking.DockPanel();
			this.panelMain = new DevExpress.XtraBars.Docking.DockPanel();
			this.controlContainer1 = new DevExpress.XtraBars.Docking.ControlContainer();
			this.timeOpcPollPeriod = new DevExpress.XtraEditors.TimeEdit();
			this.checkOpcPollPeriod = new DevExpress.XtraEditors.CheckEdit();
			this.checkCustomizing = new DevExpress.XtraEditors.CheckEdit();
			this.checkAvailableForAll = new DevExpress.XtraEditors.CheckEdit();
			this.checkIsPollAllowed = new DevExpress.XtraEditors.CheckEdit();
			this.checkIsOpcAllowed = new DevExpress.XtraEditors.CheckEdit();
			this.comboOpcQuality = new DevExpress.XtraEditors.ImageComboBoxEdit();
			this.comboOpcNodeIdStyle = new DevExpress.XtraEditors.ImageComboBoxEdit();
			this.comboSetType = new DevExpress.XtraEditors.ImageComboBoxEdit();
			this.textName = new DevExpress.XtraEditors.TextEdit();
			this.labelOpcPollPeriod = new DevExpress.XtraEditors.LabelControl();
			this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
			this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
			this.labelOpcNodeIdStyle = new DevExpress.XtraEditors.LabelControl();
			this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
			this.labName = new DevExpress.XtraEditors.LabelControl();
			this.panelParams = new DevExpress.XtraBars.Docking.DockPanel();
			this.dockPanel1_Container = new DevExpress.XtraBars.Docking.ControlContainer();
			this.vspEquipTypeParamControl1 = new ObvaTo.Forms.Controls.Set.VspEquipTypeParamControl();
			this.dockPanelLog = new DevExpress.XtraBars.Docking.DockPanel();
			this.controlConteinerLog = new DevExpress.XtraBars.Docking.ControlContainer();
			this.vspLogControl1 = new ObvaTo.Forms.VspLogControl();
			this.imageCollection1 = new DevExpress.Utils.ImageCollection(this.components);
			this.popupMenu1 = new DevExpress.XtraBars.PopupMenu(this.components);
			this.tsHelper = new ObvaTo.Services.TsHelper(this.components);
			this.gridControl = new ObvaTo.Forms.VspGridControl();
			this.gridView = new DevExpress.XtraGrid.Views.Grid.GridView();
			this.colErrorIcon = new DevExpress.XtraGrid.Columns.GridColumn();
			this.ErrorImageComboBox = new DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox();
			this.colEquip = new DevExpress.XtraGrid.Columns.GridColumn();
			this.colChannel = new DevExpress.XtraGrid.Columns.GridColumn();
			this.colValue = new DevExpress.XtraGrid.Columns.GridColumn();
			this.editorValueCombo = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
			this.colUnit = new DevExpress.XtraGrid.Columns.GridColumn();
			this.colName = new DevExpress.XtraGrid.Columns.GridColumn();
			this.editName = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
			this.colDataType = new DevExpress.XtraGrid.Columns.GridColumn();
			this.colRawValue = new DevExpress.XtraGrid.Columns.GridColumn();
			this.colRawMeasureUnit = new DevExpress.XtraGrid.Columns.GridColumn();
			this.editValue = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
			this.editorMeasureUnitCombo = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
			this.editorMeasureUnitText = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
			this.editorDataTypeCombo = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
			this.editorDateTime = new DevExpress.XtraEditors.Repository.RepositoryItemDateEdit();
			this.editorNumeric = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
			this.toolTipController1 = new DevExpress.Utils.ToolTipController(this.components);
			this.timerExchange = new System.Windows.Forms.Timer(this.components);
			this.vspPrintHelper1 = new ObvaTo.Forms.VspPrintHelper(this.components);
			((System.ComponentModel.ISupportInitialize)(this.barManager1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.barAndDockingController1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dockManager)).BeginInit();
			this.panelContainer1.SuspendLayout();
			this.panelMain.SuspendLayout();
			this.controlContainer1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.timeOpcPollPeriod.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.checkOpcPollPeriod.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.checkCustomizing.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.checkAvailableForAll.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.checkIsPollAllowed.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.checkIsOpcAllowed.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.comboOpcQuality.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.comboOpcNodeIdStyle.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.comboSetType.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.textName.Properties)).BeginInit();
			this.panelParams.SuspendLayout();
			this.dockPanel1_Container.SuspendLayout();
			this.dockPanelLog.SuspendLayout();
			this.controlConteinerLog.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.imageCollection1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.popupMenu1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.gridControl)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.gridView)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ErrorImageComboBox)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.editorValueCombo)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.editName)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.editValue)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.editorMeasureUnitCombo)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.editorMeasureUnitText)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.editorDataTypeCombo)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.editorDateTime)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.editorDateTime.CalendarTimeProperties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.editorNumeric)).BeginInit();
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
			this.bar1});
			this.barManager1.Controller = this.barAndDockingController1;
			this.barManager1.DockControls.Add(this.barDockControlTop);
			this.barManager1.DockControls.Add(this.barDockControlBottom);
			this.barManager1.DockControls.Add(this.barDockControlLeft);
			this.barManager1.DockControls.Add(this.barDockControlRight);
			this.barManager1.DockManager = this.dockManager;
			this.barManager1.Form = this;
			this.barManager1.Images = this.imageCollection1;
			this.barManager1.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
			this.BarItemCleanData,
			this.BarItemSaveAs,
			this.BarItemExchange,
			this.BarItemWrite,
			this.BarItemRead,
			this.BarItemStop,
			this.BarItemEnterValue,
			this.BarItemSave,
			this.BarItemDelete,
			this.BarItemEnterChannel,
			this.BarItemSettings});
			this.barManager1.MaxItemId = 24;
			// 
			// bar1
			// 
			this.bar1.BarName = "Сервис";
			this.bar1.DockCol = 0;
			this.bar1.DockRow = 0;
			this.bar1.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
			this.bar1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
			new DevExpress.XtraBars.LinkPersistInfo(this.BarItemExchange),
			new DevExpress.XtraBars.LinkPersistInfo(this.BarItemRead),
			new DevExpress.XtraBars.LinkPersistInfo(this.BarItemWrite),
			new DevExpress.XtraBars.LinkPersistInfo(this.BarItemStop),
			new DevExpress.XtraBars.LinkPersistInfo(this.BarItemSettings, true),
			new DevExpress.XtraBars.LinkPersistInfo(this.BarItemSave, true),
			new DevExpress.XtraBars.LinkPersistInfo(this.BarItemSaveAs),
			new DevExpress.XtraBars.LinkPersistInfo(this.BarItemDelete, true),
			new DevExpress.XtraBars.LinkPersistInfo(this.BarItemEnterChannel, true),
			new DevExpress.XtraBars.LinkPersistInfo(this.BarItemEnterValue),
			new DevExpress.XtraBars.LinkPersistInfo(this.BarItemCleanData)});
			this.bar1.OptionsBar.DrawBorder = false;
			this.bar1.OptionsBar.DrawDragBorder = false;
			this.bar1.Text = "Сервис";
			// 
			// BarItemExchange
			// 
			this.BarItemExchange.Caption = "Опрос";
			this.BarItemExchange.Id = 4;
			this.BarItemExchange.ImageOptions.ImageIndex = 0;
			this.BarItemExchange.Name = "BarItemExchange";
			this.BarItemExchange.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarItemExchange_ItemClick);
			// 
			// BarItemRead
			// 
			this.BarItemRead.Caption = "Прочитать";
			this.BarItemRead.Id = 5;
			this.BarItemRead.ImageOptions.ImageIndex = 1;
			this.BarItemRead.Name = "BarItemRead";
			this.BarItemRead.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarItemRead_ItemClick);
			// 
			// BarItemWrite
			// 
			this.BarItemWrite.Caption = "Записать";
			this.BarItemWrite.Id = 6;
			this.BarItemWrite.ImageOptions.ImageIndex = 2;
			this.BarItemWrite.Name = "BarItemWrite";
			this.BarItemWrite.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarItemWrite_ItemClick);
			// 
			// BarItemStop
			// 
			this.BarItemStop.Caption = "Остановить";
			this.BarItemStop.Id = 7;
			this.BarItemStop.ImageOptions.ImageIndex = 3;
			this.BarItemStop.Name = "BarItemStop";
			this.BarItemStop.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarItemStop_ItemClick);
			// 
			// BarItemSettings
			// 
			this.BarItemSettings.Caption = "Настройки опроса";
			this.BarItemSettings.Id = 23;
			this.BarItemSettings.ImageOptions.ImageIndex = 11;
			this.BarItemSettings.Name = "BarItemSettings";
			this.BarItemSettings.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarItemSettings_ItemClick);
			// 
			// BarItemSave
			// 
			this.BarItemSave.Caption = "Сохранить";
			this.BarItemSave.Id = 10;
			this.BarItemSave.ImageOptions.ImageIndex = 4;
			this.BarItemSave.Name = "BarItemSave";
			this.BarItemSave.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarItemSave_ItemClick);
			// 
			// BarItemSaveAs
			// 
			this.BarItemSaveAs.Caption = "Сохранить как";
			this.BarItemSaveAs.Id = 3;
			this.BarItemSaveAs.ImageOptions.ImageIndex = 5;
			this.BarItemSaveAs.Name = "BarItemSaveAs";
			this.BarItemSaveAs.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarItemSaveAs_ItemClick);
			// 
			// BarItemDelete
			// 
			this.BarItemDelete.Caption = "Удалить";
			this.BarItemDelete.Id = 21;
			this.BarItemDelete.ImageOptions.ImageIndex = 8;
			this.BarItemDelete.Name = "BarItemDelete";
			this.BarItemDelete.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarItemDelete_ItemClick);
			// 
			// BarItemEnterChannel
			// 
			this.BarItemEnterChannel.Caption = "Ввод канала";
			this.BarItemEnterChannel.Id = 22;
			this.BarItemEnterChannel.ImageOptions.ImageIndex = 12;
			this.BarItemEnterChannel.Name = "BarItemEnterChannel";
			this.BarItemEnterChannel.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarItemEnterChannel_ItemClick);
			// 
			// BarItemEnterValue
			// 
			this.BarItemEnterValue.Caption = "Ввод значения";
			this.BarItemEnterValue.Id = 8;
			this.BarItemEnterValue.ImageOptions.ImageIndex = 7;
			this.BarItemEnterValue.Name = "BarItemEnterValue";
			this.BarItemEnterValue.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarItemEnterValue_ItemClick);
			// 
			// BarItemCleanData
			// 
			this.BarItemCleanData.Caption = "Очистить";
			this.BarItemCleanData.Id = 0;
			this.BarItemCleanData.ImageOptions.ImageIndex = 6;
			this.BarItemCleanData.Name = "BarItemCleanData";
			this.BarItemCleanData.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarItemCleanData_ItemClick);
			// 
			// barAndDockingController1
			// 
			this.barAndDockingController1.PropertiesBar.AllowLinkLighting = false;
			// 
			// barDockControlTop
			// 
			this.barDockControlTop.CausesValidation = false;
			this.barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
			this.barDockControlTop.Location = new System.Drawing.Point(0, 0);
			this.barDockControlTop.Manager = this.barManager1;
			this.barDockControlTop.Size = new System.Drawing.Size(849, 24);
			// 
			// barDockControlBottom
			// 
			this.barDockControlBottom.CausesValidation = false;
			this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.barDockControlBottom.Location = new System.Drawing.Point(0, 509);
			this.barDockControlBottom.Manager = this.barManager1;
			this.barDockControlBottom.Size = new System.Drawing.Size(849, 0);
			// 
			// barDockControlLeft
			// 
			this.barDockControlLeft.CausesValidation = false;
			this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
			this.barDockControlLeft.Location = new System.Drawing.Point(0, 24);
			this.barDockControlLeft.Manager = this.barManager1;
			this.barDockControlLeft.Size = new System.Drawing.Size(0, 485);
			// 
			// barDockControlRight
			// 
			this.barDockControlRight.CausesValidation = false;
			this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
			this.barDockControlRight.Location = new System.Drawing.Point(849, 24);
			this.barDockControlRight.Manager = this.barManager1;
			this.barDockControlRight.Size = new System.Drawing.Size(0, 485);
			// 
			// dockManager
			// 
			this.dockManager.Controller = this.barAndDockingController1;
			this.dockManager.DockingOptions.FloatOnDblClick = false;
			this.dockManager.DockingOptions.ShowCloseButton = false;
			this.dockManager.DockingOptions.ShowMaximizeButton = false;
			this.dockManager.Form = this;
			this.dockManager.MenuManager = this.barManager1;
			this.dockManager.RootPanels.AddRange(new DevExpress.XtraBars.Docking.DockPanel[] {
			this.panelContainer1,
			this.dockPanelLog});
			this.dockManager.TopZIndexControls.AddRange(new string[] {
			"DevExpress.XtraBars.BarDockControl",
			"DevExpress.XtraBars.StandaloneBarDockControl",
			"System.Windows.Forms.StatusBar",
			"System.Windows.Forms.MenuStrip",
			"System.Windows.Forms.StatusStrip",
			"DevExpress.XtraBars.Ribbon.RibbonStatusBar",
			"DevExpress.XtraBars.Ribbon.RibbonControl"});
			// 
			// panelContainer1
			// 
			this.panelContainer1.ActiveChild = this.panelMain;
			this.panelContainer1.Controls.Add(this.panelParams);
			this.panelContainer1.Controls.Add(this.panelMain);
			this.panelContainer1.Dock = DevExpress.XtraBars.Docking.DockingStyle.Right;
			this.panelContainer1.ID = new System.Guid("c567a3be-360e-46e0-9e7d-d6945b050403");
			this.panelContainer1.Location = new System.Drawing.Point(517, 24);
			this.panelContainer1.Name = "panelContainer1";
			this.panelContainer1.Options.AllowDockAsTabbedDocument = false;
			this.panelContainer1.Options.AllowFloating = false;
			this.panelContainer1.Options.FloatOnDblClick = false;
			this.panelContainer1.Options.ShowCloseButton = false;
			this.panelContainer1.Options.ShowMaximizeButton = false;
			this.panelContainer1.OriginalSize = new System.Drawing.Size(332, 200);
			this.panelContainer1.Size = new System.Drawing.Size(332, 485);
			this.panelContainer1.Tabbed = true;
			this.panelContainer1.Text = "panelContainer1";
			// 
			// panelMain
			// 
			this.panelMain.Controls.Add(this.controlContainer1);
			this.panelMain.Dock = DevExpress.XtraBars.Docking.DockingStyle.Fill;
			this.panelMain.ID = new System.Guid("44924541-06de-46fc-bf4d-94b028908832");
			this.panelMain.Location = new System.Drawing.Point(4, 26);
			this.panelMain.Name = "panelMain";
			this.panelMain.Options.AllowDockAsTabbedDocument = false;
			this.panelMain.Options.AllowFloating = false;
			this.panelMain.Options.FloatOnDblClick = false;
			this.panelMain.Options.ShowCloseButton = false;
			this.panelMain.Options.ShowMaximizeButton = false;
			this.panelMain.OriginalSize = new System.Drawing.Size(323, 424);
			this.panelMain.Size = new System.Drawing.Size(325, 430);
			this.panelMain.Text = "Настройки набора";
			// 
			// controlContainer1
			// 
			this.controlContainer1.Controls.Add(this.timeOpcPollPeriod);
			this.controlContainer1.Controls.Add(this.checkOpcPollPeriod);
			this.controlContainer1.Controls.Add(this.checkCustomizing);
			this.controlContainer1.Controls.Add(this.checkAvailableForAll);
			this.controlContainer1.Controls.Add(this.checkIsPollAllowed);
			this.controlContainer1.Controls.Add(this.checkIsOpcAllowed);
			this.controlContainer1.Controls.Add(this.comboOpcQuality);
			this.controlContainer1.Controls.Add(this.comboOpcNodeIdStyle);
			this.controlContainer1.Controls.Add(this.comboSetType);
			this.controlContainer1.Controls.Add(this.textName);
			this.controlContainer1.Controls.Add(this.labelOpcPollPeriod);
			this.controlContainer1.Controls.Add(this.labelControl3);
			this.controlContainer1.Controls.Add(this.labelControl2);
			this.controlContainer1.Controls.Add(this.labelOpcNodeIdStyle);
			this.controlContainer1.Controls.Add(this.labelControl1);
			this.controlContainer1.Controls.Add(this.labName);
			this.controlContainer1.Location = new System.Drawing.Point(0, 0);
			this.controlContainer1.Name = "controlContainer1";
			this.controlContainer1.Size = new System.Drawing.Size(325, 430);
			this.controlContainer1.TabIndex = 0;
			// 
			// timeOpcPollPeriod
			// 
			this.timeOpcPollPeriod.EditValue = new System.DateTime(2014, 1, 1, 0, 0, 1, 0);
			this.timeOpcPollPeriod.Location = new System.Drawing.Point(185, 134);
			this.timeOpcPollPeriod.Name = "timeOpcPollPeriod";
			this.timeOpcPollPeriod.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
			new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.timeOpcPollPeriod.Properties.Mask.EditMask = "HH:mm:ss";
			this.timeOpcPollPeriod.Size = new System.Drawing.Size(70, 20);
			this.timeOpcPollPeriod.TabIndex = 9;
			this.timeOpcPollPeriod.Tag = "controlProperties";
			// 
			// checkOpcPollPeriod
			// 
			this.checkOpcPollPeriod.Location = new System.Drawing.Point(23, 108);
			this.checkOpcPollPeriod.Name = "checkOpcPollPeriod";
			this.checkOpcPollPeriod.Properties.AutoWidth = true;
			this.checkOpcPollPeriod.Properties.Caption = "Выполнять паузы при опросе";
			this.checkOpcPollPeriod.Size = new System.Drawing.Size(172, 20);
			this.checkOpcPollPeriod.TabIndex = 7;
			this.checkOpcPollPeriod.CheckedChanged += new System.EventHandler(this.checkIsOpcAllowed_CheckedChanged);
			// 
			// checkCustomizing
			// 
			this.checkCustomizing.Location = new System.Drawing.Point(2, 238);
			this.checkCustomizing.Name = "checkCustomizing";
			this.checkCustomizing.Properties.AutoWidth = true;
			this.checkCustomizing.Properties.Caption = "Использовать в качестве настроечных параметров";
			this.checkCustomizing.Size = new System.Drawing.Size(286, 20);
			this.checkCustomizing.TabIndex = 15;
			this.checkCustomizing.CheckedChanged += new System.EventHandler(this.checkCustomizing_CheckedChanged);
			// 
			// checkAvailableForAll
			// 
			this.checkAvailableForAll.Location = new System.Drawing.Point(2, 212);
			this.checkAvailableForAll.Name = "checkAvailableForAll";
			this.checkAvailableForAll.Properties.AutoWidth = true;
			this.checkAvailableForAll.Properties.Caption = "Доступен для всех приборов";
			this.checkAvailableForAll.Size = new System.Drawing.Size(171, 20);
			this.checkAvailableForAll.TabIndex = 14;
			this.checkAvailableForAll.CheckedChanged += new System.EventHandler(this.checkAvailableForAll_CheckedChanged);
			// 
			// checkIsPollAllowed
			// 
			this.checkIsPollAllowed.Location = new System.Drawing.Point(2, 186);
			this.checkIsPollAllowed.MenuManager = this.barManager1;
			this.checkIsPollAllowed.Name = "checkIsPollAllowed";
			this.checkIsPollAllowed.Properties.AutoWidth = true;
			this.checkIsPollAllowed.Properties.Caption = "Разрешить сохранение значений в БД";
			this.checkIsPollAllowed.Size = new System.Drawing.Size(216, 20);
			this.checkIsPollAllowed.TabIndex = 13;
			// 
			// checkIsOpcAllowed
			// 
			this.checkIsOpcAllowed.Location = new System.Drawing.Point(3, 56);
			this.checkIsOpcAllowed.MenuManager = this.barManager1;
			this.checkIsOpcAllowed.Name = "checkIsOpcAllowed";
			this.checkIsOpcAllowed.Properties.AutoWidth = true;
			this.checkIsOpcAllowed.Properties.Caption = "Разрешить доступ через OPC";
			this.checkIsOpcAllowed.Size = new System.Drawing.Size(173, 20);
			this.checkIsOpcAllowed.TabIndex = 4;
			this.checkIsOpcAllowed.CheckedChanged += new System.EventHandler(this.checkIsOpcAllowed_CheckedChanged);
			// 
			// comboOpcQuality
			// 
			this.comboOpcQuality.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.comboOpcQuality.Enabled = false;
			this.comboOpcQuality.Location = new System.Drawing.Point(185, 160);
			this.comboOpcQuality.Name = "comboOpcQuality";
			this.comboOpcQuality.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
			new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.comboOpcQuality.Size = new System.Drawing.Size(131, 20);
			this.comboOpcQuality.TabIndex = 12;
			// 
			// comboOpcNodeIdStyle
			// 
			this.comboOpcNodeIdStyle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.comboOpcNodeIdStyle.Enabled = false;
			this.comboOpcNodeIdStyle.Location = new System.Drawing.Point(170, 82);
			this.comboOpcNodeIdStyle.Name = "comboOpcNodeIdStyle";
			this.comboOpcNodeIdStyle.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
			new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.comboOpcNodeIdStyle.Size = new System.Drawing.Size(146, 20);
			this.comboOpcNodeIdStyle.TabIndex = 6;
			// 
			// comboSetType
			// 
			this.comboSetType.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.comboSetType.Enabled = false;
			this.comboSetType.Location = new System.Drawing.Point(85, 31);
			this.comboSetType.MenuManager = this.barManager1;
			this.comboSetType.Name = "comboSetType";
			this.comboSetType.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
			new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.comboSetType.Size = new System.Drawing.Size(231, 20);
			this.comboSetType.TabIndex = 3;
			// 
			// textName
			// 
			this.textName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.textName.Location = new System.Drawing.Point(85, 5);
			this.textName.MenuManager = this.barManager1;
			this.textName.Name = "textName";
			this.textName.Size = new System.Drawing.Size(231, 20);
			this.textName.TabIndex = 1;
			this.textName.EditValueChanged += new System.EventHandler(this.textName_EditValueChanged);
			// 
			// labelOpcPollPeriod
			// 
			this.labelOpcPollPeriod.Location = new System.Drawing.Point(261, 137);
			this.labelOpcPollPeriod.Name = "labelOpcPollPeriod";
			this.labelOpcPollPeriod.Size = new System.Drawing.Size(42, 13);
			this.labelOpcPollPeriod.TabIndex = 10;
			this.labelOpcPollPeriod.Text = "чч:мн:сс";
			// 
			// labelControl3
			// 
			this.labelControl3.Location = new System.Drawing.Point(43, 137);
			this.labelControl3.Name = "labelControl3";
			this.labelControl3.Size = new System.Drawing.Size(68, 13);
			this.labelControl3.TabIndex = 8;
			this.labelControl3.Text = "Время паузы:";
			// 
			// labelControl2
			// 
			this.labelControl2.Location = new System.Drawing.Point(43, 163);
			this.labelControl2.Name = "labelControl2";
			this.labelControl2.Size = new System.Drawing.Size(136, 13);
			this.labelControl2.TabIndex = 11;
			this.labelControl2.Text = "Качество тэгов при паузе:";
			// 
			// labelOpcNodeIdStyle
			// 
			this.labelOpcNodeIdStyle.Location = new System.Drawing.Point(23, 85);
			this.labelOpcNodeIdStyle.Name = "labelOpcNodeIdStyle";
			this.labelOpcNodeIdStyle.Size = new System.Drawing.Size(141, 13);
			this.labelOpcNodeIdStyle.TabIndex = 5;
			this.labelOpcNodeIdStyle.Text = "Стиль наименования тэгов:";
			// 
			// labelControl1
			// 
			this.labelControl1.Location = new System.Drawing.Point(3, 34);
			this.labelControl1.Name = "labelControl1";
			this.labelControl1.Size = new System.Drawing.Size(22, 13);
			this.labelControl1.TabIndex = 2;
			this.labelControl1.Text = "Тип:";
			// 
			// labName
			// 
			this.labName.Location = new System.Drawing.Point(3, 8);
			this.labName.Name = "labName";
			this.labName.Size = new System.Drawing.Size(77, 13);
			this.labName.TabIndex = 0;
			this.labName.Text = "Наименование:";
			// 
			// panelParams
			// 
			this.panelParams.Controls.Add(this.dockPanel1_Container);
			this.panelParams.Dock = DevExpress.XtraBars.Docking.DockingStyle.Fill;
			this.panelParams.FloatVertical = true;
			this.panelParams.ID = new System.Guid("3233c50c-8923-4b5f-bed7-7e76bdcf2d39");
			this.panelParams.Location = new System.Drawing.Point(4, 26);
			this.panelParams.Name = "panelParams";
			this.panelParams.Options.AllowDockAsTabbedDocument = false;
			this.panelParams.Options.AllowFloating = false;
			this.panelParams.Options.FloatOnDblClick = false;
			this.panelParams.Options.ShowCloseButton = false;
			this.panelParams.Options.ShowMaximizeButton = false;
			this.panelParams.OriginalSize = new System.Drawing.Size(323, 424);
			this.panelParams.Size = new System.Drawing.Size(325, 430);
			this.panelParams.Text = "Параметры";
			// 
			// dockPanel1_Container
			// 
			this.dockPanel1_Container.Controls.Add(this.vspEquipTypeParamControl1);
			this.dockPanel1_Container.Location = new System.Drawing.Point(0, 0);
			this.dockPanel1_Container.Name = "dockPanel1_Container";
			this.dockPanel1_Container.Size = new System.Drawing.Size(325, 430);
			this.dockPanel1_Container.TabIndex = 0;
			// 
			// vspEquipTypeParamControl1
			// 
			this.vspEquipTypeParamControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.vspEquipTypeParamControl1.Location = new System.Drawing.Point(0, 0);
			this.vspEquipTypeParamControl1.LookAndFeel.UseDefaultLookAndFeel = false;
			this.vspEquipTypeParamControl1.LookAndFeel.UseWindowsXPTheme = true;
			this.vspEquipTypeParamControl1.Name = "vspEquipTypeParamControl1";
			this.vspEquipTypeParamControl1.Size = new System.Drawing.Size(325, 430);
			this.vspEquipTypeParamControl1.TabIndex = 0;
			this.vspEquipTypeParamControl1.OnChanged += new System.EventHandler(this.vspEquipTypeParamControl1_Changed);
			this.vspEquipTypeParamControl1.OnRemovedEquips += new System.EventHandler<ObvaTo.Forms.ListEquipEventArgs>(this.vspEquipTypeParamControl1_OnRemovedEquips);
			// 
			// dockPanelLog
			// 
			this.dockPanelLog.Controls.Add(this.controlConteinerLog);
			this.dockPanelLog.Dock = DevExpress.XtraBars.Docking.DockingStyle.Bottom;
			this.dockPanelLog.FloatVertical = true;
			this.dockPanelLog.ID = new System.Guid("597daaff-d0bc-4c5c-81b0-38ac163ee043");
			this.dockPanelLog.Location = new System.Drawing.Point(0, 284);
			this.dockPanelLog.Name = "dockPanelLog";
			this.dockPanelLog.Options.AllowDockAsTabbedDocument = false;
			this.dockPanelLog.Options.AllowFloating = false;
			this.dockPanelLog.Options.FloatOnDblClick = false;
			this.dockPanelLog.Options.ShowCloseButton = false;
			this.dockPanelLog.Options.ShowMaximizeButton = false;
			this.dockPanelLog.OriginalSize = new System.Drawing.Size(200, 225);
			this.dockPanelLog.Size = new System.Drawing.Size(517, 225);
			this.dockPanelLog.Text = "Сообщения";
			// 
			// controlConteinerLog
			// 
			this.controlConteinerLog.Controls.Add(this.vspLogControl1);
			this.controlConteinerLog.Location = new System.Drawing.Point(3, 27);
			this.controlConteinerLog.Name = "controlConteinerLog";
			this.controlConteinerLog.Size = new System.Drawing.Size(511, 195);
			this.controlConteinerLog.TabIndex = 0;
			// 
			// vspLogControl1
			// 
			this.vspLogControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.vspLogControl1.ExportFileName = "Лог";
			this.vspLogControl1.Location = new System.Drawing.Point(0, 0);
			this.vspLogControl1.LookAndFeel.UseDefaultLookAndFeel = false;
			this.vspLogControl1.LookAndFeel.UseWindowsXPTheme = true;
			this.vspLogControl1.MaxRow = ((uint)(100u));
			this.vspLogControl1.Name = "vspLogControl1";
			this.vspLogControl1.Size = new System.Drawing.Size(511, 195);
			this.vspLogControl1.TabIndex = 0;
			// 
			// imageCollection1
			// 
			this.imageCollection1.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("imageCollection1.ImageStream")));
			this.imageCollection1.InsertImage(Properties.Resources.Action_Exchange, "Action_Exchange", typeof(Properties.Resources), 0);
			this.imageCollection1.Images.SetKeyName(0, "Action_Exchange");
			this.imageCollection1.InsertImage(Properties.Resources.Action_Read, "Action_Read", typeof(Properties.Resources), 1);
			this.imageCollection1.Images.SetKeyName(1, "Action_Read");
			this.imageCollection1.InsertImage(Properties.Resources.Action_Write, "Action_Write", typeof(Properties.Resources), 2);
			this.imageCollection1.Images.SetKeyName(2, "Action_Write");
			this.imageCollection1.InsertImage(ObvaTo.Forms.Properties.Resources.Action_Stop, "Action_Stop", typeof(ObvaTo.Forms.Properties.Resources), 3);
			this.imageCollection1.Images.SetKeyName(3, "Action_Stop");
			this.imageCollection1.InsertImage(Properties.Resources.Action_Save, "Action_Save", typeof(Properties.Resources), 4);
			this.imageCollection1.Images.SetKeyName(4, "Action_Save");
			this.imageCollection1.InsertImage(Properties.Resources.Action_SaveAs, "Action_SaveAs", typeof(Properties.Resources), 5);
			this.imageCollection1.Images.SetKeyName(5, "Action_SaveAs");
			this.imageCollection1.InsertImage(Properties.Resources.Action_Clear, "Action_Clear", typeof(Properties.Resources), 6);
			this.imageCollection1.Images.SetKeyName(6, "Action_Clear");
			this.imageCollection1.InsertImage(Properties.Resources.Action_EnterValue, "Action_EnterValue", typeof(Properties.Resources), 7);
			this.imageCollection1.Images.SetKeyName(7, "Action_EnterValue");
			this.imageCollection1.InsertImage(ObvaTo.Forms.Properties.Resources.Item_Delete_16x16, "Item_Delete_16x16", typeof(ObvaTo.Forms.Properties.Resources), 8);
			this.imageCollection1.Images.SetKeyName(8, "Item_Delete_16x16");
			this.imageCollection1.InsertImage(ObvaTo.Forms.Properties.Resources.Status_Ok, "Status_Ok", typeof(ObvaTo.Forms.Properties.Resources), 9);
			this.imageCollection1.Images.SetKeyName(9, "Status_Ok");
			this.imageCollection1.InsertImage(ObvaTo.Forms.Properties.Resources.Status_Warning, "Status_Warning", typeof(ObvaTo.Forms.Properties.Resources), 10);
			this.imageCollection1.Images.SetKeyName(10, "Status_Warning");
			this.imageCollection1.InsertImage(ObvaTo.Forms.Properties.Resources.Equip_Settings, "Equip_Settings", typeof(ObvaTo.Forms.Properties.Resources), 11);
			this.imageCollection1.Images.SetKeyName(11, "Equip_Settings");
			this.imageCollection1.InsertImage(ObvaTo.Forms.Properties.Resources.Action_EnterChannel, "Action_EnterChannel", typeof(ObvaTo.Forms.Properties.Resources), 12);
			this.imageCollection1.Images.SetKeyName(12, "Action_EnterChannel");
			// 
			// popupMenu1
			// 
			this.popupMenu1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
			new DevExpress.XtraBars.LinkPersistInfo(this.BarItemExchange),
			new DevExpress.XtraBars.LinkPersistInfo(this.BarItemRead),
			new DevExpress.XtraBars.LinkPersistInfo(this.BarItemWrite),
			new DevExpress.XtraBars.LinkPersistInfo(this.BarItemStop),
			new DevExpress.XtraBars.LinkPersistInfo(this.BarItemSettings, true),
			new DevExpress.XtraBars.LinkPersistInfo(this.BarItemSave, true),
			new DevExpress.XtraBars.LinkPersistInfo(this.BarItemSaveAs),
			new DevExpress.XtraBars.LinkPersistInfo(this.BarItemDelete, true),
			new DevExpress.XtraBars.LinkPersistInfo(this.BarItemEnterChannel, true),
			new DevExpress.XtraBars.LinkPersistInfo(this.BarItemEnterValue),
			new DevExpress.XtraBars.LinkPersistInfo(this.BarItemCleanData)});
			this.popupMenu1.Manager = this.barManager1;
			this.popupMenu1.Name = "popupMenu1";
			// 
			// tsHelper
			// 
			this.tsHelper.Response += new ObvaTo.Services.TsHelperResponseEventHandler(this.tsHelper_OnAnalysisResponse);
			this.tsHelper.Stopped += new ObvaTo.Services.TsHelperStoppedEventHandler(this.tsHelper_OnStopRequest);
			// 
			// gridControl
			// 
			this.gridControl.AllowDrop = true;
			this.gridControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.gridControl.Location = new System.Drawing.Point(0, 24);
			this.gridControl.MainView = this.gridView;
			this.gridControl.MenuManager = this.barManager1;
			this.gridControl.Name = "gridControl";
			this.gridControl.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
			this.ErrorImageComboBox,
			this.editName,
			this.editValue,
			this.editorMeasureUnitCombo,
			this.editorMeasureUnitText,
			this.editorDataTypeCombo,
			this.editorDateTime,
			this.editorNumeric,
			this.editorValueCombo});
			this.gridControl.Size = new System.Drawing.Size(517, 260);
			this.gridControl.TabIndex = 6;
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
			this.colEquip,
			this.colChannel,
			this.colValue,
			this.colUnit,
			this.colName,
			this.colDataType,
			this.colRawValue,
			this.colRawMeasureUnit});
			this.gridView.GridControl = this.gridControl;
			this.gridView.Name = "gridView";
			this.gridView.OptionsBehavior.EditorShowMode = DevExpress.Utils.EditorShowMode.MouseDownFocused;
			this.gridView.OptionsCustomization.AllowColumnMoving = false;
			this.gridView.OptionsCustomization.AllowGroup = false;
			this.gridView.OptionsCustomization.AllowQuickHideColumns = false;
			this.gridView.OptionsMenu.EnableColumnMenu = false;
			this.gridView.OptionsMenu.EnableFooterMenu = false;
			this.gridView.OptionsMenu.EnableGroupPanelMenu = false;
			this.gridView.OptionsSelection.EnableAppearanceFocusedCell = false;
			this.gridView.OptionsSelection.MultiSelect = true;
			this.gridView.OptionsView.ColumnAutoWidth = false;
			this.gridView.OptionsView.ShowGroupPanel = false;
			this.gridView.OptionsView.ShowIndicator = false;
			this.gridView.CustomRowCellEdit += new DevExpress.XtraGrid.Views.Grid.CustomRowCellEditEventHandler(this.gridView_CustomRowCellEdit);
			this.gridView.PopupMenuShowing += new DevExpress.XtraGrid.Views.Grid.PopupMenuShowingEventHandler(this.gridView_PopupMenuShowing);
			this.gridView.ShowingEditor += new System.ComponentModel.CancelEventHandler(this.gridView_ShowingEditor);
			this.gridView.CellValueChanged += new DevExpress.XtraGrid.Views.Base.CellValueChangedEventHandler(this.gridView_CellValueChanged);
			this.gridView.CellValueChanging += new DevExpress.XtraGrid.Views.Base.CellValueChangedEventHandler(this.gridView_CellValueChanging);
			this.gridView.CustomColumnDisplayText += new DevExpress.XtraGrid.Views.Base.CustomColumnDisplayTextEventHandler(this.gridView_CustomColumnDisplayText);
			this.gridView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.gridView_KeyDown);
			// 
			// colErrorIcon
			// 
			this.colErrorIcon.Caption = " ";
			this.colErrorIcon.ColumnEdit = this.ErrorImageComboBox;
			this.colErrorIcon.FieldName = "ErrorIcon";
			this.colErrorIcon.Name = "colErrorIcon";
			this.colErrorIcon.OptionsColumn.AllowEdit = false;
			this.colErrorIcon.OptionsColumn.AllowFocus = false;
			this.colErrorIcon.OptionsColumn.AllowShowHide = false;
			this.colErrorIcon.OptionsColumn.AllowSize = false;
			this.colErrorIcon.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
			this.colErrorIcon.OptionsColumn.ReadOnly = true;
			this.colErrorIcon.OptionsColumn.ShowInCustomizationForm = false;
			this.colErrorIcon.OptionsFilter.AllowAutoFilter = false;
			this.colErrorIcon.OptionsFilter.AllowFilter = false;
			this.colErrorIcon.Visible = true;
			this.colErrorIcon.VisibleIndex = 0;
			this.colErrorIcon.Width = 20;
			// 
			// ErrorImageComboBox
			// 
			this.ErrorImageComboBox.AutoHeight = false;
			this.ErrorImageComboBox.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
			new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.ErrorImageComboBox.GlyphAlignment = DevExpress.Utils.HorzAlignment.Center;
			this.ErrorImageComboBox.Items.AddRange(new DevExpress.XtraEditors.Controls.ImageComboBoxItem[] {
			new DevExpress.XtraEditors.Controls.ImageComboBoxItem("ОК", 9, 9),
			new DevExpress.XtraEditors.Controls.ImageComboBoxItem("Warning", 10, 10)});
			this.ErrorImageComboBox.LargeImages = this.imageCollection1;
			this.ErrorImageComboBox.Name = "ErrorImageComboBox";
			this.ErrorImageComboBox.SmallImages = this.imageCollection1;
			// 
			// colEquip
			// 
			this.colEquip.Caption = "Прибор";
			this.colEquip.FieldName = "Equip";
			this.colEquip.Name = "colEquip";
			this.colEquip.OptionsColumn.AllowEdit = false;
			this.colEquip.OptionsColumn.AllowShowHide = false;
			this.colEquip.OptionsColumn.ReadOnly = true;
			this.colEquip.OptionsColumn.ShowInCustomizationForm = false;
			this.colEquip.UnboundType = DevExpress.Data.UnboundColumnType.String;
			this.colEquip.Visible = true;
			this.colEquip.VisibleIndex = 1;
			this.colEquip.Width = 106;
			// 
			// colChannel
			// 
			this.colChannel.Caption = "КанПар";
			this.colChannel.FieldName = "Channel";
			this.colChannel.Name = "colChannel";
			this.colChannel.OptionsColumn.AllowEdit = false;
			this.colChannel.OptionsColumn.AllowShowHide = false;
			this.colChannel.OptionsColumn.ReadOnly = true;
			this.colChannel.OptionsColumn.ShowInCustomizationForm = false;
			this.colChannel.UnboundType = DevExpress.Data.UnboundColumnType.String;
			this.colChannel.Visible = true;
			this.colChannel.VisibleIndex = 2;
			this.colChannel.Width = 69;
			// 
			// colValue
			// 
			this.colValue.Caption = "Значение";
			this.colValue.ColumnEdit = this.editorValueCombo;
			this.colValue.FieldName = "Value";
			this.colValue.FilterMode = DevExpress.XtraGrid.ColumnFilterMode.DisplayText;
			this.colValue.Name = "colValue";
			this.colValue.OptionsColumn.AllowShowHide = false;
			this.colValue.OptionsColumn.ShowInCustomizationForm = false;
			this.colValue.ShowButtonMode = DevExpress.XtraGrid.Views.Base.ShowButtonModeEnum.ShowOnlyInEditor;
			this.colValue.SortMode = DevExpress.XtraGrid.ColumnSortMode.DisplayText;
			this.colValue.UnboundType = DevExpress.Data.UnboundColumnType.String;
			this.colValue.Visible = true;
			this.colValue.VisibleIndex = 3;
			this.colValue.Width = 68;
			// 
			// editorValueCombo
			// 
			this.editorValueCombo.AutoHeight = false;
			this.editorValueCombo.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
			new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.editorValueCombo.ImmediatePopup = true;
			this.editorValueCombo.Name = "editorValueCombo";
			// 
			// colUnit
			// 
			this.colUnit.Caption = "Единицы";
			this.colUnit.FieldName = "Unit";
			this.colUnit.FilterMode = DevExpress.XtraGrid.ColumnFilterMode.DisplayText;
			this.colUnit.Name = "colUnit";
			this.colUnit.OptionsColumn.AllowShowHide = false;
			this.colUnit.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.True;
			this.colUnit.OptionsColumn.ShowInCustomizationForm = false;
			this.colUnit.SortMode = DevExpress.XtraGrid.ColumnSortMode.DisplayText;
			this.colUnit.Visible = true;
			this.colUnit.VisibleIndex = 4;
			this.colUnit.Width = 70;
			// 
			// colName
			// 
			this.colName.Caption = "Наименование";
			this.colName.ColumnEdit = this.editName;
			this.colName.FieldName = "Name";
			this.colName.Name = "colName";
			this.colName.OptionsColumn.AllowShowHide = false;
			this.colName.OptionsColumn.ShowInCustomizationForm = false;
			this.colName.Visible = true;
			this.colName.VisibleIndex = 5;
			this.colName.Width = 255;
			// 
			// editName
			// 
			this.editName.AutoHeight = false;
			this.editName.Name = "editName";
			// 
			// colDataType
			// 
			this.colDataType.Caption = "Тип данных";
			this.colDataType.FieldName = "DataType";
			this.colDataType.FilterMode = DevExpress.XtraGrid.ColumnFilterMode.DisplayText;
			this.colDataType.Name = "colDataType";
			this.colDataType.OptionsColumn.AllowShowHide = false;
			this.colDataType.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.True;
			this.colDataType.OptionsColumn.ShowInCustomizationForm = false;
			this.colDataType.SortMode = DevExpress.XtraGrid.ColumnSortMode.DisplayText;
			this.colDataType.Visible = true;
			this.colDataType.VisibleIndex = 6;
			// 
			// colRawValue
			// 
			this.colRawValue.Caption = "Исходное значение";
			this.colRawValue.FieldName = "RawValue";
			this.colRawValue.Name = "colRawValue";
			this.colRawValue.OptionsColumn.AllowShowHide = false;
			this.colRawValue.OptionsColumn.ShowInCustomizationForm = false;
			// 
			// colRawMeasureUnit
			// 
			this.colRawMeasureUnit.Caption = "Исходные единицы";
			this.colRawMeasureUnit.FieldName = "RawMeasureUnit";
			this.colRawMeasureUnit.Name = "colRawMeasureUnit";
			this.colRawMeasureUnit.OptionsColumn.AllowShowHide = false;
			this.colRawMeasureUnit.OptionsColumn.ShowInCustomizationForm = false;
			// 
			// editValue
			// 
			this.editValue.AutoHeight = false;
			this.editValue.Name = "editValue";
			// 
			// editorMeasureUnitCombo
			// 
			this.editorMeasureUnitCombo.AutoHeight = false;
			this.editorMeasureUnitCombo.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
			new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.editorMeasureUnitCombo.Name = "editorMeasureUnitCombo";
			this.editorMeasureUnitCombo.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
			// 
			// editorMeasureUnitText
			// 
			this.editorMeasureUnitText.AutoHeight = false;
			this.editorMeasureUnitText.Name = "editorMeasureUnitText";
			// 
			// editorDataTypeCombo
			// 
			this.editorDataTypeCombo.AutoHeight = false;
			this.editorDataTypeCombo.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
			new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.editorDataTypeCombo.Name = "editorDataTypeCombo";
			this.editorDataTypeCombo.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
			// 
			// editorDateTime
			// 
			this.editorDateTime.AutoHeight = false;
			this.editorDateTime.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
			new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.editorDateTime.CalendarTimeEditing = DevExpress.Utils.DefaultBoolean.True;
			this.editorDateTime.CalendarTimeProperties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
			new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.editorDateTime.Name = "editorDateTime";
			// 
			// editorNumeric
			// 
			this.editorNumeric.AutoHeight = false;
			this.editorNumeric.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
			this.editorNumeric.EditFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
			this.editorNumeric.Name = "editorNumeric";
			// 
			// toolTipController1
			// 
			this.toolTipController1.GetActiveObjectInfo += new DevExpress.Utils.ToolTipControllerGetActiveObjectInfoEventHandler(this.toolTipController1_GetActiveObjectInfo);
			// 
			// timerExchange
			// 
			this.timerExchange.Interval = 500;
			this.timerExchange.Tick += new System.EventHandler(this.timerExchange_Tick);
			// 
			// vspPrintHelper1
			// 
			this.vspPrintHelper1.AutoFitToPagesWidth = 1;
			this.vspPrintHelper1.Bottom = 9.91D;
			this.vspPrintHelper1.Component = this.gridControl;
			this.vspPrintHelper1.Enabled = true;
			this.vspPrintHelper1.ExportFileName = "Document";
			this.vspPrintHelper1.FontFooter = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
			this.vspPrintHelper1.FontHeader = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
			this.vspPrintHelper1.Landscape = true;
			this.vspPrintHelper1.Left = 20.07D;
			this.vspPrintHelper1.PaperKind = System.Drawing.Printing.PaperKind.A4;
			this.vspPrintHelper1.ReportFooter = null;
			this.vspPrintHelper1.ReportHeader = null;
			this.vspPrintHelper1.Right = 9.91D;
			this.vspPrintHelper1.ScaleFactor = 100F;
			this.vspPrintHelper1.Top = 9.91D;
			// 
			// VspFormSet
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(849, 509);
			this.Controls.Add(this.gridControl);
			this.Controls.Add(this.dockPanelLog);
			this.Controls.Add(this.panelContainer1);
			this.Controls.Add(this.barDockControlLeft);
			this.Controls.Add(this.barDockControlRight);
			this.Controls.Add(this.barDockControlBottom);
			this.Controls.Add(this.barDockControlTop);
			this.IconOptions.Icon = ((System.Drawing.Icon)(resources.GetObject("VspFormSet.IconOptions.Icon")));
			this.IconOptions.Image = Properties.Resources.EquipType_Set_16x16;
			this.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
			this.LookAndFeel.UseDefaultLookAndFeel = false;
			this.LookAndFeel.UseWindowsXPTheme = true;
			this.Name = "VspFormSet";
			this.Text = "Набор";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.VspFormSet_FormClosing);
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.VspFormSet2_FormClosed);
			((System.ComponentModel.ISupportInitialize)(this.barManager1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.barAndDockingController1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dockManager)).EndInit();
			this.panelContainer1.ResumeLayout(false);
			this.panelMain.ResumeLayout(false);
			this.controlContainer1.ResumeLayout(false);
			this.controlContainer1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.timeOpcPollPeriod.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.checkOpcPollPeriod.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.checkCustomizing.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.checkAvailableForAll.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.checkIsPollAllowed.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.checkIsOpcAllowed.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.comboOpcQuality.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.comboOpcNodeIdStyle.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.comboSetType.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.textName.Properties)).EndInit();
			this.panelParams.ResumeLayout(false);
			this.dockPanel1_Container.ResumeLayout(false);
			this.dockPanelLog.ResumeLayout(false);
			this.controlConteinerLog.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.imageCollection1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.popupMenu1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gridControl)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gridView)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ErrorImageComboBox)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.editorValueCombo)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.editName)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.editValue)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.editorMeasureUnitCombo)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.editorMeasureUnitText)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.editorDataTypeCombo)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.editorDateTime.CalendarTimeProperties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.editorDateTime)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.editorNumeric)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
	}
}
