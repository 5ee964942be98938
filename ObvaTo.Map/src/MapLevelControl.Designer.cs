namespace ObvaTo.Map
{
    partial class MapLevelControl
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MapLevelControl));
            this.toolStripContainer1 = new System.Windows.Forms.ToolStripContainer();
            this.treeList1 = new ObvaTo.Forms.VspTreeList();
            this.colMapLevel = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.colMapLayerName = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.images = new DevExpress.Utils.ImageCollection(this.components);
            this.barAndDockingController = new DevExpress.XtraBars.BarAndDockingController(this.components);
            this.barManager = new DevExpress.XtraBars.BarManager(this.components);
            this.bar1 = new DevExpress.XtraBars.Bar();
            this.barVisible = new DevExpress.XtraBars.BarButtonItem();
            this.barCreate = new DevExpress.XtraBars.BarButtonItem();
            this.barLink = new DevExpress.XtraBars.BarButtonItem();
            this.barUnLink = new DevExpress.XtraBars.BarButtonItem();
            this.barRemove = new DevExpress.XtraBars.BarButtonItem();
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.popupMenu = new DevExpress.XtraBars.PopupMenu(this.components);
            this.toolStripContainer1.ContentPanel.SuspendLayout();
            this.toolStripContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.treeList1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.images)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.barAndDockingController)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenu)).BeginInit();
            this.SuspendLayout();
            // 
            // toolStripContainer1
            // 
            this.toolStripContainer1.ContentPanel.Controls.Add(this.treeList1);
            this.toolStripContainer1.ContentPanel.Size = new System.Drawing.Size(324, 155);
            this.toolStripContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.toolStripContainer1.Location = new System.Drawing.Point(0, 24);
            this.toolStripContainer1.Name = "toolStripContainer1";
            this.toolStripContainer1.Size = new System.Drawing.Size(324, 180);
            this.toolStripContainer1.TabIndex = 11;
            this.toolStripContainer1.Text = "toolStripContainer1";
            // 
            // treeList1
            // 
            this.treeList1.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.colMapLevel,
            this.colMapLayerName});
            this.treeList1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeList1.Location = new System.Drawing.Point(0, 0);
            this.treeList1.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            this.treeList1.LookAndFeel.UseWindowsXPTheme = true;
            this.treeList1.Name = "treeList1";
            this.treeList1.OptionsBehavior.Editable = false;
            this.treeList1.OptionsCustomization.AllowQuickHideColumns = false;
            this.treeList1.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.treeList1.OptionsSelection.UseIndicatorForSelection = true;
            this.treeList1.SelectImageList = this.images;
            this.treeList1.Size = new System.Drawing.Size(324, 155);
            this.treeList1.TabIndex = 0;
            this.treeList1.CompareNodeValues += new DevExpress.XtraTreeList.CompareNodeValuesEventHandler(this.treeList1_CompareNodeValues);
            this.treeList1.FocusedNodeChanged += new DevExpress.XtraTreeList.FocusedNodeChangedEventHandler(this.treeList1_FocusedNodeChanged);
            this.treeList1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.treeList1_KeyDown);
            this.treeList1.MouseClick += new System.Windows.Forms.MouseEventHandler(this.treeList1_MouseClick);
            // 
            // colMapLevel
            // 
            this.colMapLevel.Caption = "Уровень";
            this.colMapLevel.FieldName = "treeListColumn1";
            this.colMapLevel.MinWidth = 33;
            this.colMapLevel.Name = "colMapLevel";
            this.colMapLevel.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.colMapLevel.OptionsColumn.AllowSort = false;
            this.colMapLevel.OptionsColumn.ShowInCustomizationForm = false;
            this.colMapLevel.OptionsFilter.AllowAutoFilter = false;
            this.colMapLevel.OptionsFilter.AllowFilter = false;
            this.colMapLevel.SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom;
            this.colMapLevel.SortOrder = System.Windows.Forms.SortOrder.Descending;
            this.colMapLevel.Visible = true;
            this.colMapLevel.VisibleIndex = 0;
            // 
            // colMapLayerName
            // 
            this.colMapLayerName.Caption = "Слой";
            this.colMapLayerName.FieldName = "treeListColumn2";
            this.colMapLayerName.Name = "colMapLayerName";
            this.colMapLayerName.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.colMapLayerName.OptionsColumn.AllowSort = false;
            this.colMapLayerName.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // images
            // 
            this.images.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("images.ImageStream")));
            this.images.InsertImage(global::ObvaTo.Map.Properties.Resources.ButResetDef, "ButResetDef", typeof(global::ObvaTo.Map.Properties.Resources), 0);
            this.images.Images.SetKeyName(0, "ButResetDef");
            this.images.InsertImage(global::ObvaTo.Map.Properties.Resources.Layer2, "Layer2", typeof(global::ObvaTo.Map.Properties.Resources), 1);
            this.images.Images.SetKeyName(1, "Layer2");
            this.images.InsertImage(global::ObvaTo.Map.Properties.Resources.Слой_1, "Слой_1", typeof(global::ObvaTo.Map.Properties.Resources), 2);
            this.images.Images.SetKeyName(2, "Слой_1");
            this.images.InsertImage(global::ObvaTo.Map.Properties.Resources.CreatLayer, "CreatLayer", typeof(global::ObvaTo.Map.Properties.Resources), 3);
            this.images.Images.SetKeyName(3, "CreatLayer");
            this.images.InsertImage(global::ObvaTo.Map.Properties.Resources.LinkLayer, "LinkLayer", typeof(global::ObvaTo.Map.Properties.Resources), 4);
            this.images.Images.SetKeyName(4, "LinkLayer");
            this.images.InsertImage(global::ObvaTo.Map.Properties.Resources.UnLinkLayer, "UnLinkLayer", typeof(global::ObvaTo.Map.Properties.Resources), 5);
            this.images.Images.SetKeyName(5, "UnLinkLayer");
            this.images.InsertImage(global::ObvaTo.Map.Properties.Resources.RemoveLayer, "RemoveLayer", typeof(global::ObvaTo.Map.Properties.Resources), 6);
            this.images.Images.SetKeyName(6, "RemoveLayer");
            // 
            // barManager
            // 
            this.barManager.AllowCustomization = false;
            this.barManager.AllowQuickCustomization = false;
            this.barManager.AllowShowToolbarsPopup = false;
            this.barManager.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.bar1});
            this.barManager.Controller = this.barAndDockingController;
            this.barManager.DockControls.Add(this.barDockControlTop);
            this.barManager.DockControls.Add(this.barDockControlBottom);
            this.barManager.DockControls.Add(this.barDockControlLeft);
            this.barManager.DockControls.Add(this.barDockControlRight);
            this.barManager.Form = this;
            this.barManager.Images = this.images;
            this.barManager.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.barVisible,
            this.barCreate,
            this.barLink,
            this.barUnLink,
            this.barRemove});
            this.barManager.MaxItemId = 5;
            this.barManager.ShowFullMenus = true;
            // 
            // bar1
            // 
            this.bar1.BarName = "Сервис";
            this.bar1.DockCol = 0;
            this.bar1.DockRow = 0;
            this.bar1.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.bar1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barVisible),
            new DevExpress.XtraBars.LinkPersistInfo(this.barCreate, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barLink),
            new DevExpress.XtraBars.LinkPersistInfo(this.barUnLink),
            new DevExpress.XtraBars.LinkPersistInfo(this.barRemove)});
            this.bar1.OptionsBar.AllowQuickCustomization = false;
            this.bar1.OptionsBar.DisableCustomization = true;
            this.bar1.OptionsBar.DrawDragBorder = false;
            this.bar1.Text = "Сервис";
            // 
            // barVisible
            // 
            this.barVisible.AccessibleName = "MenuVisible";
            this.barVisible.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Left;
            this.barVisible.Caption = "Показать (Cкрыть) cлой";
            this.barVisible.Hint = null;
            this.barVisible.Id = 0;
            this.barVisible.ImageOptions.ImageIndex = 1;
            this.barVisible.Name = "barVisible";
            this.barVisible.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            this.barVisible.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barVisible_ItemClick);
            // 
            // barCreate
            // 
            this.barCreate.AccessibleName = "MenuCreate";
            this.barCreate.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Left;
            this.barCreate.Caption = "Создать слой";
            this.barCreate.Hint = null;
            this.barCreate.Id = 1;
            this.barCreate.ImageOptions.Image = global::ObvaTo.Map.Properties.Resources.CreatLayer;
            this.barCreate.Name = "barCreate";
            this.barCreate.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            this.barCreate.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barCreate_ItemClick);
            // 
            // barLink
            // 
            this.barLink.AccessibleName = "MenuLink";
            this.barLink.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Left;
            this.barLink.Caption = "Привязать слой";
            this.barLink.Hint = null;
            this.barLink.Id = 2;
            this.barLink.ImageOptions.Image = global::ObvaTo.Map.Properties.Resources.LinkLayer;
            this.barLink.Name = "barLink";
            this.barLink.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            this.barLink.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barLink_ItemClick);
            // 
            // barUnLink
            // 
            this.barUnLink.AccessibleName = "MenuUnLink";
            this.barUnLink.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Left;
            this.barUnLink.Caption = "Отвязать слой";
            this.barUnLink.Hint = null;
            this.barUnLink.Id = 3;
            this.barUnLink.ImageOptions.Image = global::ObvaTo.Map.Properties.Resources.UnLinkLayer;
            this.barUnLink.Name = "barUnLink";
            this.barUnLink.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            this.barUnLink.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barUnLink_ItemClick);
            // 
            // barRemove
            // 
            this.barRemove.AccessibleName = "MenuRemove";
            this.barRemove.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Left;
            this.barRemove.Caption = "Удалить слой";
            this.barRemove.Hint = null;
            this.barRemove.Id = 4;
            this.barRemove.ImageOptions.Image = global::ObvaTo.Map.Properties.Resources.RemoveLayer;
            this.barRemove.Name = "barRemove";
            this.barRemove.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            this.barRemove.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barRemove_ItemClick);
            // 
            // barDockControlTop
            // 
            this.barDockControlTop.CausesValidation = false;
            this.barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.barDockControlTop.Location = new System.Drawing.Point(0, 0);
            this.barDockControlTop.Manager = this.barManager;
            this.barDockControlTop.Size = new System.Drawing.Size(324, 24);
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.barDockControlBottom.Location = new System.Drawing.Point(0, 204);
            this.barDockControlBottom.Manager = this.barManager;
            this.barDockControlBottom.Size = new System.Drawing.Size(324, 0);
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.barDockControlLeft.Location = new System.Drawing.Point(0, 24);
            this.barDockControlLeft.Manager = this.barManager;
            this.barDockControlLeft.Size = new System.Drawing.Size(0, 180);
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.barDockControlRight.Location = new System.Drawing.Point(324, 24);
            this.barDockControlRight.Manager = this.barManager;
            this.barDockControlRight.Size = new System.Drawing.Size(0, 180);
            // 
            // popupMenu
            // 
            this.popupMenu.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barVisible),
            new DevExpress.XtraBars.LinkPersistInfo(this.barCreate, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barLink),
            new DevExpress.XtraBars.LinkPersistInfo(this.barUnLink),
            new DevExpress.XtraBars.LinkPersistInfo(this.barRemove)});
            this.popupMenu.Manager = this.barManager;
            this.popupMenu.Name = "popupMenu";
            // 
            // MapLevelControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.toolStripContainer1);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.Name = "MapLevelControl";
            this.Size = new System.Drawing.Size(324, 204);
            this.toolStripContainer1.ContentPanel.ResumeLayout(false);
            this.toolStripContainer1.ResumeLayout(false);
            this.toolStripContainer1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.treeList1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.images)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.barAndDockingController)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenu)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ToolStripContainer toolStripContainer1;
        private ObvaTo.Forms.VspTreeList treeList1;
        private DevExpress.XtraTreeList.Columns.TreeListColumn colMapLevel;
        private DevExpress.XtraTreeList.Columns.TreeListColumn colMapLayerName;
        private DevExpress.XtraBars.BarAndDockingController barAndDockingController;
        private DevExpress.XtraBars.BarManager barManager;
        private DevExpress.XtraBars.Bar bar1;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.XtraBars.BarButtonItem barVisible;
        private DevExpress.XtraBars.BarButtonItem barCreate;
        private DevExpress.XtraBars.BarButtonItem barLink;
        private DevExpress.XtraBars.BarButtonItem barUnLink;
        private DevExpress.XtraBars.BarButtonItem barRemove;
        private DevExpress.XtraBars.PopupMenu popupMenu;
        private DevExpress.Utils.ImageCollection images;
    }
}
