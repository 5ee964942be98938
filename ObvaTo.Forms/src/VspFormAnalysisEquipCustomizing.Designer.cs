namespace ObvaTo.Forms
{
    partial class VspFormAnalysisEquipCustomizing
    {
        /// <summary>
        /// Обязательная переменная конструктора.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Освободить все используемые ресурсы.
        /// </summary>
        /// <param name="disposing">истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Код, автоматически созданный конструктором форм Windows

        /// <summary>
        /// Требуемый метод для поддержки конструктора — не изменяйте 
        /// содержимое этого метода с помощью редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VspFormAnalysisEquipCustomizing));
            DevExpress.XtraGrid.GridLevelNode gridLevelNode1 = new DevExpress.XtraGrid.GridLevelNode();
            this.gridViewDetail = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.colDetailName = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colDetailCurrent = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colDetailStandart = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colDetailProject = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colDetailCurrentDisplayText = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colDetailStandartDisplayText = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colDetailProjectDisplayText = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridControl = new VspGridControl();
            this.gridView = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.colMasterTime = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colMasterStandart = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colMasterProject = new DevExpress.XtraGrid.Columns.GridColumn();
            this.barManager1 = new DevExpress.XtraBars.BarManager(this.components);
            this.bar1 = new DevExpress.XtraBars.Bar();
            this.barItemRefrech = new DevExpress.XtraBars.BarButtonItem();
            this.barItemTimeStart = new DevExpress.XtraBars.BarEditItem();
            this.repTimeStart = new ObvaTo.Forms.VspDateEditRepositoryItem();
            this.barItemTimeEnd = new DevExpress.XtraBars.BarEditItem();
            this.repTimeEnd = new ObvaTo.Forms.VspDateEditRepositoryItem();
            this.bar3 = new DevExpress.XtraBars.Bar();
            this.barItemStatus = new DevExpress.XtraBars.BarStaticItem();
            this.barAndDockingController1 = new DevExpress.XtraBars.BarAndDockingController(this.components);
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.imageCollection1 = new DevExpress.Utils.ImageCollection(this.components);
            this.barItemTypeVisualization = new DevExpress.XtraBars.BarEditItem();
            this.repTypeVisualizationConsumption = new DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox();
            this.vspPrintHelper = new ObvaTo.Forms.VspPrintHelper(this.components);
            this.barItemSettings = new DevExpress.XtraBars.BarButtonItem();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewDetail)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repTimeStart)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repTimeStart.CalendarTimeProperties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repTimeEnd)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repTimeEnd.CalendarTimeProperties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.barAndDockingController1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imageCollection1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repTypeVisualizationConsumption)).BeginInit();
            this.SuspendLayout();
            // 
            // gridViewDetail
            // 
            this.gridViewDetail.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.colDetailName,
            this.colDetailCurrent,
            this.colDetailStandart,
            this.colDetailProject,
            this.colDetailCurrentDisplayText,
            this.colDetailStandartDisplayText,
            this.colDetailProjectDisplayText});
            this.gridViewDetail.GridControl = this.gridControl;
            this.gridViewDetail.Name = "gridViewDetail";
            this.gridViewDetail.OptionsBehavior.Editable = false;
            this.gridViewDetail.OptionsCustomization.AllowColumnMoving = false;
            this.gridViewDetail.OptionsCustomization.AllowGroup = false;
            this.gridViewDetail.OptionsCustomization.AllowQuickHideColumns = false;
            this.gridViewDetail.OptionsMenu.EnableColumnMenu = false;
            this.gridViewDetail.OptionsMenu.EnableFooterMenu = false;
            this.gridViewDetail.OptionsMenu.EnableGroupPanelMenu = false;
            this.gridViewDetail.OptionsMenu.ShowAutoFilterRowItem = false;
            this.gridViewDetail.OptionsMenu.ShowDateTimeGroupIntervalItems = false;
            this.gridViewDetail.OptionsMenu.ShowGroupSortSummaryItems = false;
            this.gridViewDetail.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.gridViewDetail.OptionsView.ColumnAutoWidth = false;
            this.gridViewDetail.OptionsView.ShowGroupPanel = false;
            this.gridViewDetail.OptionsView.ShowIndicator = false;
            this.gridViewDetail.ViewCaption = "Значения параметров";
            this.gridViewDetail.RowCellStyle += new DevExpress.XtraGrid.Views.Grid.RowCellStyleEventHandler(this.gridViewDetail_RowCellStyle);
            // 
            // colDetailName
            // 
            this.colDetailName.Caption = "Наименование";
            this.colDetailName.FieldName = "Name";
            this.colDetailName.Name = "colDetailName";
            this.colDetailName.Visible = true;
            this.colDetailName.VisibleIndex = 0;
            this.colDetailName.Width = 240;
            // 
            // colDetailCurrent
            // 
            this.colDetailCurrent.Caption = "Собранное значение";
            this.colDetailCurrent.FieldName = "Current";
            this.colDetailCurrent.Name = "colDetailCurrent";
            this.colDetailCurrent.Visible = true;
            this.colDetailCurrent.VisibleIndex = 1;
            this.colDetailCurrent.Width = 150;
            // 
            // colDetailStandart
            // 
            this.colDetailStandart.Caption = "Эталонное значение";
            this.colDetailStandart.FieldName = "Standart";
            this.colDetailStandart.Name = "colDetailStandart";
            this.colDetailStandart.Visible = true;
            this.colDetailStandart.VisibleIndex = 2;
            this.colDetailStandart.Width = 150;
            // 
            // colDetailProject
            // 
            this.colDetailProject.Caption = "Проектное значение";
            this.colDetailProject.FieldName = "Project";
            this.colDetailProject.Name = "colDetailProject";
            this.colDetailProject.Visible = true;
            this.colDetailProject.VisibleIndex = 3;
            this.colDetailProject.Width = 150;
            // 
            // colDetailCurrentDisplayText
            // 
            this.colDetailCurrentDisplayText.Caption = "Собранное значение расшифровка";
            this.colDetailCurrentDisplayText.FieldName = "CurrentDisplayText";
            this.colDetailCurrentDisplayText.Name = "colDetailCurrentDisplayText";
            this.colDetailCurrentDisplayText.Visible = true;
            this.colDetailCurrentDisplayText.VisibleIndex = 4;
            this.colDetailCurrentDisplayText.Width = 170;
            // 
            // colDetailStandartDisplayText
            // 
            this.colDetailStandartDisplayText.Caption = "Эталонное значение расшифровка";
            this.colDetailStandartDisplayText.FieldName = "StandartDisplayText";
            this.colDetailStandartDisplayText.Name = "colDetailStandartDisplayText";
            this.colDetailStandartDisplayText.Visible = true;
            this.colDetailStandartDisplayText.VisibleIndex = 5;
            this.colDetailStandartDisplayText.Width = 170;
            // 
            // colDetailProjectDisplayText
            // 
            this.colDetailProjectDisplayText.Caption = "Проектное значение расшифровка";
            this.colDetailProjectDisplayText.FieldName = "ProjectDisplayText";
            this.colDetailProjectDisplayText.Name = "colDetailProjectDisplayText";
            this.colDetailProjectDisplayText.Visible = true;
            this.colDetailProjectDisplayText.VisibleIndex = 6;
            this.colDetailProjectDisplayText.Width = 170;
            // 
            // gridControl
            // 
            this.gridControl.Dock = System.Windows.Forms.DockStyle.Fill;
            gridLevelNode1.LevelTemplate = this.gridViewDetail;
            gridLevelNode1.RelationName = "Params";
            this.gridControl.LevelTree.Nodes.AddRange(new DevExpress.XtraGrid.GridLevelNode[] {
            gridLevelNode1});
            this.gridControl.Location = new System.Drawing.Point(0, 24);
            this.gridControl.MainView = this.gridView;
            this.gridControl.MenuManager = this.barManager1;
            this.gridControl.Name = "gridControl";
            this.gridControl.Size = new System.Drawing.Size(931, 402);
            this.gridControl.TabIndex = 0;
            this.gridControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridView,
            this.gridViewDetail});
            // 
            // gridView
            // 
            this.gridView.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.colMasterTime,
            this.colMasterStandart,
            this.colMasterProject});
            this.gridView.GridControl = this.gridControl;
            this.gridView.Name = "gridView";
            this.gridView.OptionsBehavior.Editable = false;
            this.gridView.OptionsCustomization.AllowColumnMoving = false;
            this.gridView.OptionsCustomization.AllowGroup = false;
            this.gridView.OptionsCustomization.AllowQuickHideColumns = false;
            this.gridView.OptionsDetail.DetailMode = DevExpress.XtraGrid.Views.Grid.DetailMode.Embedded;
            this.gridView.OptionsMenu.EnableColumnMenu = false;
            this.gridView.OptionsMenu.EnableFooterMenu = false;
            this.gridView.OptionsMenu.EnableGroupPanelMenu = false;
            this.gridView.OptionsMenu.ShowAutoFilterRowItem = false;
            this.gridView.OptionsMenu.ShowDateTimeGroupIntervalItems = false;
            this.gridView.OptionsMenu.ShowGroupSortSummaryItems = false;
            this.gridView.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.gridView.OptionsView.ColumnAutoWidth = false;
            this.gridView.OptionsView.ShowGroupPanel = false;
            this.gridView.OptionsView.ShowIndicator = false;
            this.gridView.RowCellStyle += new DevExpress.XtraGrid.Views.Grid.RowCellStyleEventHandler(this.gridView_RowCellStyle);
            // 
            // colMasterTime
            // 
            this.colMasterTime.Caption = "Дата и время";
            this.colMasterTime.FieldName = "Time";
            this.colMasterTime.Name = "colMasterTime";
            this.colMasterTime.Visible = true;
            this.colMasterTime.VisibleIndex = 0;
            this.colMasterTime.Width = 140;
            // 
            // colMasterStandart
            // 
            this.colMasterStandart.Caption = "Эталонные настройки";
            this.colMasterStandart.FieldName = "Standart";
            this.colMasterStandart.Name = "colMasterStandart";
            this.colMasterStandart.Visible = true;
            this.colMasterStandart.VisibleIndex = 1;
            this.colMasterStandart.Width = 150;
            // 
            // colMasterProject
            // 
            this.colMasterProject.Caption = "Проектные настройки";
            this.colMasterProject.FieldName = "Project";
            this.colMasterProject.Name = "colMasterProject";
            this.colMasterProject.Visible = true;
            this.colMasterProject.VisibleIndex = 2;
            this.colMasterProject.Width = 150;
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
            this.barItemRefrech,
            this.barItemTimeStart,
            this.barItemTimeEnd,
            this.barItemTypeVisualization,
            this.barItemStatus,
            this.barItemSettings});
            this.barManager1.MaxItemId = 7;
            this.barManager1.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repTimeStart,
            this.repTimeEnd,
            this.repTypeVisualizationConsumption});
            this.barManager1.StatusBar = this.bar3;
            // 
            // bar1
            // 
            this.bar1.BarName = "Сервис";
            this.bar1.DockCol = 0;
            this.bar1.DockRow = 0;
            this.bar1.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.bar1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barItemRefrech),
            new DevExpress.XtraBars.LinkPersistInfo(this.barItemSettings),
            new DevExpress.XtraBars.LinkPersistInfo(this.barItemTimeStart, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barItemTimeEnd)});
            this.bar1.OptionsBar.DrawBorder = false;
            this.bar1.OptionsBar.DrawDragBorder = false;
            this.bar1.Text = "Сервис";
            // 
            // barItemRefrech
            // 
            this.barItemRefrech.Caption = "Обновить";
            this.barItemRefrech.Id = 1;
            this.barItemRefrech.ImageOptions.ImageIndex = 0;
            this.barItemRefrech.Name = "barItemRefrech";
            this.barItemRefrech.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barItemRefrech_ItemClick);
            // 
            // barItemTimeStart
            // 
            this.barItemTimeStart.Caption = "C:";
            this.barItemTimeStart.Edit = this.repTimeStart;
            this.barItemTimeStart.EditWidth = 140;
            this.barItemTimeStart.Id = 2;
            this.barItemTimeStart.Name = "barItemTimeStart";
            this.barItemTimeStart.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionInMenu;
            // 
            // repTimeStart
            // 
            this.repTimeStart.AllowNullInput = DevExpress.Utils.DefaultBoolean.False;
            this.repTimeStart.AutoHeight = false;
            this.repTimeStart.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repTimeStart.CalendarTimeProperties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repTimeStart.Name = "repTimeStart";
            // 
            // barItemTimeEnd
            // 
            this.barItemTimeEnd.Caption = "по:";
            this.barItemTimeEnd.Edit = this.repTimeEnd;
            this.barItemTimeEnd.EditWidth = 140;
            this.barItemTimeEnd.Id = 3;
            this.barItemTimeEnd.Name = "barItemTimeEnd";
            this.barItemTimeEnd.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionInMenu;
            // 
            // repTimeEnd
            // 
            this.repTimeEnd.AllowNullInput = DevExpress.Utils.DefaultBoolean.False;
            this.repTimeEnd.AutoHeight = false;
            this.repTimeEnd.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repTimeEnd.CalendarTimeProperties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repTimeEnd.Name = "repTimeEnd";
            // 
            // bar3
            // 
            this.bar3.BarName = "Строка состояния";
            this.bar3.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Bottom;
            this.bar3.DockCol = 0;
            this.bar3.DockRow = 0;
            this.bar3.DockStyle = DevExpress.XtraBars.BarDockStyle.Bottom;
            this.bar3.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barItemStatus)});
            this.bar3.OptionsBar.AllowQuickCustomization = false;
            this.bar3.OptionsBar.DrawDragBorder = false;
            this.bar3.OptionsBar.UseWholeRow = true;
            this.bar3.Text = "Строка состояния";
            // 
            // barItemStatus
            // 
            this.barItemStatus.Caption = "Готово";
            this.barItemStatus.Id = 5;
            this.barItemStatus.Name = "barItemStatus";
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
            this.barDockControlTop.Size = new System.Drawing.Size(931, 24);
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.barDockControlBottom.Location = new System.Drawing.Point(0, 426);
            this.barDockControlBottom.Manager = this.barManager1;
            this.barDockControlBottom.Size = new System.Drawing.Size(931, 24);
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.barDockControlLeft.Location = new System.Drawing.Point(0, 24);
            this.barDockControlLeft.Manager = this.barManager1;
            this.barDockControlLeft.Size = new System.Drawing.Size(0, 402);
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.barDockControlRight.Location = new System.Drawing.Point(931, 24);
            this.barDockControlRight.Manager = this.barManager1;
            this.barDockControlRight.Size = new System.Drawing.Size(0, 402);
            // 
            // imageCollection1
            // 
            this.imageCollection1.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("imageCollection1.ImageStream")));
            this.imageCollection1.Images.SetKeyName(0, "Action_Refresh.png");
            this.imageCollection1.InsertImage(ObvaTo.Forms.Properties.Resources.Equip_Settings, "Equip_Settings", typeof(ObvaTo.Forms.Properties.Resources), 1);
            this.imageCollection1.Images.SetKeyName(1, "Equip_Settings");
            // 
            // barItemTypeVisualization
            // 
            this.barItemTypeVisualization.Caption = "Представление:";
            this.barItemTypeVisualization.Edit = this.repTypeVisualizationConsumption;
            this.barItemTypeVisualization.EditWidth = 150;
            this.barItemTypeVisualization.Id = 4;
            this.barItemTypeVisualization.Name = "barItemTypeVisualization";
            this.barItemTypeVisualization.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionInMenu;
            // 
            // repTypeVisualizationConsumption
            // 
            this.repTypeVisualizationConsumption.AllowNullInput = DevExpress.Utils.DefaultBoolean.False;
            this.repTypeVisualizationConsumption.AutoHeight = false;
            this.repTypeVisualizationConsumption.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repTypeVisualizationConsumption.Name = "repTypeVisualizationConsumption";
            // 
            // vspPrintHelper
            // 
            this.vspPrintHelper.AutoFitToPagesWidth = 1;
            this.vspPrintHelper.Bottom = 9.91D;
            this.vspPrintHelper.Component = this.gridControl;
            this.vspPrintHelper.Enabled = true;
            this.vspPrintHelper.ExportFileName = "Document";
            this.vspPrintHelper.FontFooter = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.vspPrintHelper.FontHeader = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold);
            this.vspPrintHelper.Landscape = true;
            this.vspPrintHelper.Left = 20.07D;
            this.vspPrintHelper.PaperKind = System.Drawing.Printing.PaperKind.A4;
            this.vspPrintHelper.ReportFooter = null;
            this.vspPrintHelper.ReportHeader = null;
            this.vspPrintHelper.Right = 9.91D;
            this.vspPrintHelper.ScaleFactor = 100F;
            this.vspPrintHelper.Top = 9.91D;
            // 
            // barItemSettings
            // 
            this.barItemSettings.Caption = "Настройки";
            this.barItemSettings.Id = 6;
            this.barItemSettings.ImageOptions.ImageIndex = 1;
            this.barItemSettings.Name = "barItemSettings";
            this.barItemSettings.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barItemSettings_ItemClick);
            // 
            // VspFormAnalysisEquipCustomizing
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(931, 450);
            this.Controls.Add(this.gridControl);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.IconOptions.Icon = ((System.Drawing.Icon)(resources.GetObject("VspFormAnalysisEquipCustomizing.IconOptions.Icon")));
            this.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Skin;
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.LookAndFeel.UseWindowsXPTheme = true;
            this.Name = "VspFormAnalysisEquipCustomizing";
            this.Text = "Анализ настроечных параметров прибора";
            ((System.ComponentModel.ISupportInitialize)(this.gridViewDetail)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repTimeStart.CalendarTimeProperties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repTimeStart)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repTimeEnd.CalendarTimeProperties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repTimeEnd)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.barAndDockingController1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imageCollection1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repTypeVisualizationConsumption)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private VspGridControl gridControl;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView;
        private DevExpress.XtraBars.BarManager barManager1;
        private DevExpress.XtraBars.Bar bar1;
        private DevExpress.XtraBars.Bar bar3;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.XtraBars.BarButtonItem barItemRefrech;
        private DevExpress.Utils.ImageCollection imageCollection1;
        private DevExpress.XtraBars.BarEditItem barItemTimeStart;
        private VspDateEditRepositoryItem repTimeStart;
        private DevExpress.XtraBars.BarEditItem barItemTimeEnd;
        private VspDateEditRepositoryItem repTimeEnd;
        private DevExpress.XtraBars.BarAndDockingController barAndDockingController1;
        private DevExpress.XtraBars.BarEditItem barItemTypeVisualization;
        private DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox repTypeVisualizationConsumption;
        private DevExpress.XtraGrid.Columns.GridColumn colMasterTime;
        private DevExpress.XtraGrid.Columns.GridColumn colMasterStandart;
        private DevExpress.XtraGrid.Columns.GridColumn colMasterProject;
        private DevExpress.XtraGrid.Views.Grid.GridView gridViewDetail;
        private DevExpress.XtraGrid.Columns.GridColumn colDetailName;
        private DevExpress.XtraGrid.Columns.GridColumn colDetailCurrent;
        private DevExpress.XtraGrid.Columns.GridColumn colDetailStandart;
        private DevExpress.XtraGrid.Columns.GridColumn colDetailProject;
        private DevExpress.XtraGrid.Columns.GridColumn colDetailCurrentDisplayText;
        private DevExpress.XtraGrid.Columns.GridColumn colDetailStandartDisplayText;
        private DevExpress.XtraGrid.Columns.GridColumn colDetailProjectDisplayText;
        private ObvaTo.Forms.VspPrintHelper vspPrintHelper;
        private DevExpress.XtraBars.BarStaticItem barItemStatus;
        private DevExpress.XtraBars.BarButtonItem barItemSettings;
    }
}
