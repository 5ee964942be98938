namespace ObvaTo.Forms
{
    partial class VspEquipSettingsControl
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

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.label4 = new System.Windows.Forms.Label();
            this.pages = new DevExpress.XtraTab.XtraTabControl();
            this.pageSettings = new DevExpress.XtraTab.XtraTabPage();
            this.gridSettings = new VspGridControl();
            this.viewSettings = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridSettingsColName = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridSettingsColValue = new DevExpress.XtraGrid.Columns.GridColumn();
            this.viewEditorText = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            this.viewEditorCombo = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            this.timeStart = new VspDateEdit();
            this.toolTipController1 = new DevExpress.Utils.ToolTipController(this.components);
            this.checkSkipCheck = new DevExpress.XtraEditors.CheckEdit();
            ((System.ComponentModel.ISupportInitialize)(this.pages)).BeginInit();
            this.pages.SuspendLayout();
            this.pageSettings.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridSettings)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.viewSettings)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.viewEditorText)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.viewEditorCombo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.timeStart.Properties.CalendarTimeProperties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.timeStart.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkSkipCheck.Properties)).BeginInit();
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
            this.pages.SelectedTabPage = this.pageSettings;
            this.pages.Size = new System.Drawing.Size(793, 285);
            this.pages.TabIndex = 3;
            this.pages.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
            this.pageSettings});
            // 
            // pageSettings
            // 
            this.pageSettings.Controls.Add(this.gridSettings);
            this.pageSettings.Name = "pageSettings";
            this.pageSettings.Size = new System.Drawing.Size(785, 257);
            this.pageSettings.Text = "Настройки";
            // 
            // gridSettings
            // 
            this.gridSettings.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridSettings.Location = new System.Drawing.Point(0, 0);
            this.gridSettings.MainView = this.viewSettings;
            this.gridSettings.Name = "gridSettings";
            this.gridSettings.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.viewEditorCombo,
            this.viewEditorText});
            this.gridSettings.ShowOnlyPredefinedDetails = true;
            this.gridSettings.Size = new System.Drawing.Size(785, 257);
            this.gridSettings.TabIndex = 2;
            this.gridSettings.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.viewSettings});
            this.gridSettings.MouseMove += new System.Windows.Forms.MouseEventHandler(this.gridSettings_MouseMove);
            // 
            // viewSettings
            // 
            this.viewSettings.Appearance.HeaderPanel.Options.UseTextOptions = true;
            this.viewSettings.Appearance.HeaderPanel.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.viewSettings.Appearance.HeaderPanel.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.viewSettings.Appearance.HeaderPanel.TextOptions.WordWrap = DevExpress.Utils.WordWrap.NoWrap;
            this.viewSettings.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gridSettingsColName,
            this.gridSettingsColValue});
            this.viewSettings.GridControl = this.gridSettings;
            this.viewSettings.Name = "viewSettings";
            this.viewSettings.OptionsBehavior.EditorShowMode = DevExpress.Utils.EditorShowMode.MouseDownFocused;
            this.viewSettings.OptionsCustomization.AllowFilter = false;
            this.viewSettings.OptionsCustomization.AllowGroup = false;
            this.viewSettings.OptionsCustomization.AllowQuickHideColumns = false;
            this.viewSettings.OptionsCustomization.AllowSort = false;
            this.viewSettings.OptionsFilter.AllowColumnMRUFilterList = false;
            this.viewSettings.OptionsFilter.AllowFilterEditor = false;
            this.viewSettings.OptionsFilter.AllowMRUFilterList = false;
            this.viewSettings.OptionsMenu.EnableColumnMenu = false;
            this.viewSettings.OptionsMenu.EnableFooterMenu = false;
            this.viewSettings.OptionsMenu.EnableGroupPanelMenu = false;
            this.viewSettings.OptionsView.ColumnAutoWidth = false;
            this.viewSettings.OptionsView.ShowGroupPanel = false;
            this.viewSettings.OptionsView.ShowIndicator = false;
            this.viewSettings.RowStyle += new DevExpress.XtraGrid.Views.Grid.RowStyleEventHandler(this.viewSettings_RowStyle);
            this.viewSettings.CustomRowCellEdit += new DevExpress.XtraGrid.Views.Grid.CustomRowCellEditEventHandler(this.viewSettings_CustomRowCellEdit);
            this.viewSettings.ShowingEditor += new System.ComponentModel.CancelEventHandler(this.viewSettings_ShowingEditor);
            this.viewSettings.CellValueChanging += new DevExpress.XtraGrid.Views.Base.CellValueChangedEventHandler(this.viewSettings_CellValueChanging);
            // 
            // gridSettingsColName
            // 
            this.gridSettingsColName.Caption = "Наименование";
            this.gridSettingsColName.FieldName = "Name";
            this.gridSettingsColName.Name = "gridSettingsColName";
            this.gridSettingsColName.OptionsColumn.AllowEdit = false;
            this.gridSettingsColName.OptionsColumn.AllowGroup = DevExpress.Utils.DefaultBoolean.False;
            this.gridSettingsColName.OptionsColumn.AllowMove = false;
            this.gridSettingsColName.OptionsColumn.AllowShowHide = false;
            this.gridSettingsColName.OptionsColumn.ShowInCustomizationForm = false;
            this.gridSettingsColName.Visible = true;
            this.gridSettingsColName.VisibleIndex = 0;
            this.gridSettingsColName.Width = 376;
            // 
            // gridSettingsColValue
            // 
            this.gridSettingsColValue.Caption = "Значение";
            this.gridSettingsColValue.ColumnEdit = this.viewEditorText;
            this.gridSettingsColValue.FieldName = "Value";
            this.gridSettingsColValue.Name = "gridSettingsColValue";
            this.gridSettingsColValue.OptionsColumn.AllowGroup = DevExpress.Utils.DefaultBoolean.False;
            this.gridSettingsColValue.OptionsColumn.AllowMove = false;
            this.gridSettingsColValue.OptionsColumn.AllowShowHide = false;
            this.gridSettingsColValue.OptionsColumn.ShowInCustomizationForm = false;
            this.gridSettingsColValue.Visible = true;
            this.gridSettingsColValue.VisibleIndex = 1;
            this.gridSettingsColValue.Width = 196;
            // 
            // viewEditorText
            // 
            this.viewEditorText.AllowNullInput = DevExpress.Utils.DefaultBoolean.True;
            this.viewEditorText.AutoHeight = false;
            this.viewEditorText.Name = "viewEditorText";
            // 
            // viewEditorCombo
            // 
            this.viewEditorCombo.AllowNullInput = DevExpress.Utils.DefaultBoolean.True;
            this.viewEditorCombo.AutoHeight = false;
            this.viewEditorCombo.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.viewEditorCombo.Name = "viewEditorCombo";
            this.viewEditorCombo.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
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
            // checkSkipCheck
            // 
            this.checkSkipCheck.Location = new System.Drawing.Point(218, 8);
            this.checkSkipCheck.Name = "checkSkipCheck";
            this.checkSkipCheck.Properties.AutoWidth = true;
            this.checkSkipCheck.Properties.Caption = "Разрешить пропускать проверку настроек";
            this.checkSkipCheck.Size = new System.Drawing.Size(241, 20);
            this.checkSkipCheck.TabIndex = 2;
            this.checkSkipCheck.CheckedChanged += new System.EventHandler(this.checkSkipCheck_CheckedChanged);
            // 
            // VspEquipSettingsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.AutoSize = true;
            this.Controls.Add(this.checkSkipCheck);
            this.Controls.Add(this.timeStart);
            this.Controls.Add(this.pages);
            this.Controls.Add(this.label4);
            this.Name = "VspEquipSettingsControl";
            this.Size = new System.Drawing.Size(800, 320);
            ((System.ComponentModel.ISupportInitialize)(this.pages)).EndInit();
            this.pages.ResumeLayout(false);
            this.pageSettings.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridSettings)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.viewSettings)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.viewEditorText)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.viewEditorCombo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.timeStart.Properties.CalendarTimeProperties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.timeStart.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkSkipCheck.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private System.Data.DataTable tabSettings;
        private System.Data.DataColumn colValue;
        private System.Windows.Forms.Label label4;
        private DevExpress.XtraTab.XtraTabControl pages;
        private DevExpress.XtraTab.XtraTabPage pageSettings;
        private VspGridControl gridSettings;
        private DevExpress.XtraGrid.Views.Grid.GridView viewSettings;
        private DevExpress.XtraGrid.Columns.GridColumn gridSettingsColName;
        private DevExpress.XtraGrid.Columns.GridColumn gridSettingsColValue;
        private DevExpress.XtraEditors.Repository.RepositoryItemComboBox viewEditorCombo;
        private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit viewEditorText;
        private VspDateEdit timeStart;
        private DevExpress.Utils.ToolTipController toolTipController1;
        private DevExpress.XtraEditors.CheckEdit checkSkipCheck;
    }
}
