namespace ObvaTo.Forms.GroupOperations.Controls;

public partial class VspEquipReportParametersControlForGroupOperation
{
    /// <summary> 
    /// Обязательная переменная конструктора.
    /// </summary>
    private System.ComponentModel.IContainer? components = null;
    private VspGridControl grid;
    private DevExpress.XtraGrid.Views.Grid.GridView gridView;
    private DevExpress.XtraGrid.Columns.GridColumn gridColName;
    private DevExpress.XtraGrid.Columns.GridColumn gridColValue;
    private DevExpress.XtraGrid.Columns.GridColumn gridColModified;
    private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit checkEdit;
    private DevExpress.XtraEditors.Repository.RepositoryItemSpinEdit spinEdit;
    private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit textEdit;

    /// <summary> 
    /// Освободить все используемые ресурсы.
    /// </summary>
    /// <param name="disposing">истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    #region Код, автоматически созданный конструктором компонентов

    /// <summary> 
    /// Требуемый метод для поддержки конструктора — не изменяйте 
    /// содержимое этого метода с помощью редактора кода.
    /// </summary>
    private void InitializeComponent()
    {
        this.grid = new VspGridControl();
        this.gridView = new DevExpress.XtraGrid.Views.Grid.GridView();
        this.gridColName = new DevExpress.XtraGrid.Columns.GridColumn();
        this.gridColValue = new DevExpress.XtraGrid.Columns.GridColumn();
        this.gridColModified = new DevExpress.XtraGrid.Columns.GridColumn();
        this.checkEdit = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
        this.spinEdit = new DevExpress.XtraEditors.Repository.RepositoryItemSpinEdit();
        this.textEdit = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
        ((System.ComponentModel.ISupportInitialize)(this.grid)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.gridView)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.checkEdit)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.spinEdit)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.textEdit)).BeginInit();
        this.SuspendLayout();
        // 
        // grid
        // 
        this.grid.Dock = System.Windows.Forms.DockStyle.Fill;
        this.grid.Location = new System.Drawing.Point(0, 0);
        this.grid.MainView = this.gridView;
        this.grid.Name = "grid";
        this.grid.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.spinEdit,
            this.textEdit,
            this.checkEdit});
        this.grid.Size = new System.Drawing.Size(719, 307);
        this.grid.TabIndex = 2;
        this.grid.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridView});
        // 
        // gridView
        // 
        this.gridView.Appearance.HeaderPanel.Options.UseTextOptions = true;
        this.gridView.Appearance.HeaderPanel.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
        this.gridView.Appearance.HeaderPanel.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
        this.gridView.Appearance.HeaderPanel.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
        this.gridView.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
        this.gridView.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gridColName,
            this.gridColValue,
            this.gridColModified});
        this.gridView.DetailHeight = 303;
        this.gridView.GridControl = this.grid;
        this.gridView.Name = "gridView";
        this.gridView.OptionsBehavior.EditorShowMode = DevExpress.Utils.EditorShowMode.MouseDownFocused;
        this.gridView.OptionsCustomization.AllowFilter = false;
        this.gridView.OptionsCustomization.AllowGroup = false;
        this.gridView.OptionsCustomization.AllowQuickHideColumns = false;
        this.gridView.OptionsCustomization.AllowSort = false;
        this.gridView.OptionsFilter.AllowColumnMRUFilterList = false;
        this.gridView.OptionsFilter.AllowFilterEditor = false;
        this.gridView.OptionsFilter.AllowMRUFilterList = false;
        this.gridView.OptionsMenu.EnableColumnMenu = false;
        this.gridView.OptionsMenu.EnableFooterMenu = false;
        this.gridView.OptionsMenu.EnableGroupPanelMenu = false;
        this.gridView.OptionsView.ColumnAutoWidth = false;
        this.gridView.OptionsView.ShowGroupPanel = false;
        this.gridView.OptionsView.ShowIndicator = false;
        this.gridView.CustomRowCellEdit += new DevExpress.XtraGrid.Views.Grid.CustomRowCellEditEventHandler(this.gridView_CustomRowCellEdit);
        // 
        // gridColName
        // 
        this.gridColName.Caption = "Наименование";
        this.gridColName.FieldName = "Name";
        this.gridColName.MinWidth = 17;
        this.gridColName.Name = "gridColName";
        this.gridColName.OptionsColumn.AllowEdit = false;
        this.gridColName.OptionsColumn.AllowGroup = DevExpress.Utils.DefaultBoolean.False;
        this.gridColName.OptionsColumn.AllowMove = false;
        this.gridColName.OptionsColumn.AllowShowHide = false;
        this.gridColName.OptionsColumn.ShowInCustomizationForm = false;
        this.gridColName.Visible = true;
        this.gridColName.VisibleIndex = 0;
        this.gridColName.Width = 250;
        // 
        // gridColValue
        // 
        this.gridColValue.Caption = "Значение";
        this.gridColValue.FieldName = "Value";
        this.gridColValue.MinWidth = 17;
        this.gridColValue.Name = "gridColValue";
        this.gridColValue.OptionsColumn.AllowGroup = DevExpress.Utils.DefaultBoolean.False;
        this.gridColValue.OptionsColumn.AllowMove = false;
        this.gridColValue.OptionsColumn.AllowShowHide = false;
        this.gridColValue.OptionsColumn.ShowInCustomizationForm = false;
        this.gridColValue.Visible = true;
        this.gridColValue.VisibleIndex = 1;
        this.gridColValue.Width = 300;
        // 
        // gridColModified
        // 
        this.gridColModified.Caption = "Изменить?";
        this.gridColModified.ColumnEdit = this.checkEdit;
        this.gridColModified.FieldName = "Modified";
        this.gridColModified.MinWidth = 17;
        this.gridColModified.Name = "gridColModified";
        this.gridColModified.OptionsColumn.AllowGroup = DevExpress.Utils.DefaultBoolean.False;
        this.gridColModified.OptionsColumn.AllowMove = false;
        this.gridColModified.OptionsColumn.AllowShowHide = false;
        this.gridColModified.OptionsColumn.ShowInCustomizationForm = false;
        this.gridColModified.Visible = true;
        this.gridColModified.VisibleIndex = 2;
        this.gridColModified.Width = 64;
        // 
        // checkEdit
        // 
        this.checkEdit.AutoHeight = false;
        this.checkEdit.Name = "checkEdit";
        // 
        // spinEdit
        // 
        this.spinEdit.AutoHeight = false;
        this.spinEdit.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Glyph),
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Glyph)});
        this.spinEdit.Name = "spinEdit";
        // 
        // textEdit
        // 
        this.textEdit.AutoHeight = false;
        this.textEdit.Name = "textEdit";
        // 
        // VspEquipReportParametersControlForGroupOperation
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.Controls.Add(this.grid);
        this.Name = "VspEquipReportParametersControlForGroupOperation";
        this.Size = new System.Drawing.Size(719, 307);
        ((System.ComponentModel.ISupportInitialize)(this.grid)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.gridView)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.checkEdit)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.spinEdit)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.textEdit)).EndInit();
        this.ResumeLayout(false);

    }

    #endregion
}
