namespace ObvaTo.Forms {
    partial class VspDataControlMeasureSchemeParam {
        /// <summary> 
        /// Обязательная переменная конструктора.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Освободить все используемые ресурсы.
        /// </summary>
        /// <param name="disposing">истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Код, автоматически созданный конструктором компонентов

        /// <summary> 
        /// Требуемый метод для поддержки конструктора — не изменяйте 
        /// содержимое этого метода с помощью редактора кода.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VspDataControlMeasureSchemeParam));
            this.comboParamEditor = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            this.treeParams = new ObvaTo.Forms.VspTreeList();
            this.colName = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.colArchiveParam = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.colCurrentParam = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.colNodeEquip = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.msParamNodeEquipsEditor = new ObvaTo.Forms.VspPopupContainerEditRepositoryItem();
            this.imageTree = new DevExpress.Utils.ImageCollection(this.components);
            this.groupControl2 = new DevExpress.XtraEditors.GroupControl();
            this.treeChannels = new ObvaTo.Forms.VspTreeList();
            this.colSchemeChannel = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.comboChannelEditor = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            this.vspSplitContainerControl1 = new ObvaTo.Forms.VspSplitContainerControl();
            this.xtraTabControl1 = new DevExpress.XtraTab.XtraTabControl();
            this.pageMeasureParams = new DevExpress.XtraTab.XtraTabPage();
            ((System.ComponentModel.ISupportInitialize)(this.comboParamEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.treeParams)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.msParamNodeEquipsEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imageTree)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl2)).BeginInit();
            this.groupControl2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.treeChannels)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboChannelEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.vspSplitContainerControl1)).BeginInit();
            this.vspSplitContainerControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.xtraTabControl1)).BeginInit();
            this.xtraTabControl1.SuspendLayout();
            this.pageMeasureParams.SuspendLayout();
            this.SuspendLayout();
            // 
            // comboParamEditor
            // 
            this.comboParamEditor.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comboParamEditor.Name = "comboParamEditor";
            this.comboParamEditor.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            // 
            // treeParams
            // 
            this.treeParams.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.colName,
            this.colArchiveParam,
            this.colCurrentParam,
            this.colNodeEquip});
            this.treeParams.Cursor = System.Windows.Forms.Cursors.Default;
            this.treeParams.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeParams.Location = new System.Drawing.Point(0, 0);
            this.treeParams.Name = "treeParams";
            this.treeParams.OptionsBehavior.AllowExpandOnDblClick = false;
            this.treeParams.OptionsBehavior.EditorShowMode = DevExpress.XtraTreeList.TreeListEditorShowMode.MouseDownFocused;
            this.treeParams.OptionsCustomization.AllowBandMoving = false;
            this.treeParams.OptionsCustomization.AllowColumnMoving = false;
            this.treeParams.OptionsCustomization.AllowQuickHideColumns = false;
            this.treeParams.OptionsFilter.AllowColumnMRUFilterList = false;
            this.treeParams.OptionsFilter.AllowFilterEditor = false;
            this.treeParams.OptionsFilter.AllowMRUFilterList = false;
            this.treeParams.OptionsMenu.EnableColumnMenu = false;
            this.treeParams.OptionsMenu.EnableFooterMenu = false;
            this.treeParams.OptionsMenu.ShowAutoFilterRowItem = false;
            this.treeParams.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.treeParams.OptionsView.FocusRectStyle = DevExpress.XtraTreeList.DrawFocusRectStyle.None;
            this.treeParams.OptionsView.ShowIndicator = false;
            this.treeParams.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.comboParamEditor,
            this.msParamNodeEquipsEditor});
            this.treeParams.Size = new System.Drawing.Size(656, 276);
            this.treeParams.StateImageList = this.imageTree;
            this.treeParams.TabIndex = 3;
            this.treeParams.CellValueChanging += new DevExpress.XtraTreeList.CellValueChangedEventHandler(this.treeParams_CellValueChanging);
            this.treeParams.ShowingEditor += new System.ComponentModel.CancelEventHandler(this.treeParams_ShowingEditor);
            // 
            // colName
            // 
            this.colName.Caption = "Параметр точки учета";
            this.colName.FieldName = "Параметр точки учета";
            this.colName.MinWidth = 34;
            this.colName.Name = "colName";
            this.colName.OptionsColumn.AllowEdit = false;
            this.colName.OptionsColumn.AllowSort = false;
            this.colName.OptionsColumn.FixedWidth = true;
            this.colName.OptionsColumn.ReadOnly = true;
            this.colName.OptionsFilter.AutoFilterCondition = DevExpress.XtraTreeList.Columns.AutoFilterCondition.Contains;
            this.colName.UnboundType = DevExpress.XtraTreeList.Data.UnboundColumnType.String;
            this.colName.Visible = true;
            this.colName.VisibleIndex = 0;
            this.colName.Width = 350;
            // 
            // colArchiveParam
            // 
            this.colArchiveParam.Caption = "Архивный параметр";
            this.colArchiveParam.ColumnEdit = this.comboParamEditor;
            this.colArchiveParam.FieldName = "Архивный параметр";
            this.colArchiveParam.FilterMode = DevExpress.XtraGrid.ColumnFilterMode.DisplayText;
            this.colArchiveParam.Name = "colArchiveParam";
            this.colArchiveParam.OptionsColumn.AllowSort = false;
            this.colArchiveParam.OptionsFilter.AutoFilterCondition = DevExpress.XtraTreeList.Columns.AutoFilterCondition.Contains;
            this.colArchiveParam.UnboundType = DevExpress.XtraTreeList.Data.UnboundColumnType.Object;
            this.colArchiveParam.Visible = true;
            this.colArchiveParam.VisibleIndex = 1;
            this.colArchiveParam.Width = 100;
            // 
            // colCurrentParam
            // 
            this.colCurrentParam.Caption = "Текущий параметр";
            this.colCurrentParam.ColumnEdit = this.comboParamEditor;
            this.colCurrentParam.FieldName = "Текущий параметр";
            this.colCurrentParam.FilterMode = DevExpress.XtraGrid.ColumnFilterMode.DisplayText;
            this.colCurrentParam.Name = "colCurrentParam";
            this.colCurrentParam.OptionsColumn.AllowSort = false;
            this.colCurrentParam.OptionsFilter.AutoFilterCondition = DevExpress.XtraTreeList.Columns.AutoFilterCondition.Contains;
            this.colCurrentParam.UnboundType = DevExpress.XtraTreeList.Data.UnboundColumnType.Object;
            this.colCurrentParam.Visible = true;
            this.colCurrentParam.VisibleIndex = 2;
            this.colCurrentParam.Width = 100;
            // 
            // colNodeEquip
            // 
            this.colNodeEquip.Caption = "Датчик";
            this.colNodeEquip.ColumnEdit = this.msParamNodeEquipsEditor;
            this.colNodeEquip.FieldName = "Преобразователь";
            this.colNodeEquip.FilterMode = DevExpress.XtraGrid.ColumnFilterMode.DisplayText;
            this.colNodeEquip.Name = "colNodeEquip";
            this.colNodeEquip.OptionsColumn.AllowSort = false;
            this.colNodeEquip.OptionsFilter.AutoFilterCondition = DevExpress.XtraTreeList.Columns.AutoFilterCondition.Contains;
            this.colNodeEquip.UnboundType = DevExpress.XtraTreeList.Data.UnboundColumnType.Object;
            this.colNodeEquip.Visible = true;
            this.colNodeEquip.VisibleIndex = 3;
            this.colNodeEquip.Width = 100;
            // 
            // msParamNodeEquipsEditor
            // 
            this.msParamNodeEquipsEditor.AutoHeight = false;
            this.msParamNodeEquipsEditor.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.msParamNodeEquipsEditor.Name = "nodeEquipsEditor";
            // 
            // imageTree
            // 
            this.imageTree.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("imageTree.ImageStream")));
            this.imageTree.InsertImage(global::ObvaTo.Forms.Properties.Resources.Scheme_Channel, "Scheme_Channel", typeof(ObvaTo.Forms.Properties.Resources), 0);
            this.imageTree.Images.SetKeyName(0, "Scheme_Channel");
            this.imageTree.InsertImage(global::ObvaTo.Forms.Properties.Resources.Scheme_CommonParam, "Scheme_CommonParam", typeof(ObvaTo.Forms.Properties.Resources), 1);
            this.imageTree.Images.SetKeyName(1, "Scheme_CommonParam");
            // 
            // groupControl2
            // 
            this.groupControl2.Controls.Add(this.treeChannels);
            this.groupControl2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupControl2.Location = new System.Drawing.Point(0, 0);
            this.groupControl2.Name = "groupControl2";
            this.groupControl2.Size = new System.Drawing.Size(662, 120);
            this.groupControl2.TabIndex = 5;
            this.groupControl2.Text = "Соответствие каналов точки учета приборным";
            // 
            // treeChannels
            // 
            this.treeChannels.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.treeChannels.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.colSchemeChannel});
            this.treeChannels.Cursor = System.Windows.Forms.Cursors.Default;
            this.treeChannels.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeChannels.Location = new System.Drawing.Point(2, 20);
            this.treeChannels.Name = "treeChannels";
            this.treeChannels.OptionsBehavior.AllowExpandOnDblClick = false;
            this.treeChannels.OptionsBehavior.EditorShowMode = DevExpress.XtraTreeList.TreeListEditorShowMode.MouseDownFocused;
            this.treeChannels.OptionsCustomization.AllowBandMoving = false;
            this.treeChannels.OptionsCustomization.AllowColumnMoving = false;
            this.treeChannels.OptionsCustomization.AllowQuickHideColumns = false;
            this.treeChannels.OptionsFilter.AllowColumnMRUFilterList = false;
            this.treeChannels.OptionsFilter.AllowFilterEditor = false;
            this.treeChannels.OptionsFilter.AllowMRUFilterList = false;
            this.treeChannels.OptionsMenu.EnableColumnMenu = false;
            this.treeChannels.OptionsMenu.EnableFooterMenu = false;
            this.treeChannels.OptionsMenu.ShowAutoFilterRowItem = false;
            this.treeChannels.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.treeChannels.OptionsView.FocusRectStyle = DevExpress.XtraTreeList.DrawFocusRectStyle.None;
            this.treeChannels.OptionsView.ShowIndicator = false;
            this.treeChannels.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.comboChannelEditor});
            this.treeChannels.Size = new System.Drawing.Size(658, 98);
            this.treeChannels.StateImageList = this.imageTree;
            this.treeChannels.TabIndex = 3;
            this.treeChannels.CellValueChanging += new DevExpress.XtraTreeList.CellValueChangedEventHandler(this.treeChannels_CellValueChanging);
            this.treeChannels.ShowingEditor += new System.ComponentModel.CancelEventHandler(this.treeChannels_ShowingEditor);
            // 
            // colSchemeChannel
            // 
            this.colSchemeChannel.Caption = "Канал точки учета";
            this.colSchemeChannel.FieldName = "Параметр";
            this.colSchemeChannel.MinWidth = 34;
            this.colSchemeChannel.Name = "colSchemeChannel";
            this.colSchemeChannel.OptionsColumn.AllowEdit = false;
            this.colSchemeChannel.OptionsColumn.AllowSort = false;
            this.colSchemeChannel.OptionsColumn.FixedWidth = true;
            this.colSchemeChannel.OptionsColumn.ReadOnly = true;
            this.colSchemeChannel.OptionsFilter.AutoFilterCondition = DevExpress.XtraTreeList.Columns.AutoFilterCondition.Contains;
            this.colSchemeChannel.UnboundType = DevExpress.XtraTreeList.Data.UnboundColumnType.String;
            this.colSchemeChannel.Visible = true;
            this.colSchemeChannel.VisibleIndex = 0;
            this.colSchemeChannel.Width = 350;
            // 
            // comboChannelEditor
            // 
            this.comboChannelEditor.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comboChannelEditor.Name = "comboChannelEditor";
            this.comboChannelEditor.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            // 
            // vspSplitContainerControl1
            // 
            this.vspSplitContainerControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.vspSplitContainerControl1.Horizontal = false;
            this.vspSplitContainerControl1.Location = new System.Drawing.Point(0, 0);
            this.vspSplitContainerControl1.Name = "vspSplitContainerControl1";
            this.vspSplitContainerControl1.Panel1.Controls.Add(this.groupControl2);
            this.vspSplitContainerControl1.Panel1.MinSize = 80;
            this.vspSplitContainerControl1.Panel1.Text = "Panel1";
            this.vspSplitContainerControl1.Panel2.Controls.Add(this.xtraTabControl1);
            this.vspSplitContainerControl1.Panel2.Text = "Panel2";
            this.vspSplitContainerControl1.Size = new System.Drawing.Size(662, 430);
            this.vspSplitContainerControl1.SplitterPosition = 120;
            this.vspSplitContainerControl1.TabIndex = 6;
            this.vspSplitContainerControl1.Text = "vspSplitContainerControl1";
            // 
            // xtraTabControl1
            // 
            this.xtraTabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.xtraTabControl1.Location = new System.Drawing.Point(0, 0);
            this.xtraTabControl1.Name = "xtraTabControl1";
            this.xtraTabControl1.SelectedTabPage = this.pageMeasureParams;
            this.xtraTabControl1.Size = new System.Drawing.Size(662, 304);
            this.xtraTabControl1.TabIndex = 5;
            this.xtraTabControl1.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
            this.pageMeasureParams});
            // 
            // pageMeasureParams
            // 
            this.pageMeasureParams.Controls.Add(this.treeParams);
            this.pageMeasureParams.Name = "pageMeasureParams";
            this.pageMeasureParams.Size = new System.Drawing.Size(656, 276);
            this.pageMeasureParams.Text = "Соответствие параметров точки учета приборным";
            // 
            // VspDataControlMeasureSchemeParam
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.vspSplitContainerControl1);
            this.Name = "VspDataControlMeasureSchemeParam";
            this.Size = new System.Drawing.Size(662, 430);
            ((System.ComponentModel.ISupportInitialize)(this.comboParamEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.treeParams)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.msParamNodeEquipsEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imageTree)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl2)).EndInit();
            this.groupControl2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.treeChannels)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboChannelEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.vspSplitContainerControl1)).EndInit();
            this.vspSplitContainerControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.xtraTabControl1)).EndInit();
            this.xtraTabControl1.ResumeLayout(false);
            this.pageMeasureParams.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private VspTreeList treeParams;
        private DevExpress.XtraTreeList.Columns.TreeListColumn colName;
        private DevExpress.XtraEditors.Repository.RepositoryItemComboBox comboParamEditor;
        private DevExpress.Utils.ImageCollection imageTree;
        private DevExpress.XtraTreeList.Columns.TreeListColumn colCurrentParam;
        private DevExpress.XtraTreeList.Columns.TreeListColumn colArchiveParam;
        private DevExpress.XtraEditors.GroupControl groupControl2;
        private VspTreeList treeChannels;
        private DevExpress.XtraTreeList.Columns.TreeListColumn colSchemeChannel;
        private DevExpress.XtraEditors.Repository.RepositoryItemComboBox comboChannelEditor;
        private VspSplitContainerControl vspSplitContainerControl1;
        private DevExpress.XtraTab.XtraTabControl xtraTabControl1;
        private DevExpress.XtraTab.XtraTabPage pageMeasureParams;
        private DevExpress.XtraTreeList.Columns.TreeListColumn colNodeEquip;
        private VspPopupContainerEditRepositoryItem msParamNodeEquipsEditor;
    }
}
