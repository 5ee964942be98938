namespace ObvaTo.Forms
{
    partial class VspFormAnalysisQualitysHws
    {
        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VspFormAnalysisQualitysHws));
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barManager = new DevExpress.XtraBars.BarManager(this.components);
            this.bar1 = new DevExpress.XtraBars.Bar();
            this.barItemRefrech = new DevExpress.XtraBars.BarButtonItem();
            this.barItemTimeStart = new DevExpress.XtraBars.BarEditItem();
            this.repTimeStart = new VspDateEditRepositoryItem();
            this.barItemTimeEnd = new DevExpress.XtraBars.BarEditItem();
            this.repTimeEnd = new VspDateEditRepositoryItem();
            this.barItemTypeVisualization = new DevExpress.XtraBars.BarEditItem();
            this.repTypeVisualizationHWSs = new DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox();
            this.barItemOpen = new DevExpress.XtraBars.BarButtonItem();
            this.barItemRemove = new DevExpress.XtraBars.BarButtonItem();
            this.barItemFilter = new DevExpress.XtraBars.BarButtonItem();
            this.bar3 = new DevExpress.XtraBars.Bar();
            this.barItemStatus = new DevExpress.XtraBars.BarStaticItem();
            this.barItemMarqueeProgress = new DevExpress.XtraBars.BarEditItem();
            this.repositoryItemMarqueeProgressBar1 = new DevExpress.XtraEditors.Repository.RepositoryItemMarqueeProgressBar();
            this.barItemProgress = new DevExpress.XtraBars.BarEditItem();
            this.repositoryItemProgressBar1 = new DevExpress.XtraEditors.Repository.RepositoryItemProgressBar();
            this.barItemCancel = new DevExpress.XtraBars.BarButtonItem();
            this.barItemStatusSelection = new DevExpress.XtraBars.BarStaticItem();
            this.barAndDockingController1 = new DevExpress.XtraBars.BarAndDockingController(this.components);
            this.barDockControl1 = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.imageCollection1 = new DevExpress.Utils.ImageCollection(this.components);
            this.barItemNewMeasureSchemeList = new DevExpress.XtraBars.BarButtonItem();
            this.barItemNewEquipList = new DevExpress.XtraBars.BarButtonItem();
            this.repositoryItemTextEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            this.gridControl = new VspGridControl();
            this.gridView = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.repositoryItemImageComboBox1 = new DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox();
            this.worker = new ObvaTo.VspThread(this.components);
            this.popupMenu1 = new DevExpress.XtraBars.PopupMenu(this.components);
            this.vspPrintHelper = new VspPrintHelper(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.barManager)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repTimeStart)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repTimeStart.CalendarTimeProperties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repTimeEnd)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repTimeEnd.CalendarTimeProperties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repTypeVisualizationHWSs)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemMarqueeProgressBar1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemProgressBar1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.barAndDockingController1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imageCollection1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemImageComboBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenu1)).BeginInit();
            this.SuspendLayout();
            // 
            // barDockControlTop
            // 
            this.barDockControlTop.CausesValidation = false;
            this.barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.barDockControlTop.Location = new System.Drawing.Point(0, 24);
            this.barDockControlTop.Manager = null;
            this.barDockControlTop.Size = new System.Drawing.Size(1066, 0);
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
            this.bar3});
            this.barManager.Controller = this.barAndDockingController1;
            this.barManager.DockControls.Add(this.barDockControl1);
            this.barManager.DockControls.Add(this.barDockControlBottom);
            this.barManager.DockControls.Add(this.barDockControlLeft);
            this.barManager.DockControls.Add(this.barDockControlRight);
            this.barManager.Form = this;
            this.barManager.Images = this.imageCollection1;
            this.barManager.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.barItemRefrech,
            this.barItemTimeStart,
            this.barItemTimeEnd,
            this.barItemTypeVisualization,
            this.barItemStatus,
            this.barItemProgress,
            this.barItemCancel,
            this.barItemMarqueeProgress,
            this.barItemNewMeasureSchemeList,
            this.barItemNewEquipList,
            this.barItemOpen,
            this.barItemRemove,
            this.barItemFilter,
            this.barItemStatusSelection});
            this.barManager.MaxItemId = 21;
            this.barManager.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repTimeStart,
            this.repTimeEnd,
            this.repTypeVisualizationHWSs,
            this.repositoryItemProgressBar1,
            this.repositoryItemTextEdit1,
            this.repositoryItemMarqueeProgressBar1});
            this.barManager.StatusBar = this.bar3;
            // 
            // bar1
            // 
            this.bar1.BarName = "Сервис";
            this.bar1.DockCol = 0;
            this.bar1.DockRow = 0;
            this.bar1.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.bar1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barItemRefrech),
            new DevExpress.XtraBars.LinkPersistInfo(this.barItemTimeStart, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barItemTimeEnd),
            new DevExpress.XtraBars.LinkPersistInfo(this.barItemTypeVisualization),
            new DevExpress.XtraBars.LinkPersistInfo(this.barItemOpen, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barItemRemove),
            new DevExpress.XtraBars.LinkPersistInfo(this.barItemFilter, true)});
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
            this.barItemTimeStart.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.Caption;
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
            this.barItemTimeEnd.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.Caption;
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
            // barItemTypeVisualization
            // 
            this.barItemTypeVisualization.Caption = "Представление:";
            this.barItemTypeVisualization.Edit = this.repTypeVisualizationHWSs;
            this.barItemTypeVisualization.EditWidth = 150;
            this.barItemTypeVisualization.Id = 4;
            this.barItemTypeVisualization.Name = "barItemTypeVisualization";
            this.barItemTypeVisualization.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.Caption;
            this.barItemTypeVisualization.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            // 
            // repTypeVisualizationHWSs
            // 
            this.repTypeVisualizationHWSs.AllowNullInput = DevExpress.Utils.DefaultBoolean.False;
            this.repTypeVisualizationHWSs.AutoHeight = false;
            this.repTypeVisualizationHWSs.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repTypeVisualizationHWSs.Name = "repTypeVisualizationHWSs";
            // 
            // barItemOpen
            // 
            this.barItemOpen.Caption = "Открыть";
            this.barItemOpen.Id = 16;
            this.barItemOpen.ImageOptions.ImageIndex = 5;
            this.barItemOpen.Name = "barItemOpen";
            this.barItemOpen.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barItemOpen_ItemClick);
            // 
            // barItemRemove
            // 
            this.barItemRemove.Caption = "Удалить";
            this.barItemRemove.Id = 17;
            this.barItemRemove.ImageOptions.ImageIndex = 4;
            this.barItemRemove.Name = "barItemRemove";
            this.barItemRemove.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barItemRemove_ItemClick);
            // 
            // barItemFilter
            // 
            this.barItemFilter.Caption = "Фильтр";
            this.barItemFilter.Id = 18;
            this.barItemFilter.ImageOptions.ImageIndex = 6;
            this.barItemFilter.Name = "barItemFilter";
            this.barItemFilter.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barItemFilter_ItemClick);
            // 
            // bar3
            // 
            this.bar3.BarName = "Строка состояния";
            this.bar3.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Bottom;
            this.bar3.DockCol = 0;
            this.bar3.DockRow = 0;
            this.bar3.DockStyle = DevExpress.XtraBars.BarDockStyle.Bottom;
            this.bar3.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barItemStatus),
            new DevExpress.XtraBars.LinkPersistInfo(this.barItemMarqueeProgress),
            new DevExpress.XtraBars.LinkPersistInfo(this.barItemProgress),
            new DevExpress.XtraBars.LinkPersistInfo(this.barItemCancel),
            new DevExpress.XtraBars.LinkPersistInfo(this.barItemStatusSelection)});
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
            // barItemMarqueeProgress
            // 
            this.barItemMarqueeProgress.Edit = this.repositoryItemMarqueeProgressBar1;
            this.barItemMarqueeProgress.EditWidth = 280;
            this.barItemMarqueeProgress.Id = 9;
            this.barItemMarqueeProgress.Name = "barItemMarqueeProgress";
            // 
            // repositoryItemMarqueeProgressBar1
            // 
            this.repositoryItemMarqueeProgressBar1.Name = "repositoryItemMarqueeProgressBar1";
            // 
            // barItemProgress
            // 
            this.barItemProgress.Edit = this.repositoryItemProgressBar1;
            this.barItemProgress.EditWidth = 280;
            this.barItemProgress.Id = 6;
            this.barItemProgress.Name = "barItemProgress";
            // 
            // repositoryItemProgressBar1
            // 
            this.repositoryItemProgressBar1.Name = "repositoryItemProgressBar1";
            this.repositoryItemProgressBar1.ShowTitle = true;
            // 
            // barItemCancel
            // 
            this.barItemCancel.Caption = "Отмена";
            this.barItemCancel.Id = 7;
            this.barItemCancel.ImageOptions.ImageIndex = 1;
            this.barItemCancel.Name = "barItemCancel";
            this.barItemCancel.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barItemCancel_ItemClick);
            // 
            // barItemStatusSelection
            // 
            this.barItemStatusSelection.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Right;
            this.barItemStatusSelection.Caption = "Выделено";
            this.barItemStatusSelection.Id = 19;
            this.barItemStatusSelection.Name = "barItemStatusSelection";
            // 
            // barDockControl1
            // 
            this.barDockControl1.CausesValidation = false;
            this.barDockControl1.Dock = System.Windows.Forms.DockStyle.Top;
            this.barDockControl1.Location = new System.Drawing.Point(0, 0);
            this.barDockControl1.Manager = this.barManager;
            this.barDockControl1.Size = new System.Drawing.Size(1066, 24);
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.barDockControlBottom.Location = new System.Drawing.Point(0, 424);
            this.barDockControlBottom.Manager = this.barManager;
            this.barDockControlBottom.Size = new System.Drawing.Size(1066, 26);
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.barDockControlLeft.Location = new System.Drawing.Point(0, 24);
            this.barDockControlLeft.Manager = this.barManager;
            this.barDockControlLeft.Size = new System.Drawing.Size(0, 400);
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.barDockControlRight.Location = new System.Drawing.Point(1066, 24);
            this.barDockControlRight.Manager = this.barManager;
            this.barDockControlRight.Size = new System.Drawing.Size(0, 400);
            // 
            // imageCollection1
            // 
            this.imageCollection1.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("imageCollection1.ImageStream")));
            this.imageCollection1.Images.SetKeyName(0, "Action_Refresh.png");
            this.imageCollection1.InsertImage(global::ObvaTo.Forms.Properties.Resources.Action_Cancel, "Action_Cancel", typeof(global::ObvaTo.Forms.Properties.Resources), 1);
            this.imageCollection1.Images.SetKeyName(1, "Action_Cancel");
            this.imageCollection1.InsertImage(global::ObvaTo.Forms.Properties.Resources.EquipType_ListOfEquips_16x16, "EquipType_ListOfEquips_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 2);
            this.imageCollection1.Images.SetKeyName(2, "EquipType_ListOfEquips_16x16");
            this.imageCollection1.InsertImage(global::ObvaTo.Forms.Properties.Resources.EquipType_ListOfMeasureSchemes_16x16, "EquipType_ListOfMeasureSchemes_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 3);
            this.imageCollection1.Images.SetKeyName(3, "EquipType_ListOfMeasureSchemes_16x16");
            this.imageCollection1.InsertImage(global::ObvaTo.Forms.Properties.Resources.Item_Delete_16x16, "Item_Delete_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 4);
            this.imageCollection1.Images.SetKeyName(4, "Item_Delete_16x16");
            this.imageCollection1.InsertImage(global::ObvaTo.Forms.Properties.Resources.Item_Edit_16x16, "Item_Edit_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 5);
            this.imageCollection1.Images.SetKeyName(5, "Item_Edit_16x16");
            this.imageCollection1.InsertImage(global::ObvaTo.Forms.Properties.Resources.Action_Filter_16x16, "Action_Filter_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 6);
            this.imageCollection1.Images.SetKeyName(6, "Action_Filter_16x16");
            this.imageCollection1.InsertImage(global::ObvaTo.Forms.Properties.Resources.Action_FilterClear_16x16, "Action_FilterClear_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 7);
            this.imageCollection1.Images.SetKeyName(7, "Action_FilterClear_16x16");
            // 
            // barItemNewMeasureSchemeList
            // 
            this.barItemNewMeasureSchemeList.Caption = "Создать список точек учета";
            this.barItemNewMeasureSchemeList.Id = 14;
            this.barItemNewMeasureSchemeList.ImageOptions.ImageIndex = 3;
            this.barItemNewMeasureSchemeList.Name = "barItemNewMeasureSchemeList";
            this.barItemNewMeasureSchemeList.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barNewMeasureSchemeList_ItemClick);
            // 
            // barItemNewEquipList
            // 
            this.barItemNewEquipList.Caption = "Создать список приборов";
            this.barItemNewEquipList.Id = 15;
            this.barItemNewEquipList.ImageOptions.ImageIndex = 2;
            this.barItemNewEquipList.Name = "barItemNewEquipList";
            this.barItemNewEquipList.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barNewEquipList_ItemClick);
            // 
            // repositoryItemTextEdit1
            // 
            this.repositoryItemTextEdit1.AutoHeight = false;
            this.repositoryItemTextEdit1.Name = "repositoryItemTextEdit1";
            // 
            // gridControl
            // 
            this.gridControl.AllowDrop = true;
            this.gridControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridControl.Location = new System.Drawing.Point(0, 24);
            this.gridControl.MainView = this.gridView;
            this.gridControl.MenuManager = this.barManager;
            this.gridControl.Name = "gridControl";
            this.gridControl.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemImageComboBox1});
            this.gridControl.Size = new System.Drawing.Size(1066, 400);
            this.gridControl.TabIndex = 5;
            this.gridControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridView});
            this.gridControl.DragDrop += new System.Windows.Forms.DragEventHandler(this.gridControl_DragDrop);
            this.gridControl.DragOver += new System.Windows.Forms.DragEventHandler(this.gridControl_DragOver);
            // 
            // gridView
            // 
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
            this.gridView.RowCellClick += new DevExpress.XtraGrid.Views.Grid.RowCellClickEventHandler(this.gridView_RowCellClick);
            this.gridView.RowCellStyle += new DevExpress.XtraGrid.Views.Grid.RowCellStyleEventHandler(this.gridView_RowCellStyle);
            this.gridView.PopupMenuShowing += new DevExpress.XtraGrid.Views.Grid.PopupMenuShowingEventHandler(this.gridView_PopupMenuShowing);
            this.gridView.SelectionChanged += new DevExpress.Data.SelectionChangedEventHandler(this.gridView_SelectionChanged);
            this.gridView.FocusedRowChanged += new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventHandler(this.gridView_FocusedRowChanged);
            this.gridView.ColumnFilterChanged += new System.EventHandler(this.gridView_ColumnFilterChanged);
            this.gridView.CustomRowFilter += new DevExpress.XtraGrid.Views.Base.RowFilterEventHandler(this.gridView_CustomRowFilter);
            this.gridView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.gridView_KeyDown);
            // 
            // repositoryItemImageComboBox1
            // 
            this.repositoryItemImageComboBox1.AutoHeight = false;
            this.repositoryItemImageComboBox1.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repositoryItemImageComboBox1.Name = "repositoryItemImageComboBox1";
            // 
            // worker
            // 
            this.worker.Priority = System.Threading.ThreadPriority.Normal;
            this.worker.ThreadName = null;
            this.worker.Work += new ObvaTo.VspThread.VspThreadWorkHandler(this.worker_Work);
            this.worker.Complete += new ObvaTo.VspThread.VspThreadCompleteHandler(this.worker_Complete);
            this.worker.ProgressChanged += new ObvaTo.VspThread.VspThreadProgressChangedHandler(this.worker_ProgressChanged);
            // 
            // popupMenu1
            // 
            this.popupMenu1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barItemRefrech),
            new DevExpress.XtraBars.LinkPersistInfo(this.barItemNewMeasureSchemeList, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barItemNewEquipList),
            new DevExpress.XtraBars.LinkPersistInfo(this.barItemOpen, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barItemRemove),
            new DevExpress.XtraBars.LinkPersistInfo(this.barItemFilter, true)});
            this.popupMenu1.Manager = this.barManager;
            this.popupMenu1.Name = "popupMenu1";
            // 
            // vspPrintHelper
            // 
            this.vspPrintHelper.AutoFitToPagesWidth = 1;
            this.vspPrintHelper.Bottom = 9.91D;
            this.vspPrintHelper.Component = this.gridControl;
            this.vspPrintHelper.Enabled = true;
            this.vspPrintHelper.ExportFileName = "Анализ температурных графиков";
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
            // VspFormAnalysisQualitysHws
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(1066, 450);
            this.Controls.Add(this.gridControl);
            this.Controls.Add(this.barDockControlTop);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControl1);
            this.IconOptions.Icon = ((System.Drawing.Icon)(resources.GetObject("VspFormAnalysisQualitysHws.IconOptions.Icon")));
            this.IconOptions.Image = global::ObvaTo.Forms.Properties.Resources.Analysis_GVS_16x16;
            this.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.LookAndFeel.UseWindowsXPTheme = true;
            this.Name = "VspFormAnalysisQualitysHws";
            this.Text = "Анализ качества поставки ГВС";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.VspFormAnalysisTemperatureGraphs_FormClosed);
            this.Shown += new System.EventHandler(this.VspFormAnalysisTemperatureGraphs_Shown);
            ((System.ComponentModel.ISupportInitialize)(this.barManager)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repTimeStart.CalendarTimeProperties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repTimeStart)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repTimeEnd.CalendarTimeProperties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repTimeEnd)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repTypeVisualizationHWSs)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemMarqueeProgressBar1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemProgressBar1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.barAndDockingController1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imageCollection1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemImageComboBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenu1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarManager barManager;
        private DevExpress.XtraBars.Bar bar1;
        private DevExpress.XtraBars.BarButtonItem barItemRefrech;
        private DevExpress.XtraBars.BarEditItem barItemTimeStart;
        private DevExpress.XtraBars.BarEditItem barItemTimeEnd;
        private DevExpress.XtraBars.BarEditItem barItemTypeVisualization;
        private DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox repTypeVisualizationHWSs;
        private DevExpress.XtraBars.Bar bar3;
        private DevExpress.XtraBars.BarStaticItem barItemStatus;
        private DevExpress.XtraBars.BarAndDockingController barAndDockingController1;
        private DevExpress.XtraBars.BarDockControl barDockControl1;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.Utils.ImageCollection imageCollection1;
        private VspGridControl gridControl;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView;
        private ObvaTo.VspThread worker;
        private DevExpress.XtraBars.BarEditItem barItemProgress;
        private DevExpress.XtraEditors.Repository.RepositoryItemProgressBar repositoryItemProgressBar1;
        private DevExpress.XtraBars.BarButtonItem barItemCancel;
        private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit repositoryItemTextEdit1;
        private DevExpress.XtraBars.BarEditItem barItemMarqueeProgress;
        private DevExpress.XtraEditors.Repository.RepositoryItemMarqueeProgressBar repositoryItemMarqueeProgressBar1;
        private DevExpress.XtraBars.BarButtonItem barItemNewMeasureSchemeList;
        private DevExpress.XtraBars.BarButtonItem barItemNewEquipList;
        private DevExpress.XtraBars.PopupMenu popupMenu1;
        private DevExpress.XtraBars.BarButtonItem barItemOpen;
        private DevExpress.XtraBars.BarButtonItem barItemRemove;
        private DevExpress.XtraBars.BarButtonItem barItemFilter;
        private DevExpress.XtraBars.BarStaticItem barItemStatusSelection;
        private VspPrintHelper vspPrintHelper;
        private DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox repositoryItemImageComboBox1;
        private VspDateEditRepositoryItem repTimeStart;
        private VspDateEditRepositoryItem repTimeEnd;
    }
}
