namespace ObvaTo.Forms
{
	partial class VspEquipAssignControl
	{
		// Required designer variable.
		private System.ComponentModel.IContainer components = null;

		// Clean up any resources being used.
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		// Required method for Designer support - do not modify
		// the contents of this method with the code editor.
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            this.label4 = new System.Windows.Forms.Label();
            this.pages = new DevExpress.XtraTab.XtraTabControl();
            this.pageFields = new DevExpress.XtraTab.XtraTabPage();
            this.gridFields = new ObvaTo.Forms.VspGridControl();
            this.viewFields = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridFieldsColName = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridFieldsColTotalCounter = new DevExpress.XtraGrid.Columns.GridColumn();
            this.dataAssignUnitsNumeric = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            this.gridFieldsColMeasureUnit = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridFieldsColNote = new DevExpress.XtraGrid.Columns.GridColumn();
            this.dataAssignUnitsCombo = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            this.timeStart = new ObvaTo.Forms.VspDateEdit();
            this.butDo = new DevExpress.XtraEditors.DropDownButton();
            this.popupDo = new DevExpress.XtraBars.PopupMenu(this.components);
            this.barFillEmptyZero = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem1 = new DevExpress.XtraBars.BarButtonItem();
            this.barManager = new DevExpress.XtraBars.BarManager(this.components);
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.barFillEmptyZeroIntegrator = new DevExpress.XtraBars.BarButtonItem();
            ((System.ComponentModel.ISupportInitialize)(this.pages)).BeginInit();
            this.pages.SuspendLayout();
            this.pageFields.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridFields)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.viewFields)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataAssignUnitsNumeric)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataAssignUnitsCombo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.timeStart.Properties.CalendarTimeProperties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.timeStart.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupDo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager)).BeginInit();
            this.SuspendLayout();
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(2, 11);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(71, 13);
            this.label4.TabIndex = 0;
            this.label4.Text = "Дата ввода:";
            // 
            // pages
            // 
            this.pages.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pages.Location = new System.Drawing.Point(3, 31);
            this.pages.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            this.pages.LookAndFeel.UseDefaultLookAndFeel = false;
            this.pages.LookAndFeel.UseWindowsXPTheme = true;
            this.pages.Name = "pages";
            this.pages.SelectedTabPage = this.pageFields;
            this.pages.Size = new System.Drawing.Size(793, 285);
            this.pages.TabIndex = 3;
            this.pages.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
            this.pageFields});
            // 
            // pageFields
            // 
            this.pageFields.Controls.Add(this.gridFields);
            this.pageFields.Name = "pageFields";
            this.pageFields.Size = new System.Drawing.Size(785, 257);
            this.pageFields.Text = "Архивные поля";
            // 
            // gridFields
            // 
            this.gridFields.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridFields.Location = new System.Drawing.Point(0, 0);
            this.gridFields.MainView = this.viewFields;
            this.gridFields.Name = "gridFields";
            this.gridFields.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.dataAssignUnitsCombo,
            this.dataAssignUnitsNumeric});
            this.gridFields.ShowOnlyPredefinedDetails = true;
            this.gridFields.Size = new System.Drawing.Size(785, 257);
            this.gridFields.TabIndex = 0;
            this.gridFields.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.viewFields});
            // 
            // viewFields
            // 
            this.viewFields.Appearance.HeaderPanel.Options.UseTextOptions = true;
            this.viewFields.Appearance.HeaderPanel.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.viewFields.Appearance.HeaderPanel.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.viewFields.Appearance.HeaderPanel.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            this.viewFields.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gridFieldsColName,
            this.gridFieldsColTotalCounter,
            this.gridFieldsColMeasureUnit,
            this.gridFieldsColNote});
            this.viewFields.GridControl = this.gridFields;
            this.viewFields.Name = "viewFields";
            this.viewFields.OptionsBehavior.EditorShowMode = DevExpress.Utils.EditorShowMode.MouseDownFocused;
            this.viewFields.OptionsCustomization.AllowFilter = false;
            this.viewFields.OptionsCustomization.AllowGroup = false;
            this.viewFields.OptionsCustomization.AllowQuickHideColumns = false;
            this.viewFields.OptionsCustomization.AllowSort = false;
            this.viewFields.OptionsFilter.AllowColumnMRUFilterList = false;
            this.viewFields.OptionsFilter.AllowFilterEditor = false;
            this.viewFields.OptionsFilter.AllowMRUFilterList = false;
            this.viewFields.OptionsMenu.EnableColumnMenu = false;
            this.viewFields.OptionsMenu.EnableFooterMenu = false;
            this.viewFields.OptionsMenu.EnableGroupPanelMenu = false;
            this.viewFields.OptionsView.ColumnAutoWidth = false;
            this.viewFields.OptionsView.ShowGroupPanel = false;
            this.viewFields.OptionsView.ShowIndicator = false;
            this.viewFields.CellValueChanged += new DevExpress.XtraGrid.Views.Base.CellValueChangedEventHandler(this.viewFields_CellValueChanged);
            this.viewFields.CellValueChanging += new DevExpress.XtraGrid.Views.Base.CellValueChangedEventHandler(this.viewFields_CellValueChanging);
            // 
            // gridFieldsColName
            // 
            this.gridFieldsColName.Caption = "Наименование";
            this.gridFieldsColName.FieldName = "Name";
            this.gridFieldsColName.Name = "gridFieldsColName";
            this.gridFieldsColName.OptionsColumn.AllowEdit = false;
            this.gridFieldsColName.OptionsColumn.AllowGroup = DevExpress.Utils.DefaultBoolean.False;
            this.gridFieldsColName.OptionsColumn.AllowMove = false;
            this.gridFieldsColName.OptionsColumn.AllowShowHide = false;
            this.gridFieldsColName.OptionsColumn.ShowInCustomizationForm = false;
            this.gridFieldsColName.Visible = true;
            this.gridFieldsColName.VisibleIndex = 0;
            this.gridFieldsColName.Width = 150;
            // 
            // gridFieldsColTotalCounter
            // 
            this.gridFieldsColTotalCounter.Caption = "Начальное значение";
            this.gridFieldsColTotalCounter.ColumnEdit = this.dataAssignUnitsNumeric;
            this.gridFieldsColTotalCounter.FieldName = "TotalCounter";
            this.gridFieldsColTotalCounter.Name = "gridFieldsColTotalCounter";
            this.gridFieldsColTotalCounter.OptionsColumn.AllowGroup = DevExpress.Utils.DefaultBoolean.False;
            this.gridFieldsColTotalCounter.OptionsColumn.AllowMove = false;
            this.gridFieldsColTotalCounter.OptionsColumn.AllowShowHide = false;
            this.gridFieldsColTotalCounter.OptionsColumn.ShowInCustomizationForm = false;
            this.gridFieldsColTotalCounter.Visible = true;
            this.gridFieldsColTotalCounter.VisibleIndex = 1;
            this.gridFieldsColTotalCounter.Width = 150;
            // 
            // dataAssignUnitsNumeric
            // 
            this.dataAssignUnitsNumeric.AutoHeight = false;
            this.dataAssignUnitsNumeric.EditFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.dataAssignUnitsNumeric.Name = "dataAssignUnitsNumeric";
            this.dataAssignUnitsNumeric.ParseEditValue += new DevExpress.XtraEditors.Controls.ConvertEditValueEventHandler(this.dataAssignUnitsNumeric_ParseEditValue);
            // 
            // gridFieldsColMeasureUnit
            // 
            this.gridFieldsColMeasureUnit.Caption = "Единицы измерения";
            this.gridFieldsColMeasureUnit.FieldName = "MeasureUnit";
            this.gridFieldsColMeasureUnit.Name = "gridFieldsColMeasureUnit";
            this.gridFieldsColMeasureUnit.OptionsColumn.AllowEdit = false;
            this.gridFieldsColMeasureUnit.OptionsColumn.AllowGroup = DevExpress.Utils.DefaultBoolean.False;
            this.gridFieldsColMeasureUnit.OptionsColumn.AllowMove = false;
            this.gridFieldsColMeasureUnit.OptionsColumn.AllowShowHide = false;
            this.gridFieldsColMeasureUnit.OptionsColumn.ShowInCustomizationForm = false;
            this.gridFieldsColMeasureUnit.Visible = true;
            this.gridFieldsColMeasureUnit.VisibleIndex = 2;
            this.gridFieldsColMeasureUnit.Width = 150;
            // 
            // gridFieldsColNote
            // 
            this.gridFieldsColNote.Caption = "Примечание";
            this.gridFieldsColNote.FieldName = "Note";
            this.gridFieldsColNote.Name = "gridFieldsColNote";
            this.gridFieldsColNote.OptionsColumn.AllowEdit = false;
            this.gridFieldsColNote.OptionsColumn.AllowGroup = DevExpress.Utils.DefaultBoolean.False;
            this.gridFieldsColNote.OptionsColumn.AllowMove = false;
            this.gridFieldsColNote.OptionsColumn.AllowShowHide = false;
            this.gridFieldsColNote.OptionsColumn.ShowInCustomizationForm = false;
            this.gridFieldsColNote.Visible = true;
            this.gridFieldsColNote.VisibleIndex = 3;
            this.gridFieldsColNote.Width = 150;
            // 
            // dataAssignUnitsCombo
            // 
            this.dataAssignUnitsCombo.AllowNullInput = DevExpress.Utils.DefaultBoolean.True;
            this.dataAssignUnitsCombo.AutoHeight = false;
            this.dataAssignUnitsCombo.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.dataAssignUnitsCombo.Name = "dataAssignUnitsCombo";
            this.dataAssignUnitsCombo.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            // 
            // timeStart
            // 
            this.timeStart.EditValue = null;
            this.timeStart.Location = new System.Drawing.Point(79, 8);
            this.timeStart.Name = "timeStart";
            this.timeStart.Properties.AllowNullInput = DevExpress.Utils.DefaultBoolean.False;
            this.timeStart.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.timeStart.Properties.CalendarTimeProperties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.timeStart.Size = new System.Drawing.Size(133, 20);
            this.timeStart.TabIndex = 1;
            this.timeStart.DateTimeChanged += new System.EventHandler(this.timeStart_ValueChanged);
            // 
            // butDo
            // 
            this.butDo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.butDo.DropDownArrowStyle = DevExpress.XtraEditors.DropDownArrowStyle.Show;
            this.butDo.DropDownControl = this.popupDo;
            this.butDo.Location = new System.Drawing.Point(669, 6);
            this.butDo.MenuManager = this.barManager;
            this.butDo.Name = "butDo";
            this.butDo.Size = new System.Drawing.Size(124, 23);
            this.butDo.TabIndex = 2;
            this.butDo.Text = "Действия...";
            // 
            // popupDo
            // 
            this.popupDo.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barFillEmptyZeroIntegrator),
            new DevExpress.XtraBars.LinkPersistInfo(this.barFillEmptyZero),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem1)});
            this.popupDo.Manager = this.barManager;
            this.popupDo.Name = "popupDo";
            // 
            // barFillEmptyZero
            // 
            this.barFillEmptyZero.Caption = "Заполнить пустые значения потребления нулями";
            this.barFillEmptyZero.Id = 0;
            this.barFillEmptyZero.Name = "barFillEmptyZero";
            this.barFillEmptyZero.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barFillEmptyZero_ItemClick);
            // 
            // barButtonItem1
            // 
            this.barButtonItem1.Caption = "Очистить все значения";
            this.barButtonItem1.Id = 1;
            this.barButtonItem1.Name = "barButtonItem1";
            this.barButtonItem1.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonItem1_ItemClick);
            // 
            // barManager
            // 
            this.barManager.DockControls.Add(this.barDockControlTop);
            this.barManager.DockControls.Add(this.barDockControlBottom);
            this.barManager.DockControls.Add(this.barDockControlLeft);
            this.barManager.DockControls.Add(this.barDockControlRight);
            this.barManager.Form = this;
            this.barManager.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.barFillEmptyZero,
            this.barButtonItem1,
            this.barFillEmptyZeroIntegrator});
            this.barManager.MaxItemId = 3;
            // 
            // barDockControlTop
            // 
            this.barDockControlTop.CausesValidation = false;
            this.barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.barDockControlTop.Location = new System.Drawing.Point(0, 0);
            this.barDockControlTop.Manager = this.barManager;
            this.barDockControlTop.Size = new System.Drawing.Size(800, 0);
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.barDockControlBottom.Location = new System.Drawing.Point(0, 320);
            this.barDockControlBottom.Manager = this.barManager;
            this.barDockControlBottom.Size = new System.Drawing.Size(800, 0);
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.barDockControlLeft.Location = new System.Drawing.Point(0, 0);
            this.barDockControlLeft.Manager = this.barManager;
            this.barDockControlLeft.Size = new System.Drawing.Size(0, 320);
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.barDockControlRight.Location = new System.Drawing.Point(800, 0);
            this.barDockControlRight.Manager = this.barManager;
            this.barDockControlRight.Size = new System.Drawing.Size(0, 320);
            // 
            // barFillEmptyZeroIntegrator
            // 
            this.barFillEmptyZeroIntegrator.Caption = "Заполнить пустые значения интеграторов нулями";
            this.barFillEmptyZeroIntegrator.Id = 2;
            this.barFillEmptyZeroIntegrator.Name = "barFillEmptyZeroIntegrator";
            this.barFillEmptyZeroIntegrator.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barFillEmptyZero_ItemClick);
            // 
            // VspEquipAssignControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.AutoSize = true;
            this.Controls.Add(this.butDo);
            this.Controls.Add(this.timeStart);
            this.Controls.Add(this.pages);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.Name = "VspEquipAssignControl";
            this.Size = new System.Drawing.Size(800, 320);
            ((System.ComponentModel.ISupportInitialize)(this.pages)).EndInit();
            this.pages.ResumeLayout(false);
            this.pageFields.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridFields)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.viewFields)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataAssignUnitsNumeric)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataAssignUnitsCombo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.timeStart.Properties.CalendarTimeProperties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.timeStart.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupDo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion
		private System.Windows.Forms.Label label4;
		private DevExpress.XtraTab.XtraTabControl pages;
		private DevExpress.XtraTab.XtraTabPage pageFields;
		private VspGridControl gridFields;
		private DevExpress.XtraGrid.Views.Grid.GridView viewFields;
		private DevExpress.XtraGrid.Columns.GridColumn gridFieldsColName;
		private DevExpress.XtraGrid.Columns.GridColumn gridFieldsColTotalCounter;
		private DevExpress.XtraEditors.Repository.RepositoryItemComboBox dataAssignUnitsCombo;
		private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit dataAssignUnitsNumeric;
        private VspDateEdit timeStart;
        private DevExpress.XtraGrid.Columns.GridColumn gridFieldsColMeasureUnit;
        private DevExpress.XtraGrid.Columns.GridColumn gridFieldsColNote;
        private DevExpress.XtraEditors.DropDownButton butDo;
        private DevExpress.XtraBars.BarManager barManager;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.XtraBars.PopupMenu popupDo;
        private DevExpress.XtraBars.BarButtonItem barFillEmptyZero;
        private DevExpress.XtraBars.BarButtonItem barButtonItem1;
        private DevExpress.XtraBars.BarButtonItem barFillEmptyZeroIntegrator;
    }
}
