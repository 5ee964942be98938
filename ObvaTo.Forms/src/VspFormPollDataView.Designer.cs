using System;

namespace ObvaTo.Forms
{
    partial class VspFormPollDataView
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
            if(disposing && (components != null)) 
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VspFormPollDataView));
            this.grid = new VspGridControl();
            this.gridView = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridView();
            this.toolTipController1 = new DevExpress.Utils.ToolTipController(this.components);
            this.barAndDockingController1 = new DevExpress.XtraBars.BarAndDockingController(this.components);
            this.barManager1 = new DevExpress.XtraBars.BarManager(this.components);
            this.bar1 = new DevExpress.XtraBars.Bar();
            this.barItemRefresh = new DevExpress.XtraBars.BarButtonItem();
            this.barItemSettings = new DevExpress.XtraBars.BarButtonItem();
            this.barItemDateStart = new DevExpress.XtraBars.BarEditItem();
            this.repositoryDateStart = new ObvaTo.Forms.VspDateEditRepositoryItem();
            this.barItemDateEnd = new DevExpress.XtraBars.BarEditItem();
            this.repositoryDateEnd = new ObvaTo.Forms.VspDateEditRepositoryItem();
            this.barItemArchiveType = new DevExpress.XtraBars.BarEditItem();
            this.repositoryArchiveType = new DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox();
            this.barEditTypeVisualization = new DevExpress.XtraBars.BarEditItem();
            this.repositoryTypeVisualization = new DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox();
            this.barEditParamVisible = new DevExpress.XtraBars.BarEditItem();
            this.repositoryVisibleParam = new DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox();
            this.barItemSource = new DevExpress.XtraBars.BarEditItem();
            this.repositorySource = new DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox();
            this.barItemView = new DevExpress.XtraBars.BarEditItem();
            this.repositoryView = new DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox();
            this.barNeedRequiredFields = new DevExpress.XtraBars.BarCheckItem();
            this.bar3 = new DevExpress.XtraBars.Bar();
            this.BarItemStatus = new DevExpress.XtraBars.BarStaticItem();
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.imageCollection1 = new DevExpress.Utils.ImageCollection(this.components);
            this.barButtonItem1 = new DevExpress.XtraBars.BarButtonItem();
            this.vspPrintHelper1 = new ObvaTo.Forms.VspPrintHelper(this.components);
            this.chart = new DevExpress.XtraCharts.ChartControl();
            this.vGridControl = new DevExpress.XtraVerticalGrid.VGridControl();
            ((System.ComponentModel.ISupportInitialize)(this.grid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.barAndDockingController1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryDateStart)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryDateStart.CalendarTimeProperties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryDateEnd)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryDateEnd.CalendarTimeProperties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryArchiveType)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryTypeVisualization)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryVisibleParam)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositorySource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imageCollection1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chart)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.vGridControl)).BeginInit();
            this.SuspendLayout();
            // 
            // grid
            // 
            this.grid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grid.EmbeddedNavigator.Margin = new System.Windows.Forms.Padding(5);
            this.grid.Location = new System.Drawing.Point(0, 24);
            this.grid.MainView = this.gridView;
            this.grid.Margin = new System.Windows.Forms.Padding(5);
            this.grid.Name = "grid";
            this.grid.Size = new System.Drawing.Size(1924, 1013);
            this.grid.TabIndex = 1;
            this.grid.ToolTipController = this.toolTipController1;
            this.grid.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridView});
            // 
            // gridView
            // 
            this.gridView.DetailHeight = 619;
            this.gridView.FixedLineWidth = 4;
            this.gridView.GridControl = this.grid;
            this.gridView.HorzScrollStep = 40;
            this.gridView.Name = "gridView";
            this.gridView.OptionsBehavior.Editable = false;
            this.gridView.OptionsCustomization.AllowBandMoving = false;
            this.gridView.OptionsCustomization.AllowColumnMoving = false;
            this.gridView.OptionsCustomization.AllowGroup = false;
            this.gridView.OptionsCustomization.AllowQuickHideColumns = false;
            this.gridView.OptionsMenu.EnableFooterMenu = false;
            this.gridView.OptionsMenu.EnableGroupPanelMenu = false;
            this.gridView.OptionsMenu.ShowAutoFilterRowItem = false;
            this.gridView.OptionsMenu.ShowDateTimeGroupIntervalItems = false;
            this.gridView.OptionsMenu.ShowGroupSortSummaryItems = false;
            this.gridView.OptionsMenu.ShowSplitItem = false;
            this.gridView.OptionsPrint.AutoWidth = false;
            this.gridView.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.gridView.OptionsView.BestFitMaxRowCount = 10;
            this.gridView.OptionsView.ColumnAutoWidth = false;
            this.gridView.OptionsView.ShowGroupPanel = false;
            this.gridView.OptionsView.ShowIndicator = false;
            this.gridView.CustomDrawCell += new DevExpress.XtraGrid.Views.Base.RowCellCustomDrawEventHandler(this.gridView_CustomDrawCell);
            this.gridView.RowCellStyle += new DevExpress.XtraGrid.Views.Grid.RowCellStyleEventHandler(this.gridView_RowCellStyle);
            // 
            // toolTipController1
            // 
            this.toolTipController1.GetActiveObjectInfo += new DevExpress.Utils.ToolTipControllerGetActiveObjectInfoEventHandler(this.toolTipController1_GetActiveObjectInfo);
            // 
            // barAndDockingController1
            // 
            this.barAndDockingController1.PropertiesBar.AllowLinkLighting = false;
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
            this.barManager1.Controller = this.barAndDockingController1;
            this.barManager1.DockControls.Add(this.barDockControlTop);
            this.barManager1.DockControls.Add(this.barDockControlBottom);
            this.barManager1.DockControls.Add(this.barDockControlLeft);
            this.barManager1.DockControls.Add(this.barDockControlRight);
            this.barManager1.Form = this;
            this.barManager1.Images = this.imageCollection1;
            this.barManager1.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.barItemRefresh,
            this.barItemDateStart,
            this.barItemDateEnd,
            this.barItemArchiveType,
            this.barEditTypeVisualization,
            this.barItemSettings,
            this.barItemSource,
            this.barItemView,
            this.BarItemStatus,
            this.barEditParamVisible,
            this.barButtonItem1,
            this.barNeedRequiredFields});
            this.barManager1.MaxItemId = 18;
            this.barManager1.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryDateStart,
            this.repositoryDateEnd,
            this.repositoryArchiveType,
            this.repositorySource,
            this.repositoryView,
            this.repositoryTypeVisualization,
            this.repositoryVisibleParam});
            this.barManager1.StatusBar = this.bar3;
            // 
            // bar1
            // 
            this.bar1.BarName = "Сервис";
            this.bar1.DockCol = 0;
            this.bar1.DockRow = 0;
            this.bar1.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.bar1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barItemRefresh),
            new DevExpress.XtraBars.LinkPersistInfo(this.barItemSettings),
            new DevExpress.XtraBars.LinkPersistInfo(this.barItemDateStart),
            new DevExpress.XtraBars.LinkPersistInfo(this.barItemDateEnd),
            new DevExpress.XtraBars.LinkPersistInfo(this.barItemArchiveType),
            new DevExpress.XtraBars.LinkPersistInfo(this.barEditTypeVisualization),
            new DevExpress.XtraBars.LinkPersistInfo(this.barEditParamVisible),
            new DevExpress.XtraBars.LinkPersistInfo(this.barItemSource),
            new DevExpress.XtraBars.LinkPersistInfo(this.barItemView),
            new DevExpress.XtraBars.LinkPersistInfo(this.barNeedRequiredFields)});
            this.bar1.OptionsBar.AllowQuickCustomization = false;
            this.bar1.OptionsBar.DrawBorder = false;
            this.bar1.OptionsBar.DrawDragBorder = false;
            this.bar1.Text = "Сервис";
            // 
            // barItemRefresh
            // 
            this.barItemRefresh.Caption = "Обновить";
            this.barItemRefresh.Id = 0;
            this.barItemRefresh.ImageOptions.ImageIndex = 0;
            this.barItemRefresh.ItemShortcut = new DevExpress.XtraBars.BarShortcut(System.Windows.Forms.Keys.F5);
            this.barItemRefresh.Name = "barItemRefresh";
            this.barItemRefresh.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barItemRefresh_ItemClick);
            // 
            // barItemSettings
            // 
            this.barItemSettings.Caption = "Настройки";
            this.barItemSettings.Id = 5;
            this.barItemSettings.ImageOptions.ImageIndex = 1;
            this.barItemSettings.Name = "barItemSettings";
            this.barItemSettings.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barItemSettings_ItemClick);
            // 
            // barItemDateStart
            // 
            this.barItemDateStart.Caption = "C:";
            this.barItemDateStart.Edit = this.repositoryDateStart;
            this.barItemDateStart.EditWidth = 140;
            this.barItemDateStart.Id = 2;
            this.barItemDateStart.Name = "barItemDateStart";
            this.barItemDateStart.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.Caption;
            // 
            // repositoryDateStart
            // 
            this.repositoryDateStart.AllowNullInput = DevExpress.Utils.DefaultBoolean.False;
            this.repositoryDateStart.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            // 
            // 
            // 
            this.repositoryDateStart.CalendarTimeProperties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repositoryDateStart.Name = "repositoryDateStart";
            // 
            // barItemDateEnd
            // 
            this.barItemDateEnd.Caption = "по:";
            this.barItemDateEnd.Edit = this.repositoryDateEnd;
            this.barItemDateEnd.EditWidth = 140;
            this.barItemDateEnd.Id = 3;
            this.barItemDateEnd.Name = "barItemDateEnd";
            this.barItemDateEnd.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.Caption;
            // 
            // repositoryDateEnd
            // 
            this.repositoryDateEnd.AllowNullInput = DevExpress.Utils.DefaultBoolean.False;
            this.repositoryDateEnd.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            // 
            // 
            // 
            this.repositoryDateEnd.CalendarTimeProperties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repositoryDateEnd.Name = "repositoryDateEnd";
            // 
            // barItemArchiveType
            // 
            this.barItemArchiveType.Caption = "Данные:";
            this.barItemArchiveType.Edit = this.repositoryArchiveType;
            this.barItemArchiveType.EditWidth = 170;
            this.barItemArchiveType.Id = 4;
            this.barItemArchiveType.Name = "barItemArchiveType";
            this.barItemArchiveType.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.Caption;
            this.barItemArchiveType.EditValueChanged += new System.EventHandler(this.barItemArchiveType_EditValueChanged);
            // 
            // repositoryArchiveType
            // 
            this.repositoryArchiveType.AutoHeight = false;
            this.repositoryArchiveType.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repositoryArchiveType.DropDownRows = 10;
            this.repositoryArchiveType.Name = "repositoryArchiveType";
            // 
            // barEditTypeVisualization
            // 
            this.barEditTypeVisualization.Caption = "Представление:";
            this.barEditTypeVisualization.Edit = this.repositoryTypeVisualization;
            this.barEditTypeVisualization.EditWidth = 150;
            this.barEditTypeVisualization.Id = 14;
            this.barEditTypeVisualization.Name = "barEditTypeVisualization";
            this.barEditTypeVisualization.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.Caption;
            this.barEditTypeVisualization.EditValueChanged += new System.EventHandler(this.barEditTypeVisualization_EditValueChanged);
            // 
            // repositoryTypeVisualization
            // 
            this.repositoryTypeVisualization.AutoHeight = false;
            this.repositoryTypeVisualization.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repositoryTypeVisualization.Name = "repositoryTypeVisualization";
            // 
            // barEditParamVisible
            // 
            this.barEditParamVisible.Caption = "Параметры";
            this.barEditParamVisible.Edit = this.repositoryVisibleParam;
            this.barEditParamVisible.EditWidth = 120;
            this.barEditParamVisible.Id = 15;
            this.barEditParamVisible.Name = "barEditParamVisible";
            this.barEditParamVisible.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.Caption;
            // 
            // repositoryVisibleParam
            // 
            this.repositoryVisibleParam.AutoHeight = false;
            this.repositoryVisibleParam.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repositoryVisibleParam.Name = "repositoryVisibleParam";
            // 
            // barItemSource
            // 
            this.barItemSource.Caption = "Исходный вид:";
            this.barItemSource.Edit = this.repositorySource;
            this.barItemSource.EditWidth = 120;
            this.barItemSource.Id = 7;
            this.barItemSource.Name = "barItemSource";
            this.barItemSource.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.Caption;
            this.barItemSource.EditValueChanged += new System.EventHandler(this.barItemSource_EditValueChanged);
            // 
            // repositorySource
            // 
            this.repositorySource.AutoHeight = false;
            this.repositorySource.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repositorySource.Name = "repositorySource";
            // 
            // barItemView
            // 
            this.barItemView.Caption = "Конечный вид:";
            this.barItemView.Edit = this.repositoryView;
            this.barItemView.EditWidth = 120;
            this.barItemView.Id = 8;
            this.barItemView.Name = "barItemView";
            this.barItemView.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.Caption;
            // 
            // repositoryView
            // 
            this.repositoryView.AutoHeight = false;
            this.repositoryView.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repositoryView.Name = "repositoryView";
            // 
            // barNeedRequiredFields
            // 
            this.barNeedRequiredFields.Caption = "Фильтровать поля";
            this.barNeedRequiredFields.Id = 17;
            this.barNeedRequiredFields.Name = "barNeedRequiredFields";
            // 
            // bar3
            // 
            this.bar3.BarName = "Строка состояния";
            this.bar3.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Bottom;
            this.bar3.DockCol = 0;
            this.bar3.DockRow = 0;
            this.bar3.DockStyle = DevExpress.XtraBars.BarDockStyle.Bottom;
            this.bar3.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.BarItemStatus)});
            this.bar3.OptionsBar.AllowQuickCustomization = false;
            this.bar3.OptionsBar.DrawDragBorder = false;
            this.bar3.OptionsBar.UseWholeRow = true;
            this.bar3.Text = "Строка состояния";
            // 
            // BarItemStatus
            // 
            this.BarItemStatus.Caption = "Готово";
            this.BarItemStatus.Id = 9;
            this.BarItemStatus.Name = "BarItemStatus";
            // 
            // barDockControlTop
            // 
            this.barDockControlTop.CausesValidation = false;
            this.barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.barDockControlTop.Location = new System.Drawing.Point(0, 0);
            this.barDockControlTop.Manager = this.barManager1;
            this.barDockControlTop.Margin = new System.Windows.Forms.Padding(5);
            this.barDockControlTop.Size = new System.Drawing.Size(1924, 24);
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.barDockControlBottom.Location = new System.Drawing.Point(0, 1037);
            this.barDockControlBottom.Manager = this.barManager1;
            this.barDockControlBottom.Margin = new System.Windows.Forms.Padding(5);
            this.barDockControlBottom.Size = new System.Drawing.Size(1924, 24);
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.barDockControlLeft.Location = new System.Drawing.Point(0, 24);
            this.barDockControlLeft.Manager = this.barManager1;
            this.barDockControlLeft.Margin = new System.Windows.Forms.Padding(5);
            this.barDockControlLeft.Size = new System.Drawing.Size(0, 1013);
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.barDockControlRight.Location = new System.Drawing.Point(1924, 24);
            this.barDockControlRight.Manager = this.barManager1;
            this.barDockControlRight.Margin = new System.Windows.Forms.Padding(5);
            this.barDockControlRight.Size = new System.Drawing.Size(0, 1013);
            // 
            // imageCollection1
            // 
            this.imageCollection1.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("imageCollection1.ImageStream")));
            this.imageCollection1.Images.SetKeyName(0, "Action_Refresh.png");
            this.imageCollection1.Images.SetKeyName(1, "Settings.png");
            // 
            // barButtonItem1
            // 
            this.barButtonItem1.Caption = "barButtonItem1";
            this.barButtonItem1.Id = 16;
            this.barButtonItem1.Name = "barButtonItem1";
            // 
            // vspPrintHelper1
            // 
            this.vspPrintHelper1.AutoFitToPagesWidth = 1;
            this.vspPrintHelper1.Bottom = 9.91D;
            this.vspPrintHelper1.Component = this.grid;
            this.vspPrintHelper1.Enabled = true;
            this.vspPrintHelper1.ExportFileName = "Document";
            this.vspPrintHelper1.FontFooter = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, ((System.Drawing.GraphicsUnit)(3)));
            this.vspPrintHelper1.FontHeader = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, ((System.Drawing.GraphicsUnit)(3)));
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
            // chart
            // 
            this.chart.Legend.Name = "Default Legend";
            this.chart.Location = new System.Drawing.Point(343, 221);
            this.chart.Margin = new System.Windows.Forms.Padding(5);
            this.chart.Name = "chart";
            this.chart.SeriesSerializable = new DevExpress.XtraCharts.Series[0];
            this.chart.Size = new System.Drawing.Size(500, 354);
            this.chart.TabIndex = 6;
            this.chart.Visible = false;
            this.chart.LegendItemChecked += new DevExpress.XtraCharts.LegendItemCheckedEventHandler(this.chart_LegendItemChecked);
            // 
            // vGridControl
            // 
            this.vGridControl.Location = new System.Drawing.Point(862, 109);
            this.vGridControl.MenuManager = this.barManager1;
            this.vGridControl.Name = "vGridControl";
            this.vGridControl.OptionsBehavior.Editable = false;
            this.vGridControl.OptionsMenu.EnableContextMenu = false;
            this.vGridControl.OptionsMenu.EnableRecordHeaderMenu = false;
            this.vGridControl.Size = new System.Drawing.Size(400, 200);
            this.vGridControl.TabIndex = 11;
            this.vGridControl.ToolTipController = this.toolTipController1;
            this.vGridControl.RecordCellStyle += new DevExpress.XtraVerticalGrid.Events.GetCustomRowCellStyleEventHandler(this.vGridControl_RecordCellStyle);
            this.vGridControl.CustomDrawRowValueCell += new DevExpress.XtraVerticalGrid.Events.CustomDrawRowValueCellEventHandler(this.vGridControl_CustomDrawRowValueCell);
            // 
            // VspFormPollDataView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(1924, 1061);
            this.Controls.Add(this.vGridControl);
            this.Controls.Add(this.chart);
            this.Controls.Add(this.grid);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.IconOptions.Icon = ((System.Drawing.Icon)(resources.GetObject("VspFormPollDataView.IconOptions.Icon")));
            this.IconOptions.Image = global::ObvaTo.Forms.Properties.Resources.Set_ParamArchive;
            this.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.LookAndFeel.UseWindowsXPTheme = true;
            this.Margin = new System.Windows.Forms.Padding(8, 9, 8, 9);
            this.MinimumSize = new System.Drawing.Size(806, 480);
            this.Name = "VspFormPollDataView";
            this.Text = "Собранные данные";
            ((System.ComponentModel.ISupportInitialize)(this.grid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.barAndDockingController1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryDateStart.CalendarTimeProperties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryDateStart)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryDateEnd.CalendarTimeProperties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryDateEnd)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryArchiveType)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryTypeVisualization)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryVisibleParam)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositorySource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imageCollection1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chart)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.vGridControl)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private VspGridControl grid;
        private DevExpress.XtraBars.BarAndDockingController barAndDockingController1;
        private DevExpress.XtraBars.BarManager barManager1;
        private DevExpress.XtraBars.Bar bar1;
        private DevExpress.XtraBars.Bar bar3;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.XtraBars.BarButtonItem barItemRefresh;
        private DevExpress.XtraBars.BarEditItem barItemDateStart;
        private ObvaTo.Forms.VspDateEditRepositoryItem repositoryDateStart;
        private DevExpress.Utils.ImageCollection imageCollection1;
        private DevExpress.XtraBars.BarEditItem barItemDateEnd;
        private ObvaTo.Forms.VspDateEditRepositoryItem repositoryDateEnd;
        private DevExpress.XtraBars.BarEditItem barItemArchiveType;
        private DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox repositoryArchiveType;
        private DevExpress.XtraBars.BarButtonItem barItemSettings;
        private DevExpress.XtraBars.BarEditItem barItemSource;
        private DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox repositorySource;
        private DevExpress.XtraBars.BarEditItem barItemView;
        private DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox repositoryView;
        private DevExpress.XtraBars.BarStaticItem BarItemStatus;
        private ObvaTo.Forms.VspPrintHelper vspPrintHelper1;
        private DevExpress.Utils.ToolTipController toolTipController1;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridView gridView;
        private DevExpress.XtraBars.BarEditItem barEditTypeVisualization;
        private DevExpress.XtraCharts.ChartControl chart;
        private DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox repositoryTypeVisualization;
        private DevExpress.XtraBars.BarEditItem barEditParamVisible;
        private DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox repositoryVisibleParam;
        private DevExpress.XtraBars.BarCheckItem barNeedRequiredFields;
        private DevExpress.XtraBars.BarButtonItem barButtonItem1;
        private DevExpress.XtraVerticalGrid.VGridControl vGridControl;
    }
}
